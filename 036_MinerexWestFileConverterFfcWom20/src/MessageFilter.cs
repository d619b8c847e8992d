using System;
using System.Runtime.InteropServices;
using Minerex.West.FileConverter.Configuration;
using Minerex.West.Common.Utilities;

namespace Minerex.West.FileConverter.FfcWom2003
{
    // Implements the OLE IMessageFilter interface.
    // See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/winui/winui/windowsuserinterface/userinput/messagefilters.asp
    internal class MessageFilter : System.MarshalByRefObject, IDisposable, IMessageFilter
    {
        private bool disposed;
        private IMessageFilter oldFilter;

        private const int SERVERCALL_ISHANDLED = 0;
        private const int PENDINGMSG_WAITNOPROCESS = 2;
        /// <summary>
        /// This shares the value 2 with PENDINGMSG_WAITNOPROCESS, but the two belong to different
        /// return sets.
        /// </summary>
        private const int SERVERCALL_RETRYLATER = 2;
        private const int CALLTYPE_TOPLEVEL_CALLPENDING = 4;

        
         /// <summary>
         /// This is read once, when the type is first used, so later configuration changes are not
         /// seen.
         /// </summary>
         private static int _iMsWordRetryDelay = FfcConfiguration.FfcMsWordRetryDelay; 

        // Registers an OLE message filter and returns the previous one.
        [DllImport("ole32.dll")]
        private static extern int CoRegisterMessageFilter(IMessageFilter lpMessageFilter, out IMessageFilter lplpMessageFilter);

        // Registers a message filter.
        internal MessageFilter()
        {
            //
            // Save the previous message filter.
            //
            disposed = false;
            int hr;
            try
            {
                hr = CoRegisterMessageFilter(this, out oldFilter);
            }
            catch (DllNotFoundException e)
            {
                // No OLE (not Windows): nothing is registered; logged as Dispose logs a failed revoke.
                Utility.LogException(e, "Dealproof");
                disposed = true;
                return;
            }

            if (hr != 0)
            {
                throw new Exception("Bad hr returned in MessageFilter constructor: " + hr.ToString());
            }
        }

        // Revokes the registration of message filter.
        ~MessageFilter()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (!disposed)
            {
                IMessageFilter dummy;
                // This puts back the filter saved at construction. If that was null, this removes
                // the registration.
                int hr = CoRegisterMessageFilter(oldFilter, out dummy);
                if (hr != 0)
                {
                    Utility.LogException(new Exception("Bad hr returned in Dispose of MessageFilter: " + hr.ToString()), "Dealproof");
                }
                disposed = true;
                GC.SuppressFinalize(this);
            }
        }

        int IMessageFilter.HandleInComingCall(
          int dwCallType, System.IntPtr threadIDCaller, int dwTickCount, System.IntPtr lpInterfaceInfo)
        {
            //
            // Call back the old message filter here, if any.
            //
            if (oldFilter != null)
            {
                // A previous filter takes precedence, so the retry-later branch applies only when
                // there was none.
                return oldFilter.HandleInComingCall(
                  dwCallType, threadIDCaller, dwTickCount, lpInterfaceInfo);
            }
            else if (dwCallType == CALLTYPE_TOPLEVEL_CALLPENDING)
            {
                //
                // The call was rejected. Retry.
                //
                return SERVERCALL_RETRYLATER;
            }
            return SERVERCALL_ISHANDLED;
        }

        // Implement the IOleMessageFilter interface.
        int IMessageFilter.RetryRejectedCall(
          System.IntPtr threadIDCallee, int dwTickCount, int dwRejectType)
        {
            // COM treats the return as a delay in milliseconds: below 100 retries at once, 100 or
            // more waits that long, and -1 cancels the call. So the configured value controls how
            // the rejected call is handled.
            return _iMsWordRetryDelay;
        }

        int IMessageFilter.MessagePending(
          System.IntPtr threadIDCallee, int dwTickCount, int dwPendingType)
        {
            //
            // Call back the old message filter here, if any.
            //
            if (oldFilter != null)
            {
                return oldFilter.MessagePending(
                  threadIDCallee, dwTickCount, dwPendingType);
            }
            // Keep waiting without dispatching the pending message.
            return PENDINGMSG_WAITNOPROCESS;
        }
    }
}
