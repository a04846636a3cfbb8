using System;
using System.Linq;
using System.Windows;
using TextToSpeech.Wpf.Localization;

namespace TextToSpeech.Wpf.Windows;

/// <summary>
/// History details for the text rows (Script, Improve, Translate, Transcribe, Dub) that
/// SettingsView opens; Speech rows have DetailsSpeechWindow. It shows what the WinForms
/// DetailsImprove, DetailsTranslate and DetailsCustomPrompt showed: the original and resulting
/// text with copy buttons, the cost, the translated language and the custom prompt, plus the
/// date and, where set, the duration.
/// </summary>
public partial class TransactionDetailsWindow : Window
{
    private readonly BalanceSheet _data;

    public TransactionDetailsWindow(BalanceSheet transaction)
    {
        InitializeComponent();
        _data = transaction;
    }

    /// <summary>
    /// Any failure shows an error and closes the window, so it is never shown half-filled.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            LoadDetails();
        }
        catch (Exception ex)
        {
            MessageBox.Show($"{L.Get("L4_ErrorLoadingDetails")}\n\n{L.Get("L4_ErrorPrefix")} {ex.Message}",
                L.Get("Common_Error"), MessageBoxButton.OK, MessageBoxImage.Error);
            Close();
        }
    }

    /// <summary>
    /// The language, prompt and duration rows are shown only when the row holds a value for them;
    /// Translate rows store an empty custom prompt, Dub rows store no cost but a duration.
    /// </summary>
    private void LoadDetails()
    {
        Title         = $"{_data.ActivityType} Details";
        LblTitle.Text = Title;
        LblDate.Text  = _data.CreateTs?.ToString("g") ?? "N/A";
        // Five decimals and a literal dollar sign, as in the other details windows.
        LblCost.Text  = $"${_data.ActCost:F5}";

        TxtOriginalText.Text = _data.OrigText ?? "";
        TxtResultText.Text   = _data.TranslatedImprovedText ?? "";

        bool hasLanguage = !string.IsNullOrWhiteSpace(_data.TranslatedLanguage);
        if (hasLanguage)
        {
            // As in DetailsTranslate: the stored locale is matched to a voice's short locale for
            // a readable name, falling back to the stored code.
            using var db = new text2speechDbContext();
            var translatedVoice = db.clVoices.FirstOrDefault(v => v.AllLocaleShort == _data.TranslatedLanguage);
            LblLanguage.Text = translatedVoice?.PrimaryLang ?? _data.TranslatedLanguage;
        }
        SetRowVisible(LblLanguageCaption, LblLanguage, hasLanguage);

        bool hasPrompt = !string.IsNullOrWhiteSpace(_data.CustomPrompt);
        LblPrompt.Text = _data.CustomPrompt ?? "";
        SetRowVisible(LblPromptCaption, LblPrompt, hasPrompt);

        bool hasDuration = _data.DurationSeconds is > 0;
        if (hasDuration) LblDuration.Text = TextToSpeech.Wpf.Views.SettingsView.FormatDurationCell(_data.DurationSeconds);
        SetRowVisible(LblDurationCaption, LblDuration, hasDuration);
    }

    private static void SetRowVisible(UIElement caption, UIElement value, bool visible)
    {
        caption.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        value.Visibility   = caption.Visibility;
    }

    private void BtnCopyOriginal_Click(object sender, RoutedEventArgs e) => CopyText(TxtOriginalText.Text);

    private void BtnCopyResult_Click(object sender, RoutedEventArgs e) => CopyText(TxtResultText.Text);

    /// <summary>
    /// Blank text copies nothing and shows no message. A clipboard held by another process is
    /// reported rather than thrown.
    /// </summary>
    private static void CopyText(string text)
    {
        if (string.IsNullOrWhiteSpace(text)) return;
        try
        {
            Clipboard.SetText(text);
            MessageBox.Show(L.Get("Msg_Copied"), L.Get("Common_Success"), MessageBoxButton.OK, MessageBoxImage.Information);
        }
        catch (Exception ex)
        {
            MessageBox.Show($"{L.Get("L4_ErrorPrefix")} {ex.Message}", L.Get("Common_Error"), MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    private void BtnClose_Click(object sender, RoutedEventArgs e) => Close();
}
