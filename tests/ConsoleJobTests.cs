/*
 * Drives the console tagger the same way its entry point does: build MP3Tagger from an argument
 * array, call Work, then read the tags back from disk through Mp3Files. Each test instance gets
 * its own Mp3Files, which supplies a working folder and builds test MP3 files from tag and frame
 * bytes. One test starts the built program as a child process under mono to check its printed
 * output and exit code. The other tests call the class in-process.
 */
using System;
using System.Diagnostics;
using System.IO;
using mp3;
using Xunit;

namespace SmartMp3Tagger.Tests
{
	/// <summary>
	/// The jobs of FCMP3Tagger, run as MP3TaggerConsole.Main runs them: new MP3Tagger(args), then Work().
	/// </summary>
	public class ConsoleJobTests
	{
		/// <summary>
		/// xUnit creates a new class instance for each Fact, so every test gets a fresh Mp3Files
		/// and its files do not carry over into other tests.
		/// </summary>
		readonly Mp3Files files = new Mp3Files();

		/// <summary>
		/// This asserts that Work returned true before returning the tagger, so callers can still
		/// look at HasErrors or Errors. A job that collects per-file errors can still pass here, as
		/// the bad-track case shows.
		/// </summary>
		static MP3Tagger Work(params string[] args)
		{
			MP3Tagger tagger = new MP3Tagger(args);
			Assert.True(tagger.Work());
			return tagger;
		}

		/// <summary>Runs FCMP3Tagger.exe in the test's folder as a user does; returns what it printed.</summary>
		string Program(out int exitCode, string arguments)
		{
			// Runs the assembly that holds MP3TaggerConsole under mono, with the assembly path
			// quoted so spaces in it survive. The arguments are appended unquoted and split by the
			// child process.
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(MP3TaggerConsole).Assembly.Location + "\" " + arguments);
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			// The child runs in the test's folder, which is also where the log file is looked for
			// afterwards.
			start.WorkingDirectory = files.Dir;
			using (Process program = Process.Start(start))
			{
				// Output is read to the end before WaitForExit. Waiting first could block if the
				// child fills the redirected output pipe.
				string output = program.StandardOutput.ReadToEnd();
				program.WaitForExit();
				exitCode = program.ExitCode;
				return output;
			}
		}

		[Fact]
		public void The_program_prints_the_usage_and_on_failure_the_log_path_and_exit_code_1()
		{
			int exitCode;
			// With no arguments the program prints the usage text and exits with code 0.
			Assert.StartsWith(MP3Tagger.HELP, Program(out exitCode, ""));
			Assert.Equal(0, exitCode);

			// An option given with no files is a failure. The program should print the error
			// message and the log path, and exit with code 1.
			string output = Program(out exitCode, "-artist X");

			Assert.Equal(1, exitCode);
			Assert.Contains("Sorry, an error occurred", output);
			// Assert.Single both checks that exactly one log file matched and returns its path for
			// the check that follows.
			string log = Assert.Single(Directory.GetFiles(files.Dir, "FCMP3Tagger_*.log"));
			Assert.Contains("LOG FILE: " + log + Environment.NewLine, output);
		}

