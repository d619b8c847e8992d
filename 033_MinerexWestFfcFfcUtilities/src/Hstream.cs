/*
 * Reads a stream one byte at a time, skipping bytes listed in an exclusion set, and lets callers
 * step back over recently read bytes and read them again. PrepareNext fetches a one-byte
 * lookahead. Read moves it into a ring buffer that holds the last theHistLen bytes along with
 * their raw stream offsets, and Back and PosPrev index backwards into that ring. While myShiftBack
 * is positive, Read replays history without touching the stream, and Pos tracks the raw offset of
 * the byte that Read will return next.
 */
using System;
using System.IO;

namespace Minerex.West.Ffc.FfcUtilities
{
    public class Hstream : IDisposable
    {
        int myHistLen = 50;
        /// <summary>
        /// Starts at -1 so that the first ReadByte makes it 0. It counts every raw byte, excluded
        /// ones included, so the positions are real stream offsets.
        /// </summary>
        int myNextPos = -1;  //Position of next byte to be read from myStm
        byte[] myExcluded;

        //Internals
        private Stream myStm;

        private byte[] myHistBytes;
        private int[] myHistPositions;
        private int myHistInd;

        private int myPos;
        /// <summary>
        /// The number of history bytes still to replay before new bytes are taken from the stream.
        /// </summary>
        private int myShiftBack;
        private bool myIsEof;

        private byte myNextByte;
        private int myNextPosEff;   //Effective position for histBuffer - number of bytes put into the history so far

        //Ctor
        public Hstream(Stream theStream, int theHistLen, byte[] theExcluded)
        {
            myStm = theStream;
            myHistLen = theHistLen;
            myExcluded = theExcluded;

            //Allocate history buffer
            myHistBytes = new byte[myHistLen];

            //Allocate position history
            myHistPositions = new int[myHistLen];

            //Initial byte read
            PrepareNext();
        }

        #region Props
        public bool IsEof
        {
            get { return myShiftBack == 0 && myIsEof; }
        }
        public int Pos
        {
            get { return myPos; }
        }
        #endregion

        #region Public
        /// <summary>
        /// Shifts back only long enough to read the stored offset, so the replay state is left
        /// unchanged. PosPrev(1) is the offset of the byte most recently returned by Read.
        /// </summary>
        public int PosPrev(int theNoBytes)  //get prev byte position
        {
            if (theNoBytes == 0) return myPos;   //current

            ValidateHistoryAccess(theNoBytes); //check boundaries

            myShiftBack += theNoBytes;
            int pos = myHistPositions[HistIndex];
            myShiftBack -= theNoBytes;
            return pos;
        }
        public byte Read()
        {
            byte ret;
            if (myShiftBack > 0)
            {
                ret = myHistBytes[HistIndex];
                myShiftBack--;
                // Example with excluded byte 0x0D over the bytes A, CR, B: after A is read, Pos is
                // 2, because CR is skipped. Back(1) sets Pos to 0, and reading A again sets it
                // back to 2.
                myPos = ((myShiftBack == 0) ? myNextPos : myHistPositions[HistIndex]);
            }
            else
            {
                ret = myNextByte;
                if (!myIsEof)
                {

                    myHistBytes[myHistInd] = myNextByte;
                    myHistPositions[myHistInd] = myNextPos;

                    if (++myHistInd == myHistLen) myHistInd = 0;
                    myNextPosEff++;
                    PrepareNext();
                }
                else
                {
                    throw new IOException("Reading beyond the stream");
                }
            }
            return ret;
        }
        public void BackOne()
        {
            Back(1);
        }
        public void Back(int theNoBytes)
        {
            if (theNoBytes == 0) return;

            ValidateHistoryAccess(theNoBytes); //check boundaries

            myShiftBack += theNoBytes;
            myPos = myHistPositions[HistIndex];
        }
        #endregion

        #region Internals
        private void ValidateHistoryAccess(int theNoBytes)
        {
            // Fails when asked to go back past the first byte ever read, or further back than the
            // ring holds.
            if (myShiftBack + theNoBytes > myNextPosEff)
            {
                throw new IOException("Rolling back beyond beginning of stream");
            }
            if (myShiftBack + theNoBytes > myHistLen)
            {
                throw new IOException("Stream History overflow");
            }
        }
        private int HistIndex
        {
            get
            {
                // myHistInd points at the slot the next new byte will use, so subtracting the
                // shift and wrapping gives the slot to replay. With a length of 50, an index of 2
                // and a shift of 5, the slot is 47.
                int i = myHistInd - myShiftBack;
                if (i < 0) i += myHistLen;
                return i;
            }
        }
        private void PrepareNext()
        {
            int i;
            do
            {
                i = myStm.ReadByte();
                myNextPos++;
                if (i < 0)
                {
                    // At end of stream the lookahead is set to zero, and any later Read that is
                    // not replaying history throws IOException.
                    myIsEof = true;
                    myNextByte = 0;
                    break;
                }
                else
                {
                    myNextByte = (byte)i;
                }
            }
            while (IsExcluded(myNextByte));

            myPos = myNextPos;
        }
        private bool IsExcluded(byte theByte)
        {
            int len;
            if (myExcluded == null || (len = myExcluded.Length) == 0) return false;
            for (int i = 0; i < len; i++)
            {
                if (theByte == myExcluded[i]) return true;
            }
            return false;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose and Close both act on the wrapped stream, so disposing the Hstream also disposes
        /// the stream passed to the constructor.
        /// </summary>
        public void Dispose()
        {
            myStm.Dispose();
        }

        public void Close()
        {
            myStm.Close();
        }

        #endregion
    }
}
