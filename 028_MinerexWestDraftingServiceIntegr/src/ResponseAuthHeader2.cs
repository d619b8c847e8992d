/*
 * Empty data contract used as the Header type of ResponseGeneral.
 */
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class ResponseAuthHeader2
    {
        public ResponseAuthHeader2()
        {
        }
    }
}
