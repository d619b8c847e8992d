/*
 * Declares XML-serializable message types for a usage-counter request and a federated
 * authentication exchange. XmlRoot and XmlElement attributes set the element names and namespaces.
 * Header and ServiceStatus are placed in a core namespace separate from their parent element.
 * XmlSerializer needs a public parameterless constructor, and each type has one.
 */
using System.Xml;
using System.Xml.Serialization;
using Minerex.West.Dealproof.Utilities;
using Minerex.West.Welvolia.Licensing;

namespace Minerex.West.Dealproof.DealproofBackend
{
    /// <summary>
    /// Has no members, so it serializes as an empty root element in the usage-counters namespace.
    /// </summary>
    [XmlRoot(ElementName = "PostUsageCountersRequest", Namespace = "West.Westlaw.ServiceModel.Services.DealproofUsageCounters")]
    public class PostUsageCountersRequest
    {
        public PostUsageCountersRequest() { }
    }

    /// <summary>
    /// Counter has no members and no namespace, so it serializes as an empty Counter element.
    /// </summary>
    [XmlRoot(ElementName = "Counter")]
    public class Counter { public Counter() { } }

    [XmlRoot(ElementName = "AuthenticateResponse", Namespace = "West.Westlaw.ServiceModel.FederatedIdentity")]
    public class AuthenticateResponse
    {
        Header _header;
        ServiceStatus _status;

        string _identifier;
        string _westlawPassword;

        [XmlElement(Namespace = "TLR.ServiceModel.Core")]
        public Header Header { get => _header; set => _header = value; }

        [XmlElement(Namespace = "TLR.ServiceModel.Core")]
        public ServiceStatus ServiceStatus { get => _status; set => _status = value; }


        /// <summary>
        /// These properties have no XmlElement namespace, so they take the namespace of the
        /// enclosing AuthenticateResponse root.
        /// </summary>
        public string Identifier { get => _identifier; set => _identifier = value; }
        public string WestlawPassword { get => _westlawPassword; set => _westlawPassword = value; }

        public AuthenticateResponse() { }
    }

    [XmlRoot(ElementName = "AuthenticateUltraRequest", Namespace = "West.Westlaw.ServiceModel.FederatedIdentity")]
    public class AuthenticateUltraRequest
    {
        Header _header;

        [XmlElement(Namespace = "TLR.ServiceModel.Core")]
        public Header Header { get => _header; set => _header = value; }

        string _sponsor;

        public string Sponsor { get => _sponsor; set => _sponsor = value; }

        /// <summary>
        /// The authorization token, product identifier, session token and version go only into the
        /// Header. The request itself stores just Sponsor.
        /// </summary>
        public AuthenticateUltraRequest(string sponsor, string authorizationToken, string productIdentifier, string sessionToken, string version)
        {
            this.Sponsor = sponsor;
            this.Header = new Header(authorizationToken, productIdentifier, sessionToken, version);
        }

        /// <summary>
        /// Used when XmlSerializer creates instances. Header and Sponsor stay null until they are
        /// set.
        /// </summary>
        public AuthenticateUltraRequest() { }
    }
}
