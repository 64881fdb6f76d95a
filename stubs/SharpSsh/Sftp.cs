// A stand-in for the SharpSSH library's Tamir.SharpSsh.Sftp class, built over SSH.NET's
// SftpClient. It has only the members that QuaneFen's Task (UploadSftp) calls.
using System;
using System.Collections;
using System.IO;
using Renci.SshNet;
using Renci.SshNet.Sftp;

namespace Tamir.SharpSsh
{
    /// <summary>
    /// Reports upload progress: the local source, the remote destination, the bytes sent so far,
    /// the file's total size and a short message.
    /// </summary>
    public delegate void FileTransferEvent(string src, string dst, int transferredBytes, int totalBytes, string message);

    /// <summary>
    /// An SFTP session to one host, logged in with a user name and password.
    /// </summary>
    public class Sftp
    {
        private readonly string _host;
        private readonly string _user;
        private readonly string _password;
        private SftpClient _client;

        /// <summary>Raised as bytes of a Put go to the server.</summary>
        public event FileTransferEvent OnTransferProgress;

        public Sftp(string host, string user, string password)
        {
            _host = host;
            _user = user;
            _password = password;
        }

        /// <summary>Opens the connection and logs in.</summary>
        public void Connect(int port)
        {
            var client = new SftpClient(_host, port, _user, _password);
            try
            {
                client.Connect();
            }
            catch
            {
                client.Dispose();
                throw;
            }
            _client = client;
        }

        /// <summary>
        /// The names (not full paths) of the entries in a remote folder, "." and ".." left out.
        /// An empty path means the login folder; a path without a leading slash is taken from it.
        /// </summary>
        public ArrayList GetFileList(string path)
        {
            var names = new ArrayList();
            foreach (ISftpFile entry in Client.ListDirectory(RemoteFolder(path)))
            {
                if (entry.Name == "." || entry.Name == "..")
                    continue;
                names.Add(entry.Name);
            }
            return names;
        }

        /// <summary>
        /// Uploads a local file into a remote folder under the local file's name, replacing a file of
        /// that name. OnTransferProgress is raised with rising byte counts as the bytes go.
        /// </summary>
        public void Put(string localFile, string remoteFolder)
        {
            string name = LocalFileName(localFile);
            string folder = remoteFolder ?? "";
            string remoteFile = folder.Length == 0 ? name : (folder.EndsWith("/") ? folder + name : folder + "/" + name);

            using (var input = File.OpenRead(localFile))
            {
                int total = ToInt(input.Length);
                // SSH.NET calls back on pool threads, possibly out of order, so only rising counts go on.
                var gate = new object();
                ulong reported = 0;
                Client.UploadFile(input, remoteFile, true, delegate(ulong sent)
                {
                    lock (gate)
                    {
                        if (sent <= reported)
                            return;
                        reported = sent;
                        var handler = OnTransferProgress;
                        if (handler != null)
                            handler(localFile, remoteFile, ToInt((long)sent), total, "Uploading");
                    }
                });
            }
        }

        /// <summary>Closes the connection.</summary>
        public void Close()
        {
            if (_client == null)
                return;
            _client.Disconnect();
            _client.Dispose();
            _client = null;
        }

        private SftpClient Client
        {
            get
            {
                if (_client == null)
                    throw new InvalidOperationException("The SFTP session is not connected.");
                return _client;
            }
        }

        private static int ToInt(long value)
        {
            return value > int.MaxValue ? int.MaxValue : (int)value;
        }

        private static string RemoteFolder(string path)
        {
            return string.IsNullOrEmpty(path) ? "." : path;
        }

        // The part after the last slash or backslash, so a Windows-style path names the same file
        // under Mono too.
        private static string LocalFileName(string localFile)
        {
            int cut = localFile.LastIndexOfAny(new[] { '/', '\\' });
            return cut < 0 ? localFile : localFile.Substring(cut + 1);
        }
    }
}
