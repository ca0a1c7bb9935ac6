namespace mp3
{
	/// <summary>
	/// Console entry point; exit code is 0 for help or success and 1 when Work fails.
	/// </summary>
	public class MP3TaggerConsole
	{
		[System.STAThread]
		static void Main(string[] args)
		{
			if(args != null && args.Length > 0) 
			{				
				MP3Tagger tagger = new MP3Tagger(args);
				if(tagger.ShowHelp()) 
				{
					System.Console.WriteLine(tagger.HelpRequested);
					System.Environment.Exit(0);
				}
				else if(tagger.Work()) 
				{
					System.Console.WriteLine("ID3 tags modified!!");
					System.Environment.Exit(0);
				}
				else 
				{
					System.Console.WriteLine("Sorry, an error occurred. Check settings and try again!!");
					// The file the log writes to, with the date in its name once it has been written.
					System.Console.WriteLine("LOG FILE: "+System.IO.Path.GetFullPath(mp3.util.Log.GetLogFile()));
					System.Environment.Exit(1);
				}
			}
			else 
				System.Console.WriteLine(MP3Tagger.HELP);
		}
	}
}
