using System.Windows;

namespace Com.Lego.Flipper.Windows
{
    // Shown instead of the main window when the app fails to start
    public partial class ErrorWindow : Window
    {
        public ErrorWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Message and Details read and write the two text blocks directly. Setting either one
        /// replaces the text shown.
        /// </summary>
        public string Message
        {
            get => MessageText.Text;
            set => MessageText.Text = value;
        }

        public string Details
        {
            get => DetailsText.Text;
            set => DetailsText.Text = value;
        }
    }
}
