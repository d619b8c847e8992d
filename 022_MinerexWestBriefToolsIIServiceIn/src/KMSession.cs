using System;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using Minerex.West.Welvolia.Configuration;
using Minerex.West.BriefToolsII.ServiceIntegration.ServiceExceptions;

namespace Minerex.West.BriefToolsII.ServiceIntegration
{
    /// <summary>
    /// Main class for managing KM sessions. 
    /// </summary>
    public class KMSession : Session
    {
        private static object _lock = new object();
        private static KMSession _session;

        private string _authenticationToken;

        /// <summary>
        /// A KM session does not refresh itself.
        /// Its just here so we can overidde the base.
        /// </summary>
        public override void StopRefreshing() { }

        /// <summary>
        /// Returns the current authentication token from the session.
        /// Its here because the base has an abstract property.</summary>
        public override string AuthenticationToken
        {
            get 
            {
                lock (_lock)
                {
                    // Make sure we have a session object with the latest token.
                    GetSession();
                    return _authenticationToken;
                }
            }
        }

        /// <summary>
        /// Returns the KMSession. Accesses the relevant caches and instantiates the session object if its the
        /// first time its been accessed.
        /// </summary>
        /// <returns></returns>
        internal static KMSession GetSession()
        {
            lock (_lock)
            {
                Config config = new Config();

                string newtoken = "";

                // See if the token has been passed in command line for testing purposes.
                if (!String.IsNullOrEmpty(ServiceHelper.SessionToken))
                {
                    newtoken = ServiceHelper.SessionToken;
                }
                // Get Token from Global Cache.
                else
                {
                    newtoken = (string)((DataCache)(ServiceLocator.Create().LocateService("GlobalCache", null))).Get("welvolia_da_sessionToken");
                }
                
                //if we don't yet have a session
                if (_session == null)
                {
                    if (String.IsNullOrEmpty(newtoken))
                    {            
                        throw new AuthenticationException();
                    }
                    // create a new session and give it the token
                    _session = new KMSession();
                    _session._authenticationToken = newtoken;
                }
                //if we already have a session, check if we need to put in a new token.
                else if (newtoken != _session._authenticationToken)
                {
                    _session._authenticationToken = newtoken;
                }
                return _session;
            }
        }

    }
}
