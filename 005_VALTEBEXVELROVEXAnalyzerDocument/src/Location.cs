/*
 * Location stores a span as two Points (start and end) with a LocationType, error and color flags,
 * and an optional bookmark name. All comparisons, distances, trimming and expansion work on those
 * Points. A bookmark name exists only after InsertBookmarks or SetBMString runs. That call takes
 * the next instance number from the shared document counter, and Format packs the type and
 * instance into base-37 text. LocationList uses the comparison operators to find the stored
 * location nearest to a given one on either side.
 */
using System;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Deals with validity of bookmark locations for all the LocationType values instantiated in
    /// the Output phrases
    /// </summary>
    public class Location : System.IComparable
    {
      /// <summary>
      /// The alphabet has 37 characters, so CompressNumber writes numbers in base 37, least
      /// significant digit first. For example, 38 gives 38 % 37 = 1, then 38 / 37 = 1, so the
      /// result is "11"; zero gives an empty string.
      /// </summary>
      const  string m_bookmarkChars = "0123456789abcdefghijklmnopqrstuvwxyz_";

        // Varying degrees of distance between locations
        public const int LOC_IN_SENTENCE_AFTER = int.MaxValue;
        /// <summary>
        /// These sentinels sit at the top of the int range, so they exceed any real word count. The
        /// BEFORE values are positive too, so callers must compare against the constants rather
        /// than test the sign.
        /// </summary>
        public const int LOC_IN_PARA_AFTER = int.MaxValue - 1;
        public const int LOC_IN_SENTENCE_BEFORE = int.MaxValue - 2;
        public const int LOC_IN_PARA_BEFORE = int.MaxValue - 3;


        /// <summary>
        /// Indicates the position where  we search for  a cross reference rulle, used only
        /// for contract expression
        /// </summary>
        private int m_ContractExpressNonContinousParaNum = -1;
        /// <summary>
        /// Starts at -1 from the field initializer; this class only stores and returns it.
        /// </summary>
        public int ContractExpressNonContinousParaNum
        {
            get { return m_ContractExpressNonContinousParaNum; }
            set { m_ContractExpressNonContinousParaNum = value; }
        }

        LocationType m_type;
        Point m_startPoint = new Point();
        Point m_endPoint = new Point();
        /// <summary>
        /// Setting the ErrorFlag property always marks IsError true, even for null, whereas
        /// SetErrorFlag derives IsError from whether the flag is null.
        /// </summary>
        Flag m_errorFlag;
        bool m_hasColor;
        bool m_isError;
        bool is_aliased;
        string m_bookmark;
        /// <summary>
        /// Stays zero until Initialize(false) draws a number from the document counter; a zero
        /// instance compresses to an empty string.
        /// </summary>
        uint m_instance;

        public LocationType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public Point Start
        {
            get { return m_startPoint; }
            set { m_startPoint = value; }
        }

        public Point End
        {
            get { return m_endPoint; }
            set { m_endPoint = value; }
        }

        /// <summary>
        /// Reads the start point's page but writes both points, so the span always stays on a
        /// single page.
        /// </summary>
        public int Page
        {
            get { return m_startPoint.OffsetPage; }
            set
            {
                m_startPoint.OffsetPage = value;
                m_endPoint.OffsetPage = value;
            }
        }

        /// <summary>
        /// Assigning null still leaves IsError true; ClearErrorFlag resets both fields together.
        /// </summary>
        public Flag ErrorFlag
        {
            get { return m_errorFlag; }
            set
            {
                m_errorFlag = value;
                m_isError = true;
            }
        }

        public bool IsAliased
        {
            get { return is_aliased; }
            set { is_aliased = value; }
        }

        /// <summary>
        /// Negative when the end character lies before the start; IsValidForBookmarking rejects
        /// that case.
        /// </summary>
        public int CharsCount
        {
            get { return m_endPoint.OffsetCharacter - m_startPoint.OffsetCharacter; }
        }

        /// <summary>
        /// A word offset of -1 in the first sentence marks a position before the first word.
        /// </summary>
        public bool IsAtStartOfParagraph
        {
            get { return m_startPoint.OffsetSentence == 0 && m_startPoint.OffsetWord == -1; }
        }

        public string Bookmark
        {
            get { return m_bookmark; }
            set { m_bookmark = value; }
        }

        public uint Instance
        {
            get { return m_instance; }
        }

        public bool HasColor
        {
            get { return m_hasColor; }
            set { m_hasColor = value; }
        }

        public bool IsError
        {
            get { return m_isError; }
            set { m_isError = value; }
        }

        /// <summary>
        /// Requires a span whose characters are not reversed and a Type whose underlying value is
        /// nonzero.
        /// </summary>
        public bool IsValidForBookmarking
        {
            get { return Start.OffsetCharacter <= End.OffsetCharacter && Type != 0; }
        }

        public int BookmarkCharLength
        {
            get { return m_bookmark.Length + 1 + 1; }
        }

        /// <summary>
        /// Adds one character to the bookmark length only when an error is set; otherwise returns
        /// zero.
        /// </summary>
        public int BookmarkErrFlagCharLength
        {
            get
            {
                if (m_isError)
                {
                    return m_bookmark.Length + 1;
                }
                return 0;
            }
        }

        public bool IsHyperlinkType
        {
            get
            {
                return Type == LocationType.LAW_REF ||
                       Type == LocationType.CITATION ||
                       Type == LocationType.CASE_REF;
            }
        }

        public bool IsTableCapped { get; set; }

        /// <summary>
        /// Passing true keeps the instance at 0, so plain construction never consumes a bookmark
        /// number.
        /// </summary>
        public Location()
            : this(LocationType.NULL, true)
        {
        }

        public Location(LocationType locationType)
            : this(locationType, true)
        {
        }

        /// <summary>
        /// When bDontInc is false, the next document-wide instance number is taken at construction.
        /// </summary>
        public Location(LocationType locationType, bool bDontInc)
        {
            m_type = locationType;
            m_startPoint = new Point(true);
            m_endPoint = new Point();
            m_bookmark = string.Empty;
            m_hasColor = true;
            m_isError = false;
            Initialize(bDontInc);
        }

        /// <summary>
        /// Copies both points, so later changes to the caller's Points do not affect this location.
        /// </summary>
        public Location(Point start, Point end)
        {
            m_startPoint = new Point(start);
            m_endPoint = new Point(end);
            m_type = LocationType.NULL;
            m_bookmark = string.Empty;
            m_hasColor = true;
            m_isError = false;
            Initialize(true);
        }

        public Location(Location source)
        {
            CopyFrom(source);
        }

        public void CopyFrom(Location source)
        {
            CopyFrom(source, true);
        }

        /// <summary>
        /// With copyInstance false, this location keeps its own bookmark and instance, so a copy
        /// never reuses the source's bookmark name. The error flag reference is shared, and
        /// IsAliased, IsTableCapped and ContractExpressNonContinousParaNum are not copied.
        /// </summary>
        public void CopyFrom(Location source, bool copyInstance)
        {
            m_startPoint = new Point(source.Start);
            m_endPoint = new Point(source.End);
            m_type = source.Type;
            m_isError = source.IsError;
            m_hasColor = source.HasColor;
            m_errorFlag = source.ErrorFlag;
            if (copyInstance)
            {
                m_bookmark = source.Bookmark;
                m_instance = source.m_instance;
            }
        }

        public void SetErrorFlag(Location location)
        {
            m_errorFlag = location.ErrorFlag;
            m_isError = m_errorFlag != null;
        }

        public void ClearErrorFlag()
        {
            m_errorFlag = null;
            m_isError = false;
        }

        public bool IsNull()
        {
            return m_type == LocationType.NULL;
        }

        /// <summary>
        /// Containment is inclusive at both ends and uses the Point comparison operators.
        /// </summary>
        public bool ContainedIn(Location loc)
        {
            return m_startPoint >= loc.Start && m_endPoint <= loc.End;
        }

        /// <summary>
        /// Excludes an identical span: != compares spans, so a distinct object with the same start
        /// and end also returns false.
        /// </summary>
        public bool IsWithin(Location loc)
        {
            if (!ContainedIn(loc))
                return false;
            return loc != this;
        }

        /// <summary>
        /// Equality depends only on the start and end points; type, bookmark and error state are
        /// ignored. Two null references are equal.
        /// </summary>
        public static bool operator ==(Location lhs, Location rhs)
        {
            if ((object)lhs == null)
            {
                return (object)rhs == null;
            }
            return lhs.Equals(rhs);
        }

        public static bool operator !=(Location lhs, Location rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// The &lt; operator compares starts only and &gt; compares ends only. So a span that
        /// starts before b and ends after it is both &lt; b and &gt; b; CompareTo gives a
        /// consistent ordering.
        /// </summary>
        public static bool operator <=(Location a, Location b)
        {
            return a < b || a == b;
        }

        public static bool operator >=(Location a, Location b)
        {
            return a > b || a == b;
        }

        public static bool operator <(Location a, Location b)
        {
            return a.Start < b.Start;
        }

        public static bool operator >(Location a, Location b)
        {
            return a.End > b.End;
        }

        public override bool Equals(object otherLocation)
        {
            Location other = otherLocation as Location;
            return other != null && (Start == other.Start && End == other.End);
        }

        /// <summary>
        /// Widens this span in place to cover aOther, copying its points. For example, this [5,10]
        /// with other [3,12]: 3 &lt; 5 moves the start to 3, and 12 &gt; 10 moves the end to 12. An
        /// inner span leaves this unchanged.
        /// </summary>
        public Location Expand(Location aOther)
        {
            if (aOther < this)
            {
                m_startPoint = new Point(aOther.m_startPoint);
            }
            if (aOther > this)
            {
                m_endPoint = new Point(aOther.m_endPoint);
            }
            return this;
        }

        /// <summary>
        /// Moves the start back one word and by slashOffsetChar + spaces characters. For example,
        /// word 2 at character 20 with 3 and 1 becomes word 1 at character 16. It refuses at word
        /// -1 or when the new character offset would be negative.
        /// </summary>
        public bool SetPreviousWordLocation(int slashOffsetChar, int spaces)
        {
            int newOffsetChar = m_startPoint.OffsetCharacter - slashOffsetChar - spaces;
            if (m_startPoint.OffsetWord >= 0 && newOffsetChar >= 0)
            {
                m_startPoint.OffsetWord = m_startPoint.OffsetWord - 1;
                m_startPoint.OffsetCharacter = newOffsetChar;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Spans that do not overlap are returned unchanged. For example, this [5,10] with other
        /// [3,7] moves the start to 7 and keeps the end at 10. If other covers this completely,
        /// both ends move, leaving start 7 after end 3 for other [3,7].
        /// </summary>
        public Location TrimOverlap(Location aOther)
        {
            if (m_startPoint >= aOther.m_endPoint)
                return this;
            if (aOther.m_startPoint >= m_endPoint)
                return this;

            if (aOther.m_startPoint <= m_startPoint)
            {
                m_startPoint = new Point(aOther.m_endPoint);
            }
            if (m_endPoint <= aOther.m_endPoint)
            {
                m_endPoint = new Point(aOther.m_startPoint);
            }
            return this;
        }

        /// <summary>
        /// True when this location starts strictly inside aOther and ends past aOther's end.
        /// </summary>
        public bool OverlappedOnLeftSide(Location aOther)
        {
            return m_startPoint > aOther.Start && m_startPoint < aOther.End && m_endPoint > aOther.End;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Orders by start, then by end; the cast throws for objects that are not Locations.
        /// </summary>
        public int CompareTo(object obj)
        {
            Location other = (Location)obj;
            int result = 0;
            result = Start.CompareTo(other.Start);
            if (result == 0)
            {
                result = End.CompareTo(other.End);
            }
            return result;
        }

        /// <summary>
        /// Paragraph checks come first, then sentence checks. Within a sentence, a later span
        /// counts words inclusively: end word 4 and other start 6 give 3. An earlier span gives a
        /// negative count, and overlapping spans give 0.
        /// </summary>
        public int GetWordDistance(Location aOther)
        {
            if (aOther.Start.OffsetParagraph > m_endPoint.OffsetParagraph)
                return LOC_IN_PARA_AFTER;
            if (aOther.End.OffsetParagraph < m_startPoint.OffsetParagraph)
                return LOC_IN_PARA_BEFORE;
            if (aOther.Start.OffsetSentence > m_endPoint.OffsetSentence)
                return LOC_IN_SENTENCE_AFTER;
            if (aOther.End.OffsetSentence < m_startPoint.OffsetSentence)
                return LOC_IN_SENTENCE_BEFORE;
            if (aOther.Start.OffsetWord >= m_endPoint.OffsetWord)
                return aOther.Start.OffsetWord - m_endPoint.OffsetWord + 1;
            if (aOther.End.OffsetWord <= m_startPoint.OffsetWord)
                return -(m_startPoint.OffsetWord - aOther.End.OffsetWord + 1);
            return 0;
        }

        /// <summary>
        /// The first covered word is the start offset plus one, matching starts that sit just
        /// before the span's first word. An open point counts as the following word. For example,
        /// start 2 and end 5 cover words 3 to 5, so word 7 gives 2 and word 1 gives -2.
        /// </summary>
        public int GetWordDistance(Point aOther)
        {
            if (aOther.OffsetParagraph > m_endPoint.OffsetParagraph)
                return LOC_IN_PARA_AFTER;
            if (aOther.OffsetParagraph < m_startPoint.OffsetParagraph)
                return LOC_IN_PARA_BEFORE;
            if (aOther.OffsetSentence > m_endPoint.OffsetSentence)
                return LOC_IN_SENTENCE_AFTER;
            if (aOther.OffsetSentence < m_startPoint.OffsetSentence)
                return LOC_IN_SENTENCE_BEFORE;

            int firstWord = m_startPoint.OffsetWord + 1;
            int lastWord = m_endPoint.OffsetWord;
            int otherWord = aOther.OffsetWord;
            if (aOther.Open)
            {
                otherWord++;
            }
            if (otherWord > lastWord)
                return otherWord - lastWord;
            if (otherWord < firstWord)
                return otherWord - firstWord;
            return 0;
        }

        /// <summary>
        /// Acts only once per location: it skips when a bookmark already exists and adds this same
        /// object to the list.
        /// </summary>
        public bool InsertBookmarks(LocationList bookmarkedLocations)
        {
            bool inserted = false;
            if (string.IsNullOrEmpty(this.Bookmark) && IsValidForBookmarking)
            {
                SetBMString();
                bookmarkedLocations.Add(this);
                inserted = true;
            }
            return inserted;
        }

        /// <summary>
        /// Each call consumes a new instance number and overwrites any existing bookmark.
        /// </summary>
        public void SetBMString()
        {
            Initialize(false);
            this.Bookmark = Format();
        }

        public FlagOptionType GetFlagOptionType()
        {
            return FlagOptionType.NONE;
        }

        /// <summary>
        /// Uses the same encoding as Format but with its own prefix and no second-run suffix.
        /// </summary>
        public string GetErrorFlagBookmarkString()
        {
            string typeStr;
            CompressNumber((uint)m_type, out typeStr);
            string instanceStr;
            CompressNumber(m_instance, out instanceStr);
            StringBuilder bookmark = new StringBuilder();
            bookmark.Append("Ee");
            bookmark.Append(typeStr);
            bookmark.Append(instanceStr);
            return bookmark.ToString();
        }

        private void Initialize()
        {
            Initialize(true);
        }

        private void Initialize(bool dontIncrement)
        {
            if (!dontIncrement)
            {
                // Post-increment: the counter's current value becomes this instance, and the
                // shared counter moves on.
                m_instance = DocumentRoot.Document.NextBookmarkInstance++;
                return;
            }
            m_instance = 0;
        }

        private string Format()
        {
            string typeStr;
            CompressNumber((uint)m_type, out typeStr);
            string instanceStr;
            CompressNumber(m_instance, out instanceStr);
            StringBuilder bookmark = new StringBuilder();
            bookmark.Append("El");
            bookmark.Append(typeStr);
            bookmark.Append(instanceStr);
            // The suffix keeps names made in a second run from matching first-run names with the
            // same type and instance.
            if (VALTEBEX.VELROVEX.Analyzer.Configuration.Configuration.Instance.SecondRun)
            {
                bookmark.Append("r");
            }
            return bookmark.ToString();
        }

        /// <summary>
        /// Always returns true; the digits come out least significant first.
        /// </summary>
        private bool CompressNumber(uint num, out string str)
        {
            str = string.Empty;
            uint radix = (uint)m_bookmarkChars.Length;
            while (num != 0)
            {
                int digit = (int)(num % radix);
                str = str + m_bookmarkChars[digit].ToString();
                num /= radix;
            }
            return true;
        }
    }

    /// <summary>
    /// Lists of locations, with nearest-neighbour searches built on the Location operators.
    /// </summary>
    public class LocationList : LazyLoadList<Location>
    {
        public LocationList()
        {
        }

        public void AddLocation(Location aLocation)
        {
            Add(aLocation);
        }

        /// <summary>
        /// Starts from Head and keeps the last visited location that is &gt;= the current best and
        /// &lt;= the target. If nothing qualifies, it returns Head, even when Head lies after the
        /// target.
        /// </summary>
        public Location GetLeftClosestLocationTo(Location location)
        {
            Location closest = Head;
            int count = Count;
            int index = 0;
            while (index < count)
            {
                Location current = MoveToNext(ref index);
                if (current >= closest && current <= location)
                {
                    closest = current;
                }
            }
            return closest;
        }

        /// <summary>
        /// Mirrors the left search from Tail. If nothing qualifies, it returns Tail, even when Tail
        /// lies before the target.
        /// </summary>
        public Location GetRightClosestLocationTo(Location location)
        {
            Location closest = Tail;
            int index = IndexOf(Tail);
            // Walks backwards from Tail with the mirrored test, stopping before index 0.
            while (index > 0)
            {
                Location current = MoveToPrev(ref index);
                if (current <= closest && current >= location)
                {
                    closest = current;
                }
            }
            return closest;
        }
    }
}
