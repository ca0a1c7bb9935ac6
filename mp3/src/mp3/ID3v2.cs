/*
 * Reads an ID3v2 tag from the start of an MP3 stream and stores its frames on the MP3.
 * getID3v2Details reads the 10-byte header, decodes the 7-bits-per-byte tag size and records where
 * the audio starts, both before and after any run of zero padding bytes. It then reads the frame
 * area into memory and walks it with getNextFrame. Each call returns one frame's id and value plus
 * the index of the next frame, and updateMp3 converts the numeric frames before handing each one
 * to setTagValue. The remaining static helpers convert between ints and 4-byte sizes in base 128
 * or base 256, and decode text frames by their leading encoding byte.
 */
using System;
using System.IO;
using System.Text;

namespace mp3
{
	public class ID3v2
	{
		//-----------------------------------------------------------
		//*************************fields******************************
		//-----------------------------------------------------------
		public static readonly string AENC = "AENC";
		public static readonly string APIC = "APIC";
		public static readonly string COMM = "COMM";
		public static readonly string COMR = "COMR";
		public static readonly string ENCR = "ENCR";
		public static readonly string EQUA = "EQUA";
		public static readonly string ETCO = "ETCO";
		public static readonly string GEOB = "GEOB";
		public static readonly string GRID = "GRID";
		public static readonly string IPLS = "IPLS";
		public static readonly string LINK = "LINK";
		public static readonly string MCDI = "MCDI";
		public static readonly string MLLT = "MLLT";
		public static readonly string OWNE = "OWNE";
		public static readonly string PRIV = "PRIV";
		public static readonly string PCNT = "PCNT";
		public static readonly string POPM = "POPM";
		public static readonly string POSS = "POSS";
		public static readonly string RBUF = "RBUF";
		public static readonly string RVAD = "RVAD";
		public static readonly string RVRB = "RVRB";
		public static readonly string SYLT = "SYLT";
		public static readonly string SYTC = "SYTC";
		public static readonly string TALB = "TALB";
		public static readonly string TBPM = "TBPM";
		public static readonly string TCOM = "TCOM";
		public static readonly string TCON = "TCON";
		public static readonly string TCOP = "TCOP";
		public static readonly string TDAT = "TDAT";
		public static readonly string TDLY = "TDLY";
		public static readonly string TENC = "TENC";
		public static readonly string TEXT = "TEXT";
		public static readonly string TFLT = "TFLT";
		public static readonly string TIME = "TIME";
		public static readonly string TIT1 = "TIT1";
		public static readonly string TIT2 = "TIT2";
		public static readonly string TIT3 = "TIT3";
		public static readonly string TKEY = "TKEY";
		public static readonly string TLAN = "TLAN";
		public static readonly string TLEN = "TLEN";
		public static readonly string TMED = "TMED";
		public static readonly string TOAL = "TOAL";
		public static readonly string TOFN = "TOFN";
		public static readonly string TOLY = "TOLY";
		public static readonly string TOPE = "TOPE";
		public static readonly string TORY = "TORY";
		public static readonly string TOWN = "TOWN";
		public static readonly string TPE1 = "TPE1";
		public static readonly string TPE2 = "TPE2";
		public static readonly string TPE3 = "TPE3";
		public static readonly string TPE4 = "TPE4";
		public static readonly string TPOS = "TPOS";
		public static readonly string TPUB = "TPUB";
		public static readonly string TRCK = "TRCK";
		public static readonly string TRDA = "TRDA";
		public static readonly string TRSN = "TRSN";
		public static readonly string TRSO = "TRSO";
		public static readonly string TSIZ = "TSIZ";
		public static readonly string TSRC = "TSRC";
		public static readonly string TSSE = "TSSE";
		public static readonly string TYER = "TYER";
		public static readonly string TXXX = "TXXX";
		public static readonly string UFID = "UFID";
		public static readonly string USER = "USER";
		public static readonly string USLT = "USLT";
		public static readonly string WCOM = "WCOM";
		public static readonly string WCOP = "WCOP";
		public static readonly string WOAF = "WOAF";
		public static readonly string WOAR = "WOAR";
		public static readonly string WOAS = "WOAS";
		public static readonly string WORS = "WORS";
		public static readonly string WPAY = "WPAY";
		public static readonly string WPUB = "WPUB";
		public static readonly string WXXX = "WXXX";
		/// <summary>
		/// Shared by getID3v2Details for the header text and by getTrimmedFrameValue for frame
		/// text.
		/// </summary>
		static Encoding asciiEncoder = Encoding.ASCII;
		static Encoding unicodeEncoder = Encoding.Unicode;
		
