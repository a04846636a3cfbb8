namespace TextToSpeech
{
    partial class ucSoundPlayer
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
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.pbPlay = new System.Windows.Forms.PictureBox();
            this.pbPause = new System.Windows.Forms.PictureBox();
            this.pbFolder = new System.Windows.Forms.PictureBox();
            this.lblDuration = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbPlay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbPause)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbFolder)).BeginInit();
            this.SuspendLayout();
            // 
            // trackBar1
            // 
            this.trackBar1.AutoSize = false;
            this.trackBar1.Location = new System.Drawing.Point(2, 24);
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(140, 18);
            this.trackBar1.TabIndex = 2;
            this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = AppTheme.Surface;
            this.flowLayoutPanel1.Controls.Add(this.pbPlay);
            this.flowLayoutPanel1.Controls.Add(this.pbPause);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(51, 2);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(20, 20);
            this.flowLayoutPanel1.TabIndex = 3;
            // 
            // pbPlay
            // 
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
            // pbFolder
            // 
            this.pbFolder.Image = global::TextToSpeech.Properties.Resources.folder;
            this.pbFolder.Location = new System.Drawing.Point(2, 1);
            this.pbFolder.Margin = new System.Windows.Forms.Padding(0);
            this.pbFolder.Name = "pbFolder";
            this.pbFolder.Size = new System.Drawing.Size(21, 20);
            this.pbFolder.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbFolder.TabIndex = 4;
            this.pbFolder.TabStop = false;
            this.toolTip1.SetToolTip(this.pbFolder, "Open File Location");
            this.pbFolder.Click += new System.EventHandler(this.pbFolder_Click);
            this.pbFolder.MouseEnter += new System.EventHandler(this.pbFolder_MouseEnter);
            this.pbFolder.MouseLeave += new System.EventHandler(this.pbFolder_MouseLeave);
            // 
            // lblDuration
            // 
            this.lblDuration.AutoSize = true;
            this.lblDuration.Font = AppTheme.FontSmallPx;
            this.lblDuration.Location = new System.Drawing.Point(89, 5);
            this.lblDuration.Margin = new System.Windows.Forms.Padding(0);
            this.lblDuration.Name = "lblDuration";
            this.lblDuration.Size = new System.Drawing.Size(56, 17);
            this.lblDuration.TabIndex = 17;
            this.lblDuration.Text = "00:00:00";
            this.lblDuration.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // ucSoundPlayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = AppTheme.Surface;
            this.Controls.Add(this.lblDuration);
            this.Controls.Add(this.pbFolder);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.trackBar1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ucSoundPlayer";
            this.Size = new System.Drawing.Size(148, 47);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbPlay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbPause)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbFolder)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        public System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.PictureBox pbPlay;
        private System.Windows.Forms.PictureBox pbPause;
        private System.Windows.Forms.Label lblDuration;
        public System.Windows.Forms.PictureBox pbFolder;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
