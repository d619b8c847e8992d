// Stand-in for Word's Range, Font and Find: a span [Start, End) of one story of the in-memory document.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Word
{
    public class Range
    {
        internal readonly Story S;

        internal Range(Story story, int start, int end) { S = story; Start = start; End = end; }

        public int Start { get; set; }
        public int End { get; set; }
        public string Text { get { return S.TextOf(Start, End); } }
        public Application Application { get { return S.Doc.Application; } }
        public Range Duplicate { get { return new Range(S, Start, End); } }
        public Font Font { get { return new Font(this); } }
        public Find Find { get { return new Find(this); } }
        public object Style { get { return S.Doc.Styles.Named(S.Paras[S.ParaIndex(Start)].Style); } }
        public ListFormat ListFormat { get { return new ListFormat(S, S.ParaIndex(Start)); } }
        public Tables Tables { get { return new Tables(Enumerable.Empty<Table>()); } }
        public Cells Cells { get { return new Cells(Enumerable.Empty<Cell>()); } }
        public Information Information { get { return new Information(this); } }
        public IEnumerable<Range> Characters { get { return Enumerable.Range(Start, End - Start).Select(p => new Range(S, p, p + 1)).ToList(); } }
        /// <summary>
        /// This stub always gives a single section spanning the main text, whereas Word returns
        /// each section the range touches.
        /// </summary>
        public Sections Sections { get { return new Sections(new[] { new Section(S.Doc) }); } }

        public Fields Fields
        {
            get { return new Fields(S.Fields.Where(f => f.Begin >= Start && f.Begin < End).OrderBy(f => f.Begin).Select(f => new Field(S, f))); }
        }

        /// <summary>The paragraphs the range touches, each with its paragraph mark.</summary>
        public Paragraphs Paragraphs
        {
            get
            {
                int first = S.ParaIndex(Start), last = S.ParaIndex(Math.Max(Start, End - 1));
                return new Paragraphs(Enumerable.Range(first, last - first + 1).Select(i => new Paragraph(S, i)).ToList());
            }
        }

        public void Select() { S.Doc.ActiveWindow.Selection.Set(this); }

        public void Collapse(ref object Direction)
        {
            if (Direction != null && (WdCollapseDirection)Direction == WdCollapseDirection.wdCollapseEnd) Start = End;
            else End = Start;
        }

        public Range GoTo(ref object What, ref object Which, ref object Count, ref object Name) { return S.Doc.GoTo(What, Which, Count); }
    }

    public class Information
    {
        private readonly Range _r;
        internal Information(Range r) { _r = r; }
        /// <summary>
        /// Document.Information here answers only the page count and the horizontal position, and
        /// throws for any other WdInformation that Word would answer.
        /// </summary>
        public object this[WdInformation what] { get { return _r.S.Doc.Information(_r.S, _r.Start, what); } }
    }

    /// <summary>Character formatting of a range (reads give wdUndefined when mixed), or the formatting held by a
    /// list level or a Find (unset criteria are wdUndefined).</summary>
    public class Font
    {
        private readonly Range _r;
        internal readonly CharFmt F;

        internal Font(Range r) { _r = r; }
        internal Font(CharFmt f) { F = f; }

        private T Get<T>(Func<CharFmt, T> get, T undefined)
        {
            if (_r == null) return get(F);
            var values = Enumerable.Range(_r.Start, Math.Max(_r.End - _r.Start, 1)).Where(p => p < _r.S.Fmt.Count).Select(p => get(_r.S.Fmt[p])).Distinct().ToList();
            return values.Count == 1 ? values[0] : undefined;
        }

        private void Set(Action<CharFmt> set)
        {
            if (_r == null) { set(F); return; }
            for (int p = _r.Start; p < _r.End; p++)
            {
                var c = _r.S.Fmt[p].Clone();
                set(c);
                _r.S.Fmt[p] = c;
            }
            _r.S.Doc.Saved = false;
        }

        public int Bold { get { return Get(c => c.Bold, CharFmt.Undefined); } set { Set(c => c.Bold = value); } }
        public int Italic { get { return Get(c => c.Italic, CharFmt.Undefined); } set { Set(c => c.Italic = value); } }
        public WdUnderline Underline { get { return Get(c => c.Underline, (WdUnderline)CharFmt.Undefined); } set { Set(c => c.Underline = value); } }
        public string Name { get { return Get(c => c.Name, ""); } set { Set(c => c.Name = value); } }
        public WdColor Color { get { return Get(c => c.Color, (WdColor)CharFmt.Undefined); } set { Set(c => c.Color = value); } }
    }

    /// <summary>Find by formatting only (empty text, forward, stop at the end): the range becomes the next run of
    /// characters with the Font's formatting; searching again goes on after the last hit to the end of the story.</summary>
    public class Find
    {
        private readonly Range _r;
        private int _hitStart = -1, _hitEnd = -1;

        internal Find(Range r) { _r = r; }

        public Font Font { get; } = new Font(CharFmt.Criteria());

        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards,
            ref object MatchSoundsLike, ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format,
            ref object ReplaceWith, ref object Replace, ref object MatchKashida, ref object MatchDiacritics,
            ref object MatchAlefHamza, ref object MatchControl)
        {
            // Only an empty-text, forward, formatting search is supported, whereas Word also
            // searches for text and backward. Wrap and the match options are ignored, so a search
            // always stops at the story's end.
            if ((string)FindText != "" || Convert.ToInt32(Format) == 0 || Convert.ToInt32(Forward) == 0)
                throw new NotSupportedException("Find: only formatting, forward");
            var s = _r.S;
            bool again = _r.Start == _hitStart && _r.End == _hitEnd;
            int p = again ? _r.End : _r.Start, to = again || _r.Start == _r.End ? s.Chars.Length : _r.End;
            while (p < to && !Font.F.Matches(s.Fmt[p])) p++;
            if (p >= to) return false;
            int e = p;
            while (e < to && Font.F.Matches(s.Fmt[e])) e++;
            _r.Start = _hitStart = p;
            _r.End = _hitEnd = e;
            return true;
        }
    }
}
