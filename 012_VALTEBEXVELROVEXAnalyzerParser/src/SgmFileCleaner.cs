using System.Collections.Generic;
using System.IO;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Rules;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using UnauthorizedAccessException = System.UnauthorizedAccessException;

namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
    /// <summary>
    /// One entry per character code that is reported as unsupported. Found is set the first time
    /// that code appears.
    /// </summary>
    public sealed class WordUnsupported
    {
        private bool m_found;
        private int m_number;
        private string m_descr;

        public bool Found
        {
            get { return m_found; }
            set { m_found = value; }
        }

        public int Number
        {
            get { return m_number; }
            set { m_number = value; }
        }

        public string Descr
        {
            get { return m_descr; }
            set { m_descr = value; }
        }

        public WordUnsupported()
        {
            m_found = false;
            m_number = 0;
            m_descr = "";
        }

        public WordUnsupported(bool aFound, int aNumber, string aDescr)
        {
            m_found = aFound;
            m_number = aNumber;
            m_descr = aDescr;
        }
    }

    /// <summary>
    /// Rewrites a tagged file into the analyzer's format. It repairs nocount and anchor markup line
    /// by line, then converts it word by word and counts words. Underline and tag state carries
    /// across words, so one instance processes one file at a time.
    /// </summary>
    public class SgmFileCleaner
    {

        private bool m_foundNonAnsi;
        private bool m_underlineOn;
        private bool m_underlineEmpty;
        private bool m_inTag;

        private int m_underlineSpaceCount;

        private List<WordUnsupported> m_unsupportedTable;
        private string m_wordBuf;

        public bool FoundNonAnsi { get { return m_foundNonAnsi; } set { m_foundNonAnsi = value; } }
        public bool UnderlineOn { get { return m_underlineOn; } set { m_underlineOn = value; } }
        public bool UnderlineEmpty { get { return m_underlineEmpty; } set { m_underlineEmpty = value; } }
        public bool InTag { get { return m_inTag; } set { m_inTag = value; } }
        public int UnderlineSpaceCount { get { return m_underlineSpaceCount; } set { m_underlineSpaceCount = value; } }
        public string WordBuf { get { return m_wordBuf; } set { m_wordBuf = value; } }
        public List<WordUnsupported> UnsupportedTable { get { return m_unsupportedTable; } set { m_unsupportedTable = value; } }

        public bool FixClosingAnchor { get; private set; }
        public bool FixNocountTagInWord { get; private set; }
        public uint BlanksForTab { get; private set; }

        public SgmFileCleaner()
        {
            m_foundNonAnsi = false;
            m_underlineOn = false;
            m_underlineEmpty = false;
            m_inTag = false;
            m_underlineSpaceCount = 0;

            m_wordBuf = "";

            InitUnsupportedTable();

            InitConfigurableVars();
        }

        /// <summary>
        /// The configuration values are not reloaded here. They are read only once, in the
        /// constructor.
        /// </summary>
        public void Reset()
        {
            m_foundNonAnsi = false;
            m_underlineOn = false;
            m_underlineEmpty = false;
            m_inTag = false;
            m_underlineSpaceCount = 0;

            m_wordBuf = "";

            InitUnsupportedTable();
        }

        public bool Clean(string aSgmFile, string aSgmaFile, out int nWords)
        {
            return TranslateCharacterSequences(aSgmFile, aSgmaFile, out nWords);
        }

        private void InitUnsupportedTable()
        {
            m_unsupportedTable = new List<WordUnsupported>
             {
              new WordUnsupported (false, 163, "pound currency symbol"),
              new WordUnsupported (false, 165, "yen currency symbol"),
              new WordUnsupported (false, 169, "copyright symbol"),
              new WordUnsupported (false, 177, "+/- symbol"),
              new WordUnsupported (false, 181, "micro (Greek mu) symbol"),
              new WordUnsupported (false, 188, "1/4 symbol"),
              new WordUnsupported (false, 189, "1/2 symbol"),
              new WordUnsupported (false, 190, "3/4 symbol"),
              new WordUnsupported (false, 247, "divide symbol")
             };
        }


        /// <summary>
        /// Lines are rejoined with CRLF, whatever line ending the input file used.
        /// </summary>
        private bool TranslateCharacterSequences(string sgmFile, string sgmaFile, out int wordCount)
        {
            wordCount = 0;
            var rc = true;
            string[] lines = null;

            try
            {
                lines = File.ReadAllLines(sgmFile);
            }
            catch (UnauthorizedAccessException ex)
            {
                Logger.Logger.ErrorFormat(@"Error reading file: {0}. Status {1}", sgmFile, ex.Message);
                throw new UnauthorizedAccessException("User is not authorized to access the file " + sgmFile.ToString());
            }
            catch (System.Exception exception)
            {
                Logger.Logger.ErrorFormat(@"Error reading file: {0}. Status {1}", sgmFile, exception.Message);
                throw exception;
            }

            var newContent = new StringBuilder();

            // The order matters. The anchor fix inserts an old-style nocount pair, and
            // FixNocountTag then converts it to the attr form.
            for (int i = 0; i < lines.Length; i++)
            {
                var line = lines[i];
                if (FixClosingAnchorTag(ref line))
                {
                    lines[i] = line;
                }
                if (FixNocountTagInsideWord(ref line))
                {
                    lines[i] = line;
                }
                if (FixNocountTag(ref line))
                {
                    lines[i] = line;
                }
                newContent.Append(line);
                newContent.Append("\r\n");
            }

            StreamWriter fw;

            try
            {
                fw = new StreamWriter(sgmaFile);
            }
            catch (System.Exception ex)
            {
                Logger.Logger.ErrorFormat("Error creating file: {0}. Status {1}", sgmaFile, ex.Message);
                throw ex;
            }

            // ConvertWord always moves idx forward by at least one whitespace run or one
            // character, so the loop ends.
            int idx = 0;
            string buf = newContent.ToString();

            while (idx < buf.Length)
            {
                ConvertWord(buf, fw, ref idx, ref wordCount);
            }

            fw.Flush();
            fw.Close();
            WordBuf = string.Empty;
            return rc;
        }

        [RuleAttribute("SGM preprocess rule 1", "PreProcessing", "Fix closing anchor tag.")]
        private bool FixClosingAnchorTag(ref string aLine)
        {
            if (!FixClosingAnchor)
            {
                return false;
            }
            var toReplace = @"</a>";
            var index = -1;
            // Only the first 207 characters are searched for a closing anchor.
            if (aLine.Length < 208)
            {
                index = aLine.LastIndexOf(toReplace);
            }
            else
            {
                index = aLine.Substring(0, 207).LastIndexOf(toReplace);
            }

            bool isReplaced = false;
            // When "</a>" ends the line, nothing is inserted. Punctuation right after it also
            // blocks the insert.
            if (-1 != index && index + toReplace.Length < aLine.Length)
            {
                char nextChar = aLine[index + toReplace.Length];
                switch (nextChar)
                {
                    case ')':
                    case '-':
                    case '.':
                    case ':':
                    case ']':
                        break;
                    default:
                        isReplaced = true;
                        aLine = aLine.Insert(index + toReplace.Length, @"<nocount> </nocount=1>");
                        break;
                }
            }
            return isReplaced;
        }

        [RuleAttribute("SGM preprocess rule 2", "PreProcessing", "Fix nocount tag embedded inside of a word.")]
        private bool FixNocountTagInsideWord(ref string aLine)
        {
            if (!FixNocountTagInWord)
            {
                return false;
            }
            var isReplaced = false;
            var otherTag = @"<nocount></nocount=-1>";
            var defaultTagLength = otherTag.Length;
            var fromIndex = 0;
            // Joins word pieces split by empty nocount pairs. Example:
            // "ab<nocount></nocount=-1>cd" becomes "abcd " with one space per removed pair, so the
            // line keeps its later content intact.
            while (true)
            {
                var toBeRemovedIndex = aLine.IndexOf(otherTag, fromIndex, System.StringComparison.Ordinal);
                var aNocountTag = "";
                if (toBeRemovedIndex > -1)
                {
                    aNocountTag = aLine.Substring(toBeRemovedIndex);
                }
                if (string.IsNullOrEmpty(aNocountTag))
                {
                    break;
                }
                fromIndex = toBeRemovedIndex + defaultTagLength;

                // A match is only joined when it has a letter or digit on both sides. Other
                // matches are skipped by moving fromIndex past them.
                if (toBeRemovedIndex > 0)
                {
                    if (char.IsLetterOrDigit(aLine[toBeRemovedIndex - 1]))
                    {
                        if (toBeRemovedIndex + defaultTagLength < aLine.Length)
                        {
                            if (char.IsLetterOrDigit(aLine[toBeRemovedIndex + defaultTagLength]))
                            {
                                var str = aLine.Substring(0, toBeRemovedIndex);
                                var numberOfDels = 0;
                                do
                                {
                                    toBeRemovedIndex += defaultTagLength;
                                    while (toBeRemovedIndex < aLine.Length &&
                                          char.IsLetterOrDigit(aLine[toBeRemovedIndex]))
                                    {
                                        str += aLine[toBeRemovedIndex];
                                        toBeRemovedIndex += 1;
                                    }
                                    numberOfDels += 1;
                                }
                                while (aLine.Substring(toBeRemovedIndex).StartsWith(otherTag, System.StringComparison.Ordinal));

                                for (var j = 0; j < numberOfDels; j++)
                                {
                                    str += ' ';
                                }
                                fromIndex = str.Length;
                                str += aLine.Substring(toBeRemovedIndex);
                                isReplaced = true;
                                aLine = str;
                            }
                        }
                    }
                }
            }
            return isReplaced;
        }

        [RuleAttribute("SGM preprocess rule 3", "PreProcessing", "Replace invalid nocount tag format with correctly attributed nocount tag.")]
        private bool FixNocountTag(ref string aLine)
        {
            var isReplaced = false;

            var toBeRomovedSeg = @"<nocount>";
            var otherTag = @"</nocount=";
            var toBeRomovedSegLength = toBeRomovedSeg.Length;

            var fromIndex = 0;
            // A line with "<nocount>" but no later "</nocount=" leaves closingTagIdx at -1, and
            // the rest of the line is then left as it is.
            while (true)
            {
                var toBeRemovedIndex = aLine.IndexOf(toBeRomovedSeg, fromIndex, System.StringComparison.Ordinal);
                var aNocountTag = "";
                if (toBeRemovedIndex > -1)
                {
                    aNocountTag = aLine.Substring(toBeRemovedIndex);
                }
                if (string.IsNullOrEmpty(aNocountTag))
                {
                    break;
                }
                fromIndex = toBeRemovedIndex + toBeRomovedSegLength;
                var closingTagIdx = aLine.IndexOf(otherTag, fromIndex, System.StringComparison.Ordinal);
                var openingTagIdx = aLine.IndexOf(toBeRomovedSeg, fromIndex, System.StringComparison.Ordinal);
                if ((openingTagIdx != -1) && (openingTagIdx < closingTagIdx))
                {
                    var numOfOccurance = 0;
                    while (openingTagIdx < closingTagIdx)
                    {
                        numOfOccurance += 1;
                        openingTagIdx = aLine.IndexOf(toBeRomovedSeg, openingTagIdx + toBeRomovedSegLength, System.StringComparison.Ordinal);
                        if (-1 == openingTagIdx)
                        {
                            break;
                        }
                    }
                    for (var i = numOfOccurance; i > 0; i--)
                    {
                        closingTagIdx = aLine.IndexOf(otherTag, closingTagIdx + otherTag.Length, System.StringComparison.Ordinal);
                        if (-1 == closingTagIdx)
                        {
                            break;
                        }
                    }
                }
                if (-1 == closingTagIdx)
                {
                    break;
                }
                var start = aLine.IndexOf('>', closingTagIdx);
                if (-1 == start)
                {
                    break;
                }
                // The value 10 is the length of "</nocount=", so the number runs from here up to
                // the next '>'.
                var numberStart = closingTagIdx + 10;
                var strToBeAdded = @"<nocount attr=""" + aLine.Substring(numberStart, start - numberStart) + @""">";
                var newLine = aLine.Substring(0, toBeRemovedIndex) + strToBeAdded;
                // The search resumes after the new opening tag, so the rewritten tag is never
                // matched again.
                fromIndex = newLine.Length;
                newLine += aLine.Substring(toBeRemovedIndex + toBeRomovedSegLength);
                isReplaced = true;
                aLine = newLine;
            }
            return isReplaced;
        }


        private bool IsTag(string aWord)
        {
            // The word must not be empty. Indexing aWord[0] throws on an empty string.
            if ('<' != aWord[0])
            {
                return false;
            }
            return aWord.Length > 1 && '<' != aWord[1];
        }

        private bool IsSuperTag(string aWord)
        {
            return 0 == string.CompareOrdinal("<sup>", aWord) || 0 == string.CompareOrdinal("</sup>", aWord);
        }

        private bool IsTaggedText(string aWord, string aTag, out string aText)
        {
            aText = "";
            var aTagWithEqual = "";

            const int tagLen = 2;

            var length = aTag.Length;

            aTagWithEqual = string.Format("<{0}=", aTag);

            // The extra 2 covers '<' and '=', so the text starts right after "<tag=".
            length += tagLen;
            if (!aWord.StartsWith(aTagWithEqual, System.StringComparison.Ordinal))
            {
                return false;
            }
            var unqouted = aWord.Substring(length);
            var startIndex = unqouted.IndexOf('>');
            if (startIndex == -1)
            {
                return false;
            }
            aText = unqouted.Substring(0, startIndex);
            return true;
        }

        private int TaggedNumber(string aWord, string aTag)
        {
            const int tagLen = 2;
            var length = aTag.Length;

            length += tagLen;
            // The tag name must begin at index 1, right after '<'. The digits must then run up to
            // a final '>'.
            if (aWord.IndexOf(aTag, System.StringComparison.Ordinal) != 1)
            {
                return -1;
            }
            var unquoted = aWord.Substring(length);
            for (var i = 0; i < unquoted.Length; i++)
            {
                var ch = unquoted[i];
                if (!char.IsDigit(ch) && '>' == ch && i == unquoted.Length - 1)
                {
                    try
                    {
                        return System.Convert.ToInt32(unquoted.Substring(0, i));
                    }
                    catch (System.FormatException)
                    {
                        return 0;
                    }
                }
            }
            return -1;
        }

        private int NewFormatTaggedNumber(string aWord, string aTag)
        {
            var attrIdx = aWord.IndexOf(@"attr=", System.StringComparison.Ordinal);
            if (-1 == attrIdx)
            {
                return -1;
            }
            var length = aTag.Length;

            // The extra 8 skips the '<', a space and 'attr="', so with "chr" the digits start at
            // index 11. The quote must be second to last, as in '<chr attr="60">'.
            length += 8;
            if (aWord.IndexOf(aTag, System.StringComparison.Ordinal) != 1)
            {
                return -1;
            }
            var unquoted = aWord.Substring(length);
            for (var i = 0; i < unquoted.Length; i++)
            {
                var ch = unquoted[i];
                if (!char.IsDigit(ch) && '"' == ch && i == unquoted.Length - 2)
                {
                    try
                    {
                        return System.Convert.ToInt32(unquoted.Substring(0, i));
                    }
                    catch (System.FormatException)
                    {
                        return 0;
                    }
                }
            }
            return -1;
        }

        private bool IsTabTag(string aWord)
        {
            var aTabTag = @"<tab attr=""";
            if (!aWord.StartsWith(aTabTag, System.StringComparison.Ordinal))
            {
                return false;
            }
            // The value 11 is the length of '<tab attr="'. A leading '-' is allowed on the number.
            var unquoted = aWord.Substring(11);
            if ('-' == unquoted[0])
            {
                unquoted = unquoted.Substring(1);
            }

            var i = 0;
            if (!char.IsDigit(unquoted[i]))
            {
                return false;
            }
            // This loop can run off the end of the string. It throws when digits reach the end of
            // unquoted.
            do
            {
                i += 1;
            }
            while (char.IsDigit(unquoted[i]));

            if ('"' == unquoted[i] && i + 2 == unquoted.Length && '>' == unquoted[i + 1])
            {
                return true;
            }
            if (i + 1 >= unquoted.Length || ' ' != unquoted[i + 1])
            {
                return false;
            }
            return true;
        }

        private bool IsHardIndentTag(string aWord)
        {
            var aHardIndentTag = @"<leftadj attr=""";
            if (!aWord.StartsWith(aHardIndentTag, System.StringComparison.Ordinal))
            {
                return false;
            }
            var unquoted = aWord.Substring(aHardIndentTag.Length);

            var i = 0;
            if (unquoted.Length == 0 || !char.IsDigit(unquoted[i]))
            {
                return false;
            }

            var index = unquoted.IndexOf(@""">", System.StringComparison.Ordinal);
            if (index == -1)
            {
                return false;
            }
            // Only a positive number counts as a hard indent. "0" and non-numbers do not.
            var stringDigits = unquoted.Substring(0, index);

            try
            {
                return System.Convert.ToInt32(stringDigits) > 0;
            }
            catch (System.FormatException)
            {
                return false;
            }
        }

        private string MapWord(string aWord, ref int aCharsCount)
        {
            const string aNocountCloseTag = @"</nocount=";
            if (aWord.StartsWith(aNocountCloseTag, System.StringComparison.Ordinal) && aWord[aWord.Length - 1] == '>')
            {
                return @"</nocount>";
            }

            // Every "chr" tag also advances the read position by 6, on top of the characters the
            // tag took up.
            var number = NewFormatTaggedNumber(aWord, "chr");
            if (-1 != number)
            {
                aCharsCount += 6;
                // Code 60 is mapped to the control character \x06 instead of to its plain
                // character.
                if (60 == number)
                {
                    return "\x06";
                }

                if (UnicodeConversionTable.Table.ContainsKey(number))
                {
                    return UnicodeConversionTable.Table[number];
                }

                // A code not in the conversion table becomes a space. Nonzero codes mark their
                // unsupported-table entry, and zero sets FoundNonAnsi.
                if (number != 0)
                {
                    foreach (var unsupportedTable in UnsupportedTable)
                    {
                        if (number == unsupportedTable.Number)
                        {
                            if (unsupportedTable.Found)
                            {
                                break;
                            }
                            unsupportedTable.Found = true;
                            break;
                        }
                    }
                }
                else if (!FoundNonAnsi)
                {
                    FoundNonAnsi = true;
                }
                return " ";
            }

            if (IsTabTag(aWord))
            {
                // The configured tab width is capped at 100. With the default of 5, one character
                // is written plus a nocount span of 4, as in '<nocount attr="4">    </nocount>'.
                if (BlanksForTab > 100)
                {
                    BlanksForTab = 100;
                }
                var ch = CanReplaceWithUnderscore() ? '_' : ' ';
                var newTabString = "";
                if (ch == ' ' && Configuration.Configuration.Instance.AnalyzerDocumentType == EWordProcessor.EWord97)
                {
                    newTabString += @"<nocount attr=""1""> </nocount>";
                }
                else
                {
                    newTabString += ch;
                }
                var asString = "";
                if (BlanksForTab > 1)
                {
                    newTabString += @"<nocount attr=""";
                    for (uint i = 0; i < (BlanksForTab - 1); i++)
                    {
                        asString += ch;
                    }
                    newTabString += BlanksForTab - 1 + @""">" + asString + @"</nocount>";
                }
                aCharsCount += 6;
                return newTabString;
            }
            if (aWord.StartsWith(@"<IncludeTemplate incTempId="))
            {
                var closeTagIdx = aWord.IndexOf('>');
                // The value 27 is the length of "<IncludeTemplate incTempId=", so the ID runs up
                // to the first '>'.
                var aID = aWord.Substring(27, closeTagIdx - 27);
                return @"<IncludeTemplate attr=""" + aID + @""">";
            }
            if (IsHardIndentTag(aWord))
            {
                // A hard indent always becomes three non-counted blanks, and the read position
                // moves 10 further.
                aCharsCount += 10;
                if (CanReplaceWithUnderscore())
                {
                    return @"<nocount attr=""3"">___</nocount>";
                }
                return @"<nocount attr=""3"">   </nocount>";
            }

            if (0 == string.CompareOrdinal(aWord, "<endline>"))
            {
                return @"<nocount attr=""1""> </nocount>";
            }
            string aText;
            if (IsTaggedText(aWord, "text", out aText))
            {
                return aText;
            }
            if (0 == string.CompareOrdinal(aWord, @"<hrdspace />"))
            {
                return !CanReplaceWithUnderscore() ? " " : "_";
            }
            if (0 == string.CompareOrdinal(aWord, @"<a>"))
            {
                // Anchors are kept only in online mode. Otherwise they are dropped from the
                // output.
                return Configuration.Configuration.Instance.Mode == AnalyzerMode.Online ? @"<anchor>" : "";
            }
            if (0 == string.CompareOrdinal(aWord, @"</a>"))
            {
                return Configuration.Configuration.Instance.Mode == AnalyzerMode.Online ? @"</anchor>" : "";
            }
            if (IsSuperTag(aWord))
            {
                return "";
            }
            if (0 == string.CompareOrdinal(@"<eolt>", aWord) ||
               0 == string.CompareOrdinal(@"<eolt />", aWord) ||
               0 == string.CompareOrdinal(@"<eol />", aWord) ||
               0 == string.CompareOrdinal(@"<eol>", aWord))
            {
                if (Configuration.Configuration.Instance.AnalyzerDocumentType == EWordProcessor.EWord97)
                {
                    return @"<eol><nocount attr=""1""> </nocount>";
                }
                return @"<eol> ";
            }
            return aWord;
        }

        private void WriteUnderlineSpaces(StreamWriter fw)
        {
            var spaceCh = ' ';
            if (CanReplaceWithUnderscore())
            {
                spaceCh = '_';
            }

            for (var i = 0; i < UnderlineSpaceCount; i++)
            {
                fw.Write(spaceCh);
            }
            UnderlineSpaceCount = 0;
        }

        /// <summary>
        /// Blanks turn into underscores only inside an underline that has no text yet, and never
        /// inside a tag.
        /// </summary>
        private bool CanReplaceWithUnderscore()
        {
            return UnderlineOn && UnderlineEmpty && !InTag;
        }

        private void ConvertWhiteSpace(string aBuffer, StreamWriter fw, ref int aCharsCount)
        {
            if (aCharsCount >= aBuffer.Length)
            {
                return;
            }
            var buffChar = aBuffer[aCharsCount];

            while (aCharsCount < aBuffer.Length)
            {
                buffChar = aBuffer[aCharsCount];
                if (!char.IsWhiteSpace(buffChar))
                {
                    break;
                }
                // Newlines are always written as they are. Other blanks inside an empty underline
                // are held back and written later as underscores.
                if ('\n' != buffChar && CanReplaceWithUnderscore())
                {
                    UnderlineSpaceCount += 1;
                }
                else
                {
                    fw.Write(buffChar);
                }
                aCharsCount += 1;
            }
        }

        private void ConvertWord(string aBuffer, StreamWriter fw, ref int aCharsCount, ref int nWords)
        {
            if (aCharsCount >= aBuffer.Length)
            {
                return;
            }
            var length = 0u;
            ConvertWhiteSpace(aBuffer, fw, ref aCharsCount);
            WordBuf = "";
            char buffChar;
            while (aCharsCount < aBuffer.Length)
            {
                buffChar = aBuffer[aCharsCount];
                // Whitespace ends a word only outside a tag. Inside a tag, the attributes stay in
                // one word.
                if (!InTag && char.IsWhiteSpace(buffChar))
                {
                    break;
                }
                if ('<' == buffChar)
                {
                    WriteUnderlineSpaces(fw);
                    // A '<' after text already read ends that word and is left for the next call,
                    // so text and tags are mapped separately.
                    if (InTag || length > 0)
                    {
                        break;
                    }
                    InTag = true;
                }
                WordBuf += buffChar;
                if (CanReplaceWithUnderscore())
                {
                    UnderlineEmpty = false;
                    WriteUnderlineSpaces(fw);
                }
                length += 1;
                if ('>' == buffChar)
                {
                    if (InTag)
                    {
                        InTag = false;
                    }
                    aCharsCount += 1;
                    break;
                }
                aCharsCount += 1;
            }
            // MapWord may move aCharsCount past the word for some tags, so the read position can
            // jump ahead.
            var aMappedWord = MapWord(WordBuf, ref aCharsCount);
            fw.Write(aMappedWord);
            // Only non-empty results that do not start with a tag are counted as words.
            if (!string.IsNullOrEmpty(aMappedWord) && !IsTag(aMappedWord))
            {
                nWords += 1;
            }
            // The state is updated after the word is written, so "<u>" itself is never turned into
            // underscores.
            if (0 == string.CompareOrdinal(WordBuf, "<u>"))
            {
                UnderlineOn = true;
                UnderlineEmpty = true;
                UnderlineSpaceCount = 0;
                return;
            }
            if (0 == string.CompareOrdinal(WordBuf, "</u>"))
            {
                UnderlineOn = false;
                UnderlineEmpty = false;
                UnderlineSpaceCount = 0;
            }
        }

        private void InitConfigurableVars()
        {
            FixClosingAnchor = AnalyzerParameter.GetValue(@"SGM Cleaning:FixClosingAnchorTag", true);
            FixNocountTagInWord = AnalyzerParameter.GetValue(@"SGM Cleaning:FixNocountTagInWord", true);
            BlanksForTab = AnalyzerParameter.GetValue(@"Document Analysis:BlanksForTab", 5u);
        }
    }
}
