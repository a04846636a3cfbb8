/*
 * Shows a modal dialog that collects the settings for one SSML element and turns them into a tag
 * string. The element type passed to the constructor picks which of two input groups (A and B)
 * appear, what they are labelled and what choices or defaults they hold. Once the window loads,
 * every edit rebuilds the tag in a live preview. Pressing Insert builds it again, this time with
 * warning boxes for missing required input. Only a non-empty result is stored in GeneratedTag and
 * closes the dialog with DialogResult true.
 */
using System;
using System.Windows;

namespace TextToSpeech.Wpf.Windows
{
    /// <summary>
    /// Dialog for inserting a single SSML element. Configures its UI based on
    /// <see cref="SsmlElementType"/>: the labels, ComboBox items, and input
    /// field(s) are all set dynamically. On insert, builds the SSML tag and
    /// exposes it via <see cref="GeneratedTag"/>.
    ///
    /// Tip: when the user has text selected and the chosen element wraps
    /// content (<c>phoneme</c>, <c>say-as</c>, <c>emphasis</c>, <c>sub</c>),
    /// we use that text as the inner content automatically.
    /// </summary>
    public partial class InsertSsmlElementWindow : Window
    {
        /// <summary>
        /// Stays empty until Insert produces a non-empty tag; it is set before DialogResult becomes
        /// true, so it holds the final tag whenever the dialog reports success.
        /// </summary>
        public string GeneratedTag { get; private set; } = "";

        /// <summary>
        /// Drives both the layout chosen in Configure and the builder chosen in TryBuildTag, so
        /// each builder reads the same controls its Configure method set up.
        /// </summary>
        private readonly SsmlElementType _elementType;
        /// <summary>
        /// Text highlighted when the dialog opened; the wrapping elements use it as their inner
        /// content.
        /// </summary>
        private readonly string _selectedText;

        public InsertSsmlElementWindow(SsmlElementType elementType, string selectedText = "")
        {
            InitializeComponent();
            _elementType = elementType;
            // A null selection is stored as an empty string, so the later IsNullOrEmpty checks and
            // TextOrSelection treat both cases the same way.
            _selectedText = selectedText ?? "";
        }

        /// <summary>
        /// The live-preview handlers are wired after Configure, so setting the default values does
        /// not fire them; the final call renders the first preview from those defaults.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ShowSelectedPreviewIfWrapping();
            Configure();
            WireLivePreview();
            UpdatePreviewTag();
        }

        private void ShowSelectedPreviewIfWrapping()
        {
            // Only these four elements enclose content; for any other type the selected-text panel
            // is left untouched.
            bool wraps = _elementType == SsmlElementType.Phoneme ||
                         _elementType == SsmlElementType.SayAs ||
                         _elementType == SsmlElementType.Emphasis ||
                         _elementType == SsmlElementType.Sub;
            if (wraps && !string.IsNullOrEmpty(_selectedText))
            {
                // Long selections are cut for display only: a 250-character selection shows its
                // first 200 characters plus an ellipsis, while the tag still uses the full text.
                string preview = _selectedText.Length > 200 ? _selectedText.Substring(0, 200) + "…" : _selectedText;
                LblSelectedPreview.Text = "\"" + preview + "\"";
                PnlSelectedPreview.Visibility = Visibility.Visible;
            }
        }

        private void WireLivePreview()
        {
            // Update the final-tag preview whenever any input changes.
            TxtFieldA.TextChanged        += (_, _) => UpdatePreviewTag();
            TxtFieldB.TextChanged        += (_, _) => UpdatePreviewTag();
            CmbFieldA.SelectionChanged   += (_, _) => UpdatePreviewTag();
            CmbFieldB.SelectionChanged   += (_, _) => UpdatePreviewTag();
        }

