using System.Windows.Forms;
using System.Windows.Forms.Integration;
using TextToSpeech.Wpf.Views;

namespace TextToSpeech
{
    /// <summary>
    /// The landing page MainForm1 shows while it initialises (Form1_Load) and for any navigation before initialisation is complete; hosts the WPF InitView.
    /// </summary>
    public class ucInit : UserControl
    {
        #region --Constructor--

        public ucInit()
        {
            BackColor = System.Drawing.Color.White;
            Margin = new Padding(0);
            Padding = new Padding(0);
            Name = "ucInit";
            Controls.Add(new ElementHost
            {
                Dock = DockStyle.Fill,
                Child = new InitView()
            });
        }

        #endregion
    }
}
