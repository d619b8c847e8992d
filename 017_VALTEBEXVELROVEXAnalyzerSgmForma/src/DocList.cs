namespace VALTEBEX.VELROVEX.Analyzer.SgmFormatter
{
    /// <summary>
    /// Doubly linked list of DocCells tracked by first and last cell; Length is a ushort, so more
    /// than 65535 cells wrap it round.
    /// </summary>
    internal class DocList : DocCell
    {
        public ushort Length { get; set; }
        DocCell firstDocCell;
        DocCell lastDocCell;
        //constructor
        public DocList()
        {
            this.firstDocCell = this.lastDocCell = null;
            this.Length = 0;
        }
        //adds the specified DocCell after the current one in the DocList
        public ushort AddAfter(ref DocCell cellNode, ref DocCell nextDocCell)
        {
            // An empty list takes the new cell as both first and last, whatever cellNode is.
            if (this.Length > 0)
            {
                if (cellNode != null)
                {
                    // Only the last pointer can change here; a cell inserted after the tail
                    // becomes the new tail.
                    cellNode.AddAfter(ref nextDocCell);
                    if (cellNode == this.lastDocCell)
                        this.lastDocCell = nextDocCell;
                }
                else
                {
                    // With no anchor cell the insertion falls to AddBefore, which in turn appends
                    // at the tail.
                    return this.AddBefore(ref cellNode, ref nextDocCell);
                }
            }
            else
            {
                // Unlinks the cell from any chain it was in, so it starts as a lone cell.
                nextDocCell.Clear();
                this.lastDocCell = this.firstDocCell = nextDocCell;
            }
            return ++this.Length;
        }

        //adds the specified DocCell before the current one
        public ushort AddBefore(ref DocCell cellNode, ref DocCell prevNode)
        {

            if (this.Length > 0)
            {
                if (cellNode != null)
                {
                    cellNode.AddBefore(ref prevNode);

                    // Inserting before the head makes the new cell the head.
                    if (cellNode == this.firstDocCell)
                        this.firstDocCell = prevNode;
                }
                else
                {
                    // A null anchor means append at the end.
                    return this.AddAfter(ref this.lastDocCell, ref prevNode);
                }
            }
            else
            {
                prevNode.Clear();
                this.lastDocCell = this.firstDocCell = prevNode;
            }
            return ++this.Length;
        }

        //detaches the specified node
        public ushort Detach(ref DocCell cellNode)
        {
            // An empty list returns 0 without touching cellNode, even if it is linked elsewhere.
            if (this.Length == 0)
            {
                return 0;
            }
            if (cellNode != null)
            {
                if (cellNode == this.firstDocCell)
                {
                    // Head and tail pointers move before the cell is unlinked, since GetNext and
                    // GetPrev need its links.
                    firstDocCell = cellNode.GetNext(1);
                }
                if (cellNode == this.lastDocCell)
                {
                    this.lastDocCell = cellNode.GetPrev(1);
                }
                cellNode.Clear();
                // No check is made that cellNode belongs to this list; Length drops for any
                // non-null cell.
                this.Length--;
            }
            return this.Length;
        }
        //removes the specified node
        public ushort Remove(ref DocCell cellNode)
        {
            if (this.Length == 0)
            {
                return 0;
            }
            if (cellNode != null)
            {
                if (cellNode == this.firstDocCell)
                {
                    // Moves head and tail like Detach, unlinks the cell and nulls the caller's
                    // reference.
                    firstDocCell = cellNode.GetNext(1);
                }
                if (cellNode == this.lastDocCell)
                {
                    this.lastDocCell = cellNode.GetPrev(1);
                }
                cellNode.Clear();
                cellNode = null;
                this.Length--;
            }
            return this.Length;
        }
        //clear the cells present in the docList
        public void Clear()
        {
            DocCell tailCell = null;
            // Walks the chain from the head; each cell's links are left as they are.
            for (DocCell cellNode = this.firstDocCell; cellNode != null; cellNode = null, cellNode = tailCell)
            {
                tailCell = cellNode.GetNext(1);
            }
            this.Length = 0;
            this.firstDocCell = this.lastDocCell = null;

        }
        //gets the index set for the cellNode in the list
        public ushort GetIndex(ref DocCell cellNode)
        {
            // Zero-based position counted from the head.
            ushort indexNumber = 0;
            bool found = false;
            DocCell curDocCell = this.firstDocCell;
            while (curDocCell != null)
            {
                if (curDocCell == cellNode)
                {
                    found = true;
                    break;
                }
                curDocCell = curDocCell.GetNext(1);
                indexNumber++;
            }
            if (!found)
            {
                // ushort.MaxValue signals that the cell is not in the list.
                return ushort.MaxValue;
            }
            return indexNumber;
        }
        //checks whether both the containers are same
        public bool IsEqual(ref DocCell cellNode)
        {
            // Two lists are equal only when they hold the very same cell objects in the same
            // order, not equal contents.
            DocList doc = cellNode as DocList;
            if (doc.Length != this.Length)
            {
                return false;
            }
            DocCell tempCell = null;
            DocCell curCell = null;
            curCell = this.GetHeader();
            tempCell = doc.GetHeader();
            while (curCell != null)
            {
                if (curCell != tempCell)
                {
                    return false;
                }
                curCell = curCell.GetNext(1);
                tempCell = tempCell.GetNext(1);
            }
            return true;
        }
        //append the DocList specified to the end of the current DocList
        public ushort Append(ref DocList appendList)
        {
            if (appendList.Length > 0)
            {
                if (this.Length > 0)
                {
                    // Splices the other chain onto this one's tail; afterwards appendList is empty
                    // and its cells belong to this list.
                    this.lastDocCell.nextDocCell = appendList.firstDocCell;
                }
                else
                    this.firstDocCell = appendList.firstDocCell;
                appendList.firstDocCell.prevDocCell = this.lastDocCell;
                // The sum is cast to ushort, so totals over 65535 wrap round.
                this.Length = (ushort)(this.Length + appendList.Length);
                this.lastDocCell = appendList.lastDocCell;
                appendList.firstDocCell = appendList.lastDocCell = null;
                appendList.Length = 0;
            }
            return this.Length;
        }
        //gets the header of the list
        public DocCell GetHeader()
        {
            return this.firstDocCell;
        }
        //gets the last position of the list
        public DocCell GetTail()
        {
            return this.lastDocCell;
        }
        //gets the DocCell at the specified index
        public DocCell GetByIndex(ushort index)
        {
            // Index 0 returns the head; an empty list has no head to start from.
            return this.firstDocCell.GetNext(index);
        }
        //checks whether the list is empty or not
        public bool IsEmpty()
        {
            return this.Length == 0;
        }
        //adds the specified DocCell at the beginning of the list
        public ushort AddHeader(ref DocCell newNode)
        {
            // Passing the head reference as anchor puts the new cell in front of it.
            return this.AddBefore(ref this.firstDocCell, ref newNode);
        }
        //adds the specified cell at the end of the list
        public ushort AddTail(ref DocCell newNode)
        {
            // Passing the tail reference as anchor puts the new cell after it.
            return this.AddAfter(ref this.lastDocCell, ref newNode);
        }
    }    //end of class DocList
}
