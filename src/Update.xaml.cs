/*
 * Shows that a newer QuaneFen version is available, loads a "what's new" page from the given URL,
 * and lets the user install, be reminded later or skip. Installing, either from the button or at
 * once when the AutoUpdate setting is on, blurs this window, opens the Download window as a modal
 * dialog, and then closes. Every entry point catches exceptions and passes them to
 * TinyFunctions.LogError rather than letting them escape.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using QuaneFen.Properties;
using System.Reflection;

namespace QuaneFen
{
    /// <summary>
    /// Interaction logic for Update.xaml
    /// </summary>
    public partial class Update : Window
    {
        public Update()
        {
            InitializeComponent();
        }

        public Update(string url, string version)
        {
            try
            {
                InitializeComponent();
                lblVersion.Content = "QuaneFen " + version + " is avaliable - you have " +
                    Assembly.GetExecutingAssembly().GetName().Version.ToString() +
                    ". Would you like to download it?";
                // A malformed URL makes the Uri constructor throw, which the catch below logs.
                WhatsNew.Navigate(new Uri(url));

                // With AutoUpdate on, the download dialog opens during construction, before the
                // caller has shown this window.
                if (Settings.Default.AutoUpdate)
                {
                    this.StartUpdate();
                }
            }
            catch (Exception Ex)
            {
                TinyFunctions.LogError(Ex, true);
            }
        }

        public void StartUpdate()
        {
            try
            {
                // The blur marks this window as sitting behind the modal Download dialog, and the
                // finally block removes it even on error.
                BlurEffect objBlur = new BlurEffect();
                objBlur.Radius = 3;
                this.Effect = objBlur;

                Download objDownload = new Download();
                objDownload.ShowDialog();

                //if the user didnt cancel
                if ((objDownload.DialogResult.HasValue) && objDownload.DialogResult.Value)
                {
                    this.Effect = null;
                    this.Close();
                }

                // Reached whether the download dialog returned true, false or no result.
                this.Close();
            }
            catch (Exception Ex)
            {
                TinyFunctions.LogError(Ex, true);
            }
            finally
            {
                this.Effect = null;
            }
        }

        private void btnInstall_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.StartUpdate();
            }
            catch (Exception Ex)
            {
                TinyFunctions.LogError(Ex, true);
            }
        }

        private void btnRemind_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception Ex)
            {
                TinyFunctions.LogError(Ex, true);
            }
        }

        /// <summary>
        /// Behaves like Remind and only closes the window, storing nothing about the skipped
        /// version.
        /// </summary>
        private void btnSkip_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception Ex)
            {
                TinyFunctions.LogError(Ex, true);
            }
        }
    }
}
