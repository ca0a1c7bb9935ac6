/*
 * Writes timestamped lines to a daily log file through one lazily created shared instance. The
 * path comes from SetLogFile if that is called before the first GetLogger, otherwise from the
 * LogFile application setting. The constructor adds the current date to the path and opens the
 * file for appending. Each Write takes a lock on the writer, writes one line and flushes it.
 */
using System;
using System.Configuration;
using System.IO;
using System.Threading;

namespace mp3.util
{
    public class Log 
	{
		#region Member variables

        static Log logger = null;
        static readonly object loggerLock = new object();
        /// <summary>
        /// Set by SetLogFile or by the constructor. After construction it includes the date suffix,
        /// which GetLogFile then returns. Changing it later does not move the file that is already
        /// open.
        /// </summary>
        static String logfilepath = null;

        /// <summary>
        /// Opened with FileShare.Read, so other programs can read the log while it is being
        /// written.
        /// </summary>
        StreamWriter logFile = null;

		#endregion


		#region Constructors

        protected Log()
        {
            if (logfilepath == null)
            {
                logfilepath = System.Configuration.ConfigurationSettings.AppSettings["LogFile"];
            }

            DateTime now = DateTime.Now;

            // The date goes before the last dot of the file name, so "tagger.log" on 05-03-2024
            // becomes "tagger_05-03-2024.log". A file name with no dot gets "_05-03-2024.log"
            // appended instead; a dot in a folder name does not count.
            int i = logfilepath.LastIndexOf(".");
            if (i < logfilepath.LastIndexOfAny(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }))
                i = -1;

            try
            {
                if (i != -1)
                    logfilepath = logfilepath.Insert(i, "_" + now.ToString("dd-MM-yyyy"));
                else
                    logfilepath = logfilepath + "_" + now.ToString("dd-MM-yyyy") + ".log";
              
            }
            catch (Exception)
            {
                logfilepath = logfilepath + "_" + now.ToString("dd-MM-yyyy") + ".log";
            }

            logFile = new StreamWriter(File.Open(logfilepath, FileMode.Append, FileAccess.Write, FileShare.Read));
        }
		#endregion

        /// <summary>
        /// The singleton is created lazily under a lock, so two threads making the first call at
        /// the same moment share one Log.
        /// </summary>
        public static Log GetLogger()
        {
            lock (loggerLock)
            {
                if (logger == null)
                    logger = new Log();
            }
            
            return logger;
        }
        
        /// <summary>
        /// Null or empty values are ignored, so the configured LogFile setting stays in effect.
        /// </summary>
        public static void SetLogFile(String file)
        {
            if (file != null && file != "")
                logfilepath = file;
        }

        public static String GetLogFile()
        {
            if (logfilepath == null || logfilepath == "")
                return System.Configuration.ConfigurationSettings.AppSettings["LogFile"];
            else
                return logfilepath;
        }

		#region Write methods

        public void Write(string message)
        {
            Write(message, null);
        }


		/// <summary>
		/// Locking on the writer keeps lines from concurrent callers whole. An exception's message
		/// and stack trace are written after the message in the same entry, and a failure while
		/// writing goes to the console instead of to the caller.
		/// </summary>
		public void Write(string message, Exception ex)
		{
            Monitor.Enter(logFile);

            try
            {
                // Timestamp with milliseconds; the escaped colons and dot are written literally.
                string m = "[" + DateTime.Now.ToString("dd/MM/yyyy HH\\:mm\\:ss\\.fff") + "] - ";
                logFile.Write(m + message);

                if (ex != null)
                {
                    logFile.Write(">Exception: " + ex.Message + logFile.NewLine + ex.StackTrace);
                }

                logFile.WriteLine();
                logFile.Flush();

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                Monitor.Exit(logFile);
            }
        }

		#endregion
    }
}
