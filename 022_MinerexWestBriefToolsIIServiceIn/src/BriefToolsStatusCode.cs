/*
 * Turns a service status code into an outcome. Success returns normally, InvalidUser throws the
 * user-ineligible exception, and every other code throws a general exception carrying the code and
 * the message.
 */
using System;

// Named by a using line only.
namespace Minerex.West.Welvolia.BriefToolsII.Utilities.Exceptions { }

namespace Minerex.West.BriefToolsII.ServiceIntegration
{
    /// <summary>ServiceStatus.StatusCode values of the BriefTools service.</summary>
    public enum BriefToolsStatusCode
    {
        Success = 0,
        InvalidUser = 1,
        SourceNotFound = 2,
        DBConnectionFailure = 3
    }

    public partial class APAdapterServiceWrapper
    {
        public void HandleCodes(int statusCode, string statusMessage)
        {
            if (statusCode == (int)BriefToolsStatusCode.Success)
                return;
            if (statusCode == (int)BriefToolsStatusCode.InvalidUser)
                throw new ServiceExceptions.UserIneligibleException();
            // Codes 2 and 3 and any unlisted value end here, for example "BriefTools service error
            // 3: " followed by the message.
            throw new Exception("BriefTools service error " + statusCode + ": " + statusMessage);
        }
    }
}
