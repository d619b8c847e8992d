/*
 * Runs a delegate on a worker thread while the calling thread polls it every 100 ms and keeps a
 * ProgressMeter up to date. The work reports progress through Step or StepAbsolute, which only
 * raise CurStep under lock(this). The polling loop replays each new step as a PerformStep call and
 * pumps events through DoEvents, which throws UserCancelledException once the meter reports a
 * cancel. When the work ends, End fills the meter up to MaxSize.
 */
using System.Threading;
using Minerex.West.Welvolia.Integration;
using System;

namespace Minerex.West.Welvolia.BriefToolsII.Utilities.Common.ProgressUtilities
{

    public class ProgressUtility
    {
        private ProgressMeter _progMeter;
        private bool _ended;
        private int _maxSize;
        private bool _maxSizeChanged;
        public int MaxSize
        {
            get 
            { 
                lock(this)
                {
                    return _maxSize;
                }
            }
            set
            {
                lock (this)
                {
                    _maxSize = value;
                    _maxSizeChanged = true;
                    // Setting a new size also restarts the step count at zero.
                    CurStep = 0; //to keep steps up with size
                }
            }
        }
        private int CurStep { get; set; }

        public string Text
        {
            get
            {
                return _progMeter.GetText();
            }
            set
            {
                _progMeter.SetText(value);
            }
        }
        
        public ProgressUtility(ProgressMeter progMeter, int maxSteps, string text)
        {
            _progMeter = progMeter;
            progMeter.SetText(text);
            // This overload sets the meter's size; the two-argument one reads it from the meter
            // instead.
            progMeter.MaxSize = maxSteps;
            _maxSize = maxSteps;
            CurStep = 0;
        }
        
        public ProgressUtility(ProgressMeter progMeter, string text)
        {
            _progMeter = progMeter;
            progMeter.SetText(text);
            CurStep = 0;
            _maxSize = progMeter.MaxSize;
        }

        private BriefToolsLog _log = new BriefToolsLog();

        public object ThreadSafeInvoke(Invoker invoker)
        {
            object _retVal = null;
            Exception _e = null;

            try
            {
                ParameterizedThreadStart paramThreadStart = new ParameterizedThreadStart(
                    delegate(object o) 
                    {
                        try
                        {
                            _retVal = invoker();
                        }
                        catch(Exception ee)
                        {
                            _e = ee;
                        }
                    }
                    );

                Thread t = new Thread(paramThreadStart);
                t.Start(null);
                // Steps already on the meter; the loop below replays only the gap, e.g. 3 shown
                // and CurStep 7 gives four PerformStep calls.
                int tCurStep = this.CurStep;
                for (; ; )
                {
                    // Join returns true once the worker finishes, ending the poll; otherwise it
                    // waits at most 100 ms.
                    if (t.Join(100))
                        break;

                    lock (this)
                    {
                        for (; tCurStep < this.CurStep; tCurStep++)
                            _progMeter.PerformStep();
                        if (_maxSizeChanged)
                            _progMeter.MaxSize = this.MaxSize;
                    }
                    DoEvents();
                }
            }
            finally
            {
                // Runs even when DoEvents throws on cancel, so the meter is filled before the
                // exception leaves this method.
                End();
            }
            // An exception from the delegate is caught on the worker, then logged and thrown again
            // here on the calling thread.
            if (_e != null)
            {
                _log.LogError(_e);
                throw _e;
            }
            return _retVal;
        }


        public delegate object Invoker();
            


        /// <summary>
        /// With MaxSize 10 and CurStep 7 this performs three steps, leaving CurStep at 10; if
        /// CurStep already reaches MaxSize, nothing is stepped.
        /// </summary>
        public void End()
        {
            lock (this)
            {
                while (CurStep < MaxSize)
                {
                    _progMeter.PerformStep();
                    CurStep += 1;
                }
                _ended = true;
            }
        }

        /// <summary>
        /// The lock is held while the meter pumps events, so a Step call from the worker waits
        /// until this returns.
        /// </summary>
        public void DoEvents()
        {
            lock (this)
            {
                _progMeter.DoEvents();
                if (_progMeter.Cancelled())
                    throw new UserCancelledException();
            }
        }

        public void Step()
        {
            lock (this)
            {
                CurStep += 1;
            }
        }

        public void Step(int amnt)
        {
            lock(this)
            {
                CurStep += amnt;
            }
        }

        /// <summary>
        /// Moves the count forward to a target but never back: CurStep 3 and target 8 adds five,
        /// CurStep 9 leaves it unchanged. The nested Step call can take the lock again because lock
        /// is re-entrant on the same thread.
        /// </summary>
        public void StepAbsolute(int amnt)
        {
            lock (this)
            {
                if (CurStep > amnt)
                    return;
                this.Step(amnt - CurStep);
            }
        }
    }
}
