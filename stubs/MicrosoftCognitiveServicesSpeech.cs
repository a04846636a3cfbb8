// Stands in for the Azure Speech SDK (NuGet package Microsoft.CognitiveServices.Speech), which no registry here
// serves. Only the members the program calls are here, with the SDK's names and shapes. Nothing goes to Azure:
// the subscription key and region are kept but not sent anywhere.
// - Synthesis and the voice list hand on to Debian's espeak-ng (`espeak-ng --voices`, `espeak-ng -w out.wav`);
//   SSML goes to espeak-ng's SSML mode (-m). The audio is espeak-ng's RIFF WAV (16-bit mono PCM at its own rate),
//   whatever output format is asked for.
// - Recognition of WAV files hands on to Debian's pocketsphinx (`pocketsphinx_continuous -infile x.wav` with the
//   pocketsphinx-en-us model). Only en-US is recognised; any other language answers NoMatch.
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Xml.Linq;
using Microsoft.CognitiveServices.Speech.Audio;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace Microsoft.CognitiveServices.Speech
{
    #region --Enums--

    /// <summary>Why a result came back.</summary>
    public enum ResultReason
    {
        NoMatch = 0,
        Canceled = 1,
        RecognizedSpeech = 3,
        SynthesizingAudioCompleted = 10,
        VoicesListRetrieved = 23,
    }

    /// <summary>Why a recognition or synthesis was cancelled.</summary>
    public enum CancellationReason
    {
        Error = 1,
        EndOfStream = 2,
        CancelledByUser = 3,
    }

    /// <summary>The error behind a cancellation.</summary>
    public enum CancellationErrorCode
    {
        NoError = 0,
        BadRequest = 2,
        RuntimeError = 9,
    }

    /// <summary>The gender of a synthesis voice.</summary>
    public enum SynthesisVoiceGender
    {
        Unknown = 0,
        Female = 1,
        Male = 2,
        Neutral = 3,
    }

    /// <summary>The kind of a synthesis voice.</summary>
    public enum SynthesisVoiceType
    {
        OnlineNeural = 1,
        OnlineStandard = 2,
        OfflineNeural = 3,
        OfflineStandard = 4,
        OnlineNeuralHD = 5,
    }

    /// <summary>The audio format synthesis is asked for.</summary>
    public enum SpeechSynthesisOutputFormat
    {
        Riff24Khz16BitMonoPcm = 11,
    }

    #endregion

    #region --SpeechConfig--

    /// <summary>The subscription of a recogniser or synthesiser; nothing of it is sent anywhere.</summary>
    public class SpeechConfig
    {
        private SpeechConfig()
        {
        }

        /// <summary>Like the SDK, an empty key or region is refused at once.</summary>
        public static SpeechConfig FromSubscription(string subscriptionKey, string region)
        {
            if (string.IsNullOrWhiteSpace(subscriptionKey)) throw new ArgumentNullException(nameof(subscriptionKey));
            if (string.IsNullOrWhiteSpace(region)) throw new ArgumentNullException(nameof(region));
            return new SpeechConfig();
        }

        /// <summary>The audio is always espeak-ng's WAV, so the format asked for is not kept.</summary>
        public void SetSpeechSynthesisOutputFormat(SpeechSynthesisOutputFormat format)
        {
        }
    }

    /// <summary>The languages a recogniser may detect.</summary>
    public class AutoDetectSourceLanguageConfig
    {
        private AutoDetectSourceLanguageConfig(string[] languages)
        {
            Languages = languages;
        }

        internal string[] Languages { get; }

        public static AutoDetectSourceLanguageConfig FromLanguages(string[] languages)
        {
            return new AutoDetectSourceLanguageConfig(languages ?? Array.Empty<string>());
        }
    }

    #endregion

    #region --Recognition--

    /// <summary>One recognised utterance (or none).</summary>
    public class SpeechRecognitionResult
    {
        internal SpeechRecognitionResult(ResultReason reason, string text, long offsetInTicks, string? language,
            string errorDetails = "")
        {
            Reason = reason;
            Text = text;
            OffsetInTicks = offsetInTicks;
            Language = language;
            ErrorDetails = errorDetails;
        }

        public ResultReason Reason { get; }

        public string Text { get; }

        /// <summary>Where the utterance starts in the audio, in 100 ns ticks.</summary>
        public long OffsetInTicks { get; }

        internal string? Language { get; }

        internal string ErrorDetails { get; }
    }

    /// <summary>Why a recognition result was cancelled.</summary>
    public class CancellationDetails
    {
        private CancellationDetails(CancellationReason reason, CancellationErrorCode errorCode, string errorDetails)
        {
            Reason = reason;
            ErrorCode = errorCode;
            ErrorDetails = errorDetails;
        }

        public CancellationReason Reason { get; }

        public CancellationErrorCode ErrorCode { get; }

        public string ErrorDetails { get; }

        public static CancellationDetails FromResult(SpeechRecognitionResult result)
        {
            return new CancellationDetails(CancellationReason.Error, CancellationErrorCode.RuntimeError, result.ErrorDetails);
        }
    }

    /// <summary>The language a recogniser detected for a result.</summary>
    public class AutoDetectSourceLanguageResult
    {
        private AutoDetectSourceLanguageResult(string? language)
        {
            Language = language;
        }

        public string? Language { get; }

        public static AutoDetectSourceLanguageResult FromResult(SpeechRecognitionResult result)
        {
            return new AutoDetectSourceLanguageResult(result.Language);
        }
    }

    public class SessionEventArgs : EventArgs
    {
    }

    public class SpeechRecognitionEventArgs : SessionEventArgs
    {
        internal SpeechRecognitionEventArgs(SpeechRecognitionResult result)
        {
            Result = result;
        }

        public SpeechRecognitionResult Result { get; }
    }

    public class SpeechRecognitionCanceledEventArgs : SpeechRecognitionEventArgs
    {
        internal SpeechRecognitionCanceledEventArgs(SpeechRecognitionResult result) : base(result)
        {
        }

        public CancellationReason Reason => CancellationReason.Error;

        public CancellationErrorCode ErrorCode => CancellationErrorCode.RuntimeError;

        public string ErrorDetails => Result.ErrorDetails;
    }

    /// <summary>
    /// Recognises a WAV file with pocketsphinx. The file is first written again as 16 kHz mono 16-bit PCM, the
    /// format the en-US model expects. Events are raised on a worker thread, as the SDK does.
    /// </summary>
    public class SpeechRecognizer : IDisposable
    {
        private const string RecognisedLanguage = "en-US";

        private readonly AudioConfig _audio;
        private readonly string? _language;
        private readonly bool _autoDetect;
        private CancellationTokenSource? _sessionCts;
        private Task? _session;

        public SpeechRecognizer(SpeechConfig speechConfig, AudioConfig audioConfig)
        {
            // The SDK recognises en-US when no language is set.
            _audio = audioConfig;
            _language = RecognisedLanguage;
        }

        public SpeechRecognizer(SpeechConfig speechConfig, AutoDetectSourceLanguageConfig autoDetectSourceLanguageConfig,
            AudioConfig audioConfig)
        {
            _audio = audioConfig;
            _autoDetect = true;
            _language = autoDetectSourceLanguageConfig.Languages
                .Any(l => string.Equals(l, RecognisedLanguage, StringComparison.OrdinalIgnoreCase)) ? RecognisedLanguage : null;
        }

        public event EventHandler<SpeechRecognitionEventArgs>? Recognized;

        public event EventHandler<SpeechRecognitionCanceledEventArgs>? Canceled;

        public event EventHandler<SessionEventArgs>? SessionStopped;

        /// <summary>Answers the first utterance of the file, NoMatch when there is none.</summary>
        public async Task<SpeechRecognitionResult> RecognizeOnceAsync()
        {
            try
            {
                if (_language == null) return NoMatch();
                var first = (await RecognizeAsync(_ => { }, CancellationToken.None)).FirstOrDefault();
                return first ?? NoMatch();
            }
            catch (Exception ex)
            {
                return new SpeechRecognitionResult(ResultReason.Canceled, "", 0, null, ex.Message);
            }
        }

        /// <summary>Starts recognising the whole file in the background; each utterance raises Recognized.</summary>
        public Task StartContinuousRecognitionAsync()
        {
            _sessionCts = new CancellationTokenSource();
            var ct = _sessionCts.Token;
            _session = Task.Run(async () =>
            {
                try
                {
                    if (_language == null)
                    {
                        Recognized?.Invoke(this, new SpeechRecognitionEventArgs(NoMatch()));
                    }
                    else
                    {
                        await RecognizeAsync(r => Recognized?.Invoke(this, new SpeechRecognitionEventArgs(r)), ct);
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    Canceled?.Invoke(this, new SpeechRecognitionCanceledEventArgs(
                        new SpeechRecognitionResult(ResultReason.Canceled, "", 0, null, ex.Message)));
                }
                SessionStopped?.Invoke(this, new SessionEventArgs());
            });
            return Task.CompletedTask;
        }

        /// <summary>Stops the background recognition and waits until its session has stopped.</summary>
        public async Task StopContinuousRecognitionAsync()
        {
            _sessionCts?.Cancel();
            if (_session != null) await _session;
        }

        public void Dispose()
        {
            _sessionCts?.Cancel();
            _sessionCts?.Dispose();
        }

        private SpeechRecognitionResult NoMatch()
        {
            return new SpeechRecognitionResult(ResultReason.NoMatch, "", 0, null);
        }

        /// <summary>
        /// Runs pocketsphinx with word times. Its output is one line per utterance with the words, followed by
        /// one "word start end confidence" line per word from &lt;s&gt; to &lt;/s&gt;; times are seconds from
        /// the start of the file.
        /// </summary>
        private async Task<List<SpeechRecognitionResult>> RecognizeAsync(Action<SpeechRecognitionResult> onUtterance,
            CancellationToken ct)
        {
            string wav16 = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            var results = new List<SpeechRecognitionResult>();
            try
            {
                using (var reader = new WaveFileReader(_audio.FileName))
                {
                    ISampleProvider samples = reader.ToSampleProvider();
                    if (samples.WaveFormat.Channels == 2) samples = new StereoToMonoSampleProvider(samples);
                    else if (samples.WaveFormat.Channels > 2) throw new InvalidDataException("Only mono or stereo WAV input is supported.");
                    if (samples.WaveFormat.SampleRate != 16000) samples = new WdlResamplingSampleProvider(samples, 16000);
                    WaveFileWriter.CreateWaveFile16(wav16, samples);
                }

                string? text = null;
                double? start = null;
                void Emit()
                {
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        var r = new SpeechRecognitionResult(ResultReason.RecognizedSpeech, text.Trim(),
                            (long)((start ?? 0) * TimeSpan.TicksPerSecond), _autoDetect ? _language : null);
                        results.Add(r);
                        onUtterance(r);
                    }
                    text = null;
                    start = null;
                }

                await Tool.RunAsync("pocketsphinx_continuous", new[] { "-infile", wav16, "-time", "yes", "-logfn", "/dev/null" },
                    line =>
                    {
                        var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        bool isWordTime = parts.Length == 4
                            && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _)
                            && double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out _);
                        if (!isWordTime)
                        {
                            Emit();
                            text = line;
                            return;
                        }
                        start ??= double.Parse(parts[1], CultureInfo.InvariantCulture);
                        if (parts[0] == "</s>") Emit();
                    }, ct);
                Emit();
                return results;
            }
            finally
            {
                try { File.Delete(wav16); } catch { }
            }
        }
    }

    #endregion

    #region --Synthesis--

    /// <summary>The outcome of one synthesis: the WAV bytes, or why it was cancelled.</summary>
    public class SpeechSynthesisResult : IDisposable
    {
        internal SpeechSynthesisResult(ResultReason reason, byte[] audioData, CancellationErrorCode errorCode = CancellationErrorCode.NoError,
            string errorDetails = "")
        {
            Reason = reason;
            AudioData = audioData;
            ErrorCode = errorCode;
            ErrorDetails = errorDetails;
        }

        public ResultReason Reason { get; }

        public byte[] AudioData { get; }

        internal CancellationErrorCode ErrorCode { get; }

        internal string ErrorDetails { get; }

        public void Dispose()
        {
        }
    }

    /// <summary>Why a synthesis was cancelled.</summary>
    public class SpeechSynthesisCancellationDetails
    {
        private SpeechSynthesisCancellationDetails(CancellationErrorCode errorCode, string errorDetails)
        {
            ErrorCode = errorCode;
            ErrorDetails = errorDetails;
        }

        public CancellationReason Reason => CancellationReason.Error;

        public CancellationErrorCode ErrorCode { get; }

        public string ErrorDetails { get; }

        public static SpeechSynthesisCancellationDetails FromResult(SpeechSynthesisResult result)
        {
            return new SpeechSynthesisCancellationDetails(result.ErrorCode, result.ErrorDetails);
        }
    }

    /// <summary>One voice of the synthesis voice list.</summary>
    public class VoiceInfo
    {
        internal VoiceInfo(string locale, string shortName, string localName, SynthesisVoiceGender gender)
        {
            Locale = locale;
            ShortName = shortName;
            LocalName = localName;
            Gender = gender;
        }

        public string Locale { get; }

        public string ShortName { get; }

        public string LocalName { get; }

        public SynthesisVoiceGender Gender { get; }

        public SynthesisVoiceType VoiceType => SynthesisVoiceType.OfflineStandard;

        public string[] StyleList { get; } = Array.Empty<string>();

        /// <summary>The espeak-ng voice (its language code) that speaks for this voice.</summary>
        internal string EspeakVoice { get; init; } = "";
    }

    /// <summary>The voice list, or why it could not be fetched.</summary>
    public class SynthesisVoicesResult : IDisposable
    {
        internal SynthesisVoicesResult(ResultReason reason, IReadOnlyList<VoiceInfo> voices, string errorDetails = "")
        {
            Reason = reason;
            Voices = new ReadOnlyCollection<VoiceInfo>(voices.ToList());
            ErrorDetails = errorDetails;
        }

        public ResultReason Reason { get; }

        public ReadOnlyCollection<VoiceInfo> Voices { get; }

        public string ErrorDetails { get; }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Synthesises with espeak-ng and lists its voices. The voice list names each espeak-ng voice like an Azure
    /// voice: short name "{locale}-{name}" (for example en-US-EnglishAmerica). A voice name is mapped back to
    /// espeak-ng by that short name, else by its locale or language, else English.
    /// </summary>
    public class SpeechSynthesizer : IDisposable
    {
        /// <summary>With a null AudioConfig the audio is only returned in the result, as in the SDK.</summary>
        public SpeechSynthesizer(SpeechConfig speechConfig, AudioConfig? audioConfig)
        {
        }

        /// <summary>The SSML must be well-formed XML; its first voice element (or xml:lang) picks the voice.</summary>
        public async Task<SpeechSynthesisResult> SpeakSsmlAsync(string ssml)
        {
            XDocument doc;
            try
            {
                doc = XDocument.Parse(ssml ?? "");
            }
            catch (Exception ex)
            {
                return new SpeechSynthesisResult(ResultReason.Canceled, Array.Empty<byte>(), CancellationErrorCode.BadRequest,
                    "SSML parsing error: " + ex.Message);
            }
            string? voiceName = doc.Descendants().FirstOrDefault(e => e.Name.LocalName == "voice")?.Attribute("name")?.Value
                ?? doc.Root?.Attribute(XNamespace.Xml + "lang")?.Value;
            return await SpeakAsync(ssml!, EspeakVoiceFor(voiceName, await ListAsync()));
        }

        public async Task<SynthesisVoicesResult> GetVoicesAsync()
        {
            try
            {
                var voices = await ListAsync();
                return new SynthesisVoicesResult(ResultReason.VoicesListRetrieved, voices);
            }
            catch (Exception ex)
            {
                return new SynthesisVoicesResult(ResultReason.Canceled, Array.Empty<VoiceInfo>(), ex.Message);
            }
        }

        public void Dispose()
        {
        }

        private static async Task<SpeechSynthesisResult> SpeakAsync(string ssml, string espeakVoice)
        {
            string textFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            string wavFile = Path.ChangeExtension(textFile, ".wav");
            try
            {
                await File.WriteAllTextAsync(textFile, ssml, new UTF8Encoding(false));
                var args = new List<string> { "-m", "-v", espeakVoice, "-w", wavFile, "-f", textFile };
                await Tool.RunAsync("espeak-ng", args, _ => { }, CancellationToken.None);
                return new SpeechSynthesisResult(ResultReason.SynthesizingAudioCompleted, await File.ReadAllBytesAsync(wavFile));
            }
            catch (Exception ex)
            {
                return new SpeechSynthesisResult(ResultReason.Canceled, Array.Empty<byte>(), CancellationErrorCode.RuntimeError,
                    "Synthesis failed: " + ex.Message);
            }
            finally
            {
                try { File.Delete(textFile); } catch { }
                try { File.Delete(wavFile); } catch { }
            }
        }

        private static string EspeakVoiceFor(string? voiceName, List<VoiceInfo> voices)
        {
            if (string.IsNullOrWhiteSpace(voiceName)) return "en";
            var byShortName = voices.FirstOrDefault(v => string.Equals(v.ShortName, voiceName, StringComparison.OrdinalIgnoreCase));
            if (byShortName != null) return byShortName.EspeakVoice;
            var subtags = voiceName.Split('-');
            string locale = subtags.Length >= 2 ? subtags[0] + "-" + subtags[1] : subtags[0];
            var byLocale = voices.FirstOrDefault(v => string.Equals(v.Locale, locale, StringComparison.OrdinalIgnoreCase))
                ?? voices.FirstOrDefault(v => string.Equals(v.Locale, subtags[0], StringComparison.OrdinalIgnoreCase));
            return byLocale?.EspeakVoice ?? "en";
        }

        /// <summary>
        /// Reads `espeak-ng --voices`: a header line, then "Pty Language Age/Gender VoiceName File [Other languages]"
        /// per voice, with underscores for spaces in the name.
        /// </summary>
        private static async Task<List<VoiceInfo>> ListAsync()
        {
            var voices = new List<VoiceInfo>();
            await Tool.RunAsync("espeak-ng", new[] { "--voices" }, line =>
            {
                var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 5 || parts[0] == "Pty") return;
                string locale = LocaleOf(parts[1]);
                string localName = parts[3].Replace('_', ' ').Trim();
                string shortName = locale + "-" + new string(localName.Where(char.IsLetterOrDigit).ToArray());
                if (voices.Any(v => string.Equals(v.ShortName, shortName, StringComparison.OrdinalIgnoreCase))) return;
                var gender = parts[2].EndsWith("/F", StringComparison.OrdinalIgnoreCase) ? SynthesisVoiceGender.Female
                    : parts[2].EndsWith("/M", StringComparison.OrdinalIgnoreCase) ? SynthesisVoiceGender.Male
                    : SynthesisVoiceGender.Unknown;
                voices.Add(new VoiceInfo(locale, shortName, localName, gender) { EspeakVoice = parts[1] });
            }, CancellationToken.None);
            return voices;
        }

        /// <summary>en-us becomes en-US, cmn-latn-pinyin becomes cmn-Latn-pinyin.</summary>
        private static string LocaleOf(string espeakLanguage)
        {
            var subtags = espeakLanguage.Split('-');
            for (int i = 1; i < subtags.Length; i++)
            {
                if (subtags[i].Length == 2) subtags[i] = subtags[i].ToUpperInvariant();
                else if (subtags[i].Length == 4) subtags[i] = char.ToUpperInvariant(subtags[i][0]) + subtags[i][1..].ToLowerInvariant();
            }
            return string.Join("-", subtags);
        }
    }

    #endregion

    #region --Tool--

    /// <summary>Runs a system tool and hands each line of its output on as it comes.</summary>
    internal static class Tool
    {
        public static async Task RunAsync(string fileName, IEnumerable<string> arguments, Action<string> onLine, CancellationToken ct)
        {
            var psi = new ProcessStartInfo(fileName)
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            foreach (var a in arguments) psi.ArgumentList.Add(a);

            using var process = Process.Start(psi) ?? throw new InvalidOperationException(fileName + " did not start.");
            var stderr = process.StandardError.ReadToEndAsync();
            try
            {
                string? line;
                while ((line = await process.StandardOutput.ReadLineAsync(ct)) != null)
                {
                    if (line.Trim().Length > 0) onLine(line.Trim());
                }
                await process.WaitForExitAsync(ct);
            }
            catch (OperationCanceledException)
            {
                try { process.Kill(true); } catch { }
                throw;
            }
            if (process.ExitCode != 0)
                throw new InvalidOperationException($"{fileName} exited with {process.ExitCode}: {(await stderr).Trim()}");
        }
    }

    #endregion
}

namespace Microsoft.CognitiveServices.Speech.Audio
{
    /// <summary>Audio input from a WAV file.</summary>
    public class AudioConfig : IDisposable
    {
        private AudioConfig(string fileName)
        {
            FileName = fileName;
        }

        internal string FileName { get; }

        public static AudioConfig FromWavFileInput(string fileName)
        {
            return new AudioConfig(fileName);
        }

        public void Dispose()
        {
        }
    }
}
