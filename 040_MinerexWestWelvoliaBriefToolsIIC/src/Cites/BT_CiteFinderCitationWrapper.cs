using System;
using Minerex.West.Welvolia.Text.Recognizers.CitationRecognition.DesktopCiteFinder;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites
{
    public static class BT_CiteFinderCitationWrapper
    {
        /// <summary>The cite finder category named by the service's CitationType (e.g. "wgPubCategoryStatute"); unknown names give wgPubCategoryUnknown.</summary>
        public static wgPublicationCategoryEnum GetCategoryFromString(string category)
        {
            wgPublicationCategoryEnum result;
            Enum.TryParse(category, true, out result);
            return result;
        }
    }
}
