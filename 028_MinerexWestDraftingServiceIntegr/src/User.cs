/*
 * Serializable machine registration entry holding a registration key, machine ID and machine name;
 * the constructor stores its ID and Name parameters as machineId and machineName.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class User
    {
        public User(String registrationKey, String ID, String Name)
        {
            this.regKey = registrationKey;
            this.machineId = ID;
            this.machineName = Name;
        }

        [DataMember]
        public string regKey { get; set; }
        [DataMember]
        public string machineId { get; set; }
        [DataMember]
        public string machineName { get; set; }
    }
}
