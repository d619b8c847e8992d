/*
 * Carries a document's path and the path of its XML results as event data, set once by the
 * constructor and then read-only.
 */
using System;

namespace Minerex.West.Dealproof.Events
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class EventArgsAnalysisComplete: EventArgs
    {
        private string _sFullPathDoc;
        private string _sFullPathResultsXml;
        public string FullPathDoc
        {
            get { return _sFullPathDoc; }
        }
        public string FullPathResultsXml
        {
            get { return _sFullPathResultsXml; }
        }

        /// <summary>
        /// Stores both paths unchecked, so a null argument is returned as null by the getters.
        /// </summary>
        public EventArgsAnalysisComplete(string sFullPathDoc, string sFullPathResultsXml)
        {
            _sFullPathDoc = sFullPathDoc;
            _sFullPathResultsXml = sFullPathResultsXml;

        }

    }
}
