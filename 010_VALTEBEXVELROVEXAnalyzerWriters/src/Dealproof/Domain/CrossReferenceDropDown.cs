/*
 * Describes one entry of a nested cross-reference list, with source and target bookmarks, offsets
 * and numbering text; both constructors create Items empty.
 */
using System.Collections.Generic;

namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof.Domain
{
    public class CrossReferenceDropDown : BaseDealProofDTO
    {
        public CrossReferenceDropDown()
        {
            Items = new List<CrossReferenceDropDown>();
        }
        public CrossReferenceDropDown(string name) : this()
        {
            Name = name;
        }

        /// <summary>
        /// Hides the inherited Name, so the constructor sets this property, while code reading Name
        /// through a BaseDealProofDTO reference sees the base one.
        /// </summary>
        public new string Name { get; set; }
        public string SourceBookmark { get; set; }
        public string Bookmark1OffsetEnd { get; set; }
        public string Bookmark1OffsetStart { get; set; }
        public string TargetBookmark { get; set; }
        public string NumerationLevel { get; set; }
        public string SecRefSourceText { get; set; }
        public List<CrossReferenceDropDown> Items { get; set; }

        public string numertionOutlineText { get; set; }
    }
}
