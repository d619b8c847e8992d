/*
 * Builds the title and monetary-value parts of the dealproof document object from the analyzed
 * working document. AddDocumentTitle picks a main instrument and derives its title through a chain
 * of fallbacks: the formatted instrument, cover-page title text, the title element refined by
 * recheckForProperTitleText, the label, cover-page provisions, and finally the document name. It
 * stores one title node as both the document title and the key-terms document name, creating
 * contractKeyTerms if it is missing. AddDocumentMonetaryValuesList then writes into
 * contractKeyTerms and documentProfile, so both must already exist before it is called.
 * ElementProcessor fills bookmark-named properties on any object through reflection.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Serialization;
    using System.Xml.XPath;
    using VALTEBEX.VELROVEX.Analyzer.Common;
    using VALTEBEX.VELROVEX.Analyzer.Configuration;
    using VALTEBEX.VELROVEX.Analyzer.Document;
    using VALTEBEX.VELROVEX.Analyzer.Jargon;
    using VALTEBEX.VELROVEX.Analyzer.Shared;
    using VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof;

    public partial class DealProofWriter : IAnalysisFileWriter
    {
        private bool AddDocumentTitle(ref document documentObj)
        {
            Instrument mainDocInstrument = null;
            // Walks the top-level instruments from the first child through their Next siblings.
            // mainDocInstrument is assigned before any test, so if the loop never breaks it ends
            // as the last instrument visited, even a cover-page remnant.
            for (Instrument instrument = m_workingDocument.GetChild(0) as Instrument;
                instrument != null;
                instrument = instrument.Next as Instrument)
            {
                mainDocInstrument = instrument;

                // Cover-page remnants are passed over but have already become the current
                // candidate.
                if (instrument != null && instrument.IsCoverPageRemnant())
                {
                    continue;
                }

                // Outside Writers mode the first non-remnant instrument wins. In Writers mode an
                // untitled instrument with, say, 3 provisions is skipped, and the search stops
                // only at one with more than 5 provisions or a title.
                if (Configuration.Instance.Mode != AnalyzerMode.Writers
                    || instrument.ProvisionList.Count > 5
                    || instrument.Title != null)
                {
                    break;
                }
            }

            string docTitle = string.Empty;
            // The bookmark is never set below, so the title's bm1 is always empty.
            string bookmark = string.Empty;
            if (mainDocInstrument != null)
            {
                MainElement docTitleElement = mainDocInstrument.Title;
                if (docTitleElement != null)
                {
                    // Regular report instruments take their title from Format rather than from the
                    // title element's text.
                    if (mainDocInstrument.IsRegularReportInstrument)
                    {
                        mainDocInstrument.Format(out docTitle);
                    }
                    else if (!string.IsNullOrEmpty(mainDocInstrument.CoverPageTitleText))
                    {
                        docTitle = mainDocInstrument.CoverPageTitleText;
                    }
                    else
                    {
                        docTitleElement.GetElementText(out docTitle);
                        // The raw element text may be empty, "Introduction" or only one line of a
                        // multi-line title, so it is corrected here.
                        this.recheckForProperTitleText(ref docTitle, mainDocInstrument, docTitleElement);
                    }
                }
                else
                {
                    docTitle = string.Empty;
                    // With no title element, the label is used only if its provision carries
                    // instrument-title jargon and no whole-provision jargon starts at the
                    // provision's start.
                    if (mainDocInstrument.Label != null
                        && mainDocInstrument.Label.Provision.JargonList.ContainsAnyJargonType(JargonType.InstrumentTitleJargon)
                        && 
                            mainDocInstrument.Label.Provision.JargonList
                                .FindJargonTypeAt(JargonTypes.WholeProvision, mainDocInstrument.Label.Provision.Location.Start) == null 
                        )
                    {
                        // A justified label provision contributes its whole text; otherwise only
                        // the label's own text is used.
                        if(mainDocInstrument.Label.Provision.IsJustified)
                            docTitle = mainDocInstrument.Label.Provision.GetElementText();
                        else
                            docTitle = mainDocInstrument.Label.GetElementText();
                    }
                }     
            }
            else
            {
                docTitle = string.Empty;
            }

            // First fallback when nothing was found: search the cover-page provisions.
            if (String.IsNullOrEmpty(docTitle)&& Document.CoverPageProvisions != null 
                && Document.CoverPageProvisions.Count > 0)
            {
                this.ReCheckOneLastTimeIfCoverPagehasTitle(Document.CoverPageProvisions, ref docTitle);
            }

            // Last fallback is the document name, so the title can still be empty only if DocName
            // is null.
            if (String.IsNullOrEmpty(docTitle) && Document.DocName != null)
            {
                docTitle = Document.DocName.ToString();
            }


            title titleNode = new title();
            titleNode.Text = new string[] { docTitle };
            titleNode.bm1 = bookmark;
            titleNode.bm2 = string.Empty;

            documentObj.title = titleNode;

            // The same title node instance is shared by document.title and
            // contractKeyTerms.docName.
            documentObj.contractKeyTerms = documentObj.contractKeyTerms ?? new contractKeyTerms();
            documentObj.contractKeyTerms.docName = titleNode;

            return true;

        }



        private bool AddDocumentMonetaryValuesList( ref document document, MainElementList MonetaryValues)
        {
            // Sorting in place makes every list below follow document order.
            MonetaryValues.SortByLocation();
            List<MonetaryValue> monetaryGroups = new List<MonetaryValue>();
            // Collects every value without a currency label into one group that is appended after
            // all the labelled groups.
            MonetaryValue unlabeledGroup = new MonetaryValue();
            List<UndefinedMonetaryValuesList> unlabeledList = new List<UndefinedMonetaryValuesList>();
            List<MonetaryValuesList> keyTermList = new List<MonetaryValuesList>();
            try
            {
                if (MonetaryValues.Count > 0)
                {
                    foreach (MainElement monetary in MonetaryValues)
                    {
                        if (!string.IsNullOrEmpty(monetary.CurrencyLabel))
                        {
                            MonetaryValuesList mvl = new MonetaryValuesList();
                            // When the previous paragraph holds the currency symbol, the name
                            // joins this provision's text and the next provision's text with a
                            // space.
                            if (monetary.PrevParaHaveCurrSymbol)
                            {
                                mvl.CurrencyName = monetary.Provision.GetElementText() + " " + monetary.Provision.Next.Provision.GetElementText();
                            }
                            else
                            {
                                mvl.CurrencyName = monetary.GetElementText();
                            }
                            mvl.bm1 = monetary.Bookmark;
                            mvl.page = monetary.Page.ToString();
                            title titleNode = new title();
                            titleNode.Text = new string[] { monetary.CurrencyLabel };
                            mvl.title = titleNode;
                            mvl.ParaNum = monetary.Location.Start.OffsetParagraph.ToString();
                            // A not-found index of -1 is written out as "0".
                            int offset = this.FindHighlightingTextInstanceIndex(monetary, false);
                            mvl.TextInstanceCount = offset > -1 ? offset.ToString() : "0";

                            // Finds the group whose entries share this currency label. The group
                            // is removed and re-added at the end, so groups are ordered by their
                            // latest occurrence: labels A, B, A give [B, A].
                            MonetaryValue monetaryGroup = monetaryGroups.Find(group => group.MonetaryValuesList.Any(
                                item => item.title.Text[0].ToString() == titleNode.Text[0].ToString()));
                            List<MonetaryValuesList> mvlList = new List<MonetaryValuesList>();
                            if (monetaryGroup != null)
                            {
                                mvlList = monetaryGroup.MonetaryValuesList.ToList();
                                monetaryGroups.Remove(monetaryGroup);
                            }
                            else
                            {
                                monetaryGroup = new MonetaryValue();
                            }
                            mvlList.Add(mvl);
                            monetaryGroup.MonetaryValuesList = mvlList.ToArray();

                            // Values in definitions, key-term or definition sections are also
                            // listed under key terms; the same list object appears in both places.
                            if (monetary.Provision.SubInstrumentType == SubInstrumentType.Definitions
                                || monetary.Provision.SubInstrumentType == SubInstrumentType.KeyTerms
                                || monetary.Provision.IsInDefinitionSection)
                            {
                                keyTermList.Add(mvl);
                            }
                            monetaryGroup.refDocName = this.m_originalDocName;
                            monetaryGroups.Add(monetaryGroup);
                        }
                        else
                        {
                            UndefinedMonetaryValuesList umvl = new UndefinedMonetaryValuesList();
                            if (monetary.PrevParaHaveCurrSymbol)
                            {
                                umvl.UndefinedCurrencyName = monetary.Provision.GetElementText() + " " + monetary.Provision.Next.Provision.GetElementText();
                            }
                            else
                            {
                                umvl.UndefinedCurrencyName = monetary.GetElementText();
                            }
                            umvl.bm1 = monetary.Bookmark;
                            umvl.page = monetary.Page.ToString();
                            title unlabeledTitle = new title();
                            unlabeledTitle.Text = new string[] { "Unlabeled Currencies" };
                            umvl.title = unlabeledTitle;
                            umvl.ParaNum = monetary.Location.Start.OffsetParagraph.ToString();
                            int offset = this.FindHighlightingTextInstanceIndex(monetary, false);
                            umvl.TextInstanceCount = offset > -1 ? offset.ToString() : "0";
                            unlabeledGroup.refDocName = this.m_originalDocName;
                            unlabeledList.Add(umvl);
                        }
                    }

                    // The unlabeled group is added only when it has entries.
                    unlabeledGroup.UndefinedMonetaryValuesList = unlabeledList.ToArray();
                    if (unlabeledList.Count > 0)
                    {
                        monetaryGroups.Add(unlabeledGroup);
                    }
                    // Runs only when there was at least one value, and replaces any earlier
                    // contractMonetoryValues, with an empty array if no value was a key term.
                    document.contractKeyTerms.contractMonetoryValues = new MonetaryValue() { MonetaryValuesList = keyTermList.ToArray() };
                }
            }
            catch
            {
                // An exception ends processing silently; groups collected up to that point are
                // still written below.
                ;
            }
            // Outside the try, so documentProfile must be non-null; with no input values this
            // writes an empty array.
            document.documentProfile.MonataryValueList = monetaryGroups.ToArray();
            return true;
        }

        //if the documents has cover page, then Provision: the title comes from the cover page
        private void ReCheckOneLastTimeIfCoverPagehasTitle(ProvisionList coverProvList, ref string titleText)
        {
            try
            {
                // Only justified provisions on the first page that contain capitalized terms are
                // considered.
                foreach (Provision prov in coverProvList)
                {
                    if (prov.CapitalizedTerms.Count > 0 && prov.IsJustified
                        && prov.PageFromDocStart == 1)
                    {
                        foreach (MainElement jargonElement in prov.CapitalizedTerms)
                        {
                            if (prov.JargonList.ContainsAnyJargonWithinLocation(jargonElement.Location, JargonType.InstrumentTitleJargon))
                            {
                                // Later matches overwrite earlier ones, so the last capitalized
                                // term holding instrument-title jargon becomes the title.
                                titleText = jargonElement.GetElementText();
                            }
                        }
                    }
                }
            }
            catch
            {
                // On an exception titleText keeps whatever value it last received.
                ;
            }
        }


        /// <summary>
        /// Corrects title text that AddDocumentTitle read from the title element, changing it
        /// through the ref parameter or leaving it as it was.
        /// </summary>
        private
            void recheckForProperTitleText(ref string titleText,
                                            Instrument instrument,
                                            MainElement docTitle)
        {
            try
            {
                // An empty element or the text "Introduction" is treated as not being a real
                // title.
                if(String.IsNullOrEmpty(docTitle.GetElementText()) || titleText == "Introduction")
                {
                    // Prefers the provision of the instrument-title jargon, under the same rule
                    // used for labels: no whole-provision jargon may start at its beginning.
                    if(instrument.InstrumentTitleJargon != null 
                        && instrument.InstrumentTitleJargon.Provision.JargonList.ContainsAnyJargonType(JargonType.InstrumentTitleJargon)
                        && instrument.InstrumentTitleJargon.Provision.JargonList.FindJargonTypeAt(JargonTypes.WholeProvision, instrument.InstrumentTitleJargon.Provision.Location.Start) == null
                        )
                    {
                        titleText = instrument.InstrumentTitleJargon.Provision.GetElementText();
                        return;
                    }
                    else if (instrument.Label != null
                        && instrument.Label.Provision.JargonList.ContainsAnyJargonType(JargonType.InstrumentTitleJargon)
                        && instrument.Label.Provision.JargonList
                                .FindJargonTypeAt(JargonTypes.WholeProvision, instrument.Label.Provision.Location.Start) == null
                        )
                    {
                        // Falls back to the label; if neither check passes, titleText is left
                        // unchanged.
                        titleText = instrument.Label.GetElementText();
                        return;
                    }
                }
                else if (docTitle.Provision.JargonList.FindJargonTypeAt(JargonTypes.WholeProvision, docTitle.Provision.Location.Start) != null)
                {
                    titleText = String.Empty;
                }
                else if (docTitle.Location.Equals(docTitle.Provision.Location)) //just in case of multipliple lines inside paragraph
                {
                    // Only when the title element spans its whole provision are following elements
                    // considered. The walk continues while each next element has no caps type or
                    // matches the title's caps.
                    for (StorageSourceElement nextProv = docTitle.Provision.Next;
                        nextProv != null && (nextProv.Attributes.Caps == ElementCapsType.None || docTitle.Attributes.Caps == nextProv.Attributes.Caps);
                        nextProv = nextProv.Next)
                    {
                        MainElement m_ele = nextProv as MainElement;
                        // Unless the title is centred and the line contains Num jargon, the
                        // title ends without appending that line.
                        if (docTitle.Provision.Attributes.Justification != ElementJustification.IsCenter || !m_ele.ContainsJargon(JargonTypes.Num))
                        {
                            break;
                        }
                        // A StackToP jargon ends the title even in a centred title.
                        if (m_ele.ContainsJargon(JargonTypes.StackToP))
                            break;
                        // Each accepted line is appended after a space, so a centred title
                        // followed by one numbered line of the same caps becomes "title line".
                        titleText += " " + m_ele.GetElementText();
                    }
                }
            }
            catch { ;}
        }


        /// <summary>
        /// Assigns the four bookmark strings to properties of the same names on the object's
        /// runtime type. Properties that are absent are left untouched.
        /// </summary>
        private void ElementProcessor(ref object objToFill, string bm1, string bm2, string bm1OffsetEnd, string bm1OffsetStart)
        {
            // Uses the runtime type of the object, not the declared object type, so the properties
            // of the actual generated class are found.
            PropertyInfo[] propList = objToFill.GetType().GetProperties();
            foreach (PropertyInfo pro in propList)
            {
                // Each property can match at most one name, and continue skips the remaining
                // checks once it does.
                if (StringUtil.IsSame(pro.Name, "bm1"))
                {
                    pro.SetValue(objToFill, bm1, null);
                    continue;
                }
                if (StringUtil.IsSame(pro.Name, "bm2"))
                {
                    pro.SetValue(objToFill, bm2, null);
                    continue;
                }
                if (StringUtil.IsSame(pro.Name, "bm1OffsetEnd"))
                {
                    pro.SetValue(objToFill, bm1OffsetEnd, null);
                    continue;
                }
                if (StringUtil.IsSame(pro.Name, "bm1OffsetStart"))
                {
                    pro.SetValue(objToFill, bm1OffsetStart, null);
                    continue;
                }
            }
        }
    }
}
