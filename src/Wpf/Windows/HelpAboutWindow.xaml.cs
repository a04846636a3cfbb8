/*
 * Fills the About window with the version, the credits list and the feedback and update handlers,
 * and routes feedback and update checks through LicUtilityCl's backend call. Both calls serialize
 * a Payload to JSON and read back an AzureResp, whose ResponseResult drives the status text. The
 * update check stores the found version in _latestVersion and only then reveals the Update Now
 * button, so that button always works from the last successful check. Web, mail and scheduling
 * links all go through OpenInBrowser.
 */
using System;
using System.Diagnostics;
using System.Net.Mail;
using System.Reflection;
using System.Windows;
using Newtonsoft.Json;
using ZalrevioLicenseUtility;
using TextToSpeech.Wpf.Localization;
using ZalrevioModel;

namespace TextToSpeech.Wpf.Windows
{
    /// <summary>
    /// Help → About screen. Shows the current version and credits, supports the
    /// "Check for update / Update now" flow against the backend, and lets the
    /// user send feedback.
    /// </summary>
    public partial class HelpAboutWindow : Window
    {
        // The latest version reported by the backend; set when an update is found
        // and later handed to UpdaterWindow via "Update now".
        private string _latestVersion = "";

        public HelpAboutWindow()
        {
            InitializeComponent();
            LblVersion.Text = "Version " + GetCurrentDllVersion()?.ToString();
            PopulateCredits();
        }

        // The third-party components this app is built on, shown in the credits list.
        private void PopulateCredits()
        {
            // The items are anonymous objects, so WPF bindings resolve Name and License by name at
            // runtime. Renaming either property breaks the display silently instead of at compile
            // time.
            CreditsList.ItemsSource = new[]
            {
                new { Name = "NAudio — audio capture, playback, and MP3 encoding", License = "MIT" },
                new { Name = "NAudio.Lame + LAME (libmp3lame) — MP3 encoder", License = "LGPL" },
                new { Name = "SkiaSharp — 2D graphics & waveform rendering", License = "MIT" },
                new { Name = "HarfBuzzSharp + HarfBuzz — text shaping", License = "MIT" },
                new { Name = "Microsoft.CognitiveServices.Speech — Azure Speech SDK", License = "Microsoft Software License" },
                new { Name = "Azure AI Services (Speech, Translator, OpenAI) — cloud inference", License = "Microsoft Online Services" },
                new { Name = "Azure.AI.OpenAI / Azure.Storage.Blobs / Azure.Core", License = "MIT" },
                new { Name = "FFmpeg — media conversion, audio filtering (afftdn, dynaudnorm)", License = "LGPL-2.1+" },
                new { Name = "YoutubeExplode — YouTube video metadata & streams", License = "LGPL-3.0" },
                new { Name = "Newtonsoft.Json — JSON serialization", License = "MIT" },
                new { Name = "Microsoft.EntityFrameworkCore — data access", License = "MIT" },
                new { Name = "Microsoft.Data.Sqlite + SQLite (e_sqlite3)", License = "MIT / Public Domain" },
                new { Name = "NLog — application logging", License = "BSD-3-Clause" },
                new { Name = "log4net — application logging", License = "Apache-2.0" },
                new { Name = "Polly — resilience & transient-fault handling", License = "BSD-3-Clause" },
                new { Name = "Markdig — Markdown rendering", License = "BSD-2-Clause" },
                new { Name = "Tiktoken — OpenAI token counting", License = "MIT" },
                new { Name = "AngleSharp + ExCSS — HTML/CSS parsing", License = "MIT" },
                new { Name = "Syncfusion Essential Studio WinForms — UI controls", License = "Community License" },
                new { Name = "OpenTK — OpenGL bindings", License = "MIT" },
                new { Name = "SautinSoft.Document / PdfFocus — DOC/PDF import", License = "Commercial" },
                new { Name = ".NET 8 Runtime, WPF, WinForms — runtime & UI frameworks", License = "MIT (Microsoft)" },
            };
        }

        #region Version check / update

        private static Version GetCurrentDllVersion()
        {
            // The version is read from the assembly that holds MainForm1, not necessarily from
            // this window's own assembly.
            Assembly asm = Assembly.GetAssembly(typeof(MainForm1));
            return asm?.GetName().Version ?? new Version(0, 0, 0, 0);
        }

