/*
 * Shows a non-resizable upgrade dialog with a benefits list on the left and, on the right, a
 * purchase button plus a license-key box that activates a key against remote functions. On load it
 * reads the shared logged-in user from StaticCl. If that user already has a stored key, it copies
 * the key into the text box and runs the same handler the Activate button uses. Activation first
 * asks the server to revoke the user's stored key for this device, then submits the typed key and
 * maps the reply to a status message. On success it saves the key, rechecks the plan and refreshes
 * the main window's license display.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace TextToSpeech
{
    public class ucOffer : Form
    {
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Label lblMainTitle;
        private System.Windows.Forms.Label lblMainSub;
        private System.Windows.Forms.Label lblFreeTrial;
        private System.Windows.Forms.Button btnBuyNow;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.TextBox txtbxOneTimeLicense;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button btnActivateOneTimeLicense;
        private System.Windows.Forms.PictureBox pbBusy;
        public System.Windows.Forms.Label lblLicenseStatus;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Theming must come after InitializeComponent, because the styling calls act on controls
        /// that exist only once that method has built them.
        /// </summary>
        public ucOffer()
        {
            InitializeComponent();
            AppTheme.ApplyTheme(this);
            AppTheme.StyleAccentButton(btnBuyNow);
            AppTheme.StylePrimaryButton(btnActivateOneTimeLicense);
            AddMadeWithLoveLabel();
        }

        private void AddMadeWithLoveLabel()
        {
            // The 36 px height less 8 px top and bottom padding leaves 20 px for the centred
            // label.
            var panel = new System.Windows.Forms.Panel { Dock = System.Windows.Forms.DockStyle.Bottom, Height = 36, BackColor = System.Drawing.Color.FromArgb(250, 250, 250), Padding = new System.Windows.Forms.Padding(0, 8, 0, 8) };
            var lbl = new System.Windows.Forms.Label { Text = "❤  Made with love and passion", Font = new System.Drawing.Font("Segoe UI", 10f, System.Drawing.FontStyle.Italic), ForeColor = System.Drawing.Color.FromArgb(120, 113, 108), Dock = System.Windows.Forms.DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter};
            panel.Controls.Add(lbl);
            Controls.Add(panel);
            panel.BringToFront();
        }

        /// <summary>
        /// When a PRO state is already cached, the status label is set before the background work
        /// starts, so the dialog opens showing it. The stored-key check then runs on a thread-pool
        /// task and sends every control change back to the UI thread through Invoke.
        /// </summary>
        private void ucHelp_Load(object sender, EventArgs e)
        {
            if (StaticCl.isUserPro && StaticCl.CurrentFeatures != null)
            {
                lblLicenseStatus.Text = $"License Active — {StaticCl.CurrentFeatures.GetDisplayType()}";
                lblLicenseStatus.ForeColor = AppTheme.Success;
            }

            // Any exception inside this task is swallowed, so a failure here leaves the text box
            // untouched and shows nothing.
            Task.Run(async () =>
            {
                try
                {
                    if (StaticCl.loggedUserObj != null)
                    {
                        if (!string.IsNullOrEmpty(StaticCl.loggedUserObj.LicenseKey))
                        {
                            // This is the automatic activation path: the stored key is placed in
                            // the box and the click handler is called directly with null
                            // arguments, which the handler never reads.
                            this.Invoke(new Action(() =>
                            {
                                txtbxOneTimeLicense.Text = StaticCl.loggedUserObj.LicenseKey;
                                btnActivateOneTimeLicense_Click(null, null);
                            }));

                        }
                        else
                        {
                            this.Invoke(new Action(() =>
                            {
                                txtbxOneTimeLicense.Text = "";
                            }));
                        }
                    }
                }
                catch { }
            });
        }

        /// <summary>
        /// The local log helpers write each message to the shared logger and to sessionLogs.
        /// Warnings, errors and fatal messages get a level prefix, while info messages are added
        /// unprefixed.
        /// </summary>
        private async void btnActivateOneTimeLicense_Click(object sender, EventArgs e)
        {
            List<string> sessionLogs = new List<string>();
            void LogInfo(string m) { StaticCl.logger.Info(m); sessionLogs.Add(m); }
            void LogWarn(string m) { StaticCl.logger.Warn(m); sessionLogs.Add("WARN: " + m); }
            void LogError(string m) { StaticCl.logger.Error(m); sessionLogs.Add("ERROR: " + m); }
            void LogFatal(string m) { StaticCl.logger.Fatal(m); sessionLogs.Add("FATAL: " + m); }

            LogInfo("=== One-Time License Activation started ===");
            try
            {
                // The busy image is shown here and hidden only in the continuation below, after
                // the activation task finishes.
                pbBusy.Visible = true;
                lblLicenseStatus.Text = "";
                lblLicenseStatus.ForeColor = AppTheme.Primary;

                // The whole network exchange runs on the thread pool. Status-label changes inside
                // it go through Invoke because the label belongs to the UI thread.
                await Task.Run(async () =>
                {
                    try
                    {
                        // This is the key previously stored on the user, not the text-box value.
                        // It is sent for revocation together with this device's id before the new
                        // key is activated. Any failure is ignored, so activation still proceeds.
                        var lic = StaticCl.loggedUserObj.LicenseKey;
                        if (!string.IsNullOrEmpty(lic))
                        {
                            try
                            {
                                var payload1 = JsonConvert.SerializeObject(new { u = lic, d = ZalrevioLicenseUtility.LicUtilityCl.UniqueId });
                                await ZalrevioLicenseUtility.LicUtilityCl.CallAzureFunctionUsingHttpPollyAzureResp(ZalrevioLicenseUtility.LicUtilityCl.azFnRevokeLicenseV2, payload1);
                                payload1 = null;
                            }
                            catch { }
                        }

                        var payload = new ZalrevioModel.Payload
                        {
                            UniqueId = ZalrevioLicenseUtility.LicUtilityCl.UniqueId,
                            LicenseKey = txtbxOneTimeLicense.Text,
                            ProductName = ZalrevioModel.MagicString.GalsaRex.ToString(),
                            UniqueIdUninc = ZalrevioLicenseUtility.LicUtilityCl.UniqueIdUninc
                        };

                        var payloadjson = JsonConvert.SerializeObject(payload);
                        // The key is masked before logging: a payload containing
                        // "LicenseKey":"AB12" is logged with every occurrence of AB12 replaced by
                        // ***. An empty key is skipped because string.Replace throws when asked to
                        // replace an empty string.
                        LogInfo("Payload: " + (string.IsNullOrEmpty(payload.LicenseKey) ? payloadjson : payloadjson.Replace(payload.LicenseKey, "***")));

                        var aZResp = await ZalrevioLicenseUtility.LicUtilityCl.CallAzureFunctionUsingHttpPollyGeneric<ZalrevioModel.AzureResp>(ZalrevioLicenseUtility.LicUtilityCl.azFnProductActivation, payloadjson);
                        // The null-conditional here protects only the log line.
                        LogInfo("Response: " + aZResp?.ResponseResult);

                        // Replies are compared with enum member names via ToString. A reply
                        // matching none of the four falls to the final else, which only logs,
                        // leaving the status label blank as it was cleared before the task.
                        if (aZResp.ResponseResult == ZalrevioModel.MagicString.KEY_NOT_VALID.ToString())
                        {
                            this.Invoke(new Action(() => { lblLicenseStatus.Text = "Key not valid"; lblLicenseStatus.ForeColor = AppTheme.Error; }));
                            LogWarn("INVALID_KEY");
                        }
                        else if (aZResp.ResponseResult == ZalrevioModel.MagicString.KEY_VALID_BUT_EXPIRED.ToString())
                        {
                            this.Invoke(new Action(() => { lblLicenseStatus.Text = "This license key has expired. Please renew to continue using Pro features."; lblLicenseStatus.ForeColor = AppTheme.Error; }));
                            LogWarn("KEY_EXPIRED");
                        }
                        else if (aZResp.ResponseResult == ZalrevioModel.MagicString.ALREADY_USED.ToString())
                        {
                            this.Invoke(new Action(() => { lblLicenseStatus.Text = "Key already activated on another machine"; lblLicenseStatus.ForeColor = AppTheme.Error; }));
                            LogWarn("KEY_ALREADY_USED");
                        }
                        else if (aZResp.ResponseResult == ZalrevioModel.MagicString.SUCCESSFUL.ToString())
                        {
                            // This first success text stays only if the plan check below does not
                            // return PRO; otherwise the text is replaced with the license type.
                            this.Invoke(new Action(() => { lblLicenseStatus.Text = "Activation Successful — you can close this window"; lblLicenseStatus.ForeColor = AppTheme.Success; }));
                            LogInfo("ACTIVATE_SUCCESS");
                            try
                            {
                                using (text2speechDbContext dbContext = new text2speechDbContext())
                                {
                                    StaticCl.loggedUserObj.LicenseKey = txtbxOneTimeLicense.Text;
                                    dbContext.Update(StaticCl.loggedUserObj);
                                    dbContext.SaveChanges();
                                }
                            }
                            catch { }

                            // CheckLicense works from the utility's LicenseKey, so the key must be
                            // handed over before the call.
                            ZalrevioLicenseUtility.LicUtilityCl.LicenseKey = StaticCl.loggedUserObj.LicenseKey;
                            var plan = await ZalrevioLicenseUtility.LicUtilityCl.CheckLicense(ZalrevioLicenseUtility.LicUtilityCl.azFnLicCheckV2);
                            // Only the exact string PRO updates the shared pro flag and features.
                            // Any other result leaves them unchanged.
                            if (plan == "PRO")
                            {
                                StaticCl.isUserPro = true;
                                // GetFeatures uses the license type and expiry that the server
                                // reported during the preceding CheckLicense call.
                                StaticCl.CurrentFeatures = ZalrevioLicenseUtility.LicenseFeatures.GetFeatures(ZalrevioLicenseUtility.LicUtilityCl.ProductName, ZalrevioLicenseUtility.LicUtilityCl.LicenseTypeFromServer, ZalrevioLicenseUtility.LicUtilityCl.LicenseValidUptoFromServer);
                                try
                                {
                                    // The verification time is stored in UTC. A failed save is
                                    // only logged and does not undo the PRO state already set.
                                    StaticCl.loggedUserObj.LicenseKeyLastVerifiedAndFoundPro = DateTime.UtcNow;
                                    using (text2speechDbContext dbCtx = new text2speechDbContext())
                                    {
                                        dbCtx.Update(StaticCl.loggedUserObj);
                                        dbCtx.SaveChanges();
                                    }
                                }
                                catch (Exception ex) { LogWarn("Persist LicenseKeyLastVerifiedAndFoundPro failed: " + ex.Message); }
                                LogInfo("User is PRO");
                                this.Invoke(new Action(() => { lblLicenseStatus.Text = $"Activation Successful — {StaticCl.CurrentFeatures?.GetDisplayType() ?? "PRO"}"; lblLicenseStatus.ForeColor = AppTheme.Success; }));
                                this.Invoke(new Action(() =>
                                {
                                    // OpenForms is read inside Invoke, on the UI thread. If no
                                    // main form is open, nothing is refreshed, and refresh errors
                                    // are ignored.
                                    var mf = System.Windows.Forms.Application.OpenForms.OfType<MainForm1>().FirstOrDefault();
                                    if (mf != null) { try { mf.RefreshAllLicenseUI(); } catch { } }
                                }));
                            }
                        }
                        else
                        {
                            LogWarn("Unexpected response: " + aZResp?.ResponseResult);
                        }

                        payload = null; payloadjson = null; aZResp = null;
                    }
                    catch (Exception ex) { LogError($"Exception in activation: {ex}"); }
                }).ContinueWith(t =>
                {
                    // FromCurrentSynchronizationContext schedules this continuation on the UI
                    // thread, so it can hide pbBusy directly. It runs whether the task completed
                    // or faulted.
                    pbBusy.Visible = false;
                    if (t.IsFaulted) LogError($"Task error: {t.Exception}");
                }, TaskScheduler.FromCurrentSynchronizationContext());

                // One activation event is recorded per click after the task ends, whatever the
                // result.
                try { ActivityStat.AddData("ActivationDetail", 1, 0, 0); }
                catch (Exception ex) { LogError($"Error sending logs: {ex}"); }
            }
            catch (Exception ex)
            {
                LogFatal($"Unhandled exception: {ex}");
            }
            finally
            {
                // The end marker is logged even when an exception reached the outer catch.
                LogInfo("=== One-Time License Activation ended ===");
            }
        }

        // ---- PAINT HANDLERS ----
        private void pnlHeader_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // The gradient fills the whole client rectangle of whichever panel raised the event.
            var panel = (System.Windows.Forms.Panel)sender;
            AppTheme.PaintGradientHeader(e, panel.ClientRectangle);
        }

        // ---- BUTTON CLICKS ----
        private void btnBuyNow_Click(object sender, EventArgs e)
        {
            // Opens the vendor's pricing section in the default browser.
            OpenUrl("https://speechstudio-vendor.example/speech-studio.html#ttsprice");
        }

        private void OpenUrl(string url)
        {
            // UseShellExecute must be true for a URL to be opened by the shell's default handler.
            // On failure the dialog shows the URL so the user can open it manually.
            try { Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true }); }
            catch (Exception ex) { MessageBox.Show($"Could not open link.\nOpen manually: {url}\n\nError: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so in practice only the base disposal
            // runs.
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// The widths are derived from the form size: 700 px client width less the 280 px header
        /// leaves 420, and 420 less 36 px padding on each side gives the 348 px content width. The
        /// header's 230 px labels fit inside 280 less 24 and 12 padding. The Azure badge uses 348
        /// less 30. pnlHeader is added after pnlMain, so WinForms docks it left first and the fill
        /// panel takes the remaining area.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            // ==========================================
            // LEFT HEADER PANEL (Dark theme, 280px)
            // ==========================================
            pnlHeader = new Panel();
            pnlHeader.Dock = DockStyle.Left;
            pnlHeader.Width = 280;
            pnlHeader.BackColor = AppTheme.HeaderDark;
            pnlHeader.Paint += pnlHeader_Paint;

            // Free trial notice — bottom of header
            lblFreeTrial = new Label();
            lblFreeTrial.Text = "  ✦ One-time purchase, lifetime license";
            lblFreeTrial.Font = new Font("Segoe UI", 11F, FontStyle.Italic, GraphicsUnit.Pixel);
            lblFreeTrial.ForeColor = AppTheme.Accent;
            lblFreeTrial.BackColor = Color.Transparent;
            lblFreeTrial.Dock = DockStyle.Bottom;
            lblFreeTrial.Height = 34;
            lblFreeTrial.TextAlign = ContentAlignment.BottomLeft;
            lblFreeTrial.Padding = new Padding(24, 0, 0, 10);

            // Header content area
            var headerContent = new FlowLayoutPanel();
            headerContent.FlowDirection = FlowDirection.TopDown;
            headerContent.WrapContents = false;
            headerContent.Dock = DockStyle.Fill;
            headerContent.BackColor = Color.Transparent;
            headerContent.Padding = new Padding(24, 28, 12, 0);
            int hW = 230;

            lblMainTitle = new Label
            {
                Text = "GalsaRex",
                Font = new Font("Segoe UI", 20F, FontStyle.Bold, GraphicsUnit.Pixel),
                ForeColor = Color.White,
                BackColor = Color.Transparent,
                Size = new Size(hW, 28),
                Margin = new Padding(0, 0, 0, 4)
            };
            headerContent.Controls.Add(lblMainTitle);

            lblMainSub = new Label
            {
                Text = "Text to Speech, AI Dubbing & More",
                Font = AppTheme.FontSmallPx,
                ForeColor = AppTheme.TextMuted,
                BackColor = Color.Transparent,
                Size = new Size(hW, 18),
                Margin = new Padding(0, 0, 0, 24)
            };
            headerContent.Controls.Add(lblMainSub);

            var featTitle = new Label
            {
                Text = "PRO Benefits",
                Font = new Font("Segoe UI", 15F, FontStyle.Bold, GraphicsUnit.Pixel),
                ForeColor = AppTheme.Accent,
                BackColor = Color.Transparent,
                Size = new Size(hW, 22),
                Margin = new Padding(0, 0, 0, 12)
            };
            headerContent.Controls.Add(featTitle);

            string[] features = {
                $"{StaticCl.GetVoiceCount()} voices · 80+ languages",
                "Unlimited audio length",
                "AI Video Dubbing & Translation",
                "Speech-to-Text (5 hrs/month)",
                "PDF / DOC / TXT file import",
                "Voice Clone + SSML support",
                "Unlimited video downloads",
                "9 hrs FREE TTS via Azure",
                "Priority support"
            };
            foreach (string feat in features)
            {
                var lbl = new Label
                {
                    Text = $"✓  {feat}",
                    Font = AppTheme.FontBodyPx,
                    ForeColor = AppTheme.Border,
                    BackColor = Color.Transparent,
                    Size = new Size(hW, 20),
                    Margin = new Padding(0, 0, 0, 8)
                };
                headerContent.Controls.Add(lbl);
            }

            pnlHeader.Controls.Add(headerContent);
            pnlHeader.Controls.Add(lblFreeTrial);

            // ==========================================
            // RIGHT MAIN PANEL — EVERYTHING VISIBLE
            // ==========================================
            pnlMain = new Panel();
            pnlMain.Dock = DockStyle.Fill;
            pnlMain.BackColor = Color.White;
            pnlMain.Padding = new Padding(36, 32, 36, 20);

            var rightContent = new FlowLayoutPanel();
            rightContent.FlowDirection = FlowDirection.TopDown;
            rightContent.WrapContents = false;
            rightContent.Dock = DockStyle.Fill;
            rightContent.BackColor = Color.Transparent;
            int cW = 348;

            // --- HEADING ---
            var lblUpgradeHeading = new Label
            {
                Text = "Upgrade to PRO",
                Font = new Font("Segoe UI", 24F, FontStyle.Bold, GraphicsUnit.Pixel),
                ForeColor = AppTheme.HeaderDark,
                Size = new Size(cW, 40),
                Margin = new Padding(0, 0, 0, 6)
            };
            rightContent.Controls.Add(lblUpgradeHeading);

            var lblUpgradeSub = new Label 
            { 
                Text = "One-time purchase  •  Lifetime license  •  All features unlocked", 
                Font = AppTheme.FontBodyPx, 
                ForeColor = AppTheme.TextMuted, 
                Size = new Size(cW, 20), 
                Margin = new Padding(0, 0, 0, 20) 
            };
            rightContent.Controls.Add(lblUpgradeSub);

            // --- BUY BUTTON ---
            btnBuyNow = new Button();
            btnBuyNow.Text = "Buy License Now  →";
            btnBuyNow.Font = new Font("Segoe UI", 17F, FontStyle.Bold, GraphicsUnit.Pixel);
            btnBuyNow.ForeColor = Color.White;
            btnBuyNow.BackColor = AppTheme.Accent;
            btnBuyNow.FlatStyle = FlatStyle.Flat;
            btnBuyNow.FlatAppearance.BorderSize = 0;
            btnBuyNow.FlatAppearance.MouseOverBackColor = AppTheme.AccentDark;
            btnBuyNow.Size = new Size(cW, 52);
            btnBuyNow.Cursor = Cursors.Hand;
            btnBuyNow.Margin = new Padding(0, 0, 0, 16);
            btnBuyNow.Click += btnBuyNow_Click;
            rightContent.Controls.Add(btnBuyNow);

            // --- MICROSOFT BENEFIT BOX ---
            var azurePanel = new Panel
            {
                Size = new Size(cW, 148),
                Margin = new Padding(0, 0, 0, 16),
                BackColor = AppTheme.PrimaryLight,
                Padding = new Padding(14, 10, 14, 10)
            };

            azurePanel.Paint += (s, e) => {
                using (System.Drawing.Pen pen = new System.Drawing.Pen(AppTheme.BorderFocus, 1.2f))
                    e.Graphics.DrawRectangle(pen, 0, 0, ((Panel)s).Width - 1, ((Panel)s).Height - 1);
            };

            var azureContent = new FlowLayoutPanel();
            azureContent.FlowDirection = FlowDirection.TopDown;
            azureContent.WrapContents = false;
            azureContent.Dock = DockStyle.Fill;
            azureContent.BackColor = Color.Transparent;
            int badgeW = cW - 30; /* account for padding */

            var lblAzureTitle = new Label
            {
                Text = "🔒  Powered by Microsoft Azure",
                Font = AppTheme.FontBodyBoldPx,
                ForeColor = AppTheme.Primary,
                Size = new Size(badgeW, 20),
                Margin = new Padding(0, 0, 0, 6)
            };
            azureContent.Controls.Add(lblAzureTitle);

            var lblAzureDesc = new Label
            {
                Text = "All speech, translation, and AI services run on Microsoft Azure’s enterprise-grade cloud. To unlock the full potential, PRO users need Azure API keys — Microsoft provides these completely FREE of cost.",
                Font = AppTheme.FontSmallPx,
                ForeColor = AppTheme.TextPrimary,
                Size = new Size(badgeW, 64),
                Margin = new Padding(0, 0, 0, 6)
            };
            azureContent.Controls.Add(lblAzureDesc);

            var lblAzureBonus = new Label
            {
                Text = "🎁  FREE for PRO users: We help you set up Azure keys (worth $49) at no extra charge!",
                Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Pixel),
                ForeColor = AppTheme.Success,
                Size = new Size(badgeW, 32),
                Margin = new Padding(0)
            };
            azureContent.Controls.Add(lblAzureBonus);

            azurePanel.Controls.Add(azureContent);
            rightContent.Controls.Add(azurePanel);

            // --- LICENSE KEY INPUT ---
            label4 = new Label
            {
                Text = "Already have a license key?",
                Font = AppTheme.FontBodyBoldPx,
                ForeColor = AppTheme.HeaderDark,
                Size = new Size(cW, 22),
                Margin = new Padding(0, 0, 0, 8)
            };
            rightContent.Controls.Add(label4);

            txtbxOneTimeLicense = new TextBox();
            txtbxOneTimeLicense.Font = new Font("Segoe UI", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            txtbxOneTimeLicense.BackColor = AppTheme.Background;
            txtbxOneTimeLicense.Size = new Size(cW, 30);
            txtbxOneTimeLicense.Margin = new Padding(0, 0, 0, 10);
            txtbxOneTimeLicense.PlaceholderText = "XXXX-XXXX-XXXX-XXXX";
            rightContent.Controls.Add(txtbxOneTimeLicense);

            // --- ACTIVATE ROW ---
            flowLayoutPanel1 = new FlowLayoutPanel();
            flowLayoutPanel1.FlowDirection = FlowDirection.LeftToRight;
            flowLayoutPanel1.Size = new Size(cW, 38);
            flowLayoutPanel1.Margin = new Padding(0, 0, 0, 6);
            flowLayoutPanel1.BackColor = Color.Transparent;

            btnActivateOneTimeLicense = new Button();
            btnActivateOneTimeLicense.Text = "Activate";
            btnActivateOneTimeLicense.Font = AppTheme.FontBodyBoldPx;
            btnActivateOneTimeLicense.ForeColor = Color.White;
            btnActivateOneTimeLicense.BackColor = AppTheme.Primary;
            btnActivateOneTimeLicense.FlatStyle = FlatStyle.Flat;
            btnActivateOneTimeLicense.FlatAppearance.BorderSize = 0;
            btnActivateOneTimeLicense.Size = new Size(120, 34);
            btnActivateOneTimeLicense.Cursor = Cursors.Hand;
            btnActivateOneTimeLicense.Margin = new Padding(0, 0, 10, 0);
            btnActivateOneTimeLicense.Click += btnActivateOneTimeLicense_Click;

            pbBusy = new PictureBox();
            pbBusy.Image = TextToSpeech.Properties.Resources.loading;
            pbBusy.Size = new Size(28, 28);
            pbBusy.SizeMode = PictureBoxSizeMode.Zoom;
            pbBusy.Visible = false;
            pbBusy.Margin = new Padding(0, 3, 6, 0);

            flowLayoutPanel1.Controls.Add(btnActivateOneTimeLicense);
            flowLayoutPanel1.Controls.Add(pbBusy);
            rightContent.Controls.Add(flowLayoutPanel1);

            // --- LICENSE STATUS ---
            lblLicenseStatus = new Label();
            lblLicenseStatus.Font = new Font("Segoe UI", 13F, FontStyle.Italic, GraphicsUnit.Pixel);
            lblLicenseStatus.ForeColor = AppTheme.Success;
            lblLicenseStatus.Size = new Size(cW, 22);
            lblLicenseStatus.Text = "";
            rightContent.Controls.Add(lblLicenseStatus);


            pnlMain.Controls.Add(rightContent);

            // ==========================================
            // FORM SETTINGS
            // ==========================================
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = Color.White;
            ClientSize = new Size(700, 680);
            Controls.Add(pnlMain);
            Controls.Add(pnlHeader);
            Font = AppTheme.FontBody;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ucOffer";
            Padding = new Padding(0);
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "GalsaRex : Upgrade to PRO";
            Load += ucHelp_Load;
            ResumeLayout(false);
        }
        #endregion
    }
}
