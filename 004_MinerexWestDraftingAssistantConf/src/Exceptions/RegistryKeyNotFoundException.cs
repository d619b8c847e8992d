/*
 * Exception with a message and an optional inner exception; every constructor chains to the
 * two-argument one, which calls the base Exception constructor.
 */
using System;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Exceptions
{
    public class RegistryKeyNotFoundException : Exception 
    {
        /// <summary>
        /// Passes an empty message and a null inner exception.
        /// </summary>
        public RegistryKeyNotFoundException() : this("", null)
        {
        }
        public RegistryKeyNotFoundException(string msg) : this(msg, null) 
        { 
        }
        public RegistryKeyNotFoundException(string msg, Exception innerException) : base(msg, innerException) 
        { 
        }
    }
}
