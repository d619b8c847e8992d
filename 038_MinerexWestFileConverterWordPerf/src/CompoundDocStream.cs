/*
 * Adapts a COM IStream to System.IO.Stream by forwarding each call, with one 8-byte unmanaged
 * buffer reused to receive the count read and the new seek position.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    /// <summary>
    /// A System.IO.Stream over the COM IStream of a compound (OLE) WordPerfect file's main stream.
    /// </summary>
    public class CompoundDocStream : Stream
    {
        private IStream m_Stream;
        /// <summary>
        /// Freed in Dispose; Read and Seek both write their results here.
        /// </summary>
        private readonly IntPtr m_Result = Marshal.AllocHGlobal(8);

        public CompoundDocStream(IStream stream)
        {
            m_Stream = stream;
        }

        public override bool CanRead { get { return m_Stream != null; } }
        public override bool CanSeek { get { return m_Stream != null; } }
        public override bool CanWrite { get { return m_Stream != null; } }

        public override long Length
        {
            get
            {
                System.Runtime.InteropServices.ComTypes.STATSTG stat;
                // Flag 1 is STATFLAG_NONAME, so no element name is returned; only the size is
                // used.
                m_Stream.Stat(out stat, 1);
                return stat.cbSize;
            }
        }

        public override long Position
        {
            get { return Seek(0, SeekOrigin.Current); }
            set { Seek(value, SeekOrigin.Begin); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // IStream.Read fills from index 0, so a nonzero offset reads into a temporary array
            // and copies only the n bytes actually read. Example: offset 4, count 10, with 6 bytes
            // left, fills buffer[4..9].
            byte[] buf = offset == 0 ? buffer : new byte[count];
            m_Stream.Read(buf, count, m_Result);
            int n = Marshal.ReadInt32(m_Result);
            if (offset != 0)
                Array.Copy(buf, 0, buffer, offset, n);
            return n;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            byte[] buf = buffer;
            if (offset != 0)
            {
                buf = new byte[count];
                Array.Copy(buffer, offset, buf, 0, count);
            }
            m_Stream.Write(buf, count, IntPtr.Zero);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            // SeekOrigin values 0, 1 and 2 equal the IStream origins set, current and end, so the
            // cast passes them through.
            m_Stream.Seek(offset, (int)origin, m_Result);
            return Marshal.ReadInt64(m_Result);
        }

        public override void SetLength(long value)
        {
            m_Stream.SetSize(value);
        }

        public override void Flush()
        {
            m_Stream.Commit(0);
        }

        protected override void Dispose(bool disposing)
        {
            if (m_Stream != null)
            {
                // Commits pending changes before detaching; the null check makes a second Dispose
                // skip both the commit and the free.
                m_Stream.Commit(0);
                m_Stream = null;
                Marshal.FreeHGlobal(m_Result);
            }
            base.Dispose(disposing);
        }
    }
}
