/*
 * Converts an open Word document into tagged SGML or XML output and can later put bookmarks back
 * into that document. CreateGDFContainer builds the writer, and ConvertToSgm attaches the file
 * writer for the configured format before calling ConvertToGDFWriter. That method switches the
 * view to print layout, reads sections and page breaks, numbers the pages, collects heading styles
 * and notes, and then converts the main text. Footnotes, endnotes, footers and headers are
 * converted afterwards by the same ConvertDocToSgm path. Each paragraph is split into runs at
 * fields, page breaks, character attributes and note references, and the runs are written with
 * nocount bookkeeping. InsertBookmarks reads the tagged output alongside a bookmark stream, maps
 * output positions back to document positions and adds Word bookmarks.
 */
using System;

using System.IO;

using System.Reflection;

using System.Text;

using System.Text.RegularExpressions;

using System.Xml;

using Minerex.West.Ffc.FfcUtilities;


namespace Minerex.West.FileConverter.FfcWom2003
{
	/// <summary>
	/// Summary description for WordHandle.
	/// </summary>
	public class WordHandle : Minerex.West.Ffc.FfcUtilities.DocumentHandle
	{
        /// <summary>
        /// Writer container made by CreateGDFContainer. ConvertToGDFWriter disposes it and sets it
        /// to null, so CreateGDFContainer must run again before each conversion.
        /// </summary>
        private SgmWriter mySgmWriter;
        /// <summary>
        /// Symbolic fonts that both the application reports and the static font map knows, keyed by
        /// font name with their EChAttr as value; filled in PrepareConversion.
        /// </summary>
        private System.Collections.Hashtable mySymbFontNames;
        private Word.Document _wordDoc;
        /// <summary>
        /// PAGE objects in document order, each stored as its own key and value. ReadPageBreaks
        /// fills it, and DivideParIntoRuns narrows it to each run to find page starts.
        /// </summary>
        internal System.Collections.SortedList myPages;
        /// <summary>
        /// SECTION objects numbered from 1 in document order, each stored as its own key and value.
        /// Page lookups, page numbering and header and footer conversion all walk this list.
        /// </summary>
        internal System.Collections.SortedList mySections;
        /// <summary>
        /// Footnotes as FTN objects, each chained to the previous one. PrepareConversion fills it
        /// and ConvertFootnotes writes the note texts.
        /// </summary>
        internal System.Collections.SortedList myFootnotes;
        /// <summary>
        /// Endnotes as EDN objects, chained and filled in the same way as the footnotes.
        /// </summary>
        internal System.Collections.SortedList myEndnotes;
        /// <summary>
        /// Runs held back by WriteToSgm because they do not count toward document positions.
        /// FlushNocounts writes them inside a nocount tag and then resets this to null; null means
        /// nothing is waiting.
        /// </summary>
        private System.Collections.ArrayList myNotCountedRuns;
        /// <summary>
        /// Maps the local name of each built-in heading style to its level, stored as a byte from 1
        /// to 9.
        /// </summary>
        private System.Collections.Hashtable myHeaderStyles;
        /// <summary>
        /// Latest heading number text for each list level, index 0 to 9. InsertParNumRun updates
        /// it, and PAGE.WriteNo reads it when a page number is written.
        /// </summary>
        private string[] myLastHeaderNumbs;
        /// <summary>
        /// Number format templates for the same list levels, kept in step with myLastHeaderNumbs.
        /// </summary>
        private string[] myLastHeaderTemplates;
        /// <summary>
        /// Table layout for the range being converted; indexing it with a paragraph segment gives
        /// that paragraph's TABLOC.
        /// </summary>
        private TableElement myTableContainer;
        /// <summary>
        /// Numbering state told about each paragraph through NewPar; it formats AUTONUM-type field
        /// results.
        /// </summary>
        private AUTONUM myAutonum;
        /// <summary>
        /// End position of the last run that was actually written. WriteToSgm uses the gap to the
        /// next run's start as the nocount adjustment.
        /// </summary>
        private int myLastEnd;
        /// <summary>
        /// Last run written. RUN.WriteToSgm updates it by reference, and ClearChp closes its
        /// character properties at the end of each paragraph.
        /// </summary>
        private RUN myLastRun;
        /// <summary>
        /// Created in the constructor and disposed in Dispose, so it lasts as long as this handle.
        /// </summary>
        private MessageFilter _messageFilter;
        /// <summary>
        /// Bookmark names allowed for insertion; only the keys matter, every value is null. Filled
        /// by LoadResultsXmlBkms.
        /// </summary>
        private System.Collections.Hashtable _allowedBkmNames;
        /// <summary>
        /// Start-of-paragraph flags. They are set to true before each paragraph and passed by
        /// reference to every RUN.WriteToSgm call, which can change them.
        /// </summary>
        private bool myBeginPar = true;
        private bool myBeginParStrict = true;
        /// <summary>
        /// Table location of the previously written paragraph; WriteExtTags compares it with the
        /// next one to decide which table tags to open or close.
        /// </summary>
        private TABLOC myTableLocation = TABLOC.None;

        /// <summary>
        /// Raised with percentages during conversion (10, then steps up to 90, then 100) and during
        /// bookmark insertion.
        /// </summary>
        public override event Minerex.West.Ffc.FfcUtilities.DocumentHandle.ProgressUpdateHandler OnProgressUpdate;

        /// <summary>
        /// Opens the document through WordStuff.GetWordDoc and hands the result to the object
        /// constructor.
        /// </summary>
        public WordHandle(string sFullPathDocWwsi) : this(Minerex.West.Common.Utilities.WordStuff.GetWordDoc(sFullPathDocWwsi)) { }

		/// <summary>
		/// The argument must be a Word.Document; the cast throws InvalidCastException otherwise.
		/// </summary>
		public WordHandle(object theWordDoc)
		{
			_messageFilter = new MessageFilter();
			_wordDoc = (Word.Document)theWordDoc;

			// Static font maps and configuration are built only by the first instance, because
			// InitStatics checks one static map for null.
			InitStatics();
		}

		//=============================================================


        public Minerex.West.FileConverter.GDFWriters.IGDFWriterContainer CreateGDFContainer() {
            // Each call makes a new writer and replaces the static ourSgmTag, so the tag
            // configuration from the latest call applies to every instance. The font is created
            // after Init so it can use the new tag set.
            this.mySgmWriter = new SgmWriter();
            ourSgmTag = new Minerex.West.FileConverter.Configuration.SgmTag(_configParams.SuppressedFfcTags, GetOutputFormat());
            mySgmWriter.Init(ourSgmTag);
            this.mySgmWriter.Font = new FONT(SgmTag);
            return this.mySgmWriter;
        }

        //-----------------------------------------------------------------

        #region here there are converter properties
        internal static System.Collections.Hashtable SymbolicFontNamesByChAttr
        {
            // Static, so every instance shares the map filled by InitStatics; it stays null until
            // the first instance has been constructed.
            get { return WordHandle.ourSymbolicFontNamesByChAttr; }
        }
        public static Minerex.West.FileConverter.Configuration.SgmTag SgmTag
        {
            get { return WordHandle.ourSgmTag; }
        }
        internal static System.Collections.ArrayList Justifications
        {
            get { return WordHandle.ourJustifications; }
        }
        #endregion

