/*
 * Shows one saved speech record's audio file and its details, lets the user play, pause and seek
 * it, and exports it to other audio formats. Window_Loaded runs four steps in a fixed order: look
 * up the voice, check the file, open the reader, then fill the labels, because LoadDetails reads
 * the duration that the reader sets. Any failure in these steps shows an error and closes the
 * window. One reader and one output device are shared by the play button, the 200 ms timer and the
 * slider handlers, and Window_Closing stops and disposes both. Export runs the conversion on a
 * worker thread, and the _isConverting flag turns away a second export click while one is running.
 */
using System;
using Microsoft.Win32;
using NAudio.Lame;
using NAudio.Wave;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TextToSpeech.Wpf.Localization;

namespace TextToSpeech.Wpf.Windows;

public partial class DetailsSpeechWindow : Window
{
    private readonly BalanceSheet  _data;
    /// <summary>
    /// Stays null when no voice row matches, and the voice labels then show "N/A".
    /// </summary>
    private          clVoices?     _voice;
    /// <summary>
    /// Created on the first Play and reused afterwards, so pausing and resuming keep the same
    /// device and position.
    /// </summary>
    private          WaveOutEvent? _waveOut;
    /// <summary>
    /// Opened once while loading and kept open for the window's lifetime; playback, the timer and
    /// seeking all read or move its position.
    /// </summary>
    private          AudioFileReader? _audioFile;
    private readonly DispatcherTimer _positionTimer;
    private          TimeSpan        _duration   = TimeSpan.Zero;
    /// <summary>
    /// True from mouse down to mouse up on the slider, so the timer stops overwriting the value
    /// being dragged and ValueChanged shows the target time instead.
    /// </summary>
    private          bool            _userSeeking;
    private          bool            _isConverting;

