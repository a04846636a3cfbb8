using System.Security;
using System.Text;
using Azure;
using Azure.AI.OpenAI;
using Microsoft.CognitiveServices.Speech;
using Microsoft.CognitiveServices.Speech.Audio;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OpenAI.Chat;
using ZalrevioModel;

namespace TextToSpeech.localFn
{
    /// <summary>
    /// Runs speech, translation and AI text requests with the user's own Azure keys
    /// (StaticCl.loggedUserObj) instead of the maker's cloud functions. Each call answers a
    /// DtoAIResponse as those functions do: status "SUCCESS" with the result in convertedTxt, or
    /// "ERROR" with a message. Nothing is charged to the user's balance, so the start and current
    /// balance are both the balance held now and the cost is zero.
    /// </summary>
    public class TtsProcessor
    {
        #region --Settings--

        /// <summary>Environment variable naming the Azure region of the user's Speech resource.</summary>
        public const string SpeechRegionVariable = "TEXTTOSPEECH_AZURE_SPEECH_REGION";

        /// <summary>Environment variable with the Translator endpoint, for a custom or sovereign-cloud host.</summary>
        public const string TranslatorEndpointVariable = "TEXTTOSPEECH_AZURE_TRANSLATOR_ENDPOINT";

        /// <summary>Environment variable with the Translator resource's region; empty for a global resource.</summary>
        public const string TranslatorRegionVariable = "TEXTTOSPEECH_AZURE_TRANSLATOR_REGION";

        /// <summary>Largest answer asked of the chat model; the views refuse text estimated above 4050 tokens.</summary>
        private const int MaxOutputTokens = 4050;

        private static readonly HttpClient Http = new HttpClient();

        /// <summary>The Speech region: the setting, else eastus.</summary>
        public static string SpeechRegion => Setting(SpeechRegionVariable, "eastus");

        private static string TranslatorEndpoint => Setting(TranslatorEndpointVariable, "https://api.cognitive.microsofttranslator.com");

        private static string Setting(string name, string fallback)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrWhiteSpace(value) ? fallback : value.Trim();
        }

        #endregion

        #region --Speech--

