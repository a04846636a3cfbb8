using System.Diagnostics;
using System.Windows;

namespace TextToSpeech.Wpf.Windows;

/// <summary>
/// The "What is SSML?" help that ConvertTextView opens: what SSML does, the structure the app
/// sends, and a sample of each element the SSML Editor can insert.
/// </summary>
public partial class SsmlInfoWindow : Window
{
    public SsmlInfoWindow()
    {
        InitializeComponent();
    }

    private void LnkSsmlReference_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            Process.Start(new ProcessStartInfo
            {
                FileName = "https://learn.microsoft.com/azure/ai-services/speech-service/speech-synthesis-markup",
                UseShellExecute = true
            });
        }
        catch { }
    }

    private void BtnClose_Click(object sender, RoutedEventArgs e) => Close();
}
