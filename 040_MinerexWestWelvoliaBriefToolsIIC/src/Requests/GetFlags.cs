/*
 * Finds citations in a document's text chunks and has the server resolve them through CrackCites.
 * It merges the server's answers into the local citations and returns the ones the finder reports
 * as actual findings. Both classes follow the same steps. The XML variant also turns vertical tabs
 * into spaces, skips the server call when nothing was found, and disposes the finder on every
 * exit.
 */
using System;
using System.Collections;
using System.Threading;

using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Requests
{
    public class GetFlagsRequest : Request
    {
        private AutoResetEvent ev;
        private bool _get_flags;
        private string _doc_name;
        private ArrayList _citations;
        private DocumentChunk[] _document_data;   // collection of chunks of text and their locations

        /// <summary>
        /// get_flags is passed straight to CrackCites; the document name becomes Resource, so two
        /// requests for the same document are treated as duplicates.
        /// </summary>
        public GetFlagsRequest(DocumentChunk[] text, string docname, bool get_flags)
        {
            ev = new AutoResetEvent(false);
            _document_data = text;
            _doc_name = docname;
            _citations = null;
            _get_flags = get_flags;
        }

        public override RequestPriority Priority
        {
            get { return RequestPriority.High; }
        }

        public override RequestMode Mode
        {
            get { return RequestMode.Sync; }
        }

        public override AutoResetEvent Event
        {
            get { return ev; }
        }
   
        public override string Resource
        {
            get { return _doc_name; }
        }

        public override void Start()
        {
            // Options are read fresh on each Start, so settings changed between runs take effect.
            Config options = new Config();
            bool identifyWithinParens = options.IdentifyCitationsWithinParentheses;
            bool identifyProFormaCites = options.IdentifyProFormaCitations;

            CiteIdentifier finder = new CiteIdentifier(true, identifyProFormaCites, identifyWithinParens );
            
            // find out likely areas for citations
            foreach (DocumentChunk chunk in  _document_data)
            {
                string text = chunk.Text;
                // The chunk's LocationID goes in with its text, tying each found citation to the
                // chunk it came from.
                finder.FindCites(text, chunk.LocationID);
            }
            
            _citations = finder.GetCitations(true, false, false);

            string new_doc_text;
            string new_doc_id;
            object[] server_cites = _proxy.CrackCites(_citations, _get_flags, out new_doc_text, out new_doc_id);

            // A null server answer clears the results before signalling, so waiters see null
            // rather than the unresolved local citations.
            if (server_cites == null)
			{
                _citations = null;

                Finish();
				return;
			}

            // update citations
            foreach (CiteInfo local_cite in _citations)
            {
                foreach (ServerCitation server_cite in server_cites)
                {
                    local_cite.Update(server_cite);
                }
            }
            _citations = finder.GetCitations(true, false, true); // citations that were actual findings
            finder.Dispose();
            Finish();
        }

        /// <summary>
        /// Null until Start completes, and null again after the server returns nothing.
        /// </summary>
        public override ArrayList Results
        {
            get { return _citations; }
        }
   }
    
    // xml version
    public class GetFlagsRequest_XML : Request
    {
        private AutoResetEvent ev;
        private bool _get_flags;
        private string _doc_name;
        private ArrayList _citations;
        private DocumentChunk[] _document_data;   // collection of chunks of text and their locations

        public GetFlagsRequest_XML(DocumentChunk[] text, string docname, bool get_flags)
        {
            ev = new AutoResetEvent(false);
            _document_data = text;
            _doc_name = docname;
            _citations = null;
            _get_flags = get_flags;
        }

        public override RequestPriority Priority
        {
            get { return RequestPriority.High; }
        }

        public override RequestMode Mode
        {
            get { return RequestMode.Sync; }
        }

        public override AutoResetEvent Event
        {
            get { return ev; }
        }
   
        public override string Resource
        {
            get { return _doc_name; }
        }

        public override void Start()
        {
            Config options = new Config();
            bool identifyWithinParens = options.IdentifyCitationsWithinParentheses;
            bool identifyProFormaCites = options.IdentifyProFormaCitations;

            CiteIdentifier finder = new CiteIdentifier(true, identifyProFormaCites, identifyWithinParens );
            
            // find out likely areas for citations
            // get rid of vertical tabs            
	        foreach (DocumentChunk chunk in  _document_data)
            {
                // Vertical tabs become spaces before scanning, so words split only by a vertical
                // tab are read as space-separated text.
                string text = chunk.Text.Replace("\v", " ");
                finder.FindCites(text, chunk.LocationID);
            }
            
            _citations = finder.GetCitations(true, false, false);

            // With no local citations the server is not contacted and Results stays null.
            if (_citations.Count == 0)
            {
                _citations = null;
                finder.Dispose();
                Finish();
                return;
            }

            string new_doc_text;
            string new_doc_id;
            object[] server_cites = _proxy.CrackCites(_citations, _get_flags, out new_doc_text, out new_doc_id);

            if (server_cites == null)
			{
                _citations = null;
                // The finder is disposed on this path as well as after a successful update.
                finder.Dispose();
                Finish();
				return;
			}

            // update citations
            foreach (CiteInfo local_cite in _citations)
            {
                foreach (ServerCitation server_cite in server_cites)
                {
                    local_cite.Update(server_cite);
                }
            }
            _citations = finder.GetCitations(true, false, true); // citations that were actual findings
            finder.Dispose();
            Finish();
        }

        /// <summary>
        /// Null when no citations were found or the server returned nothing.
        /// </summary>
        public override ArrayList Results
        {
            get { return _citations; }
        }
   }

}
