/*
 * Turns values into display text, and parses a few text forms back, using a fixed en-US culture
 * and fixed date patterns so the output does not depend on the machine's regional settings. The
 * general ToString(object) dispatches on the runtime type to the array, collection, date, color
 * and table renderers. Those renderers call back into it for each element, so nested collections
 * render recursively. Null and DBNull become empty strings in the date methods and angle-bracket
 * markers such as <null> in the collection renderers. Key/value containers go through
 * KeyValueToString, which expands nested tables and dictionaries in labelled details blocks.
 */
using System;
using System.Globalization;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.Data;

namespace Minerex.West.Ffc.FfcUtilities
{
    public class Formats
    {
        /// <summary>
        /// A CultureInfo created with new is writable, and DateFormatInfo relies on that when it
        /// assigns ShortDatePattern; a read-only culture would throw InvalidOperationException
        /// there.
        /// </summary>
        private static CultureInfo ourCulture = new CultureInfo("en-US");
        private static DateTimeFormatInfo ourDateFormatInfo = ourCulture.DateTimeFormat;

        /// <summary>
        /// A two-digit day, the en-US three-letter month abbreviation and a four-digit year, joined
        /// by hyphens; the date-time pattern below adds a 24-hour time to it.
        /// </summary>
        private static string ourDateFormatPattern = "dd-MMM-yyyy";
        private static string ourDateTimeFormatPattern = ourDateFormatPattern + " HH:mm:ss";
        /// <summary>
        /// The sortable patterns run from the most to the least significant field at fixed width,
        /// so for four-digit years the text sorts in the same order as the instants it stands for.
        /// The time part uses hyphens, not colons.
        /// </summary>
        private static string ourDateTimeFormatSortablePattern = "yyyy-MM-dd HH-mm-ss";
        private static string ourDateFormatSortablePattern = "yyyy-MM-dd";

        public static DateTimeFormatInfo DateFormatInfo
        {
            // Sets the short date pattern on the shared instance again at each access, so
            // ParseDate parses against dd-MMM-yyyy even if other code has changed the object
            // returned earlier.
            get
            {
                // Just in case it has been changed since
                ourDateFormatInfo.ShortDatePattern = DateFormat;
                return ourDateFormatInfo;
            }
        }
        public static CultureInfo Culture { get { return ourCulture; } }

        public static string DateFormat { get { return ourDateFormatPattern; } }
        public static string DateTimeFormat { get { return ourDateTimeFormatPattern; } }
        public static string DateTimeSortableFormat { get { return ourDateTimeFormatSortablePattern; } }
        public static string DateSortableFormat { get { return ourDateFormatSortablePattern; } }

        /// <summary>
        /// Takes boxed values, so null and DBNull both give an empty string; any other value that
        /// is not a DateTime throws InvalidCastException at the cast.
        /// </summary>
        public static string ToDateString(object theDate)
        {
            return IsNull(theDate) ? "" : ((DateTime)theDate).ToString(DateFormat, Culture);
        }
        public static string ToDateTimeString(object theTime)
        {
            return ToDateTimeString(theTime, false);
        }
        public static string ToDateTimeString(object theTime, bool theWithMs)
        {
            if (IsNull(theTime)) return "";
            DateTime dt = (DateTime)theTime;
            // Milliseconds are added by hand because the base pattern has no fractional part; a
            // value with 7 ms gets the suffix .007.
            return dt.ToString(DateTimeFormat, Culture) + (theWithMs ? "." + String.Format("{0:000}", ((DateTime)theTime).Millisecond) : "");
        }
        public static string ToDateTimeSortableString(object theTime)
        {
            return ToDateTimeSortableString(theTime, false);
        }
        public static string ToDateTimeSortableString(object theTime, bool theWithMs)
        {
            if (IsNull(theTime)) return "";
            DateTime dt = (DateTime)theTime;
            return dt.ToString(DateTimeSortableFormat, Culture) + (theWithMs ? "." + String.Format("{0:000}", ((DateTime)theTime).Millisecond) : "");
        }
        public static string ToDateSortableString(object theTime)
        {
            return IsNull(theTime) ? "" : ((DateTime)theTime).ToString(DateSortableFormat, Culture);
        }
        /// <summary>
        /// Returns a boxed DateTime, or null when Str.IsEmpty accepts the input. DateTime.Parse is
        /// lenient: it uses DateFormatInfo's patterns and month names but also accepts other
        /// layouts it can recognise, and it throws FormatException when nothing matches.
        /// </summary>
        public static object ParseDate(String theDate)
        {
            if (Str.IsEmpty(theDate)) return null;
            return DateTime.Parse(theDate, DateFormatInfo);
        }


