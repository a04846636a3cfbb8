/*
 * Turns the editor's text into speech audio and plays the result in an inline mini-player. A
 * conversion runs from BtnConvert_Click through a license gate, then GetTextToSpeechAudioAsync (a
 * local TtsProcessor or a remote function call), then SaveAudioFileAsync, which writes a .wav,
 * adds a BalanceSheet row and bumps the voice's usage, and finally LoadMiniPlayer. The selected
 * voice lives in static fields on StaticCl that other views set; UpdateDataPoints reads them back
 * into the voice card and the style chips. SSML mode parses voice names from the markup on a
 * debounce timer, shows the markup's voice on the card, locks the style and effect controls, and
 * rewrites the markup when another voice is picked. The mini-player holds one NAudio reader and
 * output pair at a time, driven by a progress timer, a scrub slider and an animated bar waveform.
 */
#nullable disable
using ZalrevioLicenseUtility;
using ZalrevioModel;
using NAudio.Wave;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Media;
using System.Net.Http;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml;
using TextToSpeech;
using TextToSpeech.localFn;
using TextToSpeech.Wpf.Localization;
using TextToSpeech.Wpf.Windows;

namespace TextToSpeech.Wpf.Views
{
    public partial class ConvertTextView : UserControl
    {
        /// <summary>
        /// Created fresh for each conversion in BtnConvert_Click, then disposed and set back to
        /// null in its finally block, so it is null between conversions.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Created lazily on the first conversion that gets past the license check, then kept for
        /// the lifetime of this control.
        /// </summary>
        private HttpClient _httpClient;
        /// <summary>
        /// True while a sample SoundPlayer is running; it makes the ▶ button act as a stop button
        /// on the next click.
        /// </summary>
        private bool _isSamplePlaying;
        /// <summary>
        /// Holds the most recently started sample player. The completion continuation compares
        /// against it to tell whether a newer sample has replaced the one that just ended.
        /// </summary>
        private SoundPlayer _samplePlayer;
        /// <summary>
        /// Holds the chip buttons currently in StyleChipsPanel; BuildStyleChips rebuilds it, and
        /// SelectStyleChip and EnableControl walk it.
        /// </summary>
        private readonly List<Button> _styleButtons = new List<Button>();
        /// <summary>
        /// Guards LoadInitialVoice so it runs on the first Loaded event; later Loaded events only
        /// refresh the card from the current StaticCl selection.
        /// </summary>
        private bool _initialVoiceLoaded;

        // SSML-mode state: voice names parsed out of the editor, and the card's resolved voice.
        private static readonly Regex SsmlVoiceNameRegex = new Regex(
            @"<voice\b[^>]*?\bname\s*=\s*[""']([^""']+)[""']",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Each keystroke in SSML mode restarts this timer. Its Tick handler stops the timer and
        /// calls RefreshSsmlUi, so the markup is parsed once typing pauses for 400 ms, not on every
        /// character.
        /// </summary>
        private readonly DispatcherTimer _ssmlParseTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(400) };
        /// <summary>
        /// Distinct voice names found by the last RefreshSsmlUi, compared case-insensitively. It is
        /// empty in plain-text mode.
        /// </summary>
        private List<string> _ssmlVoiceNames = new List<string>();
        /// <summary>
        /// Database voice matching the markup's single voice name. It is null in plain mode, when
        /// the markup has no voice or several voices, or when the name matches no row.
        /// </summary>
        private clVoices _ssmlResolvedVoice;
        /// <summary>
        /// Short name of the pick already applied. UpdateDataPoints rewrites the SSML voice names
        /// only when the current pick differs from this, so a plain card refresh does not rewrite
        /// the markup or ask again.
        /// </summary>
        private string _lastPickShortName;

        // Mini-player chrome
        private WaveOutEvent _mpPlayer;
        /// <summary>
        /// Supplies the audio to _mpPlayer. LoadMiniPlayer replaces both together and
        /// CleanupMpPlayback disposes both.
        /// </summary>
        private AudioFileReader _mpReader;
        /// <summary>
        /// Created once in BuildMiniPlayerChrome, ticks every 200 ms, and runs only between
        /// MpStartPlay and a pause, stop, end or cleanup.
        /// </summary>
        private DispatcherTimer _mpProgressTimer;
        /// <summary>
        /// Path of the file loaded into the mini-player; the Save and folder buttons act on it.
        /// CleanupMpPlayback does not clear it.
        /// </summary>
        private string _mpCurrentFile;
        /// <summary>
        /// The waveform bars, built once by BuildMiniPlayerChrome.
        /// </summary>
        private readonly List<Rectangle> _mpBars = new List<Rectangle>();
        /// <summary>
        /// The running waveform storyboard, kept so StopMpWaveformAnim can stop it.
        /// </summary>
        private Storyboard _mpWaveAnim;
        /// <summary>
        /// Number of waveform bars created in BuildMiniPlayerChrome.
        /// </summary>
        private const int MpBarCount = 18;
        /// <summary>
        /// True from slider drag start to drag end. While it is set, the progress tick leaves the
        /// slider alone so the thumb does not jump out from under the mouse.
        /// </summary>
        private bool _mpIsScrubbing;
        /// <summary>
        /// Set around each programmatic write to MpScrub.Value so MpScrub_ValueChanged does not
        /// treat that write as a user seek.
        /// </summary>
        private bool _mpSeekFromCode;
        /// <summary>
        /// Static brushes shared by every instance. The bars use the primary brush while animating
        /// and the muted brush at rest.
        /// </summary>
        private static readonly SolidColorBrush MpBrushPrimary = new SolidColorBrush(Color.FromRgb(79, 110, 247));
        private static readonly SolidColorBrush MpBrushPrimaryDark = new SolidColorBrush(Color.FromRgb(59, 82, 217));
        private static readonly SolidColorBrush MpBrushMuted = new SolidColorBrush(Color.FromRgb(200, 205, 219));

        public ConvertTextView()
        {
            StaticCl.NavLog("ConvertTextView CTOR ENTER");
            // Must run before the combo setup below, because CmbxVolume, CmbxPitch and CmbxRate
            // are created by it.
            InitializeComponent();
            StaticCl.NavLog("ConvertTextView CTOR: InitializeComponent done");

            // Populate effect dropdowns with English labels matching the Speech Editor dialog
            CmbxVolume.ItemsSource = new[] { "silent", "soft", "medium (default)", "loud", "x-loud" };
            CmbxPitch.ItemsSource  = new[] { "x-low", "low", "medium (default)", "high", "x-high" };
            // In each list, index 2 is the "medium (default)" entry that View_Loaded and the reset
            // link select. ComboValue strips " (default)", so the request carries "medium".
            CmbxRate.ItemsSource   = new[] { "x-slow", "slow", "medium (default)", "fast", "x-fast" };

            // SSML validation/parse debounce
            _ssmlParseTimer.Tick += (_, _) => { _ssmlParseTimer.Stop(); RefreshSsmlUi(); };
            StaticCl.NavLog("ConvertTextView CTOR EXIT");
        }

