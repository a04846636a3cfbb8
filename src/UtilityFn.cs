using System.Windows.Forms;
using TextToSpeech.Wpf.Windows;

namespace TextToSpeech
{
    /// <summary>
    /// Small helpers shared by the WPF views and the WinForms forms.
    /// </summary>
    public static class UtilityFn
    {
        #region --PRO feature prompt--

        /// <summary>
        /// Tells a FREE user that <paramref name="featureName"/> needs PRO: shows the upgrade
        /// prompt with the feature as its title and <paramref name="message"/> as its text, modal
        /// over the active WPF window (or the main window). Works from WPF and WinForms code.
        /// </summary>
        public static void ProFeature(string message, string featureName)
        {
            var app = System.Windows.Application.Current;
            var wnd = new UpgradePromptWindow(featureName, message);

            // An owner must be visible, so only a shown window is used.
            var owner = app?.Windows.OfType<System.Windows.Window>().FirstOrDefault(w => w.IsActive && w != wnd)
                        ?? app?.MainWindow;
            if (owner is not null && owner != wnd && owner.IsVisible)
            {
                wnd.Owner = owner;
            }
            wnd.ShowDialog();
        }

        #endregion

        #region --Numbers--

        /// <summary>
        /// Rounds <paramref name="value"/> up to <paramref name="digits"/> decimal places, so the
        /// last kept digit is raised when anything follows it: 0.05512 with 4 digits gives 0.0552.
        /// </summary>
        public static decimal CeilLastDigit(decimal value, int digits)
        {
            decimal factor = 1m;
            for (int i = 0; i < digits; i++)
            {
                factor *= 10m;
            }
            return Math.Ceiling(value * factor) / factor;
        }

        #endregion

        #region --Cursors--

        /// <summary>
        /// Gives the hand cursor to every interactive control under <paramref name="root"/>: links,
        /// buttons, check boxes and radio buttons.
        /// </summary>
        public static void ApplyHandCursorToInteractiveControls(Control root)
        {
            if (root == null) return;
            foreach (Control c in root.Controls)
            {
                if (c is LinkLabel || c is ButtonBase)
                {
                    c.Cursor = Cursors.Hand;
                }
                if (c.HasChildren)
                {
                    ApplyHandCursorToInteractiveControls(c);
                }
            }
        }

        #endregion
    }
}
