using System;
using System.Text.RegularExpressions;
using System.Text;

namespace Minerex.West.Welvolia.BriefToolsII.Utilities.Common
{
    /// <summary>
    /// A a collection of helper methods encoding html code in the URL.
    /// </summary>
    public class BTHttpUtility
    {
        /// <summary>
        /// Encodes a URL.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string UrlEncode(string s)
        {
            // Only spaces are escaped, each becoming %20, so "a b" gives "a%20b"; every other
            // reserved character such as & or ? passes through unchanged.
            return s.Replace(" ", "%20");
        }

        /// <summary>
        /// Encode all non safe characters to their entity codes
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string EntityEncode(string data)
        {
            // Each character is checked on its own, so an existing entity is escaped again: "&lt;"
            // becomes "&amp;lt;".
            StringBuilder bldr = new StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                switch (data[i])
                {
                    case '<':
                        bldr.Append("&lt;");
                        break;
                    case '>':
                        bldr.Append("&gt;");
                        break;
                    case '&':
                        bldr.Append("&amp;");
                        break;
                    case '\'':
                        bldr.Append("&apos;");
                        break;
                    case '"':
                        bldr.Append("&quot;");
                        break;
                    default:
                        bldr.Append(data[i]);
                        break;
                }
            }

            return bldr.ToString();
        }

        /// <summary>
        /// Verify if the URL is based on a trusted domain.
        /// </summary>
        /// <param name="Url"></param>
        /// <returns>True when it is a trusted website url else false</returns>
        public static bool verifySafeUrl(string Url)
        {
            bool urlVerified = false;

            // Throws UriFormatException for a relative or malformed string, and
            // ArgumentNullException for null, rather than returning false.
            Uri _uri = new Uri(Url);

            string baseDomain = _uri.Scheme + Uri.SchemeDelimiter + _uri.Host;
            
            // The host label before the domain may contain only letters and digits, so
            // "a.b.corpsite.example" and "my-site.corpsite.example" fail, while
            // ".corpsite.example" with an empty label is allowed by the pattern.
            Regex minerexUrlRegex = new Regex(@"^http(s?)\:\/\/[0-9a-zA-Z]*(\.corpsite\.example)(/?)$", RegexOptions.IgnoreCase);
            Regex minerexReutersUrlRegex = new Regex(@"^http(s?)\:\/\/[0-9a-zA-Z]*(\.corpgroup\.example)(/?)$", RegexOptions.IgnoreCase);
            Regex westlawUrlRegex = new Regex(@"^http(s?)\:\/\/[0-9a-zA-Z]*(\.lawresearch\.example)(/?)$", RegexOptions.IgnoreCase);
            Regex westlawNextUrlRegex = new Regex(@"^http(s?)\:\/\/[0-9a-zA-Z]*(\.LawResearchNext\.example)(/?)$", RegexOptions.IgnoreCase);
            // Unlike the other patterns, this one accepts only plain http and only this exact
            // host.
            Regex helpWsfUrlRegex = new Regex(@"^http\:\/\/help\.docs\.lawresearch\.example(/?)$", RegexOptions.IgnoreCase);

            if (minerexUrlRegex.Matches(baseDomain).Count == 1 || 
                minerexReutersUrlRegex.Matches(baseDomain).Count == 1 ||
                westlawUrlRegex.Matches(baseDomain).Count == 1 ||
                westlawNextUrlRegex.Matches(baseDomain).Count == 1 ||
                helpWsfUrlRegex.Matches(baseDomain).Count == 1)
            {
                urlVerified = true;
            }

            return urlVerified;
        }
     
    }
}
