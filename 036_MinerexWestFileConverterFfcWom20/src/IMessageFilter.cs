using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Minerex.West.FileConverter.FfcWom2003
{
    /// <summary>
    /// IMessageFilter COM interface (IOleMessageFilter), which
    /// can be used to handle rejected COM calls and try the call again.
    /// </summary>
    [ComImport, Guid("00000016-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMessageFilter
    {
        /// <summary>
        /// HandleInComingCall
        /// Called when the program starts a new COM conversation
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int HandleInComingCall(int dwCallType, IntPtr hTaskCaller,
        int dwTickCount, IntPtr lpInterfaceInfo);

        /// <summary>
        /// RetryRejectedCall 
        /// Called when the outgoing COM call failed with a status of either RPC_E_CALL_REJECTED or RPC_E_SERVERCALL_RETRYLATER
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount,
        int dwRejectType);

        /// <summary>
        /// MessagePending 
        /// Called when the outgoing COM call is suspended due to doing a SendMessage
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int MessagePending(IntPtr hTaskCallee, int dwTickCount,
        int dwPendingType);
    }
}