		public static int getID3v2Details(ref MP3 parammp3, System.IO.FileStream pFileStream)
		{
			int header_size = 0;
			int outval = 0;
			pFileStream.Seek(0L,System.IO.SeekOrigin.Begin);
			byte[] buff = new byte[10];
			// A file shorter than 10 bytes leaves zeros in the buffer, so the "ID3" test simply
			// fails.
			pFileStream.Read(buff,0,10);
			string headerText = ID3v2.asciiEncoder.GetString(buff);
			if(headerText.Substring(0,3) == "ID3")
			{  
				byte[] size = new byte[4];
				System.Array.Copy(buff, 6,size,0,4);
				// Bytes 6 to 9 of the header hold the tag size without the header itself. For
				// example, 00 00 02 01 gives 2 * 128 + 1 = 257, so the audio starts at offset 267.
				int frames_size = convertHeaderSizeToInt(size);
				header_size = frames_size + 10;
				parammp3.metaData_mpegFramesFileOffset = header_size;
				size = null;
				outval = header_size;
				pFileStream.Seek(header_size, System.IO.SeekOrigin.Begin);
				size = new byte[256];
				int count = 0;
				// Counts the zero bytes right after the tag. Setting count to 0 on the first
				// non-zero byte ends the loop, while a block of all zeros keeps it reading.
				do
				{
					count = pFileStream.Read(size,0,256);//----MPEG Start
					for(int i = 0; i < count;i++)    
					{
						if(size[i] == 0) outval += 1;else  {count = 0;break;}
					}   
				}
				while (count > 0);

				pFileStream.Seek(10L, System.IO.SeekOrigin.Begin);
				// The frame read is limited to what the file holds past the header, so a declared
				// size larger than the file cannot over-allocate.
				long available = Math.Max(0L, pFileStream.Length - 10L);
				int framesLength = (int) Math.Min((long) frames_size, available);
				byte[] buffframes = new byte[framesLength];
				// An empty frame area, for example with a declared size of 0, leaves
				// metaData_hasID3v2Tag unset.
				if(pFileStream.Read(buffframes,0,framesLength) > 0)
				{  
					parammp3.metaData_hasID3v2Tag = true;
					int index = 0;
					object[] frame = new object[2];
					// The same two-slot array is reused. Each call that does not return -1
					// overwrites both slots, and -1 ends the walk.
					index = getNextFrame(buffframes,index, ref frame);
					while(index != -1)
					{
						updateMp3(ref parammp3, frame);
						index = getNextFrame(buffframes, index, ref frame);
					} //while

				}
			}
			else
			{
				// Without a tag the leading zeros are counted from the start of the file.
				pFileStream.Seek(0L, System.IO.SeekOrigin.Begin);
				// Without a tag, outval counts zero bytes from offset 0, and the offset before
				// padding is not set.
				byte[] buffTmp = new byte[4096];
				int count = 0;
				bool brk = false;
				while((!brk) && ((count = pFileStream.Read(buffTmp , 0, 4096)) != 0))
				{
					for(int i = 0; i < count; i++)
					{
						if(buffTmp[i] == 0)
						{
							outval += 1;
						}
						else
						{
							brk = true;
							break;   
						}  
					}
				}
			}
			// With a tag this is the tag end plus the zero padding; without one it is the number
			// of leading zero bytes.
			parammp3.metaData_mpegFramesWithPaddingFileOffset = outval;
			return outval;
		}
		
