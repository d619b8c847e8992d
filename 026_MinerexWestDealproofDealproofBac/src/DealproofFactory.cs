/*
 * Exposes a static factory, tagged as the Dealproof service, that builds a Dealproof instance and
 * logs any construction failure before rethrowing it.
 */
using Minerex.West.Welvolia.Configuration;
using Minerex.West.Dealproof.Utilities;

namespace Minerex.West.Dealproof.DealproofBackend
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class DealproofFactory : System.MarshalByRefObject
	{
		[WWSIService ("Dealproof")]
		public static Dealproof Create()
		{
			try
			{
				return new Dealproof();
			}
			catch(System.Exception e)
			{
				DpUtil.LogException(e);
				throw;
			}
		}
	}
}
