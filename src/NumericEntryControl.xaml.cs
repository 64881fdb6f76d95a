namespace QuaneFen
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for NumericEntryControl.xaml
    /// </summary>
    public partial class NumericEntryControl : UserControl
    {
        /// <summary>
        /// The number shown. It binds two-way by default and is kept at 1 or more, because it is
        /// the file-name length that TinyFunctions.RandomString takes.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(NumericEntryControl), new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public NumericEntryControl()
        {
            this.InitializeComponent();
            txtValue.Text = Value.ToString();
        }

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static object CoerceValue(DependencyObject d, object value)
        {
            return Math.Max(1, (int)value);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumericEntryControl)d).txtValue.Text = e.NewValue.ToString();
        }

        /// <summary>
        /// Each whole number typed becomes the value at once. Other text is left until the box
        /// loses focus.
        /// </summary>
        private void txtValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                int value;
                if (int.TryParse(txtValue.Text, out value)) Value = value;
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        // Shows the value again, replacing text that was not a number or was below 1
        private void txtValue_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                txtValue.Text = Value.ToString();
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Value < int.MaxValue) Value++;
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }

        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Value--;
            }
            catch (Exception ex)
            {
                TinyFunctions.LogError(ex);
            }
        }
    }
}
