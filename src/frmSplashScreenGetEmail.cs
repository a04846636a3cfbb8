/*
 * Runs a modal sign-up gate that keeps closing blocked until the user submits an email and then
 * proves it with a mailed one-time code. Submitting validates the email, use-case text and pricing
 * choice, then sends the address with a fresh GUID to a remote insert call and saves the address
 * to the local user record. Verifying sends that same GUID, the address and the entered code; on
 * an "ok" reply it stores the address as the client email, saves and reloads the user, and closes
 * after a pause. A welcome message carrying the user's answers is sent in the background.
 */
using ZalrevioLicenseUtility;
using ZalrevioModel;
using Newtonsoft.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Windows.Forms;

namespace TextToSpeech
{
    public partial class frmSplashScreenGetEmail : Form
    {

        /// <summary>
        /// Checked by the FormClosing handler; it is set only on the "..." shortcut and after a
        /// successful verification, so every other close attempt is cancelled.
        /// </summary>
        bool allowFormClose = false;
        /// <summary>
        /// Set on each submit attempt and sent again on verify, so verification always pairs the
        /// code with the GUID from the most recent submit.
        /// </summary>
        string clientGuid = "";
        public frmSplashScreenGetEmail()
        {
            InitializeComponent();
            AppTheme.ApplyTheme(this);
            AppTheme.StylePrimaryButton(btnEmailSubmit);
            AppTheme.StyleSuccessButton(btnVerifyOtp);
        }




        private void frmSplashScreen_Load(object? sender, EventArgs e)
        {
            // Neither option starts selected, so the submit check can tell whether the user
            // actually chose one.
            rdoFreeUser.Checked = false;
            rdoPayingUser.Checked = false;
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
        }

