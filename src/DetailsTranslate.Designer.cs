using System;
using System.Drawing;
using System.Windows.Forms;

namespace TextToSpeech
{
    partial class DetailsTranslate
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            // Initialize all components
            this.panelHeader = new Panel();
            this.lblHeaderTitle = new Label();
            this.btnClose = new Button();

            this.panelContent = new Panel();
            this.tableLayoutDetails = new TableLayoutPanel();
            this.lblLanguageLabel = new Label();
            this.lblLanguage = new Label();
            this.lblCostLabel = new Label();
            this.lblCost = new Label();

            this.groupBoxOriginal = new GroupBox();
            this.txtOriginalText = new TextBox();
            this.panelCopyOriginal = new Panel();
            this.btnCopyOriginal = new Button();

            this.groupBoxTranslated = new GroupBox();
            this.txtTranslatedText = new TextBox();
            this.panelCopyTranslated = new Panel();
            this.btnCopyTranslated = new Button();

            this.toolTip1 = new ToolTip(this.components);

            // Suspend layout
            this.panelHeader.SuspendLayout();
            this.panelContent.SuspendLayout();
            this.tableLayoutDetails.SuspendLayout();
            this.groupBoxOriginal.SuspendLayout();
            this.panelCopyOriginal.SuspendLayout();
            this.groupBoxTranslated.SuspendLayout();
            this.panelCopyTranslated.SuspendLayout();
            this.SuspendLayout();

            // 
            // panelHeader
            // 
            this.panelHeader.BackColor = AppTheme.Primary;
            this.panelHeader.Controls.Add(this.lblHeaderTitle);
            this.panelHeader.Controls.Add(this.btnClose);
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Location = new Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new Size(600, 60);
            this.panelHeader.TabIndex = 0;

            // 
            // lblHeaderTitle
            // 
            this.lblHeaderTitle.AutoSize = true;
            this.lblHeaderTitle.Font = AppTheme.FontPageTitle;
            this.lblHeaderTitle.ForeColor = AppTheme.TextOnPrimary;
            this.lblHeaderTitle.Location = new Point(20, 15);
            this.lblHeaderTitle.Name = "lblHeaderTitle";
            this.lblHeaderTitle.Size = new Size(210, 30);
            this.lblHeaderTitle.TabIndex = 0;
            this.lblHeaderTitle.Text = "Translation Details";

            // 
            // btnClose
            // 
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

            // 
            // panelContent
            // 
            this.panelContent.AutoScroll = true;
            this.panelContent.BackColor = AppTheme.Surface;
            this.panelContent.Controls.Add(this.groupBoxTranslated);
            this.panelContent.Controls.Add(this.groupBoxOriginal);
            this.panelContent.Controls.Add(this.tableLayoutDetails);
            this.panelContent.Dock = DockStyle.Fill;
            this.panelContent.Location = new Point(0, 60);
            this.panelContent.Name = "panelContent";
            this.panelContent.Padding = new Padding(20);
            this.panelContent.Size = new Size(600, 590);
            this.panelContent.TabIndex = 1;

            // 
            // tableLayoutDetails
            // 
            this.tableLayoutDetails.ColumnCount = 2;
            this.tableLayoutDetails.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
            this.tableLayoutDetails.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutDetails.Controls.Add(this.lblLanguageLabel, 0, 0);
            this.tableLayoutDetails.Controls.Add(this.lblLanguage, 1, 0);
            this.tableLayoutDetails.Controls.Add(this.lblCostLabel, 0, 1);
            this.tableLayoutDetails.Controls.Add(this.lblCost, 1, 1);
            this.tableLayoutDetails.Dock = DockStyle.Top;
            this.tableLayoutDetails.Location = new Point(20, 20);
            this.tableLayoutDetails.Name = "tableLayoutDetails";
            this.tableLayoutDetails.RowCount = 2;
            this.tableLayoutDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            this.tableLayoutDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            this.tableLayoutDetails.Size = new Size(560, 70);
            this.tableLayoutDetails.TabIndex = 0;