        #region here there are entry points
        /// <summary>
        /// Diagnostic pass that changes no output. It logs every field in the document, then for
        /// each paragraph logs its segment, its text and the fields that fall inside it.
        /// </summary>
        public void FieldExplorer()
        {
            // Repaginates and updates fields first so the positions logged below are current; the
            // undo stack is cleared after each step that changes the document.
            this._wordDoc.Repaginate();
            this._wordDoc.UndoClear();

            Word.Range r = this._wordDoc.Content;
            Word.Fields fs = r.Fields;

            FIELD prevFld = null;
            fs.Update();
            System.Collections.SortedList flds = new System.Collections.SortedList();

            foreach (Word.Field fld in fs)
            {
                FIELD f = new FIELD(fld, prevFld);
                // Each FIELD is both key and value, so NarrowSortedList can later find entries by
                // passing a SEGM, relying on the keys' own comparison.
                flds.Add(f, f);

                prevFld = f;

                Logger.Write(LogLevel.None, "Field in doc: {0}", f);
            }

            Word.Paragraphs prgs = r.Paragraphs;

            foreach (Word.Paragraph pr in prgs)
            {
                Word.Range pRange = pr.Range;
                string aTxt = pRange.Text;
                SEGM aSegm = new SEGM(pRange);

                Logger.Write(LogLevel.None, "Parag: {0}/{1}", aSegm, aTxt);

                // Returns null when no field matches the paragraph segment.
                System.Collections.SortedList fldsAtParag = this.NarrowSortedList(flds, aSegm);

                Logger.Write(LogLevel.None, "Relevant Fields: {0}", fldsAtParag);
            }
        }
        /// <summary>
        /// start to convert
        /// </summary>
        public override void ConvertToSgm(string theSgmFileName)
        {
            // Output goes to one file writer registered on the container. An SGML target uses
            // GDFWriterSgm and every other format uses GDFSGMv2Writer; both get the same tag
            // configuration.
            Logger.Write(LogLevel.Middle, "target: {0}", theSgmFileName);
            Minerex.West.FileConverter.GDFWriters.IGDFWriterContainer container = this.CreateGDFContainer();
            if (ourSgmTag.outFileType == Minerex.West.Ffc.FfcUtilities.OutputFormatType.SGML) {
                GDFWriterSgm mySgmWriter = new GDFWriterSgm();
                mySgmWriter.InitWriter(theSgmFileName, SgmTag);
                container.RegisterGDFWriter(mySgmWriter);
            } else {
                Minerex.West.FileConverter.GDFWriters.GDFSGMv2Writer mySgmWriter = new Minerex.West.FileConverter.GDFWriters.GDFSGMv2Writer();
                mySgmWriter.InitWriter(theSgmFileName, SgmTag);
                container.RegisterGDFWriter(mySgmWriter);
            }
            // Requires CreateGDFContainer to have run, which the line above makes sure of.
            this.ConvertToGDFWriter();
		}
        /// <summary>
        /// Body is empty; bookmark removal is done by the overload that takes a bool.
        /// </summary>
        public override void RemoveBookmarks(string folderPathTmp)
        {
           
       }
        /// <summary>
        /// Full conversion. Steps in order: per-conversion collections are built, view state is
        /// saved, the view is forced to print layout, the document is repaginated and its fields
        /// updated, sections and page breaks are read and pages numbered, then the content is
        /// converted. Cleanup and Logger.Terminate run even when an exception or cancellation
        /// occurs.
        /// </summary>
        public void ConvertToGDFWriter()
        {
            base.SetTraceOptions();
            // Init must come before anything else, since every later step fills or reads the
            // collections it creates; Cleanup sets them back to null in the outer finally.
            this.Init();

            try
            {
                // Keeps the writer's font so it can be disposed after mySgmWriter has been
                // disposed and set to null.
                FONT oldFont = this.mySgmWriter.Font;
                try
                {


                    // Field-code display and view type are read here so the inner finally can put
                    // them back.
                    Word.View aView = this._wordDoc.ActiveWindow.View;
                    aView.ShowAll = false;
                    bool viewFieldCodesInitialValue = aView.ShowFieldCodes;

                    Word.WdViewType viewTypeInitialValue = aView.Type;

                    // For XML output the whole result is wrapped in an SGM element that is closed
                    // just before the writer is disposed.
                    if (ourSgmTag.outFileType == Minerex.West.Ffc.FfcUtilities.OutputFormatType.XML)
                        mySgmWriter.WriteTag(true, "SGM");
                    bool viewDisplayPageBoundariesInitialValue;
                    try
                    {
                        // DisplayPageBoundaries is read through late binding. If the read throws,
                        // the static flag is cleared, so later conversions in this process skip
                        // the probe and treat the value as true.
                        viewDisplayPageBoundariesInitialValue = ourDisplayPageBoundariesExists ?
                            (bool)aView.GetType().InvokeMember(
                              "DisplayPageBoundaries",
                              BindingFlags.GetProperty,
                              null,
                              aView,
                              new object[] { }) : true;
                    } catch (Exception) {
                      viewDisplayPageBoundariesInitialValue = true;
                      ourDisplayPageBoundariesExists = false;      
                    }
                    try
                    {
                        // Screen updating stays off during the conversion and is switched back on
                        // in the finally block.
                        this._wordDoc.Application.ScreenUpdating = false;
                        // avoid message "Save changes in ..?"
                        this._wordDoc.UndoClear();
                        Logger.Write(LogLevel.None, "Converting {0}...", this._wordDoc.Name);
                        Logger.Write(LogLevel.Long, "fonts by attr: {0}", ourSymbolicFontNamesByChAttr);
                        Logger.Write(LogLevel.Long, "fonts by names: {0}",
                            ourChAttrBySymbolicFontNames);

                        // Page numbers and page positions are read from print layout, so any other
                        // view type is switched over first.
                        if (viewTypeInitialValue != Word.WdViewType.wdPrintView)
                            aView.Type = Word.WdViewType.wdPrintView;

                        // Moves the selection to the last line of the document before
                        // repagination.
                        this.PaginationMsBugWorkAroundUhh();

                        // When page boundaries are hidden they are switched on through the same
                        // late-bound property.
                        if (!viewDisplayPageBoundariesInitialValue)
                            aView.GetType().InvokeMember(
                                "DisplayPageBoundaries",
                                BindingFlags.SetProperty,
                                null,
                                aView,
                                new object[] { true });

                        Word.Range theDocRange = this._wordDoc.Content;
                        // Repaginating and updating fields here means ReadPageBreaks and
                        // ReadSortedLists see final positions; subdocuments update their own
                        // fields in ReadSortedLists.
                        this._wordDoc.Repaginate();
                        this._wordDoc.UndoClear();
                        theDocRange.Fields.Update();
                        this._wordDoc.UndoClear();
                        // Disposing the writer at the end of this block ends the output, so the
                        // closing SGM tag must be written inside it.
                        using (this.mySgmWriter)
                        {
                            if (viewFieldCodesInitialValue)
                                // for all fields read
                                aView.ShowFieldCodes = false;

                            // Sections must be read before page breaks because ReadPageBreaks
                            // looks up the section for each page, and NumeratePages needs both.
                            this.ReadSections(theDocRange);
                            this.ReadPageBreaks(theDocRange);
                            this.NumeratePages();

                            // to convert field codes
                            aView.ShowFieldCodes = true;
                            // PrepareConversion fills the heading styles, symbolic fonts and note
                            // lists that ConvertDocToSgm relies on.
                            this.PrepareConversion();
                            this.ConvertDocToSgm(ESubd.eMain, this._wordDoc, theDocRange);
                            if (ourSgmTag.outFileType == Minerex.West.Ffc.FfcUtilities.OutputFormatType.XML)
                                this.mySgmWriter.WriteTag(false, "SGM");
                        }
                        this.mySgmWriter = null;
                        Logger.Write(LogLevel.None, "Done");
                    }
                    finally
                    {
                        // Only properties that differ from their saved values are written back,
                        // which cuts down on COM calls.
                        if (viewFieldCodesInitialValue != aView.ShowFieldCodes)
                            aView.ShowFieldCodes = viewFieldCodesInitialValue;
                        if (viewTypeInitialValue != aView.Type)
                            aView.Type = viewTypeInitialValue;
                        this._wordDoc.Application.ScreenUpdating = true;
                    }
                }
                finally
                {
                    // Disposed after the inner try completes, whether it succeeded or not.
                    if (oldFont != null)
                        oldFont.Dispose();
                }

                // The final 100 percent report is skipped when the analysis was cancelled.
                if (this.OnProgressUpdate != null && !AnalysisCancelled)
                    this.OnProgressUpdate(this, new Minerex.West.Common.Events.EventArgsProgressUpdate(100, "Converting document...", false));
            }
            finally
            {
                // Cleanup sets the per-conversion collections to null, so this handle needs
                // another ConvertToGDFWriter call, which calls Init, before it can convert again.
                this.Cleanup();
                Logger.Terminate();
            }
        }
        /// <summary>
        /// insert bookmarks listed in the bookmark file into the Word document
        /// </summary>
        public override void InsertBookmarks(string theSgmFileName, string theBkmFileName, string fullPathResultsXml, ref int numBookmarks)
        {
            // Reads the results XML, the tagged output and the bookmark file, then inserts the
            // matching bookmarks into the document. The document is marked as saved in every case
            // and errors are logged and rethrown.
            base.SetTraceOptions();

            try
            {

                // Must run before InsertBkms because InsertBkm drops any bookmark whose name is
                // not loaded here.
                LoadResultsXmlBkms(fullPathResultsXml);

                Logger.Write(LogLevel.None, "Bookmark insertion from {0} using {1}",
                    theSgmFileName, theBkmFileName);
                using (System.IO.TextReader readerSgm = new System.IO.StreamReader(theSgmFileName))
                {
                    // The total is half the number of lines in the bookmark file, using integer
                    // division: 11 lines give 5. This total scales the progress reports.
                    int bookmarkNum = Minerex.West.Ffc.FfcUtilities.DocumentHandle.CountLines(theBkmFileName) / 2;
                    numBookmarks = bookmarkNum;
                    using (System.IO.TextReader readerBkm = new System.IO.StreamReader(theBkmFileName))
                    {
                        Minerex.West.Ffc.FfcUtilities.SgmUnits sgmUnits = new Minerex.West.Ffc.FfcUtilities.SgmUnits(readerSgm);
                        FfcBkms ffcBkms = new FfcBkms(readerBkm);

                        // SgmUnits supplies the tagged output one unit at a time and FfcBkms
                        // supplies the bookmark entries; InsertBkms reads both streams side by
                        // side.
                        this.InsertBkms(sgmUnits, ffcBkms, bookmarkNum);
                    }
                }

                Logger.Write(LogLevel.None, "Done");

            }
            catch (Exception theException)
            {
                Logger.Write(LogLevel.None, "Bookmark insertion Error: {0}", theException);
                // A bare throw keeps the original stack trace.
                throw;

            }
            finally
            {
                // Marks the document as saved even after a failure.
                this._wordDoc.Saved = true;
                Logger.Terminate();
            }
        }
        /// <summary>
        /// remove bookmarks from Word document
        /// </summary>
        public void RemoveBookmarks(bool theRemoveColors)
        {
            // Works in two passes. The first pass reads every bookmark, optionally resets its
            // colour, and collects those whose names start with "El". The second pass deletes the
            // collected ones, so the document's Bookmarks collection is not changed while it is
            // being enumerated.
            System.Collections.ArrayList bookmarks = new System.Collections.ArrayList();
            int counter = 0;

            base.SetTraceOptions();
            try
            {
                Logger.Write(LogLevel.Long, "remove bm");

                Logger.Write(LogLevel.None, "Cleaning {0}", this._wordDoc.Name);


                foreach (Word.Bookmark aBookmark in this._wordDoc.Bookmarks)
                {
                    // The undo stack is cleared every 50 bookmarks, starting with the first one
                    // when counter is 0.
                    if (counter % 50 == 0)
                        this._wordDoc.UndoClear();

                    string bookmarkName = aBookmark.Name;
                    // all bookmarks should be  renamed to El... before
                    if (bookmarkName.StartsWith("El"))
                        bookmarks.Add(aBookmark);

                    // The colour reset applies to every bookmark, not only those that will be
                    // deleted.
                    if (theRemoveColors)
                        aBookmark.Range.Font.Color = Word.WdColor.wdColorAutomatic;

                    counter++;

                }

                counter = 0;
                foreach (Word.Bookmark aBookmarks in bookmarks)
                {
                    if (counter % 50 == 0)
                        this._wordDoc.UndoClear();
                    Logger.Write(LogLevel.Long, "deleting {0}", aBookmarks.Name);
                    aBookmarks.Delete();
                    counter++;
                }

                Logger.Write(LogLevel.None, "Done");
            }
            catch (Exception theException)
            {
                Logger.Write(LogLevel.None, "Document Cleaning Error: {0}", theException);
                throw;

            }
            finally
            {
                Logger.Terminate();
            }
        }
        #endregion
        #region bookmark insertion subroutines
        /// <summary>
        /// Matches positions in the tagged output to document positions. curPos counts the
        /// characters that correspond to document text. wordIs is a paragraph/character position in
        /// the output, and wordWillBe adds up the relative shifts read from the bookmark stream.
        /// Once wordIs reaches wordWillBe, the current bookmark is accepted at curPos and the next
        /// one is read.
        /// </summary>
        internal void InsertBkms(Minerex.West.Ffc.FfcUtilities.SgmUnits theSgmUnits, FfcBkms theFfcBkms, int iTotalBookmarks) {
			// The document end is read once and used to clamp every bookmark range in InsertBkm.
			int docEnd = this._wordDoc.Content.End;
			System.Collections.IEnumerator ember = theFfcBkms.GetEnumerator();
            SHIFT wordWillBe = new SHIFT(0, 0);
            // wordIs starts at paragraph -1, before any p tag has been counted.
            SHIFT wordIs = new SHIFT(-1, 0);

			int curPos = 0;
            
            // Depth of nested nocount tags. nocount adds up counted widths inside the outermost
            // one and is reset only when that outermost tag opens.
            int nocountLevel = 0;
			int nocount = 0;
			// Characters are counted only between p and /p tags.
			bool isPar = false;
			System.Collections.Hashtable tmpBkms = new System.Collections.Hashtable();
			FfcBkm lastBkm = null;
			// Number of bookmarks actually inserted; InsertBkm increments it by reference.
			int bookmarkNum = 0;
            string gNo = null;
            int nn = 0;

			foreach (Minerex.West.Ffc.FfcUtilities.SgmUnit sgmUnit in theSgmUnits)
			{
                // avoid message "Save changes in ..?"
                if (bookmarkNum % 50 == 0)
                    this._wordDoc.UndoClear();

				Logger.Write(LogLevel.Long, "Char: {0}, Pos: {1}",
					sgmUnit, curPos);

				// Bookmarks whose target is already reached are accepted straight away at curPos.
				// When the stream ends, the method returns, and any bookmark still open in tmpBkms
				// is not inserted.
				while (lastBkm == null)
				{
					if (!ember.MoveNext())
						return;	// End of stream. Nothing to do!

					lastBkm = (FfcBkm)ember.Current;

					Logger.Write(LogLevel.Long, "Read Ffc bkm: {0}", lastBkm);

					wordWillBe.Add(lastBkm.ShiftPar, lastBkm.ShiftChar);
					if (wordIs.CompareTo(wordWillBe) >= 0)
					{
						AcceptBookmark(docEnd, tmpBkms, lastBkm, curPos, ref bookmarkNum, iTotalBookmarks);
						lastBkm = null;
					}
				}


                int charWidth = 0;
                int isWidth = 0;

				// A plain character is one position wide. A tag is one wide only when IsThickTag
				// is set.
				if (sgmUnit.Type == Minerex.West.Ffc.FfcUtilities.ESgmUnitType.PlainChar)
				{
					charWidth = 1;
				}
				else 
				{
					charWidth = sgmUnit.IsThickTag ? 1 : 0;
                    
					Logger.Write(LogLevel.Long, "Tag {0}. Width: {1}",
						sgmUnit.Tag, charWidth);

					// Only the outermost nocount opening resets the counter, so inner nocount
					// sections add to the same total.
					if (sgmUnit.Tag.StartsWith("nocount"))
					{
						if (nocountLevel++ == 0)
							nocount = 0;

						Logger.Write(LogLevel.Long, "Entering nocount, level {0}, counter: {1}",
							nocountLevel, nocount);
					}
					else if (nocountLevel > 0 && sgmUnit.Tag.StartsWith("/nocount"))
					{
						Logger.Write(LogLevel.Long, "exiting nocount, level {0}", nocountLevel);
						// The first eight characters, "/nocount", are dropped, and if an '='
						// follows only the text after it is parsed. For example, with tag text
						// /nocount=3 and 5 counted characters inside, nocount becomes 5 - 3 = 2.
						gNo = sgmUnit.Tag.Substring(8);
						nn = gNo.IndexOf('=');
						if (nn >= 0)
							gNo = gNo.Substring(nn + 1);

						nn = Int32.Parse(gNo);
						Logger.Write(LogLevel.Long, "Counter = {0} - {1}", nocount, nn);
						nocount -= nn;
						Logger.Write(LogLevel.Long, "Position: {0} + {1}", curPos, nocount);
						// The net count is applied only when the outermost nocount closes; it
						// moves curPos and the character part of wordIs by that amount.
						if ((nocountLevel -= 1) == 0)
						{
							curPos += nocount;
							wordIs.Add(0, nocount);
						}
					}
					else if (sgmUnit.Tag == "p")
					{
						// Opening a paragraph moves wordIs by one paragraph, and the p tag's own
						// width, if it is thick, is added to its character part.
						isWidth = 1;
						isPar = true;
					}
					else if (sgmUnit.Tag == "/p")
						isPar = false;
				}

				if (isPar)
				{
					if (nocountLevel == 0)
					{
						// Outside nocount, each counted unit moves both curPos and wordIs, and a
						// bookmark may be accepted right after the move.
						curPos += charWidth;
                        
						Logger.Write(LogLevel.Long, "Not in nocount");
						wordIs.Add(isWidth, charWidth);
						if (wordIs.CompareTo(wordWillBe) >= 0)
						{
							AcceptBookmark(docEnd, tmpBkms, lastBkm, curPos, ref bookmarkNum, iTotalBookmarks);
							lastBkm = null;
						}
					}
					else
					{
						// Inside nocount, widths are only collected; they reach curPos when the
						// outermost nocount closes.
						nocount += charWidth;
					}
				}
				
			}
		}
        /// <summary>
        /// Wraps Document.Range, which takes its bounds as object references.
        /// </summary>
        private Word.Range GetRange(int theStart, int theEnd)
        {
            Object rangeStart = theStart;
            Object rangeEnd = theEnd;
            Word.Range aRange = this._wordDoc.Range(ref rangeStart, ref rangeEnd);
            return aRange;
        }
        private void PaginationMsBugWorkAroundUhh()
        {
            // Selects the last line of the document by going to the last line from position 1;
            // ConvertToGDFWriter calls this right before repaginating.
            Word.Range r1 = this.GetRange(1, 1);

            object aLine = Word.WdGoToItem.wdGoToLine;
            object last = Word.WdGoToDirection.wdGoToLast;
            r1.GoTo(ref aLine, ref last, ref ourMissing, ref ourMissing).Select();
        }
        #endregion
        #region private procedures
        /// <summary>
        /// Builds the static maps once per process; the null check of one map covers all of them,
        /// since they are assigned together. Hashtable.Add throws on a repeated key, so every
        /// EChAttr and every font name in this list must appear only once.
        /// </summary>
        private void InitStatics()
        {
            if (ourSymbolicFontNamesByChAttr == null)
            {
                // The configuration object is static and is created together with the font maps.
                _configParams = new Minerex.West.FileConverter.Configuration.FfcConfiguration();
                ourSymbolicFontNamesByChAttr = new System.Collections.Hashtable();
                ourChAttrBySymbolicFontNames = new System.Collections.Hashtable();
                AddChAttrFont(EChAttr.eWP_TypographicSymbols, "WP TypographicSymbols");
                AddChAttrFont(EChAttr.eSymbol, "Symbol");
                AddChAttrFont(EChAttr.eMarlett, "Marlett");
                AddChAttrFont(EChAttr.eMSOutlook, "MS Outlook");
                AddChAttrFont(EChAttr.eMTExtra, "MT Extra");
                AddChAttrFont(EChAttr.eWingdings2, "Wingdings 2");
                AddChAttrFont(EChAttr.eWingdings, "Wingdings");
                AddChAttrFont(EChAttr.eWebdings, "Webdings");
                AddChAttrFont(EChAttr.eWPIconicSymbolsA, "WP IconicSymbolsA");
                AddChAttrFont(EChAttr.eWPIconicSymbolsB, "WP IconicSymbolsB");
                AddChAttrFont(EChAttr.eBookshelfSymbol1, "Bookshelf Symbol 1");
                AddChAttrFont(EChAttr.eBookshelfSymbol2, "Bookshelf Symbol 2");
                AddChAttrFont(EChAttr.eBookshelfSymbol3, "Bookshelf Symbol 3");
                AddChAttrFont(EChAttr.eBookshelfSymbol4, "Bookshelf Symbol 4");
                AddChAttrFont(EChAttr.eBookshelfSymbol5, "Bookshelf Symbol 5");
                AddChAttrFont(EChAttr.eCommonBullets, "CommonBullets");
                AddChAttrFont(EChAttr.ePxDocExp, "PxDocExp");
                AddChAttrFont(EChAttr.eWPCyrillicA, "WP CyrillicA");
                AddChAttrFont(EChAttr.eWPCyrillicB, "WP CyrillicB");
                AddChAttrFont(EChAttr.eWPGreek, "WP Greek");
                AddChAttrFont(EChAttr.eWPHebrew, "WP Hebrew");
                AddChAttrFont(EChAttr.eWPMathA, "WP MathA");
                AddChAttrFont(EChAttr.eWPMathB, "WP MathB");
                AddChAttrFont(EChAttr.eWPMathExtendedA, "WP MathExtendedA");
                AddChAttrFont(EChAttr.eWPMathExtendedB, "WP MathExtendedB");

                // Justifications returns this list, in the order added: l, c, r, f.
                ourJustifications = new System.Collections.ArrayList();
                ourJustifications.Add("l");
                ourJustifications.Add("c");
                ourJustifications.Add("r");
                ourJustifications.Add("f");

            }
        }
        /// <summary>
        /// Requires Init, since it fills collections Init creates. It maps heading styles, records
        /// which available fonts are symbolic, and reads footnotes and endnotes in document order
        /// with each one chained to the previous. It throws AnalysisCancelledException when
        /// cancelled, and otherwise reports 10 percent.
        /// </summary>
        private void PrepareConversion()
        {
            FTN prevFtn = null;
            FTN curFtn = null;
            EDN prevEdn = null;
            EDN curEdn = null;

            //===================
            this.InitHeaderStyles();
            Logger.Write(LogLevel.Long, "Header Styles: {0}", this.myHeaderStyles);
            //===================
            // for later Symbol Font Detection
            Word.FontNames fontNames = this._wordDoc.Application.FontNames;
            // Application.FontNames lists the fonts available to Word, not only those used in the
            // document.
            foreach (string fontName in fontNames)
            {
                Logger.Write(LogLevel.Long, "Font name used: {0}", fontName);
                if (ourChAttrBySymbolicFontNames.Contains(fontName))
                {
                    Logger.Write(LogLevel.Long, "Supported as symbolic");
                    this.mySymbFontNames.Add(fontName, ourChAttrBySymbolicFontNames[fontName]);
                }
            }
            Logger.Write(LogLevel.Long, "Symbolic font names: {0}", this.mySymbFontNames);
            // for Endnotes and Footnotes
            Word.Footnotes footnotes = this._wordDoc.Footnotes;
            Word.Endnotes endnotes = this._wordDoc.Endnotes;

            foreach (Word.Footnote ftn in footnotes)
            {
                // Each note is linked to the one before it, and the first gets null as its
                // previous note.
                curFtn = new FTN(ftn, prevFtn);
                this.myFootnotes.Add(curFtn, curFtn);
                prevFtn = curFtn;
            }
            foreach (Word.Endnote edn in endnotes)
            {
                curEdn = new EDN(edn, prevEdn);
                this.myEndnotes.Add(curEdn, curEdn);
                prevEdn = curEdn;
            }
            //===================
            Logger.Write(LogLevel.Long, "Footnotes:\n{0}\nEndnotes:\n{1}",
                this.myFootnotes, this.myEndnotes);

            // Cancellation is checked once here, after all notes have been read.
            if (AnalysisCancelled)
                throw new Minerex.West.Common.Exceptions.AnalysisCancelledException();

            if (this.OnProgressUpdate != null && !AnalysisCancelled)
            {
                this.OnProgressUpdate(this, new Minerex.West.Common.Events.EventArgsProgressUpdate(10, "Converting document...", false));
                this._wordDoc.Application.ScreenRefresh();
            }
        }
        /// <summary>
        /// Clears all ten number and template slots, then maps the local names of Heading 1 to
        /// Heading 9 to levels 1 to 9.
        /// </summary>
        private void InitHeaderStyles()
        { 
            Word.Styles headerStyles = this._wordDoc.Styles;

            for (int i = 0; i < 10; i++)
            {
                this.myLastHeaderNumbs[i] = "";
                this.myLastHeaderTemplates[i] = "";
            }

            AddHeaderStyle(headerStyles, Word.WdBuiltinStyle.wdStyleHeading1, 1);
            AddHeaderStyle(headerStyles, Word.WdBuiltinStyle.wdStyleHeading2, 2);
            AddHeaderStyle(headerStyles, Word.WdBuiltinStyle.wdStyleHeading3, 3);
            AddHeaderStyle(headerStyles, Word.WdBuiltinStyle.wdStyleHeading4, 4);
            AddHeaderStyle(headerStyles, Word.WdBuiltinStyle.wdStyleHeading5, 5);
            AddHeaderStyle(headerStyles, Word.WdBuiltinStyle.wdStyleHeading6, 6);
            AddHeaderStyle(headerStyles, Word.WdBuiltinStyle.wdStyleHeading7, 7);
            AddHeaderStyle(headerStyles, Word.WdBuiltinStyle.wdStyleHeading8, 8);
            AddHeaderStyle(headerStyles, Word.WdBuiltinStyle.wdStyleHeading9, 9);
           
        }
        /// <summary>
        /// The local style name is used so headings are recognised in documents with localized
        /// style names. Hashtable.Add throws if two built-in headings share a local name.
        /// </summary>
        private void AddHeaderStyle(Word.Styles theStyles, Word.WdBuiltinStyle theStyle, int theLvl)
        {
            object aStyle = (int)theStyle;
            this.myHeaderStyles.Add(theStyles.Item(ref aStyle).NameLocal, (byte)theLvl);
        }
        /// <summary>
        /// An opening bookmark records its start and is stored by name until its closing entry
        /// arrives. The closing entry takes the stored object, sets its end, inserts it and removes
        /// it from the pending table. A closing entry must follow an opening one of the same name,
        /// because the lookup returns null otherwise. A second opening with a pending name makes
        /// Hashtable.Add throw.
        /// </summary>
        private void AcceptBookmark(int theDocEnd, System.Collections.Hashtable theTmpBkms, FfcBkm theFfcBkm, int thePosition, ref int bookmarkNum, int iTotalBookmarks)
        {
            if (theFfcBkm.IsOpen)
            {
                Logger.Write(LogLevel.Long, "accept open bkm");
                theFfcBkm.Start = thePosition;
                theTmpBkms.Add(theFfcBkm.Name, theFfcBkm);
            }
            else
            {
                Logger.Write(LogLevel.Long, "accept close bkm");
                theFfcBkm = (FfcBkm)theTmpBkms[theFfcBkm.Name];
                theFfcBkm.End = thePosition;

                this.InsertBkm(theDocEnd, theFfcBkm, ref bookmarkNum, iTotalBookmarks);
                theTmpBkms.Remove(theFfcBkm.Name);
            }
        }
        /// <summary>
        /// Inserts one bookmark named with an 'O' suffix, reports progress and may recolour the
        /// text. Names missing from the allowed set are skipped before bookmarkNum is incremented,
        /// so they do not count toward progress.
        /// </summary>
        private void InsertBkm(int theDocEnd, FfcBkm theFfcBkm, ref int bookmarkNum, int iTotalBookmarks)
        {
            if (!_allowedBkmNames.Contains(theFfcBkm.Name)) return;
            Logger.Write(LogLevel.Long, "Inserting {0}, end of doc: {1}",
                theFfcBkm, theDocEnd);

            bookmarkNum += 1;
            int currentValue, maxValue;
            // Bounds are clamped to the document. With docEnd 500, a bookmark from 520 to 530
            // becomes 499 to 500.
            object aStart = theFfcBkm.Start < theDocEnd ? theFfcBkm.Start : theDocEnd - 1;
            object aEnd = theFfcBkm.End < theDocEnd ? theFfcBkm.End : theDocEnd;

            Logger.Write(LogLevel.Long, "actually insert at {0} - {1}", aStart, aEnd);
            
            Word.Range aRange = this._wordDoc.Range(ref aStart, ref aEnd);
            // Word bug in Api: when a bookmarked range begins with a page break
            if (aRange != null && aRange.Text != null &&
                    aRange.Text.StartsWith("\f"))
            {
                // Moves the start one character past the page break, or to docEnd - 1 when that
                // would pass the end.
                if (theFfcBkm.Start + 1 < theDocEnd)
                    aStart = theFfcBkm.Start + 1;
                else
                    aStart = theDocEnd - 1;
                aRange = this._wordDoc.Range(ref aStart, ref aEnd);

            }

            if (AnalysisCancelled)
                throw new Minerex.West.Common.Exceptions.AnalysisCancelledException();

            // Progress is reported every tenth of the total, and every 10 bookmarks when that
            // tenth rounds to 0. With 250 bookmarks, every 25th insertion reports bookmarkNum /
            // 250 * 100, so the 25th reports 10.
            maxValue = (int)(0.1 * iTotalBookmarks);
            if (maxValue == 0)
                maxValue = 10;

            currentValue = (int)((double)bookmarkNum / (double)iTotalBookmarks * (double)100);

            if (bookmarkNum % maxValue == 0 && this.OnProgressUpdate != null && !AnalysisCancelled)
            {
                
                    this.OnProgressUpdate(this,
                        new Minerex.West.Common.Events.EventArgsProgressUpdate(
                        currentValue, "Inserting bookmarks...", false));
                
            }

            object rangeO = aRange;
            // Word bookmark names get the letter O added to the name from the bookmark file.
            this._wordDoc.Bookmarks.Add(theFfcBkm.Name + 'O', ref rangeO);

            Word.WdColor bookmarkColor = theFfcBkm.Color;

            // If the text already has a colour other than automatic or black that differs from the
            // bookmark colour, and the bookmark colour is not black, plum is used instead to mark
            // the clash.
            if (aRange.Font.Color != bookmarkColor && aRange.Font.Color != Word.WdColor.wdColorAutomatic && aRange.Font.Color != Word.WdColor.wdColorBlack && bookmarkColor != Word.WdColor.wdColorBlack)
                bookmarkColor = Word.WdColor.wdColorPlum;

            // Automatic and black bookmark colours leave the text colour as it is.
            if (bookmarkColor != Word.WdColor.wdColorAutomatic && bookmarkColor != Word.WdColor.wdColorBlack)
                aRange.Font.Color = bookmarkColor;
        }
        #endregion
        #region internal procedures
        internal void ConvertDocToSgm(
            ESubd theSubd,
            Word.Document theDoc,
            Word.Range theRange)
        {
            // Per-range state is reset so a footnote, endnote, header or footer starts its own
            // position and table bookkeeping.
            this.myLastEnd = 0;
            this.myTableLocation = TABLOC.None;
            this.myNotCountedRuns = null;

            // Only the main text goes on to convert notes, footers and headers. Those calls come
            // back here with a non-main subdocument, so the recursion is one level deep.
            bool inMain = theSubd == ESubd.eMain;
            System.Collections.SortedList flds = new System.Collections.SortedList();
            // One sorted list per EChAttr value 0 to 30; a slot stays null when that attribute
            // never occurs.
            System.Collections.SortedList[] aChAttr = new System.Collections.SortedList[31];
            int linkedNotes = 0;

            // for the rectangle cells
            this.myTableContainer = TableElement.CreateTableContainer(theRange);

            // Fields and attribute ranges must be read before ConvertParagraphs, which narrows
            // them to each paragraph.
            this.ReadSortedLists(theSubd, theDoc, theRange, flds, aChAttr);
            this.ConvertParagraphs(theDoc, theRange, inMain, flds, aChAttr);
            //========================
            if (inMain)
            {
                if (SgmTag["fntext"])
                    linkedNotes += myFootnotes.Keys.Count;
                if (SgmTag["entext"])
                    linkedNotes += myEndnotes.Keys.Count;
                if (SgmTag["header"])
                    foreach (SECTION aSect in this.mySections.Keys)
                        linkedNotes += aSect.Headers.Values.Count;

                if (SgmTag["footer"])
                    foreach (SECTION aSect in this.mySections.Keys)
                        linkedNotes += aSect.Footers.Values.Count;

                // Footnotes are converted only when the configuration enables them; endnotes,
                // footers and headers are always attempted and each checks its own tag. The output
                // order is footnotes, endnotes, footers, headers.
                if (Minerex.West.FileConverter.Configuration.FfcConfiguration.AnalyzeFootnotes)
                    this.ConvertFootnotes(theDoc);
                this.ConvertEndnotes(theDoc);
                this.ConvertFooters(theDoc, theRange);
                this.ConvertHeaders(theDoc, theRange);

                (new SEGM(0, 0)).SelectMe(theRange);
            }
        }
        /// <summary>
        /// read the fields and character attributes of the range into sorted lists
        /// </summary>
        private void ReadSortedLists(
            ESubd theSubd,
            Word.Document theDoc,
            Word.Range theRange,
            System.Collections.SortedList theFlds,
            System.Collections.SortedList[] theChAttrs)
        {
            //	read all FIELD's in doc
            bool inMain = theSubd == ESubd.eMain;
            // Collects the fields of the range into theFlds in order, each chained to the previous
            // one. Fields whose kind is none or cold are skipped, as is any field whose code
            // segment is already in the list. Then one attribute list is read per EChAttr.
            Word.Fields flds = theRange.Fields;
            FIELD prevFld = null;
            FIELD curFld = null;
            int aStart = theRange.Start;
            int aEnd = theRange.End;
            SEGM aSegm = null;

            // Main-text fields were already updated in ConvertToGDFWriter; subdocument fields are
            // updated here before they are read.
            if (!inMain)
                flds.Update();

            foreach (Word.Field aFld in flds)
            {
                Logger.Write(LogLevel.Long, "prev fld: {0}", prevFld);

                if (aFld.Kind == Word.WdFieldKind.wdFieldKindNone ||
                    aFld.Kind == Word.WdFieldKind.wdFieldKindCold)
                    continue;

                // A segment of the field code is checked against existing keys so the same field
                // is not added twice.
                aSegm = new SEGM(aFld.Code);
                Logger.Write(LogLevel.Long, "Test fields by {0}", aSegm);

                if (theFlds.Contains(aSegm))
                {
                    Logger.Write(LogLevel.Long, "Contained");
                    continue;
                }

                curFld = new FIELD(aFld, prevFld);

                theFlds.Add(curFld, curFld);

                prevFld = curFld;
            }
            Logger.Write(LogLevel.Long, "fields: {0}", theFlds);

            //	read chAttr-SortedLists
            for (int i = 0; i < 31; i++)
                theChAttrs[i] = this.ReadChAttr(theSubd, theRange, (EChAttr)i, aStart, aEnd);

            //=====================
            this.LogChAttr(theChAttrs);
        }
        private void ReadSections(Word.Range theRange)
        {
            int i = 0;
            SECTION prevSect = null;
            SECTION curSect = null;

            // Sections are numbered from 1 and each is linked to the previous one, which
            // NumeratePages relies on when it carries numbers across sections.
            Word.Sections sects = theRange.Sections;
            foreach (Word.Section sect in sects)
            {
                i += 1;
                curSect = new SECTION(i, sect, prevSect);
                this.mySections.Add(curSect, curSect);
                prevSect = curSect;
            }
        }
        /// <summary>
        /// Moves the selection to the start of each page from 2 to the page count. Each PAGE
        /// receives the position where the following page begins, or the range end for the last
        /// page, and the section found at the position where the page itself begins. For example,
        /// pages starting at 0, 1200 and 2500 in a range ending at 3000 give PAGE(1200, section at
        /// 0), PAGE(2500, section at 1200) and PAGE(3000, section at 2500).
        /// </summary>
        private void ReadPageBreaks(Word.Range theRange)
        {
            PAGE curPage = null;
            PAGE prevPage = null;
            SECTION theSection = null;
            Object oWdGoToPage = Word.WdGoToItem.wdGoToPage;
            Object oWdGoToAbsolute = Word.WdGoToDirection.wdGoToAbsolute;

            Word.Selection sl = this._wordDoc.ActiveWindow.Selection;
            // The page count comes from the selection information in print layout.
            int pageBreaksNum = (int)sl.get_Information(Word.WdInformation.wdNumberOfPagesInDocument);
            Object dummyPos;
            int sectStart;

            int docStart = 0;
            for (int i = 2; i <= pageBreaksNum; i++)
            {
                dummyPos = i;
                sl.GoTo(ref oWdGoToPage, ref oWdGoToAbsolute, ref dummyPos, ref ourMissing);
                sectStart = sl.Start;
                // A page whose start does not move past the previous one is skipped.
                if (sectStart > docStart)
                {
                    Logger.Write(LogLevel.Long, "Next Page: {0}", sectStart);

                    // find corresponding section
                    theSection = (SECTION)this.mySections[new SEGM(docStart, docStart)];
                    if (theSection == null)
                        throw new Exception("No section for Page break position " + docStart);

                    Logger.Write(LogLevel.Long, "Found sect: {0} for Page break position {1}", theSection.No, docStart);
                    curPage = new PAGE(
                        sectStart,
                        theSection,
                        prevPage,
                        this.mySgmWriter);
                    this.myPages.Add(curPage, curPage);
                    prevPage = curPage;
                    docStart = sectStart;
                }
            }

            // The last page ends at the range end; no page is added when the last break already
            // sits there.
            if (theRange.End > docStart)
            {
                theSection = (SECTION)this.mySections[new SEGM(docStart, docStart)];
                if (theSection == null)
                    throw new Exception("No section for Page break position " + docStart);
                curPage = new PAGE(
                    theRange.End,
                    theSection,
                    prevPage,
                    this.mySgmWriter);
                this.myPages.Add(curPage, curPage);
            }

            Logger.Write(LogLevel.Long, "there were {0} pages", myPages.Count);
        }
        private void NumeratePages()
        {
            // Each section continues numbering from the last page number of the section before it,
            // starting from 0.
            int lastPageNo = 0; // zero - virtual page
            foreach (SECTION theSection in this.mySections.Keys)
                lastPageNo = theSection.NumeratePages(lastPageNo);

            Logger.Write(LogLevel.Long, "Pages:\n{0}", myPages);
            Logger.Write(LogLevel.Long, "Sections:\n{0}", mySections);
        }
        /// <summary>
        /// Converts the paragraphs of a range one at a time. Each paragraph is split into runs,
        /// fields are evaluated, table tags are adjusted, and the runs are written inside a p
        /// element. Gaps between paragraphs become nocount adjustments. A closing page paragraph is
        /// added when the page tag is enabled.
        /// </summary>
        private void ConvertParagraphs(
            Word.Document theDoc,
            Word.Range theRange,
            bool theIsMain,
            System.Collections.SortedList theFlds,
            System.Collections.SortedList[] theChAttrs)
        {
            TABLOC tableLocation;
            Word.Paragraphs prgs = null;
            SEGM curParSegm = null;
            SEGM prevParSegm = null;
            int parShift = 0;
            bool first = true;
            int parCounter = 0;

            Word.Range prgRange = null;
            SEGM prgSegm = null;

            Word.ListFormat listFormat = null;
            PAPX thePapx;
            Word.WdListType aListType;

            int progressStep;
            Minerex.West.Common.Events.EventArgsProgressUpdate progressUpdateArgs;


            PAGE lastPage = null;

            prgs = theRange.Paragraphs;
            // One progress step is about 12 percent of the paragraph count, rounded up: 250
            // paragraphs give ceil(30) = 30, and the 30th paragraph reports 30 / 30 * 10 = 10. An
            // empty range gives 0, which is replaced by 10.
            progressStep = (int)Math.Ceiling(0.1 * prgs.Count * 1.2);
            if (progressStep == 0)
                progressStep = 10;

            foreach (Word.Paragraph prg in prgs)
            {
                prgRange = prg.Range;
                prgSegm = new SEGM(prgRange);
                Logger.Write(LogLevel.Middle, "Paragraph from {0} to {1}",
                    prgSegm.Start, prgSegm.End);

                listFormat = null;


                // one paragraph can be considered more than one times!
                parShift = 0;
                // A paragraph that starts inside the current one is skipped once and remembered. A
                // later one that does not start after the remembered one ends the loop instead of
                // repeating forever.
                if (curParSegm != null && prgSegm.Start < curParSegm.End)
                {
                    Logger.Write(LogLevel.Middle, "Next one");
                    // following can be happen at least for the footnotes:
                    if (prevParSegm == null || prgSegm.Start > prevParSegm.Start)
                    {
                        prevParSegm = prgSegm;
                        continue;
                    }
                    else
                    {
                        Logger.Write(LogLevel.Middle, "Prevent looping");
                        break;
                    }
                }

                // A gap between the end of the previous paragraph and the start of this one is
                // passed on as parShift. For example, 300 after an end of 298 gives 2, which
                // ConvertParRuns writes as a nocount of -2.
                if (curParSegm != null && prgSegm.Start != curParSegm.End)
                    parShift = prgSegm.Start - curParSegm.End;

                curParSegm = prgSegm;
                prevParSegm = null;
                
                this.myBeginParStrict = this.myBeginPar = true;

                // PAPX takes the heading level from myHeaderStyles, and the numbering state is
                // told about the paragraph before any AUTONUM field in it is formatted.
                thePapx = new PAPX(prg, this.myHeaderStyles);
                this.myAutonum.NewPar(thePapx);

                listFormat = prgRange.ListFormat;
                aListType = listFormat.ListType;

                // Bulleted paragraphs count as numbered too, so their bullet string is inserted as
                // a run.
                bool numberedPar =
                    aListType == Word.WdListType.wdListMixedNumbering ||
                    aListType == Word.WdListType.wdListBullet ||
                    aListType == Word.WdListType.wdListOutlineNumbering ||
                    aListType == Word.WdListType.wdListSimpleNumbering;

                string prgStr = prgRange.Text;
                // A paragraph with null text ends the whole loop, not just this paragraph.
                if (prgStr == null)
                    break;

                // the paragraph
                parCounter++;


                Logger.Write(LogLevel.Long, "Paragraph: {0}\n{1}\nProps: {2}, List type: {3}",
                    curParSegm, prgStr, thePapx, aListType);
                // A trivial paragraph is skipped after parCounter was incremented but before first
                // is cleared, so the page tag still goes with the next written paragraph.
                if (IsTrivialParagraph(prgStr))
                    continue;


                // for the rectangle table
                tableLocation = this.myTableContainer[curParSegm];

                // Page breaks and note references are split out only in the main text;
                // subdocuments pass null for them.
                Minerex.West.Ffc.FfcUtilities.LinkedList listOfRuns = this.DivideParIntoRuns(
                    prgRange,
                    curParSegm,
                    prgStr,
                    theFlds,
                    theIsMain ? this.myPages : null,
                    theIsMain ? this.myFootnotes : null,
                    theIsMain ? this.myEndnotes : null,
                    theChAttrs);

                // Runs are prepared before the table tags are written, because preparing them can
                // change the document temporarily and undo that change.
                this.PrepareParRuns(
                    theDoc,
                    prgRange,
                    prgStr,
                    listOfRuns,
                    numberedPar,
                    listFormat,
                    thePapx);

                this.WriteExtTags(tableLocation);

                this.ConvertParRuns(
                    prgRange,
                    listOfRuns,
                    first,
                    thePapx,
                    parShift,
                    ref lastPage);

                // The undo stack is cleared after every paragraph.
                theDoc.UndoClear();

                first = false;

                if (AnalysisCancelled)
                    throw new Minerex.West.Common.Exceptions.AnalysisCancelledException();

                if (theIsMain && this.OnProgressUpdate != null && !AnalysisCancelled && parCounter % progressStep == 0)
                {
                    progressUpdateArgs = new Minerex.West.Common.Events.EventArgsProgressUpdate(
                        parCounter / progressStep * 10, "Converting document...", false);
                    this.OnProgressUpdate(this, progressUpdateArgs);
                }
            }

            // for the rectangle table
            this.WriteExtTags(TABLOC.None);

            // Closes the last page in its own paragraph, writing the number of the page linked
            // last before the closing page tag.
            if (SgmTag["page"])
            {
                this.mySgmWriter.WriteTagForce("p");
                this.mySgmWriter.BeginParag(0);
                if (lastPage != null)
                    lastPage.WriteNo(this.myLastHeaderNumbs, this.myLastHeaderTemplates);
                this.mySgmWriter.WriteTagForce(false, "page");
                this.mySgmWriter.EndParag(0);
                this.mySgmWriter.WriteTagForce(false, "p");
            }

            if (AnalysisCancelled)
                throw new Minerex.West.Common.Exceptions.AnalysisCancelledException();
            // The main text reports 90 percent at the end; 100 follows in ConvertToGDFWriter.
            if (theIsMain && this.OnProgressUpdate != null && !AnalysisCancelled)
            {
                progressUpdateArgs = new Minerex.West.Common.Events.EventArgsProgressUpdate(
                    90, "Converting document...", false);
                this.OnProgressUpdate(this, progressUpdateArgs);
            }
        }
        /// <summary>
        /// Returns true only when the text has at least one character other than a paragraph mark
        /// and every character is a page break, a paragraph mark or a cell marker. For example,
        /// "\f\r" is trivial, while a lone "\r" or an empty string is not.
        /// </summary>
        private static bool IsTrivialParagraph(string theText)
        {
            int l = theText.Length;
            char aChar;
            bool result = false;

            for (int i = 0; i < l && !result; i++)
            {
                aChar = theText[i];
                if (aChar != '\r')
                    result = true;
            }

            for (int i = 0; i < l && result != false; i++)
            {
                aChar = theText[i];
                if (aChar != '\f' && aChar != '\r' && aChar != '\u0007')
                    result = false;
            }

            return result;
        }
        /// <summary>
        /// Writes the table, row and cell tags needed to move from the previous paragraph's
        /// location to the new one. Entering a table opens all three tags and leaving it closes all
        /// three. A new row closes and reopens row and cell, and a new cell inside the same row
        /// closes and reopens only the cell.
        /// </summary>
        private void WriteExtTags(TABLOC theTableLocation)
        {
            // for the rectangle table:
            if (myTableLocation.IsNone && !theTableLocation.IsNone)
            {
                mySgmWriter.WriteTag(true, "table");
                mySgmWriter.WriteTag(true, "row");
                mySgmWriter.WriteTag(true, "cell");
            }
            else if (!myTableLocation.IsNone && theTableLocation.IsNone)
            {
                mySgmWriter.WriteTag(false, "cell");
                mySgmWriter.WriteTag(false, "row");
                mySgmWriter.WriteTag(false, "table");
            }

            if (!myTableLocation.IsNone && !theTableLocation.IsNone)
            {
                if (myTableLocation.RowId != theTableLocation.RowId)
                {
                    mySgmWriter.WriteTag(false, "cell");
                    mySgmWriter.WriteTag(false, "row");
                    mySgmWriter.WriteTag(true, "row");
                    mySgmWriter.WriteTag(true, "cell");
                }
                else if (myTableLocation.CellId != theTableLocation.CellId)
                {
                    mySgmWriter.WriteTag(false, "cell");
                    mySgmWriter.WriteTag(true, "cell");
                }
            }

            myTableLocation = theTableLocation;
        }
        /// <summary>
        /// Fills in run texts that depend on numbering. For a numbered paragraph the list string is
        /// first inserted as a run before the first run. Then every run is checked: SEQ fields are
        /// flagged as numbering, and fields still marked for calculation get their text from the
        /// LISTNUM regex groups, from myAutonum, or as a symbol.
        /// </summary>
        private void PrepareParRuns(
            Word.Document theDoc,
            Word.Range theRange,
            string theText,
            Minerex.West.Ffc.FfcUtilities.LinkedList theListOfRuns,
            bool theNumberedPar,
            Word.ListFormat theListFormat,
            PAPX thePapx)
        {

            System.Collections.IEnumerator enumGrp = null;
            Minerex.West.Ffc.FfcUtilities.LinkedList.Enumerator enumRuns = null;

            this.GetParRunEnums(
                theDoc,
                theRange,
                theText,
                theListOfRuns,
                theNumberedPar,
                theListFormat,
                out enumRuns,
                out enumGrp);


            Group aGroup = null;
            RUN curRun = null;
            RUN run;

            // insert paragraph numeration
            if (theNumberedPar)
            {
                // The first run is taken here and handed to InsertParNumRun. curRun stays set, so
                // the loop below starts with it instead of calling MoveNext.
                enumRuns.MoveNext();
                curRun = (RUN)enumRuns.Current;


                Logger.Write(LogLevel.Long, "insert parag numeration to:\n{0}", theText);

                this.InsertParNumRun(
                    enumRuns,
                    enumGrp,
                    curRun,
                    theListFormat,
                    thePapx);
            }
            // anyway, we should examine all the runs
            while (curRun != null || enumRuns.MoveNext())
            {
                run = curRun == null ? (RUN)enumRuns.Current : curRun;

                curRun = null;

                Logger.Write(LogLevel.Long, "Fields. Process run {0}", run);


                // A SEQ field is flagged as numbering whether or not it still needs calculation.
                if (run.Field != null && run.Field.Type == Word.WdFieldType.wdFieldSequence)
                    run.IsAutoNum = true;

                // retrieving the values of the fields 
                if (run.Field != null && run.IsToBeCalculated)
                {

                    Logger.Write(LogLevel.Long, "to be recalc: {0}", run);

                    if (run.Field.Type == Word.WdFieldType.wdFieldListNum)
                    {
                        run.IsAutoNum = true;
                        // The groups are used in run order; GetParRunEnums left the enumerator on
                        // group 0, so the first MoveNext gives the first LISTNUM value. Without a
                        // group enumerator the run gets empty text.
                        if (enumGrp != null)
                        {
                            enumGrp.MoveNext();
                            aGroup = (Group)enumGrp.Current;
                            Logger.Write(LogLevel.Middle, "Setting group text: {0}", aGroup.Value);
                            run.Text = aGroup.Value;
                        }
                        else
                        {
                            run.Text = "";
                        }
                    }
                    else if (run.Field.Type == Word.WdFieldType.wdFieldAutoNum ||
                        run.Field.Type == Word.WdFieldType.wdFieldAutoNumLegal ||
                        run.Field.Type == Word.WdFieldType.wdFieldAutoNumOutline)
                    {
                        // Relies on myAutonum having been told about this paragraph in
                        // ConvertParagraphs.
                        run.Text = myAutonum.Format(run.Field.Type);
                        run.IsAutoNum = true;
                    }
                    else if (run.Field.Type == Word.WdFieldType.wdFieldSymbol)
                        run.Symbol = run.Field.Symbol;

                    // Clearing the flag makes sure each field value is filled in only once.
                    run.IsToBeCalculated = false;
                }
            }

            Logger.Write(LogLevel.Long, "List of Runs: {0}", theListOfRuns);
        }
        /// <summary>
        /// Builds a zero-length run at the first run's start holding the list string and its
        /// trailing tab or space, inserts it before the first run, and moves the page start onto it
        /// so a page tag comes before the number. For heading paragraphs it also stores the number
        /// and template for page numbering.
        /// </summary>
        private void InsertParNumRun(Minerex.West.Ffc.FfcUtilities.LinkedList.Enumerator theRunEnum, System.Collections.IEnumerator theEnum, RUN theFirstInParRun, Word.ListFormat theListFormat, PAPX thePapx)
        {
            string aStr;
            Word.ListTemplate aTemplate = null;
            // Any exception from reading the template or its levels is treated as missing data;
            // the number then gets a trailing tab and no font attributes.
            try
            {
                aTemplate = theListFormat.ListTemplate;
            }
            catch
            {
                aTemplate = null;
            }

            Word.ListLevels theListLevels = null;
            Word.ListLevel theListLevel = null;
            int parNumStart = 0;
            RUN parNum = null;
            int theListLevelNumber = theListFormat.ListLevelNumber;
            Word.WdTrailingCharacter aChar = Word.WdTrailingCharacter.wdTrailingTab;

            Logger.Write(LogLevel.Long, "Inserting Parag. numeration. List Level#: {0}", theListLevelNumber);

            if (aTemplate != null)
            {
                try
                {
                    theListLevels = aTemplate.ListLevels;
                }
                catch
                {
                    theListLevels = null;
                }
                if (theListLevels != null)
                {
                    try
                    {
                        theListLevel = theListLevels.Item(theListLevelNumber);
                    }
                    catch (Exception)
                    {
                        theListLevel = null;
                    }
                    if (theListLevel == null)
                    {
                        Logger.Write(LogLevel.None,
                            "WARNING! No list level# {0} for parag on {1}", theListLevel, theFirstInParRun.Start);
                    }
                    else
                    {
                        aChar = theListLevel.TrailingCharacter;
                    }
                }
            }
            else
            {
                Logger.Write(LogLevel.None,
                    "WARNING! No list template for parag on {0}", theFirstInParRun.Start);
            }

            parNumStart = theFirstInParRun.Start;
            Logger.Write(LogLevel.Long,
                "Par start to insert par num: {0}.", parNumStart);

            // For example, list string "2.1" with a tab trailer gives "2.1\t", a space trailer
            // gives "2.1 ", and any other trailer gives "2.1".
            aStr = theListFormat.ListString +
                (aChar == Word.WdTrailingCharacter.wdTrailingTab ?
                "\t" :
                (aChar == Word.WdTrailingCharacter.wdTrailingSpace) ? " " : "");
            parNum = new RUN(
                parNumStart,
                parNumStart,
                aStr);

            parNum.IsAutoNum = true;
            parNum.PageStart = theFirstInParRun.PageStart;
            theFirstInParRun.PageStart = null;
            if (theListLevel != null)
            {
                Word.Font aFont = theListLevel.Font;
                Logger.Write(LogLevel.Long, "list font: {0} b: {1}({2}), i: {3}, u: {4}",
                    aFont.Name, aFont.Bold, aFont.Bold.GetType(), aFont.Italic, aFont.Underline);

                // A symbolic list font is recorded as the matching EChAttr so the bullet character
                // is written in that font.
                string from1ListNameToChAttr = aFont.Name;
                if (ourChAttrBySymbolicFontNames.Contains(from1ListNameToChAttr))
                    parNum.AddAttr(
                        (EChAttr)ourChAttrBySymbolicFontNames[from1ListNameToChAttr]);

                // Word reports a true font property as -1, which is the value of ourTrue.
                if (aFont.Bold == ourTrue)
                    parNum.AddAttr(EChAttr.eBold);
                if (aFont.Italic == ourTrue)
                    parNum.AddAttr(EChAttr.eItalic);
                if (aFont.Underline == Word.WdUnderline.wdUnderlineSingle)
                    parNum.AddAttr(EChAttr.eUnder);
                if (aFont.Underline == Word.WdUnderline.wdUnderlineThick)
                    parNum.AddAttr(EChAttr.eUnderThick);
            }

            Logger.Write(LogLevel.Long, "Par num run: {0}", parNum);

            // Inserted before the current run, which is the paragraph's first run.
            theRunEnum.AddBefore(parNum);
            
            // if there is a last "hot" head and its levels equals the current list level
            // then this is a changed header
            // used for PAGE number presentation:
            Logger.Write(LogLevel.Long, "Header Lev: {0}", thePapx.HeaderLevel);
            // Recorded only when the paragraph is a heading whose level equals its list level.
            if (thePapx.HeaderLevel > 0 && theListLevels != null && thePapx.HeaderLevel == theListLevelNumber)
            {
                Logger.Write(LogLevel.Middle, "assign {0} to last level {1}",
                    parNum.Text, thePapx.HeaderLevel);

                myLastHeaderTemplates[theListLevelNumber] = theListLevel.NumberFormat;
                // When the level has a trailing character, the last character of the run text, the
                // tab or space, is dropped: "2.1\t" becomes "2.1".
                myLastHeaderNumbs[theListLevelNumber] =
                    (theListLevel.TrailingCharacter != Word.WdTrailingCharacter.wdTrailingNone) &&
                    parNum.Text.Length > 0 ?
                    parNum.Text.Substring(0, parNum.Text.Length - 1) :
                    parNum.Text;
                // Deeper levels are cleared so an older subheading number does not remain under a
                // new heading.
                for (int i = theListLevelNumber + 1; i < 10; i++)
                    myLastHeaderNumbs[i] = "";
                for (int i = theListLevelNumber + 1; i < 10; i++)
                    myLastHeaderTemplates[i] = "";
                Logger.Write(LogLevel.Middle, "{0} Last Head Numbs:\n{1}",
                    myLastHeaderNumbs.Length, myLastHeaderNumbs);
                Logger.Write(LogLevel.Middle, "{0} Last Head Templs:\n{1}",
                    myLastHeaderTemplates.Length, myLastHeaderTemplates);
            }
        }
        // run list
        // get values of autonums
        private void GetParRunEnums(
            Word.Document theDoc,
            Word.Range theRange,
            string theText,
            Minerex.West.Ffc.FfcUtilities.LinkedList theListOfRuns,
            bool theNumberedPar,
            Word.ListFormat theListFormat,
            out Minerex.West.Ffc.FfcUtilities.LinkedList.Enumerator theRunEnum,
            out System.Collections.IEnumerator theGroupEnum)
        {
            // For paragraphs containing LISTNUM fields, builds an anchored regex from the other
            // runs' search text with one (.*) group per LISTNUM run. It temporarily turns list
            // numbers into plain text, reads the paragraph, undoes the change and matches the
            // text. theGroupEnum stays null when there is no LISTNUM, no match, or a wrong group
            // count.
            string prgStrWord;
            Match match = null;

            bool hasListNum = false;
            StringBuilder parRunStringsSB = null;
            int autoInd = 0;
            int numOfGroups = 0;
            Regex rg = null;

            theGroupEnum = null;
            foreach (RUN run in theListOfRuns)
            {
                if (run.Field != null && run.Field.Type == Word.WdFieldType.wdFieldListNum)
                    hasListNum = true;
            }
            theRunEnum = (Minerex.West.Ffc.FfcUtilities.LinkedList.Enumerator)theListOfRuns.GetEnumerator();

            if (hasListNum)
            {
                parRunStringsSB = new StringBuilder();
                parRunStringsSB.Append('^');
                foreach (RUN run in theListOfRuns)
                {
                    if (run.Field == null || run.Field.Type != Word.WdFieldType.wdFieldListNum)
                        parRunStringsSB.Append(run.GetTextForSearch(-1, ref autoInd));
                    else
                    {
                        parRunStringsSB.Append("(.*)");
                        numOfGroups++;
                    }
                }
                Logger.Write(LogLevel.Long, "There are {0} patterns", numOfGroups);

                parRunStringsSB.Append('$');
                Logger.Write(LogLevel.Middle, "regexp: {0}", parRunStringsSB);

                if (numOfGroups > 0)
                {
                    // The match runs right to left over the converted paragraph text.
                    rg = new Regex(parRunStringsSB.ToString(), RegexOptions.RightToLeft);
                    Object o = Word.WdNumberType.wdNumberListNum;
                    theListFormat.ConvertNumbersToText(ref o);

                    prgStrWord = theRange.Text;
                    // A trailing cell marker and then a trailing paragraph mark are removed so the
                    // text lines up with the regex, which ends at $.
                    if (prgStrWord[prgStrWord.Length - 1] == '\u0007')
                        prgStrWord = prgStrWord.Substring(0, prgStrWord.Length - 1);
                    if (prgStrWord[prgStrWord.Length - 1] == '\r')
                        prgStrWord = prgStrWord.Substring(0, prgStrWord.Length - 1);

                    // Undoing one step reverses ConvertNumbersToText, and Saved is set back to
                    // true.
                    theDoc.Undo(ref ourOneO);
                    theDoc.Saved = true;
                    Logger.Write(LogLevel.Long, "Converted Text: {0}", prgStrWord);

                    match = rg.Match(prgStrWord);

                    Logger.Write(LogLevel.Middle, "Search {0} by {1}. Par. text: {2}", 
                        prgStrWord, parRunStringsSB, theText);
                    Logger.Write(LogLevel.Middle, "Success? {0}, {1} groups", match.Success, match.Groups.Count);
                    if (!match.Success)
                    {
                        Logger.Write(LogLevel.None, "Failed to search\n{0}\n**** by ****\n{1}"
                            + "\n**** Par. text: {2}" + "\n**** Cannot get paragrpah numeration! oy.",
                            prgStrWord, parRunStringsSB, theText);
                        theGroupEnum = null;
                        return;
                    }
                    // Group 0 is the whole match, so a correct result has one group more than the
                    // number of LISTNUM runs.
                    if (match.Groups.Count != (numOfGroups + 1))
                    {
                        Logger.Write(LogLevel.None, "Regular expression tool does not work properly, sorry.");
                        theGroupEnum = null;
                        return;
                    }

                    theGroupEnum = match.Groups.GetEnumerator();
                    // Moves onto group 0, so the next MoveNext in PrepareParRuns gives the first
                    // field value.
                    if (!theGroupEnum.MoveNext())
                    {
                        Logger.Write(LogLevel.None, "Cannot see field values for\n{0}", theText);
                        theGroupEnum = null;
                    }
                }
            }
        }
        /// <summary>
        /// Closes the character properties still open from the last written run and forgets that
        /// run.
        /// </summary>
        private void ClearChp()
        {
            if (myLastRun != null)
            {
                this.myLastRun.CleanUpChp(this.mySgmWriter);
                myLastRun = null;
            }
        }
        /// <summary>
        /// Writes one paragraph: opens p, adds a page tag for the first paragraph, writes the
        /// paragraph gap as a nocount pair, writes each run, and closes a page at every run that
        /// starts a page. Buffered nocount runs are flushed and character properties closed before
        /// p is closed.
        /// </summary>
        private void ConvertParRuns(Word.Range theRange, Minerex.West.Ffc.FfcUtilities.LinkedList theListOfRuns, bool theFirst, PAPX thePapx, int theParShift, ref PAGE theLastPage)
        {
            bool first1;
            PAGE aPage;

            first1 = true;
            aPage = null;
            // write paragraph
            this.mySgmWriter.WriteTagForce("p");
            this.mySgmWriter.BeginParag(0);

            if (theFirst)
                this.mySgmWriter.WriteTag("page");
            if (theParShift != 0)
            {
                // An empty nocount with the negative gap as its value: a gap of 2 writes -2.
                this.mySgmWriter.WriteTagForce("nocount");
                this.mySgmWriter.WriteTagForce(false, "nocount", (-theParShift).ToString());
            }
            foreach (RUN run in theListOfRuns)
            {
                if (run.PageStart != null)
                {
                    // At a page start the previous page's number is written. The open page tag is
                    // closed and reopened, except at the very first run of the first paragraph,
                    // which already opened it.
                    aPage = (PAGE)run.PageStart.Prev;
                    theLastPage = run.PageStart;
                    if (aPage != null)
                        aPage.WriteNo(this.myLastHeaderNumbs, this.myLastHeaderTemplates);
                    if (!first1 || !theFirst)
                    {
                        this.mySgmWriter.WriteTag(false, "page");
                        this.mySgmWriter.WriteTag("page");
                    }
                }
                this.WriteToSgm(theRange, thePapx, run);
                first1 = false;
            }
            // Flushes buffered runs with zero delta, because no counted run follows them in this
            // paragraph.
            this.FlushNocounts(theRange, thePapx, 0);
            this.ClearChp();
            this.mySgmWriter.EndParag(0);
            this.mySgmWriter.WriteTagForce(false, "p");
        }
        /// <summary>
        /// Treats the run list as a worklist that starts with one run covering the whole paragraph.
        /// Each run is split, in order, at fields, page breaks, character attributes, footnote
        /// references and endnote references. The Done flags on each run stop a split from being
        /// repeated, and the pieces are inserted after the current run and checked in turn.
        /// </summary>
        internal Minerex.West.Ffc.FfcUtilities.LinkedList DivideParIntoRuns(
            Word.Range theRange,
            SEGM theParSegm,
            string theText,
            System.Collections.SortedList theFields,
            System.Collections.SortedList thePages,
            System.Collections.SortedList theFootnotes,
            System.Collections.SortedList theEndnotes,
            System.Collections.SortedList[] theChAttrs)
        {
            bool hasBeenDevided = false;
            bool first = true;
            Minerex.West.Ffc.FfcUtilities.LinkedList theResult = new Minerex.West.Ffc.FfcUtilities.LinkedList();
            Minerex.West.Ffc.FfcUtilities.LinkedList.Enumerator anEnum = null;

            theResult.Add(new RUN(theParSegm, theText));

            anEnum = (Minerex.West.Ffc.FfcUtilities.LinkedList.Enumerator)theResult.GetEnumerator();

            // a divided run is replaced by its parts, otherwise go to the next one
            for (bool hasNext = anEnum.MoveNext(); hasNext;
                hasNext = hasBeenDevided ? anEnum.RemoveCurrent() : anEnum.MoveNext())
            {
                RUN aRun = (RUN)anEnum.Current;
                Logger.Write(LogLevel.Long, "Come to treat the run {0}", aRun);

                // Every lookup is narrowed to the run so splitting only looks at nearby entries.
                System.Collections.SortedList thePagesInRun = this.NarrowSortedList(thePages, aRun);

                System.Collections.SortedList[] theChAttrsInRun = this.NarrowSortedLists(theChAttrs, aRun);

                System.Collections.SortedList flds = this.NarrowSortedList(theFields, aRun);
                System.Collections.SortedList ftns = this.NarrowSortedList(theFootnotes, aRun);
                System.Collections.SortedList edns = this.NarrowSortedList(theEndnotes, aRun);

                // The first run covers the whole paragraph, so its narrowed lists replace the
                // document-wide ones for all later runs.
                if (first)
                {
                    thePages = thePagesInRun;
                    theChAttrs = theChAttrsInRun;
                    theFields = flds;
                    theFootnotes = ftns;
                    theEndnotes = edns;
                }
                first = false;

                hasBeenDevided = false;
                // fields:
                if (!aRun.FieldDone)
                {
                    // A field split restarts the loop so the pieces are split further; later split
                    // kinds are tried only on runs that stayed whole.
                    hasBeenDevided = this.DivideRunsByFields(theRange, anEnum, aRun, flds);
                    if (hasBeenDevided)
                        continue;
                }

                // pageBreaks:
                if (!aRun.PageBrDone)
                {
                    hasBeenDevided = this.DivideRunsByPageBreaks(anEnum, aRun, thePagesInRun);
                    if (hasBeenDevided)
                        continue;
                }

                // ch attributes
                for (int i = 0; i < 31; i++)
                {
                    // Each attribute is tried in EChAttr order, and the first split ends the loop;
                    // the pieces come back later for the remaining attributes.
                    if (aRun.ChAttrDone[i])
                        continue;

                    System.Collections.SortedList chAttr = theChAttrsInRun[i];
                    hasBeenDevided = this.DivideRunsByChAttr(anEnum, aRun, (EChAttr)i, chAttr);
                    if (hasBeenDevided)
                        break;
                }

                // fn ref
                if (!hasBeenDevided)
                {
                    if (!aRun.FtnDone)
                    {
                        hasBeenDevided = this.DivideRunsByFtnEdnRef(anEnum, aRun, true, ftns);
                        if (hasBeenDevided)
                            continue;
                    }

                    // en ref
                    if (!aRun.EdnDone)
                        hasBeenDevided = this.DivideRunsByFtnEdnRef(anEnum, aRun, false, edns);
                }
            }
            return theResult;

        }
        /// <summary>
        /// Splits a run around the first field whose start is at or after the run start, giving a
        /// left part, a field result part and a right part. It returns true when it split the run.
        /// It also returns true when Validate rejects a run that has no fields to split at, so the
        /// caller removes that run.
        /// </summary>
        internal bool DivideRunsByFields(
            Word.Range theRange,
            Minerex.West.Ffc.FfcUtilities.LinkedList.Enumerator theEnum,
            RUN theRun,
            System.Collections.SortedList theFields)
        {
            RUN leftRun = null;
            RUN resultRun = null;
            RUN rightRun = null;



            int lLen, rPos;
            if (theFields == null || theFields.Count == 0)
            {
                Logger.Write(LogLevel.Long, "No any field in {0}", theRun);
                theRun.FieldDone = true;
                return !theRun.Validate(theRange, theEnum);
            }

            Logger.Write(LogLevel.Long, "divide run by a field: {0}", theRun);


            bool hasBeenDevided = false;
            foreach (FIELD aFld in theFields.Keys)
            {
                rightRun = null;
                resultRun = null;
                leftRun = null;

                // Offset of the field start in the run text. If the field-begin character (U+0013)
                // is not at that offset, the first one anywhere in the text is used, and a field
                // is skipped when there is none.
                lLen = aFld.Start - theRun.Start;

                Logger.Write(LogLevel.Long, "test field: {0}. aLen = {1}", aFld, lLen);

                if (lLen >= 0)
                {
                    if (theRun.Text.Length <= lLen || theRun.Text[lLen] != '\u0013')
                    {
                        lLen = theRun.Text.IndexOf('\u0013');
                        if (lLen < 0)
                            continue;

                        Logger.Write(LogLevel.Middle, "Misplaced start of field for {0} in {1}",
                            aFld, theRun);
                    }

                    // Text offset just past the next field-end character (U+0015); the right run's
                    // text starts there.
                    rPos = theRun.Text.IndexOf('\u0015', lLen + 1) + 1;

                    bool nullResult = aFld.ResultSegm.Start == aFld.ResultSegm.End;
                    // The document position just after the result, counting one more for the
                    // field-end mark unless the result is empty. A result from 120 to 125 gives
                    // 126, and an empty result at 120 gives 120.
                    int tRPos = aFld.ResultSegm.End + (nullResult ? 0 : 1);

                    Logger.Write(LogLevel.Long,
                        "divide by field: {0}\nLeft: {1}, Right: {2}", aFld, lLen, rPos);


                    if (lLen > 0)
                    {
                        leftRun = new RUN(new SEGM(theRun.Start, aFld.Start), theRun.Text.Substring(0, lLen));
                        leftRun.Field = theRun.Field;
                    }
                    resultRun = new RUN(aFld.ResultSegm.Start, tRPos, aFld.ResultText);
                    resultRun.Field = aFld;
                    // Fields with an empty result, symbols and AUTONUM-type fields are marked so
                    // PrepareParRuns fills in their text.
                    resultRun.IsToBeCalculated =
                        nullResult ||
                        aFld.Type == Word.WdFieldType.wdFieldSymbol ||
                        aFld.Type == Word.WdFieldType.wdFieldAutoNum ||
                        aFld.Type == Word.WdFieldType.wdFieldAutoNumLegal ||
                        aFld.Type == Word.WdFieldType.wdFieldAutoNumOutline ||
                        aFld.Type == Word.WdFieldType.wdFieldAutoNum;
                    resultRun.FieldDone = true;

                    Logger.Write(LogLevel.Long, "Result of field: {0}", resultRun);

                    // A right part exists only when the field result ends before the run does; it
                    // keeps the original run's field.
                    if (tRPos < theRun.End)
                    {
                        rightRun = new RUN(new SEGM(tRPos, theRun.End), theRun.Text.Substring(rPos));
                        rightRun.Field = theRun.Field;
                    }

                    if (rightRun != null)
                        theEnum.AddAfter(rightRun);
                    // The left part is added only if Validate accepts it, and it is marked
                    // FieldDone so it is not split by fields again.
                    theEnum.AddAfter(resultRun);
                    if (leftRun != null)
                    {
                        leftRun.FieldDone = true;
                        if (leftRun.Validate(theRange, theEnum))
                            theEnum.AddAfter(leftRun);
                    }

                    hasBeenDevided = true;
                    break;
                }
            }

            if (!hasBeenDevided)
            {
                Logger.Write(LogLevel.Middle, "Refused to devide {0}", theRun);
                theRun.FieldDone = true;
                return !theRun.Validate(theRange, theEnum);
            }

            return hasBeenDevided;
        }
        /// <summary>
        /// At the first page not yet linked to a run that starts after the run start, splits the
        /// run there. The right part becomes that page's starting run and the left part is marked
        /// as done. Pages starting at or before the run start are linked to the run itself. Each
        /// page is linked to one run only.
        /// </summary>
        internal bool DivideRunsByPageBreaks(Minerex.West.Ffc.FfcUtilities.LinkedList.Enumerator theEnum, RUN theRun, System.Collections.SortedList thePages)
        {
            RUN leftRun = null;
            RUN rightRun = null;

            Logger.Write(LogLevel.Long, "Divide run\n{0}\nby\n{1}",
                theRun, thePages);

            if (thePages == null || thePages.Count == 0)
            {
                Logger.Write(LogLevel.Long, "No any page break in {0}", theRun);
                theRun.PageBrDone = true;
                return false;
            }

            bool hasBeenDevided = false;
            foreach (PAGE thePage in thePages.Keys)
            {
                leftRun = null;
                rightRun = null;

                if (thePage.IsLinkedToRun)
                    continue;

                if (thePage.Start > theRun.Start)
                {
                    Logger.Write(LogLevel.Long, "Splitting by {0}", thePage.Start);

                    

                    // For example, a run from 100 to 180 and a page starting at 140 give 100 to
                    // 140 and 140 to 180, and the second part carries the page start.
                    theRun.Split(thePage.Start, out leftRun, out rightRun);
                    rightRun.PageStart = thePage;
                    thePage.IsLinkedToRun = true;
                    leftRun.PageBrDone = true;
                    theEnum.AddAfter(rightRun);
                    theEnum.AddAfter(leftRun);

                    hasBeenDevided = true;
                    break;
                }
                else
                {
                    Logger.Write(LogLevel.Long, "Starts with page {0}", thePage);
                    theRun.PageStart = thePage;
                    thePage.IsLinkedToRun = true;
                }
            }
            if (!hasBeenDevided)
                theRun.PageBrDone = true;

            return hasBeenDevided;
        }
        /// <summary>
        /// Splits a run at the first attribute segment that covers only part of it, marks the
        /// covered part with the attribute, and marks parts outside the segment as done for it. For
        /// a run from 10 to 30: segment 5 to 20 gives 10 to 20 marked and 20 to 30 left to check;
        /// segment 15 to 40 gives 10 to 15 done and 15 to 30 marked; segment 15 to 20 gives three
        /// parts; segment 5 to 40 marks the whole run without splitting.
        /// </summary>
        internal bool DivideRunsByChAttr(
            Minerex.West.Ffc.FfcUtilities.LinkedList.Enumerator theEnum,
            RUN theRun,
            EChAttr theChAttr,
            System.Collections.SortedList theSegms)
        {
            RUN leftRun = null;
            RUN resultRun = null;
            RUN rightRun = null;
            if (theSegms == null || theSegms.Count == 0)
            {
                theRun.ChAttrDone[(int)theChAttr] = true;
                return false;
            }

            Logger.Write(LogLevel.Long, "Divide by ch attr: Run {0}", theRun);
            bool hasBeenDevided = false;
            foreach (SEGM aSegm in theSegms.Keys)
            {
                resultRun = null;
                rightRun = null;
                leftRun = null;
                hasBeenDevided = false;

                Logger.Write(LogLevel.Long, "Divide by segm: {0}", aSegm);

                // Segment covers the run start but ends inside it: the left part carries the
                // attribute and the right part is checked again later.
                if (aSegm.Start <= theRun.Start && aSegm.End < theRun.End)
                {
                    theRun.Split(aSegm.End, out resultRun, out rightRun);
                    hasBeenDevided = true;
                }
                else if (aSegm.Start > theRun.Start && aSegm.End >= theRun.End)
                {
                    theRun.Split(aSegm.Start, out leftRun, out resultRun);
                    leftRun.ChAttrDone[(int)theChAttr] = true;
                    hasBeenDevided = true;
                }
                else if (aSegm.Start > theRun.Start && aSegm.End < theRun.End)
                {
                    theRun.Split(aSegm.Start, out leftRun, out resultRun);
                    // The middle part is split again at the segment end, and resultRun then refers
                    // to the middle piece.
                    resultRun.Split(aSegm.End, out resultRun, out rightRun);
                    leftRun.ChAttrDone[(int)theChAttr] = true;
                    hasBeenDevided = true;
                }
                else if (aSegm.Start <= theRun.Start && aSegm.End >= theRun.End)
                {
                    // Full coverage marks the run in place and keeps checking further segments.
                    theRun.AddAttr(theChAttr);
                    theRun.ChAttrDone[(int)theChAttr] = true;
                    continue;
                }

                if (hasBeenDevided)
                {
                    resultRun.AddAttr(theChAttr);
                    resultRun.ChAttrDone[(int)theChAttr] = true;
                    Logger.Write(LogLevel.Long, "Resulting run: {0}", resultRun);
                    if (rightRun != null)
                        theEnum.AddAfter(rightRun);
                    if (resultRun != null)
                        theEnum.AddAfter(resultRun);
                    if (leftRun != null)
                        theEnum.AddAfter(leftRun);

                    break;
                }
            }
            if (!hasBeenDevided)
                theRun.ChAttrDone[(int)theChAttr] = true;

            return hasBeenDevided;
        }
        /// <summary>
        /// Splits a run at a footnote or endnote reference segment in the same four ways as
        /// DivideRunsByChAttr, but records the reference segment on the part that holds it. A
        /// segment that covers the whole run records the reference on the run and stops the loop
        /// without splitting.
        /// </summary>
        internal bool DivideRunsByFtnEdnRef(
            Minerex.West.Ffc.FfcUtilities.LinkedList.Enumerator theEnum,
            RUN theRun,
            bool theIsFtn,
            System.Collections.SortedList theRefs)
        {
            RUN leftRun = null;
            RUN resultRun = null;

            RUN rightRun = null;
            bool hasBeenDevided = false;

            Logger.Write(LogLevel.Long,
                "Come to divide {0}-{1} by {2}", theRun.Start, theRun.End, theIsFtn ? "footnotes" : "endnotes");

            if (theRefs == null || theRefs.Count == 0)
            {
                theRun.SetFtnEdnRefDone(theIsFtn);
                return false;
            }

            Logger.Write(LogLevel.Long, "Divide by {0} ref: Run {1}", theIsFtn ? "footnote" : "endnote", theRun);

            foreach (SEGM aSegm in theRefs.Keys)
            {
                resultRun = null;
                rightRun = null;
                leftRun = null;
                hasBeenDevided = false;

                Logger.Write(LogLevel.Long, "Divide by segm: {0}", aSegm);

                if (aSegm.Start <= theRun.Start && aSegm.End >= theRun.End)
                {
                    theRun.SetFtnEdnRefDone(theIsFtn);
                    theRun.SetFtnEdnRef(theIsFtn, aSegm);
                    break;
                }
                else if (aSegm.Start <= theRun.Start && aSegm.End < theRun.End)
                {
                    theRun.Split(aSegm.End, out resultRun, out rightRun);
                    hasBeenDevided = true;
                }
                else if (aSegm.Start > theRun.Start && aSegm.End >= theRun.End)
                {
                    theRun.Split(aSegm.Start, out leftRun, out resultRun);
                    leftRun.SetFtnEdnRefDone(theIsFtn);
                    hasBeenDevided = true;
                }
                else if (aSegm.Start > theRun.Start && aSegm.End < theRun.End)
                {
                    theRun.Split(aSegm.Start, out leftRun, out resultRun);
                    resultRun.Split(aSegm.End, out resultRun, out rightRun);
                    leftRun.SetFtnEdnRefDone(theIsFtn);
                    hasBeenDevided = true;
                }
                if (hasBeenDevided)
                {
                    Logger.Write(LogLevel.Long, "{0} is Splitted and will be removed", theRun);
                    resultRun.SetFtnEdnRef(theIsFtn, aSegm);
                    resultRun.SetFtnEdnRefDone(theIsFtn);
                    if (rightRun != null)
                    {
                        theEnum.AddAfter(rightRun);
                        Logger.Write(LogLevel.Long, "Add right run: {0}", rightRun);
                    }
                    if (resultRun != null)
                    {
                        theEnum.AddAfter(resultRun);
                        Logger.Write(LogLevel.Long, "Add Resulting run: {0}", resultRun);
                    }
                    if (leftRun != null)
                    {
                        theEnum.AddAfter(leftRun);
                        Logger.Write(LogLevel.Long, "Add left run: {0}", leftRun);
                    }

                    break;
                }
            }

            if (!hasBeenDevided)
                theRun.SetFtnEdnRefDone(theIsFtn);
            return hasBeenDevided;
        }
        /// <summary>
        /// Narrows each attribute list to the segment; a null array gives null, and the result
        /// keeps null slots.
        /// </summary>
        internal System.Collections.SortedList[] NarrowSortedLists(System.Collections.SortedList[] theLists, SEGM theSegm)
        {
            if (theLists == null)
                return null;

            int l1 = theLists.Length;

            System.Collections.SortedList[] result = new System.Collections.SortedList[l1];
            for (int i = 0; i < l1; i++)
                result[i] = this.NarrowSortedList(theLists[i], theSegm);

            return result;
        }
        /// <summary>
        /// Finds one entry equal to the segment through the list's own key comparison, walks back
        /// along the Prev links while entries still equal it, and then collects entries forward
        /// along Next while they equal it. It returns null for an empty or null list, or when
        /// nothing matches, so callers must accept null.
        /// </summary>
        internal System.Collections.SortedList NarrowSortedList(System.Collections.SortedList theList, SEGM theSegm)
        {
            if (theList == null || theList.Count == 0)
                return null;

            Logger.Write(LogLevel.Long, "Narrow by SEGM {0}\n{1}", theSegm, theList);

            SEGM startSegm = (SEGM)theList[theSegm];
            if (startSegm == null)
            {
                Logger.Write(LogLevel.Long, "Not found");
                return null;
            }
            Logger.Write(LogLevel.Long, "found {0}", startSegm);

            System.Collections.SortedList resultList = new System.Collections.SortedList();

            bool goPrev;
            // to go prev
            do
            {
                goPrev = false;
                if (startSegm.Prev != null && startSegm.Prev.Equals(theSegm))
                {
                    startSegm = startSegm.Prev;
                    Logger.Write(LogLevel.Long, "step to {0}", startSegm);
                    goPrev = true;
                }
            } while (goPrev);

            for (; startSegm != null && startSegm.Equals(theSegm); startSegm = startSegm.Next)
            {
                Logger.Write(LogLevel.Long, "{0} accepted", startSegm);
                resultList.Add(startSegm, startSegm);
            }

            return resultList;
        }
        /// <summary>
        /// Each footnote is written inside an fntext element numbered with its No, by converting
        /// its range as a subdocument.
        /// </summary>
        internal void ConvertFootnotes(Word.Document theDoc)
        {
            if (!SgmTag["fntext"])
                return;
            foreach (FTN aFtn in this.myFootnotes.Keys)
            {
                mySgmWriter.WriteTagForce("fntext", "" + aFtn.No);
                ConvertDocToSgm(ESubd.eFtn, theDoc, aFtn.Range);
                mySgmWriter.WriteTagForce(false, "fntext");
            }
        }
        internal void ConvertEndnotes(Word.Document theDoc)
        {
            if (!SgmTag["entext"])
                return;
            foreach (EDN aEdn in this.myEndnotes.Keys)
            {
                mySgmWriter.WriteTagForce("entext", "" + aEdn.No);
                ConvertDocToSgm(ESubd.eEdn, theDoc, aEdn.Range);
                mySgmWriter.WriteTagForce(false, "entext");
            }
        }
        /// <summary>
        /// Headers and footers both use the eHdd subdocument kind and are numbered by HDD.No within
        /// their tag.
        /// </summary>
        internal void ConvertHeaders(Word.Document theDoc, Word.Range theDocRange)
        {
            if (!SgmTag["header"])
                return;
            SECTION aSect;
            foreach (Object aSectObj in this.mySections.Keys)
            {
                aSect = (SECTION)aSectObj;
                foreach (HDD aHdd in aSect.Headers.Values)
                {
                    mySgmWriter.WriteTagForce("header", "" + aHdd.No);
                    ConvertDocToSgm(ESubd.eHdd, theDoc, aHdd.Range);
                    mySgmWriter.WriteTagForce(false, "header");
                }
            }
        }
        internal void ConvertFooters(Word.Document theDoc, Word.Range theDocRange)
        {
            if (!SgmTag["footer"])
                return;
            SECTION aSect;
            foreach (Object aSectObj in this.mySections.Keys)
            {
                aSect = (SECTION)aSectObj;
                foreach (HDD aHdd in aSect.Footers.Values)
                {
                    mySgmWriter.WriteTagForce("footer", "" + aHdd.No);
                    ConvertDocToSgm(ESubd.eHdd, theDoc, aHdd.Range);
                    mySgmWriter.WriteTagForce(false, "footer");
                }
            }
        }
        /// <summary>
        /// Collects the stretches of the range that have one attribute, using Word's
        /// formatting-only Find. For EChAttr values beyond bold, italic, single underline and thick
        /// underline, it searches for the font name mapped to that value and returns null when none
        /// is mapped. The result is null when nothing is found; otherwise the segments are chained
        /// in the order found.
        /// </summary>
        internal System.Collections.SortedList ReadChAttr(ESubd theSubd, Word.Range theRange, EChAttr theChAttr, int theStartPos, int theEndPos)
        {


            bool inMain = theSubd == ESubd.eMain;
            System.Collections.SortedList chAttrs = null;

            Word.Range preRange = theRange.Duplicate;
            preRange.Start = theStartPos;
            preRange.End = theEndPos;

            Word.Find aFind = preRange.Find;
            Word.Font aFont = aFind.Font;

            SEGM curSegm = null;
            SEGM prevSegm = null;
            string tAixeFontName = null;
            int curStart = 0;
            int curEnd = 0;
            Object o1 = Word.WdCollapseDirection.wdCollapseEnd;
            bool workaroundEnabled = false;

            Logger.Write(LogLevel.Long, "Search for {0} from {1} in {2}", theChAttr, theStartPos, inMain ? "main" : theSubd.ToString());

            switch (theChAttr)
            {
                case EChAttr.eBold:
                    aFont.Bold = ourTrue;
                    Logger.Write(LogLevel.Long, "Search for bold");
                    break;
                case EChAttr.eItalic:
                    Logger.Write(LogLevel.Long, "Search for ital");
                    aFont.Italic = ourTrue;
                    break;
                case EChAttr.eUnder:
                    Logger.Write(LogLevel.Long, "Search for under");
                    aFont.Underline = Word.WdUnderline.wdUnderlineSingle;
                    break;
                case EChAttr.eUnderThick:
                    Logger.Write(LogLevel.Long, "Search for under thick");
                    aFont.Underline = Word.WdUnderline.wdUnderlineThick;
                    break;
                default:
                    tAixeFontName = (string)ourSymbolicFontNamesByChAttr[theChAttr];
                    Logger.Write(LogLevel.Long, "Search for font {0}", tAixeFontName);
                    if (tAixeFontName == null)
                        return null;
                    aFont.Name = tAixeFontName;
                    break;
            }

            // Positional Find.Execute arguments: search forward (the seventh), stop at the end
            // instead of wrapping (the eighth), and match formatting (the ninth); every other
            // option is off.
            while (aFind.Execute(ref ourEmptyO, ref ourFalseO, ref ourFalseO, ref ourFalseO, ref ourFalseO, ref ourFalseO, ref ourTrueO, ref ourFalseO, ref ourTrueO, ref ourFalseO, ref ourFalseO, ref ourFalseO, ref ourFalseO, ref ourFalseO, ref ourFalseO))
            {
                curStart = preRange.Start;
                curEnd = preRange.End;
                Logger.Write(LogLevel.Long, "Found at {0}-{1}", curStart, curEnd);

                // If a hit repeats the previous hit's start or end, the range is collapsed to its
                // end and searched once more. A second repeat in a row ends the search.
                if (prevSegm != null &&
                    (curStart == prevSegm.Start || curEnd == prevSegm.End))
                {
                    if (!workaroundEnabled)
                    {
                        preRange.Collapse(ref o1);
                        Logger.Write(LogLevel.Middle, "Work Around for {0}", theChAttr);
                        workaroundEnabled = true;
                    }
                    else
                    {
                        Logger.Write(LogLevel.Middle, "Work Around for {0} frustrated", theChAttr);
                        break;
                    }
                }
                else
                    workaroundEnabled = false;

                if (!workaroundEnabled)
                {
                    curSegm = new SEGM(curStart, curEnd, prevSegm);
                    Logger.Write(LogLevel.Long, "Found in segment: {0}", curSegm);

                    if (chAttrs == null)
                        chAttrs = new System.Collections.SortedList();

                    chAttrs.Add(curSegm, curSegm);
                    prevSegm = curSegm;
                }
                // Stops once a hit reaches past the range end; that hit has already been recorded.
                if (preRange.End > theEndPos)
                    break;
            }

            return chAttrs;
        }
        /// <summary>
        /// Runs that do not count toward positions are held back. Before a counted run is written,
        /// held runs and the gap since the last written run are flushed as a nocount. Symbol runs
        /// are written while a SymbolWrite is active for the writer's font and disposed right
        /// after.
        /// </summary>
        internal void WriteToSgm(Word.Range theParRange, PAPX thePapx, RUN theRun)
        {
            bool wroteRun = false;
            SymbolWrite aSi = null;

            if (theRun.IsNotCounted)
            {
                if (myNotCountedRuns == null)
                    myNotCountedRuns = new System.Collections.ArrayList();

                Logger.Write(LogLevel.Long, "not counted run: {0}", theRun);
                myNotCountedRuns.Add(theRun);

                return;
            }

            this.FlushNocounts(theParRange, thePapx, theRun.Start - myLastEnd);

            if (theRun.IsSymbol)
            {
                aSi = new SymbolWrite(theRun.Symbol, this.mySgmWriter.Font);
                using (aSi)
                {
                    Logger.Write(LogLevel.Long, "Sym Font name: {0}", this.mySgmWriter.Font.FontName);
                    wroteRun = theRun.WriteToSgm(theParRange, ref myLastRun, thePapx,
                        this.mySgmWriter, this.mySections, ref myBeginPar, ref myBeginParStrict);
                }
            }
            else
            {
                wroteRun = theRun.WriteToSgm(theParRange, ref myLastRun, thePapx,
                    this.mySgmWriter, this.mySections, ref myBeginPar, ref myBeginParStrict);
            }

            // myLastEnd moves only when the run was actually written, so a skipped run's span
            // counts in the next gap.
            if (wroteRun)
                myLastEnd = theRun.End;
        }
        /// <summary>
        /// Writes the held-back runs inside a nocount element whose value is their writable text
        /// length minus theDeltaPos. For example, lengths 4 and 3 with a delta of 2 give 5.
        /// Numbering runs are grouped inside an a tag and field runs inside a field tag. Nothing is
        /// written when the total and the delta are both zero, and the buffer is emptied either
        /// way.
        /// </summary>
        private void FlushNocounts(Word.Range theParRange, PAPX thePapx, int theDeltaPos)
        {
            int nocountLen = 0;
            bool wroteField = false;
            bool wroteAutonum = false;
            SymbolWrite aSi = null;
            bool fieldMark = false;

            Logger.Write(LogLevel.Long,
                "Flush nocounts taking into account {0} pos", theDeltaPos);
            if (myNotCountedRuns != null && myNotCountedRuns.Count > 0)
            {

                foreach (RUN run in myNotCountedRuns)
                {
                    if (run.IsWritable)
                        nocountLen += run.Text.Length;

                    Logger.Write(LogLevel.Long,
                        "No counted run: {0}, Sum: {1} pos", run, nocountLen);
                }
            }
            // A gap with no buffered runs still writes an empty nocount carrying the negative gap.
            if (nocountLen > 0 || theDeltaPos != 0)
            {
                this.mySgmWriter.WriteTagForce("nocount");


                if (myNotCountedRuns != null && myNotCountedRuns.Count > 0)
                {
                    wroteField = wroteAutonum = false;
                    foreach (RUN run in myNotCountedRuns)
                    {
                        if (!run.IsAutoNum)
                        {
                            if (wroteAutonum)
                            {
                                this.mySgmWriter.WriteTag(false, "a");
                                wroteAutonum = false;
                            }
                        }
                        else if (run.IsAutoNum && !wroteAutonum)
                        {
                            this.mySgmWriter.WriteTag("a");
                            wroteAutonum = true;
                        }

                        // Symbol runs count as non-field here, so they close any open field tag.
                        if (run.Field == null ||
                            run.IsSymbol)
                        {
                            if (wroteField)
                            {
                                this.mySgmWriter.WriteTag(false, "field");
                                wroteField = false;
                            }
                        }
                        else if (!wroteField)
                        {
                            this.mySgmWriter.WriteTag("field");
                            wroteField = true;
                        }

                        // wroteField is true only when this run has a field, so run.Field is not
                        // null here. When the field tag is suppressed, runs of fields other than
                        // hyperlink, link, ref and quote are dropped, and their length is taken
                        // off the total unless a numbering group is open.
                        fieldMark = wroteField && !SgmTag["field"] && run.Field.Type != Word.WdFieldType.wdFieldHyperlink
                            && run.Field.Type != Word.WdFieldType.wdFieldLink
                            && run.Field.Type != Word.WdFieldType.wdFieldRef
                            && !(run.Field.Type == Word.WdFieldType.wdFieldQuote);

                        if (wroteField && !wroteAutonum && fieldMark)
                        {
                            nocountLen -= run.Text.Length;
                            continue;
                        }

                        if (wroteField)
                        {
                            Logger.Write(LogLevel.Long,
                                "Field type in nocount: {0}", run.Field.Type);
                            // Hyperlink text is written underlined.
                            if (run.Field.Type == Word.WdFieldType.wdFieldHyperlink)
                            {
                                if (!run.TestAttr(EChAttr.eUnder))
                                    run.AddAttr(EChAttr.eUnder);
                                Logger.Write(LogLevel.Long, "This is a hyperlink");
                            }

                        }

                        //-------------------------------------------
                        if (run.IsSymbol)
                        {
                            aSi = new SymbolWrite(run.Symbol, this.mySgmWriter.Font);
                            using(aSi)
                            {
                                Logger.Write(LogLevel.Long, "Sym Font name: {0}", 
                                    this.mySgmWriter.Font.FontName);
                                run.WriteToSgm(theParRange, ref myLastRun, thePapx, 
                                    this.mySgmWriter, this.mySections, ref myBeginPar, ref myBeginParStrict);
                            }
                        }
                        else
                        {
                            run.WriteToSgm(theParRange, ref myLastRun, thePapx,
                                this.mySgmWriter, this.mySections, ref myBeginPar, ref myBeginParStrict);
                        }
                    }
                    if (wroteAutonum)
                    {
                        this.mySgmWriter.WriteTag(false, "a");
                        wroteAutonum = false;
                    }
                    if (wroteField)
                    {
                        this.mySgmWriter.WriteTag(false, "field");
                        wroteField = false;
                    }
                }

                Logger.Write(LogLevel.Long,
                    "No counted {0} - {1} = {2}", nocountLen, theDeltaPos, nocountLen - theDeltaPos);
                this.mySgmWriter.WriteTagForce(false, "nocount", (nocountLen - theDeltaPos).ToString());
            }
            if (myNotCountedRuns != null && myNotCountedRuns.Count > 0)
            {
                myNotCountedRuns.Clear();
                myNotCountedRuns = null;
            }
        }
        /// <summary>
        /// Fills both directions of the static font map; Hashtable.Add throws if the attribute or
        /// the name is already present.
        /// </summary>
        private void AddChAttrFont(EChAttr theChAttr, string theFontName)
        {
            Logger.Write(LogLevel.Long, "Support symb font: {0} - {1}", theChAttr, theFontName);
            ourSymbolicFontNamesByChAttr.Add(theChAttr, theFontName);
            ourChAttrBySymbolicFontNames.Add(theFontName, theChAttr);

        }
        internal static System.Collections.Hashtable ChAttrBySymbolicFontNames
        {
            get { return ourChAttrBySymbolicFontNames; }
        }
        /// <summary>
        /// Logs every attribute list by its EChAttr index, including null ones.
        /// </summary>
        private void LogChAttr(System.Collections.SortedList[] theChAttr)
        {
            for (int i = theChAttr.Length, j = 0; j < i; j++)
                Logger.Write(LogLevel.Long, "Attr {0}:\n{1}", (EChAttr)j, theChAttr[j]);
        }
        #endregion

