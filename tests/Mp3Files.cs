using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using mp3;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SmartMp3Tagger.Tests
{
	/// <summary>
	/// Makes small MP3 files in a folder of their own (MPEG-1 Layer III frames, optionally behind an
	/// ID3v2.3 tag and before an ID3v1 tag) and reads their tags back with the library's readers.
	/// </summary>
	public class Mp3Files
	{
		public const int FRAME_LENGTH = 417;
		public readonly string Dir;

		static Mp3Files()
		{
			mp3.util.Log.SetLogFile(Path.Combine(Path.GetTempPath(), "mp3tagger-tests.log"));
		}

		public Mp3Files()
		{
			Dir = Path.Combine(Path.GetTempPath(), "mp3tagger-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Dir);
		}

		public static byte[] Frames(int count)
		{
			byte[] frames = new byte[FRAME_LENGTH * count];
			for (int i = 0; i < count; i++)
			{
				frames[i * FRAME_LENGTH] = 0xFF;
				frames[i * FRAME_LENGTH + 1] = 0xFB;
				frames[i * FRAME_LENGTH + 2] = 0x90;
			}
			return frames;
		}

		/// <summary>An ID3v2.3 tag of text frames given as id, value pairs, then padding zeros.</summary>
		public static byte[] V2Tag(int padding, params string[] frames)
		{
			MemoryStream body = new MemoryStream();
			for (int i = 0; i < frames.Length; i += 2)
			{
				byte[] text = Encoding.ASCII.GetBytes("\0" + frames[i + 1]);
				body.Write(Encoding.ASCII.GetBytes(frames[i]), 0, 4);
				body.Write(new byte[] { 0, 0, (byte)(text.Length >> 8), (byte)text.Length, 0, 0 }, 0, 6);
				body.Write(text, 0, text.Length);
			}
			int size = (int)body.Length + padding;
			byte[] tag = new byte[10 + size];
			Encoding.ASCII.GetBytes("ID3\x03").CopyTo(tag, 0);
			tag[8] = (byte)(size >> 7);
			tag[9] = (byte)(size & 0x7F);
			body.ToArray().CopyTo(tag, 10);
			return tag;
		}

		public static byte[] V1Tag(string title, string artist)
		{
			byte[] tag = new byte[128];
			Encoding.ASCII.GetBytes("TAG" + title).CopyTo(tag, 0);
			Encoding.ASCII.GetBytes(artist).CopyTo(tag, 33);
			return tag;
		}

		public string Make(string name, params byte[][] parts)
		{
			string path = Path.Combine(Dir, name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (FileStream file = File.Create(path))
				foreach (byte[] part in parts)
					file.Write(part, 0, part.Length);
			return path;
		}

		public string Make(string name)
		{
			return Make(name, Frames(3));
		}

		public static MP3 ReadV1(string path)
		{
			MP3 tags = new MP3(Path.GetDirectoryName(path), Path.GetFileName(path));
			using (FileStream file = File.OpenRead(path))
				ID3v1.getID3v1Details(ref tags, file);
			return tags;
		}

		public static MP3 ReadV2(string path)
		{
			MP3 tags = new MP3(Path.GetDirectoryName(path), Path.GetFileName(path));
			using (FileStream file = File.OpenRead(path))
				ID3v2.getID3v2Details(ref tags, file);
			return tags;
		}

		public static MP3 Read(string path)
		{
			MP3 tags = new MP3(Path.GetDirectoryName(path), Path.GetFileName(path));
			internal_API.readmp3Details(ref tags, true);
			return tags;
		}
	}

	/// <summary>
	/// Reaches the private parts of a form, and closes the dialogs and message boxes that open while
	/// an action runs, so that no test waits on a modal window.
	/// </summary>
	public static class Ui
	{
		public static T Get<T>(object owner, string field)
		{
			return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		public static void Call(object owner, string method, params object[] args)
		{
			owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
		}

		/// <summary>
		/// Runs the action while a timer closes each window that opens; returns what each one said
		/// (a message box's text, else the window's type name).
		/// </summary>
		public static List<string> Closing(Action action)
		{
			List<string> shown = new List<string>();
			List<Form> before = new List<Form>();
			foreach (Form form in Application.OpenForms) before.Add(form);
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate { CloseNew(before, shown); };
			timer.Start();
			try { action(); }
			finally { timer.Stop(); timer.Dispose(); }
			return shown;
		}

		public static void CloseNew(List<Form> before, List<string> shown)
		{
			Form[] open = new Form[Application.OpenForms.Count];
			((System.Collections.ICollection)Application.OpenForms).CopyTo(open, 0);
			foreach (Form form in open)
			{
				if (before.Contains(form)) continue;
				before.Add(form);
				FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				shown.Add(text != null ? (string)text.GetValue(form) : form.GetType().Name);
				form.BeginInvoke((MethodInvoker)form.Close);
			}
		}
	}
}
