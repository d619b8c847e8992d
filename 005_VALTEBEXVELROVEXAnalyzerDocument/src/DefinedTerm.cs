/*
 * Models one occurrence of a capitalised or quoted term in a provision and tries to link it to the
 * definition it comes from, splitting the occurrence when only part of it matches a definition.
 * FindSourceDirect handles terms that carry a section reference: it searches the definitions under
 * the referenced element, and it can go on to other sub-instruments and instruments.
 * FindSourceIndirect handles other terms with an ordered set of matchers: reuse of an already
 * linked term, exact text, stemmed singular/plural, a chain of two definitions, and partial
 * matches. Most of the partial matchers call SplitWordCodes, which narrows this term and adds the
 * leftover words as new DefinedTerm objects to a caller's list and to the provision's
 * DefinedTerms. connectedList collects every term that has been linked, and later terms reuse
 * those links. ExcuseUnmatchedDT and its helpers decide whether a term with no definition should
 * still be reported.
 */
using System;
using System.Collections.Generic;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using System.Linq;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <summary>
	/// Cross reference class for terms in a provision.
	/// </summary>
	public class DefinedTerm : CrossReference
	{
		/// <summary>
		/// Parameterless form used by SplitWordCodes for new fragments; it leaves the provision and
		/// location unset, and SplitWordCodes then sets them itself through SetLocation and
		/// SetProvisionChain.
		/// </summary>
		public DefinedTerm()
		{
			m_bIsPivot = false;
			m_bHasSingleDefReference = false;
            m_sectionRef = null;
            m_bIsCapped = CapsType.Regular;
            m_bIsQuotedTerm = false;
            InitConfigurableVars();
		}
		/// <summary>
		/// Plain occurrence: not a pivot, no section reference, not quoted.
		/// </summary>
		public DefinedTerm(Provision provision, MainElement element)
			: this(provision, element, false, null, false)
		{
		}
		/// <summary>
		/// The location type is set to DEFINED_TERM after CopyFrom, so the copied element's
		/// location is relabelled as a defined term. The caps type becomes Legend when the
		/// provision's legends contain the element's location.
		/// </summary>
		public DefinedTerm(Provision provision, MainElement mainElement, bool bIsPivot, SectionReference sectionRef, bool bIsQuotedTerm)
		{
			CopyFrom(mainElement);
            m_bIsQuotedTerm = bIsQuotedTerm;
            capsType = (provision.Legends.ContainsLocationWithin(mainElement.Location) ? CapsType.Legend : CapsType.Regular);
            m_Provision = provision;
			m_Location.Type = LocationType.DEFINED_TERM;
			m_bIsPivot = bIsPivot;
			m_bHasSingleDefReference = false;
			m_sectionRef = sectionRef;
            InitConfigurableVars();
		}
		/// <summary>
		/// Variant that records a single-definition-reference flag; it never has a section
		/// reference and is never quoted, so FindSourceDirect must not be called on it.
		/// </summary>
		public DefinedTerm(Provision provision, MainElement mainElement, bool bIsPivot, bool bHasSDR)
		{
			CopyFrom(mainElement);
            m_bIsQuotedTerm = false;
            capsType = (provision.Legends.ContainsLocationWithin(mainElement.Location) ? CapsType.Legend : CapsType.Regular);
            m_Provision = provision;
			m_Location.Type = LocationType.DEFINED_TERM;
			m_bIsPivot = bIsPivot;
			m_bHasSingleDefReference = bHasSDR;
			m_sectionRef = null;
            InitConfigurableVars();
		}
		public bool IsPivot
		{
			get { return m_bIsPivot; }
			set { m_bIsPivot = value; }
		}
		public bool HasSingleDefReference
		{
			get { return m_bHasSingleDefReference; }
			set { m_bHasSingleDefReference = value; }
		}
		public SectionReference SectionReference
		{
			get { return m_sectionRef; }
			set { m_sectionRef = value; }
		}
        public CapsType capsType
		{
			get { return m_bIsCapped; }
			set { m_bIsCapped = value; }
		}
		public bool IsQuotedTerm
		{
			get { return m_bIsQuotedTerm; }
			set { m_bIsQuotedTerm = value; }
		}
		/// <summary>
		/// This and the following reference properties delegate to the attached section reference
		/// and fall back to false or null when there is none.
		/// </summary>
		public override bool IsExternalReference
		{
			get
			{
				if (m_sectionRef != null)
					return m_sectionRef.IsExternalReference;

				return false;
			}
		}
		public override bool IsLawReference
		{
			get
			{
				if (m_sectionRef != null)
					return m_sectionRef.IsLawReference;

				return false;
			}
		}
		/// <summary>
		/// True whenever any section reference is attached, whatever its kind (law, external or
		/// internal).
		/// </summary>
		public override bool IsDTLReference
		{
			get
			{
				return m_sectionRef != null;
			}
		}
		public override CrossReference ScopeReference
		{
			get
			{
				if (m_sectionRef != null)
					return m_sectionRef;

				return null;
			}
		}
		public override CrossLawReference LawReference
		{
			get
			{
				if (m_sectionRef != null)
					return m_sectionRef.LawReference;

				return null;
			}
		}
		public override CrossDocumentReference DocumentReference
		{
			get
			{
				if (m_sectionRef != null)
					return m_sectionRef.DocumentReference;

				return null;
			}
		}

		/// <summary>
		/// Both conditions must hold: the analyzer runs in TRGRTEST mode, and the
		/// misstated-location flag was set in configuration when this object was built. The flag
		/// gates the extra searches in FindSourceDirect and the WRONG_SECTION_REF error.
		/// </summary>
		public bool FlagDefinedTermError { get { return (Configuration.Configuration.Instance.Mode == AnalyzerMode.TRGRTEST) && m_bFlagDefTermLocationMisstated; } }
		
		// Source follows this reference
		public void FindSourceDirect(ref DefinedTermList definedTermList, ref DefinedTermList connectedList)
		{
			// m_sectionRef is dereferenced here before any check, so this method needs a section
			// reference. The null test below only covers a reference whose Source is null.
			StorageSourceElement storageSourceElement = (StorageSourceElement)m_sectionRef.Source;
			bool foundRoot = false;

			if (storageSourceElement != null)
			{
				SourceElementList sourceList = new SourceElementList();
				// Gathers every DEFINITION element under the referenced element, down to
				// subprovision level.
				storageSourceElement.AddToList(sourceList, SourceElementType.SUBPROVISION, LocationType.DEFINITION);

				// When an alien term points at a whole instrument, definitions from each following
				// sibling element are searched too.
				if ((storageSourceElement.SourceElementType == SourceElementType.INSTRUMENT) && IsAlien)
				{
					for (StorageSourceElement sourceSubtree = storageSourceElement.Next; sourceSubtree != null; sourceSubtree = sourceSubtree.Next)
						sourceSubtree.AddToList(sourceList, SourceElementType.SUBPROVISION, LocationType.DEFINITION);
				}

				UIntArray wordArray;
				// These stemmed codes are compared with every candidate below, both here and in
				// the alien and plural passes.
				GetStemmedWordCodes(out wordArray);

                // First pass, exact stemmed text. This loop does not break, so every exact match
                // in the list attaches and adds the term again.
                foreach (Definition sourceDef in sourceList)
				{
					if (sourceDef.MatchesStemmedText(wordArray))
					{
						AttachToSource(sourceDef);
						connectedList.AddTail(this);
						foundRoot = true;
					}

					// Alien-aware comparison is only a fallback while no exact match has been
					// found.
					if (!foundRoot && IsAlien && sourceDef.HasSameStemmedTextWithAlien(wordArray) )
					{
						AttachToSource(sourceDef);
						connectedList.AddTail(this);
						foundRoot = true;
					}
				}

				WordEncoder encoder = Jargons.Instance.WordEncoder;

                // Second pass, only when singular/plural equating is configured. It compares
                // stemmed values through the encoder and skips a definition whose own location
                // contains this term, so a term cannot link to the definition it sits in. It stops
                // at the first hit.
                foreach (Definition sourceDef in sourceList)
				{
					if (!foundRoot && EquateSingleToPlural())
					{
						UIntArray sourceWordArray;
						sourceDef.GetSourceStemmedCodes(out sourceWordArray);

						if (wordArray.HasSameStemmedValues(sourceWordArray, encoder) && !this.Location.ContainedIn(sourceDef.Location))
						{
							AttachToSource(sourceDef);
							connectedList.AddTail(this);
							foundRoot = true;
							break;
						}
					}
				}
				// Quoted terms are never split. Other terms may be cut down by BreakApartDefRef to
				// a trailing definition.
				if (!foundRoot && m_bIsQuotedTerm == false)
				{
					foundRoot = BreakApartDefRef(definedTermList, ref connectedList, sourceList);
				}
			}

			// In flagging mode, an unresolved internal reference is retried against the
			// sub-instrument of an embedded contract provision, then against the other
			// instruments. Law and external references are skipped.
			if (!foundRoot && FlagDefinedTermError)
			{
				if (m_sectionRef == null ||
				((!m_sectionRef.IsLawReference) && (!m_sectionRef.IsExternalReference)))
				{
					foundRoot = FindSourceInThisSubInstrument(storageSourceElement, definedTermList, ref connectedList);

					if (!foundRoot)
					{
						foundRoot = FindSourceInOtherInstr(definedTermList, ref connectedList);
					}
				}
			}

			// Last resort for an alien term that points at an instrument: find a defined term
			// there that is itself an external reference with the same text, and promote it into a
			// Definition in its own provision, unless that provision already has one at the same
			// location.
			if (!foundRoot && storageSourceElement != null &&
				storageSourceElement.SourceElementType == SourceElementType.INSTRUMENT &&
				IsAlien)
			{
				SourceElementList sourceList = new SourceElementList();
				storageSourceElement.AddToList(sourceList, SourceElementType.SUBPROVISION, LocationType.DEFINED_TERM);

				for (StorageSourceElement sourceSubtree = storageSourceElement.Next; sourceSubtree != null; sourceSubtree = sourceSubtree.Next)
					sourceSubtree.AddToList(sourceList, SourceElementType.SUBPROVISION, LocationType.DEFINED_TERM);

				UIntArray wordArray;
				GetStemmedWordCodes(out wordArray);

                // Every element is cast to DefinedTerm because the list above was built with
                // LocationType.DEFINED_TERM.
                foreach (DefinedTerm sourceDef in sourceList)
				{
					if (sourceDef.IsExternalReference &&
						sourceDef.Provision != null)
					{
						if (sourceDef.MatchesStemmedText(wordArray))
						{
							Definition newDef = new Definition(sourceDef.Provision, sourceDef, null, null);
							SourceElementList defList = sourceDef.Provision.Definitions;
							if (!defList.ContainsLocation(newDef.Location))
								defList.Add(newDef);
							connectedList.AddTail(this);
							foundRoot = true;
							break;
						}
						else
                        if (IsAlien && sourceDef.HasSameStemmedTextWithAlien(wordArray) )
						{
							Definition newDef = new Definition(sourceDef.Provision, sourceDef, null, null);
							SourceElementList defList = sourceDef.Provision.Definitions;
							if (!defList.ContainsLocation(newDef.Location))
								defList.Add(newDef);
							AttachToSource(newDef);
							connectedList.AddTail(this);
							foundRoot = true;
							break;
						}
					}
				}
			}

			// An unresolved internal reference is removed from definedTermList, so later passes no
			// longer treat it as pending. In flagging mode the error is raised first.
			if (!foundRoot &&
				!IsExternalReference &&
				!IsLawReference)
			{
				if (FlagDefinedTermError)
					DocumentRoot.Document.MakeError(ErrorType.WRONG_SECTION_REF, this);


				if (definedTermList.Contains(this))
					definedTermList.Remove(this);
			}
		}

		/// <summary>
		/// Walks the document's instruments through GetChild(0) and Next. The term's own instrument
		/// is included only when it is not marked ShortDTDTLMatch and is not a contract. Returns
		/// true at the first sub-instrument that yields a source, and false when this term has no
		/// provision.
		/// </summary>
		public bool FindSourceInOtherInstr(DefinedTermList dtList,
			ref DefinedTermList connectedList)
		{
			if (m_Provision == null)
				return false;

			Instrument inst = (Instrument)m_Provision.GetAncestor(SourceElementType.INSTRUMENT);

			// Find all instruments
			Instrument otherInst;
			for (otherInst = (Instrument)DocumentRoot.Document.GetChild(0); otherInst != null; otherInst = (Instrument)otherInst.Next)
			{
				if ((otherInst != inst) ||
					((!otherInst.ShortDTDTLMatch) && (otherInst.InstrumentType != InstrumentType.CONTRACT)))
				{
					// Find all subinstruments in each instrument
					for (SubInstrument subInstrument = (SubInstrument)otherInst.GetChild(0); subInstrument != null; subInstrument = (SubInstrument)subInstrument.Next)
					{
						if (FindSourceInSubInstrument(subInstrument, dtList, ref connectedList))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Works only when the referenced section is an embedded Provision inside a contract. The
		/// search then covers the sub-instrument that encloses this term's provision, not the one
		/// that encloses the section. A null or non-Provision section gives false.
		/// </summary>
		public bool FindSourceInThisSubInstrument(StorageSourceElement section,
			DefinedTermList dtList,
			ref DefinedTermList connectedList)
		{
			Provision provision = section as Provision;
			if ((provision != null) && provision.IsEmbedded &&
				provision.IsInInstrumentOfType(InstrumentType.CONTRACT))
			{
				SubInstrument subInstrument = (SubInstrument)m_Provision.GetAncestor(SourceElementType.SUBINSTRUMENT);

				if (subInstrument != null)
				{
					return FindSourceInSubInstrument(subInstrument, dtList, ref connectedList);
				}
			}

			return false;
		}

		// Find all subinstruments in each instrument
		public bool FindSourceInSubInstrument(SubInstrument subInstrument,
			DefinedTermList dtList,
			ref DefinedTermList connectedList)
		{
            // For each provision, the section reference tries to resolve against it
            // (CallFixupOne); null means the reference does not fit there. This needs m_sectionRef
            // to be non-null.
            foreach (Provision provision in subInstrument.ProvisionList)
			{
				// Does the provision contain a section that can fix this?
				StorageSourceElement sourceSection = m_sectionRef.CallFixupOne(provision);
				if (sourceSection != null)
				{
					SourceElementList sourceList = new SourceElementList();
					sourceSection.AddToList(sourceList, SourceElementType.SUBPROVISION, LocationType.DEFINITION);

					UIntArray wordArray;
					GetStemmedWordCodes(out wordArray);

                    // Same two-stage test as FindSourceDirect, exact stemmed text first and then
                    // singular/plural equality, but it returns at the first success.
                    foreach (Definition sourceDef in sourceList)
					{
						if (sourceDef.MatchesStemmedText(wordArray))
						{
							AttachToSource(sourceDef);
							connectedList.AddTail(this);
							return true;
						}
					}

					WordEncoder encoder = Jargons.Instance.WordEncoder;

                    foreach (Definition sourceDef in sourceList)
					{
						if (EquateSingleToPlural())
						{
							UIntArray sourceWordArray;
							sourceDef.GetSourceStemmedCodes(out sourceWordArray);

							if (wordArray.HasSameStemmedValues(sourceWordArray, encoder)
								&& !this.Location.ContainedIn(sourceDef.Location)
								)
							{
								AttachToSource(sourceDef);
								connectedList.AddTail(this);
								return true;
							}
						}
					}
				}
			}

			return false;
		}

        /// <summary>
        /// Each matcher returns true when it has either linked this term or judged it already
        /// handled, and the method stops there. extraDefinedTerms receives any fragments split off,
        /// and connectedList receives linked terms and is consulted by the first and third steps.
        /// </summary>
        public virtual void FindSourceIndirect(SourceElementList sourceList,
                                                SourceElementList sourcePluralsList,
                                                DefinedTermList extraDefinedTerms,
                                            DefinedTermList connectedList)
		{
			// A later pass
			DefinedTermList refList = extraDefinedTerms;
			bool bIsPlural = false;
			UIntArray wordCodeArray;

			// Create the original word list
			GetStemmedWordCodes(out wordCodeArray);
			WordUIntArray thisWordArray = null; 


			int nThisWordCount = GetWordCount();
			// Cheapest step: reuse the source of an already linked term with the same word count
			// and stemmed text.
			if (FindMatchedDTInstance(nThisWordCount, wordCodeArray, connectedList))
				return;

			if (MatchToDTLExactly(nThisWordCount, sourceList, ref connectedList))
				return;

			// The order here is key to selecting the right instance
			bIsPlural = IsPotentialPlural(wordCodeArray);
			// A term that looks plural first tries the stemmed comparison against terms already
			// linked.
			if (bIsPlural && MatchToDTStemming(nThisWordCount, wordCodeArray, ref connectedList))
				return;

			// A plural-looking term is compared with the full list, a singular one with the
			// plural-looking definitions; for example "Lender" is compared with definitions such
			// as "Lenders", and "Lenders" with all of them.
			SourceElementList firstList = bIsPlural ? sourceList : sourcePluralsList;

			if (MatchToDTLStemming(nThisWordCount, wordCodeArray, firstList, ref connectedList))
				return;

			// Alien and pivot terms stop before every step that can split them.
			if (IsAlien || IsPivot)
				return;


			if (MatchTwoDTLsChain(nThisWordCount, wordCodeArray, sourceList, connectedList, refList))
				return;

			// Built only here because it is needed only by the partial matchers that follow.
			thisWordArray = new WordUIntArray(wordCodeArray, Jargons.Instance.WordEncoder);

			if (MatchDTLPartial(nThisWordCount, wordCodeArray, thisWordArray, sourceList, connectedList, refList))
				return;

			if (MatchPartialToDTL(nThisWordCount, wordCodeArray, sourceList, connectedList, refList))
				return;

			firstList = bIsPlural ? sourceList : sourcePluralsList;
			MatchPartialToDTLStemming(nThisWordCount, wordCodeArray, thisWordArray, firstList, connectedList, refList);
		}
		/// <summary>
		/// Tries every other instrument of the document in turn and stops at the first one that
		/// gives this term a Source.
		/// </summary>
		public void FindSourceIndirectInOtherInst(DefinedTermList refList)
		{
			Instrument instOfDT = (Instrument)Provision.GetAncestor(SourceElementType.INSTRUMENT);
			for (Instrument inst = (Instrument)DocumentRoot.Document.GetChild(0);
				inst != null;
				inst = (Instrument)inst.Next)
			{
				if (instOfDT != inst)
				{
					// This list starts empty for each instrument and is discarded afterwards. As a
					// result FindMatchedDTInstance and MatchToDTStemming never find anything on
					// this path.
					DefinedTermList tempDefinedTerms = new DefinedTermList();
					DefinitionList instDefinitions = new DefinitionList();
					// The definitions are sorted by word count before matching; MatchToDTLExactly
					// and the partial matchers depend on that ordering.
					inst.AddToList(instDefinitions, SourceElementType.SUBPROVISION, LocationType.DEFINITION);
					instDefinitions.SortByWordCount();
					SourceElementList instDefinitionsPlural = new SourceElementList();
					SourceElementList instDefinitionsDup = new SourceElementList();

					foreach (SourceElement instDef in instDefinitions)
					{
						SourceElementList duplicates = instDef.DuplicatesList;

						// skip ahead to the first copy
						if (!duplicates.IsEmpty && duplicates.IndexOf(instDef) != 0)
						{
							instDefinitionsDup.Add(instDef);
						}
						else // is the first instance
						{
							if (instDef.IsPotentialPlural())
							{
								instDefinitionsPlural.Add(instDef);
							}
						}
					}

					instDefinitions.Remove(instDefinitionsDup);

					// The call to FindSourceIndirect determines this defterm's Source.
					FindSourceIndirect(instDefinitions, instDefinitionsPlural, refList, tempDefinedTerms);

					if (Source != null)
						break;
					// We stop after finding a Source in one Instrument.
				}
			}
		}

		/// <summary>
		/// If this term lies inside the matched term's source location, it is inside the definition
		/// text itself; true is returned without attaching, so the process stops with the term
		/// unlinked.
		/// </summary>
		public bool FindMatchedDTInstance(int thisWordCount,
			UIntArray wordCodeArray,
			DefinedTermList connectedList)
		{
            foreach (DefinedTerm tempDef in connectedList)
			{
				if ((thisWordCount == tempDef.GetDefTermWordCount()) &&
					tempDef.MatchesStemmedText(wordCodeArray) &&
					tempDef.Source != null)
				{
					if (this.Location.ContainedIn(tempDef.Source.Location))
						return true;

					AttachToSource(tempDef.Source);
					connectedList.AddTail(this);

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Uses original, unstemmed codes, so case and word forms must agree exactly. An empty list
		/// gives false at once.
		/// </summary>
		public bool MatchToDTLExactly(int thisWordCount,
			SourceElementList sourceList,
			ref DefinedTermList connectedList)
		{
			if (sourceList.IsEmpty)
				return false;

			UIntArray originalArray = new UIntArray();

			GetOriginalWordCodes(ref originalArray);

            foreach (SourceElement sourceElement in sourceList)
			{
				int nWords = sourceElement.GetSourceWordCount();
				// Sources with more words than this term are skipped. The method gives up at the
				// first shorter source, so an equal-length source listed after a shorter one is
				// never tried; this fits a list ordered from most words to fewest.
				if (nWords <= thisWordCount)
				{
					if (nWords < thisWordCount)
						return false;

					if (sourceElement.MatchesOriginalText(originalArray))
					{
						AttachToSource(sourceElement);
						connectedList.AddTail(this);
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// The indexed loop reads connectedList while it may grow, but the method returns straight
		/// after the only AddTail. With singular/plural equating off, nothing can match.
		/// </summary>
		public bool MatchToDTStemming(int thisWordCount,
			UIntArray wordCodeArray,
			ref DefinedTermList connectedList)
		{
			WordEncoder encoder = Jargons.Instance.WordEncoder;

			for (int j = 0; j < connectedList.Count; ++j)
			{
				DefinedTerm tempDef = connectedList[j];

				if (EquateSingleToPlural() && (thisWordCount == tempDef.GetDefTermWordCount()))
				{
					UIntArray defWordCodes;
					tempDef.GetTermStemmedCodes(out defWordCodes);

					if (wordCodeArray.HasSameStemmedValues(defWordCodes, encoder))
					{
						if (tempDef.Source != null)
						{
							if (this.Location.ContainedIn(tempDef.Source.Location))
								return true;

							AttachToSource(tempDef.Source);
							connectedList.AddTail(this);

							// Terms linked only through singular/plural stemming are recorded in
							// Instrument.m_additionalDTSourcesForNonCapTerms.
							Instrument.m_additionalDTSourcesForNonCapTerms.Add(this);
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Same as MatchToDTStemming, but against definitions. Word counts must be equal, so
		/// one-word "Lender" can meet one-word "Lenders" but not "Lender Group".
		/// </summary>
		public bool MatchToDTLStemming(int thisWordCount,
			UIntArray wordCodeArray,
			SourceElementList sourceList,
			ref DefinedTermList connectedList)
		{
			WordEncoder encoder = Jargons.Instance.WordEncoder;

            foreach (SourceElement sourceElement in sourceList)
			{
				int nFirstSourceWordCount = sourceElement.GetSourceWordCount();

				if (EquateSingleToPlural() && (thisWordCount == nFirstSourceWordCount))
				{
					UIntArray firstSourceWordArray;
					sourceElement.GetSourceStemmedCodes(out firstSourceWordArray);

					if (wordCodeArray.HasSameStemmedValues(firstSourceWordArray, encoder))
					{
						if (this.Location.ContainedIn(sourceElement.Location))
							return true;

						AttachToSource(sourceElement);
						connectedList.AddTail(this);

						Instrument.m_additionalDTSourcesForNonCapTerms.Add(this);
						return true;
					}
				}
			}
			return false;
		}
	
		/// <summary>
		/// Handles a term made of two definitions back to back. Example: "Borrower Collateral" with
		/// definitions "Borrower" and "Collateral": "Borrower" is found at index 0, the prefix
		/// keeps "Borrower", and the remainder "Collateral" matches a definition. A new term is
		/// created for "Collateral", and this term shrinks to "Borrower" and links to it.
		/// </summary>
		public bool MatchTwoDTLsChain(int thisWordCount,
			UIntArray wordCodes,
			SourceElementList sourceList,
			DefinedTermList connectedList,
			DefinedTermList refList)
		{
            foreach (SourceElement sourceElement in sourceList)
			{
				int nWords = sourceElement.GetSourceWordCount();
				if (thisWordCount > nWords)
				{
					UIntArray sourceWordCodes;
					sourceElement.GetSourceStemmedCodes(out sourceWordCodes);
					int firstBreak = wordCodes.ContainsText(sourceWordCodes, 0);

					if (firstBreak != -1)
					{
						// Number of words left once the definition's words are taken out; a 3-word
						// term against a 1-word definition gives 2.
						int nMiddleBreak = GetWordCount() - nWords;
						MainElement mainElementPrefix = new MainElement(this);
						MainElement mainElement2 = new MainElement(this);

						//split def term
						if (firstBreak == 0)
						{
							m_Provision.ReduceWordsOfLocationRight(mainElementPrefix.Location, nMiddleBreak);

							if (!sourceElement.TextMatches(mainElementPrefix))
								continue;

							m_Provision.ReduceWordsOfLocationLeft(mainElement2.Location, nWords);
						}
						else
						{
							m_Provision.ReduceWordsOfLocationLeft(mainElementPrefix.Location, nMiddleBreak);

							if (!sourceElement.TextMatches(mainElementPrefix))
								continue;

							m_Provision.ReduceWordsOfLocationRight(mainElement2.Location, nWords);
						}

						foreach (Element oldElement in sourceList)
						{
							if (((SourceElement)oldElement).TextMatches(mainElement2))
							{
								// The split-off part is added to refList and the provision's
								// DefinedTerms but not linked here; a later pass has to resolve
								// it.
								DefinedTerm extraSourceDef = new DefinedTerm(Provision, mainElement2);
								extraSourceDef.SetAttribute(DocumentRoot.Document);
								refList.AddTail(extraSourceDef);
								Provision.DefinedTerms.AddTail(extraSourceDef);

								SetLocation(mainElementPrefix.Location);
								AttachToSource(sourceElement);
								connectedList.AddTail(this);
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Links this term to a definition found whole inside it, after splitting off the
		/// surrounding words. The first loop only checks that some definition is at least one word
		/// shorter; otherwise nothing can be split.
		/// </summary>
		public bool MatchPartialToDTL(int thisWordCount,
			UIntArray wordCodeArray,
			SourceElementList sourceList,
			DefinedTermList connectedList,
			DefinedTermList refList)
		{
			// If there is no definition smaller than the def term, then return
			bool isFound = false;
            foreach (SourceElement sourceElement in sourceList)
			{
				if (thisWordCount >= sourceElement.GetSourceWordCount() + 1)
				{
					isFound = true;
					break;
				}
			}

			if (!isFound)
				return false;

            foreach (SourceElement sourceElement in sourceList)
			{
				if (thisWordCount >= sourceElement.GetSourceWordCount())
				{
					int firstMatch = -1;
					UIntArray sourceDefArray;
					sourceElement.GetSourceStemmedCodes(out sourceDefArray);
					int sourceMatchSize = sourceDefArray.GetSize();

					Provision provision = this.Provision;
					bool bHasPartys = false;
					// If a section-number text contains this definition's text,
					// case-insensitively, and this term's codes form a subset of that section
					// number's codes, the whole method gives up. When several section numbers
					// contain the text, only the last one decides.
					if (provision.SectionNumbers.Count > 0)
					{
						SectionNumberTextList sectionNumberTextList = provision.SectionNumbers;

						for (int i = 0; i < sectionNumberTextList.Count; i++)
						{
							SectionNumberText sectionNumberText = sectionNumberTextList[i];
							if (sectionNumberText.GetElementText().ToLower().Contains(sourceElement.ToString().ToLower()))
							{
								UIntArray sectionNumberWordarray;
								sectionNumberText.GetStemmedWordCodes(out sectionNumberWordarray);
								bHasPartys = wordCodeArray.isSubset(sectionNumberWordarray);
							}
						}
					}
					if (bHasPartys)
						return false;

					// Tries each occurrence of the definition in turn and takes the first that can
					// stand alone as a separate word group.
					do
					{
						firstMatch = wordCodeArray.ContainsText(sourceDefArray, firstMatch + 1);

						if (firstMatch != -1 &&
							!this.Location.ContainedIn(sourceElement.Location) && CanStandAlone(firstMatch,
							sourceMatchSize, wordCodeArray))
						{
							SplitWordCodes(firstMatch, sourceMatchSize, refList);

							// SplitWordCodes has just narrowed this term to the matched words. If
							// those now lie inside the definition itself, the term counts as
							// handled and is not linked.
							if (this.Location.ContainedIn(sourceElement.Location))
								return true;

							AttachToSource(sourceElement);
							connectedList.AddTail(this);
							return true;
						}
					}
					while (firstMatch != -1);
				}
			}
			return false;
		}

		/// <summary>
		/// Stemmed form of MatchPartialToDTL. It compares stemmed word counts through
		/// WordUIntArray, so singular and plural forms can match inside a longer term.
		/// </summary>
		public bool MatchPartialToDTLStemming(int thisWordCount,
			UIntArray wordCodeArray, 
			WordUIntArray thisWordArray,
			SourceElementList sourceList,
			DefinedTermList connectedList,
			DefinedTermList refList)
		{
            foreach (SourceElement sourceElement in sourceList)
			{
				if (thisWordCount >= sourceElement.GetSourceWordCount() && EquateSingleToPlural())
				{
					int firstMatch = -1;
					UIntArray sourceDefArray;
					sourceElement.GetSourceStemmedCodes(out sourceDefArray);
					WordUIntArray sourceWordArray = new WordUIntArray(sourceDefArray, Jargons.Instance.WordEncoder);
					int sourceMatchSize = sourceWordArray.StemmedSize;


					// A term lying inside any qualifying definition ends the whole search as
					// handled, before any occurrence is tested.
					if (this.Location.ContainedIn(sourceElement.Location))
						return true;

					do
					{
						firstMatch = thisWordArray.ContainsStemmedTextOf(
							sourceWordArray,
							sourceMatchSize,
							firstMatch + 1);

						if (firstMatch != -1 &&
							!this.Location.ContainedIn(sourceElement.Location) && CanStandAlone(firstMatch,
							sourceMatchSize, wordCodeArray))
						{
							SplitWordCodes(firstMatch, sourceMatchSize, refList);
							AttachToSource(sourceElement);
							connectedList.AddTail(this);
							return true;
						}
					}
					while (firstMatch != -1);
				}
			}

			return false; 
		}

		// Splits up this def term if there's a stopper at the beginning or end
		public bool MatchDTLPartial(int thisWordCount,
			UIntArray wordCodeArray, 
			WordUIntArray thisWordArray,
			SourceElementList sourceList,
			DefinedTermList connectedList,
			DefinedTermList refList)
		{
			// Check for a prefix pivots
			int biggestSize = 0;
			SourceElement currentBest = null;
			int breakPosition = -1;
			int sourceDefSize = -1;
			bool thisIsBest = false;


			Provision provision = this.Provision;
			bool bHasPartys = false;

			foreach (SourceElement sourceElement in sourceList)
			{
				int defWordCount = sourceElement.GetSourceWordCount();
				UIntArray sourceDefArray;
				sourceElement.GetSourceStemmedCodes(out sourceDefArray);

				// The section-number check runs only when a new, longer candidate is considered,
				// and a hit abandons the whole method.
				if (thisWordCount >= defWordCount + 1)
				{
					if (defWordCount > biggestSize)
					{


						if (provision.SectionNumbers.Count > 0)
						{
							SectionNumberTextList sectionNumberTextList = provision.SectionNumbers;

							for (int i = 0; i < sectionNumberTextList.Count; i++)
							{
								SectionNumberText sectionNumberText = sectionNumberTextList[i];
								if (sectionNumberText.GetElementText().ToLower().Contains(sourceElement.ToString().ToLower()))
								{
									UIntArray sectionNumberWordarray;
									sectionNumberText.GetStemmedWordCodes(out sectionNumberWordarray);
									bHasPartys = wordCodeArray.isSubset(sectionNumberWordarray);
								}
							}
						}
						if (bHasPartys)
							return false;


						int firstMatch = -1;
						firstMatch = wordCodeArray.ContainsText(sourceDefArray, firstMatch + 1);

						if (firstMatch != -1 &&
							!this.Location.ContainedIn(sourceElement.Location))
						{
							sourceDefSize = sourceDefArray.GetSize();

							if (CanStandAlone(firstMatch, sourceDefSize, wordCodeArray))
							{
								currentBest = sourceElement;
								biggestSize = defWordCount;
								breakPosition = firstMatch;
								sourceDefSize = sourceDefArray.GetSize();
								thisIsBest = true;
							}
						}
						else
						{
							// The stemmed search runs only when the exact search failed and
							// singular/plural equating is on; thisIsBest = false records that the
							// winner matched by stems.
							if (-1 == firstMatch && EquateSingleToPlural())
							{
								WordUIntArray defWordArray = new WordUIntArray(sourceDefArray, Jargons.Instance.WordEncoder);
								sourceDefSize = defWordArray.StemmedSize;
								firstMatch = thisWordArray.ContainsStemmedTextOf(defWordArray, sourceDefSize, firstMatch + 1);

								if (firstMatch != -1 &&
									!this.Location.ContainedIn(sourceElement.Location))
								{
									sourceDefSize = defWordArray.StemmedSize;
									if (CanStandAlone(firstMatch, sourceDefSize, wordCodeArray))
									{
										currentBest = sourceElement;
										biggestSize = defWordCount;
										breakPosition = firstMatch;
										sourceDefSize = sourceDefArray.GetSize();
										thisIsBest = false;
									}
								}
							}
						}
					}
					else if (defWordCount == biggestSize)
					{
						int firstMatch = -1;

						sourceDefSize = sourceDefArray.GetSize();
						firstMatch = wordCodeArray.ContainsText(sourceDefArray, firstMatch + 1);

						if (firstMatch != -1 &&
							!this.Location.ContainedIn(sourceElement.Location))
						{
							sourceDefSize = sourceDefArray.GetSize();
							if (CanStandAlone(firstMatch, sourceDefSize, wordCodeArray))
							{
								currentBest = sourceElement;
								breakPosition = firstMatch;
								sourceDefSize = sourceDefArray.GetSize();
								thisIsBest = true;
							}
						}
					}
				}
			}

			if (breakPosition != -1 && sourceDefSize != -1)
			{
				int index;
				UIntArray sourceDefArray;
				// The length of the middle part depends on how the winner matched: the raw code
				// count for an exact match, the stemmed size for a stemmed one.
				if (thisIsBest)
				{
					currentBest.GetSourceStemmedCodes(out sourceDefArray);
					index = sourceDefArray.GetSize();
				}
				else
				{
					currentBest.GetSourceStemmedCodes(out sourceDefArray);
					WordUIntArray sourceWordArray = new WordUIntArray(sourceDefArray, Jargons.Instance.WordEncoder);
					index = sourceWordArray.StemmedSize;
				}

				SplitWordCodes(breakPosition, index, refList);

				if (this.Location.ContainedIn(currentBest.Location))
					return true;

				AttachToSource(currentBest);
				connectedList.AddTail(this);

				UIntArray wordArray;
				GetStemmedWordCodes(out wordArray);

				// The plural check uses the narrowed term, because SplitWordCodes has already
				// changed this term's location.
				if (EquateSingleToPlural() && IsPotentialPlural(wordArray))
					Instrument.m_additionalDTSourcesForNonCapTerms.Add(this);
				return true;
			}

			return false;
		}

		// True if the text matches the end of another term exactly
		public bool BreakApartDefRef(DefinedTermList dtList,
			ref DefinedTermList connectedList, // Will change this		
			SourceElementList sourceList)
		{
			UIntArray wordArray = new UIntArray();
			GetOriginalWordCodes(ref wordArray);

			int defTermEnd = this.Location.End.OffsetWord;
			int thisWordCount = GetWordCount();

			// At least one definition must be a word shorter than the term, or no tail split is
			// possible.
			if (!sourceList.Any(sourceDef => thisWordCount >= sourceDef.GetWordCount() + 1))
				return false;

            foreach (Definition sourceDef in sourceList)
			{
				int firstMatch = -1;
				UIntArray sourceDefArray = new UIntArray();
				sourceDef.GetOriginalWordCodes(ref sourceDefArray);
				int sourceMatchSize = sourceDefArray.GetSize();

				do
				{
					firstMatch = wordArray.ContainsText(sourceDefArray, firstMatch + 1);
					if (firstMatch != -1
						&& !this.Location.ContainedIn(sourceDef.Location))
					{
						// Check that the source is at the end of the term
						int matchEndPos = this.Location.Start.OffsetWord + firstMatch + sourceMatchSize;
						bool hasTerminator = HasStopsOnLeft(firstMatch, wordArray, true);
						if (hasTerminator && (matchEndPos == defTermEnd))
						{
							SplitWordCodes(firstMatch, sourceMatchSize, dtList);
							AttachToSource(sourceDef);
							connectedList.AddTail(this);
							return true;
						}
					}
				}
				while (firstMatch != -1);
			}

			return false;
		}

		/// <summary>
		/// True only for a stop word whose decoded text begins with an upper-case letter; index
		/// must be a valid position in the term's codes.
		/// </summary>
		public bool IsCappedStopWord(int index)
		{
			UIntArray wordArray = new UIntArray();
			GetOriginalWordCodes(ref wordArray);

			WordEncoder encoder = this.Provision.Encoder;

			string wordText = encoder.Decode((int)wordArray[index]);

			if (!encoder.IsStopWord((int)wordArray[index]))
				return false;

			return Char.IsUpper(wordText[0]);
		}

		// Fixes up defTermRefs with more than one defTerm ie "xxx, yyy and zzz"
		public bool SplitDTLRefs()
		{
			MainElementList splitElements = new MainElementList();
			JargonList jargonList = Provision.JargonList;

			SectionNumberTextList sectionNumElements = Provision.SectionNumbers;
			int lineOffset = Location.Start.OffsetWord;
			int sentsEnd = Location.End.OffsetSentence;

			MainElement mainElement = new MainElement(this);
			bool foundEndChar = false;
			UIntArray wordCodesArray = new UIntArray();
			mainElement.GetOriginalWordCodes(ref wordCodesArray);

			int wordCount = mainElement.GetWordCount();
			int i;


			for (i = 0; (i < wordCount) && (!foundEndChar); ++i)
			{
				uint lchar = wordCodesArray[i];
				string charString = Provision.Encoder.Decode((int)lchar);

				if (StringUtil.IsCharacter(charString, ';') ||
				StringUtil.IsCharacter(charString, ','))
				{
					foundEndChar = true;
				}
				else
				{
					Location testLocation = new Location(LocationType.CAPS, true);


					Provision.InitLocation(ref testLocation, sentsEnd, lineOffset + i, sentsEnd, lineOffset + i + 1);
					new MainElement(this).SetLocation(testLocation);

					if (sectionNumElements.ContainsLocationWithin(testLocation))
					{
						if (!(Provision).IsValidCappedNumber(testLocation))
							foundEndChar = true;
					}
				}
			}

			// With no stopper, the result is false whether or not a punctuation jargon is present
			// and split.
			if (!(foundEndChar))
			{
				int index = 0;

				Jargon jargon = jargonList.FindJargonTypeWithinLocation(Location, JargonTypes.EXCUSAL_OR_STANDARD_MID_NECESSARY_PUNC, out index);

				if (jargon != null)
				{
					jargon.GetOriginalWordCodes(ref wordCodesArray);
					wordCount = jargon.GetWordCount();

					ElementCapsType wordCaps = ElementCapsType.NoCaps;

					int pos;
					uint lchar;

					// look for any caps test
					for (pos = 0; pos < wordCount; ++pos)
					{
						lchar = wordCodesArray[pos];

						wordCaps = ElementAttributes.GetWordCaps(Provision.Encoder.Decode((int)lchar));
						if (wordCaps == ElementCapsType.AllCaps || wordCaps == ElementCapsType.InitialCaps)
							break;
					}

					// Breaks up capped terms next to lower case
					switch (wordCaps)
					{
						case ElementCapsType.AllCaps:
						case ElementCapsType.InitialCaps:
							break;


						default:
							{
								// Split the mid-word from defTerm.Location.Start
								int diff = jargon.Location.Start.OffsetWord - mainElement.Location.Start.OffsetWord;

								mainElement.SplitCodeArray(diff, 0, splitElements);
							}
							break;
					}
				}

				return false;
			}

			mainElement.SplitCodeArray(i, 0, splitElements);
			splitElements.SortByLocation();

			// A single piece means there was nothing after the stopper, so the location is left
			// unchanged.
			int maxPos = splitElements.IndexOf(splitElements.Tail);
			if (maxPos == 0)
				return false;

			MainElement newTerm = (MainElement)splitElements.ElementAt(maxPos);

			Location.Start = newTerm.Location.Start;
			Location.End = newTerm.Location.End;

			return true;
		}

		/// <summary>
		/// The segment runs from firstBreak for middleSize words inside this term. It stands alone
		/// if it is bounded on the left by a stop word or follows a sentence's first word, is
		/// bounded on the right by a stop word, and is not part of a geographic jargon or a
		/// substructure build.
		/// </summary>
		public bool CanStandAlone(int firstBreak, int middleSize, UIntArray thisWordArray)
		{
			if (!HasStopsOnLeft(firstBreak, thisWordArray, false) &&
				!IsAfterFirstWordInSent(firstBreak))
				return false;

			if (!HasStopsOnRight(firstBreak, middleSize, thisWordArray))
				return false;

			if (IsPartialToSpecialJarg(firstBreak, middleSize))
				return false;

			if (IsPartialToBuild(firstBreak, middleSize))
				return false;

			return true;
		}

		/// <summary>
		/// Applies only when exactly one word precedes the segment, and checks whether that word is
		/// the first word of its sentence or the first word after the subtitle. Offset -1 marks a
		/// term that starts its sentence.
		/// </summary>
		public bool IsAfterFirstWordInSent(int firstBreak)
		{
			if (1 != firstBreak)
				return false;

			int firstSent;
			int firstWord;

			Provision.GetFirstSubTitleWord(out firstSent, out firstWord);

			int locSent = this.Location.Start.OffsetSentence;
			int locWord = this.Location.Start.OffsetWord;

			// Checks if this starts in the first sent in Provision after Subtitle
			if (locSent == firstSent)
			{
				// Checks if "this" starts after the first word
				if (locWord + 1 == firstWord)
					return true;
			}
			else
			{
				// Check if word begins a sentence
				if (locWord == -1)
					return true;
			}

			return false;
		}

		/// <summary>
		/// The segment is partial when a jargon containing it is larger than the segment and has
		/// one of the four geographic types; a jargon that covers exactly the segment does not
		/// count.
		/// </summary>
		public bool IsPartialToSpecialJarg(int firstBreak, int middleSize)
		{
			Location loc = new Location(LocationType.NULL);

			Provision.InitLocation(ref loc,
				this.Location.Start.OffsetSentence,
				this.Location.Start.OffsetWord + firstBreak,
				this.Location.Start.OffsetSentence,
				this.Location.Start.OffsetWord + firstBreak + middleSize);

			int contains;
			Jargon jargon = Provision.JargonList.FindLocationWithin(loc, out contains);
			
			if (jargon == null || jargon.Location == loc)
				return false;

			if (jargon.HasType(JargonTypes.WORLD) ||
			    jargon.HasType(JargonTypes.US) ||
			    jargon.HasType(JargonTypes.HEMISPHERE_ROC) ||
			    jargon.HasType(JargonTypes.UNITED_STATES_ROC))
				return true;

			return false;
		}

		public bool IsPartialToBuild(int firstBreak, int middleSize)
		{
			Jargon startBuild = null;
			Location loc = new Location(LocationType.NULL);

			Provision.InitLocation(ref loc,
				this.Location.Start.OffsetSentence,
				this.Location.Start.OffsetWord + firstBreak,
				this.Location.Start.OffsetSentence,
				this.Location.Start.OffsetWord + firstBreak +
				middleSize);

			JargonList jargons = Provision.JargonList;
			Jargon tempJargon;
			JargonTypes ji;

			// Scans every jargon type from START_SUBSTRUCTURE to STOP_SUBSTRUCTURE, so it relies
			// on those enum values being contiguous. It keeps the nearest substructure jargon
			// after the segment within this term.
			for (ji = JargonTypes.START_SUBSTRUCTURE; ji <= JargonTypes.STOP_SUBSTRUCTURE; ++ji)
			{
				tempJargon = jargons.FindJargonTypeFromWithin(ji, loc.End, this.Location);

				if (startBuild == null || tempJargon != null && (tempJargon.Location < startBuild.Location))
					startBuild = tempJargon;
			}

			if (startBuild != null)
			{
				// Mode 2 ignores a comma that sits just before the build jargon.
				if (!HasStoppersBetween(loc, startBuild.Location, 2)) // Check if term or build term contains ","
				{
					return true;
				}
			}



			startBuild = null;

			// Same search on the other side: the nearest substructure jargon before the segment.
			// Mode 1 ignores a comma just after it.
			for (ji = JargonTypes.START_SUBSTRUCTURE; ji <= JargonTypes.STOP_SUBSTRUCTURE; ++ji)
			{
				tempJargon = jargons.FindJargonTypeBeforeWithin(ji, loc.Start, this.Location);

				if (startBuild == null || tempJargon != null && (tempJargon.Location > startBuild.Location))
					startBuild = tempJargon;
			}

			if (startBuild != null)
			{
				if (!HasStoppersBetween(startBuild.Location, loc, 1))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Looks for a mid-sentence punctuation jargon, a comma or a semicolon between the two
		/// locations, reading codes from the start location's sentence. nWhichIsJarg 0 counts any
		/// comma, 1 ignores a comma at the first gap position and 2 ignores one at the last. A
		/// semicolon always counts.
		/// </summary>
		public bool HasStoppersBetween(Location startLoc, Location endLoc, int nWhichIsJarg)
		{
			int contains;
			Location loc2 = new Location(LocationType.NULL);

			// Check for jargon
			Provision.InitLocation(ref loc2,
				startLoc.End.OffsetSentence,
				startLoc.End.OffsetWord,
				startLoc.End.OffsetSentence,
				endLoc.Start.OffsetWord);

			if (Provision.JargonList.FindJargonTypeWithinLocation(loc2, JargonTypes.EXCUSAL_OR_STANDARD_MID_NECESSARY_PUNC, out contains) != null)
				return true;

			// Check for ","
			WordEncoder encoder = Provision.Encoder;
			UIntArray thisSentenceArray = Provision.Sentences.ElementAt(startLoc.Start.OffsetSentence).OriginalWordCodes;
			string thisText;

			// Sentence code index equals word offset plus one. Example: startLoc ending at 5 and
			// endLoc starting at 8 give indexes 6 to 8, which are offsets 5 to 7, the three words
			// between.
			int lower = startLoc.End.OffsetWord + 1;
			int upper = endLoc.Start.OffsetWord;

			for (int k = lower; k <= upper; ++k)
			{
				thisText = encoder.Decode((int)thisSentenceArray[k]);

				if (StringUtil.IsCharacter(thisText, ','))
				{
					if (nWhichIsJarg == 0)
						return true;

					if (nWhichIsJarg == 1 && k != lower)
						return true;

					if (nWhichIsJarg == 2 && k != upper)
						return true;
				}
				else if (StringUtil.IsCharacter(thisText, ';'))
				{
					return true;
				}
			}

			return false;
		}
	
		// Split up this element at the indexes given
		public void SplitWordCodes(int firstBreak, int middleSize, DefinedTermList refList)
		{
			// Split up this DT
			Document doc = (Document)DocumentRoot.Document;
			WordEncoder pEncoder = m_Provision.Encoder;

			int locSent = Location.Start.OffsetSentence;
			int locWord = Location.Start.OffsetWord;
			int locWordEnd = Location.End.OffsetWord;

			// Split off start of word code array
			if (firstBreak != 0)
			{
				DefinedTerm newSplit = new DefinedTerm();
				Location newLoc = new Location(LocationType.DEFINED_TERM);

				m_Provision.InitLocation(ref newLoc, locSent, locWord, locSent, locWord + firstBreak);

				newSplit.SetLocation(newLoc);
				newSplit.SetProvisionChain(m_Provision);
				newSplit.capsType = this.capsType;

				UIntArray newSplitsWordArray = new UIntArray();
				newSplit.GetOriginalWordCodes(ref newSplitsWordArray);

				int pos = firstBreak;
				Location wordLoc = new Location(LocationType.NULL, true);

				// Walks left from the cut. Stop words, commas, semicolons, mid characters other
				// than "&", begin characters, excusal jargon, non-capped characters outside
				// section numbers and invalid section numbers are all skipped. Example: "Agent
				// and" with firstBreak 2 skips "and", stops at "Agent", then trims one word.
				while (--pos >= 0)
				{
					m_Provision.InitLocation(ref wordLoc, locSent, locWord + pos, locSent, locWord + pos + 1);

					string text;
					text = pEncoder.Decode((int)newSplitsWordArray[pos]);


					if (!pEncoder.IsStopWord((int)newSplitsWordArray[pos]))
					{
						if (!StringUtil.IsCharacter(text, ','))
						{
							// Check for a terminating character
							if (!StringUtil.IsCharacter(text, ';'))
							{
								if (pEncoder.IsSpecialMidChar((int)newSplitsWordArray[pos])
									&& !StringUtil.IsCharacter(text, '&'))
								{
									continue;
								}

								if (!pEncoder.IsSpecialBeginChar((int)newSplitsWordArray[pos]))
								{
									if (!m_Provision.JargonList.ContainsJargonTypeWithoutLocation(wordLoc, JargonTypes.EXCUSAL))
									{
										if (!m_Provision.SectionNumbers.ContainsLocationWithin(wordLoc))
										{
											if (pEncoder.IsDoubAlNonCap((int)newSplitsWordArray[pos]))
											{
												// pass through if it is a specific character
												continue;
											}
										}

										if (!m_Provision.SectionNumbers.ContainsLocationWithin(wordLoc) || m_Provision.IsValidCappedNumber(wordLoc))
										{
											break;
										}
									}
								}
							}
						}
					}
				}

				// After the walk, pos is the count of words kept. If the walk found no word to
				// keep, pos is 0 and the whole fragment is asked to shrink away.
				++pos;
				if (pos >= 0 && m_Provision.ReduceWordsOfLocationRight(newSplit.Location, firstBreak - pos))
				{
					refList.AddTail(newSplit);
					newSplit.SetAttribute(doc);
					m_Provision.DefinedTerms.AddTail(newSplit);
				}
			}

			// With middleSize 0, as BreakUp uses, this term's own location is not changed here;
			// only the fragments are created.
			if (middleSize > 0)
			{
				Location loc = new Location(LocationType.DEFINED_TERM);

				m_Provision.InitLocation(ref loc, locSent, locWord + firstBreak, locSent, locWord + firstBreak + middleSize);

				SetLocation(loc);
				SetProvisionChain(m_Provision);
				SetAttribute(doc);
			}

			// Split off end of word code array
			if (locWord + firstBreak + middleSize != locWordEnd)
			{
				DefinedTerm newSplit = new DefinedTerm();
				Location newLoc = new Location(LocationType.DEFINED_TERM);

				m_Provision.InitLocation(ref newLoc, locSent, locWord + firstBreak + middleSize, locSent, locWordEnd);

				newSplit.SetLocation(newLoc);
				newSplit.SetProvisionChain(m_Provision);
				newSplit.capsType = this.capsType;

				UIntArray newSplitsWordArray = new UIntArray();
				newSplit.GetOriginalWordCodes(ref newSplitsWordArray);

				int upperLimit = newSplitsWordArray.GetUpperBound();

				// Search the front portion of the split for a break to remove
				int pos = -1;
				Location wordLoc = new Location(LocationType.NULL, true);
				string text;

				// Walks right from the cut with the same skips plus periods and end characters;
				// pos then counts the leading words to drop. Example: "; Lender" skips ";", stops
				// at "Lender", and drops one word.
				while (++pos <= upperLimit)
				{
					int lineOffset = newSplit.Location.Start.OffsetWord;

					// Make up a loc for this element
					m_Provision.InitLocation(ref wordLoc, locSent, lineOffset + pos, locSent, lineOffset + pos + 1);
					text = pEncoder.Decode((int)newSplitsWordArray[pos]);

					if (!pEncoder.IsStopWord((int)newSplitsWordArray[pos]))
					{
						if (!StringUtil.IsCharacter(text, ','))
						{
							// Check for a terminating character
							if (!StringUtil.IsCharacter(text, ';'))
							{
								if (!StringUtil.IsCharacter(text, '.'))
								{
									if (pEncoder.IsSpecialMidChar((int)newSplitsWordArray[pos])
									&& !StringUtil.IsCharacter(text, '&'))
									{
										continue;
									}

									if (!pEncoder.IsSpecialEndChar((int)newSplitsWordArray[pos]))
									{
										if (!m_Provision.JargonList.ContainsJargonTypeWithoutLocation(wordLoc, JargonTypes.EXCUSAL))
										{
											if (!m_Provision.SectionNumbers.ContainsLocationWithin(wordLoc))
											{
												if (pEncoder.IsDoubAlNonCap((int)newSplitsWordArray[pos]))
												{
													// Pass through if it is a specific character
													continue;
												}
											}

											if (!m_Provision.SectionNumbers.ContainsLocationWithin(wordLoc) || m_Provision.IsValidCappedNumber(wordLoc))
											{
												break;
											}
										}
									}
								}
							}
						}
					}
				}

				if ((pos <= newSplitsWordArray.GetSize()) && m_Provision.ReduceWordsOfLocationLeft(newSplit.Location, pos))
				{
					refList.AddTail(newSplit);
					newSplit.SetAttribute(doc);
					m_Provision.DefinedTerms.AddTail(newSplit);
				}
			}
		}
		
		/// <summary>
		/// True when a definition in the provision covers this location, or when the provision's
		/// DefinedTerms reports a term within it.
		/// </summary>
		public bool IsDefinitelyNotDT()
		{
			if (Provision.Definitions.ContainsLocationWithin(this.Location))
				return true;

			if (Provision.DefinedTerms.ContainedWithinLocation(this.Location))
				return true;

			return false;
		}

		/// <summary>
		/// Returns true to excuse an unmatched term and false to report it. The checks run in order
		/// and the first decisive one wins, so a term in a content control at exactly this location
		/// is always reported, before any other excuse is tried.
		/// </summary>
		public bool ExcuseUnmatchedDT(DefinitionList sourceList)  
		{
			UIntArray wordCodes;
			GetStemmedWordCodes(out wordCodes);

			if (Provision.CCList.Count > 0 && Provision.CCList.Any(contentControl => contentControl.Location.Equals(Location)))
				return false;

			if (Provision.IsHeaderSubTitle) // Subtitle is in the header
				return true;

			// Check if it's part of the subtitle
			MainElement subTitle = Provision.SubTitle;
			if (subTitle != null && this.Location.ContainedIn(subTitle.Location))
				return true;

			// Long terms are usually from stupid sentences
			// They are a few definitions that are really long
			// Make sure to leave out punctuation from the count
			int nWordsToIgnore = 0;
			try
			{
				// Punctuation codes are not counted; 8 codes with 2 punctuation marks give 6
				// words, which is short enough to go on to the next checks.
				if (wordCodes.Any(x => Provision.Encoder.IsPunctuation((int)x)))
				{
					nWordsToIgnore = wordCodes.Count(x => Provision.Encoder.IsPunctuation((int)x));
				}
				if ((wordCodes.GetSize() - nWordsToIgnore) >= 7)
					return true;
			}
			catch (Exception)
			{			
				throw;
			}

			// The definition is a legend
			if (capsType == CapsType.Legend)
				return true;

			// The definition is lower case
			if (Attributes.Caps == VALTEBEX.VELROVEX.Analyzer.Document.ElementCapsType.NoCaps)
				return true;

			// Contains legislative jargon
			if (ContainsSpecialJargon())
				return true;

			// NOTICE provisions contain lots of initial caps
			if (Provision.ProvisionType == ProvisionType.NOTICE)
				return true;

			// Signature blocks
			if (Provision.ProvisionType == ProvisionType.SIGNATURE)
				return true;

			// Check if we have another kind of error like a "hysterical parenthesis"
			if (Provision.LonelyElements.Any(element => element.Location.Type == LocationType.INCOMPLETION &&
												   this.Location.ContainedIn(element.Location)))
				return true;

			// Check for quoteds with capitalized words
			int ignored;
			MainElement quoteTerm = Provision.QuotedTerms.FindLocationWithin(this.Location, out ignored);

			if (quoteTerm != null && quoteTerm.IsQuotedAlsoCappedTerm())
				return true;

			if (Provision.ProductNames.ContainsLocationWithin(this.Location))
				return true;

			// Check if this matches a citation
			if (Provision.IsQuotationCitationOrSectionRef(this))
				return true;

			// Check and see if this term matches another term exactly
			if (Provision.MatchesTitleText(this))
				return true;

			// Check and see if this term is a built-in term
			if (Provision.BuiltTerms.ContainsLocationWithin(this.Location))
				return true;

			// Check if this term has initial caps because of a citation or title
			if (Provision.CaseReferences.ContainsLocationWithin(this.Location))
				return true;

            // Check if this contains an address
            if (Provision.IsAddress())
                return true;

			// If the defterm is in a caption, then return true
			if (Provision.ProvisionType == ProvisionType.CAPTION)
				return true;

			// If the defterm is part of a subject/re line, then return true
			if (Provision.IsReLine)
				return true;

			// If the defterm is in a header of SUB_DOCUMENT, then return true
			if (Provision.ProvisionType == ProvisionType.HEADER || Provision.ProvisionType == ProvisionType.SUB_DOCUMENT)
				return true;

			if (Provision.IsTitleInstance(this))
				return true;

			// Option to not flag DT's that are matches to other DT's
			if (IsPartOfMatchedDT())
				return true;

		    if (Provision.IsTableProvision && (Provision.Attributes.Justification == ElementJustification.Right)
			    && Provision.ContainsJargon(JargonTypes.EXCUSAL)
			    && Provision.JargonList.ContainsJargonTypeAt(JargonTypes.EXCUSAL, Provision.Location.Start))
		        return true;

			Jargon labelJargon = Provision.GetFirstLabelJargon();
            if (labelJargon != null && labelJargon.HasType(JargonTypes.INITIALISM) && Provision.GetContentBearingWordCount()<=12)
                return true;
			

			JargonList jargons = Provision.JargonList;

			if (jargons != null && jargons.Count > 0)
			{
				int unlistedIndex = 0;
				// Within a NEVER_DEFINED_TERM_USE jargon the term is excused unless
				// isValidUndefinedTerm accepts it, that is, when its text starts with a letter
				// that is not upper case.
				if (jargons.FindJargonTypeWithinLocation(Location, JargonTypes.NEVER_DEFINED_TERM_USE, out unlistedIndex) != null)
				{
                    if (!isValidUndefinedTerm(this)) 
					    return true;
				}
			}

			int parenTermIndex;
			MainElement parenthTerm = Provision.ParentheticalTerms.FindLocationWithin(this.Location, out parenTermIndex);
			// A term wrapped exactly in parentheses, with one word on each side, is excused when a
			// section reference ends one word before the parenthetical.
			if ((parenthTerm != null) && (parenthTerm.Location.Start.OffsetWord == (this.Location.Start.OffsetWord - 1)) && (parenthTerm.Location.End.OffsetWord == (this.Location.End.OffsetWord + 1)))
			{
				SectionReference matchingSectionRef = (SectionReference)Provision.SectionReferences.FindElementBefore(this.Location.Start);
				if ((matchingSectionRef != null) &&
					(matchingSectionRef.GetWordDistance(parenthTerm) == 1))
				{
					return true;
				}
			}

			if (Provision.NewLawReferences.ContainsElementWithin(this))
				return true;

			// see if we've got any other unmatched jargon
			bool atSentenceStart = false;
			bool errorFound = false;

			// Sets atSentenceStart and errorFound, which the final decision uses.
			ExcuseWordByWord(sourceList, ref atSentenceStart, ref errorFound);

			if (errorFound)
				return false;

			JargonList jargonList = Provision.JargonList;

			// A lone word not at a sentence start, not preceded by MONEY jargon, exactly marked
			// UNLISTED_DEFINED_TERM and not an initialism is reported; anything reaching the end
			// otherwise is excused.
			if ((1 == GetWordCount()) &&
				(!atSentenceStart) &&
				(jargonList.FindJargonTypeBefore(JargonTypes.MONEY, Location.Start, 1) == null) &&
				jargonList.ContainsJargonTypeWithExactLocation(Location, JargonTypes.UNLISTED_DEFINED_TERM) &&
				(!jargonList.ContainsJargonTypeWithExactLocation(Location, JargonTypes.INITIALISM)) &&
				(!errorFound))
				return false;

			return true;
		}

		/// <summary>
		/// False only when the first character is a letter that is not upper case; an empty text
		/// counts as valid.
		/// </summary>
		private bool isValidUndefinedTerm( MainElement element )
		{
			char[] ch = element.ToString().ToCharArray();
			if( ch.Length > 0 && char.IsLetter(ch[0]) && !char.IsUpper(ch[0]) )
				return false;
			return true;
		}

		/// <summary>
		/// Uses the jargon that contains the location, if any, and checks it for any excusal type.
		/// </summary>
		public bool IsExcusedJargon(Location wordLoc)
		{
			int ignored;
			Jargon foundJargon = Provision.JargonList.FindLocationWithin(wordLoc, out ignored);

			if (foundJargon == null)
				return false;

			return foundJargon.HasAnyOfTypes(JargonType.ExcusalJargon);
		}

		/// <summary>
		/// Shifts the location one word left and excuses the word when that earlier word lies in a
		/// NAME_PARTICLE jargon; for offsets 4 to 5 the test covers 3 to 4. A negative start offset
		/// is never tested.
		/// </summary>
		public bool IsExcusedName(Location wordLoc)
		{
			bool foundName = false;

			Location testLoc = new Location(LocationType.UNKNOWN_ELEMENT, true);
			JargonList jargonList = Provision.JargonList;

			int index = wordLoc.Start.OffsetWord;
			int sent = wordLoc.Start.OffsetSentence;
			int endIndex = wordLoc.End.OffsetWord;

			if (index >= 0)
			{
				Provision.InitLocation(ref testLoc, sent, index - 1, sent, endIndex - 1);

				int contains;
				Jargon prevJargon = jargonList.FindLocationWithin(testLoc, out contains);

				if (prevJargon != null && prevJargon.HasType(JargonTypes.NAME_PARTICLE))
					foundName = true;
			}

			return foundName;
		}

		/// <summary>
		/// Needs both a salutation abbreviation just before the word and a party attribute with the
		/// same text. The first such attribute must belong to a provision in this term's own
		/// instrument.
		/// </summary>
		public bool IsExcusedUnDefinedTerm(Location wordLoc)
		{
			bool foundName = false;
			bool foundInAllInstr = false;
			Location testLoc = new Location(LocationType.UNKNOWN_ELEMENT, true);
			JargonList jargonList = Provision.JargonList;

			int index = wordLoc.Start.OffsetWord;
			int sent = wordLoc.Start.OffsetSentence;
			int endIndex = wordLoc.End.OffsetWord;

			if (index >= 0)
			{
				Provision.InitLocation(ref testLoc, sent, index - 1, sent, endIndex - 1);

				if (jargonList.ContainsJargonTypeAt(JargonTypes.OTHER_SALUTATION_ABBREV, testLoc.Start))
					foundName = true;
			}

			if (foundName && this != null)
			{
				Element DT = this;
				Instrument inst = (Instrument)Provision.GetAncestor(SourceElementType.INSTRUMENT);
				ElementList pInstrAttrs = inst.PartyInstrumentAttributesInCurrentInstr;
				if ((pInstrAttrs != null) && pInstrAttrs.Any(inAttr => inAttr.CompareText(DT))) 
				{
					int index2 = pInstrAttrs.FindIndex(elem => elem.CompareText(DT));
					foundInAllInstr = (Instrument)pInstrAttrs[index2].Provision.GetAncestor(SourceElementType.INSTRUMENT) == inst;
				}
			}
			return (foundName && foundInAllInstr);
		}

		public bool IsInDefText()
		{
			MainElementList defTextList = new MainElementList();
			Provision.GiveDefinitionTextList(ref defTextList);

			return defTextList.ContainsLocationWithin(this.Location);
		}

		/// <summary>
		/// Tests each jargon type from WORLD to UNITED_STATES_ROC, so every enum value between them
		/// is treated as special too.
		/// </summary>
		public bool ContainsSpecialJargon()
		{
			int ignored;
			JargonList jargonList = Provision.JargonList;

			for (JargonTypes ji = JargonTypes.WORLD; ji <= JargonTypes.UNITED_STATES_ROC; ++ji)
			{
				if (jargonList.FindJargonTypeWithinLocation(this.Location, ji, out ignored) != null)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Returns false after a split at a break. It returns true for title text, after cutting
		/// out surrounded geographic jargon, and when nothing splits. Example: "Agent or Lender"
		/// splits at "or", which yields fragments "Agent" and "Lender".
		/// </summary>
		public bool BreakUp(DefinedTermList defTermList)       
		{
			JargonList jargonList = Provision.JargonList;

			if (Provision.IsTitleInstance(this) || Provision.MatchesTitleText(this))
				return true;

			int contains;
			Jargon jargon = jargonList.FirstOrDefault(element => element.Location.ContainedIn(this.Location)) as Jargon;

			if (jargon != null)
			{
				// A geographic jargon not surrounded by stops only ends the type loop for that
				// jargon; the next jargon inside the term is still examined.
				foreach (Jargon extra in jargonList)
				{
					// Jargon outside this term is skipped.
					if (!extra.Location.ContainedIn(this.Location))
						continue;

					for (JargonTypes ji = JargonTypes.WORLD; ji <= JargonTypes.UNITED_STATES_ROC; ++ji)
					{
						if (extra.HasType(ji))
						{
							if (!extra.IsSurroundedByStops())
								break;

							int splitIndex = extra.Location.Start.OffsetWord - this.Location.Start.OffsetWord;
							int length = extra.Location.End.OffsetWord - extra.Location.Start.OffsetWord;
							SplitWordCodes(splitIndex, length, defTermList);
							return true;
						}
					}
				}
			}

			Jargon firstJargon = null;

			// With a substructure jargon inside the term, only a mid-sentence punctuation jargon
			// can split it, and without one the method returns true with no word-by-word scan.
			if (jargon != null)
			{
				for (JargonTypes ji = JargonTypes.START_SUBSTRUCTURE;
					ji <= JargonTypes.STOP_SUBSTRUCTURE && firstJargon == null;
					++ji)
				{
					firstJargon = jargonList.FindJargonTypeWithinLocation(this.Location, ji, out contains);
				}
			}

			// Check for sentence enders
			if (firstJargon != null)
			{
				Jargon sentEndJargon = jargonList.FindJargonTypeWithinLocation(this.Location, JargonTypes.EXCUSAL_OR_STANDARD_MID_NECESSARY_PUNC, out contains);

				if (sentEndJargon != null)
				{
					int splitIndex = sentEndJargon.Location.Start.OffsetWord - this.Location.Start.OffsetWord;
					SplitWordCodes(splitIndex, sentEndJargon.GetWordCount(), defTermList);
					return false;
				}
			}
			else
			{
				UIntArray wordArray = new UIntArray();

				GetOriginalWordCodes(ref wordArray);

				WordEncoder encoder = this.Provision.Encoder;

				// Single word stop words
				for (int i = 0; i < wordArray.GetSize(); ++i)
				{
					int lineOffset = this.Location.Start.OffsetWord + i;
					int lineEnd = lineOffset + 1;
					int sent = this.Location.Start.OffsetSentence;
					Location wordLocation = new Location(LocationType.UNKNOWN_ELEMENT, true);

					this.Provision.InitLocation(ref wordLocation, sent, lineOffset, sent, lineEnd);

					int code = (int)wordArray[i];
					string word = encoder.Decode(code);

					// The first word that is a break splits the term before it, with an empty
					// middle. A break is a stop word other than "of" and not followed by a hyphen,
					// a comma or semicolon, a mid character other than "&", an end character
					// before the last word, a begin character after the first, a non-capped
					// character outside section numbers, excusal jargon, or an invalid section
					// number.
					if (encoder.IsStopWord(code) &&
						(word != "of") &&
						!IsHyphenNext(i) ||
						(code == JargonConstants.CommaCode ||
						code == JargonConstants.SemicolonCode ||
						(encoder.IsSpecialMidChar(code) && StringUtil.IsNotCharacter(word, '&')) ||
						(encoder.IsSpecialEndChar(code) && (i != wordArray.GetUpperBound())) ||
						(encoder.IsSpecialBeginChar(code) && (i != 0)) ||
						(!m_Provision.SectionNumbers.ContainsLocationWithin(wordLocation) && encoder.IsDoubAlNonCap(code)) ||
						(jargonList.ContainsJargonTypeWithoutLocation(wordLocation, JargonTypes.EXCUSAL)) ||
						(this.Provision.SectionNumbers.ContainsLocationWithin(wordLocation) && !this.Provision.IsValidCappedNumber(wordLocation)))
						)
					{
						SplitWordCodes(i, 0, defTermList);
						return false;
					}
				}
			}

			return true;
		}

		// Checks whether def term *or* the first word of a def term begins a sentence
		public void ExcludeSentenceStart
		(
			DefinedTermList defTermList
		)
		{
			// Stemmed codes, so that after the first word is dropped the rest can be compared with
			// other terms' stemmed text.
			UIntArray defTermCodeArray;
			GetStemmedWordCodes(out defTermCodeArray);

			int lineOffset = this.Location.Start.OffsetWord;
			int sent = this.Location.Start.OffsetSentence;

			WordEncoder encoder = this.Provision.Encoder;

			bool atSentenceStart = false;

			Sentence thisSentence = Provision.Sentences.ElementAt(sent);
			if (thisSentence != null && thisSentence.BreakSentenceForCE)
				return;

			// Offset -1 means the term starts its sentence.
			if (lineOffset == -1)
			{
				atSentenceStart = true;
			}
			else
			{
				int firstSent;
				int firstWord;

				this.Provision.GetFirstSubTitleWord(out firstSent, out firstWord);

				if ((sent == firstSent) && (lineOffset + 1 == firstWord))
				{
					atSentenceStart = true;
				}
				else // Determine if a whole def term begins a sentence
				{
					// Since code index equals offset plus one, GetAt(lineOffset) reads the token
					// just before the term; a sentence end other than "]" there makes the term a
					// sentence start.
					UIntArray originalArray = thisSentence.OriginalWordCodes;
					uint thisCode = originalArray.GetAt(lineOffset);

					if ((encoder.IsSentEnd((int)thisCode) && encoder.Decode((int)thisCode) != "]"))
					{
						atSentenceStart = true;
					}
				}
			}

			if (atSentenceStart)
			{
				// Example: "The Lender" at a sentence start drops "The"; if another listed term
				// matches "Lender", this term's location shrinks by one word.
				if (defTermCodeArray.GetSize() > 0)
					defTermCodeArray.RemoveAt(0);

                foreach (Element pDefRef in defTermList)
				{
					if (((DefinedTerm)pDefRef).MatchesStemmedText(defTermCodeArray))
					{
						Provision.ReduceWordsOfLocation(Location, 1);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Compares lower-cased texts and is true when one equals the other plus "s" or "es", as
		/// with "lender" and "lenders". After a match in the second branch the term's text stays
		/// shortened for the rest of the loop.
		/// </summary>
		public bool AlmostMatchesDTL(DefinitionList sourceList)
		{
			string sDTElement = GetElementText().ToLower();
			foreach (Element element in sourceList)
			{
                string sDTLElement = ((Definition)element).GetElementText().ToLower();
				if (sDTLElement.StartsWith(sDTElement, StringComparison.Ordinal))
				{
					sDTLElement = sDTLElement.Substring(sDTElement.Length);
					if( sDTLElement == "es" || sDTLElement == "s" )
						return true;
				}
				else if (sDTElement.StartsWith(sDTLElement, StringComparison.Ordinal))
				{
					sDTElement = sDTElement.Substring(sDTLElement.Length);
					if( sDTElement == "es" || sDTElement == "s" )
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Looks for a quote right after or right before this term, then for the nearest linked
		/// defined term in the same sentence within one word of that quote. The term is excused
		/// when its text nearly matches the first or last words of that linked term.
		/// </summary>
		public bool IsPartOfMatchedDT()
		{
			JargonList jargonList = Provision.JargonList;
			DefinedTermList defTermList = Provision.DefinedTerms;

			// Check after the def term
			Jargon endElement = jargonList.FindJargonTypeFrom(
				JargonTypes.QUOTE,
				this.Location.End,
				1);

			int thisWords = GetWordCount();

			if (endElement != null)
			{
				Point point = new Point(endElement.Location.End);

				DefinedTerm closestDT = (DefinedTerm)defTermList.FindElementOfTypeBeforeInSameSent(LocationType.DEFINED_TERM, point);

				if ((closestDT != null)
                    && (closestDT.Source != null)
					&& (endElement.GetWordDistance(closestDT) <= 1)
					&& (thisWords <= closestDT.GetWordCount()))
				{
					MainElement tempch = new MainElement(closestDT);
					int start = tempch.Location.Start.OffsetWord;

					// Keeps the first thisWords words of the closer term; "Lender Group" against
					// "Lender" keeps only "Lender".
					tempch.Location.End.OffsetWord = start + thisWords;

					if (AlmostMatchesElement(tempch))
						return true;
				}
			}

			// Check before the def term
			endElement = jargonList.FindJargonTypeBefore(
				JargonTypes.QUOTE,
				this.Location.Start,
				1);

			if (endElement != null)
			{
				Point point = new Point(endElement.Location.Start);

				DefinedTerm closestDT = (DefinedTerm)defTermList.FindElementOfTypeBeforeInSameSent(LocationType.DEFINED_TERM, point);

                if (closestDT != null 
                    && closestDT.Source != null
					&& (closestDT.GetWordDistance(endElement) <= 1)
					&& (thisWords <= closestDT.GetWordCount()))
				{
					MainElement tempch = new MainElement(closestDT);
					int end = tempch.Location.End.OffsetWord;

					// Keeps the last thisWords words of the closer term.
					tempch.Location.Start.OffsetWord = end - thisWords;

					if (AlmostMatchesElement(tempch))
						return true;
				}
			}

			return false;
		}

		// Finds other DT's that this def term is part of
		public bool IsPartOfLongerDT(SourceElementList sourceList, UIntArray sentCodeArray, int sentence)
		{
			int thisWords = GetWordCount();

            foreach (Element sourceDef in sourceList)
			{
				if (sourceDef.Location.Type == LocationType.DEFINITION &&
					sourceDef.GetWordCount() > thisWords)
				{
					UIntArray sourceArray;
                    ((SourceElement)sourceDef).GetSourceStemmedCodes(out sourceArray);

					int firstMatch = 0;
					int offset = 0;

					while (firstMatch != -1)
					{
						// Check this sent for that code array
						firstMatch = sentCodeArray.ContainsText(sourceArray, offset);

						if (firstMatch != -1)
						{
							// Check if def term is part of that code array
							Location sourceLoc = new Location(LocationType.UNKNOWN_ELEMENT);

							// A match at index 4 with 3 codes gives offsets 3 to 6, because word
							// offsets are code indexes minus one.
							m_Provision.InitLocation(ref sourceLoc,
								sentence,
								firstMatch - 1,
								sentence,
								firstMatch - 1 + sourceArray.Count);

							if (this.Location.ContainedIn(sourceLoc))
								return true;
						}

						offset = firstMatch + sourceArray.Count;
					}
				}
			}

			return false;
		}

		// Find if this def term is by itself
		public bool IsAIndividualIndependentDT()
		{
			if ((GetElementText().Length == 1) && (!this.Location.IsAtStartOfParagraph))
			{

				Sentence curSentence;
				WordEncoder encoder = this.Provision.Encoder;


				try
				{
					curSentence = this.Provision.Sentences[Location.Start.OffsetSentence];
					int wordCount = curSentence.GetWordCount();
					int offset = Location.End.OffsetWord;

					// This is the case if it doesn't consist of the end of the line
					if ((offset + 1) != wordCount)
					{
						UIntArray forms;
						forms = curSentence.CharPositions;

						// Make sure the characters aren't back to back
						if ((forms[offset + 1] - forms[offset]) != 1)
						{
							UIntArray defTermCodes;
							this.Provision.GetStemmedWordCodes(out defTermCodes);

							if ((defTermCodes.Count > offset) && (!encoder.IsPunctuation((int)defTermCodes[offset + 1])))
							{
								return false;
							}
						}

						// Check for back to back situation
						if ((forms[offset] - forms[offset - 1]) == 1)
							return false;
					}
					else
					{
						// Return false if it doesn't begin the line
						return false;
					}
				}
				catch
				{
				}
			}

			// Otherwise, return true
			return true;
		}
	
		/// <summary>
		/// -1 marks the value as not yet computed. It is computed on the first call and never
		/// recomputed here, even after a split changes the location.
		/// </summary>
		public int GetDefTermWordCount()
		{
			if (m_defTermWordcount == -1)
				m_defTermWordcount = GetWordCount();

			return m_defTermWordcount;
		}	

		/// <summary>
		/// Shares its cache with GetTermStemmedCodes; the codes are fetched with the extra false
		/// argument and kept for the life of this object.
		/// </summary>
		public bool MatchesStemmedText(UIntArray otherArray)
		{
            if (m_stemmedWordCodes == null)
                GetStemmedWordCodes(out m_stemmedWordCodes, false);

            return m_stemmedWordCodes.IsSame(otherArray);
		}

		public void GetTermStemmedCodes(out UIntArray wordArray)
		{
			if (m_stemmedWordCodes == null)
				GetStemmedWordCodes(out m_stemmedWordCodes, false);

			// Hands out the cached array itself, so a caller that changes it changes what
			// MatchesStemmedText compares against.
			wordArray = m_stemmedWordCodes;
		}

		public override bool GetDocNickname(ref string sName)
		{
			if (m_sectionRef != null)
				return m_sectionRef.GetDocNickname(ref sName);

			return false;
		}
	
		public override bool GetLawNickname(ref string sName)
		{
			if (m_sectionRef != null)
				return m_sectionRef.GetLawNickname(ref sName);

			return false;
		}

		/// <summary>
		/// Counts this term plus the length of any section-reference chain behind it, so a term
		/// with no reference gives 1.
		/// </summary>
		public override int CountChainLength()
		{
			int nLength = 1;
			if (m_sectionRef != null)
				nLength += m_sectionRef.CountChainLength();

			return nLength;
		}

		public override void AddExternals(ref ElementList elemList)
		{
			elemList.Add(this);
		}

		public override void AddLawRefs(ref ElementList elemList)
		{
			elemList.Add(this);
		}

		protected override CrossReferenceList GetProvCrossRefList(Provision provision)
		{
			return provision.DefinedTerms;
		}

		/// <summary>
		/// Reads configuration once per constructor call; later changes to the configuration do not
		/// reach existing terms.
		/// </summary>
		private void InitConfigurableVars()
		{
			Configuration.Configuration configInstance = Configuration.Configuration.Instance;
			m_bEquateSingleToPlural = configInstance.DocumentAnalysis_EquateSingularPlural;
			m_bFlagDefTermLocationMisstated = configInstance.MakeFlags_dtlm;
		}

		private bool m_bIsPivot;
		private bool m_bHasSingleDefReference;
		private SectionReference m_sectionRef;
        private CapsType m_bIsCapped;
		private bool m_bIsQuotedTerm;
		private bool m_bEquateSingleToPlural;
		private bool m_bFlagDefTermLocationMisstated;
		private UIntArray m_stemmedWordCodes = null;
		private int m_defTermWordcount = -1;

        /// <summary>
        /// Checks each content word of the term and sets errorFound at the first word that has no
        /// excuse. Punctuation, special characters, section numbers, stop words and words starting
        /// with a digit are skipped.
        /// </summary>
        private void ExcuseWordByWord(DefinitionList sourceList, ref bool atSentenceStart, ref bool errorFound)
        {
            UIntArray wordCodes;
            GetStemmedWordCodes(out wordCodes);

            WordEncoder encoder = Jargons.Instance.WordEncoder;

            int nWords = wordCodes.GetSize();
            int nJargonWordCount = 0;
            bool bIsAEContractExpDocument = Configuration.Configuration.Instance.IsAEContractExpressDocument;

            AnalyzerMode AnalyzerApptype = Configuration.Configuration.Instance.Mode;
            
            for (int i = 0; i < nWords && !errorFound; ++i)
            {
                int offset = this.Location.Start.OffsetWord + i;
                int lineEnd = this.Location.Start.OffsetWord + i + 1;
                int sent = this.Location.Start.OffsetSentence;
                int code = (int)wordCodes[i];
                bool bIsPrevSentEndBreaker = false;
                // In TRGRTEST mode, with the configured document flag and a sentence marked
                // BreakSentenceForCE, offset -1 no longer counts as a sentence start.
                if (((this.Provision.Sentences)[sent].BreakSentenceForCE) == true && bIsAEContractExpDocument == true
                    && AnalyzerApptype == AnalyzerMode.TRGRTEST)
                    bIsPrevSentEndBreaker = true;

                Location testLoc = new Location(LocationType.UNKNOWN_ELEMENT, true);

                this.Provision.InitLocation(ref testLoc, sent, offset, sent, lineEnd);

                // Ignore PUNCT sections numbers containing . and
                // words that start a sentence
                if (!encoder.IsPunctuation(code) && !encoder.IsSpecialChar(code)
                    && !this.Provision.SectionNumbers.ContainsLocationWithin(testLoc) && !encoder.IsStopWord(code)
                    && !encoder.IsFirstCharacterNumeric(code))
                {
                    if ((offset == -1) && (bIsPrevSentEndBreaker == false))
                    {
                        atSentenceStart = true;
                    }
                    else
                    {
                        int firstSent;
                        int firstWord;
                        this.Provision.GetFirstSubTitleWord(out firstSent, out firstWord);

                        if ((sent == firstSent) && (offset + 1 == firstWord))
                        {
                            atSentenceStart = true;
                        }
                        else
                        {
                            UIntArray originalArray = this.Provision.Sentences[sent].OriginalWordCodes;

                            // GetAt(offset) reads the token before this word; if it ends a
                            // sentence, the word counts as a sentence start and gets no further
                            // checks.
                            if (offset != -1)
                            {
                                int thisChar = unchecked((int)originalArray.GetAt(offset));

                                if (encoder.IsSentEnd(thisChar) &&
                                    (thisChar != JargonConstants.QuoteCode ||
                                    thisChar != JargonConstants.LeftDblQuoteCode))
                                {
                                    atSentenceStart = true;
                                    continue;
                                }
                            }

                            if (IsExcusedJargon(testLoc))
                            {
                                ++nJargonWordCount;
                            }
                            else if (!this.Provision.SectionReferences.ContainsLocationWithin(testLoc)
                                     || (this.Provision.JargonList.FindJargonTypeBefore(JargonTypes.ARTICLE,
                                                                                   testLoc.Start) == null))
                            {
                                if (!AlmostMatchesDTL(sourceList))
                                {
                                    MainElement instrTitle = this.Provision.FindInstrumentTitleWithinProvision();

                                    if ((instrTitle == null) || (!this.Location.ContainedIn(instrTitle.Location)))
                                    {
                                        if (!(sourceList.ContainsLocationWithin(testLoc)) && !IsExcusedName(testLoc))
                                        {
                                            errorFound = true;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }

            // When every word is excusal jargon, there are at least two words, and the whole term
            // is neither one exact excusal jargon nor starts with an initialism, an exact
            // cross-document reference at this location still counts as an error.
            if (!errorFound && (nJargonWordCount > 1)
                && (nJargonWordCount == nWords) &&
                (!(this.Provision.JargonList.ContainsAnyTypeWithExactLocation(this.Location, JargonType.ExcusalJargon)))
                && (!(this.Provision.JargonList.ContainsJargonTypeAt(JargonTypes.INITIALISM, this.Location.Start))))
            {
                int matchedSectRefIndex;
                CrossReference matchedSectionRef = this.Provision.SectionReferences.FindExactLocation(this.Location, out matchedSectRefIndex);

                if ((matchedSectionRef != null) && (matchedSectionRef.Location.Type == LocationType.CROSSDOC_REF))
                    errorFound = true;
            }
        }

		/// <summary>
		/// Returns the value captured by InitConfigurableVars when this object was built.
		/// </summary>
		private bool EquateSingleToPlural()
		{
			return m_bEquateSingleToPlural;
		}
	}
}
