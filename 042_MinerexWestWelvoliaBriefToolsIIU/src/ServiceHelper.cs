/*
 * Holds session and sign-in values in static fields, so every caller in the process shares one
 * copy. Each property is a plain get and set with no locking or checks, and each starts as null or
 * false until some code assigns it.
 */
using System.Windows.Forms;

namespace Minerex.West.Welvolia.BriefToolsII.Utilities.Common
{
    /// <summary>
    /// Holds the session and login tokens shared across the application
    /// </summary>
    public class ServiceHelper
    {
        /// <summary>
        /// private data members used in session token processing
        /// </summary>

        static string _sessionToken = null;
        static string _onepassuserToken = null;
        static string _onepasspasswordToken = null;
        static bool _onepasslogintype = false;
        static string _fregkey = null;

        public static string SessionToken
        {
          get { return _sessionToken; }
          set { _sessionToken = value; }
         }

        public static string OnePassUserToken
        {
            get { return _onepassuserToken; }
            set { _onepassuserToken = value; }
        }

        public static string OnePassPasswordToken
        {
            get { return _onepasspasswordToken; }
            set { _onepasspasswordToken = value; }
        }

        /// <summary>
        /// The property name differs from its field, _fregkey, so search for both when tracing its
        /// uses.
        /// </summary>
        public static string ForceRegKey
        {
            get { return _fregkey; }
            set { _fregkey = value; }
        }

        /// <summary>
        /// Starts false; what true selects is up to the code that reads it.
        /// </summary>
        public static bool OnePassLoginType
        {
            get { return _onepasslogintype; }
            set { _onepasslogintype = value; }
        }
    }
}
