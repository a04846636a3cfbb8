/*
 * Shows one saved translation record in a borderless, read-only dialog. The constructor keeps the
 * record and applies theme styling. The Load event then fills the text boxes, cost and language
 * label from that record plus one database lookup, and closes the form if any step throws. The
 * copy buttons put box text on the clipboard, and the hover handlers tint buttons and later
 * restore fixed theme colors.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TextToSpeech
{
    public partial class DetailsTranslate : Form
    {
        /// <summary>
        /// The record passed in by the caller, read only in LoadDetails. If it is null, LoadDetails
        /// throws, and the Load handler shows the error and closes the form.
        /// </summary>
        private BalanceSheet selectedData;

        public DetailsTranslate(BalanceSheet selectedData)
        {
            InitializeComponent();
            this.selectedData = selectedData;

            // Apply professional styling
            AppTheme.StylePrimaryButton(btnCopyOriginal);
            // Button_MouseLeave resets these two buttons to AppTheme.Primary and AppTheme.Success,
            // so these style calls and that handler should stay matched.
            AppTheme.StyleSuccessButton(btnCopyTranslated);
            AppTheme.ApplyTheme(this);
        }

        private void DetailsTranslate_Load(object sender, EventArgs e)
        {
            try
            {
                AppTheme.ClampFormToWorkingArea(this, 24);
                LoadDetails();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error loading details: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
            }
        }

        private void LoadDetails()
        {
            txtOriginalText.Text = selectedData.OrigText ?? "";
            txtTranslatedText.Text = selectedData.TranslatedImprovedText ?? "";

            // F5 gives exactly five decimals after a literal dollar sign; for example, an ActCost
            // of 0.0123 shows as $0.01230.
            lblCost.Text = $"${selectedData.ActCost:F5}";

            // Lookup language for translation
            using var db = new text2speechDbContext();
            // Matches the stored language code against each voice's AllLocaleShort. The label
            // shows the first match's PrimaryLang, or else the raw code, or else "N/A" when both
            // are null.
            var translatedVoice = db.clVoices.FirstOrDefault(v => v.AllLocaleShort == selectedData.TranslatedLanguage);
            lblLanguage.Text = translatedVoice?.PrimaryLang ?? selectedData.TranslatedLanguage ?? "N/A";
        }

        // Professional UI Event Handlers
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnClose_MouseEnter(object sender, EventArgs e)
        {
            btnClose.BackColor = AppTheme.Error;
        }

        private void btnClose_MouseLeave(object sender, EventArgs e)
        {
            btnClose.BackColor = Color.Transparent;
        }

        private void Button_MouseEnter(object sender, EventArgs e)
        {
            if (sender is Button btn)
            {
                btn.Cursor = Cursors.Hand;
                var originalColor = btn.BackColor;
                // Lightens whatever color the button has now. MouseLeave resets to a fixed theme
                // color rather than to originalColor, so the tint does not build up across
                // repeated hovers.
                btn.BackColor = ControlPaint.Light(originalColor, 0.2f);
            }
        }

        private void Button_MouseLeave(object sender, EventArgs e)
        {
            if (sender is Button btn)
            {
                btn.Cursor = Cursors.Default;
                // Colors are restored only for the two copy buttons, which are the only buttons
                // InitializeComponent wires to this handler.
                if (btn == btnCopyOriginal)
                    btn.BackColor = AppTheme.Primary;
                else if (btn == btnCopyTranslated)
                    btn.BackColor = AppTheme.Success;
            }
        }

        private void btnCopyOriginal_Click(object sender, EventArgs e)
        {
            try
            {
                // Empty or whitespace-only text is skipped silently, with no message shown.
                if (!string.IsNullOrWhiteSpace(txtOriginalText.Text))
                {
                    // Clipboard errors are caught below and shown in an error box; the dialog
                    // stays open.
                    Clipboard.SetText(txtOriginalText.Text);
                    MessageBox.Show("Original text copied to clipboard!", "Success",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error copying text: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnCopyTranslated_Click(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(txtTranslatedText.Text))
                {
                    Clipboard.SetText(txtTranslatedText.Text);
                    MessageBox.Show("Translated text copied to clipboard!", "Success",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error copying text: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
