/*
 * Holds the data for one speech voice: descriptive text fields that may all be null, plus status
 * and usage fields that start a new instance as active, never used and not a favorite.
 */
namespace TextToSpeech
{
    public class clVoices
    {
        public int Id { get; set; }
        public string? Gender { get; set; }
        public string? SupportedLocaleList { get; set; }
        public string? DisplayName { get; set; }
        public string? LocalName { get; set; }
        public string? ShortName { get; set; }
        public string? FrontendVoiceType { get; set; }
        public string? Description { get; set; }
        public string? AgeGroups { get; set; }
        public string? Personality { get; set; }
        public string? TailoredScenarios { get; set; }
        public string? VoiceStyleNames { get; set; }
        public string? VoiceStylesWavfileUrlNPath { get; set; }
        public string? Capability { get; set; }
        public string? AllLocaleShort { get; set; }
        public string? PrimaryLang { get; set; }
        public string? AllLanguages { get; set; }
        public string? VoiceGuid { get; set; }
        public DateTime? LastUsed { get; set; }

        // FEATURE : Voice Management
        public bool IsActive { get; set; } = true;
        /// <summary>
        /// A voice that has never been used reads 0 here and null in LastUsed until a caller
        /// updates both.
        /// </summary>
        public long  NoOfTimesUsed { get; set; } = 0;
        public bool IsFavorite { get; set; } = false;

        public string? TranslateText { get; set; }
    }


}
