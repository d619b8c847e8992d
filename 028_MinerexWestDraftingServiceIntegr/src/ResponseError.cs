/*
 * Turns a service ResponseStatus into a user-facing Message and, for some codes, a RedirectPage
 * and RedirectUrl. Both constructors store the status and request type and then call SetErrorVals
 * once, so the three outputs are fixed at construction and later changes to the status object are
 * not reflected. SetErrorVals switches on StatusCode; most branches pass a fallback text to
 * GetResponseStatusText, which prefers the service's own description, while others set a fixed
 * text. The request type matters only for codes 1001 to 1003, and the product ID only for the
 * registration redirects.
 */
using System;
using Minerex.West.DraftingAssistant.Utilities;

namespace Minerex.West.Drafting.ServiceIntegration
{
    public class ResponseError
    {
        /// <summary>
        /// Status passed in at construction; it is read only by the SetErrorVals call in the
        /// constructor.
        /// </summary>
        private ResponseStatus _status;
        /// <summary>
        /// Picks between content-request and other wording for codes 1001, 1002 and 1003; only
        /// ReqestType.Content selects the content texts.
        /// </summary>
        private ReqestType _requestType;
        /// <summary>
        /// A Config is created for each ResponseError; its RegistrationUrl and ChangePasswordUrl
        /// become RedirectUrl for the redirecting codes.
        /// </summary>
        private Config _config = new Config();
        /// <summary>
        /// Shared static fallback texts: ERROR_1000 serves codes 1000 and 1100, ERROR_1003 serves
        /// 1003 and 1103, ERROR_1004 serves 1004 and 1104, and ERROR_1014 serves 1014.
        /// </summary>
        public static String ERROR_1000 = "Unable to Authenticate. Username/Password not found.";
        public static String ERROR_1003 = "The specified email address doesn't exist in the system.";
        public static String ERROR_1004 = "The username/password/registration key doesn’t meet the requirements to be used.";
        public static String ERROR_1014 = "The account is not registered for product.";
        public static String ERROR_9 = "Parameter was invalid. Missing username on request";

        /// <summary>
        /// Stays DRAFT when the two-argument constructor is used; with that value, codes 1014, 1109
        /// and 1117 never redirect to registration.
        /// </summary>
        private String _productId = "DRAFT";

        /// <summary>
        /// The given product ID replaces the default; a null or empty ID still differs from DRAFT,
        /// so the registration redirect happens, but without the productid query.
        /// </summary>
        public ResponseError(String productId, ResponseStatus status, ReqestType requestType)
        {
            _productId = productId;
            _status = status;
            _requestType = requestType;
            SetErrorVals(_status);
        }
        /// <summary>
        /// Keeps the DRAFT product ID, so messages are set but codes 1014, 1109 and 1117 leave
        /// RedirectPage at UIPage.None.
        /// </summary>
        public ResponseError(ResponseStatus status, ReqestType requestType)
        {
            _status = status;
            _requestType = requestType;
            SetErrorVals(_status);
        }

        /// <summary>
        /// Text for the user: the empty string for code 0, and the service description or a
        /// fallback text for most other codes.
        /// </summary>
        public String Message { get; set; }
        /// <summary>
        /// Set only by the branches that redirect; otherwise it stays null, including for code 0.
        /// </summary>
        public String RedirectUrl { get; set; }
        /// <summary>
        /// Every branch sets this: UIPage.None unless the code calls for the change-password or
        /// registration page.
        /// </summary>
        public UIPage RedirectPage { get; set; }

