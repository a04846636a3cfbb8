/*
 * Loads the active voices from the database into `_allVoices` and shows a filtered, sorted subset
 * in `_filteredVoices`, which is bound to the grid. The search box, language dropdown, quick pills
 * and the `ActiveFilters` dictionary (edited by the filters dialog and by chip removal) all feed
 * into `ApplyFiltersAsync`. Most of these go through a 220 ms debounce timer first.
 * `ApplyFiltersAsync` snapshots those inputs on the UI thread and filters and sorts on a
 * background task. It then refills the grid and rebuilds the count label, the Filters badge and
 * the removable chips. Row buttons toggle a favorite, open voice samples, or select a voice;
 * selecting writes usage data to the database, sets `StaticCl` globals and switches to the speech
 * panel. The sync button previews catalog changes, shows them in a results dialog, and applies
 * them and reloads only when the user confirms.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using TextToSpeech.Wpf.Windows;
using TextToSpeech.Wpf.Workflows;

namespace TextToSpeech.Wpf.Views
{
    public partial class SelectVoiceView : UserControl
    {
        /// <summary>
        /// Full list of active voices from the last load. It is mutated only on the UI thread in
        /// `LoadVoicesAsync` and is the source for every filter run and for the total in the count
        /// label.
        /// </summary>
        private readonly ObservableCollection<VoiceViewModel> _allVoices = new();
        /// <summary>
        /// The grid's `ItemsSource`. It is cleared and refilled in place by `ApplyFiltersAsync`
        /// rather than replaced, so the binding set once in the constructor stays valid.
        /// </summary>
        private readonly ObservableCollection<VoiceViewModel> _filteredVoices = new();
        /// <summary>
        /// One-shot debounce timer. Each input change restarts it, and its tick runs a single
        /// filter pass.
        /// </summary>
        private readonly DispatcherTimer _filterDebounceTimer;
        /// <summary>
        /// Rows of the language dropdown: the "All languages" entry, optional header rows, and
        /// selectable language names. Rebuilt on every load.
        /// </summary>
        private readonly ObservableCollection<LanguageEntry> _languageEntries = new();
        /// <summary>
        /// Set to true around programmatic `SelectedIndex` changes so
        /// `CmbLanguage_SelectionChanged` ignores them instead of queuing a filter run.
        /// </summary>
        private bool _suppressLanguageRefilter;

        /// <summary>Advanced filter state: key → set of selected values. Read/written from VoiceFiltersWindow.</summary>
        public Dictionary<string, HashSet<string>> ActiveFilters { get; } = new();

        /// <summary>Current quick-filter value. "All" means no quick filter applied.</summary>
        private string _quickFilter = "All";

        /// <summary>Guards ActiveFilters, which is snapshotted before each filter run.</summary>
        private readonly object _filterLock = new();

        /// <summary>
        /// Prevents two concurrent ApplyFiltersAsync runs from racing on ActiveFilters
        /// and corrupting filter state (fast chip-removal could trigger overlapping runs).
        /// </summary>
        private readonly SemaphoreSlim _filterSemaphore = new(1, 1);

        public SelectVoiceView()
        {
            StaticCl.NavLog("SelectVoiceView CTOR ENTER");
            InitializeComponent();
            StaticCl.NavLog("SelectVoiceView CTOR: InitializeComponent done");

            // With a 220 ms interval, typing five characters 100 ms apart produces one filter run,
            // 220 ms after the last keystroke, because every keystroke restarts the timer.
            _filterDebounceTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(220) };
            _filterDebounceTimer.Tick += async (_, _) =>
            {
                // Stopping before the await makes the tick one-shot; otherwise the timer would
                // keep firing every 220 ms while the filter run is still in progress.
                _filterDebounceTimer.Stop();
                await ApplyFiltersAsync();
            };

            // Bound once here; later filter runs only change the collection's contents.
            VoicesGrid.ItemsSource = _filteredVoices;
            StaticCl.NavLog("SelectVoiceView CTOR EXIT");
        }

        // ─────────────────────────────────────────────────────────────────
        // LIFECYCLE
        // ─────────────────────────────────────────────────────────────────

        private async void View_Loaded(object sender, RoutedEventArgs e)
        {
            StaticCl.NavLog("SelectVoiceView.View_Loaded ENTER");
            // Registers `UpdateVoicePageUi` as the refresh callback each time the view loads,
            // replacing any earlier registration. Every `Loaded` event also reloads from the
            // database.
            StaticCl.UpdateVoicePageObj = new StaticCl.UpdateVoicePage(UpdateVoicePageUi);
            await LoadVoicesAsync();
            StaticCl.NavLog("SelectVoiceView.View_Loaded EXIT (post LoadVoicesAsync)");
        }

        /// <summary>Called by StaticCl.UpdateVoicePageObj when something else wants us to refresh (login, admin edit, etc.).</summary>
        public void UpdateVoicePageUi() => _ = LoadVoicesAsync();

        // ─────────────────────────────────────────────────────────────────
        // LOAD + FILTER
        // ─────────────────────────────────────────────────────────────────

        private async Task LoadVoicesAsync()
        {
            // Shows the overlay with a message; the `finally` below hides it whether the load
            // succeeds or throws.
            ShowLoading(true, "Loading voices…");

            try
            {
                // Load the active voices from DB on a background thread
                var voices = await Task.Run(() =>
                {
                    // A new context per load, disposed when the lambda ends. The query runs on a
                    // thread-pool thread so the UI stays responsive.
                    using var context = new text2speechDbContext();
                    // Only rows with `IsActive` set are loaded.
                    return context.clVoices.Where(v => v.IsActive).ToList();
                });

                // Runs after the await, back on the UI thread, so the observable collection is
                // changed only from the thread that owns it.
                _allVoices.Clear();
                foreach (var v in voices) _allVoices.Add(new VoiceViewModel(v));

                // Build the language dropdown: popular languages first, then the rest A–Z
                PopulateLanguageCombobox();

                // Awaited directly rather than debounced, so the grid already shows the new data
                // when the overlay is hidden.
                await ApplyFiltersAsync();
            }
            catch (Exception ex)
            {
                // Database or mapping failures surface as a message box; `_allVoices` may then
                // hold the previous or a partially filled list.
                ShowError("Error loading voices: " + ex.Message);
            }
            finally
            {
                // Hides the overlay on every path out of the try block.
                ShowLoading(false);
            }
        }

        /// <summary>Curated "popular" languages shown at the top of the dropdown.</summary>
        private static readonly string[] PopularLanguages =
        {
            "English", "Spanish", "Hindi", "French", "German",
            "Chinese", "Japanese", "Arabic", "Portuguese", "Russian",
            "Italian", "Korean"
        };

        /// <summary>One row in the language dropdown. Null value = header/separator (non-selectable).</summary>
        private class LanguageEntry
        {
            public string Display { get; }
            public string? Value { get; }
            /// <summary>
            /// Only a null `Value` makes a header. The "All languages" entry uses an empty string,
            /// so it stays selectable and `SelectedLanguage` returns "" for it, meaning no language
            /// filter.
            /// </summary>
            public bool IsHeader => Value == null;
            public LanguageEntry(string display, string? value) { Display = display; Value = value; }
            /// <summary>
            /// The combobox shows `ToString()` when no item template is given, so this makes it
            /// render `Display`.
            /// </summary>
            public override string ToString() => Display;
        }

        private void PopulateLanguageCombobox()
        {
            // Cleared first so repeated loads do not append duplicate rows.
            _languageEntries.Clear();

            // `AllLanguages` is a comma-separated list. Each piece is trimmed, blanks are dropped,
            // and duplicates are removed ignoring case (keeping the first spelling seen) before
            // sorting A–Z. For example, "English, French" and "english" give ["English",
            // "French"].
            var distinct = _allVoices
                .SelectMany(v => (v.AllLanguages ?? "").Split(','))
                .Select(l => l.Trim())
                .Where(l => !string.IsNullOrEmpty(l))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(l => l, StringComparer.OrdinalIgnoreCase)
                .ToList();

            // "All" option
            _languageEntries.Add(new LanguageEntry("All languages", ""));

            // Popular group — keep only those actually present (case-insensitive match on exact or partial)
            var popularFound = new List<string>();
            // Walks the curated list in its own order and takes the first A–Z entry that equals or
            // contains the popular name. For example, if only "Chinese (Mandarin)" exists,
            // "Chinese" selects it; if both "English" and "English (India)" exist, "English" sorts
            // first and is chosen.
            foreach (var pop in PopularLanguages)
            {
                var match = distinct.FirstOrDefault(l =>
                    l.Equals(pop, StringComparison.OrdinalIgnoreCase)
                    || l.IndexOf(pop, StringComparison.OrdinalIgnoreCase) >= 0);
                // A single entry could match two popular names; this check keeps it in the
                // suggested group only once.
                if (match != null && !popularFound.Contains(match, StringComparer.OrdinalIgnoreCase))
                    popularFound.Add(match);
            }

            // The suggested header is added only when at least one popular language is present.
            if (popularFound.Count > 0)
            {
                _languageEntries.Add(new LanguageEntry("── Suggested ──", null));
                foreach (var p in popularFound) _languageEntries.Add(new LanguageEntry(p, p));
            }

            // The A–Z group lists every language, including those already shown under Suggested.
            if (distinct.Count > 0)
            {
                _languageEntries.Add(new LanguageEntry("── All languages (A–Z) ──", null));
                foreach (var d in distinct) _languageEntries.Add(new LanguageEntry(d, d));
            }

            // Assigned after the collection is built.
            CmbLanguage.ItemsSource = _languageEntries;

            // Select "All languages" — suppress SelectionChanged to avoid a spurious
            // filter run before _allVoices is fully consumed by the caller.
            _suppressLanguageRefilter = true;
            // Index 0 is always the "All languages" entry added above.
            CmbLanguage.SelectedIndex = 0;
            _suppressLanguageRefilter = false;
        }

        private void CmbLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips programmatic resets made by `PopulateLanguageCombobox`,
            // `BtnClearFilters_Click` and the language chip.
            if (_suppressLanguageRefilter) return; // called from PopulateLanguageCombobox during reload
            // Ignore header items
            if (CmbLanguage.SelectedItem is LanguageEntry le && le.IsHeader) return;
            // Header rows return above; selecting any real entry schedules a debounced run.
            TriggerFilterDebounce();
        }

        /// <summary>
        /// Returns "" for "All languages", for a header, or when nothing is selected; every caller
        /// treats "" as no language filter.
        /// </summary>
        private string SelectedLanguage()
        {
            if (CmbLanguage.SelectedItem is LanguageEntry le && !le.IsHeader)
                return le.Value ?? "";
            return "";
        }

        private void TxtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The placeholder shows only when the box is empty, and the clear button only when it
            // is not, so exactly one of the two is visible.
            LblSearchPlaceholder.Visibility = string.IsNullOrEmpty(TxtSearch.Text) ? Visibility.Visible : Visibility.Collapsed;
            BtnSearchClear.Visibility      = string.IsNullOrEmpty(TxtSearch.Text) ? Visibility.Collapsed : Visibility.Visible;
            // Every keystroke restarts the debounce rather than filtering directly.
            TriggerFilterDebounce();
        }

        private void BtnSearchClear_Click(object sender, RoutedEventArgs e)
        {
            // Setting `Text` raises `TextChanged`, which updates the placeholder and schedules the
            // filter run, so no direct filter call is needed here.
            TxtSearch.Text = "";
            TxtSearch.Focus();
        }

        /// <summary>
        /// Quick-filter pill click. Pills are mutually exclusive and match one specific
        /// voice attribute: Female / Male (Gender), Neural (FrontendVoiceType), Podcast
        /// (scenario tags), Favorites, Recent. "All" clears the quick filter.
        /// </summary>
        private void QuickFilter_Click(object sender, RoutedEventArgs e)
        {
            // The button's `Name` picks the filter; any other name, including `BtnQuickAll`,
            // resets the filter to "All".
            if (sender is not Button btn) return;
            _quickFilter = btn.Name switch
            {
                "BtnQuickFemale"    => "Female",
                "BtnQuickMale"      => "Male",
                "BtnQuickNeural"    => "Neural",
                "BtnQuickPodcast"   => "Podcast",
                "BtnQuickFavorites" => "Favorites",
                "BtnQuickRecent"    => "Recent",
                _                   => "All"
            };
            // Visuals are updated immediately; the filter itself waits for the debounce.
            UpdatePillVisuals();
            TriggerFilterDebounce();
        }

        private void UpdatePillVisuals()
        {
            // Sets `Tag` to "active" only on the pill that matches `_quickFilter` and clears it on
            // the rest, so at most one pill carries the marker.
            BtnQuickAll.Tag         = _quickFilter == "All"       ? "active" : null!;
            BtnQuickFemale.Tag      = _quickFilter == "Female"    ? "active" : null!;
            BtnQuickMale.Tag        = _quickFilter == "Male"      ? "active" : null!;
            BtnQuickNeural.Tag      = _quickFilter == "Neural"    ? "active" : null!;
            BtnQuickPodcast.Tag     = _quickFilter == "Podcast"   ? "active" : null!;
            BtnQuickFavorites.Tag   = _quickFilter == "Favorites" ? "active" : null!;
            BtnQuickRecent.Tag      = _quickFilter == "Recent"    ? "active" : null!;
        }

        /// <summary>Opens the Filters window as a modal dialog owned by this window.</summary>
        private void BtnFilters_Click(object sender, RoutedEventArgs e)
        {
            // Passes this view, which exposes `ActiveFilters`, and a new list built from
            // `_allVoices`. A reload while the dialog is open therefore does not change the list
            // the dialog enumerates.
            var win = new TextToSpeech.Wpf.Windows.VoiceFiltersWindow(this, _allVoices.ToList())
            {
                Owner = Window.GetWindow(this)
            };
            // Modal, so this handler blocks until the dialog closes.
            win.ShowDialog();
        }

        /// <summary>Clear all filters (quick, language, search, advanced).</summary>
        private void BtnClearFilters_Click(object sender, RoutedEventArgs e)
        {
            // Taken under the same lock that `ApplyFiltersAsync` uses to snapshot the dictionary.
            lock (_filterLock) { ActiveFilters.Clear(); }
            // If the text was non-empty, this also schedules a run through `TextChanged`. The
            // explicit call at the end covers the case where the text was already empty.
            TxtSearch.Text = "";
            _quickFilter = "All";
            UpdatePillVisuals();
            // The language reset is suppressed so that all resets collapse into the single
            // debounced run below.
            _suppressLanguageRefilter = true;
            CmbLanguage.SelectedIndex = 0; // "All languages"
            _suppressLanguageRefilter = false;
            // One run picks up every reset made above.
            TriggerFilterDebounce();
        }

        /// <summary>Called by VoiceFiltersWindow when the user clicks Apply / Clear.</summary>
        public async void OnFiltersChangedFromDialog()
        {
            // Runs immediately instead of debouncing; `ApplyFiltersAsync` catches its own
            // exceptions, so nothing escapes this async void handler.
            await ApplyFiltersAsync();
        }

        private void TriggerFilterDebounce()
        {
            // Stop followed by Start restarts the full 220 ms interval.
            _filterDebounceTimer.Stop();
            _filterDebounceTimer.Start();
        }

        /// <summary>
        /// Core filter runner. Inputs are snapshotted on the UI thread, then in a background task:
        ///      → language
        ///      → pill (Female / Male / Neural / Podcast / Favorites / Recent)
        ///      → advanced Filters modal
        ///      → search text
        ///      → sort
        ///   and back on the UI thread:
        ///      → repopulate _filteredVoices
        ///      → update live count, chip row, Clear visibility
        /// </summary>
        private async Task ApplyFiltersAsync()
        {
            // Serialize filter runs — rapid chip-removal can fire overlapping tasks that
            // read _filteredVoices and write back out of order, leaving the list corrupt.
            await _filterSemaphore.WaitAsync();
            // The semaphore is released in the `finally`, so a run that throws does not block
            // later runs.
            try
            {
                // Snapshot filter inputs on the UI thread.
                Dictionary<string, HashSet<string>> currentFilters;
                // Controls are read here on the UI thread; the background lambda uses only these
                // locals.
                var selectedLang = SelectedLanguage();
                var quick = _quickFilter;
                var search = (TxtSearch.Text ?? "").Trim();
                lock (_filterLock)
                {
                    // Copies each set into a new `HashSet`. Later edits by `RemoveAdvancedFilter`
                    // or the dialog then cannot change the sets while the background query
                    // enumerates them.
                    currentFilters = ActiveFilters.ToDictionary(
                        k => k.Key,
                        k => new HashSet<string>(k.Value)
                    );
                }

                // Builds a separate list so the background task never enumerates the observable
                // collection itself.
                var snapshot = _allVoices.ToList(); // _allVoices is only ever mutated on UI thread

                // Filtering and sorting run on the thread pool. The final `ToList` forces the
                // whole deferred query to execute there rather than back on the UI thread.
                var result = await Task.Run(() =>
                {
                    // Each stage below wraps `query` in another `Where`, so the stages combine
                    // with AND. The quick pill keeps voices whose `Gender` equals the pill
                    // ignoring case, whose `FrontendVoiceType` contains "Neural", that pass
                    // `IsPodcastFriendly`, that are favorites, or that have a `LastUsed` value.
                    var query = snapshot.AsEnumerable();

                    // ── Language ─────────────────────────────────────────────
                    // When a specific language is picked, show only that language.
                    // When "All languages" is selected, English voices sort first for
                    // discoverability, but the rest still appear.
                    if (!string.IsNullOrEmpty(selectedLang))
                    {
                        // Matches whole trimmed tokens ignoring case. With the language "french",
                        // a voice listing "English, French" passes, while a partial name like
                        // "Fren" would not match; voices with no languages are excluded.
                        query = query.Where(v =>
                            !string.IsNullOrEmpty(v.AllLanguages) &&
                            v.AllLanguages.Split(',').Select(l => l.Trim())
                                .Contains(selectedLang, StringComparer.OrdinalIgnoreCase));
                    }
                    else
                    {
                        // No language picked → bubble English to the top, without filtering.
                        var english = query.Where(v =>
                            !string.IsNullOrEmpty(v.AllLanguages) &&
                            v.AllLanguages.Split(',').Select(l => l.Trim().ToLowerInvariant()).Contains("english")).ToList();
                        // The complement of `english`, including voices with no languages.
                        // Concatenating keeps English voices first. LINQ `OrderBy` is stable, so
                        // this grouping decides order only among voices that tie on every sort key
                        // below.
                        var others  = query.Where(v =>
                            string.IsNullOrEmpty(v.AllLanguages) ||
                            !v.AllLanguages.Split(',').Select(l => l.Trim().ToLowerInvariant()).Contains("english")).ToList();
                        query = english.Concat(others);
                    }

                    // ── Quick pill ───────────────────────────────────────────
                    query = quick switch
                    {
                        "Male"      => query.Where(v => string.Equals(v.Gender, "Male",   StringComparison.OrdinalIgnoreCase)),
                        "Female"    => query.Where(v => string.Equals(v.Gender, "Female", StringComparison.OrdinalIgnoreCase)),
                        "Neural"    => query.Where(v => !string.IsNullOrEmpty(v.FrontendVoiceType)
                                                      && v.FrontendVoiceType.IndexOf("Neural", StringComparison.OrdinalIgnoreCase) >= 0),
                        "Podcast"   => query.Where(IsPodcastFriendly),
                        "Favorites" => query.Where(v => v.IsFavorite),
                        "Recent"    => query.Where(v => v.LastUsed.HasValue),
                        _           => query
                    };

                    // ── Advanced filters modal ───────────────────────────────
                    foreach (var kvp in currentFilters)
                    {
                        // Keys are filter names such as "Gender"; values are the selected options
                        // for that key.
                        var key    = kvp.Key;
                        var values = kvp.Value;
                        // An empty set adds no constraint for that key.
                        if (values.Count == 0) continue;
                        // Within one key any selected value may match (OR); across keys every key
                        // must match (AND). For example, Gender {Female} plus Personality {Warm,
                        // Calm} keeps a Female voice with Personality "Calm, Bright" and drops any
                        // Male voice.
                        query = query.Where(v =>
                        {
                            // Keys that `GetPropertyValue` does not recognise return "", so the
                            // next line excludes every voice for that key.
                            var voiceValue = GetPropertyValue(v, key);
                            if (string.IsNullOrEmpty(voiceValue)) return false;
                            // The voice's property is treated as a comma-separated list, and each
                            // selected value must equal one trimmed item ignoring case.
                            var voiceValues = voiceValue.Split(',').Select(x => x.Trim()).ToList();
                            return values.Any(fv => voiceValues.Contains(fv, StringComparer.OrdinalIgnoreCase));
                        });
                    }

                    // ── Search ───────────────────────────────────────────────
                    if (!string.IsNullOrEmpty(search))
                    {
                        // `search` was already trimmed; `Matches` does a case-insensitive
                        // substring test across several text fields.
                        query = query.Where(v => Matches(v, search));
                    }

                    // ── Sort ─────────────────────────────────────────────────
                    IEnumerable<VoiceViewModel> sorted =
                        quick == "Recent"
                            ? query.OrderByDescending(v => v.LastUsed ?? DateTime.MinValue)
                                    .ThenByDescending(v => v.NoOfTimesUsed)
                                    .ThenBy(v => v.DisplayName)
                            : query.OrderByDescending(v => v.IsFavorite)
                                    .ThenByDescending(v => v.LastUsed ?? DateTime.MinValue)
                                    .ThenByDescending(v => v.NoOfTimesUsed)
                                    .ThenBy(v => v.DisplayName);

                    // The "Recent" pill sorts by last use (newest first), then use count, then
                    // name. Every other view puts favorites first, then recency, then use count,
                    // then name. Never-used voices map to `DateTime.MinValue`, so they come after
                    // used ones.
                    return sorted.ToList();
                });

                // Back on the UI thread after the await. Items are re-added one at a time, and
                // each add raises a collection-change notification for the grid.
                _filteredVoices.Clear();
                foreach (var v in result) _filteredVoices.Add(v);

                // Receives the same snapshot values the filter used, so the chips and badge
                // describe exactly this result.
                UpdateCountAndChrome(selectedLang, quick, search, currentFilters);
            }
            catch (Exception ex)
            {
                // Any exception in the pipeline becomes a message box, and the grid keeps its
                // previous contents.
                ShowError("Error filtering voices: " + ex.Message);
            }
            finally
            {
                // Lets the next queued filter run start.
                _filterSemaphore.Release();
            }
        }

        private static bool IsPodcastFriendly(VoiceViewModel v)
        {
            // Joins three optional text fields with spaces into one string to search for keywords.
            string hay = string.Join(" ",
                v.TailoredScenarios ?? "",
                v.Personality       ?? "",
                v.Description       ?? "");
            if (string.IsNullOrEmpty(hay)) return false;

            // Keywords that strongly indicate the voice is well-suited for long-form audio content.
            string[] keys = { "podcast", "narration", "audiobook", "broadcast", "documentary", "storyteller" };
            // Case-insensitive substring test, so "Podcasts" or "Storytellers" match, while
            // "Narrator" does not contain "narration".
            return keys.Any(k => hay.IndexOf(k, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private static bool Matches(VoiceViewModel v, string needle)
        {
            // The local function captures `needle`; a null or empty field never matches.
            bool FieldMatches(string? s) => !string.IsNullOrEmpty(s) && s!.IndexOf(needle, StringComparison.OrdinalIgnoreCase) >= 0;
            return FieldMatches(v.DisplayName) || FieldMatches(v.ShortName) || FieldMatches(v.Description) || FieldMatches(v.AllLanguages)
                || FieldMatches(v.VoiceStyleNames) || FieldMatches(v.FrontendVoiceType) || FieldMatches(v.Personality) || FieldMatches(v.TailoredScenarios);
        }

        private void UpdateCountAndChrome(string selectedLang, string quick, string search, Dictionary<string, HashSet<string>> advanced)
        {
            // `showing` comes from the result just written, and `total` from the full loaded list.
            int showing = _filteredVoices.Count;
            int total   = _allVoices.Count;
            var noun    = total == 1 ? "voice" : "voices";
            // "N0" adds group separators. For example, 12 of 1234 shows "12 of 1,234 voices"; the
            // singular noun is used only when the total is 1.
            LblVoiceCount.Text = showing == total
                ? $"{total:N0} {noun}"
                : $"{showing:N0} of {total:N0} {noun}";

            // The empty-state panel appears only when voices exist but the filters leave none; an
            // empty library keeps it hidden.
            EmptyState.Visibility = (showing == 0 && total > 0) ? Visibility.Visible : Visibility.Collapsed;

            // Badge on Filters button: count modal-based filters only (not quick/lang/search)
            int modalCount = advanced.Sum(p => p.Value.Count);
            // Counts selected values across all keys. For example, Gender {Female} plus Style
            // {cheerful, sad} gives a badge of 3.
            if (modalCount > 0)
            {
                BadgeMoreFilters.Visibility = Visibility.Visible;
                LblMoreFiltersCount.Text    = modalCount.ToString();
                BtnFilters.Tag              = "active";
            }
            else
            {
                BadgeMoreFilters.Visibility = Visibility.Collapsed;
                // Clearing `Tag` removes the active marker set on the branch above.
                BtnFilters.Tag              = null!;
            }

            // Rebuilt on every filter run so the chips always match the applied state.
            RebuildActiveChips(selectedLang, quick, search, advanced);
        }

        /// <summary>
        /// Rebuild the removable-chip row. Every active filter (language / quick pill /
        /// advanced-modal values / search text) appears as a chip with an ✕ that clicks
        /// that specific filter back to default. Clear-all lives in its own button on the right.
        /// </summary>
        private void RebuildActiveChips(string selectedLang, string quick, string search, Dictionary<string, HashSet<string>> advanced)
        {
            // All chips are discarded and recreated; no chip survives between runs.
            FlowActiveFilters.Children.Clear();

            // Clearing the text raises `TextChanged`, which schedules the next run.
            if (!string.IsNullOrEmpty(search))
                FlowActiveFilters.Children.Add(MakeChip($"Search: \"{search}\"",
                    _ => { TxtSearch.Text = ""; }));

            if (!string.IsNullOrEmpty(selectedLang))
                FlowActiveFilters.Children.Add(MakeChip($"Language: {selectedLang}",
                    _ =>
                    {
                        // Suppression stops the selection handler from scheduling its own run, so
                        // the explicit trigger below is the only one.
                        _suppressLanguageRefilter = true;
                        CmbLanguage.SelectedIndex = 0; // reset to "All languages"
                        // Also clears the combobox's `Text`, in case it holds typed text.
                        CmbLanguage.Text = "";
                        _suppressLanguageRefilter = false;
                        TriggerFilterDebounce();
                    }));

            // Reset chip for the quick pill: returns it to "All", refreshes the pill markers and
            // schedules a run.
            if (quick != "All")
                FlowActiveFilters.Children.Add(MakeChip(quick,
                    _ => { _quickFilter = "All"; UpdatePillVisuals(); TriggerFilterDebounce(); }));

            // Advanced-filter settings (one chip per active value)
            foreach (var kvp in advanced)
            {
                // An empty set produces no chip, matching the badge count.
                if (kvp.Value.Count == 0) continue;
                // Each value gets its own chip. The lambda captures this iteration's `kvp` and
                // `val`, and removal edits the live `ActiveFilters`, not the snapshot.
                foreach (var val in kvp.Value)
                    FlowActiveFilters.Children.Add(MakeChip($"{FriendlyName(kvp.Key)}: {val}",
                        _ => RemoveAdvancedFilter(kvp.Key, val)));
            }

            // The chip row is hidden whenever no filter is active.
            PnlActiveFilters.Visibility = FlowActiveFilters.Children.Count > 0
                ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Maps filter keys to short chip labels; an unrecognised key is shown as is.
        /// </summary>
        private static string FriendlyName(string key) => key switch
        {
            "Gender"            => "Gender",
            "AgeGroups"         => "Age",
            "Capability"        => "Capability",
            "FrontendVoiceType" => "Type",
            "VoiceStyleNames"   => "Style",
            "Personality"       => "Personality",
            "TailoredScenarios" => "Scenario",
            _                   => key
        };

        private void RemoveAdvancedFilter(string key, string value)
        {
            // Locked because `ApplyFiltersAsync` snapshots `ActiveFilters` under the same lock.
            lock (_filterLock)
            {
                // A missing key or value is a no-op.
                if (ActiveFilters.TryGetValue(key, out var set))
                {
                    set.Remove(value);
                    // An emptied key is removed entirely so it no longer appears when the
                    // dictionary is iterated.
                    if (set.Count == 0) ActiveFilters.Remove(key);
                }
            }
            // Debounced, so rapidly removing several chips leads to a single filter run.
            TriggerFilterDebounce();
        }

        /// <summary>Build a removable chip: label + ✕. Clicking ✕ runs the provided action.</summary>
        private Border MakeChip(string text, Action<object?> onClose)
        {
            // WPF's `FindResource` throws when a key cannot be found, so the "ActiveFilterChip"
            // and "PrimaryBrush" resources must be reachable from this view.
            var chip = new Border
            {
                Style = (Style)FindResource("ActiveFilterChip")
            };
            var stack = new StackPanel { Orientation = Orientation.Horizontal };
            stack.Children.Add(new TextBlock
            {
                Text = text,
                FontSize = 11,
                FontWeight = FontWeights.SemiBold,
                Foreground = (Brush)FindResource("PrimaryBrush"),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 6, 0)
            });
            var btnClose = new Button
            {
                Content = "✕",
                FontSize = 10,
                FontWeight = FontWeights.Bold,
                Background = Brushes.Transparent,
                Foreground = (Brush)FindResource("PrimaryBrush"),
                BorderThickness = new Thickness(0),
                Cursor = System.Windows.Input.Cursors.Hand,
                Padding = new Thickness(4, 0, 4, 0)
            };
            // The close action is always called with null.
            btnClose.Click += (_, _) => onClose(null);
            stack.Children.Add(btnClose);
            chip.Child = stack;
            return chip;
        }

        private static string GetPropertyValue(VoiceViewModel voice, string propertyName)
        {
            // The keys here should match those in `FriendlyName` and the keys stored in
            // `ActiveFilters`; any other key yields "", which excludes every voice in the filter.
            return propertyName switch
            {
                "Gender"            => voice.Gender,
                "AgeGroups"         => voice.AgeGroups,
                "Capability"        => voice.Capability,
                "FrontendVoiceType" => voice.FrontendVoiceType,
                "VoiceStyleNames"   => voice.VoiceStyleNames,
                "Personality"       => voice.Personality,
                "TailoredScenarios" => voice.TailoredScenarios,
                _                   => ""
            };
        }

        // ─────────────────────────────────────────────────────────────────
        // ROW ACTIONS
        // ─────────────────────────────────────────────────────────────────

        private async void FavoriteCell_Click(object sender, RoutedEventArgs e)
        {
            // The button's `DataContext` is the grid row's view model.
            if (sender is Button btn && btn.DataContext is VoiceViewModel voice)
                await ToggleFavorite(voice);
        }

        private void PlayCell_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button btn && btn.DataContext is VoiceViewModel voice)
            {
                // Opens the samples window as a modal dialog owned by the window that hosts this
                // view.
                var win = new VoiceSamplesWindow(voice) { Owner = Window.GetWindow(this) };
                win.ShowDialog();
            }
        }

        private async void SelectCell_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button btn && btn.DataContext is VoiceViewModel voice)
                await SelectVoice(voice);
        }

        private async Task ToggleFavorite(VoiceViewModel voice)
        {
            try
            {
                // The in-memory state and icon flip before the database write, so the row updates
                // at once; if the write throws, the catch shows an error and the toggle stays.
                voice.IsFavorite    = !voice.IsFavorite;
                voice.FavoriteIcon  = voice.IsFavorite ? "★" : "☆";

                // Looks the row up by `Id` in a fresh context; if no row matches, nothing is
                // saved.
                await Task.Run(() =>
                {
                    using var context = new text2speechDbContext();
                    var voiceToUpdate = context.clVoices.FirstOrDefault(v => v.Id == voice.Id);
                    if (voiceToUpdate != null)
                    {
                        voiceToUpdate.IsFavorite = voice.IsFavorite;
                        context.clVoices.Update(voiceToUpdate);
                        context.SaveChanges();
                    }
                });

                // Runs immediately so that favorites move up the sort order and the Favorites pill
                // reflects the change.
                await ApplyFiltersAsync();
            }
            catch (Exception ex)
            {
                // Covers failures both in the database write and in the filter run.
                ShowError("Error updating favorite: " + ex.Message);
            }
        }

        private async Task SelectVoice(VoiceViewModel voice)
        {
            try
            {
                // Set current voice globals
                StaticCl.currentSelectedVoiceId        = voice.Id;
                // The globals are set before the database work, so they keep the new voice even if
                // the update below fails.
                StaticCl.currentSelectedVoiceShortName  = voice.ShortName;
                StaticCl.currentSelectedGender          = voice.Gender;
                StaticCl.currentSelectedSpeakername     = voice.DisplayName;
                StaticCl.currentSelectedLangCountryNative = voice.PrimaryLang;

                // Runs on the thread pool; the context is created and disposed inside the lambda.
                await Task.Run(() =>
                {
                    using var context    = new text2speechDbContext();
                    var voiceToUpdate    = context.clVoices.FirstOrDefault(x => x.Id == voice.Id);
                    if (voiceToUpdate != null)
                    {
                        // Each selection increments the use count and stamps the local time as the
                        // last use.
                        voiceToUpdate.NoOfTimesUsed++;
                        voiceToUpdate.LastUsed = DateTime.Now;
                        context.clVoices.Update(voiceToUpdate);
                        context.SaveChanges();

                        // Called from a thread-pool thread, so the view-model updates are
                        // marshalled synchronously to the UI thread.
                        Dispatcher.Invoke(() =>
                        {
                            voice.NoOfTimesUsed    = (int)voiceToUpdate.NoOfTimesUsed;
                            voice.LastUsed         = voiceToUpdate.LastUsed;
                            voice.LastUsedDisplay  = GetLastUsedDisplay(voiceToUpdate.LastUsed);
                        });
                    }
                    // Load the full clVoices entity for the speech panel
                    StaticCl.currentSelectedVoice = context.clVoices.FirstOrDefault(x => x.Id == voice.Id);
                });

                // Update footer then navigate to speech panel
                StaticCl.updateDataPointsDelegateInUcConvertTextObj?.Invoke();
                // Both callbacks are invoked with `?.`, so each is skipped if no target has
                // registered it.
                StaticCl.SetActivePanelDelegateObj?.Invoke("speech");
            }
            catch (Exception ex)
            {
                // A failure after the globals were set still leaves them pointing at this voice.
                ShowError("Error selecting voice: " + ex.Message);
            }
        }

        private static string GetLastUsedDisplay(DateTime? lastUsed)
        {
            // Null means the voice has never been used.
            if (!lastUsed.HasValue) return "Never";

            // Examples: 90 minutes gives TotalHours 1.5, so "1h ago"; 10 days gives "1w ago"; 45
            // days gives "1mo ago"; 400 days falls through to the date format. A time in the
            // future yields a negative difference, which shows "Just now".
            var diff = DateTime.Now - lastUsed.Value;
            if (diff.TotalMinutes < 1)   return "Just now";
            if (diff.TotalHours   < 1)   return $"{(int)diff.TotalMinutes}m ago";
            if (diff.TotalDays    < 1)   return $"{(int)diff.TotalHours}h ago";
            if (diff.TotalDays    < 7)   return $"{(int)diff.TotalDays}d ago";
            if (diff.TotalDays    < 30)  return $"{(int)(diff.TotalDays / 7)}w ago";
            if (diff.TotalDays    < 365) return $"{(int)(diff.TotalDays / 30)}mo ago";
            // Month names follow the current culture.
            return lastUsed.Value.ToString("MMM dd, yyyy");
        }

        // ─────────────────────────────────────────────────────────────────
        // SYNC
        // ─────────────────────────────────────────────────────────────────

        private async void BtnSyncVoices_Click(object sender, RoutedEventArgs e)
        {
            // Returns early with a warning when there is no logged-in user or the key is blank,
            // before the button is disabled.
            var key = StaticCl.loggedUserObj?.AzureSpeechServiceSecret;
            if (string.IsNullOrWhiteSpace(key))
            {
                MessageBox.Show(Localization.L.Get("Msg_AzureNotConfigured"),
                    "Key Required", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Disabled so a second sync cannot start; the `finally` re-enables it.
            BtnSyncVoices.IsEnabled = false;
            ShowLoading(true, "Fetching voice catalog from Azure…");

            try
            {
                var service   = new VoiceSyncService();
                // `Task.Run` with an async lambda unwraps the inner task, so this await yields the
                // preview changeset itself.
                var changeset = await Task.Run(() => service.PreviewSyncAsync(key, CancellationToken.None));

                // Hide our local loading overlay while dialog shows results
                ShowLoading(false);

                var dlg = new VoiceSyncResultsWindow(changeset)
                {
                    Owner = Window.GetWindow(this)
                };
                // `ShowDialog` returns a nullable bool; changes are applied only when it is true
                // and the dialog reports `UserApplied`.
                var result = dlg.ShowDialog();

                if (result == true && dlg.UserApplied)
                {
                    ShowLoading(true, "Applying changes…");
                    // Applies the changes, shows the summary, then reloads so the grid and
                    // dropdown reflect the updated catalog.
                    await Task.Run(() => service.ApplySyncAsync(changeset, CancellationToken.None));
                    ShowSyncNotification(changeset);
                    await LoadVoicesAsync();
                }
            }
            catch (Exception ex)
            {
                // The overlay is hidden before the error box appears, so the message is not
                // covered.
                ShowLoading(false);
                ShowError("Voice sync failed: " + ex.Message);
            }
            finally
            {
                BtnSyncVoices.IsEnabled = true;
                // Repeated here so every exit path, including a cancelled dialog, leaves the
                // overlay hidden.
                ShowLoading(false);
            }
        }

        private void ShowSyncNotification(VoiceSyncChangeset changeset)
        {
            // Builds one phrase per non-empty category, with plurals: 1 gives "1 new voice added",
            // and 3 gives "3 voices updated".
            var parts = new List<string>();
            if (changeset.Added.Count       > 0) parts.Add($"{changeset.Added.Count} new voice{(changeset.Added.Count       != 1 ? "s" : "")} added");
            if (changeset.Updated.Count     > 0) parts.Add($"{changeset.Updated.Count} voice{(changeset.Updated.Count     != 1 ? "s" : "")} updated");
            if (changeset.Deactivated.Count > 0) parts.Add($"{changeset.Deactivated.Count} voice{(changeset.Deactivated.Count != 1 ? "s" : "")} deactivated");

            // The phrases are joined with a middle dot; when nothing changed, a fixed up-to-date
            // message is shown instead.
            LblSyncNotification.Text = parts.Count > 0
                ? "Sync complete — " + string.Join("  ·  ", parts)
                : "Sync complete — your voice library is already up to date!";
            // The gallery warning is appended to whichever message was chosen above.
            if (changeset.GalleryUnavailable)
                LblSyncNotification.Text += "   ⚠ Voice samples & descriptions couldn't be refreshed (Azure voice gallery unavailable) — your existing ones were kept.";
            // The panel stays visible until the user dismisses it.
            PnlSyncNotification.Visibility = Visibility.Visible;
        }

        private void BtnDismissSyncNotification_Click(object sender, RoutedEventArgs e)
        {
            // Hides the panel only; the notification text stays until the next sync overwrites it.
            PnlSyncNotification.Visibility = Visibility.Collapsed;
        }

        // ─────────────────────────────────────────────────────────────────
        // HELPERS
        // ─────────────────────────────────────────────────────────────────

        private void ShowLoading(bool show, string message = "Loading…")
        {
            // Callers may be on any thread; off the UI thread the call is re-entered on the
            // dispatcher with `Invoke`, which waits until it finishes.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => ShowLoading(show, message));
                return;
            }
            LoadingOverlay.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            // The message is updated only when showing, so hiding keeps the previous text.
            if (show) LblLoading.Text = message;
        }

        private void ShowError(string message)
        {
            // Marshals the call to the UI thread in the same way as `ShowLoading`.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => ShowError(message));
                return;
            }
            // The message box is modal and blocks the calling flow until dismissed.
            MessageBox.Show(message, Localization.L.Get("Common_Error"), MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