		protected static void updateMp3(ref MP3 mp3, object[] frame)
		{
			// getNextFrame clears both slots for a frame it skips, so those frames are ignored
			// here.
			if(frame == null ||
				frame[0] == null ||
				frame[1] == null)
				return;
			global::mp3.util.Log.GetLogger().Write("Frame id:"+frame[0].ToString()+" - value:"+frame[1].ToString());
			if(frame[0].Equals(ID3v2.TYER))
			{
				try
				{
					// A value that cannot be converted is logged and the tag is left unset.
					mp3.setTagValue((string) frame[0], Convert.ToInt32 ((string) frame[1]));
				}
				catch(Exception e)
				{
					global::mp3.util.Log.GetLogger().Write("Error converting year to int", e);
				}
			}
			else if(frame[0].Equals(ID3v2.TRCK))
			{
				try
				{
					// A value such as "3/12" keeps only the part before the slash, giving 3.
					int slashIndex = ((string) frame[1]).IndexOf("/");
					if(slashIndex != -1)
						mp3.setTagValue((string) frame[0], Convert.ToInt32 (((string) frame[1]).Substring(0, slashIndex)));
					else
						mp3.setTagValue((string) frame[0], Convert.ToInt32 ((string) frame[1]));
				}
				catch(Exception e)
				{
					global::mp3.util.Log.GetLogger().Write("Error converting track No to int", e);
				}
			}
			else if(frame[0].Equals(ID3v2.TLEN))
			{
				try
				{
					mp3.setTagValue((string) frame[0], Convert.ToInt32 ((string) frame[1]));
				}
				catch(Exception e)
				{
					global::mp3.util.Log.GetLogger().Write("Error converting song length to int", e);
				}
			}
			else if(frame[0].Equals(ID3v2.TSIZ))
			{
				try
				{
					mp3.setTagValue((string) frame[0], Convert.ToInt32 ((string) frame[1]));
				}
				catch(Exception e)
				{
					global::mp3.util.Log.GetLogger().Write("Error converting size file to int", e);
				}
			}
			else if(frame[0].Equals(ID3v2.TCON))
			{
				
				mp3.setTagValue((string) frame[0], ID3TagInfo.GetGenreId ((string) frame[1]));
				return;
			}
			else
			{
				// Binary frames arrive as byte[] and text frames as string, and both are passed on
				// unchanged.
				mp3.setTagValue((string) frame[0], frame[1]);
			}
		}
		
		/// <summary>
		/// Each byte carries 7 bits, most significant first. Any array that is not exactly 4 bytes
		/// gives 0.
		/// </summary>
		public static int convertHeaderSizeToInt(byte[] buff)
		{
			if(buff == null || buff.Length != 4)
				return 0;
			int size = 0;
			int buffLen = buff.Length;
			for (int index = 0; index < buffLen - 1; index++)
			{
				size += buff[index] * (int)System.Math.Pow(128, (buffLen - 1 - index));
			}
			size += buff[buffLen - 1];
			return size;	
		}

		/// <summary>
		/// BitConverter uses the machine's byte order, so reversing first makes the read big-endian
		/// on little-endian hosts. With more than 4 bytes, the last four are read.
		/// </summary>
		public static int getSize(byte[] buff)
		{
			byte[] b1 = new byte[buff.Length];
			System.Array.Copy(buff,0,b1,0,buff.Length);
			System.Array.Reverse(b1);
			return System.BitConverter.ToInt32(b1, 0);
		}
		
		/// <summary>
		/// The inverse of convertHeaderSizeToInt: 257 gives 00 00 02 01. It round-trips only for
		/// sizes from 0 to 128^4 − 1.
		/// </summary>
		public static byte[] convertHeaderSizeToBytes(int size)
		{
			byte[] bout=new byte[4];
			int newsize = size;
			int pow =(int)System.Math.Pow(128, 3);
			int cs = newsize / pow;
			bout[0] = (byte) cs;
			newsize = newsize % pow;
			pow = (int)System.Math.Pow(128, 2);
			cs = newsize / pow;
			bout[1] = (byte) cs;
			newsize = newsize % pow;
			pow = 128;
			cs = newsize / pow;
			bout[2] = (byte) cs;
			newsize = newsize % pow;
			bout[3] = (byte) newsize;
			return bout;
		}
		
		/// <summary>
		/// Plain big-endian with base 256, so 00 00 01 00 gives 256. A first byte of 128 or more
		/// overflows to a negative value in an unchecked context, and getNextFrame rejects negative
		/// sizes.
		/// </summary>
		public static int convertFrameSizeToInt(byte[] buff)
		{
			if(buff == null || buff.Length != 4)
				return 0;
			int size = 0;
			int buffLen = buff.Length;
			for (int index = 0; index < buffLen - 1; index++)
			{
				size += buff[index] * (int)System.Math.Pow(256, (buffLen - 1 - index));
			}
			size += buff[buffLen - 1];
			return size;	
		}
		
