// Stand-in for the drafting web service (outside this product): HTTP on 127.0.0.1, serving the content it holds in a
// data folder: <data>/jurisdictions/<NAME>/ and <data>/topics/<ID>/ hold metadata files (*.xml, one <n-metadata> each)
// and documents (<guid>.<ext>). Packages and metadata are zips built from those files; sign-in accepts any user and
// hands out a token the content calls must carry; the licence endpoints always refuse.
// Usage: DraftingServices.exe <port> <data folder>   (client URL: http://127.0.0.1:<port>/draftingservices/v1)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace DraftingServices
{
    public class Server : IDisposable
    {
        private const string Base = "/draftingservices/v1";
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _data;
        private readonly HashSet<string> _tokens = new HashSet<string>();
        private readonly JavaScriptSerializer _json = new JavaScriptSerializer();

        public Server(int port, string dataFolder)
        {
            _data = dataFolder;
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            _listener.BeginGetContext(Next, null);
        }

        public static void Main(string[] args)
        {
            using (new Server(int.Parse(args[0]), args[1]))
            {
                Console.WriteLine("Drafting services stand-in on http://127.0.0.1:" + args[0] + Base + " (Enter stops it)");
                if (Console.ReadLine() == null) System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }

        public void Dispose() { _listener.Close(); }

        private void Next(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try { ctx = _listener.EndGetContext(ar); _listener.BeginGetContext(Next, null); }
            catch (Exception) { return; }
            try { Handle(ctx.Request, ctx.Response); }
            catch (Exception e) { Reply(ctx.Response, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); }
        }

        private void Handle(HttpListenerRequest req, HttpListenerResponse res)
        {
            string path = req.Url.AbsolutePath.TrimEnd('/'), method = req.HttpMethod;
            string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
            var data = body.Length > 0 ? _json.DeserializeObject(body) as Dictionary<string, object> : null;

            if (path.StartsWith("/validatelicensekey/"))
            {
                // Licence server: every key is refused.
                var user = Get(data, "user") as Dictionary<string, object>;
                var refusal = Reply(new { user = new { regKey = Get(user, "regKey"), isValid = false, productNames = "" } });
                refusal["ServiceStatus"] = new { ElapsedTime = 0, StartTime = DateTime.Now.ToString("s"), StatusCode = 1, StatusDescription = "Invalid license key" };
                Json(res, refusal);
                return;
            }
            if (!path.StartsWith(Base)) { Reply(res, 404, "text/plain", new byte[0]); return; }
            path = path.Substring(Base.Length);

            if (path == "/saml" && method != "DELETE")
            {
                string token = Guid.NewGuid().ToString("N");
                lock (_tokens) _tokens.Add(token);
                Json(res, Reply(new { Header = new { AuthenticationToken = token, ProductIdentifier = "DRAFT" }, Identifier = Guid.NewGuid().ToString("N") }));
                return;
            }
            string auth = req.Headers["Authorization"];
            lock (_tokens)
                if (auth == null || !_tokens.Contains(auth)) { Reply(res, 401, "text/plain", new byte[0]); return; }

            if (path == "/saml") { lock (_tokens) _tokens.Remove(auth); Json(res, Reply(new { })); }
            else if (path == "/jurisdictions") Json(res, Reply(new { Permissions = Names("jurisdictions") }));
            else if (path == "/topics") Reply(res, 200, "text/plain", Encoding.UTF8.GetBytes(string.Join(":", Names("topics"))));
            else if (path == "/jurisdictionupdate")
                Json(res, Reply(new
                {
                    jurisdictions = Criteria(data, "jurisdictions").Select(c => new
                    {
                        jurisdiction = Get(c, "jurisdiction"),
                        date = Get(c, "date"),
                        count = Files("jurisdictions", (string)Get(c, "jurisdiction"), Since(c), "*").Count()
                    }).ToArray()
                }));
            else if (path == "/updatepackage")
                Zip(res, Criteria(data, "jurisdictions").SelectMany(c => Files("jurisdictions", (string)Get(c, "jurisdiction"), Since(c), "*")));
            else if (path == "/documents/metadata")
                Zip(res, data == null
                    ? Names("jurisdictions").SelectMany(j => Files("jurisdictions", j, DateTime.MinValue, "*.xml"))
                    : Criteria(Get(data, "documents"), "criteria").SelectMany(c => Get(c, "topicID") != null
                        ? Files("topics", (string)Get(c, "topicID"), Since(c), "*.xml")
                        : Files("jurisdictions", (string)Get(c, "jurisdiction"), Since(c), "*.xml")));
            else if (path == "/documents")
            {
                var ids = new HashSet<string>(Criteria(Get(data, "documents"), "criteria").Select(c => (string)Get(c, "docGuid")), StringComparer.OrdinalIgnoreCase);
                Zip(res, Directory.GetFiles(_data, "*", SearchOption.AllDirectories).Where(f => ids.Contains(Path.GetFileNameWithoutExtension(f))));
            }
            else Reply(res, 404, "text/plain", new byte[0]);
        }

        private static object Get(object dict, string key)
        {
            var d = dict as Dictionary<string, object>;
            object v;
            return d != null && d.TryGetValue(key, out v) ? v : null;
        }

        private static IEnumerable<Dictionary<string, object>> Criteria(object dict, string key)
        {
            return ((Get(dict, key) as IEnumerable) ?? new object[0]).OfType<Dictionary<string, object>>();
        }

        // Request dates are "yyyyMMddHHmmss"; 0001... asks for everything.
        private static DateTime Since(Dictionary<string, object> c)
        {
            DateTime d;
            return DateTime.TryParseExact((string)Get(c, "date") ?? "", "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : DateTime.MinValue;
        }

        private string[] Names(string kind)
        {
            string dir = Path.Combine(_data, kind);
            return Directory.Exists(dir) ? Directory.GetDirectories(dir).Select(Path.GetFileName).OrderBy(n => n).ToArray() : new string[0];
        }

        private IEnumerable<string> Files(string kind, string name, DateTime since, string pattern)
        {
            string dir = Path.Combine(Path.Combine(_data, kind), Path.GetFileName(name ?? ""));
            return Directory.Exists(dir) ? Directory.GetFiles(dir, pattern).Where(f => File.GetLastWriteTime(f) > since) : new string[0];
        }

        private Dictionary<string, object> Reply(object content)
        {
            var reply = _json.Deserialize<Dictionary<string, object>>(_json.Serialize(content));
            if (!reply.ContainsKey("Header")) reply["Header"] = new { ProductIdentifier = "DRAFT" };
            reply["ServiceStatus"] = new { ElapsedTime = 0, StartTime = DateTime.Now.ToString("s"), StatusCode = 0, StatusDescription = "Success" };
            return reply;
        }

        private void Json(HttpListenerResponse res, object content)
        {
            Reply(res, 200, "application/json", Encoding.UTF8.GetBytes(_json.Serialize(content)));
        }

        private static void Zip(HttpListenerResponse res, IEnumerable<string> files)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (string f in files.Distinct())
                    using (Stream entry = zip.CreateEntry(Path.GetFileName(f)).Open(), src = File.OpenRead(f)) src.CopyTo(entry);
            Reply(res, 200, "application/zip", ms.ToArray());
        }

        private static void Reply(HttpListenerResponse res, int status, string contentType, byte[] body)
        {
            res.StatusCode = status;
            res.ContentType = contentType;
            res.ContentLength64 = body.Length;
            res.OutputStream.Write(body, 0, body.Length);
            res.Close();
        }
    }
}
