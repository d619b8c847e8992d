/*
 * Copies the fields it needs from a CacheDocumentInfo. IndexThis builds an index request through
 * the shared CommonObjects builder, submits it to the shared processor and waits for it to finish.
 */
using System;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Requests;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing
{
	internal class DocumentInProcess
	{
		private DocumentState _state;
		private string _doc_id;
		private string _col_id;
		private string _name;
		/// <summary>
		/// Copied from the int size field in CacheDocumentInfo.
		/// </summary>
		private long _size;
		private string _author;
        public DocumentInProcess(CacheDocumentInfo cdi)
		{
			_state = cdi.State;
			_name = cdi.name;
			_col_id = cdi.collection_id;
			_doc_id = cdi.document_id;
			_size = cdi.size;
			_author = cdi.author;

		}
		public void IndexThis()
		{
            Request r = CommonObjects.Collection.Builder.Create_IndexDocument(_col_id, _doc_id, _name, _state, false, false, _author);
            CommonObjects.Collection.Processor.AddRequest(r);
            // Blocks the calling thread until the processor signals that the request has
            // completed.
            r.Event.WaitOne();
            Console.Write("");
			// later clean up is in the processor.
		}
		public string Name
		{
			get
			{
				return _name;
			}
		}
		public long Size
		{
			get
			{
				return _size;
			}
		}
	}
}
