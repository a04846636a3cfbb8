namespace TextToSpeech
{
    partial class ucSoundPlayerMini
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.pbPlay = new System.Windows.Forms.PictureBox();
            this.pbPause = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbPlay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbPause)).BeginInit();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = AppTheme.Surface;
            this.flowLayoutPanel1.Controls.Add(this.pbPlay);
            this.flowLayoutPanel1.Controls.Add(this.pbPause);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(2, 2);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(20, 20);
            this.flowLayoutPanel1.TabIndex = 3;
            // 
            // pbPlay
            // 
            this.pbPlay.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pbPlay.Image = global::TextToSpeech.Properties.Resources.PlayAudio;
            this.pbPlay.Location = new System.Drawing.Point(0, 0);
            this.pbPlay.Margin = new System.Windows.Forms.Padding(0);
            this.pbPlay.Name = "pbPlay";
            this.pbPlay.Size = new System.Drawing.Size(20, 20);
            this.pbPlay.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbPlay.TabIndex = 0;
            this.pbPlay.TabStop = false;
            // 
            // pbPause
            // 
            this.pbPause.Image = global::TextToSpeech.Properties.Resources.PauseAudio;
            this.pbPause.Location = new System.Drawing.Point(0, 20);
            this.pbPause.Margin = new System.Windows.Forms.Padding(0);
            this.pbPause.Name = "pbPause";
            this.pbPause.Size = new System.Drawing.Size(20, 20);
            this.pbPause.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbPause.TabIndex = 4;
            this.pbPause.TabStop = false;
            this.pbPause.Visible = false;
            // 
            // ucSoundPlayerMini
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = AppTheme.Surface;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ucSoundPlayerMini";
            this.Size = new System.Drawing.Size(24, 24);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbPlay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbPause)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.PictureBox pbPlay;
        private System.Windows.Forms.PictureBox pbPause;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
