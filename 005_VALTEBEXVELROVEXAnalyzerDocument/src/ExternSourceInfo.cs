using System;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <summary>
	/// External Source Info - contains information about a portion of text within
	/// an external source (another instrument/spec)
	/// </summary>
	public class ExternSourceInfo
	{
		/// <summary>
		/// Plain holder with no validation. Any field may be null or empty as the caller sets it.
		/// </summary>
		private string m_text;
		private string m_instrumentTitle;
		private string m_sectionTitle;
		private int m_page;

		/// <summary>
		/// extern text
		/// </summary>
		public string Text
		{
			get
			{
				return m_text;
			}

			set
			{
				m_text = value;
			}
		}

		/// <summary>
		/// title of extern instrument
		/// </summary>
		public string InstrumentTitle
		{
			get
			{
				return m_instrumentTitle;
			}

			set
			{
				m_instrumentTitle = value;
			}
		}

		/// <summary>
		/// extern section title
		/// </summary>
		public string SectionTitle
		{
			get
			{
				return m_sectionTitle;
			}

			set
			{
				m_sectionTitle = value;
			}
		}

		/// <summary>
		/// extern publication page
		/// </summary>
		public int Page
		{
			get
			{
				return m_page;
			}

			set
			{
				m_page = value;
			}
		}

		/// <summary>
		/// base constructor, instantiates empty external source info
		/// </summary>
		public ExternSourceInfo() : this(String.Empty, String.Empty, String.Empty, -1)
		{
		}

		/// <summary>
		/// constructor, instatiates a new source info
		/// with above assignments
		/// </summary>
		public ExternSourceInfo(string text, string instrumentTitle,
			string sectionTitle, int page)
		{
			m_text = text;
			m_instrumentTitle = instrumentTitle;
			m_sectionTitle = sectionTitle;
			m_page = page;
		}
		/// <summary>
		/// Copy constructor
		/// </summary>
		public ExternSourceInfo (ExternSourceInfo aSrc )
		{
			// Delegates to CopyFrom. A null source throws on its first property read, and the new
			// object is then never returned.
			CopyFrom (aSrc);
		}

		/// <summary>
		/// Method CopyFrom
		/// </summary>
		public void CopyFrom (ExternSourceInfo aSrc )
		{
			// not virtual, no need to call base class
			m_text = aSrc.Text;
			m_instrumentTitle = aSrc.InstrumentTitle;
			m_sectionTitle = aSrc.SectionTitle;
			m_page   = aSrc.Page;
		}
	}
}