        #region debug procedures
        /// <summary>
        /// Debug helper showing a range's start, end and text.
        /// </summary>
        internal static string ToString(Word.Range theRange)
        {
            return string.Format("{0} - {1}: {2}",
                theRange.Start, theRange.End, theRange.Text);
        }
        internal static string ToString(Word.PageNumbers thePn)
        {
            return string.Format("Page numbering: Start: {0}, Restart at sect: {1}, number style: {2}, incl ch: {3}, ch level: {4}, sep: {5}",
                thePn.StartingNumber,
                thePn.RestartNumberingAtSection,
                thePn.NumberStyle,
                thePn.IncludeChapterNumber,
                thePn.HeadingLevelForChapter,
                thePn.ChapterPageSeparator);
        }
        #endregion

        /// <summary>
        /// Empties and releases the per-conversion collections, then forces a garbage collection to
        /// free the COM wrappers. Init must run before the next conversion.
        /// </summary>
        private void Cleanup()
        {
            this.mySymbFontNames.Clear();
            this.mySymbFontNames = null;
            this.myPages.Clear();
            this.myPages = null;
            this.mySections.Clear();
            this.mySections = null;
            this.myFootnotes.Clear();
            this.myFootnotes = null;
            this.myEndnotes.Clear();
            this.myEndnotes = null;
            this.myHeaderStyles.Clear();
            this.myHeaderStyles = null;
            if (this.myNotCountedRuns != null)
            {
                this.myNotCountedRuns.Clear();
                this.myNotCountedRuns = null;
            }
            this.myLastHeaderNumbs = null;
            this.myLastHeaderTemplates = null;
            this.myAutonum = null;
            this.myLastRun = null;

            GC.Collect();
        }

