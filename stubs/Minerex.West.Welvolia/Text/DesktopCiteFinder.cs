// Stand-in for the maker's desktop cite finder (COM component Text.Recognizers.CitationRecognition.DesktopCiteFinder):
// a managed finder of reporter and code citations ("410 U.S. 113 (1973)", "123 F.3d 456", "42 U.S.C. § 1983",
// short forms "410 U.S. at 120") that raises FoundCite through its connection point for each cite in the text.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using System.Text.RegularExpressions;

namespace Minerex.West.Welvolia.Text.Recognizers.CitationRecognition.DesktopCiteFinder
{
    public enum wgCiteFormEnum { wgCiteFormMain, wgCiteFormShort, wgCiteFormDuplicate, wgCiteFormId, wgCiteFormInfra, wgCiteFormSupra, wgCiteFormExplanatory, wgCiteFormUnderline }
    public enum wgPublicationJurisdictionEnum { wgUnknownJurisdiction, wgFederalJurisdiction, wgStateJurisdiction }
    public enum wgPublicationCategoryEnum { wgPubCategoryUnknown, wgPubCategoryFederalCaselaw, wgPubCategoryStateCaselaw, wgPubCategoryStatute, wgPubCategoryRegulation, wgPubCategoryCourtRule, wgPubCategoryAdmin, wgPubCategoryLawReview }

    public interface IWestGroupCiteFinderEvent { void FoundCite(object pIUnk); }
    public interface IWestGroupCiteFinderOptions2 { int FindCitesInParens { get; set; } }
    public interface IWestGroupCiteFinderOptions3 : IWestGroupCiteFinderOptions2 { int FindProformaCites { get; set; } }

    public interface IWestGroupCiteFinder
    {
        void InitSession(object options, object reserved);
        void FindCites(string text);
        void EndSession();
    }

    public interface IWestGroupCitation2
    {
        wgPublicationCategoryEnum Category { get; }
        int CiteNumber { get; }
        string CiteText { get; }
        string Court { get; }
        string Date { get; }
        int StartCharCount { get; }
        int EndCharCount { get; }
        int StartPosition { get; }
        int EndPosition { get; }
        string ExplanatoryPhrase { get; }
        wgCiteFormEnum Form { get; }
        string HereInAfter { get; }
        int InstaCite { get; }
        int InternetFind { get; }
        wgPublicationJurisdictionEnum Jurisdiction { get; }
        string Link { get; }
        string MatchText { get; }
        int MatchParallelIndex { get; }
        int ParallelIndex { get; }
        int Parallels { get; }
        string PrePublicationText { get; }
        string PostPublicationText { get; }
        string Title { get; }
        void get_DisplayName(int index, out string value);
        void get_ExtensionPage(int index, out string value);
        void get_Page(int index, out string value);
        void get_Publication(int index, out string value);
        void get_Volume(int index, out string value);
        void get_UserDefinedPub(int index, out int value);
        void get_WestPublication(int index, out int value);
    }

    public class WestGroupCiteFinderOptionsClass : IWestGroupCiteFinderOptions3
    {
        public int FindCitesInParens { get; set; }
        public int FindProformaCites { get; set; }
    }

    public class WestGroupCitation : IWestGroupCitation2
    {
        internal string Volume, Publication, Page, Extension;
        public wgPublicationCategoryEnum Category { get; internal set; }
        public int CiteNumber { get; internal set; }
        public string CiteText { get; internal set; }
        public string Court { get; internal set; }
        public string Date { get; internal set; }
        public int StartCharCount { get; internal set; }
        public int EndCharCount { get; internal set; }
        public int StartPosition { get; internal set; }
        public int EndPosition { get; internal set; }
        public string ExplanatoryPhrase { get { return ""; } }
        public wgCiteFormEnum Form { get; internal set; }
        public string HereInAfter { get { return ""; } }
        public int InstaCite { get { return Category == wgPublicationCategoryEnum.wgPubCategoryStatute ? 0 : 1; } }
        public int InternetFind { get { return 0; } }
        public wgPublicationJurisdictionEnum Jurisdiction { get; internal set; }
        public string Link { get { return ""; } }
        public string MatchText { get; internal set; }
        public int MatchParallelIndex { get { return 0; } }
        public int ParallelIndex { get { return 0; } }
        public int Parallels { get { return 1; } }
        public string PrePublicationText { get; internal set; }
        public string PostPublicationText { get; internal set; }
        public string Title { get { return ""; } }
        public void get_DisplayName(int index, out string value) { Check(index); value = Publication; }
        public void get_ExtensionPage(int index, out string value) { Check(index); value = Extension; }
        public void get_Page(int index, out string value) { Check(index); value = Page; }
        public void get_Publication(int index, out string value) { Check(index); value = Publication; }
        public void get_Volume(int index, out string value) { Check(index); value = Volume; }
        public void get_UserDefinedPub(int index, out int value) { Check(index); value = 0; }
        public void get_WestPublication(int index, out int value) { Check(index); value = 1; }

