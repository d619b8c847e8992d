/*
 * Implements GenericDocStream over an in-memory byte array. Reads copy from CurrentOffset and then
 * align the write position to it. Writes copy at m_StandAt, grow the array as needed and raise
 * m_Size, the end of written data that MakeResultString and JumpEndForWrite use. After the
 * parameterless constructor, Open must come before any read.
 */
using System;
using System.Reflection;
using System.Text;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    /// <summary>
    /// A GenericDocStream over a byte array that grows as it is written; reads use CurrentOffset,
    /// writes the position set by StandAtOffset, as in WPFileStream.
    /// </summary>
    public class MemoryDocStream : GenericDocStream
    {
        /// <summary>
        /// m_Buf.Length can exceed m_Size, since Open preallocates zero bytes that count as
        /// unwritten.
        /// </summary>
        private byte[] m_Buf;
        private int m_Size;
        private int m_StandAt;

        public MemoryDocStream() : base()
        {
        }

        public MemoryDocStream(string stmName, long len) : base(stmName)
        {
            Open((int)len);
        }

        /// <summary>The whole array: at least the opened length, zero-filled where unwritten.</summary>
        public byte[] Buffer
        {
            get { return m_Buf; }
        }

        public void Open(int len)
        {
            m_Buf = new byte[len];
            m_Size = m_StandAt = 0;
            CurrentOffset = 0;
        }

        /// <summary>The written bytes read as UTF-16 text.</summary>
        public string MakeResultString()
        {
            // Decodes only the first m_Size bytes as little-endian UTF-16, leaving out
            // preallocated space.
            return Encoding.Unicode.GetString(m_Buf, 0, m_Size);
        }

        public override int Jump(int bytes)
        {
            m_StandAt += bytes;
            if (!WriteMode)
                SetOffsetAfterJump(m_StandAt, bytes);
            return m_StandAt;
        }

        public override bool IsOpen()
        {
            return m_Buf != null;
        }

        public override int JumpEndForWrite()
        {
            SetWriteMode();
            // Puts the write position right after the last written byte so the next write appends,
            // and returns that offset.
            return m_StandAt = m_Size;
        }

        protected override void StandAtOffset(int offset)
        {
            m_StandAt = offset;
        }

        protected override uint ReadBuf(byte[] buf, int len)
        {
            return ReadBuf(buf, len, true);
        }

        protected override uint ReadBuf(byte[] buf, int len, bool strict)
        {
            SetReadMode();
            // Clamps to what the array holds, not to m_Size, so preallocated zeros can be read.
            // Example: with length 100, offset 96 and len 8, 4 bytes are copied and strict mode
            // then throws.
            int n = Math.Max(0, Math.Min(len, m_Buf.Length - CurrentOffset));
            Array.Copy(m_Buf, CurrentOffset, buf, 0, n);
            CurrentOffset += n;
            StandAtOffset(CurrentOffset);
            if (strict && n != len)
                throw new Exception(string.Format("Can't read {0} bytes from {1}-- End of stream.", len, StreamName));
            return (uint)n;
        }

        protected override uint ReadBuf(ref object ob, int len)
        {
            return ReadBuf(ref ob, len, true);
        }

        protected override uint ReadBuf(ref object ob, int len, bool strict)
        {
            byte[] raw = new byte[len];
            uint n = ReadBuf(raw, len, strict);
            // Fields take consecutive slices in the order GetReadAttributeProperties returns, each
            // FieldLength long: fields of 2 and 4 bytes take raw[0..1] and raw[2..5].
            int start = 0;
            foreach (PropertyInfo info in Util.GetReadAttributeProperties(ob))
            {
                byte[] field = new byte[Util.GetReadAtribute(info).FieldLength];
                Array.Copy(raw, start, field, 0, field.Length);
                info.SetValue(ob, Util.GetValueFromBuf(info, field), null);
                start += field.Length;
            }
            return n;
        }

        protected override uint WriteBuf(byte[] buf, uint len)
        {
            SetWriteMode();
            if (len == 0)
                return 0;
            int end = m_StandAt + (int)len;
            // Grows to exactly this write's end; Array.Resize keeps existing bytes, zero-fills the
            // rest and creates the array when m_Buf is null.
            if (m_Buf == null || end > m_Buf.Length)
                Array.Resize(ref m_Buf, end);
            Array.Copy(buf, 0, m_Buf, m_StandAt, (int)len);
            m_StandAt = end;
            m_Size = Math.Max(m_Size, end);
            SetChanged();
            return len;
        }
    }
}
