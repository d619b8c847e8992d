/*
 * Exception types thrown by the session and KM helper code so callers can tell failure kinds
 * apart; most constructors fix a message meant for the user.
 */
using System;

namespace Minerex.West.BriefToolsII.ServiceIntegration.ServiceExceptions
{
    #region Westlaw Service Exceptions

    /// <summary>
    /// Thrown by BTSession.GetSession and KMSession.GetSession when no session exists yet and
    /// neither the command-line token nor the global cache supplies one.
    /// </summary>
    public class AuthenticationException : Exception
    {
        public AuthenticationException()
            : base("There was an error when authenticating your password with Westlaw. Please ensure you have entered a valid Westlaw password.")
        { }
    }

    public class UserIneligibleException : Exception
    {
        public UserIneligibleException()
            : base("The service has indicated that the password you submitted does not have the appropriate permissions to add or view collections. Perhaps your password has been entered incorrectly.")
        { }
    }

    #endregion

    #region KM Service Exceptions

    /// <summary>
    /// Thrown for KM status 9; DoSignon catches it and retries with a username and password, so it
    /// needs no message.
    /// </summary>
    public class KmIWAAuthRequiredException : Exception
    {
        public KmIWAAuthRequiredException() 
        { }
    }

    public class KmAuthenticationException : Exception
    {
        public KmAuthenticationException()
            : base("There was an error when attempting to authentication with your credentials to the km server.")
        { }
    }

    /// <summary>
    /// Thrown by HandleAuthResponse for KM status 5; other nonzero codes give
    /// KmAuthenticationException.
    /// </summary>
    public class KmInvalidCredentialsException : Exception
    {
        public KmInvalidCredentialsException()
            : base("The km server has indicated that either your username or password is invalid.")
        { }
    }

    public class NTLMAuthorizationException : Exception
    { 
    }

    #endregion

    #region Generic Exceptions

    /// <summary>
    /// DoSignon turns any failure of the first IWA attempt into this type, except the retry signal
    /// and a user cancel.
    /// </summary>
    public class ServerCommunicationException : Exception
    {
        public ServerCommunicationException()
            : base("There was an error communicating with the server. Either the server could not be contacted, or it did not return a response.")
        { }
    }

    /// <summary>
    /// Thrown by KMServiceHelper.CheckStatus when a KM response has status 1; any other nonzero
    /// status gives a plain Exception.
    /// </summary>
    public class InvalidTokenException : Exception
    {
    }

    #endregion
}