        private static void Check(int index)
        {
            if (index != 0) throw new ArgumentOutOfRangeException("index");
        }
    }

    public class WestGroupCiteFinderClass : IWestGroupCiteFinder, IConnectionPointContainer, IConnectionPoint
    {
        private static readonly Guid EventsId = new Guid("{b914480a-9850-11dc-8df5-0019b928b201}");

        // Reporters: (pattern, category, jurisdiction).
        private static readonly string[,] Reporters =
        {
            { @"U\.\s?S\.", "F" }, { @"S\.\s?Ct\.", "F" }, { @"L\.\s?Ed\.(?:\s?2d)?", "F" },
            { @"F\.\s?Supp\.(?:\s?[23]d)?", "F" }, { @"F\.(?:\s?(?:2d|3d|4th))?", "F" }, { @"B\.R\.", "F" },
            { @"A\.(?:\s?[23]d)?", "S" }, { @"P\.(?:\s?[23]d)?", "S" }, { @"N\.E\.(?:\s?[23]d)?", "S" }, { @"N\.W\.(?:\s?2d)?", "S" },
            { @"S\.E\.(?:\s?2d)?", "S" }, { @"S\.W\.(?:\s?[23]d)?", "S" }, { @"So\.(?:\s?[23]d)?", "S" },
            { @"Cal\.(?:\s?App\.)?(?:\s?[2-5](?:d|th))?", "S" }, { @"N\.Y\.(?:\s?[23]d)?", "S" }, { @"Ill\.(?:\s?2d)?", "S" },
        };

        private static readonly Regex CaseCite, CodeCite;

        static WestGroupCiteFinderClass()
        {
            var pubs = new List<string>();
            for (int i = 0; i < Reporters.GetLength(0); i++) pubs.Add(Reporters[i, 0]);
            CaseCite = new Regex(@"\b(?<vol>\d{1,4})\s+(?<pub>" + string.Join("|", pubs) + @")\s+(?:(?<at>at)\s+)?(?<page>\d{1,5})(?:,\s*(?<ext>\d{1,5}))?(?:\s*\((?<court>[^()]*?)\s*(?<year>\d{4})\))?");
            CodeCite = new Regex(@"\b(?<vol>\d{1,3})\s+(?<pub>U\.\s?S\.\s?C\.(?:\s?A\.)?|C\.F\.R\.)\s+(?:§+\s*)?(?<page>\d+[\w.-]*\w)(?:\s*\((?<court>)(?<year>\d{4})\))?");
        }

        private readonly Dictionary<int, IWestGroupCiteFinderEvent> _sinks = new Dictionary<int, IWestGroupCiteFinderEvent>();
        private readonly Dictionary<string, int> _seen = new Dictionary<string, int>();
        private int _nextCookie = 1, _nextNumber, _offset;
        private bool _inSession;

        public void InitSession(object options, object reserved)
        {
            _seen.Clear();
            _nextNumber = 0;
            _offset = 0;
            _inSession = true;
        }

        public void EndSession() { _inSession = false; }

