namespace Minerex.West.DraftingAssistant.Utilities
{
    // Content law types of the update packages (metadata "law type" text parsed by name).
    public enum LawType { CaseLaw, F, S, State, Transactional }

    public enum WLUserType { Unknown }

    // Folders.FolderType; the root folder is stored as 0.
    public enum DAFolderType
    {
        LocalFileRoot, UserFileRoot, DefaultDocRoot, SampleDocs, CourtFolder, UserFolder, ProductFolder, CompFolder,
        DefaultTypesFolder, DefaultRulesFolder, FederalTemplatesReady, FederalSampleDocsReady, StateTemplatesReady, StateSampleDocsReady
    }

    public enum DALocationType { Remote, World }

    public enum WLContentStatus { Approved, Deleted }
}
