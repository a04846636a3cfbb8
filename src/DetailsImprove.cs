/*
 * Shows one record's original text, improved text and cost in a borderless window with
 * copy-to-clipboard buttons. The constructor builds the controls, keeps the record and styles the
 * two copy buttons before applying the form theme. The Load handler fits the form to the screen's
 * working area and then fills the fields. Any error there is reported and closes the window. Hover
 * handlers lighten buttons and put back fixed theme colors.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TextToSpeech
{
    public partial class DetailsImprove : Form
    {
        /// <summary>
        /// Read only in LoadDetails, during Load; a null record throws there, and the Load
        /// handler's catch reports it and closes the form.
        /// </summary>
        private BalanceSheet selectedData;

        public DetailsImprove(BalanceSheet selectedData)
        {
            InitializeComponent();
            this.selectedData = selectedData;

            // Setup Modern UI
            AppTheme.StylePrimaryButton(btnCopyOriginal);
            AppTheme.StyleSuccessButton(btnCopyImproved);
            AppTheme.ApplyTheme(this);
        }

        private void DetailsImprove_Load(object sender, EventArgs e)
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
            // Null texts show as empty boxes, which the copy buttons then skip.
            txtOriginalText.Text = selectedData.OrigText ?? "";
            txtImprovedText.Text = selectedData.TranslatedImprovedText ?? "";
            // The first $ starts interpolation and the second is a literal, so under a culture
            // with a dot separator a cost of 0.0123 shows as "$0.01230".
            lblCost.Text = $"${selectedData.ActCost:F5}";
        }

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
            if (sender is Button button)
            {
                button.Cursor = Cursors.Hand;
                var originalColor = button.BackColor;
                // MouseLeave sets a fixed theme color instead of reading this value back, so
                // repeated hovers do not keep brightening the button.
                button.BackColor = ControlPaint.Light(originalColor, 0.2f);
            }
        }

        private void Button_MouseLeave(object sender, EventArgs e)
        {
            if (sender is Button button)
            {
                button.Cursor = Cursors.Default;
                // Reset to original color
                if (button == btnCopyOriginal)
                    button.BackColor = AppTheme.Primary;
                else if (button == btnCopyImproved)
                    button.BackColor = AppTheme.Success;
            }
        }

        private void btnCopyOriginal_Click(object sender, EventArgs e)
        {
            try
            {
                // Empty or whitespace-only text copies nothing and shows no message; a clipboard
                // failure lands in the catch below.
                if (!string.IsNullOrWhiteSpace(txtOriginalText.Text))
                {
                    Clipboard.SetText(txtOriginalText.Text);
                    MessageBox.Show("Original text copied to clipboard!", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error copying text: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnCopyImproved_Click(object sender, EventArgs e)
        {
            try
            {
                // Uses the same rule as the original-text copy: blank text is skipped silently.
                if (!string.IsNullOrWhiteSpace(txtImprovedText.Text))
                {
                    Clipboard.SetText(txtImprovedText.Text);
                    MessageBox.Show("Improved text copied to clipboard!", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error copying text: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