        // =====================================================================
        // LOAD
        // =====================================================================
        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            StaticCl.NavLog("ConvertTextView.View_Loaded ENTER");
            try
            {
                // Registers this instance's UpdateDataPoints as the callback other views use after
                // changing the selected voice. It is reassigned on every load, so it always points
                // at the latest loaded view.
                StaticCl.updateDataPointsDelegateInUcConvertTextObj = UpdateDataPoints;
                // Returns at once if the bars already exist, so repeated Loaded events do not
                // duplicate them.
                BuildMiniPlayerChrome();
                StaticCl.NavLog("ConvertTextView: BuildMiniPlayerChrome done");

                // Apply default effect selections
                CmbxVolume.SelectedIndex = 2;
                // Together with the volume line above, this puts every effect combo back at its
                // medium default each time the view is loaded.
                CmbxPitch.SelectedIndex  = 2;
                CmbxRate.SelectedIndex   = 2;

                // The first load picks a starting voice from the database, which also refreshes
                // the card through UpdateDataPoints.
                if (!_initialVoiceLoaded)
                {
                    _initialVoiceLoaded = true;
                    LoadInitialVoice();
                    StaticCl.NavLog("ConvertTextView: LoadInitialVoice done");
                }
                else
                {
                    // Later loads keep the current StaticCl selection and only redraw the card and
                    // chips.
                    UpdateDataPoints();
                }
            }
            catch (Exception ex)
            {
                // Any failure in the steps above is logged by message and reported in a localized
                // dialog. It is not rethrown, so the view still shows.
                StaticCl.logger?.Error("ConvertTextView.View_Loaded: " + ex.Message);
                MessageBox.Show(L.Get("M_CtrlInitFailed"), L.Get("Msg_InitError"),
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
            StaticCl.NavLog("ConvertTextView.View_Loaded EXIT");
        }

        /// <summary>
        /// Chooses the starting voice. On a database where no voice has been used it takes the
        /// first available id from a fixed list; otherwise it takes the most used voice. The choice
        /// is copied into the StaticCl selection fields and the card is redrawn.
        /// </summary>
        private void LoadInitialVoice()
        {
            // The context is disposed when the method returns.
            using var db = new text2speechDbContext();
            var idList = new List<int>();

            // A usage total of zero means no voice has ever been used, so there is no usage
            // ranking yet and the fixed id list is used instead.
            if (db.clVoices.Sum(c => c.NoOfTimesUsed) == 0)
            {
                // The order of these ids matters: the first one present in the table becomes the
                // default selection.
                idList.AddRange(new[] { 136, 79, 93, 95, 291, 112, 116, 181, 17, 50, 52, 54, 60, 77, 252, 254, 257, 259, 298, 468 });
                // The Contains query drops any id that is missing from the table. The rows come
                // back in no guaranteed order, so they are re-sorted in memory by position in
                // idList; if ids 79 and 136 both exist, 136 (index 0) comes first.
                _liVoices = db.clVoices.Where(c => idList.Contains(c.Id)).ToList()
                    .OrderBy(c => idList.IndexOf(c.Id)).ToList();
                // If none of the listed ids exist, the StaticCl selection is left as it was and
                // the card is not redrawn.
                var first = _liVoices.FirstOrDefault();
                if (first != null)
                {
                    // All selection fields are set together because UpdateDataPoints and
                    // BuildStyleChips read gender, display name, language and the voice object.
                    StaticCl.currentSelectedVoiceId = first.Id;
                    StaticCl.currentSelectedVoiceShortName = first.ShortName;
                    StaticCl.currentSelectedGender = first.Gender;
                    StaticCl.currentSelectedSpeakername = first.DisplayName;
                    StaticCl.currentSelectedVoice = first;
                    StaticCl.currentSelectedLangCountryNative = first.PrimaryLang;
                    UpdateDataPoints();
                }
            }
            else
            {
                // Takes the top 10 voices by usage count, breaking ties by the most recent
                // LastUsed. The first of them becomes the selection.
                _liVoices = db.clVoices.OrderByDescending(c => c.NoOfTimesUsed).ThenByDescending(c => c.LastUsed).Take(10).ToList();
                var first = _liVoices.FirstOrDefault();
                if (first != null)
                {
                    StaticCl.currentSelectedVoiceId = first.Id;
                    StaticCl.currentSelectedVoiceShortName = first.ShortName;
                    StaticCl.currentSelectedGender = first.Gender;
                    StaticCl.currentSelectedSpeakername = first.DisplayName;
                    StaticCl.currentSelectedVoice = first;
                    StaticCl.currentSelectedLangCountryNative = first.PrimaryLang;
                    UpdateDataPoints();
                }
            }
        }

        private List<clVoices> _liVoices = new List<clVoices>();

        /// <summary>
        /// Redraws the voice card and style chips from the StaticCl selection. It is public so
        /// other views can call it through the delegate registered in View_Loaded.
        /// </summary>
        public void UpdateDataPoints()
        {
            // Called from a non-UI thread, it re-runs itself synchronously on the dispatcher, so
            // the caller waits until the card is updated.
            if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(UpdateDataPoints); return; }
            try
            {
                if (ChkUseSsml?.IsChecked == true)
                {
                    // SSML mode: the card comes from the <voice> name in the markup.
                    BuildStyleChips(); // chips are ignored (disabled) in SSML mode
                    // In SSML mode a newly picked voice is pushed into the markup before the card
                    // is redrawn from that markup.
                    var pick = StaticCl.currentSelectedVoiceShortName;
                    // Only a non-empty pick that differs from the last applied one rewrites the
                    // markup. With _lastPickShortName "en-US-A" and a pick of "en-US-A", nothing
                    // changes, so the user's hand edits stay.
                    if (!string.IsNullOrEmpty(pick) && pick != _lastPickShortName)
                    {
                        _lastPickShortName = pick;
                        ApplyPickedVoiceToSsml(pick);
                    }
                    // Redraws the card from the markup, which the rewrite above may just have
                    // changed.
                    RefreshSsmlUi();
                    return;
                }

                // The pick is recorded in plain mode too, so switching to SSML later does not
                // treat it as a new voice and rewrite the markup.
                _lastPickShortName = StaticCl.currentSelectedVoiceShortName;
                // Gender is lower-cased before the compare; any value other than "male", including
                // null, shows the female icon.
                LblGenderIcon.Text = StaticCl.currentSelectedGender?.ToLower() == "male" ? "👨" : "👩";
                LblGenderIcon.ToolTip = StaticCl.currentSelectedGender;
                LblSpeakerName.Text = StaticCl.currentSelectedSpeakername ?? "";
                LblSpeakerLangCountryNative.Text = StaticCl.currentSelectedLangCountryNative ?? "";
                // Rebuilding the chips also resets the selected style to Default.
                BuildStyleChips();
            }
            catch (Exception ex)
            {
                // Errors are logged by message and the card keeps whatever it showed before.
                StaticCl.logger?.Error("ConvertTextView.UpdateDataPoints: " + ex.Message);
            }
        }

        // =====================================================================
        // STYLE CHIPS
        // =====================================================================
        private void BuildStyleChips()
        {
            // The panel and list are cleared first so chips never pile up. With no selected voice
            // the panel stays empty and currentSelectedStyle is left untouched.
            StyleChipsPanel.Children.Clear();
            _styleButtons.Clear();
            if (StaticCl.currentSelectedVoice == null) return;

            // VoiceStyleNames is a comma-separated list; null is treated as empty.
            var styleNames = StaticCl.currentSelectedVoice.VoiceStyleNames ?? "";
            // For example, "cheerful, sad,,angry" becomes ["angry", "cheerful", "sad"]: entries
            // are trimmed, blanks are dropped and the rest are sorted.
            var styles = styleNames.Split(',').Select(s => s.Trim()).Where(s => !string.IsNullOrEmpty(s)).OrderBy(s => s).ToList();
            // "Default" is added at position 0 unless the list already holds it in any letter
            // case; a voice with no styles still gets this single chip.
            if (!styles.Contains("Default", StringComparer.OrdinalIgnoreCase))
                styles.Insert(0, "Default");

            foreach (var style in styles)
            {
                // Upper-cases only the first character, so "cheerful" becomes "Cheerful"; style is
                // never empty here, so style[0] is present. The label also goes into DataContext,
                // and StyleChip_Click takes the style name from there.
                var label = char.ToUpper(style[0]) + style.Substring(1);
                var btn = new Button
                {
                    Content = label,
                    Style = (Style)FindResource("StyleChip"),
                    DataContext = label,
                };
                btn.Click += StyleChip_Click;
                _styleButtons.Add(btn);
                StyleChipsPanel.Children.Add(btn);
            }

            // The first chip is marked active and the style is reset to "Default" on every
            // rebuild.
            if (_styleButtons.Count > 0)
            {
                SelectStyleChip(_styleButtons[0]);
                StaticCl.currentSelectedStyle = "Default";
            }
        }

