/*
 * Registration request body carrying a fresh RequestHeader and the username, password and
 * registration key exactly as passed; nothing is checked or trimmed here, so null or empty values
 * are serialized as they are.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestRegistration
    {
        public RequestRegistration(String username, String password, String registrationkey)
        {
            this.Header = new RequestHeader();
            this.Username = username;
            this.Password = password;
            this.RegistrationKey = registrationkey;
        }

        [DataMember]
        public RequestHeader Header { get; set; }
        [DataMember]
        public String Username { get; set; }
        [DataMember]
        public String Password { get; set; }
        [DataMember]
        public String RegistrationKey { get; set; }
    }
}
