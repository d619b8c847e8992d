/*
 * Holds strings in a list that can be filled by splitting delimited records, then searched without
 * case, joined and sorted either way. The record constructors pass straight to `AddRec`, so every
 * splitting rule lives there. The two comparer classes at the end supply `SortList`'s descending
 * orders.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public class StringList : List<string>
	{
		#region constructors
		public StringList() : base() { }
		public StringList(IEnumerable<string> list)
		{
			this.AddRange(list);
        }
		public StringList(string aRecord, string aDelimiter) : this(aRecord, aDelimiter, false) { }
		/// <summary>
		/// With no delimiter, `AddRec` splits on single spaces and drops the empty pieces.
		/// </summary>
		public StringList(string aRecord) : this(aRecord, string.Empty, false) { }
		public StringList(string aRecord, string aDelimiter, bool aNoEmpties)
		{
			AddRec(aRecord, aDelimiter, aNoEmpties);
		}
		#endregion

		#region native add & find methods
		public int AddRec(string aRec, string aDelim) { return AddRec(aRec, aDelim, false); }
        public int AddRec(string aRec) { return AddRec(aRec, string.Empty, false); }
		/// <summary>
		/// A null or empty record adds nothing and returns 0. Otherwise it returns the list's total
		/// `Count`, not the number of pieces added.
		/// </summary>
		public int AddRec(string aRec, string aDelim, bool aNoEmpties)
		{
			if(string.IsNullOrEmpty(aRec))
				return 0;

			StringSplitOptions options;
			string[] split;

			// The delimiter is matched as a whole string. With "," and empties kept, "a,,b" adds
			// "a", "" and "b".
			if(!String.IsNullOrEmpty(aDelim))	split = new string[] {aDelim};
			else
			{
				// Empties are always removed on the space fallback, so "a  b" adds only "a" and
				// "b".
				aNoEmpties = true;
				split = new string[] {" "};
			}
			if(aNoEmpties)	options = StringSplitOptions.RemoveEmptyEntries;
			else					options = StringSplitOptions.None;

	        foreach(string str in aRec.Split(split, options))
	            this.Add(str);
			return (Count);
		}
		#endregion

		#region NoCase Sting comparison methods
		public int Find(string aStr) { return this.IndexOf(aStr); }
		/// <summary>
		/// Uses ordinal ignore-case matching and returns the first matching index, or -1. `Find`
		/// matches case-sensitively.
		/// </summary>
		public int FindNoCase(string aStr)
		{
			for(int i = 0; i < Count; i++)
				if(string.Equals(this[i],aStr,StringComparison.OrdinalIgnoreCase)) return i;
			return(-1);
		}
		public bool ContainsNoCase(string aStr) { return !( -1 == FindNoCase(aStr)); }
		#endregion

		#region Join Methods
		public string Join() { return Join(" "); }
        public string Join(string aDelimeter)
        {
            // A null or empty delimiter falls back to a single space.
            if(string.IsNullOrEmpty(aDelimeter))
                aDelimeter = " ";
            StringBuilder sb = new StringBuilder();
            foreach (string s in this)
            {
                // The delimiter is added only after text already exists, so joining "" and "x"
                // with "," gives "x".
                if (sb.Length > 0)
                    sb.Append(aDelimeter);
                sb.Append(s);
            }
            return(sb.ToString());
        }
		#endregion

		#region sorting methods
		public void SortList(bool aAscending) { SortList(aAscending, false); }
		public void SortList() { SortList(true, false); }
		/// <summary>
		/// Ascending sorts use invariant-culture comparers. Descending sorts swap the arguments and
		/// use current-culture comparisons instead.
		/// </summary>
		public void SortList(bool aAscending, bool aIgnoreCase)
		{
			IComparer<string> comparer = null;
			if(aIgnoreCase)
			{
				if(aAscending)	comparer = StringComparer.InvariantCultureIgnoreCase;
				else comparer = new CompareCaseInsensitiveReverse();
			}
			else
				if(aAscending)	comparer = StringComparer.InvariantCulture;
				else comparer = new CompareReverse();
			this.Sort(comparer);
		}
		#endregion

		#region '.net 2 version equivelents
		/// <summary>
		/// Gives -1 when the list is empty.
		/// </summary>
		public int UpperBound { get { return (Count - 1); } }
        /// <summary>
        /// Gives null rather than throwing when the list is empty.
        /// </summary>
        public string Head { get { return(IsEmpty ? null : this[0]); } }
        public bool IsEmpty { get { return ( 0 == Count); } }
		#endregion

	} // class StringList

	#region string comparer objects
    public class CompareReverse : IComparer<string>
    { int IComparer<string>.Compare(string x, string y) { return y.CompareTo(x); }	}

    public class CompareCaseInsensitiveReverse : IComparer<string>
    { int IComparer<string>.Compare(string x, string y) { return new CaseInsensitiveComparer().Compare(y, x); } }
    #endregion

} // namespace VALTEBEX.VELROVEX.Analyzer.Document
