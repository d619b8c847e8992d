/*
 * Runs requests on the thread pool and merges equal requests through a shared pending list.
 * AddRequest attaches a duplicate to the pending request as a sub, yet still queues every request.
 * Callback removes the request from the list and calls Start, retrying once for wrapped web
 * errors. It records any failure through ExceptionToPropagate, then calls Finish.
 */
using System;
using System.Threading;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using System.Collections;


namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition
{
    public class RequestProcessor
    {
        private BriefToolsLog myLogger = new BriefToolsLog();
        private ArrayList requests;
        /// <summary>
        /// Guards the pending requests list, which AddRequest and the thread-pool callbacks both
        /// change.
        /// </summary>
        private Mutex list_lock;

        public RequestProcessor()
        {
            list_lock = new Mutex();
            list_lock.WaitOne();
            requests = new ArrayList();
            list_lock.ReleaseMutex();
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void AddRequest(Request r)
        {
            list_lock.WaitOne();
            myLogger.LogEntry("Add Request");
            // Contains and IndexOf use Request.Equals, so a match means the same type, Resource
            // and Target.
            if (requests.Contains(r) == false)
            {
                requests.Add(r);
            }
            else
            {
                int index = requests.IndexOf(r);
                Request existing = (Request)requests[index];
                existing.AddSub(r);
            }
            list_lock.ReleaseMutex();
            ThreadPool.QueueUserWorkItem(new WaitCallback(Callback), r);
            myLogger.LogExit("Add Request");
        }

        private void Callback(Object state)
        {
            Request r = (Request)state;
            bool retry = true;
            // Two attempts in total: a first wrapped WebException sets attempts to 1 and retries;
            // a second sets it to 0, stores the exception and ends the loop.
            int attempts = 2;
            list_lock.WaitOne();
            // Removed from the pending list before it starts (each Start signals Finish itself), so
            // later duplicates are no longer merged into it and handed its earlier results.
            requests.Remove(r);
            list_lock.ReleaseMutex();
            while (retry && attempts > 0)
            {
                retry = false;
                try
                {
                    r.Start();
                }
                catch (CiteRecognitionException ex)
                {
                    // Any other inner exception, or none at all, is recorded at once with no
                    // retry.
                    if (ex.InnerException != null)
                    {
                        Type innerType = ex.InnerException.GetType();
                        if (innerType.FullName == "System.Net.WebException")
                        {
                            // network problem, try again
                            attempts--;
                            retry = true;
                            if (attempts == 0)
                            {
                                myLogger.LogError("AddRequest CallBack: " + ex.ToString());
                                r.ExceptionToPropagate = ex;
                            }
                        }
                        else
                        {
                            myLogger.LogError("AddRequest CallBack: " + ex.ToString());
                            r.ExceptionToPropagate = ex;
                        }
                    }
                    else
                    {
                        myLogger.LogError("AddRequest CallBack: " + ex.ToString());
                        r.ExceptionToPropagate = ex;
                    }
                }
                catch (Exception ex)
                {
                    myLogger.LogError("AddRequest CallBack: " + ex.ToString());
                    r.ExceptionToPropagate = ex;
                }
            }
            // Runs whether Start succeeded or failed, so waiters are signalled after an error too;
            // the shown Start overrides also call Finish themselves on success.
            r.Finish();
        }
    }

}
