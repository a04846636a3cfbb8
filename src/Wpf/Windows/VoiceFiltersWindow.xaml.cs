/*
 * Presents a dialog of toggleable filter chips, one section per voice category, which edits the
 * parent view's ActiveFilters dictionary (category to set of values) and shows how many voices
 * match. On load it builds the chips, marks those already in the parent's filters, and then
 * refreshes the match count and section badges. Each chip's DataContext holds "category:value".
 * That string is the key in _activeButtons and is how a click is mapped back to a filter. After
 * every change the count and badges are refreshed, and then the parent is told through
 * OnFiltersChangedFromDialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TextToSpeech.Wpf.Views;

namespace TextToSpeech.Wpf.Windows;

public partial class VoiceFiltersWindow : Window
{
    private readonly SelectVoiceView _parent;
    private readonly List<VoiceViewModel> _allVoices;
    /// <summary>
    /// Keyed by the chip's "category:value" string. This is the window's record of which chips are
    /// on, and an empty map is what makes the count report all voices.
    /// </summary>
    private readonly Dictionary<string, Button> _activeButtons = new();
    /// <summary>
    /// Guards this window's reads and writes of the parent's ActiveFilters; reads take a copy so
    /// later work runs outside the lock.
    /// </summary>
    private readonly object _filterLock = new();

    public VoiceFiltersWindow(SelectVoiceView parent, List<VoiceViewModel> voices)
    {
        InitializeComponent();
        _parent = parent;
        _allVoices = voices;
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // A failure while building is logged and swallowed, so the window can stay open with
        // sections only partly filled.
        try
        {
            BuildFilters();
            LoadActiveFilters();
            UpdateMatchingCount();
            UpdateSectionBadges();
        }
        catch (Exception ex)
        {
            StaticCl.logger?.Error($"VoiceFiltersWindow build failed: {ex.Message}");
        }
    }

    // ── Section header badges (count of active filters per category) ──
    private void UpdateSectionBadges()
    {
        SetBadge("Gender", BadgeGender, LblBadgeGender);
        SetBadge("AgeGroups", BadgeAgeGroup, LblBadgeAgeGroup);
        SetBadge("Capability", BadgeCapability, LblBadgeCapability);
        SetBadge("FrontendVoiceType", BadgeFrontendVoiceType, LblBadgeFrontendVoiceType);
        SetBadge("VoiceStyleNames", BadgeVoiceStyleNames, LblBadgeVoiceStyleNames);
        SetBadge("Personality", BadgePersonality, LblBadgePersonality);
        SetBadge("TailoredScenarios", BadgeTailoredScenarios, LblBadgeTailoredScenarios);
    }

    private void SetBadge(string key, Border badge, TextBlock label)
    {
        int count;
        lock (_filterLock)
        {
            // A category absent from the dictionary counts as zero, which collapses its badge.
            count = _parent.ActiveFilters.TryGetValue(key, out var values) ? values.Count : 0;
        }
        if (count > 0)
        {
            badge.Visibility = Visibility.Visible;
            label.Text = count.ToString();
        }
        else
        {
            badge.Visibility = Visibility.Collapsed;
        }
    }

    private void BuildFilters()
    {
        BuildSection(FlowGender, "Gender", new[] { "Female", "Male", "Neutral" });
        BuildSection(FlowAgeGroup, "AgeGroups", new[] { "Adult", "Child", "Senior", "YoungAdult" });
        BuildSection(FlowCapability, "Capability", new[] { "context-aware", "multi-lingual", "multi-style" });
        BuildSection(FlowFrontendVoiceType, "FrontendVoiceType", new[] { "Neural", "NeuralHD" });
        // The last three sections take their chip values from the voices themselves. For example,
        // "Cheerful, Sad" on one voice and "Sad" on another give the chips Cheerful and Sad.
        BuildSection(FlowVoiceStyleNames, "VoiceStyleNames", DistinctSplit(_allVoices, v => v.VoiceStyleNames));
        BuildSection(FlowPersonality, "Personality", DistinctSplit(_allVoices, v => v.Personality));
        BuildSection(FlowTailoredScenarios, "TailoredScenarios", DistinctSplit(_allVoices, v => v.TailoredScenarios));
    }

    private static string[] DistinctSplit(IEnumerable<VoiceViewModel> voices, Func<VoiceViewModel, string> selector)
    {
        // Blank entries are dropped both before splitting and after trimming, so "a,,b" yields
        // just a and b, sorted with the default string comparer.
        return voices
            .Select(selector)
            .Where(s => !string.IsNullOrEmpty(s))
            .SelectMany(s => s.Split(',').Select(x => x.Trim()))
            .Where(s => !string.IsNullOrEmpty(s))
            .Distinct()
            .OrderBy(s => s)
            .ToArray();
    }

    private void BuildSection(WrapPanel panel, string category, string[] values)
    {
        panel.Children.Clear();

        // Only a placeholder is shown when a category has no values; the loop below then adds
        // nothing.
        if (values.Length == 0)
            panel.Children.Add(new TextBlock
            {
                Text = "(no values available)",
                FontStyle = System.Windows.FontStyles.Italic,
                Foreground = (System.Windows.Media.Brush)FindResource("TextMutedBrush"),
                Margin = new Thickness(2, 2, 0, 0)
            });

        foreach (var value in values)
        {
            if (string.IsNullOrWhiteSpace(value)) continue;

            var btn = new Button
            {
                Content = value,
                Tag = null,
                Style = (Style)FindResource("FilterChip"),
                DataContext = $"{category}:{value}"
            };
            btn.Click += FilterButton_Click;
            panel.Children.Add(btn);
        }
    }

    private void LoadActiveFilters()
    {
        // Must run after BuildFilters, since it only walks the buttons already in the panels and
        // re-registers the ones that match.
        _activeButtons.Clear();

        Dictionary<string, HashSet<string>> safeFilters;
        lock (_filterLock)
        {
            safeFilters = _parent.ActiveFilters.ToDictionary(
                kvp => kvp.Key, kvp => new HashSet<string>(kvp.Value));
        }

        var panels = new[] { FlowGender, FlowAgeGroup, FlowCapability, FlowFrontendVoiceType,
                             FlowVoiceStyleNames, FlowPersonality, FlowTailoredScenarios };

        foreach (var panel in panels)
        {
            foreach (var btn in panel.Children.OfType<Button>())
            {
                var key = btn.DataContext?.ToString() ?? "";
                // Splitting into at most two parts keeps any colon inside the value, so
                // "Capability:a:b" gives "Capability" and "a:b".
                var parts = key.Split(':', 2);
                if (parts.Length != 2) continue;

                // Only values with a chip in this window can be re-activated; other stored values
                // stay in the parent's filters but light nothing here.
                if (safeFilters.TryGetValue(parts[0], out var vals) && vals.Contains(parts[1]))
                    Activate(btn);
            }
        }
    }

    private void FilterButton_Click(object sender, RoutedEventArgs e)
    {
        if (sender is not Button btn) return;

        var key = btn.DataContext?.ToString() ?? "";
        var parts = key.Split(':', 2);
        if (parts.Length != 2) return;

        string category = parts[0], value = parts[1];

        lock (_filterLock)
        {
            // The toggle direction comes from _activeButtons, not from the button's Tag.
            if (_activeButtons.ContainsKey(key))
            {
                Deactivate(btn);
                if (_parent.ActiveFilters.ContainsKey(category))
                {
                    _parent.ActiveFilters[category].Remove(value);
                    // Removing an emptied category keeps badge counts and matching from seeing a
                    // key with no values.
                    if (_parent.ActiveFilters[category].Count == 0)
                        _parent.ActiveFilters.Remove(category);
                }
            }
            else
            {
                Activate(btn);
                if (!_parent.ActiveFilters.ContainsKey(category))
                    _parent.ActiveFilters[category] = new HashSet<string>();
                _parent.ActiveFilters[category].Add(value);
            }
        }

        // Count and badges are refreshed before the parent is notified.
        UpdateMatchingCount();
        UpdateSectionBadges();
        _parent.OnFiltersChangedFromDialog();
    }

    private void Activate(Button btn)
    {
        var key = btn.DataContext?.ToString() ?? "";
        _activeButtons[key] = btn;
        btn.Tag = "active";
    }

    private void Deactivate(Button btn)
    {
        var key = btn.DataContext?.ToString() ?? "";
        _activeButtons.Remove(key);
        btn.Tag = null;
    }

    private void BtnClearAll_Click(object sender, RoutedEventArgs e)
    {
        // Iterates a copy because Deactivate removes entries from the dictionary being enumerated.
        foreach (var btn in _activeButtons.Values.ToList()) Deactivate(btn);
        _activeButtons.Clear();
        // Clears every category in the parent, including values that have no chip here.
        lock (_filterLock) { _parent.ActiveFilters.Clear(); }
        UpdateMatchingCount();
        UpdateSectionBadges();
        _parent.OnFiltersChangedFromDialog();
    }

    private void UpdateMatchingCount()
    {
        int count = CountMatchingVoices();
        // Whether a filter is active is judged from the chips in this window, not from the
        // parent's dictionary.
        if (_activeButtons.Count == 0)
            LblMatchingVoices.Text = $"✓ Showing all {_allVoices.Count} voices";
        else
            LblMatchingVoices.Text = $"✓ {count} voice{(count != 1 ? "s" : "")} match your filters";
    }

    private int CountMatchingVoices()
    {
        if (_activeButtons.Count == 0) return _allVoices.Count;

        Dictionary<string, HashSet<string>> safeFilters;
        lock (_filterLock)
        {
            safeFilters = _parent.ActiveFilters.ToDictionary(
                kvp => kvp.Key, kvp => new HashSet<string>(kvp.Value));
        }

        IEnumerable<VoiceViewModel> results = _allVoices;
        // Categories combine with AND and values within a category with OR, matched ignoring case.
        // For example, Gender {Female} with Personality {Warm, Calm} keeps a voice with Gender
        // "female" and Personality "Calm, Bright".
        foreach (var (category, values) in safeFilters)
        {
            if (values.Count == 0) continue;
            results = results.Where(v =>
            {
                var pv = GetPropertyValue(v, category);
                // A voice with no value for a filtered category is excluded.
                if (string.IsNullOrEmpty(pv)) return false;
                var voiceValues = pv.Split(',').Select(x => x.Trim());
                return values.Any(fv => voiceValues.Contains(fv, StringComparer.OrdinalIgnoreCase));
            });
        }

        return results.Count();
    }

    /// <summary>
    /// An unrecognised category name maps to an empty string, so filtering on it excludes every
    /// voice.
    /// </summary>
    private static string GetPropertyValue(VoiceViewModel voice, string propertyName) => propertyName switch
    {
        "Gender" => voice.Gender,
        "AgeGroups" => voice.AgeGroups,
        "Capability" => voice.Capability,
        "FrontendVoiceType" => voice.FrontendVoiceType,
        "VoiceStyleNames" => voice.VoiceStyleNames,
        "Personality" => voice.Personality,
        "TailoredScenarios" => voice.TailoredScenarios,
        _ => ""
    };

    private void BtnClose_Click(object sender, RoutedEventArgs e) => Close();
}
