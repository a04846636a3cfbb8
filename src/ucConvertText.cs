/*
 * Hosts a WPF ConvertTextView inside this WinForms control and forwards data-point refresh
 * requests to it.
 */
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using TextToSpeech.Wpf.Views;

namespace TextToSpeech
{
    public partial class ucConvertText : UserControl
    {
        public delegate void UpdateDataPointsDelegateInUcConvertText();

        /// <summary>
        /// Kept as a field so calls on this control can reach the hosted view after construction.
        /// </summary>
        private readonly ConvertTextView _wpfView;

        public ucConvertText()
        {
            InitializeComponent();
            _wpfView = new ConvertTextView();
            var host = new ElementHost
            {
                Dock = DockStyle.Fill,
                Child = _wpfView
            };
            Controls.Add(host);
        }

        public void UpdateDataPoints() => _wpfView.UpdateDataPoints();
    }
}
