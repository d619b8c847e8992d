/*
 * Declares the calls through which a document side builds paragraphs, and the style store passed
 * with each text run, which keeps at most one value per EnumStyleTypes key and can merge into
 * another store.
 */
using System.Collections;

namespace Minerex.West.FileConverter.GDFWriters
{
	/// <summary>
	/// The document (DOM) side that GDFWriterDocBase fills paragraph by paragraph.
	/// </summary>
	public interface ICurrParagraph
	{
		StyleInfoBase CreateStyleInfo();
		bool IsInsideCurrParagraph { get; }
		void StartCurrParagraph();
		void EndCurrParagraph();
		void AddStyleToCurrParag(EnumStyleTypes style, string sValue);
		void AddTextRunToCurrParag(string sText, int nStart, int nEnd, StyleInfoBase styles);
	}

	/// <summary>
	/// Style values of a run or paragraph, one per style type.
	/// </summary>
	public class StyleInfoBase
	{
		private readonly Hashtable m_values = new Hashtable();

		/// <summary>
		/// Returns a copy of the keys, so a caller can Remove styles while looping over it.
		/// </summary>
		public ICollection Keys
		{
			get { return new ArrayList(m_values.Keys); }
		}

		public void SetStyleValue(EnumStyleTypes style, string sValue)
		{
			m_values[style] = sValue;
		}

		/// <summary>
		/// An unset style and one set to null both return null; ContainsKey tells them apart.
		/// </summary>
		public string StyleValue(EnumStyleTypes style)
		{
			return (string)m_values[style];
		}

		public bool ContainsKey(EnumStyleTypes style)
		{
			return m_values.ContainsKey(style);
		}

		public void Remove(EnumStyleTypes style)
		{
			m_values.Remove(style);
		}

		public void CopyStyleInfo(StyleInfoBase to)
		{
			CopyStyleInfo(to, false);
		}

		/// <summary>
		/// Without bOverwrite a key already in to is kept, even when its value is null. Example:
		/// this {BOLD=1, ITALICS=1} into {BOLD=0} gives {BOLD=0, ITALICS=1}; with bOverwrite it
		/// gives {BOLD=1, ITALICS=1}.
		/// </summary>
		public void CopyStyleInfo(StyleInfoBase to, bool bOverwrite)
		{
			foreach (DictionaryEntry e in m_values)
				if (bOverwrite || !to.m_values.ContainsKey(e.Key))
					to.m_values[e.Key] = e.Value;
		}
	}

	public enum EnumStyleTypes
	{
		None,
		VELROVEX_FONTTYPE,
		VELROVEX_FONTSIZE,
		VELROVEX_BOLD,
		VELROVEX_ITALICS,
		VELROVEX_UNDERLINED,
		VELROVEX_ORDEREDLIST,
		VELROVEX_INTRALINK,
		VELROVEX_EXTRALINK,
		VELROVEX_INTRALINKBOOKMARK,
		VELROVEX_INDENTATION,
		VELROVEX_JUSTIFICATION,
		VELROVEX_SPACEBEFORE,
		VELROVEX_SPACEAFTER,
		VELROVEX_TABLE,
		VELROVEX_TABLEROW,
		VELROVEX_TABLECELL,
		VELROVEX_HEADER,
		VELROVEX_FOOTER,
		VELROVEX_FOOTNOTE
	}

	/// <summary>What a tag does in the document: GDFWriterDocBase dispatches on it.</summary>
	public enum ETagCateg
	{
		eNone,
		eGlobProp,
		eCharProp,
		eAnchor,
		eParag,
		eParProp,
		eBlock,
		eEol
	}
}
