using System.Collections.Generic;
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>Contains list of critical words</summary>
    public class CriticalItemsList : LazyLoadList<List<string>>
    {
        #region ========== C O N S T R U C T I O N  M E T H O D S ==========

        /// <summary>CriticalItemsList Constructor</summary>
        public CriticalItemsList()
            : base()
        {

        }

        #endregion
    }
}
