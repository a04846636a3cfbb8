using System.Windows;

namespace TextToSpeech.Wpf.Windows
{
    /// <summary>
    /// Consent dialog shown before an additional download. The Accept button
    /// is enabled only while the consent box is ticked.
    /// </summary>
    public partial class DownloadConsentWindow : Window
    {
        public DownloadConsentWindow()
        {
            InitializeComponent();
        }

        private void ChkConsent_Changed(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so comparing to true treats both unchecked and
            // indeterminate as no consent.
            BtnAccept.IsEnabled = ChkConsent.IsChecked == true;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void BtnAccept_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog already closes it; the Close
            // call covers the non-modal case.
            DialogResult = true;
            Close();
        }
    }
}
