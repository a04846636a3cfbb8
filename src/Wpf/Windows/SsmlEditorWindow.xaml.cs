/*
 * Implements an SSML editor window that keeps an ordered list of SsmlSegment objects in _segments,
 * one of which, at _selectedIndex, is mirrored into the editor controls on the right. Edits move
 * between the model and the controls in two directions: SaveEditorToCurrent copies controls into
 * the selected segment, and LoadEditorFromSegment copies a segment into the controls. After most
 * changes, RefreshSegmentList rebuilds the left-hand cards and regenerates the preview. Voices are
 * read once from the database into _allVoices and feed one shared popup picker, which either
 * creates a new segment or changes the current segment's voice, depending on
 * _pickingVoiceForNewSegment. On load, a saved JSON draft replaces the starter segment if one
 * exists; on close, the segments are written back, or the draft is deleted when nothing real was
 * typed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using TextToSpeech.Wpf.Helpers;

namespace TextToSpeech.Wpf.Windows
{
    /// <summary>
    /// SSML Editor (PRO tool). LEFT = segment list + templates; RIGHT = segment editor (speaker
    /// voice-card picker, style, pause/insert/speed/pitch/volume chips, text box) with a live
    /// generated-SSML preview and validation status. Copy and Insert use the SSML generated from
    /// the segments (SsmlGenerator/SsmlSegment). Free users are limited to a few segments.
    /// </summary>
    public partial class SsmlEditorWindow : Window
    {
        // ── state ────────────────────────────────────────────────────────────
        private bool _suppressEvents;   // true while we programmatically set editor values
        /// <summary>
        /// Set only after voices, templates and the first segment are ready in Window_Loaded.
        /// OnSegmentPropertyChanged, TxtSegmentText_TextChanged and SaveDraftOnClose check it, so
        /// change events raised while the window is being built, or a close before loading
        /// finished, never write into segments or replace a saved draft.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Checked only inside CheckSegmentLimit, which guards adding, duplicating and applying a
        /// template. The starter segment and a restored draft do not pass through that check.
        /// </summary>
        private const int FreeUserMaxSegments = 2;

        // Auto-created starter segment text.
        // A segment holding exactly this is a fresh, untouched draft — safe to restore silently on reopen.
        private const string InitialPlaceholderText = "Enter your text here…";

        /// <summary>
        /// The SSML produced by the last Insert press, or empty if the window was cancelled.
        /// </summary>
        public string GeneratedSsml { get; private set; } = "";

        /// <summary>
        /// Active voices ordered by PrimaryLang then DisplayName. The voice chip, style list,
        /// template styles and SaveEditorToCurrent all resolve ShortName through this list. It is
        /// empty when loading failed, and then every lookup returns null and falls back to the
        /// segment's stored names.
        /// </summary>
        private List<clVoices> _allVoices = new List<clVoices>();
        /// <summary>
        /// The list position is the spoken order. RefreshSegmentList rewrites each segment's Order
        /// to its index, so Order only matters when a saved draft is sorted on reload.
        /// </summary>
        private readonly List<SsmlSegment> _segments = new List<SsmlSegment>();
        /// <summary>
        /// -1 means no selection. Current() then returns null, so SaveEditorToCurrent does nothing
        /// until Window_Loaded selects index 0.
        /// </summary>
        private int _selectedIndex = -1;

        // Token-based prosody (each family has 5 tokens).
        private static readonly string[] RateTokens = { "x-slow", "slow", "medium", "fast", "x-fast" };
        private static readonly string[] PitchTokens = { "x-low", "low", "medium", "high", "x-high" };
        private static readonly string[] VolumeTokens = { "silent", "soft", "medium", "loud", "x-loud" };
        /// <summary>
        /// These are the editor's copy of the selected segment's prosody, and they reach the
        /// segment only through SaveEditorToCurrent. LoadEditorFromSegment resets any value that is
        /// missing from the matching token array to "medium".
        /// </summary>
        private string _rate = "medium";
        private string _pitch = "medium";
        private string _volume = "medium";
        private bool _pickingVoiceForNewSegment;   // unified voice-card popup: true → the next pick creates a new segment
        private string _pickedVoiceShortName = ""; // currently-selected voice card ShortName (drives style/speaker UI)

        // Template library: name → stock seed. Acts as a starting point, never a mode or style list.
        private static readonly (string Name, string Tooltip)[] Templates = new[]
        {
            ("Narration",        "Plain calm read"),
            ("Dramatic Pause",   "1.5 s silence"),
            ("Chapter Break",    "3 s silence"),
            ("Whisper",          "Slow + soft"),
            ("Excited",          "Fast + high + loud"),
            ("Sad / Emotional",  "Slow + low + soft"),
            ("News Anchor",      "Newscast style"),
            ("Character Dialog", "Quoted speech"),
        };

        /// <summary>
        /// Only wires lifecycle handlers here; voice loading, draft restore and segment selection
        /// wait for Window_Loaded.
        /// </summary>
        public SsmlEditorWindow()
        {
            InitializeComponent();
            // Size/position to the monitor the window lands on.
            // By the time SourceInitialized fires the window owns its HWND/monitor.
            SourceInitialized += (_, _) => ClampToWorkingArea();

            // Persist the unsaved draft whenever the editor closes (X, Cancel, Insert, app exit).
            // Runs BEFORE the window closes; never blocks/prompts (so application shutdown can't stall).
            Closing += (_, _) => { try { SaveDraftOnClose(); } catch { /* never block close */ } };

            // Safety net for unified voice-card popup dismissal: even if the user closes it via Escape,
            // a lost-focus auto-close, or any path other than picking a voice, the _pickingVoiceForNewSegment
            // flag MUST NOT leak into the next popup-open (otherwise it would silently create stray segments
            // when the user later browses voices for the EXISTING selection). LstVoices_SelectionChanged clears
            // the flag at its own non-creating exit; this Closed handler covers the partial-dismiss paths.
            Loaded += (_, _) => PopVoicePicker.Closed += (_, _) => _pickingVoiceForNewSegment = false;
        }

        /// <summary>
        /// Clamps the window's Width/Height to the working area of the monitor it's about to
        /// occupy (DPI-aware via the PresentationSource CompositionTarget — without that, WPF
        /// device-independent pixels would under-size the window on 125/150% scaling).
        /// MinWidth/MinHeight still win if the resulting clamp would go below them.
        /// </summary>
        private void ClampToWorkingArea()
        {
            try
            {
                // The handle exists once SourceInitialized has fired, which is the earliest point
                // this method runs; Window_Loaded calls it again later.
                var handle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                // Screen.FromHandle returns the monitor holding the largest part of the window.
                // The primary screen is only a fallback.
                var screen = System.Windows.Forms.Screen.FromHandle(handle) ?? System.Windows.Forms.Screen.PrimaryScreen;
                if (screen == null) return;

                // TransformToDevice gives device pixels per WPF unit, for example 1.5 at 150%
                // scaling. Dividing the working area by it converts the area into the units that
                // Width and Height use.
                var source = PresentationSource.FromVisual(this);
                double scaleX = source?.CompositionTarget?.TransformToDevice.M11 ?? 1.0;
                double scaleY = source?.CompositionTarget?.TransformToDevice.M22 ?? 1.0;
                if (scaleX <= 0) scaleX = 1.0;
                if (scaleY <= 0) scaleY = 1.0;

                const double margin = 8;          // either side — keeps window edges off the screen edge
                // Worked example: a 1920×1040 working area at scale 1.5 is 1280×693.3 units, so
                // maxW = 1280 − 16 = 1264 and maxH ≈ 677.3.
                double maxW = (screen.WorkingArea.Width  / scaleX) - (margin * 2);
                double maxH = (screen.WorkingArea.Height / scaleY) - (margin * 2);

                // Math.Max lets MinWidth and MinHeight win, so the window can still end up larger
                // than the working area on a small screen.
                if (Width  > maxW) Width  = Math.Max(MinWidth,  maxW);
                if (Height > maxH) Height = Math.Max(MinHeight, maxH);

                // Re-centre on the (possibly smaller) working area so the clamped window stays visible.
                double left = (screen.WorkingArea.Width  / scaleX - Width)  / 2;
                // Half of the spare space on each axis centres the window. With Width 1264 in a
                // 1280-unit area, left = 8, which equals the margin.
                double top  = (screen.WorkingArea.Height / scaleY - Height) / 2;
                // Math.Max(0, …) pins the window to the working area's left and top edges when it
                // is larger than the area, which happens when the minimum size won the clamp.
                Left = (screen.WorkingArea.X / scaleX) + Math.Max(0, left);
                Top  = (screen.WorkingArea.Y / scaleY) + Math.Max(0, top);
            }
            catch (Exception ex)
            {
                // A failure is only logged, and the window keeps whatever size and position it
                // already had.
                StaticCl.logger?.Warn("SsmlEditorWindow.ClampToWorkingArea: " + ex.Message);
            }
        }

        // ── lifecycle ────────────────────────────────────────────────────────

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler is async void, so this catch is the only place its exceptions are
            // handled.
            try
            {
                ClampToWorkingArea();
                // The overlay covers the awaited voice load; the finally block hides it even when
                // loading throws.
                LoadingOverlay.Visibility = Visibility.Visible;

                // Voices load before the draft restore and the first selection, so that
                // LoadEditorFromSegment can find the voice chip details and styles for each
                // segment.
                await LoadVoicesAsync();
                PopulateTemplates();

                // A restored draft replaces the starter segment; otherwise one placeholder segment
                // is created, so at least one segment exists before SelectSegment(0).
                if (!TryRestoreDraft())
                    AddNewSegment(initial: true);

                // If anything above throws, this line is skipped, and _isLoaded stays false, so
                // the close handler will not overwrite an existing draft.
                _isLoaded = true;
                // _selectedIndex is still -1 at this point, so SelectSegment's save step does
                // nothing and only loads segment 0 into the editor.
                SelectSegment(0);
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("SsmlEditorWindow.Window_Loaded: " + ex.Message);
            }
            finally
            {
                LoadingOverlay.Visibility = Visibility.Collapsed;
            }
        }

        private async Task LoadVoicesAsync()
        {
            try
            {
                // The query runs on a thread-pool thread, so the UI stays responsive while the
                // overlay shows. The context is created and disposed inside the worker.
                _allVoices = await Task.Run(() =>
                {
                    using (var context = new text2speechDbContext())
                        return context.clVoices.Where(v => v.IsActive).OrderBy(v => v.PrimaryLang).ThenBy(v => v.DisplayName).ToList();
                });
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("SsmlEditorWindow.LoadVoicesAsync: " + ex.Message);
                // After a failure the list is empty, not null, so the picker shows zero speakers
                // and every lookup simply finds nothing.
                _allVoices = new List<clVoices>();
            }

            // Runs after success and after failure, so the picker's list and count label always
            // match _allVoices.
            RefreshVoicePickerList(""); // feeds the unified voice-card popup's ListBox
        }

        private void PopulateTemplates()
        {
            // Clearing first keeps a repeated call from duplicating the chips.
            FlowTemplates.Children.Clear();
            foreach (var (name, tooltip) in Templates)
            {
                // Tag carries the template name that BtnTemplate_Click passes to
                // BuildSegmentFromTemplate, so each name in Templates must match one of that
                // switch's case labels exactly.
                var btn = new Button
                {
                    Style = (Style)FindResource("PresetChip"),
                    Content = name,
                    ToolTip = tooltip,
                    Tag = name
                };
                btn.Click += BtnTemplate_Click;
                FlowTemplates.Children.Add(btn);
            }
        }

        // ── segment management ───────────────────────────────────────────────

        private void AddNewSegment(bool initial = false)
        {
            // Order is provisional; the RefreshSegmentList call below renumbers every segment by
            // position anyway.
            var seg = new SsmlSegment { Order = _segments.Count };

            // With no app-wide current voice, the segment's voice fields are not set here.
            if (StaticCl.currentSelectedVoice != null)
            {
                seg.VoiceDbId = StaticCl.currentSelectedVoice.Id;
                seg.VoiceShortName = StaticCl.currentSelectedVoice.ShortName ?? "en-US-JennyNeural";
                seg.VoiceDisplayName = StaticCl.currentSelectedVoice.DisplayName ?? "Jenny";
            }

            if (initial)
            {
                // The placeholder marks the segment as an untouched draft. DeleteSegment deletes
                // it without asking, and HasDraftWorthKeeping ignores it.
                seg.Text = InitialPlaceholderText;
                // The app's current style is carried over only when it is a real style, not blank
                // and not "Default".
                if (!string.IsNullOrWhiteSpace(StaticCl.currentSelectedStyle) && StaticCl.currentSelectedStyle != "Default")
                {
                    seg.Style = StaticCl.currentSelectedStyle;
                }
            }

            _segments.Add(seg);
            RefreshSegmentList();
        }

        private void RefreshSegmentList()
        {
            // Every card is rebuilt from scratch on each call, so the index and isActive values
            // captured in each card's handlers always match the current list.
            PnlSegments.Children.Clear();
            for (int i = 0; i < _segments.Count; i++)
            {
                // Keeps Order equal to the position after moves, inserts and deletes, which is the
                // value a saved draft is later sorted by.
                _segments[i].Order = i;
                PnlSegments.Children.Add(BuildSegmentCard(i));
            }
            LblSegmentCount.Text = $"({_segments.Count})";
            // The preview is generated from the segments, not from the controls, so callers must
            // call SaveEditorToCurrent first for pending edits to appear.
            UpdateGeneratedSsml();
        }

        private Border BuildSegmentCard(int index)
        {
            var seg = _segments[index];
            // The highlight is decided when the card is built, so callers set _selectedIndex
            // before calling RefreshSegmentList.
            bool isActive = index == _selectedIndex;

            var card = new Border
            {
                Style = (Style)FindResource("SegmentCard"),
                Tag = index
            };
            if (isActive)
            {
                // Active segment = soft business-blue tint + thicker primary border.
                card.Background = (Brush)FindResource("PrimaryLightBrush");
                card.BorderBrush = (Brush)FindResource("PrimaryBrush");
                card.BorderThickness = new Thickness(1.5);
            }
            // The captured index stays valid only because every list change rebuilds all cards.
            card.MouseLeftButtonUp += (_, _) => SelectSegment(index);

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Segment number badge (column 0, rows 0-2); stays primary-blue.
            var badge = new Border
            {
                Width = 22, Height = 22,
                CornerRadius = new CornerRadius(11),
                Background = (Brush)FindResource("PrimaryBrush"),
                Margin = new Thickness(0, 0, 8, 0),
                VerticalAlignment = VerticalAlignment.Top,
                Child = new TextBlock
                {
                    Text = (index + 1).ToString(),
                    Foreground = Brushes.White,
                    FontSize = 10,
                    FontWeight = FontWeights.Bold,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                }
            };
            // The badge spans all three rows, so the speaker, style and preview rows stack beside
            // it.
            Grid.SetColumn(badge, 0); Grid.SetRow(badge, 0); Grid.SetRowSpan(badge, 3);

            // Preview text
            string preview = string.IsNullOrWhiteSpace(seg.Text)
                ? "(empty)"
                : seg.Text.Length > 60 ? seg.Text.Substring(0, 60) + "…" : seg.Text;

            var lblSpeaker = new TextBlock
            {
                Text = seg.VoiceDisplayName,
                FontSize = 12,
                FontWeight = FontWeights.SemiBold,
                Foreground = (Brush)FindResource("TextPrimaryBrush"),
                TextTrimming = TextTrimming.CharacterEllipsis,
                VerticalAlignment = VerticalAlignment.Center
            };

            // "Default" is treated like no style, so no chip is drawn, and row 1 stays empty with
            // auto height.
            var hasStyle = !string.IsNullOrWhiteSpace(seg.Style) && seg.Style != "Default";
            Border styleChip = null;
            if (hasStyle)
            {
                styleChip = new Border
                {
                    Background = (Brush)FindResource("PrimaryLightBrush"),
                    CornerRadius = new CornerRadius(8),
                    Padding = new Thickness(7, 1, 7, 1),
                    Margin = new Thickness(0, 3, 0, 0),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Child = new TextBlock
                    {
                        Text = seg.Style,
                        FontSize = 10,
                        FontWeight = FontWeights.SemiBold,
                        Foreground = (Brush)FindResource("PrimaryBrush")
                    }
                };
                Grid.SetColumn(styleChip, 1); Grid.SetRow(styleChip, 1);
            }

            var lblPreview = new TextBlock
            {
                Text = preview,
                FontSize = 11,
                Foreground = (Brush)FindResource("TextSecondaryBrush"),
                TextTrimming = TextTrimming.CharacterEllipsis,
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(0, 4, 0, 0)
            };
            Grid.SetColumn(lblPreview, 1); Grid.SetRow(lblPreview, 2);

            // Inline micro action icons
            var actions = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            // Move up is disabled on the first card and Move down on the last, so MoveSegment
            // normally receives in-range moves; it still checks the range itself.
            actions.Children.Add(MicroIcon("\uE74A", "Move up",   _ => MoveSegment(index, -1), enabled: index > 0));
            actions.Children.Add(MicroIcon("\uE74B", "Move down", _ => MoveSegment(index, 1),  enabled: index < _segments.Count - 1));
            actions.Children.Add(MicroIcon("\uE8C8", "Duplicate", _ => DuplicateSegment(index), enabled: true));
            actions.Children.Add(MicroIcon("\uE74D", "Delete",    _ => DeleteSegment(index),    enabled: true));
            // The actions show permanently on the active card and only while hovered on the
            // others.
            actions.Visibility = isActive ? Visibility.Visible : Visibility.Collapsed;
            // Reveal micro-actions on card hover
            card.MouseEnter += (_, _) => actions.Visibility = Visibility.Visible;
            // isActive is the value captured when the card was built, so on mouse leave the
            // actions revert to that card's state.
            card.MouseLeave += (_, _) => actions.Visibility = isActive ? Visibility.Visible : Visibility.Collapsed;

            var titlePanel = new Grid();
            titlePanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            titlePanel.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetColumn(lblSpeaker, 0);
            titlePanel.Children.Add(lblSpeaker);
            Grid.SetColumn(actions, 1);
            titlePanel.Children.Add(actions);
            Grid.SetColumn(titlePanel, 1); Grid.SetRow(titlePanel, 0);

            grid.Children.Add(badge);
            grid.Children.Add(titlePanel);
            if (styleChip != null) grid.Children.Add(styleChip);
            grid.Children.Add(lblPreview);

            card.Child = grid;
            return card;
        }

        private Button MicroIcon(string glyph, string tooltip, Action<object> click, bool enabled)
        {
            var btn = new Button
            {
                Style = (Style)FindResource("MicroIconButton"),
                Content = glyph,
                ToolTip = tooltip,
                IsEnabled = enabled,
                Opacity = enabled ? 1.0 : 0.35
            };
            // The callback receives null; the shown callers ignore their argument.
            btn.Click += (_, _) => click?.Invoke(null);
            return btn;
        }

        private void SelectSegment(int index)
        {
            // An out-of-range index, such as 0 on an empty list, is ignored without any save.
            if (index < 0 || index >= _segments.Count) return;
            // The save runs before the index changes, so the pending editor values land in the
            // previously selected segment and not in the new one.
            SaveEditorToCurrent();
            _selectedIndex = index;
            LoadEditorFromSegment(_segments[index]);
            RefreshSegmentList();
        }

        /// <summary>
        /// Returns null for -1 or a stale index, and every caller treats null as "nothing to save".
        /// </summary>
        private SsmlSegment Current() => (_selectedIndex < 0 || _selectedIndex >= _segments.Count) ? null : _segments[_selectedIndex];

        private void MoveSegment(int index, int delta)
        {
            // Example: moving the second card up passes index 1 and delta -1, which swaps it with
            // index 0; that slot then becomes the selection.
            int newIdx = index + delta;
            if (newIdx < 0 || newIdx >= _segments.Count) return;
            // The editor is flushed to the current selection before the swap, so unsaved text
            // follows its own segment.
            SaveEditorToCurrent();
            (_segments[index], _segments[newIdx]) = (_segments[newIdx], _segments[index]);
            // The selection follows the moved segment, which may not be the one in the editor.
            _selectedIndex = newIdx;
            LoadEditorFromSegment(_segments[newIdx]);
            RefreshSegmentList();
        }

        private void DuplicateSegment(int index)
        {
            // A free user at the limit gets the upgrade prompt and nothing is duplicated.
            if (!CheckSegmentLimit()) return;
            SaveEditorToCurrent();
            // The copy is inserted directly after its source and becomes the selection. Its Order
            // is renumbered by RefreshSegmentList.
            var clone = _segments[index].Clone();
            clone.Order = _segments.Count;
            _segments.Insert(index + 1, clone);
            _selectedIndex = index + 1;
            LoadEditorFromSegment(clone);
            RefreshSegmentList();
        }

        private void DeleteSegment(int index)
        {
            if (index < 0 || index >= _segments.Count) return;

            var seg = _segments[index];
            // Confirmation is asked only for segments with real text; empty and placeholder
            // segments are removed silently.
            if (!string.IsNullOrWhiteSpace(seg.Text) && seg.Text != InitialPlaceholderText)
            {
                var result = MessageBox.Show(this, TextToSpeech.Wpf.Localization.L.Get("Msg_DeleteSegment"), TextToSpeech.Wpf.Localization.L.Get("Msg_DeleteSegmentTitle"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (result != MessageBoxResult.Yes) return;
            }

            _segments.RemoveAt(index);
            // A segment removed before the selected one shifts it up by one.
            if (index < _selectedIndex) _selectedIndex--;
            // The list is never left empty; a fresh placeholder segment takes the last one's
            // place.
            if (_segments.Count == 0) AddNewSegment(initial: true);
            // The clamp covers deleting the selected last segment. For example, deleting index 2
            // of 3 leaves index 2, which becomes 1.
            _selectedIndex = Math.Max(0, Math.Min(_selectedIndex, _segments.Count - 1));
            LoadEditorFromSegment(_segments[_selectedIndex]);
            RefreshSegmentList();
        }

        private bool CheckSegmentLimit()
        {
            // Only non-PRO users are limited. For example, with FreeUserMaxSegments = 2 and two
            // existing segments, the upgrade prompt is shown and the method returns false.
            if (!StaticCl.isUserPro && _segments.Count >= FreeUserMaxSegments)
            {
                UtilityFn.ProFeature($"Free users can add up to {FreeUserMaxSegments} speech segments.\nUpgrade to PRO for unlimited segments.", "Unlimited Segments");
                return false;
            }
            return true;
        }

        // ── editor from/to segment ───────────────────────────────────────────

        private void LoadEditorFromSegment(SsmlSegment seg)
        {
            // Suppression keeps the style and text change events raised while filling the controls
            // from saving half-loaded values back into the segment.
            _suppressEvents = true;

            // UpdateVoiceChip also sets _pickedVoiceShortName, which is what SaveEditorToCurrent
            // later writes back as the segment's voice.
            UpdateVoiceChip(seg.VoiceShortName, seg.VoiceDisplayName);
            PopulateStylesForVoice(seg.VoiceShortName);

            // The style is matched without regard to case. A style the voice does not list falls
            // to index 0, "Default", and is stored that way at the next save.
            int sIdx = -1;
            for (int i = 0; i < CmbStyle.Items.Count; i++)
                if (CmbStyle.Items[i].ToString().Equals(seg.Style, StringComparison.OrdinalIgnoreCase)) { sIdx = i; break; }
            CmbStyle.SelectedIndex = sIdx >= 0 ? sIdx : 0;

            // Values outside the token arrays become "medium". For example, a restored Rate of
            // "+10%" shows as medium and is saved as medium at the next edit.
            _rate = Array.IndexOf(RateTokens, seg.Rate) >= 0 ? seg.Rate : "medium";
            _pitch = Array.IndexOf(PitchTokens, seg.Pitch) >= 0 ? seg.Pitch : "medium";
            _volume = Array.IndexOf(VolumeTokens, seg.Volume) >= 0 ? seg.Volume : "medium";
            UpdateProsodyChips();

            TxtSegmentText.Text = seg.Text ?? "";
            _suppressEvents = false;
        }

        private void SaveEditorToCurrent()
        {
            var seg = Current();
            if (seg == null) return;

            // Voice chip holds the pick from the unified voice-card popup.
            if (!string.IsNullOrEmpty(_pickedVoiceShortName))
            {
                // If the picked ShortName is not among the loaded voices, the segment keeps its
                // existing voice fields.
                var v = _allVoices.FirstOrDefault(x => x.ShortName == _pickedVoiceShortName);
                if (v != null)
                {
                    seg.VoiceDbId = v.Id;
                    seg.VoiceShortName = v.ShortName;
                    seg.VoiceDisplayName = v.DisplayName;
                }
            }

            // A null selection is stored as "Default", the same value the style list puts first.
            seg.Style = CmbStyle.SelectedItem?.ToString() ?? "Default";
            seg.Rate = _rate;
            seg.Pitch = _pitch;
            seg.Volume = _volume;
            seg.Text = TxtSegmentText.Text ?? "";
        }

        private void PopulateStylesForVoice(string voiceShortName)
        {
            CmbStyle.Items.Clear();
            // "Default" is always the first entry, and both LoadEditorFromSegment's fallback and
            // the template fallbacks rely on that.
            CmbStyle.Items.Add("Default");

            var voice = _allVoices.FirstOrDefault(v => v.ShortName == voiceShortName);
            if (voice != null && !string.IsNullOrWhiteSpace(voice.VoiceStyleNames))
            {
                // Example: "cheerful, Default ,sad,,angry" becomes Default, angry, cheerful, sad
                // after trimming, dropping blanks and any extra Default, and sorting.
                var styles = voice.VoiceStyleNames.Split(',').Select(s => s.Trim())
                    .Where(s => !string.IsNullOrEmpty(s) && !s.Equals("Default", StringComparison.OrdinalIgnoreCase))
                    .OrderBy(s => s);
                foreach (var s in styles) CmbStyle.Items.Add(s);
            }

            // Since "Default" was just added, this always resets the selection to Default. Callers
            // that need another style must select it afterwards.
            if (CmbStyle.Items.Count > 0) CmbStyle.SelectedIndex = 0;
        }

        private void UpdateProsodyChips()
        {
            // The named buttons can still be null if this runs before InitializeComponent has
            // created them.
            if (BtnSpeedMenu == null || BtnPitchMenu == null || BtnVolumeMenu == null) return;
            BtnSpeedMenu.Content  = "Speed: "  + _rate + " ▾";
            BtnPitchMenu.Content  = "Pitch: "  + _pitch + " ▾";
            BtnVolumeMenu.Content = "Volume: " + _volume + " ▾";
        }

        /// <summary>Handles clicks on Speed/Pitch/Volume menu items: Tag is "rate|slow" etc.</summary>
        private void MenuProsody_Click(object sender, RoutedEventArgs e)
        {
            // The Tag has the form "family|token". For example, "pitch|high" sets _pitch to high.
            // The token is not checked against the arrays here.
            if ((sender as MenuItem)?.Tag is not string tag) return;
            var parts = tag.Split('|');
            if (parts.Length != 2) return;
            switch (parts[0])
            {
                case "rate":   _rate = parts[1];   break;
                case "pitch":  _pitch = parts[1];  break;
                case "volume": _volume = parts[1]; break;
                default: return;
            }
            UpdateProsodyChips();
            // Routes through the shared change path, so the segment is saved and its card and
            // preview refresh.
            OnSegmentPropertyChanged(sender, e);
        }

        // ── voice card picker ───────────────────────────────────────────────

        private void UpdateVoiceChip(string shortName, string displayName)
        {
            // This field is the voice SaveEditorToCurrent will store, so showing a voice on the
            // chip also selects it for the segment.
            _pickedVoiceShortName = shortName ?? "";
            var v = _allVoices.FirstOrDefault(x => x.ShortName == shortName);
            // A loaded voice's DisplayName takes precedence over the passed name. With neither,
            // the prompt text is shown.
            var name = v?.DisplayName ?? displayName ?? "Pick a speaker";
            LblPickedVoiceName.Text = name;
            // The meta line reads like "PrimaryLang · ShortName", or just the ShortName when the
            // language is empty, or nothing when the voice is unknown.
            LblPickedVoiceMeta.Text = v != null
                ? (string.IsNullOrEmpty(v.PrimaryLang) ? "" : v.PrimaryLang + " · ") + v.ShortName
                : "";
            var pickLabel            = string.IsNullOrEmpty(name) || name == "Pick a speaker";
            // The avatar shows the name's first letter in upper case, or "?" when no speaker is
            // picked.
            LblVoiceAvatar.Text      = pickLabel ? "?" : name.Substring(0, 1).ToUpperInvariant();
            // When no speaker is picked yet, fall back to a neutral prompt
            // instead of "What should (No speaker) say?".
            if (LblTextPrompt != null) LblTextPrompt.Text = pickLabel ? "What should this voice say?" : $"What should {name} say?";
        }

        private void BtnPickVoice_Click(object sender, RoutedEventArgs e)
        {
            // Same popup, but selection just updates the current segment here. PlacementTarget
            // is this button so the popup opens right below the speaker chip.
            _pickingVoiceForNewSegment = false;
            // The popup is at least 320 units wide, wider when the chip itself is wider.
            OpenVoicePicker(BtnPickVoice, Math.Max(320, BtnPickVoice.ActualWidth));
        }

        private void OpenVoicePicker(FrameworkElement anchor, double width)
        {
            // Clearing the search also raises TextChanged, so the list is refreshed there as well
            // as on the next line.
            TxtVoiceSearch.Text = "";
            RefreshVoicePickerList("");
            PopVoicePicker.PlacementTarget = anchor;
            PopVoicePicker.Width = width;
            PopVoicePicker.IsOpen = true;
            // Focus goes to the search box, so typing filters the list immediately.
            TxtVoiceSearch.Focus();
        }

        private void TxtVoiceSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            LblVoiceSearchPlaceholder.Visibility = string.IsNullOrEmpty(TxtVoiceSearch.Text)
                ? Visibility.Visible : Visibility.Collapsed;
            // Each keystroke filters the full voice list again, not the previously filtered
            // result.
            RefreshVoicePickerList(TxtVoiceSearch.Text ?? "");
        }

        private void RefreshVoicePickerList(string filter)
        {
            // A blank or whitespace filter shows every loaded voice.
            var f = (filter ?? "").Trim();
            IEnumerable<clVoices> q = _allVoices;
            if (f.Length > 0)
            {
                // The match is a case-insensitive substring test on name, short name, primary
                // language and all languages. For example, "gb" matches any voice whose codes
                // contain it.
                q = _allVoices.Where(v =>
                    (v.DisplayName ?? "").IndexOf(f, StringComparison.OrdinalIgnoreCase) >= 0
                    || (v.ShortName ?? "").IndexOf(f, StringComparison.OrdinalIgnoreCase) >= 0
                    || (v.PrimaryLang ?? "").IndexOf(f, StringComparison.OrdinalIgnoreCase) >= 0
                    || (v.AllLanguages ?? "").IndexOf(f, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            // Favorites pinned to the top (stable sort keeps the loaded order otherwise).
            var list = q.OrderByDescending(v => v.IsFavorite).Take(500).ToList(); // 500-item cap.
            // Replacing ItemsSource clears the list's selection, so a voice already chosen earlier
            // can be picked again.
            LstVoices.ItemsSource = list;
            // The item template is built once, on first use, and then kept.
            if (LstVoices.ItemTemplate == null) LstVoices.ItemTemplate = BuildVoicePickerItemTemplate();
            var favCount = list.Count(v => v.IsFavorite);
            // Example: 120 voices with 3 favourites, filtered to 10 rows of which 1 is a
            // favourite, reads "10 of 120 speakers (1 ★)". Once the 500-row cap applies, the "of"
            // form appears even with no filter.
            LblVoiceFilterCount.Text = list.Count == _allVoices.Count
                ? (favCount > 0 ? $"{_allVoices.Count} speakers ({favCount} ★)" : $"{_allVoices.Count} speakers")
                : (favCount > 0 ? $"{list.Count} of {_allVoices.Count} speakers ({favCount} ★)" : $"{list.Count} of {_allVoices.Count} speakers");
        }

        /// <summary>
        /// Builds the card row for each voice item: [letter avatar][DisplayName + ShortName][PrimaryLang][★ favorite].
        /// Avatar docks left, the star and locale code dock right, and the name stack fills the rest,
        /// so the locale code never overlaps the name at any card width.
        /// </summary>
        private DataTemplate BuildVoicePickerItemTemplate()
        {
            // The row template is built in code with FrameworkElementFactory, so each generated
            // row gets these values and bindings.
            var t = new DataTemplate(typeof(clVoices));
            // Left: 26px circular letter avatar bound to DisplayName's first letter.
            var avatar = new FrameworkElementFactory(typeof(Border));
            avatar.SetValue(FrameworkElement.WidthProperty, 26.0);
            avatar.SetValue(FrameworkElement.HeightProperty, 26.0);
            avatar.SetValue(Border.CornerRadiusProperty, new CornerRadius(13));
            avatar.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromRgb(238, 241, 253)));
            avatar.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 10, 0));
            avatar.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            avatar.SetValue(Grid.ColumnProperty, 0);
            var avatarLetter = new FrameworkElementFactory(typeof(TextBlock));
            // The avatar letter comes from DisplayName through the FirstLetter converter.
            avatarLetter.SetBinding(TextBlock.TextProperty, new Binding("DisplayName") { Converter = FirstLetter.Instance });
            avatarLetter.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(Color.FromRgb(79, 110, 247)));
            avatarLetter.SetValue(TextBlock.FontSizeProperty, 12.0);
            avatarLetter.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
            avatarLetter.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            avatarLetter.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            avatar.AppendChild(avatarLetter);
            // Middle: stack of DisplayName over ShortName (code).
            var nameStack = new FrameworkElementFactory(typeof(StackPanel));
            nameStack.SetValue(Grid.ColumnProperty, 1);
            nameStack.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            var nameTb = new FrameworkElementFactory(typeof(TextBlock));
            nameTb.SetBinding(TextBlock.TextProperty, new Binding("DisplayName"));
            nameTb.SetValue(TextBlock.FontWeightProperty, FontWeights.SemiBold);
            nameTb.SetValue(TextBlock.FontSizeProperty, 12.0);
            nameTb.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(Color.FromRgb(26, 29, 46)));
            nameTb.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
            var codeTb = new FrameworkElementFactory(typeof(TextBlock));
            codeTb.SetBinding(TextBlock.TextProperty, new Binding("ShortName"));
            codeTb.SetValue(TextBlock.FontSizeProperty, 10.5);
            codeTb.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(Color.FromRgb(139, 144, 168)));
            codeTb.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 1, 0, 0));
            codeTb.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
            nameStack.AppendChild(nameTb);
            nameStack.AppendChild(codeTb);
            // Locale code, docked right just inside the ★ button.
            var localeTb = new FrameworkElementFactory(typeof(TextBlock));
            localeTb.SetBinding(TextBlock.TextProperty, new Binding("PrimaryLang"));
            localeTb.SetValue(Grid.ColumnProperty, 2);
            localeTb.SetValue(TextBlock.FontSizeProperty, 10.5);
            localeTb.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(Color.FromRgb(139, 144, 168)));
            localeTb.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            localeTb.SetValue(FrameworkElement.MarginProperty, new Thickness(8, 0, 0, 0));
            // Per-row ★ favorite button — Tag carries the row's clVoices; FontSize/Cursor/Background
            // are set explicitly on the button itself.
            var starBtn = new FrameworkElementFactory(typeof(System.Windows.Controls.Button));
            starBtn.SetValue(FrameworkElement.WidthProperty, 28.0);
            starBtn.SetValue(FrameworkElement.HeightProperty, 28.0);
            starBtn.SetValue(Control.BackgroundProperty, System.Windows.Media.Brushes.Transparent);
            starBtn.SetValue(Control.BorderThicknessProperty, new Thickness(0));
            starBtn.SetValue(FrameworkElement.CursorProperty, System.Windows.Input.Cursors.Hand);
            starBtn.SetValue(Control.FontSizeProperty, 14.0);
            starBtn.SetValue(FrameworkElement.MarginProperty, new Thickness(8, 0, 0, 0));  // breathes next to the locale code.
            starBtn.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            starBtn.SetValue(FrameworkElement.ToolTipProperty, "Star to keep this speaker at the top of the picker.");
            // The star's content and colour both follow IsFavorite through converters, so a change
            // shows once the list is refreshed.
            starBtn.SetBinding(ContentControl.ContentProperty, new Binding("IsFavorite") { Converter = StarGlyph.Instance });
            starBtn.SetBinding(Control.ForegroundProperty, new Binding("IsFavorite") { Converter = StarColor.Instance });
            // Binding Tag to the whole item hands StarButton_Click the row's clVoices without any
            // lookup.
            starBtn.SetBinding(FrameworkElement.TagProperty, new Binding("."));
            // Registering the handler on the factory attaches it to every generated star button.
            starBtn.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(StarButton_Click));
            // Row layout: avatar on the left (Dock=Left), star then locale code on the right (Dock=Right),
            // and the name stack as the last child fills the remaining space.
            starBtn.SetValue(DockPanel.DockProperty, Dock.Right);
            avatar.SetValue(DockPanel.DockProperty, Dock.Left);
            localeTb.SetValue(DockPanel.DockProperty, Dock.Right);
            var host = new FrameworkElementFactory(typeof(System.Windows.Controls.DockPanel));
            host.SetValue(DockPanel.LastChildFillProperty, true);
            host.AppendChild(avatar);
            host.AppendChild(starBtn);
            host.AppendChild(localeTb);
            // The name stack is appended last, so LastChildFill gives it the space left between
            // the avatar and the locale text.
            host.AppendChild(nameStack);
            t.VisualTree = host;
            return t;
        }

        /// <summary>
        /// Per-row ★ favorite click: toggles the voice's favorite flag.
        /// e.Handled prevents the click bubbling into the ListBoxItem and doing an unintended pick at the same time.
        /// </summary>
        private void StarButton_Click(object sender, RoutedEventArgs e)
        {
            // Only a button whose Tag holds a clVoices is handled; anything else lets the click
            // continue.
            if (sender is System.Windows.Controls.Button btn && btn.Tag is clVoices v)
            {
                ToggleVoiceFavorite(v);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Flips the voice's favourite flag and saves it, as SelectVoiceView's favourite toggle does,
        /// then refreshes the picker so the star and the favourites-first order show the change.
        /// If the save fails, the error is logged and the flag stays flipped in the picker.
        /// </summary>
        private async void ToggleVoiceFavorite(clVoices v)
        {
            try
            {
                // The flag is flipped in memory first and captured in a local, so the worker saves
                // the same value the UI shows.
                v.IsFavorite = !v.IsFavorite;
                bool isFavorite = v.IsFavorite;
                await Task.Run(() =>
                {
                    using var context = new text2speechDbContext();
                    // The row is read again by Id. If it is not found, nothing is saved and the
                    // in-memory flip remains.
                    var voiceToUpdate = context.clVoices.FirstOrDefault(x => x.Id == v.Id);
                    if (voiceToUpdate != null)
                    {
                        voiceToUpdate.IsFavorite = isFavorite;
                        // The context does not track queried rows, so the row is marked for update.
                        context.clVoices.Update(voiceToUpdate);
                        context.SaveChanges();
                    }
                });
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("SsmlEditorWindow.ToggleVoiceFavorite: " + ex.Message);
            }
            // This runs back on the UI thread after the await, with the current search text, so
            // the favourites-first order updates without losing the filter.
            RefreshVoicePickerList(TxtVoiceSearch.Text ?? "");
        }

        private void LstVoices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This catches selection changes raised while the editor is being filled by code.
            if (_suppressEvents) return;
            // A deselection, such as the one caused by replacing ItemsSource, has no clVoices and
            // is ignored.
            if (LstVoices.SelectedItem is not clVoices v) return;
            if (_pickingVoiceForNewSegment)
            {
                // The flag is cleared before the popup closes, so the Closed handler and any
                // further selection treat later picks as voice changes.
                _pickingVoiceForNewSegment = false;
                PopVoicePicker.IsOpen = false;
                // The outgoing segment is saved before the selection moves to the new one.
                SaveEditorToCurrent();
                // The segment limit was already checked in BtnAddSegment_Click before the popup
                // opened, so it is not checked again here.
                var seg = new SsmlSegment
                {
                    Order = _segments.Count,
                    VoiceDbId = v.Id,
                    VoiceShortName = v.ShortName ?? "en-US-JennyNeural",
                    VoiceDisplayName = v.DisplayName ?? "Speaker"
                };
                _segments.Add(seg);
                _selectedIndex = _segments.Count - 1;
                LoadEditorFromSegment(seg);
                RefreshSegmentList();
                // Focus moves to the text box so the user can type the new segment's words
                // straight away.
                TxtSegmentText.Focus();
            }
            else
            {
                // Only the chip and _pickedVoiceShortName change here. The segment itself is
                // updated by OnSegmentPropertyChanged through SaveEditorToCurrent.
                UpdateVoiceChip(v.ShortName, v.DisplayName);
                _suppressEvents = true;
                // Refilling the style list resets it to "Default", so a voice change saves the
                // segment with the Default style. Suppression keeps that reset from saving early.
                PopulateStylesForVoice(v.ShortName);
                _suppressEvents = false;
                PopVoicePicker.IsOpen = false;
                OnSegmentPropertyChanged(sender, e);
            }
        }

        private void OnSegmentPropertyChanged(object sender, RoutedEventArgs e)
        {
            // Every user edit to a control flows through here into the selected segment, and then
            // into a full rebuild of the cards and preview.
            if (!_isLoaded || _suppressEvents) return;
            SaveEditorToCurrent();
            RefreshSegmentList();
        }

        private void TxtSegmentText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Also blocked here so that text set during construction or restore does not reach the
            // save path.
            if (!_isLoaded) return;
            OnSegmentPropertyChanged(sender, e);
        }

        private void BtnAddSegment_Click(object sender, RoutedEventArgs e)
        {
            // The limit is checked before the popup opens, because the pick itself does not check
            // it.
            if (!CheckSegmentLimit()) return;
            // The flag makes the next pick in the shared popup create a segment instead of
            // changing the current voice.
            _pickingVoiceForNewSegment = true;
            OpenVoicePicker(BtnAddSegment, 380);
        }

        private void BtnTemplate_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as Button)?.Tag is not string name) return;
            if (!CheckSegmentLimit()) return;
            // The current editor state is saved first, because LoadEditorFromSegment below
            // replaces the controls with the template's values.
            SaveEditorToCurrent();
            var seg = BuildSegmentFromTemplate(name);
            _segments.Add(seg);
            _selectedIndex = _segments.Count - 1;
            LoadEditorFromSegment(seg);
            RefreshSegmentList();
        }

        private SsmlSegment BuildSegmentFromTemplate(string name)
        {
            var seg = new SsmlSegment { Order = _segments.Count };

            if (StaticCl.currentSelectedVoice != null)
            {
                seg.VoiceDbId = StaticCl.currentSelectedVoice.Id;
                seg.VoiceShortName = StaticCl.currentSelectedVoice.ShortName ?? "en-US-JennyNeural";
                seg.VoiceDisplayName = StaticCl.currentSelectedVoice.DisplayName ?? "Jenny";
            }

            // A name without a case label leaves the segment with only its voice fields set.
            switch (name)
            {
                case "Narration":
                    seg.Text = "Enter narration text here…";
                    break;
                case "Dramatic Pause":
                    // The break markup is stored as the segment's text, exactly as typed markup
                    // would be.
                    seg.Text = "<break time=\"1500ms\"/>";
                    break;
                case "Chapter Break":
                    seg.Text = "<break time=\"3s\"/>";
                    break;
                case "Whisper":
                    // The style is applied only when the voice lists it; otherwise "Default" is
                    // used, while rate and volume are still set.
                    seg.Style = FindStyleForVoice(seg.VoiceShortName, "whispering") ?? "Default";
                    seg.Rate = "slow";
                    seg.Volume = "soft";
                    seg.Text = "Whispered text here…";
                    break;
                case "Excited":
                    seg.Style = FindStyleForVoice(seg.VoiceShortName, "excited") ?? "Default";
                    seg.Rate = "fast";
                    seg.Pitch = "high";
                    seg.Volume = "loud";
                    seg.Text = "Excited text here!";
                    break;
                case "Sad / Emotional":
                    seg.Style = FindStyleForVoice(seg.VoiceShortName, "sad") ?? "Default";
                    seg.Rate = "slow";
                    seg.Pitch = "low";
                    seg.Volume = "soft";
                    seg.Text = "Emotional text here…";
                    break;
                case "News Anchor":
                    // "newscast" is tried before "newscast-formal", so a voice with both gets the
                    // first.
                    seg.Style = FindStyleForVoice(seg.VoiceShortName, "newscast")
                                ?? FindStyleForVoice(seg.VoiceShortName, "newscast-formal")
                                ?? "Default";
                    seg.Text = "News anchor text here…";
                    break;
                case "Character Dialog":
                    seg.Text = "\"Character dialog here…\"";
                    break;
            }

            return seg;
        }

        private string FindStyleForVoice(string voiceShortName, string styleName)
        {
            // Returns the style spelled as the voice lists it, or null when the voice is unknown,
            // has no styles, or lacks that style.
            var v = _allVoices.FirstOrDefault(x => x.ShortName == voiceShortName);
            if (v == null || string.IsNullOrWhiteSpace(v.VoiceStyleNames)) return null;
            return v.VoiceStyleNames.Split(',').Select(s => s.Trim())
                .FirstOrDefault(s => s.Equals(styleName, StringComparison.OrdinalIgnoreCase));
        }

        // Chip buttons (Pause / Insert / Speed / Pitch / Volume) show their ContextMenu on click.
        private void BtnMenuChip_Click(object sender, RoutedEventArgs e)
        {
            // Buttons without a ContextMenu are ignored.
            if (sender is not Button btn || btn.ContextMenu == null) return;
            // Mark the active prosody item as checked so the user can see current state.
            string activeTag = btn.Name switch
            {
                "BtnSpeedMenu"  => "rate|" + _rate,
                "BtnPitchMenu"  => "pitch|" + _pitch,
                "BtnVolumeMenu" => "volume|" + _volume,
                _ => null
            };
            // The Pause and Insert menus get a null tag, and their check marks are left alone.
            if (activeTag != null)
            {
                foreach (var item in btn.ContextMenu.Items.OfType<MenuItem>())
                    item.IsChecked = (item.Tag as string) == activeTag;
            }
            btn.ContextMenu.PlacementTarget = btn;
            // The menu opens directly below the chip instead of at the mouse position.
            btn.ContextMenu.Placement = PlacementMode.Bottom;
            btn.ContextMenu.IsOpen = true;
        }

        // Pause menu — inserts the chosen break at the cursor WITHOUT prompting; the
        // menu item's Tag already holds the duration.
        private void MenuPause_Click(object sender, RoutedEventArgs e)
        {
            // An empty or missing Tag inserts nothing.
            if ((sender as MenuItem)?.Tag is not string breakTag || string.IsNullOrEmpty(breakTag)) return;
            // Example: a Tag of "2s" inserts <break time="2s"/> at the caret.
            InsertAtCursor("<break time=\"" + breakTag + "\"/>");
        }

        // Insert menu — opens the value dialog for the chosen element; wrapping elements
        // wrap the selected text, others are inserted at the cursor.
        private void MenuInsert_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as MenuItem)?.Tag is not string elementName) return;
            // The Tag must be the exact name of an SsmlElementType member; otherwise nothing
            // opens.
            if (!Enum.TryParse<SsmlElementType>(elementName, out var type)) return;

            // The selection is read before the dialog opens and is passed to the dialog.
            var selected = TxtSegmentText.SelectedText ?? "";
            var dlg = new InsertSsmlElementWindow(type, selected) { Owner = this };
            // Cancelling the dialog, or getting an empty tag back, changes nothing.
            if (dlg.ShowDialog() == true && !string.IsNullOrEmpty(dlg.GeneratedTag))
            {
                // A selection is replaced only for wrapping elements. Other elements, and wrapping
                // elements with no selection, are inserted at the caret.
                if (IsWrappingElement(type) && !string.IsNullOrEmpty(selected))
                {
                    // Wrap the selected text
                    int start = TxtSegmentText.SelectionStart;
                    int len = TxtSegmentText.SelectionLength;
                    // Example: in "Hello world" with "world" selected (start 6, length 5), those
                    // five characters are removed and the generated tag is placed at 6. The caret
                    // then moves past the tag.
                    TxtSegmentText.Text = TxtSegmentText.Text.Remove(start, len).Insert(start, dlg.GeneratedTag);
                    TxtSegmentText.SelectionStart = start + dlg.GeneratedTag.Length;
                }
                else
                {
                    InsertAtCursor(dlg.GeneratedTag);
                }
                TxtSegmentText.Focus();
            }
        }

        private static bool IsWrappingElement(SsmlElementType t) =>
            t is SsmlElementType.Emphasis or SsmlElementType.Prosody or SsmlElementType.SayAs or SsmlElementType.Sub;

        private void InsertAtCursor(string text)
        {
            // With nothing selected, SelectionStart is the caret. With a selection, the selected
            // text is kept and the insert goes in front of it.
            int pos = TxtSegmentText.SelectionStart;
            // Setting Text raises TextChanged, which saves the segment and refreshes the preview.
            TxtSegmentText.Text = TxtSegmentText.Text.Insert(pos, text);
            TxtSegmentText.SelectionStart = pos + text.Length;
            TxtSegmentText.Focus();
        }

        // ── preview / validation ─────────────────────────────────────────────

        private void UpdateGeneratedSsml()
        {
            // The named preview controls can still be null while the window is being built.
            if (TxtSsmlPreview == null || LblStatusIcon == null || LblStatusText == null || LblCharCount == null) return;
            // A null result is treated as an empty document, so Length below cannot fail.
            var ssml = SsmlGenerator.Generate(_segments) ?? "";

            TxtSsmlPreview.Text = ssml;

            // A failed check only changes the status text; typing continues, and the Insert button
            // asks again.
            var (valid, error) = SsmlGenerator.Validate(ssml);
            if (valid)
            {
                LblStatusIcon.Text = "✓";
                LblStatusIcon.Foreground = new SolidColorBrush(Color.FromRgb(5, 150, 105));
                LblStatusText.Text = "Valid SSML";
            }
            else
            {
                LblStatusIcon.Text = "!";
                LblStatusIcon.Foreground = new SolidColorBrush(Color.FromRgb(217, 119, 6));
                LblStatusText.Text = "Error: " + error;
            }

            // The N0 format groups thousands, so for example 1234 shows as "1,234 characters".
            LblCharCount.Text = $"{ssml.Length:N0} characters";
        }

        // ── actions ──────────────────────────────────────────────────────────

        private void BtnStartFresh_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show(this, TextToSpeech.Wpf.Localization.L.Get("Msg_ClearAllSegments"), TextToSpeech.Wpf.Localization.L.Get("Msg_StartFresh"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (result != MessageBoxResult.Yes) return;

            // The draft is deleted before clearing. If the window closes with only the
            // placeholder, SaveDraftOnClose deletes the draft anyway.
            DeleteDraft(); // user explicitly discarded the work — no draft should linger
            _segments.Clear();
            // AddNewSegment has already rebuilt the list once, but with the old _selectedIndex, so
            // it is reset and rebuilt again below.
            AddNewSegment(initial: true);
            _selectedIndex = 0;
            LoadEditorFromSegment(_segments[0]);
            RefreshSegmentList();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window, and GeneratedSsml stays empty. The Closing
            // handler still saves the draft.
            DialogResult = false;
            Close();
        }

        private void BtnCopySsml_Click(object sender, RoutedEventArgs e)
        {
            if (!StaticCl.isUserPro)
            {
                UtilityFn.ProFeature("Copy SSML is a PRO feature.\nUpgrade to PRO to copy and reuse your SSML.", "Copy SSML");
                return;
            }

            // Saving first puts the latest typing into the generated SSML.
            SaveEditorToCurrent();
            var ssml = SsmlGenerator.Generate(_segments);
            // An empty result copies nothing and shows no message.
            if (!string.IsNullOrEmpty(ssml))
            {
                Clipboard.SetText(ssml);
                MessageBox.Show(this, TextToSpeech.Wpf.Localization.L.Get("Msg_SsmlCopied"), TextToSpeech.Wpf.Localization.L.Get("Msg_Copied"), MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void BtnInsertAndClose_Click(object sender, RoutedEventArgs e)
        {
            if (!StaticCl.isUserPro)
            {
                UtilityFn.ProFeature("Using SSML for text-to-speech is a PRO feature.\nUpgrade to PRO to use your generated SSML.", "Use SSML");
                return;
            }

            // Saving first matters here too, because the editor may hold edits that have not yet
            // reached the segment.
            SaveEditorToCurrent();
            var ssml = SsmlGenerator.Generate(_segments);

            var (valid, error) = SsmlGenerator.Validate(ssml);
            if (!valid)
            {
                // A validation warning must not block the action: offer "use anyway".
                var keep = MessageBox.Show(this, TextToSpeech.Wpf.Localization.L.Get("L3_SsmlValidationMsg") + "\n\n" + error + "\n\n" + TextToSpeech.Wpf.Localization.L.Get("L3_SsmlUseAnyway"), TextToSpeech.Wpf.Localization.L.Get("L3_SsmlValidationTitle"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
                // Answering No keeps the window open and leaves GeneratedSsml unchanged.
                if (keep != MessageBoxResult.Yes) return;
            }

            // Hand the SSML back to the caller via the DialogResult contract.
            GeneratedSsml = ssml;
            // The draft is saved by the Closing handler even after a successful insert.
            DialogResult = true;
            Close();
        }

        // ── persistence (unsaved draft survives close) ───────────────

        // Plain JSON file in the user's application data folder.
        private static string DraftPath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GalsaRex", "ssml_editor_draft.json");

        /// <summary>True if any segment holds real user text (not just the auto-created empty/placeholder one).</summary>
        private bool HasDraftWorthKeeping() => _segments.Any(s =>
            !string.IsNullOrWhiteSpace(s.Text) && s.Text.Trim() != InitialPlaceholderText);

        /// <summary>
        /// Flush the current segments to ApplicationData after ANY close. No-op if never loaded (so an
        /// early close can't clobber an existing draft). If there's nothing worth keeping the stale draft
        /// is deleted instead. Silent: never prompts, so it can't stall application shutdown.
        /// </summary>
        private void SaveDraftOnClose()
        {
            // The check comes before the try block, so a window that never finished loading writes
            // or deletes nothing.
            if (!_isLoaded) return;
            try
            {
                // The editor is flushed into the current segment first, so the file matches what
                // was on screen.
                SaveEditorToCurrent();
                // Example: a single placeholder segment, or only blank text, deletes any stored
                // draft instead of saving it.
                if (!HasDraftWorthKeeping()) { DeleteDraft(); return; }
                // The folder is created on first save; CreateDirectory does nothing when it
                // already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(DraftPath));
                // The whole list is written, including Order, which TryRestoreDraft sorts on.
                File.WriteAllText(DraftPath, JsonSerializer.Serialize(_segments));
            }
            catch (Exception ex) { StaticCl.logger?.Warn("SsmlEditorWindow.SaveDraftOnClose: " + ex.Message); }
        }

        /// <summary>Restore a prior unsaved draft (null/corrupt/absent JSON → false = fresh editor).</summary>
        private bool TryRestoreDraft()
        {
            try
            {
                // A missing file means a fresh editor.
                if (!File.Exists(DraftPath)) return false;
                var saved = JsonSerializer.Deserialize<List<SsmlSegment>>(File.ReadAllText(DraftPath));
                // Null entries are dropped and the rest sorted by Order; an empty or null result
                // counts as no draft.
                var segs = saved?.Where(s => s != null).OrderBy(s => s.Order).ToList();
                if (segs == null || segs.Count == 0) return false;
                _segments.Clear();
                _segments.AddRange(segs);
                // _selectedIndex is still -1 here, so no card is highlighted until Window_Loaded
                // calls SelectSegment(0).
                RefreshSegmentList();
                return true;
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Warn("SsmlEditorWindow.TryRestoreDraft: " + ex.Message);
                // Clearing undoes any segments already added before the failure, so the fresh
                // starter segment is the only one.
                _segments.Clear();
                return false;
            }
        }

        private static void DeleteDraft()
        {
            // A missing file is skipped, and a failed delete is only logged, so callers never see
            // an exception.
            try { if (File.Exists(DraftPath)) File.Delete(DraftPath); }
            catch (Exception ex) { StaticCl.logger?.Warn("SsmlEditorWindow.DeleteDraft: " + ex.Message); }
        }
    }
}
