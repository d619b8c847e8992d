using System;
using System.IO;

using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Jargon;


namespace VALTEBEX.VELROVEX.Analyzer.Parser
{  
    /// <summary>
    /// Test parser which dumps the jargon data.
    /// </summary>
    public class TestParser
    {
        #region Fields

        /// <summary>
        /// Document object to create.
        /// </summary>        
        private Document.Document m_document = null;

        /// <summary>
        /// Indicates if the jargon info is dumped on parsing.
        /// </summary>
        private bool m_dumpJargon = true;

        /// <summary>
        /// Path of the input file.
        /// </summary>
        private string m_inputSGMFile = string.Empty;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the document object.        
        /// </summary>
        public Document.Document Document
        {
            get
            {
                return m_document;
            }
        }
        
        /// <summary>
        /// Path of the input file.
        /// </summary>
        public string InputFile
        {
            get
            {
                return m_inputSGMFile;
            }
            set
            {
                m_inputSGMFile = value;
            }
        }

        #endregion Properties

        /// <summary>
		/// Default constructor.
		/// </summary>
		public TestParser()
        {
        }

        /// <summary>
        /// Optional constructor.
        /// </summary>
        /// <param name="dumpJargonInfo">Indicates if the jargon info is dumped on parsing.</param>
        public TestParser
            (
            bool dumpJargonInfo
            )
        {
            m_dumpJargon = dumpJargonInfo;
        }

        /// <summary>
        /// Dumps the jargon info when requested.
        /// </summary>
        public void Parse()
        {
            // Parsing consists only of the dump; no document is built, so Document stays null.
            if (m_dumpJargon)
                this.DumpJargonInfo();
        } 

        /// <summary>
        /// Returns an xml object with the parse object.
        /// </summary>
        public string ToXml()
        {
            return "<TestParser />";
        }   
        
        /// <summary>
        /// Writes the jargon trie and the word encoder into text files.
        /// </summary>
        private void DumpJargonInfo()
        {
            #region Dump the Trie
            StreamWriter trieDumpFile = null;
            Trie jargonTrie = Jargons.Instance.Trie;
            try
            {
                // The trie dump goes to a fixed relative path in the working directory and
                // overwrites any earlier file.
                trieDumpFile = new StreamWriter("NewTrie.txt");
                jargonTrie.TracePrint(trieDumpFile, Jargons.Instance.WordEncoder);

            }
            catch(Exception)
            {
                throw;
            }
            finally
            {
                // If the StreamWriter constructor throws, trieDumpFile is still null and this line
                // throws NullReferenceException, replacing the original exception.
                trieDumpFile.Flush();
                trieDumpFile.Close();
            }
            #endregion Dump the Trie


            #region Dump the WordEncoder
            // The encoder dump reuses the same writer variable after the trie file has been
            // closed.
            WordEncoder jargonWordEncoder = Jargons.Instance.WordEncoder;
            try
            {
                trieDumpFile = new StreamWriter("NewEncoder.txt");
            }
            catch(System.IO.IOException ioe)
            {
                // Only IOException is rewrapped, and only its message is kept; other constructor
                // failures propagate unchanged.
                throw new Exception(ioe.Message);
            }
            

            // These writes are outside any try block, so a write failure leaves the encoder file
            // open.
            trieDumpFile.Write(jargonWordEncoder.ToString());
            trieDumpFile.WriteLine(" ");
            
            trieDumpFile.Flush();
            trieDumpFile.Close();
            #endregion Dump the WordEncoder
        }

        /// <summary>
        /// Empty placeholder that is never called.
        /// </summary>
        private void TestNumerationRecognition()
        {
        }
    }
}
