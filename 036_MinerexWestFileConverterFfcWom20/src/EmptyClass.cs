/*
 * Declares an internal class with no members.
 */
using System.Security.Cryptography;
using System.Security.Principal;

using Minerex.West.Ffc.FfcUtilities;


namespace Minerex.West.FileConverter.FfcWom2003
{
	internal class EmptyClass
	{
	}
}
