namespace TextToSpeech
{
    partial class ucHeaderUtility
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lblImproveText;
        private System.Windows.Forms.Panel pnlImproveText;
        private System.Windows.Forms.Label lblAskAI;
        private System.Windows.Forms.Panel pnlAskAi;
        private System.Windows.Forms.Label lblTranslateText;
        private System.Windows.Forms.Panel pnlTranslateText;
        private RoundedFlowlayoutPanel flowLayoutPanel1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lblImproveText = new System.Windows.Forms.Label();
            this.pnlImproveText = new System.Windows.Forms.Panel();
            this.lblAskAI = new System.Windows.Forms.Label();
            this.pnlAskAi = new System.Windows.Forms.Panel();
            this.lblTranslateText = new System.Windows.Forms.Label();
            this.pnlTranslateText = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new RoundedFlowlayoutPanel();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlImproveText
            // 
            this.pnlImproveText.Visible = false;
            this.pnlImproveText.Size = new System.Drawing.Size(0, 0);
            this.pnlImproveText.Name = "pnlImproveText";
            // 
            // pnlAskAi
            // 
            this.pnlAskAi.Visible = false;
            this.pnlAskAi.Size = new System.Drawing.Size(0, 0);
            this.pnlAskAi.Name = "pnlAskAi";
            // 
            // pnlTranslateText
            // 
            this.pnlTranslateText.Visible = false;
            this.pnlTranslateText.Size = new System.Drawing.Size(0, 0);
            this.pnlTranslateText.Name = "pnlTranslateText";
            // 
            // lblImproveText
            // 
            this.lblImproveText.AutoSize = true;
            this.lblImproveText.Font = new System.Drawing.Font("Segoe UI Semibold", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblImproveText.BackColor = AppTheme.Primary;
            this.lblImproveText.ForeColor = AppTheme.TextOnPrimary;
            this.lblImproveText.Padding = new System.Windows.Forms.Padding(14, 8, 14, 8);
            this.lblImproveText.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.lblImproveText.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblImproveText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblImproveText.Name = "lblImproveText";
            this.lblImproveText.TabIndex = 28;
            this.lblImproveText.Text = "Improve Text With AI";
            this.lblImproveText.Click += new System.EventHandler(this.lblImproveText_Click);
            // 
            // lblTranslateText
            // 
            this.lblTranslateText.AutoSize = true;
            this.lblTranslateText.Font = new System.Drawing.Font("Segoe UI Semibold", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblTranslateText.BackColor = AppTheme.PrimaryLight;
            this.lblTranslateText.ForeColor = AppTheme.Primary;
            this.lblTranslateText.Padding = new System.Windows.Forms.Padding(14, 8, 14, 8);
            this.lblTranslateText.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.lblTranslateText.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblTranslateText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblTranslateText.Name = "lblTranslateText";
            this.lblTranslateText.TabIndex = 29;
            this.lblTranslateText.Text = "Translate Text With AI";
            this.lblTranslateText.Click += new System.EventHandler(this.lblTranslateText_Click);
            // 
            // lblAskAI
            // 
            this.lblAskAI.AutoSize = true;
            this.lblAskAI.Font = new System.Drawing.Font("Segoe UI Semibold", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblAskAI.BackColor = AppTheme.PrimaryLight;
            this.lblAskAI.ForeColor = AppTheme.Primary;
            this.lblAskAI.Padding = new System.Windows.Forms.Padding(14, 8, 14, 8);
            this.lblAskAI.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.lblAskAI.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblAskAI.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblAskAI.Name = "lblAskAI";
            this.lblAskAI.TabIndex = 30;
            this.lblAskAI.Text = "Ask AI";
            this.lblAskAI.Click += new System.EventHandler(this.lblAskAI_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = AppTheme.Surface;
            this.flowLayoutPanel1.Controls.Add(this.lblImproveText);
            this.flowLayoutPanel1.Controls.Add(this.lblTranslateText);
            this.flowLayoutPanel1.Controls.Add(this.lblAskAI);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.LeftToRight;
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(10, 8, 10, 8);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(932, 52);
            this.flowLayoutPanel1.TabIndex = 36;
            this.flowLayoutPanel1.Tag = "notset";
            // 
            // ucHeaderUtility
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = AppTheme.Surface;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ucHeaderUtility";
            this.Size = new System.Drawing.Size(932, 52);
            this.Load += new System.EventHandler(this.ucHeaderUtility_Load);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
