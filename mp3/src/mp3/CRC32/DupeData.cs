/*
 * Finds duplicate files in two passes. Files are first grouped by byte length in a static table.
 * Cleanup then keeps only the length groups that have two or more paths. Compare splits each kept
 * group by CRC32 checksum on worker threads and keeps the checksum groups that have two or more
 * files. Callers add files or folders, then call Compare, then an output method. Compare empties
 * the length table and replaces the filtered list, so the output methods show checksum groups only
 * after it has run. Both collections are static, so every instance shares them.
 */
namespace mp3.CRC32 {

using System;
using System.IO;
using System.Collections;
using System.Threading;

    /// <summary>
    /// Groups files by size and checksum to find duplicates.
    /// </summary>
    class DupeData
    {

        /// <summary>
        /// Maps a length, boxed as a double, to an ArrayList of paths with that length. Add widens
        /// long lengths to double, so its keys match the ones AddFile uses.
        /// </summary>
        static Hashtable RawData = new Hashtable();
        /// <summary>
        /// Before Compare it holds length groups of two or more paths, filled by Cleanup. After
        /// Compare it holds the checksum groups of two or more paths.
        /// </summary>
        static ArrayList FilteredData = new ArrayList();

	    /// <summary>
	    /// Stores inName exactly as given. ProcessFiles lower-cases full paths, but names entered
	    /// here keep their case.
	    /// </summary>
	    public void AddFile(double inSize, string inName)
	    {
            if (RawData.ContainsKey(inSize)) {

                ArrayList FileList = (ArrayList) RawData[inSize];
                FileList.Add(inName);
                // The list was already changed in place, so this stores the same reference back.
                RawData[inSize] = FileList;

            } else {

                ArrayList KeysList = new ArrayList();
                KeysList.Add(inName);
                RawData.Add(inSize, KeysList);
            }

        }

        /// <summary>
        /// With Recurse, Spider catches folder errors and writes them to the console. The
        /// non-recursive branch has no catch, so an error from GetFiles reaches the caller.
        /// </summary>
        public void AddDirectory(string inName, bool Recurse)
	    {
            if (Recurse) {
                Spider(inName);
            } else {
                DirectoryInfo myParent = new DirectoryInfo(inName);
                ProcessFiles(myParent);
            }
	    }

        private static void Add(double inSize, string inName)
	    {
            if (RawData.ContainsKey(inSize)) {

                ArrayList FileList = (ArrayList) RawData[inSize];
                FileList.Add(inName);
                RawData[inSize] = FileList;

            } else {

                ArrayList KeysList = new ArrayList();
                KeysList.Add(inName);
                RawData.Add(inSize, KeysList);
            }
        }

        /// <summary>
        /// Process files and update the sets/table.
        /// </summary>
        static private void ProcessFiles(DirectoryInfo inFolder) {

            // Process Files
            FileInfo[] childFiles = inFolder.GetFiles();
            foreach (FileInfo myFile in childFiles) {
                // A file of 100 bytes is keyed as 100.0, the same key AddFile would use for that
                // length.
                Add(myFile.Length, myFile.FullName.ToLower());
            }
        }


        /// <summary>
        /// Walks depth first, doing all subfolders before this folder's own files. Returns 1 when
        /// this folder was processed and 0 for an empty path or a caught error. A child's result is
        /// ignored, and because each recursion catches its own errors, one bad subfolder does not
        /// stop its siblings.
        /// </summary>
        static private int Spider(string inFilePath) {

            if (inFilePath != "")
            {
                try {
                    DirectoryInfo myParent = new DirectoryInfo(inFilePath);

                // Validation test. Raise IOException if we have a bad folder name.

                    if (!myParent.Exists)
                        throw new DirectoryNotFoundException("Folder not Found: " + inFilePath);
                
                // Process Folders
                    DirectoryInfo[] childDirectory = myParent.GetDirectories();

                    foreach (DirectoryInfo myFolder in childDirectory) {
                        // Child paths are built with a backslash separator.
                        Spider(inFilePath + "\\" + myFolder.Name);
                    }
                    ProcessFiles(myParent);
                    return 1; }

                    // CATCH

                catch (FileNotFoundException) {
                    Console.WriteLine(" Could not find folder " + inFilePath);
                    return 0; }
                catch (DirectoryNotFoundException) {
                    Console.WriteLine(" Could not find a part of the path " + inFilePath);
                    return 0; }
                catch (IOException) {
                    Console.WriteLine(" The device is not ready or the process is being used by another application");
                    return 0; }
                catch (UnauthorizedAccessException) {
                    Console.WriteLine(" Access denied to folder " + inFilePath);
                    return 0; }
                 }
            else
            {
                return 0; /* False */
            }
                
        }

