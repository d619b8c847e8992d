using System;
using System.IO;
using System.Text;

namespace Minerex.West.Ffc.FfcUtilities {
    /// <summary>
    /// Simple library component.
    /// Reads and writes characters and lines of PDF content stream.
    /// </summary>
    public class Astream : IDisposable
    {
        /// <summary>
        /// wraps the given stream
        /// </summary>
        /// <param name="theStream"></param>
        public Astream(Stream theStream)
        {
            myStm = theStream;
        }

        // PDF encoding
        private readonly static Encoding ourEnc = Encoding.ASCII;

        private Stream myStm;
        private bool myIsEof;

        /// <summary>
        /// Get if an attempt is done to read beyond the end 
        /// of the stream
        /// </summary>
        public bool IsEof
        {
            get 
            {
                return myIsEof;
            }
        }

        /// <summary>
        /// Read one character
        /// </summary>
        /// <returns>
        /// the character read. (char)short.MaxValue if eof
        /// </returns>
        public char Read()
        {
            if (myIsEof) {
                return (char)short.MaxValue;
            }
            // ReadByte returns -1 only at end of stream; the flag then stays set so later reads
            // return the sentinel without touching the stream again.
            int b = myStm.ReadByte();
            if (b < 0) {
                myIsEof = true;
                return (char)short.MaxValue;
            }
            // Each byte maps to one char 0..255, so a byte value never collides with the
            // (char)short.MaxValue sentinel.
            return (char)b;
        }

        /// <summary>
        /// Read some number of bytes from the stream, and convert them to a string
        /// </summary>
        /// <param name="theLen"></param>
        /// <returns></returns>
        public string Read(int theLen)
        {
            byte[] data = new byte[theLen];
            int byteNo = myStm.Read(data, 0, theLen);
            // A short read is treated as end of stream, although some streams may return fewer
            // bytes before their end.
            if (byteNo < theLen) {
                myIsEof = true;
            }
            // Only the bytes actually read are decoded; ASCII turns any byte above 127 into '?'.
            return ourEnc.GetString(data, 0, byteNo);
        }

        /// <summary>
        /// Get or set byte position
        /// </summary>
        public int Position
        {
            get 
            {
                // Truncates the stream's long position, so offsets beyond int.MaxValue are not
                // representable.
                return (int)myStm.Position;
            }
            set 
            {
                myStm.Position = value;
                // Seeking clears the end flag so reads work again after a jump back.
                myIsEof = false;
            }
        }

        /// <summary>
        /// Read, assuming that each line is terminated by '\n';
        /// '\r' characters are skipped
        /// </summary>
        /// <returns>
        /// a line without the EOL character(s)
        /// </returns>
        public string ReadLine()
        {
            StringBuilder strb = new StringBuilder();
            for (; ;) {
                char c = Read();
                // The flag is tested rather than the returned char, so a final line without '\n'
                // is still returned; at end of stream the result is an empty string.
                if ( myIsEof ) {
                    break;
                }
                // '\r' is dropped wherever it appears in the line, not only before '\n'.
                if ( c != '\r' && 
                     c != '\n') {
                    strb.Append(c);
                }
                if ( c == '\n' ) {
                    break;
                }
            }
            return strb.ToString();
        }

        /// <summary>
        /// Write one character
        /// </summary>
        /// <param name="c"></param>
        /// <returns>self</returns>
        public Astream Write(char c)
        {
            // Only the low byte of the char is written; characters above 255 lose their high bits.
            myStm.WriteByte((byte)c);
            return this;
        }

        /// <summary>
        /// Write text, using PDF encoding
        /// </summary>
        /// <param name="theStr"></param>
        /// <returns></returns>
        public Astream Write(string theStr)
        {
            // Null and empty strings write nothing.
            if ( theStr != null && theStr != "" ) {
                byte[] data = ourEnc.GetBytes(theStr);
                myStm.Write(data, 0, data.Length);
            }
            return this;
        }

        /// <summary>
        /// Write a string, terminating it with <cr><lf>
        /// </summary>
        /// <param name="theStr"></param>
        /// <returns></returns>
        public Astream WriteLine(string theStr)
        {
            Write(theStr);
            // Lines are always written with CR LF, while ReadLine accepts a bare LF too.
            myStm.WriteByte((byte)'\r'); 
            myStm.WriteByte((byte)'\n'); 
            return this;
        }

        /// <summary>
        /// Release resources
        /// </summary>
        public void Dispose()
        {
            myStm.Dispose();
        }
    }
}
