using System;
using System.Timers;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using Minerex.West.BriefToolsII.ServiceIntegration.BTServiceIOObjects;
using Minerex.West.Welvolia.Configuration;
using Minerex.West.BriefToolsII.ServiceIntegration.ServiceExceptions;

namespace Minerex.West.BriefToolsII.ServiceIntegration
{
    /// <summary>
    /// Main class for managing Westlaw sessions. 
    /// </summary>
    public class BTSession : Session
    {
        private const int REFRESH_INTERVAL = 300000; // 5 minutes
        private static object _lock = new object();
        private static BTSession _session;

        private Timer _timer;
        private string _authenticationToken;

        #region CONSTRUCTORS

        /// <summary>
        /// This is the constructor for a Westlaw Session. The constructor is private because we use a static method
        /// to instantiate sessions, to cleanly separate instantiation from use.
        /// </summary>
        private BTSession()
        {
        }

        #endregion
        
        /// <summary>
        /// BT Session has this caching mechanism where a timer periodically refreshes the session 
        /// token in order to maintain a Westlaw signon.
        /// This gets the current token out of the object, and has nothing to do with the caching.
        /// </summary>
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
        /// This method starts the timer that refreshes the session every fixed interval in order to keep it alive.
        /// The timer is created the first time it is needed.
        /// This method is private for encapsulation.
        /// </summary>
        private void KeepSessionAlive()
        {
            lock (_lock)
            {

                if (_timer == null)
                {
                    _timer = new Timer();
                    _timer.Interval = REFRESH_INTERVAL;
                    _timer.Elapsed += new ElapsedEventHandler(RefreshSession);

                }
                _timer.Start();
            }
        }


        /// <summary>
        /// This is the actual refresher method that the timer calls. The request object is used to make the actual call
        /// and encapsulate all the details of networking, while the response is returned in a BTServiceResponseBase object
        /// to determine whether the response was successful. If the request fails, this method kills its timer.
        /// This method is private for encapsulation.
        /// 
        /// Constrain passed in objects to base, so they are as generic as possible.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void RefreshSession(object sender, EventArgs args)
        {
            lock (_lock)
            {
                BTServiceResponseBase resp = null;
                try
                {
                    resp = new BTServiceResponseBase(new BTServiceRequest().GetSessionStatus(this));
                }
                catch (Exception ex)
                {
                    BriefToolsLog _btLog = new BriefToolsLog();
                    _btLog.LogError(ex);
                    KillTimer();
                }
                finally
                {
                    if (resp != null && resp.ServiceStatus.StatusCode != 0)
                    {
                        KillTimer();
                    }                    
                }
            }
        }

        /// <summary>
        /// This method tells the session to stop refreshing its session itself, so that DoneOK can put in an fullkeycite signon instead.
        /// </summary>
        public override void StopRefreshing()
        {
            lock (_lock)
            {
                KillTimer();                
            }
        }

        /// <summary>
        /// This method kills a timer.
        /// </summary>
        private void KillTimer()
        {
            lock (_lock)
            {
                if (_timer != null)
                {
                    _timer.Stop();
                    _timer = null;
                }
            }
        }


        /// <summary>
        /// Returns the session. Accesses the relevant caches and instantiates the session object if its the
        /// first time its been accessed.
        /// </summary>
        /// <returns></returns>
        internal static BTSession GetSession()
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
                    _session = new BTSession();
                    _session._authenticationToken = newtoken;
                    //Now keep refreshing the token
                    _session.KeepSessionAlive();
                }
                //if we already have a session, check if we need to put in a new token.
                else if (newtoken != _session._authenticationToken)
                {
                    _session._authenticationToken = newtoken;
                    //Now keep refreshing the token
                    _session.KeepSessionAlive();
                }
                return _session;
            }
        }

    }
}
