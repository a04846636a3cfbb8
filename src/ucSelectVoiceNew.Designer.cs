namespace TextToSpeech
{
    partial class ucSelectVoiceNew
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.BackColor = System.Drawing.Color.White;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ucSelectVoiceNew";
            this.Padding = new System.Windows.Forms.Padding(0);
            this.Size = new System.Drawing.Size(1100, 720);
            this.ResumeLayout(false);
        }
    }
}
