// Stand-in for the maker's framework JSON helper (JSON.JsonDecode / JsonEncode), handing on to the framework's
// JavaScriptSerializer: objects come back as Hashtable, arrays as ArrayList, numbers as double, dates in the
// "\/Date(ms)\/" form as UTC DateTime.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Script.Serialization;

namespace Minerex.West.Welvolia.Communication
{
    public static class JSON
    {
        private static readonly JavaScriptSerializer Serializer = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };

        public static object JsonDecode(string json)
        {
            return json == null ? null : Convert(Serializer.DeserializeObject(json));
        }

        public static string JsonEncode(object value)
        {
            return Serializer.Serialize(value);
        }

        private static object Convert(object value)
        {
            if (value is IDictionary<string, object> map)
            {
                var table = new Hashtable();
                foreach (var e in map) table[e.Key] = Convert(e.Value);
                return table;
            }
            if (value is object[] items) return new ArrayList(items.Select(Convert).ToArray());
            if (value is int || value is long || value is decimal) return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return value;
        }
    }
}
