/*
 * Holds a named bookmark with begin and end byte stream positions, treats two bookmarks as equal
 * when their names match, and supplies a hash key from sampled uppercase characters of the name
 * for the DocCellHash base.
 */
using System;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    public class DocBookmark : DocCellHash
    {
        private string m_BkmName;
        public string BookmarkName { get { return m_BkmName; } set { m_BkmName = value; } }

        private int m_FcBegin;
        /// <summary>
        /// The byte stream position of the start of the bookmark
        /// </summary>
        public int FcBegin { get { return m_FcBegin; } set { m_FcBegin = value; } }

        private int m_FcEnd;
        /// <summary>
        /// Starts equal to FcBegin from the constructor, and only the setter moves it.
        /// </summary>
        public int FcEnd { get { return m_FcEnd; } set { m_FcEnd = value; } }

        public DocBookmark(string BkmName, int Fc)
        {
            m_BkmName = BkmName;
            m_FcBegin = m_FcEnd = Fc;
        }

        /// <summary>
        /// string.Compare here is case-sensitive, and a null bookmark on the left is dereferenced.
        /// </summary>
        public static bool operator ==(DocBookmark thisBkm, string bkmName)
        {
            if (string.Compare(thisBkm.BookmarkName, bkmName) == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Two nulls are equal and one null is unequal; otherwise only names are compared, so
        /// positions are ignored.
        /// </summary>
        public static bool operator ==(DocBookmark thisBkm, DocBookmark other)
        {
            if (ReferenceEquals(thisBkm, null))
                if (ReferenceEquals(other, null))
                    return true;
                else
                    return false;

            if (ReferenceEquals(other, null))
                if (ReferenceEquals(thisBkm, null))
                    return true;
                else
                    return false;

            if (string.Compare(thisBkm.BookmarkName, other.BookmarkName) == 0)
                return true;
            else
                return false;
        }

        public static bool operator !=(DocBookmark thisBkm, DocBookmark other)
        {
            return !(thisBkm == other);
        }

        public static bool operator !=(DocBookmark thisBkm, string bkmName)
        {
            return !(thisBkm == bkmName);
        }

        public override ushort GetHashKey()
        {
            // return the base hash key assuming 256 cell is as good as any
            return GetHashKey((ushort)256);
        }

        /// <summary>
        /// NoKeys must be nonzero for the final modulo. Example: a 15-character name gets offset 3
        /// and start 1, summing indices 1, 4, 7, 10 and 13.
        /// </summary>
        public override ushort GetHashKey(ushort NoKeys)
        {
            ushort numChars = (ushort)(this.m_BkmName.Length);
            // The step grows by one for every 7 characters, so longer names sample fewer
            // positions.
            ushort offset = (ushort)(1 + (numChars / 7));

            // do an offset if we have an odd # of characters
            ushort calcFirst = (ushort)(numChars % 2);

            ushort hashSum = 0;
            // add up the chars
            for (ushort nn = calcFirst; nn < numChars; nn += offset)
            {
                // The ushort sum wraps on overflow, and uppercasing gives names that differ only
                // in case the same key.
                hashSum += Char.ToUpper(this.m_BkmName[nn]);
            }
            return (ushort)(hashSum % NoKeys);
        }
    }
}
