namespace QuaneFen
{
    using System;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Covers every screen so the user can drag out the area to capture. Program.SelectRef is the
    /// one instance, shown again on each use, so it is hidden rather than closed and starts afresh
    /// whenever it is shown.
    /// </summary>
    public partial class SelectedArea : Window
    {
        // Where the drag started, in the canvas's coordinates
        private Point Start;

        private bool Dragging = false;

        public SelectedArea()
        {
            this.InitializeComponent();
        }

        // Clears the last selection and fits the window to the screens, which may have changed
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (!IsVisible) return;

                Dragging = false;
                rcSelection.Visibility = Visibility.Collapsed;

                // These are in device-independent units, as Left, Top, Width and Height are.
                Left = SystemParameters.VirtualScreenLeft;
                Top = SystemParameters.VirtualScreenTop;
                Width = SystemParameters.VirtualScreenWidth;
                Height = SystemParameters.VirtualScreenHeight;

                // Keyboard focus on the window itself, so that Escape reaches KeyDown.
                Focus();
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        // Alt+F4 hides the window instead, so that it can be shown again. Shutdown still closes it.
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            Cancel();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape) Cancel();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Start = e.GetPosition(cvArea);
                Dragging = true;
                CaptureMouse();

                Canvas.SetLeft(rcSelection, Start.X);
                Canvas.SetTop(rcSelection, Start.Y);
                rcSelection.Width = 0;
                rcSelection.Height = 0;
                rcSelection.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, true);
            }
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (!Dragging) return;

            // The drag may go in any direction from the start point.
            Point end = e.GetPosition(cvArea);
            Canvas.SetLeft(rcSelection, Math.Min(Start.X, end.X));
            Canvas.SetTop(rcSelection, Math.Min(Start.Y, end.Y));
            rcSelection.Width = Math.Abs(end.X - Start.X);
            rcSelection.Height = Math.Abs(end.Y - Start.Y);
        }

        // Hides the window, then captures and hands on the dragged area in screen pixels
        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!Dragging) return;

                // PointToScreen gives device pixels, so the area is right at any DPI.
                Point a = cvArea.PointToScreen(Start);
                Point b = cvArea.PointToScreen(e.GetPosition(cvArea));
                System.Drawing.Rectangle area = System.Drawing.Rectangle.FromLTRB(
                    (int)Math.Round(Math.Min(a.X, b.X)), (int)Math.Round(Math.Min(a.Y, b.Y)),
                    (int)Math.Round(Math.Max(a.X, b.X)), (int)Math.Round(Math.Max(a.Y, b.Y)));

                Cancel();

                // A click without a drag selects nothing and only closes the selection.
                if (area.Width <= 0 || area.Height <= 0) return;

                // Lets the hidden window leave the screen, so that it is not in the capture.
                TinyFunctions.DoEvents();
                Thread.Sleep(150);

                TinyFunctions.SaveUpload(TCapture.SelectedRegion(area), false, false, null, false);
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex, false);
            }
        }

        // Ends any drag and hides the window without capturing
        private void Cancel()
        {
            Dragging = false;
            ReleaseMouseCapture();
            Hide();
        }
    }
}