		[Fact]
		public void Tags_files_named_on_the_line_in_ID3v1_and_ID3v2()
		{
			string plain = files.Make("plain.mp3");
			// This uses 2048 as the first V2Tag argument, where the small-tag test uses 0. The new
			// values then fit in the old tag area, and the file length can stay the same.
			string tagged = files.Make("tagged.mp3", Mp3Files.V2Tag(2048, "TIT2", "Old", "TPE1", "Old"), Mp3Files.Frames(3), Mp3Files.V1Tag("Old", "Old"));
			long taggedLength = new FileInfo(tagged).Length;

			// The genre is given by name, and 17 is expected back, so the tagger has to turn the
			// name into its genre number.
			Assert.False(Work("-artist", "X", "-album", "Y", "-title", "T", "-track", "7", "-year", "2001", "-genre", "Rock", plain, tagged).HasErrors);

			foreach (string path in new string[] { plain, tagged })
			{
				foreach (MP3 tags in new MP3[] { Mp3Files.ReadV1(path), Mp3Files.ReadV2(path) })
				{
					Assert.Equal(new object[] { "X", "Y", "T", 7, 2001, 17 },
						new object[] { tags.id3Artist, tags.id3Album, tags.id3Title, tags.id3TrackNumber, tags.id3Year, tags.id3Genre });
				}
			}
			// The larger old tag area is written over in place and the old ID3v1 tag replaced.
			Assert.Equal(taggedLength, new FileInfo(tagged).Length);

			// A value longer than the ID3v2 tag's room is cut to fit it.
			string longTitle = files.Make("long.mp3");
			// 1100 characters are asked for, but the pattern only requires that at least 900
			// remain and that nothing else is there. The exact cut depends on how much room the
			// tag has.
			Assert.False(Work("-title", new string('t', 1100), longTitle).HasErrors);
			Assert.Matches("^t{900,}$", Mp3Files.ReadV2(longTitle).id3Title);
			// A multi-byte code page gives more bytes than characters; the title keeps to its field.
			string accented = files.Make("accented.mp3");
			// The artist check is what catches an overrun. ID3v1 stores the artist right after the
			// title, so a title that ran past its 30-byte field would overwrite the artist.
			Work("-title", new string('\u00e9', 20), "-artist", "X", accented);
			Assert.Equal("X", Mp3Files.ReadV1(accented).id3Artist);
		}

		[Fact]
		public void A_small_old_ID3v2_tag_is_replaced_and_the_audio_follows_the_new_tag()
		{
			// With 0 as the first argument, the old tag has no spare room for the longer values,
			// so the whole file has to be rewritten with a larger tag in front.
			byte[] oldTag = Mp3Files.V2Tag(0, "TIT2", "Old title", "TPE1", "Old artist", "TRCK", "1");
			string path = files.Make("small.mp3", oldTag, Mp3Files.Frames(3));

			Work("-title", "New title", "-artist", "New artist", path);

			Assert.False(File.Exists(path + ".new"));
			MP3 tags = Mp3Files.ReadV2(path);
			Assert.Equal("New title", tags.id3Title);
			Assert.Equal("New artist", tags.id3Artist);
			byte[] data = File.ReadAllBytes(path);
			byte[] audio = new byte[3 * Mp3Files.FRAME_LENGTH];
			// The three frames must start exactly at the offset the reader reports after the new
			// tag, byte for byte as they were written.
			Array.Copy(data, tags.metaData_mpegFramesWithPaddingFileOffset, audio, 0, audio.Length);
			Assert.Equal(Mp3Files.Frames(3), audio);
			// 128 is the fixed size of an ID3v1 tag. The file must therefore be exactly the new
			// ID3v2 area, the three frames and one ID3v1 tag.
			Assert.Equal(tags.metaData_mpegFramesWithPaddingFileOffset + audio.Length + 128, data.Length);
		}

		[Fact]
		public void Dir_takes_every_mp3_of_the_folder()
		{
			string a = files.Make("a.mp3"), b = files.Make("b.mp3");
			// The text file checks that -dir only takes .mp3 files and leaves other files
			// untouched.
			File.WriteAllText(Path.Combine(files.Dir, "notes.txt"), "not an mp3");

			Work("-dir", files.Dir, "-artist", "X");

			Assert.Equal("X", Mp3Files.ReadV2(a).id3Artist);
			Assert.Equal("X", Mp3Files.ReadV2(b).id3Artist);
			Assert.Equal("not an mp3", File.ReadAllText(Path.Combine(files.Dir, "notes.txt")));
		}

		[Fact]
		public void Parse_fills_the_tags_from_the_file_name()
		{
			string path = files.Make("Artist - Album - 03 - Title.mp3");

			// In this pattern %S is the artist, %A the album, %N the track and %T the title. The
			// pattern is matched against the name without its .mp3 extension, and "03" becomes
			// track 3.
			Work("-parse", "%S - %A - %N - %T", path);

			MP3 tags = Mp3Files.ReadV2(path);
			Assert.Equal(new object[] { "Artist", "Album", 3, "Title" }, new object[] { tags.id3Artist, tags.id3Album, tags.id3TrackNumber, tags.id3Title });
		}

