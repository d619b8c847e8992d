/*
 * Registration request wrapping the user data in a UserWithOnePass; the registration key is passed
 * first and the username second, matching that constructor's parameter order.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestRegistrationDirect
    {
        public RequestRegistrationDirect(String username, String registrationkey, String ID, String Name)
        {
            this.Header = new RequestHeader();
            this.user = new UserWithOnePass(registrationkey, username, ID, Name);
        }

        [DataMember]
        public RequestHeader Header { get; set; }
        [DataMember]
        public UserWithOnePass user { get; set; }
    }
}
