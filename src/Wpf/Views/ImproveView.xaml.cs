/*
 * Runs a text-improvement request for the editor's content and records its cost. The click handler
 * first rejects empty text and too-long input, then checks the license, and then sends the trimmed
 * text either to a local processor or to an Azure Function. On a SUCCESS reply it writes the
 * improved text back into the editor, stores the returned balances in StaticCl and saves a
 * BalanceSheet row. The helper methods control the placeholder, the status label with its progress
 * bar, and whether the editor and button are enabled.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.EntityFrameworkCore;
using Microsoft.Win32;
using Markdig;
using TextToSpeech.Wpf.Localization;
using ZalrevioLicenseUtility;
using ZalrevioModel;

namespace TextToSpeech.Wpf.Views
{
    /// <summary>
    /// Text Improvement WPF view
    /// </summary>
    public partial class ImproveView : UserControl
    {
        /// <summary>
        /// Holds the trimmed text of the last request sent; it becomes OrigText in the saved
        /// balance row.
        /// </summary>
        private string _query = "";
        /// <summary>
        /// Holds the last improved text that was written back to the editor.
        /// </summary>
        private string _result = "";

        public ImproveView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns false only when the license response equals BlockedDueToDowngrade, and then
        /// shows the upgrade window unless StaticCl says one is already visible; any other
        /// response, including an invalid key, returns true.
        /// </summary>
        private bool UserShouldContinueUsing()
        {
            var licResp = LicUtilityCl.LicenseCheckResponse;
            if (licResp == MagicString.BlockedDueToDowngrade.ToString())
            {
                if (!StaticCl.UpgradeFormVisible)
                {
                    var w = new TextToSpeech.Wpf.Windows.UpgradeBlockedWindow(null);
                    w.Owner = Window.GetWindow(this);
                    w.ShowDialog();
                }
                return false;
            }
            return true;
        }

        private async void BtnImprove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Whitespace-only text is rejected here, before the status changes or any
                // tokenizing happens.
                if (string.IsNullOrWhiteSpace(TxtEditor.Text))
                {
                    MessageBox.Show(L.Get("Msg_EnterTextImprove"), L.Get("Msg_InputRequired"), MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                ShowStatus("Processing… please wait", StatusType.Processing);
                EnableControl(false);

                // Token + cost estimation
                var encoder = Tiktoken.ModelToEncoder.For("gpt-4o");
                // The count includes the fixed instruction prefix, so it is slightly higher than
                // the count for the bare text.
                var encoded = encoder.Encode("Improve the following paragraph:\n" + TxtEditor.Text.Trim());
                var inputToken = encoded.Count;

                // Output is estimated at 1.5 times the input, so 2700 input tokens give 4050 and
                // pass, while 2701 gives 4051 (the cast drops the .5) and are refused.
                var estimatedOutputToken = (int)(1.5f * inputToken);
                if (estimatedOutputToken > 4050)
                {
                    var msg = $"Max tokens supported is 4050 and you currently have {estimatedOutputToken}. " +
                              "Kindly revise your text or contact support@speechstudio.example if you have specific needs.";
                    MessageBox.Show(msg, L.Get("T_TokenLimit"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    ShowStatus("", StatusType.Idle);
                    return;
                }

                var pricePerThousandInput = 0.01f;
                var pricePerThousandOutput = 0.03f;
                // With 1000 input tokens and an estimated 1500 output tokens, this gives
                // 1000/1000*0.01 + 1500/1000*0.03 = 0.055.
                var cost = (decimal)((inputToken / 1000.0 * pricePerThousandInput) +
                                     (estimatedOutputToken / 1000.0 * pricePerThousandOutput));
                var costIncurred = Math.Round(cost, 5);
                var roundedValue = UtilityFn.CeilLastDigit(costIncurred, 4);

                if (!UserShouldContinueUsing())
                {
                    ShowStatus("License validation failed", StatusType.Error);
                    return;
                }

                var data = new Payload
                {
                    UniqueId = LicUtilityCl.UniqueId,
                    LicenseKey = StaticCl.loggedUserObj.LicenseKey,
                    ProductName = MagicString.MultiLingoTts.ToString(),
                    TextToMakeSpeech = TxtEditor.Text.Trim()
                };
                // The query is captured only after the license check passes, so a blocked attempt
                // leaves the previous value in place.
                _query = TxtEditor.Text.Trim();

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(data);

                DtoAIResponse? response;
                // The local processor is used only when the key is ValidKey and the user has the
                // UseAzureKeysOpenAi flag; every other case goes to the Azure Function.
                if (LicUtilityCl.LicenseCheckResponse == MagicString.ValidKey.ToString() &&
                    StaticCl.loggedUserObj.UseAzureKeysOpenAi)
                {
                    // Local OpenAI path
                    var processor = new global::TextToSpeech.localFn.TtsProcessor();
                    // Deserializing the same JSON that the remote path sends means both paths get
                    // the payload from identical serialized data.
                    var payload = Newtonsoft.Json.JsonConvert.DeserializeObject<Payload>(json)!;
                    response = await processor.ImproveText(payload);
                }
                else
                {
                    // Call Azure Function with Polly
                    response = await LicUtilityCl.CallAzureFunctionUsingHttpPollyGeneric<DtoAIResponse>(
                        LicUtilityCl.azFnImproveText, json, "");
                }

                if (response == null)
                {
                    ShowStatus("No response from server. Please try again.", StatusType.Error);
                    return;
                }

                // On ERROR the server message appears in the status label and is also passed to
                // the upgrade window, unless that window is already showing.
                if (response.status == "ERROR")
                {
                    ShowStatus("Error improving text: " + response.message, StatusType.Error);
                    if (!StaticCl.UpgradeFormVisible)
                    {
                        var w = new TextToSpeech.Wpf.Windows.UpgradeBlockedWindow(response.message);
                        w.Owner = Window.GetWindow(this);
                        w.ShowDialog();
                    }
                    return;
                }

                // Any status other than SUCCESS or ERROR leaves the editor and balances untouched,
                // shows no result message and clears the processing status.
                if (response.status == "SUCCESS")
                {
                    var improved = response.convertedTxt ?? "";

                    // The balances are stored in StaticCl first, and the balance row then reads
                    // them back from there.
                    StaticCl.CurrentCost = response.costIncurred;
                    StaticCl.CurrentBalance = response.currentBalance;
                    StaticCl.StartBalance = response.startBalance;

                    // The preview fields keep the first 50 characters, so an 80-character query is
                    // stored in full as OrigText and cut to 50 in OrigText50Chars.
                    var bs = new BalanceSheet
                    {
                        StartBalance = StaticCl.StartBalance,
                        ActCost = StaticCl.CurrentCost,
                        EndBalance = StaticCl.CurrentBalance,
                        ActivityType = "Improve",
                        CreateTs = DateTime.Now,
                        TranslatedImprovedText = improved,
                        OrigText = _query,
                        OrigText50Chars = _query.Length > 50 ? _query.Substring(0, 50) : _query,
                        TranslatedImprovedText50Chars = improved.Length > 50 ? improved.Substring(0, 50) : improved
                    };

                    // Write back to editor
                    TxtEditor.Text = improved;
                    _result = improved;

                    // The editor has already been updated at this point, so if the save fails the
                    // improved text stays visible while the catch block reports the error.
                    using var context = new text2speechDbContext();
                    context.BalanceSheets.Add(bs);
                    await context.SaveChangesAsync();

                    ShowStatus("Text improved successfully.", StatusType.Success);
                }
                else
                {
                    ShowStatus("", StatusType.Idle);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from tokenizing, the request or the database save all end up in the
                // status label and are not rethrown.
                ShowStatus("Error improving text: " + ex.Message, StatusType.Error);
            }
            finally
            {
                // This runs on every exit, including the early returns, so the controls are always
                // re-enabled and the history and voice pages are refreshed when their callbacks
                // are set.
                EnableControl(true);
                StaticCl.updateHistoryPageObj?.Invoke();
                StaticCl.UpdateVoicePageObj?.Invoke();
            }
        }

        private void BtnCopyQuery_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The editor text is treated as Markdown and copied as plain text; if the
                // conversion leaves nothing, a warning is shown instead.
                var textToCopy = Markdig.Markdown.ToPlainText(TxtEditor.Text ?? "");
                if (string.IsNullOrEmpty(textToCopy))
                {
                    MessageBox.Show(L.Get("Msg_EmptyClipboard"), L.Get("Common_Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                Clipboard.SetText(textToCopy);
            }
            catch (Exception ex)
            {
                // Any exception from the conversion or the clipboard is only logged as a warning,
                // and the user sees nothing.
                StaticCl.logger?.Warn("ImproveView copy failed: " + ex.Message);
            }
        }

        /// <summary>
        /// The text and focus handlers all share one rule, so the placeholder stays correct after
        /// typing, focus changes and programmatic writes.
        /// </summary>
        private void TxtEditor_TextChanged(object sender, TextChangedEventArgs e)
            => UpdatePlaceholderVisibility();

        private void TxtEditor_GotFocus(object sender, RoutedEventArgs e)
            => UpdatePlaceholderVisibility();

        private void TxtEditor_LostFocus(object sender, RoutedEventArgs e)
            => UpdatePlaceholderVisibility();

        private void UpdatePlaceholderVisibility()
        {
            var empty = string.IsNullOrEmpty(TxtEditor.Text);
            var focused = TxtEditor.IsKeyboardFocused || TxtEditor.IsFocused;
            // The placeholder shows only when the editor is empty and does not have focus.
            LblPlaceholder.Visibility = empty && !focused ? Visibility.Visible : Visibility.Collapsed;
        }

        private enum StatusType { Idle, Processing, Success, Warning, Error }

        private void ShowStatus(string message, StatusType type)
        {
            // Idle, or any empty message, hides both the label and the progress bar whatever the
            // type.
            if (type == StatusType.Idle || string.IsNullOrEmpty(message))
            {
                LblBusy.Visibility = Visibility.Collapsed;
                PbBusy.Visibility = Visibility.Collapsed;
                return;
            }

            LblBusy.Text = message;
            LblBusy.Visibility = Visibility.Visible;
            // The progress bar appears only while processing; the other visible states show just
            // the coloured label.
            PbBusy.Visibility = type == StatusType.Processing ? Visibility.Visible : Visibility.Collapsed;

            LblBusy.Foreground = type switch
            {
                StatusType.Processing => (System.Windows.Media.Brush)FindResource("PrimaryBrush"),
                StatusType.Success => (System.Windows.Media.Brush)FindResource("SuccessBrush"),
                StatusType.Warning => (System.Windows.Media.Brush)FindResource("WarningBrush"),
                StatusType.Error => (System.Windows.Media.Brush)FindResource("ErrorBrush"),
                _ => (System.Windows.Media.Brush)FindResource("TextPrimaryBrush")
            };
        }

        /// <summary>
        /// Disabling both controls during a request stops the text from being edited mid-call and
        /// prevents a second click.
        /// </summary>
        private void EnableControl(bool enable)
        {
            TxtEditor.IsEnabled = enable;
            BtnImprove.IsEnabled = enable;
        }
    }
}
