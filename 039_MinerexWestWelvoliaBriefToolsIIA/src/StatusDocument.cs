/*
 * Shows a fixed dialog that describes the indexing state of one document. On Load, the form
 * switches on IndexDocument.State and calls one of six Build methods. Each of those sets the
 * status icon through GetDocumentImageIndex and writes label_1. Only the New and Error screens
 * reveal further labels, which are hidden when the form is designed. IndexDocument has to be
 * assigned before the form is shown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing;

namespace Minerex.West.Welvolia.BriefToolsII.AdminTool
{
	/// <summary>
	/// Summary description for StatusDocument.
	/// </summary>
	public class StatusDocument : System.Windows.Forms.Form
	{
		/// <summary>
		/// These are positions in ilImages, so the order of images in the resource stream must
		/// match them. The Word icons are for .doc and .docx names, and the WordPerfect icons are
		/// for every other extension.
		/// </summary>
		private const int imageNewDocument = 0;
		private const int imageDeletedDocument = 1;
		private const int imageModifiedDocument = 2;
		private const int imageErrorDocument = 3;
		private const int imageWordUnchanged = 4;
		private const int imageWordExcluded = 5;
		private const int imageWordPerfectUnchanged = 6;
		private const int imageWordPerfectExcluded = 7;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label label_1;
		private System.Windows.Forms.Label label_2;
		private System.Windows.Forms.Label label_3;
		private System.Windows.Forms.Label label_4;
		private System.Windows.Forms.Label label_5;
		private System.Windows.Forms.Label label_6;
		private System.Windows.Forms.Label label_7;
		private System.Windows.Forms.ImageList ilImages;
		private System.Windows.Forms.PictureBox pbStatus;

		/// <summary>
		/// This is read on Load, both for its State and, when picking icons, for its Name.
		/// </summary>
		private Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing.IndexDocument m_IndexDocument;
		public Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing.IndexDocument IndexDocument
		{
			get {return m_IndexDocument;}
			set {m_IndexDocument = value;}
		}

		/// <summary>
		/// This is used only to take the extension from the document name when choosing an icon.
		/// </summary>
		private FileBrowserHelper myHelper = new FileBrowserHelper();

		public StatusDocument()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// ilImages belongs to the components container, so it is released here.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(StatusDocument));
			this.btnOK = new System.Windows.Forms.Button();
			this.label_1 = new System.Windows.Forms.Label();
			this.label_2 = new System.Windows.Forms.Label();
			this.label_3 = new System.Windows.Forms.Label();
			this.label_4 = new System.Windows.Forms.Label();
			this.label_5 = new System.Windows.Forms.Label();
			this.label_6 = new System.Windows.Forms.Label();
			this.label_7 = new System.Windows.Forms.Label();
			this.ilImages = new System.Windows.Forms.ImageList(this.components);
			this.pbStatus = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(456, 272);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// label_1
			// 
			this.label_1.Location = new System.Drawing.Point(32, 16);
			this.label_1.Name = "label_1";
			this.label_1.Size = new System.Drawing.Size(504, 32);
			this.label_1.TabIndex = 1;
			this.label_1.Text = "label_1";
			// 
			// label_2
			// 
			this.label_2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label_2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label_2.Location = new System.Drawing.Point(8, 48);
			this.label_2.Name = "label_2";
			this.label_2.Size = new System.Drawing.Size(528, 16);
			this.label_2.TabIndex = 2;
			this.label_2.Text = "label_2";
			this.label_2.Visible = false;
			// 
			// label_3
			// 
			this.label_3.Location = new System.Drawing.Point(24, 64);
			this.label_3.Name = "label_3";
			this.label_3.Size = new System.Drawing.Size(512, 40);
			this.label_3.TabIndex = 3;
			this.label_3.Text = "label_3";
			this.label_3.Visible = false;
			// 
			// label_4
			// 
			this.label_4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label_4.Location = new System.Drawing.Point(8, 120);
			this.label_4.Name = "label_4";
			this.label_4.Size = new System.Drawing.Size(528, 16);
			this.label_4.TabIndex = 4;
			this.label_4.Text = "label_4";
			this.label_4.Visible = false;
			// 
			// label_5
			// 
			this.label_5.Location = new System.Drawing.Point(24, 136);
			this.label_5.Name = "label_5";
			this.label_5.Size = new System.Drawing.Size(512, 40);
			this.label_5.TabIndex = 5;
			this.label_5.Text = "label_5";
			this.label_5.Visible = false;
			// 
			// label_6
			// 
			this.label_6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label_6.Location = new System.Drawing.Point(8, 184);
			this.label_6.Name = "label_6";
			this.label_6.Size = new System.Drawing.Size(528, 16);
			this.label_6.TabIndex = 6;
			this.label_6.Text = "label_6";
			this.label_6.Visible = false;
			// 
			// label_7
			// 
			this.label_7.Location = new System.Drawing.Point(24, 200);
			this.label_7.Name = "label_7";
			this.label_7.Size = new System.Drawing.Size(512, 40);
			this.label_7.TabIndex = 7;
			this.label_7.Text = "label_7";
			this.label_7.Visible = false;
			// 
			// ilImages
			// 
			this.ilImages.ImageSize = new System.Drawing.Size(16, 16);
			this.ilImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilImages.ImageStream")));
			this.ilImages.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// pbStatus
			// 
			this.pbStatus.Location = new System.Drawing.Point(8, 16);
			this.pbStatus.Name = "pbStatus";
			this.pbStatus.Size = new System.Drawing.Size(16, 16);
			this.pbStatus.TabIndex = 8;
			this.pbStatus.TabStop = false;
			// 
			// StatusDocument
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(560, 310);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pbStatus,
																		  this.label_7,
																		  this.label_6,
																		  this.label_5,
																		  this.label_4,
																		  this.label_3,
																		  this.label_2,
																		  this.label_1,
																		  this.btnOK});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StatusDocument";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Document Status";
			this.Load += new System.EventHandler(this.StatusDocument_Load);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Any state not listed falls to the unchanged screen, and GetDocumentImageIndex treats
		/// unknown states the same way.
		/// </summary>
		private void StatusDocument_Load(object sender, System.EventArgs e)
		{
			switch(m_IndexDocument.State)
			{
				case DocumentState.Changed:
					BuildChangedScreen();
					break;
				case DocumentState.Deleted:
					BuildDeletedScreen();
					break;
				case DocumentState.New:
					BuildNewScreen();
					break;
				case DocumentState.Unchanged:
					BuildUnchangedScreen();
					break;
				case DocumentState.Error:
					BuildErrorScreen();
					break;
				case DocumentState.Removed:
					BuildRemovedScreen();
					break;
				default:
					BuildUnchangedScreen();
					break;
			}						
		}

		/// <summary>
		/// This screen shows only label_1; labels 2 to 7 keep the hidden setting from the designer.
		/// </summary>
		private void BuildChangedScreen()
		{
			pbStatus.Image = ilImages.Images[this.GetDocumentImageIndex()];
			
			label_1.Text = "Modified on " + m_IndexDocument.ModifiedDate.ToString();		
		}

		private void BuildRemovedScreen()
		{
			pbStatus.Image = ilImages.Images[this.GetDocumentImageIndex()];
			
			label_1.Text = "This document was removed.";
		}

		private void BuildDeletedScreen()
		{
			pbStatus.Image = ilImages.Images[this.GetDocumentImageIndex()];
			
			label_1.Text = "This document was deleted.";
		}

		/// <summary>
		/// Only the first question and its answer are revealed; labels 4 to 7 stay hidden.
		/// </summary>
		private void BuildNewScreen()
		{
			pbStatus.Image = ilImages.Images[this.GetDocumentImageIndex()];
			
			label_2.Visible = true;
			label_3.Visible = true;
			
			label_1.Text = "This document is new to your folder since the last time you indexed this collection.";
			label_2.Text = "What should I do about this?";
			label_3.Text = "Click Index at any time to queue up this and any other changed or errored documents to be indexed.";
		}

		private void BuildUnchangedScreen()
		{
			pbStatus.Image = ilImages.Images[this.GetDocumentImageIndex()];
			label_1.Text = "Successfully indexed on " + m_IndexDocument.LastIndexDate.ToString();
		}

		/// <summary>
		/// This is the only screen that reveals all six extra labels, giving three
		/// question-and-answer pairs.
		/// </summary>
		private void BuildErrorScreen()
		{
			pbStatus.Image = ilImages.Images[this.GetDocumentImageIndex()];
			
			label_2.Visible = true;
			label_3.Visible = true;
			label_4.Visible = true;
			label_5.Visible = true;
			label_6.Visible = true;
			label_7.Visible = true;

			label_1.Text = "This document did not successfully index.  There can be many causes of this issue such as corrupt documents, network errors, etc.";
			label_2.Text = "What should I do about this?";
			label_3.Text = "You should expect a certain error rate for any large scale collection.  This probably does not need your attention.  If you like, click the Index button.  This will queue up these issues to be indexed.  Check back when this process is complete.";
			label_4.Text = "If I am still concerned, what should I do?";
			label_5.Text = "Right click and click “index this now”.  If this fixes it, the red X will go away.";
			label_6.Text = "If that doesn’t fix it, what should I do?";
			label_7.Text = "Consider removing the file from this collection (right click->remove).    If you’d like to spend more time resolving this, check the log file and/or call CS at 1-800-555-0100.";
		}
		/// <summary>
		/// The icon depends on the state and, for Unchanged, Removed and unknown states, also on
		/// the extension. For example, Removed with "brief.docx" returns 5, while Removed with
		/// "brief.wpd" returns 7. Every case assigns a value, so the initial -1 is never returned.
		/// </summary>
		private int GetDocumentImageIndex()
		{
			int myImageIndex = -1;

			string myExtension = myHelper.GetExtensionFromFilename(m_IndexDocument.Name);

			switch(m_IndexDocument.State)
			{
				case DocumentState.Changed:
					myImageIndex = imageModifiedDocument;
					break;
				case DocumentState.Deleted:
					myImageIndex = imageDeletedDocument;
					break;
				case DocumentState.New:
					myImageIndex = imageNewDocument;
					break;
				case DocumentState.Unchanged:
					// The comparison is exact and case-sensitive, so any extension other than
					// ".doc" or ".docx" gets the WordPerfect icon.
					if(myExtension == ".doc" || myExtension == ".docx") 
						myImageIndex = imageWordUnchanged;
					else
						myImageIndex = imageWordPerfectUnchanged;
					break;
				case DocumentState.Error:
					myImageIndex = imageErrorDocument;	
					break;
				case DocumentState.Removed:
					if(myExtension == ".doc" || myExtension == ".docx") 
						myImageIndex = imageWordExcluded;
					else
						myImageIndex = imageWordPerfectExcluded;	
					break;
				default:
					if(myExtension == ".doc" || myExtension == ".docx") 
						myImageIndex = imageWordUnchanged;
					else
						myImageIndex = imageWordPerfectUnchanged;
					break;
			}
			return myImageIndex;
		}

		/// <summary>
		/// This closes whichever form is active, which is this dialog while its OK button is being
		/// clicked.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Form myForm = Form.ActiveForm;
			myForm.Close();
		}
	}
}
