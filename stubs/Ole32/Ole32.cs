// Stand-in for Windows' ole32 structured storage (StgOpenStorage, StgCreateDocfile,
// StgIsStorageFile, IStorage, and the IStream of a storage's stream), which compound (OLE)
// WordPerfect files are read through. Mono has no ole32: this hands the work on to OpenMcdf.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using OpenMcdf;
using ComStatStg = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace Ole32
{
    [Flags]
    public enum STGM : int
    {
        READ = 0x0, WRITE = 0x1, READWRITE = 0x2,
        SHARE_EXCLUSIVE = 0x10, SHARE_DENY_WRITE = 0x20, SHARE_DENY_READ = 0x30,
        CREATE = 0x1000, TRANSACTED = 0x10000
    }

    public interface IStorage
    {
        int OpenStream(string pwcsName, IntPtr reserved1, uint grfMode, uint reserved2, out IStream ppstm);
        void Commit(int grfCommitFlags);
        void CopyTo(int ciidExclude, IntPtr rgiidExclude, IntPtr snbExclude, IStorage pstgDest);
    }

    public static class Storage
    {
        private const int STG_E_FILENOTFOUND = unchecked((int)0x80030002);
        private const int STG_E_ACCESSDENIED = unchecked((int)0x80030005);
        private const int STG_E_FILEALREADYEXISTS = unchecked((int)0x80030050);

        public static int StgIsStorageFile(string pwcsName)
        {
            byte[] sig = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 }, head = new byte[8];
            using (FileStream fs = File.OpenRead(pwcsName))
                return fs.Read(head, 0, 8) == 8 && System.Linq.Enumerable.SequenceEqual(sig, head) ? 0 : 1;
        }

        public static int StgOpenStorage(string pwcsName, IStorage pstgPriority, int grfMode, IntPtr snbExclude, int reserved, out IStorage ppstgOpen)
        {
            ppstgOpen = null;
            if (!File.Exists(pwcsName))
                return STG_E_FILENOTFOUND;
            if (StgIsStorageFile(pwcsName) != 0)
                return STG_E_FILEALREADYEXISTS;
            bool write = (grfMode & (int)(STGM.WRITE | STGM.READWRITE)) != 0;
            try
            {
                ppstgOpen = new CfbStorage(write
                    ? RootStorage.Open(pwcsName, FileMode.Open, FileAccess.ReadWrite, StorageModeFlags.Transacted)
                    : RootStorage.OpenRead(pwcsName, StorageModeFlags.None));
                return 0;
            }
            catch (IOException)
            {
                return STG_E_ACCESSDENIED;
            }
        }

        public static int StgCreateDocfile(string pwcsName, STGM grfMode, uint reserved, out IStorage ppstgOpen)
        {
            ppstgOpen = new CfbStorage(RootStorage.Create(pwcsName, OpenMcdf.Version.V3, StorageModeFlags.Transacted));
            return 0;
        }
    }

    internal class CfbStorage : IStorage
    {
        private readonly RootStorage myRoot;

        internal CfbStorage(RootStorage root)
        {
            myRoot = root;
        }

        public int OpenStream(string pwcsName, IntPtr reserved1, uint grfMode, uint reserved2, out IStream ppstm)
        {
            CfbStream stream;
            ppstm = myRoot.TryOpenStream(pwcsName, out stream) ? new ComStream(stream, myRoot) : null;
            return ppstm == null ? unchecked((int)0x80030002) : 0;
        }

        public void Commit(int grfCommitFlags)
        {
            if (myRoot.CanCommit)
                myRoot.Commit();
        }

        public void CopyTo(int ciidExclude, IntPtr rgiidExclude, IntPtr snbExclude, IStorage pstgDest)
        {
            myRoot.CopyTo(((CfbStorage)pstgDest).myRoot);
        }
    }

    /// <summary>ComTypes.IStream over a storage's stream; Commit commits the storage.</summary>
    internal class ComStream : IStream
    {
        private readonly Stream myStream;
        private readonly RootStorage myRoot;

        internal ComStream(Stream stream, RootStorage root)
        {
            myStream = stream;
            myRoot = root;
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int n = 0, r;
            while (n < cb && (r = myStream.Read(pv, n, cb - n)) > 0)
                n += r;
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt32(pcbRead, n);
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            myStream.Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt32(pcbWritten, cb);
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            long pos = myStream.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
                Marshal.WriteInt64(plibNewPosition, pos);
        }

        public void SetSize(long libNewSize)
        {
            myStream.SetLength(libNewSize);
        }

        public void Stat(out ComStatStg pstatstg, int grfStatFlag)
        {
            pstatstg = new ComStatStg { type = 2, cbSize = myStream.Length };
        }

        public void Commit(int grfCommitFlags)
        {
            myStream.Flush();
            if (myRoot.CanCommit)
                myRoot.Commit();
        }

        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) { throw new NotSupportedException(); }
        public void Revert() { throw new NotSupportedException(); }
        public void LockRegion(long libOffset, long cb, int dwLockType) { throw new NotSupportedException(); }
        public void UnlockRegion(long libOffset, long cb, int dwLockType) { throw new NotSupportedException(); }
        public void Clone(out IStream ppstm) { throw new NotSupportedException(); }
    }
}
