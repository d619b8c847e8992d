/*
 * Finds open issues in one provision of a document and records them as INCOMPLETION elements. Open
 * issues include runs of placeholder symbols (question marks, underscores, dollar signs, x's),
 * bracketed or miscapitalized terms and certain CC jargon. FindIncompletions is the single entry
 * point. It gathers candidates from the provision's lonely elements, jargon, bracketed,
 * angle-bracketed and CC lists, then scans sentence word codes through the AddIncompletion
 * helpers, all feeding one shared MainElementList. A candidate is kept only if it lies entirely
 * within this provision and AddIncompletion accepts it. Candidates matched by other-word or
 * bracketed jargon are then dropped, and the result is copied back into LonelyElements.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Works on a single provision given at construction; the thresholds below are read from
    /// analyzer parameters in the constructor, so they are fixed for the finder's lifetime.
    /// </summary>
    public class IncompletionsFinder
    {
        private Provision m_provision;
        public Provision Provision
        {
            get
            {
                return m_provision;
            }
        }
        /// <summary>
        /// This and the following properties forward to the provision, so the finder keeps no lists
        /// of its own and every read or change goes through the provision's members.
        /// </summary>
        public JargonList JargonList
        {
            get
            {
                return this.Provision.JargonList;
            }
        }
        public ElementList LonelyElements
        {
            get
            {
                return this.Provision.LonelyElements;
            }
        }
        public MainElementList CapitalizedTerms
        {
            get
            {
                return this.Provision.CapitalizedTerms;
            }
        }
        public ElementList BiudList
        {
            get
            {
                return this.Provision.BiudList;
            }
        }
        public MainElementList BracketedTerms
        {
            get
            {
                return this.Provision.BracketedTerms;
            }
        }
        public MainElementList AngleBracketedTerms
        {
            get
            {
                return this.Provision.AngleBracketedTerms;
            }
        }
        public CrossReferenceList SectionReferences
        {
            get
            {
                return this.Provision.SectionReferences;
            }
        }
        public SectionNumberText NodeText
        {
            get
            {
                return this.Provision.NodeText;
            }
        }
        /// <summary>
        /// Default upper bound on how many content-bearing words a provision may hold beyond a
        /// jargon term before the jargon scan stops; can be overridden by the MaxOpenIssueLength
        /// parameter.
        /// </summary>
        int m_maxOpenIssueLength = 5;
        /// <summary>
        /// Default whitespace count passed to StartsBulletProvision when screening bracketed terms;
        /// can be overridden by the MinWhiteSpaces parameter.
        /// </summary>
        int m_minWhiteSpaces = 5;

        public IncompletionsFinder(Provision provision)
        {
            m_provision = provision;
            // The parameters use the field initializers above as their defaults, so this call must
            // come after the fields are set, which field initialization guarantees.
            InitConfigurableVars();
        }

        //
        //	Check for jargons and defined terms, question marks, etc.
        public void FindIncompletions()
        {
            // Sub-document provisions are not searched at all.
            if (this.Provision.IsSubDocumentProvision)
            {
                return;
            }

            // Skip underscore-only provisions on the cover page
            if (ProvisionWithOnlyunderline(JargonConstants.UnderscoreCode, this.Provision))
            {
                // An underscore-only provision is ignored only when it is a cover page provision
                // or lies on page 2 or earlier. Elsewhere it is searched like any other provision.
                // Because All is true on an empty sequence, a provision with no sentences also
                // counts as underscore-only.
                if (Document.CoverPageProvisions.Contains(Provision) || Provision.PageFromDocStart <= 2)
                {
                    return;
                }
            }

            // mainIncompletionList collects every accepted candidate and becomes the result.
            // incompletionList only records the existing INCOMPLETION elements so they can be
            // taken out of LonelyElements.
            MainElementList mainIncompletionList = new MainElementList();
            MainElementList incompletionList = new MainElementList();
            // Encoded once here because the code for capital X is used both for the dollar-X pairs
            // and for runs of X below.
            int CapitalizedXCode = Jargons.Instance.WordEncoder.Encode("X");
            int AtSignCode = Jargons.Instance.WordEncoder.Encode("@");

            // Check for strings of question marks, underscores, etc.
            foreach (Element element in LonelyElements)
            {
                if (element.Location.Type == LocationType.INCOMPLETION)
                {
                    // Existing incompletions in a signature provision are removed from
                    // LonelyElements but not carried into the result list.
                    if (ProvisionType.SIGNATURE != this.Provision.ProvisionType)
                    {
                        mainIncompletionList.Add(element);
                    }
                    incompletionList.Add(element);
                }
            }
            LonelyElements.Remove(incompletionList);

            // jargon list
            foreach (Jargon j in JargonList)
            {
                // Only capitalized, BIUD, other-word and bracketed jargon can become an
                // incompletion here; jargon of any other type is skipped without ending the loop.
                if (new[] { JargonTypes.CapitalizedWord, JargonTypes.BiudWord,
                    JargonTypes.OtherWord, JargonTypes.BracketedWord }.Any(j.HasType))
                {
                    MainElement mainElem = new MainElement((MainElement)j);

                    // Stops the whole jargon scan at the first qualifying jargon that leaves at
                    // least m_maxOpenIssueLength other content-bearing words. For example, with a
                    // limit of 5, an 8-word provision and a 2-word jargon give 6, so the loop
                    // ends. A 6-word provision with the same jargon gives 4, so the jargon is
                    // examined.
                    if (Provision.GetContentBearingWordCount() - mainElem.GetContentBearingWordCount() >= m_maxOpenIssueLength)
                    {
                        break;
                    }

                    mainElem.Attributes.Caps = mainElem.GetCaps();
                    // A jargon is flagged when it is written in lower case yet also appears in the
                    // capitalized-terms list, or when it appears in BiudList at all.
                    if (((ElementCapsType.LowerCaps) == mainElem.Attributes.Caps &&
                        (CapitalizedTerms.ContainsElement(mainElem))) || (BiudList.ContainsElement(mainElem)))
                    {
                        mainElem.Location.Type = LocationType.INCOMPLETION;
                        // Because of short-circuit evaluation, AddIncompletion runs only after the
                        // location is confirmed to lie within this provision. The call both adds
                        // the element and reports whether it was accepted.
                        if (!Provision.IsOnlyInThisProvision(mainElem.Location) || !mainIncompletionList.AddIncompletion(mainElem))
                        {
                            mainElem = null;
                        }
                    }
                }
            }

            // add jargon from bracketed list
            foreach (Element el in BracketedTerms)
            {
                MainElement mainElem = new MainElement((MainElement)el);
                mainElem.Location.Type = LocationType.INCOMPLETION;
                // Bracketed terms are rejected if they reach outside the provision, start a bullet
                // provision, or are judged not to be an open issue. Only terms passing all three
                // checks reach AddIncompletion.
                if (!Provision.IsOnlyInThisProvision(mainElem.Location) ||
                    mainElem.StartsBulletProvision(m_minWhiteSpaces) || mainElem.IsNotOpenIssue() || !mainIncompletionList.AddIncompletion(mainElem))
                {
                    mainElem = null;
                }
            }
            // Add jargon from angle-bracketed list
            foreach (Element el in AngleBracketedTerms)
            {
                MainElement mainElem = new MainElement((MainElement)el);
                mainElem.Location.Type = LocationType.INCOMPLETION;
                // Angle-bracketed terms skip the bullet and open-issue checks; staying inside the
                // provision is enough to reach AddIncompletion.
                if (!Provision.IsOnlyInThisProvision(mainElem.Location) ||
                    !mainIncompletionList.AddIncompletion(mainElem))
                {
                    mainElem = null;
                }
            }

            // Add jargon from the CC list
            bool bEnd = false;
            foreach (MainElement el in Provision.CCList)
            {
                JargonType jargon = null;
                // Trailing periods are trimmed so an entry such as a jargon followed by a full
                // stop matches its plain form.
                string text = el.ToString().TrimEnd('.');
                // An entry that is empty after trimming sets bEnd, but jargon stays null, so
                // nothing is added for it.
                bEnd = text.Length == 0;
                if (text.Length > 0)
                {
                    // A one-character entry is never looked up as jargon; only the asterisk
                    // becomes an incompletion, and bEnd stays false, so the check below skips it.
                    if (1 == text.Length)
                    {
                        int code = Jargons.Instance.WordEncoder.Encode(text);
                        if (JargonConstants.AsteriskCode == code)
                        {
                            // unique case (the star encoding), it's not a jargon.
                            MainElement orphan = new MainElement(el);
                            orphan.Location.Type = LocationType.INCOMPLETION;
                            mainIncompletionList.AddIncompletion(orphan);
                        }

                    }
                    else
                    {
                        // For longer entries bEnd holds the lookup result, and the entry is added
                        // below only if the lookup found a CCW or CCAcronym jargon.
                        bEnd = Jargons.Instance.GetJargon(text, out jargon);
                    }
                }
                if (bEnd && jargon != null && new[] { JargonTypes.CCW,
                    JargonTypes.CCAcronym }.Any(jargon.HasType))
                {
                    MainElement mainElem = new MainElement(el);
                    mainElem.Location.Type = LocationType.INCOMPLETION;
                    mainIncompletionList.AddIncompletion(mainElem);
                }
            }

            // strings of question marks, bullet points, underscores, etc.
            AddIncompletionSequence(JargonConstants.QuestionCode, ref mainIncompletionList);
            // Each call finds runs of two or more consecutive identical codes within one sentence,
            // so a single question mark or dollar sign is not flagged.
            AddIncompletionSequence(JargonConstants.NumberSignCode, ref mainIncompletionList);
            AddIncompletionSequence(JargonConstants.AsteriskCode, ref mainIncompletionList);
            AddIncompletionSequence(AtSignCode, ref mainIncompletionList);
            AddIncompletionSequence(JargonConstants.ExclamationCode, ref mainIncompletionList);
            AddIncompletionSequence(JargonConstants.DollarCode, ref mainIncompletionList);
            // Some of these things have been seen as 2-element strings that don't get picked up by the single-code search
            AddIncompletionSequence(JargonConstants.DollarCode, CapitalizedXCode, ref mainIncompletionList);

            if (ProvisionType.SIGNATURE != Provision.ProvisionType)
            {
                // Underscore runs are left alone in signature provisions.
                AddIncompletionSequence(JargonConstants.UnderscoreCode, ref mainIncompletionList);
            }
            // Some bad scans represent underscores with 'x'.
            AddIncompletionSequenceUnlessNumer(JargonConstants.LowercaseXCode, ref mainIncompletionList);
            AddIncompletionSequenceUnlessNumer(CapitalizedXCode, ref mainIncompletionList);

            // Also flags single words made of repeated x characters, which the code-run searches
            // cannot see because they compare whole word codes.
            AddIncompletionWord('x', ref mainIncompletionList);

            // remove incompletion which are also jargon
            int k = -1;
            Jargon jarg = null;
            do
            {
                jarg = JargonList.FindAnyJargonType(
                    new[] { JargonTypes.OtherWord, JargonTypes.BracketedWord }, ref k);
                if (jarg != null)
                {
                    int index = -1;
                    // At most one incompletion is removed per jargon: the one FindLocationWithin
                    // matches against that jargon's location.
                    if (null != mainIncompletionList.FindLocationWithin(jarg.Location,
                        out index))
                    {
                        mainIncompletionList.RemoveAt(index);
                    }
                }
            } while (jarg != null);

            // The accepted incompletions are copied back into the provision's LonelyElements, from
            // which the original INCOMPLETION elements were removed earlier.
            LonelyElements.CopyFrom(mainIncompletionList);
        }

        /// <summary>
        /// Reads the finder's own Provision, not the provision argument, and returns true only if
        /// every original word code of every sentence equals the underscore code.
        /// </summary>
        private bool ProvisionWithOnlyunderline(int underscoreCode, Provision provision)
        {
            return Provision.Sentences.All(sent => sent.OriginalWordCodes.All(code => code == underscoreCode));
        }

        /// <summary>
        /// Scans each sentence for runs of two or more words whose original code equals code and
        /// adds each run as one incompletion. The run start is recorded as the index before its
        /// first word, matching the (j - 1, j) form used for a single word. For codes [a, ?, ?, ?,
        /// b], j = 1 starts the run with iJ = 0. j is advanced past index 2, index 3 continues the
        /// run, and index 4 ends it with jEnd = 3, giving a location covering words 1 to 3.
        /// </summary>
        private void AddIncompletionSequence(int code, ref MainElementList list)
        {
            MainElement element = null;
            bool bStart = false;
            for (int i = 0; i < Provision.Sentences.Count; i++)
            {
                Sentence sentence = Provision.Sentences[i];
                int iStart = 0;
                int iJ = 0;
                int jEnd = 0;
                // The loop runs one step past the last word so that a run reaching the end of the
                // sentence is closed at j equal to the word count; runs therefore never span
                // sentences.
                for (int j = 0; j <= sentence.GetWordCount(); j++)
                {
                    if (!bStart && j < sentence.GetWordCount() - 1)
                    {
                        if ((code == (int)sentence.OriginalWordCodes[j]) &&
                            (code == (int)sentence.OriginalWordCodes[j + 1]))
                        {
                            bStart = true;
                            iStart = i;
                            iJ = j - 1;
                            // The second word of the starting pair is already known to match, so
                            // it is skipped.
                            j++;
                        }
                    }
                    else if (bStart)
                    {
                        if (j == sentence.GetWordCount() ||
                            code != (int)sentence.OriginalWordCodes[j])
                        {
                            bStart = false;
                            jEnd = j - 1;
                            Location loc = new Location(LocationType.INCOMPLETION);
                            Provision.InitLocation(ref loc, iStart, iJ, iStart, jEnd);
                            // assume not inside an underlined range if in AE
                            if (!Configuration.Configuration.Instance.IsAEContractExpressDocument
                                || !(Provision.ceVariableList.Any(variable => loc.ContainedIn(variable.Location))))
                            {
                                element = new MainElement();
                                element.Provision = Provision;
                                element.Location = loc;
                                element.SetAttribute(DocumentRoot.Document);
                                if (!Provision.IsOnlyInThisProvision(element.Location)
                                    || !list.AddIncompletion(element))
                                {
                                    element = null;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds each adjacent pair of code followed by nextCode and adds it as a two-word
        /// incompletion. j is then advanced past the second word so overlapping pairs are not
        /// reported twice.
        /// </summary>
        private void AddIncompletionSequence(int code, int nextCode, ref MainElementList list)
        {
            MainElement element = null;
            for (int i = 0; i < Provision.Sentences.Count; i++)
            {
                Sentence sentence = Provision.Sentences[i];
                for (int j = 0; j < sentence.GetWordCount() - 1; j++)
                {
                    if (code == (int)sentence.OriginalWordCodes[j])
                    {
                        if (nextCode == (int)sentence.OriginalWordCodes[j + 1])
                        {
                            Location location = new Location(
                                LocationType.INCOMPLETION);
                            Provision.InitLocation(ref location,
                                i, j - 1, i, j + 1);
                            element = new MainElement();
                            element.Provision = Provision;
                            element.Location = location;
                            element.SetAttribute(DocumentRoot.Document);
                            if (!Provision.IsOnlyInThisProvision(element.Location)
                                || !list.AddIncompletion(element))
                            {
                                element = null;
                            }
                            j++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like the single-code run search, but refuses to start a run whose first pair of
        /// words overlaps section-number text or a section reference, or reaches outside the
        /// provision. It also ends a run early at the first word that does. These checks run only
        /// when NodeText is present; without it, runs are taken as in the plain search.
        /// </summary>
        private void AddIncompletionSequenceUnlessNumer(int code,
            ref MainElementList list)
        {
            MainElement element = null;
            bool bStart = false;
            for (int i = 0; i < Provision.Sentences.Count; i++)
            {
                Sentence sentence = Provision.Sentences[i];
                int iStart = 0;
                int iJ = 0;
                int j2 = 0;
                for (int j = 0; j <= sentence.GetWordCount(); j++)
                {
                    if (!bStart && j < sentence.GetWordCount() - 1)
                    {
                        if ((code == (int)sentence.OriginalWordCodes[j]) &&
                            (code == (int)sentence.OriginalWordCodes[j + 1]))
                        {
                            bool bSect = false;
                            Location loc = new Location(LocationType.NULL);
                            // loc covers the first word of the pair and loc2 the second, so either
                            // word alone lying in a section number or reference blocks the run.
                            this.Provision.InitLocation(ref loc, i, j - 1, i, j);
                            Location loc2 = new Location(LocationType.NULL);
                            this.Provision.InitLocation(ref loc2, i, j, i, j + 1);
                            if (null != NodeText)
                            {
                                if ((loc.ContainedIn(NodeText.Location)) ||
                                    (loc2.ContainedIn(NodeText.Location)) ||
                                    (SectionReferences.ContainsLocationWithin(loc)) ||
                                    (SectionReferences.ContainsLocationWithin(loc2)) ||
                                    (!this.Provision.IsOnlyInThisProvision(loc)) ||
                                    (!this.Provision.IsOnlyInThisProvision(loc2)))
                                {
                                    bSect = true;
                                }
                            }
                            if (!bSect)
                            {
                                bStart = true;
                                iStart = i;
                                iJ = j - 1;
                                j++;
                            }
                        }
                    }
                    else if (bStart)
                    {
                        bool bOut = false;
                        // A run ends at the sentence end or at a non-matching word. A matching
                        // word can also end it if that word falls in section-number text, a
                        // section reference or outside the provision; such a word is then left out
                        // of the run.
                        if (j == sentence.GetWordCount() ||
                            code != (int)sentence.OriginalWordCodes[j])
                        {
                            bOut = true;
                        }
                        if (!bOut)
                        {
                            Location loc = new Location(LocationType.NULL);
                            this.Provision.InitLocation(ref loc, i, j - 1, i, j);
                            if (null != NodeText)
                            {
                                if ((loc.ContainedIn(NodeText.Location)) ||
                                    (SectionReferences.ContainsLocationWithin(loc)) ||
                                    (!this.Provision.IsOnlyInThisProvision(loc)))
                                {
                                    bOut = true;
                                }
                            }

                        }
                        if (bOut)
                        {
                            bStart = false;
                            // The excluded word or boundary is at j, so the run's last word is j -
                            // 1.
                            j2 = j - 1;
                            Location location = new Location(
                                LocationType.INCOMPLETION);
                            Provision.InitLocation(ref location, iStart, iJ, iStart, j2);
                            element = new MainElement();
                            element.Provision = Provision;
                            element.Location = location;
                            element.SetAttribute(DocumentRoot.Document);
                            if (!Provision.IsOnlyInThisProvision(element.Location)
                                || !list.AddIncompletion(element))
                            {
                                element = null;
                            }
                        }
                    }
                }
            }
        }

        /// Finds words that consist of a run of the given character.
        private void AddIncompletionWord(
            char match,
            ref MainElementList list)
        {
            MainElement element = null;
            for (int i = 0; i < Provision.Sentences.Count; i++)
            {
                Sentence sentence = Provision.Sentences[i];
                for (int j = 0; j < sentence.GetWordCount(); j++)
                {
                    string original = Jargons.Instance.WordEncoder.Decode((int)sentence.WordCodes[j]);
                    if (original.Length >= 2 && StringUtil.IsCharSequence(original, match))
                    {
                        Location location = new Location(LocationType.INCOMPLETION);
                        Provision.InitLocation(ref location, i, j - 1, i, j);
                        element = new MainElement();
                        element.Provision = Provision;
                        element.Location = location;
                        element.SetAttribute(DocumentRoot.Document);
                        // Words inside a section reference or section-number text are rejected
                        // before AddIncompletion is reached, so only words that pass those checks
                        // and lie within this provision are added.
                        if ((SectionReferences.ContainsLocationWithin(location)) ||
                            (null != NodeText) && location.ContainedIn(NodeText.Location) ||
                            (!Provision.IsOnlyInThisProvision(element.Location)
                             || !list.AddIncompletion(element)))
                        {
                            element = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads both thresholds from the "Incompletion Identification" parameters, passing the
        /// current field values as defaults, so an absent parameter leaves the default of 5 in
        /// place.
        /// </summary>
        private void InitConfigurableVars()
        {
            m_maxOpenIssueLength = AnalyzerParameter.GetValue(
                "Incompletion Identification:MaxOpenIssueLength",
                m_maxOpenIssueLength);
            m_minWhiteSpaces = AnalyzerParameter.GetValue(
                "Incompletion Identification:MinWhiteSpaces",
                m_minWhiteSpaces);

        }

    }
}