        /// <summary>
        /// Creates fresh per-conversion state: empty collections, ten heading slots per array,
        /// reset flags, a new AUTONUM, and no table layout until ConvertDocToSgm builds one.
        /// </summary>
        private void Init()
        {
            this.mySymbFontNames = new System.Collections.Hashtable();
            this.myPages = new System.Collections.SortedList();
            this.mySections = new System.Collections.SortedList();
            this.myFootnotes = new System.Collections.SortedList();
            this.myEndnotes = new System.Collections.SortedList();
            this.myHeaderStyles = new System.Collections.Hashtable();
            this.myNotCountedRuns = null;
            this.myHeaderStyles = new System.Collections.Hashtable();
            this.myLastHeaderNumbs = new string[10];
            this.myLastHeaderTemplates = new string[10];

            this.myBeginPar = true;
            this.myBeginParStrict = true;

            this.myAutonum = new AUTONUM();
            this.myLastEnd = 0;
            this.myLastRun = null;
            this.myTableLocation = TABLOC.None;
            this.myTableContainer = null;
        }

		/// <summary>
		/// Stops the logger and disposes the message filter before the base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            Logger.Terminate();
			_messageFilter.Dispose();
			base.Dispose(disposing);
		}

		// =====================================================
		private static object ourMissing = System.Reflection.Missing.Value;
        /// <summary>
        /// Word reports true as -1; used for font properties and Find options.
        /// </summary>
        private static int ourTrue = -1;
        /// <summary>
        /// Boxed values passed by reference to COM methods that take object parameters.
        /// </summary>
        private static object ourFalseO = 0;
        private static object ourTrueO = -1;
        private static object ourEmptyO = "";
        /// <summary>
        /// One step for Document.Undo in GetParRunEnums.
        /// </summary>
        private static object ourOneO = 1;
		private static Minerex.West.FileConverter.Configuration.FfcConfiguration _configParams = null;
        /// <summary>
        /// Shared by every instance and replaced on each CreateGDFContainer call; SgmTag returns
        /// it.
        /// </summary>
        private static Minerex.West.FileConverter.Configuration.SgmTag ourSgmTag = null;
		/// <summary>
		/// Cleared after the first failed read of DisplayPageBoundaries so later conversions skip
		/// that read.
		/// </summary>
		private static bool ourDisplayPageBoundariesExists = true;
        private static System.Collections.Hashtable ourSymbolicFontNamesByChAttr = null;
        private static System.Collections.Hashtable ourChAttrBySymbolicFontNames = null;
        private static System.Collections.ArrayList ourJustifications = null;

