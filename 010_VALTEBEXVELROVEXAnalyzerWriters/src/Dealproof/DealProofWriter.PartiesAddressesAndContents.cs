/*
 * Builds the party, address, document date and table-of-contents sections of the DealProof XML
 * object model from the analyzed document's element lists. Party elements become party nodes,
 * which are merged by case-insensitive name matching, sorted and stored on the document profile.
 * AddAddressList reads that stored party list back, so it must run after AddDocumentPartyList; it
 * fills one address node per alias or unrepresented entry through GetPartyAddress. The date and
 * TOC methods stand apart: one writes only the head of the sorted date list, the other turns
 * headings from the data access layer into TOC items. Every Add method returns true whatever it
 * finds.
 */
using System;
using System.Collections.Generic;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using System.Linq;
using VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof;
using VALTEBEX.VELROVEX.Analyzer.Document;
using Document = VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;

namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof
{
    public partial class DealProofWriter : IAnalysisFileWriter
    {
        /// <summary>
        /// Merges party elements into party nodes and writes them to documentProfile.partyList.
        /// When the list is empty, partyList is left untouched.
        /// </summary>
        private bool AddDocumentPartyList(ref Xsd.DealProof.documentProfile documentProfile, Document.MainElementList partyList)
        {
            // Sort party elements by page # then char offset
            partyList.SortByLocation();

            // Nothing is written for an empty list, so an earlier partyList on the profile
            // survives.
            if (partyList.Count > 0)
            {
                Xsd.DealProof.partyList partyListObject = new Xsd.DealProof.partyList();
                List<Xsd.DealProof.party> partyNodeList = new List<Xsd.DealProof.party>();
                foreach (Document.MainElement el in partyList)
                {
                    // An element with no aliased names becomes an unrepresented party: its text
                    // sits inside a one-entry unrepresentedPartyAliasedList and p.partyName stays
                    // null. This keeps it out of the alias matching below and out of the name
                    // sort.
                    if(el.AliasedNames.Count == 0)
                    {
                        Xsd.DealProof.party p = new Xsd.DealProof.party();
                        Xsd.DealProof.UnrepresentedPartyAliasedList uPal = new Xsd.DealProof.UnrepresentedPartyAliasedList();
                        List<Xsd.DealProof.UnrepresentedPartyAliasedList> upAList = new List<Xsd.DealProof.UnrepresentedPartyAliasedList>();
                        uPal.partyName = el.GetElementText();
                        uPal.bm1 = el.Bookmark;
                        uPal.ParaNum = el.Location.Start.OffsetParagraph.ToString();
                        // The text instance index is written as a string, like the paragraph
                        // number above.
                        uPal.TextInstanceCount = FindHighlightingTextInstanceIndex(el, false).ToString();
                        upAList.Add(uPal);

                        p.unrepresentedPartyAliasedList = upAList.ToArray();
                        partyNodeList.Add(p);

                        // Elements from an included template take that template's name as
                        // refDocName, or an empty string when no detail has that id. All other
                        // elements use the document's own name.
                        if (el != null
                                && el.Provision != null && el.Provision.isIncludeTemplateProvision)
                        {
                            var taggedDocument = IncludedTemplateDetailList.Where(a => a.IncludedTemplateId == el.Provision.IncludedTemplateId).FirstOrDefault();
                            uPal.refDocName = taggedDocument != null ? taggedDocument.IncludedTemplateName : string.Empty;
                            p.refDocName = taggedDocument != null ? taggedDocument.IncludedTemplateName : string.Empty;
                        }
                        else
                        {
                            uPal.refDocName = m_originalDocName;
                            p.refDocName = m_originalDocName;
                        }
                    }

                    // Each alias of the element is merged into an existing named party or becomes
                    // a new one. partyNodeList is therefore searched and changed while the outer
                    // list is walked, so later elements see parties made by earlier ones.
                    foreach (Document.MainElement aliased in el.AliasedNames)
                    {
                        // Matching is case-insensitive and by substring, so an alias text
                        // contained in a longer party name finds that party; a party whose name
                        // matches exactly is preferred, otherwise the first such party is taken.
                        var party = partyNodeList.Select(x => x).Where(x => x.partyName != null && x.partyName.ToLower().Contains((aliased.GetElementText().ToLower())))
                            .OrderBy(x => x.partyName.ToLower() == aliased.GetElementText().ToLower() || (x.partyName.Length > 0 && x.partyName.ToLower().Remove(x.partyName.Length - 1) == aliased.GetElementText().ToLower()) ? 0 : 1).FirstOrDefault();
                        // A substring hit alone is not a match. The names must be equal ignoring
                        // case, or equal once the party name's last character is dropped. For
                        // example, party "Acme Corp." and alias text "acme corp" match, because
                        // "acme corp." minus its final "." equals "acme corp".
                        bool matchFound = false;
                        if (party != null)
                        {
                            string tempPartyName = party.partyName.ToLower();
                            string tempElementName = (aliased.GetElementText()).ToLower();
                            if (tempPartyName.Equals(tempElementName))
                            {
                                matchFound = true;
                            }
                            else if (tempPartyName.Remove(tempPartyName.Length - 1).Equals(tempElementName))
                                matchFound = true;
                        }



                        // On a match the party is removed and added back at the end of
                        // partyNodeList after its alias array is rebuilt. Position in that list
                        // does not matter, since the list is sorted by name afterwards.
                        if (matchFound)
                        {
                            partyNodeList.Remove(party);
                            Xsd.DealProof.partyAliasedList pal = new Xsd.DealProof.partyAliasedList();
                            List<Xsd.DealProof.partyAliasedList> aliasedList = party.partyAliasedList.ToList();
                            // For a party flagged as an error, pal is filled from the alias
                            // element with "[Untitled]", but it is only added to aliasedList in
                            // the branch below. In that branch, element text already contained,
                            // ignoring case, in an existing AliasedName is not added a second
                            // time.
                            if(el.IsPartyError)
                            {
                                pal.AliasedName = "[Untitled]";
                                pal.bm1 = aliased.Bookmark;
                                pal.ParaNum = aliased.Location.Start.OffsetParagraph.ToString();
                                pal.TextInstanceCount = FindHighlightingTextInstanceIndex(aliased, false).ToString();
                            }
                            else if (!aliasedList.Any(x => x.AliasedName.ToLower().Contains(el.GetElementText().ToLower())))
                            {
                                pal.AliasedName = el.GetElementText();
                                pal.bm1 = el.Bookmark;
                                pal.ParaNum = el.Location.Start.OffsetParagraph.ToString();
                                pal.TextInstanceCount = FindHighlightingTextInstanceIndex(el, false).ToString();
                                aliasedList.Add(pal);
                            }

                            // The array is rebuilt from the list because it may have gained an
                            // entry. It is assigned back even when nothing was added.
                            party.partyAliasedList = aliasedList.ToArray();
                            partyNodeList.Add(party);
                        }
                        else
                        {
                            // No matching party, so a new one is made. The aliased element's text
                            // becomes partyName and the owning element's text becomes the
                            // AliasedName of its single alias entry.
                            Xsd.DealProof.party p = new Xsd.DealProof.party();
                            Xsd.DealProof.partyAliasedList pal = new Xsd.DealProof.partyAliasedList();
                            List<Xsd.DealProof.partyAliasedList> alaisedList = new List<Xsd.DealProof.partyAliasedList>();

                            // An error-flagged element gives the alias entry the name "[Untitled]"
                            // and takes the bookmark and location from the aliased element, not
                            // from the owning element.
                            bool unspecifiedUnrepAlias = el.IsPartyError;

                            p.partyName = aliased.GetElementText();
                            p.bm1 = aliased.Bookmark;
                            // No Alias in the document so updating alias as party
                            if (unspecifiedUnrepAlias)
                            {
                                pal.AliasedName = "[Untitled]";
                                pal.bm1 = aliased.Bookmark;
                                pal.ParaNum = aliased.Location.Start.OffsetParagraph.ToString();
                                pal.TextInstanceCount = FindHighlightingTextInstanceIndex(aliased, false).ToString();
                            }
                            else
                            { 
                                 pal.AliasedName = el.GetElementText();
                                 pal.bm1 = el.Bookmark;
                                 pal.ParaNum = el.Location.Start.OffsetParagraph.ToString();
                                 pal.TextInstanceCount = FindHighlightingTextInstanceIndex(el, false).ToString();
                            }

                            // The refDocName rule is the same as for unrepresented parties: an
                            // included template's name, or empty if the id has no detail, or else
                            // the document's own name.
                            if (el != null
                                && el.Provision != null &&  el.Provision.isIncludeTemplateProvision)
                            {
                                var taggedDocument = IncludedTemplateDetailList.Where(a => a.IncludedTemplateId == el.Provision.IncludedTemplateId).FirstOrDefault();
                                pal.refDocName = taggedDocument != null ? taggedDocument.IncludedTemplateName : string.Empty;
                                p.refDocName = taggedDocument != null ? taggedDocument.IncludedTemplateName : string.Empty;
                            }
                            else
                            {
                                pal.refDocName = m_originalDocName;
                                p.refDocName = m_originalDocName;
                            }

                            alaisedList.Add(pal);
                            p.partyAliasedList = alaisedList.ToArray();
                            partyNodeList.Add(p);
                        }
                    }
                }

                // Parties are ordered by a default string sort of their names. Null names are
                // skipped in the loop, so unrepresented parties are not placed here.
                List<string> partyNameList = partyNodeList.Select(x => x.partyName).ToList();
                partyNameList.Sort();
                List<Xsd.DealProof.party> sortedPartyList = new List<Xsd.DealProof.party>();
                foreach (string Party in partyNameList)
                {
                    if (Party != null)
                    {
                        // Each sorted name is mapped back to the first party carrying exactly that
                        // name, compared case-sensitively.
                        var party = partyNodeList.Select(x => x).Where(x => x.partyName != null && x.partyName.Equals(Party)).FirstOrDefault();
                        sortedPartyList.Add(party);
                    }
                }


                // Unrepresented parties have no partyName and so are dropped by the name sort;
                // all of them are appended after the sorted parties.
                if (partyNodeList.Any(x => x.unrepresentedPartyAliasedList != null && x.unrepresentedPartyAliasedList.Count() > 0))
                {
                    sortedPartyList.AddRange(partyNodeList.Where(x => x.unrepresentedPartyAliasedList != null && x.unrepresentedPartyAliasedList.Count() > 0));
                }

                // Add all party list to xml document node
                documentProfile.partyList = sortedPartyList.ToArray();
            }
            return true;
        }

        /// <summary>
        /// Builds the contract key address section, with one address node per alias entry and per
        /// unrepresented entry of the stored party list. All of them go into a single
        /// KeyaddressList.
        /// </summary>
        private bool AddAddressList(ref Xsd.DealProof.document documentNode, Document.MainElementList addressList)
        {
            Xsd.DealProof.ContractKeyAddress contractKeyAddress = new Xsd.DealProof.ContractKeyAddress();
            List<Xsd.DealProof.KeyaddressList> keyAddressList = new List<Xsd.DealProof.KeyaddressList>();
            List<Xsd.DealProof.address> partyAdddressList = new List<Xsd.DealProof.address>();
            Xsd.DealProof.KeyaddressList keyAddress = new Xsd.DealProof.KeyaddressList();

            // The party list is read from the document profile, so AddDocumentPartyList must
            // already have filled it. If it is null or empty, an empty address array is still
            // written.
            Xsd.DealProof.party[] partyList = documentNode.documentProfile.partyList;
            if (partyList != null && partyList.Count() > 0)
            {
                for (int iparty = 0; iparty < partyList.Count(); iparty++)
                {
                    if (partyList[iparty].partyAliasedList != null && partyList[iparty].partyAliasedList.Count() > 0)
                    {
                        //need to get individual aliases
                        for (int iAlias = 0; iAlias < partyList[iparty].partyAliasedList.Count(); iAlias++)
                        {
                            // The address node's partyAlias takes the party's partyName, and its
                            // partyName takes the alias entry's AliasedName, or "Unspecified" when
                            // that is null. GetPartyAddress matches on these two fields.
                            Xsd.DealProof.address partyAddress = new Xsd.DealProof.address()
                            {
                                partyAlias = partyList[iparty].partyName,
                                partyName = partyList[iparty].partyAliasedList[iAlias].AliasedName ?? "Unspecified"
                            };
                            
                            GetPartyAddress(partyAddress, addressList);
                            partyAdddressList.Add(partyAddress);
                        }
                    }
                    if (partyList[iparty].unrepresentedPartyAliasedList != null && partyList[iparty].unrepresentedPartyAliasedList.Count() > 0)
                    {
                        for (int i = 0; i < partyList[iparty].unrepresentedPartyAliasedList.Count(); i++) 
                        {
                            // Unrepresented entries have no alias, so partyAlias is set to the
                            // fixed text "Unspecified Alias" and the entry's own name becomes
                            // partyName.
                            Xsd.DealProof.address partyAddress = new Xsd.DealProof.address()
                            {
                                partyAlias = "Unspecified Alias",
                                partyName = partyList[iparty].unrepresentedPartyAliasedList[i].partyName
                            };
                           
                            GetPartyAddress(partyAddress, addressList);
                            partyAdddressList.Add(partyAddress);
                        }
                          
                    }
                }
            }
            // Only one KeyaddressList is ever built, and it holds every address node.
            keyAddress.address = partyAdddressList.ToArray();
            keyAddressList.Add(keyAddress);
            contractKeyAddress.keyAddressforReport = keyAddressList.ToArray();

            // An existing contractKeyTerms object is kept and only its contractKeyAddress is
            // replaced; a new one is made only when it is null.
            documentNode.contractKeyTerms = documentNode.contractKeyTerms == null ? new Xsd.DealProof.contractKeyTerms() : documentNode.contractKeyTerms;
            documentNode.contractKeyTerms.contractKeyAddress = contractKeyAddress;

            return true;
        }

        /// <summary>
        /// Scans every address element and copies the address and country text of each one that
        /// matches the node. Because later matches overwrite earlier ones, the last matching
        /// address in the list wins. A node with no match keeps whatever partyAddress it had.
        /// </summary>
        public void GetPartyAddress(Xsd.DealProof.address addressNode, Document.MainElementList addressList)
        {
            string aliasText = string.Empty;
            string addressText = string.Empty;
            string countryDet = string.Empty;
            string CompanyName = string.Empty;
            if (addressList.Count > 0)
            {
                // Each item is cast to Document.Address, so the list is expected to hold only
                // Address instances.
                foreach (Document.InstrumentAttribute i in addressList)
                {
                    if(i != null)
                    {
                        // Missing alias or company elements become empty strings, so the
                        // comparisons below work on text rather than null.
                        aliasText = ((Document.Address)i).CompanyAliasName != null ? ((Document.Address)i).CompanyAliasName.GetElementText() : string.Empty;
                        CompanyName = ((Document.Address)i).AddresseeCompany != null ? ((Document.Address)i).AddresseeCompany.GetElementText() : string.Empty;
                        addressText = ((Document.Address)i).AddressText;
                        countryDet = ((Document.Address)i).CountryText;
                    }
                    else
                    {
                        addressText = string.Empty;
                        aliasText = string.Empty;
                        countryDet = string.Empty;
                    }
                    // When the company name is blank or differs from the node's partyName, and the
                    // address has no alias, the company is inferred from the text. It is taken as
                    // the node's party if the address's provision, or failing that the previous
                    // provision, has a sentence containing the node's partyAlias.
                    if (string.IsNullOrWhiteSpace(CompanyName) || CompanyName != addressNode.partyName)
                    {
                        if (string.IsNullOrWhiteSpace(aliasText))
                        {
                            if (i.Provision.Sentences.Find(sen => sen.ToString().Contains(addressNode.partyAlias)) == null)
                            {
                                // Only the single previous provision is searched; when there is
                                // none, res stays null and CompanyName is unchanged.
                                var res = i.Provision.Prev != null ? i.Provision.Prev.Provision.Sentences.Find(sen => sen.ToString().Contains(addressNode.partyAlias)) : null;
                                if (res != null)
                                {
                                    CompanyName = addressNode.partyName;
                                }
                            }
                            else
                            {
                                CompanyName = addressNode.partyName;
                            }
                        }
                    }

                    // A match is any of these: alias equals partyAlias ignoring case, or company
                    // equals or contains partyName ignoring case. For example, company "Acme
                    // Holdings Ltd" contains party name "acme holdings".
                    if(aliasText.ToLower() == addressNode.partyAlias.ToLower() || CompanyName.ToLower() == addressNode.partyName.ToLower() || CompanyName.ToLower().Contains(addressNode.partyName.ToLower()))
                    {
                        addressNode.partyAddress = addressText;
                        addressNode.countryDetails = countryDet;
                    }
                    else if(aliasText.Replace(",","").ToLower() == addressNode.partyName.Replace(",", "").ToLower())
                    {
                        // As a fallback the alias is compared with partyName, with commas removed
                        // and case ignored. For example, "Acme, Inc." and "Acme Inc." both become
                        // "acme inc.".
                        addressNode.partyAddress = addressText;
                        addressNode.countryDetails = countryDet;
                    }
                }
            }
        }
        /// <summary>
        /// Writes the first date of the sorted date list to the profile as docDate. Any other dates
        /// are not written.
        /// </summary>
        private bool AddDocumentDate(ref Xsd.DealProof.documentProfile documentProfile, Document.DateList docDateList)
        {
            long absoluteCharOffsetStart = 0;
            long absoluteCharOffsetEnd = 0;

            // The sort decides which date ends up at Head and is therefore the one reported.
            docDateList.SortAlphabeticallyByLocation();

            if (docDateList.Count > 0)
            {
                Xsd.DealProof.docDate docDate = new Xsd.DealProof.docDate();

                // If Head is null, text and bookmark are empty and both offsets stay zero.
                Document.Date node = docDateList.Head;
                string bm, text;

                if (node != null)
                {
                    node.GetElementText(out text);

                    bm = node.Bookmark;
                    // The start and end points are converted to absolute character offsets in the
                    // document and written as strings below.
                    absoluteCharOffsetStart = GetAbsoluteCharOffsetToPoint(node.Location.Start);
                    absoluteCharOffsetEnd = GetAbsoluteCharOffsetToPoint(node.Location.End);
                }
                else
                {
                    text = string.Empty;
                    bm = string.Empty;
                }

                string[] textArray = { text };
                docDate.Text = textArray;
                docDate.bm1 = bm;
                // Only one bookmark exists for a date, so bm2 is always empty.
                docDate.bm2 = String.Empty;
                docDate.bm1OffsetEnd = absoluteCharOffsetEnd.ToString();
                docDate.bm1OffsetStart = absoluteCharOffsetStart.ToString();

                documentProfile.docDate = docDate;
            }

            return true;
        }

        /// <summary>
        /// Builds the table of contents from headings returned by the data access layer. Nothing is
        /// written when there are no headings.
        /// </summary>
        private bool AddDocumentTOC(ref Xsd.DealProof.document documentObj)
        {
            string[] tocItems = new string[0];
            List<Document.SourceElement> headings = new List<Document.SourceElement>();

            long absoluteCharOffsetStart = 0;
            long absoluteCharOffsetEnd = 0;

            // tocItems and headings are filled as parallel lists. The loop reads tocItems at the
            // same index as headings, so it relies on tocItems being at least as long as headings.
            m_dataAccess.GetTOCDetailedNoPage(ref tocItems, ref headings, false);

            int tocCount = headings.Count();

            if (tocCount > 0)
            {
                Xsd.DealProof.toc toc = new Xsd.DealProof.toc();
                List<Xsd.DealProof.item> tocList = new List<Xsd.DealProof.item>();

                Document.Element el = null;

                for (int i = 0; i < tocCount; i++)
                {
                    el = headings.ElementAt(i);
                    // The TOC text comes from tocItems; the heading element gives the page,
                    // bookmark and offsets.
                    string tocText = tocItems.ElementAt(i);

                    string page, bookmark;

                    // For a null heading, page and bookmark are empty, but the offsets are not
                    // reset. They keep the previous heading's values, or zero if it is the first
                    // heading.
                    if (el != null)
                    {
                        page = el.Page.ToString();
                        bookmark = el.Bookmark;

                        absoluteCharOffsetStart = GetAbsoluteCharOffsetToPoint(el.Location.Start);
                        absoluteCharOffsetEnd = GetAbsoluteCharOffsetToPoint(el.Location.End);
                    }
                    else
                    {
                        page = String.Empty;
                        bookmark = String.Empty;
                    }

                    Xsd.DealProof.item tocItem = new Xsd.DealProof.item();

                    //-- common fields/fill code
                    object dataNode = tocItem;
                    // The value from GetTOCLevel is divided as an integer by 10, which drops the
                    // remainder; for example, 25 gives level 2.
                    int level = GetTOCLevel(tocText) / 10;
                    // ElementProcessor gets the item as an object reference, with the bookmark, an
                    // empty second value, and then the end and start offsets as strings.
                    ElementProcessor(ref dataNode, bookmark, String.Empty, absoluteCharOffsetEnd.ToString(), absoluteCharOffsetStart.ToString());
                    tocItem.level = level.ToString();

                    Xsd.DealProof.title title = new Xsd.DealProof.title();
                    title.Text = new string[] { tocText };
                    tocItem.title = new Xsd.DealProof.title[] { title };
                    tocItem.page = new string[] { page };

                    // A link sub-node is added only when there is a heading element to link to.
                    if (el!= null)
                    {
                        AddLinkSubNode(ref tocItem, ref el);
                    }

                    tocList.Add(tocItem);
                }

                // Items keep the order the data access layer returned them in; no sorting is
                // applied here.
                documentObj.toc = tocList.ToArray();
            }

            return true;
        }
    }
}
