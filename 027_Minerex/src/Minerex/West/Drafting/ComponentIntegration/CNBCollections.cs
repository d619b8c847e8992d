/*
 * Wraps the portal objects of a case store (repositories, cases, research items, annotations and
 * exhibit links) in data-contract classes whose public properties are copied from those objects
 * when each wrapper is built. Collection classes first fill a raw List<object> from a portal
 * enumerator through CNBUtilities.FillList. They turn that list into a typed wrapper array on
 * first read and keep the array, while TreeItems arrays are rebuilt from the raw list on every
 * access. CNBRepositories loads every repository of a data store and can log into them, CNBRepos
 * wraps those that end up logged in, and each CNBRepo wraps its cases at once. Annotation and
 * exhibit lists record the UID and type name of their parent, which their tree items carry.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

using PortalObjectsLib;
using Minerex.West.DataAccess;

namespace Minerex.West.Drafting.ComponentIntegration
{
    [DataContract, ComVisible(true)]
    public class CNBResearchs
    {
        /// <summary>
        /// The case the research items belong to; it is used again when sorting and by each
        /// CNBResearch wrapper.
        /// </summary>
        public PortalObjectsLib.ICNBCase _case;
        /// <summary>
        /// Raw portal objects in enumeration order; Research, TreeItems and Sort all work from this
        /// list.
        /// </summary>
        public  List<object> _researchs = new List<object>();
        /// <summary>
        /// Maps a research UID to its index in _cnbResearchs; it is built only together with that
        /// array in the Research getter.
        /// </summary>
        public System.Collections.Specialized.ListDictionary _cnbResearchsLookup;

        public CNBResearchs(PortalObjectsLib.ICNBCase iCase)
        {
            _case = iCase;

            // Fills the raw list at construction; no wrappers are built until Research is first
            // read.
            CNBUtilities.FillList(
                            CNBUtilities.GetEnumerator(
                                _case,
                                ECNBContentType.eCNBResearchType),
                            ref _researchs);
        }

        /// <summary>
        /// Cached wrappers; null means not built yet, which Sort relies on to force a rebuild in
        /// the new order.
        /// </summary>
        public CNBResearch[] _cnbResearchs = null;

        [DataMember]
        public CNBResearch[] Research
        {
            get
            {
                // Wrappers and lookup are built once and reused until Sort sets the cache back to
                // null.
                if (_cnbResearchs == null)
                {
                    _cnbResearchsLookup = new System.Collections.Specialized.ListDictionary();
                    _cnbResearchs = new CNBResearch[_researchs.Count];

                    for (int jj = 0; jj < _researchs.Count; ++jj)
                    {
                        _cnbResearchs[jj] = new CNBResearch(_case, _researchs[jj] as PortalObjectsLib.ICNBResearch);
                        // ListDictionary.Add throws ArgumentException on a duplicate key, so two
                        // research items with the same UID make this getter throw.
                        _cnbResearchsLookup.Add( _cnbResearchs[jj].UID, jj );
                    }
                }

                return _cnbResearchs;
            }
        }

        /// <summary>
        /// This refills the raw list in the requested order. TreeItems reads that list directly, so
        /// its order follows the last Sort; the cached wrappers are cleared so Research follows it too.
        /// </summary>
        public void Sort(ECNBSortingField field, ECNBSortingDirection direction)
        {
            CNBUtilities.FillList(
                            CNBUtilities.GetSortedEnumerator(
                                _case,
                                ECNBContentType.eCNBResearchType,
                                field,
                                direction),
                            ref _researchs);
            _cnbResearchs = null;
        }

        public string ObjToJsonString()
        {
            return this.ToJsonString();
        }

        public TreeItem[] _treeItems = null;
        
        public System.Collections.ArrayList GetResearchList()
        {   
            // Reading Research builds the wrapper cache if needed; the returned ArrayList is a new
            // list holding the same wrapper objects.
            return new ArrayList(Research);
        }
        
        public System.Collections.ArrayList GetCategoriesList()
        {   
            var list = new ArrayList();
            // Keeps distinct categories in first-seen order using value equality: research with
            // categories A, B, A gives [A, B].
            foreach(var research in Research )
            {
                var id = research.Category;
                if (!list.Contains(id))
                    list.Add(id);
            }
            return list;
        }
        
        public System.Collections.ArrayList GetResearchCategoryList( string id)
        {   
            var list = new ArrayList();
            foreach(var research in Research )
            {
                var cat = research.Category;
                // String == is an ordinal, case-sensitive match, so a category that differs only
                // in case is not returned.
                if ( cat == id )
                    list.Add(research);
            }
            return list;
        }
        
        public CNBResearch GetResearch( string id )
        {
            // Reading Research fills both _cnbResearchs and _cnbResearchsLookup; after a Sort this
            // rebuilds them in the new order, so the stored indexes match the array.
            if(_cnbResearchs == null)
            {
                var cnbr = Research; // load if neccessary
            }
            
            // ListDictionary returns null for an unknown key, which becomes this exception naming
            // the requested id.
            if( _cnbResearchsLookup[id] == null )
                throw new Exception("Could not access Research "+id);
            return _cnbResearchs[(int)_cnbResearchsLookup[id]];
        }

        #region TreeItems
        
        public TreeItem[] TreeItems
        {
            get
            {
                // Unlike Research, tree items are rebuilt on every read and follow the current
                // order of the raw list.
                _treeItems= new TreeItem[_researchs.Count];

                for (int jj = 0; jj < _researchs.Count; ++jj)
                {
                    // Passes null for the parent id and parent type, whereas annotation and
                    // exhibit items pass their parent's.
                    _treeItems[jj] = 
                        CNBWrapper.GetTreeItem(_researchs[jj] as ICNBResearch, "research", null, null);
                }
                return _treeItems;
            }
        }
       
        public string TreeItemsToJsonString()
        {
            return this.TreeItems.ToJsonString();
        }

        #endregion TreeItems
    }

    [DataContract, ComVisible(true)]
    public class CNBResearch
    {
        ICNBResearch _research;
        PortalObjectsLib.ICNBCase _case;
        CNBAnnotations _cnbAnnotations = null;

        public CNBResearch(ICNBCase iCase, ICNBResearch iResearch)
        {
            _case = iCase;
            _research = iResearch;

            // Values are copied once here, so later changes on the portal object do not show in
            // this wrapper.
            UID = _research.UID;
            Title = _research.Title;
            Type = _research.type;
            DateTime = _research.Date;
            Author = _research.Author;
            HasDate = _research.HasDate;
            HasOCR = _research.HasOCR;
            Category = _research.Category;

            // NOTE: If you are adding additional properties to the object, you HAVE to add it below

            Comments = _research.Comments;
            HasKeyCiteFlagDate = _research.HasKeyCiteFlagDate;
            HasRequestDate = _research.HasRequestDate;
            KeyCiteFlagStatus = _research.KeyCiteFlagStatus;
            KeyCiteFlagUpdated = _research.KeyCiteFlagUpdated;
            RequestDate = _research.RequestDate;
            WestlawDatabase = _research.WestlawDatabase;
            WestlawResearchEvent = _research.WestlawResearchEvent;
        }
        [DataMember]
        public DateTime RequestDate { get; set; }

        [DataMember]
        public string WestlawDatabase { get; set; }

        [DataMember]
        public string WestlawResearchEvent { get; set; }

        [DataMember]
        public bool HasRequestDate { get; set; }

        [DataMember]
        public string KeyCiteFlagStatus { get; set; }

        [DataMember]
        public DateTime KeyCiteFlagUpdated { get; set; }

        [DataMember]
        public string Category { get; set; }

        [DataMember]
        public string Comments { get; set; }

        [DataMember]
        public bool HasKeyCiteFlagDate { get; set; }

        [DataMember]
        public string UID { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public DateTime DateTime { get; set; }

        [DataMember]
        public string Author { get; set; }

        [DataMember]
        public bool HasDate { get; set; }

        [DataMember]
        public bool HasOCR { get; set; }

        public string ObjToJsonString()
        {
            return this.ToJsonString();
        }

        public string FormatDateTime(string format)
        {
            System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US", false);
            System.Globalization.DateTimeFormatInfo dtfi = provider.DateTimeFormat;
            return this.DateTime.ToString(format, dtfi);
        }

        public CNBAnnotations Annotations
        {
            get
            {
                if (_cnbAnnotations == null)
                {
                    // Looks the research up again in the case by UID rather than using the stored
                    // _research; the resulting annotation list is cached for this wrapper.
                    var iResearch = (PortalObjectsLib.ICNBResearch)_case.Find(PortalObjectsLib.ECNBContentType.eCNBResearchType, UID);
                    _cnbAnnotations = new CNBAnnotations(iResearch, "research");
                }

                return _cnbAnnotations;
            }
        }

        #region TreeItems
        private TreeItem[] _treeItems = null;
        
        public TreeItem[] TreeItems
        {
            get
            {
                
                // A single tree item carrying only the annotation count, with this research's UID
                // and "research" as its parent. Reading it loads Annotations on first use.
                _treeItems = new TreeItem[1];
                
                _treeItems[0] = 
                        CNBWrapper.GetTreeItem(
                            this.Annotations._annotations.Count,
                            "annotations",
                            this.UID,
                            "research"
                        );
                
                return _treeItems;
            }
        }
       
        public string TreeItemsToJsonString()
        {
            return this.TreeItems.ToJsonString();
        }

        #endregion TreeItems
    }


    [DataContract, ComVisible(true)]
    public class CNBAnnotations
    {
        /// <summary>
        /// Wrapper cache for Annotation; it is null until first read or until null is assigned
        /// through the setter.
        /// </summary>
        public CNBAnnotation[] _cnbAnnotations = null;
        public  List<object> _annotations = new List<object>();

        public CNBAnnotations(Object o, string type)
        {
            // The type name picks the enumerator and becomes _pType; an unmatched name leaves the
            // list empty and both _pId and _pType null.
            switch (type)
            {
                case "transcript":
                    CNBUtilities.FillList(
                        CNBUtilities.GetTranscriptEnumeratorForAnnotations(o as PortalObjectsLib.ICNBTranscript, ECNBContentType.eCNBAnnotationType),
                        ref _annotations);
                            // The parent's UID and type name are kept so that every tree item can
                            // refer back to the parent.
                            _pId = (o as PortalObjectsLib.ICNBTranscript).UID;
                            _pType = "transcript";
                    break;
                case "document":
                    CNBUtilities.FillList(
                        CNBUtilities.GetDocumentEnumeratorForAnnotations(o as PortalObjectsLib.ICNBDocument,ECNBContentType.eCNBAnnotationType),
                        ref _annotations);
                            _pId = (o as PortalObjectsLib.ICNBDocument).UID;
                            _pType = "document";
                    break;
                case "pleading":
                    CNBUtilities.FillList(
                        CNBUtilities.GetPleadingEnumeratorForAnnotations(o as PortalObjectsLib.ICNBPleading,ECNBContentType.eCNBAnnotationType),
                        ref _annotations);
                            _pId = (o as PortalObjectsLib.ICNBPleading).UID;
                            _pType = "pleading";
                    break;
                case "research":
                    CNBUtilities.FillList(
                        CNBUtilities.GetResearchEnumeratorForAnnotations(o as PortalObjectsLib.ICNBResearch,ECNBContentType.eCNBAnnotationType),
                        ref _annotations);
                            _pId = (o as PortalObjectsLib.ICNBResearch).UID;
                            _pType = "research";
                    break;
            }
        }

        [DataMember]
        public CNBAnnotation[] Annotation
        {
            get
            {
                // Built once from the raw list; an array assigned through the setter replaces it
                // and is returned unchanged.
                if (_cnbAnnotations == null)
                {
                    _cnbAnnotations = new CNBAnnotation[_annotations.Count];

                    for (int jj = 0; jj < _annotations.Count; ++jj)
                    {
                        _cnbAnnotations[jj] = new CNBAnnotation(_annotations[jj] as PortalObjectsLib.ICNBAnnotation);
                    }
                }

                return _cnbAnnotations;
            }
            set { _cnbAnnotations = value; }
        }

        public string ObjToJsonString()
        {
            return this.ToJsonString();
        }

        public ArrayList GetAnnotationList()
        {
            var list = new ArrayList();
            // Copies the wrapper references from Annotation into a new ArrayList, building the
            // wrappers first if needed.
            list.AddRange(this.Annotation);
            return list;
        }
        
        public int Count
        {
            get
            {
                // Counts the raw portal objects, so it builds no wrappers and is unaffected by an
                // array assigned through Annotation.
                return _annotations.Count;
            }
        }

        #region TreeItems
        private TreeItem[] _treeItems = null;
        string _pId;
        string _pType;
        
        public TreeItem[] TreeItems
        {
            get
            {
                // Rebuilt on each read; every item carries the parent id and type saved by the
                // constructor.
                _treeItems = new TreeItem[_annotations.Count];
                for (int i = 0; i < _annotations.Count; ++i)
                {
                    _treeItems[i] = 
                        CNBWrapper.GetTreeItem(
                            _annotations[i] as ICNBAnnotation,
                            "annotation",
                            _pId,
                            _pType);
                }

                return _treeItems;
            }
        }
       
        public string TreeItemsToJsonString()
        {
            return this.TreeItems.ToJsonString();
        }
        #endregion TreeItems
    }

    [DataContract, ComVisible(true)]
    public class CNBAnnotation
    {
        ICNBAnnotation _annotation;

        public CNBAnnotation(PortalObjectsLib.ICNBAnnotation annotation)
        {
            // The annotation's fields are copied once here; the stored reference is not read again
            // by the members shown.
            _annotation = annotation;

            UID = annotation.UID;
            HighlightColor = annotation.HighlightColor;
            PreviewText = annotation.PreviewText;
            PreviewStartPos = annotation.PreviewStartPos;
            PreviewEndPos = annotation.PreviewEndPos;
        }

        [DataMember]
        public string UID { get; set; }

        [DataMember]
        public string HighlightColor { get; set; }

        [DataMember]
        public string PreviewText { get; set; }

        [DataMember]
        public int PreviewStartPos { get; set; }

        [DataMember]
        public int PreviewEndPos { get; set; }

        public string ObjToJsonString()
        {
            return this.ToJsonString();
        }
    }

    [DataContract, ComVisible(true)]
    public class CNBExhibits
    {
        public CNBExhibit[] _cnbExhibits = null;
        public  List<object> _exhibits = new List<object>();

        public CNBExhibits(Object o, string type)
        {
            // Only the transcript parent type is handled; any other type leaves the exhibit list
            // empty and the parent fields null.
            switch (type)
            {
                case "transcript":
                    CNBUtilities.FillList(
                        CNBUtilities.GetTranscriptEnumeratorForExhibits(o as PortalObjectsLib.ICNBTranscript, ECNBContentType.eCNBExhibitLinkType),
                        ref _exhibits);
                            _pId = (o as PortalObjectsLib.ICNBTranscript).UID;
                            _pType = "transcript";
                    break;
            }
        }

        [DataMember]
        public CNBExhibit[] Exhibit
        {
            get
            {
                // Built once from the raw list and cached, as for annotations; the setter can
                // replace the array.
                if (_cnbExhibits == null)
                {
                    _cnbExhibits = new CNBExhibit[_exhibits.Count];

                    for (int jj = 0; jj < _exhibits.Count; ++jj)
                    {
                        _cnbExhibits[jj] = new CNBExhibit(_exhibits[jj] as PortalObjectsLib.ICNBExhibitLink);
                    }
                }

                return _cnbExhibits;
            }
            set { _cnbExhibits = value; }
        }

        public string ObjToJsonString()
        {
            return this.ToJsonString();
        }

        public ArrayList GetExhibitList()
        {
            return new ArrayList( Exhibit );
        }
        
        public int ExhibitGroupCount
        {
            get
            {
                // Counts runs of consecutive exhibits with the same DocumentTitle, not distinct
                // titles: titles A, A, B, A give 3. Because the starting value is an empty string,
                // leading exhibits with an empty title start no group.
                var ii = 0;
                var dt = "";
                foreach(var x in Exhibit)
                {
                    if( x.DocumentTitle != dt)
                    {
                        ii++;
                        dt = x.DocumentTitle;
                    }
                }
                return ii;
            }
        }
        
        public int Count
        {
            get
            {
                // Raw object count; no wrappers are built.
                return _exhibits.Count;
            }
        }

        #region TreeItems
        private TreeItem[] _treeItems = null;
        string _pId;
        string _pType;

        public TreeItem[] TreeItems
        {
            get
            {
                _treeItems = new TreeItem[_exhibits.Count];
                for (int i = 0; i < _exhibits.Count; ++i)
                {
                    _treeItems[i] = 
                        CNBWrapper.GetTreeItem(
                            _exhibits[i] as ICNBExhibitLink,
                            "exhibit",
                            _pId,
                            _pType);
                }

                return _treeItems;
            }
        }
       
        public string TreeItemsToJsonString()
        {
            return this.TreeItems.ToJsonString();
        }
        #endregion TreeItems
    }

    [DataContract, ComVisible(true)]
    public class CNBExhibit
    {
        ICNBExhibitLink _exhibit;

        public CNBExhibit(PortalObjectsLib.ICNBExhibitLink exhibit)
        {
            _exhibit = exhibit;

            // Copies the link's fields once, including the title and UID of the document it points
            // to.
            UID = exhibit.UID;
            HighlightColor = exhibit.HighlightColor;
            PreviewText = exhibit.PreviewText;
            PreviewStartPos = exhibit.PreviewStartPos;
            PreviewEndPos = exhibit.PreviewEndPos;
            DocumentTitle = exhibit.DocumentTitle;
            DocumentUID = exhibit.DocumentUID;
        }

        [DataMember]
        public string UID { get; set; }

        [DataMember]
        public string HighlightColor { get; set; }

        [DataMember]
        public string PreviewText { get; set; }

        [DataMember]
        public int PreviewStartPos { get; set; }

        [DataMember]
        public int PreviewEndPos { get; set; }

        [DataMember]
        public string DocumentTitle { get; set; }

        [DataMember]
        public string DocumentUID { get; set; }

        public string ObjToJsonString()
        {
            return this.ToJsonString();
        }
    }

    public class CNBCaseContent
    {
        string mCaseName;
        List<object> mTranscripts;
        List<object> mDocuments;
        List<object> mPleadings;
        List<object> mResearch;
        List<object> mKeyFacts;
        List<object> mCharacters;

        public CNBCaseContent(PortalObjectsLib.ICNBCase oCNBCase)
        {
            // The lists are created before the null check, so ToString still works for a null
            // case, printing empty sections and no case name.
            mTranscripts = new List<object>();
            mDocuments = new List<object>();
            mPleadings = new List<object>();
            mResearch = new List<object>();
            mKeyFacts = new List<object>();
            mCharacters = new List<object>();

            if (oCNBCase == null)
            {
                return;
            }

            mCaseName = oCNBCase.Name;

            // Every content type is enumerated on the name field in ascending order, so ToString
            // shows the first five in that order.
            CNBUtilities.FillList(
                            Enumerate(oCNBCase, ECNBContentType.eCNBTranscriptType), 
                            ref mTranscripts);
            CNBUtilities.FillList( 
                            Enumerate(oCNBCase, ECNBContentType.eCNBDocumentType), 
                            ref mDocuments);
            CNBUtilities.FillList( 
                            Enumerate(oCNBCase, ECNBContentType.eCNBPleadingType), 
                            ref mPleadings);
            CNBUtilities.FillList( 
                            Enumerate(oCNBCase, ECNBContentType.eCNBResearchType), 
                            ref mResearch);
            CNBUtilities.FillList( 
                            Enumerate(oCNBCase, ECNBContentType.eCNBKeyFactType), 
                            ref mKeyFacts);
            CNBUtilities.FillList( 
                            Enumerate(oCNBCase, ECNBContentType.eCNBCharacterType), 
                            ref mCharacters);
        }

        public override string ToString()
        {
            // Sections are appended in a fixed order separated by blank lines, with characters
            // last.
            string content = "Content in " + mCaseName + " case\n\n";

            content += DocumentContent<PortalObjectsLib.ICNBTranscript>("Transcripts",mTranscripts);
            content += DocumentContent<PortalObjectsLib.ICNBDocument>("\n\nDocuments", mDocuments);
            content += DocumentContent<PortalObjectsLib.ICNBPleading>("\n\nPleadings", mPleadings);
            content += DocumentContent<PortalObjectsLib.ICNBResearch>("\n\nResearch",mResearch);
            content += DocumentContent<PortalObjectsLib.ICNBKeyFact>("\n\nKey Facts",mKeyFacts);
            content += CharacterContent(mCharacters);
            
            return content;
        }

        string DocumentContent<T>(string title, List<object> entryList)
        {
            string result = title + "\n";
            // Lists at most five entries: with 12 transcripts only entries 0 to 4 appear, and with
            // none only the title line is produced.
            int numToList = Math.Min(5, entryList.Count);

            for (int ii = 0; ii < numToList; ++ii)
            {
                // Appends the Title and then the UID text as CNBUtilities.StringProperty produces
                // it for type T.
                result += CNBUtilities.StringProperty<T>(entryList[ii], "Title");
                result += CNBUtilities.StringProperty<T>(entryList[ii], "UID");
            }

            return result;
        }


        string CharacterContent(List<object> entryList)
        {
            string result = "\n\nCharacters\n";
            int numToList = Math.Min(5, entryList.Count);

            for (int ii = 0; ii < numToList; ++ii)
            {
                // Each character entry is cast to ICNBCharacter and printed as last name followed
                // by first name.
                PortalObjectsLib.ICNBCharacter oChar = entryList[ii] as PortalObjectsLib.ICNBCharacter;
                result += "Name:"+oChar.LastName+" "+oChar.FirstName+"\n";
            }

            return result;
        }

        private ICNBEnumerator Enumerate(PortalObjectsLib.ICNBCase oCNBCase, ECNBContentType type)
        {
            return oCNBCase.Enumerate(type, ECNBSortingField.eCNBNameSortField, ECNBSortingDirection.eCNBAscendingSort);
        }
    }

    [DataContract]
    public class CNBCases
    {
        PortalObjectsLib.ICNBRepository _repo;
        List<object> _cases = new List<object>();

        [DataMember]
        public CNBCase[] Case { get; set; }

        [DataMember]
        public string RepoUID { get; set; }

        public CNBCases(PortalObjectsLib.ICNBRepository repo)
        {
            _repo = repo;
            // The UID is read immediately, so a null repository throws here.
            RepoUID = _repo.UID;


            // Cases arrive sorted by name ascending, and a CNBCase wrapper is built for each one
            // right away, so constructing this object enumerates every case of the repository.
            ICNBEnumerator enumerator = repo.Cases(ECNBSortingField.eCNBNameSortField,
                                                    ECNBSortingDirection.eCNBAscendingSort);
            CNBUtilities.FillList(enumerator, ref _cases);

            Case = new CNBCase[_cases.Count];
            for (int ii = 0; ii<_cases.Count; ii++)
            {
                Case[ii] = new CNBCase(_cases[ii] as PortalObjectsLib.ICNBCase);
            }
            
        }

        public PortalObjectsLib.ICNBCase FirstCase()
        {
            // Returns the first case in name order, or null when the repository has no cases.
            if (_cases.Count > 0)
            {
                object oCase = _cases[0]; //--- The first object to return
                return oCase as PortalObjectsLib.ICNBCase;
            }

            return null; //--- Nothing to return
        }

        public override string ToString() 
        {
            string list = "Cases found inside \"" + _repo.Name + "\"\n\n";

            foreach (PortalObjectsLib.ICNBCase oCNBCase in _cases)
            {
            list = list + "Name: " + oCNBCase.Name + "\nMatter Number:" + oCNBCase.MatterNumber  + 
                                                          "\nUID" + oCNBCase.UID + "\n\n";
          }
          return list;
        }
    }

    [DataContract, ComVisible(true)]
    public class CNBRepo
    {
        private PortalObjectsLib.ICNBRepository _repo;

        public CNBRepo(PortalObjectsLib.ICNBRepository repo)
        {
            _repo = repo;
            // The properties are a snapshot taken at construction; IsLoggedIn and SessionID are
            // not refreshed if the repository later logs in or out.
            this.UID = repo.UID;
            this.Name = repo.Name;
            this.Type = (int)repo.type;
            this.HasSavedCredentials = repo.HasSavedCredentials;
            this.IsLoggedIn = repo.IsLoggedIn;
            this.RequiresAD = repo.RequiresAD;
            this.ServerName = repo.ServerName;
            this.SessionID = repo.SessionID;
            // Builds the case list eagerly, so creating a CNBRepo enumerates and wraps all of its
            // repository's cases.
            this.Cases = new CNBCases(_repo);
        }

        public ICNBRepository Repo
        {
            get { return _repo; }
        }

        [DataMember]
        public string UID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int Type { get; set; }

        [DataMember]
        public bool HasSavedCredentials { get; set; }

        [DataMember]
        public bool IsLoggedIn { get; set; }

        [DataMember]
        public bool RequiresAD { get; set; }

        [DataMember]
        public string ServerName { get; set; }

        [DataMember]
        public string SessionID { get; set; }

        [DataMember]
        public CNBCases Cases { get; set; }

    }

    [
    DataContract,
    ComVisible(true)
    ]
    public class CNBRepos
    {
        private CNBRepositories _repositories;

        public CNBRepos(CNBRepositories repositories)
        {
            _repositories = repositories;

            // Reading AutoLoginRepos runs AutoLogin if it has not run yet, so building this object
            // may connect repositories with saved credentials. Only repositories logged in
            // afterwards are wrapped.
            var repos = _repositories.AutoLoginRepos;
            Repo = new CNBRepo[repos.Count];
            int n = 0;
            // n follows the loop position, so repos[n] is the same element as r.
            foreach (object r in repos)
            {
                Repo[n] = new CNBRepo(repos[n] as PortalObjectsLib.ICNBRepository);
                n++;
            }
        }


        /// <summary>
        /// Determing if the Content is licensed
        /// </summary>
        /// <param name="contentType"></param>
        /// <returns></returns>
        public bool IsContentLicensed(int contentType)
        {
            // The int is cast to ECNBContentType without a range check and passed to the data
            // store.
            return _repositories._dataStore.IsContentLicensed((ECNBContentType)contentType);
        }

        /// <summary>
        /// Determing if the Report is licensed
        /// </summary>
        /// <param name="reportType"></param>
        /// <returns></returns>
        public bool IsReportLicensed(int reportType)
        {
            return _repositories._dataStore.IsReportLicensed((ECNBReportType) reportType );
        }

        /// <summary>
        /// Array of Repos
        /// </summary>
        [DataMember]
        public CNBRepo[] Repo { get; set; }
    }

    public class CNBRepositories
    {
        /// <summary>
        /// The data store is kept internal so CNBRepos can ask it about licences.
        /// </summary>
        internal PortalObjectsLib.ICNBDataStore _dataStore;
        /// <summary>
        /// Every repository the data store lists, filled once by the constructor.
        /// </summary>
        List<object> _repos;
        /// <summary>
        /// Null until AutoLogin first runs; AutoLoginRepos uses null to decide whether to run it.
        /// </summary>
        private List<object> _autoLoginRepos;

        public List<object> Repos
        {
            get { return _repos; }
        }

        public List<object> AutoLoginRepos
        {
            get
            {
                if (_autoLoginRepos == null)
                    AutoLogin();

                return _autoLoginRepos;
            }
        }
        public CNBRepositories(PortalObjectsLib.ICNBDataStore dataStore)
        {
            _dataStore = dataStore;
            _repos = new List<object>();
            _autoLoginRepos = null;
            // Repositories are loaded at construction, but no connection or login happens until
            // AutoLogin or AutoLoginRepos is used.
            LoadRepositories();
        }

        public void AutoLogin()
        {
            // Each call starts a new list, so running AutoLogin again replaces the previous
            // result.
            _autoLoginRepos = new List<object>();

            //--- Lets do a simple loop to connect
            for (int ii = 0; ii < _repos.Count; ++ii)
            {
                var oRepo = _repos[ii] as ICNBRepository;

                // Only repositories with saved credentials are connected and auto-logged in. A
                // failure is ignored so one repository does not stop the others, and any
                // repository already logged in is still added below.
                if (oRepo.HasSavedCredentials)
                {
                    try
                    {
                        oRepo.Connect();
                        oRepo.AutoLogin();
                    }
                    catch (Exception)
                    {  //--- swallow the exception....this is ok
                    }
                }

                // if login succeed for current repo , add current repo in the list
                if (oRepo.IsLoggedIn)
                    _autoLoginRepos.Add(oRepo);
            }
            
        }

        public void Login(PortalObjectsLib.ICNBRepository repo, string user, string password)
        {
            try
            {
                // Does nothing for a repository that is already logged in. Errors from Connect or
                // Login are written to the console and not rethrown, so callers learn the outcome
                // only from repo.IsLoggedIn.
                if (!repo.IsLoggedIn)
                {
                    repo.Connect();
                    repo.Login(user, password);
                    return;
                }
            }
            catch (Exception e)
            {
                System.Console.Write("Login Failed " + e.ToString());
                return;
            }
        }


        public override string ToString()
        {
            string list = "Repositories found in the dataStore\n\n"; 

            foreach(object repo in _repos)
            {
                PortalObjectsLib.ICNBRepository oRepo = repo as PortalObjectsLib.ICNBRepository;
                list = list + "Name: " + oRepo.Name +"\nServer Name:"+oRepo.ServerName+"\nUID"+oRepo.UID+"\n\n";
            }
            return list;
        }

        public PortalObjectsLib.ICNBRepository FindRepository(PortalObjectsLib.eCNBRepositoryType repoType)
        {
            // Returns the first repository of the requested type in data-store order, or null when
            // there is none.
            foreach(object repo in _repos)
            {
                var oRepo = repo as PortalObjectsLib.ICNBRepository;
                if (oRepo.type == repoType)
                {
                    return oRepo;                    
                }
            }

            return null;
        }

        //--- PRVIATE ---

        /// <summary>
        /// Function to Load up all the repostories in the dataStore
        /// </summary>
        private void LoadRepositories()
        {
            // With a null data store the list stays empty and only a debug message is written.
            if (_dataStore != null)
            {
                //--- Lets enumerate and read the repositories object
                ICNBEnumerator enumerator = _dataStore.Repositories();
                CNBUtilities.FillList(enumerator, ref _repos);
            }
            else
                System.Diagnostics.Debug.WriteLine("dataStore object in LoadRepositories is null!");
        }


        }

}
