using System;
using System.Collections.Generic;
using System.Linq;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Logger;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// A reported problem in a document. It holds the error type, the elements where the problem
    /// occurs and, for signature errors, the party element. It also holds the canned texts used to
    /// build the message shown to the reviewer.
    /// </summary>
    public class Flag : Element
    {
        /// <summary>
        /// This is the spacing between error types in the description id range. The id is
        /// IDS_FIRST_FLAG_DESCRIPTION + (uint)ErrorType * 30 + (uint)locationType. For example,
        /// error type 1 at location type 7 gives 63000 + 30 + 7 = 63037.
        /// </summary>
        public const uint   DESC_MULTIPLIER = 30;
        /// <summary>
        /// This is the base of every key in FlagDescription. Changing it shifts every lookup away
        /// from the dictionary keys.
        /// </summary>
        public const uint   IDS_FIRST_FLAG_DESCRIPTION = 63000U;

        /// <summary>
        /// This marker is replaced by the element text in InsertElementText. Every occurrence is
        /// replaced, not only the first.
        /// </summary>
        public const string FORMAT_STRING_ELEMENT = "%z";

        //
        // private data.
        //
        private ErrorType          m_errorType;
        private FlagType           m_flagType;
        private ElementList        m_errorList;
        private Element            m_partyElement;

        /// <summary>
        /// This is set by FlagList.AddFlag when an old flag is matched again. Init resets it to
        /// false. It takes part in Equals(Flag) and GetHashCode.
        /// </summary>
        private bool               m_stillHere;      // temp flag to see if current flag is still in process.

        /// <summary>
        /// canned flag texts, keyed by description id.
        /// </summary>
        private Dictionary<uint, string> FlagDescription = new Dictionary<uint, string>
        {
            { 63000U, "UNPAIRED QUOTATION MARK" },
            { 63007U, "UNPAIRED QUOTATION MARK" },
            { 63010U, "UNPAIRED QUOTATION MARK" },
            { 63012U, "UNPAIRED QUOTATION MARK" },
            { 63030U, "UNPAIRED OPEN PARENTHESIS" },
            { 63037U, "UNPAIRED OPEN PARENTHESIS" },
            { 63060U, "UNPAIRED OPEN BRACKET" },
            { 63067U, "UNPAIRED OPEN BRACKET" },
            { 63090U, "UNPAIRED CLOSING PARENTHESIS" },
            { 63097U, "UNPAIRED CLOSING PARENTHESIS" },
            { 63120U, "UNPAIRED CLOSING BRACKET" },
            { 63127U, "UNPAIRED CLOSING BRACKET" },
            { 63152U, "OUT OF ALPHABETICAL ORDER IN DEFINITIONS SECTION:  %z" },
            { 63153U, "OUT OF ALPHABETICAL ORDER IN DEFINITIONS SECTION:  %z" },
            { 63183U, "DEFINED BUT NOT USED:  %z" },
            { 63198U, "ATTACHED BUT NOT REFERENCED:  %z" },
            { 63212U, "UNDEFINED:  %z" },
            { 63231U, "INCORRECT SECTION REFERENCE:  %z" },
            { 63272U, "NON-CAPITALIZED DT:  %z" },
            { 63332U, "INCORRECT SECTION REFERENCE:  %z" },
            { 63243U, "DEFINED MORE THAN ONCE:  %z" },
            { 63258U, "DUPLICATE ATTACHMENT:  %z" },
            { 63330U, "DEFINED TERM LOCATION MISSTATED:  %z" },
            { 63362U, "DEFINED TERM LOCATION MISSTATED:  %z" },
            { 63381U, "INCORRECT SELF-REFERENCE:  %z" },
            { 63411U, "INCORRECT SELF-REFERENCE:  %z" },
            { 63540U, "INCORRECT NUMERATION:  %z" },
            { 63570U, "INCONSISTENT NUMERATION:  %z" },
            { 63580U, "INCORRECT NUMERATION:  %z" },
            { 63782U, "UNDEFINED IN EXTERNAL DOCUMENT:  %z" },
            { 63801U, "INCORRECT SECTION REFERENCE:  %z" },
            { 63812U, "DEFINED TERM LOCATION IN REFERENCED DOCUMENT MISSTATED:  %z" },
            { 63904U, "INVALID DATE:  %z" },
            { 63934U, "INCORRECT WEEKDAY:  %z" },
            { 63964U, "AMBIGUOUS DATE:  %z" },
            { 64023U, "UNREPRESENTED PARTY:  %z" },
            { 64053U, "UNIDENTIFIED KEY PARTY:  %z" },
            { 64157U, "INCORRECT CURRENCY: %z" }
        };

        /// <summary>
        /// short error attribute codes, keyed by the start of the flag text.
        /// </summary>
        private Dictionary<string, string> ErrorAttribute = new Dictionary<string, string>
        {
            { "DEFINED BUT NOT USED", "dbnu" },
            { "NON-CAPITALIZED DT", "dbnc" },
            { "DEFINED MORE THAN ONCE", "dmto" },
            { "UNDEFINED", "undf" },
            { "DEFINED TERM LOCATION MISSTATED", "dtlm" },
            { "OUT OF ALPHABETICAL ORDER IN DEFINITIONS", "ooao" },
            { "UNDEFINED IN EXTERNAL DOCUMENT", "unrd" },
            { "INCORRECT NUMERATION", "secn" },
            { "INCONSISTENT NUMERATION", "txtn" },
            { "INCORRECT CURRENCY", "incu" },
            { "UNPAIRED QUOTATION MARK", "puqm" },
            { "UNPAIRED OPEN PARENTHESIS", "puop" },
            { "UNPAIRED OPEN BRACKET", "puob" },
            { "UNPAIRED CLOSING PARENTHESIS", "pucp" },
            { "UNPAIRED CLOSING BRACKET", "pucb" },
            { "INVALID DATE", "id" },
            { "INCORRECT WEEKDAY", "iw" },
            { "AMBIGUOUS DATE", "ad" },
            { "UNREPRESENTED PARTY", "up" },
            { "UNIDENTIFIED KEY PARTY", "ukp" },
            { "PLAIN TEXT CROSS-REFERNCES", "ptcr" },
            { "INVLAID CROSS-REFERNCES", "icr" },
            { "SECTION_TITLE_MISMATCHES", "stm" }
        };

        /// <summary>
        /// basic constructor -- for possible future use.
        /// </summary>
        public Flag()
        {
            // This constructor only runs when the flag has no elements. The USER flag type makes
            // every IsError* category test return false before those tests read ErrorList.Head.
            m_errorList = new ElementList();

            m_flagType = FlagType.USER;
            m_errorType = ErrorType.USER;

            Init();
        }

        /// <summary>
        /// general-purpose constructor -- for use for all
        /// user-assigned errors (since they involve only single elements),
        /// and may involve one or two elements.
        /// </summary>
        /// <param name="errorType">The type of error being flagged.</param>
        /// <param name="elem1">One element to associate with this error.</param>
        public Flag(ErrorType errorType, Element elem1): this(errorType, elem1, null)
        {
        }

        /// <summary>
        /// general-purpose constructor -- for use for all
        /// user-assigned errors (since they involve only single elements),
        /// and may involve one or two elements.
        /// </summary>
        /// <param name="errorType">The type of error being flagged.</param>
        /// <param name="elem1">One element to associate with this error.</param>
        /// <param name="elem2">Another element to associate with this error (may be null).</param>
        public Flag(ErrorType errorType, Element elem1, Element elem2)
        {
            // Field initializers have already run at this point and none sets m_errorList, so this
            // check always creates the list here.
            if (m_errorList == null)
                m_errorList = new ElementList();

            // For party errors, elem1 must be non-null because its PartyElement is read. The other
            // error types only store elem1.
            if (errorType == ErrorType.UNIDENTIFIED_KEY_PARTY || errorType == ErrorType.UNREPRESENTED_PARTY)
            {
                // at users request, flag only party instead of whole signature block.
                PartyElement = elem1.PartyElement;
            }
            
            // The elements must be in the list before Init runs, because Init points each one back
            // at this flag.
            m_errorList.Add(elem1);

            if (elem2 != null)
                m_errorList.Add(elem2);

            // An ERROR flag type makes the category tests read ErrorList.Head. Elem1 is always
            // added, so the list is never empty here.
            m_flagType = FlagType.ERROR;
            Init();

            // This is assigned after Init. Init does not read the error type.
            m_errorType = errorType;
        }

        /// <summary>
        /// general-purpose constructor -- for use for all
        /// user-assigned errors (since they involve only single elements),
        /// and may involve one or two elements.
        /// </summary>
        /// <param name="errorType">The type of error being flagged.</param>
        /// <param name="sourceList">Elements to associate with this error.</param>
        public Flag(ErrorType errorType, ElementList sourceList)
        {
            if (m_errorList == null)
                m_errorList = new ElementList();

            // The source elements are copied before Init so that each one gets SetErrorFlag(this).
            m_errorList.CopyFrom(sourceList);

            Init();

            // assign our instance variables.
            m_errorType = errorType;

            // This flag is an ERROR flag even if sourceList was empty. In that case the category
            // tests that read ErrorList.Head have no element to read.
            m_flagType = FlagType.ERROR;
        }

        /// <summary>
        /// copy constructor.
        /// </summary>
        /// <param name="source">Flag object to use as source of construction.</param>
        public Flag(Flag source)
        {
            if (m_errorList == null)
                m_errorList = new ElementList();

            // Init is not called here. The copied elements are not re-pointed at this flag, and
            // the location's ErrorFlag is not set.
            CopyFrom(source);
        }

        /// <summary>
        /// copies data members between this and passed-in Flag object.
        /// </summary>
        /// <param name="source">Flag object from which to copy data members to this.</param>
        public void CopyFrom(Flag source)
        {
            // PartyElement is not copied.
            m_errorType = source.ErrorType;
            m_flagType = source.FlagType;
            m_stillHere = source.StillHere;

            // Elements are copied into the existing list and appended to whatever it already
            // holds.
            m_errorList.CopyFrom(source.ErrorList);
        }

        /// <summary>
        /// methods to expose a standard for equality.
        /// these operators are written here so that we don't have to keep
        /// precise track of 'c' type pointers.
        /// </summary>
        public static bool operator ==(Flag a ,Flag b)
        {
            // The cast to object avoids calling this operator again, which would recurse without
            // end.
            if ((object)a == null)
            {
                return (object)b == null;
            }

            // This resolves to Equals(Flag), which also compares the flag type, the StillHere
            // value and both dictionaries (by their entries). It does not resolve to the object overload.
            return a.Equals(b);
        }

        /// <summary>
        /// methods to expose a standard for equality.
        /// these operators are written here so that we don't have to keep
        /// precise track of 'c' type pointers.
        /// </summary>
        public static bool operator !=(Flag a, Flag b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Indicates whether the passed-in object is equivalent to this.
        /// </summary>
        /// <param name="obj">Other flag object to compare against.</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // object can't be null if this isn't null...
            Flag other = obj as Flag;

            // at this point this is not null, so if the other is apparently null
            // or if the object types are not equal, they're definitely not equal...
            if (other == null)
                return false;

            // Only the error type and the element list are compared here. The flag type and
            // StillHere do not take part.
            return (m_errorType == other.ErrorType &&
                            m_errorList == other.ErrorList);
        }

        /// <summary>
        /// method to insert this Flag's bookmarks into the actual number.
        /// </summary>
        public override void InsertBookmarks()
        {
            // Each element is tagged with this flag before its bookmarks are inserted.
            foreach (Element e in m_errorList)
            {
                e.SetErrorFlag(this);
                e.InsertBookmarks();
            }
        }

        /// <summary>
        /// Gets the flag option type out of this flag.
        /// </summary>
        /// <returns></returns>  
        public FlagOptionType GetFlagOptionType()
        {
            // The first matching category wins, so the order of these tests matters. For example,
            // OUT_OF_ORDER at a DEFINITION location is reported as DEFINITION and never reaches
            // the numeration test.
            if (IsErrorDefinitions()) return FlagOptionType.DEFINITION;
            if (IsErrorNumeration()) return FlagOptionType.NUMERATION;
            if (IsErrorSectionRefs()) return FlagOptionType.SECREF;
            // Dangling and "always" errors share one rule: the unpaired quotation mark,
            // parenthesis and bracket types.
            if (IsErrorDangling())
                return FlagOptionType.DANGLING;
            if(IsErrorNonConforming())
                return FlagOptionType.NONCONFORMING;

            return FlagOptionType.ALL_OTHERS;
        }

        /// <summary>
        /// determines whether an error is always an error, and should always be flagged.
        /// </summary>
        /// <returns></returns>
        public bool IsErrorAlways()
        {
            return IsAlwaysAnError();
        }

        /// <summary>
        /// Determines if this is dangling
        /// </summary>
        /// <returns></returns>
        public bool IsErrorDangling() 
        {
            return IsAlwaysAnError();
        }

        /// <summary>
        /// determines whether an error is an 'incompletion' error.
        /// </summary>
        /// <returns></returns>
        public bool IsErrorIncompletions()
        {
            bool bErr = false;

            // USER flags never belong to any category. Each category test below returns false for
            // them before reading ErrorList.Head.
            if (m_flagType == FlagType.USER)
                return bErr;

            // examine error cases.
            switch (ErrorType)
            {
                case ErrorType.INCOMPLETION:
                    bErr = true;
                break;
            }

            return bErr;
        }

        /// <summary>
        /// determines whether an error is in the definitions category.
        /// </summary>
        /// <returns></returns>
        public bool IsErrorDefinitions()
        {
            bool bErr = false;

            if (m_flagType == FlagType.USER)
                return bErr;

            // examine error cases.
            ErrorType errType = ErrorType;
            // An empty list has no location to decide from.
            if (m_errorList.IsEmpty)
                return bErr;

            // This needs at least one element in the list. Every ERROR constructor adds elem1 or
            // copies a list.
            Location loc      = ErrorList.Head.Location;
            LocationType locType = loc.Type;

            #region defintions switch stmt
            // The same error type can fall into different categories depending on where its first
            // element sits. NO_REFERENCE is a definitions error at a DEFINITION location but an
            // attachments error at an INSTRUMENT location.
            switch (errType)
            {
                case ErrorType.NONCAPPED:
                case ErrorType.INCREMENTAL_SOURCE:
                case ErrorType.DIRECTION:
                    if (locType == LocationType.DEFINED_TERM)
                        bErr = true;
                    break;

                case ErrorType.NO_REFERENCE:
                case ErrorType.DUPLICATE:
                    if (locType == LocationType.DEFINITION)
                        bErr = true;
                    break;

                case ErrorType.NO_SOURCE:
                    if (locType == LocationType.DEFINED_TERM)
                        bErr = true;
                    break;

                case ErrorType.OUT_OF_ORDER:
                    if (locType == LocationType.DEFINITION ||
                        locType == LocationType.DEFINED_TERM)
                        bErr = true;
                    break;

                // This counts as a definitions error at any location.
                case ErrorType.WRONG_SECTION_REF:
                    bErr = true;
                    break;
                case ErrorType.DUPLICATE_ATTACH_POINT:
                case ErrorType.DUPLICATE_ATTACH_REF:
                    if (locType == LocationType.DEFINED_TERM)
                        bErr = true;
                    break;
            }
            #endregion

            return bErr;
        }

        /// <summary>
        /// determines whether an error is in the 'section refs' category.
        /// </summary>
        /// <returns></returns>
        public bool IsErrorSectionRefs()
        {
            bool bErr = false;

            if (m_flagType == FlagType.USER)
                return bErr;

            // examine error cases.
            ErrorType errType = ErrorType;
            if (m_errorList.IsEmpty)
                return bErr;
            Location loc      = ErrorList.Head.Location;
            LocationType locType = loc.Type;

            #region section ref switch stmt
            // Most section-reference errors count only when the first element is a provision
            // reference.
            switch (errType)
            {
                case ErrorType.NO_REFERENCE:
                    if (locType == LocationType.INSTRUMENT)
                        bErr = true;
                    break;

                case ErrorType.NO_SOURCE:
                    if (locType == LocationType.PROVISION_REF)
                        bErr = true;
                    break;

                case ErrorType.THIS:
                    if (locType == LocationType.PROVISION_REF)
                        bErr = true;
                    break;

                case ErrorType.INCREMENTAL_SOURCE:
                case ErrorType.DIRECTION:
                    if (locType == LocationType.PROVISION_REF)
                        bErr = true;
                    break;

                case ErrorType.NO_XDOC_SOURCE:
                    if (locType == LocationType.PROVISION_REF)
                        bErr = true;
                    break;
            }
            #endregion

            return bErr;
        }

        /// <summary>
        /// determines whether an error is in the 'Inconsistencies' category.
        /// </summary>
        /// <returns></returns>
        public bool IsErrorInconsistencies()
        {
            bool bErr = false;

            if (m_flagType == FlagType.USER)
                return bErr;

            // examine error cases.
            ErrorType errType = ErrorType;
            Location loc = ErrorList.Head.Location;
            LocationType locType = loc.Type;

            #region conforming terms switch stmt
            // Jargon errors count at any location. Capitalization and formatting errors count only
            // at the listed location types.
            switch (errType)
            {
                case ErrorType.NO_JARG:
                case ErrorType.EXTRA_JARG:
                case ErrorType.DIFF_JARG:
                {
                    bErr = true;
                    break;
                }
                case ErrorType.INCONSIS_CAPS:
                    switch (locType)
                    {
                        case LocationType.LABEL:
                        case LocationType.DEFINED_TERM:
                        case LocationType.ATTACHMENT_REF:
                            bErr = true;
                            break;
                    }
                    break;

                case ErrorType.INCONSIS_BIUD:
                    switch (locType)
                    {
                        case LocationType.LABEL:
                        case LocationType.DEFINITION:
                        case LocationType.DEFINED_TERM:
                        case LocationType.ATTACHMENT_REF:
                        case LocationType.PROVISION_REF:
                            bErr = true;
                            break;
                    }
                    break;

            }
            #endregion

            return bErr;
        }

        /// <summary>
        /// determines whether an error is an 'Out of Order' error.
        /// </summary>
        /// <returns></returns>
        public bool IsErrorOutOfOrder()
        {
            bool bErr = false;

            if (m_flagType == FlagType.USER)
                return bErr;

            // examine error cases.
            ErrorType errType = ErrorType;
            Location loc = ErrorList.Head.Location;
            LocationType locType = loc.Type;

            #region out of order switch stmt
            // These count as out-of-order errors at any location. Loc and locType are read but not
            // used in this decision.
            switch (errType)
            {
                case ErrorType.OUT_OF_ORDER:
                case ErrorType.DUPLICATE_ATTACH_POINT:
                case ErrorType.DUPLICATE_ATTACH_REF:
                    bErr = true;
                    break;
            }
            #endregion

            return bErr;
        }

        /// <summary>
        /// determines whether an error is in the numeration category.
        /// </summary>
        /// <returns></returns>
        public bool IsErrorNumeration()
        {
            bool bErr = false;

            if (m_flagType == FlagType.USER)
                return bErr;

            // examine error cases.
            ErrorType errType = ErrorType;
            if (m_errorList.IsEmpty)
                return bErr;
            Location loc      = ErrorList.Head.Location;
            LocationType locType = loc.Type;

            #region numeration switch stmt
            switch (errType)
            {
                case ErrorType.NUMERATION:
                case ErrorType.INCONSIS_NUM_STYLE:
                    bErr = true;
                    break;

                // Out-of-order and duplicate errors count as numeration errors only at an
                // INSTRUMENT location.
                case ErrorType.OUT_OF_ORDER:
                case ErrorType.DUPLICATE:
                    if (locType == LocationType.INSTRUMENT)
                        bErr = true;
                    break;
                case ErrorType.ATTACH_NUM_ABSOLUTE:
                case ErrorType.ATTACH_NUM_RELATIVE:
                case ErrorType.ATTACH_REF_ABSOLUTE:
                case ErrorType.ATTACH_REF_RELATIVE:
                    bErr = true;
                    break;                
            }
            #endregion

            return bErr;
        }

        /// <summary>
        /// Determines if this is an inconsistent phrase error
        /// </summary>
        /// <returns></returns>
        public bool IsErrorInconsistentPhrasing()
        {
            bool bErr = false;

            if (m_flagType == FlagType.USER)
                return bErr;

            // examine error cases.
            ErrorType errType = ErrorType;

            #region phrasing switch stmt
            switch (errType)
            {
                case ErrorType.CONFORMING_JARGON:
                    bErr = true;
                    break;
            }
            #endregion

            return bErr;
        }

        /// <summary>
        /// determines whether an error is in the attachments category.
        /// </summary>
        /// <returns></returns>
        public bool IsErrorAttachments()
        {
            bool bErr = false;

            if (m_flagType == FlagType.USER)
                return bErr;

            // examine error cases.
            ErrorType errType = ErrorType;
            Location loc      = ErrorList.Head.Location;
            LocationType locType = loc.Type;

            #region attachments switch stmt
            // The attachment numbering and reference types count at any location. The others
            // depend on the first element's location type.
            switch (errType)
            {
                case ErrorType.ATTACH_NUM_ABSOLUTE:
                case ErrorType.ATTACH_NUM_RELATIVE:
                case ErrorType.ATTACH_REF_ABSOLUTE:
                case ErrorType.ATTACH_REF_RELATIVE:
                    bErr = true;
                    break;

                case ErrorType.NO_REFERENCE:
                case ErrorType.OUT_OF_ORDER:
                case ErrorType.DUPLICATE:
                    if (locType == LocationType.INSTRUMENT)
                        bErr = true;
                    break;

                case ErrorType.NO_SOURCE:
                case ErrorType.INCREMENTAL_SOURCE:
                case ErrorType.THIS:
                    if (locType == LocationType.ATTACHMENT_REF)
                        bErr = true;
                    break;
            }
            #endregion

            return bErr;
        }

        /// <summary>
        /// determines whether an error is in the cross-doc category.
        /// </summary>
        /// <returns></returns>
        public bool IsErrorCrossDoc()
        {
            bool bErr = false;

            if (m_flagType == FlagType.USER)
                return bErr;

            return bErr;
        }

        /// <summary>
        /// determines whether an error is in the non-conforming category.
        /// </summary>
        /// <returns></returns>
        public bool IsErrorNonConforming()
        {
            // A flag with no elements is never non-conforming. This test, unlike the others, does
            // not depend on the flag type.
            if (m_errorList.IsEmpty) return false;
            return ErrorList.Head.Location.Type == LocationType.NON_CONFORMING_PHRASE;
        }

        /// <summary>
        /// Gets the error category this flag corresponds to.
        /// </summary>
        /// <returns></returns>
        public ErrorCategory GetErrorCategory()
        {
            // With no elements there is no location to decide from.
            if (FirstInstance == null)
                return ErrorCategory.Unknown;

            LocationType firstInstanceLoc = FirstInstance.Location.Type;

            // These special cases run before the switch and override it. For example, NO_REFERENCE
            // at an INSTRUMENT location is an unresolved reference, although the switch below
            // would report DefinedTerm.
            if ((ErrorType == ErrorType.WRONG_SECTION_REF) &&
                (firstInstanceLoc == LocationType.DEFINED_TERM))
                return ErrorCategory.DefinedTerm;

            if ((ErrorType == ErrorType.NO_REFERENCE) &&
                    (firstInstanceLoc == LocationType.INSTRUMENT))
                return ErrorCategory.UnresolvedReference;

            if ((ErrorType == ErrorType.NO_SOURCE) &&
                    (firstInstanceLoc == LocationType.DEFINED_TERM ||
                     firstInstanceLoc == LocationType.PROVISION_REF))
            {
                // NO_SOURCE is a defined-term error at a defined term and an unresolved reference
                // at a provision reference. At any other location it falls through to the switch
                // and becomes DefinedTerm.
                return (firstInstanceLoc == LocationType.DEFINED_TERM) ?
                    ErrorCategory.DefinedTerm : ErrorCategory.UnresolvedReference;
            }

            switch (ErrorType)
            {
                case ErrorType.DANGLING_QUOTES:
                case ErrorType.DANGLING_OPEN_PAREN:
                case ErrorType.DANGLING_OPEN_BRACKET:
                case ErrorType.DANGLING_CLOSE_PAREN:
                case ErrorType.DANGLING_CLOSE_BRACKET:
                    return ErrorCategory.Punctuation;

                // These cases fall through to INCONSIS_CAPS, so all of them map to DefinedTerm.
                case ErrorType.OUT_OF_ORDER:
                case ErrorType.NO_REFERENCE:
                case ErrorType.NO_SOURCE:
                case ErrorType.DUPLICATE:
                case ErrorType.NONCAPPED:
                case ErrorType.INCREMENTAL_SOURCE:
                case ErrorType.DIRECTION:

                case ErrorType.INCONSIS_CAPS:
                    return ErrorCategory.DefinedTerm;

                case ErrorType.ATTACH_REF_ABSOLUTE:
                case ErrorType.ATTACH_REF_RELATIVE:
                    return ErrorCategory.UnresolvedReference;

                case ErrorType.ATTACH_NUM_ABSOLUTE:
                case ErrorType.ATTACH_NUM_RELATIVE:
                case ErrorType.INCONSIS_NUM_STYLE:
                case ErrorType.NUMERATION:
                case ErrorType.INCORRECT_CURR_STYLE:
                    return ErrorCategory.Numeration;

                case ErrorType.INVALID_DATE:
                case ErrorType.INCORRECT_WEEKDAY:
                case ErrorType.AMBIGUOUS_DATE:
                    return ErrorCategory.Dates;

                case ErrorType.UNREPRESENTED_PARTY:
                case ErrorType.UNIDENTIFIED_KEY_PARTY:
                    return ErrorCategory.Signature;
            }

            // Types not listed above, such as the jargon and incompletion types, have no category.
            return ErrorCategory.Unknown;
        }

        /// <summary>
        /// methods to deal with the incorrect sections issues.
        /// </summary>
        /// <returns></returns>
        public bool SortInstances()
        {
            // The elements are put in document order first, and SortDTErrors then regroups them.
            // Both steps run before ShouldKeep checks them.
            m_errorList.SortByLocation();

            // at this point if no instance is in the body, we'll
            // remove the flag.
            SortDTErrors();

            return ShouldKeep();
        }

        /// <summary>
        /// sorts list on the basis of order found in doc.
        /// </summary>
        public void SortDTErrors()
        {
            // determine whether this should be --- exit if not...
            if (!IsErrorDefinitions()) return;

            // Order after regrouping: defined-term references first, then other elements, then
            // elements inside a title. Document order is kept within each group.
            ElementList listTitle = new ElementList();
            ElementList listTerms = new ElementList();
            ElementList listUndef = new ElementList();

            foreach (Element elem in m_errorList)
            {
                if (elem.IsWithinTitle())
                {
                    listTitle.Add(elem);
                }
                else if (elem.IsDTLReference)
                {
                    listTerms.Add(elem);
                }
                else
                {
                    listUndef.Add(elem);
                }
            }

            // The original list is emptied before refilling, so each element appears once.
            this.m_errorList.Clear();

            this.m_errorList.CopyFrom(listTerms);
            this.m_errorList.CopyFrom(listUndef);
            this.m_errorList.CopyFrom(listTitle);
        }

        /// <summary>
        /// pops out a string corresponding to this flag into canned text space.
        /// </summary>
        /// <param name="element">Element to be formatted as text.</param>
        /// <param name="text">String to contain the formatted text.</param>
        public void FormatFlagDescription(Element element, out string text)
        {
            // The error type picks a block of 30 ids and the location type picks the entry inside
            // it. The enum values and DESC_MULTIPLIER must stay in step with the FlagDescription
            // keys.
            LoadFlagErrorText((uint)ErrorType * DESC_MULTIPLIER,
                              (uint)element.Location.Type,
                              out text);

            // The text may stay empty if the id is not found. Replacing the marker in an empty
            // string is a no-op.
            InsertElementText(element, ref text);
        }

        /// <summary>
        /// pops out a string corresponding to appropriate errror text.
        /// </summary>
        /// <param name="flagOffset">Default multiplier of the flag error description.</param>
        /// <param name="locType">The type of the location for the error description.</param>
        /// <param name="text">String that will contain the error description.</param>
        public void LoadFlagErrorText(uint flagOffset, uint locType,
                                      out string text)
        {
            // When the id is missing, the result is an empty string and an error is logged. No
            // exception is thrown.
            text = string.Empty;
            uint id = IDS_FIRST_FLAG_DESCRIPTION + flagOffset + locType;
            if (FlagDescription.ContainsKey(id))
            {
                text = FlagDescription[id];
                return;
            }
            Logger.Logger.ErrorFormat("Flag Description id {0} is not found in dictionary; flagOffset: {1}, locType: {2}",
                new object[] { id, flagOffset, locType });
        }
 
        /// <summary>
        /// inserts the element text into the canned text in the appropriate place.
        /// </summary>
        /// <param name="element">Element with the text for insertion as the flag text.</param>
        /// <param name="cannedText">Flag text to which the element text is added.</param>
        public void InsertElementText(Element element, ref string cannedText)
        {
            string elementText;
            // For signature errors, the text is taken in signature form.
            if (ErrorType == ErrorType.UNIDENTIFIED_KEY_PARTY || ErrorType == ErrorType.UNREPRESENTED_PARTY)
            {
                element.GetElementTextForSignature(false, out elementText);
            }
            else
            {
                element.GetElementText(out elementText);
            }
  
            // An embedded provision in the definitions section with no text of its own is shown by
            // its label text instead.
            if (string.IsNullOrEmpty(elementText) && ErrorType == ErrorType.NUMERATION && element is Provision)
            {
                var p = (Provision)element;

                if (p.IsEmbedded && p.IsInDefinitionSection && p.Label != null)
                {
                    p.Label.GetElementText(out elementText);
                }
            }

            if (ErrorType == ErrorType.INCONSIS_NUM_STYLE)
            {
                // The leading "..." is added before substitution, so it appears wherever the
                // marker stands.
                elementText = "..." + elementText;
            }

            // The search is ordinal so that culture rules cannot change where the marker is found.
            int index = cannedText.IndexOf(FORMAT_STRING_ELEMENT, StringComparison.Ordinal);
            while (index != -1)
            {
                cannedText = string.Format("{0}{1}{2}",
                    cannedText.Left(index),
                    elementText,
                    cannedText.Mid(index + FORMAT_STRING_ELEMENT.Length));

                index = cannedText.IndexOf(FORMAT_STRING_ELEMENT, index + (elementText ?? string.Empty).Length, StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// Extracts the type of error from the flag text.
        /// </summary>
        /// <param name="text">Text of the flag.</param>
        /// <returns>Type of the error.</returns>
        public string GetErrorAttribute(string text)
        {
            // The longest key that is a prefix of the text wins. "UNDEFINED IN EXTERNAL DOCUMENT"
            // also starts with "UNDEFINED", so longer keys are tried first.
            foreach (string key in  ErrorAttribute.Keys.OrderByDescending(k => k.Length))
            {
                if(text.StartsWith(key, StringComparison.Ordinal))
                     return ErrorAttribute[key];
            }
            // This is returned when no key is a prefix of the text.
            return "????";
        }

        /// <summary>
        /// common initialization for the constructors.
        /// </summary>
        private void Init()
        {
            m_stillHere = false;

            // The flag is registered on its own location as well as on each element.
            this.Location.ErrorFlag = this;

            foreach (Element elem in m_errorList)
            {
                elem.SetErrorFlag(this);
            }
        }

        /// <summary>
        /// determines whether this flag should be kept.
        /// </summary>
        /// <returns></returns>
        private bool ShouldKeep()
        {
            // The flag is kept only if every element lies in a provision and none contains word
            // code 0. An empty list is kept, because All is true for no items.
            return m_errorList.All(instance => !(instance.Provision == null || instance.ContainsWordCode(0)));
        }
       
        /// <summary>
        /// helper routine to determine whether an error is always an error.
        /// </summary>
        /// <returns></returns>
        private bool IsAlwaysAnError()
        {
            bool bErr = false;

            // USER flags are never "always" errors.
            if (m_flagType == FlagType.USER)
                return bErr;

            // examine error cases.
            switch (ErrorType)
            {
                case ErrorType.DANGLING_QUOTES:
                case ErrorType.DANGLING_OPEN_PAREN:
                case ErrorType.DANGLING_OPEN_BRACKET:
                case ErrorType.DANGLING_CLOSE_PAREN:
                case ErrorType.DANGLING_CLOSE_BRACKET:
                    bErr = true;
                    break;
            }

            return bErr;
        }

        /// <summary>
        /// Determines if the specified flag equals this.
        /// </summary>
        /// <param name="other">Other falg object to compare against.</param>
        /// <returns></returns>
        public bool Equals(Flag other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // The dictionaries are compared by their entries: every flag creates its own instances
            // of the same texts.
            return Equals(other.m_errorType, m_errorType) && Equals(other.m_flagType, m_flagType) 
                    && Equals(other.m_errorList, m_errorList) 
                    && other.m_stillHere.Equals(m_stillHere) && 
                     other.FlagDescription.SequenceEqual(FlagDescription) 
                        && other.ErrorAttribute.SequenceEqual(ErrorAttribute);
        }

        /// <summary>
        /// Gets this objects hash code.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // This combines the same members that Equals(Flag) compares. The multiplier 397
                // spreads each field before XOR, and unchecked lets the product wrap around
                // without an exception.
                int result = m_errorType.GetHashCode();
                result = (result * 397) ^ m_flagType.GetHashCode();
                result = (result * 397) ^ (m_errorList != null ? m_errorList.GetHashCode() : 0);
                result = (result * 397) ^ m_stillHere.GetHashCode();
                result = (result * 397) ^ (FlagDescription != null ? FlagDescription.Count : 0);
                result = (result * 397) ^ (ErrorAttribute != null ? ErrorAttribute.Count : 0);
                return result;
            }
        }

        /// <summary>
        /// property accessors.
        /// </summary>
        public FlagType FlagType
        {
            get { return m_flagType; }
            set { m_flagType = value; }
        }

        public ErrorType ErrorType
        {
            get { return m_errorType; }
            set { m_errorType = value; }
        }

        public ElementList ErrorList
        {
            get { return m_errorList; }
            set { m_errorList = value; }
        }

        public bool StillHere
        {
            get { return m_stillHere; }
            set { m_stillHere = value; }
        }

        /// <summary>
        /// Gets the first instance in this objects list.
        /// Note: For incomplete definition errors there will be no location...so null is returned.
        /// </summary>
        public Element FirstInstance
        {
            get
            {
                // A flag with no elements returns null, and GetErrorCategory then reports Unknown.
                if (ErrorList.IsEmpty)
                    return null;
                return ErrorList.Head;
            }
        }

        /// <summary>
        /// Gets or sets the element that corresponds to the party element.
        /// </summary>
        public Element PartyElement
        {
            get { return m_partyElement; }
            set { m_partyElement = value; }
        }
    }
}
