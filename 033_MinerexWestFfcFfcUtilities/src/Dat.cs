using System.Collections;
using System.Data;

namespace Minerex.West.Ffc.FfcUtilities {
	public class Dat {
		public static Hashtable GetRowData(DataColumnCollection theColumns, DataRow theData)
		{
			Hashtable rowData = new Hashtable();
			foreach (DataColumn column in theColumns) {
				// Throws on duplicate column names, since Hashtable.Add rejects repeated keys.
				rowData.Add(column.ColumnName, theData[column.ColumnName]);
			}
			return rowData;
		}

		/// <summary>
		/// get all dictionary keys
		/// </summary>
		/// <param name="theData">the dictionary</param>
		/// <returns>object array</returns>
		public static object[] GetKeys(IDictionary theData) 
		{
			object[] result = new object[theData.Count];
			// Throws InvalidCastException if any key is not a string, in the string variant below.
			theData.Keys.CopyTo(result, 0);
			return result;
		}

		/// <summary>
		/// get all dictionary keys
		/// </summary>
		/// <param name="theData">the dictionary</param>
		/// <returns>string array</returns>
		public static string[] GetStringKeys(IDictionary theData) 
		{
			string[] result = new string[theData.Count];
			theData.Keys.CopyTo(result, 0);
			return result;
		}

		public static object GetFirst(IEnumerable theCollection) 
		{
			IEnumerator iter = theCollection.GetEnumerator();
			if ( ! iter.MoveNext() ) {
				// An empty collection gives null, which cannot be told from a null first item.
				return null;
			}
			return iter.Current;
		}

		/// <summary>
		/// returns true if two tables are equal
		/// </summary>
		/// <param name="t1">
		/// the first table
		/// </param>
		/// <param name="t2">
		/// the second table
		/// </param>
		/// <returns>
		/// true if equal
		/// </returns>
		public static bool Equals(Hashtable t1, Hashtable t2) 
		{
			if ( t1 == null && t2 == null ) {
				return true;
			}
			// The two null checks run first, so Count is only read when both tables exist.
			if ( t1 == null && t2 != null ||
				t1 != null && t2 == null || 
				t1.Count != t2.Count ) {
				return false;
			}
			foreach (DictionaryEntry entry in t1) {
				object value  = entry.Value;
				object value2 = t2[entry.Key];
				// A key present in t1 with a null value makes the tables unequal, as does a null
				// value in t2.
				if ( value == null || value2 == null || ! value.Equals(value2) ) {
					return false;
				}
			}
			// After equal counts and the first loop this check cannot fail, but it keeps the
			// comparison symmetric.
			foreach (DictionaryEntry entry in t2) {
				if ( ! t1.Contains(entry.Key) ) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// selectively copies items from T2 to T1
		/// and does not overwrite existent items of T1
		/// </summary>
		/// <param name="theTable1">
		/// the target table
		/// </param>
		/// <param name="theTable2">
		/// the source table
		/// </param>
		public static void Merge(ref Hashtable theTable1, Hashtable theTable2) 
		{
			if ( theTable2 == null ) {
				return;
			}
			// An empty or null target is replaced by a shallow copy of the source; the caller's
			// reference changes.
			if ( theTable1 == null || theTable1.Count == 0 ) {
				theTable1 = (Hashtable)theTable2.Clone();
				return;
			}
			foreach (object key in theTable2.Keys) {
				if ( ! theTable1.Contains(key) ) {
					theTable1.Add(key, theTable2[key]);
				}
			}
		}

        /// <summary>
        /// adds all items of T2 to T1
        /// </summary>
        /// <param name="theTable1">
        /// the target table
        /// </param>
        /// <param name="theTable2">
        /// the source table
        /// </param>
		public static void Concatenate(ref Hashtable theTable1, Hashtable theTable2) 
		{
			if ( theTable2 == null ) {
				return;
			}
			foreach (DictionaryEntry entry in theTable2) {
				// Unlike Merge, a duplicate key throws, and a null target is not handled.
				theTable1.Add(entry.Key, entry.Value);
			}
		}
	}
}
