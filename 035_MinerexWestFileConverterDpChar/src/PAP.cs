/*
 * Holds a paragraph's layout state: left margin, first-line indent, explicit tab stops and default
 * tab width, with the current CHP and a DpChSetSupport. It owns a Space that records blanks and
 * tabs and calls back into GetTabPos, GetNoTabStops, Left and Indent to compute a delimiter
 * position. NoExplicitTabStops must be set before SetTab, because SetTab ignores stops outside the
 * allocated array. TabWidthDflt must be nonzero before default stops are computed, since Div
 * divides by it.
 */
namespace Minerex.West.FileConverter.DpChar
{
	internal class PAP
	{
		private const string	FONT_NAME_DFLT		= "Times New Roman";

		private	int[]								m_nTabs;
		private	int									m_nLeft;
		private	int									m_nIndent;
		private	DpChSetSupport						m_ChSetSprt;
		private	CHP									m_Chp;
		private	uint								m_TabWidthDflt;
		private Space								m_space;
		
		internal PAP ()
		{
			m_nTabs				= null;
			m_nLeft				=
			m_nIndent			= 0;
			m_Chp				= CHP.Default;
			m_ChSetSprt			= new DpChSetSupport ();
			// The Space keeps this PAP so it can read margins and tab stops back when DlmValue is
			// asked for.
			m_space				= new Space (this);
		}

		internal void SetIndent (int nLeft, int nIndent)
		{
			m_nLeft		= nLeft;
			m_nIndent	= nIndent;
		}

		internal int GetTabPos (int nTabStops)
		{
			int		nExplicit	= this.NoExplicitTabStops;
			int		nMult		= 0;
			int		nPos;

			// Tab stop numbers here are 1-based, so nTabStops must be at least 1.
			if (nTabStops <= nExplicit)
				// explicit tab stop
				nPos			= m_nTabs [nTabStops-1];
			else
			{
				// default tab stop (=multiple of default tab width)
				if (nExplicit > 0)
					nMult		= this.Div (m_nTabs [nExplicit-1], m_TabWidthDflt);

				// Default stops continue from the last default multiple at or below the last
				// explicit stop, e.g. tabs [500, 1300], width 720, stop 3: Div(1300,720)=1,
				// (1+3-2)*720 = 1440.
				nPos			= ((nMult + nTabStops - nExplicit) * (int)m_TabWidthDflt);
			}

			return (nPos);
		}

		internal int NoExplicitTabStops
		{
			get
			{
				int		n		= 0;

				if (m_nTabs != null)
					n			= m_nTabs.Length;

				return (n);
			}
			set
			{
				// Setting the count reallocates the array, discarding earlier positions; zero or
				// less means no explicit stops.
				if (value > 0)
					m_nTabs	= new int [value];
				else
					m_nTabs	= null;
			}
		}

		/// <summary>
		/// Counts tab stops at or before nPos, e.g. tabs [500, 1300], width 720, nPos 2000: both
		/// explicit stops count, then 1440 adds one default stop, giving 3.
		/// </summary>
		internal int GetNoTabStops (int nPos)
		{
			int		n			= 0;
			int		nCntTabs	= this.NoExplicitTabStops;
			int		nMult		= 0;
			int		nTab		= 0;
			bool	bFinish		= false;
			int		i;

			for (i = 0; !bFinish && i < nCntTabs; i++)
			{
				// The early stop relies on the explicit stops being in ascending order.
				if (m_nTabs [i] <= nPos)
					n			= i+1;
				else
					bFinish		= true;
			}

			if (!bFinish)
			{
				// dlm is within default tab stops region, count
				if (nCntTabs > 0)
				{
					nMult		= Div (m_nTabs [nCntTabs-1], this.m_TabWidthDflt);
					nTab		= (nMult*(int)m_TabWidthDflt);
				}

				nTab			+= (int)this.m_TabWidthDflt;
				while (nTab <= nPos)
				{
					n++;
					nTab		+= (int)this.m_TabWidthDflt;
				}
			}

			return (n);
		}

		internal uint TabWidthDflt
		{
			set
			{
				m_TabWidthDflt	= value;
			}
		}

		internal void SetTab (int nTabStopNo, int nPos)
		{
			// The index here is 0-based, unlike GetTabPos; numbers beyond the array are silently
			// dropped.
			if (m_nTabs != null &&
				m_nTabs.Length > nTabStopNo)
				m_nTabs [nTabStopNo]	= nPos;
		}

		internal void SetFontName (int nCodePage, string sFontName)
		{
			m_Chp.sFontName			= sFontName;
			m_Chp.CodePage			= nCodePage;
			Minerex.West.Ffc.FfcUtilities.Logger.Write (Minerex.West.Ffc.FfcUtilities.LogLevel.VERBOSE, "setting chp={0}", m_Chp);
			m_ChSetSprt.Chp			= m_Chp;
			m_ChSetSprt.ChSet		= m_Chp.DpChSet;
		}

		internal void SetAsciiFont (int nCodePage)
		{
			m_Chp.sFontName			= FONT_NAME_DFLT;
			m_Chp.CodePage			= nCodePage;
			m_ChSetSprt.Chp			= m_Chp;
			// The ASCII font uses character set 0 instead of the one the CHP derives.
			m_ChSetSprt.ChSet		= 0;
		}

		internal DpChSetSupport ChSet
		{
			get
			{
				return (m_ChSetSprt);
			}
		}

		internal int FontSizeTw
		{
			set
			{
				m_Chp.nSize			= value;
			}
		}

		internal void AddSpace (bool bBold, bool bItalic)
		{
			m_Chp.bBold				= bBold;
			m_Chp.bItalic			= bItalic;

			m_space.AddSpace (m_Chp);
		}

		internal void AddTab ()
		{
			m_space.AddTab ();
		}

		internal int DlmValue
		{
			get
			{
				return (m_space.DlmValue);
			}
		}

		internal void LineBreak ()
		{
			m_space.LineBreak ();
		}

		internal void NewPar ()
		{
			// A new paragraph starts with no explicit tab stops and an empty space run.
			this.NoExplicitTabStops		= 0;
			m_space.Clear ();
		}

		internal int Left
		{
			get
			{
				return (m_nLeft);
			}
		}

		internal int CodePage
		{
			get
			{
				return (m_Chp.CodePage);
			}
		}

		internal int Indent
		{
			get
			{
				return (m_nIndent);
			}
		}

		/// <summary>
		/// Rounds toward negative infinity, e.g. Div(-1, 720) = -1 and Div(1440, 720) = 2, so
		/// negative positions still map to the stop below.
		/// </summary>
		private int Div (int x, uint y)
		{
			int		z		= (int)(x/y);

			if (z <= 0 && x < 0 && (x % y) != 0)
				z--;

			return (z);
		}

		public override string ToString ()
		{
			return (string.Format ("left: {0}, indent: {1}, tabs: {2}, chp: {3}",
				this.Left, this.Indent, Minerex.West.Ffc.FfcUtilities.Formats.ToString ((object)m_nTabs), m_Chp));
		}
	}
}
