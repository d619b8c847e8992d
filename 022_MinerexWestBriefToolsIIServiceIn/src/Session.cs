using System.Timers;
using Minerex.West.BriefToolsII.ServiceIntegration.BTServiceIOObjects;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using Minerex.West.Welvolia.Configuration;

namespace Minerex.West.BriefToolsII.ServiceIntegration
{
    /// <summary>
    /// This class is the base for the sessions maintained with the servers.
    /// It also contains a static method that helps with the instantiation of sessions.
    /// </summary>
    public abstract class Session
    {
        private static object _lock = new object();
        private static Session _session;
        /// <summary>
        /// Only BTSession does work here; KMSession leaves it empty.
        /// </summary>
        public abstract void StopRefreshing();
        public abstract string AuthenticationToken { get; }

        /// <summary>
        /// This is the function that should be used by clients that need to get at the session object,
        /// such as to get a session token to use as a credential. It makes sure the Session object has been
        /// instantiated, choosing the kind of session from the config, and returns it.
        /// </summary>
        /// <returns></returns>
        public static Session GetSession()
        {
            lock (_lock)
            {
                Config _cfg = new Config();
                // if we don't yet have an instance of the session, create one
                if (_session == null)
                {
                    // check if we are using KMCiteRec
                    _session = _cfg.UsingKMCiteRec ? (Session)KMSession.GetSession() : (Session)BTSession.GetSession();
                }

                // return the session
                return _session;
                
            }
        }
    }
}
