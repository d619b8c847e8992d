/*
 * Writes and reads a text map that ties character counts within paragraphs to file positions. On
 * the writing side, entries come through Add, AddParagraph and AddFragment. Add merges runs where
 * count and position both step by one into a single "count,pos,length" or "p,pos,length" line,
 * holding the open run in the myLast fields until WriteLast or Dispose writes it. On the reading
 * side, GetPos reads forward only and keeps the entries around the requested count in
 * myPrevPrevPos, myPrevPos and myNextPos; asking for an earlier paragraph than the current one
 * fails. myLastCount and myLastPos hold the open run when writing and drive the order check when
 * reading.
 */
using System;
using System.IO;

using Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
	public class MapFile : IDisposable
	{
        private TextWriter  myMapW;
        private TextReader  myMapR;
        private string      myFileName;
        private MemoryStream myMemoryStream;
        private bool        myIsWritable;
        private bool        myEof;
        private string      myBackLine;

        /// <summary>
        /// Entries around the current lookup: myPrevPos is at or before the count, myNextPos
        /// follows it, and myPrevPrevPos precedes myPrevPos.
        /// </summary>
        private CHAR_POS    myNextPos;
        private CHAR_POS    myPrevPos;
        private CHAR_POS    myPrevPrevPos;

        private int         myLastChunkLen;

        /// <summary>
        /// Paragraph index reached so far; starting at -1 makes the first paragraph line paragraph
        /// 0.
        /// </summary>
        private int         myCurParNo = -1;
        private int         myLastPos = -1;
        private int         myLastCount = -1;
        private bool        myLastIsParag;
        private bool        myWriteBeforeClose;
        /// <summary>
        /// Stays true while the open run has had no repeated-count Add; WriteLast then writes the
        /// run's length as 0 in some cases.
        /// </summary>
        private bool        myIsLastSegmEmpty = true;

        private int         myPrevCharPos;
        private int         myNextCharPos;

        /// <summary>
        /// Field separators for map lines.
        /// </summary>
        private static  char[] ourDelims = new char[] {',', ' ', '\t'};

        private struct CHAR_POS
        {
            /// <summary>
            /// One parsed map line. ChunkLen is -1 for two-field lines; IsValid false with Count
            /// int.MaxValue marks a paragraph line or the end of the file met during a lookup
            /// inside a paragraph.
            /// </summary>
            internal int    Count;
            internal int    Pos;
            internal int    ChunkLen;
            internal bool   IsValid;
        }

        public  MapFile(string theFileName, bool theWritable)
        {
            myFileName = theFileName;
            myIsWritable = theWritable;

            if (theWritable)
            {
                myMapW = new StreamWriter(theFileName);
            }
            else
            {
                myMapR = new StreamReader(theFileName);
            }
        }//MapFile()

        public MapFile(MemoryStream theMemoryStream, bool theWritable)
        {
            myMemoryStream = theMemoryStream;
            myIsWritable = theWritable;

            if (theWritable)
            {
                myMapW = new StreamWriter(theMemoryStream);
            }
            else
            {
                // Rewinds so a stream that was just written is read from the start.
                theMemoryStream.Seek(0, SeekOrigin.Begin);
                myMapR = new StreamReader(theMemoryStream);
            }
        }//MapFile()

        public void AddParagraph(int thePos)
        {
            myMapW.WriteLine("p," + thePos);
        }

        public void AddFragment(int theCount, int thePos)
        {
            myMapW.WriteLine(theCount.ToString() + ',' + thePos);
        }

        public void Add(int theCount, int thePos)
        {
            // A negative count marks a new paragraph and is stored as count 0.
            bool bNewPar = (theCount < 0);

            if (bNewPar)
                theCount = 0;

            //
            // Skip empily lines
            //
            if (!bNewPar && theCount == myLastCount)
            {
                // The same count again: only the position moves on, and the run is marked
                // non-empty.
                myLastPos = thePos;
                myIsLastSegmEmpty = false;
                return;
            }

            // The run grows when both count and position are exactly myLastChunkLen past its
            // start. Example: Add(5,100) opens a run of 1, Add(6,101) and Add(7,102) grow it to 3,
            // and Add(9,110) writes "5,100,3" and opens a new run.
            if (!bNewPar && theCount - myLastCount == myLastChunkLen
             && thePos - myLastPos == myLastChunkLen)
            {
                myLastChunkLen++;
                myIsLastSegmEmpty = false;
            }
            else
            {
                // The finished run is written before the new one replaces it.
                WriteLast(bNewPar);
                
                myLastCount = theCount;
                myLastPos = thePos;
                myLastIsParag = bNewPar;
                myLastChunkLen = 1;
                // Tells Dispose that an unwritten run is pending.
                myWriteBeforeClose = true;
                myIsLastSegmEmpty = true;
            }
        }//Add()

        private void WriteLast(bool bNewPar)
        {
            int theChunkLen = 0;

            // Nothing has been added yet, so there is nothing to write.
            if (myLastPos < 0)
                return;

            //
            // If empty line emerged after non-empty, map segment is filled.
            // if non-empty line emerged after new paragraph tag, reduce map segment
            // by one.
            //
            if ((myLastIsParag &&  !myIsLastSegmEmpty)
             || (!myLastIsParag && (!myIsLastSegmEmpty || !bNewPar)))
                theChunkLen = myLastChunkLen;

            if (myLastIsParag)
                myMapW.WriteLine("p,{0},{1}", myLastPos, theChunkLen);
            else
                myMapW.WriteLine("{0},{1},{2}", myLastCount, myLastPos, theChunkLen);
        }//WriteLast()

        /// <summary>
        /// Returns 0 when the paragraph or count can't be located. With myPrevPos "5,100,3" and
        /// myNextPos "9,200,2", count 6 gives 101, inside the run, and count 8 gives 102, the run's
        /// last position; a two-field next entry whose count matches gives its own position.
        /// </summary>
        public int GetPos(int theParNo, int theCount)
        {
            int curPos = 0;

            if (GoToParag(theParNo) && GoToCharPos(theCount))
            {
                curPos = 
                    (myNextPos.ChunkLen < 0) && (theCount == myNextPos.Count)? 
                    myNextPos.Pos: 
                    ((myPrevPos.ChunkLen < 0) || (theCount - myPrevPos.Count < myPrevPos.ChunkLen))? 
                    myPrevPos.Pos + (theCount - myPrevPos.Count): 
                    ((myPrevPos.ChunkLen == 0)? 
                    myPrevPos.Pos: 
                    myPrevPos.Pos + myPrevPos.ChunkLen - 1);
            }

            if (curPos == 0)
            {
                // Both neighbour positions are reset when nothing was found.
                myPrevCharPos = myNextCharPos = 0;
            }
            else if (myPrevPos.ChunkLen >= 0)
            {
                // At a run's first count, the previous character is the last position of the run
                // before it; otherwise it is curPos - 1.
                myPrevCharPos =
                    (theCount == myPrevPos.Count)?
                    myPrevPrevPos.Pos + myPrevPrevPos.ChunkLen - 1:
                    curPos - 1;

                // At a run's last count, the next character is the start of the following entry;
                // otherwise it is curPos + 1.
                myNextCharPos =
                    (theCount - myPrevPos.Count == myPrevPos.ChunkLen - 1)?
                    myNextPos.Pos:
                    curPos + 1;
            }

            return curPos;
        }

        public int PrevCharPos
        {
            get { return myPrevCharPos; }
        }

        public int NextCharPos
        {
            get { return myNextCharPos; }
        }

        private bool GoToParag(int theParNo)
        {
            // Lookups only move forward: the current paragraph is reused and earlier ones fail.
            if (theParNo == myCurParNo)
                return true;

            if(theParNo < myCurParNo)
                return false;

            while (!myEof && theParNo > myCurParNo)
            {
                if(myPrevPos.IsValid)
                    myPrevPrevPos = myPrevPos;

                // ReadNext returns true only for a paragraph line or the end of the file, so
                // myCurParNo counts paragraph lines.
                if (ReadNext(ref myPrevPos, false))
                    myCurParNo++;
            }

            // Peeks at the paragraph's first entry; the lookup fails when that is a two-field
            // paragraph line or when the map has ended.
            if (ReadNext(ref myNextPos, true) && myNextPos.ChunkLen == -1 
             || myEof)
                return false;

            return true;
        }

        private bool GoToCharPos(long theCount)
        {
            // Counts below myPrevPos can't be reached moving forward.
            if (theCount >= myPrevPos.Count)
            {
                // Shifts entries forward until myNextPos lies past the count; a two-field entry
                // may also stop exactly on the count.
                while ((myNextPos.Count <= theCount && myNextPos.ChunkLen >= 0) 
                    || (myNextPos.Count < theCount && myNextPos.ChunkLen < 0))
                {
                    if(myNextPos.IsValid)
                    {
                        myPrevPrevPos = myPrevPos;
                        myPrevPos = myNextPos;
                    }
                     
                    // ReadNext returns true at a paragraph line or the end of the file; if
                    // ChunkLen is negative there the search fails, otherwise Count int.MaxValue
                    // ends the loop.
                    if (ReadNext(ref myNextPos, true) && myNextPos.ChunkLen < 0)
                        return false;
                }
                return true;
            }

            return false;
        }

        private void LineBack(string theLine)
        {
            // Holds one line so GetString returns it again; this leaves a paragraph line for the
            // next GoToParag.
            myBackLine = theLine;
        }

        private bool GetString(ref string theStr)
        {
            if (myEof)
                return false;

            if (myBackLine != null)
            {
                theStr = myBackLine;
                myBackLine = null;
                return true;
            }

            // A null from ReadLine sets myEof, after which GetString keeps returning false.
            theStr = myMapR.ReadLine();

            if (theStr == null)
                myEof = true;

            return !myEof;
        }//GetString()

        private bool ReadNext(ref CHAR_POS theCharPos, bool theLockInParag)
        {
            string mapLine = "";

            if (GetString(ref mapLine)){
                string[] words = Str.GetWords(mapLine, ourDelims);
                int nWords = words.Length;
            
                // A line needs at least two fields to be parsed.
                if(nWords < 2)
                    throw new Exception(string.Format("Absent ',' in entry {0} in map file {1}", mapLine, myFileName));

                theCharPos.IsValid = true;
                theCharPos.Pos = int.Parse(words[1]);
                theCharPos.ChunkLen = (nWords >= 3? 
                                        int.Parse(words[2]) 
                                        : -1);

                theCharPos.IsValid = true;

                if( words[0] == "p" || words[0] == "P")
                {
                    theCharPos.Count = 0;
                    // During a lookup inside a paragraph, the line is pushed back and the entry is
                    // marked as a boundary.
                    if(theLockInParag)
                    {
                        theCharPos.IsValid = false;
                        theCharPos.Count = int.MaxValue;
                        LineBack(mapLine);
                    }
                    else
                    {
                        // Order checking starts over with each paragraph.
                        myLastCount = -1;
                    }
                    return true;
                }
                else
                {
                    // Counts must rise strictly and positions must not fall from one entry to the
                    // next; otherwise the map is rejected.
                    if ((theCharPos.Count = int.Parse(words[0])) <= myLastCount || theCharPos.Pos < myLastPos)
                        throw new Exception(string.Format("Entry {0} in map file {1} is not in right order.", mapLine, myFileName));

                    myLastCount = theCharPos.Count;
                    myLastPos = theCharPos.Pos;
                }

            }//Reading has been successful
            else
            {
                if(theLockInParag)
                {
                    theCharPos.IsValid = false;
                    theCharPos.Count = int.MaxValue;
                }
                // The end of the file reports true, like a paragraph line; numeric lines report
                // false.
                return true;
            }
            return false;
        }//ReadNext()

        public void RemoveMap()
        {
            Dispose();

            // Only a map backed by a named file is deleted; a memory stream is left as is.
            if (myMemoryStream == null && !string.IsNullOrEmpty(myFileName))
            {
                try
                {
                    File.Delete(myFileName);
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format("Could not remove {0} : {1}", myFileName, e.Message));
                }
            }
        }

        public void Dispose()
        {
            if (myIsWritable)
            {
                if (myWriteBeforeClose)
                    WriteLast(false);
                
                // A file writer is closed, while a memory-stream writer is only flushed, so the
                // stream stays open for reading back.
                if (myMemoryStream == null)
                {
                    myMapW.Close();
                }
                else
                {
                    myMapW.Flush();
                }
            }
            else
            {
                myMapR.Close();
            }
        }
    }//MapFile
}//Namespace
