/*
 * Helpers for uploads: choosing a random file name not yet in a list, reading names from an XML
 * listing, normalising directory, SFTP host, FTP host and web address strings, hashing a password
 * to hex MD5, looking up a MIME type in the Windows registry, and mapping a number to a text
 * encoding. Every member is static and keeps no state, so calls can come in any order; only
 * GenerateName shows UI.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Xml;
using Microsoft.Win32;

namespace QuaneFen
{
    class UploadFunctions
    {
        /// <summary>
        /// Builds prefix (when prefix is true), a random string and the extension of file, and
        /// regenerates until the result is not in files. letters grows by one once the distinct
        /// candidates seen reach 62^letters; with length 1, the 62nd distinct candidate triggers
        /// the warning and later candidates use 2 characters. files is compared by whole string, so
        /// its entries must include the same prefix and extension.
        /// </summary>
        public static string GenerateName(ArrayList files, int length, bool prefix, string prefixText, string file)
        {
            // Set fields
            var seenNames = new ArrayList();
            var letters = length;
            var counts = 0;
            var name = prefix ? prefixText + TinyFunctions.RandomString(length) + Path.GetExtension(file) : TinyFunctions.RandomString(length) + Path.GetExtension(file);

            // Repeats until the name is absent from files. seenNames counts only the distinct
            // candidates seen within this call, and each candidate includes the prefix and
            // extension.
            do
            {
                // Count each distinct name that has been generated
                if (!seenNames.Contains(name))
                {
                    seenNames.Add(name);
                    counts++;
                }

                // If the count is equalant to getting all possible combinations
                if (counts >= Math.Pow(62, letters))
                {
                    MessageBox.Show("All combinations for " + letters + " letter names have been taken. " + (letters + 1) + " letter names will be generated instead; we suggest you reflect the change in your preferences to avoid this message in the future.", "Grab names taken", MessageBoxButton.OK, MessageBoxImage.Warning);
                    letters = letters + 1;
                }

                name = prefix ? prefixText + TinyFunctions.RandomString(letters) + Path.GetExtension(file) : TinyFunctions.RandomString(letters) + Path.GetExtension(file);
            }
            while (files.Contains(name));

            return name;
        }

        /// <summary>
        /// Returns the text of the name child of each object element directly under the root, in
        /// document order; null or empty input gives an empty list. Malformed XML, or an object
        /// element without name, throws, since nothing here catches.
        /// </summary>
        public static ArrayList GetRackList(string xml)
        {
            // If the string is valid
            if (xml != null && xml.Length > 0)
            {
                ArrayList arrList = new ArrayList();

                XmlDocument doc = new XmlDocument();
                doc.InnerXml = xml;
                XmlElement root = doc.DocumentElement;
                XmlNodeList nodes = root.SelectNodes("object");

                foreach (XmlElement element in nodes)
                {
                    // InnerXml keeps markup and escapes, so "&amp;" stays as written.
                    arrList.Add(element["name"].InnerXml);
                }

                return arrList;
            }
            else
            {
                return new ArrayList();
            }
        }

        /// <summary>
        /// Strips every leading and trailing slash or backslash but keeps inner ones, so "/a/b//"
        /// becomes "a/b" and a string of only slashes becomes empty.
        /// </summary>
        public static string DirParse(string dir)
        {
            while (dir.StartsWith("/") || dir.StartsWith("\\")) dir = dir.Substring(1);
            while (dir.EndsWith("/") || dir.EndsWith("\\")) dir = dir.Remove(dir.Length - 1, 1);
            return dir;
        }

        /// <summary>
        /// Forces leading and trailing forward slashes: "" becomes "/", "a" becomes "/a" then
        /// "/a/", and "/" stays "/" because the trailing check needs two characters.
        /// </summary>
        public static string RackDir(string dir)
        {
            if (!dir.StartsWith("/") && dir.Length >= 1) dir = ("/" + dir);
            if (!dir.EndsWith("/") && dir.Length >= 2) dir = dir + "/";
            if (dir.Length <= 0) dir = "/";
            return dir;
        }

        public static string SftpServerParse(string host)
        {
            if (host.StartsWith("sftp://")) host = host.Substring(7);
            if (host.StartsWith("sftp.")) host = host.Substring(5);
            while (host.EndsWith("/") || host.EndsWith("\\")) host = host.Remove(host.Length - 1, 1);
            return host;
        }

        public static string FtpServerParse(string Host)
        {
            // Append FTP prefix if it does not exist
            if (!Host.StartsWith("ftp://")) Host = "ftp://" + Host;

            //Replaces www and http and lower case and send
            Host = Host.ToLower().Replace("www.", "").Replace("http://", "").Replace("https://", "");

            // Append a trailing slash to the end of the string
            if (Host.Substring(Host.Length - 1, 1) != "/") Host = Host + "/";

            return Host;
        }

        public static string UrlParse(string Url)
        {
            if (Url.Length != 0)
            {
                // Append a trailing slash to the end of the string
                if (Url.Substring(Url.Length - 1, 1) != "/") Url = Url + "/";
            }
            else
            {
                Url = Url + "/";
            }

            // Append http:// prefix if it does not exist
            if (!Url.StartsWith("http://") && !Url.StartsWith("https://")) Url = "http://" + Url;

            return Url;
        }

        /// <summary>
        /// Returns the MD5 digest of the ASCII bytes of Password as 32 lowercase hex characters,
        /// two per byte; non-ASCII characters become '?' before hashing. Any exception, such as a
        /// null Password, returns null.
        /// </summary>
        public static string HashPass(string Password)
        {
            try
            {
                byte[] data = Encoding.ASCII.GetBytes(Password);

                using (MD5 MD5hash = new MD5CryptoServiceProvider())
                {

                    data = MD5hash.ComputeHash(data);
                    StringBuilder sbParse = new StringBuilder();

                    foreach (Byte b in data) // Loop through each byte of the hashed data
                    {
                        sbParse.Append(b.ToString("x2"));
                    }

                    return sbParse.ToString(); // Returns MD5 Hash
                }
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Reads the "Content Type" value under HKEY_CLASSES_ROOT for the lowercased extension,
        /// falling back to application/octet-stream when key or value is missing, and closes the
        /// key.
        /// </summary>
        public static string MimeType(string Filename)
        {
            string mime = "application/octet-stream";
            string ext = System.IO.Path.GetExtension(Filename).ToLower();
            RegistryKey rk = Registry.ClassesRoot.OpenSubKey(ext);
            if (rk != null && rk.GetValue("Content Type") != null)
                mime = rk.GetValue("Content Type").ToString();
            if (rk != null) rk.Close();
            return mime;
        }

        /// <summary>
        /// Maps 0 to ASCII, 1 to UTF-16 little-endian, 2 to UTF-7, 3 to UTF-8 and 4 to UTF-32; any
        /// other value, or a logged exception, gives ASCII.
        /// </summary>
        public static Encoding GetEncoding(int opt)

        {
            try
            {
                switch (opt)
                {
                    case 0:
                        return Encoding.ASCII;
                    case 1:
                        return Encoding.Unicode;
                    case 2:
                        return Encoding.UTF7;
                    case 3:
                        return Encoding.UTF8;
                    case 4:
                        return Encoding.UTF32;
                    default:
                        return Encoding.ASCII;
                }
            }

            catch (Exception e)
            {
                TinyFunctions.LogError(e, true);
                return Encoding.ASCII;
            }
        }
    }
}
