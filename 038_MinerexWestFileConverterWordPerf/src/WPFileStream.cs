using System;
using System.IO;
using System.Reflection;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    /// <summary>
    /// WordPerfect/WPFC file open/close/peek
    /// </summary>
    /// 
    public class WPFileStream : GenericDocStream
    {
        #region Fields, Constructors

        /// <summary>
        /// Encapsulated WPFile
        /// </summary>
        private DocWpFile wpFile;
        /// <summary>
        /// Offset => length()
        /// </summary>
        private int standAt;
        /// <summary>
        /// Segmented buffer
        /// </summary>
        private DocBuffer buffer;
        /// <summary>
        /// Underlying DocFile size
        /// </summary>
        private int streamSize;

        /// <summary>
        /// Underluing WPFile
        /// </summary>
        public DocWpFile WpFile
        {
            get
            {
                return wpFile;
            }
        }

        public WPFileStream (string fileName) : this (fileName, 0)
        {
        }

        public WPFileStream ():this (string.Empty, 0)
        {
        }

        /// <summary>
        /// Initializes the WPFileStream
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <param name="flags">Combination of operations flags</param>
        public WPFileStream(string fileName, uint flags)
            : base("Not opened")
        {
            wpFile = new DocWpFile();
            buffer = new DocBuffer();
            // Stays 0 until a file is opened, so an unopened stream reports an empty size.
            streamSize = 0;
            if (!string.IsNullOrEmpty(fileName))
            {
                Open(fileName, flags);
            }
        }
        #endregion

        /// <summary>
        /// Opens the underlying DocWPFile
        /// </summary>
        /// <param name="fileName">File name </param>
        /// <param name="flags">Combination of open flags</param>
        public void Open(string fileName, uint flags)
        {
            if (wpFile.Open(fileName, flags) == false)
            {
                // Open failures become exceptions carrying the underlying error text.
                throw new Exception(wpFile.GetErrorExplanation());
            }
            streamSize = (int)wpFile.Size;
            // The buffer is attached only after the size is known.
            buffer.Open(this);

            int L = fileName.Length;
            if (L < WPFFCConstants.MAX_STM_NAME)
            {
                StreamName = fileName;
                return;
            }
            // Long names are shortened for display: 18 characters are cut from the end and "..."
            // is added, so a 50-character name shows as 32 plus "...".
            const ushort LEN_EXTRA = 18;

            StreamName = fileName.Substring(0, L - LEN_EXTRA) + "...";
        }
        /// <summary>
        /// Jumps to the nth position in the file.
        /// </summary>
        /// <param name="bytesToSkip">Number of bytes to skip, can be negative</param>
        /// <returns>New position</returns>
        public override int Jump (int bytesToSkip)
        {
            standAt += bytesToSkip;
            if (ReadOnly)
            {
                // In read mode the jump also moves the read offset; in write mode only the write
                // position moves.
                SetOffsetAfterJump (standAt, bytesToSkip);
            }
            return standAt;
        }


        /// <summary>
        /// Closes the stream - Let the destructor do the rest
        /// </summary>
        public override void Close()
        {
            // try to flush buffer
            buffer.CommitChanges();

            // File itself may deal with reading/writing itself
            wpFile.Close();

            // Deletes the buffer
            base.Close();
        }

        /// <summary>
        /// Tests if the file is open
        /// </summary>
        /// <returns>True if the file is open</returns>
        public override bool IsOpen()
        {
            return WpFile.IsOpen;
        }

        /// <summary>
        /// Sets the write mode and jump to the end of the file
        /// </summary>
        /// <returns>position pointing to the end of the file</returns>
        public override int JumpEndForWrite()
        {
            // Appending depends on this order: write mode first, then standAt set to the current
            // size.
            SetWriteMode();
            standAt = streamSize;
            return streamSize;
        }
        /// <summary>
        /// Changes the underlying file size. 
        /// New data  - nulls
        /// Jumps to the end of the file
        /// Currently WF limitations: 32768 bytes
        /// </summary>
        /// <param name="Size">New length</param>
        public void SetSize (int Size)
        {
            // Same size is a no-op and does not mark the stream changed.
            if (Size == streamSize)
            {
                return;
            }
            if (wpFile.SetSize (Size) == false)
            {
                string s = wpFile.GetErrorExplanation();
                throw new Exception (String.Format ("Can't change size of {0} {1}", 
                                                    wpFile.WPFileName, s));
            }
            // The buffer is resized only after the file itself accepted the new size, so the two
            // stay in step.
            if (Size < streamSize)
            {
                buffer.CutStream (Size);
            }
            else
            {
                buffer.ExpandStream (Size);
            }
            streamSize = Size;
            SetChanged();
        }

        /// <summary>
        /// Deletes the file
        /// </summary>
        public void RemoveFile ()
        {
            buffer.Clear();
            if (wpFile.Close (true) == false)
            {
                throw new Exception (String.Format ("Can't delete  {0}", 
                                                    wpFile.WPFileName));
            }
        }

        /// <summary>
        /// A peer stream is to be created/recreated with a file name
        /// </summary>
        /// <param name="tmpFileName">Name of peer file</param>
        /// <returns>WPFileStream instance</returns>
        public WPFileStream MakeTempStream (string tmpFileName)
        {
            // The peer file is created empty and reopened with this stream's flags.
            if (wpFile.SmartCreateEmpty (tmpFileName) == false)
            {
                throw new Exception (String.Format ("Can't delete  {0},{1}",
                                    tmpFileName, 
                                    wpFile.GetErrorExplanation()));
            }
            WPFileStream s1 = new WPFileStream (tmpFileName, wpFile.Flags);
            return s1;
        }

        public WPFileStream MakeTempStream ()
        {
            // Always null; callers must use the overload with a name.
            return null;
        }

        /// <summary>
        /// Assigns the current position in the file
        /// </summary>
        /// <param name="currentOffset">New position</param>
        protected override void StandAtOffset(int currentOffset)
        {
            standAt = currentOffset;
        }

        #region Reading from file

        protected override uint ReadBuf(byte[] buf, int len)
        {
            return ReadBuf(buf, len, true);
        }

        protected override uint ReadBuf(byte[] buf, int len, bool bStrict)
        {
            SetReadMode();

            // The buffer may return fewer bytes at end of file; the offset moves only by what was
            // read.
            uint bytesRead = buffer.Read(currentOffset, (uint)len, buf);
            currentOffset += (int)bytesRead;
            StandAtOffset(currentOffset);

            // Strict mode throws on a short read, after the offset has already moved.
            if (bStrict && bytesRead !=  len)
                throw new Exception(string.Format("Can't read {0} bytes from {1}-- End of file.", len, WpFile.WPFileName));
            return bytesRead;
        }

        protected override uint ReadBuf(ref object ob, int len)
        {
            return ReadBuf(ref ob, len, true);
        }

        protected override uint ReadBuf(ref object ob, int len, bool strict)
        {
            SetReadMode();

            uint bytesRead = 0;
            byte[] rawDataArray = new byte[len];

            bytesRead = buffer.Read(currentOffset, (uint)len, rawDataArray);
            currentOffset += (int)bytesRead;
            StandAtOffset(currentOffset);

            if (strict && bytesRead != len)
                throw new Exception(string.Format("Can't read {0} bytes from {1}-- End of file.", len, WpFile.WPFileName));

            // The first four bytes (fewer in a shorter record) are decoded as a length here, but the
            // value is not used later.
            var result = new byte[4];
            Array.Copy(rawDataArray, result, Math.Min(result.Length, rawDataArray.Length));
            var recLength = BitConverter.ToInt32(result, 0);

            //looks through properties to split up bytes that were just read in, so they can be set individually.
            //see readattribute class prob.
            PropertyInfo[] propInfos = Util.GetReadAttributeProperties(ob);
            // Properties are filled in reflection order, each taking FieldLength bytes; a property
            // without ReadAttribute makes readAttrib null.
            int start = 0;
            foreach (PropertyInfo info in propInfos)
            {
                ReadAttribute readAttrib = Util.GetReadAtribute(info);
                int offsetValue = readAttrib.FieldLength;

                byte[] internalData = new byte[offsetValue];
                Array.Copy(rawDataArray, start, internalData, 0, internalData.Length);

                info.SetValue(ob, Util.GetValueFromBuf(info, internalData), null);

                start += offsetValue;
            }
            return bytesRead;
        }

        #endregion Reading from file

        #region Writing to file

        /// <summary>
        /// An abstract function to write bytes to file
        /// Invalid for files, opened in read-only mode
        /// </summary>
        /// <param name="buf">Bytes array with data</param>
        /// <param name="len">No of bytes to copy from the byte array to the file</param>
        /// <returns>No of bytes written</returns>
        protected override uint WriteBuf(byte[] buf, uint len)
        {
            SetWriteMode();
            buffer.Write(standAt, len, buf);
            // The size grows only when the write passes the old end, as UpdateSize takes the
            // maximum.
            StandAtOffset(standAt + (int)len);
            UpdateSize();
            SetChanged();
            return len;
        }

        private void UpdateSize()
        {
            streamSize = Math.Max (streamSize, standAt);
        }

        #endregion Writing to file

    }
}
