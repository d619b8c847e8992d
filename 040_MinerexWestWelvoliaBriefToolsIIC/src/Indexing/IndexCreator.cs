/*
 * Immutable, serializable pair of an identifier and a display name, both set once by the
 * constructor and returned by read-only properties with no validation or null checks.
 */
using System;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing
{
    [Serializable]
    public class IndexCreator
    {
        private string creator_id;
        private string creator_name;

        public IndexCreator(string id, string name)
        {
            creator_id = id;
            creator_name = name;
        }

        public string Id
        {
            get { return creator_id; }
        }

        public string Name
        {
            get { return creator_name; }
        }
    }
}
