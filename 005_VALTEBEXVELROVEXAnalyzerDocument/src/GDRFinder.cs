using System;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Configuration;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <summary>
	/// Summary description for GDRFinder.
	/// </summary>
	public class GDRFinder
	{
		// local cache of params not stored in CommonParameters, cached to avoid
		// having to search the parameter list each time for one of these params
		private int m_gdrDistRule1Param1 = -1;
		private int m_gdrDistRule1Param2 = -1;
		private int m_gdrDistRule2Param1 = -1;
		private int m_gdrDistRule2Param2 = -1;
		private int m_gdrDistRule3Param1 = -1;
		private int m_gdrDistRule4Param1 = -1;
		private int m_gdrDistRule4Param2 = -1;
		private int m_gdrDistRule5Param1 = -1;
		private int m_gdrDistRule5Param2 = -1;
		private int m_gdrDistRule6Param1 = -1;
		private int m_gdrDistRule6Param2 = -1;
		private int m_gdrDistRule7Param1 = -1;
		private int m_gdrDistRule7Param2 = -1;
		private int m_gdrDistRule7Param3 = -1;
		private int m_gdrDistRule8Param1 = -1;
		private int m_gdrDistRule8Param2 = -1;
		private int m_gdrDistRule9Param1 = -1;
		private int m_gdrDistRule9Param2 = -1;
		private int m_gdrDistRule10Param1 = -1;
		private int m_gdrDistRule10Param2 = -1;

		private Provision m_provision;
		private Instrument m_instrument;
		private Jargon m_jargon;
		//Since Stages are logged a lot and the call 
		//to check whether a stage needs logging check array
		//(that might grow later) each time, it should be a 
		//faster implementation to call the methof just once 
		//for each class and reuse it
		private bool m_isStageLogged = false;
		/// <summary>
		/// Property Provision (Provision_SA get)
		/// </summary>
		public Provision Provision
		{
			get
			{
				return m_provision;
			}
		}

		/// <summary>
		/// return the current instrument
		/// </summary>
		public Instrument CurrentInstrument
		{
			get
			{
				return m_instrument;
			}
		}


		/// <summary>
		/// Property GDRJargon (Jargon_SA get; set;)
		/// </summary>
		public Jargon GDRJargon
		{
			get
			{
				return m_jargon;
			}
			set
			{
				m_jargon = value;
			}
		}

		/// <summary>
		/// Property JargonList (Provision_SA get)
		/// </summary>
		public JargonList JargonList
		{
			get
			{
				// Every access goes through Provision, so a null provision passed to the
				// constructor fails only on first use.
				return Provision.JargonList;
			}
		}

		/// <summary>
		/// Property SectionReferences (CrossReferenceList_SA get)
		/// </summary>
		public CrossReferenceList SectionReferences
		{
			get
			{
				return Provision.SectionReferences;
			}
		}


		public GDRFinder(Provision provision, Instrument instrument)
		{
			m_provision = provision;
			m_instrument = instrument;
			// The logging switch is read once here. A logging change made after construction does
			// not reach this finder.
			m_isStageLogged = Logger.Logger.IsStageLogged(LogStage.GDR_FINDER);
			// Reads every distance once per finder, so the rules never see the -1 field defaults.
			// Each config change needs a new GDRFinder.
			InitConfigurableVars();
		}

		/// <summary>
		/// Method FindGDR
		/// </summary>
		public bool FindGDR()
		{
			if(m_isStageLogged)
			{
				Logger.Logger.LogStage(LogStage.GDR_FINDER,"**************");
				Logger.Logger.LogStageFormat(LogStage.GDR_FINDER,"{0}",Provision.GetElementText());
			}
			bool bFound = false;
			// examine all the instrumenting jargon :   
			foreach (Jargon jargon in JargonList)
			{
				// if instrumenting jargon found
				if (jargon.HasType(JargonTypes.GDR))
				{
					// save it in case one of the rules needs it
					GDRJargon = jargon;
					if(m_isStageLogged)
					{
						Logger.Logger.LogStageFormat(LogStage.GDR_FINDER,"*** found {0}: {1}", GDRJargon.GetElementText(), JargonTypes.GDR.ToString());
					}
					// then apply rules one after the other
					if (RuleOne())
						return true;
					if (RuleTwo())
						return true;
					if (RuleThree())
						return true;
					if (RuleFour())
						return true;
					if (RuleFive())
						return true;
					if (RuleSix())
						return true;
					if (RuleSeven())
						return true;
					if (RuleEight())
						return true;
					if (RuleNine())
						return true;
					if (RuleTen())
						return true;
					// if none of the above rules is applicable
					// the attemt to find GDR has failed
				}
			}
			// bFound is never set, so this always returns false. Success returns early from inside
			// the loop, after SetGDR has already written the instrument.
			return bFound;
		}

		#region rule 1
		//format:
		//WORD BEING ANALYZED: GDR_JARGON
		//rule 1: HEREIN_JARGON or SELF_REFERENCE - INSTRUMENT_PART_JARGON - LAW/CROSSDOCUMENT REFERENCE
		/// <summary>
		/// Method RuleOne
		/// </summary>
		private bool RuleOne()
		{
			// search backward for herein jargon so param1 is the search units, param2 is the distance
			Element elem = JargonList.SearchBackward(JargonTypes.HEREIN_JARGON, GDRJargon.Location,m_gdrDistRule1Param2);
			if (elem != null)
				GDRInform(1, elem, "herein_jargon");
			else
			{
				// if not found, search for self reference
				elem = SectionReferences.SearchForSelfRefBackward(GDRJargon.Location,m_gdrDistRule1Param2);
				if (elem != null)
					GDRInform(1, elem, "self ref");
			}
			if (elem != null)
			{
				// if one of the two was found search backward for instrument part jargon
				elem = JargonList.SearchBackward(JargonTypes.GDR_PRECEDING_JARGON, elem.Location,m_gdrDistRule1Param1);
				if (elem != null)
				{	// if instrument part jargon found,
					GDRInform(1, elem, "gdr_preceding_jargon");
					// search forward for a crossdocument reference - name it GDR
					SectionReference gdr = SectionReferences.SearchForCrossDocForward(GDRJargon.Location);
					if ((gdr != null) && (gdr.IsCrossInstrumentReference() == false))
					{
						SetGDR(1, gdr);
						return true;
					}
				}
			}
			return false;
		}
		#endregion

		#region rule 2
		//format:
		//WORD BEING ANALYZED: GDR_JARGON
		//rule 2: GDR_FOLLOWING_JARGON/GDR_USED_JARGON - HEREIN_JARGON/SELF_REFERENCE ((- REFERENCE_KEY_JARGON               ) or (, not only)) - LAW/CROSSDOCUMENT REFERENCE
		/// <summary>
		/// Method RuleTwo
		/// </summary>
		private bool RuleTwo()
		{
			//search forward for instrument part jargon so param1 is the search units, param2 is the distance
			Element elem = JargonList.SearchForward(JargonTypes.GDR_FOLLOWING_JARGON, GDRJargon.Location,m_gdrDistRule2Param1);
			if (elem != null)
				GDRInform(2, elem, "gdr_following_jargon");
			else
			{
				// if not found, search forward for "gdr_used" jargon like
				// 'to the best knowledge of Applicant (GDR_JARGON), the information (GDR_USED_JARGON) ... '
				elem = JargonList.SearchForward(JargonTypes.GDR_USED_JARGON, GDRJargon.Location,m_gdrDistRule2Param1);
				if (elem != null)
				GDRInform(2, elem, "gdr_used_jargon");
			}
			if (elem != null)
			{
				// if one of the two was found search forward for herein jargon
				Element next = JargonList.SearchForward(JargonTypes.HEREIN_JARGON, elem.Location,m_gdrDistRule2Param2);
				if (next != null)
					GDRInform(2, next, "herein_jargon");
				else
				{
					// if not found, search for self reference
					next = SectionReferences.SearchForSelfRefForward(elem.Location,m_gdrDistRule2Param2);
					if (next != null)
						GDRInform(2, next, "self ref");
				}
				if (next != null)
				{
					// if herein jargon found search forward for crossdocument reference - name it GDR
					SectionReference gdr = SectionReferences.SearchForCrossDocForward(next.Location);
					if ((gdr != null) && (gdr.IsCrossInstrumentReference() == false))
					{
						SetGDR(2, gdr);
						return true;
					}
				}
			}
			return false;
		}
		#endregion

		#region rule 3
		//format:
		//WORD BEING ANALYZED: GDR_JARGON
		//rule 3: GDR_PRECEDING_JARGON - LAW/CROSSDOCUMENT_REFERENCE
		/// <summary>
		/// Method RuleThree
		/// </summary>
		private bool RuleThree()
		{
			// search backward instrument part jargon so param1 is the search units , param2 is the distance
			Element elem = JargonList.SearchBackward(JargonTypes.GDR_PRECEDING_JARGON, GDRJargon.Location,m_gdrDistRule3Param1);
			if (elem != null)
			{
				GDRInform(3, elem, "gdr_preceding_jargon");
				// search forward for a crossdocument reference - name it GDR
				SectionReference gdr = SectionReferences.SearchForCrossDocForward(GDRJargon.Location);
				if ((gdr != null) && (gdr.IsCrossInstrumentReference() == false))
				{
					SetGDR(3, gdr);
					return true;
				}
			}
			return false;
		}
		#endregion

		#region rule 4
		//format:
		//WORD BEING ANALYZED: GDR_JARGON
		//rule 4: CROSSDOCUMENT_REFERENCE - HEREIN_JARGON - GDR_FOLLOWING_EXTENDED_AR_JARGON
		/// <summary>
		/// Method RuleFour
		/// </summary>
		private bool RuleFour()
		{
			// search forward for crossdocument reference so param1 is the search units , param2 is the distance
			SectionReference elem = SectionReferences.SearchForCrossDocForward(GDRJargon.Location,m_gdrDistRule4Param1);
			if ((elem != null) && (elem.IsCrossInstrumentReference() == false))
			{
				GDRInform(4, elem, "xdoc ref");
				// if found search forward for herein jargon
				Element next = JargonList.SearchForward(JargonTypes.XDOC_THEREIN_JARGON, elem.Location,m_gdrDistRule4Param2);
				if (next != null)
					GDRInform(4, next, "xdoc_therein_jargon");
				else
				{
					// if therein not found search for gdr jargon
					next = JargonList.SearchForward(JargonTypes.GDR_FOLLOWING_EXTENDED_AR_JARGON, elem.Location,m_gdrDistRule4Param2);
					if (next != null)
						GDRInform(4, next, "gdr_following_extended_ar_jargon");
				}
				if (next != null)
				{
					//if both were found name elem GDR
					SetGDR(4, elem);
					return true;
				}
			}
			return false;
		}
		#endregion

		#region rule 5
		//format:
		//WORD BEING ANALYZED: GDR_JARGON
		//rule 5: DTL_REFERENCE_JARGON -  (LAW/CROSSDOCUMENT_REFERENCE or (CROSSDOCUMENT_REFERENCE with references to law and/or rule) or CROSSDOCUMENT)
		/// <summary>
		/// Method RuleFive
		/// </summary>
		private bool RuleFive()
		{
			// search forward for DTL jargon so param1 is the search units , param2 is the distance
			Element elem = JargonList.SearchForward(JargonTypes.DTL_REFERENCE_JARGON, GDRJargon.Location, m_gdrDistRule5Param1);
			bool bIdenticalPreviousTypeFound = false;
			MainElementList QuotedTerms = new MainElementList();

			if (elem != null)
			{
				// True when CLAIM jargon sits at word distance -1 from the DTL jargon. Further
				// down, this drops a law reference found by this rule.
				bIdenticalPreviousTypeFound = JargonList.FindAtWordDistance(elem, -1, JargonTypes.CLAIM) != null;
				GDRInform(5, elem, "DTL_reference_jargon");
				SectionReference gdr = null;

				// Davinci format problems exist in the following pattern:
				//  `GDR will hereinafter be referred to with an abbreviation, and soon after, a doc ref'
				// 
				// This leads to misidentification of the doc reference because the quoted term document references
				// use `xx', not `yy' (WR # 647041 & 651658)
				MainElement qte = Provision.QuotedTerms.FindElementOfTypeBeforeInSameSent(LocationType.QUOTES, GDRJargon.Location.Start);
				// The quoted term is looked up before the GDR jargon in the same sentence. If it
				// is at or behind that jargon in content-bearing words, rule 5 gives up. FindGDR
				// still goes on to rule 6.
				if ( (qte != null) && ( qte.GetContentBearingWordDistance(GDRJargon) <= 0) )
				{
					return false; // this means this combination of jargon types we're looking at are in the same abbrev sentence
				}

				// determine if portion of DTL statement includes a quoted term prior to the DTL jargon reference
				// within the "DTL Statement+"
				Location NeedSpace = new Location(GDRJargon.Location.End, elem.Location.Start);
				Provision.QuotedTerms.FindAllWithinLocation(NeedSpace, QuotedTerms);

				// look for cross document reference following DTL jargon - don't allow quoted terms to distract
				if (QuotedTerms.IsEmpty || GDRJargon.GetContentBearingWordDistance(QuotedTerms.Head) > 0)
				{		
					// look for cross document reference so
					// param2 is the search units, and is inclusive of all text remaining in the instrument
					// param3 is the distance, no parameter since XdocRef search dist is bracketed by forward and backward distance.
					gdr = SectionReferences.SearchForCrossDocForward(elem.Location, m_gdrDistRule5Param2);
					if (gdr == null)
					{
						// look for xref to law
						int notused = -1; // RemoteLawReference tells us how far it looked, not needed here.
						// Second attempt, made only when no plain cross-document reference was
						// found: a law reference within the same Param2 distance.
						gdr = SectionReferences.SearchForCrossDocForward(ref notused , LocationType.LAW_REF, elem.Location, m_gdrDistRule5Param2);
					}
					if ((gdr != null) && (gdr.Provision.ParentheticalTerms.Count > 0))
					{
						// examine any parenthetical locations to make sure that gdr is not inside a parenthetical quoted term
						MainElementList PTerms = gdr.Provision.ParentheticalTerms;
						int iPTerm = 0;
						MainElement otherelem = PTerms.FindLastLocationWithin(gdr.Location, ref iPTerm);
						// Applies only when both the GDR jargon and the DTL jargon lie inside the
						// last parenthetical term that falls within the reference.
						if ((otherelem != null) && (GDRJargon.Location.ContainedIn(otherelem.Location)) && (elem.Location.ContainedIn(otherelem.Location)))
						{
							ElementList QTerms = gdr.Provision.QuotedTerms;
							Point position = new Point(otherelem.Location.Start);
							if ((QTerms.Count > 0 ? QTerms.FindLocation(false, position, ref iPTerm) : null) != null)
							{
								//then gdr xref is inside a quoted term (where the defining sentence contains gdr jargon, 
								//the defined sentence contains dtl jargon and the xref being checked as gdr is betw then)
								//so ignore it
								gdr = null;
								// Returns at once, so the UNKNOWN_ELEMENT fallback below is not
								// tried for this jargon.
								return false;
							}
						}
					}
					if (gdr == null)
					{
						// punt - look for unknown element (some non-high-confidence reference)
						int notused = -1; // RemoteLawReference tells us how far it looked, not needed here.
						// Last attempt: an unknown element is promoted to a reference. Its
						// location type is changed in place, so the Provision sees it as a law or
						// cross-doc reference from here on.
						gdr = SectionReferences.SearchForCrossDocForward(ref notused , LocationType.UNKNOWN_ELEMENT, elem.Location, m_gdrDistRule5Param2);
						if (gdr != null)
						{		
							if (gdr.IsLawReference)
							{
								gdr.Location.Type = LocationType.LAW_REF;
								// The element is inserted only once, at the head of the list. This
								// happens even if the checks below later reject it as the GDR.
								if (Provision.NewLawReferences.ContainsElement(gdr) == false)
									Provision.NewLawReferences.Insert(0, gdr); // until IsCrossInstrumentReference() is fixed, make this the prioritized head of the list.
							}
							else
							{
								gdr.Location.Type = LocationType.CROSSDOC_REF;
								if (Provision.NewCrossDocReferences.ContainsElement(gdr) == false)
									Provision.NewCrossDocReferences.Insert(0, gdr); // until IsCrossInstrumentReference() is fixed, make this the prioritized head of the list.
							}
						}
					}
					//At this point, we know we have a DTL jargon and we found a reference to law after that DTL jargon. We would give preference to a law reference if previously 
					// we found a DTL type of jargon but now since we found a law reference, lets clear the variable out with the comment in within proper brackets.
					// The previous DTL jargon type was supposedly usd from installing that the reference to law is wrong (in spite of us finding a law reference after one 
					// of the DTL type of jraon) because we have to give preference to a law reference when we see a reference to law
					if(bIdenticalPreviousTypeFound == true && gdr != null && gdr is CrossLawReference)
					{
						gdr = null;
					}
					// References that point into another instrument are never accepted as the GDR,
					// in this rule or in any other.
					if ((gdr != null) && (gdr.IsCrossInstrumentReference() == false))
					{
						// if cross document reference, name it GDR
						SetGDR(5, gdr);
						return true;
					}
				}
			}
			return false;
		}
		#endregion

		#region rule 6
		//format:
		//WORD BEING ANALYZED: GDR_JARGON
		//rule 6: XDOC_THEREIN_JARGON - GDR_PRECEDING_JARGON - CROSSDOCUMENT_REFERENCE
		/// <summary>
		/// Method RuleSix
		/// </summary>
		private bool RuleSix()
		{
			// search forward for XDOC_THEREIN_JARGON so param1 is the search units , param2 is the distance
			Element elem = JargonList.SearchForward(JargonTypes.XDOC_THEREIN_JARGON, GDRJargon.Location, m_gdrDistRule6Param2);
			if (elem != null)
			{
				GDRInform(6, elem, "xdoc_therein_jargon");
				// The backward search starts again at the GDR jargon, not at the therein jargon
				// just found. That match only serves as a precondition.
				elem = JargonList.SearchBackward(JargonTypes.GDR_PRECEDING_JARGON, GDRJargon.Location, m_gdrDistRule6Param1);
				if (elem != null)
				{
					GDRInform(6, elem, "gdr_preceding_jargon");
					// look for cross document reference
					// the distance has beeen determined when the XDOC_THEREIN_JARGON was searched forward for
					// we pass either 0, since we know where the therein jargon is...we wandt to search
					// absolutely preceeding from that - or pass 2, because there might be a paren remote
					// crossdoc ref define, between the the therein and the xdoc.. in which case we want that xdoc
					SectionReference gdr = SectionReferences.SearchForCrossDocBackward(elem.Location, 0, 1);
					if ((gdr != null) && (gdr.IsCrossInstrumentReference() == false))
					{
						SetGDR(6, gdr);
						return true;
					}
				}
			}
			return false;
		}
		#endregion

		#region rule 7
		//format:
		//WORD BEING ANALYZED: GDR_JARGON
		//rule 7: GDR_FOLLOWING_JARGON/GDR_USED_JARGON - HEREIN_JARGON/SELF_REFERENCE - GDR_FOLLOWING_JARGON/GDR_USED_JARGON/XDOC_THEREIN_JARGON/GDR_FOLLOWING_EXTENDED_AR_JARGON/CROSS_DOCUMENT_REFERENCE - CROSSDOCUMENT_REFERENCE
		/// <summary>
		/// Method RuleSeven
		/// </summary>
		private bool RuleSeven()
		{
			// search forward for instrument-part jargon if one found 
			Element elem = JargonList.SearchForward(JargonTypes.GDR_FOLLOWING_JARGON, GDRJargon.Location, m_gdrDistRule7Param1);
			if (elem != null)
				GDRInform(7, elem, "gdr_following_jargon");
			else
			{
				// if not found , search forward for instrument-used jargon
				// like 'to the best knowledge of Applicant (GDR_JARGON), the
				// information (GDR_USED_JARGON) ... '
				elem = JargonList.SearchForward(JargonTypes.GDR_USED_JARGON, GDRJargon.Location, m_gdrDistRule7Param1);
				if (elem != null)
					GDRInform(7, elem, "gdr_used_jargon");
			}
			// if one of the above was found
			if (elem != null)
			{
				// seach forward for herein jargon
				Element next = JargonList.SearchForward(JargonTypes.HEREIN_JARGON, elem.Location, m_gdrDistRule7Param2);
				if (next != null)
					GDRInform(7, next, "herein_jargon");
				else
				{
					// if herein jargon not found search for self reference
					next = SectionReferences.SearchForSelfRefForward(elem.Location, m_gdrDistRule7Param2);
					if (next != null)
						GDRInform(7, next, "self ref");
				}
				// if a herein or self reference was found
				if (next != null)
				{
					// search forward for intstrument-part or remote jargon
					elem = JargonList.SearchForward(JargonTypes.XDOC_THEREIN_JARGON, next.Location,m_gdrDistRule7Param3);
					// one of them may appear
					if (elem != null)
						GDRInform(7, elem, "xdoc_therein_jargon");
					else
					{
						// search forward for jargon  ( ... and to the extent referenced in the Instrument. )
						elem = JargonList.SearchForward(JargonTypes.GDR_FOLLOWING_EXTENDED_AR_JARGON, next.Location, m_gdrDistRule7Param3);
						if (elem != null)
							GDRInform(7, elem, "gdr_following_extended_ar_jargon");
					}
					// if one of the above was found
					if (elem != null)
					{
						// search backward for a cross documnt reference，the distance has beeen determined when the XDOC_THEREIN_JARGON
						// ws searchd forward for we pass either 0, since we know where the therein jargon is...we wandt to search
						// absolutely preceeding from that - or pass 2, because there might be a paren remote
						// crossdoc ref define, between the the therein and the xdoc.. in which case we want that xdoc
						SectionReference gdr = SectionReferences.SearchForCrossDocBackward(GDRJargon.Location, 0, 1);
						if ((gdr != null) && (gdr.IsCrossInstrumentReference() == false))
						{
							SetGDR(7, gdr);
							return true;
						}
					}
				}
			}
			return false;
		}
		#endregion

		#region rule 8
		//format:
		//WORD BEING ANALYZED: GDR_JARGON
		//rule 8: XDOC_THEREIN_JARGON - GDR_PRECEDING_EXTENDED_JARGON - CROSSDOCUMENT_REFERENCE
		/// <summary>
		/// Method RuleEight
		/// </summary>
		private bool RuleEight()
		{
			// search forward for a remote jargon
			Element elem = JargonList.SearchForward(JargonTypes.XDOC_THEREIN_JARGON, GDRJargon.Location, m_gdrDistRule8Param2);
			if (elem != null)
				GDRInform(8, elem, "xdoc_therein_jargon");
			else
			{
				// if not found ,search forward for jargon  ( ... and to the extent referenced in the Instrument. )
				elem = JargonList.SearchForward(JargonTypes.GDR_FOLLOWING_EXTENDED_AR_JARGON, GDRJargon.Location,m_gdrDistRule8Param2);
				if (elem != null)
					GDRInform(8, elem, "gdr_following_extended_ar_jargon");
			}
			// if one of the above was found
			if (elem != null)
			{
				// search backward for an xdoc pos ref jargon
				elem = JargonList.SearchBackward(JargonTypes.GDR_PRECEDING_EXTENDED_JARGON, GDRJargon.Location,m_gdrDistRule8Param1);
				if (elem != null)
				{
					// if it is found search backward for a cross documnt reference，the distance has beeen determined when the XDOC_THEREIN_JARGON
					// ws searchd forward which we pass either 0, since we know where the therein jargon is...we wandt to search
					// absolutely preceeding from that - or pass 2, because there might be a paren remote
					// crossdoc ref define, between the the therein and the xdoc.. in which case we want that xdoc
					GDRInform(8, elem, "gdr_preceding_extended_jargon");
					// The search starts at the preceding extended jargon, so the reference must
					// come before it.
					SectionReference gdr = SectionReferences.SearchForCrossDocBackward(elem.Location, 0, 1);
					if ((gdr != null) && (gdr.IsCrossInstrumentReference() == false))
					{
						SetGDR(8, gdr);
						return true;
					}
				}
			}

			return false;
		}
		#endregion

		#region rule 9
		//format:
		//WORD BEING ANALYZED: GDR_JARGON
		//rule 9: XDOC_THEREIN_JARGON - XDOC_THEREIN_JARGON/GDR_FOLLOWING_EXTENDED_AR_JARGON - CROSSDOCUMENT_REFERENCE
		/// <summary>
		/// Method RuleNine
		/// </summary>
		private bool RuleNine()
		{
			// search forward for a remote jargon
			Element elem = JargonList.SearchForward(JargonTypes.XDOC_THEREIN_JARGON, GDRJargon.Location, m_gdrDistRule9Param1 );
			if (elem != null) 
			{
				GDRInform(9, elem, "xdoc_therein_jargon");
				// if the one is found , search forward for a remote jargon
				Element next = JargonList.SearchForward(JargonTypes.XDOC_THEREIN_JARGON, elem.Location, m_gdrDistRule9Param2);
				if (next != null)
					GDRInform(9, next, "xdoc_therein_jargon");
				else
				{
					// if not found , search forward for jargon  ( ... and to the extent referenced in the Instrument. )
					next = JargonList.SearchForward(JargonTypes.GDR_FOLLOWING_EXTENDED_AR_JARGON, elem.Location, m_gdrDistRule9Param2);
					
				}
				// at least one of the above should be found
				if (next != null)
				{
					// if found search backward for a remote document which is the gdr
					// the distance has beeen determined when the XDOC_THEREIN_JARGON
					// ws searchd forward for we pass either 0, since we know where the therein jargon is...we wandt to search
					// absolutely preceeding from that - or pass 2, because there might be a paren remote
					// crossdoc ref define, between the the therein and the xdoc.. in which case we want that xdoc
					SectionReference gdr = SectionReferences.SearchForCrossDocBackward(GDRJargon.Location, 0, 1);
					if ((gdr != null) && (gdr.IsCrossInstrumentReference() == false))
					{
						SetGDR(9, gdr);
						return true;
					}
				}
			}
			return false;
		}
		#endregion

		#region rule 10
		//format:
		//WORD BEING ANALYZED: GDR_JARGON
		//rule 10: DTL_REFERENCE_JARGON - XDOC_THEREIN_JARGON - CROSSDOCUMENT_REFERENCE
		/// <summary>
		/// Method RuleTen
		/// </summary>
		private bool RuleTen()
		{
			// search forward for DTL referce like XREF jargon
			Element elem = JargonList.SearchForward(JargonTypes.DTL_REFERENCE_JARGON, GDRJargon.Location,m_gdrDistRule10Param1);
			if (elem != null)
			{
				GDRInform(10, elem, "DTL_reference_jargon");
				// Chained from the DTL jargon match, so the therein jargon must follow it within
				// Param2.
				elem = JargonList.SearchForward(JargonTypes.XDOC_THEREIN_JARGON, elem.Location,m_gdrDistRule10Param2);
				if (elem != null)
				{
					// if one is found
					GDRInform(10, elem, "xdoc_therein_jargon");
				// search backward toward for a remote document name it GDR
					SectionReference gdr = SectionReferences.SearchForCrossDocBackward(GDRJargon.Location, 0, 1);
					if ((gdr != null) && (gdr.IsCrossInstrumentReference() == false))
					{
						SetGDR(10, gdr);
						return true;
					}
				}
			}
			return false;
		}
		#endregion

		#region miscellaneous
		//logging method
		/// <summary>
		/// Method GDRInform
		/// </summary>
		private void GDRInform(int whichRule, Element elem, string what )
		{
			if (m_isStageLogged)	// do it only if the stage is to be logged
				Logger.Logger.LogStageFormat(LogStage.GDR_FINDER,"rule {0}: found {1}: {2}",whichRule.ToString(), elem.GetElementText(), what );
		}
		/// <summary>
		/// Method SetGDR
		/// </summary>
		private void SetGDR(int whichRule, SectionReference gdr)
		{
			// locate a GDR - this is the definition
			CurrentInstrument.GeneralDefinitionReference = gdr;
			if (m_isStageLogged)	// do it only if the stage is to be logged
				Logger.Logger.LogStageFormat(LogStage.GDR_FINDER,"rule {0}: found GDR: {1}", whichRule.ToString(), gdr.GetElementText());
		}
		#endregion

		/// <summary>
		/// Caches the needed configuration parameters that are not stored in 
		/// CommonParameters. This is done to prevent seeking disk through the 
		/// parameter list(present there) again and again.
		/// </summary>
		private void InitConfigurableVars()
		{
			// Each configured distance is stored one larger than its setting. With the default 2,
			// the backward search for GDR_PRECEDING_JARGON in rule 1 gets 3. A configured 0 still
			// gives a distance of 1.
			m_gdrDistRule1Param1 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule1Param1", 2));
			m_gdrDistRule1Param2 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule1Param2", 5));
			m_gdrDistRule2Param1 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule2Param1", 8));
			m_gdrDistRule2Param2 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule2Param2", 3));
			m_gdrDistRule3Param1 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule3Param1", 3));
			m_gdrDistRule4Param1 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule4Param1", 8));
			m_gdrDistRule4Param2 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule4Param2", 20));
			m_gdrDistRule5Param1 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule5Param1", 20));
			m_gdrDistRule5Param2 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule5Param2", 6));
			m_gdrDistRule6Param1 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule6Param1", 5));
			m_gdrDistRule6Param2 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule6Param2", 20));
			m_gdrDistRule7Param1 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule7Param1", 8));
			m_gdrDistRule7Param2 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule7Param2", 3));
			m_gdrDistRule7Param3 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule7Param3", 20));
			m_gdrDistRule8Param1 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule8Param1", 3));
			m_gdrDistRule8Param2 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule8Param2", 20));
			m_gdrDistRule9Param1 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule9Param1", 8));
			m_gdrDistRule9Param2 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule9Param2", 20));
			m_gdrDistRule10Param1 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule10Param1", 20));
			m_gdrDistRule10Param2 = 1 + (AnalyzerParameter.GetValue("GDR Identification:gdrDistRule10Param2", 6));
		}

	}
}
