/*
 * Defines a small dialog for editing one pattern string, plus the delegate it uses to hand that
 * string back. The caller passes a SetPattern callback to the constructor, may preload the text
 * box with setInitialPattern, and then shows the form. OK calls the callback with whatever the box
 * holds at that moment and then closes. Cancel, Escape or closing the window all close without
 * calling it. The help label is built from the ID3TagInfo placeholder constants rather than from
 * literal tokens.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace SmartMp3Tagger
{
	/// <summary>
	/// Hands the pattern chosen in PatternForm back to the main form.
	/// </summary>
	public delegate void SetPattern (string pattern);
	
	/// <summary>
	/// Dialog where the file-name pattern and the rename pattern are defined.
	/// </summary>
	public class PatternForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// This must be non-null, because btOk_Click calls it without a check.
		/// </summary>
		private SetPattern setPattern = null;
		
		/// <summary>
		/// The callback is kept for the life of the form and is called at most once per OK click.
		/// </summary>
		public PatternForm (SetPattern setPattern)
		{
			InitializeComponent ();
			this.setPattern = setPattern;
		}
		
		/// <summary>
		/// This only sets the text box, so call it after construction and before the form is shown.
		/// The user's edits then start from this text instead of from an empty box.
		/// </summary>
		public void setInitialPattern (string pattern)
		{
			tbPattern.Text = pattern;
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
			this.lblPattern = new System.Windows.Forms.Label ();
			this.tbPattern = new System.Windows.Forms.TextBox ();
			this.lblPlaceHolders = new System.Windows.Forms.Label ();
			this.btOk = new System.Windows.Forms.Button ();
			this.btCancel = new System.Windows.Forms.Button ();
			this.SuspendLayout ();
			// 
			// lblPattern
			// 
			this.lblPattern.Font = new System.Drawing.Font ("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblPattern.Location = new System.Drawing.Point (8, 8);
			this.lblPattern.Name = "lblPattern";
			this.lblPattern.Size = new System.Drawing.Size (64, 23);
			this.lblPattern.TabIndex = 0;
			this.lblPattern.Text = "Pattern:";
			this.lblPattern.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbPattern
			// 
			this.tbPattern.Font = new System.Drawing.Font ("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tbPattern.Location = new System.Drawing.Point (72, 8);
			this.tbPattern.Name = "tbPattern";
			this.tbPattern.Size = new System.Drawing.Size (360, 22);
			this.tbPattern.TabIndex = 1;
			this.tbPattern.Text = "";
			// 
			// lblPlaceHolders
			// 
			this.lblPlaceHolders.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblPlaceHolders.Location = new System.Drawing.Point (8, 40);
			this.lblPlaceHolders.Name = "lblPlaceHolders";
			this.lblPlaceHolders.Size = new System.Drawing.Size (424, 32);
			this.lblPlaceHolders.TabIndex = 2;
			// Each placeholder constant is paired with its meaning, so the label always shows the
			// tokens ID3TagInfo really defines. The tests use patterns such as "%S - %T". The
			// label is 32 pixels high so the list can wrap onto two lines.
			this.lblPlaceHolders.Text = mp3.ID3TagInfo.ARTIST + ": Artist, " + mp3.ID3TagInfo.ALBUM + ": Album, " +
				mp3.ID3TagInfo.TITLE + ": Title, " + mp3.ID3TagInfo.TRACK_NUMBER + ": Track number, " +
				mp3.ID3TagInfo.YEAR + ": Year, " + mp3.ID3TagInfo.GENRE + ": Genre, " + mp3.ID3TagInfo.SKIP + ": Skip element";
			// 
			// btOk
			// 
			this.btOk.Location = new System.Drawing.Point (272, 80);
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size (75, 23);
			this.btOk.TabIndex = 3;
			this.btOk.Text = "OK";
			this.btOk.Click += new System.EventHandler (this.btOk_Click);
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point (357, 80);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size (75, 23);
			this.btCancel.TabIndex = 4;
			this.btCancel.Text = "Cancel";
			this.btCancel.Click += new System.EventHandler (this.btCancel_Click);
			// 
			// PatternForm
			// 
			this.AcceptButton = this.btOk;
			this.AutoScaleBaseSize = new System.Drawing.Size (5, 13);
			// With btOk as AcceptButton and btCancel as CancelButton, Enter follows the OK path
			// and Escape follows the Cancel path.
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size (442, 112);
			this.Controls.AddRange (new System.Windows.Forms.Control[] {
				this.btCancel,
				this.btOk,
				this.lblPlaceHolders,
				this.tbPattern,
				this.lblPattern});
			this.Font = new System.Drawing.Font ("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PatternForm";
			// Hiding the form from the taskbar and centring it on its parent make it behave as a
			// child dialog of the window that opens it.
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Pattern";
			this.ResumeLayout (false);
		}
		#endregion
		
		/// <summary>
		/// The callback runs before Close. The receiver therefore gets the text while this form
		/// still exists, and if the callback throws, the form stays open.
		/// </summary>
		private void btOk_Click (object sender, System.EventArgs e)
		{
			setPattern (tbPattern.Text);
			this.Close ();
		}
		/// <summary>
		/// setPattern is never called here, so whatever pattern the caller holds stays as it was.
		/// </summary>
		private void btCancel_Click (object sender, System.EventArgs e)
		{
			this.Close ();
		}
		#region private member variables
		/// <summary>
		/// Created in InitializeComponent; only tbPattern is read or written outside it.
		/// </summary>
		private System.Windows.Forms.Label lblPattern;
		private System.Windows.Forms.TextBox tbPattern;
		private System.Windows.Forms.Label lblPlaceHolders;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.Button btCancel;
		#endregion
	}
}
