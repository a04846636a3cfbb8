namespace TextToSpeech.Wpf.Views
{
    /// <summary>
    /// One row in AiDubbingView's source and target language combos. The combos show DisplayName
    /// (DisplayMemberPath) and the dubbing job reads Locale from the selected item.
    /// </summary>
    public class LanguageItem
    {
        public string DisplayName { get; set; } = "";
        public string Locale { get; set; } = "";
    }
}
