using System.IO;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Configuration;

namespace VALTEBEX.VELROVEX.Analyzer.Jargon
{
    /// <summary>
    /// The punctuation codes are static readonly and are set when this type is initialized, from
    /// Jargons.Instance of the thread that triggers it. With no static constructor, the runtime may
    /// do this at or before the first access of a static field. Jargon must already be loaded on
    /// that thread, because Jargons has no WordEncoder until a load. Without it, initialization
    /// fails with TypeInitializationException, and the type stays unusable in that application
    /// domain.
    /// </summary>
    public sealed class JargonConstants
    {
        #region constants
        /// <summary>
        /// reserved for tree node
        /// </summary>
        public const int TN_UNINITIALIZED = -1;
        /// <summary>
        /// max number of results to return in a get tran response
        /// </summary>
        public const int MAX_RESULTS = 16;

        /// <summary>
        /// tree node - the max. number of child array (for faster search)
        /// </summary>
        public const int TRIE_NODE_CHILD_ARRAY = 26;

        //
        // for encoders/jargon filter
        //

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public const int EX_WORDENCODER_MAX_CHARS_PER_WORD = 127;

        /// <summary>
        /// TRIE
        /// </summary>
        public const int MAX_DISTINCT_WORDS = 32000;

        /// <summary>
        /// EX_TRIE
        /// </summary>
        public const string INI_COMMENT_LINE = "!";

        /// <summary>
        /// EX_TRIE
        /// </summary>
        public const string JARGON_TYPE_SPECIFIER = "*";

        /// <summary>
        /// EX_TRIE
        /// </summary>
        public const string JARGON_CATEGORY_SPECIFIER = "### ";

        /// <summary>
        /// EX_TRIE
        /// </summary>
        public const string JARGON_INFO_SPECIFIER = "::: ";
        #endregion constants

        #region punctuation codes
        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int OpenParenCode = Jargons.Instance.WordEncoder.Encode("(");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int CloseParenCode = Jargons.Instance.WordEncoder.Encode(")");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int OpenBracketCode = Jargons.Instance.WordEncoder.Encode("[");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int CloseBracketCode = Jargons.Instance.WordEncoder.Encode("]");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int DashCode = Jargons.Instance.WordEncoder.Encode("-");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int OpenAngleBracketCode = Jargons.Instance.WordEncoder.Encode("<");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int CloseAngleBracketCode = Jargons.Instance.WordEncoder.Encode(">");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int AbbreviatorCode = Jargons.Instance.WordEncoder.Encode(".");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int PeriodCode = Jargons.Instance.WordEncoder.Encode(".");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int AsteriskCode = Jargons.Instance.WordEncoder.Encode("*");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int EqualityCode = Jargons.Instance.WordEncoder.Encode("=");

        /// <summary>
        /// WSJargonFilter::IsPhraseHasMoreThan4ConsecutiveSameCapitalLetter
        /// </summary>
        public readonly static int HyphenCode = Jargons.Instance.WordEncoder.Encode("-");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int ColonCode = Jargons.Instance.WordEncoder.Encode(":");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int CommaCode = Jargons.Instance.WordEncoder.Encode(",");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int SemicolonCode = Jargons.Instance.WordEncoder.Encode(";");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int AmpersandCode = Jargons.Instance.WordEncoder.Encode("&");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int ApostropheCode = Jargons.Instance.WordEncoder.Encode("'");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int QuoteCode = Jargons.Instance.WordEncoder.Encode("\"");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int LeftDblQuoteCode = Jargons.Instance.WordEncoder.Encode("“");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int RightDblQuoteCode = Jargons.Instance.WordEncoder.Encode("”");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int QuestionCode = Jargons.Instance.WordEncoder.Encode("?");

        /// <summary>
        /// WSJargonFilter::IsPhraseHasMoreThan4ConsecutiveSameCapitalLetter
        /// </summary>
        public readonly static int NumberSignCode = Jargons.Instance.WordEncoder.Encode("#");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int ExclamationCode = Jargons.Instance.WordEncoder.Encode("!");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int DollarCode = Jargons.Instance.WordEncoder.Encode("$");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int UnderscoreCode = Jargons.Instance.WordEncoder.Encode("_");

        /// <summary>
        /// EX_WORDENCODER
        /// </summary>
        public readonly static int LowercaseXCode = Jargons.Instance.WordEncoder.Encode("x");
        #endregion punctuation codes

        #region Little Strings Used for by checks (e.g. length, star split...)
        /// <summary>
        /// Specifies the ending to use for 's
        /// </summary>
        public const string sEnding = "s";

        /// <summary>
        /// Specifies the ending to use for es
        /// </summary>
        public const string esEnding = "es";

        /// <summary>
        /// Specifies the ending to use for y
        /// </summary>
        public const string yEnding = "y";

        /// <summary>
        /// Specifies the ending to use for ies
        /// </summary>
        public const string iesEnding = "ies";

