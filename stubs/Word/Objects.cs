// Stand-in for Word's smaller objects and collections (paragraphs, lists, fields, sections, headers/footers,
// notes, bookmarks, window/view/selection, dialogs) over the in-memory document of Document.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Word
{
    public class Items<T> : IEnumerable
    {
        internal readonly List<T> L;
        internal Items(IEnumerable<T> items) { L = items.ToList(); }
        public int Count { get { return L.Count; } }
        public IEnumerator GetEnumerator() { return L.GetEnumerator(); }
    }

    public class Paragraphs : Items<Paragraph> { internal Paragraphs(IEnumerable<Paragraph> i) : base(i) { } }
    public class Sections : Items<Section> { internal Sections(IEnumerable<Section> i) : base(i) { } }
    public class Footnotes : Items<Footnote> { internal Footnotes(IEnumerable<Footnote> i) : base(i) { } }
    public class Endnotes : Items<Endnote> { internal Endnotes(IEnumerable<Endnote> i) : base(i) { } }
    public class FontNames : Items<string> { internal FontNames(IEnumerable<string> i) : base(i) { } }
    public class Fields : Items<Field>
    {
        internal Fields(IEnumerable<Field> i) : base(i) { }
        public int Update() { return 0; } // results are the file's: 0 = no field failed
    }

    // The stand-in's documents hold no tables: the collections stay empty.
    public class Tables : Items<Table> { internal Tables(IEnumerable<Table> i) : base(i) { } }
    public class Cells : Items<Cell> { internal Cells(IEnumerable<Cell> i) : base(i) { } }
    public class Rows : Items<Row> { internal Rows(IEnumerable<Row> i) : base(i) { } public Row Item(int Index) { return L[Index - 1]; } }
    public class Table { public Range Range { get; internal set; } public Rows Rows { get; internal set; } }
    public class Row { public Range Range { get; internal set; } public Cells Cells { get; internal set; } }
    public class Cell { public Range Range { get; internal set; } public Tables Tables { get; internal set; } }

    public class Paragraph
    {
        private readonly Story _s;
        private readonly int _i;
        internal Paragraph(Story s, int index) { _s = s; _i = index; }
        private ParaFmt P { get { return _s.Paras[_i]; } }
        public Range Range { get { int st = _s.ParaStart(_i); return new Range(_s, st, _s.ParaStart(_i + 1)); } }
        public WdParagraphAlignment Alignment { get { return P.Alignment; } }
        public ParagraphFormat Format { get { return new ParagraphFormat(P); } }
    }

    public class ParagraphFormat
    {
        private readonly ParaFmt _p;
        internal ParagraphFormat(ParaFmt p) { _p = p; }
        public WdOutlineLevel OutlineLevel { get { return _p.HeadingLevel > 0 ? (WdOutlineLevel)_p.HeadingLevel : WdOutlineLevel.wdOutlineLevelBodyText; } }
        public float LeftIndent { get { return _p.LeftIndent; } }
        public float FirstLineIndent { get { return _p.FirstLineIndent; } }
        public float RightIndent { get { return _p.RightIndent; } }
    }

    public class Style { public string NameLocal { get; internal set; } }

    public class Styles
    {
        private readonly Dictionary<string, Style> _named = new Dictionary<string, Style>();
        internal Style Named(string name)
        {
            Style s;
            // A name the document lacks makes a new style here, whereas Word raises an error for a
            // style name that does not exist.
            if (!_named.TryGetValue(name, out s)) _named[name] = s = new Style { NameLocal = name };
            return s;
        }
        /// <summary>By name or by WdBuiltinStyle (Heading 1..9).</summary>
        public Style Item(ref object Index)
        {
            if (Index is string) return Named((string)Index);
            int b = Convert.ToInt32(Index);
            return Named(b <= -2 && b >= -10 ? "Heading " + (-1 - b) : throw new NotSupportedException("Style " + b));
        }
    }

    /// <summary>Numbered lists: level N's number format is "%1.%2. ... %N." counted through the story's list paragraphs.</summary>
    public class ListFormat
    {
        private readonly Story _s;
        private readonly int _i;
        internal ListFormat(Story s, int index) { _s = s; _i = index; }
        private int Level { get { return _s.Paras[_i].ListLevel; } }

        /// <summary>
        /// Every list paragraph reports outline numbering in this stub, while Word reports bullet,
        /// simple, outline or mixed numbering according to the list's kind.
        /// </summary>
        public WdListType ListType { get { return Level > 0 ? WdListType.wdListOutlineNumbering : WdListType.wdListNoNumbering; } }
        public int ListLevelNumber { get { return Math.Max(Level, 1); } }
        public ListTemplate ListTemplate { get { return Level > 0 ? new ListTemplate() : null; } }

        public string ListString
        {
            get
            {
                if (Level == 0) return null;
                var counters = new int[10];
                for (int i = 0; i <= _i; i++)
                {
                    int l = _s.Paras[i].ListLevel;
                    if (l == 0) continue;
                    counters[l]++;
                    for (int k = l + 1; k < 10; k++) counters[k] = 0;
                }
                string s = ListTemplate.NumberFormat(Level);
                for (int k = 1; k <= Level; k++) s = s.Replace("%" + k, counters[k].ToString());
                return s;
            }
        }

        /// <summary>Shows the LISTNUM fields of the paragraph as their results until Document.Undo.</summary>
        public void ConvertNumbersToText(ref object NumberType)
        {
            // Only wdNumberListNum is accepted here; Word's ConvertNumbersToText also takes
            // paragraph numbers and all numbers.
            if ((WdNumberType)NumberType != WdNumberType.wdNumberListNum) throw new NotSupportedException("ConvertNumbersToText " + NumberType);
            int st = _s.ParaStart(_i), end = _s.ParaStart(_i + 1);
            var fields = _s.Fields.Where(f => f.Begin >= st && f.Begin < end && f.Type == WdFieldType.wdFieldListNum && !f.AsText).ToList();
            fields.ForEach(f => f.AsText = true);
            _s.Doc.Undos.Push(() => fields.ForEach(f => f.AsText = false));
        }
    }

    public class ListTemplate
    {
        internal static string NumberFormat(int level) { return string.Concat(Enumerable.Range(1, level).Select(k => "%" + k + ".")); }
        public ListLevels ListLevels { get { return new ListLevels(); } }
    }

    public class ListLevels { public ListLevel Item(int Index) { return new ListLevel(Index); } }

    public class ListLevel
    {
        internal ListLevel(int level) { NumberFormat = ListTemplate.NumberFormat(level); }
        public string NumberFormat { get; }
        /// <summary>
        /// Always a tab here, whatever the level, whereas Word gives each list level's own trailing
        /// character.
        /// </summary>
        public WdTrailingCharacter TrailingCharacter { get { return WdTrailingCharacter.wdTrailingTab; } }
        public Font Font { get; } = new Font(new CharFmt());
    }

    public class Field
    {
        private readonly Story _s;
        private readonly FieldData _f;
        internal Field(Story s, FieldData f) { _s = s; _f = f; }
        public Range Code { get { return new Range(_s, _f.Begin + 1, _f.Sep); } }
        public Range Result { get { return new Range(_s, _f.Sep + 1, _f.End); } }
        public WdFieldType Type { get { return _f.Type; } }
        public WdFieldKind Kind { get { return _f.Kind; } }
    }

    /// <summary>The document's one section: Word's default page setup, the primary header/footer of the file.</summary>
    public class Section
    {
        private readonly Document _d;
        internal Section(Document d) { _d = d; }
        public Range Range { get { return _d.Content; } }
        public PageSetup PageSetup { get; } = new PageSetup();
        public HeadersFooters Headers { get { return new HeadersFooters(_d.Header); } }
        public HeadersFooters Footers { get { return new HeadersFooters(_d.Footer); } }
    }

    public class PageSetup
    {
        internal const float Margin = 72f;
        /// <summary>
        /// These are fixed values in this stub, whereas Word reads each from the section's real
        /// page setup, where these flags are 0 or True (-1).
        /// </summary>
        public int DifferentFirstPageHeaderFooter { get { return 0; } }
        public int OddAndEvenPagesHeaderFooter { get { return 0; } }
        public WdSectionStart SectionStart { get { return WdSectionStart.wdSectionNewPage; } }
        public float LeftMargin { get { return Margin; } }
    }

    public class HeadersFooters
    {
        private readonly Story _primary;
        internal HeadersFooters(Story primary) { _primary = primary; }
        public HeaderFooter Item(WdHeaderFooterIndex Index) { return new HeaderFooter(Index == WdHeaderFooterIndex.wdHeaderFooterPrimary ? _primary : null); }
    }

    public class HeaderFooter
    {
        private readonly Story _s;
        internal HeaderFooter(Story s) { _s = s; }
        /// <summary>
        /// Word's Exists is always True for primary headers and footers, but here it is false when
        /// the file has no header or footer lines, and Range is then null.
        /// </summary>
        public bool Exists { get { return _s != null; } }
        public Range Range { get { return _s == null ? null : _s.All; } }
        public PageNumbers PageNumbers { get; } = new PageNumbers();
    }

    /// <summary>Word's default page numbering.</summary>
    public class PageNumbers
    {
        public int StartingNumber { get { return 1; } }
        public bool RestartNumberingAtSection { get { return false; } }
        public WdPageNumberStyle NumberStyle { get { return WdPageNumberStyle.wdPageNumberStyleArabic; } }
        public bool IncludeChapterNumber { get { return false; } }
        public int HeadingLevelForChapter { get { return 0; } }
        public WdSeparatorType ChapterPageSeparator { get { return WdSeparatorType.wdSeparatorHyphen; } }
    }

    public class Footnote
    {
        internal Footnote(Range reference, Range range) { Reference = reference; Range = range; }
        public Range Reference { get; }
        public Range Range { get; }
    }

    public class Endnote
    {
        internal Endnote(Range reference, Range range) { Reference = reference; Range = range; }
        public Range Reference { get; }
        public Range Range { get; }
    }

    public class Bookmark
    {
        private readonly Document _d;
        internal int Start, End;
        internal Bookmark(Document d, string name) { _d = d; Name = name; }
        public string Name { get; }
        public Range Range { get { return new Range(_d.Main, Start, End); } }
        public void Delete() { _d.Marks.Remove(Name); _d.Saved = false; }
    }

    /// <summary>The document's bookmarks in name order (Word's default sorting); adding a name again moves it.</summary>
    public class Bookmarks : IEnumerable
    {
        private readonly Document _d;
        internal Bookmarks(Document d) { _d = d; }
        public int Count { get { return _d.Marks.Count; } }
        public IEnumerator GetEnumerator() { return _d.Marks.Values.ToList().GetEnumerator(); }

        public Bookmark Add(string Name, ref object Range)
        {
            var r = (Range)Range;
            // Any name is accepted here, whereas Word raises an error for a bookmark name that is
            // not valid, such as one with spaces or one that starts with a digit.
            var b = new Bookmark(_d, Name) { Start = r.Start, End = r.End };
            _d.Marks[Name] = b;
            _d.Saved = false;
            return b;
        }
    }

    public class Window
    {
        internal Window(Document d) { Selection = new Selection(d); }
        public View View { get; } = new View();
        public Selection Selection { get; }
    }

    public class View
    {
        public bool ShowAll { get; set; }
        public bool ShowFieldCodes { get; set; }
        public WdViewType Type { get; set; } = WdViewType.wdPrintView;
    }

    public class Selection
    {
        private readonly Document _d;
        private Story _s;
        internal Selection(Document d) { _d = d; _s = d.Main; }
        public int Start { get; private set; }
        public int End { get; private set; }

        internal void Set(Range r)
        {
            _s = r.S;
            Start = r.Start;
            End = r.End;
            _d.Application.Selected = this;
        }

        internal char Char { get { return Start < _s.Chars.Length ? _s.Chars[Start] : '\r'; } }
        internal string FontName { get { return Start < _s.Fmt.Count ? _s.Fmt[Start].Name : CharFmt.DefaultFont; } }

        public Range GoTo(ref object What, ref object Which, ref object Count, ref object Name)
        {
            var r = _d.GoTo(What, Which, Count);
            Set(r);
            return r;
        }

        public object get_Information(WdInformation Type) { return _d.Information(_s, Start, Type); }
    }

    public partial class Application
    {
        internal Selection Selected;

        public Application() { Documents.App = this; }

        public bool ScreenUpdating { get; set; } = true;
        /// <summary>
        /// Does nothing in this stub, whereas Word redraws the screen.
        /// </summary>
        public void ScreenRefresh() { }
        public Dialogs Dialogs { get { return new Dialogs(this); } }

        /// <summary>The fonts of the open documents.</summary>
        public FontNames FontNames
        {
            // Word's FontNames lists the fonts available on the system, but this stub lists only
            // the fonts used in the open documents' stories.
            get { return new FontNames(Documents.All.SelectMany(d => new[] { d.Main, d.Header, d.Footer }.Concat(d.FootnoteStories.Concat(d.EndnoteStories).Select(n => n.Item2)))
                .Where(s => s != null).SelectMany(s => s.Fmt).Select(f => f.Name).Distinct()); }
        }
    }

    public partial class Documents
    {
        internal Application App;
        internal IEnumerable<Document> All { get { return _docs; } }
    }

    public class Dialogs
    {
        private readonly Application _app;
        internal Dialogs(Application app) { _app = app; }
        /// <summary>
        /// Only the Insert Symbol dialog exists here; any other WdWordDialog throws, unlike Word,
        /// which has a dialog for each value.
        /// </summary>
        public Dialog this[WdWordDialog Index] { get { if (Index != WdWordDialog.wdDialogInsertSymbol) throw new NotSupportedException("Dialog " + Index); return new Dialog(_app.Selected); } }
    }

    /// <summary>Insert Symbol dialog as opened on the selection: its font ("(normal text)" for the body font) and code.</summary>
    public class Dialog
    {
        internal Dialog(Selection s)
        {
            Font = s.FontName == CharFmt.DefaultFont ? "(normal text)" : s.FontName;
            CharNum = ((int)s.Char).ToString();
        }
        public string Font { get; }
        public string CharNum { get; }
    }
}
