/*
 * Builds the endpoint URLs for a drafting service and a OnePass service from configuration, and
 * wraps the inherited ServiceRequest helpers (PostRequestString, GetRequestString,
 * PutRequestString, DeleteRequestString, PostRequestStream, GetRequestStream) to call them. The
 * "Direct" members append fixed paths to DirectBaseAddress and send no Session. The other members
 * derive from BaseAddress or OnePassAddress and mostly pass the caller's Session. Each
 * stream-returning method copies the whole response into a MemoryStream through GetMemoryStream
 * and closes the reader in a finally block, so the caller gets an in-memory stream positioned at
 * 0. Several string methods treat a WebException that carries a response by returning that
 * response body as the result.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Minerex.West.DraftingAssistant.Utilities;
using Minerex.West.DraftingAssistant.Utilities.Interfaces;
using Minerex.West.Welvolia.Configuration;

namespace Minerex.West.Drafting.ServiceIntegration
{
    public class DraftingServiceRequest : ServiceRequest
    {
        const string LIST_DELIM = "|";

        /// <summary>
        /// Source of both drafting base URLs; address properties read it on every access instead of
        /// caching the value.
        /// </summary>
        private readonly IConfig _config;
        /// <summary>
        /// Source of OnePassURL, which is the root for every OnePass* address and for
        /// TransferTokenAddress.
        /// </summary>
        private readonly IWsfConfig _wsfConfig;

        /// <summary>
        /// Uses the concrete Config and WsfConfig; the two-argument overload lets callers supply
        /// other IConfig and IWsfConfig implementations.
        /// </summary>
        public DraftingServiceRequest()
            : this(new Config(), new WsfConfig())
        {
        }

        /// <summary>
        /// Neither argument is checked for null. A null config fails right away when
        /// OverrideServicesEnv is read, while a null wsfConfig only fails once a OnePass address is
        /// built.
        /// </summary>
        public DraftingServiceRequest(IConfig config, IWsfConfig wsfConfig)
        {
            _config = config;
            _wsfConfig = wsfConfig;
            var env = _config.OverrideServicesEnv;
        }

        /// <summary>
        /// Root for every *Direct address. Each suffix starts with "/", so the configured value
        /// should have no trailing slash: a base of "B" gives "B/synchronize/v1/topics", while "B/"
        /// would give "B//synchronize/v1/topics".
        /// </summary>
        public string DirectBaseAddress
        {
            get { return _config.OverrideDraftingDirectServicesUrl; }
        }



        public string LicenseAddressDirect
        {
            get { return DirectBaseAddress + "/validatelicensekey/v2/activation/product"; }
        }

        public string RegistrationAddressDirect
        {
           get { return DirectBaseAddress + "/validatelicensekey/v1/activation/onepass"; }
        }
        public string ValidationAddressDirect
        {
            get { return DirectBaseAddress + "/validatelicensekey/v2/validation"; }
        }

        /// <summary>
        /// GetJurisdictionsDirect appends the escaped username and password to this address as two
        /// further path segments.
        /// </summary>
        public string JursidictionsAddressDirect
        {
            get { return DirectBaseAddress + "/dasubscriptioninfo/v1/permissions"; }
        }

        

        public string UpdatesAddressDirect
        {
            get { return DirectBaseAddress + "/synchronize/v1/jurisdictionupdate"; }
        }

        public string UpdatePackageAddressDirect
        {
            get { return DirectBaseAddress + "/synchronize/v1/updatepackage"; }
        }

        public string TopicsRetrievalAddressDirect
        {
            get { return DirectBaseAddress + "/synchronize/v1/topics"; }
        }

        public string MetadataRetrievalAddressDirect
        {
            get { return DirectBaseAddress + "/synchronize/v1/documents/metadata"; }
        }

        public string DocumentRetrievalAddressDirect
        {
            get { return DirectBaseAddress + "/synchronize/v1/documents"; }
        }


        /// <summary>
        /// LicenseAddress and ValidationAddress expect this value to contain
        /// "/draftingservices/v1", which they replace. The other drafting addresses simply append
        /// to it.
        /// </summary>
        public string BaseAddress
        {
            get { return _config.DraftingServicesUrl; }
        }

        public string LicenseAddress
        {
            get
            {
                // The replace swaps the service segment in place, so "B/draftingservices/v1"
                // becomes "B/validatelicensekey/v2/activation/product". If the segment is absent,
                // the base comes back unchanged and the license post goes to the plain drafting
                // root.
                return this.BaseAddress.Replace("/draftingservices/v1", "/validatelicensekey/v2/activation/product");
            }
        }

        public string RegistrationAddress
        {
            // Unlike the license and validation addresses, registration stays under the drafting
            // path and is reached by a PUT in GetRegistration.
            get { return this.BaseAddress + "/registration"; }
        }
        public string ValidationAddress
        {
            get
            {
                // Same in-place swap as LicenseAddress: "B/draftingservices/v1" becomes
                // "B/validatelicensekey/v2/validation".
                return this.BaseAddress.Replace("/draftingservices/v1", "/validatelicensekey/v2/validation");
            }
        }


        public string OnePassAddress
        {
            get { return _wsfConfig.OnePassURL; }
        }

        public string OnePassDeleteSamlAddress
        {
            // DeleteOnePassSamlToken adds the "?an=" query with the session's token to this
            // address.
            get { return OnePassAddress + "/onepass/v2/saml"; }
        }

        public string OnePassTokenAddress
        {
            // Shared by CreateOnePassToken (POST) and UpdateOnePassSamlToken (PUT); the HTTP verb
            // tells the two operations apart.
            get { return OnePassAddress + "/onepass/v2/authenticate/onepass"; }
        }

        public string OnePassProductsAddress
        {
            get { return OnePassAddress + "/onepass/v2/products"; }
        }

        public string OnePassProfileAddress
        {
            // This address already carries a query string, so any further parameter would have to
            // be joined with "&" rather than "?".
            get { return OnePassAddress + "/onepass/v2/profile/authenticated?product=ONE"; }
        }

        public string OnePassProductsFromProfileAddress
        {
            // GetOnePassProductsFromProfile appends the identifier as the last path segment.
            get { return OnePassAddress + "/onepass/v2/products/identifier"; }
        }

        public string SamlTokenAddress
        {
            // One address serves create (POST), update (PUT) and delete (DELETE) of the
            // drafting-service SAML token.
            get { return this.BaseAddress + "/saml"; }
        }

        public string TransferTokenAddress
        {
            // Removes every "/v1" from the OnePass base before appending. A base of "B/v1" gives
            // "B/onepass/v2/authenticate/onepass", which is the same path as OnePassTokenAddress
            // for the base "B".
            get { return OnePassAddress.Replace("/v1", "") + "/onepass/v2/authenticate/onepass"; }
        }

        public string JurisdictionsAddress
        {
            get { return this.BaseAddress + "/jurisdictions"; }
        }

        public string UpdatesAddress
        {
            get { return this.BaseAddress + "/jurisdictionupdate"; }
        }

        public string UpdatePackageAddress
        {
            get { return this.BaseAddress + "/updatepackage"; }
        }

        public string MetadataRetrievalAddress
        {
            get { return BaseAddress + "/documents/metadata"; }
        }

        public string DocumentRetrievalAddress
        {
            get { return BaseAddress + "/documents"; }
        }

        public string TopicsRetrievalAddress
        {
            get { return BaseAddress + "/topics"; }
        }

        /// <summary>
        /// Supplies HTTP 1.1 through the base class's HttpProtocolVersion hook.
        /// </summary>
        protected override Version HttpProtocolVersion
        {
            get { return HttpVersion.Version11; }
        }

        /// <summary>
        /// Reads one byte at a time until the reader raises EndOfStreamException, so no stream
        /// length is needed; this suits network response streams that cannot report one. An empty
        /// stream yields an empty array. Disposing the BinaryReader also closes the passed stream.
        /// </summary>
        private byte[] GetByteArray(System.IO.Stream stream)
        {
            var byteList = new List<byte>();
            try
            {
                using (System.IO.BinaryReader reader = new System.IO.BinaryReader(stream))
                {
                    // The loop has no exit condition. It ends only when ReadByte throws at end of
                    // stream, which the catch below absorbs so that the bytes gathered so far are
                    // returned.
                    while (true)
                        byteList.Add(reader.ReadByte());
                }
            }
            catch (System.IO.EndOfStreamException)
            {
            }
            return byteList.ToArray();
        }

        /// <summary>
        /// Detaches the response from the network: the full body is buffered, so the returned
        /// stream stays readable after the caller closes the HTTP reader.
        /// </summary>
        private System.IO.Stream GetMemoryStream(System.IO.Stream stream)
        {
            var newStream = new System.IO.MemoryStream(GetByteArray(stream));
            // The position is set explicitly so that consumers begin reading at the first buffered
            // byte.
            newStream.Position = 0;

            return newStream;
        }

        public string GetLicenseDirect(string license)
        {
            // Posts the license JSON without a session. Failures propagate unlogged, unlike
            // GetLicense.
            return this.PostRequestString(this.LicenseAddressDirect, license, this.JSON_CONTENT_TYPE, null);
        }

         public string GetRegisrationDirect(string data)
        {
            return this.PostRequestString(this.RegistrationAddressDirect, data, this.JSON_CONTENT_TYPE, null);
        }

        public string GetValidationDirect(string data)
        {
            return this.PostRequestString(this.ValidationAddressDirect, data, this.JSON_CONTENT_TYPE, null);
        }

        /// <summary>
        /// Both credentials are percent-escaped and sent as path segments of a GET; for example, "a
        /// b" becomes "a%20b". A null value is treated as empty, so two nulls produce
        /// ".../permissions//".
        /// </summary>
        public string GetJurisdictionsDirect(string prismUsername,string prismPassword)
        {
            var jsonContentType = this.JSON_CONTENT_TYPE;
            var url = string.Format("{0}/{1}/{2}",
                                  this.JursidictionsAddressDirect,
                                  Uri.EscapeDataString(prismUsername ?? string.Empty),
                                  Uri.EscapeDataString(prismPassword ?? string.Empty));
            return this.GetRequestString(url, jsonContentType, null);
        }

      
        public string GetUpdatesDirect(string data)
        {
            return this.PostRequestString(this.UpdatesAddressDirect, data, this.JSON_CONTENT_TYPE, null);
        }

        /// <summary>
        /// The POST is issued before the try block, so a failed request propagates with nothing to
        /// close. Once a reader exists, the finally block closes it whether or not the copy
        /// succeeds, and any copy error is rethrown unchanged.
        /// </summary>
        public System.IO.Stream GetPackageDirect(string data)
        {
            var streamReader = this.PostRequestStream(this.UpdatePackageAddressDirect, data, this.JSON_CONTENT_TYPE, null);

            System.IO.Stream newStream = null; 
            try
            {
                newStream = this.GetMemoryStream(streamReader.BaseStream);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                streamReader.Close();
            }
            return newStream;
        }

        /// <summary>
        /// A GET with no body to the metadata address; the result is buffered and the reader is
        /// closed in the same way as in GetPackageDirect.
        /// </summary>
        public System.IO.Stream GetAllMetadataDirect()
        {
            var streamReader = this.GetRequestStream(this.MetadataRetrievalAddressDirect, this.JSON_CONTENT_TYPE, null);

            System.IO.Stream newStream = null;
            try
            {
                newStream = this.GetMemoryStream(streamReader.BaseStream);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                streamReader.Close();
            }
            return newStream;
        }

        /// <summary>
        /// POSTs the body to the same metadata address that GetAllMetadataDirect reads with a GET.
        /// </summary>
        public System.IO.Stream GetJurisdictionalMetadataDirect(string data)
        {
            var streamReader = this.PostRequestStream(this.MetadataRetrievalAddressDirect, data, this.JSON_CONTENT_TYPE, null);

            System.IO.Stream newStream = null;
            try
            {
                newStream = this.GetMemoryStream(streamReader.BaseStream);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                streamReader.Close();
            }
            return newStream;
        }

        /// <summary>
        /// docGuid is joined into the path without escaping, so it must already be a valid path
        /// segment.
        /// </summary>
        public System.IO.Stream GetDocumentDirect(string docGuid)
        {
            string url = this.DocumentRetrievalAddressDirect + "/" + docGuid;
            var streamReader = this.GetRequestStream(url, this.JSON_CONTENT_TYPE, null);
            System.IO.Stream newStream = null;
            try
            {
                newStream = this.GetMemoryStream(streamReader.BaseStream);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                streamReader.Close();
            }
            return newStream;
        }

        public System.IO.Stream GetDocumentsDirect(string data)
        {
            var streamReader = this.PostRequestStream(this.DocumentRetrievalAddressDirect, data, this.JSON_CONTENT_TYPE, null);
            System.IO.Stream newStream = null;
            try
            {
                newStream = this.GetMemoryStream(streamReader.BaseStream);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                streamReader.Close();
            }
            return newStream;
        }

        /// <summary>
        /// The request sits inside the try block here, so a failure of the request itself is logged
        /// and rethrown. streamReader may still be null when finally runs, which is why it is
        /// checked there.
        /// </summary>
        public System.IO.Stream GetTopicsDirect(string data, Session session)
        {
            System.IO.StreamReader streamReader = null;
            System.IO.Stream newStream = null;

            try
            {
                streamReader = this.PostRequestStream(this.TopicsRetrievalAddressDirect, data, this.JSON_CONTENT_TYPE, session);
                newStream = this.GetMemoryStream(streamReader.BaseStream);
            }
            catch (Exception ex)
            {
                DraftingLog.Instance.LogError("Error getting transactional topics", ex);
                throw ex;
            }
            finally
            {
                if (streamReader != null)
                {
                    streamReader.Close();
                }
            }
            return newStream;
        }

        /// <summary>
        /// Unlike the other Direct stream methods, this one logs failures and returns null instead
        /// of throwing, so callers must check the result for null.
        /// </summary>
        public System.IO.Stream GetTopicMetadataDirect(string data, Session session)
        {
            System.IO.StreamReader streamReader = null;
            System.IO.Stream newStream = null;

            try
            {
                streamReader = this.PostRequestStream(this.MetadataRetrievalAddressDirect, data, this.JSON_CONTENT_TYPE, session);
                newStream = this.GetMemoryStream(streamReader.BaseStream);
            }
            catch (Exception ex)
            {
                var guids = string.Empty;
                // Logs only the part of the body from the first "documents" onward. For example,
                // {"j":"X","documents":["g1"]} logs documents":["g1"]}. If the word is absent, an
                // empty string is logged.
                if (data.Contains("documents"))
                {
                    guids = data.Substring(data.IndexOf("documents"));
                }
                DraftingLog.Instance.LogError("Error getting metadata for data: " + guids, ex);
            }
            finally
            {
                if (streamReader != null)
                {
                    streamReader.Close();
                }
            }
            return newStream;
        }


        /// <summary>
        /// Uses the address derived by replacing the service segment of BaseAddress. Any failure is
        /// logged and then rethrown.
        /// </summary>
        public string GetLicense(string license)
        {
            try
            {
                return this.PostRequestString(this.LicenseAddress, license, this.JSON_CONTENT_TYPE, null);
            }
            catch(Exception ex)
            {
                DraftingLog.Instance.LogError("Error getting license", ex);
                throw ex;
            } 

        }

        /// <summary>
        /// When the server answers with an error status, the WebException's response body is
        /// returned as if it were a normal result, and this path is not logged. If there is no
        /// response to read, such as a null Response, the inner catch rethrows the original
        /// WebException.
        /// </summary>
        public string GetValidation(string data)
        {
            try
            {
                return this.PostRequestString(this.ValidationAddress, data, this.JSON_CONTENT_TYPE, null);
            }
            catch (WebException wex)
            {
                try
                {
                    var responseStream = new System.IO.StreamReader(wex.Response.GetResponseStream());
                    var response = responseStream.ReadToEnd();
                    responseStream.Close();

                    return response;
                }
                catch (Exception)
                {
                    throw wex;
                }
            }
            catch (Exception ex)
            {
                DraftingLog.Instance.LogError("Error getting validation", ex);
                throw ex;
            }

        }

        /// <summary>
        /// Sends the registration with a PUT to BaseAddress + "/registration". An error body from a
        /// WebException is returned in the same way as in GetValidation.
        /// </summary>
        public string GetRegistration(string data)
        {
            try
            {
                return this.PutRequestString(this.RegistrationAddress, data, this.JSON_CONTENT_TYPE, null);
            }
            catch (WebException wex)
            {
                try
                {
                    var responseStream = new System.IO.StreamReader(wex.Response.GetResponseStream());
                    var response = responseStream.ReadToEnd();
                    responseStream.Close();

                    return response;
                }
                catch (Exception)
                {
                    throw wex;
                }
            }
            catch (Exception ex)
            {
                DraftingLog.Instance.LogError("Error getting validation", ex);
                throw ex;
            }

        }

        /// <summary>
        /// POSTs to the OnePass token address without a session. Error bodies from a WebException
        /// are returned as the result; other failures are logged and rethrown.
        /// </summary>
        public string CreateOnePassToken(string data)
        {
            try
            {
               return this.PostRequestString(this.OnePassTokenAddress, data, this.JSON_CONTENT_TYPE, null);
            }
            catch (WebException wex)
            {
                try
                {
                    var responseStream = new System.IO.StreamReader(wex.Response.GetResponseStream());
                    var response = responseStream.ReadToEnd();
                    responseStream.Close();

                    return response;
                }
                catch (Exception)
                {
                    throw wex;
                }
            }
            catch (Exception ex)
            {
                DraftingLog.Instance.LogError("Error getting transfer token", ex);
                throw ex;
            }
        }

        /// <summary>
        /// PUTs an empty body to the same token address that CreateOnePassToken POSTs to. The
        /// identity comes only from the session.
        /// </summary>
        public string UpdateOnePassSamlToken(Session session)
        {
            try
            {
                return this.PutRequestString(this.OnePassTokenAddress, "", this.JSON_CONTENT_TYPE, session);
            }
            catch (WebException wex)
            {
                try
                {
                    var responseStream = new System.IO.StreamReader(wex.Response.GetResponseStream());
                    var response = responseStream.ReadToEnd();
                    responseStream.Close();

                    return response;
                }
                catch (Exception)
                {
                    throw wex;
                }
            }
            catch (Exception ex)
            {
                DraftingLog.Instance.LogError("Error updating token", ex);
                throw ex;
            }
        }

        /// <summary>
        /// The session's SamlToken is appended unescaped as the "an" query value, and session must
        /// be non-null before any request is made. Failures are not logged here.
        /// </summary>
        public string DeleteOnePassSamlToken(Session session)
        {
            try
            {
                return this.DeleteRequestString(this.OnePassDeleteSamlAddress + "?an=" + session.SamlToken, session);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A GET authenticated by the session; failures are logged and rethrown.
        /// </summary>
        public string GetOnePassProducts(Session session)
        {
            try
            {
                return this.GetRequestString(this.OnePassProductsAddress, this.JSON_CONTENT_TYPE, session);
            }
            catch (Exception ex)
            {
                DraftingLog.Instance.LogError("Error getting products", ex);
                throw ex;
            }
        }

        public string GetOnePassProfile(Session session)
        {
            try
            {
                return this.GetRequestString(this.OnePassProfileAddress, this.JSON_CONTENT_TYPE, session);
            }
            catch (Exception ex)
            {
                DraftingLog.Instance.LogError("Error getting profile", ex);
                throw ex;
            }
        }
        /// <summary>
        /// identifier is joined into the path without escaping.
        /// </summary>
        public string GetOnePassProductsFromProfile(Session session, string identifier)
        {
            try
            {
                return this.GetRequestString(this.OnePassProductsFromProfileAddress + "/" + identifier, this.JSON_CONTENT_TYPE, session);
            }
            catch (Exception ex)
            {
                DraftingLog.Instance.LogError("Error getting profile products", ex);
                throw ex;
            }
        }



        /// <summary>
        /// Unlike CreateOnePassToken, a WebException here is logged and rethrown instead of having
        /// its response body returned.
        /// </summary>
        public string GetTransferToken(string data)
        {
            try
            {
                return this.PostRequestString(this.TransferTokenAddress, data, this.JSON_CONTENT_TYPE, null);
            }
            catch (Exception ex)
            {
                DraftingLog.Instance.LogError("Error getting transfer token", ex);
                throw ex;
            }
        }
        /// <summary>
        /// Creates the drafting-service SAML token with a POST and no session. A WebException that
        /// carries a response yields that body as the result.
        /// </summary>
        public string CreateSamlToken(string data)
        {
            try
            {
                return this.PostRequestString(this.SamlTokenAddress, data, this.JSON_CONTENT_TYPE, null);
            }
            catch (WebException wex)
            {
                try
                {
                    var responseStream = new System.IO.StreamReader(wex.Response.GetResponseStream());
                    var response = responseStream.ReadToEnd();
                    responseStream.Close();

                    return response;
                }
                catch (Exception)
                {
                    throw wex;
                }
            }
            catch (Exception ex)
            {
                DraftingLog.Instance.LogError("Error creating token", ex);
                throw ex;
            }
        }

        /// <summary>
        /// PUTs an empty body, so the session alone identifies the token to refresh. There is no
        /// error-body recovery: every failure is logged and rethrown.
        /// </summary>
        public string UpdateSamlToken(Session session)
        {
            try
            {
                return this.PutRequestString(this.SamlTokenAddress, "", this.JSON_CONTENT_TYPE, session);
            }
            catch(Exception ex)
            {
                DraftingLog.Instance.LogError("Error updating token", ex);
                throw ex;
            }
        }

        /// <summary>
        /// No token is placed in the URL, unlike DeleteOnePassSamlToken; the request relies
        /// entirely on the session.
        /// </summary>
        public string DeleteSamlToken(Session session)
        {
            try
            {
                return this.DeleteRequestString(this.SamlTokenAddress, session);
            }
            catch(Exception ex)
            {
                DraftingLog.Instance.LogError("Error deleting token", ex);
                throw ex;
            }
        }

        public string GetJurisdictions(Session session)
        {
            try
            {
                return this.GetRequestString(this.JurisdictionsAddress, this.JSON_CONTENT_TYPE, session);
            }
            catch (Exception ex)
            {
                DraftingLog.Instance.LogError("Error getting jurisdictions", ex);
                throw ex;
            }
        }

        /// <summary>
        /// POSTs the caller's body with the session; failures are logged and rethrown.
        /// </summary>
        public string GetUpdates(string data, Session session)
        {
            try
            {
                return this.PostRequestString(this.UpdatesAddress, data, this.JSON_CONTENT_TYPE, session);
            }
            catch (Exception ex)
            {
                DraftingLog.Instance.LogError("Error getting updates", ex);
                throw ex;
            }
        }

        /// <summary>
        /// As in GetPackageDirect, the POST happens before the try block, so a request failure is
        /// neither logged nor caught here. Only copy errors are logged before being rethrown.
        /// </summary>
        public System.IO.Stream GetPackage(string data,Session session)
        {
            var streamReader = this.PostRequestStream(this.UpdatePackageAddress, data, this.JSON_CONTENT_TYPE, session);

            System.IO.Stream newStream = null;
            try
            {
                newStream = this.GetMemoryStream(streamReader.BaseStream);
            }
            catch (Exception ex)
            {
                DraftingLog.Instance.LogError("Error getting package", ex);
                throw ex;
            }
            finally
            {
                if (streamReader != null)
                {
                    streamReader.Close();
                }
            }
            return newStream;
        }

        /// <summary>
        /// Returns null on any failure, since errors are logged and swallowed. It also returns null
        /// when GetRequestStream yields no reader; that early return still runs the finally block,
        /// which has nothing to close.
        /// </summary>
        public System.IO.Stream GetAllMetadata(Session session)
        {
            System.IO.StreamReader streamReader = null;
            System.IO.Stream newStream = null;

            try
            {
                streamReader = this.GetRequestStream(this.MetadataRetrievalAddress, this.JSON_CONTENT_TYPE, session);
                if (streamReader == null)
                {
                    return newStream;
                }
                newStream = this.GetMemoryStream(streamReader.BaseStream);
            }
            catch (Exception ex)
            {
                DraftingLog.Instance.LogError("Error getting metadata", ex);
            }
            finally
            {
                if (streamReader != null)
                {
                    streamReader.Close();
                }
            }
            return newStream;
        }

        /// <summary>
        /// Sends the same request as GetTopicMetadata, to the same address with the same body and
        /// session, and handles errors the same way: they are logged and the method returns null.
        /// </summary>
        public System.IO.Stream GetJurisdictionalMetadata(string data, Session session)
        {
            System.IO.StreamReader streamReader = null;
            System.IO.Stream newStream = null;

            try
            {
                streamReader = this.PostRequestStream(this.MetadataRetrievalAddress, data, this.JSON_CONTENT_TYPE, session);
                newStream = this.GetMemoryStream(streamReader.BaseStream);
            }
            catch (Exception ex)
            {
                var guids = string.Empty;
                if (data.Contains("documents"))
                {
                    guids = data.Substring(data.IndexOf("documents"));
                }
                DraftingLog.Instance.LogError("Error getting metadata for data: " + guids, ex);
            }
            finally
            {
                if (streamReader != null)
                {
                    streamReader.Close();
                }
            }
            return newStream;
        }

        /// <summary>
        /// docGuid is appended unescaped. Failures from either the request or the copy are logged
        /// and rethrown, and the reader is closed if one was obtained.
        /// </summary>
        public System.IO.Stream GetDocument(string docGuid, Session session)
        {
            string url = this.DocumentRetrievalAddress + "/" + docGuid;
            System.IO.StreamReader streamReader = null;
            System.IO.Stream newStream = null;

            try
            {
                streamReader = this.GetRequestStream(url, this.JSON_CONTENT_TYPE, session);
                newStream = this.GetMemoryStream(streamReader.BaseStream);
            }
            catch (Exception ex)
            {
                DraftingLog.Instance.LogError("Error getting document", ex);
                throw ex;
            }
            finally
            {
                if (streamReader != null)
                {
                    streamReader.Close();
                }
            }
            return newStream;
        }

        /// <summary>
        /// POSTs the body to the documents address. The result is buffered in memory, and errors
        /// are logged and rethrown.
        /// </summary>
        public System.IO.Stream GetDocuments(string data, Session session)
        {
            System.IO.StreamReader streamReader = null;
            System.IO.Stream newStream = null;

            try
            {
                streamReader = this.PostRequestStream(this.DocumentRetrievalAddress, data, this.JSON_CONTENT_TYPE, session);
                newStream = this.GetMemoryStream(streamReader.BaseStream);
            }
            catch (Exception ex)
            {
                DraftingLog.Instance.LogError("Error getting documents", ex);
                throw ex;
            }
            finally
            {
                if (streamReader != null)
                {
                    streamReader.Close();
                }
            }
            return newStream;
        }

        /// <summary>
        /// Session-based counterpart of GetTopicsDirect, with the same logging and rethrow on
        /// failure.
        /// </summary>
        public System.IO.Stream GetTopics(string data, Session session)
        {
            System.IO.StreamReader streamReader = null;
            System.IO.Stream newStream = null;

            try
            {
                streamReader = this.PostRequestStream(this.TopicsRetrievalAddress, data, this.JSON_CONTENT_TYPE, session);
                newStream = this.GetMemoryStream(streamReader.BaseStream);
            }
            catch (Exception ex)
            {
                DraftingLog.Instance.LogError("Error getting transactional topics", ex);
                throw ex;
            }
            finally
            {
                if (streamReader != null)
                {
                    streamReader.Close();
                }
            }
            return newStream;
        }

        /// <summary>
        /// Logs only the body text from "documents" onward and returns null on failure, so callers
        /// must handle a null stream.
        /// </summary>
        public System.IO.Stream GetTopicMetadata(string data, Session session)
        {
            System.IO.StreamReader streamReader = null;
            System.IO.Stream newStream = null;

            try
            {
                streamReader = this.PostRequestStream(this.MetadataRetrievalAddress, data, this.JSON_CONTENT_TYPE, session);
                newStream = this.GetMemoryStream(streamReader.BaseStream);
            }
            catch (Exception ex)
            {
                var guids = string.Empty;
                if (data.Contains("documents"))
                {
                    guids = data.Substring(data.IndexOf("documents"));
                }
                DraftingLog.Instance.LogError("Error getting metadata for data: " + guids, ex);
            }
            finally
            {
                if (streamReader != null)
                {
                    streamReader.Close();
                }
            }
            return newStream;
        }

    }
}
