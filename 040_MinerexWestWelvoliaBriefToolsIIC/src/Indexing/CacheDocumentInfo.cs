/*
 * Holds one cached document record, which can be built from a DataRow, an XML node or plain
 * values. Every constructor goes through init, and State exposes the stored int as a
 * DocumentState.
 */
using System;
using System.Data;
using System.Xml;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing
{
	internal class CacheDocumentInfo
	{
		public string document_id;
		public string collection_id;
		/// <summary>
		/// Kept as a raw int, and State casts it without checking it against the enum.
		/// </summary>
		public int state;
		public string name;
		public string author;
		public DateTime modified_date;
		public DateTime created_date;
		public int size;
		public DateTime last_indexed_date;
		public bool stale;
		public string error_info;
        public bool _excluded;
		/// <summary>
		/// The stale flag comes from st, not from the row. Each column is cast directly, so a
		/// DBNull throws InvalidCastException.
		/// </summary>
		public CacheDocumentInfo(DataRow r, bool st)
		{
			init((string)r["document_id"],
				(string)r["collection_id"], (int)r["state"],
				(string)r["name"], (string)r["author"],
				(DateTime)r["modified_date"], (DateTime)r["created_date"],
				(int)r["size"], (DateTime)r["last_indexed_date"],
                st, (bool)r["excluded"], (string)r["error_info"]);
		}
		/// <summary>
		/// XML records always get state 0 and an empty error_info. The dates, size and excluded
		/// flag are parsed with the current culture and throw on malformed text.
		/// </summary>
		public CacheDocumentInfo(XmlNode n)
		{
			init(n.Attributes["did"].Value, n.Attributes["cid"].Value,
				0, n.Attributes["name"].Value, n.Attributes["author"].Value,
				DateTime.Parse(n.Attributes["moddate"].Value), DateTime.Parse(n.Attributes["createdate"].Value),
				int.Parse(n.Attributes["size"].Value), DateTime.Parse(n.Attributes["lid"].Value),
				false, Boolean.Parse(n.Attributes["excluded"].Value), "");
		}
		public CacheDocumentInfo(string did, string cid, int s, string n, string a,
			DateTime md, DateTime cd, int sz, DateTime lid, bool st, bool excluded, string err)
		{
			init(did, cid, s, n, a, md, cd, sz, lid, st, excluded, err);
		}
		private void init(string did, string cid, int s, string n, string a,
			DateTime md, DateTime cd, int sz, DateTime lid, bool st, bool excluded, string err)
		{
			document_id = did;
			collection_id = cid;
			state = s;
			name = n;
			author = a;
			modified_date = md;
			created_date = cd;
			size = sz;
			last_indexed_date = lid;
			stale = st;
			error_info = err;
            _excluded = excluded;
		}
		public DocumentState State
		{
			get
			{
				return (DocumentState)state;
			}
		}
	}
}
