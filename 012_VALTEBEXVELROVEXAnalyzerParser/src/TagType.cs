/*
 * Enumerates the kinds of markup tag the parser tells apart, from paragraph, page and formatting
 * tags to table, footnote, bookmark and content-control tags.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
	/// <summary>
	/// No member has an explicit value, so each takes its zero-based position (TAG_SGM is 0,
	/// TAG_PARAGRAPH is 1), and inserting a member before the end shifts every later value.
	/// </summary>
	public enum TagType{
        TAG_SGM,
        TAG_PARAGRAPH,
        TAG_LINE,
        TAG_PAGE,
        TAG_ENDPAGE,
        TAG_BOLD,
        TAG_ITALIC,
        TAG_UNDERLINE,
        TAG_DUNDERLINE,
        TAG_TAB,
        TAG_JUSTIFICATION,
        TAG_DISTANCE_LEFT,
        TAG_DISTANCE_RIGHT,
        TAG_MARGIN_LEFT,
        TAG_MARGIN_RIGHT,
        TAG_HARD_PAGE,
        TAG_SECTION,
        TAG_FIRST_INDENT,
        TAG_MARGIN_ADJUST,
        TAG_AUTOPARANUM,
        TAG_PARASTYLE,
        TAG_ANSI_CHAR,
        TAG_PAGE_NUM,
        TAG_NOCOUNT,
        TAG_ROW,
        TAG_CELL,
        TAG_DOCHEADERTYPE,
        TAG_DOCHEADERSEQUENCE,
        TAG_DOCHEADERDESCRIPTION,
        TAG_HEADER,
        TAG_FOOTER,
        TAG_ENDNOTE,
        TAG_FOOTNOTE,
        TAG_ANNOTATION,
        TAG_CAPTION,
        TAG_FNREF,
		TAG_HYPERLINK,
		TAG_END_OF_LINE,
		TAG_CE_VARIABLE,
		TAG_CE_NOTE,
		TAG_CE_INCLUDE_TEMPLATE,
		TAG_CE_ATTACH_TEMPLATE,
        TAG_RUN,
        TAG_PG,
        TAG_ACTUALOFFSET,
        TAG_UNDEFINED,
		TAG_DOC_NAME,
		TAG_CONTENT_CONTROL,
		TAG_SUPER_SCRIPT,
		TAG_ANCHOR,
		WORD_BOOKMARK,
		BOOKMARK_ERROR,
		BOOKMARKED_SEC_REF,
        TAG_TABLE
    };
}
