/*
 * Defines two plain data holders with public fields. Grab carries url, description, title, id and
 * date strings, and its constructors fill a growing subset of them. UploadInfo carries
 * credentials, target location, server, port, length, prefix settings, encoding and a local file
 * path. Each of its constructors passes its arguments, plus defaults for the ones it lacks, to one
 * shared SetInfo, so every field is set in one place. ToString then renders the settings as text,
 * one field per line.
 */
using System;
using System.Text;

namespace QuaneFen {
    public class Grab {
        public string url;
        public string description;
        public string title;

        public string date;
        public string id;

        /// <summary>
        /// Leaves every field null, so callers fill them directly.
        /// </summary>
        public Grab() { }

        public Grab(string Url) {
            this.url = Url;
        }

        public Grab(string Url, string Description, string Title) {
            this.url = Url;
            this.description = Description;
            this.title = Title;
        }

        /// <summary>
        /// ID comes before Date in the argument order, which is the reverse of the field order
        /// above.
        /// </summary>
        public Grab(string Url, string Description, string Title, string ID, string Date) {
            this.url = Url;
            this.description = Description;
            this.title = Title;
            this.id = ID;
            this.date = Date;
        }
    }

    public class UploadInfo {
        public string Username;
        public string Password;

        public string Path;
        public string Url;

        public string Server;
        public int Port;
        
        public int Length;
        public bool AddPrefix;
        public string Prefix;

        public System.Text.Encoding Encode;

        public string LocalFile;

        public string SftpNewPath;

        /// <summary>
        /// Sets only credentials and local file: Path, Url, Server and Prefix are null, Port and
        /// Length are 0, AddPrefix is false, and Encode is UTF-8.
        /// </summary>
        public UploadInfo(string Username, string Password, string LocalFile) {
            SetInfo(Username, Password, null, null, null, 0, 0, false, null, Encoding.UTF8, LocalFile);
        }

        /// <summary>
        /// Differs from the next constructor only in that Port is always passed as 0.
        /// </summary>
        public UploadInfo(string Username, string Password, string Path, string Url, string Server, int Length, bool AddPrefix, string Prefix, string LocalFile)
        {
            SetInfo(Username, Password, Path, Url, Server, 0, Length, AddPrefix, Prefix, Encoding.UTF8, LocalFile);
        }

        public UploadInfo(string Username, string Password, string Path, string Url, string Server, int Port, int Length, bool AddPrefix, string Prefix, string LocalFile)
        {
            SetInfo(Username, Password, Path, Url, Server, Port, Length, AddPrefix, Prefix, Encoding.UTF8, LocalFile);
        }

        /// <summary>
        /// Server stays null and Port 0.
        /// </summary>
        public UploadInfo(string Username, string Password, string Path, string Url, int Length, bool AddPrefix, string Prefix, string LocalFile)
        {
            SetInfo(Username, Password, Path, Url, null, 0, Length, AddPrefix, Prefix, Encoding.UTF8, LocalFile);
        }

        /// <summary>
        /// APIKey is stored in Password and Container in Path, while Url and Server are null; this
        /// is the only constructor that lets the caller choose the encoding.
        /// </summary>
        public UploadInfo(string Username, string APIKey, string Container, int Length, bool AddPrefix, string Prefix, System.Text.Encoding Encode, string LocalFile)
        {
            SetInfo(Username, APIKey, Container, null, null, 0, Length, AddPrefix, Prefix, Encode, LocalFile);
        }
        

        #region base class


        /// <summary>
        /// Assigns every field except SftpNewPath, which no constructor sets and so stays null
        /// until a caller writes it.
        /// </summary>
        private void SetInfo(string Username, string Password, string Path, string Url, string Server, int Port, int Length, bool AddPrefix, string Prefix, Encoding Encode, string LocalFile)
        {
            this.Username = Username;
            this.Password = Password;

            this.Path = Path;
            this.Url = Url;

            this.Server = Server;
            this.Port = Port;

            this.Length = Length;
            this.AddPrefix = AddPrefix;
            this.Prefix = Prefix;

            this.Encode = Encode;

            this.LocalFile = LocalFile;
        }

        #endregion
        #region Overrides
        /// <summary>
        /// Emits one "Name: value\n" line per field, with null strings and a null Encode shown as
        /// the literal null, so Port 0 becomes "Port: 0" and a missing Url becomes "Url: null".
        /// </summary>
        public override string ToString()
        {
            try
            {
                return
                    "Username: " + (Username ?? "null") + "\n" +
                    "Password: " + (Password ?? "null") + "\n" +
                    "Path: " + (Path ?? "null") + "\n" +
                    "Url: " + (Url ?? "null") + "\n" + 
                    "Server: " + (Server ?? "null") + "\n" +
                    "Port: " + Port.ToString() + "\n" +
                    "Length: " + Length.ToString() + "\n" +
                    "Add Prefix: " + AddPrefix.ToString() + "\n" +
                    "Prefix: " + (Prefix ?? "null") + "\n" +
                    "Encoding: " + (Encode != null ? Encode.ToString() : "null") + "\n" +
                    "LocalFile: " + (LocalFile ?? "null") + "\n";
            }
            catch (Exception)
            {
                // If building the text throws, the whole result is the literal string null.
                return "null";
            }
        }
        #endregion

    }
}
