/*
 * Bridges a managed progress event to a callback object supplied from outside, which is called
 * late-bound. Callers subscribe the bridge with AddEventCallback and raise progress with
 * CallEvent. The list of values then reaches MyCallback, which invokes the object's member named
 * call with those values as its arguments. Dispose detaches the handler and drops the object
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Minerex.West.DraftingAssistant.DataAccess
{
    // http://blogs.msdn.com/b/csharpfaq/archive/2004/03/26/target-invocation-exception-what-the.aspx
    // http://stackoverflow.com/questions/1333377/threw-an-exception-from-event-serink-cs-which-i-assume-gets-thrown-back-to

    [ComVisible(true)]
    public class AsyncWrapper : IDisposable
    {
        /// <summary>
        /// Reached only through reflection in MyCallback, so its type is never checked at compile
        /// time.
        /// </summary>
        private object _callbackMethod;
        private bool _cancelled;

        public event Action<List<object>> OnProgressUpdate;

        public AsyncWrapper(object callbackMethod)
        {
            _callbackMethod = callbackMethod;
        }

        #region Property Declarations

        public bool Cancelled { get { return _cancelled; } set { _cancelled = value; } }
        /// <summary>
        /// Each read creates a new delegate to MyCallback. Delegates with the same target and
        /// method compare equal, so the -= in RemoveEventCallback still removes one that was added
        /// earlier.
        /// </summary>
        public Action<List<object>> WrapperCallback { get { return MyCallback; } }

        #endregion

        public void AddEventCallback()
        {
            // Each call adds another subscription, so calling it twice makes every CallEvent
            // invoke the callback twice.
            OnProgressUpdate += WrapperCallback;
        }
        public void RemoveEventCallback()
        {
            OnProgressUpdate -= WrapperCallback;
        }
        public void CallEvent(List<object> parms)
        {
            // With no subscriber the event field is null and the values are dropped silently.
            if (OnProgressUpdate != null)
            {
                OnProgressUpdate(parms);
            }
        }

        private void MyCallback(List<object> parms)
        {
            Type type = _callbackMethod.GetType();
            object[] args = parms.ToArray();

            try
            {
                // A list of three items becomes a three-argument call. Exceptions thrown inside
                // the target arrive wrapped in TargetInvocationException and are caught below.
                type.InvokeMember("call", System.Reflection.BindingFlags.InvokeMethod, null, _callbackMethod, args);
            }
            catch (Exception ex)
            {
                StringBuilder builder = new StringBuilder();
                // Null arguments are skipped, so the values a, null, b are logged as "a, b".
                foreach (var o in args)
                {
                    if (o != null)
                    {
                        builder.Append(builder.Length > 0 ? ", " + o.ToString() : o.ToString());
                    }
                }
                Utilities.DraftingLog.Instance.LogError("Error Invoking callback with args: " + builder.ToString(), ex);
            }
        }


        public void Dispose()
        {
            if (OnProgressUpdate != null)
            {
                RemoveEventCallback();
            }
            if (_callbackMethod != null)
            {
                _callbackMethod = null;
            }
        }
    }
}
