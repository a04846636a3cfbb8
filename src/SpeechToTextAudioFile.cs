/*
 * Lets the user pick an audio file and transcribes it with the Azure Speech SDK, writing
 * recognized text into textBoxResult and progress into progressBar1. The button's Click runs
 * buttonSelectFile_Click. It converts an MP3 to a temporary 16-bit WAV with NAudio, stores the
 * audio length in audioDuration, then runs continuous recognition with language auto-detection
 * until the user dismisses a message box. Recognizer events arrive off the UI thread, so each
 * event handler updates controls through Invoke. The other select-file handlers are variants of
 * this flow, and every handler builds its SpeechConfig from speechKey and speechRegion.
 */
using Microsoft.CognitiveServices.Speech;
using Microsoft.CognitiveServices.Speech.Audio;
using NAudio.Wave;
using System.Drawing;
using System.Windows.Forms;


namespace TextToSpeech
{
    public partial class SpeechToTextAudioFile : Form
    {
        /// <summary>
        /// Length of the selected audio, set before continuous recognition starts; the Recognized
        /// callbacks divide each result's offset by it to get a percentage for progressBar1.
        /// </summary>
        private TimeSpan audioDuration;
        /// <summary>
        /// Expression-bodied, so it is re-read from the logged-in user on every access; it falls
        /// back to an empty string when there is no user or no stored secret.
        /// </summary>
        private static string speechKey => StaticCl.loggedUserObj?.AzureSpeechServiceSecret ?? "";
        /// <summary>
        /// Region passed with the key to SpeechConfig.FromSubscription; the key must belong to a
        /// Speech resource in this region.
        /// </summary>
        private const string speechRegion = "eastus"; // Example: "eastus"
        public SpeechToTextAudioFile()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the designer-created controls already exist when
            // the theme is applied.
            AppTheme.ApplyTheme(this);
        }

