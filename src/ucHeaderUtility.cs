/*
 * Shows three clickable tab labels and highlights the one matching a tag string. A click does not
 * recolor anything itself; it sends that label's tag through StaticCl.SetActivePanelDelegateObj,
 * and recoloring happens only when activateUtilityTab is called with that tag. On load, the
 * control's own Tag picks the initial highlight.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TextToSpeech
{
    public partial class ucHeaderUtility : UserControl
    {
        /// <summary>
        /// These colors are shared by every instance; changing them affects labels only on the next
        /// activateUtilityTab call.
        /// </summary>
        public static Color activeBgColor = AppTheme.Primary;
        public static Color activeFgColor = AppTheme.TextOnPrimary;
        public static Color inactiveBgColor = AppTheme.PrimaryLight;
        public static Color inactiveFgColor = AppTheme.Primary;

        public ucHeaderUtility()
        {
            InitializeComponent();
            AppTheme.SetDoubleBuffered(this, true);
            AppTheme.ApplyTheme(this);
        }

        private void MouseEnter(object sender, EventArgs e) { Cursor = Cursors.Hand; }
        private void MouseLeave(object sender, EventArgs e) { Cursor = Cursors.Default; }

        /// <summary>
        /// Resets all three labels to the inactive colors, then sets the active colors on the label
        /// whose tag matches exactly; an unmatched tag such as "AskAI" leaves all three inactive,
        /// while a null or blank tag returns early and keeps the current highlight.
        /// </summary>
        public void activateUtilityTab(string tag)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(tag)) return;

                // Reset all to inactive
                lblAskAI.BackColor = inactiveBgColor;
                lblAskAI.ForeColor = inactiveFgColor;
                lblImproveText.BackColor = inactiveBgColor;
                lblImproveText.ForeColor = inactiveFgColor;
                lblTranslateText.BackColor = inactiveBgColor;
                lblTranslateText.ForeColor = inactiveFgColor;

                switch (tag)
                {
                    case "improvetext":
                        lblImproveText.BackColor = activeBgColor;
                        lblImproveText.ForeColor = activeFgColor;
                        break;
                    case "askai":
                        lblAskAI.BackColor = activeBgColor;
                        lblAskAI.ForeColor = activeFgColor;
                        break;
                    case "translatetext":
                        lblTranslateText.BackColor = activeBgColor;
                        lblTranslateText.ForeColor = activeFgColor;
                        break;
                }
            }
            catch (Exception) { }
        }

        private void ucHeaderUtility_Load(object sender, EventArgs e)
        {
            // A null Tag skips activation, leaving the designer colors, which show Improve Text as
            // active.
            if (Tag != null)
            {
                activateUtilityTab(Tag.ToString()!);
            }
        }

        private void lblImproveText_Click(object sender, EventArgs e)
        {
            StaticCl.SetActivePanelDelegateObj?.Invoke("improvetext");
        }

        private void lblTranslateText_Click(object sender, EventArgs e)
        {
            StaticCl.SetActivePanelDelegateObj?.Invoke("translatetext");
        }

        private void lblAskAI_Click(object sender, EventArgs e)
        {
            StaticCl.SetActivePanelDelegateObj?.Invoke("askai");
        }
    }
}
