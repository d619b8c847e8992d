// Stand-in for the shared framework's HTTP request service ("WestHttpWebRequest"), done over HttpWebRequest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Minerex.West.Welvolia.Configuration;

namespace Minerex.West.Welvolia
{
    public interface IWelvoliaRequest
    {
        int Timeout { get; set; }
        int RequestMethod { get; set; }
        Version HttpProtocolVersion { get; set; }
        string Username { get; set; }
        string Password { get; set; }
        string Domain { get; set; }
        bool KeepAlive { get; set; }
        string ContentType { get; set; }
        void ClearHeaders();
        void AddHeader(string name, string value);
        void AddPostBuffer(string data);
        string GetRequestString(string url, bool useCache);
        StreamReader GetRequestStream(string url, bool useCache);
    }
}

namespace Minerex.West.Welvolia.Communication
{
    [WWSIService("WestHttpWebRequest")]
    public class WestHttpWebRequest : IWelvoliaRequest
    {
        public enum WebRequestMethod { Get, Post, Put, Delete, GET = Get, POST = Post, PUT = Put, DELETE = Delete }

        private readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();
        private readonly StringBuilder _postBuffer = new StringBuilder();

        public int Timeout { get; set; } = 120;
        public int RequestMethod { get; set; }
        public Version HttpProtocolVersion { get; set; } = HttpVersion.Version11;
        public string Username { get; set; }
        public string Password { get; set; }
        public string Domain { get; set; }
        public bool KeepAlive { get; set; }
        public string ContentType { get; set; }

        public void ClearHeaders() { _headers.Clear(); }
        public void AddHeader(string name, string value) { _headers.Add(new KeyValuePair<string, string>(name, value)); }
        public void AddPostBuffer(string data) { _postBuffer.Append(data); }

        public string GetRequestString(string url, bool useCache)
        {
            using (StreamReader reader = GetRequestStream(url, useCache)) return reader.ReadToEnd();
        }

        // Non-2xx answers throw WebException (HttpWebRequest's own behaviour). The post buffer is used once.
        public StreamReader GetRequestStream(string url, bool useCache)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = ((WebRequestMethod)RequestMethod).ToString().ToUpperInvariant();
            request.Timeout = Timeout * 1000;
            request.ProtocolVersion = HttpProtocolVersion;
            request.KeepAlive = KeepAlive;
            if (!useCache) request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
            if (Username == "AUTOLOGIN") request.UseDefaultCredentials = true;
            else if (!string.IsNullOrEmpty(Username)) request.Credentials = new NetworkCredential(Username, Password, Domain);
            foreach (var header in _headers) request.Headers.Add(header.Key, header.Value);
            if (_postBuffer.Length > 0 || request.Method == "POST" || request.Method == "PUT")
            {
                byte[] body = Encoding.UTF8.GetBytes(_postBuffer.ToString());
                _postBuffer.Clear();
                request.ContentType = ContentType;
                request.ContentLength = body.Length;
                using (Stream s = request.GetRequestStream()) s.Write(body, 0, body.Length);
            }
            return new StreamReader(request.GetResponse().GetResponseStream(), Encoding.UTF8);
        }
    }
}
