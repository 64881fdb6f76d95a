namespace QuaneFen
{
    using System.Windows;
    using System.Windows.Controls;
    
    /// <summary>
    /// Interaction logic for Step.xaml
    /// </summary>
    public partial class Step : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Step" /> class.
        /// </summary>
       

        public Step()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the step number.
        /// </summary>
        /// <value>The step number.</value>
        public string StepNumber
        {
            // Content starts as "1" from the markup; a null Content would make ToString throw.
            get { return lblStep.Content.ToString(); }
            // Any string is accepted and shown as is; nothing checks that it is a number.
            set { lblStep.Content = value; }
        }
    }
}
