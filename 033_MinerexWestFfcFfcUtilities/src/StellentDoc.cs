/*
 * Wraps a native document handle and converts the document to another file. Open fills myHandle
 * from a file name, and the option setters and getters act on that handle. Convert creates a
 * nested exporter over the same handle, then opens and runs an export to the destination in the
 * chosen format, FI_HTML by default. Each native return code goes to CheckRc with a label naming
 * the call. A zero handle means nothing is open: Close resets it to zero and Dispose calls Close,
 * so a using block releases it.
 */
using System;
using System.IO;
using System.Text;

using Minerex.West.Common.Events;

namespace Minerex.West.Ffc.FfcUtilities
{
    public class StellentDoc : Stellent, IDisposable
    {
        /// <summary>
        /// Native document handle set by DAOpenDocument; zero means no document is open, which
        /// IsOpened, Validate and Close test.
        /// </summary>
        private int myHandle;
        private string myFileName;

        private void Validate()
        {
            if (myHandle == 0)
                throw new Exception("Stellent: zero doc handler");
        }

        /// <summary>
        /// The name is stored before the native call, so FileName and Close(true) see it whatever
        /// the call returns; it is passed as bytes in ourEnc's encoding.
        /// </summary>
        public StellentDoc Open(string theFileName)
        {
            myFileName = theFileName;
            CheckRc(DAOpenDocument(ref myHandle, 2u, ourEnc.GetBytes(theFileName), 0),
                "DAOpenDocument");
            return this;
        }

        public StellentDoc Close()
        {
            return Close(false);
        }

        /// <summary>
        /// The native close runs only for a non-zero handle, so a second Close skips it; with
        /// aRemove true the file given to Open is then deleted even if no handle was open.
        /// </summary>
        public StellentDoc Close(bool aRemove)
        {
            if (myHandle != 0)
            {
                CheckRc(DACloseDocument(myHandle), "DACloseDocument");
                myHandle = 0;
            }
            if (aRemove && myFileName != null)
            {
                File.Delete(myFileName);
            }
            return this;
        }

        /// <summary>
        /// Closes without deleting the source file.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        // ........................... DA options ................................
        public StellentDoc SetTemlpate(string theFileName)
        {
            CheckRc(DASetFileSpecOption(myHandle, 3u, 2u,
                ourEnc.GetBytes(theFileName)), "Set temlpate by DASetFileSpecOption");
            return this;
        }

        public uint CharSet
        {
            get { return GetCharSet(); }
            set { SetCharSet(value); }
        }

        public StellentDoc SetCharSet(uint theVal)
        {
            // The value goes by reference with a size of 4 bytes, the width of a uint; the other
            // setters follow the same pattern with their own option number.
            CheckRc(DASetOption(myHandle, 1u, ref theVal, 4), "Set character set by DASetOption");
            return this;
        }

        public uint GetCharSet()
        {
            var val = (uint)0;
            uint size = 0;
            // size starts at zero and comes back by reference, but only val is returned.
            CheckRc(DAGetOption(myHandle, 1u, ref val, ref size),
                "Get character set by DAGetOption");
            return val;
        }

        public uint Compliancies
        {
            get { return GetCompliancies(); }
            set { SetCompliancies(value); }
        }

        public StellentDoc SetCompliancies(uint theVal)
        {
            CheckRc(DASetOption(myHandle, 27u, ref theVal, 4), "Set character set by DASetOption");
            return this;
        }

        public uint GetCompliancies()
        {
            var val = (uint)0;
            uint size = 0;
            CheckRc(DAGetOption(myHandle, 27u, ref val, ref size),
                "Get compliancies by DAGetOption");
            return val;
        }

        public uint Flavor
        {
            get { return GetFlavor(); }
            set { SetFlavor(value); }
        }

        public StellentDoc SetFlavor(uint theVal)
        {
            CheckRc(DASetOption(myHandle, 7u, ref theVal, 4), "Set flavor by DASetOption");
            return this;
        }

        public uint GetFlavor()
        {
            var val = (uint)0;
            uint size = 0;
            CheckRc(DAGetOption(myHandle, 7u, ref val, ref size),
                "Get flavor by DAGetOption");
            return val;
        }

        public StellentDoc Convert(string theDestFileName)
        {
            return Convert(theDestFileName, FI_HTML);
        }

        /// <summary>
        /// Validate runs first, and any existing destination is deleted so that the final
        /// File.Exists check passes only for a file this export wrote.
        /// </summary>
        public StellentDoc Convert(string theDestFileName, uint theFormat)
        {
            Validate();

            Logger.Write(LogLevel.Verbose, "Stellent will convert {0} to {1}.", myFileName, theDestFileName);

            if (File.Exists(theDestFileName))
                File.Delete(theDestFileName);

            using (var StellentExporter = new StellentExp(this))
            {
                // Open, then Run, on a fresh exporter; leaving the using block closes the export
                // handle before the output is checked.
                StellentExporter.Open(theDestFileName, theFormat).Run();
            }

            // Throws when no file appeared, even though no earlier step threw.
            if (!File.Exists(theDestFileName))
                throw new Exception(theDestFileName + " was not created by Stellent.");

            return this;
        }

        // ........................... Properties ................................

        public bool IsOpened
        {
            get { return (myHandle != 0); }
        }

        public int Handle
        {
            get { return myHandle; }
        }

        public string FileName
        {
            get { return myFileName; }
        }

        /////////////////////////// NESTED ///////////////////////////

        internal class StellentExp : Stellent, IDisposable
        {
            private string myFileName;
            /// <summary>
            /// Document whose Handle EXOpenExport reads; Convert validates it before creating the
            /// exporter.
            /// </summary>
            private StellentDoc myDoc;
            /// <summary>
            /// Export handle, zero until Open sets it and again after Close; Run refuses zero
            /// through Validate.
            /// </summary>
            private int myHandle;

            private void Validate()
            {
                if (myHandle == 0)
                    throw new Exception("Stellent: zero export handler");
            }

            internal StellentExp(StellentDoc theDoc)
            {
                myHandle = 0;
                myDoc = theDoc;
            }

            internal StellentExp Open(string theFileName)
            {
                return Open(theFileName, FI_HTML);
            }

            internal StellentExp Open(string theFileName, uint Format)
            {
                myFileName = theFileName;
                CheckRc(EXOpenExport(myDoc.Handle, Format, 2u,
                    ourEnc.GetBytes(theFileName), 0, 0, 0, 0, ref myHandle), "ExOpenExport");
                return this;
            }

            internal void Close()
            {
                if (myHandle != 0)
                {
                    CheckRc(EXCloseExport(myHandle), "EXCloseExport");
                    myHandle = 0;
                }
            }

            internal void Run()
            {
                Validate();

                CheckRc(EXRunExport(myHandle), "ExRunExport");
            }

            internal bool IsOpened
            {
                get { return (myHandle != 0); }
            }

            internal string FileName
            {
                get { return myFileName; }
            }

            public void Dispose()
            {
                Close();
            }
        }
    }
}
