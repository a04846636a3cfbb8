using System.Windows.Forms;

namespace TextToSpeech
{
    partial class ucHelp
    {
        private void pnlHero_Paint(object sender, PaintEventArgs e)
        {
            Panel p = (Panel)sender;
            AppTheme.PaintGradientHeader(e, p.ClientRectangle);
        }
    }
}
