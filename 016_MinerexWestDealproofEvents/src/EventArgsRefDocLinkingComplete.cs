namespace Minerex.West.Dealproof.Events
{
    /// <summary>
    /// Container to hold data associated with the linking of reference documents
    /// to content within an active server document 
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class EventArgsRefDocLinkingComplete
    {
        /// <summary>
        /// Set only by the constructor and never changed afterwards, so handlers always see the XML
        /// that was passed in.
        /// </summary>
        private string _sRefDocListXml = null;

        /// <summary>
        /// XML string data containing the results of the linking of the target server document to
        /// the associated reference documents
        /// </summary>
        public string RefDocListXml
        {
            get
            {
                return _sRefDocListXml;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sRefDocListXml">XML string data containing the linking results</param>
        public EventArgsRefDocLinkingComplete(string sRefDocListXml)
        {
            // Stored as given, without parsing or validating the XML; a null or empty argument is
            // passed on to handlers unchanged.
            _sRefDocListXml = sRefDocListXml;
        }
    }
}
