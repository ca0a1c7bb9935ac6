/*
 * Fills an MP3 object from its file. One shared read-only stream feeds the ID3v1 reader, then the
 * ID3v2 reader, whose return value is kept as the offset of the MPEG frames, and optionally the
 * MPEG header reader.
 */
using System;
using System.IO;

namespace mp3
{

	public class internal_API
	{

		static public void readmp3Details(ref MP3 parammp3,bool readMPEGDetails)
		{
			FileStream tempStream=null;
					
			try
			{
				tempStream =new FileStream(parammp3.fileComplete,FileMode.Open,FileAccess.Read,FileShare.Read);
				ID3v1.getID3v1Details(ref parammp3, tempStream);
				parammp3.metaData_mpegFramesFileOffset = ID3v2.getID3v2Details(ref parammp3, tempStream);

				if(readMPEGDetails)
					mp3.MPEG.ReadMPEG1Layer3Header.getMPEGDetails(ref parammp3, tempStream);
			}
			catch(Exception_NotAnmp3 e)
			{
				throw new Exception_NotAnmp3(e.Message);
			}
			catch(System.Exception e)
			{
				// A not-an-mp3 error goes back to the caller with the same message. Any other
				// failure is shown in a message box, and the tag and VBR flags are cleared instead
				// of throwing.
				System.Windows.Forms.MessageBox.Show("The Jukebox is unable to access '" + parammp3.fileComplete + "'. A technical error follows:\r\n\r\n" + e.Message);
		    
				parammp3.metaData_hasID3v1Tag=false;
				parammp3.metaData_hasID3v2Tag=false;
				parammp3.metaData_usesVBR=false;
			}
			finally
			{
				if(tempStream!=null)
					tempStream.Close();
			}
		}
	}

	/// <summary>
	/// Summary description for Exception_NotAnmp3.
	/// </summary>
	public class Exception_NotAnmp3 : Exception
	{
		public Exception_NotAnmp3(string pString) : base(pString)
		{}
	}

}