        /// <summary>
        /// Single-shot variant: RecognizeOnceAsync returns after the first utterance, so only the
        /// opening phrase of a longer recording reaches the text box.
        /// </summary>
        private async void buttonSelectFile_Click1(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "Audio Files|*.wav;*.mp3;*.mp4;*.ogg;*.flac";
                openFileDialog.Title = "Select an Audio File";

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string filePath = openFileDialog.FileName;

                    try
                    {
                        // Initialize Azure Speech SDK
                        var config = SpeechConfig.FromSubscription(speechKey, speechRegion);
                        using var audioInput = AudioConfig.FromWavFileInput(filePath);
                        using var recognizer = new SpeechRecognizer(config, audioInput);

                        textBoxResult.Text = "Recognizing...";
                        // The await frees the UI thread while the service works; the continuation
                        // resumes on the UI thread, so the textbox assignments below need no
                        // Invoke.
                        var result = await recognizer.RecognizeOnceAsync();

                        if (result.Reason == ResultReason.RecognizedSpeech)
                        {
                            textBoxResult.Text = result.Text;
                        }
                        else if (result.Reason == ResultReason.NoMatch)
                        {
                            textBoxResult.Text = "No speech could be recognized.";
                        }
                        else if (result.Reason == ResultReason.Canceled)
                        {
                            // Canceled results carry a reason and error details, such as a
                            // rejected key or region mismatch, which are shown in place of a
                            // transcript.
                            var cancellation = CancellationDetails.FromResult(result);
                            textBoxResult.Text = $"CANCELED: {cancellation.Reason}\n{cancellation.ErrorDetails}";
                        }
                    }
                    catch (Exception ex)
                    {
                        textBoxResult.Text = "Error: " + ex.Message;
                    }
                }
            }
        }
        /// <summary>
        /// Decodes anything NAudio's AudioFileReader can open and writes it as a 16-bit PCM WAV
        /// under a fresh GUID name in the temp folder; the caller owns the returned file and must
        /// delete it, and read errors propagate.
        /// </summary>
        public string ConvertToWav(string inputFile)
        {
            string outputFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".wav");

            using (var reader = new AudioFileReader(inputFile))
            {
                // AudioFileReader yields float samples; CreateWaveFile16 converts them to 16-bit
                // PCM, keeping the source sample rate and channel count.
                WaveFileWriter.CreateWaveFile16(outputFile, reader);
            }

            return outputFile;
        }
        /// <summary>
        /// Handler attached to the button: transcribes the whole file, one line per recognized
        /// utterance prefixed with the detected language.
        /// </summary>
        private async void buttonSelectFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "Audio Files|*.wav;*.mp3";
                openFileDialog.Title = "Select WAV or MP3 File";

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string filePath = openFileDialog.FileName;
                    // Lower-cased so ".MP3" is treated the same as ".mp3".
                    string ext = Path.GetExtension(filePath).ToLower();
                    // Stays the user's own path for WAV input and is replaced by a temp file only
                    // for MP3; the finally block checks ext too, so a picked WAV is never deleted.
                    string wavFile = filePath;

                    textBoxResult.Text = "Recognizing (auto language detect)...\r\n";
                    // Resets the bar left from any previous run.
                    progressBar1.Value = 0;

                    try
                    {
                        if (ext == ".mp3")
                        {
                            // Convert MP3 → WAV
                            wavFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".wav");
                            // Same conversion as ConvertToWav, done inline so the temp path is
                            // known to the finally block.
                            using (var reader = new NAudio.Wave.AudioFileReader(filePath))
                            {
                                NAudio.Wave.WaveFileWriter.CreateWaveFile16(wavFile, reader);
                            }
                        }

                        // Get duration for progress calculation
                        using (var reader = new NAudio.Wave.AudioFileReader(wavFile))
                        {
                            // Read from the WAV that will actually be recognized; the using block
                            // closes the reader before the recognizer opens the same file.
                            audioDuration = reader.TotalTime;
                        }

                        var config = SpeechConfig.FromSubscription(speechKey, speechRegion);

                        // Detection picks only among these candidate locales; the chosen one comes
                        // back on each result and is read in the Recognized handler.
                        var autoDetectConfig = AutoDetectSourceLanguageConfig.FromLanguages(new[] {
                    "en-US", "hi-IN", "mr-IN"
                });

                        // Accumulates every utterance; each Recognized event redraws the whole
                        // textbox from it instead of appending.
                        var sb = new System.Text.StringBuilder();

                        using var audioInput = AudioConfig.FromWavFileInput(wavFile);
                        using var recognizer = new SpeechRecognizer(config, autoDetectConfig, audioInput);

                        // Raised once per final utterance on an SDK thread; results without text,
                        // such as NoMatch results, are skipped.
                        recognizer.Recognized += (s, ev) =>
                        {
                            if (!string.IsNullOrEmpty(ev.Result.Text))
                            {
                                var detected = AutoDetectSourceLanguageResult.FromResult(ev.Result);
                                // Falls back to "unknown" when the result carries no detected
                                // language.
                                var lang = detected?.Language ?? "unknown";

                                sb.AppendLine($"[{lang}] {ev.Result.Text}");

                                // Invoke is synchronous, so the SDK thread waits until the textbox
                                // and bar are updated on the UI thread.
                                this.Invoke(new MethodInvoker(() =>
                                {
                                    textBoxResult.Text = sb.ToString();

                                    // OffsetInTicks counts 100 ns ticks from the audio start to
                                    // this utterance's start. Example: 300,000,000 ticks is 30 s;
                                    // in a 120 s file that gives (30 / 120) * 100 = 25.
                                    double offsetSeconds = ev.Result.OffsetInTicks / (double)TimeSpan.TicksPerSecond;
                                    double total = audioDuration.TotalSeconds;
                                    int progress = (int)((offsetSeconds / total) * 100);
                                    // ProgressBar.Value throws for values above Maximum (default
                                    // 100), so the percentage is clamped.
                                    if (progress > 100) progress = 100;

                                    progressBar1.Value = progress;
                                }));
                            }
                        };

                        // Also raised when the file's audio runs out, so an ordinary run can end
                        // with a CANCELED line giving the end-of-stream reason.
                        recognizer.Canceled += (s, ev) =>
                        {
                            this.Invoke(new MethodInvoker(() =>
                            {
                                textBoxResult.AppendText($"\r\nCANCELED: {ev.Reason}, {ev.ErrorDetails}\r\n");
                            }));
                        };

                        // Offsets mark utterance starts and never reach the end of the file, so
                        // the bar is forced to 100 when the session ends.
                        recognizer.SessionStopped += (s, ev) =>
                        {
                            this.Invoke(new MethodInvoker(() =>
                            {
                                progressBar1.Value = 100;
                                textBoxResult.AppendText("\r\nSession stopped.\r\n");
                            }));
                        };

                        // StartContinuousRecognitionAsync returns once recognition has begun, not
                        // when the file is finished.
                        await recognizer.StartContinuousRecognitionAsync();
                        // The modal box blocks this method while its message loop still runs the
                        // Invoke callbacks, so the transcript keeps filling in behind it.
                        MessageBox.Show("Recognition started. Click OK to stop when done.");
                        // Ends the session when the user clicks OK, whether or not the whole file
                        // has been processed.
                        await recognizer.StopContinuousRecognitionAsync();
                    }
                    catch (Exception ex)
                    {
                        // Conversion, file-reading and SDK errors replace the transcript with the
                        // message.
                        textBoxResult.Text = "Error: " + ex.Message;
                    }
                    finally
                    {
                        // Clean up temp WAV if we converted from MP3, after a failure too; the
                        // recognizer has released it by now.
                        if (ext == ".mp3" && File.Exists(wavFile))
                        {
                            File.Delete(wavFile);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// WAV-only variant of the continuous flow above; lines hold the recognized text alone,
        /// without a language tag.
        /// </summary>
        private async void buttonSelectFile_Clickworking(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "WAV Files|*.wav";
                openFileDialog.Title = "Select WAV File";

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string filePath = openFileDialog.FileName;

                    textBoxResult.Text = "Recognizing (auto language detect)...\r\n";
                    progressBar1.Value = 0;

                    try
                    {
                        // Duration for the progress percentage, read and released before the
                        // recognizer opens the file.
                        using (var reader = new NAudio.Wave.AudioFileReader(filePath))
                        {
                            audioDuration = reader.TotalTime;
                        }

                        // Speech REST API key & region
                        var config = SpeechConfig.FromSubscription(speechKey, speechRegion);


                        // Same candidate locales as the handler above.
                        var autoDetectConfig = AutoDetectSourceLanguageConfig.FromLanguages(new[] { "en-US", "hi-IN","mr-IN" });
                        var sb = new System.Text.StringBuilder();
                        using var audioInput = AudioConfig.FromWavFileInput(filePath);
                        using var recognizer = new SpeechRecognizer(config, autoDetectConfig, audioInput);

                        recognizer.Recognized += (s, ev) =>
                        {
                            if (!string.IsNullOrEmpty(ev.Result.Text))
                            {
                                var detected = AutoDetectSourceLanguageResult.FromResult(ev.Result);
                                string lang = detected?.Language ?? "unknown";

                                sb.AppendLine($"{ev.Result.Text}");

                                this.Invoke(new MethodInvoker(() =>
                                {
                                    textBoxResult.Text = sb.ToString();

                                    // Progress update (approx.)
                                    double offsetSeconds = ev.Result.OffsetInTicks / (double)TimeSpan.TicksPerSecond;
                                    double total = audioDuration.TotalSeconds;
                                    // Same offset-to-percentage calculation as above, clamped at
                                    // 100.
                                    int progress = (int)((offsetSeconds / total) * 100);
                                    if (progress > 100) progress = 100;

                                    progressBar1.Value = progress;
                                }));
                            }
                        };

                        recognizer.Canceled += (s, ev) =>
                        {
                            this.Invoke(new MethodInvoker(() =>
                            {
                                textBoxResult.AppendText($"\r\nCANCELED: {ev.Reason}, {ev.ErrorDetails}\r\n");
                            }));
                        };

                        recognizer.SessionStopped += (s, ev) =>
                        {
                            this.Invoke(new MethodInvoker(() =>
                            {
                                progressBar1.Value = 100;
                                textBoxResult.AppendText("\r\nSession stopped.\r\n");
                            }));
                        };

                        await recognizer.StartContinuousRecognitionAsync();
                        MessageBox.Show("Recognition started. Click OK to stop when done.");
                        // Stops when the user dismisses the box, as in the handler above.
                        await recognizer.StopContinuousRecognitionAsync();
                    }
                    catch (Exception ex)
                    {
                        textBoxResult.Text = "Error: " + ex.Message;
                    }
                }
            }
        }
        /// <summary>
        /// Variant that accepts any file: it waits for one utterance and writes the detected
        /// language and text to the console, then runs continuous recognition into the textbox.
        /// </summary>
        private async void buttonSelectFile_Click11(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "WAV Files|*.*";
                openFileDialog.Title = "Select WAV File";

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string filePath = openFileDialog.FileName;

                    textBoxResult.Text = "Recognizing...\r\n";
                    progressBar1.Value = 0;

                    try
                    {
                        using (var reader = new AudioFileReader(filePath))
                        {
                            audioDuration = reader.TotalTime;
                        }

                        // Speech API config
                        var config = SpeechConfig.FromSubscription(speechKey, speechRegion);

                        var sb = new System.Text.StringBuilder();
                        string wavFile = ConvertToWav(filePath);
                        var autoDetectConfig = AutoDetectSourceLanguageConfig.FromLanguages(new[] {
        "en-US", "hi-IN", "fr-FR"
    });
                        using var audioInput = AudioConfig.FromWavFileInput(filePath);
                        using var recognizer = new SpeechRecognizer(config, autoDetectConfig,audioInput);
                        
                        // The first utterance is consumed here before any Recognized handler is
                        // attached.
                        var result = await recognizer.RecognizeOnceAsync();
                        if (result.Reason == ResultReason.RecognizedSpeech)
                        {
                            var detected = AutoDetectSourceLanguageResult.FromResult(result);
                            Console.WriteLine("Detected language: " + detected.Language);
                            Console.WriteLine("Text: " + result.Text);
                        }
                        // Attached after RecognizeOnceAsync completes, so it only sees results
                        // from the continuous session started below.
                        recognizer.Recognized += (s, ev) =>
                        {
                            if (!string.IsNullOrEmpty(ev.Result.Text))
                            {
                                sb.AppendLine(ev.Result.Text);

                                this.Invoke(new MethodInvoker(() =>
                                {
                                    textBoxResult.Text = sb.ToString();

                                    // Progress update (approx.)
                                    double offsetSeconds = ev.Result.OffsetInTicks / (double)TimeSpan.TicksPerSecond;
                                    double total = audioDuration.TotalSeconds;
                                    int progress = (int)((offsetSeconds / total) * 100);
                                    if (progress > 100) progress = 100;

                                    progressBar1.Value = progress;
                                }));
                            }
                        };

                        recognizer.SessionStopped += (s, ev) =>
                        {
                            this.Invoke(new MethodInvoker(() =>
                            {
                                progressBar1.Value = 100;
                                textBoxResult.AppendText("\r\nSession stopped.\r\n");
                            }));
                        };

                       await recognizer.StartContinuousRecognitionAsync();
                        MessageBox.Show("Recognition started. Click OK to stop when done.");
                        await recognizer.StopContinuousRecognitionAsync();
                    }
                    catch (Exception ex)
                    {
                        textBoxResult.Text = "Error: " + ex.Message;
                    }
                }
            }
        }



        /// <summary>
        /// Attached to the form's Load event by the designer; it does nothing.
        /// </summary>
        private void SpeechToTextAudioFile_Load(object sender, EventArgs e)
        {

        }
    }
 
}
