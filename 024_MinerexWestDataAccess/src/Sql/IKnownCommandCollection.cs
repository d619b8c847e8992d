/*
 * Contract for storing SQL text and fetching it back later by a Guid key.
 */
using System;
using System.Collections.Generic;

namespace Minerex.West.DataAccess.Sql
{
    interface IKnownCommandCollection
    {
        KeyValuePair<Guid, string> AddCommand (string sqlText);
        string GetCommand (Guid commandId);
    }   
}
