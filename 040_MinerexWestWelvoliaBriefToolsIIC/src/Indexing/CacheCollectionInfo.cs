/*
 * Holds one cached collection record, which can be built from a DataRow, an XML node or plain
 * values. Every constructor goes through init.
 */
using System;
using System.Data;
using System.Xml;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing
{
	internal class CacheCollectionInfo
	{
		public string collection_id;
		public string name;
		public string originator_id;
		public string originator_name;
		public DateTime last_indexed_date;
		public bool stale;
		public CacheCollectionInfo(DataRow dr)
		{
			// Each column is cast directly, so a DBNull in any of them throws
			// InvalidCastException.
			init((string)dr["collection_id"], (string)dr["name"], (string)dr["originator_id"], (string)dr["originator_name"], (DateTime)dr["last_indexed_date"], (bool)dr["stale"]);
		}
		public CacheCollectionInfo(XmlNode n)
		{
			// The "password" attribute goes into originator_id and "username" into
			// originator_name. lid is parsed with the current culture, and stale is always false.
			init(n.Attributes["cid"].Value, n.Attributes["name"].Value, n.Attributes["password"].Value, n.Attributes["username"].Value, DateTime.Parse(n.Attributes["lid"].Value), false);
		}
		public CacheCollectionInfo(string ci, string n, string oi, string on, DateTime lid, bool s)
		{
			init(ci, n, oi, on, lid, s);
		}
		private void init(string ci, string n, string oi, string on, DateTime lid, bool s)
		{
			collection_id = ci;
			name = n;
			originator_id = oi;
			originator_name = on;
			last_indexed_date = lid;
			stale = s;
		}
	}
}
