using System.IO;

namespace VALTEBEX.VELROVEX.Analyzer.SgmFormatter
{
    internal sealed class DPSGMParser
    {
        private StreamReader sgmreader;
        private bool endoffile;
        private short shiftinbuf;    //buffer shift

        private short endskipmarklen;
        private long count;
        private short buflength;    //current buffer content length
        private short tagcp;
        public char[] m_Tag;    
        private long resultchar { get; set; }
        public char Char { get; set; }
        public char[] Tag
        {
            get
            {
                return this.m_Tag;
            }
        }
        public bool VerifyTags { get; set; }
        public string SGMfilename { get; set; }
        /// <summary>
        /// Look-ahead window of 13 chars; shiftinbuf is the position of the current char in it.
        /// </summary>
        private char[] Buf = new char[13];
        private char[] EndSkipMark = new char[13];

        public DPSGMParser(string filename)
        {
            this.SGMfilename = filename;
            this.sgmreader = null;
            this.endoffile = false;
            this.buflength = 0;
            this.Char = '\0';
            this.resultchar = 0;
            this.tagcp = 0;
            // Starts at -1 so the first char read has position 0.
            this.count = -1;
            this.endskipmarklen = 0;
            this.VerifyTags = false;
            // Starts at -1 so the first ReadNextChar moves to slot 0.
            this.shiftinbuf = -1;
            this.m_Tag = new char[DPSGMConstants.MAXTAG];
            this.OpenInput(filename);
        }
        private void OpenInput(string filename)
        {
            try
            {
                CloseInput();
                this.sgmreader = new StreamReader(filename);
            }
            catch (System.Exception)
            {

                throw new DPSGMException(string.Format("Cannot open file name {0}", filename));
            }
        }
        //closes the opened file
        public void CloseInput()
        {
            if (this.sgmreader != null)
            {
                this.sgmreader.Close();
                this.sgmreader = null;
            }
            SGMfilename = string.Empty;
        }
        //read the following data from the file
        internal int ReadNext()
        {
            this.resultchar = this.count + 1;
            this.tagcp = 0;
            this.m_Tag[this.tagcp] = '\0';
            char c = ReadNextChar();
            // An empty buffer after a read means the end of the file.
            if (this.buflength == 0)
                return DPSGMConstants.PARSEND;
            // While an end mark is set, input is skipped until it matches the buffer ahead.
            if (this.endskipmarklen > 0)
            {
                string endSkipContent = new string(EndSkipMark);
                string filecontent = new string(Buf);
                if (string.Compare(endSkipContent, 0, filecontent, this.shiftinbuf, this.endskipmarklen,
                                     System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    this.shiftinbuf += (short)(this.endskipmarklen - 1);
                    this.count += this.endskipmarklen - 1;
                    this.endskipmarklen = 0;
                    c = this.ReadNextChar();
                }
                else
                    return DPSGMConstants.PARSSKIP;

            }
            char followingCh = GetFollowingChar(1);
            bool isTag = false;
            bool verifiedTag = false;
            if (c == '<')
            {
                // A '<' not followed by '!', '/' or a letter is kept as a plain char.
                if (followingCh != '!' && followingCh != '/' && !char.IsLetter(followingCh))
                    return DPSGMConstants.PARSCHAR;

                this.tagcp = 0;
                this.m_Tag[this.tagcp] = '\0';
                // "<!--" opens a comment, which runs until "-->" and is skipped whole.
                isTag = (followingCh == '!' && GetFollowingChar(2) == '-'
                        && GetFollowingChar(3) == '-');
                bool foundQuote = false;
                char quoteChar = '\0';
                bool isEscChar = false;
                while (true)
                {
                    c = this.ReadNextChar();
                    // Inside quotes a backslash makes the next char taken literally.
                    if (foundQuote && (c == '\\') && !isEscChar)
                        isEscChar = true;
                    else
                    {
                        if (this.buflength == 0)
                            return DPSGMConstants.PARSEND;
                        if (isTag && c == '-' && GetFollowingChar(1) == '-'
                                                && GetFollowingChar(2) == '>')
                            verifiedTag = true;

                        // A '>' ends the tag only when it is outside quotes; a comment ends only
                        // after "--" was seen.
                        if (c == '>' && (verifiedTag || (!foundQuote && !isTag)))
                            break;
                        if (!isEscChar)
                        {
                            if (c == '\'' || c == '\"')
                            {
                                if (!foundQuote)
                                {
                                    foundQuote = true;
                                    quoteChar = c;
                                }
                                else
                                    if (c == quoteChar)
                                    foundQuote = false;
                            }
                        }
                        // Quote chars are left out of the stored tag, but escaped ones are kept.
                        if (!isTag && !(c == quoteChar) | isEscChar)
                        {
                            // Tags longer than MAXTAG - 1 chars are cut short so the '\0' still
                            // fits.
                            if (this.tagcp < m_Tag.Length - 1)
                            {
                                m_Tag[this.tagcp] = c;
                                this.tagcp++;
                            }
                        }
                        isEscChar = false;
                    }
                }//end of while

                m_Tag[this.tagcp] = '\0';

                this.RemoveAttrTag(ref m_Tag);

                if (verifiedTag)
                    return DPSGMConstants.PARSSKIP;

                return DPSGMConstants.PARSTAG;
            }
            return DPSGMConstants.PARSCHAR;
        }
        //removes the attribute tag from the content
        private void RemoveAttrTag(ref char[] m_Tag)
        {
            string removedAttr = new string(m_Tag, 0, this.tagcp);

            // Only the first "attr" in the tag is taken out, and the rest shifts left.
            int attrTag = removedAttr.IndexOf(DPSGMConstants.ATTR);
            if (attrTag != -1)
            {
                removedAttr = removedAttr.Remove(attrTag, DPSGMConstants.ATTR.Length);
                attrTag = 0;
                while (attrTag < removedAttr.Length)
                {
                    m_Tag[attrTag] = removedAttr[attrTag];
                    attrTag++;
                }
                // Clears the chars freed by the shift, plus one.
                for (int i = 0; i <= DPSGMConstants.ATTR.Length; i++)
                {
                    m_Tag[attrTag] = '\0';
                    attrTag++;
                }
            }
        }
        //scrolls the buffer in the front by shiftinbuf
        private void ScrollBuffer()
        {
            if (this.buflength > 0)
            {
                // Drops the chars already read so the current char is at slot 0.
                this.buflength -= this.shiftinbuf;
                if (this.buflength > 0)
                    System.Array.Copy(Buf, this.shiftinbuf, Buf, 0, buflength);
                this.shiftinbuf = 0;
            }

            // Refills up to 13 chars so 12 chars of look-ahead remain available.
            if (!this.endoffile && this.buflength < DPSGMConstants.CHARSFORWARD + 1)
            {
                int nslen = (13 - (this.buflength));
                int lenread = this.sgmreader.Read(Buf, this.buflength, (13 - (this.buflength)));
                this.buflength += (short)lenread;
                // A short read before the end of the stream is treated as an error.
                if (nslen != lenread && !this.sgmreader.EndOfStream)
                    throw new DPSGMException(string.Format("Cannot read from file {0}", SGMfilename));
            }
        }
        //gets the text pattern that follows the pattern currently specified in the file
        public bool IsFollowingEqual(string text)
        {
            int i = 0;
            foreach (char ch in text)
            {
                i++;
                return (ch == GetFollowingChar(i));

            }
            return false;
        }
        //gets the char value that is presently present in the buffer
        private char GetCurrentChar()
        {
            return Buf[this.shiftinbuf];
        }
        //rewinds the file's position to the beginning
        public void Rewind()
        {
            if (this.sgmreader != null)
                this.sgmreader.BaseStream.Seek(0, SeekOrigin.Begin);
        }
        //check if the specified tag is present in the text
        public bool IsTagMatched(string str)
        {
            int strLen = str.Length;
            bool match = true;

            for (int i = 0; i < strLen; i++)
            {
                if (this.m_Tag[i] != str[i])
                {
                    return false;
                }
            }
            // The match must end at a word boundary, so "p" does not match "page" but does match
            // "p=1".
            return (match && !char.IsLetterOrDigit(this.m_Tag[strLen]));
        }
        //gets the char value that is specified by the offset
        private char GetFollowingChar(int number)
        {
            char res = '\0';
            // The offset must be less than the number of chars buffered.
            if (number >= this.buflength || number < 0)
                return res;

            // Refills the buffer when the offset runs past the data held.
            if (this.shiftinbuf + number >= this.buflength)
                this.ScrollBuffer();

            if (this.shiftinbuf + number >= this.buflength)
                return res;

            int shiftpos = this.shiftinbuf + number;
            return this.Buf[shiftpos];

        }
        //reads the char from the buffer
        private char ReadNextChar()
        {
            this.shiftinbuf++;
            // The buffer is refilled early so an end mark of endskipmarklen chars still fits in
            // it.
            if (this.shiftinbuf + this.endskipmarklen >= this.buflength)
                ScrollBuffer();
            this.count++;
            this.Char = this.Buf[this.shiftinbuf];
            return this.Char;
        }
    }//end of class DPSGMParser
}
