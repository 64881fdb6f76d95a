/*
 * Code-behind for the preferences window. The constructor and Window_Loaded copy values from
 * Properties.Settings.Default into the controls, decrypt the stored passwords, and re-check or
 * restore the signed-in state. After that, most handlers write each change straight back to the
 * settings and call Save. The static User object, the settings and Program's shared window
 * references are state shared with the rest of the program. The TabLoaded flag keeps the
 * selections made while loading from being saved. CheckLogin, NotMember and IsMember decide which
 * upload-service tabs are enabled, and the test buttons run a real upload of a temporary image to
 * check the entered settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Windows.Controls.Primitives;
using System.Reflection;
using System.Windows.Input;
using System.Diagnostics;

namespace QuaneFen
{
    /// <summary>
    /// Interaction logic for Preferences.xaml
    /// </summary>
    public partial class Preferences : Window
    {
        /// <summary>
        /// Stays false until the last step of Window_Loaded. Both SelectionChanged handlers persist
        /// the tab indices only once it is true, so the selections set while loading (from
        /// settings, and from NotMember forcing index 0) don't trigger saves or
        /// Program.PopulateUploadService calls.
        /// </summary>
        private bool TabLoaded = false;
        /// <summary>
        /// Maps the stored AfterUpload code to a radio button: 0 checks optToTrash, 1 checks
        /// optCustomFolder, and any other value, including out-of-range ones, checks optDoNotMove.
        /// UpdateAfterUpload writes these same codes back.
        /// </summary>
        public Preferences()
        {
            InitializeComponent();

            //Handle Upload Settings
            if (Properties.Settings.Default.AfterUpload == 0)
            {
                optToTrash.IsChecked = true;
            }
            else if (Properties.Settings.Default.AfterUpload == 1)
            {
                optCustomFolder.IsChecked = true;
            }
            else
            {
                optDoNotMove.IsChecked = true;
            }

        }

        /// <summary>
        /// Restores the window from settings in a fixed order: tab selections, decrypted passwords,
        /// filename examples, a consistency check of the stored credentials, then the sign-in state
        /// (which may call the server through CheckLogin), and finally the version labels.
        /// TabLoaded is set only after all of that.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // tcUpload is restored before tcSettings because the tcSettings handler reads
            // tcUpload.SelectedIndex to size the upload tab (index 2). Reversing these lines would
            // size that tab for the wrong service.
            tcUpload.SelectedIndex = Properties.Settings.Default.UploadOption;
            tcSettings.SelectedIndex = Properties.Settings.Default.SelectedTab;

            //Decrypt passwords
            if (Properties.Settings.Default.FTPpassword.Length > 0)
                txtFTPpassword.Password = CryptographyHelper.DecryptData(Properties.Settings.Default.FTPpassword);
            // Each stored password is decrypted only when its stored string is non-empty. An empty
            // value leaves the password box blank and DecryptData is not called.
            if (Properties.Settings.Default.SFTPpassword.Length > 0)
                txtSFTPpassword.Password = CryptographyHelper.DecryptData(Properties.Settings.Default.SFTPpassword);
            if (Properties.Settings.Default.MMpassword.Length > 0)
                txtMMpassword.Password = CryptographyHelper.DecryptData(Properties.Settings.Default.MMpassword);
            if (Properties.Settings.Default.S3password.Length > 0)
                txtAmazonPassword.Password = CryptographyHelper.DecryptData(Properties.Settings.Default.S3password);
            if (Properties.Settings.Default.RackPassword.Length > 0)
                txtRackPassword.Password = CryptographyHelper.DecryptData(Properties.Settings.Default.RackPassword);
            if (Properties.Settings.Default.ProxyPassword.Length > 0)
                txtProxyPassword.Password = CryptographyHelper.DecryptData(Properties.Settings.Default.ProxyPassword);

            //Build personal upload URL example
            if (User.AccountType == AccountType.Basic)
            {
                // Only tiers that can use a service get its example label built: basic gets FTP
                // and SFTP, pro gets all five, and free gets none. Each Build call draws a new
                // random name, so the example changes every time the window opens.
                BuildFTPexample(null, null);
                BuildSFTPexample(null, null);
            }
            else if (User.AccountType == AccountType.Pro)
            {
                BuildFTPexample(null, null);
                BuildSFTPexample(null, null);
                BuildMMexample(null, null);
                BuildS3example(null, null);
                BuildRackexample(null, null);
            }

            //Settings file tampered
            if ((User.Username != Properties.Settings.Default.Username
                    || User.Password != Properties.Settings.Default.Password)
                    && User.LoggedIn)
            {

                // Runs when the in-memory user is marked logged in but its username or password no
                // longer matches the stored pair. The user is reset and the stored credentials are
                // blanked and saved, so the member check below sees empty settings.
                MessageBox.Show("Something has gone wrong with the settings file. You will have to login again to gain access to QuaneFen.", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                User.Reset();
                Properties.Settings.Default.Username = string.Empty;
                Properties.Settings.Default.Password = string.Empty;
                Properties.Settings.Default.Save();
            }


            //Member Check
            if (!User.LoggedIn)
            {
                // Both stored values must be non-empty. The stored Password is the hash that
                // CheckLogin saved earlier, so it is sent back unchanged as the passwordhash
                // argument.
                if (Properties.Settings.Default.Username.Length > 0 && Properties.Settings.Default.Password.Length > 0)
                {
                    User.Reset();
                    CheckLogin(Properties.Settings.Default.Username, Properties.Settings.Default.Password);
                }
                else
                {
                    // With no stored credentials, the member tabs are disabled and the upload
                    // option is forced to 0. Passing false leaves member settings and password
                    // boxes as they are.
                    NotMember(false);
                }
            }
            else
            {
                // Already signed in this session: the tier comes from User.AccountType without
                // another server call, but only if all four credential strings are non-empty.
                if (Properties.Settings.Default.Password.Length > 0
                    && Properties.Settings.Default.Username.Length > 0
                    && User.Username.Length > 0
                    && User.Password.Length > 0)
                {
                    if (User.AccountType == AccountType.Basic)
                    {
                        IsMember(false);
                    }
                    else if (User.AccountType == AccountType.Pro)
                    {
                        IsMember(true);
                    }
                    else
                    {
                        // Any account type other than Basic or Pro (for example Free) disables the
                        // member tabs and clears member settings.
                        NotMember(true);
                    }
                    // Both fades run together over 700 ms. SignInAnimation runs when the second
                    // one ends and swaps which panel is enabled and on top.
                    FadeElement(Login, 1, 0, TimeSpan.FromMilliseconds(700), null);
                    FadeElement(LoggedIn, 0, 1, TimeSpan.FromMilliseconds(700), SignInAnimation);
                }
                else
                {
                    // The session says logged in but a credential is missing, so the flag is
                    // dropped and member settings are cleared.
                    MessageBox.Show("Please enter your username and password to access QuaneFen.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    User.LoggedIn = false;
                    NotMember(true);
                }
            }

            lblCurrent.Content = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            lblLatest.Content = Program.LatestVersion;
            // Called once the loading work above is done. It pairs with Program.StartProcess, as
            // used in btnConfigHotkeys_Click.
            Program.StopProcess();
            // Set last so that every selection change raised during loading has already passed
            // through the handlers without saving.
            TabLoaded = true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // A window that was never shown (Program.PreferenceRef) is closed on shutdown too,
                // with both indices still -1; only a loaded window saves them.
                if (!TabLoaded) return;
                Properties.Settings.Default.SelectedTab = tcSettings.SelectedIndex;
                Properties.Settings.Default.UploadOption = tcUpload.SelectedIndex;
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        /// <summary>
        /// Persists the chosen tab and resizes tcSettings and the Dummy element to fit it. Tabs 1,
        /// 3, 4 and 5 have fixed sizes; tab 2's height depends on the upload service selected in
        /// tcUpload.
        /// </summary>
        private void tcSettings_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Skipped while loading, because Window_Loaded itself assigns SelectedIndex from
                // the settings.
                if (TabLoaded)
                {
                    Properties.Settings.Default.SelectedTab = tcSettings.SelectedIndex;
                    Properties.Settings.Default.Save();
                }

                if (tcSettings.SelectedIndex == 1)
                {
                    tcSettings.Height = 490;
                    tcSettings.Width = 532;
                    Dummy.Width = 94;
                }
                else if (tcSettings.SelectedIndex == 2)
                {
                    // Upload tab: width 594, and the height follows tcUpload. Example: with
                    // tcUpload at 4, the else branch below moves step3 to top 303 and sets the
                    // height to 498; at 3 or 5 the height is 422.
                    tcSettings.Width = 594;
                    Dummy.Width = 125;
                    if (tcUpload.SelectedIndex == 3 || tcUpload.SelectedIndex == 5)
                    {
                        step3.Margin = new Thickness(16, 227, 0, 0);
                        tcSettings.Height = 422;
                    }
                    else if (tcUpload.SelectedIndex == 0)
                    {
                        // Upload index 0 needs no step labels, so step1 to step3 are hidden,
                        // tcUpload moves left to 60 and the height drops to 344.
                        tcUpload.Margin = new Thickness(60, 14, 0, 0);
                        step1.Visibility = Visibility.Hidden;
                        step2.Visibility = Visibility.Hidden;
                        step3.Visibility = Visibility.Hidden;
                        tcSettings.Height = 344;
                    }
                    else
                    {
                        step3.Margin = new Thickness(16, 303, 0, 0);
                        tcSettings.Height = 498;
                    }
                }
                else if (tcSettings.SelectedIndex == 3)
                {
                    tcSettings.Height = 353;
                    tcSettings.Width = 532;
                    Dummy.Width = 94;
                }
                else if (tcSettings.SelectedIndex == 4)
                {
                    tcSettings.Height = 293;
                    tcSettings.Width = 532;
                    Dummy.Width = 94;
                }
                else if (tcSettings.SelectedIndex == 5)
                {
                    tcSettings.Height = 353;
                    tcSettings.Width = 532;
                    Dummy.Width = 94;
                }
                else
                {
                    // Index 0 or -1 (no selection) is replaced by 1. This assignment raises this
                    // handler again with index 1, which applies tab 1's size, so tab 0 never stays
                    // selected.
                    tcSettings.SelectedIndex = 1;
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        /// <summary>
        /// Choosing entry 1 opens a .wav picker and stores the chosen path plus a display name.
        /// Other entries change nothing here.
        /// </summary>
        private void cboSoundNotification_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // IsLoaded keeps the file dialog from opening when the selection is set during
                // window construction or loading.
                if (cboSoundNotification.SelectedIndex == 1 && this.IsLoaded)
                {
                    tcSettings.Effect = new BlurEffect { Radius = 3 };

                    OpenFileDialog ofd = new OpenFileDialog()
                    {
                        DefaultExt = ".wav",
                        Filter = "Waveform Audio File Format (.wav)|*.wav"
                    };

                    // Cancelling the dialog leaves SoundLocation and the custom name as they were.
                    if (ofd.ShowDialog() == true)
                    {
                        Properties.Settings.Default.SoundLocation = ofd.FileName;
                        // Example: picking C:\Sounds\ding.wav stores that full path and the name
                        // "Custom (ding.wav)".
                        Properties.Settings.Default.SoundNotificationCustomName = "Custom (" + Path.GetFileName(ofd.FileName) + ")";
                        Properties.Settings.Default.Save();
                    }

                    // The blur added above is removed once the modal dialog returns, whichever
                    // button closed it.
                    tcSettings.Effect = null;
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        /// <summary>
        /// Blurs the settings while the hotkeys window is involved. If Program.HotkeysRef is
        /// already visible it is focused and the process indicator is stopped; otherwise a new
        /// Hotkeys window replaces the reference and is shown modally.
        /// </summary>
        private void btnConfigHotkeys_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                tcSettings.Effect = new BlurEffect { Radius = 3 };
                Program.StartProcess("Loading hotkeys window..");
                // Program.HotkeysRef must already hold a window. A null reference throws here and
                // the exception is logged by the catch.
                if (Program.HotkeysRef.IsVisible)
                {
                    Program.HotkeysRef.Focus();
                    Program.StopProcess();
                }
                else
                {
                    Program.HotkeysRef = new Hotkeys();
                    // ShowDialog blocks until the hotkeys window closes, so the finally block
                    // removes the blur only afterwards.
                    Program.HotkeysRef.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
            finally
            {
                tcSettings.Effect = null;
            }
        }

        /// <summary>
        /// Writes the after-upload code from the checked radio button: 0 for trash, 1 for custom
        /// folder, 2 for do not move. These are the codes the constructor reads back.
        /// </summary>
        public void UpdateAfterUpload(object sender, RoutedEventArgs e)
        {
            try
            {
                if (optToTrash.IsChecked == true)
                {
                    Properties.Settings.Default.AfterUpload = 0;
                }
                else if (optCustomFolder.IsChecked == true)
                {
                    Properties.Settings.Default.AfterUpload = 1;
                    // The folder dialog opens only once the window is loaded. Before that the code
                    // 1 is still recorded, but AfterFolder is left untouched.
                    if (this.IsLoaded)
                    {
                        tcSettings.Effect = new BlurEffect { Radius = 3 };

                        using (System.Windows.Forms.FolderBrowserDialog fb = new System.Windows.Forms.FolderBrowserDialog())
                        {
                            // Cancelling keeps the previous AfterFolder while AfterUpload stays 1.
                            if (fb.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                Properties.Settings.Default.AfterFolder = fb.SelectedPath;
                            }
                        }
                    }
                }
                else
                {
                    Properties.Settings.Default.AfterUpload = 2;
                }
                // One Save covers all three branches, including when the folder dialog was
                // cancelled.
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, false);
            }
            finally
            {
                tcSettings.Effect = null;
            }
        }

        /// <summary>
        /// Persists the chosen upload service, asks Program to refresh its upload service, and lays
        /// out the step labels and window height for that service.
        /// </summary>
        private void tcUpload_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Not while loading, so restoring the saved index doesn't save it again or call
                // PopulateUploadService.
                if (TabLoaded)
                {
                    Properties.Settings.Default.UploadOption = tcUpload.SelectedIndex;
                    Properties.Settings.Default.Save();
                    Program.PopulateUploadService();
                }

                // Indices 3 and 5 use the shorter layout (step3 at 227, height 422) and make the
                // step labels visible again after index 0 may have hidden them.
                if (tcUpload.SelectedIndex == 3 || tcUpload.SelectedIndex == 5)
                {
                    step3.Margin = new Thickness(16, 227, 0, 0);
                    tcUpload.Margin = new Thickness(111, 14, 0, 0);
                    tcSettings.Height = 422;

                    step1.Visibility = Visibility.Visible;
                    step2.Visibility = Visibility.Visible;
                    step3.Visibility = Visibility.Visible;
                }
                else if (tcUpload.SelectedIndex == 0)
                {
                    // Index 0 only moves tcUpload and shrinks the height. The step labels keep
                    // whatever visibility they had; the tcSettings handler is where they are
                    // hidden.
                    tcUpload.Margin = new Thickness(60, 14, 0, 0);
                    tcSettings.Height = 344;
                }
                else
                {
                    // All other indices use the tall layout (step3 at 303, height 498), applied
                    // only once the window is loaded.
                    if (this.IsLoaded)
                    {
                        step3.Margin = new Thickness(16, 303, 0, 0);
                        tcUpload.Margin = new Thickness(111, 14, 0, 0);
                        tcSettings.Height = 498;

                        step1.Visibility = Visibility.Visible;
                        step2.Visibility = Visibility.Visible;
                        step3.Visibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        /// <summary>
        /// Paste filter for numeric fields. Non-text data is always rejected, and text is rejected
        /// unless IsTextAllowed accepts every character.
        /// </summary>
        private void PastingHandler(object sender, DataObjectPastingEventArgs e)
        {
            try
            {
                if (e.DataObject.GetDataPresent(typeof(String)))
                {

                    String text = (String)e.DataObject.GetData(typeof(String));
                    if (!IsTextAllowed(text)) e.CancelCommand();
                }
                else e.CancelCommand();
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        /// <summary>
        /// True only when every character is a digit or a control character. "8080" passes, "80a"
        /// fails, and an empty string passes because TrueForAll over no elements is true. A null
        /// string throws inside the try and yields false.
        /// </summary>
        private bool IsTextAllowed(string text)
        {
            try
            {
                return Array.TrueForAll(text.ToCharArray(), c => char.IsDigit(c) || char.IsControl(c));
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Marking the event handled discards typed input that contains any non-digit, so port
        /// boxes accept only digits.
        /// </summary>
        private void Port_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            try
            {
                e.Handled = !IsTextAllowed(e.Text);
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        //Save the password
        private void txtSFTPpassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty password is never written, so clearing the box keeps the previously
                // stored encrypted value. Every other change is encrypted and saved immediately,
                // once per edit.
                if (txtSFTPpassword.Password.Length > 0)
                {
                    Properties.Settings.Default.SFTPpassword = CryptographyHelper.EncryptData(txtSFTPpassword.Password);
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }
        private void txtFTPpassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtFTPpassword.Password.Length > 0)
                {
                    Properties.Settings.Default.FTPpassword = CryptographyHelper.EncryptData(txtFTPpassword.Password);
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        private void txtMMpassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtMMpassword.Password.Length > 0)
                {
                    Properties.Settings.Default.MMpassword = CryptographyHelper.EncryptData(txtMMpassword.Password);
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        private void txtAmazonPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtAmazonPassword.Password.Length > 0)
                {
                    Properties.Settings.Default.S3password = CryptographyHelper.EncryptData(txtAmazonPassword.Password);
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        private void txtRackPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtRackPassword.Password.Length > 0)
                {
                    Properties.Settings.Default.RackPassword = CryptographyHelper.EncryptData(txtRackPassword.Password);
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        public void BuildAmazonLabel(object sender, TextChangedEventArgs e)
        {
        }

        //Parse text URL box
        public void UrlParse(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shared by several text boxes. The sender is cast with as, so a non-TextBox
                // sender becomes null and the resulting exception is logged.
                TextBox tb = sender as TextBox;
                if (tb.Text.Length > 0)
                {
                    // Non-empty text is replaced in place by its normalized form from
                    // UploadFunctions.UrlParse; empty text is left alone.
                    tb.Text = UploadFunctions.UrlParse(tb.Text);
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        private void txtFTPserver_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox tb = sender as TextBox;
                if (tb.Text.Length > 0)
                {
                    // Normalizes the FTP server text with FtpServerParse, the same call
                    // testFTP_ButtonClick applies before uploading.
                    tb.Text = UploadFunctions.FtpServerParse(tb.Text);
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        private void txtSFTPserver_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox tb = sender as TextBox;
                if (tb.Text.Length > 0)
                {
                    // Same as the FTP handler but with SftpServerParse, matching what
                    // testSFTP_ButtonClick uses.
                    tb.Text = UploadFunctions.SftpServerParse(tb.Text);
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        private void txtRackPath_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox tb = sender as TextBox;
                if (tb.Text.Length > 0)
                {
                    // RackDir is also applied to this path in testRackSpace_ButtonClick, so the
                    // field shows what the test will send.
                    tb.Text = UploadFunctions.RackDir(tb.Text);
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        //Parse dir paths
        public void PathParse(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox tb = sender as TextBox;
                if (tb.Text.Length > 0)
                {
                    // Directory fields are normalized with DirParse, the same function the FTP and
                    // SFTP tests apply to their path fields.
                    tb.Text = UploadFunctions.DirParse(tb.Text);
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        /// <summary>
        /// IsEnabled doubles as the open/closed flag for the advanced panel. When open, the panel
        /// fades out over 500 ms and HideAdvancedFTP hides and disables it at the end.
        /// </summary>
        private void btnFTPAdvanced_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (gbaFTP.IsEnabled)
                {
                    // IsEnabled stays true until the fade completes, so a second click during
                    // those 500 ms starts another fade-out rather than a fade-in.
                    FadeElement(gbaFTP, 1, 0, TimeSpan.FromMilliseconds(500), HideAdvancedFTP);
                }
                else
                {
                    // The panel is made visible and enabled before the fade-in starts; otherwise
                    // the opacity animation would run on a hidden element.
                    gbaFTP.Visibility = Visibility.Visible;
                    gbaFTP.IsEnabled = true;
                    FadeElement(gbaFTP, 0, 1, TimeSpan.FromMilliseconds(500), null);
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        /// <summary>
        /// Completion callback for the fade-out. The panel stays in layout (Hidden, not Collapsed)
        /// and is marked closed for the next click.
        /// </summary>
        private void HideAdvancedFTP(object sender, EventArgs e)
        {
            try
            {
                gbaFTP.Visibility = Visibility.Hidden;
                gbaFTP.IsEnabled = false;
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        /// <summary>
        /// Same open/close fade as the FTP panel, applied to gbaSFTP.
        /// </summary>
        private void btnSFTPAdvanced_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (gbaSFTP.IsEnabled)
                {
                    FadeElement(gbaSFTP, 1, 0, TimeSpan.FromMilliseconds(500), HideAdvancedSFTP);
                }
                else
                {
                    gbaSFTP.Visibility = Visibility.Visible;
                    gbaSFTP.IsEnabled = true;
                    FadeElement(gbaSFTP, 0, 1, TimeSpan.FromMilliseconds(500), null);
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        private void HideAdvancedSFTP(object sender, EventArgs e)
        {
            try
            {
                gbaSFTP.Visibility = Visibility.Hidden;
                gbaSFTP.IsEnabled = false;
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        /// <summary>
        /// Same open/close fade pattern, applied to gbaMobileMe.
        /// </summary>
        private void btnMMAdvanced_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (gbaMobileMe.IsEnabled)
                {
                    FadeElement(gbaMobileMe, 1, 0, TimeSpan.FromMilliseconds(500), HideAdvancedMobileMe);
                }
                else
                {
                    gbaMobileMe.Visibility = Visibility.Visible;
                    gbaMobileMe.IsEnabled = true;
                    FadeElement(gbaMobileMe, 0, 1, TimeSpan.FromMilliseconds(500), null);
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        private void HideAdvancedMobileMe(object sender, EventArgs e)
        {
            try
            {
                gbaMobileMe.Visibility = Visibility.Hidden;
                gbaMobileMe.IsEnabled = false;
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        /// <summary>
        /// Same open/close fade pattern, applied to gbaS3.
        /// </summary>
        private void btnAmazonAdvanced_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (gbaS3.IsEnabled)
                {
                    FadeElement(gbaS3, 1, 0, TimeSpan.FromMilliseconds(500), HideAdvancedAmazonS3);
                }
                else
                {
                    gbaS3.Visibility = Visibility.Visible;
                    gbaS3.IsEnabled = true;
                    FadeElement(gbaS3, 0, 1, TimeSpan.FromMilliseconds(500), null);
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        private void HideAdvancedAmazonS3(object sender, EventArgs e)
        {
            try
            {
                gbaS3.Visibility = Visibility.Hidden;
                gbaS3.IsEnabled = false;
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        /// <summary>
        /// Same open/close fade pattern, applied to gbaRack.
        /// </summary>
        private void btnAmazonRackSpace_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (gbaRack.IsEnabled)
                {
                    FadeElement(gbaRack, 1, 0, TimeSpan.FromMilliseconds(500), HideAdvancedRack);
                }
                else
                {
                    gbaRack.Visibility = Visibility.Visible;
                    gbaRack.IsEnabled = true;
                    FadeElement(gbaRack, 0, 1, TimeSpan.FromMilliseconds(500), null);
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        private void HideAdvancedRack(object sender, EventArgs e)
        {
            try
            {
                gbaRack.Visibility = Visibility.Hidden;
                gbaRack.IsEnabled = false;
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        /// <summary>
        /// Shows a sample upload file name and, in the tooltip, how many names the chosen length
        /// allows. It also runs when fields change, and it does nothing until the window is loaded
        /// because the controls it reads may not be ready yet.
        /// </summary>
        private void BuildFTPexample(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (this.IsLoaded)
                {
                    // Example: with the prefix box checked and containing "img_", and length 5,
                    // the label reads "e.g. " plus the prefix as returned by ClearPrefixChars,
                    // five random characters and ".png".
                    lblFTPexample.Content = "e.g. " + (chkFTPAddPrefix.IsChecked == true ? TinyFunctions.ClearPrefixChars(txtFTPPrefix.Text) : String.Empty) + TinyFunctions.RandomString(neFTPLength.Value) + ".png";
                    // The count is 62 raised to the length; for length 5 that is 916132832.
                    // Math.Pow returns a double, so large lengths print in floating-point form.
                    lblFTPexample.ToolTip = lblFTPexample.Content.ToString() + "\nPossible Combinations: " + Math.Pow(62, neFTPLength.Value);
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        private void BuildSFTPexample(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (this.IsLoaded)
                {
                    // Same sample-name build as the FTP version, using the SFTP prefix and length
                    // controls.
                    lblSFTPExample.Content = "e.g. " + (chkSFTPAddPrefix.IsChecked == true ? TinyFunctions.ClearPrefixChars(txtSFTPPrefix.Text) : String.Empty) + TinyFunctions.RandomString(neSFTPLength.Value) + ".png";
                    lblSFTPExample.ToolTip = lblSFTPExample.Content.ToString() + "\nPossible Combinations: " + Math.Pow(62, neSFTPLength.Value);
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        private void BuildMMexample(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (this.IsLoaded)
                {
                    // Same sample-name build, using the MM prefix and length controls.
                    lblMMExample.Content = "e.g. " + (chkMMAddPrefix.IsChecked == true ? TinyFunctions.ClearPrefixChars(txtMMPrefix.Text) : String.Empty) + TinyFunctions.RandomString(neMMLength.Value) + ".png";
                    lblMMExample.ToolTip = lblMMExample.Content.ToString() + "\nPossible Combinations: " + Math.Pow(62, neMMLength.Value);
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        private void BuildS3example(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (this.IsLoaded)
                {
                    // Same sample-name build, using the Amazon prefix and length controls.
                    lblAmazonExample.Content = "e.g. " + (chkAmazonAddPrefix.IsChecked == true ? TinyFunctions.ClearPrefixChars(txtAmazonPrefix.Text) : String.Empty) + TinyFunctions.RandomString(neAmazonLength.Value) + ".png";
                    lblAmazonExample.ToolTip = lblAmazonExample.Content.ToString() + "\nPossible Combinations: " + Math.Pow(62, neAmazonLength.Value);
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        private void BuildRackexample(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (this.IsLoaded)
                {
                    // Same sample-name build, using the Rack prefix and length controls.
                    lblRackExample.Content = "e.g. " + (chkRackAddPrefix.IsChecked == true ? TinyFunctions.ClearPrefixChars(txtRackPrefix.Text) : String.Empty) + TinyFunctions.RandomString(neRackLength.Value) + ".png";
                    lblRackExample.ToolTip = lblRackExample.Content.ToString() + "\nPossible Combinations: " + Math.Pow(62, neRackLength.Value);
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        /// <summary>
        /// Tests the FTP fields by uploading a throwaway image. The button stays disabled until the
        /// upload task reports either completion or failure, and both outcomes delete the temporary
        /// file.
        /// </summary>
        private void testFTP_ButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // FTP testing is open to basic and pro accounts. Any other account type only gets
                // the message.
                if (User.AccountType == AccountType.Basic || User.AccountType == AccountType.Pro)
                {
                    // The temporary file goes on the Desktop as UploadTest plus five random
                    // characters plus .png. It is drawn from the application icon resource so the
                    // upload has real image data.
                    string iPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\UploadTest" + TinyFunctions.RandomString(5) + ".png";
                    TCapture.GetBitmapFromBitmapSource("pack://application:,,,/QuaneFen.ico").Save(iPath);

                    testFTP.btnTest.IsEnabled = false;
                    // The fields are passed through the same parsers used by their focus handlers,
                    // so the test uses exactly what the saved settings would become, not the raw
                    // box text.
                    UploadInfo uploadInfo = new UploadInfo(txtFTPusername.Text, txtFTPpassword.Password, UploadFunctions.DirParse(txtFTPpath.Text), UploadFunctions.UrlParse(txtFTPurl.Text), UploadFunctions.FtpServerParse(txtFTPserver.Text), neFTPLength.Value, chkFTPAddPrefix.IsChecked == true, txtFTPPrefix.Text, iPath);
                    Task test = new Task(uploadInfo, UploadOption.FTP);
                    // The bar starts indeterminate and switches to a real percentage at the first
                    // report above zero.
                    testFTP.IsIndeterminate = true;
                    test.TaskProgressChanged += (senders, es) =>
                    {
                        if (es.ProgressPercentage > 0)
                        {
                            testFTP.IsIndeterminate = false;
                        }
                        testFTP.Progress = es.ProgressPercentage;
                        testFTP.Status = es.Message;
                    };
                    // Success shows a confirmation, re-enables the button and removes the
                    // temporary image.
                    test.TaskCompleted += (senders, es) =>
                    {
                        MessageBox.Show("Your FTP settings worked.", "Worked", MessageBoxButton.OK, MessageBoxImage.Information);
                        testFTP.Status = "Settings worked";
                        testFTP.btnTest.IsEnabled = true;
                        File.Delete(iPath);
                    };
                    // Failure shows the task's error message and likewise re-enables the button
                    // and deletes the image.
                    test.TaskFailed += (senders, es) =>
                    {
                        testFTP.Status = "Failed";
                        testFTP.btnTest.IsEnabled = true;
                        MessageBox.Show(es.Error.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        File.Delete(iPath);
                    };
                    test.Start();
                }
                else
                {
                    MessageBox.Show("You must be a pro or basic member to use this feature.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    testFTP.btnTest.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while preparing or starting the test is logged, and the
                // button is re-enabled so the user can retry.
                TinyFunctions.LogError(ex, false);
                testFTP.btnTest.IsEnabled = true;
            }
        }

        private void testSFTP_ButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (User.AccountType == AccountType.Basic || User.AccountType == AccountType.Pro)
                {
                    string iPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\UploadTest" + TinyFunctions.RandomString(5) + ".png";
                    TCapture.GetBitmapFromBitmapSource("pack://application:,,,/QuaneFen.ico").Save(iPath);

                    testSFTP.btnTest.IsEnabled = false;
                    // Convert.ToInt32 throws for an empty port or one too large for an int. The
                    // catch below then logs the error and re-enables the button.
                    UploadInfo uploadInfo = new UploadInfo(txtSFTPusername.Text, txtSFTPpassword.Password, UploadFunctions.DirParse(txtSFTPpath.Text), UploadFunctions.UrlParse(txtSFTPurl.Text), UploadFunctions.SftpServerParse(txtSFTPserver.Text), Convert.ToInt32(txtSFTPport.Text), neSFTPLength.Value, chkSFTPAddPrefix.IsChecked == true, txtSFTPPrefix.Text, iPath);
                    Task test = new Task(uploadInfo, UploadOption.SFTP);
                    testSFTP.IsIndeterminate = true;
                    test.TaskProgressChanged += (senders, es) =>
                    {
                        if (es.ProgressPercentage > 0)
                        {
                            testSFTP.IsIndeterminate = false;
                        }
                        testSFTP.Progress = es.ProgressPercentage;
                        testSFTP.Status = es.Message;
                    };
                    test.TaskCompleted += (senders, es) =>
                    {
                        MessageBox.Show("Your FTP settings worked.", "Worked", MessageBoxButton.OK, MessageBoxImage.Information);
                        testSFTP.Status = "Settings worked";
                        testSFTP.btnTest.IsEnabled = true;
                        // The file to delete is taken from the task's UploadInfo (LocalFile),
                        // which was given iPath above.
                        File.Delete(test.Info.LocalFile);
                    };
                    test.TaskFailed += (senders, es) =>
                    {
                        testSFTP.Status = "Failed";
                        testSFTP.btnTest.IsEnabled = true;
                        MessageBox.Show(es.Error.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        File.Delete(test.Info.LocalFile);
                    };
                    test.Start();
                }
                else
                {
                    MessageBox.Show("You must be a pro or basic member to use this feature.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    testSFTP.btnTest.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, false);
                testSFTP.btnTest.IsEnabled = true;
            }
        }

        private void testMobileMe_ButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                throw new NotImplementedException("Sorry MobileMe (WebDav) uploading is not implimented yet.");
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, false);
            }
        }

        private void testAmazonS3_ButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                throw new NotImplementedException("Sorry Amazon S3 uploading is not implimented yet.");
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, false);
            }
        }

        private void testRackSpace_ButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Rackspace testing is limited to pro accounts, matching IsMember, which enables
                // this tab only for pro.
                if (User.AccountType == AccountType.Pro)
                {
                    string iPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\UploadTest" + TinyFunctions.RandomString(5) + ".png";
                    TCapture.GetBitmapFromBitmapSource("pack://application:,,,/QuaneFen.ico").Save(iPath);

                    testRackSpace.btnTest.IsEnabled = false;
                    // This UploadInfo takes no server, URL or port. It takes the
                    // RackDir-normalized path and an encoding chosen by the index of
                    // cboRackEncoding.
                    UploadInfo uploadInfo = new UploadInfo(txtRackUsername.Text, txtRackPassword.Password, UploadFunctions.RackDir(txtRackPath.Text), neRackLength.Value, chkRackAddPrefix.IsChecked == true, txtRackPrefix.Text, UploadFunctions.GetEncoding(cboRackEncoding.SelectedIndex), iPath);
                    Task test = new Task(uploadInfo, UploadOption.RackspaceCloud);
                    testRackSpace.IsIndeterminate = true;
                    test.TaskProgressChanged += (senders, es) =>
                    {
                        if (es.ProgressPercentage > 0)
                        {
                            testRackSpace.IsIndeterminate = false;
                        }
                        testRackSpace.Progress = es.ProgressPercentage;
                        testRackSpace.Status = es.Message;
                    };
                    test.TaskCompleted += (senders, es) =>
                    {
                        MessageBox.Show("Your Rackspace settings worked.", "Worked", MessageBoxButton.OK, MessageBoxImage.Information);
                        testRackSpace.Status = "Settings worked";
                        testRackSpace.btnTest.IsEnabled = true;
                        File.Delete(iPath);
                    };
                    test.TaskFailed += (senders, es) =>
                    {
                        testRackSpace.Status = "Failed";
                        testRackSpace.btnTest.IsEnabled = true;
                        MessageBox.Show(es.Error.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        File.Delete(iPath);
                    };
                    test.Start();
                }
                else
                {
                    MessageBox.Show("You must be a pro member to use this feature.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    testRackSpace.btnTest.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, false);
                testRackSpace.btnTest.IsEnabled = true;
            }
        }

        /// <summary>
        /// Proxy fields are saved together only when this button is pressed, unlike the service
        /// passwords, which are saved as they change.
        /// </summary>
        private void btnSaveProxy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Properties.Settings.Default.ProxyAddress = txtProxyAddress.Text;
                Properties.Settings.Default.ProxyPort = txtProxyPort.Text;
                Properties.Settings.Default.ProxyUser = txtProxyUsername.Text;
                // The proxy password is encrypted and stored even when empty. Window_Loaded then
                // skips decrypting it because the stored string is empty.
                Properties.Settings.Default.ProxyPassword = CryptographyHelper.EncryptData(txtProxyPassword.Password);
                Properties.Settings.Default.ProxyEnabled = chkProxyEnabled.IsChecked == true;
                Properties.Settings.Default.Save();
                MessageBox.Show("Your proxy settings have been saved.", "Saved", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        /// <summary>
        /// Validates the email first, then requires both fields to be non-empty before contacting
        /// the server.
        /// </summary>
        private void btnSignIn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!TinyFunctions.IsEmail(txtEmail.Text))
                {
                    MessageBox.Show("Please enter a valid email address.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    if (txtEmail.Text.Length > 0 && txtPassword.Password.Length > 0)
                    {
                        // Only the hash of the typed password is sent. CheckLogin stores that
                        // hash, and Window_Loaded later sends it again when re-checking.
                        CheckLogin(txtEmail.Text, UploadFunctions.HashPass(txtPassword.Password));
                    }
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, false);
            }
        }

        /// <summary>
        /// Runs when the LoggedIn fade-in ends. It enables the logged-in panel and raises it above
        /// the login panel so it receives input.
        /// </summary>
        private void SignInAnimation(object sender, EventArgs e)
        {
            Login.IsEnabled = false;
            LoggedIn.IsEnabled = true;
            Panel.SetZIndex(Login, 0);
            Panel.SetZIndex(LoggedIn, 1);
        }

        /// <summary>
        /// Clears the stored and in-memory credentials, reverts to a free account, clears member
        /// settings, cross-fades back to the login panel and rebuilds the menu.
        /// </summary>
        private void btnSignOut_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Properties.Settings.Default.Username = string.Empty;
                Properties.Settings.Default.Password = string.Empty;
                Properties.Settings.Default.Save();

                User.AccountType = AccountType.Free;
                User.Username = string.Empty;
                User.Password = string.Empty;
                User.LoggedIn = false;
                txtEmail.Clear();
                txtPassword.Clear();
                // NotMember(true) also forces the upload option back to 0, so a member-only
                // service can't remain selected after signing out.
                NotMember(true);

                FadeElement(LoggedIn, 1, 0, TimeSpan.FromMilliseconds(700), null);
                FadeElement(Login, 0, 1, TimeSpan.FromMilliseconds(700), SignOutAnimation);
                // Rebuilds the menu after the account type has changed, so it reflects the free
                // account.
                Program.PopulateMenu();
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, false);
            }
        }

        /// <summary>
        /// Mirror of SignInAnimation: when the login fade-in ends, the login panel becomes enabled
        /// and topmost.
        /// </summary>
        private void SignOutAnimation(object sender, EventArgs e)
        {
            Login.IsEnabled = true;
            LoggedIn.IsEnabled = false;
            Panel.SetZIndex(Login, 1);
            Panel.SetZIndex(LoggedIn, 0);
        }

        private void btnOnlineAccount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Process.Start with an address string opens it through the shell in the default
                // browser.
                Process.Start("http://beta.grabservice.example/panel/login");
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        /// <summary>
        /// Same reuse-or-create pattern as the hotkeys button: a visible update window is focused,
        /// otherwise a new Download window replaces Program.DownloadRef and is shown modally.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Program.DownloadRef.IsVisible)
                {
                    Program.DownloadRef.Focus();
                }
                else
                {
                    Program.DownloadRef = new Download();
                    Program.DownloadRef.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        #region Login
        //Handles fading of a control
        public void FadeElement(FrameworkElement obj, double from, double to, TimeSpan duration, EventHandler completed)
        {
            // Animates Opacity from one value to another over the given duration. The optional
            // callback runs when the animation itself completes.
            Storyboard sb = new Storyboard();
            DoubleAnimation db = new DoubleAnimation() { From = from, To = to };
            if (completed != null) db.Completed += completed;
            db.Duration = new Duration(duration);
            // The target is found by name within this window's name scope through sb.Begin(this),
            // so obj must have a Name that is registered there. Because of the default HoldEnd
            // fill, the final opacity is kept after the animation ends.
            Storyboard.SetTargetName(db, obj.Name);
            Storyboard.SetTargetProperty(db, new PropertyPath(UIElement.OpacityProperty));
            sb.Children.Add(db);
            sb.Begin(this);
        }

        /// <summary>
        /// Disables all five member upload tabs and optionally wipes member settings. It always
        /// forces the upload service back to the non-member option at index 0.
        /// </summary>
        private void NotMember(bool ClearSettings)
        {
            tbuFTP.IsEnabled = false;
            tbuSFTP.IsEnabled = false;
            tbuMobileMe.IsEnabled = false;
            tbuS3.IsEnabled = false;
            tbuRackspace.IsEnabled = false;

            if (ClearSettings)
            {
                ClearMemberSettings();
            }

            //Makes sure that no prefences are for member only services
            tcUpload.SelectedIndex = 0;
            // Setting tcUpload to 0 above already raises tcUpload_SelectionChanged, which saves
            // the index itself once TabLoaded is true. This line also stores the value while
            // loading, when that handler skips saving.
            Properties.Settings.Default.UploadOption = (int)UploadOption.QuaneFen;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Enables FTP and SFTP. For pro it also enables Rackspace and keeps the MobileMe and S3
        /// tabs disabled; for basic those three tabs keep whatever state they already had.
        /// </summary>
        private void IsMember(bool pro)
        {
            tbuFTP.IsEnabled = true;
            tbuSFTP.IsEnabled = true;
            if (pro)
            {
                tbuMobileMe.IsEnabled = false;
                tbuS3.IsEnabled = false;
                tbuRackspace.IsEnabled = true;
            }
        }

        /// <summary>
        /// Empties the five service password boxes in the window, then
        /// TinyFunctions.ClearMemberSettings handles the stored side.
        /// </summary>
        private void ClearMemberSettings()
        {
            var passwordBoxes = new System.Collections.Generic.List<PasswordBox>() { txtFTPpassword, txtSFTPpassword, txtMMpassword, txtAmazonPassword, txtRackPassword };
            foreach (var box in passwordBoxes)
            {
                box.Clear();
            }
            TinyFunctions.ClearMemberSettings();
        }

        /// <summary>
        /// Verifies credentials with the server's user/verify call and applies the result. A
        /// failure leaves the user reset and non-member. Success sets the account tier from the
        /// response headers, stores the credentials and switches to the logged-in panel.
        /// </summary>
        private void CheckLogin(string Username, string Password)
        {
            try
            {
                tcSettings.Effect = new BlurEffect { Radius = 3 };
                // DoEvents lets the blur render before the request below runs on the UI thread.
                TinyFunctions.DoEvents();

                // Each row is a name/value pair sent with the request. The second value is already
                // a hash, whether it comes from the sign-in box or from settings.
                string[,] args = new string[,] { { "email", Username }, { "passwordhash", Password } };

                using (HttpWebResponse res = Server.MakeRequest(args, "user/verify"))
                {
                    //This check is for when using the old site.
                    if (res == null || res.Headers.ToString().Contains("X-Error-Text"))
                    {
                        // A null response means the request failed, and the server's last error is
                        // shown if there is one. Otherwise the X-Error-Text header holds the
                        // message to show.
                        if (res == null)
                        {
                            if (Server.GetLastError() != null) MessageBox.Show(Server.GetLastError().Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        else
                        {
                            MessageBox.Show(res.Headers["X-Error-Text"], "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        // On either failure the user is reset and member tabs are disabled, but
                        // member settings are kept because NotMember is given false.
                        User.Reset();
                        NotMember(false);
                        tcSettings.Effect = null;
                        return;
                    }

                    using (StreamReader sr = new StreamReader(res.GetResponseStream()))
                    {
                        // Only response headers are used: name, email and the paid tier shown with
                        // its first letter upper-cased.
                        lblName.Content = res.Headers["X-User-Name"];
                        lblAccount.Content = res.Headers["X-User-Email"];
                        lblAccountType.Content = TinyFunctions.UppercaseFirst(res.Headers["X-User-Paid"]);

                        // "pro" and "basic" must match exactly. Any other value, including a
                        // missing header, is treated as a free account and its member settings are
                        // cleared.
                        if (res.Headers["X-User-Paid"] == "pro")
                        {
                            IsMember(true);
                            User.AccountType = AccountType.Pro;
                        }
                        else if (res.Headers["X-User-Paid"] == "basic")
                        {
                            IsMember(false);
                            User.AccountType = AccountType.Basic;
                        }
                        else
                        {
                            NotMember(true);
                            User.AccountType = AccountType.Free;
                        }

                        // The credentials are stored and the session is marked logged in for every
                        // tier, free included, so Window_Loaded can re-check them next time.
                        Properties.Settings.Default.Username = Username;
                        Properties.Settings.Default.Password = Password;
                        Properties.Settings.Default.Save();

                        User.LoggedIn = true;
                        User.Username = Username;
                        User.Password = Password;
                        tcSettings.Effect = null;

                        //Build personal upload URL example
                        if (User.AccountType == AccountType.Basic)
                        {
                            // Built again here because these labels were skipped in Window_Loaded
                            // while the account tier was still unknown.
                            BuildFTPexample(null, null);
                            BuildSFTPexample(null, null);
                        }
                        else if (User.AccountType == AccountType.Pro)
                        {
                            BuildFTPexample(null, null);
                            BuildSFTPexample(null, null);
                            BuildMMexample(null, null);
                            BuildS3example(null, null);
                            BuildRackexample(null, null);
                        }

                        FadeElement(Login, 1, 0, TimeSpan.FromMilliseconds(700), null);
                        FadeElement(LoggedIn, 0, 1, TimeSpan.FromMilliseconds(700), SignInAnimation);
                        // Rebuilds the menu once the account type is known.
                        Program.PopulateMenu();
                    }
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, false);
            }
        }
        #endregion

        /// <summary>
        /// The box is set to whatever RunOnStartup returns. If that differs from the requested
        /// state, the assignment raises the opposite handler, which calls RunOnStartup again with
        /// the reported value.
        /// </summary>
        private void chkStartup_Checked(object sender, RoutedEventArgs e)
        {
            chkStartup.IsChecked = TinyFunctions.RunOnStartup(true);
        }

        private void chkStartup_Unchecked(object sender, RoutedEventArgs e)
        {
            chkStartup.IsChecked = TinyFunctions.RunOnStartup(false);
        }
    }
}
