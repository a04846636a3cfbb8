/*
 * Maps two JSON arrays of strings. Unlike the string-typed TailoredScenarios in VoiceProperties,
 * this one expects an array.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TextToSpeech
{
    public class VoiceTag
    {
        [JsonPropertyName("TailoredScenarios")]
        public List<string> TailoredScenarios { get; set; }

        [JsonPropertyName("VoicePersonalities")]
        public List<string> VoicePersonalities { get; set; }
    }
}
