using System;
using System.Linq;
using System.Collections.Generic;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using System.Text.RegularExpressions;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public class SectionReferenceFinder
	{
		public const int MAX_REFS_PER_RANGE = 15;
		private Provision m_provision;
		private Boolean m_isStageLogged;

		public SectionReferenceFinder(Provision provision)
		{
			this.m_provision = provision;
			m_isStageLogged = Logger.Logger.IsStageLogged(LogStage.SecRefFinder);
		}

		public Int32 FindRefNumbers(ref SectionNumberTextList sectionNbrs)
		{
			JargonList jargons = m_provision.JargonList;
 			if (jargons.IsEmpty)
				return 0;
			SectionNumberTextList sectionNumberList = m_provision.SectionNumbers;
			if (sectionNumberList.IsEmpty)
				return 0;
			Int32 position = 0;
			Int32 numRefCount = 0;
			// FindReferenceNumbers advances position past each jargon it reads and sets it to -1
			// once the list is exhausted. Each pass may add numbers to sectionNbrs.
			while (position != -1)
			{
				SectionNumberText firstSecNum = null;
				numRefCount += FindReferenceNumbers(jargons, ref sectionNumberList, ref position,
					ref sectionNbrs, ref firstSecNum);
			}
			return numRefCount;
		}


		public Boolean HasCommaBefore(Element aElement)
		{
			return aElement.HasWordAtDistance(",", -1, LocPointType.locPointStart);
		}

		public Boolean HasCommaAfter(Element aElement)
		{
			return aElement.HasWordAtDistance(",", 1, LocPointType.locPointEnd);
		}

		public Jargon FindPrecedingJcj(Element aElement, JargonList aJargonList, out Boolean aCommaBefore)
		{
			aCommaBefore = false;
			// Only a Jcj or Unknown jargon one word before counts. Otherwise the comma check falls
			// back to the element itself.
			Jargon jargon = aJargonList.FindAtWordDistance(aElement, -1);
			if (jargon != null)
				if (jargon.HasType(JargonTypes.Jcj)
					|| jargon.HasType(JargonTypes.Unknown))
				{
					aCommaBefore = HasCommaBefore(jargon);
					return jargon;
				}
			aCommaBefore = HasCommaBefore(aElement);
			return null;
		}

		///<summary>
		/// Returns a jargon if one is found after the specified element, otherwise returns null.
		/// A comma is allowed before the jargon, but if there is a comma then the aCommaAfter flag
		/// will be set.
		///</summary>
		private Jargon FindFollowingJcj(Element aElement, JargonList aJargonList, out Boolean aCommaAfter)
		{
			aCommaAfter = false;
			Jargon jargon = aJargonList.FindAtWordDistance(aElement, 1);
			if (jargon != null)
				if (jargon.HasType(JargonTypes.Jcj)
					|| jargon.HasType(JargonTypes.Unknown))
					return jargon;
				else
					return null;
			// A comma is allowed between the element and the jargon, so the jargon is then looked
			// for two words away.
			if (!HasCommaAfter(aElement))
				return null;
			aCommaAfter = true;
			jargon = aJargonList.FindAtWordDistance(aElement, 2);
			if (jargon != null)
				if (jargon.HasType(JargonTypes.Jcj)
					|| jargon.HasType(JargonTypes.Unknown))
					return jargon;
			return null;
		}

		///<summary>
		/// Returns a jargon if one is found after the specified element, otherwise returns null.
		/// The element can be followed by a closing square bracket. If so, after it may be a comma and jargon.
		/// A comma is allowed before the jargon, but if there is a comma then the aCommaAfter flag
		/// will be set.
		///</summary>
		private Jargon FindFollowingJcjAfterSquareBrackets(Element aElement, JargonList aJargonList, out Boolean aCommaAfter)
		{
			aCommaAfter = false;
			// Without a following "]", only the comma flag is reported.
			if (!aElement.HasWordAtDistance("]", 1, LocPointType.locPointEnd))
			{
				if (HasCommaAfter(aElement))
					aCommaAfter = true;
				return null;
			}
			// search for jargon after the closing bracket
			Jargon jargon = aJargonList.FindAtWordDistance(aElement, 2);
			if (jargon != null)
			{
				if (jargon.HasType(JargonTypes.Jcj)
					|| jargon.HasType(JargonTypes.Unknown))
					return jargon;
				else
					return null;
			}
			// no jargon immediately after closing bracket; maybe a comma exists and then jargon
			if ((!HasCommaAfter(aElement)) && (!aElement.HasWordAtDistance(",", 2, LocPointType.locPointEnd)))
				return null;
			aCommaAfter = true;
			jargon = aJargonList.FindAtWordDistance(aElement, 3);
			// The jargon may be three or four words away, depending on whether a comma sits on
			// each side of "]".
			if (jargon == null)
				jargon = aJargonList.FindAtWordDistance(aElement, 4);
			if (jargon != null)
				if (jargon.HasType(JargonTypes.Jcj)
					|| jargon.HasType(JargonTypes.Unknown))
					return jargon;
			return null;
		}

		///<summary> return true if a sentence ender follows aElement (whitespace ignored) </summary>
		public Boolean HasSwSentAfter(Element aElement)
		{
			String nextWord = aElement.GetWordAt(1, LocPointType.locPointEnd);
			if (String.IsNullOrEmpty(nextWord))
				return false;
			WordEncoder encoder = Jargons.Instance.WordEncoder;
			Int32 code = encoder.GetCode(nextWord);
			return encoder.IsWordType(code, WordEncoder.EWordType.SentEnd);
		}

		public Int32 GetSecNumRangeSize(ref SectionNumberTextPart aNum, ref SectionNumberTextPart aNextNum)
		{
			if (m_isStageLogged)
			{
				Logger.Logger.LogStageFormat(LogStage.SecRefFinder, "aNum: {0}", aNum.ToString());
				Logger.Logger.LogStageFormat(LogStage.SecRefFinder, "nextNum: {0}", aNextNum.ToString());
			}
			// The original styles are saved so that both parts can be restored when no common
			// reading is found. On success, the parts keep whatever style made them a valid pair.
			SectionNumberStyle save1 = aNum.Style;
			SectionNumberStyle save2 = aNextNum.Style;
			if (aNum.Style != aNextNum.Style)
			{
				aNextNum.Style = save1;
				if (!aNextNum.Valid)
				{
					aNextNum.Style = save2;		// such as 'B' and '2'
					aNum.Style = save2;
					if (!aNum.Valid)
					{
						aNum.Style = save1;
						Boolean foundRange = false;
						aNum.Style = SectionNumberStyle.Roman;
						if (aNum.Valid)
						{
							aNextNum.Style = SectionNumberStyle.Roman;
							foundRange = aNextNum.Valid;
						}
						if (!foundRange)
						{
							aNum.Style = SectionNumberStyle.Alpha;
							if (aNum.Valid)
							{
								aNextNum.Style = SectionNumberStyle.Alpha;
								foundRange = aNextNum.Valid;
							}
						}
						if (!foundRange)
						{
							aNum.Style = save1;
							aNextNum.Style = save2;
							return 0;
						}
					}
				}
			}
			if (m_isStageLogged)
			{
				Logger.Logger.LogStage(LogStage.SecRefFinder, "found a valid range");
				Logger.Logger.LogStageFormat(LogStage.SecRefFinder, "aNum: {0}", aNum.ToString());
				Logger.Logger.LogStageFormat(LogStage.SecRefFinder, "nextNum: {0}", aNextNum.ToString());
			}
			// Returns the inclusive count, so (a) to (d) gives 4. The result is 0 or less when the
			// pair is not ascending, and callers treat that as no range.
			return aNextNum.Order - aNum.Order + 1;
		}



		public void MakeSectionRefs()
		{
			JargonList jargonList = m_provision.JargonList;
			if (jargonList.IsEmpty)
				return;
			CrossReferenceList refArray = new CrossReferenceList();
			int pos = 0;
			// CreateNextSecRefs moves pos past each group. The new references are attached, and
			// copies are kept in OldCrossDocReferences without duplicates.
			while (pos >= 0 && pos <= jargonList.UpperBound)
			{
				int numBefore = CreateNextSecRefs(jargonList, ref pos, refArray);
				for (int i = 0; i < numBefore; i++)
				{
					SectionReference currRef = (SectionReference)refArray[i];

					currRef.AttachToProvision(this.m_provision);

					if (m_provision.OldCrossDocReferences.IndexOf(currRef) == -1)
					{
						SectionReference copiedCurrRef = currRef.CreateCopy();
						m_provision.OldCrossDocReferences.Add(copiedCurrRef);
					    
					}

				}
				// refArray is reused for the next group, so it is cleared after each one.
				refArray.Clear();
			}
		}

		///<summary> Find and record numbers used as cross references for the provision
		/// </summary>
		private Int32 FindReferenceNumbers(JargonList jargons,
			ref SectionNumberTextList sectionNumberList,
			ref Int32 position,
			ref SectionNumberTextList outputSectionNumbers, ref SectionNumberText firstSectionNumber)
		{
			// Each call consumes one jargon. position is advanced here, and may be moved further
			// below when a following jargon extends the reference, so the loop in FindRefNumbers
			// ends when it reaches -1.
			Jargon jargon = jargons.MoveToNext(ref position);
			String word;
			jargon.GetElementText(out word);
			JargonTypes types = JargonTypes.DocumentAnalysis_SectionReferenceTypes;
			if (!CanStartSecOrAttachRef(jargon, true, true, ref types))
				return 0;
			// save the 1st word of the 1st ref jargon
			// to see whether the matching jargon repeats later
			Jargon firstRefJargon = jargon;
			String firstWord;
			firstRefJargon.GetElementText(out firstWord);
			Boolean firstIsPrefix = jargon.CanStartMainNumeration();

			Int32 refCount = 0;
			Int32 startSecNumTxtsCountBefore = outputSectionNumbers.Count;

			WhatComesAfter nextComma = WhatComesAfter.nothing;
			WhatComesAfter backComma = WhatComesAfter.nothing;
			WhatComesAfter prevComma = WhatComesAfter.nothing;
			Element searchStart = jargon;
			Int32 searchPos = 1;
			// An opening "[" right after the jargon is skipped, so "section [12]" finds 12.
			if (jargon.GetWordAt(1, LocPointType.locPointEnd) == "[")
				searchPos++;
			
			while (true)
			{
				// find numbers FOLLOWING the reference
				SectionNumberText secNum = (SectionNumberText)sectionNumberList.FindAtWordDistance(searchStart, searchPos);
				if (secNum == null)
					break;			// no number following
				// For a stopword that may start a reference, an earlier embedded-provision jargon
				// means these numbers belong to that provision, so none are taken.
				if (jargon.GetJargonType() == JargonTypes.StopwordBeforeRefStart)
				{
					Jargon jargon2 = jargons.FindJargonTypeBefore(JargonTypes.EmbeddedProvisionNoInternalSecRef, searchStart.Location.Start);
					if (jargon2 != null)
						break;
				}
				// The three WhatComesAfter values track the separator after the current, previous
				// and earlier numbers. They drive the comma and embedded-provision checks below.
				prevComma = backComma;
				backComma = WhatComesAfter.nothing;
				// next number may be preceded by comma
				secNum.IsSecRef = false;
				// After ", and" following the first number, a number that can start an embedded
				// provision begins a new clause, not part of this reference.
				if (1 == refCount && WhatComesAfter.commaJcj == nextComma)
					if (secNum.CanStartEmbeddedProv())
						break;
				if (WhatComesAfter.jcj == prevComma)
				{
					if ((WhatComesAfter.comma == nextComma) || (WhatComesAfter.commaJcj == nextComma))
					{
						Boolean bCommaAfter = false;
						if (null == FindFollowingJcj(secNum, jargons, out bCommaAfter))
							break;
					}
				}
				// Each accepted number is flagged as a reference and recorded. firstSectionNumber
				// keeps the first one across the whole call.
				secNum.IsSecRef = true;
				outputSectionNumbers.Add(secNum);
				refCount++;
				if (firstSectionNumber == null)
					firstSectionNumber = secNum;
				backComma = nextComma;
				nextComma = WhatComesAfter.nothing;
				// the next section number is often followed by ', subsection (3)' & similar
				Boolean bComma = false;
				Jargon followingJargon = FindFollowingJcj(secNum, jargons, out bComma);
				if (followingJargon == null)
					followingJargon = FindFollowingJcjAfterSquareBrackets(secNum, jargons, out bComma);
				if (followingJargon != null)
				{
					// A following connecting word moves the search past it, and position also
					// skips it so the outer loop does not rescan it.
					position = FirstJargonPosAfter(jargons, followingJargon);
					searchStart = followingJargon;
					searchPos = 1;
					if (searchStart.HasWordAtDistance("[", 1, LocPointType.locPointEnd))
						searchPos++;
					nextComma = (bComma ? WhatComesAfter.commaJcj : WhatComesAfter.jcj);
					if ((WhatComesAfter.jcj == nextComma) && followingJargon.HasType(JargonTypes.sjJBeforeAnEmbeddedProv))
						nextComma = WhatComesAfter.jcjSecRef;
				}
				else if (bComma)
				{
					searchStart = secNum;
					searchPos = 2;
					nextComma = WhatComesAfter.comma;
					if (secNum.HasWordAtDistance("[", 3, LocPointType.locPointEnd))
						searchPos += 2;
				}
				else
				{
					// With a plural-capable jargon such as "sections", a parenthetical term inside
					// or right after the number is stepped over, and the list continues after it.
					if ((null != firstRefJargon) && (firstRefJargon.IsPotentialPlural()) && (secNum.Provision.ParentheticalTerms.Count > 0) && (secNum.Provision.ParentheticalTerms.Any(a => a.Location.ContainedIn(secNum.Location) || a.Location.Start.OffsetCharacter == secNum.Location.End.OffsetCharacter)))
					{
						Element pTerm = secNum.Provision.ParentheticalTerms.Where(a => a.Location.ContainedIn(secNum.Location) || a.Location.Start.OffsetCharacter == secNum.Location.End.OffsetCharacter).FirstOrDefault();
						if (pTerm != null)
						{
							searchStart = secNum;
							searchPos = pTerm.GetWordCount() + 2;
							nextComma = WhatComesAfter.comma;
							continue;
						}
					}
					else
					{
						// this number could be followed by "(a)(2)"
						try
						{
							// The last section jargon must be this reference's own jargon, in the
							// same sentence, before the number's "(a)(2)" or "[...]" tail is
							// followed.
							Jargon lastJargon = jargons.SearchBackward(JargonTypes.ImplicitSj);
							if (lastJargon == null)
								lastJargon = jargons.SearchBackward(JargonTypes.Sj);
							if (lastJargon != null)
								if (ReferenceEquals(lastJargon, firstRefJargon) && (lastJargon.Location.Start.OffsetSentence == secNum.Location.Start.OffsetSentence))
								{
									searchStart = secNum;
									searchPos = 1;
									if ((secNum.HasWordAtDistance("[", 1, LocPointType.locPointEnd)) || (secNum.HasWordAtDistance("*", 1, LocPointType.locPointEnd)))
									{
										Int32 savePosition = 0;
										Jargon nextJargon = jargons.SearchForward(ref savePosition, JargonTypes.Jcj, secNum.Location);
										UIntArray wordCodes = new UIntArray();
										WordEncoder encoder = Jargons.Instance.WordEncoder;
										secNum.Provision.GetOriginalWordCodes(ref wordCodes);
										int thisPos = secNum.Location.End.OffsetWord + 1;
										// Up to three "*" or "]" marks after the number are
										// skipped.
										for (int i = 1; i <= 3; i++)
										{
											String nextWord = encoder.Decode((Int32)wordCodes[thisPos + 1]);
											if (nextWord.Length != 1 || (nextWord[0] != '*' && nextWord[0] != ']'))
												break;	
											searchPos++;
											thisPos = thisPos + 1;
										}	
										savePosition = 0;
										jargons.SearchForward(ref savePosition, JargonTypes.Jcj, secNum.Location);
										// check for "[4C]"
										if ((nextJargon != null) && (secNum.Location.End.OffsetWord + searchPos == nextJargon.Location.Start.OffsetWord) || (secNum.GetWordAt(searchPos + 1, LocPointType.locPointEnd) == ",")
											|| (secNum.GetWordAt(searchPos + 1, LocPointType.locPointEnd) == "]"))
										{
											searchStart = secNum;
											searchPos += 2;
										}
										// check for [4]C
										if ((nextJargon != null) && (secNum.Location.End.OffsetWord + 1 == nextJargon.Location.Start.OffsetWord))
										{
											searchStart = secNum;
											searchPos = 3;
										}
										continue;
									}
									else
									{
										// maybe more than one ')' around reference number
										if (secNum.HasWordAtDistance("(", 1, LocPointType.locPointEnd))
										{
											SectionNumberText prevSecNum = (SectionNumberText)sectionNumberList.FindAtWordDistance(searchStart, searchPos);
											// A "(" that does not start an adjacent section number
											// means the tail is in text form. The search then
											// scans for the closing ")" and continues after it.
											if ((prevSecNum == null) || (prevSecNum.Location.Start.OffsetWord != secNum.Location.End.OffsetWord))
											{
												// a frequent occurrence is "... provisions described in code section 52571(B)(1) ...
												Boolean bCloserFound = false;
												Int32 closeDistance = 1;
												while (false == bCloserFound)
												{
													++closeDistance;
													// If no ")" is found before the provision's word
													// count is exceeded, the loop still stops.
													if (closeDistance <= secNum.Provision.GetWordCount())
														bCloserFound = (secNum.GetWordAt(closeDistance, LocPointType.locPointEnd) == ")");
													else
														bCloserFound = true;
												}
												if (bCloserFound)
												{
													// after the ')' may follow )(2) and/or ", ... and so forth
													searchPos = (secNum.HasWordAtDistance(",", closeDistance + 1, LocPointType.locPointEnd) ? searchPos + closeDistance + 1 : searchPos);
												}
												// after the ')' may follow (2) jargon, e.g. [52571 (A) (1)]
												Jargon followJargon = jargons.FindAtWordDistance(secNum, searchPos);
												searchPos = (((null != followJargon) && followJargon.HasType(JargonTypes.Jcj)) ? searchPos + 1 : searchPos);
												continue;
											}
											// remove this number
											outputSectionNumbers.RemoveAt(outputSectionNumbers.UpperBound);
											--refCount;
										}
										break;
									}
								}
							break;
						}
						catch
						{
						}
					}
				}
				Jargon aNextJargon = jargons.FindAtWordDistance(searchStart, searchPos);
				if (aNextJargon != null)
				{
					// The bitwise & requires both conditions: an Asj after "[" combined with a
					// comma does not continue the list.
					if (!((aNextJargon.HasType(JargonTypes.Asj) && searchStart.HasWordAtDistance("[", -1, LocPointType.locPointEnd)) & bComma))
					{
						if (aNextJargon.HasType(JargonTypes.Asj))
						{
							// With a plural jargon, an Asj after a connecting word or comma
							// continues the list, as in "sections 3, 4 and 5".
							if ((null != firstRefJargon) && firstRefJargon.IsPotentialPlural())
							{
								if (WhatComesAfter.jcj == nextComma)
									continue;
								else if (WhatComesAfter.comma == nextComma)
									continue;
							}
							aNextJargon = jargons.FindAtWordDistance(aNextJargon, 1);
							if (aNextJargon == null)
								continue;
							else if (aNextJargon.HasType(JargonTypes.Sw))
								continue;
							break;
						}
						else if (sectionNumberList.Any(x => aNextJargon.Location.ContainedIn(x.Location)))
						{
						}
						else if (!aNextJargon.HasType(types))
						{
							break;
						}
						else
						{
							String nitWord;
							aNextJargon.GetElementText(out nitWord);
							// A repeated reference word continues the same reference, for example
							// "section 3 and section 4". A different word, or any comma, stops it.
							if (String.Compare(nitWord, firstWord, StringComparison.OrdinalIgnoreCase) != 0
								|| bComma)
								break;
							position = FirstJargonPosAfter(jargons, aNextJargon);
							searchStart = aNextJargon;
							searchPos = 1;
						}
					}
				}
			}

			// When a prefix-capable jargon introduces only one number, that number is discarded if
			// punctuation, a following capital, the end of the paragraph or a sentence ender
			// suggests it is an enumeration label, not a reference.
			if ((refCount > 0) & firstIsPrefix)
			{
				SectionNumberText lastSecsectionNumberList
					= outputSectionNumbers[outputSectionNumbers.UpperBound];
				Boolean isIncrementalRef = false;
				if ((null != firstRefJargon) && firstRefJargon.HasType(JargonTypes.AtSign))
				{
					if ((lastSecsectionNumberList.IsSecRef)
						&& (lastSecsectionNumberList.IsAtEndOfParagraph))
					{
						// An attachment word as the very first word, with its number ending the
						// paragraph one word later, is taken as the attachment's own label.
						if ((firstRefJargon.Location.Start.OffsetSentence == 0)
							&& (firstRefJargon.Location.Start.OffsetWord == -1)
							&& (firstRefJargon.GetWordDistance(lastSecsectionNumberList) == 1))
						{
							lastSecsectionNumberList.IsAttachmentLabel = true;
						}
					}
				}
				if (1 == refCount)
				{
					SectionNumberPunctuation punct
						= lastSecsectionNumberList.LastPart.Punctuation;
					if (punct == SectionNumberPunctuation.RightDot
						|| punct == SectionNumberPunctuation.RightColon)
						isIncrementalRef = true;
					// if the last section number reference has a Capitalized word 
					// after it, then the reference is more likely to be a new sentence 
					// than a continuous single reference (like '... pursuant to Article 22.')
					isIncrementalRef |= lastSecsectionNumberList.IsFollowedByCap;
					// could also be that the last section number reference is the last reference 
					// in the paragraph
					isIncrementalRef |= lastSecsectionNumberList.IsAtEndOfParagraph;
					// a sentence ender after the reference also makes it more likely to be
					// a new sentence than a continuous single reference
					isIncrementalRef |= HasSwSentAfter(lastSecsectionNumberList);
					if (isIncrementalRef)
					{
						lastSecsectionNumberList.IsSecRef = false;
						outputSectionNumbers.RemoveAt(outputSectionNumbers.UpperBound);
						return 0;
					}
				}
			}

			// special again -- the first ref is ', as described by...[section 32]"
			if (refCount > 0 && (WhatComesAfter.comma == backComma) && (WhatComesAfter.jcjSecRef != prevComma))
			{
				Int32 indexOfEmbedSecNumSrt = outputSectionNumbers.UpperBound;
				SectionNumberText embedSecNumSrt = outputSectionNumbers[indexOfEmbedSecNumSrt];
				if (embedSecNumSrt.CanStartEmbeddedProv())
				{
					if (!HasCommaAfter(embedSecNumSrt) || !HasCommaBefore(embedSecNumSrt))
					{
						embedSecNumSrt.IsSecRef = false;
						outputSectionNumbers.RemoveAt(indexOfEmbedSecNumSrt);
						--refCount;
					}
				}
			}

			// check for ranges
			Int32 rangeCoverages = 0;
			if (refCount > 1)
			{
				SectionNumberText priorSecSrt = null;
				SectionNumberText prevSecSrt = null;
				Int32 nextIndex = startSecNumTxtsCountBefore;
				// The scan starts at the first number this call added. nextIndex is not advanced
				// after a removal, because the next number has moved into that slot.
				while (nextIndex < outputSectionNumbers.Count)
				{
					prevSecSrt = outputSectionNumbers[nextIndex];
					rangeCoverages = 1;
					if (prevSecSrt.CanStartEmbeddedProv())
					{
						Boolean bCommaBefore = false;
						Jargon precedingJcj = FindPrecedingJcj(prevSecSrt, jargons, out bCommaBefore);
						if (precedingJcj != null || bCommaBefore)
						{
							Boolean isRangeEnd = false;
							if (priorSecSrt != null && 1 == prevSecSrt.PartCount)
							{
								SectionNumberTextPart priorPart = new SectionNumberTextPart(priorSecSrt.LastPart);
								SectionNumberTextPart thisPart = new SectionNumberTextPart(prevSecSrt.LastPart);
								Boolean samePunctuation = false;
								if (1 == priorSecSrt.PartCount)
									samePunctuation = priorSecSrt.Punctuation == prevSecSrt.Punctuation;
								else
									samePunctuation = priorPart.Punctuation == prevSecSrt.Punctuation;
								Boolean sameCase = priorPart.Case == thisPart.Case;
								// A number that continues the previous one as a range, for example
								// (b) after (a), is kept as a reference.
								isRangeEnd = (samePunctuation & sameCase) && GetSecNumRangeSize(ref priorPart, ref thisPart) > 0;
							}
							if (!isRangeEnd)
							{
								Int32 listPos = sectionNumberList.IndexOf(prevSecSrt);
								sectionNumberList.MoveToPrev(ref listPos);
								// Otherwise, an earlier number that is not a reference and runs
								// consecutively with this one shows this number continues a
								// numbered list in the text, so it is removed.
								while (-1 != listPos)
								{
									SectionNumberText earlierSecNum = sectionNumberList.MoveToPrev(ref listPos);
									if (!earlierSecNum.IsSecRef && earlierSecNum.CanStartEmbeddedProv()
										&& SectionNumber.SectionNumbersAreConsecutiveForNumeration(earlierSecNum, prevSecSrt, false))
									{
										outputSectionNumbers[nextIndex].IsSecRef = false;
										outputSectionNumbers.RemoveAt(nextIndex);
										--refCount;
										rangeCoverages = 0;
										break;
									}
								}
							}
						}
					}
					nextIndex += rangeCoverages;
					priorSecSrt = prevSecSrt;
				}
			}

			// References opened only by an Optional jargon are discarded unless a connecting word
			// follows the last number.
			if ((refCount > 0) && CanStartPrefixSecRef(firstRefJargon))
			{
				SectionNumberText lastSecsectionNumberList = outputSectionNumbers[startSecNumTxtsCountBefore + refCount - 1];
				Jargon aFollowingJargon = jargons.FindAtWordDistance(lastSecsectionNumberList, 1);
				if ((aFollowingJargon == null) || (!aFollowingJargon.HasType(JargonTypes.ConnectingWord)))
				{
					outputSectionNumbers.RemoveRange(startSecNumTxtsCountBefore, refCount);
					refCount = 0;
				}
			}

			return refCount;
		}

		///<summary> return true if aJargon starts with a capital letter </summary>
		private Boolean JargonStartsWithCap(Jargon aJargon)
		{
			ElementCapsType capsType = aJargon.GetCaps();
			// None is accepted together with InitialCaps, so uncased words pass the capital check.
			if ((ElementCapsType.None == capsType) || (ElementCapsType.InitialCaps == capsType))
				return true;
			return false;
		}

		private Boolean AttachRefsMustBeCapped()
		{
			return Configuration.Configuration.Instance.DocumentAnalysis_MustCapitalize;
		}

		private Boolean CanStartSecOrAttachRef(Jargon aJargon, Boolean bPrefixAllowed)
		{
			JargonTypes type = JargonTypes.DocumentAnalysis_SectionReferenceTypes;
			return CanStartSecOrAttachRef(aJargon, bPrefixAllowed, false, ref type);
		}

		private Boolean CanStartSecOrAttachRef(Jargon aJargon, Boolean bPrefixAllowed,
			Boolean bGetType, ref JargonTypes aType)
		{
			if (CanStartSecRef(aJargon, bPrefixAllowed, bGetType, ref aType))
				return true;
			if (CanStartAttachRef(aJargon, bGetType, ref aType))
				return true;
			return false;
		}

		private Boolean CanStartAttachRef(Jargon aJargon)
		{
			JargonTypes type = JargonTypes.DocumentAnalysis_SectionReferenceTypes;
			return CanStartAttachRef(aJargon, false, ref type);
		}

		private Boolean CanStartAttachRef(Jargon aJargon, Boolean bGetType, ref JargonTypes aType)
		{
			if (!aJargon.HasType(JargonTypes.AtSign))
				return false;
			if (AttachRefsMustBeCapped() && !JargonStartsWithCap(aJargon))
				return false;
			if (bGetType)
				aType = JargonTypes.AtSign;
			return true;
		}

		private Boolean CanStartPrefixSecRef(Jargon aJargon)
		{
			JargonTypes[] TypesArray = { JargonTypes.Optional };
			for (Int32 i = 0; i < TypesArray.Length; i++)
				if (aJargon.HasType(TypesArray[i]))
					return true;
			return false;
		}

		private Boolean CanStartSecRef(Jargon aJargon, Boolean bPrefixAllowed)
		{
			JargonTypes type = JargonTypes.DocumentAnalysis_SectionReferenceTypes;
			return CanStartSecRef(aJargon, bPrefixAllowed, false, ref type);
		}

		private Boolean CanStartSecRef(Jargon aJargon, Boolean bPrefixAllowed,
			Boolean bGetType, ref JargonTypes aType)
		{
			JargonTypes[] TypesArray = { JargonTypes.Sj, JargonTypes.ImplicitSj,
				JargonTypes.StopwordBeforeRefStart };
			Boolean isSecRef = false;
			int typeSaved;
			// typeSaved holds the index of the type that matched. It ends up equal to the array
			// length when acceptance came only through the prefix rule, and in that case the
			// general reference type is reported.
			for (typeSaved = 0; typeSaved < TypesArray.Length; typeSaved++)
			{
				if (aJargon.HasType(TypesArray[typeSaved]))
				{
					isSecRef = true;
					break;
				}
			}
			if (!isSecRef & bPrefixAllowed && CanStartPrefixSecRef(aJargon))
			{
				isSecRef = true;
			}
			if (isSecRef)
				if (bGetType)
				{
					if (typeSaved < TypesArray.Length)
						aType = TypesArray[typeSaved];
					else
						aType = JargonTypes.DocumentAnalysis_SectionReferenceTypes;
				}
			return isSecRef;
		}

		private Int32 FirstPosAfter(JargonList aJargonList, Jargon aJargon, Element aElem)
		{
			Int32 position;
			position = aJargonList.IndexOf(aJargon);
			while (-1 != position)
			{
				int savedHeadPos = position;
				Jargon jargon = aJargonList.MoveToNext(ref position);
				// Returns the index of the first jargon located after aElem, or -1 if there is
				// none.
				if (jargon.Location > aElem.Location)
					return savedHeadPos;
			}
			return -1;
		}

		private Int32 FirstJargonPosAfter(JargonList aJargonList, Jargon aJargon)
		{
			Int32 pos = aJargonList.IndexOf(aJargon);
			if (-1 != pos)
				aJargonList.MoveToNext(ref pos);
			return pos;
		}
                                                                                      

		private Int32 CreateNextSecRefs(JargonList jargonList, ref Int32 pos,
			CrossReferenceList createdRefs)
		{
			Int32 chainsCreatedCount = 0;
			Jargon startingJargon = jargonList.MoveToNext(ref pos);
			JargonTypes startingType = JargonTypes.DocumentAnalysis_SectionReferenceTypes;
			Boolean isSecOrAttachRef = CanStartSecOrAttachRef(startingJargon, true, true, ref startingType);
			if (isSecOrAttachRef)
			{
				Jargon jargonBefore = jargonList.FindAtWordDistance(startingJargon, -1);
				if ((jargonBefore != null) && jargonBefore.HasType(JargonTypes.InsteadOf))
					return 0;
			}
			CrossReferenceList leadingRefs = new CrossReferenceList();
			Int32 leadingRefCount = 0;
			CrossReferenceList secCrossDocReferences = m_provision.CrossDocReferences;
			SectionReference trailingRef = null;
			if (isSecOrAttachRef)
				leadingRefCount = CreateNumberedRefs(startingJargon, startingType, leadingRefs, ref pos);
			if (leadingRefCount == 0)
			{
				leadingRefs.Clear();
				return 0;
			}
			if (-1 == pos)
				return CheckForPrecedingXdocRef(createdRefs, leadingRefs,
					chainsCreatedCount, leadingRefCount);
			Int32 savedPos = pos;
			SectionReference secRef = (SectionReference)leadingRefs.Tail;
			Int32 tmpPos = savedPos;
			Jargon nextJargon = null;
			// If a jargon of type Hw directly follows the last leading reference, the whole chain
			// is dropped and no references are created.
			while ((-1 != tmpPos) && (null == nextJargon))
			{
				Jargon aNextJargon = jargonList.MoveToNext(ref tmpPos);
				if (aNextJargon.HasType(JargonTypes.Hw) && 1 == secRef.GetWordDistance(aNextJargon))
				{
					nextJargon = aNextJargon;
				}
			}
			if (null != nextJargon)
			{
				leadingRefs.Clear();
				return 0;
			}
			tmpPos = savedPos;
			Jargon jargon = null;
			// This looks for a jargon of type Sw one word after the last leading reference.
			// Reaching it lets pos move past that word for the subsequent search.
			while ((-1 != tmpPos) && (null == jargon))
			{
				Jargon aJargon = jargonList.MoveToNext(ref tmpPos);
				if (aJargon.HasType(JargonTypes.Sw) && 1 == secRef.GetWordDistance(aJargon))
				{
					jargon = aJargon;
					pos = tmpPos;
				}
			}
			if (null == jargon)
				return CheckForPrecedingXdocRef(createdRefs, leadingRefs,
					chainsCreatedCount, leadingRefCount);
			Jargon jargon2 = jargon;
			Jargon jargon3 = null;
			// The word after the Sw must itself start a new reference, or be a CFR opening bracket
			// followed two words later by such a starter. Otherwise there is no subsequent
			// reference to chain to.
			if (-1 == pos)
				jargon = null;
			else
			{
				Int32 savedPos2 = pos;
				Jargon nextJargon2 = jargonList.MoveToNext(ref savedPos2);
				if (1 != jargon.GetWordDistance(nextJargon2))
					jargon = null;
				else if (!CanStartSecOrAttachRef(nextJargon2, true))
				{
					Boolean isBrackets = nextJargon2.HasType(JargonTypes.CFROpeningBracket);
					if (isBrackets)
						jargon3 = nextJargon2;
					if (!isBrackets)
						jargon = null;
					else if (-1 == savedPos2)
						jargon = null;
					else
					{
						pos = savedPos2;
						nextJargon2 = jargonList.MoveToNext(ref savedPos2);
						if (2 != jargon.GetWordDistance(nextJargon2))
							jargon = null;
						else if (!CanStartSecOrAttachRef(nextJargon2, true))
							jargon = null;
					}
				}
			}
			//
			//  Cross doc reference could be after the reference   e.g. ((Continuous Appropriations Act, 2002 (Public Law 107-119)))
			if (null != jargon2)
			{
				// A cross-document reference that already exists right after the Sw word takes
				// precedence over building a new subsequent reference.
				trailingRef = (SectionReference)secCrossDocReferences.FindAtWordDistance(jargon2, 1);
				if ((trailingRef == null) && (jargon3 != null))
				{
					trailingRef = (SectionReference)secCrossDocReferences.FindAtWordDistance(jargon3, 1);
				}
			}
			// chain the 'old' ref (like 'subsection (d)' ) after the new one ( like 'section 201(a)(1)' )
			if (null != trailingRef)
			{
				chainsCreatedCount = ChainRefs(leadingRefs, trailingRef, createdRefs);
				// copy and save the old ref for Group late assignment
				if (m_provision.OldCrossDocReferences.IndexOf(trailingRef) == -1)
				{
					SectionReference copiedCurrRef = trailingRef.CreateCopy();
					m_provision.OldCrossDocReferences.Add(copiedCurrRef);
				}
				leadingRefs.Clear();
				return chainsCreatedCount;
			}
			if (null == jargon)		// found nothing following this ref (or a single "(a)" )
			{
				leadingRefs.Clear();
				return 0;
			}
			CrossReferenceList subsequentRefs = null;
			Int32 subsequentRefCount = 0;
			if (-1 != pos)
			{
				subsequentRefs = new CrossReferenceList();
				// This recursion reads the following reference group. Each of those references is
				// added unchained and is also chained after every leading reference.
				subsequentRefCount = CreateNextSecRefs(jargonList, ref pos, subsequentRefs);
			}
			if (0 == subsequentRefCount)
			{
				leadingRefs.Clear();
				return 0;
			}
			chainsCreatedCount = 0;
			Int32 subsequentRefsIndex;
			for (subsequentRefsIndex = 0; subsequentRefsIndex < subsequentRefCount; subsequentRefsIndex++)
			{
				SectionReference ref2 = (SectionReference)subsequentRefs[subsequentRefsIndex];
				SectionReference newSecRef = ref2.CreateCopy();
				// prevent a chain of subsequentRefs ...
				newSecRef.ProhibitChaining();
				createdRefs.Add(newSecRef);
				++chainsCreatedCount;
				chainsCreatedCount += ChainRefs(leadingRefs, ref2, createdRefs);
			}
			leadingRefs.Clear();
			subsequentRefs.Clear();
			return chainsCreatedCount;
		}

		///<summary>
		/// Helper function for CreateNextSecRefs, used if we don't find a valid reference following
		/// a set of leading references ( e.g. 512(a) or 512(b) ). This checks to see if there
		/// is a xref preceding the leading refs and chains the leading refs to the preceding xref.
		/// If not, the leading refs are simply copied into the return reference array.
		///</summary>
		private Int32 CheckForPrecedingXdocRef(CrossReferenceList createdRefs,
			CrossReferenceList leadingRefs, Int32 aAddCount, Int32 aLeadingCount)
		{
			Int32 addCount = aAddCount;
			Int32 leadingCount = aLeadingCount;
			CrossReferenceList secCrossDocReferences = m_provision.CrossDocReferences;
			// check to see if there is another ref preceding leadingRefs
			// and chain it if necessary
			Point leadingRefsStartPoint = ((SectionReference)leadingRefs[0]).StartPoint;
			Element comparisonElem = new Element();
			comparisonElem.Location.Start.CopyFrom(leadingRefsStartPoint);
			comparisonElem.Location.End.CopyFrom(leadingRefsStartPoint);
			comparisonElem.Provision = m_provision;
			// A preceding reference is looked for one word back, or two if a comma comes first.
			Int32 distanceToCheck = -1;
			if (comparisonElem.HasCommaBefore())
				distanceToCheck = -2;
			SectionReference precedingRef = (SectionReference)secCrossDocReferences.FindAtWordDistance(leadingRefsStartPoint, distanceToCheck);
			//
			// look for item(s) in brackets and do another chaining search
			if (null == precedingRef)
			{
				if (m_provision.JargonList.Cast<Jargon>().Any(y => y.HasType(JargonTypes.OptionalNumeralBefore)))
				{
					// ok, the leadingRef has this structure:  blah blah ) , <optionalnumber> section 56 (a) of the AA, of which BBB <HERE>

					precedingRef = (SectionReference)secCrossDocReferences.FindAtWordDistance(leadingRefsStartPoint, -4);
				}
			}
			//
			if (precedingRef != null)
			{
				addCount = ChainRefs(leadingRefs, precedingRef, createdRefs);
				// copy and save the old ref for Group late assignment
				if (m_provision.OldCrossDocReferences.IndexOf(precedingRef) == -1)
				{
					SectionReference copiedPrecedingRef = precedingRef.CreateCopy();
					m_provision.OldCrossDocReferences.Add(copiedPrecedingRef);
				}
				leadingRefs.Clear();
				return addCount;
			}
			// When no preceding reference is found, the leading references are handed over
			// unchained.
			createdRefs.CopyFrom(leadingRefs);
			leadingRefs.Clear();
			return leadingCount;
		}

		private Int32 CreateNumberedRefs(Jargon startingJargon, JargonTypes startingType,
			CrossReferenceList secRefArray, ref Int32 pos)
		{
			JargonList jargons = m_provision.JargonList;
			pos = jargons.IndexOf(startingJargon);
			SectionNumberTextList provSecNumArray = m_provision.SectionNumbers;
			Int32 nIndex;
			SectionNumberTextList nitArray = new SectionNumberTextList();
			Int32 nitCount = 0;
			SectionNumberText firstSecNum = null;
			Boolean bSingledAttachment = false;
			SectionNumberTextList uniqueTextvalues = new SectionNumberTextList();
			nitCount = FindReferenceNumbers(jargons, ref provSecNumArray, ref pos, ref nitArray, ref firstSecNum);

			foreach (SectionNumberText nit in nitArray)
			{
				// The numbers are copied so the reference edits below do not change the
				// provision's own SectionNumbers. firstSecNum is remapped to its copy so the
				// ReferenceEquals test later still matches.
				SectionNumberText newElement = new SectionNumberText(nit);
				uniqueTextvalues.Add(newElement);

				if (nit.Equals(firstSecNum))
				{
					firstSecNum = newElement;
				}
			}

			// With no numbers found, a lone attachment word still counts as one reference when
			// RefersToSingleAttachment accepts it.
			if (nitCount == 0)
			{
				if (RefersToSingleAttachment(startingJargon))
					bSingledAttachment = true;
				else
					return 0;
			}


			uint wordCode = 0;
			uint wordInfo = 0;
			startingJargon.GetWordCodes(startingType, ref wordCode, ref wordInfo);
			if (bSingledAttachment)
			{
				SingleAttachmentReference sar = new SingleAttachmentReference(wordCode, wordInfo);
				sar.Location = startingJargon.Location;
				sar.IsCapped = JargonStartsWithCap(startingJargon);
				secRefArray.Add(sar);
				return 1;
			}
			// if we deal with a range, pay attention to the underlying "pattern", e.g. in 
			// "52571(B)(1)-(3)" we should make sure to not just handle 52571(B)(1)-(2) correctly
			// but also to include 52571(B)(3)
			if (nitCount > 1)
			{
				SectionNumberText secNumText2 = uniqueTextvalues[0];
				if (secNumText2.PartCount > 1)
				{
					SectionNumberTextPart part1 = secNumText2.LastPart;
					SectionNumberPunctuation punct = part1.Punctuation;
					for (Int32 num3 = 1; num3 < nitCount; num3++)
					{
						SectionNumberText secNumText3 = uniqueTextvalues[num3];
						Boolean bExtendList = false;
						// Arabic cardinal single parts are left alone, so plain section numbers
						// after a compound one are not pulled into its pattern.
						if ((1 == secNumText3.PartCount) && (secNumText3.FirstPart != null)
							&& (secNumText3.FirstPart.Style != SectionNumberStyle.ArabicCardinal))
						{
							SectionNumberTextPart part2 = secNumText3.FirstPart;
							if (0 != GetSecNumRangeSize(ref part1, ref part2))
							{
								if ((part2.Punctuation == punct)
									|| ((SectionNumberPunctuation.NoPunctuation == part2.Punctuation)
									&& (secNumText3.Punctuation == punct)))
								{
									bExtendList = (part2.Style == part1.Style);
									bExtendList |= CanBeRoman(part2) && CanBeRoman(part1);
								}
							}
						}
						if (bExtendList)
						{
							SectionNumberText secNumText4 = new SectionNumberText(secNumText2);
							secNumText4.RemoveSuffix(1);
							secNumText4.Append(secNumText3);
							secNumText4.LastPart.Punctuation = punct;
							((Element)secNumText4).CopyFrom(secNumText3);
							secNumText3.CopyFrom(secNumText4);
						}
					}
				}
			}
			// fix up any range like, "subsection (a)(1) through (2)". The first thing 
			// will match, but not get the last right. We can recover this by the fact 
			// that we have "through" ( using a dash ) and can parse it to figure it out
			for (nIndex = 0; nIndex < uniqueTextvalues.Count - 1; nIndex++)
			{
				SectionNumberText startSecNum = uniqueTextvalues[nIndex];
				Jargon connWrdJargon = jargons.FindAtWordDistance(startSecNum, 1);
				// An Unknown-type jargon directly between two numbers is taken as the range word
				// ("through" or a dash). Both numbers must be one word from it.
				if (connWrdJargon != null && connWrdJargon.HasType(JargonTypes.Unknown))
				{
					SectionNumberText endSecNum = uniqueTextvalues[nIndex + 1];
					if (1 == connWrdJargon.GetWordDistance(endSecNum))
					{
						Int32 nextNumNewIndex = nIndex + 1;
						Int32 nitFillied = 0;
						Boolean bIsRange = false;
						Int32 filled = FillSecRefRange(
							startSecNum, endSecNum, null,
							uniqueTextvalues, ref nextNumNewIndex, ref nitFillied,
							out bIsRange, connWrdJargon.Location);
						if (filled > 0)
						{
							IComparer<Element> comparer = new CompareSectionNumbers();
							// Fabricated numbers are inserted right after the start. Sorting
							// restores section order before the references are built.
							uniqueTextvalues.Sort(comparer);
							nitCount += filled;
							// The index skips past the fabricated entries so that they are not
							// tested as range starts themselves.
							nIndex += filled;
						}
					}
				}
			}
			// make a provision reference
			Boolean isSecRef = CanStartSecRef(startingJargon, true);
			Boolean isAttachRef = CanStartAttachRef(startingJargon);
			for (nIndex = 0; nIndex < nitCount; nIndex++)
			{
				AbsoluteSectionReference nsr = null;
				if (isSecRef)
				{
					// nsr stays null if the jargon is neither a section nor an attachment starter.
					// The callers shown reach this point only after CanStartSecOrAttachRef
					// succeeded.
					nsr = new AbsoluteProvisionReference(wordCode, wordInfo);
				}
				else if (isAttachRef)
				{
					nsr = new AbsoluteAttachmentReference(wordCode, wordInfo);
				}

				SectionNumberText secNumText = uniqueTextvalues[nIndex];
				nsr.SectionNumber = new SectionNumberText(secNumText);

				nsr.IsCapped = JargonStartsWithCap(startingJargon);
				nsr.Location.CopyFrom(secNumText.Location);
				if (nsr is AbsoluteProvisionReference)
				{
					nsr.Location.Type = LocationType.PROVISION_REF;
				}
				else if (nsr is AbsoluteAttachmentReference)
				{
					nsr.Location.Type = LocationType.ATTACHMENT_REF;
				}

				// only do it for the first item
				if (ReferenceEquals(secNumText, firstSecNum))
					nsr.StartPoint = startingJargon.Location.Start;

				secRefArray.Add(nsr);
			}

			return nitCount;
		}

		///<summary>
		/// Take a set of leading references (e.g. (a) and (b) and copy them in front of a
		/// trailing reference (e.g. 512(c)). This assumes that the trailing ref does not
		/// already have any preceding references.
		///</summary>
		///<param name="aLeadingRefs">CrossReferenceList of leading references to copy</param>
		///<param name="aTrailingRef">Trailing Reference</param>
		///<param name="createdRefs">The reference list to copy the leading references into</param>
		///<returns>The number of leading references merged with the trailing reference</returns>
		private Int32 ChainRefs(CrossReferenceList aLeadingRefs,
			SectionReference aTrailingRef, CrossReferenceList createdRefs)
		{
			// References that refuse chaining produce nothing, and the caller receives 0.
			if (!aTrailingRef.CanBeChained)
				return 0;
			Int32 refsChained = 0;
			for (refsChained = 0; refsChained < aLeadingRefs.Count; refsChained++)
			{
				// Each leading reference gets its own copy of the trailing reference, so the
				// chains share no objects.
				SectionReference trailingRefCopy = aTrailingRef.CreateCopy();
				SectionReference leadingRef = ((SectionReference)aLeadingRefs[refsChained]).CreateCopy();
				leadingRef.AddTail(trailingRefCopy);
				createdRefs.Add(leadingRef);
			}
			return refsChained;
		}

		///<summary>
		///    We have a "(b)" type section ref and we need to know if this will get us our section
		///    number (b) without its context. Currently the key here is "as the case may be".
		///    if the human author wrote that, then we have a general catch-all type ref and the (b) 
		///    is related to the PPH reference following
		///</summary>
		private Boolean RefersToSingleAttachment(Jargon jargon)
		{

			JargonTypes initialRefType = JargonTypes.DocumentAnalysis_SectionReferenceTypes;
			if (!CanStartAttachRef(jargon, true, ref initialRefType))
				return false;
			String infoString = jargon.GetInfo(initialRefType);
			if (string.IsNullOrEmpty(infoString))
				return false;
			// The info string is split at ':'. The list after the first ':' holds the words that,
			// directly before the jargon, mark a single attachment.
			StringList wordArray = new StringList(infoString, ":");
			if (wordArray.Count > 1)
			{
				StringList listArray = new StringList(wordArray[1]);
				foreach (String str in listArray)
				{
					if (jargon.HasWordAtDistance(str, -1,
						LocPointType.locPointStart, true))
					{
						return true;
					}
				}
			}
			return false;
		}

		///<summary> This is a very specific function.  It accepts a start section number
		/// text and an end section number text and figures out the middle
		/// entries that are not there, being sure to maintain case and punctuation</summary>
		private Int32 FillSecRefRange(SectionNumberText start, SectionNumberText end,
			SectionNumberText prefix, SectionNumberTextList numList, ref Int32 iInsertIndex, ref Int32 nInsertCount,
			out Boolean bIsRange, Location fabricatedNumLoc)
		{
			bIsRange = false;
			int partsFilled = 0;
			Int32 sNumTextPos = iInsertIndex;

			if (m_isStageLogged)
				Logger.Logger.LogStageFormat(LogStage.SecRefFinder,
					"*** fillSecRefRange: {0} - {1}", start.GetText(), end.GetText());

			// for the must usual simple case of a simple range we can calculate
			//  and insert all the elements
			if (1 == start.PartCount && 1 == end.PartCount)
			{
				SectionNumberTextPart FirstPart = start.FirstPart;
				SectionNumberTextPart firstPart2 = end.FirstPart;
				Int32 numRangeSize = GetSecNumRangeSize(ref FirstPart, ref firstPart2);
				bIsRange = numRangeSize > 0;

				if (!bIsRange)
					return 0;
				if (numRangeSize > 1)
				{
					SectionNumberStyle secNumStyle = FirstPart.Style;
					SectionNumberPunctuation numPunct = FirstPart.Punctuation;

					// An unpunctuated part takes the punctuation of the whole start number, so
					// fabricated numbers are written the same way as the cited ones.
					if (SectionNumberPunctuation.NoPunctuation == numPunct)
						numPunct = start.Punctuation;
					Int32 rangeOrder = FirstPart.Order;
					// inx runs from 1 to numRangeSize - 2, so only the numbers strictly between
					// the ends are created. nInsertCount is shared across the recursion, so no
					// single range adds more than MAX_REFS_PER_RANGE fabricated numbers.
					for (Int32 inx = 1; inx < numRangeSize - 1 && nInsertCount < MAX_REFS_PER_RANGE; inx++)
					{
						SectionNumberText newNumText = new SectionNumberText(secNumStyle,
							numPunct, rangeOrder + inx);
						// Fabricated numbers get the location of the connecting word, since they
						// have no text of their own.
						newNumText.Location.CopyFrom(fabricatedNumLoc, false);
						numList.Insert(iInsertIndex, newNumText);
						iInsertIndex = ++iInsertIndex;
						++nInsertCount;
						++partsFilled;
						if (m_isStageLogged)
							Logger.Logger.LogStageFormat(LogStage.SecRefFinder, "*during fill: fabricate {0}", newNumText.GetText());
					}
				}
			}
			else
			{
				// here we have some complicated section number. Remember that
				//  the previous special case included single-part section
				//  numbers
				// this is similar to refnum, i.e. (1)(2)(3)(4)(5) thru (2)(2)(3)(4)(5)
				//  we have to find the longest matching prefix and then deal with the
				//  rest of the numbers

				// this checks for the existence of at least a single
				//  prefix directly and calculate the prefix
				Int32 longestPrefix = 0;
				SectionNumberText prefixText = null;

				// this code checks for the existence of a prefix that both
				//  numbers share. We do it for 2 reasons: (1) to recognize
				//  and save the prefix for use in the smaller fill operation
				//  and (2) recognize and react to the case where the numbers
				//  have a 0-based match (1)(1)(1) to (2)(2)(2)
				if (start.PartCount > 1 && end.PartCount > 1)
				{
					longestPrefix = GetLongestMatchingPrefixLen(start, end);
					if (0 < longestPrefix)
					{
						// Two ends that are identical in every part form no range, so nothing is
						// filled.
						if (start.PartCount == longestPrefix
							&& end.PartCount == longestPrefix)
							return 0;
						prefixText = new SectionNumberText(start);
						prefixText.RemoveSuffix(start.PartCount - longestPrefix);
						prefixText.Location.CopyFrom(fabricatedNumLoc, false);
					}
				}
				// we are guaranteed that there will be enough elements to
				//  fill out the sizes in this part

				// start with truncations of the two numbers
				Boolean isRange = false;
				// Both ends are cut down to the first part after the shared prefix. The recursion
				// then fills that level, and the loops below add the deeper parts.
				SectionNumberText newStart = new SectionNumberText(start);
				newStart.RemovePrefix(longestPrefix);
				newStart.RemoveSuffix(newStart.PartCount - 1);
				SectionNumberText newEnd = new SectionNumberText(end);
				newEnd.RemovePrefix(longestPrefix);
				newEnd.RemoveSuffix(newEnd.PartCount - 1);
				partsFilled += FillSecRefRange(newStart, newEnd, prefixText, numList, ref iInsertIndex,
					ref nInsertCount, out isRange, fabricatedNumLoc);
				if (isRange)
				{
					// now go through the number adding single number references

					// any number after the original number in the base list
					Int32 extraInx;
					// This adds the next sibling at each deeper level of the start number,
					// following the "(1)(2)(3) thru (2)(2)(3)" pattern described above.
					for (extraInx = longestPrefix + 1; extraInx < start.PartCount
						&& nInsertCount < MAX_REFS_PER_RANGE; extraInx++)
					{
						if (start.GetPart(extraInx).CanStartList())
						{
							SectionNumberText aNumText = new SectionNumberText(start);
							aNumText.RemoveSuffix(start.PartCount - extraInx - 1);
							aNumText.GetPart(extraInx).IncrementOrder();
							aNumText.Location.CopyFrom(fabricatedNumLoc, false);
							numList.Insert(iInsertIndex, aNumText);
							iInsertIndex = ++iInsertIndex;
							++nInsertCount;
							++partsFilled;
							if (m_isStageLogged)
								Logger.Logger.LogStageFormat(LogStage.SecRefFinder, "-after fill: fabricate {0}", aNumText.GetText());
						}
					}
					// any number in the terminal list after the originator 
					for (extraInx = longestPrefix + 1; extraInx < end.PartCount
						&& nInsertCount < MAX_REFS_PER_RANGE; extraInx++)
					{
						if (false == end.GetPart(extraInx).CanStartList())
						{
							SectionNumberText aNumText = new SectionNumberText(end);
							aNumText.RemoveSuffix(end.PartCount - extraInx - 1);

							// The decrement goes backward from the end part until a part that can
							// start a list is reached. For example, end (2)(c) yields (2)(b) and
							// then (2)(a).
							while (false == aNumText.CanStartList())
							{
								SectionNumberText newAnumText = new SectionNumberText(aNumText);
								newAnumText.LastPart.DecrementOrder(1);
								newAnumText.Location.CopyFrom(fabricatedNumLoc, false);
								numList.Insert(iInsertIndex, newAnumText);
								iInsertIndex = ++iInsertIndex;
								++nInsertCount;
								++partsFilled;
								aNumText = newAnumText;
								if (m_isStageLogged)
									Logger.Logger.LogStageFormat(LogStage.SecRefFinder,
										"+after fill: fabricate {0}", newAnumText.GetText());
							}
						}
					}
				}
				// prefixText is used only through the recursive call. It is cleared so it cannot
				// leak into the prefix step below, which uses only the prefix parameter.
				prefixText = null;
			}

			// Numbers filled at the inner level lack the shared prefix. Here it is put back in
			// front of each one inserted by this call, starting at the index this call began
			// inserting at.
			if (null != prefix)
			{
				for (Int32 index = 0; index < partsFilled; index++)
				{
					SectionNumberText secNumText = numList[sNumTextPos + index];
					SectionNumberText tmpSecNumText = new SectionNumberText(secNumText);
					secNumText.CopyFrom(prefix, false);
					secNumText.Append(tmpSecNumText);
				}
			}
			return partsFilled;
		}

		//
		// given two section numbers, returns the value of the longest matching prefix If there 
		// is no matching prefix, it returns zero. Note that the search may stop before the first
		// part - it is theoretically possible (but unlikely) that case (1)(a) thru (1)(c) would
		// match to a level of 1
		// matching of parts is case insensitive
		//
		// Also note that this method EXCLUDES a trailing part number from matching
		//  1, A 2, B    => returns 0
		//  1, A 2, B, C => returns 1
		internal Int32 GetLongestMatchingPrefixLen(SectionNumberText aStart, SectionNumberText aEnd)
		{
			// we'll actually start at the "deepest" "shared" level and work our way 
			//  "up" until we find a match
			// ALSO NOTE that we exclude the last element of the secnum and
			//  start the search of the prefix with the first part
			Int32 _count1 = aStart.PartCount;
			Int32 _count2 = aEnd.PartCount;
			// search _must_ start at one level below the smallest count
			Int32 _currLevel = Math.Min(_count1 - 1, _count2 - 1);
			// The search walks upward from the deepest candidate level. If no level matches, the
			// loop leaves _currLevel at 0.
			for (; 0 < _currLevel; _currLevel--)
			{
				if (aStart.IsSamePrefix(aEnd, _currLevel, 1))
					break; // we're done
			}
			return _currLevel; // might be zero
		}

		private Boolean CanBeRoman(SectionNumberTextPart aPart)
		{
			SectionNumberTextPart temp = new SectionNumberTextPart(aPart);
			temp.Style = SectionNumberStyle.Roman;

			return temp.Valid;
		}
	}
}