        private void Configure()
        {
            // There is no default branch, so a type outside these eight configures nothing, and
            // TryBuildTag returns an empty string for it.
            switch (_elementType)
            {
                case SsmlElementType.Break:        ConfigureBreak();    break;
                case SsmlElementType.Silence:      ConfigureSilence();  break;
                case SsmlElementType.Emphasis:     ConfigureEmphasis(); break;
                case SsmlElementType.SayAs:        ConfigureSayAs();    break;
                case SsmlElementType.Phoneme:      ConfigurePhoneme();  break;
                case SsmlElementType.Sub:          ConfigureSub();      break;
                case SsmlElementType.Bookmark:     ConfigureBookmark(); break;
                case SsmlElementType.Audio:        ConfigureAudio();    break;
            }
        }

        /// <summary>Show group A with a label; combo OR text per arg.</summary>
        private void SetGroupA(string label, object[] comboItems, string defaultText, string hint)
        {
            GroupA.Visibility = Visibility.Visible;
            LblFieldA.Text    = label;
            LblHintA.Text     = hint;
            // Passing combo items shows the combo box and ignores defaultText; passing null shows
            // the text box filled with defaultText, or an empty string if that is null.
            if (comboItems != null)
            {
                CmbFieldA.Visibility = Visibility.Visible;
                TxtFieldA.Visibility = Visibility.Collapsed;
                CmbFieldA.Items.Clear();
                foreach (var item in comboItems) CmbFieldA.Items.Add(item);
                // Selecting the first item means the builders normally find a SelectedItem; their
                // fallbacks apply only if the list was empty.
                if (CmbFieldA.Items.Count > 0) CmbFieldA.SelectedIndex = 0;
            }
            else
            {
                CmbFieldA.Visibility = Visibility.Collapsed;
                TxtFieldA.Visibility = Visibility.Visible;
                TxtFieldA.Text       = defaultText ?? "";
            }
        }

        /// <summary>
        /// Mirrors SetGroupA for the B controls; group B becomes visible only through this call.
        /// </summary>
        private void SetGroupB(string label, object[] comboItems, string defaultText, string hint)
        {
            GroupB.Visibility = Visibility.Visible;
            LblFieldB.Text    = label;
            LblHintB.Text     = hint;
            if (comboItems != null)
            {
                CmbFieldB.Visibility = Visibility.Visible;
                TxtFieldB.Visibility = Visibility.Collapsed;
                CmbFieldB.Items.Clear();
                foreach (var item in comboItems) CmbFieldB.Items.Add(item);
                if (CmbFieldB.Items.Count > 0) CmbFieldB.SelectedIndex = 0;
            }
            else
            {
                CmbFieldB.Visibility = Visibility.Collapsed;
                TxtFieldB.Visibility = Visibility.Visible;
                TxtFieldB.Text       = defaultText ?? "";
            }
        }

        // ─── Per-type configuration ─────────────────────────────────────

        private void ConfigureBreak()
        {
            LblTitle.Text       = "Insert pause / break";
            LblDescription.Text = "Add a pause between words or sentences. You can pick a named strength OR an exact duration.";
            // The first entry is a placeholder rather than a strength; BuildBreakTag compares
            // against this exact string, so the two must stay identical.
            SetGroupA("Strength", new object[] { "(use exact time instead)", "x-weak", "weak", "medium", "strong", "x-strong" },
                      null, "How long the pause feels relative to natural speech. Pick the first option to use the Time field below.");
            SetGroupB("Time (e.g. 500ms, 1s, 50s)", null, "500ms",
                      "Only used when Strength is set to \"(use exact time instead)\". Accepts \"500ms\" or \"1s\" style values — any length works: Azure caps one break at 5s, so longer times are automatically split into chained 5s breaks.");
        }

        private void ConfigureSilence()
        {
            LblTitle.Text       = "Insert silence";
            LblDescription.Text = "Force silence at specific positions in speech — sentence boundaries, before/after the speech, etc.";
            SetGroupA("Type", new object[] { "Sentenceboundary", "Leading", "Leading-exact", "Tailing", "Tailing-exact", "Comma-exact" },
                      null, "Where the silence is applied. \"Leading\" = before this segment starts; \"Tailing\" = after it ends; \"-exact\" variants ignore Azure's auto-trim.");
            SetGroupB("Duration (e.g. 200ms, 1s)", null, "200ms",
                      "How long the silence lasts.");
        }