		/// <summary>
		/// The inverse of convertFrameSizeToInt, most significant byte first.
		/// </summary>
		public static byte[] convertFrameSizeToBytes(int size)
		{
			byte[] bout=new byte[4];
			int newsize = size;
			int pow =(int) System.Math.Pow(256, 3);
			int cs = newsize / pow;
			bout[0] = (byte) cs;
			newsize = newsize % pow;
			pow =(int) System.Math.Pow(256, 2);
			cs = newsize / pow;
			bout[1] = (byte) cs;
			newsize = newsize % pow;
			pow = 256;
			cs = newsize / pow;
			bout[2] = (byte) cs;
			newsize = newsize % pow;
			bout[3] = (byte) newsize;
			return bout;
		}
		
		/// <summary>
		/// Each frame has a 4-byte id, a 4-byte size, 2 flag bytes, then the data. The method
		/// returns the index just past the data, or -1 when the walk must stop. It stops when fewer
		/// than 10 bytes remain, when the first id byte is zero (padding), or when the size runs
		/// past the buffer.
		/// </summary>
		public static int getNextFrame(byte[] buff, int startindex, ref object[] frame)
		{
			if(startindex > (buff.Length - 10))
				return -1;
			System.Text.Encoding enc = new System.Text.ASCIIEncoding();
			byte[] buffFrame = new byte[4];
			System.Array.Copy(buff,startindex, buffFrame, 0, 4);
			if(buffFrame[0] == 0)
			{
				frame[0] = null;
				frame[1] = null;
				return -1;
			}
			
			frame[0] = enc.GetString(buffFrame,0, 4);
			System.Array.Copy(buff, startindex + 4, buffFrame, 0, 4);
			int frameSize = ID3v2.convertFrameSizeToInt(buffFrame);
			if(frameSize < 0 || frameSize > buff.Length - (startindex + 10))
			{
				frame[0] = null;
				frame[1] = null;
				return -1;
			}
			
			// A frame of size 0 still moves the index forward by its 10-byte header, so the walk
			// always progresses.
			int index = startindex + 10 + frameSize;
			// read the 2 flag bytes
			System.Array.Copy(buff, startindex + 8, buffFrame, 0, 2);
			// Check custom flags
			if(buffFrame[0] >= 0x80)
			{
					// Frames with the top bit of the first flag byte set are skipped. Both slots
					// are null, but the index still advances.
					frame[0] = null;
				frame[1] = null;
				return index;
			}
			if(frame[0].Equals(ID3v2.AENC) || 
				frame[0].Equals(ID3v2.APIC) ||
				frame[0].Equals(ID3v2.COMR) ||
				frame[0].Equals(ID3v2.ENCR) ||
				frame[0].Equals(ID3v2.GEOB) ||
				frame[0].Equals(ID3v2.PRIV) ||
				frame[0].Equals(ID3v2.SYTC))
			{
				// These frame ids keep their raw bytes, so the value is a byte[] rather than a
				// string.
				byte[] binaryframe = new byte[frameSize];
				System.Array.Copy(buff, startindex + 10, binaryframe, 0 ,frameSize);
				frame[1] = binaryframe;
			}
			else
			{
				frame[1] = getTrimmedFrameValue(buff, startindex + 10, frameSize);
			}
			
			return index;
		}
		
		protected static object getTrimmedFrameValue (byte[] buff, int start, int size)
		{
			// A range that falls outside the buffer, or a size of 0 or less, gives an empty
			// string.
			int len = size;
			if(len <= 0 || start < 0 || start > buff.Length - len)
				return string.Empty;
			byte b = buff[start];
			
			// UTF-16 text starts with a byte order mark, which picks the byte order and is not text.
			if(b == 0x01 && len > 2 && buff[start + 1] == 0xFE && buff[start + 2] == 0xFF)
				return Encoding.BigEndianUnicode.GetString (buff, start + 3, len - 3).Trim();
			if(b == 0x01 && len > 2 && buff[start + 1] == 0xFF && buff[start + 2] == 0xFE)
				return unicodeEncoder.GetString (buff, start + 3, len - 3).Trim();
			// A 0x01 marker without a byte order mark is read as little-endian UTF-16 from the
			// next byte on.
			if(b == 0x01)
				return unicodeEncoder.GetString (buff, start + 1, len - 1).Trim();
			if(b == 0x00)
				return asciiEncoder.GetString (buff, start + 1, len - 1).Trim ();

			// Any other first byte is not a marker, so the whole range, first byte included, is
			// read as ASCII.
			return asciiEncoder.GetString (buff, start, len).Trim ();
		}
	}
}
