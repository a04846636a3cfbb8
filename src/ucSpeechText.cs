using System.Windows.Forms;

namespace TextToSpeech
{
    /// <summary>
    /// The Transcribe page. It hosts the SpeechToTextAudioFile form, whose button picks a WAV or
    /// MP3 file and transcribes it with the user's own Azure Speech key.
    /// </summary>
    public class ucSpeechText : UserControl
    {
        #region --Constructor--

        /// <summary>
        /// Embeds the form as a borderless child filling the page; it is shown once here and then
        /// follows the page's visibility.
        /// </summary>
        public ucSpeechText()
        {
            BackColor = AppTheme.Surface;
            Margin = new Padding(0);
            Padding = new Padding(0);
            Name = "ucSpeechText";
            Size = new System.Drawing.Size(1100, 720);

            var form = new SpeechToTextAudioFile
            {
                TopLevel = false,
                FormBorderStyle = FormBorderStyle.None,
                Dock = DockStyle.Fill,
                BackColor = AppTheme.Surface
            };
            Controls.Add(form);
            form.Show();
        }

        #endregion
    }
}
