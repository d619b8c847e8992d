/*
 * Exposes a Dictionary through a narrower interface offering only lookups and key/value
 * enumeration. The class still inherits every public Dictionary member, so only callers holding
 * the interface type get a read-only view.
 */
using System.Collections.Generic;

namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
    public interface IAEReadOnlyDictionary<Tkey, Tval> 
    {
        bool ContainsKey(Tkey key);

        Tval this[Tkey key] { get; }


        bool TryGetValue(Tkey key, out Tval val);

        Dictionary<Tkey, Tval>.KeyCollection Keys { get; }

        Dictionary<Tkey, Tval>.ValueCollection Values { get; }
    }

    public class AEReadOnlyDictionary<Tkey, Tval> : Dictionary<Tkey, Tval>, IAEReadOnlyDictionary<Tkey, Tval>
    {
        public AEReadOnlyDictionary() : base()
        {
        }

        /// <summary>
        /// Explicit implementations forward to the inherited Keys and Values, so the interface uses
        /// Dictionary's own collection types.
        /// </summary>
        Dictionary<Tkey, Tval>.KeyCollection IAEReadOnlyDictionary<Tkey, Tval>.Keys => Keys;

        Dictionary<Tkey, Tval>.ValueCollection IAEReadOnlyDictionary<Tkey, Tval>.Values => Values;
    }
}
