/*
 * Windows Forms administration window for local search indexing. The user browses local and
 * network folders, adds folders as index collections through a service wrapper, inspects
 * collections, folders and documents in a tree, and starts, monitors or stops indexing. Main keeps
 * to a single instance with a named mutex; a second launch only brings the running window forward.
 * Startup is deferred: the constructor records control sizes, Load fills the icon-name table, and
 * the first initTimer tick runs InitializeForm, which builds the folder lists, address dropdown,
 * folder tree and collection tree. InitializeForm then starts a worker thread that adds network
 * places and loads collection contents, sending tree updates back with Invoke. Both trees fill
 * lazily through placeholder child nodes whose Tag is a marker string, collection-tree node kinds
 * are told apart by ImageIndex and colours, and during indexing indexTimer polls the service state
 * every half second.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Shell32;
using Minerex.West.Welvolia.BriefToolsII.AdminTool.Index;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing;
using Minerex.West.Welvolia.BriefToolsII.Options;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;

namespace Minerex.West.Welvolia.BriefToolsII.AdminTool
{
    /// <summary>
    /// Summary description for BTSetup.
    /// </summary>
    public class BTAdmin : Form
    {
        #region Windows API stuff

        /// <summary>
        /// Mirrors the Win32 POINT layout; Sequential layout keeps the fields in declaration order
        /// so they marshal to User32 as the native structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)] struct POINTAPI //POINT
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)] struct RECT //RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        // Used to set the admin tool one time
        const string WindowCaption = "BriefTools Administration";

        /// <summary>
        /// Passed by reference to GetWindowPlacement and SetWindowPlacement. length must hold the
        /// marshalled size of the struct before the first call, and Main sets it from
        /// Marshal.SizeOf.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)] struct WINDOWPLACEMENT //WINDOWPLACEMENT 
        {
            public int length;
            public int flags;
            public int showCmd;
            public POINTAPI ptMinPosition;
            public POINTAPI ptMaxPosition;
            public RECT rcNormalPosition;
        }

        /// <summary>
        /// With a null class name FindWindow matches a top-level window by caption alone; Main uses
        /// it to reach the instance that already owns the mutex.
        /// </summary>
        [DllImport("User32")]
        private static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("User32")]
        private static extern IntPtr SendMessage(
            IntPtr hWnd,       // handle to destination window 
            uint Msg,          // message
            IntPtr wParam,     // first message parameter
            IntPtr lParam      // second message parameter
        );

        /// <summary>
        /// Used by Main to give the running instance's window input focus after its placement has
        /// been rewritten.
        /// </summary>
        [DllImport("User32")]
        private static extern bool SetForegroundWindow(
            IntPtr hWnd     // window to receive input focus 
        );

        /// <summary>
        /// Main reads the placement, changes only showCmd, and writes the same structure back, so
        /// the window keeps the normal position and size it already had.
        /// </summary>
        [DllImport("User32")]
        private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);

        [DllImport("User32")]
        private static extern bool GetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);

        /// <summary>
        /// Entry point. The named mutex decides whether this process is the first instance: result
        /// comes back true only when no other process holds "btadmin". The first instance runs the
        /// form; any later one looks for the running window and brings it forward instead of
        /// opening a second copy.
        /// </summary>
        [STAThread] private static void Main()
        {
            bool result = false;
            new Mutex(true, "btadmin", out result);

            if (result == true)
            {
                int iMajorVersion;
                int iMinorVersion;
                iMajorVersion = Environment.OSVersion.Version.Major;
                iMinorVersion = Environment.OSVersion.Version.Minor;
                // Both parts must exceed their bounds: versions 5.1 and 6.1 pass and enable visual
                // styles, while 5.0 and 6.0 fail the minor-version test and keep classic
                // rendering.
                if ((iMajorVersion > 4) && (iMinorVersion > 0)) // 5.1, is XP
                {
                    // EnableVisualStyles has to run before any control is created, which is why it
                    // comes before the BTAdmin constructor and Application.Run.
                    Application.EnableVisualStyles();
                    Application.DoEvents();
                }

                // Attached before Application.Run so exceptions that escape UI event handlers on
                // this thread go to Application_ThreadException, which shows a message and logs
                // them, and the message loop keeps running.
                Application.ThreadException += new
                                                    ThreadExceptionEventHandler(Application_ThreadException);
                Application.Run(new BTAdmin());
            }
            else
            {
                IntPtr hWnd;
                // The running instance can carry either caption, so WindowCaption is tried first
                // and the designer title after it.
                hWnd = FindWindow(null, WindowCaption);
                if (hWnd == IntPtr.Zero)
                {
                    // Until btnStop_Click runs, the form keeps the title set in InitializeComponent.
                    hWnd = FindWindow(null, "Local Search Indexing Administration");
                }
                // If neither caption is found, this second process ends without showing anything.
                if (hWnd != IntPtr.Zero)
                {
                    WINDOWPLACEMENT Win;
                    Win = new WINDOWPLACEMENT();
                    // length has to equal the marshalled struct size before GetWindowPlacement
                    // fills in the window's current state and positions.
                    Win.length = Marshal.SizeOf(Win);
                    GetWindowPlacement(hWnd, ref Win);
                    // Only showCmd is changed before the placement is written back, so position
                    // and size stay as GetWindowPlacement returned them.
                    Win.showCmd = 9;
                    SetWindowPlacement(hWnd, ref Win);
                    //MainForm already running
                    SetForegroundWindow(hWnd);
                }
            }
        } // end Main() 

        #endregion // Windows API stuff

        #region Global Variables

        /// <summary>
        /// Image positions in ilImages. They match the order of the names Admin_Load puts in
        /// m_FileTypes (0 folder, 2 mycomputer, 17 blank, 20 collectionbuilding and so on). The
        /// collection tree depends on them to tell node kinds apart: IsCollectionNode, IsFolderNode
        /// and the top-level checks compare ImageIndex with these values.
        /// </summary>
        private const int imageFolderClosed = 0;
        private const int imageFolderOpened = 1;
        private const int imageMyComputer = 2;
        private const int imageDrive = 3;
        private const int imageCDDrive = 4;
        private const int imageNetworkDrive = 5;
        private const int imageNewDocument = 6;
        private const int imageDeletedDocument = 7;
        private const int imageModifiedDocument = 8;
        private const int imageErrorDocument = 9;
        private const int imageWordUnchanged = 10;
        private const int imageWordExcluded = 11;
        private const int imageWordPerfectUnchanged = 12;
        private const int imageWordPerfectExcluded = 13;
        private const int imageCollectionAverage = 14;
        private const int imageCollectionAboveAverage = 15;
        private const int imageCollectionHigh = 16;
        private const int imageTopLevelNode = 17;
        private const int imageMyNetworkPlaces = 18;
        private const int imageCollectionBuilding = 20;
        private const int imageCollectionNA = 21;
        private const int imageCollectionIsAvailable = 22;
        /// <summary>
        /// Subitem positions in each FileSystemList row. The list builders fill items[] in this
        /// order, and the click handlers read the name and type back by these indexes.
        /// </summary>
        private const int FileSystemListName = 0;
        private const int FileSystemListDateModified = 1;
        private const int FileSystemListDateCreated = 2;
        private const int FileSystemListType = 3;
        private const int FileSystemListSize = 4;
        private const string driveTypeFixed = "3";
        private const string driveTypeCD = "5";
        private const string driveTypeNetwork = "4";
        private const string driveTypeFolder = "99";

        /// <summary>
        /// Shell special-folder identifiers passed to Shell32's Shell.NameSpace. The code uses the
        /// returned folders' Items and Title, comparing the Title with item names to recognise
        /// desktop entries.
        /// </summary>
        public enum ShellFolder
        {
            Desktop = 0x0000,
            DesktopDirectory = 0x0010,
            MyComputer = 0x0011,
            MyDocuments = 0x0005,
            MyPictures = 0x0027,
            History = 0x0022,
            Favorites = 0x0006,
            Fonts = 0x0014,
            ControlPanel = 0x0003,
            TemporaryInternetFiles = 0x0020,
            MyNetworkPlaces = 0x0013,
            NetworkNeighborhood = 0x0012,
            ProgramFiles = 0x0026,
            RecentFiles = 0x0008,
            StartMenu = 0x000B,
            Windows = 0x0024,
            Printers = 0x0004,
            RecycleBin = 0x000A,
            Cookies = 0x0021,
            ApplicationData = 0x001A,
            SendTo = 0x0009,
            StartUp = 0x0007
        }

        /// <summary>
        /// Created in InitializeForm on the first initTimer tick. Every service call (collections,
        /// state, cache time, indexing control) goes through it, so a method that uses it has to
        /// run after that tick.
        /// </summary>
        private BriefToolsServiceWrapper _briefToolsServiceWrapper;
        /// <summary>
        /// Helper for image lookup, icons, type names, folder checks and hover text. GetImageIndex
        /// is always given m_FileTypes, so its result can serve as an ilImages index.
        /// </summary>
        private FileBrowserHelper myHelper = new FileBrowserHelper();
        private BriefToolsLog myLogger = new BriefToolsLog();
        /// <summary>
        /// Config object read for AdminToolPassword, which CreateIndexTree compares with collection
        /// creators, and for Percent1 and Percent2, the health thresholds in
        /// GetHealthIndicatorImage.
        /// </summary>
        private Config myRegistry = new Config();
        /// <summary>
        /// Group nodes "Indexed By" and "Other Collections". CreateIndexTree replaces them on every
        /// rebuild, and the index, rebuild and data-loading methods walk their children as the list
        /// of collection nodes.
        /// </summary>
        private TreeNode m_OwnerParentNode = new TreeNode();
        private TreeNode m_OtherParentNode = new TreeNode();
        /// <summary>
        /// Folder-tree node for the network neighbourhood entry, assigned by
        /// BuildFileSystemFolderTree; UpdateFolderTree clears its children and fills them again
        /// from the network-place entries.
        /// </summary>
        private TreeNode m_MyNetworkPlacesNode = new TreeNode();
        /// <summary>
        /// Four parallel lists with one entry per desktop-level location in display order: name,
        /// path, icon key and indent (0 for a desktop item, 1 for a drive or network place under
        /// it). Entries are inserted and read by the same index, so any change has to touch all
        /// four lists.
        /// </summary>
        private ArrayList m_InitFolderNames = new ArrayList();
        private ArrayList m_InitFolderPaths = new ArrayList();
        private ArrayList m_InitFolderIcons = new ArrayList();
        private ArrayList m_InitFolderIndents = new ArrayList();
        /// <summary>
        /// Parallel to AddressDropDown.Items: BuildAddressDropDown adds to all four and to the
        /// combo in the same order, and AddressDropDown_DrawItem and
        /// AddressDropDown_SelectedIndexChanged read them by the combo's item index.
        /// </summary>
        private ArrayList m_ComboFolderNames = new ArrayList();
        private ArrayList m_ComboFolderPaths = new ArrayList();
        private ArrayList m_ComboFolderIcons = new ArrayList();
        private ArrayList m_ComboFolderIndents = new ArrayList();
        /// <summary>
        /// Names of the images in ilImages by position. Admin_Load seeds 23 names, and code that
        /// extracts a new icon appends the bitmap and a name together so the positions stay paired.
        /// </summary>
        private ArrayList m_FileTypes = new ArrayList();
        /// <summary>
        /// Names of collections handed to the service for indexing. UpdateProgressControls compares
        /// them with the state's CollectionsInProcess to find the collections that have finished.
        /// </summary>
        private ArrayList m_CollectionsBeingIndexed = new ArrayList();
        /// <summary>
        /// Folder shown in the list and the address box. Navigation handlers store it with a
        /// trailing backslash; when it is empty, BuildAddressDropDown falls back to the system
        /// drive.
        /// </summary>
        private String m_CurrentFolder = "";
        /// <summary>
        /// Starts as a value no real folder equals, so the first BuildAddressDropDown is not
        /// skipped by its repeat check; callers set it to an empty string to force a rebuild.
        /// </summary>
        private String m_PreviousFolder = "-----";
        private bool FormInitialized = false;
        /// <summary>
        /// Index of the selected FileSystemList row, or -1 after the list is rebuilt. AddCollection
        /// appends that row's name to the address when the row is a folder.
        /// </summary>
        private int m_CurrentFileSystemItem = -1;
        /// <summary>
        /// Splitter Y at the last layout, so splitControl_SplitterMoved can work out how far the
        /// splitter moved; set in initTimer_Tick and after each resize.
        /// </summary>
        private int m_PreviousSplitterY = -1;
        private int m_PreviousWindowWidth = 750;
        private int m_PreviousWindowHeight = 508;
        /// <summary>
        /// Indexes into the m_InitFolder lists of the system drive and of My Documents, set while
        /// the lists are built; m_CDriveItem supplies the starting folder.
        /// </summary>
        private int m_CDriveItem = -1;
        private int m_MyDocumentsItem = -1;
        private String m_Message = "";
        private String m_UserName = "";
        private String m_FirmNameShort = "";
        private string m_CurrentHoverText = "";
        /// <summary>
        /// Set when one document is indexed through Index Now. UpdateTheCollectionNode then
        /// refreshes only this node instead of rebuilding the whole collection, and clears it
        /// afterwards.
        /// </summary>
        private TreeNode m_IndexNowDocumentNode;
        /// <summary>
        /// Running count of document nodes added, shown in the collections group title while trees
        /// load; reset before each full or single-collection build.
        /// </summary>
        private int add_doc_cnt = 0;
        /// <summary>
        /// Last document name reported by the service, and a growing string of dots.
        /// UpdateProgressControls appends a dot on each tick while the name stays the same, and
        /// pbDocProgress_Paint draws a marker from the dot count.
        /// </summary>
        private string m_CurrentDocumentBeingIndexed = "";
        private string m_CurrentDocumentBeingIndexedDots = "";

        #endregion

        #region Control definition

        private MainMenu mainMenu;
        private ImageList ilImages;
        private IContainer components;
        private ToolTip ttIndexedDocument;
        private MenuItem miFileExit;
        private MenuItem miFile;
        private MenuItem miHelp;
        private MenuItem miHelpKeyCite;
        private MenuItem miHelpAbout;
        private ColumnHeader chName;
        private ColumnHeader chModified;
        private ColumnHeader chCreated;
        private ColumnHeader chType;
        private ColumnHeader chSize;
        private MenuItem miRemove;
        private MenuItem miRestore;
        private MenuItem miToolsOptions;
        private GroupBox gbBrowse;
        private Button btnAdd;
        private Button btnUp;
        private Splitter splitControl;
        private MenuItem miTools;
        private Button btnInclude;
        private GroupBox gbBottom;
        private GroupBox gbCollections;
        private Button btnIndex;
        private Button btnStop;
        private Button btnOptions;
        private GroupBox gbStatus;
        private ProgressBar pbStatus;
        private Label lblDocsRemaining;
        private Label lblStatus;
        private MenuItem miTroubleshooting;
        private MenuItem miTroubleshootingStatus;
        private MenuItem miTroubleshootingEstTimeToIndex;
        private MenuItem miTroubleShootingIndexNow;
        private MenuItem miTroubleshootingViewLogFiles;
        private Label lblCurrentCollection;
        private MenuItem miCollectionProperties;
        private GroupBox gbFileSystem;
        private Splitter splitFileSystem;
        private ListView FileSystemList;
        private TreeView FileSystemTree;
        private TreeView CollectionsTree;
        private ComboBox AddressDropDown;
        private System.Windows.Forms.Timer initTimer;
        private ContextMenu cmCollectionsTree;
        private ContextMenu cmFileSystemList;
        private MenuItem miAddCollection;
        private Label lblAddFolder;
        private Label lblStartupStatus;
        private Label lblCurrentDocument;
        private Label lblEstimatedTime;
        private Label lblTotalFirmDocuments;
        private Button btnRemove;
        private System.Windows.Forms.Timer indexTimer;
        private MenuItem miToolsRefresh;
        private PictureBox pbDocProgress;
        private Label lblCurrentDocumentBold;
        private Button btnRefreshCollections;
        private Label lblCacheTime;

        #endregion

        #region Initialization

        /// <summary>
        /// Records every control's designer size and position once InitializeComponent has created
        /// them. BTAdmin_Resize later lays out controls as these initial values plus the change in
        /// form size, so the values must be recorded before any resize.
        /// </summary>
        public BTAdmin()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Set currnet sizes
            gbBrowseInitWidth = gbBrowse.Width;
            AddressDropDownInitWidth = AddressDropDown.Width;
            btnUpInitLeft = btnUp.Left;
            gbFileSystemInitWidth = gbFileSystem.Width;
            FileSystemListInitWidth = FileSystemList.Width;
            CollectionsTreeInitWidth = CollectionsTree.Width;
            btnRemoveInitLeft = btnRemove.Left;
            gbStatusInitLeft = gbStatus.Left;
            btnIndexInitLeft = btnIndex.Left;
            btnStopInitLeft = btnStop.Left;
            btnOptionsInitLeft = btnOptions.Left;
            lblAddFolderInitWidth = lblAddFolder.Width;
            gbCollectionsInitWidth = gbCollections.Width;
            gbBottomInitHeight = gbBottom.Height;
            gbBrowseInitHeight = gbBrowse.Height;
            gbCollectionsInitHeight = gbCollections.Height;
            CollectionsTreeInitHeight = CollectionsTree.Height;
            gbStatusInitHeight = gbStatus.Height;
            btnIndexInitTop = btnIndex.Top;
            btnStopInitTop = btnStop.Top;
            btnOptionsInitTop = btnOptions.Top;
            lblStartupStatusInitTop = lblStartupStatus.Top;
            btnRefreshCollectionsInitTop = btnRefreshCollections.Top;
            lblCacheTimeInitTop = lblCacheTime.Top;
            FileSystemListInitHeight = FileSystemList.Height;
            FileSystemTreeInitHeight = FileSystemTree.Height;
            gbFileSystemInitHeight = gbFileSystem.Height;
            btnAddInitTop = btnAdd.Top;
            lblAddFolderInitTop = lblAddFolder.Top;
        }

        /// <summary>
        /// Seeds m_FileTypes so its positions match the 23 images in ilImages; entries 0 and 1 are
        /// both "folder", matching the closed and opened folder constants. Load runs before the
        /// first initTimer tick, so the name table is ready when InitializeForm starts looking up
        /// icons.
        /// </summary>
        private void Admin_Load(Object sender, System.EventArgs e)
        {
            m_FileTypes.Clear();
            m_FileTypes.Add("folder");
            m_FileTypes.Add("folder");
            m_FileTypes.Add("mycomputer");
            m_FileTypes.Add("localdisk");
            m_FileTypes.Add("cddrive");
            m_FileTypes.Add("networkdrive");
            m_FileTypes.Add("newdocument");
            m_FileTypes.Add("deleteddocument");
            m_FileTypes.Add("modifieddocument");
            m_FileTypes.Add("errordocument");
            m_FileTypes.Add("worddoc");
            m_FileTypes.Add("worddocgray");
            m_FileTypes.Add("wpdoc");
            m_FileTypes.Add("wpdocgray");
            m_FileTypes.Add("health1");
            m_FileTypes.Add("health2");
            m_FileTypes.Add("health3");
            m_FileTypes.Add("blank");
            m_FileTypes.Add("mynetworkplaces");
            m_FileTypes.Add("foldershared");
            m_FileTypes.Add("collectionbuilding");
            m_FileTypes.Add("collectionna");
            m_FileTypes.Add("collectionavailable");

            // SetStartupPosition chooses between a fixed rectangle and a maximised window before
            // the form is first shown.
            SetStartupPosition();
        }

        /// <summary>
        /// Runs once, on the UI thread, from the first initTimer tick. Each stage sets
        /// lblStartupStatus and calls Update so the text repaints while the synchronous work blocks
        /// the message loop. Order matters: the folder lists feed the dropdown and the folder tree,
        /// and the collection tree must exist before the worker thread started at the end walks
        /// m_OwnerParentNode.
        /// </summary>
        private void InitializeForm()
        {
            myLogger.LogEntry("Initialize Form");
            Cursor = Cursors.WaitCursor;

            myLogger.LogGeneral("Admin_Load");

            lblStartupStatus.Text = "Checking Service...";
            lblStartupStatus.Update();
            // A wrapper that already exists is reused rather than replaced.
            if (_briefToolsServiceWrapper == null)
            {
                _briefToolsServiceWrapper = new BriefToolsServiceWrapper();
            }

            lblStartupStatus.Text = "Gathering File System Data...";
            lblStartupStatus.Update();
            BuildFileSystemListFoldersArrayList();

            Cursor = Cursors.WaitCursor;
            lblStartupStatus.Text = "Building Address Dropdown...";
            lblStartupStatus.Update();
            // First build. m_CurrentFolder is still empty, so no prefix rows are added; the method
            // ends by setting m_CurrentFolder to the system drive and listing its contents.
            BuildAddressDropDown();

            Cursor = Cursors.WaitCursor;
            lblStartupStatus.Text = "Building File System Tree...";
            lblStartupStatus.Update();
            BuildFileSystemFolderTree();

            Cursor = Cursors.WaitCursor;
            // Copies m_CurrentFolder into m_PreviousFolder and the address text; the first build
            // has already made the two equal.
            m_PreviousFolder = m_CurrentFolder;
            this.AddressDropDown.Text = m_CurrentFolder;

            Cursor = Cursors.WaitCursor;
            this.FileSystemList.Show();
            this.FileSystemList.Focus();

            Cursor = Cursors.WaitCursor;
            // Clearing m_PreviousFolder gets past the repeat check so the second build runs. Now
            // that m_CurrentFolder holds the system drive, this pass adds rows for its prefixes
            // under the entries whose path it contains.
            m_PreviousFolder = "";
            BuildAddressDropDown();

            lblStartupStatus.Text = "Getting Collections...";
            lblStartupStatus.Update();
            // Returns null when the service call fails; CreateIndexTree treats null like an empty
            // list.
            ArrayList indexCollection = GetIndexCollections();

            lblStartupStatus.Text = "Building Collections Tree...";
            lblStartupStatus.Update();
            CreateIndexTree(indexCollection);

            lblStartupStatus.Text = "";

            // Network places and collection contents load on a separate thread.
            // UpdateNetworkPlaces routes its control updates back through Invoke, so the form
            // stays usable while shares are slow to answer.
            ThreadStart tst = new ThreadStart(UpdateNetworkPlaces);
            Thread trd = new Thread(tst);
            trd.Start();

            SetCacheTime();

            myLogger.DeleteOldFiles();

            myLogger.LogExit("InitializeForm");
        }

        /// <summary>
        /// Worker-thread body started by InitializeForm. It inserts network places into the shared
        /// folder lists, has the UI thread rebuild the dropdown and the network node, loads
        /// collection data, and restores the arrow cursor. Every control access goes through Invoke
        /// because the controls belong to the UI thread.
        /// </summary>
        private void UpdateNetworkPlaces()
        {
            try
            {
                myLogger.LogEntry("UpdateNetworkPlaces");
                Invoke((MethodInvoker) delegate
                {
                    lblStartupStatus.Text = "Updating Network Places...";
                    lblStartupStatus.Update();
                });
                // Runs on this worker thread and inserts into the m_InitFolder lists, which the
                // UI-thread methods invoked next then read.
                UpdateArrayListsWithNetworkPlaces();
                Invoke(new UpdateDropDownDelegate(UpdateDropDown));
                Invoke(new UpdateFolderTreeDelegate(UpdateFolderTree));
                // GetCollectionData invokes UpdateCollectionTree itself, so the collection nodes
                // are filled before the cursor returns to the arrow.
                GetCollectionData();
                Invoke((MethodInvoker) delegate { Cursor = Cursors.Arrow; });
                myLogger.LogExit("UpdateNetworkPlaces");
            }
            catch(InvalidOperationException ex)
            {
                myLogger.LogError(ex);
            }
            catch(Exception ex)
            {
                ShowErrorDialog(ex, false);
            }
        }

        /// <summary>
        /// Runs on the UI thread through Invoke. Clearing m_PreviousFolder makes
        /// BuildAddressDropDown rebuild, so the dropdown includes the network places that were just
        /// inserted.
        /// </summary>
        private void UpdateDropDown()
        {
            m_PreviousFolder = "";
            BuildAddressDropDown();
        }

        /// <summary>
        /// Rebuilds the children of the network node from the m_InitFolder entries that follow the
        /// entry titled like the network neighbourhood. The scan stops at the first entry whose
        /// indent is not 1, where that group ends: for entries Network (0), ShareA (1), ShareB (1),
        /// Docs (0) the node gets ShareA and ShareB.
        /// </summary>
        private void UpdateFolderTree()
        {
            string name = "";
            string path = "";
            int imageIndex = -1;
            int networkPlacesIndex = -1;
            // Get a pointer to Special Folders.
            Shell32.Shell shell = new Shell();
            Shell32.Folder desktop = shell.NameSpace(ShellFolder.Desktop);

            Shell32.Folder networkPlaces = shell.NameSpace(ShellFolder.NetworkNeighborhood);


            for(int i = 0; i < m_InitFolderNames.Count; i++)
            {
                if(m_InitFolderNames[i].ToString() == networkPlaces.Title)
                {
                    networkPlacesIndex = i;
                    break;
                }
            }

            // Old children are cleared first so repeated calls do not duplicate shares. The nodes
            // added get no placeholder child; BuildStubNodeFolders lists a network place's
            // subfolders when it is selected.
            m_MyNetworkPlacesNode.Nodes.Clear();
            for(int i = networkPlacesIndex + 1; i < m_InitFolderNames.Count; i++)
            {
                // An indent other than 1 marks the end of the network group and ends the method.
                if(Convert.ToInt32(m_InitFolderIndents[i]) != 1)
                {
                    return;
                }

                name = m_InitFolderNames[i].ToString();
                path = m_InitFolderPaths[i].ToString();

                TreeNode newNode = new TreeNode();
                newNode.Text = name;
                newNode.Tag = path;
                imageIndex = myHelper.GetImageIndex(m_FileTypes, "folder");
                newNode.ImageIndex = imageIndex;
                newNode.SelectedImageIndex = imageIndex;

                m_MyNetworkPlacesNode.Nodes.Add(newNode);
            }

            FileSystemTree.Update();
        }

        /// <summary>
        /// Reads the desktop through the Shell32 COM API and fills the four m_InitFolder lists:
        /// each desktop folder item at indent 0 and, under My Computer, each local or network drive
        /// at indent 1 directly after it. Items named Recycle Bin and items whose path ends in .zip
        /// or .exe are left out. Special folders are recognised by comparing item names with the
        /// Title of the shell's special folders.
        /// </summary>
        private void BuildFileSystemListFoldersArrayList()
        {
            myLogger.LogEntry("BuildFileSystemListFoldersArrayList");
            String name = "";

            m_InitFolderNames.Clear();
            m_InitFolderPaths.Clear();
            m_InitFolderIndents.Clear();

            // Get a pointer to Special Folders.
            Shell32.Shell shell = new Shell();
            Shell32.Folder desktop = shell.NameSpace(ShellFolder.Desktop);

            Shell32.Folder myComputer = shell.NameSpace(ShellFolder.MyComputer);
            Shell32.Folder myNetworkPlaces = shell.NameSpace(ShellFolder.MyNetworkPlaces);
            Shell32.Folder myDocuments = shell.NameSpace(ShellFolder.MyDocuments);
            Shell32.Folder networkNeighborhood = shell.NameSpace(ShellFolder.NetworkNeighborhood);

            // Items() is cast through object to FolderItems so the COM collection can be
            // enumerated with foreach.
            foreach(FolderItem item1 in (Shell32.FolderItems) (desktop.Items() as object))
            {
                if(item1.IsFolder == true)
                {
                    myLogger.LogGeneral("Desktop Folder Item");
                    if(item1.Name != "Recycle Bin")
                    {
                        name = myHelper.GetExtensionFromFilename(item1.Path.ToLower());
                        if(name != ".zip" && name != ".exe")
                        {
                            m_InitFolderNames.Add(item1.Name);
                            m_InitFolderPaths.Add(item1.Path);
                            // Icon key chosen by name: My Documents and items of type "File
                            // Folder" use the folder image, the network and My Computer entries
                            // their own images, and any other item an empty key, which makes the
                            // dropdown and folder tree extract the icon from the item's path.
                            if(item1.Name == myDocuments.Title || item1.Type == "File Folder")
                            {
                                m_InitFolderIcons.Add("folder");
                            }
                            else if(item1.Name == networkNeighborhood.Title)
                            {
                                m_InitFolderIcons.Add("mynetworkplaces");
                            }
                            else if(item1.Name == myComputer.Title)
                            {
                                m_InitFolderIcons.Add("mycomputer");
                            }
                            else
                            {
                                m_InitFolderIcons.Add("");
                            }

                            if(item1.Name == myDocuments.Title)
                            {
                                // Taken right after the Add, so the index is the new entry's
                                // position.
                                m_MyDocumentsItem = m_InitFolderNames.Count - 1;
                            }

                            m_InitFolderIndents.Add(0);

                            // My Computer's drives go directly after it, so in the lists they sit
                            // between My Computer and the next desktop item, and indent 1 makes
                            // the folder tree nest them under it.
                            if(item1.Name == myComputer.Title)
                            {
                                foreach(FolderItem item2 in (Shell32.FolderItems) (myComputer.Items() as object))
                                {
                                    // Only items of type "Local Disk" or "Network Drive" are kept,
                                    // so CD drives and other devices are not listed.
                                    if(item2.Type == "Local Disk" || item2.Type == "Network Drive")
                                    {
                                        m_InitFolderNames.Add(item2.Name);
                                        m_InitFolderPaths.Add(item2.Path);
                                        if(item2.Type == "Local Disk")
                                        {
                                            m_InitFolderIcons.Add("localdisk");
                                        }
                                        else if(item2.Type == "Network Drive")
                                        {
                                            m_InitFolderIcons.Add("networkdrive");
                                        }
                                        m_InitFolderIndents.Add(1);

                                        if(item2.Path.StartsWith("C:\\") || item2.Path == "/.\\") // the system drive ("/" on Unix)
                                        {
                                            // The system drive's position; BuildAddressDropDown
                                            // uses its path as the starting folder when none has
                                            // been chosen.
                                            m_CDriveItem = m_InitFolderNames.Count - 1;
                                        }
                                    }
                                    myLogger.LogGeneral("My Computer Folder Item");
                                }
                            }
                        }
                    }
                }
            }

            myLogger.LogExit("BuildFileSystemListFoldersArrayList");
        }

        /// <summary>
        /// Inserts each network place directly after the network neighbourhood entry, at indent 1,
        /// so UpdateFolderTree and the dropdown show them under it. neighborhoodIndex advances
        /// before each insert, which keeps the shell's order: with the entry at 5, the first place
        /// goes to 6 and the second to 7. A shortcut contributes its target path, or its own path
        /// when the target is empty; a plain folder contributes its path.
        /// </summary>
        private void UpdateArrayListsWithNetworkPlaces()
        {
            String path = "";
            String name = "";

            Shell32.Shell shell = new Shell();
            Shell32.Folder myNetworkPlaces = shell.NameSpace(ShellFolder.MyNetworkPlaces);
            Shell32.Folder networkNeighborhood = shell.NameSpace(ShellFolder.NetworkNeighborhood);
            int neighborhoodIndex = -1;
            for(int i = 0; i < m_InitFolderNames.Count; i++)
            {
                if(m_InitFolderNames[i].ToString() == networkNeighborhood.Title)
                {
                    neighborhoodIndex = i;
                    break;
                }
            }

            foreach(FolderItem item1 in (Shell32.FolderItems) (myNetworkPlaces.Items() as object))
            {
                try
                {
                    name = item1.Name;
                    if(item1.IsLink)
                    {
                        ShellLinkObject lnk = (ShellLinkObject) (item1.GetLink as object);
                        path = lnk.Path;
                        if(path.Length == 0)
                        {
                            path = item1.Path;
                        }
                        // A shortcut whose target is exactly C:\ is not added. A path shorter than
                        // three characters makes Substring throw, and the empty catch below skips
                        // that place.
                        if((path.Substring(0, 3).ToString() == "C:\\" && path.Length == 3) == false)
                        {
                            neighborhoodIndex++;
                            m_InitFolderNames.Insert(neighborhoodIndex, name);
                            m_InitFolderPaths.Insert(neighborhoodIndex, path);
                            m_InitFolderIcons.Insert(neighborhoodIndex, "folder");
                            m_InitFolderIndents.Insert(neighborhoodIndex, 1);
                        }
                    }
                    else if(item1.IsFolder)
                    {
                        neighborhoodIndex++;
                        path = item1.Path;
                        m_InitFolderNames.Insert(neighborhoodIndex, name);
                        m_InitFolderPaths.Insert(neighborhoodIndex, path);
                        m_InitFolderIcons.Insert(neighborhoodIndex, "folder");
                        m_InitFolderIndents.Insert(neighborhoodIndex, 1);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Adds one node under the network node from the m_InitFolder entry at index, with the name
        /// as text, the path as Tag and the plain folder image.
        /// </summary>
        private void UpdateFileSystemTreeWithNetworkPlaces(int index)
        {
            string name = "";
            string path = "";
            int imageIndex = -1;

            name = m_InitFolderNames[index].ToString();
            path = m_InitFolderPaths[index].ToString();
            string icon = m_InitFolderIcons[index].ToString();

            imageIndex = myHelper.GetImageIndex(m_FileTypes, "folder");
            TreeNode newNode = new TreeNode();
            newNode.Text = name;
            newNode.Tag = path;
            newNode.ImageIndex = imageIndex;
            newNode.SelectedImageIndex = newNode.ImageIndex;
            m_MyNetworkPlacesNode.Nodes.Add(newNode);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer's component container, which owns the menu, image list, tooltip
        /// and timers, when called through Dispose rather than from a finaliser.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. gbBrowse docks to the top, the splitter below it, and gbBottom
        /// fills the rest; docking is resolved in reverse of the order controls are added, which is
        /// why gbBottom is added first. ilImages loads its 23 images from the form's resources in
        /// the order the image constants assume. initTimer starts enabled with the default interval
        /// to trigger deferred startup, indexTimer ticks every 500 ms once indexing enables it, and
        /// pbStatus has Minimum 1.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(BTAdmin));
            this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
            this.miFile = new System.Windows.Forms.MenuItem();
            this.miFileExit = new System.Windows.Forms.MenuItem();
            this.miTools = new System.Windows.Forms.MenuItem();
            this.miToolsOptions = new System.Windows.Forms.MenuItem();
            this.miToolsRefresh = new System.Windows.Forms.MenuItem();
            this.miHelp = new System.Windows.Forms.MenuItem();
            this.miHelpKeyCite = new System.Windows.Forms.MenuItem();
            this.miHelpAbout = new System.Windows.Forms.MenuItem();
            this.ilImages = new System.Windows.Forms.ImageList(this.components);
            this.cmCollectionsTree = new System.Windows.Forms.ContextMenu();
            this.miRemove = new System.Windows.Forms.MenuItem();
            this.miRestore = new System.Windows.Forms.MenuItem();
            this.miTroubleshooting = new System.Windows.Forms.MenuItem();
            this.miTroubleshootingStatus = new System.Windows.Forms.MenuItem();
            this.miTroubleshootingEstTimeToIndex = new System.Windows.Forms.MenuItem();
            this.miTroubleShootingIndexNow = new System.Windows.Forms.MenuItem();
            this.miTroubleshootingViewLogFiles = new System.Windows.Forms.MenuItem();
            this.miCollectionProperties = new System.Windows.Forms.MenuItem();
            this.ttIndexedDocument = new System.Windows.Forms.ToolTip(this.components);
            this.gbBrowse = new System.Windows.Forms.GroupBox();
            this.lblAddFolder = new System.Windows.Forms.Label();
            this.gbFileSystem = new System.Windows.Forms.GroupBox();
            this.splitFileSystem = new System.Windows.Forms.Splitter();
            this.FileSystemList = new System.Windows.Forms.ListView();
            this.chName = new System.Windows.Forms.ColumnHeader();
            this.chModified = new System.Windows.Forms.ColumnHeader();
            this.chCreated = new System.Windows.Forms.ColumnHeader();
            this.chType = new System.Windows.Forms.ColumnHeader();
            this.chSize = new System.Windows.Forms.ColumnHeader();
            this.cmFileSystemList = new System.Windows.Forms.ContextMenu();
            this.miAddCollection = new System.Windows.Forms.MenuItem();
            this.FileSystemTree = new System.Windows.Forms.TreeView();
            this.AddressDropDown = new System.Windows.Forms.ComboBox();
            this.btnUp = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.splitControl = new System.Windows.Forms.Splitter();
            this.btnInclude = new System.Windows.Forms.Button();
            this.gbBottom = new System.Windows.Forms.GroupBox();
            this.lblCacheTime = new System.Windows.Forms.Label();
            this.btnRefreshCollections = new System.Windows.Forms.Button();
            this.lblStartupStatus = new System.Windows.Forms.Label();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnOptions = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnIndex = new System.Windows.Forms.Button();
            this.gbStatus = new System.Windows.Forms.GroupBox();
            this.lblCurrentDocumentBold = new System.Windows.Forms.Label();
            this.pbDocProgress = new System.Windows.Forms.PictureBox();
            this.lblEstimatedTime = new System.Windows.Forms.Label();
            this.lblCurrentDocument = new System.Windows.Forms.Label();
            this.lblTotalFirmDocuments = new System.Windows.Forms.Label();
            this.lblCurrentCollection = new System.Windows.Forms.Label();
            this.lblDocsRemaining = new System.Windows.Forms.Label();
            this.pbStatus = new System.Windows.Forms.ProgressBar();
            this.lblStatus = new System.Windows.Forms.Label();
            this.gbCollections = new System.Windows.Forms.GroupBox();
            this.CollectionsTree = new System.Windows.Forms.TreeView();
            this.initTimer = new System.Windows.Forms.Timer(this.components);
            this.indexTimer = new System.Windows.Forms.Timer(this.components);
            this.gbBrowse.SuspendLayout();
            this.gbFileSystem.SuspendLayout();
            this.gbBottom.SuspendLayout();
            this.gbStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (this.pbDocProgress)).BeginInit();
            this.gbCollections.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                     this.miFile,
                                                                                     this.miTools,
                                                                                     this.miHelp});
            // 
            // miFile
            // 
            this.miFile.Index = 0;
            this.miFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                   this.miFileExit});
            this.miFile.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
            this.miFile.Text = "&File";
            // 
            // miFileExit
            // 
            this.miFileExit.Index = 0;
            this.miFileExit.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
            this.miFileExit.Text = "E&xit";
            this.miFileExit.Click += new System.EventHandler(this.miFileExit_Click);
            // 
            // miTools
            // 
            this.miTools.Index = 1;
            this.miTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                    this.miToolsOptions,
                                                                                    this.miToolsRefresh});
            this.miTools.Shortcut = System.Windows.Forms.Shortcut.CtrlT;
            this.miTools.Text = "&Tools";
            // 
            // miToolsOptions
            // 
            this.miToolsOptions.Index = 0;
            this.miToolsOptions.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.miToolsOptions.Text = "&Options";
            this.miToolsOptions.Click += new System.EventHandler(this.miToolsOptions_Click);
            // 
            // miToolsRefresh
            // 
            this.miToolsRefresh.Index = 1;
            this.miToolsRefresh.Text = "Refresh";
            this.miToolsRefresh.Click += new System.EventHandler(this.miToolsRefresh_Click);
            // 
            // miHelp
            // 
            this.miHelp.Index = 2;
            this.miHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                   this.miHelpKeyCite,
                                                                                   this.miHelpAbout});
            this.miHelp.Text = "&Help";
            // 
            // miHelpKeyCite
            // 
            this.miHelpKeyCite.Index = 0;
            this.miHelpKeyCite.Shortcut = System.Windows.Forms.Shortcut.CtrlH;
            this.miHelpKeyCite.Text = "Local Search Indexing Admin &Help";
            this.miHelpKeyCite.Click += new System.EventHandler(this.miHelpKeyCite_Click);
            // 
            // miHelpAbout
            // 
            this.miHelpAbout.Index = 1;
            this.miHelpAbout.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
            this.miHelpAbout.Text = "&About Local Search Indexing Admin";
            this.miHelpAbout.Click += new System.EventHandler(this.miHelpAbout_Click);
            // 
            // ilImages
            // 
            this.ilImages.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject("ilImages.ImageStream")));
            this.ilImages.TransparentColor = System.Drawing.Color.Transparent;
            this.ilImages.Images.SetKeyName(0, "");
            this.ilImages.Images.SetKeyName(1, "");
            this.ilImages.Images.SetKeyName(2, "");
            this.ilImages.Images.SetKeyName(3, "");
            this.ilImages.Images.SetKeyName(4, "");
            this.ilImages.Images.SetKeyName(5, "");
            this.ilImages.Images.SetKeyName(6, "");
            this.ilImages.Images.SetKeyName(7, "");
            this.ilImages.Images.SetKeyName(8, "");
            this.ilImages.Images.SetKeyName(9, "");
            this.ilImages.Images.SetKeyName(10, "");
            this.ilImages.Images.SetKeyName(11, "");
            this.ilImages.Images.SetKeyName(12, "");
            this.ilImages.Images.SetKeyName(13, "");
            this.ilImages.Images.SetKeyName(14, "");
            this.ilImages.Images.SetKeyName(15, "");
            this.ilImages.Images.SetKeyName(16, "");
            this.ilImages.Images.SetKeyName(17, "");
            this.ilImages.Images.SetKeyName(18, "");
            this.ilImages.Images.SetKeyName(19, "");
            this.ilImages.Images.SetKeyName(20, "");
            this.ilImages.Images.SetKeyName(21, "");
            this.ilImages.Images.SetKeyName(22, "");
            // 
            // cmCollectionsTree
            // 
            this.cmCollectionsTree.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                              this.miRemove,
                                                                                              this.miRestore,
                                                                                              this.miTroubleshooting,
                                                                                              this.miCollectionProperties});
            this.cmCollectionsTree.Popup += new System.EventHandler(this.cmIndexedFolders_Popup);
            // 
            // miRemove
            // 
            this.miRemove.Index = 0;
            this.miRemove.Text = "Remove";
            this.miRemove.Click += new System.EventHandler(this.miRemove_Click);
            // 
            // miRestore
            // 
            this.miRestore.Index = 1;
            this.miRestore.Text = "Restore";
            this.miRestore.Click += new System.EventHandler(this.miRestore_Click);
            // 
            // miTroubleshooting
            // 
            this.miTroubleshooting.Index = 2;
            this.miTroubleshooting.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                              this.miTroubleshootingStatus,
                                                                                              this.miTroubleshootingEstTimeToIndex,
                                                                                              this.miTroubleShootingIndexNow,
                                                                                              this.miTroubleshootingViewLogFiles});
            this.miTroubleshooting.Text = "Troubleshooting";
            // 
            // miTroubleshootingStatus
            // 
            this.miTroubleshootingStatus.Index = 0;
            this.miTroubleshootingStatus.Text = "Status";
            this.miTroubleshootingStatus.Click += new System.EventHandler(this.miTroubleshootingStatus_Click);
            // 
            // miTroubleshootingEstTimeToIndex
            // 
            this.miTroubleshootingEstTimeToIndex.Index = 1;
            this.miTroubleshootingEstTimeToIndex.Text = "Est. Time To Index";
            // 
            // miTroubleShootingIndexNow
            // 
            this.miTroubleShootingIndexNow.Index = 2;
            this.miTroubleShootingIndexNow.Text = "Index Now";
            this.miTroubleShootingIndexNow.Click += new System.EventHandler(this.miTroubleShootingIndexNow_Click);
            // 
            // miTroubleshootingViewLogFiles
            // 
            this.miTroubleshootingViewLogFiles.Index = 3;
            this.miTroubleshootingViewLogFiles.Text = "View Log Files";
            this.miTroubleshootingViewLogFiles.Click += new System.EventHandler(this.miTroubleshootingViewLogFiles_Click);
            // 
            // miCollectionProperties
            // 
            this.miCollectionProperties.Index = 3;
            this.miCollectionProperties.Text = "Collection Properties";
            this.miCollectionProperties.Click += new System.EventHandler(this.miCollectionProperties_Click);
            // 
            // ttIndexedDocument
            // 
            this.ttIndexedDocument.AutoPopDelay = 5000;
            this.ttIndexedDocument.InitialDelay = 500;
            this.ttIndexedDocument.ReshowDelay = 500;
            // 
            // gbBrowse
            // 
            this.gbBrowse.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                   this.lblAddFolder,
                                                                                   this.gbFileSystem,
                                                                                   this.AddressDropDown,
                                                                                   this.btnUp,
                                                                                   this.btnAdd});
            this.gbBrowse.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbBrowse.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold,
                                                         System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.gbBrowse.ForeColor = System.Drawing.Color.Blue;
            this.gbBrowse.Location = new System.Drawing.Point(1, 1);
            this.gbBrowse.Name = "gbBrowse";
            this.gbBrowse.Size = new System.Drawing.Size(740, 225);
            this.gbBrowse.TabIndex = 10;
            this.gbBrowse.TabStop = false;
            this.gbBrowse.Text = "Browse My Network";
            // 
            // lblAddFolder
            // 
            this.lblAddFolder.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                                                             System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.lblAddFolder.ForeColor = System.Drawing.Color.Black;
            this.lblAddFolder.Location = new System.Drawing.Point(75, 200);
            this.lblAddFolder.Name = "lblAddFolder";
            this.lblAddFolder.Size = new System.Drawing.Size(660, 20);
            this.lblAddFolder.TabIndex = 16;
            // 
            // gbFileSystem
            // 
            this.gbFileSystem.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                       this.splitFileSystem,
                                                                                       this.FileSystemList,
                                                                                       this.FileSystemTree});
            this.gbFileSystem.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbFileSystem.Location = new System.Drawing.Point(5, 43);
            this.gbFileSystem.Name = "gbFileSystem";
            this.gbFileSystem.Size = new System.Drawing.Size(735, 153);
            this.gbFileSystem.TabIndex = 15;
            this.gbFileSystem.TabStop = false;
            // 
            // splitFileSystem
            // 
            this.splitFileSystem.BackColor = System.Drawing.SystemColors.Control;
            this.splitFileSystem.Location = new System.Drawing.Point(253, 18);
            this.splitFileSystem.MinExtra = 135;
            this.splitFileSystem.MinSize = 135;
            this.splitFileSystem.Name = "splitFileSystem";
            this.splitFileSystem.Size = new System.Drawing.Size(3, 132);
            this.splitFileSystem.TabIndex = 17;
            this.splitFileSystem.TabStop = false;
            // 
            // FileSystemList
            // 
            this.FileSystemList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                             this.chName,
                                                                                             this.chModified,
                                                                                             this.chCreated,
                                                                                             this.chType,
                                                                                             this.chSize});
            this.FileSystemList.ContextMenu = this.cmFileSystemList;
            this.FileSystemList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FileSystemList.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular,
                                                               System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.FileSystemList.FullRowSelect = true;
            this.FileSystemList.LargeImageList = this.ilImages;
            this.FileSystemList.Location = new System.Drawing.Point(253, 18);
            this.FileSystemList.MultiSelect = false;
            this.FileSystemList.Name = "FileSystemList";
            this.FileSystemList.Size = new System.Drawing.Size(479, 132);
            this.FileSystemList.SmallImageList = this.ilImages;
            this.FileSystemList.TabIndex = 4;
            this.FileSystemList.UseCompatibleStateImageBehavior = false;
            this.FileSystemList.View = System.Windows.Forms.View.Details;
            this.FileSystemList.SelectedIndexChanged += new System.EventHandler(this.FileSystemList_SelectedIndexChanged);
            this.FileSystemList.Click += new System.EventHandler(this.FileSystemList_Click);
            // 
            // chName
            // 
            this.chName.Text = "Name";
            this.chName.Width = 200;
            // 
            // chModified
            // 
            this.chModified.Text = "Modified";
            this.chModified.Width = 110;
            // 
            // chCreated
            // 
            this.chCreated.Text = "Created";
            this.chCreated.Width = 110;
            // 
            // chType
            // 
            this.chType.Text = "Type";
            this.chType.Width = 120;
            // 
            // chSize
            // 
            this.chSize.Text = "Size";
            this.chSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chSize.Width = 80;
            // 
            // cmFileSystemList
            // 
            this.cmFileSystemList.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                             this.miAddCollection});
            // 
            // miAddCollection
            // 
            this.miAddCollection.Index = 0;
            this.miAddCollection.Text = "Add";
            this.miAddCollection.Click += new System.EventHandler(this.miAddCollection_Click);
            // 
            // FileSystemTree
            // 
            this.FileSystemTree.Dock = System.Windows.Forms.DockStyle.Left;
            this.FileSystemTree.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular,
                                                               System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.FileSystemTree.ImageIndex = 0;
            this.FileSystemTree.ImageList = this.ilImages;
            this.FileSystemTree.Location = new System.Drawing.Point(3, 18);
            this.FileSystemTree.Name = "FileSystemTree";
            this.FileSystemTree.SelectedImageIndex = 0;
            this.FileSystemTree.Size = new System.Drawing.Size(250, 132);
            this.FileSystemTree.TabIndex = 3;
            this.FileSystemTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.FileSystemTree_AfterSelect);
            this.FileSystemTree.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(
                this.FileSystemTree_BeforeSelect);
            this.FileSystemTree.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.FileSystemTree_AfterExpand);
            this.FileSystemTree.Click += new System.EventHandler(this.FileSystemTree_Click);
            // 
            // AddressDropDown
            // 
            this.AddressDropDown.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.AddressDropDown.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular,
                                                                System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.AddressDropDown.ItemHeight = 16;
            this.AddressDropDown.Location = new System.Drawing.Point(5, 20);
            this.AddressDropDown.Name = "AddressDropDown";
            this.AddressDropDown.Size = new System.Drawing.Size(700, 22);
            this.AddressDropDown.TabIndex = 1;
            this.AddressDropDown.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.AddressDropDown_DrawItem);
            this.AddressDropDown.SelectedIndexChanged += new System.EventHandler(this.AddressDropDown_SelectedIndexChanged);
            this.AddressDropDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AddressDropDown_KeyPress);
            // 
            // btnUp
            // 
            this.btnUp.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular,
                                                      System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.btnUp.Image = ((System.Drawing.Image) (resources.GetObject("btnUp.Image")));
            this.btnUp.Location = new System.Drawing.Point(710, 20);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(22, 22);
            this.btnUp.TabIndex = 2;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Enabled = false;
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAdd.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular,
                                                       System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.btnAdd.Location = new System.Drawing.Point(10, 198);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(65, 23);
            this.btnAdd.TabIndex = 5;
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // splitControl
            // 
            this.splitControl.BackColor = System.Drawing.SystemColors.Control;
            this.splitControl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitControl.Cursor = System.Windows.Forms.Cursors.HSplit;
            this.splitControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitControl.Location = new System.Drawing.Point(1, 226);
            this.splitControl.MinExtra = 225;
            this.splitControl.MinSize = 225;
            this.splitControl.Name = "splitControl";
            this.splitControl.Size = new System.Drawing.Size(740, 3);
            this.splitControl.TabIndex = 12;
            this.splitControl.TabStop = false;
            this.splitControl.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitControl_SplitterMoved);
            // 
            // btnInclude
            // 
            this.btnInclude.Location = new System.Drawing.Point(0, 0);
            this.btnInclude.Name = "btnInclude";
            this.btnInclude.Size = new System.Drawing.Size(75, 23);
            this.btnInclude.TabIndex = 0;
            // 
            // gbBottom
            // 
            this.gbBottom.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                   this.lblCacheTime,
                                                                                   this.btnRefreshCollections,
                                                                                   this.lblStartupStatus,
                                                                                   this.btnRemove,
                                                                                   this.btnOptions,
                                                                                   this.btnStop,
                                                                                   this.btnIndex,
                                                                                   this.gbStatus,
                                                                                   this.gbCollections});
            this.gbBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbBottom.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold,
                                                         System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.gbBottom.ForeColor = System.Drawing.Color.Blue;
            this.gbBottom.Location = new System.Drawing.Point(1, 229);
            this.gbBottom.Name = "gbBottom";
            this.gbBottom.Size = new System.Drawing.Size(740, 251);
            this.gbBottom.TabIndex = 13;
            this.gbBottom.TabStop = false;
            // 
            // lblCacheTime
            // 
            this.lblCacheTime.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblCacheTime.ForeColor = System.Drawing.Color.Black;
            this.lblCacheTime.Location = new System.Drawing.Point(165, 195);
            this.lblCacheTime.Name = "lblCacheTime";
            this.lblCacheTime.Size = new System.Drawing.Size(290, 15);
            this.lblCacheTime.TabIndex = 14;
            // 
            // btnRefreshCollections
            // 
            this.btnRefreshCollections.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnRefreshCollections.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.btnRefreshCollections.Location = new System.Drawing.Point(10, 195);
            this.btnRefreshCollections.Name = "btnRefreshCollections";
            this.btnRefreshCollections.Size = new System.Drawing.Size(150, 23);
            this.btnRefreshCollections.TabIndex = 13;
            this.btnRefreshCollections.Text = "Refresh Collection Status";
            this.btnRefreshCollections.Click += new System.EventHandler(this.btnRefreshCollections_Click);
            // 
            // lblStartupStatus
            // 
            this.lblStartupStatus.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top |
                                                                                System.Windows.Forms.AnchorStyles.Left |
                                                                                System.Windows.Forms.AnchorStyles.Right);
            this.lblStartupStatus.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                                                                 System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.lblStartupStatus.ForeColor = System.Drawing.Color.Black;
            this.lblStartupStatus.Location = new System.Drawing.Point(10, 220);
            this.lblStartupStatus.Name = "lblStartupStatus";
            this.lblStartupStatus.Size = new System.Drawing.Size(450, 30);
            this.lblStartupStatus.TabIndex = 12;
            this.lblStartupStatus.Text = "BriefTools Administration Tool Loading ...";
            // 
            // btnRemove
            // 
            this.btnRemove.Enabled = false;
            this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnRemove.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular,
                                                          System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.btnRemove.Location = new System.Drawing.Point(400, 30);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(55, 23);
            this.btnRemove.TabIndex = 7;
            this.btnRemove.Text = "Remove";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnOptions
            // 
            this.btnOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular,
                                                           System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.btnOptions.Location = new System.Drawing.Point(670, 195);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(65, 23);
            this.btnOptions.TabIndex = 10;
            this.btnOptions.Text = "Options";
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // btnStop
            // 
            this.btnStop.Enabled = false;
            this.btnStop.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnStop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular,
                                                        System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.btnStop.Location = new System.Drawing.Point(565, 195);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(65, 23);
            this.btnStop.TabIndex = 9;
            this.btnStop.Text = "Stop";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnIndex
            // 
            this.btnIndex.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnIndex.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular,
                                                         System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.btnIndex.Location = new System.Drawing.Point(460, 195);
            this.btnIndex.Name = "btnIndex";
            this.btnIndex.Size = new System.Drawing.Size(65, 23);
            this.btnIndex.TabIndex = 8;
            this.btnIndex.Text = "Index";
            this.btnIndex.Click += new System.EventHandler(this.btnIndex_Click);
            // 
            // gbStatus
            // 
            this.gbStatus.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                   this.lblCurrentDocumentBold,
                                                                                   this.pbDocProgress,
                                                                                   this.lblEstimatedTime,
                                                                                   this.lblCurrentDocument,
                                                                                   this.lblTotalFirmDocuments,
                                                                                   this.lblCurrentCollection,
                                                                                   this.lblDocsRemaining,
                                                                                   this.pbStatus,
                                                                                   this.lblStatus});
            this.gbStatus.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold,
                                                         System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.gbStatus.ForeColor = System.Drawing.Color.Blue;
            this.gbStatus.Location = new System.Drawing.Point(460, 10);
            this.gbStatus.Name = "gbStatus";
            this.gbStatus.Size = new System.Drawing.Size(280, 180);
            this.gbStatus.TabIndex = 1;
            this.gbStatus.TabStop = false;
            this.gbStatus.Text = "Index My Collections";
            // 
            // lblCurrentDocumentBold
            // 
            this.lblCurrentDocumentBold.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold,
                                                                       System.Drawing.GraphicsUnit.Point,
                                                                       ((System.Byte) (0)));
            this.lblCurrentDocumentBold.ForeColor = System.Drawing.Color.Black;
            this.lblCurrentDocumentBold.Location = new System.Drawing.Point(5, 125);
            this.lblCurrentDocumentBold.Name = "lblCurrentDocumentBold";
            this.lblCurrentDocumentBold.Size = new System.Drawing.Size(270, 30);
            this.lblCurrentDocumentBold.TabIndex = 19;
            this.lblCurrentDocumentBold.Text = "Current Docume";
            this.lblCurrentDocumentBold.Visible = false;
            // 
            // pbDocProgress
            // 
            this.pbDocProgress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbDocProgress.Location = new System.Drawing.Point(5, 110);
            this.pbDocProgress.Name = "pbDocProgress";
            this.pbDocProgress.Size = new System.Drawing.Size(150, 15);
            this.pbDocProgress.TabIndex = 18;
            this.pbDocProgress.TabStop = false;
            this.pbDocProgress.Paint += new System.Windows.Forms.PaintEventHandler(this.pbDocProgress_Paint);
            // 
            // lblEstimatedTime
            // 
            this.lblEstimatedTime.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                                                                 System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.lblEstimatedTime.ForeColor = System.Drawing.Color.Black;
            this.lblEstimatedTime.Location = new System.Drawing.Point(5, 45);
            this.lblEstimatedTime.Name = "lblEstimatedTime";
            this.lblEstimatedTime.Size = new System.Drawing.Size(270, 15);
            this.lblEstimatedTime.TabIndex = 7;
            this.lblEstimatedTime.Text = "Estimated Time:";
            // 
            // lblCurrentDocument
            // 
            this.lblCurrentDocument.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                                                                   System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.lblCurrentDocument.ForeColor = System.Drawing.Color.Black;
            this.lblCurrentDocument.Location = new System.Drawing.Point(5, 125);
            this.lblCurrentDocument.Name = "lblCurrentDocument";
            this.lblCurrentDocument.Size = new System.Drawing.Size(100, 15);
            this.lblCurrentDocument.TabIndex = 6;
            this.lblCurrentDocument.Text = "Current Document: ";
            // 
            // lblTotalFirmDocuments
            // 
            this.lblTotalFirmDocuments.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                                                                      System.Drawing.GraphicsUnit.Point,
                                                                      ((System.Byte) (0)));
            this.lblTotalFirmDocuments.ForeColor = System.Drawing.Color.Black;
            this.lblTotalFirmDocuments.Location = new System.Drawing.Point(5, 155);
            this.lblTotalFirmDocuments.Name = "lblTotalFirmDocuments";
            this.lblTotalFirmDocuments.Size = new System.Drawing.Size(270, 15);
            this.lblTotalFirmDocuments.TabIndex = 4;
            this.lblTotalFirmDocuments.Text = "Docs Indexed:";
            // 
            // lblCurrentCollection
            // 
            this.lblCurrentCollection.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                                                                     System.Drawing.GraphicsUnit.Point,
                                                                     ((System.Byte) (0)));
            this.lblCurrentCollection.ForeColor = System.Drawing.Color.Black;
            this.lblCurrentCollection.Location = new System.Drawing.Point(5, 75);
            this.lblCurrentCollection.Name = "lblCurrentCollection";
            this.lblCurrentCollection.Size = new System.Drawing.Size(270, 30);
            this.lblCurrentCollection.TabIndex = 3;
            this.lblCurrentCollection.Text = "Current Collection:";
            // 
            // lblDocsRemaining
            // 
            this.lblDocsRemaining.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                                                                 System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.lblDocsRemaining.ForeColor = System.Drawing.Color.Black;
            this.lblDocsRemaining.Location = new System.Drawing.Point(5, 30);
            this.lblDocsRemaining.Name = "lblDocsRemaining";
            this.lblDocsRemaining.Size = new System.Drawing.Size(270, 15);
            this.lblDocsRemaining.TabIndex = 2;
            this.lblDocsRemaining.Text = "Docs Remaining:";
            // 
            // pbStatus
            // 
            this.pbStatus.Location = new System.Drawing.Point(5, 60);
            this.pbStatus.Minimum = 1;
            this.pbStatus.Name = "pbStatus";
            this.pbStatus.Size = new System.Drawing.Size(270, 15);
            this.pbStatus.TabIndex = 1;
            this.pbStatus.Value = 1;
            // 
            // lblStatus
            // 
            this.lblStatus.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                                                          System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.lblStatus.ForeColor = System.Drawing.Color.Black;
            this.lblStatus.Location = new System.Drawing.Point(5, 15);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(270, 15);
            this.lblStatus.TabIndex = 0;
            this.lblStatus.Text = "Status: Ready";
            // 
            // gbCollections
            // 
            this.gbCollections.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                        this.CollectionsTree});
            this.gbCollections.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold,
                                                              System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.gbCollections.ForeColor = System.Drawing.Color.Blue;
            this.gbCollections.Location = new System.Drawing.Point(5, 10);
            this.gbCollections.Name = "gbCollections";
            this.gbCollections.Size = new System.Drawing.Size(390, 180);
            this.gbCollections.TabIndex = 0;
            this.gbCollections.TabStop = false;
            this.gbCollections.Text = "Manage My Collections";
            // 
            // CollectionsTree
            // 
            this.CollectionsTree.ContextMenu = this.cmCollectionsTree;
            this.CollectionsTree.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                                                                System.Drawing.GraphicsUnit.Point,
                                                                ((System.Byte) (0)));
            this.CollectionsTree.ImageIndex = 0;
            this.CollectionsTree.ImageList = this.ilImages;
            this.CollectionsTree.Location = new System.Drawing.Point(5, 15);
            this.CollectionsTree.Name = "CollectionsTree";
            this.CollectionsTree.SelectedImageIndex = 0;
            this.CollectionsTree.Size = new System.Drawing.Size(380, 160);
            this.CollectionsTree.TabIndex = 6;
            this.CollectionsTree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.CollectionsTree_BeforeExpand);
            this.CollectionsTree.DoubleClick += new System.EventHandler(this.CollectionsTree_DoubleClick);
            this.CollectionsTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.CollectionsTree_AfterSelect);
            this.CollectionsTree.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CollectionsTree_MouseMove);
            this.CollectionsTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CollectionsTree_MouseDown);
            // 
            // initTimer
            // 
            this.initTimer.Enabled = true;
            this.initTimer.Tick += new System.EventHandler(this.initTimer_Tick);
            // 
            // indexTimer
            // 
            this.indexTimer.Interval = 500;
            this.indexTimer.Tick += new System.EventHandler(this.indexTimer_Tick);
            // 
            // BTAdmin
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(742, 481);
            this.Controls.Add(this.gbBottom);
            this.Controls.Add(this.splitControl);
            this.Controls.Add(this.gbBrowse);
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(10, 0);
            this.Menu = this.mainMenu;
            this.MinimumSize = new System.Drawing.Size(750, 508);
            this.Name = "BTAdmin";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.RightToLeftLayout = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Local Search Indexing Administration";
            this.Load += new System.EventHandler(this.Admin_Load);
            this.Activated += new System.EventHandler(this.BTAdmin_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.BTAdmin_Closing);
            this.Resize += new System.EventHandler(this.BTAdmin_Resize);
            this.gbBrowse.ResumeLayout(false);
            this.gbFileSystem.ResumeLayout(false);
            this.gbBottom.ResumeLayout(false);
            this.gbStatus.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize) (this.pbDocProgress)).EndInit();
            this.gbCollections.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Moves to the parent of the selected folder-tree node and uses the parent's Tag as the
        /// new folder when FolderValidator accepts it. A root node has no parent, so nothing
        /// happens. Assigning SelectedNode raises the tree's select events, so
        /// FileSystemTree_BeforeSelect and FileSystemTree_AfterSelect run for the parent, and the
        /// Silver back colour then marks it as the current node.
        /// </summary>
        private void btnUp_Click(object sender, System.EventArgs e)
        {
            TreeNode selectedNode = FileSystemTree.SelectedNode;
            if(selectedNode != null)
            {
                TreeNode parentNode = selectedNode.Parent;
                if(parentNode != null)
                {
                    Cursor = Cursors.WaitCursor;
                    String newFolder = parentNode.Tag.ToString();
                    if(FolderValidator.IsValidFolder(newFolder))
                    {
                        m_CurrentFolder = newFolder;
                        BuildAddressDropDown();
                        this.AddressDropDown.Text = m_CurrentFolder;
                        FileSystemTree.SelectedNode = parentNode;
                        selectedNode.BackColor = Color.White;
                        parentNode.BackColor = Color.Silver;
                    }
                    Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// Fetches the collection list from the service. On any exception it shows the error and
        /// returns null, which CreateIndexTree reports as no collections.
        /// </summary>
        private ArrayList GetIndexCollections()
        {
            try
            {
                myLogger.LogEntry("GetIndexCollections");
                ArrayList arrAryLst = _briefToolsServiceWrapper.GetIndexCollections();
                myLogger.LogExit("GetIndexCollections");
                return arrAryLst;
            }
            catch(Exception ex)
            {
                ShowErrorDialog(ex, false);
                return null;
            }
        }


        #endregion

        #region Build Address Dropdown

        /// <summary>
        /// Decides which context-menu items apply just before the menu opens, for the node that
        /// CollectionsTree_MouseDown selected. Everything starts visible with Index Now enabled,
        /// then items are hidden by node kind. Top-level nodes show none. A collection being
        /// indexed (LightSalmon background) shows none and disables Index Now, a removed one
        /// (Silver text) keeps Index Now disabled, and any other collection gets its estimated time
        /// filled in. Folders show Remove or Restore by colour, and documents show Remove when
        /// included and Restore when not.
        /// </summary>
        private void cmIndexedFolders_Popup(Object sender, System.EventArgs e)
        {
            TreeNode theNode = CollectionsTree.SelectedNode;
            if(theNode != null)
            {
                miRemove.Visible = true;
                miRestore.Visible = true;
                miTroubleshooting.Visible = true;
                miCollectionProperties.Visible = true;

                miTroubleShootingIndexNow.Enabled = true;

                if(theNode.ImageIndex == imageTopLevelNode)
                {
                    miRemove.Visible = false;
                    miRestore.Visible = false;
                    miTroubleshooting.Visible = false;
                    miCollectionProperties.Visible = false;
                }
                else
                {
                    if(IsCollectionNode(theNode))
                    {
                        // Kinds are told apart by ImageIndex, so this cast depends on collection
                        // nodes always carrying an IIndexCollection Tag.
                        IIndexCollection theCollection = (IIndexCollection) theNode.Tag;
                        miRestore.Visible = false;

                        if(theNode.BackColor == Color.LightSalmon)
                        {
                            // BEING INDEXED
                            miRemove.Visible = false;
                            miRestore.Visible = false;
                            miTroubleshooting.Visible = false;
                            miCollectionProperties.Visible = false;
                            miTroubleShootingIndexNow.Enabled = false;
                        }
                        else if(theNode.ForeColor == Color.Silver)
                        {
                            // REMOVED
                            miRestore.Visible = false;
                            miTroubleShootingIndexNow.Enabled = false;
                        }
                        else
                        {
                            long cSize = theCollection.CollectionSizeInBytes;
                            // The collection size in bytes is turned into minutes by the helper,
                            // and the result becomes the text of the Est. Time item, which has no
                            // Click handler.
                            string cTime = myHelper.CalculateTimeToIndex(cSize);
                            miTroubleshootingEstTimeToIndex.Text = "Est. Time to Index - " + cTime + " minute(s)";
                        }
                    }
                    else
                    {
                        if(IsFolderNode(theNode))
                        {
                            if(theNode.ForeColor == Color.Silver)
                            {
                                miRemove.Visible = false;
                            }
                            else
                            {
                                miRestore.Visible = false;
                            }

                            // A placeholder's marker Tag reaching this branch hides Remove, since
                            // there is nothing behind it to exclude.
                            if(theNode.Tag.ToString() == "^^^Unavailable^^^")
                            {
                                miRemove.Visible = false;
                            }
                            miTroubleshooting.Visible = false;
                        }
                        else
                        {
                            // Any node that is not top-level, a collection or a folder is treated
                            // as a document and has to carry an IndexDocument Tag.
                            IndexDocument theDoc = (IndexDocument) theNode.Tag;
                            if(theDoc.Included == true)
                            {
                                miRestore.Visible = false;

                                long iSize = theDoc.Size;
                                string iTime = myHelper.CalculateTimeToIndex(iSize);
                                miTroubleshootingEstTimeToIndex.Text = "Est. Time to Index - " + iTime + " minute(s)";
                            }
                            else
                            {
                                miRemove.Visible = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Owner-draws each dropdown row: an icon indented by the row's indent level, followed by a
        /// label. Lookups use e.Index into the m_ComboFolder lists, which BuildAddressDropDown
        /// keeps aligned with the combo items. Failures inside the try are swallowed by the empty
        /// catch so painting goes on.
        /// </summary>
        private void AddressDropDown_DrawItem(System.Object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            string txt = (String) m_ComboFolderNames[e.Index];
            String path = (String) m_ComboFolderPaths[e.Index];
            String val = "";
            String drive = "";
            int ImageHeight = 16;
            int indx = -1;

            try
            {
                Rectangle rect = e.Bounds;
                Rectangle rectImage = rect;

                rectImage.Width = rectImage.Left + ImageHeight;
                rect.X = rectImage.Right;

                StringFormat fmt = new StringFormat();
                fmt.Alignment = StringAlignment.Near;

                int x;
                // Shortens a stored path to its last folder name for display. The scan starts one
                // character before the end, which skips a trailing backslash, and stops at the
                // previous backslash: C:\Data\Briefs\ is shown as Briefs. C:\ and names with no
                // inner backslash are shown unchanged because no backslash is found after position
                // 0.
                for(x = txt.Length - 2; x > 0; x--)
                {
                    val = txt.Substring(x, 1);
                    if(val == "\\")
                    {
                        drive = txt.Substring(x + 1, txt.Length - x - 2);
                        break;
                    }
                }
                if(drive.Length > 0)
                {
                    txt = drive;
                }

                // Each indent level shifts the icon by one 16-pixel slot, plus a 2-pixel margin,
                // and the text starts where the image rectangle ends. With bounds starting at x 0
                // and indent 2, the icon is drawn at x 34 and the text starts at x 50.
                rectImage.X = 2 + rectImage.X + ImageHeight*(Convert.ToInt32(m_ComboFolderIndents[e.Index]));
                rect.X = rectImage.Right;

                // Add icon to image list if not already there:
                String iconName = m_ComboFolderIcons[e.Index].ToString();
                // A non-empty key names a built-in image. An empty key means the icon is extracted
                // from the path, appended to ilImages and recorded in m_FileTypes at the same
                // position; when extraction returns null, the blank image is used.
                if(iconName.Length > 0)
                {
                    indx = myHelper.GetImageIndex(m_FileTypes, iconName);
                }
                else
                {
                    Icon icon = myHelper.GetFileIcon(path);
                    if(icon == null)
                    {
                        indx = myHelper.GetImageIndex(m_FileTypes, "blank");
                    }
                    else
                    {
                        ilImages.Images.Add(icon.ToBitmap());
                        indx = ilImages.Images.Count - 1;
                        m_FileTypes.Add(iconName.ToLower());
                    }
                }

                e.Graphics.DrawImageUnscaled(ilImages.Images[indx], rectImage.X, rect.Y);
                e.Graphics.DrawString(txt, new Font("Tahoma", 8), new SolidBrush(Color.Black), rect, fmt);
                e.DrawFocusRectangle();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Navigates when Enter is pressed in the address box. An invalid folder shows the expected
        /// syntax and leaves the current folder unchanged. A valid one gets a trailing backslash
        /// (C:\Data becomes C:\Data\), the dropdown and list are rebuilt, and the folder tree is
        /// expanded down to it.
        /// </summary>
        private void AddressDropDown_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            string folder = "";

            if(e.KeyChar == '\r')
            {
                folder = AddressDropDown.Text;
                if(FolderValidator.IsValidFolder(folder) == false)
                {
                    m_Message =
                        "Folder '" + folder + "' is not valid. Valid folder syntax is 'c:\\' or '\\\\server\\share\\'.";
                    MessageBox.Show(m_Message, WindowCaption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
                m_CurrentFolder = folder;

                if(m_CurrentFolder.Substring(m_CurrentFolder.Length - 1, 1) != @"\")
                {
                    m_CurrentFolder = m_CurrentFolder + @"\";
                    AddressDropDown.Text = m_CurrentFolder;
                }

                Cursor = Cursors.WaitCursor;
                BuildAddressDropDown();
                NewFileSystemFoldersPath();

                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Handles a pick from the dropdown. Picking My Computer or the network neighbourhood
        /// changes nothing. Any other row supplies its stored path, which gets a trailing backslash
        /// and is checked with FolderValidator; an unavailable folder restores the previous address
        /// text and shows a message.
        /// </summary>
        private void AddressDropDown_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string folder = "";
            string folderName = "";
            int indx = AddressDropDown.SelectedIndex;

            // Check to see if the selection should be ignored
            // dropdown can contain Desktop, My Documents, My Computer and Network
            // The reason for the ignore is that when this occurs, the previous folder
            // should be the focus across tree and list controls
            // This was requested in bug report
            folderName = m_ComboFolderNames[indx].ToString();
            Shell32.Shell shell = new Shell();
            Shell32.Folder desktop = shell.NameSpace(ShellFolder.Desktop);
            Shell32.Folder myComputer = shell.NameSpace(ShellFolder.MyComputer);
            Shell32.Folder myNetworkPlaces = shell.NameSpace(ShellFolder.MyNetworkPlaces);
            Shell32.Folder myDocuments = shell.NameSpace(ShellFolder.MyDocuments);
            Shell32.Folder networkNeighborhood = shell.NameSpace(ShellFolder.NetworkNeighborhood);
            if(folderName == networkNeighborhood.Title ||
               folderName == myComputer.Title)
            {
                return;
            }

            folder = m_ComboFolderPaths[indx].ToString();
            string attr = folder.Substring(folder.Length - 1, 1);
            if(attr != @"\")
            {
                folder = folder + @"\";
            }

            if(FolderValidator.IsValidFolder(folder) == false)
            {
                AddressDropDown.Text = m_CurrentFolder;
                MessageBox.Show("This folder is not available.", WindowCaption, MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                return;
            }

            m_CurrentFolder = folder;
            Cursor = Cursors.WaitCursor;
            // BuildAddressDropDown lists the folder and refills the combo,
            // NewFileSystemFoldersPath then expands the tree to it, and the address text is set
            // last.
            BuildAddressDropDown();
            NewFileSystemFoldersPath();
            AddressDropDown.Text = m_CurrentFolder;
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Rebuilds the address dropdown and the file list for m_CurrentFolder. Every m_InitFolder
        /// entry becomes a row, and when the current folder's text contains an entry's path, a row
        /// for each backslash-terminated prefix of the current folder follows that entry, one
        /// indent level deeper per step. Finally the list is rebuilt, and the add-folder hint
        /// follows btnAdd, which BuildFileSystemListFolders has just set through SetAddBtn.
        /// </summary>
        private void BuildAddressDropDown()
        {
            int pos = 0;
            int i = 0;
            int rows = 0;
            String drive = "";
            String path = "";

            // this logic is here to prevent the combo from being built
            // twice, which happens when a user changes the address
            // first as they type, and then as a selection is made
            // it was requested in bug report
            if(m_CurrentFolder == m_PreviousFolder)
            {
                return;
            }
            m_PreviousFolder = m_CurrentFolder;

            m_ComboFolderNames.Clear();
            m_ComboFolderPaths.Clear();
            m_ComboFolderIcons.Clear();
            m_ComboFolderIndents.Clear();
            AddressDropDown.Items.Clear();

            for(int i2 = 0; i2 < m_InitFolderNames.Count; i2++)
            {
                drive = m_InitFolderNames[i2].ToString();
                path = m_InitFolderPaths[i2].ToString();
                myLogger.LogGeneral("Build Dropdown: " + string.Format("add: drive={0} path={1}", drive, path));

                m_ComboFolderNames.Add(drive);
                m_ComboFolderPaths.Add(m_InitFolderPaths[i2]);
                m_ComboFolderIcons.Add(m_InitFolderIcons[i2]);
                m_ComboFolderIndents.Add(m_InitFolderIndents[i2]);
                AddressDropDown.Items.Add(path);

                rows = 0;
                if(m_CurrentFolder.Length > 0)
                {
                    if(m_CurrentFolder.IndexOf(path, 0) > -1)
                    {
                        rows = Convert.ToInt32(m_InitFolderIndents[i2]);
                        // For a local path, IndexOf finds no double backslash and returns -1, so
                        // scanning starts at index 3, just past the drive root, which already has
                        // its own row. For C:\Data\Briefs\ under the entry C:\ at indent 1, rows
                        // C:\Data\ at indent 2 and C:\Data\Briefs\ at indent 3 are added. For a
                        // UNC path the match is at 0 and scanning starts at index 4.
                        pos = m_CurrentFolder.IndexOf(@"\\", 0);
                        pos = pos + 4;
                        i = pos;
                        for(i = pos; i < m_CurrentFolder.Length; i++)
                        {
                            if(m_CurrentFolder.Substring(i, 1) == @"\")
                            {
                                rows = rows + 1;
                                AddressDropDown.Items.Add(m_CurrentFolder.Substring(0, i) + @"\");
                                m_ComboFolderNames.Add(m_CurrentFolder.Substring(0, i) + @"\");
                                m_ComboFolderPaths.Add(m_CurrentFolder.Substring(0, i) + @"\");
                                m_ComboFolderIcons.Add("folder");
                                m_ComboFolderIndents.Add(rows);
                            }
                        }
                    }
                }
            }
            // When nothing has been chosen yet, no prefix rows were added, so combo item positions
            // still equal m_InitFolder positions and m_CDriveItem picks the system drive's path.
            if(m_CurrentFolder.Length == 0)
            {
                m_CurrentFolder = (String) AddressDropDown.Items[m_CDriveItem];
            }

            BuildFileSystemList(m_CurrentFolder);

            if(btnAdd.Enabled == true)
            {
                lblAddFolder.Text = "Click to add folder '" + m_CurrentFolder + "' to your collections";
            }
            else
            {
                lblAddFolder.Text = "";
            }
        }

        #endregion

        #region Build FileSystemList

        /// <summary>
        /// Refills the list with subfolders first and then files, inside BeginUpdate and EndUpdate
        /// so it repaints once, then clears the remembered selection because row indexes no longer
        /// apply.
        /// </summary>
        private void BuildFileSystemList(String parentFolderName)
        {
            FileSystemList.BeginUpdate();
            BuildFileSystemListFolders(parentFolderName);
            BuildFileSystemListFiles(parentFolderName);
            FileSystemList.EndUpdate();
            m_CurrentFileSystemItem = -1;
        }

        /// <summary>
        /// Lists the subfolders of parentFolderName, sorted by path, that pass the helper's
        /// attribute filter, each with its last-write time and a shared or plain folder icon. It
        /// also sets the Add and Up buttons for the folder shown. A failure such as a missing or
        /// inaccessible folder is logged and keeps whatever rows were added before it.
        /// </summary>
        private void BuildFileSystemListFolders(String parentFolderName)
        {
            string folderName = "";
            string createDate = "";
            string modDate = "";
            string attr = "";
            string[] items = new string[6];
            DateTime folderDateTime = new DateTime();

            try
            {
                FileSystemList.Items.Clear();
                SetAddBtn(parentFolderName);
                SetUpBtn(parentFolderName);
                myHelper.IsSharedFolder(null);
                String[] folders = Directory.GetDirectories(parentFolderName);
                Array.Sort(folders);
                foreach(string folder in folders)
                {
                    DirectoryInfo di = new DirectoryInfo(folder.ToString());
                    folderName = di.Name;
                    attr = di.Attributes.ToString().ToLower();
                    myLogger.LogGeneral("Build File System Folders: " + string.Format("Folder Name={0} Folder Attributes= {1}", folderName, attr));
                    if(myHelper.ShowThisFolder(attr))
                    {
                        folderDateTime = di.LastWriteTime;
                        modDate = folderDateTime.ToShortDateString();
                        modDate = modDate + " " + folderDateTime.ToShortTimeString();
                        items[0] = folderName;
                        items[4] = "";
                        items[3] = "File Folder";
                        items[1] = modDate;
                        ListViewItem item = new ListViewItem(items);
                        // parentFolderName is joined directly to the folder name, so it is
                        // expected to end in a backslash, as m_CurrentFolder does after
                        // navigation.
                        if(myHelper.IsSharedFolder(parentFolderName + folderName))
                        {
                            item.ImageIndex = myHelper.GetImageIndex(m_FileTypes, "foldershared");
                        }
                        else
                        {
                            item.ImageIndex = imageFolderClosed;
                        }

                        FileSystemList.Items.Add(item);
                    }
                }
            }
            catch
            {
                myLogger.LogError("BuildFileSystemListFolders: An error occured");
            }
        }

        /// <summary>
        /// Adds one row for each file that passes the helper's attribute filter, with size, type
        /// name, and modified and created times; files are listed in the order GetFiles returns
        /// them. An error while listing ends the method through the empty outer catch.
        /// </summary>
        private void BuildFileSystemListFiles(String parentFolderName)
        {
            string folderName = "";
            string createDate = "";
            string modDate = "";
            string attr = "";
            DateTime folderDateTime = new DateTime();
            DateTime fileDateTime = new DateTime();
            string extension = "";
            long size = 0;
            string itemSize = "";
            int icon = 0;

            try
            {
                String[] files = Directory.GetFiles(parentFolderName);
                foreach(string fileName in files)
                {
                    FileInfo di = new FileInfo(fileName.ToString());
                    folderName = di.Name;
                    attr = di.Attributes.ToString().ToLower();
                    myLogger.LogGeneral("Build File System List Files: " + string.Format("File Name={0} File Attributes= {1}", folderName, attr));
                    if(myHelper.ShowThisFile(attr))
                    {
                        extension = di.Extension.ToLower();
                        string[] items = new string[6];
                        // Size in kilobytes is integer division by 1024 plus one: 0 bytes gives 1
                        // KB, 2048 bytes gives 3 KB, and 1,535,000 bytes gives 1,500 KB after
                        // formatting with a thousands separator.
                        size = (di.Length/1024) + 1;
                        itemSize = string.Format("{0:#,###} KB", size);
                        folderDateTime = di.LastWriteTime;
                        fileDateTime = di.CreationTime;
                        items[0] = folderName;
                        items[4] = itemSize;
                        items[3] = myHelper.GetTypeName(parentFolderName + folderName);
                        items[1] = folderDateTime.ToShortDateString() + " " + folderDateTime.ToShortTimeString();
                        items[2] = fileDateTime.ToShortDateString() + " " + fileDateTime.ToShortTimeString();
                        try
                        {
                            // Icons are cached by extension in m_FileTypes. An unknown extension
                            // has its icon extracted and appended, so later files with the same
                            // extension reuse it. Shortcuts (.lnk) are always extracted, each
                            // adding its own entry. If extraction throws, the blank image is used.
                            icon = myHelper.GetImageIndex(m_FileTypes, extension.ToLower());
                            if(icon == -1 || extension.ToLower() == ".lnk")
                            {
                                // the icon was not found, resort to the old way
                                Icon ic = myHelper.GetFileIcon(parentFolderName + folderName);
                                ilImages.Images.Add(ic.ToBitmap());
                                icon = ilImages.Images.Count - 1;
                                m_FileTypes.Add(extension.ToLower());
                            }
                        }
                        catch
                        {
                            icon = myHelper.GetImageIndex(m_FileTypes, "blank");
                        }
                        ListViewItem item = new ListViewItem(items, icon);
                        FileSystemList.Items.Add(item);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Records the selected row and updates the add hint and Add button. For a folder row the
        /// candidate path is the address text plus the folder name and a backslash; for a file row
        /// it is the folder in the address box.
        /// </summary>
        private void FileSystemList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if(FileSystemList.SelectedItems.Count > 0)
            {
                m_CurrentFileSystemItem = FileSystemList.SelectedItems[0].Index;

                string fullName = "";
                if(FileSystemList.Items[m_CurrentFileSystemItem].SubItems[FileSystemListType].Text == "File Folder")
                {
                    fullName = AddressDropDown.Text;
                    fullName = fullName + FileSystemList.Items[m_CurrentFileSystemItem].SubItems[FileSystemListName].Text +
                               @"\";
                    lblAddFolder.Text = "Click to add folder '" + fullName + "' to your collections";
                    SetAddBtn(fullName);
                    myLogger.LogGeneral("Selected Index Changed: " + string.Format("Full Path= {0}", fullName));
                }
                else
                {
                    string name = AddressDropDown.Text;
                    SetAddBtn(name);
                    myLogger.LogGeneral("Selected Index Changed: " + string.Format("Full Path= {0}", name));
                }
            }
        }

        /// <summary>
        /// Updates the Up and Add buttons from the Tag path of the folder node selected when the
        /// tree is clicked.
        /// </summary>
        private void FileSystemTree_Click(object sender, System.EventArgs e)
        {
            TreeNode theNode = FileSystemTree.SelectedNode;
            if(theNode != null)
            {
                string name = theNode.Tag.ToString();
                SetUpBtn(name);
                SetAddBtn(name);
                myLogger.LogGeneral("File System Tree Click: " + string.Format("Folder Path= {0}", name));
                myLogger.LogGeneral("File System Tree Click: " + string.Format("Tree Node= {0}", theNode.Text));
            }
        }

        /// <summary>
        /// Same handling as FileSystemList_SelectedIndexChanged, also run on click, which fires
        /// even when the clicked row was already selected.
        /// </summary>
        private void FileSystemList_Click(object sender, System.EventArgs e)
        {
            if(FileSystemList.SelectedItems.Count > 0)
            {
                m_CurrentFileSystemItem = FileSystemList.SelectedItems[0].Index;

                string fullName = "";
                if(FileSystemList.Items[m_CurrentFileSystemItem].SubItems[FileSystemListType].Text == "File Folder")
                {
                    fullName = AddressDropDown.Text;
                    fullName = fullName + FileSystemList.Items[m_CurrentFileSystemItem].SubItems[FileSystemListName].Text +
                               @"\";
                    lblAddFolder.Text = "Click to add folder '" + fullName + "' to your collections";
                    SetAddBtn(fullName);
                    myLogger.LogGeneral("File System List Click: " + string.Format("Full Path= {0}", fullName));
                }
                else
                {
                    string name = AddressDropDown.Text;
                    SetAddBtn(name);
                    myLogger.LogGeneral("File System List Click: " + string.Format("Full Path= {0}", name));
                }
            }
        }

        #endregion

        #region Index Tree

        /// <summary>
        /// Enables Remove only when the selected item can be removed: never for top-level nodes or
        /// placeholders, always for collection nodes, and for folders and documents only while
        /// their Included flag is set. miTroubleShootingIndexNow_Click later reads
        /// btnRemove.Enabled as its test of whether the item may be indexed.
        /// </summary>
        private void CollectionsTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            TreeNode theNode = e.Node;

            if(theNode != null)
            {
                if(theNode.ImageIndex == imageTopLevelNode)
                {
                    btnRemove.Enabled = false;
                    ttIndexedDocument.Active = false;
                }
                else
                {
                    // Placeholders are recognised by their marker Tag before the kind tests, so
                    // the IIndexCollection and IndexDocument casts below never see a string Tag.
                    if(theNode.Tag.ToString() == "^^^Unavailable^^^")
                    {
                        btnRemove.Enabled = false;
                    }
                    else
                    {
                        if(IsCollectionNode(theNode))
                        {
                            btnRemove.Enabled = true;
                        }
                        else
                        {
                            if(IsFolderNode(theNode))
                            {
                                IIndexCollection theFolder = (IIndexCollection) theNode.Tag;
                                btnRemove.Enabled = theFolder.Included;
                            }
                            else
                            {
                                IndexDocument theDocument = (IndexDocument) theNode.Tag;
                                btnRemove.Enabled = theDocument.Included;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces everything up to and including the first C$ with C:, turning a C$ share path
        /// into a local drive path: \\srv\C$\Briefs\ becomes C:\Briefs\. A path without C$ is
        /// returned unchanged.
        /// </summary>
        private static string MapDirectoryName(string dirname)
        {
            Regex re = new Regex(@".*?C\$(?'remain'.*)");
            Match m = re.Match(dirname);
            if(m.Success)
            {
                return "C:" + m.Groups["remain"].Value;
            }
            return dirname;
        }

        /// <summary>
        /// Opens a document from the collection tree with its associated application; double-clicks
        /// on collection and folder nodes are ignored. The path is the owning collection's name,
        /// given a trailing backslash and passed through MapDirectoryName, followed by the
        /// document's Name: collection \\srv\C$\Briefs with a document named a.doc opens
        /// C:\Briefs\a.doc.
        /// </summary>
        private void CollectionsTree_DoubleClick(object sender, System.EventArgs e)
        {
            string collectionName = "";
            string fileName = "";

            TreeNode theNode = CollectionsTree.SelectedNode;

            if(theNode != null)
            {
                if(theNode.ImageIndex != imageTopLevelNode)
                {
                    if(IsCollectionNode(theNode) || IsFolderNode(theNode))
                    {
                        // Do Nothing
                    }
                    else
                    {
                        collectionName = GetCollectionObject(theNode).Name;
                        IndexDocument theDoc = (IndexDocument) theNode.Tag;

                        if(collectionName.Substring(collectionName.Length - 1, 1) != @"\")
                        {
                            collectionName = collectionName + @"\";
                        }

                        fileName = MapDirectoryName(collectionName) + theDoc.Name;
                        OpenFile(fileName);
                    }
                }
            }
        }

        /// <summary>
        /// A right click selects the node under the pointer first, so the context menu's Popup
        /// handler and menu actions, which all use SelectedNode, act on that node. Right-clicking
        /// empty space leaves no node selected, since GetNodeAt returns null there.
        /// </summary>
        private void CollectionsTree_MouseDown(
            System.Object sender,
            System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Right)
            {
                CollectionsTree.SelectedNode = CollectionsTree.GetNodeAt(e.X, e.Y);
            }
        }

        #endregion

        #region Load Index Tree

        /// <summary>
        /// Rebuilds the collection tree from scratch under two group nodes. Collections whose
        /// creator Id matches the AdminToolPassword value, ignoring case, go under the owner node;
        /// all others go under Other Collections with their creator's name in the label. Each
        /// collection not marked inaccessible gets a placeholder child so it shows an expander, and
        /// its contents are filled later by UpdateCollectionTree or on expansion. A null or empty
        /// list leaves only the two group nodes and shows a message.
        /// </summary>
        private void CreateIndexTree(ArrayList indexes)
        {
            myLogger.LogEntry("Start CreateIndexTree");
            CollectionsTree.Nodes.Clear();
            add_doc_cnt = 0;

            // The value is converted with ToString and lowered once, so each creator comparison
            // below ignores case.
            object um = myRegistry.AdminToolPassword;
            string userNameToTest = um.ToString();
            userNameToTest = userNameToTest.ToLower();
            string userNameToCheck = "";

            lblStartupStatus.Visible = true;

            m_OwnerParentNode = CreateIndexedByNode();
            CollectionsTree.Nodes.Add(m_OwnerParentNode);

            m_OtherParentNode = CreateOtherCollectionsNode();
            CollectionsTree.Nodes.Add(m_OtherParentNode);

            if(indexes == null || indexes.Count == 0)
            {
                m_Message = "No collections have been added.";
                MessageBox.Show(m_Message, WindowCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                myLogger.LogExit("End CreateIndexTree: No Collections.");
                return;
            }

            try
            {
                foreach(IIndexCollection collection in indexes)
                {
                    // BeginUpdate and EndUpdate bracket each collection rather than the whole
                    // loop, so the tree repaints as each collection is added during a long load.
                    CollectionsTree.BeginUpdate();
                    userNameToCheck = collection.Creator.Id.ToLower();
                    if(userNameToCheck == userNameToTest)
                    {
                        // create a tree node to represent the collection
                        TreeNode collectionNode = CreateCollectionNode(collection, true);
                        m_OwnerParentNode.Nodes.Add(collectionNode);
                        // An owned collection that cannot be accessed is greyed with the
                        // unavailable icon and gets no placeholder, so it has no expander and
                        // UpdateCollectionTree skips it by its Silver colour.
                        if(collection.CanAccess)
                        {
                            lblStartupStatus.Text = string.Format("Getting {0} collection", collection.Name);
                            lblStartupStatus.Update();
                            // create a stub node so that we can expand later upon request
                            TreeNode stubNode = new TreeNode();
                            stubNode.Text = "Collection Data is Unavailable.";
                            stubNode.Tag = "^^^Unavailable^^^";
                            stubNode.ImageIndex = myHelper.GetImageIndex(m_FileTypes, "folder");
                            stubNode.SelectedImageIndex = stubNode.ImageIndex;
                            collectionNode.Nodes.Add(stubNode);
                            // The building icon keeps the node recognised by IsCollectionNode
                            // until UpdateHealthImage replaces it with a health icon.
                            collectionNode.ImageIndex = myHelper.GetImageIndex(m_FileTypes, "collectionbuilding");
                            collectionNode.SelectedImageIndex = collectionNode.ImageIndex;
                        }
                        else
                        {
                            collectionNode.ForeColor = Color.Silver;
                            collectionNode.ImageIndex = myHelper.GetImageIndex(m_FileTypes, "collectionna");
                            collectionNode.SelectedImageIndex = collectionNode.ImageIndex;
                        }
                    }
                    else
                    {
                        // create a tree node to represent the collection
                        TreeNode collectionNode = CreateCollectionNode(collection, false);
                        m_OtherParentNode.Nodes.Add(collectionNode);
                        // create a stub node so that we can expand later upon request
                        TreeNode stubNode = new TreeNode();
                        stubNode.Text = "Collection Data is Unavailable.";
                        stubNode.Tag = "^^^Unavailable^^^";
                        stubNode.ImageIndex = myHelper.GetImageIndex(m_FileTypes, "folder");
                        stubNode.SelectedImageIndex = stubNode.ImageIndex;
                        collectionNode.Nodes.Add(stubNode);
                        // Other users' collections use the available icon, which IsCollectionNode
                        // also accepts.
                        collectionNode.ImageIndex = imageCollectionIsAvailable;
                        collectionNode.SelectedImageIndex = collectionNode.ImageIndex;
                    }
                    CollectionsTree.EndUpdate();
                    CollectionsTree.Invalidate();
                    CollectionsTree.Update();
                }
            }
            catch(Exception ex)
            {
                ShowErrorDialog(ex, false);
            }

            // Scrolls the first group node into view after the rebuild, then expands the owner
            // group and refreshes the indexed-document total.
            if(CollectionsTree.Nodes[0].IsVisible == false)
            {
                CollectionsTree.Nodes[0].EnsureVisible();
            }
            CollectionsTree.Update();
            m_OwnerParentNode.Expand();
            UpdateTotalFirmDocuments();

            gbCollections.Text = "Manage My Collections";
            gbCollections.Update();

            myLogger.LogExit("End CreateIndexTree");
        }

        /// <summary>
        /// Walks the subcollections and documents of every owned collection that is not greyed,
        /// then has the UI thread build their nodes through UpdateCollectionTree. When started from
        /// UpdateNetworkPlaces it runs on the worker thread, so the GetSubCollections and
        /// GetDocuments calls made here happen off the UI thread. From miToolsRefresh_Click it runs
        /// on the UI thread, where Invoke runs the delegate directly.
        /// </summary>
        private void GetCollectionData()
        {
            myLogger.LogEntry("GetCollectionData");
            for(int i = 0; i < m_OwnerParentNode.Nodes.Count; i++)
            {
                TreeNode cNode = m_OwnerParentNode.Nodes[i];
                if(IsCollectionNode(cNode))
                {
                    if(cNode.ForeColor != Color.Silver)
                    {
                        IIndexCollection collection = (IIndexCollection) cNode.Tag;
                        IterateCollections(collection);
                    }
                }
            }

            object[] parameters = new Object[1] {m_OwnerParentNode};
            Invoke(new UpdateCollectionTreeDelegate(UpdateCollectionTree), parameters);

            myLogger.LogExit("GetCollectionData");
        }

        /// <summary>
        /// Recurses depth-first through subcollections and reads every document's Name. Nothing is
        /// stored; the tree nodes are built later by BuildIndexTree.
        /// </summary>
        private void IterateCollections(IIndexCollection theCollection)
        {
            myLogger.LogEntry("IterateCollections Start: " + theCollection.Name);
            ArrayList subCollections = theCollection.GetSubCollections();
            for(int i = 0; i < subCollections.Count; i++)
            {
                IIndexCollection col = (IIndexCollection) subCollections[i];
                IterateCollections(col);
            }

            ArrayList docs = theCollection.GetDocuments();
            for(int i = 0; i < docs.Count; i++)
            {
                IndexDocument doc = (IndexDocument) docs[i];
                string docName = doc.Name;
            }
            myLogger.LogExit("IterateCollections End: " + theCollection.Name);
        }

        /// <summary>
        /// Runs on the UI thread. Each child that is not greyed and still holds only its
        /// placeholder has its contents built, and every child that is not greyed gets its health
        /// icon. Application.DoEvents after each collection keeps the window responsive while large
        /// collections load.
        /// </summary>
        private void UpdateCollectionTree(TreeNode theParentNode)
        {
            myLogger.LogEntry("UpdateCollectionTree");

            for(int i = 0; i < theParentNode.Nodes.Count; i++)
            {
                TreeNode cNode = theParentNode.Nodes[i];
                if(cNode.ForeColor != Color.Silver)
                {
                    lblStartupStatus.Text = "Building Collection " + cNode.Text;
                    lblStartupStatus.Update();
                    IIndexCollection collection = (IIndexCollection) cNode.Tag;
                    // A node the user has already expanded no longer starts with the placeholder,
                    // so only its icon is updated here.
                    if(cNode.Nodes[0].Tag.ToString() == "^^^Unavailable^^^")
                    {
                        cNode.Nodes.Clear();
                        BuildIndexTree(cNode.Nodes, collection, collection.Name, true);
                    }

                    UpdateHealthImage(collection, cNode);
                    CollectionsTree.Update();
                    Application.DoEvents();
                }
            }
            lblStartupStatus.Text = "";
            lblStartupStatus.Update();

            gbCollections.Text = "Manage My Collections";
            gbCollections.Update();
            myLogger.LogGeneral("UpdateCollectionTree: Collections Have Been Built");
            myLogger.LogExit("UpdateCollectionTree");
        }

        /// <summary>
        /// Shows the firm-wide indexed count from the service state. Ampersands in the firm name
        /// are doubled because a Label treats a single &amp; as a mnemonic prefix and would not
        /// display it.
        /// </summary>
        private void UpdateTotalFirmDocuments()
        {
            IBriefToolsIndexState state = _briefToolsServiceWrapper.State;
            long totalFirmDocs = state.TotalFirmDocs;
            lblTotalFirmDocuments.Text = m_FirmNameShort.Replace("&", "&&") + " Docs Indexed: " + totalFirmDocs.ToString
                                                                                                      ();
            lblTotalFirmDocuments.Update();
        }

        /// <summary>
        /// Adds nodes for theCollection's contents under theNodes. collectionName is the top
        /// collection's name and stays the same through recursion: at the top, where it equals the
        /// collection's Name, contents go directly under the given nodes, and each subcollection
        /// with a different Name first gets its own folder node. Subcollections come before
        /// documents. With onStartup set, messages are pumped before each document. An exception
        /// shows an error and stops this level, leaving the nodes already added.
        /// </summary>
        public void BuildIndexTree(TreeNodeCollection theNodes,
                                   IIndexCollection theCollection, string collectionName, bool onStartup)
        {
            myLogger.LogEntry("BuildIndexTree Start: " + theCollection.Name);
            TreeNodeCollection myTreeNodeCollection;
            // create a tree node to represent the collection
            if(collectionName != theCollection.Name)
            {
                TreeNode theFolderNode = CreateFolderNode(theCollection);
                theNodes.Add(theFolderNode);
                myTreeNodeCollection = theFolderNode.Nodes;
            }
            else
            {
                myTreeNodeCollection = theNodes;
            }

            try
            {
                ArrayList subCollections = theCollection.GetSubCollections();
                for(int i = 0; i < subCollections.Count; i++)
                {
                    IIndexCollection col = (IIndexCollection) subCollections[i];
                    BuildIndexTree(myTreeNodeCollection, col, collectionName, onStartup);
                }

                foreach(IndexDocument doc in theCollection.GetDocuments())
                {
                    if(onStartup == true)
                    {
                        Application.DoEvents();
                    }
                    AddIndexDocumentNode(myTreeNodeCollection, doc);
                }
            }
            catch(Exception ex)
            {
                ShowErrorDialog(ex, false);
            }
            myLogger.LogExit("BuildIndexTree End: " + theCollection.Name);
        }

        /// <summary>
        /// The owner group node. Handlers recognise it by its top-level image and offer no remove,
        /// tooltip or context actions for it.
        /// </summary>
        private TreeNode CreateIndexedByNode()
        {
            string indexedBy = "";
            TreeNode theIndexedByNode = new TreeNode();
            indexedBy = "Indexed By " + m_UserName;
            theIndexedByNode.Text = indexedBy;
            theIndexedByNode.ImageIndex = imageTopLevelNode;
            theIndexedByNode.SelectedImageIndex = imageTopLevelNode;

            return theIndexedByNode;
        }

        /// <summary>
        /// Builds a collection node labelled by FormatCollectionName, with the creator's name
        /// appended for collections owned by others, the collection object as Tag, and its health
        /// icon.
        /// </summary>
        private TreeNode CreateCollectionNode(IIndexCollection collection, bool CreatedByOwner)
        {
            TreeNode theCollectionNode = new TreeNode();
            String colName = FormatCollectionName(collection.Name);

            if(CreatedByOwner == true)
            {
                theCollectionNode.Text = colName;
            }
            else
            {
                theCollectionNode.Text = colName + " (Created By: " + collection.Creator.Name + ")";
            }
            theCollectionNode.Tag = collection;

            UpdateHealthImage(collection, theCollectionNode);

            return theCollectionNode;
        }

        /// <summary>
        /// Shortens a collection's UNC name for display, using the text after its third backslash.
        /// Without a $, \\srv\share\Briefs becomes "share\Briefs (Shared Collection) " with a
        /// trailing space. With a $, \\srv\C$\Briefs becomes C:\Briefs: the share letter, a colon,
        /// and the rest after the $. A name with fewer than three backslashes returns an empty
        /// string.
        /// </summary>
        private String FormatCollectionName(String colName)
        {
            int slashCnt = 0;
            string retName = "";

            if(colName.IndexOf("$") == -1)
            {
                for(int i = 0; i < colName.Length; i++)
                {
                    if(colName.Substring(i, 1) == "\\")
                    {
                        slashCnt++;
                    }
                    if(slashCnt == 3)
                    {
                        retName = colName.Substring(i + 1, colName.Length - i - 1);
                        retName = retName += " (Shared Collection) ";
                        break;
                    }
                }
            }
            else
            {
                for(int i = 0; i < colName.Length; i++)
                {
                    if(colName.Substring(i, 1) == "\\")
                    {
                        slashCnt++;
                    }
                    if(slashCnt == 3)
                    {
                        if(colName.Substring(i + 2, 1) == "$")
                        {
                            retName = colName.Substring(i + 1, 1);
                            retName = retName + ":";
                            retName = retName + colName.Substring(i + 3, colName.Length - i - 3);
                            break;
                        }
                    }
                }
            }

            return retName;
        }

        private TreeNode CreateOtherCollectionsNode()
        {
            TreeNode theOtherCollectionsNode = new TreeNode();
            theOtherCollectionsNode.Text = "Other Collections";
            theOtherCollectionsNode.ImageIndex = imageTopLevelNode;
            theOtherCollectionsNode.SelectedImageIndex = theOtherCollectionsNode.ImageIndex;
            return theOtherCollectionsNode;
        }

        /// <summary>
        /// Folder nodes show the subcollection's Name with the closed-folder image, which
        /// IsFolderNode depends on; excluded subcollections are greyed so Restore rather than
        /// Remove is offered for them.
        /// </summary>
        private TreeNode CreateFolderNode(IIndexCollection collection)
        {
            TreeNode theFolderNode = new TreeNode();
            theFolderNode.Text = collection.Name;
            if(collection.Included == false)
            {
                theFolderNode.ForeColor = Color.Silver;
            }
            theFolderNode.Tag = collection;
            theFolderNode.ImageIndex = imageFolderClosed;
            theFolderNode.SelectedImageIndex = theFolderNode.ImageIndex;
            return theFolderNode;
        }

        #endregion

        #region Add document node

        /// <summary>
        /// Adds one document node labelled with the file name, with an icon chosen from extension
        /// and state, the document as Tag, and grey text when excluded. The running add_doc_cnt is
        /// shown in the group title while large trees load, and any stored error message is written
        /// to the log.
        /// </summary>
        private void AddIndexDocumentNode(TreeNodeCollection myTreeNodeCollection, IndexDocument doc)
        {
            string docExtension = "";
            int imageIndex = -1;
            string shortName = "";
            string errorMsg = "";
            TreeNode theDocumentNode = new TreeNode();
            shortName = myHelper.GetFilename(doc.Name);

            gbCollections.Text = String.Format("Collections: docs({0}) adding {1}", ++add_doc_cnt, shortName);
            gbCollections.Update();

            docExtension = myHelper.GetBTFileExtension(shortName);
            imageIndex = GetCollectionImageIndex(docExtension, doc.State);
            theDocumentNode.ImageIndex = imageIndex;
            theDocumentNode.SelectedImageIndex = theDocumentNode.ImageIndex;
            theDocumentNode.Text = shortName;
            theDocumentNode.Tag = doc;
            if(doc.Included == false)
            {
                theDocumentNode.ForeColor = Color.Silver;
            }

            errorMsg = doc.ErrorMessage.Trim();
            if(errorMsg.Length > 0)
            {
                myLogger.LogError("AddIndexDocumentNode: " + shortName);
                myLogger.LogError("AddIndexDocumentNode: " + errorMsg);
            }
            myTreeNodeCollection.Add(theDocumentNode);
        }

        #endregion

        #region Tree View events

        /// <summary>
        /// Loads a collection's contents the first time it is expanded, which is recognised by the
        /// placeholder child. If the collection's folder no longer passes FolderValidator, the node
        /// is marked unavailable instead: unavailable icon, no children and grey text, so the
        /// expansion shows nothing.
        /// </summary>
        private void CollectionsTree_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            TreeNode theNode = e.Node;
            if(theNode != null)
            {
                if(IsCollectionNode(theNode))
                {
                    IIndexCollection theCollection = (IIndexCollection) theNode.Tag;
                    if(theNode.Nodes[0].Tag.ToString() == "^^^Unavailable^^^")
                    {
                        Cursor = Cursors.WaitCursor;
                        if(FolderValidator.IsValidFolder(theCollection.Name) == true)
                        {
                            theNode.Nodes.Clear();
                            BuildIndexTree(theNode.Nodes, theCollection, theCollection.Name, false);
                            UpdateHealthImage(theCollection, theNode);
                            gbCollections.Text = "Manage My Collections";
                            gbCollections.Update();
                        }
                        else
                        {
                            theNode.SelectedImageIndex = theNode.ImageIndex = imageCollectionNA;
                            theNode.Nodes.Clear();
                            theNode.ForeColor = Color.Silver;
                        }

                        Cursor = Cursors.Arrow;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the collection tree's tooltip to the hover text for the node under the pointer. The
        /// tooltip is reassigned only when the text changes, so moving within one node leaves the
        /// current tip alone. Top-level nodes switch the tooltip off, and a failure while building
        /// the text keeps the previous tip.
        /// </summary>
        private void CollectionsTree_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            TreeNode theNode = CollectionsTree.GetNodeAt(e.X, e.Y);
            String hoverText = "";
            ttIndexedDocument.Active = true;

            if(theNode != null)
            {
                if(theNode.ImageIndex == imageTopLevelNode)
                {
                    ttIndexedDocument.Active = false;
                }
                else
                {
                    try
                    {
                        if(IsCollectionNode(theNode))
                        {
                            IIndexCollection theCollection = (IIndexCollection) theNode.Tag;
                            hoverText = myHelper.BuildCollectionHover(theCollection);
                        }
                        else
                        {
                            if(IsFolderNode(theNode))
                            {
                                IIndexCollection theCollection = (IIndexCollection) theNode.Tag;
                                hoverText = myHelper.BuildFolderHover(theCollection);
                            }
                            else
                            {
                                IndexDocument theDoc = (IndexDocument) theNode.Tag;
                                hoverText = myHelper.BuildDocumentHover(theDoc);
                            }
                        }

                        if(m_CurrentHoverText != hoverText)
                        {
                            ttIndexedDocument.Active = false;
                            ttIndexedDocument.SetToolTip(this.CollectionsTree, hoverText);
                            m_CurrentHoverText = hoverText;
                            ttIndexedDocument.Active = true;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        #endregion

        #region FileSystemTree, add new folders

        /// <summary>
        /// Builds the folder tree from the m_InitFolder lists: indent-0 entries become root nodes
        /// and indent-1 entries children of the latest root. The node titled like the network
        /// neighbourhood is remembered in m_MyNetworkPlacesNode. Icons come from the entry's key
        /// or, for an empty key, from the icon extracted for its path. Every node then gets a
        /// placeholder child if its path has subfolders, so expanders show without deeper levels
        /// being read.
        /// </summary>
        private void BuildFileSystemFolderTree()
        {
            int imageIndex = -1;
            String name = "";
            String path = "";

            TreeNode currentNode = new TreeNode();
            Shell32.Shell shell = new Shell();
            Shell32.Folder networkNeighborhood = shell.NameSpace(ShellFolder.NetworkNeighborhood);

            FileSystemTree.Nodes.Clear();
            FileSystemTree.BeginUpdate();
            myLogger.LogGeneral("Start BuildFileSystemFolderTree");

            for(int i = 0; i < m_InitFolderNames.Count; i++)
            {
                name = m_InitFolderNames[i].ToString();
                path = m_InitFolderPaths[i].ToString();
                TreeNode newNode = new TreeNode();
                if(name == networkNeighborhood.Title)
                {
                    m_MyNetworkPlacesNode = newNode;
                }

                newNode.Text = name;
                newNode.Tag = path;

                // Add Icon to image list if not already there:
                String iconName = m_InitFolderIcons[i].ToString();
                if(iconName.Length > 0)
                {
                    imageIndex = myHelper.GetImageIndex(m_FileTypes, iconName);
                }
                else
                {
                    Icon icon = myHelper.GetFileIcon(path);
                    if(icon == null)
                    {
                        imageIndex = myHelper.GetImageIndex(m_FileTypes, "blank");
                    }
                    else
                    {
                        ilImages.Images.Add(icon.ToBitmap());
                        imageIndex = ilImages.Images.Count - 1;
                        m_FileTypes.Add(iconName.ToLower());
                    }
                }
                newNode.ImageIndex = imageIndex;
                newNode.SelectedImageIndex = newNode.ImageIndex;
                if(Convert.ToInt32(m_InitFolderIndents[i]) == 0)
                {
                    FileSystemTree.Nodes.Add(newNode);
                    currentNode = newNode;
                }
                else
                {
                    currentNode.Nodes.Add(newNode);
                }

                BuildFileSystemListStubFolder(path, newNode);
            }
            FileSystemTree.EndUpdate();
        }


        /// <summary>
        /// Navigates to the selected folder node. When its Tag path is valid, placeholder children
        /// are replaced with the real subfolders; unless the node is My Computer or the network
        /// node, the path gets a trailing backslash, becomes the current folder, and the dropdown,
        /// list, Add and Up buttons follow. An invalid path shows a message, except for those two
        /// nodes.
        /// </summary>
        private void FileSystemTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            TreeNode theNode = e.Node;

            Shell32.Shell shell = new Shell();
            Shell32.Folder desktop = shell.NameSpace(ShellFolder.Desktop);
            Shell32.Folder myComputer = shell.NameSpace(ShellFolder.MyComputer);
            Shell32.Folder myNetworkPlaces = shell.NameSpace(ShellFolder.MyNetworkPlaces);
            Shell32.Folder myDocuments = shell.NameSpace(ShellFolder.MyDocuments);
            Shell32.Folder networkNeighborhood = shell.NameSpace(ShellFolder.NetworkNeighborhood);

            if(theNode != null)
            {
                String newFolder = theNode.Tag.ToString();
                if(FolderValidator.IsValidFolder(newFolder))
                {
                    Cursor = Cursors.WaitCursor;
                    BuildStubNodeFolders(theNode);
                    if(theNode.Text != myComputer.Title &&
                       theNode.Text != networkNeighborhood.Title)
                    {
                        m_CurrentFolder = newFolder;
                        if(newFolder.Substring(newFolder.Length - 1, 1) != @"\")
                        {
                            m_CurrentFolder += @"\";
                        }
                        BuildAddressDropDown();
                        this.AddressDropDown.Text = m_CurrentFolder;
                        SetAddBtn(m_CurrentFolder);
                        SetUpBtn(m_CurrentFolder);
                    }
                    Cursor = Cursors.Arrow;
                }
                else
                {
                    if(theNode.Text != myComputer.Title &&
                       theNode.Text != networkNeighborhood.Title)
                    {
                        MessageBox.Show("This folder is not available.", WindowCaption, MessageBoxButtons.OK,
                                        MessageBoxIcon.Information);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a node for each visible subfolder of folderPath, sorted by path, with the
        /// shared-folder image when the helper reports a share. A backslash goes between path and
        /// name only when folderPath lacks one. Each new node gets its own placeholder if it has
        /// subfolders, keeping the tree one level ahead. An unreadable folder makes GetDirectories
        /// throw out of this method.
        /// </summary>
        private void BuildFileSystemSubFolders(string folderPath, TreeNode parentNode)
        {
            int imageIndex = -1;
            String folderName = "";
            String attr = "";
            String fullPath = "";

            String[] folders = Directory.GetDirectories(folderPath);
            myHelper.IsSharedFolder(null);
            Array.Sort(folders);
            foreach(string folder in folders)
            {
                DirectoryInfo di = new DirectoryInfo(folder.ToString());
                folderName = di.Name;
                attr = di.Attributes.ToString().ToLower();
                if(myHelper.ShowThisFolder(attr))
                {
                    TreeNode newNode = new TreeNode();
                    newNode.Text = folderName;
                    // If the folder path ends in "\" then don't add another
                    if(folderPath.Substring(folderPath.Length - 1, 1) != @"\")
                    {
                        fullPath = folderPath + @"\" + folderName;
                    }
                    else
                    {
                        fullPath = folderPath + folderName;
                    }
                    newNode.Tag = fullPath;
                    if(myHelper.IsSharedFolder(fullPath))
                    {
                        imageIndex = myHelper.GetImageIndex(m_FileTypes, "foldershared");
                    }
                    else
                    {
                        imageIndex = myHelper.GetImageIndex(m_FileTypes, "folder");
                    }

                    newNode.ImageIndex = imageIndex;
                    newNode.SelectedImageIndex = imageIndex;
                    parentNode.Nodes.Add(newNode);
                    BuildFileSystemListStubFolder(fullPath, newNode);
                }
            }
        }

        /// <summary>
        /// Adds the marker child "^^^STUBNODE^^^" when folderPath has at least one subfolder, which
        /// makes the tree draw an expander. A listing failure, such as an unreachable path or one
        /// that is not a file-system path, is ignored and leaves the node without a marker.
        /// </summary>
        private void BuildFileSystemListStubFolder(string folderPath, TreeNode parentNode)
        {
            try
            {
                String[] folders = Directory.GetDirectories(folderPath);
                int imageIndex = -1;
                if(folders.Length > 0)
                {
                    TreeNode newNode = new TreeNode();
                    newNode.Text = "^^^STUBNODE^^^";
                    newNode.Tag = "^^^STUBNODE^^^";
                    imageIndex = myHelper.GetImageIndex(m_FileTypes, "folder");
                    newNode.ImageIndex = imageIndex;
                    newNode.SelectedImageIndex = imageIndex;
                    parentNode.Nodes.Add(newNode);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Replaces a placeholder child with the real subfolders of the node's path. A node with no
        /// children is listed only when its parent is the network node, because UpdateFolderTree
        /// adds network places without placeholders; that branch also expands the node.
        /// </summary>
        private void BuildStubNodeFolders(TreeNode parentNode)
        {
            Shell32.Shell shell = new Shell();
            Shell32.Folder networkNeighborhood = shell.NameSpace(ShellFolder.NetworkNeighborhood);

            if(parentNode.Nodes.Count > 0)
            {
                if(parentNode.Nodes[0].Tag.ToString() == "^^^STUBNODE^^^")
                {
                    parentNode.Nodes.Clear();
                    String folderPath = parentNode.Tag.ToString();
                    BuildFileSystemSubFolders(folderPath, parentNode);
                }
            }
            else
            {
                TreeNode theNode = parentNode.Parent;
                if(theNode != null && theNode.Text == networkNeighborhood.Title)
                {
                    String folderPath = parentNode.Tag.ToString();
                    BuildFileSystemSubFolders(folderPath, parentNode);
                    parentNode.Expand();
                }
            }
        }

        /// <summary>
        /// Fills a node's subfolders when it is expanded, using the same placeholder replacement as
        /// selection.
        /// </summary>
        private void FileSystemTree_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            TreeNode theNode = e.Node;
            if(theNode != null)
            {
                Cursor = Cursors.WaitCursor;
                FileSystemList.BeginUpdate();
                BuildStubNodeFolders(theNode);
                FileSystemList.EndUpdate();
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Expands the folder tree along m_CurrentFolder one level at a time. Each
        /// backslash-terminated prefix is searched from every root: for C:\Data\Briefs\ the
        /// searches are C:\, C:\Data\ and C:\Data\Briefs\. The order matters, because finding a
        /// prefix replaces that node's placeholder with its subfolders, so the node for the next
        /// prefix exists when it is searched; the last match is selected.
        /// </summary>
        private void NewFileSystemFoldersPath()
        {
            string folderPath = "";
            for(int i = 0; i < m_CurrentFolder.Length; i++)
            {
                if(m_CurrentFolder.Substring(i, 1) == "\\")
                {
                    folderPath = m_CurrentFolder.Substring(0, i + 1);
                    for(int j = 0; j < FileSystemTree.Nodes.Count; j++)
                    {
                        UpdateFileSystemTree(folderPath, FileSystemTree.Nodes[j]);
                    }
                }
            }
        }

        // function used by above to select the node for the new folder
        private void UpdateFileSystemTree(string folderPath, TreeNode parentNode)
        {
            string nodeFolderPath = "";
            // Compares each child's path, lowered and with a trailing backslash, to folderPath. A
            // match has its placeholder expanded and is highlighted if it is the current folder,
            // and the search at this level stops there; non-matching children that have children
            // are searched recursively.
            for(int i = 0; i < parentNode.Nodes.Count; i++)
            {
                nodeFolderPath = parentNode.Nodes[i].Tag.ToString();
                if(nodeFolderPath.Substring(nodeFolderPath.Length - 1, 1) != @"\")
                {
                    nodeFolderPath = nodeFolderPath + @"\";
                }

                if(folderPath.ToLower() == nodeFolderPath.ToLower())
                {
                    if(parentNode.Nodes[i].Nodes.Count > 0)
                    {
                        if(parentNode.Nodes[i].Nodes[0].Tag.ToString() == "^^^STUBNODE^^^")
                        {
                            parentNode.Nodes[i].Nodes.Clear();
                            BuildFileSystemSubFolders(folderPath, parentNode.Nodes[i]);
                            parentNode.Expand();
                            parentNode.Nodes[i].Expand();
                        }
                    }
                    if(m_CurrentFolder.ToLower() == nodeFolderPath.ToLower())
                    {
                        if(FileSystemTree.SelectedNode != null)
                        {
                            FileSystemTree.SelectedNode.BackColor = Color.White;
                        }
                        FileSystemTree.SelectedNode = parentNode.Nodes[i];
                        FileSystemTree.SelectedNode.BackColor = Color.Silver;
                    }
                    break;
                }
                else
                {
                    if(parentNode.Nodes[i].Nodes.Count > 0)
                    {
                        UpdateFileSystemTree(folderPath, parentNode.Nodes[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the highlight of the previous selection; btnUp_Click and UpdateFileSystemTree set
        /// the Silver back colour on the new one.
        /// </summary>
        private void FileSystemTree_BeforeSelect(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            if(FileSystemTree.SelectedNode != null)
            {
                FileSystemTree.SelectedNode.BackColor = Color.White;
            }
        }

        #endregion

        #region Index Button

        /// <summary>
        /// Indexes every owned collection after confirmation; with no owned collections the click
        /// does nothing. Stop is enabled and Refresh disabled until UpdateProgressControls sees the
        /// service finish, and m_IndexNowDocumentNode is cleared so finished collections are
        /// rebuilt whole.
        /// </summary>
        private void btnIndex_Click(object sender, System.EventArgs e)
        {
            myLogger.LogEntry("Index Button Click");
            if(m_OwnerParentNode.Nodes.Count < 1)
            {
                return;
            }
            DialogResult dr;
            dr = MessageBox.Show("Are you sure you want to Index?", WindowCaption, MessageBoxButtons.OKCancel,
                                 MessageBoxIcon.Information);
            Application.DoEvents();
            if(dr == DialogResult.Cancel)
            {
                return;
            }

            myLogger.LogGeneral("Indexing all collections");
            btnStop.Enabled = true;
            btnRefreshCollections.Enabled = false;
            m_IndexNowDocumentNode = null;
            try
            {
                for(int i2 = 0; i2 < m_OwnerParentNode.Nodes.Count; i2++)
                {
                    IndexThisNode(m_OwnerParentNode.Nodes[i2]);
                }
            }
            catch(Exception ex)
            {
                ShowErrorDialog(ex, false);
            }
            myLogger.LogExit("Index Button Click");
        }

        /// <summary>
        /// Starts indexing one collection node unless it is greyed. The name is recorded for
        /// UpdateProgressControls, the node turns LightSalmon, which hides its context-menu
        /// actions, and its children are removed until the rebuild after indexing. Enabling
        /// indexTimer starts the half-second polling.
        /// </summary>
        private void IndexThisNode(TreeNode theNode)
        {
            try
            {
                if(theNode.ForeColor != Color.Silver)
                {
                    IIndexCollection theCollection = (IIndexCollection) theNode.Tag;
                    myLogger.LogEntry("Indexing Collection");
                    theCollection.IndexThis();
                    m_CollectionsBeingIndexed.Add(theCollection.Name);
                    theNode.BackColor = Color.LightSalmon;
                    theNode.Nodes.Clear();
                    indexTimer.Enabled = true;
                }
            }
            catch(Exception ex)
            {
                ShowErrorDialog(ex, false);
            }
        }

        /// <summary>
        /// Refreshes the node of a collection that has finished indexing, searching owned
        /// collections and then others and stopping at the first name match in each group, so a
        /// name present in both groups is refreshed in both.
        /// </summary>
        private void RebuildIndexedCollection(string collectionName)
        {
            myLogger.LogEntry("RebuildIndexCollection");
            add_doc_cnt = 0;
            for(int i = 0; i < m_OwnerParentNode.Nodes.Count; i++)
            {
                TreeNode theNode = m_OwnerParentNode.Nodes[i];
                IIndexCollection theCollection = (IIndexCollection) theNode.Tag;
                if(theCollection.Name == collectionName)
                {
                    TreeNode collectionNode = m_OwnerParentNode.Nodes[i];
                    UpdateTheCollectionNode(collectionNode, collectionName);
                    break;
                }
            }

            for(int i = 0; i < m_OtherParentNode.Nodes.Count; i++)
            {
                TreeNode theNode = m_OtherParentNode.Nodes[i];
                IIndexCollection theCollection = (IIndexCollection) theNode.Tag;
                if(theCollection.Name == collectionName)
                {
                    TreeNode collectionNode = m_OtherParentNode.Nodes[i];
                    UpdateTheCollectionNode(collectionNode, collectionName);
                    break;
                }
            }

            gbCollections.Text = "Manage My Collections";
            gbCollections.Update();
            myLogger.LogExit("RebuildIndexCollection");
        }

        /// <summary>
        /// Without a pending single-document request, the collection is fetched again by name, its
        /// children, Tag and health icon are rebuilt, and its LightSalmon marking is cleared. With
        /// one, only that document node is refreshed from a fresh copy of the collection, and the
        /// request is cleared.
        /// </summary>
        private void UpdateTheCollectionNode(TreeNode theNode, string collectionName)
        {
            IIndexCollection theCollection;

            // the index text tree should be rebuilt normal but if it is a
            // single document that is done, only that node should be updated

            if(m_IndexNowDocumentNode == null)
            {
                theCollection = (IIndexCollection) _briefToolsServiceWrapper.GetIndexCollectionByName(collectionName);
                theNode.Nodes.Clear();
                BuildIndexTree(theNode.Nodes, theCollection, theCollection.Name, false);
                theNode.Tag = theCollection;
                UpdateHealthImage(theCollection, theNode);
                theNode.BackColor = Color.White;
            }
            else
            {
                IIndexCollection theCurrentCollection = (IIndexCollection) theNode.Tag;
                String theCurrentCollectionName = theCurrentCollection.Name;
                IIndexCollection theNewCollection =
                    (IIndexCollection) _briefToolsServiceWrapper
                                           .GetIndexCollectionByName(theCurrentCollectionName);
                UpdateIndexNowDocumentNode(m_IndexNowDocumentNode, theNewCollection);
                m_IndexNowDocumentNode = null;
            }
        }

        /// <summary>
        /// Finds the subcollection that holds the document node from its ancestor path, then the
        /// document whose file name equals the node's text, and refreshes the node's icon, Tag and
        /// colours and the owning collection's health icon. It then stops indexTimer and reports
        /// completion. If no collection or document matches, nothing changes.
        /// </summary>
        private void UpdateIndexNowDocumentNode(TreeNode theDocNode, IIndexCollection theCollection)
        {
            string shortName = "";
            string parentPath = GetDocumentParentPath(theDocNode);
            IIndexCollection documentCollection = null;

            documentCollection = GetDocumentCollection(theCollection.Name, theCollection, parentPath);
            if(documentCollection != null)
            {
                string docExtension = "";
                int imageIndex = -1;
                foreach(IndexDocument doc in documentCollection.GetDocuments())
                {
                    shortName = myHelper.GetFilename(doc.Name);
                    if(shortName == theDocNode.Text)
                    {
                        docExtension = "";
                        docExtension = myHelper.GetBTFileExtension(doc.Name);
                        imageIndex = GetCollectionImageIndex(docExtension, doc.State);
                        theDocNode.ImageIndex = imageIndex;
                        theDocNode.SelectedImageIndex = theDocNode.ImageIndex;
                        theDocNode.Text = myHelper.GetFilename(doc.Name);
                        theDocNode.Tag = doc;
                        theDocNode.BackColor = Color.White;
                        if(doc.Included == false)
                        {
                            theDocNode.ForeColor = Color.Silver;
                        }

                        string errorMsg = doc.ErrorMessage.Trim();
                        if(errorMsg.Length > 0)
                        {
                            myLogger.LogError("AddIndexDocumentNode - Error: " + doc.Name);
                            myLogger.LogError("AddIndexDocumentNode - Error: " + errorMsg);
                        }

                        TreeNode theColNode = GetCollectionNode(theDocNode);
                        UpdateHealthImage(theCollection, theColNode);
                        CollectionsTree.Update();
                        indexTimer.Enabled = false;

                        string msg = "Indexing document " + doc.Name + " has finished.";
                        MessageBox.Show(msg, WindowCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the path of collection names from the document's parent up to, but not including,
        /// the top-level node, joined with backslashes and without a trailing one. For a folder B
        /// inside collection A: B gives "B\", A gives "A\B\", and the trim leaves A\B.
        /// </summary>
        private string GetDocumentParentPath(TreeNode theNode)
        {
            string parentPath = "";
            TreeNode theParent = theNode.Parent;
            while(theParent != null)
            {
                if(theParent.ImageIndex == imageTopLevelNode)
                {
                    break;
                }
                IIndexCollection theParentCollection = (IIndexCollection) theParent.Tag;
                parentPath = theParentCollection.Name + @"\" + parentPath;
                theParent = theParent.Parent;
            }
            if(parentPath.Substring(parentPath.Length - 1, 1) == @"\")
            {
                parentPath = parentPath.Substring(0, parentPath.Length - 1);
            }

            return parentPath;
        }

        /// <summary>
        /// Depth-first search for the collection at documentCollectionPath. A collection matches
        /// when its own Name equals the target or when parentPath, the names joined so far, does.
        /// It is called with the top collection's Name as parentPath, so for target A\B the
        /// subcollection B is reached with parentPath A\B and returned. Returns null when nothing
        /// matches.
        /// </summary>
        private IIndexCollection GetDocumentCollection(string parentPath,
                                                       IIndexCollection theCollection, string documentCollectionPath)
        {
            IIndexCollection theFoundCollection = null;

            if(theCollection.Name == documentCollectionPath)
            {
                return theCollection;
            }
            else
            {
                if(parentPath == documentCollectionPath)
                {
                    return theCollection;
                }
            }

            ArrayList subCollections = theCollection.GetSubCollections();
            for(int i = 0; i < subCollections.Count; i++)
            {
                IIndexCollection col = (IIndexCollection) subCollections[i];
                theFoundCollection = GetDocumentCollection(parentPath + @"\" + col.Name, col, documentCollectionPath);
                if(theFoundCollection != null)
                {
                    break;
                }
            }
            return theFoundCollection;
        }

        /// <summary>
        /// Called on each indexTimer tick, every 500 ms. First, each tracked collection the service
        /// no longer lists as in process is rebuilt and dropped from the list. If nothing is in
        /// process, the remaining tracked collections are rebuilt, polling stops and the status
        /// area returns to idle. Otherwise the progress bar, counts, estimated time and current
        /// document are refreshed from the state.
        /// </summary>
        public void UpdateProgressControls()
        {
            int prog = 1;
            int docsIndexed = 0;
            decimal decProg = 0;
            IBriefToolsIndexState state = _briefToolsServiceWrapper.State;
            bool found = true;

            for(int i = 0; i < m_CollectionsBeingIndexed.Count; i++)
            {
                found = false;
                for(int j = 0; j < state.CollectionsInProcess.Length; j++)
                {
                    if(m_CollectionsBeingIndexed[i].ToString() == state.CollectionsInProcess[j])
                    {
                        found = true;
                    }
                }
                if(found == false)
                {
                    RebuildIndexedCollection(m_CollectionsBeingIndexed[i].ToString());
                    m_CollectionsBeingIndexed.RemoveAt(i);
                }
            }

            if(state.CollectionsInProcess.Length == 0)
            {
                for(int i = 0; i < m_CollectionsBeingIndexed.Count; i++)
                {
                    RebuildIndexedCollection(m_CollectionsBeingIndexed[i].ToString());
                }
                indexTimer.Enabled = false;
                lblStatus.Text = "Status: Ready";
                pbStatus.Value = 1;
                lblEstimatedTime.Text = "Estimated Time: ";
                lblDocsRemaining.Text = "Docs Remaining: ";
                lblCurrentCollection.Text = "Current Collection: ";
                lblCurrentDocument.BringToFront();
                lblCurrentDocumentBold.Text = "Current Documen";
                lblCurrentDocumentBold.Visible = false;
                UpdateTotalFirmDocuments();
                m_CurrentDocumentBeingIndexedDots = "";
                pbDocProgress.Invalidate();
                btnStop.Enabled = false;
                btnRefreshCollections.Enabled = true;
            }
            else
            {
                string currentCollection = state.CurrentCollectionName;
                string currentDocument = state.CurrentDocumentName;
                string owner = state.CurrentCollectionOwner;
                int currentTotalDocs = state.CurrentCollectionTotalDocs;
                int docsRemaining = state.DocumentsRemaining;
                string status = state.Status;
                long totalFirmDocs = state.TotalFirmDocs;
                long totalSizeInBytes = state.DocumentsTotalSize;

                // Totals below 1 become 1, and indexed counts below 1 become 1, so the ratio never
                // divides by zero and the bar never drops below its minimum of 1. With 200
                // documents and 150 remaining, 50 are indexed and the bar shows 25.
                if(currentTotalDocs < 1)
                {
                    currentTotalDocs = 1;
                }
                docsIndexed = currentTotalDocs - docsRemaining;
                if(docsIndexed < 1)
                {
                    docsIndexed = 1;
                }
                decProg = (decimal) docsIndexed/(decimal) currentTotalDocs;
                prog = (int) (decProg*100);
                // The result is clamped to the bar's range, because a Value outside Minimum to
                // Maximum throws.
                if(prog > pbStatus.Maximum)
                {
                    prog = pbStatus.Maximum;
                }
                if(prog < pbStatus.Minimum)
                {
                    prog = pbStatus.Minimum;
                }
                pbStatus.Value = prog;

                lblEstimatedTime.Text = "Estimated Time: " + myHelper.CalculateTimeToIndex(totalSizeInBytes) + " minute(s)";
                lblDocsRemaining.Text = "Docs Remaining: " + docsRemaining.ToString();
                // During indexing this label shows the count indexed in the current collection
                // rather than the firm total shown when idle.
                lblTotalFirmDocuments.Text = m_FirmNameShort.Replace("&", "&&") + " Docs Indexed: " +
                                             docsIndexed.ToString();
                lblTotalFirmDocuments.Update();
                lblStatus.Text = "Status: " + status;

                lblCurrentCollection.Text = "Current Collection: " + owner + ": " + currentCollection;
                lblCurrentDocumentBold.Visible = true;
                // Both current-document labels sit at the same position; the regular
                // 100-pixel-wide label is brought to the front over the start of the bold one, so
                // the bold label shows mainly the document name.
                lblCurrentDocumentBold.Text = "Current Documen" + currentDocument;
                lblCurrentDocument.BringToFront();

                // While the same document is reported, one dot is appended per tick and shown
                // after the status text. Once the string has more than 10 dots it restarts, so it
                // cycles from 1 to 11 dots, and a new document resets it to one dot.
                if(m_CurrentDocumentBeingIndexed == currentDocument)
                {
                    if(m_CurrentDocumentBeingIndexedDots.Length > 10)
                    {
                        m_CurrentDocumentBeingIndexedDots = "";
                    }
                    m_CurrentDocumentBeingIndexedDots += ".";

                    lblStatus.Text = lblStatus.Text + m_CurrentDocumentBeingIndexedDots;
                    lblStatus.Update();
                }
                else
                {
                    // document has changed
                    lblStatus.Text = "Status: " + status;
                    m_CurrentDocumentBeingIndexedDots = ".";
                    m_CurrentDocumentBeingIndexed = currentDocument;
                }
                // Repainting runs pbDocProgress_Paint, which places its marker from the dot count.
                pbDocProgress.Invalidate();
            }
        }

        private void indexTimer_Tick(object sender, System.EventArgs e)
        {
            UpdateProgressControls();
        }

        #endregion;

        #region Button Settings

        /// <summary>
        /// Enables Add only for paths of at least four characters, so a drive root such as C:\
        /// (three characters) cannot be added while C:\A\ can; the list's Add menu item follows the
        /// button.
        /// </summary>
        private void SetAddBtn(String folderName)
        {
            if(folderName.Length < 4)
            {
                btnAdd.Enabled = false;
            }
            else
            {
                btnAdd.Enabled = true;
            }
            miAddCollection.Visible = btnAdd.Enabled;
        }

        /// <summary>
        /// Disables Up for the desktop and My Documents roots; otherwise enables it only when the
        /// parent folder exists. For C:\ the parent is an empty string, DirectoryInfo rejects it,
        /// and the catch disables the button.
        /// </summary>
        private void SetUpBtn(String folderName)
        {
            if(IsDesktopFolder(folderName))
            {
                btnUp.Enabled = false;
            }
            else
            {
                DirectoryInfo myFolder;
                folderName = GetParentFolder(folderName);

                try
                {
                    myFolder = new DirectoryInfo(folderName);
                    if(myFolder.Exists == true)
                    {
                        btnUp.Enabled = true;
                    }
                    else
                    {
                        btnUp.Enabled = false;
                    }
                }
                catch
                {
                    btnUp.Enabled = false;
                }
            }
        }

        #endregion;

        #region Utility routines

        ///<Summary>
        /// If there is an unhandled system exception,
        /// pop up a message the user can understand, and log the
        /// error.
        ///</Summary>
        public static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            string errorMsg = "";
            errorMsg = "An error was encountered." + "\n\nTry restarting.\n\n" +
                       "Error message - " + e.Exception.Message;

            MessageBox.Show(errorMsg, WindowCaption, MessageBoxButtons.OK, MessageBoxIcon.Stop);

            try
            {
                // The handler is static and attached in Main before the form exists, so it creates
                // its own logger. The empty catch keeps a logging failure from raising a second
                // exception inside the handler.
                BriefToolsLog myLogger = new BriefToolsLog();
                myLogger.LogError("Unhandled Exception");
                myLogger.LogError("Exception Source: " + e.Exception.Source);
                myLogger.LogError("Exception Message: " + e.Exception.Message);
                myLogger.LogError("Exception StackTrace: " + e.Exception.StackTrace);
                myLogger.LogError("Exception: End ");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps a file extension and a document state to an icon. .wpd and .wp use the
        /// imageWordPerfect images and .doc and .docx the imageWord images. Within each, Error,
        /// New, Deleted and Changed share the generic state icons, Removed gives the excluded icon,
        /// and Unchanged or any other state the unchanged icon. "folder" returns the closed-folder
        /// image, and an unlisted extension returns -1.
        /// </summary>
        private int GetCollectionImageIndex(string extension, DocumentState docState)
        {
            int collectionImageIndex = -1;

            switch(extension)
            {
                    // folder
                case "folder":
                    collectionImageIndex = 0;
                    break;
                    // WPD
                case ".wpd":
                    switch(docState)
                    {
                        case DocumentState.Error:
                            collectionImageIndex = imageErrorDocument;
                            break;
                        case DocumentState.New:
                            collectionImageIndex = imageNewDocument;
                            break;
                        case DocumentState.Deleted:
                            collectionImageIndex = imageDeletedDocument;
                            break;
                        case DocumentState.Changed:
                            collectionImageIndex = imageModifiedDocument;
                            break;
                        case DocumentState.Removed:
                            collectionImageIndex = imageWordPerfectExcluded;
                            break;
                        case DocumentState.Unchanged:
                            collectionImageIndex = imageWordPerfectUnchanged;
                            break;
                        default:
                            collectionImageIndex = imageWordPerfectUnchanged;
                            break;
                    }
                    break;
                    // WP
                case ".wp":
                    switch(docState)
                    {
                        case DocumentState.Error:
                            collectionImageIndex = imageErrorDocument;
                            break;
                        case DocumentState.New:
                            collectionImageIndex = imageNewDocument;
                            break;
                        case DocumentState.Deleted:
                            collectionImageIndex = imageDeletedDocument;
                            break;
                        case DocumentState.Changed:
                            collectionImageIndex = imageModifiedDocument;
                            break;
                        case DocumentState.Removed:
                            collectionImageIndex = imageWordPerfectExcluded;
                            break;
                        case DocumentState.Unchanged:
                            collectionImageIndex = imageWordPerfectUnchanged;
                            break;
                        default:
                            collectionImageIndex = imageWordPerfectUnchanged;
                            break;
                    }
                    break;
                    // 97-2003 word document
                case ".doc":
                    switch(docState)
                    {
                        case DocumentState.Error:
                            collectionImageIndex = imageErrorDocument;
                            break;
                        case DocumentState.New:
                            collectionImageIndex = imageNewDocument;
                            break;
                        case DocumentState.Deleted:
                            collectionImageIndex = imageDeletedDocument;
                            break;
                        case DocumentState.Changed:
                            collectionImageIndex = imageModifiedDocument;
                            break;
                        case DocumentState.Removed:
                            collectionImageIndex = imageWordExcluded;
                            break;
                        case DocumentState.Unchanged:
                            collectionImageIndex = imageWordUnchanged;
                            break;
                        default:
                            collectionImageIndex = imageWordUnchanged;
                            break;
                    }
                    break;
                    // 2007 word document
                case ".docx":
                    switch(docState)
                    {
                        case DocumentState.Error:
                            collectionImageIndex = imageErrorDocument;
                            break;
                        case DocumentState.New:
                            collectionImageIndex = imageNewDocument;
                            break;
                        case DocumentState.Deleted:
                            collectionImageIndex = imageDeletedDocument;
                            break;
                        case DocumentState.Changed:
                            collectionImageIndex = imageModifiedDocument;
                            break;
                        case DocumentState.Removed:
                            collectionImageIndex = imageWordExcluded;
                            break;
                        case DocumentState.Unchanged:
                            collectionImageIndex = imageWordUnchanged;
                            break;
                        default:
                            collectionImageIndex = imageWordUnchanged;
                            break;
                    }
                    break;
            }
            return collectionImageIndex;
        }

        /// <summary>
        /// Checks that a name looks like a drive path (second character ':') or a UNC path (\\
        /// followed by at least one more backslash) and exists. For UNC paths with doPing set, the
        /// host between the leading backslashes and the next backslash is first pinged with a
        /// 10-second timeout: \\srv\share\ pings srv. Names shorter than two characters, failed
        /// pings and exceptions all give false.
        /// </summary>
        private bool IsValidFolder(string folderName, bool doPing)
        {
            bool isNetworkFolder = false;
            bool isLocalFolder = false;

            // did they enter something
            if(folderName.Length < 2)
            {
                return false;
            }

            // is someone trying to enter a drive
            if(folderName.Substring(1, 1) == @":")
            {
                isLocalFolder = true;
            }

            // is someone trying to enter a network path
            if(folderName.Substring(0, 2) == @"\\" && folderName.IndexOf(@"\", 2) > -1)
            {
                isNetworkFolder = true;
                string pingName = "";
                for(int i = 2; i < folderName.Length; i++)
                {
                    if(folderName.Substring(i, 1) == @"\")
                    {
                        break;
                    }
                    pingName = pingName + folderName.Substring(i, 1);
                }
                if(doPing == true)
                {
                    try
                    {
                        Ping ping = new Ping();
                        PingReply reply = ping.Send(pingName, 10000);
                        if(reply.Status != IPStatus.Success)
                        {
                            return false;
                        }
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

            if(isLocalFolder == false && isNetworkFolder == false)
            {
                return false;
            }

            try
            {
                if(Directory.Exists(folderName) == false)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only for the exact path of a desktop-level entry, compared lowercased and with
        /// trailing backslashes. Paths containing neither "desktop" nor "my documents" are rejected
        /// at once without scanning. fullPath must already end in a backslash to match.
        /// </summary>
        private bool IsDesktopFolder(string fullPath)
        {
            string folder = fullPath.ToLower();
            string temp;
            bool returnVal = false;

            if(folder.IndexOf("desktop") == -1 && folder.IndexOf("my documents") == -1)
            {
                return false;
            }

            for(int i = 0; i < m_InitFolderPaths.Count; i++)
            {
                temp = m_InitFolderPaths[i].ToString();
                temp = temp.ToLower();
                if(temp.Substring(temp.Length - 1, 1) != @"\")
                {
                    temp = temp + @"\";
                }
                if(temp == folder)
                {
                    returnVal = true;
                    break;
                }
            }
            return returnVal;
        }

        /// <summary>
        /// Returns the parent of a backslash-terminated path by searching back from the character
        /// before the trailing backslash: C:\Data\Briefs\ gives C:\Data\. The search stops at the
        /// first backslash, so C:\ gives an empty string.
        /// </summary>
        private string GetParentFolder(string folderName)
        {
            int pos = folderName.IndexOf("\\", 0);
            string tmp = "";
            for(int i = folderName.Length - 2; i >= pos; i--)
            {
                if(folderName.Substring(i, 1) == "\\")
                {
                    tmp = folderName.Substring(0, i + 1);
                    break;
                }
            }
            return tmp;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Closes whichever form is active; when invoked from this form's menu, that is this
        /// window, which raises BTAdmin_Closing.
        /// </summary>
        private void miFileExit_Click(object sender, System.EventArgs e)
        {
            Form.ActiveForm.Close();
        }

        /// <summary>
        /// Same behaviour as the Options button, including the refresh after OK.
        /// </summary>
        private void miToolsOptions_Click(object sender, System.EventArgs e)
        {
            btnOptions_Click(sender, e);
            Application.DoEvents();
        }

        private void miHelpAbout_Click(object sender, System.EventArgs e)
        {
            About about = new About();
            about.ShowDialog();
        }

        private void miOpenLogFolder_Click(object sender, System.EventArgs e)
        {
            string LogFolderName = myLogger.LogPath;
            Process.Start("explorer.exe", LogFolderName);
        }

        /// <summary>
        /// Shows the admin help topic through the citation-recognition helper; any failure,
        /// including a missing help file, shows a message instead.
        /// </summary>
        private void miHelpKeyCite_Click(object sender, System.EventArgs e)
        {
            try
            {
                CitationRecognitionHelper helper =
                    CitationRecognitionHelper.Create();
                helper.ShowHelp("admin");
            }
            catch
            {
                MessageBox.Show("Help file not found.", WindowCaption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        private void miRemove_Click(object sender, System.EventArgs e)
        {
            TreeNode theNode = CollectionsTree.SelectedNode;
            if(theNode != null)
            {
                RemoveNode(theNode);
            }
        }


        /// <summary>
        /// Passes the logger's folder path to explorer.exe as its argument.
        /// </summary>
        private void miTroubleshootingViewLogFiles_Click(object sender, System.EventArgs e)
        {
            string LogFolderName = myLogger.LogPath;
            Process.Start("explorer.exe", LogFolderName);
        }

        /// <summary>
        /// Shows a status dialog for a collection, with its health rating turned from the icon
        /// index into words, or for a document. Folder nodes get no dialog.
        /// </summary>
        private void miTroubleshootingStatus_Click(object sender, System.EventArgs e)
        {
            TreeNode theNode = CollectionsTree.SelectedNode;
            if(theNode != null)
            {
                if(IsCollectionNode(theNode))
                {
                    StatusCollection theStat = new StatusCollection();
                    theStat.Collection = (IIndexCollection) theNode.Tag;
                    int hi = GetHealthIndicatorImage(theStat.Collection);
                    if(hi == imageCollectionAverage)
                    {
                        theStat.CollectionStatus = "average";
                    }
                    else if(hi == imageCollectionAboveAverage)
                    {
                        theStat.CollectionStatus = "above average";
                    }
                    else if(hi == imageCollectionHigh)
                    {
                        theStat.CollectionStatus = "high";
                    }
                    theStat.ShowDialog();
                }
                else
                {
                    if(IsFolderNode(theNode))
                    {
                    }
                    else
                    {
                        StatusDocument theStat = new StatusDocument();
                        theStat.IndexDocument = (IndexDocument) theNode.Tag;
                        theStat.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Indexes the selected item on request. btnRemove.Enabled, set by
        /// CollectionsTree_AfterSelect, is the test: removed or unavailable items are refused. A
        /// collection goes through IndexThisNode with the single-document request cleared. A
        /// document is indexed alone: its collection's name is tracked, the node is remembered in
        /// m_IndexNowDocumentNode so completion refreshes only it, and polling starts. If starting
        /// fails, the whole tracking list is cleared and polling stops.
        /// </summary>
        private void miTroubleShootingIndexNow_Click(object sender, System.EventArgs e)
        {
            TreeNode theNode = CollectionsTree.SelectedNode;
            if(btnRemove.Enabled == false)
            {
                MessageBox.Show("Indexing is not possible restore the item.", WindowCaption, MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                return;
            }
            if(IsCollectionNode(theNode))
            {
                btnStop.Enabled = true;
                btnRefreshCollections.Enabled = false;
                try
                {
                    m_IndexNowDocumentNode = null;
                    IndexThisNode(theNode);
                }
                catch(Exception ex)
                {
                    ShowErrorDialog(ex, false);
                }
            }
            else
            {
                if(IsFolderNode(theNode))
                {
                    // nothing
                }
                else
                {
                    try
                    {
                        IndexDocument theDoc = (IndexDocument) theNode.Tag;
                        MessageBox.Show("Indexing Document " + theDoc.Name + ".", WindowCaption, MessageBoxButtons.OK,
                                        MessageBoxIcon.Information);
                        Application.DoEvents();
                        myLogger.LogGeneral("Start Indexing 1 Document: " + theDoc.Name);
                        theNode.BackColor = Color.LightSalmon;
                        IIndexCollection theCollection = GetCollectionObject(theNode);
                        m_CollectionsBeingIndexed.Add(theCollection.Name);
                        m_IndexNowDocumentNode = theNode;
                        theDoc.IndexThis();
                        indexTimer.Enabled = true;
                    }
                    catch(Exception ex)
                    {
                        ShowErrorDialog(ex, false);
                        m_IndexNowDocumentNode = null;
                        m_CollectionsBeingIndexed.Clear();
                        theNode.BackColor = Color.White;
                        indexTimer.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Opens collection properties for a collection node, or for the collection containing the
        /// selected folder or document, with the health rating in words.
        /// </summary>
        private void miCollectionProperties_Click(object sender, System.EventArgs e)
        {
            TreeNode theNode = CollectionsTree.SelectedNode;
            if(theNode != null)
            {
                CollectionProperties theProps = new CollectionProperties();
                if(IsCollectionNode(theNode))
                {
                    theProps.IndexCollection = (IIndexCollection) theNode.Tag;
                }
                else
                {
                    theProps.IndexCollection = GetCollectionObject(theNode);
                }

                int hi = GetHealthIndicatorImage(theProps.IndexCollection);
                if(hi == imageCollectionAverage)
                {
                    theProps.CollectionStatus = "average";
                }
                else if(hi == imageCollectionAboveAverage)
                {
                    theProps.CollectionStatus = "above average";
                }
                else if(hi == imageCollectionHigh)
                {
                    theProps.CollectionStatus = "high";
                }

                theProps.ShowDialog();
            }
        }

        /// <summary>
        /// Restores an excluded folder or document. A folder is marked included, shown in black and
        /// filled again with its direct documents; a document is marked included and gets its state
        /// icon back. Remove is re-enabled to match. Collection nodes are left as they are, and
        /// focus returns to the tree in every case.
        /// </summary>
        private void miRestore_Click(object sender, System.EventArgs e)
        {
            string name = "";
            string extension = "";
            TreeNode theNode = CollectionsTree.SelectedNode;
            if(theNode != null)
            {
                if(IsCollectionNode(theNode))
                {
                }
                else
                {
                    if(IsFolderNode(theNode))
                    {
                        try
                        {
                            IIndexCollection theCollection = (IIndexCollection) theNode.Tag;
                            theNode.ForeColor = Color.Black;
                            theCollection.Included = true;
                            theNode.Tag = theCollection;
                            btnRemove.Enabled = theCollection.Included;
                            foreach(IndexDocument doc in theCollection.GetDocuments())
                            {
                                AddIndexDocumentNode(theNode.Nodes, doc);
                            }
                        }
                        catch(Exception ex)
                        {
                            ShowErrorDialog(ex, false);
                        }
                    }
                    else
                    {
                        try
                        {
                            IndexDocument theDoc = (IndexDocument) theNode.Tag;
                            name = theDoc.Name;
                            extension = myHelper.GetBTFileExtension(name);
                            theDoc.Included = true;
                            theNode.Tag = theDoc;
                            theNode.ForeColor = Color.Black;
                            theNode.ImageIndex = GetCollectionImageIndex(extension, theDoc.State);
                            theNode.SelectedImageIndex = theNode.ImageIndex;
                            btnRemove.Enabled = theDoc.Included;
                        }
                        catch(Exception ex)
                        {
                            ShowErrorDialog(ex, false);
                        }
                    }
                }
            }
            CollectionsTree.Focus();
        }

        /// <summary>
        /// Collection nodes are recognised only by their image: the three health icons plus the
        /// building, unavailable and available icons. Giving a collection node any other icon
        /// changes how every handler treats it.
        /// </summary>
        private bool IsCollectionNode(TreeNode theNode)
        {
            if(theNode.ImageIndex == imageCollectionAverage ||
               theNode.ImageIndex == imageCollectionAboveAverage ||
               theNode.ImageIndex == imageCollectionHigh ||
               theNode.ImageIndex == imageCollectionBuilding ||
               theNode.ImageIndex == imageCollectionNA ||
               theNode.ImageIndex == imageCollectionIsAvailable)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Folder nodes are recognised by the closed or opened folder image.
        /// </summary>
        private bool IsFolderNode(TreeNode theNode)
        {
            if(theNode.ImageIndex == imageFolderOpened || theNode.ImageIndex == imageFolderClosed)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Climbs from the node's parent and returns the Tag of the first ancestor recognised as a
        /// collection. Document and folder nodes built by BuildIndexTree always sit under a
        /// collection node, so the climb ends there.
        /// </summary>
        private IIndexCollection GetCollectionObject(TreeNode theNode)
        {
            bool searching = true;
            IIndexCollection theCollection = null;
            TreeNode CurrentNode = theNode;
            while(searching == true)
            {
                TreeNode ParentNode = CurrentNode.Parent;
                if(IsCollectionNode(ParentNode))
                {
                    theCollection = (IIndexCollection) ParentNode.Tag;
                    searching = false;
                }
                CurrentNode = ParentNode;
            }
            return theCollection;
        }

        /// <summary>
        /// Same climb as GetCollectionObject, returning the ancestor node itself so its icon can be
        /// updated.
        /// </summary>
        private TreeNode GetCollectionNode(TreeNode theNode)
        {
            bool searching = true;
            TreeNode theCollectionNode = null;
            TreeNode CurrentNode = theNode;
            while(searching == true)
            {
                TreeNode ParentNode = CurrentNode.Parent;
                if(IsCollectionNode(ParentNode))
                {
                    theCollectionNode = ParentNode;
                    searching = false;
                }
                CurrentNode = ParentNode;
            }
            return theCollectionNode;
        }

        private void UpdateHealthImage(IIndexCollection theCollection, TreeNode theNode)
        {
            int imageIndex = -1;
            imageIndex = GetHealthIndicatorImage(theCollection);
            theNode.ImageIndex = imageIndex;
            theNode.SelectedImageIndex = theNode.ImageIndex;
        }

        /// <summary>
        /// Rates a collection by the share of its documents that are in error, new or modified,
        /// against the Percent1 and Percent2 thresholds: at or below Percent1 is average, at or
        /// below Percent2 above average, otherwise high. With thresholds 10 and 25, 200 documents
        /// with 5 errors, 10 new and 15 modified give 15 percent, rated above average. An empty
        /// collection, or one whose document count cannot be read, is rated average.
        /// </summary>
        private int GetHealthIndicatorImage(IIndexCollection theCollection)
        {
            int imageIndex = -1;
            int value1 = myRegistry.Percent1;
            int value2 = myRegistry.Percent2;
            double docCount = 0;
            double newCount = 0;
            double errorCount = 0;
            double modCount = 0;
            try
            {
                docCount = Convert.ToDouble(theCollection.DocumentCount);
                newCount = Convert.ToDouble(theCollection.NewCount);
                errorCount = Convert.ToDouble(theCollection.ErrorCount);
                modCount = Convert.ToDouble(theCollection.ModifiedCount);
            }
            catch
            {
            }

            if(docCount == 0)
            {
                imageIndex = imageCollectionAverage;
            }
            else
            {
                double dPercent = (errorCount + newCount + modCount)/docCount;
                // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                // neighbour, so 12.5 percent becomes 12.
                int iPercent = Convert.ToInt32(dPercent*100);
                if(iPercent <= value1)
                {
                    imageIndex = imageCollectionAverage;
                }
                else if(iPercent <= value2)
                {
                    imageIndex = imageCollectionAboveAverage;
                }
                else
                {
                    imageIndex = imageCollectionHigh;
                }
            }
            return imageIndex;
        }

        /// <summary>
        /// Opens the file with its associated application through the shell; a failure shows a
        /// message naming the file.
        /// </summary>
        private void OpenFile(String fileName)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.UseShellExecute = true;
                psi.FileName = fileName;
                Process.Start(psi);
            }
            catch
            {
                m_Message = "There was a problem opening file '" + fileName +
                            "'.\nCheck that there is an application associated with it.";
                MessageBox.Show(m_Message, WindowCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Logs the exception's source, message and stack trace, shows the message, and closes the
        /// form only when closeAdmin is true.
        /// </summary>
        private void ShowErrorDialog(Exception ex, bool closeAdmin)
        {
            myLogger.LogError("Exception Source: " + ex.Source);
            myLogger.LogError("Exception Message: " + ex.Message);
            myLogger.LogError("Exception StackTrace: " + ex.StackTrace);
            MessageBox.Show(ex.Message, WindowCaption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            Application.DoEvents();
            if(closeAdmin == true)
            {
                Close();
            }
        }

        /// <summary>
        /// Stops indexing on request. The status area is reset, Stop disabled and Refresh
        /// re-enabled before the service is asked to end indexing, and the caption becomes
        /// WindowCaption, which Main searches for first.
        /// </summary>
        private void btnStop_Click(object sender, System.EventArgs e)
        {
            myLogger.LogGeneral("btnStop_Click");
            Cursor = Cursors.WaitCursor;
            this.Text = WindowCaption;
            lblStatus.Text = "Status: Stopped";
            lblEstimatedTime.Text = "Estimated Time: ";
            lblDocsRemaining.Text = "Docs Remaining: ";
            UpdateTotalFirmDocuments();
            lblCurrentCollection.Text = "Current Collection: ";
            pbStatus.Value = pbStatus.Minimum;
            btnStop.Enabled = false;
            btnRefreshCollections.Enabled = true;
            Cursor = Cursors.Arrow;
            try
            {
                _briefToolsServiceWrapper.KillIndex();
            }
            catch(Exception ex)
            {
                ShowErrorDialog(ex, false);
            }
        }

        /// <summary>
        /// Lays out controls from the values recorded in the constructor. gbBrowse is docked to the
        /// top, so its width follows the form, and its growth since startup is added to widths and
        /// left positions: widening by 200 pixels makes the file list 200 wider and moves Up, the
        /// status box and the buttons 200 right. HeightAdjust is initial minus current bottom
        /// height, so when gbBottom has grown by 100 it is -100, and the collection tree and status
        /// box grow by 100 while the bottom buttons move down 100.
        /// </summary>
        private void BTAdmin_Resize(object sender, System.EventArgs e)
        {
            if(WindowState != FormWindowState.Minimized)
            {
                int WidthAdjust = gbBrowse.Width - gbBrowseInitWidth;
                FileSystemList.Width = FileSystemListInitWidth + WidthAdjust;
                gbFileSystem.Width = gbFileSystemInitWidth + WidthAdjust;
                AddressDropDown.Width = AddressDropDownInitWidth + WidthAdjust;
                btnUp.Left = btnUpInitLeft + WidthAdjust;
                gbStatus.Left = gbStatusInitLeft + WidthAdjust;
                btnIndex.Left = btnIndexInitLeft + WidthAdjust;
                btnStop.Left = btnStopInitLeft + WidthAdjust;
                btnOptions.Left = btnOptionsInitLeft + WidthAdjust;
                btnRemove.Left = btnRemoveInitLeft + WidthAdjust;
                gbCollections.Width = gbCollectionsInitWidth + WidthAdjust;
                CollectionsTree.Width = CollectionsTreeInitWidth + WidthAdjust;
                lblAddFolder.Width = lblAddFolderInitWidth + WidthAdjust;

                int HeightAdjust = gbBottomInitHeight - gbBottom.Height;

                gbBottom.Height = gbBottom.Height - HeightAdjust;
                // If the bottom area falls below the splitter's minimum, the browse area is set to
                // that minimum, its inner controls go back to their initial sizes, and the
                // adjustment is recomputed from the new bottom height.
                if(gbBottom.Height < splitControl.MinSize)
                {
                    gbBrowse.Height = splitControl.MinSize;
                    FileSystemList.Height = FileSystemListInitHeight;
                    FileSystemTree.Height = FileSystemTreeInitHeight;
                    gbFileSystem.Height = gbFileSystemInitHeight;
                    btnAdd.Top = btnAddInitTop;
                    lblAddFolder.Top = lblAddFolderInitTop;

                    HeightAdjust = gbBottomInitHeight - gbBottom.Height;
                }

                gbCollections.Height = gbCollectionsInitHeight - HeightAdjust;
                CollectionsTree.Height = CollectionsTreeInitHeight - HeightAdjust;
                gbStatus.Height = gbStatusInitHeight - HeightAdjust;
                btnIndex.Top = btnIndexInitTop - HeightAdjust;
                btnStop.Top = btnStopInitTop - HeightAdjust;
                btnOptions.Top = btnOptionsInitTop - HeightAdjust;
                lblStartupStatus.Top = lblStartupStatusInitTop - HeightAdjust;
                btnRefreshCollections.Top = btnRefreshCollectionsInitTop - HeightAdjust;
                lblCacheTime.Top = lblCacheTimeInitTop - HeightAdjust;
                // Records the splitter position so the next splitControl_SplitterMoved measures
                // from this layout.
                m_PreviousSplitterY = (splitControl.Location.Y);
            }
        }

        /// <summary>
        /// Designer sizes and positions recorded in the constructor, -1 until then. They are not
        /// updated after startup, so every layout BTAdmin_Resize computes is relative to the
        /// designer layout.
        /// </summary>
        private int gbBrowseInitWidth = -1;
        private int AddressDropDownInitWidth = -1;
        private int btnUpInitLeft = -1;
        private int gbFileSystemInitWidth = -1;
        private int FileSystemListInitWidth = -1;
        private int CollectionsTreeInitWidth = -1;
        private int btnRemoveInitLeft = -1;
        private int gbStatusInitLeft = -1;
        private int btnIndexInitLeft = -1;
        private int btnStopInitLeft = -1;
        private int btnOptionsInitLeft = -1;
        private int lblAddFolderInitWidth = -1;
        private int gbCollectionsInitWidth = -1;
        private int gbBottomInitHeight = -1;
        private int gbBrowseInitHeight = -1;
        private int gbCollectionsInitHeight = -1;
        private int CollectionsTreeInitHeight = -1;
        private int gbStatusInitHeight = -1;
        private int btnIndexInitTop = -1;
        private int btnStopInitTop = -1;
        private int btnOptionsInitTop = -1;
        private int lblStartupStatusInitTop = -1;
        private int btnRefreshCollectionsInitTop = -1;
        private int lblCacheTimeInitTop = -1;
        private int FileSystemListInitHeight = -1;
        private int FileSystemTreeInitHeight = -1;
        private int gbFileSystemInitHeight = -1;
        private int btnAddInitTop = -1;
        private int lblAddFolderInitTop = -1;

        /// <summary>
        /// Moves space between the browse and bottom areas by how far the splitter travelled since
        /// the last layout. Moving it up 30 pixels gives movement 30: the file list, tree and their
        /// group shrink by 30 and the Add controls rise, while the collection tree, status box and
        /// bottom buttons grow or move down by 30.
        /// </summary>
        private void splitControl_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            int movement = m_PreviousSplitterY - splitControl.Location.Y;
            FileSystemList.Height = FileSystemList.Height - movement;
            FileSystemTree.Height = FileSystemTree.Height - movement;
            gbFileSystem.Height = gbFileSystem.Height - movement;
            btnAdd.Top = btnAdd.Top - movement;
            lblAddFolder.Top = lblAddFolder.Top - movement;
            CollectionsTree.Height = CollectionsTree.Height + movement;
            gbCollections.Height = gbCollections.Height + movement;
            gbStatus.Height = gbStatus.Height + movement;
            btnIndex.Top = btnIndex.Top + movement;
            btnStop.Top = btnStop.Top + movement;
            btnOptions.Top = btnOptions.Top + movement;
            lblStartupStatus.Top = lblStartupStatus.Top + movement;
            btnRefreshCollections.Top = btnRefreshCollections.Top + movement;
            lblCacheTime.Top = lblCacheTime.Top + movement;
            m_PreviousSplitterY = (splitControl.Location.Y);
        }

        /// <summary>
        /// On OK, runs the same reload as Tools &gt; Refresh.
        /// </summary>
        private void btnOptions_Click(object sender, System.EventArgs e)
        {
            DialogResult dr = ShowOptionsDialog();

            if(dr == DialogResult.OK)
            {
                // Refresh the tool
                miToolsRefresh_Click(sender, e);
            }
        }

        /// <summary>
        /// Shows the options dialog
        /// </summary>
        private DialogResult ShowOptionsDialog()
        {
            // I don't know why the cast to Form is necessary, but we get Compile errors if it's not.
            return ((Form) BriefToolsOptions.Create()).ShowDialog();
        }

        private void btnRemove_Click(object sender, System.EventArgs e)
        {
            myLogger.LogEntry("Remove button Click");
            TreeNode theNode = CollectionsTree.SelectedNode;
            if(theNode != null)
            {
                RemoveNode(theNode);
            }
            myLogger.LogExit("Remove button Click");
        }

        /// <summary>
        /// Confirms, then excludes the item through its object. A collection is marked not included
        /// and its node removed from the tree; a folder is greyed, marked not included and emptied;
        /// a document is greyed, marked not included, given its excluded icon, and Remove is
        /// disabled. Cancel returns focus to the tree. The indexed-document total is refreshed
        /// afterwards.
        /// </summary>
        private void RemoveNode(TreeNode theNode)
        {
            string name = "";
            string extension = "";
            if(IsCollectionNode(theNode))
            {
                m_Message = "Click OK to remove this collection. Click Cancel to cancel.";
            }
            else
            {
                if(IsFolderNode(theNode))
                {
                    m_Message = "Click OK to remove this folder. Click Cancel to cancel.";
                }
                else
                {
                    m_Message = "Click OK to remove this document. Click Cancel to cancel.";
                }
            }
            DialogResult dr;
            dr = MessageBox.Show(m_Message, WindowCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
            Application.DoEvents();
            if(dr == DialogResult.Cancel)
            {
                CollectionsTree.Focus();
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                if(IsCollectionNode(theNode))
                {
                    IIndexCollection theCollection = (IIndexCollection) theNode.Tag;
                    theCollection.Included = false;
                    theNode.Remove();
                }
                else
                {
                    if(IsFolderNode(theNode))
                    {
                        IIndexCollection theCollection = (IIndexCollection) theNode.Tag;
                        theNode.ForeColor = Color.Silver;
                        theCollection.Included = false;
                        theNode.Nodes.Clear();
                        theNode.Tag = theCollection;
                    }
                    else
                    {
                        IndexDocument theDoc = (IndexDocument) theNode.Tag;
                        name = theDoc.Name;
                        extension = myHelper.GetBTFileExtension(name);
                        theDoc.Included = false;
                        theNode.Tag = theDoc;
                        theNode.ForeColor = Color.Silver;
                        int imageIndex = GetCollectionImageIndex(extension, theDoc.State);
                        theNode.ImageIndex = imageIndex;
                        theNode.SelectedImageIndex = imageIndex;
                        btnRemove.Enabled = theDoc.Included;
                    }
                }
                Cursor = Cursors.Arrow;
                UpdateTotalFirmDocuments();
            }
            catch(Exception ex)
            {
                ShowErrorDialog(ex, false);
            }
        }

        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            AddCollection();
        }

        /// <summary>
        /// Adds the folder in the address box, or the folder row selected in the list, as a new
        /// collection. After validation it counts the folder's contents for a confirmation, then
        /// runs the add through AddCollectionAsync while a progress dialog shows. The new
        /// collection goes under the owner node with its contents built at once. Errors from
        /// validation or from the add are shown, and the tree is not changed.
        /// </summary>
        private void AddCollection()
        {
            // check the folder path
            string folder = "";
            folder = AddressDropDown.Text;
            if(FolderValidator.IsValidFolder(folder) == false)
            {
                m_Message = "Folder '" + folder + "' is not valid. Valid folder syntax is 'c:\\' or '\\\\server\\share\\'.";
                MessageBox.Show(m_Message, WindowCaption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                Application.DoEvents();
                return;
            }

            // A folder row selected in the list narrows the target to that subfolder; a file row
            // leaves the address folder as the target.
            if(m_CurrentFileSystemItem > -1)
            {
                if(FileSystemList.Items[m_CurrentFileSystemItem].SubItems[FileSystemListType].Text == "File Folder")
                {
                    folder = folder + FileSystemList.Items[m_CurrentFileSystemItem].SubItems[FileSystemListName].Text +
                             @"\";
                }
            }

            Cursor = Cursors.WaitCursor;
            long[] folderValues = new long[2];
            folderValues = myHelper.GetFolderValues(folder, true);
            // With counts of 1 folder and 7 files the folder count becomes 0 and the message
            // mentions only the 7 files; with 3 and 1 it reads 2 folders and 1 file.
            folderValues[0] = folderValues[0] - 1; // don't count the target folder
            string folderCount = string.Format("{0:#,##0}", folderValues[0]);
            string fileCount = string.Format("{0:#,##0}", folderValues[1]);
            string folderText = " folders ";
            string fileText = " files";
            if(folderValues[0] == 1)
            {
                folderText = " folder ";
            }
            if(folderValues[1] == 1)
            {
                fileText = " file";
            }
            Cursor = Cursors.Arrow;

            if(folderValues[0] == 0)
            {
                m_Message = "You are choosing to add a collection that contains " + fileCount + fileText + ".\n";
            }
            else
            {
                m_Message = "You are choosing to add a collection that contains " + folderCount + folderText + "and " +
                            fileCount + fileText + ".\n";
            }

            m_Message += "Click OK to continue. Click Cancel to cancel.";

            DialogResult dr;
            dr = MessageBox.Show(m_Message, WindowCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
            Application.DoEvents();
            if(dr == DialogResult.Cancel)
            {
                return;
            }

            Cursor = Cursors.WaitCursor;
            myLogger.LogGeneral("Start AddCollectonToIndex: " + folder);
            try
            {
                var dialog = new ProgressDialogWrapper();
                dialog.Title = "Contoso BriefTools";
                dialog.ProgressBar = false;
                dialog.DescriptionLine1 = "Adding...";
                dialog.DescriptionLine2 = Path.GetDirectoryName(folder);
                dialog.CancelButtonCaption = "Closing...";
                dialog.Animation = ProgressDialogWrapper.ProgressAnimation.FlyingPapers;
                dialog.Show(this);
                // The add signals waitHandle when it finishes. The loop waits in 50 ms slices and
                // pumps messages between them so the window and progress dialog keep repainting;
                // once signalled, an exception captured by the add is rethrown here and reported
                // by the outer catch.
                var waitHandle = new AutoResetEvent(false);
                AddCollectionAsync async = AddCollectionAsync.AddCollection(waitHandle, _briefToolsServiceWrapper, folder);
                IIndexCollection coll;
                try
                {
                    while(true)
                    {
                        bool signaled = waitHandle.WaitOne(50, false);
                        if(signaled)
                        {
                            if(async.Exception != null)
                            {
                                throw async.Exception;
                            }
                            coll = async.Result;
                            break;
                        }
                        Application.DoEvents();
                    }
                }
                finally
                {
                    // The finally hides and disposes the dialog whether the add succeeded or
                    // threw.
                    dialog.Hide();
                    dialog.Dispose();
                }

                // Creator for collection added goes here
                TreeNode theCollectionNode;
                theCollectionNode = CreateCollectionNode(coll, true);
                m_OwnerParentNode.Nodes.Add(theCollectionNode);

                add_doc_cnt = 0;
                BuildIndexTree(theCollectionNode.Nodes, coll, coll.Name, false);
                UpdateHealthImage(coll, theCollectionNode);
                m_OwnerParentNode.Expand();
                CollectionsTree.Update();
                m_Message = "Collection '" + folder + "' was successfully added.";
                MessageBox.Show(m_Message, WindowCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                Application.DoEvents();
            }
            catch(Exception ex)
            {
                myLogger.LogError("Error AddCollectonToIndex: " + ex.Message);
                m_Message = ex.Message;
                MessageBox.Show(m_Message, WindowCaption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                Application.DoEvents();
            }

            // Reselects the list row that was chosen before the dialogs took focus.
            if(m_CurrentFileSystemItem > -1)
            {
                FileSystemList.Focus();
                FileSystemList.Items[m_CurrentFileSystemItem].Selected = true;
            }

            myLogger.LogGeneral("End AddCollectonToIndex: " + folder);
            Cursor = Cursors.Arrow;
            gbCollections.Text = "Manage My Collections";
            gbCollections.Update();
        }

        /// <summary>
        /// On close, SaveEndingPosition runs and then the service wrapper's indexing thread is
        /// ended.
        /// </summary>
        private void BTAdmin_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SaveEndingPosition();
            _briefToolsServiceWrapper.KillIndexThread();
        }

        /// <summary>
        /// Runs deferred startup on the first tick only: the timer disables itself, the splitter
        /// position and window size are recorded, and InitializeForm builds everything while the
        /// form is already on screen. FormInitialized guards against a second run.
        /// </summary>
        private void initTimer_Tick(object sender, System.EventArgs e)
        {
            // this is the most reliable way I have found to get
            // the lblCurrentDocument to appear when the form is loaded.
            // All the other different ways of doing it caused double labels
            // to appear, or bring it to front didn't work. This way works.
            if(FormInitialized == false)
            {
                lblCurrentDocument.BringToFront();
                initTimer.Enabled = false;
                m_PreviousSplitterY = (splitControl.Location.Y);
                m_PreviousWindowWidth = this.Width;
                m_PreviousWindowHeight = this.Height;
                AdjustSplits();
                Application.DoEvents();
                InitializeForm();
                FormInitialized = true;
            }
        }

        /// <summary>
        /// With all four values at -1 the condition is false and the window starts maximised; a
        /// fixed rectangle is used only when all four are non-negative.
        /// </summary>
        private void SetStartupPosition()
        {
            int iTop = -1;
            int iLeft = -1;
            int iHeight = -1;
            int iWidth = -1;

            if(iTop > -1 && iLeft > -1 && iHeight > -1 & iWidth > -1)
            {
                StartPosition = FormStartPosition.Manual;
                this.Top = iTop;
                this.Left = iLeft;
                this.Height = iHeight;
                this.Width = iWidth;
            }
            else
            {
                WindowState = FormWindowState.Maximized;
            }
        }

        private void AdjustSplits()
        {
        }

        private void SaveEndingPosition()
        {
            try
            {
                int iTop = (this.Top);
                int iLeft = (this.Left);
                if(iTop < 0)
                {
                    iTop = 0;
                }
                if(iLeft < 0)
                {
                    iLeft = 0;
                }
            }
            catch
            {
            }
        }

        private void miAddCollection_Click(object sender, System.EventArgs e)
        {
            AddCollection();
        }

        /// <summary>
        /// Reloads collections from the service: the cache is cleared, the tree is rebuilt from a
        /// fresh list, contents are filled through GetCollectionData, and the cache-time label is
        /// updated. Index stays disabled during the reload. On failure the error is shown and the
        /// tree is rebuilt empty, which also shows the no-collections message.
        /// </summary>
        private void miToolsRefresh_Click(object sender, System.EventArgs e)
        {
            btnIndex.Enabled = false;
            Cursor = Cursors.WaitCursor;
            try
            {
                this.CollectionsTree.Nodes.Clear();
                lblStartupStatus.Text = "Gathering current collection infomation...";
                lblStartupStatus.Update();
                _briefToolsServiceWrapper.CleanCache();
                ArrayList indexCollection = _briefToolsServiceWrapper.GetIndexCollections();
                CreateIndexTree(indexCollection);
                GetCollectionData();
                SetCacheTime();
            }
            catch(Exception ex)
            {
                ShowErrorDialog(ex, false);
                CreateIndexTree(null);
            }
            Cursor = Cursors.Arrow;
            btnIndex.Enabled = true;
        }

        private void BTAdmin_Activated(object sender, System.EventArgs e)
        {
            this.Update();
        }

        /// <summary>
        /// Draws a 15-pixel green square positioned by the dot count: n dots put it at x = (n - 1)
        /// × 15, capped at the tenth slot, so 4 dots draw at x 45 and 11 dots at x 135. The
        /// 150-pixel box holds exactly ten slots. With no dots nothing is drawn, which is the idle
        /// state after indexing ends.
        /// </summary>
        private void pbDocProgress_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if(pbDocProgress.BackColor != Color.White)
            {
                pbDocProgress.BackColor = Color.White;
            }

            int val = m_CurrentDocumentBeingIndexedDots.Length;
            val--;

            if(val < 0)
            {
                return;
            }
            if(val > 9)
            {
                val = 9;
            }

            int pos = val*15;
            e.Graphics.FillRectangle(new SolidBrush(Color.LightGreen), new Rectangle(pos, 0, 15, 15));
        }

        #endregion

        private void btnRefreshCollections_Click(object sender, System.EventArgs e)
        {
            miToolsRefresh_Click(sender, e);
        }

        /// <summary>
        /// Shows when the service wrapper's collection cache was filled, formatted with the current
        /// culture's default date and time format.
        /// </summary>
        private void SetCacheTime()
        {
            DateTime cacheTime = _briefToolsServiceWrapper.CacheDateTime;
            lblCacheTime.Text = String.Format("Collection display current as of {0}", cacheTime.ToString());
            lblCacheTime.Update();
        }

        /// <summary>
        /// Delegate types used with Invoke so the worker thread can run these methods on the UI
        /// thread.
        /// </summary>
        private delegate void UpdateCollectionTreeDelegate(TreeNode theParentNode);

        private delegate void UpdateDropDownDelegate();

        private delegate void UpdateFolderTreeDelegate();
    }
}
