namespace mp3.CRC32 {
using System.Collections;


    /// <summary>
    /// One checksum job per thread: inSet is a list of same-size file paths, and DupeSet receives
    /// each group of two or more paths with an equal CRC.
    /// </summary>
    class ThreadWrapper {
		
		public ArrayList inSet = new ArrayList();
		public ArrayList DupeSet = new ArrayList();

		/// <summary>
        /// Process files and update the sets/table.
        /// </summary>
		public void CheckSet() {
            Hashtable HashSet = new Hashtable();
            uint crckey;
		    CRC32 crc = new CRC32();
            ArrayList HashList;
            ArrayList KeysList;
 	        // Files are read one after another within the set, so a set of large files keeps its
 	        // thread busy for a long time.
 	        for (int i=0; i < inSet.Count; i++) {
                // Use this specific set to build count; a file that cannot be read is left out.
                try {
                    crckey = crc.CalculateCRC(inSet[i].ToString()); }
                catch (System.Exception) {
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
            // Only groups with more than one file are kept; equal CRCs are treated as equal
            // content without a byte-by-byte check.
            while (myEnum.MoveNext()) {
                ArrayList workSet = (ArrayList) myEnum.Value;
                if (workSet.Count > 1) {
                    // More than one file return this set
                    DupeSet.Add(workSet);
                }
            }
                        
            HashSet.Clear(); // Clear memory
        }
	}
}
