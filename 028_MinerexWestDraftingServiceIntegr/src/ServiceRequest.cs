/*
 * Base class for service calls made through an IWelvoliaRequest, which is resolved from
 * ServiceLocator under the name "WestHttpWebRequest". The Delete, Get, Post and Put helpers all
 * route into MakeRequestStringCall or MakeRequestStreamCall. Those methods set the method, the
 * subclass's protocol version, a fixed username, the session headers and an optional body, then
 * return the response as a string or a StreamReader. The instance helpers share one lazily created
 * request object in _webRequest, so each call on the same instance reconfigures that object in
 * turn. The static MakeRequestStreamCall instead builds a fresh request per call from raw token
 * strings.
 */
using System;
using Minerex.West.Welvolia;
using Minerex.West.Welvolia.Communication;
using Minerex.West.Welvolia.Configuration;
using System.IO;

namespace Minerex.West.Drafting.ServiceIntegration
{
    public abstract class ServiceRequest
    {
        /// <summary>
        /// Created on first use by either private Make...Call method and reused afterwards. Being
        /// protected, subclasses can also set or replace it.
        /// </summary>
        protected IWelvoliaRequest _webRequest = null;
        protected string JSON_CONTENT_TYPE = "application/json";
        /// <summary>
        /// Each subclass picks the HTTP version applied to every instance call. The static method
        /// always uses 1.1 instead.
        /// </summary>
        protected abstract Version HttpProtocolVersion { get; }


        protected IWelvoliaRequest GetWebRequest()
        {
            ServiceLocator serviceLocator = ServiceLocator.Create();
            // Each call creates a new ServiceLocator and resolves the service by name. The cast
            // throws if the located object does not implement IWelvoliaRequest.
            return (IWelvoliaRequest)serviceLocator.LocateService("WestHttpWebRequest", null);
        }

        protected string DeleteRequestString(string url, Session session)
        {
            
            // DELETE passes no body and no content type, so only the session headers are added.
            return MakeRequestStringCall(url, null, null, WestHttpWebRequest.WebRequestMethod.Delete, session);
        }

        protected string GetRequestString(string url,string contentType, Session session)
        {
            return MakeRequestStringCall(url, null, contentType, WestHttpWebRequest.WebRequestMethod.Get, session);
        }

        protected string PostRequestString(string url, string data,string contentType, Session session)
        {
            return MakeRequestStringCall(url, data, contentType, WestHttpWebRequest.WebRequestMethod.Post, session);
        }

        protected string PutRequestString(string url, string data, string contentType, Session session)
        {
            return MakeRequestStringCall(url, data, contentType, WestHttpWebRequest.WebRequestMethod.Put, session);
        }

        private string MakeRequestStringCall(string url, string data, string contentType, WestHttpWebRequest.WebRequestMethod requestMethod, Session session)
        {
            // The request object is created only once; after that, every call reuses it.
            if(_webRequest==null)
            {
                _webRequest = GetWebRequest();
            }

            // Timeout is set to 120 on every call; its unit is whatever IWelvoliaRequest.Timeout
            // defines, and the same value is used by the stream variants.
            _webRequest.Timeout = 120;
            _webRequest.RequestMethod = (int)requestMethod;
            _webRequest.HttpProtocolVersion = HttpProtocolVersion;
            _webRequest.Username = "AUTOLOGIN";
            // Headers are cleared before the session headers are added, so the headers added here
            // come only from the current session.
            _webRequest.ClearHeaders();

            // With a null session, or an empty token or identity, the request goes out without
            // that header.
            if (session != null && !String.IsNullOrEmpty(session.SamlToken))
            {
                _webRequest.AddHeader("Authorization", session.SamlToken);
            }

            if (session != null && !String.IsNullOrEmpty(session.FedIdentity))
            {
                _webRequest.AddHeader("x-onepass-identifier", session.FedIdentity);
            }

            // Unlike the stream variant, this checks only for null: an empty string still sets a
            // content type and posts an empty buffer. A null or empty contentType falls back to
            // application/json.
            if (data != null)
            {
                if (contentType==null || contentType.Length==0)
                {
                    _webRequest.ContentType = "application/json";
                }
                else
                {
                    _webRequest.ContentType = contentType;
                }
                _webRequest.AddPostBuffer(data);
            }

            string responseBody = _webRequest.GetRequestString(url, false);

            return responseBody;
        }

