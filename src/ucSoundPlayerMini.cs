/*
 * A compact play/pause button for the file path given to the constructor, following the same
 * NAudio pattern as ucSoundPlayer but with no progress display. The reader is opened on the first
 * Play and kept afterwards. Pause and Play toggle which picture box is visible, and the stop event
 * rewinds so the next Play starts over. Dragging with the left button moves the control.
 */
using NAudio.Wave;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TextToSpeech
{
    public partial class ucSoundPlayerMini : UserControl
    {
        public WaveOutEvent waveOut;
        public AudioFileReader audioFile;
        public Point lastPoint;

        public bool isPlaying = false;
       

        public string filePath = "";
        public ucSoundPlayerMini(string filePath)
        {
            InitializeComponent();

            // Stored for later; the file is not opened until the first Play click, so a bad path
            // surfaces then as a message box.
            this.filePath = filePath;

            this.pbPlay.Click += PbPlay_Click;
            this.pbPause.Click += PbPause_Click;

            // Move Form
            this.MouseDown += (s, e) =>
            {
                lastPoint = e.Location;
            };
            this.MouseMove += (s, e) =>
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Moves by the cursor's offset from where it was pressed, keeping the grab
                    // point under the pointer.
                    this.Left += e.X - lastPoint.X;
                    this.Top += e.Y - lastPoint.Y;
                }
            };


            waveOut = new WaveOutEvent();
            waveOut.PlaybackStopped += WaveOut_PlaybackStopped;
        }
        public void PbPlay_Click(object sender, EventArgs e)
        {
            try
            {
                if (audioFile == null)
                {
                    waveOut.Stop();
                    waveOut.Dispose();
                    audioFile = new AudioFileReader(this.filePath);
                    waveOut.Init(audioFile);
                    audioFile.CurrentTime = TimeSpan.Zero;
                    waveOut.PlaybackStopped += WaveOut_PlaybackStopped;

                    audioFile.CurrentTime = TimeSpan.Zero;
                }


                // Resumes from the kept reader's current position when the file is already open.
                waveOut.Play();
                pbPlay.Visible = false;
                pbPause.Visible = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error Occurred : " + ex.Message);
            }
        }
        private void PbPause_Click(object sender, EventArgs e)
        {
            waveOut.Pause();
            pbPlay.Visible = true;
            pbPause.Visible = false;
        }
        private void WaveOut_PlaybackStopped(object sender, StoppedEventArgs e)
        {
            pbPlay.Visible = true;
            pbPause.Visible = false;
            // Rewinds so the next Play starts at the beginning rather than at the end of the file.
            audioFile.CurrentTime = TimeSpan.Zero;
        }
        private void pbClose_MouseEnter(object sender, EventArgs e)
        {
            Cursor = Cursors.Hand;
        }

        private void pbClose_MouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
        }
    }
}
