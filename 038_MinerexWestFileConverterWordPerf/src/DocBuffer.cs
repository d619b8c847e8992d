/*
 * Caches a document stream's bytes in memory as slices of DocSliceCell.RawDataMaxLength bytes,
 * held in a DocSliceList of at most 65 cells. Read and Write turn a byte offset into a slice
 * number and a position inside that slice, get slices through Fetch, and copy across slice
 * boundaries. Fetch loads a slice from the WpFile of the WPFileStream given to Open when it has no
 * data, and saves and drops the list's tail when the list is full. Changed slices are marked dirty
 * and written back at their slice offset only when evicted or when CommitChanges runs. Open must
 * come before any call that reaches the file.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Minerex.West.Ffc.FfcUtilities;

using System.Runtime.InteropServices.ComTypes;
namespace Minerex.West.FileConverter.WordPerfectConverter
{
    public class DocBuffer
    {
        /// <summary>
        /// Cache capacity: once the list holds this many cells, Fetch saves the tail slice if it is
        /// dirty and then removes it.
        /// </summary>
        private const int MaxSlicesInBuffer = 65;

        private DocSliceList   slicesList;
        private WPFileStream    fileStream;
        /// <summary>
        /// Slice number the file was last positioned on by SetOffset; -2 means no positioning since
        /// construction or Clear.
        /// </summary>
        private int             curSliceNo;

        #region Public members
        public DocBuffer()
        {
            slicesList = new DocSliceList();
            curSliceNo = -2;
        }

        /// <param name="stream">Stream class instance, where all data should be stored 
        /// located in memory.</param>
        public void Open(WPFileStream stream)
        {
            // Only the reference is kept, and StmSetOffset, StmWrite and StmRead all go through
            // stream.WpFile, so reads and writes that reach the file need Open first.
            fileStream = stream;
        }
        public void Clear()
        {
            // Cached slices are dropped without being saved, so dirty data not yet written by
            // SaveAll is discarded.
            slicesList.Clear();
            curSliceNo = -2;
        }
        public void CommitChanges()
        {
            // Dirty slices are written before the cache is emptied, so later reads fetch them
            // again from the file.
            SaveAll();
            Clear();
        }

        /// <summary>
        /// From newSize to the end all the sectors release, sector including
        /// newSize reduced.
        /// </summary>
        /// <param name="newSize"></param>
        public void CutStream(int newSize)
        {
            DocSliceCell current = (DocSliceCell)(slicesList.Head);
            DocSliceCell next;

            // Each slice is judged by its start offset. Example with a slice size of 6554: newSize
            // 10000 removes slices 2 and up, which start at 13108 or later, and slice 1, which
            // starts at 6554, keeps 3446 bytes if it held more.
            while (current != null)
            {
                // The next cell is taken before Remove can unlink the current one.
                next = (DocSliceCell)(current.GetNext());

                int curSliceOffset = current.SliceNumber * DocSliceCell.RawDataMaxLength;

                if (newSize <= curSliceOffset)
                    slicesList.Remove(current);
                else if (newSize < curSliceOffset + current.Length)
                {
                    ushort newLength = (ushort)(newSize - curSliceOffset);
                    current.SetBufferLength(newLength);
                }

                current = next;
            }
        }

        /// <summary>
        /// Increase size of stream to newSize.
        /// </summary>
        /// <param name="newSize"></param>
        public void ExpandStream(int newSize)
        {
            // Only the first slice in list order whose length is below the maximum is considered;
            // the loop ends at that slice whether or not it grows.
            for (DocSliceCell currentSlice = (DocSliceCell)(slicesList.Head); 
                              currentSlice != null; 
                              currentSlice = (DocSliceCell)(currentSlice.GetNext()))
            {
                ushort curSliceLength = currentSlice.Length;

                if (curSliceLength < DocSliceCell.RawDataMaxLength)
                {
                    // slice to expand found!
                    int curSliceOffset = currentSlice.SliceNumber * DocSliceCell.RawDataMaxLength;
                    int curSliceEnd = curSliceOffset + curSliceLength;

                    // This slice already reaches newSize, so nothing changes.
                    if (newSize <= curSliceEnd)
                        break;

                    // The length is capped at one slice. Example with 6554: slice 2 starts at
                    // 13108 and holds 100 bytes; newSize 14000 gives a new length of 892.
                    ushort newLength = (ushort)(Math.Min(newSize - curSliceOffset,
                                                         DocSliceCell.RawDataMaxLength));

                    currentSlice.SetBufferLength(newLength);

                    #region sync SliceCell data & ArrayList length
                    // The buffer is reallocated at the new length and the old bytes are copied, so
                    // Buffer.Length matches Length; the added bytes are zero.
                    byte[] newSliceRawData = new byte[newLength];
                    Array.Copy(currentSlice.Buffer, 0, newSliceRawData, 0, curSliceLength);
                    currentSlice.Buffer = newSliceRawData;
                    #endregion

                    // Marked dirty so the grown slice is saved on eviction or commit.
                    currentSlice.SetDirty();

                    break;
                }
            }
        }

        /// <summary>
        /// DocStm::Read - read a number of bytes from the offset
        /// (preserving the current offset value).
        /// Since the stream consists of SliceCells of 6554 bytes, the 
        /// appropriate slice is fetched from the buffer along with the 
        /// subsequent ones until expected bytes amount is read or the 
        /// cluster gets over.
        /// </summary>
        /// <param name="offset">a position in SLicesList object</param>
        /// <param name="len">amount of bytes to read</param>
        /// <param name="data">buffer to read to</param>
        /// <returns></returns>
        public uint Read(int offset, uint len, byte[] data)
        {
            // Returns the number of bytes copied into data, which is less than len when the data
            // ends first.
            uint origLen = len;

            // locate cell and position inside it
            int firstSlNo = GetSliceNo(offset);
            DocSliceCell firstSlice = Fetch(firstSlNo);
            ushort firstSlOffset = GetSliceOffset(offset, firstSlNo);

            // if fetched slice contains at least one byte from read range...
            if (firstSlice.Length > firstSlOffset)
            {
                // define the number of bytes available in a cell...
                ushort readLen = (ushort)(firstSlice.Length - firstSlOffset);
                readLen = (ushort)Math.Min(len, readLen);

                Array.Copy(firstSlice.Buffer, firstSlOffset, data, 0, readLen);

                len -= readLen;

                uint offset2 = readLen;

                // A slice shorter than the maximum counts as the end of the data, so reading moves
                // on to the next slice only while the current one is full.
                while (len != 0 && (firstSlice.Length == DocSliceCell.RawDataMaxLength) && (len != 0))
                {
                    firstSlice = Fetch(++firstSlNo);

                    readLen = (ushort)Math.Min(len, (uint)firstSlice.Length);

                    // offset2 is how far into data the copy has reached.
                    Array.Copy(firstSlice.Buffer, 0, data, offset2, readLen);

                    len -= readLen;

                    offset2 += readLen;
                }//read from several subsequent slices
            }//read

            return (origLen - len);
        }//Read()

        public uint Write(int offset, uint len, byte[] data)
        {
            // Write stores all len bytes, fetching further slices as needed, and returns len;
            // slice lengths only grow here.
            uint origLen = len;

            // locate cell and position inside it
            int firstSlNo = GetSliceNo(offset);
            DocSliceCell firstSlice = Fetch(firstSlNo);
            ushort firstSlOffset = GetSliceOffset(offset, firstSlNo);

            #region Put data into a first slice cell...
            // Room left in the first slice from the position inside it. Example with 6554: offset
            // 6500 is slice 0, position 6500, so 54 bytes go there and the rest starts slice 1.
            ushort dataFitsToSlice = (ushort)(DocSliceCell.RawDataMaxLength - firstSlOffset);
            dataFitsToSlice = (ushort)Math.Min(len, dataFitsToSlice);

            Array.Copy(data, 0, firstSlice.Buffer, firstSlOffset, dataFitsToSlice);

            // The length grows only when the write reaches past the slice's current end;
            // overwriting bytes inside the slice keeps its length.
            if ((firstSlOffset + dataFitsToSlice) > firstSlice.Length)
                firstSlice.SetBufferLength((ushort)(firstSlOffset + dataFitsToSlice));

            len -= dataFitsToSlice;

            uint offset2 = dataFitsToSlice;

            // Marked dirty so the change reaches the file on eviction or commit.
            firstSlice.SetDirty();
            #endregion

            while (len != 0)
            {
                firstSlice = Fetch(++firstSlNo);

                dataFitsToSlice = (ushort)Math.Min(len, DocSliceCell.RawDataMaxLength);

                Array.Copy(data, offset2, firstSlice.Buffer, 0, dataFitsToSlice);

                if (dataFitsToSlice > firstSlice.Length)
                    firstSlice.SetBufferLength(dataFitsToSlice);

                len -= dataFitsToSlice;
                offset2 += dataFitsToSlice;

                firstSlice.SetDirty();
            }//write into several subsequent slices

            return (origLen - len);
        }//WriteBuf()
        #endregion

        #region Private members

        #region private static helpers goes here
        /// <summary>
        /// Integer division: offsets 0 to RawDataMaxLength-1 fall in slice 0.
        /// </summary>
        private static  int     GetSliceNo(int offset)
        {
            return (offset / DocSliceCell.RawDataMaxLength);
        }

        /// <summary>
        /// Position inside the slice; it is below RawDataMaxLength when sliceNo came from
        /// GetSliceNo for the same offset.
        /// </summary>
        private static  ushort  GetSliceOffset(int offset, int sliceNo)
        {
            return (ushort)(offset - sliceNo * DocSliceCell.RawDataMaxLength);
        }
        #endregion

        /// <summary>
        /// DocStm::SaveSlice. SliceCells are written into the file  
        /// if "Dirty' flag is set
        /// </summary>
        private void SaveSlice(ref DocSliceCell slice)
        {
            // Clean slices are skipped; a dirty one is written at its own slice offset with Length
            // bytes and then marked clean.
            if (slice.IsDirty)
            {
                SetOffset(slice.SliceNumber);
                StmWrite(slice.Buffer, slice.Length);
                slice.ClearDirty();
            }
        }

        /// <summary>
        /// DocStm::ReadSlice. SliceCell is read from the file and its
        /// length is set to the number of bytes read.
        /// </summary>
        private void ReadSlice(ref DocSliceCell slice)
        {
            // The slice's length becomes the byte count the file actually returned for it.
            SetOffset(slice.SliceNumber);
            slice.SetBufferLength(StmRead(slice.Buffer));
        }

        /// <summary>
        /// DocStm::Setoffset - Put an offset as an multiple of 6554.
        /// </summary>
        private void SetOffset(int sliceNo)
        {
            // Slices lie back to back in the file, so slice n starts at n times RawDataMaxLength.
            int offset = sliceNo * DocSliceCell.RawDataMaxLength;

            StmSetOffset(offset);

            curSliceNo = sliceNo;
        }

        private void StmSetOffset(int offset)
        {
            DocWpFile wpFile = fileStream.WpFile;

            // A flat file is first grown to the target offset so the seek can land past its
            // current end.
            if (wpFile.IsFlat && offset > wpFile.Size) 
                wpFile.Size = offset;

            long res = fileStream.WpFile.Seek(offset, System.IO.SeekOrigin.Begin);
            
            // Any seek that does not land exactly on offset throws, naming the file and adding a
            // compound-format note when LastError says so.
            if (res == -1 || res != offset)
            {
                throw new Exception(string.Format("Can't stand at offset {0}" +
                                                  "in {1} in {2}{2}", offset, wpFile.WPFileName, 
                                                  wpFile.LastError == ErrorFlags.COMPOUND? " (Compound format).": "."));
            }
        }

        private void StmWrite(byte[] buf)
        {
            StmWrite(buf, DocSliceCell.RawDataMaxLength);
        }

        private void StmWrite(byte[] buf, ushort len)
        {
            DocWpFile wpFile = fileStream.WpFile;
            
            if (!wpFile.Write(buf, len))
            {
                throw new Exception(string.Format("Can't write {0} bytes into {1}{2}", len, wpFile.WPFileName,
                                                  wpFile.LastError == ErrorFlags.COMPOUND ? " (Compound format)." : "."));
            }
        }
        private ushort StmRead(byte[] buf)
        {
            return StmRead(buf, DocSliceCell.RawDataMaxLength);
        }

        private ushort StmRead(byte[] buf, ushort len)
        {
            DocWpFile wpFile = fileStream.WpFile;
            
            // A result of -1 means failure; any other count is returned cast to ushort.
            int red = wpFile.Read(buf, len);

            if (red == -1)
            {
                throw new Exception(string.Format("Can't read {0} bytes from {1}{2}", len, wpFile.WPFileName,
                                                  wpFile.LastError == ErrorFlags.COMPOUND ? " (Compound format)." : "."));
            }

            return (ushort)red;
        }
        private DocSliceCell Fetch(int sliceNo)
        {
            // The cell for sliceNo is obtained before the size check, so the tail is saved if
            // dirty and removed once the list reaches 65.
            DocSliceCell buffer = slicesList.GetNew(sliceNo);

            if (slicesList.Length == MaxSlicesInBuffer)
            {
                DocSliceCell discard = (DocSliceCell)(slicesList.Tail);
                SaveSlice(ref discard);
                slicesList.Remove(discard);
            }

            // A zero length means the cell holds no data yet, so it is read from the file.
            if (buffer.Length == 0)
                ReadSlice(ref buffer);

            return buffer;
        }//Fetch()
        #endregion

        
        private void SaveAll()
        {
            // Walks every cached slice; SaveSlice writes only the dirty ones.
            for (DocSliceCell currentSlice = (DocSliceCell)(slicesList.Head);
                          currentSlice != null;
                          currentSlice = (DocSliceCell)(currentSlice.GetNext()))
            {
                SaveSlice(ref currentSlice);
            }
        }

        private IStream GetStmHandle()
        {
            return null;
        }

        private string GetStmName()
        {
            // Name of the stream passed to Open.
            return fileStream.StreamName;
        }

        private string GetDocStorName()
        {
            return string.Empty;
        }

        private string GetDocStorFileName()
        {
            return string.Empty;
        }
    }//DocBuffer
}
