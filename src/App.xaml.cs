using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Shell;

namespace QuaneFen
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, ISingleInstanceApp
    {
        /// <summary>
        /// Only the first process to claim this name runs the app. Later launches pass their
        /// arguments to it.
        /// </summary>
        private const string Unique = "QuaneFen_Unique_w00o";

        [STAThread]
        public static void Main()
        {
            if (Microsoft.Shell.SingleInstance<App>.InitializeAsFirstInstance(Unique))
            {
                App application = new App();
                application.InitializeComponent();
                // Run blocks until shutdown, so Cleanup runs only after the app exits.
                application.Run();

                // Allow single instance code to perform cleanup operations
                Microsoft.Shell.SingleInstance<App>.Cleanup();
            }
        }

        #region ISingleInstanceApp Members

        // This method will be called when another instance of this application is started in an attempt to launch again
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            // Runs in the first instance with a later launch's arguments, for example files sent
            // to the app.
            Program.CommandArgs(args);
            return true;
        }

        #endregion
    }
}
