/*
 * Holds one master phrase as a tag plus a sequence of encoded word codes, and turns those codes
 * into display text and into the phrase engine's input format. SetElementText decodes the codes
 * into ElementText, choosing spaces from the spacing rules of neighbouring words and substituting
 * labels for special codes such as defined terms. GetMasterPhraseText writes the tag and one line
 * per code with its group. Equality has an object form that compares only word codes and a typed
 * form that also compares tag, text and the special-code table; the == operator routes to the
 * typed form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public class MasterPhrase : SourceElement
	{
        private string			m_phraseTag;
        private string			m_elementText;
        private UIntArray		m_wordCodes;

        /// <summary>
        /// Maps encoder marker codes to the label shown in place of the decoded word. The
        /// initializer adds each key in turn, so if two of these encoder codes were equal,
        /// constructing any MasterPhrase would throw.
        /// </summary>
        protected Dictionary<int, string> SpecialPhraseCodes = new Dictionary<int, string>
        {
            {Jargons.Instance.WordEncoder.DTCode, "DefinedTerm"},
            {Jargons.Instance.WordEncoder.PlaceHolderCode, ""},
            {Jargons.Instance.WordEncoder.IncompletionCode,"OpenIssue"},
            {Jargons.Instance.WordEncoder.ProvReferenceCode, "SectionNumber"},
            {Jargons.Instance.WordEncoder.AttachmentReferenceCode, "AttachmentNumber"},
            {Jargons.Instance.WordEncoder.CrossDocReferenceCode, "DocumentName"},
            {Jargons.Instance.WordEncoder.LawNameCode, "LawName"},
            {Jargons.Instance.WordEncoder.CEVariableCode, " {Variable}"}
        };

        public MasterPhrase():
            this(string.Empty)
        {
        }

        /// <summary>
        /// Starts with no word codes and empty text and marks the location as MASTER_PHRASE; codes
        /// are added later through InsertWordCode.
        /// </summary>
        public MasterPhrase(string tag) : base()
        {
            this.m_phraseTag = tag;
            m_wordCodes = new UIntArray();
            m_elementText = string.Empty;

            this.Location.Type = LocationType.MASTER_PHRASE;
        }

        #region Operators

        /// <summary>
        /// Because b is typed MasterPhrase, a.Equals(b) binds to Equals(MasterPhrase), not to the
        /// object override. Two nulls are equal, and a null compared with a non-null is not.
        /// </summary>
        public static bool operator ==(MasterPhrase a, MasterPhrase b)
        {
            if (ReferenceEquals(a, null))
                return ReferenceEquals(b, null);

            return a.Equals(b);
        }

        public static bool operator !=(MasterPhrase a, MasterPhrase b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Compares only the word code arrays, first by count and then through UIntArray's own ==
        /// operator, ignoring tag and text.
        /// </summary>
        public override bool Equals(object obj)
        {
            MasterPhrase other = obj as MasterPhrase;
            return other != null &&
                    other.WordCodes != null &&
                    other.WordCodes.Count == WordCodes.Count &&
                    WordCodes == other.WordCodes;
        }
        #endregion

        public string			PhraseTag { get { return m_phraseTag; } set { m_phraseTag = value;}}
        public string			ElementText { get { return m_elementText; } set { m_elementText = value;}}
        public UIntArray		WordCodes { get { return m_wordCodes; } }
        public WordEncoder		Encoder { get { return Jargons.Instance.WordEncoder; } }

        /// <summary>
        /// Leaves ElementText unchanged when there are no codes. A space is inserted only when the
        /// previous word allows one after it and the current word allows one before it, unless the
        /// pair forms an apostrophe-s.
        /// </summary>
        public void SetElementText()
        {
            if (WordCodes.IsEmpty())
                return;

            string frstWord = string.Empty;
            string scndWord = string.Empty;
            StringBuilder sb = new StringBuilder();

            // Get first word with no preceding space
            scndWord = Encoder.Decode((int)WordCodes[0]);
            // Spacing is judged on the raw decoded word, while the appended text may be a
            // special-code label instead.
            sb.Append(GetWordText((int)WordCodes[0]));

            // For subsequent words, the determination of whether
            // or not to insert a space between word codes is based upon
            // the current and previously checked word codes 

            for (int i = 1; i <= WordCodes.GetUpperBound(); i++)
            {
                frstWord = scndWord;
                scndWord = Encoder.Decode((int)WordCodes[i]);
                if (StringUtil.HasSpaceAfter(frstWord) &&
                   StringUtil.HasSpaceBefore(scndWord) &&
                   !StringUtil.IsApostrophS(frstWord, scndWord))
                {
                    sb.Append(' ');
                }
                sb.Append(GetWordText((int)WordCodes[i]));
            }
            ElementText = sb.ToString();
        }

        /// <summary>
        /// Convert.ToUInt32 throws on text that is not a number or lies outside the uint range, and
        /// returns 0 for null.
        /// </summary>
        public void InsertWordCode(string codedText)
        {
            uint uintCode = Convert.ToUInt32(codedText);
            WordCodes.Add(uintCode);
        }

        virtual public bool IsUserMaster { get { return false; } }

        /// <summary>
        /// Produces the block appended by PrepareMastersFile. For tag M1 with codes 5 and 9, it
        /// gives "# M1", then "5 " and "9 ", each followed by that code's group from
        /// MasterPhraseBuilder.FindGroup, one entry per line.
        /// </summary>
        public string GetMasterPhraseText()
        {
            StringBuilder textString = new StringBuilder();
            textString.Append("#");
            textString.Append(' ');
            textString.AppendLine(m_phraseTag);
            for (int i = 0; i <= this.m_wordCodes.GetUpperBound(); i++)
            {
                textString.Append(this.m_wordCodes[i].ToString());
                textString.Append(' ');
                MasterPhraseBuilder groupFinder = new MasterPhraseBuilder();
                textString.AppendLine(groupFinder.FindGroup((int)this.m_wordCodes[i]));
            }
            return textString.ToString();
        }

        public override void GetElementText(out string s)
		{
            s = ElementText;
        }

        #region Private functions

        /// <summary>
        /// Special codes yield their label from SpecialPhraseCodes; all other codes are decoded by
        /// the shared encoder.
        /// </summary>
        private string GetWordText(int wordCode)
        {
            string wordText;

            if (SpecialPhraseCodes.ContainsKey(wordCode))
            {
                wordText = SpecialPhraseCodes[wordCode];
            }
            else
            {
                wordText = Encoder.Decode(wordCode);
            }
            return wordText;
        }
        #endregion

        /// <summary>
        /// Special-code tables match when they have the same count and no key/value pair of the
        /// other is missing from this one. Tag and text compare as strings, and word codes through
        /// UIntArray's Equals.
        /// </summary>
        public bool Equals(MasterPhrase other)
        {
            if (ReferenceEquals(other, null))
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return (other.SpecialPhraseCodes == null
                        ? SpecialPhraseCodes == null
                        : SpecialPhraseCodes != null
                          && other.SpecialPhraseCodes.Count == SpecialPhraseCodes.Count
                          && !other.SpecialPhraseCodes.Except(SpecialPhraseCodes).Any())
                   && Equals(other.m_phraseTag, m_phraseTag) 
                   && Equals(other.m_elementText, m_elementText) 
                   && Equals(other.m_wordCodes, m_wordCodes);
        }

        /// <summary>
        /// Combines the special-code count, tag, text and word codes with the usual
        /// multiply-by-397-and-xor pattern, inside unchecked so overflow wraps around.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = (SpecialPhraseCodes != null ? SpecialPhraseCodes.Count : 0);
                result = (result*397) ^ (m_phraseTag != null ? m_phraseTag.GetHashCode() : 0);
                result = (result*397) ^ (m_elementText != null ? m_elementText.GetHashCode() : 0);
                result = (result*397) ^ (m_wordCodes != null ? m_wordCodes.GetHashCode() : 0);
                return result;
            }
        }

        /// <summary>
        /// Works on the WordCodes argument, not the property of the same name. It returns true only
        /// when at least one code is the defined-term code and every other code decodes to a single
        /// punctuation character. For example, [DT, ","] gives true, [","] gives false, and [DT,
        /// "and"] gives false.
        /// </summary>
        public bool HasOnlyDTWordCodes(UIntArray WordCodes)
        {
            List<int> wordCodeList = new List<int>();
            // Finds the defined-term code by looking up its label, so it depends on "DefinedTerm"
            // staying the value for DTCode in SpecialPhraseCodes.
            int dtKey = SpecialPhraseCodes.FirstOrDefault(x => x.Value == "DefinedTerm").Key;
            foreach (uint wordCode in WordCodes)
            {
                if (SpecialPhraseCodes.ContainsKey((int)wordCode) && wordCode == dtKey)
                {
                    wordCodeList.Add((int)wordCode);
                }
                else
                {
                    string wordText = Encoder.Decode((int)wordCode);
                    char[] textChars = wordText.ToCharArray();
                    if (wordText.Length == 1 &&
                        char.IsPunctuation(textChars[0]))
                    {
                        continue;
                    }
                    if (dtKey != (int)wordCode)
                    {
                        return false;
                    }
                }
            }

            // A sequence made only of punctuation reaches this point with an empty list and
            // returns false.
            if (wordCodeList.Count > 0
                )
            {
                return true;
            }

            return false;
        }
    }
}