        private void ConfigureEmphasis()
        {
            LblTitle.Text       = "Add emphasis";
            LblDescription.Text = "Stress (or under-stress) a word or phrase. Tip: select your text first so we wrap it automatically.";
            SetGroupA("Level", new object[] { "moderate", "strong", "reduced" },
                      null, "\"moderate\" = subtle stress, \"strong\" = clear emphasis, \"reduced\" = de-emphasised / quieter than normal.");
        }

        private void ConfigureSayAs()
        {
            LblTitle.Text       = "Say-as (interpret text)";
            LblDescription.Text = "Tell the voice how to read selected text — as a number, date, telephone, spelling, etc.";
            SetGroupA("Interpret as", new object[] {
                          "cardinal", "ordinal", "characters", "spell-out", "date",
                          "time", "telephone", "address", "fraction", "digits"
                      },
                      null, "Common: \"date\" for dates, \"telephone\" for phone numbers, \"spell-out\" reads letter-by-letter (e.g. NASA).");
            SetGroupB("Date format", new object[] { "mdy", "dmy", "ymd", "md", "dm", "ym", "my", "d", "m", "y" },
                      null, "Only used when Interpret-as is \"date\". m=month, d=day, y=year.");
            // This overrides the visibility that SetGroupB just set, because the first
            // Interpret-as item is "cardinal" and not "date".
            GroupB.Visibility = Visibility.Collapsed; // hidden by default, shown only for "date"
            // This extra handler runs alongside the preview handler and toggles group B on every
            // later selection change. The builder separately ignores the date format unless "date"
            // is chosen.
            CmbFieldA.SelectionChanged += (_, _) =>
            {
                bool isDate = (CmbFieldA.SelectedItem?.ToString() ?? "") == "date";
                GroupB.Visibility = isDate ? Visibility.Visible : Visibility.Collapsed;
            };
        }

        private void ConfigurePhoneme()
        {
            LblTitle.Text       = "Phoneme — exact pronunciation";
            LblDescription.Text = "Force a specific pronunciation using a phonetic alphabet. Select the word first so we wrap it.";
            SetGroupA("Alphabet", new object[] { "ipa", "sapi", "ups" },
                      null, "IPA = International Phonetic Alphabet (most universal). Pick the alphabet whose strings you'll provide below.");
            // The empty default means a fresh Phoneme dialog fails validation until the user types
            // a phonetic string.
            SetGroupB("Phonetic string (ph)", null, "",
                      "The pronunciation in the chosen alphabet. Example (IPA): tə'meɪtoʊ");
        }

        private void ConfigureSub()
        {
            LblTitle.Text       = "Substitution";
            LblDescription.Text = "Replace an abbreviation with its spoken form. Useful for things like \"W3C\" → \"World Wide Web Consortium\".";
            SetGroupA("Alias (spoken text)", null, "",
                      "What the voice will actually say in place of the selected text.");
        }

        private void ConfigureBookmark()
        {
            LblTitle.Text       = "Bookmark";
            LblDescription.Text = "Insert a named marker into the audio stream — useful for syncing with subtitles or external timing.";
            SetGroupA("Bookmark name", null, "mark1",
                      "Any unique name. Bookmarks don't change how the speech sounds — they're just timestamps you can pick up downstream.");
        }

        private void ConfigureAudio()
        {
            LblTitle.Text       = "Insert audio file";
            LblDescription.Text = "Play an external audio file (URL) as part of the speech. The URL must be reachable by Azure.";
            // BuildAudioTag treats this exact default the same as an empty field, so an untouched
            // URL box is rejected.
            SetGroupA("Audio URL", null, "https://",
                      "Public HTTPS URL pointing at a wav / mp3 / etc. file Azure can fetch.");
        }

        // ─── Tag builder + preview ──────────────────────────────────────

