using System;
using System.Drawing;
using System.Windows.Forms;

namespace TextToSpeech
{
    partial class DetailsImprove
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Panel panelHeader;
        private Label lblHeaderTitle;
        private Button btnClose;
        private Panel panelContent;
        private TableLayoutPanel tableLayoutDetails;
        private Label lblCostLabel;
        private Label lblCost;
        private GroupBox groupBoxOriginal;
        private TextBox txtOriginalText;
        private Panel panelCopyOriginal;
        private Button btnCopyOriginal;
        private GroupBox groupBoxImproved;
        private TextBox txtImprovedText;
        private Panel panelCopyImproved;
        private Button btnCopyImproved;
        private ToolTip toolTip1;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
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
            this.components = new System.ComponentModel.Container();
            this.panelHeader = new Panel();
            this.lblHeaderTitle = new Label();
            this.btnClose = new Button();
            this.panelContent = new Panel();
            this.tableLayoutDetails = new TableLayoutPanel();
            this.lblCostLabel = new Label();
            this.lblCost = new Label();
            this.groupBoxOriginal = new GroupBox();
            this.txtOriginalText = new TextBox();
            this.panelCopyOriginal = new Panel();
            this.btnCopyOriginal = new Button();
            this.groupBoxImproved = new GroupBox();
            this.txtImprovedText = new TextBox();
            this.panelCopyImproved = new Panel();
            this.btnCopyImproved = new Button();
            this.toolTip1 = new ToolTip(this.components);
            this.panelHeader.SuspendLayout();
            this.panelContent.SuspendLayout();
            this.tableLayoutDetails.SuspendLayout();
            this.groupBoxOriginal.SuspendLayout();
            this.panelCopyOriginal.SuspendLayout();
            this.groupBoxImproved.SuspendLayout();
            this.panelCopyImproved.SuspendLayout();
            this.SuspendLayout();

            // panelHeader
            this.panelHeader.BackColor = AppTheme.Primary;
            this.panelHeader.Controls.Add(this.lblHeaderTitle);
            this.panelHeader.Controls.Add(this.btnClose);
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Location = new Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new Size(600, 60);
            this.panelHeader.TabIndex = 0;

            // lblHeaderTitle
            this.lblHeaderTitle.AutoSize = true;
            this.lblHeaderTitle.Font = AppTheme.FontPageTitle;
            this.lblHeaderTitle.ForeColor = AppTheme.TextOnPrimary;
            this.lblHeaderTitle.Location = new Point(20, 15);
            this.lblHeaderTitle.Name = "lblHeaderTitle";
            this.lblHeaderTitle.Size = new Size(200, 30);
            this.lblHeaderTitle.TabIndex = 0;
            this.lblHeaderTitle.Text = "Improve Details";

            // btnClose
            this.btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnClose.BackColor = Color.Transparent;
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatStyle = FlatStyle.Flat;
            this.btnClose.Font = AppTheme.FontPageTitle;
            this.btnClose.ForeColor = AppTheme.TextOnPrimary;
            this.btnClose.Location = new Point(555, 10);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(35, 35);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "✕";
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            this.btnClose.MouseEnter += new EventHandler(this.btnClose_MouseEnter);
            this.btnClose.MouseLeave += new EventHandler(this.btnClose_MouseLeave);
            this.toolTip1.SetToolTip(this.btnClose, "Close window");

            // panelContent
            this.panelContent.AutoScroll = true;
            this.panelContent.BackColor = AppTheme.Surface;
            this.panelContent.Controls.Add(this.tableLayoutDetails);
            this.panelContent.Controls.Add(this.groupBoxOriginal);
            this.panelContent.Controls.Add(this.groupBoxImproved);
            this.panelContent.Dock = DockStyle.Fill;
            this.panelContent.Location = new Point(0, 60);
            this.panelContent.Name = "panelContent";
            this.panelContent.Padding = new Padding(20);
            this.panelContent.Size = new Size(600, 590);
            this.panelContent.TabIndex = 1;

