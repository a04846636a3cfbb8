using System.Windows.Forms;
using System.Windows.Forms.Integration;
using TextToSpeech.Wpf.Views;

namespace TextToSpeech
{
    /// <summary>
    /// The Ask AI page (SetActivePanel "askai"); hosts the WPF PromptView.
    /// </summary>
    public class ucPrompt : UserControl
    {
        #region --Constructor--

        /// <summary>
        /// The ucHeaderUtility strip on top switches between the Improve, Translate and Ask AI
        /// pages; its Tag preselects this page's tab.
        /// </summary>
        public ucPrompt()
        {
            BackColor = System.Drawing.Color.White;
            Margin = new Padding(0);
            Padding = new Padding(0);
            Name = "ucPrompt";
            // The fill control is added first, so it takes the room the top strip leaves.
            Controls.Add(new ElementHost
            {
                Dock = DockStyle.Fill,
                Child = new PromptView()
            });
            Controls.Add(new ucHeaderUtility
            {
                Dock = DockStyle.Top,
                Tag = "askai"
            });
        }

        #endregion
    }
}
