/*
 * Wraps the formatter in calls that report failures as -1 with ErrorMessage instead of throwing.
 * Use Open on a file, then OpenParagraph, then optionally SetTextPrefixToExclude and SetTextWidth,
 * then GetParagraphText, CloseParagraph and finally Close. The paragraph methods use the formatter
 * that OpenParagraph creates, so it must run first. Only DPSGMException is caught; any other
 * exception reaches the caller.
 */
namespace VALTEBEX.VELROVEX.Analyzer.SgmFormatter
{
    internal sealed class DPSGMHelper
    {
        private DPSGMHandler sgmhandler;
        private DPSGM sgmparser;
        public string ErrorMessage { get; set; }
        //opens the specified file
        public int Open(string filename)
        {
            int returncode = 0;
            try
            {
                this.sgmhandler = new DPSGMHandler();
                this.sgmhandler.Open(filename);
            }
            catch (DPSGMException error)
            {
                returncode = -1;
                ErrorMessage = error.Message;
            }
            return returncode;
        }
        //opens the specified paragraph
        public int OpenParagraph(long skipNParagraph)
        {
            int returncode = 0;
            try
            {
                // Without an opened file nothing happens and 0 is returned.
                if (this.sgmhandler != null)
                {
                    // Only one paragraph may be open at a time. The flag stays set after a
                    // successful DPSGM.Open until CloseParagraph.
                    if (this.sgmhandler.IsParagInProgress)
                    {
                        throw new DPSGMException("Cannot open more than one SGM Paragraph at a time");
                    }
                    this.sgmparser = new DPSGM(sgmhandler);
                    // The parser is not reset, so counting 'p' tags continues from where the last
                    // paragraph stopped. A paragraph that is never reached still returns 0, with
                    // the flag cleared.
                    this.sgmparser.Open(skipNParagraph);
                }
            }
            catch (DPSGMException error)
            {
                returncode = -1;
                ErrorMessage = error.Message;
            }
            return returncode;
        }
        //sets the prefix that has to be excluded from the text
        public int SetTextPrefixToExclude(string clauseTitle)
        {
            int returncode = 0;
            try
            {
                // Both the working prefix and the full prefix are set, and the flag keeps 'chr'
                // codes raw while matching.
                this.sgmparser.preffix = this.sgmparser.preffixToExclude = clauseTitle;
                this.sgmhandler.IsTextPrefixIsInProgress = true;
            }
            catch (DPSGMException error)
            {
                returncode = -1;
                ErrorMessage = error.Message;
            }
            return returncode;
        }
        //sets the text width
        public int SetTextWidth(short width)
        {
            int returncode = 0;
            try
            {
                // With the default minimum, widths below 30 fail with -1.
                sgmparser.SetLineMaxLen(width);
            }
            catch (DPSGMException error)
            {
                returncode = -1;
                ErrorMessage = error.Message;
            }
            return returncode;
        }
        //gets the text of the paragraph
        public string GetParagraphText()
        {
            int returncode = 0;
            try
            {
                this.sgmparser.ReadText();
                // Prefix matching ends with the paragraph, even if the prefix was not fully
                // consumed.
                sgmhandler.IsTextPrefixIsInProgress = false;
            }
            catch (DPSGMException error)
            {
                returncode = -1;
                ErrorMessage = error.Message;
            }

            string res = string.Empty;
            // On failure an empty string is returned, and ErrorMessage holds the reason.
            if (returncode != -1)
            {
                res = sgmparser.GetText();
            }
            return res;
        }
        //closes the paragraph
        public int CloseParagraph()
        {
            int returncode = 0;
            try
            {
                sgmhandler.IsParagInProgress = false;
                sgmhandler.IsTextPrefixIsInProgress = false;
                // The file stays open at its current position, so another OpenParagraph can
                // follow.
                sgmparser = null;
            }
            catch (DPSGMException error)
            {
                returncode = -1;
                ErrorMessage = error.Message;
            }
            return returncode;
        }
        //closes the file
        public int Close()
        {
            int returncode = 0;
            try
            {
                if (this.sgmhandler != null)
                {
                    if (this.sgmhandler.SgmParserHelper != null)
                    {
                        // Closes the parser's input and drops the handler; later calls need a new
                        // Open.
                        this.sgmhandler.SgmParserHelper.CloseInput();
                    }
                    this.sgmhandler.SgmParserHelper = null;
                    this.sgmhandler = null;
                }
            }
            catch (DPSGMException error)
            {
                returncode = -1;
                ErrorMessage = error.Message;
            }
            return returncode;
        }
    }
}
