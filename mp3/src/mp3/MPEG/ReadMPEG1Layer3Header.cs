using System;
using System.IO;

namespace mp3.MPEG
	{
		internal class ReadMPEG1Layer3Header
		{
			internal static void getMPEGDetails(ref MP3 parammp3, FileStream pFileStream)
			{
				int count = 0;
				bool brk = false;
				int filesize = 0;
					do 
					{
						try{
							pFileStream.Seek(parammp3.metaData_mpegFramesWithPaddingFileOffset, System.IO.SeekOrigin.Begin);
							filesize = getMPEGHeaderDetails(ref parammp3, pFileStream);
							brk = true;
						}
						catch(Exception_NotAnmp3 e)
						{
							if(count == 500)
								throw new Exception_NotAnmp3(e.Message);
							parammp3.metaData_mpegFramesWithPaddingFileOffset = findNextFrameSync(parammp3.metaData_mpegFramesWithPaddingFileOffset, pFileStream);
							if(parammp3.metaData_mpegFramesWithPaddingFileOffset == -1)
								throw new Exception_NotAnmp3("Cannot Find MPEG Frame Header");
						}
					}
				while((count++ < 500) && !brk);   
				if(!brk)
					throw new Exception_NotAnmp3("Could not find MPEG frame header");

				//------------- does it have VBR
				count = 0;
				brk = false;
				do
				{
					try
					{
						MP3 tmpmp3 = new MP3("none","none");
						// The first header is read again, as a failed check below moves the offset on.
						pFileStream.Seek(parammp3.metaData_mpegFramesWithPaddingFileOffset, System.IO.SeekOrigin.Begin);
						filesize = getMPEGHeaderDetails(ref parammp3, pFileStream);
						pFileStream.Seek(parammp3.metaData_mpegFramesWithPaddingFileOffset + filesize, System.IO.SeekOrigin.Begin);
						getMPEGHeaderDetails(ref tmpmp3, pFileStream); // do we have a VBS??!
						if(tmpmp3.mpegBitRate != parammp3.mpegBitRate)
						{
							parammp3.metaData_usesVBR = true;
							parammp3.mpegBitRate = "VBR";
						}
						brk = true;
					}
					catch(Exception_NotAnmp3 e)
					{
						if(count == 500 || (!parammp3.metaData_hasID3v1Tag && !parammp3.metaData_hasID3v2Tag) ) // means no ID3v1 header or ID3v2 header so we havent read this before and cant rely on pevious found header
							throw new Exception_NotAnmp3(e.Message);
						parammp3.metaData_mpegFramesWithPaddingFileOffset = findNextFrameSync(parammp3.metaData_mpegFramesWithPaddingFileOffset, pFileStream);
						if(parammp3.metaData_mpegFramesWithPaddingFileOffset == -1)
							throw new Exception_NotAnmp3("Cannot Find seconds MPEG Frame Header");
					}
				}while((count++ < 500) && !brk);
			}
			
			private static int getMPEGHeaderDetails(ref MP3 parammp3 , FileStream pFileStream)
			{
				byte[] mpegheader = new byte[4];
				pFileStream.Read(mpegheader,0,4);
				if(!checkFrameSync(mpegheader))
					throw new Exception_NotAnmp3("No frame sync. This is not an mp3");
			
				float mpegAudio = getAudioVersion(mpegheader[1]);
				int mpegLayer = getLayer(mpegheader[1]);
				parammp3.mpegFrequency = getFrequency(mpegheader[2], mpegAudio);
				int mpegbitrate = getBitRate(mpegheader[2], mpegAudio, mpegLayer);
				parammp3.mpegChannels = getChannels(mpegheader[3]);
				int isPadded = getPaddingBit(mpegheader[2]);
				getProtectionBit(mpegheader[1]);
				int FrameLength = (int) ((144 * mpegbitrate / parammp3.mpegFrequency) + isPadded);

				// MPEG 2 and 2.5 Layer III frames hold half the samples; Layer II keeps 1152.
				if(((mpegAudio == 2) | (mpegAudio == 2.5)) && mpegLayer == 3) 
				{
					FrameLength = FrameLength / 2;
				}
				long thesize = pFileStream.Length - parammp3.metaData_mpegFramesFileOffset;
				thesize = thesize - (parammp3.metaData_hasID3v1Tag?128:0);

				parammp3.mpegSeconds = (thesize / ((mpegbitrate / 8) * 1000));//---------------BigOne
				parammp3.mpegBitRate = mpegbitrate.ToString();
				return FrameLength;
			}

		/// <summary>
		/// Check that the MP3 audio data starts with $FF and that the second byte 
		/// (the MPEG audio version, layer and error protection bits) starts with 
		/// the binary value 111.
		/// </summary>
		/// <returns></returns>
		private static bool checkFrameSync(byte[] pbHeader)
		{
			// checks to see if the MP3 audio data starts with $FF and 
			// that the second byte (the MPEG audio version, layer and error 
			// protection bits) starts with the binary value 111.
			
			if ((pbHeader[0] == 255) & ((pbHeader[1] & 0xE0) == 0xE0)) 
			{
				return true;
			}
			else 
			{
				return false;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="bAudio"></param>
		/// <returns></returns>
		private static float getAudioVersion(byte bAudio)
		{
			float imp3AudioVersion = 0;

			//This is byte 11 to byte 12 (bit 19 - bit 20)
			int bitMask = 0x18;
			long audioVersion = (bAudio & bitMask) >> 0x3;


			switch(audioVersion)
			{
				case 0x00:
					imp3AudioVersion = 2.5f;
					break;
				case 0x01:
					imp3AudioVersion = 0.0f;
					break;
				case 0x02:
					imp3AudioVersion = 2f;
					break;
				case 0x03:
					imp3AudioVersion = 1f;
					break;
				default:
					break;
			}
			if(imp3AudioVersion == 0)
				throw new Exception_NotAnmp3("The audio version is " + imp3AudioVersion + ". This is not an mp3");
			return imp3AudioVersion;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="bLayer"></param>
		/// <returns></returns>
		private static int getLayer(byte bLayer)
		{
			int imp3Layer = 0;

			int bitMask = 0x6;
			long layer = (bLayer & bitMask) >> 0x1;
			
			switch(layer)
			{
				case 0x00:
					imp3Layer = 0;
					break;
				case 0x01:
					imp3Layer = 3;
					break;
				case 0x02:
					imp3Layer = 2;
					break;
				case 0x03:
					imp3Layer = 1;
					break;
				default:
					break;
			}

			if(imp3Layer != 3 && imp3Layer != 2)
				throw new Exception_NotAnmp3("This layer is " + imp3Layer + ". This is not an mp3");

			return imp3Layer;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="bLayer"></param>
		/// <param name="pMpegVersion"></param>
		/// <returns></returns>
		private static float getFrequency(byte bLayer, float pMpegVersion)
		{
			float fFrequency = 0.0f;
			
			//This is byte 13 (bit 25 - bit 26)
			int bitMask = 0xC;
			int frequencyCode = (bLayer & bitMask) >> 0x2;

			switch(frequencyCode)
			{
				case 0x00:
					fFrequency = 44.1f;
					break;
				case 0x01:
					fFrequency = 48f;
					break;
				case 0x02:
					fFrequency = 32f;
					break;
				case 0x03:
					fFrequency = 0.0f;
					break;
				default:
					break;
			}

			if(pMpegVersion == 2)
				fFrequency = fFrequency / 2;

			if(pMpegVersion == 2.5)
				fFrequency = fFrequency / 4;

			if(fFrequency == 0)
				throw new Exception_NotAnmp3("The frequency is invalid. This is not an mp3");
			return fFrequency;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="bRate"></param>
		/// <param name="pMpegVersion"></param>
		/// <param name="pMpegLayer"></param>
		/// <returns></returns>
		private static int getBitRate(byte bRate, float pMpegVersion, int pMpegLayer)
		{
			int mpegBitRate = 0;
			int[,] iBitRates1L1  = {	{0,  32,  40,  48,  56,  64,  80,  96,  112, 128,  160, 192,  224,  256,  320,  0},    /* MPEG 1 */
										{0,  8,  16,  24,  32,  40,  48,  56,   64,  80,   96,  112,  128,  144,  160,  0}    /* MPEG 2 & 2.5 */
									};

			int[,] iBitRates1L2  = {	{0,  32,  48,  56,  64,   80,  96,  112, 128, 160, 192, 224,  256,  320,  384,  0},      /* MPEG 1 */   
										{0,  8 , 16,  24,  32,   40,  48,  56,   64,  80,  96,  112,  128,  144,  160,  0}      /* MPEG 2 & 2.5 */   
									};


			//This is byte 13 (bit 25 - bit 29)
			int bitMask = 0xF0;
			int bitRateCode = (bRate & bitMask) >> 0x4;


			if((pMpegVersion == 2) | (pMpegVersion == 2.5))
				mpegBitRate = iBitRates1L1[1,bitRateCode];

			if((pMpegVersion == 1) && (pMpegLayer == 3))
				mpegBitRate = iBitRates1L1[0,bitRateCode];

			if((pMpegVersion == 1) && (pMpegLayer == 2))
				mpegBitRate = iBitRates1L2[0,bitRateCode];
			if(mpegBitRate == 0)
				throw new Exception_NotAnmp3("This bitrate is invalid. This is not an mp3");

			return mpegBitRate;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="bLayer"></param>
		/// <returns></returns>
		private static string getChannels(byte bLayer)
		{
			string channel = "";
			
			int bitMask = 0xC0;
			long channels = (bLayer & bitMask) >> 0x6;

			switch(channels)
			{
				case 0x00:
					channel = "Stereo";
					break;
				case 0x01:
					channel = "Joint stereo (Stereo)";
					break;
				case 0x02:
					channel = "Dual channel (Stereo)";
					break;
				case 0x03:
					channel = "Single channel (Mono)";
					break;
				default:
					break;
			}
			return channel;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="bLayer"></param>
		/// <returns></returns>
		private static int getPaddingBit(byte bLayer)
		{
			int bitMask = 0x2;
			int isPadded = (bLayer & bitMask) >> 0x1;

			return isPadded;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="bProtection"></param>
		/// <returns></returns>
		private static int getProtectionBit(byte bProtection)
		{
			int bitMask = 0x1;
			int protectionBit = bProtection & bitMask;

			return protectionBit;
		}
		
		/// <summary>
		/// This method will start looking in the byte array from pStartingPosition
		/// and then look for 0xFFE0. The reason it doesnt original look in the 
		/// byte array from start of the file is because there are cases where
		/// the sync bits do appear anywhere but also if it appeared anwhere the
		/// chances are its genuine.
		/// </summary>
		/// <param name="pStartingPosition">Start of MPEG</param>
		/// <param name="pFileStream"></param>
		/// <returns></returns>
		private static int findNextFrameSync (int pStartingPosition, FileStream pFileStream)
		{
			int newPosition = -1;
 
			int length = (int) (pFileStream.Length - pStartingPosition - 2); 
			byte[] entireFileBytes = new byte[length];
			pFileStream.Seek (pStartingPosition+1, SeekOrigin.Begin);
			pFileStream.Read (entireFileBytes, 0, entireFileBytes.Length);
			for (int i = 0; i < (entireFileBytes.Length - 1); i++)
			{
				if (entireFileBytes[i] == 255 & 
					entireFileBytes[i+1] != 255 &&
					(entireFileBytes[i+1] & 0xE0) == 0xE0)
				{
					newPosition = i + pStartingPosition + 1;
					i = entireFileBytes.Length; // get out of this if-ified for loop
				}
			}

			return newPosition;
		}
	} // end class
} // namespace mp3.MPEG
