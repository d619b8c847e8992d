/*
 * Declares the state and operations that parsing code reaches through one object. The state covers
 * running counters for pages, paragraphs, tables, rows, cells, words and sentences, and layout
 * values such as margins and indents. It also covers tag and text-span lists, context flags, and
 * the sentence, tag and word state machines, alongside a few processing methods. Every property
 * has a setter except Document and WorkFlow, so any holder of the interface can overwrite almost
 * all shared state, and what one caller sets is what the next caller reads.
 */
using System;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Document;
using System.Text;
using System.Collections.Generic;

namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
	public interface IParserDataProvider
	{
		string InputFile {get; set;}
		VALTEBEX.VELROVEX.Analyzer.Jargon.WordEncoder Encoder {get; set;}
		VALTEBEX.VELROVEX.Analyzer.Document.EdgarDocumentHeader EdgarDocHeader {get; set;}
		int ParagraphNumber {get; set;}
		int PageCount {get; set;}
		// Index of first char in the current paragraph
		int ParaTextStart {get; set;}

		int RunStartWord {get; set;}
		int RunStartSentence {get; set;}
		int ParStartPage {get; set;}
		int TableNumber {get; set;}
		int RowNumber {get; set;}
		int CellNumber {get; set;}
		int HeaderNum {get; set;}
		int PgHeaderNum {get; set;}
		int FootnoteNum {get; set;}
		
		int SkipNoText {get; set;}
		int NoCount {get; set;}
		int CharOffset {get; set;}

		NumbersIterator NumIter {get; set;}
		ParagraphTextList ParensList {get; set;}
		ParagraphTextList BracketsList {get; set;}
		ParagraphTextList AngleBracketsList {get; set;}
		Document.MainElementList BIUDList {get; set;}
		Document.MainElementList HLList {get; set;}
		int SizeParagraph {get; set;}
		int MarginLeft {get; set;}
		int MarginRight {get; set;}
		int MarginAdjust {get; set;}
		int FirstIndent {get; set;}
		int DistanceRight {get; set;}
		int DistanceLeft {get; set;}
		int DistanceLeftCount {get; set;}
		int HangingDistanceLeft {get; set;}

		/// <summary>
		/// Document has only a getter while Document1, of the same type, is settable; they are
		/// separate members and nothing in this interface ties one to the other.
		/// </summary>
		VALTEBEX.VELROVEX.Analyzer.Document.Document Document {get;}

		VALTEBEX.VELROVEX.Analyzer.Document.Document Document1 {get; set;}

		VALTEBEX.VELROVEX.Analyzer.Shared.AnalyzerMode Mode {get; set;}
		TagList BoldList {get; set;}
		TagList ItalicList {get; set;}
		TagList UnderlineList {get; set;}
        TagList UnderlineTagList { get; set; }
		TagList BookmarkedSecRefList  {get; set;}

		TagList HyperLinkList {get; set;}
		TagList TabList {get; set;}		
		TagList CEVariablelist {get; set;}
		TagList CEIncludeTemplate {get; set;}
		TagList CEAttachTemplate {get; set;}
		TagList CClist {get; set;}
		TagList SSlist {get; set;}
		TagList Anchor {get; set;}
		TagList WordBookmarkList {get; set;}
		TagList bookmarkErrorList {get; set;}

		ElementJustification Justification {get; set;}
		Provision Provision {get; set;}
		ProvisionList ProvisionList {get; set;}
		bool RemoveParenNumberSuffix {get; set;}
		bool IsInHeader {get; set;}
		bool IsInSubDocument {get; set;}
		bool IsInCENote { get; set; }
		bool IsInFootnote {get; set;}
		bool IsInCell {get; set;}
		bool AfterEmptyParagraph {get; set;}

		bool HasLeadingJargon {get; set;}
		bool HasPgNumAtPage {get; set;}

		int Word {get; set;}

		int SentenceCount {get; set;}
		VALTEBEX.VELROVEX.Analyzer.Document.Sentence Sentence {get; set;}
		SentenceStateMachine SentenceSM {get; set;}
		int SentenceStart {get; set;}

		/// <summary>
		/// PlainText is a settable StringBuilder reference, so code that kept the old builder goes
		/// on writing to it after a new one is assigned.
		/// </summary>
		System.Text.StringBuilder PlainText {get; set;}
		int StartPos {get; set;}
		string TextPage {get; set;}
		SkipArray SkippedPos {get; set;}

		// Additional Members
		int AutoParaNumBegin {get; set;}
		int SpacesBefore1stWordInPara {get; set;}
		TagStateMachine TagSM {get; set;}
		/// <summary>
		/// The WordStateMachine shown with this code treats letters and digits as unit continuers
		/// and '&lt;' as an open bracket. It treats punctuation and the codes 6 and 182 as
		/// punctuation, emitting each punctuation character as a unit of its own.
		/// </summary>
		WordStateMachine WordSM {get; set;}

		int CurrentPage {get; set;}

		bool HasFootnotesAtPage {get; set;}

		bool HasFootnotesAtThisPage {get; set;}

        bool ContainsCaption { get; set; }

        bool FirstDocPage { get; set; }

		bool FirstPageHeaderType { get; set; }

		int MinContBearingWords { get; set; }

		int OpenNoCountBlocks  { get; set; }
		int OpenNoCountBlocks1  { get; set; }

		int LActualOffsetHtm { get; set; }

        //List of 'critical' myself,pageacction etc
        List<string> CriticalItems { get; set; }

        bool FindJargonReverse(JargonTypes eSrcJargon, int nSentence, int nEndWord);

        VALTEBEX.VELROVEX.Analyzer.Shared.IDocumentWorkflow WorkFlow{ get ;}

		SectionNumberText LastMainProvNumber { get; set; }
        int DistanceToCompanyJargon { get; set; }
        int EntityExcusalJargonWords { get; set; }

        //Check if first paragraph in cell moved into previos cell - begin
        int ContractExpressNonContinousParaNum { get; set; }
        //Check if first paragraph in cell moved into previos cell - end

        void ProcessWord(bool bInTag);
		void BuildJargonList();
		void ProcessPDFStyleProvision();
		/// <summary>
		/// aAvoidNumbers is passed by ref, so an implementation may replace the caller's array
		/// object itself, not only change its contents.
		/// </summary>
		void AvoidNumeration(ref UIntArray aAvoidNumbers);
	}

}
