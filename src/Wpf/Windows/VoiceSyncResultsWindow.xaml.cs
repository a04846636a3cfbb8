using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace TextToSpeech.Wpf.Windows;

/// <summary>
/// Voice sync review window — shows added, updated, and deactivated voices.
/// Lets users review changes before applying or see the result after syncing.
/// </summary>
public partial class VoiceSyncResultsWindow : Window
{
    /// <summary>
    /// Kept so ShowAsCompleted can rebuild the summary from the same counts.
    /// </summary>
    private readonly VoiceSyncChangeset _changeset;

    /// <summary>True when the user clicked Apply.</summary>
    public bool UserApplied { get; private set; }

    public VoiceSyncResultsWindow(VoiceSyncChangeset changeset)
    {
        InitializeComponent();
        _changeset = changeset;
        PopulateUI();
    }

    private void PopulateUI()
    {
        // Added, Updated and Deactivated must all be non-null. Their counts decide every section's
        // visibility.
        var totalChanges = _changeset.Added.Count +
                           _changeset.Updated.Count +
                           _changeset.Deactivated.Count;

        if (totalChanges == 0)
        {
            // Already up to date
            PnlUpToDate.Visibility    = Visibility.Visible;
            // With nothing to apply, only one button is shown, relabelled Close. It still runs
            // BtnCancel_Click and returns false.
            BtnApply.Visibility       = Visibility.Collapsed;
            BtnCancel.Content         = "Close";
            LblSubtitle.Text          = "No changes detected.";
            return;
        }

        // Compose subtitle
        var parts = new List<string>();
        if (_changeset.Added.Count       > 0) parts.Add($"{_changeset.Added.Count} new");
        if (_changeset.Updated.Count     > 0) parts.Add($"{_changeset.Updated.Count} updated");
        if (_changeset.Deactivated.Count > 0) parts.Add($"{_changeset.Deactivated.Count} to remove");
        // The list of parts is never empty here, because totalChanges is above zero. For example,
        // 3 added and 1 removed gives "Found 3 new · 1 to remove — review before applying."
        LblSubtitle.Text = "Found " + string.Join(" · ", parts) + " — review before applying.";

        // Threshold warning
        if (_changeset.BelowThreshold)
        {
            // This warning only informs the user. Apply stays enabled, so the user can still apply
            // a short list.
            PnlThresholdWarning.Visibility = Visibility.Visible;
            LblThresholdWarning.Text =
                $"Azure returned only {_changeset.FetchedCount} voices (expected 400+). " +
                "This may indicate an API issue. Review carefully before applying.";
        }

        // Added section
        if (_changeset.Added.Count > 0)
        {
            SectionAdded.Visibility  = Visibility.Visible;
            LblAddedCount.Text       = _changeset.Added.Count.ToString();
            // The lists are bound directly to the changeset collections. Each item needs
            // DisplayName, ShortName and Language properties, or WPF shows blank text instead of
            // throwing.
            ListAdded.ItemsSource    = _changeset.Added;
            ListAdded.ItemTemplate   = VoiceEntryTemplate();
        }

        // Updated section
        if (_changeset.Updated.Count > 0)
        {
            SectionUpdated.Visibility  = Visibility.Visible;
            LblUpdatedCount.Text       = _changeset.Updated.Count.ToString();
            ListUpdated.ItemsSource    = _changeset.Updated;
            ListUpdated.ItemTemplate   = VoiceEntryTemplate();
        }

        // Deactivated section
        if (_changeset.Deactivated.Count > 0)
        {
            SectionDeactivated.Visibility  = Visibility.Visible;
            LblDeactivatedCount.Text       = _changeset.Deactivated.Count.ToString();
            ListDeactivated.ItemsSource    = _changeset.Deactivated;
            ListDeactivated.ItemTemplate   = VoiceEntryTemplate();
        }
    }

