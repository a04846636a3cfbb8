using System.Drawing;

namespace TextToSpeech
{
    /// <summary>
    /// Display-friendly balance sheet for the data grid with shortened text and action buttons
    /// </summary>
    public class BalanceSheetDisplay
    {
        /// <summary>
        /// One grid row built from a BalanceSheet. OriginalData is null until assigned; the null!
        /// initialiser only silences the compiler warning.
        /// </summary>
        public int Id { get; set; }
        public string? ActivityType { get; set; }
        public DateTime? CreateTs { get; set; }
        public string? OrigText50Chars { get; set; }
        public string? TranslatedImprovedText50Chars { get; set; }
        public string? VoiceName { get; set; }
        public string? DurationDisplay { get; set; }
        public string? Actions { get; set; }

        // Reference to original data
        public BalanceSheet OriginalData { get; set; } = null!;

        // Button positions for click handling
        public Rectangle DetailsButtonBounds { get; set; }
        public Rectangle DeleteButtonBounds { get; set; }
    }

    public class BalanceSheet
    {
        public int Id { get; set; }
        /// <summary>
        /// Money amounts are decimal, so sums and differences avoid binary rounding. Nothing here
        /// enforces how start, cost and end relate.
        /// </summary>
        public decimal StartBalance { get; set; }
        public decimal ActCost { get; set; }
        public decimal EndBalance { get; set; }
        public string? ActivityType { get; set; } // Speak, Transcribe, Translate etc
        public DateTime? CreateTs { get; set; }
        public double? DurationSeconds { get; set; }
        
        public string? OrigText { get; set; }  //Orig text from the recoding
        public string? TranslatedImprovedText { get; set; } // For speak or Translate i.e. Improved text
        
        // Derived properties with 50 character limits for display
        public string? OrigText50Chars { get; set; }
        /// <summary>
        /// These are plain settable properties and are not computed from OrigText or
        /// TranslatedImprovedText. Whoever fills the record must keep the pairs in step.
        /// </summary>
        public string? TranslatedImprovedText50Chars { get; set; }
        
        public string? TextToSpeech_WavFileFullPath { get; set; }
        public string? TextToSpeech_VoiceId { get; set; }
        public string? TextToSpeech_Filename { get; set; }
        public string? TranslatedLanguage { get; set; } // Language that orig text is translated TO
        public string? CustomPrompt { get; set; } // Custom prompt for translation (null if not used)
    }
}
