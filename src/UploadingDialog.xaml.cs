/*
 * A small window that runs one upload job and shows its progress, placed at the bottom-right
 * corner of the screen's work area. Each constructor builds the job, wires its progress and
 * outcome events to the window's controls, and positions the window. The job only starts once the
 * window has loaded. In the UploadInfo path, every outcome hides and closes the window, calls the
 * AfterUpload step on the local file and removes this dialog from Program.UploadQ; only failure,
 * error and cancel also call Program.StopProcess.
 */
namespace QuaneFen
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using System.Collections.Generic;
    using System.Windows.Media.Animation;
    using System.Resources;
    
    /// <summary>
    /// Interaction logic for UploadingDialog.xaml
    /// </summary>
    public partial class UploadingDialog : Window
    {
        /// <summary>
        /// The upload job built by a constructor. Window_Loaded starts it and btnCancel_Click
        /// cancels it, so it must be set before the window loads.
        /// </summary>
        private Task UploadTask;
        private delegate void VoidDelegate();
        /// <summary>
        /// Set only by the UploadInfo constructor; it stays null when the file-list constructor is
        /// used.
        /// </summary>
        private UploadInfo Info; 
        /// <summary>
        /// Initializes a new instance of the <see cref="UploadingDialog" /> class.
        /// </summary>
        public UploadingDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Builds a job that zips the given file paths. Its outcome handlers only show message
        /// boxes and never close the window.
        /// </summary>
        public UploadingDialog(IList<string> args)
        {
            this.InitializeComponent();
            lblProgress.Visibility = Visibility.Hidden;
            foreach (string i in args)
            {

                lblMessage.Content = "Compressing...";
            }
            
            // Passes an UploadInfo built from three nulls, so this path relies on Files rather
            // than on Info.
            UploadTask = new Task(new UploadInfo(null,null,null), UploadOption.ZipFiles);
           
            UploadTask.Files = args;
           
            
            UploadTask.TaskProgressChanged += delegate(object sender, TaskProgressChangedEventArgs e)
            {
                pbUpload.Value = e.ProgressPercentage;
            };
            
            UploadTask.TaskCompleted += delegate(object sender, TaskCompletedEventArgs e)
            {
                MessageBox.Show("COMPLETE" + e.Grab.url);
            };
            UploadTask.TaskFailed += delegate (object sender, TaskCompletedEventArgs e)
            {
                MessageBox.Show("FAILED");
            };
            UploadTask.TaskError += delegate(object sender, TaskCompletedEventArgs e)
            {
                MessageBox.Show(e.Error.ToString());
            };
            UploadTask.TaskCancelled += delegate(object sender, TaskCompletedEventArgs e)
            {
                MessageBox.Show("CANCELLED");
            };
            // Aligns the right edge with the work area's right edge and sets Top to Bottom minus
            // (Height minus 20), so the window hangs 20 pixels below the work area. For example,
            // with Bottom 1040 and Height 200, Top is 860 and the lower edge sits at 1060.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new VoidDelegate(delegate()
            {
                this.Left = SystemParameters.WorkArea.Right - this.Width;
                this.Top = SystemParameters.WorkArea.Bottom - (this.Height - 20);
                 
            }));
            
        }
        public UploadingDialog(UploadInfo Info, UploadOption UploadOpt)
        {
            // Any exception during construction is logged with the false flag instead of being
            // thrown. The static Show then still calls Show on the instance it got back.
            try
            {
                this.InitializeComponent();
                this.Info = Info;
                UploadTask = new Task(Info, UploadOpt);
               
                UploadTask.TaskProgressChanged += delegate(object sender, TaskProgressChangedEventArgs e)
                {
                    lblMessage.Content = e.Message;
                    // Shows the byte counts as "sent / total", with both values formatted by
                    // GetFileSize.
                    lblProgress.Content = TinyFunctions.GetFileSize(UploadTask.SentBytes) + " / " + TinyFunctions.GetFileSize(UploadTask.TotalBytes);
                    pbUpload.Value = e.ProgressPercentage;
                };
                UploadTask.TaskFailed += delegate(object sender, TaskCompletedEventArgs e)
                {
                    MessageBox.Show(e.Error.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    // Sets opacity to zero before closing so the window vanishes at once. The same
                    // cleanup sequence is repeated in the cancel and error handlers.
                    this.Opacity = 0;
                    this.Close();
                    Program.StopProcess();
                    TinyFunctions.AfterUpload(UploadTask.Info.LocalFile);
                    Program.UploadQ.Remove(this);
                   
                   
                };
                UploadTask.TaskCancelled += delegate(object sender, TaskCompletedEventArgs e)
                {
                    lblMessage.Content = "Upload cancelled.";
                    this.Opacity = 0;
                    this.Close();
                    Program.StopProcess();

                    TinyFunctions.AfterUpload(UploadTask.Info.LocalFile);
                    Program.UploadQ.Remove(this);
                   
                };
                UploadTask.TaskError += delegate(object sender, TaskCompletedEventArgs e)
                {
                    MessageBox.Show(e.Error.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    this.Opacity = 0;
                    this.Close();
                    Program.StopProcess();
                    TinyFunctions.AfterUpload(UploadTask.Info.LocalFile);
                    Program.UploadQ.Remove(this);

                };
                // On success, copies the returned URL to the clipboard and passes the grab result
                // and upload option to UploadSucess before the shared cleanup. Unlike the other
                // outcomes, it closes the window last and does not call StopProcess.
                UploadTask.TaskCompleted += delegate(object sender, TaskCompletedEventArgs e)
                {
                    this.Opacity = 0;
                    Clipboard.SetText(e.Grab.url);
                    
                    TinyFunctions.UploadSucess(Info.LocalFile, e.Grab,UploadOpt);
                    TinyFunctions.AfterUpload(UploadTask.Info.LocalFile);
                    Program.UploadQ.Remove(this);
                    this.Close();
                    
                };
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new VoidDelegate(delegate()
                {
                    this.Left = SystemParameters.WorkArea.Right - this.Width;
                    this.Top = SystemParameters.WorkArea.Bottom - (this.Height - 20);
                    
                }));
                
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, false);
            }
        }

        /// <summary>
        /// Closes the window through its Dispatcher and logs any failure with the true flag.
        /// </summary>
        private void story_Completed(object sender, EventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new VoidDelegate(this.Close));
            }
            catch(Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        //Show
        public static void Show(UploadInfo Info, UploadOption UploadOpt)
        {
            try
            {
                new UploadingDialog(Info,UploadOpt).Show();

            }
            catch(Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        public static void Show(IList<string> args)
        {
            try
            {
                new UploadingDialog(args).Show();

            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }
        /// <summary>
        /// Handles the Loaded event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
           
            // Starting here rather than in a constructor means every handler is attached and every
            // control exists before the first progress event arrives.
            UploadTask.Start();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Disabling the button first stops a second click from issuing another cancel
                // request.
                btnCancel.IsEnabled = false;
                UploadTask.CancelAsync();
                Program.StopProcess();

            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, true);
                // If the cancel request throws, the window is closed and StopProcess is called
                // anyway, so the dialog never stays open after a failed cancel.
                Close();
                Program.StopProcess();
            }
        }

    }
}
