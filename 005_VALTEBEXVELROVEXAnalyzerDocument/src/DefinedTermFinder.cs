/*
 * Finds defined terms in a provision and appends them to its DefinedTerms list, using the quoted
 * terms, capitalized terms, jargons, section references and parentheticals already attached to the
 * provision. MakeDTLReferences ties terms to a section reference through nearby refers-to,
 * including and substitution jargons, and ends by calling MakeDefinitionSectionDTLReferences for
 * top-level definition-section provisions, which relies on CheckDTLReference. MakeDefinedTerms
 * adds the remaining capitalized elements as ordinary defined terms, skipping elements already in
 * the list, and then sorts the list by location. BreakApartDTLReferences splits pivot terms around
 * an inner multiple or substitution jargon whose text does not start upper-case. Every distance
 * and size limit is copied once from the Configuration singleton when an instance is built.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	using System;          // for String, Char, and StringComparison

	using VALTEBEX.VELROVEX.Analyzer.Common;          // for the element lists
	using VALTEBEX.VELROVEX.Analyzer.Configuration;   // for Configuration
	using VALTEBEX.VELROVEX.Analyzer.Shared;          // for LogStage
	using VALTEBEX.VELROVEX.Analyzer.Jargon;          // for Jargons, JargonType, JargonTypes, UIntArray
	using VALTEBEX.VELROVEX.Analyzer.Logger;          // for Logger methods

    // The DefinedTermFinder class. Identifies in-text DTL references
    // ("delimited defined terms") that are terms of the form
    // [term] any text followed by parenthetical expression containing "referred to..." etc.
    // also "EXAMPLE [term]" within parentheticals.
    public class DefinedTermFinder
	{
		/// <summary>
		/// Word-distance and size limits copied from Configuration by Initialize. Call sites add
		/// different tolerances: the quoted-term pass allows +1 or +2 words, while the
		/// capitalized-term pass compares against the bare values.
		/// </summary>
		private int m_distanceToNextDTL = 0;
		private int m_distanceToIndCollJargon = 0;
		private int m_maximumDTLWords = 0;
		private int m_distanceJargonToSecRef = 0;
		private int m_distanceDTLRefToJargon = 0;
		private int m_distanceJargonToStartOfSentence = 0;
		/// <summary>
		/// Limit and chain switch used only for the capitalized targets that follow INCLUDING and
		/// SIMPLE_SUBSTITUTION jargons.
		/// </summary>
		private int m_TextualReferenceDistance = 0;
		private bool m_bSubstRefChain = false;

        public DefinedTermFinder()
        {
            // Limits are copied into fields here, so changing Configuration afterwards does not
            // affect an existing instance.
            Initialize();
        }

		// Handles the special case of making the definitions set up by
		// JargonFinder's MakeDefinitionJargon method into defined terms. These
		// definitions are the CAPS element directly to the left of the
		// means/refers to/includes jargons.
		public void MakeDTLReferences(Provision provision)
		{
			// Works in passes: quoted terms before REFERS_TO jargons, capitalized targets after
			// INCLUDING or SIMPLE_SUBSTITUTION jargons, capitalized terms before REFERS_TO jargons
			// that are still unresolved, lone targets with a nearby REFERS_TO jargon, and finally
			// the definition-section fallback.
			DefinedTermList definedTerms = provision.DefinedTerms;
			MainElementList quotedTerms = provision.QuotedTerms;
			MainElementList capitalizedTerms = provision.CapitalizedTerms;
			JargonList jargonList = provision.JargonList;
			CrossReferenceList sectionReferences = provision.SectionReferences;

            SourceElementList definitions = provision.Definitions;
            MainElementList parentheticals = provision.ParentheticalTerms;

            DefinedTerm DTL = null;
			string DTLText = String.Empty;

			// A copy of the jargons from which jargons are removed once they are used or rejected;
			// the jargons left in it drive the later capitalized-term passes.
			JargonList unresolvedJargons = new JargonList();

			unresolvedJargons.CopyFrom(jargonList);

			// The loop enumerates the original list and removes only from the copy, so removing
			// never changes the collection being enumerated.
			foreach (Jargon currentJargon in jargonList)
			{
                if (currentJargon.HasType(JargonTypes.REFERS_TO))
				{
					Point currentJargonEndPoint = currentJargon.Location.End;
                    SectionReference sectionRef = (SectionReference)
						sectionReferences.FindElementFrom(currentJargonEndPoint);

					// With no section reference after it, the jargon is dropped for good and none
					// of the later passes sees it.
					if (sectionRef == null)
					{
						unresolvedJargons.Remove(currentJargon);
						continue;
					}

					Point sectionRefStartPoint = sectionRef.Location.Start;

					// The section reference has to start in the sentence where the jargon ends,
					// otherwise the jargon is dropped.
					if (sectionRefStartPoint.OffsetSentence !=
                        currentJargonEndPoint.OffsetSentence)
					{
						if (unresolvedJargons.Contains(
                            currentJargon))
						{
							unresolvedJargons.Remove(currentJargon);
						}
						continue;
					}

					// The distance limit is waived when a quoted term lies between the jargon and
					// the section reference. Example with m_distanceJargonToSecRef = 3: a
					// reference 6 words after the jargon with a quoted term between them is kept,
					// and the same gap with no quoted term drops the jargon.
					if (quotedTerms.Find(x => x.Location.End.OffsetWord <= sectionRefStartPoint.OffsetWord &&
                                                    x.Location.Start.OffsetWord > currentJargon.Location.End.OffsetWord) == null &&
                        currentJargon.GetWordDistance(sectionRefStartPoint) >
                        m_distanceJargonToSecRef)
					{
						if (unresolvedJargons.Contains(currentJargon))
						{
							unresolvedJargons.Remove(currentJargon);
						}
						continue;
					}

					// Every rejection from here on leaves the jargon in unresolvedJargons, so the
					// capitalized-term pass further down gets another chance at it with its
					// section reference already known to be valid.
					Point jargonStartPoint = currentJargon.Location.Start;
                    MainElement dtlTerm = quotedTerms.FindElementOfTypeBeforeInSameSent(
                        LocationType.QUOTES, jargonStartPoint);
                    // The quoted term must precede the jargon in the same sentence, be at most
                    // m_distanceDTLRefToJargon + 1 words from it, and have at most
                    // m_maximumDTLWords + 2 words.
                    if (dtlTerm == null || dtlTerm.GetWordDistance(currentJargon) >
                        m_distanceDTLRefToJargon + 1)
						continue;

					if (dtlTerm.GetWordCount() > m_maximumDTLWords + 2)
                        continue;

                    if (dtlTerm.IsTextualSectionReference) continue;

					int jargonIndex; // Not actually used.

					MainElement jargonParenthetical =
	                    parentheticals.FindLocationWithin(
	                    currentJargon.Location, out jargonIndex);

	                MainElement dtlReferenceParenthetical =
	                    parentheticals.FindLocationWithin(
	                    dtlTerm.Location, out jargonIndex);

					// Skipped only when the jargon and the quoted term each lie inside a
					// parenthetical and those parentheticals differ; one or both being outside any
					// parenthetical does not block.
					if (jargonParenthetical != null &&
                        dtlReferenceParenthetical != null &&
                        jargonParenthetical != dtlReferenceParenthetical)
					{
						continue;
					}

					MainElement capsElement =
						capitalizedTerms.FindElementOfTypeBeforeInSameSent(
                        LocationType.CAPS, currentJargon.Location.Start);
					// Counts consecutive punctuation words directly after the quoted term,
					// stopping at the first empty or non-punctuation word.
					int punctountation = 0;
					for (int i = 1; ; i++)
					{
                        string word = dtlTerm.GetWordAt(i, LocPointType.locPointEnd);
                        if (String.IsNullOrEmpty(word) || !Char.IsPunctuation(word[0]))
                        {
                            break;
                        }
                        punctountation++;
					}
					// A capitalized element that compares greater than the quoted term, together
					// with at least two punctuation words after that term, makes the quoted term
					// unusable for this jargon.
					if (capsElement != null &&
                        capsElement.Location > dtlTerm.Location &&
                        punctountation >= 2)
						continue;
					{
						DTL = new DefinedTerm(provision, dtlTerm, true,
							sectionRef, true);
						// The DefinedTerm is built before this check, but when the configuration
						// limits terms to definition sections it is discarded and the jargon is
						// consumed without a term.
						if (!Configuration.Instance.IdentifyDefinedTermsOutsideOfDefinitionSection
                            && !DTL.Provision.IsInDefinitionSection)
						{
							if (unresolvedJargons.Contains(currentJargon))
							{
								unresolvedJargons.Remove(currentJargon);
							}
							continue;
						}
                        // Shrinks the stored span by one word at each end so that it covers the
                        // term inside the quoted element rather than its outer words.
                        provision.ReduceWordsOfLocationRight(DTL.Location);
                        provision.ReduceWordsOfLocationLeft(DTL.Location);

                        UIntArray DTLStemmedWordCodes;
                        DTL.GetStemmedWordCodes(out DTLStemmedWordCodes);
                        // The last stemmed word code decides whether a trailing stemmable
                        // punctuation word is trimmed as well; the unchecked cast turns codes
                        // above int.MaxValue into negative values instead of throwing.
                        uint lastWordCode = DTLStemmedWordCodes.GetAt(DTLStemmedWordCodes.GetUpperBound());

                        if (provision.Encoder.IsStemmablePunctuation(unchecked((int)lastWordCode)))
                        {
                            provision.ReduceWordsOfLocationRight(DTL.Location);
                        }

                        DTLText = DTL.GetElementText();
						// A term ending in a parenthesised plural marker such as "(s)" or "(es)"
						// loses three more words from its right end.
						if (DTLText.EndsWith("(es)", StringComparison.Ordinal) ||
                            DTLText.EndsWith("(s)", StringComparison.Ordinal))
						{
							provision.ReduceWordsOfLocationRight(DTL.Location, 3);
						}
						definedTerms.AddTail(DTL);
                        // Walks back through earlier quoted terms in the same sentence so that a
                        // series of terms shares this section reference; interveningElement is
                        // always the most recently added term.
                        MainElement interveningElement = dtlTerm;
                        jargonStartPoint = dtlTerm.Location.Start;
                        MainElement previousDTLTerm =
							quotedTerms.FindElementOfTypeBeforeInSameSent(
                            LocationType.QUOTES, jargonStartPoint);
						while (previousDTLTerm != null)
						{
							// A gap wider than m_distanceToNextDTL + 2 words is bridged only by a
							// DEPENDENT_SUBSTITUTION jargon, or failing that a DEPENDENT_MULTIPLE
							// one, lying between the two terms, within m_distanceToIndCollJargon +
							// 2 words of the earlier term and m_distanceToNextDTL + 2 words of the
							// later one.
							if (previousDTLTerm.GetWordDistance(
                                interveningElement) > m_distanceToNextDTL + 2)
							{
								// See if that series was divided by a dependent
								// collective of jargons
								Point middleEndPoint =
									previousDTLTerm.Location.End;
								Point middleStartPoint =
									interveningElement.Location.Start;
								Location middle = new Location(middleEndPoint,
									middleStartPoint);
								int dummyIndex;
								Jargon subsequentDependentCollectiveJargon =
									jargonList.FindJargonTypeWithinLocation(
                                    middle, JargonTypes.DEPENDENT_SUBSTITUTION,
                                    out dummyIndex);
								if (subsequentDependentCollectiveJargon ==
                                    null)
								{
									subsequentDependentCollectiveJargon =
										jargonList.FindJargonTypeWithinLocation(
                                        middle,
                                        JargonTypes.DEPENDENT_MULTIPLE,
                                        out dummyIndex);
								}

								if (subsequentDependentCollectiveJargon == null ||
                                    previousDTLTerm.GetWordDistance(
                                    subsequentDependentCollectiveJargon) >
                                    m_distanceToIndCollJargon + 2 ||
									subsequentDependentCollectiveJargon.GetWordDistance(
                                    interveningElement) >
                                    m_distanceToNextDTL + 2)
								{
									break;
								}
							}
							// The series stops at the first earlier term that is too long or is a
							// textual section reference; terms before it are not examined.
							if (previousDTLTerm.GetWordCount() >
                                m_maximumDTLWords + 2)
								break;

                            if (previousDTLTerm.IsTextualSectionReference) break;

                            // Chained terms get the same section reference and the same trimming
                            // as the head term.
                            DTL = new DefinedTerm(provision, previousDTLTerm,
								true, sectionRef, true);
                            provision.ReduceWordsOfLocationRight(DTL.Location);
                            provision.ReduceWordsOfLocationLeft(DTL.Location);

                            DTL.GetStemmedWordCodes(out DTLStemmedWordCodes);
                            lastWordCode = DTLStemmedWordCodes.GetAt(DTLStemmedWordCodes.GetUpperBound());

                            if (provision.Encoder.IsStemmablePunctuation(unchecked((int)lastWordCode)))
                            {
                                provision.ReduceWordsOfLocationRight(DTL.Location);
                            }

                            DTLText = DTL.GetElementText();
							if (DTLText.EndsWith("(es)") ||
                                DTLText.EndsWith("(s)"))
							{
								provision.ReduceWordsOfLocationRight(DTL.Location, 3);
							}
							definedTerms.AddTail(DTL);
                            interveningElement = previousDTLTerm;
                            jargonStartPoint = interveningElement.Location.Start;
                            previousDTLTerm = quotedTerms.FindElementOfTypeBeforeInSameSent(
                                LocationType.QUOTES, jargonStartPoint);
						}

						// The jargon is removed from the copy only after the whole series has been
						// added.
						if (unresolvedJargons.Contains(currentJargon))
						{
							unresolvedJargons.Remove(currentJargon);
						}
					}
				}
			}

			// message range
			MainElementList dtTargetsToCheck = new MainElementList();
			// Collects capitalized targets. An INCLUDING jargon contributes the first CAPS element
			// from its end in the same sentence when that element contains a TEXTUAL_REFERENCE
			// jargon and lies within m_TextualReferenceDistance + 1 words; a SIMPLE_SUBSTITUTION
			// jargon needs only the distance.
			foreach (Jargon currentJargon in unresolvedJargons)
			{
				if (currentJargon.HasType(JargonTypes.INCLUDING))
				{
					Point currentJargonEndPoint = currentJargon.Location.End;
					MainElement element = capitalizedTerms.FindElementOfTypeFromInSameSent(
						LocationType.CAPS, currentJargonEndPoint);
					if (element != null &&
						unresolvedJargons.ContainsJargonTypeWithinLocation(
						element.Location, JargonTypes.TEXTUAL_REFERENCE) &&
						currentJargon.GetWordDistance(element) <=
						m_TextualReferenceDistance + 1)
					{
						dtTargetsToCheck.Add(element);
					}
				}
				else if (currentJargon.HasType(JargonTypes.SIMPLE_SUBSTITUTION))
				{
					Point currentJargonEndPoint = currentJargon.Location.End;
					MainElement element = capitalizedTerms.FindElementOfTypeFromInSameSent(
						LocationType.CAPS, currentJargonEndPoint);
					if (element != null &&
						currentJargon.GetWordDistance(element) <=
						m_TextualReferenceDistance + 1)
					{
						dtTargetsToCheck.Add(element);
						// With chaining on, each following CAPS element in the sentence is added
						// while it lies at most 3 words from the previous one; this 3 is fixed and
						// does not come from Configuration.
						if (m_bSubstRefChain == true)
						{
							MainElement prevElement = element;
							currentJargonEndPoint = element.Location.End;
							MainElement nextElement = capitalizedTerms.FindElementOfTypeFromInSameSent(
								LocationType.CAPS, currentJargonEndPoint);
							while (nextElement != null)
							{
								if (prevElement.GetWordDistance(nextElement) > 3)
									break;
								dtTargetsToCheck.Add(nextElement);
								prevElement = nextElement;
								currentJargonEndPoint = prevElement.Location.End;
								nextElement =
									capitalizedTerms.FindElementOfTypeFromInSameSent(
									LocationType.CAPS, currentJargonEndPoint);
							}
						}
					}
				}
			}
			// Sorting is skipped when there are fewer than two targets, since such a list is
			// already in order.
			if (dtTargetsToCheck.Count >= 2)
				dtTargetsToCheck.SortByLocation();

            // refers to range
            foreach (Jargon currentJargon in unresolvedJargons)
            {
                // Every REFERS_TO jargon reaching this point passed the section-reference checks
                // of the first pass, because all earlier failures removed it, so sectionRef is
                // non-null and in the jargon's sentence.
                if (currentJargon.HasType(JargonTypes.REFERS_TO))
                {
                    Point currentJargonEndPoint = currentJargon.Location.End;
                    SectionReference sectionRef = (SectionReference)
                        sectionReferences.FindElementFrom(
                        currentJargonEndPoint);
                    Point jargonStartPoint = currentJargon.Location.Start;

                    MainElement term =
                        capitalizedTerms.FindElementOfTypeBeforeInSameSent(
                        LocationType.CAPS, jargonStartPoint);

                    // Limits here are the bare configured values, without the +1 and +2 tolerances
                    // of the quoted-term pass.
                    if (term != null &&
                        term.GetWordDistance(currentJargon) <=
                        m_distanceDTLRefToJargon &&
                        term.GetWordCount() <= m_maximumDTLWords
                        && !term.IsTextualSectionReference)
                    {

						// If the term is already a target, walks back past consecutive CAPS
						// elements that are targets and uses the first earlier one that is not.
						// Example: CAPS A, B, C before the jargon with B and C as targets gives A;
						// when no such element exists the jargon is skipped.
						if (dtTargetsToCheck.ContainsElement(term))
						{
							jargonStartPoint = term.Location.Start;
							Point anotherJargonPoint = term.Location.Start;
							MainElement TargetElem = capitalizedTerms.
								FindElementOfTypeBeforeInSameSent(
								LocationType.CAPS, anotherJargonPoint);

							while (TargetElem != null &&
								dtTargetsToCheck.ContainsLocation(TargetElem.Location))
							{
								jargonStartPoint = TargetElem.Location.Start;
								TargetElem = capitalizedTerms.
									FindElementOfTypeBeforeInSameSent(
									LocationType.CAPS, jargonStartPoint);
							}

							if (TargetElem == null) continue;

							term = TargetElem;
						}

                        // Repeated because term may have been replaced by an earlier element
                        // above.
                        if (term.GetWordCount() <= m_maximumDTLWords
							&& term.GetWordDistance(currentJargon) <=
							m_distanceDTLRefToJargon
							&& !term.IsTextualSectionReference)
                        {
                            // Guards against a clause break: the sentence is split at commas, and
                            // if one piece contains the term text and the next piece contains the
                            // jargon text, no defined term is made. String.Contains compares
                            // ordinally and case-sensitively.
                            string BeforeText =
                                provision.Sentences[currentJargon.Location.Start.OffsetSentence].ToString();
                            var regexp = new System.Text.RegularExpressions.Regex(",");
                            var matches = regexp.Matches(BeforeText);
                            bool bspecialCase = false;
                            if (matches.Count > 0)
                            {
                                string s1 = term.GetElementText().ToString();
                                string s2 = currentJargon.GetElementText().ToString();
                                JargonType t = null;
                                Jargons.Instance.GetJargon(s1, out t);
                                string[] word = BeforeText.Split(new char[] { ',' });
                                for (int i = 0; i < word.Length && i + 1 < word.Length && !bspecialCase; i++)
                                {
                                    if (word[i].Contains(s1) && word[i + 1].Contains(s2))
                                        bspecialCase = true;
                                }
                            }
                            if (bspecialCase == false)
                            {
                                DTL = new DefinedTerm(provision, term, true,
                                    sectionRef, false);
                                // In this pass a term rejected by the configuration check leaves
                                // the jargon unresolved, because nothing here removes jargons from
                                // the copy.
                                if (Configuration.Instance.IdentifyDefinedTermsOutsideOfDefinitionSection
                                    || DTL.Provision.IsInDefinitionSection)
                                {
                                    DTL.SplitDTLRefs();
                                    DTL.GetElementText(out DTLText);
                                    if (DTLText.EndsWith("(es)",
                                        StringComparison.Ordinal)
                                        ||
                                        DTLText.EndsWith("(s)",
                                        StringComparison.Ordinal))
                                    {
                                        provision.ReduceWordsOfLocationRight(
                                            DTL.Location, 3);
                                    }
                                    definedTerms.AddTail(DTL);
                                    // Walks back through earlier CAPS elements; unlike the quoted
                                    // series, each step needs a TERM_CONJUNCTION jargon between
                                    // the two terms and allows no extra tolerance on the gap or
                                    // word count.
                                    MainElement interveningElement = term;
                                    jargonStartPoint =
                                        term.Location.Start;
                                    MainElement previousidentifier
                                        =
                                        capitalizedTerms.
                                        FindElementOfTypeBeforeInSameSent(
                                        LocationType.CAPS,
                                        jargonStartPoint);

                                    while (previousidentifier != null)
                                    {
                                        if (previousidentifier.
                                            GetWordDistance(
                                            interveningElement)
                                            > m_distanceToNextDTL
                                            ||
                                            previousidentifier.
                                            GetWordCount() >
                                            m_maximumDTLWords
                                            ||
                                            previousidentifier.
                                            IsTextualSectionReference
                                            )
                                        {
                                            break;
                                        }

                                        Point middleEndPoint =
                                            previousidentifier.
                                            Location.End;

                                        Point middleStartPoint =
                                            interveningElement.
                                            Location.Start;

                                        Location middle = new
                                            Location(
                                            middleEndPoint,
                                            middleStartPoint);

                                        if (
                                            !jargonList.
                                            ContainsJargonTypeWithinLocation(
                                            middle,
                                            JargonTypes.TERM_CONJUNCTION))
                                            break;

                                        // Chained capitalized terms are not passed through
                                        // SplitDTLRefs and receive only the plural trimming.
                                        DTL = new DefinedTerm(
                                            provision,
                                            previousidentifier,
                                            true, sectionRef, false);
                                        DTL.GetElementText(out DTLText);
                                        if (DTLText.EndsWith("(es)") ||
                                            DTLText.EndsWith("(s)"))
                                        {
                                            provision.ReduceWordsOfLocationRight(DTL.Location, 3);
                                        }
                                        definedTerms.AddTail(DTL);
                                        interveningElement =
                                            previousidentifier;
                                        jargonStartPoint =
                                            interveningElement.
                                            Location.Start;
                                        previousidentifier =
                                            capitalizedTerms.
                                            FindElementOfTypeBeforeInSameSent(
                                            LocationType.CAPS,
                                            jargonStartPoint);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Last pass: a target becomes a defined term only if no defined term starts in its
            // sentence yet and no other target lies before or after it in that sentence.
            foreach (MainElement term in dtTargetsToCheck)
			{
				bool bTarget_HasInSubsequent = false;
				// When the same element was collected twice, the first visit that adds a term
				// causes the second visit to be skipped here, because its sentence then holds a
				// defined term.
				foreach (DefinedTerm dt in definedTerms)
				{
					if (dt.Location.Start.OffsetSentence ==
						term.Location.Start.OffsetSentence)
					{
						bTarget_HasInSubsequent = true;
						break;
					}
				}
				if (bTarget_HasInSubsequent == true)
					continue;

				Point subStart = term.Location.End;
				Point subEnd = term.Location.Start;
				if (dtTargetsToCheck.ContainsElementOfTypeAfterInSameSentence(
					LocationType.CAPS, subStart) ||
					dtTargetsToCheck.ContainsElementOfTypeBeforeInSameSentence(
					LocationType.CAPS, subEnd))
					continue;

				// The REFERS_TO jargon is looked up among the unresolved ones within
				// m_distanceDTLRefToJargon words; its following section reference is accepted here
				// without the sentence or distance checks used earlier.
				Jargon subJargon = unresolvedJargons.FindUpToWordDistance(term,
					m_distanceDTLRefToJargon, JargonTypes.REFERS_TO);
				if (subJargon != null)
				{
					Point subJargonEndPoint = subJargon.Location.End;
					SectionReference subSectionRef = (SectionReference)
						sectionReferences.FindElementFrom(subJargonEndPoint);
					if (subSectionRef != null)
					{
						string sentenceText =
							provision.Sentences[term.Location.Start.OffsetSentence].ToString();
						var commaRegexp = new System.Text.RegularExpressions.Regex(",");
						var commaMatches = commaRegexp.Matches(sentenceText);
						bool bspecialCase = false;
						// The same comma test as above, pairing the term text with the section
						// reference text instead of the jargon text.
						if (commaMatches.Count > 0)
						{
							string termText = term.GetElementText().ToString();
							string sectionRefText = subSectionRef.GetElementText().ToString();
							string[] parts = sentenceText.Split(new char[] { ',' });
							for (int i = 0; i < parts.Length && i + 1 < parts.Length && !bspecialCase; i++)
							{
								if (parts[i].Contains(termText) && parts[i + 1].Contains(sectionRefText))
									bspecialCase = true;
							}
						}
						if (bspecialCase == false)
						{
							DTL = new DefinedTerm(provision, term, true,
								subSectionRef, false);
							if (Configuration.Instance.IdentifyDefinedTermsOutsideOfDefinitionSection
								|| DTL.Provision.IsInDefinitionSection)
							{
								DTLText = DTL.GetElementText();
								if (DTLText.EndsWith("(es)", StringComparison.Ordinal)
									||
									DTLText.EndsWith("(s)", StringComparison.Ordinal))
								{
									provision.ReduceWordsOfLocationRight(
										DTL.Location, 3);
								}
								definedTerms.AddTail(DTL);
							}
						}
					}
				}
			}

			// The Definition section of the extension and amendment acts has the
			// same structure as the means definitions, but use delimiters insted
			// CAPS (it means).
			if (provision.IsInDefinitionSection
				&& provision.ParentProvision == null)
			{
				if (!Configuration.Instance.IdentifyDefinedTermsOutsideOfDefinitionSection)
				{
					foreach (DefinedTerm imitatedDTL in definedTerms)
					{
						provision.DefinedTermsText.Add(imitatedDTL.GetElementText());
					}
				}
				MakeDefinitionSectionDTLReferences(provision);
			}
		}

		// BreakApartDTLReferences looks for all the defintions were the
		// jargon between the quotes is not a capitalized term, but instead
		// starts with a lower case letter. It then breaks the defined term
		// into two parts: the pivot and the woted rest of the jargon, and
		// creates a new defined term for the jargon. Example
		// "US nationals or permanent resident aliens". In this case, after this
		// method, there is a defined term "US nationals", "permanent resident
		// alien", and a pivoted defined term "or", with the section reference
		// that belonged to the original defined term.
		public void BreakApartDTLReferences(Provision provision)
		{
			DefinedTermList definedTerms = provision.DefinedTerms;
			JargonList jargonList = provision.JargonList;

			// A temporary list of the defined terms, as we will be modifying
			// the defined terms list as we loop through it.
			DefinedTermList tempDefinedTerms = new DefinedTermList();

			// The working copy is used for indexed access and receives the parts that
			// SplitWordCodes creates.
			tempDefinedTerms.CopyFrom(definedTerms);

			DefinedTermList newDefinedTerms = new DefinedTermList();

			// Loop through all the defined terms in the list, to find all the
			// phrases that begin with small letters in the data
			for (int i = 0; i < tempDefinedTerms.Count; i++)
			{
				DefinedTerm currentDefinedTerm = tempDefinedTerms[i];

				// Only pivot terms that are not quoted terms are candidates for splitting.
				if (!currentDefinedTerm.IsPivot)
					continue;

                if (currentDefinedTerm.IsQuotedTerm)
                    continue;

                Jargon subJargon;
				int jargonIndex; // Not used.
				// Prefers an X_MULTIPLE jargon inside the term and falls back to X_SUBSTITUTION.
				subJargon = jargonList.FindJargonTypeWithinLocation(
					currentDefinedTerm.Location,
					JargonTypes.X_MULTIPLE,
					out jargonIndex);
				if (subJargon == null)
					subJargon = jargonList.FindJargonTypeWithinLocation(
						currentDefinedTerm.Location,
						JargonTypes.X_SUBSTITUTION,
						out jargonIndex);

				String subElementText = String.Empty;
				if (subJargon != null)
					subElementText = subJargon.GetElementText();
				// Splitting happens only when the jargon text is non-empty and its first character
				// is not upper-case.
				if (subJargon != null &&
					subElementText.Length != 0 &&
					!Char.IsUpper(subElementText[0]))
				{
					// Make every word in the phrase that begins with a lower
					// case letter into it's own defined term
					SectionReference currentSectionReference =
						currentDefinedTerm.SectionReference;
					// Word offset of the jargon inside the term. Example: a term starting at word
					// 10 and a jargon starting at word 12 give diff = 2.
					int diff = subJargon.Location.Start.OffsetWord -
						currentDefinedTerm.Location.Start.OffsetWord;

					// Split up the defined term into two or more parts.
					currentDefinedTerm.SplitWordCodes(diff,
						subJargon.GetWordCount(), tempDefinedTerms);
					// The part appended last is taken as the new term, marked as a pivot and given
					// the original section reference.
					int newTermIndex = tempDefinedTerms.Count - 1;
					DefinedTerm newTerm = tempDefinedTerms[newTermIndex];
					newTerm.IsPivot = true;
					newTerm.SectionReference = currentSectionReference;

					// Keep track of the new defined terms.
					newDefinedTerms.Add(currentDefinedTerm);
				}
			}

			// Remove the corrected defined terms from the lists. This is done
			// outside the loop, as the list would otherwise be modified while
			// being looped over.
			definedTerms.Remove(newDefinedTerms);
			tempDefinedTerms.Remove(newDefinedTerms);
		}

        public void MakeSDRs(Provision provision)
        {
        }

        /// <summary>
        /// Turns capitalized elements into ordinary defined terms, skipping elements already in the
        /// list, elements that start with a stop word or lie within a date, and single-word
        /// proper-noun jargons. When the provision has definitions, elements inside one or
        /// containing one are skipped as well.
        /// </summary>
        public void MakeDefinedTerms(Provision provision)
		{
			DefinedTermList definedTerms = provision.DefinedTerms;
			SourceElementList definitions = provision.Definitions;
			MainElementList capitalizedTerms = provision.CapitalizedTerms;

            // An index of -1 for an empty list keeps both loops from running.
            int capsIndex = -1;
            if (!capitalizedTerms.IsEmpty)
                capsIndex = 0;

            if (!definitions.IsEmpty)
            {
                while (capsIndex >= 0 &&
                    capsIndex < capitalizedTerms.Count)
                {
                    // Make each CAPS element that is not in any definition
                    // become a pivot (ordinary) defined term.
                    MainElement currentElement =
                        capitalizedTerms.MoveToNext(ref capsIndex);

                    if (!definitions.ContainsElementWithin(currentElement)
                        && !definitions.ContainsWithinElement(currentElement)
                        && !definedTerms.ContainsElement(currentElement)
                        &&
                        !IsNonDTCapitalized(currentElement)
                        &&
                        !IsLanguageJargon(currentElement)
                        )
                    {
                        DefinedTerm currentDefinedTerm =
                        new DefinedTerm(provision, currentElement,
                        false, false);
                        definedTerms.AddTail(currentDefinedTerm);
                    }
                }
            }
            else
            {
			// This loop checks only capsIndex >= 0, so it ends only when MoveToNext leaves the
			// index negative, whereas the other branch also stops at Count.
			while (capsIndex >= 0)
			{
				MainElement currentElement =
					capitalizedTerms.MoveToNext(ref capsIndex);

				if (!definedTerms.ContainsElement(currentElement)
                    && !IsNonDTCapitalized(currentElement)
                    && !IsLanguageJargon(currentElement))
				{
					DefinedTerm currentDefinedTerm =
						new DefinedTerm(provision, currentElement,
						false, false);
					definedTerms.AddTail(currentDefinedTerm);
				}
			}
            }

			// Terms are added by AddTail and by Insert(0), so sorting restores location order for
			// later consumers.
			definedTerms.SortByLocation();

			if (Logger.IsStageLogged(LogStage.DefinedTermExtraction))
			{
				foreach (DefinedTerm dt in definedTerms)
				{
					Logger.LogStageFormat(LogStage.DefinedTermExtraction,
						"DT: {0}",
						dt.GetElementText());
				}
			}
		}

		/// <summary>
		/// Makes the defined term that opens a definition section. Returns at once if the first
		/// defined term already starts the provision. Otherwise it handles the first quoted term
		/// that starts the provision and returns without looking at capitalized terms; only when no
		/// such quoted term exists is the first capitalized term that starts the provision tried. A
		/// found term is inserted at the head of the list.
		/// </summary>
		public void MakeDefinitionSectionDTLReferences(Provision provision)
		{
			MainElementList capitalizedTerms = provision.CapitalizedTerms;
			MainElementList quotedTerms = provision.QuotedTerms;
			DefinedTermList definedTerms = provision.DefinedTerms;

			if (0 < definedTerms.Count)
			{
				// If that section begins with a DTL, don't bother looping over
				// the terms.
				if (definedTerms.Head.IsFirstProvisionWord())
				{
					return; // Get out of here

				}
			}

			foreach (MainElement currentTerm in quotedTerms)
			{
				if (currentTerm.IsFirstProvisionWord())
				{
					// The word right after the term must begin with ':', '.' or '-' for the quoted
					// term to be considered at all.
					string punct = currentTerm.GetWordAt(1, LocPointType.locPointEnd);
					if (punct.Length > 0)
					{
						if (punct[0] == ':' || punct[0] == '.' || punct[0] == '-')
						{
                            SectionReference currentSectionReference =
								CheckDTLReference(currentTerm, provision);
							// The term must also have at most m_maximumDTLWords + 2 words, and a
							// hit ends the method.
							if (currentSectionReference != null
                                && currentTerm.GetWordCount()
                                <= m_maximumDTLWords + 2)
							{
								DefinedTerm currentDefinedTerm =
									new DefinedTerm(provision, currentTerm,
									true, currentSectionReference, true);
								provision.ReduceWordsOfLocationLeftRight(
									currentDefinedTerm.Location);
                                provision.ReduceWordsOfLocationLeft(currentDefinedTerm.Location);
                                definedTerms.Insert(0, currentDefinedTerm);
								return;
							}
							else if (currentSectionReference == null)
							{
								// Without a refers-to reference, a ':' or '-' after the term lets
								// a section reference directly next to it, at word distance 1,
								// stand in.
								if (punct[0] == ':' || punct[0] == '-')
								{
									// Get DefExceptSection's first DTL in the sentence
									Point interveningEndPoint =
										currentTerm.Location.End;
									currentSectionReference = (SectionReference)
										provision.SectionReferences.
                                        FindElementFrom(interveningEndPoint);
									if (currentSectionReference != null
                                        && currentTerm.GetWordCount()
                                        <= m_maximumDTLWords + 2
                                        &&  currentTerm.GetWordDistance(currentSectionReference) == 1)
									{
										DefinedTerm currentDefinedTerm =
											new DefinedTerm(provision, currentTerm,
											true, currentSectionReference, true);
										provision.ReduceWordsOfLocationLeftRight(
											currentDefinedTerm.Location);
                                        provision.ReduceWordsOfLocationLeft(currentDefinedTerm.Location);
                                        definedTerms.Insert(0, currentDefinedTerm);
									}
								}
							}
						}
					}
					return;
				}
			}
			foreach (MainElement currentTerm in capitalizedTerms)
			{
				Location currentTermLocation = currentTerm.Location;
				if (currentTerm.IsFirstProvisionWord())
				{
					string punct = currentTerm.GetWordAt(1, LocPointType.locPointEnd);
					// Any punctuation character after a capitalized term is enough to try
					// CheckDTLReference.
					if (punct.Length > 0 && Char.IsPunctuation(punct[0]))
					{
                        SectionReference currentSectionReference =
							CheckDTLReference(currentTerm, provision);
						if (currentSectionReference != null)
						{
							DefinedTerm currentDefinedTerm =
								new DefinedTerm(provision, currentTerm,
								true, currentSectionReference, true);
							definedTerms.Insert(0, currentDefinedTerm);
							return; // Sufficient
						}
						else if (currentSectionReference == null)
						{
							if (punct[0] == ':' || punct[0] == '-')
							{
								// Get DefExceptSection's first DTL in the sentence
								Point interveningEndPoint =
									currentTerm.Location.End;
								currentSectionReference =
									(SectionReference)provision.SectionReferences.FindElementFrom(
                                    interveningEndPoint);
								Jargon jargon = provision.JargonList.
                                    FindJargonTypeFrom(JargonTypes.MEANS,
									interveningEndPoint);
								// Distances are measured from the term's end by subtracting its
								// word count. Example: a 2-word term with the section reference 4
								// words away gives 4 - 2 = 2, which passes; a MEANS jargon must
								// follow and be at most 1 word past the term.
								if (jargon != null && currentSectionReference != null &&
									currentTerm.GetWordCount() <= m_maximumDTLWords &&
									currentTerm.GetWordDistance(currentSectionReference) - currentTerm.GetWordCount() <= 2 &&
									currentTerm.GetWordDistance(jargon) - currentTerm.GetWordCount() <= 1)
								{
									DefinedTerm currentDefinedTerm =
										new DefinedTerm(provision, currentTerm,
										true, currentSectionReference, true);
									definedTerms.Insert(0, currentDefinedTerm);
								}
							}
						}
					}
					// Only the first capitalized term that starts the provision is examined.
					break;
				}
			}
		}

		/// <summary>
		/// Returns the section reference that makes element a DTL reference, or null. A REFERS_TO
		/// jargon is searched from the element's end within m_distanceJargonToStartOfSentence, and
		/// then from the start of the next sentence. The section reference after that jargon must
		/// lie in the jargon's sentence within m_distanceJargonToSecRef words, and any capitalized
		/// term between the element and the jargon must start at a PARENTHETICAL jargon.
		/// </summary>
		public SectionReference CheckDTLReference(
			MainElement element, Provision provision)
		{
			JargonList jargonList = provision.JargonList;
			CrossReferenceList sectionReferences =
				provision.SectionReferences;
			MainElementList capitalizedTerms =
				provision.CapitalizedTerms;

			Location elementLocation = element.Location;
			Point elementStartPoint = elementLocation.Start;
			int elementStartWord = elementStartPoint.OffsetWord;
			int elementStartSent = elementStartPoint.OffsetSentence;

            // find refers to jargon in same sentence
            Jargon subsequentJargon =
				jargonList.FindJargonTypeFrom(JargonTypes.REFERS_TO,
				elementLocation.End, m_distanceJargonToStartOfSentence);

			if (subsequentJargon == null)
			{
				// find refers to jargon in next sentence
				Point nextSentStart = new Point(true,
                    elementStartPoint.OffsetParagraph, elementStartSent + 1, -1);
				subsequentJargon =
					jargonList.FindJargonTypeFrom(
                    JargonTypes.REFERS_TO, nextSentStart,
					m_distanceJargonToStartOfSentence);
			}
			if (subsequentJargon == null)
				return null;

			Point subsequentJargonEndPoint = subsequentJargon.Location.End;
			SectionReference sectionRefFollowsJargon =
				(SectionReference)sectionReferences.FindElementFrom(
                subsequentJargonEndPoint);
			if (sectionRefFollowsJargon == null)
				return null;
			Point sectionRefStart = sectionRefFollowsJargon.StartPoint;
			int sectionRefFollowsJargonEndPoint =
				subsequentJargonEndPoint.OffsetSentence;

			// Compares the sentence of the section reference's start with the sentence of the
			// jargon's end.
			if (sectionRefStart.OffsetSentence !=
				sectionRefFollowsJargonEndPoint ||
				subsequentJargon.GetWordDistance(sectionRefStart) >
				m_distanceJargonToSecRef)
			{
				return null;
			}

			Location interveningLocation = new Location(elementLocation.End,
				subsequentJargon.Location.Start);

			int capsTermIndex; // Not used.
			MainElement capsTerm =
				capitalizedTerms.FindWithinLocation(interveningLocation,
				out capsTermIndex);

			// A capitalized term between the element and the jargon rejects the reference unless a
			// parenthetical jargon starts where that term starts.
			if (capsTerm != null &&
				!jargonList.ContainsJargonTypeAt(JargonTypes.PARENTHETICAL,
                capsTerm.Location.Start))
			{
				return null;
			}

			return sectionRefFollowsJargon;
		}

		/// <summary>
		/// Called only from the constructor.
		/// </summary>
		private void Initialize()
		{
			// Initialize the class members from the values in the
			// Configuration class's singleton.
			Configuration config = Configuration.Instance;

			m_distanceToNextDTL =
				config.DefinitionIdentification_DistanceToNextDTL;
			m_distanceToIndCollJargon =
				config.DefinitionIdentification_DistanceToIndCollJargon;
			m_maximumDTLWords =
				config.DefinitionIdentification_MaximumDTLWords;
			m_distanceJargonToSecRef =
				config.DefinitionIdentification_DistanceJargonToSecRef;
			m_distanceDTLRefToJargon =
				config.DefinitionIdentification_DistanceDTLRefToJargon;
			m_distanceJargonToStartOfSentence =
				config.DefinitionIdentification_DistanceJargonToStartOfSentence;

			// for Textual Reference elements
			m_TextualReferenceDistance = config.CTIdentification_TextualReferenceDistance;
			m_bSubstRefChain = config.CTIdentification_TextualReferenceChain;
		}

        // These removals are based only on capitalization,
        // i.e. will remove "Sec." and "Commission" because they are capitalized,
        // but will not remove "This" or "The" because they are not capitalized
        private bool IsNonDTCapitalized(MainElement CappedElem)
        {
            // True when the element starts with a stop word or lies within one of its provision's
            // dates.
            if (CappedElem.IsStopWordAtStart())
                return true;

            if (CappedElem.Provision.Dates.ContainsElementWithin(CappedElem))
                return true;

            return false;
        }

        /// <summary>
        /// Only single-word elements are looked up in the PROPER_NOUN jargon dictionary; elements
        /// of any other word count return false.
        /// </summary>
        private bool IsLanguageJargon     // Ex: "Internet"
            (MainElement CapsElem)
        {
            if (CapsElem.GetWordCount() == 1)
            {
                string CapsElemText = CapsElem.ToString();
                return (Jargons.Instance.FindJargon(JargonTypes.PROPER_NOUN, CapsElemText));
            }

            return false;
        }
    }
}
