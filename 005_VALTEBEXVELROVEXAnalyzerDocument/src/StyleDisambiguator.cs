using System;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <summary>
	/// Used to handle location values
	/// </summary>
	public class StyleDisambiguator
	{
		/// <summary>
		/// mask for getting the skip count only
		/// </summary>
		public const int MASK_SKIP_COUNT = 0x7F;

		/// <summary>
		/// A flag for noting whether we found a prev
		/// reference item while doing the disambiguation
		/// analysis
		/// </summary>
		public const int FLAG_FOUND_PREV = 0x0100;

		/// <summary>
		/// A flag for noting whether we found a next
		/// reference item while doing the disambiguation
		/// analysis
		/// </summary>
		public const int FLAG_FOUND_NEXT = 0x0200;

		/// <summary>
		/// A flag for noting whether this item has 
		/// been disambiguated or not.
		/// </summary>
		public const int FLAG_DISAMBIGUATED = 0x0400;

		/// <summary>
		/// The list we will process
		/// </summary>
		private SectionNumberTextList 
			m_DisambiguateList = null;

		/// <summary>
		/// The range to check in either direction
		/// for items that might be used to disambiguate
		/// the "i" or "ii" problem.
		/// </summary>
		public int DisambiguationRange
		{
			get
			{
				return Configuration.Configuration.Instance.DocumentAnalysis_DisambigRange;
			}
		}

		/// <summary>
		/// These are the comparator objects used for
		/// comparing parts of a section number to tell
		/// what we need to check for in the disambiguation
		/// process
		/// </summary>
		private DisambiguatorComparer[]
			m_comparitorsII = new DisambiguatorComparer[] 
			{
				new DisambiguatorComparer("i", SectionNumberStyle.None, "ii", SectionNumberStyle.Roman, "iii", SectionNumberStyle.None, SectionNumberStyle.Roman),
				new DisambiguatorComparer("hh", SectionNumberStyle.None, "ii", SectionNumberStyle.DoubleAlpha, "jj", SectionNumberStyle.None, SectionNumberStyle.Roman),
			};

		/// <summary>
		/// These are the comparator objects used for
		/// comparing parts of a section number to tell
		/// what we need to check for in the disambiguation
		/// process
		/// </summary>
		private DisambiguatorComparer[]
			m_comparitorsI = new DisambiguatorComparer[] 
			{
				new DisambiguatorComparer(string.Empty, SectionNumberStyle.None, "i", SectionNumberStyle.Roman, "ii", SectionNumberStyle.Roman, SectionNumberStyle.Roman),
				new DisambiguatorComparer("h", SectionNumberStyle.None, "i", SectionNumberStyle.Alpha, "j", SectionNumberStyle.None, SectionNumberStyle.Roman),
			};

		/// <summary>
		/// These are the comparator objects used for
		/// comparing parts of a section number to tell
		/// what we need to check for in the disambiguation
		/// process
		/// </summary>
		private DisambiguatorComparer[]
			m_comparitorsV = new DisambiguatorComparer[] 
			{
				new DisambiguatorComparer("iv", SectionNumberStyle.None, "v", SectionNumberStyle.Roman, "vi", SectionNumberStyle.None, SectionNumberStyle.Roman),
				new DisambiguatorComparer("u", SectionNumberStyle.None, "v", SectionNumberStyle.Alpha, "w", SectionNumberStyle.None, SectionNumberStyle.Roman),
			};


		/// <summary>
		/// These are the comparator objects used for
		/// comparing parts of a section number to tell
		/// what we need to check for in the disambiguation
		/// process
		/// </summary>
		private DisambiguatorComparer[]
			m_comparitorsW = new DisambiguatorComparer[] 
			{
				new DisambiguatorComparer("v", SectionNumberStyle.Alpha, "w", SectionNumberStyle.Alpha, "x", SectionNumberStyle.Alpha, SectionNumberStyle.AlphaW),
			};

		/// <summary>
		/// These are the comparator objects used for
		/// comparing parts of a section number to tell
		/// what we need to check for in the disambiguation
		/// process
		/// </summary>
		private DisambiguatorComparer[]
			m_comparitorsX = new DisambiguatorComparer[] 
			{
				new DisambiguatorComparer("ix", SectionNumberStyle.None, "x", SectionNumberStyle.Roman, "xi", SectionNumberStyle.None, SectionNumberStyle.AlphaX),
				new DisambiguatorComparer("w", SectionNumberStyle.Alpha, "x", SectionNumberStyle.Alpha, "y", SectionNumberStyle.Alpha, SectionNumberStyle.AlphaX),
				new DisambiguatorComparer("w", SectionNumberStyle.AlphaW, "x", SectionNumberStyle.AlphaW, "y", SectionNumberStyle.AlphaW, SectionNumberStyle.AlphaX),
				new DisambiguatorComparer(string.Empty, SectionNumberStyle.None, "x", SectionNumberStyle.AlphaX, "y", SectionNumberStyle.None, SectionNumberStyle.AlphaX),
			};

		/// <summary>
		/// These are the comparator objects used for
		/// comparing parts of a section number to tell
		/// what we need to check for in the disambiguation
		/// process
		/// </summary>
		private DisambiguatorComparer[]
			m_comparitorsY = new DisambiguatorComparer[] 
			{
				new DisambiguatorComparer("x", SectionNumberStyle.Alpha, "y", SectionNumberStyle.Alpha, "z", SectionNumberStyle.Alpha, SectionNumberStyle.AlphaY),
				new DisambiguatorComparer("x", SectionNumberStyle.AlphaW, "y", SectionNumberStyle.AlphaW, "z", SectionNumberStyle.AlphaW, SectionNumberStyle.AlphaY),
				new DisambiguatorComparer("x", SectionNumberStyle.AlphaX, "y", SectionNumberStyle.AlphaX, "z", SectionNumberStyle.AlphaX, SectionNumberStyle.AlphaY),
			};

		/// <summary>
		/// These are the comparator objects used for
		/// comparing parts of a section number to tell
		/// what we need to check for in the disambiguation
		/// process
		/// </summary>
		private DisambiguatorComparer[]
			m_comparitorsZ = new DisambiguatorComparer[] 
			{
				new DisambiguatorComparer("y", SectionNumberStyle.Alpha, "z", SectionNumberStyle.Alpha, string.Empty, SectionNumberStyle.None, SectionNumberStyle.Alpha),
				new DisambiguatorComparer("y", SectionNumberStyle.AlphaW, "z", SectionNumberStyle.AlphaW, string.Empty, SectionNumberStyle.None, SectionNumberStyle.Alpha),
				new DisambiguatorComparer("y", SectionNumberStyle.AlphaX, "z", SectionNumberStyle.AlphaX, string.Empty, SectionNumberStyle.None, SectionNumberStyle.Alpha),
				new DisambiguatorComparer("y", SectionNumberStyle.AlphaY, "z", SectionNumberStyle.AlphaY, string.Empty, SectionNumberStyle.None, SectionNumberStyle.Alpha),
			};

		/// <summary>
		/// These are the comparator objects used for
		/// comparing parts of a section number to tell
		/// what we need to check for in the disambiguation
		/// process
		/// </summary>
		private DisambiguatorComparer[]
			m_comparitorsXX = new DisambiguatorComparer[] 
			{
				new DisambiguatorComparer("xix", SectionNumberStyle.None, "xx", SectionNumberStyle.Roman, "xxi", SectionNumberStyle.None, SectionNumberStyle.DoubleAlpha),
				new DisambiguatorComparer("ww", SectionNumberStyle.None, "xx", SectionNumberStyle.DoubleAlpha, "yy", SectionNumberStyle.None, SectionNumberStyle.DoubleAlpha),
			};

		/// <summary>
		/// Construct an empty object
		/// </summary>
		public StyleDisambiguator()
		{
			// The empty list lets every pass run without a null check; DisambiguateStyles on it
			// changes nothing.
			m_DisambiguateList = new SectionNumberTextList();
		}

		/// <summary>
		/// Construct an object for use in disambiguation
		/// analysis
		/// </summary>
		/// <param name="list">
		/// list to be disambiguated
		/// </param>
		public StyleDisambiguator(
			SectionNumberTextList list)
		{
			//copy the reference over
			m_DisambiguateList = list;
		}

		/// <summary>
		/// This routine is used as a convenience to cast the parent of the
		/// passed object to the node type that we typically will need.
		/// </summary>
		/// <param name="sectionNumber">part of section number to process</param>
		/// <returns>parent of the section number cast as a node object</returns>
		public NumerationNode GetNode(
			SectionNumberText sectionNumber)
		{
			return sectionNumber.Node;
		}

		// -------------------------------------------
		// flag handling
		// -------------------------------------------

		/// <summary>
		/// clear all the disambiguation flag information
		/// </summary>
		/// <param name="sectionNumber">the object to be set</param>
		public void ClearFlags(
			SectionNumberText sectionNumber)
		{
			sectionNumber.DisambiguationFlags = 0;
		}

		/// <summary>
		/// get the skip count
		/// </summary>
		/// <param name="sectionNumber">the object to be queried</param>
		/// <returns>the skip count recorded</returns>
		public int GetSkipCount(
			SectionNumberText sectionNumber)
		{
			// Bits 0-6 hold the skip count, so it ranges 0 to 127; the flags sit above it at
			// 0x100, 0x200 and 0x400.
			return MASK_SKIP_COUNT & sectionNumber.DisambiguationFlags;
		}

		/// <summary>
		/// determine whether found a prev flag was set
		/// </summary>
		/// <param name="sectionNumber">the object to be queried</param>
		/// <returns>true if found prev flag is set, otherwise false</returns>
		public bool FoundPrev(
			SectionNumberText sectionNumber)
		{
			return FLAG_FOUND_PREV == (FLAG_FOUND_PREV & sectionNumber.DisambiguationFlags);
		}

		/// <summary>
		/// set the flag indicating we found a prev
		/// </summary>
		/// <param name="sectionNumber">the object to be set</param>
		public void SetFoundPrev(
			SectionNumberText sectionNumber)
		{
			  sectionNumber.DisambiguationFlags |= FLAG_FOUND_PREV;
		}

		/// <summary>
		/// clear the flag indicating we found a prev,
		/// together with the skip count bits
		/// </summary>
		/// <param name="sectionNumber">the object to be cleared</param>
		public void ClearFoundPrev(
			SectionNumberText sectionNumber)
		{
			//every bit below FLAG_FOUND_NEXT is cleared
			sectionNumber.DisambiguationFlags &= ~(FLAG_FOUND_NEXT - 1);
		}

		/// <summary>
		/// determine whether found a next flag was set
		/// </summary>
		/// <param name="sectionNumber">the object to be queried</param>
		/// <returns>true if found next flag is set, otherwise false</returns>
		public bool FoundNext(
			SectionNumberText sectionNumber)
		{
			return FLAG_FOUND_NEXT == (FLAG_FOUND_NEXT & sectionNumber.DisambiguationFlags);
		}

		/// <summary>
		/// set the flag indicating we found a next
		/// </summary>
		/// <param name="sectionNumber">the object to be set</param>
		public void SetFoundNext(
			SectionNumberText sectionNumber)
		{
			sectionNumber.DisambiguationFlags |= FLAG_FOUND_NEXT;
		}

		/// <summary>
		/// clear the flag indicating we found next,
		/// together with the found prev flag and the skip count bits
		/// </summary>
		/// <param name="sectionNumber">the object to be cleared</param>
		public void ClearFoundNext(
			SectionNumberText sectionNumber)
		{
			//every bit below FLAG_DISAMBIGUATED is cleared
			sectionNumber.DisambiguationFlags &= ~(FLAG_DISAMBIGUATED - 1);
		}

		/// <summary>
		/// determine whether is disambiguated flag was set
		/// </summary>
		/// <param name="sectionNumber">the object to be queried</param>
		/// <returns>true if is disambiguated flag is set, otherwise false</returns>
		public bool IsDisambiguated(
			SectionNumberText sectionNumber)
		{
			return FLAG_DISAMBIGUATED == (FLAG_DISAMBIGUATED & sectionNumber.DisambiguationFlags);
		}

		/// <summary>
		/// set the flag indicating section number has been disambiguated
		/// </summary>
		/// <param name="sectionNumber">the object to be set</param>
		public void SetDisambiguated(
			SectionNumberText sectionNumber)
		{
			sectionNumber.DisambiguationFlags |= FLAG_DISAMBIGUATED;
		}

		/// <summary>
		/// Perform analysis to determine style of i and ii items.
		/// This analysis works from lower to higher ordinals.
		/// </summary>
		public void DisambiguateStyles()
		{
			//start with i<->ii
			DisambiguateII();
			// The order of passes matters: later tables test styles set by earlier passes. The X
			// table expects AlphaW from the W pass, and the Y and Z tables expect AlphaX and
			// AlphaY from the passes before them.
			DisambiguateI();
			DisambiguateV();
			DisambiguateW();
			DisambiguateX();
			DisambiguateY();
			DisambiguateZ();
			DisambiguateXX();
		}

		/// <summary>
		/// Disambiguate this style
		/// </summary>
		private void DisambiguateII()
		{
			// Each pass first clears all flags, so FLAG_DISAMBIGUATED only protects items within a
			// single pass, not across passes.
			this.Disambiguate(m_comparitorsII);
		}

		/// <summary>
		/// Disambiguate this style
		/// </summary>
		private void DisambiguateI()
		{
			this.Disambiguate(m_comparitorsI);
		}

		/// <summary>
		/// Disambiguate this style
		/// </summary>
		private void DisambiguateV()
		{
			this.Disambiguate(m_comparitorsV);
		}

		/// <summary>
		/// Disambiguate this style
		/// </summary>
		private void DisambiguateW()
		{
			this.Disambiguate(m_comparitorsW);
		}

		/// <summary>
		/// Disambiguate this style
		/// </summary>
		private void DisambiguateX()
		{
			this.Disambiguate(m_comparitorsX);
		}

		/// <summary>
		/// Disambiguate this style
		/// </summary>
		private void DisambiguateY()
		{
			this.Disambiguate(m_comparitorsY);
		}

		/// <summary>
		/// Disambiguate this style
		/// </summary>
		private void DisambiguateZ()
		{
			this.Disambiguate(m_comparitorsZ);
		}

		/// <summary>
		/// Disambiguate this style
		/// </summary>
		private void DisambiguateXX()
		{
			this.Disambiguate(m_comparitorsXX);
		}

		/// <summary>
		/// clear the flags used in the disambiguation process
		/// </summary>
		private void ClearDisambigFlags()
		{
			//clear the flags set for this disambiguation
			foreach (SectionNumberText sn in m_DisambiguateList)
			{
				this.ClearFlags(sn);
			}
		}

		/// <summary>
		/// Perform the disambiguation based on the given comparitor
		/// </summary>
		/// <remarks>
		/// This routine executes what appears to be a complex algorithm for the
		/// disambiguation task. There are several test cases, particularly in
		/// the LaborRelations file which provide important validation about the cases in
		/// which the disambiguation actually works. One important requirement of the
		/// current task is that it be efficient. When processing documents the size of
		/// labor relations, the process of checking high and low section numbers and
		/// disambiguating i and ii could become much more complex as the number of
		/// paths that needed to be handled increased. For this reason, the routine
		/// has been constrained to comparing section numbers of like numeration type. So,
		/// as an example, ii (2d) vs. ii (2c) will be checked. Checking ii (2d)
		/// vs. x (8a) and so on would cause an explosion of decision
		/// paths and an inefficient algorithm that will take too long to process large
		/// documents. If section numbers of the numeration types sought are not found
		/// in a given number of containers on either side of the item being checked,
		/// then no checking is done.
		/// </remarks>
		/// <param name="aComparitors"></param>
		private void Disambiguate(
			DisambiguatorComparer[] aComparitors)
		{
			//clear any flags set for this disambiguation
			this.ClearDisambigFlags();

			//start at the "lowest ordinal" so we know which direction to go
			//so as not to recompare items
			for (int i = 0;i < m_DisambiguateList.Count;i++)
			{
				//get the next i or ii item
				SectionNumberText sn = m_DisambiguateList[i];

				//see if at a starting location
				if (sn.StartsProv && !this.IsDisambiguated(sn))
				{
					//see if a roman numeral
					// compare types is second approximate evaluation
					// we need to work with these types to also
					// handle capitalization of the roman numberals
					SectionNumberTextPart snp = sn.LastPart;

					//see if one of the comparator indexes
					bool found  = false;
					foreach (DisambiguatorComparer dc in aComparitors)
					{
						// The first comparator whose Text matches sets the default style. That
						// style stays even if no neighbour later confirms it.
						if (string.Compare(snp.Text, dc.Text, StringComparison.OrdinalIgnoreCase) == 0)
						{
							//found what we were looking
							//for
							snp.Style = dc.DefaultStyle;
							found = true;
							break;
						}
					}

					//if was one of the special ones
					if (found)
					{
						//the higher end index to be checked
						int checkHigh = i - 1;

						//the lower end index to be checked
						int checkLow = i + 1;

						//skip count is the int number of 
						//SectionNumberText items skipped
						//before matching an item by the
						//comparitors

						int highSkipCount = 0;
						// "High" walks backward (index decreasing) and "low" walks forward. Each
						// direction keeps its own count of items examined, checked against
						// DisambiguationRange.
						int lowSkipCount = 0;

						//did the process complete itself
						bool done = false;

						//We never want to disambiguate from a section that has just been repealed.
						//A section number carrying a jargon prefix does not count against
						//the backward check range.
						bool doNotDisambiguate = false;

						string nodeJargon = sn.Provision.SectionJargonText;
						// A provision with jargon text starts with doNotDisambiguate set. The
						// backward skip count is then never incremented, so the range limit and
						// the highSkipCount == 1 roman checks do not apply in that direction.
						doNotDisambiguate = !string.IsNullOrEmpty(nodeJargon);

						//loop in both directions as needed
						while ((done == false) && 
							((checkHigh >= 0) || (checkLow <= m_DisambiguateList.UpperBound)))
						{
							SectionNumberText prevMatch = null;
							int foundIndex = -1;
							//if looking for high
							if ((this.FoundPrev(sn) == false) && 
								(checkHigh >= 0))
							{
								//get the previous element
								bool takeAction = true;
								SectionNumberText prev = m_DisambiguateList[checkHigh];

								//keep from dispositioning ii sections as foo sections
								if (AreEmbeddedButNotInSameParagraph(prev, sn) || AreMainAndEmbedded(prev, sn))
								{
									// if we are looking at a quoted block element or table or heritage, we want to stop comparing this way
									checkHigh = -1;
									// A different embedded paragraph, or a main-body item before
									// an embedded one, ends the backward search for good.
									takeAction = false;
								}

								if (!doNotDisambiguate)
								{
									//a previous item with the same jargon
									//keeps the disambiguation allowed
									string prevJargon = prev.Provision.SectionJargonText;
									if (!string.IsNullOrEmpty(prevJargon) &&
										string.Compare(nodeJargon, prevJargon, StringComparison.OrdinalIgnoreCase) == 0)
									{
										doNotDisambiguate = false;
									}
								}

								if (takeAction && !AreMainAndEmbedded(sn, prev) && !doNotDisambiguate)
								{
									highSkipCount++;
									if (highSkipCount > this.DisambiguationRange)
									{
										checkHigh = -1;
										takeAction = false;
									}
								}

								// When the current item is in the main body and prev is embedded,
								// prev is stepped over without comparing.
								if (takeAction && AreMainAndEmbedded(sn, prev))
								{
									checkHigh--;
									continue;
								}

								else if (takeAction)
								{
									//NOTE: most Illinois revised statutes use _(i) and _(ii) formatting for this section. However
									//some will use _(j)-(l) for their lists, and then restart with _(i) and _(ii) in their depository section
									if (1 == highSkipCount && sn.IsIRoman())
									{
										// This runs only when prev is the first item counted
										// backward. If the list after the i continues prev's
										// letters at prev's margin, the i is left with its default
										// style and marked done. Both directions are closed so
										// that no further matching happens.
										if (DontDisambiguateIRomanOne(i, sn, prev))
										{
											checkHigh = -1;
											checkLow = m_DisambiguateList.UpperBound + 1;
											takeAction = false;
											this.SetDisambiguated(sn);
											continue;
										}
										else if (DontDisambiguateIRomanTwo(i, sn, prev))
										{
											checkHigh = -1;
											continue;
										}
									}

									//we want to only compare the same types
									//for comparison analysis
									if (this.CanCompareForDisambiguation(prev, sn))
									{
										for (int cpi = 0;cpi < aComparitors.Length;cpi++)
										{
											DisambiguatorComparer dc = aComparitors[cpi];
											if (! string.IsNullOrEmpty(dc.Prev))
											{
												bool compMatch = (string.Compare(snp.Text, dc.Text, StringComparison.OrdinalIgnoreCase) == 0);
												// A comparator with PrevStyle None accepts any style
												// on prev; otherwise prev's style must already equal
												// it. That is why earlier passes must run first.
												compMatch &= string.Compare(prev.LastPart.Text, dc.Prev, StringComparison.OrdinalIgnoreCase) == 0;
												compMatch &= (dc.PrevStyle == SectionNumberStyle.None ||
													prev.LastPart.Style == dc.PrevStyle);

												//ANALYSIS 10-12-2004
												//if one has an un-disambiguated roman thing like i
												//and we evaluate against something going before it
												//where the reference numeral requires some alpha e.g. h
												//this should never be allowed
												//1. An example of this is found in the following proceding text in 340 ILCS 20/3
												// (a) into:
												//  (i) Polychlorinated biphenyls (PCBs);
												//  (ii) Polychlorinated dibenzo-para-dioxins;
												//this creats the list:
												//i(a, has reasonable amount of style analysis, id = 0)
												//ii(a, style is roman (at risk), id = 1)
												//k(uses style is alpha for ii, id = 2)
												//j(surprisingly uses style of Alpha and is matched as the next one, but 'belongs' next to id = 2)
												//iii(a)
												//iv(a)
												//since the match id = 2 (the style of the k object) is hidden,
												//it forces ii(a) to remain indeterminent, due to the fact that
												//we are at danger of matching this item against "ii" and "k"
												//CHANGES:
												//For the moment we handle this case and do not allow
												//this roman to disambiguate against that which follows it
												if ( (!compMatch) &&
													(sn.FirstPart.Style == SectionNumberStyle.Roman) &&
													(dc.Style == SectionNumberStyle.Alpha) &&
													(sn.Node.EmbeddedLevel == 0) && (prev.Node.EmbeddedLevel == 0))
												{
													done = true;
													break;
												}

												if (compMatch)
												{
													this.SetDisambiguated(sn);
													this.SetFoundNext(prev);
													this.SetFoundPrev(sn);
													snp.Style = dc.Style;
													// The backward match is remembered so a later
													// forward match can be weighed against it by margin
													// distance.
													prevMatch = prev;
													foundIndex = cpi;
													done = true;
													break;
												}
											}
										}
									}

									//if we did not find what
									// we were looking for,
									//keep looking
									if (!done)
									{
										checkHigh--;
									}
								}
							}

							//if looking for low
							if ((this.FoundNext(sn) == false) && 
								(checkLow <=  m_DisambiguateList.UpperBound))
							{
								//get the next element
								bool takeAction = true;
								SectionNumberText next = m_DisambiguateList[checkLow];

								//keep from dispositioning i sections as foo sections
								if (AreEmbeddedButNotInSameParagraph(sn, next)) 
								{
									// if we are looking at a quoted block element or table or heritage, we want to stop comparing this way
									checkLow = m_DisambiguateList.UpperBound + 1;
									// Unlike the backward search, a main-body item followed by an
									// embedded one just steps forward. Only items in different
									// embedded paragraphs end the forward search.
									takeAction = false;
								}
								else if (AreMainAndEmbedded(sn, next)) 
								{
									takeAction = false;
									checkLow++;
								}
								// The count grows even for stepped-over embedded items, so they
								// use up the forward range.
								lowSkipCount++;
								if (lowSkipCount > this.DisambiguationRange)
								{
									checkLow = m_DisambiguateList.UpperBound + 1;
									takeAction = false;
								}

								if (takeAction)
								{
									//we want to only compare the same types
									//for comparison analysis
									if (this.CanCompareForDisambiguation(sn, next))
									{
										for (int cpi = 0;cpi < aComparitors.Length;cpi++)
										{
											DisambiguatorComparer dc = aComparitors[cpi];

											if (! string.IsNullOrEmpty(dc.Next))
											{
												//added the second condition down on line below
												//So we now match style with the must be found
												//next item. May 16, 2004

												if ((string.Compare(snp.Text, dc.Text, StringComparison.OrdinalIgnoreCase) == 0) &
													(string.Compare(next.LastPart.Text, dc.Next, StringComparison.OrdinalIgnoreCase) == 0) &
													((dc.NextStyle == SectionNumberStyle.None) || 
													(next.LastPart.Style == dc.NextStyle)))
												{
													//handle the distance question if the previous is already set
													//special handling to account for (x) dispoisition on Model Rules
													//begin distance question handling
													bool okToPickThis = true;

													if (prevMatch != null)
													{
														int nDef = this.GetNode(sn).DistanceLeftMargin;
														int nPrev = this.GetNode(prevMatch).DistanceLeftMargin;
														int nNext = this.GetNode(next).DistanceLeftMargin;

														// The neighbour whose left margin is nearer wins.
														// For example, with margins current 20, prev 10 and
														// next 20, the distances are 10 and 0, so next is
														// taken. On a tie, the backward match stays unless
														// the forward comparator comes earlier in the table.
														if (Math.Abs(nDef - nPrev) == Math.Abs(nDef - nNext))
														{
															//if prev i less than or equal, keep the
															//initially matched one
															if (foundIndex <= cpi)
															{
																//do not pick this one try next one
																okToPickThis = false;
															}
														}
														else if (Math.Abs(nDef - nPrev) < Math.Abs(nDef - nNext))
														{
															//do not pick this one
															okToPickThis = false;
														}

														//if we are going to pick this one
														//override the initially found previous
														if (okToPickThis)
														{
															// Switching to the forward match undoes the backward
															// pairing on both items before the new flags are
															// set.
															this.ClearFoundNext(prevMatch);
															this.ClearFoundPrev(sn);
															foundIndex = -1;
														}
													}

													//we did not or cannot pick this one so continue to the next
													if (okToPickThis == false)
													{
														// Leaves the comparator loop; done stays false, so
														// the forward index advances and the search goes on.
														break;
													}
													//end distance question handing

													//OK we made it this far, the state seems good
													//to go, we set the state and indicate we are done:
													//begin final flag and type setting
													bool doSkip = false;
													try
													{
														if (null == prevMatch)
														{
															// Order gap over 1 means a label was skipped, e.g. i
															// (1) followed by iii (3). Then the item just before
															// next is checked: a later repeat of the same label
															// that is preceded by dc.Prev points to next
															// belonging to that repeat instead.
															if (next.LastPart.Order - snp.Order > 1)
															{
																//see if the match we found is likely not a match
																SectionNumberText werid = m_DisambiguateList[checkLow - 1];
																doSkip = !object.ReferenceEquals(werid, sn);
																doSkip &= (werid.Location.Start.OffsetParagraph > sn.Location.Start.OffsetParagraph);
																doSkip &= string.Compare(snp.Text, dc.Text, StringComparison.OrdinalIgnoreCase) == 0;
																doSkip &= string.Compare(werid.LastPart.Text, dc.Text, StringComparison.OrdinalIgnoreCase) == 0;

																//also make sure the next match has a prev match to check, if not cancel the disambiguation
																SectionNumberText prenext = m_DisambiguateList[checkLow - 2];

																// Any exception from the lookups is swallowed, and
																// doSkip keeps the value computed up to that point.
																if (prenext != null)
																{
																	doSkip &= string.Compare(prenext.LastPart.Text, dc.Prev, StringComparison.OrdinalIgnoreCase) == 0;
																}
															}
														}
													}
													catch
													{
													}

													if (doSkip)
													{
														break;
													}
													this.SetDisambiguated(sn);
													// A forward match sets the opposite flags from a
													// backward match: the current item found its next,
													// and next found its prev.
													this.SetFoundNext(sn);
													this.SetFoundPrev(next);
													snp.Style = dc.Style;
													done = true;
													//end final flag and type setting
													break;
												}
											}
										}
									}

									//if we did not find what
									// we were looking for,
									//keep looking
									if (!done)
									{
										checkLow++;
									}
								}
							}
						}//end look loop
					}//end found special case
				}//end of starting point
			}
		}


		private bool AreEmbeddedButNotInSameParagraph(SectionNumberText a, SectionNumberText b)
		{
			// True only when both items are embedded (level above 0) and start in different
			// paragraphs, i.e. they come from separate embedded blocks.
			if (a.Node != null &&
				b.Node != null &&
				a.Node.EmbeddedLevel > 0 && 
				b.Node.EmbeddedLevel > 0 &&
				a.Location.Start.OffsetParagraph != b.Location.Start.OffsetParagraph)
			{
				return true;
			}

			return false;
		}

		private bool AreMainAndEmbedded(SectionNumberText a, SectionNumberText b)
		{
			// Order-sensitive: true only when a is in the main body and b is embedded.
			return (a.Node != null &&
					b.Node != null &&
					(a.Node.EmbeddedLevel == 0 && b.Node.EmbeddedLevel > 0));
		}

		private bool CanCompareForDisambiguation(SectionNumberText a, SectionNumberText b)
		{
			// we want to only compare the same types
			// for comparison analysis

			//test both are start of provisions
			if (!a.StartsProv)
				return false;

			if (!b.StartsProv)
				return false;

			// return false if the section numbers belong to two different embedded
			// segments (say one in a quoted block and one in a table)
			// then if they are in the same embedded segment, continue
			if (AreEmbeddedButNotInSameParagraph(a, b))
				return false;
			if (AreMainAndEmbedded(a, b))	
				return false;

			//test for already found result
			if (this.FoundNext(a))
				return false;
			if (this.FoundPrev(b))
				return false;

			//part count must be the same
			//(x) vs. w. i is a prefix, not the same part count
			if (a.PartCount != b.PartCount)
				return false;

			//must be same types
			if (!a.IsSamePrefix(b, b.PartCount - 1, 4))
				return false;

			//the case must match as well
			if (a.LastPart.Case != b.LastPart.Case)
				return false;

			//test and jargon be the same
			string aJar = b.Provision.SectionJargonText;
			string bJar = a.Provision.SectionJargonText;

			// Jargon must be absent on both or equal ignoring case; jargon on only one side blocks
			// the comparison.
			if (string.IsNullOrEmpty(aJar) && !string.IsNullOrEmpty(bJar) || 
				(!string.IsNullOrEmpty(aJar) && string.IsNullOrEmpty(bJar)) ||
				!string.IsNullOrEmpty(aJar) && !string.IsNullOrEmpty(bJar) && string.Compare(aJar, bJar, StringComparison.OrdinalIgnoreCase) != 0)
			{
				return false;
			}

			//made it here, must be ok to compare
			return true;
		}

		private bool DontDisambiguateIRomanOne(
			int iNum,
			SectionNumberText aNum,
			SectionNumberText aPrev)
		{
			// Returns true only when the item after the i can follow prev and sits at prev's
			// margin. That means the letters continue past the i, so the i is not a separate roman
			// list.
			bool result = false;

			//gather some preliminaries
			//must both be starts of provisions
			if (!aNum.StartsProv)
				return result;

			//must both be starts of provisions
			if (!aPrev.StartsProv)
				return result;

			//must both be within base body
			if (aNum.Node.EmbeddedLevel != 0)
				return result;
			if (aPrev.Node.EmbeddedLevel != 0)
				return result;
			
			//get the left margin indicators
			int nNum = this.GetNode(aNum).DistanceLeftMargin;
			int nPrev = this.GetNode(aPrev).DistanceLeftMargin;
			// The i must be indented deeper than prev.
			if (nNum <= nPrev)
				return result;

			//one part each
			if ((aNum.PartCount > 1) || (aPrev.PartCount > 1))
				return result;

			//must be double paren punctation
			if ((SectionNumberPunctuation.DoubleParen != aNum.Punctuation) ||
				(SectionNumberPunctuation.DoubleParen != aPrev.Punctuation))
				return result;

			//must both have got things
			SectionNumberStyle style1 = aNum.GetPart(0).Style;
			SectionNumberStyle style2 = aPrev.GetPart(0).Style;
			if ((SectionNumberStyle.Roman != style1) ||
				(SectionNumberStyle.Alpha != style2))
				return result;

			//must be i, with a previous letter other than h and below j
			if ((1 != aNum.GetPart(0).Order) || (8 == aPrev.GetPart(0).Order) ||
				(aPrev.GetPart(0).Order >= 10))
				return result;

			//ok now let's try for some matches
			//test for already found result
			if (this.FoundNext(aNum))
				return result;
			if (this.FoundPrev(aPrev))
				return result;
			if (aNum.PartCount != aPrev.PartCount)
				return result;
			if (!aNum.IsSamePrefix(aPrev, aPrev.PartCount - 1, 4))
				return result;
			//made it here, must be ok to compare
			if (aNum.LastPart.Case != aPrev.LastPart.Case)
				return result;

			//allow up to DisambiguationRange items to be checked after this item

			//and it's previous match
			int skipCount = 0;
			// Only the first main-body item that starts a provision after the i decides the
			// result. Every branch inside returns, so the skip count never passes 1.
			for (int i = iNum + 1;i < m_DisambiguateList.Count;i++)
			{
				//see if this is one we can check
				SectionNumberText sn = (SectionNumberText)m_DisambiguateList[i];
				if (sn.StartsProv)
				{
					//must be embedded level 0
					if (sn.Node.EmbeddedLevel != 0)
						return result;
					//increment skip count
					skipCount++;
					if (skipCount > this.DisambiguationRange)
					{
						return result;
					}

					//get the left margin indicator for the compare
					int nThis = this.GetNode(sn).DistanceLeftMargin;
					if (nThis < nPrev)
					{
						return result;
					}

					//must be one part
					if (sn.PartCount > 1)
						return result;

					//must be double paren punctation
					if (SectionNumberPunctuation.DoubleParen != sn.Punctuation)
						return result;

					//this item must be either roman numeral, or alpha
					SectionNumberStyle st = sn.GetPart(0).Style;
					if ((SectionNumberStyle.Roman != st) &&
						(SectionNumberStyle.Alpha != st))
						return result;

					//first check for the most likely case
					if (sn.CanFollow(aPrev, 1, true))
					{
						if (nThis == nPrev)
						{
							return true;
						}
					}
					
					return result;
				}
			}
			
			//something has gone wrong
			return result;
		}

		private bool DontDisambiguateIRomanTwo(
			int iNum,
			SectionNumberText aNum,
			SectionNumberText aPrev)
		{
			bool result = false;

			//NOTE: This implementation of
			//		DontDisambiguateIRomanTwo is
			//		not complete, but works
			//		for the special case it is
			//		handling.

			//gather some preliminaries
			//must both be starts of provisions
			if (!aNum.StartsProv)
				return result;

			//must both be starts of provisions
			if (!aPrev.StartsProv)
				return result;

			//must both be within base body
			if (aNum.Node.EmbeddedLevel != 0)
				return result;
			if (aPrev.Node.EmbeddedLevel != 0)
				return result;
			
			//get the left margin indicators
			int nNum = this.GetNode(aNum).DistanceLeftMargin;
			int nPrev = this.GetNode(aPrev).DistanceLeftMargin;
			if (nNum <= nPrev)
				return result;

			//one part each
			if ((aNum.PartCount > 1) || (aPrev.PartCount > 1))
				return result;

			//NOTE: special consideration for subtitles
			Provision provNum = aNum.Provision;
			Provision provPrev = aPrev.Provision;
			// Two items that both carry subtitles are not handled here.
			if (provNum.HasSubTitle && provPrev.HasSubTitle)
				return result;

			//must be double paren punctation
			if ((SectionNumberPunctuation.DoubleParen != aNum.Punctuation) ||
				(SectionNumberPunctuation.DoubleParen != aPrev.Punctuation))
				return result;

			//must both have got things
			SectionNumberStyle style1 = aNum.GetPart(0).Style;
			SectionNumberStyle style2 = aPrev.GetPart(0).Style;
			if ((SectionNumberStyle.Roman != style1) ||
				(SectionNumberStyle.Alpha != style2))
				return result;

			//must be i and h
			if ((1 != aNum.GetPart(0).Order) || (8 != aPrev.GetPart(0).Order))
				return result;


			//ok now let's try for some matches
			//test for already found result
			if (this.FoundNext(aNum))
				return result;
			if (this.FoundPrev(aPrev))
				return result;
			if (aNum.PartCount != aPrev.PartCount)
				return result;
			if (!aNum.IsSamePrefix(aPrev, aPrev.PartCount - 1, 4))
				return result;
			//made it here, must be ok to compare
			if (aNum.LastPart.Case != aPrev.LastPart.Case)
				return result;

			//allow up to 7 items to be checked forward of this item

			//and it's previous match
			int skipCount = 0;
			bool foundMatch = false;
			for (int i = iNum + 1;i < m_DisambiguateList.Count;i++)
			{
				//see if this is one we can check
				SectionNumberText sn = (SectionNumberText)m_DisambiguateList[i];
				if (sn.StartsProv && sn.Node.EmbeddedLevel == 0)
				{
					//increment skip count
					skipCount++;
					// This forward window is fixed at 7 items and does not use
					// DisambiguationRange.
					if (skipCount > 7)
					{
						return result;
					}

					//get the left margin indicator for the compare
					int nThis = this.GetNode(sn).DistanceLeftMargin;
					if (nThis < nPrev)
					{
						return result;
					}

					//only single part items with double paren punctation are examined
					if ((sn.PartCount <= 1) &&
						(SectionNumberPunctuation.DoubleParen == sn.Punctuation))
					{
						//only roman numeral or alpha items are examined
						SectionNumberStyle st = sn.GetPart(0).Style;
						if ((SectionNumberStyle.Roman == st) ||
							(SectionNumberStyle.Alpha == st))
						{
							//an i before the match was found ends the search
							if ((SectionNumberStyle.Roman == st) && (1 == sn.GetPart(0).Order) &&
								!foundMatch)
							{
								// Another roman i appearing before the continuation of aNum ends
								// the search.
								return result;
							}

							//first check for the most likely case
							if (sn.CanFollow(aNum, 1, true) && !foundMatch)
							{
								if (nThis == nNum)
								{
									foundMatch = true;
								}
							}

							//try to disambiguate, we have found a match	
							else if (((SectionNumberStyle.Roman == st) && 
								(1 == sn.GetPart(0).Order)) &&
								(foundMatch) && (nThis < nNum) &&
								sn.Provision.HasSubTitle && provPrev.HasSubTitle)
							{
								//disambiguate
								this.SetDisambiguated(sn);
								this.SetFoundNext(aPrev);
								this.SetFoundPrev(sn);
								sn.GetPart(0).Style = style2;
								return true;
							}
						}
					}
				}
			}
			
			//something has gone wrong
			return result;
		}
	}
}
