/*
 * Reformats an RTF file in place so that most control words begin on their own line. MakeReadable
 * writes the reformatted text to a temporary file beside the original, copies it over the original
 * and then deletes it.
 */
#region Using Directives

using System.IO;

#endregion

namespace Minerex.West.Ffc.FfcUtilities
{
    #region Using Directives

    #endregion

    /// <summary>Makes RTF files readable by adding line breaks before control words.</summary>
    public class RtfFile
    {
        public static void MakeReadable(string theFileName)
        {
            var sTmpFileName = theFileName + ".tmp";
            AddLineFeeds(theFileName, sTmpFileName);
            File.Copy(sTmpFileName, theFileName, true);
            File.Delete(sTmpFileName);
        }

        private static void AddLineFeeds(string theSrcFileName, string theDestFileName)
        {
            using (TextReader reader = new StreamReader(theSrcFileName))
            {
                using (TextWriter writer = new StreamWriter(theDestFileName))
                {
                    int iChar = 0, iPrevChar = 0;
                    // Read returns -1 at end of input, and Peek shows the following character
                    // without consuming it, so each character is judged together with its
                    // successor.
                    while ((iChar = reader.Read()) >= 0)
                    {
                        int iNextChar = reader.Peek();

                        #region BIG FAT CONDITION!

                        // A line break goes before a backslash unless the next character is one of
                        // those listed, such as another backslash, a quote, u or a brace, or
                        // unless the previous character was a line feed or an opening brace, so
                        // escapes stay whole and no blank lines appear.
                        if (iChar == '\\' && iNextChar != '\\'
                            && iNextChar != '\'' && iNextChar != 'u' && iNextChar != '{' &&
                            iNextChar != '}' && iNextChar != '_' && iNextChar != '-' &&
                            iNextChar != ':' && iNextChar != '~' &&
                            iPrevChar != '\n' && iPrevChar != '{'
                            )
                            #endregion

                        {
                            writer.Write("\r\n");
                        }
                        writer.Write((char) iChar);
                        // An escaped backslash pair is written together and its second character
                        // consumed, so that character cannot trigger a line break of its own.
                        if (iChar == '\\' && iNextChar == '\\')
                        {
                            writer.Write((char) reader.Read());
                        }
                        iPrevChar = iChar;
                    }
                }
            }
        }
    }
}
