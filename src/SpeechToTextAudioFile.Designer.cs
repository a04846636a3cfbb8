using System.Drawing;
using System.Windows.Forms;

namespace TextToSpeech
{
    partial class SpeechToTextAudioFile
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
            buttonSelectFile = new Button();
            textBoxResult = new TextBox();
            progressBar1 = new ProgressBar();
            SuspendLayout();
            // 
            // buttonSelectFile
            // 
            buttonSelectFile.Location = new Point(48, 12);
            buttonSelectFile.Name = "buttonSelectFile";
            buttonSelectFile.Size = new Size(123, 48);
            buttonSelectFile.TabIndex = 0;
            buttonSelectFile.Text = "buttonSelectFile";
            buttonSelectFile.UseVisualStyleBackColor = true;
            buttonSelectFile.Click += buttonSelectFile_Click;
            // 
            // textBoxResult
            // 
            textBoxResult.Location = new Point(277, 133);
            textBoxResult.Multiline = true;
            textBoxResult.Name = "textBoxResult";
            textBoxResult.Size = new Size(460, 222);
            textBoxResult.TabIndex = 1;
            // 
            // progressBar1
            // 
            progressBar1.Location = new Point(102, 400);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(586, 23);
            progressBar1.TabIndex = 2;
            // 
            // SpeechToTextAudioFile
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Controls.Add(progressBar1);
            Controls.Add(textBoxResult);
            Controls.Add(buttonSelectFile);
            Name = "SpeechToTextAudioFile";
            Text = "SpeechToTextAudioFile";
            Load += SpeechToTextAudioFile_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Button buttonSelectFile;
        private TextBox textBoxResult;
        private ProgressBar progressBar1;
    }
}
