// Stand-in for Word's Document (host program). Document file format read by Documents.Open (UTF-8 text):
//   one paragraph per line; a line may start with paragraph marks:
//     <header> / <footer>   the line is a paragraph of the primary header / footer (one section per document)
//     <h1>..<h9>            style "Heading N" (outline level N)
//     <n>, <n2>..<n9>       numbered list paragraph of level 1..9 (numbers "1.", "1.1." ... counted through the list)
//     <center> <right> <justify>   alignment
//   inline marks: <b>..</b> <i>..</i> <u>..</u> <font NAME>..</font> <color BBGGRR>..</color> (hex),
//     <fn>text</fn> footnote, <en>text</en> endnote (main text only; reference mark char 2 here, the note its own story),
//     <field CODE>result</field> a field (chars 19 CODE 20 result 21), <pb> hard page break (char 12), << a literal '<'.
// No layout engine: pages break only at hard page breaks, a line is a paragraph; no tables. Field results are the
// file's (Update keeps them); UndoClear/Repaginate have nothing to do; Undo reverts ConvertNumbersToText.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Word
{
    public partial class Document
    {
        internal Story Main;
        internal readonly List<Tuple<int, Story>> FootnoteStories = new List<Tuple<int, Story>>();
        internal readonly List<Tuple<int, Story>> EndnoteStories = new List<Tuple<int, Story>>();
        internal Story Header, Footer;
        internal readonly SortedDictionary<string, Bookmark> Marks = new SortedDictionary<string, Bookmark>(StringComparer.OrdinalIgnoreCase);
        internal readonly Stack<Action> Undos = new Stack<Action>();

        public Application Application { get; private set; }
        public Window ActiveWindow { get; private set; }
        public bool Saved { get; set; } = true;
        public Styles Styles { get; } = new Styles();
        public Range Content { get { return Main.All; } }
        public Bookmarks Bookmarks { get { return new Bookmarks(this); } }
        public Footnotes Footnotes { get { return new Footnotes(FootnoteStories.Select(n => new Footnote(new Range(Main, n.Item1, n.Item1 + 1), n.Item2.All))); } }
        public Endnotes Endnotes { get { return new Endnotes(EndnoteStories.Select(n => new Endnote(new Range(Main, n.Item1, n.Item1 + 1), n.Item2.All))); } }

        private void Load(Application app, string[] lines)
        {
            Application = app;
            ActiveWindow = new Window(this);
            Main = new Story(this);
            foreach (var line in lines)
            {
                var m = Regex.Match(line, @"^(?:<(header|footer|h\d|n\d?|center|right|justify)>)*");
                var para = new ParaFmt();
                Story story = Main;
                foreach (Capture c in m.Groups[1].Captures)
                {
                    string t = c.Value;
                    if (t == "header") story = Header = Header ?? new Story(this);
                    else if (t == "footer") story = Footer = Footer ?? new Story(this);
                    else if (t[0] == 'h') para.Style = "Heading " + t[1];
                    else if (t[0] == 'n') para.ListLevel = t.Length > 1 ? t[1] - '0' : 1;
                    else para.Alignment = t == "center" ? WdParagraphAlignment.wdAlignParagraphCenter
                        : t == "right" ? WdParagraphAlignment.wdAlignParagraphRight : WdParagraphAlignment.wdAlignParagraphJustify;
                }
                story.Append(line.Substring(m.Length), para);
            }
        }

        public Range Range(ref object Start, ref object End)
        {
            return new Range(Main, Convert.ToInt32(Start), Convert.ToInt32(End));
        }

        public void Repaginate() { }
        public void UndoClear() { Undos.Clear(); }

        public bool Undo(ref object Times)
        {
            int n = Times == null || Times is System.Reflection.Missing ? 1 : Convert.ToInt32(Times);
            for (; n > 0 && Undos.Count > 0; n--) Undos.Pop()();
            return n == 0;
        }

        /// <summary>Pages end at hard page breaks (char 12) of the main text.</summary>
        internal int PageStart(int page)
        {
            int p = 0;
            for (int n = 1; n < page && p < Main.Chars.Length; p++) if (Main.Chars[p] == '\f') n++;
            return p;
        }

        internal object Information(Story s, int pos, WdInformation what)
        {
            if (what == WdInformation.wdNumberOfPagesInDocument) return Main.Chars.ToString().Count(c => c == '\f') + 1;
            if (what != WdInformation.wdHorizontalPositionRelativeToPage) throw new NotSupportedException("Information " + what);
            var para = s.Paras[s.ParaIndex(pos)];
            return PageSetup.Margin + para.LeftIndent + para.FirstLineIndent; // one line per paragraph
        }

        internal Range GoTo(object what, object which, object count)
        {
            int p;
            if ((WdGoToItem)what == WdGoToItem.wdGoToPage && (WdGoToDirection)which == WdGoToDirection.wdGoToAbsolute)
                p = PageStart(Convert.ToInt32(count));
            else if ((WdGoToItem)what == WdGoToItem.wdGoToLine && (WdGoToDirection)which == WdGoToDirection.wdGoToLast)
                p = Main.ParaStart(Main.Paras.Count - 1);
            else throw new NotSupportedException("GoTo " + what + " " + which);
            return new Range(Main, p, p);
        }
    }
}
