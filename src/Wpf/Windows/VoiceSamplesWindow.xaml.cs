/*
 * Shows a details window for one voice: info panels built from the voice's text fields, and one
 * card per voice sample with a Play/Stop button and an animated waveform. Samples come from a
 * comma-separated list of "info;url;localPath" entries. Clicking Play either stops that card's
 * running sample or finds the audio file at its stored path or in a per-user cache folder,
 * downloading it with retries when it is absent and writing the new path back to the database.
 * Playback runs through NAudio on a thread-pool thread, with players and readers held in
 * dictionaries keyed by the sample's position and guarded by a lock. Closing raises a flag that
 * the async steps check, then stops audio, cancels downloads and disposes the HTTP client.
 */
using NAudio.Wave;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using TextToSpeech.Wpf.Localization;
using System.Windows.Data;
using Path = System.IO.Path;

namespace TextToSpeech.Wpf.Windows
{
    public partial class VoiceSamplesWindow : Window
    {
        /// <summary>
        /// Fixed colours for the card visuals: primary for the badge number, the waveform bars, the
        /// idle Play button and the playing status; error for the Stop button and the load-error
        /// text; muted for the loading button and the empty-state text.
        /// </summary>
        private static readonly SolidColorBrush PrimaryBrush   = new SolidColorBrush(Color.FromRgb(0x4F, 0x6E, 0xF7));
        private static readonly SolidColorBrush ErrorBrush     = new SolidColorBrush(Color.FromRgb(0xEF, 0x44, 0x44));
        private static readonly SolidColorBrush MutedBrush     = new SolidColorBrush(Color.FromRgb(0xC0, 0xC4, 0xD4));

        private readonly VoiceViewModel          _voice;
        private readonly HttpClient              _httpClient;
        /// <summary>
        /// Every dictionary here is keyed by the sample's position in the voice's sample string,
        /// which is the same index used for the card badge and for the database write-back.
        /// </summary>
        private readonly Dictionary<int, IWavePlayer>            _activePlayers = new Dictionary<int, IWavePlayer>();
        private readonly Dictionary<int, AudioFileReader>        _activeReaders = new Dictionary<int, AudioFileReader>();
        private readonly Dictionary<int, SampleCardChrome>       _cards         = new Dictionary<int, SampleCardChrome>();
        /// <summary>
        /// Holds the cancellation source of each running download so Window_Closing can cancel it;
        /// the entry is disposed and removed when that download ends.
        /// </summary>
        private readonly Dictionary<int, CancellationTokenSource> _downloadCts    = new Dictionary<int, CancellationTokenSource>();
        /// <summary>
        /// Marks an index whose download is in progress, so a second request for the same index is
        /// refused instead of writing the same file twice.
        /// </summary>
        private readonly Dictionary<int, bool>                   _downloading   = new Dictionary<int, bool>();
        /// <summary>
        /// Players and readers are stored on a thread-pool thread and removed on the UI thread, so
        /// access to them and to _downloading goes through this lock. A key present in
        /// _activePlayers is what marks a card as currently playing.
        /// </summary>
        private readonly object  _lock = new object();
        /// <summary>
        /// Set first thing in Window_Closing and checked after each await in PlaySampleAsync and in
        /// the playback-stopped handler, so work that finishes late does not touch the UI or start
        /// audio.
        /// </summary>
        private bool             _isClosing = false;
        /// <summary>
        /// Filled by InitializeVoiceCache with a folder under application data, or under the temp
        /// folder if that fails.
        /// </summary>
        private string           _cacheDir = "";

        /// <summary>Number of bars in each sample card's waveform StackPanel.</summary>
        private const int WaveformBarCount = 16;

        public VoiceSamplesWindow(VoiceViewModel voiceModel)
        {
            InitializeComponent();
            _voice  = voiceModel;
            // One client serves every download of this window and is disposed in Window_Closing; a
            // request that hits the five-minute timeout is retried by DownloadVoiceSampleAsync.
            _httpClient = new HttpClient { Timeout = TimeSpan.FromMinutes(5) };
            // Runs in the constructor so _cacheDir is set before any Play click can need it.
            InitializeVoiceCache();
        }

        private void InitializeVoiceCache()
        {
            try
            {
                var appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                _cacheDir = Path.Combine(appData, "galsarex", "voicesamples");
                // CreateDirectory does nothing when the folder already exists, so this runs safely
                // on every window open.
                Directory.CreateDirectory(_cacheDir);
            }
            catch (Exception ex)
            {
                // When the application-data folder can't be created, the user is warned and the
                // cache moves under the temp folder with the same two subfolders.
                MessageBox.Show(L.Get("L4_ErrorInitCacheDir") + ": " + ex.Message, L.Get("Msg_InitError"), MessageBoxButton.OK, MessageBoxImage.Warning);
                _cacheDir = Path.Combine(Path.GetTempPath(), "galsarex", "voicesamples");
                Directory.CreateDirectory(_cacheDir);
            }
        }

