/*
 * Builds a fixed-size dialog with three centred labels and an OK button. The constructor runs the
 * designer layout first and only then fills the version label, because the layout code leaves that
 * label's text empty. OK is also the form's accept button, so Enter or a click both end up in
 * btOk_Click, which closes the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace SmartMp3Tagger
{
	/// <summary>
	/// Shows the program's name, version and author.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		public AboutForm ()
		{
			InitializeComponent ();
			// This has to come after InitializeComponent, which creates lblVersion; before that
			// call the field is null. The three TaggerForm constants are joined with dots, so
			// constants 3, 0 and 1 would give "Version 3.0.1".
			lblVersion.Text = "Version " + TaggerForm.MAJOR_VERSION_ID + "." + TaggerForm.MINOR_VERSION_ID + "." + TaggerForm.PATCH_VERSION_ID;
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
			this.lblName = new System.Windows.Forms.Label ();
			this.lblVersion = new System.Windows.Forms.Label ();
			this.lblAuthor = new System.Windows.Forms.Label ();
			this.btOk = new System.Windows.Forms.Button ();
			// Layout is held back while the controls are created, sized and placed.
			// ResumeLayout(false) at the end lets it run again without forcing an immediate layout
			// pass.
			this.SuspendLayout ();
			// 
			// lblName
			// 
			this.lblName.Font = new System.Drawing.Font ("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			// All three labels are 264 wide at x 8 and 23 high, and they sit at y 8, 32 and 56.
			// Each one therefore starts one pixel below the bottom of the label above it, inside
			// the 280-wide client area.
			this.lblName.Location = new System.Drawing.Point (8, 8);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size (264, 23);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "MP3 Smart Tagger";
			this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblVersion
			// 
			this.lblVersion.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblVersion.Location = new System.Drawing.Point (8, 32);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size (264, 23);
			this.lblVersion.TabIndex = 1;
			this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblAuthor
			// 
			this.lblAuthor.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAuthor.Location = new System.Drawing.Point (8, 56);
			this.lblAuthor.Name = "lblAuthor";
			this.lblAuthor.Size = new System.Drawing.Size (264, 23);
			this.lblAuthor.TabIndex = 2;
			this.lblAuthor.Text = "Author: Marco Bellini (Italy, Roma Caput Mundi)";
			this.lblAuthor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btOk
			// 
			this.btOk.Location = new System.Drawing.Point (102, 88);
			this.btOk.Name = "btOk";
			// A width of 75 starting at x 102 puts the button's middle at about 140, which is the
			// centre of the 280-pixel client width.
			this.btOk.Size = new System.Drawing.Size (75, 23);
			this.btOk.TabIndex = 3;
			this.btOk.Text = "OK";
			// The button sets no DialogResult of its own, so this handler is the only thing that
			// closes the dialog from a click or from Enter.
			this.btOk.Click += new System.EventHandler (this.btOk_Click);
			// 
			// AboutForm
			// 
			this.AcceptButton = this.btOk;
			this.AutoScaleBaseSize = new System.Drawing.Size (5, 13);
			// A height of 120 leaves a few pixels below the button, which ends at y 111.
			this.ClientSize = new System.Drawing.Size (280, 120);
			this.Controls.AddRange (new System.Windows.Forms.Control[] {
				this.btOk,
				this.lblAuthor,
				this.lblVersion,
				this.lblName});
			this.Font = new System.Drawing.Font ("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			// A fixed border with no maximize or minimize box stops resizing, so the pixel
			// positions set above stay valid.
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			// The dialog is centred on the screen, not on the window that opened it.
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About MP3 ST";
			this.ResumeLayout (false);
		}
		#endregion
		
		private void btOk_Click (object sender, System.EventArgs e)
		{
			// Close ends the dialog whether it was opened with Show or with ShowDialog.
			this.Close ();
		}
		#region private member variables
		/// <summary>
		/// These are created in InitializeComponent. Outside that method only lblVersion is
		/// touched, and only by the constructor.
		/// </summary>
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblAuthor;
		private System.Windows.Forms.Button btOk;
		#endregion
	}
}
