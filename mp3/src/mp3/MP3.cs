/*
 * Holds one MP3 file's location, MPEG stream details and tag values, keeping all tag values in a
 * single Hashtable keyed by ID3v2 frame id. The id3 and id3v2 properties are views over that table
 * that supply defaults for absent entries, so ID3v1 data written through them lands under v2 frame
 * ids too. GetObjectData stores the file fields, each property and every table entry under a
 * "tag." prefix. The serialization constructor reads them back by the same names and restores the
 * raw entries last.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Runtime.Serialization;
namespace mp3
{
	/// <summary>
	///   Handles the MP3 file object
	/// </summary>
	[Serializable]
		public class MP3 : ISerializable
	{

		// General
		protected string _filePath,_fileFileName,_fileComplete;
		
		// MetaData
		public int metaData_mpegFramesFileOffset,metaData_mpegFramesWithPaddingFileOffset, id3v2HeaderLength;		
		/// <summary>
		/// Shared store for every tag property below, keyed by frame id; the int properties cast on
		/// read, so TYER, TRCK, TCON, TLEN and TSIZ must hold boxed ints.
		/// </summary>
		protected Hashtable id3v2Tags = null;
		public bool metaData_hasID3v1Tag = false,metaData_hasID3v2Tag = false,metaData_usesVBR = false;		
		
		// Id3v1.1
		protected string
		_id3Title="",_id3Artist="",_id3Album="",_id3Comment="";
		protected int
		_id3Year = 0, _id3TrackNumber = 0, _id3Genre = 0;
		
		// Id3v2.3
		protected string 
		_id3v2LeadPerformer="",_id3v2Band="",_id3v2Language="",
		_id3v2MediaType="",_id3v2Composer="",_id3v2CdId="";
		protected int
		_id3v2Length=0,_id3v2Size=0;
		
		public string mpegBitRate = "0";
		
		public float mpegFrequency = 0;
		public long mpegSeconds = 0;
		
		public string mpegChannels = "";
		
		/// <summary>
		/// The table is created before any property is set because each setter writes into it; the
		/// "tag." entries are applied last, so for any frame present in both forms the raw entry
		/// wins.
		/// </summary>
		public MP3(SerializationInfo pInfo, StreamingContext Context) {
			//restore hashtable
			this.id3v2Tags          = new Hashtable();
			
			// Names must match those written by GetObjectData, and a missing name makes the getter
			// throw SerializationException.
			this.filePath			= pInfo.GetString("filePath");
			this.fileFileName		= pInfo.GetString("fileFileName");
			this.fileComplete		= pInfo.GetString("fileComplete");
			
			this.metaData_hasID3v1Tag = pInfo.GetBoolean("hasID3Tag");
			
			this.id3Title			= pInfo.GetString("id3Title");
			this.id3Artist			= pInfo.GetString("id3Artist");
			this.id3Album			= pInfo.GetString("id3Album");
			this.id3Year			= pInfo.GetInt32("id3Year");
			// The stored comment already holds its language prefix, so it bypasses the setter.
			this.setTagValue(ID3v2.COMM, pInfo.GetString("id3Comment"));
			this.id3TrackNumber		= pInfo.GetInt32("id3TrackNumber");
			this.id3Genre			= pInfo.GetInt32("id3Genre");
			
			this.id3v2CdId			= pInfo.GetString("id3v2CdId");
			this.id3v2Band			= pInfo.GetString("id3v2Band");
			this.id3v2Composer		= pInfo.GetString("id3v2Composer");
			this.id3v2Language		= pInfo.GetString("id3v2Language");
			this.id3v2LeadPerformer = pInfo.GetString("id3v2LeadPerformer");
			this.id3v2Length		= pInfo.GetInt32("id3v2Length");
			this.id3v2MediaType		= pInfo.GetString("id3v2MediaType");
			this.id3v2Size			= pInfo.GetInt32("id3v2Size");
			
			// This read comes after "hasID3Tag", so this value is the one kept.
			this.metaData_hasID3v1Tag = pInfo.GetBoolean("metaData_hasID3v1Tag");
			this.metaData_hasID3v2Tag = pInfo.GetBoolean("metaData_hasID3v2Tag");
			this.metaData_mpegFramesFileOffset = pInfo.GetInt32("metaData_mpegFramesFileOffset");
			this.metaData_mpegFramesWithPaddingFileOffset = pInfo.GetInt32("metaData_mpegFramesWithPaddingFileOffset");
			
			this.mpegBitRate		= pInfo.GetString("mpegBitRate");
			this.mpegFrequency		= (float)pInfo.GetDecimal("mpegFrequency");
			this.mpegSeconds		= pInfo.GetInt32("mpegSeconds");	
			this.mpegChannels		= pInfo.GetString("mpegChannels");
			
			// Every stored frame comes back as it was, also those that no property names.
			foreach (SerializationEntry entry in pInfo)
				if (entry.Name.StartsWith("tag.")) this.id3v2Tags[entry.Name.Substring(4)] = entry.Value;
		}
		
		/// <summary>
		/// Constructor receiving in input informations about file name
		/// </summary>
		/// <param name="path">full </param>
		public MP3(string path, string name) 
		{				
			filePath = path;
			fileFileName = name;
			// An empty path throws here. A path without a trailing separator gets one: with "/" as
			// separator, "/music" and "a.mp3" give fileComplete "/music/a.mp3".
			if (path[path.Length-1]!=Path.DirectorySeparatorChar) {
				filePath = path+Path.DirectorySeparatorChar;
			}
			fileComplete = filePath+name;
			id3v2Tags = new Hashtable();
		}
		
		public virtual string filePath {
			get { return _filePath; }
			set { _filePath = value; }
		} 
		
		public virtual string fileFileName {
			get { return _fileFileName; }
			set { _fileFileName = value; }
		} 
		
		public virtual string fileComplete {
			get { return _fileComplete; }
			set { _fileComplete = value; }
		} 	
		
		public virtual string id3Title
		{
			get { 
				return (string) (id3v2Tags[ID3v2.TIT2]==null ? "" : id3v2Tags[ID3v2.TIT2]) ;
			}
			set { 
				id3v2Tags[ID3v2.TIT2] = value;
			}
		}

		/// <summary>
		/// Reading falls back through TPE1, TPE2, TPE3, TPE4, TOPE and TCOM and returns the first
		/// one present; writing sets only TPE1. A file holding only TCOM "X" therefore reads "X"
		/// until a value is assigned.
		/// </summary>
		public virtual string id3Artist 
		{
			get 
			{
				if (id3v2Tags[ID3v2.TPE1]!=null)  return (string) id3v2Tags[ID3v2.TPE1];
				if (id3v2Tags[ID3v2.TPE2]!=null)  return (string) id3v2Tags[ID3v2.TPE2];
				if (id3v2Tags[ID3v2.TPE3]!=null)  return (string) id3v2Tags[ID3v2.TPE3];
				if (id3v2Tags[ID3v2.TPE4]!=null)  return (string) id3v2Tags[ID3v2.TPE4];
				if (id3v2Tags[ID3v2.TOPE]!=null)  return (string) id3v2Tags[ID3v2.TOPE];
				if (id3v2Tags[ID3v2.TCOM]!=null)  return (string) id3v2Tags[ID3v2.TCOM];
				return "";
			}
			set
			{
				id3v2Tags[ID3v2.TPE1] = value;
			}
		}
		
		public virtual string id3Album 
		{
			get { 
				return (string) (id3v2Tags[ID3v2.TALB]==null ? "" : id3v2Tags[ID3v2.TALB]) ;
			}
			set { 
				id3v2Tags[ID3v2.TALB] = value;
			}
		}
		
		public virtual int id3Year 
		{
			get { 
				return (int) (id3v2Tags[ID3v2.TYER]==null ? 0 : id3v2Tags[ID3v2.TYER]) ;
			}
			set { 
				id3v2Tags[ID3v2.TYER] = value;
			}
		}
		
		/// <summary>
		/// Stored comments carry the language code "eng" and a NUL before the text, so setting
		/// "Live" stores "eng", NUL, "Live"; a null or empty value stores a fixed default text
		/// instead.
		/// </summary>
		public virtual string id3Comment 
		{
			get 
			{
				// This default covers tables filled through setTagValue or the serialization
				// constructor, which bypass the setter.
				if (id3v2Tags[ID3v2.COMM]==null || id3v2Tags[ID3v2.COMM].Equals("")) 
				{
					return "eng" + (char)0 + "MP3 Smart Tagger (tagger.example)";
				} 
				else 
				{
					return (string) id3v2Tags[ID3v2.COMM];
				}
			}
			set 
			{
				if (value!=null && !"".Equals(value)) {
					id3v2Tags[ID3v2.COMM] = "eng" + (char)0 + value;
				} else {
					id3v2Tags[ID3v2.COMM] = "eng" + (char)0 + "MP3 Smart Tagger (tagger.example)";
				}
			}
		}
		
		public virtual int id3TrackNumber 
		{
			get { 
				return (int) (id3v2Tags[ID3v2.TRCK]==null ? 0 : id3v2Tags[ID3v2.TRCK]) ;
			}
			set { 
				id3v2Tags[ID3v2.TRCK] = value;
			}
		}
		
		public virtual int id3Genre 
		{
			get { 
				return (int) (id3v2Tags[ID3v2.TCON]==null ? 0 : id3v2Tags[ID3v2.TCON]) ;
			}
			set { 
				id3v2Tags[ID3v2.TCON] = value;
			}
		}
		
		/// <summary>
		/// Unlike the id3 properties, the id3v2 string getters return null for a missing frame;
		/// this one shares TPE1 with the id3Artist setter.
		/// </summary>
		public virtual string id3v2LeadPerformer 
		{
			get 
			{
				return (string) id3v2Tags[ID3v2.TPE1];
			}
			set
			{
				id3v2Tags[ID3v2.TPE1] = value;
			}
		}
		
		public virtual string id3v2Band 
		{
			get 
			{
				return (string) id3v2Tags[ID3v2.TPE2];
			}
			set
			{
				id3v2Tags[ID3v2.TPE2] = value;
			}
		}

		public virtual string id3v2Language 
		{
			get 
			{
				return (string) id3v2Tags[ID3v2.TLAN];
			}
			set
			{
				id3v2Tags[ID3v2.TLAN] = value;
			}
		}
		
		/// <summary>
		/// A missing TLEN frame reads as 0.
		/// </summary>
		public virtual int id3v2Length 
		{
			get 
			{
				return (int) (id3v2Tags[ID3v2.TLEN]==null ? 0 : id3v2Tags[ID3v2.TLEN]);
			}
			set
			{
				id3v2Tags[ID3v2.TLEN] = value;
			}
		}

		/// <summary>
		/// Same rule as id3v2Length: a missing TSIZ frame reads as 0.
		/// </summary>
		public virtual int id3v2Size 
		{
			get 
			{
				return (int) (id3v2Tags[ID3v2.TSIZ]==null ? 0 : id3v2Tags[ID3v2.TSIZ]);
			}
			set
			{
				id3v2Tags[ID3v2.TSIZ] = value;
			}
		}
		
		public virtual string id3v2MediaType 
		{
			get 
			{
				return (string) id3v2Tags[ID3v2.TMED];
			}
			set
			{
				id3v2Tags[ID3v2.TMED] = value;
			}
		}
		
		/// <summary>
		/// Shares TCOM with the last id3Artist fallback.
		/// </summary>
		public virtual string id3v2Composer 
		{
			get 
			{
				return (string) id3v2Tags[ID3v2.TCOM];
			}
			set
			{
				id3v2Tags[ID3v2.TCOM] = value;
			}
		}
		
		public virtual string id3v2CdId 
		{
			get 
			{
				return (string) id3v2Tags[ID3v2.MCDI];
			}
			set
			{
				id3v2Tags[ID3v2.MCDI] = value;
			}
		}

        /// <summary>
		/// Imposta il valore per il tag richiesto
		/// </summary>
		/// <param name="tagname">Tag ID esempio APIC</param>
		/// <param name="tagvalue">Valore del tag, il tipo del dato dipende dal tag</param>
		public void setTagValue(string tagname, object tagvalue)
		{
            // Stores any object without checks; a value of the wrong type under a frame that an
            // int property reads makes that property throw InvalidCastException.
            id3v2Tags[tagname] = tagvalue;
		}
		
		/// <summary>
		/// Restituisce il valore del tag
		/// </summary>
		/// <param name="tagname">Tag ID</param>
		/// <returns>Il valore del tag richiesto, il tipo dipende dal tag</returns>
		public object getTagValue(string tagname)
		{
			return id3v2Tags[tagname];
		}

		/// <summary>
		/// Iteratore per la tabella hash che contiene i valori dei tag
		/// Preleva un oggetto di tipo IDictionaryEnumerator dove ogni
		/// elemento è un oggetto di tipo DictionaryEntry
		/// </summary>
		/// <returns>Enumeratore per la tabella hash</returns>
		public IDictionaryEnumerator tagsIterator()
		{
			// Enumerates the live table, so changing tags during the walk invalidates the
			// enumerator.
			return id3v2Tags.GetEnumerator();
		}

		/// <summary>
		/// Reads the properties rather than the fields, so the defaults and fallbacks are what get
		/// stored; each frame of the tag table is stored too, under "tag." and its id.
		/// </summary>
		public void GetObjectData(SerializationInfo pInfo, StreamingContext pContext) 
		{
			// "hasID3Tag" repeats the v1 flag under a second name, which the serialization
			// constructor also reads.
			pInfo.AddValue("filePath", filePath);
			pInfo.AddValue("fileFileName", fileFileName);
			pInfo.AddValue("fileComplete", fileComplete);
			pInfo.AddValue("hasID3Tag", this.metaData_hasID3v1Tag);
			
			pInfo.AddValue("id3Title", id3Title);
			pInfo.AddValue("id3Artist", id3Artist);
			pInfo.AddValue("id3Album", id3Album);
			pInfo.AddValue("id3Year", id3Year);
			pInfo.AddValue("id3Comment", id3Comment);
			pInfo.AddValue("id3TrackNumber", id3TrackNumber);
			pInfo.AddValue("id3Genre", id3Genre);

			pInfo.AddValue("id3v2Band", id3v2Band);
			pInfo.AddValue("id3v2CdId", id3v2CdId);
			pInfo.AddValue("id3v2Composer", id3v2Composer);
			pInfo.AddValue("id3v2Language", id3v2Language);
			pInfo.AddValue("id3v2LeadPerformer", id3v2LeadPerformer);
			pInfo.AddValue("id3v2Length", id3v2Length);
			pInfo.AddValue("id3v2MediaType", id3v2MediaType);
			pInfo.AddValue("id3v2Size", id3v2Size);
			
			pInfo.AddValue("mpegBitRate", mpegBitRate);
			pInfo.AddValue("mpegFrequency", mpegFrequency);
			pInfo.AddValue("mpegSeconds", mpegSeconds);
			pInfo.AddValue("mpegChannels", mpegChannels);
			
			pInfo.AddValue("metaData_hasID3v1Tag", metaData_hasID3v1Tag);
			pInfo.AddValue("metaData_hasID3v2Tag", metaData_hasID3v2Tag);
			pInfo.AddValue("metaData_mpegFramesFileOffset", metaData_mpegFramesFileOffset);
			pInfo.AddValue("metaData_mpegFramesWithPaddingFileOffset", metaData_mpegFramesWithPaddingFileOffset);
			
			// The "tag." prefix keeps these names apart from the named values above, since
			// AddValue rejects a name used twice; each value must itself be serializable by the
			// formatter in use.
			foreach (DictionaryEntry tag in id3v2Tags)
				pInfo.AddValue("tag." + tag.Key, tag.Value);
		}
	}
}
