using System;

using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public class Definition: SourceElement
	{
		// ――――――――――――――――――――――――――――――Properties
		public override Provision Provision
		{
			get
			{
				return base.Provision;
			}
			set
			{
				base.Provision = value;
				if (DefinitionText != null)
					DefinitionText.Provision = value;
			}
		}

		public MainElement DefinitionText
		{
			get { return m_DefinitionText; }
			// Keeps a copy only when the value covers a non-empty span (Start before End).
			// Otherwise the body text becomes null.
			set
			{ 
				m_DefinitionText = null;
				if (value != null && value.Location.Start < value.Location.End)
					m_DefinitionText = new MainElement(value);
			}
		}

		public MainElement SecondaryDefinitionText
		{
			get { return m_SecondaryDefinitionText; }
			set
			{ 
				m_SecondaryDefinitionText = null;
				if (value != null)
					m_SecondaryDefinitionText = new MainElement(value);
			}
		}

		public Jargon DTLJargon
		{
			get { return m_jargon; }
			set { m_jargon = value; }
		}

		public bool BasedOnCappedTerm
		{
			get { return m_bBasedOnCT; }
			set { m_bBasedOnCT = value; }
		}
		public string DisplayDefinitionText
		{
			get { return m_displayDefinitionText; }
			set { m_displayDefinitionText = value; }
		}

		public bool IsInDefinitionSection
		{
			get { return Provision.IsInDefinitionSection; }
		}


		/// <summary>
		/// OriginalWordCodes used by match functions.
		/// </summary>
		private UIntArray m_originalWordCodes;
		private UIntArray m_stemmedWordCodes;

		// ――――――――――――――――――――――――――――――操作
		public Definition() : this(null, null, null, null)
		{
			Location.Type = LocationType.DEFINITION;
			m_bBasedOnCT = false;      // this is the default, but we will set once we have checked for BoldCapTerms
		}

		public Definition(Provision provision, MainElement mainElement, MainElement definitionText):
			this(provision, mainElement, definitionText, null)
		{
		}

		public Definition(Provision provision, MainElement mainElement):
			this(provision, mainElement, null, null)
		{
		}
		/// <summary>
		/// Set maximum length for DefinitionText. Any other text preceding it has to go into DefinitionTextLowerRange
		/// </summary>
		private int m_maxLengthOfDefText = 8;
		private int m_maxLengthSecondaryDefText = 4;
		private bool m_secondaryDefTextFollowingParens = true;
		public Definition(Provision provision, MainElement mainElement, MainElement definitionText, MainElement aSecDefText)
		{
			Provision = provision;
			CopyFrom(mainElement);
			IsSource = true;
			DefinitionText = definitionText;
			SecondaryDefinitionText = aSecDefText;
			Location.Type = LocationType.DEFINITION;
			m_bBasedOnCT = false;
			InitConfigurableVars();
		}

		public Definition(string text, string instrumentTitle, string sectionTitle, int page, string bookmark, string filename)
		{
			Location.Bookmark = bookmark;
			ExternSourceInfo = new ExternSourceInfo(text, instrumentTitle, sectionTitle, page);
			Location.Type = LocationType.DEFINITION;
			m_bBasedOnCT = false;
			InitConfigurableVars();
		}

		public void CopyFrom(Definition source)
		{
			if(source == null)
				return;

			base.CopyFrom(source);
			// shallow copy, implicitly storing attributes
			m_DefinitionText = source.DefinitionText;
		}

		/// <summary>
		/// Walks forward through the sub-instrument's provision list from parentProv. It stops at
		/// the first provision whose numeration is None or differs from the first one visited, at
		/// parentProv's next sibling, or at the first numbered child. It returns the last provision
		/// accepted, or null if none was accepted. Returns parentProv itself when it has no
		/// children or has no sub-instrument ancestor.
		/// </summary>
		public Provision GetLastChildProvision(Provision parentProv, ref string dispDefText, bool needDTT, string displayDefText)
		{
			dispDefText = string.Empty;
			if (parentProv.ChildCount == 0)
				return parentProv; // there are no children, so just return the provision isself   // TRACK 320

			Provision firstNumberedChild = parentProv.FindNextNumeration();
			
			SubInstrument subInstr = (SubInstrument)parentProv.GetAncestor(SourceElementType.SUBINSTRUMENT);
			if (subInstr == null)
				return parentProv;      // return Provision's lastChild, that's the best we can do.
										// this may be a add-in to DefinedTerms, so it is not in Sub-Instrument     //TRACK 320
			ProvisionList provList = subInstr.ProvisionList;
			Provision currProvision = null;
			Provision prevProv = null;
			Provision nextProv = (Provision)parentProv.Next;
			Element provElem = new Element();
			string provText = string.Empty;
			System.Text.StringBuilder provTextBuilder = new System.Text.StringBuilder();
			int ordinal = provList.IndexOf(parentProv);
			bool bSameLevelProvVisited = true;
			bool firstTime = true;
			NumerationType numType = NumerationType.None;

			while (ordinal >= 0 && ordinal < provList.Count && bSameLevelProvVisited)
			{
				ordinal++;
				if (ordinal < provList.Count)
				{
					currProvision = provList[ordinal];

					if (currProvision != null)
					{
						if (needDTT)
						{
							provElem.Provision = currProvision;
							provElem.Location = currProvision.Location;
							provText = provElem.GetElementText();
						}
						if (firstTime) // TRACK 320
						{
							numType = currProvision.HasNumeration;
							int level = currProvision.EmbeddedLevel;
							firstTime = false;
						}

						if ((numType == NumerationType.None)
							|| (currProvision.HasNumeration == NumerationType.None)
							|| (currProvision.HasNumeration != numType)
							|| (nextProv == currProvision))
						{
							bSameLevelProvVisited = false;
						}
						else if (firstNumberedChild != null)
						{
							if (currProvision == firstNumberedChild)
							{
								bSameLevelProvVisited = false;
							}

						}

						if (bSameLevelProvVisited)
						{
							prevProv = currProvision;
							if (needDTT)
							{
								// Consider first occurrence of text of provision in calculation of Display Def Text   //TRACK 330
								if (!displayDefText.Contains(provText))
								{
									displayDefText += provText;
									provTextBuilder.Append(provText);
								}
							}
						}
					}
				}
			}

			dispDefText = provTextBuilder.ToString();
			return prevProv;
		}

		public Provision GetDTLEndProvision()
		{
			return GetDTLEndProvision(false);
		}
		/// <summary>
		/// Extends the definition's range across sibling provisions while they stay in the
		/// definition section. It stops when a sibling has its own definitions, or as soon as a
		/// provision has an accepted child run. When needDTT is true, it also builds
		/// DisplayDefinitionText from the visited text.
		/// </summary>
		public Provision GetDTLEndProvision(bool needDTT)
		{
			// Extend the Definition Term Location until the end of 
			// - the definition section
			// - provisions with no numeration within them
			// - provisions with the same "numberedness" and emebeded level as this provision
			//		provisions within these are added to DTT

			if (Provision == null)
				return null;

			bool inDefinitionSection = true;
			bool stopScanning = false;
			Provision curProvision = Provision;
			Provision endProv = null;
			Element provElem = new Element();
			string provText = string.Empty;
			string displayDefText = string.Empty;
			string subProvText;

			while (inDefinitionSection && !stopScanning)
			{
				// Only if DTT has to be created
				if (needDTT)
				{
					///   DFS Algorithm, adding each provision's text to DTT
					subProvText = string.Empty;
					provElem.Provision = curProvision;
					provElem.Location = curProvision.Location;
					provElem.GetElementText(out subProvText);
					provText += subProvText;
				}

				//Track 320  Refactoring code to provide associated methods at Provision for reuse
				string subDispDefText = string.Empty;
				Provision lastChildProv = GetLastChildProvision(curProvision, ref subDispDefText, needDTT, provText);
				if (lastChildProv != null)
				{
					// last child visited. return this as end provision for DTT
					endProv = lastChildProv;
					// Consider non-embedded provisions in calculation of Display Def Text
					if (needDTT)
                    {
						provText += subDispDefText;
					}
					break;
				}
				else
				{
					// Set the end provision to current provision
					endProv = curProvision;
					// move to next sibling provision
					curProvision = (Provision)curProvision.Next;
					if (curProvision == null)
						break; // there are no more siblings. all provisions under this sibling have been visited.
								// so return the current sibling as the end provision for this sibling
					inDefinitionSection = curProvision.IsInDefinitionSection;
					// Consider definition for provisions after the first provision
					if (curProvision.Definitions.Count > 0)
						stopScanning = true;
				}
			}

			// The non-short-circuit & is harmless here because both operands are plain bools.
			if ((endProv != null) & needDTT)
			{
				DisplayDefinitionText = provText;
			}

			return endProv;
		}

		/// <summary>
		/// Computes and sets the end DTL bookmark if it hasn't been already set.
		/// </summary>
		public void SetDTLLastProvEndWordBM()
		{
			Provision endProv = GetDTLEndProvision(true);
			if (endProv != null)
			{
				if (endProv.LastProvisionWord == null)
				{
					endProv.CreateLastProvisionWordElement();
					endProv.InsertBookmarks();
				}
			}
		}

		public string GetDefinitionTextEndBM()
		{
			// This method is to get the bookmark of the end provision
			// of "Display Definition Text". This method is also used 
			// in CreatDisplayDefinitionTextEndBookmark in Word.cs.

			string sBookmark = string.Empty;

			Provision endProvision = GetDTLEndProvision();

			if (endProvision != null)
			{
				Element lastWord = endProvision.LastProvisionWord;

				if (lastWord != null)
					sBookmark = lastWord.Bookmark;
				else if (Provision != null)
				{
					lastWord = Provision.LastProvisionWord;

					if (lastWord != null)
						sBookmark = lastWord.Bookmark;
				}
			}

			return sBookmark;
		}

		/// <summary>
		/// Good for checking correctness of capital first letter of Defined Terms.
		/// Determine whether a defined term is at the start of the sentence, and is succeeded by
		/// a parenthetical expression which contains no CapWords
		/// </summary>
		public override bool IsAtSentStartAfterQuot()
		{
			WordEncoder wordEncoder = Provision.Encoder;
			int sentStart = Location.Start.OffsetSentence;
			UIntArray sentLine = Provision.Sentences[sentStart].OriginalWordCodes;
			int locIndex;
			MainElement quote = Provision.QuotedTerms.FindLocationWithin(Location, out locIndex);
			if (quote == null)
				return false;

			int quoteStart = quote.Location.Start.OffsetWord;
			int quoteSent = quote.Location.Start.OffsetSentence;
            // When the quote has a word offset, it must also sit at the paragraph's first
            // sub-title position, or the method returns false.
            if (quoteStart != -1)
            {
                int inParagraphStart, subIsstruEndInPara;
                Provision.GetFirstSubTitleWord(out inParagraphStart, out subIsstruEndInPara);
                if (quoteSent != inParagraphStart || quoteStart + 1 != subIsstruEndInPara)
                    return false;
            }

			int wordOffset = Location.Start.OffsetWord;
			// Verify that quote is right before def term
			if (quoteStart != wordOffset - 1)
				return false;
			int quoteEnd = quote.Location.End.OffsetWord;
			int defEnd = Location.End.OffsetWord;
			// A gap of 2 allows one punctuation word, such as '.' or ')', between the term and the
			// closing quote.
			if (quoteEnd - defEnd > 2)	// another allowance for a '.' and ')'
				return false;
			if (Location.End.OffsetSentence != quote.Location.End.OffsetSentence)
				return false;
			if (quoteEnd - defEnd == 2)
			{
				// Verify that ending quote is right after def term
				int nDelimiter = (int)sentLine[defEnd+1];
				if (!wordEncoder.IsStemmablePunctuation(nDelimiter))
					return false;
			}

			int wordCode = (int)sentLine.GetAt(wordOffset + 1);
			ElementCapsType nextWordCaps = ElementAttributes.GetWordCaps(wordEncoder.Decode(wordCode));
			ElementCapsType termCaps = GetCaps();
			if (nextWordCaps == ElementCapsType.InitialCaps)
			{
				if (termCaps == ElementCapsType.SomeCaps || GetWordCount() == 1)
				{	// okay, all-caps defined term followed by quote started with a cap-word.
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Cuts a defined-term range at the first ';' or ',' or at a section number that is not a
		/// valid capped number. Failing that, it cuts at capitalised jargon inside the range.
		/// Following jargon keeps the last piece and preceding jargon keeps the first. Returns
		/// false if no cut was made.
		/// </summary>
		public override bool SplitDTL()
		{
			// If any term within a parenthesized list of sectnumbers or defined terms 
			// is all caps, chop it off.  
			if (DTLJargon == null)
				return false;		// lookin for jargon

			if (IsDTLStyleContiguous())
				return false;		// can't split jargon inside of bold style contiguous defs.

			MainElementList splitMainElementList = new MainElementList();
			JargonList jargonList = Provision.JargonList;
			MainElementList quotedTermElementList = Provision.QuotedTerms;
			SectionNumberTextList sectNumberText = Provision.SectionNumbers;

			int startInProv = Location.Start.OffsetWord;
			int endInProv = Location.End.OffsetWord;
			int sentIndex = Location.End.OffsetSentence;
			MainElement defText = new MainElement(this);
			bool allCaps = false;
			UIntArray origCode = new UIntArray();
			defText.GetOriginalWordCodes(ref origCode);

			int wordCount = defText.GetWordCount();
			int wordIndex = 0;
			// wordIndex is incremented once more after the word that set allCaps, so the cut falls
			// just after that word. For a multi-word section number, the cut falls after the whole
			// number.
			for (; wordIndex<wordCount && !allCaps; ++wordIndex)
			{
				int wordEncoded = (int)origCode[wordIndex];
				string origWord = Provision.Encoder.Decode(wordEncoded);
				if (StringUtil.IsCharacter(origWord,';')||StringUtil.IsCharacter(origWord,','))
					allCaps = true;
				else
				{
					Location wordLocation = new Location(LocationType.CAPS, true);
					Provision.InitLocation(ref wordLocation, sentIndex, startInProv + wordIndex, sentIndex, startInProv + wordIndex + 1);
					MainElement mainElement = new MainElement(this);
					mainElement.Location = wordLocation;
					int ordinal;
					
					SectionNumberText sectNumText = (SectionNumberText)sectNumberText.FindLocationWithin(wordLocation, out ordinal);
					if (sectNumText != null && !Provision.IsValidCappedNumber(wordLocation))
					{	/// section number but not a 'valid capped number'
						//update the index also if section number has multiple words
						// so that we dont look for AllCaps in the next word & break the section number
						int nSecNumTxtWordCnt = sectNumText.GetWordCount();
						if(nSecNumTxtWordCnt > 1 && wordIndex + nSecNumTxtWordCnt - 1 < wordCount)
						{
							wordIndex = wordIndex + nSecNumTxtWordCnt - 1;
						}
						allCaps = true;
					}
				}
			}
			if (!allCaps)
			{
				// Nothing to chop, that we recognized from what we did not want to chop. Now
				// see if there is some great jargon we didn't find before.
				int locIndex = 0;
				Jargon jargon = jargonList.FindAnyJargonWithinLocation(Location, new[] { JargonTypes.DefinedTerm, JargonTypes.SectionReference }, out locIndex);
				if (jargon != null)
				{
					origCode = new UIntArray();
					jargon.GetOriginalWordCodes(ref origCode);
					wordCount = jargon.GetWordCount();
                    ElementCapsType caps = ElementCapsType.NoCaps;
					for (int i=0; i<wordCount; ++i)
					{
						int wordEncoded = (int)origCode[i];
						caps = ElementAttributes.GetWordCaps(Provision.Encoder.Decode(wordEncoded));
						if (caps == ElementCapsType.AllCaps || caps == ElementCapsType.InitialCaps)//TRACK 4813--new logic using variable "caps" incase of AllCaps and InitalCaps
							break;
					}
					if (caps == ElementCapsType.AllCaps || caps == ElementCapsType.InitialCaps)//TRACK 4813--new logic using var caps incase of AllCaps and InitalCaps
					{
						int jargStart = jargon.Location.Start.OffsetWord - defText.Location.Start.OffsetWord;
						defText.SplitCodeArray(jargStart, 0, splitMainElementList);
					}
				}
				else
					return false;
			}
			else
				defText.SplitCodeArray(wordIndex, 0, splitMainElementList);

			splitMainElementList.SortByLocation();
				// If a word followed the jargon, then base the def term on that. Otherwise assume the
				// def term is backwards.
			if (DTLJargon.HasAnyOfTypes(JargonType.FollowingDefinitionJargon))
			{       //TRACK 329 : Corrected check for if terms in parenthesis begin with "and/or"
				if (splitMainElementList.Tail == null)
					return false; // can't and-or an empty list
				MainElement tailElem = splitMainElementList.Tail;
				Location.Start = tailElem.Location.Start;
				Location.End = tailElem.Location.End;
				int ordinal;
				MainElement quotedTerm = quotedTermElementList.FindLocationWithin(tailElem.Location, out ordinal);
				if (quotedTerm != null)
				{
					if (quotedTerm.Location.End == Location.End && quotedTerm.Location.Start < Location.Start)
						Provision.ReduceWordsOfLocationRight(Location);
				}

				return true;
			}
			if (DTLJargon.HasAnyOfTypes(JargonType.PrecedingDefinitionJargon))
			{
				if (splitMainElementList.Head == null)
					return false;   // can't or-and an empty list
				MainElement headElem = splitMainElementList.Head;
				Location.Start = headElem.Location.Start;
				Location.End = headElem.Location.End;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks this definition against the other definitions preceding it in the instrument
		/// to see if it is the first occurance enclosed in parentheses. This is to try and avoid
		/// the detection of errors where a parenthetical definition is simply used as an example rather
		/// than being the actual definition.
		/// </summary>
		/// <param name="provision">Provision to start looking for previous definition</param>
		/// <returns>True if a previous definition with parens was found</returns>
		public bool HasDTLReference(Provision provision)
		{
			DefinedTermList defList = provision.DefinedTerms;
			bool foundOccurance = false;

			foreach(DefinedTerm defTerm in defList)
			{
				if(defTerm.SectionReference != null)
					if(defTerm.Location != Location)
					{
						if(TextMatches(defTerm))
						{
							foundOccurance = true;
							break;
						}
					}
			}
			return foundOccurance;
		}

		#region Data Members

		private MainElement m_DefinitionText;
		private MainElement m_SecondaryDefinitionText;
		private Jargon m_jargon;
		private bool  m_bBasedOnCT;           // whether or not the NOJargon term begins with a CappedTerm TRACK 3869
		private string m_displayDefinitionText;
		#endregion

		#region Protected Methods
		/// <summary>
		/// Chooses one way to locate the body text. Definition-section rules take priority, then
		/// parenthetical text when there is no jargon, then jargon.
		/// </summary>
		public void CreateDefinitionText(Provision provision, Location location, bool isInDefSec)
		{
			bool foundParenText = false;
			MainElementList parens = provision.ParentheticalTerms;
			int loc;
			MainElement parenElem = parens.FindLocationWithin(location, out loc);
			if (parenElem != null)
				foundParenText = true;

			if (isInDefSec)
				FindDefinitionSectionDTLBody(provision, location);
			else if (foundParenText && DTLJargon == null)
				FindParentheticalDTLBody(provision, location, parenElem);
			else if (DTLJargon != null)
				FindJargonBasedDTLBody(provision, location);
		}

		/// <summary>
		/// Given a Definition (DefinedTerm) and another location, try to find the right
		/// location for the Definition Term body. Don't look for it in the defined term
		/// list, because they are too early to have the ranges specified.
		/// /This version is used to find Definition Term locations in the Definition Section
		/// </summary>
		public void FindDefinitionSectionDTLBody(Provision provision, Location location)
		{
			int endOfProvisionSentence = provision.Location.End.OffsetSentence;
			MainElement defTextElem = new MainElement();
			defTextElem.Provision=provision;
			Location dtLoc = new Location();
			int endOfDTLJargonWord = location.End.OffsetWord;
			int defTermEndSentence = location.End.OffsetSentence;

			int wordCount = -1;
			try
			{
				// An out-of-range sentence index is caught, leaving wordCount at -1 for the
				// table-split check.
				wordCount = provision.Sentences.ToArray()[defTermEndSentence].GetWordCount();
			}
			catch (Exception)
			{
				//do nothing, log not required
			}

			bool isSplitInTable = provision.DefinedTermSplitInATableForContractExpress(location, wordCount);

			if((defTermEndSentence < endOfProvisionSentence || ((defTermEndSentence == endOfProvisionSentence) && !IsElementCompleteProvision())) 
				&& !isSplitInTable)
			{
				if(DTLJargon != null && DTLJargon.HasAnyOfTypes(JargonType.ShortFollowingDefinitionJargon))
				{
					endOfDTLJargonWord = DTLJargon.Location.End.OffsetWord;
					defTermEndSentence = DTLJargon.Location.End.OffsetSentence;
				}

				// When the jargon ends exactly at the end of the provision, the body text cannot
				// lie in the same provision, so the next provision is tried instead.
				if(DTLJargon != null && DTLJargon.Location.End == provision.Location.End)
				{
					ConvertNextProvisionToDTLBody(provision, defTextElem);
					return;
				}
				provision.InitLocation(ref dtLoc, defTermEndSentence, endOfDTLJargonWord, endOfProvisionSentence, provision.Location.End.OffsetWord);
				dtLoc.Type = LocationType.UNKNOWN_ELEMENT;
				defTextElem.Location=dtLoc;
				DefinitionText=defTextElem;
			}
			else if(((defTermEndSentence == endOfProvisionSentence) && IsElementCompleteProvision()) ||
				  (isSplitInTable && defTermEndSentence <= endOfProvisionSentence && !IsElementCompleteProvision()))
			{
				Provision nextProv = (Provision) provision.Next;
				if(nextProv != null && nextProv.IsDefinitionTextProvision())
				{
					dtLoc.CopyFrom(nextProv.Location);
					dtLoc.Type = LocationType.UNKNOWN_ELEMENT;
					defTextElem.Provision = nextProv;
					defTextElem.Location=dtLoc;
					DefinitionText=defTextElem;
				}
			}
			
		}

		public void ConvertNextProvisionToDTLBody(Provision provision, MainElement defTextElem)
		{
			Location dtLoc = new Location();
			bool foundNextDTLBody = false;
			Provision nextProv = (Provision) provision.Next;
			if(nextProv != null && nextProv.IsDefinitionTextProvision())
			{
				foundNextDTLBody = true;
			}
			else
			{
				// If the direct next sibling is not a body-text provision, the next provision in
				// the flat list is used, but only if it is not embedded.
				SubInstrument subInstr = (SubInstrument)provision.GetAncestor(SourceElementType.SUBINSTRUMENT);
				if (subInstr == null)
					return;
				ProvisionList allProvisions = subInstr.ProvisionList;
				int currIndex = allProvisions.IndexOf(provision) + 1;
				if(currIndex < allProvisions.Count)
				{
					nextProv = allProvisions[currIndex];
					foundNextDTLBody = nextProv != null && !nextProv.IsEmbedded && nextProv.IsDefinitionTextProvision();
				}
			}

			if(foundNextDTLBody)
			{
				dtLoc.CopyFrom(nextProv.Location);
				dtLoc.Type = LocationType.UNKNOWN_ELEMENT;
				defTextElem.Provision=nextProv;
				defTextElem.Location=dtLoc;
				DefinitionText=defTextElem;
			}

		}

		/// <summary>
		/// Given a Definition (DefinedTerm) and another location, try to find the right
		/// location for the Definition Term body. Don't look for it in the defined term
		/// list, because they are too early to have the ranges specified.
		/// This version is used to match order of the three potentially overlapping definitions
		/// section, parenthetical and DTL
		/// </summary>
		public void FindParentheticalDTLBody(Provision provision, Location location, MainElement parenElem)
		{
			Location parenLocation = parenElem.Location;
			Location defTextLoc = new Location();
			Location defTextLocRight = new Location();
			
			if(provision.GetPrecedDefTextLoc(parenLocation, ref defTextLoc, m_maxLengthOfDefText) ||
				(Configuration.Configuration.Instance.IsAEContractExpressDocument && provision.GetPrecedDefTextLocForCE(parenLocation, ref defTextLoc, m_maxLengthOfDefText, parenElem)))
			{
				MainElement defTextElement = new MainElement();
				defTextElement.Provision = provision;
				defTextLoc.Type = LocationType.UNKNOWN_ELEMENT;
				defTextElement.Location=defTextLoc;
				DefinitionText = defTextElement;
			}
			if (m_secondaryDefTextFollowingParens && provision.GetFollowingDefinitionTextLocation(parenLocation, ref defTextLocRight, m_maxLengthSecondaryDefText))
			{
				MainElement defTextElement = new MainElement();
				defTextElement.Provision = provision;
				defTextLocRight.Type = LocationType.UNKNOWN_ELEMENT;
				defTextElement.Location=defTextLocRight;
				SecondaryDefinitionText=defTextElement;
			}
		}

		/// <summary>
		/// Given a Definition (DefinedTerm) and another location, try to find the right
		/// location for the Definition Term body. Don't look for it in the defined term
		/// list, because they are too early to have the ranges specified.
		/// </summary>
		public void FindJargonBasedDTLBody(Provision provision, Location dtLLoc)
		{
			Location dtLJarg = DTLJargon.Location;
			if (DTLJargon.HasAnyOfTypes(JargonType.FollowingDefinitionJargon))
			{
				MainElement defTextElem = new MainElement();
				defTextElem.Provision = provision;
				Location defTextLoc = new Location();
				if(provision.GetFollowingDefinitionTextLocation(dtLJarg, ref defTextLoc, m_maxLengthOfDefText) ||
					provision.PrecedesEmbeddedProvision(dtLJarg, ref defTextLoc))
				{
					defTextLoc.Type = LocationType.UNKNOWN_ELEMENT;
					defTextElem.Location=defTextLoc;
					DefinitionText=defTextElem;
				}
			}
			else if (DTLJargon.HasAnyOfTypes(JargonType.PrecedingDefinitionJargon))
			{
				MainElement defTextElem = new MainElement();
				defTextElem.Provision = provision;
				Location defTextLoc = new Location();
				// The result is not checked, so DefinitionText is set even if no preceding text
				// was found. An empty span then leaves it null through the DefinitionText setter.
				provision.GetPrecedDefTextLoc(dtLJarg, ref defTextLoc, m_maxLengthOfDefText);
				defTextLoc.Type = LocationType.UNKNOWN_ELEMENT;
				defTextElem.Location = defTextLoc;
				DefinitionText = defTextElem;
			}
		}

		#endregion
		#region Methods For Dup Matching

		public override void GetSourceStemmedCodes(out UIntArray wordArray)
		{
			// Codes are computed on first use and cached. Later text changes are not reflected in
			// the cache.
			if (m_stemmedWordCodes == null)
				GetStemmedWordCodes(out m_stemmedWordCodes, false);
			wordArray = m_stemmedWordCodes;
		}

		public bool MatchesStemmedText(UIntArray otherArray)
		{
			if (m_stemmedWordCodes == null)
				GetStemmedWordCodes(out m_stemmedWordCodes, false);
			return m_stemmedWordCodes.IsSame(otherArray);
		}

		public override bool MatchesOriginalText(UIntArray otherArray)
		{
			if (m_originalWordCodes == null)
			{
				m_originalWordCodes = new UIntArray();
				GetOriginalWordCodes(ref m_originalWordCodes);
			}
			return m_originalWordCodes.IsSame(otherArray);
		}

		#endregion
		#region Initialization
		private void InitConfigurableVars()
		{
			Configuration.Configuration config = Configuration.Configuration.Instance;
			m_maxLengthOfDefText = config.DefinitionText_MaxLengthofDefText;
			m_maxLengthSecondaryDefText = config.DefinitionText_MaxLengthSecondaryDefText;
			m_secondaryDefTextFollowingParens = config.DefinitionText_SecondaryDefTextFollowingParen;
		}

		#endregion
	}
}