        private void UpdatePreviewTag()
        {
            // Silent mode stops the builders from showing message boxes while the user types. Any
            // exception simply blanks the preview instead of reaching the event handler.
            try { LblPreviewTag.Text = TryBuildTag(silent: true); }
            catch { LblPreviewTag.Text = ""; }
        }

        /// <summary>
        /// Reads the configured inputs and produces the SSML tag string.
        /// Returns empty string if any required input is missing; unless
        /// <paramref name="silent"/> is set, a "fill in X" prompt is shown first.
        /// </summary>
        private string TryBuildTag(bool silent)
        {
            // Only the Phoneme, Sub and Audio builders can fail validation, so only they receive
            // the silent flag; the rest always return a tag by falling back to defaults.
            return _elementType switch
            {
                SsmlElementType.Break    => BuildBreakTag(),
                SsmlElementType.Silence  => BuildSilenceTag(),
                SsmlElementType.Emphasis => BuildEmphasisTag(),
                SsmlElementType.SayAs    => BuildSayAsTag(),
                SsmlElementType.Phoneme  => BuildPhonemeTag(silent),
                SsmlElementType.Sub      => BuildSubTag(silent),
                SsmlElementType.Bookmark => BuildBookmarkTag(),
                SsmlElementType.Audio    => BuildAudioTag(silent),
                _ => ""
            };
        }

        /// <summary>If the user had text highlighted, return it as the inner content.
        /// Otherwise return the supplied placeholder so the tag still reads sensibly.</summary>
        private string TextOrSelection(string fallback) =>
            string.IsNullOrEmpty(_selectedText) ? fallback : _selectedText;

        /// <summary>
        /// Picks between a timed break and a named-strength break. Example: with the placeholder
        /// selected and "12s" typed, the result comes from SsmlGenerator.BuildBreakChain("12s"), or
        /// from a single &lt;break time="12s"/&gt; if that returns null. An empty strength occurs
        /// only when nothing is selected and is handled like the placeholder.
        /// </summary>
        private string BuildBreakTag()
        {
            string strength = CmbFieldA.SelectedItem?.ToString() ?? "";
            string exact    = TxtFieldB.Text.Trim();
            // Use time when the user explicitly chose the "(use exact time instead)" option.
            if (!string.IsNullOrEmpty(exact) && (strength == "(use exact time instead)" || string.IsNullOrEmpty(strength)))
                    return SsmlGenerator.BuildBreakChain(exact) ?? $"<break time=\"{EscapeAttr(exact)}\"/>";
                // Any real strength wins even when a time is typed. For example, "strong" with
                // "500ms" gives <break strength="strong"/>.
                if (strength != "(use exact time instead)" && !string.IsNullOrEmpty(strength))
                    return $"<break strength=\"{EscapeAttr(strength)}\"/>";
                // Reached when the placeholder is selected but the time field is blank or only
                // whitespace.
                return "<break time=\"500ms\"/>"; // safe default
        }

        private string BuildSilenceTag()
        {
            // The silence type falls back to "Sentenceboundary" only when nothing is selected. For
            // example, "Leading" with "300ms" gives <mstts:silence type="Leading" value="300ms"/>.
            string type = CmbFieldA.SelectedItem?.ToString() ?? "Sentenceboundary";
            string time = TxtFieldB.Text.Trim();
            // A blank duration falls back to the same "200ms" that ConfigureSilence puts in the
            // field.
            if (string.IsNullOrEmpty(time)) time = "200ms";
            return $"<mstts:silence type=\"{EscapeAttr(type)}\" value=\"{EscapeAttr(time)}\"/>";
        }

        private string BuildEmphasisTag()
        {
            string level = CmbFieldA.SelectedItem?.ToString() ?? "moderate";
            // The inner text is escaped as element content, so a selection such as a<b becomes
            // a&lt;b inside the tag.
            string inner = TextOrSelection("[your text]");
            return $"<emphasis level=\"{EscapeAttr(level)}\">{EscapeXml(inner)}</emphasis>";
        }

