// Stand-in for the maker's framework licensing message types (Minerex.West.Welvolia.Licensing): the header and
// status parts of the service messages, as XML serialisation writes and reads them.
namespace Minerex.West.Welvolia.Licensing
{
    public class Header
    {
        public Header() { }

        public Header(string authorizationToken, string productIdentifier, string sessionToken, string version)
        {
            AuthorizationToken = authorizationToken;
            ProductIdentifier = productIdentifier;
            SessionToken = sessionToken;
            Version = version;
        }

        public string AuthorizationToken { get; set; }
        public string ProductIdentifier { get; set; }
        public string SessionToken { get; set; }
        public string Version { get; set; }
    }

    public class ServiceStatus
    {
        public int StatusCode { get; set; }
        public string StatusDescription { get; set; }
    }
}
