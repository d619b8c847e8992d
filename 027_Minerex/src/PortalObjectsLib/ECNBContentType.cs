using System;
using System.Runtime.InteropServices;

namespace PortalObjectsLib
{
    /// <summary>
    /// Local copy of the enum from the COM type library. Its values must stay the same as the
    /// library's, because they cross the COM boundary as integers.
    /// </summary>
    [TypeIdentifier("1ed7c934-af6a-430b-820d-4aeb26eeb7e7", "PortalObjectsLib.ECNBContentType")]
    public enum ECNBContentType
    {
        /// <summary>
        /// Unknown content type
        /// </summary>
        eCNBUnknownType = -1,

        /// <summary>
        /// Case notebook repository type
        /// </summary>
        eCNBRepositoryType = 1,

        /// <summary>
        /// Case type
        /// </summary>
        eCNBCaseType,

        /// <summary>
        /// Transcript type
        /// </summary>
        eCNBTranscriptType,

        /// <summary>
        /// Document type
        /// </summary>
        eCNBDocumentType,

        /// <summary>
        /// Pleading type
        /// </summary>
        eCNBPleadingType,

        /// <summary>
        /// Research type
        /// </summary>
        eCNBResearchType,

        /// <summary>
        /// Key fact type
        /// </summary>
        eCNBKeyFactType,

        /// <summary>
        /// Character type
        /// </summary>
        eCNBCharacterType,

        /// <summary>
        /// Exhibit Link type
        /// </summary>
        eCNBExhibitLinkType,

        /// <summary>
        /// Annotation Type
        /// </summary>
        eCNBAnnotationType,

        /// <summary>
        /// Report content type
        /// </summary>
        eCNBReportContentType,

        /// <summary>
        /// Outline type
        /// </summary>
        eCNBOutlineType,

        // Group Content Types
        /// <summary>
        /// Key Fact source cross reference
        /// </summary>
        eCNBKeyFactSource,

        /// <summary>
        /// Key Fact issue cross reference
        /// </summary>
        eCNBKeyFactIssue,

        /// <summary>
        /// Key Fact Character cross reference
        /// </summary>
        eCNBKeyFactCharacter,

        /// <summary>
        /// There are no explicit values from eCNBRepositoryType on, so each member counts up from
        /// 1. Adding or reordering members here would shift every later value.
        /// </summary>
        eCNBNoType,

        // The group list type
        eCNBGroupListType,

        // To be used for range checking
        eCNBContentTypeMax
    }

    /// <summary>
    /// This enum starts at 0 with the unknown type, unlike ECNBContentType, which uses -1 for
    /// unknown.
    /// </summary>
    [TypeIdentifier("1ed7c934-af6a-430b-820d-4aeb26eeb7e7", "PortalObjectsLib.ECNBReportType")]
    public enum ECNBReportType
    {
        /// <summary>
        /// Unknown type
        /// </summary>
        eCNBUnknownReportType = 0,

        /// <summary>
        /// Annotations report
        /// </summary>
        eCNBAnnotationsReportType,

        /// <summary>
        /// Issues report
        /// </summary>
        eCNBIssuesReportType,

        /// <summary>
        /// Key facts report
        /// </summary>
        eCNBKeyFactsReportType,

        /// <summary>
        /// Characters report
        /// </summary>
        eCNBCharactersReportType,

        /// <summary>
        /// Full text search report
        /// </summary>
        eCNBFullTextSearchReportType,

        /// <summary>
        /// Case report
        /// </summary>
        eCNBCaseReportType,

        /// <summary>
        /// Max report type
        /// </summary>
        eCNBReportTypeMax
    }

    /// <summary>
    /// Descending is 0 and ascending is 1. The Max member is for range checks only and is not a
    /// real direction.
    /// </summary>
    [TypeIdentifier("1ed7c934-af6a-430b-820d-4aeb26eeb7e7", "PortalObjectsLib.ECNBSortingDirection")]
    public enum ECNBSortingDirection
    {
        /// <summary>
        /// Descending sort
        /// </summary>
        eCNBDescendingSort = 0,

        /// <summary>
        /// Ascending sort
        /// </summary>
        eCNBAscendingSort,

        /// <summary>
        /// Range check
        /// </summary>
        eCNBSortingDirectionMax
    }

