using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using TextToSpeech.Wpf.Windows;

namespace TextToSpeech.Wpf.Views
{
    public partial class SettingsView : UserControl
    {
        // The history grid loads appended pages of this size; search and date
        // filter run as SQL against the whole table. Without an explicit date
        // range the pool caps how many rows can be loaded.
        private const int PageSize = 100;
        private const int PoolCap = 1000;

        // Displayed in the observable collection bound to the DataGrid.
        private readonly ObservableCollection<BalanceSheetDisplay> _filtered = new();

        // Debounces the search box: filtering runs 250 ms after the last keystroke
        // so typing never stutters the UI.
        private readonly System.Windows.Threading.DispatcherTimer _searchDebounceTimer;

        // Selected billing-range presets (null on either end means unbounded).
        private DateTime? _rangeFrom;
        private DateTime? _rangeTo;

        // Paging state for SQL-driven lazy loading.
        private int _loadedCount;
        private bool _hasMore;
        private bool _isLoading;

        // Generation counter — each page load and each reload bumps this; a load whose
        // results arrive after a newer generation started discards them.
        private int _loadGeneration;
        // The same for the usage summary, so an older range's totals never overwrite a newer one's.
        private int _summaryGeneration;

        // Voice id -> display name from clVoices, rebuilt on each reload so
        // searching can match a typed voice name. Keys are the ids as strings
        // to match BalanceSheet.TextToSpeech_VoiceId.
        private Dictionary<string, string> _voiceNameCache = new(StringComparer.Ordinal);

