/*
 * Turns a clVoices record into a row model for a voice list. The constructor copies the record's
 * fields into settable properties and works out the favorite star and a relative last-used text
 * once. The sample count, button captions and gender icon are recomputed from the current property
 * values on every read. Only FavoriteIcon and LastUsedDisplay raise PropertyChanged, so a binding
 * sees later changes to those two but not to the plain auto-properties.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace TextToSpeech
{
    /// <summary>
    /// Presentation model for a voice.
    /// Wraps clVoices with computed display properties.
    /// </summary>
    public class VoiceViewModel : INotifyPropertyChanged
    {
        // Source entity
        public int Id { get; set; }
        public DateTime? LastUsed { get; set; }
        public int NoOfTimesUsed { get; set; }
        public bool IsFavorite { get; set; }

        // Display properties
        private string _favoriteIcon = "";
        public string FavoriteIcon
        {
            get => _favoriteIcon;
            set { _favoriteIcon = value; OnPropertyChanged(nameof(FavoriteIcon)); }
        }

        private string _lastUsedDisplay = "";
        public string LastUsedDisplay
        {
            get => _lastUsedDisplay;
            set { _lastUsedDisplay = value; OnPropertyChanged(nameof(LastUsedDisplay)); }
        }

        public string PlayButtonText
        {
            get
            {
                // Shows the count even when it is zero, e.g. "▶ Play (0)", unlike
                // DetailsButtonText.
                return $"▶ Play ({this.SampleCount})";
            }
        }
        public string DetailsButtonText
        {
            // With no samples the caption is plain "Details"; with 3 samples it is "Details  ·  3
            // ▶".
            get => SampleCount > 0 ? $"Details  ·  {SampleCount} ▶" : "Details";
        }

        /// <summary>
        /// Counts the comma-separated entries of VoiceStylesWavfileUrlNPath and drops empty ones,
        /// so "a.wav,,b.wav," gives 2 and a null or empty value gives 0. Entries are not trimmed,
        /// so a lone space counts as one entry.
        /// </summary>
        public int SampleCount =>
            string.IsNullOrEmpty(this.VoiceStylesWavfileUrlNPath) ? 0
            : this.VoiceStylesWavfileUrlNPath.Split(',', StringSplitOptions.RemoveEmptyEntries).Length;

        public string GenderIcon
        {
            get
            {
                // Trims and lower-cases Gender before matching, so " Female" gets the female icon.
                // Null, empty or any other value falls through to the generic person icon.
                return Gender?.Trim().ToLowerInvariant() switch
                {
                    "male" => "👨",
                    "female" => "👩",
                    "neutral" => "🧑",
                    _ => "👤"
                };
            }
        }
        public Rectangle PlayButtonBounds { get; set; }
        public Rectangle SelectButtonBounds { get; set; }
        public string SelectButton { get => "SELECT"; }
        public string PlayButton { get => "▶ Play"; }

        public string Gender { get; set; } = "";
        public string DisplayName { get; set; } = "";
        public string LocalName { get; set; } = "";
        public string Description { get; set; } = "";
        public string FrontendVoiceType { get; set; } = "";
        public string AgeGroups { get; set; } = "";
        public string Personality { get; set; } = "";
        public string TailoredScenarios { get; set; } = "";
        public string VoiceStyleNames { get; set; } = "";
        public string Capability { get; set; } = "";
        public string PrimaryLang { get; set; } = "";
        public string AllLanguages { get; set; } = "";

        public string ShortName { get; set; } = "";
        public string VoiceStylesWavfileUrlNPath { get; set; } = "";

        public VoiceViewModel(clVoices voice)
        {
            Id = voice.Id;
            Gender = voice.Gender;
            DisplayName = voice.DisplayName;
            LocalName = voice.LocalName;
            Description = voice.Description;
            FrontendVoiceType = voice.FrontendVoiceType;
            AgeGroups = voice.AgeGroups;
            Personality = voice.Personality;
            TailoredScenarios = voice.TailoredScenarios;
            VoiceStyleNames = voice.VoiceStyleNames;
            Capability = voice.Capability;
            PrimaryLang = voice.PrimaryLang;
            AllLanguages = voice.AllLanguages;
            LastUsed = voice.LastUsed;
            NoOfTimesUsed = (int)voice.NoOfTimesUsed;
            IsFavorite = voice.IsFavorite;
            ShortName = voice.ShortName;
            VoiceStylesWavfileUrlNPath = voice.VoiceStylesWavfileUrlNPath;

            // Both display values are set once here from the source record. Assigning IsFavorite
            // or LastUsed later does not refresh them, so callers must set FavoriteIcon and
            // LastUsedDisplay themselves.
            FavoriteIcon = voice.IsFavorite ? "★" : "☆";
            LastUsedDisplay = GetLastUsedDisplay(voice.LastUsed);
        }

        /// <summary>
        /// Converts a last used date to human-readable format
        /// </summary>
        private static string GetLastUsedDisplay(DateTime? lastUsed)
        {
            if (!lastUsed.HasValue)
                return "Never";

            // Measured against local DateTime.Now, so LastUsed is treated as local time. A future
            // timestamp gives a negative span and reports "Just now".
            var timeSpan = DateTime.Now - lastUsed.Value;

            if (timeSpan.TotalMinutes < 1)
                return "Just now";
            if (timeSpan.TotalHours < 1)
                return $"{(int)timeSpan.TotalMinutes}m ago";
            if (timeSpan.TotalDays < 1)
                return $"{(int)timeSpan.TotalHours}h ago";
            if (timeSpan.TotalDays < 7)
                return $"{(int)timeSpan.TotalDays}d ago";
            // Each bucket truncates: 10 days is 10/7 → "1w ago", 45 days is 45/30 → "1mo ago", and
            // 364 days gives "12mo ago".
            if (timeSpan.TotalDays < 30)
                return $"{(int)(timeSpan.TotalDays / 7)}w ago";
            if (timeSpan.TotalDays < 365)
                return $"{(int)(timeSpan.TotalDays / 30)}mo ago";

            // A year or more shows the date itself in MMM dd, yyyy form, with the month
            // abbreviation taken from the current culture.
            return lastUsed.Value.ToString("MMM dd, yyyy");
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        protected void OnPropertyChanged(string propertyName) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
