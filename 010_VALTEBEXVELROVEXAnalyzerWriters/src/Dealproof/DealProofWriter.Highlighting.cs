/*
 * Finds which occurrence of an element's word sequence within its paragraph is the element itself,
 * and returns that zero-based occurrence index. The pattern is the element's original word codes,
 * or a master phrase's codes. It can be widened to the left to take in a preceding section
 * reference, whose text then goes into secRefPrecedingText. The scan slides the pattern along the
 * provision's words and counts every full match up to the one at the element's own start. Any
 * exception makes the result 0.
 */
using System;
using System.Linq;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof
{
    public partial class DealProofWriter : IAnalysisFileWriter
    {
        /// <summary>
        /// Finds the highlighting text instance index.
        /// </summary>
        /// <param name="instanceElem">The instance elem.</param>
        /// <param name="findWithSecRefText">if set to <c>true</c> [find with sec reference text].</param>
        /// <returns></returns>
        private int FindHighlightingTextInstanceIndex(VALTEBEX.VELROVEX.Analyzer.Document.Element instanceElem, bool findWithSecRefText = false)
        {
            // Starting at -1 makes the first counted match 0. With no match the method returns -1,
            // and if the target is never reached it returns the match count minus one.
            var index = -1;

            try
            {

                var searchWord = new UIntArray();
                if (instanceElem.Provision != null)
                {
                    instanceElem.GetOriginalWordCodes(ref searchWord);
                }
                else if (instanceElem.Location.Type == LocationType.MasterPhrase)
                {
                    searchWord = ((MasterPhrase)instanceElem).WordCodes;
                }
                // When a SectionReference jargon lies before the start, the location is extended
                // left and the codes are re-read, so the pattern includes the reference words.
                // secRefPrecedingText is left unchanged when no reference is found.
                if (findWithSecRefText && instanceElem.Location.Type == LocationType.SectionNumber && instanceElem.Provision != null)
                {
                    var secRef = instanceElem.Provision.JargonList.FindJargonTypeBefore(JargonTypes.SectionReference, instanceElem.Location.Start, 1);
                    if (secRef != null)
                    {
                        instanceElem.Provision.ExtendWordsOfLocationLeft(instanceElem.Location);
                        instanceElem.GetOriginalWordCodes(ref searchWord);
                        secRefPrecedingText = secRef.GetElementText();
                    }
                }

                var paragraphArray = new UIntArray();
                var prov = instanceElem.Provision;
                // An embedded provision is searched through its parent, so matching runs over the
                // parent's words and sentences.
                prov = (prov != null && prov.IsEmbedded) ? prov.ParentProvision : prov;
                prov.GetOriginalWordCodes(ref paragraphArray);
                var sentences = prov.Sentences;
                bool Done = false;
                var wordIndex = 0;
                // A single sentence is scanned as the whole paragraph. Otherwise each sentence is
                // scanned on its own, so a match that crosses a sentence boundary is never
                // counted.
                if (sentences.Count == 1)
                {

                    if ((searchWord != null) && (paragraphArray.Count >= searchWord.Count))
                    {
                        wordIndex = 0;
                        while ((wordIndex <= (paragraphArray.Count - searchWord.Count)) && !Done)
                        {
                            // Where with an index yields the mismatching positions, and Any()
                            // evaluates it at once with the current wordIndex. An empty result
                            // therefore means a full match starting at wordIndex.
                            var uiDword = searchWord.Where((data, offset) => !paragraphArray[wordIndex + offset].Equals(data));
                            if (!uiDword.Any())
                            {
                                // A match that starts inside the leading section number is not
                                // counted, so the number's own words are not taken as an
                                // occurrence. wordIndex is advanced before continue so the loop
                                // still moves on.
                                if(prov.IsNumbered && instanceElem.Location.Type==LocationType.SectionNumber)
                                {
                                    //check b kung section number
                                    if (prov.SectionNumbers.Count > 0)
                                    {
                                        var sectNum = (SectionNumberText)prov.SectionNumbers.FirstOrDefault(num => (num as SectionNumberText).StartsProv == true);
                                        if (sectNum != null && wordIndex < sectNum.GetNumWordCount())
                                        {
                                            wordIndex++;
                                            continue;
                                        }
                                    }
                                }
                                // The target is the match at OffsetWord + 1. Example: with matches
                                // at 3, 10 and 20 and OffsetWord 9, index becomes 0 at 3 and then
                                // 1 at 10, which is returned.
                                if (wordIndex == instanceElem.Location.Start.OffsetWord + 1)
                                {
                                    Done = true;
                                    index++;
                                    break;
                                }
                                index++;
                            }
                            wordIndex++;
                        }
                    }
                    return index;
                }

                // index carries over from one sentence to the next while wordIndex restarts at 0,
                // and once Done is set the remaining sentences are skipped.
                var sentenceIndex = 0;
                foreach (var sentence in sentences)
                {
                    var sentWordCodesArray = new UIntArray();
                    sentWordCodesArray = sentence.OriginalWordCodes;

                    if ((searchWord != null) && (sentWordCodesArray.Count >= searchWord.Count))
                    {
                        wordIndex = 0;
                        while ((wordIndex <= (sentWordCodesArray.Count - searchWord.Count)) && !Done)
                        {
                            var uiDword = searchWord.Where((data, offset) => !sentWordCodesArray[wordIndex + offset].Equals(data));
                            if (!uiDword.Any())
                            {
                                if (prov.IsNumbered && instanceElem.Location.Type == LocationType.SectionNumber && sentences.IndexOf(sentence) == 0)
                                {
                                    //check b kung section number
                                    if (prov.SectionNumbers.Count > 0)
                                    {
                                        var sectNum = (SectionNumberText)prov.SectionNumbers.FirstOrDefault(num => (num as SectionNumberText).StartsProv == true);
                                        if (sectNum != null && wordIndex < sectNum.GetNumWordCount())
                                        {
                                            wordIndex++;
                                            continue;
                                        }
                                    }
                                }



                                // The target must match both the sentence offset and the word
                                // position OffsetWord + 1 within that sentence.
                                if ((sentenceIndex == instanceElem.Location.Start.OffsetSentence) && (wordIndex == (instanceElem.Location.Start.OffsetWord + 1)))
                                {
                                    Done = true;
                                    index++;
                                    break;
                                }

                                index++;
                            }
                            wordIndex++;
                        }
                    }

                    sentenceIndex++;
                }
            }
            catch
            {
                index = 0;
                //ignore
            }

            return index;
        }
    }
}
