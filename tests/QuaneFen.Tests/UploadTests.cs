/*
 * Runs the Task worker, the Server API calls and the zip job against a StandInServer that each
 * test starts on a free loopback port. The constructor points Settings.Default.ApiUrl at that
 * server and fills the static User as a signed-in account, and Dispose stops the server and
 * removes the test's folder. Run is the path every task takes: it hooks the three ending events,
 * starts the task, lets the test act while it runs and blocks until one event fires. Results are
 * then checked from the server's side, by downloading the grab's URL or asking the API. The
 * assembly-wide attribute turns off parallel runs because Settings.Default and User are shared by
 * every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using QuaneFen.Properties;
using QuaneFen.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuaneFen.Tests
{
    /// <summary>
    /// The upload worker, the API client and the zip job against the stand-in servers on
    /// 127.0.0.1, as the tray program runs them.
    /// </summary>
    public class UploadTests : IDisposable
    {
        private const string Email = "ann@example.com";
        private const string Pass = "secret";
        private readonly StandInServer server;
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own GUID-named folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "QuaneFenTests" + Guid.NewGuid().ToString("N"));

        public UploadTests()
        {
            // The account string joins the email, the plain password and two more fields with
            // colons; the last one, "pro", comes back as X-User-Paid in the verify test.
            server = new StandInServer(FreePort(), Email + ":" + Pass + ":Ann:pro");
            server.Start();
            Settings.Default.ApiUrl = server.ApiUrl;
            Settings.Default.UploadOption = (int)UploadOption.QuaneFen;
            User.Username = Email;
            // User keeps the hash rather than the plain password, because every request sends
            // passwordhash.
            User.Password = UploadFunctions.HashPass(Pass);
            User.LoggedIn = true;
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Binding to port 0 lets the system choose an unused port; the listener is stopped again
        /// so the server can bind that number.
        /// </summary>
        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private string MakeFile(string name, int size)
        {
            byte[] bytes = new byte[size];
            // Seeding with the size makes the content repeatable, and files of different sizes get
            // different bytes.
            new Random(size).NextBytes(bytes);
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        // Starts the task, runs what the test adds, and waits for the event that ends it
        private static string Run(Task task, Action<Task> afterStart, out TaskCompletedEventArgs result)
        {
            string outcome = null;
            TaskCompletedEventArgs args = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // Whichever ending event fires first records its name and arguments and releases the
            // wait; the event stays set afterwards.
            task.TaskCompleted += (s, e) => { outcome = "Completed"; args = e; done.Set(); };
            task.TaskFailed += (s, e) => { outcome = "Failed"; args = e; done.Set(); };
            task.TaskCancelled += (s, e) => { outcome = "Cancelled"; args = e; done.Set(); };
            task.Start();
            // This runs on the test thread right after Start returns, while the task is still
            // working, so a test can start it again or cancel it.
            afterStart?.Invoke(task);
            Assert.True(done.WaitOne(60000), "the task never ended");
            // The arguments are read only after WaitOne, so the handler's writes are seen.
            result = args;
            return outcome;
        }

        private Grab Upload(string file)
        {
            TaskCompletedEventArgs result;
            Assert.Equal("Completed", Run(new Task(new UploadInfo(User.Username, User.Password, file), UploadOption.QuaneFen), null, out result));
            return result.Grab;
        }

        [Fact]
        public void UploadEndsCompletedWithProgressAndItsUrlServesTheFile()
        {
            string file = MakeFile("shot.png", 5000);
            Task task = new Task(new UploadInfo(User.Username, User.Password, file), UploadOption.QuaneFen);
            List<int> progress = new List<int>();
            // Progress can arrive on another thread, so the list is locked for every add and read.
            task.TaskProgressChanged += (s, e) => { lock (progress) progress.Add(e.ProgressPercentage); };
            TaskCompletedEventArgs result;

            Assert.Equal("Completed", Run(task, null, out result));
            // The test waits up to 5 s for a report of 100, so a final report that lands after
            // TaskCompleted still counts.
            Assert.True(SpinWait.SpinUntil(() => { lock (progress) return progress.Contains(100); }, 5000));
            Assert.Equal(File.ReadAllBytes(file), new WebClient().DownloadData(result.Grab.url));
        }

        [Fact]
        public void WrongPasswordFailsWithTheServersErrorText()
        {
            string file = MakeFile("shot.png", 100);
            string[,] args = { { "email", Email }, { "passwordhash", UploadFunctions.HashPass("wrong") } };
            string expected;
            // The expected text is taken from the server for the same wrong hash, so the test does
            // not fix the wording itself.
            using (HttpWebResponse res = Server.MakeRequest(args, "user/verify")) expected = res.Headers["X-Error-Text"];
            Task task = new Task(new UploadInfo(Email, UploadFunctions.HashPass("wrong"), file), UploadOption.QuaneFen);
            TaskCompletedEventArgs result;

            Assert.Equal("Failed", Run(task, null, out result));
            Assert.False(string.IsNullOrEmpty(expected));
            Assert.Equal(expected, result.Error.Message);

            // The same task started again with the right password is not held to the old failure
            task.Info = new UploadInfo(Email, UploadFunctions.HashPass(Pass), file);
            // The same Task object can run again after a failure, and the new result must carry no
            // error.
            Assert.Equal("Completed", Run(task, null, out result));
            Assert.Null(result.Error);
        }

        [Fact]
        public void RackspaceWithAWrongKeyFailsAtTheAuthAddressOfTheSetting()
        {
            using (CloudFilesServer cloud = new CloudFilesServer(FreePort(), "bob:key"))
            {
                cloud.Start();
                // The Rackspace job has to take its auth address from this setting to reach the
                // local CloudFilesServer, whose only account is "bob" with key "key".
                Settings.Default.RackAuthUrl = cloud.AuthUrl;
                UploadInfo info = new UploadInfo("bob", "wrong", "/shots/", 4, false, "", System.Text.Encoding.UTF8, MakeFile("shot.png", 100));
                TaskCompletedEventArgs result;

                Assert.Equal("Failed", Run(new Task(info, UploadOption.RackspaceCloud), null, out result));
                // The failure must be the WebException from the auth call, with a 401 response
                // attached.
                Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)Assert.IsType<WebException>(result.Error).Response).StatusCode);
            }
        }

        [Fact]
        public void SecondStartIsRefusedWhileTheFirstRuns()
        {
            // The 200,000-byte file keeps the first upload running while Start is called again;
            // that second call should raise TaskError and let the first upload still complete.
            Task task = new Task(new UploadInfo(User.Username, User.Password, MakeFile("big.png", 200000)), UploadOption.QuaneFen);
            Exception refused = null;
            task.TaskError += (s, e) => refused = e.Error;
            TaskCompletedEventArgs result;

            Assert.Equal("Completed", Run(task, t => t.Start(), out result));
            Assert.IsType<InvalidOperationException>(refused);
        }

        [Fact]
        public void CancelEndsInTaskCancelled()
        {
            // The 2,000,000-byte file leaves time for CancelAsync to act before the upload
            // finishes.
            Task task = new Task(new UploadInfo(User.Username, User.Password, MakeFile("big.png", 2000000)), UploadOption.QuaneFen);
            TaskCompletedEventArgs result;

            Assert.Equal("Cancelled", Run(task, t => t.CancelAsync(), out result));
        }

        [Fact]
        public void VerifyAnswersThePaidLevelOrTheErrorText()
        {
            using (HttpWebResponse res = Server.MakeRequest(new string[,] { { "email", Email }, { "passwordhash", UploadFunctions.HashPass(Pass) } }, "user/verify"))
            {
                Assert.Equal("pro", res.Headers["X-User-Paid"]);
                Assert.Null(res.Headers["X-Error-Text"]);
            }
            using (HttpWebResponse res = Server.MakeRequest(new string[,] { { "email", Email }, { "passwordhash", UploadFunctions.HashPass("wrong") } }, "user/verify"))
            {
                Assert.NotNull(res.Headers["X-Error-Text"]);
                Assert.Null(res.Headers["X-User-Paid"]);
            }
        }

        [Fact]
        public void WithNoServerMakeRequestGivesNullAndKeepsTheCause()
        {
            // Nothing listens on a port just freed, so the request fails; MakeRequest returns null
            // and keeps the exception for GetLastError.
            Settings.Default.ApiUrl = "http://127.0.0.1:" + FreePort() + "/api/v3.php?m=";

            Assert.Null(Server.MakeRequest(new string[,] { { "email", Email } }, "user/verify"));
            Assert.IsType<WebException>(Server.GetLastError());
        }

        [Fact]
        public void UpdatedGrabShowsInTheRecentList()
        {
            // Two uploads on a fresh server make the recent list hold exactly two grabs, with the
            // updated, newer one expected first.
            Upload(MakeFile("older.png", 300));
            Grab grab = Upload(MakeFile("newer.png", 300));

            Server.UpdateGrab(grab, "My title", "A <b>description</b> & more");

            XmlDocument doc = new XmlDocument();
            using (HttpWebResponse res = Server.MakeRequest(new string[,] { { "email", Email }, { "passwordhash", User.Password }, { "limit", "5" } }, "user/recent.xml"))
            using (StreamReader reader = new StreamReader(res.GetResponseStream()))
            {
                doc.LoadXml(reader.ReadToEnd());
            }
            XmlNodeList grabs = doc.DocumentElement.SelectNodes("grab");
            Assert.Equal(2, grabs.Count);
            Assert.Equal(grab.id, grabs[0].Attributes["id"].Value);
            Assert.Equal("My title", grabs[0].Attributes["title"].Value);
            // Markup and an ampersand have to come back unchanged after the update and the XML
            // round trip.
            Assert.Equal("A <b>description</b> & more", grabs[0].Attributes["description"].Value);
        }

        [Fact]
        public void UpdateGrabOfAnUnknownGrabThrowsTheErrorText()
        {
            // An id the server does not know has to throw an exception that carries a message.
            Exception ex = Assert.ThrowsAny<Exception>(() => Server.UpdateGrab(new Grab("http://x/", "", "", "no-such-id", ""), "t", "d"));
            Assert.False(string.IsNullOrEmpty(ex.Message));
        }

        [Fact]
        public void SeveralFilesAreZippedAndTheZipUploaded()
        {
            List<string> files = new List<string> { MakeFile("a.png", 1000), MakeFile("b.txt", 2000), MakeFile("c.bin", 3000) };
            // The zip job takes its input from Files, so the UploadInfo fields are all null.
            Task task = new Task(new UploadInfo(null, null, null), UploadOption.ZipFiles) { Files = files };
            TaskCompletedEventArgs result;

            Assert.Equal("Completed", Run(task, null, out result));
            using (ZipArchive zip = new ZipArchive(new MemoryStream(new WebClient().DownloadData(result.Grab.url))))
            {
                // Entries carry only the bare file names, with no folder part; they are sorted
                // because zip order is not checked.
                Assert.Equal(new[] { "a.png", "b.txt", "c.bin" }, zip.Entries.Select(e => e.FullName).OrderBy(n => n).ToArray());
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    MemoryStream content = new MemoryStream();
                    using (Stream s = entry.Open()) s.CopyTo(content);
                    // Each entry is compared with the source file of the same name in the test
                    // folder.
                    Assert.Equal(File.ReadAllBytes(Path.Combine(folder, entry.FullName)), content.ToArray());
                }
            }
        }
    }
}
