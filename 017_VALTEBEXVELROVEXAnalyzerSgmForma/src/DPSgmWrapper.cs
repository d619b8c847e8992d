using System;
using System.IO;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.SgmFormatter
{
    /// <summary>
    /// Wrapper to DocParser SGM Library
    /// Implements IDisposable to make call to Close automatic
    /// </summary>
    public class DpSgmWrapper : IDisposable
    {
        private string m_lastErrorMsg;
        private string m_filename;
        private int m_skipCount;
        private int m_width;
        private DPSGMHelper DpSgmHelp;

        public int SkipCount { get { return m_skipCount; } }
        public int Width { get { return m_width; } }
        /// <summary>Last error message</summary>
        public string LastErrorMessage { get { return m_lastErrorMsg.ToString(); } }

        /// <summary>
        /// Reset/Init main variables
        /// </summary>
        public DpSgmWrapper()
        {
            m_lastErrorMsg = string.Empty;
            m_filename = string.Empty;
            // These defaults apply until OpenParagraph or SetTextWidth succeeds: skip 1 paragraph
            // and wrap at 80 characters.
            m_skipCount = 1;
            m_width = 80;
            DpSgmHelp = new DPSGMHelper();
        }

        public DpSgmWrapper(string fileName)
            : this()
        {
            // Checks that the name is not empty and that the file exists before anything is handed
            // to the native helper.
            if (IsValidFileName(fileName))
            {
                if (Open(fileName) == true)
                {
                    m_filename = fileName;
                }
                else
                {
                    // The status comes from the helper's error message, which Open stores when it
                    // returns -1.
                    string msg = "DPSGM error opening SGM file: " + fileName + " Status: " + LastErrorMessage;
                    Analyzer.Logger.Logger.Error(msg);
                    throw new GeneralAnalyzerException(msg, AnalyzerStatus.InputLanguageReading);
                }
            }
            else
            {
                throw new ArgumentException("Input file is invlaid or not found!");
            }
        }

        /// <summary>
        /// Dispose only closes. It can throw if the helper's Close returns -1.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Opens DP SGM instance and assigns a file
        /// </summary>
        /// <param name="filename">The file to assign to SGM instance</param>
        /// <returns>True on open success, false otherwise</returns>
        public bool Open(string filename)
        {
            int rslt = -1;

            // m_filename starts as an empty string and is never set to null, so this always calls
            // Close, even before the first file is opened. If the helper's Close returns -1, an
            // exception is raised and no file is opened.
            if (m_filename != null)
                Close();

            if (IsValidFileName(filename))
            {
                rslt = DpSgmHelp.Open(filename);

                if (rslt == -1) // Error
                {
                    m_lastErrorMsg = DpSgmHelp.ErrorMessage;
                }
                else
                {
                    m_filename = filename;
                }
            }
            return (!(rslt == -1));
        }

        /// <summary>
        /// Closes SGM instance. Any consequtive open operation will require to 
        /// re-assign file to the SGM instance
        /// </summary>
        public void Close()
        {
            if (DpSgmHelp.Close() == -1)
            {
                RunException();
            }
        }

        /// <summary>
        /// Opens a paragraph for reading. Usually distinguishes text (non-illegible)
        /// Use this paragraph to read wrapped lines
        /// </summary>
        /// <param name="skipCount">skip this many illegible paragraphs. Should be 1 if already past caption.</param>
        /// <returns>True on Open success, false otherwise</returns>
        public bool OpenParagraph(int skipCount)
        {
            // Any paragraph still open is closed first. If that close returns -1, an exception is
            // raised before the new paragraph is opened.
            CloseParagraph();   // JIC
            if (DpSgmHelp.OpenParagraph(skipCount) == -1)
            {
                RunException();
                return false;
            }
            // The skip count is recorded only after a successful open, so SkipCount reports the
            // last value the helper accepted.
            m_skipCount = skipCount;
            return true;
        }

        /// <summary>
        /// Closes current paragraph for reading.
        /// </summary>
        public bool CloseParagraph()
        {
            int rslt = DpSgmHelp.CloseParagraph();

            if (rslt == -1)
            {
                RunException();
            }
            return (!(rslt == -1));
        }

        /// <summary>
        /// Sets the width of text to be read when calling
        /// GetParagraphText()
        /// </summary>
        /// <param name="width">The width of the text</param>
        /// <returns>True on success, flase otherwise</returns>
        public bool SetTextWidth(short width)
        {
            int rslt = DpSgmHelp.SetTextWidth(width);

            if (rslt == -1)
            {
                RunException();
            }
            // RunException always throws, so this line runs only when the helper accepted the
            // width. Width therefore keeps the last accepted value.
            m_width = width;
            return (!(rslt == -1));
        }

        /// <summary>
        /// Reset the specified prefix to exclude
        /// </summary>
        /// <param name="prefix">Set the Prefix to exclude</param>
        public bool SetPrefixToExclude(string prefix)
        {
            // The helper takes the prefix as given. A -1 result raises with the helper's message.
            int rslt = DpSgmHelp.SetTextPrefixToExclude(prefix);

            if (rslt == -1)
            {
                RunException();
            }

            return (!(rslt == -1));
        }
        /// <summary>
        /// Reads the text from the current reading pointer.
        /// </summary>
        /// <returns>Text of empty string if an error occurs.</returns>
        public string GetParagraphText()
        {
            // The helper sets a message only when it fails; text that is simply empty (a paragraph past the end) keeps this one.
            DpSgmHelp.ErrorMessage = "No text in SGM paragraph " + m_skipCount;
            string buff = DpSgmHelp.GetParagraphText();
            // Null or empty text from the helper counts as an error, so this method raises instead
            // of returning an empty string.
            if (string.IsNullOrEmpty(buff))
            {
                buff = string.Empty;
                RunException();
            }
            return buff;
        }

        private bool IsValidFileName(string filename)
        {
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The helper's message is stored before throwing, so LastErrorMessage matches the
        /// exception text after it is caught.
        /// </summary>
        private void RunException()
        {
            m_lastErrorMsg = DpSgmHelp.ErrorMessage;
            throw new Exception(m_lastErrorMsg);
        }
    }
}