        /// <summary>
        /// Main processing engine to compare values in hashtable.
        /// Includes threaded processing.
        /// </summary>
        public void Compare() {
            int idx, it, i, n, wrkThr;
            bool breakout;
            ArrayList TmpSet = new ArrayList();

            // Cleanup the hashtable. We will use this info
            // later...
            Cleanup();

            // Set the baseline
            idx = 20; // scale
            // n is the number of length groups, and idx caps the thread count. With 5 groups only
            // 5 threads start. With 0 groups no thread starts and FilteredData ends up empty.
            n = FilteredData.Count;

            // Scale check
            if (idx > n) {
                // Downsize to our database! doh!
                idx = n;
            }

            // Setup our Threads classes
            Thread[] Thr = new Thread[idx];
            // There is one wrapper per thread slot, and each is reused for every group that slot
            // is handed.
            ThreadWrapper[] WrkThr = new ThreadWrapper[idx];

            // Prime the pump. Jump start the threads.

            for (it=0; it < idx; it++) {
                // The first idx groups start at once. it is left at idx, the next group to hand
                // out.
                WrkThr[it] = new ThreadWrapper();
                WrkThr[it].inSet = (ArrayList) FilteredData[it];
                Thr[it] = new Thread(new ThreadStart(WrkThr[it].CheckSet));
                Thr[it].Start(); }

            // Now we need to actively look at threads that are complete
            // and hand them the next set.

            for (; it < n;) {
                
                // Loop through our thread in waiting
                for (wrkThr=0, breakout=false; wrkThr < idx && breakout==false; wrkThr++) {

                    // Check our worker threads
                    if (Thr[wrkThr].IsAlive==false) {
						// Gather info!
						for (i=0; i < WrkThr[wrkThr].DupeSet.Count; i++) {
							TmpSet.Add(WrkThr[wrkThr].DupeSet[i]);
						}
						
                        // A finished slot's duplicate lists have already been copied to TmpSet, so
                        // the slot can take group it. breakout stops the scan after one hand-off
                        // so that it is checked against n again. The outer loop polls without
                        // sleeping until every group has been handed out.
                        WrkThr[wrkThr].inSet = (ArrayList) FilteredData[it];
                        // Only the wrapper's own list is emptied. The group lists it held are
                        // still referenced from TmpSet.
                        WrkThr[wrkThr].DupeSet.Clear(); // Clear info

                        Thr[wrkThr] = new Thread(new ThreadStart(WrkThr[wrkThr].CheckSet));
                        Thr[wrkThr].Start();
                        it++;    
                        breakout=true;  
                    }
                }

            }


            
			// Waits on each slot in turn, spinning until its thread ends, then collects that
			// slot's last results.
			for (it=0; it < idx; it++) {
				// Check for any running threads...
			
				while(Thr[it].IsAlive){}; // Drop Through
			
				// Gather info!
				for (i=0; i < WrkThr[it].DupeSet.Count; i++) {
					TmpSet.Add(WrkThr[it].DupeSet[i]);
				}

			}

            // The cleared list held length groups, and FilteredData now refers to the checksum
            // groups.
            FilteredData.Clear();   // Clear Memory
            FilteredData = TmpSet;    // Load Tmp into Filter
            
        } // End Compare


        /// <summary>
        /// Process files and update the sets/table.
        /// </summary>
        private static void CheckSet(ArrayList inSet, ArrayList DupeSet) {
            // Splits one length group by checksum. Example: paths a, b and c with checksums X, X
            // and Y give HashSet entries X:[a,b] and Y:[c], and only [a,b] is appended to DupeSet.
            Hashtable HashSet = new Hashtable();
            uint crckey;
		    CRC32 crc = new CRC32();
            ArrayList HashList;
            ArrayList KeysList;
 	        for (int i=0; i < inSet.Count; i++) {
                // Use this specific set to build count; a file that cannot be read is left out.
                try {
                    crckey = crc.CalculateCRC(inSet[i].ToString()); }
                catch (Exception) {
                    continue; }
                if (HashSet.ContainsKey(crckey)) {
                    // Only Add here.
                    HashList = (ArrayList) HashSet[crckey];
                    HashList.Add(inSet[i].ToString());
                    HashSet[crckey] = HashList;

                } else {
                    // Add This One
                    KeysList = new ArrayList();
                    KeysList.Add(inSet[i].ToString());
                    HashSet.Add(crckey, KeysList);
                }
            }

            // Loop the current set and drop one-offs
            IDictionaryEnumerator myEnum = HashSet.GetEnumerator();
            while (myEnum.MoveNext()) {
                ArrayList workSet = (ArrayList) myEnum.Value;
                if (workSet.Count > 1) {
                    // More than one file return this set
                    DupeSet.Add(workSet);
                }
            }
                        
            HashSet.Clear(); // Clear memory
        }

