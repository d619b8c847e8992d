/*
 * Records one edit to a byte stream as an offset, the length of the original span and the bytes
 * that replace it, and writes those bytes back with Apply. Up to eight replacement bytes live in a
 * fixed inline buffer. Once more arrive, the inline bytes are copied into the first cell of a
 * linked list whose cell sizes double from 8 up to 512 and then stay at 512. AppendToBuf and
 * TruncateBuf grow and shrink that storage, while Apply and Append walk the cells again using the
 * same size sequence. Revisions can be merged with adjacent ones and compare by offset alone.
 */
using System;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    public class DocRevise : DocCell
    {
        /// <summary>
        /// Position in the target stream where the revised bytes are written.
        /// </summary>
        int m_Off;
        /// <summary>
        /// Length of the original span being replaced; m_LenRev is the count of replacement bytes
        /// stored.
        /// </summary>
        uint m_Len;
        uint m_LenRev;
        /// <summary>
        /// Capacity of the current tail cell of m_ArcList; it is only read after InitSizeCount has
        /// set it to 8.
        /// </summary>
        ushort m_Size = 0xCDCD;
        /// <summary>
        /// Inline storage used while at most 8 replacement bytes exist; the list's first cell
        /// copies it on overflow.
        /// </summary>
        byte[] m_buf = new byte[8];

        DocList m_ArcList;
        /// <summary>
        /// Bytes held by all list cells before the tail cell, so m_TotalSize + m_Size is the tail's
        /// end position.
        /// </summary>
        uint m_TotalSize;

        public DocRevise()
        {
            m_Off = 0;
            m_Len = 0u;
            m_LenRev = 0u;
        }

        public DocRevise(int Off, uint Len, uint LenRev, byte[] NewVal)
        {
            m_Off = 0;
            m_Len = 0u;
            m_LenRev = 0u;
            SetData(Off, Len, LenRev, NewVal);
        }

        /// <summary>
        /// Replaces everything: old content is released, then LenRev bytes of NewVal are stored,
        /// which sets m_LenRev through AppendToBuf.
        /// </summary>
        public void SetData(int Off, uint Len, uint LenRev, byte[] NewVal)
        {
            Clear();
            m_Off = Off;
            m_Len = Len;
            AppendToBuf(NewVal, LenRev);
        }

        /**
         * Release storage dynamically created while formulating revision
         */
        public void Clear()
        {
            // The list only exists once more than 8 bytes were stored, so a smaller count needs
            // only the inline buffer reset.
            if (m_LenRev > 8)
            {
                if (m_ArcList != null)
                {
                    m_ArcList.Clear();
                }
                m_ArcList = null;
            }
            for (int i = 0; i < m_buf.Length; i++)
            {
                m_buf[i] = 0;
            }
            m_Off = 0;
            m_Len = m_LenRev = 0;
        }

        /// <summary>
        /// Meaningful only when IsDeleteDescriptor holds; otherwise the unsigned subtraction wraps
        /// around, and GetBytesIns has the mirror precondition.
        /// </summary>
        public uint GetBytesDel()
        {
            return m_Len - m_LenRev;
        }

        public uint GetBytesIns()
        {
            return m_LenRev - m_Len;
        }

        public int Offset
        {
            get
            {
                return m_Off;
            }
            set
            {
                m_Off = value;
            }
        }
        public uint LengthNew
        {
            get
            {
                return m_LenRev;
            }
        }
        public uint LengthOld
        {
            get
            {
                return m_Len;
            }
        }
        public bool IsUpdateDescriptor
        {
            get
            {
                return (m_Len == m_LenRev);
            }
        }
        public bool IsDeleteDescriptor
        {
            get
            {
                return (m_Len > m_LenRev);
            }
        }
        public bool IsInsertDescriptor
        {
            get
            {
                return (m_Len < m_LenRev);
            }
        }

        /**
         * This revision just follows (contiguous) the given revision or not?
         */
        public bool JustFollows(DocRevise Rev)
        {
            // True when this revision starts exactly where Rev's original span ends, e.g. Rev at
            // 0x10 with old length 4 and this at 0x14.
            return (m_Off == (Rev.Offset + (int)Rev.LengthOld));
        }

        /**
         * Merge the new revision (but use it) to extend this revision
         */
        public void AppendData(uint Len, uint LenRev, byte[] AddVal)
        {
            // Grows the original span and the replacement bytes independently; the offset stays
            // the same.
            m_Len += Len;
            AppendToBuf(AddVal, LenRev);
        }

        /// <summary>
        /// Replaces the last Len stored bytes with LenRev new ones, e.g. 20 stored, AddData(4, 6,
        /// x) truncates to 16 then appends to reach 22; m_Len is left unchanged.
        /// </summary>
        public void AddData(uint Len, uint LenRev, byte[] AddVal)
        {
            if (Len > m_LenRev)
            {
                throw new Exception(String.Format("Ambiguos Table Revision Data. Actual Len {0} is greater than already existing Revised Len {1}" +
                    "for Offset 0x{2:x4}", Len, m_LenRev, m_Off));
            }
            if (Len != 0)
                TruncateBuf(m_LenRev - Len);
            AppendToBuf(AddVal, LenRev);
        }

        /**
         * Writes the revised data of this revision into the given stream
         * at the offset of this revision
         * @para tablStream is the stream the revision is applied to
         */
        public void Apply(GenericDocStream tablStream)
        {
            // A revision with no replacement bytes writes nothing at all.
            if (m_LenRev != 0)
            {
                uint lenRev = m_LenRev;
                tablStream.SetWriteOffset(m_Off);
                if (m_LenRev <= 8)
                {
                    tablStream.Write(m_buf, m_LenRev);
                    return;
                }
                // Cell sizes are rebuilt here from 8 with GetNextArcSize, matching how AppendToBuf
                // allocated them, so each cell is written up to its size or the remaining count.
                ushort size = 8;
                ArchiveCell pBuff = (ArchiveCell)m_ArcList.Head;
                while ((pBuff != null) && lenRev != 0)
                {
                    ushort be = (ushort)((size > lenRev) ? lenRev : size);
                    tablStream.Write(pBuff.Buffer, be);
                    lenRev -= be;
                    pBuff = (ArchiveCell)pBuff.GetNext();
                    size = GetNextArcSize(size);
                }
            }
        }

        /**
         * Merge the given revision with this so as to form a single big revision
         * deletes the given revision
         * IMPORTANT Use this method only when just Follows(rev)!
         */
        public void Append(ref DocRevise Rev)
        {
            // Rev's cells are consumed one by one and detached from its list; Rev is cleared
            // afterwards, so the caller must not use its data again.
            m_Len += Rev.LengthOld;
            uint lenRev = Rev.LengthNew;
            if (lenRev <= 8)
            {
                AppendToBuf(Rev.m_buf, lenRev);
            }
            else
            {
                ushort size = 8;
                ArchiveCell pBuff = (ArchiveCell)Rev.m_ArcList.Head;
                while (pBuff != null)
                {
                    ArchiveCell pTmp = (ArchiveCell)pBuff.GetNext();
                    uint be = ((uint)size > lenRev) ? lenRev : (uint)size;
                    AppendToBuf(pBuff.Buffer, be);
                    size = GetNextArcSize(size);
                    lenRev -= be;

                    Rev.m_ArcList.Remove(pBuff);
                    pBuff = pTmp;
                }
            }
            Rev.Clear();
        }

        /*
         * Operator overloads
         */
        public static bool operator >(DocRevise thisDocRevise, DocRevise other)
        {
            // Ordering and equality look only at Offset, so two different revisions at the same
            // offset compare equal.
            return (thisDocRevise.Offset > other.Offset);
        }

        public static bool operator >=(DocRevise thisDocRevise, DocRevise other)
        {
            return (!(thisDocRevise < other));
        }

        public static bool operator <(DocRevise thisDocRevise, DocRevise other)
        {
            return (thisDocRevise.Offset < other.Offset);
        }

        public static bool operator <=(DocRevise thisDocRevise, DocRevise other)
        {
            return (!(thisDocRevise > other));
        }

        public static bool operator ==(DocRevise thisDocRevise, DocRevise other)
        {
            // Null checks go through Object.Equals so this operator is not called recursively on
            // null operands.
            if (Object.Equals(thisDocRevise, null))
                return Object.Equals(other, null);
            if (Object.Equals(other, null))
                return Object.Equals(thisDocRevise, null);
            return thisDocRevise.Offset == other.Offset;
        }

        public static bool operator !=(DocRevise thisDocRevise, DocRevise other)
        {
            return (!(thisDocRevise == other));
        }

        void InitSizeCount()
        {
            m_TotalSize = 0;
            m_Size = 8;
        }

        /// <summary>
        /// Appends len bytes from the start of data. m_LenRev grows only inside PutToBuf, which is
        /// called here and counts every stored byte.
        /// </summary>
        void AppendToBuf(byte[] data, uint len)
        {
            if (len == 0)
                return;
            uint lenAdd = len;

            ArchiveCell buf;

            // Example: with 0 bytes stored and 30 appended, 8 fill m_buf, the list gets an 8-byte
            // copy, then a 16-byte cell takes 16 and a 32-byte cell takes the last 6.
            if (m_LenRev <= 8)
            {
                if (m_LenRev != 8)
                {
                    PutToBuf(m_buf, data, (ushort)(8 - (ushort)m_LenRev), (int)m_LenRev, ref len);
                }
                if (len != 0)
                {
                    buf = new ArchiveCell(8);
                    Array.Copy(m_buf, buf.Buffer, 8);
                    m_ArcList = new DocList();
                    m_ArcList.AddTail(buf);
                    InitSizeCount();
                }
            }
            else
            {
                // After a truncation the tracked tail position may lie beyond the data, so the
                // walk restarts from the first cell.
                if (m_TotalSize > m_LenRev)
                    InitSizeCount();

                // Advances to the cell that holds the last stored byte; with 30 stored this stops
                // at total 24, size 32.
                while (m_TotalSize + m_Size < m_LenRev)
                {
                    m_TotalSize += m_Size;
                    m_Size = GetNextArcSize(m_Size);
                }

                //Take care of the final last buf
                buf = (ArchiveCell)m_ArcList.Tail;

                // Fills the unused room of the tail cell first, e.g. 6 bytes present leave 26 free
                // at index 6.
                if (m_TotalSize + m_Size > m_LenRev)
                {
                    ushort LenExists = (ushort)((m_LenRev - m_TotalSize));
                    PutToBuf(buf.Buffer, data, (ushort)(m_Size - LenExists), LenExists, ref len);
                }
            }

            while (len != 0)
            {
                m_TotalSize += m_Size;
                m_Size = GetNextArcSize(m_Size);
                buf = new ArchiveCell(m_Size);
                // Skips the bytes of data already consumed by earlier copies in this call.
                byte[] data2 = Util.SubArray(data, (int)lenAdd - (int)len, data.Length - ((int)lenAdd - (int)len));
                PutToBuf(buf.Buffer, data2, m_Size, 0, ref len);
                m_ArcList.AddTail(buf);
            }
        }

        /// <summary>
        /// Shortens the stored bytes to Len; requests not shorter than the current count are
        /// ignored.
        /// </summary>
        void TruncateBuf(uint Len)
        {
            if (Len >= m_LenRev)
                return; //nothing to truncate

            if (Len <= 8)
            {
                // Falling back to inline storage: the first Len bytes are taken from the head cell
                // and the list is dropped.
                if (m_LenRev > 8)
                {
                    ArchiveCell buff = (ArchiveCell)m_ArcList.Head;
                    byte[] temp = new byte[8];
                    Array.Copy(buff.Buffer, temp, (int)Len);
                    m_ArcList = null;
                    Array.Copy(temp, m_buf, (int)Len);
                }
                else
                {
                    for (int i = (int)Len; i < m_buf.Length; i++)
                    {
                        m_buf[i] = 0;
                    }
                }
            }
            else
            {
                // Example: 60 bytes in cells 8,16,32,64 truncated to 20 stops on the 16-byte cell
                // and removes the 32 and 64 cells, leaving m_TotalSize 8 and m_Size 16 for the
                // next append.
                InitSizeCount();
                ArchiveCell pBuff = (ArchiveCell)m_ArcList.Head;
                while (pBuff != null && (m_TotalSize + m_Size < Len))
                {
                    m_TotalSize += m_Size;
                    pBuff = (ArchiveCell)pBuff.GetNext();
                    m_Size = GetNextArcSize(m_Size);
                }

                pBuff = (ArchiveCell)pBuff.GetNext();
                ArchiveCell oldpBuff;
                while (pBuff != null)
                {
                    oldpBuff = (ArchiveCell)pBuff.GetNext();
                    m_ArcList.Remove(pBuff);
                    pBuff = oldpBuff;
                }
            }
            m_LenRev = Len;
        }

        /// <summary>
        /// Every routine that walks the list derives cell sizes from this sequence, so changing it
        /// changes the storage layout for all of them.
        /// </summary>
        ushort GetNextArcSize(ushort size)
        {
            //Created archives of size 8 * 2^m
            //and limit the max size of single archive to 2^9=512
            if (size >= 512)
                return size;
            return (ushort)(size * 2);
        }

        void PutToBuf(byte[] buf, byte[] data, ushort size, ref uint len)
        {
            PutToBuf(buf, data, size, 0, ref len);
        }

        /// <summary>
        /// Copies min(size, len) bytes from the start of data into buf at destinationIndex, lowers
        /// len by that amount and adds it to m_LenRev.
        /// </summary>
        void PutToBuf(byte[] buf, byte[] data, ushort size, int destinationIndex, ref uint len)
        {
            if (len == 0)
                return;
            ushort put = (ushort)(Math.Min(size, len));
            if (destinationIndex == 0)
                Array.Copy(data, buf, put);
            else
                Array.Copy(data, 0, buf, destinationIndex, (int)put);

            len = len - put;
            m_LenRev += put;
        }
    };
}
