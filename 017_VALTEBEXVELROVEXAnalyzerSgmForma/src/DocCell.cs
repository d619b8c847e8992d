namespace VALTEBEX.VELROVEX.Analyzer.SgmFormatter
{
    internal class DocCell
    {
        /// <summary>
        /// Forward link; null marks the end of a chain.
        /// </summary>
        internal DocCell nextDocCell;
        internal DocCell prevDocCell;
        //constructor
        public DocCell()
        {
            nextDocCell = null;
            prevDocCell = null;
        }
        //adds the specified DocCell after the current one
        public void AddAfter(ref DocCell next)
        {
            // Relinks four pointers so the inserted cell sits between this cell and its old
            // successor; any links the inserted cell had before are overwritten, not unlinked.
            DocCell docNextCell = this.nextDocCell;
            if (docNextCell != null)
            {
                docNextCell.prevDocCell = next;

            }
            next.nextDocCell = docNextCell;
            next.prevDocCell = this;
            this.nextDocCell = next;
        }

        //adds the specified DocCell before the current one
        public void AddBefore(ref DocCell prevNode)
        {
            // Mirror of AddAfter; the old predecessor, if any, is made to point at the inserted
            // cell.
            DocCell docprevCell = this.prevDocCell;
            //case when there are more than one DocCell
            if (docprevCell != null)
            {
                docprevCell.nextDocCell = prevNode;
            }
            prevNode.prevDocCell = docprevCell;
            prevNode.nextDocCell = this;
            prevDocCell = prevNode;
        }
        //gets the back by the specified position 
        public DocCell GetPrev(long nodeIndex)
        {
            // A negative count walks the other way, so GetPrev(-2) equals GetNext(2).
            if (nodeIndex < 0)
            {
                //gets the next cell if the node index is invalid
                return GetNext(-nodeIndex);
            }
            else if (nodeIndex == 0)
            {
                return this;
            }
            DocCell cell = this;
            // Stops early at the chain end and returns null when fewer than nodeIndex cells exist.
            for (long pos = 0; pos < nodeIndex && cell != null; cell = cell.prevDocCell, pos++) ;
            return cell;
        }
        //gets the next by the specified position 
        public DocCell GetNext(long nodeIndex)
        {
            if (nodeIndex < 0)
            {
                //gets the previous cell if the node index is invalid
                return GetPrev(-nodeIndex);
            }
            else if (nodeIndex == 0)
            {
                return this;
            }
            DocCell cell = this;
            // Returns null when the chain is shorter than nodeIndex steps.
            for (long pos = 0; pos < nodeIndex && cell != null; cell = cell.nextDocCell, pos++) ;
            return cell;

        }
        //clears the cell links
        public void Clear()
        {
            // Joins the neighbours to each other before dropping this cell's own links, so the
            // chain stays intact.
            if (this.nextDocCell != null)
                this.nextDocCell.prevDocCell = this.prevDocCell;
            if (this.prevDocCell != null)
                this.prevDocCell.nextDocCell = this.nextDocCell;
            this.nextDocCell = this.prevDocCell = null;
        }
    } //end of class DocCell
}