        /// <summary>Positions are counted from the session's start over all texts given so far.</summary>
        public void FindCites(string text)
        {
            if (!_inSession) throw new InvalidOperationException("FindCites called outside a session.");
            var found = new List<WestGroupCitation>();
            foreach (Match m in CaseCite.Matches(text)) found.Add(Make(m, Category(m.Groups["pub"].Value)));
            foreach (Match m in CodeCite.Matches(text))
                found.Add(Make(m, m.Groups["pub"].Value.StartsWith("C") ? wgPublicationCategoryEnum.wgPubCategoryRegulation : wgPublicationCategoryEnum.wgPubCategoryStatute));
            found.Sort((a, b) => a.StartPosition.CompareTo(b.StartPosition));
            foreach (var cite in found)
            {
                cite.StartPosition += _offset; cite.StartCharCount += _offset;
                cite.EndPosition += _offset; cite.EndCharCount += _offset;
                foreach (var sink in new List<IWestGroupCiteFinderEvent>(_sinks.Values)) sink.FoundCite(cite);
            }
            _offset += text.Length;
        }

        private static wgPublicationCategoryEnum Category(string pub)
        {
            for (int i = 0; i < Reporters.GetLength(0); i++)
                if (Regex.IsMatch(pub, "^(?:" + Reporters[i, 0] + ")$"))
                    return Reporters[i, 1] == "F" ? wgPublicationCategoryEnum.wgPubCategoryFederalCaselaw : wgPublicationCategoryEnum.wgPubCategoryStateCaselaw;
            return wgPublicationCategoryEnum.wgPubCategoryUnknown;
        }

        private WestGroupCitation Make(Match m, wgPublicationCategoryEnum category)
        {
            string vol = m.Groups["vol"].Value, pub = Regex.Replace(m.Groups["pub"].Value, @"\s+", " "), page = m.Groups["page"].Value;
            string key = vol + " " + pub.Replace(" ", "") + " " + page;
            var form = wgCiteFormEnum.wgCiteFormMain;
            int number;
            if (m.Groups["at"].Success)
            {
                form = wgCiteFormEnum.wgCiteFormShort;
                number = ++_nextNumber;
            }
            else if (_seen.TryGetValue(key, out number)) form = wgCiteFormEnum.wgCiteFormDuplicate;
            else _seen[key] = number = ++_nextNumber;
            return new WestGroupCitation
            {
                Volume = vol, Publication = pub, Page = page, Extension = m.Groups["ext"].Value,
                Category = category,
                Jurisdiction = category == wgPublicationCategoryEnum.wgPubCategoryStateCaselaw ? wgPublicationJurisdictionEnum.wgStateJurisdiction : wgPublicationJurisdictionEnum.wgFederalJurisdiction,
                CiteNumber = number,
                Form = form,
                CiteText = vol + " " + pub + " " + page,
                MatchText = m.Value,
                Court = m.Groups["court"].Value,
                Date = m.Groups["year"].Value,
                PrePublicationText = vol,
                PostPublicationText = page,
                // The end is one before the last character: callers take (end - start) + 2 characters.
                StartPosition = m.Index, StartCharCount = m.Index,
                EndPosition = m.Index + m.Length - 2, EndCharCount = m.Index + m.Length - 2,
            };
        }

        /// <summary>
        /// Throws NotImplementedException, which COM callers receive as E_NOTIMPL. COM's
        /// IConnectionPointContainer contract does not allow E_NOTIMPL from EnumConnectionPoints;
        /// it expects an enumerator over the container's connection points.
        /// </summary>
        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotImplementedException(); }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            // An unknown interface ID throws ArgumentException, which COM callers receive as
            // E_INVALIDARG. COM's FindConnectionPoint instead returns CONNECT_E_NOCONNECTION with
            // a null pointer.
            if (riid != EventsId) throw new ArgumentException("No such connection point: " + riid);
            ppCP = this;
        }

        public void GetConnectionInterface(out Guid pIID) { pIID = EventsId; }
        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { ppCPC = this; }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            pdwCookie = _nextCookie++;
            // A sink that does not implement IWestGroupCiteFinderEvent fails this cast with
            // InvalidCastException, which COM callers receive as E_NOINTERFACE. The cookie has
            // already been taken from the counter by then. COM's Advise instead returns
            // CONNECT_E_CANNOTCONNECT.
            _sinks[pdwCookie] = (IWestGroupCiteFinderEvent)pUnkSink;
        }

        /// <summary>
        /// An unknown cookie is silently ignored here, whereas COM's Unadvise returns
        /// CONNECT_E_NOCONNECTION.
        /// </summary>
        public void Unadvise(int dwCookie) { _sinks.Remove(dwCookie); }
        public void EnumConnections(out IEnumConnections ppEnum) { throw new NotImplementedException(); }
    }
}
