#pragma warning disable CA1416
using System.Drawing;
using System.Windows.Forms;

namespace TextToSpeech
{
    partial class frmFeatureTour
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Label lblHeaderTitle;
        private System.Windows.Forms.Label lblHeaderSubtitle;
        private System.Windows.Forms.Panel pnlBody;
        private System.Windows.Forms.Label lblIcon;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblStepCount;
        private System.Windows.Forms.Panel pnlDots;
        private System.Windows.Forms.Panel pnlFooter;
        private System.Windows.Forms.Panel pnlCheckRow;
        private System.Windows.Forms.CheckBox chkDontShow;
        private System.Windows.Forms.Button btnSkip;
        private System.Windows.Forms.Button btnPrevious;
        private System.Windows.Forms.Button btnNext;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            pnlHeader = new Panel();
            lblHeaderTitle = new Label();
            lblHeaderSubtitle = new Label();
            pnlBody = new Panel();
            lblIcon = new Label();
            lblTitle = new Label();
            lblDescription = new Label();
            lblStepCount = new Label();
            pnlDots = new Panel();
            pnlFooter = new Panel();
            pnlCheckRow = new Panel();
            chkDontShow = new CheckBox();
            btnSkip = new Button();
            btnPrevious = new Button();
            btnNext = new Button();
            SuspendLayout();

            // pnlHeader
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Height = 70;
            pnlHeader.Controls.Add(lblHeaderSubtitle);
            pnlHeader.Controls.Add(lblHeaderTitle);
            pnlHeader.Paint += pnlHeader_Paint;

            // lblHeaderTitle
            lblHeaderTitle.Dock = DockStyle.Top;
            lblHeaderTitle.Font = new Font("Segoe UI", 16F, FontStyle.Bold);
            lblHeaderTitle.ForeColor = Color.White;
            lblHeaderTitle.Height = 40;
            lblHeaderTitle.Padding = new Padding(20, 12, 0, 0);
            lblHeaderTitle.Text = "Welcome to GalsaRex";
            lblHeaderTitle.BackColor = Color.Transparent;

            // lblHeaderSubtitle
            lblHeaderSubtitle.Dock = DockStyle.Top;
            lblHeaderSubtitle.Font = new Font("Segoe UI", 10F);
            lblHeaderSubtitle.ForeColor = Color.FromArgb(180, 200, 230);
            lblHeaderSubtitle.Height = 24;
            lblHeaderSubtitle.Padding = new Padding(20, 0, 0, 0);
            lblHeaderSubtitle.Text = "Let's take a quick tour of the key features";
            lblHeaderSubtitle.BackColor = Color.Transparent;

            // pnlBody
            pnlBody.Dock = DockStyle.Fill;
            pnlBody.BackColor = Color.White;
            pnlBody.Padding = new Padding(30, 20, 30, 10);
            pnlBody.Controls.Add(lblDescription);
            pnlBody.Controls.Add(lblTitle);
            pnlBody.Controls.Add(lblStepCount);
            pnlBody.Controls.Add(pnlDots);
            pnlBody.Controls.Add(lblIcon);

            // lblIcon
            lblIcon.Dock = DockStyle.Top;
            lblIcon.Font = new Font("Segoe UI Emoji", 42F);
            lblIcon.Height = 70;
            lblIcon.TextAlign = ContentAlignment.MiddleCenter;
            lblIcon.Text = "";

            // lblTitle
            lblTitle.Dock = DockStyle.Top;
            lblTitle.Font = new Font("Segoe UI", 18F, FontStyle.Bold);
            lblTitle.ForeColor = AppTheme.TextPrimary;
            lblTitle.Height = 44;
            lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            lblTitle.Text = "";

            // lblDescription
            lblDescription.Dock = DockStyle.Top;
            lblDescription.Font = new Font("Segoe UI", 12F);
            lblDescription.ForeColor = AppTheme.TextSecondary;
            lblDescription.Height = 70;
            lblDescription.TextAlign = ContentAlignment.TopCenter;
            lblDescription.Padding = new Padding(10, 8, 10, 0);
            lblDescription.Text = "";

            // lblStepCount
            lblStepCount.Dock = DockStyle.Top;
            lblStepCount.Font = new Font("Segoe UI", 9F);
            lblStepCount.ForeColor = AppTheme.TextMuted;
            lblStepCount.Height = 22;
            lblStepCount.TextAlign = ContentAlignment.MiddleCenter;
            lblStepCount.Text = "";

            // pnlDots — custom painted step indicator
            pnlDots.Dock = DockStyle.Top;
            pnlDots.Height = 24;
            pnlDots.BackColor = Color.Transparent;
            pnlDots.Paint += pnlDots_Paint;

            // pnlCheckRow
            pnlCheckRow.Dock = DockStyle.Bottom;
            pnlCheckRow.Height = 32;
            pnlCheckRow.BackColor = AppTheme.Background;
            pnlCheckRow.Padding = new Padding(20, 6, 20, 2);
            pnlCheckRow.Controls.Add(chkDontShow);

            // chkDontShow
            chkDontShow.Dock = DockStyle.Fill;
            chkDontShow.Text = "Don't show this tour on startup";
            chkDontShow.Font = new Font("Segoe UI", 9F);
            chkDontShow.ForeColor = AppTheme.TextSecondary;
            chkDontShow.BackColor = Color.Transparent;
            chkDontShow.Checked = true;
            chkDontShow.Cursor = Cursors.Hand;
            chkDontShow.TextAlign = ContentAlignment.MiddleLeft;

            // pnlFooter
            pnlFooter.Dock = DockStyle.Bottom;
            pnlFooter.Height = 60;
            pnlFooter.BackColor = AppTheme.Background;
            pnlFooter.Padding = new Padding(20, 10, 20, 10);
            pnlFooter.Controls.Add(btnSkip);
            pnlFooter.Controls.Add(btnPrevious);
            pnlFooter.Controls.Add(btnNext);

            // btnSkip
            btnSkip.Dock = DockStyle.Left;
            btnSkip.Text = "Skip Tour";
            btnSkip.Width = 100;
            btnSkip.Click += btnSkip_Click;
            AppTheme.StyleSecondaryButton(btnSkip);

            // btnNext
            btnNext.Dock = DockStyle.Right;
            btnNext.Text = "Next";
            btnNext.Width = 120;
            btnNext.Click += btnNext_Click;
            AppTheme.StylePrimaryButton(btnNext);

            // btnPrevious
            btnPrevious.Dock = DockStyle.Right;
            btnPrevious.Text = "Previous";
            btnPrevious.Width = 100;
            btnPrevious.Margin = new Padding(0, 0, 8, 0);
            btnPrevious.Click += btnPrevious_Click;
            AppTheme.StyleSecondaryButton(btnPrevious);

            // frmFeatureTour
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(520, 432);
            Controls.Add(pnlBody);
            Controls.Add(pnlCheckRow);
            Controls.Add(pnlFooter);
            Controls.Add(pnlHeader);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmFeatureTour";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Feature Tour";
            Load += frmFeatureTour_Load;
            FormClosing += frmFeatureTour_FormClosing;
            ResumeLayout(false);
        }
    }
}
