/*
 * Holds one process-wide instance with a Config, a RequestProcessor and a RequestBuilder. The
 * builder talks to a BriefToolsServiceProxy created from the config's citator and index URLs.
 * CollectionInProcess and DocumentInProcess build requests with Builder and submit them to
 * Processor.
 */
using System.IO.IsolatedStorage;

using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Requests;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing
{
    internal class CommonObjects
    {
        /// <summary>
        /// Created when the class is first used, so the Config is read at that time.
        /// </summary>
        public static readonly CommonObjects Collection = new CommonObjects();

        private RequestBuilder m_request_builder;
        private RequestProcessor m_request_processor;

        private Config m_config;

        private CommonObjects()
        {
            m_config = new Config();
            m_request_processor = new RequestProcessor();
            m_request_builder = new RequestBuilder(new BriefToolsServiceProxy(m_config.CitatorServerURL, m_config.IndexServerURL));
        }

        /// <summary>
        /// After this call, Builder, Processor and Configuration return null. The static instance
        /// is not replaced.
        /// </summary>
        internal void Dispose()
        {
            m_request_builder = null;
            m_request_processor = null;
            m_config = null;
        }

        public RequestBuilder Builder
        {
            get { return m_request_builder; }
        }

        public RequestProcessor Processor
        {
            get { return m_request_processor; }
        }

        public Config Configuration
        {
            get { return m_config; }
        }
    }
}
