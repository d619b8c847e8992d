using System;
using System.Collections.Generic;
using System.Linq;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using System.Text;
using System.IO;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using ProvisionExtensionMethods = VALTEBEX.VELROVEX.Analyzer.Document.ProvisionExtensionMethods;

namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
    using Jargon = VALTEBEX.VELROVEX.Analyzer.Document.Jargon;

    /// <summary>
    /// ParagraphHandler
    /// </summary>
    public class ParagraphHandler
    {
        /// <summary>
        /// Value NoCount is reset to at the end of every paragraph, so each paragraph starts with
        /// no no-count block open.
        /// </summary>
        public const int PRE_NOCOUNT = 0x7fff;
        public const int LAST_SENTENCE = -1;
        public const int LAST_WORD = -1;
        public const string NUMERAT_PUNCT_STR = ";,?!:.";

        private IParserDataProvider m_parserData;
        private NumerationFinder m_numerationRecognizer;
        /// <summary>
        /// Thread-static so that parses on different threads keep separate counters. An included
        /// template is parsed on the same thread, inside ProcessIncludedTemplate, so the nested
        /// parser and the outer one share this counter.
        /// </summary>
        [ThreadStatic]
        private static int includeTemplateContinousParaNum;
        /// <summary>
        /// Thread-static for the same reason as the counter above. It is set when an included
        /// template starts being parsed.
        /// </summary>
        [ThreadStatic]
        private static bool ReassignParaNum;
        /// <summary>
        /// includedTemplateDetailsList
        /// </summary>
        public List<IncludedTemplateDetails> includedTemplateDetailsList => Configuration.Configuration.Instance.IncludedTemplateDetailsList;

        /// <summary>
        /// NewParagraph
        /// </summary>
        public void NewParagraph()
        {
            // A new provision and its first sentence have to exist before ClearLists runs.
            // ClearLists reads AfterEmptyParagraph, which the previous EndParagraph left set.
            InitializeParagraph();
            ClearLists();
        }

        //This function is called when one paragraph ends.
        /// <summary>
        /// EndParagraph
        /// </summary>
        public void EndParagraph()
        {
            // The header collected during this paragraph is stamped with the paragraph number
            // before the number is advanced at the end of this method.
            if (m_parserData.EdgarDocHeader != null)
            {
                m_parserData.EdgarDocHeader.Paragraph = m_parserData.ParagraphNumber;
                m_parserData.Document1.EdgarDocHeaderList.Add(m_parserData.EdgarDocHeader);
            }

            // These resets run first so that nothing from this paragraph's open blocks carries
            // into the next one, even when the paragraph turns out to be empty.
            m_parserData.NoCount = PRE_NOCOUNT;
            m_parserData.OpenNoCountBlocks = 0;
            m_parserData.StartPos = -1;

            if (m_parserData.WordSM.State == CharacterStates.CSM_IN_WORD)
            {
                //Fake a word ending to get the last word in, ProcessWord will verify that current state
                //is within a word
                m_parserData.WordSM.State = CharacterStates.CSM_NOT_IN_UNIT;
                m_parserData.ProcessWord(true);
            }

            // The sentence state machine is closed unconditionally, so the next paragraph always
            // starts outside a sentence.
            m_parserData.SentenceSM.State = CharacterStates.CSM_NOT_IN_UNIT;

            // NewSentence always opens a sentence ahead of time, so the trailing one is often
            // empty. It is dropped here so that SentenceCount matches the real sentences. When a
            // paragraph had no words at all, this takes SentenceCount from 0 down to -1
            // (LAST_SENTENCE), and that is what sends it to the empty-paragraph branch below.
            if (m_parserData.Sentence.GetWordCount() == 0)
            {
                m_parserData.Provision.Sentences.RemoveAt(m_parserData.Provision.Sentences.Count - 1);
                m_parserData.SentenceCount--;

                if (m_parserData.Mode == AnalyzerMode.PdfStyle2)
                {
                    // In PdfStyle2 the run's starting sentence index has to shrink along with the
                    // dropped sentence.
                    m_parserData.RunStartSentence--;
                }
            }

            // The field starts at -1, so the first paragraph gets 0. It advances for every
            // paragraph that reaches this line, empty ones included.
            m_parserData.Provision.ContractExpressNonContinousParaNum = ++NonContinousParaNum;

            // This runs only while an included template is being parsed. Its paragraphs take
            // numbers from the shared counter, which continues the outer document's numbering
            // instead of restarting at 0.
            if (Configuration.Configuration.Instance.IsInlcudeTemplate)
            {
                m_parserData.Provision.isIncludeTemplateProvision = true;
                m_parserData.Provision.IncludedTemplateId = Configuration.Configuration.Instance.IncludedTemplateProcessingId;
                m_parserData.ParagraphNumber = ++includeTemplateContinousParaNum;
            }

            // SentenceCount equals LAST_SENTENCE only when the paragraph had no words at all.
            if (m_parserData.SentenceCount != LAST_SENTENCE)
            {
                // One sentence, marked as a Contract Express break, with only whitespace text is
                // treated as empty. It is not turned into a provision, but the paragraph number
                // still advances.
                if (m_parserData.SentenceCount == 0 && m_parserData.Sentence.BreakSentenceForCE && string.IsNullOrWhiteSpace(m_parserData.PlainText.ToString()))
                {
                    m_parserData.AfterEmptyParagraph = true;
                    m_parserData.Provision = null;
                    m_parserData.ParagraphNumber++;
                    return;
                }
                
                m_parserData.AfterEmptyParagraph = false;

                // ProcessParagraph adds the provision to ProvisionList, so the checks below can
                // rely on it being there.
                ProcessParagraph();

                // Only the first qualifying header provision in the document is kept.
                if (m_parserData.Provision.ProvisionType == ProvisionType.Header && m_parserData.FirstPageHeaderType && m_parserData.Document1.FirstPageHeaderProvision == null)
                {
                    //Only set this if it has never been set before.
                    m_parserData.Document1.FirstPageHeaderProvision = m_parserData.Provision;
                }

                //232012 - Sometimes there are more than one provision that is titled as TOC, put a flag in the upper provisions for ignoring. 
                if (m_parserData.Provision.ProvisionType == ProvisionType.Header && m_parserData.Provision.IsTitle(JargonTypes.TableOfContents) && m_parserData.HeaderNum > 0)
                {
                    // Every provision that shares this header number is flagged, so other
                    // provisions titled as a table of contents can be ignored.
                    foreach (Provision pr in m_parserData.ProvisionList)
                    {
                        if (m_parserData.HeaderNum == pr.HeaderNumber)
                        {
                            pr.IsInHeaderTOCPage = true;
                        }
                    }
                }

                // The provision is released only after it has been recorded. The next NewParagraph
                // creates a fresh one.
                m_parserData.Provision = null;
            }
            else
            {
                m_parserData.AfterEmptyParagraph = true;
                m_parserData.Provision = null;
            }

            m_parserData.ParagraphNumber++;
            m_parserData.ContractExpressNonContinousParaNum++;
        }

        /// <summary>
        /// Per-instance, unlike the thread-static counter, so it counts only the paragraphs seen by
        /// this handler.
        /// </summary>
        private int NonContinousParaNum = -1;

        /// <summary>
        /// ParagraphHandler
        /// </summary>
        /// <param name="parser"></param>
        public ParagraphHandler(IParserDataProvider parser)
        {
            m_parserData = parser;
            m_numerationRecognizer = new NumerationFinder(m_parserData);
            // The finder holds a back reference so it can call the sentence and subtitle helpers
            // on this handler.
            m_numerationRecognizer.ParagraphHandler = this;
        }

        #region Sentence and Word

        /// <summary>
        /// GetSentenceAndWord
        /// </summary>
        /// <param name="aTag"></param>
        /// <param name="nSentence"></param>
        /// <param name="nWord"></param>
        public void GetSentenceAndWord(Tag aTag, out int nSentence, out int nWord)
        {
            nSentence = aTag.Sentence;
            nWord = aTag.Word;

            // A tag that points past the provision's last sentence is clamped to the last word of
            // the last sentence.
            if (nSentence > m_parserData.Provision.Location.End.OffsetSentence)
            {
                nSentence = m_parserData.Provision.Location.End.OffsetSentence;
                nWord = LastWordInSentence(ref nSentence);
            }
        }

        /// <summary>
        /// LastWordInSentence
        /// </summary>
        /// <param name="nSentence"></param>
        /// <returns></returns>
        public int LastWordInSentence(ref int nSentence)
        {
            // Returns -1 for a sentence with no words. The index is passed by ref but never
            // changed here.
            return m_parserData.Provision.Sentences.ElementAt(nSentence).GetWordCount() - 1;
        }

        /// <summary>
        /// NewSentence
        /// </summary>
        public void NewSentence()
        {
            m_parserData.Sentence = new Sentence(m_parserData.Encoder);
            m_parserData.Provision.Sentences.Add(m_parserData.Sentence);
            // SentenceCount stays equal to Sentences.Count - 1 only if every added sentence goes
            // through this method.
            m_parserData.SentenceCount++;
            // The word index restarts at -1, so the first word of the new sentence gets index 0.
            m_parserData.Word = LAST_WORD;
        }

        #endregion


        /// <summary>
        /// GetConjunPunctuation
        /// </summary>
        /// <param name="nSentence"></param>
        /// <param name="nWord"></param>
        /// <param name="sConjunction"></param>
        /// <param name="cPunctuation"></param>
        public void GetConjunPunctuation(int nSentence, int nWord, ref string sConjunction, ref char cPunctuation)
        {
            // -1 stands for the last sentence, and on the next check for the last word.
            if (nSentence == LAST_SENTENCE)
            {
                nSentence = m_parserData.Provision.Sentences.Count - 1;
            }

            Sentence sentence = m_parserData.Provision.Sentences[nSentence];
            if (nWord == LAST_WORD)
            {
                nWord = sentence.GetWordCount() - 1;
            }

            int wordCount = sentence.GetWordCount();
            sConjunction = string.Empty;
            cPunctuation = (char)0;

            UIntArray wordCodes = sentence.OriginalWordCodes;
            string strWord = m_parserData.Encoder.Decode((int)wordCodes[nWord]);
            // A word that is a single numeration punctuation mark ends the search. That word gets
            // no conjunction.
            if (strWord.Length == 1 && NUMERAT_PUNCT_STR.Contains(strWord[0]))
            {
                cPunctuation = strWord[0];
                return;
            }

            // The conjunction may be one word or two. With two words, the earlier word and the
            // current one are joined with a space, and nWord moves back to the earlier word.
            if (m_parserData.Provision.FindJargonForward(JargonTypes.Conjunction, nSentence, nWord) != null)
            {
                sConjunction = strWord;
            }
            else if (nWord > 0 && m_parserData.Provision.FindJargonForward(JargonTypes.Conjunction, nSentence, nWord - 1) != null)
            {
                sConjunction = string.Format("{0} {1}", m_parserData.Encoder.Decode((int)wordCodes[--nWord]), strWord);
            }

            // Punctuation is looked for just before the conjunction. For "; and" this gives ';'
            // and "and".
            if(sConjunction.Length > 0 && nWord > 0)
            {
                strWord = m_parserData.Encoder.Decode((int)wordCodes[--nWord]);
                if (strWord.Length == 1 && NUMERAT_PUNCT_STR.Contains(strWord[0]))
                {
                    cPunctuation = strWord[0];
                }
            }
        }

        /// <summary>
        /// MatchAttachmentLabel
        /// </summary>
        public void MatchAttachmentLabel()
        {
            // An attachment label subtitle needs a label jargon that opens the provision, followed
            // by a section number that closes it.
            JargonList Jargons = m_parserData.Provision.JargonList;
            SectionNumberTextList SNTs = m_parserData.Provision.SectionNumbers;

            // we need both elements to continue
            if (Jargons.IsEmpty || SNTs.IsEmpty)
            {
                return;
            }

            // Does the first element match terminology for calling out the attachment
            Jargon Jargon = Jargons[0];


            // The label must start exactly at the provision start and end before the provision
            // end, leaving room for the number.
            if (!Jargon.HasType(JargonTypes.AttachmentLabel) ||
                (Jargon.Location.Start != m_parserData.Provision.Location.Start) ||
                (Jargon.Location.End >= m_parserData.Provision.Location.End)
                )

            {
                return;
            }

            // Does the first element match the details about the attachment label
            SectionNumberText SNT = SNTs[0];

            // The number must come right after the label (word distance 1), must be an attachment
            // label at the end of the paragraph, and must not also be the start of the provision.
            if ((1 != Jargon.GetWordDistance(SNT)) ||
                !SNT.IsAttachmentLabel ||
                !SNT.IsAtEndOfParagraph ||
                (SNT.Location.End != m_parserData.Provision.Location.End) ||
                (SNT.Location.Start == m_parserData.Provision.Location.Start)
                )
            {
                return;
            }

            // they are in the same sentence
            if (Jargon.Location.Start.OffsetSentence != SNT.Location.End.OffsetSentence)
            {
                return;
            }

            // Transfer the attachment label SubTitle
            MainElement SubTitleElt = new MainElement(m_parserData.Provision, LocationType.SubTitle,
                                Jargon.Location.Start.OffsetSentence, Jargon.Location.Start.OffsetWord,
                                SNT.Location.End.OffsetSentence, SNT.Location.End.OffsetWord
                                );

            m_parserData.Provision.SubTitle = SubTitleElt;
            m_parserData.Provision.IsHeaderSubTitle = true;

            // Any other capitalisation of the label is forced to AllCaps.
            ElementCapsType CapsType = Jargon.GetCaps();
            ElementAttributes attrs = m_parserData.Provision.Attributes;

            if ((CapsType == ElementCapsType.FirstCapEntireUpper) || (CapsType == ElementCapsType.AllCaps))
            {
                // Uppercase
                attrs.Caps = CapsType;
            }
            else
            {
                // Uppercase at least has to be ALLCAPS
                attrs.Caps = ElementCapsType.AllCaps;
            }

            m_parserData.Provision.IsAttachmentLabel = true;
        }


        /// <summary>
        /// SetBIUD
        /// </summary>
        /// <param name="uke"></param>
        public ElementAttributes SetBIUD(MainElement uke)
        {
            ElementAttributes attrs = uke.Attributes;
            int index;

            Location loc = uke.Location;
            // Only the first BIUD element found inside the location is copied. When none is found,
            // the attributes come back unchanged.
            MainElement bi = m_parserData.BIUDList.FindLocationWithin(loc, out index);
            if (bi != null)
            {
                attrs.CopyFrom(bi.Attributes);
            }
            return attrs;
        }


        /// <summary>
        /// CheckSubTitle
        /// </summary>
        /// <param name="sentenceBegin"></param>
        /// <param name="wordBegin"></param>
        /// <param name="sentenceEnd"></param>
        /// <param name="wordEnd"></param>
        /// <param name="capsUke"></param>
        /// <returns></returns>
        public ElementSubType CheckSubTitle(
            int sentenceBegin,
            int wordBegin,
            int sentenceEnd,
            int wordEnd,
            MainElement capsUke
        ) {
            return CheckSubTitle(sentenceBegin, wordBegin, sentenceEnd, wordEnd, capsUke, false, false);
        }

        /// <summary>
        /// CheckSubTitle
        /// </summary>
        /// <param name="sentenceBegin"></param>
        /// <param name="wordBegin"></param>
        /// <param name="sentenceEnd"></param>
        /// <param name="wordEnd"></param>
        /// <param name="capsUke"></param>
        /// <param name="isBIUD"></param>
        /// <returns></returns>
        public ElementSubType CheckSubTitle(
            int sentenceBegin,
            int wordBegin,
            int sentenceEnd,
            int wordEnd,
            MainElement capsUke,
            bool isBIUD
        ) {
            return CheckSubTitle(sentenceBegin, wordBegin, sentenceEnd, wordEnd, capsUke, isBIUD, false);
        }
        /// <summary>
        /// CheckSubTitle
        /// </summary>
        /// <param name="sentenceBegin"></param>
        /// <param name="wordBegin"></param>
        /// <param name="sentenceEnd"></param>
        /// <param name="wordEnd"></param>
        /// <param name="capsUke"></param>
        /// <param name="isBIUD"></param>
        /// <returns></returns>
        public ElementSubType CheckSubTitle(
            int sentenceBegin,
            int wordBegin,
            int sentenceEnd,
            int wordEnd,
            MainElement capsUke,
            bool isBIUD,
            bool ignoreSubTitlePunctuation
        )
        {
            // Subtitles must have fewer content words than this configured maximum.
            int wordCount = Configuration.Configuration.Instance.TitleIdentification_MaxTitleContentWords;
            int wdb, cdb;

            m_parserData.Provision.GetFirstSubTitleWord(out wdb, out cdb);
            // A subtitle must stay inside one sentence.
            if (sentenceBegin != sentenceEnd)
            {
                return ElementSubType.NotSet;
            }
            Sentence sent = m_parserData.Provision.Sentences[sentenceEnd];
            uint wordCode = sent.WordCodes[wordEnd];
            int wordLength = m_parserData.Encoder.Decode((int)wordCode).Length;
            // temporarily get the length of the last word for checking if it is the only subtile
            Location BraceLoc = new Location(LocationType.Temporary);
            // Character span from the word before the last word to the end of the last word.
            // Subtracting the last word's length leaves the preceding word plus the gap. With a
            // span of 9 and a last word of 4, delta is 5, which counts as more than one word in
            // the normal case.
            m_parserData.Provision.InitLocation(ref BraceLoc, sentenceEnd, wordEnd - 1, sentenceEnd, wordEnd);
            int delta = BraceLoc.End.OffsetCharacter - BraceLoc.Start.OffsetCharacter - wordLength;
            // add sentence punctuation to wordEnd, 
            // if true, wordEnd < (wordEnd+1)
            //
            int checkWord = AddSubTitlePunctuation(wordEnd, sent);
            bool isPunctuationBeyondWord = checkWord - wordEnd > 0;
            bool isMoreThanOneWord = false;
            if (!isBIUD)
            {
                // BIUD elements need a smaller gap (3) than plain capitalised text (5) to count as
                // more than one word.
                isMoreThanOneWord = (delta >= 5);
            }
            else
            {
                isMoreThanOneWord = delta >= 3;
            }
            int originalWordEnd = wordEnd; //If it had sentence punctuation, that can not be a part of the title's last word for figuring out whether it's a list element, so saving the original word index value.
            wordEnd = checkWord; //If it had sentence punctuation replace the word with them for out-of-range check.
            // A leading "()" pair is skipped, so the candidate starts after the empty brackets.
            if ((sent.OriginalWordCodes.Count > 1) && (wordBegin < sent.OriginalWordCodes.Count)
                && (wordBegin + 1 < sent.OriginalWordCodes.Count))
            {
                //There were issues with paragraph with twh words like this as it was not able to find as a part of list elements.
                if ((sent.OriginalWordCodes[wordBegin] == JargonConstants.OpenBracketCode) && (sent.OriginalWordCodes[wordBegin + 1] == JargonConstants.CloseBracketCode))
                {
                    wordBegin += 2;
                }
            }


            bool isItemButNoStartSent = false;
            // The candidate may follow a sentence-end mark that sits directly before the first
            // subtitle word. That case is let through even when the later position check would
            // reject it.
            if ((sentenceBegin == wdb)
                && (wordBegin + 1 == cdb)
                && (m_parserData.Encoder.IsSentEnd((int)sent.OriginalWordCodes[wordBegin])))
            {
                isItemButNoStartSent = true;
            }

            if (!isItemButNoStartSent)
            {
                if ((sentenceBegin != wdb) && (wordBegin > cdb))
                {
                    return ElementSubType.NotSet;
                }
            }



            //------------------------------------------
            int wordLast = m_parserData.Provision.Sentences.Count - 1;
            int cdfLast = LastWordInSentence(ref wordLast);
            bool hitRightBracket = false;


            // Punctuation followed by a closing bracket as the very last word still counts as the
            // end of the provision.
            if ((sentenceEnd == wordLast) && (checkWord + 1 == cdfLast) && isPunctuationBeyondWord)
            {
                if (m_parserData.Provision.Sentences[wordLast].OriginalWordCodes[cdfLast] == JargonConstants.CloseBracketCode)
                {
                    hitRightBracket = true;
                }
            }

            //------------------------------------------
            // ignore if there're more than 3 dashs-block element (-) or (--) (---)
            if (((sentenceEnd == wordLast) && (checkWord < cdfLast)) && (isPunctuationBeyondWord && !hitRightBracket))
            {
                int dashCount = 0;
                for (int i = checkWord; i <= cdfLast; i++)
                {
                    if (sent.OriginalWordCodes[i] != JargonConstants.DashCode)
                    {
                        dashCount = -1;
                        break;
                    }
                    dashCount++;
                }

                if (dashCount >= 4)
                {
                    cdfLast = originalWordEnd;
                    checkWord = cdfLast; // restore the checkword because there's no valid management
                }
            }



            bool isEndsProv = false;
            // word is at the end of provision
            if ((sentenceEnd == wordLast) && ((checkWord == cdfLast) || (hitRightBracket && (checkWord + 1 == cdfLast))))
            {
                isEndsProv = true;
            }

            if (!isEndsProv)
            {
                // Inside the provision, the candidate needs subtitle punctuation after it, or a
                // long enough gap before its last word, or the caller's override.
                if (!m_parserData.Encoder.IsSubTitlePunc((int)sent.OriginalWordCodes[wordEnd]) && !isMoreThanOneWord && !ignoreSubTitlePunctuation)
                {
                    return ElementSubType.NotSet;
                }
            }
            else
            {
                foreach (SectionNumberText section in m_parserData.Provision.SectionNumbers)
                {
                    // A subtitle is refused when an embedded section number starts the provision.
                    if (section.StartsProv && section.Provision.EmbeddedLevel > 0)
                    {
                        return ElementSubType.NotSet;
                    }
                }

                uint wordCode4 = m_parserData.Provision.Sentences[wordLast].OriginalWordCodes[cdfLast];
                string sWord = m_parserData.Encoder.Decode((int)wordCode4);

                // Punctuation that normally rules out a header title is accepted only when the
                // previous provision is a section label header title.
                if (m_parserData.Encoder.IsAvoidHeaderTitlePunc((int)wordCode4))
                {
                    if (!IsPreviousProvisionASectionLabelHeaderTitle())
                    {
                        return ElementSubType.NotSet;
                    }
                }
            }

            //--------------------------------------------
            // set the element.
            capsUke = new MainElement(m_parserData.Provision, LocationType.SubTitle, sentenceBegin, wordBegin - 1, sentenceEnd, wordEnd);

            var allJargons = m_parserData.Provision.JargonList;
            bool hasTOCJargon = false;
            if (allJargons.FindJargonTypeAt(JargonTypes.TOCEnd, capsUke.Location.Start) != null)
            {
                hasTOCJargon = true;
            }

            int count = capsUke.GetContentBearingWordCount();
            bool isPareen = false;
            if (count == 0)
            {
                string txt = string.Empty;
                capsUke.GetElementText(out txt);
                
                bool hasOpenBrace = txt.IndexOf('(') != -1;
                bool hasCloseBrace = txt.IndexOf(')') != -1;
                if (hasOpenBrace && hasCloseBrace)
                {
                    // Three characters with both parentheses and no content words, for example
                    // "(a)", is kept as a subtitle even though the word count check would reject
                    // it.
                    if (txt.Length == 3)
                    {
                        isPareen = true;
                    }
                }
            }

            // number is to small
            if ((count <= 0 && !hasTOCJargon) || count >= wordCount)
            {
                if (!isPareen)
                {
                    capsUke = null;
                    return ElementSubType.NotSet;
                }
            }

            // Exclude element that contains TermsFinder.TermType.Conjunction
            var sublistJargons = allJargons.FindJargonType(JargonTypes.NOT_CONJUNCTION_FLAGS);

            // first found says its a conjunction - ignore this element
            if (sublistJargons != null)
            {
                // A conjunction-type jargon that follows a paragraph number, chapter, article or
                // section jargon rules the element out.
                if (allJargons.FindJargonTypeBefore(JargonTypes.ParagraphNumber | JargonTypes.Chapter | JargonTypes.Article | JargonTypes.Section, sublistJargons.Location.Start) != null)
                {
                    capsUke = null;
                    return ElementSubType.NotSet;
                }
            }

            // When an unknown jargon ends the element, the next word must be capitalised or
            // subtitle punctuation, or the element is dropped. The bounds check keeps End + 1
            // inside the sentence.
            if (capsUke.Location.End.OffsetWord < sent.OriginalWordCodes.UpperBound
                && allJargons.ContainsJargonTypeAtLocationEnd(capsUke.Location, JargonTypes.Unknown))
            {
                uint code = sent.OriginalWordCodes[capsUke.Location.End.OffsetWord + 1];
                switch (ElementAttributes.GetWordCaps(m_parserData.Encoder.Decode((int)code)))
                {
                    case ElementCapsType.FirstCapEntireUpper:
                    case ElementCapsType.AllCaps:
                        break;
                    default:
                        if (!m_parserData.Encoder.IsSubTitlePunc((int)code))
                        {
                            capsUke = null;
                            return ElementSubType.NotSet;
                        }
                        break;
                }
            }

            // strip out quotes
            capsUke.Attributes.Caps = capsUke.GetCaps();
            // Quote marks are removed and brackets added only after the caps type has been taken
            // from the original text.
            capsUke.RemoveQuotMarkFromTitle();
            capsUke.AddOpenBracketToTitle();
            if (Configuration.Configuration.Instance.DocumentType == DocumentType.XFDJGD)
            {
                capsUke.AddOpenParenToTitle(BracketsType.Unknown);
            }
            //------------------------------------------

            m_parserData.Provision.SubTitle = capsUke;

            if (isEndsProv)
            {
                // Only a subtitle that ends the provision marks the provision as having a header
                // subtitle.
                m_parserData.Provision.IsHeaderSubTitle = true;
                return ElementSubType.EndsProv;
            }

            return ElementSubType.WithinProv;
        }

        /// <summary>
        /// Move the SubTitle end element out if needed.
        /// </summary>
        public void UpdateHeaderTitle()
        {
            MainElementList List = m_parserData.Provision.CapitalizedTerms;
            // This applies only when there are exactly two capitalised terms and the provision is
            // a single sentence.
            if (2 != List.Count)
            {
                return;
            }

            if (m_parserData.Provision.Location.Start.OffsetSentence != m_parserData.Provision.Location.End.OffsetSentence)
            {
                return;
            }

            MainElement Elt = m_parserData.Provision.SubTitle;
            MainElement Elt2 = List.FindElementOfTypeFromInSameSent(LocationType.SubTitle, Elt.Location.End);
            if (Elt2 == null)
            {
                return;
            }
            // we know that they are in the same setence
            if (1 == Elt.GetWordDistance(Elt2))
            {
                CheckSubTitle(Elt.Location.Start.OffsetSentence, Elt.Location.Start.OffsetWord + 1,
                Elt2.Location.End.OffsetSentence, Elt2.Location.End.OffsetWord, null);
            }
        }

        /// <summary>
        /// Move the capitalized element to the SubTitle if needed
        /// </summary>
        public void FindCappedAndParenTitle()
        {

            int SentCount = m_parserData.Provision.Location.Start.OffsetSentence;
            // This applies only to a single-sentence provision whose only sentence is sentence 0.
            if ((SentCount != m_parserData.Provision.Location.End.OffsetSentence) || (SentCount != 0))
            {
                return;
            }

            if (m_parserData.Provision.IsNumbered)
            {
                return; // <--- We do not want to find SUBTITLE here.
            }

            if (m_parserData.Provision.CapitalizedTerms.IsEmpty || m_parserData.Provision.ParentheticalTerms.IsEmpty)
            {
                return;
            }

            // The first capitalised term must start the provision and end before the provision
            // ends.
            MainElement CapUke = m_parserData.Provision.CapitalizedTerms[0];

            // is it the first and only element in the Provision
            if ((CapUke == null) ||
                (CapUke.Location.Start != m_parserData.Provision.Location.Start) ||
                (CapUke.Location.End >= m_parserData.Provision.Location.End))
            {
                return;
            }

            int wordCount = Configuration.Configuration.Instance.TitleIdentification_MaxTitleContentWords;
            int count = CapUke.GetContentBearingWordCount();

            // not too many or few words
            if (count <= 0 || count >= wordCount)
            {
                return;
            }

            MainElementList Capuke2List = m_parserData.Provision.ParentheticalTerms;
            MainElement Capuke2 = Capuke2List.FindElementOfTypeFromInSameSent(LocationType.ParentheticalTitle, CapUke.Location.End);
            // do we match the next element
            if (Capuke2 == null || 1 != CapUke.GetWordDistance(Capuke2))
            {
                return;
            }

            // is the parenthetical element the end of the provision
            if (Capuke2.Location.End == m_parserData.Provision.Location.End)
            {
                MainElement Elt = new MainElement(CapUke);
                m_parserData.Provision.SubTitle = Elt;
                m_parserData.Provision.SubTitle = Elt;
                m_parserData.Provision.IsHeaderSubTitle = true;
                m_parserData.Provision.IsCapParenHeader = true;

                return;
            }

            MainElement Capuke3 = Capuke2List.FindElementOfTypeFromInSameSent(LocationType.ParentheticalTitle, Capuke2.Location.End);

            // and (CAPPED) (CAPPED)
            if (Capuke3 != null && 1 == Capuke2.GetWordDistance(Capuke3) && Capuke3.Location.End == m_parserData.Provision.Location.End)
            {
                MainElement Elt = new MainElement(CapUke);
                m_parserData.Provision.SubTitle = Elt;
                m_parserData.Provision.IsHeaderSubTitle = true;
                m_parserData.Provision.IsCapParenHeader = true;
                return;
            }
        }

        /// <summary>
        /// Check wether the first capitalized element is a subtitle in front of numeration.
        /// </summary>
        public void FindAbbreviationTitle()
        {
            // This applies only to provisions with main numeration.
            if (!m_parserData.Provision.IsMainNumeration)
            {
                return;
            }

            int wb, cb;
            if (!m_parserData.Provision.GetFirstSubTitleWord(out wb, out cb))
            {
                // When there is no subtitle word before the numbering, the first word after it is
                // used.
                m_parserData.Provision.GetFirstSubTitleWordAfterNum(out wb, out cb);
            }

            // Its possible it has no or very few jargon
            if (m_parserData.Provision.CapitalizedTerms.IsEmpty)
            {
                return;
            }

            MainElement CapUke = m_parserData.Provision.CapitalizedTerms[0];

            // The capitalised term must start right before the first subtitle word.
            if (CapUke == null ||
                (CapUke.Location.Start.OffsetSentence != wb) || (CapUke.Location.Start.OffsetWord + 1 != cb))
            {
                return;
            }

            // If we made it here the first capitalized element is in front of the Num. But we want to test it
            // to see if it appears in front of an attachment label as well, then we do not want to turn it off.
            int attachIndex;
            Jargon aMatchingAz = m_parserData.Provision.JargonList.FindJargonTypeWithinLocation(CapUke.Location, JargonTypes.Az, out attachIndex);
            if (aMatchingAz == null || !aMatchingAz.HasType(JargonTypes.Unknown))
            {
                return;
            }

            // The label must stay on the same sentence and must not start right at the first
            // subtitle word.
            if ((aMatchingAz.Location.Start.OffsetSentence != wb) || (aMatchingAz.Location.Start.OffsetWord + 1 == cb))
            {
                return;
            }

            // Now we have to make sure the word after the attachment label is the end of the sentance, ie: comma
            Point OffsetPoint = aMatchingAz.Location.End;
            int AttachSent = OffsetPoint.OffsetSentence;
            int AttachWord = OffsetPoint.OffsetWord;
            Sentence sent = m_parserData.Provision.Sentences[AttachSent];

            //AttachWord+1 must be less than word count, but may be equal.
            if (AttachWord < sent.WordCodes.GetUpperBound())
            {
                // Get the next word and compare
                uint nextWord = sent.WordCodes[AttachWord + 1];
                string nextWordStr = m_parserData.Encoder.Decode((int)nextWord);

                // a comma after the attachment label gives no title
                if (nextWordStr.IsCharacter(','))
                {
                    return;
                }

                switch (ElementAttributes.GetWordCaps(nextWordStr))
                {
                    case ElementCapsType.FirstCapEntireUpper:
                    case ElementCapsType.AllCaps:
                        break;
                    default:
                        return;
                }
            }


            // At this point the title does NOT go "across" the numeration, so we can make a title from it, but we have to check the size.
            // We can't use too many words for a summary.
            MainElement SubTitle = new MainElement(CapUke);
            // The title runs from the capitalised term up to the end of the label.
            SubTitle.Location.End = new Point(aMatchingAz.Location.End);
            int expectedCount = Configuration.Configuration.Instance.TitleIdentification_MaxTitleContentWords;
            int Count = SubTitle.GetContentBearingWordCount();

            // not too many or few words
            if (Count <= 0 || Count >= expectedCount)
            {
                SubTitle = null;
                return;
            }


            // Does the CAP'd items match a Valid capitalization type, Like all upper or first letter
            if ((SubTitle.GetCaps() != ElementCapsType.AllCaps) && (SubTitle.GetCaps() != ElementCapsType.FirstCapEntireUpper))
            {
                SubTitle = null;
                return;
            }

            m_parserData.Provision.SubTitle = SubTitle;
        }

        /// <summary>
        /// IdentifyBUIDSubTitles 
        /// </summary>
        public void IdentifyBUIDSubTitles()
        {
            int wb, cb;

            bool isTitleMatchedPattern = false; // used to determine if we should override the subtitle punctuation check

            m_parserData.Provision.GetFirstSubTitleWord(out wb, out cb);

            // Create a location that represents the first possible Subtitle
            Point locBegin = new Point(m_parserData.Provision.Location.Start) { OffsetSentence = wb, OffsetWord = cb - 1 };
            Point locEnd = new Point(locBegin);
            locEnd.OffsetWord = cb;
            Location loc = new Location(locBegin, locEnd);

            // find the BUID element that is start position is $num
            int index;
            MainElement Biud = m_parserData.BIUDList.FindLocationWithin(loc, out index);

            // try to find an element that satisfies the subtitle condition
            foreach (MainElement SubTitle in m_parserData.BIUDList)
            {
                Location Lo = SubTitle.Location;

                // This skips elements that lie before the candidate and coincide with the node
                // text, unless a BIUD element overlaps the candidate.
                if (Lo < loc && m_parserData.Provision.NodeText != null && m_parserData.Provision.NodeText.Location == Lo && Biud == null)
                {
                    continue;
                }

                MainElement Elt = null;
                int i, j;

                // this only for BIUD capitalized
                if (Biud == SubTitle)
                {
                    i = wb;
                    j = cb - 1;
                }
                else
                {    // we are starting before $num so stay with the BIUD
                    i = Lo.Start.OffsetSentence;
                    j = Lo.Start.OffsetWord;
                }

                int k = Lo.End.OffsetSentence;
                int l = Lo.End.OffsetWord;

                isTitleMatchedPattern = isCapitalizedBIUDTitle(SubTitle);

                if (i != k || j != l)
                {
                    // Once a subtitle has been set, later BIUD elements are not tried.
                    if (!m_parserData.Provision.IsHeaderSubTitle && m_parserData.Provision.SubTitle == null)
                    {
                        CheckSubTitle(i, j + 1, k, l, Elt, true, isTitleMatchedPattern);
                    }
                }

            }
        }

        /// <summary>
        /// AddSubTitlePunctuation
        /// </summary>
        /// <param name="wordEnd"></param>
        /// <param name="sentence"></param>
        /// <returns></returns>
        public int AddSubTitlePunctuation(int wordEnd, Sentence sentence) 
        {
            // A test on a word in the subtitle, if isSubTitlePunc is true, return wordEnd.
            // 
            if (m_parserData.Encoder.IsSubTitlePunc((int)sentence.OriginalWordCodes[wordEnd]))
            {
                return wordEnd;
            }

            // The appointed word is not in the out of the range and 
            // append the sentence punctuation. if true, return wordEnd + 1.
            if ((wordEnd + 1 < sentence.GetWordCount()) && 
                (m_parserData.Encoder.IsSubTitlePunc((int)sentence.OriginalWordCodes[wordEnd + 1])))
            {
                return (wordEnd + 1);
            }

            // return the original wordEnd.
            return wordEnd;
        }

        protected bool IsPreviousProvisionASectionLabelHeaderTitle()
        {
            // no provisions
            if (m_parserData.ProvisionList.Count < 2)
            {
                return false;
            }
            return m_parserData.ProvisionList[m_parserData.ProvisionList.UpperBound - 1].IsSectionLabelHeaderTitle();
        }

        protected bool IsPreviousProvisionNumerationOnly()
        {
            bool ret = false;

            // its possible we are testing the current provision
            if (m_parserData.Provision != null && !m_parserData.Provision.IsMainNumeration)
            {
                if (m_parserData.ProvisionList.Count >= 2)
                {
                    ret = m_parserData.ProvisionList[m_parserData.ProvisionList.UpperBound - 1].IsNumerationOnlyProv();
                }
            }
            return ret;
        }

        /// <summary>
        /// If this paragraph is the first of a group of paragraphs, prepare the related variables
        /// </summary>
        private void InitializeParagraph()
        {
            //Create a new provision
            m_parserData.Provision = new Provision();

            m_parserData.DistanceLeft = 0;
            m_parserData.HangingDistanceLeft = 0; //for find indent in xml document
            m_parserData.SkipNoText = 0;          //to start node text after skip element
            m_parserData.SpacesBefore1stWordInPara = 0;

            // The provision refers to itself as its own provision.
            m_parserData.Provision.Provision = m_parserData.Provision;
            m_parserData.Provision.Sentences = new List<Sentence>();
            m_parserData.Provision.PageBreakList = new List<Point>();

            if (m_parserData.IsInCell)
            {
                m_parserData.Provision.ProvisionType = ProvisionType.Cell;
                m_parserData.Provision.TableNumber = m_parserData.TableNumber;
                m_parserData.Provision.RowNumber = m_parserData.RowNumber;
                m_parserData.Provision.CellNumber = m_parserData.CellNumber;
            }

            if (m_parserData.IsInHeader)
            {
                m_parserData.Provision.ProvisionType = ProvisionType.Header;
            }

            if (m_parserData.IsInSubDocument)
            {
                m_parserData.Provision.ProvisionType = ProvisionType.SubDocument;

                if (!m_parserData.Provision.EndPageFootnotes.IsEmpty())
                {
                    m_parserData.Provision.EndPageFootnotes.RemoveAll();
                }
            }

            if (m_parserData.IsInFootnote)
            {
                m_parserData.Provision.IsFootNote = true;
                m_parserData.Provision.FootnoteNumber = m_parserData.FootnoteNum;
            }
          
            //------------------------------------------
            // Paren processing
            //------------------------------------------
            m_parserData.ParensList.Clear();
            m_parserData.BracketsList.Clear();
            m_parserData.AngleBracketsList.Clear();

            //------------------------------------------
            // Sentence and Word processing
            //------------------------------------------
            m_parserData.Sentence = null;
            // Set to -1 so that NewSentence brings it to 0 for the first sentence.
            m_parserData.SentenceCount = LAST_SENTENCE;
            m_parserData.SpacesBefore1stWordInPara = 0;
            NewSentence();

            m_parserData.PlainText = new StringBuilder();
            m_parserData.SkippedPos.Clear();
            m_parserData.EdgarDocHeader = null;
        }
      
        /// <summary>
        /// ClearLists
        /// </summary>
        private void ClearLists()
        {
            m_parserData.BIUDList.Clear();
            m_parserData.HLList.Clear();
            // After an empty paragraph these formatting lists are kept, because they were cleared
            // elsewhere.
            if (!m_parserData.AfterEmptyParagraph)  //decompose does it 
            {
                m_parserData.BoldList.Clear();
                m_parserData.ItalicList.Clear();
                m_parserData.UnderlineList.Clear();
                m_parserData.UnderlineTagList.Clear();
            }
            m_parserData.TabList.Clear();
            m_parserData.HyperLinkList.Clear();
            m_parserData.CEVariablelist.Clear();
            m_parserData.CEIncludeTemplate.Clear();
            m_parserData.CEAttachTemplate.Clear();
            m_parserData.CClist.Clear();
            m_parserData.SSlist.Clear();
            m_parserData.Anchor.Clear();
            m_parserData.WordBookmarkList.Clear();
            m_parserData.bookmarkErrorList.Clear();
            m_parserData.BookmarkedSecRefList.Clear();
        }

        /// <summary>
        /// ProcessParagraph
        /// </summary>
        private void ProcessParagraph()
        {

            int wordCount;
            int uSentenceCount;

            //------------------------
            // Axioms for a paragraph
            //------------------------

            // The paragraph starts in its first sentence (0), before its first word (-1).
            int n1 = 0;
            int n2 = LAST_WORD;
            // uSentenceCount becomes Count - 1, which is the index of the last sentence.
            m_parserData.Provision.Sentences.Count.Dec(out uSentenceCount);
            wordCount = m_parserData.Provision.Sentences[uSentenceCount].GetWordCount() - 1;

            //Get the Location now that a sentence and Word Delimited Args1ment has been found+
            Location tmpLoc = new Location(LocationType.Provision);

            m_parserData.Provision.InitLocation(ref tmpLoc, n1, n2, uSentenceCount, wordCount, m_parserData.ParStartPage, m_parserData.ParagraphNumber);

            //We now have the end page NO.
            tmpLoc.End.OffsetPage = m_parserData.CurrentPage;
            m_parserData.Provision.Location = tmpLoc;
            // The next paragraph starts on the page where this one ended.
            m_parserData.ParStartPage = m_parserData.CurrentPage;

            m_parserData.Provision.TextPage = m_parserData.TextPage;
            m_parserData.Provision.PageFromDocStart = m_parserData.PageCount;

            m_parserData.Provision.CheckforLineBreak();

            //The ProcessJargon calls are what do the actual document breaup lick clapping and putting a
            //tag around it now.
            m_parserData.ProvisionList.Add(m_parserData.Provision);
            SGMParser sGMParser = (SGMParser)m_parserData;
            TermsFinder termsFinder = new TermsFinder(m_parserData);
            //-----------------------------------------------------------
            // Fix for desktop 36663 - Unable to install Contract Express Templates for the Drafter: Unrecognized BookMark
            //-----------------------------------------------------------
            
       

            if (Configuration.Configuration.Instance.IsAEContractExpressDocument)
            {
                try
                {
                    if (m_parserData.CEVariablelist.Count > 0)
                    {

                        sGMParser.m_bCeVariable = false;
                        termsFinder.IdentifyCEVariableElements(m_parserData.CEVariablelist, ref sGMParser.m_bCeVariable);
                    }
                    // Include and attach tags are handled only as complete open/close pairs, which
                    // means an even count.
                    if (m_parserData.CEIncludeTemplate.Count > 0 && m_parserData.CEIncludeTemplate.Count % 2 == 0)
                    {
                        sGMParser.m_bCeIncludeTemplate = false;
                        termsFinder.IdentifyCEIncludeTemplateElements(m_parserData.CEIncludeTemplate, ref sGMParser.m_bCeIncludeTemplate);
                    }

                    if (m_parserData.CEAttachTemplate.Count > 0 && m_parserData.CEAttachTemplate.Count % 2 == 0)
                    {
                        sGMParser.m_bCeAttachTemplate = false;
                        termsFinder.IdentifyCEAttachTemplateElements(m_parserData.CEAttachTemplate, ref sGMParser.m_bCeAttachTemplate);
                    }
                }
                catch { }
            }
            
                try
                {
                    sGMParser.m_bWordBookmark = false;
                    termsFinder.IdentifyWordBookmarkElements(m_parserData.WordBookmarkList, ref sGMParser.m_bWordBookmark);
                    sGMParser.m_bWordBookmark = false;
                    termsFinder.IdentifyWordBookmarkElements(m_parserData.bookmarkErrorList, ref sGMParser.m_bWordBookmark);
                    sGMParser.m_bBookmarkedSecRef = false;
                    termsFinder.IdentifyBookmarkedSecElements(m_parserData.BookmarkedSecRefList, ref sGMParser.m_bBookmarkedSecRef);
                }
                catch { }

                termsFinder.IdentifyBIUD(TagType.TAG_BOLD, m_parserData.BoldList, ref sGMParser.m_bBold);
                termsFinder.IdentifyBIUD(TagType.TAG_ITALIC, m_parserData.ItalicList, ref sGMParser.m_bItalic);
                termsFinder.IdentifyBIUD(TagType.TAG_UNDERLINE, m_parserData.UnderlineList, ref sGMParser.m_bUnderline);
                termsFinder.IdentifyBIUD(TagType.TAG_DUNDERLINE, m_parserData.UnderlineTagList, ref sGMParser.m_bDUnderline);
     
            termsFinder.IdentifyHyperLinks(m_parserData.HyperLinkList, ref sGMParser.m_bHyperlink);
            termsFinder.IdentifyCCElements(m_parserData.CClist, ref sGMParser.m_bContentControl);
                termsFinder.IdentifySuperScriptElements(m_parserData.SSlist, ref sGMParser.m_bSuperScript);
            
            // Jargon has to be built before the numeration and term finders that read it.
            m_parserData.BuildJargonList();

            m_numerationRecognizer.IdentifyNumeration();

            if (m_parserData.Mode == AnalyzerMode.PdfStyle2)
            {
                m_parserData.ProcessPDFStyleProvision();
            }

            // must be after the identification of numbering
            termsFinder.IdentifyParenTerms();

            termsFinder.LoadParensList(m_parserData.ParensList, m_parserData.Provision.ParentheticalTerms);
            termsFinder.LoadParensList(m_parserData.BracketsList, m_parserData.Provision.BracketedTerms);
            termsFinder.LoadParensList(m_parserData.AngleBracketsList, m_parserData.Provision.AngleBracketedTerms);

            termsFinder.IdentifyQuotedTerms();
            
            CapTermFinder capTermFinder = new CapTermFinder(m_parserData.Provision, m_parserData.BIUDList, m_parserData);
            ElementCapsType capsTypeOfProv = capTermFinder.IdentifyCapTerms();
            capTermFinder.BreakCTApart();

            //------------------------------------------------
            // Deal with HeaderTitles
            // IdentifyHeaderTitle
            if (!m_parserData.Provision.IsHeaderSubTitle && m_parserData.Provision.SubTitle != null)
            {
                UpdateHeaderTitle();
            }

            if (Configuration.Configuration.Instance.DocumentType == DocumentType.XFDJGD)
            {
                SetBIUD(m_parserData.Provision);
            }

            // Set the Num to the type it matched
            m_parserData.Provision.Attributes.Caps = capsTypeOfProv;

            // This has to happen after capitalized terms
            MatchAttachmentLabel();

            // Identify footnote legends after "real" footnotes
            capTermFinder.IdentifyLegends();

            // The SubTitle might be in the (BIUD) rather than Cap Term
            IdentifyBUIDSubTitles();

            // A second check for the subtitle might be necessary
            m_parserData.Provision.Titles.SortByLocation();

            RemoveTabspaceinSubtitle();

            m_parserData.Provision.MatchReLineProvision();

            // Try a coupla different ways to identify the title/subtitle
            if (!m_parserData.Provision.IsHeaderSubTitle && m_parserData.Provision.SubTitle == null)
            {
                FindCappedAndParenTitle();
            }

            if (m_parserData.Provision.SubTitle == null)
            {
                FindAbbreviationTitle();
            }

            /// The provision after a decimal-only provision get punctuation from previous provision
            /// when converting provision to MS Word
            /// The provisions with only decimal numeration will often spill over because the 
            /// "punctuation" was saved at the bg of the provision, not the end
            /// So if the the Provision before the attachment label is a numeration-only 
            /// we will have to correct this during provision to word processing.
            /// This is tested during Convert-to-Word

            if (IsPreviousProvisionNumerationOnly())
            {
                m_parserData.Provision.FollowsNumerationOnlyProv = true;
            }

            //------------------------------------------
            m_parserData.Provision.Attributes.Justification = m_parserData.Justification;

            /// only Left and Right justified should have distance left of margin
            if (ElementJustification.LeftIndent == m_parserData.Justification
                || ElementJustification.RightIndent == m_parserData.Justification
                )
            {
                m_parserData.DistanceLeftCount = 0;
            }

            // so the distance from the left margin is set
            m_parserData.Provision.DistanceLeftMargin = m_parserData.DistanceLeftCount;
            //------------------------------------------

            // is there leading punctuation in the paragraph
            int sentence = m_parserData.Provision.Sentences.Count - 1;
            int word = LastWordInSentence(ref sentence);
            // The search runs backward from the last word of the last sentence.
            m_parserData.HasLeadingJargon = m_parserData.FindJargonReverse(JargonTypes.LeadingPunctuation, sentence, word);

            if(Configuration.Configuration.Instance.IsAEContractExpressDocument)
            {            
                if (includedTemplateDetailsList.Count > 0)
                {
                    List<int> includedTempListIds = new List<int>();
                    // The template ids come from open tags only.
                    if (m_parserData.CEIncludeTemplate.Count > 0)
                    {
                        if (m_parserData.CEIncludeTemplate.Find(x => x.OpenTag) != null)
                        {
                            foreach (var includedTemplate in m_parserData.CEIncludeTemplate.FindAll(x => x.OpenTag))
                            {
                                includedTempListIds.Add(includedTemplate.Parameter);
                            }
                        }
                    }

                    if (m_parserData.Provision.ceIncludeTemplate.Count > 0 &&
                        includedTemplateDetailsList.Count > 0 &&
                        includedTempListIds.Count > 0 &&
                        includedTemplateDetailsList.Any(a => includedTempListIds.Contains(a.IncludedTemplateId)))
                    {
                        foreach (int ceIncludeTemplateId in includedTempListIds)
                        {                            
                            var IncludedTemplate = includedTemplateDetailsList.Where(a => a.IncludedTemplateId == ceIncludeTemplateId).FirstOrDefault();
                            // Not entered while a template is already being parsed, so templates
                            // are included only from the top-level document.
                            if (IncludedTemplate != null && IncludedTemplate.SgmfilePath != null && IncludedTemplate.BmfilePath != null && !Configuration.Configuration.Instance.IsInlcudeTemplate)
                            {
                                ProcessIncludedTemplate(m_parserData, IncludedTemplate);
                            }
                        }
                        includedTempListIds.Clear();
                    }
                }
            }

        }
        private void ProcessIncludedTemplate(IParserDataProvider m_parserData, IncludedTemplateDetails IncludedTemplate)
        {
            // The flag is set before parsing, so the nested parser's EndParagraph marks its
            // provisions and numbers them from the shared counter.
            Configuration.Configuration.Instance.IsInlcudeTemplate = true;
            // Numbering is continued across the template. If this paragraph is 12 and the template
            // has 3 paragraphs, they get 13, 14 and 15, the outer number becomes 15, and
            // EndParagraph then advances it to 16.
            includeTemplateContinousParaNum = m_parserData.ParagraphNumber;
            ReassignParaNum = true;
            Configuration.Configuration.Instance.IncludedTemplateProcessingId = IncludedTemplate.IncludedTemplateId;
            SGMParser includedTemplateParse = new SGMParser(DocumentRoot.Document.DocumentWorkflow, IncludedTemplate.SgmfilePath);
            includedTemplateParse.Parse();
            // The template's provisions come after the current provision in the list.
            m_parserData.ProvisionList.CopyFrom(includedTemplateParse.ProvisionList);     
            Configuration.Configuration.Instance.IsInlcudeTemplate = false;
            m_parserData.ParagraphNumber = includeTemplateContinousParaNum;
            IncludedTemplate.Analyzed = true;
            // A missing name is derived from the path. "C:\t\a.sgm" becomes "C:\t\a.doc".
            if (string.IsNullOrEmpty(IncludedTemplate.IncludedTemplateName))
               IncludedTemplate.IncludedTemplateName = Path.GetDirectoryName(IncludedTemplate.SgmfilePath) + @"\" + Path.GetFileNameWithoutExtension(IncludedTemplate.SgmfilePath) + ".doc";
        }
        private void RemoveTabspaceinSubtitle()
        {

            if (m_parserData.Provision.HasSubTitle)
            {
                Location tmpLoc = m_parserData.Provision.SubTitle.Location;
                int si = tmpLoc.Start.OffsetWord;
                int ei = tmpLoc.End.OffsetWord;
                int esen = tmpLoc.End.OffsetSentence;
                uint wc = m_parserData.Provision.Sentences[esen].WordCodes[ei];
                string strWord = m_parserData.Encoder.Decode((int)wc);
                int wdlen = strWord.Length;
                Location BraceLoc = new Location(LocationType.Temporary);
                m_parserData.Provision.InitLocation(ref BraceLoc, esen, ei - 1, esen, ei);
                int delta = BraceLoc.End.OffsetCharacter - BraceLoc.Start.OffsetCharacter - wdlen;
                // When the gap before the subtitle's last word is 5 or more characters, the
                // subtitle's end character is moved back by that gap.
                if (delta >= 5 && m_parserData.Provision.HasSubTitle)
                {
                    m_parserData.Provision.SubTitle.Location.End.OffsetCharacter = BraceLoc.End.OffsetCharacter - delta;
                }
            }
        }
        /// <summary>
        /// True only for an AllCaps or first-cap BIUD element that starts right where the node text
        /// of a main-numeration provision ends, with no attachment label, conjunction, quote or
        /// bracket inside it, and without a comma that covers the element or ends it.
        /// </summary>
        private bool isCapitalizedBIUDTitle(MainElement biudElement)
        {
            bool isTitleMatchedPattern = false;
            Location locationOfElement = biudElement.Location;

            // (Makes sure we don't break provisions containing jargon types going outside the allowed location of a 
            // capitalized title element). If the start offset of the capitalized title is at the end of the numeration
            // provision and since it is continous, this will be a potential SubTitle
            if (m_parserData.Provision.IsMainNumeration && m_parserData.Provision.NodeText != null &&
                m_parserData.Provision.NodeText.Location.End == locationOfElement.Start &&
                !m_parserData.Provision.JargonList.ContainsJargonTypeWithinLocation(locationOfElement, JargonTypes.AttachmentLabel) &&
                !m_parserData.Provision.JargonList.ContainsJargonTypeWithinLocation(locationOfElement, JargonTypes.NOT_CONJUNCTION_FLAGS) &&
                !m_parserData.Provision.QuotedTerms.ContainsLocation(locationOfElement) &&
                !m_parserData.Provision.BracketedTerms.ContainsLocation(locationOfElement))
            {
                bool isConjingSubtitleElement = false;
                int index1;
                Jargon jargonForLoc = m_parserData.Provision.JargonList.FindJargonTypeWithinLocation(locationOfElement, JargonTypes.Comma, out index1);
                if (jargonForLoc != null)
                {
                    Location jargonLoc = jargonForLoc.Location;
                    if (jargonLoc == locationOfElement)
                        isConjingSubtitleElement = true;
                    else if (jargonLoc.Start == locationOfElement.Start && jargonLoc.End.OffsetWord == locationOfElement.End.OffsetWord - 1)
                    {
                        string endWord = biudElement.GetWordAt(0, LocPointType.End);
                        if (endWord.IsCharacter(','))
                            isConjingSubtitleElement = true;
                    }
                }
                ElementCapsType type = biudElement.GetCaps();
                if (type == ElementCapsType.AllCaps || type == ElementCapsType.FirstCapEntireUpper)
                {
                    if (!isConjingSubtitleElement)
                    {
                        isTitleMatchedPattern = true;
                    }
                }
            }
            return isTitleMatchedPattern; 
        }
    }
}
