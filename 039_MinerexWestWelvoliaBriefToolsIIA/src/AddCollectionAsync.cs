using System;
using System.Threading;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing;

namespace Minerex.West.Welvolia.BriefToolsII.AdminTool
{
    /// <summary>
    /// Adds a collection on a worker thread and signals the caller's wait handle when done; the
    /// new collection is then in Result, or the failure in Exception.
    /// </summary>
    public class AddCollectionAsync
    {
        public Exception Exception { get; private set; }
        public IIndexCollection Result { get; private set; }

        public static AddCollectionAsync AddCollection(EventWaitHandle done, BriefToolsServiceWrapper wrapper, string folder)
        {
            var add = new AddCollectionAsync();
            new Thread(() =>
            {
                try
                {
                    add.Result = wrapper.AddCollectonToIndex(folder);
                }
                catch(Exception ex)
                {
                    add.Exception = ex;
                }
                done.Set();
            }) { IsBackground = true }.Start();
            return add;
        }
    }
}
