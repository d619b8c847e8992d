/*
 * Declares COM interfaces so .NET code can call an external object model made of repositories,
 * case items and enumerators. A repository hands out enumerators from Cases and single objects
 * from Find. Document, pleading, research and transcript objects hand out further enumerators from
 * Enumerate. Each enumerator returns items through Next as untyped IDispatch objects, which
 * callers cast to one of these interfaces. Because the interfaces are ComImport and TypeIdentifier
 * types, their GUIDs, DispIds, member order and enum values must match the COM server exactly.
 */
namespace PortalObjectsLib {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// The GUID is the interface ID requested when a COM object is cast to this type, so changing
    /// it makes that cast throw InvalidCastException even if every member matches. With no
    /// InterfaceType attribute the interface is dual, so calls bind to vtable slots in declaration
    /// order; reordering or inserting members makes calls reach the wrong server method.
    /// </summary>
    [TypeIdentifierAttribute()]
    [GuidAttribute("FE70DAE3-FCF5-48A1-8EBA-7EEDA60BFB9C")]
    [ComImportAttribute()]
    public interface ICNBDocument {
        
        /// <summary>
        /// Each BSTR result is converted by the marshaler into a .NET string. The DispId on each
        /// getter is the number a late-bound caller uses, so keep it as the server defines it.
        /// </summary>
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
        
