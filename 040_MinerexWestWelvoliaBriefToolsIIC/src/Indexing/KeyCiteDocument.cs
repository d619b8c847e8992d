/*
 * Serializable, read-only record of one document's metadata (author, name, modified and created
 * times, size and owner), all fixed by the constructor and returned unchanged by the properties.
 */
using System;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing
{
    [Serializable]
    public class KeyCiteDocument
    {
        private string _author;
        private string _name;
        private DateTime _mod_date;
        private DateTime _create_date;
        private int _size;
        private string _owner;

        /// <summary>
        /// Arguments are stored as given with no checks; the modified time comes before the created
        /// time, so swapping them at a call site silently mixes up the two dates.
        /// </summary>
        public KeyCiteDocument(string author, string name, DateTime mod, DateTime create, int size, string owner)
        {
            _author = author;
            _name = name;
            _mod_date = mod;
            _create_date = create;
            _size = size;
            _owner = owner;
        }

        public string Author
        {
            get { return _author; }
        }
        public string Name
        {
            get { return _name; }
        }
        public DateTime ModifiedDate
        {
            get { return _mod_date; }
        }
        public DateTime CreatedDate
        {
            get { return _create_date; }
        }
        public int Size
        {
            get { return _size; }
        }
        public string Owner
        {
            get { return _owner; }
        }
    }
}
