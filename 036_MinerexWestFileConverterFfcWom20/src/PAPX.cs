/*
 * Turns a Word paragraph's format into outline level, heading level, alignment code and indents in
 * twentieths of a point, then writes them as SGM tags. The constructor fills the fields, and
 * WriteSgm writes them. A style whose mapped heading level differs from a non-zero outline level
 * throws.
 */
using System;

using System.Collections;

using Minerex.West.FileConverter.FfcWom2003;
using Wrd = Word;

namespace Minerex.West.FileConverter.FfcWom2003
{
	/// <summary>
	/// A paragraph properties.
	/// </summary>
	internal struct PAPX
	{

		internal PAPX(Wrd.Paragraph thePar, Hashtable theHeaderStyles)
		{
			string pszStyleName = "";
			// Get special stuff

			Wrd.ParagraphFormat pPF = thePar.Format;
			Wrd.WdOutlineLevel lOutLvl;
			Wrd.Style pStyle = (Wrd.Style) thePar.Range.Style;
			HeaderLevel = 0;

			// Without a format, every value stays zero, including HeaderLevel.
			if (pPF == null)
			{
				lvl = 0;
				dxaLeft = 0;
				dxaLeft1 = 0;
				dxaRight = 0;
				jc = 0;
				return;
			}

			if (pStyle != null)
			{
				pszStyleName = pStyle.NameLocal;
				HeaderLevel = 0;
				if (theHeaderStyles.Contains(pszStyleName))
				{
					// The unboxing cast needs the table's values stored as byte.
					HeaderLevel = ((byte) theHeaderStyles[pszStyleName]);
				}
			}

			lOutLvl = pPF.OutlineLevel;

                        // Body text maps to 0; any other outline level keeps its numeric enum
                        // value.
                        lvl = (lOutLvl == Wrd.WdOutlineLevel.wdOutlineLevelBodyText) ? (byte) 0 : (byte) lOutLvl;

			Wrd.WdParagraphAlignment lJustify = thePar.Alignment;
			jc = (byte) lJustify;
			if (jc > 3)
			{
				jc = 3; // unexpected value in containing file
			}
			// Left indents are kept only for left or justified alignment (0, 3), right indent only
			// for right or justified (2, 3); e.g. LeftIndent 36 points gives 720.
			if (jc == 3 || jc == 0)
			{
				dxaLeft = (int) (pPF.LeftIndent * 20);
				dxaLeft1 = (int) (pPF.FirstLineIndent * 20);
			}
			else
			{
				dxaLeft = 0;
				dxaLeft1 = 0;
			}
			if (jc == 3 || jc == 2)
			{
				dxaRight = (int) (pPF.RightIndent * 20);
			}
			else
			{
				dxaRight = 0;
			}
			if (HeaderLevel != 0 && HeaderLevel != lvl)
			{
				throw new Exception(string.Format("Header style {0} does not match paragraph level {1}", pszStyleName, lvl));
			}
		}

		/// <summary>
		/// Restore actual units and write it.
		/// </summary>
		internal void WriteSgm(SgmWriter theSgm)
		{
			// Effective first-line margin, e.g. dxaLeft 720 plus dxaLeft1 -360 gives 360.
			theSgm.WriteTag("dlm", (dxaLeft + dxaLeft1).ToString());
			theSgm.WriteTag("lm", dxaLeft.ToString());
			theSgm.WriteTag("rm", dxaRight.ToString());
			theSgm.WriteTag("j", (string) WordHandle.Justifications[jc]);

		}
		/// <summary>
		/// shortcut
		/// </summary>
		public override string ToString()
		{
            return string.Format("lvl: {0}, hdr lvl: {5}, left1: {1}, left: {2}, right: {3}, jc: {4}", lvl, dxaLeft1, dxaLeft, dxaRight, jc, HeaderLevel);
		}


		internal byte lvl;
		internal byte HeaderLevel; // If refers to header, set header level instead of outline level
		internal int dxaLeft;
		internal int dxaLeft1;
		internal int dxaRight;
		internal byte jc;
	}	// struct PAPX
}
