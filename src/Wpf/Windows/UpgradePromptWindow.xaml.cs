/*
 * Shows an upgrade prompt with a caller-supplied title and message and a fixed benefits list. The
 * upgrade button opens the pricing page, records a usage stat and closes with DialogResult true;
 * the later link closes with false.
 */
using System.Diagnostics;
using System.Windows;

namespace TextToSpeech.Wpf.Windows;

public partial class UpgradePromptWindow : Window
{
    /// <summary>
    /// As a static field, the voice count is fixed when the type is first used.
    /// </summary>
    private static readonly string[] Benefits = new[]
    {
        $"{StaticCl.GetVoiceCount()} voices in 80+ languages",
        "Unlimited audio length",
        "AI Video Dubbing & Translation",
        "Unlimited video downloads",
        "Speech-to-Text (5 hrs/month)",
        "SSML editor + multi-voice scripts",
        "Priority support",
    };

    public UpgradePromptWindow(string title, string message)
    {
        InitializeComponent();
        // Null arguments become empty text.
        LblHeaderTitle.Text = title ?? "";
        LblMessage.Text = message ?? "";
        BenefitsList.ItemsSource = Benefits;
    }

    private void BtnUpgrade_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            Process.Start(new ProcessStartInfo
            {
                FileName = "https://www.vendor.example/speech-studio.html#ttsprice",
                UseShellExecute = true
            });
            // Runs only if Process.Start did not throw.
            ActivityStat.AddData("ProFeature", 1, 0, 0);
        }
        catch { }

        // Set outside the try, so the result is true even if the page could not be opened; in WPF,
        // setting DialogResult requires the window to have been opened with ShowDialog.
        DialogResult = true;
        Close();
    }

    private void LnkLater_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }
}
