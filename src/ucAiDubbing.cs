/*
 * Hosts a WPF AiDubbingView inside this WinForms control through an ElementHost docked to fill it.
 */
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using TextToSpeech.Wpf.Views;

namespace TextToSpeech
{
    public partial class ucAiDubbing : UserControl
    {
        public ucAiDubbing()
        {
            InitializeComponent();
            // Fill docking makes the WPF view resize along with this control.
            var host = new ElementHost
            {
                Dock = DockStyle.Fill,
                Child = new AiDubbingView()
            };
            this.Controls.Add(host);
        }
    }
}
