using System;
using System.Runtime.InteropServices;


namespace Minerex.West.FileConverter.WordPerfectConverter {
    /// <summary>
    /// Some unmanaged methods, defined in Ole32.dll, that are useful to us
    /// when manipulating with Compund Documents.
    /// </summary>
    class CompoundDocMethods {
        /// <summary>
        /// A nonzero HRESULT means failure; the out storage is unusable then.
        /// </summary>
        [DllImport( "ole32.dll", EntryPoint="StgOpenStorage", CharSet=CharSet.Unicode)]
        public static extern int StgOpenStorage(
            string pwcsName,
            IStorage pstgPriority,
            int grfMode,
            IntPtr snbExclude,
            int reserved,
            out IStorage ppstgOpen);

        [DllImport("ole32.dll", EntryPoint = "StgIsStorageFile", CharSet = CharSet.Unicode)]
        public static extern int StgIsStorageFile(string pwcsName);

        /// <summary>
        /// The mode is passed as the STGM enum, so callers combine enum flags directly.
        /// </summary>
        [DllImport("ole32.dll", EntryPoint = "StgCreateDocfile")]
        public static extern int StgCreateDocfile(
            [MarshalAs(UnmanagedType.LPWStr)] string pwcsName,
            STGM grfMode,
            uint reserved,
            out IStorage ppstgOpen);

        /// <summary>
        /// Private constructor, so the class is only a holder for static imports.
        /// </summary>
        private CompoundDocMethods() { }
    }
}
