// Stand-in for the Stellent (Outside In) export engine: native Windows DLLs (sccda/sccex) that
// StellentDoc drives to turn documents into HTML. They can't be had or run here, so every engine
// call fails with NotSupportedException.
using System;
using System.Text;

namespace Minerex.West.Ffc.FfcUtilities
{
    public class Stellent
    {
        protected const uint FI_HTML = 1;
        protected static readonly Encoding ourEnc = Encoding.Default;

        protected static void CheckRc(int theRc, string theWhat)
        {
            if (theRc != 0)
                throw new Exception(string.Format("Stellent: {0} failed, rc={1}", theWhat, theRc));
        }

        private static int NotHere()
        {
            throw new NotSupportedException("The Stellent export engine (native DLLs) is not available here.");
        }

        protected static int DAOpenDocument(ref int theHandle, uint theSpecType, byte[] theSpec, int theFlags) { return NotHere(); }
        protected static int DACloseDocument(int theHandle) { return NotHere(); }
        protected static int DASetFileSpecOption(int theHandle, uint theOption, uint theSpecType, byte[] theSpec) { return NotHere(); }
        protected static int DASetOption(int theHandle, uint theOption, ref uint theValue, int theSize) { return NotHere(); }
        protected static int DAGetOption(int theHandle, uint theOption, ref uint theValue, ref uint theSize) { return NotHere(); }
        protected static int EXOpenExport(int theDoc, uint theFormat, uint theSpecType, byte[] theSpec, int a, int b, int c, int d, ref int theHandle) { return NotHere(); }
        protected static int EXCloseExport(int theHandle) { return NotHere(); }
        protected static int EXRunExport(int theHandle) { return NotHere(); }
    }
}
