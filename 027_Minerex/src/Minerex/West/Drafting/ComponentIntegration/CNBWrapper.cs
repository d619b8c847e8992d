/*
 * Exposes a Case Notebook data store to COM callers, mostly as JSON strings or null. PopulateRepos
 * creates the store object from a fixed class id once, initializes it with a value from Config and
 * caches the wrapped repository list in _repos. Lookups go through it: FindRepo and FindCase pick
 * and cache the current repository and case, and the Get methods serialize that selection or one
 * of the collections under it. The selection is kept in instance fields, so each call may replace
 * the repository and case picked by the previous call. GetTreeItem is a static builder of TreeItem
 * nodes, and TreeItem and TreeItemData are the data contracts for those nodes.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using PortalObjectsLib;
using System.Runtime.InteropServices;
using Minerex.West.DataAccess;
using Minerex.West.DraftingAssistant.Utilities;

namespace Minerex.West.Drafting.ComponentIntegration
{
    /// <summary>
    /// ComVisible exposes the public members to COM clients; most of them return a JSON string, or
    /// null when the requested repository, case or item is not found.
    /// </summary>
    [ComVisible(true)]
    public class CNBWrapper
    {
        /// <summary>
        /// Created once by PopulateRepos and reused afterwards; nothing in this class clears it.
        /// </summary>
        private CNBRepos _repos;
        /// <summary>
        /// _repo and _case form the current selection. FindRepo keeps _repo and clears _case when
        /// the repository changes, FindCase sets or clears both together, and GetCNBCase replaces
        /// _case under the found repository.
        /// </summary>
        private CNBRepo _repo;
        private CNBCase _case;
        /// <summary>
        /// These four fields hold the last collection taken from _case by GetHeadersData or
        /// GetChildrenData.
        /// </summary>
        private CNBTranscripts _transcripts;
        private CNBDocuments _documents;
        private CNBPleadings _pleadings;
        private CNBResearchs _researchs;

        /// <summary>
        /// Starts as true, but every read of the getter overwrites it before returning.
        /// </summary>
        private bool _bCNBInstalled = true;
         public bool CNBInstalled {
            get
            {
                try {
                    // Cleared first so that any exception before the final assignment leaves the
                    // getter returning false.
                    _bCNBInstalled = false;
                    
                    // Population only runs while no repository is selected; once _repo is set, the
                    // getter reports true without touching the store.
                    if (_repo == null)
                    {
                        PopulateRepos();
                    }
                    _bCNBInstalled = true;
                } catch (DllNotFoundException) {
                    //error occurs if user installed Drafting Assistant but not CNB
                    //just return the default _bCNBInstalled = false;
                } catch (Exception e)
                {
                    // Any other failure is logged and the getter still returns false.
                    DraftingLog.Instance.LogError("Error trying to populate repository.", e);
                }
                return _bCNBInstalled;
            }
             
            // A value set here lasts only until the next read, which recomputes it.
            set { _bCNBInstalled = value; }
         }

        /// <summary>
        /// Creates a fresh store instance on each call, separate from the one cached by
        /// PopulateRepos and without calling Init. It logs and returns null if creating the
        /// instance or reading the version fails.
        /// </summary>
        public String GetCNBVersion()
        {
            string cnbVersion = null;
            try
            {
                ICNBDataStore oCNBDataStore = (ICNBDataStore)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("85AC7279-A20C-4902-9795-0F388C702422")));
                cnbVersion = oCNBDataStore.ReleaseVersion();
                
            }
            catch (Exception e)
            {
                DraftingLog.Instance.LogError("Error trying to read CNB version number.", e);
            }
            return cnbVersion;
        }

        /// <summary>
        /// Exceptions from PopulateRepos reach the caller rather than producing null, because
        /// _repos is only assigned after a successful build.
        /// </summary>
        public CNBRepos GetCNBRepos()
        {
            PopulateRepos();
            if (_repos != null)
            {
                return _repos;
            }
            return null;
        }

        public string GetRepos()
        {
            PopulateRepos();
            if (_repos != null)
            {
                return _repos.ToJsonString<CNBRepos>();
            }
            return null;
        }

        /// <summary>
        /// Returns null when no repository's UID equals id.
        /// </summary>
        public string GetRepo(string id)
        {
            FindRepo(id);
            if (_repo != null)
            {
                return _repo.ToJsonString<CNBRepo>();
            }
            return null;
        }

        /// <summary>
        /// Keeps the cached repository when its UID already equals id. Otherwise it clears the
        /// selection and scans the whole list. The loop does not break, so if two repositories
        /// share a UID the last one wins; with no match _repo stays null.
        /// </summary>
        public void FindRepo(string id)
        {
            if (_repo == null || _repo.UID != id)
            {
                _repo = null;
                // The case belonged to the previous repository, so it is dropped along with it.
                _case = null;
                PopulateRepos();
                if (_repos != null)
                {
                    foreach (CNBRepo tmpRepo in _repos.Repo)
                    {
                        if (tmpRepo.UID == id) _repo = tmpRepo;
                    }
                }
            }
        }

        /// <summary>
        /// Searches every repository's store for a case with this id and stops at the first hit,
        /// making that repository current as well. A cached case with the same UID skips the
        /// search. Because both fields are cleared before searching, a miss leaves _repo and _case
        /// null even if a repository was selected before.
        /// </summary>
        public void FindCase(string id)
        {
            if (_case == null || _case.UID != id)
            {
                _repo = null;
                _case = null;
                PopulateRepos();
                if (_repos != null)
                {
                    ICNBCase oICNBCase;
                    foreach (CNBRepo tmpRepo in _repos.Repo)
                    {
                        // Find returns an object that is cast to ICNBCase; null means this
                        // repository does not hold the case.
                        oICNBCase = (ICNBCase)tmpRepo.Repo.Find(ECNBContentType.eCNBCaseType, id);
                        if (oICNBCase != null)
                        {
                            _case = new CNBCase(oICNBCase);
                            _repo = tmpRepo;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// type is the numeric value of ECNBContentType. For example, passing
        /// (int)ECNBContentType.eCNBDocumentType with a document UID returns that document wrapped
        /// in CNBDocument as JSON. The result is null when the case or item is not found.
        /// </summary>
        public string GetItem(string repoId, string caseId, int type, string id)
        {
            FindCase(caseId);
            if (_case != null)
            {
                // Any int converts to the enum without a check; a value with no branch in the
                // switch below ends in the null return.
                ECNBContentType cType = (ECNBContentType)type;
                object oItem = _case.Case.Find(cType, id);
                if (oItem != null)
                {
                    switch (cType)
                    {
                        // Transcript, document, pleading and research wrappers also take the
                        // owning case; annotation and exhibit wrappers are built from the item
                        // alone.
                        case ECNBContentType.eCNBTranscriptType:
                            CNBTranscript transcript = new CNBTranscript(_case.Case, (ICNBTranscript)oItem);
                            return transcript.ToJsonString<CNBTranscript>();
                        case ECNBContentType.eCNBDocumentType:
                            CNBDocument document = new CNBDocument(_case.Case, (ICNBDocument)oItem);
                            return document.ToJsonString<CNBDocument>();
                        case ECNBContentType.eCNBPleadingType:
                            CNBPleading pleading = new CNBPleading(_case.Case, (ICNBPleading)oItem);
                            return pleading.ToJsonString<CNBPleading>();
                        case ECNBContentType.eCNBResearchType:
                            CNBResearch research = new CNBResearch(_case.Case, (ICNBResearch)oItem);
                            return research.ToJsonString<CNBResearch>();
                        case ECNBContentType.eCNBAnnotationType:
                            CNBAnnotation annotation = new CNBAnnotation((ICNBAnnotation)oItem);
                            return annotation.ToJsonString<CNBAnnotation>();
                        case ECNBContentType.eCNBExhibitLinkType:
                            CNBExhibit exhibit = new CNBExhibit((ICNBExhibitLink)oItem);
                            return exhibit.ToJsonString<CNBExhibit>();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Serializes all cases of the selected repository through CNBCases; returns null when
        /// repoID matches no repository.
        /// </summary>
        public string GetCases(string repoID)
        {
            PopulateRepos();
            FindRepo(repoID);
            if (_repo != null)
            {
                CNBCases cases = new CNBCases(_repo.Repo);
                return cases.ToJsonString<CNBCases>();
            }
            return null;
        }

        /// <summary>
        /// Unlike FindCase, this searches only the repository named by repoId and does not reuse a
        /// cached case with the same id. _case is cleared before the search, and FindRepo has
        /// already cleared it when no repository matches, so a miss on either the repository or the
        /// case returns null.
        /// </summary>
        public CNBCase GetCNBCase(string id, string repoId)
        {
            FindRepo(repoId);
            if (_repo != null)
            {
                _case = null;
                ICNBCase iCase = (ICNBCase)_repo.Repo.Find(ECNBContentType.eCNBCaseType, id);
                if (iCase != null)
                {
                    _case = new CNBCase(iCase);
                }
            }
            return _case;
        }

        /// <summary>
        /// The case is looked up across all repositories, so the repository selection follows
        /// whichever repository holds it.
        /// </summary>
        public string GetCase(string id)
        {
            FindCase(id);
            return _case.ToJsonString<CNBCase>();
        }

        /// <summary>
        /// Each collection getter takes a case id, reselects through FindCase and serializes one
        /// collection property of the case, returning null when no repository holds that case.
        /// </summary>
        public string GetTranscripts(string id)
        {
            FindCase(id);
            if (_case != null)
            {
                return _case.Transcripts.ToJsonString<CNBTranscripts>();
            }
            return null;
        }

        public string GetTranscript(string caseId, string id)
        {
            FindCase(caseId);
            if (_case != null)
            {
                return _case.Transcripts.ToJsonString<CNBTranscripts>();
            }
            return null;
        }

        public string GetPleadings(string id)
        {
            FindCase(id);
            if (_case != null)
            {
                return _case.Pleadings.ToJsonString<CNBPleadings>();
            }
            return null;
        }

        public string GetDocuments(string id)
        {
            FindCase(id);
            if (_case != null)
            {
                return _case.Documents.ToJsonString<CNBDocuments>();
            }
            return null;
        }

        public string GetResearchs(string id)
        {
            FindCase(id);
            if (_case != null)
            {
                return _case.Researchs.ToJsonString<CNBResearchs>();
            }
            return null;
        }

        /// <summary>
        /// id is the case UID, pId is the UID of an item in that case, and pType names the
        /// collection the item lives in. The result is that item's tree-item JSON.
        /// </summary>
        public string GetHeadersData(string id, string pId, string pType)
        {
            FindCase(id);
            if (_case == null)
            {
                return null;
            }
            // pType must match these lower-case literals exactly, the same strings GetTreeItem
            // writes into TreeItemData.type; any other value returns null.
            switch (pType)
            {
                case "transcript":
                    _transcripts = _case.Transcripts;
                    CNBTranscript transcript = _transcripts.GetTranscript(pId);
                    return transcript.TreeItemsToJsonString();
                case "document":
                    _documents = _case.Documents;
                    CNBDocument document = _documents.GetDocument(pId);
                    return document.TreeItemsToJsonString();
                case "pleading":
                    _pleadings = _case.Pleadings;
                    CNBPleading pleading = _pleadings.GetPleading(pId);
                    return pleading.TreeItemsToJsonString();
                case "research":
                    _researchs = _case.Researchs;
                    CNBResearch research = _researchs.GetResearch(pId);
                    return research.TreeItemsToJsonString();
            }
            return null;
        }

        /// <summary>
        /// childType picks a child list of the item. "annotations" is handled for all four parent
        /// types, while "exhibits" is handled only for transcripts.
        /// </summary>
        public string GetChildrenData(string id, string pId, string pType, string childType)
        {
            FindCase(id);
            if (_case == null)
            {
                return null;
            }
            switch (pType)
            {
                case "transcript":
                    _transcripts = _case.Transcripts;
                    CNBTranscript transcript = _transcripts.GetTranscript(pId);
                    switch (childType)
                    {
                        case "annotations":
                            CNBAnnotations transAnnots = transcript.Annotations;
                            return transAnnots.TreeItemsToJsonString();
                        case "exhibits":
                            CNBExhibits transExhibits = transcript.Exhibits;
                            return transExhibits.TreeItemsToJsonString();
                    }
                    // An unmatched childType breaks out here and ends in the null return at the
                    // bottom.
                    break;
                case "document":
                    _documents = _case.Documents;
                    CNBDocument document = _documents.GetDocument(pId);
                    switch (childType)
                    {
                        case "annotations":
                            CNBAnnotations docAnnots = document.Annotations;
                            return docAnnots.TreeItemsToJsonString();
                    }
                    break;
                case "pleading":
                    _pleadings = _case.Pleadings;
                    CNBPleading pleading = _pleadings.GetPleading(pId);
                    switch (childType)
                    {
                        case "annotations":
                            CNBAnnotations plAnnots = pleading.Annotations;
                            return plAnnots.TreeItemsToJsonString();
                    }
                    break;
                case "research":
                    _researchs = _case.Researchs;
                    CNBResearch rsrch = _researchs.GetResearch(pId);
                    switch (childType)
                    {
                        case "annotations":
                            CNBAnnotations rsAnnots = rsrch.Annotations;
                            return rsAnnots.TreeItemsToJsonString();
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// o must match type: an ICNB interface object for the item types, or a boxed int count for
        /// "annotations" and "exhibits". A mismatch throws InvalidCastException. pId and pType are
        /// copied into data unchanged, and an unknown type returns a node with a null label and
        /// default data.
        /// </summary>
        public static TreeItem GetTreeItem(object o, string type, string pId, string pType)
        {
            TreeItem tItem = new TreeItem();
            switch (type)
            {
                case "transcript":
                    ICNBTranscript iTranscript = (ICNBTranscript)o;
                    tItem.label = iTranscript.Title;
                    tItem.editable = false;
                    tItem.data.id = iTranscript.UID;
                    tItem.data.type = "transcript";
                    tItem.data.pId = pId;
                    tItem.data.pType = pType;
                    // Item nodes always report children, without checking whether any exist.
                    tItem.data.isLeaf = false;
                    tItem.data.hasChildren = true;
                    break;
                case "document":
                    ICNBDocument iDocument = (ICNBDocument)o;
                    tItem.label = iDocument.Title;
                    tItem.editable = false;
                    tItem.data.id = iDocument.UID;
                    tItem.data.type = "document";
                    tItem.data.pId = pId;
                    tItem.data.pType = pType;
                    tItem.data.isLeaf = false;
                    tItem.data.hasChildren = true;
                    break;
                case "pleading":
                    ICNBPleading iPleading = (ICNBPleading)o;
                    tItem.label = iPleading.Title;
                    tItem.editable = false;
                    tItem.data.id = iPleading.UID;
                    tItem.data.type = "pleading";
                    tItem.data.pId = pId;
                    tItem.data.pType = pType;
                    tItem.data.isLeaf = false;
                    tItem.data.hasChildren = true;
                    break;
                case "research":
                    ICNBResearch iResearch = (ICNBResearch)o;
                    tItem.label = iResearch.Title;
                    tItem.editable = false;
                    tItem.data.id = iResearch.UID;
                    tItem.data.type = "research";
                    tItem.data.pId = pId;
                    tItem.data.pType = pType;
                    tItem.data.isLeaf = false;
                    tItem.data.hasChildren = true;
                    break;
                case "annotations":
                    // Unboxing requires an int; a boxed long or other numeric type throws here.
                    int nAnnots = (int)o;
                    // For example, a count of 3 gives the label "Annotations (3) items" with
                    // hasChildren true, and 0 gives hasChildren false. id stays null because a
                    // group node has no store UID; pId identifies its parent.
                    tItem.label = "Annotations (" + nAnnots + ") items";
                    tItem.editable = false;
                    tItem.data.id = null;
                    tItem.data.type = "annotations";
                    tItem.data.pId = pId;
                    tItem.data.pType = pType;
                    tItem.data.isLeaf = false;
                    if (nAnnots > 0)
                    {
                        tItem.data.hasChildren = true;
                    }
                    else
                    {
                        tItem.data.hasChildren = false;
                    }
                    break;
                case "annotation":
                    ICNBAnnotation iAnnot = (ICNBAnnotation)o;
                    string annotText = iAnnot.PreviewText;
                    // Spaces become &nbsp; so the tree label keeps runs of spaces when it is shown
                    // as HTML. A null PreviewText would throw here.
                    annotText = annotText.Replace(" ", "&nbsp;");
                    tItem.label = annotText;
                    tItem.editable = false;
                    tItem.data.id = iAnnot.UID;
                    tItem.data.type = "annotation";
                    tItem.data.pId = pId;
                    tItem.data.pType = pType;
                    tItem.data.isLeaf = false;
                    tItem.data.hasChildren = false;
                    break;
                case "exhibits":
                    int iExhibits = (int)o;
                    tItem.label = "Exhibits (" + iExhibits + ") items";
                    tItem.editable = false;
                    tItem.data.id = null;
                    tItem.data.type = "exhibits";
                    tItem.data.pId = pId;
                    tItem.data.pType = pType;
                    tItem.data.isLeaf = false;
                    if (iExhibits > 0)
                    {
                        tItem.data.hasChildren = true;
                    }
                    else
                    {
                        tItem.data.hasChildren = false;
                    }
                    break;
                case "exhibit":
                    ICNBExhibitLink iExhibit = (ICNBExhibitLink)o;
                    string exhText = iExhibit.PreviewText;
                    // Exhibit labels get the same space handling as the annotation labels above.
                    exhText = exhText.Replace(" ", "&nbsp;");
                    tItem.label = exhText;
                    tItem.editable = false;
                    tItem.data.id = iExhibit.UID;
                    tItem.data.type = "exhibit";
                    tItem.data.pId = pId;
                    tItem.data.pType = pType;
                    tItem.data.isLeaf = false;
                    tItem.data.hasChildren = false;
                    break;
            }
            return tItem;
        }
        
        /// <summary>
        /// Builds the repository list at most once per instance; while _repos is set, later calls
        /// do nothing. Every failure is rethrown. The COM error code -2147221164 becomes a
        /// DllNotFoundException with the message "Class not registered", which CNBInstalled treats
        /// as not installed. Any other error becomes a plain Exception with a prefixed message.
        /// </summary>
        private void PopulateRepos()
        {
            try
            {
                if (_repos == null)
                {
                    ICNBDataStore CNBDataStore = (ICNBDataStore)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("85AC7279-A20C-4902-9795-0F388C702422")));
                    CNBRepositories MyCNBRepositories = null;
                    Config config = new Config();
                    // Init runs with the configured value before CNBRepositories is built from the
                    // store.
                    CNBDataStore.Init(config.CNBInit);
                    MyCNBRepositories = new CNBRepositories(CNBDataStore);
                    Console.WriteLine(MyCNBRepositories.ToString());
                    // Assigned last, so a failure part-way through leaves _repos null and the next
                    // call tries again.
                    _repos = new CNBRepos(MyCNBRepositories);
                }
            }
            catch (COMException com)
            {
                int errCode = com.ErrorCode;
                if (errCode == -2147221164)
                {
                    // An exception thrown inside one catch block is not caught by the general
                    // catch below, so this DllNotFoundException reaches the caller unchanged.
                    throw(new DllNotFoundException("Class not registered", com));
                }
                else
                {
                    throw(new Exception("Unable to get Case Notebook Repositories. " + com.Message.ToString()));
                }
            }
            catch (Exception e)
            {
                // Non-COM failures, such as those from Config or the repository wrappers, are
                // rewrapped with the same prefix.
                throw(new Exception("Unable to get Case Notebook Repositories. " + e.Message.ToString()));
            }
        }
    }

    /// <summary>
    /// Data contract for one tree node; only the [DataMember] properties are serialized, under
    /// their lower-case names.
    /// </summary>
    [DataContract]
    public class TreeItem
    {
        public TreeItem()
        {
            // data is created here so that GetTreeItem can set its fields directly. Data contract
            // deserialization skips constructors, so a deserialized node gets data only from its
            // input.
            data = new TreeItemData();
        }

        [DataMember]
        public string label { get; set; }
        [DataMember]
        public bool editable { get; set; }
        [DataMember]
        public TreeItemData data { get; set; }
    }

    /// <summary>
    /// Node payload: id is the store UID, or null for group nodes, and pId and pType name the
    /// parent item.
    /// </summary>
    [DataContract]
    public class TreeItemData
    {
        public TreeItemData()
        {
        }

        [DataMember]
        public string id { get; set; }
        [DataMember]
        public string type { get; set; }
        [DataMember]
        public string pId { get; set; }
        [DataMember]
        public string pType { get; set; }
        /// <summary>
        /// GetTreeItem sets this to false for every node; hasChildren is what distinguishes nodes
        /// with something below them.
        /// </summary>
        [DataMember]
        public bool isLeaf { get; set; }
        [DataMember]
        public bool hasChildren { get; set; }
    }
}
