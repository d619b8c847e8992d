/*
 * Parses one '~'-separated font record into space widths per 1000 size units for normal, bold,
 * italic and bold-italic text, plus a fixed-pitch flag. It then turns a CHP's size and bold/italic
 * flags into a space width: GetSpaceWidth asks GetSpaceWidthPer1000 for the style's width and
 * scales it by the size.
 */
using System;

namespace Minerex.West.FileConverter.DpChar
{
	public class FontInfo
	{
		public int nOrderNo;
		internal int nWidthPer1000N;
		internal int nWidthPer1000B;
		internal int nWidthPer1000I;
		internal int nWidthPer1000BI;
		public bool bProportional = true;

		internal FontInfo (string sSource, int nOrderNo)
		{
			string[]	saLine = sSource.Split ("~".ToCharArray ());
			string		s;
			int			i, j;

			j = saLine.Length;
			this.nOrderNo = nOrderNo;
			// Field 0 is skipped. Fields 1 to 4 hold the widths and field 5 is "f" for fixed
			// pitch; fields that are absent leave a width at 0, and int.Parse throws on a
			// non-numeric field.
			for (i = 1; i < j; i++)
			{
				s = saLine [i];
				switch (i)
				{
				case 1: this.nWidthPer1000N = int.Parse (s); break;
				case 2: this.nWidthPer1000B = int.Parse (s); break;
				case 3: this.nWidthPer1000I = int.Parse (s); break;
				case 4: this.nWidthPer1000BI = int.Parse (s); break;
				case 5: if (s == "f") this.bProportional = false; break;
				}
			}
		}

		internal int GetSpaceWidthPer1000 (CHP chp)
		{
			int	nWidthPer1000 = this.nWidthPer1000N;

			if (chp.bBold && !chp.bItalic)
				nWidthPer1000 = this.nWidthPer1000B;
			else if (!chp.bBold && chp.bItalic)
				nWidthPer1000 = this.nWidthPer1000I;
			else if (chp.bBold && chp.bItalic)
				nWidthPer1000 = this.nWidthPer1000BI;

			return (nWidthPer1000);
		}

		internal int GetSpaceWidth (CHP chp)
		{
			int	nWidthPer1000 = this.GetSpaceWidthPer1000 (chp);
			// Integer math truncates, e.g. size 240 with width 250 gives 240*250/1000 = 60.
			int	nWidth = (chp.nSize*nWidthPer1000)/1000;

			Minerex.West.Ffc.FfcUtilities.Logger.Write (Minerex.West.Ffc.FfcUtilities.LogLevel.VERBOSE, "{0} * {1} /1000 = {2}", chp.nSize, nWidthPer1000, nWidth);

			return (nWidth);
		}

		public override string ToString ()
		{
			return (string.Format ("{5}# {0}, w: {1}/{2}/{3}/{4}", this.nOrderNo, this.nWidthPer1000N, this.nWidthPer1000B, this.nWidthPer1000I, this.nWidthPer1000BI, this.bProportional ? "proportional" : "fixed"));
		}
	}
}
