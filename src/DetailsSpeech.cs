/*
 * Shows one generated speech record in a borderless dialog and lets the user play, seek, copy,
 * locate and export its WAV file. The form loads in a fixed order: the voice is read from the
 * database, the WAV path is checked, an AudioFileReader is opened, and only then are the labels
 * filled, because LoadDetails reads both the voice and the measured duration. Playback, the seek
 * bar and the timer all share that one reader. The isUserSeeking flag keeps the timer from moving
 * the bar while it is being dragged. The isConverting flag blocks a second export and freezes
 * hover colors until the worker thread finishes. Closing the form stops and disposes the player
 * and the reader.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using NAudio.Wave;
using NAudio.Lame;
using System.Threading.Tasks;

namespace TextToSpeech
{
    public partial class DetailsSpeech : Form
    {
        /// <summary>
        /// Record passed in by the caller; every file action reads its WAV path again rather than
        /// caching it.
        /// </summary>
        private BalanceSheet selectedData;
        /// <summary>
        /// Set by LoadVoiceData, which throws when nothing matches, so LoadDetails can dereference
        /// it without a null check.
        /// </summary>
        private clVoices voice;
        /// <summary>
        /// Created lazily on the first Play click and null until then, which is how the play
        /// handler knows whether to initialise it.
        /// </summary>
        private WaveOutEvent waveOut;
        /// <summary>
        /// Opened once during Load and kept for the form's lifetime; playback, seeking and the
        /// timer all move its position, and OnFormClosing disposes it.
        /// </summary>
        private AudioFileReader audioFile;
        /// <summary>
        /// True between MouseDown and MouseUp on the seek bar, so the timer stops overwriting the
        /// bar and Scroll stops seeking while the thumb is being dragged.
        /// </summary>
        private bool isUserSeeking = false;
        /// <summary>
        /// Guards against a second export and makes the hover handlers leave the gray "converting"
        /// color alone.
        /// </summary>
        private bool isConverting = false;
        /// <summary>
        /// Captured from the reader at load so the duration label and the total-time label show the
        /// same value.
        /// </summary>
        private TimeSpan audioDuration = TimeSpan.Zero;

        /// <summary>
        /// Styling runs after InitializeComponent because the buttons only exist once it has run.
        /// </summary>
        public DetailsSpeech(BalanceSheet selectedData)
        {
            InitializeComponent();
            this.selectedData = selectedData;

            // Theme buttons
            AppTheme.StylePrimaryButton(btnPlayAudio);
            AppTheme.StyleSuccessButton(btnSaveAsMP3);
            AppTheme.StyleSecondaryButton(btnCopyFile);
            AppTheme.StyleSecondaryButton(btnOpenFolder);
            AppTheme.ApplyTheme(this);
        }

        /// <summary>
        /// Each step depends on the one before it; any exception, including the wrapped ones, is
        /// shown once and the form closes instead of opening half-filled.
        /// </summary>
        private void DetailsSpeech_Load(object sender, EventArgs e)
        {
            try
            {
                AppTheme.ClampFormToWorkingArea(this, 24);
                LoadVoiceData();
                ValidateAudioFile();
                InitializeAudioPlayer();
                LoadDetails();
            }
            catch (Exception ex)
            {
                HandleError("Error loading details", ex);
                Close();
            }
        }

        /// <summary>
        /// Matches by comparing the voice Id's string form with the record's stored VoiceId string,
        /// taking the first match. A missing voice throws InvalidOperationException, which the
        /// catch below wraps, so the user sees "Failed to load voice data from database." followed
        /// by a Details line with "Voice information not found in database.".
        /// </summary>
        private void LoadVoiceData()
        {
            try
            {
                using (var context = new text2speechDbContext())
                {
                    voice = context.clVoices
                        .FirstOrDefault(x => x.Id.ToString() == selectedData.TextToSpeech_VoiceId);
                }

                if (voice == null)
                {
                    throw new InvalidOperationException("Voice information not found in database.");
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to load voice data from database.", ex);
            }
        }

        /// <summary>
        /// Throws FileNotFoundException directly, not wrapped, so HandleError shows the path
        /// message itself with no Details line.
        /// </summary>
        private void ValidateAudioFile()
        {
            if (string.IsNullOrEmpty(selectedData.TextToSpeech_WavFileFullPath))
            {
                throw new FileNotFoundException("Audio file path is empty.");
            }

            if (!File.Exists(selectedData.TextToSpeech_WavFileFullPath))
            {
                throw new FileNotFoundException($"Audio file not found at: {selectedData.TextToSpeech_WavFileFullPath}");
            }
        }

        /// <summary>
        /// The reader stays open after this call because playback later initialises the output
        /// device with this same instance.
        /// </summary>
        private void InitializeAudioPlayer()
        {
            try
            {
                audioFile = new AudioFileReader(selectedData.TextToSpeech_WavFileFullPath);
                audioDuration = audioFile.TotalTime;

                // Set total time display
                lblTotalTime.Text = FormatTime(audioDuration);
                lblCurrentTime.Text = "00:00";
                trackBarPosition.Value = 0;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to initialize audio player.", ex);
            }
        }

        /// <summary>
        /// A voice field that is null shows "N/A". The cost is printed with five decimals, e.g.
        /// 0.0123 becomes "$0.01230". The location label holds only the directory, which
        /// lblLocation_Click copies.
        /// </summary>
        private void LoadDetails()
        {
            try
            {
                var fileInfo = new FileInfo(selectedData.TextToSpeech_WavFileFullPath);

                lblName.Text = Path.GetFileName(selectedData.TextToSpeech_WavFileFullPath);
                lblSize.Text = FormatFileSize(fileInfo.Length);
                lblDuration.Text = FormatTime(audioDuration);
                lblSpeaker.Text = voice.DisplayName ?? "N/A";
                lblGender.Text = voice.Gender ?? "N/A";
                lblLanguage.Text = voice.PrimaryLang ?? "N/A";
                lblStyle.Text = voice.VoiceStyleNames ?? "N/A";
                lblCost.Text = $"${selectedData.ActCost:F5}";
                lblLocation.Text = Path.GetDirectoryName(selectedData.TextToSpeech_WavFileFullPath);
                txtOriginalText.Text = selectedData.OrigText ?? "";
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to load file details.", ex);
            }
        }

        /// <summary>
        /// Divides by 1024 until the value drops below 1024 or the unit reaches GB, so larger sizes
        /// stay in GB. For example, 1536000 bytes becomes 1500 KB and then 1.46 MB. The "0.##"
        /// format drops trailing zeros, so 2048 gives "2 KB".
        /// </summary>
        private string FormatFileSize(long bytes)
        {
            try
            {
                string[] sizes = { "B", "KB", "MB", "GB" };
                double len = bytes;
                int order = 0;
                while (len >= 1024 && order < sizes.Length - 1)
                {
                    order++;
                    len = len / 1024;
                }
                return $"{len:0.##} {sizes[order]}";
            }
            catch
            {
                return "Unknown";
            }
        }

        /// <summary>
        /// Uses TotalHours for the hour field, so lengths of a day or more fold into hours:
        /// 1h05m03s gives "01:05:03", and 25 hours gives "25:00:00". Anything under an hour shows
        /// only minutes and seconds, e.g. "05:03".
        /// </summary>
        private string FormatTime(TimeSpan time)
        {
            try
            {
                if (time.TotalHours >= 1)
                    return $"{(int)time.TotalHours:D2}:{time.Minutes:D2}:{time.Seconds:D2}";
                else
                    return $"{time.Minutes:D2}:{time.Seconds:D2}";
            }
            catch
            {
                return "00:00";
            }
        }

        // ========== Header Controls ==========
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnClose_MouseEnter(object sender, EventArgs e)
        {
            btnClose.BackColor = AppTheme.Error;
        }

        private void btnClose_MouseLeave(object sender, EventArgs e)
        {
            btnClose.BackColor = Color.Transparent;
        }

        // ========== Button Hover Effects ==========
        private void Button_MouseEnter(object sender, EventArgs e)
        {
            // Adds 20 to each color channel, capped at 255, so (0,120,215) becomes (20,140,235).
            // FromArgb with three values yields an opaque color.
            if (sender is Button btn && !isConverting)
            {
                btn.Cursor = Cursors.Hand;
                // Slightly lighten the color on hover
                Color currentColor = btn.BackColor;
                int r = Math.Min(255, currentColor.R + 20);
                int g = Math.Min(255, currentColor.G + 20);
                int b = Math.Min(255, currentColor.B + 20);
                btn.BackColor = Color.FromArgb(r, g, b);
            }
        }

        /// <summary>
        /// The restore colors are hard-coded per button here, so they must stay in step with the
        /// colors these buttons are given elsewhere; a button not listed keeps its lightened color.
        /// </summary>
        private void Button_MouseLeave(object sender, EventArgs e)
        {
            if (sender is Button btn && !isConverting)
            {
                btn.Cursor = Cursors.Default;
                // Restore original color
                if (btn == btnOpenFolder)
                    btn.BackColor = AppTheme.Surface;
                else if (btn == btnCopyFile)
                    btn.BackColor = AppTheme.Surface;
                else if (btn == btnPlayAudio)
                    btn.BackColor = AppTheme.Primary;
                else if (btn == btnSaveAsMP3)
                    btn.BackColor = AppTheme.Success;
            }
        }

        // ========== File Operations ==========
        private void btnOpenFolder_Click(object sender, EventArgs e)
        {
            try
            {
                if (!File.Exists(selectedData.TextToSpeech_WavFileFullPath))
                {
                    MessageBox.Show("Audio file no longer exists at the specified location.", "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // The /select switch opens the containing folder with the file highlighted; the
                // quotes keep paths with spaces intact.
                Process.Start("explorer.exe", $"/select,\"{selectedData.TextToSpeech_WavFileFullPath}\"");
            }
            catch (Exception ex)
            {
                HandleError("Error opening folder", ex);
            }
        }

        private void btnCopyFile_Click(object sender, EventArgs e)
        {
            try
            {
                if (!File.Exists(selectedData.TextToSpeech_WavFileFullPath))
                {
                    MessageBox.Show("Audio file no longer exists.", "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // SetFileDropList takes a StringCollection and places the file itself on the
                // clipboard, so it can be pasted in Explorer as a file rather than as text.
                var fileList = new System.Collections.Specialized.StringCollection();
                fileList.Add(selectedData.TextToSpeech_WavFileFullPath);
                Clipboard.SetFileDropList(fileList);
                MessageBox.Show("Audio file copied to clipboard!", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                HandleError("Error copying file", ex);
            }
        }

        /// <summary>
        /// Toggles play and pause. The first play creates the device, rewinds the shared reader,
        /// initialises the device with it and subscribes to PlaybackStopped exactly once. Later
        /// plays reuse the same device and rewind only when the reader sits at or past its end.
        /// Pause leaves the position where it is.
        /// </summary>
        private void btnPlayAudio_Click(object sender, EventArgs e)
        {
            try
            {
                if (waveOut != null && waveOut.PlaybackState == PlaybackState.Playing)
                {
                    waveOut.Pause();
                    timerPlayback.Stop();
                    btnPlayAudio.Text = "▶️ Play Audio";
                }
                else
                {
                    if (waveOut == null)
                    {
                        waveOut = new WaveOutEvent();
                        audioFile.Position = 0;
                        waveOut.Init(audioFile);
                        waveOut.PlaybackStopped += WaveOut_PlaybackStopped;
                    }
                    else if (audioFile.Position >= audioFile.Length)
                    {
                        audioFile.Position = 0;
                    }

                    waveOut.Play();
                    timerPlayback.Start();
                    btnPlayAudio.Text = "⏸️ Pause";
                }
            }
            catch (Exception ex)
            {
                HandleError("Error playing audio", ex);
            }
        }

        /// <summary>
        /// Touches controls, so when raised off the UI thread it re-invokes itself there and
        /// returns. After playback reaches the end, the reader stays at its end, and the next Play
        /// click rewinds it.
        /// </summary>
        private void WaveOut_PlaybackStopped(object sender, StoppedEventArgs e)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() => WaveOut_PlaybackStopped(sender, e)));
                    return;
                }

                timerPlayback.Stop();
                btnPlayAudio.Text = "▶️ Play Audio";

                if (e.Exception != null)
                {
                    HandleError("Playback error", e.Exception);
                }
            }
            catch (Exception ex)
            {
                HandleError("Error handling playback stop", ex);
            }
        }

        /// <summary>
        /// Maps elapsed time onto the 0–1000 bar: 30 s into a 120 s file gives 250. The Min clamp
        /// keeps an overshooting position from setting a value above Maximum, and the zero-length
        /// check avoids dividing by zero.
        /// </summary>
        private void timerPlayback_Tick(object sender, EventArgs e)
        {
            try
            {
                if (audioFile != null && waveOut != null && waveOut.PlaybackState == PlaybackState.Playing && !isUserSeeking)
                {
                    lblCurrentTime.Text = FormatTime(audioFile.CurrentTime);

                    // Update track bar without triggering scroll event
                    if (audioFile.TotalTime.TotalSeconds > 0)
                    {
                        int value = (int)((audioFile.CurrentTime.TotalSeconds / audioFile.TotalTime.TotalSeconds) * trackBarPosition.Maximum);
                        trackBarPosition.Value = Math.Min(value, trackBarPosition.Maximum);
                    }
                }
            }
            catch (Exception ex)
            {
                // Stops the timer first so one failure produces one message box instead of one per
                // tick.
                timerPlayback.Stop();
                HandleError("Error updating playback position", ex);
            }
        }

        /// <summary>
        /// Converts the bar value back to time: 500 of 1000 on a 90 s file seeks to 45 s. During a
        /// mouse drag, the flag defers the seek to MouseUp; keyboard changes seek at once.
        /// </summary>
        private void trackBarPosition_Scroll(object sender, EventArgs e)
        {
            try
            {
                if (audioFile != null && !isUserSeeking)
                {
                    double percentage = (double)trackBarPosition.Value / trackBarPosition.Maximum;
                    double newPosition = percentage * audioFile.TotalTime.TotalSeconds;
                    audioFile.CurrentTime = TimeSpan.FromSeconds(newPosition);
                    lblCurrentTime.Text = FormatTime(audioFile.CurrentTime);
                }
            }
            catch (Exception ex)
            {
                HandleError("Error seeking audio", ex);
            }
        }

        private void trackBarPosition_MouseDown(object sender, MouseEventArgs e)
        {
            isUserSeeking = true;
        }

        /// <summary>
        /// Applies the final thumb position once the mouse is released; the finally clears the flag
        /// even if the seek fails, so the timer resumes updating the bar.
        /// </summary>
        private void trackBarPosition_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (audioFile != null)
                {
                    double percentage = (double)trackBarPosition.Value / trackBarPosition.Maximum;
                    double newPosition = percentage * audioFile.TotalTime.TotalSeconds;
                    audioFile.CurrentTime = TimeSpan.FromSeconds(newPosition);
                    lblCurrentTime.Text = FormatTime(audioFile.CurrentTime);
                }
            }
            catch (Exception ex)
            {
                HandleError("Error setting audio position", ex);
            }
            finally
            {
                isUserSeeking = false;
            }
        }

        /// <summary>
        /// The default name is the WAV's base name with .mp3. The chosen extension is lower-cased
        /// and picks the converter, so a name typed under "All Files" with an unlisted extension
        /// reaches the NotSupportedException below.
        /// </summary>
        private async void btnSaveAsMP3_Click(object sender, EventArgs e)
        {
            if (isConverting)
            {
                MessageBox.Show("A conversion is already in progress. Please wait.", "Conversion In Progress",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            try
            {
                if (!File.Exists(selectedData.TextToSpeech_WavFileFullPath))
                {
                    MessageBox.Show("Source audio file no longer exists.", "File Not Found",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                string defaultFileName = Path.GetFileNameWithoutExtension(selectedData.TextToSpeech_WavFileFullPath) + ".mp3";

                using (var saveDialog = new SaveFileDialog())
                {
                    saveDialog.Filter = "MP3 Audio (*.mp3)|*.mp3|WAV Audio (*.wav)|*.wav|OGG Audio (*.ogg)|*.ogg|FLAC Audio (*.flac)|*.flac|All Files (*.*)|*.*";
                    saveDialog.FilterIndex = 1;
                    saveDialog.FileName = defaultFileName;
                    saveDialog.Title = "Export Audio File";
                    saveDialog.DefaultExt = "mp3";

                    if (saveDialog.ShowDialog() == DialogResult.OK)
                    {
                        string outputPath = saveDialog.FileName;
                        string extension = Path.GetExtension(outputPath).ToLower();

                        // Convert asynchronously
                        await ConvertAudioAsync(selectedData.TextToSpeech_WavFileFullPath, outputPath, extension);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError("Error exporting audio", ex);
            }
        }

        /// <summary>
        /// Sets the flag and disables the controls before the work moves to a thread-pool task.
        /// Exceptions from that task resurface at the await and are reported here, so the caller's
        /// catch only sees failures that happen before conversion starts.
        /// </summary>
        private async Task ConvertAudioAsync(string inputPath, string outputPath, string format)
        {
            isConverting = true;

            try
            {
                SetControlsEnabled(false);
                btnSaveAsMP3.Text = "⏳ Converting...";
                btnSaveAsMP3.BackColor = Color.Gray;
                Cursor = Cursors.WaitCursor;

                await Task.Run(() =>
                {
                    switch (format)
                    {
                        case ".mp3":
                            ConvertToMP3(inputPath, outputPath);
                            break;
                        case ".wav":
                            // Overwrite is allowed because the user has already picked this exact
                            // path in the save dialog.
                            File.Copy(inputPath, outputPath, true);
                            break;
                        case ".ogg":
                        case ".flac":
                            ConvertToFormat(inputPath, outputPath);
                            break;
                        default:
                            // Reached, for example, by ".txt" or by a file name with no extension.
                            throw new NotSupportedException($"Format {format} is not supported.");
                    }
                });

                MessageBox.Show($"Audio successfully exported to:\n{outputPath}", "Export Complete",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);

                var result = MessageBox.Show("Would you like to open the folder containing the exported file?",
                    "Export Complete", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    Process.Start("explorer.exe", $"/select,\"{outputPath}\"");
                }
            }
            catch (Exception ex)
            {
                HandleError("Error during audio conversion", ex);
            }
            finally
            {
                // Runs on success and failure alike, so the button text, color, cursor and enabled
                // state always return to their idle values.
                isConverting = false;
                SetControlsEnabled(true);
                btnSaveAsMP3.Text = "💾 Export as MP3";
                btnSaveAsMP3.BackColor = AppTheme.Success;
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Streams the whole file through the LAME writer at 128 kbps, using the reader's
        /// WaveFormat. Any failure is rewrapped, and HandleError shows the underlying cause as its
        /// Details line.
        /// </summary>
        private void ConvertToMP3(string inputPath, string outputPath)
        {
            try
            {
                using (var reader = new AudioFileReader(inputPath))
                {
                    using (var writer = new LameMP3FileWriter(outputPath, reader.WaveFormat, 128))
                    {
                        reader.CopyTo(writer);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to convert audio to MP3 format. Ensure NAudio.Lame is properly installed.", ex);
            }
        }

        private void ConvertToFormat(string inputPath, string outputPath)
        {
            try
            {
                // FFmpeg picks the OGG or FLAC encoder from the output extension.
                string ffmpegPath = TextToSpeech.Wpf.Views.DownloadVideoView.FindFFmpeg()
                    ?? throw new FileNotFoundException("FFmpeg was not found.");
                // The export already runs on a worker thread, so waiting here blocks no UI.
                string error = ucMediaConverter.ConvertWithFFmpeg(ffmpegPath, inputPath, "", outputPath).GetAwaiter().GetResult();
                // A non-null string from the converter is treated as its error text.
                if (error != null) throw new Exception(error);
            }
            catch (Exception ex)
            {
                throw new Exception($"Failed to convert audio to {Path.GetExtension(outputPath)} format.", ex);
            }
        }

        /// <summary>
        /// Marshals to the UI thread when needed. It disables the seek bar along with the buttons,
        /// so nothing moves the shared reader while an export runs.
        /// </summary>
        private void SetControlsEnabled(bool enabled)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() => SetControlsEnabled(enabled)));
                    return;
                }

                btnOpenFolder.Enabled = enabled;
                btnCopyFile.Enabled = enabled;
                btnPlayAudio.Enabled = enabled;
                btnSaveAsMP3.Enabled = enabled;
                trackBarPosition.Enabled = enabled;
            }
            catch (Exception)
            {
                // Ignore errors during control state updates
            }
        }

        /// <summary>
        /// GetDirectoryName can yield null or empty for a root path, and the check skips the copy
        /// in that case.
        /// </summary>
        private void lblLocation_Click(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(lblLocation.Text))
                {
                    Clipboard.SetText(lblLocation.Text);
                    MessageBox.Show("File path copied to clipboard!", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                HandleError("Error copying path", ex);
            }
        }

        /// <summary>
        /// Shows only one level of inner exception. For example, a wrapped voice-lookup failure
        /// shows the wrapper's message followed by the original reason under Details.
        /// </summary>
        private void HandleError(string message, Exception ex)
        {
            string errorMessage = $"{message}\n\nError: {ex.Message}";

            if (ex.InnerException != null)
            {
                errorMessage += $"\n\nDetails: {ex.InnerException.Message}";
            }

            MessageBox.Show(errorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Stops the timer before disposing so a late tick cannot read a disposed reader. It stops
        /// the device before disposing the reader it plays from. Calling base.OnFormClosing in the
        /// finally lets the close proceed even when cleanup throws.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            try
            {
                timerPlayback?.Stop();

                if (waveOut != null)
                {
                    waveOut.Stop();
                    waveOut.Dispose();
                    waveOut = null;
                }

                if (audioFile != null)
                {
                    audioFile.Dispose();
                    audioFile = null;
                }
            }
            catch (Exception)
            {
                // Ignore errors during cleanup
            }
            finally
            {
                base.OnFormClosing(e);
            }
        }
    }
}
