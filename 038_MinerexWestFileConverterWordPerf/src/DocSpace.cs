/*
 * Collects the spaces and tabs that lead a paragraph line and turns them into a horizontal
 * position, starting from the paragraph's left indents held in the PAP. AddSpace and AddTab append
 * entries to a list, and an entry equal to the list's tail is merged into it as one run with a
 * count. GetDlmValue first measures each unmeasured space run with GDI, letting equal runs share
 * one measured width. It then walks the runs in order, adding space widths and jumping to tab
 * stops. LineBreak empties the list and drops the first-line indent for later lines; Clear only
 * empties the list.
 */
using System;
using System.Text;
using System.Drawing;
using Gdi32;
using Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.WordPerfectConverter 
{
	/// <summary>
	/// Class DocSpace abstracts logical dublicated storage of real spaces, 
	/// logical dublicated spaces, logical dublicated tabs. 
	/// Constructor defines tabulation properties which are taken into account when
	/// for getting sum widht of the chars.
	/// </summary>

	public class DocSpace 
	{
		private readonly PAP m_pap; //has to be a reference type for the call to PAP.GetTabPos() to work correctly
		private ushort m_TabWidthDflt;	//for additional tabulated positions; incm

		/// <summary>
		/// Only LineBreak sets this, and nothing in this class sets it back, so GetDlmValue leaves
		/// out dxaLeft1 for the rest of this object's life.
		/// </summary>
		private bool m_bIgnoreIndent = false;
		private DocList m_CharL = new DocList(); //list of spaces


		public DocSpace() {}

		public DocSpace (PAP pap, ushort TabWidthDflt)
		{
			m_pap = pap;
			m_TabWidthDflt = TabWidthDflt;
			m_bIgnoreIndent = false;
		}
		/// <summary>
		/// Records one space with the bold and italic flags, font and hps of its character run;
		/// font and hps decide whether it merges with the previous space and how wide it is
		/// measured.
		/// </summary>
		public void AddSpace (CHP Chp, DocFont font) 
		{
			ATTR Attr = new ATTR();
			Attr.m_fBold = Chp.fBold;
			Attr.m_fItalic = Chp.fItalic;
			AddChar (true, Attr, font, Chp.hps); 
		}
		
		/// <summary>
		/// Tabs carry no font or size, so any two adjacent tabs merge into one run.
		/// </summary>
		public void AddTab () 
		{ 
			ATTR Attr = new ATTR();
			AddChar (false, Attr); 
		}

		/// <summary>
		/// Returns the position reached after the recorded spaces and tabs, in the units of
		/// dxaLeft. Example: dxaLeft 720, dxaLeft1 360 and one run of three spaces measured at 50
		/// each, with no tabs, gives 1080 + 150 = 1230.
		/// </summary>
		public int GetDlmValue ()
		{
			int dlm = m_pap.dxaLeft + (m_bIgnoreIndent ? 0 : m_pap.dxaLeft1);
			// Ignoring dlIndent separately from just dxaLeft + dxaLeft1, because we don't actually want to change
			// the values of dxaLeft and dxaLeft1
			string extraMsg = string.Empty;
			if(m_bIgnoreIndent)
				extraMsg = ", ignore indent";

			Logger.Write(LogLevel.Debug1, "dxa: {0}, dxa1: {1}{2}",(int)m_pap.dxaLeft, (int)m_pap.dxaLeft1, extraMsg);
			Logger.Write(LogLevel.Debug2, ", init dlm: {0}, {1} sequences.",dlm, this.m_CharL.Length);

			// With nothing recorded the result is just the indent, and no font is created or
			// measured.
			if (m_CharL.Length == 0)
			{
				Logger.Write(LogLevel.Debug1, "do not estiate");
				return dlm;
			}

			EstimateWidth();
			
			Logger.Write(LogLevel.Debug1, "widths: ");
			for (SpaceChar sc = (SpaceChar)m_CharL.Head; sc != null; sc = (SpaceChar)(sc.GetNext()))
			{
				SpaceChar sc1 = sc;
			 	if (sc1.IsSpace())
				{
					Logger.Write(LogLevel.Debug1, "{0} ({1} chars) ", 
									 sc1.GetWidth(), sc1.GetLength());
					dlm += sc1.GetWidth();
				}
				else
				{
					ushort defDxaTab = m_TabWidthDflt;  
					// For a run of n tabs, the stop number found at the current position plus n
					// picks the stop to land on; m_TabWidthDflt is passed along as the default
					// stop width.
					int dxaTabPos = m_pap.GetTabPos((byte)(m_pap.GetTabStopNo(dlm, defDxaTab) + sc1.GetLength()), defDxaTab);
					// A tab never moves the position left: if the chosen stop lies before dlm, dlm
					// is kept.
					dlm = (dlm > dxaTabPos) ? dlm : dxaTabPos; 
					Logger.Write(LogLevel.Debug1, "->({0}) {1} ",dxaTabPos, dlm);
				}
			}
			Logger.Write(LogLevel.Debug1, "|->{0}", dlm);
			return dlm;
		}
		
		public void LineBreak ()
		{
			this.m_CharL.Clear();
			m_bIgnoreIndent = true; //-----for text indentation stuff

			Logger.Write(LogLevel.Debug1, "forget about indent, tabs and spaces");
		}

		public void Clear()
		{
			m_CharL.Clear();
		}

		private void AddChar (bool bSpace, ATTR Attr, DocFont font)
		{ AddChar (bSpace, Attr, font, (ushort)0); }
		private void AddChar (bool bSpace, ATTR Attr)
		{ AddChar (bSpace, Attr, null, (ushort)0); }

		/// <summary>
		/// When the new entry equals the tail under SpaceChar ==, last++ raises the multiplier of
		/// the tail object held in the list, and the copy it returns goes only to the local. Three
		/// equal spaces thus end as one entry of length 3. New entries are stored as copies of
		/// scChar.
		/// </summary>
		private void AddChar (bool bSpace, ATTR Attr, DocFont font, ushort hps)
		{
			SpaceChar scChar = new SpaceChar (bSpace, Attr, font, hps);
			SpaceChar last = (SpaceChar)m_CharL.Tail;

			if (last != null && last == scChar) 
			{
				last++;
				return;
			}
			m_CharL.AddTail (scChar.MakeCopy());
		}
		/// <summary>
		/// Each pass measures the first unmeasured entry and gives its width to every later
		/// unmeasured entry equal to it. The loop ends after a pass that finds nothing unmeasured.
		/// Tabs start out measured, so only space runs are measured.
		/// </summary>
		private void EstimateWidth ()
		{
			SpaceChar repeating;

			do 
			{
				repeating = null;
				ushort width = 0;

				for (SpaceChar sc = (SpaceChar)m_CharL.Head;
					sc != null; sc = (SpaceChar)(sc.GetNext()))
				{

					SpaceChar scChar = sc;
					if (!scChar.IsEstimated()) 
					{
						if (repeating == null) 
						{
							width = scChar.EstimateWidthOneSpace();
							repeating = scChar;
						}
						else if (scChar == repeating)
							scChar.SetWidthOneSpace (width);
					}
				}
			} while (repeating != null);

		}
	
		/// <summary>
		/// Equality compares m_Attr only; the bold and italic flags are used when measuring but
		/// play no part in run merging.
		/// </summary>
		private class ATTR
		{
			public short m_Attr;
			public bool m_fBold;
			public bool m_fItalic;

			public static bool operator == (ATTR thisAttr, ATTR other)
			{ return thisAttr.m_Attr == other.m_Attr; }

			public static bool operator != (ATTR thisAttr, ATTR other)
			{ return thisAttr.m_Attr != other.m_Attr; }

			public ATTR() { m_Attr = 0; }
			public ATTR(ATTR other) { m_Attr = other.m_Attr; m_fBold = other.m_fBold; m_fItalic = other.m_fItalic; }
		}

		/// <summary>
		/// One run of equal spaces or of tabs, kept as a DocCell in the DocList; m_multiplier is
		/// the run length.
		/// </summary>
		private class SpaceChar : DocCell
		{
			private bool m_bSpace;
			private bool m_bEstimated;

			private DocFont m_font;
			private ushort m_hps;    

			private ATTR m_Attrib = new ATTR();
			private ushort m_multiplier;
			private ushort m_width;
			
			public SpaceChar (bool bSpace, ATTR Attr, DocFont font) : this (bSpace, Attr, font, (ushort)0)
			{}
			public SpaceChar (bool bSpace, ATTR Attr, DocFont font, ushort hps) 
			{
				m_bSpace = bSpace;
				m_Attrib = new ATTR(Attr);
				m_font = (font != null) ? new DocFont(font) : null;
                m_hps = hps;
				m_multiplier = 1;
				// Tabs have no width of their own, so they start as estimated and EstimateWidth
				// passes over them.
				m_bEstimated = !bSpace; 
				m_width = 0;
			}
			public SpaceChar (SpaceChar Other)
			{
				m_bSpace = Other.m_bSpace;
				m_Attrib = new ATTR(Other.m_Attrib);
				m_multiplier = Other.m_multiplier;
				m_bEstimated = Other.m_bEstimated;
				m_width = Other.m_width;
				m_font = (Other.m_font != null) ? new DocFont(Other.m_font) : null;
                m_hps = Other.m_hps;

			}
			public SpaceChar (bool bSpace, ATTR Attr) : this (bSpace, Attr, null, 0)
			{}

			public static SpaceChar operator ++ (SpaceChar a)
			{ 
				a.m_multiplier++;
				return new SpaceChar (a); 
			}

			/// <summary>
			/// Null equals only null, and a space never equals a tab. Two tabs are always equal.
			/// Two spaces are equal when both have no font, or when m_Attr, hps and font all match
			/// with both fonts present.
			/// </summary>
			public static bool operator == (SpaceChar thisObject, SpaceChar Other)
			{ 
				if ((object)thisObject == null)	
					return (object)Other == null;
				else if ((object)Other == null) 
					return (object)thisObject == null;
				else if (thisObject.m_bSpace == Other.m_bSpace) 
				{
					if (thisObject.m_bSpace && !(((thisObject.m_Attrib == Other.m_Attrib) && 
						  (thisObject.m_hps == Other.m_hps) && 
						  ((thisObject.m_font != null) && (Other.m_font != null))  &&
						  (thisObject.m_font == Other.m_font)) ||
						 ((null == thisObject.m_font) && (null == Other.m_font))))
                         return false;
					return true;
				}	
				else 
					return false; 
			}

			public static bool operator != (SpaceChar thisObject, SpaceChar other)
			{ 
				return (!(thisObject == other)); 
			}

			public SpaceChar MakeCopy()
			{
				SpaceChar newSpaceChar = new SpaceChar (this);
				return newSpaceChar;
			}

			public bool IsEstimated() { return m_bEstimated; }
			/// <summary>
			/// Width of the whole run: one-space width times run length, and 0 for tabs.
			/// </summary>
			public int GetWidth () { return (!m_bSpace) ? 0 : m_width * m_multiplier; }
			public ushort GetLength () { return m_multiplier; }
			public bool IsSpace() { return m_bSpace; }
			public void SetWidthOneSpace (ushort width) 
			{m_width = width; m_bEstimated = true;}

			/// <summary>
			/// Creates a GDI font from the run's attributes, selects it into a device context made
			/// from a 1x1 bitmap, and measures 50 spaces. The entry is marked estimated before any
			/// measuring, so when font creation fails it stays at width 0 and is not measured
			/// again.
			/// </summary>
			public ushort EstimateWidthOneSpace()
			{
				m_width = 0;
				m_bEstimated = true;

				LOGFONT lf = new LOGFONT();
				// A negative lfHeight asks GDI to match character height rather than cell height;
				// hps 24 gives -240.
				lf.lfHeight = -(m_hps * 10);
				lf.lfWidth = 0;
				lf.lfEscapement = 0;
				lf.lfOrientation = 0;
	
                lf.lfWeight = (m_Attrib.m_fBold) ? FontWeight.FW_BOLD : FontWeight.FW_NORMAL;

				lf.lfItalic = (byte)((m_Attrib.m_fItalic) ? 1 : 0);

				lf.lfUnderline = 0;
				lf.lfStrikeOut = 0;
				lf.lfCharSet = m_font.CharSet;
                lf.lfOutPrecision = FontPrecision.OUT_DEFAULT_PRECIS;
                lf.lfClipPrecision = FontClipPrecision.CLIP_DEFAULT_PRECIS;
                lf.lfQuality = FontQuality.DEFAULT_QUALITY;
                lf.lfPitchAndFamily = FontPitchAndFamily.DEFAULT_PITCH;
                
				lf.lfFaceName = m_font.FontName;

                IntPtr hNewFont = FontMethods.CreateFontIndirect(lf);
                
                if (hNewFont == IntPtr.Zero)  
                {
                    return m_width;
                }

				Graphics graph = Graphics.FromImage(new Bitmap(1,1));
				IntPtr hdc = graph.GetHdc();
				IntPtr hOldFont = FontMethods.SelectObject (hdc, hNewFont);

				SIZE ss;
				StringBuilder str = new StringBuilder();

				const int n = 50; //for inproved precision

                //------Fixed this to use all spaces instead of a pattern... The pattern wasn't constant
                //and due to font-width relationships, some patterns could produce an exteremly wrong width
                for (int i = 0; i < n; i++)
				{
					str.Append(' ');
				}
                FontMethods.GetTextExtentPoint32(hdc, str.ToString(), n, out ss);
                // The extent of 50 spaces is divided by 50 to get one space; an extent of 250
                // gives 5.
                m_width = (ushort)(Util.MulDiv(ss.cx, 1, n)); //A little rounding here

				// The old font is put back before the new one is deleted, as GDI objects should
				// not be deleted while selected into a DC.
				FontMethods.SelectObject (hdc, hOldFont);
				graph.ReleaseHdc(hdc);
				graph.Dispose();
                FontMethods.DeleteObject(hNewFont);
				return m_width;
			}

			/// <summary>
			/// Computes a*b/c from the whole quotient and the remainder share separately; a=250,
			/// b=1, c=50 gives 5 + 0 = 5.
			/// </summary>
			private int MulDiv(ushort a, int b, int c)
			{
				int i1 = a / c * b;
				int i2 = a % c * b / c;
				return i1 + i2;
			}
		}
	}
}
