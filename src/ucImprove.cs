using System.Windows.Forms;
using System.Windows.Forms.Integration;
using TextToSpeech.Wpf.Views;

namespace TextToSpeech
{
    /// <summary>
    /// The Improve Text With AI page (SetActivePanel "improvetext"); hosts the WPF ImproveView.
    /// </summary>
    public class ucImprove : UserControl
    {
        #region --Constructor--

        /// <summary>
        /// The ucHeaderUtility strip on top switches between the Improve, Translate and Ask AI
        /// pages; its Tag preselects this page's tab.
        /// </summary>
        public ucImprove()
        {
            BackColor = System.Drawing.Color.White;
            Margin = new Padding(0);
            Padding = new Padding(0);
            Name = "ucImprove";
            // The fill control is added first, so it takes the room the top strip leaves.
            Controls.Add(new ElementHost
            {
                Dock = DockStyle.Fill,
                Child = new ImproveView()
            });
            Controls.Add(new ucHeaderUtility
            {
                Dock = DockStyle.Top,
                Tag = "improvetext"
            });
        }

        #endregion
    }
}
