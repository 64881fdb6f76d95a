// Stand-in for Rackspace Cloud Files, for local runs only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace QuaneFen.StandIn
{
    // Serves what Task.UploadRackspace asks on http://127.0.0.1:<port>/: the auth exchange at
    // /v1.0, the CDN management HEAD at /cdn-manage/<user>/<container>, the container listing and
    // the object PUT at /storage/<user>/<container>[/<name>], and the public copies at
    // /cdn/<user>/<container>/<name>. Containers and objects are kept in memory.
    public class CloudFilesServer : HttpStandIn
    {
        // Account user name to key, and to the token that its auth gave
        private readonly Dictionary<string, string> keys = new Dictionary<string, string>();
        private readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        // "<user>/<container>" to the container's objects by name
        private readonly Dictionary<string, SortedDictionary<string, byte[]>> containers = new Dictionary<string, SortedDictionary<string, byte[]>>();

        // Accounts as "user:key"
        public CloudFilesServer(int port, params string[] accounts) : base(port)
        {
            foreach (string spec in accounts)
            {
                string[] f = spec.Split(new[] { ':' }, 2);
                if (f.Length < 2)
                {
                    throw new ArgumentException("Account must be user:key: " + spec);
                }
                keys[f[0]] = f[1];
            }
        }

        // The client's RackAuthUrl setting
        public string AuthUrl { get { return BaseAddress + "v1.0"; } }

        protected override void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            HttpListenerResponse res = ctx.Response;
            string[] parts = Uri.UnescapeDataString(req.Url.AbsolutePath).Split(new[] { '/' }, 4);
            string area = parts[1], user = parts.Length > 2 ? parts[2] : "", rest = parts.Length > 3 ? parts[3] : "";
            if (area == "v1.0" && req.HttpMethod == "GET")
            {
                string key;
                user = req.Headers["X-Auth-User"] ?? "";
                if (!keys.TryGetValue(user, out key) || key != req.Headers["X-Auth-Key"])
                {
                    Answer(res, 401, "401 Unauthorized", "text/plain");
                    return;
                }
                if (!tokens.ContainsKey(user))
                {
                    tokens[user] = Guid.NewGuid().ToString("N");
                }
                res.AddHeader("X-Auth-Token", tokens[user]);
                res.AddHeader("X-Storage-Url", BaseAddress + "storage/" + user);
                res.AddHeader("X-CDN-Management-Url", BaseAddress + "cdn-manage/" + user);
                Answer(res, 204, null, null);
                return;
            }
            // For an object (a public copy or a PUT) the last segment names it and the rest is its
            // container; for a container (the CDN HEAD and the listing) the whole rest is.
            string container = rest.Contains('/') ? rest.Substring(0, rest.LastIndexOf('/')).Trim('/') : "";
            string name = rest.Substring(rest.LastIndexOf('/') + 1);
            string folder = rest.Trim('/');
            if (area == "cdn" && req.HttpMethod == "GET")
            {
                byte[] data;
                if (Objects(user, container).TryGetValue(name, out data))
                {
                    Answer(res, 200, data, "application/octet-stream");
                }
                else
                {
                    Answer(res, 404, "404 Not Found", "text/plain");
                }
                return;
            }
            string token;
            if (!tokens.TryGetValue(user, out token) || token != req.Headers["X-Auth-Token"])
            {
                Answer(res, 401, "401 Unauthorized", "text/plain");
                return;
            }
            if (area == "cdn-manage" && req.HttpMethod == "HEAD")
            {
                res.AddHeader("X-CDN-URI", BaseAddress + "cdn/" + user + (folder.Length > 0 ? "/" + folder : ""));
                Answer(res, 204, null, null);
            }
            else if (area == "storage" && req.HttpMethod == "GET")
            {
                XElement list = new XElement("container", new XAttribute("name", folder), Objects(user, folder).Select(o =>
                    new XElement("object", new XElement("name", o.Key), new XElement("bytes", o.Value.Length))));
                Answer(res, 200, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + list, "application/xml; charset=utf-8");
            }
            else if (area == "storage" && req.HttpMethod == "PUT" && name.Length > 0)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    req.InputStream.CopyTo(ms);
                    Objects(user, container)[name] = ms.ToArray();
                }
                Answer(res, 201, "<html><body><h1>201 Created</h1></body></html>", "text/html");
            }
            else
            {
                Answer(res, 404, "404 Not Found", "text/plain");
            }
        }

        // The objects of a container, which is made empty on first use
        private SortedDictionary<string, byte[]> Objects(string user, string container)
        {
            string key = user + "/" + container;
            SortedDictionary<string, byte[]> objects;
            if (!containers.TryGetValue(key, out objects))
            {
                objects = containers[key] = new SortedDictionary<string, byte[]>();
            }
            return objects;
        }

        private static void Answer(HttpListenerResponse res, int status, string body, string contentType)
        {
            Answer(res, status, body == null ? null : Encoding.UTF8.GetBytes(body), contentType);
        }
    }
}
