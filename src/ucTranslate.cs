using System.Windows.Forms;
using System.Windows.Forms.Integration;
using TextToSpeech.Wpf.Views;

namespace TextToSpeech
{
    /// <summary>
    /// The Translate Text With AI page (SetActivePanel "translatetext"); hosts the WPF TranslateView.
    /// </summary>
    public class ucTranslate : UserControl
    {
        #region --Constructor--

        /// <summary>
        /// The ucHeaderUtility strip on top switches between the Improve, Translate and Ask AI
        /// pages; its Tag preselects this page's tab.
        /// </summary>
        public ucTranslate()
        {
            BackColor = System.Drawing.Color.White;
            Margin = new Padding(0);
            Padding = new Padding(0);
            Name = "ucTranslate";
            // The fill control is added first, so it takes the room the top strip leaves.
            Controls.Add(new ElementHost
            {
                Dock = DockStyle.Fill,
                Child = new TranslateView()
            });
            Controls.Add(new ucHeaderUtility
            {
                Dock = DockStyle.Top,
                Tag = "translatetext"
            });
        }

        #endregion
    }
}
