/*
 * Builds a SOAP client for the adapter service from an endpoint, credential settings and proxy
 * settings given by the caller, and passes response status fields on to HandleCodes. The
 * one-argument constructor uses the process's default credentials for both the service and a
 * proxy. The eleven-argument constructor picks default, explicit or no credentials from flag and
 * string inputs, and it logs and rethrows any failure. GetWebRequest runs for every call the base
 * class makes, so its keep-alive setting applies to all operations.
 */
using System;
using System.Text;

using Minerex.West.Welvolia.BriefToolsII.Utilities.Exceptions;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;

namespace Minerex.West.BriefToolsII.ServiceIntegration
{
    public partial class APAdapterServiceWrapper : APAdapterService
    {

        /// <summary>
        /// Uses the current security context's credentials for both the service and the proxy, and
        /// the WebProxy is built with no address.
        /// </summary>
        public APAdapterServiceWrapper(string url)
        {
            Url = url;
            Credentials = System.Net.CredentialCache.DefaultCredentials;
            Proxy = new System.Net.WebProxy();
            Proxy.Credentials = System.Net.CredentialCache.DefaultCredentials;
        }

        /// <summary>
        /// A flag value of 1 selects the default settings, and any other value selects the explicit
        /// values that follow. String arguments are read through Length, so each one must be
        /// non-null whenever its branch reads it.
        /// </summary>
        public APAdapterServiceWrapper(string url, int proxyUseDefault,
            string proxyAddress, string proxyBypass, string proxyUsername,
            string proxyPassword, string proxyDomain, int requestUseDefault,
            string requestUsername, string requestPassword, string requestDomain)
        {
            BriefToolsLog aLog = new BriefToolsLog();
            // The password arguments are not passed to this entry, and the error messages below
            // print asterisks in their place.
            aLog.LogEntry("APAdapterServiceWrapper", url, proxyUseDefault, proxyAddress, proxyBypass, proxyUsername,
                proxyDomain, requestUseDefault, requestUsername, requestDomain);
            Url = url;
            if (requestUseDefault == 1)
            {
                Credentials = System.Net.CredentialCache.DefaultCredentials;
            }
            else
            {
                try
                {
                    // With an empty username no credential is assigned, so Credentials keeps
                    // whatever value it had before this constructor ran. A null username throws
                    // here, and the catch logs it with the masked arguments.
                    if (requestUsername.Length > 0)
                    {
                        if (requestDomain.Length > 0)
                            Credentials = new System.Net.NetworkCredential(requestUsername, requestPassword,
                                requestDomain);
                        else
                            Credentials = new System.Net.NetworkCredential(requestUsername, requestPassword,
                                requestDomain);
                    }
                }
                catch (Exception e)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("{0}, {1}, {2}, {3}", requestUseDefault, requestUsername, "********",
                        requestDomain);
                    aLog.LogError(sb.ToString(), e);
                    throw e;
                }
            }

            if (proxyUseDefault == 1)
            {
                Proxy = new System.Net.WebProxy();
                Proxy.Credentials = System.Net.CredentialCache.DefaultCredentials;
            }
            else
            {
                if (proxyAddress.Length > 0)
                {
                    // The literal DEFAULTPROXY selects a WebProxy with no address. In that branch,
                    // AUTOLOGIN as proxyUsername selects default credentials, any other non-empty
                    // name builds an explicit credential, and an empty name sets none.
                    if (proxyAddress == "DEFAULTPROXY")
                    {
                        try
                        {
                            Proxy = new System.Net.WebProxy();
                            if (proxyUsername.Length > 0)
                            {
                                if (proxyUsername == "AUTOLOGIN")
                                {
                                    Proxy.Credentials = System.Net.CredentialCache.DefaultCredentials;
                                }
                                else
                                {
                                    if (proxyDomain.Length > 0)
                                        Proxy.Credentials =
                                            new System.Net.NetworkCredential(proxyUsername, proxyPassword, proxyDomain);
                                    else
                                        Proxy.Credentials = new System.Net.NetworkCredential(proxyUsername,
                                            proxyPassword);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendFormat("{0}, {1}, {2}, {3}", proxyAddress, proxyUsername, "********",
                                proxyDomain);
                            aLog.LogError(sb.ToString(), e);
                            throw e;
                        }
                    }
                    else
                    {
                        try
                        {
                            // The second argument makes local addresses bypass the proxy. An
                            // address that is not a valid URI throws here and reaches the catch
                            // below.
                            System.Net.WebProxy aProxy = new System.Net.WebProxy(proxyAddress, true);

                            if (proxyBypass.Length > 0)
                            {
                                // For example, hostA;hostB gives a bypass list of two entries.
                                aProxy.BypassList = proxyBypass.Split(new char[] { ';' });
                            }

                            if (proxyUsername.Length > 0)
                            {
                                if (proxyDomain.Length > 0)
                                    aProxy.Credentials = new System.Net.NetworkCredential(proxyUsername, proxyPassword,
                                        proxyDomain);
                                else
                                    aProxy.Credentials = new System.Net.NetworkCredential(proxyUsername, proxyPassword);
                            }

                            // Proxy is replaced only after the new proxy is fully configured, so
                            // an exception above leaves the previous Proxy in place.
                            Proxy = aProxy;
                        }
                        catch (Exception e)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendFormat("{0}, {1}, {2}, {3}, {4}", proxyAddress, proxyBypass, proxyUsername,
                                "********", proxyDomain);
                            aLog.LogError(sb.ToString(), e);
                            throw e;
                        }

                    }

                }
            }
        }

        /// <summary>
        /// Every synchronous and asynchronous call in the base class builds its request here. The
        /// cast requires an HTTP or HTTPS Url and throws InvalidCastException for any other scheme.
        /// </summary>
        protected override System.Net.WebRequest GetWebRequest(Uri uri)
        {
            // Make a reference to the base object
            System.Net.HttpWebRequest objWebReq = (System.Net.HttpWebRequest)base.GetWebRequest(uri);

            // Turn off the keep-alive header
            objWebReq.KeepAlive = false;

            return objWebReq;
        }

        /// <summary>
        /// Both overloads pass the response's statusCode and statusMessage to HandleCodes, so the
        /// two response types share one handling path. A null response throws
        /// NullReferenceException before HandleCodes runs.
        /// </summary>
        public void HandleReturn(IndexResponse ir)
        {
            HandleCodes(ir.statusCode, ir.statusMessage);
        }

        public void HandleReturn(CitatorResponse cr)
        {
            HandleCodes(cr.statusCode, cr.statusMessage);
        }
    }
}
