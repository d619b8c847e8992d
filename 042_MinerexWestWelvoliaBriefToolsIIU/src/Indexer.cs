/*
 * Wraps a list so it can be indexed by a key of any type.
 */
using System.Collections.Generic;

namespace Minerex.West.Welvolia.BriefToolsII.Utilities.Common
{
    public class Indexer<In, Out>
    {
        private List<Out> _list;
        public Out this[In index]
        {
            get
            {
                // The key is converted with Convert.ToInt32, so an enum key reads its numeric
                // position: CitationFormat.Standard reads element 1.
                return _list[System.Convert.ToInt32(index)];
            }
        }
        public Indexer(List<Out> list)
        {
            _list = list;
        }
    }
}
