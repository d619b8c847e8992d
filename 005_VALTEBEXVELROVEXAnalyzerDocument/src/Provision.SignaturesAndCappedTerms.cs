/*
 * Classifies a provision from its jargon, capitalization, word counts and position in the
 * provision list. It decides whether the provision is a short capitalized opening line, can hold
 * definitions, starts a signature section or a question-and-answer run, or ends in a stop word and
 * colon. It also builds instrument-title and regular-report elements as new MainElement objects,
 * and trims or drops capitalized terms that follow definition jargon. It removes dangling bracket
 * flags that lie inside the provision and raises inconsistent-numbering errors for numbers written
 * both in words and digits. Most checks read JargonList, Sentences and CapitalizedTerms; the
 * signature tests also read neighbouring provisions and update signaturePage,
 * IsStartOfSignatureSection and IsSignatureSectionInDocStartPage, which later calls see.
 */
using System;
using System.Collections.Generic;
using Shared = VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using Point = VALTEBEX.VELROVEX.Analyzer.Document.Point;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Logger;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
   public partial class Provision: StorageSourceElement
   {
      /// <summary>
      /// Accepts only an all-caps, initial-caps or stop-caps provision that meets every test below.
      /// Its first jargon must sit at the paragraph start and have the NULL type. Its
      /// content-bearing word count must be at most m_dearMemoLineLength, it must not be numbered,
      /// and no jargon in its list may carry a local-jargon type. Any other caps value falls
      /// through to the final false.
      /// </summary>
      public bool IsDearLine()
      {
         ElementCapsType caps = Attributes.Caps;

         switch (caps)
         {
            case ElementCapsType.AllCaps:
            case ElementCapsType.InitialCaps:
            case ElementCapsType.StopCaps:
               // An empty list is rejected before Head is read, since the checks below need a
               // first jargon.
               if (JargonList.IsEmpty) return false;
               Jargon jargon = JargonList.Head;
               if (!jargon.Location.IsAtStartOfParagraph) return false;
               if (!jargon.HasType(JargonTypes.NULL)) return false;
               if (GetContentBearingWordCount() > m_dearMemoLineLength) return false;
               if (IsNumbered) return false;
               // A single local-jargon type on any jargon in the list rejects the line, even
               // though the head jargon passed.
               foreach (Jargon jg in JargonList)
               {
                  if (jg.HasType(JargonTypes.ALL_UPPER_LOCAL_JARGON) || 
                     jg.HasType(JargonTypes.INITIAL_UPPER_LOCAL_JARGON)
                     || jg.HasType(JargonTypes.LOWER_LOCAL_JARGON)
                     || jg.HasType(JargonTypes.LOCAL_JARGON))
                        return false;
               }
               return true;
         }
         return false;
      }

      /// <summary>
      /// True only when quoted terms exist and the list holds a both-quotes or end-quote jargon;
      /// quoted terms with only start quotes do not qualify.
      /// </summary>
      public bool CanHaveDefinitions()
      {
         if (QuotedTerms.IsEmpty) return false;
         Jargon bothQuotesJargon = JargonList.FindJargonType(JargonTypes.QUOTE_BOTH);
         Jargon endQuoteJargon = JargonList.FindJargonType(JargonTypes.QUOTE_END);
         if (bothQuotesJargon != null || endQuoteJargon != null)
            return true;
         else
            return false;
      }

      /// <summary>
      /// Walks CapitalizedTerms in order and returns the first one built into a title, or null.
      /// Some failures end the whole search with null instead of moving to the next term: a term
      /// starting past m_maxCappedTermDistanceFromParaStart, a term with no instrument jargon
      /// inside it, or a signatory-party preposition ahead of an Edgar instrument jargon. Trailing
      /// punctuation, too few extra content words and legend overlap only discard the current
      /// candidate.
      /// </summary>
      public MainElement FindInstrumentTitleWithinProvision()
      {
         int occurs = 0;
         UIntArray captlzedTermStemCodes;

         foreach (MainElement capsElement in CapitalizedTerms)
         {
            Location location = capsElement.Location;
            //CAPITALIZED TITLE MUST START NEAR THE BEGINNING OF A PROVISION
            if (location.Start.OffsetWord > m_maxCappedTermDistanceFromParaStart)
               return null;

            bool edgar = false;

            Jargon jargon = JargonList.FindAnyJargonWithinLocation(location, JargonType.InstrumentJargon, out occurs);

            if (jargon == null) return null;
            ElementCapsType jargonCaps = jargon.GetCaps();
            string jargonText = jargon.GetElementText();

            if (jargon.HasAnyOfTypes(JargonType.EdgarInstrumentJargon))
            {
               // An Edgar instrument jargon preceded by a signatory-party preposition end,
               // searched with the limit 1, stops the whole search.
               if (JargonList.FindJargonTypeBefore(JargonTypes.SIGNATORY_PARTY_PREP_END,
                  jargon.Location.Start, 1) != null)
                  return null;
               edgar = true;
            }
            if (edgar)
            {
               if (jargonCaps == ElementCapsType.AllCaps || jargonCaps == ElementCapsType.InitialCaps)
               {
                  // An all- or initial-caps Edgar jargon that spans the entire provision, or one
                  // inside a header subtitle, is returned at once as the title. It skips the
                  // extension and word-count checks below.
                  if (jargon.Location == Location || IsHeaderSubTitle)
                  {
                     MainElement titElement = new MainElement();
                     titElement.Location.CopyFrom(jargon.Location);
                     titElement.Provision = this;
                     return titElement;
                  }
               }
            }

            bool isBIUDSelfReference = this.IsBIUDSelfReference(capsElement, jargon);
            // Otherwise only a full-caps jargon, or one forming a BIUD self reference, can seed a
            // title; mixed-case jargon moves on to the next term.
            if (jargon != null && (StrCase.FullCaps == StringUtil.GetCase(jargonText) || isBIUDSelfReference))
            {
               // The seed must start no later than m_maxJargonDistanceFromParaStart minus 2; e.g.
               // with a limit of 10 the jargon may start at word offset 8 or earlier.
               if (jargon.Location.Start.OffsetWord <= m_maxJargonDistanceFromParaStart - 2)
               {
                  WordEncoder encr = Jargons.Instance.WordEncoder;
                  MainElement titElement = new MainElement();
                  titElement.Location.CopyFrom(jargon.Location);
                  titElement.Provision = this;
                  // trimmLoc is the title's own Location, so each extend or reduce call below
                  // changes the text read back from titElement.
                  Location trimmLoc = titElement.Location;

                  // Try to extend the title to left & right until in CAPS

                  Point pt1 = trimmLoc.Start;
                  Point pt2 = trimmLoc.End;
                  // ols and ole track the start and end word offsets as the loops move them. rwc,
                  // the last word index of the end sentence, is the right-hand bound.
                  int ols = pt1.OffsetWord;
                  int ole = pt2.OffsetWord;
                  int oly = pt2.OffsetSentence;
                  int rwc = Sentences[oly].GetWordCount() - 1;
                  string txt = titElement.GetElementText();
                  // Grows the title one word left while the text stays full caps. If a step makes
                  // the text mixed case or puts punctuation first, the step is undone and growth
                  // stops. A hyphen is the exception: it is kept and growth continues. ols
                  // reaching -1 also stops it.
                  while (StrCase.FullCaps == StringUtil.GetCase(txt))
                  {
                     if (ols <= -1) break;
                     ExtendWordsOfLocationLeft(trimmLoc);
                     ols--;
                     txt = titElement.GetElementText();
                     UIntArray wordCodes;
                     titElement.GetStemmedWordCodes(out wordCodes);
                     uint sCode1 = wordCodes[0];
                     if ((StrCase.FullCaps != StringUtil.GetCase(txt)) || encr.IsPunctuation((int)sCode1))
                     {
                        if (sCode1 != JargonConstants.HyphenCode)
                        {
                           ReduceWordsOfLocationLeft(trimmLoc);
                           break;
                        }
                     }
                  }
                  // The text is reread so the right-hand loop starts from the title as the left
                  // loop left it.
                  txt = titElement.GetElementText();

                  // Applies the same rule to the right, bounded by rwc. A trailing hyphen is kept;
                  // any other punctuation or a non-caps word is undone and ends growth.
                  while (StrCase.FullCaps == StringUtil.GetCase(txt))
                  {
                     if (ole >= rwc) break;
                     ExtendWordsOfLocationRight(trimmLoc);
                     ole++;
                     txt = titElement.GetElementText();
                     UIntArray wordCodes;
                     titElement.GetStemmedWordCodes(out wordCodes);
                     uint lCode = wordCodes[wordCodes.GetUpperBound()];
                     if ((StrCase.FullCaps != StringUtil.GetCase(txt)) || encr.IsPunctuation((int)lCode))
                     {
                        if (lCode != JargonConstants.HyphenCode)
                        {
                           ReduceWordsOfLocationRight(trimmLoc);
                           break;
                        }
                     }
                  }

                  // Changes required for the case 955-946-15713
                  int endSentPos = titElement.Location.End.OffsetWord;
                  // Looks at the word right after the finished title in its end sentence. If it is
                  // punctuation that rules out an instrument title, this candidate is dropped and
                  // the next capitalized term is tried. An Edgar title followed by a hyphen is the
                  // only exception.
                  int endSentCodes = titElement.Location.End.OffsetSentence;
                  Sentence endSentence = this.Sentences[endSentCodes];
                  int rightEndWordPos = endSentence.GetWordCount() - 1;
                  if (endSentPos < rightEndWordPos)
                  {
                     uint word = endSentence.OriginalWordCodes[endSentPos + 1];
                     if (encr.IsAvoidInstrumTitlePunc((int)word))
                     {
                        if (!edgar || (int)word != JargonConstants.HyphenCode)
                        {
                           titElement = null;
                           continue;
                        }
                     }
                  }

                  // A title lying inside a legend is discarded. titElement becomes null and the
                  // loop goes on to the next term without returning.
                  if (Legends.ContainsLocationWithin(titElement.Location))
                  {
                     titElement = null;
                  }
                  else
                  {
                     int titleWordCount = titElement.GetWordCount();
                     int instrumWordCount = jargon.GetWordCount();

                     // Numbering words are taken off a main-numeration title's count, so the
                     // number alone does not make the title look longer than its jargon.
                     if (this.IsMainNumeration)
                     {
                        titleWordCount = titleWordCount - this.NodeText.GetNumWordCount();
                     }

                     // When the title has at least two more words than its instrument jargon, both
                     // are compared by content words, meaning words that are neither stop words
                     // nor punctuation. E.g. a 4-word title over a 1-word jargon passes this gate.
                     // It is kept if it holds more content words than the jargon; if the extra
                     // words are all stop words or punctuation, the counts tie and the candidate
                     // is dropped.
                     if ((titleWordCount - instrumWordCount) > 1)
                     {
                        UIntArray titleStemCodes;
                        titElement.GetStemmedWordCodes(out titleStemCodes);

                        int idx = 0;
                        int titleCnt = 0;
                        uint titleWordCode = titleStemCodes[idx];
                        // Counts the title's content words, ignoring stop words and punctuation.
                        for (; idx < titleStemCodes.Count; ++idx)
                        {
                           titleWordCode = titleStemCodes.GetAt(idx);
                           if (!encr.IsStopWord((int)titleWordCode) && !encr.IsPunctuation((int)titleWordCode))
                           {
                              titleCnt++;
                           }
                        }

                        jargon.GetStemmedWordCodes(out captlzedTermStemCodes);

                        int jj = 0;
                        int instrumCnt = 0;
                        uint instrumWordCode = captlzedTermStemCodes[jj];
                        // Applies the same count to the instrument jargon alone.
                        for (; jj < captlzedTermStemCodes.Count; ++jj)
                        {
                           instrumWordCode = captlzedTermStemCodes[jj];
                           if (!encr.IsStopWord((int)instrumWordCode) && !encr.IsPunctuation((int)instrumWordCode))
                           {
                              instrumCnt++;
                           }
                        }

                        if (titleCnt <= instrumCnt)
                        {
                           titElement = null;
                           continue;
                        }
                     }

                     // The returned title is marked as a self reference when the BIUD test passed
                     // or the title's own self-reference test finds one.
                     if (titElement != null)
                     {
                        titElement.SelfReferenceTitle = isBIUDSelfReference ||
                                                        titElement.IsSelfReferenceTitle(jargon, JargonList);
                     }
                     return titElement;
                  }
               }
            }
         }
         return null;
      }

      /// <summary>
      /// Returns the first monthly or quarterly regular-report jargon that fills a whole line of
      /// its sentence, as a new element typed CAPS, or null. A line is either the start of the
      /// first sentence up to the first line break, or the span between two consecutive line-break
      /// offsets.
      /// </summary>
      public MainElement FindRegularReportLineWithinProvision()
      {
         foreach (Jargon jargon in JargonList)
         {
            if (jargon.HasType(JargonTypes.GRAM_REGULAR_REPORT_MONTH) || jargon.HasType(JargonTypes.GRAM_REGULAR_REPORT_QUARTER))
            {
               int prCnt = jargon.Location.Start.OffsetSentence;
               Sentence thisPr = Sentences[prCnt];

               // First-line case: only sentence 0, with the jargon starting at word -1 and ending
               // exactly at the first recorded line break.
               if (prCnt == 0 && jargon.Location.Start.OffsetWord == -1 && !thisPr.LineBreaks.IsEmpty() && jargon.Location.End.OffsetWord == thisPr.LineBreaks[0])
               {
                  MainElement rgrElement = new MainElement(jargon);
                  rgrElement.Location.Type = LocationType.CAPS;
                  return rgrElement;
               }

               // Pairs each break with the next one; x stops before UpperBound so x + 1 stays in
               // range. E.g. with breaks [4, 9, 15], a jargon from 9 to 15 matches at x = 1.
               if (thisPr.LineBreaks.Count >= 2)
               {
                  for (int x = 0; x < thisPr.LineBreaks.UpperBound; x++)
                  {
                     if ((jargon.Location.Start.OffsetWord == thisPr.LineBreaks[x]) && (jargon.Location.End.OffsetWord == thisPr.LineBreaks[x + 1]))
                     {
                        MainElement rgrElement = new MainElement(jargon);
                        rgrElement.Location.Type = LocationType.CAPS;
                        return rgrElement;
                     }
                  }
               }
            }
         }
         return null;
      }

      /// <summary>
      /// Appends to the caller's lists the instrument-categorization jargons and the
      /// preposition-start jargons found inside this provision's location.
      /// </summary>
      public void ExtractTitleJargons(ref JargonList instrumTitleJargonList, ref JargonList preposJargonList)
      {
         JargonList.FindAllJargonsWithinLocation(Location, JargonType.InstrumentCategorizationJargon, ref instrumTitleJargonList);
         JargonList.FindAllJargonsOfTypeWithinLocation(Location, JargonTypes.PREPOSITION_START, ref preposJargonList);
      }

      /// <summary>
      /// Decides whether this provision opens a signature section by three routes in order. First,
      /// signature jargon at the provision start on a signature page. Second, a provision of at
      /// most two words whose underline jargon is also a capitalized term. Third, a short all-,
      /// initial- or stop-caps provision that starts with capitalized signature-section jargon and
      /// sits near the end of thisProvList.
      /// </summary>
      public bool IsSignatureStart(ProvisionList thisProvList)
      {
         Jargon signatureJargon = JargonList.FindJargonType(JargonTypes.SIGNATURE_JARGON);

         Point provTextStart = Location.Start;

         if (signatureJargon != null)
         {
            // Outside regular-report mode any position counts as a signature page. In that mode
            // the jargon must be a signature pattern, or IsAtDistanceFromBottom must place the
            // provision near the bottom.
            bool isInSignaturePage = !IsRegularReportMode || signatureJargon.HasType(JargonTypes.SIGNATURE_JARGON_PATTERN) // not regular report
               || IsAtDistanceFromBottom(thisProvList);

            // Jargon is located at beginning of the provision:
            if (signatureJargon.Location.Start == provTextStart)
            {
               if (isInSignaturePage)
               {
                  return true;
               }
            }
         }

         if (GetWordCount() <= 2)
         {
            Jargon underlineJargon = JargonList.FindJargonType(JargonTypes.UNDERLINE_2_MIN);
            if (underlineJargon != null && CapitalizedTerms.ContainsElement(underlineJargon))
               return true;
         }

         // More than m_wordsInSignProv content-bearing words rules out the caps route.
         if (GetContentBearingWordCount() > m_wordsInSignProv) return false;

         ElementCapsType caps = Attributes.Caps;

         switch (caps)
         {
            case ElementCapsType.AllCaps:
            case ElementCapsType.InitialCaps:
            case ElementCapsType.StopCaps:
               Jargon signatSectionJargon = JargonList.FindAnyJargonTypeAt(JargonType.SignatureSectionJargon, provTextStart);
               if (signatSectionJargon == null) return false;

               if (!CapitalizedTerms.ContainsLocationWithin(signatSectionJargon.Location))
                return false;

               // Scans from this provision to the end of the list, skipping embedded and wordless
               // provisions. It fails if any counted provision has more than 25 content-bearing
               // words, or if more than m_maxDistfromBottom provisions are counted. E.g. with a
               // limit of 5, this provision plus four short ones after it passes, and a sixth
               // fails.
               int index = thisProvList.IndexOf(this);

               int nonEmptyProvs = 0;
               for (int i = index; i < thisProvList.Count; i++)
               {
                  Provision po = thisProvList[i];
                  if (po.IsEmbedded) continue;
                  if (po.GetWordCount() == 0) continue;
                  if (po.GetContentBearingWordCount() > 25) return false;

                  nonEmptyProvs++;
                  if (nonEmptyProvs > m_maxDistfromBottom) return false;
               }
               return true;
         }

         return false;
      }

      /// <summary>
      /// Signature-section test used while walking a provision list, with more state than
      /// IsSignatureStart. It reads and may set IsSignatureSectionInDocStartPage,
      /// IsStartOfSignatureSection and signaturePage, and it consumes the caller's
      /// isPreSignatureBlock flag. On return, provPos holds the paragraph number of the last
      /// provision the forward scan visited. prevStart may be null; when given, its page and
      /// signature jargon are consulted.
      /// </summary>
      public bool IsSignatureBlockStart(ProvisionList thisProvList, Provision prevStart, ref bool isPreSignatureBlock, ref int provPos)
      {
         Jargon signatureJargon = JargonList.FindJargonType(JargonTypes.SIGNATURE_JARGON);
         Jargon instrTitleJargon = JargonList.FindJargonType(JargonTypes.TITLE_INSTR_GLOBAL);
         Jargon executionDateJargon = JargonList.FindJargonType(JargonTypes.TXT_INSTRUMENT_EXECUTION_DATE);
         Jargon effectiveDateJargon = JargonList.FindJargonType(JargonTypes.TITLE_EFFECTIVE_DATE);
         Jargon borrowerJargon = JargonList.FindJargonTypeFrom(JargonTypes.TXT_GRAM_BORROWER, Location.Start, 3);
         Jargon repSigJargon = JargonList.FindJargonType(JargonTypes.TXT_SIGNATURE_REPRESENTATIVE);
         Jargon partyJargon = JargonList.FindJargonType(JargonTypes.SIGNATURE_PARTY_TAB_DELM);
         Point provTextStart = Location.Start;

         // On page 1, until the start-page flag is set, only the instrument case below returns
         // true. Otherwise the method returns false, first setting the flag if
         // representative-signature or execution-date jargon is present, so later calls that see
         // the flag skip this branch.
         if (PageFromDocStart == 1 && !IsSignatureSectionInDocStartPage)
         {
            if (instrTitleJargon != null)
            {
               Instrument currInstr = (Instrument)this.Provision.GetAncestor(SourceElementType.INSTRUMENT);
               Instrument instr = (Instrument)DocumentRoot.Document.GetChild(0);
               // Walks the document's instruments from its first child. An instrument other than
               // the current one qualifies when the instrument after it has generic-title jargon
               // in its title and it is exactly one page after the current instrument.
               for (; instr != null; instr = (Instrument)instr.Next)
               {
                  if (currInstr != instr && instr != null)
                  {
                     Instrument nextInstr = (Instrument)instr.Next;
                     if (nextInstr != null && ((Instrument)nextInstr).Title.ContainsJargon(JargonTypes.TXT_GENERIC_TITLE))
                     {
                        if (instr.Page == currInstr.Page + 1)
                        {
                           IsSignatureSectionInDocStartPage = true;
                           return true;
                        }
                     }
                  }
               }
            }
            if (repSigJargon != null || executionDateJargon != null)
            {
               IsSignatureSectionInDocStartPage = true;
            }
            return false;
         }

         if (signatureJargon != null)
         {
            bool isInSignaturePage = !IsRegularReportMode || signatureJargon.HasType(JargonTypes.SIGNATURE_JARGON_PATTERN) // not regular report
               || IsAtDistanceFromBottom(thisProvList);

            // Jargon is located at beginning of the provision:
            if (signatureJargon.Location.Start == provTextStart)
            {
               // Marks the section start and clears the pre-signature flag before deciding. A
               // second start on the page already held in signaturePage is refused when prevStart
               // exists and representative-signature jargon is found from the provision start with
               // the limit 2. Otherwise signaturePage moves to this page and the start is
               // accepted.
               if (isInSignaturePage)
               {
                  IsStartOfSignatureSection = true;
                  isPreSignatureBlock = false;
                  if (PageFromDocStart == signaturePage && prevStart != null && JargonList.FindJargonTypeFrom(JargonTypes.TXT_SIGNATURE_REPRESENTATIVE, provTextStart, 2) != null)
                  {
                     return false;
                  }
                  if (PageFromDocStart != signaturePage)
                     signaturePage = PageFromDocStart;
                  return true;
               }
            }
         }

         GetWordCount();

         // A pending pre-signature block is closed here if the provision holds signature,
         // effective-date or borrower jargon; the borrower jargon is searched from the provision
         // start with the limit 3.
         if (isPreSignatureBlock)
         {
            if (signatureJargon != null || effectiveDateJargon != null || borrowerJargon != null)
            {
               isPreSignatureBlock = false;
               return true;
            }
         }

         // From here on, the caller's pre-signature flag is false on every return.
         isPreSignatureBlock = false;
         // Table provisions skip the word limit, the caps test and the section-jargon tests, and
         // go straight to the representative check and the forward scan.
         if (GetContentBearingWordCount() > m_wordsInSignProv && (!Provision.IsTableProvision)) return false;

         ElementCapsType caps = Attributes.Caps;

         if (!Provision.IsTableProvision)
         {
            switch (caps)
            {
               case ElementCapsType.AllCaps:
               case ElementCapsType.InitialCaps:
               case ElementCapsType.StopCaps:
                  break;
               default:
                  return false;
            }
         }

         Jargon signatSectionJargon = JargonList.FindAnyJargonTypeAt(JargonType.SignatureSectionJargon, provTextStart);
         Jargon signatureStartJargon = JargonList.FindAnyJargonTypeAt(JargonType.SignatureStartJargon, provTextStart);
         // Non-table provisions need capitalized signature-section jargon at their start and no
         // human-name jargon anywhere inside them.
         if (!Provision.IsTableProvision)
         {
            if (signatSectionJargon == null) return false;

            if (signatSectionJargon != null && !CapitalizedTerms.ContainsLocationWithin(signatSectionJargon.Location))
               return false;

            if (JargonList.ContainsAnyJargonWithinLocation(Location, JargonType.HumanNameJargon))
               return false;
         }

         // Signature jargon together with representative-signature jargon is rejected at this
         // stage.
         if (signatureJargon != null && JargonList.FindJargonType(JargonTypes.TXT_SIGNATURE_REPRESENTATIVE) != null)
            return false;

         int index = thisProvList.IndexOf(this);

         int provsCnt = 0;
         // Forward scan as in IsSignatureStart, but provPos is written for every visited
         // provision, skipped ones included. With a global instrument-title jargon present, the
         // scan stops at the second counted provision. It accepts if there is no prevStart,
         // prevStart lacks signature jargon, 15 or more were counted, or prevStart is on a
         // different page from that provision; otherwise it rejects.
         for (int i = index; i < thisProvList.Count; i++)
         {
            Provision po = thisProvList[i];

            provPos = po.ParagraphNumber;
            if (po.IsEmbedded) continue;
            if (po.GetWordCount() == 0) continue;
            if (po.GetContentBearingWordCount() > 25) return false;

            provsCnt++;
            if (instrTitleJargon != null && provsCnt > 1)
            {
               if ((prevStart == null) || (prevStart.JargonList.FindJargonType(JargonTypes.SIGNATURE_JARGON) == null) || (provsCnt >= 15) || (prevStart.PageFromDocStart != po.PageFromDocStart))  // fix signature not got end tagged in this
               {
                  break;
               }
               else
               {
                  return false;
               }
            }

            if (provsCnt > m_maxDistfromBottom) return false;
         }

         return true;
      }

      /// <summary>
      /// True when the last sentence has at least two words, its last word is a colon, and the word
      /// before it is a stop word. That stop word's decoded text must also be longer than one
      /// character and start with a lowercase letter, so a one-character or capitalized stop word
      /// fails.
      /// </summary>
      public bool EndsWithStopWordColon()
      {
         Sentence lastPr = Sentences[Sentences.Count - 1];

         int index = lastPr.GetWordCount();
         if (index < 2)
            return false;

         uint wordCode = lastPr.WordCodes[index - 1];
         if (wordCode != JargonConstants.ColonCode)
            return false;

         wordCode = lastPr.WordCodes[index - 2];
         if (!Encoder.IsStopWord((int)wordCode))
            return false;

         string word = Encoder.Decode((int)wordCode);
         if (1 == word.Length || !Char.IsLower(word[0]))
            return false;
         else
            return true;
      }

      //BEGINNING COLONS FIX: PARTIES
      public bool IsPartiesBeginColonProvision()
      {
         // Accepts a provision made of exactly one signatory-party opening preposition jargon. The
         // jargon starts at the provision start and ends at the provision's end sentence and word,
         // and the last word of the last sentence must be a colon.
         Jargon jargon = JargonList.FindJargonTypeAt(JargonTypes.SIGNATORY_PARTY_PREP_BEGIN, Location.Start);
         if (jargon == null)
            return false;

         if (Location.End.OffsetSentence != jargon.Location.End.OffsetSentence ||
            (Location.End.OffsetWord != jargon.Location.End.OffsetWord))
            return false;

         Sentence lastPr = Sentences[Sentences.Count - 1];
         if (lastPr.WordCodes[lastPr.WordCodes.UpperBound] != JargonConstants.ColonCode)
            return false;
         return true;
      }

      /// <summary>
      /// Needs the element in BiudList, ending exactly where the instrument jargon ends. It also
      /// needs a quote-start jargon inside the element that begins at the provision start and ends
      /// where the instrument jargon begins, so the quote runs from the provision start right up to
      /// the jargon.
      /// </summary>
      public bool IsBIUDSelfReference(Element element, Jargon instrumentJargon)
      {
         if (!BiudList.ContainsElement(element))
            return false;

         if (instrumentJargon == null || element.Location.End != instrumentJargon.Location.End)
            return false;

         Jargon def = JargonList.FindJargonTypeBeforeWithin(JargonTypes.QUOTE_START, element.Location.End, element.Location);
         if (def != null && def.Location.Start == Location.Start && def.Location.End == instrumentJargon.Location.Start)
            return true;

         return false;
      }

      /// <summary>
      /// Removes from the document-wide error flags every dangling close bracket or parenthesis
      /// flag whose error list lies within this provision. Matches are gathered in a separate list
      /// and removed after the loop, because the flag list is being enumerated.
      /// </summary>
      public void RemoveUnpairedPunctuationFlags()
      {
         FlagList flagList = DocumentRoot.Document.ErrorFlags;
         FlagList removeList = new FlagList();
         foreach (Flag flag in flagList)
         {
            if (flag.ErrorType == ErrorType.DANGLING_CLOSE_BRACKET || flag.ErrorType == ErrorType.DANGLING_CLOSE_PAREN)
            {
               if (flag.ErrorList.ContainsWithinLocation(Location))
               {
                  removeList.Add(flag);
               }
            }
         }
         flagList.Remove(removeList);
      }

      /// <summary>
      /// Recognizes the first question of a question-and-answer run: a top-level provision whose
      /// numbering text is exactly "Q:" by ordinal compare. It fails if a nearby earlier or later
      /// provision could be its sibling with the same numbering punctuation, and succeeds when an
      /// "A:" provision is reached first. Both scans skip embedded provisions and ones with no
      /// numbering text.
      /// </summary>
      public bool IsQuestionsAnswersStart(ProvisionList thisProvList)
      {
         int thisPVEmbLevel = EmbeddedLevel;
         if (thisPVEmbLevel >= 1) return false;
         if (NodeText == null) return false;
         string theText = NodeText.GetText();
         if (String.IsNullOrEmpty(theText) || String.CompareOrdinal(theText, "Q:") != 0) return false;
         int thisPage = Location.Start.OffsetPage;

         int pageCount = 0;
         int prevPage = thisPage;
         int index = thisProvList.IndexOf(this);
         int provPos = index;
         provPos--;
         // Backward scan. MoveToPrev updates provPos through ref, and the loop ends when provPos
         // reaches -1. A sibling match means an earlier question exists, so this is not the start.
         // More than three page changes only ends this scan.
         while (-1 != provPos)
         {
            Provision prevProv = thisProvList.MoveToPrev(ref provPos);
            if (prevProv.NodeText == null) continue;
            int prevPVEmbLevel = prevProv.EmbeddedLevel;
            if (prevPVEmbLevel >= 1) continue;
            int page = prevProv.Location.Start.OffsetPage;
            // pageCount counts page changes between consecutive counted provisions; skipped
            // provisions leave prevPage unchanged.
            if (page != prevPage)
               ++pageCount;
            if (pageCount > 3)
               break;

            if (CanBePostSiblingOf(prevProv))
            {
               if (NodeText.Punctuation == prevProv.NodeText.Punctuation)
                  return false;
            }

            prevPage = page;
         }

         pageCount = 0;
         prevPage = thisPage;
         provPos = index;
         provPos++;
         // Forward scan, where more than three page changes fails the whole test. The sibling
         // check runs before the "A:" check, so a matching sibling ahead of any answer wins.
         while (provPos >= 0 && provPos < thisProvList.Count)
         {
            Provision nextProv = thisProvList.MoveToNext(ref provPos);
            if (nextProv.EmbeddedLevel >= 1) continue;
            if (nextProv.NodeText == null) continue;
            int page = nextProv.Location.Start.OffsetPage;
            if (page != prevPage)
               ++pageCount;
            if (pageCount > 3)
               return false;

            if (nextProv.CanBePostSiblingOf(this))
            {
               if (NodeText.Punctuation == nextProv.NodeText.Punctuation)
                  return false;
            }
            if (String.CompareOrdinal(nextProv.NodeText.GetText(), "A:") == 0)
               return true;

            prevPage = page;
         }
         return false;
      }

      /// <summary>
      /// True when the quoted element lies inside one of the provision's textual section
      /// references.
      /// </summary>
      public bool IsQuotationCitationOrSectionRef(MainElement quoteElement)
      {
         if (m_textualSectionReferences.ContainsLocationWithin(quoteElement.Location))
            return true;

         return false;
      }

      /// <summary>
      /// Tests whether a parenthetical term inside the element is a BIUD term pointing at a nearby
      /// section. The term is copied and trimmed on both sides. It must then be all or initial
      /// caps, lie inside a BIUD entry, and have no more than m_maxSecRefWords content-bearing
      /// words.
      /// </summary>
      public bool IsBIUDParentheticalTextSectionReference(MainElement element)
      {
         int idx;
         Location location = element.Location;

         MainElement parenTerm = ParentheticalTerms.FindLocationWithin(location, out idx);
         if (parenTerm == null)
            return false;

         MainElement term = new MainElement(parenTerm);
         ReduceWordsOfLocationRight(term.Location);
         ReduceWordsOfLocationLeft(term.Location);

         ElementCapsType termCaps = term.GetCaps();
         switch (termCaps)
         {
            case ElementCapsType.AllCaps:
            case ElementCapsType.InitialCaps:
               if (!BiudList.ContainsElementWithin(term))
                  return false;

               if (term.GetContentBearingWordCount() > m_maxSecRefWords)
                  return false;

               // Only section-reference jargon ending in the term's start sentence counts. Its
               // content-bearing distance to the term must run from 0 to m_distanceToSecRefJargon
               // + 1; e.g. with 2, distances 0 to 3 pass.
               foreach (Jargon jargon in JargonList)
               {
                  Point lp = new Point();
                  if (jargon.Location.End.OffsetSentence != term.Location.Start.OffsetSentence)
                  {
                     continue;
                  }
                  if (jargon.HasType(JargonTypes.SECTION_REF) || jargon.HasType(JargonTypes.TXT_SUBSEC_SECTION_REF))
                  {
                     int wdnum = (int)jargon.ContentBearingWordDistanceBetween(term);
                     if (wdnum >= 0 && wdnum <= m_distanceToSecRefJargon + 1)
                        return true;
                  }
               }
               return false;
         }
         return false;
      }

      /// <summary>
      /// Revisits capitalized terms that start at a definition-context-end or
      /// defined-term-quote-end jargon. A term is kept and re-attributed if it can be trimmed past
      /// that jargon and past leading stop words, punctuation and invalid section numbers. A term
      /// whose trimming fails is dropped from CapitalizedTerms after the loop, since the list is
      /// being enumerated.
      /// </summary>
      public void FixCappedTerms()
      {
         MainElementList delTermCapsList = new MainElementList();

         foreach (MainElement capsElement in CapitalizedTerms)
         {
            Jargon jargonRule = JargonList.FindJargonTypeAt(JargonTypes.DEFINITION_CONTEXT_END, capsElement.Location.Start);
            if (jargonRule == null)
            {
               jargonRule = JargonList.FindJargonTypeAt(JargonTypes.DEFINED_TERM_QUOTE_END, capsElement.Location.Start);
            }
            if (jargonRule != null)
            {
               int line = jargonRule.Location.Start.OffsetSentence;
               int word = jargonRule.Location.Start.OffsetWord;
               UIntArray stmWordCodes = Provision.Sentences[line].OriginalWordCodes;

               int line2;
               int word2;

               Provision.GetFirstSubTitleWord(out line2, out word2);
               // Acts only when the jargon starts at word -1, sits directly before the first
               // subtitle word in the same sentence, or starts on a sentence-end word.
               if (word == -1 || ((line == line2) && (word + 1 == word2)) || Encoder.IsSentEnd((int)stmWordCodes[word]))
               {
                  // removeCappedElement stays true for a term that is kept; only a false value
                  // puts the term on the list removed at the end.
                  bool removeCappedElement = true;

                  bool capAdj = false;
                  string[] cappedTerms = capsElement.ToString().Split(' ');
                  // If the term's first word matches the annual-report cap rule and the jargon's
                  // word is an opening parenthesis or double quote, the term is left untrimmed. If
                  // that word is also a sentence end, the term is re-attributed only when it
                  // starts uppercase; otherwise it falls back to trimming.
                  bool annualReportTerms = Jargons.Instance.FindJargon(JargonTypes.CAP_RULE_ANNUAL_REPORT_OF, cappedTerms[0]);

                  if (word > 0 && annualReportTerms)
                  {
                     string prevWord = Encoder.Decode((int)stmWordCodes[word]);
                     capAdj = (StringUtil.IsCharacter(prevWord, '(') || StringUtil.IsCharacter(prevWord, '\"')); // fix for PREPOS CAP21
                     
                  }
                  if (capAdj && Encoder.IsSentEnd((int)stmWordCodes[word]))
                  {
                     if (Char.IsUpper(capsElement.ToString()[0]))
                     {
                        capsElement.SetAttribute(DocumentRoot.Document);
                     }
                     else
                     {
                        capAdj = false;
                     }
                  }

                  if (capAdj == false)
                  {
                     // Trims the jargon's words off the term's left; if that fails, the term is
                     // dropped.
                     if (!ReduceWordsOfLocationLeft(capsElement.Location, jargonRule.GetWordCount()))
                     {
                        removeCappedElement = false;
                     }
                     else
                     {
                        UIntArray stemCodes;
                        capsElement.GetStemmedWordCodes(out stemCodes);
                        int checkIndex = -1;
                        Location checkLocation = new Location(LocationType.UNKNOWN_ELEMENT, true);
                        int sectionNumberIndex = -1;

                        // Counts how many more leading words to trim. Stop words, commas,
                        // semicolons, periods, special mid or end characters and section numbers
                        // that are not valid capped numbers are skipped; the first other word or a
                        // valid capped number stops the scan. E.g. a stop word and a comma ahead
                        // of a content word leave checkIndex at 2. The offsets assume these words
                        // lie in the term's start sentence.
                        while (true)
                        {
                           ++checkIndex;
                           word = capsElement.Location.Start.OffsetWord + checkIndex;
                           int word2x = word + 1;
                           line = capsElement.Location.Start.OffsetSentence;

                           if (checkIndex <= stemCodes.GetUpperBound())
                           {
                              // checkLocation is reset to the current single word, so the
                              // section-number lookup tests just that word.
                              InitLocation(ref checkLocation, line, word, line, word2x);
                              sectionNumberIndex = -1;
                           }

                           if (checkIndex > stemCodes.GetUpperBound())
                              break;

                           int stemCode = (int)stemCodes[checkIndex];
                           if (Encoder.IsStopWord(stemCode))
                              continue;

                           string wordText = Encoder.Decode(stemCode);
                           if (StringUtil.IsCharacter(wordText, ',') || StringUtil.IsCharacter(wordText, ';') || StringUtil.IsCharacter(wordText, '.') ||
                              Encoder.IsSpecialMidChar(stemCode) || Encoder.IsSpecialEndChar(stemCode))
                              continue;

                           if (SectionNumbers.FindLocationWithin(checkLocation, out sectionNumberIndex) != null)
                           {
                              if (IsValidCappedNumber(checkLocation))
                                 break;
                              else
                                 continue;
                           }
                           break;
                        }

                        // Trims the counted words: success re-attributes the term, and failure
                        // drops it.
                        if (checkIndex <= stemCodes.Count)
                        {
                           if (ReduceWordsOfLocationLeft(capsElement.Location, checkIndex))
                           {
                              capsElement.SetAttribute(DocumentRoot.Document);
                           }
                           else
                           {
                              removeCappedElement = false;
                           }
                        }
                        else
                        {
                           removeCappedElement = false;
                        }
                     }
                  }

                  if (removeCappedElement == false)
                  {
                     delTermCapsList.Add(capsElement);
                  }
               }
            }
         }
         CapitalizedTerms.Remove(delTermCapsList);
      }

      /// <summary>
      /// FlagCardinalParenArabicErrors
      /// </summary>
      public void FlagCardinalParenArabicErrors()
      {
         // Merges written cardinal numbers first, then checks each section number written both in
         // words and in parenthesized digits. If matchValue or checkValue comes back as
         // Int32.MinValue, one side was not read, and only an N/A log line results. Numbers
         // matching neither form go to CheckCompoundCardinalArabic.
         bool showInLogger = Logger.Logger.IsStageLogged(Shared.LogStage.Numeration);
         MergeCardinalNumbers();
         foreach (SectionNumberText secNoText in SectionNumbers)
         {
            int matchValue = Int32.MinValue;
            int checkValue = Int32.MinValue;
            bool rangeCheck = false;
            // The cardinal-paren-arabic form is tried only when the arabic-paren-cardinal form
            // fails; rangeCheck records that the second form matched.
            bool cardValue = secNoText.IsArabicParenCardinal(out matchValue, out checkValue);
            if (!cardValue)
            {
               rangeCheck = secNoText.IsCardinalParenArabic(out matchValue, out checkValue);
            }
            if (cardValue | rangeCheck)
            {
               Location errLoc = new Location(secNoText.Location.Start, secNoText.Location.End);
               if (matchValue != Int32.MinValue && checkValue != Int32.MinValue)
               {
                  // A small value in the cardinal-paren-arabic form may continue an earlier
                  // hundreds cardinal. If the previous cardinal is at least 100, its value is
                  // added and the error span starts at it. E.g. a previous value of 100 with
                  // matchValue 5 and checkValue 105 sums to 105, a match, so no error is raised.
                  if (matchValue != checkValue && rangeCheck && matchValue < 100)
                  {
                     // Get the previous section number for range check
                     int prevCardinalValue;
                     Element prevElem = SectionNumbers.GetPrevCardinalNumber(secNoText.Location, JargonList, out prevCardinalValue);
                     if (prevElem != null && prevCardinalValue >= 100)
                     {
                        matchValue = matchValue + prevCardinalValue;
                        errLoc = new Location(prevElem.Location.Start, secNoText.Location.End);
                     }
                  }
                  // The error element spans the number text and is typed NUM_TEXT_ERR; it becomes
                  // a document error only when the two values differ.
                  ExtendContentBearingWordsOfLocation(errLoc, -1);
                  Element numElem = new Element();
                  numElem.Location = errLoc;
                  numElem.Provision = this;
                  numElem.Location.Type = LocationType.NUM_TEXT_ERR;
                  if (showInLogger)
                  {
                     string fixStr = "..." + numElem.GetElementText() + "...";
                     Logger.Logger.LogStageFormat(Shared.LogStage.Numeration, "{0}", fixStr);
                  }

                  // Differing values raise INCONSIS_NUM_STYLE on the element; logging happens only
                  // when the Numeration stage is logged.
                  if (matchValue != checkValue)
                  {
                     DocumentRoot.Document.MakeError(ErrorType.INCONSIS_NUM_STYLE, numElem);
                     if (showInLogger)
                     {
                        Logger.Logger.LogStageFormat(Shared.LogStage.Numeration, "ERROR: {0}, {1}",
                              matchValue.ToString(), checkValue.ToString());
                     }
                  }
                  else if (showInLogger)
                  {
                     Logger.Logger.LogStageFormat(Shared.LogStage.Numeration, "CORRECT: {0}, {1}",
                           matchValue.ToString(), checkValue.ToString());
                  }
               }
               else if (showInLogger)
               {
                  Logger.Logger.LogStageFormat(Shared.LogStage.Numeration, "{0}", "N/A");
               }
            }
            else
            {
               CheckCompoundCardinalArabic(secNoText);
            }
         }
      }
   }
}