        /// <summary>
        /// Specifies the ending to use for st
        /// </summary>
        public const string stEnding = "st";

        /// <summary>
        /// Specifies the ending to use for nd
        /// </summary>
        public const string ndEnding = "nd";

        /// <summary>
        /// Specifies the ending to use for rd
        /// </summary>
        public const string rdEnding = "rd";

        /// <summary>
        /// Specifies the ending to use for th
        /// </summary>
        public const string thEnding = "th";
        #endregion Little Strings Used for by checks (e.g. length, star split...)
    }

    /// <summary>
    /// File paths of the jargon resources
    /// </summary>
    public static class JargonFiles
    {
        /// <summary>
        /// "\\jargon.enc"
        /// </summary>
        public static string JARGON_FILE => Path.Combine(Jargons.Instance.JargonDirectory, "jargon.enc");

        /// <summary>
        /// "\\stopword.enc"
        /// </summary>
        public static string ENCODER_STOPWORD_FILENAME => Path.Combine(Jargons.Instance.JargonDirectory, "stopword.enc");

        /// <summary>
        /// "\\st_punc.txt"
        /// </summary>
        public static string ENCODER_SUBTITLEPUNC_FILENAME => Path.Combine(Jargons.Instance.JargonDirectory, "st_punc.txt");

        /// <summary>
        /// "\\punc.txt"
        /// </summary>
        public static string ENCODER_PUNCTUATION_FILENAME => Path.Combine(Jargons.Instance.JargonDirectory, "punc.txt");

        /// <summary>
        /// "\\strim.txt"
        /// </summary>
        public static string ENCODER_PREFIX_FILENAME => Path.Combine(Jargons.Instance.JargonDirectory, "strim.txt");

        /// <summary>
        /// "\\etrim.txt"
        /// </summary>
        public static string ENCODER_SUFFIX_FILENAME => Path.Combine(Jargons.Instance.JargonDirectory, "etrim.txt");

        /// <summary>
        /// "\\spmidchr.txt"
        /// </summary>
        public static string SPECIAL_MIDDLE_CHARS_FILENAME => Path.Combine(Jargons.Instance.JargonDirectory, "spmidchr.txt");

        /// <summary>
        /// "\\spbgnchr.txt"
        /// </summary>
        public static string SPECIAL_BEGIN_CHARS_FILENAME => Path.Combine(Jargons.Instance.JargonDirectory, "spbgnchr.txt");

        /// <summary>
        /// "\\spendchr.txt"
        /// </summary>
        public static string SPECIAL_END_CHARS_FILENAME => Path.Combine(Jargons.Instance.JargonDirectory, "spendchr.txt");

        /// <summary>
        /// "\\mr_title.txt"
        /// </summary>
        public static string ENCODER_MRTITLE_FILENAME => Path.Combine(Jargons.Instance.JargonDirectory, "mr_title.txt");

        /// <summary>
        /// "\\special.enc"
        /// </summary>
        public static string ENCODER_SPECIAL_FILENAME => Path.Combine(Jargons.Instance.JargonDirectory, "special.enc");

        /// <summary>
        /// "\\speccode.enc"
        /// </summary>
        public static string ENCODER_SPECIAL_CODES_FILENAME => Path.Combine(Jargons.Instance.JargonDirectory, "speccode.enc");

        /// <summary>
        /// "\\tags.txt"
        /// </summary>
        public static string TAGS_TXT_FILENAME => Path.Combine(Jargons.Instance.JargonDirectory, "tags.txt");

        /// <summary>
        /// stopphrase
        /// </summary>
        public static string INI_PHRASE_FILE => Path.Combine(Jargons.Instance.JargonDirectory, "dealprf.txt");

        /// <summary>
        /// "\\igngroup.txt"
        /// </summary>
        public static string IGNORE_GROUP_PHRASE_FILE => Path.Combine(Jargons.Instance.JargonDirectory, "igngroup.txt");

        /// <summary>
        /// "\\prefixtr.txt"
        /// </summary>
        public static string PREFIX_PHRASE_FILE => Path.Combine(Configuration.Configuration.Instance.TemporaryFilePath, "prefixtr.txt");
        
        /// <summary>
        /// "\\suffixtr.txt"
        /// </summary>
        public static string SUFFIX_PHRASE_FILE => Path.Combine(Configuration.Configuration.Instance.TemporaryFilePath, "suffixtr.txt");

        /// <summary>
        /// "\\editcost.txt"
        /// </summary>
        public static string EDIT_COST_FILE => Path.Combine(Jargons.Instance.JargonDirectory, "editcost.txt");

        /// <summary>
        /// "\\globphrs.txt"
        /// </summary>
        public static string GLOBAL_MASTERS_FILENAME => Path.Combine(Jargons.Instance.JargonDirectory, "globphrs.txt");
    }
}