            // tableLayoutDetails
            this.tableLayoutDetails.ColumnCount = 2;
            this.tableLayoutDetails.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
            this.tableLayoutDetails.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutDetails.Controls.Add(this.lblCostLabel, 0, 0);
            this.tableLayoutDetails.Controls.Add(this.lblCost, 1, 0);
            this.tableLayoutDetails.Dock = DockStyle.Top;
            this.tableLayoutDetails.Location = new Point(20, 20);
            this.tableLayoutDetails.Name = "tableLayoutDetails";
            this.tableLayoutDetails.RowCount = 1;
            this.tableLayoutDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            this.tableLayoutDetails.Size = new Size(560, 35);
            this.tableLayoutDetails.TabIndex = 0;

            // lblCostLabel
            this.lblCostLabel.Font = AppTheme.FontSubheadBold;
            this.lblCostLabel.ForeColor = AppTheme.TextSecondary;
            this.lblCostLabel.Location = new Point(5, 5);
            this.lblCostLabel.Name = "lblCostLabel";
            this.lblCostLabel.Size = new Size(140, 25);
            this.lblCostLabel.TabIndex = 0;
            this.lblCostLabel.Text = "Cost:";
            this.lblCostLabel.TextAlign = ContentAlignment.MiddleLeft;

            // lblCost
            this.lblCost.Font = AppTheme.FontSubheading;
            this.lblCost.ForeColor = AppTheme.Error;
            this.lblCost.Location = new Point(155, 5);
            this.lblCost.Name = "lblCost";
            this.lblCost.Size = new Size(400, 25);
            this.lblCost.TabIndex = 1;
            this.lblCost.TextAlign = ContentAlignment.MiddleLeft;
            this.toolTip1.SetToolTip(this.lblCost, "Transaction cost");

            // groupBoxOriginal
            this.groupBoxOriginal.Controls.Add(this.txtOriginalText);
            this.groupBoxOriginal.Controls.Add(this.panelCopyOriginal);
            this.groupBoxOriginal.Dock = DockStyle.Top;
            this.groupBoxOriginal.Font = AppTheme.FontSubheadBold;
            this.groupBoxOriginal.ForeColor = AppTheme.TextPrimary;
            this.groupBoxOriginal.Location = new Point(20, 55);
            this.groupBoxOriginal.Name = "groupBoxOriginal";
            this.groupBoxOriginal.Padding = new Padding(10);
            this.groupBoxOriginal.Size = new Size(560, 220);
            this.groupBoxOriginal.TabIndex = 1;
            this.groupBoxOriginal.TabStop = false;
            this.groupBoxOriginal.Text = "Original Text";

            // txtOriginalText
            this.txtOriginalText.BackColor = AppTheme.Background;
            this.txtOriginalText.BorderStyle = BorderStyle.None;
            this.txtOriginalText.Dock = DockStyle.Fill;
            this.txtOriginalText.Font = AppTheme.FontSubheading;
            this.txtOriginalText.Location = new Point(10, 32);
            this.txtOriginalText.Multiline = true;
            this.txtOriginalText.Name = "txtOriginalText";
            this.txtOriginalText.ReadOnly = true;
            this.txtOriginalText.ScrollBars = ScrollBars.Vertical;
            this.txtOriginalText.Size = new Size(540, 138);
            this.txtOriginalText.TabIndex = 0;
            this.toolTip1.SetToolTip(this.txtOriginalText, "Original text before improvement");

            // panelCopyOriginal
            this.panelCopyOriginal.Controls.Add(this.btnCopyOriginal);
            this.panelCopyOriginal.Dock = DockStyle.Bottom;
            this.panelCopyOriginal.Location = new Point(10, 170);
            this.panelCopyOriginal.Name = "panelCopyOriginal";
            this.panelCopyOriginal.Padding = new Padding(0, 5, 0, 5);
            this.panelCopyOriginal.Size = new Size(540, 40);
            this.panelCopyOriginal.TabIndex = 1;