        string type {
            [DispIdAttribute(3)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string Author {
            [DispIdAttribute(4)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string Recipient {
            [DispIdAttribute(5)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string BatesStart {
            [DispIdAttribute(6)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string BatesEnd {
            [DispIdAttribute(7)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Date is a plain DateTime and cannot be null, so it has no way to show that a date is
        /// absent; this separate flag carries that information.
        /// </summary>
        bool HasDate {
            [DispIdAttribute(8)]
            get;
        }
        
        System.DateTime Date {
            [DispIdAttribute(9)]
            get;
        }
        
        bool HasOCR {
            [DispIdAttribute(10)]
            get;
        }
        
        /// <summary>
        /// The three enum arguments are in-only and cross to the server as their numeric values, so
        /// an undefined value reaches the server unchanged rather than failing here. The returned
        /// enumerator is marshaled as an interface pointer, not as IDispatch.
        /// </summary>
        [DispIdAttribute(11)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        ICNBEnumerator Enumerate([InAttribute()] ECNBContentType type, [InAttribute()] ECNBSortingField nField, [InAttribute()] ECNBSortingDirection nDirection);
    }
    
    [TypeIdentifierAttribute()]
    [GuidAttribute("754E65CE-FFE4-40B3-B8A1-618B41297FBA")]
    [ComImportAttribute()]
    public interface ICNBEnumerator {
        
        /// <summary>
        /// The result is a late-bound IDispatch object. Casting it to one of these interfaces
        /// performs a QueryInterface, which throws InvalidCastException if the object does not
        /// support that interface. The caller must therefore know, or test for, the kind of content
        /// it requested.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.IDispatch)]
        [DispIdAttribute(1)]
        object Next();
    }
    
    /// <summary>
    /// Unlike the item interfaces around it, this one has no Enumerate method, so nothing further
    /// can be enumerated from an exhibit link.
    /// </summary>
    [TypeIdentifierAttribute()]
    [GuidAttribute("371EE2FD-5AFA-438D-AE93-0F89BE64CC8A")]
    [ComImportAttribute()]
    public interface ICNBExhibitLink {
        
        string UID {
            [DispIdAttribute(1)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string DocumentUID {
            [DispIdAttribute(2)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string DocumentTitle {
            [DispIdAttribute(3)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string PreviewText {
            [DispIdAttribute(4)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Nothing here ties these two ints to the length of PreviewText, so a caller that slices
        /// the text should check them against it first.
        /// </summary>
        int PreviewStartPos {
            [DispIdAttribute(5)]
            get;
        }
        
        int PreviewEndPos {
            [DispIdAttribute(6)]
            get;
        }
        
        /// <summary>
        /// The colour comes back as a string in whatever format the server uses; this code does not
        /// parse it.
        /// </summary>
        string HighlightColor {
            [DispIdAttribute(7)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
    }
    
    /// <summary>
    /// Its members resemble those of ICNBDocument but carry different DispIds (HasDate is 6 here
    /// and 8 there). Late-bound calls therefore cannot treat the two interfaces as interchangeable
    /// by number.
    /// </summary>
    [TypeIdentifierAttribute()]
    [GuidAttribute("9CA20D94-C5B0-483B-ACDE-A4C696C1BD51")]
    [ComImportAttribute()]
    public interface ICNBPleading {
        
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
        
        string type {
            [DispIdAttribute(3)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string Author {
            [DispIdAttribute(4)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string Recipient {
            [DispIdAttribute(5)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        bool HasDate {
            [DispIdAttribute(6)]
            get;
        }
        
        System.DateTime Date {
            [DispIdAttribute(7)]
            get;
        }
        
        bool HasOCR {
            [DispIdAttribute(8)]
            get;
        }
        
        [DispIdAttribute(9)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        ICNBEnumerator Enumerate([InAttribute()] ECNBContentType type, [InAttribute()] ECNBSortingField nField, [InAttribute()] ECNBSortingDirection nDirection);
    }
    
    /// <summary>
    /// Gives access to a repository. Connect, Login and AutoLogin take or return state on the
    /// server side, and IsLoggedIn and SessionID read that state back.
    /// </summary>
    [TypeIdentifierAttribute()]
    [GuidAttribute("7D9E16EC-70D5-45C4-926A-3F1192515EC6")]
    [ComImportAttribute()]
    public interface ICNBRepository {
        
        string UID {
            [DispIdAttribute(1)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string Name {
            [DispIdAttribute(2)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string ServerName {
            [DispIdAttribute(3)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        bool RequiresAD {
            [DispIdAttribute(4)]
            get;
        }
        
        bool HasSavedCredentials {
            [DispIdAttribute(5)]
            get;
        }
        
        /// <summary>
        /// The server returns an integer that is converted to the enum without any check, so values
        /// outside the declared members can arrive and should be handled.
        /// </summary>
        eCNBRepositoryType type {
            [DispIdAttribute(6)]
            get;
        }
        
        /// <summary>
        /// Returns nothing; a failing HRESULT from the server surfaces as a COMException, which is
        /// the only signal of failure.
        /// </summary>
        [DispIdAttribute(7)]
        void Connect();
        
        /// <summary>
        /// Both credentials cross to the server as BSTRs. The returned string's content is defined
        /// by the server and is not interpreted here.
        /// </summary>
        [DispIdAttribute(8)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string Login([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string bzUserName, [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string bzPassword);
        
        [DispIdAttribute(9)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string AutoLogin();
        
        /// <summary>
        /// DispIds jump from 9 to 11 here, so renumbering to close the gap would send late-bound
        /// calls to a different server member.
        /// </summary>
        [DispIdAttribute(11)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        ICNBEnumerator Cases([InAttribute()] ECNBSortingField nField, [InAttribute()] ECNBSortingDirection nDirection);
        
        /// <summary>
        /// Like ICNBEnumerator.Next, the result is untyped IDispatch. Cast it to the interface that
        /// matches the type argument passed in.
        /// </summary>
        [DispIdAttribute(12)]
        [return: MarshalAsAttribute(UnmanagedType.IDispatch)]
        object Find([InAttribute()] ECNBContentType type, [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string bzUID);
        
        /// <summary>
        /// Although SessionID is declared after Find, its DispId of 13 is what identifies it; its
        /// place in the declaration order still sets its vtable slot.
        /// </summary>
        string SessionID {
            [DispIdAttribute(13)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        bool IsLoggedIn {
            [DispIdAttribute(14)]
            get;
        }
    }
    
    /// <summary>
    /// Carries three pairs in which a boolean flag reports whether a companion DateTime holds a
    /// value, because none of those DateTime properties can be null.
    /// </summary>
    [TypeIdentifierAttribute()]
    [GuidAttribute("57C8473C-2C5F-4C96-BE2D-CA8AD7807BB6")]
    [ComImportAttribute()]
    public interface ICNBResearch {
        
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
        
        string type {
            [DispIdAttribute(3)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string Author {
            [DispIdAttribute(4)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string Category {
            [DispIdAttribute(5)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        bool HasDate {
            [DispIdAttribute(6)]
            get;
        }
        
        System.DateTime Date {
            [DispIdAttribute(7)]
            get;
        }
        
        bool HasOCR {
            [DispIdAttribute(8)]
            get;
        }
        
        string Comments {
            [DispIdAttribute(9)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string KeyCiteFlagStatus {
            [DispIdAttribute(10)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Reports whether KeyCiteFlagUpdated holds a value.
        /// </summary>
        bool HasKeyCiteFlagDate {
            [DispIdAttribute(11)]
            get;
        }
        
        System.DateTime KeyCiteFlagUpdated {
            [DispIdAttribute(12)]
            get;
        }
        
        string WestlawResearchEvent {
            [DispIdAttribute(13)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string WestlawDatabase {
            [DispIdAttribute(14)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Reports whether RequestDate holds a value.
        /// </summary>
        bool HasRequestDate {
            [DispIdAttribute(15)]
            get;
        }
        
        System.DateTime RequestDate {
            [DispIdAttribute(16)]
            get;
        }
        
        [DispIdAttribute(17)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        ICNBEnumerator Enumerate([InAttribute()] ECNBContentType type, [InAttribute()] ECNBSortingField nField, [InAttribute()] ECNBSortingDirection nDirection);
    }
    
    /// <summary>
    /// DispIds jump from 13 to 15 before Enumerate, so Enumerate is reached by late binding as 15.
    /// </summary>
    [TypeIdentifierAttribute()]
    [GuidAttribute("D4DED363-7696-4361-8453-12852E077614")]
    [ComImportAttribute()]
    public interface ICNBTranscript {
        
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
        
        string type {
            [DispIdAttribute(3)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string Status {
            [DispIdAttribute(4)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string LastName {
            [DispIdAttribute(5)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string FirstName {
            [DispIdAttribute(6)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string Volume {
            [DispIdAttribute(7)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Unlike the other item interfaces, no HasDate flag accompanies this Date, so this
        /// interface gives no way to tell a missing date from a real one.
        /// </summary>
        System.DateTime Date {
            [DispIdAttribute(8)]
            get;
        }
        
        string TakingAttorney {
            [DispIdAttribute(9)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string For {
            [DispIdAttribute(10)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        string Comments {
            [DispIdAttribute(11)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
        }
        
        bool IsSigned {
            [DispIdAttribute(12)]
            get;
        }
        
        bool HasVideo {
            [DispIdAttribute(13)]
            get;
        }
        
        [DispIdAttribute(15)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        ICNBEnumerator Enumerate([InAttribute()] ECNBContentType type, [InAttribute()] ECNBSortingField nField, [InAttribute()] ECNBSortingDirection nDirection);
    }
    
    /// <summary>
    /// Here TypeIdentifier names a scope GUID and a type name. The runtime treats any enum carrying
    /// the same pair as the same type, which lets assemblies that each embed it pass values to one
    /// another.
    /// </summary>
    [TypeIdentifierAttribute("1ed7c934-af6a-430b-820d-4aeb26eeb7e7", "PortalObjectsLib.eCNBRepositoryType")]
    public enum eCNBRepositoryType {
        
        eCNBUnknownRepositoryType = 0,
        
        eCNBLocalRepositoryType = 1,
        
        eCNBLANRepositoryType = 2,
        
        /// <summary>
        /// Value 3 is not declared, and the values are sent to and from the server unchanged, so
        /// they must stay as the server defines them.
        /// </summary>
        eCNBRASRepositoryType = 4,
    }
}