        /// <summary>
        /// Strict email check: plain local@domain.tld shape (no display name),
        /// a domain with a dotted, non-edge TLD, and no trailing/leading garbage.
        /// </summary>
        private static bool IsValidEmail(string email)
        {
            // Null, empty and whitespace-only input are rejected before MailAddress is tried.
            // Trimming first keeps surrounding spaces from failing the Address comparison below.
            if (string.IsNullOrWhiteSpace(email)) return false;
            email = email.Trim();

            // MailAddress.TryCreate-equivalent acceptance of the address form
            // (rejects display-name forms by requiring the parsed address to equal the input).
            try
            {
                // MailAddress throws on malformed input, and the catch turns that into false.
                var parsed = new MailAddress(email);
                // Parsed.Address drops any display name, so it differs from the input whenever one
                // was given.
                if (parsed.Address != email) return false; // e.g. "Dave <d@x.co>" fails
            }
            catch
            {
                return false;
            }

            // Tighten: require a dotted, non-edge TLD on the domain part
            // (MailAddress.Host alone permits "user@com" single-label domains).
            int at = email.LastIndexOf('@');
            // LastIndexOf is used so that an '@' inside a quoted local part doesn't split the
            // domain too early. Without any '@', the domain is empty and the check fails.
            string domain = at >= 0 ? email[(at + 1)..] : "";
            int dot = domain.LastIndexOf('.');
            return dot > 0 && dot < domain.Length - 1;
        }

        private async void BtnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // The caption is captured now so the finally block can restore it after the temporary
            // "Please wait...".
            string originalText = (string)BtnSubmit.Content;
            string msgBody = (TxtMessage.Text ?? "").Trim();
            string fromEmail = (TxtEmail.Text ?? "").Trim();

            // Validate before anything.
            if (!IsValidEmail(fromEmail))
            {
                // Both validation failures return before the try, so the button is never disabled
                // or relabelled for them. The email is checked before the message.
                LblMailStatus.Foreground = (System.Windows.Media.Brush)FindResource("ErrorBrush");
                LblMailStatus.Text = "Please enter a valid email address so we can reply.";
                TxtEmail.Focus();
                return;
            }
            if (string.IsNullOrWhiteSpace(msgBody))
            {
                LblMailStatus.Foreground = (System.Windows.Media.Brush)FindResource("ErrorBrush");
                LblMailStatus.Text = "Please type a message before sending.";
                TxtMessage.Focus();
                return;
            }

            try
            {
                // The button is disabled for the whole await so a second click can't send the same
                // feedback twice.
                BtnSubmit.Content = "Please wait...";
                BtnSubmit.IsEnabled = false;
                LblMailStatus.Foreground = (System.Windows.Media.Brush)FindResource("PrimaryBrush");
                LblMailStatus.Text = "";

                Payload objPayload = new()
                {
                    Subject = "User Feedback",
                    Body = msgBody,
                    FromEmail = fromEmail,
                    ProductName = MagicString.productName.ToString(),
                    UniqueId = LicUtilityCl.UniqueId,
                };

                string jsonString = JsonConvert.SerializeObject(objPayload);

                // Only a ResponseResult equal to MagicString.trueString counts as sent. A null
                // response and any other result both show the same error text.
                AzureResp resp = await LicUtilityCl.CallAzureFunctionUsingHttpPollyGeneric<AzureResp>(
                    LicUtilityCl.azFnUserFeedback, jsonString, "");

                if (resp is null)
                {
                    LblMailStatus.Foreground = (System.Windows.Media.Brush)FindResource("ErrorBrush");
                    LblMailStatus.Text = "Error occurred. Kindly reach out via mail.";
                }
                else if (resp.ResponseResult == MagicString.trueString.ToString())
                {
                    LblMailStatus.Foreground = (System.Windows.Media.Brush)FindResource("SuccessBrush");
                    LblMailStatus.Text = "Mail sent. We will get back to you soon.";
                }
                else
                {
                    LblMailStatus.Foreground = (System.Windows.Media.Brush)FindResource("ErrorBrush");
                    LblMailStatus.Text = "Error occurred. Kindly reach out via mail.";
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, as a warning, and the user sees the
                // generic error.
                StaticCl.logger?.Warn($"HelpAboutWindow.BtnSubmit_Click: {ex.Message}");
                LblMailStatus.Foreground = (System.Windows.Media.Brush)FindResource("ErrorBrush");
                LblMailStatus.Text = "Error occurred. Kindly reach out via mail.";
            }
            finally
            {
                // Runs on success, failure or exception, so the button always comes back enabled
                // with its original caption.
                BtnSubmit.IsEnabled = true;
                BtnSubmit.Content = originalText;
            }
        }

        private async void LnkCheckForUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The old status and the Update Now button are cleared first, so a stale result
                // isn't shown while the new check runs.
                PbBusy.Visibility = Visibility.Visible;
                LblUpdateStatus.Text = "";
                BtnUpdateNow.Visibility = Visibility.Collapsed;

