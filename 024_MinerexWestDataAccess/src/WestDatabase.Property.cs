/*
 * Lists the supported database back ends and column data types; SQLCompact is an alias sharing
 * SQLServerCompact's value, and each encrypted type equals its plain type plus one.
 */
using System;

namespace Minerex.West.DataAccess
{
    public enum WestDatabaseType
    {
        SQLServerCompact,
        SQLServerExpress,
        SQLServer,
        JRFilesystem,
        SQLCompact = SQLServerCompact
    }

    public enum WestDataType
    {
        Unknown = -1,
        String = 0,
        EncryptedString = 1,
        Int = 2,
        EncryptedInt = 3,
        Bool = 4,
        EncryptedBool = 5,
        DateTime = 6,
        EncryptedDateTime = 7,
        XML = 8,
        EncryptedXML = 9
    }
}
