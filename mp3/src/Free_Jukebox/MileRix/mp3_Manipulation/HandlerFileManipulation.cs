/*
 * Renames selected MP3 files using a pattern filled from their ID3 fields, and fills ID3 fields
 * from a file's name or folder. changeFilenames looks up each selected key, builds the new name
 * with ChangeFilename.toFormat and renames the file inside its own folder. toFormat uses
 * Exception_NotEnoughID3Data to drop all substitutions when any field it needs is empty or zero.
 * DeriveID3Tags writes track number, artist, title or album back into the MP3 it is given.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using mp3;
using mp3.File_Level;
using System.Windows.Forms;

namespace Free_Jukebox.MileRix.mp3_Manipulation
{
	public class HandlerFileManipulation
	{
		/// <summary>
		/// Every key in pSelectedRows must exist in pMp3Hashtable, because the looked-up MP3 is
		/// used without a null check.
		/// </summary>
		public static void 
			changeFilenames ( ArrayList pSelectedRows, 
												Hashtable pMp3Hashtable, 
												String pFormat )
		{
			MP3 mp3;
			foreach(String fileKey in pSelectedRows)
			{
				mp3 = (MP3) pMp3Hashtable [fileKey];
				// The formatted name is joined directly onto filePath, so any extension must come
				// from pFormat itself or from the fallback name.
				FileCommands.renameFile(mp3.fileComplete, mp3.filePath + ChangeFilename.toFormat(mp3, pFormat));
			}
		}
	}
	
	internal class ChangeFilename
	{
		/// <summary>
		/// Example: pattern "%N - %T" with track 3 and title "Song" gives "3 - Song". Presence is
		/// tested on pFormat, but replacement runs on the growing result, so a placeholder inside a
		/// tag value is also replaced.
		/// </summary>
		internal static String toFormat (MP3 pMp3, String pFormat)
		{
			String filename = pFormat;
			try
			{
				if (pFormat.IndexOf ("%T") > -1)
				{
					if (pMp3.id3Title.Length == 0)
						throw new Exception_NotEnoughID3Data("Title was null or empty");
					filename = filename.Replace ("%T", pMp3.id3Title);
				}
				if  (pFormat.IndexOf ("%N") > -1)
				{
					if (pMp3.id3TrackNumber == 0)
						throw new Exception_NotEnoughID3Data("Track number was zero");
					filename = filename.Replace ("%N", Convert.ToString(pMp3.id3TrackNumber));
				}
				if  (pFormat.IndexOf ("%A") > -1)
				{
					if (pMp3.id3Artist.Length == 0)
						throw new Exception_NotEnoughID3Data("Artist was null or empty");
					filename = filename.Replace ("%A", pMp3.id3Artist);
				}
				if  (pFormat.IndexOf ("%Y") > -1)
				{
					if (pMp3.id3Year == 0)
						throw new Exception_NotEnoughID3Data("Year was zero");
					filename = filename.Replace ("%Y", Convert.ToString(pMp3.id3Year));
				}
				if  (pFormat.IndexOf ("%L") > -1)
				{
					if (pMp3.id3Album.Length == 0)
						throw new Exception_NotEnoughID3Data("Album was null or empty");
					filename = filename.Replace ("%L", pMp3.id3Album);
				}
			}
			catch (Exception_NotEnoughID3Data)
			{
				// A single missing field discards every substitution made so far, so the file
				// keeps its current name.
				filename = pMp3.fileFileName;
			}
			MessageBox.Show ("new filename = >"+filename+"<");
			return filename;
		}
	}
	
	/// <summary>
	/// The message is not passed to the base class, so only the type matters to the catch in
	/// toFormat.
	/// </summary>
	internal class Exception_NotEnoughID3Data : Exception
	{
		internal Exception_NotEnoughID3Data (String pString) 
		{}
	}
	
	public class DeriveID3Tags
	{
		/// <summary>
		/// Example: "05 - Song.mp3" sets track 5 and title "Song". "Artist - Song.mp3" has no
		/// leading digits, so it splits into artist "Artist" and title "Song".
		/// </summary>
		public static void fromFilename (ref MP3 pMp3)
		{
			Boolean hasTrackNo = false;
			
			String newTitle = pMp3.fileFileName;
			
			if (Regex.IsMatch (newTitle, "^\\d\\d"))
			{
				// Only the first two digits are used, so "123 x" gives track 12, while the next
				// steps strip all three digits.
				pMp3.id3TrackNumber = Convert.ToInt32 (newTitle.Substring (0,2));
				hasTrackNo = true;
			}
			// The dot matches any character, so this removes the last four characters whenever the
			// final three are word characters.
			newTitle = Regex.Replace (newTitle, ".\\w{3}$", "");
			newTitle = Regex.Replace (newTitle, "^\\d*[\\W|.|-|_|?|!|/]*" , "");
			if (hasTrackNo)
			{
				pMp3.id3Title = newTitle;
				return;
			}
			// Only exactly two parts count as artist and title. With no separator or with several,
			// the whole name is used for both.
			String[] titleParts = Regex.Split (newTitle, "[.|-]");
			if (titleParts.Length == 2)
			{
				pMp3.id3Artist = titleParts[0].Trim();
				pMp3.id3Title = titleParts[1].Trim();
				return;
			}
			pMp3.id3Artist = newTitle;
			pMp3.id3Title = newTitle;
		}
		
		/// <summary>
		/// Example: "C:\Music\Artist\Album\" trims to four elements, which gives album "Album" and
		/// artist "Artist". With fewer than two elements the tags are left unchanged.
		/// </summary>
		public static void fromFolder (ref MP3 pMp3)
		{
			String path = pMp3.filePath.TrimEnd(System.IO.Path.DirectorySeparatorChar);
			String[] pathElements = path.Split(new char[]{System.IO.Path.DirectorySeparatorChar});
			if (pathElements.Length >= 2)
			{
				pMp3.id3Album = pathElements[pathElements.Length - 1];
				pMp3.id3Artist = pathElements[pathElements.Length - 2];
			}
		}
	}
}
