using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using QuaneFen.Properties;

namespace QuaneFen
{
    /// <summary>
    /// The client of the QuaneFen web API at Settings.ApiUrl. Arguments go as form fields and the
    /// method is appended to the address. An API error comes back as an ordinary answer carrying
    /// the X-Error-Text header, so callers check that header; a failed request gives null.
    /// </summary>
    public static class Server
    {
        private static Exception LastError = null;

        private delegate HttpWebResponse RequestDelegate(string[,] args, string method);

        public static Exception GetLastError()
        {
            return LastError;
        }

        public static HttpWebResponse MakeRequest(string[,] args, string method)
        {
            try
            {
                StringBuilder form = new StringBuilder();
                for (int i = 0; i < args.GetLength(0); i++)
                {
                    if (i > 0) form.Append("&");
                    form.Append(Uri.EscapeDataString(args[i, 0]) + "=" + Uri.EscapeDataString(args[i, 1] ?? string.Empty));
                }
                byte[] body = Encoding.UTF8.GetBytes(form.ToString());

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(Settings.Default.ApiUrl + method));
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = body.Length;
                request.Proxy = Settings.Default.ProxyEnabled ? User.GetProxy() : null;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }

                LastError = null;
                return (HttpWebResponse)request.GetResponse();
            }
            catch (Exception ex)
            {
                LastError = ex;
                return null;
            }
        }

        // Runs the request on a pool thread and lets the dispatcher work until it is answered
        public static HttpWebResponse MakeAsynchronousRequest(string[,] args, string method)
        {
            RequestDelegate request = new RequestDelegate(MakeRequest);
            IAsyncResult result = request.BeginInvoke(args, method, null, null);
            while (!result.IsCompleted)
            {
                TinyFunctions.DoEvents();
                Thread.Sleep(10);
            }
            return request.EndInvoke(result);
        }

        /// <summary>
        /// Stores a grab's new title and description. A failed request or an API error throws, so
        /// the caller's window stays open.
        /// </summary>
        public static void UpdateGrab(Grab grab, string title, string description)
        {
            string[,] args = new string[,] { { "email", User.Username }, { "passwordhash", User.Password }, { "id", grab.id }, { "title", title }, { "description", description } };
            using (HttpWebResponse response = MakeRequest(args, "grab/update"))
            {
                if (response == null) throw GetLastError();
                if (response.Headers["X-Error-Text"] != null) throw new Exception(response.Headers["X-Error-Text"]);
            }
            grab.title = title;
            grab.description = description;
        }
    }
}
