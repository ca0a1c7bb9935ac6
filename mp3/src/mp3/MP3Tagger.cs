/*
 * Drives a command-line ID3 tagging job. Arguments are parsed once at construction. Work then
 * either runs one sub-job per line of a script file or processes a set of mp3 files directly. For
 * a direct job the steps run in a fixed order: LoadFileList builds the absolute file list and
 * reads each file's existing tags into _compilation, an optional backup copies the untouched
 * files, UpdateID3Tags changes the tags in memory, WriteToFile saves them, and RenameCompilation
 * renames the files last. Per-file errors are collected in an MP3TaggerErrorList created by Work
 * instead of stopping the job, and progress is reported through the shared Log singleton.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

//my lib
using com.solrofen.common;
using mp3.MPEG;
using mp3.util;
using mp3.File_Level;

namespace mp3
{
	/// <summary>
	/// Summary description for MP3Tagger.
	/// </summary>
	public class MP3Tagger: ID3v1, IDisposable
	{
		#region Variables
		/// <summary>
		/// Returned by HelpRequested when -help is present.
		/// </summary>
		public static string HELP = "Usage: FCMP3Tagger [-artist <value>] [-album <value>] [-title <value>] [-track <value>] "
			+ "[-year <value>] [-dir <basedir>] [-parse <format>] "
			+ "[-list <file>] [-rename <format>] [-bak <dir>] [file1 file2...]\n "
			+ " Params:\n"
			+ "  -artist: artist name to add ID3 tag for every mp3 selected\n"
			+ "  -album: album name to add ID3 tag for every mp3 selected\n"
			+ "  -title: song title to add ID3 tag for the mp3 selected\n"
			+ "  -track: track number to add ID3 tag for the mp3 selected\n"
			+ "  -year: year to add ID3 tag for every mp3 selected\n"
			+ "  -genre: genre to add ID3 tag for every mp3 selected (added only if recognized. Use --help-genre for full list of genre)\n"
			+ "  -dir: directory that contains mp3 to modify\n"
			+ "  -bak: do backup before modify files\n"
			+ "  -help: show this help\n"
			+ "  --help-genre: show genre list\n"
			+ "  -script: script file that contains commands (with the same format as command line invocation)\n"
			+ "  -rename: rename mp3 file as defined by pattern, using ID3 tags (pattern: same format as 'parse')\n"
			+ "  -parse: format to use to extract ID3 tags from file name\n"
			+ "   Available format: \n"
			+ "    %A: Album\n"
			+ "    %T: Title\n"
			+ "    %N: Track number\n"
			+ "    %S: Artist (Singer)\n"
			+ "    %Y: Year\n"
			+ "    %G: Genre\n"
			+ "    %J: Skip element\n\n"
			+ "Example: MP3Tagger -dir C:\\temp\\madonna -artist Madonna -parse \"%A - %N_%T\" -bak -rename \"%N - %T\"\n"
			+ " modifies mp3s in C:\\temp\\Madonna, setting artist id3 tag  to 'Madonna' and album, track_number, title "
			+ "id3 tag to values extracted from the file name. Finally, the file is renamed to 'TRACK_NUMER - SONG_NAME'\n\n"
			+ "This software is free of use, without any charge.\n"
			+ "This software is distributed as is, without any garantee. Make a backup of your files (use -bak)\n\n"
			+ "Author: Marco Bellini (Italy, Roma Caput Mundi)\n"
			+ "For suggestions for improvement or questions visit: tagger.example\n";

		/// <summary>
		/// Created and parsed in Init, and every later step reads its options from here. An option
		/// that was not given is seen as GetParamValue returning null.
		/// </summary>
		protected CommandLineParser _cmdparser=null;
		/// <summary>
		/// Absolute paths of the mp3 files to work on. LoadFileList fills it and DoBackup uses it
		/// again.
		/// </summary>
		protected ArrayList _fileList = new ArrayList();
		/// <summary>
		/// ID3TagInfo entries built from _fileList in the same order. UpdateID3Tags, WriteToFile
		/// and RenameCompilation all work on these objects, not on the paths.
		/// </summary>
		protected ArrayList _compilation = new ArrayList();
        public string LOG_FILE_NAME = "FCMP3Tagger.log";
		/// <summary>
		/// The original arguments joined by spaces; Work uses it as the job id of the error list.
		/// </summary>
		protected string jobString="";

        /// <summary>
        /// Null until Work runs. UpdateID3Tags and RenameCompilation add to it, so they rely on
        /// Work having created it first.
        /// </summary>
        protected MP3TaggerErrorList mp3TaggerErrors = null; 

        /// <summary>
        /// Closed by Dispose if set; logging itself goes through the Log singleton.
        /// </summary>
        protected StreamWriter LOG_FILE=null;

		#endregion

		#region constructors
		public MP3Tagger(string[] args)
		{
			Init(args);
        }

        /// <summary>
        /// Runs only when Dispose was never called, since Dispose suppresses finalization.
        /// </summary>
        ~MP3Tagger()
		{
			Dispose();
		}
		#endregion
		
		#region init
		/// <summary>
		/// Registers every option before Parse so the parser knows which switches exist. Options
		/// registered with false take a value. help and help-genre are registered with true, like
		/// the flag1 switch in TestCmdLine, and are only checked for presence.
		/// </summary>
		protected void Init(string[] args)
		{
			_cmdparser=new CommandLineParser(args);
			_cmdparser.AddParam("artist",false);
			_cmdparser.AddParam("album",false);
			_cmdparser.AddParam("title",false);
			_cmdparser.AddParam("track",false);
			_cmdparser.AddParam("year",false);
			_cmdparser.AddParam("genre",false);
			_cmdparser.AddParam("parse",false);
			_cmdparser.AddParam("script",false);
			_cmdparser.AddParam("bak",false);
			_cmdparser.AddParam("dir",false);
			_cmdparser.AddParam("rename",false);
			
			//help
			_cmdparser.AddParam("help",true);
			_cmdparser.AddParam("help-genre",true);

			_cmdparser.Parse();
			jobString = string.Join(" ",args);
        }

		#endregion

		#region Load mp3 list
		/// <exception cref="Exception">No files found!!!</exception>
		public void LoadFileList()
		{
            // Takes files from -dir when it is given, otherwise from the free arguments. Either
            // way the paths become absolute, and an empty set throws before any file is opened.
            LOG("Prepare list of mp3 file to work with");
            
            if (_cmdparser.GetParamValue("dir")!=null)
			{
				string dirPath=_cmdparser.GetParamValue("dir").ToString();
                LOG("Directory is: " + dirPath);

				// Adds a trailing separator when it is missing, so C:\temp\music becomes
				// C:\temp\music\ before the search.
				if (dirPath[dirPath.Length-1].Equals(Path.DirectorySeparatorChar)==false)
					dirPath+=Path.DirectorySeparatorChar;
				
				string[] mp3s=Directory.GetFiles(dirPath,"*.mp3");
                LOG("MP3 files in directory " + dirPath + ": " + mp3s.Length);

                if (mp3s.Length == 0)
                    throw new Exception("No files found!!!");

                // Path.GetFullPath resolves relative entries against the current directory.
                for(int i=0;i<mp3s.Length;i++)
					_fileList.Add(Path.GetFullPath(mp3s[i]));

				FillCompilation(_fileList);
			}
			else
			{
				// The free arguments left after the options are the file names; each is replaced
				// in place by its full path.
				_fileList = _cmdparser.GetArguments();
                LOG("MP3 files supplied on command line: " + _fileList.Count);

                if (_fileList.Count == 0)
                    throw new Exception("No files found!!!");

				for(int i=0;i<_fileList.Count;i++)
					_fileList[i]=Path.GetFullPath((string)_fileList[i]);

				FillCompilation(_fileList);
			}
		}

		/// <summary>
		/// Reads each file's current tags into a new ID3TagInfo and appends it to _compilation. One
		/// read-only stream per file is shared by the ID3v1, ID3v2 and MPEG header readers, and it
		/// is closed after all three have run.
		/// </summary>
		protected void FillCompilation(ArrayList list)
		{
            LOG("Prepare compilation...");

            MP3 current=null;

			//itero sulla lista e creo l'array dei files e degli id3 tag
			FileStream tempStream=null;
			for(int i=0;i<list.Count;i++)
			{
				current=new ID3TagInfo(Path.GetDirectoryName((string)list[i]),Path.GetFileName((string)list[i]));
				tempStream = new FileStream((string)list[i], FileMode.Open,FileAccess.Read, FileShare.Read, 4096);
				getID3v1Details(ref current, tempStream);
				ID3v2.getID3v2Details(ref current, tempStream);
                // ID3v2 comment frame text, or null when the file has none.
                string comment = (string)current.getTagValue(ID3v2.COMM);

                if (comment != null && comment.Length > 3)
                {
                    try
                    {
                        // A comment containing "cddb" in any letter case is split on null
                        // characters, and its second part is stored as the MCDI tag. A comment
                        // without a null character yields a single part, so parti[1] throws and
                        // the empty catch leaves the tags as they were.
                        if (comment.ToLower().IndexOf("cddb")!= -1)
                        {
                            char splitter = '\0';
                            string[] parti = comment.Split(splitter);

                            current.setTagValue(ID3v2.MCDI, parti[1]);
                        }
                    }
                    catch
                    {
                    }
                }
                // MPEG header details are read after both tag readers, from the same stream.
                mp3.MPEG.ReadMPEG1Layer3Header.getMPEGDetails(ref current, tempStream);

				try
				{
					// A failure while closing is ignored, so the entry is still added.
					tempStream.Close();
				}
				catch
				{}
				_compilation.Add(current);

                LOG("MP3 added: " + current);
            }

            LOG("Compilation prepared");
		}
		#endregion

        #region Backup
		/// <summary>
		/// Copies each file in _fileList, unchanged, into the -bak directory before WriteToFile
		/// modifies it. CreateDirectory also succeeds when the directory already exists, and the
		/// copies overwrite files of the same name there.
		/// </summary>
		public void DoBackup()
		{
            LOG("Make backup...");
            
            string bakDir=_cmdparser.GetParamValue("bak").ToString();

            string fullBakDir=Directory.CreateDirectory(bakDir).FullName;
            LOG("Created backup directory: " + fullBakDir);

            // FullName may lack a trailing separator, which the path concatenation below needs.
            if (fullBakDir[fullBakDir.Length-1].Equals(Path.DirectorySeparatorChar)==false)
				fullBakDir+=Path.DirectorySeparatorChar;

			for(int i=0;i<_fileList.Count;i++)
				File.Copy((string)_fileList[i],fullBakDir+Path.GetFileName((string)_fileList[i]),true);

            LOG("Backup made");
        }
		#endregion

		#region update ID3 tags
		/// <summary>
		/// Applies the options to the in-memory tags only; nothing reaches disk until WriteToFile.
		/// For each file, -parse runs first and explicit options then overwrite what it extracted.
		/// For example, -parse "%A - %N_%T" together with -album Live keeps the parsed track and
		/// title but sets the album to Live.
		/// </summary>
		public void UpdateID3Tags()
		{
            LOG("Update ID3 tags of compilation...");

            int indx = -1;

            foreach(ID3TagInfo _mp3 in _compilation)
			{
                try
                {
                    LOG("MP3 to update: " + _mp3);
                    string workString = "";


                    if ((workString = (string)_cmdparser.GetParamValue("parse")) != null)
                    {
                        LOG("Parsing file name with format: " + _cmdparser.GetParamValue("parse"));
                        // Cuts at the first ".mp3" in any letter case, so "01_Intro.MP3" is parsed
                        // as "01_Intro". A name without that extension is parsed whole.
                        if ((indx = _mp3.fileFileName.ToLower().IndexOf(".mp3")) != -1)
                            _mp3.GetID3TagFromString(_mp3.fileFileName.Substring(0, indx), workString);
                        else
                            _mp3.GetID3TagFromString(_mp3.fileFileName, workString);
                    }

                    if ((workString = (string)_cmdparser.GetParamValue("artist")) != null)
                    {
                        LOG("Update Artist tag: " + _cmdparser.GetParamValue("artist"));
                        _mp3.id3Artist = workString;
                    }

                    if ((workString = (string)_cmdparser.GetParamValue("album")) != null)
                    {
                        LOG("Update Album tag: " + _cmdparser.GetParamValue("album"));
                        _mp3.id3Album = workString;
                    }

                    if ((workString = (string)_cmdparser.GetParamValue("title")) != null)
                    {
                        LOG("Update Title tag: " + _cmdparser.GetParamValue("title"));
                        _mp3.id3Title = workString;
                    }

                    if ((workString = (string)_cmdparser.GetParamValue("track")) != null)
                    {
                        LOG("Update Track Number tag: " + _cmdparser.GetParamValue("track"));
                        // int.Parse throws on a non-number such as "7a". The catch below records
                        // the error and skips the remaining options for this file, keeping the
                        // ones already applied.
                        _mp3.id3TrackNumber = int.Parse(workString);
                    }

                    if ((workString = (string)_cmdparser.GetParamValue("year")) != null)
                    {
                        LOG("Update Year tag: " + _cmdparser.GetParamValue("year"));
                        _mp3.id3Year = int.Parse(workString);
                    }

                    if ((workString = (string)_cmdparser.GetParamValue("genre")) != null)
                    {
                        LOG("Update Genre tag: " + _cmdparser.GetParamValue("genre"));
                        // The genre name is mapped to its numeric id by GetGenreId.
                        _mp3.id3Genre = ID3TagInfo.GetGenreId(workString);
                    }

                    LOG("Now mp3 tags are: " + _mp3);
                }
                catch (Exception e)
                {
                    // One bad file does not stop the loop; its message joins the job's error list.
                    mp3TaggerErrors.AddError(e.Message);
                    LOG("[MP3Tagger.UpdateID3Tags()] - Error: " + e.Message + "\r\n\t" + e.StackTrace);
                }
            }

            LOG("Compilation updated");
        }
		#endregion
        
        #region write tags to files
		/// <summary>
		/// Saves each entry's tags through FileCommands.writeMp3Tags. Returns a list of error
		/// messages, or null when every file was written, which is how Work decides whether to
		/// merge it.
		/// </summary>
		public ArrayList WriteToFile()
		{
            LOG("Write updated tags to files...");
            MP3 work = null;
            ArrayList errFile = new ArrayList();

            foreach (ID3TagInfo _mp3 in _compilation)
            {
                // Copied into a variable of type MP3 because the foreach variable is read-only and
                // cannot be passed by ref.
                work = _mp3;

                try
                {
                    FileCommands.writeMp3Tags(ref work);
                }
                catch (Exception e)
                {
                    errFile.Add("Error [" + e.Message + "] on file:" + work.fileComplete);
                    LOG("Write updated tags to file " + _mp3.fileComplete + " completed with ERROR:" + e.Message + "\r\n\t" + e.StackTrace);
                }
            }

            LOG("Files updated!!!");

            if (errFile.Count > 0)
                return errFile;

            return null;
		}
		
		#endregion

        #region rename compilation
        /// <summary>
        /// Renames each file with the -rename pattern, which uses the same % codes as -parse.
        /// Failures, whether reported by a false return or by an exception, are recorded per file
        /// and the loop goes on.
        /// </summary>
        public void RenameCompilation()
        {
            if (_cmdparser.GetParamValue("rename") != null)
            {
                LOG("Starting rename files...");
                string pattern = _cmdparser.GetParamValue("rename").ToString();
                LOG("Format to use for renaming: " + pattern);

                string oldFileName = "";

                foreach (ID3TagInfo _mp3 in _compilation)
                {
                    // Captured before Rename so the messages name the file as it was.
                    oldFileName = _mp3.fileFileName;

                    try
                    {
                        if (_mp3.Rename(pattern))
                        {
                            LOG("File " + oldFileName + " renamed in " + _mp3.fileFileName);
                        }
                        else
                        {
                            LOG("Unable to rename " + oldFileName);
                            mp3TaggerErrors.AddError("Unable to rename " + oldFileName);
                        }
                    }
                    catch (Exception e)
                    {
                        mp3TaggerErrors.AddError("Unable to rename " + oldFileName + " - Error:" + e.Message);
                        LOG("Unable to rename " + oldFileName + " - Error:" + e.Message + "\r\n\t" + e.StackTrace);
                    }
                }
                LOG("Finished to rename files");
            }
        }
        #endregion
        #region main working method
		#region work
		/// <summary>
		/// Runs the whole job and returns false if it failed. The error list is recreated on each
		/// call, with jobString as its id.
		/// </summary>
		public bool Work()
		{
            bool ret = true;

            mp3TaggerErrors = new MP3TaggerErrorList(jobString);

            try
            {
                LOG("Starting...");

                // A script job does no tagging itself: each line becomes a separate MP3Tagger, and
                // their Work methods run in turn.
                if (_cmdparser.GetParamValue("script") != null)
                {
                    LOG("Load script file:" + _cmdparser.GetParamValue("script"));
                    // PrepareTasksFromScript returns null when the script cannot be read. The
                    // foreach then throws, and the catch below marks the job as failed.
                    ArrayList tasks = PrepareTasksFromScript(_cmdparser.GetParamValue("script").ToString());
                    LOG("Execute tasks...");

                    foreach (MP3Tagger tg in tasks)
                    {
                        // &= keeps every remaining task running after one fails; ret stays true
                        // only if all of them succeed.
                        ret &= tg.Work();
                        // A task's error list replaces this one's, so after the loop it holds the
                        // list of the last task that reported errors.
                        if (tg.HasErrors)
                            mp3TaggerErrors = tg.Errors;
                    }
                }
                else
                {
                    // The order matters. The backup has to copy the files before WriteToFile
                    // changes them, and renaming comes last, after the tags have been written to
                    // the files under their current names.
                    LoadFileList();

                    if (_cmdparser.GetParamValue("bak") != null)
                    {
                        DoBackup();
                    }

                    UpdateID3Tags();
                    ArrayList write_ret = WriteToFile();
                    if (write_ret != null)
                        mp3TaggerErrors.AddRange(write_ret);

                    if (_cmdparser.GetParamValue("rename") != null)
                        RenameCompilation();
                }
            }
            catch (Exception e)
            {
                // Any exception that escapes a step, such as "No files found!!!" from
                // LoadFileList, ends the job as failed and adds its message to the list.
                ret = false;
                LOG("[MP3Tagger.Work()] - Error: " + e.Message + "\r\n\t" + e.StackTrace);
                mp3TaggerErrors.Add(e.Message);
            }

            if (ret)
                LOG("Jobs completed successful");
            else
                LOG("Jobs completed with error");

            return ret;
		}
		#endregion

		#region tasks from script
		/// <summary>
		/// Reads the script line by line and builds one MP3Tagger per line, blank lines included.
		/// Each line is split with SplitCmdLine exactly as a command line would be. Returns null,
		/// not a partial list, if opening or reading the script fails.
		/// </summary>
		public ArrayList PrepareTasksFromScript(string script)
		{
			ArrayList tasks=new ArrayList();

			try
			{
                LOG("Prepare task from script...");
				StreamReader sr=new StreamReader(new BufferedStream(new FileStream(script,FileMode.Open,FileAccess.Read)));

				string workString=null;
				MP3Tagger w=null;

				while((workString=sr.ReadLine())!=null)
				{
					w=new MP3Tagger(SplitCmdLine(workString));
					tasks.Add(w);
					LOG("Added this task:" + workString);
				}

				sr.Close();
			}
			catch(Exception ex)
			{
                LOG("Error preparing task:" + ex.Message + "\r\n\t" + ex.StackTrace);
				return null;
			}

            LOG("Prepare task finished");
            return tasks;
		}
		#endregion


        #region Utility methods
		// start: test methods
		private static void TestID3TagInfo()
		{
			ID3TagInfo mp3=new ID3TagInfo("./","Su e giù dal palco.mp3");
			// The pattern maps the four dash-separated parts to artist, album, title and track
			// number, in that order.
			mp3.GetID3TagFromString("Ligabue - Su e giù dal palco - 01 - Bar Mario","%S - %A - %T - %N");

			Console.WriteLine(mp3.ToString());

			MP3 m=mp3;
			Console.WriteLine("Title:" + m.id3Title);
			Console.WriteLine("Track#:" + m.id3TrackNumber);
		}

		//commandline
		private static void TestCmdLine()
		{
			string[] args={"-param1","val1","--param2","val2",
							  "-flag1","arg1","arg2","arg3"};

			CommandLineParser cmdp=new CommandLineParser(args);
			cmdp.AddParam("param1",false);
			cmdp.AddParam("param2",false);
			cmdp.AddParam("flag1",true);
			
			cmdp.Parse();

			Console.WriteLine("param1="+cmdp.GetParamValue("param1"));
			Console.WriteLine("param2="+cmdp.GetParamValue("param2"));
			Console.WriteLine("flag1="+cmdp.GetParamValue("flag1"));

			ArrayList arguments=cmdp.GetArguments();
			for(int i=0;i<arguments.Count;i++)
				Console.WriteLine("arg"+i+"="+arguments[i]);
		}

		/// <summary>
		/// Splits a script line into arguments on spaces and tabs, joining each quoted run into one
		/// argument without its quotes. For example, -album "Greatest Hits" -bak x gives -album,
		/// Greatest Hits, -bak and x.
		/// </summary>
		public static string[] SplitCmdLine(string cmd)
		{
			ArrayList args=new ArrayList();
			string[] cmdline = cmd.Split(new char[]{' ','\t'});

			for(int i=0;i<cmdline.Length;i++)
			{
				// Consecutive separators produce empty tokens, which are dropped.
				if (cmdline[i].Length == 0)
					continue;

				if (cmdline[i][0]!='\"')
				{
					args.Add(cmdline[i]);
				}
				else
				{
					// Drops the opening quote, then collects tokens until one contains a quote.
					// Any text after that token's last quote is discarded.
					cmdline[i]=cmdline[i].Substring(1);
			
					string tempArg="";
					bool endArg=false;
					int pos=-1;

					// Trace for "Greatest Hits": "Greatest" has no quote, so tempArg becomes "
					// Greatest" and i moves on. "Hits\"" has its quote at index 4, giving "
					// Greatest Hits", which the Trim below cleans up. Without a closing quote, the
					// rest of the line becomes one argument.
					while(!endArg && i<cmdline.Length)
					{
						pos = cmdline[i].LastIndexOf("\"");
						if (pos!=-1)
						{
							endArg=true;
							tempArg+=" " + cmdline[i].Substring(0,pos);
						}
						else
						{
							tempArg+=" " + cmdline[i];
						}
						// i advances only while the quote is still open, so the outer loop's own
						// increment moves past the closing token.
						if (!endArg) i++;
						
                    }

					args.Add(tempArg.Trim());
				}
			}
			
            string[] ret = new string[args.Count];
			Array.Copy(args.ToArray(),ret,ret.Length);
			
            return ret;
		}

        /// <summary>
        /// Writes through the Log singleton. If the log cannot be opened or written, only a stack
        /// trace reaches the console and the job carries on.
        /// </summary>
        protected void LOG(string log)
        {
            try
            {
                Log.GetLogger().Write(log);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error opening LOG file:" + e.StackTrace);
            }
        }
		#endregion
        
        // end: test methods
		#region dispose
		public void Dispose()
		{
            System.GC.SuppressFinalize(this);

            // Errors while closing are swallowed, so this step does not throw.
            if (LOG_FILE != null)
			{
				try
				{				
					LOG_FILE.Close();
				}
				catch(Exception)
				{
				}
			}
		}
		#endregion

        /// <summary>
        /// True when either help option is present; HelpRequested then supplies the text.
        /// </summary>
        public bool ShowHelp()
        {
            return (( _cmdparser.GetParamValue("help") != null ) || (_cmdparser.GetParamValue("help-genre") != null));
        }

        public String HelpRequested
		{
			get
			{
				// -help takes priority over --help-genre when both are given.
				if (_cmdparser.GetParamValue("help")!=null)
				{
					return HELP;
				}
				else
				{
					if(_cmdparser.GetParamValue("help-genre")!=null)
					{	
						// Each genre is listed with its index in genre_names, so the first line
						// reads "0: " followed by the first name.
						StringBuilder sb = new StringBuilder("\nGenre list:\n------------------------\n");
						for(int i=0;i<ID3TagInfo.genre_names.Length;i++)
						{
							sb.Append(i);
							sb.Append(": ");
							sb.Append(ID3TagInfo.genre_names[i]);
							sb.Append("\n");
						}
						return sb.ToString();
					}
					else
					{
						return "No help available!!";
					}
				}
			}
        }

        #endregion

        /// <summary>
        /// True while the error list is still null, that is before Work has run, or when it holds
        /// at least one entry.
        /// </summary>
        public bool HasErrors
        {
            get {
                return (mp3TaggerErrors==null || mp3TaggerErrors.Count>0);   
            }
        }

        public MP3TaggerErrorList Errors
        {
            get { return mp3TaggerErrors; }
        }

    }//end class MP3Tagger
}//end namespace mp3


/// <summary>
/// Error messages of one job, kept as an ArrayList with the job's argument string as Job.
/// </summary>
public class MP3TaggerErrorList : ArrayList
{
    string jobid = "";

    public MP3TaggerErrorList(string job)
    {
        jobid = job;
    }

    public string Job
    {
        get { return jobid; }
        set { jobid = value; }
    }

    public void AddError(string error)
    {
        Add(error);
    }
}
