using System;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    #region Constants

    public class WPFFCConstants
    {
        /// <summary>
        /// Buffer length in bytes.
        /// </summary>
        public const int LEN_BUF = 0x199a;      // 6554
        // For Segmented Buffer
        public const int MAX_NO_SLICES = 64;
        public const UInt16 PAGE_LEN = 0x0200;  // 512
        // MapData IO
        // Name of WPFile Main stream -Reading/Writing Fonts/HDRs-- (ODS file name in Office)

        public const int MAX_STM_NAME = 40;         // Max Size of Stream name (WP POC File)

        /// <summary>
        /// Largest signed 16-bit value.
        /// </summary>
        public const long MAX_SHORT = 0x7fff;       //32767
        /// <summary>
        /// Largest signed 32-bit value, kept as uint.
        /// </summary>
        public const uint MAX_LONG = 0x7fffFFFF;    //UInt32.MAX_VALUE;  //2,147,483,647; // 32-bit
        /// <summary>
        /// All sixteen bits set, read as -1 for 16-bit fields.
        /// </summary>
        public const UInt16 MINUS_ONE = 0xFFFF;
        public const int MAX_NO_COUNTERS = 5;       // Counters per Para
        public const int MAX_NO_TYPES = 4;          // Numbering Types
        public const int MAX_NO_SUBD = 7;           // Levels of Numbering
        public const int MAX_NO_SUBD_HEAD_FOOT = 4; // Levels of Numbering Header and Footer
        public const short MAX_NO_COLORS = 29;      // No of Colors in Each Color Pallette
        // INDEX Numbers --

        public const byte SYS_INDEX_BEGIN = 0x90;
        public const byte DEFAULT_CHARSET = 0x1;

        public const int SPECIAL_CODE_CIRCLE = 0x10F;
        public const int UNKNOWN_UNICODE_CHAR = 1; // "\u0001";
        // Hashing TAbles
        public const UInt16 MAX_HASH_NO_KEYS = 0x100;
        public const UInt16 LEN_ORDER_ARRAY_PAGE = 0x100;
        public const UInt16 MAX_ORDER_ARRAY_PAGES = 0x100;
        // Encripted Mapping
        public const UInt16 MAX_NO_SEGMENTS = 0x80;
        public const UInt16 LEN_SEGMENT = 0x40;
        public const UInt16 INIT_SIZE = 0x8;
        public const UInt16 MAX_SIZE = 0x200;
        // Sources of Characters 
        public const byte CHARSET_ASCII = 0x0;
        public const byte CHARSET_MULTINATIONAL = 0x1;
        public const byte CHARSET_TYPOGRAPHIC = 0x4;
        public const byte CHARSET_ICONIC = 0x5;
        public const byte CHARSET_MATH = 0x6;
        public const byte CHARSET_MATH_EXT = 0x7;
        public const byte CHARSET_GREEK = 0x8;
        public const byte CHARSET_HEBREW = 0x9;
        public const byte CHARSET_RUSSIAN = 0xA;
        public const byte CHARSET_CURFONT = 0xC;

        public const byte CHARSET_OTHERS = 0x10;
        /// <summary>
        /// Same value as CHARSET_OTHERS; a switch cannot use both as separate cases.
        /// </summary>
        public const byte CHARSET_SYMBOL = 0x10;
        public const byte CHARSET_MARLET = 0x11;
        public const byte CHARSET_OUTLOOK = 0x12;
        public const byte CHARSET_EXTRA = 0x13;
        public const byte CHARSET_WINDINGS_2 = 0x14;
        public const byte CHARSET_WINDINGS = 0x15;
        public const byte CHARSET_BOOK_SHELF_1 = 0x16;
        public const byte CHARSET_BOOK_SHELF_2 = 0x17;
        public const byte CHARSET_BOOK_SHELF_3 = 0x18;
        public const byte CHARSET_BOOK_SHELF_4 = 0x19;
        public const byte CHARSET_BOOK_SHELF_5 = 0x1A;
        public const byte CHARSET_WEBDINGS = 0x1B;
        public const byte CHARSET_PX_DOC_EXP = 0x1C;
        public const byte CHARSET_COM_BULLETS = 0x1D; // <--
        public const byte CHARSET_ALL_SPECIAL = 0x1E;
        /// <summary>
        /// Must equal the highest CHARSET_ value below CHARSET_SUPPL_BASE; update it when a new set
        /// is added.
        /// </summary>
        public const byte CHARSET_LAST = 0x1E;

        public const byte CHARSET_SUPPL_BASE = 0x80; //"Supplemental" base 

        //Special "Multiple Base" and "Skip" codes for  TilePosition
        // and "Ellipsis" and other special codes
        public const char CHR_MULTIPLE_BASE = (char)0x7F00;
        /// <summary>
        /// Same code as CHR_MULTIPLE_BASE; which meaning applies depends on the reader.
        /// </summary>
        public const char CHR_SKIP = (char)0x7F00;            // Alias
        public const char CHR_3DOTS = (char)0x7F01;           //WP-Ellipsis - 0xE085
        public const char CHR_SPECIAL = '\0';
        public const char SPECIAL_CODE_EMPTY_RECTANGLE = '\x0106';
        // For Styles
        // WordPerfect Limitations
        public const byte MAX_CHILD_STYLES = 9;
        public const byte MAX_SYS_STYLES = 112; // maximum No of styles supported is 122, but we need

        public const int MAX_NO_PREF_IN_REF = 10; // Suffixes/Prefixes (--#$#REF$#--,

        public const int LEN_MEM_PAGE = 2000;
        // (0x7D0); //size of the page in bytes
        public const int MAX_MEM_PAGES = 500; //maximum number of pages in memory

        ///************************************************************************
        /// Our Constants
        ///*************************************************************************
        public const string WP_STREAM = "PerfectOffice_MAIN";       // 19 ch. max Stream Name
        /// <summary>
        /// Four-character file type mark compared against the start of the file.
        /// </summary>
        public const string WP_ID = "\u00ffWPC";  // 4 symbols WP File Type

        public const string UNKNOWN = "System Unknown";
        public const string CAPTION = "Caption";
        /// <summary>
        /// Null character - used a lot in WP files, so put it here
        /// </summary>
        public const char NullCharacter = '\0';

        /// <summary>
        /// These two GUIDs are COM interface identifiers used with the structured-storage calls in
        /// the library named below.
        /// </summary>
        public const string IStorage = "0000000b-0000-0000-c000-000000000046";
        public const string IEnumSTATSTG = "0000000d-0000-0000-c000-000000000046";

        public const string Ole32Dll = "ole32.dll";
    }

    public enum ErrorFlags
    {
        NOERROR,
        ACCESS,
        NOTOPEN,
        NOT_WP,
        NO_MEM,
        COMPOUND, // docfile not flat file
        TOO_LARGE
    }

    /// <summary>
    /// Meaning of these enum constants will depend on which class is using 'em.
    /// </summary>
    public enum ParseCode : short
    {
        BEGIN,
        END,
        CHAR,
        FNC,
        SKIP
    }

    /// <summary>
    /// Values counted down from 0xFFFF are markers rather than lengths, so a real length must stay
    /// below 0xFFFB.
    /// </summary>
    public enum DataObjectLength : ushort
    {
        UNKNOWN = 0xFFFF,
        FROM_STREAM = 0xFFFE,
        FROM_STREAM_MULT2 = 0xFFFD,
        FROM_STREAM_MULT4 = 0xFFFC,
        FROM_STREAM_MULT8 = 0xFFFB,
        VALID = UNKNOWN
    }

    public enum FunctionType : byte
    {
        UNK = 0,        // unknown- may not occur
        FIX = 1,        // no args
        VAR = 2,        // arglist has 1 char chinese code
    }


    [Flags]
    public enum FileSharingMode : int
    {
        DENYNONE = 0x00000000,
        DENYREAD = 0x02000000,
        DENYWRITE = 0x04000000,
        DENYALL = DENYREAD | DENYWRITE
    }

    [Flags]
    public enum STGC : int
    {
        DEFAULT = 0,
        OVERWRITE = 1,
        ONLYIFCURRENT = 2,
        DANGEROUSLYCOMMITMERELYTODISKCACHE = 4,
        CONSOLIDATE = 8
    }

    [Flags]
    public enum FileOpenMode : uint
    {
        READ = 0x00000001,
        WRITE = 0x00000002,
        CREATE = 0x00000008,
        EXCL = 0x00000010,
        TRUNC = 0x00000400
    }

    [Flags]
    internal enum DocType : uint
    {
        DOCFILE = 0x20000000,
        FLATFILE = 0x40000000
    }

    /// <summary>
    /// Format of page number
    /// </summary>
    public enum NumberFormatCode
    {
        ARABIC = 0,
        ROMAN_UPPER = 1,
        ROMAN_LOWER = 2,
        LETTER_UPPER = 3,
        LETTER_LOWER = 4,
        ORDINAL_SHORT = 5,
        ONE_TWO_THREE = 6,
        ORDINAL_LONG = 7,
        ARABIC_WITH_0 = 22,
        BULLET = 23,
        LETTER_COMPACT_WP_UPPER = 100,
        LETTER_COMPACT_WP_LOWER = 101,
        LETTER_COMPACT_HTML_UPPER = 102,
        LETTER_COMPACT_HTML_LOWER = 103
    }

    /// <summary>
    /// Paragraph horisontal alignment
    /// </summary>
    public enum ParagraphAlignment : byte
    {
        /// <summary>
        /// UNKNOWN is set well beyond the used range so it cannot be mistaken for a real alignment.
        /// </summary>
        UNKNOWN = 127,
        LEFT = 0,
        FULL = 1,
        CENTER = 2,
        RIGHT = 3,
        FULL_ALL = 4,
        DECIMAL = 5,
        NONE = LEFT
    }

    /// <summary>
    /// Page numbering set
    /// </summary>
    public enum PageNoType : byte
    {
        Regular = 0,        // numbers pages containing "Primary Number"
        Second = 1,        // numbers pages containing "Secondary Number"
        Chap = 2,        // numbers pages containing "Chapter Number"
        Vol = 3         // numbers pages containing "Page Number"
    }

    #endregion Constants
}