		/// <summary>
		/// Collects the value of every attribute named bm1 anywhere in the results XML as the
		/// allowed bookmark names. Repeated values overwrite the same key, so duplicates do no
		/// harm. With XmlResolver set to null, external resources referenced by the XML are not
		/// fetched.
		/// </summary>
		private void LoadResultsXmlBkms(string fullPathResultsXml)
		{
			StreamReader sr = new StreamReader(fullPathResultsXml);
			
			_allowedBkmNames = new System.Collections.Hashtable();

			using (sr) 
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(sr); // read data

				XmlNodeList myBkms = doc.SelectNodes("//@bm1");
				foreach(XmlNode attribute in myBkms)
				{
					_allowedBkmNames[attribute.Value] = null;
				}	
 
			}
		}

		//----------------------------------------------
		#region _configParams
			/// <summary>
			/// Sets a value indicating whether the document is saved.
			/// </summary>
		public override bool SetWordDocSaved
		{
			set
			{
				// Setting Saved to true lets Word close the document without asking to save it.
				this._wordDoc.Saved = value;
			}
		}
		public override System.IO.MemoryStream MapData
		{
			// The getter always returns null and the setter ignores its value.
			get { return null; } // not implemented
			set // not implemented
				{}
		}
		#endregion

		#region helper methods

		public void PrepareForAnotherThread()
		{
		}
		public void ContinueInAnotherThread()
		{
		}

		public Word.Document DocHandle
		{
			// Returns the Word document this handle works on.
			get { return this._wordDoc; }
		}

		//=======================================================

		#endregion


	}
}
