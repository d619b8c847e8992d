/*
 * Chains several enumerators into one sequence, yielding their elements in the order the
 * enumerators were passed in. An outer enumerator over the list marks which inner enumerator is
 * current. MoveNext advances that inner one and, once it is exhausted, moves the outer one on,
 * skipping any empty inner enumerators.
 */
using System.Collections.Generic;

namespace Minerex.West.Welvolia.BriefToolsII.Utilities.Common
{
    public class ChainedEnumerator<T> : IEnumerator<T>
    {
        public ChainedEnumerator(params IEnumerator<T>[] enumerators)
        {
            _enumeratorList = new List<IEnumerator<T>>();
            _enumeratorList.AddRange(enumerators);

            _enumeratorListEnumerator = _enumeratorList.GetEnumerator();
            _initialized = false;
        }

        /// <summary>
        /// Moves the outer enumerator forward until an inner one yields an element, leaving both
        /// positioned on it. Returns false if every inner enumerator is empty or none were given.
        /// </summary>
        private bool MoveToFirstElement()
        {
            while (_enumeratorListEnumerator.MoveNext())
            {
                if (_enumeratorListEnumerator.Current.MoveNext())
                    return true;
            }
            return false;
        }

        #region IEnumerator<T> Members

        public T Current
        {
            get
            {
                // Reads from whichever inner enumerator the outer one is on, so it is meaningful
                // only after MoveNext returned true.
                return _enumeratorListEnumerator.Current.Current;
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            foreach (IEnumerator<T> enumerator in _enumeratorList)
            {
                enumerator.Dispose();
            }
            return;
        }

        #endregion

        #region IEnumerator Members

        object System.Collections.IEnumerator.Current
        {
            get
            {
                return _enumeratorListEnumerator.Current.Current;
            }
        }

        public bool MoveNext()
        {
            if (!_initialized)
            {
                _initialized = true;
                return MoveToFirstElement();
            }

            // Example: with chains [1,2] and [3], the third call gets false here, and the loop
            // below then moves to the second chain and yields 3.
            if (_enumeratorListEnumerator.Current.MoveNext())
                return true;
            // loop through these just in case previous enumerator was empty for some reason
            while (_enumeratorListEnumerator.MoveNext())
            {
                if (_enumeratorListEnumerator.Current.MoveNext())
                    return true;
            }

            return false;
        }

        public void Reset()
        {
            _enumeratorListEnumerator.Reset();
            foreach (IEnumerator<T> enumerator in _enumeratorList)
            {
                enumerator.Reset();
            }
            // Clearing the flag makes the next MoveNext start again from the first inner
            // enumerator.
            _initialized = false;
        }


        #endregion

        private List<IEnumerator<T>> _enumeratorList;
        private IEnumerator<IEnumerator<T>> _enumeratorListEnumerator;

        private bool _initialized;

    }
}
