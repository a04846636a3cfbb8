using System;

namespace TextToSpeech
{
    /// <summary>
    /// Represents a single &lt;voice&gt; block in the generated SSML, with its own
    /// voice, style, and prosody defaults. The user can override any field.
    /// </summary>
    public class SsmlSegment
    {
        /// <summary>
        /// Clone assigns a new Id, so a copy is never matched to its source by Id.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Generate sorts segments by this value; equal values keep their list order because
        /// OrderBy is a stable sort.
        /// </summary>
        public int Order { get; set; }

        public int VoiceDbId { get; set; }
        /// <summary>
        /// Generate derives the document language from the first segment's voice name and skips any
        /// segment whose voice name is blank.
        /// </summary>
        public string VoiceShortName { get; set; } = "en-US-JennyNeural";
        public string VoiceDisplayName { get; set; } = "Jenny";

        // Style keyword (Default / Cheerful / Sad / etc.). Empty or "Default" = no express-as.
        public string Style { get; set; } = "Default";

        // Only meaningful when Style is set.
        public double StyleDegree { get; set; } = 1.0;

        // Optional role-play hint.
        public string Role { get; set; } = "";

        // Prosody attributes — these can be:
        //   "medium" (default), "slow", "fast", "x-slow", "x-fast", "+10%", "-25%", etc.
        public string Rate { get; set; } = "medium";
        /// <summary>
        /// Generate writes these values verbatim, after an exact comparison with "medium".
        /// </summary>
        public string Pitch { get; set; } = "medium";
        public string Volume { get; set; } = "medium";

        // When non-empty, these override Rate/Pitch/Volume in the generated SSML.
        public string CustomRate { get; set; } = "";
        /// <summary>
        /// A whitespace-only value does not count as an override; the matching preset is used
        /// instead.
        /// </summary>
        public string CustomPitch { get; set; } = "";
        public string CustomVolume { get; set; } = "";

        // The text the voice will speak. May contain inline SSML children
        // (e.g. &lt;emphasis&gt; or &lt;say-as&gt;).
        public string Text { get; set; } = "";

        // Optional per-segment language override. When set, emits <lang xml:lang="...">.
        public string LanguageOverride { get; set; } = "";

        // Wrap inner content in <p> (paragraph).
        public bool WrapInParagraph { get; set; } = false;
        /// <summary>
        /// When both wrapper flags are set, the s element is nested inside the p element.
        /// </summary>
        public bool WrapInSentence { get; set; } = false;

        public string DisplayLabel
        {
            get
            {
                string preview = string.IsNullOrWhiteSpace(Text)
                    ? "(empty)"
                    : (Text.Length > 45 ? Text.Substring(0, 45) + "..." : Text);
                return $"[{VoiceDisplayName}] {preview}";
            }
        }

        public SsmlSegment Clone() => new SsmlSegment
        {
            Id = Guid.NewGuid(),
            Order = Order,
            VoiceDbId = VoiceDbId,
            VoiceShortName = VoiceShortName,
            VoiceDisplayName = VoiceDisplayName,
            Style = Style,
            StyleDegree = StyleDegree,
            Role = Role,
            Rate = Rate,
            Pitch = Pitch,
            Volume = Volume,
            CustomRate = CustomRate,
            CustomPitch = CustomPitch,
            CustomVolume = CustomVolume,
            Text = Text,
            LanguageOverride = LanguageOverride,
            WrapInParagraph = WrapInParagraph,
            WrapInSentence = WrapInSentence
        };
    }
}
