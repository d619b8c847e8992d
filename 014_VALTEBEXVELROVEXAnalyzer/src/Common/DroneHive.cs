using System;
using System.Threading;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace VALTEBEX.VELROVEX.Analyzer.Common
{
    /// <summary>
    /// Invokes the actual background worker for processing the XML files
    /// </summary>
    public static class DroneHive
    {
        /// <summary>
        /// Commissions a dispatch of drones against the tasking provided the drones do their thing and kill themselves off sucessfully.
        /// One drone per logical CPU core so as to prevent CPU starving other processes and I/O bound operations.
        /// </summary>
        public static List<Exception> Commission(DroneTaskDelegate droneTaskCallback, object hiveContext)
        {

            { return Commission(Environment.ProcessorCount, droneTaskCallback, hiveContext); }

        }


        /// <summary>
        /// Commissions a dispatch of drones against the tasking provided the drones do their thing and kill themselves off sucessfully.
        /// One per core is default
        /// </summary>
        /// <param name="droneTaskCallback">The tasking callback each drone will execute, drones/threads all use the same callback</param>
        /// <param name="numDrones">Number of drones to bring online against the tasking</param>
        /// <param name="hiveContext">Shared hive context data object accessible by drones to facilitate cooperation across a hive</param>
        public static List<Exception> Commission(int numDrones, DroneTaskDelegate droneTaskCallback, object hiveContext)
        {
            var td = new HiveTaskDescription(numDrones, droneTaskCallback, hiveContext);
            var hive_master = new Thread(td.CommissionDrones);

            // WaitHandle.WaitAll on several handles throws NotSupportedException on an STA thread,
            // so the dispatcher is forced to MTA regardless of the caller's apartment.
            hive_master.SetApartmentState(ApartmentState.MTA);

            hive_master.Start();
            // Join makes Commission synchronous; it returns only after the dispatcher and all
            // drones are done.
            hive_master.Join();

            // Copies the queue into a new list, after Join, so the caller gets a fixed snapshot.
            return new List<Exception>(td.AllExceptions);
        }
    }

    /// <summary>
    /// Facade object which compiles a list of children "like" objects with a shared context and goal
    /// in this case it commands a bunch of drones to work upon the same shared set of files
    /// </summary>
    internal class HiveTaskDescription
    {

        //facade existing only in the context of constructing a dispatcher thread, needn't be shared other than by its constructor
        private readonly int _numDrones;

        public DroneTaskDelegate DroneTaskCallback { get; private set; }
        public object HiveContext { get; private set; } //any old object
        private readonly ConcurrentQueue<Exception> _allExceptions = new ConcurrentQueue<Exception>();
        public ConcurrentQueue<Exception> AllExceptions { get { return _allExceptions; } }


        /// <summary>
        /// Set up the context for a dispatcher whose job it is to command a bunch of drones to dig up errors in each file
        /// </summary>
        public HiveTaskDescription(int numDrones, DroneTaskDelegate droneTaskCallback, object hiveContext)
        {

            this._numDrones = numDrones;
            this.DroneTaskCallback = droneTaskCallback;
            this.HiveContext = hiveContext;

        }

        public void CommissionDrones()
        {


            try
            {

                var allDrones = new ManualResetEvent[_numDrones];
                var droneMap = new Drone[_numDrones];

                //spin up drones to perform the delegated work in the threadpool, then wait until they have all completed
                for (int i = 0; i < _numDrones; i++)
                {
                    allDrones[i] = new ManualResetEvent(false);
                    // All drones share the description's queue, so errors from every thread gather
                    // in one place without locking.
                    var drone = new Drone(i, allDrones[i], AllExceptions);
                    droneMap[i] = drone;

                    // Every drone receives this same description as its state, so all drones run
                    // the one callback against the one shared context.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(drone.ThreadPoolCallback), this);
                }

                // Blocks until every drone has signalled its own event, so AllExceptions is
                // complete once this returns.
                foreach (var doneEvent in allDrones) { doneEvent.WaitOne(); }

            }
            catch (Exception ouch)
            {

                // Failures of the dispatch itself, such as creating events or queueing work, land
                // in the same queue as drone errors, so the caller sees a single list.
                AllExceptions.Enqueue(ouch);
            }

        }
    }

    /// <summary>
    /// Object which provides services it was delegated to accomplish
    /// </summary>
    internal class Drone
    {
        public int DroneId { get; private set; }
        private readonly ManualResetEvent _doneEvent;
        public ConcurrentQueue<Exception> ProcessingExceptions { get; private set; }

        public Drone(int droneId, ManualResetEvent doneEvent, ConcurrentQueue<Exception> exceptions)
        {

            this.DroneId = droneId;
            this._doneEvent = doneEvent;
            this.ProcessingExceptions = exceptions;

        }



        public void ThreadPoolCallback(object threadContext)
        {
            try
            {

                var td = threadContext as HiveTaskDescription;
                // Any state other than a HiveTaskDescription is recorded as an error instead of
                // being run.
                if (td == null) { throw new ArgumentNullException("threadContext"); }

                // The callback gets the shared context and the shared error queue; errors it
                // records itself and errors it throws both end up there.
                td.DroneTaskCallback(td.HiveContext, ProcessingExceptions);
            }
            catch (Exception ouch)
            {

                ProcessingExceptions.Enqueue(ouch);

            }
            // Set sits outside the try so the event is signalled even when the callback throws;
            // otherwise WaitAll in CommissionDrones would block forever.
            _doneEvent.Set();
        }
    }
}