        protected StreamReader GetRequestStream(string url, string contentType, Session session)
        {
            return MakeRequestStreamCall(url, null, contentType, WestHttpWebRequest.WebRequestMethod.Get, session);
        }

        protected StreamReader PutRequestStream(string url, string data, string contentType, Session session)
        {
            return MakeRequestStreamCall(url, data, contentType, WestHttpWebRequest.WebRequestMethod.Put, session);
        }

        protected StreamReader PostRequestStream(string url, string data, string contentType, Session session)
        {
            return MakeRequestStreamCall(url, data, contentType, WestHttpWebRequest.WebRequestMethod.Post, session);
        }

        private StreamReader MakeRequestStreamCall(string url, string data, string contentType, WestHttpWebRequest.WebRequestMethod requestMethod, Session session)
        {
            if (_webRequest==null)
            {
                _webRequest = GetWebRequest();
            }
            // KeepAlive is set only in the stream paths. The string path leaves whatever value the
            // shared object already holds.
            _webRequest.KeepAlive = true;
            _webRequest.Timeout = 120;
            _webRequest.RequestMethod = (int)requestMethod;
            _webRequest.HttpProtocolVersion = HttpProtocolVersion;
            _webRequest.Username = "AUTOLOGIN";
            _webRequest.ClearHeaders();

            if (session !=null && !String.IsNullOrEmpty(session.SamlToken))
            {
                _webRequest.AddHeader("Authorization", session.SamlToken);
            }

            if (session !=null && !String.IsNullOrEmpty(session.FedIdentity))
            {
                _webRequest.AddHeader("x-onepass-identifier", session.FedIdentity);
            }

            // Here empty data counts the same as null, so neither a content type nor a body is
            // set.
            if (data != null && data.Length>0)
            {
                if (contentType == null || contentType.Length == 0)
                {
                    _webRequest.ContentType = "application/json";
                }
                else
                {
                    _webRequest.ContentType = contentType;
                }
                _webRequest.AddPostBuffer(data);
            }

            // Nothing here disposes the returned reader, so reading and disposing it is left to
            // the caller.
            StreamReader responseBody = _webRequest.GetRequestStream(url, false);

            return responseBody;
        }

        /// <summary>
        /// Static counterpart that needs no subclass or Session: tokens come in as raw strings, a
        /// new request object is located on every call, and HTTP 1.1 is fixed.
        /// </summary>
        public static StreamReader MakeRequestStreamCall(string url, string data, string contentType, int nRequestMethod, string samlToken, string fedIdentity)
        {
            // The int is cast straight to the enum with no range check, so callers must pass a
            // WestHttpWebRequest.WebRequestMethod value, as the instance helpers do when they cast
            // the other way.
            WestHttpWebRequest.WebRequestMethod requestMethod = (WestHttpWebRequest.WebRequestMethod)nRequestMethod;

            ServiceLocator serviceLocator = ServiceLocator.Create();
            IWelvoliaRequest httpRequest = (IWelvoliaRequest)serviceLocator.LocateService("WestHttpWebRequest", null);
            
            httpRequest.KeepAlive = true;
            httpRequest.Timeout = 120;
            httpRequest.RequestMethod = (int)requestMethod;
            httpRequest.HttpProtocolVersion = System.Net.HttpVersion.Version11;
            httpRequest.Username = "AUTOLOGIN";
            httpRequest.ClearHeaders();

            // Same effect as the String.IsNullOrEmpty checks in the instance paths: a null or
            // empty token adds no header.
            if (samlToken != null &&  samlToken != "")
            {
                httpRequest.AddHeader("Authorization", samlToken);
            }

            if (fedIdentity != null && fedIdentity != "")
            {
                httpRequest.AddHeader("x-onepass-identifier", fedIdentity);
            }

            if (data != null && data.Length > 0)
            {
                if (contentType == null || contentType.Length == 0)
                {
                    httpRequest.ContentType = "application/json";
                }
                else
                {
                    httpRequest.ContentType = contentType;
                }
                httpRequest.AddPostBuffer(data);
            }

            StreamReader responseBody = httpRequest.GetRequestStream(url, false);

            return responseBody;
        }
    }
}
