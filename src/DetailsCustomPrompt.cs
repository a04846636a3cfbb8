/*
 * Shows one BalanceSheet record in a borderless dialog: its original text, its result text, its
 * cost and its custom prompt, with a copy-to-clipboard button under each text box. The constructor
 * builds the controls, stores the record and applies the theme. When the form loads, it is clamped
 * to the screen and then filled from the record. Hover handlers lighten the copy buttons and then
 * reset them to fixed theme colors.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TextToSpeech
{
    public class DetailsCustomPrompt : Form
    {
        /// <summary>
        /// Set in the constructor and read only in LoadDetails, which runs from the Load event
        /// after construction.
        /// </summary>
        private BalanceSheet? selectedData;
        private Panel panelHeader = null!;
        private Label lblHeaderTitle = null!;
        private Button btnClose = null!;
        private Panel panelContent = null!;
        private TableLayoutPanel tableLayoutDetails = null!;
        private Label lblCostLabel = null!;
        private Label lblCost = null!;
        private Label lblPromptLabel = null!;
        private Label lblPrompt = null!;
        private GroupBox groupBoxOriginal = null!;
        private TextBox txtOriginalText = null!;
        private Panel panelCopyOriginal = null!;
        private Button btnCopyOriginal = null!;
        private GroupBox groupBoxResult = null!;
        private TextBox txtResultText = null!;
        private Panel panelCopyResult = null!;
        private Button btnCopyResult = null!;
        private ToolTip toolTip1 = null!;
        #region Designer Code

    private IContainer components = null;

    public DetailsCustomPrompt(BalanceSheet selectedData)
    {
        InitializeComponent();
        this.selectedData = selectedData;

        // Theme-aware styling of the copy buttons
        AppTheme.StylePrimaryButton(btnCopyOriginal);
        // The reset colors in Button_MouseLeave are AppTheme.Primary for btnCopyOriginal and
        // AppTheme.Success for btnCopyResult.
        AppTheme.StyleSuccessButton(btnCopyResult);
        AppTheme.ApplyTheme(this);
    }

    /// <summary>
    /// Any exception from clamping or loading is shown in a message box, and the dialog then
    /// closes.
    /// </summary>
    private void DetailsCustomPrompt_Load(object? sender, EventArgs e)
    {
        try
        {
            // Clamp the dialog to the working area before populating
            AppTheme.ClampFormToWorkingArea(this, 24);
            LoadDetails();
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Error loading details: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            this.Close();
        }
    }

    /// <summary>
    /// Null texts become empty strings, which also makes both copy buttons do nothing. The cost
    /// uses five decimals, so 0.0012 shows as "$0.00120". A null prompt shows "N/A".
    /// </summary>
    private void LoadDetails()
    {
        // Load original and result text
        txtOriginalText.Text = selectedData.OrigText ?? "";
        txtResultText.Text = selectedData.TranslatedImprovedText ?? "";

        // Set cost
        lblCost.Text = $"${selectedData.ActCost:F5}";

        // Set custom prompt
        lblPrompt.Text = selectedData.CustomPrompt ?? "N/A";
    }


    private void btnClose_Click(object? sender, EventArgs e)
    {
        this.Close();
    }

    /// <summary>
    /// The close button turns the error color on hover and goes back to transparent on leave.
    /// </summary>
    private void btnClose_MouseEnter(object? sender, EventArgs e)
    {
        btnClose.BackColor = AppTheme.Error;
    }

    private void btnClose_MouseLeave(object? sender, EventArgs e)
    {
        btnClose.BackColor = Color.Transparent;
    }

    private void Button_MouseEnter(object? sender, EventArgs e)
    {
        if (sender is Button button)
        {
            button.Cursor = Cursors.Hand;
            // Lightens the current color by 0.2. The old color is not saved, so MouseLeave
            // restores a fixed theme color instead.
            var originalColor = button.BackColor;
            button.BackColor = ControlPaint.Light(originalColor, 0.2f);
        }
    }

    private void Button_MouseLeave(object? sender, EventArgs e)
    {
        if (sender is Button button)
        {
            button.Cursor = Cursors.Default;

            // Restore original colors
            if (button == btnCopyOriginal)
                button.BackColor = AppTheme.Primary;
            else if (button == btnCopyResult)
                button.BackColor = AppTheme.Success;
        }
    }


    private void btnCopyOriginal_Click(object? sender, EventArgs e)
    {
        try
        {
            // Empty or whitespace-only text skips both the clipboard and the message.
            if (!string.IsNullOrWhiteSpace(txtOriginalText.Text))
            {
                Clipboard.SetText(txtOriginalText.Text);
                MessageBox.Show("Original text copied to clipboard!", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        catch (Exception ex)
        {
            // Clipboard failures are reported, and the dialog stays open.
            MessageBox.Show($"Error copying text: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void btnCopyResult_Click(object? sender, EventArgs e)
    {
        try
        {
            if (!string.IsNullOrWhiteSpace(txtResultText.Text))
            {
                Clipboard.SetText(txtResultText.Text);
                MessageBox.Show("Result text copied to clipboard!", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Error copying text: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Properly cleanup resources when form is closed
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // components owns toolTip1, so disposing it also disposes the tooltip.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Docked controls are laid out from the last added to the first. So panelHeader takes the top
    /// before panelContent fills the rest. Inside panelContent, the order from the top is
    /// tableLayoutDetails, groupBoxOriginal, then groupBoxResult.
    /// </summary>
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
        this.lblPromptLabel = new Label();
        this.lblPrompt = new Label();
        this.groupBoxOriginal = new GroupBox();
        this.txtOriginalText = new TextBox();
        this.panelCopyOriginal = new Panel();
        this.btnCopyOriginal = new Button();
        this.groupBoxResult = new GroupBox();
        this.txtResultText = new TextBox();
        this.panelCopyResult = new Panel();
        this.btnCopyResult = new Button();
        this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);

        this.panelHeader.SuspendLayout();
        this.panelContent.SuspendLayout();
        this.tableLayoutDetails.SuspendLayout();
        this.groupBoxOriginal.SuspendLayout();
        this.panelCopyOriginal.SuspendLayout();
        this.groupBoxResult.SuspendLayout();
        this.panelCopyResult.SuspendLayout();
        this.SuspendLayout();

        // 
        // DetailsCustomPrompt
        // 
        this.AutoScaleDimensions = new SizeF(96F, 96F);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.BackColor = AppTheme.Surface;
        this.ClientSize = new Size(600, 700);
        this.Controls.Add(this.panelContent);
        this.Controls.Add(this.panelHeader);
        this.FormBorderStyle = FormBorderStyle.None;
        this.Name = "DetailsCustomPrompt";
        this.StartPosition = FormStartPosition.CenterParent;
        this.Load += new EventHandler(this.DetailsCustomPrompt_Load);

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
        this.lblHeaderTitle.Size = new Size(250, 30);
        this.lblHeaderTitle.TabIndex = 0;
        this.lblHeaderTitle.Text = "Custom Prompt Details";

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
        this.panelContent.Controls.Add(this.groupBoxResult);
        this.panelContent.Controls.Add(this.groupBoxOriginal);
        this.panelContent.Controls.Add(this.tableLayoutDetails);
        this.panelContent.Dock = DockStyle.Fill;
        this.panelContent.Location = new Point(0, 60);
        this.panelContent.Name = "panelContent";
        this.panelContent.Padding = new Padding(20);
        this.panelContent.Size = new Size(600, 640);
        this.panelContent.TabIndex = 1;

        // 
        // tableLayoutDetails
        // 
        this.tableLayoutDetails.ColumnCount = 2;
        this.tableLayoutDetails.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
        this.tableLayoutDetails.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.tableLayoutDetails.Controls.Add(this.lblCostLabel, 0, 0);
        this.tableLayoutDetails.Controls.Add(this.lblCost, 1, 0);
        this.tableLayoutDetails.Controls.Add(this.lblPromptLabel, 0, 1);
        this.tableLayoutDetails.Controls.Add(this.lblPrompt, 1, 1);
        this.tableLayoutDetails.Dock = DockStyle.Top;
        this.tableLayoutDetails.Location = new Point(20, 20);
        this.tableLayoutDetails.Name = "tableLayoutDetails";
        this.tableLayoutDetails.RowCount = 2;
        this.tableLayoutDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
        this.tableLayoutDetails.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this.tableLayoutDetails.Size = new Size(560, 120);
        this.tableLayoutDetails.TabIndex = 0;

        // 
        // lblCostLabel
        // 
        this.lblCostLabel.Font = AppTheme.FontSubheadBold;
        this.lblCostLabel.ForeColor = AppTheme.TextSecondary;
        this.lblCostLabel.Location = new Point(5, 5);
        this.lblCostLabel.Name = "lblCostLabel";
        this.lblCostLabel.Size = new Size(140, 25);
        this.lblCostLabel.TabIndex = 0;
        this.lblCostLabel.Text = "Cost:";
        this.lblCostLabel.TextAlign = ContentAlignment.MiddleLeft;

        // 
        // lblCost
        // 
        this.lblCost.Font = AppTheme.FontSubheading;
        this.lblCost.ForeColor = AppTheme.Error;
        this.lblCost.Location = new Point(155, 5);
        this.lblCost.Name = "lblCost";
        this.lblCost.Size = new Size(400, 25);
        this.lblCost.TabIndex = 1;
        this.lblCost.TextAlign = ContentAlignment.MiddleLeft;
        this.toolTip1.SetToolTip(this.lblCost, "Transaction cost");

        // 
        // lblPromptLabel
        // 
        this.lblPromptLabel.Font = AppTheme.FontSubheadBold;
        this.lblPromptLabel.ForeColor = AppTheme.TextSecondary;
        this.lblPromptLabel.Location = new Point(5, 40);
        this.lblPromptLabel.Name = "lblPromptLabel";
        this.lblPromptLabel.Size = new Size(140, 25);
        this.lblPromptLabel.TabIndex = 2;
        this.lblPromptLabel.Text = "Custom Prompt:";
        this.lblPromptLabel.TextAlign = ContentAlignment.TopLeft;

        // 
        // lblPrompt
        // 
        this.lblPrompt.AutoSize = true;
        this.lblPrompt.Font = AppTheme.FontSubheading;
        this.lblPrompt.ForeColor = AppTheme.TextPrimary;
        this.lblPrompt.Location = new Point(155, 40);
        this.lblPrompt.MaximumSize = new Size(400, 0);
        this.lblPrompt.Name = "lblPrompt";
        this.lblPrompt.Padding = new Padding(0, 0, 0, 10);
        this.lblPrompt.Size = new Size(100, 29);
        this.lblPrompt.TabIndex = 3;
        this.lblPrompt.Text = "Prompt text";
        this.toolTip1.SetToolTip(this.lblPrompt, "Custom prompt used for processing");

        // 
        // groupBoxOriginal
        // 
        this.groupBoxOriginal.Controls.Add(this.txtOriginalText);
        this.groupBoxOriginal.Controls.Add(this.panelCopyOriginal);
        this.groupBoxOriginal.Dock = DockStyle.Top;
        this.groupBoxOriginal.Font = AppTheme.FontSubheadBold;
        this.groupBoxOriginal.ForeColor = AppTheme.TextPrimary;
        this.groupBoxOriginal.Location = new Point(20, 140);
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
        this.toolTip1.SetToolTip(this.txtOriginalText, "Original input text");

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
        // groupBoxResult
        // 
        this.groupBoxResult.Controls.Add(this.txtResultText);
        this.groupBoxResult.Controls.Add(this.panelCopyResult);
        this.groupBoxResult.Dock = DockStyle.Top;
        this.groupBoxResult.Font = AppTheme.FontSubheadBold;
        this.groupBoxResult.ForeColor = AppTheme.TextPrimary;
        this.groupBoxResult.Location = new Point(20, 360);
        this.groupBoxResult.Name = "groupBoxResult";
        this.groupBoxResult.Padding = new Padding(10);
        this.groupBoxResult.Size = new Size(560, 220);
        this.groupBoxResult.TabIndex = 2;
        this.groupBoxResult.TabStop = false;
        this.groupBoxResult.Text = "Result Text";

        // 
        // txtResultText
        // 
        this.txtResultText.BackColor = AppTheme.Background;
        this.txtResultText.BorderStyle = BorderStyle.None;
        this.txtResultText.Dock = DockStyle.Fill;
        this.txtResultText.Font = AppTheme.FontSubheading;
        this.txtResultText.Location = new Point(10, 32);
        this.txtResultText.Multiline = true;
        this.txtResultText.Name = "txtResultText";
        this.txtResultText.ReadOnly = true;
        this.txtResultText.ScrollBars = ScrollBars.Vertical;
        this.txtResultText.Size = new Size(540, 138);
        this.txtResultText.TabIndex = 0;
        this.toolTip1.SetToolTip(this.txtResultText, "Processed result text");

        // 
        // panelCopyResult
        // 
        this.panelCopyResult.Controls.Add(this.btnCopyResult);
        this.panelCopyResult.Dock = DockStyle.Bottom;
        this.panelCopyResult.Location = new Point(10, 170);
        this.panelCopyResult.Name = "panelCopyResult";
        this.panelCopyResult.Padding = new Padding(0, 5, 0, 5);
        this.panelCopyResult.Size = new Size(540, 40);
        this.panelCopyResult.TabIndex = 1;

        // 
        // btnCopyResult
        // 
        this.btnCopyResult.Dock = DockStyle.Right;
        this.btnCopyResult.Location = new Point(440, 5);
        this.btnCopyResult.Name = "btnCopyResult";
        this.btnCopyResult.Size = new Size(100, 30);
        this.btnCopyResult.TabIndex = 0;
        this.btnCopyResult.Text = "📋 Copy";
        this.btnCopyResult.UseVisualStyleBackColor = false;
        this.btnCopyResult.Click += new EventHandler(this.btnCopyResult_Click);
        this.btnCopyResult.MouseEnter += new EventHandler(this.Button_MouseEnter);
        this.btnCopyResult.MouseLeave += new EventHandler(this.Button_MouseLeave);
        this.toolTip1.SetToolTip(this.btnCopyResult, "Copy result text to clipboard");

        this.panelHeader.ResumeLayout(false);
        this.panelHeader.PerformLayout();
        this.panelContent.ResumeLayout(false);
        this.tableLayoutDetails.ResumeLayout(false);
        this.tableLayoutDetails.PerformLayout();
        this.groupBoxOriginal.ResumeLayout(false);
        this.groupBoxOriginal.PerformLayout();
        this.panelCopyOriginal.ResumeLayout(false);
        this.groupBoxResult.ResumeLayout(false);
        this.groupBoxResult.PerformLayout();
        this.panelCopyResult.ResumeLayout(false);
        this.ResumeLayout(false);
    }

            #endregion
        }
    }
