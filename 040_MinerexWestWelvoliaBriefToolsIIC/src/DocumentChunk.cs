/*
 * Pairs an opaque location identifier with a piece of text, both fixed at construction, in a class
 * marked [Serializable] for binary serialization.
 */
using System;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition
{

	[Serializable()]
    public class DocumentChunk
    {
        private object _loc;
        private String _text;

        public DocumentChunk(object location_id, String text)
        {
            _loc = location_id;
            _text = text;
        }

        public String Text
        {
            get { return _text; }
        }

        public object LocationID
        {
            get { return _loc; }
        }
    }
}
