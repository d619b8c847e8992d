namespace Minerex.West.DraftingAssistant.Utilities
{
    // Content law types of the update packages (metadata "law type" text parsed by name).
    public enum LawType { CaseLaw, F, S, State, Transactional }

    public enum WLUserType { Unknown }

    // Folders.FolderType as 029 uses the numbers: 0 the root, 1/2 the user root and its folders, 6/7 the other writable pair.
    public enum DAFolderType
    {
        LocalFileRoot, UserFileRoot, UserFolder, DefaultDocRoot, SampleDocs, CourtFolder, ProductFolder, CompFolder,
        DefaultTypesFolder, DefaultRulesFolder, FederalTemplatesReady, FederalSampleDocsReady, StateTemplatesReady, StateSampleDocsReady
    }

    public enum DALocationType { Remote, World }

    public enum WLContentStatus { Approved, Deleted }
}
