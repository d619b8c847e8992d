/*
 * Exception types for missing files. Each passes an AnalyzerStatus code to the AnalyzerException
 * base so callers can tell failure kinds apart. FileNotFound keeps the document path in a private
 * field.
 */
using System;
using System.Runtime.Serialization;

namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
    [Serializable()]
    public class FileNotFound : AnalyzerException
    {
        protected string m_message;
        private string fileName = string.Empty;
        public FileNotFound(string documentFile, string message)
            : base(message, AnalyzerStatus.FileNotFound)
        {
            fileName = documentFile;
        }
    }

    [Serializable()]
    public class AESystemFileNotFoundException : AnalyzerException
    {

        public AESystemFileNotFoundException(string msg)
            : base("AE System files not found: " + msg, AnalyzerStatus.AESystemFileNotFound)
        {
        }

        /// <summary>
        /// Uses the caller's status and an "Analyzer Failure: " prefix instead of the fixed
        /// AESystemFileNotFound status.
        /// </summary>
        public AESystemFileNotFoundException(string msg, AnalyzerStatus status)
            : base("Analyzer Failure: " + msg, status)
        {
        }

        public AESystemFileNotFoundException(string msg, AnalyzerStatus status, Exception ex)
            : base(msg, status, ex)
        {
        }

        /// <summary>
        /// Deserialization constructor that lets this Serializable exception round-trip.
        /// </summary>
        protected AESystemFileNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
