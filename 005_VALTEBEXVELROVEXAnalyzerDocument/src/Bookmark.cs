/*
 * Holds one bookmark as a plain data record: its location, its paragraph and character offsets, an
 * RGB colour, state flags, and links to its paired bookmark. Whether it is the opening or closing
 * half follows from which link is empty, so a pair is formed by pointing each half at the other.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public class Bookmark
	{
		private Location		m_loc;
		private Bookmark		m_opener;
		private Bookmark		m_closer;
		private int				m_para;
		private int				m_char;
		private int				m_red;
		private int				m_green;
		private int				m_blue;
		private bool			m_isFlagged;
		private bool			m_isFilteredOut;
		private bool			m_doNotBookmark;
		private bool			m_definitelyComesAfterOpener;
		private bool			m_bInner;

		public Location BookmarkLocation
		{
			get
			{
				return m_loc;
			}

			set
			{
				m_loc = value;
			}
		}

		public Bookmark Opener
		{
			get
			{
				return m_opener;
			}

			set
			{
				m_opener = value;
			}
		}

		/// <summary>
		/// True when no Opener is linked, so any bookmark whose Opener is set is treated as a
		/// closing half.
		/// </summary>
		public bool IsOpener
		{
			get
			{
				return (m_opener == null);
			}
		}

		public Bookmark Closer
		{
			get
			{
				return m_closer;
			}

			set
			{
				m_closer = value;
			}
		}

		/// <summary>
		/// True when no Closer is linked, so any bookmark whose Closer is set is treated as an
		/// opening half.
		/// </summary>
		public bool IsCloser
		{
			get
			{
				return (m_closer == null);
			}
		}

		public int OffsetParagraph
		{
			get
			{
				return m_para;
			}

			set
			{
				m_para = value;
			}
		}

		public int OffsetCharacter
		{
			get
			{
				return m_char;
			}

			set
			{
				m_char = value;
			}
		}

		public int Red
		{
			get
			{
				return m_red;
			}

			set
			{
				m_red = value;
			}
		}

		public int Green
		{
			get
			{
				return m_green;
			}

			set
			{
				m_green = value;
			}
		}

		public int Blue
		{
			get
			{
				return m_blue;
			}

			set
			{
				m_blue = value;
			}
		}

		public bool IsFlagged
		{
			get
			{
				return m_isFlagged;
			}

			set
			{
				m_isFlagged = value;
			}
		}

		public bool IsFilteredOut
		{
			get
			{
				return m_isFilteredOut;
			}

			set
			{
				m_isFilteredOut = value;
			}
		}

		public bool DoNotBookmark
		{
			get
			{
				return m_doNotBookmark;
			}

			set
			{
				m_doNotBookmark = value;
			}
		}

		public bool DefinitelyComesAfterOpener
		{
			get
			{
				return m_definitelyComesAfterOpener;
			}
			set
			{
				m_definitelyComesAfterOpener = value;
			}
		}

		public bool Inner
		{
			get
			{
				return m_bInner;
			}

			set
			{
				m_bInner = value;
			}
		}

		/// <summary>
		/// Both links start null, so a new bookmark reports true for both IsOpener and IsCloser
		/// until one link is set. Inner starts true, and every other flag starts false.
		/// </summary>
		public Bookmark()
		{
			m_loc = null;
			m_opener = null;
			m_closer = null;
			m_para = 0;
			m_char = 0;
			m_red = 0;
			m_green = 0;
			m_blue = 0;
			m_isFlagged = false;
			m_isFilteredOut = false;
			m_doNotBookmark = false;
			m_definitelyComesAfterOpener = false;
			m_bInner = true;
		}
	}
}