        private void frmSplashScreen_FormClosing(object? sender, FormClosingEventArgs e)
        {
            // This also cancels closes from the title bar or Alt+F4 until one of the two success
            // paths sets the flag.
            if (!allowFormClose)
            {
                e.Cancel = true;
                MessageBox.Show(
                    "Please submit your email address before closing the form.",
                    "Email Required",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
            else
            {
                e.Cancel = false;
            }
        }


        /// <summary>
        /// Whitespace-only or null input is rejected before the regex runs.
        /// </summary>
        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;

            string pattern = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$";
            return Regex.IsMatch(email, pattern);
        }
        private async void btnEmailSubmit_Click(object sender, EventArgs e)
        {
            lblEmailSubmitStatus.Text = "";
            // Exact text "..." skips validation and the code exchange: it is saved as the
            // submitted email and the form closes at once.
            if (txtbxEmail.Text == "...")
            {
                StaticCl.loggedUserObj.EmailSubmitted = txtbxEmail.Text;
                using (var context = new text2speechDbContext())
                {
                    context.Update(StaticCl.loggedUserObj);
                    context.SaveChanges();
                }
                allowFormClose = true;
                this.Close();
                return;
            }
            // Only the truly empty case gets this message; whitespace-only text falls through to
            // IsValidEmail and gets the "valid email" message.
            if (txtbxEmail.Text == "")
            {
                lblEmailSubmitStatus.Text = "Please enter an email address.";
                lblEmailSubmitStatus.ForeColor = AppTheme.Error;
                txtbxEmail.Focus();
                return;
            }
            if (!IsValidEmail(txtbxEmail.Text))
            {
                lblEmailSubmitStatus.Text = "Please enter a valid email address.";
                lblEmailSubmitStatus.ForeColor = AppTheme.Error;
                txtbxEmail.Focus();
                return;
            }
            // Length is measured after trimming, so "  voices  " counts as 6 characters and is
            // rejected.
            if (string.IsNullOrWhiteSpace(txtbxUserNeeds.Text) || txtbxUserNeeds.Text.Trim().Length < 10)
            {
                lblEmailSubmitStatus.Text = "Please tell us what you're looking to accomplish (at least 10 characters).";
                lblEmailSubmitStatus.ForeColor = AppTheme.Error;
                txtbxUserNeeds.Focus();
                return;
            }
            if (!rdoFreeUser.Checked && !rdoPayingUser.Checked)
            {
                lblEmailSubmitStatus.Text = "Please select one option: are you looking for free or paid software?";
                lblEmailSubmitStatus.ForeColor = AppTheme.Error;
                return;
            }

            // Disabled before the await so a second click cannot start another request while this
            // one runs.
            btnEmailSubmit.Enabled = false;
            pictureBox1.Visible = true;
            try
            {
                StaticCl.loggedUserObj.EmailSubmitted = txtbxEmail.Text;
                lblEmailSubmitStatus.Text = "Submitting email...kindly wait...";
                clientGuid = Guid.NewGuid().ToString();
                // Sends the trimmed address, while the untrimmed text was validated and is stored
                // on the user object.
                string reInsert = await LicUtilityCl.InsertOtp(LicUtilityCl.azFnInsertOtp, clientGuid, txtbxEmail.Text.Trim(), MagicString.Zalrevio_SpeechStudio.ToString());
                // Any reply other than exactly "ok" counts as failure, and the button is
                // re-enabled so the user can retry.
                if (reInsert != null && reInsert == MagicString.ok.ToString())
                {
                    using (var context = new text2speechDbContext())
                    {
                        context.Update(StaticCl.loggedUserObj);
                        context.SaveChanges();
                    }
                    lblEmailSubmitStatus.Text = "✅ Please check your inbox for the OTP to verify your email";
                    lblEmailSubmitStatus.ForeColor = AppTheme.Success;
                    // Locks the answers so the details sent after verification match what was
                    // submitted; the Change Email link is the only way to unlock them.
                    txtbxEmail.Enabled = false;
                    txtbxUserNeeds.Enabled = false;
                    rdoFreeUser.Enabled = false;
                    rdoPayingUser.Enabled = false;
                    btnEmailSubmit.Enabled = false;
                    flpVerifyOtp.Visible = true;
                    txtbxOtp.Focus();
                }
                else
                {
                    lblEmailSubmitStatus.Text = "❌ Failed to submit email. Please try again.";
                    btnEmailSubmit.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                lblEmailSubmitStatus.Text = "❌ An error occurred. Please try again.";
                btnEmailSubmit.Enabled = true;
            }
            finally
            {
                // Runs on success, failure and exception alike, so the loading image never stays
                // visible.
                pictureBox1.Visible = false;
            }
        }
        private async void btnVerifyOtp_Click(object sender, EventArgs e)
        {
            // Checks only that there are six characters, not that they are digits; the code is
            // trimmed when sent.
            if (string.IsNullOrEmpty(txtbxOtp.Text) || txtbxOtp.Text.Length != 6)
            {
                MessageBox.Show("Please enter a valid 6-digit OTP.",
                    "Invalid OTP",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            btnVerifyOtp.Enabled = false;
            pictureBox1.Visible = true;

            try
            {
                string reVerify = await LicUtilityCl.VerifyOtp(LicUtilityCl.azFnVerifyOtp, clientGuid, txtbxEmail.Text, txtbxOtp.Text.Trim(), MagicString.Zalrevio_SpeechStudio.ToString());
                if (reVerify != null && reVerify == MagicString.ok.ToString())
                {
                    lblEmailSubmitStatus.Text = "✅ Email verified successfully! Thank you. Kindly wait, closing form.";
                    lblEmailSubmitStatus.ForeColor = AppTheme.Success;
                    StaticCl.loggedUserObj.ClientEmail = txtbxEmail.Text;
                    // This runs without being awaited, so verification never waits for the welcome
                    // call. Its failures are logged as warnings and never reach the user. The
                    // address and the radio buttons are read here on the UI thread, because the
                    // form closes while the task runs.
                    string welcomeEmail = txtbxEmail.Text.Trim();
                    string welcomeDetails = BuildUserDetailsString();
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            var data = new ZalrevioModel.Payload
                            {
                                ProductName = MagicString.Zalrevio_SpeechStudio.ToString(),
                                FromEmail = welcomeEmail,
                                UserDetails = welcomeDetails
                            };
                            string json = JsonConvert.SerializeObject(data);
                            await LicUtilityCl.CallAzureFunctionUsingHttpPollyGeneric<AzureResp>(LicUtilityCl.azFnUserWelcome, json, "");
                        }
                        catch (Exception sendEx)
                        {
                            // Fire-and-forget email send; log for visibility but don't block user
                            StaticCl.logger?.Warn($"Welcome email send failed: {sendEx.Message}");
                        }
                    });
                    // The save runs while the welcome task may still be running. That task only
                    // uses the values read above, not the saved user object.
                    using (var context = new text2speechDbContext())
                    {
                        context.Update(StaticCl.loggedUserObj);
                        context.SaveChanges();
                        // Replaces the shared user with a fresh copy from the database, and
                        // clearing the tracker detaches it so a later context can update it
                        // without a tracking conflict.
                        StaticCl.loggedUserObj = context.loggedUsers.FirstOrDefault(c => c.Id == StaticCl.loggedUserObj.Id);
                        context.ChangeTracker.Clear();
                    }
                    // Must be set before Close, otherwise the FormClosing handler would cancel it
                    // and show the email warning.
                    allowFormClose = true;
                    // Gives the user 3000 ms to read the success message before the form closes.
                    await Task.Delay(3000);
                    this.Close();
                }
                else
                {
                    MessageBox.Show("❌ Invalid OTP or OTP has expired. Please check your email and try again.",
                        "Verification Failed",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    txtbxOtp.Focus();
                    txtbxOtp.SelectAll();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("❌ An error occurred during verification. Please try again.",
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                // Re-enables the button even when verification fails or throws, so the user can
                // try another code.
                btnVerifyOtp.Enabled = true;
                pictureBox1.Visible = false;
            }
        }
        private void lnklblChangeEmail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Returns every input to its pre-submit state; clientGuid is left as is and replaced
            // by the next submit.
            txtbxEmail.Enabled = true;
            txtbxEmail.Text = "";
            txtbxEmail.Focus();
            txtbxUserNeeds.Enabled = true;
            txtbxUserNeeds.Text = "";
            rdoFreeUser.Enabled = true;
            rdoPayingUser.Enabled = true;
            rdoFreeUser.Checked = false;
            rdoPayingUser.Checked = false;
            txtbxOtp.Text = "";
            flpVerifyOtp.Visible = false;
            btnEmailSubmit.Enabled = true;
            lblEmailSubmitStatus.Text = "";
        }
        /// <summary>
        /// Reads the current control values, so it must be called on the UI thread before the form
        /// closes.
        /// </summary>
        private string BuildUserDetailsString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("=== User Information ===");
            sb.AppendLine($"Email: {txtbxEmail.Text.Trim()}");
            sb.AppendLine();

            sb.AppendLine("=== What User Wants to Accomplish ===");
            sb.AppendLine(txtbxUserNeeds.Text.Trim());
            sb.AppendLine();

            sb.AppendLine("=== User's Software Preference ===");

            // If neither option is checked this section stays empty, but submit cannot succeed in
            // that state.
            if (rdoFreeUser.Checked)
            {
                sb.AppendLine("🆓 Looking for COMPLETELY FREE software");
                sb.AppendLine("Note: This user is price-sensitive and expects free features.");
            }
            else if (rdoPayingUser.Checked)
            {
                sb.AppendLine("💚 Happy to SUPPORT with reasonable pricing");
                sb.AppendLine("Note: This user is open to paid features and supporting development.");
            }

            sb.AppendLine();
            sb.AppendLine("=== Summary ===");
            // Uses local time in year-month-day hour:minute:second form, not UTC.
            sb.AppendLine($"Submitted on: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");

            return sb.ToString();
        }




    }
}
