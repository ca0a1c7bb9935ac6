/*
 * Reads the fixed 128-byte ID3v1 block at the end of an open MP3 stream and copies its fields into
 * an MP3 object through its tag properties. Any failure, including a missing "TAG" marker or a
 * stream shorter than 128 bytes, clears those properties and the v1 flag instead of throwing.
 */
using System;
using System.Text;

namespace mp3 {

	/// <summary>
	///   Handles the ID3v1 chuck of data in the MP3 files.
	/// </summary>

	public class ID3v1 {

		public static void getID3v1Details(ref MP3 parammp3, System.IO.FileStream pFileStream) 
		{
			try 
			{
				//Set up the Stream reader
				Encoding vEncoding = new ASCIIEncoding();
				byte[] vByteArrayToRead = new byte[128];
				pFileStream.Seek(-128,System.IO.SeekOrigin.End);
				pFileStream.Read(vByteArrayToRead,0,128);
				string vTemp = vEncoding.GetString(vByteArrayToRead);
				
				// Title, artist and album take 30 bytes each from offset 3, the year 4 bytes at
				// 93, and the comment 28 bytes at 97.
				if (vTemp.Substring(0,3)=="TAG") 
				{
					parammp3.id3Title = vTemp.Substring(3,30).Trim();
					parammp3.id3Title = removeNonPrintableCharacters(parammp3.id3Title);
					parammp3.id3Artist = vTemp.Substring(33,30).Trim();
					parammp3.id3Artist = removeNonPrintableCharacters(parammp3.id3Artist);
					parammp3.id3Album = vTemp.Substring(63,30).Trim();
					parammp3.id3Album = removeNonPrintableCharacters(parammp3.id3Album);
					try 
					{
						parammp3.id3Year = System.Convert.ToInt32(vTemp.Substring(93,4).Trim());
					} 
					catch
					{
						parammp3.id3Year = 0;
					}
					
					parammp3.id3Comment = removeNonPrintableCharacters(vTemp.Substring(97,28).Trim());
					
					// Get the track number if supported in the MP3 file
					if (vTemp[125]==0)
					{
						// A zero at byte 125 marks the layout in which byte 126 holds the track
						// number.
						parammp3.id3TrackNumber = vByteArrayToRead[126];
					} 
					else 
					{
						parammp3.id3TrackNumber = 0;
					}
					
					parammp3.id3Genre = vByteArrayToRead[127];
					parammp3.metaData_hasID3v1Tag = true;
				} 
				else 
				{
					throw new Exception("No Tag details found");
				}
			} 
			catch (Exception)
			{
				parammp3.metaData_hasID3v1Tag = false;
				parammp3.id3Album="";
				parammp3.id3Artist="";
				parammp3.id3Comment="";
				parammp3.id3Genre=0;
				parammp3.id3Title="";
				parammp3.id3TrackNumber=0;
				parammp3.id3Year=0;
			}
		}
	
		/// <summary>
		/// Cuts the text at the first NUL, so "Abc\0\0x" becomes "Abc"; text without a NUL is
		/// returned as it is.
		/// </summary>
		private static string removeNonPrintableCharacters(string pString) 
		{
			int vNonPrintableCharacterIndex = pString.IndexOf(System.Convert.ToChar(0));

			if (vNonPrintableCharacterIndex==0) 
			{
				pString = "";
			} 
			else if (vNonPrintableCharacterIndex>-1) 
			{
				pString = pString.Substring(0,vNonPrintableCharacterIndex);
			}
			return pString;
		}
	}
}
