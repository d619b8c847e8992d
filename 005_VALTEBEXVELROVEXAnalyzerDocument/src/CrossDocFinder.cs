/*
 * Finds references to other documents and to laws inside one provision and attaches them to it.
 * Capitalized terms that contain a code-reference or return-reference opening become candidates,
 * unless they sit in a title, subtitle, legend, signature or parenthetical section reference.
 * Candidates are split at parentheticals, unbalanced parentheses and place jargon;
 * CrossDocumentBreakUp then turns each remaining one into a CrossDocumentReference or a
 * CrossLawReference. A last stage builds law references from section-pointer jargon that sits next
 * to section numbers or section jargon.
 */
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using System.Collections.Generic;
using System.Linq;
using System;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class CrossDocFinder
    {
        /// <summary>
        /// This is the provision whose jargon, terms and section numbers are read, and to which
        /// every reference found is attached.
        /// </summary>
        private Provision m_provision;

        public CrossDocFinder(Provision provision)
        {
            m_provision = provision;
        }

        public void FindCrossDocReferences()
        {
            MainElementList foundElements = new MainElementList();
            SectionNumberTextList sectionNumbers = m_provision.SectionNumbers;

            MainElementList capitalizedTerms = m_provision.CapitalizedTerms;
            JargonList jargonList = m_provision.JargonList;

            MainElementList removedElements = new MainElementList();

            #region check early
            // Without jargon or capitalized terms no candidates can exist, so the method returns
            // early unless a section pointer is present for the last stage.
            if (jargonList.IsEmpty || capitalizedTerms.IsEmpty)
            {
                if (!m_provision.JargonList.Any(x => ((Jargon)x).HasType(JargonTypes.SECREF_POINTERS)))
                {
                    return;
                }
            }
            #endregion

            #region find candidates for xDocs and lawrefs

            foreach (MainElement candidate in capitalizedTerms)
            {
                int position;

                // Code-reference openings are tried first; a return-reference opening is used only
                // when no code-reference opening lies within the candidate.
                Jargon openingJargon = jargonList.FindJargonTypeWithinLocation(candidate.Location,
                    JargonTypes.CODEREF_OPENINGS, out position);

                if (openingJargon == null)
                {
                    openingJargon = jargonList.FindJargonTypeWithinLocation(candidate.Location,
                        JargonTypes.RETURNREF_OPENINGS, out position);
                }

                if (openingJargon == null)
                    continue;

                // A candidate is dropped when its opening forms a parenthetical text section
                // reference, when its provision is a header subtitle, or when the term lies inside
                // the provision's subtitle or its instrument's title.
                if (openingJargon.Provision.IsBIUDParentheticalTextSectionReference(openingJargon))
                {
                    continue;
                }
                if (candidate.Provision.IsHeaderSubTitle)
                {
                    continue;
                }
                var subTitle = candidate.Provision.SubTitle;
                if (subTitle != null && candidate.Location.ContainedIn(subTitle.Location))
                {
                    continue;
                }
                var inst = candidate.Provision.GetAncestor(SourceElementType.INSTRUMENT);
                if (inst != null)
                {
                    var title = inst.Title;
                    if (title != null && candidate.Location.ContainedIn(title.Location))
                    {
                        continue;
                    }
                }
                // Terms that lie inside a legend, or that belong to a signature provision, are
                // left out as well.
                if (!candidate.Provision.Legends.ContainsLocationWithin(candidate.Location) &&
                    candidate.Provision.ProvisionType != ProvisionType.SIGNATURE)
                    foundElements.Add(candidate);
            }
            #endregion

            #region Split elements
            // The loop bound is reread on each pass, so elements added to foundElements inside the
            // loop are visited too.
            for (int i = 0; i < foundElements.Count; i++)
            {
                MainElement foundElement = foundElements[i];

                SplitTermAtParenthetical(foundElement, ref foundElements);

                int splitpos2 = 0, splitpos3 = 0;
                // A closing parenthesis with no opening one splits the element from the ')' to its
                // end; the next check does the same for an opening parenthesis with no closing
                // one.
                if (foundElement.ContainsWordWithin(")", out splitpos2) &&
                    !foundElement.ContainsWordWithin("(", out splitpos3))
                    foundElement.SplitCodeArray(splitpos2, foundElement.GetWordCount() - splitpos2,
                        foundElements);

                int splitpos4 = 0, splitpos5 = 0;
                if (!foundElement.ContainsWordWithin(")", out splitpos4) &&
                    foundElement.ContainsWordWithin("(", out splitpos5))
                    foundElement.SplitCodeArray(splitpos5, foundElement.GetWordCount() - splitpos5,
                        foundElements);

                #region split (on times, ends with)
                int splitpos6;
                Jargon endingJargon6 = jargonList.FindJargonTypeWithinLocation(foundElement.Location,
                    JargonTypes.GEOGRAPHICS, out splitpos6);
                // An element whose geographic jargon is followed by a symbol and then a
                // return-reference opening is kept whole and not split.
                if (endingJargon6 != null)
                {
                    if (jargonList.ContainsJargonTypeAt(JargonTypes.SYMBOL, endingJargon6.Location.End))
                    {
                        Jargon timesJargon = jargonList.FindJargonTypeAt(JargonTypes.SYMBOL, endingJargon6.Location.End);
                        if (jargonList.ContainsJargonTypeAt(JargonTypes.RETURNREF_OPENINGS, timesJargon.Location.End))
                        {
                            continue;
                        }
                    }
                }
                #endregion
                // weak refs with geo
                int splitpos7, splitpos8;
                // Geographic jargon is preferred, then place names; when neither is present but
                // ending jargon is, the element is kept whole.
                Jargon endingJargon7 = endingJargon6;
                if (endingJargon7 == null)
                {
                    endingJargon7 = jargonList.FindJargonTypeWithinLocation(foundElement.Location,
                        JargonTypes.PLACE_NAMES, out splitpos7);
                }
                if (endingJargon7 == null)
                {
                    endingJargon7 = jargonList.FindJargonTypeWithinLocation(foundElement.Location,
                        JargonTypes.ENDING_JARGON, out splitpos8);
                    if (endingJargon7 != null)
                    {
                        continue; // skip this element, go to the next one
                    }
                }
                if (endingJargon7 != null)
                {
                    int nSecPos;
                    // Jargon that reads "A" or contains a section number is not used directly. If
                    // it ends the element and starts after the element's start, the element is
                    // kept whole; if words follow it, that tail is searched for another geographic
                    // or place jargon.
                    if (string.CompareOrdinal(endingJargon7.GetElementText(), "A") == 0 ||
                        sectionNumbers.FindLocationWithin(endingJargon7.Location, out nSecPos) != null)
                    {
                        if (endingJargon7.Location.Start > foundElement.Location.Start &&
                            endingJargon7.Location.End == foundElement.Location.End)
                        {
                            continue;
                        }
                        Point ltEnd = foundElement.Location.End;
                        Point jargEnd = endingJargon7.Location.End;
                        if (jargEnd < ltEnd)
                        {
                            Location newLocation = new Location(jargEnd, ltEnd);
                            // do check again
                            endingJargon7 = jargonList.FindJargonTypeWithinLocation(newLocation,
                                JargonTypes.GEOGRAPHICS, out splitpos7);
                            if (endingJargon7 == null)
                            {
                                endingJargon7 = jargonList.FindJargonTypeWithinLocation(newLocation,
                                    JargonTypes.PLACE_NAMES, out splitpos8);
                            }
                            if (endingJargon7 == null)
                            {
                                continue; // skip this element, go to the next one 
                            }
                            // The replacement jargon must itself be neither "A" nor contain a
                            // section number, or the element is kept whole.
                            if (string.CompareOrdinal(endingJargon7.GetElementText(), "A") == 0 ||
                                sectionNumbers.FindLocationWithin(endingJargon7.Location, out nSecPos) != null)
                            {
                                continue; // skip this element, go to the next one
                            }
                        }
                    }
                    // Jargon that contains a section number is never used as a split point.
                    if (sectionNumbers.FindLocationWithin(endingJargon7.Location, out nSecPos) != null)
                    {
                        continue; // skip this element, go to the next one
                    }
                    // split the element at the jargon
                    int splitpos = endingJargon7.Location.Start.OffsetWord - foundElement.Location.Start.OffsetWord;

                    // do not split on a hyphen
                    if (foundElement.IsHyphenNext(splitpos))
                    {
                        // No split is made when a hyphen follows the split position.
                        continue;
                    }
                    // The split starts at the jargon's word offset relative to the element and
                    // covers the jargon's word count; for example, an element at word 10 and
                    // jargon at word 13 give position 3. The element is then marked for removal.
                    foundElement.SplitCodeArray(splitpos, endingJargon7.GetWordCount(), foundElements);
                    removedElements.Add(foundElement);
                }


            }
            #endregion
            #region check for sectionjargon directly within foundelement. If found remove it from listing

            // Marked elements leave both foundElements and the capitalizedTerms list taken from
            // the provision before the breakup pass.
            foundElements.Remove(removedElements);
            capitalizedTerms.Remove(removedElements);
            removedElements.Clear();
            for (int i = 0; i < foundElements.Count; i++)
            {
                MainElement foundElement = foundElements[i];
                int splitpos;
                Jargon jargon = null;

                #region *** ***
                // Elements that no longer contain a code-reference or return-reference opening
                // after splitting are dropped.
                jargon = jargonList.FindJargonTypeWithinLocation(foundElement.Location, JargonTypes.CODEREF_OPENINGS,
                    out splitpos);

                if (jargon == null)
                {
                    jargon = jargonList.FindJargonTypeWithinLocation(foundElement.Location, JargonTypes.RETURNREF_OPENINGS,
                        out splitpos);
                }
                #endregion

                if (jargon == null)
                {
                    removedElements.Add(foundElement);
                    continue;
                }

                JargonTypes jargonExtra = JargonTypes.UNMATCHED;
                bool bIsLawRef = false;
                // Breakup runs on a copy. The copy's resulting location gives the split offset and
                // length within the original, and the call reports the opening type and whether a
                // law reference was found.
                MainElement newElement = new MainElement(foundElement);

                if (newElement.CrossDocumentBreakUp(ref jargonExtra, ref bIsLawRef)) //break up the element
                {
                    #region split element
                    var splitPos = newElement.Location.Start.OffsetWord - foundElement.Location.Start.OffsetWord;
                    var wordCount = newElement.GetWordCount();
                    foundElement.SplitCodeArray(splitPos, wordCount, foundElements);

                    // A code-reference opening yields a CrossDocumentReference, attached only when
                    // HasThisBefore returns false; a return-reference opening always yields an
                    // attached CrossLawReference. Any other jargonExtra after a successful breakup
                    // creates nothing but keeps the element.
                    if (jargonExtra == JargonTypes.CODEREF_OPENINGS)
                    {
                        CrossDocumentReference crossRef =
                            new CrossDocumentReference(foundElement, bIsLawRef);
                        if (crossRef.HasThisBefore() == false)
                        {
                            crossRef.AttachToProvision(m_provision);
                            crossRef.Location.Type = LocationType.UNKNOWN_ELEMENT;
                        }
                    }
                    else if (jargonExtra == JargonTypes.RETURNREF_OPENINGS)
                    {
                        var crossRef = new CrossLawReference(foundElement);
                        crossRef.AttachToProvision(m_provision);
                        crossRef.Location.Type = LocationType.UNKNOWN_ELEMENT;

                    }

                    #endregion
                }
                else
                {
                    // Elements that fail breakup are removed together after the loop.
                    removedElements.Add(foundElement);
                }

            }
            foundElements.Remove(removedElements);
            #endregion

            #region check for establishing references

            // Any exception in this stage ends it without a report; law references attached before
            // the throw stay attached.
            try
            {
                if (m_provision.SectionNumbers.Count > 0)
                {
                    if (m_provision.JargonList.Any(x => ((Jargon)x).HasType(JargonTypes.SECREF_POINTERS)))
                    {
                        MainElementList referencesForLaw = new MainElementList();
                        // A fresh element is expanded and added for every matching pointer, so
                        // each entry in referencesForLaw covers only its own match.
                        MainElement referenceForLaw = new MainElement();

                        #region Process Elements
                        var workingJargonList = (m_provision.JargonList
                                                            .FindAll(x => ((Jargon)x).HasType(JargonTypes.SECREF_POINTERS))).ToList();
                        foreach (Jargon jarg in workingJargonList)
                        {
                            // Section jargon counts only when it sits at the pointer's end.
                            Jargon? secJargon =
                                m_provision.JargonList.FindJargonTypeAt(JargonTypes.SECTION_JARGON, jarg.Location.End);


                            // A section number follows the pointer when it starts at the pointer's
                            // end word or at the end word of that section jargon, and precedes it
                            // when it ends at the pointer's start word; for example, a pointer
                            // ending at word 7 picks up a number starting at word 7.
                            Element? sectionNumberAfter =
                                ((List<Element>)m_provision.SectionNumbers).Find(x => x.Location.Start.OffsetWord == jarg.Location.End.OffsetWord ||
                                                                                      (secJargon != null &&
                                                                                       secJargon.Location.End.OffsetWord ==
                                                                                       x.Location.Start.OffsetWord));

                            Element? sectionNumberBefore =
                                ((List<Element>)m_provision.SectionNumbers).Find(
                                    x => x.Location.End.OffsetWord == jarg.Location.Start.OffsetWord);

                            if (secJargon != null ||
                                sectionNumberAfter != null ||
                                sectionNumberBefore != null)
                            {
                                referenceForLaw = new MainElement();
                                // The element starts on its first piece; expanding its empty
                                // location would stretch it back to the document's start.
                                Element firstPiece = sectionNumberBefore ?? sectionNumberAfter ?? secJargon;
                                referenceForLaw.Location.CopyFrom(firstPiece.Location, false);
                                if (secJargon != null)
                                {
                                    // Only the pieces found are passed to Expand; the pointer
                                    // jargon itself never is.
                                    referenceForLaw.Location.Expand(secJargon.Location);
                                }

                                if (sectionNumberAfter != null)
                                {
                                    referenceForLaw.Location.Expand(sectionNumberAfter.Location);
                                }

                                if (sectionNumberBefore != null)
                                {
                                    referenceForLaw.Location.Expand(sectionNumberBefore.Location);
                                }


                                referencesForLaw.Add(referenceForLaw);
                            }


                        }

                        foreach (var reference in referencesForLaw)
                        {
                            // These law references are attached so the provision's lists receive
                            // them.
                            var crossLawReference = new CrossLawReference((MainElement)reference);
                            crossLawReference.AttachToProvision(m_provision);
                            crossLawReference.Location.Type = LocationType.UNKNOWN_ELEMENT;
                        }
                        #endregion
                    }
                }
            }
            catch (Exception x)
            {

            }
            #endregion
        }

        /// <summary>
        /// Splits the candidate at the first contained parenthetical that has no symbol or pointer
        /// inside and no ending term after it, then stops. A parenthetical that starts later than
        /// the candidate is split off at its own offset and word count; one that starts with the
        /// candidate is split at its end offset. For example, an 8-word candidate at offset 20 and
        /// a 3-word parenthetical ending at offset 23 give position 3 and length 5.
        /// </summary>
        public void SplitTermAtParenthetical(MainElement candidate, ref MainElementList candidateList)
        {
            try
            {
                MainElementList parentheticals = m_provision.ParentheticalTerms;
                bool parenthetic =
                    parentheticals
                        .Any(x => x.Location.ContainedIn(candidate.Location));

                if (parenthetic)
                {
                    int splitpos5 = 0;
                    int endSplit3 = 0;
                    var subParents = parentheticals.FindAll(x => x.Location.ContainedIn(candidate.Location)).ToList();
                    for (int sub = 0; sub < subParents.Count; sub++)
                    {
                        var item = subParents[sub];

                        #region skip if the parenthetical contains a symbol or a pointer

                        bool containsSymbol = m_provision.JargonList.ContainsJargonTypeWithinLocation(item.Location,
                            JargonTypes.SYMBOL);
                        bool containsPointer = m_provision.JargonList.ContainsJargonTypeWithinLocation(item.Location,
                            JargonTypes.SECREF_POINTERS);

                        if (containsSymbol || containsPointer)
                            continue;
                        #endregion

                        #region skip if we have a terminator after the parentheticals
                        // A parenthetical followed by an ending term stays inside the candidate.
                        var endsTerm = m_provision.JargonList.FindJargonTypeFrom(JargonTypes.ENDING_TERM,
                            item.Location.End);

                        if (endsTerm != null)
                            continue;
                        #endregion

                        if (item.Location.Start.OffsetWord != candidate.Location.Start.OffsetWord)
                        {
                            splitpos5 = item.Location.Start.OffsetWord - candidate.Location.Start.OffsetWord;
                            candidate.SplitCodeArray(splitpos5, item.GetWordCount(), candidateList);
                            break;
                        }
                        else if (item.Location.Start.OffsetWord == candidate.Location.Start.OffsetWord)
                        {
                            splitpos5 = item.Location.End.OffsetWord - candidate.Location.Start.OffsetWord;
                            endSplit3 = candidate.GetWordCount() - item.GetWordCount();
                            candidate.SplitCodeArray(splitpos5, endSplit3, candidateList);
                            break;
                        }
                    }
                }
            }
            catch (Exception x)
            {
                //bad it's still ok
            }
        }
    }
}