		[Fact]
		public void Rename_names_the_file_from_its_tags()
		{
			string path = files.Make("old.mp3");

			// The tags are written before the rename, so the new name uses track 5 and title Song
			// from this same command.
			Work("-track", "5", "-title", "Song", "-rename", "%N - %T", path);

			Assert.False(File.Exists(path));
			// Track 5 is padded to two digits in the name, giving 05.
			string renamed = Path.Combine(files.Dir, "05 - Song.mp3");
			Assert.Equal("Song", Mp3Files.ReadV2(renamed).id3Title);

			// A file that already has the name its tags give keeps it.
			Assert.False(Work("-rename", "%N - %T", renamed).HasErrors);
			Assert.Equal(new string[] { renamed }, Directory.GetFiles(files.Dir, "*.mp3"));
		}

		[Fact]
		public void Bak_keeps_the_original_bytes()
		{
			string path = files.Make("a.mp3");
			byte[] original = File.ReadAllBytes(path);
			string bak = Path.Combine(files.Dir, "backup");

			Work("-artist", "X", "-bak", bak, path);

			Assert.Equal(original, File.ReadAllBytes(Path.Combine(bak, "a.mp3")));
			Assert.NotEqual(original, File.ReadAllBytes(path));
		}

		[Fact]
		public void Script_runs_each_line_as_its_own_job()
		{
			string a = files.Make("a.mp3"), b = files.Make("b.mp3");
			string script = Path.Combine(files.Dir, "jobs.fcjob");
			// Each line is one job with its own quoting, so "First One" stays a single value even
			// though it contains a space.
			File.WriteAllLines(script, new string[] { "-artist \"First One\" \"" + a + "\"", "-artist Second \"" + b + "\"" });

			Work("-script", script);

			Assert.Equal("First One", Mp3Files.ReadV2(a).id3Artist);
			Assert.Equal("Second", Mp3Files.ReadV2(b).id3Artist);
		}

		[Fact]
		public void Help_gives_the_usage_and_help_genre_the_genre_list()
		{
			// ShowHelp returns true when help was asked for, and HelpRequested holds the text that
			// would be printed.
			MP3Tagger help = new MP3Tagger(new string[] { "-help" });
			Assert.True(help.ShowHelp());
			Assert.Equal(MP3Tagger.HELP, help.HelpRequested);

			MP3Tagger genres = new MP3Tagger(new string[] { "--help-genre" });
			Assert.True(genres.ShowHelp());
			// The genre list writes each entry as "number: name" followed by a bare \n, and it
			// does not include the usage text.
			Assert.Contains("0: Blues\n", genres.HelpRequested);
			Assert.DoesNotContain("Usage", genres.HelpRequested);
		}

		[Fact]
		public void An_option_name_inside_a_path_is_not_an_option()
		{
			// The folder name contains -album and the file name contains -title. The whole path
			// must still be read as a file, not as options.
			string path = files.Make(Path.Combine("best-album", "01-title.mp3"));

			Work("-artist", "X", path);

			Assert.Equal("X", Mp3Files.ReadV2(path).id3Artist);
		}

		[Fact]
		public void Failures_are_reported()
		{
			MP3Tagger noFiles = new MP3Tagger(new string[] { "-artist", "X" });
			Assert.False(noFiles.Work());
			// Without files, the only collected error is the no-files message.
			Assert.Equal(new object[] { "No files found!!!" }, noFiles.Errors.ToArray());

			// A script path that does not exist makes Work return false.
			Assert.False(new MP3Tagger(new string[] { "-script", Path.Combine(files.Dir, "missing.fcjob") }).Work());

			string path = files.Make("a.mp3");
			// A track that is not a number still lets Work return true, because the helper asserts
			// that, but it leaves exactly one error.
			MP3Tagger badTrack = Work("-track", "abc", "-artist", "X", path);
			Assert.Single(badTrack.Errors);
		}
	}
}