        /// <summary>
        /// Strips one optional 0x, 0X, x or X prefix because NumberStyles.HexNumber does not accept
        /// a prefix. For example, 0x1F becomes 1F and parses to 31. Eight digits fill all 32 bits,
        /// so FFFFFFFF parses to -1 rather than overflowing.
        /// </summary>
        public static int ParseHex(String theStr)
        {
            if (theStr.StartsWith("0x") || theStr.StartsWith("0X"))
                theStr = theStr.Substring(2);
            else if (theStr.StartsWith("x") || theStr.StartsWith("X"))
                theStr = theStr.Substring(1);
            return Int32.Parse(theStr, NumberStyles.HexNumber);
        }
        /// <summary>
        /// Wraps the elements in L-List: ( ... ) with semicolons between them, and renders each one
        /// through ToString(object) so that nested values expand too.
        /// </summary>
        public static string LinkedListToString(LinkedList theData)
        {
            if (theData == null) return "<null>";
            if (theData.Count == 0) return "<empty>";

            StringWriter str = new StringWriter();
            str.Write("L-List: (");
            bool first = true;
            foreach (Object o in theData)
            {
                if (!first) str.Write("; ");
                str.Write(ToString(o));
                first = false;
            }

            str.Write(")");
            return str.ToString();
        }
        public static string ArrayListToString(ArrayList theData)
        {
            return ArrayListToString(theData, "; ");
        }
        /// <summary>
        /// Unlike the linked-list form, this writes no header or brackets, only the elements joined
        /// by theDelim. With the default delimiter, an ArrayList of 1, null and "x" gives 1;
        /// &lt;null&gt;; x.
        /// </summary>
        public static string ArrayListToString(ArrayList theData, String theDelim)
        {
            if (theData == null) return "<null>";
            if (theData.Count == 0) return "<empty>";

            StringWriter str = new StringWriter();

            bool first = true;
            foreach (Object o in theData)
            {
                if (!first) str.Write(theDelim);
                str.Write(ToString(o));
                first = false;
            }

            return str.ToString();
        }
        /// <summary>
        /// Writes a header line and then one Key/Val block per entry through KeyValueToString.
        /// Hashtable enumeration order is unspecified, so the order of entries in the output can
        /// vary.
        /// </summary>
        public static String HashtableToString(Hashtable theData)
        {
            if (theData == null) return "<null>";
            if (theData.Count == 0) return "<empty>";

            StringWriter str = new StringWriter();
            str.WriteLine("Hashtable: ");

            foreach (DictionaryEntry entry in theData)
            {
                str.Write(KeyValueToString(entry.Key, entry.Value));
            }

            return str.ToString();
        }
        public static String NavValCollectionToString(NameValueCollection theData)
        {
            if (theData == null) return "<null>";
            if (theData.Count == 0) return "<empty>";

            StringWriter str = new StringWriter();
            str.WriteLine("Name/Val Collection: ");

            // The NameValueCollection indexer joins several values stored under one key with
            // commas, so each key produces a single Key/Val line.
            foreach (String key in theData.Keys)
            {
                str.Write(KeyValueToString(key, theData[key]));
            }
            return str.ToString();
        }
        public static String ColorToString(System.Drawing.Color theColor)
        {
            // The components are bytes, so N0 never adds group separators; pure red renders as
            // 255,0,0. The alpha channel is not included.
            return string.Format("{0:N0},{1:N0},{2:N0}", theColor.R, theColor.G, theColor.B);
        }
        /// <summary>
        /// Same layout as HashtableToString, but a SortedList enumerates in key order, so the
        /// output order is deterministic.
        /// </summary>
        public static String SortedListToString(SortedList theData)
        {
            if (theData == null) return "<null>";
            if (theData.Count == 0) return "<empty>";

            StringWriter str = new StringWriter();
            str.WriteLine("Sorted List: ");

            foreach (DictionaryEntry entry in theData)
            {
                str.Write(KeyValueToString(entry.Key, entry.Value));
            }
            return str.ToString();
        }
        /// <summary>
        /// A table that has columns but no rows renders as &lt;empty&gt;. Otherwise each row gets a
        /// zero-based row#: header, followed by one Key/Val line per column, looked up by column
        /// name.
        /// </summary>
        public static String DataTableToString(DataTable theData)
        {
            if (theData == null) return "<null>";
            if (theData.Rows.Count == 0) return "<empty>";

            StringWriter str = new StringWriter();
            str.WriteLine("Data Table: ");
            DataColumnCollection cols = theData.Columns;
            int row = 0;
            foreach (DataRow r in theData.Rows)
            {
                str.WriteLine("row#: {0}", row++);
                foreach (DataColumn c in cols)
                {
                    str.Write(KeyValueToString(c.ColumnName, r[c.ColumnName]));
                }
            }
            return str.ToString();
        }
        /// <summary>
        /// Renders one entry as a Key/Val line. String keys and values are printed as they are.
        /// Other values get their ToString text followed by the runtime type name in parentheses,
        /// and a null value prints as &lt;null&gt;.
        /// </summary>
        static String KeyValueToString(object theKey, object theVal)
        {
            String key = theKey as String;
            String val = theVal as String;
            StringWriter str = new StringWriter();

            DataTable tab = theVal as DataTable;
            Hashtable hashTable = theVal as Hashtable;
            SortedList sortedList = theVal as SortedList;
            NameValueCollection navCollection = theVal as NameValueCollection;

            // Multi-line containers appear as the placeholder nested data on the Key/Val line and
            // are then expanded between "<key> details" and End of details by the matching
            // renderer. For a Hashtable value under key a, the line reads Key: a, Val: nested data
            // (System.Collections.Hashtable). ArrayList values are not in this set, so they render
            // inline on the same line.
            Boolean complexVal = (tab != null || hashTable != null || sortedList != null || navCollection != null);
            if (key == null)
                key = ToString(theKey) + " (" + theKey.GetType().ToString() + ")";
            if (val == null)
            {
                if (theVal != null)
                {
                    val = (complexVal ? "nested data" : ToString(theVal)) + " (" + theVal.GetType().ToString() + ")";
                }
                else
                {
                    val = "<null>";
                }
            }

            str.WriteLine("Key: {0}, Val: {1}", key, val);
            if (tab != null)
            {
                str.WriteLine(key + " details");
                str.WriteLine(DataTableToString(tab));
                str.WriteLine("End of details");
            }
            else if (hashTable != null)
            {
                str.WriteLine(key + " details");
                str.WriteLine(HashtableToString(hashTable));
                str.WriteLine("End of details");
            }

            else if (sortedList != null)
            {
                str.WriteLine(key + " details");
                str.WriteLine(SortedListToString(sortedList));
                str.WriteLine("End of details");
            }

            else if (navCollection != null)
            {
                str.WriteLine(key + " details");
                str.WriteLine(NavValCollectionToString(navCollection));
                str.WriteLine("End of details");
            }
            return str.ToString();
        }

