using System.Windows;

namespace TextToSpeech.Wpf.Windows;

/// <summary>
/// Modal dialog shown when the license verification blocks usage of the app.
/// </summary>
public partial class AccessBlockedWindow : Window
{
    /// <param name="productName">Name shown in the message.</param>
    /// <param name="reason">Optional reason, shown in the detail text.</param>
    public AccessBlockedWindow(string productName, string reason = "")
    {
        InitializeComponent();

        // A null productName becomes empty here. The interpolation below also renders null as
        // empty.
        LblProduct.Text = productName ?? "";
        LblMessage.Text =
            $"Your access to {productName} has been blocked.";

        // Blank or whitespace-only reasons get the generic text, which also covers the case where
        // the licence could not be verified.
        LblDetail.Text = string.IsNullOrWhiteSpace(reason)
            ? "If you think this is a mistake, contact our support team and we'll get it sorted right away. " +
              "This can also happen if the app hasn't been able to verify your license for a while — reconnecting to the internet usually clears it."
            : $"Reason: {reason}\n\nIf you think this is a mistake, contact our support team and we'll get it sorted right away.";
    }

    private static void OpenSupportMail()
    {
        try { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mailto:support@speechstudio.example") { UseShellExecute = true }); }
        catch { }
    }

    private void Email_Click(object sender, RoutedEventArgs e) => OpenSupportMail();
    private void Contact_Click(object sender, RoutedEventArgs e) => OpenSupportMail();
    private void Close_Click(object sender, RoutedEventArgs e) => Close();

    /// <summary>
    /// Static helper: show the modal and exit the app.
    /// Safe to call from any thread.
    /// </summary>
    public static void ShowAndExit(string productName, string reason = "")
    {
        var app = System.Windows.Application.Current;
        // Off the UI thread, this re-enters synchronously on the dispatcher, so the caller blocks
        // until the dialog is closed and shutdown has been requested.
        if (app is not null && !app.Dispatcher.CheckAccess())
        {
            app.Dispatcher.Invoke(() => ShowAndExit(productName, reason));
            return;
        }

        try
        {
            try
            {
                var wnd = new AccessBlockedWindow(productName, reason);

                // Branded modal over the main window
                var mainWpf = app?.MainWindow;
                // The owner is set only when a visible main window exists, because an owner that
                // is not visible would hide the dialog.
                if (mainWpf is not null && mainWpf != wnd && mainWpf.IsVisible)
                    wnd.Owner = mainWpf;

                // If building or showing the dialog throws, the MessageBox below still tells the
                // user why the app is ending.
                wnd.ShowDialog();
            }
            catch
            {
                // Worst-case fallback so we never freeze silently
                try
                {
                    System.Windows.MessageBox.Show(
                        $"Your access to {productName} has been blocked.\n\n" +
                        $"Please contact support@speechstudio.example for assistance.",
                        "Access Blocked",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
                catch { }
            }
        }
        finally
        {
            // This runs in finally, so shutdown is requested whichever way the dialog path ends.
            // With no Application, nothing shuts down here.
            try { app?.Shutdown(); } catch { }
        }
    }
}