        public SettingsView()
        {
            StaticCl.NavLog("SettingsView CTOR ENTER");
            InitializeComponent();
            StaticCl.NavLog("SettingsView CTOR: InitializeComponent done");

            HistoryGrid.ItemsSource = _filtered;

            _searchDebounceTimer = new System.Windows.Threading.DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(250)
            };
            _searchDebounceTimer.Tick += (_, _) =>
            {
                _searchDebounceTimer.Stop();
                // The reload is not awaited. LoadPageAsync reports its own failures, so nothing is
                // lost by discarding the task.
                _ = ReloadFromScratchAsync();
            };
            StaticCl.NavLog("SettingsView CTOR EXIT");
        }

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            StaticCl.NavLog("SettingsView.View_Loaded ENTER");
            // This registers the view so other parts of the program can ask it to refresh after
            // new activity.
            StaticCl.updateHistoryPageObj = UpdateHistoryPageUi;
            UpdateHistoryPageUi();
            StaticCl.NavLog("SettingsView.View_Loaded EXIT (UpdateHistoryPageUi kicked off async)");
        }

        public void UpdateHistoryPageUi()
        {
            // Callers reaching this through StaticCl.updateHistoryPageObj may be on another
            // thread. The work is re-entered on the UI thread because it touches controls and the
            // bound collection.
            if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(UpdateHistoryPageUi); return; }

            UpdateBillingPanel();
            _ = ReloadFromScratchAsync(); // refreshes both the pool AND the grid
        }

        private async void UpdateBillingPanel()
        {
            var isByok = StaticCl.loggedUserObj?.UseAzureKeysSpeechService ?? false;
            // When the user's own Azure keys are used, costs are not shown, and the query for
            // totals is skipped.
            PnlBillingStats.Visibility = isByok ? Visibility.Collapsed : Visibility.Visible;
            PnlByokNotice.Visibility = isByok ? Visibility.Visible : Visibility.Collapsed;
            if (isByok) return;

            try
            {
                var total = await Task.Run(() =>
                {
                    using var ctx = new text2speechDbContext();
                    // Every cost is loaded and summed in memory rather than summed in the query.
                    return ctx.BalanceSheets.Select(x => x.ActCost).ToList().Sum();
                });

                LblTotalCost.Text = $"${total:F5}";
                // The balance comes from StaticCl, not from this query, so it reflects whatever
                // value was last stored there.
                LblCurrentBalance.Text = $"${StaticCl.CurrentBalance:F5}";
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error($"UpdateBillingPanel: {ex.Message}");
            }
        }

        private void BtnOpenAzurePortal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                {
                    FileName = "https://portal.azure.com",
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error($"BtnOpenAzurePortal_Click: {ex.Message}");
            }
        }

        private void BtnRangePreset_Click(object sender, RoutedEventArgs e)
        {
            // The preset buttons carry their day count or "all" in Tag, and anything else is
            // ignored. A numeric tag that fails to parse leaves the current range unchanged.
            if (sender is not Button b || b.Tag is not string tag) return;

            if (tag == "all")
            {
                _rangeFrom = null;
                _rangeTo = null;
            }
            else if (int.TryParse(tag, out var days))
            {
                // The range ends at the last tick of today and is compared with <=, so entries
                // from later today are included. The range starts at midnight "days" days ago:
                // "Today" (0) covers only today, and "7 days" covers today plus the previous seven
                // dates.
                _rangeTo = DateTime.Now.Date.AddDays(1).AddTicks(-1);
                _rangeFrom = DateTime.Now.Date.AddDays(-days);
            }

            DpFrom.SelectedDate = _rangeFrom;
            // The picker shows only the date part of the inclusive end-of-day bound.
            DpTo.SelectedDate = _rangeTo?.Date;
            ApplyRange();
        }

        private void BtnApplyCustomRange_Click(object sender, RoutedEventArgs e)
        {
            var from = DpFrom.SelectedDate;
            var to = DpTo.SelectedDate;
            // The order is checked only when both ends are set; a single open end is accepted as
            // an unbounded range.
            if (from is not null && to is not null && from.Value.Date > to.Value.Date)
            {
                MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_InvalidDateRange"), TextToSpeech.Wpf.Localization.L.Get("Common_Error"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Only the date part of the start is kept, so the range begins at midnight of the
            // chosen day.
            _rangeFrom = from?.Date;
            // The chosen end date is widened to its last tick so rows created during that day
            // still pass the <= filter.
            _rangeTo = to?.Date.AddDays(1).AddTicks(-1);
            ApplyRange();
        }

        private void ApplyRange()
        {
            PnlUsageSummary.Visibility = Visibility.Visible;
            _ = ReloadFromScratchAsync();
            // The summary runs alongside the page load and uses the same range values captured at
            // this point.
            _ = LoadDurationSummaryAsync(_rangeFrom, _rangeTo);
        }

        // Per-feature voice-minute totals for the selected range, aggregated
        // server-side (SQL GROUP BY) rather than summed client-side over
        // ~100 loaded rows.
        private async Task LoadDurationSummaryAsync(DateTime? from, DateTime? to)
        {
            var generation = ++_summaryGeneration;
            try
            {
                var totals = await Task.Run(() =>
                {
                    using var ctx = new text2speechDbContext();
                    var q = ctx.BalanceSheets.AsQueryable();
                    if (from.HasValue) q = q.Where(x => x.CreateTs >= from.Value);
                    if (to.HasValue) q = q.Where(x => x.CreateTs <= to.Value);
                    return q
                        .GroupBy(x => x.ActivityType)
                        .Select(g => new { g.Key, Total = g.Sum(x => x.DurationSeconds ?? 0) })
                        .ToList();
                });
                if (generation != _summaryGeneration) return; // a newer range is loading

                // Activity types are matched exactly. A feature with no rows in the range shows 0
                // instead of failing.
                var speech = totals.FirstOrDefault(t => t.Key == "Speech")?.Total ?? 0;
                var transcribe = totals.FirstOrDefault(t => t.Key == "Transcribe")?.Total ?? 0;
                var dub = totals.FirstOrDefault(t => t.Key == "Dub")?.Total ?? 0;

                LblSpeechDuration.Text = FormatDurationSummary(speech);
                LblTranscribeDuration.Text = FormatDurationSummary(transcribe);
                LblDubDuration.Text = FormatDurationSummary(dub);
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error($"LoadDurationSummaryAsync: {ex.Message}");
            }
        }

        private static string FormatDurationSummary(double totalSeconds)
        {
            var ts = TimeSpan.FromSeconds(totalSeconds);
            // For example, 3725 seconds gives "1h 2m" and 125 seconds gives "2m 5s". From one hour
            // upward, seconds are dropped.
            return ts.TotalHours >= 1 ? $"{(int)ts.TotalHours}h {ts.Minutes}m" : $"{ts.Minutes}m {ts.Seconds}s";
        }

        internal static string FormatDurationCell(double? seconds)
        {
            // A missing, zero or negative duration shows as a dash instead of "0:00".
            if (seconds is null or <= 0) return "—";
            var ts = TimeSpan.FromSeconds(seconds.Value);
            // For example, 3725 seconds gives "1:02:05" and 65 seconds gives "1:05".
            return ts.TotalHours >= 1 ? $"{(int)ts.TotalHours}:{ts.Minutes:D2}:{ts.Seconds:D2}" : $"{ts.Minutes}:{ts.Seconds:D2}";
        }

        // Full reset: clears the grid, rebuilds the voice-name pool, then pulls the
        // first page. Called by UpdateHistoryPageUi, search debounce, and date
        // range changes — anywhere the current filtered set changes fundamentally.
        private async Task ReloadFromScratchAsync()
        {
            // The grid and paging state are reset before any await, so the old rows disappear at
            // once and the next page starts at offset 0. A page load still in flight is made stale
            // and no longer blocks this reload's own load.
            _filtered.Clear();
            _loadedCount = 0;
            _hasMore = false;
            _loadGeneration++;
            _isLoading = false;

            try
            {
                // The cache is replaced only on success; if this query throws, the previous names
                // stay in use for display and search.
                _voiceNameCache = await Task.Run(() =>
                {
                    using var ctx = new text2speechDbContext();
                    return ctx.clVoices
                        .Select(v => new { v.Id, v.DisplayName })
                        .ToList() // materialise → LINQ-to-Objects after this line
                        .ToDictionary(v => v.Id.ToString(), v => v.DisplayName ?? "N/A", StringComparer.Ordinal);
                });
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error($"ReloadFromScratchAsync (voice cache): {ex.Message}");
            }

            await LoadPageAsync();
        }

        // Pulls the next page of rows from SQL and appends them to the observable
        // collection. Runs on ThreadPool for DB access; appends on UI thread.
        // Guarded by both _isLoading (single in-flight, reset by a reload) and
        // _loadGeneration (stale-result discard).
        private async Task LoadPageAsync()
        {
            if (_isLoading) return;
            _isLoading = true;

            // The generation is taken before the await, so a newer load can be told apart from
            // this one once the query returns.
            var generation = ++_loadGeneration;
            // The search text is lowercased here because the query below compares it against
            // ToLower() of each column. The voice-name match uses the same lowercased text.
            var search = (TxtSearch.Text ?? "").Trim().ToLowerInvariant();
            var hasExplicitRange = _rangeFrom.HasValue || _rangeTo.HasValue;
            // The offset is captured from the rows already shown, so Skip continues directly after
            // them.
            var offset = _loadedCount;
            var effectiveCap = hasExplicitRange ? int.MaxValue : PoolCap;
            // The range is read here on the UI thread, which may change the fields meanwhile.
            var rangeFrom = _rangeFrom;
            var rangeTo = _rangeTo;

            // VoiceId→displayName lives in a different table (clVoices), so a
            // VoiceName search can never be a server-side LIKE on BalanceSheet —
            // fold the local cache into a set of matching voice ids
            // instead and let the page query match against it with .Contains().
            var matchingVoiceIds = string.IsNullOrEmpty(search)
                ? new HashSet<string>(StringComparer.Ordinal)
                : _voiceNameCache
                    .Where(kv => kv.Value.ToLowerInvariant().Contains(search))
                    .Select(kv => kv.Key)
                    .ToHashSet(StringComparer.Ordinal);

            try
            {
                var (rows, totalCount) = await Task.Run(() =>
                {
                    using var ctx = new text2speechDbContext();

                    IQueryable<BalanceSheet> filtered = ctx.BalanceSheets;
                    if (rangeFrom.HasValue) filtered = filtered.Where(x => x.CreateTs >= rangeFrom.Value);
                    if (rangeTo.HasValue) filtered = filtered.Where(x => x.CreateTs <= rangeTo.Value);
                    if (!string.IsNullOrEmpty(search))
                    {
                        filtered = filtered.Where(x =>
                            (x.ActivityType != null && x.ActivityType.ToLower().Contains(search)) ||
                            (x.OrigText != null && x.OrigText.ToLower().Contains(search)) ||
                            (x.TranslatedImprovedText != null && x.TranslatedImprovedText.ToLower().Contains(search)) ||
                            (x.TextToSpeech_Filename != null && x.TextToSpeech_Filename.ToLower().Contains(search)) ||
                            (x.TextToSpeech_VoiceId != null && matchingVoiceIds.Contains(x.TextToSpeech_VoiceId)));
                    }

                    filtered = filtered.OrderByDescending(x => x.CreateTs);

                    // When no explicit range is set, cap fetch at 1000 to avoid
                    // a full-history sweep on users with thousands of calls.
                    // When an explicit range is set, no cap — show everything in range.
                    var count = hasExplicitRange
                        ? filtered.Count()
                        : filtered.Take(PoolCap + 1).Count();

                    // With an explicit range every request gets a full page. Without one, the page
                    // shrinks to what is left under the cap: at offset 900 that is 100 rows, and
                    // at offset 1000 it is 0, so an empty page is returned.
                    var remaining = effectiveCap == int.MaxValue ? PageSize : Math.Max(0, effectiveCap - offset);
                    if (remaining <= 0) return (new List<BalanceSheet>(), count);

                    var pageSize = Math.Min(PageSize, remaining);
                    var pageRows = filtered.Skip(offset).Take(pageSize).ToList();
                    return (pageRows, count); // return both rows AND total so display count is correct
                });

                // The rows are dropped before they touch the grid or the counters, so a reload
                // started meanwhile keeps its own _loadedCount and labels.
                if (generation != _loadGeneration) return; // superseded by a newer reload

                foreach (var transaction in rows)
                {
                    _filtered.Add(new BalanceSheetDisplay
                    {
                        Id = transaction.Id,
                        ActivityType = transaction.ActivityType,
                        CreateTs = transaction.CreateTs,
                        OrigText50Chars = transaction.OrigText50Chars,
                        TranslatedImprovedText50Chars = transaction.TranslatedImprovedText50Chars,
                        VoiceName = GetVoiceNameById(transaction.TextToSpeech_VoiceId),
                        DurationDisplay = FormatDurationCell(transaction.DurationSeconds),
                        Actions = "Actions",
                        OriginalData = transaction
                    });
                }

                _loadedCount += rows.Count;
                // The count that paging compares against. Without a range it never exceeds
                // PoolCap, even when the true total is larger.
                var shownCap = hasExplicitRange ? totalCount : Math.Min(totalCount, PoolCap);
                // _hasMore: more rows remain below the shown cap, so the show more
                // button lets the user fetch the next page.
                _hasMore = rows.Count > 0 && _loadedCount < shownCap;

                BtnLoadMore.Visibility = _hasMore ? Visibility.Visible : Visibility.Collapsed;
                // The "+" suffix appears only when the uncapped pool really holds more than
                // PoolCap rows, which the PoolCap + 1 count above detects.
                LblRecordCount.Text = (!hasExplicitRange && totalCount > PoolCap) ? $"{PoolCap}+" : totalCount.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("M_ErrorLoadingTx") + $" {ex.Message}", TextToSpeech.Wpf.Localization.L.Get("Common_Error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // A stale load leaves the flag to the newer load that owns it.
                if (generation == _loadGeneration) _isLoading = false;
            }
        }

        private string GetVoiceNameById(string? voiceId)
        {
            if (string.IsNullOrEmpty(voiceId)) return "N/A";
            // A voice id missing from clVoices is shown as the raw id rather than hidden.
            return _voiceNameCache.TryGetValue(voiceId, out var name) ? name : voiceId;
        }

        private void TxtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Restart the debounce timer — actual filtering runs 250 ms after
            // the last keystroke so typing never stutters the grid.
            _searchDebounceTimer.Stop();
            _searchDebounceTimer.Start();
        }

        /// <summary>
        /// Clearing raises TextChanged, which restarts the debounce and reloads with an empty
        /// search.
        /// </summary>
        private void BtnClearSearch_Click(object sender, RoutedEventArgs e) => TxtSearch.Clear();

        private void BtnLoadMore_Click(object sender, RoutedEventArgs e) => _ = LoadPageAsync();

        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the text also schedules a debounced reload. UpdateHistoryPageUi below
            // reloads immediately as well, with the range already reset.
            TxtSearch.Clear();
            _rangeFrom = null;
            _rangeTo = null;
            DpFrom.SelectedDate = null;
            DpTo.SelectedDate = null;
            // With the range cleared, the per-feature totals no longer apply, so the panel is
            // hidden until a range is chosen again.
            PnlUsageSummary.Visibility = Visibility.Collapsed;
            UpdateHistoryPageUi();
            MessageBox.Show("✅ " + TextToSpeech.Wpf.Localization.L.Get("Msg_HistoryRefreshed"), TextToSpeech.Wpf.Localization.L.Get("Common_Refresh"), MessageBoxButton.OK, MessageBoxImage.Information);
        }

        // ===== DataGrid template action handlers =====
        private void DetailsCell_Click(object sender, RoutedEventArgs e)
        {
            // Rows without OriginalData are ignored, because the detail windows need the stored
            // entity.
            if (sender is Button button && button.DataContext is BalanceSheetDisplay display && display.OriginalData != null)
            {
                OpenDetailsForm(display.OriginalData);
            }
        }

        private async void DeleteCell_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not Button button) return;
            if (button.DataContext is not BalanceSheetDisplay row || row.OriginalData == null) return;

            var result = MessageBox.Show(
                "⚠️ " + string.Format(TextToSpeech.Wpf.Localization.L.Get("M_ConfirmDeleteTx"), row.ActivityType),
                TextToSpeech.Wpf.Localization.L.Get("M_ConfirmDeleteTx_Title"),
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);

            if (result != MessageBoxResult.Yes) return;

            try
            {
                await Task.Run(() =>
                {
                    using var ctx = new text2speechDbContext();
                    // The row is looked up again by Id in a new context. The entity held by the
                    // grid was read through a context that has since been disposed. If the row is
                    // already gone, nothing is removed and no error is raised.
                    var toDelete = ctx.BalanceSheets.FirstOrDefault(t => t.Id == row.OriginalData.Id);
                    if (toDelete != null)
                    {
                        ctx.BalanceSheets.Remove(toDelete);
                        ctx.SaveChanges();
                    }
                });

                // A full refresh follows the delete so the grid, record count and total cost all
                // reflect the removal.
                UpdateHistoryPageUi();
            }
            catch (Exception ex)
            {
                MessageBox.Show("❌ " + TextToSpeech.Wpf.Localization.L.Get("M_ErrorDeletingTx") + " " + ex.Message, TextToSpeech.Wpf.Localization.L.Get("Common_Error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private static void OpenDetailsForm(BalanceSheet transaction)
        {
            // The window is chosen by activity type. Speech has its own window, and unknown types
            // only raise a warning.
            switch (transaction.ActivityType)
            {
                case "Script":
                case "Improve":
                case "Translate":
                case "Transcribe":
                case "Dub":
                {
                    var window = new TransactionDetailsWindow(transaction)
                    {
                        Owner = System.Windows.Application.Current?.MainWindow
                    };
                    window.ShowDialog();
                    break;
                }
                case "Speech":
                {
                    var window = new DetailsSpeechWindow(transaction)
                    {
                        Owner = System.Windows.Application.Current?.MainWindow
                    };
                    window.ShowDialog();
                    break;
                }
                default:
                    MessageBox.Show("⚠️ " + TextToSpeech.Wpf.Localization.L.Get("Msg_UnknownActivity"),
                        TextToSpeech.Wpf.Localization.L.Get("Common_Error"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
            }
        }
    }
}
