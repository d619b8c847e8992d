/*
 * Carries a message string as event data; the constructor stores it, and the read-only Message
 * property returns it unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace Minerex.West.Common.Events
{
    [ComVisible(true)]
    public class EventArgsAnalysisExceptionMsg : EventArgs
    {
        private string _sMessage;

        public string Message
        {
            get { return _sMessage; }
        }

        public EventArgsAnalysisExceptionMsg(string sMessage)
        {
            _sMessage = sMessage;
        }
    }
}
