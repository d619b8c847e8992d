/*
 * User entry like User plus an account ID; the constructor takes the key, username, ID and Name
 * and stores username as onepassId.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class UserWithOnePass
    {
        /// <summary>
        /// Parameter order differs from member order; RequestRegistrationDirect passes the
        /// registration key first and the username second to match.
        /// </summary>
        public UserWithOnePass(String registrationKey, String username, String ID, String Name)
        {
            this.regKey = registrationKey;
            this.machineId = ID;
            this.machineName = Name;
            this.onepassId = username;
        }
        [DataMember]
        public string regKey { get; set; }
        [DataMember]
        public string onepassId { get; set; }
        [DataMember]
        public string machineId { get; set; }
        [DataMember]
        public string machineName { get; set; }
    }
}
