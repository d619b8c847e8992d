using System;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    /// <summary>
    /// Attributes used by UniClass when parsing WordPerfect structures.
    /// </summary>
    public class ReadAttribute : Attribute
    {
        private int     myOrder;
        private int     myLength;

        public int FieldOrder 
        { 
            get { return myOrder; } 
            set { myOrder = value; } 
        }
        
        /// <summary>
        /// Following fields will by skipped until the end of the structure.
        /// I.e. length of 0 (by default) means read all bytes.
        /// </summary>
        public int FieldLength 
        { 
            get { return myLength; } 
            set { myLength = value; }
        }
    }
}
