/*
 * Typed views over the hashtables exchanged with the BriefTools service, plus the input objects
 * whose text is normalized before sending. Each response constructor reads fixed keys. The base
 * class takes the Header and ServiceStatus sub-tables, and result lists come from static factories
 * that turn a missing array into an empty list. Inputs pass their text through Transform, then
 * BTHttpUtility.EntityEncode, then a comma removal for California code citations. GetHashtable
 * then packs that text into the request.
 */
using System.Collections;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using System.Text;
using System;
using System.Collections.Generic;

namespace Minerex.West.BriefToolsII.ServiceIntegration.BTServiceIOObjects
{
    /// <summary>
    /// Every reply is expected to carry "Header" and "ServiceStatus" sub-tables, which are read
    /// before any subclass fields.
    /// </summary>
    public class BTServiceResponseBase
    {
        public Header Header { get; private set; }
        public ServiceStatus ServiceStatus { get; private set; }

        public BTServiceResponseBase(Hashtable ht)
        {
            Header = new Header((Hashtable)ht["Header"]);
            ServiceStatus = new ServiceStatus((Hashtable)ht["ServiceStatus"]);
        }
    }

    public class BTAuthenticationResponse : BTServiceResponseBase
    {
        public BTAuthenticationResponse(Hashtable ht) : base(ht)
        {
            // No additional response objects at this point.
        }
    }

    public class RetrieveCrackResultsResponse : BTServiceResponseBase
    {
        public bool Complete { get; private set; }
        public int FoundCount { get; private set; }
        public List<BTCitationInfo> CitationResult { get; private set; }

        /// <summary>
        /// Complete must be present as a boxed bool. A missing FoundCount becomes 0 through
        /// Convert.ToInt32, and a missing CitationResult becomes an empty list.
        /// </summary>
        public RetrieveCrackResultsResponse(Hashtable ht) : base(ht)
        {
            Complete = (bool)ht["Complete"];
            FoundCount = Convert.ToInt32(ht["FoundCount"]);
            CitationResult = BTCitationInfo.GetBTCitationInfos((ArrayList)ht["CitationResult"]);
        }
    }

    public class RetrieveCollectionsResponse : BTServiceResponseBase
    {
        public List<BTCollectionInfo> Collection { get; private set; }

        public RetrieveCollectionsResponse(Hashtable ht)
            : base(ht)
        {
            // A missing "Collection" array becomes an empty list through GetBTCollectionInfos.
            Collection = BTCollectionInfo.GetBTCollectionInfos((ArrayList)ht["Collection"]);
        }
    }

    public class BTCitationInfo
    {
        #region Constants
        /// <summary>
        /// Key names shared by the reply reader here and by GetHashtable in the input subclass.
        /// </summary>
        protected const string KEYCITE_URL = "KeyciteUrl";
        protected const string KEYCITE_FLAG = "KeyciteFlag";
        protected const string CITATION_ID = "CitationId";
        protected const string FIND_URL = "FindUrl";
        protected const string CITATION_TEXT = "CitationText";
        protected const string PARAGRAPH_ID = "ParagraphId";
        protected const string CITATION_TYPE = "CitationType";
        protected const string OFFSET = "Offset";
        protected const string POST_PUBLICATION = "PostPublication";
        protected const string PRE_PUBLICATION = "PrePublication";
        protected const string LENGTH = "Length";
        #endregion

        public string KeyciteUrl { get; private set; }
        public string KeyciteFlag { get; private set; }
        public string CitationId { get; private set; }
        public string FindUrl { get; private set; }
        public string CitationText { get; private set; }
        public string ParagraphId { get; private set; }
        public string CitationType { get; private set; }
        public double Offset { get; private set; }
        public string PostPublication { get; private set; }
        public string PrePublication { get; private set; }
        public double? Length { get; private set; }

        /// <summary>
        /// String fields read as null when their key is absent. Offset must be present as a boxed
        /// double, because unboxing null to double throws.
        /// </summary>
        public BTCitationInfo(Hashtable ht)
        {
            KeyciteUrl = (string)ht[KEYCITE_URL];
            KeyciteFlag = (string)ht[KEYCITE_FLAG];
            CitationId = (string)ht[CITATION_ID];
            FindUrl = (string)ht[FIND_URL];
            CitationText = (string)ht[CITATION_TEXT];
            ParagraphId = (string)ht[PARAGRAPH_ID];
            CitationType = (string)ht[CITATION_TYPE];
            Offset = (double)ht[OFFSET];
            // Length stays null when the key is absent, which is different from a length of zero.
            Length = (!ht.ContainsKey(LENGTH)) ? (double?)null : (double?)ht[LENGTH];
            // Any cast failure is swallowed. If the first cast fails, PrePublication is left null
            // as well.
            try
            {
                PostPublication = (string)ht[POST_PUBLICATION];
                PrePublication = (string)ht[PRE_PUBLICATION];
            }
            catch { };
        }

