/*
 * Static helpers for Hashtable and DataRow data: they copy a row into a name-to-value table, take
 * a table's keys as arrays, get a collection's first element and merge two tables.
 */
using System;
using System.Data;
using System.Collections;

namespace Minerex.West.FileConverter.FfcWom2003
{
	internal class Dat
	{
		internal static Hashtable GetRowData( DataColumnCollection theColumns, DataRow theData ) {
			Hashtable result = new Hashtable();
			foreach ( DataColumn column in theColumns )
				result.Add( column.ColumnName, theData[ column.ColumnName ] );
			return result;
		}

		internal static object[] GetKeys( Hashtable theData ) {
			object[] res = new object[ theData.Count ];
			theData.Keys.CopyTo( res, 0 );
			return res;
		}

		/// <summary>
		/// Every key must be a string, or copying into the string array fails.
		/// </summary>
		internal static string[] GetStringKeys( Hashtable theData ) {
			string[] res = new string[ theData.Count ];
			theData.Keys.CopyTo( res, 0 );
			return res;
		}

		/// <summary>
		/// Returns null both for an empty collection and when the first element is itself null.
		/// </summary>
		internal static object GetFirst( IEnumerable theCollection ) {
			IEnumerator etor = theCollection.GetEnumerator();
			return ( etor.MoveNext() ? etor.Current : null );
		}

		/// <summary>
		/// Entries already in theTable1 win, so merging {a:1} with {a:2,b:3} gives {a:1,b:3}. A
		/// null or empty theTable1 is replaced by a shallow clone of theTable2.
		/// </summary>
		internal static void Merge( ref Hashtable theTable1, Hashtable theTable2 ) {
			if ( theTable2 == null )
				return;
			if ( theTable1 == null || theTable1.Count == 0 )
				theTable1 = ( Hashtable ) theTable2.Clone();
			else
				foreach ( object key in theTable2.Keys )
					if ( ! theTable1.Contains( key ) )
						theTable1.Add( key, theTable2[ key ] );
		}

	}
}
