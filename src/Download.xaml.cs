/*
 * Downloads an installer from the URL stored in settings to a fixed file on the user's desktop
 * through one static WebClient, showing progress in this window. Loading the window attaches the
 * handlers and starts the transfer. Progress events update the bar and the byte label. Completion
 * marks the settings as updated, starts the installer and shuts the application down. Cancel stops
 * the transfer, deletes the partial file and closes the window, and closing detaches the handlers
 * and disposes the client.
 */
using System.Windows;
using System.ComponentModel;
using System.Windows.Threading;
using System;
using System.Windows.Controls;
using System.Net;
using System.Diagnostics;
using System.Threading;
using System.IO;

namespace QuaneFen
{
    /// <summary>
    /// Interaction logic for Download.xaml
    /// </summary>
    public partial class Download : Window
    {
        /// <summary>
        /// Static, so every Download window shares this one client and whatever handlers are
        /// attached to it.
        /// </summary>
        public static WebClient Client = new WebClient();

        public Download()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs for each progress report; ProgressPercentage runs from 0 to 100, so 512 of 1024
        /// bytes received sets the bar to 50.
        /// </summary>
        public void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        { 
            try
            {
                pbDownload.Value = e.ProgressPercentage;           
                DownloadDone.Content = (TinyFunctions.GetFileSize(e.BytesReceived) + " of " + TinyFunctions.GetFileSize(e.TotalBytesToReceive));
            }
            catch (Exception E)
            {
                TinyFunctions.LogError(E);
            }
        }

        public void DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                // A cancelled transfer does nothing here, because Cancel_Click deletes the file
                // and closes the window itself.
                if (!e.Cancelled)
                {
                    // A failed download is shown and nothing is installed; Cancel then removes
                    // what was written
                    if (e.Error != null)
                    {
                        TinyFunctions.LogError(e.Error, false);
                        return;
                    }
                    Cancel.IsEnabled = false;
                    Thread.Sleep(100);
                    // Saved before the shutdown so the flag is still set on the next start.
                    Properties.Settings.Default.Updated = true;
                    Properties.Settings.Default.Save();
                    // Checks the same desktop path the download wrote to; if the file is missing,
                    // nothing is launched but the application still shuts down.
                    if (File.Exists(System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\tmpQuaneFenInstall.msi"))
                    {
                        Process.Start(System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\tmpQuaneFenInstall.msi");
                    }
                    Application.Current.Shutdown();
                }
            }
            catch (Exception E)
            {
                TinyFunctions.LogError(E);
            }
        }

        //Event is Fired When Program is Loaded
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //initialize all events
                Client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressChanged);
                Client.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadFileCompleted);

                // Starts the transfer without blocking the window; the handlers are attached first
                // so that no early event is missed.
                Client.DownloadFileAsync(new Uri(Properties.Settings.Default.DownloadUrl), System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\tmpQuaneFenInstall.msi");
            }
            catch (Exception E)
            {
                TinyFunctions.LogError(E);
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // CancelAsync only requests the stop; the pauses below give it time to take effect
                // before the file is checked and deleted.
                Client.CancelAsync();
                System.Threading.Thread.Sleep(1000);
                if (File.Exists(System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\tmpQuaneFenInstall.msi"))
                {
                    System.Threading.Thread.Sleep(1000);
                    File.Delete(System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\tmpQuaneFenInstall.msi");
                }
                this.Close();
            }
            catch (Exception E)
            {
                TinyFunctions.LogError(E);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The client is shared, so a later window's download must not call this one
                Client.DownloadProgressChanged -= DownloadProgressChanged;
                Client.DownloadFileCompleted -= DownloadFileCompleted;
                Client.Dispose();
            }
            catch (Exception E)
            {
                TinyFunctions.LogError(E);
            }
        }
    }
}
