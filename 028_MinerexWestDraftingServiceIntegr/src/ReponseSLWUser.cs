/*
 * Serializable user entry in validation and license replies: a registration key, a validity flag
 * and a product-names string.
 */
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class ReponseSLWUser
    {
        public ReponseSLWUser()
        { }
        
        [DataMember]
        public string regKey { get; set; }
        [DataMember]
        public bool isValid { get; set; }
        [DataMember]
        public string productNames { get; set; }

    }
}
