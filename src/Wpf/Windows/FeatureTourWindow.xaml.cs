using System.Linq;
using System.Windows;

namespace TextToSpeech.Wpf.Windows
{
    /// <summary>
    /// First-run onboarding tour. Walks users through the seven main feature areas
    /// of GalsaRex. Whether it shows on launch is per user
    /// (loggedUser.ShowFeatureTour); the Help > Show Tour link always opens it.
    /// The "don't show" checkbox is ticked when the stored value is off, and the
    /// choice is saved on Close — ticking it turns the automatic show-on-launch
    /// off for this user, so no extra save button is needed.
    /// </summary>
    public partial class FeatureTourWindow : Window
    {
        /// <summary>
        /// The step count, the "Step n of m" label and the number of dots all come from this
        /// array's length, so adding or removing an entry needs no other change.
        /// </summary>
        private static readonly (string Icon, string Title, string Description)[] Steps =
        {
            ("🎤", "Text To Speech",
                "Type or paste your text in the editor area, then click the Convert "
                + "button to generate natural-sounding speech from over 400 voices."),
            ("🌍", "Select Voice",
                "Browse and preview voices from 100+ languages. Click any voice to "
                + "select it, then use Play Sample to hear how it sounds."),
            ("🎛", "Volume, Pitch & Rate",
                "Fine-tune your audio output by adjusting the Volume, Pitch, and Rate "
                + "controls above the text editor."),
            ("🎙", "Transcribe (Speech to Text)",
                "Convert audio and video files into text. Upload a file and get an "
                + "accurate transcript powered by AI."),
            ("🎬", "Dub Video",
                "Automatically dub videos into different languages using AI-powered "
                + "voice synthesis and translation."),
            ("⬇", "Download Video",
                "Download videos from popular platforms and optionally extract audio "
                + "for further processing."),
            ("🛠", "Utility",
                "Access handy tools like merging audio files, adjusting audio speed, "
                + "and other audio processing utilities."),
        };

        private int _currentStep;

        public FeatureTourWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no logged-in user the box keeps its default unchecked state and nothing is
                // saved on close.
                if (StaticCl.loggedUserObj != null)
                    ChkDontShow.IsChecked = !StaticCl.loggedUserObj.ShowFeatureTour; // falsy = don't show
            }
            catch { }

            // Runs after the try so the first step renders even if reading the stored preference
            // throws.
            ShowStep();
        }

        private void ShowStep()
        {
            // _currentStep is kept between 0 and Steps.Length - 1 by the Next and Previous
            // handlers, so this index never goes out of range.
            var step = Steps[_currentStep];
            LblIcon.Text = step.Icon;
            LblTitle.Text = step.Title;
            LblDescription.Text = step.Description;
            LblStepCount.Text = $"Step {_currentStep + 1} of {Steps.Length}";

            // Previous hidden on first step
            BtnPrevious.Visibility = _currentStep > 0 ? Visibility.Visible : Visibility.Collapsed;

            // Next → Get Started on last step
            BtnNext.Content = _currentStep == Steps.Length - 1 ? "Get Started" : "Next";

            // Rebuild step dots
            var primary = (System.Windows.Media.Brush)FindResource("PrimaryBrush");
            // FindResource throws if either brush key is missing from the resource scope, and the
            // dots would not be built.
            var inactive = (System.Windows.Media.Brush)FindResource("BorderBrush");
            // A new list is assigned each time because a plain list raises no change
            // notifications; refilling the same list would not refresh the dots.
            DotsList.ItemsSource = Enumerable.Range(0, Steps.Length)
                .Select(i => i == _currentStep ? primary : inactive)
                .ToList();
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            // On the last step Next closes the window instead of advancing, which also triggers
            // the preference save in Window_Closing.
            if (_currentStep < Steps.Length - 1)
            {
                _currentStep++;
                ShowStep();
            }
            else
            {
                Close();
            }
        }

        private void BtnPrevious_Click(object sender, RoutedEventArgs e)
        {
            if (_currentStep > 0)
            {
                _currentStep--;
                ShowStep();
            }
        }

        private void BtnSkip_Click(object sender, RoutedEventArgs e) => Close();

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Checked = do not show the tour on launch; unchecked = show it,
                // saved immediately for this user's row.
                bool show = ChkDontShow.IsChecked != true;
                // Skip, Get Started and the title-bar close all reach this handler, so the
                // preference is saved however the tour ends.
                if (StaticCl.loggedUserObj == null) return;
                // Skipping an unchanged value avoids opening a database context on every close.
                if (StaticCl.loggedUserObj.ShowFeatureTour == show) return; // unchanged

                using var db = new text2speechDbContext();
                StaticCl.loggedUserObj.ShowFeatureTour = show;
                // Update attaches the shared user object to a fresh context and marks every column
                // modified, so the whole row is written.
                db.loggedUsers.Update(StaticCl.loggedUserObj);
                db.SaveChanges();
            }
            catch (System.Exception ex)
            {
                // Failures are only logged; the window still closes and the in-memory value may
                // already differ from the stored one.
                StaticCl.logger?.Error($"Error saving tour preference: {ex.Message}");
            }
        }
    }
}
