// Stand-in for Windows' ole32 structured storage (StgOpenStorage, StgCreateDocfile,
// StgIsStorageFile, IStorage, and the IStream of a storage's stream), which compound (OLE)
// WordPerfect files are read through. Mono has no ole32: this hands the work on to OpenMcdf. Its objects are COM
// objects (native vtables over managed code, wrapped by the runtime), so Marshal.ReleaseComObject takes them; a storage
// is held in memory, read when opened and written on Commit, so no file stays open after the caller lets it go.
using System;
using System.Collections.Generic;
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

    [ComImport, Guid("0000000b-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStorage
    {
        [PreserveSig]
        int OpenStream([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr reserved1, uint grfMode, uint reserved2, out IStream ppstm);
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
                var image = new MemoryStream();
                using (FileStream fs = File.OpenRead(pwcsName))
                    fs.CopyTo(image);
                ppstgOpen = CfbStorage.Make(new CfbStorage(RootStorage.Open(image, StorageModeFlags.LeaveOpen), image, write ? pwcsName : null));
                return 0;
            }
            catch (IOException)
            {
                return STG_E_ACCESSDENIED;
            }
        }

        public static int StgCreateDocfile(string pwcsName, STGM grfMode, uint reserved, out IStorage ppstgOpen)
        {
            var image = new MemoryStream();
            var storage = new CfbStorage(RootStorage.Create(image, OpenMcdf.Version.V3, StorageModeFlags.LeaveOpen), image, pwcsName);
            storage.Commit(0);
            ppstgOpen = CfbStorage.Make(storage);
            return 0;
        }
    }

    /// <summary>
    /// Makes the stand-in's objects COM objects, as ole32's are: a native object whose vtable calls managed delegates,
    /// which the runtime wraps (Marshal.GetObjectForIUnknown), so that calls go through the vtable and
    /// Marshal.ReleaseComObject releases it. The last release lets the managed object go.
    /// </summary>
    internal static class ComObject
    {
        internal delegate int QueryInterfaceFn(IntPtr self, ref Guid iid, out IntPtr ppv);
        internal delegate int RefFn(IntPtr self);
        private const int E_NOINTERFACE = unchecked((int)0x80004002), E_NOTIMPL = unchecked((int)0x80004001);
        private static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");
        private static readonly Dictionary<IntPtr, object> ourTargets = new Dictionary<IntPtr, object>();
        private static readonly Dictionary<IntPtr, int> ourRefs = new Dictionary<IntPtr, int>();
        private static readonly Dictionary<IntPtr, Guid> ourIids = new Dictionary<IntPtr, Guid>();
        private static readonly List<Delegate> ourKeep = new List<Delegate>();
        internal static readonly RefFn NotImplemented = self => E_NOTIMPL;

        /// <summary>A vtable of IUnknown and the given methods, for the interface iid.</summary>
        internal static IntPtr Vtable(Guid iid, params Delegate[] methods)
        {
            var all = new List<Delegate> { (QueryInterfaceFn)QueryInterface, (RefFn)AddRef, (RefFn)Release };
            all.AddRange(methods);
            ourKeep.AddRange(all);
            IntPtr vtable = Marshal.AllocHGlobal(IntPtr.Size * all.Count);
            for (int i = 0; i < all.Count; i++)
                Marshal.WriteIntPtr(vtable, i * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(all[i]));
            ourIids[vtable] = iid;
            return vtable;
        }

        /// <summary>A native object over target, with one reference (the caller's).</summary>
        internal static IntPtr Create(object target, IntPtr vtable)
        {
            IntPtr self = Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(self, vtable);
            lock (ourTargets)
            {
                ourTargets[self] = target;
                ourRefs[self] = 1;
            }
            return self;
        }

        /// <summary>The runtime's wrapper of a native object; the caller's reference passes to it.</summary>
        internal static object Wrap(IntPtr self)
        {
            object wrapper = Marshal.GetObjectForIUnknown(self);
            Marshal.Release(self);
            return wrapper;
        }

        internal static T Target<T>(IntPtr self)
        {
            lock (ourTargets)
                return (T)ourTargets[self];
        }

        /// <summary>Runs a method body, giving its exception to the caller as an HRESULT, as COM does.</summary>
        internal static int Call(Action body)
        {
            try
            {
                body();
                return 0;
            }
            catch (Exception e)
            {
                return Marshal.GetHRForException(e);
            }
        }

        private static int QueryInterface(IntPtr self, ref Guid iid, out IntPtr ppv)
        {
            ppv = iid == IID_IUnknown || iid == ourIids[Marshal.ReadIntPtr(self)] ? self : IntPtr.Zero;
            if (ppv == IntPtr.Zero)
                return E_NOINTERFACE;
            AddRef(self);
            return 0;
        }

        private static int AddRef(IntPtr self)
        {
            lock (ourTargets)
                return ++ourRefs[self];
        }

        private static int Release(IntPtr self)
        {
            lock (ourTargets)
            {
                int n = --ourRefs[self];
                if (n == 0)
                {
                    ourTargets.Remove(self);
                    ourRefs.Remove(self);
                    Marshal.FreeHGlobal(self);
                }
                return n;
            }
        }
    }

    /// <summary>
    /// A storage held in memory, as a transacted storage holds its changes: the file is read when it is opened and
    /// written on Commit, so no file stays open once the caller lets the storage go.
    /// </summary>
    internal class CfbStorage
    {
        private delegate int OpenStreamFn(IntPtr self, IntPtr name, IntPtr reserved1, uint mode, uint reserved2, out IntPtr ppstm);
        private delegate int CommitFn(IntPtr self, int flags);
        private delegate int CopyToFn(IntPtr self, int ciidExclude, IntPtr rgiidExclude, IntPtr snbExclude, IntPtr dest);
        private static readonly IntPtr ourVtable = ComObject.Vtable(typeof(IStorage).GUID,
            (OpenStreamFn)((IntPtr self, IntPtr name, IntPtr r1, uint mode, uint r2, out IntPtr ppstm) =>
                ComObject.Target<CfbStorage>(self).OpenStream(Marshal.PtrToStringUni(name), out ppstm)),
            (CommitFn)((self, flags) => ComObject.Call(() => ComObject.Target<CfbStorage>(self).Commit(flags))),
            (CopyToFn)((self, ciid, rgiid, snb, dest) => ComObject.Call(() =>
                ComObject.Target<CfbStorage>(self).myRoot.CopyTo(ComObject.Target<CfbStorage>(dest).myRoot))));

        private readonly RootStorage myRoot;
        private readonly MemoryStream myImage;
        private readonly string myFile;

        internal CfbStorage(RootStorage root, MemoryStream image, string file)
        {
            myRoot = root;
            myImage = image;
            myFile = file;
        }

        internal static IStorage Make(CfbStorage storage)
        {
            return (IStorage)ComObject.Wrap(ComObject.Create(storage, ourVtable));
        }

        private int OpenStream(string name, out IntPtr ppstm)
        {
            CfbStream stream;
            ppstm = myRoot.TryOpenStream(name, out stream) ? ComStream.Create(stream, this) : IntPtr.Zero;
            return ppstm == IntPtr.Zero ? unchecked((int)0x80030002) : 0;
        }

        /// <summary>Writes the storage to its file (a storage opened for reading has none).</summary>
        internal void Commit(int grfCommitFlags)
        {
            if (myFile == null)
                return;
            myRoot.Flush();
            File.WriteAllBytes(myFile, myImage.ToArray());
        }
    }

    /// <summary>The IStream of a storage's stream; Commit commits the storage.</summary>
    internal class ComStream
    {
        private delegate int ReadWriteFn(IntPtr self, IntPtr pv, int cb, IntPtr pcb);
        private delegate int SeekFn(IntPtr self, long dlibMove, int dwOrigin, IntPtr plibNewPosition);
        private delegate int SetSizeFn(IntPtr self, long libNewSize);
        private delegate int CommitFn(IntPtr self, int flags);
        private delegate int StatFn(IntPtr self, IntPtr pstatstg, int grfStatFlag);
        // ComTypes.IStream's order: Read Write Seek SetSize CopyTo Commit Revert LockRegion UnlockRegion Stat Clone
        private static readonly IntPtr ourVtable = ComObject.Vtable(typeof(IStream).GUID,
            (ReadWriteFn)((self, pv, cb, pcb) => ComObject.Call(() => ComObject.Target<ComStream>(self).Read(pv, cb, pcb))),
            (ReadWriteFn)((self, pv, cb, pcb) => ComObject.Call(() => ComObject.Target<ComStream>(self).Write(pv, cb, pcb))),
            (SeekFn)((self, move, origin, pos) => ComObject.Call(() => ComObject.Target<ComStream>(self).Seek(move, origin, pos))),
            (SetSizeFn)((self, size) => ComObject.Call(() => ComObject.Target<ComStream>(self).myStream.SetLength(size))),
            ComObject.NotImplemented,
            (CommitFn)((self, flags) => ComObject.Call(() => ComObject.Target<ComStream>(self).Commit(flags))),
            ComObject.NotImplemented, ComObject.NotImplemented, ComObject.NotImplemented,
            (StatFn)((self, p, flag) => ComObject.Call(() => Marshal.StructureToPtr(
                new ComStatStg { type = 2, cbSize = ComObject.Target<ComStream>(self).myStream.Length }, p, false))),
            ComObject.NotImplemented);

        private readonly Stream myStream;
        private readonly CfbStorage myStorage;

        private ComStream(Stream stream, CfbStorage storage)
        {
            myStream = stream;
            myStorage = storage;
        }

        internal static IntPtr Create(Stream stream, CfbStorage storage)
        {
            return ComObject.Create(new ComStream(stream, storage), ourVtable);
        }

        private void Read(IntPtr pv, int cb, IntPtr pcbRead)
        {
            byte[] buf = new byte[cb];
            int n = 0, r;
            while (n < cb && (r = myStream.Read(buf, n, cb - n)) > 0)
                n += r;
            Marshal.Copy(buf, 0, pv, n);
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt32(pcbRead, n);
        }

        private void Write(IntPtr pv, int cb, IntPtr pcbWritten)
        {
            byte[] buf = new byte[cb];
            Marshal.Copy(pv, buf, 0, cb);
            myStream.Write(buf, 0, cb);
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt32(pcbWritten, cb);
        }

        private void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            long pos = myStream.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
                Marshal.WriteInt64(plibNewPosition, pos);
        }

        private void Commit(int grfCommitFlags)
        {
            myStream.Flush();
            myStorage.Commit(grfCommitFlags);
        }
    }
}
