namespace PortalObjectsLib {
    using System.Runtime.InteropServices;

    // The Case NoteBook's key fact entry: the two members the wrapper lists (as ICNBResearch). The component's own
    // GUID for it is not in the project; this one is the stand-in's, so on Windows casts to it need the real one.
    [ComImportAttribute()]
    [GuidAttribute("3C0F4B0E-6D2A-4C57-9B7E-2F6C1A9D8E41")]
    public interface ICNBKeyFact {
        string UID {
            [DispIdAttribute(1)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }

        string Title {
            [DispIdAttribute(2)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
    }
}