    /// <summary>
    /// Builds a compact DataTemplate showing DisplayName + ShortName + Language.
    /// Uses FrameworkElementFactory so no separate XAML resource is needed.
    /// </summary>
    private static DataTemplate VoiceEntryTemplate()
    {
        // Each call builds a new template, so each of the three lists gets its own instance.
        var tpl = new DataTemplate();

        var grid = new FrameworkElementFactory(typeof(Grid));
        grid.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 3, 0, 3));

        // Column definitions are not UI elements, so the factory cannot append them as children;
        // each grid made from the template gets them when it loads.
        // The two star columns share the leftover width equally after the Auto language column.
        // For example, 600 px wide with a 60 px locale plus a 12 px margin leaves 264 px each.
        grid.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler((sender, _) =>
        {
            var columns = ((Grid)sender).ColumnDefinitions;
            if (columns.Count > 0) return;
            columns.Add(new ColumnDefinition { Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });
            columns.Add(new ColumnDefinition { Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });
            columns.Add(new ColumnDefinition { Width = System.Windows.GridLength.Auto });
        }));

        var name = new FrameworkElementFactory(typeof(TextBlock));
        name.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("DisplayName"));
        name.SetValue(TextBlock.FontSizeProperty, 12.0);
        name.SetValue(TextBlock.FontWeightProperty, System.Windows.FontWeights.SemiBold);
        name.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
        name.SetValue(Grid.ColumnProperty, 0);
        grid.AppendChild(name);

        var shortName = new FrameworkElementFactory(typeof(TextBlock));
        shortName.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("ShortName"));
        shortName.SetValue(TextBlock.FontSizeProperty, 11.0);
        shortName.SetValue(TextBlock.ForegroundProperty, new System.Windows.Media.SolidColorBrush(
            System.Windows.Media.Color.FromRgb(100, 116, 139)));
        shortName.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
        shortName.SetValue(Grid.ColumnProperty, 1);
        grid.AppendChild(shortName);

        var locale = new FrameworkElementFactory(typeof(TextBlock));
        locale.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("Language"));
        locale.SetValue(TextBlock.FontSizeProperty, 11.0);
        locale.SetValue(TextBlock.ForegroundProperty, new System.Windows.Media.SolidColorBrush(
            System.Windows.Media.Color.FromRgb(100, 116, 139)));
        // The locale column is Auto and has no trimming, so it always shows in full. The name and
        // short name absorb any squeeze with ellipses.
        locale.SetValue(Grid.ColumnProperty, 2);
        locale.SetValue(FrameworkElement.MarginProperty, new Thickness(12, 0, 0, 0));
        grid.AppendChild(locale);

        tpl.VisualTree = grid;
        return tpl;
    }

    /// <summary>
    /// Marks the window as completed: changes button to Close and updates title.
    /// </summary>
    public void ShowAsCompleted()
    {
        Title = "Voice Sync Complete";
        LblTitle.Text    = "Voice Sync Complete";

        var parts = new List<string>();
        if (_changeset.Added.Count       > 0) parts.Add($"{_changeset.Added.Count} added");
        if (_changeset.Updated.Count     > 0) parts.Add($"{_changeset.Updated.Count} updated");
        if (_changeset.Deactivated.Count > 0) parts.Add($"{_changeset.Deactivated.Count} deactivated");
        // If the changeset has no changes, the subtitle is just "Done! " with nothing after it.
        LblSubtitle.Text = "Done! " + string.Join(" · ", parts);

        // After completion there is nothing left to apply, so only Close remains.
        BtnApply.Visibility = Visibility.Collapsed;
        BtnCancel.Content   = "Close";
    }

    // ── Button handlers ──────────────────────────────────────────────────────

    private void BtnApply_Click(object sender, RoutedEventArgs e)
    {
        UserApplied   = true;
        // Setting DialogResult closes a window opened with ShowDialog, so UserApplied is set
        // first. Setting it on a window opened with Show throws InvalidOperationException.
        DialogResult  = true;
    }

    private void BtnCancel_Click(object sender, RoutedEventArgs e)
    {
        // IsCancel routes the Escape key here as well as mouse clicks.
        DialogResult = false;
    }

    // Header close button
    private void BtnClose_Click(object sender, RoutedEventArgs e)
    {
        // The header ✕ ends the dialog the same way as Cancel, leaving UserApplied false.
        DialogResult = false;
    }
}
