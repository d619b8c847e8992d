// Stand-in for the shared framework's wrapper of a script host's callback (a JScript function passed over COM,
// or a managed delegate), called with a list of arguments.
using System;
using System.Reflection;

namespace Minerex.West.Welvolia
{
    public class JavascriptCallable
    {
        private readonly object _callback;

        public JavascriptCallable(object callback) { _callback = callback; }

        public object CallMultiParam(object[] args)
        {
            var d = _callback as Delegate;
            if (d != null) return d.DynamicInvoke(new object[] { args });
            return _callback.GetType().InvokeMember("[DISPID=0]", BindingFlags.InvokeMethod, null, _callback, args);
        }
    }
}

