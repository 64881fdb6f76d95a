namespace QuaneFen
{
    using System;
    using System.Reflection;
    using System.Windows;

    /// <summary>
    /// Shows the program's name and version. Program.About_Click opens a new one as a dialog.
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            this.InitializeComponent();
            lblVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // About_Click started the tray animation before opening this window.
                Program.StopProcess();
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }
    }
}
