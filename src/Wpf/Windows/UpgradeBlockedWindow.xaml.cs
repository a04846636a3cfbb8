using System.Diagnostics;
using System.Windows;

namespace TextToSpeech.Wpf.Windows;

/// <summary>
/// Shown by the text views when the licence refuses the action or the service answers ERROR.
/// It shows the given message, or a default text when there is none, and offers the same
/// upgrade path as UpgradePromptWindow and UpgradeProWindow's Buy Now: the pricing page.
/// </summary>
public partial class UpgradeBlockedWindow : Window
{
    private const string DefaultMessage =
        "Your current plan does not allow this, or it has expired. Upgrade to Pro to keep using this feature.";

    /// <param name="message">The text to show; null or blank shows the default text.</param>
    public UpgradeBlockedWindow(string? message = null)
    {
        InitializeComponent();
        LblMessage.Text = string.IsNullOrWhiteSpace(message) ? DefaultMessage : message;
    }

    /// <summary>
    /// The callers open this window only while StaticCl.UpgradeFormVisible is false, so the flag
    /// is held for as long as the window is shown, and one refusal never stacks a second dialog.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e) => StaticCl.UpgradeFormVisible = true;

    private void Window_Closed(object? sender, EventArgs e) => StaticCl.UpgradeFormVisible = false;

    private void BtnUpgrade_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // As in UpgradePromptWindow, a failure to open the browser or record the stat is
            // swallowed; the dialog still reports true.
            Process.Start(new ProcessStartInfo
            {
                FileName = "https://www.vendor.example/speech-studio.html#ttsprice",
                UseShellExecute = true
            });
            ActivityStat.AddData("GoProClicked", 1, 0, 0);
        }
        catch { }

        DialogResult = true;
        Close();
    }

    private void LnkLater_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }
}