        /// <summary>
        /// A single file of a given length cannot have a duplicate. Example: 10:[a,b] and 20:[c]
        /// leave FilteredData holding only [a,b]. Groups are appended to whatever FilteredData
        /// already holds.
        /// </summary>
        static private void Cleanup() {
          IDictionaryEnumerator myEnum = RawData.GetEnumerator();
          while (myEnum.MoveNext()) {
            ArrayList workSet = (ArrayList) myEnum.Value;
            if (workSet.Count > 1) {
              // More than one file return this set
              FilteredData.Add(workSet);
            }
          }

          RawData.Clear(); // Clear memory
        }

        /// <summary>
        /// Writes DupeOut.txt inside folder sInName, replacing any file already there. Each set
        /// gets a "Set i:" line, then numbered paths, then a blank line. The finally block closes
        /// the writer even when a write fails.
        /// </summary>
        public void SaveAsText(string sInName) {
            int i,j;
            string mystr;

            StreamWriter writer = new StreamWriter(sInName + "\\DupeOut.txt");

            try {
                for (i=0; i < FilteredData.Count; i++) {
                    ArrayList mySet = (ArrayList) FilteredData[i];
                
                    writer.WriteLine("Set " + i + ":");
                    for (j=0; j < mySet.Count; j++) {
                        mystr = j.ToString();
                        mystr += ": ";
                        mystr += mySet[j];
                        writer.WriteLine(mystr);

                    }
                    writer.WriteLine();
                }
            } finally {
                writer.Close(); }

        }
        /// <summary>
        /// Writes DupeOut.html inside sInName, one table per set, with each path used as both link
        /// target and text. Only tables are written, with no surrounding page elements.
        /// </summary>
        public void SaveAsHTML(string sInName) {
            int i,j;
            string mystr;
            StreamWriter writer = new StreamWriter(sInName + "\\DupeOut.html");

            try {
                for (i=0; i < FilteredData.Count; i++) {
                    ArrayList mySet = (ArrayList) FilteredData[i];
                
                    writer.WriteLine("<table><tr><td colspan='2'>Set " + i + ":</td></tr>");
                    for (j=0; j < mySet.Count; j++) {
                        mystr = "<tr><td>";
                        mystr += j.ToString();
                        mystr += "</td><td><a href='";
                        mystr += mySet[j];
                        mystr += "'>";
                        mystr += mySet[j];
                        mystr += "</a></td></tr>";
                        writer.WriteLine(mystr);

                    }
                    writer.WriteLine("</table>");
                }
            } finally {
                writer.Close(); }

        }
        /// <summary>
        /// Prints each filtered set as numbered paths with a blank line between sets and no set
        /// header.
        /// </summary>
        public void ListOut() {
            int i,j;

            for (i=0; i < FilteredData.Count; i++) {
                ArrayList myFiltData = (ArrayList) FilteredData[i];
                for (j=0; j < myFiltData.Count; j++) {
                    Console.WriteLine(j + ": " + myFiltData[j]);
                }
                Console.Write("\n");
            }
        }
        /// <summary>
        /// Prints each length key followed by its paths. Cleanup clears RawData, so after Compare
        /// this prints nothing.
        /// </summary>
        public void HashOut() {
            int j;

            IDictionaryEnumerator myEnum = RawData.GetEnumerator();
            while (myEnum.MoveNext()) {
                ArrayList myHash = (ArrayList) myEnum.Value;
                Console.WriteLine(myEnum.Key);
                
                for (j=0; j < myHash.Count; j++) {
                    Console.WriteLine(" " + myHash[j]);
                }
                Console.WriteLine("\n");
            }

        }

    }




}
