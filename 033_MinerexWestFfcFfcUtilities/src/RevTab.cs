#region Using Directives

using System;
using System.Collections;
using System.IO;
using System.Text;

#endregion

namespace Minerex.West.Ffc.FfcUtilities
{
    /// <summary>
    ///     Table of revisions (insertions, deletions and updates) to be
    ///     applied to a file or stream.
    /// </summary>
    public class RevTab
    {
        /// <summary>
        /// Keyed by end position in the source (Pos + SrcLen); Revise relies on this order to apply
        /// revisions left to right.
        /// </summary>
        private readonly SortedList myRevTable = new SortedList();
        private static readonly ASCIIEncoding ourEnc = new ASCIIEncoding();

        public RevTab()
        {
        }

        /// <summary>
        /// Each character becomes one byte; characters outside the ASCII range are written as '?'.
        /// </summary>
        public void New(int thePos, string theStr)
        {
            New(thePos, String2Byte(theStr));
        }

        public void New(int thePos, byte[] theBuf)
        {
            Add(new Rev(thePos, 0, theBuf.Length, theBuf));
        }

        public void Del(int thePos, int theLen)
        {
            Add(new Rev(thePos, theLen, 0, null));
        }

        public void Upd(int thePos, int theLen, string theStr)
        {
            Upd(thePos, theLen, String2Byte(theStr));
        }

        public void Upd(int thePos, int theLen, byte[] theBuf)
        {
            Add(new Rev(thePos, theLen, theBuf.Length, theBuf));
        }

        private void Add(Rev theRev)
        {
            // A revision whose end key equals the new revision's start directly precedes it, so
            // the two are merged into one.
            Rev rev = (Rev) myRevTable[theRev.Pos];
            if (rev == null)
            {
                if (theRev.SrcLen != 0)
                {
                    // For a new deletion or update, a revision ending at this revision's end is
                    // absorbed.
                    rev = (Rev) myRevTable[theRev.Pos + theRev.SrcLen];
                    if (rev != null)
                    {
                        theRev.ConcatenateWith(rev);
                        myRevTable.Remove(theRev.Pos + theRev.SrcLen);
                    }
                }
                // Two insertions at the same position that are not merged here make SortedList.Add
                // throw on the duplicate key.
                myRevTable.Add(theRev.Pos + theRev.SrcLen, theRev);
            }
            else
            {
                rev.ConcatenateWith(theRev);
                if (theRev.SrcLen != 0)
                {
                    // The merged revision now ends later, so it is stored again under its new end
                    // key.
                    myRevTable.Remove(theRev.Pos);
                    // A revision already ending at the new end key is absorbed as well.
                    var iEnd = rev.Pos + rev.SrcLen;
                    Rev next = (Rev) myRevTable[iEnd];
                    if (next != null)
                    {
                        rev.ConcatenateWith(next);
                        myRevTable.Remove(iEnd);
                    }
                    myRevTable.Add(rev.Pos + rev.SrcLen, rev);
                }
            }
        }

        /// <summary>
        ///     Revise the file in place, through a temporary file, ONLY if there
        ///     are some revisions to do.
        /// </summary>
        public void Revise(string theSrcFileName)
        {
            if (myRevTable.Count == 0)
            {
                return; //don't even make a copy
            }
            // The temporary file sits next to the source with a fixed suffix; a leftover file of
            // that name is overwritten.
            var sTmpFileName = theSrcFileName + ".___";
            Revise(theSrcFileName, sTmpFileName);
            File.Copy(sTmpFileName, theSrcFileName, true);
            File.Delete(sTmpFileName);
        }

        public void Revise(string theSrcFileName, string theTagFileName)
        {
            using (Stream src = new BufferedStream(File.OpenRead(theSrcFileName)))
            {
                using (Stream tar = new BufferedStream(File.Open(theTagFileName, FileMode.Create)))
                {
                    Revise(src, tar);
                }
            }
        }

        public void Revise(Stream theSrc, Stream theTar)
        {
            if (myRevTable.Count == 0)
            {
                Stm.Copy(theSrc, theTar);
                return;
            }
            var iPos = 0;
            foreach (Rev rev in myRevTable.Values)
            {
                // Copies the unchanged bytes up to the revision's position; a short copy means the
                // revision points past the end of the source.
                if (Stm.Copy(theSrc, theTar, rev.Pos - iPos) != rev.Pos - iPos)
                {
                    EndOfStream(rev);
                }
                iPos = rev.Pos;
                if (rev.TarLen > 0)
                {
                    theTar.Write(rev.Buf, 0, rev.TarLen);
                }
                // Skips the bytes being replaced or deleted; revisions must not overlap, or this
                // count would go negative.
                if (Stm.Skip(theSrc, rev.SrcLen) != rev.SrcLen)
                {
                    EndOfStream(rev);
                }
                iPos += rev.SrcLen;
            }
            // Copies whatever follows the last revision.
            Stm.Copy(theSrc, theTar);
        }


        /// <summary>
        /// Exception is called if a Skip() or Copy() method returns less bytes read
        /// than specified.
        /// </summary>
        /// <param name="theRev">to be included in thrown exception.</param>
        /// <exception cref="Exception">is thrown every time!</exception>
        private void EndOfStream(Rev theRev)
        {
            throw new Exception(String.Format("invalid document editing instruction {0}: " +
                                              "end of stream encountered", theRev));
        }


        /// <summary>Just returns a ASCII-byte array of the letters of theStr.</summary>
        private static byte[] String2Byte(string theStr)
        {
            var buf = new byte[theStr.Length];
            ourEnc.GetBytes(theStr, 0, theStr.Length, buf, 0);
            return buf;
        }

        /// <summary>
        ///     Dump the content of the revision table.
        /// </summary>
        /// <returns>the string of all revisions.</returns>
        public override string    ToString()
        {
            return "rev table: " + Formats.ToString(myRevTable);
        }
    }
}
