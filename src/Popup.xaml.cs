/*
 * Shows a small notification window for one uploaded grab, docked in the work area's bottom-right
 * corner with the grab's URL, a type icon and a countdown. A System.Timers timer ticks each second
 * on a pool thread, so label updates and the FadeAway storyboard go through the Dispatcher. When
 * the fade completes, the window closes, and Window_Closing disposes the timer and resets
 * Program.tIcon. Focusing the title or clicking a share button stops the countdown, and so does
 * the expand button under UploadOption.QuaneFen. That button toggles between a 177 and a 316 high
 * layout whose title and description fields btnSave sends through Server.UpdateGrab before fading
 * out.
 */
using System;
using System.Diagnostics;
using System.Media;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Timers;
using System.Windows.Threading;

namespace QuaneFen
{
    /// <summary>
    /// Interaction logic for Popup.xaml
    /// </summary>
    public partial class Popup : Window
    {
        /// <summary>
        /// Ticks every 1000 ms on a thread-pool thread, not the UI thread; it stays null if the
        /// constructor throws before creating it.
        /// </summary>
        private Timer closeTimer;
        /// <summary>
        /// Whole seconds left, shown in lblClosing. It counts down beside millisecondsLeft, which
        /// decides when the fade starts.
        /// </summary>
        private int secondsLeft;
        /// <summary>
        /// Counts down from the duration passed in; at zero or below, the fade starts.
        /// </summary>
        private double millisecondsLeft;

        private UploadOption UploadOpt;

        /// <summary>
        /// Wraps the anonymous blocks that Dispatcher.Invoke runs on the UI thread.
        /// </summary>
        private delegate void VoidDelegate();
        /// <summary>
        /// Signature of UpdateTime, used to post label text from the timer thread.
        /// </summary>
        public delegate void UpdateTimeDelegate(string newText);

        /// <summary>
        /// The grab whose url lblName shows and whose title and description btnSave updates.
        /// </summary>
        private Grab GrabInfo = null;

