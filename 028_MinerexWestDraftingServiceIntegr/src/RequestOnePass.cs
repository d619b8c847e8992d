/*
 * Sign-in request body pairing a fresh RequestHeader with a username and password, both stored
 * exactly as passed.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestOnePass
    {
        public RequestOnePass(String username, String password)
        {
            this.Header = new RequestHeader();
            this.Username = username;
            this.Password = password;
        }
        [DataMember]
        public RequestHeader Header { get; set; }
        [DataMember]
        public String Username { get; set; }
        [DataMember]
        public String Password { get; set; }
    }
}
