namespace QuaneFen
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for TestSettings.xaml
    /// </summary>
    public partial class TestSettings : UserControl
    {
        /// <summary>
        /// Raised when btnTest is clicked. Preferences wires it in its XAML, so the handler's
        /// sender is this control.
        /// </summary>
        public static readonly RoutedEvent ButtonClickEvent = EventManager.RegisterRoutedEvent("ButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TestSettings));

        public TestSettings()
        {
            this.InitializeComponent();
        }

        public event RoutedEventHandler ButtonClick
        {
            add { AddHandler(ButtonClickEvent, value); }
            remove { RemoveHandler(ButtonClickEvent, value); }
        }

        /// <summary>
        /// Gets or sets whether the progress bar runs without a known percentage.
        /// </summary>
        public bool IsIndeterminate
        {
            get { return pbTest.IsIndeterminate; }
            set { pbTest.IsIndeterminate = value; }
        }

        /// <summary>
        /// Gets or sets the progress in percent. The bar clamps values outside 0 to 100.
        /// </summary>
        public int Progress
        {
            get { return (int)pbTest.Value; }
            set { pbTest.Value = value; }
        }

        /// <summary>
        /// Gets or sets the status text shown under the button.
        /// </summary>
        public string Status
        {
            get { return lblStatus.Text; }
            set { lblStatus.Text = value; }
        }

        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RaiseEvent(new RoutedEventArgs(ButtonClickEvent, this));
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }
    }
}
