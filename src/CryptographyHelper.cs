/*
 * Turns a string into Base64 text protected by Windows DPAPI under the local-machine scope, and
 * back again. Both directions use the same fixed entropy bytes and UTF-16 text, so each only
 * reverses the other. Any failure returns an empty string instead of throwing.
 */
namespace QuaneFen
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    public class CryptographyHelper
    {
        const string EntropyValue = "QuadaDor";

        public static string EncryptData(string stringToEncrypt)
        {
            try
            {
                return Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(stringToEncrypt), Encoding.Unicode.GetBytes(EntropyValue), DataProtectionScope.LocalMachine));
            }
            catch (Exception) { return String.Empty; }
        }

        public static string DecryptData(string stringToDecrypt)
        {
            try
            {
                return Encoding.Unicode.GetString(ProtectedData.Unprotect(Convert.FromBase64String(stringToDecrypt), Encoding.Unicode.GetBytes(EntropyValue), DataProtectionScope.LocalMachine));
            }
            catch (Exception) { return String.Empty; }
        }
    }
}