        /// <summary>
        /// Maps each known status code to message and redirect values; codes with no case, such as
        /// 1011, fall to the default branch. A null status throws NullReferenceException at the
        /// switch, before GetResponseStatusText and its try block are reached.
        /// </summary>
        private void SetErrorVals(ResponseStatus status)
        {
            switch (status.StatusCode)
            {
                // Success: Message is the empty string and RedirectUrl stays null.
                case 0: // "0";  //SUCCEEDED                
                    Message = string.Empty;
                    RedirectPage = UIPage.None;
                    break;
                // The fallback text is used only when the service sends an empty description.
                case 1000: // "1000"  //INVALID                
                    Message = GetResponseStatusText(status, ERROR_1000);
                    RedirectPage = UIPage.None;
                    break;
                case 1001: // "1001";  //MALFORMED                
                    // Content requests get jurisdiction wording; every other request type gets the
                    // client-identifier wording.
                    if (_requestType != ReqestType.Content)
                        Message = GetResponseStatusText(status, "The format of the client identifier is invalid.");
                    else
                        Message = GetResponseStatusText(status, "Jurisdiction Data is invalid.");
                    RedirectPage = UIPage.None;
                    break;
                case 1002: // "1002";  //NO_RESULTS                
                    // Same split by request type as code 1001.
                    if (_requestType != ReqestType.Content)
                        Message = GetResponseStatusText(status, "Required access not found.");
                    else
                        Message = GetResponseStatusText(status, "No documents returned from Novus.");
                    RedirectPage = UIPage.None;
                    break;
                case 1003: // "1003";  //NOT_FOUND                
                    // Non-content requests reuse the shared ERROR_1003 text; content requests get
                    // the zip-file wording.
                    if (_requestType != ReqestType.Content)
                        Message = GetResponseStatusText(status, ERROR_1003);
                    else
                        Message = GetResponseStatusText(status, "No zip file exists for given Jurisdiction.");
                    RedirectPage = UIPage.None;
                    break;
                // For 1004 the fallback always replaces the service description, because
                // GetResponseStatusText forces the alternate text for this code.
                case 1004: // "1004";  //EXCEPTION_OCCURRED                
                    Message = GetResponseStatusText(status, ERROR_1004);
                    RedirectPage = UIPage.None;
                    break;
                case 1005: // "1005";  //REMOTE_USED                
                    Message = GetResponseStatusText(status, "Client validation is configured to use an external, remote client validation site at the specified Url.");
                    RedirectPage = UIPage.None;
                    break;
                case 1006: // "1006";  //MISSING
                    Message = GetResponseStatusText(status, "The client identifier specified on the request was not found in the validation list.");
                    RedirectPage = UIPage.None;
                    break;
                case 1007: // "1007";  //SUSPENDED
                    Message = GetResponseStatusText(status, "Account may have been suspended.");
                    RedirectPage = UIPage.None;
                    break;
                case 1008: // "1008";  //MULTIPLE             
                    Message = GetResponseStatusText(status, "The account has more than one registration key, the one passed in isn't in the list.");
                    RedirectPage = UIPage.None;
                    break;
                // Codes 1009 and 1010 share one fallback text.
                case 1009:
                case 1010:
                    Message = GetResponseStatusText(status, "Unexpected error.");
                    RedirectPage = UIPage.None;
                    break;
                case 1014: // "1014";  //NOTREGISTERED_FOR_PRODUCT.               
                    Message = GetResponseStatusText(status, ERROR_1014);
                    RedirectPage = UIPage.None;
                    // Only non-DRAFT products redirect to registration; for example product ID ABC
                    // gives RegistrationUrl followed by ?productid=ABC.
                    if ((this._productId != "DRAFT"))
                    {                      
                        RedirectPage = UIPage.Registration;
                        RedirectUrl = this._config.RegistrationUrl;
                        // The query is added only for a non-empty ID; a null ID can reach this
                        // point because null differs from DRAFT.
                        if ((this._productId != null) && (this._productId.Length > 0))
                        {
                            RedirectUrl = (RedirectUrl + "?productid=" + this._productId);
                        }
                    }                    
                    break;
                #region 4.1 Release
                // Fixed text, not the service description, and always sends the user to the
                // change-password page.
                case 1015: //Account is locked out.
                    Message = "Your account is locked out. Please call 1-800-555-0199 for assistance.";
                    RedirectPage = UIPage.ChangePassword;
                    RedirectUrl = this._config.ChangePasswordUrl;
                    break;
                #endregion
                #region 4.0 Release - OnePass Error Codes
                // The service description is preferred here, as for most codes in this block.
                case 1078: // "1078"  //COUNTRY CODE
                    Message = GetResponseStatusText(status, "Out of IP range/Country code");
                    RedirectPage = UIPage.None;
                    break;
                // 1100 reuses the 1000 text, as 1103 reuses the 1003 text and 1104 the 1004 text;
                // for 1104 the service description still wins unless it is empty, because the
                // forced-fallback rule in GetResponseStatusText checks code 1004 only.
                case 1100: // "1100"  //INVALID USER ID                
                    Message = GetResponseStatusText(status, ERROR_1000);
                    RedirectPage = UIPage.None;
                    break;
                case 1101: // "1101"  //No Permissions
                    Message = GetResponseStatusText(status, "Unable to Authorize for OnePass.");
                    RedirectPage = UIPage.None;
                    break;
                // Same fallback text as 1101.
                case 1102: // "1102"  //No Permissions
                    Message = GetResponseStatusText(status, "Unable to Authorize for OnePass.");
                    RedirectPage = UIPage.None;
                    break;
                case 1103: // "1103" //INVALID EMAIL                
                    Message = GetResponseStatusText(status, ERROR_1003);
                    RedirectPage = UIPage.None;
                    break;

                case 1104: // "1104" //Invalid password, ID, or reg key
                    Message = GetResponseStatusText(status, ERROR_1004);
                    RedirectPage = UIPage.None;
                    break;
                case 1105: // "1105" //OnePass illegal arg exception
                    Message = GetResponseStatusText(status, "The specified identity guid is invalid.");
                    RedirectPage = UIPage.None;
                    break;
                // Codes 1106, 1108, 1110, 1111 and 1113, like 1015, use fixed text together with
                // the change-password redirect.
                case 1106: // "1106" //Account password expired 
                    Message = "Effective May 31, 2010, updates to your OnePass username and password are required to access Westlaw and other Minerex Calleria websites. Please update your username and password to meet the new requirements.";
                    RedirectPage = UIPage.ChangePassword;
                    RedirectUrl = this._config.ChangePasswordUrl;
                    break;

                // Fixed text with no redirect; the service description is ignored.
                case 1107: // "1107" //Account has been deemed spam 
                    Message = "OnePass Account suspended. Please call 1-800-555-0199 for assistance.";
                    RedirectPage = UIPage.None;
                    break;
                case 1108: // "1108" //Account password is temporary
                    Message = "Your password has expired. You will be directed to a page where you can create a new password.";
                    RedirectPage = UIPage.ChangePassword;
                    RedirectUrl = this._config.ChangePasswordUrl;
                    break;

                // The registration redirect follows the same product-ID rule as code 1014.
                case 1109: // "1109" //Account OnePassIdentIllegalStateException
                    Message = GetResponseStatusText(status, "The specified identity has been reset - user must reregister.");
                    RedirectPage = UIPage.None;
                    if ((this._productId != "DRAFT"))
                    {                        
                        RedirectPage = UIPage.Registration;
                        RedirectUrl = this._config.RegistrationUrl;
                        if ((this._productId != null) && (this._productId.Length > 0))
                        {
                            RedirectUrl = (RedirectUrl + "?productid=" + this._productId);
                        }
                    }
                    break;
                case 1110: // "1110" //Account password expired 
                    Message = "Your password has expired. You will be directed to a page where you can create a new password.";
                    RedirectPage = UIPage.ChangePassword;
                    RedirectUrl = this._config.ChangePasswordUrl;
                    break;

                case 1111: // "1111" //Account has a temporary password 
                    Message = "Your account has a temporary password. You will be directed to a page where you can change your password.";
                    RedirectPage = UIPage.ChangePassword;
                    RedirectUrl = this._config.ChangePasswordUrl;
                    break;
                case 1112: // "1112" //Account probe inactive or pw is incorrect
                    Message = "The Westlaw password associated with your OnePass Account is inactive or is incorrect.";
                    RedirectPage = UIPage.None;
                    break;
                case 1113: // "1113" //Account has old onepass password
                    Message = "Updates to your OnePass username and password are now required to access Westlaw and other Minerex Calleria websites. Please update your username and password to meet the new requirements.";
                    RedirectPage = UIPage.ChangePassword;
                    RedirectUrl = this._config.ChangePasswordUrl;
                    break;

                // Codes 1112, 1114, 1115 and 1116 use fixed text with no redirect and ignore the
                // service description.
                case 1114: // "1114" //Add WestLaw password
                    Message = "Please enter your Westlaw Password/Online ID to add it to your existing OnePass profile";
                    RedirectPage = UIPage.None;
                    break;
                case 1115: // "1115" //OnePass account locked out
                    Message = "OnePass Account is locked out. Please call 1-800-555-0199 for assistance.";
                    RedirectPage = UIPage.None;
                    break;
                case 1116: // "1116" //OnePass credentials required
                    Message = "Your OnePass username and password are now required to access Westlaw and other Minerex Calleria websites.";
                    RedirectPage = UIPage.None;
                    break;
                case 1117: // "1117" //OnePass credentials update required
                    Message = "Effective May 31, 2010, updates to your OnePass username and password are required to access Westlaw and other Minerex Calleria websites. Please update your username and password to meet the new requirements.";
                    RedirectPage = UIPage.None;
                    // Although 1117 uses the same fixed text as 1106, it redirects to registration
                    // under the product-ID rule of 1014 and 1109 rather than to the
                    // change-password page.
                    if ((this._productId != "DRAFT"))
                    {
                        RedirectPage = UIPage.Registration;
                        RedirectUrl = this._config.RegistrationUrl;
                        if ((this._productId != null) && (this._productId.Length > 0))
                        {
                            RedirectUrl = (RedirectUrl + "?productid=" + this._productId);
                        }
                    }
                    break;
                #endregion
                // 2001 and 2003 use fixed text, while 2002 prefers the service description.
                case 2001: // "2001" Permissions not found
                    Message = "No permissions found for given security info.";
                    RedirectPage = UIPage.None;
                    break;
                case 2002: // "2002" Permissions not valid
                    Message = GetResponseStatusText(status, "Unexpected error.");
                    RedirectPage = UIPage.None;
                    break;
                case 2003: // "2003" Permissions not valid
                    Message = "Unexpected error occurred getting permissions.";
                    RedirectPage = UIPage.None;
                    break;                
                // Any other code, such as 1011 or a negative value, gets the service description
                // or the generic fallback.
                default:
                    Message = GetResponseStatusText(status, "Unexpected error.");
                    RedirectPage = UIPage.None;
                    break;
            }
        }

        /// <summary>
        /// Returns status.StatusDescription, replaced by alternateMessage when the code is 1004 or
        /// the description is the empty string and the alternate is non-empty. A null description
        /// is returned as null, because null does not equal string.Empty. For example code 1004
        /// with description X yields ERROR_1004, while code 1000 with X yields X.
        /// </summary>
        private string GetResponseStatusText(ResponseStatus status, string alternateMessage)
        {
            string message = String.Empty;
            try
            {
                //get status message returned from WS
                message = status.StatusDescription;
                //if we got ERROR_1004 or the response description is empty then display custom msg
                if (status.StatusCode == 1004 || message == string.Empty)
                {
                    //if we actually have an alternate message, then use it
                    if (alternateMessage != null && alternateMessage != string.Empty) message = alternateMessage;
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while reading the status is wrapped in a new Exception
                // whose message ends with the original message.
                throw new Exception("Error getting response message.  " + ex.Message);
            }
            return message;
        }
    }
}
