/*
 * Runs the Pro upgrade window: a fixed benefits list, a purchase link, a license key box, and a
 * support card showing the device identifier and the stored key. On load it shows the current Pro
 * state and fills the support card. If the logged-in user already has a stored key, it runs the
 * same activation routine as the Activate button. Activation first revokes the stored key, then
 * posts the entered key and device identifiers to an activation function and turns the reply into
 * a status message. On success it saves the key, rechecks the license, and updates the shared
 * StaticCl state and the owning main window.
 */
using System.Diagnostics;
using System.Net.Mail;
using System.Windows;
using Newtonsoft.Json;
using TextToSpeech.Wpf.Localization;

namespace TextToSpeech.Wpf.Windows;

public partial class UpgradeProWindow : Window
{
    /// <summary>
    /// Static initializers run once, when the type is first used, so the voice count from
    /// StaticCl.GetVoiceCount is captured at that moment and reused by every later window.
    /// </summary>
    private static readonly string[] BenefitsCopy = new[]
    {
        $"{StaticCl.GetVoiceCount()} voices · 80+ languages",
        "Unlimited audio length",
        "AI Video Dubbing & Translation",
        "Speech-to-Text (5 hrs/month)",
        "PDF / DOC / TXT file import",
        "SSML editor + multi-voice scripts",
        "Unlimited video downloads",
        "9 hrs FREE TTS via Azure",
        "Priority support",
    };

    public UpgradeProWindow()
    {
        InitializeComponent();

        BenefitsList.ItemsSource = BenefitsCopy;
    }

    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // Both checks are needed because the status text includes the license type taken from
        // CurrentFeatures; a Pro flag with null features leaves the label untouched.
        if (StaticCl.isUserPro && StaticCl.CurrentFeatures != null)
        {
            LblLicenseStatus.Text = "License Active — " + StaticCl.CurrentFeatures.GetDisplayType();
            LblLicenseStatus.Foreground = (System.Windows.Media.Brush)FindResource("SuccessBrush");
        }

        // Filled before auto-activation, so the support card shows the device id and stored key
        // even if activation later fails.
        PopulateSupportDetails();

