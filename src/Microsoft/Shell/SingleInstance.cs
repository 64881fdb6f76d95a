using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Microsoft.Shell
{
    /// <summary>
    /// Lets one process per user run the application. A later process sends its command line to
    /// the first one over a named pipe, one argument a line, and exits.
    /// </summary>
    public static class SingleInstance<TApplication> where TApplication : Application, ISingleInstanceApp
    {
        // How long a later process waits for the first one's pipe
        private const int ConnectTimeout = 3000;

        private static Mutex singleInstanceMutex;

        private static string channelName;

        private static volatile bool stopping = false;

        /// <summary>
        /// Returns true in the first process of this name and user. A later process sends it its
        /// arguments and gets false.
        /// </summary>
        public static bool InitializeAsFirstInstance(string unique)
        {
            // Mutex and pipe names may not hold a backslash, and pipe names are machine-wide, so
            // the user name is part of both.
            channelName = unique + "_" + Environment.UserName.Replace('\\', '_');

            bool firstInstance;
            singleInstanceMutex = new Mutex(true, channelName, out firstInstance);

            if (firstInstance)
            {
                Thread listener = new Thread(Listen) { IsBackground = true, Name = "SingleInstance listener" };
                listener.Start();
            }
            else
            {
                singleInstanceMutex.Close();
                singleInstanceMutex = null;
                // The program's own name is left out, and each file goes as a full path, since the
                // first process has another working folder.
                SendArgs(Environment.GetCommandLineArgs().Skip(1).Select(Path.GetFullPath).ToList());
            }

            return firstInstance;
        }

        /// <summary>
        /// Stops the listener and frees the mutex. Call it after the application has run.
        /// </summary>
        public static void Cleanup()
        {
            if (singleInstanceMutex == null) return;

            // An empty connection wakes the listener, which then sees stopping and ends.
            stopping = true;
            SendArgs(new string[0]);

            singleInstanceMutex.ReleaseMutex();
            singleInstanceMutex.Close();
            singleInstanceMutex = null;
        }

        // Writes the arguments to the first process, one a line. Failures are ignored: the later
        // process exits anyway.
        private static void SendArgs(IList<string> args)
        {
            try
            {
                using (NamedPipeClientStream client = new NamedPipeClientStream(".", channelName, PipeDirection.Out))
                {
                    client.Connect(ConnectTimeout);
                    using (StreamWriter writer = new StreamWriter(client))
                    {
                        foreach (string arg in args)
                        {
                            writer.WriteLine(arg);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        // Runs in the first process, taking one later process's arguments at a time
        private static void Listen()
        {
            while (!stopping)
            {
                try
                {
                    using (NamedPipeServerStream server = new NamedPipeServerStream(channelName, PipeDirection.In))
                    {
                        server.WaitForConnection();
                        if (stopping) return;

                        // A List, not an array, because Program.CommandArgs removes items from it.
                        List<string> args = new List<string>();
                        using (StreamReader reader = new StreamReader(server))
                        {
                            string line;
                            while ((line = reader.ReadLine()) != null)
                            {
                                args.Add(line);
                            }
                        }

                        Application app = Application.Current;
                        if (app != null)
                        {
                            app.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => ((TApplication)app).SignalExternalCommandLineArgs(args)));
                        }
                    }
                }
                catch (Exception)
                {
                    // A broken connection is dropped and the next one is awaited. A short wait
                    // keeps a lasting failure from spinning.
                    Thread.Sleep(100);
                }
            }
        }
    }
}