        /// <summary>
        /// Records the clicked chip's label as the style sent with the next conversion, falling
        /// back to "Default" if DataContext is not a string.
        /// </summary>
        private void StyleChip_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button btn)
            {
                SelectStyleChip(btn);
                StaticCl.currentSelectedStyle = btn.DataContext as string ?? "Default";
            }
        }

        /// <summary>
        /// Marks the active chip through Tag: "active" on the chosen button and null on every other
        /// chip in _styleButtons.
        /// </summary>
        private void SelectStyleChip(Button selected)
        {
            foreach (var btn in _styleButtons)
                btn.Tag = ReferenceEquals(btn, selected) ? "active" : null;
        }

        // =====================================================================
        // CONVERT TEXT TO SPEECH
        // =====================================================================
        private async void BtnConvert_Click(object sender, RoutedEventArgs e)
        {
            // Stops a second conversion from starting while one is in progress, since the button
            // is disabled below for the whole run.
            if (!BtnConvert.IsEnabled) return;
            BtnConvert.IsEnabled = false;
            // A new token source for each run; the finally block disposes it.
            _cancellationTokenSource = new CancellationTokenSource();

            try
            {
                // Before start-up finishes, no request is sent: the host is asked to show the
                // "init" panel, and the finally block re-enables the controls.
                if (!StaticCl.initComplete)
                {
                    ShowStatus("Initializing application...", StatusType.Warning);
                    StaticCl.SetActivePanelDelegateObj?.Invoke("init");
                    return;
                }

                // Empty or whitespace-only text is rejected before any license or network work.
                if (string.IsNullOrWhiteSpace(TxtEditor.Text))
                {
                    ShowStatus("Please enter text to convert to speech", StatusType.Warning);
                    MessageBox.Show(L.Get("M_EnterTextConvert"), L.Get("Msg_InputRequired"), MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                // An SSML document is sent verbatim — when plain-text mode would waste the whole
                // prompt on ignoring the markup, offer auto-detection.
                if (ChkUseSsml?.IsChecked != true && TxtEditor.Text.TrimStart().StartsWith("<speak", StringComparison.OrdinalIgnoreCase))
                {
                    // Answering No leaves plain mode on, and the markup is sent as plain text.
                    var ssmlAsk = MessageBox.Show(
                        L.Get("L3_SsmlDetectedBody"),
                        L.Get("T_SsmlDetected"),
                        MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (ssmlAsk == MessageBoxResult.Yes)
                    {
                        ChkUseSsml.Checked -= ChkUseSsml_Checked; // don't stamp the format template over the user's markup
                        ChkUseSsml.IsChecked = true;
                        ChkUseSsml.Checked += ChkUseSsml_Checked;
                        // Marks the current pick as already applied so the next UpdateDataPoints
                        // does not rewrite the voice names in the user's markup.
                        _lastPickShortName = StaticCl.currentSelectedVoiceShortName;
                        RefreshSsmlUi();
                    }
                }

                // ValidateSsml shows its own dialog describing the failure; here only the status
                // line is updated.
                if (ChkUseSsml?.IsChecked == true && !ValidateSsml(TxtEditor.Text))
                {
                    ShowStatus("Invalid SSML format", StatusType.Warning);
                    return;
                }

                ShowStatus("Processing your request...", StatusType.Processing);
                // Disabling the controls also hides the mini-player and disposes any previous
                // playback, so the old audio file is released before a new one is made.
                EnableControl(false);

                // Returns false when the license has expired (showing the upgrade window unless
                // one is already open) or when the check throws; the finally block still
                // re-enables the controls.
                if (!UserShouldContinueUsing(false))
                {
                    ShowStatus("License validation failed", StatusType.Error);
                    return;
                }

                // The trimmed text is both sent to the service and stored in the history row.
                string text = TxtEditor.Text.Trim();

                if (_httpClient == null) _httpClient = new HttpClient();

                // Cost preview
                long charCount = text.Length;
                // Cost preview: 1,000 characters gives 1000 / 1e6 * 32 = 0.032, which stays
                // 0.03200 after rounding to 5 places.
                float pricePerMillion = 32f;
                var currentCost = (decimal)(charCount / 1e6 * pricePerMillion);
                decimal roundCurrentCost = Math.Round(currentCost, 5);
                UtilityFn.CeilLastDigit(roundCurrentCost, 4);

                ShowStatus("Converting text to speech...", StatusType.Processing);
                // The await resumes on the UI thread, so the status and player updates that follow
                // can touch controls directly.
                Stream audioStream = await GetTextToSpeechAudioAsync(text, _cancellationTokenSource.Token);

                // Checked right after the await so a cancelled run shows a cancel message instead
                // of an error.
                if (_cancellationTokenSource.Token.IsCancellationRequested)
                {
                    ShowStatus("Operation cancelled", StatusType.Warning);
                    return;
                }

                // A null stream means the service reported an error (its dialog is already shown)
                // or the run was cancelled. The stream is a MemoryStream, so Length can be read.
                if (audioStream != null && audioStream.Length > 0)
                {
                    ShowStatus("Saving audio file...", StatusType.Processing);
                    // Writes the .wav file and the database rows; returns null if anything in that
                    // step fails.
                    string fileName = await SaveAudioFileAsync(audioStream, text);
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        ShowStatus("Text converted to speech successfully!", StatusType.Success);
                        StaticCl.LastConvetedTextToSpeechFilePath = fileName;
                        // autoPlay: true starts playback as soon as the file is loaded.
                        LoadMiniPlayer(fileName, autoPlay: true);
                    }
                    else ShowStatus("Failed to save audio file", StatusType.Error);
                }
                else
                {
                    ShowStatus("Error generating speech. Please try again.", StatusType.Error);
                    StaticCl.logger?.Error("Error Converting Text to Speech: Audio stream is null or empty");
                }
            }
            catch (OperationCanceledException)
            {
                ShowStatus("Operation cancelled by user", StatusType.Warning);
            }
            catch (HttpRequestException ex)
            {
                // Network failures thrown by the service call get a connection dialog instead of
                // the generic one.
                ShowStatus("Network error occurred", StatusType.Error);
                StaticCl.logger?.Error("Network error in text-to-speech: " + ex.Message);
                MessageBox.Show(L.Get("M_ConnectionFailed"), L.Get("T_ConnectionError"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                // Any other failure, including a rethrow from GetTextToSpeechAudioAsync, shows its
                // message; an inner exception is logged as well.
                ShowStatus("Error: " + ex.Message, StatusType.Error);
                StaticCl.logger?.Error("Error Converting Text to Speech: " + ex.Message);
                if (ex.InnerException != null) StaticCl.logger?.Error("Inner exception: " + ex.InnerException.Message);
                MessageBox.Show(L.Get("M_ConvertError") + "\n" + ex.Message, L.Get("Common_Error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Runs on every exit, including the early returns above: re-enables input,
                // disposes the token source and asks the history and voice pages to refresh, since
                // a successful run adds a history row and changes usage counts.
                BtnConvert.IsEnabled = true;
                EnableControl(true);
                _cancellationTokenSource?.Dispose();
                _cancellationTokenSource = null;
                StaticCl.updateHistoryPageObj?.Invoke();
                StaticCl.UpdateVoicePageObj?.Invoke();
            }
        }

        /// <summary>
        /// Decides whether conversion may go on. Only the expired state and exceptions return
        /// false; any other license response returns true.
        /// </summary>
        private bool UserShouldContinueUsing(bool showMsgBox)
        {
            try
            {
                // The stored license response is a string, so it is compared with the enum
                // member's name.
                if (LicUtilityCl.LicenseCheckResponse == MagicString.LicenseExpired.ToString())
                {
                    // Keeps a second upgrade window from opening on top of one that is already
                    // visible.
                    if (!StaticCl.UpgradeFormVisible)
                    {
                        var w = new UpgradeBlockedWindow(null) { Owner = Window.GetWindow(this) };
                        w.ShowDialog();
                    }
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("License check error: " + ex.Message);
                if (showMsgBox) MessageBox.Show(L.Get("M_LicenseVerifyFailed"), L.Get("T_LicenseError"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
        }

        /// <summary>
        /// Sends the text and settings to the speech service and returns the decoded audio, or null
        /// on cancellation or a service-level failure. Exceptions are logged and rethrown.
        /// </summary>
        private async Task<Stream> GetTextToSpeechAudioAsync(string text, CancellationToken ct)
        {
            try
            {
                // Tells the service whether TextToMakeSpeech is markup or plain text.
                string normalOrSsml = ChkUseSsml?.IsChecked == true ? "Ssml" : "Normal";

                // The effect values are read from the combos even in SSML mode, where those
                // controls are disabled but keep their selections.
                var data = new Payload
                {
                    UniqueId = LicUtilityCl.UniqueId,
                    LicenseKey = StaticCl.loggedUserObj.LicenseKey,
                    ProductName = MagicString.TextToSpeechStudio.ToString(),
                    TextToMakeSpeech = text,
                    VoiceName = StaticCl.currentSelectedVoiceShortName,
                    NormalOrSsml = normalOrSsml,
                    VoiceStyle = StaticCl.currentSelectedStyle,
                    UniqueIdUninc = LicUtilityCl.UniqueIdUninc,
                    // Effects: convert combo selection to API values.
                    // ComboBox items already carry the English label; strip any trailing "(default)" suffix.
                    Rate   = ComboValue(CmbxRate),
                    Pitch  = ComboValue(CmbxPitch),
                    Volume = ComboValue(CmbxVolume),
                };

                // Serialized once. The string is the request body for the remote call and is also
                // turned back into a Payload for the local processor.
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                DtoAIResponse response;

                // The local TtsProcessor is used only when the license is activated and the user's
                // settings enable their own speech keys; every other case goes through
                // LicUtilityCl's remote function helper.
                if (LicUtilityCl.LicenseCheckResponse == MagicString.LicenseActivated.ToString()
                    && StaticCl.loggedUserObj.UseAzureKeysSpeechService)
                {
                    var processor = new TtsProcessor();
                    // Deserializing the JSON hands TtsProcessor a separate Payload object instead
                    // of the one built above.
                    var payloadObj = Newtonsoft.Json.JsonConvert.DeserializeObject<Payload>(json);
                    response = await processor.ProcessRequest(payloadObj);
                }
                else
                {
                    response = await LicUtilityCl.CallAzureFunctionUsingHttpPollyGeneric<DtoAIResponse>(
                        LicUtilityCl.azFnTextToSpeech, json, "");
                }

                // A cancelled run returns null before any balance is stored or any dialog is
                // shown.
                if (ct.IsCancellationRequested) return null;

                // Success needs both a non-empty convertedTxt and status "SUCCESS". The balances
                // are kept in StaticCl because SaveAudioFileAsync writes them into the history
                // row.
                if (response != null && !string.IsNullOrEmpty(response.convertedTxt))
                {
                    if (response.status == "SUCCESS")
                    {
                        StaticCl.CurrentCost    = response.costIncurred;
                        StaticCl.CurrentBalance = response.currentBalance;
                        StaticCl.StartBalance   = response.startBalance;
                        // convertedTxt carries the audio as Base64. Invalid Base64 makes
                        // FromBase64String throw FormatException, which is logged and rethrown to
                        // the caller's general handler.
                        return new MemoryStream(Convert.FromBase64String(response.convertedTxt));
                    }
                }

                // Responses with any other status, or a success without audio, fall through to
                // return null with no dialog, and the caller shows a generic error.
                if (response != null && response.status == "ERROR")
                {
                    ShowStatus("Error: " + response.message, StatusType.Error);
                    // The fallback text keeps the checks below working when the service sends no
                    // message.
                    var msg = response.message ?? "Unknown error";

                    // The selected voice is rejected by the service. Point at Edit Voices.
                    bool voiceUnavailable =
                        msg.IndexOf("Bad Dragon Request", StringComparison.OrdinalIgnoreCase) >= 0
                        || msg.IndexOf("FailedPrecondition", StringComparison.OrdinalIgnoreCase) >= 0
                        || msg.IndexOf("Bad Request", StringComparison.OrdinalIgnoreCase) >= 0;

                    // Synthesis-level failure (SSML parse error, Received audio size: 0,
                    // USP state: No output) — show the service message verbatim with diagnostics hints.
                    bool isSynthesisError =
                        msg.Contains("voice element") || msg.Contains("SSML") || msg.Contains("ssml")
                        || msg.Contains("Synthesis") || msg.Contains("synthesis")
                        || msg.Contains("USP state") || msg.Contains("audio size: 0")
                        || msg.Contains("Received audio size");

                    // The checks run in this order and the first match wins: a message containing
                    // both "Bad Request" and "SSML" gets the voice-unavailable dialog. The voice
                    // check ignores letter case; the synthesis check is case-sensitive and lists
                    // the spellings it accepts.
                    if (voiceUnavailable)
                    {
                        // The dialog names the voice by its display name, falling back to its
                        // short name and then to an empty string.
                        var voiceLabel = string.IsNullOrWhiteSpace(StaticCl.currentSelectedSpeakername)
                            ? (StaticCl.currentSelectedVoiceShortName ?? "")
                            : StaticCl.currentSelectedSpeakername;
                        MessageBox.Show(
                            string.Format(L.Get("Convert_VoiceUnavailableBody"), voiceLabel),
                            L.Get("Convert_VoiceUnavailableTitle"),
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else if (isSynthesisError)
                    {
                        // SSML parse/synthesis issue — show the raw service message with diagnostics
                        MessageBox.Show(
                            L.Get("L3_SynthesisFailed") + "\n\n" + msg + "\n\n" + L.Get("L3_SynthesisFailedCauses"),
                            L.Get("L3_TtsError"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else if (!StaticCl.UpgradeFormVisible)
                    {
                        // Any other service error opens the upgrade window carrying the service
                        // message, unless an upgrade window is already open.
                        var w = new UpgradeBlockedWindow(msg) { Owner = Window.GetWindow(this) };
                        w.ShowDialog();
                    }
                }
                // Every path that did not produce audio returns null, and the caller reads null as
                // a failure.
                return null;
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("GetTextToSpeechAudioAsync: " + ex.Message);
                // A bare throw keeps the original stack trace for the caller's handlers.
                throw;
            }
        }

        // =====================================================================
        // VOICE CONTROLS — effect combos (English labels, mapped to API values)
        // =====================================================================

        /// <summary>Strips default suffix from ComboBox item label to produce the API value.</summary>
        private static string ComboValue(ComboBox cb)
            => (cb.SelectedItem?.ToString() ?? "medium (default)")
               .Trim()
               .Replace(" (default)", "");

        // =====================================================================
        // SAVE AUDIO
        // =====================================================================
        private async Task<string> SaveAudioFileAsync(Stream audioStream, string text)
        {
            // Writes the audio to a new .wav under the user's roaming AppData folder, then records
            // a BalanceSheet row and updates the voice's usage in one database save. Returns the
            // file path, or null on failure.
            try
            {
                // One context covers both the history row and the usage update, so a single
                // SaveChangesAsync commits them together.
                using var context = new text2speechDbContext();

                // CreateDirectory does nothing if the folder already exists.
                string appDataPath = System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "KaizenSpeechStudio", "Text2SpeechVoices");
                Directory.CreateDirectory(appDataPath);

                // The file is named by the current tick count. Ticks are 100 ns units, so two
                // saves share a name only within the same tick, and FileMode.Create would then
                // overwrite.
                string fileName = System.IO.Path.Combine(appDataPath, DateTime.Now.Ticks.ToString() + ".wav");
                // Copies from the stream's current position; the MemoryStream from
                // GetTextToSpeechAudioAsync starts at 0.
                using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                    await audioStream.CopyToAsync(fs);

                var fi = new FileInfo(fileName);
                // An empty file returns null before any database row is written; the empty file
                // stays on disk.
                if (fi.Length == 0)
                {
                    StaticCl.logger?.Error("Generated audio file has zero length");
                    return null;
                }

                double durationSeconds;
                // WaveFileReader parses the WAV header to get the duration. Bytes that are not
                // valid WAV make it throw, and the catch below turns that into a null result.
                using (var reader = new NAudio.Wave.WaveFileReader(fileName))
                    durationSeconds = reader.TotalTime.TotalSeconds;

                text = text.Trim();
                // The balances come from the StaticCl fields set by GetTextToSpeechAudioAsync.
                // OrigText50Chars holds the first 50 characters, or the whole text when it is
                // shorter.
                var bs = new BalanceSheet
                {
                    StartBalance             = StaticCl.StartBalance,
                    ActCost                  = StaticCl.CurrentCost,
                    EndBalance               = StaticCl.CurrentBalance,
                    ActivityType             = "Speech",
                    CreateTs                 = DateTime.Now,
                    OrigText                 = text,
                    OrigText50Chars          = text.Length > 50 ? text.Substring(0, 50) : text,
                    TextToSpeech_WavFileFullPath = fileName,
                    TextToSpeech_VoiceId     = StaticCl.currentSelectedVoiceId.ToString(),
                    TextToSpeech_Filename    = fi.Name,
                    DurationSeconds          = durationSeconds,
                };
                context.BalanceSheets.Add(bs);

                // These usage fields drive the ranking LoadInitialVoice uses on later starts:
                // NoOfTimesUsed orders the voices and LastUsed breaks ties.
                var voice = context.clVoices.FirstOrDefault(c => c.Id == StaticCl.currentSelectedVoiceId);
                if (voice != null)
                {
                    voice.NoOfTimesUsed += 1;
                    voice.LastUsed = DateTime.Now;
                    context.clVoices.Update(voice);
                }

                // If this save throws, neither the history row nor the usage change is stored and
                // the method returns null, though the .wav file remains.
                await context.SaveChangesAsync();
                return fileName;
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("SaveAudioFileAsync: " + ex.Message);
                // Failures are logged and reported as null; the caller shows the "Failed to save"
                // status.
                return null;
            }
        }

        // =====================================================================
        // UI HELPERS
        // =====================================================================
        private void EnableControl(bool enable)
        {
            // Off the UI thread it re-runs itself synchronously through the dispatcher.
            if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(() => EnableControl(enable)); return; }
            TxtEditor.IsEnabled = enable;
            BtnConvert.IsEnabled = enable;
            // Style chips follow the editor and the Convert button so the style cannot change
            // during a request.
            foreach (var btn in _styleButtons) btn.IsEnabled = enable;
            // Disabling also tears down the mini-player; enabling does not restore it, since
            // LoadMiniPlayer is what shows it again.
            if (!enable) HideMiniPlayer();
        }

        private void ShowStatus(string message, StatusType type)
        {
            // Status can be set from any thread; calls are marshalled synchronously to the
            // dispatcher.
            if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(() => ShowStatus(message, type)); return; }
            LblBusy.Text = message;
            LblBusy.Visibility = Visibility.Visible;
            // The progress bar shows only for Processing; other types show just the coloured
            // label.
            PbBusy.Visibility = type == StatusType.Processing ? Visibility.Visible : Visibility.Collapsed;

            // Each status type maps to a theme brush; the default arm covers any value outside the
            // four named members.
            LblBusy.Foreground = type switch
            {
                StatusType.Processing => (Brush)FindResource("PrimaryBrush"),
                StatusType.Success    => (Brush)FindResource("SuccessBrush"),
                StatusType.Warning    => (Brush)FindResource("WarningBrush"),
                StatusType.Error      => (Brush)FindResource("ErrorBrush"),
                _                     => (Brush)FindResource("TextPrimaryBrush"),
            };
        }

        private enum StatusType { Processing, Success, Warning, Error }

        // ---- Font-size (TxtEditor) ----
        private void BtnIncFontSize_Click(object sender, RoutedEventArgs e) => ChangeFontSize(+2);
        /// <summary>
        /// Each click changes the editor font by 2 points, within the limits in ChangeFontSize.
        /// </summary>
        private void BtnDecFontSize_Click(object sender, RoutedEventArgs e) => ChangeFontSize(-2);

        private void ChangeFontSize(double change)
        {
            try
            {
                // Clamped to 12–72: 70 + 2 = 72, 72 + 2 = 74 becomes 72, and 13 − 2 = 11 becomes
                // 12.
                double newSize = TxtEditor.FontSize + change;
                if (newSize < 12) newSize = 12;
                if (newSize > 72) newSize = 72;
                TxtEditor.FontSize = newSize;
            }
            catch (Exception ex) { StaticCl.logger?.Error("ChangeFontSize: " + ex.Message); }
        }

        // ---- Change … link → switch to Speech Voices view ----
        private void LnkChangeSpeaker_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Asks the host to switch to the voice-selection panel, where a new pick later
                // reaches this view through UpdateDataPoints.
                StaticCl.SetActivePanelDelegateObj?.Invoke("voice");
            }
            catch (Exception ex) { StaticCl.logger?.Error("LnkChangeSpeaker_Click: " + ex.Message); }
        }

        // ---- ▶ Sample button ----
        private void BtnPlaySampleVoice_Click(object sender, RoutedEventArgs e)
        {
            // In SSML mode the card shows the markup's voice — the sample must be THAT voice.
            var voice = ActiveCardVoice();
            // voice is resolved before the try so the catch can still open the samples dialog for
            // it.
            try
            {
                if (voice == null) return;

                // Samples are looked up in a sampleVoices folder beside the executable, named by
                // the voice's VoiceStylesWavfileUrlNPath plus ".wav".
                string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                string wavPath = System.IO.Path.Combine(baseDir, "sampleVoices", voice.VoiceStylesWavfileUrlNPath + ".wav");

                // With no local sample file, the samples dialog opens instead of playing anything.
                if (!File.Exists(wavPath))
                {
                    OpenVoiceSamplesForm(voice);
                    return;
                }

                // A second click while a sample is playing stops it.
                if (_isSamplePlaying)
                {
                    // Second click while playing → stop
                    _samplePlayer?.Stop();
                    // Flags are reset here at once; the continuation of the stopped PlaySync then
                    // finds that _samplePlayer is unchanged and resets them again, with no visible
                    // effect.
                    _isSamplePlaying = false;
                    BtnPlaySampleVoice.Content = "▶";
                }
                else
                {
                    // The player is stored in the field before playback starts, so the
                    // continuation can tell whether it is still the latest one.
                    var player = _samplePlayer = new SoundPlayer(wavPath);
                    _isSamplePlaying = true;
                    BtnPlaySampleVoice.Content = "⏸";
                    // PlaySync returns when the sample ends or is stopped; then the button shows ▶
                    // again, unless another sample has started meanwhile. A file it cannot play
                    // opens the samples dialog, as a failure below does.
                    _ = Task.Run(player.PlaySync).ContinueWith(t =>
                    {
                        // The continuation runs through the UI synchronization context captured at
                        // click time, so it may touch the button directly.
                        if (_samplePlayer != player) return;
                        _isSamplePlaying = false;
                        BtnPlaySampleVoice.Content = "▶";
                        // A faulted task wraps the error in an AggregateException; its inner
                        // exception holds the actual playback error.
                        if (t.IsFaulted) { StaticCl.logger?.Error("BtnPlaySampleVoice_Click: " + t.Exception?.InnerException?.Message); OpenVoiceSamplesForm(voice); }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
            catch (Exception ex)
            {
                // Errors in starting playback (not in playback itself) land here and also fall
                // back to the samples dialog.
                StaticCl.logger?.Error("BtnPlaySampleVoice_Click: " + ex.Message);
                // Fallback: open VoiceSamplesForm dialog if SoundPlayer fails
                if (voice != null) OpenVoiceSamplesForm(voice);
            }
        }

        /// <summary>
        /// Opens the modal samples dialog for a voice, owned by the application's main window; any
        /// failure is logged and reported instead of thrown.
        /// </summary>
        private static void OpenVoiceSamplesForm(clVoices voice)
        {
            try
            {
                var vm = new VoiceViewModel(voice);
                var dlg = new VoiceSamplesWindow(vm) { Owner = Application.Current?.MainWindow };
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("OpenVoiceSamplesForm: " + ex.Message);
                MessageBox.Show(L.Get("Msg_OpenSamplesFailed"), L.Get("Common_Error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // ---- Placeholder management ----
        private void TxtEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            // In plain mode typing only updates the placeholder; SSML parsing is skipped.
            UpdatePlaceholderVisibility();
            if (ChkUseSsml?.IsChecked == true)
            {
                // Debounced: parse + revalidate + refresh once typing pauses.
                _ssmlParseTimer.Stop();
                // Stop then Start restarts the 400 ms countdown. Keystrokes at 0, 300 and 600 ms
                // give one refresh, at 1000 ms.
                _ssmlParseTimer.Start();
            }
        }

        private void TxtEditor_GotFocus(object sender, RoutedEventArgs e) => UpdatePlaceholderVisibility();
        private void TxtEditor_LostFocus(object sender, RoutedEventArgs e) => UpdatePlaceholderVisibility();

        /// <summary>
        /// The placeholder shows only when the editor is empty and has no focus, so it never
        /// overlaps typed text or the caret.
        /// </summary>
        private void UpdatePlaceholderVisibility()
        {
            bool hasText = !string.IsNullOrEmpty(TxtEditor.Text);
            // Either focus flag counts, so the placeholder hides as soon as the editor takes
            // logical or keyboard focus.
            bool focused = TxtEditor.IsKeyboardFocused || TxtEditor.IsFocused;
            LblPlaceholder.Visibility = (!hasText && !focused) ? Visibility.Visible : Visibility.Collapsed;
        }

        // ---- SSML Help link ----
        private void LnkSsmlHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the SSML help as a modal window owned by this view's window; failures are
                // only logged.
                var dlg = new SsmlInfoWindow { Owner = Window.GetWindow(this) };
                dlg.ShowDialog();
            }
            catch (Exception ex) { StaticCl.logger?.Error("LnkSsmlHelp_Click: " + ex.Message); }
        }

        // ---- Reset Voice Controls ----
        private void LnkResetVoiceControls_Click(object sender, RoutedEventArgs e)
        {
            // Index 2 is the medium default in each combo; the count check avoids an out-of-range
            // index when a list is shorter.
            if (CmbxVolume.Items.Count > 2) CmbxVolume.SelectedIndex = 2;
            if (CmbxPitch.Items.Count  > 2) CmbxPitch.SelectedIndex  = 2;
            if (CmbxRate.Items.Count   > 2) CmbxRate.SelectedIndex   = 2;
        }

        // ---- Open SSML Editor ----
        // Build the dialog with a wait cursor and a "Loading" label; let the UI paint first,
        // since constructing the editor may take a few seconds.
        private async void LnkOpenSsmlEditor_Click(object sender, RoutedEventArgs e)
        {
            // The previous cursor is captured so both the normal path and the finally block can
            // restore it.
            var prevCursor = Cursor;
            try
            {
                Cursor = Cursors.Wait;
                BtnOpenSsmlEditor.IsEnabled = false;
                LblSsmlEditorBtn.Text = L.Get("Common_Loading");

                // Yield to the Dispatcher so the UI actually repaints before we block.
                await Dispatcher.Yield(System.Windows.Threading.DispatcherPriority.Render);

                // After the Render-priority yield, the "Loading" label has been painted; the
                // editor is then constructed on the UI thread.
                var editor = new SsmlEditorWindow { Owner = Window.GetWindow(this) };

                // Cursor and button are restored before ShowDialog so the modal editor is not
                // shown with a wait cursor and a disabled button; the finally block repeats this
                // for the error path.
                Cursor = prevCursor;
                BtnOpenSsmlEditor.IsEnabled = true;
                LblSsmlEditorBtn.Text = L.Get("Convert_SsmlEditor");

                // Only a dialog closed with DialogResult true replaces the editor text.
                if (editor.ShowDialog() == true)
                {
                    TxtEditor.Text = editor.GeneratedSsml;
                    ChkUseSsml.Checked -= ChkUseSsml_Checked; // generated markup — no template stamp
                    ChkUseSsml.IsChecked = true;
                    ChkUseSsml.Checked += ChkUseSsml_Checked;
                    // Marks the current pick as applied so the next UpdateDataPoints leaves the
                    // generated voice names alone, then redraws the card from the new markup at
                    // once instead of waiting for the debounce.
                    _lastPickShortName = StaticCl.currentSelectedVoiceShortName;
                    RefreshSsmlUi();
                }
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("LnkOpenSsmlEditor_Click: " + ex.Message);
            }
            finally
            {
                Cursor = prevCursor;
                BtnOpenSsmlEditor.IsEnabled = true;
                LblSsmlEditorBtn.Text = L.Get("Convert_SsmlEditor");
            }
        }

        /// <summary>
        /// Runs when SSML mode is switched on by the user. It shows an example and offers to
        /// replace the whole editor content with a template for the picked voice; answering No
        /// keeps the existing text.
        /// </summary>
        private void ChkUseSsml_Checked(object sender, RoutedEventArgs e)
        {
            string example =
                "<speak xmlns=\"http://www.w3.org/2001/10/synthesis\"\r\n" +
                "       xmlns:mstts=\"http://www.w3.org/2001/mstts\"\r\n" +
                "       version=\"1.0\" xml:lang=\"en-US\">\r\n" +
                "  <voice name=\"en-US-JennyNeural\">\r\n" +
                "    Hello, welcome to Kaizen Speech Studio!\r\n" +
                "  </voice>\r\n" +
                "</speak>";
            var res = MessageBox.Show(
                L.Get("L3_SsmlModeEnabled") + "\r\n\r\n" + L.Get("L3_SsmlExampleLabel") + "\r\n" + example +
                "\r\n\r\n" + L.Get("L3_SsmlClickHereFull") + "\r\n\r\n" + L.Get("L3_SsmlInsertTemplate"),
                L.Get("T_SsmlFormat"), MessageBoxButton.YesNo, MessageBoxImage.Information);
            if (res == MessageBoxResult.Yes)
            {
                // With no pick, the template falls back to a fixed voice name.
                string shortName = StaticCl.currentSelectedVoiceShortName ?? "en-US-JennyNeural";
                // xml:lang in the template is filled with the value StaticCl.LocaleFromVoiceName
                // gives for the short name.
                string locale    = StaticCl.LocaleFromVoiceName(shortName);
                // Replaces all existing editor text; the TextChanged that follows restarts the
                // debounce timer.
                TxtEditor.Text =
                    $"<speak xmlns=\"http://www.w3.org/2001/10/synthesis\"\r\n" +
                    $"       xmlns:mstts=\"http://www.w3.org/2001/mstts\"\r\n" +
                    $"       version=\"1.0\" xml:lang=\"{locale}\">\r\n" +
                    $"  <voice name=\"{shortName}\">\r\n" +
                    $"    Enter your text here.\r\n" +
                    $"  </voice>\r\n" +
                    $"</speak>";
            }

            // The template already names the current pick, so it is recorded as applied before the
            // card is redrawn.
            _lastPickShortName = StaticCl.currentSelectedVoiceShortName;
            RefreshSsmlUi();
        }

        private void ChkUseSsml_Unchecked(object sender, RoutedEventArgs e)
        {
            // Stops a pending parse, then RefreshSsmlUi takes its plain-mode branch, unlocking the
            // controls and showing the picked voice again.
            _ssmlParseTimer.Stop();
            RefreshSsmlUi();
        }

        /// <summary>
        /// Checks two things and shows its own warning dialog on failure: the trimmed text must
        /// begin with "&lt;speak", and it must parse as well-formed XML. It does not check any SSML
        /// schema.
        /// </summary>
        private bool ValidateSsml(string text)
        {
            text = text.Trim();
            if (!text.StartsWith("<speak", StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show(L.Get("L3_SsmlMustStartSpeak"),
                    L.Get("L3_SsmlInvalidFormat"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            try
            {
                var doc = new XmlDocument();
                // LoadXml throws XmlException for malformed markup, such as an unclosed <voice>
                // element or a missing closing </speak>.
                doc.LoadXml(text);
                return true;
            }
            catch (XmlException ex)
            {
                MessageBox.Show(L.Get("L3_SsmlXmlError") + "\r\n\r\n" + ex.Message + "\r\n\r\n" + L.Get("L3_SsmlXmlErrorFix"),
                    L.Get("L3_SsmlXmlErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
        }

        /// <summary>Recomputes the card (plain vs SSML mode) and the effect-control lock state.</summary>
        private void RefreshSsmlUi()
        {
            // Called from the debounce timer, UpdateDataPoints and the handlers; off the UI thread
            // it re-runs itself synchronously on the dispatcher.
            if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(RefreshSsmlUi); return; }
            try
            {
                // Plain-text mode clears the SSML state so ActiveCardVoice falls back to the pick.
                if (ChkUseSsml?.IsChecked != true)
                {
                    // Plain-text mode: back to the selected voice card and unlocked controls.
                    _ssmlVoiceNames = new List<string>();
                    _ssmlResolvedVoice = null;
                    BdgSsml.Visibility = Visibility.Collapsed;
                    ShowCardVoice(StaticCl.currentSelectedGender, StaticCl.currentSelectedSpeakername,
                        StaticCl.currentSelectedLangCountryNative, buttonsEnabled: true);
                    SetSsmlControlsEnabled(true);
                    return;
                }

                // Collects each quoted name attribute inside a <voice> tag, with either quote
                // style. `<voice name='en-US-X'>` and `<VOICE NAME="en-us-x">` count once because
                // Distinct ignores letter case.
                _ssmlVoiceNames = SsmlVoiceNameRegex.Matches(TxtEditor.Text)
                    .Select(m => m.Groups[1].Value.Trim())
                    .Where(n => n.Length > 0)
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .ToList();

                // State is cleared before recomputing. In SSML mode the controls are always locked
                // and the badge is first drawn in its normal colours.
                _ssmlResolvedVoice = null;
                SetSsmlControlsEnabled(false);
                BdgSsml.Visibility = Visibility.Visible;
                SetSsmlBadge(warn: false);

                // Markup with no <voice> element keeps the card on the picked voice, with the
                // sample button enabled.
                if (_ssmlVoiceNames.Count == 0)
                {
                    // No voice element in the document — fall back to the picked voice.
                    ShowCardVoice(StaticCl.currentSelectedGender, StaticCl.currentSelectedSpeakername,
                        StaticCl.currentSelectedLangCountryNative, buttonsEnabled: true);
                }
                else if (_ssmlVoiceNames.Count == 1)
                {
                    var name = _ssmlVoiceNames[0];
                    var nameLower = name.ToLower();
                    using var db = new text2speechDbContext();
                    // Lower-casing both sides makes the match ignore case, so "EN-us-XNeural" in
                    // the markup finds a row stored as "en-US-XNeural".
                    _ssmlResolvedVoice = db.clVoices.FirstOrDefault(c => c.ShortName.ToLower() == nameLower);

                    // A known voice fills the card from its row, uses a fixed subtitle saying it
                    // comes from the markup, and puts the exact short name in the tooltip.
                    if (_ssmlResolvedVoice != null)
                    {
                        ShowCardVoice(_ssmlResolvedVoice.Gender, _ssmlResolvedVoice.DisplayName ?? name,
                            L.Get("Convert_SsmlVoiceFromMarkup"), buttonsEnabled: true);
                        LblSpeakerName.ToolTip = _ssmlResolvedVoice.ShortName;
                    }
                    else
                    {
                        // An unknown name gets the warning badge and a warning icon, and the
                        // sample button is disabled; _ssmlResolvedVoice stays null.
                        SetSsmlBadge(warn: true);
                        LblGenderIcon.Text = "⚠";
                        LblGenderIcon.ToolTip = null;
                        LblSpeakerName.Text = name;
                        LblSpeakerName.ToolTip = name;
                        LblSpeakerLangCountryNative.Text = L.Get("Convert_SsmlUnknownVoice");
                        BtnPlaySampleVoice.IsEnabled = false;
                    }
                }
                else
                {
                    // Several voices show a count with the names in the tooltip. The sample button
                    // is disabled because there is no single voice to play.
                    LblGenderIcon.Text = "🎭";
                    LblGenderIcon.ToolTip = null;
                    LblSpeakerName.Text = string.Format(L.Get("Convert_SsmlMultiVoicesFmt"), _ssmlVoiceNames.Count);
                    LblSpeakerName.ToolTip = string.Join("\n", _ssmlVoiceNames);
                    LblSpeakerLangCountryNative.Text = L.Get("Convert_SsmlVoiceFromMarkup");
                    BtnPlaySampleVoice.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("RefreshSsmlUi: " + ex.Message);
            }
        }

        /// <summary>
        /// Fills the voice card. The name tooltip is reset to null, so callers that want a tooltip
        /// set it after this call.
        /// </summary>
        private void ShowCardVoice(string gender, string displayName, string subtitle, bool buttonsEnabled)
        {
            LblGenderIcon.Text = gender?.ToLower() == "male" ? "👨" : "👩";
            LblGenderIcon.ToolTip = gender;
            LblSpeakerName.Text = displayName ?? "";
            LblSpeakerName.ToolTip = null;
            LblSpeakerLangCountryNative.Text = subtitle ?? "";
            BtnPlaySampleVoice.IsEnabled = buttonsEnabled;
        }

        /// <summary>
        /// Warn mode uses fixed amber brushes; normal mode takes brushes from the theme resources.
        /// The tooltip is the same in both modes.
        /// </summary>
        private void SetSsmlBadge(bool warn)
        {
            if (warn)
            {
                BdgSsml.Background = new SolidColorBrush(Color.FromRgb(254, 243, 199));
                LblSsmlBadge.Foreground = new SolidColorBrush(Color.FromRgb(180, 83, 9));
                LblSsmlBadge.Text = "SSML ⚠";
            }
            else
            {
                BdgSsml.Background = (Brush)FindResource("PrimaryLightBrush");
                LblSsmlBadge.Foreground = (Brush)FindResource("PrimaryBrush");
                LblSsmlBadge.Text = "SSML";
            }
            BdgSsml.ToolTip = L.Get("L3_SsmlControlsIgnored");
        }

        /// <summary>
        /// Enables or disables the style chips and effect combos together. When disabled, the chips
        /// are dimmed to 0.55 opacity and every control gets a tooltip saying it is ignored in SSML
        /// mode.
        /// </summary>
        private void SetSsmlControlsEnabled(bool enabled)
        {
            string ignoredTip = enabled ? null : L.Get("L3_SsmlControlsIgnored");
            StyleChipsPanel.IsEnabled = enabled;
            StyleChipsPanel.Opacity = enabled ? 1 : 0.55;
            StyleChipsPanel.ToolTip = ignoredTip;
            CmbxRate.IsEnabled = enabled;   CmbxRate.ToolTip = ignoredTip;
            CmbxPitch.IsEnabled = enabled;  CmbxPitch.ToolTip = ignoredTip;
            CmbxVolume.IsEnabled = enabled; CmbxVolume.ToolTip = ignoredTip;
        }

        /// <summary>
        /// Rewrite the SSML editor's <c>&lt;voice name="…"&gt;</c> attributes to the voice picked in the app,
        /// so choosing a different voice while in SSML mode redraws the card AND the markup. Confirms first
        /// when the document holds more than one voice.
        /// </summary>
        private void ApplyPickedVoiceToSsml(string newShortName)
        {
            try
            {
                // Uses the same extraction as RefreshSsmlUi, so the names counted here match those
                // the card shows.
                var current = SsmlVoiceNameRegex.Matches(TxtEditor.Text)
                    .Select(m => m.Groups[1].Value.Trim())
                    .Where(n => n.Length > 0)
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .ToList();

                if (current.Count == 0) return; // only rebind existing voice markup
                // A document whose single voice already equals the pick, ignoring case, is left
                // unchanged.
                if (current.Count == 1 && string.Equals(current[0], newShortName, StringComparison.OrdinalIgnoreCase)) return;

                // A single different voice is rewritten without asking; two or more voices need a
                // Yes before all of them are replaced.
                if (current.Count > 1)
                {
                    var ask = MessageBox.Show(
                        string.Format(L.Get("L3_SsmlReplaceAllVoices"), current.Count, newShortName),
                        L.Get("T_SsmlUpdateVoice"), MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (ask != MessageBoxResult.Yes) return;
                }

                // Replaces every voice name attribute. Group 1 (tag start through the opening
                // quote) and group 3 (the closing quote) are kept, so `<voice name="a">` becomes
                // `<voice name="b">` with its quote style preserved.
                var updated = Regex.Replace(TxtEditor.Text,
                    @"(<voice\b[^>]*?\bname\s*=\s*[""'])([^""']+)([""'])",
                    m => m.Groups[1].Value + newShortName + m.Groups[3].Value,
                    RegexOptions.IgnoreCase);

                // Keep xml:lang on <speak> in sync with the new voice.
                var locale = StaticCl.LocaleFromVoiceName(newShortName);
                // An empty locale leaves xml:lang alone. count: 1 changes only the first <speak>
                // tag, and a tag without xml:lang is not touched.
                if (!string.IsNullOrEmpty(locale))
                    updated = SsmlSpeakLangRegex.Replace(updated,
                        m => m.Groups[1].Value + locale + m.Groups[3].Value,
                        count: 1);

                // Writing the text fires TextChanged and restarts the debounce; UpdateDataPoints
                // also calls RefreshSsmlUi right after this returns.
                TxtEditor.Text = updated;
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("ApplyPickedVoiceToSsml: " + ex.Message);
            }
        }

        /// <summary>Voice the card (and the ▶ sample) should act on: the markup's voice in SSML mode, else the pick.</summary>
        private clVoices ActiveCardVoice()
        {
            // The resolved markup voice is used only in SSML mode and only when one known voice
            // was found; otherwise the picked voice is used, which may be null.
            return (ChkUseSsml?.IsChecked == true && _ssmlResolvedVoice != null)
                ? _ssmlResolvedVoice
                : StaticCl.currentSelectedVoice;
        }

        /// <summary>
        /// Group 1 is the &lt;speak&gt; tag up to and including the opening quote of xml:lang,
        /// group 2 the language value and group 3 the closing quote; ApplyPickedVoiceToSsml
        /// replaces group 2.
        /// </summary>
        private static readonly Regex SsmlSpeakLangRegex = new Regex(
            @"(<speak\b[^>]*?xml:lang\s*=\s*[""'])([^""']+)([""'])",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        // ---- Import File ----
        private async void LnkImportFile_Click(object sender, RoutedEventArgs e)
        {
            // Without PRO, the feature notice is shown and a usage stat is recorded; a failure in
            // recording is only logged, and no file dialog opens.
            if (!StaticCl.isUserPro)
            {
                UtilityFn.ProFeature("Import via Text / Doc or PDF file is a PRO feature.", "File Import");
                try { ActivityStat.AddData("FILE Import", 1, 0, 0); }
                catch (Exception ex) { StaticCl.logger?.Error("FILE Import stat: " + ex.Message); }
                return;
            }

            // The filter limits the picker to the four extensions that ExtractText handles.
            var ofd = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "Supported files|*.txt;*.pdf;*.doc;*.docx",
                Title = "Select a file to import"
            };

            // Cancelling the dialog returns with no status change.
            if (ofd.ShowDialog() != true) return;

            string filePath = ofd.FileName;
            ShowStatus("Importing file, please wait...", StatusType.Processing);
            BtnImportFile.IsEnabled = false;

            try
            {
                // Extraction runs on the thread pool to keep the UI responsive; its exceptions
                // come back through the await into the catch below.
                var extracted = await Task.Run(() => ExtractText(filePath));
                // Whitespace-only results count as "no text" and the editor is left unchanged.
                if (!string.IsNullOrWhiteSpace(extracted))
                {
                    // The imported text replaces the whole editor content.
                    TxtEditor.Text = extracted;
                    ShowStatus("File imported successfully!", StatusType.Success);
                }
                else
                {
                    ShowStatus("No text found in the file", StatusType.Warning);
                    MessageBox.Show(L.Get("M_ImportEmpty"), L.Get("T_ImportWarning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception ex)
            {
                ShowStatus("Error importing file: " + ex.Message, StatusType.Error);
                StaticCl.logger?.Error("Error importing file: " + ex.Message);
                MessageBox.Show(L.Get("M_ImportFailed") + "\n" + ex.Message, L.Get("T_ImportError"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Only the button is restored; the status line keeps whichever message was set
                // above.
                BtnImportFile.IsEnabled = true;
            }
        }

        /// <summary>
        /// Chooses an extractor by lower-cased extension. Any other extension returns an empty
        /// string, which the caller reports as "No text found".
        /// </summary>
        private static string ExtractText(string filePath)
        {
            try
            {
                string ext = System.IO.Path.GetExtension(filePath).ToLower();
                string text = string.Empty;

                if (ext == ".txt")
                {
                    text = File.ReadAllText(filePath);
                }
                else if (ext == ".pdf")
                {
                    var doc = new SautinSoft.PdfFocus();
                    doc.OpenPdf(filePath);
                    // A PDF with zero pages yields an empty string.
                    if (doc.PageCount > 0) text = doc.ToText();
                }
                else if (ext == ".doc" || ext == ".docx")
                {
                    var doc = SautinSoft.Document.DocumentCore.Load(filePath);
                    text = doc.Content.ToString();
                }

                // Collapses runs of three or more line breaks into a single blank line, so
                // "a\n\n\n\nb" becomes "a\r\n\r\nb".
                if (!string.IsNullOrEmpty(text))
                    text = System.Text.RegularExpressions.Regex.Replace(text, @"(\r?\n){3,}", "\r\n\r\n");

                return text;
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("Error extracting text from file: " + ex.Message);
                // Logged, then rethrown with the original stack so the caller can show the error.
                throw;
            }
        }

        // =====================================================================
        // INLINE MINI-PLAYER
        // =====================================================================

        private void BuildMiniPlayerChrome()
        {
            // Returns early once the bars exist, so calling it on every Loaded builds the bars and
            // the timer only once.
            if (_mpBars.Count > 0) return;

            MpBars.Children.Clear();
            for (int i = 0; i < MpBarCount; i++)
            {
                // Every bar starts at its rest height of 4 in the muted colour; StopMpWaveformAnim
                // returns bars to these values.
                var bar = new Rectangle
                {
                    Width = 3, Height = 4,
                    Fill = MpBrushMuted,
                    RadiusX = 1.5, RadiusY = 1.5,
                    Margin = new Thickness(1.5, 0, 1.5, 0),
                    VerticalAlignment = VerticalAlignment.Center
                };
                _mpBars.Add(bar);
                MpBars.Children.Add(bar);
            }

            // The progress timer is created here but started only by MpStartPlay.
            _mpProgressTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
            _mpProgressTimer.Tick += MpProgressTimer_Tick;
        }

        /// <summary>
        /// Opens a file in the mini-player, swaps it in for the status area, and starts playing if
        /// autoPlay is true. A file it cannot open shows an error and hides the player.
        /// </summary>
        private void LoadMiniPlayer(string filePath, bool autoPlay)
        {
            try
            {
                // Previous playback is disposed first so there is never more than one reader and
                // output pair open.
                CleanupMpPlayback();

                _mpCurrentFile = filePath;
                // AudioFileReader throws if the file cannot be opened as audio; the catch then
                // hides the player.
                _mpReader = new AudioFileReader(filePath);
                _mpPlayer = new WaveOutEvent();
                _mpPlayer.Init(_mpReader);
                // PlaybackStopped is also raised when the audio reaches its end, and the handler
                // rewinds in that case.
                _mpPlayer.PlaybackStopped += MpPlayer_PlaybackStopped;

                // The mini-player takes the place of the status area; HideMiniPlayer swaps them
                // back.
                StatusArea.Visibility = Visibility.Collapsed;
                MiniPlayer.Visibility = Visibility.Visible;

                UpdateMpTimeLabel(TimeSpan.Zero, _mpReader.TotalTime);
                // The slider maximum is at least 1, so a zero-length file still gets a valid
                // range; a 0 s file gives a maximum of 1.
                MpScrub.Maximum = _mpReader.TotalTime.TotalSeconds <= 0 ? 1 : _mpReader.TotalTime.TotalSeconds;
                // The flag keeps this reset from being taken as a user seek in
                // MpScrub_ValueChanged.
                _mpSeekFromCode = true;
                MpScrub.Value = 0;
                _mpSeekFromCode = false;

                if (autoPlay) MpStartPlay();
                else SetMpPlayIcon(false);
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("LoadMiniPlayer: " + ex.Message);
                MessageBox.Show(L.Get("L3_CouldNotOpenAudio") + "\r\n" + ex.Message,
                    L.Get("Msg_PlaybackError"), MessageBoxButton.OK, MessageBoxImage.Error);
                // On failure the player is torn down again and the status area comes back.
                HideMiniPlayer();
            }
        }

        /// <summary>
        /// Disposes playback and shows the status area again in place of the player.
        /// </summary>
        private void HideMiniPlayer()
        {
            CleanupMpPlayback();
            MiniPlayer.Visibility = Visibility.Collapsed;
            StatusArea.Visibility = Visibility.Visible;
        }

        // ---- Transport ----

        private void MpStartPlay()
        {
            // Needs a loaded reader and player; does nothing before LoadMiniPlayer or after
            // cleanup.
            if (_mpPlayer == null || _mpReader == null) return;
            _mpPlayer.Play();
            _mpProgressTimer?.Start();
            SetMpPlayIcon(true);
            StartMpWaveformAnim();
        }

        /// <summary>
        /// Pausing keeps the reader position, so the next MpStartPlay resumes from there.
        /// </summary>
        private void MpPausePlay()
        {
            if (_mpPlayer == null) return;
            _mpPlayer.Pause();
            _mpProgressTimer?.Stop();
            SetMpPlayIcon(false);
            StopMpWaveformAnim();
        }

        /// <summary>
        /// Stops playback and rewinds the reader, slider and time label to zero.
        /// </summary>
        private void MpStopPlay()
        {
            // Exceptions from Stop are ignored so the rewind below still runs.
            try { _mpPlayer?.Stop(); } catch { }
            _mpProgressTimer?.Stop();
            if (_mpReader != null) _mpReader.CurrentTime = TimeSpan.Zero;
            _mpSeekFromCode = true;
            MpScrub.Value = 0;
            _mpSeekFromCode = false;
            // With no reader the label shows zero for both times.
            UpdateMpTimeLabel(TimeSpan.Zero, _mpReader?.TotalTime ?? TimeSpan.Zero);
            SetMpPlayIcon(false);
            StopMpWaveformAnim();
        }

        /// <summary>
        /// The same glyph pair as the sample button: ⏸ while playing, ▶ otherwise.
        /// </summary>
        private void SetMpPlayIcon(bool playing) => LblMpPlayIcon.Text = playing ? "⏸" : "▶";

        /// <summary>
        /// Toggles playback: a playing state pauses; a paused or stopped state plays from the
        /// reader's current position.
        /// </summary>
        private void BtnMpPlay_Click(object sender, RoutedEventArgs e)
        {
            if (_mpPlayer == null) return;
            if (_mpPlayer.PlaybackState == PlaybackState.Playing) MpPausePlay();
            else MpStartPlay();
        }

        private void BtnMpStop_Click(object sender, RoutedEventArgs e) => MpStopPlay();

        // ---- Save (no auto-save — user must explicitly click Save) ----

        private void BtnMpSave_Click(object sender, RoutedEventArgs e)
        {
            // Also covers a file deleted from disk after it was loaded.
            if (string.IsNullOrEmpty(_mpCurrentFile) || !File.Exists(_mpCurrentFile))
            {
                MessageBox.Show(L.Get("Msg_NoAudioToSave"), L.Get("Msg_DialogTitle_Save"), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            try
            {
                var sfd = new Microsoft.Win32.SaveFileDialog
                {
                    Filter = "WAV audio (*.wav)|*.wav|All files (*.*)|*.*",
                    FileName = System.IO.Path.GetFileName(_mpCurrentFile),
                    Title = "Save audio file as…",
                };
                // The dialog is owned by this view's window.
                if (sfd.ShowDialog(Window.GetWindow(this)) == true)
                {
                    // Copies the file, overwriting any file at the target; the original stays in
                    // the app's folder, where the player keeps using it.
                    File.Copy(_mpCurrentFile, sfd.FileName, overwrite: true);
                    ShowStatus("Saved to " + sfd.FileName, StatusType.Success);
                }
            }
            catch (Exception ex)
            {
                // Save failures are shown to the user but not logged.
                MessageBox.Show(L.Get("L3_CouldNotSaveFile") + "\r\n" + ex.Message,
                    L.Get("Msg_SaveError"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // ---- Open containing folder ----

        private void BtnMpFolder_Click(object sender, RoutedEventArgs e)
        {
            // With no current file, or a file that no longer exists, the click does nothing.
            if (string.IsNullOrEmpty(_mpCurrentFile) || !File.Exists(_mpCurrentFile)) return;
            try
            {
                // Explorer's /select switch with the quoted path opens the containing folder with
                // the file highlighted.
                var psi = new System.Diagnostics.ProcessStartInfo
                {
                    FileName = "explorer.exe",
                    Arguments = $"/select,\"{_mpCurrentFile}\"",
                    UseShellExecute = true,
                };
                System.Diagnostics.Process.Start(psi);
            }
            catch (Exception ex)
            {
                // Failure to open Explorer is logged as a warning only.
                StaticCl.logger?.Warn("Open containing folder: " + ex.Message);
            }
        }

        // ---- Progress ----

        private void MpProgressTimer_Tick(object sender, EventArgs e)
        {
            // Skipped while the user drags the thumb, so the timer does not pull it back.
            if (_mpReader == null || _mpIsScrubbing) return;
            var cur   = _mpReader.CurrentTime;
            var total = _mpReader.TotalTime;
            UpdateMpTimeLabel(cur, total);
            // The flag keeps this progress update from being taken as a user seek.
            _mpSeekFromCode = true;
            MpScrub.Value = cur.TotalSeconds;
            _mpSeekFromCode = false;
        }

        private void UpdateMpTimeLabel(TimeSpan cur, TimeSpan total)
            => LblMpTime.Text = $"{FormatMpTime(cur)} / {FormatMpTime(total)}";

        /// <summary>
        /// Shows hours only from one hour up: 75 s gives "01:15" and 3725 s gives "01:02:05".
        /// </summary>
        private static string FormatMpTime(TimeSpan t)
            => t.TotalHours >= 1 ? t.ToString(@"hh\:mm\:ss") : t.ToString(@"mm\:ss");

        // ---- Scrub ----

        private void MpScrub_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
            => _mpIsScrubbing = true;

        /// <summary>
        /// The seek happens once, at the drop, rather than on each drag movement.
        /// </summary>
        private void MpScrub_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            _mpIsScrubbing = false;
            SeekMpToSlider();
        }

        /// <summary>
        /// Programmatic writes are ignored. During a drag the value changes are ignored until
        /// DragCompleted; a click on the track with no drag seeks at once.
        /// </summary>
        private void MpScrub_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_mpSeekFromCode || _mpReader == null) return;
            if (!_mpIsScrubbing) SeekMpToSlider(); // direct click-to-seek
        }

        /// <summary>
        /// The slider value is clamped to 0 through the audio length; with a zero-length file the
        /// maximum is 1, so a value of 1 clamps to 0.
        /// </summary>
        private void SeekMpToSlider()
        {
            if (_mpReader == null) return;
            var pos = TimeSpan.FromSeconds(Math.Max(0, Math.Min(MpScrub.Value, _mpReader.TotalTime.TotalSeconds)));
            // Moving the reader's position moves playback, whether it is playing or paused.
            _mpReader.CurrentTime = pos;
            UpdateMpTimeLabel(pos, _mpReader.TotalTime);
        }

        // ---- Playback ended ----

        private void MpPlayer_PlaybackStopped(object sender, StoppedEventArgs e)
        {
            // BeginInvoke queues the UI work on the dispatcher, so it runs on the UI thread
            // whichever thread raises the event.
            Dispatcher.BeginInvoke(() =>
            {
                _mpProgressTimer?.Stop();
                SetMpPlayIcon(false);
                StopMpWaveformAnim();
                // A stop within 0.25 s of the end counts as finished and rewinds. With a 10.0 s
                // total, stopping at 9.9 s rewinds, while stopping at 5.0 s keeps the position.
                if (_mpReader != null &&
                    Math.Abs(_mpReader.CurrentTime.TotalSeconds - _mpReader.TotalTime.TotalSeconds) < 0.25)
                {
                    _mpReader.CurrentTime = TimeSpan.Zero;
                    _mpSeekFromCode = true;
                    MpScrub.Value = 0;
                    _mpSeekFromCode = false;
                    UpdateMpTimeLabel(TimeSpan.Zero, _mpReader.TotalTime);
                }
            });
        }

        // ---- Waveform ----

        private void StartMpWaveformAnim()
        {
            // The previous storyboard is stopped first so only one animation drives the bars.
            StopMpWaveformAnim();
            var sb  = new Storyboard { RepeatBehavior = RepeatBehavior.Forever };
            var rng = new Random();
            for (int i = 0; i < _mpBars.Count; i++)
            {
                var bar  = _mpBars[i];
                bar.Fill = MpBrushPrimary;
                // Each bar animates between a random low of 3–7 and a random high of 12–30 pixels.
                double to   = 12 + rng.NextDouble() * 18;
                double from = 3  + rng.NextDouble() * 4;
                // Starts are offset by 45 ms per bar, so bar 17 starts at 765 ms; this gives a
                // ripple across the row.
                int phase   = i * 45;

                // Each half cycle lasts 320 to 519 ms (rng.Next(0, 200) gives 0–199), with a sine
                // ease; AutoReverse and Forever keep the bar moving up and down.
                var anim = new DoubleAnimation
                {
                    From           = from,
                    To             = to,
                    Duration       = TimeSpan.FromMilliseconds(320 + rng.Next(0, 200)),
                    AutoReverse    = true,
                    RepeatBehavior = RepeatBehavior.Forever,
                    BeginTime      = TimeSpan.FromMilliseconds(phase),
                    EasingFunction = new SineEase { EasingMode = EasingMode.EaseInOut },
                };
                Storyboard.SetTarget(anim, bar);
                Storyboard.SetTargetProperty(anim, new PropertyPath(FrameworkElement.HeightProperty));
                sb.Children.Add(anim);
            }
            // Begin with isControllable true is what lets StopMpWaveformAnim stop this storyboard
            // later through Stop(this).
            sb.Begin(this, true);
            _mpWaveAnim = sb;
        }

        private void StopMpWaveformAnim()
        {
            // Stop must use the same containing object passed to Begin; any exception is ignored.
            try { _mpWaveAnim?.Stop(this); } catch { }
            _mpWaveAnim = null;
            // Bars return to their rest height and muted colour.
            foreach (var bar in _mpBars) { bar.Height = 4; bar.Fill = MpBrushMuted; }
        }

        // ---- Cleanup ----

        private void CleanupMpPlayback()
        {
            // Each disposal step swallows its own exception, so the later steps and the nulling
            // still run. _mpCurrentFile is kept for the Save and folder buttons.
            try { _mpPlayer?.Stop(); } catch { }
            try { _mpPlayer?.Dispose(); } catch { }
            try { _mpReader?.Dispose(); } catch { }
            _mpPlayer = null;
            _mpReader = null;
            _mpProgressTimer?.Stop();
            StopMpWaveformAnim();
        }
    }
}
