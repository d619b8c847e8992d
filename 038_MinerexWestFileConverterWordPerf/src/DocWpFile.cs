/*
 * Wraps a WordPerfect document that is either a plain file or a named stream inside an OLE
 * compound storage. It routes Open, Close, Read, Write, Seek and resizing to a flat or a compound
 * helper, chosen by m_bFlat. Open picks the format from its flags: OF_COMPOUND forces compound.
 * Otherwise the flat path runs first, and the compound path is tried only when the flat file
 * opened but failed the signature check and OF_FLAT is not set. Each public operation clears
 * LastError first, so it describes only the latest call. m_bDirty is set by successful writes and
 * resizes, and decides whether CloseDoc commits the storage.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using Ole32;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    /// <summary>
    /// Wrapper class for files that may be in ordinary (flat) or COM storage format.
    /// </summary>
    public class DocWpFile : IDisposable
    {
        /// <summary>
        /// Both convenience constructors pass flags 0. With no bits set, OpenFlat falls back to
        /// FileMode.Open, FileAccess.Read and FileShare.ReadWrite.
        /// </summary>
        public DocWpFile(string fileName)
            : this(fileName, 0) {
        }
        public DocWpFile()
            : this(string.Empty, 0) {
        }
        /// <summary>
        /// With an empty name nothing is opened, and the object stays closed with IsFlat true until
        /// Open is called.
        /// </summary>
        public DocWpFile(string fileName, uint flags) {
            //Managed resources;
            flatFileStream = null;
            compoundDocStream = null;
            compoundDocStorage = null;

            //State fields
            m_bFlat = true;
            m_bDirty = false;

            //File info fields
            m_FileName = fileName;

            if (!String.IsNullOrEmpty(m_FileName)) {
                Open(m_FileName, flags);
            }
        }
        /// <summary>
        /// Releases only the flat stream; a compound stream and its storage are released by Close
        /// through CloseDoc, so callers of a compound file must Close before disposing.
        /// </summary>
        public void Dispose() {
            //Types of resources, that must be disposed manually:

            //flatFileStream - flat file stream of WP document;
            if (flatFileStream != null) {
                flatFileStream.Dispose();
            }
        }

        /// <summary>
        /// Wordperfect file name.
        /// </summary>
        public string WPFileName {
            get { return m_FileName; }
            set { m_FileName = value; }
        }

        /// <summary>
        /// Last error code, set by methods of the class.
        /// </summary>
        public ErrorFlags LastError {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        /// <summary>
        /// Is the file in "flat" (ordinary) format?
        /// </summary>
        public bool IsFlat {
            get { return m_bFlat; }
        }

        /// <summary>
        /// Holds the flags given to the last Open; OpenFlat and OpenDoc read their create, access
        /// and share bits from here, and SetSizeFlat reopens with them.
        /// </summary>
        public uint Flags {
            get { return flags; }
        }

        /// <summary>
        /// Is the file open?
        /// </summary>
        public bool IsOpen {
            // Openness is judged by the stream of the current format only, so after a failed
            // compound open, where both compound fields are nulled, this reports false.
            get { return this.IsFlat ? null != flatFileStream : null != compoundDocStream; }
        }

        /// <summary>
        /// Has the file been modified?
        /// </summary>
        public bool IsDirty {
            get { return m_bDirty; }
        }

        /// <summary>
        /// Return the file's current position.
        /// </summary>
        public long Position {
            // Reads the underlying stream with no open check, so callers must ensure IsOpen first.
            get { return this.IsFlat ? flatFileStream.Position : compoundDocStream.Position; }
        }

        public long Size {
            // Seeking to the end returns the length but also leaves the position at the end of the
            // file; when closed, it returns -1 with LastError set to NOTOPEN.
            get { return Seek(0, SeekOrigin.End); }
            set {
                if (IsFlat) {
                    this.SetSizeFlat(value);
                } else {
                    SetSizeDoc(value);
                }
            }
        }

        /// <summary>
        /// Builds a new array on every call, so a caller may change it freely; IsWpFile compares
        /// against it, and both create-empty paths write it.
        /// </summary>
        public byte[] WPPrefix {
            get {
                byte[] pre = new byte[4];
                pre[0] = 255;
                pre[1] = 87;
                pre[2] = 80;
                pre[3] = 67;
                return pre;
            }
        }

        // Fields
        Stream flatFileStream = null;
        CompoundDocStream compoundDocStream = null;
        /// <summary>
        /// COM storage that produced compoundDocStream; it stays open with the stream and is
        /// committed and released in CloseDoc.
        /// </summary>
        IStorage compoundDocStorage = null;
        uint flags;

        bool m_bFlat = true;
        bool m_bDirty = false;
        string m_FileName;
        ErrorFlags m_ErrorCode;

        // Public Methods

        /// <summary>
        /// Open the file with the specified mode.
        /// </summary>
        /// <param name="fileName">Name of file.</param>
        /// <param name="flags">Flags.</param>
        public bool Open(string fileName, uint flags) {
            bool bRes;

            InitErr();

            this.Close();

            // Any open file is closed first, so its streams and COM objects are released before
            // the name and flags are replaced.
            m_FileName = fileName;

            bRes = false;

            this.flags = flags;
            // Example: flags OF_READ on a compound file makes OpenFlat succeed at File.Open but
            // fail the signature check with NOT_WP; because OF_FLAT is clear, OpenDoc then retries
            // the same name as a storage. An OF_CREATENEW refusal sets ACCESS instead, so it never
            // falls back.
            if ((flags & Consts.OF_COMPOUND) != 0) {
                bRes = OpenDoc();
            } else if (!(bRes = OpenFlat())) {
                if (ErrorFlags.NOT_WP == m_ErrorCode && (flags & Consts.OF_FLAT) == 0) {  //Auto-detecting
                    bRes = OpenDoc();
                }
            }

            // Reset on every Open, whether it succeeded or not, so a fresh file never commits on
            // close unless written to.
            m_bDirty = false;

            return bRes;
        }

        /// <summary>
        /// Close the file.
        /// </summary>
        public bool Close() {
            return Close(false);
        }

        /// <summary>
        /// Close the file and optionally delete it.
        /// </summary>
        /// <param name="remove">Delete the file after it is closed.</param>
        public bool Close(bool remove) {
            InitErr();
            bool bRes = true;

            // Closing an already closed file counts as success, and deletion still runs in that
            // case.
            if (!this.IsOpen) {
                bRes = true;
            } else if (IsFlat) {
                bRes = CloseFlat();
            } else {
                bRes = CloseDoc();
            }

            if (true == bRes) {
                // Deletion happens only after a successful close; a failed File.Delete returns
                // false but leaves LastError at NOERROR.
                if (remove && !String.IsNullOrEmpty(m_FileName)) {
                    try {
                        File.Delete(m_FileName);
                    } catch {
                        bRes = false;
                    }

                }
            }

            return bRes;
        }

        /// <summary>
        /// Set the size of the file.
        /// </summary>
        /// <param name="Size">New size.</param>
        public bool SetSize(int Size) {
            bool bRes;

            InitErr();

            // Unlike the Size setter, this marks the file dirty on success, which makes a later
            // compound close commit the new length.
            if (m_bFlat)
                bRes = SetSizeFlat(Size);
            else
                bRes = SetSizeDoc(Size);

            if (bRes)
                m_bDirty = true;

            return bRes;
        }

        /// <summary>
        /// Moves the file pointer to the specified offset, from the beginning of file.
        /// </summary>
        /// <param name="offset">Offset.</param>
        public long Seek(int offset) {
            return this.Seek(offset, SeekOrigin.Begin);
        }

        /// <summary>
        /// Moves the file pointer to the specified offset, from the beginning of file
        /// or from the current location.
        /// </summary>
        /// <param name="offset">Offset.</param>
        /// <param name="origin">The origin from which the offset is computed.</param>
        public long Seek(int offset, SeekOrigin origin) {
            InitErr();

            // Returns the new position, or -1 when no file is open.
            if (!(IsOpen)) {
                m_ErrorCode = ErrorFlags.NOTOPEN;
                return -1;
            }

            if (m_bFlat) {
                return SeekFlat(offset, origin);
            } else {
                return SeekDoc(offset, origin);
            }
        }

        /// <summary>
        /// Read bytes from the file into the buffer.
        /// </summary>
        /// <param name="buf">Destination buffer.</param>
        /// <param name="count">Number of bytes to read.</param>
        /// <returns>Number of bytes read or -1 when error encountered.</returns>
        public int Read(byte[] buf, int count) {
            InitErr();

            if (!IsOpen) {
                m_ErrorCode = ErrorFlags.NOTOPEN;
                return -1;
            }

            // Returns the count from the chosen helper; 0 means end of data and -1 means an error
            // recorded in LastError.
            if (IsFlat) {
                return ReadFlat(buf, count);
            } else {
                return ReadDoc(buf, count);
            }
        }

        /// <summary>
        /// Write bytes from the buffer into the file.
        /// </summary>
        /// <param name="buf">Source buffer.</param>
        /// <param name="count">Number of bytes to write.</param>
        /// <returns>True for success.</returns>
        public bool Write(byte[] buf, int count) {
            bool bRes;

            InitErr();

            if (!IsOpen) {
                m_ErrorCode = ErrorFlags.NOTOPEN;
                return false;
            }

            if (m_bFlat) {
                bRes = WriteFlat(buf, count);
            } else {
                bRes = WriteDoc(buf, count);
            }

            // Only a successful write marks the file dirty.
            if (bRes == true) {
                m_bDirty = true;
            }

            return bRes;
        }

        /// <summary>
        /// Create empty document in current format.
        /// </summary>
        /// <param name="fileName">Destination file name.</param>
        public bool SmartCreateEmpty(string fileName) {
            // Follows the format of the file currently open. The compound path copies the whole
            // current storage, so it needs an open storage, while the flat path only needs the
            // target name.
            if (IsFlat) {
                return CreateFlatWritePrefix(fileName);
            } else {
                return CopyDocResetContent(fileName);
            }
        }

        /// <summary>
        /// Get complete text message for the error, encountered in last operation.
        /// </summary>
        /// <returns>Message text.</returns>
        public String GetErrorExplanation() {
            // Each text begins with a space or ends a sentence, so it can be appended directly to
            // a caller's message; NOTOPEN and NOERROR fall to the bare period.
            String strInfo = String.Empty;

            switch (LastError) {
                case ErrorFlags.ACCESS:
                    strInfo = " (access denied).";
                    break;
                case ErrorFlags.NOT_WP:
                    strInfo = " (not Word Perfect document).";
                    break;
                case ErrorFlags.COMPOUND:
                    strInfo = " (compound format error).";
                    break;
                case ErrorFlags.NO_MEM:
                    strInfo = " (memory overflow).";
                    break;
                case ErrorFlags.TOO_LARGE:
                    strInfo = " (new size is too large).";
                    break;
                default:
                    strInfo = ".";
                    break;
            }
            return strInfo;
        }

        // Private Methods
        void InitErr() {
            m_ErrorCode = ErrorFlags.NOERROR;
        }

        bool CloseFlat() {
            bool bRes = true;

            try {
                // The field is nulled only when Close succeeds, so after a failure IsOpen still
                // reports the stream as open.
                flatFileStream.Close();
                flatFileStream = null;
            } catch {
                bRes = false;
            }

            return bRes;
        }

        bool IsWpFile() {
            // Reads through the public Read, which resets LastError, at the current position; both
            // open paths call it right after opening, so the first four bytes are compared. A file
            // shorter than four bytes, or a read error returning -1, fails the length test.
            byte[] pre = WPPrefix;
            byte[] buf = new byte[WPPrefix.Length];
            return (Read(buf, buf.Length) == pre.Length && pre.SequenceEqual(buf));
        }

        bool CreateFlatWritePrefix(string fileName) {
            byte[] pre = WPPrefix;

            // An existing target is deleted first so that FileMode.CreateNew cannot fail on it;
            // any exception is reported as ACCESS. The object's own open stream is not touched.
            try {
                //Create file
                if (File.Exists(fileName)) {
                    File.Delete(fileName);
                }

                using (var writeStream = new BufferedStream(new FileStream(fileName, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None))) {
                    writeStream.Write(pre, 0, pre.Length);
                }
            } catch (Exception) {
                m_ErrorCode = ErrorFlags.ACCESS;
                return false;
            }
            return true;
        }

        bool OpenFlat() {
            // Switching from compound to flat releases the storage first so both formats are never
            // open at once.
            if (!m_bFlat) {
                CloseDoc();
                m_bFlat = true;
            }

            FileShare formApiFileShare = FileShare.None;

            //Open flat file:
            FileMode fm = FileMode.Open;
            FileAccess fa = FileAccess.Read;

            bool bExists = !String.IsNullOrEmpty(m_FileName) && File.Exists(m_FileName);

            //OF_CREATENEW and existing file
            if (bExists && (flags & Consts.OF_CREATENEW) != 0) {
                m_ErrorCode = ErrorFlags.ACCESS;
                return false;
            }

            // OF_OVERWRITE always truncates, while OF_CREATE creates only a missing file;
            // otherwise FileMode.Open is kept.
            if ((!bExists && (flags & Consts.OF_CREATE) != 0) || (flags & Consts.OF_OVERWRITE) != 0) {
                fm = FileMode.Create;
            }

            bool bRead = ((flags & Consts.OF_READ) != 0);
            bool bWrite = ((flags & Consts.OF_WRITE) != 0);

            // With neither OF_READ nor OF_WRITE, the initial FileAccess.Read is kept.
            if (bRead && bWrite)
                fa = FileAccess.ReadWrite;
            else if (bRead)
                fa = FileAccess.Read;
            else if (bWrite)
                fa = FileAccess.Write;

            bool openForReading = ((flags & Consts.OF_SHARE_DENY_WRITE) != 0);
            bool openForWriting = ((flags & Consts.OF_SHARE_DENY_READ) != 0);

            // The share-deny flags are inverted into what others may do. Example:
            // OF_SHARE_DENY_WRITE alone gives FileShare.Read, and neither flag gives
            // FileShare.ReadWrite.
            if (openForReading && openForWriting) {
                formApiFileShare = FileShare.None;
            } else if (openForReading) {
                formApiFileShare = FileShare.Read;
            } else if (openForWriting) {
                formApiFileShare = FileShare.Write;
            } else {
                formApiFileShare = FileShare.ReadWrite;
            }

            // Exceptions from File.Open, such as a missing file without OF_CREATE, are not caught
            // here and propagate out of Open.
            flatFileStream = new BufferedStream(File.Open(m_FileName, fm, fa, formApiFileShare));

            if (!this.IsWpFile()) {
                // Close runs before NOT_WP is set because Close clears LastError, and Open relies
                // on NOT_WP to decide the compound fallback.
                this.Close();
                m_ErrorCode = ErrorFlags.NOT_WP;
                return false;
            }
            return true;
        }

        int ReadFlat(byte[] buf, int count) {
            int bytesRead = -1;

            try {
                // Returns the bytes actually read, 0 at end of file, or -1 with ACCESS when the
                // stream throws.
                bytesRead = flatFileStream.Read(buf, 0, count);
            } catch {
                m_ErrorCode = ErrorFlags.ACCESS;
            }

            return bytesRead;
        }

        bool WriteFlat(byte[] buf, int count) {
            bool bRes = true;

            try {
                flatFileStream.Write(buf, 0, count);
            } catch {
                m_ErrorCode = ErrorFlags.ACCESS;
                bRes = false;
            }

            return bRes;
        }

        long SeekFlat(long offset, SeekOrigin origin) {
            return this.SeekFlat(offset, origin, true);
        }

        long SeekFlat(long offset) {
            return this.SeekFlat(offset, SeekOrigin.Begin);
        }

        /// <summary>
        /// Seeks normally; on IOException with resizeAllow set, it computes the target length from
        /// the origin. Example for Begin: a size of 100 and offset 150 give 150, which exceeds 100,
        /// so the file is grown and the seek is retried once with resizeAllow false to prevent
        /// recursion. A target inside the file returns -1 with ACCESS.
        /// </summary>
        long SeekFlat(long offset, SeekOrigin origin, bool resizeAllow) {
            long seekResult = -1;

            try {
                seekResult = flatFileStream.Seek(offset, origin);
            } catch (IOException) {
                if (resizeAllow) {
                    // Java does not throws exception.
                    // So we can do so if resizeAllow flag is set.
                    long sz = this.Size;
                    long pos = this.Position;
                    if (sz >= 0 && pos >= 0) {
                        long newSize;
                        switch (origin) {
                            case SeekOrigin.Begin:
                                newSize = offset;
                                break;
                            case SeekOrigin.End:
                                newSize = sz - offset;
                                break;
                            case SeekOrigin.Current:
                            default:
                                newSize = pos + offset;
                                break;
                        }
                        if (newSize > sz) {
                            return this.SetSizeFlat(newSize) ? this.SeekFlat(offset, origin, false) : -1;
                        }
                        m_ErrorCode = ErrorFlags.ACCESS;
                        return -1;
                    }
                }
            }
            return seekResult;

        }

        bool SetSizeFlat(long size) {
            // Position is captured before anything closes so it can be restored after the reopen
            // below.
            bool bOpen = IsOpen;
            long curPos = bOpen ? this.Position : -1;

            if (bOpen && -1 == curPos) {
                return false;
            }

            // We do not allow increasing file more than 20000000 bytes
            if (size > (this.Size + 20000000)) {
                m_ErrorCode = ErrorFlags.TOO_LARGE;
                return false;
            }

            // Close flat file
            if (bOpen && !CloseFlat()) {
                return false;
            }

            //Set size
            var fileStream = new FileStream(m_FileName, FileMode.Open, FileAccess.ReadWrite);
            fileStream.SetLength(size);
            fileStream.Close();

            //Reopen file if it was open
            if (!bOpen) {
                return true;
            }

            //Open it
            if (!this.OpenFlat()) {
                return false;
            }

            if (this.SeekFlat(curPos, SeekOrigin.Begin, false) < 0) {
                return false;
            }
            return true;
        }

        int ReadDoc(byte[] buf, int count) {
            int bytesRead = -1;

            try {
                // Returns the bytes read, or -1 with COMPOUND when the stream throws.
                bytesRead = compoundDocStream.Read(buf, 0, count);
            } catch {
                m_ErrorCode = ErrorFlags.COMPOUND;
            }
            if (bytesRead == -1) {
                m_ErrorCode = Minerex.West.FileConverter.WordPerfectConverter.ErrorFlags.COMPOUND;
            }
            return bytesRead;
        }

        bool WriteDoc(byte[] buf, int count) {
            try {
                compoundDocStream.Write(buf, 0, count);
            } catch {
                m_ErrorCode = ErrorFlags.COMPOUND;
                return false;
            }
            return true;
        }

        long SeekDoc(long offset) {
            return this.SeekDoc(offset, SeekOrigin.Begin);
        }

        /// <summary>
        /// A failed seek returns 0 with COMPOUND set, so only LastError tells it apart from a move
        /// to the start.
        /// </summary>
        long SeekDoc(long offset, SeekOrigin origin) {
            long seekResult = 0;

            try {
                seekResult = compoundDocStream.Seek(offset, origin);
            } catch {
                m_ErrorCode = ErrorFlags.COMPOUND;
            }

            return seekResult;
        }

        bool SetSizeDoc(long size) {
            // Checks openness itself because the Size setter calls it directly, without going
            // through a public method's check.
            if (!IsOpen) {
                m_ErrorCode = ErrorFlags.NOTOPEN;
                return false;
            }

            try {
                compoundDocStream.SetLength(size);
            } catch {
                m_ErrorCode = ErrorFlags.COMPOUND;
                return false;
            }

            return true;
        }

        bool OpenDoc() {
            // close flat file
            if (IsFlat) {
                // Releases any flat stream so only the compound stream remains open.
                this.CloseFlat();
            }

            // Calculate access flags
            int mode = 0;

            bool bExists = !String.IsNullOrEmpty(m_FileName) && File.Exists(m_FileName);
            // STGM.CREATE mirrors the flat rules: OF_OVERWRITE always recreates, while OF_CREATE
            // recreates only a missing file.
            if ((!bExists && (flags & Consts.OF_CREATE) != 0)
                || (flags & Consts.OF_OVERWRITE) != 0) {
                mode |= (int)STGM.CREATE;
            }

            bool bRead = ((flags & Consts.OF_READ) != 0);
            bool bWrite = ((flags & Consts.OF_WRITE) != 0);
            // Any write access is TRANSACTED, so changes stay pending in the storage until
            // CloseDoc commits them.
            if (bRead && bWrite) {
                mode |= (int)(STGM.READWRITE | STGM.TRANSACTED);
            } else if (bRead) {
                mode |= (int)(STGM.READ);
            } else if (bWrite) {
                mode |= (int)(STGM.WRITE | STGM.TRANSACTED);
            }

            bool openForReading = ((flags & Consts.OF_SHARE_DENY_WRITE) != 0);
            bool openForWriting = ((flags & Consts.OF_SHARE_DENY_READ) != 0);
            // Unlike the flat path, setting neither share flag still denies writers here. Example:
            // OF_READ alone gives STGM.READ with SHARE_DENY_WRITE.
            if (openForReading && openForWriting) {
                mode |= (int)(STGM.SHARE_EXCLUSIVE);
            } else if (openForReading) {
                mode |= (int)(STGM.SHARE_DENY_WRITE);
            } else if (openForWriting) {
                mode |= (int)(STGM.SHARE_DENY_READ);
            } else {
                mode |= (int)(STGM.SHARE_DENY_WRITE);
            }

            var createStorageResult = CompoundDocMethods.StgOpenStorage(m_FileName, null, mode, IntPtr.Zero, 0, out compoundDocStorage);

            // A nonzero HRESULT means the storage could not be opened, for example because the
            // file is not a compound file.
            if (createStorageResult != 0) {
                m_ErrorCode = Minerex.West.FileConverter.WordPerfectConverter.ErrorFlags.COMPOUND;
                compoundDocStream = null;
                compoundDocStorage = null;
                return false;
            }

            // Stream mode passed to OpenStream below.
            if (bWrite) {
                // The mode is rebuilt for the inner stream, which is always opened exclusively,
                // read-write only when OF_WRITE was given.
                mode = (int)STGM.READWRITE;
            } else {
                mode = (int)STGM.READ;
            }
            mode |= (int)STGM.SHARE_EXCLUSIVE;

            IStream tempStream;
            // The document content lives in this named stream; a storage without it is reported as
            // COMPOUND.
            createStorageResult = compoundDocStorage.OpenStream("PerfectOffice_MAIN", IntPtr.Zero, (uint)mode, 0, out tempStream);

            if (createStorageResult != 0) {
                m_ErrorCode = Minerex.West.FileConverter.WordPerfectConverter.ErrorFlags.COMPOUND;
                compoundDocStream = null;
                compoundDocStorage = null;
                return false;
            }

            // The wrapper gives the COM stream the Stream API used by the Doc helpers; m_bFlat is
            // cleared next so IsOpen and Close route to the compound side.
            compoundDocStream = new CompoundDocStream(tempStream);
            m_bFlat = false;

            // Close here goes through CloseDoc because m_bFlat is already false.
            if (!this.IsWpFile()) {
                m_ErrorCode = Minerex.West.FileConverter.WordPerfectConverter.ErrorFlags.NOT_WP;
                this.Close();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs even when nothing is open, and nulls both fields either way, so it always reports
        /// success.
        /// </summary>
        bool CloseDoc() {
            // The stream is always closed; the storage is committed only when the file was modified.
            if (compoundDocStream != null)
                compoundDocStream.Close();
            compoundDocStream = null;

            if (m_bDirty == true && compoundDocStorage != null)
                compoundDocStorage.Commit((int)STGC.DEFAULT);

            if (compoundDocStorage != null) {
                // The runtime callable wrapper is released at once rather than left to the
                // finalizer, so the storage file is unlocked as soon as the document closes.
                GC.SuppressFinalize(compoundDocStorage);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(compoundDocStorage);
            }
            compoundDocStorage = null;

            return true;
        }

        bool CopyDocResetContent(string fileName) {
            IStorage pIDestStg = null;
            IStream pIDestStream = null;

            bool bRet = true;

            try {
                // STGM.CREATE replaces any existing file at the target; the storage is transacted,
                // so nothing is final until the storage commit below.
                CompoundDocMethods.StgCreateDocfile(fileName,
                    STGM.TRANSACTED | STGM.READWRITE
                    | STGM.SHARE_EXCLUSIVE | STGM.CREATE, 0, out pIDestStg);
                // Copies every element of the open storage with no exclusions, so streams other
                // than the main one keep their content.
                compoundDocStorage.CopyTo(0, (IntPtr)0, (IntPtr)0, pIDestStg);
                pIDestStg.OpenStream("PerfectOffice_MAIN", IntPtr.Zero, (uint)(STGM.READWRITE | STGM.SHARE_EXCLUSIVE), 0, out pIDestStream);
                // Only the main stream is emptied and then given the signature, so the copy is an
                // empty document with the source's other parts.
                pIDestStream.SetSize(0);

                var pre = WPPrefix;

                pIDestStream.Write(pre, pre.Length, IntPtr.Zero);

                // The stream is committed before its parent storage, because a transacted
                // storage's commit carries only what its children have already committed.
                pIDestStream.Commit((int)STGC.DEFAULT);
                pIDestStg.Commit((int)STGC.DEFAULT);
            } catch (System.Runtime.InteropServices.COMException) {
                m_ErrorCode = ErrorFlags.ACCESS;
                bRet = false;
            } finally {
                if (pIDestStream != null) {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(pIDestStream);
                }

                if (pIDestStg != null) {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(pIDestStg);
                }
            }
            return bRet;
        }
    }
}
