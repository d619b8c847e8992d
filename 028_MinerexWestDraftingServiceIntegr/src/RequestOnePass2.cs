/*
 * Sign-in request body like RequestOnePass but with two extra serialized members, a Trace string
 * and an integer TokenType, alongside a fresh RequestHeader and the credentials.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestOnePass2
    {
        public RequestOnePass2(String username, String password, Int32 tokenType)
        {
            this.Header = new RequestHeader();
            this.Username = username;
            this.Password = password;
            // Trace starts null; it has a public setter if a value is needed after construction.
            this.Trace = null;
            this.TokenType = tokenType;
        }
        [DataMember]
        public RequestHeader Header { get; set; }
        [DataMember]
        public String Username { get; set; }
        [DataMember]
        public String Password { get; set; }
        [DataMember]
        public String Trace { get; set; }
        [DataMember]
        public Int32 TokenType { get; set; }
    }
}
