/*
 * Keeps an ordered in-memory list of Document objects, identified by full path, and can also check
 * the host application's own open documents. Add builds a Document and uses Find to return any
 * existing entry with the same path instead of storing a second copy. Find, Remove and GetIndex
 * match paths by exact, case-sensitive string equality. Most members log any exception through
 * DpUtil and then rethrow it, so callers still see the original error.
 */
using System;
using Minerex.West.Dealproof.Utilities;
using Minerex.West.Welvolia.Integration;
using System.Collections;


namespace Minerex.West.Dealproof.DealproofBackend
{

	/// <summary>
	/// Summary description for Documents.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class Documents : System.MarshalByRefObject, IWordDocuments
	{
		private Dealproof _dealproof;
		private Host _host;
		/// <summary>
		/// Holds Document instances; Add puts a main document at index 0 once the list has any
		/// entries.
		/// </summary>
		private ArrayList _documents;

		// returns an instance of the Document class
		public IWordDocument this[int i]
		{
			get
			{
				try
				{
					// An index outside 0..Count-1 makes the ArrayList throw, which is logged and
					// rethrown here.
					return (Document) _documents[i];
				}
				catch(Exception e)
				{
					DpUtil.LogException(e);
					throw;
				}
			}

		}

		public int Count
		{
			get
			{
				return _documents.Count;
			}
		}

		public string Stam
		{
			get { return "Stam WP"; }
		}

		public Documents(Dealproof dealproof, Host host)
		{
			try
			{
				_documents = new ArrayList();

				_dealproof = dealproof;
				_host = host;
			}
			catch(Exception e)
			{
				DpUtil.LogException(e);
				throw;
			}
		}

		// add to both Documents and WordEditor
		public IWordDocument Add(string sFullPathDoc, string sFullPathDocMain, bool bIsMainDoc, int iXmlRefId, string sFileName, string sMainFileName)
		{
			try
			{
				// The new Document is built before the duplicate check, so its constructor runs
				// even when an existing entry ends up being returned.
				Document document = new Document(_dealproof, _host, sFullPathDoc, sFullPathDocMain, bIsMainDoc, iXmlRefId, sFileName, sMainFileName);	

				Document doc = (Document) this.Find(document.FullPathDoc);
			
				// if this exact document was not found, add it
              	if (doc == null)
                {
                	// A main document takes slot 0 by replacing whatever was there, so the count
                	// stays the same: adding main M to [A, B] gives [M, B] and drops A. On an
                	// empty list it is simply appended.
                	if (bIsMainDoc && _documents.Count>0)
                	{ 
                		_documents.RemoveAt(0);
                		_documents.Insert(0, document);
                	}
                	else
                	{
                    	_documents.Add(document);
                	}
                }
              	else
                {
              		// The caller gets the stored instance, and the newly built object is
              		// discarded.
              		document = doc;
                }

				return document;
			}
			catch(Exception e)
			{
				DpUtil.LogException(e);
				throw;
			}
		}

		// return one if found

		public IWordDocument Find(string sFullPathDoc)
		{
			Document doc = null;
			Document foundDoc = null;

			try
			{
				for (int i = 0; i < _documents.Count; i++)
				{
					doc = (Document)_documents[i];

					if (doc.FullPathDoc == sFullPathDoc)
					{
						foundDoc = doc;	
						break;
					}
				}

				// Returns null when no path matches, which Add relies on to decide whether to
				// store the new document.
				return foundDoc;
			}
			catch(Exception e)
			{
				DpUtil.LogException(e);
				throw;
			}
		}

		public void Remove(string sFullPathDoc)
		{
			Document doc = null;
			try
			{
				for (int i = 0; i < _documents.Count; i++)
				{
					doc = (Document)_documents[i];
					if (doc.FullPathDoc == sFullPathDoc)
					{
						// The loop keeps going after a removal and checks the rest of the list.
						this.RemoveAt(i);
					}
				}
			}
			catch(Exception e)
			{
				DpUtil.LogException(e);
				throw;
			}
		}

		public void RemoveAt(int i)
		{
			try
			{
				Document doc = (Document) _documents[i];
				_documents.RemoveAt(i);
			}
			catch(Exception e)
			{
				DpUtil.LogException(e);
				throw;
			}
		}

		public bool IsDocOpen(string sFullPathDoc)
		{
			bool retVal = false;
			try
			{
				// Searches the host's document collection, not _documents, so this reports what is
				// open in the host even if it was never added here.
				foreach (Minerex.West.Welvolia.Integration.Document document in _host.Documents)
				{
					string tDoc =  document.FullName;
					if (document.FullName == sFullPathDoc)
					{
						retVal = true;
						break;
					}						
				}
			}
			catch(Exception e)
			{
				DpUtil.LogException(e);
				throw;
			}

			return retVal;
		}

		public int GetIndex(IWordDocument doc)
		{
			try
			{
				int index = 0;
				for (; index < _documents.Count; index++)
				{
					Document lstrDoc = (Document) _documents[index];
					if (doc.FullPathDoc == lstrDoc.FullPathDoc)
					{
						break;
					}
				}
				// When nothing matches, the loop ends with index equal to Count, so callers get
				// Count rather than -1 for an unknown document.
				return index;
			}
			catch(Exception e)
			{
				DpUtil.LogException(e);
				throw;
			}
		}
	}
}