        private string BuildSayAsTag()
        {
            string interpretAs = CmbFieldA.SelectedItem?.ToString() ?? "cardinal";
            string inner = TextOrSelection("[your text]");
            string fmt  = "";
            // The format attribute is added only for "date" and only when a format is selected.
            // For example, "date" with "dmy" gives <say-as interpret-as="date"
            // format="dmy">…</say-as>.
            if (interpretAs == "date" && CmbFieldB.SelectedItem is { } dateFormat)
                fmt = $" format=\"{EscapeAttr(dateFormat.ToString())}\"";
            return $"<say-as interpret-as=\"{EscapeAttr(interpretAs)}\"{fmt}>{EscapeXml(inner)}</say-as>";
        }

        private string BuildPhonemeTag(bool silent)
        {
            string alpha = CmbFieldA.SelectedItem?.ToString() ?? "ipa";
            string ph    = TxtFieldB.Text.Trim();
            string inner = TextOrSelection("[your text]");
            // The alphabet always has a value, but the ph attribute is required. Without it, the
            // preview shows nothing and Insert warns and returns an empty string.
            if (string.IsNullOrEmpty(ph))
            {
                if (silent) return "";
                MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_EnterPhonetic"), TextToSpeech.Wpf.Localization.L.Get("Msg_MissingField"),
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return "";
            }
            return $"<phoneme alphabet=\"{EscapeAttr(alpha)}\" ph=\"{EscapeAttr(ph)}\">{EscapeXml(inner)}</phoneme>";
        }

        private string BuildSubTag(bool silent)
        {
            string alias = TxtFieldA.Text.Trim();
            string inner = TextOrSelection("[abbreviation]");
            // The alias is required; the inner text falls back to "[abbreviation]" when nothing
            // was selected.
            if (string.IsNullOrEmpty(alias))
            {
                if (silent) return "";
                MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_EnterAlias"), TextToSpeech.Wpf.Localization.L.Get("Msg_MissingField"),
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return "";
            }
            return $"<sub alias=\"{EscapeAttr(alias)}\">{EscapeXml(inner)}</sub>";
        }

        private string BuildBookmarkTag()
        {
            string name = TxtFieldA.Text.Trim();
            // A blank name falls back to the same "mark1" that ConfigureBookmark puts in the
            // field, so this builder never fails.
            if (string.IsNullOrEmpty(name)) name = "mark1";
            return $"<bookmark mark=\"{EscapeAttr(name)}\"/>";
        }

        private string BuildAudioTag(bool silent)
        {
            string url = TxtFieldA.Text.Trim();
            if (string.IsNullOrEmpty(url) || url == "https://")
            {
                if (silent) return "";
                MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_EnterAudioUrl"), TextToSpeech.Wpf.Localization.L.Get("Msg_MissingField"),
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return "";
            }
            return $"<audio src=\"{EscapeAttr(url)}\"/>";
        }

        /// <summary>
        /// The ampersand is replaced first so that the entities added by the later replacements are
        /// not escaped a second time. For example, a"b&amp;c becomes a&amp;quot;b&amp;amp;c.
        /// </summary>
        private static string EscapeAttr(string value) =>
            value.Replace("&", "&amp;").Replace("\"", "&quot;").Replace("<", "&lt;").Replace(">", "&gt;");
        /// <summary>
        /// SecurityElement.Escape returns null for null input; the coalesce turns that into an
        /// empty string so the interpolated tag never contains a null.
        /// </summary>
        private static string EscapeXml(string value) =>
            System.Security.SecurityElement.Escape(value) ?? "";

        private void BtnInsert_Click(object sender, RoutedEventArgs e)
        {
            // Builds with warnings enabled; an empty result leaves the dialog open with
            // GeneratedTag empty so the user can fix the field.
            GeneratedTag = TryBuildTag(silent: false);
            if (string.IsNullOrEmpty(GeneratedTag)) return; // validation already showed a message
            DialogResult = true;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to false lets the caller tell a cancel apart from a successful
            // insert.
            DialogResult = false;
            Close();
        }
    }
}