        /// <summary>
        /// Synthesises the payload's text with the user's Azure Speech key. Plain text is wrapped
        /// in SSML with the chosen voice, style, rate, pitch and volume; SSML is sent as given.
        /// On success convertedTxt holds the WAV audio in base64. Every error message starts
        /// with "Synthesis failed", so the view shows it as a synthesis error.
        /// </summary>
        public async Task<DtoAIResponse> ProcessRequest(Payload payload)
        {
            try
            {
                var config = SpeechConfig.FromSubscription(StaticCl.loggedUserObj.AzureSpeechServiceSecret, SpeechRegion);
                config.SetSpeechSynthesisOutputFormat(SpeechSynthesisOutputFormat.Riff24Khz16BitMonoPcm);

                string ssml = payload.NormalOrSsml == "Ssml" ? payload.TextToMakeSpeech : BuildSsml(payload);

                using var synthesizer = new SpeechSynthesizer(config, null as AudioConfig);
                using var result = await synthesizer.SpeakSsmlAsync(ssml);
                if (result.Reason == ResultReason.SynthesizingAudioCompleted)
                {
                    return Success(Convert.ToBase64String(result.AudioData));
                }

                var details = SpeechSynthesisCancellationDetails.FromResult(result);
                return Error($"Synthesis failed ({details.ErrorCode}): {details.ErrorDetails}");
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("TtsProcessor.ProcessRequest: " + ex.Message);
                return Error("Synthesis failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Wraps plain text for the voice: its locale is the voice name's first two parts
        /// (en-US-JennyNeural speaks en-US); a style other than Default becomes an
        /// mstts:express-as element; rate, pitch and volume go on one prosody element.
        /// </summary>
        private static string BuildSsml(Payload payload)
        {
            string voice = payload.VoiceName ?? "";
            var parts = voice.Split('-');
            string locale = parts.Length >= 2 ? parts[0] + "-" + parts[1] : "en-US";
            string text = SecurityElement.Escape(payload.TextToMakeSpeech ?? "");

            string prosody = $"<prosody rate=\"{Attr(payload.Rate)}\" pitch=\"{Attr(payload.Pitch)}\" volume=\"{Attr(payload.Volume)}\">{text}</prosody>";
            string style = payload.VoiceStyle ?? "";
            if (!string.IsNullOrWhiteSpace(style) && !style.Equals("Default", StringComparison.OrdinalIgnoreCase))
            {
                prosody = $"<mstts:express-as style=\"{SecurityElement.Escape(style.ToLowerInvariant())}\">{prosody}</mstts:express-as>";
            }

            return "<speak version=\"1.0\" xmlns=\"http://www.w3.org/2001/10/synthesis\" xmlns:mstts=\"https://www.w3.org/2001/mstts\" " +
                   $"xml:lang=\"{SecurityElement.Escape(locale)}\"><voice name=\"{SecurityElement.Escape(voice)}\">{prosody}</voice></speak>";
        }

        private static string Attr(string value)
        {
            return SecurityElement.Escape(string.IsNullOrWhiteSpace(value) ? "medium" : value.Trim());
        }

        #endregion

        #region --Translate--

        /// <summary>
        /// Translates the payload's text into the language of its LocaleIdentifier with Azure
        /// Translator and the user's translation key; convertedTxt holds the translation.
        /// </summary>
        public async Task<DtoAIResponse> TranslateTextLocallyAsync(Payload payload)
        {
            try
            {
                string url = TranslatorEndpoint.TrimEnd('/') + "/translate?api-version=3.0&to=" +
                             Uri.EscapeDataString(TranslatorLanguage(payload.LocaleIdentifier));
                using var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Headers.Add("Ocp-Apim-Subscription-Key", StaticCl.loggedUserObj.AzureTranslationSecret);
                string region = Setting(TranslatorRegionVariable, "");
                if (region != "") request.Headers.Add("Ocp-Apim-Subscription-Region", region);
                request.Content = new StringContent(JsonConvert.SerializeObject(new[] { new { Text = payload.TextToMakeSpeech } }),
                    Encoding.UTF8, "application/json");

                using var response = await Http.SendAsync(request);
                string body = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    return Error($"Translator answered {(int)response.StatusCode} {response.ReasonPhrase}: {body}");
                }

                // The answer is [{"translations":[{"text":"…","to":"fr"}]}], one entry per text sent.
                string translated = (string)JArray.Parse(body)[0]["translations"]?[0]?["text"] ?? "";
                return Success(translated);
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("TtsProcessor.TranslateTextLocallyAsync: " + ex.Message);
                return Error(ex.Message);
            }
        }

        /// <summary>
        /// Translator names languages, not locales: fr-FR becomes fr, zh-CN zh-Hans, zh-TW and
        /// zh-HK zh-Hant, pt-PT pt-pt, fr-CA fr-ca, and a script stays (sr-Latn-RS becomes sr-Latn).
        /// </summary>
        private static string TranslatorLanguage(string locale)
        {
            var parts = (locale ?? "").Split('-');
            string language = parts[0].ToLowerInvariant();
            string region = parts.Length > 1 ? parts[^1].ToUpperInvariant() : "";
            if (language == "zh") return region is "TW" or "HK" or "MO" ? "zh-Hant" : "zh-Hans";
            if (language == "pt" && region == "PT") return "pt-pt";
            if (language == "fr" && region == "CA") return "fr-ca";
            if (parts.Length > 1 && parts[1].Length == 4) return language + "-" + parts[1];
            return language;
        }

        #endregion

        #region --OpenAi--

        /// <summary>Rewrites the payload's text with the user's Azure OpenAI deployment.</summary>
        public async Task<DtoAIResponse> ImproveText(Payload payload)
        {
            return await CompleteChatAsync("Improve the following paragraph:\n" + payload.TextToMakeSpeech, "ImproveText");
        }

        /// <summary>
        /// Answers the payload's prompt with the user's Azure OpenAI deployment. The view puts the
        /// prompt and the text together in TextToMakeSpeech.
        /// </summary>
        public async Task<DtoAIResponse> ProcessCreateProductScriptAsync(Payload payload)
        {
            return await CompleteChatAsync(payload.TextToMakeSpeech, "ProcessCreateProductScriptAsync");
        }

        private static async Task<DtoAIResponse> CompleteChatAsync(string prompt, string caller)
        {
            try
            {
                var user = StaticCl.loggedUserObj;
                var client = new AzureOpenAIClient(new Uri(user.AzureOpenAiEndpoint), new AzureKeyCredential(user.AzureOpenAiSecret));
                ChatClient chat = client.GetChatClient(user.AzureOpenAiModel);
                var options = new ChatCompletionOptions { MaxOutputTokenCount = MaxOutputTokens };
                ChatCompletion completion = await chat.CompleteChatAsync(new ChatMessage[] { new UserChatMessage(prompt) }, options);
                string text = string.Concat(completion.Content.Select(c => c.Text));
                return Success(text);
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error($"TtsProcessor.{caller}: " + ex.Message);
                return Error(ex.Message);
            }
        }

        #endregion

        #region --Response--

        private static DtoAIResponse Success(string convertedTxt)
        {
            return new DtoAIResponse
            {
                status = "SUCCESS",
                convertedTxt = convertedTxt,
                startBalance = StaticCl.CurrentBalance,
                costIncurred = 0,
                currentBalance = StaticCl.CurrentBalance,
                message = ""
            };
        }

        private static DtoAIResponse Error(string message)
        {
            return new DtoAIResponse
            {
                status = "ERROR",
                convertedTxt = "",
                startBalance = StaticCl.CurrentBalance,
                costIncurred = 0,
                currentBalance = StaticCl.CurrentBalance,
                message = message
            };
        }

        #endregion
    }
}