            // btnCopyOriginal
            this.btnCopyOriginal.Dock = DockStyle.Right;
            this.btnCopyOriginal.Location = new Point(440, 5);
            this.btnCopyOriginal.Name = "btnCopyOriginal";
            this.btnCopyOriginal.Size = new Size(100, 30);
            this.btnCopyOriginal.TabIndex = 0;
            this.btnCopyOriginal.Text = "📋 Copy";
            this.btnCopyOriginal.UseVisualStyleBackColor = false;
            this.btnCopyOriginal.Click += new EventHandler(this.btnCopyOriginal_Click);
            this.btnCopyOriginal.MouseEnter += new EventHandler(this.Button_MouseEnter);
            this.btnCopyOriginal.MouseLeave += new EventHandler(this.Button_MouseLeave);
            this.toolTip1.SetToolTip(this.btnCopyOriginal, "Copy original text to clipboard");

            // groupBoxImproved
            this.groupBoxImproved.Controls.Add(this.txtImprovedText);
            this.groupBoxImproved.Controls.Add(this.panelCopyImproved);
            this.groupBoxImproved.Dock = DockStyle.Top;
            this.groupBoxImproved.Font = AppTheme.FontSubheadBold;
            this.groupBoxImproved.ForeColor = AppTheme.TextPrimary;
            this.groupBoxImproved.Location = new Point(20, 275);
            this.groupBoxImproved.Name = "groupBoxImproved";
            this.groupBoxImproved.Padding = new Padding(10);
            this.groupBoxImproved.Size = new Size(560, 220);
            this.groupBoxImproved.TabIndex = 2;
            this.groupBoxImproved.TabStop = false;
            this.groupBoxImproved.Text = "Improved Text";

            // txtImprovedText
            this.txtImprovedText.BackColor = AppTheme.Background;
            this.txtImprovedText.BorderStyle = BorderStyle.None;
            this.txtImprovedText.Dock = DockStyle.Fill;
            this.txtImprovedText.Font = AppTheme.FontSubheading;
            this.txtImprovedText.Location = new Point(10, 32);
            this.txtImprovedText.Multiline = true;
            this.txtImprovedText.Name = "txtImprovedText";
            this.txtImprovedText.ReadOnly = true;
            this.txtImprovedText.ScrollBars = ScrollBars.Vertical;
            this.txtImprovedText.Size = new Size(540, 138);
            this.txtImprovedText.TabIndex = 0;
            this.toolTip1.SetToolTip(this.txtImprovedText, "Improved text result");

            // panelCopyImproved
            this.panelCopyImproved.Controls.Add(this.btnCopyImproved);
            this.panelCopyImproved.Dock = DockStyle.Bottom;
            this.panelCopyImproved.Location = new Point(10, 170);
            this.panelCopyImproved.Name = "panelCopyImproved";
            this.panelCopyImproved.Padding = new Padding(0, 5, 0, 5);
            this.panelCopyImproved.Size = new Size(540, 40);
            this.panelCopyImproved.TabIndex = 1;

            // btnCopyImproved
            this.btnCopyImproved.Dock = DockStyle.Right;
            this.btnCopyImproved.Location = new Point(440, 5);
            this.btnCopyImproved.Name = "btnCopyImproved";
            this.btnCopyImproved.Size = new Size(100, 30);
            this.btnCopyImproved.TabIndex = 0;
            this.btnCopyImproved.Text = "📋 Copy";
            this.btnCopyImproved.UseVisualStyleBackColor = false;
            this.btnCopyImproved.Click += new EventHandler(this.btnCopyImproved_Click);
            this.btnCopyImproved.MouseEnter += new EventHandler(this.Button_MouseEnter);
            this.btnCopyImproved.MouseLeave += new EventHandler(this.Button_MouseLeave);
            this.toolTip1.SetToolTip(this.btnCopyImproved, "Copy improved text to clipboard");

            // DetailsImprove
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = AppTheme.Surface;
            this.ClientSize = new Size(600, 650);
            this.Controls.Add(this.panelContent);
            this.Controls.Add(this.panelHeader);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "DetailsImprove";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Load += new EventHandler(this.DetailsImprove_Load);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.panelContent.ResumeLayout(false);
            this.tableLayoutDetails.ResumeLayout(false);
            this.groupBoxOriginal.ResumeLayout(false);
            this.groupBoxOriginal.PerformLayout();
            this.panelCopyOriginal.ResumeLayout(false);
            this.groupBoxImproved.ResumeLayout(false);
            this.groupBoxImproved.PerformLayout();
            this.panelCopyImproved.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