        /// <summary>
        /// Lets BTCitationInput carry only text; every other field keeps its default.
        /// </summary>
        protected BTCitationInfo(string citationText)
        {
            CitationText = citationText;
        }

        /// <summary>
        /// A null array gives an empty list. Each element must be a Hashtable, or the foreach cast
        /// throws.
        /// </summary>
        public static List<BTCitationInfo> GetBTCitationInfos(ArrayList rawCitationInfos)
        {
            var citationInfos = new List<BTCitationInfo>();
            if (null == rawCitationInfos)
            {
                return citationInfos;
            }
            foreach (Hashtable ht in rawCitationInfos)
            {
                citationInfos.Add(new BTCitationInfo(ht));
            }
            return citationInfos;
        }
    }

    /// <summary>
    /// Reuses CitationText from the base class. Id identifies the input on the caller's side and is
    /// not sent.
    /// </summary>
    public class BTCitationInput : BTCitationInfo, BTServiceInputBase
    {
        public int Id { get; set; }

        /// <summary>
        /// The text is normalized with the same cleanup used for paragraphs before it is stored.
        /// </summary>
        public BTCitationInput(int id, string text) : base(BTParagraphInput.CleanupText(text))
        {
            Id = id;
        }

        /// <summary>
        /// The request hashtable contains only the cleaned text, under the same "CitationText" key
        /// that replies use.
        /// </summary>
        public Hashtable GetHashtable()
        {
            var inputHashTable = new Hashtable();
            inputHashTable[CITATION_TEXT] = CitationText;
            return inputHashTable;
        }
    }

    /// <summary>
    /// Holds the cleaned full text plus a list of cleaned pieces split at vertical tabs.
    /// </summary>
    public class BTParagraphInput
    {
        private const string LCALIFORNIA = "Calif";
        private const string ABBR_CALIFORNIA = "CA";
        private const string CAL_CODE = "CODE,§";

        public int Id { get; set; }
        public string Text { get; set; }

        private ArrayList _subParagraphs;
        public ArrayList SubParagraphs { get { return _subParagraphs; } }

        /// <summary>
        /// Sub-paragraphs are cut from the raw text, so the split still sees the '\v' characters
        /// that Transform later turns into spaces.
        /// </summary>
        public BTParagraphInput(int id, string text)
        {
            Id = id;
            _subParagraphs = new ArrayList();
            CreateSubParagraphList(text);
            // Same steps as CleanupText, applied inline to the whole text.
            var textCleanedup = BTHttpUtility.EntityEncode(Transform(text));
            // Check whether the resource is California and has word "Code". If yes remove commas.
            if (0 <= textCleanedup.IndexOf(","))
            {
                textCleanedup = RemoveCommainCaliforniaCitetext(textCleanedup);
            }

            Text = textCleanedup;
        }

        /// <summary>
        /// Empty text gives one empty piece. Searching from curIndex + 1 means a '\v' at index 0
        /// does not start a new piece. Example: "a\vb" gives "a" and then the piece "\vb", whose
        /// tab cleans up to a space.
        /// </summary>
        private void CreateSubParagraphList(string text)
        {
            if (0 == text.Length)
            {
                _subParagraphs.Add("");
                return;
            }
            var nextIndex = 0;
            var curIndex = 0;
            // IndexOf returns -1 when no further tab exists, which ends the loop; the remaining
            // tail is added afterwards.
            while (0 < (nextIndex = text.IndexOf('\v', curIndex + 1)))
            {
                _subParagraphs.Add(CleanupText(text.Substring(curIndex, nextIndex - curIndex)));
                curIndex = nextIndex;
            }
            _subParagraphs.Add(CleanupText(text.Substring(curIndex, text.Length - curIndex)));
        }

        /// <summary>
        /// Splits on single spaces and upper-cases each word's first letter, except for the exact
        /// word "at". Empty words from doubled spaces keep their separators. Example: "court at
        /// law" becomes "Court at  Law".
        /// </summary>
        public static string CapitalizeWords(string text)
        {
            var words = text.Split(Convert.ToChar(" "));
            var capitalizedWords = new StringBuilder();
            for (var i = 0; i < words.Length; ++i)
            {
                if (0 != i)
                {
                    capitalizedWords.Append(" ");
                }
                if ("at" == words[i])
                {
                    capitalizedWords.Append(words[i]);
                }
                else if (0 < words[i].Length)
                {
                    capitalizedWords.Append(words[i].Substring(0, 1).ToUpper() + words[i].Substring(1));
                }
            }
            return capitalizedWords.ToString();
        }

