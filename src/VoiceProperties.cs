/*
 * Holds one voice's descriptive fields for reading from or writing to JSON with System.Text.Json.
 * Each property maps to a key with the same PascalCase spelling, and every value is kept as a
 * string.
 */
using System.Text.Json.Serialization;

namespace TextToSpeech
{
    public class VoiceProperties
    {
        /// <summary>
        /// Under default serializer options, keys are matched case-sensitively, and a key absent
        /// from the JSON leaves its property null.
        /// </summary>
        [JsonPropertyName("Gender")]
        public string Gender { get; set; }

        [JsonPropertyName("VoiceRoleNames")]
        public string VoiceRoleNames { get; set; }

        [JsonPropertyName("VoiceRoleNameDefinitions")]
        public string VoiceRoleNameDefinitions { get; set; }

        [JsonPropertyName("VoiceStyleNames")]
        public string VoiceStyleNames { get; set; }

        [JsonPropertyName("VoiceStyleNameDefinitions")]
        public string VoiceStyleNameDefinitions { get; set; }

        [JsonPropertyName("DisplayName")]
        public string DisplayName { get; set; }

        [JsonPropertyName("LocalName")]
        public string LocalName { get; set; }

        [JsonPropertyName("ShortName")]
        public string ShortName { get; set; }

        /// <summary>
        /// Declared as a string, so under default options the JSON value must be quoted. A bare
        /// number here makes deserialization throw a JsonException, and the same holds for
        /// OrderInVoiceListApi.
        /// </summary>
        [JsonPropertyName("SampleRateHertz")]
        public string SampleRateHertz { get; set; }

        [JsonPropertyName("FrontendVoiceType")]
        public string FrontendVoiceType { get; set; }

        [JsonPropertyName("AgeGroups")]
        public string AgeGroups { get; set; }

        [JsonPropertyName("Personality")]
        public string Personality { get; set; }

        [JsonPropertyName("TailoredScenarios")]
        public string TailoredScenarios { get; set; }

        [JsonPropertyName("SecondaryLocales")]
        public string SecondaryLocales { get; set; }

        /// <summary>
        /// List-like fields such as this one stay a single string, and nothing in this class splits
        /// them into items.
        /// </summary>
        [JsonPropertyName("SupportedLocaleList")]
        public string SupportedLocaleList { get; set; }

        [JsonPropertyName("OrderInVoiceListApi")]
        public string OrderInVoiceListApi { get; set; }

        [JsonPropertyName("LocaleDescription")]
        public string LocaleDescription { get; set; }

        [JsonPropertyName("PreviewSentence")]
        public string PreviewSentence { get; set; }

        [JsonPropertyName("DisplayVoiceName")]
        public string DisplayVoiceName { get; set; }

        [JsonPropertyName("VoiceModelKind")]
        public string VoiceModelKind { get; set; }

        [JsonPropertyName("ReleaseScope")]
        public string ReleaseScope { get; set; }
    }
}
