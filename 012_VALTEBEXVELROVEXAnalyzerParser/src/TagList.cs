using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
    /// <summary>
    /// List of Tags, which make up the CaseWorks file.
    /// </summary>
    public class TagList : LazyLoadList<Tag>
    {
        /// <summary>
        /// Accessor that takes a tag object and adds it to the list of tags.
        /// </summary>
        /// <param name="aTag">the tag to be added to the list of tags.</param>
        public void AddTag(Tag aTag)
        {
            // Tags are stored by reference, so a later change to aTag also changes the entry in
            // the list.
            this.Add(aTag);
        }

        /// <summary>
        /// Accessor accepts an Tag, copies to a new tag
        /// object and calls AddTag(Tag)
        /// </summary>
        /// <param name="aOldTag">the tag to be copied and added to the list of tags.</param>
        public void CopyAndAddTag(Tag aOldTag)
        {
            // A copy is needed because the state machine reuses one Tag object for every unit;
            // adding it directly would make every entry the same object.
            Tag newTag = new Tag(aOldTag);
            this.AddTag(newTag);
        }
    }
}
