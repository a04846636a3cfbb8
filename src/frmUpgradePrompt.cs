/*
 * A fixed-size dialog shows a caller-supplied title and message above a list of paid features. The
 * upgrade button opens a pricing page in the default browser, records a stat and closes with OK.
 * The "Maybe Later" link closes with Cancel, so callers branch on DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TextToSpeech
{
  public class frmUpgradePrompt : Form
  {
    private Panel pnlHeader, pnlMessage, pnlBenefits, pnlFooter;
    private Label lblHeaderTitle, lblMessage, lblBenefitsTitle;
    private Label lblBenefit1, lblBenefit2, lblBenefit3, lblBenefit4, lblBenefit5, lblBenefit6, lblBenefit7;
    private FlowLayoutPanel pnlBenefitsList;
    private Button btnUpgrade;
    private LinkLabel lblLater;
    private Label lblLifetime;
    private System.ComponentModel.IContainer? components = null;

    public frmUpgradePrompt(string title, string message)
    {
      // Must run first, because it creates the labels and button that the next lines fill in and
      // style.
      InitializeComponent();
      AppTheme.SetDoubleBuffered(this, true);

      lblHeaderTitle.Text = title;
      lblMessage.Text = message;
      AppTheme.StyleAccentButton(btnUpgrade);
    }

    private void pnlHeader_Paint(object? sender, PaintEventArgs e)
    {
      AppTheme.PaintGradientHeader(e, pnlHeader.ClientRectangle);
    }

    private void btnUpgrade_Click(object? sender, EventArgs e)
    {
      try
      {
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
        {
          FileName = "https://software-vendor.example/pricing.html#ttsprice",
          UseShellExecute = true
        });

        // The stat is recorded only if the browser launch did not throw.
        ActivityStat.AddData("ProFeature", 1, 0, 0);
      }
      catch { }
      // Reached even when the launch or the stat call throws, because the catch above discards the
      // error, so the caller still gets OK.
      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    private void lblLater_Click(object? sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
            pnlHeader = new Panel();
            lblHeaderTitle = new Label();
            pnlMessage = new Panel();
            lblMessage = new Label();
            pnlBenefits = new Panel();
            pnlBenefitsList = new FlowLayoutPanel();
            lblBenefit1 = new Label();
            lblBenefit2 = new Label();
            lblBenefit3 = new Label();
            lblBenefit4 = new Label();
            lblBenefit5 = new Label();
            lblBenefit6 = new Label();
            lblBenefit7 = new Label();
            lblBenefitsTitle = new Label();
            pnlFooter = new Panel();
            btnUpgrade = new Button();
            lblLater = new LinkLabel();
            lblLifetime = new Label();
            pnlHeader.SuspendLayout();
            pnlMessage.SuspendLayout();
            pnlBenefits.SuspendLayout();
            pnlBenefitsList.SuspendLayout();
            pnlFooter.SuspendLayout();
            SuspendLayout();
            // 
            // pnlHeader
            // 
            pnlHeader.Controls.Add(lblHeaderTitle);
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Location = new Point(0, 0);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Padding = new Padding(24, 0, 24, 0);
            pnlHeader.Size = new Size(500, 60);
            pnlHeader.TabIndex = 0;
            pnlHeader.Paint += pnlHeader_Paint;
            // 
            // lblHeaderTitle
            // 
            lblHeaderTitle.Dock = DockStyle.Fill;
            lblHeaderTitle.Font = new Font("Segoe UI", 15F, FontStyle.Bold);
            lblHeaderTitle.ForeColor = AppTheme.TextOnDark;
            lblHeaderTitle.Location = new Point(24, 0);
            lblHeaderTitle.Name = "lblHeaderTitle";
            lblHeaderTitle.Size = new Size(452, 60);
            lblHeaderTitle.TabIndex = 0;
            lblHeaderTitle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pnlMessage
            // 
            pnlMessage.BackColor = Color.FromArgb(254, 243, 199);
            pnlMessage.Controls.Add(lblMessage);
            pnlMessage.Dock = DockStyle.Top;
            pnlMessage.Location = new Point(0, 60);
            pnlMessage.Name = "pnlMessage";
            pnlMessage.Padding = new Padding(24, 16, 24, 8);
            pnlMessage.Size = new Size(500, 98);
            pnlMessage.TabIndex = 1;
            // 
            // lblMessage
            // 
            lblMessage.Dock = DockStyle.Fill;
            lblMessage.Font = AppTheme.FontSubheading;
            lblMessage.ForeColor = Color.FromArgb(146, 64, 14);
            lblMessage.Location = new Point(24, 16);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new Size(452, 74);
            lblMessage.TabIndex = 0;
            // 
            // pnlBenefits
            // 
            pnlBenefits.BackColor = AppTheme.Surface;
            pnlBenefits.Controls.Add(pnlBenefitsList);
            pnlBenefits.Controls.Add(lblBenefitsTitle);
            pnlBenefits.Dock = DockStyle.Fill;
            pnlBenefits.Location = new Point(0, 158);
            pnlBenefits.Name = "pnlBenefits";
            pnlBenefits.Padding = new Padding(24, 16, 24, 8);
            pnlBenefits.Size = new Size(500, 226);
            pnlBenefits.TabIndex = 2;
            // 
            // pnlBenefitsList
            // 
            pnlBenefitsList.Controls.Add(lblBenefit1);
            pnlBenefitsList.Controls.Add(lblBenefit2);
            pnlBenefitsList.Controls.Add(lblBenefit3);
            pnlBenefitsList.Controls.Add(lblBenefit4);
            pnlBenefitsList.Controls.Add(lblBenefit5);
            pnlBenefitsList.Controls.Add(lblBenefit6);
            pnlBenefitsList.Controls.Add(lblBenefit7);
            pnlBenefitsList.Dock = DockStyle.Fill;
            pnlBenefitsList.FlowDirection = FlowDirection.TopDown;
            pnlBenefitsList.Location = new Point(24, 44);
            pnlBenefitsList.Name = "pnlBenefitsList";
            pnlBenefitsList.Padding = new Padding(4, 4, 0, 0);
            pnlBenefitsList.Size = new Size(452, 174);
            pnlBenefitsList.TabIndex = 1;
            pnlBenefitsList.WrapContents = false;
            // 
            // lblBenefit1
            // 
            lblBenefit1.AutoSize = true;
            lblBenefit1.Font = AppTheme.FontSubheading;
            lblBenefit1.ForeColor = AppTheme.TextPrimary;
            lblBenefit1.Location = new Point(4, 6);
            lblBenefit1.Margin = new Padding(0, 2, 0, 2);
            lblBenefit1.Name = "lblBenefit1";
            lblBenefit1.Size = new Size(203, 19);
            lblBenefit1.TabIndex = 0;
            lblBenefit1.Text = $"✓  {StaticCl.GetVoiceCount()} voices in 80+ languages";
            // 
            // lblBenefit2
            // 
            lblBenefit2.AutoSize = true;
            lblBenefit2.Font = AppTheme.FontSubheading;
            lblBenefit2.ForeColor = AppTheme.TextPrimary;
            lblBenefit2.Location = new Point(4, 29);
            lblBenefit2.Margin = new Padding(0, 2, 0, 2);
            lblBenefit2.Name = "lblBenefit2";
            lblBenefit2.Size = new Size(167, 19);
            lblBenefit2.TabIndex = 1;
            lblBenefit2.Text = "✓  Unlimited audio length";
            // 
            // lblBenefit3
            // 
            lblBenefit3.AutoSize = true;
            lblBenefit3.Font = AppTheme.FontSubheading;
            lblBenefit3.ForeColor = AppTheme.TextPrimary;
            lblBenefit3.Location = new Point(4, 52);
            lblBenefit3.Margin = new Padding(0, 2, 0, 2);
            lblBenefit3.Name = "lblBenefit3";
            lblBenefit3.Size = new Size(210, 19);
            lblBenefit3.TabIndex = 2;
            lblBenefit3.Text = "✓  AI Video Dubbing & Translation";
            // 
            // lblBenefit4
            // 
            lblBenefit4.AutoSize = true;
            lblBenefit4.Font = AppTheme.FontSubheading;
            lblBenefit4.ForeColor = AppTheme.TextPrimary;
            lblBenefit4.Location = new Point(4, 75);
            lblBenefit4.Margin = new Padding(0, 2, 0, 2);
            lblBenefit4.Name = "lblBenefit4";
            lblBenefit4.Size = new Size(193, 19);
            lblBenefit4.TabIndex = 3;
            lblBenefit4.Text = "✓  Unlimited video downloads";
            // 
            // lblBenefit5
            // 
            lblBenefit5.AutoSize = true;
            lblBenefit5.Font = AppTheme.FontSubheading;
            lblBenefit5.ForeColor = AppTheme.TextPrimary;
            lblBenefit5.Location = new Point(4, 98);
            lblBenefit5.Margin = new Padding(0, 2, 0, 2);
            lblBenefit5.Name = "lblBenefit5";
            lblBenefit5.Size = new Size(208, 19);
            lblBenefit5.TabIndex = 4;
            lblBenefit5.Text = "✓  Speech-to-Text (5 hrs/month)";
            // 
            // lblBenefit6
            // 
            lblBenefit6.AutoSize = true;
            lblBenefit6.Font = AppTheme.FontSubheading;
            lblBenefit6.ForeColor = AppTheme.TextPrimary;
            lblBenefit6.Location = new Point(4, 121);
            lblBenefit6.Margin = new Padding(0, 2, 0, 2);
            lblBenefit6.Name = "lblBenefit6";
            lblBenefit6.Size = new Size(202, 19);
            lblBenefit6.TabIndex = 5;
            lblBenefit6.Text = "✓  Voice Clone + SSML support";
            // 
            // lblBenefit7
            // 
            lblBenefit7.AutoSize = true;
            lblBenefit7.Font = AppTheme.FontSubheading;
            lblBenefit7.ForeColor = AppTheme.TextPrimary;
            lblBenefit7.Location = new Point(4, 144);
            lblBenefit7.Margin = new Padding(0, 2, 0, 2);
            lblBenefit7.Name = "lblBenefit7";
            lblBenefit7.Size = new Size(207, 19);
            lblBenefit7.TabIndex = 6;
            lblBenefit7.Text = "✓  9 hrs FREE TTS via Azure keys";
            // 
            // lblBenefitsTitle
            // 
            lblBenefitsTitle.Dock = DockStyle.Top;
            lblBenefitsTitle.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            lblBenefitsTitle.ForeColor = AppTheme.TextPrimary;
            lblBenefitsTitle.Location = new Point(24, 16);
            lblBenefitsTitle.Name = "lblBenefitsTitle";
            lblBenefitsTitle.Size = new Size(452, 28);
            lblBenefitsTitle.TabIndex = 0;
            lblBenefitsTitle.Text = "Upgrade to PRO and unlock:";
            // 
            // pnlFooter
            // 
            pnlFooter.BackColor = AppTheme.SurfaceAlt;
            pnlFooter.Controls.Add(btnUpgrade);
            pnlFooter.Controls.Add(lblLater);
            pnlFooter.Controls.Add(lblLifetime);
            pnlFooter.Dock = DockStyle.Bottom;
            pnlFooter.Location = new Point(0, 384);
            pnlFooter.Name = "pnlFooter";
            pnlFooter.Padding = new Padding(24, 12, 24, 16);
            pnlFooter.Size = new Size(500, 100);
            pnlFooter.TabIndex = 3;
            // 
            // btnUpgrade
            // 
            btnUpgrade.Cursor = Cursors.Hand;
            btnUpgrade.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            btnUpgrade.Location = new Point(24, 10);
            btnUpgrade.Name = "btnUpgrade";
            btnUpgrade.Size = new Size(440, 44);
            btnUpgrade.TabIndex = 0;
            btnUpgrade.Text = "Upgrade Now →";
            btnUpgrade.Click += btnUpgrade_Click;
            // 
            // lblLater
            // 
            lblLater.ActiveLinkColor = AppTheme.TextPrimary;
            lblLater.AutoSize = true;
            lblLater.Cursor = Cursors.Hand;
            lblLater.Font = AppTheme.FontSubheading;
            lblLater.LinkBehavior = LinkBehavior.HoverUnderline;
            lblLater.LinkColor = AppTheme.TextSecondary;
            lblLater.Location = new Point(200, 62);
            lblLater.Name = "lblLater";
            lblLater.Size = new Size(86, 19);
            lblLater.TabIndex = 1;
            lblLater.TabStop = true;
            lblLater.Text = "Maybe Later";
            lblLater.Click += lblLater_Click;
            // 
            // lblLifetime
            // 
            lblLifetime.AutoSize = true;
            lblLifetime.Font = new Font("Segoe UI", 9F, FontStyle.Italic);
            lblLifetime.ForeColor = AppTheme.TextSecondary;
            lblLifetime.Location = new Point(88, 82);
            lblLifetime.Name = "lblLifetime";
            lblLifetime.Size = new Size(270, 15);
            lblLifetime.TabIndex = 2;
            lblLifetime.Text = "One-time purchase • Lifetime license • All features";
            // 
            // frmUpgradePrompt
            // 
            BackColor = AppTheme.Surface;
            ClientSize = new Size(500, 484);
            Controls.Add(pnlBenefits);
            Controls.Add(pnlMessage);
            Controls.Add(pnlHeader);
            Controls.Add(pnlFooter);
            Font = AppTheme.FontSubheading;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmUpgradePrompt";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Upgrade to PRO";
            pnlHeader.ResumeLayout(false);
            pnlMessage.ResumeLayout(false);
            pnlBenefits.ResumeLayout(false);
            pnlBenefitsList.ResumeLayout(false);
            pnlBenefitsList.PerformLayout();
            pnlFooter.ResumeLayout(false);
            pnlFooter.PerformLayout();
            ResumeLayout(false);
    }
  }
}
