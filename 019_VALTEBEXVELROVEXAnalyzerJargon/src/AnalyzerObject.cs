using System.IO;

namespace VALTEBEX.VELROVEX.Analyzer.Jargon
{
    /// <summary>
    /// base node in a analyzer object tree
    /// </summary>
    public class AnalyzerObject
    {
        /// <summary>
        /// constructor for sub-classes
        /// </summary>
        protected AnalyzerObject()
        {
        }

        #region public members
        /// <summary>
        /// dump the object to the output stream
        /// </summary>
        /// <param name="aWriter"></param>
        public virtual void exDump(StreamWriter aWriter)
        {
        }

        /// <summary>
        /// dispose
        /// </summary>
        public virtual void Dispose()
        {
        }
        #endregion
    }
}
