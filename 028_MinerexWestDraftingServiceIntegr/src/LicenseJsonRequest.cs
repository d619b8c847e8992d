/*
 * Defines the data-contract body of a license request: a RequestHeader with the default "DRAFT"
 * product identifier, plus an SLWUser. The SLWUser holds the registration key, machine id, machine
 * name and product names, passed unchanged from the RequestLicense constructor.
 */
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestLicense
    {
        public RequestLicense(string registrationKey, string machineID, string machineName, string productNames)
        {
            // Always uses the default header, since no overload here sets another product
            // identifier.
            Header = new RequestHeader();
            user = new SLWUser(registrationKey, machineID, machineName, productNames);
        }

        [DataMember]
        public RequestHeader Header { get; set; }

        [DataMember]
        public SLWUser user { get; set; }
    }

    [DataContract]
    public class SLWUser
    {
        /// <summary>
        /// DataMember sets no Name, so the serialized member names are the property names exactly
        /// as written, such as regKey and machineId.
        /// </summary>
        public SLWUser(string registrationKey, string ID, string Name, string productNames)
        {
            regKey = registrationKey;
            machineId = ID;
            machineName = Name;
            this.productNames = productNames;
        }

        [DataMember]
        public string regKey { get; set; }

        [DataMember]
        public string machineId { get; set; }

        [DataMember]
        public string machineName { get; set; }

        [DataMember]
        public string productNames { get; set; }
    }
}
