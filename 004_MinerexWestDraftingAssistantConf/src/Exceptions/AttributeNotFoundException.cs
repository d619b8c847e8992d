/*
 * Exception holding a message and an optional inner exception; the one-argument constructor passes
 * null as the inner exception to the two-argument one.
 */
using System;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Exceptions
{
    public class AttributeNotFoundException : Exception
    {
        public AttributeNotFoundException(string msg) : this(msg, null) 
        { 
        }
        public AttributeNotFoundException(string msg, Exception innerException) : base(msg, innerException) 
        { 
        }
    }
}
