using System.Collections.Generic;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Class: CompareProvisionLocations
    /// Description: Look at the locations of two provisions and determines if x comes before y, or vice versa.
    /// 
    /// </summary>
    public sealed class CompareProvisionLocations : IComparer<Provision>
    {
        #region IComparer<Provision> Members

        /// <summary>
        /// Orders provisions by their Location using its &lt; and == operators; anything neither
        /// less nor equal sorts after, so the result depends on those operators agreeing.
        /// </summary>
        public int Compare(Provision x, Provision y)
        {
            Location left = x.Location;
            Location right = y.Location;

            if (left < right)
            {
                return -1;
            }
            else if (left == right)
            {
                return 0;
            }

            return 1;
        }

        #endregion
    }
}
