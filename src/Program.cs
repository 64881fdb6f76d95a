namespace QuaneFen
{
    using Microsoft.Shell;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Threading;
    using System.Xml;
    using MessageBox = System.Windows.MessageBox;
    using Application = System.Windows.Application;

    /// <summary>
    /// Static holder for the tray icon, its context menu and the shared window instances. Every
    /// member is static, so the menu is rebuilt in place rather than recreated.
    /// </summary>
    public class Program
    {
        // Holds our methods for executing actions on pressed hotkeys
        public static HotkeyManager HotkeyMan;

        // Handles recieved command line arguments
        public static void CommandArgs(IList<string> args)
        {
            // Any failure here is logged rather than thrown, because this also runs when a second
            // instance forwards its arguments.
            try
            {
                // Remove the app path/location argument if it exists
                if (args.Contains(Application.ResourceAssembly.Location))
                {
                    // The list may include the executable's own path. Removing it leaves only file
                    // paths, so the counts below mean the number of files.
                    args.Remove(Application.ResourceAssembly.Location);
                }

                // Invoke the Uploadiag for multiple files
                if (args.Count > 1)
                {
                    // With two or more files, the whole list goes to the dialog and no login check
                    // is made here.
                    UploadingDialog.Show(args);
                }

                // Upload the file normally if it's a single image only
                else if (args.Count == 1)
                {
                    if (User.LoggedIn)
                    {
                        // A path that does not exist is skipped silently. An empty list falls
                        // through both branches and does nothing.
                        if (File.Exists(args[0])) TinyFunctions.SaveUpload(null, true, false, args[0], false);
                    }
                    else
                    {
                        MessageBox.Show("You must login to use QuaneFen", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
            catch (Exception e)
            {
                TinyFunctions.LogError(e, true);
            }
        }

        // Builds the notify icons upload service items
        public static void PopulateUploadService()
        {
            // Each UploadOption value from 0 to 5 maps to one item, in the same order that
            // UploadServiceItm_Click writes them.
            try
            {
                // Define the upload service list
                ToolStripMenuItem QuaneFen = new ToolStripMenuItem("QuaneFen") { Checked = Properties.Settings.Default.UploadOption == (int)UploadOption.QuaneFen };
                QuaneFen.Click += UploadServiceItm_Click;

                // FTP and SFTP are enabled only for Basic and Pro accounts. Any other account type
                // sees them greyed out.
                ToolStripMenuItem FTP = new ToolStripMenuItem("FTP") { Checked = Properties.Settings.Default.UploadOption == (int)UploadOption.FTP, Enabled = User.AccountType == AccountType.Basic || User.AccountType == AccountType.Pro };
                FTP.Click += UploadServiceItm_Click;

                ToolStripMenuItem SFTP = new ToolStripMenuItem("SFTP"){ Checked = Properties.Settings.Default.UploadOption == (int)UploadOption.SFTP, Enabled = User.AccountType == AccountType.Basic || User.AccountType == AccountType.Pro};
                SFTP.Click += UploadServiceItm_Click;

                // MobileMe and Amazon S3 are always disabled, but they can still show as checked
                // if the saved option is 3 or 4.
                ToolStripMenuItem MobileMe = new ToolStripMenuItem("MobileMe") { Checked = Properties.Settings.Default.UploadOption == (int)UploadOption.MobileMe, Enabled = false };
                MobileMe.Click += UploadServiceItm_Click;

                ToolStripMenuItem AS3 = new ToolStripMenuItem("Amazon S3") { Checked = Properties.Settings.Default.UploadOption == (int)UploadOption.AmazonS3, Enabled = false };
                AS3.Click += UploadServiceItm_Click;

                // Rackspace is enabled for Pro accounts only.
                ToolStripMenuItem Rackspace = new ToolStripMenuItem("Rackspace") { Checked = Properties.Settings.Default.UploadOption == (int)UploadOption.RackspaceCloud, Enabled = User.AccountType == AccountType.Pro };
                Rackspace.Click += UploadServiceItm_Click;

                // Clear all existing termsp drop down items to allow re-population
                UploadService.DropDown.Items.Clear();

                // Add all the different upload services
                UploadService.DropDown.Items.Add(QuaneFen);
                // The click handler unchecks every sibling in this drop-down, so only these six
                // service items may be added here.
                UploadService.DropDown.Items.Add(FTP);
                UploadService.DropDown.Items.Add(SFTP);
                UploadService.DropDown.Items.Add(MobileMe);
                UploadService.DropDown.Items.Add(AS3);
                UploadService.DropDown.Items.Add(Rackspace);
            }
            catch (Exception e)
            {
                TinyFunctions.LogError(e, true);
            }
        }

        // We we have a top part of the menu that needs to be populated with the last grabs and a status item
        // Otherwise if the user is not logged in, we need to skip adding the first few items and straight to the uploading status item and its option
        public static void PopulateNormalControls()
        {
            // Add a menu item seperator
            tMenu.Items.Add("-");


            // Add the upload image feature
            tMenu.Items.Add("Upload file...", QuaneFen.Properties.Resources.Upload, Upload_Click);

            // Add the Auto uploading feature control, dependant on whether the setting to auto upload is enabled or not
            if (QuaneFen.Properties.Settings.Default.AutoUpload)
            {
                tMenu.Items.Add("Disable Uploading", QuaneFen.Properties.Resources.Disable, Disable_Click);
            }
            else
            {
                tMenu.Items.Add("Enable Uploading", QuaneFen.Properties.Resources.Enable, Enable_Click);
            }

            // Add the Upload Services control menu and its sub items
            PopulateUploadService();
            // UploadService is one shared static item. PopulateMenu clears tMenu before re-adding
            // it, so it is never listed twice.
            tMenu.Items.Add(UploadService);


            // Add another menu item seperator
            tMenu.Items.Add("-");

           
            // Add the rest of the menu control items
            tMenu.Items.Add("Preferences", QuaneFen.Properties.Resources.Preferences, Preferences_Click);
            // Update_Click disables this item by position, as Count - 4. Keep exactly three items
            // below it.
            tMenu.Items.Add("Check for updates...", QuaneFen.Properties.Resources.Update, Update_Click);

            tMenu.Items.Add("-");

            tMenu.Items.Add("About QuaneFen", QuaneFen.Properties.Resources.Info, About_Click);
            tMenu.Items.Add("Quit QuaneFen", QuaneFen.Properties.Resources.Quit, Quit_Click);
        }

        // Populates the notify icon menu and adds any dynamic hotkeys from the hotkeydictionary
        // This allows for the dynamic re-poulation of the menu
        public static void PopulateMenu()
        {
            // Rebuilds the whole menu. The grab links go at the top, and index 0 holds the
            // placeholder until it is replaced.
            try
            {
                // Clear all the items on the menu to allow fresh re-population
                tMenu.Items.Clear();

                // Define the top part of the menu as the normal controls and add the latest/recently grabs section
                PopulateNormalControls();
                // The placeholder goes in after the normal controls, so that index 0 stays the
                // sync status item.
                tMenu.Items.Insert(0, new ToolStripMenuItem("Syncing grab list..."));

                // We need to force elements through since we are doubling up on some logic in the task scheduling queue
                TinyFunctions.DoEvents();

                // Define out grab list
                List<Grab> Grabs = new List<Grab>();

                // Logged-out users get no grab list. The placeholder is simply removed.
                if (User.LoggedIn)
                {
                    // Get a list of our latest grabs for adding to the menu
                    string[,] urilist = new string[3, 2] { { "email", User.Username }, { "passwordhash", User.Password }, { "limit", "5" } };
                    // The request asks for at most 5 recent grabs. A null response means the
                    // request itself failed.
                    using (HttpWebResponse response = Server.MakeAsynchronousRequest(urilist, "user/recent.xml"))
                    {
                        // Check we have a response and we have no error requesting
                        if (response == null || response.Headers.ToString().Contains("X-Error-Text"))
                        {
                            // Alert the user and do not upload the image if we have an error, show the error
                            if (response == null)
                            {
                                // If a null response has no recorded error, no message is shown,
                                // but the menu still reports a failed sync.
                                if (Server.GetLastError() != null) MessageBox.Show(Server.GetLastError().Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                                Grabs = null;
                            }
                            else
                            {
                                // Errors are signalled by the X-Error-Text header even when a
                                // response body exists.
                                MessageBox.Show(response.Headers["X-Error-Text"], "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                                Grabs = null;
                            }
                        }

                        // Build and fill the grab list if we have no errors
                        else
                        {
                            using (StreamReader s = new StreamReader(response.GetResponseStream()))
                            {
                                string responseText = s.ReadToEnd();
                                s.Close();
                                // GetGrabList returns null on a parse failure, which leads to the
                                // "Syncing failed" branch below.
                                Grabs = GetGrabList(responseText);
                            }
                        }
                    }

                    // Add each grab to the notify icon menu if we sync ok
                    if (Grabs != null)
                    {
                        // The list is reversed so that inserting each item at index 0 leaves the
                        // grabs in server order. For grabs A, B, C the reversed list is C, B, A,
                        // and the inserts end with A on top.
                        ArrayList arrayList = new ArrayList(Grabs);
                        arrayList.Reverse();
                        // The "Syncing grab list..." placeholder goes even when there are no grabs.
                        tMenu.Items.RemoveAt(0);
                        foreach (Grab g in arrayList)
                        {
                            tMenu.Items.Insert(0, new ToolStripMenuItem(g.url, null, LinkClick));
                        }
                    }
                    // Just remove the sync item
                    else
                    {
                        tMenu.Items.RemoveAt(0);
                        tMenu.Items.Insert(0, new ToolStripMenuItem("Syncing failed", null, SyncClick));
                    }
                }
                else
                {
                    tMenu.Items.RemoveAt(0);
                }
            }
            catch (Exception e)
            {
                TinyFunctions.LogError(e, true);
            }
        }

        // Gets a list of Grabs that were returned from the servers xml request and returns them as a nice object
        public static List<Grab> GetGrabList(string rXml)
        {
            try
            {
                // Line breaks are stripped before parsing, so text in attributes is joined across
                // lines.
                rXml = rXml.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                XmlDocument doc = new XmlDocument();
                doc.InnerXml = rXml;
                XmlElement root = doc.DocumentElement;
                XmlNodeList grabNodes = root.SelectNodes("grab");

                // Setup grabs into a list ready for use
                List<Grab> Grabs = new List<Grab>();
                // Only direct "grab" children of the root are read. A missing attribute throws,
                // which drops the whole list to null.
                foreach (XmlElement node in grabNodes)
                {
                    Grab grab = new Grab();
                    grab.id = node.Attributes["id"].InnerText;
                    grab.url = node.Attributes["url"].InnerText;
                    grab.date = node.Attributes["date"].InnerText;
                    grab.title = node.Attributes["title"].InnerText;
                    grab.description = node.Attributes["description"].InnerText;
                    Grabs.Add(grab);
                }

                return Grabs;
            }
            catch (Exception e)
            {
                TinyFunctions.LogError(e, true);
                return null;
            }
        }

        // Builds the notifyicon and initializes some of its details such as its icon and text
        public static void MakeControls()
        {
            try
            {
                // Setup the notifyicon with details
                tIcon.Icon = GetIcon(QuaneFen.Properties.Resources.Neutral);
                tIcon.Text = "QuaneFen";
                tIcon.ContextMenuStrip = tMenu; // tMenu is for the bottom menu items/strips
                tIcon.Visible = true;

                // Add the events for the notfiy icons animation
                Processing.Tick += Processing_Tick;
                Processing.Interval = TimeSpan.FromMilliseconds(500);

                // Add the controls to our menu
                PopulateMenu();
            }
            catch(Exception e)
            {
                TinyFunctions.LogError(e, false);
            }
        }

        public static void Test_Click(object sender, EventArgs e)
        {
            MessageBox.Show(UploadQ.Count.ToString());
        }
        
        public static void SyncClick(object sender, EventArgs e)
        {
            PopulateMenu();
        }

        // Copys or opens a uploaded image/link to the clipboard from our tMenu
        public static void LinkClick(object sender, EventArgs e)
        {
            try
            {
                if (QuaneFen.Properties.Settings.Default.CopyUrl)
                {
                    // The menu item's ToString returns its text, which is the grab URL set in
                    // PopulateMenu.
                    System.Windows.Clipboard.SetText(sender.ToString());
                }

                // Open the link in the default browser
                if (QuaneFen.Properties.Settings.Default.OpenUrl)
                {
                    Uri link;
                    // Only absolute http, https or ftp URLs are opened. Any other scheme is
                    // ignored.
                    if (Uri.TryCreate(sender.ToString(), UriKind.Absolute, out link) &&
                        (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps || link.Scheme == Uri.UriSchemeFtp))
                    {
                        Process.Start(link.AbsoluteUri);
                    }
                }
           
            }
            catch(Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        //On upload service item click we need to set the correct upload setting and ensure the same setting is remembered event when software is closed and reopened
        private static void UploadServiceItm_Click(object sender, EventArgs e)
        {
            try
            {
                ToolStripMenuItem item = sender as ToolStripMenuItem;

                // Disable all items
                foreach (ToolStripMenuItem menuItem in item.GetCurrentParent().Items)
                {
                    menuItem.Checked = false;
                }

                item.Checked = true;

                // The option is chosen by matching the item text, so these strings must match the
                // labels in PopulateUploadService.
                if (item.Text == "QuaneFen")
                {
                    Properties.Settings.Default.UploadOption = (int)UploadOption.QuaneFen;
                }
                else if (item.Text == "FTP")
                {
                    Properties.Settings.Default.UploadOption = (int)UploadOption.FTP;
                }
                else if (item.Text == "SFTP")
                {
                    Properties.Settings.Default.UploadOption = (int)UploadOption.SFTP;
                }
                else if (item.Text == "MobileMe")
                {
                    Properties.Settings.Default.UploadOption = (int)UploadOption.MobileMe;
                }
                else if (item.Text == "Amazon S3")
                {
                    Properties.Settings.Default.UploadOption = (int)UploadOption.AmazonS3;
                }
                else if (item.Text == "Rackspace")
                {
                    Properties.Settings.Default.UploadOption = (int)UploadOption.RackspaceCloud;
                }

                // Saving here keeps the chosen service across restarts.
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        public static void Upload_Click(object sender, EventArgs e)
        {
            try
            {
                if (User.LoggedIn)
                {
                    var dlg = new Microsoft.Win32.OpenFileDialog();
                    // Option 0 allows only JPEG and PNG. Other services allow more types, but only
                    // for Basic and Pro accounts. Any other account keeps the dialog's default
                    // filter.
                    if (Properties.Settings.Default.UploadOption == (int)UploadOption.QuaneFen)
                    {
                        dlg.DefaultExt = ".png";
                        dlg.Filter = "Image Files (JPEG,PNG)|*.jpg;*.jpeg;*.png|JPEG Files(*.jpg;*.jpeg)|*.jpg;*.jpeg|PNG Files(*.png)|*.png";
                    }
                    else
                    {
                        if (User.AccountType == AccountType.Basic || User.AccountType == AccountType.Pro)
                        {
                            dlg.Filter = "Image Files (JPEG,PNG,GIF,BMP)|*.jpg;*.jpeg;*.gif;*.bmp;*.png|All files (*.*)|*.*";
                            dlg.FilterIndex = 1;
                        }
                    }

                    if (dlg.ShowDialog() == true)
                    {
                        TinyFunctions.SaveUpload(null, true, false, dlg.FileName, false);
                    }
                    dlg = null;
                }
                else
                {
                    MessageBox.Show("You must login to use QuaneFen.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, false);
            }
        }

        public static void Disable_Click(object sender, EventArgs e)
        {
            try
            {
                Properties.Settings.Default.AutoUpload = false;
                Properties.Settings.Default.Save();

                // Instead of disabling the context menu item here, we just repopulate the menu since it allows for easier duplication of the grab list menu items
                // This also helps reduces the amount of HTTP requests that we send to the QuaneFen Server
                PopulateMenu();
            }
            catch(Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        public static void Enable_Click(object sender, EventArgs e)
        {
            try
            {
                Properties.Settings.Default.AutoUpload = true;
                Properties.Settings.Default.Save();

                // Instead of disabling the context menu item here, we just repopulate the menu since it allows for easier duplication of the grab list menu items
                // This also helps reduces the amount of HTTP requests that we send to the QuaneFen Server
                PopulateMenu();
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        public static void Preferences_Click(object sender, EventArgs e)
        {
            try
            {
                StartProcess("Loading preference window..");

                // If the window is already open, it is focused and the tray animation is stopped
                // here. Otherwise the new window must stop it.
                if (PreferenceRef.IsVisible)
                {
                    PreferenceRef.Focus();
                    StopProcess();
                }
                else
                {
                    // Must reinstance the object since we continuously renable and disable it causing it to loose its loaded state
                    PreferenceRef = new Preferences();
                    PreferenceRef.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        public static void Update_Click(object sender, EventArgs e)
        {
            try
            {
                // This targets "Check for updates..." by its distance from the end of the menu. It
                // relies on the item order in PopulateNormalControls.
                tMenu.Items[tMenu.Items.Count - 4].Enabled = false;
                TinyFunctions.IntCheckUpdate();
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, false);
            }
        }

        public static void About_Click(object sender, EventArgs e)
        {
            try
            {
                StartProcess("Loading about window..");
                if (AboutRef.IsVisible)
                {
                    AboutRef.Focus();
                    StopProcess();
                }
                else
                {
                    AboutRef = new About();
                    AboutRef.ShowDialog();
                }
            }
            catch(Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        public static void Quit_Click(object sender, EventArgs e)
        {
            try
            {
                // The tray icon is disposed before shutdown so that it does not linger in the
                // notification area.
                tIcon.Dispose();
                tMenu.Dispose();
                Application.Current.Shutdown();
            }
            catch(Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        // Starts the notify icon processing "animation"
        public static void StartProcess(string Msg)
        {
            try
            {
                Processing.Start();
                tIcon.Text = Msg;
                tIcon.Icon = GetIcon(QuaneFen.Properties.Resources.Process);
            }
            catch(Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        // Stops the notify icon processing "animation"
        public static void StopProcess()
        {
            try
            {
                Processing.Stop();
                tIcon.Text = "QuaneFen";
                tIcon.Icon = GetIcon(QuaneFen.Properties.Resources.Neutral);
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        // Animation code for the processing task of uploading
        public static void Processing_Tick(object sender, EventArgs e)
        {
            try
            {
                // wIcon switches between 0 and 1 on each tick, alternating the process icon and
                // the neutral icon.
                if (wIcon == 0)
                {
                    tIcon.Icon = GetIcon(QuaneFen.Properties.Resources.Process);
                    wIcon = 1;
                }
                else
                {
                    tIcon.Icon = GetIcon(QuaneFen.Properties.Resources.Neutral);
                    wIcon = 0;
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        // Converts an Image object to an icon
        public static Icon GetIcon(Image myImg)
        {
            try
            {
                // GetHicon makes a new icon handle on each call; the icon returned is a copy that
                // owns its own handle, so this one and the bitmap are released here.
                using (Bitmap MyBitmap = new Bitmap(myImg))
                using (Graphics graphics = Graphics.FromImage(MyBitmap))
                {
                    IntPtr iconHandle = MyBitmap.GetHicon();
                    Icon MyIcon = (Icon)Icon.FromHandle(iconHandle).Clone();
                    DestroyIcon(iconHandle);
                    return MyIcon;
                }
            }
            catch(Exception ex)
            {
                TinyFunctions.LogError(ex, true);
                return null;
            }
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        public static void CreateSendTo()
        {
            try
            {
            }
            catch(Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        // Define variables
        public static string LatestVersion = "- - - -";
        /// <summary>
        /// Static window fields are created once at type load. The About and Preferences windows
        /// are replaced when they are reopened.
        /// </summary>
        public static IDictionary<string, UploadingDialog> UploadQue = new Dictionary<string, UploadingDialog>();
        public static List<UploadingDialog> UploadQ = new List<UploadingDialog>();

        public static About AboutRef = new About();
        public static Preferences PreferenceRef = new Preferences();
        public static Hotkeys HotkeysRef = new Hotkeys();
        public static Update UpdateRef = new Update();
        public static Download DownloadRef = new Download();
        public static SelectedArea SelectRef = new SelectedArea();

        public static bool IsChecker = false;
        public static bool IsLoaded = false;

        public static int wIcon = 0;

        // Used for the icon animation flip/flop
        public static DispatcherTimer Processing = new DispatcherTimer();

        // Notify Icons & Menus
        public static NotifyIcon tIcon = new NotifyIcon();
        public static ContextMenuStrip tMenu = new ContextMenuStrip();
        public static ToolStripMenuItem UploadService = new ToolStripMenuItem("Upload service", QuaneFen.Properties.Resources.Service);
    }
}
