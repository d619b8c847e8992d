/*
 * Finds citations in a sequence of document text chunks, has the service resolve them, and builds
 * a redirect XML string. The string holds the report or monitor URL and a form-style citation
 * payload. Start drives the flow and reports progress when a meter was given. BuildRedirectEntity
 * serialises only the citations that were updated with server information. The single result is
 * either that redirect string or <nocites/> when the service returns nothing.
 */
using System;
using System.Collections;
using System.Web;
using System.Threading;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;
using Minerex.West.Welvolia.Integration;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Requests
{
    public class RedirectRequest : Request
    {
        DocumentChunk[] _text;
        RedirectType _type;
        string _doc_path;
        AutoResetEvent _ev;
        ArrayList _results;
       ProgressMeter _progress;

        public RedirectRequest(DocumentChunk[] text, RedirectType type, string document_path)
        {
            _type = type;
            _text = text;
            _doc_path = document_path;
            _results = new ArrayList();
            _ev = new AutoResetEvent(false);
            _progress = null;
        }
        public RedirectRequest(DocumentChunk[] text, RedirectType type, string document_path, ProgressMeter progress)
        {
            _type = type;
            _text = text;
            _doc_path = document_path;
            _results = new ArrayList();
            _ev = new AutoResetEvent(false);
            _progress = progress;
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
            get { return _ev; }
        }

        public override string Resource
        {
            get { return ""; }
        }

        public override ArrayList Results
        {
            get { return _results; }
        }

        /// <summary>
        /// The progress meter is optional; when none was given, no progress is reported.
        /// </summary>
        public override void Start()
        {
            ArrayList cites = new ArrayList();

            string reporturl = null;
            string monitorurl = null;

            Config config = new Config();
            bool useParen = config.IdentifyCitationsWithinParentheses;
            bool useProForma = config.IdentifyProFormaCitations;
          
            // One finder serves all chunks, so citations accumulate across the whole document.
            CiteIdentifier cite_finder = new CiteIdentifier(true, useProForma, useParen);

            if (_progress != null)
            {
                // The first progress phase has one step per chunk.
                _progress.MaxSize = _text.Length;
                _progress.Value = 0;
                _progress.SetText(string.Format("Gathering cites in {0} text blocks.", _text.Length));
            }
            
            int i=0;

            foreach (DocumentChunk chunk in _text)
            {
                i++;
                // Vertical tabs become spaces before the search, so words on either side of one
                // stay separated. The chunk's location id is passed with its text.
                string text = chunk.Text.Replace("\x0b", " ");
                cite_finder.FindCites(text, chunk.LocationID);
                if (_progress != null)
                {
                    _progress.SetText(string.Format("Finding citations in {0} of {1} text blocks", i, _text.Length));
                    _progress.PerformStep();
                }

            }
            cites = cite_finder.GetCitations();

            if (_progress != null)
            {
                // The second phase is a single step, completed once the service has answered.
                _progress.MaxSize = 1;
                _progress.Value = 0;
                _progress.SetText("Processing citations");
            }

             // Also returns the report and monitor URLs through the out parameters.
             object[] osc = _proxy.CrackCites(cites, false, out reporturl, out monitorurl);

             // A null answer yields <nocites/> after a one-second pause, and the finder is
             // disposed before returning.
             if (osc == null)
             {
                 if (_progress != null)
                 {
                     _progress.SetText(String.Format("Found {0} citations in document.", 0));
                     _progress.PerformStep();
                 }

                 System.Threading.Thread.Sleep(1000);
                 _results.Add("<nocites/>");
                 cite_finder.Dispose();
                 Finish();
                 return;
             }

            if (_progress != null)
            {
                _progress.SetText(string.Format("Found {0} unique citations in document.", osc.Length));
                _progress.PerformStep();
            }

            System.Threading.Thread.Sleep(1000);
            //
            // Match up the server cite objects with the citations found in the document
            //
            foreach (ServerCitation s in osc)
            {
                foreach (CiteInfo ci in cites)
                {
                    ci.Update(s);
                }
            }
            //
            // get just the cites that we have updated with server information
            //
            cites = cite_finder.GetCitations(false, false, true);

            string blah = "</entity></redirect>";
            string res = BuildRedirectEntity(cites);

            string result = "<redirect><url>";
          
            // A non-empty configured override replaces the URL the service returned.
            reporturl = string.IsNullOrEmpty(config.ReportURLOverride) ? reporturl : config.ReportURLOverride;
            monitorurl = string.IsNullOrEmpty(config.MonitorURLOverride) ? monitorurl : config.MonitorURLOverride;

            // The result has the form
            // <redirect><url>URL</url><entity>txtCites=<adv_practice_request…></entity></redirect>.
            // The URL matches the requested RedirectType.
            result += (_type == RedirectType.Report) ? reporturl : monitorurl;
            result += "</url><entity>";
            result += res;
            result += blah;

            _results.Add(result);
            cite_finder.Dispose();
            Finish();
        }

        /// <summary>
        /// Writes txtCites= followed by an adv_practice_request element into a string. Under the
        /// token login type, a transfer token is fetched and written. The password is then
        /// ForceRegKey when set, else the admin password; without that login type, only the admin
        /// password is written. doc_name and docpath come from splitting the document path and
        /// appear only when a path was given.
        /// </summary>
        private string BuildRedirectEntity(ArrayList cites)
        {
            Minerex.West.Welvolia.Configuration.OnePassServices op = new Minerex.West.Welvolia.Configuration.OnePassServices();
            string onepasstoken = String.Empty;
            if (ServiceHelper.OnePassLoginType)
                onepasstoken = op.GetTransferToken(ServiceHelper.OnePassUserToken, ServiceHelper.OnePassPasswordToken, ServiceHelper.ForceRegKey);
                StringWriter sw = new StringWriter();
                
                sw.Write("txtCites=");
                
                XmlTextWriter xtw = new XmlTextWriter(sw);

                xtw.WriteStartElement("adv_practice_request");

                if (ServiceHelper.OnePassLoginType)
                {
                    xtw.WriteAttributeString("onepasstoken", onepasstoken);
                    if (ServiceHelper.ForceRegKey == null || ServiceHelper.ForceRegKey == "")
                        xtw.WriteAttributeString("password", _config.AdminToolPasswordForKeyCite);
                    else
                        xtw.WriteAttributeString("password", ServiceHelper.ForceRegKey);
                } 
                else
                    xtw.WriteAttributeString("password", _config.AdminToolPasswordForKeyCite);

                xtw.WriteAttributeString("version", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
                if (_doc_path != null && _doc_path.Length != 0)
                {
                    xtw.WriteAttributeString("doc_name", System.IO.Path.GetFileName(_doc_path));
                    xtw.WriteAttributeString("docpath", System.IO.Path.GetDirectoryName(_doc_path));
                }
                xtw.WriteStartElement("citations");

                int seq = 0;
                foreach (CiteInfo cite in cites)
                {
                    xtw.WriteStartElement("citation");
            
                    xtw.WriteAttributeString("uuid", cite.UniqueID);
                    string mynormtext = "";
                    // Strips a parenthesised four-digit year and whatever precedes it. For
                    // example, "(1998), 123 F.3d 45" gives group 1 "19" and group 2 "123 F.3d 45".
                    // A match whose first two digits fall outside 16–21, such as (2500), leaves
                    // the cite attribute empty.
                    Regex r = new Regex(@"[(]([0-9][0-9])[0-9][0-9][)][^a-zA-Z0-9]*(.+)");
                    Match m = r.Match(cite.NormalizedCiteText);

                    if (m.Success)
                    {
                        int year = Int32.Parse(m.Groups[1].Value);
                        //  1600's to 2100's
                        if ((year >= 16) && (year <= 21))
                        {
                            mynormtext = m.Groups[2].Value;
                        }
                    }
                    else
                    {
                        mynormtext = cite.NormalizedCiteText;
                    }

                    xtw.WriteAttributeString("cite",              mynormtext);
                    xtw.WriteAttributeString("cite_type",         cite.Category);
                    xtw.WriteAttributeString("title", cite.Title);
                    xtw.WriteAttributeString("history_phrase", cite.HistoryPhrase);


                    xtw.WriteAttributeString("court",             cite.Court);
                    xtw.WriteAttributeString("date",              cite.Date);
                    xtw.WriteAttributeString("category",          cite.Category);
                    xtw.WriteAttributeString("parallelcite1",     cite.ParallelCite(1));
                    xtw.WriteAttributeString("parallelcite2",     cite.ParallelCite(2));
                    xtw.WriteAttributeString("parallelcite3",     cite.ParallelCite(3));
                    xtw.WriteAttributeString("parallelcite4",     cite.ParallelCite(4));
                    // The page number is always written as 1. sequence_number counts citations in
                    // output order from 0.
                    xtw.WriteAttributeString("extracted_page_number",        "1");
                    xtw.WriteAttributeString("sequence_number",   seq.ToString());
                    xtw.WriteAttributeString("index_number",      cite.IndexNumber.ToString());
                    xtw.WriteAttributeString("do_keycite",        cite.DoKeyCite.ToString());
                    xtw.WriteAttributeString("do_find",           cite.DoFind.ToString());
                    xtw.WriteAttributeString("do_toa",            cite.DoTOA.ToString());
                    xtw.WriteAttributeString("start",             cite.Start.ToString());
                    xtw.WriteAttributeString("length",            cite.Length.ToString());
                    xtw.WriteAttributeString("chunk",             cite.LocationInfo.ToString());
                    xtw.WriteEndElement();
                    seq++;
                }
                xtw.WriteEndElement();  // citations
                xtw.WriteEndElement();  // adv_practice_request
                xtw.Flush();
                return sw.ToString();
        }
    }
}
