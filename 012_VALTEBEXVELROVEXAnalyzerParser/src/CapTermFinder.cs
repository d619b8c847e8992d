using System;
using VALTEBEX.VELROVEX.Analyzer.Document;

namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
    /// <summary>
    /// Finds the capitalized terms of a provision (runs of capitalized words, joined by "of", "and",
    /// "or", "&", "for" or a hyphen as in "Bank of America", "Non-Disclosure"), splits runs that list several terms, and marks
    /// all-caps legends.
    /// </summary>
    public class CapTermFinder
    {
        /// <summary>Fewest words of an all-caps sentence taken as a legend, not as a term.</summary>
        private const int LegendMinWords = 10;

        /// <summary>Lower-case words and the hyphen (with no space around it) that join two capitalized words into one term.</summary>
        private static readonly string[] Connectors = { "of", "and", "or", "&", "for", "-" };

        private readonly Provision m_provision;
        private readonly MainElementList m_biudList;
        private readonly IParserDataProvider m_parserData;

        public CapTermFinder(Provision provision, MainElementList biudList, IParserDataProvider parserData)
        {
            m_provision = provision;
            m_biudList = biudList;
            m_parserData = parserData;
        }

        /// <summary>
        /// Adds each run of capitalized words to the provision's capitalized terms, tries a run at
        /// the start of the provision as its subtitle, and returns the caps of the provision.
        /// A capitalized stop word ("The", "This") does not start a run.
        /// </summary>
        public ElementCapsType IdentifyCapTerms()
        {
            ParagraphHandler handler = new ParagraphHandler(m_parserData);
            m_provision.GetFirstSubTitleWord(out int firstSentence, out int firstWord);
            for (int s = 0; s < m_provision.Sentences.Count; s++)
            {
                Sentence sentence = m_provision.Sentences[s];
                int count = sentence.GetWordCount();
                int start = -1, last = -1;
                for (int w = 0; w <= count; w++)
                {
                    string word = w < count ? Word(sentence, w) : null;
                    if (IsCapWord(word) && (start >= 0 || !IsStopWord(word)))
                    {
                        if (start < 0)
                            start = w;
                        last = w;
                    }
                    else if (start >= 0 && !(Array.IndexOf(Connectors, word) >= 0 && w + 1 < count && IsCapWord(Word(sentence, w + 1)) &&
                                             (word != "-" || sentence.GetSpacesCount(w - 1, w) + sentence.GetSpacesCount(w, w + 1) == 0)))
                    {
                        MainElement capTerm = AddCapTerm(s, start, last);
                        if (s == firstSentence && start == firstWord && m_provision.SubTitle == null && !m_provision.IsHeaderSubTitle)
                            handler.CheckSubTitle(s, start, s, last, capTerm);
                        start = -1;
                    }
                }
            }
            int lastSentence = m_provision.Sentences.Count - 1;
            return new MainElement(m_provision, LocationType.sentence, 0, -1, lastSentence, m_provision.Sentences[lastSentence].GetWordCount() - 1).GetCaps();
        }

        /// <summary>
        /// Splits a term that joins two capitalized terms with "and" or "or"
        /// ("Borrower and Lender") into its parts.
        /// </summary>
        public void BreakCTApart()
        {
            MainElementList terms = m_provision.CapitalizedTerms;
            for (int i = 0; i < terms.Count; i++)
            {
                MainElement term = (MainElement)terms[i];
                int s = term.Location.Start.OffsetSentence;
                Sentence sentence = m_provision.Sentences[s];
                for (int w = term.Location.Start.OffsetWord + 2; w < term.Location.End.OffsetWord; w++)
                {
                    string word = Word(sentence, w);
                    if (word == "and" || word == "or")
                    {
                        int first = term.Location.Start.OffsetWord + 1, end = term.Location.End.OffsetWord;
                        terms.RemoveAt(i);
                        AddCapTerm(s, first, w - 1);
                        AddCapTerm(s, w + 1, end);
                        i--;
                        break;
                    }
                }
            }
            terms.SortByLocation();
        }

        /// <summary>
        /// An all-caps sentence of LegendMinWords words or more is a legend; a provision made only
        /// of legends is itself a legend.
        /// </summary>
        public void IdentifyLegends()
        {
            int legends = 0;
            for (int s = 0; s < m_provision.Sentences.Count; s++)
            {
                Sentence sentence = m_provision.Sentences[s];
                int count = sentence.GetWordCount(), words = 0;
                bool allCaps = true;
                for (int w = 0; w < count && allCaps; w++)
                {
                    string word = Word(sentence, w);
                    if (word.Length > 0 && char.IsLetter(word[0]))
                    {
                        words++;
                        allCaps = ElementAttributes.GetWordCaps(word) == ElementCapsType.AllCaps;
                    }
                }
                if (allCaps && words >= LegendMinWords)
                {
                    m_provision.Legends.Add(new MainElement(m_provision, LocationType.sentence, s, -1, s, count - 1));
                    legends++;
                }
            }
            if (legends > 0 && legends == m_provision.Sentences.Count)
                m_provision.IsLegend = true;
        }

        private MainElement AddCapTerm(int sentence, int firstWord, int lastWord)
        {
            MainElement capTerm = new MainElement(m_provision, LocationType.CAPS, sentence, firstWord - 1, sentence, lastWord);
            int index;
            MainElement biud = m_biudList.FindLocationWithin(capTerm.Location, out index);
            if (biud != null)
                capTerm.Attributes.CopyFrom(biud.Attributes);
            capTerm.Attributes.Caps = capTerm.GetCaps();
            m_provision.CapitalizedTerms.Add(capTerm);
            return capTerm;
        }

        private string Word(Sentence sentence, int w)
        {
            return m_parserData.Encoder.Decode((int)sentence.OriginalWordCodes[w]) ?? string.Empty;
        }

        private static bool IsCapWord(string word)
        {
            if (string.IsNullOrEmpty(word) || !char.IsLetter(word[0]))
                return false;
            ElementCapsType caps = ElementAttributes.GetWordCaps(word);
            return caps == ElementCapsType.InitialCaps || caps == ElementCapsType.AllCaps;
        }

        private bool IsStopWord(string word)
        {
            return !string.IsNullOrEmpty(word) && m_parserData.Encoder.IsStopWord(word.ToLowerInvariant());
        }
    }
}
