/*
 * Serializable reply entry holding only a registration key and a validity flag, with no product
 * names.
 */
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class ReponseUser
    {
        public ReponseUser()
        { }
        
        [DataMember]
        public string regKey { get; set; }
        [DataMember]
        public bool isValid { get; set; }

    }
}