        public Popup()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        /// <summary>
        /// Picks the type icon, starts a one-second countdown and docks the window in the
        /// bottom-right corner of the work area. Any exception is logged and the window is left
        /// half set up; Show does not show it when its timer was never made.
        /// </summary>
        public Popup(string ImageName, double duration, FileType Icon, Grab gInfo, UploadOption UploadOpt)
        {
            try
            {
                InitializeComponent();

                // A FileType outside these five cases leaves the source of imgFileType unchanged.
                switch (Icon)
                {
                    case FileType.Audio:
                        imgFileType.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/PopupIcons/icon-Audio.png"));
                        break;

                    case FileType.File:
                        imgFileType.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/PopupIcons/icon-File.png"));
                        break;

                    case FileType.Image:
                        imgFileType.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/PopupIcons/icon-Image.png"));
                        break;

                    case FileType.Video:
                        imgFileType.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/PopupIcons/icon-Video.png"));
                        break;

                    case FileType.Zip:
                        imgFileType.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/PopupIcons/icon-Zip.png"));
                        break;
                }

                // A duration that is not a whole number of seconds (for example 1500 ms) is
                // rounded up for the label; millisecondsLeft still decides when the fade starts.
                this.secondsLeft = Convert.ToInt32(Math.Ceiling(
                    TimeSpan.FromMilliseconds(duration).TotalSeconds));
                this.millisecondsLeft = duration;
                this.GrabInfo = gInfo;

                this.UploadOpt = UploadOpt;

                // A null gInfo throws here, before closeTimer exists, so the static Show overloads
                // never display the window.
                this.lblName.Content = gInfo.url;

                // The countdown starts in the constructor, before the window is shown, so the
                // first tick comes about one second after construction.
                this.closeTimer = new Timer(1000);
                this.closeTimer.Elapsed += new ElapsedEventHandler(closeTimer_Elapsed);
                this.closeTimer.Start();

                // Invoke returns only after the block has run. The Width and Height set by
                // InitializeComponent put the window's bottom-right corner on the work area's,
                // which leaves out the taskbar.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new VoidDelegate(delegate()
                {
                    this.Left = SystemParameters.WorkArea.Right - this.Width;
                    this.Top = SystemParameters.WorkArea.Bottom - this.Height;
                }));
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, false);
            }
        }

        /// <summary>
        /// Each tick takes 1000 ms off millisecondsLeft. With duration 10000 the label reads 9 down
        /// to 1, and the tenth tick starts the fade.
        /// </summary>
        private void closeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // millisecondsLeft is touched only from the timer, and Stop below keeps further
                // ticks from arriving, apart from any already queued.
                millisecondsLeft -= 1000;

                // The check uses <= so that a duration that is not a multiple of 1000 still ends:
                // with 2500, the ticks leave 1500, then 500, and the third tick reaches -500 and
                // starts the fade. A zero or negative duration fades on the first tick.
                if (millisecondsLeft <= 0)
                {
                    ((Timer)sender).Stop();

                    // Invoke blocks the timer thread until the storyboard has begun on the UI
                    // thread; story_Completed then closes the window.
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new VoidDelegate(delegate() 
                    {
                        Storyboard story = (Storyboard)this.FindResource("FadeAway");
                        story.Completed += new EventHandler(story_Completed);
                        this.BeginStoryboard(story);
                    }));
                }
                else
                {
                    this.secondsLeft--;

                    // BeginInvoke posts the text without waiting; the string is built here on the
                    // timer thread from the already decremented secondsLeft.
                    lblClosing.Dispatcher.BeginInvoke(new UpdateTimeDelegate(UpdateTime),"Closing in " + secondsLeft.ToString());
                }
            }
            catch(Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        /// <summary>
        /// Every FadeAway run that completes ends here, and Close then raises Window_Closing.
        /// </summary>
        void story_Completed(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new VoidDelegate(delegate() { Close(); }));
        }

        /// <summary>
        /// Touches lblClosing, so it must run on the UI thread; the timer reaches it only through
        /// BeginInvoke.
        /// </summary>
        public void UpdateTime(string newText)
        {
            lblClosing.Content = newText;
        }

        /// <summary>
        /// Constructs the popup and shows it only if its constructor got as far as making the
        /// timer.
        /// </summary>
        public static void Show(string ImageName, double duration, Grab gInfo, FileType Icon, UploadOption UploadOpt)
        {
            try
            {
                Popup popup = new Popup(ImageName, duration, Icon, gInfo, UploadOpt);
                if (popup.closeTimer != null) popup.Show();
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, false);
            }
        }

        /// <summary>
        /// Works like the other overload, with Icon and gInfo in swapped order, and then asks
        /// parent for focus after the popup appears.
        /// </summary>
        public static void Show(string ImageName, double duration, FileType Icon, Grab gInfo, Window parent, UploadOption UploadOpt)
        {
            try
            {
                Popup popup = new Popup(ImageName, duration, Icon, gInfo, UploadOpt);
                if (popup.closeTimer != null) popup.Show();
                parent.Focus();
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, false);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The grab is updated before the fade starts. If UpdateGrab throws, the catch logs
                // it and the popup stays open with the fields intact.
                Server.UpdateGrab(GrabInfo, txtTitle.Text, txtDescription.Text);

                Storyboard story = (Storyboard)this.FindResource("FadeAway");
                story.Completed += new EventHandler(story_Completed);

                // The tray icon is reset here, and again in Window_Closing when the fade closes
                // the window.
                Program.tIcon.Icon = Program.GetIcon(QuaneFen.Properties.Resources.Neutral);
                Program.tIcon.Text = "QuaneFen";

                this.BeginStoryboard(story);
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        private void miClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes through the same FadeAway fade as the countdown, not by closing at once.
                Storyboard story = (Storyboard)this.FindResource("FadeAway");
                story.Completed += new EventHandler(story_Completed);
                this.BeginStoryboard(story);
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }
        private void btnChangeSize_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only UploadOption.QuaneFen can expand the popup; any other option ignores the
                // button.
                if (UploadOpt == UploadOption.QuaneFen)
                {
                    this.closeTimer.Stop();

                    this.lblClosing.Content = "Auto-close cancelled";

                    // The button's content doubles as its state: "5" expands to 316 and enables
                    // the fields, and any other content collapses to 177.
                    if (this.btnChangeSize.Content.ToString() == "5")
                    {
                        this.btnChangeSize.Content = "6";
                        this.btnSave.IsEnabled = true;

                        this.txtDescription.IsEnabled = true;
                        this.txtTitle.IsEnabled = true;

                        // The fields are enabled before they fade in, so they accept input as soon
                        // as they start to appear.
                        FadeElement(this.txtTitle, 0, 1, TimeSpan.FromMilliseconds(500), new EventHandler(FieldsFadedIn));
                        FadeElement(this.txtDescription, 0, 1, TimeSpan.FromMilliseconds(500), new EventHandler(FieldsFadedIn));
                        FadeElement(this.btnSave, 0, 1, TimeSpan.FromMilliseconds(500), new EventHandler(FieldsFadedIn));

                        // Animates gPop, not the window, from its current height.
                        // Window.HeightProperty is the inherited FrameworkElement height property,
                        // so it applies to gPop.
                        Storyboard story = new Storyboard();
                        story.FillBehavior = FillBehavior.HoldEnd;

                        DoubleAnimation da = new DoubleAnimation(
                            this.gPop.Height, 316,
                            new Duration(TimeSpan.FromMilliseconds(500))
                        );
                        da.Completed += new EventHandler(WindowComplete);

                        Storyboard.SetTargetProperty(
                            da, new PropertyPath("(0)", 
                            Window.HeightProperty
                        ));

                        story.Children.Add(da);

                        // The button stays disabled until WindowComplete runs, so a second click
                        // cannot start a competing height animation midway.
                        this.btnChangeSize.IsEnabled = false;
                        story.Begin(gPop);
                    }
                    else
                    {
                        this.btnChangeSize.Content = "5";

                        // The fields are only disabled once their fade-out has finished, in
                        // FieldsFadedOut. Each of the three animations calls it.
                        FadeElement(this.txtTitle, 1, 0, TimeSpan.FromMilliseconds(500), new EventHandler(FieldsFadedOut));
                        FadeElement(this.txtDescription, 1, 0, TimeSpan.FromMilliseconds(500), new EventHandler(FieldsFadedOut));
                        FadeElement(this.btnSave, 1, 0, TimeSpan.FromMilliseconds(500), new EventHandler(FieldsFadedOut));

                        Storyboard story = new Storyboard();
                        story.FillBehavior = FillBehavior.HoldEnd;

                        // Collapsing mirrors the expand path, with 177 as the target height.
                        DoubleAnimation da = new DoubleAnimation(
                            this.gPop.Height, 177,new Duration(TimeSpan.FromMilliseconds(500))
                        );
                        da.Completed += new EventHandler(WindowComplete);

                        Storyboard.SetTargetProperty(
                            da, new PropertyPath("(0)",Window.HeightProperty)
                        );
                        story.Children.Add(da);

                        this.btnChangeSize.IsEnabled = false;
                        story.Begin(gPop);
                    }
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        /**
         * To fade an element from one opacity to another with a duration, has to be an element in the Window to work...
         */
        public void FadeElement(FrameworkElement obj, double from, double to, TimeSpan duration, EventHandler completed)
        {
            // The storyboard finds obj through its Name, so obj needs a non-empty Name. The
            // default HoldEnd fill keeps the opacity at the to value, and completed is attached to
            // the animation, so it runs once per call.
            Storyboard story = new Storyboard();

            DoubleAnimation anim = new DoubleAnimation();
            anim.From = from;
            anim.To = to;
            if (completed != null) anim.Completed += completed;

            anim.Duration = new Duration(duration);

            Storyboard.SetTargetName(anim, obj.Name);
            Storyboard.SetTargetProperty(anim, new PropertyPath(UIElement.OpacityProperty));

            story.Children.Add(anim);

            story.Begin(this);
        }

        /**
         * This will slide a control with an animation & move it by the new amount.
         */
        public void SlideControl(FrameworkElement obj, Boolean SlideUp, TimeSpan speed, int Amount)
        {
            // Only the top margin moves: with Top 20 and Amount 15, sliding up gives 5 and sliding
            // down gives 35. With no From set, the animation starts from the current value, and
            // BeginAnimation replaces any running margin animation.
            ThicknessAnimation thickAnim = new ThicknessAnimation();
            thickAnim.To = new Thickness(
                obj.Margin.Left,
                (SlideUp) ? obj.Margin.Top - Amount : obj.Margin.Top + Amount,
                obj.Margin.Right,
                obj.Margin.Bottom);

            thickAnim.Duration = speed;

            obj.BeginAnimation(FrameworkElement.MarginProperty, thickAnim);
        }

        void WindowComplete (object sender, EventArgs e)
        {
            // Re-enables the toggle once the height animation started in btnChangeSize_Click
            // finishes.
            this.btnChangeSize.IsEnabled = true;
        }

        void FieldsFadedOut(object sender, EventArgs e)
        {
            this.btnSave.IsEnabled = false;

            this.txtDescription.IsEnabled = false;
            this.txtTitle.IsEnabled = false;
        }

        void FieldsFadedIn(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Share buttons only cancel auto-close, so the popup stays open until the user closes it,
        /// for example through miClose or btnSave.
        /// </summary>
        private void btnTwitter_Click(object sender, RoutedEventArgs e)
        {
            this.closeTimer.Stop();

            this.lblClosing.Content = "Auto-close cancelled";
        }

        private void btnFacebook_Click(object sender, RoutedEventArgs e)
        {
            this.closeTimer.Stop();

            this.lblClosing.Content = "Auto-close cancelled";
        }

        private void btnTumblr_Click(object sender, RoutedEventArgs e)
        {
            this.closeTimer.Stop();

            this.lblClosing.Content = "Auto-close cancelled";
        }

        private void txtTitle_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the title cancels the countdown even under upload options where the expand
            // button does nothing.
            this.closeTimer.Stop();

            this.lblClosing.Content = "Auto-close cancelled";
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // A popup closed before its countdown ends stops its timer, so no tick reaches it
                this.closeTimer.Dispose();
                // Restores the Neutral icon and the text of Program.tIcon on every close,
                // whichever path started it.
                Program.tIcon.Icon = Program.GetIcon(QuaneFen.Properties.Resources.Neutral);
                Program.tIcon.Text = "QuaneFen";
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        private void lblName_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The check ignores case and matches anywhere in the text; Process.Start receives
                // the text as shown, not the lowered copy.
                if (lblName.Content.ToString().ToLower().Contains("http://") || lblName.Content.ToString().ToLower().Contains("https://"))
                {
                    Process.Start(lblName.Content.ToString());
                }
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex,true);
            }
        }

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                cm.PlacementTarget = this;
                cm.IsOpen = true;
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }
    }
}
