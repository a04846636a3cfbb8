/*
 * Translates text typed into the editor into a language picked from the voice catalog. On load,
 * the view fills the combo box with the distinct PrimaryLang values from clVoices. A translate
 * click checks the input, maps the chosen language to the first matching voice's AllLocaleShort,
 * and sends a Payload either to a local processor or to a remote function call. On SUCCESS, the
 * editor text is replaced, the shared StaticCl balance fields are updated and a BalanceSheet row
 * is saved. The finally block always re-enables the controls and calls the history and voice
 * refresh callbacks.
 */
using System.Windows;
using System.Windows.Controls;
using ZalrevioLicenseUtility;
using ZalrevioModel;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using TextToSpeech.Wpf.Windows;
using MarkdownCore = Markdig.Markdown;

namespace TextToSpeech.Wpf.Views;

/// <summary>
/// Translate view — user types/pastes text, picks target language, server returns translated text.
/// Limit 7 000 chars / item.
/// </summary>
public partial class TranslateView : UserControl
{
    private enum StatusType { Idle, Processing, Success, Warning, Error }

    private string _query = "";
    private string _result = "";

    public TranslateView()
    {
        InitializeComponent();
    }

    private void View_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            using var ctx = new text2speechDbContext();
            var languages = ctx.clVoices.Select(v => v.PrimaryLang).Distinct().OrderBy(l => l).ToList();
            CmbLanguage.ItemsSource = languages;
            // Selects English when present, otherwise the first name alphabetically, or nothing
            // when the table is empty.
            CmbLanguage.SelectedItem = languages.Contains("English") ? "English" : languages.FirstOrDefault();
        }
        catch (Exception ex) { StaticCl.logger?.Error("TranslateView.View_Loaded: " + ex.Message); }
    }

    private bool UserShouldContinueUsing() => LicUtilityCl.LicenseCheckResponse != MagicString.LicenseValid.ToString();

    /// <summary>
    /// The finally block also runs on the early validation returns, so those still re-enable
    /// controls and call the page refresh callbacks.
    /// </summary>
    private async void BtnTranslate_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(TxtEditor.Text))
            {
                MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_EnterTextTranslate"), TextToSpeech.Wpf.Localization.L.Get("Msg_InputRequired"), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Measures the trimmed text, so 7,010 characters that include 20 padding spaces pass
            // as 6,990.
            if (TxtEditor.Text.Trim().Length > 7000)
            {
                MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_Max7kChars"), "Text Too Long", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (CmbLanguage.SelectedItem == null)
            {
                MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_PickTargetLang2"), "No Language", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Controls stay disabled until the finally block, so a second click cannot start a
            // parallel request.
            ShowStatus("Processing… please wait", StatusType.Processing);
            EnableControl(false);

            // When UserShouldContinueUsing returns false, nothing is sent and only a warning
            // status is left.
            if (!UserShouldContinueUsing())
            {
                ShowStatus("Kindly connect with support@helpdesk.example", StatusType.Warning);
                return;
            }

            // locale first holds the display language name, then the voice's AllLocaleShort; that
            // short form is sent and saved as TranslatedLanguage.
            string locale = CmbLanguage.SelectedItem.ToString() ?? "";
            using (var ctx = new text2speechDbContext())
            {
                // If several voices share the language, the first one returned by the query
                // supplies the locale.
                var voice = ctx.clVoices.FirstOrDefault(c => c.PrimaryLang == locale);
                if (voice != null) locale = voice.AllLocaleShort;
                else
                {
                    MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_NoVoiceForLang"), TextToSpeech.Wpf.Localization.L.Get("Msg_LanguageError"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    ShowStatus("No voice for selected language", StatusType.Error);
                    return;
                }
            }

            // The text to translate travels in TextToMakeSpeech.
            var data = new Payload
            {
                UniqueId = LicUtilityCl.UniqueId,
                LicenseKey = StaticCl.loggedUserObj.LicenseKey,
                ProductName = MagicString.ApplicationName1.ToString(),
                TextToMakeSpeech = TxtEditor.Text.Trim(),
                LocaleIdentifier = locale
            };
            // Kept before the editor is overwritten, because the saved record needs the original
            // input.
            _query = TxtEditor.Text.Trim();

            // The serialized JSON is used only by the remote branch.
            var json = JsonConvert.SerializeObject(data);
            DtoAIResponse? response;
            // The local processor is used only when both the license response matches and the
            // user's flag is set.
            if (LicUtilityCl.LicenseCheckResponse == MagicString.LicenseValidButCallAudioIndexFunctionLocallyToReduceAzureCost.ToString()
                && StaticCl.loggedUserObj.UseAzureKeysTranslationService)
            {
                var processor = new TextToSpeech.localFn.TtsProcessor();
                response = await processor.TranslateTextLocallyAsync(data);
            }
            else
            {
                response = await LicUtilityCl.CallAzureFunctionUsingHttpPollyGeneric<DtoAIResponse>(LicUtilityCl.azFnTranslateText, json, "");
            }

            if (response == null)
            {
                ShowStatus("No response from server. Please try again.", StatusType.Error);
                return;
            }

            if (response.status == "ERROR")
            {
                ShowStatus("Error translating text: " + response.message, StatusType.Error);
                if (!StaticCl.UpgradeFormVisible)
                {
                    // The dialog is owned by the hosting window and is skipped while
                    // StaticCl.UpgradeFormVisible is true.
                    var dlg = new UpgradeBlockedWindow(response.message) { Owner = Window.GetWindow(this) };
                    dlg.ShowDialog();
                }
                return;
            }

            // A status other than SUCCESS or ERROR leaves the Processing message shown.
            if (response.status == "SUCCESS")
            {
                var translated = (response.convertedTxt ?? "").Trim();
                StaticCl.CurrentCost = response.costIncurred;
                StaticCl.CurrentBalance = response.currentBalance;
                StaticCl.StartBalance = response.startBalance;

                // The 50-character fields cut longer text: a 120-character query keeps its first
                // 50 characters, and a 30-character one is stored whole.
                var bs = new BalanceSheet
                {
                    StartBalance = StaticCl.StartBalance,
                    ActCost = StaticCl.CurrentCost,
                    EndBalance = StaticCl.CurrentBalance,
                    ActivityType = "Translate",
                    CreateTs = DateTime.Now,
                    TranslatedImprovedText = translated,
                    OrigText = _query,
                    OrigText50Chars = _query.Length > 50 ? _query[..50] : _query,
                    TranslatedImprovedText50Chars = translated.Length > 50 ? translated[..50] : translated,
                    CustomPrompt = "",
                    TranslatedLanguage = locale
                };

                // The editor now holds the translation, so another click translates that output.
                TxtEditor.Text = translated;
                _result = translated;

                // The save happens after the UI update; if it throws, the catch shows an error
                // while the translation stays on screen.
                using var ctx = new text2speechDbContext();
                ctx.BalanceSheets.Add(bs);
                await ctx.SaveChangesAsync();
                ShowStatus("Text translated successfully.", StatusType.Success);
            }
        }
        catch (Exception ex) { ShowStatus("Error translating text: " + ex.Message, StatusType.Error); }
        finally
        {
            EnableControl(true);
            // Both callbacks are optional and are skipped when not set.
            StaticCl.updateHistoryPageObj?.Invoke();
            StaticCl.UpdateVoicePageObj?.Invoke();
        }
    }

    private void BtnCopyText_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Markdig turns Markdown into plain text; a null editor text becomes empty first.
            var text = MarkdownCore.ToPlainText(TxtEditor.Text ?? "");
            if (string.IsNullOrEmpty(text))
            {
                MessageBox.Show(TextToSpeech.Wpf.Localization.L.Get("Msg_EmptyClipboard"), "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            Clipboard.SetText(text);
        }
        catch (Exception ex) { StaticCl.logger?.Warn("TranslateView copy failed: " + ex.Message); }
    }

    private void TxtEditor_TextChanged(object sender, TextChangedEventArgs e) => UpdatePlaceholderVisibility();
    private void TxtEditor_GotFocus(object sender, RoutedEventArgs e) => UpdatePlaceholderVisibility();
    private void TxtEditor_LostFocus(object sender, RoutedEventArgs e) => UpdatePlaceholderVisibility();
    private void UpdatePlaceholderVisibility()
    {
        // The placeholder shows only when the editor is empty and has neither keyboard nor logical
        // focus.
        var show = string.IsNullOrEmpty(TxtEditor.Text) && !TxtEditor.IsKeyboardFocused && !TxtEditor.IsFocused;
        LblPlaceholder.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
    }

    private void ShowStatus(string message, StatusType type)
    {
        // Idle status or an empty message hides both the label and the progress bar.
        if (type == StatusType.Idle || string.IsNullOrEmpty(message))
        {
            LblBusy.Visibility = Visibility.Collapsed;
            PbBusy.Visibility = Visibility.Collapsed;
            return;
        }
        LblBusy.Text = message;
        LblBusy.Visibility = Visibility.Visible;
        // The progress bar appears only while processing; the other states show just the coloured
        // message.
        PbBusy.Visibility = type == StatusType.Processing ? Visibility.Visible : Visibility.Collapsed;
        // FindResource throws if a brush key is missing from the resources in scope.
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
    /// The copy button is not included, so copying still works during a request.
    /// </summary>
    private void EnableControl(bool enable)
    {
        TxtEditor.IsEnabled = enable;
        BtnTranslate.IsEnabled = enable;
        CmbLanguage.IsEnabled = enable;
    }
}
