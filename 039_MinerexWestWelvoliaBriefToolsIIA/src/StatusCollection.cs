/*
 * Shows a fixed dialog that reports how healthy an index collection is. On Load, the form compares
 * CollectionStatus with the strings "average" and "above average"; any other value gets the third,
 * high-issue branch. Each branch sets a status icon and advice text. After that, the same four
 * count labels are filled from the collection for every branch. Both Collection and
 * CollectionStatus have to be assigned before the form is shown, because the Load handler reads
 * them straight away.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing;

namespace Minerex.West.Welvolia.BriefToolsII.AdminTool
{
	/// <summary>
	/// Summary description for StatusCollection.
	/// </summary>
	public class StatusCollection : System.Windows.Forms.Form
	{
		/// <summary>
		/// This is the collection whose document, new, deleted, modified and error counts are
		/// shown; it is read only in the Load handler.
		/// </summary>
		private IIndexCollection m_Collection;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label label_1;
		private System.Windows.Forms.Label label_2;
		private System.Windows.Forms.Label label_3;
		private System.Windows.Forms.Label label_4;
		private System.Windows.Forms.Label label_5;
		private System.Windows.Forms.Label label_6;
		private System.Windows.Forms.Label label_7;
		private System.Windows.Forms.Label label_8;
		private System.Windows.Forms.Label label_9;
		private System.Windows.Forms.PictureBox pbStatus;
		private System.Windows.Forms.ImageList ilImages;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// The value is compared exactly and case-sensitively, so only "average" and "above
        /// average" get their own layouts.
        /// </summary>
        public String CollectionStatus
        {
            get { return m_CollectionStatus; }
            set { m_CollectionStatus = value; }
        }
        /// <summary>
        /// If this is never assigned, it matches neither status string and the form falls to its
        /// high-issue branch.
        /// </summary>
        private String m_CollectionStatus = "";
        /// <summary>
        /// This must be non-null by the time Load fires, since every branch reads DocumentCount and
        /// the counts from it.
        /// </summary>
        public Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing.IIndexCollection Collection
        {
            get { return m_Collection; }
            set { m_Collection = value; }
        }

		public StatusCollection()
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
			// ilImages was created with this container, so disposing components also releases the
			// image list.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(StatusCollection));
			this.btnOK = new System.Windows.Forms.Button();
			this.label_1 = new System.Windows.Forms.Label();
			this.label_2 = new System.Windows.Forms.Label();
			this.label_3 = new System.Windows.Forms.Label();
			this.label_4 = new System.Windows.Forms.Label();
			this.label_5 = new System.Windows.Forms.Label();
			this.label_6 = new System.Windows.Forms.Label();
			this.label_7 = new System.Windows.Forms.Label();
			this.label_8 = new System.Windows.Forms.Label();
			this.label_9 = new System.Windows.Forms.Label();
			this.pbStatus = new System.Windows.Forms.PictureBox();
			this.ilImages = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(464, 304);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// label_1
			// 
			this.label_1.Location = new System.Drawing.Point(32, 16);
			this.label_1.Name = "label_1";
			this.label_1.Size = new System.Drawing.Size(528, 16);
			this.label_1.TabIndex = 1;
			this.label_1.Text = "label_1";
			// 
			// label_2
			// 
			this.label_2.Location = new System.Drawing.Point(32, 40);
			this.label_2.Name = "label_2";
			this.label_2.Size = new System.Drawing.Size(528, 16);
			this.label_2.TabIndex = 2;
			this.label_2.Text = "label_2";
			// 
			// label_3
			// 
			this.label_3.Location = new System.Drawing.Point(32, 56);
			this.label_3.Name = "label_3";
			this.label_3.Size = new System.Drawing.Size(528, 16);
			this.label_3.TabIndex = 3;
			this.label_3.Text = "label_3";
			// 
			// label_4
			// 
			this.label_4.Location = new System.Drawing.Point(32, 72);
			this.label_4.Name = "label_4";
			this.label_4.Size = new System.Drawing.Size(528, 16);
			this.label_4.TabIndex = 4;
			this.label_4.Text = "label_4";
			// 
			// label_5
			// 
			this.label_5.Location = new System.Drawing.Point(32, 88);
			this.label_5.Name = "label_5";
			this.label_5.Size = new System.Drawing.Size(520, 16);
			this.label_5.TabIndex = 5;
			this.label_5.Text = "label_5";
			// 
			// label_6
			// 
			this.label_6.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label_6.Location = new System.Drawing.Point(8, 112);
			this.label_6.Name = "label_6";
			this.label_6.Size = new System.Drawing.Size(520, 16);
			this.label_6.TabIndex = 6;
			this.label_6.Text = "What should you do about this?";
			// 
			// label_7
			// 
			this.label_7.Location = new System.Drawing.Point(40, 128);
			this.label_7.Name = "label_7";
			this.label_7.Size = new System.Drawing.Size(496, 48);
			this.label_7.TabIndex = 7;
			this.label_7.Text = "label_7";
			// 
			// label_8
			// 
			this.label_8.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label_8.Location = new System.Drawing.Point(8, 176);
			this.label_8.Name = "label_8";
			this.label_8.Size = new System.Drawing.Size(528, 23);
			this.label_8.TabIndex = 8;
			this.label_8.Text = "If you are still concerned, what should you do?";
			// 
			// label_9
			// 
			this.label_9.Location = new System.Drawing.Point(32, 192);
			this.label_9.Name = "label_9";
			this.label_9.Size = new System.Drawing.Size(504, 64);
			this.label_9.TabIndex = 9;
			this.label_9.Text = "label_9";
			// 
			// pbStatus
			// 
			this.pbStatus.Location = new System.Drawing.Point(8, 16);
			this.pbStatus.Name = "pbStatus";
			this.pbStatus.Size = new System.Drawing.Size(16, 16);
			this.pbStatus.TabIndex = 10;
			this.pbStatus.TabStop = false;
			// 
			// ilImages
			// 
			this.ilImages.ImageSize = new System.Drawing.Size(16, 16);
			this.ilImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilImages.ImageStream")));
			this.ilImages.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// StatusCollection
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(568, 334);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pbStatus,
																		  this.label_9,
																		  this.label_8,
																		  this.label_7,
																		  this.label_6,
																		  this.label_5,
																		  this.label_4,
																		  this.label_3,
																		  this.label_2,
																		  this.label_1,
																		  this.btnOK});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StatusCollection";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Collection Status";
			this.Load += new System.EventHandler(this.StatusCollection_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// This closes whichever form is currently active, which is this dialog while its own OK
		/// button is being clicked.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Form myForm = Form.ActiveForm;
			myForm.Close();
		}

		private void StatusCollection_Load(object sender, System.EventArgs e)
		{
            // The statuses map to image positions 0, 1 and 2, so the order of images in the
            // resource stream must stay in step with these branches.
            if (m_CollectionStatus == "average")
            {
                pbStatus.Image = ilImages.Images[0];

                // The document count is put inside the header sentence, for example "(1200
                // documents):", and the counts listed below complete it.
                label_1.Text = "There are the average number of issues for a collection of this size (" + m_Collection.DocumentCount.ToString() + " documents):";
                label_7.Text = "You should expect a certain error rate for any large scale collection.  This probably does not need your attention.  If you like, click the Index button.  This will queue up these issues to be indexed.  Check back when this process is complete.";
                label_9.Text = "That will certainly clear up the new, modified, and deleted documents,  If it did not fix the errors, and you want to spend more time resolving those, then open the collections and look at each of the errors individually (right click on document ->indexing->status)";
            }
            else if (m_CollectionStatus == "above average")
            {
                pbStatus.Image = ilImages.Images[1];

                label_1.Text = "There are the above average number of issues for a collection of this size (" + m_Collection.DocumentCount.ToString() + " documents):";
                label_7.Text = "Click the Index button.  This will queue up these issues to be indexed.  Check back when this process is complete.";
                label_9.Text = "That will certainly clear up the new, modified, and deleted documents,  If it did not fix the errors, and you want to spend more time resolving those, then open the collections and look at each of the errors individually (right click on document ->indexing->status)";

            }
            else
            {
                pbStatus.Image = ilImages.Images[2];

                label_1.Text = "There are a high number of issues for a collection of this size (" + m_Collection.DocumentCount.ToString() + " documents):";
                label_7.Text = "Click the Index button.  This will queue up these issues to be indexed.  Check back when this process is complete.";
                label_9.Text = "That will certainly clear up the new, modified, and deleted documents,  If it did not fix the errors, and you want to spend more time resolving those, then open the collections and look at each of the errors individually (right click on document ->indexing->status)";

            }

            // These labels are filled after the branch, so they look the same whichever status was
            // chosen.
            label_2.Text = m_Collection.NewCount.ToString() + " New Documents";
            label_3.Text = m_Collection.DeletedCount.ToString() + " Deleted";
            label_4.Text = m_Collection.ModifiedCount.ToString() + " Modified";
            label_5.Text = m_Collection.ErrorCount.ToString() + " Errors";
		}
	}
}
