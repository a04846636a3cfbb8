using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using ZalrevioModel;

namespace TextToSpeech.Wpf.Windows;

/// <summary>
/// Opened by HelpAboutWindow's "Update now" once the user has agreed. It starts the updater,
/// UpgradeProduct.exe next to the app, the way ucHelp.LaunchUpdaterInAdminMode does: as
/// administrator, with the product name as its argument. Closing the app, installing and
/// reopening, as HelpAboutWindow's prompt tells the user, is the updater's work.
/// </summary>
public partial class UpdaterWindow : Window
{
    public UpdaterWindow(string latestVersion)
    {
        InitializeComponent();
        LblHeaderTitle.Text = string.IsNullOrWhiteSpace(latestVersion)
            ? "Updating to the latest version"
            : "Updating to version " + latestVersion;
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        if (LaunchUpdaterInAdminMode())
            LblStatus.Text = "The updater has started. Follow its steps; the app will reopen when the update is installed.";
        PbBusy.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// The "runas" verb only works with UseShellExecute = true, and it triggers a UAC prompt. If
    /// the user declines, or the updater is missing, Process.Start throws and the reason is shown
    /// here instead.
    /// </summary>
    private bool LaunchUpdaterInAdminMode()
    {
        try
        {
            string updaterPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpgradeProduct.exe");
            string productName = MagicString.StpSpeechStudio.ToString();

            ProcessStartInfo psi = new ProcessStartInfo(updaterPath)
            {
                Arguments = productName,
                Verb = "runas",
                UseShellExecute = true
            };

            Process.Start(psi);
            return true;
        }
        catch (Exception ex)
        {
            StaticCl.logger?.Error("UpdaterWindow.LaunchUpdaterInAdminMode: " + ex.Message);
            LblStatus.Text = "Failed to launch updater in admin mode: " + ex.Message;
            return false;
        }
    }

    private void BtnClose_Click(object sender, RoutedEventArgs e) => Close();
}
