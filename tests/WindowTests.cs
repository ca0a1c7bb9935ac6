/*
 * Tests the window program through its real forms. Each test builds and shows a new TaggerForm,
 * reaches its private controls by field name, clicks buttons and menu items, and then checks the
 * files and lists that result. Messages and forms raised during a click are collected in order so
 * their texts can be compared. UpdateCheckTests starts a local HTTP listener and routes the
 * default web proxy to it. The update request the window makes when it opens is then answered with
 * a page chosen by each test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using mp3;
using Xunit;

namespace SmartMp3Tagger.Tests
{
	/// <summary>
	/// The jobs of the window program SmartMp3Tagger, through its own controls and handlers.
	/// </summary>
	public class WindowTests : IDisposable
	{
		readonly Mp3Files files = new Mp3Files();
		readonly TaggerForm window;

		/// <summary>
		/// Show followed by DoEvents lets the form finish loading and handle its first messages
		/// before a test touches it.
		/// </summary>
		public WindowTests()
		{
			window = new TaggerForm();
			window.Show();
			Application.DoEvents();
		}

		/// <summary>
		/// Runs after every test, so windows do not pile up across tests.
		/// </summary>
		public void Dispose()
		{
			window.Dispose();
		}

		/// <summary>
		/// Controls are named as strings, so a renamed field breaks these tests only when they run,
		/// not when they compile.
		/// </summary>
		T Get<T>(string field)
		{
			return Ui.Get<T>(window, field);
		}

		/// <summary>Puts the files into the list as File > Select files... does, and the values into the fields.</summary>
		void Fill(string artist, string year, params string[] paths)
		{
			// The paths go in as plain strings, the same objects that are later read back as file
			// names.
			Get<ListBox>("mp3List").Items.AddRange(paths);
			Get<TextBox>("tbArtist").Text = artist;
			Get<TextBox>("tbYear").Text = year;
		}

		[Fact]
		public void The_main_window_has_its_icon_images_and_sorted_genres()
		{
			Assert.NotNull(window.Icon);
			Assert.NotNull(Get<Button>("btRun").Image);
			Assert.NotNull(Get<Button>("btAddToJob").Image);
			ComboBox genres = Get<ComboBox>("cbGenre");
			// The array is cloned before sorting so the shared genre_names array keeps its own
			// order.
			string[] sorted = (string[])ID3TagInfo.genre_names.Clone();
			Array.Sort(sorted);
			// Entry 0 is an empty choice for no genre, and the sorted names follow it.
			Assert.Equal("", genres.Items[0]);
			Assert.Equal(sorted, new ArrayList(genres.Items).GetRange(1, sorted.Length).ToArray());
		}

		[Fact]
		public void The_file_list_loses_files_to_Delete_and_Backspace_and_File_Clear_empties_all()
		{
			ListBox list = Get<ListBox>("mp3List");
			list.Items.AddRange(new object[] { "a.mp3", "b.mp3", "c.mp3" });
			list.SelectedIndex = 0;
			// Delete acts on key up and Backspace on key press. The first removal takes a.mp3 at
			// index 0, leaving b and c. Index 1 is then c.mp3, so only b.mp3 remains.
			Ui.Call(list, "OnKeyUp", new KeyEventArgs(Keys.Delete));
			list.SelectedIndex = 1;
			Ui.Call(list, "OnKeyPress", new KeyPressEventArgs((char)Keys.Back));
			Assert.Equal(new object[] { "b.mp3" }, new ArrayList(list.Items).ToArray());

			Get<TextBox>("tbArtist").Text = "X";
			Get<ListBox>("lbJob").Items.Add("-artist \"X\" \"a.mp3\"");
			// One click of Clear must empty the file list and the job list and also clear the
			// fields.
			Get<MenuItem>("miClearList").PerformClick();
			Assert.Empty(list.Items);
			Assert.Empty(Get<ListBox>("lbJob").Items);
			Assert.Equal("", Get<TextBox>("tbArtist").Text);
		}

		[Fact]
		public void PatternForm_OK_hands_the_pattern_on_and_Cancel_does_not()
		{
			List<string> handed = new List<string>();
			foreach (string button in new string[] { "btOk", "btCancel" })
			{
				// A new form is made for each button, and handed collects whatever the callback
				// receives.
				PatternForm form = new PatternForm(new SetPattern(handed.Add));
				form.setInitialPattern("%S - %T");
				form.Show();
				// Editing the box after setInitialPattern shows that OK hands on the box's current
				// text, not the preset text.
				Ui.Get<TextBox>(form, "tbPattern").AppendText(" - %N");
				Ui.Get<Button>(form, button).PerformClick();
				Assert.False(form.Visible);
			}
			// Only the OK pass reached the callback; Cancel closed its form without calling it.
			Assert.Equal(new string[] { "%S - %T - %N" }, handed.ToArray());
		}

		[Fact]
		public void ErrorsForm_lists_each_job_with_its_errors()
		{
			Hashtable errors = new Hashtable();
			foreach (string job in new string[] { "-artist X a.mp3", "-year abc b.mp3" })
			{
				MP3TaggerErrorList list = new MP3TaggerErrorList(job);
				list.AddError("first error of " + job);
				list.AddError("second error of " + job);
				errors.Add(list.Job, list);
			}

			// All entries are joined into one string, so the checks do not depend on the order in
			// which ErrorsForm lists jobs.
			string shown = string.Join("\n", new ArrayList(Ui.Get<ListBox>(new ErrorsForm(errors), "lbErrors").Items).ToArray());

			foreach (string job in errors.Keys)
			{
				Assert.Contains(job, shown);
				Assert.Contains("first error of " + job, shown);
				Assert.Contains("second error of " + job, shown);
			}
		}

		[Fact]
		public void Add_to_job_queues_a_command_line_that_tags_the_files()
		{
			// The space in "a b.mp3" checks that the queued command line quotes paths.
			string a = files.Make("a b.mp3"), b = files.Make("c.mp3");
			Fill("Pink Floyd", "1973", a, b);

			Get<Button>("btAddToJob").PerformClick();

			ListBox jobs = Get<ListBox>("lbJob");
			Assert.Single(jobs.Items);
			// A successful add empties the file list so the next job starts fresh.
			Assert.Empty(Get<ListBox>("mp3List").Items);
			// The queued line is split by SplitCmdLine and run just as the console program would
			// run it.
			Assert.True(new MP3Tagger(MP3Tagger.SplitCmdLine((string)jobs.Items[0])).Work());
			Assert.Equal("Pink Floyd", Mp3Files.ReadV2(a).id3Artist);
			// The year reaches the ID3v1 tag as well as the ID3v2 tag.
			Assert.Equal(1973, Mp3Files.ReadV1(b).id3Year);
		}

		[Fact]
		public void Add_to_job_refuses_no_files_empty_fields_a_year_not_a_number_and_the_same_job_twice()
		{
			Button add = Get<Button>("btAddToJob");
			ListBox jobs = Get<ListBox>("lbJob");
			// The messages are compared in order. Only one of the five clicks gets a job queued,
			// and the last click, which builds the same job again, is refused as a duplicate.
			List<string> said = Ui.Closing(delegate
			{
				Get<TextBox>("tbArtist").Text = "X";
				add.PerformClick();
				Fill("", "", "a.mp3");
				add.PerformClick();
				Get<TextBox>("tbYear").Text = "19x";
				add.PerformClick();
				Fill("X", "");
				add.PerformClick();
				Fill("X", "", "a.mp3");
				add.PerformClick();
			});

			Assert.Equal(new string[] { "No files selected!!!", "You should specify how to work with files (all fields are empty)!!!",
				"'Year' must be a number!!", "The tag 'YEAR' must be a number!!!", "Job already present in the list!!" }, said.ToArray());
			Assert.Single(jobs.Items);
		}

		[Fact]
		public void Run_shows_the_time_taken_and_the_errors_of_a_failed_job()
		{
			string a = files.Make("a.mp3");
			Fill("X", "", a);
			Get<Button>("btAddToJob").PerformClick();
			// The second job names a file that does not exist, so running the list produces errors
			// for that job.
			Fill("X", "", Path.Combine(files.Dir, "missing.mp3"));
			Get<Button>("btAddToJob").PerformClick();

			// The ErrorsForm comes up first and the timing message second, while the job for the
			// real file still writes its tag.
			List<string> said = Ui.Closing(Get<Button>("btRun").PerformClick);

			Assert.Equal("X", Mp3Files.ReadV2(a).id3Artist);
			Assert.Equal("ErrorsForm", said[0]);
			// The time is hours:minutes:seconds, then a comma and three digits of milliseconds.
			Assert.Matches(@"^Completed in \d+:\d+:\d+,\d{3}$", said[1]);
			// Only the first five characters are compared, since more text may follow "Ready".
			Assert.Equal("Ready", Get<StatusBar>("statusBar").Text.Substring(0, 5));
			Assert.Empty(Get<ListBox>("lbJob").Items);
		}

		[Fact]
		public void A_saved_job_list_runs_as_a_script_and_Clear_job_list_empties_it()
		{
			string a = files.Make("a.mp3"), b = files.Make("b.mp3");
			Fill("First", "", a);
			Get<Button>("btAddToJob").PerformClick();
			Fill("Second", "", b);
			Get<Button>("btAddToJob").PerformClick();
			string jobList = Path.Combine(files.Dir, "jobs.fcjob");

			// saveJob is given the target path directly.
			Ui.Call(window, "saveJob", jobList);
			Get<MenuItem>("miClearJob").PerformClick();

			Assert.Empty(Get<ListBox>("lbJob").Items);
			// The saved file must be in the format that -script reads, one job per line.
			Assert.True(new MP3Tagger(new string[] { "-script", jobList }).Work());
			Assert.Equal("First", Mp3Files.ReadV2(a).id3Artist);
			Assert.Equal("Second", Mp3Files.ReadV2(b).id3Artist);
		}

		[Fact]
		public void Help_About_shows_the_version_and_Online_help_hands_the_page_to_xdg_open()
		{
			Get<MenuItem>("miAbout").PerformClick();

			// The About form is found as the most recently opened form.
			AboutForm about = (AboutForm)Application.OpenForms[Application.OpenForms.Count - 1];
			Assert.Contains("1.2.2", Ui.Get<Label>(about, "lblVersion").Text);
			about.Close();

			string bin = Path.Combine(files.Dir, "bin"), opened = Path.Combine(files.Dir, "opened.txt");
			Directory.CreateDirectory(bin);
			// The fake xdg-open writes its arguments to a .new file and then moves it into place,
			// so the polling loop below never reads a half-written file.
			File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$@\" > " + opened + ".new && mv " + opened + ".new " + opened + "\n");
			// chmod makes the script runnable, and WaitForExit ensures that has happened before
			// the click.
			Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
			string path = Environment.GetEnvironmentVariable("PATH");
			Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
			try
			{
				Get<MenuItem>("miOnlineHelp").PerformClick();
			}
			finally
			{
				// PATH is restored even if the click throws, so later tests see the normal search
				// path.
				Environment.SetEnvironmentVariable("PATH", path);
			}
			// The helper runs as a separate process, so this polls up to 100 times at 50 ms, about
			// five seconds in all.
			for (int i = 0; i < 100 && !File.Exists(opened); i++) Thread.Sleep(50);
			Assert.Equal("http://updates.example/template.php?oid=mp3_smart_tagger", File.ReadAllText(opened).Trim());
			// Opening the help page must leave the main window open.
			Assert.False(window.IsDisposed);
			Assert.Contains(window, new ArrayList(Application.OpenForms).ToArray());
		}
	}

	/// <summary>
	/// Each test builds its own window, because the update request is made when the window opens.
	/// </summary>
	public class UpdateCheckTests
	{
		/// <summary>
		/// Opens the main window with the update server answering the page; returns the status bar's
		/// text once the update checker has told the user something, and what message boxes said.
		/// </summary>
		static string Check(string page, List<string> shown, out string asked)
		{
			new Mp3Files();
			// Port 0 lets the system choose a free port. That listener is then stopped so the HTTP
			// listener can take the same port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			HttpListener server = new HttpListener();
			// The * prefix accepts any host name, since requests arrive through the proxy still
			// addressed to the update server's host.
			server.Prefixes.Add("http://*:" + port + "/");
			server.Start();
			string url = null;
			ManualResetEvent watched = new ManualResetEvent(false);
			// The callback records the host and path that were asked for. It then waits up to 5000
			// ms on watched, so no answer goes out before the status bar handler is attached.
			server.BeginGetContext(delegate (IAsyncResult request)
			{
				HttpListenerContext context = server.EndGetContext(request);
				url = context.Request.Url.Host + context.Request.Url.PathAndQuery;
				watched.WaitOne(5000);
				byte[] answer = Encoding.UTF8.GetBytes(page);
				context.Response.OutputStream.Write(answer, 0, answer.Length);
				context.Response.Close();
			}, null);
			IWebProxy proxy = WebRequest.DefaultWebProxy;
			// Every request that uses the default proxy now reaches the local listener. The
			// previous proxy is put back in finally.
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
			TaggerForm window = new TaggerForm();
			System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
			StatusBar status = Ui.Get<StatusBar>(window, "statusBar");
			Thread own = Thread.CurrentThread;
			// A change made from another thread is recorded as if it were a shown message. That
			// stops the wait loop and makes the test's list check fail.
			status.TextChanged += delegate { if (Thread.CurrentThread != own) shown.Add("status bar written by another thread"); };
			watched.Set();
			try
			{
				window.Show();
				List<Form> before = new List<Form>(new Form[] { window });
				closer.Interval = 100;
				// A Windows Forms timer ticks on the UI thread, here every 100 ms while the loop
				// below pumps messages.
				closer.Tick += delegate { Ui.CloseNew(before, shown); };
				closer.Start();
				// Waits up to 200 rounds of 50 ms, about ten seconds, until a message is recorded
				// or the status bar mentions the update checker.
				for (int i = 0; i < 200 && shown.Count == 0 && !status.Text.Contains("Update Checker"); i++)
				{
					Application.DoEvents();
					Thread.Sleep(50);
				}
				// url is written on the listener's thread; it stays null if no request came.
				asked = url;
				return status.Text;
			}
			finally
			{
				closer.Dispose();
				WebRequest.DefaultWebProxy = proxy;
				server.Stop();
				window.Dispose();
			}
		}

		[Fact]
		public void A_newer_version_named_by_the_update_server_is_told_to_the_user()
		{
			List<string> shown = new List<string>();
			string asked;

			// The update checker runs on its own thread: a form it touched directly would throw.
			Control.CheckForIllegalCrossThreadCalls = true;
			try
			{
				// A page naming a newer version and a download link gives exactly one message and
				// leaves the status at Ready.
				Assert.Equal("Ready", Check("<!--version_id>1.3.0</version_id--><!--download_url>http://127.0.0.1/new</download_url-->", shown, out asked));
			}
			finally
			{
				Control.CheckForIllegalCrossThreadCalls = false;
			}

			// The recorded value is host plus path and query, so it has no scheme.
			Assert.Equal("updates.example/software/sw_update.php?app=mp3_smart_tagger", asked);
			Assert.Equal(new string[] { "A new version is available (1.3.0), you can download it from: \r\n\r\nhttp://127.0.0.1/new" }, shown.ToArray());
		}

		[Fact]
		public void An_answer_the_update_checker_cannot_read_is_noted_in_the_status_bar()
		{
			List<string> shown = new List<string>();
			string asked;

			// The page is cut off after the version, so the checker notes the problem in the
			// status bar and no message is shown.
			Assert.StartsWith("Ready (Update Checker: ", Check("<!--version_id>1.3.0", shown, out asked));

			Assert.Empty(shown);
		}
	}
}
