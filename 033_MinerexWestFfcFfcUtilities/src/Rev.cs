/*
 * One revision of a byte stream: at source position Pos, SrcLen bytes are replaced by the first
 * TarLen bytes of Buf. A deletion has TarLen 0, and an insertion has SrcLen 0. ConcatenateWith
 * merges a following revision into this one, so adjacent edits become a single replacement.
 */
#region

using System.Text;

#endregion

namespace Minerex.West.Ffc.FfcUtilities
{
    /// <summary>Revision, part of RevTab.</summary>
    /// <remarks>Mimic (only partly) a struct, but hide behind class agents.</remarks>
    public class Rev
    {
        private static readonly ASCIIEncoding ourEnc = new ASCIIEncoding();
        private byte[] myBuf;
        private int myPos;
        private int mySrcLen;
        private int myTarLen;

        public Rev(int thePos, int theSrcLen, int theTarLen,
                   byte[] theBuf)
        {
            myPos = thePos;
            mySrcLen = theSrcLen;
            myTarLen = theTarLen;
            myBuf = theBuf;
        }

        public byte[] Buf
        {
            get { return myBuf; }
        }

        public int Pos
        {
            get { return myPos; }
        }

        public int SrcLen
        {
            get { return mySrcLen; }
        }

        public int TarLen
        {
            get { return myTarLen; }
        }

        /// <summary>
        /// Appends theRev's replacement bytes after this one's and adds both lengths, keeping Pos;
        /// e.g. SrcLen 2, TarLen 3 merged with SrcLen 4, TarLen 1 gives SrcLen 6, TarLen 4.
        /// </summary>
        public void ConcatenateWith(Rev theRev)
        {
            if (theRev.myTarLen != 0)
            {
                byte[] theBuf = myBuf;
                if (myTarLen != 0)
                {
                    myBuf = new byte[myTarLen + theRev.myTarLen];
                    System.Array.Copy(theBuf, 0, myBuf, 0, myTarLen);
                    System.Array.Copy(theRev.myBuf, 0, myBuf, myTarLen, theRev.myTarLen);
                }
                else
                {
                    // When this revision has no bytes yet, it shares theRev's array itself rather
                    // than a copy.
                    myBuf = theRev.myBuf;
                }
            }
            mySrcLen += theRev.mySrcLen;
            myTarLen += theRev.myTarLen;
        }

        public override string ToString()
        {
            return "Pos: " + myPos + ", Src Len: " + mySrcLen
                   + ", Tar Len: " + myTarLen
                   + (myBuf == null ? "<null>" : ": <" + ourEnc.GetString(myBuf) + ">");
        }
    }
}
