/*
 * Holds the program's shared fixed values as compile-time constants: single characters, string
 * literals for text matching and labels, XML element and attribute names, and two integer limits
 * used by the sorting code in LazyLoadList. Since they are const, their values are copied into
 * each assembly that uses them at build time, so changing a value means rebuilding those callers.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Common
{
    /// <summary>
    /// Characters, Constants, Encoding, and Literals
    /// </summary>
    public sealed class Constants : object
    {
        #region Character Defines

        public const char SpaceCharacter = ' ';
        public const char PercentCharacter = '%';
        /// <summary>
        /// Same value as DashCharacter, so the two cannot both be case labels in one switch
        /// statement, because C# rejects duplicate case labels.
        /// </summary>
        public const char MinusCharacter = '-';
        /// <summary>
        /// The character with code zero, not the digit '0'.
        /// </summary>
        public const char NullCharacter = (char)0;

        public const char PeriodCharacter = '.';
        public const char CommaCharacter = ',';
        public const char ColonCharacter = ':';
        /// <summary>
        /// QuoteCharacter holds this same single quote, while QuoteString holds a double quote, so
        /// the char and string "quote" constants do not match each other.
        /// </summary>
        public const char ApostropheCharacter = '\'';
        public const char OpenParenCharacter = '(';
        public const char OpenBracketCharacter = '[';
        public const char OpenAngleBracketCharacter = '<';
        public const char CloseParenCharacter = ')';
        public const char CloseBracketCharacter = ']';
        public const char CloseAngleBracketCharacter = '>';
        public const char DashCharacter = '-';
        public const char UnderscoreCharacter = '_';
        public const char QuoteCharacter = '\'';
        public const char DoubleQuoteCharacter = '\"';
        public const char SlashCharacter = '/';
        public const char BackSlashCharacter = '\\';
        public const char LowercaseXCharacter = 'x';
        public const char VerticalBarCharacter = '|';
        /// <summary>
        /// This and PilcrowSign are non-ASCII, so the source file must be read with the right
        /// encoding to keep their values.
        /// </summary>
        public const char ParagraphSignCharacter = '§';
        public const char TabCharacter = '\t';
        public const char AsteriskCharacter = '*';
        public const char AmpersandCharacter = '&';
        public const char SemicolonCharacter = ';';
        public const char PluralChar = 's';

        /// <summary>
        /// The paragraph mark, a different character from ParagraphSignCharacter.
        /// </summary>
        public const char PilcrowSign = '¶';

        #endregion

        #region String Defines

        public const string PeriodString = ".";
        public const string CommaString = ",";
        public const string AmpersandString = "&";
        public const string SemicolonString = ";";
        public const string ColonString = ":";
        public const string HyphenString = "-";
        public const string ApostropheString = "'";
        public const string OpenParenString = "(";
        public const string OpenBracketString = "[";
        public const string OpenAngleBracketString = "<";
        public const string CloseParenString = ")";
        public const string CloseBracketString = "]";
        public const string CloseAngleBracketString = ">";
        /// <summary>
        /// These are runs of periods, not an ellipsis character, so they match only literal "..."
        /// text.
        /// </summary>
        public const string DoubleDotString = "..";
        public const string TripleDotString = "...";
        /// <summary>
        /// Parenthesised suffix that can follow a noun for an optional plural, for example "clause"
        /// + "(s)" gives "clause(s)"; ESParenSuffixString does the same for nouns taking "es".
        /// </summary>
        public const string PluralParensString = "(s)";
        public const string DashString = "-";
        public const string CapitalAString = "A";
        public const string LowercaseAString = "a";
        public const string QuestionString = "Q:";
        public const string AnswerString = "A:";
        public const string CopyrightString = "(c)";
        public const string CopyrightCapitalString = "(C)";
        public const string RegisteredString = "R";
        public const string CarbonCopyString = "cc:";
        public const string ESParenSuffixString = "(es)";
        public const string PrepositionOfString = "of";
        public const string ConjunctionAndString = "and";
        public const string MiddleNameVString = "V.";
        public const string QuoteString = "\"";
        /// <summary>
        /// These four are typographic curly quotes, distinct from the straight QuoteString and
        /// ApostropheString.
        /// </summary>
        public const string LeftDblQuoString = "“";
        public const string RightDblQuoString = "”";
        public const string LeftSingleQuoString = "‘";
        public const string RightSingleQuoString = "’";
        public const string PluralString = "s";
        public const string ESSuffixString = "es";
        public const string DefiniteArticleString = "the";

        public const string ItemString = "Item";
        public const string NoteString = "Note";
        public const string PartString = "Part";

        public const string AsteriskString = "*";
        public const string Ystring = "y";
        public const string Nstring = "n";
        public const string SpaceString = " ";
        /// <summary>
        /// Always carriage return plus line feed, whatever the platform's Environment.NewLine is.
        /// </summary>
        public const string NewLine = "\r\n";
        public const string TabString = "\t";
        /// <summary>
        /// The form feed control character, kept apart from the XML-style PageTagString.
        /// </summary>
        public const string FormFeedString = "\f";
        public const string PageTagString = "<page/>";


        // Literals for Xbrl
        public const string BeString = "be";
        public const string mayString = "may";
        public const string NumberString = "no";
        public const string UndefinedNumberString = "xx";
        public const string currencyString = "eur";
        public const string basisPointsUnitString = "bps";

        //for numbering sequences
        public const string sEnding = "s";
        public const string esEnding = "es";
        public const string yEnding = "y";
        public const string iesEnding = "ies";
        /// <summary>
        /// Ordinal suffixes, as in 1st, 2nd, 3rd and 4th.
        /// </summary>
        public const string stEnding = "st";
        public const string ndEnding = "nd";
        public const string rdEnding = "rd";
        public const string thEnding = "th";
        public const string MiddleNameSString = "S.";

        // covered verb
        public const string VerbContractionTString = "t";
        public const string VerbContractionVeString = "ve";
        public const string VerbContractionSString = "s";

        // Bookmark literals
        public const string LocationBMPrefixString = "El";
        public const string ErrorFlagBMPrefixString = "Ee";
        public const string BMOpenerString = "O";
        public const string BMCloserString = "C";
        public const string BMZeroString = "0";
        /// <summary>
        /// Two spaces, not a tab.
        /// </summary>
        public const string LevelSeparatorString = "  ";
        /// <summary>
        /// TitleZoneString and IntroString share the value "Introduction", so text holding it
        /// cannot tell the two apart by value alone.
        /// </summary>
        public const string TitleZoneString = "Introduction";
        public const string IntroString = "Introduction";
        public const string RecitalsString = "Recitals";
        public const string ArticlesString = "Articles";
        public const string ResolutionsString = "Resolutions";
        public const string OrdersString = "Orders";
        public const string FirstRecitalsString = "First Recitals";
        public const string SecondRecitalsString = "Second Recitals";
        public const string FirstResolutionsString = "First Resolutions";
        public const string SecondResolutionsString = "Second Resolutions";
        public const string FirstOrdersString = "First Orders";
        public const string SecondOrdersString = "Second Orders";
        /// <summary>
        /// These prefixes end in a space so a number can be appended directly: "Recital " + "3"
        /// gives "Recital 3".
        /// </summary>
        public const string RecitalsPrefixString = "Recital ";
        public const string ResolutionPrefixString = "Resolution ";
        public const string OrderPrefixString = "Order ";
        public const string FinalRecitalString = "Final Recital";
        public const string FinalFirstRecitalString = "Final First Recital";
        public const string FinalSecondRecitalString = "Final Second Recital";
        public const string FinalResolutionString = "Final Resolution";
        public const string FinalFirstResolutionString = "Final First Resolution";
        public const string FinalSecondResolutionString = "Final Second Resolution";
        public const string FinalOrderString = "Final Order";
        public const string FinalFirstOrderString = "Final First Order";
        public const string FinalSecondOrderString = "Final Second Order";
        /// <summary>
        /// The brackets are part of the value.
        /// </summary>
        public const string NotNumberedString = "[Not numbered]";
        public const string LetterString = "Letter";

        public const string MainTextString = "Main Text";
        public const string MainFileString = "Main File";
        public const string UntitledString = "Untitled";

        // bulk extraction literals
        public const string AllString = "All";
        public const string NumberSignString = "#";
        /// <summary>
        /// The semicolon has a space on each side, so splitting on this string does not split on a
        /// bare ";".
        /// </summary>
        public const string ConformingSeparatorString = " ; ";
        public const string UserPhraseTagString = "U";
        /// <summary>
        /// Ends in a space, so the phrase text follows directly after the colon and space.
        /// </summary>
        public const string PhrasePrefixString = "PHRASE: ";

        /// <summary>
        /// These form headings are upper case, so an ordinal, case-sensitive comparison matches
        /// only upper-case text.
        /// </summary>
        public const string Form10KString = "ANNUAL REPORT ON FORM 10-K";
        public const string Form10QString = "QUARTERLY REPORT ON FORM 10-Q";
        public const string YearEndedString = "FOR THE YEAR ENDED";
        public const string QuarterEndedString = "FOR THE QUARTER ENDED";
        public const string SectionsString = "SECTIONS";
        public const string FinancialStatementsString = "Financial Statements";
        /// <summary>
        /// Includes the trailing period.
        /// </summary>
        public const string RiskFactorsNumString = "1A.";
        public const string DocumentsIncorporatedString = "DOCUMENTS INCORPORATED";

        // the following are applicable to both velrovex and xbrl
        // we should be using strings defined here for any generic XML Element name


        //Document type related constants
        public const string Title = "title";
        public const string DocDate = "docDate";
        public const string GoverningLaw = "governingLaw";
        public const string PartyName = "partyName";
        public const string PartyJurisdiction = "partyJurisdiction";
        //Clause related constants
        public const string Name = "name";
        public const string DocRef = "docRef";
        //xbrl related constants
        public const string DtInstance = "dt_instance";
        public const string SubDocument = "subDocument"; //used in place of docRefInstanceName for nested xbrl contents document


        //element attribute constants
        public const string Bookmark = "bm";
        public const string BookmarkOne = "bm1";
        public const string BookmarkTwo = "bm2";
        public const string LengthProperty = "length";
        /// <summary>
        /// Capitalised, unlike the other names in this group.
        /// </summary>
        public const string TextProperty = "Text";
        /// <summary>
        /// Same value as PeriodString.
        /// </summary>
        public const string Dot = ".";


        // Additional general purpose strings
        public const string DefinedTerm = "definedTerm";
        public const string NoInfoAvailable = "No Information Available";
        public const string ExecutionDate = "Agreement Execution Date";

        #endregion
        #region Algorithm Defines

        /// <summary>
        /// LazyLoadList.Qsort uses this only as the starting capacity of its stack of partition
        /// bounds: 40 * 2 = 80 ints, two per deferred partition. Stack&lt;int&gt; grows past that
        /// as needed, so the value sets an initial size, not a hard limit.
        /// </summary>
        public const int MaxRecursionLevel = 40;// avoid infinite recursion
        /// <summary>
        /// In LazyLoadList.Qsort, a range with endRight - beginLeft greater than 7 is partitioned
        /// around a median-of-three pivot, and a smaller range is insertion-sorted. For example, a
        /// 7-item list goes straight to insertion sort, while an 8-item list is partitioned first.
        /// </summary>
        public const int MaxItemsForInsertionSort = 7;

        #endregion
    }
}
