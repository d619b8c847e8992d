/*
 * Finds the parties named in an instrument's signature blocks and compares them with its key
 * parties, raising UNREPRESENTED_PARTY and UNIDENTIFIED_KEY_PARTY errors through
 * DocumentRoot.Document.MakeError. FindSignatureParties splits each block into candidate blocks
 * and stores them as the instrument's block list. It then fills each block's
 * PartiesListForSignature from built terms, definitions, capitalized and defined terms, alias
 * jargons and unnamed parties. FindSignatureErrors reads those lists, so it has to run afterwards.
 * When there are key parties but no blocks, both passes borrow a later instrument's blocks, which
 * the thread-static m_visitFlag records. Most steps swallow exceptions, dropping only the work
 * inside that try block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using System.Text.RegularExpressions;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Logger;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// An instance works on the one instrument or sub-instrument given to its constructor.
    /// aliasFlagedList keeps its contents across calls on the same instance.
    /// </summary>
    public class SignatureFinder : MainElement
    {
        /// <summary>
        /// FirstBlock, LastBlock and PartyList are created only by the parameterless constructor.
        /// The constructors that take an instrument or a sub-instrument leave them null.
        /// </summary>
        private MainElement m_firstBloack;
        public MainElement FirstBlock
        {
            get { return m_firstBloack; }
            set { m_firstBloack = value; }
        }

        private MainElement m_lastBlock;
        public MainElement LastBlock
        {
            get { return m_lastBlock; }
            set { m_lastBlock = value; }
        }

        private List<Element> m_partyList;
        public List<Element> PartyList
        {
            get { return m_partyList; }
            set { m_partyList = value; }
        }

        /// <summary>
        /// The instrument both public passes work on. The other two constructors leave it null, so
        /// FindSignatureParties returns at once, and FindSignatureErrors ends in a swallowed
        /// exception without raising anything.
        /// </summary>
        private Instrument m_instrument;
        private SubInstrument m_subInstrument;
        /// <summary>
        /// When true, GetLastProvision takes the document's rightmost deepest node instead of the
        /// instrument's last child. That provision is where errors land when no signature block
        /// exists.
        /// </summary>
        private bool m_isCoverPage = false;
        /// <summary>
        /// Aliases already tied to an UNREPRESENTED_PARTY error by ProcessUnrepresentedParty. The
        /// closing alias check skips any alias listed here, so this instance does not report the
        /// same alias from both paths.
        /// </summary>
        private ElementList aliasFlagedList = new ElementList();
        /// <summary>
        /// Each thread has its own value, shared by every instance on that thread.
        /// IdentifySignatureInOtherInstrument sets it when blocks are borrowed from a later
        /// instrument, and only the parameterless constructor clears it. While it is set,
        /// FindSignatureParties stops early unless its own call borrowed blocks, and
        /// ProcessUnidentifiedKeyParties runs only when its call borrowed them.
        /// </summary>
        [ThreadStatic]
        private static bool m_visitFlag;

        /// <summary>
        /// Besides creating the empty blocks and party list, this clears the thread-wide
        /// m_visitFlag for every instance on the current thread.
        /// </summary>
        public SignatureFinder()
        {
            m_firstBloack = new MainElement();
            m_lastBlock = new MainElement();
            m_partyList = new List<Element>();
            m_visitFlag = false;
        }

        /// <summary>
        /// Gives the instrument a new, empty TempSignatureBlockList. FindSignatureParties collects
        /// the split blocks in it and later makes it the instrument's block list, so the split list
        /// starts empty for this finder.
        /// </summary>
        public SignatureFinder(Instrument instrument, bool isCoverpage)
        {
            m_instrument = instrument;
            m_instrument.TempSignatureBlockList = new List<ElementList>();
            m_isCoverPage = isCoverpage;
        }

        /// <summary>
        /// Stores only the sub-instrument; m_instrument stays null for an instance built this way.
        /// </summary>
        public SignatureFinder(SubInstrument subInstrument)
        {
            m_subInstrument = subInstrument;
        }

        /// <summary>
        /// Fills the party list of every signature block. It reads the instrument's blocks and key
        /// parties and may switch to a later instrument's blocks. It then replaces the blocks with
        /// their split pieces and runs FindPartiesWithinSignature on each piece. Any exception ends
        /// the pass silently.
        /// </summary>
        public void FindSignatureParties()
        {
            try
            {
                // With no instrument, or when it has neither a block list nor a key-party list,
                // there is nothing to compare.
                if (null == m_instrument || (null == m_instrument.SignatureBlockList && null == m_instrument.PartyInstrumentAttributesInCurrentInstr))
                {
                    return;
                }

                // referenceDoc is the instrument whose block list gets replaced. It changes only
                // when blocks are borrowed from another instrument.
                Instrument referenceDoc = m_instrument;
                List<ElementList> signatureBlockList = m_instrument.SignatureBlockList;
                ElementList mainPartiesList = m_instrument.PartyInstrumentAttributesInCurrentInstr;
                // Alias parties of the key parties. They are used below to recognize a lone head
                // provision that names one of them.
                ElementList mainPartiesAliasList = mainPartiesList.GetAliasPartyList();

                bool isSignatureExistOtherInstrument = false;

                // The search for another instrument runs only for a block list that exists but is
                // empty, with at least one key party. The search starts at this instrument and
                // walks Next. If no instrument has IsSignatureExists, referenceDoc is left null
                // and the block list stays empty; that is why referenceDoc is null-checked below
                // and restored afterwards.
                if (null != signatureBlockList && mainPartiesList.Count > 0 && signatureBlockList.Count == 0)
                {
                    isSignatureExistOtherInstrument = IdentifySignatureInOtherInstrument(mainPartiesList, ref signatureBlockList, ref referenceDoc);
                }

                // A flag left set by an earlier call on this thread stops the pass here, unless
                // this call itself found blocks in another instrument. Finding them also sets the
                // flag.
                if (m_visitFlag && !isSignatureExistOtherInstrument)
                {
                    return;
                }

                foreach (ElementList signatureList in signatureBlockList)
                {
                    // Each block is split against the key parties into candidate blocks. Every
                    // piece keeps the original block's head provision, which the error step later
                    // bookmarks through HeadSignatureBlock.
                    List<ElementList> possibleSignatureBlocks = signatureList.BreakPossibleSignatureBlock(mainPartiesList);
                    foreach (ElementList tempList in possibleSignatureBlocks)
                    {
                        tempList.HeadSignatureBlock = signatureList.HeadSignatureBlock;
                        if (null != referenceDoc)
                        {
                            referenceDoc.TempSignatureBlockList.Add(tempList);
                        }
                    }
                }

                // The split pieces replace the block list of the instrument they came from. For
                // example, two blocks that each split in two give a list of four, and
                // FindPartiesWithinSignature then looks up positions in that four-item list.
                if (signatureBlockList.Count > 0 && null != referenceDoc)
                {
                    referenceDoc.m_signatureBlockList.Clear();
                    referenceDoc.m_signatureBlockList = referenceDoc.TempSignatureBlockList;
                }

                // Falls back to this finder's own instrument when the search above ran off the end
                // of the instrument chain.
                referenceDoc = null == referenceDoc ? m_instrument : referenceDoc;
                if (null != referenceDoc.m_signatureBlockList && referenceDoc.m_signatureBlockList.Count > 0)
                {
                    foreach (ElementList signatureList in referenceDoc.m_signatureBlockList)
                    {
                        // A block made of only its own head provision is searched only when the
                        // head matches one of the patterns below. Any failure on that path is
                        // ignored.
                        if (signatureList.Count == 1 && signatureList.HeadSignatureBlock == signatureList.FirstOrDefault())
                        {
                            //Need to handle with starting party alone
                            Provision headProvision = signatureList.HeadSignatureBlock;
                            if (null != headProvision)
                            {
                                // The head's start and end points anchor the jargon position
                                // checks below.
                                Point start = headProvision.Location.Start;
                                Point end = headProvision.Location.End;
                                JargonList jargonsInProvision = headProvision.JargonList;
                                string provText = headProvision.GetElementText().ToLower();
                                // Picks the first alias party whose lower-case text occurs
                                // anywhere in the head's lower-case text, or null when none does.
                                Element aliasParty = mainPartiesAliasList.Where(p => provText.Contains(p.GetElementText().ToLower())).FirstOrDefault();

                                // Because && binds tighter than ||, the test has two arms. First:
                                // an alias party is found, and the head has either exactly two
                                // jargons (LeftPunctuationGroup at its start, NamedAliasAdrJrgn at
                                // its end) or exactly one jargon (LeftPunctuationGroup at its
                                // start). Second: no alias party is found, CaseSensitiveWdJrgn
                                // sits at the start, a BuiltTermStopwordJargon is present and
                                // there are at most five jargons.
                                if (null != aliasParty && (jargonsInProvision.Count == 2 && jargonsInProvision.FindJargonTypeAt(JargonTypes.LeftPunctuationGroup, start) != null && jargonsInProvision.FindJargonTypeAt(JargonTypes.NamedAliasAdrJrgn, end) != null
                                    || jargonsInProvision.Count == 1 && jargonsInProvision.FindJargonTypeAt(JargonTypes.LeftPunctuationGroup, start) != null
                                    && aliasParty != null) || null == aliasParty && jargonsInProvision.FindJargonTypeAt(JargonTypes.CaseSensitiveWdJrgn, start) != null
                                     && jargonsInProvision.ContainsJargonType(JargonTypes.BuiltTermStopwordJargon) && jargonsInProvision.Count <= 5)
                                {
                                    // Errors on this lone-head path are dropped so the remaining
                                    // blocks are still searched.
                                    try
                                    {
                                        FindPartiesWithinSignature(referenceDoc, signatureList);
                                    }
                                    catch { }
                                }
                            }
                        }
                        else if (signatureList.Count > 0)
                        {
                            // Blocks with several provisions, or with one provision that is not
                            // the head, are searched without the pattern check.
                            FindPartiesWithinSignature(referenceDoc, signatureList);
                        }
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Adds the parties found in one signature block to its PartiesListForSignature. Each
        /// provision is examined in order. Built terms, definitions and capitalized terms are tried
        /// as party names, alias jargons are attached or added, and provisions with TRGRnRFAJargon
        /// are searched for unnamed parties. An exception inside one provision skips only the rest
        /// of that provision.
        /// </summary>
        private void FindPartiesWithinSignature(Instrument currInstr, ElementList signatureProvList)
        {
            // The block's position in the instrument's list. It is needed to check aliases against
            // the block at this position and for the table-cell alias lookup in the previous
            // block. A block that is not in the list is ignored.
            int signaturePos = currInstr.SignatureBlockList.IndexOf(signatureProvList);
            ElementList referenceElements = currInstr.PartyInstrumentAttributesInCurrentInstr;
            if (signaturePos < 0)
            {
                return;
            }

            Provision prevProv = null;

            foreach (Provision provision in signatureProvList)
            {
                try
                {
                    JargonList provJargons = provision.JargonList;
                    // Provisions inside the copy-to zone contribute no parties.
                    if (provision.IsWithinCopyToZone)
                    {
                        continue;
                    }

                    // Built terms come first. Definitions are looked at only when the provision
                    // has no built terms, and the capitalized-term fallback runs on its own only
                    // when it has neither.
                    if (provision.BuiltTerms.Count > 0)
                    {
                        // Set when a built term is accepted as a party. It therefore only affects
                        // the next built term of this provision.
                        bool isAALIQualified = false; //Carrier AALI not having 'Just after' but subsequent built term are part of the party
                        foreach (BuiltTerm bt in provision.BuiltTerms)
                        {
                            // Skips a built term when the previous built term was accepted, the
                            // term lies within two words of the last party found in this block,
                            // and the provision has ALbefPtyFmliTypToJargon. For example, a word
                            // distance of 2 skips it and a distance of 3 keeps it.
                            if (provision.BuiltTerms.Count > 1 && isAALIQualified && signatureProvList.PartiesListForSignature != null
                                && ((Element)signatureProvList.PartiesListForSignature.LastOrDefault()).GetWordDistance(bt) <= 2
                                && provision.JargonList.FindJargonType(JargonTypes.ALbefPtyFmliTypToJargon) != null)
                            {
                                continue;
                            }
                            // Cleared for every built term that gets past the skip, so the flag
                            // never reaches further than the next term.
                            isAALIQualified = false;

                            // Only party-type built terms that are not nested inside another built
                            // term go on; a nested term is left to the outer one.
                            if (bt.HasAnyOfTypes(BuiltTerm.PartyBTType) && !provision.BuiltTerms.ContainedWithinLocation(bt.Location))
                            {
                                //Updated for 2-439(A) - skip 'agreement'
                                if (provision.JargonList.FindJargonType(JargonTypes.TheLBefPtyFmliTypJrgn) == null || (bt.Type == BuiltTermType.LawFirm && provision.JargonList.FindJargonTypeBefore(JargonTypes.ChksBlAlJargon, bt.Location.Start) == null))
                                {
                                    // Together with the test above, the term passes in two steps.
                                    // First, TheLBefPtyFmliTypJrgn is absent, or the term is a law
                                    // firm with no ChksBlAlJargon before it. Second,
                                    // STrlbefPtyFmliTypJrgn is absent and the term is not
                                    // Official.
                                    if (provision.JargonList.FindJargonType(JargonTypes.STrlbefPtyFmliTypJrgn) == null && bt.Type != BuiltTermType.Official)
                                    {
                                        // ExcludedBuildForParty rejects the whole provision when
                                        // ForAdmonBilUsprovinJargon occurs outside all of its
                                        // bracketed terms.
                                        if (!ExcludedBuildForParty(provision))
                                        {
                                            int loc;

                                            // Finds an AliasNumbThruJrgn just before the term
                                            // (search limit 1) and one at the very start of the
                                            // previous provision. Both steer the human-name checks
                                            // below.
                                            Jargon aliasNumberJargon = provision.JargonList.FindJargonTypeBefore(JargonTypes.AliasNumbThruJrgn, bt.Location.Start, 1);
                                            Jargon previousAliasNumberJargon = null;
                                            // prevProv is set to the previous provision; only the
                                            // alias-number jargon at its start is read from it.
                                            if (provision.Prev != null)
                                            {
                                                prevProv = (Provision)provision.Prev;
                                                previousAliasNumberJargon = prevProv.JargonList.FindJargonTypeAt(JargonTypes.AliasNumbThruJrgn, prevProv.Location.Start);
                                            }
                                            // A TheAliasArtDestJrgn that starts exactly where the
                                            // term starts. A human name it covers is skipped
                                            // below.
                                            Jargon theAliasJargon = provision.JargonList.FindJargonTypeAt(JargonTypes.TheAliasArtDestJrgn, bt.Location.Start);

                                            // Human names get extra filtering. They are considered
                                            // when they are not all caps (or BIUD), or when they
                                            // are all caps with an alias number right before them.
                                            if (bt.Type == BuiltTermType.HumanName)
                                            {
                                                if (bt.IsAllCapsOrBiud && aliasNumberJargon != null || !bt.IsAllCapsOrBiud)
                                                {
                                                    // Skips a name that has an alias number before it
                                                    // and whose text matches no key party, but only in
                                                    // blocks of more than one provision.
                                                    if (referenceElements != null && !referenceElements.ContainsText(bt) && signatureProvList.Count > 1 && aliasNumberJargon != null)
                                                    {
                                                        continue;
                                                    }

                                                    UIntArray bookmarkPhrases = new UIntArray();
                                                    bt.GetOriginalWordCodes(ref bookmarkPhrases);
                                                    // The name is skipped when any of these holds: a
                                                    // comma is among its original word codes; a
                                                    // TheAliasArtDestJrgn starting at the same word is
                                                    // at least as long as the name; the name contains
                                                    // that jargon; or an alias number opens the previous
                                                    // provision.
                                                    if (bookmarkPhrases.Any(x => x == JargonConstants.CommaCode))
                                                    {
                                                        continue;
                                                    }
                                                    else if (theAliasJargon != null && theAliasJargon.Location.Start == bt.Location.Start && bt.Location.CharsCount <= theAliasJargon.Location.CharsCount || (bt.ContainsJargon(JargonTypes.TheAliasArtDestJrgn) ||
                                                    previousAliasNumberJargon != null))
                                                    {
                                                        continue;
                                                    }
                                                    // Trims the words covered by the provision's first
                                                    // CaseSensitiveWdJrgn from the left of an
                                                    // initial-caps name that has no alias number. The
                                                    // trim is done on a copy and copied back, and only
                                                    // when that jargon ends no later than the name. For
                                                    // example, a one-word jargon and a three-word name
                                                    // leave two words.
                                                    if (aliasNumberJargon == null && bt.GetCaps() == ElementCapsType.InitialCaps && bt.ContainsJargon(JargonTypes.CaseSensitiveWdJrgn))
                                                    {
                                                        Jargon caseSensitiveJargon = provision.JargonList.FindJargonType(JargonTypes.CaseSensitiveWdJrgn);
                                                        MainElement newName = new MainElement();
                                                        newName.CopyFrom(bt);
                                                        int wordsCount = caseSensitiveJargon.GetWordCount();
                                                        if (caseSensitiveJargon.Location.End <= newName.Location.End)
                                                        {
                                                            provision.ReduceWordsOfLocationLeft(newName.Location, wordsCount);
                                                            bt.CopyFrom(newName);
                                                        }
                                                    }
                                                    try
                                                    {
                                                        // In a provision spread over several lines, the word
                                                        // distance to the first AliasNumbThruJrgn is
                                                        // measured. The name is skipped when such a jargon
                                                        // is found before it within that distance. Errors in
                                                        // this check are ignored and the name goes on.
                                                        if (null != provision.Lines && provision.Lines.Count > 1)
                                                        {
                                                            Jargon aliasNumJargon = provision.JargonList.FindJargonType(JargonTypes.AliasNumbThruJrgn);

                                                            if (null != aliasNumJargon)
                                                            {
                                                                int wordDistance = aliasNumJargon.GetWordDistance(bt.Location.Start);
                                                                if (null != provision.JargonList.FindJargonTypeBefore(JargonTypes.AliasNumbThruJrgn, bt.Location.Start, wordDistance))
                                                                {
                                                                    continue;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    catch { }
                                                }
                                            }

                                            // Drops a partnership that is not all caps and is not
                                            // the block's first provision. Also drops a
                                            // capitalized or all-caps human name when both
                                            // BeginGroup and EndGroup are found and loc is 0. The
                                            // second call overwrites loc, so the test reads the
                                            // EndGroup call's out value.
                                            if ((bt.Type == BuiltTermType.Partnership && signatureProvList.IndexOf(provision) != 0 && !bt.IsAllCapsOrBiud) || (bt.Type == BuiltTermType.HumanName && ((bt.IsAllCapsOrBiud || bt.GetCaps() == ElementCapsType.InitialCaps)
                                                && (provJargons.FindJargonTypeWithoutLocation(bt.Location, JargonTypes.BeginGroup, out loc) != null && provJargons.FindJargonTypeWithoutLocation(bt.Location, JargonTypes.EndGroup, out loc) != null && loc == 0))))
                                            {
                                                continue;
                                            }
                                            MainElement modifiedBuiltTerm = bt;
                                            //For special subtitle line missed party.
                                            Element extraLine = provision.BiudList.FirstOrDefault(x => modifiedBuiltTerm.Location.ContainedIn(x.Location));
                                            // The containing BIUD line must start at word offset
                                            // -1, and the term must start at most two words after
                                            // it, so the term starts at offset 0 or 1; offset 1
                                            // gives 1 - (-1) = 2. The line replaces the term only
                                            // when the term's text is not already a key party's
                                            // text. The line element is then retyped BUILT_TERM
                                            // and marked as a subtitle party.
                                            if (extraLine != null && extraLine.Location.Start.OffsetWord == -1 && (modifiedBuiltTerm.Location.Start.OffsetWord != extraLine.Location.Start.OffsetWord)
                                                && (modifiedBuiltTerm.Location.Start.OffsetWord - extraLine.Location.Start.OffsetWord <= 2))
                                            {
                                                if (!referenceElements.Any(x => x.GetElementText().ToLower().Equals(modifiedBuiltTerm.GetElementText().ToLower())))
                                                {
                                                    modifiedBuiltTerm = (MainElement)extraLine;
                                                    modifiedBuiltTerm.IsSpecialSubtitleBuildParty = true;
                                                    modifiedBuiltTerm.Location.Type = LocationType.BUILT_TERM;
                                                }
                                            }

                                            // Aliases that follow the term are attached before the
                                            // alias steps below, which read AliasedNames.
                                            FindAliasStringInProvision(modifiedBuiltTerm);
                                            isAALIQualified = true;

                                            // The block's first collected alias name decides where
                                            // the aliases come from. If the term does not span
                                            // that alias in the same paragraph, all the block's
                                            // aliases are copied onto the term. That is the case
                                            // when the term starts after the alias, ends before
                                            // it, or the alias has no provision or lies in another
                                            // paragraph.
                                            MainElement primaryName = (MainElement)signatureProvList.AliasName.FirstOrDefault();
                                            if (null != primaryName && (modifiedBuiltTerm.Location.Start.OffsetWord > primaryName.Location.Start.OffsetWord || modifiedBuiltTerm.Location.End.OffsetWord < primaryName.Location.End.OffsetWord
                                                || primaryName.Provision == null || modifiedBuiltTerm.Provision.ParagraphNumber != primaryName.Provision.ParagraphNumber))
                                            {
                                                modifiedBuiltTerm.AliasedNames.CopyFrom(signatureProvList.AliasName);
                                            }
                                            else if (provision.IsTableProvision && provision.CellNumber == 2 && signaturePos == 1 && signatureProvList.IndexOf(provision) == 0
                                                && currInstr.SignatureBlockList[signaturePos - 1].FirstOrDefault() != null && !modifiedBuiltTerm.AliasedNames.Any())
                                            {
                                                // Otherwise the fallback applies to a second-column
                                                // table cell that opens the second block, when the
                                                // term has no alias yet. The alias is then taken
                                                // from the first-column cell that opens the first
                                                // block.
                                                FindAliasesWithinColumns(currInstr, signaturePos, modifiedBuiltTerm);
                                            }

                                            // A TheConjunJargon right before the term is pulled
                                            // into the party by moving the party's start back.
                                            if (provJargons.FindJargonTypeBefore(JargonTypes.TheConjunJargon, modifiedBuiltTerm.Location.Start, 1) != null)
                                            {
                                                Jargon theConjunctionJrgn = provJargons.FindJargonTypeBefore(JargonTypes.TheConjunJargon, modifiedBuiltTerm.Location.Start, 1);
                                                if (theConjunctionJrgn != null)
                                                {
                                                    modifiedBuiltTerm.Location.Start = theConjunctionJrgn.Location.Start;
                                                }
                                            }


                                            // A term without aliases whose text is already a short
                                            // alias name of some key party is not added as a
                                            // party. A term containing NamedAliasAdrJrgn is added
                                            // regardless.
                                            bool isAlreadyAliasedNameOf = referenceElements.Any(x => ((MainElement)x).AliasedShortNames != null && ((MainElement)x).AliasedShortNames.ContainsText(modifiedBuiltTerm));
                                            if (!(modifiedBuiltTerm.AliasedNames.Count == 0 && isAlreadyAliasedNameOf) || modifiedBuiltTerm.ContainsJargon(JargonTypes.NamedAliasAdrJrgn))
                                            {
                                                signatureProvList.AddPartyElementsOfSignature(modifiedBuiltTerm);
                                            }
                                        }
                                    }
                                }
                            }

                            //12-405(B) - some rare case, party name not found even though having header and aliased name
                            Jargon headerAliasJargon = provision.JargonList.FindJargonType(JargonTypes.AliasOrHeadinMdlrJrgn);
                            // Reached for every built term not skipped by a continue above,
                            // including terms that are not party types. In a table provision with
                            // AliasOrHeadinMdlrJrgn, the first capitalized term containing the
                            // built term is added as a party.
                            if (provision.IsTableProvision && null != headerAliasJargon && provision.CapitalizedTerms.Any(x => bt.Location.ContainedIn(x.Location)))
                            {
                                int index = provision.CapitalizedTerms.FindIndex(x => bt.Location.ContainedIn(x.Location));
                                signatureProvList.AddPartyElementsOfSignature(provision.CapitalizedTerms[index]);
                            }
                            // The provision's capitalized and defined terms are then tried, with
                            // this built term as the point where the scan stops. The returned flag
                            // is not used here.
                            AddFullPartyFromCapitalTerm(currInstr, provision, signatureProvList, bt);
                        }
                    }
                    else if (provision.Definitions.Count > 0)
                    {
                        // A definition counts as a party when a company-type jargon lies inside
                        // it. It is retyped BUILT_TERM before being added, so
                        // ProcessUnidentifiedKeyParties applies its BUILT_TERM checks to it.
                        foreach (Element definition in provision.Definitions)
                        {
                            if (provJargons.ContainsAnyJargonWithinLocation(definition.Location, JargonType.CompanyJargon))
                            {
                                definition.Location.Type = LocationType.BUILT_TERM;
                                signatureProvList.AddPartyElementsOfSignature((Definition)definition);
                                FindAliasStringInProvision((MainElement)definition);
                            }
                        }
                    }
                    else if (provision.BuiltTerms.Count == 0)
                    {
                        // Reached only when the provision has neither built terms nor definitions.
                        // Capitalized terms are tried with no built term to stop at.
                        AddFullPartyFromCapitalTerm(currInstr, provision, signatureProvList, null);
                    }
                    // Every NamedAliasAdrJrgn in the provision is examined as a possible alias or
                    // party. Provisions holding a State built term are left out.
                    JargonList jargonsOfConjuctType = new JargonList();
                    if (provision.JargonList != null)
                    {
                        provision.JargonList.FindAllJargonsOfTypeWithinLocation(provision.Location, JargonTypes.NamedAliasAdrJrgn, ref jargonsOfConjuctType);
                    }

                    if (jargonsOfConjuctType != null)
                    {
                        if (!provision.BuiltTerms.Any(x => ((BuiltTerm)x).Type == BuiltTermType.State))
                        {
                            foreach (Jargon aliasJargon in jargonsOfConjuctType)
                            {
                                // Leaves these aliases alone: those inside bracketed or
                                // parenthetical terms, those already covered by a party of this
                                // block, and, for contract-express documents, those inside a
                                // variable.
                                if (provision.BracketedTerms.Any() && provision.BracketedTerms.ContainedWithinLocation(aliasJargon.Location))
                                {
                                    continue;
                                }
                                if (provision.ParentheticalTerms.Any() && provision.ParentheticalTerms.ContainedWithinLocation(aliasJargon.Location))
                                {
                                    continue;
                                }
                                if (currInstr.m_signatureBlockList[signaturePos].PartiesListForSignature != null
                                        && currInstr.m_signatureBlockList[signaturePos].PartiesListForSignature.ContainedWithinLocation(aliasJargon.Location))
                                {
                                    continue;
                                }
                              
                                if (VALTEBEX.VELROVEX.Analyzer.Configuration.Configuration.Instance.IsAEContractExpressDocument && provision.ceVariableList.Any(x => aliasJargon.Location.IsWithin(x.Location)))
                                {
                                    continue;
                                }

                                // New aliases join the block's AliasName list. The built-term step
                                // reads that list as the alias source for later provisions of this
                                // block.
                                if (signatureProvList.AliasName != null && !signatureProvList.AliasName.ContainsElement(aliasJargon))
                                {
                                    signatureProvList.AliasName.Add(aliasJargon);
                                }

                                // A jargon-typed alias is retyped BUILT_TERM whether or not it
                                // becomes a party below.
                                if (aliasJargon.Location.Type == LocationType.JARGON)
                                {
                                    aliasJargon.Location.Type = LocationType.BUILT_TERM;
                                }

                                // The alias is itself a party in any of these cases: it opens the
                                // provision; it follows ALFormLinkJrgn, ZUseDefStDefJrgn or
                                // BdDrvrsLStDefJrgn; or it has a non-zero start and
                                // FindJargonTypeBeforeExcludeFew reports true. It is added to the
                                // block at signaturePos in m_signatureBlockList.
                                if (provision.Location.Start.OffsetWord == aliasJargon.Location.Start.OffsetWord
                                    || provision.JargonList.FindJargonTypeBefore(JargonTypes.ALFormLinkJrgn, aliasJargon.Location.Start) != null
                                    || provision.JargonList.FindJargonTypeBefore(JargonTypes.ZUseDefStDefJrgn, aliasJargon.Location.Start) != null
                                    || provision.JargonList.FindJargonTypeBefore(JargonTypes.BdDrvrsLStDefJrgn, aliasJargon.Location.Start) != null
                                    || (aliasJargon.Location.Start.OffsetWord > 0 && provision.JargonList.FindJargonTypeBeforeExcludeFew(aliasJargon.Location.Start, 0)))
                                {
                                    currInstr.m_signatureBlockList[signaturePos].AddPartyElementsOfSignature(aliasJargon);
                                }
                            }
                        }
                    }

                    // Provisions with TRGRnRFAJargon may name a party that is not a built term.
                    // FindAnonymousPartyNames looks for it among the capitalized terms.
                    Jargon sectionNoJargon = provision.JargonList.FindJargonType(JargonTypes.TRGRnRFAJargon);

                    if (provision.IsWithinCopyToZone == false && sectionNoJargon != null)
                    {
                        FindAnonymousPartyNames(provision, signatureProvList, currInstr.SignatureBlockList, signaturePos);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns true only when the provision has ForAdmonBilUsprovinJargon and bracketed terms,
        /// and none of those bracketed terms contains the jargon. It returns false when there are
        /// no bracketed terms.
        /// </summary>
        private bool ExcludedBuildForParty(Provision prov)
        {
            bool isExcludedBuilt = false;
            if (prov.JargonList.FindJargonType(JargonTypes.ForAdmonBilUsprovinJargon) != null && prov.BracketedTerms.Count > 0)
            {
                isExcludedBuilt = !prov.BracketedTerms.Any(x => ((MainElement)x).ContainsJargon(JargonTypes.ForAdmonBilUsprovinJargon));
            }
            return isExcludedBuilt;
        }

        /// <summary>
        /// Gives element the first NamedAliasAdrJrgn found in the provision that opens the previous
        /// block, provided that provision is in table cell 1. Both callers reach it only for a
        /// provision in cell 2 of block 1, so the lookup reads the first block. Errors are ignored
        /// and leave element unchanged.
        /// </summary>
        private void FindAliasesWithinColumns(Instrument currInstr, int signaturePos, MainElement element)
        {
            try
            {
                JargonList aliasJargons = new JargonList();
                // The previous block's opening element must be a Provision in cell 1 with a jargon
                // list. Any other element adds nothing.
                Provision originalPartyTable = currInstr.SignatureBlockList[signaturePos - 1].FirstOrDefault() as Provision;
                if (originalPartyTable != null && originalPartyTable.CellNumber == 1 && originalPartyTable.JargonList != null)
                {
                    originalPartyTable.JargonList.FindAllJargonsOfTypeWithinLocation(originalPartyTable.Location, JargonTypes.NamedAliasAdrJrgn, ref aliasJargons);
                    if (aliasJargons.Count > 0)
                    {
                        element.AliasedNames.Add(aliasJargons.FirstOrDefault());
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Tries the provision's defined and capitalized terms as parties of the block. Capitalized
        /// terms are scanned in order until the one at the built term's location. Each is checked
        /// against key parties, alias and quote jargons, and the provision's subtitle. Returns true
        /// only when a term is added through the quoted-alias path; the other additions leave it
        /// false.
        /// </summary>
        private bool AddFullPartyFromCapitalTerm(Instrument currInstr, Provision prov, ElementList signatureProvList, BuiltTerm m_bt)
        {
            bool isAdded = false;
            // Defined terms go first, so the duplicate checks below see any party they add.
            FindPartyFromDefinedTerm(prov, signatureProvList);
            foreach (Element capTermElement in prov.CapitalizedTerms)
            {
                try
                {
                    MainElement capTerm = (MainElement)capTermElement;
                    int loc = 0;

                    // for a built term, we dont need to find again.. as built terms are handled separately.
                    if (m_bt != null && m_bt.Location == capTerm.Location)
                    {
                        // This stops the scan instead of skipping the term, so capitalized terms
                        // after the built term's own are not examined in this call.
                        break;
                    }

                    //special capterm check only for re-usable 12-419(C). we dont want to break workflow for other case.
                    if (capTerm.Location.Type == LocationType.JARGON || (capTerm.ContainsJargon(JargonTypes.NamedAliasAdrJrgn) && (prov.ParentheticalTerms == null || !prov.ParentheticalTerms.Any(x => ((MainElement)x).ContainsJargon(JargonTypes.NamedAliasAdrJrgn)))))
                    {
                        // Jargon-typed terms are not parties. Neither are terms containing
                        // NamedAliasAdrJrgn when no parenthetical term in the provision holds that
                        // jargon.
                        continue;
                    }

                    // A term whose text is a key party's text is added directly, provided no party
                    // of this block is the same element or sits at the same location. It is added
                    // when the matching key party is a non-jargon special built-type party. It is
                    // also added when the key party is a non-jargon Company built term and the
                    // built term contains this term.
                    if (null != signatureProvList && currInstr.PartyInstrumentAttributesInCurrentInstr != null
                            && currInstr.PartyInstrumentAttributesInCurrentInstr.FindByText(capTerm) >= 0)
                    {
                        if (signatureProvList.PartiesListForSignature == null
                            || (null != signatureProvList.PartiesListForSignature && !((List<Element>)signatureProvList.PartiesListForSignature).Contains(capTerm)
                            && signatureProvList.PartiesListForSignature.All(x => x.Location != capTerm.Location)))
                        {
                            string capText = capTermElement.GetElementText().ToLower();
                            // The matching key party is looked up by exact lower-case text,
                            // separately from the FindByText match above.
                            MainElement indirectParty = (MainElement)currInstr.PartyInstrumentAttributesInCurrentInstr.FirstOrDefault(x => x.GetElementText().ToLower().Equals(capText));


                            if (indirectParty != null && indirectParty.Location.Type != LocationType.JARGON && indirectParty.IsSpecialBuiltTypeParty)
                            {
                                capTerm.IsSpecialBuiltTypeParty = true;
                                signatureProvList.AddPartyElementsOfSignature(capTerm);
                                continue;
                            }
                            else if (null != m_bt && null != indirectParty && m_bt.Contains(capTerm) && indirectParty.Location.Type != LocationType.JARGON && indirectParty is BuiltTerm && ((BuiltTerm)indirectParty).Type == BuiltTermType.Company)
                            {
                                capTerm.IsSpecialBuiltTypeParty = true;
                                signatureProvList.AddPartyElementsOfSignature(capTerm);
                                continue;
                            }
                        }
                    }

                    // A term in the copy-to zone ends the scan. It is reached only after the
                    // key-party match above has had its chance.
                    if (prov.IsWithinCopyToZone)
                    {
                        break;
                    }

                    //12-447(B) - Used special variable 'prov.SubTitle'
                    Jargon aliasJargon = prov.JargonList.FindJargonTypeWithinLocation(capTerm.Location, JargonTypes.TheAliasIndfJrgn, out loc)
                        ?? prov.JargonList.FindJargonTypeFrom(JargonTypes.DefPtyRefDstJrgn, capTerm.Location.Start, 1);
                    // When neither a TheAliasIndfJrgn inside the term nor a DefPtyRefDstJrgn at
                    // its start (limit 1) is found, a DefWordJargon inside the term is used
                    // instead.
                    if (aliasJargon == null)
                    {
                        aliasJargon = prov.JargonList.FindJargonTypeWithinLocation(capTerm.Location, JargonTypes.DefWordJargon, out loc);
                    }

                    JargonList jargonsOfNamedAliasType = new JargonList();
                    // With no alias jargon, a short subtitle without special symbols may itself be
                    // the party.
                    if (null == aliasJargon && prov.SubTitle != null && !prov.SubTitle.IsContainsSpecialSymbols())
                    {
                        string lowerSubTitleText = prov.SubTitle.GetElementText().ToLower();
                        Jargon theAliasNotDefinedJargon = prov.JargonList.FindJargonTypeAt(JargonTypes.TheAliasArtDestJrgn, prov.SubTitle.Location.Start);
                        Jargon textOnly = prov.JargonList.FindJargonTypeAt(JargonTypes.ArticleTextJrgn, prov.SubTitle.Location.Start);
                        // Despite their names, beginGroupJargon holds a TheAliasIndfJrgn hit,
                        // endGroupJargon a BuiltTermStopwordJargon hit and conjunctionJargon a
                        // DefPtyRefDstJrgn hit, all inside the subtitle.
                        Jargon beginGroupJargon = prov.JargonList.FindJargonTypeWithinLocation(prov.SubTitle.Location, JargonTypes.TheAliasIndfJrgn, out loc);
                        Jargon endGroupJargon = prov.JargonList.FindJargonTypeWithinLocation(prov.SubTitle.Location, JargonTypes.BuiltTermStopwordJargon, out loc);
                        Jargon conjunctionJargon = prov.JargonList.FindJargonTypeWithinLocation(prov.SubTitle.Location, JargonTypes.DefPtyRefDstJrgn, out loc);
                        prov.JargonList.FindAllJargonsWithinLocation(prov.SubTitle.Location, JargonType.BuiltTermJargon, ref jargonsOfNamedAliasType);
                        // The first rule needs all of these: no colon in the subtitle, at most 15
                        // words in the provision, a TheAliasIndfJrgn plus one of the other two
                        // jargons, some BuiltTermJargon-type jargon, undetermined caps, and no
                        // TheAliasArtDestJrgn or ArticleTextJrgn at the subtitle start. The
                        // subtitle then replaces the built term in the block's party list and
                        // takes over its aliases, and the break ends the whole scan.
                        if (!lowerSubTitleText.Contains(":") && prov.GetWordCount() <= 15 && null != beginGroupJargon)
                        {
                            if (null != endGroupJargon || null != conjunctionJargon)
                            {
                                if (jargonsOfNamedAliasType.Count > 0 && prov.SubTitle.GetCaps() == ElementCapsType.Undetermined
                                    && theAliasNotDefinedJargon == null && textOnly == null)
                                {
                                    if (null != m_bt && null != signatureProvList.PartiesListForSignature && signatureProvList.PartiesListForSignature.Contains(m_bt))
                                    {
                                        signatureProvList.PartiesListForSignature.Remove(m_bt);
                                    }
                                    if (null != m_bt && null != m_bt.AliasedNames)
                                    {
                                        foreach (Element element in m_bt.AliasedNames)
                                        {
                                            prov.SubTitle.AliasedNames.Add(element);
                                        }
                                    }
                                    prov.SubTitle.IsSpecialSubtitleBuildParty = true;
                                    prov.SubTitle.Location.Type = LocationType.BUILT_TERM;
                                    signatureProvList.PartiesListForSignature.Add(prov.SubTitle);
                                    break;
                                }
                            }
                        }
                        // The second rule is reached only when the first did not fire. It needs
                        // the stopword jargon and ignores ArticleTextJrgn. It marks the first CAPS
                        // key party named in the subtitle as suspicious, provided the first block
                        // holding a provision whose text the subtitle contains has exactly one
                        // element. When no such block exists, Find returns null and the exception
                        // is swallowed.
                        if (prov.GetWordCount() <= 15 && null != beginGroupJargon && null != endGroupJargon
                            && jargonsOfNamedAliasType.Count > 0 && prov.SubTitle.GetCaps() == ElementCapsType.Undetermined
                            && theAliasNotDefinedJargon == null && !lowerSubTitleText.Contains(":"))
                        {
                            Element businessEntity = currInstr.PartyInstrumentAttributesInCurrentInstr.FirstOrDefault(
                                                        x => x.Location.Type == LocationType.CAPS && lowerSubTitleText.Contains(x.GetElementText().ToLower()));
                            if (businessEntity != null
                                && currInstr.SignatureBlockList.Find(eleList => eleList.Any(prv => lowerSubTitleText.Contains(((Provision)prv).GetElementText().ToLower()))).Count == 1)
                            {
                                ((MainElement)businessEntity).IsSuspiciousPartyFoundInSignatureBlock = true;
                            }
                        }
                    }

                    // The quoted path runs when the alias jargon has initial or undetermined caps
                    // and either an opening double quote sits right at the term's start or a
                    // NamedAliasFirstDstJrgn lies within three.
                    if (aliasJargon != null)
                    {
                        if (aliasJargon.GetCaps() == ElementCapsType.InitialCaps || aliasJargon.GetCaps() == ElementCapsType.Undetermined)
                        {
                            if (prov.JargonList.FindJargonTypeFrom(JargonTypes.OpenDQuoteJargon, capTerm.Location.Start, 1) != null
                                || prov.JargonList.FindJargonTypeFrom(JargonTypes.NamedAliasFirstDstJrgn, capTerm.Location.Start, 3) != null)//2-255 
                            {
                                //<party_jargon1-1.20> means <BR:ES1-1F19.2.1.1-0067> about <BR:ES1-1F19.2.1.1-0068>, known 
                                //as the <jargon:DESTINATION+0+1+BUILT_TERM_WITH_JARGONS+0> <jargon:NAMED_ALIAS+1+1+QUOTED_TERM+0>... (1-102A - PASS)
                                //as the "Tenant/Buyer" (12-482 - PASS)

                                if (capTerm.GetElementText().Split(' ').Any(string.IsNullOrEmpty))
                                {
                                    continue;
                                }

                                // Leading lowercase words are cut from the term. When no lowercase
                                // word follows the capitalized part, a term that already encloses
                                // a collected party is skipped.
                                bool isNexCharLower = RemoveNonCapitalWords(prov, capTerm);
                                if (false == isNexCharLower && null != signatureProvList && null != signatureProvList.PartiesListForSignature)
                                {
                                    if (signatureProvList.PartiesListForSignature.Select(x => x).Any(x => x.Location.ContainedIn(capTerm.Location)))
                                    {
                                        continue;
                                    }
                                }

                                // The term stands as the full party when there is no built term,
                                // or when it shares its start or end word with the built term in
                                // the same provision.
                                MainElement m_properFullparty = null;
                                if (null == m_bt)
                                {
                                    m_properFullparty = capTerm;
                                }
                                else if (m_bt.Location.Start.OffsetWord == capTerm.Location.Start.OffsetWord || m_bt.Location.End.OffsetWord == capTerm.Location.End.OffsetWord)
                                {
                                    if (m_bt.Provision.SequencePos == prov.SequencePos)
                                    {
                                        m_properFullparty = capTerm;
                                    }
                                }

                                if (null != m_properFullparty)
                                {
                                    // In a provision with section numbers, a DefWordJargon must
                                    // lie after the provision start and end within two words of
                                    // the party's end. The party is stretched over it; otherwise
                                    // the whole scan stops.
                                    if (prov.SectionNumbers.Count > 0)
                                    {
                                        Jargon refSecJargon = prov.JargonList.FindJargonType(JargonTypes.DefWordJargon);

                                        //12-511(E)
                                        if (refSecJargon != null && refSecJargon.Location != null && prov.Location.Start.OffsetWord < refSecJargon.Location.Start.OffsetWord
                                            && refSecJargon.Location.End.OffsetWord - m_properFullparty.Location.End.OffsetWord <= 2)
                                        {
                                            m_properFullparty.Location.Expand(refSecJargon.Location);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    // If no aliases are attached yet, they are searched in the
                                    // term's provision. If there are still none, the built term's
                                    // aliases go to the provision's subtitle. The term is then
                                    // marked special, retyped BUILT_TERM and added, and the
                                    // method's result becomes true.
                                    if (capTerm.Location.End.OffsetWord >= m_properFullparty.Location.End.OffsetWord)
                                    {
                                        ElementList aliasedNames = m_properFullparty.AliasedNames;
                                        if (aliasedNames.Count == 0)
                                        {
                                            FindAliasStringInProvision(capTerm);
                                            if (aliasedNames.Count == 0 && null != m_bt && null != m_bt.AliasedNames)
                                            {
                                                foreach (Element obj in m_bt.AliasedNames)
                                                {
                                                    prov.SubTitle.AliasedNames.Add(obj);
                                                }
                                            }
                                        }
                                        ((List<Element>)capTerm.AliasedNames).AddRange(aliasedNames);
                                        capTerm.IsSpecialBuiltTypeParty = true;
                                        capTerm.Location.Type = LocationType.BUILT_TERM;
                                        signatureProvList.AddPartyElementsOfSignature(capTerm);
                                        isAdded = true;
                                    }
                                }
                            }
                        }
                    }

                    // Runs independently of the paths above. A term holding an opening double
                    // quote may yield a party with its parenthetical alias cut off, or may replace
                    // the built term's alias.
                    try
                    {
                        int to = -1;
                        Jargon definedCapTermJargon = prov.JargonList.FindJargonTypeWithinLocation(capTerm.Location, JargonTypes.OpenDQuoteJargon, out to);
                        Jargon anAliasJargon = prov.JargonList.FindJargonTypeWithinLocation(capTerm.Location, JargonTypes.NamedAliasAdrJrgn, out to);
                        MainElementList parenthericalTerms = prov.ParentheticalTerms;
                        MainElement aliasJargonAsDefinition = null;
                        // Looks for a DEFINITION-type alias of a key party whose text appears
                        // inside one of the provision's parenthetical terms. It reads the key
                        // parties of m_instrument, which is not currInstr when blocks were
                        // borrowed from another instrument.
                        if (null != parenthericalTerms && parenthericalTerms.Count > 0 && null != definedCapTermJargon)
                        {
                            foreach (Element el in m_instrument.PartyInstrumentAttributesInCurrentInstr)
                            {
                                foreach (Element ali in ((MainElement)el).AliasedNames)
                                {
                                    if (ali.GetType() != null && ali.Location.Type == LocationType.DEFINITION)
                                    {
                                        string aliasText = ali.GetElementText().ToLower();
                                        if (parenthericalTerms.Any(x => ((MainElement)x).GetElementText().ToLower().Contains(aliasText)))
                                        {
                                            aliasJargonAsDefinition = (MainElement)ali;
                                            break;
                                        }
                                    }
                                }
                                if (aliasJargonAsDefinition != null)
                                {
                                    break;
                                }
                            }
                        }

                        if (null != definedCapTermJargon)
                        {
                            if (null != anAliasJargon || null != aliasJargonAsDefinition)
                            {
                                // Applies when the block has no party list yet or the built term
                                // is not already inside it, and a parenthetical term lies within
                                // the capitalized term.
                                if (null != signatureProvList && parenthericalTerms.Count > 0
                                    && (null == signatureProvList.PartiesListForSignature || (null != m_bt && !signatureProvList.PartiesListForSignature.ContainsElementWithin(m_bt))))
                                {
                                    if (prov.ParentheticalTerms.Count > 0 && parenthericalTerms.Any(x => x.Location.IsWithin(capTerm.Location)))
                                    {
                                        // A copy of the term is cut by the first parenthetical's
                                        // word count when that parenthetical ends where the term
                                        // ends. For example, a five-word term ending in a two-word
                                        // parenthetical leaves three words.
                                        MainElement newParty = new MainElement();
                                        newParty.CopyFrom(capTerm);
                                        MainElement aliasParty = (MainElement)parenthericalTerms.FirstOrDefault();
                                        int wordsCount = aliasParty.GetWordCount();

                                        if (aliasParty.Location.End == capTerm.Location.End)
                                        {
                                            prov.ReduceWordsOfLocationRight(newParty.Location, wordsCount);
                                        }

                                        //if they are the same, no need to do anything.
                                        if (newParty == capTerm || (null != signatureProvList.PartiesListForSignature &&
                                            (null == signatureProvList.PartiesListForSignature || signatureProvList.PartiesListForSignature.ContainsElementWithin(newParty)))
                                            || ((anAliasJargon == null || !anAliasJargon.Location.IsWithin(capTerm.Location))
                                                && (aliasJargonAsDefinition == null || !aliasJargonAsDefinition.Location.IsWithin(capTerm.Location))))
                                        {
                                            // Skipped when the copy compares equal to the term,
                                            // when the party list already holds it, or when
                                            // neither found alias lies within the term.
                                            continue;
                                        }

                                        // anAliasJargon is preferred here, while the replacement
                                        // step below prefers aliasJargonAsDefinition.
                                        if (anAliasJargon != null)
                                        {
                                            newParty.AliasedNames.Add(anAliasJargon);
                                        }
                                        else if (aliasJargonAsDefinition != null)
                                        {
                                            newParty.AliasedNames.Add(aliasJargonAsDefinition);
                                        }
                                        newParty.IsSpecialBuiltTypeParty = true;
                                        newParty.Location.Type = LocationType.BUILT_TERM;
                                        signatureProvList.AddPartyElementsOfSignature(newParty);
                                        continue;
                                    }
                                }
                            }
                        }
                        // When the built term is already a party, its first alias is swapped for
                        // the newly found one. This happens only if that first alias sits in a
                        // parenthetical term of a provision at or before this paragraph.
                        if (null != signatureProvList.PartiesListForSignature && m_bt != null && signatureProvList.PartiesListForSignature.ContainsElementWithin(m_bt))
                        {
                            MainElement aliasParty = (MainElement)m_bt.AliasedNames.FirstOrDefault();

                            if (aliasJargonAsDefinition != null || anAliasJargon != null)
                            {
                                if (null != aliasParty)
                                {
                                    Provision party = aliasParty.Provision;
                                    if ((m_bt.AliasedNames.Count > 0)
                                        && (party.ParagraphNumber <= prov.ParagraphNumber)
                                            && (party.ParentheticalTerms.Any() && party.ParentheticalTerms.ContainedWithinLocation(aliasParty.Location)))
                                    {
                                        //remove existing alias from the built term and add the new one
                                        m_bt.AliasedNames.Remove(aliasParty);

                                        //Add the new aliased name.
                                        if (aliasJargonAsDefinition != null)
                                        {
                                            m_bt.AliasedNames.Add(aliasJargonAsDefinition);
                                        }
                                        else if (anAliasJargon != null)
                                        {
                                            m_bt.AliasedNames.Add(anAliasJargon);
                                        }

                                    }
                                }
                            }
                        }
                    }
                    catch { }
                }
                catch (Exception)
                { }
            }
            return isAdded;
        }

        /// <summary>
        /// Adds a defined term as a party when a DefPtyRefDstJrgn lies inside it, or a
        /// NamedAliasFirstDstJrgn for an all-caps (or BIUD) term of up to ten words. It acts only
        /// when the block already has a party list, the term's location and text are not already in
        /// it, and the provision is outside the copy-to zone with no section numbers.
        /// </summary>
        private void FindPartyFromDefinedTerm(Provision prov, ElementList signatureProvList)
        {
            try
            {
                foreach (MainElement def in prov.DefinedTerms)
                {
                    //if any parties nt added when we are reading signatures, but defined terms has those parties..
                    if (prov.JargonList != null && signatureProvList.PartiesListForSignature != null && !signatureProvList.PartiesListForSignature.ContainsLocation(def.Location)
                                         && !signatureProvList.PartiesListForSignature.ContainsText(def) && !prov.IsWithinCopyToZone && prov.SectionNumbers.Count == 0)
                    {
                        // Jargons are scanned in order, and every branch that reaches the copy
                        // ends the scan, so at most one jargon changes the list for each defined
                        // term.
                        foreach (Jargon jargon in prov.JargonList)
                        {
                            if (jargon.ContainsJargon(JargonTypes.DefPtyRefDstJrgn) || (jargon.ContainsJargon(JargonTypes.NamedAliasFirstDstJrgn) && def.IsAllCapsOrBiud && def.GetWordCount() <= 10))
                            {
                                if (jargon.Location.ContainedIn(def.Location))
                                {
                                    // A defined term lying within an existing party is left alone,
                                    // and the next jargon is tried.
                                    if (!signatureProvList.PartiesListForSignature.Any(x => def.Location.IsWithin(x.Location)))
                                    {
                                        MainElement newDef = new MainElement();
                                        newDef.CopyFrom(def);
                                        newDef.Location.Type = LocationType.BUILT_TERM;
                                        newDef.IsSpecialBuiltTypeParty = true;
                                        // A party lying inside the defined term and ending where
                                        // it ends is replaced by the longer term; for example, a
                                        // two-word party at the tail of a four-word term gives way
                                        // to the four-word copy. With no inner party, the term is
                                        // added only when it starts before the jargon, has more
                                        // than one word and has no special symbols. Any other
                                        // inner party ends the scan without a change.
                                        MainElement existingDef = (MainElement)signatureProvList.PartiesListForSignature.FirstOrDefault(x => x.Location.IsWithin(def.Location));
                                        if (existingDef != null && existingDef.Location.End == def.Location.End)
                                        {
                                            signatureProvList.PartiesListForSignature.Remove(existingDef);
                                            signatureProvList.AddPartyElementsOfSignature(newDef);
                                            break;
                                        }
                                        else if (existingDef == null && def.Location.Start.OffsetWord < jargon.Location.Start.OffsetWord && newDef.GetWordCount() > 1 && !def.IsContainsSpecialSymbols())
                                        {
                                            signatureProvList.AddPartyElementsOfSignature(newDef);
                                            break;
                                        }
                                        else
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
            catch { }
        }

        /// <summary>
        /// Decides whether the capitalized terms may hold an unnamed party. If a TheAliasIndfJrgn
        /// is present, it must start on the same word as an ArticleTextJrgn opening the provision,
        /// with exactly one capitalized term and more than two words. Without it, any capitalized
        /// term is enough.
        /// </summary>
        private void FindAnonymousPartyNames(Provision provision, ElementList signatureProvList, List<ElementList> allSignatureBlockList, int signaturePos)
        {
            try
            {
                Jargon indefiniteAliasJargon = provision.JargonList.FindJargonType(JargonTypes.TheAliasIndfJrgn);
                Jargon articleTextJargon = provision.JargonList.FindJargonTypeAt(JargonTypes.ArticleTextJrgn, provision.Location.Start);
                if (indefiniteAliasJargon != null)
                {
                    if (articleTextJargon != null && indefiniteAliasJargon.Location.Start.OffsetWord == articleTextJargon.Location.Start.OffsetWord
                        && provision.CapitalizedTerms.Count == 1 && provision.GetWordCount() > 2)
                    {
                        LinkAnonymousPartyAndAliases(provision, signatureProvList, allSignatureBlockList, signaturePos);
                    }
                }
                else if (provision.CapitalizedTerms.Count > 0)
                {
                    LinkAnonymousPartyAndAliases(provision, signatureProvList, allSignatureBlockList, signaturePos);
                }
            }
            catch { }
        }

        /// <summary>
        /// Adds the first capitalized term containing TRGRnRFAJargon as a party when it has more
        /// than one word, is not yet a party in any block, is not inside a bracketed term and has
        /// no special symbols.
        /// </summary>
        private void LinkAnonymousPartyAndAliases(Provision provision, ElementList signatureProvList, List<ElementList> allSignatureBlockList, int signaturePos)
        {
            MainElement anonymousParty = (MainElement)provision.CapitalizedTerms.FirstOrDefault(x => ((MainElement)x).ContainsJargon(JargonTypes.TRGRnRFAJargon));
            if (anonymousParty != null && anonymousParty.GetWordCount() > 1 && allSignatureBlockList != null && !IsPartyExistsInSigParty(anonymousParty, allSignatureBlockList)
                && !provision.BracketedTerms.ContainedWithinLocation(anonymousParty.Location) && !anonymousParty.IsContainsSpecialSymbols())
            {
                anonymousParty.IsSpecialBuiltTypeParty = true;
                anonymousParty.Location.Type = LocationType.BUILT_TERM;
                signatureProvList.AddPartyElementsOfSignature(anonymousParty);
                FindAliasStringInProvision(anonymousParty);
                // This is the same second-column table fallback as for built terms. It reads
                // m_instrument's blocks, while allSignatureBlockList comes from currInstr.
                if (provision.IsTableProvision && provision.CellNumber == 2 && signaturePos == 1 && signatureProvList.IndexOf(provision) == 0
                    && m_instrument.SignatureBlockList[signaturePos - 1].FirstOrDefault() != null && !anonymousParty.AliasedNames.Any())
                {
                    FindAliasesWithinColumns(m_instrument, signaturePos, anonymousParty);
                }
            }
        }

        /// <summary>
        /// True when any block's party list holds an element whose text CompareText reports as
        /// matching the given party.
        /// </summary>
        private bool IsPartyExistsInSigParty(Element capParty, List<ElementList> allSignatureBlockList)
        {
            return allSignatureBlockList.Any(eleList => eleList.PartiesListForSignature != null
                && eleList.PartiesListForSignature.Any(party => party != null && party.CompareText(capParty)));
        }

        /// <summary>
        /// Trims leading lowercase words from the term's location, passing each word's 1-based
        /// position. It reports whether a lowercase word follows the capitalized run. For "the Acme
        /// Holdings", "the" trims with 1, "Acme" ends the leading run and the result is false. For
        /// "Acme of Holdings", the result is true at "of".
        /// </summary>
        private static bool RemoveNonCapitalWords(Provision prov, MainElement capTerm)
        {
            bool isNextCharLower = false;
            string[] words = capTerm.GetElementText().Split(' ');
            bool isLeadingWord = true;
            int wordIndex = 0;
            foreach (string word in words)
            {
                wordIndex++;
                if (char.IsLower(word[0]))
                {
                    if (isLeadingWord)
                    {
                        prov.ReduceWordsOfLocationLeft(capTerm.Location, wordIndex);
                    }
                    else
                    {
                        isNextCharLower = true;
                    }
                }
                else if (char.IsUpper(word[0]) && !isNextCharLower)
                {
                    isLeadingWord = false;
                }
                // More than ten words end the loop with true, whatever their case.
                if (wordIndex > 10)
                {
                    isNextCharLower = true;
                    break;
                }
            }
            return isNextCharLower;
        }

        /// <summary>
        /// Raises the party errors once FindSignatureParties has filled the blocks' party lists. It
        /// works on a copy of the key parties extended with cover-page parties and borrows blocks
        /// from a later instrument when this one has none. Unrepresented parties are reported
        /// before unidentified ones, and exceptions end it silently.
        /// </summary>
        public void FindSignatureErrors()
        {
            try
            {
                // With no blocks and no key parties there is nothing to compare.
                if (m_instrument != null && m_instrument.SignatureBlockList.Count == 0 && !m_instrument.PartyInstrumentAttributesInCurrentInstr.Any())
                {
                    return;
                }
                List<ElementList> signatureList;
                ElementList keyPartyList;
                // The key parties are copied, so the cover-page parties added next do not change
                // the instrument's own list.
                ConvertJargonDefinitionKeyParties(out signatureList, out keyPartyList);
                ConvertJargonDefinitionToElementForCoverpage(keyPartyList);
                Instrument tempCurrInst = m_instrument;
                // Lists are switched only when there are key parties but no blocks. tempCurrInst
                // becomes the instrument owning the borrowed blocks, or null when none is found,
                // and it is used later only when the switch happened.
                bool isSignatureExistOtherInstrument = IdentifySignatureInOtherInstrument(keyPartyList, ref signatureList, ref tempCurrInst);
                ProcessUnrepresentedParty(signatureList, keyPartyList, tempCurrInst, isSignatureExistOtherInstrument);
                // Runs last and reads m_visitFlag, which the borrowing step may have just set.
                ProcessUnidentifiedKeyParties(signatureList, keyPartyList, isSignatureExistOtherInstrument);
            }
            catch { }
        }

        /// <summary>
        /// Flags parties found in signature blocks that match no key party, with a test chosen by
        /// the party's location type. It runs only when there are blocks and either they were
        /// borrowed in this call or the thread's m_visitFlag is clear.
        /// </summary>
        private static void ProcessUnidentifiedKeyParties(List<ElementList> signatureList, ElementList keyPartyList, bool isSignatureExistOtherInstrument)
        {
            try
            {
                if (signatureList.Count > 0)
                {
                    if (isSignatureExistOtherInstrument || m_visitFlag == false)
                    {
                        foreach (ElementList eleList in signatureList)
                        {
                            if (null != eleList.PartiesListForSignature)
                            {
                                foreach (MainElement eleParty in eleList.PartiesListForSignature)
                                {

                                    LocationType locType = eleParty.Location.Type;
                                    string strPartyName = eleParty.GetElementText().ToLower();
                                    ElementList aliasList = eleParty.AliasedNames;

                                    switch (locType)
                                    {
                                        // A SIGNATURE party is flagged when no key party's text
                                        // and no key party alias contains its text.
                                        case LocationType.SIGNATURE:
                                            {
                                                if (!keyPartyList.Any(party => ((MainElement)party).AliasedNames != null && ((MainElement)party).AliasedNames.Any(alias => alias.GetElementText().ToLower().Contains(strPartyName)))
                                                    && !keyPartyList.Any((x) => x.GetElementText().ToLower().Contains(strPartyName))
                                                    && !keyPartyList.Any(p => p.GetElementText().ToLower().Contains(strPartyName) && p.IsPotentialPlural()))
                                                {
                                                    FlagUnIdentifiedKeyPartyError(eleParty);
                                                }
                                                break;
                                            }
                                        case LocationType.DEFINITION:
                                        case LocationType.CAPS:
                                        case LocationType.BUILT_TERM:
                                            {
                                                // Every key party whose text differs from this
                                                // party's, even after whitespace is removed, is
                                                // checked; "abc corp" and "abccorp" count as the
                                                // same and go straight to the alias test below.
                                                foreach (Element refKeyParty in keyPartyList)
                                                {
                                                    string partyNameText = refKeyParty.GetElementText().ToLower();
                                                    if (!partyNameText.Equals(strPartyName) && string.Compare(Regex.Replace(partyNameText, @"\s", ""), Regex.Replace(strPartyName, @"\s", "")) != 0)
                                                    {
                                                        // For a party with no aliases, the inner condition
                                                        // is true for every key party, so this block is
                                                        // skipped. For a party with aliases, it runs when no
                                                        // key party shares one of them by exact text and
                                                        // none has a plural alias containing one of them.
                                                        if (!keyPartyList.Any(x => (aliasList.Count == 0 ? true :
                                                                    (((MainElement)x).AliasedNames.Any(alias => aliasList.Any(mainAlias => mainAlias.GetElementText().ToLower().Equals(alias.GetElementText().ToLower())))
                                                                    || aliasList.Any(a => ((MainElement)x).AliasedNames.Any(sAlias => sAlias.IsPotentialPlural() && sAlias.GetElementText().ToLower().Contains(a.GetElementText().ToLower())))))))
                                                        {
                                                            // A key party with exactly this text and no aliases
                                                            // ends this key party's round without a flag.
                                                            if (keyPartyList.Any(a => a.GetElementText().ToLower().Equals(strPartyName) && ((MainElement)a).AliasedNames.Count == 0))
                                                            {
                                                                continue;
                                                            }
                                                            else if (locType == LocationType.BUILT_TERM && (eleParty.Provision.BuiltTerms.Contains(eleParty) || eleParty.Provision.Definitions.Contains(eleParty)))
                                                            {
                                                                // A BUILT_TERM party that is one of its provision's
                                                                // built terms or definitions is flagged when it has
                                                                // no aliases.
                                                                if (eleParty.AliasedNames.Count == 0)
                                                                {
                                                                    FlagUnIdentifiedKeyPartyError(eleParty);
                                                                    continue;
                                                                }
                                                            }

                                                            // Subtitle parties are flagged, and so are special
                                                            // built-type parties found among their provision's
                                                            // capitalized or defined terms.
                                                            if (locType == LocationType.BUILT_TERM && (eleParty.IsSpecialSubtitleBuildParty || (eleParty.IsSpecialBuiltTypeParty
                                                                && (eleParty.Provision.CapitalizedTerms.Contains(eleParty) || eleParty.Provision.DefinedTerms.ContainsText(eleParty)))))
                                                            {
                                                                FlagUnIdentifiedKeyPartyError(eleParty);
                                                            }
                                                            continue;
                                                        }
                                                    }

                                                    // Runs for every key party, matched or not. When
                                                    // some key party shares an alias with this party,
                                                    // the party is flagged if no key party's text
                                                    // contains its text and some key party is
                                                    // potentially plural.
                                                    if (keyPartyList.Any((z) => ((MainElement)z).AliasedNames.Any(alias => aliasList.Any(mainAlias => mainAlias.GetElementText().ToLower().Equals(alias.GetElementText().ToLower())))))
                                                    {
                                                        if (!keyPartyList.Any((x) => x.GetElementText().ToLower().Contains(strPartyName)) && keyPartyList.Any(z => z.IsPotentialPlural()))
                                                        {
                                                            FlagUnIdentifiedKeyPartyError(eleParty);
                                                        }
                                                    }
                                                }
                                                break;
                                            }
                                        default:
                                            {
                                                // Other location types are flagged with MakeError
                                                // directly when no key party's text or alias
                                                // contains the party's text and no key party alias
                                                // contains the text of the block's first party.
                                                if (!keyPartyList.Any((x) => x.GetElementText().ToLower().Contains(strPartyName)) && !keyPartyList.Any((x) => ((MainElement)x).AliasedNames != null && ((MainElement)x).AliasedNames.Any((y) => y.GetElementText().ToLower().Contains(strPartyName))))
                                                {
                                                    Element sigNatureHead = eleList.PartiesListForSignature.FirstOrDefault();
                                                    if (!keyPartyList.Any((x) => ((MainElement)x).AliasedNames != null && ((MainElement)x).AliasedNames.Any((y) => y.GetElementText().ToLower().Contains(sigNatureHead.GetElementText().ToLower()))))
                                                    {
                                                        DocumentRoot.Document.MakeError(ErrorType.UNIDENTIFIED_KEY_PARTY, eleParty);
                                                    }
                                                }
                                                break;
                                            }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Flags key parties that no signature block represents. It collects the key parties'
        /// aliases that carry NamedAliasAdrJrgn or NmIdLooFaBsJrgn, matches each key party against
        /// the block parties by text, and raises errors for those left unmatched. It then checks
        /// the collected aliases against the block parties' aliases. With no blocks, key parties
        /// are reported on the last provision instead.
        /// </summary>
        private void ProcessUnrepresentedParty(List<ElementList> signatureList, ElementList keyPartyList, Instrument tempCurrInst, bool isSignatureExistOtherInstrument)
        {
            if (null != keyPartyList && keyPartyList.Count > 0)
            {
                try
                {
                    MainElementList refPartyAliasesList = new MainElementList();

                    // refParties starts as the key parties' alias list. Aliases of matched parties
                    // are removed from it, and the closing alias check only flags aliases still in
                    // it.
                    ElementList refParties = keyPartyList.GetAliasPartyList();

                    // Collects distinct aliases carrying either alias jargon, across all key
                    // parties.
                    foreach (Element eleKeyparty in keyPartyList)
                    {
                        foreach (MainElement alias in ((MainElement)eleKeyparty).AliasedNames)
                        {
                            if (refPartyAliasesList.ContainsElement(alias))
                            {
                                continue;
                            }
                            if (alias.ContainsJargon(JargonTypes.NamedAliasAdrJrgn) || alias.ContainsJargon(JargonTypes.NmIdLooFaBsJrgn))
                            {
                                refPartyAliasesList.Add(alias);
                            }
                        }
                    }

                    if (signatureList.Count > 0)
                    {
                        foreach (MainElement eleParty in keyPartyList)
                        {
                            LocationType partyLocType = eleParty.Location.Type;
                            string partyNameText = eleParty.GetElementText().ToLower();
                            ElementList aliasPartyNames = eleParty.AliasedNames;

                            ElementList signatureListForparty = null;
                            bool isFound = false;

                            int loc = 0;

                            // Match rules, tried for each block party until one hits: either text
                            // contains the other; the texts are equal once punctuation is dropped,
                            // also when whitespace is ignored; they are equal once digits are also
                            // dropped from the key party; or a number inside the key party splits
                            // it in two and the block party contains either piece. For example,
                            // "acme corp" matches "acme corp." once punctuation is dropped.
                            foreach (ElementList refEleList in signatureList)
                            {
                                if (null != refEleList.PartiesListForSignature)
                                {
                                    foreach (Element refEle in refEleList.PartiesListForSignature)
                                    {
                                        if (refEle.GetElementText().ToLower().Contains(eleParty.GetElementText().ToLower()))
                                        {
                                            signatureListForparty = refEleList;
                                            isFound = true;

                                        }
                                        else if (eleParty.GetElementText().ToLower().Contains(refEle.GetElementText().ToLower()))
                                        {
                                            signatureListForparty = refEleList;
                                            isFound = true;

                                        }
                                        else
                                        {
                                            string refEleText = new string(refEle.GetElementText().ToLower().Where(c => !Char.IsPunctuation(c)).ToArray());
                                            string eleText = new string(eleParty.GetElementText().ToLower().Where(c => !Char.IsPunctuation(c)).ToArray());

                                            if (refEleText.Equals(eleText) || string.Compare(Regex.Replace(refEleText, @"\s", ""), Regex.Replace(eleText, @"\s", "")) == 0)
                                            {
                                                signatureListForparty = refEleList;
                                                isFound = true;
                                            }

                                            if (null == signatureListForparty)
                                            {
                                                try
                                                {
                                                    // Digits are dropped as well, so "party 2" compares
                                                    // as "party". An empty result is not compared.
                                                    eleText = new string(eleParty.GetElementText().ToLower().Where(c => !Char.IsPunctuation(c) && !Char.IsNumber(c)).ToArray()).Trim();
                                                    if (!string.IsNullOrEmpty(eleText))
                                                    {
                                                        if (refEleText.Equals(eleText) || string.Compare(Regex.Replace(refEleText, @"\s", ""), Regex.Replace(eleText, @"\s", "")) == 0)
                                                        {
                                                            signatureListForparty = refEleList;
                                                            isFound = true;
                                                        }
                                                    }
                                                }
                                                catch { }
                                            }
                                        }

                                        if (null == signatureListForparty)
                                        {
                                            // For example, "lender 1 bank" with NumberJargon "1"
                                            // gives the pieces "lender" and "bank" after trimming.
                                            // When the number begins the name, the first piece is
                                            // empty, and Contains with an empty string is true, so
                                            // any block party matches.
                                            Jargon numberWithObraces = eleParty.Provision.JargonList.FindJargonTypeWithinLocation(eleParty.Location, JargonTypes.NumberJargon, out loc);
                                            if (null != numberWithObraces)
                                            {
                                                string keyPartyNameText = eleParty.GetElementText().ToLower();
                                                int indx = keyPartyNameText.IndexOf(numberWithObraces.GetElementText().ToLower());
                                                string firstBreak = keyPartyNameText.Substring(0, indx);
                                                string secondBreak = keyPartyNameText.Substring(indx + numberWithObraces.GetElementText().Length);

                                                if (refEle.GetElementText().ToLower().Contains(firstBreak.Trim().ToLower()) || refEle.GetElementText().ToLower().Contains(secondBreak.Trim().ToLower()))
                                                {
                                                    signatureListForparty = refEleList;
                                                    isFound = true;
                                                }
                                            }
                                        }

                                        if (null != signatureListForparty)
                                        {
                                            break;
                                        }
                                    }
                                }
                                if (null != signatureListForparty)
                                {
                                    break;
                                }
                            }

                            // True when some block party's text equals one of this key party's
                            // aliases. Only the default case uses it, in place of isFound.
                            bool isContinue = signatureList.Where(s => aliasPartyNames != null && aliasPartyNames.Any(a => s.PartiesListForSignature != null && s.PartiesListForSignature.Any(party => party.GetElementText().ToLower().Equals(a.GetElementText().ToLower())))).Any();
                            switch (partyLocType)
                            {
                                // An unmatched CAPS or BUILT_TERM party first has its aliases
                                // recorded as flagged. With more than one alias, one error is
                                // raised per alias on a copy holding only that alias, and
                                // LinkPartyAndAlias also drops that alias from refParties. With
                                // aliases otherwise, each alias places the error on the block
                                // party whose text equals it, or leaves it to
                                // FlagErrorForUnrepresentedParty's fallbacks. With no alias, those
                                // fallbacks decide alone.
                                case LocationType.CAPS:
                                case LocationType.BUILT_TERM:
                                    {
                                        if (false == isFound)
                                        {
                                            AddFlagedAliasParty(aliasFlagedList, aliasPartyNames);
                                            if (null != eleParty.AliasedNames && eleParty.AliasedNames.Count > 1 && signatureListForparty == null)
                                            {
                                                foreach (MainElement firstAlias in aliasPartyNames)
                                                {
                                                    MainElement eleKeyPartty = LinkPartyAndAlias(refParties, eleParty, firstAlias);
                                                    FlagErrorForUnrepresentedParty(signatureList, tempCurrInst, isSignatureExistOtherInstrument, eleKeyPartty, aliasPartyNames.FirstOrDefault());
                                                }
                                            }
                                            else if (null != aliasPartyNames && aliasPartyNames.Count > 0)
                                            {
                                                foreach (MainElement aliasName in aliasPartyNames)
                                                {
                                                    try
                                                    {
                                                        var param = signatureList.Where(x => x.PartiesListForSignature != null && x.PartiesListForSignature.FindElementByText(aliasName) != null);

                                                        if (param != null)
                                                        {
                                                            ElementList eleForAliasFoundInSignatureList = param.FirstOrDefault();
                                                            Element matchingElement = null;
                                                            if (eleForAliasFoundInSignatureList != null)
                                                            {
                                                                matchingElement = eleForAliasFoundInSignatureList.PartiesListForSignature.FindElementByText(aliasName);
                                                            }
                                                            FlagErrorForUnrepresentedParty(signatureList, tempCurrInst, isSignatureExistOtherInstrument, eleParty, matchingElement);
                                                        }
                                                    }
                                                    catch
                                                    { }
                                                }
                                            }
                                            else
                                            {
                                                FlagErrorForUnrepresentedParty(signatureList, tempCurrInst, isSignatureExistOtherInstrument, eleParty, null);
                                            }
                                        }
                                        else
                                        {
                                            // A matched party's aliases leave refParties, so the
                                            // closing alias check does not report them.
                                            foreach (Element ele in aliasPartyNames)
                                            {
                                                refParties.Remove(ele);
                                            }
                                        }
                                        break;
                                    }
                                case LocationType.DEFINITION:
                                case LocationType.JARGON:
                                    {
                                        // A potentially plural party is taken as covered, with no
                                        // error, when its text contains another key party's text
                                        // or a block party's text.
                                        if (eleParty.IsPotentialPlural() && (keyPartyList.Where(p => partyNameText.Contains(p.GetElementText().ToLower()) && !partyNameText.Equals(p.GetElementText().ToLower())).Any()
                                            || signatureList.Where(eleList => eleList.PartiesListForSignature != null && eleList.PartiesListForSignature.Any(p => partyNameText.Contains(p.GetElementText().ToLower()))).Any()))
                                        {
                                        }
                                        else
                                        {
                                            if (false == isFound)
                                            {
                                                AddFlagedAliasParty(aliasFlagedList, aliasPartyNames);
                                                FlagErrorForUnrepresentedParty(signatureList, tempCurrInst, isSignatureExistOtherInstrument, eleParty, aliasPartyNames.FirstOrDefault());
                                            }
                                            else
                                            {
                                                foreach (Element ele in aliasPartyNames)
                                                {
                                                    refParties.Remove(ele);
                                                }
                                            }
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        // Uses the same plural exemption. Otherwise the
                                        // alias-based isContinue decides in place of the text
                                        // match.
                                        if (eleParty.IsPotentialPlural() && (keyPartyList.Where(p => partyNameText.Contains(p.GetElementText().ToLower()) && !partyNameText.Equals(p.GetElementText().ToLower())).Any()
                                            || signatureList.Where(eleList => eleList.PartiesListForSignature != null && eleList.PartiesListForSignature.Any(p => partyNameText.Contains(p.GetElementText().ToLower()))).Any()))
                                        {
                                        }
                                        else
                                        {
                                            if (false == isContinue)
                                            {
                                                AddFlagedAliasParty(aliasFlagedList, aliasPartyNames);
                                                FlagErrorForUnrepresentedParty(signatureList, tempCurrInst, isSignatureExistOtherInstrument, eleParty, aliasPartyNames.FirstOrDefault());
                                            }
                                            else
                                            {
                                                foreach (Element ele in aliasPartyNames)
                                                {
                                                    refParties.Remove(ele);
                                                }
                                            }
                                        }
                                        break;
                                    }
                            }

                        }
                    }
                    else if (keyPartyList.Count > 0)
                    {
                        // With no blocks at all, errors land on the provision from
                        // GetLastProvision, and nothing is flagged when it returns null.
                        Provision provision = GetLastProvision();
                        if (provision != null)
                        {
                            foreach (MainElement eleParty in keyPartyList)
                            {
                                // A BUILT_TERM key party gets one error per alias on the same
                                // provision, with a copy holding just that alias set as
                                // PartyElement before each MakeError call. A BUILT_TERM party
                                // without aliases gets no error here.
                                if (eleParty.Location.Type == LocationType.BUILT_TERM)
                                {
                                    foreach (MainElement alias in eleParty.AliasedNames)
                                    {
                                        provision.Location.Type = LocationType.BUILT_TERM;
                                        provision.InsertBookmarks();
                                        MainElement newMainParty = new MainElement();
                                        newMainParty.CopyFrom(eleParty);
                                        newMainParty.AliasedNames.Clear();
                                        newMainParty.AliasedNames.Add(alias);
                                        provision.PartyElement = newMainParty;
                                        aliasFlagedList.Add(alias);
                                        DocumentRoot.Document.MakeError(ErrorType.UNREPRESENTED_PARTY, provision);
                                    }
                                }
                                else
                                {
                                    // Any other key party is flagged, except a JARGON party whose
                                    // text is an alias of some other key party.
                                    string elementText = eleParty.GetElementText().ToLower();
                                    if (eleParty.Location.Type != LocationType.JARGON || !keyPartyList.Any(x => !((MainElement)x).GetElementText().ToLower().Equals(elementText) &&
                                        ((MainElement)x).AliasedNames != null && ((MainElement)x).AliasedNames.ContainsText(eleParty)))
                                    {
                                        provision.Location.Type = LocationType.BUILT_TERM;
                                        provision.InsertBookmarks();
                                        provision.PartyElement = eleParty;
                                        aliasFlagedList.Add(eleParty);
                                        DocumentRoot.Document.MakeError(ErrorType.UNREPRESENTED_PARTY, provision);
                                    }
                                }
                            }
                        }
                    }

                    // Closing alias check. isSignaturePresentInDoc is true when any block party
                    // carries an alias.
                    if (null != refPartyAliasesList && refPartyAliasesList.Count > 0)
                    {
                        bool isSignaturePresentInDoc = signatureList.Where(s => s.PartiesListForSignature != null && s.PartiesListForSignature.Any(d => ((MainElement)d).AliasedNames.Count > 0)).Any();
                        foreach (MainElement alias in refPartyAliasesList)
                        {
                            string aliasName = alias.GetElementText().ToLower();
                            bool plural = alias.IsPotentialPlural();

                            // A plural alias containing a block party's text counts as covered.
                            // Otherwise, when no block party's alias contains the alias text, the
                            // alias is flagged unless it is plural and contains another collected
                            // alias. Flagging also needs a head on the first block, the alias not
                            // already flagged, the alias still in refParties, and
                            // isSignaturePresentInDoc.
                            if (plural && signatureList.Where(eleList => eleList.PartiesListForSignature != null && eleList.PartiesListForSignature.Any(p => aliasName.Contains(p.GetElementText().ToLower()))).Any())
                            {
                            }
                            else if (!signatureList.Where(s => s.PartiesListForSignature != null && s.PartiesListForSignature.Any(d => ((MainElement)d).AliasedNames != null && ((MainElement)d).AliasedNames.Any(ali => ali.GetElementText().ToLower().Contains(aliasName)))).Any())
                            {
                                if (plural && refPartyAliasesList.Any(x => !x.GetElementText().ToLower().Equals(aliasName) && aliasName.Contains(x.GetElementText().ToLower())))
                                {
                                    continue;
                                }
                                else
                                {
                                    if (signatureList.FirstOrDefault() != null && signatureList.FirstOrDefault().HeadSignatureBlock != null && !aliasFlagedList.Contains(alias) && refParties.Contains(alias) && isSignaturePresentInDoc)
                                    {
                                        FlagUnRepresentedPartyWithAliasesError(signatureList, alias);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Returns a copy of the party holding only the given alias. It also removes that alias
        /// from mainPartiesAlias, so the closing alias check in ProcessUnrepresentedParty skips it.
        /// </summary>
        private static MainElement LinkPartyAndAlias(ElementList mainPartiesAlias, MainElement partyElement, MainElement alias)
        {
            MainElement newMainParty = new MainElement();
            newMainParty.CopyFrom(partyElement);
            newMainParty.AliasedNames.Clear();
            newMainParty.AliasedNames.Add(alias);
            mainPartiesAlias.Remove(alias);
            return newMainParty;
        }

        /// <summary>
        /// Adds each alias not already present; a null alias list adds nothing.
        /// </summary>
        private static void AddFlagedAliasParty(ElementList aliasFlagedList, ElementList aliasPartyName)
        {
            if (null != aliasPartyName)
            {
                foreach (MainElement eleAlias in aliasPartyName)
                {
                    if (!aliasFlagedList.Contains(eleAlias))
                    {
                        aliasFlagedList.Add(eleAlias);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the provision that receives errors when no signature block exists. That is the
        /// last provision of the instrument's last child, or, for a cover page, of the document's
        /// rightmost deepest node. Sub-documents, table cell 1, headers and footnotes are passed
        /// over.
        /// </summary>
        private Provision GetLastProvision()
        {
            SubInstrument subInstRef = (SubInstrument)m_instrument.CurrentChildListLastSibling;
            Provision provision = null;

            if (m_isCoverPage)
            {
                TreeNode subInstruments = DocumentRoot.Document.GetRightmostDeepestUntilSubInstrument();

                if (subInstruments != null)
                {
                    try
                    {
                        // When the node is not a SubInstrument the cast throws, and the node is
                        // used as the provision itself.
                        subInstRef = (SubInstrument)subInstruments;
                    }
                    catch (Exception)
                    {
                        provision = (Provision)subInstruments;
                    }
                }
            }
            if (subInstRef != null && subInstRef.ProvisionList != null && provision == null)
            {
                provision = subInstRef.ProvisionList.Select(p => p).Where((prov) => prov.ProvisionType != ProvisionType.SUB_DOCUMENT && prov.CellNumber != 1 && prov.ProvisionType != ProvisionType.HEADER && prov.IsFootNote == false).LastOrDefault();
            }
            return provision;
        }

        /// <summary>
        /// When the document has a signature reference list, a cover page instrument and cover page
        /// provisions, adds the cover page instrument's key parties to the list. Parties whose text
        /// is already in the list are skipped.
        /// </summary>
        private static void ConvertJargonDefinitionToElementForCoverpage(ElementList mainPartiesList)
        {
            if (null != Document.SignatureReferenceDocList && null != Document.CoverPageInstr && Document.CoverPageProvisions.Count > 0)
            {
                try
                {
                    ElementList referenceParties = Document.CoverPageInstr.PartyInstrumentAttributesInCurrentInstr;
                    if (null != referenceParties && referenceParties.Count > 0)
                    {
                        foreach (MainElement party in referenceParties)
                        {
                            if (!mainPartiesList.ContainsText(party))
                            {
                                mainPartiesList.Add(party);
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// signatureList is the instrument's own list object, while mainPartiesList is a new list
        /// holding the same key-party elements.
        /// </summary>
        private void ConvertJargonDefinitionKeyParties(out List<ElementList> signatureList, out ElementList mainPartiesList)
        {
            signatureList = m_instrument.SignatureBlockList;
            mainPartiesList = new ElementList();
            foreach (MainElement keyPartyJargon in m_instrument.PartyInstrumentAttributesInCurrentInstr)
            {
                mainPartiesList.Add(keyPartyJargon);
            }
        }

        /// <summary>
        /// Borrows blocks when there are key parties but no blocks. It walks from tempCurrInst
        /// itself along Next to the first instrument with IsSignatureExists, sets the thread's
        /// m_visitFlag and returns that instrument's blocks through signatureList. When none is
        /// found, signatureList is unchanged and tempCurrInst ends as null.
        /// </summary>
        private static bool IdentifySignatureInOtherInstrument(ElementList mainPartiesList, ref List<ElementList> signatureList, ref Instrument tempCurrInst)
        {
            bool isSignatureExistOtherInstrument = false;
            if (mainPartiesList.Count > 0 && signatureList.Count == 0)
            {
                while (tempCurrInst != null)
                {
                    if (tempCurrInst.IsSignatureExists == true)
                    {
                        m_visitFlag = true;
                        isSignatureExistOtherInstrument = true;
                        break;
                    }
                    tempCurrInst = (Instrument)tempCurrInst.Next;
                }
            }

            if (isSignatureExistOtherInstrument)
            {
                signatureList = tempCurrInst.SignatureBlockList;
            }
            return isSignatureExistOtherInstrument;
        }

        /// <summary>
        /// Places an UNREPRESENTED_PARTY error by the first rule that fits: on a BUILT_TERM alias,
        /// bookmarked and linked to the party; on the first block's head; on the last provision of
        /// the instrument's last child; or on the party itself.
        /// </summary>
        private void FlagErrorForUnrepresentedParty(List<ElementList> signatureList, Instrument tempCurrInst, bool isSignatureExistOtherInstrument, MainElement partyElement, Element alias)
        {
            try
            {
                if (alias != null && alias.Location.Type == LocationType.BUILT_TERM)
                {
                    alias.PartyElement = partyElement;
                    alias.InsertBookmarks();
                    alias.Location.Type = LocationType.BUILT_TERM;
                    DocumentRoot.Document.MakeError(ErrorType.UNREPRESENTED_PARTY, alias);
                }
                else if (signatureList.FirstOrDefault().HeadSignatureBlock != null)
                {
                    FlagUnRepresentedPartyWithAliasesError(signatureList, partyElement);
                }
                else if (m_instrument.CurrentChildListLastSibling != null && m_instrument.CurrentChildListLastSibling.ProvisionList != null)
                {
                    // The party is attached to this instrument's last provision. When blocks were
                    // borrowed, the error is raised on tempCurrInst's last provision instead.
                    m_instrument.CurrentChildListLastSibling.ProvisionList.LastOrDefault().PartyElement = partyElement;
                    if (!isSignatureExistOtherInstrument)
                    {
                        DocumentRoot.Document.MakeError(ErrorType.UNREPRESENTED_PARTY, m_instrument.CurrentChildListLastSibling.ProvisionList.LastOrDefault());
                    }
                    else
                    {
                        DocumentRoot.Document.MakeError(ErrorType.UNREPRESENTED_PARTY, tempCurrInst.CurrentChildListLastSibling.ProvisionList.LastOrDefault());
                    }
                }
                else
                {
                    partyElement.PartyElement = partyElement;
                    DocumentRoot.Document.MakeError(ErrorType.UNREPRESENTED_PARTY, partyElement);
                }
            }
            catch (Exception)
            {

            }


        }

        private void InsertBookmarks(MainElement partyElement)
        {
            if (partyElement.Location.Type == LocationType.DEFINITION)
            {
                (partyElement).InsertBookmarks();
            }
            else
            {
                (partyElement).InsertBookmarks();
            }
        }

        /// <summary>
        /// Links the party to its provision. A DEFINITION party is reported on the provision, and
        /// any other party on the element itself.
        /// </summary>
        private static void FlagUnIdentifiedKeyPartyError(MainElement eleParty)
        {
            try
            {
                Provision provision = eleParty.Provision;
                provision.PartyElement = eleParty;
                if (eleParty.Location.Type == LocationType.DEFINITION)
                {
                    Element definitionProv = provision;
                    DocumentRoot.Document.MakeError(ErrorType.UNIDENTIFIED_KEY_PARTY, definitionProv);
                }
                else
                {
                    DocumentRoot.Document.MakeError(ErrorType.UNIDENTIFIED_KEY_PARTY, eleParty);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Reports the party on the first block's head provision, which is bookmarked and retyped
        /// BUILT_TERM. A missing head throws and the exception is swallowed, so both callers check
        /// HeadSignatureBlock first.
        /// </summary>
        private static void FlagUnRepresentedPartyWithAliasesError(List<ElementList> signatureList, MainElement partyElement)
        {
            try
            {
                ElementList provisionList = signatureList.FirstOrDefault();
                if (null != provisionList)
                {
                    provisionList.HeadSignatureBlock.PartyElement = partyElement;
                    if (partyElement.Location.Type == LocationType.DEFINITION)
                    {
                        provisionList.HeadSignatureBlock.InsertBookmarks();
                    }
                    else
                    {
                        provisionList.HeadSignatureBlock.InsertBookmarks();
                    }

                    provisionList.HeadSignatureBlock.Location.Type = LocationType.BUILT_TERM;
                    DocumentRoot.Document.MakeError(ErrorType.UNREPRESENTED_PARTY, provisionList.HeadSignatureBlock);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Attaches aliases to a party. If no ALFormLinkJrgn follows the party in its provision, a
        /// next provision opening with ALFormLinkJrgn supplies the aliases and ends the search;
        /// otherwise the search falls through. A NamedAliasAdrJrgn must then follow the party, and
        /// every NamedAliasAdrJrgn in the whole provision is added, including ones before the
        /// party.
        /// </summary>
        private void FindAliasStringInProvision(MainElement partyElement)
        {
            try
            {
                Provision provision = partyElement.Provision;
                JargonList provsionJargons = provision.JargonList;
                if (provsionJargons.FindJargonTypeFrom(JargonTypes.ALFormLinkJrgn, partyElement.Location.End) == null)
                {
                    if (CheckAlternativeWordInNextProv(provision, partyElement))
                    {
                        return;
                    }
                }

                if (provsionJargons.FindJargonTypeFrom(JargonTypes.NamedAliasAdrJrgn, partyElement.Location.End) == null)
                {
                    return;
                }
                var jargonsOfQuotedType = new JargonList();
                provision.JargonList.FindAllJargonsOfTypeWithinLocation(provision.Location, JargonTypes.NamedAliasAdrJrgn, ref jargonsOfQuotedType);
                foreach (Jargon jargonElement in jargonsOfQuotedType)
                {
                    partyElement.AliasedNames.Add(jargonElement);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Returns true when the next provision starts with ALFormLinkJrgn, even if it yields no
        /// alias. Its jargons are read in order while they are ALFormLinkJrgn,
        /// LooseIdentifierMdfrJrgn or NamedAliasAdrJrgn. The NamedAliasAdrJrgn ones become aliases,
        /// and the first jargon of any other kind ends the run.
        /// </summary>
        private bool CheckAlternativeWordInNextProv(Provision prov, MainElement partyElement)
        {
            if (prov != null && prov.Next != null)
            {
                Provision nextProv = (Provision)prov.Next;
                if (nextProv.JargonList.FindJargonTypeAt(JargonTypes.ALFormLinkJrgn, nextProv.Location.Start) != null)
                {
                    foreach (Jargon jargon in nextProv.JargonList)
                    {
                        if (jargon.ContainsJargon(JargonTypes.ALFormLinkJrgn) || jargon.ContainsJargon(JargonTypes.LooseIdentifierMdfrJrgn)
                            || jargon.ContainsJargon(JargonTypes.NamedAliasAdrJrgn))
                        {
                            if (jargon.ContainsJargon(JargonTypes.NamedAliasAdrJrgn))
                            {
                                partyElement.AliasedNames.Add(jargon);
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
