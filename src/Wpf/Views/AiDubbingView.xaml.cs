/*
 * Runs a four-step video dubbing job against the Azure Speech video translation REST service from
 * a WPF view. The chosen file is uploaded to Blob storage and shared through a read-only SAS link,
 * a translation is created from that link and polled until it ends, an iteration is created and
 * polled, and the result is downloaded next to the source file. BtnTranslate_Click checks the
 * inputs and the user's settings, copies the Azure credentials into fields, and hands off to
 * StartTranslationProcessAsync. That method runs the steps in order because each one needs
 * identifiers from the step before it. The step methods run on thread-pool threads and report
 * through helpers that marshal onto the dispatcher, while a one-second DispatcherTimer rewrites
 * step labels from per-phase stopwatches. A shared CancellationTokenSource lets the Cancel button
 * stop any step, and the result buttons and inline player work on the downloaded file afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Blobs.Specialized;
using Azure.Storage.Sas;
using Microsoft.Win32;

namespace TextToSpeech.Wpf.Views
{
    /// <summary>
    /// Interaction logic for AiDubbingView — "Video Translation" via Azure Speech Service:
    /// upload to Blob -> start video translation -> poll status -> create iteration -> poll -> download.
    /// </summary>
    public partial class AiDubbingView : UserControl
    {
        /// <summary>
        /// Interpolated into the host of every Speech request in this class, so the translation,
        /// both polls, the iteration and the download all go to the same regional endpoint, and the
        /// user's Speech key has to work against that region's host.
        /// </summary>
        private const string Region = "eastus";

        /// <summary>
        /// Set by the file picker and read by the translate checks, the upload, the output naming
        /// and the history entry; an empty string means no file has been chosen yet.
        /// </summary>
        private string _selectedFilePath = "";
        /// <summary>
        /// Set only after a run has fully downloaded its output; the copy-path, open-file and
        /// open-folder buttons all check it before acting.
        /// </summary>
        private string _downloadedFilePath = "";
        /// <summary>
        /// Stays 0 when the duration could not be read, and that 0 is what gets stored in the dub
        /// history.
        /// </summary>
        private double _selectedFileDurationSeconds = 0;
        /// <summary>
        /// Replaced with a new source at the start of each run and cancelled by BtnCancel_Click; it
        /// is null until the first run starts.
        /// </summary>
        private CancellationTokenSource? _cts;

        /// <summary>
        /// Filled from the user's settings on each Translate click, before the pipeline starts, and
        /// then read by the upload and HTTP step methods on background threads.
        /// </summary>
        private string _blobConnectionString = "";
        private string _blobContainerName = "";
        private string _subscriptionKey = "";

        /// <summary>
        /// The whole-run stopwatch plus one per phase. The timer shows the elapsed time of
        /// whichever is running, and StampCancelStopwatches uses IsRunning to find the phase that
        /// was interrupted.
        /// </summary>
        private readonly Stopwatch _globalStopwatch = new Stopwatch();
        private readonly Stopwatch _uploadStopwatch = new Stopwatch();
        private readonly Stopwatch _translationStopwatch = new Stopwatch();
        private readonly Stopwatch _iterationStopwatch = new Stopwatch();
        private readonly Stopwatch _downloadStopwatch = new Stopwatch();
        /// <summary>
        /// Created in the constructor and started only by StartProgressTracking, so it is idle
        /// between runs.
        /// </summary>
        private readonly DispatcherTimer _progressTimer;

        /// <summary>
        /// _isProcessing blocks a second run while one is active, and _loaded makes View_Loaded do
        /// its work once per instance.
        /// </summary>
        private bool _isProcessing;
        private bool _loaded;

        public AiDubbingView()
        {
            StaticCl.NavLog("AiDubbingView CTOR ENTER");
            InitializeComponent();
            StaticCl.NavLog("AiDubbingView CTOR: InitializeComponent done");

            // DispatcherTimer ticks run on the UI thread, so UpdateProgressUI can write to labels
            // without marshalling.
            _progressTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _progressTimer.Tick += (_, _) => UpdateProgressUI();

            StaticCl.NavLog("AiDubbingView CTOR EXIT");
        }

        #region Init / Languages

        /// <summary>
        /// Loaded can fire again when the control leaves and re-enters the visual tree, so the
        /// _loaded flag fills the language lists and sets the default selections only once. Any
        /// failure goes through HandleException instead of escaping the event handler.
        /// </summary>
        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            if (_loaded) return;
            _loaded = true;

            StaticCl.NavLog("AiDubbingView.View_Loaded ENTER");
            try
            {
                LoadLanguages();
                StaticCl.NavLog("AiDubbingView: LoadLanguages done");

                // Index 0 is the placeholder item built from the "Select" entry, so a fresh view
                // starts with no real language chosen, and the SelectedIndex <= 0 checks in the
                // translate handler fail until the user picks one.
                if (CmbSourceLang.Items.Count > 0) CmbSourceLang.SelectedIndex = 0;
                if (CmbTargetLang.Items.Count > 0) CmbTargetLang.SelectedIndex = 0;

                LogMessage(TextToSpeech.Wpf.Localization.L.Get("DubLog_AppReady"));
            }
            catch (Exception ex)
            {
                HandleException("Error loading control", ex);
            }
            StaticCl.NavLog("AiDubbingView.View_Loaded EXIT");
        }

        /// <summary>
        /// Builds both locale pickers from a table that maps a language name to its native name and
        /// the locales offered for it. Each locale becomes its own item, so one language can appear
        /// many times; the "French" entry, for example, yields four items such as "French
        /// (Français) - fr-CA". The "Select" entry, listed first, yields one item with an empty
        /// locale whose display text is "Select () - ".
        /// </summary>
        private void LoadLanguages()
        {
            var languages = new Dictionary<string, (string NativeName, string[] Locales)>
            {
                { "Select", ("", new[]{""} ) },
                { "Afrikaans", ("Afrikaans", new[]{ "af-ZA" }) },
                { "Albanian", ("Shqip", new[]{ "sq-AL" }) },
                { "Amharic", ("አማርኛ", new[]{ "am-ET" }) },
                { "Arabic", ("العربية", new[]{ "ar-AE", "ar-BH", "ar-DZ", "ar-EG", "ar-IL", "ar-IQ", "ar-JO", "ar-KW", "ar-LB", "ar-LY", "ar-MA", "ar-OM", "ar-PS", "ar-QA", "ar-SA", "ar-SY", "ar-TN", "ar-YE" }) },
                { "Armenian", ("Հայերեն", new[]{ "hy-AM" }) },
                { "Assamese", ("অসমীয়া", new[]{ "as-IN" }) },
                { "Azerbaijani", ("Azərbaycan", new[]{ "az-AZ" }) },
                { "Bengali", ("বাংলা", new[]{ "bn-IN" }) },
                { "Bulgarian", ("Български", new[]{ "bg-BG" }) },
                { "Catalan", ("Català", new[]{ "ca-ES" }) },
                { "Chinese", ("中文", new[]{ "wuu-CN", "yue-CN", "zh-CN", "zh-CN-shandong", "zh-CN-sichuan", "zh-HK", "zh-TW" }) },
                { "Croatian", ("Hrvatski", new[]{ "hr-HR" }) },
                { "Czech", ("Čeština", new[]{ "cs-CZ" }) },
                { "Danish", ("Dansk", new[]{ "da-DK" }) },
                { "Dutch", ("Nederlands", new[]{ "nl-BE", "nl-NL" }) },
                { "English", ("English", new[]{ "en-AU", "en-CA", "en-GB", "en-GH", "en-HK", "en-IE", "en-IN", "en-KE", "en-NG", "en-NZ", "en-PH", "en-SG", "en-TZ", "en-US", "en-ZA" }) },
                { "Estonian", ("Eesti", new[]{ "et-EE" }) },
                { "Filipino", ("Filipino", new[]{ "fil-PH" }) },
                { "Finnish", ("Suomi", new[]{ "fi-FI" }) },
                { "French", ("Français", new[]{ "fr-BE", "fr-CA", "fr-CH", "fr-FR" }) },
                { "Galician", ("Galego", new[]{ "gl-ES" }) },
                { "Georgian", ("ქართული", new[]{ "ka-GE" }) },
                { "German", ("Deutsch", new[]{ "de-AT", "de-CH", "de-DE" }) },
                { "Greek", ("Ελληνικά", new[]{ "el-GR" }) },
                { "Gujarati", ("ગુજરાતી", new[]{ "gu-IN" }) },
                { "Hebrew", ("עברית", new[]{ "he-IL" }) },
                { "Hindi", ("हिन्दी", new[]{ "hi-IN" }) },
                { "Hungarian", ("Magyar", new[]{ "hu-HU" }) },
                { "Icelandic", ("Íslenska", new[]{ "is-IS" }) },
                { "Indonesian", ("Bahasa Indonesia", new[]{ "id-ID" }) },
                { "Irish", ("Gaeilge", new[]{ "ga-IE" }) },
                { "Italian", ("Italiano", new[]{ "it-CH", "it-IT" }) },
                { "Japanese", ("日本語", new[]{ "ja-JP" }) },
                { "Javanese", ("Basa Jawa", new[]{ "jv-ID" }) },
                { "Kannada", ("ಕನ್ನಡ", new[]{ "kn-IN" }) },
                { "Kazakh", ("Қазақша", new[]{ "kk-KZ" }) },
                { "Khmer", ("ខ្មែរ", new[]{ "km-KH" }) },
                { "Korean", ("한국어", new[]{ "ko-KR" }) },
                { "Lao", ("ລາວ", new[]{ "lo-LA" }) },
                { "Latvian", ("Latviešu", new[]{ "lv-LV" }) },
                { "Lithuanian", ("Lietuvių", new[]{ "lt-LT" }) },
                { "Macedonian", ("Македонски", new[]{ "mk-MK" }) },
                { "Malay", ("Bahasa Melayu", new[]{ "ms-MY" }) },
                { "Malayalam", ("മലയാളം", new[]{ "ml-IN" }) },
                { "Maltese", ("Malti", new[]{ "mt-MT" }) },
                { "Marathi", ("मराठी", new[]{ "mr-IN" }) },
                { "Mongolian", ("Монгол", new[]{ "mn-MN" }) },
                { "Nepali", ("नेपाली", new[]{ "ne-NP" }) },
                { "Norwegian", ("Norsk", new[]{ "nb-NO" }) },
                { "Persian", ("فارسی", new[]{ "fa-IR" }) },
                { "Polish", ("Polski", new[]{ "pl-PL" }) },
                { "Portuguese", ("Português", new[]{ "pt-BR", "pt-PT" }) },
                { "Punjabi", ("ਪੰਜਾਬੀ", new[]{ "pa-IN" }) },
                { "Romanian", ("Română", new[]{ "ro-RO" }) },
                { "Russian", ("Русский", new[]{ "ru-RU" }) },
                { "Serbian", ("Српски", new[]{ "sr-RS" }) },
                { "Sinhala", ("සිංහල", new[]{ "si-LK" }) },
                { "Slovak", ("Slovenčina", new[]{ "sk-SK" }) },
                { "Slovenian", ("Slovenščina", new[]{ "sl-SI" }) },
                { "Somali", ("Soomaali", new[]{ "so-SO" }) },
                { "Spanish", ("Español", new[]{ "es-AR", "es-BO", "es-CL", "es-CO", "es-CR", "es-CU", "es-DO", "es-EC", "es-ES", "es-GQ", "es-GT", "es-HN", "es-MX", "es-NI", "es-PA", "es-PE", "es-PR", "es-PY", "es-SV", "es-US", "es-UY", "es-VE" }) },
                { "Swedish", ("Svenska", new[]{ "sv-SE" }) },
                { "Tamil", ("தமிழ்", new[]{ "ta-IN" }) },
                { "Telugu", ("తెలుగు", new[]{ "te-IN" }) },
                { "Thai", ("ไทย", new[]{ "th-TH" }) },
                { "Turkish", ("Türkçe", new[]{ "tr-TR" }) },
                { "Ukrainian", ("Українська", new[]{ "uk-UA" }) },
                { "Urdu", ("اردو", new[]{ "ur-IN" }) },
                { "Uzbek", ("Oʻzbek", new[]{ "uz-UZ" }) },
                { "Vietnamese", ("Tiếng Việt", new[]{ "vi-VN" }) },
                { "Welsh", ("Cymraeg", new[]{ "cy-GB" }) }
            };

            // Each box gets its own list of equal but distinct LanguageItem objects, built in the
            // same pass, so item order and indices are identical in both boxes.
            var targetList = new List<LanguageItem>();
            var sourceList = new List<LanguageItem>();
            foreach (var entry in languages)
            {
                var langName = entry.Key;
                var native = entry.Value.NativeName;
                foreach (var locale in entry.Value.Locales)
                {
                    // Locale is the value the pipeline sends to Azure; DisplayName is only shown
                    // to the user.
                    targetList.Add(new LanguageItem { DisplayName = $"{langName} ({native}) - {locale}", Locale = locale });
                    sourceList.Add(new LanguageItem { DisplayName = $"{langName} ({native}) - {locale}", Locale = locale });
                }
            }
            CmbTargetLang.ItemsSource = targetList;
            CmbSourceLang.ItemsSource = sourceList;
        }

        #endregion

        #region Feedback helpers

        /// <summary>
        /// Appends a time-stamped line to the activity log and scrolls to it. Background steps call
        /// this from thread-pool threads, so off the UI thread it re-enters itself through
        /// Dispatcher.Invoke, which blocks the caller until the line is written. Any failure while
        /// writing is swallowed, so logging never interrupts the pipeline.
        /// </summary>
        private void LogMessage(string message)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => LogMessage(message));
                return;
            }
            try
            {
                // Only hours, minutes and seconds of local time are shown, so a line reads like
                // "[HH:mm:ss] Upload completed in 01:12".
                string timestamp = DateTime.Now.ToString("HH:mm:ss");
                string formattedMsg = $"[{timestamp}] {message}\r\n";
                TxtLog.AppendText(formattedMsg);
                TxtLog.ScrollToEnd();
            }
            catch (Exception)
            {
                // Silent fail for logging
            }
        }

        /// <summary>
        /// Reports a failure in three places: the full text goes to the log, the first line goes to
        /// the status bar in the error brush, and a modal box shows the text cut at 1200
        /// characters. The inner exception's message is added on a new line unless the outer
        /// message already contains it; an outer "A" with inner "B" gives "A\nB". It touches
        /// controls and shows a dialog, so it is called on the UI thread.
        /// </summary>
        private void HandleException(string context, Exception ex)
        {
            string detail = ex.Message;
            if (ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message)
                && !detail.Contains(ex.InnerException.Message))
            {
                detail = detail + "\n" + ex.InnerException.Message;
            }
            LogMessage("ERROR - " + context + ": " + detail);
            UpdateStatus("Error: " + FirstLine(detail), (System.Windows.Media.Brush)FindResource("ErrorBrush"));
            MessageBox.Show($"{context}\n\n{Truncate(detail, 1200)}\n\n{TextToSpeech.Wpf.Localization.L.Get("ADV_CheckActivityLog")}", TextToSpeech.Wpf.Localization.L.Get("Common_Error"), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Returns the text before the first newline with any trailing carriage return removed, so
        /// "Failed\r\nmore" becomes "Failed"; text without a newline comes back whole.
        /// </summary>
        private static string FirstLine(string s)
        {
            var idx = s.IndexOf('\n');
            return (idx < 0 ? s : s.Substring(0, idx)).TrimEnd('\r');
        }

        /// <summary>
        /// Keeps at most max characters and marks a cut with an ellipsis, so a cut result is max +
        /// 1 characters long; Truncate("abcdef", 4) gives "abcd…".
        /// </summary>
        private static string Truncate(string s, int max) => s.Length <= max ? s : s.Substring(0, max) + "…";

        /// Pulls the Azure error code + message out of a response body so the user sees *why* a
        /// request failed (bad subscription key, region/resource mismatch, quota, unsupported
        /// format, etc.) rather than a generic "Azure failed" toast.
        private static string ExtractAzureError(string? body, bool fallbackToRaw = true)
        {
            // Blank or null bodies return an empty string without any parsing.
            if (string.IsNullOrWhiteSpace(body)) return "";
            try
            {
                using var doc = JsonDocument.Parse(body);
                var root = doc.RootElement;
                // When the body wraps its details in an "error" object, reading moves into that
                // object; otherwise code and message are looked for on the root itself.
                if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("error", out var errEl) &&
                    errEl.ValueKind == JsonValueKind.Object) root = errEl;
                if (root.ValueKind == JsonValueKind.Object)
                {
                    string code = root.TryGetProperty("code", out var codeEl) && codeEl.ValueKind == JsonValueKind.String ? (codeEl.GetString() ?? "") : "";
                    string msg = root.TryGetProperty("message", out var messageEl) && messageEl.ValueKind == JsonValueKind.String ? (messageEl.GetString() ?? "") : "";
                    // Both spellings of the inner error key are tried. The inner message is added
                    // in parentheses unless it equals the outer one, so code "InvalidRequest",
                    // message "Bad locale" and inner "Unsupported" give "InvalidRequest: Bad
                    // locale (Unsupported)".
                    if ((root.TryGetProperty("innerError", out var inner) || root.TryGetProperty("innererror", out inner)) &&
                        inner.ValueKind == JsonValueKind.Object && inner.TryGetProperty("message", out var innerMessageEl) && innerMessageEl.ValueKind == JsonValueKind.String)
                    {
                        string innerMsg = innerMessageEl.GetString() ?? "";
                        if (!string.IsNullOrEmpty(innerMsg) && innerMsg != msg) msg = string.IsNullOrEmpty(msg) ? innerMsg : msg + " (" + innerMsg + ")";
                    }
                    if (!string.IsNullOrEmpty(code) || !string.IsNullOrEmpty(msg))
                        return string.IsNullOrEmpty(code) ? msg : string.IsNullOrEmpty(msg) ? code : code + ": " + msg;
                }
            }
            catch { /* not JSON */ }
            // Reached when the body is not JSON or has neither a code nor a message. With
            // fallbackToRaw false the result is empty; otherwise it is the trimmed raw body cut at
            // 500 characters. The blank check at the top means body is not null here.
            return fallbackToRaw ? Truncate(body.Trim(), 500) : "";
        }

        /// <summary>
        /// Sets the status bar text and colour. Like the other update helpers, it marshals itself
        /// onto the dispatcher, so it can be called from any thread.
        /// </summary>
        private void UpdateStatus(string message, System.Windows.Media.Brush brush)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => UpdateStatus(message, brush));
                return;
            }
            LblStatus.Text = message;
            LblStatus.Foreground = brush;
        }

        /// <summary>
        /// Sets a step's label and icon. True shows a tick in the success brush, false a cross in
        /// the error brush, and null a dot in the primary brush for a step in progress. Brushes
        /// come from FindResource, which throws when a key cannot be found.
        /// </summary>
        private void UpdateStepStatus(TextBlock label, TextBlock icon, string text, bool? completed)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => UpdateStepStatus(label, icon, text, completed));
                return;
            }

            label.Text = text;
            if (completed == true)
            {
                icon.Text = "✓";
                icon.Foreground = (System.Windows.Media.Brush)FindResource("SuccessBrush");
            }
            else if (completed == false)
            {
                icon.Text = "✗";
                icon.Foreground = (System.Windows.Media.Brush)FindResource("ErrorBrush");
            }
            else
            {
                icon.Text = "●";
                icon.Foreground = (System.Windows.Media.Brush)FindResource("PrimaryBrush");
            }
        }

        /// <summary>
        /// Caps values at 100. The pipeline passes only 25, 50, 75 and 100, each after a finished
        /// step, so the bar moves in quarters rather than continuously.
        /// </summary>
        private void UpdateProgress(int value)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => UpdateProgress(value));
                return;
            }
            PbProgress.Value = Math.Min(value, 100);
        }

        /// <summary>
        /// Called every second by the timer, it rewrites only the labels whose stopwatch is still
        /// running. That is why each step stops its stopwatch before writing its "Completed" or
        /// "Failed" text: a stopwatch left running would have its final label overwritten on the
        /// next tick.
        /// </summary>
        private void UpdateProgressUI()
        {
            if (_globalStopwatch.IsRunning)
                LblStatus.Text = $"Processing... Elapsed: {_globalStopwatch.Elapsed:mm\\:ss}";
            if (_uploadStopwatch.IsRunning)
                LblUploadStatus.Text = $"Uploading... {_uploadStopwatch.Elapsed:mm\\:ss}";
            if (_translationStopwatch.IsRunning)
                LblTranslationStatus.Text = $"Processing... {_translationStopwatch.Elapsed:mm\\:ss}";
            if (_iterationStopwatch.IsRunning)
                LblIterationStatus.Text = $"Processing... {_iterationStopwatch.Elapsed:mm\\:ss}";
            if (_downloadStopwatch.IsRunning)
                LblDownloadStatus.Text = $"Downloading... {_downloadStopwatch.Elapsed:mm\\:ss}";
        }

        /// <summary>
        /// Returns every step row to the not-started look and clears the log, so each run starts
        /// with an empty log. It writes to controls directly and is called only from
        /// StartTranslationProcessAsync on the UI thread.
        /// </summary>
        private void ResetProgressUI()
        {
            LblStatus.Text = TextToSpeech.Wpf.Localization.L.Get("Common_Ready");
            LblStatus.Foreground = (System.Windows.Media.Brush)FindResource("TextSecondaryBrush");
            LblUploadStatus.Text = TextToSpeech.Wpf.Localization.L.Get("Dub_NotStarted");
            LblTranslationStatus.Text = TextToSpeech.Wpf.Localization.L.Get("Dub_NotStarted");
            LblIterationStatus.Text = TextToSpeech.Wpf.Localization.L.Get("Dub_NotStarted");
            LblDownloadStatus.Text = TextToSpeech.Wpf.Localization.L.Get("Dub_NotStarted");
            IconUpload.Text = IconTranslation.Text = IconIteration.Text = IconDownload.Text = "○";
            IconUpload.Foreground = IconTranslation.Foreground = IconIteration.Foreground = IconDownload.Foreground =
                (Brush)FindResource("TextMutedBrush");
            PbProgress.Value = 0;
            TxtLog.Clear();
        }

        /// <summary>
        /// False locks the inputs and the Translate button, enables Cancel and shows the progress
        /// bar; true reverses all of that. The finally block of StartTranslationProcessAsync calls
        /// it with true, so the inputs come back after success, failure and cancel alike.
        /// </summary>
        private void SetUIState(bool enabled)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => SetUIState(enabled));
                return;
            }
            BtnTranslate.IsEnabled = enabled;
            CmbTargetLang.IsEnabled = enabled;
            CmbSourceLang.IsEnabled = enabled;
            BtnSelectFile.IsEnabled = enabled;
            ChkAddSubtitle.IsEnabled = enabled;
            BtnCancel.IsEnabled = !enabled;
            PbProgress.Visibility = enabled ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Restarts only the whole-run stopwatch; each step restarts its own stopwatch when it
        /// begins.
        /// </summary>
        private void StartProgressTracking()
        {
            _globalStopwatch.Restart();
            _progressTimer.Start();
        }

        /// <summary>
        /// Stops the timer first so no tick runs after the stopwatches freeze, then stops every
        /// stopwatch. Calling it a second time has no further effect, and the failure path relies
        /// on that because the finally block repeats the call.
        /// </summary>
        private void StopProgressTracking()
        {
            _progressTimer.Stop();
            _globalStopwatch.Stop();
            _uploadStopwatch.Stop();
            _translationStopwatch.Stop();
            _iterationStopwatch.Stop();
            _downloadStopwatch.Stop();
        }

        #endregion

        #region File selection

        /// <summary>
        /// Stores the chosen path, shows the file name with the full path as tooltip, then reads
        /// the duration through a WMPLib media object. A failure to read the duration is not fatal:
        /// the duration becomes 0, the label shows unknown, and the file stays selected. Cancelling
        /// the dialog keeps any earlier selection, and the filter also admits .mp3 and .wav files.
        /// </summary>
        private void BtnSelectFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new OpenFileDialog
                {
                    Filter = "Video Files|*.mp4;*.mkv;*.avi;*.mov;*.mp3;*.wav",
                    Title = "Select Video File for Translation"
                };
                if (dialog.ShowDialog() != true) return;

                _selectedFilePath = dialog.FileName;
                LblSelectedFile.Text = Path.GetFileName(_selectedFilePath);
                LblSelectedFile.ToolTip = _selectedFilePath;

                try
                {
                    var media = new WMPLib.WindowsMediaPlayerClass();
                    var mediaFile = media.newMedia(_selectedFilePath);
                    double durationSeconds = mediaFile.duration;
                    _selectedFileDurationSeconds = durationSeconds;
                    // For example, 3725.4 seconds is shown as "(01:02:05)".
                    TimeSpan duration = TimeSpan.FromSeconds(durationSeconds);
                    LblVideoDuration.Text = $"({duration:hh\\:mm\\:ss})";
                    LogMessage($"File selected: {Path.GetFileName(_selectedFilePath)} - Duration: {duration:hh\\:mm\\:ss}");
                }
                catch (Exception durationEx)
                {
                    _selectedFileDurationSeconds = 0;
                    LblVideoDuration.Text = "(Unknown)";
                    LogMessage("Warning: Could not determine video duration - " + durationEx.Message);
                }
            }
            catch (Exception ex)
            {
                HandleException("Error selecting file", ex);
            }
        }

        #endregion

        #region Translate (main pipeline)

        /// <summary>
        /// Runs its checks in a fixed order and stops at the first failure with a message box: a
        /// file is chosen and still exists, both languages are past the placeholder at index 0, the
        /// user is pro, all three Azure settings are non-blank, both use-Azure-keys flags are on,
        /// and no run is active. Only then is the pipeline awaited; StartTranslationProcessAsync
        /// catches its own exceptions, so none escape this async void handler.
        /// </summary>
        private async void BtnTranslate_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(_selectedFilePath))
            {
                MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_PickVideoFile"), TextToSpeech.Wpf.Localization.L.Get("Msg_NoFileSelected"),
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (!File.Exists(_selectedFilePath))
            {
                MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_FileNotFound"),
                    TextToSpeech.Wpf.Localization.L.Get("Msg_FileNotFoundTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (CmbTargetLang.SelectedIndex <= 0)
            {
                MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_PickTargetLang"),
                    TextToSpeech.Wpf.Localization.L.Get("Msg_NoTargetLangTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (CmbSourceLang.SelectedIndex <= 0)
            {
                MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_PickSourceLang"),
                    TextToSpeech.Wpf.Localization.L.Get("Msg_NoSourceLangTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Non-pro users get the ProFeature prompt and the attempt is passed to
            // ActivityStat.AddData; a failure there is only logged, so the handler still returns.
            if (!StaticCl.isUserPro)
            {
                UtilityFn.ProFeature("AI Dubbing is a PRO feature.", "AI Dubbing");
                try { ActivityStat.AddData("AI Dubbing", 1, 0, 0); }
                catch (Exception exLog) { StaticCl.logger?.Error("AI Dubbing stat error: " + exLog.Message); }
                return;
            }

            // Load Azure credentials from the logged-in user's settings.
            _blobConnectionString = StaticCl.loggedUserObj.AzureBlobConnectionString ?? "";
            _blobContainerName = StaticCl.loggedUserObj.AzureBlobName ?? "";
            _subscriptionKey = StaticCl.loggedUserObj.AzureSpeechServiceSecret ?? "";
            // Null settings were turned into empty strings above, so this single check catches
            // both missing and whitespace-only values for all three credentials.
            if (string.IsNullOrWhiteSpace(_blobConnectionString) || string.IsNullOrWhiteSpace(_blobContainerName)
                || string.IsNullOrWhiteSpace(_subscriptionKey))
            {
                MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("M_AzureSettingsMissing"),
                    TextToSpeech.Wpf.Localization.L.Get("T_ConfigError"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (!StaticCl.loggedUserObj.UseAzureKeysSpeechService || !StaticCl.loggedUserObj.UseAzureKeysBlobDetails)
            {
                MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_EnableAzureKeys"),
                    TextToSpeech.Wpf.Localization.L.Get("T_ConfigError"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Checked last, after the settings are loaded. While a run is active, SetUIState also
            // keeps the Translate button disabled.
            if (_isProcessing)
            {
                MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_TranslationInProgress"), TextToSpeech.Wpf.Localization.L.Get("Msg_OpInProgressTitle"),
                    MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            await StartTranslationProcessAsync();
        }

        /// <summary>
        /// Runs the four steps strictly in order: the upload returns the SAS URL that the
        /// translation needs, the translation ID names the iteration, and the iteration ID names
        /// the download. Each finished step stops its stopwatch, marks its row complete and moves
        /// the bar up a quarter. Cancellation lands in the OperationCanceledException catch and any
        /// other error in the general catch; the finally block restores the UI and clears
        /// _isProcessing.
        /// </summary>
        private async Task StartTranslationProcessAsync()
        {
            _isProcessing = true;
            SetUIState(false);
            ResetProgressUI();
            StartProgressTracking();

            try
            {
                // Every step and every delay receives this token. The checkbox and both locales
                // are read here, on the UI thread, before any work moves to the thread pool.
                _cts = new CancellationTokenSource();
                var ct = _cts.Token;
                var subtitlesEnabled = ChkAddSubtitle.IsChecked == true;
                var targetLang = (CmbTargetLang.SelectedItem as LanguageItem)?.Locale ?? "";
                var sourceLang = (CmbSourceLang.SelectedItem as LanguageItem)?.Locale ?? "";

                // ---- STEP 1: Upload ----
                LogMessage(TextToSpeech.Wpf.Localization.L.Get("DubLog_Step1"));
                UpdateStepStatus(LblUploadStatus, IconUpload, TextToSpeech.Wpf.Localization.L.Get("DubLog_Starting"), null);
                _uploadStopwatch.Restart();

                // Task.Run starts the upload on a thread-pool thread and unwraps its task; if the
                // token is already cancelled, the run ends before the upload begins. The result is
                // a read-only SAS URL, not the blob's plain address.
                string fileUrl = await Task.Run(() => UploadFileToAzureBlob(_selectedFilePath, ct), ct);

                // Stopped before the completion text is written, so the next timer tick, which
                // only touches running stopwatches, cannot overwrite the "Completed" label.
                _uploadStopwatch.Stop();
                UpdateStepStatus(LblUploadStatus, IconUpload, $"Completed ({_uploadStopwatch.Elapsed:mm\\:ss})", true);
                UpdateProgress(25);
                LogMessage($"Upload completed in {_uploadStopwatch.Elapsed:mm\\:ss}");

                // ---- STEP 2: Start translation ----
                LogMessage(TextToSpeech.Wpf.Localization.L.Get("DubLog_Step2"));
                UpdateStepStatus(LblTranslationStatus, IconTranslation, TextToSpeech.Wpf.Localization.L.Get("DubLog_Starting"), null);
                _translationStopwatch.Restart();

                // The returned ID is one GUID used both as the translation ID in the URL and as
                // the Operation-Id header. Below it becomes the operation to poll and later the
                // translationId for the iteration and the download.
                string? jobId = await Task.Run(
                    () => StartVideoTranslationAsync(fileUrl, targetLang, sourceLang, subtitlesEnabled, ct),
                    ct);
                if (string.IsNullOrEmpty(jobId))
                    throw new Exception("Failed to start translation job. Please check your Azure configuration.");

                LogMessage("Translation job created. Job ID: " + jobId);
                LogMessage(TextToSpeech.Wpf.Localization.L.Get("DubLog_WaitTrans"));

                // Awaited directly rather than through Task.Run, so polling starts on the UI
                // thread and its continuations return there. Any result other than "Succeeded"
                // becomes an exception carrying Azure's failure text when there is some, and that
                // includes "Cancelled" when the loop sees the token at its check.
                var (finalStatus, failureDetail) = await WaitForJobCompletionAsync(jobId, ct);
                _translationStopwatch.Stop();

                if (finalStatus != "Succeeded")
                {
                    UpdateStepStatus(LblTranslationStatus, IconTranslation, $"Failed ({_translationStopwatch.Elapsed:mm\\:ss})", false);
                    throw new Exception("Translation failed with status: " + finalStatus
                        + (string.IsNullOrEmpty(failureDetail) ? "" : "\n" + failureDetail));
                }

                UpdateStepStatus(LblTranslationStatus, IconTranslation, $"Completed ({_translationStopwatch.Elapsed:mm\\:ss})", true);
                UpdateProgress(50);
                LogMessage($"Translation completed successfully in {_translationStopwatch.Elapsed:mm\\:ss}");

                // ---- STEP 3: Create iteration ----
                LogMessage(TextToSpeech.Wpf.Localization.L.Get("DubLog_Step3"));
                UpdateStepStatus(LblIterationStatus, IconIteration, TextToSpeech.Wpf.Localization.L.Get("DubLog_Starting"), null);
                _iterationStopwatch.Restart();

                string translationId = jobId;
                // Two new 32-character hex IDs. iterationId names the iteration resource and is
                // needed again for the download; operationId tracks the creation and is what the
                // next poll queries.
                string iterationId = Guid.NewGuid().ToString().Replace("-", "");
                string operationId = Guid.NewGuid().ToString().Replace("-", "");

                await Task.Run(() => CreateIterationAsync(translationId, iterationId, operationId, subtitlesEnabled, ct), ct);

                LogMessage("Iteration created. Operation ID: " + operationId);
                LogMessage(TextToSpeech.Wpf.Localization.L.Get("DubLog_WaitIter"));

                // Returns only when Azure reports Succeeded. A Failed status, an HTTP error or
                // cancellation throws and skips the download.
                await PollVideoTranslationStatusAsync(operationId, ct);

                _iterationStopwatch.Stop();
                UpdateStepStatus(LblIterationStatus, IconIteration, $"Completed ({_iterationStopwatch.Elapsed:mm\\:ss})", true);
                UpdateProgress(75);
                LogMessage($"Iteration completed successfully in {_iterationStopwatch.Elapsed:mm\\:ss}");

                // ---- STEP 4: Download ----
                LogMessage(TextToSpeech.Wpf.Localization.L.Get("DubLog_Step4"));
                UpdateStepStatus(LblDownloadStatus, IconDownload, TextToSpeech.Wpf.Localization.L.Get("DubLog_Starting"), null);
                _downloadStopwatch.Restart();

                // The output goes next to the source file, or to the temp folder when the path has
                // no directory. The name keeps the language part of the target locale and a local
                // timestamp, so "talk.mov" with target "zh-CN-sichuan" becomes
                // "talk_zh_<yyyyMMdd_HHmmss>.mp4". The extension is always .mp4.
                string directory = Path.GetDirectoryName(_selectedFilePath) ?? Path.GetTempPath();
                string originalFileName = Path.GetFileNameWithoutExtension(_selectedFilePath);
                string translatedLangCode = targetLang.Split('-')[0];
                string timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                string outputFile = Path.Combine(directory, $"{originalFileName}_{translatedLangCode}_{timestamp}.mp4");

                await Task.Run(() => DownloadTranslatedVideoAsync(translationId, iterationId, outputFile, ct), ct);

                _downloadStopwatch.Stop();
                UpdateStepStatus(LblDownloadStatus, IconDownload, $"Completed ({_downloadStopwatch.Elapsed:mm\\:ss})", true);
                UpdateProgress(100);
                LogMessage($"Video downloaded successfully in {_downloadStopwatch.Elapsed:mm\\:ss}");

                // Set only after the download has finished, so the result buttons act on a
                // complete file.
                _downloadedFilePath = outputFile;
                // No await follows this line before the finally block stops the timer, because
                // SaveDubHistory is not awaited and returns to this method at its first await. So
                // no tick can replace this success message with the elapsed-time text.
                UpdateStatus($"Translation completed successfully! Total time: {_globalStopwatch.Elapsed:mm\\:ss}",
                    (Brush)FindResource("SuccessBrush"));
                LogMessage($"Translation process completed successfully. Total time: {_globalStopwatch.Elapsed:mm\\:ss}");
                LogMessage("Output file: " + outputFile);

                // Track dub in history
                SaveDubHistory(Path.GetFileName(_selectedFilePath), Path.GetFileName(outputFile), sourceLang, targetLang, _selectedFileDurationSeconds);

                // Fills the name, size and format card and puts a placeholder in the duration
                // label, which MediaPlayer_MediaOpened replaces once the player below opens the
                // file.
                PopulateVideoDetails(outputFile);

                // Show inline player and play the translated video
                try
                {
                    // A playback failure is only logged as a warning; the run still counts as
                    // successful and the file stays on disk.
                    PnlVideoPlayer.Visibility = Visibility.Visible;
                    MediaPlayer.Source = new Uri(outputFile, UriKind.Absolute);
                    MediaPlayer.Play();
                    LogMessage(TextToSpeech.Wpf.Localization.L.Get("DubLog_Playing"));
                }
                catch (Exception playEx)
                {
                    LogMessage("Warning: Could not play video - " + playEx.Message);
                }
            }
            catch (OperationCanceledException)
            {
                // Task.Delay and the HTTP calls throw TaskCanceledException, a subclass of
                // OperationCanceledException, so cancellation from any step lands here. The step
                // methods log their own failure line before rethrowing.
                LogMessage(TextToSpeech.Wpf.Localization.L.Get("DubLog_OpCancelled"));
                UpdateStatus(TextToSpeech.Wpf.Localization.L.Get("Status_OpCancelled"), (System.Windows.Media.Brush)FindResource("ErrorBrush"));
                // Called before the finally block stops the stopwatches, because it finds the
                // interrupted step by the stopwatch that is still running.
                StampCancelStopwatches();
            }
            catch (Exception ex)
            {
                // The timer and stopwatches are stopped before the error dialog opens, so no tick
                // rewrites the error status or the step labels. The failed step keeps the text set
                // by HandleException or by the step itself.
                StopProgressTracking();
                HandleException("Translation process failed", ex);
            }
            finally
            {
                // Runs after success and after either catch, so in every outcome the timer stops,
                // the inputs unlock and a new run can start.
                StopProgressTracking();
                SetUIState(true);
                _isProcessing = false;
            }
        }

        /// Persist a finished dub into the per-user history (BalanceSheets table).
        /// The output file is unique per run (timestamp).
        private async void SaveDubHistory(string sourceFileName, string outputFileName, string sourceLang, string targetLang, double durationSeconds)
        {
            // The caller does not wait for this async void method. The insert runs on a
            // thread-pool thread with its own context, and any failure, including a database
            // error, is only logged, so a history error cannot affect the finished dub. The
            // refresh callback runs after the save, back on the caller's context.
            try
            {
                // "en-US" and "fr-FR" give "en-US → fr-FR". Even the longest locales here keep
                // this to about 31 characters, so it is stored uncut in both text columns; the
                // file name, by contrast, is cut to 50 characters for its short column.
                var langSummary = sourceLang + " → " + targetLang;
                await Task.Run(() =>
                {
                    using var dbContext = new text2speechDbContext();
                    dbContext.BalanceSheets.Add(new BalanceSheet
                    {
                        ActivityType = "Dub",
                        CreateTs = DateTime.Now,
                        OrigText = sourceFileName,
                        OrigText50Chars = sourceFileName.Length > 50 ? sourceFileName.Substring(0, 50) : sourceFileName,
                        TranslatedImprovedText = langSummary,
                        TranslatedImprovedText50Chars = langSummary,
                        TextToSpeech_Filename = outputFileName,
                        DurationSeconds = durationSeconds,
                        ActCost = 0m
                    });
                    dbContext.SaveChanges();
                });
                StaticCl.updateHistoryPageObj?.Invoke(); // Refresh History grid
            }
            catch (Exception ex) { StaticCl.logger?.Error("SaveDubHistory: " + ex.Message); }
        }

        /// <summary>
        /// Marks each phase whose stopwatch is still running as cancelled, with its elapsed time,
        /// and stops that stopwatch. Each step stops its own stopwatch when it completes, so
        /// normally only the interrupted step shows the cross.
        /// </summary>
        private void StampCancelStopwatches()
        {
            if (_uploadStopwatch.IsRunning)
            {
                _uploadStopwatch.Stop();
                UpdateStepStatus(LblUploadStatus, IconUpload, $"Cancelled ({_uploadStopwatch.Elapsed:mm\\:ss})", false);
            }
            if (_translationStopwatch.IsRunning)
            {
                _translationStopwatch.Stop();
                UpdateStepStatus(LblTranslationStatus, IconTranslation, $"Cancelled ({_translationStopwatch.Elapsed:mm\\:ss})", false);
            }
            if (_iterationStopwatch.IsRunning)
            {
                _iterationStopwatch.Stop();
                UpdateStepStatus(LblIterationStatus, IconIteration, $"Cancelled ({_iterationStopwatch.Elapsed:mm\\:ss})", false);
            }
            if (_downloadStopwatch.IsRunning)
            {
                _downloadStopwatch.Stop();
                UpdateStepStatus(LblDownloadStatus, IconDownload, $"Cancelled ({_downloadStopwatch.Elapsed:mm\\:ss})", false);
            }
        }

        #endregion

        #region Async operations

        /// <summary>
        /// Creates the container with no public access if it does not exist, then uploads the file
        /// under a new GUID name. It returns a SAS URL whose Resource "b" limits it to that one
        /// blob, with read permission for 24 hours. Errors are logged and rethrown unchanged for
        /// the pipeline's catch.
        /// </summary>
        private async Task<string> UploadFileToAzureBlob(string filePath, CancellationToken ct)
        {
            try
            {
                var containerClient = new BlobContainerClient(_blobConnectionString, _blobContainerName);
                await containerClient.CreateIfNotExistsAsync(PublicAccessType.None, cancellationToken: ct);

                // A random name keeps runs from colliding in the container while keeping the
                // original extension, so "clip.mp4" becomes "<guid>.mp4".
                string blobName = Guid.NewGuid().ToString() + Path.GetExtension(filePath);
                var blobClient = containerClient.GetBlobClient(blobName);

                using (var fs = File.OpenRead(filePath))
                {
                    await blobClient.UploadAsync(fs, overwrite: true, cancellationToken: ct);
                }

                var sasBuilder = new BlobSasBuilder
                {
                    BlobContainerName = blobClient.BlobContainerName,
                    BlobName = blobClient.Name,
                    Resource = "b",
                    ExpiresOn = DateTimeOffset.UtcNow.AddHours(24)
                };
                sasBuilder.SetPermissions(BlobSasPermissions.Read);
                Uri sasUri = blobClient.GenerateSasUri(sasBuilder);
                return sasUri.ToString();
            }
            catch (Exception ex)
            {
                LogMessage("Upload failed: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Creates the translation with a PUT to a URL that embeds a newly generated ID, sends the
        /// same ID as the Operation-Id header, and returns that ID once Azure accepts the request.
        /// The client has no timeout, so only the token bounds the call. A rejected request is
        /// logged with its raw body and thrown with the HTTP code and the parsed Azure error for
        /// HandleException to show.
        /// </summary>
        private async Task<string?> StartVideoTranslationAsync(string fileUrl, string targetLanguage,
            string sourceLang, bool subtitlesEnabled, CancellationToken ct)
        {
            try
            {
                string operationId = Guid.NewGuid().ToString().Replace("-", "");
                using (var client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan })
                {
                    client.DefaultRequestHeaders.Add("Ocp-Apim-Subscription-Key", _subscriptionKey);
                    client.DefaultRequestHeaders.Add("Operation-Id", operationId);

                    string requestUri = $"https://{Region}.api.cognitive.microsoft.com/videotranslation/translations/{operationId}?api-version=2025-05-20";

                    // Asks for platform voices, a single speaker and subtitle segments of at most
                    // 35 characters. Subtitles are produced when the box is ticked, but this
                    // request never burns them into the video; the iteration request decides that.
                    var body = new
                    {
                        displayName = "Video Translation",
                        description = "AI Dubbing translation job",
                        input = new
                        {
                            targetLocale = targetLanguage,
                            sourceLocale = sourceLang,
                            voiceKind = "PlatformVoice",
                            speakerCount = 1,
                            subtitleMaxCharCountPerSegment = 35,
                            enableSubtitle = subtitlesEnabled,
                            exportSubtitleInVideo = false,
                            videoFileUrl = fileUrl
                        }
                    };

                    string json = JsonSerializer.Serialize(body);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    var response = await client.PutAsync(requestUri, content, ct);
                    if (!response.IsSuccessStatusCode)
                    {
                        string err = await response.Content.ReadAsStringAsync(ct);
                        LogMessage($"Translation start failed: {response.StatusCode} - {err}");
                        string detail = ExtractAzureError(err);
                        throw new Exception($"Azure rejected the translation request (HTTP {(int)response.StatusCode} {response.StatusCode})."
                            + (string.IsNullOrEmpty(detail) ? "" : "\n" + detail));
                    }
                    return operationId;
                }
            }
            catch (Exception ex)
            {
                LogMessage("Translation start failed: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Polls the operation that shares the translation's ID every 10 seconds until the status
        /// is exactly "Succeeded" or "Failed", matched case-sensitively unlike the iteration poll.
        /// On failure it also returns Azure's reason, without the raw-body fallback; any other or
        /// missing status waits again. Cancellation during a request or delay throws, and the
        /// "Cancelled" return happens only when the loop check sees the token.
        /// </summary>
        private async Task<(string Status, string? FailureDetail)> WaitForJobCompletionAsync(string jobId, CancellationToken ct)
        {
            try
            {
                string statusUrl = $"https://{Region}.api.cognitive.microsoft.com/videotranslation/operations/{jobId}?api-version=2025-05-20";
                using (var client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan })
                {
                    client.DefaultRequestHeaders.Add("Ocp-Apim-Subscription-Key", _subscriptionKey);
                    while (!ct.IsCancellationRequested)
                    {
                        var response = await client.GetAsync(statusUrl, ct);
                        string json = await response.Content.ReadAsStringAsync(ct);
                        // This does not check the HTTP status. A passing error body without a
                        // "status" property, such as throttling, just waits and polls again, as
                        // the iteration poll does.
                        using var doc = JsonDocument.Parse(json);
                        // GetString throws when "status" is not a JSON string, and that ends the
                        // wait through the catch below.
                        string? status = doc.RootElement.TryGetProperty("status", out var statusElement) ? statusElement.GetString() : null;
                        LogMessage("Translation status: " + status);
                        if (status == "Succeeded") return (status!, null);
                        if (status == "Failed")
                        {
                            string? detail = ExtractAzureError(json, fallbackToRaw: false);
                            if (!string.IsNullOrEmpty(detail)) LogMessage("Failure reason: " + detail);
                            return (status!, detail);
                        }
                        await Task.Delay(10000, ct);
                    }
                    return ("Cancelled", null);
                }
            }
            catch (Exception ex)
            {
                LogMessage("Status check failed: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Creates iteration iterationId under the translation with a PUT that carries operationId
        /// in its Operation-Id header, and PollVideoTranslationStatusAsync then queries that
        /// operation. Here the subtitle checkbox decides whether subtitles are burned into the
        /// output, with the same 35-character segment limit. The headers go on the request rather
        /// than the client, and EnsureSuccessStatusCode throws on a non-success reply without
        /// reading Azure's error body.
        /// </summary>
        private async Task CreateIterationAsync(string translationId, string iterationId,
            string operationId, bool subtitlesEnabled, CancellationToken ct)
        {
            try
            {
                using (var client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan })
                {
                    string url = $"https://{Region}.api.cognitive.microsoft.com/videotranslation/translations/{translationId}/iterations/{iterationId}?api-version=2025-05-20";
                    var requestBody = new
                    {
                        input = new
                        {
                            subtitleMaxCharCountPerSegment = 35,
                            exportSubtitleInVideo = subtitlesEnabled
                        }
                    };

                    using (var request = new HttpRequestMessage(HttpMethod.Put, url))
                    {
                        request.Headers.Add("Ocp-Apim-Subscription-Key", _subscriptionKey);
                        request.Headers.Add("Operation-Id", operationId);
                        request.Content = new StringContent(JsonSerializer.Serialize(requestBody), Encoding.UTF8, "application/json");

                        var response = await client.SendAsync(request, ct);
                        response.EnsureSuccessStatusCode();
                    }
                }
            }
            catch (Exception ex)
            {
                LogMessage("Iteration creation failed: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Polls the iteration's operation every 30 seconds, matches the status case-insensitively,
        /// and returns on Succeeded. Unlike the translation wait, a non-success HTTP reply throws
        /// at once with Azure's error text, and Failed throws with the reason; a body without a
        /// status waits again. If the loop ends on the token check, it throws
        /// OperationCanceledException so the pipeline treats it as a cancel.
        /// </summary>
        private async Task PollVideoTranslationStatusAsync(string operationId, CancellationToken ct)
        {
            try
            {
                using (var client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan })
                {
                    client.DefaultRequestHeaders.Add("Ocp-Apim-Subscription-Key", _subscriptionKey);
                    string requestUri = $"https://{Region}.api.cognitive.microsoft.com/videotranslation/operations/{operationId}?api-version=2025-05-20";
                    while (!ct.IsCancellationRequested)
                    {
                        var response = await client.GetAsync(requestUri, ct);
                        string result = await response.Content.ReadAsStringAsync(ct);
                        if (!response.IsSuccessStatusCode)
                            throw new Exception($"Status check failed (HTTP {(int)response.StatusCode} {response.StatusCode}).\n{ExtractAzureError(result)}");
                        using var doc = JsonDocument.Parse(result);
                        var root = doc.RootElement;
                        if (root.TryGetProperty("status", out var statusElement))
                        {
                            string? status = statusElement.GetString();
                            LogMessage("Iteration status: " + status);
                            if (status?.Equals("Succeeded", StringComparison.OrdinalIgnoreCase) == true) return;
                            if (status?.Equals("Failed", StringComparison.OrdinalIgnoreCase) == true)
                            {
                                string? detail = ExtractAzureError(result, fallbackToRaw: false);
                                throw new Exception("Azure reported the dubbing iteration as Failed." + (string.IsNullOrEmpty(detail) ? "" : "\n" + detail));
                            }
                        }
                        await Task.Delay(TimeSpan.FromSeconds(30), ct);
                    }
                    throw new OperationCanceledException("Operation was cancelled");
                }
            }
            catch (Exception ex)
            {
                LogMessage("Iteration polling failed: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Reads the iteration resource, takes its output video link, and copies the response from
        /// that link into outputFilePath. FileMode.Create replaces any existing file of that name,
        /// although the timestamped name normally makes it new.
        /// </summary>
        private async Task DownloadTranslatedVideoAsync(string translationId, string iterationId,
            string outputFilePath, CancellationToken ct)
        {
            try
            {
                using (var client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan })
                {
                    client.DefaultRequestHeaders.Add("Ocp-Apim-Subscription-Key", _subscriptionKey);
                    string requestUri = $"https://{Region}.api.cognitive.microsoft.com/videotranslation/translations/{translationId}/iterations/{iterationId}?api-version=2025-05-20";
                    var response = await client.GetAsync(requestUri, ct);
                    string json = await response.Content.ReadAsStringAsync(ct);
                    if (!response.IsSuccessStatusCode)
                        throw new Exception($"Download request failed (HTTP {(int)response.StatusCode} {response.StatusCode}).\n{ExtractAzureError(json)}");
                    using var doc = JsonDocument.Parse(json);
                    var root = doc.RootElement;
                    // The link sits under the iteration's "result" object; if either property is
                    // missing, this throws before anything is written to disk.
                    if (!root.TryGetProperty("result", out var resultElement) ||
                        !resultElement.TryGetProperty("translatedVideoFileUrl", out var videoUrlElement))
                        throw new Exception("Translated video URL not found in response JSON.");

                    string? videoUrl = videoUrlElement.GetString();
                    LogMessage("Downloading from: " + videoUrl);

                    // The URL carries its own access token and may name another host, so the
                    // subscription header is taken off the client before the download.
                    client.DefaultRequestHeaders.Remove("Ocp-Apim-Subscription-Key");
                    var videoResponse = await client.GetAsync(videoUrl, ct);
                    videoResponse.EnsureSuccessStatusCode();
                    using (var stream = await videoResponse.Content.ReadAsStreamAsync(ct))
                    using (var fileStream = new FileStream(outputFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        await stream.CopyToAsync(fileStream, ct);
                    }
                    LogMessage("Translated video saved to: " + outputFilePath);
                }
            }
            catch (Exception ex)
            {
                LogMessage("Download failed: " + ex.Message);
                throw;
            }
        }

        #endregion

        #region Cancel / result actions

        /// <summary>
        /// Only signals the token. The running step stops when it next observes it, and the
        /// pipeline's catch and finally blocks then restore the UI. The button is disabled after
        /// one click, and a click with no run or an already cancelled source does nothing.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_cts != null && !_cts.IsCancellationRequested)
                {
                    _cts.Cancel();
                    LogMessage(TextToSpeech.Wpf.Localization.L.Get("DubLog_CancelRequested"));
                    UpdateStatus(TextToSpeech.Wpf.Localization.L.Get("Status_CancellingOp"), (System.Windows.Media.Brush)FindResource("ErrorBrush"));
                    BtnCancel.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                HandleException("Error during cancellation", ex);
            }
        }

        /// <summary>
        /// All three result buttons share this guard: a run must have produced _downloadedFilePath
        /// and the file must still be on disk, so a moved or deleted output gets a warning rather
        /// than an error.
        /// </summary>
        private void BtnCopyVideoPath_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(_downloadedFilePath) || !File.Exists(_downloadedFilePath))
                {
                    MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_NoVideoForPath"), TextToSpeech.Wpf.Localization.L.Get("Msg_NoFileAvailTitle"),
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                Clipboard.SetText(_downloadedFilePath);
                LogMessage("Video path copied to clipboard: " + _downloadedFilePath);
            }
            catch (Exception ex)
            {
                HandleException("Error copying video path", ex);
            }
        }

        private void BtnOpenFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(_downloadedFilePath) || !File.Exists(_downloadedFilePath))
                {
                    MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_NoVideoToOpen"), TextToSpeech.Wpf.Localization.L.Get("Msg_NoFileAvailTitle"),
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                // With UseShellExecute, the video opens in the default app for its file type.
                Process.Start(new ProcessStartInfo { FileName = _downloadedFilePath, UseShellExecute = true });
            }
            catch (Exception ex)
            {
                HandleException("Error opening video file", ex);
            }
        }

        private void BtnOpenFolder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(_downloadedFilePath) || !File.Exists(_downloadedFilePath))
                {
                    MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_NoVideoToLocate"), TextToSpeech.Wpf.Localization.L.Get("Msg_NoFileAvailTitle"),
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                // Explorer's /select switch opens the folder with the file highlighted; the path
                // is quoted so spaces survive.
                Process.Start(new ProcessStartInfo
                {
                    FileName = "explorer.exe",
                    Arguments = "/select,\"" + _downloadedFilePath + "\"",
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                HandleException("Error opening containing folder", ex);
            }
        }

        // -------- Inline player --------
        private void BtnPlay_Click(object sender, RoutedEventArgs e) => MediaPlayer.Play();
        private void BtnPause_Click(object sender, RoutedEventArgs e) => MediaPlayer.Pause();
        private void BtnStop_Click(object sender, RoutedEventArgs e) => MediaPlayer.Stop();

        /// <summary>
        /// Fires when the inline player opens the output and replaces the placeholder with the real
        /// length: mm:ss under an hour, so 75 seconds shows as "01:15", otherwise hh:mm:ss. The
        /// same label showed the input's duration in parentheses after file selection, so after a
        /// run it shows the output's instead.
        /// </summary>
        private void MediaPlayer_MediaOpened(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MediaPlayer.NaturalDuration.HasTimeSpan)
                {
                    var span = MediaPlayer.NaturalDuration.TimeSpan;
                    LblVideoDuration.Text = span.TotalHours >= 1
                        ? span.ToString("hh\\:mm\\:ss")
                        : span.ToString("mm\\:ss");
                }
            }
            catch { /* duration unknown — leave card text as-is */ }
        }

        /// <summary>
        /// Errors such as a missing file are only logged, so the success flow continues.
        /// </summary>
        private void PopulateVideoDetails(string path)
        {
            try
            {
                var info = new FileInfo(path);
                LblOutputFileName.Text = info.Name;
                LblFileSize.Text = FormatFileSize(info.Length);
                // ".mp4" becomes "MP4"; a name without an extension shows a dash.
                LblFormat.Text = string.IsNullOrEmpty(info.Extension) ? "—" : info.Extension.TrimStart('.').ToUpperInvariant();
                // Duration is filled in by MediaOpened; placeholder for now.
                LblVideoDuration.Text = "—";
            }
            catch (Exception ex) { StaticCl.logger?.Warn("PopulateVideoDetails: " + ex.Message); }
        }

        /// <summary>
        /// Uses binary multiples and picks the largest unit the size reaches, with two decimals for
        /// GB, one for MB and none for KB. So 3000 bytes gives "3 KB" (2.93 rounded), 1,572,864
        /// bytes gives "1.5 MB", and anything under 1024 is shown as plain bytes.
        /// </summary>
        private static string FormatFileSize(long bytes)
        {
            if (bytes >= 1024L * 1024 * 1024) return $"{bytes / (1024.0 * 1024 * 1024):F2} GB";
            if (bytes >= 1024L * 1024) return $"{bytes / (1024.0 * 1024):F1} MB";
            if (bytes >= 1024) return $"{bytes / 1024.0:F0} KB";
            return bytes + " B";
        }

        #endregion
    }
}
