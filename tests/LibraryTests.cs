/*
 * Calls mp3 library routines directly rather than through either program. Each test builds small
 * MP3 files with Mp3Files, calls one routine, and then checks the file on disk or the returned
 * object. The player-command test points the playlist at a plain file through an environment
 * variable so its lines can be read back.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Free_Jukebox.MileRix.mp3_Manipulation;
using mp3;
using mp3.File_Level;
using mp3.Winamp;
using Xunit;

namespace SmartMp3Tagger.Tests
{
	/// <summary>
	/// The public calls of mp3.dll that the two programs do not make.
	/// </summary>
	public class LibraryTests
	{
		readonly Mp3Files files = new Mp3Files();

		/// <summary>
		/// Every file made here has an ID3v2 tag with title, artist, track 4 and year 1999, then
		/// three frames, then an ID3v1 tag. Tests can therefore see which tag a call changed.
		/// </summary>
		string MakeTagged(string name)
		{
			return files.Make(name, Mp3Files.V2Tag(16, "TIT2", "Title", "TPE1", "Artist", "TRCK", "4", "TYER", "1999"),
				Mp3Files.Frames(3), Mp3Files.V1Tag("Title", "Artist"));
		}

		[Fact]
		public void ReadMp3Details_reads_the_tags_and_the_stream()
		{
			MP3 tags = Mp3Files.Read(MakeTagged("a.mp3"));

			Assert.True(tags.metaData_hasID3v1Tag && tags.metaData_hasID3v2Tag);
			Assert.Equal(new object[] { "Title", "Artist", 4, 1999 }, new object[] { tags.id3Title, tags.id3Artist, tags.id3TrackNumber, tags.id3Year });
			// Three frames from Frames(3) read back as bitrate "128" (a string), frequency 44.1 (a
			// float) and "Stereo".
			Assert.Equal(new object[] { "128", 44.1f, "Stereo" }, new object[] { tags.mpegBitRate, tags.mpegFrequency, tags.mpegChannels });

			// Without an ID3v2 tag the frames start at the first byte that is not zero.
			MP3 plain = Mp3Files.Read(files.Make("plain.mp3", new byte[5], Mp3Files.Frames(3)));
			// The five leading zero bytes put the first frame at offset 5, and no ID3v2 tag is
			// found.
			Assert.Equal(new object[] { false, 5, "128" }, new object[] { plain.metaData_hasID3v2Tag, plain.metaData_mpegFramesWithPaddingFileOffset, plain.mpegBitRate });
		}

		[Fact]
		public void DeleteID3v2Tag_leaves_the_audio_and_deletemp3_removes_the_file()
		{
			string path = MakeTagged("a.mp3");

			// DeleteID3v2Tag takes an MP3 object that has been read, not a path, so the file is
			// read first.
			FileCommands.DeleteID3v2Tag(Mp3Files.Read(path));

			MP3 tags = Mp3Files.Read(path);
			Assert.False(tags.metaData_hasID3v2Tag);
			// The bitrate still reads as 128, which shows the frames after the removed tag
			// survived.
			Assert.Equal("128", tags.mpegBitRate);
			FileCommands.deletemp3(path);
			Assert.False(File.Exists(path));
		}

		[Fact]
		public void RenameFile_moves_the_file_into_a_new_folder()
		{
			string path = files.Make("a.mp3");
			// The "new folder" directory does not exist yet; renameFile has to create it and
			// returns true when the move succeeds.
			string moved = Path.Combine(files.Dir, "new folder", "b.mp3");

			Assert.True(FileCommands.renameFile(path, moved));

			Assert.True(File.Exists(moved));
			Assert.False(File.Exists(path));
		}

		[Fact]
		public void ChangeFilenames_renames_the_files_whose_tags_fill_the_format()
		{
			string tagged = MakeTagged("a.mp3"), untagged = files.Make("b.mp3");
			// The table maps each key in the list to its read MP3, and changeFilenames looks each
			// listed key up in it.
			Hashtable table = new Hashtable();
			table["a"] = Mp3Files.Read(tagged);
			table["b"] = Mp3Files.Read(untagged);

			// The format includes the .mp3 extension itself. %N gives the track without padding
			// here, so track 4 stays "4", unlike the "05" of the console rename.
			Ui.Closing(delegate { HandlerFileManipulation.changeFilenames(new ArrayList(new string[] { "a", "b" }), table, "%N - %A - %T.mp3"); });

			Assert.True(File.Exists(Path.Combine(files.Dir, "4 - Artist - Title.mp3")));
			Assert.False(File.Exists(tagged));
			// b.mp3 has no tags to fill the format, so it keeps its name.
			Assert.True(File.Exists(untagged));
		}

		[Fact]
		public void DeriveID3Tags_reads_tags_from_the_file_name_and_the_folders()
		{
			MP3 numbered = new MP3(files.Dir, "11 - Title.mp3");
			// fromFilename takes the MP3 by ref. A leading number becomes the track and the rest
			// becomes the title.
			DeriveID3Tags.fromFilename(ref numbered);
			Assert.Equal(11, numbered.id3TrackNumber);
			Assert.Equal("Title", numbered.id3Title);

			MP3 named = new MP3(files.Dir, "Artist - Title.mp3");
			// A name made of two parts gives the artist first and then the title.
			DeriveID3Tags.fromFilename(ref named);
			Assert.Equal(new string[] { "Artist", "Title" }, new string[] { named.id3Artist, named.id3Title });

			MP3 foldered = new MP3(Path.Combine(files.Dir, "Singer", "Record"), "01.mp3");
			// The file's own folder becomes the album and the folder above it the artist.
			DeriveID3Tags.fromFolder(ref foldered);
			Assert.Equal(new string[] { "Singer", "Record" }, new string[] { foldered.id3Artist, foldered.id3Album });
		}

		[Fact]
		public void An_MP3_survives_serialization_and_Clone_copies_the_tags()
		{
			MP3 read = Mp3Files.Read(MakeTagged("a.mp3"));
			read.id3Comment = "Note";
			// A tag set through setTagValue rather than a named property is checked separately
			// after the round trip.
			read.setTagValue(ID3v2.TIT3, "Subtitle");
			BinaryFormatter formatter = new BinaryFormatter();
			MemoryStream stream = new MemoryStream();
			formatter.Serialize(stream, read);
			// Serialize leaves the stream positioned at its end, so it has to be rewound before
			// Deserialize.
			stream.Position = 0;

			MP3 restored = (MP3)formatter.Deserialize(stream);

			Assert.Equal(new object[] { read.id3Title, read.id3Artist, read.id3TrackNumber, read.id3Year, read.id3Comment, read.fileComplete },
				new object[] { restored.id3Title, restored.id3Artist, restored.id3TrackNumber, restored.id3Year, restored.id3Comment, restored.fileComplete });
			Assert.Equal(new object[] { read.mpegBitRate, read.mpegFrequency, read.mpegSeconds, read.mpegChannels },
				new object[] { restored.mpegBitRate, restored.mpegFrequency, restored.mpegSeconds, restored.mpegChannels });
			Assert.Equal("Subtitle", restored.getTagValue(ID3v2.TIT3));

			ID3TagInfo info = new ID3TagInfo(files.Dir, "Artist - 07 - Title.mp3");
			// Fills the object by matching its name against the pattern; Clone must then copy both
			// the parsed values and fileComplete.
			info.GetID3TagFromString("Artist - 07 - Title", "%S - %N - %T");
			ID3TagInfo clone = info.Clone();
			Assert.Equal(new object[] { "Artist", 7, "Title", info.fileComplete }, new object[] { clone.id3Artist, clone.id3TrackNumber, clone.id3Title, clone.fileComplete });
		}

		[Fact]
		public void Winamp_play_starts_a_new_playlist_and_queue_adds_to_it()
		{
			string a = files.Make("a.mp3"), b = files.Make("b.mp3"), c = files.Make("c.mp3");
			string playlist = Path.Combine(files.Dir, "playlist.txt");
			// This points the player commands at a plain file so the lines they write can be read
			// back.
			Environment.SetEnvironmentVariable("WINAMP_PLAYLIST", playlist);
			File.WriteAllText(playlist, "old entry\n");

			WinampCommands.play(new ArrayList(new string[] { a, b }));
			WinampCommands.queue(new ArrayList(new string[] { c }));

			// The old entry must be gone: play starts a new list with stop, the files and play,
			// and queue then appends after that.
			Assert.Equal(new string[] { "stop", a, b, "play", c }, File.ReadAllLines(playlist));
		}
	}
}
