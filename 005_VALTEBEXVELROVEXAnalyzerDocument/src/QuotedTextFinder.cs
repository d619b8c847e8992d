using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <summary>
	///  Class: QuotedTextFinder
	///  Description: This class locates both quotations and citations that occur in a provision, and populates and tags
	///               the contents of the Quotations and Citaiton vectors in the provision accordingly. It also calls 
	///               another method to find textual section references that occur in a provision. It does not actually 
	///               populate the SectionReferences vector-it returns its results there in a vector which can be added
	///               by the caller.
	/// </summary>
	public class QuotedTextFinder
	{
		public Provision Provision
		{
			get
			{
				return m_provision;
			}
			set
			{
				this.m_provision = value;
			}
		}
		//
		//  variables  --------------
		//
		private Provision       m_provision;
		//
		private int             m_distanceToQuote = 3; // ignores up to these number of words between quotes
		private int             m_minLengthQuote = 2;
		private int             m_maxCitationsWords = 6;
		private int             m_distanceToSecRefJargon = 1;
		private int             m_distanceToNextSecRef = 0; // configuration parameter
		private int             m_maxSecRefWords = 5;
		private int             m_maxParenSecRefWords = 10;
		//
		//  methods  --------------
		//
		/// <summary>
		/// Creates a finder for the given provision.
		/// </summary>
		public QuotedTextFinder(Provision provision)
		{
			this.m_provision = provision;
			InitConfigurableVars();
		}

		/// <summary>
		/// Runs quotations first (standard mode only), then citations, then textual section
		/// references, because the later passes skip elements already in Quotations or Citations.
		/// </summary>
		public void FindQuotedTextElements()
		{
			// we do not search for quotations in draft documents because draft documents should
			// not legally contain quotations
			if (Configuration.Configuration.Instance.Mode == AnalyzerMode.StandardMode)
			{
				FindQuotations();
			}
			// ...but they can contain citations
			FindCitations();

			FindTextualSectionReferences();
		}

		/// <summary>
		/// Function: InitConfigurableVars
		/// Purpose:  Init Local Vars to Configurable Params
		/// </summary>
		private void InitConfigurableVars()
		{
			// Quotation finding distance.
			m_distanceToQuote = AnalyzerParameter.GetValue("Quotation Identification:DistToQuote", 3);
			// Minimum length for a quote
			m_minLengthQuote = AnalyzerParameter.GetValue("Quotation Identification:MinLengthQuote", 2);
			// Maximum length of a Citation
			m_maxCitationsWords = AnalyzerParameter.GetValue("Citations:MaximumCitationWords", 6);
			// Spacing between TSRJargon and quoted text to qualify.
			m_distanceToSecRefJargon = AnalyzerParameter.GetValue("Textual SecRef Identification:SecRefSpacing", 1);
			// Defaults to 0, so a following quoted term must sit with no content-bearing words
			// between it and the previous reference to extend a run.
			m_distanceToNextSecRef = AnalyzerParameter.GetValue("Textual SecRef Identification:DistanceToNextSecRef", 0);
			// Word Distance between TSR Jargon and Next jargon that qualifies as a TSR
			m_maxSecRefWords = AnalyzerParameter.GetValue("Textual SecRef Identification:MaxSecRefWords", 5);
			m_maxParenSecRefWords = AnalyzerParameter.GetValue("Textual SecRef Identification:MaxParenSecRefWords", 10);
		}
		/// <summary>
		/// Function: FindQuotations
		/// Purpose:  Quotations are those Quoted elements that don't follow a TXTSECJARG (which in our terminology
		///           indicates that we are looking at a text section reference not a quotation)
		/// </summary>
		private void FindQuotations()
		{
			MainElementList list = this.Provision.QuotedTerms;
			MainElementList quotations = this.Provision.Quotations;

			// Examine the entire list of QuotedTerms (aka Quoted Text)
			for (int i = 0; i <= list.UpperBound; i++)
			{
				//              1.  Choose Text1 one from the list

				MainElement StartingQuote = list[i];

				if (!quotations.ContainsElement(StartingQuote))
				{

					// Only use quotes of sufficient length
					if (StartingQuote.IsQuotation(m_minLengthQuote, m_distanceToQuote))
					{
						// Automatically tag starting point in quotations List
						CreateNewElement(StartingQuote, quotations, LocationType.QUOTES);
						// Be able to proceed to next Element

						MainElement element = null;

						//              2.  Choose Text2 to the right of Text1

						int nSentDiff;

						// The loop index is advanced by MoveToNext through ref j rather than in
						// the for header; it ends when j leaves the list range or goes to -1.
						for (int j = i; (j >= 0) && (j < list.Count); )
						{
							element = list.MoveToNext(ref j);

							// Continue only if quoted text hasn't been added as Quote
							if (!quotations.ContainsElement(element))
							{
								// Continue only if quoted text isn't one already found in vQuotations
								// AND quoted text is greater than the minimum length
								// AND quote is not just an "also called"
								if (element.GetContentBearingWordCount() >= m_minLengthQuote &&
									!element.IsQuotedAlsoCappedTerm())
								{
									Point ptEnd = StartingQuote.Location.End;
									Point ptStart = element.Location.Start;

									nSentDiff = ptStart.OffsetSentence - ptEnd.OffsetSentence;
									// Only a quote in the same sentence or the next one chains on;
									// a difference of 2 or more, or a negative one, ends the chain
									// for this starting quote.
									if (nSentDiff < 0 || nSentDiff >= 2)
									{
										// Sentence is too far away so stop seeking here
										break;
									}

									// Tag the matched quote 
									CreateNewElement(element, quotations, LocationType.QUOTES);

									// Be able to proceed to next Element
									if (j == -1)
									{
										// j of -1 means the list is exhausted, so the whole search
										// stops rather than only this inner chain.
										return;
									}

									// The matched quote becomes the new anchor, so each further
									// quote is measured against the previous one, not the first.
									StartingQuote = element;
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Function: FindCitations
		/// 
		/// Description: Citations are titles that are used to refer to documents, statutes, rules,
		///              sections and provisions. The standard method of citation is to have a Standard
		///              Title (aka Original Title) within quotes, which is followed by 
		///              "may be cited as XXXX" where XXXX is an Alternate Citation. So you potentially
		///              have two citations embedded within one pair of quotes. This subroutine
		///              only recognizes Standard Titles, while a routine called MakeCitationBloc is
		///              designed to handle Alternate Citations.
		/// 
		///              In order for something to qualify as a Standard Title, it must be a candidate
		///              as a Quotation, and it must also be located within a Jargon that is marked
		///              as having the characteristic of TRP_CITE_TITLE.
		/// 
		///              For each match of that condition that is found, the element's location
		///              is amended to extend the word count of the element to the left out to the
		///              first character in the provision, and to extend to the right to the last
		///              character in the provision. This is necessary for proper behavior when searching
		///              for obligational phrases. Then the adjusted element is entered into the citations
		///              vector.
		/// </summary>
		private void FindCitations()
		{
			MainElementList allCappedTerms = this.Provision.CapitalizedTerms;

			// Now we add alternative citiations if they are available
			if (MakeCitationBloc())
			{
				// When an alternative citation bloc is found, the standard title is already
				// recorded and the capped-term search is skipped entirely.
				return;
			}

			JargonList jargonList = this.Provision.JargonList;

			if (allCappedTerms.IsEmpty || !jargonList.ContainsJargonType(JargonTypes.TRP_CITE_TITLE_ALL))
			{
				// bail if no capped terms or definition jargon in the provision
				return;
			}

			Location citationLocation;

			foreach (MainElement quotedTerm in allCappedTerms)
			{
				if (jargonList.ContainsJargonTypeWithinLocation(quotedTerm.Location, JargonTypes.TRP_CITE_TITLE_ALL))
				{
					if (quotedTerm.IsCitation(out citationLocation))
					{
						MainElement el = new MainElement(quotedTerm);

						el.Location = citationLocation;

						// Only titles that are both quoted and capitalized are widened to the
						// provision's first and last words, so that obligational phrase searches
						// see the full span.
						if (el.IsCappedAlsoQuotedTerm())
						{
							this.Provision.ExtendWordsOfLocationLeft(el.Location);
							this.Provision.ExtendWordsOfLocationRight(el.Location);
						}

						CreateNewElement(el, this.Provision.Citations, LocationType.CITATION);
					}
				}
			}
		}

		/// <summary>
		/// Handles alternative citation blocs -- which are always of the form
		/// 
		///   "wordwordword + STANDARD TITLE" may be cited as "abbreviated title"
		/// </summary>
		public bool MakeCitationBloc()
		{

			MainElementList allQuotedTerms = this.Provision.QuotedTerms;
			MainElement standardTitle;
			MainElement alternativeTitle;
			int match1 = -1;
			int match2 = -1;
			MainElementList matches = new MainElementList();

			// Detect if there is an "alternative title"
			// Look for all Quoted Terms within the provision Location
			if (!allQuotedTerms.FindAllWithinLocation(this.Provision.Location, matches))
			{
				// No quoted terms inside this provision means no bloc is possible.
				return false;
			}

			// Sort these matches - the vector need not be sorted currently b/c of search routine used
			// and these ought not be termed-quoted A and and B titles
			matches.SortByLocation();
			// Look at the two (2) elements with the lowest location

			if (matches.Count == 1)
			{
				// Bail out if there is only one match
				return false;
			}

			// Locate a pattern match for Standard Title

			standardTitle = allQuotedTerms.FindExactLocation(this.Provision.Location, out match1);

			if (standardTitle == null)
			{
				// Sometimes final quote is not in range -- first termhasn't been lost

				Location locAdjustedLoc = new Location(this.Provision.Location);

				// The adjusted copy drops the last word, covering a closing quote that falls
				// outside the quoted term; the check below then requires that dropped last word to
				// be punctuation.
				this.Provision.ReduceWordsOfLocationRight(locAdjustedLoc);

				standardTitle = allQuotedTerms.FindExactLocation(locAdjustedLoc, out match1);

				if (standardTitle == null)
				{
					return false;
				}
				else
				{
					UIntArray words;

					this.Provision.GetStemmedWordCodes(out words);
					// GetUpperBound gives the last index, so words[nUpper] is the provision's
					// final word code.
					int nUpper = words.GetUpperBound();

					if (!Provision.Encoder.IsPunctuation((int)words[nUpper]))
					{
						// Bail out if we don't have terminating quotation
						//						only end quotation marks count as title chars - no apostropes allowed
						return false;
					}
				}
			}

			if (standardTitle.GetContentBearingWordCount() > m_maxCitationsWords)
			{
				return false;
			}
			if (!standardTitle.IsQuotedAlsoCappedTerm())
			{
				return false;
			}

			// Locate a pattern match for title reference
			Provision nextProv = (Provision)Provision.Next;
			// The alternative title must be the whole of the next provision, so the last provision
			// can never form a bloc.
			if (nextProv == null)
			{
				return false;
			}

			MainElementList quotedTermsInNext = nextProv.CapitalizedTerms;

			alternativeTitle = quotedTermsInNext.FindExactLocation(nextProv.Location, out match2);

			if (alternativeTitle == null)
			{
				// Sometimes final quote is not in range -- first termhasn't been lost

				Location locAdjustedLoc = new Location(nextProv.Location);

				nextProv.ReduceWordsOfLocationRight(locAdjustedLoc);

				alternativeTitle = quotedTermsInNext.FindExactLocation(locAdjustedLoc, out match2);

				if (alternativeTitle == null)
				{
					return false;
				}
				else
				{
					UIntArray words;

					nextProv.GetStemmedWordCodes(out words);
					int nUpper = words.GetUpperBound();

					if (!Provision.Encoder.IsPunctuation((int)words[nUpper]))
					{
						// Bail out if we don't have terminating quotation
						//						only end quotation marks count as title chars - no apostropes allowed
						return false;
					}
				}
			}

			if (alternativeTitle.GetContentBearingWordCount() > m_maxCitationsWords)
			{
				return false;
			}

			JargonList jargonList = nextProv.JargonList;

			// The alternative title qualifies if it is all Biud or lies within citation-title
			// jargon.
			if (!alternativeTitle.IsAllBiud && !jargonList.ContainsJargonTypeWithinLocation(
				alternativeTitle.Location, JargonTypes.TRP_CITE_TITLE_ALL))
			{
				return false;
			}

			CreateNewElement(standardTitle, this.Provision.Citations, LocationType.CITATION);

			return true;
		}

		public void FindTextualSectionReferences()
		{
			JargonList jargonList = this.Provision.JargonList;
			MainElement quotedTerms;
			MainElementList list = this.Provision.QuotedTerms;
			MainElementList parentheticalTerms = this.Provision.ParentheticalTerms;
			CrossReferenceList sectionReferences = this.Provision.SectionReferences;
			MainElementList textualSectionReferences = this.Provision.TextualSectionReferences;

			// Now look for quotes / parenthentical text section references -- preceeded by Jargon
			foreach (Jargon jargon in jargonList)
			{
				// TXT-COR refs in new section ref type -- this is on a list of TXT-SECREF preceeding jargons
				if (jargon.HasType(JargonTypes.TRP_TEXTUAL_SECTION_REF))
				{
					Point endOfPrevioushJargon = jargon.Location.End;

					quotedTerms = list.FindElementOfTypeFromInSameSent(LocationType.QUOTES, endOfPrevioushJargon);

					if(quotedTerms != null)
					{
						// no need to check for minimum length reference -- minimum length is determined
						//  as specified in the algorithm that looks for quoted text - examined in that
						//  context (i.e. QuoteMinLength = 2,ResourceConservationAndRecoveryActSection7001

						// short sections of quoted text followed by TXT SEF jargon - do not
						// consider a section reference if section words exceed some number.
						if((quotedTerms.GetContentBearingWordCount() <= m_maxSecRefWords) &&
							(jargon.ContentBearingWordDistanceBetween( quotedTerms ) <= m_distanceToSecRefJargon))
						{
							int nStart = -1;
							MainElement thisJargonInParen = parentheticalTerms.FindLastLocationWithin(jargon.Location, ref nStart);

							// With VALTEBEX modifications -- Textual refs can be preceeded by a jargon with
							// context like sections under these laws.
							MainElement quotedTermInSameParen = parentheticalTerms.FindLastLocationWithin(quotedTerms.Location, ref nStart);
							// The jargon and the quoted term must lie in the same parenthetical,
							// or both in none (both lookups null), for the reference to count.
							if((object)thisJargonInParen == (object)quotedTermInSameParen)
							{
								// Make sure not the same as a Citation
								if(quotedTerms.IsQuotedAlsoCappedTerm()  &&
									!this.Provision.Quotations.ContainsElement(quotedTerms)  &&
									!this.Provision.Citations.ContainsLocationWithin(quotedTerms.Location)  &&
									!textualSectionReferences.ContainsElement(quotedTerms))
								{
									CreateNewElement(quotedTerms, textualSectionReferences, LocationType.TEXTUAL_SECTION_REF);

									MainElement prevRef = quotedTerms;
									endOfPrevioushJargon = quotedTerms.Location.End;
									
									MainElement nextQuotedTerm = list.FindElementOfTypeFromInSameSent(
										LocationType.QUOTES, endOfPrevioushJargon);

									// Further references chain only while each quoted term starts
									// and ends in the same sentence.
									while(nextQuotedTerm != null && nextQuotedTerm.Location.Start.OffsetSentence == nextQuotedTerm.Location.End.OffsetSentence)
									{
										// Any of these conditions ends the chain at the first
										// failing term; later terms in the sentence are not
										// examined.
										if(nextQuotedTerm.GetContentBearingWordCount() > m_maxSecRefWords  ||
											(prevRef.ContentBearingWordDistanceBetween( nextQuotedTerm ) > this.m_distanceToNextSecRef ) ||
											this.Provision.Quotations.ContainsElement(nextQuotedTerm)  ||
											this.Provision.Citations.ContainsLocationWithin(nextQuotedTerm.Location)  ||
											textualSectionReferences.ContainsElement( nextQuotedTerm ) ||
											!nextQuotedTerm.IsQuotedAlsoCappedTerm())
										{
											break;
										}

										CreateNewElement(nextQuotedTerm, textualSectionReferences, LocationType.TEXTUAL_SECTION_REF);
										prevRef = nextQuotedTerm;
										endOfPrevioushJargon = prevRef.Location.End;
										
										nextQuotedTerm = list.FindElementOfTypeFromInSameSent(
											LocationType.QUOTES, endOfPrevioushJargon);
									}
								}
							}
						}
					}
				}
			}
			// Look for Paren Textual Section sef
			foreach (SectionReference prov in sectionReferences)
			{
				if (prov.Location.Type == LocationType.PROVISION_REF)
				{
					Point endOfPrevioushJargon = prov.Location.End;

					MainElement parentheticalThing = parentheticalTerms.FindElementOfTypeFromInSameSent(
						LocationType.PARENTHESIS, endOfPrevioushJargon);

					if (parentheticalThing != null)
					{
						int nParenCount = parentheticalThing.GetContentBearingWordCount();

						if(nParenCount <= m_maxParenSecRefWords &&
							nParenCount > 0 &&
							prov.ContentBearingWordDistanceBetween(parentheticalThing) <= m_distanceToSecRefJargon)
						{
							// needed because we don't have to cap as stated in law (and rarely do),
							bool isAlsoCap = false;

							// isAlsoCap picks the lookup list: quoted terms when the parenthetical
							// is also capitalized, otherwise the Biud list.
							if (parentheticalThing.IsParentheticalTextSecReference(ref isAlsoCap))
							{
								int nLoc = -1;
								MainElement match = null;
								if (isAlsoCap)
								{
									match = list.FindWithinLocation(parentheticalThing.Location, out nLoc);
								}
								else
								{
									match = (MainElement)this.Provision.BiudList.FindWithinLocation(parentheticalThing.Location,out nLoc);
								}
								if (match != null)
								{
									MainElement el = new MainElement(match);

									if(match.Location.Type == LocationType.QUOTES)
									{
										// A quoted match is trimmed by one word at each end, so
										// the stored reference excludes the quote marks.
										this.Provision.ReduceWordsOfLocationRight(el.Location);
										this.Provision.ReduceWordsOfLocationLeft(el.Location);
									}
									if (!textualSectionReferences.ContainsElement(el))
									{
										el.Location.Type = LocationType.TEXTUAL_SECTION_REF;

										textualSectionReferences.Add(el);
									}
									MainElement prevRef = parentheticalThing;
									endOfPrevioushJargon = parentheticalThing.Location.End;
									
									MainElement nextParen = parentheticalTerms.FindElementOfTypeFromInSameSent(
										LocationType.PARENTHESIS, endOfPrevioushJargon);

									while(nextParen != null)
									{
										if(nextParen.GetContentBearingWordCount() > m_maxParenSecRefWords ||
											nextParen.GetContentBearingWordCount() <= 0 ||
											prevRef.ContentBearingWordDistanceBetween( nextParen ) > this.m_distanceToNextSecRef)
										{
											break;
										}

										isAlsoCap = false;
										// Unlike the first parenthetical, a following one that is
										// not a textual reference ends the chain.
										if(!nextParen.IsParentheticalTextSecReference(ref isAlsoCap))
											break;

										if (isAlsoCap)
										{
											match = list.FindWithinLocation(nextParen.Location, out nLoc);
										}
										else
										{
											match = (MainElement)this.Provision.BiudList.FindWithinLocation(nextParen.Location, out nLoc);
										}
										if (match == null)
											break;
										
										CreateNewElement(match, textualSectionReferences, LocationType.TEXTUAL_SECTION_REF);
										prevRef = nextParen;
										endOfPrevioushJargon = prevRef.Location.End;
											
										nextParen = parentheticalTerms.FindElementOfTypeFromInSameSent(
											LocationType.PARENTHESIS, endOfPrevioushJargon);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Combines checking for duplicates as well as creation
		/// </summary>
		private void CreateNewElement(MainElement sourceEl, MainElementList list, LocationType type)
		{
			// The copy is always made, even when a duplicate is found; the type is set on the
			// copy, so the source element keeps its own type.
			MainElement el = new MainElement(sourceEl); // expensive, only do if we have the objec already

			if (!list.ContainsElement(el))
			{
				el.Location.Type = type;
				list.Add(el);
			}
		}
	}

}
