/*
 * Declares an empty internal helper class with only a default constructor.
 */
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace Minerex.West.DataAccess
{
    internal sealed class WestDataHelper
    {
        public WestDataHelper()
        {
        }
    }
}
