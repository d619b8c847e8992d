/*
 * Shows a fixed-size dialog that loads settings from an IConfig into tabbed pages, lets the user
 * edit them, and writes them back only when OK passes validation. The constructor picks the
 * sub-app (KM_CLIENT when IsKMClient is set, otherwise BT). Together with ShowLocal, that choice
 * hides identity fields and removes the Indexing and Logging pages that do not apply. On Load the
 * FillIn methods copy config values into controls and keep each starting value in the control's
 * Tag. On OK every Validate step runs before any Update step writes controls back to the config,
 * and before/after values are logged when detailed logging is selected. Authentication radio
 * handlers clear and enable dependent fields as they fire, so the order of assignments in the fill
 * code matters.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;
using Microsoft.Win32;
using Minerex.West.Welvolia.Configuration;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition;

namespace Minerex.West.Welvolia.BriefToolsII.Options
{
    /// <summary>
    /// Summary description for BriefToolsOptions.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BriefToolsOptions : System.Windows.Forms.Form
    {
        #region private constants

        private const string KM_PING_URI_PATTERN = "{0}/km/api/v1/server/ping";

        #endregion

        #region private

        /// <summary>
        /// Caption for the message boxes raised by the validation methods and by the
        /// unexpected-error handler.
        /// </summary>
        private const string DialogCaption = "Northwind BriefTools";
        private System.Windows.Forms.TabControl optionsTab;

        private System.Windows.Forms.TabPage tpSystemOptions;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox txtFirmName;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtFirmNameShort;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TabPage tpCiteFindingOptions;
        private System.Windows.Forms.CheckBox cbIdentifyProFormaCitations;
        private System.Windows.Forms.CheckBox cbIdentifyCitationsWithinParentheses;
        private System.Windows.Forms.Button btnExplanatoryPhrases;
        private System.Windows.Forms.Button btnPublications;
        private System.Windows.Forms.TabPage tpIndexingOptions;
        private System.Windows.Forms.GroupBox gpVitalsIndicators;
        private System.Windows.Forms.TextBox txtPercent3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtPercent2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtPercent1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox cbIncludeSubFolders;
        private System.Windows.Forms.TabPage tpLogging;
        private System.Windows.Forms.GroupBox gbLoggingLevel;
        private System.Windows.Forms.RadioButton rbDetailed;
        private System.Windows.Forms.RadioButton rbStandard;
        private System.Windows.Forms.RadioButton rbMinimum;
        private System.Windows.Forms.Button btnGoToLogFileFolder;
        private System.Windows.Forms.TextBox txtDaysToKeepLogFiles;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox txtEstimatedTime;
        private System.Windows.Forms.Button btnOK;
        /// <summary>
        /// Index into the tab pages that remain after the constructor has removed pages, so the
        /// same number can mean a different page per sub-app; applied at the end of Options_Load.
        /// </summary>
        private int m_DefaultTab = 0;
        /// <summary>
        /// Maps a jurisdiction name to its two-letter abbreviation; built by InitStates during
        /// construction, its keys fill the jurisdiction combo and its values are saved as
        /// LocalJurisdictionAbbr.
        /// </summary>
        private SortedList states;
        /// <summary>
        /// Whole-number thresholds parsed by ValidateIndexingTab and later written by
        /// UpdateIndexingOptionsTab, so validation has to run first or these hold stale values.
        /// </summary>
        private int percent1;
        private int percent2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TabPage tpAutomaticUpdates;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pbAboveAverage;
        private System.Windows.Forms.PictureBox pbHigh;
        private System.Windows.Forms.PictureBox pbAverage;
        private System.Windows.Forms.RadioButton rbDoNotSendDocToWest;
        private System.Windows.Forms.RadioButton rbSendDocToWest;
        private System.Windows.Forms.ComboBox cbDefaultJurisdiction;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button btnHelp;
        /// <summary>
        /// Folder opened by the log-folder button; copied from the log in the constructor and left
        /// null when no log was passed.
        /// </summary>
        private string log_path;
        private IConfig _config;
        private System.Windows.Forms.Button ImportUserPubsBtn;
        private BriefToolsLog _btLog = null;
        private System.Windows.Forms.TabPage tpAuthentication;
        private System.Windows.Forms.GroupBox grpTranparentAuth;
        private System.Windows.Forms.RadioButton rdoApplyClientID;
        private System.Windows.Forms.RadioButton rdoDontApplyClientID;
        private System.Windows.Forms.TextBox txtSponsorID;
        private System.Windows.Forms.Label lblSponsorID;
        private System.Windows.Forms.RadioButton rdoPooledAuth;
        private System.Windows.Forms.RadioButton rdoDefaultAuth;
        private System.Windows.Forms.GroupBox grpClientID;
        private System.Windows.Forms.TextBox txtClientID;
        private System.Windows.Forms.Label lblClientID;
        private System.Windows.Forms.CheckBox chkAutoLogin;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton optShowPWDAndClientID;
        private System.Windows.Forms.RadioButton optShowPwdNoClientID;
        private System.Windows.Forms.RadioButton optHidePwd;
        private System.Windows.Forms.Label urlLocLabel;
        private System.Windows.Forms.ComboBox urlTargetComboBox;
        private System.Windows.Forms.RadioButton rbSendDocToKM;
        private System.Windows.Forms.TextBox tbKMServer;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.CheckBox cbDeleteMarkupAtClose;

        /// <summary>
        /// running sub-apps
        /// </summary>
        public enum SubApp
        {
            /// <summary>
            /// BriefTools II
            /// </summary>
            BT = 0,

            /// <summary>
            /// Cite Link
            /// </summary>
            CITE_LINK = 1,

            /// <summary>
            /// KM Client
            /// </summary>
            KM_CLIENT = 2
        };

        /// <summary>
        /// Chosen once in the constructor and consulted by every fill, validate and update step to
        /// decide which controls and pages take part.
        /// </summary>
        private SubApp _subApp;
        /// <summary>
        /// Backing field for PreventFromSelectingWL; the setter also enables or disables the two
        /// send-document radio buttons.
        /// </summary>
        private bool _preventFromSelectingWL = false;
        #endregion

        #region

        /// <summary>
        /// Set/Return selected tab
        /// </summary>
        public int DefaultTab
        {
            get { return m_DefaultTab; }
            set { m_DefaultTab = value; }
        }

        /// <summary>
        /// LocalJurisdiction getter
        /// </summary>
        public string LocalJurisdiction
        {
            get
            {
                // Reads the config on each call; a null value falls back to "Standard", the same
                // text the jurisdiction combo lists first.
                string jur = _config.LocalJurisdiction;

                if (jur == null)
                    return "Standard";
                else
                    return jur;
            }
        }

        /// <summary>
        /// IdentifyProFormaCitations getter
        /// </summary>
        public bool IdentifyProFormaCitations
        {
            get
            {
                return _config.IdentifyProFormaCitations;
            }
        }

        /// <summary>
        /// SendDocToWest getter
        /// </summary>
        public bool SendDocToWest
        {
            get
            {
                return _config.SendDocToWest;
            }
        }

        /// <summary>
        /// IdentifyCitationsWithinParentheses getter
        /// </summary>
        public bool IdentifyCitationsWithinParentheses
        {
            get
            {
                return _config.IdentifyCitationsWithinParentheses;
            }
        }

        /// <summary>
        /// PreventFromSelectingWL setter/getter
        /// </summary>
        public bool PreventFromSelectingWL
        {
            get
            {
                return _preventFromSelectingWL;
            }
            set
            {
                _preventFromSelectingWL = value;

                // Both send-document radio buttons are switched together, so neither can be chosen
                // alone while the flag is set; the controls exist only after InitializeComponent
                // has run in the constructor.
                if (value == true)
                {
                    rbSendDocToWest.Enabled = false;
                    rbDoNotSendDocToWest.Enabled = false;
                }
                else
                {
                    rbSendDocToWest.Enabled = true;
                    rbDoNotSendDocToWest.Enabled = true;
                }
            }
        }

        private bool _preventFromSelectingKM = false;
        /// <summary>
        /// PreventFromSelectingKM setter/getter
        /// </summary>
        public bool PreventFromSelectingKM
        {
            get
            {
                return _preventFromSelectingKM;
            }
            set
            {
                _preventFromSelectingKM = value;

                // Only the KM send option is toggled here; the other send-document radio buttons
                // keep their own enabled state.
                if (value == true)
                {
                    rbSendDocToKM.Enabled = false;
                }
                else
                {
                    rbSendDocToKM.Enabled = true;
                }
            }
        }

        #endregion

        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.CheckBox cbMaintUlineItalic;

        /// <summary>
        /// Holds the text of the most recent validation message; each check overwrites it before
        /// showing a message box.
        /// </summary>
        private string message = "";

        /// <summary>
        /// Replaced in the constructor by the config's ShowLocal value, which is read once, so
        /// later config changes are not seen by this form.
        /// </summary>
        private bool _showLocal = true;

        #region public method

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="config"></param>
        /// <param name="log"></param>
        public BriefToolsOptions(IConfig config, BriefToolsLog log)
        {
            _config = config;
            _btLog = log;
            _showLocal = _config.ShowLocal;
            // IsKMClient alone decides the sub-app; every other configuration runs as BT.
            if (_config.IsKMClient)
            {
                _subApp = SubApp.KM_CLIENT;
            }
            else
            {
                _subApp = SubApp.BT;
            }
            
            // Controls must exist before the visibility changes below, and states must be filled
            // before Options_Load enumerates it for the jurisdiction combo.
            InitializeComponent();
            InitStates();

            // Identity fields (user, firm, short firm name, password) stay visible only for BT
            // with local features on; in every other case they are hidden here.
            if (!_showLocal || _subApp == SubApp.CITE_LINK || _subApp == SubApp.KM_CLIENT)
            {
                txtUserName.Visible = false;
                txtFirmName.Visible = false;
                txtFirmNameShort.Visible = false;
                label14.Visible = false;
                label9.Visible = false;
                label13.Visible = false;
                label6.Visible = false;
                label7.Visible = false;
                txtPassword.Visible = false;

                if (_subApp == SubApp.CITE_LINK)
                {
                    urlLocLabel.Visible = true;
                    urlTargetComboBox.Visible = true;
                    cbMaintUlineItalic.Visible = true;
                }

                // Removing pages shifts the indices of the pages after them. For the KM client
                // only Indexing goes, so Logging moves from 3 to 2 and Authentication from 4 to 3.
                // Otherwise both Indexing and Logging go and Authentication becomes index 2.
                optionsTab.SuspendLayout();
                
                if(_subApp != SubApp.KM_CLIENT) 
                    optionsTab.Controls.Remove(tpLogging);

                optionsTab.Controls.Remove(tpIndexingOptions);
                optionsTab.ResumeLayout(true);
            }

            // The KM client hides the publication and citation-parsing controls and shows the KM
            // send option and delete-markup box instead; the KM server field stays hidden but is
            // still filled from and written back to KMServerURL.
            if(_subApp == SubApp.KM_CLIENT)
            {
                btnPublications.Visible = false;
                ImportUserPubsBtn.Visible = false;
                btnExplanatoryPhrases.Visible = false;
                cbIdentifyCitationsWithinParentheses.Visible = false;
                cbIdentifyProFormaCitations.Visible = false;
                rbSendDocToKM.Visible = true;

                label7.Visible = false;
                txtPassword.Visible = false;

                label11.Visible = false;
                tbKMServer.Visible = false;
                label12.Visible = false;

                cbDeleteMarkupAtClose.Visible = true;
            }
            else
            {
                cbDeleteMarkupAtClose.Visible = false;
            }

            // Without a log object log_path stays null and the log-folder button opens Explorer
            // with no folder argument.
            if (_btLog != null)
            {
                log_path = _btLog.LogPath;
            }
        }//end of constructor

        /// <summary>
        /// method to Create options
        /// </summary>
        /// <returns></returns>
        [WWSIService("BTOptions")]
        static public BriefToolsOptions Create()
        {
            // Factory that builds the form with a freshly created Config and BriefToolsLog rather
            // than injected ones.
            BriefToolsOptions options;

            Config config = new Config();
            BriefToolsLog log = new BriefToolsLog();
            
            options = new BriefToolsOptions(config, log);
            return options;
        }

        #endregion

        #region private method

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released here when disposing; the base form then
            // disposes its controls.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Pages are added in the order Cite Finding, System, Indexing, Logging,
        /// Authentication, which gives them starting indices 0 to 4 before the constructor removes
        /// any. It also wires the button clicks, the authentication CheckedChanged handlers and the
        /// Load handler.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BriefToolsOptions));
            this.optionsTab = new System.Windows.Forms.TabControl();
            this.tpCiteFindingOptions = new System.Windows.Forms.TabPage();
            this.cbMaintUlineItalic = new System.Windows.Forms.CheckBox();
            this.cbDeleteMarkupAtClose = new System.Windows.Forms.CheckBox();
            this.rbSendDocToKM = new System.Windows.Forms.RadioButton();
            this.urlTargetComboBox = new System.Windows.Forms.ComboBox();
            this.urlLocLabel = new System.Windows.Forms.Label();
            this.ImportUserPubsBtn = new System.Windows.Forms.Button();
            this.cbDefaultJurisdiction = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.rbDoNotSendDocToWest = new System.Windows.Forms.RadioButton();
            this.rbSendDocToWest = new System.Windows.Forms.RadioButton();
            this.cbIdentifyProFormaCitations = new System.Windows.Forms.CheckBox();
            this.cbIdentifyCitationsWithinParentheses = new System.Windows.Forms.CheckBox();
            this.btnExplanatoryPhrases = new System.Windows.Forms.Button();
            this.btnPublications = new System.Windows.Forms.Button();
            this.tpSystemOptions = new System.Windows.Forms.TabPage();
            this.label12 = new System.Windows.Forms.Label();
            this.tbKMServer = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.optShowPWDAndClientID = new System.Windows.Forms.RadioButton();
            this.chkAutoLogin = new System.Windows.Forms.CheckBox();
            this.optShowPwdNoClientID = new System.Windows.Forms.RadioButton();
            this.optHidePwd = new System.Windows.Forms.RadioButton();
            this.label14 = new System.Windows.Forms.Label();
            this.txtFirmName = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtFirmNameShort = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tpIndexingOptions = new System.Windows.Forms.TabPage();
            this.label4 = new System.Windows.Forms.Label();
            this.txtEstimatedTime = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.gpVitalsIndicators = new System.Windows.Forms.GroupBox();
            this.pbHigh = new System.Windows.Forms.PictureBox();
            this.pbAboveAverage = new System.Windows.Forms.PictureBox();
            this.pbAverage = new System.Windows.Forms.PictureBox();
            this.txtPercent3 = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtPercent2 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtPercent1 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbIncludeSubFolders = new System.Windows.Forms.CheckBox();
            this.tpLogging = new System.Windows.Forms.TabPage();
            this.gbLoggingLevel = new System.Windows.Forms.GroupBox();
            this.rbDetailed = new System.Windows.Forms.RadioButton();
            this.rbStandard = new System.Windows.Forms.RadioButton();
            this.rbMinimum = new System.Windows.Forms.RadioButton();
            this.btnGoToLogFileFolder = new System.Windows.Forms.Button();
            this.txtDaysToKeepLogFiles = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.tpAuthentication = new System.Windows.Forms.TabPage();
            this.grpTranparentAuth = new System.Windows.Forms.GroupBox();
            this.grpClientID = new System.Windows.Forms.GroupBox();
            this.txtClientID = new System.Windows.Forms.TextBox();
            this.lblClientID = new System.Windows.Forms.Label();
            this.rdoApplyClientID = new System.Windows.Forms.RadioButton();
            this.rdoDontApplyClientID = new System.Windows.Forms.RadioButton();
            this.txtSponsorID = new System.Windows.Forms.TextBox();
            this.lblSponsorID = new System.Windows.Forms.Label();
            this.rdoPooledAuth = new System.Windows.Forms.RadioButton();
            this.rdoDefaultAuth = new System.Windows.Forms.RadioButton();
            this.tpAutomaticUpdates = new System.Windows.Forms.TabPage();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.optionsTab.SuspendLayout();
            this.tpCiteFindingOptions.SuspendLayout();
            this.tpSystemOptions.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tpIndexingOptions.SuspendLayout();
            this.gpVitalsIndicators.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbHigh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbAboveAverage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbAverage)).BeginInit();
            this.tpLogging.SuspendLayout();
            this.gbLoggingLevel.SuspendLayout();
            this.tpAuthentication.SuspendLayout();
            this.grpTranparentAuth.SuspendLayout();
            this.grpClientID.SuspendLayout();
            this.SuspendLayout();
            // 
            // optionsTab
            // 
            this.optionsTab.CausesValidation = false;
            this.optionsTab.Controls.Add(this.tpCiteFindingOptions);
            this.optionsTab.Controls.Add(this.tpSystemOptions);
            this.optionsTab.Controls.Add(this.tpIndexingOptions);
            this.optionsTab.Controls.Add(this.tpLogging);
            this.optionsTab.Controls.Add(this.tpAuthentication);
            this.optionsTab.Location = new System.Drawing.Point(8, 12);
            this.optionsTab.Name = "optionsTab";
            this.optionsTab.SelectedIndex = 0;
            this.optionsTab.Size = new System.Drawing.Size(520, 305);
            this.optionsTab.TabIndex = 5;
            // 
            // tpCiteFindingOptions
            // 
            this.tpCiteFindingOptions.Controls.Add(this.cbMaintUlineItalic);
            this.tpCiteFindingOptions.Controls.Add(this.cbDeleteMarkupAtClose);
            this.tpCiteFindingOptions.Controls.Add(this.rbSendDocToKM);
            this.tpCiteFindingOptions.Controls.Add(this.urlTargetComboBox);
            this.tpCiteFindingOptions.Controls.Add(this.urlLocLabel);
            this.tpCiteFindingOptions.Controls.Add(this.ImportUserPubsBtn);
            this.tpCiteFindingOptions.Controls.Add(this.cbDefaultJurisdiction);
            this.tpCiteFindingOptions.Controls.Add(this.label10);
            this.tpCiteFindingOptions.Controls.Add(this.rbDoNotSendDocToWest);
            this.tpCiteFindingOptions.Controls.Add(this.rbSendDocToWest);
            this.tpCiteFindingOptions.Controls.Add(this.cbIdentifyProFormaCitations);
            this.tpCiteFindingOptions.Controls.Add(this.cbIdentifyCitationsWithinParentheses);
            this.tpCiteFindingOptions.Controls.Add(this.btnExplanatoryPhrases);
            this.tpCiteFindingOptions.Controls.Add(this.btnPublications);
            this.tpCiteFindingOptions.Location = new System.Drawing.Point(4, 22);
            this.tpCiteFindingOptions.Name = "tpCiteFindingOptions";
            this.tpCiteFindingOptions.Size = new System.Drawing.Size(512, 279);
            this.tpCiteFindingOptions.TabIndex = 2;
            this.tpCiteFindingOptions.Text = "Cite Finding Options";
            this.tpCiteFindingOptions.UseVisualStyleBackColor = true;
            this.tpCiteFindingOptions.Visible = false;
            // 
            // cbMaintUlineItalic
            // 
            this.cbMaintUlineItalic.Location = new System.Drawing.Point(17, 216);
            this.cbMaintUlineItalic.Name = "cbMaintUlineItalic";
            this.cbMaintUlineItalic.Size = new System.Drawing.Size(445, 24);
            this.cbMaintUlineItalic.TabIndex = 17;
            this.cbMaintUlineItalic.Text = "Keep the underlining and italics in my document as they already are (Word only)";
            // 
            // cbDeleteMarkupAtClose
            // 
            this.cbDeleteMarkupAtClose.AutoSize = true;
            this.cbDeleteMarkupAtClose.Location = new System.Drawing.Point(17, 157);
            this.cbDeleteMarkupAtClose.Name = "cbDeleteMarkupAtClose";
            this.cbDeleteMarkupAtClose.Size = new System.Drawing.Size(273, 17);
            this.cbDeleteMarkupAtClose.TabIndex = 16;
            this.cbDeleteMarkupAtClose.Text = "Automatically delete markup when closing document";
            this.cbDeleteMarkupAtClose.UseVisualStyleBackColor = true;
            // 
            // rbSendDocToKM
            // 
            this.rbSendDocToKM.AutoSize = true;
            this.rbSendDocToKM.Location = new System.Drawing.Point(17, 3);
            this.rbSendDocToKM.Name = "rbSendDocToKM";
            this.rbSendDocToKM.Size = new System.Drawing.Size(279, 17);
            this.rbSendDocToKM.TabIndex = 15;
            this.rbSendDocToKM.TabStop = true;
            this.rbSendDocToKM.Text = "Send document to Northwind km server to identify citations";
            this.rbSendDocToKM.UseVisualStyleBackColor = true;
            this.rbSendDocToKM.Visible = false;
            // 
            // urlTargetComboBox
            // 
            this.urlTargetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.urlTargetComboBox.FormattingEnabled = true;
            this.urlTargetComboBox.Items.AddRange(new object[] {
            "westlaw.com",
            "lawschool.westlaw.com"});
            this.urlTargetComboBox.Location = new System.Drawing.Point(85, 245);
            this.urlTargetComboBox.Name = "urlTargetComboBox";
            this.urlTargetComboBox.Size = new System.Drawing.Size(159, 21);
            this.urlTargetComboBox.TabIndex = 14;
            this.urlTargetComboBox.Visible = false;
            // 
            // urlLocLabel
            // 
            this.urlLocLabel.AutoSize = true;
            this.urlLocLabel.Location = new System.Drawing.Point(14, 248);
            this.urlLocLabel.Name = "urlLocLabel";
            this.urlLocLabel.Size = new System.Drawing.Size(65, 13);
            this.urlLocLabel.TabIndex = 13;
            this.urlLocLabel.Text = "URL target: ";
            this.urlLocLabel.Visible = false;
            // 
            // ImportUserPubsBtn
            // 
            this.ImportUserPubsBtn.Location = new System.Drawing.Point(175, 98);
            this.ImportUserPubsBtn.Name = "ImportUserPubsBtn";
            this.ImportUserPubsBtn.Size = new System.Drawing.Size(230, 23);
            this.ImportUserPubsBtn.TabIndex = 10;
            this.ImportUserPubsBtn.Text = "Import Existing User Publications";
            this.ImportUserPubsBtn.UseVisualStyleBackColor = true;
            this.ImportUserPubsBtn.Click += new System.EventHandler(ImportUserPubsBtn_Click);
            // 
            // cbDefaultJurisdiction
            // 
            this.cbDefaultJurisdiction.DisplayMember = "1";
            this.cbDefaultJurisdiction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDefaultJurisdiction.FormattingEnabled = true;
            this.cbDefaultJurisdiction.Location = new System.Drawing.Point(242, 71);
            this.cbDefaultJurisdiction.Name = "cbDefaultJurisdiction";
            this.cbDefaultJurisdiction.Size = new System.Drawing.Size(121, 21);
            this.cbDefaultJurisdiction.TabIndex = 7;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(17, 71);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(215, 13);
            this.label10.TabIndex = 6;
            this.label10.Text = "Default Jurisdiction (to help identify citations)";
            // 
            // rbDoNotSendDocToWest
            // 
            this.rbDoNotSendDocToWest.AutoSize = true;
            this.rbDoNotSendDocToWest.Location = new System.Drawing.Point(17, 47);
            this.rbDoNotSendDocToWest.Name = "rbDoNotSendDocToWest";
            this.rbDoNotSendDocToWest.Size = new System.Drawing.Size(363, 17);
            this.rbDoNotSendDocToWest.TabIndex = 5;
            this.rbDoNotSendDocToWest.TabStop = true;
            this.rbDoNotSendDocToWest.Text = "Identify citations locally (only citations are sent to Westlaw for validation)";
            this.rbDoNotSendDocToWest.UseVisualStyleBackColor = true;
            // 
            // rbSendDocToWest
            // 
            this.rbSendDocToWest.AutoSize = true;
            this.rbSendDocToWest.Location = new System.Drawing.Point(17, 24);
            this.rbSendDocToWest.Name = "rbSendDocToWest";
            this.rbSendDocToWest.Size = new System.Drawing.Size(246, 17);
            this.rbSendDocToWest.TabIndex = 4;
            this.rbSendDocToWest.TabStop = true;
            this.rbSendDocToWest.Text = "Send document to Westlaw to identify citations";
            this.rbSendDocToWest.UseVisualStyleBackColor = true;
            // 
            // cbIdentifyProFormaCitations
            // 
            this.cbIdentifyProFormaCitations.Location = new System.Drawing.Point(17, 195);
            this.cbIdentifyProFormaCitations.Name = "cbIdentifyProFormaCitations";
            this.cbIdentifyProFormaCitations.Size = new System.Drawing.Size(208, 24);
            this.cbIdentifyProFormaCitations.TabIndex = 12;
            this.cbIdentifyProFormaCitations.Text = "Identify Pro Forma Citations";
            // 
            // cbIdentifyCitationsWithinParentheses
            // 
            this.cbIdentifyCitationsWithinParentheses.Location = new System.Drawing.Point(17, 174);
            this.cbIdentifyCitationsWithinParentheses.Name = "cbIdentifyCitationsWithinParentheses";
            this.cbIdentifyCitationsWithinParentheses.Size = new System.Drawing.Size(208, 24);
            this.cbIdentifyCitationsWithinParentheses.TabIndex = 11;
            this.cbIdentifyCitationsWithinParentheses.Text = "Identify Citations within parentheses";
            // 
            // btnExplanatoryPhrases
            // 
            this.btnExplanatoryPhrases.Location = new System.Drawing.Point(17, 130);
            this.btnExplanatoryPhrases.Name = "btnExplanatoryPhrases";
            this.btnExplanatoryPhrases.Size = new System.Drawing.Size(152, 23);
            this.btnExplanatoryPhrases.TabIndex = 9;
            this.btnExplanatoryPhrases.Text = "Explanatory Phrases";
            this.btnExplanatoryPhrases.Click += new System.EventHandler(btnExplanatoryPhrases_Click);
            // 
            // btnPublications
            // 
            this.btnPublications.Location = new System.Drawing.Point(17, 98);
            this.btnPublications.Name = "btnPublications";
            this.btnPublications.Size = new System.Drawing.Size(152, 23);
            this.btnPublications.TabIndex = 8;
            this.btnPublications.Text = "Publications";
            this.btnPublications.Click += new System.EventHandler(btnPublications_Click);
            // 
            // tpSystemOptions
            // 
            this.tpSystemOptions.CausesValidation = false;
            this.tpSystemOptions.Controls.Add(this.label12);
            this.tpSystemOptions.Controls.Add(this.tbKMServer);
            this.tpSystemOptions.Controls.Add(this.label11);
            this.tpSystemOptions.Controls.Add(this.groupBox1);
            this.tpSystemOptions.Controls.Add(this.label14);
            this.tpSystemOptions.Controls.Add(this.txtFirmName);
            this.tpSystemOptions.Controls.Add(this.label13);
            this.tpSystemOptions.Controls.Add(this.txtUserName);
            this.tpSystemOptions.Controls.Add(this.label9);
            this.tpSystemOptions.Controls.Add(this.txtPassword);
            this.tpSystemOptions.Controls.Add(this.label7);
            this.tpSystemOptions.Controls.Add(this.txtFirmNameShort);
            this.tpSystemOptions.Controls.Add(this.label6);
            this.tpSystemOptions.Location = new System.Drawing.Point(4, 22);
            this.tpSystemOptions.Name = "tpSystemOptions";
            this.tpSystemOptions.Size = new System.Drawing.Size(512, 279);
            this.tpSystemOptions.TabIndex = 0;
            this.tpSystemOptions.Text = "System Options";
            this.tpSystemOptions.UseVisualStyleBackColor = true;
            // 
            // label12
            // 
            this.label12.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label12.Location = new System.Drawing.Point(300, 220);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(216, 32);
            this.label12.TabIndex = 20;
            this.label12.Text = "Server name can be prefixed with or without http://";
            this.label12.Visible = false;
            // 
            // tbKMServer
            // 
            this.tbKMServer.Location = new System.Drawing.Point(112, 220);
            this.tbKMServer.Name = "tbKMServer";
            this.tbKMServer.Size = new System.Drawing.Size(178, 20);
            this.tbKMServer.TabIndex = 19;
            this.tbKMServer.Visible = false;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.BackColor = System.Drawing.SystemColors.Control;
            this.label11.Location = new System.Drawing.Point(8, 223);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(86, 13);
            this.label11.TabIndex = 18;
            this.label11.Text = "Northwind km Server:";
            this.label11.Visible = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.optShowPWDAndClientID);
            this.groupBox1.Controls.Add(this.chkAutoLogin);
            this.groupBox1.Controls.Add(this.optShowPwdNoClientID);
            this.groupBox1.Controls.Add(this.optHidePwd);
            this.groupBox1.Location = new System.Drawing.Point(11, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(486, 87);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Cost Recovery Options";
            // 
            // optShowPWDAndClientID
            // 
            this.optShowPWDAndClientID.AutoSize = true;
            this.optShowPWDAndClientID.Location = new System.Drawing.Point(7, 64);
            this.optShowPWDAndClientID.Name = "optShowPWDAndClientID";
            this.optShowPWDAndClientID.Size = new System.Drawing.Size(202, 17);
            this.optShowPWDAndClientID.TabIndex = 7;
            this.optShowPWDAndClientID.TabStop = true;
            this.optShowPWDAndClientID.Text = "Show Password Prompt with Client ID";
            this.optShowPWDAndClientID.UseVisualStyleBackColor = true;
            // 
            // chkAutoLogin
            // 
            this.chkAutoLogin.AutoSize = true;
            this.chkAutoLogin.Location = new System.Drawing.Point(240, 10);
            this.chkAutoLogin.Name = "chkAutoLogin";
            this.chkAutoLogin.Size = new System.Drawing.Size(105, 17);
            this.chkAutoLogin.TabIndex = 8;
            this.chkAutoLogin.Text = "Allow Auto-Login";
            this.chkAutoLogin.UseVisualStyleBackColor = true;
            this.chkAutoLogin.Visible = false;
            // 
            // optShowPwdNoClientID
            // 
            this.optShowPwdNoClientID.AutoSize = true;
            this.optShowPwdNoClientID.Location = new System.Drawing.Point(7, 42);
            this.optShowPwdNoClientID.Name = "optShowPwdNoClientID";
            this.optShowPwdNoClientID.Size = new System.Drawing.Size(211, 17);
            this.optShowPwdNoClientID.TabIndex = 6;
            this.optShowPwdNoClientID.TabStop = true;
            this.optShowPwdNoClientID.Text = "Show Password Prompt (Hide Client ID)";
            this.optShowPwdNoClientID.UseVisualStyleBackColor = true;
            // 
            // optHidePwd
            // 
            this.optHidePwd.AutoSize = true;
            this.optHidePwd.Location = new System.Drawing.Point(7, 20);
            this.optHidePwd.Name = "optHidePwd";
            this.optHidePwd.Size = new System.Drawing.Size(132, 17);
            this.optHidePwd.TabIndex = 5;
            this.optHidePwd.TabStop = true;
            this.optHidePwd.Text = "Hide Password Prompt";
            this.optHidePwd.UseVisualStyleBackColor = true;
            // 
            // label14
            // 
            this.label14.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label14.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label14.Location = new System.Drawing.Point(248, 171);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(216, 32);
            this.label14.TabIndex = 15;
            this.label14.Text = "Less than 20 characters. Used for display in constrained UI areas.";
            // 
            // txtFirmName
            // 
            this.txtFirmName.CausesValidation = false;
            this.txtFirmName.Location = new System.Drawing.Point(112, 139);
            this.txtFirmName.MaxLength = 256;
            this.txtFirmName.Name = "txtFirmName";
            this.txtFirmName.Size = new System.Drawing.Size(176, 20);
            this.txtFirmName.TabIndex = 12;
            // 
            // label13
            // 
            this.label13.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label13.Location = new System.Drawing.Point(8, 139);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(72, 23);
            this.label13.TabIndex = 11;
            this.label13.Text = "Firm Name :";
            // 
            // txtUserName
            // 
            this.txtUserName.CausesValidation = false;
            this.txtUserName.Location = new System.Drawing.Point(112, 107);
            this.txtUserName.MaxLength = 50;
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(176, 20);
            this.txtUserName.TabIndex = 10;
            // 
            // label9
            // 
            this.label9.BackColor = System.Drawing.SystemColors.Control;
            this.label9.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(8, 107);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(72, 23);
            this.label9.TabIndex = 9;
            this.label9.Text = "User Name :";
            // 
            // txtPassword
            // 
            this.txtPassword.CausesValidation = false;
            this.txtPassword.Location = new System.Drawing.Point(112, 220);
            this.txtPassword.MaxLength = 50;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(176, 20);
            this.txtPassword.TabIndex = 17;
            // 
            // label7
            // 
            this.label7.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(8, 205);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(96, 58);
            this.label7.TabIndex = 16;
            this.label7.Text = "Local Search Indexing Administration Password:";
            // 
            // txtFirmNameShort
            // 
            this.txtFirmNameShort.CausesValidation = false;
            this.txtFirmNameShort.Location = new System.Drawing.Point(112, 171);
            this.txtFirmNameShort.MaxLength = 19;
            this.txtFirmNameShort.Name = "txtFirmNameShort";
            this.txtFirmNameShort.Size = new System.Drawing.Size(128, 20);
            this.txtFirmNameShort.TabIndex = 14;
            // 
            // label6
            // 
            this.label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(8, 171);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(96, 23);
            this.label6.TabIndex = 13;
            this.label6.Text = "Firm Name Short :";
            // 
            // tpIndexingOptions
            // 
            this.tpIndexingOptions.CausesValidation = false;
            this.tpIndexingOptions.Controls.Add(this.label4);
            this.tpIndexingOptions.Controls.Add(this.txtEstimatedTime);
            this.tpIndexingOptions.Controls.Add(this.label2);
            this.tpIndexingOptions.Controls.Add(this.gpVitalsIndicators);
            this.tpIndexingOptions.Controls.Add(this.cbIncludeSubFolders);
            this.tpIndexingOptions.Location = new System.Drawing.Point(4, 22);
            this.tpIndexingOptions.Name = "tpIndexingOptions";
            this.tpIndexingOptions.Size = new System.Drawing.Size(512, 279);
            this.tpIndexingOptions.TabIndex = 1;
            this.tpIndexingOptions.Text = "Indexing Options";
            this.tpIndexingOptions.UseVisualStyleBackColor = true;
            this.tpIndexingOptions.Visible = false;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(158, 153);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 16);
            this.label4.TabIndex = 14;
            this.label4.Text = "Seconds";
            // 
            // txtEstimatedTime
            // 
            this.txtEstimatedTime.Location = new System.Drawing.Point(112, 149);
            this.txtEstimatedTime.Name = "txtEstimatedTime";
            this.txtEstimatedTime.Size = new System.Drawing.Size(40, 20);
            this.txtEstimatedTime.TabIndex = 13;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(5, 152);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(104, 16);
            this.label2.TabIndex = 12;
            this.label2.Text = "Estimated Time/KB: ";
            // 
            // gpVitalsIndicators
            // 
            this.gpVitalsIndicators.Controls.Add(this.pbHigh);
            this.gpVitalsIndicators.Controls.Add(this.pbAboveAverage);
            this.gpVitalsIndicators.Controls.Add(this.pbAverage);
            this.gpVitalsIndicators.Controls.Add(this.txtPercent3);
            this.gpVitalsIndicators.Controls.Add(this.label5);
            this.gpVitalsIndicators.Controls.Add(this.txtPercent2);
            this.gpVitalsIndicators.Controls.Add(this.label1);
            this.gpVitalsIndicators.Controls.Add(this.txtPercent1);
            this.gpVitalsIndicators.Controls.Add(this.label3);
            this.gpVitalsIndicators.Location = new System.Drawing.Point(8, 29);
            this.gpVitalsIndicators.Name = "gpVitalsIndicators";
            this.gpVitalsIndicators.Size = new System.Drawing.Size(280, 96);
            this.gpVitalsIndicators.TabIndex = 5;
            this.gpVitalsIndicators.TabStop = false;
            this.gpVitalsIndicators.Text = "Collection Vitals Indicators";
            // 
            // pbHigh
            // 
            this.pbHigh.Image = ((System.Drawing.Image)(resources.GetObject("pbHigh.Image")));
            this.pbHigh.Location = new System.Drawing.Point(32, 72);
            this.pbHigh.Name = "pbHigh";
            this.pbHigh.Size = new System.Drawing.Size(16, 16);
            this.pbHigh.TabIndex = 13;
            this.pbHigh.TabStop = false;
            // 
            // pbAboveAverage
            // 
            this.pbAboveAverage.Image = ((System.Drawing.Image)(resources.GetObject("pbAboveAverage.Image")));
            this.pbAboveAverage.Location = new System.Drawing.Point(32, 48);
            this.pbAboveAverage.Name = "pbAboveAverage";
            this.pbAboveAverage.Size = new System.Drawing.Size(16, 16);
            this.pbAboveAverage.TabIndex = 12;
            this.pbAboveAverage.TabStop = false;
            // 
            // pbAverage
            // 
            this.pbAverage.Image = ((System.Drawing.Image)(resources.GetObject("pbAverage.Image")));
            this.pbAverage.Location = new System.Drawing.Point(32, 24);
            this.pbAverage.Name = "pbAverage";
            this.pbAverage.Size = new System.Drawing.Size(16, 16);
            this.pbAverage.TabIndex = 11;
            this.pbAverage.TabStop = false;
            // 
            // txtPercent3
            // 
            this.txtPercent3.CausesValidation = false;
            this.txtPercent3.Location = new System.Drawing.Point(112, 72);
            this.txtPercent3.MaxLength = 4;
            this.txtPercent3.Name = "txtPercent3";
            this.txtPercent3.ReadOnly = true;
            this.txtPercent3.Size = new System.Drawing.Size(32, 20);
            this.txtPercent3.TabIndex = 11;
            this.txtPercent3.TabStop = false;
            // 
            // label5
            // 
            this.label5.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label5.Location = new System.Drawing.Point(64, 72);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(48, 16);
            this.label5.TabIndex = 10;
            this.label5.Text = "Above :";
            // 
            // txtPercent2
            // 
            this.txtPercent2.CausesValidation = false;
            this.txtPercent2.Location = new System.Drawing.Point(112, 48);
            this.txtPercent2.MaxLength = 3;
            this.txtPercent2.Name = "txtPercent2";
            this.txtPercent2.Size = new System.Drawing.Size(32, 20);
            this.txtPercent2.TabIndex = 9;
            // 
            // label1
            // 
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label1.Location = new System.Drawing.Point(64, 48);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 16);
            this.label1.TabIndex = 8;
            this.label1.Text = "Below :";
            // 
            // txtPercent1
            // 
            this.txtPercent1.CausesValidation = false;
            this.txtPercent1.Location = new System.Drawing.Point(112, 24);
            this.txtPercent1.MaxLength = 3;
            this.txtPercent1.Name = "txtPercent1";
            this.txtPercent1.Size = new System.Drawing.Size(32, 20);
            this.txtPercent1.TabIndex = 7;
            // 
            // label3
            // 
            this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label3.Location = new System.Drawing.Point(64, 24);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(48, 16);
            this.label3.TabIndex = 6;
            this.label3.Text = "Below :";
            // 
            // cbIncludeSubFolders
            // 
            this.cbIncludeSubFolders.Checked = true;
            this.cbIncludeSubFolders.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbIncludeSubFolders.Enabled = false;
            this.cbIncludeSubFolders.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbIncludeSubFolders.Location = new System.Drawing.Point(8, 8);
            this.cbIncludeSubFolders.Name = "cbIncludeSubFolders";
            this.cbIncludeSubFolders.Size = new System.Drawing.Size(480, 24);
            this.cbIncludeSubFolders.TabIndex = 4;
            this.cbIncludeSubFolders.Text = "Include Sub Folders when choosing to index a folder. (Not currently implemented.)" +
                "";
            this.cbIncludeSubFolders.Visible = false;
            // 
            // tpLogging
            // 
            this.tpLogging.Controls.Add(this.gbLoggingLevel);
            this.tpLogging.Controls.Add(this.btnGoToLogFileFolder);
            this.tpLogging.Controls.Add(this.txtDaysToKeepLogFiles);
            this.tpLogging.Controls.Add(this.label8);
            this.tpLogging.Location = new System.Drawing.Point(4, 22);
            this.tpLogging.Name = "tpLogging";
            this.tpLogging.Size = new System.Drawing.Size(512, 279);
            this.tpLogging.TabIndex = 3;
            this.tpLogging.Text = "Logging";
            this.tpLogging.UseVisualStyleBackColor = true;
            this.tpLogging.Visible = false;
            // 
            // gbLoggingLevel
            // 
            this.gbLoggingLevel.Controls.Add(this.rbDetailed);
            this.gbLoggingLevel.Controls.Add(this.rbStandard);
            this.gbLoggingLevel.Controls.Add(this.rbMinimum);
            this.gbLoggingLevel.Location = new System.Drawing.Point(24, 40);
            this.gbLoggingLevel.Name = "gbLoggingLevel";
            this.gbLoggingLevel.Size = new System.Drawing.Size(360, 120);
            this.gbLoggingLevel.TabIndex = 6;
            this.gbLoggingLevel.TabStop = false;
            this.gbLoggingLevel.Text = "Logging Level";
            this.gbLoggingLevel.Visible = false;
            // 
            // rbDetailed
            // 
            this.rbDetailed.Location = new System.Drawing.Point(16, 72);
            this.rbDetailed.Name = "rbDetailed";
            this.rbDetailed.Size = new System.Drawing.Size(168, 24);
            this.rbDetailed.TabIndex = 9;
            this.rbDetailed.Text = "Detailed (recommended)";
            this.rbDetailed.Visible = false;
            // 
            // rbStandard
            // 
            this.rbStandard.Location = new System.Drawing.Point(16, 48);
            this.rbStandard.Name = "rbStandard";
            this.rbStandard.Size = new System.Drawing.Size(104, 24);
            this.rbStandard.TabIndex = 8;
            this.rbStandard.TabStop = true;
            this.rbStandard.Text = "Standard";
            this.rbStandard.Visible = false;
            // 
            // rbMinimum
            // 
            this.rbMinimum.Location = new System.Drawing.Point(16, 24);
            this.rbMinimum.Name = "rbMinimum";
            this.rbMinimum.Size = new System.Drawing.Size(104, 24);
            this.rbMinimum.TabIndex = 7;
            this.rbMinimum.TabStop = true;
            this.rbMinimum.Text = "Minimum";
            this.rbMinimum.Visible = false;
            // 
            // btnGoToLogFileFolder
            // 
            this.btnGoToLogFileFolder.Location = new System.Drawing.Point(24, 176);
            this.btnGoToLogFileFolder.Name = "btnGoToLogFileFolder";
            this.btnGoToLogFileFolder.Size = new System.Drawing.Size(176, 23);
            this.btnGoToLogFileFolder.TabIndex = 10;
            this.btnGoToLogFileFolder.Text = "Goto Log File Folder";
            this.btnGoToLogFileFolder.Click += new System.EventHandler(this.btnGoToLogFileFolder_Click);
            // 
            // txtDaysToKeepLogFiles
            // 
            this.txtDaysToKeepLogFiles.CausesValidation = false;
            this.txtDaysToKeepLogFiles.Location = new System.Drawing.Point(168, 8);
            this.txtDaysToKeepLogFiles.Name = "txtDaysToKeepLogFiles";
            this.txtDaysToKeepLogFiles.Size = new System.Drawing.Size(56, 20);
            this.txtDaysToKeepLogFiles.TabIndex = 5;
            // 
            // label8
            // 
            this.label8.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(24, 8);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(136, 16);
            this.label8.TabIndex = 4;
            this.label8.Text = "Days to Keep Log Files :";
            // 
            // tpAuthentication
            // 
            this.tpAuthentication.Controls.Add(this.grpTranparentAuth);
            this.tpAuthentication.Location = new System.Drawing.Point(4, 22);
            this.tpAuthentication.Name = "tpAuthentication";
            this.tpAuthentication.Size = new System.Drawing.Size(512, 279);
            this.tpAuthentication.TabIndex = 4;
            this.tpAuthentication.Text = "Authentication Settings";
            this.tpAuthentication.UseVisualStyleBackColor = true;
            // 
            // grpTranparentAuth
            // 
            this.grpTranparentAuth.Controls.Add(this.grpClientID);
            this.grpTranparentAuth.Controls.Add(this.txtSponsorID);
            this.grpTranparentAuth.Controls.Add(this.lblSponsorID);
            this.grpTranparentAuth.Controls.Add(this.rdoPooledAuth);
            this.grpTranparentAuth.Controls.Add(this.rdoDefaultAuth);
            this.grpTranparentAuth.Location = new System.Drawing.Point(3, 3);
            this.grpTranparentAuth.Name = "grpTranparentAuth";
            this.grpTranparentAuth.Size = new System.Drawing.Size(509, 216);
            this.grpTranparentAuth.TabIndex = 4;
            this.grpTranparentAuth.TabStop = false;
            this.grpTranparentAuth.Text = "Transparent Authentication Settings";
            // 
            // grpClientID
            // 
            this.grpClientID.Controls.Add(this.txtClientID);
            this.grpClientID.Controls.Add(this.lblClientID);
            this.grpClientID.Controls.Add(this.rdoApplyClientID);
            this.grpClientID.Controls.Add(this.rdoDontApplyClientID);
            this.grpClientID.Location = new System.Drawing.Point(32, 112);
            this.grpClientID.Name = "grpClientID";
            this.grpClientID.Size = new System.Drawing.Size(411, 98);
            this.grpClientID.TabIndex = 9;
            this.grpClientID.TabStop = false;
            this.grpClientID.Text = "Client ID Settings";
            // 
            // txtClientID
            // 
            this.txtClientID.Location = new System.Drawing.Point(102, 72);
            this.txtClientID.Name = "txtClientID";
            this.txtClientID.ReadOnly = true;
            this.txtClientID.Size = new System.Drawing.Size(152, 20);
            this.txtClientID.TabIndex = 13;
            // 
            // lblClientID
            // 
            this.lblClientID.AutoSize = true;
            this.lblClientID.Location = new System.Drawing.Point(38, 77);
            this.lblClientID.Name = "lblClientID";
            this.lblClientID.Size = new System.Drawing.Size(47, 13);
            this.lblClientID.TabIndex = 12;
            this.lblClientID.Text = "Client ID";
            // 
            // rdoApplyClientID
            // 
            this.rdoApplyClientID.AutoSize = true;
            this.rdoApplyClientID.Location = new System.Drawing.Point(17, 56);
            this.rdoApplyClientID.Name = "rdoApplyClientID";
            this.rdoApplyClientID.Size = new System.Drawing.Size(94, 17);
            this.rdoApplyClientID.TabIndex = 11;
            this.rdoApplyClientID.TabStop = true;
            this.rdoApplyClientID.Text = "Apply Client ID";
            this.rdoApplyClientID.UseVisualStyleBackColor = true;
            this.rdoApplyClientID.CheckedChanged += new System.EventHandler(this.rdoApplyClientID_CheckedChanged);
            // 
            // rdoDontApplyClientID
            // 
            this.rdoDontApplyClientID.AutoSize = true;
            this.rdoDontApplyClientID.Location = new System.Drawing.Point(17, 29);
            this.rdoDontApplyClientID.Name = "rdoDontApplyClientID";
            this.rdoDontApplyClientID.Size = new System.Drawing.Size(172, 17);
            this.rdoDontApplyClientID.TabIndex = 10;
            this.rdoDontApplyClientID.TabStop = true;
            this.rdoDontApplyClientID.Text = "Do Not Apply Client ID Settings";
            this.rdoDontApplyClientID.UseVisualStyleBackColor = true;
            this.rdoDontApplyClientID.CheckedChanged += new System.EventHandler(this.rdoDontApplyClientID_CheckedChanged);
            // 
            // txtSponsorID
            // 
            this.txtSponsorID.Location = new System.Drawing.Point(134, 75);
            this.txtSponsorID.MaxLength = 50;
            this.txtSponsorID.Name = "txtSponsorID";
            this.txtSponsorID.ReadOnly = true;
            this.txtSponsorID.Size = new System.Drawing.Size(152, 20);
            this.txtSponsorID.TabIndex = 8;
            // 
            // lblSponsorID
            // 
            this.lblSponsorID.AutoSize = true;
            this.lblSponsorID.Location = new System.Drawing.Point(68, 78);
            this.lblSponsorID.Name = "lblSponsorID";
            this.lblSponsorID.Size = new System.Drawing.Size(60, 13);
            this.lblSponsorID.TabIndex = 7;
            this.lblSponsorID.Text = "Sponsor ID";
            // 
            // rdoPooledAuth
            // 
            this.rdoPooledAuth.AutoSize = true;
            this.rdoPooledAuth.Location = new System.Drawing.Point(49, 48);
            this.rdoPooledAuth.Name = "rdoPooledAuth";
            this.rdoPooledAuth.Size = new System.Drawing.Size(132, 17);
            this.rdoPooledAuth.TabIndex = 6;
            this.rdoPooledAuth.TabStop = true;
            this.rdoPooledAuth.Text = "Pooled Authentication ";
            this.rdoPooledAuth.UseVisualStyleBackColor = true;
            this.rdoPooledAuth.CheckedChanged += new System.EventHandler(this.rdoPooledAuth_CheckedChanged);
            // 
            // rdoDefaultAuth
            // 
            this.rdoDefaultAuth.AutoSize = true;
            this.rdoDefaultAuth.Location = new System.Drawing.Point(49, 23);
            this.rdoDefaultAuth.Name = "rdoDefaultAuth";
            this.rdoDefaultAuth.Size = new System.Drawing.Size(203, 17);
            this.rdoDefaultAuth.TabIndex = 5;
            this.rdoDefaultAuth.TabStop = true;
            this.rdoDefaultAuth.Text = "Do Not Apply Authentication Settings ";
            this.rdoDefaultAuth.UseVisualStyleBackColor = true;
            this.rdoDefaultAuth.CheckedChanged += new System.EventHandler(this.rdoDefaultAuth_CheckedChanged);
            // 
            // tpAutomaticUpdates
            // 
            this.tpAutomaticUpdates.Location = new System.Drawing.Point(4, 22);
            this.tpAutomaticUpdates.Name = "tpAutomaticUpdates";
            this.tpAutomaticUpdates.Size = new System.Drawing.Size(512, 222);
            this.tpAutomaticUpdates.TabIndex = 4;
            this.tpAutomaticUpdates.Text = "Automatic Updates";
            // 
            // btnCancel
            // 
            this.btnCancel.CausesValidation = false;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(353, 323);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.CausesValidation = false;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOK.Location = new System.Drawing.Point(272, 323);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.CausesValidation = false;
            this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnHelp.Location = new System.Drawing.Point(434, 323);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 3;
            this.btnHelp.Text = "Help";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // BriefToolsOptions
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(536, 358);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.optionsTab);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BriefToolsOptions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "BriefTools Options";
            this.Load += new System.EventHandler(this.Options_Load);
            this.optionsTab.ResumeLayout(false);
            this.tpCiteFindingOptions.ResumeLayout(false);
            this.tpCiteFindingOptions.PerformLayout();
            this.tpSystemOptions.ResumeLayout(false);
            this.tpSystemOptions.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tpIndexingOptions.ResumeLayout(false);
            this.tpIndexingOptions.PerformLayout();
            this.gpVitalsIndicators.ResumeLayout(false);
            this.gpVitalsIndicators.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbHigh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbAboveAverage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbAverage)).EndInit();
            this.tpLogging.ResumeLayout(false);
            this.tpLogging.PerformLayout();
            this.gbLoggingLevel.ResumeLayout(false);
            this.tpAuthentication.ResumeLayout(false);
            this.grpTranparentAuth.ResumeLayout(false);
            this.grpTranparentAuth.PerformLayout();
            this.grpClientID.ResumeLayout(false);
            this.grpClientID.PerformLayout();
            this.ResumeLayout(false);

        }

        //Handle Cancel Button Click
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // No config values are written on cancel; the dialog result is set and the active form
            // is closed.
            this.DialogResult = DialogResult.Cancel;

            System.Windows.Forms.Form.ActiveForm.Close();
        }

        //Handle Help Button Click
        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            // Opens help at the "options" topic through the citation recognition helper.
            CitationRecognitionHelper ch = CitationRecognitionHelper.Create();
            ch.ShowHelp("options");
        }

        //Initialize the Options Screen
        private void Options_Load(object sender, System.EventArgs e)
        {
            // Routes unhandled UI-thread exceptions to Application_ThreadException, which shows a
            // message and logs the error.
            System.Windows.Forms.Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

            // Each sub-app fills its pages in its own order; only the pages the constructor kept
            // are filled.
            if (_subApp == SubApp.CITE_LINK)
            {
                FillInCiteFindingOptionsTab();
                FillInSystemOptionsTab();
                FillInAuthenticationTab();
            }
            else
            {
                FillInSystemOptionsTab();
                FillInCiteFindingOptionsTab();

                // Indexing is filled only with local features on, and Logging also for the KM
                // client, matching the pages left in the TabControl.
                if (_showLocal)
                {
                    FillInIndexingOptionsTab();
                    FillInLoggingTab();
                }
                else if(_subApp == SubApp.KM_CLIENT)
                {
                    FillInLoggingTab();
                }
            }
            // Authentication is filled for every sub-app, after the other pages.
            FillInAuthenticationTab();
            // Applied after filling so the chosen page opens with its values already loaded.
            optionsTab.SelectedIndex = m_DefaultTab;
        }//end of initialize the options screen

        //Fill in values on System Options Tab
        private void FillInSystemOptionsTab()
        {
            // Each Tag keeps the loaded value so CompareTextBoxValues can log the before and after
            // values when OK is pressed.
            string p = _config.AdminToolPasswordNoPrompt;
            txtPassword.Text = p;
            txtPassword.Tag = p;
            
            string u = _config.UserName;
            txtUserName.Text = u;
            txtUserName.Tag = u;

            string f = _config.FirmName;
            txtFirmName.Text = f ;
            txtFirmName.Tag = f;

            string z = _config.FirmNameShort;
            txtFirmNameShort.Text = z;
            txtFirmNameShort.Tag = z;

            // RequireAutoLogin true selects Hide Password; otherwise PromptForClientID picks
            // between the two Show Password options, so exactly one of the three is checked.
            if (_config.RequireAutoLogin)
            {
                optHidePwd.Checked = true;
            }
            else if (!_config.RequireAutoLogin && !_config.PromptForClientID)
            {
                optShowPwdNoClientID.Checked = true;
            }
            else if (!_config.RequireAutoLogin && _config.PromptForClientID)
            {
                optShowPWDAndClientID.Checked = true;
            }

            // The KM server URL is loaded only for the KM client and is saved back under the same
            // condition.
            if (_subApp == SubApp.KM_CLIENT)
            {
                tbKMServer.Text = _config.KMServerURL;
            }
        }

        //Fill in values on Cite Finding Options Tab
        private void FillInCiteFindingOptionsTab()
        {
            // A null value falls back to "true"; Convert.ToBoolean accepts either a bool or the
            // strings "true"/"false".
            object v = _config.IdentifyCitationsWithinParentheses;

            if (v == null)
                v = "true";

            if (Convert.ToBoolean(v))
            {
                cbIdentifyCitationsWithinParentheses.Checked = true;
            }
            else
            {
                cbIdentifyCitationsWithinParentheses.Checked = false;
            }
            // The Tag keeps the loaded value as text, e.g. "True" for a stored bool true, for
            // later comparison against Checked.ToString().
            cbIdentifyCitationsWithinParentheses.Tag = v.ToString();
            
            object v2 = _config.IdentifyProFormaCitations;

            if (v2 == null)
                v2 = "true";

            if (Convert.ToBoolean(v2))
            {
                cbIdentifyProFormaCitations.Checked = true;
            }
            else
            {
                cbIdentifyProFormaCitations.Checked = false;
            }
            
            object v3 = _config.KeepItalicUlineFormatting;

            if (v3 == null)
                v3 = "false";

            if (Convert.ToBoolean(v3))
            {
                cbMaintUlineItalic.Checked = true;
            }
            else
            {
                cbMaintUlineItalic.Checked = false;
            }

            // Loaded for every sub-app, although the checkbox is visible only for the KM client.
            cbDeleteMarkupAtClose.Checked = _config.DeleteMarkupAtClose;
            
            // When sending whole documents is not allowed, both send-document choices are hidden
            // rather than filled.
            if (_config.SendDocToWestAllowed)
            {
                if (_config.SendDocToWest)
                {
                    rbSendDocToWest.Checked = true;
                }
                else
                {
                    rbDoNotSendDocToWest.Checked = true;
                }
            }
            else
            {
                rbDoNotSendDocToWest.Visible = false;
                rbSendDocToWest.Visible = false;
            }
            cbIdentifyProFormaCitations.Tag = v2.ToString();

            // "Standard" is listed first, then the state names in the SortedList's sorted key
            // order, e.g. Alabama before Alaska even though Alaska was added first.
            cbDefaultJurisdiction.Items.Add("Standard");

            foreach (string key in states.Keys)
            {
                cbDefaultJurisdiction.Items.Add(key);
            }

            // Selects the item whose text equals the stored jurisdiction; if nothing matches, no
            // item is selected and the combo's Text is empty.
            for (int i = 0; i < cbDefaultJurisdiction.Items.Count; i++)
            {
                if (cbDefaultJurisdiction.Items[i].ToString() == _config.LocalJurisdiction)
                {
                    cbDefaultJurisdiction.SelectedIndex = i;
                }
            }

            // Selects the first target URL entry equal to the stored TargetURL; an unknown value
            // leaves the combo without a selection.
            if (_subApp == SubApp.CITE_LINK)
            {
                for (int i = 0; i < urlTargetComboBox.Items.Count; i++)
                {
                    if (urlTargetComboBox.Items[i].ToString() == _config.TargetURL)
                    {
                        urlTargetComboBox.SelectedIndex = i;
                        break;
                    }
                }
            }

            // The KM option is only set to checked here, never cleared, so a false SendDocToKM
            // leaves whichever send-document choice was loaded above.
            if (_subApp == SubApp.KM_CLIENT)
            {
                if (_config.SendDocToKM)
                {
                    rbSendDocToKM.Checked = true;
                }
            }
        }//end of cite finding options

        //Fill in values on Indexing Options Tab
        private void FillInIndexingOptionsTab()
        {
            // Null falls back to "true", as for the cite-finding flags.
            object v = _config.IncludeSubFolders;

            if (v == null)
                v = "true";

            if (Convert.ToBoolean(v))
            {
                cbIncludeSubFolders.Checked = true;
            }
            else
            {
                cbIncludeSubFolders.Checked = false;
            }
            cbIncludeSubFolders.Tag = v.ToString();

            // Missing values fall back to 5 and 0, and the boxes show them with a percent sign,
            // e.g. "5%" and "0%".
            object vp1 = _config.Percent1;

            if (vp1 == null)
                vp1 = "5";

            string p1 = vp1.ToString() + "%";

            object vp2 = _config.Percent2;

            if (vp2 == null)
                vp2 = "0";

            string p2 = vp2.ToString() + "%";
            // The read-only third box shows the second threshold plus one, e.g. Percent2 of 10
            // displays "11%".
            int p3Int = (Convert.ToInt32(vp2) + 1);
            string p3 = p3Int.ToString() + "%";

            txtPercent1.Text = p1;
            txtPercent1.Tag = vp1.ToString();

            txtPercent2.Text = p2;
            txtPercent2.Tag = vp2.ToString();

            txtPercent3.Text = p3;

            // The Tag keeps the loaded text so a change can be logged on save.
            txtEstimatedTime.Text = _config.EstimatedTime.ToString();
            txtEstimatedTime.Tag = txtEstimatedTime.Text;
        }

        //Fill in values on Logging Tab
        private void FillInLoggingTab()
        {
            // The chained assignment puts the same text into Text and Tag.
            txtDaysToKeepLogFiles.Tag = txtDaysToKeepLogFiles.Text = _config.DaystoLog.ToString();
        }

        //Validate all of the tabs
        private bool ValidateAllTabs()
        {
            // Checks stop at the first failing page; that page's method has already shown its own
            // message and moved focus.
            if (!ValidateGeneralTab())
            {
                return false;
            }
            if (!ValidateCiteFindingTab())
            {
                return false;
            }
            // Indexing and Logging are validated only when their pages are shown: Indexing with
            // local features outside the KM client, Logging also for the KM client.
            if(_showLocal && _subApp != SubApp.KM_CLIENT)
            {
                if (!ValidateIndexingTab())
                {
                    return false;
                }
            }
            if(_showLocal || _subApp == SubApp.KM_CLIENT)
            {
                if (!ValidateLoggingTab())
                {
                    return false;
                }
            }
            if (!ValidateAuthenticationTab())
            {
                return false;
            }
            return true;
        }

        //Validate the general tab
        private bool ValidateGeneralTab()
        {
            // Firm and user names are required only when their fields are visible, which is BT
            // with local features on.
            if (_showLocal && _subApp != SubApp.CITE_LINK && _subApp != SubApp.KM_CLIENT)
            {
                if (txtFirmName.Text.Length == 0)
                {
                    // Selects the page at index 0 before focusing and highlighting the empty
                    // field.
                    this.optionsTab.SelectedIndex = 0;
                    message = "Please enter a valid Firm Name.";
                    MessageBox.Show(message, DialogCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    this.txtFirmName.Focus();
                    this.txtFirmName.Select(0, this.txtFirmName.Text.Length);
                    return false;
                }

                if (txtUserName.Text.Length == 0)
                {
                    this.optionsTab.SelectedIndex = 0;

                    message = "Please enter a valid User Name.";
                    MessageBox.Show(message, DialogCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    this.txtUserName.Focus();
                    this.txtUserName.Select(0, this.txtUserName.Text.Length);
                    return false;
                }
            }
            return true;
        }

        //Validate the Citation Finding Tab
        private bool ValidateCiteFindingTab()
        {
            // This page has no validation rules, so it always passes.
            return true;
        }

        //Validate the Indexing Tab
        private bool ValidateIndexingTab()
        {
            // Called only when the Indexing page is still present, where it sits at index 2, which
            // the SelectedIndex assignments below rely on.
            string vp1 = txtPercent1.Text;
            string vp2 = txtPercent2.Text;
            string et = txtEstimatedTime.Text;

            // The boxes show values such as "5%", so the percent sign is stripped before the
            // number check, giving "5".
            vp1 = vp1.Replace("%", "");
            vp2 = vp2.Replace("%", "");

            // Thresholds must be whole numbers from 1 to 100; "5.5" fails because decimals are not
            // allowed.
            if (!MyIsNumber(vp1, 1, 100, false))
            {
                message = "Please enter a valid whole number between 1 and 100.";
                MessageBox.Show(message, DialogCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.optionsTab.SelectedIndex = 2;
                this.txtPercent1.Focus();
                this.txtPercent1.Select(0, this.txtPercent1.Text.Length);
                return false;
            }

            if (!MyIsNumber(vp2, 1, 100, false))
            {
                message = "Please enter a valid whole number between 1 and 100.";
                MessageBox.Show(message, DialogCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.optionsTab.SelectedIndex = 2;
                this.txtPercent2.Focus();
                this.txtPercent2.Select(0, this.txtPercent2.Text.Length);
                return false;
            }

            // Conversion cannot fail here because both strings have already passed MyIsNumber.
            percent1 = Convert.ToInt32(vp1);
            percent2 = Convert.ToInt32(vp2);

            // Thresholds must strictly increase: 5 and 10 pass, 5 and 5 or 10 and 5 fail.
            if (percent1 >= percent2)
            {
                message = "Numbers must increase.";
                MessageBox.Show(message, DialogCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.optionsTab.SelectedIndex = 2;
                return false;
            }

            // Estimated time allows decimals from 0 to 100, e.g. "2.5" passes and "150" fails.
            if (!MyIsNumber(et, 0, 100, true))
            {
                message = "Please enter a valid number.";
                MessageBox.Show(message, DialogCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.optionsTab.SelectedIndex = 2;
                this.txtEstimatedTime.Focus();
                this.txtEstimatedTime.Select(0, this.txtEstimatedTime.Text.Length);
                return false;
            }

            return true;
        }

        //Validate the Logging Tab
        private bool ValidateLoggingTab()
        {
            // Days to keep logs must be a whole number from 1 to 100.
            if (!MyIsNumber(txtDaysToKeepLogFiles.Text, 1, 100, false))
            {
                message = "Please enter a valid whole number between 1 and 100.";
                MessageBox.Show(message, DialogCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // Selected by page rather than index because the Logging page's position depends
                // on which pages the constructor removed.
                this.optionsTab.SelectedTab = tpLogging;
                this.txtDaysToKeepLogFiles.Focus();
                this.txtDaysToKeepLogFiles.Select(0, this.txtDaysToKeepLogFiles.Text.Length);
                return false;
            }

            return true;
        }

        //Handle OK button click
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Every check runs before any update, so a failing page leaves the config untouched
            // and the dialog stays open.
            if (_subApp == SubApp.CITE_LINK)
            {
                if (!ValidateCiteFindingTab() || !ValidateGeneralTab() || !ValidateAuthenticationTab())
                {
                    return;
                }

                UpdateCiteFindingOptionsTab();
                UpdateSystemOptionsTab();
                UpdateAuthenticationOptionsTab();
            }
            else
            {
                if (!ValidateAllTabs())
                {
                    return;
                }

                // Runs only after ValidateAllTabs, which also fills percent1 and percent2 for the
                // indexing update.
                UpdateAllTabs();
            }

            // The dialog result is set to OK only after all updates have been written.
            this.DialogResult = DialogResult.OK;

            if (Form.ActiveForm != null)
            {
                Form.ActiveForm.Close();
            }
        }

        //Update all tabs
        private void UpdateAllTabs()
        {
            // Log entries throughout the update path are written only when the Detailed logging
            // option is checked.
            if(rbDetailed.Checked)
            _btLog.LogEntry("Start UpdateAllTabs");

            UpdateSystemOptionsTab();
            UpdateCiteFindingOptionsTab();

            // Indexing and Logging are saved under the same conditions used to fill and validate
            // them, so a removed page's hidden controls are never written.
            if (_showLocal)
            {
                if (_subApp != SubApp.KM_CLIENT)
                    UpdateIndexingOptionsTab();
                UpdateLoggingOptionsTab();
            }
            else if(_subApp == SubApp.KM_CLIENT)
            {
                UpdateLoggingOptionsTab();
            }

            UpdateAuthenticationOptionsTab();
            if (rbDetailed.Checked)
            _btLog.LogEntry("End UpdateAllTabs");
        }

        //Code to update options on the System Options Tab
        private void UpdateSystemOptionsTab() 
        { 
            // The admin password is saved, and SavePW set, only when the text differs from the
            // stored password.
            if (_showLocal && _subApp != SubApp.CITE_LINK)
            {
                string op = _config.AdminToolPasswordNoPrompt;

                if (op != txtPassword.Text)
                {
                    _config.AdminToolPassword = txtPassword.Text;
                    _config.SavePW = true;
                }
            }

            // Identity fields are written even when hidden; they were filled from the same config
            // values, so an unedited value is saved back unchanged.
            if (_subApp != SubApp.CITE_LINK)
            {
                _config.FirmName = txtFirmName.Text;
                _config.FirmNameShort = txtFirmNameShort.Text;
                _config.UserName = txtUserName.Text;
            }

            if (rbDetailed.Checked)
                _btLog.LogEntry("Start UpdateSystemOptionsTab");

            // These comparisons only write log entries; the config has already been updated above.
            CompareTextBoxValues(txtPassword);

            if (_subApp != SubApp.CITE_LINK)
            {
                CompareTextBoxValues(txtFirmName);
                CompareTextBoxValues(txtFirmNameShort);
                CompareTextBoxValues(txtUserName);
            }

            // Reverses the mapping used when filling: Hide gives auto-login with no client ID
            // prompt, and each Show option clears auto-login and sets the prompt flag to match.
            if (optHidePwd.Checked)
            {
                _config.RequireAutoLogin = true;
                _config.PromptForClientID = false;
            }
            else if (optShowPwdNoClientID.Checked)
            {
                _config.RequireAutoLogin = false;
                _config.PromptForClientID = false;
            }
            else if (optShowPWDAndClientID.Checked)
            {
                _config.RequireAutoLogin = false;
                _config.PromptForClientID = true;
            }

            if (_subApp == SubApp.KM_CLIENT)
            {
                _config.KMServerURL = tbKMServer.Text;
            }

            if (rbDetailed.Checked)
                _btLog.LogEntry("End UpdateSystemOptionsTab");
        }

        //Code to update options on the Cite Finding Tab
        private void UpdateCiteFindingOptionsTab() 
        {
            if (rbDetailed.Checked)
                _btLog.LogEntry("Start UpdateCiteFindingOptionsTab");

            // Compares against the Tag before saving so the log shows the loaded value next to the
            // new one.
            CompareCheckBoxValues(cbIdentifyCitationsWithinParentheses);
            _config.IdentifyCitationsWithinParentheses = cbIdentifyCitationsWithinParentheses.Checked;
            
            CompareCheckBoxValues(cbIdentifyProFormaCitations);
            _config.IdentifyProFormaCitations = cbIdentifyProFormaCitations.Checked;

            _config.DeleteMarkupAtClose = cbDeleteMarkupAtClose.Checked;
            // SendDocToKM is written first because the next step reads it back from the config.
            _config.SendDocToKM = rbSendDocToKM.Checked;

            _config.KeepItalicUlineFormatting = cbMaintUlineItalic.Checked;

            //If we are not sending the doc to KM then set the send doc to west value
            //accordingly
            if (!_config.SendDocToKM)
            {
                // With the KM option chosen, the stored SendDocToWest value is left as it was.
                _config.SendDocToWest = rbSendDocToWest.Checked;
            }
            
            // "Standard" is not a key in states, so the SortedList lookup returns null and the
            // saved abbreviation is null for it.
            _config.LocalJurisdiction = cbDefaultJurisdiction.Text;
            _config.LocalJurisdictionAbbr = (string)states[cbDefaultJurisdiction.Text];

            if (_subApp == SubApp.CITE_LINK)
            {
                _config.TargetURL = urlTargetComboBox.Text;
            }

            if (rbDetailed.Checked)
                _btLog.LogEntry("End UpdateCiteFindingOptionsTab");
        }

        //Code to update options on the Indexing Tab
        private void UpdateIndexingOptionsTab() 
        {
            if (rbDetailed.Checked)
                _btLog.LogEntry("Start UpdateIndexingOptionsTab");

            // The checkbox is disabled and hidden, so this normally saves the checked state set in
            // the designer or loaded from config.
            _config.IncludeSubFolders = cbIncludeSubFolders.Checked;

            if (txtPercent1.Text != txtPercent1.Tag.ToString() && rbDetailed.Checked)
            {
                _btLog.LogEntry("txtPercent1 Changed");
            }
            // Saves the integer parsed during validation, not the displayed text with its percent
            // sign.
            _config.Percent1 = percent1;
           
            if (txtPercent2.Text != txtPercent2.Tag.ToString() && rbDetailed.Checked)
            {
                _btLog.LogEntry("txtPercent2 Changed");
            }
            _config.Percent2 = percent2;

            CompareTextBoxValues(txtEstimatedTime);
            // Safe to convert because validation accepted the text as a number from 0 to 100.
            _config.EstimatedTime = Convert.ToDecimal(txtEstimatedTime.Text);
            // The Tag is refreshed to the saved text so a later comparison measures from this
            // value.
            txtEstimatedTime.Tag = txtEstimatedTime.Text;

            if (rbDetailed.Checked)
                _btLog.LogEntry("End UpdateIndexingOptionsTab");
        }

        //Code to update options on the Logging Tab
        private void UpdateLoggingOptionsTab() 
        {
            // The value was checked to be a whole number from 1 to 100 before this runs.
            _config.DaystoLog = Convert.ToInt32(txtDaysToKeepLogFiles.Text);
            CompareTextBoxValues(txtDaysToKeepLogFiles);
        }

        //Custom method to determine if text box input is number and within
        //valid numeric range
        private bool MyIsNumber(string inputNumber, decimal lowerBound, decimal upperBound, bool allowDecimals)
        {
            // A dot is rejected outright when decimals are not allowed, e.g. "12.5" returns false.
            if (!allowDecimals)
            {
                int iPos = inputNumber.IndexOf(".");
                if (iPos > -1)
                    return false;
            }

            string temp = inputNumber;

            // Dots are removed only for the character check, so "2.5" is tested as "25"; an empty
            // result such as "" or "." returns false.
            temp = temp.Replace(".", "");

            if (temp.Length < 1)
            {
                return false;
            }

            // Every remaining character must satisfy Char.IsNumber; a sign or a letter, as in "-5"
            // or "5a", returns false.
            for (int i = 0; i < temp.Length; i++)
            {
                if (!Char.IsNumber(temp, i))
                    return false;
            }

            // The original text, dot included, is converted and compared inclusively with both
            // bounds, e.g. 0 and 100 both pass for the 0 to 100 range.
            decimal intInputNumber = Convert.ToDecimal(inputNumber);

            if (intInputNumber < lowerBound || intInputNumber > upperBound)
                return false;

            return true;
        }

        //Catch any unexpected exceptions thrown and give user a nice message and log the error
        public static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // Shows the exception message to the user before logging it.
            string sMessage = "";
            sMessage = "An unexpected error was encountered." + "\n\n" + "Error message - " + e.Exception.Message;
            MessageBox.Show(sMessage, DialogCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            // A new log object is created because this static handler cannot reach the form's
            // _btLog.
            BriefToolsLog log = new BriefToolsLog();
            log.LogError("Unhandled Exception", e.Exception);
        }

        //Show the directory that the log files are stored in
        private void btnGoToLogFileFolder_Click(object sender, System.EventArgs e)
        {
            // Opens Windows Explorer on the folder captured from the log in the constructor.
            System.Diagnostics.Process.Start("explorer.exe",log_path);
        }

        //Compare values for a text box
        private void CompareTextBoxValues(System.Windows.Forms.TextBox theTextBox)
        {
            // A null Tag counts as changed; otherwise the current text is compared with the loaded
            // value, and the entry is written only with detailed logging on.
            if (theTextBox.Tag == null || theTextBox.Text != theTextBox.Tag.ToString())
            {
                if (rbDetailed.Checked)
                {
                    if (theTextBox.Tag == null)
                    {
                        _btLog.LogEntry(theTextBox.Name + " Changed Before = null, After = " + theTextBox.Text);
                    }
                    else
                    {
                        _btLog.LogEntry(theTextBox.Name + " Changed Before = " + theTextBox.Tag.ToString() + ", After = " + theTextBox.Text);
                    }
                }
            }
        }

        //Compare values for a Check Box
        private void CompareCheckBoxValues(System.Windows.Forms.CheckBox theCheckBox)
        {
            // The entry is written only when Checked.ToString() differs from the Tag or the Tag is
            // null, and only with detailed logging on.
            if (theCheckBox.Tag == null || !(theCheckBox.Checked.ToString() == theCheckBox.Tag.ToString()))
            {
                if (rbDetailed.Checked)
                {
                    _btLog.LogEntry(theCheckBox.Name + " Changed Before = " + theCheckBox.Tag.ToString() + " After = " + theCheckBox.Checked.ToString());
                }
            }
        }

        //Start explanatory phrases dialog box to allow users to edit the exp phrases
        private void btnExplanatoryPhrases_Click(object sender, System.EventArgs e)
        {
            // The phrase editor is shown modally and disposed as soon as it closes; this form does
            // not read any result from it.
            ExpPhrases exp = new ExpPhrases();
            exp.ShowDialog();
            exp.Dispose();
        }

        //Start the publications dialog box to allow users to edit the publications
        private void btnPublications_Click(object sender, System.EventArgs e)
        {
            // The publications editor is shown modally and disposed when closed, with no result
            // read back.
            Publications pub = new Publications();
            pub.ShowDialog();
            pub.Dispose();
        }

        // Import user published abbreviations and user publications
        private void ImportUserPubsBtn_Click(System.Object sender, System.EventArgs e)
        {
            System.Windows.Forms.DialogResult result;

            // Only an explicit No cancels; any other answer goes on with the copy.
            result = MessageBox.Show("Warning: Any existing user publication or abbreviation files will be overwritten, continue?", "Overwrite existing files?", System.Windows.Forms.MessageBoxButtons.YesNo);

            if (result == System.Windows.Forms.DialogResult.No)
                return;
            
            // Source files are looked for in a fixed folder under Program Files, by the six fixed
            // file names below.
            string progFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string user8Path = progFilesPath + @"\Northwind\Common\";
            string[] filesToImport = { "uclabbr.dat", "uclpubab.dat", "upubs.dat", "ustabbrv.dat", "ustpubab.dat", "uexpphr.dat" };
            string fileToImport;
            Boolean userPubsAvailable = false;
            Boolean importFailed = false;
            
            // Each file that exists is copied into the configured data folder; missing files are
            // skipped without a message.
            foreach (string file in filesToImport)
            {
                if (System.IO.File.Exists(fileToImport = user8Path + file))
                {
                    userPubsAvailable = true;
                    Config cfg = new Config();

                    try
                    {
                        // The overwrite flag replaces any existing file of the same name in the
                        // data folder.
                        System.IO.File.Copy(fileToImport, cfg.DataFilePath + @"\" + file, true);
                    }
                    catch (Exception)
                    {
                        // A failed copy is recorded and the loop continues, so the other files are
                        // still copied.
                        importFailed = true;
                    }
                }
            }

            // The no-files message takes priority, then the copy failure, and success is reported
            // only when at least one file existed and every copy worked.
            if (userPubsAvailable == false)
            {
                MessageBox.Show("There are no user publication files to import.");
                return;
            }
            else if (importFailed == true)
            {
                MessageBox.Show("An error occurred when copying one or more of the user publication files.");
                return;
            }
            else
            {
                MessageBox.Show("Successfully imported existing user publications.");
            }
        }

        //Authentication Tab Related Methods
        //Validate input from Authentication tab
        private bool ValidateAuthenticationTab()
        {
            // Sponsor ID, and Client ID when it is applied, are required only for pooled
            // authentication.
            if (rdoPooledAuth.Checked)
            {
                if (txtSponsorID.Text.Trim() == string.Empty)
                {
                    // Whitespace-only input is cleared so the field is empty when focus returns to
                    // it.
                    txtSponsorID.Text = string.Empty;
                    message = "Please enter Sponsor ID.";
                    MessageBox.Show(message, DialogCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtSponsorID.Focus();
                    return false;
                }


                // A Client ID is needed only when Apply Client ID is selected.
                if (rdoApplyClientID.Checked && txtClientID.Text.Trim() == string.Empty)
                {
                    txtClientID.Text = string.Empty;
                    message = "Please enter Client ID.";
                    MessageBox.Show(message, DialogCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtClientID.Focus();
                    return false;
                }
            }

            return true;
        }

        //Update Authentication settings
        private void UpdateAuthenticationOptionsTab()
        {
            if (rbDetailed.Checked)
            {
                _btLog.LogEntry("Start UpdateAuthenticationOptionsTab");
            }
            // The stored type is "DEFAULT" or "POOLED"; if neither radio button is checked the
            // previous value stays.
            if (rdoDefaultAuth.Checked)
            {
                _config.AuthType = "DEFAULT";
            }
            else if(rdoPooledAuth.Checked)
            {
                _config.AuthType = "POOLED";
            }

            // Sponsor and client IDs are saved in upper case, e.g. "abc1" becomes "ABC1".
            _config.SponsorID = txtSponsorID.Text.ToUpper();

            // Not applying a client ID saves an empty string rather than keeping the old value.
            if (rdoApplyClientID.Checked)
            {
                _config.ClientID = txtClientID.Text.ToUpper();
            }
            else
            {
                _config.ClientID = string.Empty;
            }

            if(rbDetailed.Checked)
            {
                _btLog.LogEntry("End UpdateAuthenticationOptionsTab");
            }
        }

        //Fill Authentication settings into form
        private void FillInAuthenticationTab()
        {
            // A null or "DEFAULT" type selects default authentication, which through its handler
            // clears the IDs and disables the Client ID group.
            object authType = _config.AuthType;

            if (authType == null || authType.ToString() == "DEFAULT")
            {
                rdoDefaultAuth.Checked = true;
            }
            else if (authType.ToString() == "POOLED")
            {
                // The radio button is checked before the text is set because its CheckedChanged
                // handler clears the Sponsor ID box; the reverse order would erase the loaded
                // value.
                rdoPooledAuth.Checked = true;

                object sponsorIDObj = _config.SponsorID;
                txtSponsorID.Text = sponsorIDObj.ToString();
                txtSponsorID.Tag = sponsorIDObj.ToString();

                object clientIDObj = _config.ClientID;

                // Apply Client ID is checked before filling the box for the same reason: its
                // handler clears txtClientID and makes it editable.
                if (clientIDObj != null && clientIDObj.ToString() != string.Empty)
                {
                    rdoApplyClientID.Checked = true;
                    txtClientID.Text = clientIDObj.ToString();
                    txtClientID.Tag = clientIDObj.ToString();
                }
            }
        }

        //Handle Selection of Default Authentication
        private void rdoDefaultAuth_CheckedChanged(object sender, EventArgs e)
        {
            // The handler does not test Checked, so it also runs when this option is cleared, such
            // as when Pooled is chosen, and then clears both IDs.
            txtSponsorID.Text = string.Empty;
            txtClientID.Text = string.Empty;
            rdoDontApplyClientID.Checked = true;
            grpClientID.Enabled = false;
        }

        //Handle Selection of Pooled Authentication
        private void rdoPooledAuth_CheckedChanged(object sender, EventArgs e)
        {
            // Runs on both check and uncheck, clearing the Sponsor ID either way; only while
            // checked is the box editable and the Client ID group enabled.
            txtSponsorID.Text = string.Empty;

            if (rdoPooledAuth.Checked)
            {
                txtSponsorID.ReadOnly = false;
                rdoDontApplyClientID.Checked = true;
                grpClientID.Enabled = true;
            }
            else
            {
                txtSponsorID.ReadOnly = true;
                rdoDontApplyClientID.Checked = true;
                grpClientID.Enabled = false;
            }
        }

        //Handle selection of Apply Client ID
        private void rdoApplyClientID_CheckedChanged(object sender, EventArgs e)
        {
            // Clears the Client ID whenever the option changes and makes the box editable only
            // while Apply Client ID is selected.
            txtClientID.Text = string.Empty;

            if (rdoApplyClientID.Checked)
            {
                txtClientID.ReadOnly = false;
            }
            else
            {
                txtClientID.ReadOnly = true;
            }
        }
        private void InitStates()
        {
            // Adds 51 entries with the full name as key and the abbreviation as value;
            // SortedList.Add would throw on a repeated name.
            states = new SortedList();
            states.Add("Alaska", "AK");
            states.Add("Alabama", "AL");
            states.Add("Arkansas", "AR");
            states.Add("Arizona", "AZ");
            states.Add("California", "CA");
            states.Add("Colorado", "CO");
            states.Add("Connecticut", "CT");
            states.Add("District of Columbia", "DC");
            states.Add("Delaware", "DE");
            states.Add("Florida", "FL");
            states.Add("Georgia", "GA");
            states.Add("Hawaii", "HI");
            states.Add("Iowa", "IA");
            states.Add("Idaho", "ID");
            states.Add("Illinois", "IL");
            states.Add("Indiana", "IN");
            states.Add("Kansas", "KS");
            states.Add("Kentucky", "KY");
            states.Add("Louisiana", "LA");
            states.Add("Maine", "ME");
            states.Add("Maryland", "MD");
            states.Add("Massachusetts", "MA");
            states.Add("Michigan", "MI");
            states.Add("Minnesota", "MN");
            states.Add("Missouri", "MO");
            states.Add("Mississippi", "MS");
            states.Add("Montana", "MT");
            states.Add("Nebraska", "NE");
            states.Add("Nevada", "NV");
            states.Add("New Hampshire", "NH");
            states.Add("New Jersey", "NJ");
            states.Add("New Mexico", "NM");
            states.Add("New York", "NY");
            states.Add("North Carolina", "NC");
            states.Add("North Dakota", "ND");
            states.Add("Ohio", "OH");
            states.Add("Oklahoma", "OK");
            states.Add("Oregon", "OR");
            states.Add("Pennsylvania", "PA");
            states.Add("Rhode Island", "RI");
            states.Add("South Carolina", "SC");
            states.Add("South Dakota", "SD");
            states.Add("Tennessee", "TN");
            states.Add("Texas", "TX");
            states.Add("Utah", "UT");
            states.Add("Vermont", "VT");
            states.Add("Virginia", "VA");
            states.Add("Washington", "WA");
            states.Add("West Virginia", "WV");
            states.Add("Wisconsin", "WI");
            states.Add("Wyoming", "WY");
        }

        #endregion

        private void rdoDontApplyClientID_CheckedChanged(object sender, EventArgs e)
        {
            // Choosing not to apply a client ID empties the box, so no earlier text is saved.
            txtClientID.Text = string.Empty;
        }
    }
}
