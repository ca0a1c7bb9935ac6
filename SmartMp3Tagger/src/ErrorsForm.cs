/*
 * Shows a fixed-size dialog that lists errors grouped by job. The constructor builds the controls,
 * then fills one list box with a "Job: " line for each table entry, followed by that job's errors,
 * each indented four spaces. The Close button is also the form's accept button and closes the
 * dialog.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
namespace SmartMp3Tagger
{
	/// <summary>
	/// Lists the jobs of a run that had errors, each followed by its errors.
	/// </summary>
	public class ErrorsForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The table is keyed by job (MP3TaggerErrorList.Job) and holds that job's MP3TaggerErrorList.
		/// </summary>
		public ErrorsForm (Hashtable errors)
		{
			// Must run first because it creates lbErrors; without it, the loop below would use a
			// null list box.
			InitializeComponent ();
			
			// Hashtable enumeration has no set order, so jobs may appear in any order; an empty
			// table leaves the list empty.
			foreach (DictionaryEntry job in errors)
			{
				lbErrors.Items.Add ("Job: " + job.Key);
				// Each value must be an MP3TaggerErrorList, or the cast throws; each error is
				// shown as its ToString text.
				foreach (object error in (MP3TaggerErrorList)job.Value)
				{
					lbErrors.Items.Add ("    " + error);
				}
			}
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
			this.lbErrors = new System.Windows.Forms.ListBox ();
			this.btClose = new System.Windows.Forms.Button ();
			this.SuspendLayout ();
			// 
			// lbErrors
			// 
			this.lbErrors.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			// Lets long error lines be scrolled sideways instead of being cut off.
			this.lbErrors.HorizontalScrollbar = true;
			this.lbErrors.Location = new System.Drawing.Point (8, 8);
			this.lbErrors.Name = "lbErrors";
			this.lbErrors.Size = new System.Drawing.Size (544, 225);
			this.lbErrors.TabIndex = 0;
			// 
			// btClose
			// 
			this.btClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btClose.Location = new System.Drawing.Point (477, 240);
			this.btClose.Name = "btClose";
			this.btClose.Size = new System.Drawing.Size (75, 23);
			this.btClose.TabIndex = 1;
			this.btClose.Text = "Close";
			// Pressing Enter also reaches this handler, because the button is the form's
			// AcceptButton.
			this.btClose.Click += new System.EventHandler (this.btClose_Click);
			// 
			// ErrorsForm
			// 
			this.AcceptButton = this.btClose;
			this.AutoScaleBaseSize = new System.Drawing.Size (5, 13);
			this.ClientSize = new System.Drawing.Size (560, 272);
			this.Controls.AddRange (new System.Windows.Forms.Control[] {
				this.btClose,
				this.lbErrors});
			this.Font = new System.Drawing.Font ("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ErrorsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Errors";
			this.ResumeLayout (false);
		}
		#endregion
		
		private void btClose_Click (object sender, System.EventArgs e)
		{
			this.Close ();
		}
		#region private member variables
		private System.Windows.Forms.ListBox lbErrors;
		private System.Windows.Forms.Button btClose;
		#endregion
	}
}
