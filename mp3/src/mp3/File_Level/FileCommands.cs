namespace mp3.File_Level{

using mp3.util;
using System;
using System.IO;
using System.Windows.Forms;


    public class FileCommands
    {
        protected static System.Text.Encoding instEncoding;
        static FileCommands(){
            // Tag text is written with the system default code page, the local ANSI encoding.
            instEncoding = System.Text.Encoding.Default;

        }


        // Classic ID3 tagging
        // Http://www.id3.org/id3v2.3.0.txt
        public static bool writeMp3Tags(ref MP3 parammp3)
        {

            // String length check is below, but to minimize exceptions
            // we need to trim the data as well.
            parammp3.id3Title = parammp3.id3Title.Trim();
            parammp3.id3Artist = parammp3.id3Artist.Trim();
            parammp3.id3Album = parammp3.id3Album.Trim();


            // An ID3v1 tag is always 128 bytes: "TAG", title 30, artist 30, album 30, year 4,
            // comment 28, a zero byte, track and genre. A text field keeps at most its own number
            // of bytes, since a multi-byte code page can give more bytes than characters.
            int tagLen = 128;

            //TAG,TITLE,ARTIST,Album,Year,Comment,Genre
            byte[] Tag_Bytes = new byte[tagLen];
            byte[] tstr;

            //TAG
            tstr = instEncoding.GetBytes("TAG");

            System.Array.Copy(tstr, 0, Tag_Bytes, 0, tstr.Length);

            //TITLE
            if (parammp3.id3Title.Length > 30) {
                tstr = instEncoding.GetBytes(parammp3.id3Title.Substring(0, 30)); }
            else {
                tstr = instEncoding.GetBytes(parammp3.id3Title); }
            System.Array.Copy(tstr, 0, Tag_Bytes, 3, Math.Min(tstr.Length, 30));

            //ARTIST
            if (parammp3.id3Artist.Length > 30) {
                tstr = instEncoding.GetBytes(parammp3.id3Artist.Substring(0, 30)); }
            else {
                tstr = instEncoding.GetBytes(parammp3.id3Artist); }
            System.Array.Copy(tstr, 0, Tag_Bytes, 33, Math.Min(tstr.Length, 30));

            //ALBUM
            if (parammp3.id3Album.Length > 30) {
                tstr = instEncoding.GetBytes(parammp3.id3Album.Substring(0, 30)); }
            else {
                tstr = instEncoding.GetBytes(parammp3.id3Album); }
            System.Array.Copy(tstr, 0, Tag_Bytes, 63, Math.Min(tstr.Length, 30));

            //YEAR
            tstr = instEncoding.GetBytes(Convert.ToString(parammp3.id3Year));
            System.Array.Copy(tstr, 0, Tag_Bytes, 93, tstr.Length);

            //COMMENT
            if (parammp3.id3Comment != null) {
                string sTstr = parammp3.id3Comment;
                // Sometimes users add unprintable data to the comments
                // This leads to durtiness in the final output
                if ((sTstr.Length > 3)) {
                    // A zero at index 3 marks a leading language/descriptor prefix, which is
                    // removed so it does not show in the v1 comment.
                    if (sTstr[3] == '\0') {
                        sTstr = sTstr.Substring(4); } }
                // End Get my dirty comments out
                if (sTstr.Length > 28) {
                    tstr = instEncoding.GetBytes(sTstr.Substring(0, 28));
                } else {
                    tstr = instEncoding.GetBytes(sTstr);
                }
            }
            else {
                tstr = new byte[0];
            }
            System.Array.Copy(tstr, 0, Tag_Bytes, 97, Math.Min(tstr.Length, 28));

            //TRACK NUMBER
            Tag_Bytes[126] = Convert.ToByte(parammp3.id3TrackNumber);
            //GENRE
            try {
                Tag_Bytes[127] = Convert.ToByte(parammp3.id3Genre); }
            catch {
                Tag_Bytes[127] = 0;
            }

            FileStream myFile = null, sourceFile = null;

            //ID3v2 data
            byte[] id3v2data = null;
            // If the existing ID3v2 area is larger than 1024 bytes the new tag takes the same
            // size, so it can be written in place over the old one.
            if (parammp3.metaData_hasID3v2Tag && parammp3.metaData_mpegFramesWithPaddingFileOffset > 1024)
                id3v2data = new byte[parammp3.metaData_mpegFramesWithPaddingFileOffset];
            else
                id3v2data = new byte[1024]; //1K tag

            //Initialize header
            id3v2data[0] = (byte) 'I';
            id3v2data[1] = (byte) 'D';
            id3v2data[2] = (byte) '3';
            id3v2data[3] = 3; // version
            id3v2data[4] = 0; // revision
            id3v2data[5] = 0; // header flags

            //Set header size
            tstr = ID3v2.convertHeaderSizeToBytes(id3v2data.Length);
            id3v2data[6] = tstr[0];
            id3v2data[7] = tstr[1];
            id3v2data[8] = tstr[2];
            id3v2data[9] = tstr[3];

            System.Text.Encoding eAscii = new System.Text.ASCIIEncoding();
            System.Collections.IDictionaryEnumerator myEnum = parammp3.tagsIterator();
            int write_index = 10;

            // Stops 40 bytes before the end of the buffer, leaving room for at least a frame
            // header; the remaining bytes stay zero as padding.
            while (myEnum.MoveNext() && write_index < id3v2data.Length - 40)
            {
                string key = (string)myEnum.Key;
                object v;
                if (myEnum.Key.Equals(ID3v2.TCON))
                    v = ID3TagInfo.GetGenreName((int)myEnum.Value);
                else
                    v = myEnum.Value;
                byte[] value;
                try { value = (byte[])v; }
                catch { value = eAscii.GetBytes(v.ToString()); }
                // A value that does not fit is cut down to the space left after the 10 frame
                // header bytes and the encoding byte. Example: 1024-byte buffer, write_index 1000,
                // so at most 13 bytes are kept.
                if (value.Length > id3v2data.Length - write_index - 11)
                {
                    byte[] temp = value;
                    value = new byte[id3v2data.Length - write_index - 11];
                    System.Array.Copy(temp, 0, value, 0, id3v2data.Length - write_index - 11);
                    System.Array.Clear(temp, 0, temp.Length);

                }
                //Write tag id
                System.Array.Copy(eAscii.GetBytes(key), 0, id3v2data, write_index, 4);
                write_index += 4;

                int frmStart = write_index;
                //Set frame size
                System.Array.Copy(ID3v2.convertFrameSizeToBytes(value.Length), 0, id3v2data, write_index, 4);
                write_index += 4;
                //Zero frame flags
                id3v2data[write_index + 0] = 0; id3v2data[write_index + 1] = 0;

                write_index += 2;
                //Write text frame encoding
                if (key.StartsWith("T") || key.Equals(ID3v2.WXXX) || key.Equals(ID3v2.IPLS) || key.Equals(ID3v2.COMM))
                {
                    id3v2data[write_index++] = 0x00;
                    System.Array.Copy(ID3v2.convertFrameSizeToBytes(value.Length + 1), 0, id3v2data, frmStart, 4);
                }
                System.Array.Copy(value, 0, id3v2data, write_index, value.Length);
                write_index += value.Length;

            }

            //Set header size
            tstr = ID3v2.convertHeaderSizeToBytes(write_index - 10);
            id3v2data[6] = tstr[0];
            id3v2data[7] = tstr[1];
            id3v2data[8] = tstr[2];
            id3v2data[9] = tstr[3];

            while (true)
            {
                try
                {
                    // Writes in place only when an old tag exists and the new one fits within its
                    // area; otherwise a .new copy is made holding the tag and then the original
                    // file without its old tag area.
                    if (parammp3.metaData_hasID3v2Tag && !(write_index > parammp3.metaData_mpegFramesWithPaddingFileOffset))
                        myFile = new FileStream(parammp3.fileComplete, FileMode.Open, FileAccess.ReadWrite, FileShare.Read, 4096);
                    else
                        myFile = File.Create(parammp3.fileComplete + ".new", 4096);

                    myFile.Seek(0, SeekOrigin.Begin);
                    // In place, it writes exactly the old area length so the audio frames that
                    // follow stay where they are.
                    myFile.Write(id3v2data, 0, !parammp3.metaData_hasID3v2Tag || write_index > parammp3.metaData_mpegFramesWithPaddingFileOffset ? id3v2data.Length : parammp3.metaData_mpegFramesWithPaddingFileOffset);
                    // When a tag existed but the new one did not fit, the audio after the old tag
                    // area is copied behind the new tag.
                    if (!parammp3.metaData_hasID3v2Tag || write_index > parammp3.metaData_mpegFramesWithPaddingFileOffset) //Copy it
                    {
                        int read = 0; byte[] buffer = new byte[4096];
                        sourceFile = new FileStream(parammp3.fileComplete, FileMode.Open, FileAccess.Read, FileShare.Read, 4096);
                        if (parammp3.metaData_hasID3v2Tag) sourceFile.Seek(parammp3.metaData_mpegFramesWithPaddingFileOffset, SeekOrigin.Begin);
                        while (((read = sourceFile.Read(buffer, 0, 4096))) > 0) myFile.Write(buffer, 0, read);
                        myFile.Close();
                        sourceFile.Close();

                        // The original is replaced only after the copy has finished and both
                        // streams are closed.
                        File.Delete(parammp3.fileComplete);
                        File.Move(parammp3.fileComplete + ".new", parammp3.fileComplete);
                    }
                    else myFile.Close();
                    parammp3.metaData_hasID3v2Tag = true;
                }
                catch (Exception e)
                {
                    // The streams are closed so that a retry can open the file again.
                    if (myFile != null) myFile.Close();
                    if (sourceFile != null) sourceFile.Close();
                    Log.GetLogger().Write("Error adding ID3 tag v.2 to " + parammp3.fileComplete, e);
                    DialogResult r = MessageBox.Show("Unable to access:\r\n" + parammp3.fileComplete + "\r\nIs it read only or already open?", "Unable to Access File", MessageBoxButtons.AbortRetryIgnore);
                    // Retry goes back to the top and repeats both the v2 and the v1 writes; Ignore
                    // goes on to the v1 write.
                    if (r == DialogResult.Retry) continue;
                    if (r == DialogResult.Abort) throw e;
                }

                try
                {
                    myFile = new FileStream(parammp3.fileComplete, FileMode.Open, FileAccess.ReadWrite);

                    //We need to check whether an ID3v1 tag already exists
                    byte[] tagStart = new byte[3];
                    // Checks the last 128 bytes for "TAG" so an existing v1 tag is overwritten
                    // instead of a second one being added.
                    myFile.Seek(-tagLen, SeekOrigin.End);
                    myFile.Read(tagStart, 0, 3);
                    bool hasID3 = (tagStart[0] == 'T') && (tagStart[1] == 'A') && (tagStart[2] == 'G');
                    if (hasID3) myFile.Seek(-tagLen, SeekOrigin.End);
                    else myFile.Seek(0, SeekOrigin.End);

                    //Write id3v1 tag
                    myFile.Write(Tag_Bytes, 0, tagLen);
                    myFile.Close();
                    parammp3.metaData_hasID3v1Tag = true;
                }
                catch (Exception e)
                {
                    if (myFile != null) myFile.Close();
                    Log.GetLogger().Write("Error adding ID3 tag v.1 to " + parammp3.fileComplete, e);
                    DialogResult r = MessageBox.Show("Unable to access:\r\n" + parammp3.fileComplete + "\r\nIs it read only or already open?", "Unable to Access File", MessageBoxButtons.AbortRetryIgnore);
                    if (r == DialogResult.Retry) continue;
                    if (r == DialogResult.Abort) throw e;
                }
                break;

            }

            return true;
        } //end writeMp3Tags()


        public static void deletemp3(string pFileName) {
            File.Delete(pFileName);
        }// End deletemp3()

        public static void DeleteID3v2Tag(MP3 amp3) {
            if (amp3.metaData_hasID3v2Tag) {
                FileStream myFile = null;
                try
                {
                    myFile = new FileStream(amp3.fileComplete, FileMode.Open, FileAccess.Write);
                    // Overwrites the tag area with zeros in place; the file keeps its length and
                    // the tag bytes are not removed.
                    int length = amp3.metaData_mpegFramesFileOffset;
                    byte[] tagStart = new byte[length];
                    myFile.Seek(0, SeekOrigin.Begin);
                    myFile.Write(tagStart, 0, length);
                    myFile.Close();
                }
                catch {
                    if (myFile != null) myFile.Close();
                    MessageBox.Show("Unable to access:\r\n" + amp3.fileComplete + "\r\nIs it read only or already open?", "Unable to Access File");
                }
            }
        }


        public static bool renameFile(string pOldFileName, string pNewFileName) {
            bool ok = false;
            // The folder is the part before the platform's last directory separator.
            string sFolder = Path.GetDirectoryName(pNewFileName);
            try {
                if (!System.IO.Directory.Exists(sFolder))
                  System.IO.Directory.CreateDirectory(sFolder);
                File.Move(pOldFileName, pNewFileName); 
                ok = true;
            } catch (Exception){}

            return ok;
        }





        private static void removeNonPrintableCharacters( ref String pString ){
            // Cuts the string at its first NUL character; an empty result is returned when the
            // string starts with a NUL.
            int index = pString.IndexOf((char) 0);
            if(index == 0){
                pString = "";
                return;
            }
            if(index > -1){
                pString = pString.Substring(0, index);
            }

        }


    }
}