    public DetailsSpeechWindow(BalanceSheet data)
    {
        InitializeComponent();
        _data = data;
        // Polls the playback position five times a second; it runs only while audio is playing.
        _positionTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
        _positionTimer.Tick += PositionTimer_Tick;
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            // The order matters: LoadDetails shows _duration, which InitializeAudioPlayer sets.
            LoadVoiceData();
            ValidateAudioFile();
            InitializeAudioPlayer();
            LoadDetails();
        }
        catch (Exception ex)
        {
            HandleError(L.Get("L4_ErrorLoadingDetails"), ex);
            // Closing here still raises Window_Closing, which disposes a reader if one was opened
            // before the failure.
            Close();
        }
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        try
        {
            _positionTimer.Stop();
            // Each call has its own catch, so a failing Stop still lets Dispose run and the field
            // is still cleared.
            if (_waveOut != null) { try { _waveOut.Stop(); } catch { } try { _waveOut.Dispose(); } catch { } _waveOut = null; }
            if (_audioFile != null) { try { _audioFile.Dispose(); } catch { } _audioFile = null; }
        }
        catch (Exception) { }
    }

    private void LoadVoiceData()
    {
        using var db = new text2speechDbContext();
        // Compares the id's string form with the stored string id; FirstOrDefault yields null when
        // nothing matches.
        _voice = db.clVoices.FirstOrDefault(v => v.Id.ToString() == _data.TextToSpeech_VoiceId);
    }

    private void ValidateAudioFile()
    {
        // Throwing sends control to Window_Loaded's catch, which reports the message and closes
        // the window before any reader is opened.
        if (string.IsNullOrEmpty(_data.TextToSpeech_WavFileFullPath))
            throw new FileNotFoundException("Audio file path is empty.");
        if (!File.Exists(_data.TextToSpeech_WavFileFullPath))
            throw new FileNotFoundException($"Audio file not found at: {_data.TextToSpeech_WavFileFullPath}");
    }

    private void InitializeAudioPlayer()
    {
        _audioFile     = new AudioFileReader(_data.TextToSpeech_WavFileFullPath);
        _duration      = _audioFile.TotalTime;
        LblTotalTime.Text   = FormatTime(_duration);
        LblCurrentTime.Text = "00:00";
        SliderPosition.Value = 0;
    }

    private void LoadDetails()
    {
        var fileInfo     = new FileInfo(_data.TextToSpeech_WavFileFullPath);
        LblName.Text     = Path.GetFileName(_data.TextToSpeech_WavFileFullPath);
        LblSize.Text     = FormatFileSize(fileInfo.Length);
        LblDuration.Text = FormatTime(_duration);
        LblSpeaker.Text  = _voice?.DisplayName    ?? "N/A";
        LblGender.Text   = _voice?.Gender         ?? "N/A";
        LblLanguage.Text = _voice?.PrimaryLang    ?? "N/A";
        LblStyle.Text    = _voice?.VoiceStyleNames ?? "N/A";
        // Five decimals, so a cost of 0.0012 shows as "$0.00120".
        LblCost.Text     = $"${_data.ActCost:F5}";
        LblLocation.Text = Path.GetDirectoryName(_data.TextToSpeech_WavFileFullPath);
        TxtOriginalText.Text = _data.OrigText ?? "";
    }

    /// <summary>
    /// Divides by 1024 until the value is under 1024 or the unit reaches GB. For example, 1536
    /// bytes gives "1.5 KB", 5,000,000 bytes gives 4.77 after two divisions and shows "4.77 MB",
    /// and 2 TB stays at "2048 GB".
    /// </summary>
    private static string FormatFileSize(long bytes)
    {
        string[] sizes = { "B", "KB", "MB", "GB" };
        double len = bytes;
        int order = 0;
        while (len >= 1024 && order < sizes.Length - 1) { order++; len /= 1024; }
        return $"{len:0.##} {sizes[order]}";
    }

    /// <summary>
    /// The hours field appears only from one hour up and uses total hours, so 75 s shows "01:15",
    /// 3725 s shows "01:02:05" and 25 h shows "25:00:00".
    /// </summary>
    private static string FormatTime(TimeSpan t) =>
        t.TotalHours >= 1 ? $"{(int)t.TotalHours:D2}:{t.Minutes:D2}:{t.Seconds:D2}"
                          : $"{t.Minutes:D2}:{t.Seconds:D2}";

    private void BtnPlay_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (_audioFile == null) return;
            if (_waveOut != null && _waveOut.PlaybackState == PlaybackState.Playing)
            {
                _waveOut.Pause();
                _positionTimer.Stop();
                BtnPlay.Content = "▶️  Play Audio";
            }
            else
            {
                // On the first play the device is created, the reader is rewound and bound to it.
                // Dispatcher.Invoke runs the stop handler's UI reset on the UI thread, whichever
                // thread raises the event.
                if (_waveOut == null)
                {
                    _waveOut = new WaveOutEvent();
                    _audioFile.Position = 0;
                    _waveOut.Init(_audioFile);
                    _waveOut.PlaybackStopped += (_, _) => Dispatcher.Invoke(() =>
                    {
                        _positionTimer.Stop();
                        BtnPlay.Content = "▶️  Play Audio";
                    });
                }
                else if (_audioFile.Position >= _audioFile.Length)
                {
                    _audioFile.Position = 0;
                }
                _waveOut.Play();
                _positionTimer.Start();
                BtnPlay.Content = "⏸️  Pause";
            }
        }
        catch (Exception ex) { HandleError(L.Get("L4_ErrorPlayingAudio"), ex); }
    }

    private void PositionTimer_Tick(object? sender, EventArgs e)
    {
        try
        {
            // Skips updating while paused or while the user drags, so the thumb does not jump
            // under the mouse.
            if (_audioFile == null || _waveOut == null || _waveOut.PlaybackState != PlaybackState.Playing || _userSeeking) return;
            LblCurrentTime.Text = FormatTime(_audioFile.CurrentTime);
            if (_audioFile.TotalTime.TotalSeconds > 0)
            {
                // The slider runs from 0 to 100 percent, so 30 s into a 120 s file gives 25.
                // Math.Min caps any overshoot at 100.
                double pct = _audioFile.CurrentTime.TotalSeconds / _audioFile.TotalTime.TotalSeconds * 100;
                SliderPosition.Value = Math.Min(pct, 100);
            }
        }
        catch (Exception) { _positionTimer.Stop(); }
    }

    /// <summary>
    /// Preview fires before the slider handles the click, so the flag is already set when the click
    /// changes the value.
    /// </summary>
    private void SliderPosition_PreviewMouseDown(object sender, MouseButtonEventArgs e) => _userSeeking = true;

    /// <summary>
    /// The reader seeks only on mouse up. The finally block clears the seeking flag even when
    /// seeking throws, so the timer resumes updating.
    /// </summary>
    private void SliderPosition_PreviewMouseUp(object sender, MouseButtonEventArgs e)
    {
        try
        {
            if (_audioFile != null)
            {
                // Maps percent back to time: 25 on a 120 s file seeks to 30 s.
                double seconds = SliderPosition.Value / 100.0 * _audioFile.TotalTime.TotalSeconds;
                _audioFile.CurrentTime = TimeSpan.FromSeconds(seconds);
                LblCurrentTime.Text    = FormatTime(_audioFile.CurrentTime);
            }
        }
        catch (Exception ex) { HandleError(L.Get("L4_ErrorSettingPosition"), ex); }
        finally { _userSeeking = false; }
    }

    private void SliderPosition_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        // Only the label changes during a drag. The zero-length guard keeps the time finite.
        if (_userSeeking && _audioFile != null && _audioFile.TotalTime.TotalSeconds > 0)
        {
            double seconds = SliderPosition.Value / 100.0 * _audioFile.TotalTime.TotalSeconds;
            LblCurrentTime.Text = FormatTime(TimeSpan.FromSeconds(seconds));
        }
    }

    private void BtnOpenFolder_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (!File.Exists(_data.TextToSpeech_WavFileFullPath))
            { System.Windows.MessageBox.Show(L.Get("Msg_AudioNotExistsAtLoc"), L.Get("Msg_FileNotFoundTitle"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning); return; }
            // The /select switch opens Explorer with the file highlighted. The quotes keep paths
            // that contain spaces in one argument.
            System.Diagnostics.Process.Start("explorer.exe", $"/select,\"{_data.TextToSpeech_WavFileFullPath}\"");
        }
        catch (Exception ex) { HandleError(L.Get("L4_ErrorOpeningFolder"), ex); }
    }

    private void BtnCopyFile_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (!File.Exists(_data.TextToSpeech_WavFileFullPath))
            { System.Windows.MessageBox.Show(L.Get("Msg_AudioNotExists"), L.Get("Msg_FileNotFoundTitle"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning); return; }
            // A file drop list puts the file itself, not its path text, on the clipboard, so it
            // can be pasted in Explorer.
            var files = new System.Collections.Specialized.StringCollection { _data.TextToSpeech_WavFileFullPath };
            System.Windows.Clipboard.SetFileDropList(files);
            System.Windows.MessageBox.Show(L.Get("Msg_AudioCopied"), L.Get("Common_Success"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
        }
        catch (Exception ex) { HandleError(L.Get("L4_ErrorCopyingFile"), ex); }
    }

    private async void BtnExport_Click(object sender, RoutedEventArgs e)
    {
        // Rejects a second export while a conversion is still running.
        if (_isConverting) { System.Windows.MessageBox.Show(L.Get("Msg_ConvInProgress"), L.Get("Msg_OpInProgressTitle"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information); return; }

        try
        {
            if (!File.Exists(_data.TextToSpeech_WavFileFullPath))
            { System.Windows.MessageBox.Show(L.Get("Msg_SourceAudioNotExists"), L.Get("Msg_FileNotFoundTitle"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning); return; }

            string defaultName = Path.GetFileNameWithoutExtension(_data.TextToSpeech_WavFileFullPath) + ".mp3";
            var sfd = new Microsoft.Win32.SaveFileDialog
            {
                Filter      = "MP3 Audio (*.mp3)|*.mp3|WAV Audio (*.wav)|*.wav|OGG Audio (*.ogg)|*.ogg|FLAC Audio (*.flac)|*.flac|All Files (*.*)|*.*",
                FilterIndex = 1,
                FileName    = defaultName,
                Title       = "Export Audio File",
                DefaultExt  = "mp3"
            };

            if (sfd.ShowDialog() != true) return;

            string outPath = sfd.FileName;
            // The lowercased extension of the chosen name selects the converter. Any other
            // extension, for example through "All Files", reaches the default case and throws
            // NotSupportedException, which is reported as a conversion error.
            string ext     = Path.GetExtension(outPath).ToLowerInvariant();
            await ConvertAudioAsync(_data.TextToSpeech_WavFileFullPath, outPath, ext);
        }
        catch (Exception ex) { HandleError(L.Get("L4_ErrorExportingAudio"), ex); }
    }

    private async Task ConvertAudioAsync(string inputPath, string outputPath, string format)
    {
        _isConverting     = true;

        try
        {
            BtnExport.IsEnabled = false;
            BtnExport.Content   = "⏳ Converting...";
            Cursor              = System.Windows.Input.Cursors.Wait;

            // Conversion runs on a worker thread. The code after the await resumes on the UI
            // thread, so the message boxes and button resets are safe there.
            await Task.Run(() =>
            {
                switch (format)
                {
                    case ".mp3":  ConvertToMp3(inputPath, outputPath);            break;
                    // WAV output is a plain copy of the source, replacing any existing file.
                    case ".wav":  File.Copy(inputPath, outputPath, overwrite: true); break;
                    case ".ogg":
                    case ".flac": ConvertToFormat(inputPath, outputPath);          break;
                    default: throw new NotSupportedException($"Format {format} is not supported.");
                }
            });

            System.Windows.MessageBox.Show($"{L.Get("L4_AudioExportedTo")}\n{outputPath}",
                L.Get("Msg_ExportComplete"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);

            var open = System.Windows.MessageBox.Show(L.Get("Msg_OpenExportFolder"), L.Get("Msg_ExportComplete"),
                           System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
            if (open == System.Windows.MessageBoxResult.Yes)
                System.Diagnostics.Process.Start("explorer.exe", $"/select,\"{outputPath}\"");
        }
        catch (Exception ex) { HandleError(L.Get("L4_ErrorDuringConversion"), ex); }
        finally
        {
            // Runs on success and failure alike, so the flag, the button and the cursor are always
            // restored.
            _isConverting     = false;
            BtnExport.IsEnabled = true;
            BtnExport.Content   = "💾  Export as MP3";
            Cursor              = System.Windows.Input.Cursors.Arrow;
        }
    }

    private static void ConvertToMp3(string inputPath, string outputPath)
    {
        try
        {
            using var reader = new AudioFileReader(inputPath);
            // Encodes at 128 kbps in the reader's format. Disposing the writer at the end of the
            // scope finishes the MP3 file.
            using var writer = new LameMP3FileWriter(outputPath, reader.WaveFormat, 128);
            reader.CopyTo(writer);
        }
        catch (Exception ex)
        { throw new Exception("Failed to convert audio to MP3 format. Ensure NAudio.Lame is properly installed.", ex); }
    }

    private static void ConvertToFormat(string inputPath, string outputPath)
    {
        try
        {
            // FFmpeg picks the OGG or FLAC encoder from the output extension.
            string ffmpegPath = TextToSpeech.Wpf.Views.DownloadVideoView.FindFFmpeg()
                ?? throw new FileNotFoundException("FFmpeg was not found.");
            // The export already runs on a worker thread, so waiting here blocks no UI.
            string error = ucMediaConverter.ConvertWithFFmpeg(ffmpegPath, inputPath, "", outputPath).GetAwaiter().GetResult();
            // A null result means the conversion succeeded. Any returned text becomes the
            // exception message.
            if (error != null) throw new Exception(error);
        }
        catch (Exception ex)
        { throw new Exception($"Failed to convert audio to {Path.GetExtension(outputPath)} format.", ex); }
    }

    private void LblLocation_Click(object sender, MouseButtonEventArgs e)
    {
        try
        {
            // Copies the folder path that LoadDetails put in the label.
            if (!string.IsNullOrEmpty(LblLocation.Text))
            { System.Windows.Clipboard.SetText(LblLocation.Text); System.Windows.MessageBox.Show(L.Get("Msg_PathCopied"), L.Get("Common_Success"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information); }
        }
        catch (Exception ex) { HandleError(L.Get("L4_ErrorCopyingPath"), ex); }
    }

    private void HandleError(string message, Exception ex)
    {
        // Only one level of inner exception is shown. For example, a failed MP3 export shows the
        // wrapper message and the underlying NAudio message below it.
        string details = ex.InnerException != null
            ? $"{message}\n\n{L.Get("L4_ErrorPrefix")} {ex.Message}\n\n{L.Get("L4_DetailsPrefix")} {ex.InnerException.Message}"
            : $"{message}\n\n{L.Get("L4_ErrorPrefix")} {ex.Message}";
        System.Windows.MessageBox.Show(details, L.Get("Common_Error"), MessageBoxButton.OK, MessageBoxImage.Error);
    }

    /// <summary>
    /// Close raises Window_Closing, which releases the audio device and the reader.
    /// </summary>
    private void BtnClose_Click(object sender, RoutedEventArgs e) => Close();
}
