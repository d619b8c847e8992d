using System;
using System.Collections.Generic;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    /// <summary>
    /// Doubly linked list of DocCells, linked through the cells themselves.
    /// </summary>
    public class DocList
    {
        public DocCell Head { get; private set; }
        public DocCell Tail { get; private set; }
        public int Length { get; private set; }

        public bool IsEmpty()
        {
            return Length == 0;
        }

        public void AddTail(DocCell cell)
        {
            cell.Clear();
            if (Tail == null)
                Head = cell;
            else
                Tail.AddAfter(cell);
            Tail = cell;
            Length++;
        }

        public void AddHead(DocCell cell)
        {
            cell.Clear();
            if (Head == null)
                Tail = cell;
            else
                Head.AddBefore(cell);
            Head = cell;
            Length++;
        }

        /// <summary>Inserts cell before anchor; a null anchor appends.</summary>
        public void AddBefore(DocCell anchor, DocCell cell)
        {
            if (anchor == null)
            {
                AddTail(cell);
                return;
            }
            cell.Clear();
            anchor.AddBefore(cell);
            if (anchor == Head)
                Head = cell;
            Length++;
        }

        public void Remove(DocCell cell)
        {
            if (cell == null || Length == 0)
                return;
            if (cell == Head)
                Head = cell.GetNext();
            if (cell == Tail)
                Tail = cell.GetPrev();
            cell.Clear();
            Length--;
        }

        public virtual void Clear()
        {
            for (DocCell c = Head, next; c != null; c = next)
            {
                next = c.GetNext();
                c.Clear();
            }
            Head = Tail = null;
            Length = 0;
        }
    }

    /// <summary>Cached file slices, most recently used first.</summary>
    public class DocSliceList : DocList
    {
        /// <summary>The slice sliceNo, moved to the head; a new empty one if not cached.</summary>
        public DocSliceCell GetNew(int sliceNo)
        {
            DocSliceCell slice = null;
            for (DocCell c = Head; c != null && slice == null; c = c.GetNext())
                if (((DocSliceCell)c).SliceNumber == sliceNo)
                    slice = (DocSliceCell)c;
            if (slice == null)
                slice = new DocSliceCell(sliceNo);
            else
                Remove(slice);
            AddHead(slice);
            return slice;
        }
    }

    public class DocStack
    {
        private readonly Stack<DocCell> m_Stack = new Stack<DocCell>();

        public void Push(DocCell cell)
        {
            m_Stack.Push(cell);
        }

        public DocCell Pop()
        {
            return m_Stack.Pop();
        }

        public DocCell GetTop()
        {
            return m_Stack.Count == 0 ? null : m_Stack.Peek();
        }

        public bool IsEmpty()
        {
            return m_Stack.Count == 0;
        }

        public void Clear()
        {
            m_Stack.Clear();
        }
    }

    /// <summary>Bookmarks hashed by DocCellHash.GetHashKey and found by name.</summary>
    public class DocHash
    {
        private ushort m_NoKeys = 0x100;
        private readonly Dictionary<ushort, List<DocBookmark>> m_Buckets = new Dictionary<ushort, List<DocBookmark>>();

        public void SetExpectedElements(int n)
        {
            m_NoKeys = (ushort)Math.Max(1, Math.Min(n, 0xFFFF));
            m_Buckets.Clear();
        }

        public void AddTail(DocBookmark bkm)
        {
            List<DocBookmark> bucket;
            bkm.Index = bkm.GetHashKey(m_NoKeys);
            if (!m_Buckets.TryGetValue((ushort)bkm.Index, out bucket))
                m_Buckets[(ushort)bkm.Index] = bucket = new List<DocBookmark>();
            bucket.Add(bkm);
        }

        /// <summary>The first bookmark added with the name of bkm, or null.</summary>
        public DocBookmark Fetch(DocBookmark bkm)
        {
            List<DocBookmark> bucket;
            if (m_Buckets.TryGetValue(bkm.GetHashKey(m_NoKeys), out bucket))
                foreach (DocBookmark b in bucket)
                    if (b == bkm)
                        return b;
            return null;
        }

        public void Clear()
        {
            m_Buckets.Clear();
        }
    }

    /// <summary>Offset shifts of file ranges moved while a document is rewritten.</summary>
    public class DocShift
    {
        private readonly List<int[]> m_Ranges = new List<int[]>();

        public void Add(int offset, uint len, int shift)
        {
            m_Ranges.Add(new[] { offset, (int)len, shift });
        }

        /// <summary>The shift of the first range holding offset (its end included); past the last range (new packets go
        /// after the packet area) the last range's shift; 0 before or between ranges.</summary>
        public int GetShift(int offset)
        {
            foreach (int[] r in m_Ranges)
                if (offset >= r[0] && offset <= r[0] + r[1])
                    return r[2];
            int[] last = m_Ranges.Count > 0 ? m_Ranges[m_Ranges.Count - 1] : null;
            return last != null && offset > last[0] + last[1] ? last[2] : 0;
        }

        public void Clear()
        {
            m_Ranges.Clear();
        }
    }
}
