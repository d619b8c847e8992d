using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Logger;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public partial class Provision : StorageSourceElement
    {
        /// <summary>
        /// Find definitions that point to DTs that aren't capped.  Sometimes the text that is
        /// defined isn't capped and so won't get found by the DT Linkup Engine.
        /// For instance, notwithstanding is defined as this and then later on there is this
        /// effective date next to the term.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="sourceList"></param>
        public override void MatchNonCappedDTs(ref ElementList list, SourceElementList sourceList)
        {
            // Loop through all the sources.
            foreach (SourceElement source in sourceList)
            {
                // If this is a definition source.
                if (source.Location.Type == LocationType.DEFINITION)
                {
                    // Get the caps type of the current definition.  We're only
                    // interested in definitions with no caps or initial caps.
                    ElementCapsType capsType = source.GetCaps();
                    // Fully capped definitions are skipped here because the regular DT linkup
                    // already finds them; only lower-case or initial-cap definitions need this
                    // word-code search.
                    if (capsType == ElementCapsType.NoCaps || capsType == ElementCapsType.InitialCaps)
                    {
                        // Get the definition's stemmed word codes.
                        UIntArray wordCodes;
                        source.GetStemmedWordCodes(out wordCodes);

                        // Loop through the provision's sentences.
                        for (int i = 0; i < Sentences.Count; i++)
                        {
                            // Get the provision's word codes and set some variables.
                            UIntArray provWordCodes = Sentences[i].OriginalWordCodes;
                            int startPos = 0;
                            int pos = 0;
                            // The scan repeats through the sentence until ContainsText returns -1,
                            // restarting just past each match so overlapping hits of the same
                            // definition are not reported twice.
                            while (pos != -1)
                            {
                                // Check to see if the provision's word codes
                                // contains the definition's word codes.
                                pos = provWordCodes.ContainsText(wordCodes, startPos);

                                // If the definition's word codes are contained in the
                                // provision's word codes.
                                if (pos != -1)
                                {
                                    // Set up the location of the instance of the definition in
                                    // the provision text to create a DT.
                                    Location location = new Location(LocationType.DEFINED_TERM);
                                    // Word offsets from ContainsText are shifted down by one when
                                    // building the location, so a match at position 5 of a
                                    // three-word definition spans words 4 to 7 of sentence i.
                                    m_Provision.InitLocation(ref location, i, pos - 1, i, pos - 1 + wordCodes.Count);

                                    // Must not be in the text that is being defined.
                                    bool inDefinitionText = false;
                                    // The source is cast straight to Definition, so every source
                                    // with a DEFINITION location type must be a Definition object
                                    // or this cast throws.
                                    MainElement defTerm = ((Definition)source).DefinitionText;
                                    if (defTerm != null && location.ContainedIn(defTerm.Location))
                                    {
                                        inDefinitionText = true;
                                    }

                                    // Now if the newly created DT isn't in any of the regular locations for DTs,
                                    // we'll create the DT.  We don't . . .
                                    //	- don't need to know about any section number texts.
                                    //	- allow DTs that are reported only once in this provision.
                                    //	- allow DTs when the definition says things like, "the term 'restricted stock' is . . ."
                                    if (!inDefinitionText &&
                                        IsOnlyInThisProvision(location) &&
                                        !Definitions.ContainsLocationWithin(location) &&
                                        !DefinedTerms.ContainsLocation(location) &&
                                        !list.ContainsLocationWithin(location))
                                    {
                                        // Create the DT.
                                        DefinedTerm newDefinedTerm = new DefinedTerm();
                                        newDefinedTerm.Location = location;
                                        ElementAttributes atts = new ElementAttributes();
                                        newDefinedTerm.Attributes = atts;
                                        newDefinedTerm.Provision = m_Provision;

                                        // If the DT was a part of a longer DT, don't use it.
                                        bool isPartOfLongerDt = newDefinedTerm.IsPartOfLongerDT(sourceList, provWordCodes, i);
                                        bool isAIndependentDT = newDefinedTerm.IsAIndividualIndependentDT();

                                        // A match inside a section number text is not a usable DT,
                                        // and neither is one that IsAIndividualIndependentDT
                                        // rejects; both feed this one flag.
                                        bool isNotPreAmbleOrRecital = true;
                                        // section level DTs are not declared in method  FindPreludesAndEnacting Hence added over here.
                                        SectionNumberTextList sectionList = newDefinedTerm.Provision.SectionNumbers;
                                        for (int j = 0; j < sectionList.Count; j++)
                                        {
                                            Location numLoc = sectionList[j].Location;
                                            if (newDefinedTerm.Location.ContainedIn(numLoc))
                                            {
                                                isNotPreAmbleOrRecital = false;
                                            }
                                        }

                                        isNotPreAmbleOrRecital &= isAIndependentDT;

                                        // A match lying inside any ce variable location is
                                        // dropped, so text inside those variables never becomes a
                                        // DT.
                                        bool isRevWr = m_Provision.ceVariableList.Count > 0 && m_Provision.ceVariableList.Any(x => newDefinedTerm.Location.ContainedIn(x.Location));
                                        
                                        if (!isRevWr && !isPartOfLongerDt && isNotPreAmbleOrRecital)
                                        {
                                            // Add the DT to the source's DTL and to the provision's DTL.
                                            if (newDefinedTerm.GetCaps() != ElementCapsType.NoCaps)
                                                list.Add(newDefinedTerm);

                                            // There could be DTs that already are
                                            // pointed to by the source.
                                            if (!source.Contains(newDefinedTerm))
                                            {
                                                // Only when the source does not already point to the
                                                // term is it added here and attached.
                                                DefinedTerms.AddTail(newDefinedTerm);
                                                newDefinedTerm.AttachToSource(source);
                                            }
                                        }
                                        else
                                        {
                                            newDefinedTerm = null;
                                        }
                                    }
                                }

                                // Move on to the next part of the provision's text.
                                startPos = pos + wordCodes.Count;
                            }
                        }
                    }
                }
            }

            // Extra sources collected on the instrument get the same scan, but these matches only
            // go into the caller's list and are never attached to a source or added to
            // DefinedTerms.
            foreach (Element element in Instrument.m_additionalDTSourcesForNonCapTerms) {
                element.GetStemmedWordCodes(out var wordCodes);
                for (int i = 0; i < Sentences.Count; i++) {
                    var provWordCodes = Sentences[i].OriginalWordCodes;
                    int startPos = 0;
                    int pos = 0;
                    while (pos != -1) {
                        pos = provWordCodes.ContainsText(wordCodes, startPos);

                        if (pos != -1) {
                            // Any exception while testing one match is swallowed so one bad hit
                            // does not stop the scan of the other sentences and sources.
                            try {
                                Location location = new Location(LocationType.DEFINED_TERM);
                                m_Provision.InitLocation(ref location, i, pos - 1, i, pos - 1 + wordCodes.Count);

                                if (IsOnlyInThisProvision(location) &&
                                    !Definitions.ContainsLocationWithin(location) &&
                                    !DefinedTerms.ContainsLocation(location) &&
                                    !list.ContainsLocationWithin(location)) {
                                    DefinedTerm newDefinedTerm = new DefinedTerm();
                                    newDefinedTerm.Location = location;
                                    ElementAttributes atts = new ElementAttributes();
                                    newDefinedTerm.Attributes = atts;
                                    newDefinedTerm.Provision = m_Provision;

                                    // If the DT was a part of a longer DT, don't use it.
                                    bool isPartOfLongerDt = newDefinedTerm.IsPartOfLongerDT(sourceList, provWordCodes, i);
                                    bool isAIndependentDT = newDefinedTerm.IsAIndividualIndependentDT();

                                    bool isNotPreAmbleOrRecital = true;
                                    // section level DTs are not declared in method  FindPreludesAndEnacting Hence added over here.
                                    SectionNumberTextList sectionList = newDefinedTerm.Provision.SectionNumbers;
                                    for (int j = 0; j < sectionList.Count; j++) {
                                        Location numLoc = sectionList[j].Location;
                                        if (newDefinedTerm.Location.ContainedIn(numLoc)) {
                                            isNotPreAmbleOrRecital = false;
                                        }
                                    }
                                    isNotPreAmbleOrRecital &= isAIndependentDT;

                                    if (!isPartOfLongerDt && isNotPreAmbleOrRecital) {
                                        // Add the DT to the source's DTL and to the provision's DTL.
                                        if (newDefinedTerm.GetCaps() != ElementCapsType.NoCaps &&
                                            !list.Contains(newDefinedTerm)) {
                                            list.Add(newDefinedTerm);
                                        }
                                    }
                                    else {
                                        newDefinedTerm = null;
                                    }
                                }
                            }
                            catch {

                            }
                        }

                        // Move on to the next part of the provision's text.
                        startPos = pos + wordCodes.Count;
                    }
                }
            }
        }

        /// <summary>
        /// If the instrument is being analyzed for subdocument purposes,
        /// then Process will NOT be called.
        /// </summary>
        public override void Process()
        {
            // The provision text is only fetched for logging when this stage is logged, so a
            // normal run does not pay for it.
            if(Logger.Logger.IsStageLogged(LogStage.PROCESS_PROVISIONS))
            {
                Logger.Logger.LogStage(LogStage.PROCESS_PROVISIONS, "****** process Prov: *******");
                string provText = this.GetElementText();
                Logger.Logger.LogStageFormat(LogStage.PROCESS_PROVISIONS, "{0}", provText);

            }

            AnalyzerMode mode = Configuration.Configuration.Instance.Mode;

            // Fix the elements that have both DefinedTerm and Capitalized classifications,
            // like collapsing Unter-tranche to Unter-tranche instead of Unter-tranche and
            // Tranche.
            FixCappedTerms();

            // Find the cross document references.
            CrossDocFinder crossDocFinder = new CrossDocFinder(this);
            crossDocFinder.FindCrossDocReferences();

            // Resort the list of Capitalized Terms by location.
            CapitalizedTerms.SortByLocation();

            // Find the section references.
            // Currently this will be dependent on the cross references
            // being pulled out and the capitalized terms.
            SectionReferenceFinder secRefFinder = new SectionReferenceFinder(this);
            secRefFinder.MakeSectionRefs();

            // Put the cross document refs into the list of section refs and sort it.
            SectionReferences.CopyFrom(CrossDocReferences);
            CrossDocReferences.Clear();
            SectionReferences.SortByLocation();

            // Flag differences between the number text of higher level numbers like *Sections
            // and *Articles
            if (FlagNumberTextDifferences)
            {
                FlagCardinalParenArabicErrors();
            }

            if (IsEmbedded)
            {
                FixPseudoEmbedded();
            }

            // Sub-document provisions skip quotations, citations, dates and definitions; Process
            // itself is not called when the instrument is analysed for subdocuments.
            if (!IsSubDocumentProvision)
            {
                // After we've segmented a provision's text into sentences, words, paragraphs and whatnot
                // and have confirmed the existance of number text, and found compliance phrases,
                // we look for quoted terms, named terms and cross doc references.
                // We also want to find date references so we don't have to recalc them each time we need dates.
                Citations.Clear();
                Quotations.Clear();
                TextualSectionReferences.Clear();
                QuotedTextFinder quotedElements = new QuotedTextFinder(this);
                quotedElements.FindQuotedTextElements();

                if (mode == AnalyzerMode.LIGHT)
                {
                    // Find the product names.
                    ProductNamesFinder prodFinder = new ProductNamesFinder(this);
                    prodFinder.FindProductNames();

                    // Find the date references and flags. Like 'current fiscal year'.  Surround in a try/catch.
                    try
                    {
                        DateReferencesAndFlagsFinder dateRefAndFlagFinder = new DateReferencesAndFlagsFinder(this);
                        dateRefAndFlagFinder.FindDates();
                    }
                    catch
                    {
                    }
                }

                if (mode != AnalyzerMode.LIGHT)
                {
                    // Find the dates.
                    DatesFinder datesFinder = new DatesFinder(this);
                    datesFinder.FindDates();
                }
            }

            if (mode == AnalyzerMode.LIGHT)
            {
                // If we're in comparison mode, undo the dangling errors.
                UndoDanglingError();
            }


            // Link up the text of the DTs to the defined terms.
            DefinedTermFinder definedTermFinder = new DefinedTermFinder();

            // DTL references must exist before definitions are made and before MakeDefinedTerms
            // links terms to them.
            definedTermFinder.MakeDTLReferences(this);

                                    
            // Defined terms, and later definitions, are trimmed to one sentence using the
            // double-quote state of this provision.
            DefinedTerms.LimitOneSentence(m_inDoubleQuotes);

            if (!IsSubDocumentProvision)
            {
                // Locate the definitions in the provision, make defined terms, and attach them to the source.
                // This is also when we make the definition text element.
                DefinitionFinder definitionFinder = new DefinitionFinder();
                definitionFinder.MakeDefinitions(this);
                Definitions.LimitOneSentence(m_inDoubleQuotes);
                foreach (Definition definition in Definitions)
                {
                    // Only definitions built on a capped term get their DTL split.
                    if (definition.BasedOnCappedTerm)
                    {
                        definition.SplitDTL();
                    }
                }
            }

            // The next task is to move through the provision's capitalized terms and all new words not in a
            // "definition" (we'll identify these as new terms) checking to see if the term matches what's in
            // the definition.
            definedTermFinder.MakeDefinedTerms(this);
            definedTermFinder.BreakApartDTLReferences(this);

            //Flag provisions with text like 'current fiscal year', 'next calendar year'
            if (mode == AnalyzerMode.LIGHT)
            {
                DateReferencesAndFlagsFinder finder = new DateReferencesAndFlagsFinder(this);
                finder.FindDatesLabel();
            }

            if (mode == AnalyzerMode.LIGHT)
            {
                // Find monetary values like 'fifty thousand dollars', '$50,000', etc. Surround in try/catch.
                try
                {
                    MonetaryValueFinder mVFinder = new MonetaryValueFinder(this);
                    mVFinder.IdentifyMonetaryValues();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Perform tasks that must occur after all provisions have been processed.
        /// </summary>
        public override void FurtherProcess()
        {
            // first Make the built term.
            BuiltTermsFinder builtTermsFinder = new BuiltTermsFinder(this);
            // Built terms are found first, before the governing law check and instrument
            // attributes.
            builtTermsFinder.FindBuiltTerms();

            AttributeFinder attFinder = null;
            // An embedded provision checks governing law against its parent provision, then points
            // the finder back at itself so the attributes it finds belong to this provision.
            if (!IsEmbedded)
                attFinder = new AttributeFinder(this);
            else
                attFinder = new AttributeFinder(GetParentProvision(true));

            // Is this provision a governing law provision?
            IsGoverningLawProvision = attFinder.IsGoverningLawClause();
            
            if (IsEmbedded)
                attFinder.Provision = this;
            attFinder.FindInstrumentAttributes();
        }

        /// <summary>
        /// used to add the sentences and attributes that the caller needs from deeper in the tree
        /// </summary>
        /// <param name="List">the ElementList used by the caller</param>
        /// <param name="provType">specify </param>
        /// <param name="locType"></param>
        public override void AddElementsToList(ElementList list, SourceElementType provType, LocationType locType, bool showAncestors)
        {
            // Only show elements for provisions.
            if (provType < SourceElementType.PROVISION)
                return;

            // If we're doing the include analysis we always want to show this provision
            bool isIncludeDoc = (EdgarLevel > 0 && locType == LocationType.NULL);

            // When provType is the subprovision type make sure that we get subprovision level elements which may contain
            // some elements of a higher level type. e.g. subsection should cover some section.
            if(provType != SourceElementType.SUBPROVISION)
                if (GetLevelsDown() > GetLevel(SourceElementType.SUBPROVISION) || IsContinuation)
                    if (!isIncludeDoc) return;

            // A NULL location type means the provision node itself is wanted; AddListToList then
            // returns without adding any elements.
            if (locType == LocationType.NULL)
            {
                // Add this node to the tree.
                list.Add(this);
            }

            AddListToList(list, locType);
        }

        /// <summary>
        /// Add the list of the specific locType from the Element to the provision list.
        /// </summary>
        /// <param name="aList"></param>
        /// <param name="aLocType"></param>
        public void AddListToList(ElementList aList, LocationType aLocType)
        {
            ElementList list = null;
            switch (aLocType)
            {
                case LocationType.CAPS:
                    list = CapitalizedTerms;
                    break;
                case LocationType.DEFINED_TERM:
                    list = DefinedTerms;
                    break;
                case LocationType.PROVISION_REF:
                case LocationType.ATTACHMENT_REF:
                case LocationType.CROSSDOC_REF:
                case LocationType.LAW_REF:
                    list = SectionReferences;
                    break;
                case LocationType.DEFINITION:
                    list = Definitions;
                    break;
                case LocationType.CONFORMING_PHRASE:
                case LocationType.NON_CONFORMING_PHRASE:
                    list = ConformingPhrases;
                    break;
                case LocationType.INCOMPLETION:
                    list = this.LonelyElements;
                    break;
                case LocationType.NULL:
                    return;
                case LocationType.JARGON:
                    list = this.JargonList;
                    break;
                case LocationType.PRODUCT_NAME:
                    list = this.ProductNames;
                    break;
                case LocationType.CITATION:
                    list = this.Citations;
                    break;
                case LocationType.TEXTUAL_SECTION_REF:
                    list = this.TextualSectionReferences;
                    break;
                case LocationType.BUILT_TERM:
                    list = this.BuiltTerms;
                    break;
                case LocationType.CASE_REF:
                    list = this.CaseReferences;
                    break;
                case LocationType.DATE:
                    list = this.Dates;
                    break;
                case LocationType.INSTR_ATTRIBUTE:
                    list = this.InstrumentAttributes;
                    break;
                case LocationType.CE_VARIABLE:
                    list = this.ceVariableList;
                    break;
                case LocationType.CE_INCLUDE_TEMPLATE:
                    list = this.ceIncludeTemplate;
                    break;
                case LocationType.CE_ATTACH_TEMPLATE:
                    list = this.ceAttachTemplate;
                    break;
                case LocationType.CONTENT_CONTROL:
                    list = CCList;
                    break;
                case LocationType.BOOKMARK_ERROR:
                    list = bookmarkErrorList;
                    break;
                default:
                    StringBuilder sb = new StringBuilder();
                    sb.Append("Error: TreeNode.GetDepth(): root not found amongst ancestors");
                    sb.Append(aLocType.ToString());
                    Logger.Logger.Error(sb.ToString());
                    // An unknown location type is logged and thrown instead of skipped, so every
                    // new LocationType must get a case here.
                    throw new GeneralAnalyzerException(sb.ToString());
            }

            // Add the elements to the list.
            for (int i = 0; i < list.Count; i++)
            {
                Element elem = list[i];

                // Remove duplicate DTs for close pairs of embedded provisions
                if (elem.Location.Type == LocationType.DEFINITION && this.Provision !=null && this.Provision.IsEmbedded)
                {
                    if (aList.ContainsElement(elem))
                        continue;
                }

                // Definitions that lie inside a section number text are never listed.
                if (elem.Location.Type == LocationType.DEFINITION && this.Provision != null)
                {
                    SectionNumberTextList sectionList = elem.Provision.SectionNumbers;
                    bool isInSection = false;
                    for (int j = 0; j < sectionList.Count && !isInSection; j++)
                    {
                        Location numLoc = sectionList[j].Location;                        
                        if (elem.Location.ContainedIn(numLoc))
                        {
                            isInSection = true;
                        }
                    }
                    if (isInSection)
                        continue;
                }

                // The element's own location type must match the one asked for, since some lists
                // hold several types, such as conforming and non-conforming phrases.
                if (elem != null && elem.Location.Type == aLocType)
                {
                    aList.Add(elem);
                }
            }
        }

        /// <summary>
        /// Returns the cross refs and defined terms that are
        /// external to the current instrument.
        /// </summary>
        /// <param name="elementList"></param>
        public void AddExternals(ref ElementList elementList)
        {
            // Move the instrument relevant cross refs into this list.
            CrossReferenceList xrefList = new CrossReferenceList();
            foreach (CrossReference xref in SectionReferences)
            {
                // Is this section reference in the list of new or old cross doc references.
                if (NewCrossDocReferences.ContainsElement(xref) ||
                    (OldCrossDocReferences.ContainsElement(xref) &&
                    !NewLawReferences.ContainsElement(xref) &&
                    !OldLawReferences.ContainsElement(xref)))
                {
                    // If so, set it's CD ref type accordingly.
                    if (xref.IsLawReference &&
                        xref.Location.Type == LocationType.LAW_REF)
                    {
                        xrefList.Add(xref);
                    }
                    else
                    {
                        // Set the location type for this new xref.
                        if (xref.Location.Type != LocationType.PROVISION_REF)
                        {
                            // The element's location type is changed in place, so later lookups
                            // see this reference as CROSSDOC_REF.
                            xref.Location.Type = LocationType.CROSSDOC_REF;

                            // Add it to the xref list.
                            xrefList.Add(xref);
                        }
                    }
                }
            }

            // Add the defined terms to the xref list.
            xrefList.CopyFrom(DefinedTerms);

            // check to see if the referenced figure is an attachment of this instrument.
            for (Instrument instrument = (Instrument)((Document)GetAncestor(SourceElementType.DOCUMENT)).GetChild(0);
                 instrument != null; instrument = (Instrument)instrument.Next)
            {
                // Law-based general definition references of every instrument in the document are
                // added once, skipped when already in the list.
                if (instrument.GeneralDefinitionReference != null && instrument.GeneralDefinitionReference.IsLawReference && !elementList.Contains(instrument.GeneralDefinitionReference))
                {
                    instrument.GeneralDefinitionReference.AddExternals(ref elementList);
                }
            }

            // Loop through the list of external cross refs.
            foreach (CrossReference xref in xrefList)
            {
                bool foundExternalIsAttach = false;
                string referencedDocText;
                xref.GetElementText(out referencedDocText);
                referencedDocText = referencedDocText.ToLower();
                bool hasAgreementJargon = this.JargonList.ContainsJargonTypeWithExactLocation(xref.Location, JargonTypes.INSTRUMENT_NAME);

                int stripWhiteSpacePunctuationCount = 0;
                int charPos;
                // Trailing white space and punctuation are counted from the end and cut off, so
                // "the Agreement." is compared as "the agreement".
                for (charPos = referencedDocText.Length - 1; charPos >= 0; charPos--)
                {
                    if (Char.IsWhiteSpace(referencedDocText[charPos]) ||
                     Char.IsPunctuation(referencedDocText[charPos]))
                        stripWhiteSpacePunctuationCount++;
                    else
                        break;
                }
                referencedDocText = referencedDocText.Substring(0, referencedDocText.Length - stripWhiteSpacePunctuationCount);
                Instrument inst = (Instrument)((Document)GetAncestor(SourceElementType.DOCUMENT)).GetChild(0);
                while (inst != null)
                {
                    string attachTemplateText;
                    inst.Format(out attachTemplateText);
                    attachTemplateText = attachTemplateText.ToLower();

					// Instruments whose formatted text is empty cannot be matched and are passed
					// over.
					if (string.IsNullOrEmpty(attachTemplateText))
					{
                        inst = (Instrument)inst.Next;
                        continue;
                    }
                    else if (inst.TitleContainsAewJargon)
                    {
                        if (referencedDocText.IndexOf(attachTemplateText, System.StringComparison.OrdinalIgnoreCase) == -1 &&
                            attachTemplateText.IndexOf(referencedDocText, System.StringComparison.OrdinalIgnoreCase) == -1)
                        {
                            // No match so get next instrument.
                            inst = (Instrument)inst.Next;
                            continue;
                        }
                        else
                        {
                            // Found an external edgar.
                            foundExternalIsAttach = true;

                            // done so stop looking.
                            break;
                        }
                    }
                    else if (hasAgreementJargon && inst.IsAllDefinitionInstrument && attachTemplateText.IndexOf(referencedDocText, StringComparison.OrdinalIgnoreCase) != -1) {
                        foundExternalIsAttach = true;
                        break;
                    }
                    else
                    {
                        if (string.CompareOrdinal(attachTemplateText, referencedDocText) == 0)
                        {
                            // Found an external attach.
                            foundExternalIsAttach = true;

                            // done so stop looking.
                            break;
                        }
                        // Didn't match so not an attach so continue looking.
                        inst = (Instrument)inst.Next;
                    }
                }

                // If we didn't find an external instrument and
                // this is a valid cross reference.
                if (IsValidReference(xref) && xref.IsExternalReference && !foundExternalIsAttach)
                {
                    // In ContractExpress documents, a reference covering the general definition
                    // reference is flagged as an attach template before it is added.
                    if (Configuration.Configuration.Instance.IsAEContractExpressDocument && IsReferenceAttachTemplate(xref, referencedDocText))
                        xref.IsAttachTemplate = true;
                    xref.AddExternals(ref elementList);
                }
            }
        }
        public bool IsReferenceAttachTemplate(CrossReference reference, string referencedDocText)
        {
            Instrument instrument = (Instrument)reference.Provision.GetAncestor(SourceElementType.INSTRUMENT);
            if (instrument != null && instrument.GeneralDefinitionReference != null && instrument.GeneralDefinitionReference.Location.ContainedIn(reference.Location))
            {
                string[] words = referencedDocText.Split(' ');
                Document doc = (Document)GetAncestor(SourceElementType.DOCUMENT);
                if (doc.AttachTemplateReferences.Count > 0)
                {
                    foreach (Element elem in doc.AttachTemplateReferences)
                    {
                        string attachTemplateText = elem.GetElementText();
                        // Every space-separated word of the reference text must appear in one
                        // attach template's text, in any order and case, for it to count.
                        if (words.All(a => attachTemplateText.IndexOf(a, StringComparison.OrdinalIgnoreCase) != -1))
                            return true;
                    }
                }
            }
            return false;
        }
        public bool IsValidReference(CrossReference reference)
        {
            string doc_name = Document.DocName != null ? Document.DocName.ToString() : string.Empty;
            bool retVal = true;
            // If no sentence contains the document name, the reference is valid.
            if (reference.Provision.Sentences.Count > 0 && reference.Provision.Sentences.Any(sentence => sentence.ToString().Contains(doc_name)))
            {
                int refStartCharPos = reference.Location.Start.OffsetCharacter;
                int refEndCharPos = reference.Location.End.OffsetCharacter;
                for (int i = 0; i < reference.Provision.Sentences.Count; i++)
                {
                    int posDocName = reference.Provision.Sentences[i].ToString().IndexOf(doc_name);

                    // The loop returns at the first sentence lacking the name, so later sentences
                    // are never checked.
                    if (posDocName < 0)
                        return retVal;

                    // posDocEnd is the index of the name's last character; for a name of length 8
                    // at position 10 it is 17.
                    int posDocEnd = posDocName + doc_name.Length - 1;
                    //if db reference within sentences then we can't copy it.
                    retVal = !(posDocName >= refStartCharPos && posDocEnd <= refEndCharPos);
                    if (retVal)
                        break;

                }
            }
            return retVal;
        }

        /// <summary>
        /// Adds the law references that are still relevant to the instrument to the element list provided.
        /// Old cross doc references that are law references are added to the section references as well.
        /// </summary>
        /// <param name="elementList">an already instantiated elementlist</param>
        public void AddLawRefs(ref ElementList elementList)
        {
            // Move the instrument relevant cross refs into this list.
            CrossReferenceList xrefList = new CrossReferenceList();
            foreach (CrossReference xref in SectionReferences)
            {
                // Is this section reference in the list of new or old cross doc references.
                if (NewLawReferences.ContainsElement(xref) ||
                    OldCrossDocReferences.ContainsElement(xref) || OldLawReferences.ContainsElement(xref))
                {
               
                    // The law reference location may be widened here before it is added to the
                    // list.
                    IsReferenceHasPreposition(xref);

                    xrefList.Add(xref);
                }
            }

            // Old cross doc references that are law refs are copied into SectionReferences only
            // once.
            foreach (CrossReference xr in OldCrossDocReferences)
            {
                if (xr.Location.Type == LocationType.LAW_REF && !SectionReferences.ContainsElement(xr))
                    SectionReferences.Add(xr);
            }
            // Add the defined terms to the xref list.
            xrefList.CopyFrom(DefinedTerms);
            // Defined terms are merged in and the list sorted by location, but only law references
            // reach the caller's list.
            xrefList.SortByLocation();

            foreach (CrossReference xref in xrefList)
            {
                if (xref.IsLawReference)
                    elementList.Add(xref);
            }
        }

        /// <summary>
        /// If Law reference is single word with "Act" or "Acts" then checks for additional jargons which is just after the law reference.
        /// Made Additional jargon based on the punctuation.
        /// For ex: "Law"; "Legal", "Act", ";" ".", "hereby" after the law ref will be modified as "Law, Legal, Act acts".
        /// For ex: "Law"; "Act", "," for the "Act", next word is not considered because of comma.
        /// Some period exceptions are "No." is excluded from period splits
        /// </summary>
        /// <param name="reference"></param>
        private void IsReferenceHasPreposition(CrossReference reference)
        {
            JargonList jargonlist = JargonList;
            Location location = reference.Location;

            Jargon nextLawRefJargon = null;
            Jargon preLawRefWord = null;
            //1. get last Jargon from the location in this reference
            nextLawRefJargon = jargonlist.FindJargonTypeFrom(JargonTypes.LAW_REFERENCE, location.Start);
            preLawRefWord = jargonlist.FindJargonTypeFrom(JargonTypes.SIMPLE_LAW_REFERENCE_PREWORD, location.Start);

            //2. get next Jargon just after this last Jargon
            Jargon extendLawRefOR = nextLawRefJargon != null ? jargonlist.FindJargonTypeFrom(JargonTypes.ACTOR, nextLawRefJargon.Location.End) : null;
            Jargon PuntJargon = jargonlist.FindJargonTypeFrom(JargonTypes.PUNCTUATION, location.Start);
            //if next Jargon is punctuation do not modify reference
            if (PuntJargon != null && PuntJargon.Location.ContainedIn(location))
                return;

            //3. if next Jargon is there then check for the prepositions(and, or, etc.) and include it.

            if (nextLawRefJargon != null && preLawRefWord != null && extendLawRefOR != null && //both jargons are there
                nextLawRefJargon.Location.ContainedIn(location) && //and and are in reference
                nextLawRefJargon.Location.Start.OffsetWord == preLawRefWord.Location.End.OffsetWord && // jargons are attached following sequence is important to check
                extendLawRefOR.Location.Start.OffsetWord == nextLawRefJargon.Location.End.OffsetWord) //jargons are attached
            {
                // The new location keeps the reference's start and runs numWords words on, so a
                // reference starting at word 3 with the connector jargon ending at word 7 gets an
                // end at word 7.
                int numWords = extendLawRefOR.Location.End.OffsetWord - location.Start.OffsetWord;
                // extent the location and give that reference a whole new location;
                Location IrefLocExtended = new Location(location.Type);
                InitLocation(ref IrefLocExtended, location.Start.OffsetSentence, location.Start.OffsetWord, location.Start.OffsetSentence, location.Start.OffsetWord + numWords);
                reference.SetLocation(IrefLocExtended);
            }
        }



        /// <summary>
        /// A provision can be a notice section title if when it has a
        /// Notice Section Jargon.
        /// </summary>
        /// <returns></returns>
        public bool CanBeNoticeSectionTitle()
        {
            if (!HasSubTitle)
                return false;
            
            int pos = -1;
            Jargon title_jargon = JargonList.FindJargonTypeWithinLocation(SubTitle.Location, JargonTypes.NOTICE_SECTION_TITLE, out pos);

            if (title_jargon == null)
                return false;

            // The title jargon must start with an upper-case letter; an empty jargon text would
            // throw here.
            if (!Char.IsUpper(title_jargon.GetElementText().ToCharArray()[0]))
                return false;

            return (true);
        }

        public bool GetSentenceTextLocation(int sentenceNum, out string sentenceText, ref Location sentenceLoc)
        {

            sentenceText = String.Empty;
			// Embedded provisions return false with an empty text and leave the location
			// untouched.
			if (IsEmbedded)
				return false;

			Sentence sentenceObj = Sentences[sentenceNum];
			sentenceLoc.Type = LocationType.UNKNOWN_ELEMENT;
			// The word range runs from -1 to the last word index, matching the one-less offset
			// used when locations are built.
			InitLocation(ref sentenceLoc, sentenceNum, -1, sentenceNum, sentenceObj.GetWordCount() - 1, this.Location.End.OffsetPage, this.Location.End.OffsetParagraph);
            MainElement elementObj = new MainElement();
            elementObj.Provision = this;
			elementObj.Location = sentenceLoc;
            elementObj.GetElementText(out sentenceText);
			return true;

        }


        public bool CanBeNoticeSectionTitle(ref int iWordsInTitleNoticeJargonPercent)
        {
            iWordsInTitleNoticeJargonPercent = 0;

            if (!HasSubTitle)
                return false;

            int pos = -1;
            Jargon title_jargon = JargonList.FindJargonTypeWithinLocation(SubTitle.Location, JargonTypes.NOTICE_SECTION_TITLE, out pos);

            if (title_jargon == null)
                return false;

            if (!Char.IsUpper(title_jargon.GetElementText().ToCharArray()[0]))
                return false;

            int iWordsInSectionTitle = SubTitle.GetWordCount();
            double dWordsFound = 0;
            for (int i = 0; i < iWordsInSectionTitle; ++i)
            {
                if (JargonList.FindAtWordDistance(SubTitle, i, JargonTypes.NOTICE_SECTION_TITLE) != null)
                {
                    ++dWordsFound;
                }
            }

            // The share of title words covered by notice jargon, truncated; 3 of 4 words gives 75.
            iWordsInTitleNoticeJargonPercent = (int)((dWordsFound / iWordsInSectionTitle) * 100);

            return (true);
        }
        public bool CanBeNoticeSectionStart()
        {
            Jargon noticeStart = JargonList.FindJargonType(JargonTypes.NOTICE_SECTION_START);
            if (noticeStart == null)
            {
                Jargon noticeType = JargonList.FindJargonType(JargonTypes.NOTICE_TO_TYPE);
                // Without a notice start jargon, a notice-to jargon only counts when it is the
                // first word of the provision.
                if (noticeType != null && !noticeType.IsFirstProvisionWord())
                    noticeType = null;

                if (noticeType == null)
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Determine if this provision can be a Notice section start
        /// if it doesn't have a title.  More complicated because requires checking the following provisions
        /// for a Sentance that is recognized as a notice provisions.
        /// </summary>
        /// <returns></returns>
        public bool CanBeNoticeSectionNoTitleStart()
        {
            return (CanBeNoticeSectionNoTitleStart(null));
        }
        public bool CanBeNoticeSectionNoTitleStart(ProvisionList currentProvList)
        {
            if (!IsMainNumeration)
                return false;

            if (HasSubTitle)
                return false;

            int start_word, end_word;
            if (!GetFirstSubTitleWord(out start_word, out end_word))
            {
                GetFirstSubTitleWordAfterNum(out start_word, out end_word);
            }
            // Int32.MaxValue from either lookup means no first title word was found.
            if (start_word == Int32.MaxValue || end_word == Int32.MaxValue)
                return false;

            Jargon noticeType = FindJargonForward(JargonTypes.NOTICE_TO_TYPE, start_word, end_word);
            if (noticeType == null)
                return false;

            Jargon noticeStart = JargonList.FindJargonType(JargonTypes.NOTICE_SECTION_START);
            if (noticeStart == null)
            {
                // We need to find a notice start in one of the following paras along with this provision
                // as long as the following paras are embedded provisions.
                if (currentProvList == null)
                    return false;

                if (this.IsEmbedded)
                    return false;

                int provIndex = currentProvList.IndexOf(this) + 1;
                // Only the following embedded children of this provision are searched; the first
                // one that is not its embedded child ends the search.
                while (provIndex >= 0 && provIndex <= currentProvList.UpperBound)
                {
                    Provision nextProv = currentProvList.MoveToNext(ref provIndex);
                    if (!nextProv.IsEmbedded || (this != nextProv.ParentProvision))
                    {
                        break;
                    }

                    if (nextProv.JargonList.FindJargonType(JargonTypes.NOTICE_SECTION_START) != null)
                    {
                        return (true);
                    }
                }

                return false;
            }

            return true;
        }
        /// <summary>
        /// is this provision a item clause, like Item 1a) "Risk Factors" for F*OPR filings
        /// </summary>
        /// <returns></returns>
        public bool IsItemClauseStart()
        {
            // Item clauses are main numerations of article sub-instruments whose section jargon
            // starts with "Item", ignoring case.
            return (IsMainNumeration && this.SubInstrumentType == SubInstrumentType.ARTICLES && !String.IsNullOrEmpty(SectionJargonText) && Common.StringUtil.StartsWithIgnoreCase(SectionJargonText, "Item"));
        }
        /// <summary>
        /// Checks whether provision is the item clause of the given regular report item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool IsRegularReportItem(RegularReportItem item)
        {
            int expectedItem = -1;
            //item clauses 
            if (IsItemClauseStart() && NodeText.PartCount == 1)
            {
                switch (item)
                {
                    case RegularReportItem.FINANCIAL:
                        // Form 10-Q uses Item 1 for financial statements and Item 6 for exhibits;
                        // other reports use Items 8 and 15.
                        if (IsInForm10QInstrument)
                            expectedItem = 1;
                        else
                            expectedItem = 8;
                        break;
                    case RegularReportItem.EXHIBIT:
                        if (IsInForm10QInstrument)
                            expectedItem = 6;
                        else
                            expectedItem = 15;
                        break;
                    case RegularReportItem.RISK_FACTOR:
                        if (this.NodeText.LastPart.Style == SectionNumberStyle.DigitAlpha && this.SubTitle != null
                            && this.JargonList.ContainsJargonTypeWithinLocation(this.SubTitle.Location, JargonTypes.NICE_RISK_FACTORS))
                            expectedItem = 101;
                        break;
                }
            }

            return (this.NodeText.GetPart(0).Order == expectedItem);
        }

        /// <summary>
        /// the next numeration in a instrutment changes whether it is a section next to a subsection (all siblings in the same level : sbusections)
        /// or it is a section in the next subinstrument (depends on the place where it is found.
        /// </summary>
        /// <returns></returns>
        public Provision FindNextNumeration()
        {
            Provision curr = (Provision)this.Next;

            // Continuations are skipped because they are not new numerations.
            while (curr != null && curr.IsContinuation)
            {
                curr = (Provision)curr.Next;
            }
            if (curr != null) return curr;
            StorageSourceElement parent = (StorageSourceElement)this.Parent;
            TreeNodeList sib = parent.Children;
            // With no later sibling, the search moves to the sibling after this provision's first
            // sibling in the parent's children.
            int index = sib.IndexOf(this.GetFirstSibling());
            index++;
            if (index <= sib.UpperBound)
            {
                curr = (Provision)(sib[index]);
                return curr;
            }
            // The climb stops at a parent above provision level, which means there is no next
            // numeration.
            if (parent.SourceElementType < SourceElementType.PROVISION)
                return null;
            curr = (Provision)parent.Next;

            // Otherwise it climbs the ancestors until one provision ancestor has a next sibling.
            while (parent != null && curr == null)
            {
                parent = (StorageSourceElement)parent.Parent;
                if (parent != null && parent is Provision) curr = (Provision)parent.Next;

            }
            return curr;

        }
        
        /// <summary>
        /// Get a paragraph that we think the user intended when they clicked the paragraph up/down
        /// arrows.
        /// </summary>
        /// <param name="distance"></param>
        /// <returns></returns>
        public Provision GetParagraphAtDistance(int distance)
        {
            SubInstrument parent = (SubInstrument)GetAncestor(SourceElementType.SUBINSTRUMENT);
            if (parent == null)
                return null;

            // Flatten the children of the parent subinstrument's children.
            TreeNodeList children = new TreeNodeList();
            parent.Flatten(children, false);

            // Embedded and null entries are removed backwards so the indexes still to be visited
            // do not shift.
            for (int i = children.UpperBound; i >= 0; i--)
            {
                if (children[i] == null ||
                    ((Provision)children[i]).IsEmbedded)
                    children.RemoveAt(i);
            }

            // Find this provision's index.
            Provision thisProv = this;
            // An embedded provision moves from its parent's place, since embedded ones are not in
            // the list.
            if (IsEmbedded)
                thisProv = GetParentProvision(true);
            // If the provision is not in the list, IndexOf gives -1 and the distance is measured
            // from there.
            int index = children.IndexOf(thisProv);

            // Find the paragraph at the distance.
            Provision atDistance = null;
            index += distance;
            // A distance that runs past either end gives null.
            if (index >= 0 && index <= children.UpperBound)
            {
                atDistance = (Provision)children[index];
            }

            children.Clear();
            return atDistance;
        }

        public void GetEntireProvisionText(out string text)
        {
            // Get this provision's text.
            text = this.GetElementText();
            StringBuilder sb = new StringBuilder();
            sb.Append(text);

            // Add the text of the next paragraphs that aren't delimiter sequences.
            Provision nextProv = (Provision)GetNextContinuation();
            string nextProvText;
            string multiLineSep = m_multiLineSeparator;
            // Two spaces separate paragraphs when no multi-line separator is set.
            if (String.IsNullOrEmpty(multiLineSep))
                multiLineSep = "  ";
            while (nextProv != null)
            {
                // Delimiter sequences and legends are left out of the text but still walked
                // through to reach later continuations.
                if (!nextProv.IsDelimiterSequence() && !nextProv.IsLegend)
                {
                    nextProvText = nextProv.GetElementText();
                    sb.Append(multiLineSep);
                    sb.Append(nextProvText);
                }
                nextProv = (Provision)nextProv.GetNextContinuation();
            }

            text = sb.ToString();
        }

        public override string ToString()
        {
            return base.ToString();
        }
        /// <summary>
        /// This method checks provision type is definition or not
        /// </summary>
        /// <returns>true if the provision is a definition text provision</returns>
        public bool IsDefinitionTextProvision()
        {
            if (!IsInDefinitionSection)
                return false;

            if (ParentProvision != null)
                return false;

            foreach (MainElement element in QuotedTerms)
            {
                // A quoted or capped term that is the whole provision, or a leading term followed
                // by punctuation, means this is not a definition text provision.
                if (element.IsElementCompleteProvision())
                    return false;

                if (element.IsFirstProvisionWord())
                {
                    string trueQuote = element.GetWordAt(1, LocPointType.locPointEnd);
                    if (trueQuote.Length > 0 && Char.IsPunctuation(trueQuote[0]))
                    {
                        return false;
                    }
                }
            }
            foreach (MainElement element in CapitalizedTerms)
            {
                if (element.IsElementCompleteProvision())
                    return false;

                if (element.IsFirstProvisionWord())
                {
                    string capWord = element.GetWordAt(1, LocPointType.locPointEnd);
                    if (capWord.Length > 0 && Char.IsPunctuation(capWord[0]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
