/*
 * Drives an external player window through Win32 messages so it plays or queues MP3 paths. play
 * clears the player's list, stops playback, adds the first path with WM_COPYDATA, queues the rest
 * through queue, and only then sends play. Both public methods find the window through
 * getWinampHandle. If the window is missing, getWinampHandle starts the player from the command
 * stored in the registry and waits one second. When no window appears, every call silently does
 * nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using Microsoft.Win32;

namespace mp3.Winamp
{
	public class WinampCommands
	{
		#region Winamp API

		//**************************************************************
		//**************************************************************
		//						DLL Imports                        
		//**************************************************************
		//**************************************************************
		[DllImport("user32.dll")]private static extern int FindWindow(string className,string windowName);
		/// <summary>
		/// Window handles are carried as int, and 0 means no window was found.
		/// </summary>
		[DllImport("user32.dll")]private static extern int SendMessage(int hwnd,int wMsg,int wParam1,int wParam2);
		[DllImport("user32.dll")]private static extern int SendMessage(int hwnd,int wMsg,int wParam,[In]ref COPYDATASTRUCT lParam);


		private const int WM_COMMAND = 0x111;
		private const int WM_COPYDATA = 0x4a;
		private const int WM_USER = 0x400;

		// See API for details.
		private const int WINAMP_CLEAR = 101;
		private const int WINAMP_PLAY = 40045;
		private const int WINAMP_STOP = 40047;


		/// <summary>
		/// lpData is marshalled as a pointer to a null-terminated ANSI string.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private  struct COPYDATASTRUCT
		{
			public IntPtr dwData;
			public int cbData;
			[MarshalAs(UnmanagedType.LPStr)]public string lpData;
		}
		#endregion

		public static void play ( ArrayList pFilesToPlay )
		{
			int WinHandle = getWinampHandle();
			// If Winamp running...
			if (WinHandle > 0)
			{
				// An empty list does nothing. Only the first path is checked for existence; queued
				// paths are sent as they are.
				if (pFilesToPlay.Count > 0)
				{
					if(System.IO.File.Exists ((String) pFilesToPlay [0]))
					{
					
						SendMessage(WinHandle,WM_USER,0,WINAMP_CLEAR);			// Clear list.
						SendMessage(WinHandle,WM_COMMAND,WINAMP_STOP,0);		// Stop playing if playing.

						COPYDATASTRUCT cds = new COPYDATASTRUCT();
						cds.dwData = (IntPtr)100;													// See API for details.
					
						cds.lpData = (String) pFilesToPlay[0];										// Pass the MP3 path to the struct.
						// The extra 1 covers the terminating null that the marshalled string
						// carries.
						cds.cbData = cds.lpData.Length + 1;											// Calculate length of data to be sent.
						SendMessage(WinHandle,WM_COPYDATA,0,ref cds);								// Send it.
						// Queue any remaining items.
						if (pFilesToPlay.Count > 1)
						{
							// The list is copied so that removing the first entry does not change
							// the caller's list.
							ArrayList queueItems = new ArrayList (pFilesToPlay);
							queueItems.RemoveAt(0);
							queue (queueItems);
						}
						// Play is sent last, so the whole list is already loaded when playback
						// starts.
						SendMessage(WinHandle,WM_COMMAND,WINAMP_PLAY,0);						// Play.
					}
					else
					{
						System.Windows.Forms.MessageBox.Show("The mp3 " + pFilesToPlay [0] + " does not exist.\r\nYou should search for mp3s again" ,"mp3 Not Found");
					}
				}
			}
		}

		public static void queue (ArrayList pFilesToQueue)
		{
			int WinHandle = getWinampHandle();
			// If Winamp running...
			if (WinHandle > 0)
			{
				for(int i=0; i <pFilesToQueue.Count; i++)
				{
				
					COPYDATASTRUCT cds = new COPYDATASTRUCT();
					cds.dwData = (IntPtr)100;													// See API for details.
					
					cds.lpData = (String) pFilesToQueue[i];										// Pass the MP3 path to the struct.
					cds.cbData = cds.lpData.Length + 1;											// Calculate length of data to be sent.
					SendMessage(WinHandle,WM_COPYDATA,0,ref cds);								// Send it.
				}
			}
		}
		
		private static int getWinampHandle()
		{
			// A null window name matches any title, so only the class name is used to find the
			// window.
			int winHandle = FindWindow("Winamp v1.x",null);
			// Find winamp's handle...
			if (winHandle == 0)
			{
				// Not running...
				startWinamp();

				// Pause while Winamp opens...
				System.Threading.Thread.Sleep(1000);

				// Try and re-initialise...
				winHandle = FindWindow("Winamp v1.x",null);
			}
			return winHandle;
		}
		private static void startWinamp()
		{
			System.Diagnostics.Process myprocess = new System.Diagnostics.Process();
			try 
			{
				// Registry key that tells how to open a file with Winamp.
				RegistryKey regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\Applications\\Winamp.exe\\shell\\Play\\command"); 
				// A missing key leaves regKey null, and the call that follows throws into the
				// catch below.
				string filename  = (string) regKey.GetValue (null,"none");
				// E.g. gets UNC path from "C:\Program Files\Winamp\Winamp.exe" /ADD
				filename = filename.Substring (1,filename.IndexOf('"', 2)-1);
				myprocess.StartInfo.FileName = filename;
				myprocess.Start();
			} 
			catch (Exception ) 
			{
				System.Windows.Forms.MessageBox.Show("Error attempting to call WinAmp.\r\nReference could not be found in your registry, is WinAmp installed? " + myprocess.StartInfo.FileName,"Winamp Not Found");
			}
		}
		/// <summary>
		/// Starts the executable at the fixed path with paramCommand as its arguments and a
		/// maximized window, and shows a message when the start fails.
		/// </summary>
		private static void runOSCommand(string paramCommand)
		{
			System.Diagnostics.Process myprocess = new System.Diagnostics.Process();

			try 
			{
				myprocess.StartInfo.FileName = @"C:\Program Files\Winamp\Winamp.exe";
				myprocess.StartInfo.Arguments = paramCommand;
				myprocess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Maximized;
				myprocess.Start();
			} 
			catch (Exception ) 
			{
				System.Windows.Forms.MessageBox.Show("Error attempting to call WinAmp.\r\nIt should be installed here: " + myprocess.StartInfo.FileName,"Winamp Not Found");
			}
		}
	}
}
