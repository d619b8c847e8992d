namespace Minerex.West.Dealproof.DealproofBackend
{
	/// <summary>
	/// The Deal Proof service object the framework gets from DealproofFactory.Create(); the documents
	/// under analysis (Documents) belong to it.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class Dealproof : System.MarshalByRefObject
	{
	}
}
