/*
 * Extends the parsed citation record with three firm-specific fields. They are read from the same
 * Hashtable after the base constructor has parsed the standard citation keys.
 */
using System;
using System.Collections;

namespace Minerex.West.BriefToolsII.ServiceIntegration.KMServiceIOObjects
{
    public class KMCitationInfo : BTServiceIOObjects.BTCitationInfo
    {
        #region Constants

        protected const string FIRM_KEYCITE_FLAG_URL = "FirmKeyCiteFlagUrl";
        protected const string FIRM_KEYCITE_URL = "FirmKeyCiteUrl";
        protected const string DOC_COUNT = "DocCount";
        #endregion

        #region Properties

        public string FirmKeyCiteFlagUrl { get; private set; }
        public string FirmKeyCiteUrl { get; private set; }
        public int DocCount { get; private set; }

        #endregion

        #region Constructor

        public KMCitationInfo(Hashtable ht) : base(ht)
        {
            // A missing DocCount becomes 0 through Convert.ToInt32, while missing URLs become
            // null.
            DocCount = Convert.ToInt32(ht[DOC_COUNT]);
            FirmKeyCiteFlagUrl = (string)ht[FIRM_KEYCITE_FLAG_URL];
            FirmKeyCiteUrl = (string)ht[FIRM_KEYCITE_URL];

        }

        #endregion
    }
}
