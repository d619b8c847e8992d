// Stand-in for Word's stories (main text, each footnote/endnote, header, footer): characters with their
// formatting, paragraph properties and fields, read from the stand-in's document file (format: see Document.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Word
{
    internal class CharFmt
    {
        internal const string DefaultFont = "Times New Roman";
        internal const int Undefined = 9999999; // Word's wdUndefined
        internal int Bold, Italic;
        internal WdUnderline Underline;
        internal string Name = DefaultFont;
        internal WdColor Color = WdColor.wdColorAutomatic;

        internal CharFmt Clone() { return (CharFmt)MemberwiseClone(); }

        internal static CharFmt Criteria()
        {
            return new CharFmt { Bold = Undefined, Italic = Undefined, Underline = (WdUnderline)Undefined, Name = null, Color = (WdColor)Undefined };
        }

        internal bool Matches(CharFmt c)
        {
            return (Bold == Undefined || Bold == c.Bold) && (Italic == Undefined || Italic == c.Italic)
                && ((int)Underline == Undefined || Underline == c.Underline) && (Name == null || Name == c.Name)
                && ((int)Color == Undefined || Color == c.Color);
        }
    }

    internal class ParaFmt
    {
        internal string Style = "Normal";
        internal WdParagraphAlignment Alignment;
        internal float LeftIndent, FirstLineIndent, RightIndent;
        internal int ListLevel; // 0: not in the list

        internal int HeadingLevel { get { return Style.StartsWith("Heading ") ? Style[8] - '0' : 0; } }
    }

    /// <summary>A field: chars 19 (Begin), code, 20 (Sep), result, 21 (End).</summary>
    internal class FieldData
    {
        internal int Begin, Sep, End;
        internal string Code;
        internal bool AsText; // numbers converted to text (ListFormat.ConvertNumbersToText) until Undo

        private static readonly Dictionary<string, WdFieldType> Types = new Dictionary<string, WdFieldType>
        {
            { "REF", WdFieldType.wdFieldRef }, { "XE", WdFieldType.wdFieldIndexEntry }, { "SEQ", WdFieldType.wdFieldSequence },
            { "PAGE", WdFieldType.wdFieldPage }, { "QUOTE", WdFieldType.wdFieldQuote }, { "AUTONUMOUT", WdFieldType.wdFieldAutoNumOutline },
            { "AUTONUMLGL", WdFieldType.wdFieldAutoNumLegal }, { "AUTONUM", WdFieldType.wdFieldAutoNum }, { "LINK", WdFieldType.wdFieldLink },
            { "SYMBOL", WdFieldType.wdFieldSymbol }, { "HYPERLINK", WdFieldType.wdFieldHyperlink }, { "LISTNUM", WdFieldType.wdFieldListNum }
        };

        internal WdFieldType Type
        {
            get
            {
                WdFieldType t;
                // Only the twelve codes in this table are recognised: any other first word, such
                // as DATE or TOC, gives wdFieldEmpty here, whereas Word reports the real type of
                // those fields. The first word of the trimmed code is upper-cased before lookup,
                // so a code of " ref Bm1 " gives wdFieldRef.
                return Types.TryGetValue(Code.Trim().Split(' ')[0].ToUpperInvariant(), out t) ? t : WdFieldType.wdFieldEmpty;
            }
        }

        internal WdFieldKind Kind { get { return Type == WdFieldType.wdFieldIndexEntry ? WdFieldKind.wdFieldKindCold : WdFieldKind.wdFieldKindWarm; } }
    }

    internal class Story
    {
        internal readonly Document Doc;
        internal readonly StringBuilder Chars = new StringBuilder();
        internal readonly List<CharFmt> Fmt = new List<CharFmt>();
        internal readonly List<ParaFmt> Paras = new List<ParaFmt>(); // one per paragraph mark '\r'
        internal readonly List<FieldData> Fields = new List<FieldData>();

        internal Story(Document doc) { Doc = doc; }

        internal Range All { get { return new Range(this, 0, Chars.Length); } }

        internal int ParaIndex(int pos)
        {
            int n = 0;
            for (int p = 0; p < pos && p < Chars.Length; p++) if (Chars[p] == '\r') n++;
            return Math.Min(n, Paras.Count - 1);
        }

        internal int ParaStart(int index)
        {
            int p = 0;
            for (int n = 0; n < index; p++) if (Chars[p] == '\r') n++;
            return p;
        }

        /// <summary>Text as retrieved in the active window's view: with field codes shown, a field reads with all its
        /// characters (19 code 20 result 21); otherwise only its result shows. Empty text is null, as from Word.</summary>
        internal string TextOf(int start, int end)
        {
            bool codes = Doc.ActiveWindow.View.ShowFieldCodes;
            var sb = new StringBuilder();
            for (int p = Math.Max(start, 0); p < end && p < Chars.Length; p++)
                if (!Fields.Any(f => (!codes || f.AsText) && (p >= f.Begin && p <= f.Sep || p == f.End)))
                    sb.Append(Chars[p]);
            return sb.Length == 0 ? null : sb.ToString();
        }

        private void Add(char c, CharFmt f) { Chars.Append(c); Fmt.Add(f); }

        /// <summary>Appends one line of the document file as a paragraph, reading its inline marks.</summary>
        internal void Append(string s, ParaFmt para)
        {
            var fmts = new Stack<CharFmt>();
            var fields = new Stack<FieldData>();
            fmts.Push(new CharFmt());
            for (int i = 0; i < s.Length;)
            {
                if (s[i] != '<' || s.Length > i + 1 && s[i + 1] == '<')
                {
                    Add(s[i], fmts.Peek());
                    i += s[i] == '<' ? 2 : 1;
                    continue;
                }
                int close = s.IndexOf('>', i);
                string tag = s.Substring(i + 1, close - i - 1);
                i = close + 1;
                CharFmt f = fmts.Peek().Clone();
                if (tag == "fn" || tag == "en")
                {
                    int stop = s.IndexOf("</" + tag + ">", i);
                    var note = new Story(Doc);
                    note.Append(s.Substring(i, stop - i), new ParaFmt());
                    (tag == "fn" ? Doc.FootnoteStories : Doc.EndnoteStories).Add(Tuple.Create(Chars.Length, note));
                    Add('\u0002', fmts.Peek());
                    i = stop + tag.Length + 3;
                }
                else if (tag == "pb") Add('\f', fmts.Peek());
                else if (tag.StartsWith("field "))
                {
                    var fd = new FieldData { Begin = Chars.Length, Code = tag.Substring(6) };
                    Add('\u0013', f);
                    foreach (char c in fd.Code) Add(c, f);
                    fd.Sep = Chars.Length;
                    Add('\u0014', f);
                    fields.Push(fd);
                }
                else if (tag == "/field")
                {
                    var fd = fields.Pop();
                    fd.End = Chars.Length;
                    Add('\u0015', fmts.Peek());
                    Fields.Add(fd);
                }
                else if (tag[0] == '/') fmts.Pop();
                else
                {
                    if (tag == "b") f.Bold = -1;
                    else if (tag == "i") f.Italic = -1;
                    else if (tag == "u") f.Underline = WdUnderline.wdUnderlineSingle;
                    else if (tag.StartsWith("font ")) f.Name = tag.Substring(5);
                    else if (tag.StartsWith("color ")) f.Color = (WdColor)Convert.ToInt32(tag.Substring(6), 16);
                    else throw new FormatException("Unknown mark <" + tag + "> in " + Doc.FullName);
                    fmts.Push(f);
                }
            }
            Add('\r', new CharFmt());
            Paras.Add(para);
        }
    }
}
