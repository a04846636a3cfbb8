/*
 * Lets the user pick an audio or video file, choose a target from TargetFormats and convert it by
 * running FFmpeg as a child process. Browse fills the read-only path box, and Convert reads it.
 * Convert checks the file, builds a timestamped output path and locks the buttons. It then awaits
 * ConvertWithFFmpeg, which returns null on success or a short error text. A failed run's output
 * file is deleted, and the finally block always unlocks the page. The format combo and
 * TargetFormats share one order, so the selected index picks the row.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TextToSpeech.Wpf.Views;

namespace TextToSpeech
{
    /// <summary>
    /// The "Media Convert / Audio &amp; Video" page. It converts an audio or video file to the
    /// chosen format with FFmpeg, found as DownloadVideoView finds it, and writes the result
    /// beside the source file.
    /// </summary>
    public class ucMediaConverter : UserControl
    {
        /// <summary>
        /// Target formats: the label shown, the output extension and the arguments placed between
        /// the input and the output. The codecs are FFmpeg's defaults for each container; audio
        /// targets drop any video stream, and MP3 uses the quality DownloadVideoView uses.
        /// </summary>
        private static readonly (string Label, string Extension, string Args)[] TargetFormats = new[]
        {
            ("MP3 (audio)", ".mp3", "-vn -codec:a libmp3lame -qscale:a 2"),
            ("WAV (audio)", ".wav", "-vn"),
            ("M4A (audio)", ".m4a", "-vn"),
            ("FLAC (audio)", ".flac", "-vn"),
            ("OGG (audio)", ".ogg", "-vn"),
            ("MP4 (video)", ".mp4", ""),
            ("MKV (video)", ".mkv", ""),
            ("MOV (video)", ".mov", ""),
            ("AVI (video)", ".avi", ""),
            ("WEBM (video)", ".webm", ""),
        };

        private readonly TextBox txtSourceFile;
        private readonly Button btnBrowse;
        private readonly ComboBox cmbFormat;
        private readonly Button btnConvert;
        private readonly ProgressBar pbBusy;
        private readonly Label lblStatus;

        #region --Constructor--

        /// <summary>
        /// Builds the page in code: the source file with Browse, the target format, Convert, a
        /// busy bar and a status line.
        /// </summary>
        public ucMediaConverter()
        {
            SuspendLayout();
            BackColor = AppTheme.Background;
            Margin = new Padding(0);
            Padding = new Padding(0);
            Name = "ucMediaConverter";
            Size = new Size(1100, 720);

            var lblTitle = new Label { Text = "Convert an audio or video file", AutoSize = true, Font = AppTheme.FontHeading, ForeColor = AppTheme.TextPrimary, Location = new Point(24, 16) };
            var lblHint = new Label { Text = "Pick a file and the format to convert it to. The converted file is saved next to the original.", AutoSize = true, Font = AppTheme.FontBody, ForeColor = AppTheme.TextSecondary, Location = new Point(24, 46) };

            var lblSource = new Label { Text = "File", AutoSize = true, Location = new Point(24, 86) };
            AppTheme.StyleLabel(lblSource);
            // Read-only, so the path comes only from the Browse dialog; Convert still checks that
            // it exists, since the file can be moved or deleted after it is picked.
            txtSourceFile = new TextBox { ReadOnly = true, Location = new Point(140, 82), Width = 480 };
            AppTheme.StyleTextBox(txtSourceFile);
            btnBrowse = new Button { Text = "Browse...", Location = new Point(632, 76), Width = 120 };
            AppTheme.StyleSecondaryButton(btnBrowse);
            btnBrowse.Click += btnBrowse_Click;

            var lblFormat = new Label { Text = "Convert to", AutoSize = true, Location = new Point(24, 132) };
            AppTheme.StyleLabel(lblFormat);
            cmbFormat = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(140, 128), Width = 200 };
            AppTheme.StyleComboBox(cmbFormat);
            // The items are added in TargetFormats order, so btnConvert_Click can index the array
            // with SelectedIndex; reordering one without the other would pick the wrong format.
            cmbFormat.Items.AddRange(TargetFormats.Select(f => (object)f.Label).ToArray());
            // Selecting the first entry here, with DropDownList forbidding typed text, keeps
            // SelectedIndex inside TargetFormats when Convert is clicked.
            cmbFormat.SelectedIndex = 0;

            btnConvert = new Button { Text = "Convert", Location = new Point(140, 172), Width = 160 };
            AppTheme.StylePrimaryButton(btnConvert);
            btnConvert.Click += btnConvert_Click;

            // Marquee shows activity without a percentage, because FFmpeg's progress is not read;
            // it stays hidden until a conversion starts.
            pbBusy = new ProgressBar { Style = ProgressBarStyle.Marquee, Location = new Point(140, 222), Width = 480, Height = 8, Visible = false };

            // A width limit with height 0 lets the auto-sized label wrap long paths and FFmpeg
            // messages onto more lines instead of running off the page.
            lblStatus = new Label { AutoSize = true, Location = new Point(140, 242), MaximumSize = new Size(760, 0) };
            AppTheme.StyleStatusLabel(lblStatus, "", AppTheme.TextSecondary);

            Controls.AddRange(new Control[] { lblTitle, lblHint, lblSource, txtSourceFile, btnBrowse, lblFormat, cmbFormat, btnConvert, pbBusy, lblStatus });
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region --Events--

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (var dlg = new OpenFileDialog())
            {
                dlg.Title = "Select an audio or video file";
                dlg.Filter = "Media files|*.mp3;*.wav;*.m4a;*.aac;*.flac;*.ogg;*.wma;*.mp4;*.mkv;*.avi;*.mov;*.wmv;*.webm;*.flv;*.m4v|All files|*.*";
                if (dlg.ShowDialog() != DialogResult.OK) return;
                txtSourceFile.Text = dlg.FileName;
                // Clears the previous result so the status line never describes an earlier file.
                AppTheme.StyleStatusLabel(lblStatus, "", AppTheme.TextSecondary);
            }
        }

        /// <summary>
        /// Converts the picked file with FFmpeg into "name_yyyyMMdd_HHmmss.ext" beside it and
        /// reports the output path, or why it failed.
        /// </summary>
        private async void btnConvert_Click(object sender, EventArgs e)
        {
            string source = txtSourceFile.Text;
            if (string.IsNullOrEmpty(source) || !File.Exists(source))
            {
                AppTheme.StyleStatusLabel(lblStatus, "Select an audio or video file first.", AppTheme.Warning);
                return;
            }

            var target = TargetFormats[cmbFormat.SelectedIndex];
            // For C:\clips\talk.mov with MP3 chosen, the output is
            // C:\clips\talk_<yyyyMMdd_HHmmss>.mp3. Two conversions of the same file in the same
            // second get the same name, and -y lets the later one replace the earlier.
            string output = Path.Combine(Path.GetDirectoryName(source),
                $"{Path.GetFileNameWithoutExtension(source)}_{DateTime.Now:yyyyMMdd_HHmmss}{target.Extension}");

            // Locking Browse and Convert during the await stops a second run or a source change
            // midway; finally unlocks them on every path, including the early return below.
            btnConvert.Enabled = false;
            btnBrowse.Enabled = false;
            pbBusy.Visible = true;
            AppTheme.StyleStatusLabel(lblStatus, "Converting...", AppTheme.Primary);
            try
            {
                string ffmpegPath = DownloadVideoView.FindFFmpeg();
                if (ffmpegPath == null)
                {
                    AppTheme.StyleStatusLabel(lblStatus, "FFmpeg was not found. Put ffmpeg.exe next to the app, in "
                        + "%LOCALAPPDATA%\\KaizenSpeechStudio\\ffmpeg, or on the PATH.", AppTheme.Error);
                    return;
                }

                string error = await ConvertWithFFmpeg(ffmpegPath, source, target.Args, output);
                if (error == null)
                {
                    StaticCl.logger?.Info("Media converted to: " + output);
                    AppTheme.StyleStatusLabel(lblStatus, "Converted: " + output, AppTheme.Success);
                }
                else
                {
                    // Only the error branch deletes, removing a partial or empty file; a failed
                    // delete is ignored so the status still shows FFmpeg's own error.
                    try { if (File.Exists(output)) File.Delete(output); } catch { }
                    AppTheme.StyleStatusLabel(lblStatus, "Conversion failed: " + error, AppTheme.Error);
                }
            }
            catch (Exception ex)
            {
                // Reached when the process cannot be started or an exception is raised while it
                // runs.
                StaticCl.logger?.Error("Media conversion error: " + ex.Message);
                AppTheme.StyleStatusLabel(lblStatus, "Conversion failed: " + ex.Message, AppTheme.Error);
            }
            finally
            {
                pbBusy.Visible = false;
                btnConvert.Enabled = true;
                btnBrowse.Enabled = true;
            }
        }

        #endregion

        #region --FFmpeg--

        /// <summary>
        /// Runs "ffmpeg -i input [args] -y output". Returns null on success, otherwise the last
        /// line FFmpeg wrote to stderr (the whole stderr is logged).
        /// </summary>
        internal static async Task<string> ConvertWithFFmpeg(string ffmpegPath, string inputPath, string args, string outputPath)
        {
            // Shell execute must be off to redirect stderr; ArgumentList quotes each entry, so
            // paths with spaces reach FFmpeg as single arguments.
            var psi = new System.Diagnostics.ProcessStartInfo(ffmpegPath)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = false,
                RedirectStandardError = true
            };
            psi.ArgumentList.Add("-i");
            psi.ArgumentList.Add(inputPath);
            // The table's args are split on spaces, so no argument in it may contain a space; an
            // empty string, as for the video targets, adds nothing.
            foreach (var arg in args.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                psi.ArgumentList.Add(arg);
            // -y replaces an existing output file without FFmpeg asking first.
            psi.ArgumentList.Add("-y");
            psi.ArgumentList.Add(outputPath);

            using (var process = new System.Diagnostics.Process { StartInfo = psi })
            {
                process.Start();
                // Reading stderr starts before the wait: FFmpeg logs heavily to stderr, and an
                // unread, full pipe would block it so that it never exits.
                var stderrTask = process.StandardError.ReadToEndAsync();
                await process.WaitForExitAsync();
                string stderr = await stderrTask;

                if (process.ExitCode != 0)
                {
                    StaticCl.logger?.Error($"FFmpeg conversion failed (exit {process.ExitCode}): {stderr}");
                    // The last non-empty, trimmed stderr line usually carries FFmpeg's error; with
                    // no stderr at all, the exit-code message is returned instead.
                    string lastLine = stderr.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).LastOrDefault();
                    return lastLine ?? $"FFmpeg exited with code {process.ExitCode}.";
                }
                // Exit code 0 is not taken alone as success: a missing or zero-length output
                // counts as failure, which makes the caller delete it.
                if (!File.Exists(outputPath) || new FileInfo(outputPath).Length == 0)
                {
                    return "FFmpeg wrote no output.";
                }
                return null;
            }
        }

        #endregion
    }
}