        try
        {
            if (StaticCl.loggedUserObj != null)
            {
                if (!string.IsNullOrEmpty(StaticCl.loggedUserObj.LicenseKey))
                {
                    TxtLicenseKey.Text = StaticCl.loggedUserObj.LicenseKey;
                    // Because ActivateLicenseAsync first revokes the stored key, opening the
                    // window revokes and then reactivates this same key.
                    await ActivateLicenseAsync();
                }
                else
                {
                    TxtLicenseKey.Text = "";
                }
            }
        }
        catch (Exception ex)
        {
            // An async void handler has no caller to observe a failure, so any exception is logged
            // as a warning instead.
            StaticCl.logger?.Warn("UpgradeProWindow.Window_Loaded auto-activate failed: " + ex.Message);
        }
    }

    private void BtnBuyNow_Click(object sender, RoutedEventArgs e)
    {
        OpenUrl("https://www.vendor.example/speech-studio.html#ttsprice");
    }

    private async void BtnActivate_Click(object sender, RoutedEventArgs e)
    {
        await ActivateLicenseAsync();
    }

    /// <summary>
    /// A failure is caught and reported through LblLicenseStatus and the log rather than rethrown.
    /// </summary>
    private async Task ActivateLicenseAsync()
    {
        var sessionLogs = new List<string>();
        // Each helper writes to StaticCl.logger when one exists and also appends to sessionLogs,
        // adding a WARN or ERROR prefix where it applies.
        void Log(string m) { StaticCl.logger?.Info(m); sessionLogs.Add(m); }
        void Warn(string m) { StaticCl.logger?.Warn(m); sessionLogs.Add("WARN: " + m); }
        void LogErr(string m) { StaticCl.logger?.Error(m); sessionLogs.Add("ERROR: " + m); }

        Log("=== One-Time License Activation started ===");

        try
        {
            // Showing the busy indicator and disabling the button block a second overlapping
            // attempt; the finally block restores both on every path, including the early return
            // on a null response.
            PbBusy.Visibility = Visibility.Visible;
            BtnActivate.IsEnabled = false;
            LblLicenseStatus.Text = "";

            // The key revoked is the one stored for the user, not the one typed; an empty stored
            // key means there is nothing to revoke.
            string oldKey = StaticCl.loggedUserObj?.LicenseKey ?? "";
            if (!string.IsNullOrEmpty(oldKey))
            {
                try
                {
                    var revokePayload = new z<string, string>(oldKey, ZalrevioLicenseUtility.LicUtilityCl.UniqueId);
                    var revokeJson = JsonConvert.SerializeObject(revokePayload);
                    // The revoke result is discarded and any exception is swallowed, so activation
                    // goes ahead whether or not the revoke succeeded.
                    await ZalrevioLicenseUtility.LicUtilityCl.CallAzureFunctionUsingHttpPollyAzureResp(
                        ZalrevioLicenseUtility.LicUtilityCl.azFnRevokeLicenseV2, revokeJson, "");
                }
                catch { /* best-effort */ }
            }

            // The product name is the string form of MagicString value 33; both device identifiers
            // come from the license utility's static state.
            var data = new ZalrevioModel.Payload
            {
                UniqueId = ZalrevioLicenseUtility.LicUtilityCl.UniqueId,
                LicenseKey = TxtLicenseKey.Text.ToString(),
                ProductName = ((ZalrevioModel.MagicString)33).ToString(),
                UniqueIdUninc = ZalrevioLicenseUtility.LicUtilityCl.UniqueIdUninc,
            };

            var jsonString = JsonConvert.SerializeObject(data);
            // Only the identifiers and product name are logged, which keeps the typed key out of
            // the log line.
            Log("Payload: " + JsonConvert.SerializeObject(new { data.UniqueId, data.ProductName, data.UniqueIdUninc }));

            var resp = await ZalrevioLicenseUtility.LicUtilityCl.CallAzureFunctionUsingHttpPollyGeneric<ZalrevioModel.AzureResp>(
                ZalrevioLicenseUtility.LicUtilityCl.azFnProductActivation, jsonString, "");
            Log("Response: " + resp?.ResponseResult);

            var successBrush = (System.Windows.Media.Brush)FindResource("SuccessBrush");
            var errorBrush = (System.Windows.Media.Brush)FindResource("ErrorBrush");

            if (resp == null)
            {
                LblLicenseStatus.Text = "Could not reach activation server. Try again.";
                LblLicenseStatus.Foreground = errorBrush;
                Warn("Activation response was null");
                return;
            }

            // ResponseResult is compared with the string forms of MagicString 3, 2, 1 and 0, in
            // that order. The first match picks the message; any other string reaches the final
            // else, which only logs it and leaves the label blank.
            if (resp.ResponseResult == ((ZalrevioModel.MagicString)3).ToString())
            {
                LblLicenseStatus.Text = "Key not valid";
                LblLicenseStatus.Foreground = errorBrush;
                Warn("INVALID_KEY");
            }
            else if (resp.ResponseResult == ((ZalrevioModel.MagicString)2).ToString())
            {
                LblLicenseStatus.Text = "This license key has expired. Please renew to continue using Pro features.";
                LblLicenseStatus.Foreground = errorBrush;
                Warn("KEY_EXPIRED");
            }
            else if (resp.ResponseResult == ((ZalrevioModel.MagicString)1).ToString())
            {
                LblLicenseStatus.Text = "Key already activated on another machine";
                LblLicenseStatus.Foreground = errorBrush;
                Warn("KEY_ALREADY_USED");
            }
            else if (resp.ResponseResult == ((ZalrevioModel.MagicString)0).ToString())
            {
                // This message is shown at once and is replaced with the license type if the later
                // check returns "PRO".
                LblLicenseStatus.Text = "Activation Successful — you can close this window";
                LblLicenseStatus.Foreground = successBrush;
                Log("ACTIVATE_SUCCESS");

                try
                {
                    using var ctx = new text2speechDbContext();
                    // The key is set on the shared in-memory user before saving, so it stays there
                    // even if SaveChanges fails.
                    StaticCl.loggedUserObj.LicenseKey = TxtLicenseKey.Text.ToString();
                    ctx.Update(StaticCl.loggedUserObj);
                    ctx.SaveChanges();
                }
                catch (Exception dbEx) { Warn("DB save licence key failed: " + dbEx.Message); }

                // Copies the saved key into the license utility's static LicenseKey before
                // CheckLicense is called.
                ZalrevioLicenseUtility.LicUtilityCl.LicenseKey = StaticCl.loggedUserObj.LicenseKey;
                PopulateSupportDetails(); // refresh License Key display + Copy buttons
                var re = await ZalrevioLicenseUtility.LicUtilityCl.CheckLicense(ZalrevioLicenseUtility.LicUtilityCl.azFnLicCheckV2);
                // Only the exact string "PRO" upgrades the session; any other result keeps the
                // earlier success message and leaves StaticCl.isUserPro as it was.
                if (re == "PRO")
                {
                    StaticCl.isUserPro = true;
                    // Built from the product name, license type and valid-until value that the
                    // utility holds after CheckLicense.
                    StaticCl.CurrentFeatures = ZalrevioLicenseUtility.LicenseFeatures.GetFeatures(
                        ZalrevioLicenseUtility.LicUtilityCl.ProductName,
                        ZalrevioLicenseUtility.LicUtilityCl.LicenseTypeFromServer,
                        ZalrevioLicenseUtility.LicUtilityCl.LicenseValidUptoFromServer);
                    try
                    {
                        // The verification time is stored in UTC; if saving it fails, only a
                        // warning is logged and the Pro state is still applied.
                        StaticCl.loggedUserObj.LicenseKeyLastVerifiedAndFoundPro = DateTime.UtcNow;
                        using var ctxV = new text2speechDbContext();
                        ctxV.Update(StaticCl.loggedUserObj);
                        ctxV.SaveChanges();
                    }
                    catch (Exception persistEx)
                    {
                        Warn("Persist LicenseKeyLastVerifiedAndFoundPro failed: " + persistEx.Message);
                    }
                    Log("User is PRO");
                    LblLicenseStatus.Text = "Activation Successful — " + (StaticCl.CurrentFeatures?.GetDisplayType() ?? "PRO");
                    LblLicenseStatus.Foreground = successBrush;

                    // Only a MainWindow owner is refreshed; with no owner, or another owner type,
                    // no other window is updated here.
                    if (Owner is MainWindow mainWin)
                    {
                        try { mainWin.RefreshAllLicenseUI(); } catch { /* defensive */ }
                    }
                }
            }
            else
            {
                Warn("Unexpected response: " + resp.ResponseResult);
            }

            // Counted once for each attempt that got a response, whatever the result; a null
            // response returns before reaching this point.
            try { ActivityStat.AddData("ActivationDetail", 1, 0, 0); }
            catch (Exception statEx) { LogErr($"ActivityStat error: {statEx}"); }
        }
        catch (Exception ex)
        {
            LogErr($"Exception in activation: {ex}");
            LblLicenseStatus.Text = "Error during activation. Please try again.";
            LblLicenseStatus.Foreground = (System.Windows.Media.Brush)FindResource("ErrorBrush");
        }
        finally
        {
            PbBusy.Visibility = Visibility.Collapsed;
            BtnActivate.IsEnabled = true;
            Log("=== One-Time License Activation ended ===");
        }
    }

    // Populates the support card with the device identifier and the stored licence key.
    private void PopulateSupportDetails()
    {
        try
        {
            // UniqueId is read in its own try, so a failure there still lets the key part run; a
            // null or whitespace id shows "(unavailable)".
            string id = "";
            try { id = ZalrevioLicenseUtility.LicUtilityCl.UniqueId ?? ""; } catch { }
            TxtDeviceId.Text = string.IsNullOrWhiteSpace(id) ? "(unavailable)" : id;

            string key = StaticCl.loggedUserObj?.LicenseKey ?? "";

            if (string.IsNullOrWhiteSpace(key))
            {
                // The placeholder starts with "(", which CopyValue treats as having no value; the
                // Copy button is also disabled.
                TxtLicenseKeyDisplay.Text = "(No key stored on this device — your PRO access is verified by the Device Identifier below.)";
                BtnCopyKey.IsEnabled = false;
            }
            else
            {
                TxtLicenseKeyDisplay.Text = key;
                BtnCopyKey.IsEnabled = true;
            }
        }
        catch (Exception ex)
        {
            StaticCl.logger?.Warn("PopulateSupportDetails: " + ex.Message);
        }
    }

    private void BtnCopyKey_Click(object sender, RoutedEventArgs e)
        => CopyValue(TxtLicenseKeyDisplay.Text, LblCopyKey);

    private void BtnCopyDeviceId_Click(object sender, RoutedEventArgs e)
        => CopyValue(TxtDeviceId.Text, LblCopyDeviceId);

    /// <summary>
    /// Copies the text to the clipboard and briefly changes the label's caption to "Copied!".
    /// </summary>
    private static void CopyValue(string text, System.Windows.Controls.TextBlock feedbackLabel)
    {
        try
        {
            // Placeholders such as "(unavailable)" start with "(", so they are never copied.
            if (string.IsNullOrWhiteSpace(text) || text.StartsWith("(")) return;
            System.Windows.Clipboard.SetText(text);
            // A click within 2 s of the last one leaves the restore to that click's timer.
            if (feedbackLabel.Text == "Copied!") return;
            // The current caption is saved so the timer can put back exactly what was there.
            var original = feedbackLabel.Text;
            feedbackLabel.Text = "Copied!";
            // Restores the caption after 2 s.
            var timer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
            // Stopping the timer inside its own Tick makes it fire only once.
            timer.Tick += (_, _) => { feedbackLabel.Text = original; timer.Stop(); };
            timer.Start();
        }
        catch { }
    }

    private static void OpenUrl(string url)
    {
        try
        {
            // UseShellExecute hands the URL to the system's default handler. If that fails, the
            // URL is shown in a localized error box so the user can open it by hand.
            Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                L.Get("L4_OpenLinkFailed") + "\n" + L.Get("L4_OpenManually") + " " + url + "\n\n" + L.Get("L4_ErrorPrefix") + " " + ex.Message,
                L.Get("Common_Error"),
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }
    }
}
