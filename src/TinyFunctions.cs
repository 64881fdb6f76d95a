using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Media;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Threading;
using Microsoft.VisualBasic.FileIO;
using Microsoft.Win32;
using QuaneFen.Properties;

namespace QuaneFen
{
    /// <summary>
    /// The functions that every window shares. Members that do no UI work name no WPF type, so
    /// the upload worker may call them from its own thread.
    /// </summary>
    public static class TinyFunctions
    {
        private const string Symbols = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        private static readonly Random Rand = new Random();

        // Only logs the error
        public static void LogError(Exception ex)
        {
            LogError(ex, true);
        }

        // Logs the error to QuaneFen\error.log in the application data folder; false also shows it to the user
        public static void LogError(Exception ex, bool Silent)
        {
            try
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QuaneFen");
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, "error.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + ex + Environment.NewLine);
            }
            catch (Exception)
            {
                // A log that can't be written must not raise a second error
            }

            if (!Silent) ShowError(ex);
        }

        private static void ShowError(Exception ex)
        {
            MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        // Letters and digits, the 62 symbols that name lengths are counted with
        public static string RandomString(int length)
        {
            StringBuilder sb = new StringBuilder();
            lock (Rand)
            {
                for (int i = 0; i < length; i++) sb.Append(Symbols[Rand.Next(Symbols.Length)]);
            }
            return sb.ToString();
        }

        // A readable size, e.g. 1536 gives "1.5 KB"
        public static string GetFileSize(double bytes)
        {
            string[] units = { "bytes", "KB", "MB", "GB", "TB" };
            int unit = 0;
            while (bytes >= 1024 && unit < units.Length - 1)
            {
                bytes /= 1024;
                unit++;
            }
            return bytes.ToString("0.#") + " " + units[unit];
        }

        // Keeps only the characters that stand in a file name and a URL unescaped
        public static string ClearPrefixChars(string prefix)
        {
            return Regex.Replace(prefix, "[^A-Za-z0-9._~-]", string.Empty);
        }

        public static bool IsEmail(string email)
        {
            return email != null && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        // The X-User-Paid header may be missing, which gives an empty string
        public static string UppercaseFirst(string s)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            return char.ToUpper(s[0]) + s.Substring(1);
        }

        // A new path in My Pictures\QuaneFen, named by date and time, e.g. "2026-12-14 13.05.09.png"
        public static string GenerateSavePath(string extension)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "QuaneFen");
            Directory.CreateDirectory(folder);
            string name = DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss");
            string path = Path.Combine(folder, name + extension);
            for (int i = 2; File.Exists(path); i++) path = Path.Combine(folder, name + " (" + i + ")" + extension);
            return path;
        }

        // Lets the dispatcher run what is queued before a blocking call
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(delegate(object f)
            {
                ((DispatcherFrame)f).Continue = false;
                return null;
            }), frame);
            Dispatcher.PushFrame(frame);
        }

        // Adds or removes the program under the current user's Run key and returns whether it now starts with Windows
        public static bool RunOnStartup(bool run)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
                {
                    if (run) key.SetValue("QuaneFen", "\"" + Assembly.GetExecutingAssembly().Location + "\"");
                    else key.DeleteValue("QuaneFen", false);
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }

            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
                {
                    Settings.Default.RunOnStartup = key != null && key.GetValue("QuaneFen") != null;
                }
                Settings.Default.Save();
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return Settings.Default.RunOnStartup;
        }

        // Puts the member-only upload settings and their stored passwords back to their empty defaults
        public static void ClearMemberSettings()
        {
            try
            {
                foreach (SettingsProperty property in Settings.Default.Properties)
                {
                    if (Regex.IsMatch(property.Name, "^(FTP|SFTP|MM|S3|Rack)"))
                    {
                        Settings.Default[property.Name] = TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString((string)property.DefaultValue);
                    }
                }
                Settings.Default.Save();
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        // 0 sends the uploaded file to the recycle bin, 1 moves it into AfterFolder, 2 leaves it
        public static void AfterUpload(string file)
        {
            try
            {
                if (Settings.Default.AfterUpload == 0)
                {
                    FileSystem.DeleteFile(file, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
                }
                else if (Settings.Default.AfterUpload == 1)
                {
                    File.Move(file, Path.Combine(Settings.Default.AfterFolder, Path.GetFileName(file)));
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        /// <summary>
        /// Saves a capture as PNG, or copies a chosen file, to a new save path, so that what
        /// follows the upload acts on the copy. A chosen file is always uploaded, a capture when
        /// AutoUpload is on. The third and fifth flags are false at every call and change nothing.
        /// </summary>
        public static void SaveUpload(Bitmap Capture, bool IsFile, bool Silent, string FilePath, bool Temporary)
        {
            try
            {
                string file = GenerateSavePath(Capture != null ? ".png" : Path.GetExtension(FilePath));
                if (Capture != null) Capture.Save(file, ImageFormat.Png);
                else File.Copy(FilePath, file);

                if (IsFile || Settings.Default.AutoUpload)
                {
                    if (!User.LoggedIn)
                    {
                        MessageBox.Show("You must login to use QuaneFen.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                    UploadOption option = (UploadOption)Settings.Default.UploadOption;
                    UploadingDialog dialog = new UploadingDialog(GetUploadInfo(option, file), option);
                    dialog.Show();
                    Program.UploadQ.Add(dialog);
                    Program.StartProcess("Uploading...");
                }
            }
            catch (Exception ex)
            {
                LogError(ex, false);
            }
        }

        /// <summary>
        /// The upload details of a service from the settings and the signed-in user, built as
        /// Preferences' Test buttons build theirs. MobileMe and Amazon S3 upload through the
        /// QuaneFen worker, so they get the QuaneFen details.
        /// </summary>
        public static UploadInfo GetUploadInfo(UploadOption option, string file)
        {
            Settings s = Settings.Default;
            switch (option)
            {
                case UploadOption.FTP:
                    return new UploadInfo(s.FTPusername, CryptographyHelper.DecryptData(s.FTPpassword), UploadFunctions.DirParse(s.FTPpath), UploadFunctions.UrlParse(s.FTPurl), UploadFunctions.FtpServerParse(s.FTPserver), s.FTPNameLength, s.FTPAddPrefix, s.FTPPrefix, file);
                case UploadOption.SFTP:
                    return new UploadInfo(s.SFTPusername, CryptographyHelper.DecryptData(s.SFTPpassword), UploadFunctions.DirParse(s.SFTPpath), UploadFunctions.UrlParse(s.SFTPurl), UploadFunctions.SftpServerParse(s.SFTPserver), Convert.ToInt32(s.SFTPport), s.SFTPNameLength, s.SFTPAddPrefix, s.SFTPPrefix, file);
                case UploadOption.RackspaceCloud:
                    return new UploadInfo(s.RackUsername, CryptographyHelper.DecryptData(s.RackPassword), UploadFunctions.RackDir(s.RackPath), s.RackNameLength, s.RackAddPrefix, s.RackPrefix, UploadFunctions.GetEncoding(s.RackEncoding), file);
                default:
                    return new UploadInfo(User.Username, User.Password, file);
            }
        }

        // What follows an upload: the sound, the popup, the link opened and the menu filled again
        public static void UploadSucess(string file, Grab grab, UploadOption option)
        {
            try
            {
                if (Settings.Default.AudioNotification)
                {
                    if (Settings.Default.SoundNotificationOption == 1) new SoundPlayer(Settings.Default.SoundLocation).Play();
                    else SystemSounds.Asterisk.Play();
                }

                if (Settings.Default.VisualNotification)
                {
                    Popup.Show(Path.GetFileName(file), 10000, grab, GetFileType(file), option);
                }

                if (Settings.Default.OpenUrl) Process.Start(grab.url);

                Program.StopProcess();
                Program.PopulateMenu();
            }
            catch (Exception ex)
            {
                LogError(ex, true);
            }
        }

        private static FileType GetFileType(string file)
        {
            string ext = Path.GetExtension(file).ToLower();
            if (Regex.IsMatch(ext, @"^\.(png|jpe?g|gif|bmp|tiff?)$")) return FileType.Image;
            if (Regex.IsMatch(ext, @"^\.(mp3|wav|wma|ogg|flac|m4a)$")) return FileType.Audio;
            if (Regex.IsMatch(ext, @"^\.(avi|mp4|wmv|mov|mkv|mpe?g|flv)$")) return FileType.Video;
            if (Regex.IsMatch(ext, @"^\.(zip|rar|7z|gz)$")) return FileType.Zip;
            return FileType.File;
        }

        // The hotkey actions
        public static void FullScreen()
        {
            Bitmap capture = TCapture.FullScreen();
            if (capture != null) SaveUpload(capture, false, false, null, false);
        }

        public static void ActiveWindow()
        {
            Bitmap capture = TCapture.ActiveWindow();
            if (capture != null) SaveUpload(capture, false, false, null, false);
        }

        // SelectedArea hands its capture to SaveUpload once the user has dragged a rectangle
        public static void SelecteArea()
        {
            try
            {
                Program.SelectRef.Show();
                Program.SelectRef.Activate();
            }
            catch (Exception ex)
            {
                LogError(ex, false);
            }
        }

        // Asks the server for the newest version and offers it when it is newer than this one
        public static void IntCheckUpdate()
        {
            try
            {
                using (HttpWebResponse res = Server.MakeAsynchronousRequest(new string[0, 2], "app/version"))
                {
                    if (res == null) throw Server.GetLastError();
                    if (res.Headers["X-Error-Text"] != null) throw new Exception(res.Headers["X-Error-Text"]);

                    Program.LatestVersion = res.Headers["X-Latest-Version"];
                    if (new Version(Program.LatestVersion) > Assembly.GetExecutingAssembly().GetName().Version)
                    {
                        Program.UpdateRef = new Update(res.Headers["X-Release-Notes"], Program.LatestVersion);

                        // With AutoUpdate on, the constructor has already run the download and closed the window
                        if (!Settings.Default.AutoUpdate) Program.UpdateRef.Show();
                    }
                    else
                    {
                        MessageBox.Show("QuaneFen is up to date.", "Check for updates", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(ex, false);
            }
            finally
            {
                // Program.Update_Click disabled "Check for updates..." by the same position
                Program.tMenu.Items[Program.tMenu.Items.Count - 4].Enabled = true;
            }
        }
    }
}
