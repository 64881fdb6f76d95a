using System;
using System.Net;
using QuaneFen.Properties;

namespace QuaneFen
{
    /// <summary>
    /// The signed-in state shared by every window. Password holds the hash that the server
    /// checks, never the typed password; both strings are empty, not null, while signed out.
    /// </summary>
    public static class User
    {
        public static string Username = string.Empty;
        public static string Password = string.Empty;
        public static bool LoggedIn = false;
        public static AccountType AccountType = AccountType.Free;

        public static void Reset()
        {
            Username = string.Empty;
            Password = string.Empty;
            LoggedIn = false;
            AccountType = AccountType.Free;
        }

        // The proxy of the Proxy settings, with its stored password decrypted
        public static WebProxy GetProxy()
        {
            WebProxy proxy = new WebProxy(Settings.Default.ProxyAddress, Convert.ToInt32(Settings.Default.ProxyPort));
            proxy.Credentials = new NetworkCredential(Settings.Default.ProxyUser, CryptographyHelper.DecryptData(Settings.Default.ProxyPassword));
            return proxy;
        }
    }
}
