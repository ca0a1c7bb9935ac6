/*
 * Adds a two-way placeholder language such as "%N - %T" on top of the inherited tag properties.
 * GetID3TagFromString escapes a format, ranks its placeholders by position with ScanFormat, turns
 * it into a start-anchored regex with ReplacePlaceHolder, and copies each captured group into the
 * matching property. Rename goes the other way: it fills the placeholders from the properties to
 * build and apply a new file name. Groups pair with placeholders because every pattern fragment
 * holds exactly one capture group.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
namespace mp3
{
	public class ID3TagInfo : MP3
	{
		/// <summary>
		/// Each placeholder is "%" plus one letter, and Rename treats any "%" left after
		/// substitution as an unfilled placeholder.
		/// </summary>
		public static string TITLE        = "%T";
		public static string TRACK_NUMBER = "%N";
		public static string ARTIST       = "%S";
		public static string ALBUM        = "%A";
		public static string YEAR         = "%Y";
		public static string GENRE        = "%G";
		public static string SKIP         = "%J";

		/// <summary>
		/// An entry's position is its numeric genre id as held in id3Genre, so order matters:
		/// "Rock" is 17 and "Pop" is 13.
		/// </summary>
		public static string[] genre_names =
			{
				"Blues",
				"Classic Rock",
				"Country",
				"Dance",
				"Disco",
				"Funk",
				"Grunge",
				"Hip-Hop",
				"Jazz",
				"Metal",
				"New Age",
				"Oldies",
				"Other",
				"Pop",
				"R&B",
				"Rap",
				"Reggae",
				"Rock",
				"Techno",
				"Industrial",
				"Alternative",
				"Ska",
				"Death Metal",
				"Pranks",
				"Soundtrack",
				"Euro-Techno",
				"Ambient",
				"Trip-Hop",
				"Vocal",
				"Jazz+Funk",
				"Fusion",
				"Trance",
				"Classical",
				"Instrumental",
				"Acid",
				"House",
				"Game",
				"Sound Clip",
				"Gospel",
				"Noise",
				"Alt. Rock",
				"Bass",
				"Soul",
				"Punk",
				"Space",
				"Meditative",
				"Instrumental Pop",
				"Instrumental Rock",
				"Ethnic",
				"Gothic",
				"Darkwave",
				"Techno-Industrial",
				"Electronic",
				"Pop-Folk",
				"Eurodance",
				"Dream",
				"Southern Rock",
				"Comedy",
				"Cult",
				"Gangsta Rap",
				"Top 40",
				"Christian Rap",
				"Pop/Funk",
				"Jungle",
				"Native American",
				"Cabaret",
				"New Wave",
				"Psychedelic",
				"Rave",
				"Showtunes",
				"Trailer",
				"Lo-Fi",
				"Tribal",
				"Acid Punk",
				"Acid Jazz",
				"Polka",
				"Retro",
				"Musical",
				"Rock & Roll",
				"Hard Rock",
				"Folk",
				"Folk/Rock",
				"National Folk",
				"Swing",
				"Fast-Fusion",
				"Bebob",
				"Latin",
				"Revival",
				"Celtic",
				"Bluegrass",
				"Avantgarde",
				"Gothic Rock",
				"Progressive Rock",
				"Psychedelic Rock",
				"Symphonic Rock",
				"Slow Rock",
				"Big Band",
				"Chorus",
				"Easy Listening",
				"Acoustic",
				"Humour",
				"Speech",
				"Chanson",
				"Opera",
				"Chamber Music",
				"Sonata",
				"Symphony",
				"Booty Bass",
				"Primus",
				"Porn Groove",
				"Satire",
				"Slow Jam",
				"Club",
				"Tango",
				"Samba",
				"Folklore",
				"Ballad",
				"Power Ballad",
				"Rhythmic Soul",
				"Freestyle",
				"Duet",
				"Punk Rock",
				"Drum Solo",
				"A Cappella",
				"Euro-House",
				"Dance Hall",
				"Goa",
				"Drum & Bass",
				"Club-House",
				"Hardcore",
				"Terror",
				"Indie",
				"BritPop",
				"Negerpunk",
				"Polsk Punk",
				"Beat",
				"Christian Gangsta Rap",
				"Heavy Metal",
				"Black Metal",
				"Crossover",
				"Contemporary Christian",
				"Christian Rock",
				"Merengue",
				"Salsa",
				"Thrash Metal",
				"Anime",
				"JPop",
				"Synthpop" };

		protected static Hashtable PlaceHolderToPattern = null;

		/// <summary>
		/// Each fragment has exactly one capturing group, which keeps the regex groups in step with
		/// ScanFormat's ranking; only the SKIP fragment may match nothing.
		/// </summary>
		static ID3TagInfo()
		{
            //Metodo statico

			// String that contain the string not duobleQuote
			string singleCap = @"([\d\w\s\'\;\^\!\?*\[\]\)\(\,\.\{\}\#\@\~\€\-\&À-Üà-ü_]+)";

			// String that can be empty
			string singleCapCanBeEmpty = @"([\d\w\s\'\;\^\!\?*\[\]\)\(\,\.\{\}\#\@\~\€\-\&À-Üà-ü_]*)";			
			
			//In case of numbers
			string numbers = @"(\d+)";
			
			// in case of Genre
			string wordCharacters = @"([\w\s]+)";
			
			PlaceHolderToPattern = new Hashtable();
			PlaceHolderToPattern[TITLE]        = singleCap;
			PlaceHolderToPattern[TRACK_NUMBER] = numbers;
			PlaceHolderToPattern[ARTIST]       = singleCap;
			PlaceHolderToPattern[ALBUM]        = singleCap;
			PlaceHolderToPattern[YEAR]         = numbers;
			PlaceHolderToPattern[GENRE]        = wordCharacters;
			PlaceHolderToPattern[SKIP]         = singleCapCanBeEmpty; 
        }

		protected Hashtable tags = null;

		public ID3TagInfo(string filepath, string filename): base(filepath, filename)
		{
           Init();
        }

		/// <summary>
		/// Throws when info does not fit format; otherwise only the fields whose placeholders occur
		/// are overwritten. Example: format "%N - %T" with info "07 - Intro" gives track 7 and
		/// title "Intro".
		/// </summary>
		public void GetID3TagFromString(string info, string format)
		{
			// Escaping comes first so that ScanFormat's positions refer to the string that becomes
			// the regex, and literal parentheses become \( without adding groups.
			format = EscapeChars(format);
            // Keys are character positions, so GetByIndex walks the placeholders left to right,
            // the same order as the regex groups.
            SortedList rankedExpr = new SortedList();
            ScanFormat(format, rankedExpr);
			string expr = ReplacePlaceHolder(format);
			Regex regex = new Regex(expr);
            
			if (regex.IsMatch(info)) {
                		
                metaData_hasID3v1Tag = true;// controllo standard
				GroupCollection g = regex.Match(info).Groups; 
				object placeholder = null, val = null;

				// Group 0 is the whole match, hence the i-1; SKIP entries fall through every
				// branch below and their text is dropped.
				for (int i = 1; i < g.Count; i++) {
					placeholder = rankedExpr.GetByIndex(i-1);
					val = g[i].Value;
					if (GENRE.Equals(placeholder)) { //Coversione da string a int
						try {
							val = GetGenreId((string)val);
						} catch (Exception) {
							val = GetGenreId("Pop");
						}
						id3Genre = (int) val;
					} else if (TRACK_NUMBER.Equals(placeholder) ||
						YEAR.Equals(placeholder)) { 
						//Conversione da string a int
						try {
							// The pattern admits only digits, so parsing fails only past int
							// range, e.g. "99999999999", which stores 0.
							val = int.Parse((string)val);
						} catch (Exception) {
							val = 0;
						}
						if (TRACK_NUMBER.Equals(placeholder)) {
							id3TrackNumber = (int) val;
						} else {
							id3Year = (int) val;
						}
					} else if (placeholder.ToString().StartsWith(ALBUM)) {
						id3Album = (string) val;
					} else if (placeholder.ToString().StartsWith(ARTIST)) {
						id3Artist = (string) val;
					} else if (placeholder.ToString().StartsWith(TITLE)) {id3Title = (string) val;
					} else if (placeholder.Equals(YEAR)) {
						id3Year = (int) val;
					}
				}
			} else {
				throw new Exception(String.Format("The string '{0}' doesn't match the format '{1}'", 
					info, format));
		    }
        }
		
		/// <summary>
		/// Backslash is doubled first so the backslashes added afterwards stay single: "a.b(1)"
		/// becomes "a\.b\(1\)". "%", "-" and spaces pass through unchanged for the later steps.
		/// </summary>
		private string EscapeChars(string s)
		{
			s = s.Replace(@"\", @"\\");
			s = s.Replace(".", @"\.");
			s = s.Replace("$", @"\$");
			s = s.Replace("^", @"\^");
			s = s.Replace("{", @"\{");
			s = s.Replace("[", @"\[");
			s = s.Replace("(", @"\(");
			s = s.Replace("|", @"\|");
			s = s.Replace(")", @"\)");
			s = s.Replace("*", @"\*");
			s = s.Replace("+", @"\+");
			s = s.Replace("?", @"\?");
			return s;
		}
		/// <summary>
		/// Repeats of TITLE, ARTIST, ALBUM and SKIP get a running number, so "%T - %T" yields {0:
		/// "%T", 5: "%T1"}; TRACK_NUMBER, YEAR and GENRE are recorded at their first position only.
		/// </summary>
		private void ScanFormat(string format, SortedList list)
		{
			int index = -1,	length = format.Length, count = -1;
		    // Gestione Title
			while (++index < length && (index = format.IndexOf(TITLE, index)) != -1) {
				if (++count == 0) {
				  list.Add(index, TITLE);
				} else {
				  list.Add(index, TITLE+count);
				}
			}
			// Gestione Track Number
			index = format.IndexOf(TRACK_NUMBER);
			if (index!=-1) list.Add(index, TRACK_NUMBER);
            // Gestiione Artist
			count = -1; index = -1;
			while (++index < length && (index = format.IndexOf(ARTIST, index)) != -1) {
				if (++count == 0) {
					list.Add(index, ARTIST);
				} else {
					list.Add(index, ARTIST+count);
				}
			}
			// Gestione Album
			count = -1; index = -1;
			while (++index < length && (index = format.IndexOf(ALBUM, index)) != -1) {
				if (++count == 0) {
					list.Add(index, ALBUM);
				} else {
					list.Add(index, ALBUM+count);
				}
			}
			// Gestione Anno
			index = format.IndexOf(YEAR);
		    if (index!=-1) list.Add(index, YEAR);
			
			// Gestione Genere
			index = format.IndexOf(GENRE);
		    if (index!=-1) list.Add(index, GENRE);
			
			// Gestione skiip
			count = -1; index = -1;
			while (++index < length && (index = format.IndexOf(SKIP, index)) != -1) {
				if (++count == 0) {
					list.Add(index, SKIP);
				} else {
					list.Add(index, SKIP + count);
				}
			}
        }

		/// <summary>
		/// For "%N  %T" the result is "^(\d+)\s+" followed by the title fragment: a start anchor,
		/// then the fragments, then \s+ for every run of spaces, so the input may use any amount of
		/// whitespace there.
		/// </summary>
		private string ReplacePlaceHolder(string format)
		{
			StringBuilder expression = new StringBuilder("^");
			expression.Append(format);            
			expression.Replace(TITLE,        (string)PlaceHolderToPattern[TITLE]);
			expression.Replace(TRACK_NUMBER, (string)PlaceHolderToPattern[TRACK_NUMBER]);
			expression.Replace(ARTIST,       (string)PlaceHolderToPattern[ARTIST]);
			expression.Replace(ALBUM,        (string)PlaceHolderToPattern[ALBUM]);
			expression.Replace(YEAR,         (string)PlaceHolderToPattern[YEAR]);
			expression.Replace(GENRE,        (string)PlaceHolderToPattern[GENRE]);
			expression.Replace(SKIP,         (string)PlaceHolderToPattern[SKIP]);

			int index = -1, adjacent = -1;
			// Trimming guarantees that no space is last, so the inner scan always reaches a
			// non-space before the end of the string.
			string expr = expression.ToString().Trim();
			int length = expr.Length;
			while ((index=expr.IndexOf(" "))!=-1) {
				adjacent = index;
                while (expr[++adjacent]==' ');
				expr = expr.Substring(0, index) + @"\s+" + expr.Substring(adjacent);
			}
			return expr;
		}

      private void Init()
        {
            tags = new Hashtable();
            tags.Add(TITLE, "");
            tags.Add(TRACK_NUMBER, "");
            tags.Add(ARTIST, "");
            tags.Add(ALBUM, "");
            tags.Add(YEAR, "0");
            tags.Add(GENRE, "0");
            tags.Add(SKIP, "");
            metaData_hasID3v1Tag = true;
        }
		
		/// <summary>
		/// Returns false without touching the file when a "%" survives substitution, as with SKIP,
		/// an unknown placeholder, or a "%" in a tag value or the folder; errors from File.Move
		/// reach the caller.
		/// </summary>
		public bool Rename(string format)
		{
            bool retvalue = true;
			try {
				string oldfile = fileComplete;
				string newfile = filePath + format + ".mp3";
				// Track numbers below 10 get a leading zero: 7 becomes "07", and 12 stays "12".
				newfile = newfile.Replace(TRACK_NUMBER, (id3TrackNumber<10 ? "0" + id3TrackNumber : id3TrackNumber.ToString()));
				newfile = newfile.Replace(TITLE, ToFileNamePart(id3Title));
				newfile = newfile.Replace(ARTIST, ToFileNamePart(id3Artist));
				newfile = newfile.Replace(ALBUM, ToFileNamePart(id3Album));
				newfile = newfile.Replace(YEAR, id3Year.ToString());
				newfile = newfile.Replace(GENRE, ToFileNamePart(GetGenreName(id3Genre)));
				// Controllo per eliminare i caratteri di sistema se non riesce a sostituirli
				if (newfile.IndexOf(@"%")==-1) {
					// A new path equal to the current one skips the clash check.
					if (newfile != oldfile && System.IO.File.Exists(newfile)) {
						// A name that is already taken by another file gets "[2]" before the
						// extension; a second clash is not checked.
						newfile = newfile.Replace(".mp3", "[2].mp3");
					}
					System.IO.File.Move(oldfile, newfile);
					fileFileName = System.IO.Path.GetFileName(newfile);
				} else {
					// Si è verificato un errore
					retvalue = false;
				}
		    } catch(Exception ex) {
				throw ex;
			}
			return retvalue;
		}

		/// <summary>
		/// Null and empty values pass through. Characters the platform forbids in file names become
		/// "_", and an all-dots value such as ".." becomes "__" so it cannot name the current or
		/// parent folder.
		/// </summary>
		private static string ToFileNamePart(string value)
		{
			if (value == null || value.Length == 0) return value;
			foreach (char c in System.IO.Path.GetInvalidFileNameChars()) {
				value = value.Replace(c, '_');
			}
			if (value.Trim('.').Length == 0) {
				value = value.Replace('.', '_');
			}
			return value;
		}

		/// <summary>
		/// Upper-casing both sides makes the match ignore case, so "rock" returns 17. An unknown
		/// name returns 0, the id of "Blues", and a null name throws.
		/// </summary>
		public static int GetGenreId(string genre)
		{
			int n = 0;
			genre = genre.ToUpper();
			for (int i=0; i<genre_names.Length; i++) {
				if (genre_names[i].ToUpper()==genre) {
					n = i;
					break;
				}
			}
			return n;
        }

		/// <summary>
		/// Ids outside the table, negative or past its end, give an empty string.
		/// </summary>
		public static string GetGenreName(int id)
		{
            return (id >= 0 && id < genre_names.Length) ? genre_names[id] : "";
		}

		public override string ToString()
		{
			return string.Format(
				"Track:{0}, Title:{1}, Album:{2}, Author:{3}, Genre:{4}, Year:{5}, Filename:{6}",
				id3TrackNumber, id3Title, id3Album, id3Artist, GetGenreName(id3Genre), 
				id3Year, fileFileName);
		}		

        /// <summary>
        /// Copies the placeholder table and the tag values into the clone.
        /// </summary>
        public ID3TagInfo Clone()
        {
            // filePath already ends with the separator, so the base constructor adds none;
            // Hashtable.Clone is shallow, so reference values in the tables stay shared with the
            // source.
            ID3TagInfo clone = new ID3TagInfo(filePath, fileFileName);
            clone.tags = (Hashtable) tags.Clone();
            clone.id3v2Tags = (Hashtable) id3v2Tags.Clone();
            return clone;
        }
	}
}
