/*
 * Models a JSON object of voice audio samples with camelCase keys. Style entries are typed, while
 * language and role entries are left untyped.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TextToSpeech
{
    public class VoiceSamples
    {
        /// <summary>
        /// System.Text.Json reads elements declared as object into JsonElement values.
        /// </summary>
        [JsonPropertyName("languageSamples")]
        public List<object> LanguageSamples { get; set; }

        [JsonPropertyName("roleSamples")]
        public List<object> RoleSamples { get; set; }

        [JsonPropertyName("styleSamples")]
        public List<StyleSample> StyleSamples { get; set; }
    }

    public class StyleSample
    {
        [JsonPropertyName("styleName")]
        public string StyleName { get; set; }

        [JsonPropertyName("audioFileEndpointWithSas")]
        public string AudioFileEndpointWithSas { get; set; }
    }
}
