/*
 * Main window of the tagger. The user picks mp3 files, fills in tag fields or input and output
 * patterns, and each add-to-job turns the current form into one command-line string that is
 * appended to the job list. Run feeds each job string back through mp3.MP3Tagger.SplitCmdLine into
 * an mp3.MP3Tagger, removes jobs that complete from the list, and gathers per-job error lists in a
 * Hashtable that ErrorsForm shows. Job lists are saved and loaded as plain text, one command per
 * line. A background thread started by the constructor polls an update page every twenty minutes,
 * reads version and download markers from the reply, and passes its status text and a one-time
 * message to the form's thread; Dispose aborts that thread.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Net;
namespace SmartMp3Tagger
{
	/// <summary>
	/// Main form of the tagger.
	/// </summary>
	public class TaggerForm : System.Windows.Forms.Form
	{
		public TaggerForm ()
		{
			mp3.util.Log.SetLogFile ("MP3Tagger.log");
			
			InitializeComponent ();
			//
			// Add constructor code after the InitializeComponent() call
			//
			customInitialization ();
			
			// start a thread to check for software update
			update_checker = new Thread (new ThreadStart (updateChecker));
			// The thread starts after customInitialization and once the form has its handle,
			// because updateChecker hands its status text and message to the form's thread.
			CreateHandle ();
			update_checker.Start ();
		}
		#region Thread to check for update
		
		// update constants
		private static string update_url = "http://updates.example/software/sw_update.php?app=mp3_smart_tagger";
		/// <summary>
		/// Static, so once it is set the update message is not shown again in this process, on
		/// later polls or for any other form instance.
		/// </summary>
		private static bool new_version_signalled = false;
		/// <summary>
		/// Each marker pair is found with IndexOf in the reply body, and the text between the end
		/// of the start marker and the start of the end marker is taken as the value.
		/// </summary>
		private static string VERSION_START_TAG = "<!--version_id>";
		private static string VERSION_END_TAG = "</version_id-->";
		private static string DOWNLOAD_START_TAG = "<!--download_url>";
		private static string DOWNLOAD_END_TAG = "</download_url-->";
		/// <summary>
		/// Compared field by field with the remote major.minor.patch. For example, remote 1.3.0
		/// against 1.2.2 has equal majors and minor 3 &gt; 2, so an update is reported; remote
		/// 1.2.2 reports none.
		/// </summary>
		public static int MAJOR_VERSION_ID = 1;
		public static int MINOR_VERSION_ID = 2;
		public static int PATCH_VERSION_ID = 2;
		
		/// <summary>
		/// Created and started in the constructor and aborted in Dispose.
		/// </summary>
		private System.Threading.Thread update_checker = null;
		
		private void updateChecker ()
		{
			WebRequest request = null;
			HttpWebResponse response = null;
			
			try
			{
				// Polls until the thread is aborted or an exception escapes. The outer catch sits
				// outside the loop, so any exception that reaches it ends all further polling.
				while (true)
				{
					request = WebRequest.Create (update_url);
					// GetResponse throws on connection failures and on error status codes, which
					// goes to the outer catch and stops the thread.
					response = (HttpWebResponse)request.GetResponse ();
					System.IO.Stream streamResponse = response.GetResponseStream ();
					System.Text.Encoding enc = System.Text.Encoding.GetEncoding ("utf-8");
					StreamReader streamRead = new StreamReader (streamResponse, enc);
					char[] buffer = new char[512];
					int read_count = 0;
					System.Text.StringBuilder buff = new System.Text.StringBuilder ();
					// Reads 512-character chunks until Read returns 0, so the whole body is
					// collected before any marker is searched.
					while ((read_count = streamRead.Read (buffer, 0, 512)) > 0)
					{
						buff.Append (buffer, 0, read_count);
					}
					string data = buff.ToString ();
					
					// check update
					string newVersion = "000";
					bool newUpdate = false;
					
					// read_count is reused here to hold the marker position.
					if ((read_count = data.IndexOf (VERSION_START_TAG)) > -1)
					{
						int start = read_count + VERSION_START_TAG.Length;
						// If the end marker is missing, IndexOf gives -1, count is negative and
						// Substring throws. That throw is outside the inner try, so it reaches the
						// outer catch.
						int count = data.IndexOf (VERSION_END_TAG) - start;
						newVersion = data.Substring (start, count);
						try
						{
							// Needs at least three dot-separated numeric parts. For example, "1.3"
							// makes parts[2] throw, the inner catch reports it, newUpdate stays
							// false and polling goes on.
							string[] parts = newVersion.Split ('.');
							int major = Convert.ToInt32 (parts[0]);
							int minor = Convert.ToInt32 (parts[1]);
							int patch = Convert.ToInt32 (parts[2]);
							
							newUpdate = major > MAJOR_VERSION_ID ||
								(major == MAJOR_VERSION_ID && minor > MINOR_VERSION_ID) ||
								(major == MAJOR_VERSION_ID && minor == MINOR_VERSION_ID && patch > PATCH_VERSION_ID);
						}
						catch (System.Exception e)
						{
							// Parse errors are appended to the status text rather than replacing
							// it, so the current status message stays visible. The form's own
							// thread writes it.
							BeginInvoke (new MethodInvoker (delegate { statusBar.Text += " (Update Checker: " + e.Message + ")"; }));
						}
					}
					
					// get download url
					string dwnUrl = "http://updates.example/template.php?oid=mp3_smart_tagger";
					// Without the download marker, the default page set just above is shown.
					if ((read_count = data.IndexOf (DOWNLOAD_START_TAG)) > -1)
					{
						int start = read_count + DOWNLOAD_START_TAG.Length;
						int count = data.IndexOf (DOWNLOAD_END_TAG) - start;
						dwnUrl = data.Substring (start, count);
					}
					
					// check if a new version is available
					if (newUpdate && !new_version_signalled)
					{
						// The message is shown by the form's own thread, which owns the form.
						Invoke (new MethodInvoker (delegate { MessageBox.Show (this, "A new version is available (" + newVersion + "), you can download it from: " + 
							"\r\n\r\n" + dwnUrl, "Update Checker", MessageBoxButtons.OK, MessageBoxIcon.Information); }));
						new_version_signalled = true;
					}
					
					// Closed before the long sleep so the connection is not held between polls.
					response.Close ();
					// sleep 20 minutes
					System.Threading.Thread.Sleep (1200 * 1000);
				}
			}
			catch (System.Exception e)
			{
				// Abort from Dispose ends the thread while the form closes, with nothing left to tell.
				if (!(e is ThreadAbortException))
					BeginInvoke (new MethodInvoker (delegate { statusBar.Text += " (Update Checker: " + e.Message + ")"; }));
			}
			finally
			{
				if (response != null) response.Close ();
			}
		}
		
		protected override void Dispose (bool disposing)
		{
			try
			{
				// Abort raises ThreadAbortException inside updateChecker, whose catch ignores it.
				// Anything Abort throws is swallowed here so base.Dispose still runs.
				if (update_checker != null) update_checker.Abort ();
			}
			catch
			{}
        	  
			base.Dispose (disposing);
		}
		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Built in customInitialization, not in the designer method below.
		/// </summary>
		private System.Windows.Forms.ToolTip tooltip;
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager (typeof (TaggerForm));
			this.groupBox1 = new System.Windows.Forms.GroupBox ();
			this.mp3List = new System.Windows.Forms.ListBox ();
			this.mainMenu1 = new System.Windows.Forms.MainMenu ();
			this.menuItem1 = new System.Windows.Forms.MenuItem ();
			this.miSelectFiles = new System.Windows.Forms.MenuItem ();
			this.miClearList = new System.Windows.Forms.MenuItem ();
			this.miOpenJob = new System.Windows.Forms.MenuItem ();
			this.miClearJob = new System.Windows.Forms.MenuItem ();
			this.miSaveJob = new System.Windows.Forms.MenuItem ();
			this.menuItem2 = new System.Windows.Forms.MenuItem ();
			this.miExit = new System.Windows.Forms.MenuItem ();
			this.miHelp = new System.Windows.Forms.MenuItem ();
			this.miOnlineHelp = new System.Windows.Forms.MenuItem ();
			this.miAbout = new System.Windows.Forms.MenuItem ();
			this.groupBox2 = new System.Windows.Forms.GroupBox ();
			this.tbAlbum = new System.Windows.Forms.TextBox ();
			this.lblAlbum = new System.Windows.Forms.Label ();
			this.tbArtist = new System.Windows.Forms.TextBox ();
			this.lblArtist = new System.Windows.Forms.Label ();
			this.panel1 = new System.Windows.Forms.Panel ();
			this.tbPattern = new System.Windows.Forms.TextBox ();
			this.label1 = new System.Windows.Forms.Label ();
			this.cbGenre = new System.Windows.Forms.ComboBox ();
			this.tbYear = new System.Windows.Forms.TextBox ();
			this.tbTrack = new System.Windows.Forms.TextBox ();
			this.tbTitle = new System.Windows.Forms.TextBox ();
			this.lblGenre = new System.Windows.Forms.Label ();
			this.lblYear = new System.Windows.Forms.Label ();
			this.lblTrack = new System.Windows.Forms.Label ();
			this.lblTitle = new System.Windows.Forms.Label ();
			this.openFile = new System.Windows.Forms.OpenFileDialog ();
			this.saveFile = new System.Windows.Forms.SaveFileDialog ();
			this.groupBox3 = new System.Windows.Forms.GroupBox ();
			this.btRun = new System.Windows.Forms.Button ();
			this.btAddToJob = new System.Windows.Forms.Button ();
			this.tbRename = new System.Windows.Forms.TextBox ();
			this.label2 = new System.Windows.Forms.Label ();
			this.cbBackup = new System.Windows.Forms.CheckBox ();
			this.panel2 = new System.Windows.Forms.Panel ();
			this.lbJob = new System.Windows.Forms.ListBox ();
			this.panel3 = new System.Windows.Forms.Panel ();
			this.statusBar = new System.Windows.Forms.StatusBar ();
			this.groupBox1.SuspendLayout ();
			this.groupBox2.SuspendLayout ();
			this.panel1.SuspendLayout ();
			this.groupBox3.SuspendLayout ();
			this.panel2.SuspendLayout ();
			this.panel3.SuspendLayout ();
			this.SuspendLayout ();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange (new System.Windows.Forms.Control[] {
				this.mp3List});
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox1.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox1.Location = new System.Drawing.Point (5, 5);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size (550, 115);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Mp3 files";
			// 
			// mp3List
			// 
			this.mp3List.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mp3List.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mp3List.HorizontalScrollbar = true;
			this.mp3List.Location = new System.Drawing.Point (3, 16);
			this.mp3List.Name = "mp3List";
			this.mp3List.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.mp3List.Size = new System.Drawing.Size (544, 95);
			this.mp3List.TabIndex = 0;
			this.mp3List.KeyPress += new System.Windows.Forms.KeyPressEventHandler (this.mp3List_KeyPress);
			this.mp3List.DoubleClick += new System.EventHandler (this.mp3List_DoubleClick);
			this.mp3List.KeyUp += new System.Windows.Forms.KeyEventHandler (this.boxList_KeyUp);
			this.mp3List.MouseUp += new System.Windows.Forms.MouseEventHandler (this.mp3List_MouseUp);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange (new System.Windows.Forms.MenuItem[] {
				this.menuItem1,
				this.miHelp});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange (new System.Windows.Forms.MenuItem[] {
				this.miSelectFiles,
				this.miClearList,
				this.miOpenJob,
				this.miClearJob,
				this.miSaveJob,
				this.menuItem2,
				this.miExit});
			this.menuItem1.Text = "File";
			// 
			// miSelectFiles
			// 
			this.miSelectFiles.Index = 0;
			this.miSelectFiles.Text = "Select files...";
			this.miSelectFiles.Click += new System.EventHandler (this.miSelectFiles_Click);
			// 
			// miClearList
			// 
			this.miClearList.Index = 1;
			this.miClearList.Text = "Clear";
			this.miClearList.Click += new System.EventHandler (this.miClearList_Click);
			// 
			// miOpenJob
			// 
			this.miOpenJob.Index = 2;
			this.miOpenJob.Text = "Open job list...";
			this.miOpenJob.Click += new System.EventHandler (this.miOpenJob_Click);
			// 
			// miClearJob
			// 
			this.miClearJob.Index = 3;
			this.miClearJob.Text = "Clear job list";
			this.miClearJob.Click += new System.EventHandler (this.miClearJob_Click);
			// 
			// miSaveJob
			// 
			this.miSaveJob.Index = 4;
			this.miSaveJob.Text = "Save job list...";
			this.miSaveJob.Click += new System.EventHandler (this.miSaveJob_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 5;
			this.menuItem2.Text = "-";
			// 
			// miExit
			// 
			this.miExit.Index = 6;
			this.miExit.Text = "Exit";
			this.miExit.Click += new System.EventHandler (this.miExit_Click);
			// 
			// miHelp
			// 
			this.miHelp.Index = 1;
			this.miHelp.MenuItems.AddRange (new System.Windows.Forms.MenuItem[] {
				this.miOnlineHelp,
				this.miAbout});
			this.miHelp.Text = "Help";
			// 
			// miOnlineHelp
			// 
			this.miOnlineHelp.Index = 0;
			this.miOnlineHelp.Text = "Online help";
			this.miOnlineHelp.Click += new System.EventHandler (this.miOnlineHelp_Click);
			// 
			// miAbout
			// 
			this.miAbout.Index = 1;
			this.miAbout.Text = "About";
			this.miAbout.Click += new System.EventHandler (this.miAbout_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.AddRange (new System.Windows.Forms.Control[] {
				this.tbAlbum,
				this.lblAlbum,
				this.tbArtist,
				this.lblArtist,
				this.panel1,
				this.cbGenre,
				this.tbYear,
				this.tbTrack,
				this.tbTitle,
				this.lblGenre,
				this.lblYear,
				this.lblTrack,
				this.lblTitle});
			this.groupBox2.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox2.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox2.Location = new System.Drawing.Point (5, 120);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size (550, 144);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "ID3 Tag";
			// 
			// tbAlbum
			// 
			this.tbAlbum.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbAlbum.Location = new System.Drawing.Point (328, 64);
			this.tbAlbum.Name = "tbAlbum";
			this.tbAlbum.Size = new System.Drawing.Size (192, 20);
			this.tbAlbum.TabIndex = 17;
			this.tbAlbum.Text = "";
			// 
			// lblAlbum
			// 
			this.lblAlbum.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lblAlbum.Location = new System.Drawing.Point (264, 64);
			this.lblAlbum.Name = "lblAlbum";
			this.lblAlbum.Size = new System.Drawing.Size (48, 23);
			this.lblAlbum.TabIndex = 16;
			this.lblAlbum.Text = "Album:";
			this.lblAlbum.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tbArtist
			// 
			this.tbArtist.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbArtist.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tbArtist.Location = new System.Drawing.Point (56, 64);
			this.tbArtist.Name = "tbArtist";
			this.tbArtist.Size = new System.Drawing.Size (192, 20);
			this.tbArtist.TabIndex = 15;
			this.tbArtist.Text = "";
			// 
			// lblArtist
			// 
			this.lblArtist.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblArtist.Location = new System.Drawing.Point (8, 64);
			this.lblArtist.Name = "lblArtist";
			this.lblArtist.Size = new System.Drawing.Size (40, 23);
			this.lblArtist.TabIndex = 14;
			this.lblArtist.Text = "Artist:";
			this.lblArtist.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange (new System.Windows.Forms.Control[] {
				this.tbPattern,
				this.label1});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point (3, 16);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size (544, 40);
			this.panel1.TabIndex = 12;
			// 
			// tbPattern
			// 
			this.tbPattern.Anchor = ((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.tbPattern.Font = new System.Drawing.Font ("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tbPattern.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.tbPattern.Location = new System.Drawing.Point (64, 8);
			this.tbPattern.Name = "tbPattern";
			this.tbPattern.ReadOnly = true;
			this.tbPattern.Size = new System.Drawing.Size (374, 22);
			this.tbPattern.TabIndex = 2;
			this.tbPattern.Text = "";
			this.tbPattern.MouseDown += new System.Windows.Forms.MouseEventHandler (this.tbPattern_MouseDown);
			// 
			// label1
			// 
			this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label1.Font = new System.Drawing.Font ("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point (8, 14);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size (56, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Pattern:";
			// 
			// cbGenre
			// 
			this.cbGenre.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.cbGenre.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbGenre.Location = new System.Drawing.Point (328, 112);
			this.cbGenre.Name = "cbGenre";
			this.cbGenre.Size = new System.Drawing.Size (126, 21);
			this.cbGenre.TabIndex = 18;
			// 
			// tbYear
			// 
			this.tbYear.AccessibleName = "Year";
			this.tbYear.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbYear.Location = new System.Drawing.Point (56, 112);
			this.tbYear.MaxLength = 4;
			this.tbYear.Name = "tbYear";
			this.tbYear.Size = new System.Drawing.Size (72, 20);
			this.tbYear.TabIndex = 10;
			this.tbYear.Text = "";
			this.tbYear.TextChanged += new System.EventHandler (this.checkNumber);
			// 
			// tbTrack
			// 
			this.tbTrack.AccessibleName = "Track No.";
			this.tbTrack.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbTrack.Location = new System.Drawing.Point (328, 88);
			this.tbTrack.MaxLength = 3;
			this.tbTrack.Name = "tbTrack";
			this.tbTrack.Size = new System.Drawing.Size (38, 20);
			this.tbTrack.TabIndex = 9;
			this.tbTrack.Text = "";
			this.tbTrack.Leave += new System.EventHandler (this.checkNumber);
			// 
			// tbTitle
			// 
			this.tbTitle.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbTitle.Location = new System.Drawing.Point (56, 88);
			this.tbTitle.Name = "tbTitle";
			this.tbTitle.Size = new System.Drawing.Size (192, 20);
			this.tbTitle.TabIndex = 8;
			this.tbTitle.Text = "";
			// 
			// lblGenre
			// 
			this.lblGenre.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lblGenre.Location = new System.Drawing.Point (272, 112);
			this.lblGenre.Name = "lblGenre";
			this.lblGenre.Size = new System.Drawing.Size (46, 23);
			this.lblGenre.TabIndex = 0;
			this.lblGenre.Text = "Genre:";
			this.lblGenre.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblYear
			// 
			this.lblYear.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lblYear.Location = new System.Drawing.Point (16, 112);
			this.lblYear.Name = "lblYear";
			this.lblYear.Size = new System.Drawing.Size (32, 23);
			this.lblYear.TabIndex = 1;
			this.lblYear.Text = "Year:";
			this.lblYear.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblTrack
			// 
			this.lblTrack.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lblTrack.Location = new System.Drawing.Point (264, 88);
			this.lblTrack.Name = "lblTrack";
			this.lblTrack.Size = new System.Drawing.Size (56, 23);
			this.lblTrack.TabIndex = 2;
			this.lblTrack.Text = "Track No:";
			this.lblTrack.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblTitle
			// 
			this.lblTitle.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lblTitle.Location = new System.Drawing.Point (16, 88);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size (32, 23);
			this.lblTitle.TabIndex = 3;
			this.lblTitle.Text = "Title:";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.AddRange (new System.Windows.Forms.Control[] {
				this.btRun,
				this.btAddToJob,
				this.tbRename,
				this.label2,
				this.cbBackup});
			this.groupBox3.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox3.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox3.Location = new System.Drawing.Point (5, 264);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size (550, 115);
			this.groupBox3.TabIndex = 3;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Actions";
			// 
			// btRun
			// 
			this.btRun.Image = ((System.Drawing.Image)(resources.GetObject ("btRun.Image")));
			this.btRun.Location = new System.Drawing.Point (488, 72);
			this.btRun.Name = "btRun";
			this.btRun.Size = new System.Drawing.Size (40, 32);
			this.btRun.TabIndex = 4;
			this.btRun.Click += new System.EventHandler (this.btRun_Click);
			// 
			// btAddToJob
			// 
			this.btAddToJob.Image = ((System.Drawing.Image)(resources.GetObject ("btAddToJob.Image")));
			this.btAddToJob.Location = new System.Drawing.Point (432, 72);
			this.btAddToJob.Name = "btAddToJob";
			this.btAddToJob.Size = new System.Drawing.Size (48, 32);
			this.btAddToJob.TabIndex = 3;
			this.btAddToJob.Click += new System.EventHandler (this.btAddToJob_Click);
			// 
			// tbRename
			// 
			this.tbRename.Location = new System.Drawing.Point (120, 24);
			this.tbRename.Name = "tbRename";
			this.tbRename.ReadOnly = true;
			this.tbRename.Size = new System.Drawing.Size (320, 20);
			this.tbRename.TabIndex = 2;
			this.tbRename.Text = "";
			this.tbRename.MouseDown += new System.Windows.Forms.MouseEventHandler (this.tbRename_MouseDown);
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point (16, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size (96, 23);
			this.label2.TabIndex = 1;
			this.label2.Text = "Rename files as:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// cbBackup
			// 
			this.cbBackup.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.cbBackup.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.cbBackup.Location = new System.Drawing.Point (16, 56);
			this.cbBackup.Name = "cbBackup";
			this.cbBackup.Size = new System.Drawing.Size (120, 24);
			this.cbBackup.TabIndex = 0;
			this.cbBackup.Text = "Make backup";
			// 
			// panel2
			// 
			this.panel2.Controls.AddRange (new System.Windows.Forms.Control[] {
				this.lbJob});
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.DockPadding.Top = 5;
			this.panel2.Location = new System.Drawing.Point (5, 379);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size (550, 100);
			this.panel2.TabIndex = 4;
			// 
			// lbJob
			// 
			this.lbJob.BackColor = System.Drawing.SystemColors.WindowFrame;
			this.lbJob.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbJob.ForeColor = System.Drawing.Color.Lime;
			this.lbJob.HorizontalScrollbar = true;
			this.lbJob.ItemHeight = 14;
			this.lbJob.Location = new System.Drawing.Point (0, 5);
			this.lbJob.Name = "lbJob";
			this.lbJob.Size = new System.Drawing.Size (550, 88);
			this.lbJob.TabIndex = 0;
			this.lbJob.KeyUp += new System.Windows.Forms.KeyEventHandler (this.boxList_KeyUp);
			// 
			// panel3
			// 
			this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel3.Controls.AddRange (new System.Windows.Forms.Control[] {
				this.statusBar});
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.DockPadding.Top = 2;
			this.panel3.Location = new System.Drawing.Point (5, 479);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size (550, 20);
			this.panel3.TabIndex = 5;
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point (0, 0);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size (546, 16);
			this.statusBar.TabIndex = 6;
			this.statusBar.Text = "Ready";
			// 
			// TaggerForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size (5, 13);
			this.ClientSize = new System.Drawing.Size (560, 507);
			this.Controls.AddRange (new System.Windows.Forms.Control[] {
				this.panel3,
				this.panel2,
				this.groupBox3,
				this.groupBox2,
				this.groupBox1});
			this.DockPadding.Bottom = 2;
			this.DockPadding.Left = 5;
			this.DockPadding.Right = 5;
			this.DockPadding.Top = 5;
			this.Font = new System.Drawing.Font ("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject ("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.Name = "TaggerForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "MP3 ST";
			this.groupBox1.ResumeLayout (false);
			this.groupBox2.ResumeLayout (false);
			this.panel1.ResumeLayout (false);
			this.groupBox3.ResumeLayout (false);
			this.panel2.ResumeLayout (false);
			this.panel3.ResumeLayout (false);
			this.ResumeLayout (false);
		}
		#endregion
		
		#region custom initialization
		private void customInitialization ()
		{
			// An empty first entry stands for no genre; check and buildCmd treat an empty
			// selection as unset.
			cbGenre.Items.Add ("");
			// Array.Sort works in place, so sorting a copy leaves mp3.ID3TagInfo.genre_names in
			// its own order.
			string[] sorted_genres = new string[mp3.ID3TagInfo.genre_names.Length];
			Array.Copy (mp3.ID3TagInfo.genre_names, 0, sorted_genres, 0, mp3.ID3TagInfo.genre_names.Length);
			Array.Sort (sorted_genres);
			cbGenre.Items.AddRange (sorted_genres);
			cbGenre.SelectedIndex = 0;
			
			
			tooltip = new ToolTip ();
			// Values are milliseconds: a tip appears after one second and stays for seven.
			tooltip.AutoPopDelay = 7000;
			tooltip.InitialDelay = 1000;
			tooltip.ReshowDelay = 500;
			tooltip.ShowAlways = true;
			
			tooltip.SetToolTip (mp3List, "To add mp3 files right click or use menu \"File>Select files...\"" +
				"\r\nYou can remove a file from the list " + "\r\nby selecting it and pressing delete or backspace key");
			tooltip.SetToolTip (tbPattern, "Click to define or change a pattern that will be used to " + 
				"\r\nretrieve song information from the file name");
			tooltip.SetToolTip (tbAlbum, "Let you to specify the Album name that will be applied to every song in the list");
			tooltip.SetToolTip (tbArtist, "Let you to specify the singer or group name that will be applied to every song in the list");
			tooltip.SetToolTip (tbTitle, "Let you to specify the title of the song (useful if you want modify only one file)");
			tooltip.SetToolTip (tbYear, "Let you to specify the year of song or album (that will be applied to every song in the list)");
			tooltip.SetToolTip (tbTrack, "Let you to specify the truck number of the song (useful if you want modify only one file)");
			tooltip.SetToolTip (cbGenre, "Let you to specify the genre of the songs in the list");
			tooltip.SetToolTip (tbRename, "Click to define or change a pattern that will be used to rename the files in " +
				"the list using ID3 tag info");
			tooltip.SetToolTip (cbBackup, "If checked, a copy of the files will be done");
			tooltip.SetToolTip (btAddToJob, 
				"Create a job and add to queue.\r\nYou can create one or more jobs and execute them clicking on Run button." +
				"\r\nYou can remove a job from the list by selecting it and pressing delete or backspace key");
			tooltip.SetToolTip (btRun, "Execute every job in the list");
			tooltip.SetToolTip (lbJob, "Contains jobs to be executed.\r\nYou can remove a job from the list by selecting it " +
				"and pressing delete or backspace key");
		}
		#endregion
		
		/// <summary>
		/// Selects the filter and multiselect setting in openFileDialog.
		/// </summary>
		protected const int MP3_FILES = 1;
		protected const int JOB_FILE = 2;
		
		// events
		#region mp3List and tbPattern and tbRename
		private void miSelectFiles_Click (object sender, System.EventArgs e)
		{
			mp3List_DoubleClick (sender, e);
		}
		/// <summary>
		/// Reuses the designer's dialog instances, so Filter and Multiselect are set again on every
		/// call. Returns the chosen paths, or null on cancel.
		/// </summary>
		private string[] openFileDialog (int fileType, bool openDialog)
		{
			FileDialog dlg = null;
			if (openDialog) dlg = openFile;
			else dlg = saveFile;
			
			
			switch (fileType)
			{
				case MP3_FILES:
					dlg.Filter = "mp3 files (*.mp3)|*.mp3|All files (*.*)|*.*";
					if (openDialog) ((OpenFileDialog)dlg).Multiselect = true;
					break;
				case JOB_FILE:
                    dlg.Filter = "job files (*.fcjob)|*.fcjob|All files (*.*)|*.*";
                    if (openDialog) ((OpenFileDialog)dlg).Multiselect = false;
					break;
				default:
					dlg.Filter = "All files (*.*)|*.*";
					break;
			}
			if (dlg.ShowDialog () == DialogResult.OK) 
			{
				return dlg.FileNames; 
			}
			else return null;
		}
		/// <summary>
		/// Paths already in the list are skipped by string comparison, so picking the same file
		/// twice adds it once.
		/// </summary>
		private void mp3List_DoubleClick (object sender, System.EventArgs e)
		{
			string[] sel_files = openFileDialog (MP3_FILES, true);
			
			if (sel_files != null)  
			{
				foreach (string file in sel_files)
				{
					if(!mp3List.Items.Contains (file)) mp3List.Items.Add (file);
				}
				mp3List.EndUpdate();
			}
		}
		/// <summary>
		/// A right click opens the same picker as a double click.
		/// </summary>
		private void mp3List_MouseUp (object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right) 
			{
				mp3List_DoubleClick (sender, e);
			}
		}

		private void mp3List_KeyPress (object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == (char)Keys.ShiftKey || e.KeyChar == (char)Keys.Back)
			{
				// Removes only the item at SelectedIndex, even when several items are selected.
				int selInd = mp3List.SelectedIndex;
				if (selInd >= 0) mp3List.Items.RemoveAt(selInd);
				mp3List.EndUpdate();
				e.Handled = true;	// TRUE to stop processing the initial KEY_DOWN event				
			}
		}
		private void tbPattern_MouseDown (object sender, System.Windows.Forms.MouseEventArgs e)
		{			
			// PatternForm receives setInputPattern as a callback and calls it to write the result
			// into the read-only tbPattern.
			PatternForm tPatternForm = new PatternForm (new SetPattern (setInputPattern));
			tPatternForm.setInitialPattern (tbPattern.Text);
			tPatternForm.ShowDialog (this);
		}
		/// <summary>
		/// Called by PatternForm when an new input pattern is specified
		/// </summary>
		/// <param name="pattern"></param>
		protected void setInputPattern (string pattern)
		{
			tbPattern.Text = pattern;
		}
		/// <summary>
		/// Called by PatternForm when an new output pattern is specified
		/// </summary>
		/// <param name="pattern"></param>
		protected void setOutputPattern (string pattern)
		{
			tbRename.Text = pattern;
		}
		private void tbRename_MouseDown (object sender, MouseEventArgs e)
		{
			// Same flow as tbPattern_MouseDown, but the callback writes into tbRename.
			PatternForm tPatternForm = new PatternForm (new SetPattern (setOutputPattern));
			tPatternForm.setInitialPattern (tbRename.Text);
			tPatternForm.ShowDialog (this);
		}
		#endregion
		
		private void btAddToJob_Click(object sender, System.EventArgs e)
		{
			if (check())
			{
				string cmd;
				cmd = buildCmd ();
				// An identical command string is rejected, so the same files with the same
				// settings cannot be queued twice.
				if (lbJob.Items.Contains (cmd))
				{
					MessageBox.Show (this, "Job already present in the list!!");
					return;
				}
				else if (cmd != null && cmd != "")
				{
					lbJob.Items.Add (cmd);
				}
				lbJob.EndUpdate();
				
				// The file list is cleared after queuing, but the tag fields stay, so the next job
				// can reuse them with new files.
				mp3List.Items.Clear();
				mp3List.EndUpdate();
			}
		}

		private void btRun_Click(object sender, System.EventArgs e)
		{
			// With no queued jobs, the current form is queued first. If check fails, nothing is
			// queued and Run still executes with zero jobs.
			if (lbJob.Items.Count == 0) btAddToJob_Click(null, null);
			Run();
		}
		private bool check ()
		{
			if (mp3List.Items.Count == 0)
			{
				MessageBox.Show (this, "No files selected!!!", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			// At least one field, the genre or either pattern must be set; a file list alone is
			// not a job.
			if (tbPattern.Text == "" && tbAlbum.Text == "" && tbArtist.Text == "" && tbTitle.Text == "" &&
				tbTrack.Text == "" && tbYear.Text == "" && cbGenre.SelectedItem.ToString () == "" && tbRename.Text == "")
			{
				MessageBox.Show (this, "You should specify how to work with files (all fields are empty)!!!", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			if (tbYear.Text != "") 
			{
				try
				{
					int.Parse (tbYear.Text);
				}
				catch
				{
					MessageBox.Show (this, "The tag 'YEAR' must be a number!!!", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Emits options in a fixed order, then every listed path in quotes. For example, artist X,
		/// genre Rock and file a.mp3 give -artist "X" -genre "Rock" "a.mp3"; Trim drops the
		/// trailing space.
		/// </summary>
		private string buildCmd ()
		{
			string cmd = "";
			if (tbPattern.Text != "") cmd += "-parse \"" + tbPattern.Text + "\" ";
			if (tbArtist.Text != "") cmd += "-artist \"" + tbArtist.Text + "\" ";
			if (tbAlbum.Text != "") cmd += "-album \"" + tbAlbum.Text + "\" ";
			if (tbTitle.Text != "") cmd += "-title \"" + tbTitle.Text + "\" ";
			if (tbTrack.Text != "") cmd += "-track \"" + tbTrack.Text + "\" ";
			if (tbYear.Text != "") cmd += "-year \"" + tbYear.Text + "\" ";
			if (cbGenre.SelectedItem != null && cbGenre.SelectedItem.ToString() != "") cmd += "-genre \"" + cbGenre.SelectedItem.ToString() + "\" ";
			if (cbBackup.Checked) cmd += "-bak .\\backup ";
			if (tbRename.Text != "") cmd += "-rename \"" + tbRename.Text + "\" ";
			
			foreach (string file in mp3List.Items)
			{
				cmd += "\"" + file + "\" ";
			}
			return cmd.Trim();
		}
		
		/// <summary>
		/// Run job
		/// </summary>
		private void Run ()
		{
			statusBar.Text = "Starting job...";
			DateTime startT = DateTime.Now;
			
			bool noError = true;
			// Iterates over a copy because finished jobs are removed from lbJob inside the loop.
			string[] jArray = new String[lbJob.Items.Count];
			lbJob.Items.CopyTo (jArray, 0);
			Hashtable errors = new Hashtable ();
			
			foreach (String s in jArray)
			{
				try
				{
					// SplitCmdLine turns the stored string back into separate arguments for the
					// tagger.
					mp3.MP3Tagger tagger = new mp3.MP3Tagger (mp3.MP3Tagger.SplitCmdLine (s));
					statusBar.Text = "Run: " + s;
					tagger.Work ();
					if (tagger.HasErrors)
					{
						// Errors reported by the tagger are filed under its job, and the job still
						// counts as finished.
						errors.Add (tagger.Errors.Job, tagger.Errors);
						noError = false;
					}
					statusBar.Text = "Finished: " + s;
					// Jobs that threw skip this line and stay in the list, so they can be run
					// again.
					lbJob.Items.Remove (s);
				}
				catch (Exception x)
				{
					MessageBox.Show (this, x.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					MP3TaggerErrorList l = new MP3TaggerErrorList (s);
					l.AddError (x.Message);
					errors.Add (l.Job, l);
					noError = false;
				}
			}
			DateTime fin = DateTime.Now;
			statusBar.Text = "Ready";
			TimeSpan ts = fin.Subtract (startT);
			if (noError) 
			{
				// Hours, minutes and seconds are not zero-padded, the milliseconds are padded to
				// three digits. For example, 1 minute 5.03 seconds shows as 0:1:5,030.
				MessageBox.Show (this, "Completed in " + ts.Hours + ":" + ts.Minutes + ":" + ts.Seconds + "," + ts.Milliseconds.ToString ("000"), "MP3 ST", MessageBoxButtons.OK, MessageBoxIcon.None);
			}
			else 
			{
				// The error details are shown modally before the timing message.
				ErrorsForm f = new ErrorsForm (errors);
				f.ShowDialog (this);
                
				MessageBox.Show (this, "Completed in " + ts.Hours + ":" + ts.Minutes + ":" + ts.Seconds + "," + ts.Milliseconds.ToString ("000"), "MP3 ST", MessageBoxButtons.OK, MessageBoxIcon.None);
				
			}
		}
		/// <summary>
		/// save job queue in job file in UTF8 coding
		/// </summary>
		/// <param name="filepath"></param>
		private void saveJob (string filepath)
		{
			// File.CreateText writes UTF-8 and replaces any existing file at that path.
			StreamWriter sw = File.CreateText (filepath);
			
			try
			{
				for (int i = 0; i < lbJob.Items.Count; i++)
				{
					// One job per line, which miOpenJob reads back line by line.
					sw.WriteLine ((string)lbJob.Items[i]);
				}
			}
			finally
			{
				sw.Close ();
			}
		}
		private void miClearJob_Click (object sender, System.EventArgs e)
		{
			lbJob.Items.Clear ();
		}
		private void miOpenJob_Click (object sender, System.EventArgs e)
		{
			string[] files = openFileDialog (JOB_FILE, true);
			if (files != null && files.Length > 0)
			{
				try
				{
					// The list is cleared before reading, so a read error leaves only the lines
					// read so far.
					lbJob.Items.Clear ();
					StreamReader sr = File.OpenText (files[0]);
					string s = null;
					while ((s = sr.ReadLine ()) != null) 
					{
						lbJob.Items.Add (s);
					}
					sr.Close ();
					lbJob.EndUpdate ();
				}
				catch (Exception x)
				{
					MessageBox.Show (this, x.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
		private void miSaveJob_Click (object sender, System.EventArgs e)
		{
			// Uses the save dialog; the JOB_FILE filter applies to it too.
			string[] files = openFileDialog (JOB_FILE, false);
			if (files != null && files.Length > 0)
			{
				try
				{
					saveJob (files[0]);
				}
				catch (Exception x)
				{
					MessageBox.Show (this, x.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
		private void boxList_KeyUp (object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				// Only the Backspace or Delete key removes items. The selection is copied first
				// because removing items changes SelectedItems.
				if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete)
				{				
					// The same handler serves both mp3List and lbJob, so the sender decides which
					// list is edited.
					ListBox box = (ListBox)sender;
					ArrayList alSelected = new ArrayList (box.SelectedItems);
					for (int i=0; i<alSelected.Count; i++)
					{
						box.Items.Remove (alSelected[i]);
					}
					box.EndUpdate ();
				}
			}
			catch (Exception x)
			{
				MessageBox.Show (this, x.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// Set for every key, not only for those that removed items.
				e.Handled = true;	// TRUE to stop processing the initial KEY_DOWN event				
			}
		}
		
		private void miExit_Click (object sender, System.EventArgs e)
		{
			this.Close ();
		}
		
		private void miAbout_Click (object sender, System.EventArgs e)
		{
			AboutForm aform = new AboutForm ();
			// Shown modeless, so the main form stays usable while it is open.
			aform.Show ();
		}
		private void miOnlineHelp_Click (object sender, System.EventArgs e)
		{
			string url = "http://updates.example/template.php?oid=mp3_smart_tagger";
			System.Diagnostics.Process go = new System.Diagnostics.Process ();
			// Mono 6.6 and later no longer hand an address to the desktop's opener, so on Unix
			// xdg-open is started with the address itself.
			if (Environment.OSVersion.Platform == PlatformID.Unix)
			{
				go.StartInfo.FileName = "xdg-open";
				go.StartInfo.Arguments = url;
			}
			else
				go.StartInfo.FileName = url;
			go.Start ();
		}
		private void miClearList_Click (object sender, System.EventArgs e)
		{
			// Empties both lists and every text field; the genre choice and the backup box keep
			// their state.
			mp3List.Items.Clear ();
            mp3List.EndUpdate ();
            lbJob.Items.Clear ();
            lbJob.EndUpdate ();
            tbAlbum.Text = "";
            tbArtist.Text = "";
            tbPattern.Text = "";
            tbRename.Text = "";
            tbTitle.Text = "";
            tbTrack.Text = "";
            tbYear.Text = "";
		}
		/// <summary>
		/// Shared handler, raised on TextChanged for the year and on Leave for the track number.
		/// Empty text passes, and the warning names the box through its AccessibleName.
		/// </summary>
		private void checkNumber (object sender, System.EventArgs e)
		{
			TextBox s = (TextBox)sender;
			if (s.Text == "") return;
			try
			{
				Convert.ToInt32 (s.Text);
			}
			catch (Exception)
			{
				MessageBox.Show (this, "'" + s.AccessibleName + "' must be a number!!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		/// <summary>
		/// Windows Forms needs a single-threaded apartment for its dialogs and the clipboard.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Application.Run(new TaggerForm());
		}
		#region private member variables
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.ListBox mp3List;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label lblGenre;
		private System.Windows.Forms.Label lblYear;
		private System.Windows.Forms.Label lblTrack;
		private System.Windows.Forms.Label lblTitle;
    	private System.Windows.Forms.TextBox tbTitle;
    	private System.Windows.Forms.TextBox tbTrack;
    	private System.Windows.Forms.TextBox tbYear;
    	private System.Windows.Forms.ComboBox cbGenre;
		private System.Windows.Forms.OpenFileDialog openFile;
		private System.Windows.Forms.MenuItem miSelectFiles;
		private System.Windows.Forms.MenuItem miSaveJob;
		private System.Windows.Forms.MenuItem miOpenJob;
		private System.Windows.Forms.MenuItem miHelp;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbArtist;
    	private System.Windows.Forms.Label lblArtist;
    	private System.Windows.Forms.TextBox tbAlbum;
    	private System.Windows.Forms.Label lblAlbum;
    	private System.Windows.Forms.GroupBox groupBox3;
    	private System.Windows.Forms.Label label2;
    	private System.Windows.Forms.TextBox tbRename;
    	private System.Windows.Forms.TextBox tbPattern;
    	private System.Windows.Forms.Button btAddToJob;
    	private System.Windows.Forms.Button btRun;
		private System.Windows.Forms.Panel panel2;
    	private System.Windows.Forms.ListBox lbJob;
    	private System.Windows.Forms.CheckBox cbBackup;
    	private System.Windows.Forms.MenuItem miClearJob;
    	private System.Windows.Forms.Panel panel3;
    	private System.Windows.Forms.StatusBar statusBar;
    	private System.Windows.Forms.MenuItem menuItem2;
    	private System.Windows.Forms.MenuItem miExit;
    	private System.Windows.Forms.MenuItem miOnlineHelp;
    	private System.Windows.Forms.MenuItem miAbout;
    	private System.Windows.Forms.MenuItem miClearList;
    	private System.Windows.Forms.SaveFileDialog saveFile;
		#endregion
	}
}
