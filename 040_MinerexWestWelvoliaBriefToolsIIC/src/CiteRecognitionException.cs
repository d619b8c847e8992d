/*
 * Builds an internal exception whose Message always starts with a fixed display text chosen from
 * an integer code, followed by the caller's detail text. The code and the bare detail are kept
 * apart so callers can read them through Code and DetailMessage. Constructors that take no code
 * use 0. A serialization constructor restores both fields when the exception is deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition 
{
	internal class CiteRecognitionException : Exception
    {
        private int _code;
        private String _details;

        public CiteRecognitionException(int code, String message, Exception base_exception)
            : base(GetDisplayMessage(code) + message, base_exception)
        {
            _code = code;
            _details = message;
        }

        //important for remoting
        protected CiteRecognitionException(SerializationInfo info, StreamingContext ctx)
            : base(info, ctx)
        {
            // Reads the code and detail back under these two keys; a stream that lacks either key
            // makes this constructor throw.
            _code = info.GetInt32("APErrorCode");
            _details = info.GetString("APDetailedErrorMessage");
        }

        public CiteRecognitionException(int code, String message)
            : base(GetDisplayMessage(code) + message)
        {
            _code = code;
            _details = message;
        }

        public CiteRecognitionException(int code)
            : base(GetDisplayMessage(code))
        {
            _code = code;
            _details = "";
        }

        public CiteRecognitionException(String message)
            : base(GetDisplayMessage(0) + message)
        {
            _code = 0;
            _details = message;
        }

        /// <summary>
        /// The text comes from base_exception.Message, so a null argument fails before the body
        /// runs; DetailMessage stays empty even though the inner text is part of Message.
        /// </summary>
        public CiteRecognitionException(Exception base_exception)
            : base(GetDisplayMessage(0) + base_exception.Message, base_exception)
        {
            _code = 0;
            _details = "";
        }

        public CiteRecognitionException()
            : base(GetDisplayMessage(0))
        {
            _code = 0;
            _details = "";
        }

        public int Code
        {
            get { return _code; }
        }

        public String DetailMessage
        {
            get { return _details; }
        }

        /// <summary>
        /// Only code -1000 has its own text; every other code, including 0, gets the general text.
        /// Both texts end with a space so that appended detail reads as a following sentence.
        /// </summary>
        private static String GetDisplayMessage(int code)
        {
            String message = "General Error.  Please contact 1-800-555-0199. ";

            if (code == -1000)
            {
                message = "Your Caldarel password is not set up for access to this service.  Please contact 1-800-555-0199. ";
            }
            return message;
        }
    }
}
