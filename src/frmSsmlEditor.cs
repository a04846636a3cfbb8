/*
 * Builds speech markup from an ordered list of segments, each carrying a voice, style and
 * intensity, rate, pitch and volume, structure options, a language override and text. `_segments`
 * is the model; `lstSegments` shows it row for row by index, and the editor controls show the
 * selected segment. User edits go through `OnSegmentPropertyChanged` to `SaveEditorToSegment` and
 * then `RefreshPreview`. Selection changes go the other way through `LoadSegmentIntoEditor`.
 * `_suppressEvents` is raised while code fills controls, so those changes are not written back.
 * Insert and Close puts the generated text into `GeneratedSsml` and closes with `DialogResult.OK`.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace TextToSpeech
{
    public class frmSsmlEditor : Form
    {
        /// <summary>
        /// Segment cap for non-PRO users, enforced by `CheckSegmentLimit`: once two segments exist,
        /// add, duplicate and templates are refused.
        /// </summary>
        private const int FreeUserMaxSegments = 2;

        // Voice data
        private List<clVoices> _allVoices = new List<clVoices>();

        // Output
        public string GeneratedSsml { get; private set; } = "";

        // Segments
        private List<SsmlSegment> _segments = new List<SsmlSegment>();
        /// <summary>
        /// Raised while code itself sets control values, so the change handlers return early
        /// instead of saving half-loaded values. It is a plain bool, not a counter. Whoever sets it
        /// must reset it to false afterward, or every later user edit is silently dropped.
        /// </summary>
        private bool _suppressEvents = false;

        /// <summary>
        /// `InitializeComponent` must run before theming, styling and event wiring, because all of
        /// those touch controls that it creates.
        /// </summary>
        public frmSsmlEditor()
        {
            DoubleBuffered = true;
            // Turns on double-buffered, fully user-painted drawing for the form; `UpdateStyles`
            // below applies the changed style bits.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
            InitializeComponent();
            UpdateStyles();
            AppTheme.ApplyTheme(this);
            StyleButtons();
            // The toolbar and quick-pause buttons get their Click handlers here, in code, unlike
            // the other controls, which are wired inside `InitializeComponent`.
            WireToolbarEvents();
            WireQuickPauseEvents();
        }

        private void StyleButtons()
        {
            AppTheme.StylePrimaryButton(btnAddSegment);
            AppTheme.StylePrimaryButton(btnCopyXml);
            AppTheme.StyleAccentButton(btnInsertAndClose);
            AppTheme.StyleSecondaryButton(btnStartFresh);
            AppTheme.StyleSecondaryButton(btnCancel);
        }

        private void WireToolbarEvents()
        {
            // Each toolbar button opens the insert dialog for one element type; the dialog's
            // result is placed by `OpenInsertDialog`.
            btnInsBreak.Click += (s, e) => OpenInsertDialog(SsmlElementType.Break);
            btnInsSilence.Click += (s, e) => OpenInsertDialog(SsmlElementType.Silence);
            btnInsEmphasis.Click += (s, e) => OpenInsertDialog(SsmlElementType.Emphasis);
            btnInsSayAs.Click += (s, e) => OpenInsertDialog(SsmlElementType.SayAs);
            btnInsPhoneme.Click += (s, e) => OpenInsertDialog(SsmlElementType.Phoneme);
            btnInsSub.Click += (s, e) => OpenInsertDialog(SsmlElementType.Sub);
            btnInsBookmark.Click += (s, e) => OpenInsertDialog(SsmlElementType.Bookmark);
            btnInsAudio.Click += (s, e) => OpenInsertDialog(SsmlElementType.Audio);
        }

        private void WireQuickPauseEvents()
        {
            // Quick pauses skip the dialog and insert a fixed break tag at the caret.
            btnPause250.Click += (s, e) => InsertAtCursor("<break time=\"250ms\"/>");
            btnPause500.Click += (s, e) => InsertAtCursor("<break time=\"500ms\"/>");
            btnPause1s.Click += (s, e) => InsertAtCursor("<break time=\"1s\"/>");
            btnPause1500.Click += (s, e) => InsertAtCursor("<break time=\"1500ms\"/>");
            btnPause3s.Click += (s, e) => InsertAtCursor("<break time=\"3s\"/>");
        }

        /// <summary>
        /// The order matters here. Voices must load before `PopulateLanguages`, which derives
        /// locales from `_allVoices`. They must also load before `AddNewSegment`, whose editor load
        /// looks the voice up in `_allVoices`. The prosody combos must be filled before
        /// `SelectComboItem` can match values.
        /// </summary>
        private void frmSsmlEditor_Load(object sender, EventArgs e)
        {
            AppTheme.ClampFormToWorkingArea(this, 24);
            EnsureFooterAlwaysVisible();

            LoadVoices();
            PopulateComboBoxes();
            PopulateTemplates();
            PopulateLanguages();

            // Add initial segment from current voice selection
            AddNewSegment(isFirst: true);
        }
        /// <summary>
        /// Sizing is done at Load and again here, once the window is actually on screen, since its
        /// final screen and size are known only then.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Re-check after window is actually displayed (handle exists)
            AppTheme.ClampFormToWorkingArea(this, 24);
            EnsureFooterAlwaysVisible();
            NudgeUpIfFooterClipped();
        }

        /// <summary>
        /// Layout safeguards; any exception is logged as a warning and the form keeps its current
        /// layout.
        /// </summary>
        private void EnsureFooterAlwaysVisible()
        {
            try
            {
                // Minimum usable size so footer/buttons never get squeezed
                MinimumSize = new Size(800, 480);

                // Ensure footer is docked & visible
                if (pnlFooter != null)
                {
                    // Sending the docked footer to the back makes it dock before the fill-docked
                    // split container, so the container can never cover the action buttons.
                    pnlFooter.Dock = DockStyle.Bottom;
                    pnlFooter.SendToBack();
                }

                // Ensure splitter panels can scroll instead of clipping when space is low
                if (splitContainer != null)
                {
                    // With scrolling on, content that does not fit a shrunken panel can be
                    // scrolled to instead of being cut off.
                    splitContainer.Panel1.AutoScroll = true;
                    splitContainer.Panel2.AutoScroll = true;
                }
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Warn("EnsureFooterAlwaysVisible: " + ex.Message);
            }
        }

        /// <summary>
        /// Keeps the form inside the working area of its monitor. For example, with a working area
        /// from 0 to 1040 and a 700-pixel form at Top 500, the bottom 1200 exceeds 1040, so Top
        /// becomes max(0, 340) = 340.
        /// </summary>
        private void NudgeUpIfFooterClipped()
        {
            // If the form extends beyond the bottom of the screen, nudge it up.
            try
            {
                // Falls back to the primary screen; if neither is available, nothing is moved.
                var scr = Screen.FromControl(this) ?? Screen.PrimaryScreen;
                if (scr == null) return;

                var wa = scr.WorkingArea;

                // If our height is bigger than WA (shouldn't be), clamp it
                if (Height > wa.Height) Height = wa.Height;

                // If bottom falls below WA, move up
                if (Top + Height > wa.Bottom) Top = Math.Max(wa.Top, wa.Bottom - Height);
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Warn("NudgeUpIfFooterClipped: " + ex.Message);
            }
        }

        #region Voice and Combo Setup

        /// <summary>
        /// Loads active voices sorted by primary language and then display name. Combo item i
        /// stands for `_allVoices[i]`, and `SaveEditorToSegment` and the voice handler depend on
        /// that index match. If the database read fails, the error is logged and `_allVoices` stays
        /// as it was, initially empty, which leaves the voice combo empty.
        /// </summary>
        private void LoadVoices()
        {
            try
            {
                using (var db = new text2speechDbContext())
                {
                    _allVoices = db.clVoices
                        .Where(v => v.IsActive)
                        .OrderBy(v => v.PrimaryLang).ThenBy(v => v.DisplayName)
                        .ToList();
                }
            }
            catch (Exception ex) { StaticCl.logger.Error("Error loading voices for SSML editor: " + ex.Message); }

            cmbVoice.Items.Clear();
            foreach (var v in _allVoices)
            {
                // The display text is never parsed back; only the item's index is used.
                cmbVoice.Items.Add($"{v.DisplayName} ({v.ShortName})");
            }
        }

        private void PopulateComboBoxes()
        {
            // Each list has five entries with "medium" at index 2, which is what the defaults
            // below select.
            cmbRate.Items.AddRange(new object[] { "x-slow", "slow", "medium", "fast", "x-fast" });
            cmbPitch.Items.AddRange(new object[] { "x-low", "low", "medium", "high", "x-high" });
            cmbVolume.Items.AddRange(new object[] { "silent", "soft", "medium", "loud", "x-loud" });

            cmbRate.SelectedIndex = 2; // medium
            cmbPitch.SelectedIndex = 2;
            cmbVolume.SelectedIndex = 2;
        }

        /// <summary>
        /// Index 0 is a prompt, not a template: the selection handler ignores it and returns to it
        /// after applying a template.
        /// </summary>
        private void PopulateTemplates()
        {
            cmbTemplates.Items.Clear();
            cmbTemplates.Items.AddRange(new object[] {
                "Quick Templates...",
                "Narration",
                "Dramatic Pause",
                "Chapter Break",
                "Whisper",
                "Excited",
                "Sad / Emotional",
                "News Anchor",
                "Character Dialog"
            });
            cmbTemplates.SelectedIndex = 0;
        }

        /// <summary>
        /// Builds the override list from every voice's comma-separated locales: trimmed, blanks
        /// dropped, duplicates removed (case-sensitive), sorted. For example, "en-US, fr-FR" and
        /// "fr-FR,de-DE" give (none), de-DE, en-US, fr-FR. "(none)" stays at index 0 and stands for
        /// no override.
        /// </summary>
        private void PopulateLanguages()
        {
            cmbLangOverride.Items.Clear();
            cmbLangOverride.Items.Add("(none)");

            var langs = _allVoices
                .Where(v => !string.IsNullOrWhiteSpace(v.SupportedLocaleList))
                .SelectMany(v => v.SupportedLocaleList.Split(','))
                .Select(l => l.Trim())
                .Where(l => !string.IsNullOrEmpty(l))
                .Distinct()
                .OrderBy(l => l)
                .ToList();

            foreach (var lang in langs)
                cmbLangOverride.Items.Add(lang);

            cmbLangOverride.SelectedIndex = 0;
        }
        #endregion

        #region Segment Management

        /// <summary>
        /// Appends a segment using the main window's current voice, with fallback names when that
        /// voice lacks them. If there is no current voice, the segment keeps its own defaults.
        /// `Order` is set here but renumbered by `RefreshSegmentList` anyway.
        /// </summary>
        private void AddNewSegment(bool isFirst = false)
        {
            var seg = new SsmlSegment { Order = _segments.Count };

            // Apply current voice selection as defaults
            if (StaticCl.currentSelectedVoice != null)
            {
                seg.VoiceDbId = StaticCl.currentSelectedVoice.Id;
                seg.VoiceShortName = StaticCl.currentSelectedVoice.ShortName ?? "en-US-JennyNeural";
                seg.VoiceDisplayName = StaticCl.currentSelectedVoice.DisplayName ?? "Jenny";
            }

            if (isFirst)
            {
                // The delete handler treats this exact placeholder as empty and skips its
                // confirmation, so the two strings must stay identical.
                seg.Text = "Enter your text here...";
                // Only the first segment inherits the main window's style, and only when it is set
                // and is not "Default".
                if (!string.IsNullOrWhiteSpace(StaticCl.currentSelectedStyle) && StaticCl.currentSelectedStyle != "Default")
                {
                    seg.Style = StaticCl.currentSelectedStyle;
                }
            }

            _segments.Add(seg);
            RefreshSegmentList();
            // The refresh may already have selected the new index with events suppressed, so the
            // change event does not always fire; the new segment is loaded into the editor here.
            lstSegments.SelectedIndex = _segments.Count - 1;
            LoadSegmentIntoEditor(GetCurrentSegment());
        }

        /// <summary>
        /// Rebuilds the list from `_segments` with events suppressed and renumbers `Order` to each
        /// segment's position. It keeps the previous selected index if that index is still in
        /// range, otherwise selects 0. For example, with three rows and row 2 selected, deleting
        /// row 2 leaves two rows, so row 0 is selected; callers then set the index they actually
        /// want.
        /// </summary>
        private void RefreshSegmentList()
        {
            _suppressEvents = true;
            int prev = lstSegments.SelectedIndex;
            lstSegments.Items.Clear();
            for (int i = 0; i < _segments.Count; i++)
            {
                _segments[i].Order = i;
                // Labels are 1-based: the segment at index 0 shows as "1. …".
                lstSegments.Items.Add($"{i + 1}. {_segments[i].DisplayLabel}");
            }
            if (prev >= 0 && prev < lstSegments.Items.Count)
                lstSegments.SelectedIndex = prev;
            else if (lstSegments.Items.Count > 0)
                lstSegments.SelectedIndex = 0;
            _suppressEvents = false;
        }

        /// <summary>
        /// Returns null when nothing is selected or the index falls outside `_segments`.
        /// </summary>
        private SsmlSegment GetCurrentSegment()
        {
            int idx = lstSegments.SelectedIndex;
            if (idx >= 0 && idx < _segments.Count)
                return _segments[idx];
            return null;
        }

        /// <summary>
        /// Copies a segment into every editor control with events suppressed, so none of these
        /// assignments save a half-loaded state back. An unknown voice shows the first voice, and
        /// an unknown style shows "Default".
        /// </summary>
        private void LoadSegmentIntoEditor(SsmlSegment seg)
        {
            if (seg == null) return;
            _suppressEvents = true;

            // Voice
            int voiceIdx = _allVoices.FindIndex(v => v.ShortName == seg.VoiceShortName);
            if (voiceIdx >= 0)
                cmbVoice.SelectedIndex = voiceIdx;
            else if (cmbVoice.Items.Count > 0)
                cmbVoice.SelectedIndex = 0;

            // Filter styles for selected voice
            PopulateStylesForVoice(seg.VoiceShortName);

            // Style
            int styleIdx = -1;
            for (int i = 0; i < cmbStyle.Items.Count; i++)
            {
                if (cmbStyle.Items[i].ToString().Equals(seg.Style, StringComparison.OrdinalIgnoreCase))
                {
                    styleIdx = i;
                    break;
                }
            }
            cmbStyle.SelectedIndex = styleIdx >= 0 ? styleIdx : 0;
            // Assigning a value outside the NumericUpDown range throws, so the value is clamped to
            // 0.01–2.0. For example, 0 becomes 0.01 and 3.5 becomes 2.0.
            nudStyleDegree.Value = (decimal)Math.Max(0.01, Math.Min(2.0, seg.StyleDegree));

            // Rate
            SelectComboItem(cmbRate, seg.Rate);
            SelectComboItem(cmbPitch, seg.Pitch);
            SelectComboItem(cmbVolume, seg.Volume);

            txtCustomRate.Text = seg.CustomRate ?? "";
            txtCustomPitch.Text = seg.CustomPitch ?? "";
            txtCustomVolume.Text = seg.CustomVolume ?? "";

            // Options
            chkWrapParagraph.Checked = seg.WrapInParagraph;
            chkWrapSentence.Checked = seg.WrapInSentence;
            // The override is matched exactly and case-sensitively; an empty or unlisted value
            // selects "(none)" at index 0.
            var overrideVal = seg.LanguageOverride ?? "";
            int langIdx = 0;
            for (int i = 0; i < cmbLangOverride.Items.Count; i++)
            {
                if (cmbLangOverride.Items[i].ToString() == overrideVal)
                {
                    langIdx = i;
                    break;
                }
            }
            cmbLangOverride.SelectedIndex = langIdx;

            // Text
            txtSegmentText.Text = seg.Text ?? "";

            _suppressEvents = false;
        }

        /// <summary>
        /// Reverse of `LoadSegmentIntoEditor`: reads every control into the selected segment. It
        /// does nothing while events are suppressed, so loading can never overwrite a segment. If
        /// no voice is selected (index −1), the segment's voice fields keep their old values.
        /// </summary>
        private void SaveEditorToSegment()
        {
            var seg = GetCurrentSegment();
            if (seg == null || _suppressEvents) return;

            // Voice
            int voiceIdx = cmbVoice.SelectedIndex;
            if (voiceIdx >= 0 && voiceIdx < _allVoices.Count)
            {
                var voice = _allVoices[voiceIdx];
                seg.VoiceDbId = voice.Id;
                seg.VoiceShortName = voice.ShortName;
                seg.VoiceDisplayName = voice.DisplayName;
            }

            // Style
            seg.Style = cmbStyle.SelectedItem?.ToString() ?? "Default";
            seg.StyleDegree = (double)nudStyleDegree.Value;

            // Prosody
            seg.Rate = cmbRate.SelectedItem?.ToString() ?? "medium";
            seg.Pitch = cmbPitch.SelectedItem?.ToString() ?? "medium";
            seg.Volume = cmbVolume.SelectedItem?.ToString() ?? "medium";
            // Custom values are trimmed, so a value of only spaces is stored as empty.
            seg.CustomRate = txtCustomRate.Text.Trim();
            seg.CustomPitch = txtCustomPitch.Text.Trim();
            seg.CustomVolume = txtCustomVolume.Text.Trim();

            // Options
            seg.WrapInParagraph = chkWrapParagraph.Checked;
            seg.WrapInSentence = chkWrapSentence.Checked;
            var selectedLang = cmbLangOverride.SelectedItem?.ToString() ?? "(none)";
            // Maps the "(none)" entry back to an empty override string.
            seg.LanguageOverride = selectedLang == "(none)" ? "" : selectedLang;

            // Text
            seg.Text = txtSegmentText.Text ?? "";
        }

        /// <summary>
        /// Lists "Default" first, then the voice's own styles: trimmed, blanks and any spelling of
        /// "Default" removed, sorted. For example, "cheerful, sad,Default" gives Default, cheerful,
        /// sad. Setting the index fires the style change event, so callers suppress events around
        /// this call.
        /// </summary>
        private void PopulateStylesForVoice(string voiceShortName)
        {
            cmbStyle.Items.Clear();
            cmbStyle.Items.Add("Default");

            var voice = _allVoices.FirstOrDefault(v => v.ShortName == voiceShortName);
            if (voice != null && !string.IsNullOrWhiteSpace(voice.VoiceStyleNames))
            {
                var styles = voice.VoiceStyleNames
                    .Split(',')
                    .Select(s => s.Trim())
                    .Where(s => !string.IsNullOrEmpty(s) && !s.Equals("Default", StringComparison.OrdinalIgnoreCase))
                    .OrderBy(s => s);

                foreach (var style in styles)
                {
                    cmbStyle.Items.Add(style);
                }
            }

            // Intensity is meaningful only when the voice has a real style beyond "Default".
            nudStyleDegree.Enabled = cmbStyle.Items.Count > 1;
            if (cmbStyle.Items.Count > 0)
                cmbStyle.SelectedIndex = 0;
        }

        /// <summary>
        /// Selects the first item whose text matches the value, ignoring case. With no match, it
        /// selects index 0. For the prosody combos that is "x-slow", "x-low" or "silent", not
        /// "medium"; a null Rate, for instance, selects "x-slow".
        /// </summary>
        private void SelectComboItem(ComboBox cmb, string value)
        {
            for (int i = 0; i < cmb.Items.Count; i++)
            {
                if (cmb.Items[i].ToString().Equals(value, StringComparison.OrdinalIgnoreCase))
                {
                    cmb.SelectedIndex = i;
                    return;
                }
            }
            if (cmb.Items.Count > 0)
                cmb.SelectedIndex = 0;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Fires when the user picks another row, and also when code changes the index outside a
        /// suppressed block. Either way it shows the newly selected segment.
        /// </summary>
        private void lstSegments_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_suppressEvents) return;
            var seg = GetCurrentSegment();
            if (seg != null)
                LoadSegmentIntoEditor(seg);
        }

        /// <summary>
        /// A new voice rebuilds the style list under suppression, which resets the style to
        /// "Default". The save that follows then stores both the new voice and the reset style.
        /// </summary>
        private void cmbVoice_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_suppressEvents) return;
            int idx = cmbVoice.SelectedIndex;
            if (idx >= 0 && idx < _allVoices.Count)
            {
                var voice = _allVoices[idx];
                _suppressEvents = true;
                PopulateStylesForVoice(voice.ShortName);
                _suppressEvents = false;
            }
            OnSegmentPropertyChanged(sender, e);
        }

        private void cmbStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnSegmentPropertyChanged(sender, e);
        }

        /// <summary>
        /// Shared handler for every editor control. It saves the editor into the segment,
        /// regenerates the preview, and rewrites only this row's label. Replacing a list item can
        /// disturb the selection, so the index is set again while suppressed.
        /// </summary>
        private void OnSegmentPropertyChanged(object sender, EventArgs e)
        {
            if (_suppressEvents) return;
            SaveEditorToSegment();
            RefreshPreview();

            // Update list item display
            int idx = lstSegments.SelectedIndex;
            if (idx >= 0 && idx < _segments.Count)
            {
                _suppressEvents = true;
                lstSegments.Items[idx] = $"{idx + 1}. {_segments[idx].DisplayLabel}";
                lstSegments.SelectedIndex = idx;
                _suppressEvents = false;
            }
        }

        /// <summary>
        /// PRO users always pass. Free users are shown the upgrade prompt and refused once the
        /// count reaches the cap.
        /// </summary>
        private bool CheckSegmentLimit()
        {
            if (!StaticCl.isUserPro && _segments.Count >= FreeUserMaxSegments)
            {
                UtilityFn.ProFeature(
                    $"Free users can add up to {FreeUserMaxSegments} speech segments.\n" +
                    "Upgrade to PRO for unlimited segments.",
                    "Unlimited Segments");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves first, so pending edits reach the current segment before the selection moves to
        /// the new one.
        /// </summary>
        private void btnAddSegment_Click(object sender, EventArgs e)
        {
            if (!CheckSegmentLimit()) return;
            SaveEditorToSegment();
            AddNewSegment();
        }

        /// <summary>
        /// Swaps the segment with the one above it. The refresh keeps the old index selected under
        /// suppression; selecting idx − 1 afterward fires the change event, which loads the moved
        /// segment. For example, moving row 2 swaps rows 1 and 2 and selects row 1.
        /// </summary>
        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            int idx = lstSegments.SelectedIndex;
            if (idx <= 0) return;
            SaveEditorToSegment();
            var temp = _segments[idx];
            _segments[idx] = _segments[idx - 1];
            _segments[idx - 1] = temp;
            RefreshSegmentList();
            lstSegments.SelectedIndex = idx - 1;
            RefreshPreview();
        }

        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            int idx = lstSegments.SelectedIndex;
            // The last row, or no selection, cannot move down.
            if (idx < 0 || idx >= _segments.Count - 1) return;
            SaveEditorToSegment();
            var temp = _segments[idx];
            _segments[idx] = _segments[idx + 1];
            _segments[idx + 1] = temp;
            RefreshSegmentList();
            lstSegments.SelectedIndex = idx + 1;
            RefreshPreview();
        }

        /// <summary>
        /// Saves before cloning so the copy carries the latest edits. The copy is inserted right
        /// after the current row and then selected.
        /// </summary>
        private void btnDuplicateSegment_Click(object sender, EventArgs e)
        {
            if (!CheckSegmentLimit()) return;
            var seg = GetCurrentSegment();
            if (seg == null) return;
            SaveEditorToSegment();
            var clone = seg.Clone();
            clone.Order = _segments.Count;
            int insertAt = lstSegments.SelectedIndex + 1;
            _segments.Insert(insertAt, clone);
            RefreshSegmentList();
            lstSegments.SelectedIndex = insertAt;
            RefreshPreview();
        }

        /// <summary>
        /// Asks for confirmation only when the segment holds real text; blank or placeholder-only
        /// segments are removed at once. Removing the only segment replaces it with a fresh first
        /// segment, so the list never stays empty.
        /// </summary>
        private void btnDeleteSegment_Click(object sender, EventArgs e)
        {
            int idx = lstSegments.SelectedIndex;
            if (idx < 0) return;
            var seg = _segments[idx];

            if (!string.IsNullOrWhiteSpace(seg.Text) && seg.Text != "Enter your text here...")
            {
                var result = MessageBox.Show(
                    "Delete this segment? This cannot be undone.",
                    "Delete Segment", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result != DialogResult.Yes) return;
            }

            _segments.RemoveAt(idx);
            if (_segments.Count == 0)
                AddNewSegment(isFirst: true);
            else
            {
                RefreshSegmentList();
                // Selects the item that moved into the deleted slot, or the new last item when the
                // deleted one was at the end, and loads it: the index often stays the same, so no
                // change event fires.
                lstSegments.SelectedIndex = Math.Min(idx, _segments.Count - 1);
                LoadSegmentIntoEditor(GetCurrentSegment());
            }
            RefreshPreview();
        }

        /// <summary>
        /// After confirmation, replaces every segment with a single fresh first segment.
        /// </summary>
        private void btnStartFresh_Click(object sender, EventArgs e)
        {
            var result = MessageBox.Show(
                "Clear all segments and start over?",
                "Start Fresh", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result != DialogResult.Yes) return;

            _segments.Clear();
            AddNewSegment(isFirst: true);
            RefreshPreview();
        }

        /// <summary>
        /// Index 0 is the prompt and is ignored. Resetting to 0 below re-enters this handler, which
        /// then returns at once.
        /// </summary>
        private void cmbTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbTemplates.SelectedIndex <= 0) return;
            string template = cmbTemplates.SelectedItem.ToString();

            if (!CheckSegmentLimit())
            {
                cmbTemplates.SelectedIndex = 0;
                return;
            }

            SaveEditorToSegment();
            ApplyTemplate(template);
            cmbTemplates.SelectedIndex = 0;
        }

        /// <summary>
        /// Appends a preset segment that uses the main window's current voice, not the voice shown
        /// in the editor. Named styles fall back to "Default" when that voice lacks them. An
        /// unknown template name adds a segment with default values. Selecting the new last row
        /// fires the list event, which loads it into the editor.
        /// </summary>
        private void ApplyTemplate(string template)
        {
            var seg = new SsmlSegment { Order = _segments.Count };

            // Apply current voice
            if (StaticCl.currentSelectedVoice != null)
            {
                seg.VoiceDbId = StaticCl.currentSelectedVoice.Id;
                seg.VoiceShortName = StaticCl.currentSelectedVoice.ShortName ?? "en-US-JennyNeural";
                seg.VoiceDisplayName = StaticCl.currentSelectedVoice.DisplayName ?? "Jenny";
            }

            switch (template)
            {
                case "Narration":
                    seg.Text = "Enter narration text here...";
                    break;
                case "Dramatic Pause":
                    seg.Text = "<break time=\"1500ms\"/>";
                    break;
                case "Chapter Break":
                    seg.Text = "<break time=\"3s\"/>";
                    break;
                case "Whisper":
                    seg.Style = FindStyleForCurrentVoice("whispering") ?? "Default";
                    seg.Rate = "slow";
                    seg.Volume = "soft";
                    seg.Text = "Whispered text here...";
                    break;
                case "Excited":
                    seg.Style = FindStyleForCurrentVoice("excited") ?? "Default";
                    seg.Rate = "fast";
                    seg.Pitch = "high";
                    seg.Volume = "loud";
                    seg.Text = "Excited text here!";
                    break;
                case "Sad / Emotional":
                    seg.Style = FindStyleForCurrentVoice("sad") ?? "Default";
                    seg.Rate = "slow";
                    seg.Pitch = "low";
                    seg.Volume = "soft";
                    seg.Text = "Emotional text here...";
                    break;
                case "News Anchor":
                    // Tries "newscast", then "newscast-formal", then falls back to "Default".
                    seg.Style = FindStyleForCurrentVoice("newscast") ??
                                FindStyleForCurrentVoice("newscast-formal") ?? "Default";
                    seg.Text = "News anchor text here...";
                    break;
                case "Character Dialog":
                    seg.Text = "\"Character dialog here...\"";
                    break;
            }

            _segments.Add(seg);
            RefreshSegmentList();
            lstSegments.SelectedIndex = _segments.Count - 1;
            RefreshPreview();
        }

        /// <summary>
        /// Finds the main window's current voice in `_allVoices` by Id and returns that voice's own
        /// spelling of the requested style, matched ignoring case. For example, a style list of
        /// "Whispering, Sad" with "whispering" returns "Whispering". It returns null when there is
        /// no voice, no style list or no match.
        /// </summary>
        private string FindStyleForCurrentVoice(string styleName)
        {
            if (StaticCl.currentSelectedVoice == null) return null;

            // Find matching voice in _allVoices
            var voice = _allVoices.FirstOrDefault(v => v.Id == StaticCl.currentSelectedVoice.Id);
            if (voice == null || string.IsNullOrWhiteSpace(voice.VoiceStyleNames)) return null;

            var styles = voice.VoiceStyleNames
                .Split(',')
                .Select(s => s.Trim())
                .ToList();

            return styles.FirstOrDefault(s =>
                s.Equals(styleName, StringComparison.OrdinalIgnoreCase));
        }
        #endregion

        #region Insert Dialogs

        /// <summary>
        /// Passes the selected text to the insert dialog. On OK with a non-empty tag, wrapping
        /// elements replace the selection; everything else is inserted at the caret. Changing
        /// `Text` raises `TextChanged`, which saves the segment and refreshes the preview.
        /// </summary>
        private void OpenInsertDialog(SsmlElementType elementType)
        {
            string selectedText = txtSegmentText.SelectedText;
            using (var dlg = new frmInsertSsmlElement(elementType, selectedText))
            {
                if (dlg.ShowDialog(this) == DialogResult.OK && !string.IsNullOrEmpty(dlg.GeneratedTag))
                {
                    // If it's a wrapping element and we have selected text, replace the selection
                    if (IsWrappingElement(elementType) && !string.IsNullOrEmpty(selectedText))
                    {
                        int selStart = txtSegmentText.SelectionStart;
                        int selLen = txtSegmentText.SelectionLength;
                        // For example, in "Call NASA now" with selection start 5 and length 4,
                        // "NASA" is removed, the tag goes in at 5, and the caret lands just after
                        // the tag.
                        txtSegmentText.Text = txtSegmentText.Text.Remove(selStart, selLen).Insert(selStart, dlg.GeneratedTag);
                        txtSegmentText.SelectionStart = selStart + dlg.GeneratedTag.Length;
                    }
                    else
                    {
                        InsertAtCursor(dlg.GeneratedTag);
                    }
                }
            }
        }

        /// <summary>
        /// Only these four element types wrap selected text; the rest are inserted as standalone
        /// tags.
        /// </summary>
        private bool IsWrappingElement(SsmlElementType type)
        {
            return type == SsmlElementType.Emphasis || type == SsmlElementType.SayAs
                || type == SsmlElementType.Phoneme   || type == SsmlElementType.Sub;
        }

        /// <summary>
        /// Inserts at `SelectionStart` without removing any selection, so selected text stays and
        /// the new text goes in front of it. For example, inserting the 21-character 250 ms break
        /// at caret 5 leaves the caret at 26.
        /// </summary>
        private void InsertAtCursor(string text)
        {
            int pos = txtSegmentText.SelectionStart;
            txtSegmentText.Text = txtSegmentText.Text.Insert(pos, text);
            txtSegmentText.SelectionStart = pos + text.Length;
            // Focus returns to the text box because clicking the button had taken it.
            txtSegmentText.Focus();
        }
        #endregion

        #region Preview

        /// <summary>
        /// Regenerates the whole document from `_segments` without reading the editor, so callers
        /// save first. It then validates the result, colors the status label, and shows the length
        /// with group separators (for example, 12345 shows as "12,345" in a culture that uses
        /// commas).
        /// </summary>
        private void RefreshPreview()
        {
            string xml = SsmlGenerator.Generate(_segments);
            txtXmlPreview.Text = xml;

            var (valid, error) = SsmlGenerator.Validate(xml);
            if (valid)
            {
                lblXmlStatus.Text = "Valid SSML";
                lblXmlStatus.ForeColor = AppTheme.Success;
            }
            else
            {
                lblXmlStatus.Text = "Error: " + error;
                lblXmlStatus.ForeColor = AppTheme.Error;
            }

            lblCharCount.Text = $"Characters: {xml.Length:N0}";
        }

        #endregion

        #region Dialog Actions

        /// <summary>
        /// Free users get only the upgrade prompt. Otherwise the editor is saved and the result
        /// copied, but only when it is non-empty; unlike Insert and Close, no validation is done.
        /// </summary>
        private void btnCopyXml_Click(object sender, EventArgs e)
        {
            if (!StaticCl.isUserPro)
            {
                UtilityFn.ProFeature(
                    "Copy XML is a PRO feature.\nUpgrade to PRO to copy and use your SSML.",
                    "Copy SSML");
                return;
            }

            SaveEditorToSegment();
            string xml = SsmlGenerator.Generate(_segments);
            if (!string.IsNullOrEmpty(xml))
            {
                Clipboard.SetText(xml);
                MessageBox.Show("SSML copied to clipboard!", "Copied", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Free users get only the upgrade prompt. Invalid markup can still be used if the user
        /// confirms. `GeneratedSsml` is set only on this OK path, so callers should read it only
        /// after an OK result.
        /// </summary>
        private void btnInsertAndClose_Click(object sender, EventArgs e)
        {
            if (!StaticCl.isUserPro)
            {
                UtilityFn.ProFeature(
                    "Insert SSML is a PRO feature.\nUpgrade to PRO to use your generated SSML for text-to-speech.",
                    "Use SSML");
                return;
            }

            SaveEditorToSegment();
            string xml = SsmlGenerator.Generate(_segments);
            var (valid, error) = SsmlGenerator.Validate(xml);
            if (!valid)
            {
                var result = MessageBox.Show(
                    $"The generated SSML has an error:\n\n{error}\n\nInsert anyway?",
                    "SSML Validation Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (result != DialogResult.Yes) return;
            }

            GeneratedSsml = xml;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Leaves `GeneratedSsml` unchanged.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        #endregion

        #region Theming and Paint Events

        private void pnlHeader_Paint(object sender, PaintEventArgs e)
        {
            AppTheme.PaintGradientHeader(e, pnlHeader.ClientRectangle);
        }

        /// <summary>
        /// Draw handler shared by the owner-drawn combos. Index −1 (nothing to draw) is skipped.
        /// Selected rows use the light primary background with primary text; others use the surface
        /// color with the combo's own text color.
        /// </summary>
        private void cmbOwnerDraw_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;
            bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
            using (var b = new SolidBrush(selected ? AppTheme.PrimaryLight : AppTheme.Surface))
                e.Graphics.FillRectangle(b, e.Bounds);
            var cmb = (ComboBox)sender;
            var color = selected ? AppTheme.TextPrimary : cmb.ForeColor;
            TextRenderer.DrawText(e.Graphics, cmb.Items[e.Index].ToString(), cmb.Font, e.Bounds, color, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Called from `InitializeComponent` for each toolbar button. The control name is derived
        /// from the label with "/" and "-" removed, so "Sub/Alias" becomes "btnSubAlias" and
        /// "Say-As" becomes "btnSayAs".
        /// </summary>
        private void ConfigureToolbarButton(Button btn, string text, string tooltip, int tabIndex)
        {
            btn.FlatStyle = FlatStyle.Flat;
            btn.FlatAppearance.BorderColor = AppTheme.Border;
            btn.FlatAppearance.MouseOverBackColor = AppTheme.PrimaryLight;
            btn.Font = AppTheme.FontBody;
            btn.ForeColor = AppTheme.Primary;
            btn.Margin = new Padding(1);
            btn.Name = $"btn{text.Replace("/", "").Replace("-", "")}";
            btn.Size = new Size(62, 28);
            btn.TabIndex = tabIndex;
            btn.Text = text;
            btn.Cursor = Cursors.Hand;
            toolTip1.SetToolTip(btn, tooltip);
        }

        /// <summary>
        /// Quick-pause variant: smaller 60×24 buttons, hover color from the navigation theme, and a
        /// TabIndex of 0 on each.
        /// </summary>
        private void ConfigureQuickPauseButton(Button btn, string text, string tooltip)
        {
            btn.FlatStyle = FlatStyle.Flat;
            btn.FlatAppearance.BorderColor = AppTheme.Border;
            btn.FlatAppearance.MouseOverBackColor = AppTheme.NavHover;
            btn.Font = AppTheme.FontBody;
            btn.ForeColor = AppTheme.TextPrimary;
            btn.Margin = new Padding(2, 2, 2, 2);
            btn.Size = new Size(60, 24);
            btn.TabIndex = 0;
            btn.Text = text;
            btn.Cursor = Cursors.Hand;
            toolTip1.SetToolTip(btn, tooltip);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Owns the tooltip created in `InitializeComponent`, so disposing it in `Dispose` releases
        /// the tooltip as well.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, sets its layout and theme colors, and wires most handlers: each
        /// prosody, style, option and text control feeds `OnSegmentPropertyChanged`. Layout stays
        /// suspended while controls are added and is resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            toolTip1 = new ToolTip(components);
            pnlHeader = new Panel();
            lblTitle = new Label();
            pnlFooter = new Panel();
            btnStartFresh = new Button();
            btnCancel = new Button();
            btnCopyXml = new Button();
            btnInsertAndClose = new Button();
            splitContainer = new SplitContainer();
            pnlSegmentListHeader = new Panel();
            lblSegments = new Label();
            btnAddSegment = new Button();
            cmbTemplates = new ComboBox();
            pnlSegmentList = new Panel();
            lstSegments = new ListBox();
            pnlSegmentActions = new FlowLayoutPanel();
            btnMoveUp = new Button();
            btnMoveDown = new Button();
            btnDuplicateSegment = new Button();
            btnDeleteSegment = new Button();
            pnlSegmentEditor = new Panel();
            grpVoice = new GroupBox();
            tblVoice = new TableLayoutPanel();
            lblVoice = new Label();
            cmbVoice = new ComboBox();
            lblStyle = new Label();
            cmbStyle = new ComboBox();
            lblStyleDegree = new Label();
            nudStyleDegree = new NumericUpDown();
            grpProsody = new GroupBox();
            tblProsody = new TableLayoutPanel();
            lblRate = new Label();
            cmbRate = new ComboBox();
            txtCustomRate = new TextBox();
            lblPitch = new Label();
            cmbPitch = new ComboBox();
            txtCustomPitch = new TextBox();
            lblVolume = new Label();
            cmbVolume = new ComboBox();
            txtCustomVolume = new TextBox();
            grpOptions = new GroupBox();
            flpOptions = new FlowLayoutPanel();
            chkWrapParagraph = new CheckBox();
            chkWrapSentence = new CheckBox();
            lblLangOverride = new Label();
            cmbLangOverride = new ComboBox();
            grpText = new GroupBox();
            pnlToolbar = new FlowLayoutPanel();
            btnInsBreak = new Button();
            btnInsSilence = new Button();
            btnInsEmphasis = new Button();
            btnInsSayAs = new Button();
            btnInsPhoneme = new Button();
            btnInsSub = new Button();
            btnInsBookmark = new Button();
            btnInsAudio = new Button();
            pnlQuickPause = new FlowLayoutPanel();
            lblQuickPause = new Label();
            btnPause250 = new Button();
            btnPause500 = new Button();
            btnPause1s = new Button();
            btnPause1500 = new Button();
            btnPause3s = new Button();
            txtSegmentText = new TextBox();
            pnlPreviewHeader = new Panel();
            lblPreview = new Label();
            txtXmlPreview = new RichTextBox();
            pnlPreviewStatus = new Panel();
            lblXmlStatus = new Label();
            lblCharCount = new Label();
            pnlHeader.SuspendLayout();
            pnlFooter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            pnlSegmentListHeader.SuspendLayout();
            pnlSegmentList.SuspendLayout();
            pnlSegmentActions.SuspendLayout();
            pnlSegmentEditor.SuspendLayout();
            grpVoice.SuspendLayout();
            tblVoice.SuspendLayout();
            grpProsody.SuspendLayout();
            tblProsody.SuspendLayout();
            grpOptions.SuspendLayout();
            flpOptions.SuspendLayout();
            grpText.SuspendLayout();
            pnlToolbar.SuspendLayout();
            pnlQuickPause.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nudStyleDegree).BeginInit();
            pnlPreviewHeader.SuspendLayout();
            pnlPreviewStatus.SuspendLayout();
            SuspendLayout();
            // 
            // pnlHeader
            // 
            pnlHeader.BackColor = AppTheme.HeaderDark;
            pnlHeader.Controls.Add(lblTitle);
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Location = new Point(0, 0);
            pnlHeader.Margin = new Padding(0);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Padding = new Padding(24, 0, 24, 0);
            pnlHeader.Size = new Size(1100, 56);
            pnlHeader.TabIndex = 0;
            pnlHeader.Paint += new PaintEventHandler(pnlHeader_Paint);
            // 
            // lblTitle
            // 
            lblTitle.BackColor = Color.Transparent;
            lblTitle.Dock = DockStyle.Fill;
            lblTitle.Font = AppTheme.FontPageTitle;
            lblTitle.ForeColor = AppTheme.TextOnDark;
            lblTitle.Location = new Point(24, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(1052, 56);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "SSML Editor — Build Multi-Voice Speech with Styles, Pauses & Effects";
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pnlFooter
            // 
            pnlFooter.BackColor = AppTheme.SurfaceAlt;
            pnlFooter.Controls.Add(btnInsertAndClose);
            pnlFooter.Controls.Add(btnCopyXml);
            pnlFooter.Controls.Add(btnCancel);
            pnlFooter.Controls.Add(btnStartFresh);
            pnlFooter.Dock = DockStyle.Bottom;
            pnlFooter.Location = new Point(0, 640);
            pnlFooter.Name = "pnlFooter";
            pnlFooter.Padding = new Padding(16, 10, 16, 10);
            pnlFooter.Size = new Size(1100, 60);
            pnlFooter.TabIndex = 1;
            // 
            // btnStartFresh
            // 
            btnStartFresh.Location = new Point(16, 12);
            btnStartFresh.Margin = new Padding(0, 0, 12, 0);
            btnStartFresh.Name = "btnStartFresh";
            btnStartFresh.Size = new Size(120, 36);
            btnStartFresh.TabIndex = 0;
            btnStartFresh.Text = "Start Fresh";
            btnStartFresh.Click += new EventHandler(btnStartFresh_Click);
            toolTip1.SetToolTip(btnStartFresh, "Clear all segments and start over");
            // 
            // btnCancel
            // 
            btnCancel.Location = new Point(152, 12);
            btnCancel.Margin = new Padding(0, 0, 12, 0);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(100, 36);
            btnCancel.TabIndex = 1;
            btnCancel.Text = "Cancel";
            btnCancel.Click += new EventHandler(btnCancel_Click);
            toolTip1.SetToolTip(btnCancel, "Close without saving");
            // 
            // btnCopyXml
            // 
            btnCopyXml.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCopyXml.Location = new Point(798, 12);
            btnCopyXml.Margin = new Padding(0, 0, 12, 0);
            btnCopyXml.Name = "btnCopyXml";
            btnCopyXml.Size = new Size(120, 36);
            btnCopyXml.TabIndex = 2;
            btnCopyXml.Text = "Copy XML";
            btnCopyXml.Click += new EventHandler(btnCopyXml_Click);
            toolTip1.SetToolTip(btnCopyXml, "Copy the generated SSML to clipboard");
            // 
            // btnInsertAndClose
            // 
            btnInsertAndClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnInsertAndClose.Location = new Point(930, 12);
            btnInsertAndClose.Name = "btnInsertAndClose";
            btnInsertAndClose.Size = new Size(154, 36);
            btnInsertAndClose.TabIndex = 3;
            btnInsertAndClose.Text = "Insert SSML && Close";
            btnInsertAndClose.Click += new EventHandler(btnInsertAndClose_Click);
            toolTip1.SetToolTip(btnInsertAndClose, "Insert generated SSML into text box and close the editor");
            // 
            // splitContainer
            // 
            splitContainer.Dock = DockStyle.Fill;
            splitContainer.Location = new Point(0, 56);
            splitContainer.Name = "splitContainer";
            splitContainer.SplitterDistance = 560;
            splitContainer.SplitterWidth = 6;
            splitContainer.TabIndex = 2;
            // 
            // pnlSegmentListHeader
            // 
            pnlSegmentListHeader.BackColor = AppTheme.Surface;
            pnlSegmentListHeader.Controls.Add(cmbTemplates);
            pnlSegmentListHeader.Controls.Add(btnAddSegment);
            pnlSegmentListHeader.Controls.Add(lblSegments);
            pnlSegmentListHeader.Dock = DockStyle.Top;
            pnlSegmentListHeader.Location = new Point(0, 0);
            pnlSegmentListHeader.Name = "pnlSegmentListHeader";
            pnlSegmentListHeader.Padding = new Padding(8, 8, 8, 4);
            pnlSegmentListHeader.Size = new Size(560, 44);
            pnlSegmentListHeader.TabIndex = 0;
            // 
            // lblSegments
            // 
            lblSegments.AutoSize = true;
            lblSegments.Dock = DockStyle.Left;
            lblSegments.Font = AppTheme.FontHeading;
            lblSegments.ForeColor = AppTheme.TextPrimary;
            lblSegments.Location = new Point(8, 8);
            lblSegments.Name = "lblSegments";
            lblSegments.Size = new Size(130, 21);
            lblSegments.TabIndex = 0;
            lblSegments.Text = "Speech Segments";
            lblSegments.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnAddSegment
            // 
            btnAddSegment.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnAddSegment.Location = new Point(310, 6);
            btnAddSegment.Margin = new Padding(0, 0, 8, 0);
            btnAddSegment.Name = "btnAddSegment";
            btnAddSegment.Size = new Size(110, 32);
            btnAddSegment.TabIndex = 1;
            btnAddSegment.Text = "+ Add Segment";
            btnAddSegment.Click += new EventHandler(btnAddSegment_Click);
            toolTip1.SetToolTip(btnAddSegment, "Add a new speech segment");
            // 
            // cmbTemplates
            // 
            cmbTemplates.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cmbTemplates.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTemplates.Font = AppTheme.FontBody;
            cmbTemplates.FormattingEnabled = true;
            cmbTemplates.Location = new Point(428, 8);
            cmbTemplates.Name = "cmbTemplates";
            cmbTemplates.Size = new Size(124, 28);
            cmbTemplates.TabIndex = 2;
            cmbTemplates.SelectedIndexChanged += new EventHandler(cmbTemplates_SelectedIndexChanged);
            toolTip1.SetToolTip(cmbTemplates, "Quick templates for common audiobook and podcast segments");
            // 
            // pnlSegmentList
            // 
            pnlSegmentList.BackColor = AppTheme.Surface;
            pnlSegmentList.Controls.Add(lstSegments);
            pnlSegmentList.Controls.Add(pnlSegmentActions);
            pnlSegmentList.Dock = DockStyle.Top;
            pnlSegmentList.Location = new Point(0, 44);
            pnlSegmentList.Name = "pnlSegmentList";
            pnlSegmentList.Padding = new Padding(8, 0, 0, 4);
            pnlSegmentList.Size = new Size(560, 120);
            pnlSegmentList.TabIndex = 1;
            // 
            // lstSegments
            // 
            lstSegments.BorderStyle = BorderStyle.FixedSingle;
            lstSegments.Dock = DockStyle.Fill;
            lstSegments.Font = AppTheme.FontBody;
            lstSegments.ItemHeight = 20;
            lstSegments.Location = new Point(8, 0);
            lstSegments.Name = "lstSegments";
            lstSegments.Size = new Size(510, 116);
            lstSegments.TabIndex = 0;
            lstSegments.SelectedIndexChanged += new EventHandler(lstSegments_SelectedIndexChanged);
            toolTip1.SetToolTip(lstSegments, "Click a segment to edit it");
            // 
            // pnlSegmentActions
            // 
            pnlSegmentActions.Controls.Add(btnMoveUp);
            pnlSegmentActions.Controls.Add(btnMoveDown);
            pnlSegmentActions.Controls.Add(btnDuplicateSegment);
            pnlSegmentActions.Controls.Add(btnDeleteSegment);
            pnlSegmentActions.Dock = DockStyle.Right;
            pnlSegmentActions.FlowDirection = FlowDirection.TopDown;
            pnlSegmentActions.Location = new Point(518, 0);
            pnlSegmentActions.Margin = new Padding(0);
            pnlSegmentActions.Name = "pnlSegmentActions";
            pnlSegmentActions.Size = new Size(42, 116);
            pnlSegmentActions.TabIndex = 1;
            pnlSegmentActions.WrapContents = false;
            // 
            // btnMoveUp
            // 
            btnMoveUp.Font = AppTheme.FontBodyBold;
            btnMoveUp.FlatStyle = FlatStyle.Flat;
            btnMoveUp.FlatAppearance.BorderColor = AppTheme.Border;
            btnMoveUp.Location = new Point(1, 1);
            btnMoveUp.Margin = new Padding(1, 1, 1, 3);
            btnMoveUp.Name = "btnMoveUp";
            btnMoveUp.Size = new Size(38, 26);
            btnMoveUp.TabIndex = 0;
            btnMoveUp.Text = "▲";
            btnMoveUp.Click += new EventHandler(btnMoveUp_Click);
            toolTip1.SetToolTip(btnMoveUp, "Move segment up");
            // 
            // btnMoveDown
            // 
            btnMoveDown.Font = AppTheme.FontBodyBold;
            btnMoveDown.FlatStyle = FlatStyle.Flat;
            btnMoveDown.FlatAppearance.BorderColor = AppTheme.Border;
            btnMoveDown.Location = new Point(1, 29);
            btnMoveDown.Margin = new Padding(1, 1, 1, 3);
            btnMoveDown.Name = "btnMoveDown";
            btnMoveDown.Size = new Size(38, 26);
            btnMoveDown.TabIndex = 1;
            btnMoveDown.Text = "▼";
            btnMoveDown.Click += new EventHandler(btnMoveDown_Click);
            toolTip1.SetToolTip(btnMoveDown, "Move segment down");
            // 
            // btnDuplicateSegment
            // 
            btnDuplicateSegment.Font = AppTheme.FontBody;
            btnDuplicateSegment.FlatStyle = FlatStyle.Flat;
            btnDuplicateSegment.FlatAppearance.BorderColor = AppTheme.Border;
            btnDuplicateSegment.Location = new Point(1, 57);
            btnDuplicateSegment.Margin = new Padding(1, 1, 1, 3);
            btnDuplicateSegment.Name = "btnDuplicateSegment";
            btnDuplicateSegment.Size = new Size(38, 26);
            btnDuplicateSegment.TabIndex = 2;
            btnDuplicateSegment.Text = "⎘";
            btnDuplicateSegment.Click += new EventHandler(btnDuplicateSegment_Click);
            toolTip1.SetToolTip(btnDuplicateSegment, "Duplicate this segment");
            // 
            // btnDeleteSegment
            // 
            btnDeleteSegment.Font = AppTheme.FontBodyBold;
            btnDeleteSegment.FlatStyle = FlatStyle.Flat;
            btnDeleteSegment.ForeColor = AppTheme.Error;
            btnDeleteSegment.FlatAppearance.BorderColor = AppTheme.Error;
            btnDeleteSegment.Location = new Point(1, 85);
            btnDeleteSegment.Margin = new Padding(1, 1, 1, 3);
            btnDeleteSegment.Name = "btnDeleteSegment";
            btnDeleteSegment.Size = new Size(38, 26);
            btnDeleteSegment.TabIndex = 3;
            btnDeleteSegment.Text = "✖";
            btnDeleteSegment.Click += new EventHandler(btnDeleteSegment_Click);
            toolTip1.SetToolTip(btnDeleteSegment, "Delete this segment");
            // 
            // pnlSegmentEditor
            // 
            pnlSegmentEditor.AutoScroll = true;
            pnlSegmentEditor.BackColor = AppTheme.Background;
            pnlSegmentEditor.Dock = DockStyle.Fill;
            pnlSegmentEditor.Location = new Point(0, 164);
            pnlSegmentEditor.Name = "pnlSegmentEditor";
            pnlSegmentEditor.Padding = new Padding(8, 4, 8, 4);
            pnlSegmentEditor.Controls.Add(grpText);
            pnlSegmentEditor.Controls.Add(grpOptions);
            pnlSegmentEditor.Controls.Add(grpProsody);
            pnlSegmentEditor.Controls.Add(grpVoice);
            // 
            // grpVoice
            // 
            grpVoice.Controls.Add(tblVoice);
            grpVoice.Dock = DockStyle.Top;
            grpVoice.Font = AppTheme.FontSubheadBold;
            grpVoice.ForeColor = AppTheme.TextPrimary;
            grpVoice.Location = new Point(8, 4);
            grpVoice.Name = "grpVoice";
            grpVoice.Padding = new Padding(8, 4, 8, 4);
            grpVoice.Size = new Size(528, 95);
            grpVoice.TabIndex = 0;
            grpVoice.Text = "Voice && Style";
            // 
            // tblVoice
            // 
            tblVoice.ColumnCount = 3;
            tblVoice.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45F));
            tblVoice.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35F));
            tblVoice.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tblVoice.Controls.Add(lblVoice, 0, 0);
            tblVoice.Controls.Add(cmbVoice, 0, 1);
            tblVoice.Controls.Add(lblStyle, 1, 0);
            tblVoice.Controls.Add(cmbStyle, 1, 1);
            tblVoice.Controls.Add(lblStyleDegree, 2, 0);
            tblVoice.Controls.Add(nudStyleDegree, 2, 1);
            tblVoice.Dock = DockStyle.Fill;
            tblVoice.Location = new Point(8, 20);
            tblVoice.Name = "tblVoice";
            tblVoice.RowCount = 2;
            tblVoice.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            tblVoice.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tblVoice.Size = new Size(512, 67);
            tblVoice.TabIndex = 0;
            // 
            // lblVoice
            // 
            lblVoice.AutoSize = true;
            lblVoice.Font = AppTheme.FontBody;
            lblVoice.ForeColor = AppTheme.TextSecondary;
            lblVoice.Location = new Point(0, 0);
            lblVoice.Margin = new Padding(0);
            lblVoice.Name = "lblVoice";
            lblVoice.Size = new Size(40, 15);
            lblVoice.Text = "Voice:";
            // 
            // cmbVoice
            // 
            cmbVoice.Dock = DockStyle.Top;
            cmbVoice.DrawMode = DrawMode.OwnerDrawFixed;
            cmbVoice.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbVoice.Font = AppTheme.FontSubheading;
            cmbVoice.FormattingEnabled = true;
            cmbVoice.ItemHeight = 28;
            cmbVoice.Name = "cmbVoice";
            cmbVoice.Size = new Size(228, 36);
            cmbVoice.TabIndex = 0;
            cmbVoice.DrawItem += new DrawItemEventHandler(cmbOwnerDraw_DrawItem);
            cmbVoice.SelectedIndexChanged += new EventHandler(cmbVoice_SelectedIndexChanged);
            toolTip1.SetToolTip(cmbVoice, "Select the voice for this segment");
            // 
            // lblStyle
            // 
            lblStyle.AutoSize = true;
            lblStyle.Font = AppTheme.FontBody;
            lblStyle.ForeColor = AppTheme.TextSecondary;
            lblStyle.Location = new Point(230, 0);
            lblStyle.Margin = new Padding(0);
            lblStyle.Name = "lblStyle";
            lblStyle.Size = new Size(40, 15);
            lblStyle.Text = "Style:";
            // 
            // cmbStyle
            // 
            cmbStyle.Dock = DockStyle.Top;
            cmbStyle.DrawMode = DrawMode.OwnerDrawFixed;
            cmbStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbStyle.Font = AppTheme.FontSubheading;
            cmbStyle.FormattingEnabled = true;
            cmbStyle.ItemHeight = 28;
            cmbStyle.Name = "cmbStyle";
            cmbStyle.Size = new Size(176, 36);
            cmbStyle.TabIndex = 1;
            cmbStyle.DrawItem += new DrawItemEventHandler(cmbOwnerDraw_DrawItem);
            cmbStyle.SelectedIndexChanged += new EventHandler(cmbStyle_SelectedIndexChanged);
            toolTip1.SetToolTip(cmbStyle, "Voice speaking style (varies by voice)");
            // 
            // lblStyleDegree
            // 
            lblStyleDegree.AutoSize = true;
            lblStyleDegree.Font = AppTheme.FontBody;
            lblStyleDegree.ForeColor = AppTheme.TextSecondary;
            lblStyleDegree.Location = new Point(408, 0);
            lblStyleDegree.Margin = new Padding(0);
            lblStyleDegree.Name = "lblStyleDegree";
            lblStyleDegree.Size = new Size(60, 15);
            lblStyleDegree.Text = "Intensity:";
            // 
            // nudStyleDegree
            // 
            nudStyleDegree.DecimalPlaces = 2;
            nudStyleDegree.Dock = DockStyle.Top;
            nudStyleDegree.Font = AppTheme.FontSubheading;
            nudStyleDegree.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            nudStyleDegree.Maximum = new decimal(new int[] { 2, 0, 0, 0 });
            nudStyleDegree.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            nudStyleDegree.Name = "nudStyleDegree";
            nudStyleDegree.Size = new Size(100, 27);
            nudStyleDegree.TabIndex = 2;
            nudStyleDegree.Value = new decimal(new int[] { 1, 0, 0, 0 });
            nudStyleDegree.ValueChanged += new EventHandler(OnSegmentPropertyChanged);
            toolTip1.SetToolTip(nudStyleDegree, "Style intensity: 0.01 (subtle) to 2.00 (very strong). Default is 1.00");
            // 
            // grpProsody
            // 
            grpProsody.Controls.Add(tblProsody);
            grpProsody.Dock = DockStyle.Top;
            grpProsody.Font = AppTheme.FontSubheadBold;
            grpProsody.ForeColor = AppTheme.TextPrimary;
            grpProsody.Location = new Point(8, 99);
            grpProsody.Name = "grpProsody";
            grpProsody.Padding = new Padding(8, 4, 8, 4);
            grpProsody.Size = new Size(528, 100);
            grpProsody.TabIndex = 1;
            grpProsody.Text = "Speed, Pitch && Volume";
            // 
            // tblProsody
            // 
            tblProsody.ColumnCount = 3;
            tblProsody.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33F));
            tblProsody.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.34F));
            tblProsody.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33F));
            tblProsody.Controls.Add(lblRate, 0, 0);
            tblProsody.Controls.Add(cmbRate, 0, 1);
            tblProsody.Controls.Add(txtCustomRate, 0, 2);
            tblProsody.Controls.Add(lblPitch, 1, 0);
            tblProsody.Controls.Add(cmbPitch, 1, 1);
            tblProsody.Controls.Add(txtCustomPitch, 1, 2);
            tblProsody.Controls.Add(lblVolume, 2, 0);
            tblProsody.Controls.Add(cmbVolume, 2, 1);
            tblProsody.Controls.Add(txtCustomVolume, 2, 2);
            tblProsody.Dock = DockStyle.Fill;
            tblProsody.Location = new Point(8, 20);
            tblProsody.Name = "tblProsody";
            tblProsody.RowCount = 3;
            tblProsody.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tblProsody.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            tblProsody.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tblProsody.Size = new Size(512, 72);
            tblProsody.TabIndex = 0;
            // 
            // lblRate
            // 
            lblRate.AutoSize = true;
            lblRate.Font = AppTheme.FontBody;
            lblRate.ForeColor = AppTheme.TextSecondary;
            lblRate.Text = "Rate (Speed):";
            // 
            // cmbRate
            // 
            cmbRate.Dock = DockStyle.Top;
            cmbRate.DrawMode = DrawMode.OwnerDrawFixed;
            cmbRate.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbRate.Font = AppTheme.FontBody;
            cmbRate.FormattingEnabled = true;
            cmbRate.ItemHeight = 22;
            cmbRate.Name = "cmbRate";
            cmbRate.TabIndex = 0;
            cmbRate.DrawItem += new DrawItemEventHandler(cmbOwnerDraw_DrawItem);
            cmbRate.SelectedIndexChanged += new EventHandler(OnSegmentPropertyChanged);
            toolTip1.SetToolTip(cmbRate, "Speech speed: x-slow, slow, medium, fast, x-fast");
            // 
            // txtCustomRate
            // 
            txtCustomRate.Dock = DockStyle.Top;
            txtCustomRate.Font = AppTheme.FontBody;
            txtCustomRate.Name = "txtCustomRate";
            txtCustomRate.PlaceholderText = "Custom: +20%";
            txtCustomRate.TabIndex = 1;
            txtCustomRate.TextChanged += new EventHandler(OnSegmentPropertyChanged);
            toolTip1.SetToolTip(txtCustomRate, "Custom rate value (e.g. +20%, -10%, 50%)");
            // 
            // lblPitch
            // 
            lblPitch.AutoSize = true;
            lblPitch.Font = AppTheme.FontBody;
            lblPitch.ForeColor = AppTheme.TextSecondary;
            lblPitch.Text = "Pitch:";
            // 
            // cmbPitch
            // 
            cmbPitch.Dock = DockStyle.Top;
            cmbPitch.DrawMode = DrawMode.OwnerDrawFixed;
            cmbPitch.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbPitch.Font = AppTheme.FontBody;
            cmbPitch.FormattingEnabled = true;
            cmbPitch.ItemHeight = 22;
            cmbPitch.Name = "cmbPitch";
            cmbPitch.TabIndex = 2;
            cmbPitch.DrawItem += new DrawItemEventHandler(cmbOwnerDraw_DrawItem);
            cmbPitch.SelectedIndexChanged += new EventHandler(OnSegmentPropertyChanged);
            toolTip1.SetToolTip(cmbPitch, "Voice pitch: x-low, low, medium, high, x-high");
            // 
            // txtCustomPitch
            // 
            txtCustomPitch.Dock = DockStyle.Top;
            txtCustomPitch.Font = AppTheme.FontBody;
            txtCustomPitch.Name = "txtCustomPitch";
            txtCustomPitch.PlaceholderText = "Custom: +2st";
            txtCustomPitch.TabIndex = 3;
            txtCustomPitch.TextChanged += new EventHandler(OnSegmentPropertyChanged);
            toolTip1.SetToolTip(txtCustomPitch, "Custom pitch value (e.g. +2st, -3st, +50Hz)");
            // 
            // lblVolume
            // 
            lblVolume.AutoSize = true;
            lblVolume.Font = AppTheme.FontBody;
            lblVolume.ForeColor = AppTheme.TextSecondary;
            lblVolume.Text = "Volume:";
            // 
            // cmbVolume
            // 
            cmbVolume.Dock = DockStyle.Top;
            cmbVolume.DrawMode = DrawMode.OwnerDrawFixed;
            cmbVolume.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbVolume.Font = AppTheme.FontBody;
            cmbVolume.FormattingEnabled = true;
            cmbVolume.ItemHeight = 22;
            cmbVolume.Name = "cmbVolume";
            cmbVolume.TabIndex = 4;
            cmbVolume.DrawItem += new DrawItemEventHandler(cmbOwnerDraw_DrawItem);
            cmbVolume.SelectedIndexChanged += new EventHandler(OnSegmentPropertyChanged);
            toolTip1.SetToolTip(cmbVolume, "Volume: silent, soft, medium, loud, x-loud");
            // 
            // txtCustomVolume
            // 
            txtCustomVolume.Dock = DockStyle.Top;
            txtCustomVolume.Font = AppTheme.FontBody;
            txtCustomVolume.Name = "txtCustomVolume";
            txtCustomVolume.PlaceholderText = "Custom: 80";
            txtCustomVolume.TabIndex = 5;
            txtCustomVolume.TextChanged += new EventHandler(OnSegmentPropertyChanged);
            toolTip1.SetToolTip(txtCustomVolume, "Custom volume (0-100)");
            // 
            // grpOptions
            // 
            grpOptions.Controls.Add(flpOptions);
            grpOptions.Dock = DockStyle.Top;
            grpOptions.Font = AppTheme.FontSubheadBold;
            grpOptions.ForeColor = AppTheme.TextPrimary;
            grpOptions.Location = new Point(8, 199);
            grpOptions.Name = "grpOptions";
            grpOptions.Padding = new Padding(8, 4, 8, 4);
            grpOptions.Size = new Size(528, 55);
            grpOptions.TabIndex = 2;
            grpOptions.Text = "Structure";
            // 
            // flpOptions
            // 
            flpOptions.Controls.Add(chkWrapParagraph);
            flpOptions.Controls.Add(chkWrapSentence);
            flpOptions.Controls.Add(lblLangOverride);
            flpOptions.Controls.Add(cmbLangOverride);
            flpOptions.Dock = DockStyle.Fill;
            flpOptions.Location = new Point(8, 20);
            flpOptions.Name = "flpOptions";
            flpOptions.Size = new Size(512, 27);
            flpOptions.TabIndex = 0;
            // 
            // chkWrapParagraph
            // 
            chkWrapParagraph.AutoSize = true;
            chkWrapParagraph.Font = AppTheme.FontBody;
            chkWrapParagraph.Location = new Point(3, 3);
            chkWrapParagraph.Name = "chkWrapParagraph";
            chkWrapParagraph.Size = new Size(100, 19);
            chkWrapParagraph.TabIndex = 0;
            chkWrapParagraph.Text = "Paragraph <p>";
            chkWrapParagraph.CheckedChanged += new EventHandler(OnSegmentPropertyChanged);
            toolTip1.SetToolTip(chkWrapParagraph, "Wrap this segment text in a paragraph tag for natural pausing");
            // 
            // chkWrapSentence
            // 
            chkWrapSentence.AutoSize = true;
            chkWrapSentence.Font = AppTheme.FontBody;
            chkWrapSentence.Location = new Point(109, 3);
            chkWrapSentence.Name = "chkWrapSentence";
            chkWrapSentence.Size = new Size(100, 19);
            chkWrapSentence.TabIndex = 1;
            chkWrapSentence.Text = "Sentence <s>";
            chkWrapSentence.CheckedChanged += new EventHandler(OnSegmentPropertyChanged);
            toolTip1.SetToolTip(chkWrapSentence, "Wrap this segment text in a sentence tag");
            // 
            // lblLangOverride
            // 
            lblLangOverride.AutoSize = true;
            lblLangOverride.Font = AppTheme.FontBody;
            lblLangOverride.ForeColor = AppTheme.TextSecondary;
            lblLangOverride.Location = new Point(218, 5);
            lblLangOverride.Margin = new Padding(6, 5, 0, 0);
            lblLangOverride.Name = "lblLangOverride";
            lblLangOverride.Size = new Size(60, 15);
            lblLangOverride.Text = "Language:";
            // 
            // cmbLangOverride
            // 
            cmbLangOverride.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbLangOverride.Font = AppTheme.FontBody;
            cmbLangOverride.FormattingEnabled = true;
            cmbLangOverride.Location = new Point(284, 1);
            cmbLangOverride.Name = "cmbLangOverride";
            cmbLangOverride.Size = new Size(140, 23);
            cmbLangOverride.TabIndex = 2;
            cmbLangOverride.SelectedIndexChanged += new EventHandler(OnSegmentPropertyChanged);
            toolTip1.SetToolTip(cmbLangOverride, "Override the language for this segment (optional)");
            // 
            // grpText
            // 
            grpText.Controls.Add(txtSegmentText);
            grpText.Controls.Add(pnlQuickPause);
            grpText.Controls.Add(pnlToolbar);
            grpText.Dock = DockStyle.Fill;
            grpText.Font = AppTheme.FontSubheadBold;
            grpText.ForeColor = AppTheme.TextPrimary;
            grpText.Location = new Point(8, 254);
            grpText.Name = "grpText";
            grpText.Padding = new Padding(8, 4, 8, 4);
            grpText.Size = new Size(528, 220);
            grpText.TabIndex = 3;
            grpText.Text = "Speech Text";
            // 
            // pnlToolbar
            // 
            pnlToolbar.BackColor = AppTheme.SurfaceAlt;
            pnlToolbar.Controls.Add(btnInsBreak);
            pnlToolbar.Controls.Add(btnInsSilence);
            pnlToolbar.Controls.Add(btnInsEmphasis);
            pnlToolbar.Controls.Add(btnInsSayAs);
            pnlToolbar.Controls.Add(btnInsPhoneme);
            pnlToolbar.Controls.Add(btnInsSub);
            pnlToolbar.Controls.Add(btnInsBookmark);
            pnlToolbar.Controls.Add(btnInsAudio);
            pnlToolbar.Dock = DockStyle.Top;
            pnlToolbar.Location = new Point(8, 20);
            pnlToolbar.Name = "pnlToolbar";
            pnlToolbar.Padding = new Padding(2, 2, 2, 2);
            pnlToolbar.Size = new Size(512, 34);
            pnlToolbar.TabIndex = 0;
            ConfigureToolbarButton(btnInsBreak, "Pause", "Insert a pause/break tag", 0);
            ConfigureToolbarButton(btnInsSilence, "Silence", "Insert silence at specific position", 1);
            ConfigureToolbarButton(btnInsEmphasis, "Emphasis", "Wrap selected text with emphasis", 2);
            ConfigureToolbarButton(btnInsSayAs, "Say-As", "Control pronunciation (numbers, dates, etc)", 3);
            ConfigureToolbarButton(btnInsPhoneme, "Phoneme", "Specify exact pronunciation", 4);
            ConfigureToolbarButton(btnInsSub, "Sub/Alias", "Replace abbreviation with spoken text", 5);
            ConfigureToolbarButton(btnInsBookmark, "Bookmark", "Insert a position marker", 6);
            ConfigureToolbarButton(btnInsAudio, "Audio", "Insert an audio file by URL", 7);
            // 
            // pnlQuickPause
            // 
            pnlQuickPause.BackColor = AppTheme.Background;
            pnlQuickPause.Controls.Add(lblQuickPause);
            pnlQuickPause.Controls.Add(btnPause250);
            pnlQuickPause.Controls.Add(btnPause500);
            pnlQuickPause.Controls.Add(btnPause1s);
            pnlQuickPause.Controls.Add(btnPause1500);
            pnlQuickPause.Controls.Add(btnPause3s);
            pnlQuickPause.Dock = DockStyle.Top;
            pnlQuickPause.Location = new Point(8, 54);
            pnlQuickPause.Name = "pnlQuickPause";
            pnlQuickPause.Padding = new Padding(2, 2, 2, 2);
            pnlQuickPause.Size = new Size(512, 30);
            pnlQuickPause.TabIndex = 1;
            // 
            // lblQuickPause
            // 
            lblQuickPause.AutoSize = true;
            lblQuickPause.Font = AppTheme.FontBody;
            lblQuickPause.ForeColor = AppTheme.TextSecondary;
            lblQuickPause.Location = new Point(4, 6);
            lblQuickPause.Margin = new Padding(2, 4, 2, 0);
            lblQuickPause.Name = "lblQuickPause";
            lblQuickPause.Size = new Size(70, 15);
            lblQuickPause.Text = "Quick Pause:";
            ConfigureQuickPauseButton(btnPause250, "250ms", "Short pause (250 milliseconds)");
            ConfigureQuickPauseButton(btnPause500, "500ms", "Medium pause (half second)");
            ConfigureQuickPauseButton(btnPause1s, "1s", "Long pause (1 second)");
            ConfigureQuickPauseButton(btnPause1500, "1.5s", "Paragraph pause (1.5 seconds)");
            ConfigureQuickPauseButton(btnPause3s, "3s", "Chapter break (3 seconds)");
            // 
            // txtSegmentText
            // 
            txtSegmentText.AcceptsReturn = true;
            txtSegmentText.Dock = DockStyle.Fill;
            txtSegmentText.Font = AppTheme.FontSubheading;
            txtSegmentText.ForeColor = AppTheme.TextPrimary;
            txtSegmentText.Location = new Point(8, 84);
            txtSegmentText.Multiline = true;
            txtSegmentText.Name = "txtSegmentText";
            txtSegmentText.ScrollBars = ScrollBars.Vertical;
            txtSegmentText.Size = new Size(512, 132);
            txtSegmentText.TabIndex = 2;
            txtSegmentText.TextChanged += new EventHandler(OnSegmentPropertyChanged);
            toolTip1.SetToolTip(txtSegmentText, "Enter speech text. Use the toolbar above to insert pauses, emphasis, and other effects.");
            // 
            // splitContainer.Panel1
            // 
            splitContainer.Panel1.Controls.Add(pnlSegmentEditor);
            splitContainer.Panel1.Controls.Add(pnlSegmentList);
            splitContainer.Panel1.Controls.Add(pnlSegmentListHeader);
            // 
            // pnlPreviewHeader
            // 
            pnlPreviewHeader.BackColor = AppTheme.Surface;
            pnlPreviewHeader.Controls.Add(lblPreview);
            pnlPreviewHeader.Dock = DockStyle.Top;
            pnlPreviewHeader.Location = new Point(0, 0);
            pnlPreviewHeader.Name = "pnlPreviewHeader";
            pnlPreviewHeader.Padding = new Padding(8, 10, 8, 4);
            pnlPreviewHeader.Size = new Size(530, 40);
            pnlPreviewHeader.TabIndex = 0;
            // 
            // lblPreview
            // 
            lblPreview.AutoSize = true;
            lblPreview.Dock = DockStyle.Left;
            lblPreview.Font = AppTheme.FontHeading;
            lblPreview.ForeColor = AppTheme.TextPrimary;
            lblPreview.Location = new Point(8, 10);
            lblPreview.Name = "lblPreview";
            lblPreview.Size = new Size(130, 21);
            lblPreview.Text = "Generated SSML";
            lblPreview.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // txtXmlPreview
            // 
            txtXmlPreview.BackColor = AppTheme.Background;
            txtXmlPreview.BorderStyle = BorderStyle.FixedSingle;
            txtXmlPreview.Dock = DockStyle.Fill;
            txtXmlPreview.Font = new Font("Consolas", 9.5F);
            txtXmlPreview.ForeColor = AppTheme.TextPrimary;
            txtXmlPreview.Location = new Point(0, 40);
            txtXmlPreview.Name = "txtXmlPreview";
            txtXmlPreview.ReadOnly = true;
            txtXmlPreview.ScrollBars = RichTextBoxScrollBars.Both;
            txtXmlPreview.Size = new Size(530, 514);
            txtXmlPreview.TabIndex = 1;
            txtXmlPreview.Text = "";
            txtXmlPreview.WordWrap = false;
            // 
            // pnlPreviewStatus
            // 
            pnlPreviewStatus.BackColor = AppTheme.SurfaceAlt;
            pnlPreviewStatus.Controls.Add(lblCharCount);
            pnlPreviewStatus.Controls.Add(lblXmlStatus);
            pnlPreviewStatus.Dock = DockStyle.Bottom;
            pnlPreviewStatus.Location = new Point(0, 554);
            pnlPreviewStatus.Name = "pnlPreviewStatus";
            pnlPreviewStatus.Padding = new Padding(8, 4, 8, 4);
            pnlPreviewStatus.Size = new Size(530, 30);
            pnlPreviewStatus.TabIndex = 2;
            // 
            // lblXmlStatus
            // 
            lblXmlStatus.AutoSize = true;
            lblXmlStatus.Dock = DockStyle.Left;
            lblXmlStatus.Font = AppTheme.FontBody;
            lblXmlStatus.ForeColor = AppTheme.Success;
            lblXmlStatus.Location = new Point(8, 4);
            lblXmlStatus.Name = "lblXmlStatus";
            lblXmlStatus.Size = new Size(70, 15);
            lblXmlStatus.Text = "Valid SSML";
            lblXmlStatus.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblCharCount
            // 
            lblCharCount.AutoSize = true;
            lblCharCount.Dock = DockStyle.Right;
            lblCharCount.Font = AppTheme.FontBody;
            lblCharCount.ForeColor = AppTheme.TextSecondary;
            lblCharCount.Location = new Point(440, 4);
            lblCharCount.Name = "lblCharCount";
            lblCharCount.Size = new Size(80, 15);
            lblCharCount.Text = "Characters: 0";
            lblCharCount.TextAlign = ContentAlignment.MiddleRight;
            // 
            // splitContainer.Panel2
            // 
            splitContainer.Panel2.Controls.Add(txtXmlPreview);
            splitContainer.Panel2.Controls.Add(pnlPreviewHeader);
            splitContainer.Panel2.Controls.Add(pnlPreviewStatus);
            // 
            // frmSsmlEditor
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = AppTheme.Background;
            ClientSize = new Size(1100, 700);
            Controls.Add(splitContainer);
            Controls.Add(pnlHeader);
            Controls.Add(pnlFooter);
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox = true;
            MinimizeBox = false;
            Name = "frmSsmlEditor";
            StartPosition = FormStartPosition.CenterParent;
            Text = "SSML Editor — GalsaRex";
            Load += new EventHandler(frmSsmlEditor_Load);
            pnlHeader.ResumeLayout(false);
            pnlFooter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)nudStyleDegree).EndInit();
            tblVoice.ResumeLayout(false);
            tblVoice.PerformLayout();
            grpVoice.ResumeLayout(false);
            tblProsody.ResumeLayout(false);
            tblProsody.PerformLayout();
            grpProsody.ResumeLayout(false);
            flpOptions.ResumeLayout(false);
            flpOptions.PerformLayout();
            grpOptions.ResumeLayout(false);
            pnlToolbar.ResumeLayout(false);
            pnlQuickPause.ResumeLayout(false);
            pnlQuickPause.PerformLayout();
            grpText.ResumeLayout(false);
            grpText.PerformLayout();
            pnlSegmentEditor.ResumeLayout(false);
            pnlSegmentActions.ResumeLayout(false);
            pnlSegmentList.ResumeLayout(false);
            pnlSegmentListHeader.ResumeLayout(false);
            pnlSegmentListHeader.PerformLayout();
            pnlPreviewHeader.ResumeLayout(false);
            pnlPreviewHeader.PerformLayout();
            pnlPreviewStatus.ResumeLayout(false);
            pnlPreviewStatus.PerformLayout();
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer).EndInit();
            splitContainer.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Every control field below is assigned in `InitializeComponent`, which the constructor
        /// runs before any handler can touch them.
        /// </summary>
        private ToolTip toolTip1;
        private Panel pnlHeader;
        private Label lblTitle;
        private Panel pnlFooter;
        private Button btnStartFresh;
        private Button btnCancel;
        private Button btnCopyXml;
        private Button btnInsertAndClose;
        private SplitContainer splitContainer;
        private Panel pnlSegmentListHeader;
        private Label lblSegments;
        private Button btnAddSegment;
        private ComboBox cmbTemplates;
        private Panel pnlSegmentList;
        private ListBox lstSegments;
        private FlowLayoutPanel pnlSegmentActions;
        private Button btnMoveUp;
        private Button btnMoveDown;
        private Button btnDuplicateSegment;
        private Button btnDeleteSegment;
        private Panel pnlSegmentEditor;
        private GroupBox grpVoice;
        private TableLayoutPanel tblVoice;
        private Label lblVoice;
        private ComboBox cmbVoice;
        private Label lblStyle;
        private ComboBox cmbStyle;
        private Label lblStyleDegree;
        private NumericUpDown nudStyleDegree;
        private GroupBox grpProsody;
        private TableLayoutPanel tblProsody;
        private Label lblRate;
        private ComboBox cmbRate;
        private TextBox txtCustomRate;
        private Label lblPitch;
        private ComboBox cmbPitch;
        private TextBox txtCustomPitch;
        private Label lblVolume;
        private ComboBox cmbVolume;
        private TextBox txtCustomVolume;
        private GroupBox grpOptions;
        private FlowLayoutPanel flpOptions;
        private CheckBox chkWrapParagraph;
        private CheckBox chkWrapSentence;
        private Label lblLangOverride;
        private ComboBox cmbLangOverride;
        private GroupBox grpText;
        private FlowLayoutPanel pnlToolbar;
        private Button btnInsBreak;
        private Button btnInsSilence;
        private Button btnInsEmphasis;
        private Button btnInsSayAs;
        private Button btnInsPhoneme;
        private Button btnInsSub;
        private Button btnInsBookmark;
        private Button btnInsAudio;
        private FlowLayoutPanel pnlQuickPause;
        private Label lblQuickPause;
        private Button btnPause250;
        private Button btnPause500;
        private Button btnPause1s;
        private Button btnPause1500;
        private Button btnPause3s;
        private TextBox txtSegmentText;
        private Panel pnlPreviewHeader;
        private Label lblPreview;
        private RichTextBox txtXmlPreview;
        private Panel pnlPreviewStatus;
        private Label lblXmlStatus;
        private Label lblCharCount;

        #endregion
    }
}
