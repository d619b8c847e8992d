/*
 * Describes one node of a result tree. Children sit in Items, which both constructors create
 * empty, and Parent points back up. Most other members are optional strings or nullable values
 * holding bookmarks, counts and highlighting data.
 */
using System.Collections.Generic;

namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof.Domain
{
    public class DealProofDTO : BaseDealProofDTO
    {
        public DealProofDTO()
        {
            Items = new List<DealProofDTO>();
        }
        public DealProofDTO(string name) : this()
        {
            Name = name;
        }

        public string Bookmark { get; set; }
        public int? Count { get; set; }
        public bool? Ignore { get; set; }
        public bool? IgnoreItems { get; set; }
        public List<DealProofDTO> Items { get; set; }
        public DealProofDTO Parent { get; set; }
        public string OutlinePath { get; set; }
        public string RefDocName { get; set; }
        public string ReferencedSectionBookmark { get; set; }
        public bool isIncludeTemplate { get; set; }
        public string refSectionDocName { get; set; }
        public string ParaNum { get; set; }
        public string TextInstanceIndex { get; set; }
        public string TextToHighlight { get; set; }
        public string isFlagBySectionNode { get; set; }
        public string IsNonPlainTextCrossReference { get; set; }
        public string TextInstanceIndexWithSecRefText { get; set; }
        public string CrossRefPrecedingText { get; set; }
        public bool SuppressHighlightMessage { get; set; }
        public string ConformingPhraseBookmarks { get; set; }
        /// <summary>
        /// Takes the first child whose Name matches and removes each of its items that has children
        /// of its own, keeping the matched child itself; nothing changes when no child matches.
        /// Example: child A with items X (no children) and Y (two children) keeps only X.
        /// </summary>
        public static void RemoveItem(ref DealProofDTO dto, string Name)
        {
            var toRemove = dto.Items.FindAll(x => x.Name == Name);
            if (toRemove != null && toRemove.Count > 0)
            {
                toRemove[0].Items.RemoveAll(x => x.Items.Count > 0);
            }
        }
    }
}
