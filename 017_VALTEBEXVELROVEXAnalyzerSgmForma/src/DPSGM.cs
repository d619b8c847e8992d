/*
 * Formats one SGM paragraph as plain text in lines of bounded width. Open moves the shared parser
 * to the requested 'p' tag and folds any formatting tags it passes into the paragraph properties.
 * ReadText then sends every character and tag up to '/p' through ProcessCurrentChar and
 * WriteToText. These fill a fixed buffer, break it with SaveLine and FindWrapText, align it with
 * ApplyAlignment and append each finished line to the line list. A prefix set before ReadText is
 * matched against the start of the text and swallowed, or written back if it does not match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VALTEBEX.VELROVEX.Analyzer.SgmFormatter
{
    internal sealed class DPSGM
    {
        DPSGMHandler sgmHandler;
        DPSGMParagraphProperties paraProperty;          //output paragraph properties
        DPSGMLineList lineList;

        //SGM Paragraph parser properties
        long maxLineLen;           //max line length (default = 80)
        /// <summary>
        /// Also the lowest cut position in FindWrapText: a line with no space at or after this
        /// index is cut after minLineLen characters.
        /// </summary>
        long minLineLen;          //min line length (default = 10)
        /// <summary>
        /// While true, spaces are dropped. It is set at the start of ReadText and after every saved
        /// line, and cleared by any non-space character or by an 'a', 'chr' or 'u' tag.
        /// </summary>
        bool ignoreSpace;               //is space ignored (TRUE = ignore, FALSE = no)
        /// <summary>
        /// Set only while the form feed of a 'page' tag is written, so that line gets no leading
        /// space and the full width.
        /// </summary>
        bool ignoreMargin;              //is margin (left, right etc.) ignored? (TRUE = ignore, FALSE = no)
        /// <summary>
        /// Makes GetLeadSpaceLen use Indent instead of LeftMargin; the first SaveLine clears it.
        /// </summary>
        bool firstLine;                 //is this the first line or not?
        /// <summary>
        /// Allocated on the first write with maxLineLen + 1 slots, so the '\0' that SaveLine writes
        /// after the text fits.
        /// </summary>
        char[] curLine;                  //current line
        long curLineLen;                 //current line length

        /// <summary>
        /// The full prefix as given, kept so that on a mismatch the part already consumed can be
        /// written back.
        /// </summary>
        public string preffixToExclude { get; set; }

        /// <summary>
        /// The part of the prefix not yet matched; it becomes null once matching fails.
        /// </summary>
        public string preffix { get; set; }

        //constructor
        public DPSGM(DPSGMHandler sgmhandle)
        {
            this.sgmHandler = sgmhandle;
            this.maxLineLen = DPSGMConstants.MAXLINELENGTH;
            this.minLineLen = DPSGMConstants.MINLINELENGTH;
            this.curLineLen = 0;
            this.ignoreSpace = false;
            this.ignoreMargin = false;
            this.firstLine = true;
            this.preffix = null;
            this.lineList = new DPSGMLineList();
        }

        //gets the value of the tag
        public static string GetTagValue(char[] tag)
        {
            // The array must contain a '\0'. The text before it is searched for the first '=' and
            // everything after that is returned, e.g. "lm=288" gives "288", and a tag without '='
            // gives an empty string.
            int i = 0;
            while (tag[i] != '\0')
                i++;
            string tagString = new string(tag, 0, i);
            i = tagString.IndexOf('=');
            if (i != -1)
            {
                return tagString.Substring(i + 1);
            }
            return string.Empty;
        }
        //The parser to open the SGM paragraph
        public bool Open(long skipNParagraphs)
        {
            this.sgmHandler.IsParagInProgress = true;
            this.paraProperty = this.sgmHandler.ParagraphProperty;
            DPSGMParser parser = this.sgmHandler.SgmParserHelper;
            int state = DPSGMConstants.PARSBEGIN;
            // The loop starts in PARSBEGIN, which matches no branch, so the first step is a
            // ReadNext.
            while (state != DPSGMConstants.PARSEND)
            {
                if (state == DPSGMConstants.PARSTAG)
                {
                    // Counts 'p' tags: with skipNParagraphs 1 the first one returns. With 0 or
                    // less the count never reaches 0 and the whole input is read.
                    if (parser.IsTagMatched("p"))
                    {
                        skipNParagraphs--;
                        if (skipNParagraphs == 0)
                        {
                            // Returns with the parser just after the 'p' tag and IsParagInProgress
                            // still true.
                            return true;
                        }
                    }
                    else if (parser.IsTagMatched("/p"))
                    {
                        this.sgmHandler.ParagraphProperty = this.paraProperty;
                    }
                    else
                    {
                        // These tags change the shared properties object, so settings met in
                        // skipped paragraphs carry into the paragraph that is opened.
                        paraProperty.Update(parser);
                    }
                }
                state = parser.ReadNext();
            }
            // End of input came before the paragraph, so the flag is cleared and false is
            // returned.
            this.sgmHandler.IsParagInProgress = false;
            return false;
        }
        //sets the line length
        internal void SetLineMaxLen(short maxLen)
        {
            // With the default minLineLen of 10 the width must be at least 30, so 25 throws. The
            // buffer is sized from maxLineLen on the first write, so the width is meant to be set
            // before ReadText.
            long availwidth = this.minLineLen + 20;
            if (maxLen < availwidth)
            {
                throw new DPSGMException(string.Format("Line width should not be less than {0}, {1} is specified",
                                                availwidth, maxLen));
            }
            //set max line length
            this.maxLineLen = maxLen;
        }
        //Iterate through the text in the payload and store it in lines 
        internal void ReadText()
        {
            // Spaces before the first character are dropped, and the first line uses Indent.
            this.ignoreSpace = this.firstLine = true;
            DPSGMParser parser = this.sgmHandler.SgmParserHelper;
            bool end = false;

            // Stops at end of input or when a '/p' tag sets end.
            for (int index = DPSGMConstants.PARSBEGIN; index != DPSGMConstants.PARSEND && !end; index = parser.ReadNext())
            {
                this.ProcessCurrentChar(parser, index, ref end);
            }
            // Joins all saved lines into the text that GetText returns.
            this.lineList.CreateOverallText();
        }
        private void ProcessCurrentChar(DPSGMParser parser, int index, ref bool end)
        {
            switch (index)
            {
                case DPSGMConstants.PARSCHAR:
                    WriteToText(parser.Char, 1);
                    break;
                case DPSGMConstants.PARSTAG:
                    {
                        //parsed tag
                        if (parser.IsTagMatched("/p"))
                        {
                            // '/p' flushes the last line with isJustification set, so a fully
                            // justified paragraph ends left-aligned.
                            end = true;
                            SaveLine(false, false, true);
                            this.sgmHandler.ParagraphProperty = this.paraProperty;
                        }
                        else if (parser.IsTagMatched("a"))
                        {
                            this.ignoreSpace = false;
                        }
                        else if (parser.IsTagMatched("tab"))
                        {
                            // A tab becomes three spaces, which are still dropped while
                            // ignoreSpace is set.
                            WriteToText(' ', 3);
                        }
                        else if (parser.IsTagMatched("hrdspace"))
                        {
                            WriteToText(' ', 1);
                        }
                        else if (parser.IsTagMatched("eol"))
                        {
                            // Hard line break. An empty buffer saves nothing, so repeated 'eol'
                            // tags add no blank lines.
                            SaveLine(false, false, false);
                        }
                        else if (parser.IsTagMatched("eolt"))
                        {
                            // 'eolt' is written as a single space, not as a break.
                            WriteToText(' ', 1);
                        }
                        else if (parser.IsTagMatched("chr"))
                        {
                            this.ignoreSpace = false;
                            // The value is parsed as Int16, so non-numeric or out-of-range text
                            // makes Convert throw. A negative value such as -1 becomes 65535 and
                            // is written as '*'.
                            ushort c = (ushort)Convert.ToInt16(GetTagValue(parser.Tag));
                            char converted = (char)c;
                            // While a prefix is being matched the raw code is kept, so EqualsChar
                            // can compare codes such as 150 or 153; otherwise the code goes
                            // through GetCharValue.
                            if (!this.sgmHandler.IsTextPrefixIsInProgress)
                            {
                                converted = DPSGMConstants.GetCharValue(converted);
                            }
                            WriteToText(c > 255 ? '*' : converted, 1);

                        }
                        else if (!(parser.IsTagMatched("sup") || parser.IsTagMatched("/sup")
                                || parser.IsTagMatched("sub") || parser.IsTagMatched("/sub")))
                        {
                            if (parser.IsTagMatched("u"))
                            {
                                this.ignoreSpace = false;

                            }
                            else if (parser.IsTagMatched("page"))
                            {
                                // A page break becomes a line holding only a form feed, saved
                                // without margins or alignment. The text before it is saved as its
                                // own line first.
                                SaveLine(false, false, false);
                                this.ignoreMargin = true;
                                WriteToText('\f', 1);
                                SaveLine(false, true, false);
                                this.ignoreMargin = false;
                            }
                            else
                            {
                                // All other tags go to the shared properties, which later writes
                                // and saves read for margins and alignment.
                                this.paraProperty.Update(parser);
                            }
                        }
                        break;
                    }
            }
        }
        //write the text specified in the text
        private void WriteToText(char c, long repeat)
        {
            // A repeat count above one is written one character at a time, so each character goes
            // through prefix matching and wrapping.
            if (repeat < 1)
                return;
            if (repeat > 1)
            {
                for (long i = 0; i < repeat; i++)
                {
                    WriteToText(c, 1);
                }
            }
            else
            {
                // The form feed skips prefix matching. Leading spaces of the remaining prefix are
                // trimmed, input spaces are swallowed, and each matching character consumes shift
                // characters of the prefix.
                if ((c != '\f') && !string.IsNullOrEmpty(preffix))
                {
                    preffix = preffix.TrimStart(' ');
                    if (!string.IsNullOrEmpty(preffix))
                    {
                        int shift = 0;
                        if (c == ' ')
                        {
                            return;
                        }
                        else
                        {
                            // On a mismatch the consumed part of the full prefix is written back
                            // and c follows as normal text. E.g. prefix "1.2 Title" against "1.2
                            // Other" consumes "1.2", fails on 'O' with "Title" left, writes back
                            // "1.2 " and then 'O'.
                            if (!EqualsChar(c, preffix, out shift))
                            {
                                string excludedTitle = preffixToExclude.Substring(0, preffixToExclude.IndexOf(preffix));
                                preffix = null;
                                this.sgmHandler.IsTextPrefixIsInProgress = false;
                                foreach (char ch in excludedTitle)
                                    WriteToText(ch, 1);
                            }
                            else
                            {
                                preffix = preffix.Substring(shift);
                                if (string.IsNullOrEmpty(preffix))
                                {
                                    // Once the prefix is fully matched, matching ends and later
                                    // characters are written normally.
                                    this.sgmHandler.IsTextPrefixIsInProgress = false;
                                }
                                return;
                            }
                        }

                    }
                    else
                    {
                        // A remaining prefix made only of spaces is dropped.
                        preffix = null;
                        this.sgmHandler.IsTextPrefixIsInProgress = false;
                    }
                }
                // When the line is full, a non-space c makes SaveLine wrap back to the last space;
                // a space c just ends the line here.
                if (this.curLineLen >= GetMaxLen())
                {
                    this.SaveLine(!(c == ' '), false, false);
                    // If the carried-over text fills the new line exactly, that line is saved too,
                    // so c has room.
                    if (this.curLineLen == GetMaxLen())
                    {
                        this.SaveLine(false, false, false);
                    }
                }
                if (this.curLine == null)
                    this.curLine = new char[this.maxLineLen + 1];
                // Spaces are stored only after a non-space character or a clearing tag, which
                // drops the leading spaces of every line.
                if (c != ' ' || !this.ignoreSpace)
                    this.curLine[this.curLineLen++] = c;

                if (c != ' ')
                    this.ignoreSpace = false;
            }
        }
        //check whether the value of the symbol is present in the clauseTitle
        private bool EqualsChar(char c, string clauseTitle, out int shift)
        {
            string s = string.Empty;
            char[] lc = { c, '\0', '\0' };
            shift = 1;
            // Turns a raw code into the plain character a title would contain and compares it with
            // the start of clauseTitle: 150, 151 and 173 become '-', 145 and 146 an apostrophe,
            // 167 '|' and 161 'i'.
            if (c == 150 || c == 151 || c == 173)
            {
                lc[0] = '-';
            }
            else if (c == 145 || c == 146)
            {
                lc[0] = '\'';
            }
            else if (c == 153)
            {
                // 153 must match "tm" in either case and consumes two prefix characters.
                shift = 2;
                s = "tm" + '\0';
            }
            else if (c == 173)
            {
                lc[0] = '-';
            }
            else if (c == 167)
            {
                lc[0] = '|';
            }
            else if (c == 161)
            {
                lc[0] = 'i';
            }
            else if ((byte)c > 127)
            {
                // Any other code whose low byte exceeds 127 counts as a match without consuming
                // the prefix (shift 0).
                shift = 0;
                return true;
            }
            if (string.IsNullOrEmpty(s))
            {
                // Ordinary characters must match exactly, case included; e.g. c 146 against "'s
                // clause" matches with shift 1.
                for (int i = 0; i < shift; i++)
                {
                    if (lc[i] != clauseTitle[i])
                        return false;
                }
                return true;
            }
            else
            {
                return (string.Compare(s, 0, clauseTitle, 0, shift, StringComparison.OrdinalIgnoreCase) == 0);
            }
        }
        //save the lines by limiting the length
        private void SaveLine(bool isWrap, bool isAlign, bool isJustification)
        {
            // An empty buffer saves nothing, so this method never records an empty line.
            if (this.curLineLen == 0)
            {
                return;
            }

            this.curLine[this.curLineLen] = '\0';
            List<char> wrappedText = new List<char>();
            long maxLength = GetMaxLen();
            // Wraps when asked, or when the buffer already exceeds the current limit.
            if (isWrap || this.curLineLen > maxLength)
            {
                FindWrapText(wrappedText, maxLength);
            }
            if (!isAlign)
            {
                //apply aligtment if no alignment was previously done
                //check if the alignment criteria specifies just text alignment or both right+justification as a special case
                char newChar = isJustification && this.paraProperty.Align.Contains('f') ? 'l' : this.paraProperty.Align[0];
                ApplyAlignment(newChar);
            }
            DocCell curLineNode = new DPSGMLine(new string(this.curLine, 0, (int)this.curLineLen));

            // Lines are kept in order by appending at the tail.
            this.lineList.AddTail(ref curLineNode);
            this.curLineLen = 0;
            Array.Clear(this.curLine, 0, this.curLine.Length);
            // Later lines use LeftMargin, and the next line's leading spaces are dropped.
            this.firstLine = false;
            this.ignoreSpace = true;
            // Carried-over text from wrapping is written again, so it starts the next line and can
            // wrap again.
            foreach (char c in wrappedText)
            {
                this.WriteToText(c, 1);
            }
        }
        //finds the wrapping position and returns with the wrapped text as byref parameter
        private void FindWrapText(List<char> wrappedText, long maxLength)
        {
            //find the last occurence of the valid wrapping char
            long wrapPos = Math.Min(curLineLen, maxLength) - 1;

            // Scans back from the last allowed column to a space, but not below minLineLen. E.g.
            // with maxLength 20, 20 characters and the last space at index 14, indices 15-19 carry
            // over and the line keeps 15 characters. With no space, the line is cut after
            // minLineLen characters.
            for (; wrapPos >= minLineLen && curLine[wrapPos] != ' '; wrapPos--)
            ;
            if(wrapPos + 1 < curLine.Length)
            {
                // Collects everything after the cut up to the '\0' that SaveLine wrote, including
                // text beyond maxLength.
                for (long pos = (wrapPos + 1); curLine[pos] != '\0'; pos++)
                    wrappedText.Add(curLine[pos]);
            }
            curLine[wrapPos + 1] = '\0';
            curLineLen = wrapPos + 1;
        }

        //applies the specified alignment on the current line
        private void ApplyAlignment(char tag)
        {
            //remove the trailing spaces
            while (curLineLen > 0 && curLine[curLineLen - 1] == ' ')
            {
                curLineLen--;
                curLine[curLineLen] = '\0';
            }
            // Columns before the text: Indent on the first line, LeftMargin after it.
            long leadingSpaceLen = GetLeadSpaceLen();
            // Free columns on the right if the text started at column 0; e.g. maxLineLen 80,
            // RightMargin 0 and 30 characters give 50.
            long endSpaceLen = maxLineLen - paraProperty.RightMargin - curLineLen;

            long noSpacesToShift = 0, noSpacesToShiftFinal = 0;
            bool variableShift = false;
            long noWords = 0;
            switch (tag)
            {
                case 'c':
                    // Centre: with a lead of 4 and 50 free columns the shift is 27.
                    noSpacesToShift = (endSpaceLen + leadingSpaceLen) / 2;

                    break;
                case 'l':
                case '\0':
                    // Left, and also the default '\0': the text is shifted by the margin only.
                    noSpacesToShift = leadingSpaceLen;
                    break;
                case 'r':
                    // Right: the text ends at column maxLineLen - RightMargin, and the left margin
                    // is not added.
                    noSpacesToShift = endSpaceLen;
                    break;
                case 'f':
                    // Full: the shift starts at the right-aligned amount for the last word and
                    // tapers to the margin for the first. Words are counted only when there is
                    // room to spread them.
                    noSpacesToShift = endSpaceLen;
                    noSpacesToShiftFinal = leadingSpaceLen;
                    variableShift = true;
                    if (noSpacesToShift > 0)
                    {
                        string strLine = new string(curLine, 0, (int)curLineLen);
                        noWords = GetTotalWords(strLine);
                    }

                    break;
            }

            // Unknown letters, or a line with no room to shift, leave the line unchanged.
            if (noSpacesToShift > 0)
            {
                ApplyAlignment(noSpacesToShift, variableShift, noWords, noSpacesToShiftFinal);
            }
        }
        //apply the specified alignment on the given line
        private void ApplyAlignment(long noSpacesToShift, bool isVariableShift, long noWords, long noSpacesToShiftFinal)
        {
            // Rebuilds the line in a new buffer of curLineLen + shift spaces, copying characters
            // right to left, each to its index plus the current shift.
            char prevChar = '\0';
            long constSpacesToShift = noSpacesToShift;
            char[] updatedLine = new char[this.maxLineLen + 1];
            for (long i = 0; i < curLineLen + constSpacesToShift; i++)
            {
                updatedLine[i] = ' ';
            }
            updatedLine[curLineLen + constSpacesToShift] = '\0';
            if (isVariableShift && noWords <= 1)
            {
                //special case when no of words in line is one, apply left justification
                noSpacesToShift = noSpacesToShiftFinal;
            }
            for (long curPos = curLineLen - 1; curPos >= 0; curPos--)
            {
                char ch = curLine[curPos];
                // At each space before a word the shift moves toward the final value by an equal
                // share per remaining word. E.g. "aa bb cc" with shift 6 and final 0 moves "cc" by
                // 6, "bb" by 3 and "aa" by 0, giving "aa    bb    cc" (14 characters).
                if (isVariableShift && (ch == ' ') && prevChar != ' ')
                {
                    //the shift is computed for every word in the line
                    noWords--;
                    if (noWords <= 1)     //shouldn't happen but just in case
                    {
                        noSpacesToShift = noSpacesToShiftFinal;
                    }
                    else
                    {
                        noSpacesToShift -= (noSpacesToShift - noSpacesToShiftFinal) / noWords;
                    }
                }
                // Skips any character whose target index would be negative.
                if ((curPos + noSpacesToShift) >= 0)
                    updatedLine[curPos + noSpacesToShift] = ch;
                prevChar = ch;
            }
            curLineLen += constSpacesToShift;
            // Copies the rebuilt line, with its '\0', over the start of the buffer.
            updatedLine.CopyTo(curLine, 0);
        }
        //gets the maximum length that a line can acquire
        private long GetMaxLen()
        {
            // Text columns left after the margins; e.g. 80 with LeftMargin 8 and RightMargin 4
            // gives 68 after the first line.
            return this.maxLineLen - GetLeadSpaceLen() - this.paraProperty.RightMargin;
        }
        //gets the length of the free spaces at the beginning of the line
        private long GetLeadSpaceLen()
        {
            if (this.ignoreMargin)
            {
                return 0;
            }
            // The modulo keeps the lead below the usable width; e.g. frontLen 76 and Indent 80
            // give 4.
            long frontLen = this.maxLineLen - this.paraProperty.RightMargin;
            return (this.firstLine) ? (this.paraProperty.Indent % frontLen) : (this.paraProperty.LeftMargin % frontLen);
        }
        //gets the overall text
        public string GetText()
        {
            // Text built by ReadText through CreateOverallText.
            return this.lineList.OverAllText;
        }
        //gets the count of the total words in the string
        public int GetTotalWords(string currentLine)
        {
            // Splits on the TOKENLETTERS delimiters, merging runs and skipping leading ones, then
            // counts tokens. E.g. "aa  bb" becomes "aa\0bb\0", Split yields three parts, so the
            // count is 2; an empty string gives 0.
            bool inDelimiter = true;
            bool doubleDelimiter = false;
            string TOKENLETTERS = DPSGMConstants.TOKENLETTERS;
            StringBuilder sb = new StringBuilder();
            foreach (char ch in currentLine)
            {
                if (TOKENLETTERS.IndexOf(ch) == -1)
                {
                    if (doubleDelimiter)
                        sb.Append('\0');
                    sb.Append(ch);
                    doubleDelimiter = inDelimiter = false;
                }
                else if (!inDelimiter)
                {
                    sb.Append('\0');
                    inDelimiter = true;
                }
                else
                {
                    doubleDelimiter = false;
                }
            }
            if (!inDelimiter)
            {
                sb.Append('\0');
            }
            return sb.ToString().Split('\0').Count() - 1;
        }
    } //end of class DPSGM
}
