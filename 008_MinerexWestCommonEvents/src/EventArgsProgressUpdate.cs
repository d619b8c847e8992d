/*
 * Carries progress event data (a percentage, a message and a reset flag), all set by the
 * constructor and still writable afterwards through their properties.
 */
using System;
using System.Runtime.InteropServices;

namespace Minerex.West.Common.Events
{
    [ComVisible(true)]
    public class EventArgsProgressUpdate : EventArgs
    {
        private int _percentComplete;
        private string _message;
        private bool _resetProgressDialog;

        /// <summary>
        /// Stored as given; nothing here limits it to the range 0 to 100.
        /// </summary>
        public int PercentComplete
        {
            get { return _percentComplete; }
            set { _percentComplete = value; }
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        /// <summary>
        /// Only stored and returned here; no logic in this class acts on it.
        /// </summary>
        public bool ResetProgressDialog
        {
            get { return _resetProgressDialog; }
            set { _resetProgressDialog = value; }
        }

        public EventArgsProgressUpdate(int percentComplete, string message, bool resetProgressDialog)
        {
            _percentComplete = percentComplete;
            _message = message;
            _resetProgressDialog = resetProgressDialog;
        }
    }
}
