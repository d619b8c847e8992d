/*
 * Base class for work items run by RequestProcessor: subclasses supply Start, Resource, Event and
 * their results, while this class handles merging of duplicates. Equal requests can be attached to
 * a running one as subs. Finish hands the parent's Results to every sub and signals their events,
 * and an exception set on a request is pushed down to all of its subs.
 */
using System;
using System.Threading;
using System.Collections;

using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition
{
    public abstract class  Request
    {
        /// <summary>
        /// Holds the requests found equal to this one and attached by AddSub; access is guarded by
        /// locking the list itself.
        /// </summary>
        private ArrayList subs;
        private bool _isSub;
        // a destination for the results of this request
        private ArrayList _parentResults;

        protected Config _config = new Config();
        // a registration of the remote object
        protected BriefToolsServiceProxy _proxy;
        protected Exception _exception_to_propagate;

        protected Request()
        {
            subs = new ArrayList();
            _exception_to_propagate = null;
            _isSub = false;
        }

        public virtual RequestPriority Priority
        {
            get { return RequestPriority.Medium; }
        }

        public virtual RequestMode Mode
        {
            get { return RequestMode.Sync; }
        }

        public virtual  AutoResetEvent Event
        {
            get { return null; }
        }

        public virtual  string Resource
        {
            get { return ""; }
        }

        public virtual string Target
        {
            get { return _proxy.Target; }
        }

        /// <summary>
        /// The base Results returns only the results passed in by a parent, and null for a request
        /// that is not a sub.
        /// </summary>
        public virtual ArrayList Results
        {
            get
            {
                if (!_isSub)
                    return null;
                return _parentResults;
            }
        }

        public virtual BriefToolsServiceProxy Proxy
        {
            set { _proxy = value; }
        }

        /// <summary>
        /// Two requests are equal when they share concrete type, Resource and Target; the base
        /// Target reads _proxy, so Proxy must be set first.
        /// </summary>
        public override bool Equals(object obj)
        {
            Request other = (Request)obj;
            if ((GetType() == other.GetType()) &&
                (other.Resource == Resource) &&
                (other.Target == Target))
                return true;
            else
                return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public virtual void Start()
        {
        }

        /// <summary>
        /// Subs are fed their results and woken before this request's own event is set.
        /// </summary>
        public virtual void Finish()
        {
            NotifySubs();
            if (Event != null)
                Event.Set();
        }

        public void AddSub(Request r)
        {
            r._isSub = true;
            lock (subs)
                subs.Add(r);
        }

        /// <summary>
        /// Each sub's Event must be non-null, since Set is called on it directly; subclasses that
        /// override Results pass their own list to the subs.
        /// </summary>
        public void NotifySubs()
        {
            lock (subs)
            foreach (Object o in subs)
            {
                Request r = (Request)o;
                r._parentResults = Results;
                r.Event.Set();
            }
        }
        public Exception ExceptionToPropagate
        {
            set
            {
                _exception_to_propagate = value;
                if (subs != null)
                {
                    lock (subs)
                    foreach (Object o in subs)
                    {
                        Request r = (Request)o;
                        r.ExceptionToPropagate = value;
                    }
                }
            }
            get { return _exception_to_propagate; }
        }

    }
}
