/*
 * Copies or skips stream bytes through one static 10000-byte buffer, writing each chunk as soon as
 * it is read.
 */
using System;
using System.IO;

namespace Minerex.West.Ffc.FfcUtilities
{
    public class Stm
    {
        static int ourBufSize = 10000;
        static byte[] ourBuf = new byte[ourBufSize];

        public static long Copy(Stream theSrc, Stream theTar)
        {
            var cnt = 0;
            long total = 0;
            while ((cnt = theSrc.Read(ourBuf, 0, ourBufSize)) > 0)
            {
                theTar.Write(ourBuf, 0, cnt);
                total += cnt;
            }
            return total;
        }

        /// <summary>
        /// Stops after theLen bytes or at end of source, whichever comes first, asking Read for no
        /// more than remains; theLen 25000 reads 10000, 10000, then 5000.
        /// </summary>
        public static int Copy(Stream theSrc, Stream theTar, int theLen)
        {
            var cnt = 0;
            var total = 0;
            while (theLen > 0 && (cnt = theSrc.Read(ourBuf, 0, Math.Min(theLen, ourBufSize))) > 0)
            {
                theTar.Write(ourBuf, 0, cnt);
                total += cnt;
                theLen -= cnt;
            }
            return total;
        }

        /// <summary>
        /// Discards instead of seeking, so it also works on non-seekable streams; returns the bytes
        /// actually skipped.
        /// </summary>
        public static int Skip(Stream theSrc, int theLen)
        {
            var cnt = 0;
            var total = 0;
            while (theLen > 0 && (cnt = theSrc.Read(ourBuf, 0, Math.Min(theLen, ourBufSize))) > 0)
            {
                theLen -= cnt;
                total += cnt;
            }
            return total;
        }
    }
}
