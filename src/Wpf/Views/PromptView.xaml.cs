/*
 * Runs the prompt-to-text screen. A preset or typed custom prompt is combined with the editor text
 * and sent to a script-generation call. The result replaces the editor text, and the cost and
 * balance figures are saved as a BalanceSheet row. The combo box and the cancel link switch
 * between the picker panel and the custom-prompt panel. Submission disables the inputs, picks one
 * of two back-end paths from the license state, and always re-enables the inputs and fires the
 * history and voice page refresh callbacks in its finally block.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Tiktoken;
using ZalrevioModel;
using ZalrevioLicenseUtility;

namespace TextToSpeech.Wpf.Views;

/// <summary>
/// Prompt-to-Text (AI script writer): a preset prompt picker inc. "Custom Prompt",
/// a text editor, and a Submit button that calls the create-product-script service,
/// then writes cost + history.
/// </summary>
public partial class PromptView : UserControl
{
    /// <summary>
    /// The last entry, "Custom Prompt", is matched by exact string in three places (selection
    /// change and twice in submit), so renaming it means changing all of them.
    /// </summary>
    private static readonly string[] PresetPrompts =
    {
        "Create Product script of 100 words",
        "Create Product script of 200 words",
        "Create Product script of 500 words",
        "Create Product script of 1000 words",
        "Create a Travel Plan for me",
        "Help me understand below",
        "Create a short story for Kids",
        "Custom Prompt",
    };

    /// <summary>
    /// Despite its comment, this holds the trimmed editor text only, without the prompt, and
    /// becomes OrigText in the saved record.
    /// </summary>
    private string _query = "";   // the prompt that was sent
    private string _result = "";  // the generated text

    public PromptView()
    {
        InitializeComponent();
    }

    private void View_Loaded(object sender, RoutedEventArgs e)
    {
        // Setting the index raises SelectionChanged; index 0 is a preset, so the panels stay as
        // they are.
        CmbPrompt.ItemsSource = PresetPrompts;
        CmbPrompt.SelectedIndex = 0;
    }

    /// <summary>
    /// Only the custom entry changes the layout: it hides the picker and shows the custom panel.
    /// Returning to the picker is left to the cancel link.
    /// </summary>
    private void CmbPrompt_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var sel = CmbPrompt.SelectedItem?.ToString();
        if (sel == "Custom Prompt")
        {
            PnlPicker.Visibility = Visibility.Collapsed;
            PnlCustom.Visibility = Visibility.Visible;
        }
    }

    private void LnkCancelCustom_Click(object sender, RoutedEventArgs e)
    {
        PnlCustom.Visibility = Visibility.Collapsed;
        PnlPicker.Visibility = Visibility.Visible;
        // Resetting to index 0 moves the selection off "Custom Prompt", so choosing it again
        // raises SelectionChanged and reopens the custom panel.
        CmbPrompt.SelectedIndex = 0;
    }

    /// <summary>
    /// Returns false only when the stored license response equals the expired-period value. In that
    /// case it also opens the modal upgrade window, unless StaticCl.UpgradeFormVisible says one is
    /// already up.
    /// </summary>
    private bool UserShouldContinueUsing()
    {
        if (LicUtilityCl.LicenseCheckResponse == MagicString.LicenseCheckOperatingPeriodExpired.ToString())
        {
            if (!StaticCl.UpgradeFormVisible)
            {
                var w = new Windows.UpgradeBlockedWindow();
                w.Owner = Window.GetWindow(this);
                w.ShowDialog();
            }
            return false;
        }
        return true;
    }

    private async void BtnRun_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var promptChoice = CmbPrompt.SelectedItem?.ToString() ?? "";
            string? customPrompt = null;

            // The custom text is trimmed before the empty check, so input made only of spaces is
            // rejected just like empty input.
            if (promptChoice == "Custom Prompt")
            {
                customPrompt = TxtCustomPrompt.Text?.Trim();
                if (string.IsNullOrEmpty(customPrompt))
                {
                    MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_EnterCustomPrompt"), TextToSpeech.Wpf.Localization.L.Get("Msg_InputRequired"), MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
            }

            if (string.IsNullOrWhiteSpace(TxtEditor.Text))
            {
                MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_EnterTextEditor"), TextToSpeech.Wpf.Localization.L.Get("Msg_InputRequired"), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Validation has passed at this point, so the status text and the disabled inputs
            // begin here. The finally block re-enables the inputs on every later return or
            // exception.
            ShowStatus("Processing… please wait", StatusType.Processing);
            EnableControl(false);

            // token preview (informational)
            var encoding = ModelToEncoder.For("gpt-4o");
            var inToken = encoding.Encode(promptChoice + ":\n" + TxtEditor.Text.Trim()).Count;
            _ = inToken;
            int outToken = 4000;
            if (outToken > 4050)
            {
                MessageBox.Show($"Max tokens supported is 4050 and you currently have {outToken}. " +
                                "Kindly revise your text or contact support@company.example.", TextToSpeech.Wpf.Localization.L.Get("T_TokenLimit"), MessageBoxButton.OK, MessageBoxImage.Warning);
                ShowStatus("", StatusType.Idle);
                return;
            }

            // The license check comes after the inputs are disabled; its early return still
            // reaches the finally block, which re-enables them.
            if (!UserShouldContinueUsing())
            {
                ShowStatus("Kindly connect with support@company.example", StatusType.Warning);
                return;
            }

            // The null-forgiving operator holds because the custom branch above returned on an
            // empty value. AiPrompt below still carries the literal "Custom Prompt", while the
            // typed text goes only into TextToMakeSpeech.
            var promptForPayload = promptChoice == "Custom Prompt" ? customPrompt! : promptChoice;

            var data = new Payload
            {
                UniqueId = LicUtilityCl.UniqueId,
                LicenseKey = StaticCl.loggedUserObj!.LicenseKey,
                ProductName = MagicString.ProductId.ToString(),
                TextToMakeSpeech = promptForPayload + Environment.NewLine + TxtEditor.Text.Trim(),
                AiPrompt = promptChoice
            };
            var json = JsonConvert.SerializeObject(data);
            // Example: a preset "Create a Travel Plan for me" with editor text "  Paris 3 days "
            // sends "Create a Travel Plan for me" + newline + "Paris 3 days", and _query becomes
            // "Paris 3 days".
            _query = TxtEditor.Text.Trim();

            DtoAIResponse? response;
            // The local processor is used only when the license check succeeded and the user's
            // UseAzureKeysOpenAi flag is true. Every other case posts the serialized JSON to the
            // remote function, so json is used only on that path.
            if (LicUtilityCl.LicenseCheckResponse == MagicString.LicenseCheckSuccess.ToString() &&
                StaticCl.loggedUserObj!.UseAzureKeysOpenAi == true)
            {
                // BYOK direct OpenAI (create-product-script)
                var processor = new localFn.TtsProcessor();
                response = await processor.ProcessCreateProductScriptAsync(data);
            }
            else
            {
                response = await LicUtilityCl.CallAzureFunctionUsingHttpPollyGeneric<DtoAIResponse>(
                    LicUtilityCl.azFnCreateProductScript, json);
            }

            if (response == null)
            {
                ShowStatus("No response from server. Please try again.", StatusType.Error);
                return;
            }

            // Status strings are compared exactly, so an ERROR result always shows the server
            // message both in the status line and in the upgrade window.
            if (response.status == "ERROR")
            {
                ShowStatus("Error: " + response.message, StatusType.Error);
                if (!StaticCl.UpgradeFormVisible)
                {
                    var w = new Windows.UpgradeBlockedWindow(response.message);
                    w.Owner = Window.GetWindow(this);
                    w.ShowDialog();
                }
                return;
            }

            if (response.status == "SUCCESS")
            {
                var output = response.convertedTxt ?? "";
                StaticCl.CurrentCost = response.costIncurred;
                StaticCl.CurrentBalance = response.currentBalance;
                StaticCl.StartBalance = response.startBalance;

                // Previews keep the first 50 characters. A 120-character query stores characters
                // 0–49, and anything of 50 or fewer is stored whole.
                var bs = new BalanceSheet
                {
                    StartBalance = StaticCl.StartBalance,
                    ActCost = StaticCl.CurrentCost,
                    EndBalance = StaticCl.CurrentBalance,
                    ActivityType = "Script",
                    CreateTs = DateTime.Now,
                    CustomPrompt = promptForPayload,
                    TranslatedImprovedText = output,
                    OrigText = _query,
                    OrigText50Chars = _query.Length > 50 ? _query.Substring(0, 50) : _query,
                    TranslatedImprovedText50Chars = output.Length > 50 ? output.Substring(0, 50) : output,
                };

                // The editor text is replaced before the database save. If SaveChangesAsync
                // throws, the catch shows the error, yet the output stays visible and no history
                // row is written.
                TxtEditor.Text = output;
                _result = output;

                using var ctx = new text2speechDbContext();
                ctx.BalanceSheets.Add(bs);
                await ctx.SaveChangesAsync();

                ShowStatus("Result generated successfully.", StatusType.Success);
            }
        }
        catch (Exception ex)
        {
            ShowStatus("Error: " + ex.Message, StatusType.Error);
        }
        finally
        {
            EnableControl(true);
            // These callbacks run on every exit, including the early validation returns, so the
            // other pages refresh even when nothing was generated.
            StaticCl.updateHistoryPageObj?.Invoke();
            StaticCl.UpdateVoicePageObj?.Invoke();
        }
    }

    private void BtnCopyText_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // The editor text is read as Markdown and flattened to plain text before copying. A
            // missing or empty result warns the user, and clipboard failures are only logged.
            var plain = Markdig.Markdown.ToPlainText(TxtEditor.Text ?? "");
            if (string.IsNullOrEmpty(plain))
            {
                MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_EmptyClipboard"), TextToSpeech.Wpf.Localization.L.Get("Common_Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            Clipboard.SetText(plain);
        }
        catch (Exception ex) { StaticCl.logger?.Warn("PromptView copy failed: " + ex.Message); }
    }

    private void TxtEditor_TextChanged(object sender, TextChangedEventArgs e) => UpdatePlaceholderVisibility();
    private void TxtEditor_GotFocus(object sender, RoutedEventArgs e) => UpdatePlaceholderVisibility();
    private void TxtEditor_LostFocus(object sender, RoutedEventArgs e) => UpdatePlaceholderVisibility();

    private void UpdatePlaceholderVisibility()
    {
        // Both focus flags are checked, so the placeholder stays hidden while the box has either
        // logical or keyboard focus.
        var show = string.IsNullOrEmpty(TxtEditor.Text) && !TxtEditor.IsKeyboardFocused && !TxtEditor.IsFocused;
        LblPlaceholder.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
    }

    private enum StatusType { Idle, Processing, Success, Warning, Error }

    private void ShowStatus(string message, StatusType type)
    {
        // Idle or an empty message hides both the label and the progress bar. For example,
        // ShowStatus("", Error) still clears everything.
        if (type == StatusType.Idle || string.IsNullOrEmpty(message))
        {
            LblBusy.Visibility = Visibility.Collapsed;
            PbBusy.Visibility = Visibility.Collapsed;
            return;
        }
        LblBusy.Text = message;
        LblBusy.Visibility = Visibility.Visible;
        // The progress bar is visible only in the Processing state. The label colour comes from
        // named resources, and FindResource throws if a key is missing.
        PbBusy.Visibility = type == StatusType.Processing ? Visibility.Visible : Visibility.Collapsed;
        LblBusy.Foreground = type switch
        {
            StatusType.Processing => (System.Windows.Media.Brush)FindResource("PrimaryBrush"),
            StatusType.Success => (System.Windows.Media.Brush)FindResource("SuccessBrush"),
            StatusType.Warning => (System.Windows.Media.Brush)FindResource("WarningBrush"),
            StatusType.Error => (System.Windows.Media.Brush)FindResource("ErrorBrush"),
            _ => (System.Windows.Media.Brush)FindResource("TextPrimaryBrush"),
        };
    }

    /// <summary>
    /// Toggles every input that could change or resubmit the request, which blocks a second submit
    /// while one is awaiting a response.
    /// </summary>
    private void EnableControl(bool enable)
    {
        TxtEditor.IsEnabled = enable;
        TxtCustomPrompt.IsEnabled = enable;
        CmbPrompt.IsEnabled = enable;
        BtnRun.IsEnabled = enable;
    }
}
