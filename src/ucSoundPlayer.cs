/*
 * Plays one audio file through NAudio with a play/pause pair of picture boxes, a track bar that
 * shows and sets the position as a percentage, and a duration label. The file reader is opened on
 * the first Play and kept, so later Plays resume where playback left off. Its source is either the
 * shared last-converted path or filePath, chosen by useStaticPath. A 500 ms timer moves the track
 * bar during playback, isDragging keeps it from fighting the user's drag, and the stop event
 * rewinds and restores the Play icon.
 */
using NAudio.Wave;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace TextToSpeech
{
    public partial class ucSoundPlayer : UserControl
    {
        public WaveOutEvent waveOut;
        public AudioFileReader audioFile;
        public Timer progressTimer;
        public ProgressBar progressBar;
        public Point lastPoint;

        public bool isPlaying = false;
        public bool isDragging = false;
        /// <summary>
        /// Read only when the reader is first opened: true plays
        /// StaticCl.LastConvetedTextToSpeechFilePath, false plays filePath.
        /// </summary>
        public bool useStaticPath=true;
        public string filePath = "";
        public ucSoundPlayer()
        {
            InitializeComponent();
            this.pbPlay.Click += PbPlay_Click;
            this.pbPause.Click += PbPause_Click;

            // Set on press so ProgressTimer_Tick leaves the thumb alone; TrackBar_MouseUp clears
            // it after seeking.
            this.trackBar1.MouseDown += (s, e) => isDragging = true;
            this.trackBar1.MouseUp += TrackBar_MouseUp;

            // Move Form
            this.MouseDown += (s, e) =>
            {
                lastPoint = e.Location;
            };
            this.MouseMove += (s, e) =>
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Shifts the control by how far the cursor moved from the grab point, which
                    // keeps that point under the cursor. For example, grabbed at (10,5) and moved
                    // to (14,5), the control moves 4 px right.
                    this.Left += e.X - lastPoint.X;
                    this.Top += e.Y - lastPoint.Y;
                }
            };


            waveOut = new WaveOutEvent();
            waveOut.PlaybackStopped += WaveOut_PlaybackStopped;

            progressTimer = new Timer { Interval = 500 };
            progressTimer.Tick += ProgressTimer_Tick;

            // The timer, the audio device and the open file are released with the control.
            this.Disposed += (s, e) =>
            {
                progressTimer.Dispose();
                waveOut.Dispose();
                audioFile?.Dispose();
            };
        }
        public void PbPlay_Click(object sender, EventArgs e)
        {
            try
            {
                if (audioFile == null)
                {
                    waveOut.Stop();
                    waveOut.Dispose();
                    if (useStaticPath)
                        audioFile = new AudioFileReader(StaticCl.LastConvetedTextToSpeechFilePath);
                    else
                        audioFile = new AudioFileReader(this.filePath);
                    waveOut.Init(audioFile);
                    audioFile.CurrentTime = TimeSpan.Zero;
                    waveOut.PlaybackStopped += WaveOut_PlaybackStopped;

                    trackBar1.Minimum = 0;
                    trackBar1.Maximum = 100;
                    trackBar1.Value = 0;
                    this.lblDuration.Text = audioFile.TotalTime.ToString(@"hh\:mm\:ss");
                    TimeSpan totalDuration = audioFile.TotalTime;
                    // Uses TotalHours so a file of a day or more still shows full hours, e.g. 25 h
                    // 3 min 7 s gives "25:03:07". This replaces the hh:mm:ss text set just above.
                    string durationText = $"{(int)totalDuration.TotalHours:D2}:{totalDuration.Minutes:D2}:{totalDuration.Seconds:D2}";
                    lblDuration.Text = durationText;
                    toolTip1.SetToolTip(lblDuration, $"Total Duration: {durationText}");

                    progressTimer.Stop();
                    trackBar1.Value = 0;
                    audioFile.CurrentTime = TimeSpan.Zero;
                }


                // With a reader already open, this resumes from its current position: the start
                // after a stop, or wherever Pause left off.
                waveOut.Play();
                pbPlay.Visible = false;
                pbPause.Visible = true;
                progressTimer.Start();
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
            progressTimer.Stop();
        }
        private void ProgressTimer_Tick(object sender, EventArgs e)
        {
            if (audioFile != null && !isDragging)
            {
                // Maps the position to 0–100: 30 s into a 120 s file gives 30*100/120 = 25.
                trackBar1.Value = (int)(audioFile.CurrentTime.TotalSeconds * 100 / audioFile.TotalTime.TotalSeconds);
            }
        }
        private void TrackBar_MouseUp(object sender, MouseEventArgs e)
        {

            if (audioFile != null)
            {
                // Inverse of the tick mapping: a thumb at 25 on a 120 s file seeks to 120*25/100 =
                // 30 s.
                double seekPosition = audioFile.TotalTime.TotalSeconds * trackBar1.Value / 100;
                audioFile.CurrentTime = TimeSpan.FromSeconds(seekPosition);
            }
            isDragging = false;
        }
        private void WaveOut_PlaybackStopped(object sender, StoppedEventArgs e)
        {
            // Disposing the control stops the device too; the reader is closed by then.
            if (IsDisposed) return;
            pbPlay.Visible = true;
            pbPause.Visible = false;
            progressTimer.Stop();
            trackBar1.Value = 0;
            // Rewinds the kept reader so the next Play starts from the beginning without reopening
            // the file.
            audioFile.CurrentTime = TimeSpan.Zero;
        }

        private void pbFolder_Click(object sender, EventArgs e)
        {
            // Uses the shared last-converted path whatever useStaticPath says, and does nothing if
            // that file no longer exists.
            if (File.Exists(StaticCl.LastConvetedTextToSpeechFilePath))
            {
                string? folderPath = Path.GetDirectoryName(StaticCl.LastConvetedTextToSpeechFilePath);
                if (!string.IsNullOrEmpty(folderPath))
                {
                    Process.Start("explorer.exe", folderPath);
                }
            }
        }
        private void pbFolder_MouseEnter(object sender, EventArgs e)
        {
            Cursor = Cursors.Hand;
        }

        private void pbFolder_MouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
        }
    }
}
