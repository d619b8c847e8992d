namespace VALTEBEX.VELROVEX.Analyzer.Configuration
{
    using System;
    using System.IO;
    using System.Linq;

    using Common;
    using Shared;

    /// <summary>
    /// Analyzer Parameters class
    /// </summary>
    partial class AnalyzerParameters
    {
        #region Private Fields

        /// <summary>
        /// Shared by all threads, so loads on different threads wait for each other.
        /// </summary>
        private static object lockobject = new object();

        /// <summary>
        /// Store all parameters as a key based dictionary.
        /// </summary>
        private readonly AEReadOnlyDictionary<string, string> m_AnalyzerParameters = new AEReadOnlyDictionary<string, string>();

        private string m_parametersFile = string.Empty;

        private string m_dpUserParametersFile = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        private AnalyzerParameters()
        {
        }
        #endregion
        
        #region Private Methods
        /// <summary>
        /// Refresh the parameters.
        /// </summary>
        private void Refresh()
        {
            // Clear the current parameters
            this.m_AnalyzerParameters.Clear();

            // Reload the parameters.
            this.ReadParameters();
        }

        /// <summary>
        /// Read the parameters.
        /// </summary>
        private void ReadParameters()
        {
            ReadParameters(this.m_parametersFile);
        }

        /// <summary>
        /// Read the parameters.
        /// </summary>
        private void ReadParameters(string parametersFile)
        {
            string category = string.Empty;

            try
            {
                // A missing file is skipped silently, leaving the parameters as they are, which
                // after Refresh means empty.
                if (parametersFile != string.Empty &&
                    File.Exists(parametersFile))
                {
                    // Open the config file and assign all parameters to
                    // indexer.
                    FileInfo file = new FileInfo(parametersFile);

                    Logger.Logger.DebugFormat("Reading analyzer parameters from file: {0}", file.FullName);

                    // Open the file and parse all the parameters.
                    StreamReader reader = file.OpenText();

                    // A failure partway through the file stops the read; the items added before it
                    // stay, and the error is logged, not thrown.
                    string item = reader.ReadLine();

                    try
                    {
                        while (item != null)
                        {
                            AddItem(ref category, item);

                            item = reader.ReadLine();
                        }
                    }
                    catch (System.Exception e)
                    {
                        Logger.Logger.ErrorFormat("Exception reading config file parameters. Line: {0}. Status: {1}"
                            , item, e.Message);
                    }

                    // This line is not in a finally block, so an exception from OpenText or the
                    // first ReadLine leaves the reader open.
                    reader.Close();

                    Logger.Logger.Debug("Parameter count: " + this.m_AnalyzerParameters.Count);
                }
            }
            catch (FileNotFoundException e)
            {
                //catch the  file not found exception,create the message to be thrown and show the appropriate
                //message asking the user to check the DealPrf.txt file.
                string message = @"Exception reading config file parameters. One of the reason might be DealPrf.txt not found.";

                // The message has no {0} placeholder, so e.Message is not included in the log.
                Logger.Logger.ErrorFormat(message,e.Message);

                // Only FileNotFoundException is turned into AESystemFileNotFoundException; other
                // I/O errors are not caught here and reach the caller.
                throw new AESystemFileNotFoundException(message);
            }
        } //end method ReadParameters

        /// <summary>
        /// Adds the item.
        /// </summary>
        /// <param name="category">Section name in case of analyzer parameter to let distinguish duplicate parameter
        /// names.</param>
        /// <param name="item">Configuration file item.</param>
        protected void AddItem(ref string category, string item)
        {
            // Blank lines are skipped, and the current category carries over to the lines that
            // follow.
            if (string.IsNullOrEmpty(item) == false)
            {
                // if a comment
                if (StringUtil.StartsWith(item, ';') == true)
                {
                    // ignore this as a comment.
                    return;
                }

                // If a category marker
                if (StringUtil.StartsWith(item, '[') == true)
                {
                    // derive category from first appearance of [ until last appearance of ]
                    category = item.Substring(
                        item.IndexOf('[') + 1,
                        item.LastIndexOf(']') - 1);

                    // go back and get the next item.
                    return;
                }
                else
                {
                    // a parameter. e.g. AuthoringLawFirmJargon="[0-9]*\s*law\s*office"

                    // split at =
                    string[] tokenizedParameter = null;
                    // Splits at the first '=' only, so a value containing '=' is kept whole: a=b=c
                    // stores "b=c".
                    tokenizedParameter = item.Split(new char[] { '=' }, 2);

                    // Split never returns null, so this only catches a line without '='.
                    if (tokenizedParameter == null ||
                        tokenizedParameter.Length <= 1)
                    {
                        // log the error.
                        Logger.Logger.ErrorFormat("Configuration file parameter not in 'name=value' format. Parameter: {0}", item);
                    }
                    else
                    {
                        // The key is not trimmed, so "Name = x" stores the key "Cat:Name " and the
                        // value " x"; a line that comes before any section header gets the key
                        // ":Name".
                        string key = category + ":" + tokenizedParameter[0];

                        // A key seen again, whether in this file or a file merged later, keeps
                        // only the last value read.
                        if (this.m_AnalyzerParameters.ContainsKey(key) == false)
                        {
                            // Add the item to collection.
                            this.m_AnalyzerParameters.Add(key, tokenizedParameter[1]);
                        }
                        else
                        {
                            // update value with new
                            this.m_AnalyzerParameters[key] = tokenizedParameter[1];
                        }
                    }
                }
            }
        } //end method AddItem

        #endregion
    }
}