            // 
            // lblLanguageLabel
            // 
            this.lblLanguageLabel.Font = AppTheme.FontSubheadBold;
            this.lblLanguageLabel.ForeColor = AppTheme.TextSecondary;
            this.lblLanguageLabel.Location = new Point(5, 5);
            this.lblLanguageLabel.Name = "lblLanguageLabel";
            this.lblLanguageLabel.Size = new Size(140, 25);
            this.lblLanguageLabel.TabIndex = 0;
            this.lblLanguageLabel.Text = "Target Language:";
            this.lblLanguageLabel.TextAlign = ContentAlignment.MiddleLeft;

            this.lblLanguage.Font = AppTheme.FontSubheading;
            this.lblLanguage.ForeColor = AppTheme.TextPrimary;
            this.lblLanguage.Location = new Point(155, 5);
            this.lblLanguage.Name = "lblLanguage";
            this.lblLanguage.Size = new Size(400, 25);
            this.lblLanguage.TabIndex = 1;
            this.lblLanguage.TextAlign = ContentAlignment.MiddleLeft;
            this.toolTip1.SetToolTip(this.lblLanguage, "Target translation language");

            this.lblCostLabel.Font = AppTheme.FontSubheadBold;
            this.lblCostLabel.ForeColor = AppTheme.TextSecondary;
            this.lblCostLabel.Location = new Point(5, 40);
            this.lblCostLabel.Name = "lblCostLabel";
            this.lblCostLabel.Size = new Size(140, 25);
            this.lblCostLabel.TabIndex = 2;
            this.lblCostLabel.Text = "Cost:";
            this.lblCostLabel.TextAlign = ContentAlignment.MiddleLeft;

            this.lblCost.Font = AppTheme.FontSubheading;
            this.lblCost.ForeColor = AppTheme.Error;
            this.lblCost.Location = new Point(155, 40);
            this.lblCost.Name = "lblCost";
            this.lblCost.Size = new Size(400, 25);
            this.lblCost.TabIndex = 3;
            this.lblCost.TextAlign = ContentAlignment.MiddleLeft;
            this.toolTip1.SetToolTip(this.lblCost, "Transaction cost");

            // 
            // groupBoxOriginal
            // 
            this.groupBoxOriginal.Controls.Add(this.txtOriginalText);
            this.groupBoxOriginal.Controls.Add(this.panelCopyOriginal);
            this.groupBoxOriginal.Dock = DockStyle.Top;
            this.groupBoxOriginal.Font = AppTheme.FontSubheadBold;
            this.groupBoxOriginal.ForeColor = AppTheme.TextPrimary;
            this.groupBoxOriginal.Location = new Point(20, 90);
            this.groupBoxOriginal.Name = "groupBoxOriginal";
            this.groupBoxOriginal.Padding = new Padding(10);
            this.groupBoxOriginal.Size = new Size(560, 220);
            this.groupBoxOriginal.TabIndex = 1;
            this.groupBoxOriginal.TabStop = false;
            this.groupBoxOriginal.Text = "Original Text";

            // 
            // txtOriginalText
            // 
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
            this.toolTip1.SetToolTip(this.txtOriginalText, "Original text before translation");

            // 
            // panelCopyOriginal
            // 
            this.panelCopyOriginal.Controls.Add(this.btnCopyOriginal);
            this.panelCopyOriginal.Dock = DockStyle.Bottom;
            this.panelCopyOriginal.Location = new Point(10, 170);
            this.panelCopyOriginal.Name = "panelCopyOriginal";
            this.panelCopyOriginal.Padding = new Padding(0, 5, 0, 5);
            this.panelCopyOriginal.Size = new Size(540, 40);
            this.panelCopyOriginal.TabIndex = 1;

            // 
            // btnCopyOriginal
            // 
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

            // 
            // groupBoxTranslated
            // 
            this.groupBoxTranslated.Controls.Add(this.txtTranslatedText);
            this.groupBoxTranslated.Controls.Add(this.panelCopyTranslated);
            this.groupBoxTranslated.Dock = DockStyle.Top;
            this.groupBoxTranslated.Font = AppTheme.FontSubheadBold;
            this.groupBoxTranslated.ForeColor = AppTheme.TextPrimary;
            this.groupBoxTranslated.Location = new Point(20, 310);
            this.groupBoxTranslated.Name = "groupBoxTranslated";
            this.groupBoxTranslated.Padding = new Padding(10);
            this.groupBoxTranslated.Size = new Size(560, 220);
            this.groupBoxTranslated.TabIndex = 2;
            this.groupBoxTranslated.TabStop = false;
            this.groupBoxTranslated.Text = "Translated Text";

