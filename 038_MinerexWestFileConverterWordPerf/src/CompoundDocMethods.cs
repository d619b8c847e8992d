using System;
using System.Runtime.InteropServices;
using Ole32;


namespace Minerex.West.FileConverter.WordPerfectConverter {
    /// <summary>
    /// Some methods of Ole32.dll (here handed on to the Ole32 stand-in), that are useful to us
    /// when manipulating with Compund Documents.
    /// </summary>
    class CompoundDocMethods {
        /// <summary>
        /// A nonzero HRESULT means failure; the out storage is unusable then.
        /// </summary>
        public static int StgOpenStorage(
            string pwcsName,
            IStorage pstgPriority,
            int grfMode,
            IntPtr snbExclude,
            int reserved,
            out IStorage ppstgOpen) => Storage.StgOpenStorage(pwcsName, pstgPriority, grfMode, snbExclude, reserved, out ppstgOpen);

        public static int StgIsStorageFile(string pwcsName) => Storage.StgIsStorageFile(pwcsName);

        /// <summary>
        /// The mode is passed as the STGM enum, so callers combine enum flags directly.
        /// </summary>
        public static int StgCreateDocfile(
            [MarshalAs(UnmanagedType.LPWStr)] string pwcsName,
            STGM grfMode,
            uint reserved,
            out IStorage ppstgOpen) => Storage.StgCreateDocfile(pwcsName, grfMode, reserved, out ppstgOpen);

        /// <summary>
        /// Private constructor, so the class is only a holder for static imports.
        /// </summary>
        private CompoundDocMethods() { }
    }
}
