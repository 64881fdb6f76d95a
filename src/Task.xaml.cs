/*
 * Runs one upload job on a thread-pool thread and reports its outcome through events raised on the
 * context that was current when Start ran. Start picks a worker method by UploadOption and invokes
 * it asynchronously, passing an AsyncOperation for marshalling and an AsyncContext for
 * cancellation. Each worker posts progress, polls IsCancelling between steps or chunks, and leaves
 * its result in LastGrab, or in LastError with _TaskFailed set. TaskCompletedCallback then clears
 * the running state and posts one of the cancelled, failed or completed events. The zip path
 * compresses Files first and then runs the worker of the configured upload option on the same
 * thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using QuaneFen.Properties;
using Tamir.SharpSsh;

namespace QuaneFen
{
    /// <summary>
    /// A Task runs one job at a time; once the completion callback has cleared the running flag,
    /// Start may be called again on the same instance.
    /// </summary>
    class Task
    {
        /// <summary>
        /// Holds the session opened by UploadSftp; it is public and stays set after the run ends.
        /// </summary>
        public Sftp sftpClient = null;

        /// <summary>
        /// Every worker shares this signature; cancelled reports whether the worker stopped because
        /// of a cancel request, and the completion callback reads that value from EndInvoke.
        /// </summary>
        public delegate void TaskWorkerDelegate(AsyncOperation async, AsyncContext asyncContext, out bool cancelled);

        /// <summary>
        /// ZipFiles replaces this with the info for the archive, and UploadSftp rewrites its
        /// LocalFile.
        /// </summary>
        public UploadInfo Info;

        /// <summary>
        /// Guarded by _sync; Start sets it after the worker is queued and the completion callback
        /// clears it.
        /// </summary>
        private bool _TaskIsRunning = false;
        /// <summary>
        /// A worker sets this when the job ends without a result; the callback reads it to choose
        /// the failed event over the completed one.
        /// </summary>
        private bool _TaskFailed = false;

        /// <summary>
        /// Kept only while a run is active, so that CancelAsync can reach the context the worker
        /// polls; null means there is nothing to cancel.
        /// </summary>
        private AsyncContext _TaskContext = null;

        private readonly object _sync = new object();

        public Task(UploadInfo Info, UploadOption UploadOption)
        {
            this.Info = Info;
            this.UploadOption = UploadOption;
        }

        /// <summary>
        /// Posting through async runs the handler on the captured context. If posting throws, for
        /// instance after the operation has been completed, the exception goes to LastError and
        /// TaskError is raised directly on the worker thread instead.
        /// </summary>
        private void RaiseProgressChanged(int progress, string message, AsyncOperation async)
        {
            try
            {
                var info = new TaskProgressChangedEventArgs(progress, message, null);
                async.Post(e => this.OnTaskProgressChanged((TaskProgressChangedEventArgs)e), info);
            }
            catch (Exception ex)
            {
                LastError = ex;
                OnTaskError(new TaskCompletedEventArgs(ex, false, null, null));
            }
        }

        public Exception LastError { get; private set; }
        public UploadOption UploadOption { get; private set; }
        /// <summary>
        /// The byte counts are doubles, so SentBytes / TotalBytes in the percent formula divides
        /// without truncation.
        /// </summary>
        public double TotalBytes { get; private set; }
        public double SentBytes { get; private set; }
        public double Progress { get; private set; }
        public Grab LastGrab { get; private set; }
        /// <summary>
        /// Must be set before a ZipFiles run; each path becomes one archive entry.
        /// </summary>
        public IList<string> Files { get; set; }
        /// <summary>
        /// Mirrors _TaskIsRunning: true from the moment Start queues the worker until the
        /// completion callback runs.
        /// </summary>
        public bool IsBusy
        {
            get { return _TaskIsRunning; }
        }

        /// <summary>
        /// Does nothing when no run is active. Otherwise it only requests cancellation, which the
        /// worker notices at its next IsCancelling check, so the outcome still arrives through the
        /// completion callback.
        /// </summary>
        public void CancelAsync()
        {
            lock (_sync) { if (_TaskContext != null) { _TaskContext.Cancel(); } }
        }

        /// <summary>
        /// The outcome and progress events are posted to the context captured by Start; TaskError,
        /// raised by Start or by a failed progress post, runs directly on the thread where the
        /// error occurred.
        /// </summary>
        public event EventHandler<TaskCompletedEventArgs> TaskCompleted;
        public event EventHandler<TaskCompletedEventArgs> TaskCancelled;
        public event EventHandler<TaskCompletedEventArgs> TaskFailed;
        public event EventHandler<TaskCompletedEventArgs> TaskError;
        public event EventHandler<TaskProgressChangedEventArgs> TaskProgressChanged;

        protected virtual void OnTaskCompleted(TaskCompletedEventArgs e)
        { if (TaskCompleted != null) { TaskCompleted(this, e); } }

        protected virtual void OnTaskCancelled(TaskCompletedEventArgs e)
        { if (TaskCancelled != null) { TaskCancelled(this, e); } }

        protected virtual void OnTaskFailed(TaskCompletedEventArgs e)
        {
            if (TaskFailed != null) { TaskFailed(this, e); }
        }

        protected virtual void OnTaskError(TaskCompletedEventArgs e)
        { if (TaskError != null) TaskError(this, e); }

        protected virtual void OnTaskProgressChanged(TaskProgressChangedEventArgs e)
        {
            if (TaskProgressChanged != null) { TaskProgressChanged(this, e); }
        }

        /// <summary>
        /// Errors found here, such as missing Info, an option without a worker or a second Start
        /// while busy, are reported through TaskError rather than thrown to the caller.
        /// </summary>
        public void Start()
        {
            try
            {
                if (Info == null) throw new NullReferenceException("Null reference to upload option or upload information");
                // A null worker means the option is not handled in GetWorker's switch.
                TaskWorkerDelegate worker = GetWorker(this.UploadOption);
                if (worker == null) throw new NullReferenceException("Please select an upload option.");
                AsyncCallback completedCallback = new AsyncCallback(this.TaskCompletedCallback);
                lock (_sync)
                {
                    // The busy check and the flag update share one lock, so two concurrent Start
                    // calls cannot both queue a worker.
                    if (_TaskIsRunning) throw new InvalidOperationException("An operation is already in progress.");
                    // A new run starts with no failure of an earlier run on this Task
                    _TaskFailed = false;
                    LastError = null;
                    // CreateOperation captures the current SynchronizationContext, so later
                    // progress posts and the final completed post run there, for example on a UI
                    // thread.
                    AsyncOperation async = AsyncOperationManager.CreateOperation(null);
                    AsyncContext asyncContext = new AsyncContext();
                    bool cancelled;
                    // The cancelled local only satisfies the out parameter of BeginInvoke; the
                    // worker's actual value is read from EndInvoke in the callback. The
                    // AsyncOperation is also passed as the state object so that the callback can
                    // recover it.
                    worker.BeginInvoke(async, asyncContext, out cancelled, completedCallback, async);
                    // These are set after BeginInvoke but still inside the lock, and the callback
                    // takes the same lock to clear them, so a worker that finishes quickly cannot
                    // have its reset overwritten by these assignments.
                    _TaskContext = asyncContext;
                    _TaskIsRunning = true;
                }
            }
            catch (Exception ex)
            {
                LastError = ex;
                OnTaskError(new TaskCompletedEventArgs(ex, false, null, null));
            }
        }

        /// <summary>
        /// Several options share UploadQuaneFen; any option not listed leaves the worker null.
        /// </summary>
        private TaskWorkerDelegate GetWorker(UploadOption option)
        {
            TaskWorkerDelegate worker = null;
            switch (option)
            {
                case UploadOption.QuaneFen: worker = new TaskWorkerDelegate(UploadQuaneFen); break;
                case UploadOption.FTP: worker = new TaskWorkerDelegate(UploadFtp); break;
                case UploadOption.SFTP: worker = new TaskWorkerDelegate(UploadSftp); break;
                case UploadOption.MobileMe: worker = new TaskWorkerDelegate(UploadQuaneFen); break;
                case UploadOption.AmazonS3: worker = new TaskWorkerDelegate(UploadQuaneFen); break;
                case UploadOption.RackspaceCloud: worker = new TaskWorkerDelegate(UploadRackspace); break;
                case UploadOption.ZipFiles: worker = new TaskWorkerDelegate(ZipFiles); break;
            }
            return worker;
        }

        private void TaskCompletedCallback(IAsyncResult ar)
        {
            // The AsyncResult from a delegate's BeginInvoke exposes the delegate that was invoked,
            // and EndInvoke has to be called on that same delegate.
            TaskWorkerDelegate worker = (TaskWorkerDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
            AsyncOperation async = (AsyncOperation)ar.AsyncState;
            bool cancelled;
            worker.EndInvoke(out cancelled, ar);
            lock (_sync)
            {
                // The running state is cleared before the events are posted, so an event handler
                // can call Start again.
                _TaskIsRunning = false;
                _TaskContext = null;
            }
            // Cancelled is passed as false whatever the outcome, so the event raised is what tells
            // the handler how the run ended. LastError stays null on success because Start reset
            // it.
            var result = new TaskCompletedEventArgs(LastError, false, LastGrab, null);
            // Cancellation takes precedence over failure, and failure over success, so only one
            // event fires per run.
            if (cancelled)
            {
                // PostOperationCompleted also ends the AsyncOperation, so no further posts can go
                // through it after this.
                async.PostOperationCompleted(e => this.OnTaskCancelled((TaskCompletedEventArgs)e), result);
            }
            else if (_TaskFailed)
            {
                async.PostOperationCompleted(e => this.OnTaskFailed((TaskCompletedEventArgs)e), result);
            }
            else
            {
                async.PostOperationCompleted(e => this.OnTaskCompleted((TaskCompletedEventArgs)e), result);
            }
        }

        /// <summary>
        /// Sends the file and the account fields as multipart/form-data, then reads the result from
        /// the response headers.
        /// </summary>
        private void UploadQuaneFen(AsyncOperation async, AsyncContext asyncContext, out bool cancelled)
        {
            try
            {
                cancelled = false;
                RaiseProgressChanged(0, "Connecting to server...", async);
                // Info.Password is sent as the passwordhash field exactly as it is stored.
                Dictionary<string, string> parameters = new Dictionary<string, string>() { { "email", Info.Username }, { "passwordhash", Info.Password }, { "description", "" }, { "title", "" } };
                HttpWebRequest UploadRequest = (HttpWebRequest)WebRequest.Create(new Uri(Settings.Default.ApiUrl + "grab/upload"));
                // The boundary comes from the current tick count in hex.
                UploadRequest.ContentType = "multipart/form-data; boundary=" + DateTime.Now.Ticks.ToString("x");
                UploadRequest.Method = "POST";
                // Timeout is in milliseconds; 180000 is three minutes.
                UploadRequest.Timeout = 180000;
                UploadRequest.UserAgent = "QuaneFen Windows " + Assembly.GetExecutingAssembly().GetName().Version.ToString() + " API/2";
                // With buffering off and ContentLength set below, bytes go to the network as they
                // are written, so the percentage follows the actual send rather than a copy into
                // memory.
                UploadRequest.AllowWriteStreamBuffering = false;
                UploadRequest.Proxy = Settings.Default.ProxyEnabled ? User.GetProxy() : null;
                UploadStream PostStream = new UploadStream(Encoding.ASCII);
                string boundary = UploadRequest.ContentType;
                // The boundary is read back from ContentType by taking everything after
                // "boundary=", which is nine characters long; for "multipart/form-data;
                // boundary=8d1f" this gives "8d1f".
                boundary = boundary.Substring(boundary.IndexOf("boundary=") + 9);
                // The body is laid out as the file part first, then one part per parameter, then
                // the closing line, which is the boundary followed by "--".
                PostStream.WriteLine("--" + boundary);
                PostStream.WriteLine("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"", "upload", Path.GetFileName(Info.LocalFile));
                PostStream.WriteLine("Content-Type: " + UploadFunctions.MimeType(Info.LocalFile));
                PostStream.WriteLine();
                // The whole file is read into memory before any byte is sent.
                PostStream.Write(File.ReadAllBytes(Info.LocalFile));
                PostStream.WriteLine();
                foreach (KeyValuePair<string, string> kvp in parameters)
                {
                    PostStream.WriteLine("--" + boundary);
                    PostStream.WriteLine("Content-Disposition: form-data; name=\"{0}\"", kvp.Key);
                    PostStream.WriteLine();
                    PostStream.WriteLine(kvp.Value);
                }
                PostStream.WriteLine("--" + boundary + "--");
                // The writes left the position at the end, so without this rewind the first Read
                // would return nothing.
                PostStream.Position = 0;
                this.SentBytes = 0;
                this.Progress = 0;
                // The total covers the whole body, including each part's header lines, so progress
                // also counts the multipart framing.
                this.TotalBytes = PostStream.Length;
                UploadRequest.ContentLength = PostStream.Length;
                Stream RequestStream = UploadRequest.GetRequestStream();
                // Chunks are at most 1024 bytes; a shorter body gets a buffer of its own length.
                byte[] TempBuffer = new byte[Math.Min(1024, PostStream.Length)];
                int iRead = 0;
                while ((iRead = PostStream.Read(TempBuffer, 0, TempBuffer.Length)) > 0)
                {
                    RequestStream.Write(TempBuffer, 0, iRead);
                    this.SentBytes = this.SentBytes + iRead;
                    // For example, after three 1024-byte chunks of a 4096-byte body, 3072 / 4096
                    // gives 75.
                    int percent = Convert.ToInt32(Math.Round(100.00 * (SentBytes / TotalBytes)));
                    this.Progress = percent;
                    RaiseProgressChanged(percent, "Uploading...", async);
                    // Cancelling here aborts the request, which closes the request stream and the
                    // connection, and returns without requesting a response.
                    if (asyncContext.IsCancelling)
                    {
                        cancelled = true;
                        UploadRequest.Abort();
                        return;
                    }
                }
                RequestStream.Close();
                PostStream.Close();
                using (HttpWebResponse response = (HttpWebResponse)UploadRequest.GetResponse())
                {
                    // Headers.ToString() contains both names and values, so this matches whenever
                    // the header name appears anywhere in that text.
                    if (response.Headers.ToString().Contains("X-Grab-URL"))
                    {
                        // The grab is built from the URL, ID and date headers, with empty strings
                        // in the two middle arguments.
                        LastGrab = new Grab(response.Headers["X-Grab-URL"], "", "", response.Headers["X-Grab-ID"], response.Headers["X-Grab-Date"]);
                    }
                    else if (response.Headers.ToString().Contains("X-Error-Text"))
                    {
                        LastError = new Exception(response.Headers["X-Error-Text"]);
                        lock (_sync) { _TaskFailed = true; }
                    }
                    else
                    {
                        LastError = new Exception("Unknown error.");
                        lock (_sync) { _TaskFailed = true; }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from the file read, the request, or GetResponse throwing
                // on an error status, marks the run as failed rather than cancelled.
                lock (_sync) { _TaskFailed = true; LastError = ex; }
                cancelled = false;
            }
        }

        /// <summary>
        /// Makes four requests in order: authenticate, look up the public CDN base for Info.Path,
        /// list the container to pick a name, then PUT the file. Cancellation is checked after each
        /// of the first three, where no request stream is open, so returning there needs no abort.
        /// </summary>
        private void UploadRackspace(AsyncOperation async, AsyncContext asyncContext, out bool cancelled)
        {
            try
            {
                cancelled = false;
                RaiseProgressChanged(0, "Generating auth token...", async);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Settings.Default.RackAuthUrl);
                request.Method = "GET";
                request.Headers.Add("X-Auth-User", Info.Username);
                // Info.Password is sent as the API key header.
                request.Headers.Add("X-Auth-Key", Info.Password);
                request.ContentType = "text/plain";
                request.Proxy = Settings.Default.ProxyEnabled ? User.GetProxy() : null;
                string
                    RackspaceStorageUri,
                    RackspaceAuthToken,
                    RackspaceCDNMURL;
                // The auth response supplies the storage URL, the token and the CDN management URL
                // that all later requests use.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    RackspaceStorageUri = response.Headers["X-Storage-Url"];
                    RackspaceAuthToken = response.Headers["X-Auth-Token"];
                    RackspaceCDNMURL = response.Headers["X-CDN-Management-Url"];
                }
                if (asyncContext.IsCancelling)
                {
                    cancelled = true;
                    return;
                }
                RaiseProgressChanged(0, "Getting CDN Uri...", async);
                request = (HttpWebRequest)WebRequest.Create(RackspaceCDNMURL + Info.Path);
                request.Method = "HEAD";
                request.Headers.Clear();
                request.Headers.Add("X-Auth-Token", RackspaceAuthToken);
                request.Proxy = Settings.Default.ProxyEnabled ? User.GetProxy() : null;
                string RackspaceFinalURI;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // X-CDN-URI is the public base on which the final grab URL is built.
                    RackspaceFinalURI = response.Headers["X-CDN-URI"];
                }
                if (asyncContext.IsCancelling)
                {
                    cancelled = true;
                    return;
                }
                RaiseProgressChanged(0, "Generating unique name…", async);
                request = (HttpWebRequest)WebRequest.Create(RackspaceStorageUri + Info.Path + "?format=xml");
                request.Method = "GET";
                request.Headers.Clear();
                request.Headers.Add("X-Auth-Token", RackspaceAuthToken);
                request.Proxy = Settings.Default.ProxyEnabled ? User.GetProxy() : null;
                string FinalFileName;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // The XML listing is turned into the existing names, which GenerateName
                    // receives together with the length and prefix settings.
                    FinalFileName = UploadFunctions.GenerateName(UploadFunctions.GetRackList(new StreamReader(response.GetResponseStream()).ReadToEnd()), Info.Length, Info.AddPrefix, Info.Prefix, Info.LocalFile);
                }
                if (asyncContext.IsCancelling)
                {
                    cancelled = true;
                    return;
                }
                RaiseProgressChanged(0, "Connecting to server...", async);
                request = (HttpWebRequest)WebRequest.Create(RackspaceStorageUri + Info.Path + FinalFileName);
                request.Headers.Clear();
                request.Headers.Add("X-Auth-Token", RackspaceAuthToken);
                request.Method = "PUT";
                request.Proxy = Settings.Default.ProxyEnabled ? User.GetProxy() : null;
                // Unlike the multipart path, the body here is the raw file bytes only, so
                // TotalBytes equals the file size.
                UploadStream PostStream = new UploadStream(new ASCIIEncoding());
                PostStream.Write(File.ReadAllBytes(Info.LocalFile));
                PostStream.Position = 0;
                this.SentBytes = 0;
                this.Progress = 0;
                this.TotalBytes = PostStream.Length;
                request.ContentLength = PostStream.Length;
                Stream RequestStream = request.GetRequestStream();
                byte[] TempBuffer = new byte[Math.Min(1024, PostStream.Length)];
                int iRead = 0;
                while ((iRead = PostStream.Read(TempBuffer, 0, TempBuffer.Length)) > 0)
                {
                    RequestStream.Write(TempBuffer, 0, iRead);
                    this.SentBytes = this.SentBytes + iRead;
                    int percent = Convert.ToInt32(Math.Round(100.00 * (SentBytes / TotalBytes)));
                    this.Progress = percent;
                    RaiseProgressChanged(percent, "Uploading...", async);
                    if (asyncContext.IsCancelling)
                    {
                        cancelled = true;
                        request.Abort();
                        return;
                    }
                }
                RequestStream.Close();
                PostStream.Close();
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    string CompletionMessage = (new StreamReader(response.GetResponseStream()).ReadToEnd());
                    // Success is decided by finding "201 Created" in the response body text; any
                    // other body becomes the failure message.
                    if (CompletionMessage.Contains("201 Created"))
                    {
                        // The public URL is the CDN base, a slash, and then the chosen name.
                        LastGrab = new Grab(RackspaceFinalURI + "/" + FinalFileName, "", "");
                    }
                    else
                    {
                        _TaskFailed = true;
                        LastError = new Exception(CompletionMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                lock (_sync) { _TaskFailed = true; LastError = ex; }
                cancelled = false;
            }
        }

        /// <summary>
        /// Lists the target directory, picks a name, then uploads the file in passive binary mode.
        /// </summary>
        private void UploadFtp(AsyncOperation async, AsyncContext asyncContext, out bool cancelled)
        {
            try
            {
                cancelled = false;
                RaiseProgressChanged(0, "Connecting to server...", async);
                // Both messages are posted back to back, before any network call is made.
                RaiseProgressChanged(0, "Generating unique name…", async);
                FtpWebRequest ftp = (FtpWebRequest)WebRequest.Create(new Uri(Info.Server + Info.Path));
                ftp.UseBinary = true;
                ftp.UsePassive = true;
                ftp.Proxy = Settings.Default.ProxyEnabled ? User.GetProxy() : null;
                ftp.Method = WebRequestMethods.Ftp.ListDirectory;
                ftp.Credentials = new NetworkCredential(Info.Username, Info.Password);
                StringBuilder result = new StringBuilder();
                using (FtpWebResponse response = (FtpWebResponse)ftp.GetResponse())
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        String line = reader.ReadLine();
                        while (line != null)
                        {
                            result.Append(line + "\n");
                            line = reader.ReadLine();
                        }
                        // The trailing newline is removed so that the split below yields no empty
                        // last name: "a.png\nb.png\n" becomes "a.png\nb.png", which splits into
                        // two entries.
                        if (result.Length > 0) result.Remove(result.ToString().LastIndexOf("\n"), 1);
                        reader.Close();
                        response.Close();
                    }
                }
                string FinalFileName = UploadFunctions.GenerateName(new System.Collections.ArrayList(result.ToString().Split('\n')), Info.Length, Info.AddPrefix, Info.Prefix, Info.LocalFile);
                // Here the name is appended after a slash.
                ftp = (FtpWebRequest)WebRequest.Create(new Uri(Info.Server + Info.Path + "/" + FinalFileName));
                ftp.UseBinary = true;
                ftp.UsePassive = true;
                ftp.Method = WebRequestMethods.Ftp.UploadFile;
                ftp.Credentials = new NetworkCredential(Info.Username, Info.Password);
                UploadStream PostStream = new UploadStream();
                PostStream.Write(File.ReadAllBytes(Info.LocalFile));
                PostStream.Position = 0;
                this.SentBytes = 0;
                this.Progress = 0;
                this.TotalBytes = PostStream.Length;
                ftp.ContentLength = PostStream.Length;
                Stream RequestStream = ftp.GetRequestStream();
                byte[] TempBuffer = new byte[Math.Min(1024, PostStream.Length)];
                int iRead = 0;
                while ((iRead = PostStream.Read(TempBuffer, 0, TempBuffer.Length)) > 0)
                {
                    RequestStream.Write(TempBuffer, 0, iRead);
                    this.SentBytes = this.SentBytes + iRead;
                    int percent = Convert.ToInt32(Math.Round(100.00 * (SentBytes / TotalBytes)));
                    this.Progress = percent;
                    RaiseProgressChanged(percent, "Uploading...", async);
                    if (asyncContext.IsCancelling)
                    {
                        cancelled = true;
                        ftp.Abort();
                        return;
                    }
                }
                // Closing the request stream finishes the transfer. No response is read, so the
                // grab is recorded as soon as the close returns without an exception.
                RequestStream.Close();
                PostStream.Close();
                // The public URL is Info.Url followed directly by the name.
                LastGrab = new Grab(Info.Url + FinalFileName, "", "");
            }
            catch (Exception ex)
            {
                lock (_sync) { _TaskFailed = true; LastError = ex; }
                cancelled = false;
            }
        }

        /// <summary>
        /// The library performs the transfer itself, so progress comes from its callback and this
        /// path has no cancellation check.
        /// </summary>
        private void UploadSftp(AsyncOperation async, AsyncContext asyncContext, out bool cancelled)
        {
            try
            {
                cancelled = false;
                RaiseProgressChanged(0, "Connecting to server...", async);
                sftpClient = new Sftp(Info.Server, Info.Username, Info.Password);
                sftpClient.Connect(Info.Port);
                // Subscribed before Put so that the transfer reports progress; each call
                // overwrites SentBytes and TotalBytes with the library's counts.
                sftpClient.OnTransferProgress += delegate(string src, string dst, int transferredBytes, int totalBytes, string message)
                {
                    this.SentBytes = transferredBytes;
                    this.TotalBytes = totalBytes;
                    int percent = Convert.ToInt32(Math.Round(100.00 * (SentBytes / TotalBytes)));
                    this.Progress = percent;
                    RaiseProgressChanged(percent, "Uploading...", async);
                };
                RaiseProgressChanged(0, "Generating unique name…", async);
                // The existing names come from the remote directory listing of Info.Path.
                string FinalFileName = UploadFunctions.GenerateName(sftpClient.GetFileList(Info.Path), Info.Length, Info.AddPrefix, Info.Prefix, Info.LocalFile);
                // The file is copied to the desktop under the generated name and the original is
                // deleted. Info.LocalFile then points at the copy, which is the path Put sends to
                // Info.Path.
                string DesktopPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "\\" + FinalFileName;
                File.Copy(Info.LocalFile, DesktopPath);
                File.Delete(Info.LocalFile);
                Info.LocalFile = DesktopPath;
                sftpClient.Put(DesktopPath, Info.Path);
                LastGrab = new Grab(Info.Url + FinalFileName, "", "");
                // The session is closed only after the grab has been recorded.
                sftpClient.Close();
            }
            catch (Exception ex)
            {
                lock (_sync) { _TaskFailed = true; LastError = ex; }
                cancelled = false;
                // A failed listing, copy or Put closes the session too
                if (sftpClient != null) sftpClient.Close();
            }
        }

        /// <summary>
        /// Packs every path in Files into a new zip, then uploads the archive through the
        /// configured service's worker on this same thread.
        /// </summary>
        private void ZipFiles(AsyncOperation async, AsyncContext asyncContext, out bool cancelled)
        {
            try
            {
                cancelled = false;
                RaiseProgressChanged(0, "Compressing file...", async);
                string savePath = TinyFunctions.GenerateSavePath(".zip");
                using (ZipArchive zip = new ZipArchive(File.Create(savePath), ZipArchiveMode.Create))
                {
                    // The loop also stops as soon as cancelled picks up IsCancelling after a file
                    // has been written.
                    for (int i = 0; i < Files.Count && !cancelled; i++)
                    {
                        // Entries are named by file name only, so folder structure is dropped and
                        // two files with the same name become two entries with that name.
                        using (Stream entry = zip.CreateEntry(Path.GetFileName(Files[i])).Open())
                        using (Stream source = File.OpenRead(Files[i]))
                        {
                            source.CopyTo(entry);
                        }
                        // The integer percent is reported after each file; with three files this
                        // gives 33, 66 and then 100.
                        RaiseProgressChanged(100 * (i + 1) / Files.Count, "Compressing " + Path.GetFileName(Files[i]) + "...", async);
                        cancelled = asyncContext.IsCancelling;
                    }
                }
                // The using block has already disposed the archive at this point, which closes the
                // file so that it can be deleted.
                if (cancelled)
                {
                    File.Delete(savePath);
                    return;
                }
                // The zip goes up like a single file, with the service the user chose
                UploadOption option = (UploadOption)Settings.Default.UploadOption;
                // Info is replaced so that the chosen worker uploads the archive instead of the
                // original file.
                Info = TinyFunctions.GetUploadInfo(option, savePath);
                // The inner worker reports progress, cancellation and failure through the same
                // operation and context, and its cancelled value becomes this run's. If GetWorker
                // returns null, the call throws here and the catch marks the run failed.
                GetWorker(option)(async, asyncContext, out cancelled);
            }
            catch (Exception ex)
            {
                lock (_sync) { _TaskFailed = true; LastError = ex; }
                cancelled = false;
            }
        }
    }

    /// <summary>
    /// Completion data for all four outcome events: the base class holds Error, Cancelled and
    /// UserState, and Grab carries LastGrab as it stood when the run finished.
    /// </summary>
    public class TaskCompletedEventArgs : AsyncCompletedEventArgs
    {
        private Grab _Grab;

        public Grab Grab
        {
            get
            {
                return _Grab;
            }
        }

        public TaskCompletedEventArgs(Exception ex, bool Cancelled, Grab currentGrab, object userState) : base(ex, Cancelled, userState)
        {
            this._Grab = currentGrab;
        }
    }
}
