/*
 * Provides this converter's font wrapper, passing true and the allowed SGM tag to the base.
 */
using Minerex.West.Ffc.FfcUtilities;
using Minerex.West.FileConverter.Configuration;
 
namespace Minerex.West.FileConverter.FfcWom2003
{
	public class FONT : Minerex.West.FileConverter.DpChar.DpFontWrapper
	{
		//------------------------
		internal FONT( SgmTag tagAllowed ) : base ( true, tagAllowed ) {} 
	}

}
