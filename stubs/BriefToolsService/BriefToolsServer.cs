// Stand-in for the BriefTools web service (JSON over HTTP, the endpoints 022's BTServiceRequest calls): keeps
// collections, documents and their citations in memory and answers from them; finds cites in posted paragraphs
// with the desktop cite finder stand-in. Users it doesn't know get status InvalidUser.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Minerex.West.Welvolia.Communication;
using Minerex.West.Welvolia.Text.Recognizers.CitationRecognition.DesktopCiteFinder;

namespace BriefToolsService
{
    public class BriefToolsServer : IDisposable
    {
        private const int Success = 0, InvalidUser = 1, SourceNotFound = 2, Failure = 99;
        private readonly HttpListener _listener = new HttpListener();
        private readonly HashSet<string> _users;
        private readonly Dictionary<string, Hashtable> _collections = new Dictionary<string, Hashtable>();
        private readonly Dictionary<string, ArrayList> _jobs = new Dictionary<string, ArrayList>();
        private readonly string _prefix;

        /// <param name="prefix">the service's base address, e.g. http://127.0.0.1:8731/V1/</param>
        public BriefToolsServer(string prefix, IEnumerable<string> users)
        {
            _prefix = prefix.EndsWith("/") ? prefix : prefix + "/";
            _users = new HashSet<string>(users, StringComparer.OrdinalIgnoreCase);
            _listener.Prefixes.Add(_prefix);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose() { _listener.Close(); }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                Hashtable reply;
                try { lock (_collections) reply = Answer(context.Request, body); }
                catch (Exception e) { reply = Reply(Failure, e.Message); }
                byte[] bytes = Encoding.UTF8.GetBytes(JSON.JsonEncode(reply));
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static Hashtable Reply(int status, string description)
        {
            return new Hashtable
            {
                ["Header"] = new Hashtable { ["ProductIdentifier"] = "BriefTools", ["AuthenticationToken"] = null, ["Version"] = "1.0" },
                ["ServiceStatus"] = new Hashtable { ["ElapsedTime"] = 0, ["StartTime"] = DateTime.UtcNow, ["StatusCode"] = status, ["StatusDescription"] = description },
            };
        }

        private Hashtable Answer(HttpListenerRequest request, string body)
        {
            string[] path = request.Url.AbsolutePath.Substring(new Uri(_prefix).AbsolutePath.Length).Split('/');
            string method = request.HttpMethod;
            Func<string, string[]> list = name => (request.QueryString[name] ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            if (path[0] == "Session.json") return Reply(Success, "OK");
            if (path[0] == "CiteFinder.json" && path[1] == "ProcessAndCrack")
            {
                _jobs[path[2]] = Crack(XDocument.Parse(body));
                return Reply(Success, "OK");
            }
            if (path[0] == "CiteFinder.json" && path[1] == "Results")
            {
                ArrayList found;
                if (!_jobs.TryGetValue(path[2], out found)) return Reply(SourceNotFound, "No such request.");
                int start = int.Parse(request.QueryString["si"]), count = int.Parse(request.QueryString["count"]);
                var part = found.GetRange(Math.Min(start, found.Count), Math.Max(0, Math.Min(count, found.Count - start)));
                var reply = Reply(Success, "OK");
                reply["Complete"] = start + count >= found.Count;
                reply["FoundCount"] = part.Count;
                reply["CitationResult"] = part;
                return reply;
            }
            if (path[0] != "CollectionIndexing.json") return Reply(SourceNotFound, "Unknown service " + path[0]);
            string user = path[path.Length - 1];
            if (!_users.Contains(user)) return Reply(InvalidUser, "Unknown user.");
            var answer = Reply(Success, "OK");
            var result = new ArrayList();
            answer["Collection"] = result;
            if (path[1] == "Documents" && method == "DELETE")
            {
                var ids = list("documents");
                foreach (Hashtable c in _collections.Values)
                    ((ArrayList)c["Documents"]).Cast<Hashtable>().Where(d => ids.Contains((string)d["DocumentId"])).ToList()
                        .ForEach(d => ((ArrayList)c["Documents"]).Remove(d));
            }
            else if (path[2] == "Documents")
            {
                foreach (string id in list("collections"))
                    if (_collections.ContainsKey(id)) result.Add(_collections[id]);
            }
            else if (path[2] == "Relationships" && method == "PUT")
            {
                foreach (Hashtable input in (ArrayList)JSON.JsonDecode(body))
                {
                    Hashtable collection = _collections[(string)input["CollectionId"]];
                    var updated = new ArrayList();
                    foreach (Hashtable doc in (ArrayList)input["Documents"]) updated.Add(Store(collection, doc));
                    collection["CollectionLastIndexedDate"] = DateTime.UtcNow;
                    result.Add(Without(collection, updated));
                }
            }
            else if (path[2] == "Relationships")
            {
                var cites = list("citations").Select(Uri.UnescapeDataString).ToList();
                foreach (Hashtable c in _collections.Values)
                {
                    var docs = new ArrayList(((ArrayList)c["Documents"]).Cast<Hashtable>()
                        .Where(d => ((ArrayList)d["Citations"]).Cast<Hashtable>().Any(x => cites.Contains((string)x["CitationId"]))).ToList());
                    if (docs.Count > 0) result.Add(Without(c, docs));
                }
            }
            else if (method == "DELETE")
            {
                foreach (string id in list("collections")) _collections.Remove(id);
            }
            else if (body.Length > 0)
            {
                foreach (Hashtable input in (ArrayList)JSON.JsonDecode(body))
                {
                    string id = Guid.NewGuid().ToString();
                    var collection = new Hashtable
                    {
                        ["CollectionId"] = id, ["CollectionName"] = input["CollectionName"],
                        ["CollectionIndexOriginatorName"] = input["CollectionIndexOriginatorName"],
                        ["CollectionIndexOriginator"] = input["CollectionIndexOriginator"] ?? user,
                        ["CollectionLastIndexedDate"] = input["CollectionLastIndexedDate"] ?? DateTime.MinValue,
                        ["Documents"] = new ArrayList(),
                    };
                    _collections[id] = collection;
                    result.Add(Without(collection, null));
                }
            }
            else
            {
                foreach (Hashtable c in _collections.Values) result.Add(Without(c, null));
            }
            return answer;
        }

        /// <summary>A copy of the collection's fields with the given documents (or none).</summary>
        private static Hashtable Without(Hashtable collection, ArrayList documents)
        {
            var copy = (Hashtable)collection.Clone();
            copy["Documents"] = documents;
            return copy;
        }

        /// <summary>Adds or replaces the document (matched by id, else by name) with its citations, indexed now. A
        /// document's id is made from its collection and name (32 characters), so one sent again after a delete keeps it.</summary>
        private Hashtable Store(Hashtable collection, Hashtable input)
        {
            var docs = (ArrayList)collection["Documents"];
            var doc = docs.Cast<Hashtable>().FirstOrDefault(d => input["DocumentId"] != null ? Equals(d["DocumentId"], input["DocumentId"]) : Equals(d["DocumentName"], input["DocumentName"]));
            if (doc == null) docs.Add(doc = new Hashtable { ["DocumentId"] = new Guid(System.Security.Cryptography.MD5.Create().ComputeHash(
                Encoding.UTF8.GetBytes(collection["CollectionId"] + "|" + input["DocumentName"]))).ToString("N") });
            foreach (DictionaryEntry e in input)
                if ((string)e.Key != "DocumentId" && (string)e.Key != "Citations") doc[e.Key] = e.Value;
            doc["DocumentLastIndexDate"] = DateTime.UtcNow;
            var cites = new ArrayList();
            foreach (Hashtable c in (ArrayList)input["Citations"] ?? new ArrayList())
                cites.AddRange(Find((string)doc["DocumentId"], (string)c["CitationText"]));
            doc["Citations"] = cites;
            return doc;
        }

        private ArrayList Crack(XDocument paragraphs)
        {
            var found = new ArrayList();
            foreach (XElement p in paragraphs.Root.Elements("paragraph"))
                found.AddRange(Find((string)p.Attribute("id"), string.Join("\n", p.Elements("subparagraph").Select(s => s.Value))));
            return found;
        }

        /// <summary>The citations the cite finder recognises in the text, each identified by its normalised text.</summary>
        private static ArrayList Find(string paragraphId, string text)
        {
            var sink = new Sink();
            var finder = new WestGroupCiteFinderClass();
            int cookie;
            finder.Advise(sink, out cookie);
            finder.InitSession(new WestGroupCiteFinderOptionsClass(), null);
            finder.FindCites(text ?? "");
            finder.EndSession();
            var result = new ArrayList();
            foreach (IWestGroupCitation2 cite in sink.Cites)
                result.Add(new Hashtable
                {
                    ["CitationId"] = cite.CiteText, ["CitationText"] = cite.CiteText, ["ParagraphId"] = paragraphId,
                    ["CitationType"] = cite.Category.ToString(), ["Offset"] = (double)cite.StartPosition,
                    ["Length"] = (double)(cite.EndPosition - cite.StartPosition + 2), ["KeyciteFlag"] = "", ["KeyciteUrl"] = "", ["FindUrl"] = "",
                });
            return result;
        }

        private class Sink : IWestGroupCiteFinderEvent
        {
            public readonly List<object> Cites = new List<object>();
            public void FoundCite(object cite) { Cites.Add(cite); }
        }
    }
}
