// Stand-in servers' shared part, for local runs and tests only. stubs/CloudFiles compiles it too.
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace QuaneFen.StandIn
{
    // Listens on http://127.0.0.1:<port>/ and hands each request to Handle, one after another on
    // a background thread. A request that throws is answered 500 with the message.
    public abstract class HttpStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private Thread thread;

        protected HttpStandIn(int port)
        {
            Port = port;
            listener.Prefixes.Add(BaseAddress);
        }

        public int Port { get; private set; }

        // "http://127.0.0.1:<port>/"
        public string BaseAddress { get { return "http://127.0.0.1:" + Port + "/"; } }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = GetType().Name };
            thread.Start();
        }

        public void Stop()
        {
            if (listener.IsListening)
            {
                listener.Stop();
            }
            listener.Close();
            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join(5000);
            }
        }

        public void Dispose()
        {
            Stop();
        }

        // The programs' run: starts, prints the banner and serves until Enter; with no console
        // input (e.g. started with &) it runs until killed.
        public void Serve(string banner)
        {
            Start();
            Console.WriteLine(banner);
            if (Console.ReadLine() == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
        }

        protected abstract void Handle(HttpListenerContext ctx);

        protected static void Answer(HttpListenerResponse res, int status, byte[] body, string contentType)
        {
            res.StatusCode = status;
            if (body != null)
            {
                res.ContentType = contentType;
                res.OutputStream.Write(body, 0, body.Length);
            }
            res.Close();
        }

        private void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // listener stopped
                }
                try
                {
                    Handle(ctx);
                }
                catch (Exception ex)
                {
                    try
                    {
                        Answer(ctx.Response, 500, Encoding.UTF8.GetBytes(ex.Message), "text/plain");
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
