/*
 * Presents a server collection of indexed documents as a tree of folders and documents.
 * IndexCollectionWrapper is the root: on first use it fetches the collection's flat document list
 * through BriefToolsServiceWrapper and passes it to the shared partition method in
 * CollectionWrapperBase. That method keeps the entries under the current path. It turns names with
 * no separator into IndexDocument objects and each first folder segment into an
 * IndexSubCollectionWrapper, which repeats the pass on the same flat list. Counts, sizes and dates
 * are summed down the tree, and the Included setters send removals and restorations back through
 * the service.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters;
using Minerex.West.Welvolia.Connectors;
using Minerex.West.Welvolia.Utilities;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing
{
  #region Interfaces/Enums

  /// <summary>
  /// Node contract shared by the root and sub-collection wrappers, so a caller can walk and total
  /// the tree without knowing which kind of node it holds.
  /// </summary>
  public interface IIndexCollection
  {

    #region Methods

    ArrayList GetSubCollections();
    ArrayList GetDocuments();
    bool IndexThis();

    #endregion

    #region Properties
    IndexCreator Creator { get; }

    int ErrorCount { get; }
    int NewCount { get; }
    int DeletedCount { get; }
    int ModifiedCount { get; }
    int DocumentCount { get; }
    bool Included { get; set; }
    string Name { get; }

    DateTime LastIndexDate { get; }
    bool CanAccess { get; }
    long CollectionSizeInBytes { get; }
    #endregion
  }



  public interface IBriefToolsIndexState
  {
    #region Properties
    string Status { get; }
    int DocumentsRemaining { get; }
    long DocumentsTotalSize{ get; }
    string CurrentCollectionName { get; }
    int CurrentCollectionTotalDocs { get; }
    int CurrentCollectionCompletedDocs { get; }
    string CurrentCollectionOwner { get; }
    int TotalFirmDocs{ get; }
    string CurrentDocumentName { get; }
    string[] CollectionsInProcess { get; }
    #endregion
  }

  /// <summary>
  /// The declared order is the sort order, because IndexDocument.CompareTo compares states by enum
  /// value: Error entries list first and Unchanged last.
  /// </summary>
  public enum DocumentState
  {
    //CAUTION - dependencies are embedded in the sort methods for this enum.
    Error, New, Deleted, Changed, Removed, Unchanged
  }
  #endregion

  #region CollectionWrappers/DocumentWrapper

  /// <summary>
  /// Base for tree nodes; subclasses supply the factories and paths, and the protected pass below
  /// builds one level from the root's flat list.
  /// </summary>
  public abstract class CollectionWrapperBase
  {
    public abstract IndexDocument CreateDocument( APSerializableIndexDocument cdi );
    public abstract CollectionWrapperBase CreateCollection( string name_remain );
    public abstract CollectionWrapperBase CreateCollection( APSerializableIndexDocument cdi, string name_remain );
    public abstract void GetDocuments_and_Collections( APSerializableIndexDocument[] docs );
    public abstract bool IsIncluded { get;}
    public abstract string CollectionPath { get; }
    public abstract string CollectionName { get; }

    /// <summary>
    /// Fills the ref arrays with this node's direct documents and child collections, or with two
    /// empty arrays when the node is excluded. For an entry named Briefs\2020\a.doc, the root
    /// (empty lookfor) makes child Briefs; Briefs (path Briefs\) sees 2020\a.doc and makes child
    /// 2020; 2020 (path Briefs\2020\) sees a.doc and makes a document.
    /// </summary>
    protected void GetDocuments_and_Collections( APSerializableIndexDocument[] docs, ref IndexDocument[] doc_array, ref IIndexCollection[] coll_array )
    {
      if(!IsIncluded)
      {
        doc_array = new IndexDocument[0];
        coll_array = new IIndexCollection[0];
      }
      else
      {
        ArrayList doc_list = new ArrayList();
        Hashtable coll_list = new Hashtable();

        string slashes = @"\/";  //locked in now, but could be contingent on our OS in the future...
        string lookfor;
        // The root reports an empty CollectionName, so it matches every entry and treats names as
        // relative to itself, not to its full path.
        if(CollectionName != "")
          lookfor = CollectionPath;
        else
          lookfor = "";
        foreach( APSerializableIndexDocument cdi in docs )
        {
          if( lookfor == "" || cdi.name.StartsWith( lookfor ) )
          {
            string name_remain = cdi.name.Substring( lookfor.Length );
            if( name_remain.IndexOfAny( slashes.ToCharArray() ) < 0 )
            {
              //this is a file in the current "directory" that we need to create
              IndexDocument doc = CreateDocument( cdi );
              doc_list.Add( doc );
            }
            else
            {
              //we've (potentially) got a new collection...use this directory to name the file...
              int pos = name_remain.IndexOfAny( slashes.ToCharArray() );
              string name_remain_2 = name_remain.Substring( pos+1 );
              string this_collection = name_remain.Substring( 0, pos );
              // A remainder that ends right after its first separator, such as Briefs\, is a
              // folder record and becomes an excluded sub-collection built around that record.
              if( name_remain_2.Length == 0 )
              {
                // Children are keyed by folder name, and the first entry seen for a name decides
                // whether that child is included or excluded; later entries for the same name are
                // skipped.
                if( !coll_list.ContainsKey( this_collection ) )
                {
                  //we've got a file with the directory name of this_collection...
                  IIndexCollection nc = (IIndexCollection) CreateCollection(cdi, this_collection);
                  coll_list[ this_collection ] = nc;
                }
              }
              else
              {
                if( !coll_list.ContainsKey( this_collection ) )
                {
                  //really and truely have a new collection
                  IIndexCollection nc = (IIndexCollection) CreateCollection(this_collection);
                  // The new child fills itself at once by rescanning the whole list with its own
                  // path as prefix; until this call its arrays are null.
                  coll_list[ this_collection ] = nc;
                  ((CollectionWrapperBase)nc).GetDocuments_and_Collections( docs );
                }
              }
            }
          }
        }
        doc_list.Sort();
        doc_array = new IndexDocument[ doc_list.Count ];
        int i = 0;
        foreach(IndexDocument d in doc_list)
        {
          doc_array[i] = d;
          i++;
        }

        // Hashtable order is arbitrary, so children are sorted by name through
        // IndexSubCollectionWrapper.CompareTo.
        ArrayList c_list = new ArrayList( coll_list.Values );
        c_list.Sort();
        coll_array = new IIndexCollection[ c_list.Count ];
        i = 0;
        foreach(IIndexCollection c in c_list)
        {
          coll_array[i] = c;
          i++;
        }
      }
    }
  }

  /// <summary>
  /// Root node for one server collection; _documents and _sub_collections stay null until first
  /// requested, and several members check for that.
  /// </summary>
  public class IndexCollectionWrapper : CollectionWrapperBase, IIndexCollection, IComparable
  {
    #region Fields
    private BriefToolsServiceWrapper _apc;
    private APSerializableIndexCollection _col;
    private IIndexCollection[] _sub_collections;
    private IndexDocument[] _documents;
    #endregion

    #region Constructors/Destructors

    public IndexCollectionWrapper( APSerializableIndexCollection col, BriefToolsServiceWrapper apc )
    {
      _col = col;
      _apc = apc;
    }


    #endregion


    #region Methods
    /// <summary>
    /// Root-level documents and children get this object as both root and parent, which is how a
    /// sub-collection's CollectionPath knows it sits directly under the root.
    /// </summary>
    public override IndexDocument CreateDocument( APSerializableIndexDocument cdi )
    {
      return new IndexDocument( this, this, cdi, _apc );
    }
    public override CollectionWrapperBase CreateCollection( string name_remain )
    {
      return new IndexSubCollectionWrapper( this, (CollectionWrapperBase)this, _apc, name_remain );
    }
    public override CollectionWrapperBase CreateCollection( APSerializableIndexDocument cdi, string name_remain )
    {
      return new IndexSubCollectionWrapper( this, (CollectionWrapperBase)this, cdi, _apc, name_remain );
    }
    public override void GetDocuments_and_Collections( APSerializableIndexDocument[] docs )
    {
      GetDocuments_and_Collections( docs, ref _documents, ref _sub_collections );
    }


    public override bool IsIncluded{ get{ return true; }}
    /// <summary>
    /// Full path with one trailing backslash; the partition pass does not use it for the root,
    /// because CollectionName is empty.
    /// </summary>
    public override string CollectionPath
    {
      get
      {
        if( !_col.fullpath.EndsWith( "\\" ) )
          return _col.fullpath + "\\";
        else
          return _col.fullpath;
      }
    }
    public override string CollectionName{ get{ return ""; }}
    public string ID{ get { return _col.id; } }
    /// <summary>
    /// Always reads true; setting false asks the service to remove the collection by id, and
    /// setting true does nothing.
    /// </summary>
    public bool Included
    {
      get{ return true; }
      set{ if(!value)_apc.RemoveACollection( _col.id ); }
    }
    public IndexCreator Creator
    {
      get{ return _col._creator; }
    }
    public string Name
    {
      get{ return _col.fullpath; }
    }
    public bool IndexThis()
    {
      _apc.IndexACollection( _col.id );
      return true;
    }

    /// <summary>
    /// Fetches every document record of the collection as one flat list and rebuilds the whole tree
    /// below this node from it.
    /// </summary>
    private void RetrieveServerDocuments()
    {
      APSerializableIndexDocument[] docs = _apc.GetDocuments( _col.id );
      GetDocuments_and_Collections( docs );
    }
    /// <summary>
    /// Loads on the first call, then returns a new ArrayList over the cached array, so changing the
    /// list leaves the tree unchanged.
    /// </summary>
    public ArrayList GetDocuments()
    {
      if( _documents == null )
        RetrieveServerDocuments();
      return new ArrayList( _documents );
    }
    public ArrayList GetSubCollections()
    {
      if( _sub_collections == null )
        RetrieveServerDocuments();
      return new ArrayList( _sub_collections );
    }
    public int ErrorCount{ get{ return DoCount( DocumentState.Error ); } }
    public int NewCount{ get{ return DoCount( DocumentState.New ); } }
    public int DeletedCount{ get{ return DoCount( DocumentState.Deleted ); } }
    public int ModifiedCount{ get{ return DoCount( DocumentState.Changed ); } }

    /// <summary>
    /// Returns 0 before the first load; afterwards it adds each child's recursive total to the
    /// direct document count.
    /// </summary>
    public int DocumentCount
    {
      get
      {
        if( _documents == null )
          return 0;
        int val = _documents.Length;
        foreach( IIndexCollection col in _sub_collections )
          val += col.DocumentCount;
        return val;
      }
    }
    public DateTime LastIndexDate
    {
      get
      {
        return _col._last_indexed_date;
      }
    }
    public bool CanAccess
    {
      get
      {
        bool can_access = FolderValidator.IsValidFolder(_col.fullpath);
        return can_access;
      }
    }
    /// <summary>
    /// Only documents whose state is not Unchanged add their Size, and each child adds its own
    /// total; the result is 0 before loading.
    /// </summary>
    public long CollectionSizeInBytes
    {
      get
      {
        long size = 0;
        if( _documents != null )
        {
          foreach( IndexDocument doc in _documents )
            if( doc.State != DocumentState.Unchanged )
            size += doc.Size;
        }
        if( _sub_collections != null )
        {
          foreach( IIndexCollection sub_col in _sub_collections )
            size += sub_col.CollectionSizeInBytes;
        }
        return size;
      }
    }
    /// <summary>
    /// Counts the direct documents in the given state, then adds each child's matching count
    /// through the property for that state. The switch covers the four states the count properties
    /// pass. The result is 0 before the first load.
    /// </summary>
    protected int DoCount( DocumentState state )
    {
      int val = 0;
      if( _documents == null )
        return 0;
      foreach( IndexDocument doc in _documents )
        if( doc.State == state )
          val++;
      foreach( IIndexCollection sub_col in _sub_collections )
      {
        switch( state )
        {
          case DocumentState.Changed:
            val += sub_col.ModifiedCount;
            break;
          case DocumentState.Deleted:
            val += sub_col.DeletedCount;
            break;
          case DocumentState.Error:
            val += sub_col.ErrorCount;
            break;
          case DocumentState.New:
            val += sub_col.NewCount;
            break;
        }
      }
      return val;
    }
    
    #endregion

    /// <summary>
    /// Orders roots by CollectionPath; obj must be an IndexCollectionWrapper, or the cast throws.
    /// </summary>
    public int  CompareTo (object obj)
    {
      IndexCollectionWrapper r = (IndexCollectionWrapper)obj;
      int cmp = CollectionPath.CompareTo(r.CollectionPath);
      return cmp;
    }
  }
  /// <summary>
  /// A folder inside a root collection; it never fetches its own contents but is filled by its
  /// parent's partition pass.
  /// </summary>
  public class IndexSubCollectionWrapper : CollectionWrapperBase, IIndexCollection, IComparable
  {
    #region Fields
    private IndexCollectionWrapper _root;
    /// <summary>
    /// Holds the folder record while the folder is excluded and is null while it is included; the
    /// Included setter depends on this.
    /// </summary>
    private APSerializableIndexDocument _doc;
    private BriefToolsServiceWrapper _apc;
    private string _name;
    private bool _included;
    private IIndexCollection[] _sub_collections;
    private IndexDocument[] _documents;
    private CollectionWrapperBase _parent;

    #endregion

    #region Constructors/Destructors

    public IndexSubCollectionWrapper( IndexCollectionWrapper root, CollectionWrapperBase parent, BriefToolsServiceWrapper apc, string name )
    {
      _root = root;
      _apc = apc;
      _name = name;
      _doc = null;
      _included = true;
      _parent = parent;

    }
    /// <summary>
    /// Excluded folder built from a folder record; Clear gives it empty arrays so counts and
    /// listings work without a load.
    /// </summary>
    public IndexSubCollectionWrapper( IndexCollectionWrapper root, CollectionWrapperBase parent, APSerializableIndexDocument doc, BriefToolsServiceWrapper apc, string name )
    {
      _root = root;
      _doc = doc;
      _apc = apc;
      _name = name;
      _included = false;
      _parent = parent;
      Clear();

    }


    #endregion


    #region Methods

    public override IndexDocument CreateDocument( APSerializableIndexDocument cdi )
    {
      return new IndexDocument( _root, this, cdi, _apc );
    }
    public override CollectionWrapperBase CreateCollection( string name_remain )
    {
      return new IndexSubCollectionWrapper( _root, (CollectionWrapperBase)this, _apc, name_remain );
    }
    public override CollectionWrapperBase CreateCollection( APSerializableIndexDocument cdi, string name_remain )
    {
      return new IndexSubCollectionWrapper( _root, (CollectionWrapperBase)this, cdi, _apc, name_remain );
    }
    public override void	GetDocuments_and_Collections( APSerializableIndexDocument[] docs )
    {
      GetDocuments_and_Collections( docs, ref _documents, ref _sub_collections );
    }
    public override bool IsIncluded{ get{ return _included; }}
    /// <summary>
    /// Path relative to the root, with a backslash after each segment: child Briefs of the root
    /// gives Briefs\, and its child 2020 gives Briefs\2020\. This matches the relative entry names
    /// the root passes down.
    /// </summary>
    public override string CollectionPath
    {
      get
      {
        string c;
        if(_root != _parent)
          c = String.Format( @"{0}{1}\", _parent.CollectionPath, _name );
        else
          c = String.Format( @"{0}\", _name );
        return c;
      }
    }
    public override string CollectionName{ get{ return _name; }}

    private void Clear()
    {
      _documents = new IndexDocument[0];
      _sub_collections = new IIndexCollection[0];
    }
    /// <summary>
    /// Same count as the root's DoCount but with no null check; the arrays are set by the
    /// constructor or by the parent's pass before any count is read.
    /// </summary>
    protected int DoCount( DocumentState state )
    {
      int val = 0;
      foreach( IndexDocument doc in _documents )
        if( doc.State == state )
          val++;
      foreach( IIndexCollection sub_col in _sub_collections )
      {
        switch( state )
        {
          case DocumentState.Changed:
            val += sub_col.ModifiedCount;
            break;
          case DocumentState.Deleted:
            val += sub_col.DeletedCount;
            break;
          case DocumentState.Error:
            val += sub_col.ErrorCount;
            break;
          case DocumentState.New:
            val += sub_col.NewCount;
            break;
        }
      }
      return val;
    }
    public ArrayList GetSubCollections()
    {
      return new ArrayList( _sub_collections );
    }
    public ArrayList GetDocuments()
    {
      return new ArrayList( _documents );
    }
    /// <summary>
    /// Sub-collections cannot be indexed on their own; this does nothing and returns false.
    /// </summary>
    public bool IndexThis(){ return false; }
    public IndexCreator Creator{ get{ return _root.Creator; } }
    public int ErrorCount{ get{ return DoCount( DocumentState.Error ); } }
    public int NewCount{ get{ return DoCount( DocumentState.New ); } }
    public int DeletedCount{ get{ return DoCount( DocumentState.Deleted ); } }
    public int ModifiedCount{ get{ return DoCount( DocumentState.Changed ); } }

    public int DocumentCount
    {
      get
      {
        int val = _documents.Length;
        foreach( IIndexCollection col in _sub_collections )
          val += col.DocumentCount;
        return val;
      }
    }
    public bool Included
    {
      get{ return _included; }
      // Setting true on a folder that holds no record returns at once. Restoring sends the record
      // id and the path without its trailing backslash, then reloads the root's list and rebuilds
      // this level. _included is set first, because the pass yields empty arrays for an excluded
      // node. Removing keeps the record the service returns, for a later restore, and empties this
      // level.
      set
      {
        if(value && _doc == null)
          return;
        _included = value;
        if(value)
        {
          _apc.RestoreASubCollection( _doc._did, CollectionPath.TrimEnd( '\\' ) );
          APSerializableIndexDocument[] docs = _apc.GetDocuments( _root.ID );
          GetDocuments_and_Collections( docs );
          _doc = null;
        }
        else
        {
          _doc = _apc.RemoveASubCollection( _root.ID, CollectionPath.TrimEnd( '\\' ) );
          Clear();
        }
      }
    }
    public string Name
    {
      get{ return _name; }
    }

    /// <summary>
    /// Newest LastIndexDate found recursively among documents and children; an empty folder gives
    /// DateTime.MinValue.
    /// </summary>
    public DateTime LastIndexDate
    {
      get
      {
        DateTime max_date = DateTime.MinValue;
        foreach( IndexDocument doc in _documents )
        {
          if(doc.LastIndexDate > max_date)
            max_date = doc.LastIndexDate;
        }
        foreach( IIndexCollection col in _sub_collections )
        {
          if( col.LastIndexDate > max_date)
            max_date = col.LastIndexDate;
        }
        return max_date;
      }
    }
    public bool CanAccess
    {
      get
      {
        return true;
      }
    }
    public long CollectionSizeInBytes
    {
      get
      {
        long size = 0;
        foreach( IndexDocument doc in _documents )
          if( doc.State != DocumentState.Unchanged )
            size += doc.Size;
        foreach( IIndexCollection sub_col in _sub_collections )
          size += sub_col.CollectionSizeInBytes;
        return size;
      }
    }
    #endregion

    #region IComparable Members

    /// <summary>
    /// Orders sibling folders by name; obj must be an IndexSubCollectionWrapper, or the cast
    /// throws.
    /// </summary>
    public int CompareTo(object obj)
    {
      IndexSubCollectionWrapper r = (IndexSubCollectionWrapper)obj;
      int cmp = Name.CompareTo( r.Name );
      return cmp;
    }

    #endregion
  }

  /// <summary>
  /// One document in the tree; its properties read straight from the server record, which Included
  /// replaces with the record the service returns.
  /// </summary>
  public class IndexDocument : IComparable
  {
    #region Fields
    private APSerializableIndexDocument _doc;
    private BriefToolsServiceWrapper _apc;
    private IndexCollectionWrapper _root;
    private CollectionWrapperBase _parent;
    #endregion

    #region Constructors/Destructors
    public IndexDocument( IndexCollectionWrapper root, CollectionWrapperBase parent, APSerializableIndexDocument doc, BriefToolsServiceWrapper apc )
    {
      _doc = doc;
      _apc = apc;
      _root = root;
      _parent = parent;
    }
    #endregion

    #region Properties
    public DateTime CreatedDate{ get{ return _doc.created; } }
    public DateTime ModifiedDate{ get{ return _doc.modified; } }
    public string Author{ get{ return _doc.author; } }
    public int Size{ get{ return _doc.size; } }
    public DocumentState State{ get{ return _doc.state; } }
    public bool Included
    {
      get{ return _doc.included; }
      // The flag is written on the current record, and then the record returned by RemoveADocument
      // or RestoreADocument replaces it. After a removal the new record's state is forced to
      // Removed, so the next sort places it just before Unchanged entries.
      set
      {
        _doc.included = value;
        if(!value)
        {
          _doc = _apc.RemoveADocument( _doc._did );
          _doc.state = DocumentState.Removed;
        }
        else
          _doc = _apc.RestoreADocument( _doc._did );
      }
    }
    public string Name{ get{ return _doc.name; } }
    public DateTime LastIndexDate{ get{ return _doc.last_indexed; } }
    #endregion

    #region Methods
    /// <summary>
    /// Asks the service to index this one document by its collection and document ids; always
    /// returns true.
    /// </summary>
    public bool IndexThis()
    {
      _apc.IndexADocument( _doc._cid, _doc._did );
      return true;
    }
    public string ErrorMessage
    {
      get{ return _doc._errormsg; }
    }

    #endregion

    #region IComparable Members
    /// <summary>
    /// Orders by state in declared enum order, then by name: an Error b.doc sorts before a New
    /// a.doc, and two New entries sort a.doc then b.doc.
    /// </summary>
    public int CompareTo(object obj)
    {
      IndexDocument r = (IndexDocument)obj;
      int cmp_state = State.CompareTo( r.State );
      int cmp = cmp_state;
      if(cmp == 0)
        cmp = Name.CompareTo( r.Name );
      return cmp;
    }
    #endregion
  }
  #endregion
}