    /// <summary>
    /// Title is an alias of Name and has the same value 0, so sorting by either gives the same
    /// order.
    /// </summary>
    [TypeIdentifier("1ed7c934-af6a-430b-820d-4aeb26eeb7e7", "PortalObjectsLib.ECNBSortingField")]
    public enum ECNBSortingField
    {
        /// <summary>
        /// Name field
        /// </summary>
        eCNBNameSortField,

        /// <summary>
        /// Title field
        /// </summary>
        eCNBTitleSortField = eCNBNameSortField,

        /// <summary>
        /// Matter number field
        /// </summary>
        eCNBMatterNumberSortField,

        /// <summary>
        /// Date field
        /// </summary>
        eCNBDateSortField,

        /// <summary>
        /// Type field
        /// </summary>
        eCNBTypeSortField,

        /// <summary>
        /// Category field
        /// </summary>
        eCNBCategorySortField,

        /// <summary>
        /// Location field
        /// </summary>
        eCNBLocationSortField,

        /// <summary>
        /// Range check
        /// </summary>
        eCNBSortingFieldMax
    }

    /// <summary>
    /// Only the dispatch members used through this local definition are declared; the DispId values
    /// must match the library's.
    /// </summary>
    [ComImport, TypeIdentifier]
    [Guid("11296F46-E24A-435D-991C-F7EC0E316733")]
    public interface ICNBAnnotation
    {
        [DispId(1)]
        string UID { [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(2)]
        string PreviewText { [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(3)]
        int PreviewStartPos
        {
            get;
        }

        [DispId(4)]
        int PreviewEndPos
        {
            get;
        }

        [DispId(5)]
        string HighlightColor { [return: MarshalAs(UnmanagedType.BStr)] get; }


    }

    [ComImport]
    [Guid("F568B7F3-FC2E-48C9-B373-B4DDC43A0E5F")]
    [TypeIdentifier]
    public interface ICNBCase
    {
        /// <summary>
        /// The unique identifier associated with the Case Notebook
        /// </summary>
        [DispId(1)]
        string UID { [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// The case name
        /// </summary>
        [DispId(2)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// The matter number
        /// </summary>
        [DispId(3)]
        string MatterNumber { [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// The file path of the Case Notebook
        /// </summary>
        [DispId(4)]
        string FilePath { [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Returns enumerator of requested content type
        /// </summary>
        [DispId(5)]
        ICNBEnumerator Enumerate(ECNBContentType type, ECNBSortingField nField, ECNBSortingDirection nDirection);

        /// <summary>
        /// Returns object of requested content type and requested UID
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(6)]
        object Find(ECNBContentType type, [MarshalAs(UnmanagedType.BStr)] string bzUID);

        /// <summary>
        /// Returns true iff requested content type exists
        /// </summary>
        [DispId(7)]
        bool IsContentAvailable(ECNBContentType type);

        /// <summary>
        /// Returns true iff requested report type exists
        /// </summary>
        [DispId(8)]
        bool IsReportAvailable(ECNBReportType reportType);
    }

    /// <summary>
    /// DispIds start at 3 because only these members are declared locally; their numbers must still
    /// match the library's.
    /// </summary>
    [ComImport]
    [Guid("0C1B0FE0-FCB7-4D7D-99F6-949344FFE226")]
    [TypeIdentifier]
    public interface ICNBCharacter
    {
        [DispId(3)]
        string FirstName { [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(4)]
        string LastName { [return: MarshalAs(UnmanagedType.BStr)] get; }

    }

    [ComImport, TypeIdentifier]
    [Guid("CF801FEB-492F-41A3-8870-15C0D75A1807")]
    public interface ICNBDataStore
    {
        /// <summary>
        /// The string argument is the value read from Config.CNBInit in PopulateRepos.
        /// </summary>
        [DispId(1)]
        void Init([MarshalAs(UnmanagedType.BStr)] string bzLicenseKey);

        [DispId(4)]
        ICNBEnumerator Repositories();

        [DispId(6)]
        bool IsContentLicensed(ECNBContentType ContentType);

        [DispId(7)]
        bool IsReportLicensed(ECNBReportType reportType);

        [DispId(8)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ReleaseVersion();
    }
}