        /// <summary>
        /// Order matters: characters are mapped first, then entity-encoded, and then the comma
        /// check runs on the encoded text.
        /// </summary>
        public static string CleanupText(string text)
        {
            var textCleanedup = BTHttpUtility.EntityEncode(Transform(text));
            // Check whether the resource is California and has word "Code". If yes remove commas.
            if (0 <= textCleanedup.IndexOf(","))
            {
                textCleanedup = RemoveCommainCaliforniaCitetext(textCleanedup);
            }
            return textCleanedup;
        }

        /// <summary>
        /// Works on a char array from a UTF-8 round trip. Listed control, space and dash characters
        /// become a space or '-', and curly single and double quotes become straight ones.
        /// </summary>
        private static string Transform(string data)
        {
            //convert to UTF-8.
            // C0 control characters to ' '
            char[] chars = System.Text.Encoding.UTF8.GetChars(System.Text.Encoding.UTF8.GetBytes(data));
            int local_counter;
            for (local_counter = 0; local_counter < chars.Length; ++local_counter)
            {
                if (chars[local_counter] == '\u0007' || chars[local_counter] == '\x0000' || chars[local_counter] == '\n')
                {
                    chars[local_counter] = ' ';
                }
                else if (chars[local_counter] == '\u0001' || chars[local_counter] == '\x0015' || chars[local_counter] == '\u0002' || chars[local_counter] == '\x000c' || chars[local_counter] == '\x000e' || chars[local_counter] == '\u2003' || chars[local_counter] == '\u2002' || chars[local_counter] == '\v' || chars[local_counter] == '\xa0' || chars[local_counter] == '\x0013')
                {
                    chars[local_counter] = ' ';
                }   // convert some C0 to '-'
                else if (chars[local_counter] == '\x001e' || chars[local_counter] == '\u2014' || chars[local_counter] == '\u2013' || chars[local_counter] == '\x001f')
                {
                    chars[local_counter] = '-';
                }   // converts quotes to '' and "" respectively
                else if (chars[local_counter] == '\u2018' || chars[local_counter] == '\u2019')
                {
                    chars[local_counter] = '\'';
                }
                else if (chars[local_counter] == '\u201c' || chars[local_counter] == '\u201d')
                {
                    chars[local_counter] = '"';
                }
            }

            // The mapped characters are turned back into a string through a second UTF-8 round
            // trip.
            string newData = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetBytes(chars));

            int index_remove = 0;
            index_remove = newData.IndexOf('\a', index_remove, newData.Length - index_remove);
            while (-1 != index_remove)
            {
                newData = newData.Remove(index_remove, 1);
                index_remove = newData.IndexOf('\a', index_remove, newData.Length - index_remove);
            }
            return newData;
        }

        /// <summary>
        /// Builds a new Config on each call and returns its LocalJurisdiction value, which may be
        /// null.
        /// </summary>
        private static string LocalJurisdiction()
        {
            Config confObj = new Config();
            return confObj.LocalJurisdiction;
        }

        /// <summary>
        /// Only for a jurisdiction containing "Calif" or equal to "CA". If the buffer, upper-cased
        /// with spaces removed, contains "CODE,§" after position 0, every comma in the original
        /// buffer becomes a space; otherwise the buffer is returned unchanged.
        /// </summary>
        private static string RemoveCommainCaliforniaCitetext(string _current_buffer)
        {
            string strJurisdiction = LocalJurisdiction();
            if (strJurisdiction != null)
            {
                if ((strJurisdiction.Contains(LCALIFORNIA)) || (strJurisdiction == ABBR_CALIFORNIA))
                {
                    string strcitetext_original = _current_buffer.ToUpper();
                    strcitetext_original = strcitetext_original.Replace(" ", "");

                    // A match at index 0 does not count, because the test is 0 < IndexOf.
                    if (0 < strcitetext_original.IndexOf(CAL_CODE))
                    {
                        _current_buffer = _current_buffer.Replace(",", " ");
                    }
                }
            }
            return _current_buffer;
        }
    }

    /// <summary>
    /// Read from a reply's "Header" sub-table; absent keys leave the matching property null.
    /// </summary>
    public class Header
    {
        public string ProductIdentifier { get; private set; }
        public string AuthenticationToken { get; private set; }
        public string Version { get; private set; }

        public Header(Hashtable ht)
        {
            ProductIdentifier = (string)ht["ProductIdentifier"];
            AuthenticationToken = (string)ht["AuthenticationToken"];
            Version = (string)ht["Version"];
        }
    }
}
