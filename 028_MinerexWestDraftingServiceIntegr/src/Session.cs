/*
 * Holds one user's SAML token and federated identity behind a lock, and tracks activity so callers
 * can tell whether the session has lapsed. The constructor activates the session through
 * UpdateSession, and each later UpdateSession call refreshes the timestamp. DeleteSession clears
 * the token and the time. IsExpired reports true unless the session is active and was updated
 * within the last ten minutes.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Minerex.West.DraftingAssistant.Utilities;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [ComVisible (true)]
    public class Session
    {
        private bool _isActive = false; // session is deleted when user logs off or session expires
        private DateTime _lastUpdatedDateTime; // to check expiration
        private object _lock = new object();
        private string _samlToken = "";
        private string _fedIdentity = "";
        private string _productId = "DRAFT"; // Drafting Assist ProductName
        private int _expirationInMins = 10;

        public Session(string samlToken, string fedIdentity)
        {
            _fedIdentity = fedIdentity;
            UpdateSession(samlToken); // also sets lastUpdatedDateTime
        }

        public string SamlToken
        {
            get { lock (_lock) { return _samlToken; } }
        }

        public string FedIdentity
        {
            get { lock (_lock) { return _fedIdentity; } }
        }

        public DateTime LastUpdatedDateTime
        {
            get { lock (_lock) { return _lastUpdatedDateTime; } }
        }

        public String ProductId
        {
            // Unlike the other properties, ProductId is read and written without taking the lock.
            get { return _productId; }
            set { _productId = value; }
        }


        public void UpdateSession(string samlToken)
        {
            lock (_lock)
            {
                _isActive = true;
                // A null token keeps the previous token while still reactivating the session and
                // refreshing the timestamp.
                if(samlToken != null)
                {
                    _samlToken = samlToken;
                }
                _lastUpdatedDateTime = System.DateTime.Now;
            }
        }

        public void DeleteSession()
        {
            lock (_lock)
            {
                _isActive = false;
                _samlToken = "";
                _lastUpdatedDateTime = DateTime.MinValue;
            }
        }

        public bool IsActive()
        {
            lock (_lock)
            {
                return _isActive;
            }
        }

        public bool IsExpired()
        {
            lock (_lock)
            {
                // Example: if the session was updated at 09:00 with the 10-minute window, checks
                // before 09:10 return false; at or after 09:10, or once inactive, they return
                // true.
                if (_isActive && _lastUpdatedDateTime.AddMinutes(_expirationInMins) > System.DateTime.Now)
                {
                    return false;
                }
            }
            return true;
        }

    }
}