        #region Window Events

        /// <summary>
        /// Fills the header and info panels, then builds the sample cards; an exception from any
        /// step is shown in LblLoading in red instead of a dialog.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LblVoiceName.Text    = _voice.DisplayName ?? "Voice";
                // Only non-empty gender, voice type and short name are joined, so missing fields
                // leave no stray separators; with only gender and short name set, the line has two
                // parts and one separator.
                var bits = new List<string>();
                if (!string.IsNullOrEmpty(_voice.Gender))          bits.Add(_voice.Gender);
                if (!string.IsNullOrEmpty(_voice.FrontendVoiceType)) bits.Add(_voice.FrontendVoiceType);
                if (!string.IsNullOrEmpty(_voice.ShortName))        bits.Add(_voice.ShortName);
                LblVoiceDetails.Text = string.Join("  \u2022  ", bits);

                // Each Populate method only ever sets its panel to Visible, so a panel with no
                // data keeps its initial visibility from the markup.
                PopulateAbout();
                PopulateSpeaks();
                PopulateStyleAndPersonality();
                PopulateFooterStats();

                LblLoading.Visibility = Visibility.Visible;
                PopulateSamples();
                LblLoading.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                LblLoading.Text       = "Error loading samples: " + ex.Message;
                LblLoading.Foreground = ErrorBrush;
            }
        }

        // ---------- Info callout population ----------
        //
        // Every dynamic group panel (Capability, Age, Style, Personality, Scenarios)
        // uses the same "collapse when empty" pattern as PnlSpeaks: the container
        // Border/StackPanel stays Collapsed unless at least one populated item is
        // added, so the window never shows a half-empty section.
        //
        // CSV columns come in as comma-separated strings; SplitCommas trims
        // whitespace and drops blanks. Each value gets its own tag/chip.

        /// <summary>Show the About panel only when there is text to show.</summary>
        private void PopulateAbout()
        {
            // Whitespace-only descriptions count as missing.
            if (string.IsNullOrWhiteSpace(_voice.Description)) return;
            LblAbout.Text = _voice.Description;
            PnlAbout.Visibility = Visibility.Visible;
        }

        /// <summary>Populates PnlSpeaks with the primary language as a highlighted tag followed by "Also speaks:" and the remaining languages.</summary>
        private void PopulateSpeaks()
        {
            var primary = (_voice.PrimaryLang ?? "").Trim();
            // Example: primary "English" and AllLanguages "French, English (UK), German, french"
            // drops "English (UK)" as matching the primary, drops "french" as a case-insensitive
            // duplicate of "French", and sorts to French, German.
            var langs = SplitCommas(_voice.AllLanguages)
                .Where(l => !LanguageEqualsPrimary(l, primary))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(l => l, StringComparer.OrdinalIgnoreCase)
                .ToList();

            // Tracks whether anything was placed, so PnlSpeaks stays hidden when there is neither
            // a primary language nor any other language.
            bool any = false;

            // Primary is always the first thing shown if we have one — give it the highlighted "tag" treatment.
            if (!string.IsNullOrWhiteSpace(primary))
            {
                LblPrimaryLang.Text = primary;
                any = true;
            }
            else if (langs.Count > 0)
            {
                LblPrimaryLang.Text = langs[0];   // promote first lang to primary slot if no primary set
                // Removing the promoted language keeps it from appearing a second time in the
                // "Also speaks" list.
                langs.RemoveAt(0);
                any = true;
            }

            if (langs.Count > 0)
            {
                LblAlsoSpeaks.Visibility = Visibility.Visible;
                foreach (var l in langs) FlowLanguages.Children.Add(MakeTag(l));
                any = true;
            }

            if (any) PnlSpeaks.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Matches case-insensitively on equality or when either string contains the other, so
        /// primary "Hindi (India)" matches "Hindi", and primary "English" matches "English (United
        /// States)". An empty primary matches nothing, which leaves every language in the list.
        /// </summary>
        private static bool LanguageEqualsPrimary(string lang, string primary)
        {
            if (string.IsNullOrEmpty(primary)) return false;
            if (lang.Equals(primary, StringComparison.OrdinalIgnoreCase)) return true;
            // "Hindi (India)" / "English (United States)" style — match on the parenthetical language name
            if (lang.IndexOf(primary, StringComparison.OrdinalIgnoreCase) >= 0) return true;
            if (primary.IndexOf(lang, StringComparison.OrdinalIgnoreCase) >= 0) return true;
            return false;
        }

        /// <summary>Populates Capability / Age / Style / Personality / Scenarios groups from their CSV fields.</summary>
        private void PopulateStyleAndPersonality()
        {
            bool anyVisible = false;
            // The non-short-circuit |= runs all five FillGroup calls, so later groups are still
            // filled after an earlier one has already set anyVisible.
            anyVisible |= FillGroup(FlowCapability, GrpCapability, _voice.Capability);
            anyVisible |= FillGroup(FlowAge,        GrpAge,        _voice.AgeGroups);
            anyVisible |= FillGroup(FlowStyles,     GrpStyles,     _voice.VoiceStyleNames);
            anyVisible |= FillGroup(FlowPersonality, GrpPersonality, _voice.Personality);
            anyVisible |= FillGroup(FlowScenarios,  GrpScenarios,  _voice.TailoredScenarios);

            // The outer style panel appears only when at least one of the five groups received a
            // tag.
            if (anyVisible) PnlStyle.Visibility = Visibility.Visible;
        }

        private bool FillGroup(WrapPanel flow, FrameworkElement group, string csv)
        {
            // Values that differ only in case collapse to their first occurrence, then sort
            // case-insensitively; for example "Warm, calm, Calm" gives the tags "calm" and "Warm".
            var items = SplitCommas(csv)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(s => s, StringComparer.OrdinalIgnoreCase)
                .ToList();
            // Returning early leaves the group at its markup visibility and tells the caller
            // nothing was added.
            if (items.Count == 0) return false;
            foreach (var it in items) flow.Children.Add(MakeTag(it));
            group.Visibility = Visibility.Visible; // StackPanel wrapping the label + WrapPanel
            return true;
        }

        private void PopulateFooterStats()
        {
            // A missing LastUsed shows as "Never".
            var last = _voice.LastUsed.HasValue
                ? _voice.LastUsed.Value.ToString("MMM d, yyyy 'at' h:mm tt")
                : "Never";
            // A count of exactly 1 gives the singular "time"; any other count, including 0, gives
            // "times".
            LblFooterStats.Text = $"You've used this voice {_voice.NoOfTimesUsed} time{(_voice.NoOfTimesUsed == 1 ? "" : "s")}  ·  Last used: {last}";
        }

        /// <summary>Creates a rounded neutral tag for a single value in Capability / Age / Style / Personality / Scenarios panels.</summary>
        private Border MakeTag(string text)
        {
            // The tag's shape comes from the DetailsTag style and its text colour from the
            // PrimaryBrush resource, both found through this window's resource lookup.
            var b = new Border
            {
                Style = (Style)FindResource("DetailsTag")
            };
            b.Child = new TextBlock
            {
                Text       = text,
                FontSize   = 11,
                FontWeight = FontWeights.SemiBold,
                Foreground = (Brush)FindResource("PrimaryBrush")
            };
            return b;
        }

        /// <summary>Splits a comma-separated string into non-empty tokens, trimming whitespace.</summary>
        private static IEnumerable<string> SplitCommas(string csv)
        {
            // Null or blank input yields nothing. Otherwise each piece is trimmed and empty pieces
            // are dropped, so " a, ,b," yields "a" and "b"; as an iterator, the split runs only
            // when the caller enumerates.
            if (string.IsNullOrWhiteSpace(csv)) yield break;
            foreach (var raw in csv.Split(','))
            {
                var s = raw.Trim();
                if (s != "") yield return s;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The flag goes up before any cleanup, so continuations and PlaybackStopped handlers
            // that run during or after this method return early.
            _isClosing = true;
            CleanupAllAudio();

            // Cancelling ends each pending download inside PlaySampleAsync with
            // OperationCanceledException. Clearing the dictionary afterwards means that call's
            // finally block finds no entry and does not dispose the source a second time.
            foreach (var cts in _downloadCts.Values)
            {
                try { cts.Cancel(); cts.Dispose(); } catch { }
            }
            _downloadCts.Clear();

            try { _httpClient.Dispose(); } catch { }
        }

        #endregion

        #region Populate UI

        private void PopulateSamples()
        {
            // Clearing both the panel and _cards means a rebuild leaves no card registered under
            // an old index.
            PnlSamples.Children.Clear();
            _cards.Clear();

            // With no sample string at all, a single empty-state card replaces the list.
            if (string.IsNullOrEmpty(_voice.VoiceStylesWavfileUrlNPath))
            {
                var empty = BuildEmptyState();
                PnlSamples.Children.Add(empty);
                return;
            }

            // Each comma-separated entry is expected as info;url;localPath, for example
            // "Calm;u1;p1,Bright;u2;p2" gives two cards.
            var samples = _voice.VoiceStylesWavfileUrlNPath.Split(',');
            for (int i = 0; i < samples.Length; i++)
            {
                var parts = samples[i].Split(';');
                // A malformed entry is skipped but i still advances, so card indexes keep matching
                // positions in the stored string that UpdateVoiceLocalPathAsync rewrites;
                // "A;u1;p1,bad,B;u2;p2" gives cards 0 and 2 with badges 1 and 3.
                if (parts.Length != 3) continue;

                var info      = parts[0].Trim();
                var url       = parts[1].Trim();
                var localPath = parts[2].Trim();

                var card = BuildSampleCard(i, info, url, localPath);
                PnlSamples.Children.Add(card);
            }
        }

        private Border BuildEmptyState()
        {
            // Builds a CardBorder-styled card holding a centred icon, a title and a hint line in
            // muted and secondary text colours.
            var border = new Border { Style = (Style)FindResource("CardBorder"), Padding = new Thickness(20, 30, 20, 30) };
            var sp     = new StackPanel { HorizontalAlignment = HorizontalAlignment.Center };
            sp.Children.Add(new TextBlock
            {
                Text                = "\xD83C\xDFB5",
                FontSize            = 48,
                HorizontalAlignment = HorizontalAlignment.Center,
                Foreground          = MutedBrush,
                Margin              = new Thickness(0, 0, 0, 12)
            });
            sp.Children.Add(new TextBlock
            {
                Text                = "No voice samples available",
                FontSize            = 13,
                HorizontalAlignment = HorizontalAlignment.Center,
                Foreground          = (Brush)FindResource("TextSecondaryBrush")
            });
            sp.Children.Add(new TextBlock
            {
                Text                = "This voice doesn't have preview samples yet.",
                FontSize            = 11,
                HorizontalAlignment = HorizontalAlignment.Center,
                Foreground          = MutedBrush,
                Margin              = new Thickness(0, 4, 0, 0)
            });
            border.Child = sp;
            return border;
        }

        /// <summary>
        /// Builds the card in code as a four-column, two-row grid: the numbered badge, then the
        /// info and status text stacked in the stretching column, then the hidden waveform and the
        /// Play button, which both span the two rows. The button, status text, waveform panel and
        /// bars are registered in _cards so playback code can reach them by index.
        /// </summary>
        private Border BuildSampleCard(int index, string info, string url, string localPath)
        {
            var card = new Border
            {
                Background       = Brushes.White,
                BorderBrush      = (Brush)FindResource("BorderLightBrush"),
                BorderThickness  = new Thickness(1),
                CornerRadius     = new CornerRadius(10),
                Padding          = new Thickness(16, 14, 16, 14),
                Margin           = new Thickness(0, 0, 0, 10)
            };

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto }); // badge
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); // info + status
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto }); // waveform
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto }); // play button
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto }); // info / waveform row
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto }); // status row

            // Badge
            var badge = new Border
            {
                Width            = 36, Height = 36,
                CornerRadius     = new CornerRadius(8),
                Background       = (Brush)FindResource("PrimaryLightBrush"),
                VerticalAlignment= VerticalAlignment.Top,
                Margin           = new Thickness(0, 0, 14, 0)
            };
            badge.Child = new TextBlock
            {
                Text                = (index + 1).ToString(),
                FontSize            = 14,
                FontWeight          = FontWeights.Bold,
                Foreground          = PrimaryBrush,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment   = VerticalAlignment.Center
            };
            Grid.SetColumn(badge, 0);
            Grid.SetRowSpan(badge, 2);

            // Info line 1
            var lblInfo = new TextBlock
            {
                Text       = string.IsNullOrEmpty(info) ? $"Sample {index + 1}" : info,
                FontSize   = 13,
                FontWeight = FontWeights.Bold,
                Foreground = (Brush)FindResource("TextPrimaryBrush"),
                TextTrimming= TextTrimming.CharacterEllipsis
            };
            Grid.SetColumn(lblInfo, 1);
            Grid.SetRow(lblInfo, 0);

            // Status line 2
            var lblStatus = new TextBlock
            {
                Text       = "Click play to preview",
                FontSize   = 11,
                Foreground = (Brush)FindResource("TextSecondaryBrush"),
                Margin     = new Thickness(0, 3, 0, 0)
            };
            Grid.SetColumn(lblStatus, 1);
            Grid.SetRow(lblStatus, 1);

            // Waveform — own column between the info/status text and the Play button so
            // Play always stays at the right edge of the card.
            var waveform = new StackPanel
            {
                Orientation       = System.Windows.Controls.Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Center,
                Margin            = new Thickness(12, 0, 14, 0),
                Visibility        = Visibility.Collapsed
            };

            // Create the bars once; the per-card Storyboard animates Height on them.
            var bars = new List<Rectangle>(WaveformBarCount);
            // Bars start at 6 px, which is the height StopWaveform restores after an animation.
            for (int i = 0; i < WaveformBarCount; i++)
            {
                var bar = new Rectangle
                {
                    Width   = 3,
                    Height  = 6,
                    Margin  = new Thickness(1.5, 0, 1.5, 0),
                    Fill    = PrimaryBrush,
                    RadiusX = 1.5, RadiusY = 1.5,
                    VerticalAlignment = VerticalAlignment.Center
                };
                bars.Add(bar);
                waveform.Children.Add(bar);
            }
            Grid.SetColumn(waveform, 2);
            Grid.SetRowSpan(waveform, 2);

            // Play button — text-only with a local Template, because each card's Button
            // needs a different Background per state (Play → Stop flips between
            // PrimaryBrush and ErrorBrush).
            var btnPlay = new Button
            {
                Content            = "\u25B6  Play",
                Background         = PrimaryBrush,
                Foreground         = Brushes.White,
                BorderThickness    = new Thickness(0),
                FontSize           = 12,
                FontWeight         = FontWeights.Bold,
                Cursor             = Cursors.Hand,
                Padding            = new Thickness(18, 0, 18, 0),
                MinWidth           = 110,
                MinHeight          = 38,
                VerticalAlignment  = VerticalAlignment.Center,
                Tag                = index
            };
            // Template: Border with CornerRadius 8, ContentPresenter centered with 18px
            // horizontal padding. TemplateBinding on Background so each card's SetIdle/
            // SetLoading/SetPlaying still drives the fill.
            var btnPlayTemplate = new ControlTemplate(typeof(Button));
            var borderFactory   = new FrameworkElementFactory(typeof(Border));
            borderFactory.SetValue(Border.CornerRadiusProperty,
                new CornerRadius(8));
            borderFactory.SetBinding(Border.BackgroundProperty, new System.Windows.Data.Binding("Background")
            {
                RelativeSource = RelativeSource.TemplatedParent
            });
            borderFactory.SetValue(Border.PaddingProperty, new Thickness(18, 0, 18, 0));
            var presenterFactory = new FrameworkElementFactory(typeof(ContentPresenter));
            presenterFactory.SetValue(Control.HorizontalContentAlignmentProperty,
                HorizontalAlignment.Center);
            presenterFactory.SetValue(Control.VerticalContentAlignmentProperty,
                VerticalAlignment.Center);
            presenterFactory.SetValue(FrameworkElement.HorizontalAlignmentProperty,
                HorizontalAlignment.Center);
            presenterFactory.SetValue(FrameworkElement.VerticalAlignmentProperty,
                VerticalAlignment.Center);
            borderFactory.AppendChild(presenterFactory);
            btnPlayTemplate.VisualTree = borderFactory;
            btnPlay.Template = btnPlayTemplate;
            // The handler captures url and localPath as they were when the card was built. After a
            // download, later clicks find the file through the cache-path fallback in
            // PlaySampleAsync, not through this localPath.
            btnPlay.Click += async (_, _) => await PlaySampleAsync(index, url, localPath);
            Grid.SetColumn(btnPlay, 3);
            Grid.SetRowSpan(btnPlay, 2);

            grid.Children.Add(badge);
            grid.Children.Add(lblInfo);
            grid.Children.Add(lblStatus);
            grid.Children.Add(waveform);
            grid.Children.Add(btnPlay);

            card.Child = grid;

            // Storyboard starts as null; StartWaveform replaces this record with one that carries
            // the running storyboard.
            _cards[index] = new SampleCardChrome(btnPlay, lblStatus, waveform, bars, null);
            return card;
        }

        #endregion

        #region Waveform animation

        // Animates the bars on the card's waveform StackPanel while the voice
        // sample is playing. Each bar runs its own infinite Height oscillation with a
        // staggered BeginTime so the bars don't pulse in lock-step; within each bar a small
        // seeded jitter keeps the Height From/To values spread naturally.

        private void StartWaveform(int index)
        {
            if (!_cards.TryGetValue(index, out var chrome)) return;

            chrome.Waveform.Visibility = Visibility.Visible;

            var storyboard = new Storyboard { RepeatBehavior = RepeatBehavior.Forever };
            // The seed depends only on the index, so a card gets the same bar heights and timings
            // on every play; card 0 seeds 7 and card 1 seeds 1007.
            var rnd    = new Random(index * 1000 + 7);   // seed per-card so bars aren't in lock-step
            const int  kStaggerMs = 55;                    // per-bar BeginTime offset

            for (int i = 0; i < chrome.Bars.Count; i++)
            {
                var bar       = chrome.Bars[i];
                var targetH   = 14 + rnd.NextDouble() * 22;   // 14..36 px peak
                var restingH  = 4  + rnd.NextDouble() * 4;    // 4..8 px at rest
                // With a 55 ms stagger, the sixteenth bar (i = 15) starts 825 ms after the first.
                var offsetMs  = i * kStaggerMs;

                var anim = new DoubleAnimation
                {
                    From        = restingH,
                    To          = targetH,
                    Duration    = TimeSpan.FromMilliseconds(360 + rnd.Next(0, 220)),
                    AutoReverse = true,
                    RepeatBehavior = RepeatBehavior.Forever,
                    BeginTime   = TimeSpan.FromMilliseconds(offsetMs),
                    EasingFunction = new SineEase { EasingMode = EasingMode.EaseInOut }
                };
                Storyboard.SetTarget(anim, bar);
                Storyboard.SetTargetProperty(anim, new PropertyPath(HeightProperty));
                storyboard.Children.Add(anim);
            }

            // Beginning the storyboard as controllable against this window is what lets
            // StopWaveform stop it later with Stop(this).
            storyboard.Begin(this, isControllable: true);
            // The record is immutable, so the dictionary entry is replaced with a copy holding the
            // storyboard, which is where StopWaveform reads it.
            _cards[index] = chrome with { Storyboard = storyboard };
        }

        private void StopWaveform(int index)
        {
            if (!_cards.TryGetValue(index, out var chrome)) return;

            // A card that never started has a null storyboard and skips the stop. The bars and
            // visibility are reset regardless, so this can run on any card, playing or not.
            try { chrome.Storyboard?.Stop(this); } catch { }
            foreach (var bar in chrome.Bars) bar.Height = 6;   // back to resting height
            chrome.Waveform.Visibility = Visibility.Collapsed;

            _cards[index] = chrome with { Storyboard = null };
        }

        #endregion

        #region Audio Playback

        /// <summary>
        /// One click handler serves both Play and Stop. If the index already has a player, it stops
        /// and returns; otherwise it resolves the file, downloads it if needed, starts playback off
        /// the UI thread and switches the card to playing. Each failure path resets the card to
        /// idle unless the window is closing.
        /// </summary>
        private async Task PlaySampleAsync(int index, string url, string localPath)
        {
            if (_isClosing) return;
            // An index with no card has no button or status to drive, so the click is ignored.
            if (!_cards.TryGetValue(index, out var chrome)) return;

            var btn    = chrome.PlayButton;
            var status = chrome.Status;

            try
            {
                // Monitor locks are re-entrant, so StopSample taking _lock again on this same
                // thread does not block.
                lock (_lock)
                {
                    if (_activePlayers.ContainsKey(index))
                    {
                        StopSample(index);
                        StopWaveform(index);
                        SetIdle(btn, status);
                        return;
                    }
                }

                // SetLoading disables the button, so further clicks on this card raise no Click
                // until SetIdle or SetPlaying enables it again.
                SetLoading(btn, status, "Loading audio…");

                string cachePrefix = $"{_voice.Id}_{index}_";
                string fileName = Path.GetFileName(localPath);
                if (!fileName.StartsWith(cachePrefix, StringComparison.Ordinal)) fileName = cachePrefix + fileName;
                // The cache file name joins voice Id, sample index and the original file name, so
                // two voices or two samples with the same file name never share a cache entry. For
                // example voice 12, sample 2, "greeting.wav" becomes "12_2_greeting.wav".
                // Once a download has saved it, the stored local path is the cache file itself,
                // whose name already carries the prefix.
                string fullPath = File.Exists(localPath) ? localPath : Path.Combine(_cacheDir, fileName);

                // Only a missing file leads to a download; an existing file, whether the stored
                // path or the cache file, goes straight to playback.
                if (!File.Exists(fullPath))
                {
                    lock (_lock)
                    {
                        // The check and the flag set happen in one locked block, so two requests
                        // for the same index cannot both pass.
                        if (_downloading.TryGetValue(index, out bool dl) && dl)
                        {
                            if (!_isClosing) MessageBox.Show(L.Get("Msg_AlreadyDownloading"), L.Get("Msg_DownloadInProgressTitle"), MessageBoxButton.OK, MessageBoxImage.Information);
                            SetIdle(btn, status);
                            return;
                        }
                        _downloading[index] = true;
                    }

                    // The source is registered so Window_Closing can cancel this download.
                    var cts = new CancellationTokenSource();
                    _downloadCts[index] = cts;

                    try
                    {
                        SetLoading(btn, status, "Downloading…");
                        await DownloadVoiceSampleAsync(url, fullPath, cts.Token);
                        // If closing began during the download, the file stays in the cache but
                        // the database is not updated and nothing plays; the finally block still
                        // clears the flag.
                        if (_isClosing) return;
                        // UpdateVoiceLocalPathAsync logs or swallows its own errors, so a failed
                        // database update does not stop playback.
                        await UpdateVoiceLocalPathAsync(_voice.Id, index, fullPath);
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation removes any file already at fullPath and returns the card
                        // to idle without a message.
                        try { if (File.Exists(fullPath)) File.Delete(fullPath); } catch { }
                        SetIdle(btn, status);
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Any other download failure, including all three attempts failing, is
                        // reported and the card is reset.
                        if (!_isClosing) MessageBox.Show(L.Get("L4_ErrorDownloadingSample") + ": " + ex.Message,
                            L.Get("Msg_DownloadErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
                        SetIdle(btn, status);
                        return;
                    }
                    finally
                    {
                        // Runs on every exit from the download, successful or not, so the index
                        // can be downloaded again later and its cancellation source does not
                        // linger.
                        lock (_lock)
                        {
                            _downloading[index] = false;
                            if (_downloadCts.TryGetValue(index, out var tokenSource))
                            {
                                try { tokenSource.Dispose(); } catch { }
                                _downloadCts.Remove(index);
                            }
                        }
                    }
                }

                if (_isClosing) return;
                // A download that finished without producing the file is sent to the outer catch
                // as a playback error.
                if (!File.Exists(fullPath))
                    throw new FileNotFoundException("Audio file not found after download.");

                // Opening the file and starting the output device run on a thread-pool thread;
                // exceptions thrown inside come back through the await to the outer catch.
                await Task.Run(() =>
                {
                    if (_isClosing) return;

                    AudioFileReader reader = null;
                    IWavePlayer     player = null;
                    try
                    {
                        reader = new AudioFileReader(fullPath);
                        player = new WaveOutEvent();
                        player.Init(reader);
                        // PlaybackStopped fires when the sample ends or after Stop. The handler
                        // marshals to the UI thread because it touches the storyboard and the
                        // button, and StopSample finds nothing to dispose when a Stop click has
                        // already cleaned up.
                        player.PlaybackStopped += (_, _) =>
                        {
                            try
                            {
                                if (_isClosing) return;
                                Dispatcher.Invoke(() =>
                                {
                                    StopSample(index);
                                    StopWaveform(index);
                                    if (_cards.TryGetValue(index, out var ch) && !_isClosing)
                                        SetIdle(ch.PlayButton, ch.Status);
                                });
                            }
                            catch { }
                        };

                        // If closing has already begun, both objects are disposed here instead of
                        // being stored where CleanupAllAudio would have to find them.
                        lock (_lock)
                        {
                            if (_isClosing) { reader.Dispose(); player.Dispose(); return; }
                            _activeReaders[index] = reader;
                            _activePlayers[index] = player;
                        }

                        // Play is called only after registration, so a Stop click that arrives
                        // once audio is running finds the player.
                        player.Play();
                    }
                    catch (Exception ex)
                    {
                        // The partly built reader and player are disposed before the error is
                        // rethrown with its cause attached.
                        reader?.Dispose();
                        player?.Dispose();
                        throw new Exception("Error initializing audio playback: " + ex.Message, ex);
                    }
                });

                // The card switches to playing only after playback has actually started.
                if (!_isClosing)
                {
                    SetPlaying(btn, status);
                    StartWaveform(index);
                }
            }
            catch (Exception ex)
            {
                if (!_isClosing) MessageBox.Show(L.Get("L4_ErrorPlayingSample") + ": " + ex.Message,
                    L.Get("Msg_PlaybackError"), MessageBoxButton.OK, MessageBoxImage.Error);
                // This cleanup covers a failure at any stage; both calls do nothing when no player
                // or storyboard was registered.
                StopSample(index);
                StopWaveform(index);
                if (!_isClosing) SetIdle(btn, status);
            }
        }

        /// <summary>
        /// Restores the button and status text built by BuildSampleCard; unlike SetLoading and
        /// SetPlaying, it does nothing once the window is closing.
        /// </summary>
        private void SetIdle(Button btn, TextBlock status)
        {
            if (_isClosing || btn == null) return;
            SafeOnUi(() =>
            {
                btn.Content    = "\u25B6  Play";
                btn.Background = PrimaryBrush;
                btn.IsEnabled  = true;
                status.Text    = "Click play to preview";
                status.Foreground = (Brush)FindResource("TextSecondaryBrush");
            });
        }

        /// <summary>
        /// Shows a muted, disabled button while a file is read or downloaded; text is the caller's
        /// status line, such as the loading or downloading message.
        /// </summary>
        private void SetLoading(Button btn, TextBlock status, string text)
        {
            SafeOnUi(() =>
            {
                btn.Content       = "\u23F3  \u2026";
                btn.Background    = MutedBrush;
                btn.IsEnabled     = false;
                status.Text       = text;
                status.Foreground = (Brush)FindResource("TextMutedBrush");
            });
        }

        /// <summary>
        /// The error colour marks the button as Stop. Clicking it re-enters PlaySampleAsync, which
        /// finds the active player and stops it.
        /// </summary>
        private void SetPlaying(Button btn, TextBlock status)
        {
            SafeOnUi(() =>
            {
                btn.Content      = "\u25A0  Stop";
                btn.Background   = ErrorBrush;
                btn.IsEnabled    = true;
                status.Text      = "Playing…";
                status.Foreground = PrimaryBrush;
            });
        }

        /// <summary>
        /// Runs the action inline on the UI thread, or marshals it from other threads with a
        /// blocking Dispatcher.Invoke. Any exception from the action or the dispatch is discarded,
        /// so a requested state change can silently not happen.
        /// </summary>
        private void SafeOnUi(System.Action action)
        {
            try
            {
                if (Dispatcher.CheckAccess()) action();
                else Dispatcher.Invoke(action);
            }
            catch { }
        }

        /// <summary>
        /// Stops and disposes the index's player, then its reader, and removes each from its
        /// dictionary. A missing entry is skipped, so calling this on an idle or already stopped
        /// card does nothing. Each step swallows its own errors, so one failure does not keep the
        /// other object alive.
        /// </summary>
        private void StopSample(int index)
        {
            lock (_lock)
            {
                try
                {
                    if (_activePlayers.TryGetValue(index, out var p))
                    {
                        try { p.Stop(); } catch { }
                        try { p.Dispose(); } catch { }
                        _activePlayers.Remove(index);
                    }
                    if (_activeReaders.TryGetValue(index, out var r))
                    {
                        try { r.Dispose(); } catch { }
                        _activeReaders.Remove(index);
                    }
                }
                catch { }
            }
        }

        #endregion

        #region Download & DB

        /// <summary>
        /// Makes up to three attempts: it waits 1 s after the first failure and 2 s after the
        /// second, and the third failure throws with the last error as the inner exception. Each
        /// attempt streams into a .tmp file beside the target and moves it into place only after
        /// the copy completes, so localPath only ever receives a fully copied file.
        /// </summary>
        private async Task DownloadVoiceSampleAsync(string url, string localPath, CancellationToken ct)
        {
            const int maxRetries = 3;
            int retryCount = 0;

            while (retryCount < maxRetries)
            {
                try
                {
                    ct.ThrowIfCancellationRequested();

                    // ResponseHeadersRead returns as soon as the headers arrive, so the body is
                    // copied as a stream rather than buffered in memory. A non-success status
                    // throws and counts as a failed attempt.
                    using var response = await _httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, ct);
                    response.EnsureSuccessStatusCode();

                    string tempPath = localPath + ".tmp";
                    using (var stream = await response.Content.ReadAsStreamAsync(ct))
                    using (var fs = new FileStream(tempPath, FileMode.Create, FileAccess.Write, FileShare.None, 8192, useAsync: true))
                    {
                        await stream.CopyToAsync(fs, 8192, ct);
                    }

                    ct.ThrowIfCancellationRequested();
                    // The existing target is removed first because the two-argument File.Move
                    // throws when the destination already exists.
                    if (File.Exists(localPath)) File.Delete(localPath);
                    File.Move(tempPath, localPath);
                    break;
                }
                // A client timeout is also an OperationCanceledException; only the caller's
                // cancellation ends the download, a timeout is retried like any other failure.
                catch (OperationCanceledException) when (ct.IsCancellationRequested) { throw; }
                catch (Exception ex)
                {
                    retryCount++;
                    if (retryCount >= maxRetries)
                        throw new Exception($"Failed to download after {maxRetries} attempts: {ex.Message}", ex);
                    // The delay honours the token, so cancelling during a wait throws out of this
                    // catch straight to the caller.
                    await Task.Delay(1000 * retryCount, ct);
                }
            }
        }

        /// <summary>
        /// Reloads the voice row, replaces only the third field of the entry at sampleIndex and
        /// saves, keeping every other entry and their order; for example "Calm;u;old.wav" becomes
        /// "Calm;u;" followed by the new path. A missing voice, an empty list, an out-of-range
        /// index or a malformed entry leaves the row unchanged.
        /// </summary>
        private async Task UpdateVoiceLocalPathAsync(int voiceId, int sampleIndex, string newLocalPath)
        {
            try
            {
                // Runs on a thread-pool thread so the synchronous database calls don't block the
                // UI; errors are logged inside or swallowed by the outer catch, so the caller does
                // not see them.
                await Task.Run(() =>
                {
                    try
                    {
                        using var ctx = new text2speechDbContext();
                        var voice = ctx.clVoices.FirstOrDefault(v => v.Id == voiceId);
                        if (voice == null || string.IsNullOrEmpty(voice.VoiceStylesWavfileUrlNPath))
                            return;

                        var samples = voice.VoiceStylesWavfileUrlNPath.Split(',');
                        if (sampleIndex < 0 || sampleIndex >= samples.Length) return;

                        var parts = samples[sampleIndex].Split(';');
                        if (parts.Length != 3) return;

                        parts[2] = newLocalPath;
                        samples[sampleIndex] = string.Join(";", parts);
                        voice.VoiceStylesWavfileUrlNPath = string.Join(",", samples);
                        ctx.clVoices.Update(voice);
                        ctx.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        StaticCl.logger?.Warn("UpdateVoiceLocalPath: " + ex.Message);
                    }
                });
            }
            catch { }
        }

        #endregion

        #region Cleanup

        private void CleanupAllAudio()
        {
            // Keys are copied to a list first because StopSample removes entries from
            // _activePlayers while the loop runs.
            foreach (var key in _activePlayers.Keys.ToList())
            {
                StopSample(key);
                StopWaveform(key);
            }
        }

        #endregion

        private void BtnClose_Click(object sender, RoutedEventArgs e) => Close();

        /// <summary>
        /// Snapshot of the per-card visuals/state needed to drive Play/Stop and the waveform
        /// animation. <c>with</c>-expressions let the inner code rebind individual fields (e.g. a new
        /// <see cref="Storyboard"/> after <see cref="StartWaveform"/> without mutating).
        /// </summary>
        private record SampleCardChrome(
            Button PlayButton,
            TextBlock Status,
            StackPanel Waveform,
            List<Rectangle> Bars,
            Storyboard Storyboard);
    }
}
