namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    using System;

    /// <summary>
    /// Document Root Class
    /// </summary>
    public static class DocumentRoot
    {
        /// <summary>
        /// Each thread sees its own document, so setting it on one thread leaves other threads
        /// unchanged; a thread that never sets it reads null.
        /// </summary>
        [ThreadStatic]
        private static Document _document;

        /// <summary>
        /// Gets or sets the document.
        /// </summary>
        /// <value>
        /// The document.
        /// </value>
        public static Document Document
        {
            get
            {
                return _document;
            }
            set
            {
                _document = value;
            }
        }
    }
}
