using System.Windows.Forms;
using System.Windows.Forms.Integration;
using TextToSpeech.Wpf.Views;

namespace TextToSpeech
{
    /// <summary>
    /// The Transaction History page (nav tag "history"); hosts the WPF SettingsView, which registers the history refresh delegate when it loads.
    /// </summary>
    public class ucSettings : UserControl
    {
        #region --Constructor--

        public ucSettings()
        {
            BackColor = System.Drawing.Color.White;
            Margin = new Padding(0);
            Padding = new Padding(0);
            Name = "ucSettings";
            Controls.Add(new ElementHost
            {
                Dock = DockStyle.Fill,
                Child = new SettingsView()
            });
        }

        #endregion
    }
}
