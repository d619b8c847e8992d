/*
 * Keeps FontHandler set to the current FONT, cast to DpChar.DpFontWrapper, both when Font is
 * assigned and after each writer is registered with the base container.
 */
namespace Minerex.West.FileConverter.FfcWom2003
{
	using Minerex.West.FileConverter.GDFWriters;
	using Minerex.West.Ffc.FfcUtilities;
	using Minerex.West.Ffc.Exception;

    public class SgmWriter : GDFWriterContainer
	{
		FONT myFont;

		internal FONT Font
		{
			get
			{
				return myFont;
			}
			set
			{
				myFont = value;
				this.FontHandler = (DpChar.DpFontWrapper) value;
			}
		}

		public override void RegisterGDFWriter(IGDFWriter writer)
		{
			base.RegisterGDFWriter(writer);
			FontHandler = (DpChar.DpFontWrapper) myFont;
		}
	}
}