        /// <summary>
        /// The order of the tests matters. string[] is checked before object[] because array
        /// covariance lets a string[] match the object[] cast, which would switch its delimiter
        /// from a comma to a colon. Arrays of value types, such as int[], never match object[].
        /// </summary>
        public static String ToString(object o)
        {
            if (o == null) return "<null>";
            if (o == DBNull.Value) return "<db null>";

            ArrayList arrayList = o as ArrayList;
            if (arrayList != null) return ArrayListToString(arrayList);

            String[] strArray = o as String[];
            if (strArray != null) return ToString(strArray, ",");

            double[] doubleArray = o as double[];
            if (doubleArray != null) return ToString(doubleArray, ",");

            float[] floatArray = o as float[];
            if (floatArray != null) return ToString(floatArray, ",");

            int[] intArray = o as int[];
            if (intArray != null) return ToString(intArray, ";");

            bool[] boolArray = o as bool[];
            if (boolArray != null) return ToString(boolArray, "|");

            byte[] byteArray = o as byte[];
            if (byteArray != null) return ToString(byteArray, 0, byteArray.Length);

            object[] objArray = o as object[];
            if (objArray != null) return ToString(objArray, ":");

            // A DateTime whose time of day is exactly midnight prints as a date only; any other
            // value prints with its time and milliseconds.
            if (o.GetType() == typeof(System.DateTime))
            {
                DateTime dt = (DateTime)o;
                bool hasTime = ((dt.Hour != 0) || (dt.Minute != 0) || (dt.Second != 0) || (dt.Millisecond != 0));
                if (!hasTime) return ToDateString(dt);
                return ToDateTimeString(dt, true);
            }

            Hashtable hashTable = o as Hashtable;
            if (hashTable != null) return HashtableToString(hashTable);

            SortedList sortedList = o as SortedList;
            if (sortedList != null) return SortedListToString(sortedList);

            NameValueCollection navCollection = o as NameValueCollection;
            if (navCollection != null) return NavValCollectionToString(navCollection);

            DataTable tab = o as DataTable;
            if (tab != null) return DataTableToString(tab);

            LinkedList linkedList = o as LinkedList;
            if (linkedList != null) return LinkedListToString(linkedList);

            if (o.GetType() == typeof(System.Drawing.Color)) return ColorToString((System.Drawing.Color)o);

            // Anything not recognised above, including boxed numbers, falls back to the type's own
            // ToString, which uses the current thread culture.
            return o.ToString();
        }
        /// <summary>
        /// Produces a hex dump. Each group of 16 bytes starts on a new line, so the result begins
        /// with a line break, and is labelled with its 16-slot range counted from theOffset. For 20
        /// bytes the rows are labelled 0000-000F and 0010-001F, and the second row holds four
        /// bytes.
        /// </summary>
        public static String ToString(byte[] theStr, int theOffset, int theLen)
        {
            StringWriter str = new StringWriter();

            for (int start = 0; start < theLen; start += 16)
            {
                str.WriteLine("");
                str.Write(start.ToString("X4") + '-' + (start + 15).ToString("X4") + ": ");
                for (int i = start; (i < start + 16) && (i < theLen); i++)
                    str.Write(theStr[theOffset + i].ToString("X2") + ' ');
            }
            return str.ToString();
        }

