/*
 * Exception type that only passes its message to the base Exception.
 */
using System;

namespace Minerex.West.DraftingUpdater.DataAccess 
{
    public class NotZipFileException : Exception
    {
        public NotZipFileException(string message) : base(message) { } 
    }

}