            // 
            // txtTranslatedText
            // 
            this.txtTranslatedText.BackColor = AppTheme.Background;
            this.txtTranslatedText.BorderStyle = BorderStyle.None;
            this.txtTranslatedText.Dock = DockStyle.Fill;
            this.txtTranslatedText.Font = AppTheme.FontSubheading;
            this.txtTranslatedText.Location = new Point(10, 32);
            this.txtTranslatedText.Multiline = true;
            this.txtTranslatedText.Name = "txtTranslatedText";
            this.txtTranslatedText.ReadOnly = true;
            this.txtTranslatedText.ScrollBars = ScrollBars.Vertical;
            this.txtTranslatedText.Size = new Size(540, 138);
            this.txtTranslatedText.TabIndex = 0;
            this.toolTip1.SetToolTip(this.txtTranslatedText, "Translated text result");

            // 
            // panelCopyTranslated
            // 
            this.panelCopyTranslated.Controls.Add(this.btnCopyTranslated);
            this.panelCopyTranslated.Dock = DockStyle.Bottom;
            this.panelCopyTranslated.Location = new Point(10, 170);
            this.panelCopyTranslated.Name = "panelCopyTranslated";
            this.panelCopyTranslated.Padding = new Padding(0, 5, 0, 5);
            this.panelCopyTranslated.Size = new Size(540, 40);
            this.panelCopyTranslated.TabIndex = 1;

            // 
            // btnCopyTranslated
            // 
            this.btnCopyTranslated.Dock = DockStyle.Right;
            this.btnCopyTranslated.Location = new Point(440, 5);
            this.btnCopyTranslated.Name = "btnCopyTranslated";
            this.btnCopyTranslated.Size = new Size(100, 30);
            this.btnCopyTranslated.TabIndex = 0;
            this.btnCopyTranslated.Text = "📋 Copy";
            this.btnCopyTranslated.UseVisualStyleBackColor = false;
            this.btnCopyTranslated.Click += new EventHandler(this.btnCopyTranslated_Click);
            this.btnCopyTranslated.MouseEnter += new EventHandler(this.Button_MouseEnter);
            this.btnCopyTranslated.MouseLeave += new EventHandler(this.Button_MouseLeave);
            this.toolTip1.SetToolTip(this.btnCopyTranslated, "Copy translated text to clipboard");

            // 
            // DetailsTranslate
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = AppTheme.Surface;
            this.ClientSize = new Size(600, 650);
            this.Controls.Add(this.panelContent);
            this.Controls.Add(this.panelHeader);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "DetailsTranslate";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Load += new EventHandler(this.DetailsTranslate_Load);

            // Resume layout
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.panelContent.ResumeLayout(false);
            this.tableLayoutDetails.ResumeLayout(false);
            this.groupBoxOriginal.ResumeLayout(false);
            this.groupBoxOriginal.PerformLayout();
            this.panelCopyOriginal.ResumeLayout(false);
            this.groupBoxTranslated.ResumeLayout(false);
            this.groupBoxTranslated.PerformLayout();
            this.panelCopyTranslated.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Panel panelHeader;
        private Label lblHeaderTitle;
        private Button btnClose;
        private Panel panelContent;
        private TableLayoutPanel tableLayoutDetails;
        private Label lblLanguageLabel;
        private Label lblLanguage;
        private Label lblCostLabel;
        private Label lblCost;
        private GroupBox groupBoxOriginal;
        private TextBox txtOriginalText;
        private Panel panelCopyOriginal;
        private Button btnCopyOriginal;
        private GroupBox groupBoxTranslated;
        private TextBox txtTranslatedText;
        private Panel panelCopyTranslated;
        private Button btnCopyTranslated;
        private ToolTip toolTip1;
    }
}
