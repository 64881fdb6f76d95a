namespace QuaneFen
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Windows;
    using System.Windows.Interop;

    /// <summary>
    /// The start-up window. It is never shown: it only gives the app a window handle for the
    /// hotkeys, and keeps the app running until Quit calls Shutdown. Visibility is set to Hidden
    /// in the markup, so the StartupUri navigation does not show it.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            this.InitializeComponent();

            // A hidden window gets no handle by itself. Making it here raises SourceInitialized,
            // where the start-up work runs.
            new WindowInteropHelper(this).EnsureHandle();
        }

        // The start-up work waits for the dispatcher, since the menu's sync and the uploads of the
        // command line run nested dispatcher frames and windows.
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(Start));
        }

        private void Start()
        {
            // Signing in comes first: the tray menu and the command line arguments depend on it.
            SignIn();
            Program.MakeControls();

            try
            {
                Program.HotkeyMan = new HotkeyManager(this);
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, false);
                return;
            }

            RegisterHotkey(Properties.Settings.Default.SelectCombo, 4929, new Hotkey.HotkeyPressedEvent(TinyFunctions.SelecteArea));
            RegisterHotkey(Properties.Settings.Default.ActiveCombo, 4930, new Hotkey.HotkeyPressedEvent(TinyFunctions.ActiveWindow));
            RegisterHotkey(Properties.Settings.Default.FullCombo, 4931, new Hotkey.HotkeyPressedEvent(TinyFunctions.FullScreen));

            // Files given to this first launch are handled as a later launch's are in
            // App.SignalExternalCommandLineArgs. The first argument is the program's own name.
            Program.CommandArgs(Environment.GetCommandLineArgs().Skip(1).ToList());
        }

        // Signs in again with the saved login, as Preferences.CheckLogin does, but without
        // messages. Any failure leaves the user signed out.
        private static void SignIn()
        {
            try
            {
                string username = Properties.Settings.Default.Username;
                string password = Properties.Settings.Default.Password;

                // The stored password is already the hash.
                if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password)) return;

                using (HttpWebResponse res = Server.MakeRequest(new string[,] { { "email", username }, { "passwordhash", password } }, "user/verify"))
                {
                    if (res == null || res.Headers["X-Error-Text"] != null)
                    {
                        User.Reset();
                        return;
                    }

                    if (res.Headers["X-User-Paid"] == "pro")
                    {
                        User.AccountType = AccountType.Pro;
                    }
                    else if (res.Headers["X-User-Paid"] == "basic")
                    {
                        User.AccountType = AccountType.Basic;
                    }
                    else
                    {
                        User.AccountType = AccountType.Free;
                    }

                    User.Username = username;
                    User.Password = password;
                    User.LoggedIn = true;
                }
            }
            catch (Exception ex)
            {
                User.Reset();
                TinyFunctions.LogError(ex, true);
            }
        }

        // Registers one saved combination. A bad one is logged, and the others still register.
        private static void RegisterHotkey(string combo, int id, Hotkey.HotkeyPressedEvent pressed)
        {
            try
            {
                Program.HotkeyMan.Register(new Hotkey(combo, id, pressed));
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }
    }
}
