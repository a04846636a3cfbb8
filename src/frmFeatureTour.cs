/*
 * Steps the user through a fixed list of feature cards. currentStep indexes steps, and ShowStep
 * copies that entry into the labels, shows Previous only after the first card, relabels Next on
 * the last card and repaints the dots. Next on the last card or Skip closes the form. On closing,
 * the opposite of the "don't show" box is saved to the logged-in user's record.
 */
#pragma warning disable CA1416
using System.Drawing;
using System.Windows.Forms;

namespace TextToSpeech
{
    public partial class frmFeatureTour : Form
    {
        /// <summary>
        /// Stays between 0 and steps.Length - 1 because Next and Previous check the bounds before
        /// changing it.
        /// </summary>
        private int currentStep = 0;

        /// <summary>
        /// The order here is the tour order, and both the dot count and "Step n of m" come from its
        /// length.
        /// </summary>
        private readonly (string Icon, string Title, string Description)[] steps = new[]
        {
            ("🎤", "Text To Speech",
                "Type or paste your text in the editor area, then click the Convert button to generate natural-sounding speech from over 400 voices."),

            ("🌍", "Select Voice",
                "Browse and preview voices from 100+ languages. Click any voice to select it, then use Play Sample to hear how it sounds."),

            ("🎛", "Volume, Pitch & Rate",
                "Fine-tune your audio output by adjusting the Volume, Pitch, and Rate controls above the text editor."),

            ("🎙", "Transcribe (Speech to Text)",
                "Convert audio and video files into text. Upload a file and get an accurate transcript powered by AI."),

            ("🎬", "Dub Video",
                "Automatically dub videos into different languages using AI-powered voice synthesis and translation."),

            ("⬇", "Download Video",
                "Download videos from popular platforms and optionally extract audio for further processing."),

            ("🛠", "Utility",
                "Access handy tools like merging audio files, adjusting audio speed, and other audio processing utilities.")
        };

        public frmFeatureTour()
        {
            InitializeComponent();
        }

        private void frmFeatureTour_Load(object sender, EventArgs e)
        {
            // The labels start empty in the designer, so the first card is filled in here.
            ShowStep();
        }

        private void ShowStep()
        {
            lblIcon.Text = steps[currentStep].Icon;
            lblTitle.Text = steps[currentStep].Title;
            lblDescription.Text = steps[currentStep].Description;
            lblStepCount.Text = $"Step {currentStep + 1} of {steps.Length}";

            btnPrevious.Visible = currentStep > 0;
            // With 7 steps, index 6 shows "Get Started", and a click there closes the form instead
            // of advancing.
            btnNext.Text = currentStep == steps.Length - 1 ? "Get Started" : "Next";

            // The dots are drawn from currentStep, so without this the highlight would stay on the
            // previous dot.
            pnlDots.Invalidate();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            if (currentStep < steps.Length - 1)
            {
                currentStep++;
                ShowStep();
            }
            else
            {
                Close();
            }
        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            if (currentStep > 0)
            {
                currentStep--;
                ShowStep();
            }
        }

        private void btnSkip_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void frmFeatureTour_FormClosing(object? sender, FormClosingEventArgs e)
        {
            try
            {
                // The box starts checked, so closing without touching it saves ShowFeatureTour as
                // false.
                bool showTourOnStartup = !chkDontShow.Checked;
                // Only writes to the database when the stored preference actually changes.
                if (StaticCl.loggedUserObj.ShowFeatureTour != showTourOnStartup)
                {
                    using (var db = new text2speechDbContext())
                    {
                        StaticCl.loggedUserObj.ShowFeatureTour = showTourOnStartup;
                        db.loggedUsers.Update(StaticCl.loggedUserObj);
                        db.SaveChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the form still closes.
                StaticCl.logger?.Error("Error saving tour preference: " + ex.Message);
            }
        }

        private void pnlDots_Paint(object? sender, PaintEventArgs e)
        {
            var g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            int dotSize = 10;
            int spacing = 8;
            // For 7 steps this is 7*10 + 6*8 = 118 px, so a 460 px wide panel gives startX = 171
            // and centres the row.
            int totalWidth = steps.Length * dotSize + (steps.Length - 1) * spacing;
            int startX = (pnlDots.Width - totalWidth) / 2;
            int y = (pnlDots.Height - dotSize) / 2;

            for (int i = 0; i < steps.Length; i++)
            {
                // Only the current step's dot uses the Primary colour; all the others use Border.
                var color = i == currentStep ? AppTheme.Primary : AppTheme.Border;
                using var brush = new SolidBrush(color);
                g.FillEllipse(brush, startX + i * (dotSize + spacing), y, dotSize, dotSize);
            }
        }

        private void pnlHeader_Paint(object? sender, PaintEventArgs e)
        {
            AppTheme.PaintGradientHeader(e, pnlHeader.ClientRectangle);
        }
    }
}
