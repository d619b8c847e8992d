/*
 * Records the blanks and tabs at the start of the current line, merging consecutive equal entries
 * into one Chr with a count. DlmValue turns them into a position in the same units as the owning
 * PAP's margins and tab stops. It starts from the left margin, adds the first-line indent unless
 * LineBreak has run since the last Clear, then adds the width of each blank run and jumps to tab
 * stops for each tab run. Clear starts a paragraph and LineBreak starts a continuation line.
 */
using System;
using System.Collections;

namespace Minerex.West.FileConverter.DpChar
{
	internal class Space
	{
		private	PAP						m_pap;
		private bool					m_bIgnoreIndent;
		private ArrayList				m_charAr;

		internal Space (PAP pap)
		{
			m_pap				= pap;
			m_bIgnoreIndent		= false;
			m_charAr			= new ArrayList ();
		}

		internal int DlmValue
		{
			get
			{
				int		dlm	= m_pap.Left;
				int		dlmTab;

				Minerex.West.Ffc.FfcUtilities.Logger.Write (Minerex.West.Ffc.FfcUtilities.LogLevel.VERBOSE, "Get DLM for: {0}", this);
				if (!m_bIgnoreIndent)
					dlm	+= m_pap.Indent;
				if (m_charAr.Count > 0)
				{
					this.EstimateWidth ();
					// Entries are walked in order because each tab's target depends on the
					// position reached so far.
					foreach (Chr c in m_charAr)
						if (c.bBlank)
						{
							dlm	+= (c.nWidth*c.nMultiplier);
							Minerex.West.Ffc.FfcUtilities.Logger.Write (Minerex.West.Ffc.FfcUtilities.LogLevel.VERBOSE, "Count blanks {0}. DLM: {1}", c, dlm);
						}
						else
						{
							// E.g. dlm 600, tabs [500, 1300], width 720, a run of 2 tabs:
							// GetNoTabStops(600)=1 and GetTabPos(3)=1440; Math.Max keeps dlm from
							// moving backward.
							dlmTab	= m_pap.GetTabPos (m_pap.GetNoTabStops(dlm) + c.nMultiplier);
							dlm		= Math.Max (dlmTab, dlm);
							Minerex.West.Ffc.FfcUtilities.Logger.Write (Minerex.West.Ffc.FfcUtilities.LogLevel.VERBOSE, "Count tabs {0}. DLM: {1}", c, dlm);
						}
				}

				Minerex.West.Ffc.FfcUtilities.Logger.Write (Minerex.West.Ffc.FfcUtilities.LogLevel.VERBOSE, "Final dlm: {0}", dlm);

				return (dlm);
			}
		}

		internal void LineBreak ()
		{
			m_charAr.Clear ();
			// Continuation lines do not get the first-line indent.
			m_bIgnoreIndent	= true;
		}

		internal void Clear ()
		{
			m_charAr.Clear ();
			m_bIgnoreIndent	= false;
		}

		internal void AddTab ()
		{
			this.AddChar (false, CHP.Default);
		}

		internal void AddSpace (CHP chp)
		{
			this.AddChar (true, chp);
		}

		private void AddChar (bool bBlank, CHP chp)
		{
			bool	bNew		= true;
			Chr		c			= null;

			Minerex.West.Ffc.FfcUtilities.Logger.Write (Minerex.West.Ffc.FfcUtilities.LogLevel.VERBOSE, "Add space: {0}, {1}", bBlank ? "blank" : "tab", chp);
			if (m_charAr.Count > 0)
			{
				c				= m_charAr [m_charAr.Count-1] as Chr;
				// Only the last entry is compared, so blank, tab, blank stays three separate
				// entries.
				if (c.Equals (bBlank, chp))
				{
					c.Inc ();
					bNew		= false;
				}
			}

			if (bNew)
				m_charAr.Add (new Chr (bBlank, chp));
		}

		/// <summary>
		/// Computes each distinct CHP's space width only once: the first unestimated entry computes
		/// it and later equal entries copy it, repeating until one pass finds nothing left.
		/// </summary>
		private void EstimateWidth ()
		{
			Chr		cases;
			int		nWidthReal		= 0;

			do
			{
				cases				= null;
				foreach (Chr c in m_charAr)
				{
					if (!c.bEstimated)
					{
						if (cases == null)
						{
							nWidthReal	= c.Estimate ();
							cases		= c;
						}
						else if (c.Equals (cases))
						{
							c.nWidth	= nWidthReal;
							c.bEstimated= true;
							Minerex.West.Ffc.FfcUtilities.Logger.Write (Minerex.West.Ffc.FfcUtilities.LogLevel.VERBOSE, "Estimation propagated: {0}", c);
						}
					}
				}
			} while (cases != null);
		}

		public override string ToString ()
		{
			return (String.Format ("pap: {0}{1}, sequence:\r\n{2}", m_pap, m_bIgnoreIndent ? ",\r\nignore indent" : "", Minerex.West.Ffc.FfcUtilities.Formats.ToString ((object)m_charAr)));
		}

		private class Chr
		{
			internal bool	bBlank		= true;
			internal CHP	chp			= CHP.Default;
			internal int	nMultiplier	= 1;
			internal bool	bEstimated;
			internal int	nWidth;

			internal Chr (bool bBlank, CHP chp)
			{
				this.bBlank		= bBlank;
				this.chp		= chp;
				// Tabs need no width, since their position comes from the tab stops.
				if (!bBlank)
					bEstimated	= true;

				Minerex.West.Ffc.FfcUtilities.Logger.Write (Minerex.West.Ffc.FfcUtilities.LogLevel.VERBOSE, "new Space Chr: {0}", this);
			}

			internal void Inc ()
			{
				nMultiplier++;
				Minerex.West.Ffc.FfcUtilities.Logger.Write (Minerex.West.Ffc.FfcUtilities.LogLevel.VERBOSE, "Add to seq. Now: {0}", this);
			}

			public override int GetHashCode ()
			{
				// Every instance hashes alike, so hashed lookups rely entirely on Equals.
				return (0);
			}

			public override bool Equals (object o)
			{
				Chr		c	= (Chr)o;
				return (this.Equals (c.bBlank, c.chp));
			}

			internal bool Equals (bool bBlank, CHP chp)
			{
				bool	b	= (bBlank == this.bBlank);

				// Tabs match any other tab; blanks match only when their CHPs are equal.
				if (b && bBlank)
					b		= chp.Equals (this.chp);

				return (b);
			}

			internal int Estimate ()
			{
				if (!bEstimated)
				{
					nWidth		= chp.SpaceWidth;
					bEstimated	= true;
					Minerex.West.Ffc.FfcUtilities.Logger.Write (Minerex.West.Ffc.FfcUtilities.LogLevel.VERBOSE, "Estimated: {0}", this);
				}

				return (nWidth);
			}

			public override string ToString ()
			{
				return (String.Format ("{0} x {1}, {2}estimated{3}; {4}", bBlank ? "blank" : "tab", nMultiplier,
					bEstimated ? "" : "not ", bEstimated ? ", width " + nWidth : "",
					chp));
			}
		}
	}
}
