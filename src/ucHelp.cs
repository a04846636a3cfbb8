/*
 * Shows a fixed-size Help and About dialog whose whole layout is built in code: a painted header
 * band with the version row, an about card with links, and a feedback form, stacked in a scrolling
 * column. On load, the main assembly's version is read on a thread-pool thread and marshalled back
 * to lblVersion. Send Message serializes a feedback payload and awaits
 * LicUtilityCl.CallAzureFunctionUsingHttpPollyGeneric, then reports the outcome in lblMailStatus.
 * Check for Update sends the product name and installed version through the same call, and
 * IsUpdateAvailable decides the message in lblUpdateStatus. Other links open the feature tour as a
 * modal dialog or open the website through the shell.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TextToSpeech
{
    /// <summary>
    /// Help & About form.
    /// </summary>
    public partial class ucHelp : Form
    {
        #region Declarations
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label6;
        private LinkLabel linkLabel2;
        private LinkLabel linkLabel3;
        private LinkLabel lnkShowTour;
        private Button btnSubmit;
        private TextBox txtbxEmail;
        private TextBox txtbxMsg;
        private PictureBox pbBusy;
        private LinkLabel lnklblCheckForUpdate;
        private Label lblVersion;
        private Label lblUpdateStatus;
        private Label lblMailStatus;
        private Panel pnlScroll;
        private Panel pnlInner;
        private Panel pnlHero;
        private Label lblHeroTitle;
        private Label lblHeroSub;
        private Panel pnlVersionRow;
        private Panel pnlAboutCard;
        private Label lblAboutSection;
        private Label lblAboutBody;
        private FlowLayoutPanel pnlAboutLinks;
        private Panel pnlContactCard;
        private Label lblContactSection;
        private Label lblContactSub;
        private Panel panel1;
        private Panel panel3;
        private Panel panel4;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel3;
        private TableLayoutPanel tableLayoutPanel4;
        private FlowLayoutPanel flowLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel2;
        private FlowLayoutPanel flowLayoutPanel3;
        private System.ComponentModel.IContainer components = null;
        #endregion Declarations

        #region Constructor
        /// <summary>
        /// InitializeComponent runs first so that every control already exists and is parented when
        /// AppTheme.ApplyTheme receives the form.
        /// </summary>
        public ucHelp()
        {
            this.InitializeComponent();
            AppTheme.ApplyTheme(this);
        }
        #endregion Constructor

        #region Event Callbacks
        private void ucHelp_Load(object sender, EventArgs e)
        {
            // Show pointing-hand cursor on every link / button / picture-box-link
            // so users instantly know what's clickable.
            UtilityFn.ApplyHandCursorToInteractiveControls(this);

            Task.Run(() =>
            {
                string version = GetCurrentDllVersion().ToString();

                // On the pool thread InvokeRequired is true once the label's handle exists, so
                // Invoke runs the assignment on the UI thread; the else branch writes directly
                // when no marshalling is needed.
                if (lblVersion.InvokeRequired)
                {
                    lblVersion.Invoke(new Action(() =>
                    {
                        lblVersion.Text = version;
                    }));
                }
                else
                {
                    lblVersion.Text = version;
                }
            });
        }

        /// <summary>
        /// The button is disabled for the whole request so a second click cannot send the same
        /// feedback twice; the finally block restores it on every path.
        /// </summary>
        private async void btnSubmit_Click(object sender, EventArgs e)
        {
            try
            {
                btnSubmit.Text = "Please wait...";
                btnSubmit.Enabled = false;

                // Both fields are only trimmed, so an empty message or email is still sent.
                string msgBody = txtbxMsg.Text.Trim();
                ZalrevioModel.Payload data = new ZalrevioModel.Payload();
                data.Subject = "User Feedback";
                data.Body = msgBody;
                data.FromEmail = txtbxEmail.Text.Trim();
                data.ProductName = ZalrevioModel.MagicString.StpSpeechStudio.ToString();
                data.UniqueId = ZalrevioLicenseUtility.LicUtilityCl.UniqueId;

                string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                // The await resumes on the UI thread, so the labels below can be set without
                // Invoke.
                ZalrevioModel.AzureResp resp = await ZalrevioLicenseUtility.LicUtilityCl.CallAzureFunctionUsingHttpPollyGeneric<ZalrevioModel.AzureResp>(ZalrevioLicenseUtility.LicUtilityCl.azFnUserFeedback, jsonString, "");

                if (resp == null)
                {
                    lblMailStatus.Text = "Error occured. Kindy reach out via mail";
                    return;
                }

                // Success is judged only by comparing ResponseResult with the string form of
                // HttpSuccessCode; any other text shows the error message.
                if (resp.ResponseResult == ZalrevioModel.MagicString.HttpSuccessCode.ToString())
                {
                    lblMailStatus.Text = "Mail sent. We will get back to you soon.";
                }
                else
                {
                    lblMailStatus.Text = "Error occured. Kindy reach out via mail";
                }
            }
            catch (Exception)
            {
                // The mail website may be down; the user is told the message was not sent.
                lblMailStatus.Text = "Error occured. Kindy reach out via mail";
            }
            finally
            {
                // This also runs after the early return for a null response, so the button never
                // stays disabled.
                btnSubmit.Enabled = true;
                btnSubmit.Text = "Send Message";
            }
        }

        /// <summary>
        /// The body of a GET to url is returned as a string, and the client is disposed when the
        /// method exits.
        /// </summary>
        private async Task<string> GetOnlineVersionAsync(string url)
        {
            using HttpClient client = new HttpClient();
            return await client.GetStringAsync(url);
        }

        private Version GetCurrentDllVersion()
        {
            // The version comes from the assembly that defines MainForm1, so it follows that
            // assembly's version attribute.
            Assembly CurrentAssembly = System.Reflection.Assembly.GetAssembly(typeof(MainForm1));
            return CurrentAssembly.GetName().Version;
        }

        private async void lnklblCheckForUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The spinner shows and the old status is cleared before the request; finally
                // hides the spinner again on all paths.
                pbBusy.Visible = true;
                lblUpdateStatus.Text = "";

                ZalrevioModel.Payload data = new ZalrevioModel.Payload();
                data.ProductInstalledVersion = ZalrevioLicenseUtility.LicUtilityCl.ProductInstalledVersion;
                data.ProductName = ZalrevioModel.MagicString.StpSpeechStudio.ToString();

                string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                ZalrevioModel.AzureResp resp = await ZalrevioLicenseUtility.LicUtilityCl.CallAzureFunctionUsingHttpPollyGeneric<ZalrevioModel.AzureResp>(ZalrevioLicenseUtility.LicUtilityCl.azFnGetProdVer, jsonString, "");

                if (resp == null)
                {
                    lblUpdateStatus.Text = "Cannot check for Update. Try after some time";
                    return;
                }

                // "Product not found" is treated like no reply; any other ResponseResult is taken
                // as the latest version text and compared with the installed version.
                if (resp.ResponseResult == "Product not found")
                {
                    lblUpdateStatus.Text = "Cannot check for Update. Try after some time";
                }
                else
                {
                    bool updateAvl = ZalrevioLicenseUtility.LicUtilityCl.IsUpdateAvailable(ZalrevioLicenseUtility.LicUtilityCl.ProductInstalledVersion, resp.ResponseResult);

                    if (updateAvl)
                        lblUpdateStatus.Text = "An update with version " + resp.ResponseResult + " is available. Kindly update to the latest version.";
                    else
                        lblUpdateStatus.Text = "You are using the latest version.";
                }
            }
            catch (Exception)
            {
                lblUpdateStatus.Text = "Error occured. Kindy reach out via mail";
            }
            finally
            {
                pbBusy.Visible = false;
            }
        }

        /// <summary>
        /// Windows elevation through the "runas" verb works only with UseShellExecute set to true;
        /// if the user declines the elevation prompt, Process.Start throws, and the catch below
        /// shows the message.
        /// </summary>
        private void LaunchUpdaterInAdminMode()
        {
            try
            {
                string updaterPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpgradeProduct.exe");
                string productName = ZalrevioModel.MagicString.StpSpeechStudio.ToString();

                ProcessStartInfo psi = new ProcessStartInfo(updaterPath)
                {
                    Arguments = productName,               // // <-- Your custom argument
                    Verb = "runas",                        // // Run as admin
                    UseShellExecute = true
                };

                Process.Start(psi);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to launch updater in admin mode: " + ex.Message);
            }
        }

        private void lnkShowTour_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The tour is modal and owned by this form; using disposes it after ShowDialog
                // returns.
                using (frmFeatureTour tour = new frmFeatureTour())
                {
                    tour.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, and the null-conditional skips logging when no logger is
                // set.
                StaticCl.logger?.Error("Error opening feature tour: " + ex.Message);
            }
        }

        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string url = "https://voicesuite.example";
            try
            {
                // UseShellExecute hands the URL to the default browser; without it, Process.Start
                // would try to run the URL as an executable.
                Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
            }
            catch (Exception ex)
            {
                // The URL is repeated in the message so the user can open it by hand.
                MessageBox.Show($"Could not open the link automatically.\n\n" +
                               $"You can manually open it in your browser:\n{url}\n\n" +
                               $"Error: {ex.Message}", "Open Link Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion Event Callbacks

        #region Designer-generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                // Child controls are disposed by base.Dispose, so only the components container is
                // handled here.
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// pnlScroll fills the form with AutoScroll, and pnlInner grows to fit its cards, so
        /// content taller than the 620 px client area brings up a scrollbar instead of being
        /// clipped. Layout is suspended on every container until the end so that docking runs once,
        /// after all children are added.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.linkLabel3 = new System.Windows.Forms.LinkLabel();
            this.lnkShowTour = new System.Windows.Forms.LinkLabel();
            this.btnSubmit = new System.Windows.Forms.Button();
            this.txtbxEmail = new System.Windows.Forms.TextBox();
            this.txtbxMsg = new System.Windows.Forms.TextBox();
            this.pbBusy = new System.Windows.Forms.PictureBox();
            this.lnklblCheckForUpdate = new System.Windows.Forms.LinkLabel();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblUpdateStatus = new System.Windows.Forms.Label();
            this.lblMailStatus = new System.Windows.Forms.Label();
            this.pnlScroll = new System.Windows.Forms.Panel();
            this.pnlInner = new System.Windows.Forms.Panel();
            this.pnlHero = new System.Windows.Forms.Panel();
            this.lblHeroTitle = new System.Windows.Forms.Label();
            this.lblHeroSub = new System.Windows.Forms.Label();
            this.pnlVersionRow = new System.Windows.Forms.Panel();
            this.pnlAboutCard = new System.Windows.Forms.Panel();
            this.lblAboutSection = new System.Windows.Forms.Label();
            this.lblAboutBody = new System.Windows.Forms.Label();
            this.pnlAboutLinks = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlContactCard = new System.Windows.Forms.Panel();
            this.lblContactSection = new System.Windows.Forms.Label();
            this.lblContactSub = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbBusy)).BeginInit();
            this.pnlScroll.SuspendLayout();
            this.pnlInner.SuspendLayout();
            this.pnlHero.SuspendLayout();
            this.pnlVersionRow.SuspendLayout();
            this.pnlAboutCard.SuspendLayout();
            this.pnlAboutLinks.SuspendLayout();
            this.pnlContactCard.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlHero
            // 
            this.pnlHero.BackColor = AppTheme.HeaderDark;
            this.pnlHero.Dock = DockStyle.Top;
            this.pnlHero.Height = 150;
            this.pnlHero.Padding = new Padding(36, 26, 36, 18);
            this.pnlHero.Paint += new PaintEventHandler(this.pnlHero_Paint);
            // lblHeroTitle
            this.lblHeroTitle.Text = "GalsaRex";
            this.lblHeroTitle.Font = AppTheme.FontHeroPx;
            this.lblHeroTitle.ForeColor = Color.White;
            this.lblHeroTitle.BackColor = Color.Transparent;
            this.lblHeroTitle.Dock = DockStyle.Top;
            this.lblHeroTitle.Height = 40;
            this.lblHeroTitle.AutoSize = false;
            // lblHeroSub
            this.lblHeroSub.Text = "AI-powered Text to Speech, Transcription, Dubbing & Voice Cloning";
            this.lblHeroSub.Font = new Font("Segoe UI", 13f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblHeroSub.ForeColor = AppTheme.TextMuted;
            this.lblHeroSub.BackColor = Color.Transparent;
            this.lblHeroSub.Dock = DockStyle.Top;
            this.lblHeroSub.Height = 26;
            this.lblHeroSub.AutoSize = false;
            // pnlVersionRow (sits at the bottom of hero)
            this.pnlVersionRow.BackColor = Color.Transparent;
            this.pnlVersionRow.Dock = DockStyle.Top;
            this.pnlVersionRow.Height = 36;
            this.pnlVersionRow.Padding = new Padding(0, 8, 0, 0);
            // lblVersion
            this.lblVersion.AutoSize = true;
            this.lblVersion.Font = AppTheme.FontBodyBoldPx;
            this.lblVersion.ForeColor = Color.White;
            this.lblVersion.BackColor = Color.Transparent;
            this.lblVersion.Location = new Point(0, 10);
            this.lblVersion.Text = "Version 1.0.0.0";
            // lnklblCheckForUpdate
            this.lnklblCheckForUpdate.AutoSize = true;
            this.lnklblCheckForUpdate.Font = AppTheme.FontBodyBoldPx;
            this.lnklblCheckForUpdate.LinkColor = Color.White;
            this.lnklblCheckForUpdate.ActiveLinkColor = AppTheme.TextMuted;
            this.lnklblCheckForUpdate.VisitedLinkColor = Color.White;
            this.lnklblCheckForUpdate.LinkBehavior = LinkBehavior.HoverUnderline;
            this.lnklblCheckForUpdate.BackColor = Color.Transparent;
            this.lnklblCheckForUpdate.Location = new Point(170, 10);
            this.lnklblCheckForUpdate.Text = "Check for Update";
            this.lnklblCheckForUpdate.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnklblCheckForUpdate_LinkClicked);
            // pbBusy
            this.pbBusy.Image = global::TextToSpeech.Properties.Resources.loading;
            this.pbBusy.Location = new Point(310, 6);
            this.pbBusy.Size = new Size(24, 24);
            this.pbBusy.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbBusy.BackColor = Color.Transparent;
            this.pbBusy.Visible = false;
            // lblUpdateStatus
            this.lblUpdateStatus.AutoSize = true;
            this.lblUpdateStatus.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblUpdateStatus.ForeColor = AppTheme.TextMuted;
            this.lblUpdateStatus.BackColor = Color.Transparent;
            this.lblUpdateStatus.Location = new Point(345, 12);
            this.lblUpdateStatus.MaximumSize = new Size(380, 0);
            this.lblUpdateStatus.Text = "";
            this.pnlVersionRow.Controls.Add(this.lblUpdateStatus);
            this.pnlVersionRow.Controls.Add(this.pbBusy);
            this.pnlVersionRow.Controls.Add(this.lnklblCheckForUpdate);
            this.pnlVersionRow.Controls.Add(this.lblVersion);
            this.pnlHero.Controls.Add(this.pnlVersionRow);
            this.pnlHero.Controls.Add(this.lblHeroSub);
            this.pnlHero.Controls.Add(this.lblHeroTitle);
            // 
            // pnlAboutCard
            // 
            this.pnlAboutCard.BackColor = Color.White;
            this.pnlAboutCard.Dock = DockStyle.Top;
            this.pnlAboutCard.AutoSize = true;
            this.pnlAboutCard.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.pnlAboutCard.Padding = new Padding(36, 24, 36, 24);
            // lblAboutSection
            this.lblAboutSection.Text = "ABOUT";
            this.lblAboutSection.Font = new Font("Segoe UI", 11f, FontStyle.Bold, GraphicsUnit.Pixel);
            this.lblAboutSection.ForeColor = AppTheme.TextMuted;
            this.lblAboutSection.AutoSize = true;
            this.lblAboutSection.Dock = DockStyle.Top;
            this.lblAboutSection.Padding = new Padding(0, 0, 0, 6);
            // label4 (company line)
            this.label4.Text = "This product is proudly built by Brightline Works Ltd.";
            this.label4.Font = AppTheme.FontBodyPx;
            this.label4.ForeColor = AppTheme.TextPrimary;
            this.label4.AutoSize = false;
            this.label4.Dock = DockStyle.Top;
            this.label4.Height = 26;
            // lblAboutBody (footer hint)
            this.lblAboutBody.Text = "Find guides, release notes, and contact info on our website.";
            this.lblAboutBody.Font = AppTheme.FontBodyPx;
            this.lblAboutBody.ForeColor = AppTheme.TextSecondary;
            this.lblAboutBody.AutoSize = false;
            this.lblAboutBody.Dock = DockStyle.Top;
            this.lblAboutBody.Height = 26;
            // pnlAboutLinks — flow row containing the link buttons
            this.pnlAboutLinks.Dock = DockStyle.Top;
            this.pnlAboutLinks.AutoSize = true;
            this.pnlAboutLinks.FlowDirection = FlowDirection.LeftToRight;
            this.pnlAboutLinks.Padding = new Padding(0, 8, 0, 0);
            this.pnlAboutLinks.WrapContents = true;
            this.pnlAboutLinks.BackColor = Color.White;
            // linkLabel2 — website
            this.linkLabel2.AutoSize = true;
            this.linkLabel2.Font = AppTheme.FontBodyBoldPx;
            this.linkLabel2.LinkColor = AppTheme.Primary;
            this.linkLabel2.ActiveLinkColor = AppTheme.PrimaryDark;
            this.linkLabel2.VisitedLinkColor = AppTheme.Primary;
            this.linkLabel2.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkLabel2.Margin = new Padding(0, 4, 24, 4);
            this.linkLabel2.Text = "🌐  https://voicesuite.example";
            this.linkLabel2.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // linkLabel3 — support email
            this.linkLabel3.AutoSize = true;
            this.linkLabel3.Font = AppTheme.FontBodyBoldPx;
            this.linkLabel3.LinkColor = AppTheme.Primary;
            this.linkLabel3.ActiveLinkColor = AppTheme.PrimaryDark;
            this.linkLabel3.VisitedLinkColor = AppTheme.Primary;
            this.linkLabel3.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkLabel3.Margin = new Padding(0, 4, 24, 4);
            this.linkLabel3.Text = "✉  support@voicesuite.example";
            // lnkShowTour — guided tour link
            this.lnkShowTour.AutoSize = true;
            this.lnkShowTour.Font = AppTheme.FontBodyBoldPx;
            this.lnkShowTour.LinkColor = AppTheme.Primary;
            this.lnkShowTour.ActiveLinkColor = AppTheme.PrimaryDark;
            this.lnkShowTour.VisitedLinkColor = AppTheme.Primary;
            this.lnkShowTour.LinkBehavior = LinkBehavior.HoverUnderline;
            this.lnkShowTour.Margin = new Padding(0, 4, 0, 4);
            this.lnkShowTour.Text = "📖  Show Feature Tour";
            this.lnkShowTour.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkShowTour_LinkClicked);
            // add children to the links flow
            this.pnlAboutLinks.Controls.Add(this.linkLabel2);
            this.pnlAboutLinks.Controls.Add(this.linkLabel3);
            this.pnlAboutLinks.Controls.Add(this.lnkShowTour);
            // assemble card
            this.pnlAboutCard.Controls.Add(this.pnlAboutLinks);
            this.pnlAboutCard.Controls.Add(this.lblAboutBody);
            this.pnlAboutCard.Controls.Add(this.label4);
            this.pnlAboutCard.Controls.Add(this.lblAboutSection);
            // 
            // pnlContactCard
            // 
            this.pnlContactCard.BackColor = AppTheme.Background;
            this.pnlContactCard.Dock = DockStyle.Top;
            this.pnlContactCard.AutoSize = true;
            this.pnlContactCard.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.pnlContactCard.Padding = new Padding(36, 24, 36, 32);
            // lblContactSection
            this.lblContactSection.Text = "CONNECT WITH US";
            this.lblContactSection.Font = new Font("Segoe UI", 11f, FontStyle.Bold, GraphicsUnit.Pixel);
            this.lblContactSection.ForeColor = AppTheme.TextMuted;
            this.lblContactSection.AutoSize = true;
            this.lblContactSection.Dock = DockStyle.Top;
            this.lblContactSection.Padding = new Padding(0, 0, 0, 6);
            // label2 (intro line)
            this.label2.Text = "Have a question, feature request, or bug report? Send us a note.";
            this.label2.Font = AppTheme.FontBodyPx;
            this.label2.ForeColor = AppTheme.TextSecondary;
            this.label2.AutoSize = false;
            this.label2.Dock = DockStyle.Top;
            this.label2.Height = 26;
            // lblContactSub — kept for designer compatibility, hidden
            this.lblContactSub.Visible = false;
            // label6 (email label)
            this.label6.Text = "Your email";
            this.label6.Font = AppTheme.FontBodyBoldPx;
            this.label6.ForeColor = AppTheme.TextPrimary;
            this.label6.AutoSize = false;
            this.label6.Dock = DockStyle.Top;
            this.label6.Height = 24;
            this.label6.Padding = new Padding(0, 8, 0, 4);
            // txtbxEmail
            this.txtbxEmail.Font = AppTheme.FontBodyPx;
            this.txtbxEmail.BorderStyle = BorderStyle.FixedSingle;
            this.txtbxEmail.BackColor = Color.White;
            this.txtbxEmail.Dock = DockStyle.Top;
            this.txtbxEmail.Margin = new Padding(0, 0, 0, 8);
            this.txtbxEmail.Height = 30;
            // label3 (message label)
            this.label3.Text = "Message";
            this.label3.Font = AppTheme.FontBodyBoldPx;
            this.label3.ForeColor = AppTheme.TextPrimary;
            this.label3.AutoSize = false;
            this.label3.Dock = DockStyle.Top;
            this.label3.Height = 24;
            this.label3.Padding = new Padding(0, 8, 0, 4);
            // txtbxMsg
            this.txtbxMsg.Font = AppTheme.FontBodyPx;
            this.txtbxMsg.BorderStyle = BorderStyle.FixedSingle;
            this.txtbxMsg.BackColor = Color.White;
            this.txtbxMsg.Dock = DockStyle.Top;
            this.txtbxMsg.Multiline = true;
            this.txtbxMsg.ScrollBars = ScrollBars.Vertical;
            this.txtbxMsg.Height = 110;
            // btnSubmit (Accent color)
            this.btnSubmit.Text = "Send Message";
            this.btnSubmit.Font = AppTheme.FontLargeBoldPx;
            this.btnSubmit.ForeColor = Color.White;
            this.btnSubmit.BackColor = AppTheme.Accent;
            this.btnSubmit.FlatStyle = FlatStyle.Flat;
            this.btnSubmit.FlatAppearance.BorderSize = 0;
            this.btnSubmit.FlatAppearance.MouseOverBackColor = AppTheme.AccentDark;
            this.btnSubmit.Cursor = Cursors.Hand;
            this.btnSubmit.Height = 44;
            this.btnSubmit.Dock = DockStyle.Top;
            this.btnSubmit.Margin = new Padding(0, 12, 0, 0);
            this.btnSubmit.Click += new EventHandler(this.btnSubmit_Click);
            // lblMailStatus (status feedback under Send)
            this.lblMailStatus.Text = "";
            this.lblMailStatus.Font = AppTheme.FontBodyPx;
            this.lblMailStatus.ForeColor = AppTheme.Primary;
            this.lblMailStatus.AutoSize = false;
            this.lblMailStatus.Dock = DockStyle.Top;
            this.lblMailStatus.Height = 24;
            this.lblMailStatus.Padding = new Padding(0, 8, 0, 0);
            // assemble contact card (in reverse order so visual layout is top→bottom)
            this.pnlContactCard.Controls.Add(this.lblMailStatus);
            this.pnlContactCard.Controls.Add(this.btnSubmit);
            this.pnlContactCard.Controls.Add(this.txtbxMsg);
            this.pnlContactCard.Controls.Add(this.label3);
            this.pnlContactCard.Controls.Add(this.txtbxEmail);
            this.pnlContactCard.Controls.Add(this.label6);
            this.pnlContactCard.Controls.Add(this.label2);
            this.pnlContactCard.Controls.Add(this.lblContactSection);
            // 
            // pnlInner (column on the panel)
            // 
            this.pnlInner.AutoSize = true;
            this.pnlInner.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.pnlInner.Dock = DockStyle.Top;
            this.pnlInner.BackColor = Color.White;
            // Reverse-order so first child appears at the top of the dock
            this.pnlInner.Controls.Add(this.pnlContactCard);
            this.pnlInner.Controls.Add(this.pnlAboutCard);
            this.pnlInner.Controls.Add(this.pnlHero);
            // 
            // pnlScroll (full-form scrollable host)
            // 
            this.pnlScroll.Dock = DockStyle.Fill;
            this.pnlScroll.AutoScroll = true;
            this.pnlScroll.Controls.Add(this.pnlInner);

            // 
            // Designer-created controls (label1, tableLayoutPanel*, flowLayoutPanel*, panel1/3/4)
            // — kept to keep Designer bindings valid; not rendered
            // 
            this.label1.Visible = false;
            this.panel1 = new Panel();
            this.panel1.Visible = false;
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.flowLayoutPanel2 = new FlowLayoutPanel();
            this.flowLayoutPanel3 = new FlowLayoutPanel();
            this.panel3 = new Panel();
            this.panel4 = new Panel();

            // 
            // ucHelp (the form itself)
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.ClientSize = new Size(720, 620);
            this.Controls.Add(this.pnlScroll);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Margin = new Padding(0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ucHelp";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "GalsaRex — Help & About";
            this.Load += new EventHandler(this.ucHelp_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbBusy)).EndInit();
            this.pnlContactCard.ResumeLayout(false);
            this.pnlAboutLinks.ResumeLayout(false);
            this.pnlAboutLinks.PerformLayout();
            this.pnlAboutCard.ResumeLayout(false);
            this.pnlVersionRow.ResumeLayout(false);
            this.pnlVersionRow.PerformLayout();
            this.pnlHero.ResumeLayout(false);
            this.pnlInner.ResumeLayout(false);
            this.pnlScroll.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Designer-generated code
    }
}
