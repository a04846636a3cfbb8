/*
 * Lets the user download a YouTube video or a direct http(s) media link, or pull audio out of a
 * local file, into a folder under the user's Videos folder, and then play, copy, convert or
 * snapshot the result. A single button drives a two-step flow. The first press fetches metadata
 * and stream options, or checks a direct link and downloads it at once. While _readyToDownload is
 * set, the next press downloads the chosen option, and picking a local file turns the same button
 * into an extraction trigger. Transfers run through a shared HttpClient under a
 * CancellationTokenSource that Cancel and CancelDownload trip, and FFmpeg (found on disk, found on
 * PATH, or fetched on request) merges streams and encodes MP3. Free users are held to two counted
 * downloads and ten-minute videos, every run needs a consent dialog, and ResetDownloadState
 * returns fields and controls to idle afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using YoutubeExplode;
using TextToSpeech.Wpf.Localization;
using TextToSpeech.Wpf.Windows;

namespace TextToSpeech.Wpf.Views
{
    public partial class DownloadVideoView : UserControl
    {
        /// <summary>
        /// The client is static, so every instance of this view shares it. With no client-wide
        /// limit, a long transfer ends only by finishing, failing, or having its token cancelled.
        /// </summary>
        private static readonly HttpClient HttpClient = new() { 
            Timeout = System.Threading.Timeout.InfiniteTimeSpan // We'll handle timeouts per-operation
        };
        /// <summary>
        /// This is only a path. Nothing creates the folder here; each path that writes into it, or
        /// opens it in Explorer, calls Directory.CreateDirectory first, which does nothing when the
        /// folder already exists.
        /// </summary>
        private static readonly string DownloadFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.MyVideos),
            "KaizenDownloads");

        /// <summary>
        /// Holds the token source for the running transfer or extraction. It is created when work
        /// starts and is disposed and set to null by ResetDownloadState, so Cancel and
        /// CancelDownload do nothing while the view is idle.
        /// </summary>
        private CancellationTokenSource? _cts;
        /// <summary>
        /// Set only from the moment bytes start moving or FFmpeg starts, until ResetDownloadState.
        /// Outside code reads it through IsDownloading.
        /// </summary>
        private bool _isDownloading;
        /// <summary>
        /// True once something is ready to act on: either fetched stream options or a picked local
        /// file. The next press of the shared button then downloads or extracts instead of fetching
        /// again. Fetches clear it at their start, so a second click during a fetch cannot start a
        /// download.
        /// </summary>
        private bool _readyToDownload;
        /// <summary>
        /// BtnDownload_Click checks this first, so a picked file takes priority over any leftover
        /// YouTube options. ResetDownloadState clears it and unlocks the URL box.
        /// </summary>
        private bool _isLocalFileMode;
        private bool _lastDownloadWasAudio;
        /// <summary>
        /// Path of the newest output file. CleanupPartialFile deletes it on failure or cancel, and
        /// Play, Save As, Extract MP3, Open Folder and Copy Path all act on it. An empty string
        /// means there is nothing to act on.
        /// </summary>
        private string _downloadedFilePath = "";
        /// <summary>
        /// Source file for local extraction. It is set only by LnkBrowseFile_Click and emptied by
        /// ResetDownloadState.
        /// </summary>
        private string _localFilePath = "";
        /// <summary>
        /// Metadata from the first fetch phase. StartYouTubeDownload takes the title from it and
        /// does nothing while it is null.
        /// </summary>
        private YoutubeExplode.Videos.Video? _currentVideo;
        /// <summary>
        /// Kept in the same order as the items in CmbQuality, so the combo's SelectedIndex indexes
        /// straight into this list.
        /// </summary>
        private List<QualityOption>? _currentQualityOptions;
        /// <summary>
        /// Shown in CmbQuality instead of the video list while the audio-only radio button is
        /// checked.
        /// </summary>
        private List<QualityOption>? _currentAudioOnlyOptions;

        // Cache for FFmpeg path
        private static string? _cachedFFmpegPath;

        // Busy/status blink timer — alternates the busy status text between
        // two theme brushes while work is in progress.
        private readonly DispatcherTimer _blinkTimer;
        /// <summary>
        /// Chooses which brush the next tick applies. StartBusyStatus resets it to false, so every
        /// blink cycle starts from PrimaryBrush.
        /// </summary>
        private bool _blinkToggle;
        /// <summary>
        /// Both blink brushes are looked up once, on the first StartBusyStatus, and then reused.
        /// </summary>
        private Brush? _blinkColor1;
        private Brush? _blinkColor2;

        /// <summary>
        /// For non-PRO users the constructor already reads StaticCl.loggedUserObj through
        /// UpdateFreeLimitsLabel, so that object must exist before the view is built.
        /// </summary>
        public DownloadVideoView()
        {
            StaticCl.NavLog("DownloadVideoView CTOR ENTER");
            // InitializeComponent can raise ModeChanged while controls are still being created,
            // which is why that handler returns early when they are null.
            InitializeComponent();
            StaticCl.NavLog("DownloadVideoView CTOR: InitializeComponent done");

            // A DispatcherTimer raises Tick on the UI thread, so BlinkTimer_Tick can change
            // LblStatusText without marshalling.
            _blinkTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
            _blinkTimer.Tick += BlinkTimer_Tick;

            UpdateFreeLimitsLabel();
            StaticCl.NavLog("DownloadVideoView CTOR EXIT");
        }

        /// <summary>
        /// True from the start of a transfer or extraction until ResetDownloadState runs. It stays
        /// false during the fetch phase and while dialogs are open.
        /// </summary>
        public bool IsDownloading => _isDownloading;

        /// <summary>
        /// Public way to redraw the free-plan label from the current StaticCl values.
        /// </summary>
        public void RefreshFreeLimits() => UpdateFreeLimitsLabel();


        // ── Busy status (blinking) ──────────────────────────────────────────

        /// <summary>
        /// Sets the busy headline and starts blinking the text between the
        /// theme's PrimaryBrush and AccentBrush every 500 ms.
        /// </summary>
        private void StartBusyStatus(string text)
        {
            // The ??= looks each brush up only while it is still null. A missing resource key
            // makes FindResource throw here.
            _blinkColor1 ??= (Brush)FindResource("PrimaryBrush");
            _blinkColor2 ??= (Brush)FindResource("AccentBrush");
            // Unlike SetStatus, this method touches controls without marshalling, so it must be
            // called on the UI thread.
            LblStatusText.Text = text;
            LblStatusText.Foreground = _blinkColor1;
            _blinkToggle = false;
            _blinkTimer.Start();
        }

        /// <summary>
        /// Stops only the blinking. The text and whichever brush was last applied stay as they are,
        /// so callers follow it with SetStatus or a direct text update.
        /// </summary>
        private void StopBusyStatus() => _blinkTimer.Stop();

        private void BlinkTimer_Tick(object? sender, EventArgs e)
        {
            // Each 500 ms tick flips the colour: the first tick shows AccentBrush, the next
            // PrimaryBrush again. One full cycle therefore takes a second.
            _blinkToggle = !_blinkToggle;
            LblStatusText.Foreground = _blinkToggle ? _blinkColor2 : _blinkColor1;
        }

        // ── Helpers: status bar and colors ─────────────────────────────────

        private void SetStatus(string text, Brush brush)
        {
            // Can be called from any thread. Off the UI thread it re-enters itself through a
            // synchronous Dispatcher.Invoke, so the caller waits until the label has changed.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(() => SetStatus(text, brush)));
                return;
            }
            // Stopping the blink first keeps a later tick from replacing the brush passed in.
            StopBusyStatus();
            LblStatusText.Text = text;
            LblStatusText.Foreground = brush;
        }

        /// <summary>
        /// Apart from SuccessB, each of these brush helpers calls FindResource on every use, so
        /// they follow the current theme and throw if a key is missing.
        /// </summary>
        private Brush PrimaryB() => (Brush)FindResource("PrimaryBrush");
        /// <summary>
        /// Success is the only state that uses the fixed static green instead of a theme resource.
        /// </summary>
        private Brush SuccessB() => _successTextBrush;
        private Brush ErrorB()   => (Brush)FindResource("ErrorBrush");
        private Brush WarnB()    => (Brush)FindResource("AccentBrush");
        private Brush MutedB()   => (Brush)FindResource("TextSecondaryBrush");

        /// <summary>
        /// PRO users never see the quota panel; free users get it refreshed here after each counted
        /// download.
        /// </summary>
        private void UpdateFreeLimitsLabel()
        {
            if (StaticCl.isUserPro)
            {
                PnlFreeLimits.Visibility = Visibility.Collapsed;
                return;
            }

            PnlFreeLimits.Visibility = Visibility.Visible;
            // The quota of two is clamped at zero. A count of 0 shows 2 remaining, 1 shows 1, and
            // 3 shows 0 rather than -1.
            int remaining = Math.Max(0, 2 - StaticCl.loggedUserObj.VideoDownloadCount);
            LblFreeLimits.Text = $"Free plan: {remaining} of 2 downloads remaining. Max 10 min duration.";
        }

        /// <summary>
        /// Both mode radio buttons lead here. The handler swaps CmbQuality between the merged/muxed
        /// video list and the audio-only list, and renames the button to match.
        /// </summary>
        private void ModeChanged(object sender, RoutedEventArgs e)
        {
            // Guard: events fire during InitializeComponent before controls exist
            if (RbVideo == null || RbAudioOnly == null) return;
            // Does nothing while neither mode is checked.
            if (RbVideo.IsChecked != true && RbAudioOnly.IsChecked != true) return;
            var options = RbAudioOnly.IsChecked == true ? _currentAudioOnlyOptions : _currentQualityOptions;
            // Before any fetch, or after LnkBrowseFile_Click has cleared both lists, there is
            // nothing to swap in, so the combo keeps its current items.
            if (options == null || options.Count == 0) return;
            CmbQuality.Items.Clear();
            foreach (var opt in options)
                CmbQuality.Items.Add(opt.Label);
            // The first entry is the best one, because the video list is sorted by height and the
            // audio list by bitrate, both descending.
            CmbQuality.SelectedIndex = 0;
            BtnDownload.Content = RbAudioOnly.IsChecked == true ? "Download Audio" : "Start Download";
        }

        // ------------------------------------------------------------------
        // URL fetch (YouTube via YoutubeExplode, or direct file download)
        // ------------------------------------------------------------------

        private static bool IsYouTubeUrl(string url) =>
            url.Contains("youtube.com", StringComparison.OrdinalIgnoreCase) ||
            url.Contains("youtu.be", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Three cases are checked in order: a picked local file is extracted, already fetched
        /// options are downloaded, and otherwise the URL box is validated and the fetch or direct
        /// download starts. The handler is async void, so only the try below stands between its
        /// exceptions and the dispatcher.
        /// </summary>
        private async void BtnDownload_Click(object sender, RoutedEventArgs e)
        {
            // ── Local file extraction (after "Browse local file…" selected) ──
            if (_isLocalFileMode && _readyToDownload)
            {
                // StartLocalFileExtraction reports its own errors and resets state itself.
                await StartLocalFileExtraction();
                return;
            }

            // If we already fetched quality options, pressing the button now starts the download
            if (_readyToDownload && _currentQualityOptions != null && _currentVideo != null)
            {
                // This is the second press after a successful fetch. StartYouTubeDownload catches
                // its own errors and always ends in ResetDownloadState, so nothing here needs to
                // wrap it.
                await StartYouTubeDownload();
                return;
            }

            // Trimming means leading or trailing spaces from a paste do not fail the URI check
            // below.
            string url = TxtUrl.Text.Trim();
            if (string.IsNullOrEmpty(url))
            {
                MessageBox.Show(L.Get("Msg_EnterUrl"), L.Get("Msg_InputRequired"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) ||
                (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                MessageBox.Show(L.Get("Msg_EnterValidUrl"), L.Get("Msg_InvalidUrl"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Both helpers show their own messages for problems found before a transfer starts.
            // What reaches these handlers is mainly an error or cancel during
            // HandleDirectDownload's transfer, so this is where a direct download's partial file
            // is deleted and the state reset.
            try
            {
                if (IsYouTubeUrl(url))
                    await FetchYouTubeInfo(url);
                else
                    await HandleDirectDownload(url);
            }
            catch (OperationCanceledException)
            {
                // A cancel leaves only a status line and no dialog. The partial file goes through
                // the same cleanup as a failure.
                SetStatus(L.Get("DLStatus_Cancelled"), WarnB());
                CleanupPartialFile();
                ResetDownloadState();
            }
            catch (Exception ex)
            {
                // Logs only the message, not the stack, then tells the user and removes whatever
                // part of the file was written.
                StaticCl.logger?.Error("Video download error: " + ex.Message);
                SetStatus(L.Get("DLStatus_Failed"), ErrorB());
                MessageBox.Show(L.Get("L1_DownloadFailed") + "\n\n" + ex.Message, L.Get("Msg_DownloadErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
                CleanupPartialFile();
                ResetDownloadState();
            }
        }

        /// <summary>
        /// First phase of a YouTube download. The steps run in order: metadata, the free length
        /// limit, the free count limit, consent, and then the stream manifest. Each rejection
        /// re-enables the button and leaves _readyToDownload false, so the next press fetches again
        /// from the start. On success CmbQuality is filled and the button is switched to download.
        /// </summary>
        private async Task FetchYouTubeInfo(string url)
        {
            // Always start by showing the animated busy banner so the user
            // gets immediate feedback that something is happening — even if
            // the compliance gate below pops up a modal MessageBox. Without
            // this, the modal appears while the old "Ready" status is still
            // painted, which looks like nothing happened.
            StartBusyStatus("Fetching video info... please wait");
            BtnDownload.IsEnabled = false;
            _readyToDownload = false;    // lock out BtnDownload_Click during fetch

            // One client instance is used for both the metadata request and the manifest request.
            var youtube = new YoutubeClient();
            try
            {
                // Any exception here, for example from a link that does not resolve to a video,
                // ends the fetch with a warning box and the Ready status.
                _currentVideo = await youtube.Videos.GetAsync(url);
            }
            catch (Exception ex)
            {
                MessageBox.Show(L.Get("L1_FetchInfoFailed") + "\n\n" + ex.Message, L.Get("L1_VideoNotFoundTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                BtnDownload.IsEnabled = true;
                SetStatus(L.Get("Common_Ready"), MutedB());
                return;
            }

            // When the library reports no duration, "Unknown" is shown and the ten-minute check
            // below is skipped. A known duration of 1 h 5 min 3 s shows as "01:05:03".
            string durationText = _currentVideo.Duration.HasValue ? _currentVideo.Duration.Value.ToString(@"hh\:mm\:ss") : "Unknown";
            LblVideoInfo.Text = $"Title: {_currentVideo.Title}  |  Duration: {durationText}";
            LblVideoInfo.Visibility = Visibility.Visible;

            // Free users: block if video > 10 minutes
            if (!StaticCl.isUserPro && _currentVideo.Duration.HasValue && _currentVideo.Duration.Value.TotalMinutes > 10)
            {
                UtilityFn.ProFeature(
                    $"Free users can only download videos up to 10 minutes.\nThis video is {_currentVideo.Duration.Value:hh\\:mm\\:ss} long.",
                    "Download longer videos");
                BtnDownload.IsEnabled = true;
                SetStatus(L.Get("Common_Ready"), MutedB());
                return;
            }

            // Free users: block if download count >= 2. Pre-check BEFORE the
            // compliance dialog so a free user at their cap doesn't have to
            // click through a "I confirm" prompt that is going to fail anyway.
            if (!CheckFreeUserDownloadCount())
            {
                // Each early exit re-enables the button itself, because nothing later in this
                // method will run to do it.
                BtnDownload.IsEnabled = true;
                SetStatus(L.Get("Common_Ready"), MutedB());
                return;
            }

            // Compliance gate — MANDATORY for both free and PRO.
            // Always prompt (no skip-for-PRO); picking No always restores "Ready".
            if (!ShowConsentDialog())
            {
                // A declined consent gets its own status text instead of Ready, so the user can
                // see why nothing happened.
                BtnDownload.IsEnabled = true;
                SetStatus(L.Get("DLStatus_CancelledByUser"), MutedB());
                return;
            }

            // Post-consent: flip the busy banner to "Fetching streams" while
            // YoutubeExplode pulls the actual stream manifest from YouTube.
            // This is the second phase of the fetch — the user already
            // confirmed compliance, so they can see we're on it.
            StartBusyStatus("Fetching available qualities... please wait");

            // The manifest lists every stream the library found for this video; the three option
            // lists below are built from it.
            YoutubeExplode.Videos.Streams.StreamManifest manifest;
            try
            {
                manifest = await youtube.Videos.Streams.GetManifestAsync(url);
            }
            catch (Exception ex)
            {
                // The metadata label stays visible after this failure; only the button and status
                // are restored.
                MessageBox.Show(L.Get("L1_FetchStreamsFailed") + "\n\n" + ex.Message, L.Get("L1_StreamErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                BtnDownload.IsEnabled = true;
                SetStatus(L.Get("Common_Ready"), MutedB());
                return;
            }

            // Rebuilt on every fetch, so options from a previously fetched video never mix with
            // the new ones.
            _currentQualityOptions = new List<QualityOption>();

            // Collect combined video+audio options (type "video" — video-only stream + separate audio stream, merged via FFmpeg)
            var bestAudio = manifest.GetAudioOnlyStreams()
                .Where(s => s.Container.Name == "mp4")
                .OrderByDescending(s => s.Bitrate.BitsPerSecond)
                .FirstOrDefault()
                ?? manifest.GetAudioOnlyStreams().OrderByDescending(s => s.Bitrate.BitsPerSecond).FirstOrDefault();

            // bestAudio is the highest-bitrate MP4 audio stream, or, when there is no MP4 audio,
            // the highest-bitrate audio stream of any container. Every merged option pairs with
            // this one stream, and with no audio at all no merged options are offered.
            if (bestAudio != null)
            {
                // Keeps MP4 video-only streams sorted by height and then bitrate, one per height,
                // at 480 pixels or above. LINQ's GroupBy keeps the sorted order inside each group,
                // so First picks the highest bitrate. Example: 1080p at 4 and 6 Mbps plus a 360p
                // stream leaves only the 6 Mbps 1080p.
                var videoOnly = manifest.GetVideoOnlyStreams()
                    .Where(s => s.Container.Name == "mp4")
                    .OrderByDescending(s => s.VideoQuality.MaxHeight)
                    .ThenByDescending(s => s.Bitrate.BitsPerSecond)
                    .GroupBy(s => s.VideoQuality.MaxHeight)
                    .Select(g => g.First())
                    .Where(s => s.VideoQuality.MaxHeight >= 480)
                    .ToList();

                foreach (var vs in videoOnly)
                {
                    // The size shown is video plus audio. For example, 45 MB of video and 3 MB of
                    // audio shows "~48.0 MB", and any total under 1 MiB is shown in KB instead,
                    // such as 700000 bytes as "684 KB".
                    long totalSize = vs.Size.Bytes + bestAudio.Size.Bytes;
                    string sizeText = totalSize / (1024.0 * 1024) < 1 ? $"{totalSize / 1024.0:F0} KB" : $"{totalSize / (1024.0 * 1024):F1} MB";
                    _currentQualityOptions.Add(new QualityOption
                    {
                        Label = $"{vs.VideoQuality.Label} (MP4, ~{sizeText})",
                        VideoOnlyStream = vs,
                        AudioStream = bestAudio
                    });
                }
            }

            // Collect pre-muxed options (type "audio+video" — single stream, quick download)
            var muxed = manifest.GetMuxedStreams()
                .OrderByDescending(s => s.VideoQuality.MaxHeight)
                .ToList();

            // Muxed streams fill only heights that no merged option covers. For example, a 360p
            // muxed stream is added because merged options stop at 480, while a 720p muxed stream
            // is dropped when a 720p merged option already exists.
            foreach (var ms in muxed)
            {
                bool alreadyPresent = _currentQualityOptions.Any(q => q.MaxHeight == ms.VideoQuality.MaxHeight);
                if (alreadyPresent) continue;

                // Uses the library's own KB/MB figures, with the same one-megabyte cutoff as the
                // merged labels.
                string sizeText = ms.Size.MegaBytes < 1 ? $"{ms.Size.KiloBytes:F0} KB" : $"{ms.Size.MegaBytes:F1} MB";
                _currentQualityOptions.Add(new QualityOption
                {
                    Label = $"{ms.VideoQuality.Label} ({ms.Container.Name.ToUpper()}, ~{sizeText})",
                    MuxedStream = ms
                });
            }

            // ── Audio-only (MP3) options ──────────────────────────────────
            _currentAudioOnlyOptions = new List<QualityOption>();

            // Every audio-only stream in any container is offered, highest bitrate first. They are
            // labelled MP3 because StartYouTubeDownload converts the result. The bitrate is
            // truncated, so 129.6 kbps reads "129".
            foreach (var audio in manifest.GetAudioOnlyStreams().OrderByDescending(s => s.Bitrate.BitsPerSecond))
            {
                string sizeText = audio.Size.MegaBytes < 1 ? $"{audio.Size.KiloBytes:F0} KB" : $"{audio.Size.MegaBytes:F1} MB";
                int kbps = (int)audio.Bitrate.KiloBitsPerSecond;
                _currentAudioOnlyOptions.Add(new QualityOption
                {
                    Label = $"MP3 {kbps} kbps (~{sizeText})",
                    AudioStream = audio,
                    IsAudioOnly = true
                });
            }

            // Stops only when both lists are empty. With audio streams but no video options the
            // fetch still succeeds and the video combo simply stays empty.
            if (_currentQualityOptions.Count == 0 && _currentAudioOnlyOptions.Count == 0)
            {
                MessageBox.Show(L.Get("Msg_NoStreams"), L.Get("L1_NoStreamsTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                BtnDownload.IsEnabled = true;
                SetStatus(L.Get("Common_Ready"), MutedB());
                return;
            }

            // Sort combined options: highest resolution first
            _currentQualityOptions = _currentQualityOptions.OrderByDescending(q => q.MaxHeight).ToList();

            // Show quality selector and mode column
            PnlModeQuality.Visibility = Visibility.Visible;
            // The mode column appears only after a YouTube fetch. Local file mode and
            // ResetDownloadState hide it again.
            PnlMode.Visibility = Visibility.Visible;

            // Default to Video mode
            RbVideo.IsChecked = true;

            // The combo is filled here as well because setting RbVideo.IsChecked to the value it
            // already has raises no event, so ModeChanged may not have run.
            CmbQuality.Items.Clear();
            foreach (var opt in _currentQualityOptions)
                CmbQuality.Items.Add(opt.Label);
            if (CmbQuality.Items.Count > 0)
                CmbQuality.SelectedIndex = 0;

            // Now flip the button to DOWNLOAD mode – the SAME button does both
            _readyToDownload = true;
            // From here on, the same button that fetched will start the download through the
            // second case in BtnDownload_Click.
            BtnDownload.Content = "Start Download";
            BtnDownload.IsEnabled = true;

            StopBusyStatus();
            SetStatus(L.Get("DLStatus_PickFormat"), SuccessB());
        }

        /// <summary>
        /// Second phase: the selected option goes down one of three paths. Audio-only is converted
        /// to MP3, merged options are downloaded as two files and joined by FFmpeg, and muxed
        /// options are downloaded as they are. The finally always runs ResetDownloadState, so
        /// afterwards the button is back in fetch mode and a new press re-fetches.
        /// </summary>
        private async Task StartYouTubeDownload()
        {
            if (_currentVideo == null) return;

            // Determine active list based on current mode
            var activeOptions = RbAudioOnly.IsChecked == true ? _currentAudioOnlyOptions : _currentQualityOptions;
            if (activeOptions == null || activeOptions.Count == 0) return;

            // CmbQuality was filled from this same list, so its index lines up with activeOptions.
            var selected = activeOptions[CmbQuality.SelectedIndex];
            _lastDownloadWasAudio = selected.IsAudioOnly;
            // The file is named after the title plus a timestamp, so repeat downloads never
            // overwrite each other. A merged option for the title "Intro" gives
            // "Intro_<yyyyMMdd_HHmmss>.mp4".
            string safeTitle = SanitizeFileName(_currentVideo.Title);
            // Audio-only always gets "mp3" here, even though the stream arrives in its own
            // container first. The conversion, or the .m4a fallback below, settles the file that
            // actually ends up on disk.
            string ext = selected.Container;
            string fileName = $"{safeTitle}_{DateTime.Now:yyyyMMdd_HHmmss}.{ext}";
            string filePath = Path.Combine(DownloadFolder, fileName);
            // Recorded before any transfer starts, so CleanupPartialFile can delete a half-written
            // file if a step fails or is cancelled.
            _downloadedFilePath = filePath;

            Directory.CreateDirectory(DownloadFolder);

            _isDownloading = true;
            _readyToDownload = false;
            BtnDownload.IsEnabled = false;
            BtnDownload.Content = "Download Video";
            BtnCancel.IsEnabled = true;
            PbProgress.Visibility = Visibility.Visible;
            PbProgress.Value = 0;
            PbProgress.IsIndeterminate = false;
            // A fresh source for each download. It is disposed by ResetDownloadState in the
            // finally below.
            _cts = new CancellationTokenSource();

            StartBusyStatus("Starting download...");

            ActivityStat.AddData("VideoDownloadStart", 1, 0, 0);

            try
            {
                if (selected.IsAudioOnly)
                {
                    // Audio-only: download container stream to temp file, then convert to MP3
                    ActivityStat.AddData("AudioDownloadStart", 1, 0, 0);
                    // The raw audio goes to a temporary file next to the final path, and FFmpeg
                    // writes the final MP3 from it.
                    string tempAudio = filePath + ".audio.tmp";
                    try
                    {
                        StartBusyStatus("Downloading audio...");
                        // The stream size is passed as both the stream size and the total, with
                        // zero bytes before it, so the bar runs from 0 to 100 over this one file.
                        await DownloadStreamToFile(selected.AudioStream!.Url, tempAudio,
                            selected.AudioStream.Size.Bytes, selected.AudioStream.Size.Bytes, 0, _cts.Token);

                        var ffmpegPath = await EnsureFFmpegAsync(_cts.Token);
                        // Without FFmpeg (the user declined or its setup failed), the raw audio is
                        // kept by renaming the temporary file. ChangeExtension swaps ".mp3" for
                        // ".m4a", so "Intro_<stamp>.mp3" becomes "Intro_<stamp>.m4a".
                        if (ffmpegPath == null)
                        {
                            string m4aPath = Path.ChangeExtension(filePath, ".m4a");
                            File.Move(tempAudio, m4aPath);
                            _downloadedFilePath = m4aPath;
                            SetStatus("Saved as M4A (FFmpeg not available for MP3 conversion).", WarnB());
                        }
                        else
                        {
                            SetStatus(L.Get("DLStatus_Converting"), PrimaryB());
                            // The bar is indeterminate while FFmpeg runs, because the conversion
                            // reports no progress to this code.
                            PbProgress.IsIndeterminate = true;
                            var convertOk = await ConvertToMp3(ffmpegPath, tempAudio, filePath, _cts.Token);
                            PbProgress.IsIndeterminate = false;
                            // A failed conversion falls back to the same M4A rename, so the user
                            // still keeps the downloaded audio.
                            if (!convertOk)
                            {
                                string m4aPath = Path.ChangeExtension(filePath, ".m4a");
                                File.Move(tempAudio, m4aPath);
                                _downloadedFilePath = m4aPath;
                                SetStatus("Saved as M4A (MP3 conversion failed).", WarnB());
                            }
                        }
                    }
                    finally
                    {
                        // Runs on success, failure and cancel alike. Errors are swallowed so a
                        // failed delete cannot replace the exception already on its way out. After
                        // a rename the temporary file no longer exists and nothing is deleted.
                        try { if (File.Exists(tempAudio)) File.Delete(tempAudio); } catch { }
                    }
                    // Counted once for any of the three audio results: MP3, M4A without FFmpeg, or
                    // M4A after a failed conversion.
                    IncrementDownloadCount();
                    OnDownloadComplete();
                }
                else if (selected!.NeedsMerge)
                {
                    // FFmpeg is secured before anything is transferred, so a user without it
                    // downloads nothing. After the early return, the outer finally calls
                    // ResetDownloadState a second time, which changes nothing further.
                    var ffmpegPath = await EnsureFFmpegAsync(_cts.Token);
                    if (ffmpegPath == null)
                    {
                        MessageBox.Show(L.Get("L1_FFmpegRequiredHd"),
                            L.Get("Msg_FFmpegRequired"), MessageBoxButton.OK, MessageBoxImage.Warning);
                        ResetDownloadState();
                        return;
                    }

                    string tempVideo = filePath + ".video.tmp";
                    string tempAudio = filePath + ".audio.tmp";
                    // Both transfers report against this combined total, so one bar covers the
                    // video and the audio.
                    long totalBytes = selected.TotalBytes;
                    try
                    {
                        StartBusyStatus("Downloading video...");
                        // Example: for 40 MB of video and 10 MB of audio, the bar reaches 80% when
                        // the video is done.
                        await DownloadStreamToFile(selected.VideoOnlyStream!.Url, tempVideo,
                            selected.VideoOnlyStream.Size.Bytes, totalBytes, 0, _cts.Token);

                        long videoBytes = selected.VideoOnlyStream.Size.Bytes;
                        StartBusyStatus("Downloading audio...");
                        // Passing videoBytes as the earlier bytes continues the bar. Halfway
                        // through 10 MB of audio it shows (40 + 5) / 50 = 90%.
                        await DownloadStreamToFile(selected.AudioStream!.Url, tempAudio,
                            selected.AudioStream.Size.Bytes, totalBytes, videoBytes, _cts.Token);

                        SetStatus(L.Get("DLStatus_Merging"), PrimaryB());
                        PbProgress.IsIndeterminate = true;
                        // FFmpeg joins the two temporary files into filePath; the bar is
                        // indeterminate while it runs.
                        bool mergeOk = await MergeWithFFmpeg(ffmpegPath, tempVideo, tempAudio, filePath, _cts.Token);
                        PbProgress.IsIndeterminate = false;
                        // A failed merge returns before IncrementDownloadCount, so it does not use
                        // up a free download. The inner finally still deletes both temporary files
                        // and the outer finally resets the state.
                        if (!mergeOk)
                        {
                            SetStatus(L.Get("DLStatus_MergeFailed"), ErrorB());
                            MessageBox.Show(L.Get("L1_MergeFailed"), L.Get("L1_MergeErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
                            CleanupPartialFile();
                            return;
                        }
                    }
                    finally
                    {
                        try { if (File.Exists(tempVideo)) File.Delete(tempVideo); } catch { }
                        try { if (File.Exists(tempAudio)) File.Delete(tempAudio); } catch { }
                    }
                    IncrementDownloadCount();
                    OnDownloadComplete();
                }
                else
                {
                    // A muxed stream needs no FFmpeg and is written straight to the final path.
                    await DownloadStreamToFile(selected.MuxedStream!.Url, filePath,
                        selected.MuxedStream.Size.Bytes, selected.MuxedStream.Size.Bytes, 0, _cts.Token);
                    IncrementDownloadCount();
                    OnDownloadComplete();
                }
            }
            catch (OperationCanceledException)
            {
                // A cancel during a transfer or an FFmpeg run ends up here. Only the final output
                // file is deleted here, because the inner finally blocks have already removed the
                // temporary files.
                SetStatus(L.Get("DLStatus_Cancelled"), WarnB());
                CleanupPartialFile();
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("YouTube download error: " + ex.Message);
                // Failures from any of the three paths share this handler: log, status, message
                // box, then delete the partial output.
                SetStatus(L.Get("DLStatus_Failed"), ErrorB());
                MessageBox.Show(L.Get("L1_DownloadFailed") + "\n\n" + ex.Message, L.Get("Msg_DownloadErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
                CleanupPartialFile();
            }
            finally
            {
                // Always returns the view to idle, whether the download succeeded, failed or was
                // cancelled.
                ResetDownloadState();
            }
        }

        /// <summary>
        /// Streams one HTTP body into a file and reports progress. totalBytes and previousBytes let
        /// two calls in a row share one progress bar, as the merged path does. Cancellation and
        /// HTTP errors propagate to the caller.
        /// </summary>
        private async Task DownloadStreamToFile(string url, string outputPath, long streamBytes, long totalBytes, long previousBytes, CancellationToken ct)
        {
            // ResponseHeadersRead returns as soon as the headers arrive, so the body is read in
            // chunks instead of being held in memory. A non-success status throws.
            using var response = await HttpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, ct);
            response.EnsureSuccessStatusCode();
            long contentLength = response.Content.Headers.ContentLength ?? streamBytes;
            using var contentStream = await response.Content.ReadAsStreamAsync(ct);
            // FileMode.Create truncates any existing file at this path. The last argument opens
            // the file for asynchronous I/O to match the awaited writes.
            using var fileStream = new FileStream(outputPath, FileMode.Create, FileAccess.Write, FileShare.None, 81920, true);

            // Stop the busy blinking banner once we start writing real progress
            SafeStopBusyStatus();

            // The 80 KB buffer matches the file stream's buffer size; each read fills at most this
            // much.
            var buffer = new byte[81920];
            long streamRead = 0;
            long lastReportedTick = 0;
            int bytesRead;
            // ReadAsync returns 0 at the end of the body, which ends the loop. Each read and write
            // observes the token, so Cancel stops the loop within one chunk.
            while ((bytesRead = await contentStream.ReadAsync(buffer, 0, buffer.Length, ct)) > 0)
            {
                await fileStream.WriteAsync(buffer, 0, bytesRead, ct);
                streamRead += bytesRead;

                long overallRead = previousBytes + streamRead;
                // Example: 30 MB already written before this stream, plus 10 MB of it, out of 50
                // MB total, gives 80%. The value is capped at 100, and it is 0 when no total is
                // known.
                int percent = totalBytes > 0 ? Math.Min((int)((double)overallRead / totalBytes * 100), 100) : 0;

                // Throttle UI updates to ~10 Hz. Without this, every 80 KB chunk
                // triggered a Dispatcher.Invoke that hammered the UI thread —
                // hundreds of PresentationCore.ni.dll frames showed up in dumps.
                // The progress bar still reaches 100 % via the OnDownloadComplete path.
                long nowTick = Environment.TickCount64;
                // lastReportedTick starts at 0, so the first chunk is always reported, and a chunk
                // that reaches 100% is always reported too.
                if (nowTick - lastReportedTick < 100 && percent < 100)
                    continue;
                lastReportedTick = nowTick;

                // With a known total the line shows percent and MB, for example "Downloading… 80%
                // (40.0 MB / 50.0 MB)". Without one it shows only the MB read so far.
                string statusLine = totalBytes > 0
                    ? $"Downloading… {percent}%  ({overallRead / (1024.0 * 1024):F1} MB / {totalBytes / (1024.0 * 1024):F1} MB)"
                    : $"Downloading…  ({overallRead / (1024.0 * 1024):F1} MB)";

                // On the UI thread the controls are updated directly; from any other thread a
                // synchronous Invoke is used.
                if (Dispatcher.CheckAccess())
                {
                    PbProgress.Value = percent;
                    LblStatusText.Text = statusLine;
                    LblStatusText.Foreground = PrimaryB();
                }
                else
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        PbProgress.Value = percent;
                        LblStatusText.Text = statusLine;
                        LblStatusText.Foreground = PrimaryB();
                    }));
                }
            }
        }

        /// <summary>
        /// A marshalling wrapper for StopBusyStatus, which must run on the UI thread.
        /// </summary>
        private void SafeStopBusyStatus()
        {
            if (Dispatcher.CheckAccess()) StopBusyStatus();
            else Dispatcher.Invoke(new Action(StopBusyStatus));
        }

        /// <summary>
        /// Handles a non-YouTube link in a single press. It checks the headers, the free limit and
        /// consent, then streams the file. Exceptions after the checks (HTTP status, cancel, disk)
        /// are not caught here; BtnDownload_Click deletes the partial file and resets state. The
        /// ResetDownloadState call at the end runs only on success.
        /// </summary>
        private async Task HandleDirectDownload(string url)
        {
            BtnDownload.IsEnabled = false;
            StartBusyStatus("Checking URL... please wait");

            // Validate that the URL points to a video/binary resource
            try
            {
                // A HEAD request fetches only the headers, so the type check costs no body
                // download.
                var headReq = new HttpRequestMessage(HttpMethod.Head, url);
                // The shared client has no timeout of its own, so this check gets one.
                using var headTimeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
                var headResp = await HttpClient.SendAsync(headReq, headTimeout.Token);
                headResp.EnsureSuccessStatusCode();

                // A missing Content-Type becomes "" and is rejected. "video/mp4" or
                // "application/octet-stream" pass, while "text/html" is turned away.
                var contentType = headResp.Content.Headers.ContentType?.MediaType ?? "";
                if (!contentType.StartsWith("video/", StringComparison.OrdinalIgnoreCase) &&
                    !contentType.Contains("octet-stream", StringComparison.OrdinalIgnoreCase))
                {
                    MessageBox.Show(L.Get("L1_NotVideoUrl") + "\n\n" + L.Get("L1_ContentTypeLabel") + " " + contentType + "\n\n" + L.Get("L1_SupportedUrls"),
                        L.Get("L1_UnsupportedUrlTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    BtnDownload.IsEnabled = true;
                    SetStatus(L.Get("Common_Ready"), MutedB());
                    return;
                }
            }
            catch (Exception ex)
            {
                // Covers network errors, the 30-second limit, and error statuses, including
                // servers that refuse HEAD with an error status.
                MessageBox.Show(L.Get("L1_CouldNotAccessUrl") + "\n\n" + ex.Message, L.Get("L1_UrlErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                BtnDownload.IsEnabled = true;
                SetStatus(L.Get("Common_Ready"), MutedB());
                return;
            }

            // Direct URL: no video info and no quality selection.
            LblVideoInfo.Visibility = Visibility.Collapsed;
            PnlModeQuality.Visibility = Visibility.Collapsed;

            // Check free user limits
            if (!CheckFreeUserDownloadCount())
            {
                // The free limit is checked only after the link has proven reachable and of a
                // media type.
                BtnDownload.IsEnabled = true;
                SetStatus(L.Get("Common_Ready"), MutedB());
                return;
            }

            // Compliance gate — MANDATORY for both free and PRO.
            if (!ShowConsentDialog())
            {
                BtnDownload.IsEnabled = true;
                SetStatus(L.Get("DLStatus_CancelledByUser"), MutedB());
                return;
            }

            // Determine filename from URL
            string urlFileName = Path.GetFileName(new Uri(url).AbsolutePath);
            // The name comes from the URL's last path segment. AbsolutePath leaves out the query,
            // so ".../media/clip.mp4?x=1" gives "clip.mp4", while "/watch" has no dot and falls
            // back to "video_<yyyyMMdd_HHmmss>.mp4".
            if (string.IsNullOrEmpty(urlFileName) || !urlFileName.Contains('.'))
                urlFileName = $"video_{DateTime.Now:yyyyMMdd_HHmmss}.mp4";
            // Sanitising also shortens the name to at most 100 characters.
            urlFileName = SanitizeFileName(urlFileName);
            string filePath = Path.Combine(DownloadFolder, urlFileName);
            // An earlier download of the same name is kept: this one gets a timestamp, as YouTube downloads do.
            if (File.Exists(filePath))
                filePath = Path.Combine(DownloadFolder, $"{Path.GetFileNameWithoutExtension(urlFileName)}_{DateTime.Now:yyyyMMdd_HHmmss}{Path.GetExtension(urlFileName)}");
            // Recorded before the transfer, so the caller's cleanup can delete a partial file.
            _downloadedFilePath = filePath;
            Directory.CreateDirectory(DownloadFolder);

            _isDownloading = true;
            BtnDownload.IsEnabled = false;
            BtnCancel.IsEnabled = true;
            PbProgress.Visibility = Visibility.Visible;
            PbProgress.Value = 0;
            // Created only after every check has passed, so Cancel has nothing to cancel during
            // the HEAD request or the dialogs.
            _cts = new CancellationTokenSource();

            StartBusyStatus("Downloading...");
            ActivityStat.AddData("VideoDownloadStart", 1, 0, 0);

            // A separate GET from the HEAD check. Its status is checked again because the server
            // may answer differently.
            using var response = await HttpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, _cts.Token);
            response.EnsureSuccessStatusCode();

            var totalBytes = response.Content.Headers.ContentLength;
            // A missing or zero Content-Length switches the bar to indeterminate and the status to
            // MB-only.
            bool hasLength = totalBytes.HasValue && totalBytes.Value > 0;
            if (!hasLength) PbProgress.IsIndeterminate = true;

            using var contentStream = await response.Content.ReadAsStreamAsync(_cts.Token);
            using var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None, 81920, true);

            var buffer = new byte[81920];
            long totalRead = 0;
            int bytesRead;
            // Unlike DownloadStreamToFile, this loop calls SetStatus for every chunk without
            // throttling.
            while ((bytesRead = await contentStream.ReadAsync(buffer, 0, buffer.Length, _cts.Token)) > 0)
            {
                await fileStream.WriteAsync(buffer, 0, bytesRead, _cts.Token);
                totalRead += bytesRead;

                if (hasLength)
                {
                    // Example: 25 MB of 100 MB gives 25. Only the bar value is clamped at 100.
                    int percent = (int)((double)totalRead / totalBytes!.Value * 100);
                    PbProgress.Value = Math.Min(percent, 100);
                    SetStatus($"Downloading... {percent}% ({totalRead / (1024.0 * 1024):F1} MB / {totalBytes.Value / (1024.0 * 1024):F1} MB)",
                        PrimaryB());
                }
                else
                {
                    SetStatus($"Downloading... {totalRead / (1024.0 * 1024):F1} MB", PrimaryB());
                }
            }

            // The success tail: clear the indeterminate bar, count the download, show the
            // completion UI, then return to idle.
            PbProgress.IsIndeterminate = false;
            IncrementDownloadCount();
            OnDownloadComplete();
            ResetDownloadState();
        }

        // ------------------------------------------------------------------
        // FFmpeg
        // ------------------------------------------------------------------

        internal static string? FindFFmpeg()
        {
            // Return cached path if available
            if (_cachedFFmpegPath != null && (_cachedFFmpegPath == "ffmpeg" || File.Exists(_cachedFFmpegPath)))
            {
                // A cached full path is reused only while the file still exists, so a deleted copy
                // triggers a new search. The bare "ffmpeg" from the PATH probe is reused without
                // checking again.
                return _cachedFFmpegPath;
            }

            // Search order: the application's own folder, then the per-user install folder, then
            // the system PATH. The first hit is cached in the static field for every instance.
            string pathRelative = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffmpeg.exe");
            if (File.Exists(pathRelative))
            {
                _cachedFFmpegPath = pathRelative;
                return pathRelative;
            }

            // This is the same folder EnsureFFmpegAsync extracts into, so a copy fetched earlier
            // is found here.
            string pathAppData = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "KaizenSpeechStudio", "ffmpeg", "ffmpeg.exe");
            if (File.Exists(pathAppData))
            {
                _cachedFFmpegPath = pathAppData;
                return pathAppData;
            }

            try
            {
                // The PATH probe runs "ffmpeg -version" and waits up to 5 seconds. Start throws
                // when nothing called ffmpeg can be found, and reading ExitCode of a process still
                // running after the wait throws too; the catch turns both cases into null.
                var psi = new System.Diagnostics.ProcessStartInfo("ffmpeg", "-version")
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardOutput = false,
                    RedirectStandardError = false
                };
                using var proc = System.Diagnostics.Process.Start(psi);
                proc?.WaitForExit(5000);
                if (proc != null && proc.ExitCode == 0)
                {
                    _cachedFFmpegPath = "ffmpeg";
                    return "ffmpeg";
                }
            }
            catch
            {
                // Not in PATH — will prompt user to download
            }
            // Null makes EnsureFFmpegAsync offer to download FFmpeg.
            return null;
        }

        /// <summary>
        /// Returns a usable FFmpeg path, offering a one-time download when none is found. It
        /// returns null when the user declines, when the download or extraction throws (a cancel
        /// through ct is caught by the same catch and reported as a failed download), or when the
        /// archive has no matching entry.
        /// </summary>
        private async Task<string?> EnsureFFmpegAsync(CancellationToken ct)
        {
            string? path = FindFFmpeg();
            if (path != null) return path;

            var result = MessageBox.Show(
                L.Get("L1_FFmpegDownloadPrompt"),
                L.Get("Msg_FFmpegRequired"), MessageBoxButton.YesNo, MessageBoxImage.Question);
            // Declining returns null without a message. Each caller then shows its own warning or
            // falls back, as the M4A rename does.
            if (result != MessageBoxResult.Yes) return null;

            string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string targetDir = Path.Combine(localAppData, "KaizenSpeechStudio", "ffmpeg");
            string targetPath = Path.Combine(targetDir, "ffmpeg.exe");

            StartBusyStatus("Downloading FFmpeg (one-time setup)...");

            string downloadUrl = "https://github.com/BtbN/FFmpeg-Builds/releases/download/latest/ffmpeg-master-latest-win64-lgpl.zip";
            // A new GUID in the name keeps this temporary archive from clashing with another
            // download or a leftover file.
            string tempZip = Path.Combine(Path.GetTempPath(), $"ffmpeg_{Guid.NewGuid():N}.zip");

            try
            {
                // Uses the same streaming pattern as the media downloads. Each chunk calls
                // SetStatus, which also stops the busy blink.
                using (var response = await HttpClient.GetAsync(downloadUrl, HttpCompletionOption.ResponseHeadersRead, ct))
                {
                    response.EnsureSuccessStatusCode();
                    long? totalSize = response.Content.Headers.ContentLength;

                    using (var stream = await response.Content.ReadAsStreamAsync(ct))
                    using (var fs = File.Create(tempZip))
                    {
                        var buffer = new byte[81920];
                        long totalRead = 0;
                        int bytesRead;

                        while ((bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length, ct)) > 0)
                        {
                            await fs.WriteAsync(buffer, 0, bytesRead, ct);
                            totalRead += bytesRead;

                            if (totalSize.HasValue && totalSize.Value > 0)
                            {
                                // Example: 30 MB of a 120 MB archive shows 25%.
                                int pct = (int)((double)totalRead / totalSize.Value * 100);
                                SetStatus($"Downloading FFmpeg... {pct}% ({totalRead / (1024.0 * 1024):F1} MB)",
                                    PrimaryB());
                            }
                            else
                            {
                                SetStatus($"Downloading FFmpeg... {totalRead / (1024.0 * 1024):F1} MB", PrimaryB());
                            }
                        }
                    }
                }

                SetStatus(L.Get("DLStatus_ExtractingFFmpeg"), PrimaryB());

                // Created before extraction, because ExtractToFile does not create missing
                // folders.
                Directory.CreateDirectory(targetDir);

                using (var archive = System.IO.Compression.ZipFile.OpenRead(tempZip))
                {
                    // Takes the first entry named ffmpeg.exe, in any case, whose full path
                    // contains "bin", for example "<build>/bin/ffmpeg.exe". overwrite: true
                    // replaces an older copy.
                    var entry = archive.Entries.FirstOrDefault(e =>
                        e.Name.Equals("ffmpeg.exe", StringComparison.OrdinalIgnoreCase) &&
                        e.FullName.Contains("bin", StringComparison.OrdinalIgnoreCase));

                    if (entry != null)
                        entry.ExtractToFile(targetPath, overwrite: true);
                }

                // Best-effort delete. A leftover archive in the temp folder does not stop FFmpeg
                // from being used.
                try { File.Delete(tempZip); } catch { }

                // Only an extracted file is cached and returned. With no matching entry the method
                // falls through to null without any message.
                if (File.Exists(targetPath))
                {
                    _cachedFFmpegPath = targetPath;
                    StaticCl.logger?.Info("FFmpeg downloaded to: " + targetPath);
                    return targetPath;
                }
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("FFmpeg download error: " + ex.Message);
                try { File.Delete(tempZip); } catch { }
                MessageBox.Show(
                    L.Get("L1_FFmpegDownloadFailed") + "\n\n" + ex.Message +
                    "\n\n" + L.Get("L1_FFmpegManualInstall"),
                    L.Get("Msg_DownloadFailed"), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            return null;
        }

        /// <summary>
        /// Joins a video file and an audio file without re-encoding ("-c copy"), overwriting the
        /// output ("-y"). Returns true only for exit code 0 and a non-empty output. A timeout
        /// returns false, while the caller's cancel is rethrown as OperationCanceledException.
        /// </summary>
        private async Task<bool> MergeWithFFmpeg(string ffmpegPath, string videoPath, string audioPath, string outputPath, CancellationToken ct)
        {
            System.Diagnostics.Process? process = null;
            try
            {
                var psi = new System.Diagnostics.ProcessStartInfo(ffmpegPath)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardOutput = false,
                    RedirectStandardError = true
                };
                // Each ArgumentList element is passed as one argument, so paths with spaces need
                // no manual quoting.
                foreach (var arg in new[] { "-i", videoPath, "-i", audioPath, "-c", "copy", "-y", outputPath })
                    psi.ArgumentList.Add(arg);

                process = new System.Diagnostics.Process { StartInfo = psi };
                process.Start();

                // stderr is read while the process runs, so FFmpeg cannot stall on a full stderr
                // pipe while this code waits for it to exit.
                var stderrTask = process.StandardError.ReadToEndAsync();

                // The wait ends at whichever comes first: the caller's cancel or five minutes.
                using var mergeTimeout = new CancellationTokenSource(TimeSpan.FromMinutes(5));
                using var linked = CancellationTokenSource.CreateLinkedTokenSource(ct, mergeTimeout.Token);

                try
                {
                    await process.WaitForExitAsync(linked.Token);
                }
                catch (OperationCanceledException)
                {
                    // Kill(true) ends the whole process tree. If the caller's token was cancelled,
                    // ThrowIfCancellationRequested rethrows and the filter below lets it pass;
                    // otherwise it was the timeout, which is reported as a plain failure.
                    try { process.Kill(true); } catch { }
                    StaticCl.logger?.Error("FFmpeg merge cancelled or timed out");
                    // The user's cancel goes on to the caller's cancel branch; a timeout is a failure.
                    ct.ThrowIfCancellationRequested();
                    return false;
                }

                // The process has exited by now, so this read completes with the full log.
                string stderr = await stderrTask;

                // On a non-zero exit the full stderr log is written to the logger, which helps
                // diagnose unsupported codecs or broken inputs.
                if (process.ExitCode != 0)
                {
                    StaticCl.logger?.Error($"FFmpeg merge failed (exit {process.ExitCode}): {stderr}");
                    return false;
                }

                // Exit code 0 is not enough: the output file must exist and contain data.
                return File.Exists(outputPath) && new FileInfo(outputPath).Length > 0;
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                // Other failures, such as Start throwing, kill the process only if it is still
                // running.
                try { if (process != null && !process.HasExited) process.Kill(true); } catch { }
                StaticCl.logger?.Error("FFmpeg merge error: " + ex.Message);
                return false;
            }
            finally
            {
                // Disposed on every path, including the rethrown cancel.
                process?.Dispose();
            }
        }

        // Convert audio container (M4A/MP4) to MP3 using FFmpeg
        private async Task<bool> ConvertToMp3(string ffmpegPath, string inputPath, string outputPath, CancellationToken ct)
        {
            // Same process handling as MergeWithFFmpeg, but the audio is re-encoded with the LAME
            // encoder at VBR quality 2. FFmpeg detects the input format from the file itself, not
            // from its extension.
            System.Diagnostics.Process? process = null;
            try
            {
                var psi = new System.Diagnostics.ProcessStartInfo(ffmpegPath)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardOutput = false,
                    RedirectStandardError = true
                };
                // "-qscale:a 2" matches the "High Quality" local preset, and "-y" overwrites an
                // existing output.
                foreach (var arg in new[] { "-i", inputPath, "-codec:a", "libmp3lame", "-qscale:a", "2", "-y", outputPath })
                    psi.ArgumentList.Add(arg);

                process = new System.Diagnostics.Process { StartInfo = psi };
                process.Start();

                var stderrTask = process.StandardError.ReadToEndAsync();

                // The five-minute limit covers the whole encode. A timeout returns false, while a
                // cancel propagates as in MergeWithFFmpeg.
                using var convertTimeout = new CancellationTokenSource(TimeSpan.FromMinutes(5));
                using var linked = CancellationTokenSource.CreateLinkedTokenSource(ct, convertTimeout.Token);

                try
                {
                    await process.WaitForExitAsync(linked.Token);
                }
                catch (OperationCanceledException)
                {
                    try { process.Kill(true); } catch { }
                    StaticCl.logger?.Error("FFmpeg MP3 conversion cancelled or timed out");
                    // The user's cancel goes on to the caller's cancel branch; a timeout is a failure.
                    ct.ThrowIfCancellationRequested();
                    return false;
                }

                string stderr = await stderrTask;

                // A non-zero exit is logged with its full stderr and returns false.
                if (process.ExitCode != 0)
                {
                    StaticCl.logger?.Error($"FFmpeg MP3 conversion failed (exit {process.ExitCode}): {stderr}");
                    return false;
                }

                // A zero-length MP3 counts as failure, which sends StartYouTubeDownload to its M4A
                // fallback.
                return File.Exists(outputPath) && new FileInfo(outputPath).Length > 0;
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                try { if (process != null && !process.HasExited) process.Kill(true); } catch { }
                StaticCl.logger?.Error("FFmpeg MP3 conversion error: " + ex.Message);
                return false;
            }
            finally
            {
                process?.Dispose();
            }
        }


        /// <summary>
        /// The array order is the combo order: StartLocalFileExtraction maps SelectedIndex straight
        /// to an entry, and index 1 is the default. The codec strings are split on single spaces,
        /// so no value inside them may contain a space.
        /// </summary>
        private static readonly (string Label, string CodecArgs)[] LocalAudioPresets = new[]
        {
            ("MP3 — Best Quality (VBR ~245 kbps)", "-codec:a libmp3lame -qscale:a 0"),
            ("MP3 — High Quality (VBR ~190 kbps)", "-codec:a libmp3lame -qscale:a 2"),
            ("MP3 — Standard (VBR ~130 kbps)", "-codec:a libmp3lame -qscale:a 6"),
            ("MP3 — Compact (VBR ~65 kbps)", "-codec:a libmp3lame -qscale:a 9"),
        };

        /// <summary>
        /// Switches the view into local file mode. The YouTube state is cleared so
        /// BtnDownload_Click's second case cannot fire, and the quality combo is filled with the
        /// MP3 presets.
        /// </summary>
        private void LnkBrowseFile_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                Title = "Select a video or audio file",
                Filter = "Video files|*.mp4;*.mkv;*.avi;*.mov;*.wmv;*.webm;*.flv;*.m4v|" +
                         "Audio files|*.mp3;*.wav;*.m4a;*.aac;*.flac;*.ogg;*.wma|All files|*.*",
                FilterIndex = 1
            };
            // Cancelling the dialog leaves the view exactly as it was.
            if (dlg.ShowDialog() != true) return;

            _isLocalFileMode = true;
            _localFilePath = dlg.FileName;
            _readyToDownload = false;
            _currentVideo = null;
            _currentQualityOptions = null;
            _currentAudioOnlyOptions = null;

            TxtUrl.Text = _localFilePath;
            // The box shows the picked path and is locked, so the path cannot be edited.
            // ResetDownloadState unlocks and clears it.
            TxtUrl.IsReadOnly = true;
            TxtUrl.Foreground = MutedB();

            var fi = new FileInfo(_localFilePath);
            // Example: 3670016 bytes shows "3.5 MB", and 512000 bytes shows "500 KB".
            string sizeStr = fi.Length / (1024.0 * 1024) >= 1 ? $"{fi.Length / (1024.0 * 1024):F1} MB" : $"{fi.Length / 1024.0:F0} KB";
            LblVideoInfo.Text = "Local file: " + fi.Name + "  |  Size: " + sizeStr;
            LblVideoInfo.Visibility = Visibility.Visible;

            // Show quality column, hide mode column
            PnlModeQuality.Visibility = Visibility.Visible;
            // The video/audio mode switch does not apply to a local file, so only the quality
            // column is shown.
            PnlMode.Visibility = Visibility.Collapsed;
            CmbQuality.Items.Clear();
            foreach (var (label, _) in LocalAudioPresets)
                CmbQuality.Items.Add(label);
            // Index 1 pre-selects the "High Quality" preset.
            CmbQuality.SelectedIndex = 1;
            LblQuality.Text = L.Get("DLVid_AudioQuality");

            // The next button press goes to the first case in BtnDownload_Click, which starts the
            // extraction.
            _readyToDownload = true;
            BtnDownload.Content = "Extract Audio";
            SetStatus(L.Get("DLStatus_PickQualityExtract"), SuccessB());
        }

        /// <summary>
        /// Checks run in order: the file exists, the free limit, consent, then FFmpeg; only then
        /// does FFmpeg convert with the chosen preset under a 10-minute limit. Returning early on
        /// the limit, consent or FFmpeg keeps local mode and _readyToDownload, so the same file can
        /// be tried again; a missing file resets everything.
        /// </summary>
        private async Task StartLocalFileExtraction()
        {
            if (!File.Exists(_localFilePath))
            {
                MessageBox.Show(L.Get("Msg_FileNotFound"),
                    L.Get("Msg_FileNotFoundTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                ResetDownloadState();
                return;
            }

            // Respect the free-tier download cap
            if (!CheckFreeUserDownloadCount()) return;

            // Compliance gate — MANDATORY for PRO as well as free.
            if (!ShowConsentDialog())
            {
                SetStatus(L.Get("DLStatus_ExtractCancelledByUser"), MutedB());
                return;
            }

            // Created before the FFmpeg lookup so the token also covers a possible FFmpeg
            // download.
            _cts = new CancellationTokenSource();
            var ct = _cts.Token;

            var ffmpegPath = await EnsureFFmpegAsync(ct);
            if (ffmpegPath == null)
            {
                MessageBox.Show(L.Get("L1_FFmpegRequiredExtract"),
                    L.Get("Msg_FFmpegRequired"), MessageBoxButton.OK, MessageBoxImage.Warning);
                // This return bypasses ResetDownloadState, so the source is disposed here.
                _cts?.Dispose();
                _cts = null;
                return;
            }

            // Always MP3 output, named after the source file (the source may
            // legitimately be an audio file).
            string safeTitle = SanitizeFileName(Path.GetFileNameWithoutExtension(_localFilePath));
            // The output is named after the source file, so "lecture.mkv" becomes
            // "lecture_<yyyyMMdd_HHmmss>.mp3".
            string fileName = $"{safeTitle}_{DateTime.Now:yyyyMMdd_HHmmss}.mp3";
            string filePath = Path.Combine(DownloadFolder, fileName);
            _downloadedFilePath = filePath;
            _lastDownloadWasAudio = true;

            Directory.CreateDirectory(DownloadFolder);

            _isDownloading = true;
            _readyToDownload = false;
            BtnDownload.IsEnabled = false;
            BtnCancel.IsEnabled = true;
            PbProgress.Visibility = Visibility.Visible;
            // Indeterminate, because FFmpeg's progress is not read.
            PbProgress.IsIndeterminate = true;
            StartBusyStatus("Extracting audio...");
            ActivityStat.AddData("LocalAudioExtractStart", 1, 0, 0);

            try
            {
                int qualityIndex = CmbQuality.SelectedIndex;
                // Falls back to the High Quality preset when nothing is selected (index -1) or the
                // index is out of range.
                if (qualityIndex < 0 || qualityIndex >= LocalAudioPresets.Length) qualityIndex = 1;
                string codecArgs = LocalAudioPresets[qualityIndex].CodecArgs;

                var psi = new System.Diagnostics.ProcessStartInfo(ffmpegPath)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardOutput = false,
                    RedirectStandardError = true
                };
                psi.ArgumentList.Add("-i");
                psi.ArgumentList.Add(_localFilePath);
                // "-codec:a libmp3lame -qscale:a 0" splits into four separate arguments.
                foreach (var codecArg in codecArgs.Split(' '))
                    psi.ArgumentList.Add(codecArg);
                psi.ArgumentList.Add("-y");
                psi.ArgumentList.Add(filePath);

                using (var process = new System.Diagnostics.Process { StartInfo = psi })
                {
                    process.Start();
                    var stderrTask = process.StandardError.ReadToEndAsync();
                    // Unlike the two FFmpeg helpers, a timeout here is rethrown just like a
                    // cancel, so both end in the "cancelled" branch below.
                    using var timeout = new CancellationTokenSource(TimeSpan.FromMinutes(10));
                    using var linked = CancellationTokenSource.CreateLinkedTokenSource(ct, timeout.Token);
                    try { await process.WaitForExitAsync(linked.Token); }
                    catch (OperationCanceledException) { try { process.Kill(true); } catch { } throw; }
                    // Awaited only after the exit, by which time stderr holds the whole log.
                    string stderr = await stderrTask;

                    if (process.ExitCode != 0)
                    {
                        StaticCl.logger?.Error($"FFmpeg extract failed (exit {process.ExitCode}): {stderr}");
                        SetStatus(L.Get("DLStatus_ExtractFailed"), ErrorB());
                        MessageBox.Show(L.Get("L1_ExtractAudioFailed"),
                            L.Get("L1_ExtractionErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
                        CleanupPartialFile();
                        return;
                    }

                    // A zero exit code with a missing or empty output file is treated as failure.
                    if (!File.Exists(filePath) || new FileInfo(filePath).Length == 0)
                    {
                        SetStatus(L.Get("DLStatus_ExtractEmpty"), ErrorB());
                        CleanupPartialFile();
                        return;
                    }

                    // Count extraction against the free-tier download quota
                    // (extraction and YouTube downloads share the same counter).
                    IncrementDownloadCount();

                    // Recorded in addition to the generic completion stat that OnDownloadComplete
                    // adds.
                    ActivityStat.AddData("LocalAudioExtractComplete", 1, 0, 0);
                    OnDownloadComplete();
                }
            }
            catch (OperationCanceledException)
            {
                // Reached by the user's cancel and by the 10-minute timeout alike; the partial MP3
                // is deleted.
                SetStatus(L.Get("DLStatus_ExtractCancelled"), WarnB());
                CleanupPartialFile();
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("Local audio extraction error: " + ex.Message);
                SetStatus(L.Get("DLStatus_ExtractFailed"), ErrorB());
                MessageBox.Show(
                    L.Get("L1_ExtractionFailed") + "\n\n" + ex.Message,
                    L.Get("Common_Error"), MessageBoxButton.OK, MessageBoxImage.Error);
                CleanupPartialFile();
            }
            finally
            {
                // Always runs. ResetDownloadState also leaves local mode and empties the URL box,
                // so every finished extraction, successful or not, requires picking the file
                // again.
                PbProgress.IsIndeterminate = false;
                ResetDownloadState();
            }
        }


        // ------------------------------------------------------------------
        // Helpers
        // ------------------------------------------------------------------

        private bool CheckFreeUserDownloadCount()
        {
            // PRO users always pass. Free users pass with a count of 0 or 1 and are blocked at 2.
            // The count only rises after a successful download, so a failed attempt does not use
            // up the quota.
            if (StaticCl.isUserPro) return true;
            if (StaticCl.loggedUserObj.VideoDownloadCount >= 2)
            {
                UtilityFn.ProFeature(
                    "You have reached the free limit of 2 video downloads.\nUpgrade to PRO for unlimited downloads.",
                    "Unlimited video downloads");
                return false;
            }
            return true;
        }

        private bool ShowConsentDialog()
        {
            // The dialog is owned by the hosting window so it stays on top of it. Only a
            // DialogResult of true counts as consent; closing the window returns false.
            var dlg = new DownloadConsentWindow { Owner = Window.GetWindow(this) };
            return dlg.ShowDialog() == true;
        }

        /// <summary>
        /// Only free users are counted. The in-memory count rises first, so the quota holds for
        /// this session even if saving it to the database fails.
        /// </summary>
        private void IncrementDownloadCount()
        {
            if (StaticCl.isUserPro) return;
            StaticCl.loggedUserObj.VideoDownloadCount++;
            try
            {
                // A new context for each save. Update attaches the user object as modified, so all
                // of its columns are written, not just the counter.
                using var db = new text2speechDbContext();
                db.Update(StaticCl.loggedUserObj);
                db.SaveChanges();
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("Error saving download count: " + ex.Message);
            }
            UpdateFreeLimitsLabel();
        }

        /// <summary>
        /// Called after any download/extraction completes. Sets the progress bar
        /// to 100 %, switches the status row to the green "completion" brush,
        /// fires the activity-stat trace, and surfaces the post-download
        /// action bar (player + Extract MP3 / Save As / Open Folder / Copy
        /// Path). The actual MediaPlayer.Source assignment is deferred until
        /// the user clicks Play — that way the file is guaranteed to be
        /// fully flushed by FFmpeg before the player opens a read handle, and
        /// any decoder error becomes a clear MessageBox instead of a buffering
        /// spinner that gives no signal the file is broken.
        /// </summary>
        private void OnDownloadComplete()
        {
            // Sets the bar to 100 because the throttled progress loop can stop reporting just
            // short of it.
            PbProgress.Value = 100;
            SetStatus(L.Get("DLStatus_Complete"), SuccessB());
            ActivityStat.AddData("VideoDownloadComplete", 1, 0, 0);
            try
            {
                PnlVideoActions.Visibility = Visibility.Visible;
                PnlVideoPlayer.Visibility = Visibility.Visible;
                // Clearing Source releases any earlier file and makes BtnPlay_Click load the new
                // path on its first press.
                MediaPlayer.Source = null;
                // Snapshot stays disabled until Play, which BtnPlay_Click turns it back on with.
                if (BtnSnapshot != null) BtnSnapshot.IsEnabled = false;
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("Error loading media player: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the controls and flags to idle. It leaves _downloadedFilePath, the option lists
        /// and the post-download panels alone, so the last result's actions keep working.
        /// </summary>
        private void ResetDownloadState()
        {
            _isDownloading = false;
            _readyToDownload = false;
            BtnDownload.Content = "Download Video";
            BtnDownload.IsEnabled = true;
            BtnCancel.IsEnabled = false;
            PnlMode.Visibility = Visibility.Collapsed;      // hide mode column until next fetch
            LblQuality.Text = L.Get("DLVid_QualityColon");  // restore default label
            StopBusyStatus();
            // After this, Cancel and CancelDownload do nothing until the next run creates a new
            // source.
            _cts?.Dispose();
            _cts = null;
            // Reset local file mode so user can pick a new file or type a URL
            if (_isLocalFileMode)
            {
                _isLocalFileMode = false;
                _localFilePath = "";
                TxtUrl.IsReadOnly = false;
                // Restores the normal text colour that local mode had muted.
                TxtUrl.Foreground = (Brush)FindResource("TextPrimaryBrush");
                TxtUrl.Text = "";
            }
        }

        private void CleanupPartialFile()
        {
            // Does nothing when no output path is recorded or the file is already gone. When the
            // file exists the path is cleared after the delete attempt, even if the delete failed,
            // so the action buttons stop pointing at it.
            if (!string.IsNullOrEmpty(_downloadedFilePath) && File.Exists(_downloadedFilePath))
            {
                try { File.Delete(_downloadedFilePath); } catch { }
                _downloadedFilePath = "";
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling makes the pending read, write or FFmpeg wait throw
            // OperationCanceledException, and the running method's cancel handler cleans up.
            _cts?.Cancel();
        }

        /// <summary>
        /// Called from MainForm1.ShowOnly when the user navigates away.
        /// Cancels any in-flight download so the file isn't orphaned.
        /// </summary>
        public void CancelDownload()
        {
            _cts?.Cancel();
        }

        // Open the download folder in Explorer with the current file (or latest) selected
        private void LnkOpenFolder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // "/select" opens Explorer with the file highlighted; the path is quoted because
                // it may contain spaces.
                if (!string.IsNullOrEmpty(_downloadedFilePath) && File.Exists(_downloadedFilePath))
                    System.Diagnostics.Process.Start("explorer.exe", $"/select,\"{_downloadedFilePath}\"");
                else
                {
                    // Without a file to select, the folder itself is opened, and it is created
                    // first so Explorer has something to open.
                    Directory.CreateDirectory(DownloadFolder);
                    System.Diagnostics.Process.Start("explorer.exe", DownloadFolder);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(L.Get("L1_CouldNotOpenFolder") + "\n\n" + ex.Message,
                    L.Get("Common_Error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // Copy the downloaded file's full path to the clipboard
        private void LnkCopyPath_Click(object sender, RoutedEventArgs e)
        {
            // With no recorded path there is nothing to copy, so no status is shown either.
            if (string.IsNullOrEmpty(_downloadedFilePath)) return;
            Clipboard.SetText(_downloadedFilePath);
            SetStatus(L.Get("DLStatus_PathCopied"), SuccessB());
        }

        private void BtnPlay_Click(object sender, RoutedEventArgs e)
        {
            // Only the first Play after a download sets the Source; later presses resume the file
            // that is already loaded.
            if (MediaPlayer.Source == null && !string.IsNullOrEmpty(_downloadedFilePath) && File.Exists(_downloadedFilePath))
            {
                MediaPlayer.Source = new Uri(_downloadedFilePath, UriKind.Absolute);
            }
            // Play errors are swallowed, so a file that cannot be played does not crash the view.
            try { MediaPlayer.Play(); } catch { }
            // Snapshot is enabled once playback has been requested.
            if (BtnSnapshot != null) BtnSnapshot.IsEnabled = true;
        }

        private void BtnPause_Click(object sender, RoutedEventArgs e)
        {
            try { MediaPlayer.Pause(); } catch { }
        }

        private void BtnStop_Click(object sender, RoutedEventArgs e)
        {
            try { MediaPlayer.Stop(); } catch { }
        }

        /// <summary>
        /// Lets the user save a copy of the last download/extract wherever they want.
        /// The app NEVER generates a new filename without asking — the user picks the
        /// full path via a SaveFileDialog.
        /// </summary>
        private void BtnSaveAs_Click(object sender, RoutedEventArgs e)
        {
            // Save As needs an existing output file; a deleted or cleaned-up file shows an
            // information box instead.
            if (string.IsNullOrEmpty(_downloadedFilePath) || !File.Exists(_downloadedFilePath))
            {
                MessageBox.Show(L.Get("Msg_NoDownloadedToSave"),
                    L.Get("Common_SaveAs"), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            try
            {
                // The filter follows the file's extension: ".mp4" gives "MP4 file
                // (*.mp4)|*.mp4|All files (*.*)|*.*", and a file without an extension gets only
                // "All files".
                string currentExt = Path.GetExtension(_downloadedFilePath);
                var save = new Microsoft.Win32.SaveFileDialog
                {
                    Title = "Save as…",
                    FileName = Path.GetFileName(_downloadedFilePath),
                    Filter = string.IsNullOrEmpty(currentExt)
                        ? "All files (*.*)|*.*"
                        : $"{currentExt.TrimStart('.').ToUpperInvariant()} file (*{currentExt})|*{currentExt}|All files (*.*)|*.*",
                };
                if (save.ShowDialog(Window.GetWindow(this)) == true)
                {
                    // Copies rather than moves, so the player and the other actions keep using the
                    // file in the download folder.
                    File.Copy(_downloadedFilePath, save.FileName, overwrite: true);
                    // Save-As is purely a copy operation; playback keeps using
                    // the original file in KaizenDownloads.
                    SetStatus("Saved to " + save.FileName, SuccessB());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(L.Get("L1_CouldNotSaveFile") + "\n" + ex.Message,
                    L.Get("Msg_SaveError"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Converts the downloaded file (MP4, M4A, WebM, MKV) to MP3 using FFmpeg
        /// and saves the resulting audio to the user's chosen path. No-op if the
        /// source is already MP3.
        /// </summary>
        private async void BtnExtractMp3_Click(object sender, RoutedEventArgs e)
        {
            // Needs the recorded output file to still exist on disk.
            if (string.IsNullOrEmpty(_downloadedFilePath) || !File.Exists(_downloadedFilePath))
            {
                MessageBox.Show(L.Get("Msg_NoDownloadedToConvert"),
                    L.Get("DLVid_ExtractMp3"), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            string srcExt = Path.GetExtension(_downloadedFilePath);
            // Case-insensitive, so ".MP3" is also recognised as already being MP3.
            if (srcExt.Equals(".mp3", StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show(L.Get("Msg_AlreadyMp3"),
                    L.Get("L1_AlreadyMp3Title"), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            var save = new Microsoft.Win32.SaveFileDialog
            {
                Title = "Save MP3 as…",
                FileName = Path.GetFileNameWithoutExtension(_downloadedFilePath) + ".mp3",
                Filter = "MP3 audio (*.mp3)|*.mp3",
            };
            // Cancelling the save dialog aborts before any busy state or disabled buttons are set
            // up.
            if (save.ShowDialog(Window.GetWindow(this)) != true) return;

            string outPath = save.FileName;
            // Both file actions are disabled while FFmpeg reads the source file; the finally turns
            // them back on.
            BtnExtractMp3.IsEnabled = false;
            BtnSaveAs.IsEnabled = false;
            StartBusyStatus("Extracting MP3 — this can take a moment…");

            try
            {
                // Nothing calls Cancel on this local source, so the conversion ends only by
                // finishing, failing, or hitting ConvertToMp3's five-minute limit.
                using var cts = new CancellationTokenSource();
                string? ffmpegPath = await EnsureFFmpegAsync(cts.Token);
                if (ffmpegPath == null)
                {
                    StopBusyStatus();
                    SetStatus(L.Get("DLStatus_NoFFmpeg"), ErrorB());
                    MessageBox.Show(L.Get("L1_FFmpegMissingMsg"),
                        L.Get("Msg_FFmpegRequired"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // Writes to the path the user chose; the downloaded file stays untouched.
                bool ok = await ConvertToMp3(ffmpegPath, _downloadedFilePath, outPath, cts.Token);
                StopBusyStatus();
                if (ok && File.Exists(outPath))
                {
                    SetStatus("MP3 saved to " + outPath, SuccessB());
                }
                else
                {
                    SetStatus(L.Get("DLStatus_Mp3Failed"), ErrorB());
                }
            }
            catch (Exception ex)
            {
                StopBusyStatus();
                SetStatus("Extract MP3 failed: " + ex.Message, ErrorB());
                StaticCl.logger?.Error("BtnExtractMp3_Click: " + ex.Message);
            }
            finally
            {
                BtnExtractMp3.IsEnabled = true;
                BtnSaveAs.IsEnabled = true;
            }
        }

        /// <summary>
        /// Video-only screenshot — renders the current MediaElement frame into a
        /// RenderTargetBitmap and saves it as a PNG at a user-chosen path.
        /// </summary>
        private void BtnSnapshot_Click(object sender, RoutedEventArgs e)
        {
            // Refuses while no file is loaded or the player has no on-screen size yet.
            if (MediaPlayer.Source == null
                || MediaPlayer.ActualWidth <= 0 || MediaPlayer.ActualHeight <= 0
                || (MediaPlayer.NaturalVideoWidth.Equals(0) && MediaPlayer.NaturalVideoWidth <= 0))
            {
                MessageBox.Show(L.Get("Msg_PressPlayFirst"), L.Get("DLVid_Snapshot"), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            try
            {
                // Uses the video's own pixel size when known, otherwise the on-screen size, and at
                // least 1. For example, a 1920×1080 video shown in a 640×360 element gives a
                // 1920×1080 bitmap.
                int w = (int)Math.Max(1, MediaPlayer.NaturalVideoWidth > 0 ? MediaPlayer.NaturalVideoWidth : MediaPlayer.ActualWidth);
                int h = (int)Math.Max(1, MediaPlayer.NaturalVideoHeight > 0 ? MediaPlayer.NaturalVideoHeight : MediaPlayer.ActualHeight);
                var bmp = new System.Windows.Media.Imaging.RenderTargetBitmap(w, h, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
                var dv = new System.Windows.Media.DrawingVisual();
                using (var dc = dv.RenderOpen())
                {
                    dc.DrawVideo(null, new System.Windows.Rect(0, 0, w, h));
                    // A VisualBrush of the player stretched over the whole rectangle scales the
                    // current frame to w×h. Rendering at 96 DPI makes one bitmap pixel equal one
                    // device-independent unit.
                    dc.DrawRectangle(new System.Windows.Media.VisualBrush(MediaPlayer), null, new System.Windows.Rect(0, 0, w, h));
                }
                bmp.Render(dv);

                // Always prompt with a per-save filename so the user can see / set
                // the exact path. Default filename embeds the source name.
                var save = new Microsoft.Win32.SaveFileDialog
                {
                    Title = "Save snapshot as…",
                    FileName = Path.GetFileNameWithoutExtension(_downloadedFilePath ?? "frame") + "_snapshot.png",
                    Filter = "PNG image (*.png)|*.png",
                };
                // Cancelling the dialog discards the rendered frame.
                if (save.ShowDialog(Window.GetWindow(this)) != true) return;
                // FileMode.Create overwrites an existing file at the chosen path.
                using var fs = new FileStream(save.FileName, FileMode.Create, FileAccess.Write);
                var enc = new System.Windows.Media.Imaging.PngBitmapEncoder();
                enc.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bmp));
                enc.Save(fs);
                SetStatus("Snapshot saved to " + save.FileName, SuccessB());
            }
            catch (Exception ex)
            {
                MessageBox.Show(L.Get("L1_CouldNotSaveSnapshot") + "\n" + ex.Message, L.Get("Msg_SnapshotError"), MessageBoxButton.OK, MessageBoxImage.Error);
                StaticCl.logger?.Error("BtnSnapshot_Click: " + ex.Message);
            }
        }

        /// <summary>
        /// Replaces every character Windows forbids in file names with '_', cuts the result to 100
        /// characters, then trims spaces. Example: "Part 1: A/B?" becomes "Part 1_ A_B_". Because
        /// the trim runs last, the result can be shorter than 100.
        /// </summary>
        private static string SanitizeFileName(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            if (name.Length > 100) name = name.Substring(0, 100);
            return name.Trim();
        }

        // Fixed green used for success messages, independent of the theme.
        private static readonly Brush _successTextBrush = new SolidColorBrush(Color.FromRgb(0x15, 0x80, 0x3D));

        /// <summary>
        /// One entry in CmbQuality. Which streams are set decides the kind: VideoOnlyStream plus
        /// AudioStream means merge, MuxedStream alone means a single download, and AudioStream with
        /// IsAudioOnly means MP3 conversion.
        /// </summary>
        private sealed class QualityOption
        {
            /// <summary>
            /// The text shown in CmbQuality.
            /// </summary>
            public string Label { get; set; } = "";
            /// <summary>
            /// Set only for merged options, always together with AudioStream.
            /// </summary>
            public YoutubeExplode.Videos.Streams.VideoOnlyStreamInfo? VideoOnlyStream { get; set; }
            /// <summary>
            /// Set for merged options and for audio-only options.
            /// </summary>
            public YoutubeExplode.Videos.Streams.AudioOnlyStreamInfo? AudioStream { get; set; }
            /// <summary>
            /// Set only for pre-muxed options.
            /// </summary>
            public YoutubeExplode.Videos.Streams.MuxedStreamInfo? MuxedStream { get; set; }
            /// <summary>
            /// Decides which path StartYouTubeDownload takes before NeedsMerge is checked.
            /// </summary>
            public bool IsAudioOnly { get; set; }
            /// <summary>
            /// Depends only on the video-only stream, so an audio-only option, which has no video
            /// stream, is never treated as a merge.
            /// </summary>
            public bool NeedsMerge => VideoOnlyStream != null;
            /// <summary>
            /// Size used for the progress total. Example: a 40 MB video-only stream plus 10 MB of
            /// audio gives 50 MB; an audio-only option uses its audio size alone.
            /// </summary>
            public long TotalBytes => IsAudioOnly
                ? AudioStream?.Size.Bytes ?? 0
                : NeedsMerge
                    ? VideoOnlyStream!.Size.Bytes + (AudioStream?.Size.Bytes ?? 0)
                    : MuxedStream!.Size.Bytes;
            // A merged download is written as MP4; a pre-muxed one keeps its stream's container.
            public string Container => IsAudioOnly ? "mp3" : MuxedStream?.Container.Name ?? "mp4";
            /// <summary>
            /// Audio-only options report 0. The height drives the merged/muxed duplicate check and
            /// the descending sort in FetchYouTubeInfo.
            /// </summary>
            public int MaxHeight => IsAudioOnly ? 0
                : NeedsMerge ? VideoOnlyStream!.VideoQuality.MaxHeight
                : MuxedStream!.VideoQuality.MaxHeight;
        }
    }
}
