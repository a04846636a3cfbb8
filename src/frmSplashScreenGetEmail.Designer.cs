using System.Drawing;
using System.Windows.Forms;

namespace TextToSpeech
{
    partial class frmSplashScreenGetEmail
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            flowLayoutPanel1 = new FlowLayoutPanel();
            label1 = new Label();
            label2 = new Label();
            flowLayoutPanel2 = new FlowLayoutPanel();
            txtbxEmail = new TextBox();
            btnEmailSubmit = new Button();
            pictureBox1 = new PictureBox();
            flpVerifyOtp = new FlowLayoutPanel();
            label3 = new Label();
            txtbxOtp = new TextBox();
            btnVerifyOtp = new Button();
            lnklblChangeEmail = new LinkLabel();
            lblEmailSubmitStatus = new Label();
            lblUserNeedsPrompt = new Label();
            txtbxUserNeeds = new TextBox();
            lblPricingPrompt = new Label();
            pnlPricingOptions = new Panel();
            rdoFreeUser = new RadioButton();
            rdoPayingUser = new RadioButton();
            flowLayoutPanel1.SuspendLayout();
            flowLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            pnlPricingOptions.SuspendLayout();
            flpVerifyOtp.SuspendLayout();
            SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Controls.Add(label1);
            flowLayoutPanel1.Controls.Add(label2);
            flowLayoutPanel1.Controls.Add(flowLayoutPanel2);
            flowLayoutPanel1.Controls.Add(lblUserNeedsPrompt);
            flowLayoutPanel1.Controls.Add(txtbxUserNeeds);
            flowLayoutPanel1.Controls.Add(lblPricingPrompt);
            flowLayoutPanel1.Controls.Add(pnlPricingOptions);
            flowLayoutPanel1.Controls.Add(flpVerifyOtp);
            flowLayoutPanel1.Controls.Add(lblEmailSubmitStatus);
            flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
            flowLayoutPanel1.Location = new System.Drawing.Point(10, 10);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(835, 600);
            flowLayoutPanel1.TabIndex = 0;
            flowLayoutPanel1.WrapContents = false;
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.None;
            label1.AutoSize = true;
            label1.Font = AppTheme.FontHeroPx;
            label1.Location = new System.Drawing.Point(272, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(279, 34);
            label1.TabIndex = 0;
            label1.Text = "GalsaRex";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = AppTheme.FontLargePx;
            label2.ForeColor = System.Drawing.Color.Black;
            label2.Location = new System.Drawing.Point(3, 64);
            label2.Margin = new Padding(3, 30, 3, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(459, 24);
            label2.TabIndex = 1;
            label2.Text = "Please enter your email to begin using Speech Studio";
            // 
            // flowLayoutPanel2
            // 
            flowLayoutPanel2.Controls.Add(txtbxEmail);
            flowLayoutPanel2.Controls.Add(btnEmailSubmit);
            flowLayoutPanel2.Controls.Add(pictureBox1);
            flowLayoutPanel2.Location = new System.Drawing.Point(3, 98);
            flowLayoutPanel2.Margin = new Padding(3, 10, 3, 3);
            flowLayoutPanel2.Name = "flowLayoutPanel2";
            flowLayoutPanel2.Size = new System.Drawing.Size(818, 47);
            flowLayoutPanel2.TabIndex = 2;
            // 
            // txtbxEmail
            // 
            txtbxEmail.Font = AppTheme.FontLargePx;
            txtbxEmail.Location = new System.Drawing.Point(3, 3);
            txtbxEmail.Name = "txtbxEmail";
            txtbxEmail.Size = new System.Drawing.Size(424, 35);
            txtbxEmail.TabIndex = 0;
            // 
            // btnEmailSubmit
            // 
            btnEmailSubmit.BackColor = AppTheme.Primary;
            btnEmailSubmit.Font = AppTheme.FontBodyPx;
            btnEmailSubmit.ForeColor = System.Drawing.Color.White;
            btnEmailSubmit.Location = new System.Drawing.Point(440, 3);
            btnEmailSubmit.Margin = new Padding(10, 3, 3, 3);
            btnEmailSubmit.Name = "btnEmailSubmit";
            btnEmailSubmit.Size = new System.Drawing.Size(113, 35);
            btnEmailSubmit.TabIndex = 1;
            btnEmailSubmit.Text = "Submit";
            btnEmailSubmit.UseVisualStyleBackColor = false;
            btnEmailSubmit.Click += btnEmailSubmit_Click;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = TextToSpeech.Properties.Resources.loading;
            pictureBox1.Location = new System.Drawing.Point(559, 3);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(42, 35);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 3;
            pictureBox1.TabStop = false;
            pictureBox1.Visible = false;
            // 
            // lblUserNeedsPrompt
            // 
            lblUserNeedsPrompt.AutoSize = true;
            lblUserNeedsPrompt.Font = AppTheme.FontLargePx;
            lblUserNeedsPrompt.ForeColor = System.Drawing.Color.Black;
            lblUserNeedsPrompt.Margin = new Padding(3, 20, 3, 6);
            lblUserNeedsPrompt.Name = "lblUserNeedsPrompt";
            lblUserNeedsPrompt.Text = "What are you looking to accomplish with GalsaRex?";
            // 
            // txtbxUserNeeds
            // 
            txtbxUserNeeds.Font = AppTheme.FontLargePx;
            txtbxUserNeeds.Margin = new Padding(3, 0, 3, 16);
            txtbxUserNeeds.Multiline = true;
            txtbxUserNeeds.Name = "txtbxUserNeeds";
            txtbxUserNeeds.PlaceholderText = "Tell us your use case... (e.g., creating voiceovers, transcribing interviews, dubbing videos, generating audiobooks)";
            txtbxUserNeeds.ScrollBars = ScrollBars.Vertical;
            txtbxUserNeeds.Size = new System.Drawing.Size(818, 90);
            txtbxUserNeeds.TabIndex = 2;
            // 
            // lblPricingPrompt
            // 
            lblPricingPrompt.AutoSize = true;
            lblPricingPrompt.Font = AppTheme.FontLargePx;
            lblPricingPrompt.ForeColor = System.Drawing.Color.Black;
            lblPricingPrompt.Margin = new Padding(3, 4, 3, 6);
            lblPricingPrompt.Name = "lblPricingPrompt";
            lblPricingPrompt.Text = "What best describes your interest? *";
            // 
            // pnlPricingOptions
            // 
            pnlPricingOptions.BackColor = AppTheme.SuccessLight;
            pnlPricingOptions.BorderStyle = BorderStyle.FixedSingle;
            pnlPricingOptions.Controls.Add(rdoFreeUser);
            pnlPricingOptions.Controls.Add(rdoPayingUser);
            pnlPricingOptions.Margin = new Padding(3, 0, 3, 16);
            pnlPricingOptions.Name = "pnlPricingOptions";
            pnlPricingOptions.Padding = new Padding(18, 12, 18, 12);
            pnlPricingOptions.Size = new System.Drawing.Size(818, 90);
            pnlPricingOptions.TabIndex = 3;
            // 
            // rdoFreeUser
            // 
            rdoFreeUser.AutoSize = true;
            rdoFreeUser.Cursor = Cursors.Hand;
            rdoFreeUser.Font = AppTheme.FontLargePx;
            rdoFreeUser.Location = new System.Drawing.Point(18, 12);
            rdoFreeUser.Name = "rdoFreeUser";
            rdoFreeUser.Padding = new Padding(0, 2, 0, 2);
            rdoFreeUser.TabIndex = 0;
            rdoFreeUser.Text = "🆓  I'm looking for completely FREE software";
            rdoFreeUser.UseVisualStyleBackColor = true;
            // 
            // rdoPayingUser
            // 
            rdoPayingUser.AutoSize = true;
            rdoPayingUser.Cursor = Cursors.Hand;
            rdoPayingUser.Font = AppTheme.FontLargePx;
            rdoPayingUser.Location = new System.Drawing.Point(18, 48);
            rdoPayingUser.Name = "rdoPayingUser";
            rdoPayingUser.Padding = new Padding(0, 2, 0, 2);
            rdoPayingUser.TabIndex = 1;
            rdoPayingUser.Text = "💚  I'm happy to support great software with a reasonable price";
            rdoPayingUser.UseVisualStyleBackColor = true;
            // 
            // flpVerifyOtp
            // 
            flpVerifyOtp.Controls.Add(label3);
            flpVerifyOtp.Controls.Add(txtbxOtp);
            flpVerifyOtp.Controls.Add(btnVerifyOtp);
            flpVerifyOtp.Controls.Add(lnklblChangeEmail);
            flpVerifyOtp.Location = new System.Drawing.Point(0, 158);
            flpVerifyOtp.Margin = new Padding(0, 10, 0, 0);
            flpVerifyOtp.Name = "flpVerifyOtp";
            flpVerifyOtp.Size = new System.Drawing.Size(821, 35);
            flpVerifyOtp.TabIndex = 6;
            flpVerifyOtp.Visible = false;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = AppTheme.FontLargePx;
            label3.Location = new System.Drawing.Point(0, 0);
            label3.Margin = new Padding(0);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(249, 24);
            label3.TabIndex = 6;
            label3.Text = "Enter Mail OTP to verify Mail";
            // 
            // txtbxOtp
            // 
            txtbxOtp.Font = AppTheme.FontLargePx;
            txtbxOtp.Location = new System.Drawing.Point(259, 0);
            txtbxOtp.Margin = new Padding(10, 0, 0, 0);
            txtbxOtp.Name = "txtbxOtp";
            txtbxOtp.Size = new System.Drawing.Size(171, 35);
            txtbxOtp.TabIndex = 4;
            // 
            // btnVerifyOtp
            // 
            btnVerifyOtp.BackColor = AppTheme.Success;
            btnVerifyOtp.Font = AppTheme.FontBodyPx;
            btnVerifyOtp.ForeColor = System.Drawing.Color.White;
            btnVerifyOtp.Location = new System.Drawing.Point(440, 0);
            btnVerifyOtp.Margin = new Padding(10, 0, 0, 0);
            btnVerifyOtp.Name = "btnVerifyOtp";
            btnVerifyOtp.Size = new System.Drawing.Size(113, 35);
            btnVerifyOtp.TabIndex = 5;
            btnVerifyOtp.Text = " Verify OTP";
            btnVerifyOtp.UseVisualStyleBackColor = false;
            btnVerifyOtp.Click += btnVerifyOtp_Click;
            // 
            // lnklblChangeEmail
            // 
            lnklblChangeEmail.Anchor = AnchorStyles.None;
            lnklblChangeEmail.AutoSize = true;
            lnklblChangeEmail.Font = AppTheme.FontLargePx;
            lnklblChangeEmail.Location = new System.Drawing.Point(556, 5);
            lnklblChangeEmail.Name = "lnklblChangeEmail";
            lnklblChangeEmail.Size = new System.Drawing.Size(125, 24);
            lnklblChangeEmail.TabIndex = 7;
            lnklblChangeEmail.TabStop = true;
            lnklblChangeEmail.Text = "Change Email";
            lnklblChangeEmail.LinkClicked += lnklblChangeEmail_LinkClicked;
            // 
            // lblEmailSubmitStatus
            // 
            lblEmailSubmitStatus.Font = AppTheme.FontLargePx;
            lblEmailSubmitStatus.ForeColor = AppTheme.Primary;
            lblEmailSubmitStatus.Location = new System.Drawing.Point(3, 193);
            lblEmailSubmitStatus.Name = "lblEmailSubmitStatus";
            lblEmailSubmitStatus.Size = new System.Drawing.Size(818, 59);
            lblEmailSubmitStatus.TabIndex = 2;
            lblEmailSubmitStatus.Text = "-";
            // 
            // frmSplashScreenGetEmail
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(857, 620);
            Controls.Add(flowLayoutPanel1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmSplashScreenGetEmail";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "GalsaRex : Verify Email";
            FormClosing += frmSplashScreen_FormClosing;
            Load += frmSplashScreen_Load;
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            flowLayoutPanel2.ResumeLayout(false);
            flowLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            pnlPricingOptions.ResumeLayout(false);
            pnlPricingOptions.PerformLayout();
            flpVerifyOtp.ResumeLayout(false);
            flpVerifyOtp.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private FlowLayoutPanel flowLayoutPanel1;
        private Label label1;
        private Label label2;
        private FlowLayoutPanel flowLayoutPanel2;
        private TextBox txtbxEmail;
        private Button btnEmailSubmit;
        private Label lblEmailSubmitStatus;
        private PictureBox pictureBox1;
        private FlowLayoutPanel flpVerifyOtp;
        private Label label3;
        private TextBox txtbxOtp;
        private Button btnVerifyOtp;
        private LinkLabel lnklblChangeEmail;
        private Label lblUserNeedsPrompt;
        private TextBox txtbxUserNeeds;
        private Label lblPricingPrompt;
        private Panel pnlPricingOptions;
        private RadioButton rdoFreeUser;
        private RadioButton rdoPayingUser;
        
    }
}