        public static String ToString(bool[] theArray, String theDelim)
        {
            StringWriter str = new StringWriter();
            StringBuilder output = new StringBuilder();
            for (int i = 0, len = theArray.Length; i < len; i++)
            {
                if (i > 0)
                    output.Append(theDelim);
                output.Append(theArray[i] ? "true" : "false");
            }
            return output.ToString();
        }
        public static String ToString(int[] theArray, String theDelim)
        {
            StringWriter str = new StringWriter();
            StringBuilder output = new StringBuilder();
            for (int i = 0, len = theArray.Length; i < len; i++)
            {
                if (i > 0)
                    output.Append(theDelim);
                output.Append(theArray[i].ToString());
            }
            return output.ToString();
        }
        public static String ToString(String[] theStrings, String theDelim)
        {
            StringBuilder output = new StringBuilder();
            for (int i = 0, len = theStrings.Length; i < len; i++)
            {
                if (i > 0)
                    output.Append(theDelim);
                output.Append(theStrings[i]);
            }
            return output.ToString();
        }
        /// <summary>
        /// StringBuilder.Append formats each double, and each float in the overload below, with the
        /// current thread culture, not the en-US culture used for dates.
        /// </summary>
        public static String ToString(double[] theDoubles, String theDelim)
        {
            StringBuilder output = new StringBuilder();
            for (int i = 0, len = theDoubles.Length; i < len; i++)
            {
                if (i > 0)
                    output.Append(theDelim);
                output.Append(theDoubles[i]);
            }
            return output.ToString();
        }
        public static String ToString(float[] theFloats, String theDelim)
        {
            StringBuilder output = new StringBuilder();
            for (int i = 0, len = theFloats.Length; i < len; i++)
            {
                if (i > 0)
                    output.Append(theDelim);
                output.Append(theFloats[i]);
            }
            return output.ToString();
        }
        /// <summary>
        /// Each element uses its own ToString, not the recursive ToString(object), so a nested
        /// array prints as its type name, such as System.Int32[].
        /// </summary>
        public static String ToString(object[] theObjects, String theDelim)
        {
            StringBuilder output = new StringBuilder();
            for (int i = 0, len = theObjects.Length; i < len; i++)
            {
                if (i > 0)
                    output.Append(theDelim);
                output.Append(theObjects[i].ToString());
            }
            return output.ToString();
        }
        /// <summary>
        /// The database-aware null test that the date formatters use.
        /// </summary>
        public static Boolean IsNull(Object o)
        {
            return (o == null || o == DBNull.Value);
        }
        /// <summary>
        /// Only null, DBNull and the zero-length string count as empty; a string of spaces does
        /// not.
        /// </summary>
        public static Boolean IsEmpty(Object o)
        {
            return (o == null || o == DBNull.Value || ((o as String) == ""));
        }
    }

}
