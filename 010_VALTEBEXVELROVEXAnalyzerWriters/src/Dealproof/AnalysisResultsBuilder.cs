/*
 * Turns a deserialized DealProof result into the JSON response. The three reference lists are
 * mapped field for field. The flag tree grows from a base tree that DealproofProperties supplies,
 * key terms become a small tree with fixed labels, and the outline becomes a recursive drop-down
 * list. A missing list in the input is read as an empty array, so an absent section gives an empty
 * list rather than an error.
 */
using System.Collections.Generic;
using System.Linq;
using VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof.Domain;
using VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof;

namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof
{
    /// <summary>
    /// Turns the DealProof result (the same file object that is written as XML) into the
    /// records of the JSON output: references, templates, the flag tree, key terms and the
    /// outline for cross-reference drop-downs.
    /// </summary>
    public class AnalysisResultsBuilder
    {
        /// <summary>
        /// Never null after construction: a missing result or document is replaced by an empty
        /// document whose sections are all null.
        /// </summary>
        private readonly document m_document;

        /// <summary>
        /// Accepts null; the builder then returns empty lists and the base flag tree unchanged.
        /// </summary>
        public AnalysisResultsBuilder(file results)
        {
            m_document = results?.document ?? new document();
        }

        public AnalysisResponseContainer BuildAnalysisResults()
        {
            document d = m_document;
            // The three reference lists share one mapping. Name joins the title's text pieces, and
            // Page is null unless the page text is a whole number: "12" gives 12, "iv" gives null.
            return new AnalysisResponseContainer
            {
                DocumentReferences = (d.docRefList?.docRef ?? new docRef[0]).Select(r => new DocumentReferenceDTO
                {
                    Name = Text(r.title?.Text), Page = Page(r.page), Section = r.section, Analyzed = r.analyzed, Bookmark1 = r.bm1, Bookmark2 = r.bm2,
                    Bookmark1OffsetStart = r.bm1OffsetStart, Bookmark1OffsetEnd = r.bm1OffsetEnd, Location = r.location, RefId = r.refId
                }).ToList(),
                IncludeTemplates = (d.IncludeTemplateList?.InlcudeTemplate ?? new IncludeTemplate[0]).Select(t => new IncludeTemplatesDTO
                {
                    Name = Text(t.title?.Text), Page = Page(t.page), Section = t.section, Analyzed = t.analyzed, Bookmark1 = t.bm1, Bookmark2 = t.bm2,
                    Bookmark1OffsetStart = t.bm1OffsetStart, Bookmark1OffsetEnd = t.bm1OffsetEnd, Location = t.location, RefId = t.refId
                }).ToList(),
                AttachTemplates = (d.attachTemplateRefList?.attachTemplate ?? new attachTemplateRef[0]).Select(t => new AttachTemplatesDTO
                {
                    Name = Text(t.title?.Text), Page = Page(t.page), Section = t.section, Analyzed = t.analyzed, Bookmark1 = t.bm1, Bookmark2 = t.bm2,
                    Bookmark1OffsetStart = t.bm1OffsetStart, Bookmark1OffsetEnd = t.bm1OffsetEnd, Location = t.location, RefId = t.refId
                }).ToList(),
                Results = BuildFlagTree(d),
                ContractKeyTerms = BuildKeyTerms(d.contractKeyTerms),
                CrossReferenceDropDownList = (d.outline ?? new item[0]).Select(Outline).ToList()
            };
        }

        /// <summary>The "Flags by Type" tree: each flag item goes under its category and type.</summary>
        private static DealProofDTO BuildFlagTree(document d)
        {
            // The base tree must already hold one top-level node per category title; Add drops any
            // flag whose category has no matching node.
            DealProofDTO tree = DealproofProperties.ConstructBaseFlagTree();
            // Items and ItemsElementName are parallel arrays: entry i of ItemsElementName names
            // the element that Items[i] was read from.
            object[] categories = d.flagList?.Items ?? new object[0];
            for (int i = 0; i < categories.Length; i++)
            {
                // The enum member's name, as ToString returns it, is the category key for both the
                // item lookup and the placement in the tree.
                string category = d.flagList.ItemsElementName[i].ToString();
                // A null from GetItems counts as no items.
                foreach (item flag in DealproofProperties.GetItems(category, categories[i]) ?? new item[0])
                    Add(tree, category, flag.flagType, Flag(flag));
            }
            // A cross-reference flag is skipped when it has neither a refType nor a link marked
            // "y". With an empty refType and one link marked "y", it is filed under type "ptcr".
            foreach (secRef s in d.crossSecFlagList?.crossSecFlag ?? new secRef[0])
                // A flag without a type of its own is a plain-text cross-reference when one of its links is marked so.
                if (!string.IsNullOrEmpty(s.refType) || (s.link ?? new link[0]).Any(l => l.isPlainText == "y"))
                    Add(tree, "crossReferencedSection", string.IsNullOrEmpty(s.refType) ? "ptcr" : s.refType, new DealProofDTO(Text(s.title?.Text)) { Bookmark = s.bm1, Page = Page(s.page), Section = s.section, RefDocName = s.refDocName, ParaNum = s.ParaNum, TextInstanceIndex = s.TextInstanceCount });
            // Open issues pass a null type, so they go directly under the openIssues category
            // node, if the base tree has one.
            foreach (issue o in d.openIssueList ?? new issue[0])
                Add(tree, "openIssues", null, new DealProofDTO(Text(o.title?.Text)) { Bookmark = o.bm1, Page = Page(o.page), RefDocName = o.refDocName, ParaNum = o.ParaNum, TextInstanceIndex = o.TextInstanceCount });
            return tree;
        }

        /// <summary>
        /// Places node under its category's top-level node, matched by exact display title, and
        /// then under the type child whose title matches. If there is no category node, the node is
        /// dropped silently. A null type, an empty type title or no matching child puts the node
        /// under the category itself.
        /// </summary>
        private static void Add(DealProofDTO tree, string category, string type, DealProofDTO node)
        {
            DealProofDTO parent = tree.Items.FirstOrDefault(c => c.Name == DealproofProperties.GetTitleForIssue(category));
            if (parent == null)
                return;
            string typeTitle = type == null ? null : DealproofProperties.GetTitleForIssueType(category, type);
            DealProofDTO typeNode = string.IsNullOrEmpty(typeTitle) ? null : parent.Items.FirstOrDefault(t => t.Name == typeTitle);
            parent = typeNode ?? parent;
            parent.Items.Add(node);
            // Only the node that receives the child has its Count refreshed. When a flag goes
            // under a type node, the category's own Count stays as it was.
            parent.Count = parent.Items.Count;
        }

        /// <summary>
        /// Count comes from the joined instanceCount text: one element "4" gives 4, while elements
        /// "4" and "5" join to "4 5" and give null, as does a missing element.
        /// </summary>
        private static DealProofDTO Flag(item flag)
        {
            DealProofDTO node = new DealProofDTO(Text(flag.description))
            {
                Count = int.TryParse(Text(flag.instanceCount), out int n) ? n : (int?)null,
                RefDocName = flag.refDocName, ParaNum = flag.ParaNum, TextInstanceIndex = flag.TextInstanceCount, ConformingPhraseBookmarks = flag.ConformingPhraseBookmarks
            };
            // Instances from all flagInstanceLists are merged, in document order, into one child
            // list; OfType also skips null entries.
            foreach (flagInstanceList list in flag.flagInstanceList ?? new flagInstanceList[0])
                foreach (flagInstance fi in (list.Items ?? new object[0]).OfType<flagInstance>())
                    node.Items.Add(new DealProofDTO(Text(fi.title?.Text)) { Bookmark = fi.title?.bm1, Page = Page(fi.page), Section = fi.section, OutlinePath = fi.path });
            return node;
        }

        /// <summary>
        /// Always returns the root, empty when there are no key terms. Children follow a fixed
        /// order: document name, governing law, one node per date label with its dates beneath,
        /// then one node per monetary value, named by its currency.
        /// </summary>
        private static DealProofDTO BuildKeyTerms(contractKeyTerms keyTerms)
        {
            DealProofDTO root = new DealProofDTO("Contract Key Terms");
            if (keyTerms == null)
                return root;
            if (keyTerms.docName != null)
                root.Items.Add(new DealProofDTO("Document Name") { InstanceName = Text(keyTerms.docName.Text), Bookmark = keyTerms.docName.bm1 });
            if (keyTerms.contractGoverningLaw != null)
                root.Items.Add(new DealProofDTO("Governing Law") { InstanceName = keyTerms.contractGoverningLaw.Governinglaw, Page = Page(keyTerms.contractGoverningLaw.page), Section = keyTerms.contractGoverningLaw.section });
            foreach (KeyDatesList dates in keyTerms.contractKeyDates?.keyDatesforReport ?? new KeyDatesList[0])
            {
                DealProofDTO label = new DealProofDTO(dates.DateLabel);
                foreach (ReportDate date in dates.reportDate ?? new ReportDate[0])
                    label.Items.Add(new DealProofDTO(date.Date) { Page = Page(date.page), Section = date.section });
                root.Items.Add(label);
            }
            foreach (MonetaryValuesList value in keyTerms.contractMonetoryValues?.MonetaryValuesList ?? new MonetaryValuesList[0])
                root.Items.Add(new DealProofDTO(value.CurrencyName) { InstanceName = Text(value.title?.Text), Bookmark = value.bm1, Page = Page(value.page) });
            return root;
        }

        /// <summary>
        /// Recursive: a node's children are the items of all its itemList elements in order, so the
        /// drop-down nests as deep as the outline. Only the first title supplies the text.
        /// </summary>
        private static CrossReferenceDropDown Outline(item outlineItem)
        {
            CrossReferenceDropDown node = new CrossReferenceDropDown(Text(outlineItem.title?.FirstOrDefault()?.Text))
            {
                // Repeated page elements are joined before parsing: "3" gives 3, while "3" and "4"
                // give "3 4" and null. The source and target bookmarks are both bm1.
                Page = Page(Text(outlineItem.page)), SourceBookmark = outlineItem.bm1, TargetBookmark = outlineItem.bm1,
                Bookmark1OffsetStart = outlineItem.bm1OffsetStart, Bookmark1OffsetEnd = outlineItem.bm1OffsetEnd, NumerationLevel = outlineItem.level,
                SecRefSourceText = outlineItem.secRefSourceText, numertionOutlineText = outlineItem.numerationOutlineText
            };
            foreach (itemList children in outlineItem.itemList ?? new itemList[0])
                node.Items.AddRange((children.item ?? new item[0]).Select(Outline));
            return node;
        }

        /// <summary>
        /// Joins text runs with single spaces: null gives null, an empty array gives "", and
        /// ["Section", "2"] gives "Section 2".
        /// </summary>
        private static string Text(string[] text)
        {
            return text == null ? null : string.Join(" ", text);
        }

        /// <summary>
        /// Null, empty or non-integer text gives null instead of throwing; "7" gives 7.
        /// </summary>
        private static int? Page(string page)
        {
            return int.TryParse(page, out int n) ? n : (int?)null;
        }
    }
}
