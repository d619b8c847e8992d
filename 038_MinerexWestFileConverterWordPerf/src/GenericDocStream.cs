using System;
using System.IO;
using System.Text;

using Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    public abstract class GenericDocStream : IDisposable
    {
        //Protected Data Members 
        //
        protected string streamName;
        protected int currentOffset;
        protected bool writeMode;
        protected bool changed;

        public string StreamName { get { return streamName; } set { streamName = value; } }
        public int CurrentOffset { get { return currentOffset; } set { currentOffset = value; } }
        public bool WriteMode { get { return writeMode; } set { writeMode = value; } }
        public bool IsChanged { get { return changed; } set { changed = value; } }
        public bool ReadOnly { get { return !writeMode; } }

        public GenericDocStream() : this(string.Empty)
        {
        }

        public GenericDocStream(string stmName)
        {
            CurrentOffset = 0;
            WriteMode = false;
            IsChanged = false;

            if (!string.IsNullOrEmpty(stmName))
            {
                // Stream names are truncated to at most 40 characters.
                if(stmName.Length < 40)
                    StreamName = stmName;
                else
                    StreamName = stmName.Substring(0, 40);
            }
            else
                ClearStmName();
        }//GenericDocStream()


        public virtual void Dispose()
        {
            Close();
        }

        //
        // Public Member Functions
        //

        public virtual void Open(string StmName)
        {
        }

        public virtual void Open()
        {
            // Default buffer length of 512 bytes.
            Open(512);
        }

        /// <summary>
        /// Open the WordStream for reading or writing, must be called first.
        /// </summary>
        public virtual void Open(ushort BufLen)
        {
        }

        /// <summary>
        /// Jump(), Current value of current Offset is increased by bytes amount (can be wrong)
        /// then the Seek from beginning is called for checking.
        /// Values 'bytes' can be both positive and negative.
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public abstract int Jump(int bytes);
        public abstract bool IsOpen();

        /// <summary>
        /// JumpEndForWrite() prepare for overwrite a stream and return current offset.
        /// The function doesn't truncate the length of stream but current offset is equal 
        /// to the end of stream.
        /// </summary>
        /// <returns></returns>
        public abstract int JumpEndForWrite();

        protected abstract void StandAtOffset(int currentOffset);
        protected abstract uint ReadBuf(byte[] buf, int len);
        protected abstract uint ReadBuf(byte[] buf, int len, bool strict);
        protected abstract uint ReadBuf(ref object ob, int len);
        protected abstract uint ReadBuf(ref object ob, int len, bool strict);
        protected abstract uint WriteBuf(byte[] buf, uint len);

        public void Read(out byte data)
        {
            data = (byte)0x00;

            byte[] tByte = new byte[1];

            ReadBuf(tByte, 1);
            data = tByte[0];
        }
        public uint Read(out byte data, int len, bool strict)
        {
            data = (byte)0x00;
            uint nBytesRead = 0;

            // Only the first byte is kept, so len should be 1 here.
            byte[] tByte = new byte[1];//if tInt is used => Lo byte is cut off

            nBytesRead = ReadBuf(tByte, len, strict);
            data = tByte[0];

            return nBytesRead;
        }

        public void Read(out short data)
        {
            data = (short)0;

            byte[] tByte = new byte[2];

            ReadBuf(tByte, 2);
            // BitConverter uses the machine byte order, little-endian on the usual .NET platforms.
            data = BitConverter.ToInt16(tByte, 0);
        }

        public void Read(out ushort data)
        {
            data = (ushort)0;

            byte[] tByte = new byte[2];

            ReadBuf(tByte, 2);//if read byte by byte, Hi byte is not included
            data = BitConverter.ToUInt16(tByte, 0);
        }

        public void Read(out char data)
        {
            data = (char)0;

            byte[] tByte = new byte[2];

            ReadBuf(tByte
                    , 2);

            data = BitConverter.ToChar(tByte, 0);
        }//Read()

        public void Read(out int data)
        {
            data = 0;

            byte[] tByte = new byte[4];

            ReadBuf(tByte, 4);
            data = BitConverter.ToInt32(tByte, 0);
        }

        public void Read(out uint data)
        {
            data = 0;

            byte[] tByte = new byte[4];

            ReadBuf(tByte, 4);
            data = BitConverter.ToUInt32(tByte, 0);
        }

        public void Read(out long data)
        {
            data = 0;

            byte[] tByte = new byte[8];

            ReadBuf(tByte, 8);
            data = BitConverter.ToInt64(tByte, 0);
        }

        public void Read(out ulong data)
        {
            data = 0;

            byte[] tByte = new byte[8];

            ReadBuf(tByte, 8);
            data = BitConverter.ToUInt64(tByte, 0);
        }

        public bool Read(out string data, int stringLength)
        {
            byte[] byteArray = new byte[stringLength];

            Read(byteArray, stringLength);

            // Decodes with the system ANSI code page, so one byte maps to one character for
            // single-byte pages.
            data = Encoding.Default.GetString(byteArray);

            return true;
        }

        public uint Read(byte[] data, int len)
        {
            return Read(data, len, true);
        }
        public uint Read(byte[] data, int len, bool strict)
        {
            return ReadBuf(data, len, strict);
        }
        public uint Read(ref object ob, int len)
        {
            return Read(ref ob, len, true);
        }
        public uint Read(ref object ob, int len, bool strict)
        {
            return ReadBuf(ref ob, len, strict);
        }

        public void Write(int data)
        {
            Write(BitConverter.GetBytes(data), 4);
        }

        public void Write(uint data)
        {
            Write(BitConverter.GetBytes(data), 4);
        }

        public void Write(short data)
        {
            Write(BitConverter.GetBytes(data), 2);
        }

        public void Write(ushort data)
        {
            Write(BitConverter.GetBytes(data), 2);
        }

        public void Write(sbyte data)
        {
            // Writes only the low byte of the two-byte conversion.
            Write(BitConverter.GetBytes((short)data), 1);
        }

        public void Write(byte data)
        {
            Write(BitConverter.GetBytes((short)data), 1);
        }

        public void Write(byte[] data, uint len)
        {
            WriteBuf(data, len);
        }
        public void WriteString(string str)
        {
            // Non-ASCII characters become '?' under ASCII encoding.
            byte[] byteString = Encoding.ASCII.GetBytes(str);
            Write(byteString, (uint)byteString.Length);
        }

        public void WriteNumb(int no)
        {
            string str = String.Format("{0:D}", no);
            WriteString(str);
        }

        public void WriteNumb(uint no)
        {
            string str = new string(new char[15]);
            str = String.Format("{0:D}", no);
            WriteString(str);
        }

        public void WriteNumb(short no)
        {
            string str = new string(new char[8]);
            str = String.Format("{0:D}", no);
            WriteString(str);
        }

        public void WriteNumb(ushort no)    // USHORT write as string  !
        {
            string str = new string(new char[8]);
            str = String.Format("{0:D}", no);
            WriteString(str);
        }

        public void WriteNumb(sbyte no)  // CHAR  write as string  !
        {
            WriteNumb((short)no);
        }

        public void WriteNumb(byte no)  // UCHAR write as string  !
        {
            WriteNumb((ushort)no);
        }

        public void SetWriteOffset(int Offset)
        {
            StandAtOffset(Offset);
            SetWriteMode();
        }
        public virtual void SetChanged()
        {
            changed = true;
        }

        public virtual void ClearChanged()
        {
            changed = false;
        }

        /// <summary>
        /// Always leaves write mode, even if it was set.
        /// </summary>
        public void SetReadOffset(int offset)
        {
            CurrentOffset = offset;
            StandAtOffset(CurrentOffset); //Reset stream pointer
            writeMode = false;
        }

        public virtual void Close()
        {
            ClearStmName();
            CurrentOffset = 0;
            WriteMode = false;
            IsChanged = false;
        }

        /// <summary>
        /// Return a string stored in the stream from the position offsetBegin 
        /// to the position offsetEnd.
        /// For example: after previous stream.SetReadOffset(offsetBegin)
        /// this function return whole string between offsetBegin and offsetEnd,
        /// including terminating zero.
        /// </summary>
        /// <param name="offsetBegin">Offset of beginning of string</param>
        /// <param name="offsetEnd">Ending position of string.</param>
        /// <returns></returns>
        public string MakeString(int offsetBegin, int offsetEnd)
        {
            string     tempStr = String.Empty;

            int currentOffset = CurrentOffset;
            SetReadOffset(offsetBegin);
            // Reads offsetEnd - offsetBegin bytes, then restores the previous read position.
            Read(out tempStr, offsetEnd - offsetBegin);
            SetReadOffset(currentOffset);

            return tempStr;
        }
        public string MakeStringX(int OffBegin, int OffEnd)
        {
            return string.Empty;
        }

        /// <summary>
        /// Copy bytes from Source to Destination.
        /// Source must be of the type of GenericDocStream too.
        /// Function return value is number of bytes are copied.
        /// </summary>
        /// <param name="StmG"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public uint CopyFrom(GenericDocStream StmG, uint len)
        {
            return CopyFrom(StmG, len, true);
        }
        public uint CopyFrom(GenericDocStream StmG, uint len, bool strict)
        {
            uint Result = 0;
            uint curLen = 0;
            uint resLen = 0;

            // Stops when the source returns fewer bytes than asked, i.e. source end or a short
            // read.
            while (len != 0 && Result == curLen)
            {
                // Copies in blocks of at most 300 bytes, e.g. 700 bytes go as 300, 300, 100.
                curLen = (ushort)Math.Min(len, 300);

                byte[] data = new byte[300];

                Result = (ushort)StmG.Read(data, (int)curLen, strict);
                if (Result > 0)
                {
                    Write(data, Result);
                    resLen += Result;
                }

                len -= Result;
            }
            return resLen;
        }//Copy()

        /// <summary>
        /// If current offset is odd it is increased by one.
        /// </summary>
        public void SetReadEven()
        {
            if( (CurrentOffset % 2) != 0 )
                SetReadOffset(CurrentOffset+1);
        }

        /// <summary>
        /// If current offset is even it is increased by one.
        /// </summary>
        public void SetReadOdd()
        {
            if( (CurrentOffset % 2) == 0 )
                SetReadOffset(CurrentOffset+1);
        }

        public void DumpMem()
        {
            DumpMem(1000);
        }

        public void DumpMem(ushort Bytes)
        {
            // Reads 2 bytes per iteration, so 1000 iterations move 2000 bytes before restoring the
            // offset.
            int CurrentOffset = this.CurrentOffset;

            for(ushort i = 0; i < Bytes; i++)
            {
                short tempShort = 0;
                Read(out tempShort);
            }

            SetReadOffset(CurrentOffset);
        }

        protected void ClearStmName()
        {
            StreamName = String.Empty;
        }

        /// <summary>
        /// Throws when the offset reached after a jump differs from the old offset plus bytes.
        /// </summary>
        protected void SetOffsetAfterJump(int offsetNew, int bytes)
        {
            int     curOffs = CurrentOffset;
            int     testOffs = curOffs + bytes;

            CurrentOffset = offsetNew;

            // The message reports the offset before the jump.
            if(testOffs != CurrentOffset)
            {
                throw new Exception(string.Format("Byte counter became wrong{0}for Stream {1}", curOffs, StreamName));
            }
        }

        /// <summary>
        /// Leaving write mode re-seeks the underlying stream to the logical offset before reading.
        /// </summary>
        protected void SetReadMode()
        {
            if(writeMode)
            {
                StandAtOffset(CurrentOffset);
                writeMode = false;
            }
        }

        protected void SetWriteMode()
        {
            writeMode = true;
        }
    }
}
