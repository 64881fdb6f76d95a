// Stand-in for the QuaneFen web service, for local runs and tests only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace QuaneFen.StandIn
{
    // Serves the QuaneFen API (v3.php?m=...) on http://127.0.0.1:<port>/ from in-memory accounts
    // and grabs.
    public class StandInServer : HttpStandIn
    {
        private class Account
        {
            public string Email, Password, Name, Paid;
        }

        private class Grab
        {
            public string Id, Owner, Path, Date, Title, Description, ContentType;
            public byte[] Data;
        }

        private class Part
        {
            public string Name, FileName, ContentType;
            public byte[] Data;
        }

        private readonly List<Account> accounts = new List<Account>();
        private readonly List<Grab> grabs = new List<Grab>();
        private int nextId = 1;

        // Accounts as "email:password:name:paid"; paid is "pro", "basic" or anything else for free.
        public StandInServer(int port, params string[] accounts) : base(port)
        {
            foreach (string spec in accounts)
            {
                string[] f = spec.Trim().Split(new[] { ':' }, 4);
                if (f.Length < 2)
                {
                    throw new ArgumentException("Account must be email:password:name:paid: " + spec);
                }
                string paid = f.Length > 3 ? f[3].Trim().ToLowerInvariant() : "";
                this.accounts.Add(new Account { Email = f[0], Password = f[1], Name = f.Length > 2 ? f[2] : f[0], Paid = paid == "pro" || paid == "basic" ? paid : "free" });
            }
        }

        // The client's ApiUrl setting: "http://127.0.0.1:<port>/api/v3.php?m="
        public string ApiUrl { get { return BaseAddress + "api/v3.php?m="; } }

        // Answered by app/version as X-Latest-Version.
        public string LatestVersion { get; set; } = "1.0.0.0";

        // The file served at /app/windows/setup.msi, the client's DownloadUrl; none gives 404.
        public string Installer { get; set; }

        protected override void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            HttpListenerResponse res = ctx.Response;
            string path = req.Url.AbsolutePath;
            if (path == "/api/v3.php")
            {
                byte[] body = ReadAll(req.InputStream);
                byte[] xml;
                string error = Api(req.QueryString["m"] ?? "", req.ContentType ?? "", body, res, out xml);
                if (error != null)
                {
                    res.AddHeader("X-Error-Text", error);
                }
                Answer(res, 200, xml, "text/xml; charset=utf-8");
                return;
            }
            if (path == "/notes")
            {
                Answer(res, 200, Encoding.UTF8.GetBytes("<html><body><h1>QuaneFen " + LatestVersion + "</h1><p>Release notes of the stand-in server.</p></body></html>"), "text/html; charset=utf-8");
                return;
            }
            if (path == "/app/windows/setup.msi" && Installer != null)
            {
                Answer(res, 200, File.ReadAllBytes(Installer), "application/x-msi");
                return;
            }
            Grab grab = grabs.FirstOrDefault(g => g.Path == path);
            if (grab != null && req.HttpMethod == "GET")
            {
                Answer(res, 200, grab.Data, grab.ContentType);
                return;
            }
            Answer(res, 404, Encoding.UTF8.GetBytes("Not found"), "text/plain");
        }

        // Runs one API method: sets the answer headers, gives any XML body, returns the error text or null.
        private string Api(string method, string contentType, byte[] body, HttpListenerResponse res, out byte[] xml)
        {
            xml = null;
            if (method == "app/version")
            {
                res.AddHeader("X-Latest-Version", LatestVersion);
                res.AddHeader("X-Release-Notes", BaseAddress + "notes");
                return null;
            }
            Dictionary<string, Part> parts = method == "grab/upload" ? ParseMultipart(body, contentType) : ParseForm(body);
            if (method != "user/verify" && method != "user/recent.xml" && method != "grab/update" && method != "grab/upload")
            {
                return "Unknown method.";
            }
            Account account = accounts.FirstOrDefault(a => string.Equals(a.Email, Text(parts, "email"), StringComparison.OrdinalIgnoreCase) && Md5(a.Password) == Text(parts, "passwordhash").ToLowerInvariant());
            if (account == null)
            {
                return "Invalid email or password.";
            }
            if (method == "user/verify")
            {
                res.AddHeader("X-User-Name", account.Name);
                res.AddHeader("X-User-Email", account.Email);
                res.AddHeader("X-User-Paid", account.Paid);
            }
            else if (method == "user/recent.xml")
            {
                int limit;
                if (!int.TryParse(Text(parts, "limit"), out limit))
                {
                    limit = int.MaxValue;
                }
                XElement root = new XElement("grabs", grabs.Where(g => g.Owner == account.Email).Reverse().Take(Math.Max(0, limit)).Select(g =>
                    new XElement("grab", new XAttribute("id", g.Id), new XAttribute("url", BaseAddress + g.Path.Substring(1)), new XAttribute("date", g.Date), new XAttribute("title", g.Title), new XAttribute("description", g.Description))));
                xml = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + root);
            }
            else if (method == "grab/update")
            {
                Grab grab = grabs.FirstOrDefault(g => g.Owner == account.Email && g.Id == Text(parts, "id"));
                if (grab == null)
                {
                    return "Grab not found.";
                }
                grab.Title = Text(parts, "title");
                grab.Description = Text(parts, "description");
            }
            else
            {
                Part file;
                if (!parts.TryGetValue("upload", out file) || file.FileName == null)
                {
                    return "No file uploaded.";
                }
                string id = (nextId++).ToString();
                Grab grab = new Grab
                {
                    Id = id, Owner = account.Email, Path = "/grabs/" + id + Path.GetExtension(file.FileName), Date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    Title = Text(parts, "title"), Description = Text(parts, "description"), ContentType = file.ContentType ?? "application/octet-stream", Data = file.Data
                };
                grabs.Add(grab);
                res.AddHeader("X-Grab-URL", BaseAddress + grab.Path.Substring(1));
                res.AddHeader("X-Grab-ID", grab.Id);
                res.AddHeader("X-Grab-Date", grab.Date);
            }
            return null;
        }

        private static string Text(Dictionary<string, Part> parts, string name)
        {
            Part p;
            return parts.TryGetValue(name, out p) ? Encoding.UTF8.GetString(p.Data) : "";
        }

        private static string Md5(string password)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.ASCII.GetBytes(password)).Select(b => b.ToString("x2")));
            }
        }

        private static byte[] ReadAll(Stream s)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }

        // application/x-www-form-urlencoded: a=b&c=d with %XX escapes and '+' for space
        private static Dictionary<string, Part> ParseForm(byte[] body)
        {
            Dictionary<string, Part> parts = new Dictionary<string, Part>();
            foreach (string pair in Encoding.ASCII.GetString(body).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string name = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
                string value = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                parts[name] = new Part { Name = name, Data = Encoding.UTF8.GetBytes(value) };
            }
            return parts;
        }

        // multipart/form-data, parsed on bytes so binary file parts stay exact
        private static Dictionary<string, Part> ParseMultipart(byte[] body, string contentType)
        {
            Dictionary<string, Part> parts = new Dictionary<string, Part>();
            Match bm = Regex.Match(contentType, "boundary=\"?([^\";]+)\"?");
            if (!bm.Success)
            {
                return parts;
            }
            byte[] first = Encoding.ASCII.GetBytes("--" + bm.Groups[1].Value);
            byte[] delimiter = Encoding.ASCII.GetBytes("\r\n--" + bm.Groups[1].Value);
            int pos = IndexOf(body, first, 0);
            pos = pos < 0 ? -1 : pos + first.Length;
            while (pos >= 0)
            {
                if (pos + 2 > body.Length || (body[pos] == '-' && body[pos + 1] == '-'))
                {
                    break;
                }
                int headEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), pos);
                int next = headEnd < 0 ? -1 : IndexOf(body, delimiter, headEnd + 4);
                if (next < 0)
                {
                    break;
                }
                string head = Encoding.UTF8.GetString(body, pos, headEnd - pos);
                Match name = Regex.Match(head, "\\bname=\"([^\"]*)\"");
                Match file = Regex.Match(head, "\\bfilename=\"([^\"]*)\"");
                Match type = Regex.Match(head, "Content-Type:\\s*([^\\r\\n]+)", RegexOptions.IgnoreCase);
                Part part = new Part { Name = name.Groups[1].Value, FileName = file.Success ? file.Groups[1].Value : null, ContentType = type.Success ? type.Groups[1].Value.Trim() : null };
                part.Data = new byte[next - headEnd - 4];
                Buffer.BlockCopy(body, headEnd + 4, part.Data, 0, part.Data.Length);
                parts[part.Name] = part;
                pos = next + delimiter.Length;
            }
            return parts;
        }

        private static int IndexOf(byte[] haystack, byte[] needle, int start)
        {
            for (int i = start; i <= haystack.Length - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && haystack[i + j] == needle[j])
                {
                    j++;
                }
                if (j == needle.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
