/*
 * Signals formatting errors such as a too-narrow width; the helper catches it and keeps the
 * message.
 */
using System;

namespace VALTEBEX.VELROVEX.Analyzer.SgmFormatter
{
    internal sealed class DPSGMException : ApplicationException
    {
        private string ExceptionMessage { get; set; }
        public DPSGMException(string excmsg)
            : base(excmsg)
        {
            ExceptionMessage = excmsg;
        }
    }
}
