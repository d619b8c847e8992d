/*
 * Holds a Westlaw password and a client identifier, and flattens them together with header fields
 * into a nested Hashtable whose keys match the property names.
 */
using System;
using System.Collections;

namespace Minerex.West.BriefToolsII.ServiceIntegration.BTServiceIOObjects
{
    public class AuthenticationInput : BTServiceInputBase
    {
        #region Properties

        public _Header Header { get; private set; }
        public string ClientIdentifier { get; private set; }
        public string RequiredAccess { get; private set; }
        public bool ValidateOnly { get; private set; }
        public string WestlawPassword { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Only the password and client identifier are taken. The constructor creates an empty
        /// _Header, and RequiredAccess and ValidateOnly keep their defaults of null and false.
        /// </summary>
        public AuthenticationInput(string wlPass, string clientId)
        {
            this.Header = new _Header();

            WestlawPassword = wlPass;
            ClientIdentifier = clientId;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Builds a fresh table on each call. The "Header" key maps to a second Hashtable with
        /// three entries, and four top-level entries follow it. Null property values are still
        /// added as keys, because Hashtable.Add accepts null values.
        /// </summary>
        public Hashtable GetHashtable()
        {
            Hashtable newTable = new Hashtable();
            Hashtable headerTable = new Hashtable();
            newTable.Add("Header", headerTable);
            headerTable.Add("ProductIdentifier", this.Header.ProductIdentifier);
            headerTable.Add("SessionToken", this.Header.SessionToken);
            headerTable.Add("Version", this.Header.Version);
            
            newTable.Add("ClientIdentifier", this.ClientIdentifier);
            newTable.Add("RequiredAccess", this.RequiredAccess);
            newTable.Add("ValidateOnly", this.ValidateOnly);
            newTable.Add("WestlawPassword", this.WestlawPassword);
            
            return newTable;
        }

        #endregion

        #region Helpers

        public class _Header
        {
            public string ProductIdentifier { get; private set; }
            public string SessionToken { get; private set; }
            public string Version { get; private set; }
        }

        #endregion
    }
}