                Payload objPayload = new()
                {
                    ProductInstalledVersion = LicUtilityCl.ProductInstalledVersion,
                    ProductName = MagicString.productName.ToString(),
                };

                string jsonString = JsonConvert.SerializeObject(objPayload);

                AzureResp resp = await LicUtilityCl.CallAzureFunctionUsingHttpPollyGeneric<AzureResp>(
                    LicUtilityCl.azFnGetProdVer, jsonString, "");

                if (resp is null)
                {
                    LblUpdateStatus.Text = "Cannot check for update. Try after some time.";
                }
                else if (resp.ResponseResult == "Product not found")
                {
                    // "Product not found" is handled like a missing response: the user is asked to
                    // retry.
                    LblUpdateStatus.Text = "Cannot check for update. Try after some time.";
                }
                else
                {
                    // In this branch ResponseResult holds the latest version string, which
                    // IsUpdateAvailable compares against the installed version.
                    bool updateAvl = LicUtilityCl.IsUpdateAvailable(
                        LicUtilityCl.ProductInstalledVersion, resp.ResponseResult);
                    if (updateAvl)
                    {
                        // This is the only place _latestVersion is set. BtnUpdateNow_Click later
                        // hands it to UpdaterWindow.
                        _latestVersion = resp.ResponseResult;
                        LblUpdateStatus.Text = "Version " + resp.ResponseResult + " is available.";
                        BtnUpdateNow.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LblUpdateStatus.Text = "You are using the latest version.";
                        BtnUpdateNow.Visibility = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Warn($"HelpAboutWindow.LnkCheckForUpdate_Click: {ex.Message}");
                LblUpdateStatus.Text = "Error occurred. Kindly reach out via mail.";
            }
            finally
            {
                // The progress bar is hidden in every outcome, including exceptions.
                PbBusy.Visibility = Visibility.Collapsed;
            }
        }

        private void BtnUpdateNow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var result = MessageBox.Show(
                    "GalsaRex will close, install the update, and reopen automatically. You may see a Windows permission prompt. Continue?",
                    "Update now", MessageBoxButton.YesNo, MessageBoxImage.Question);

                // Any answer other than Yes, including closing the box, leaves without starting
                // the updater.
                if (result != MessageBoxResult.Yes) return;

                // The button is only visible after a check found an update, so _latestVersion
                // holds that version here rather than its empty start value.
                var win = new UpdaterWindow(_latestVersion)
                {
                    Owner = this
                };

                // ShowDialog so this window waits for the updater to close.
                win.ShowDialog();
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error($"HelpAboutWindow.BtnUpdateNow_Click: {ex.Message}");
                MessageBox.Show("Could not start the updater: " + ex.Message,
                    "Update", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        #endregion

        #region Hyperlinks

        /// <summary>
        /// All three links go through OpenInBrowser, so a failure shows the address for manual use
        /// instead of throwing.
        /// </summary>
        private void LnkWebsite_Click(object sender, RoutedEventArgs e)
            => OpenInBrowser("https://vendor-site.example");

        private void LnkSupportEmail_Click(object sender, RoutedEventArgs e)
            => OpenInBrowser("mailto:support@vendor-site.example");

        private void BtnBookDemo_Click(object sender, RoutedEventArgs e)
            => OpenInBrowser("https://calendly.com/demo-host/30min");

        private void LnkShowTour_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opened modally. The tour window saves its own "don't show" choice when it
                // closes, so nothing is saved here.
                var win = new FeatureTourWindow { Owner = this };
                win.ShowDialog();
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error($"HelpAboutWindow.LnkShowTour_Click: {ex.Message}");
            }
        }

        /// <summary>
        /// Opens a URL/mailto in the default browser / mail client. Shows an Error
        /// with the address on failure.
        /// </summary>
        private static void OpenInBrowser(string url)
        {
            try
            {
                // On .NET Core and later, UseShellExecute defaults to false, and starting a URL or
                // mailto without it throws. With it, the system's default handler opens the
                // address.
                Process.Start(new ProcessStartInfo
                {
                    FileName = url,
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                // The message is built from localized strings and includes the address itself, so
                // the user can copy it and open it by hand.
                MessageBox.Show(L.Get("L4_OpenLinkFailedManual") + "\n\n"
                    + L.Get("L4_OpenInBrowserManually") + "\n" + url +
                    "\n\n" + L.Get("L4_ErrorPrefix") + " " + ex.Message,
                    L.Get("L4_OpenLinkErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion
    }
}
