/*
 * Carries a message and a raw status. The message is kept in ExceptionMessage, not the base
 * message, so the helper reads that property.
 */
using System;

namespace VALTEBEX.VELROVEX.Analyzer.PhraseEngine
{
    internal sealed class PhraseEngineException : ApplicationException
    {
        public string ExceptionMessage { get; set; }
        public PhraseEngineRawStatus PhraseEnginestatus { get; set; }
        public PhraseEngineException(string exceptionMsg, PhraseEngineRawStatus status)
        {
            ExceptionMessage = exceptionMsg;
            PhraseEnginestatus = status;
        }
    }
}
