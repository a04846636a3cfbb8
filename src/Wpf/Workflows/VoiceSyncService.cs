using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.CognitiveServices.Speech;
using Microsoft.CognitiveServices.Speech.Audio;
using Microsoft.EntityFrameworkCore;
using TextToSpeech.localFn;

namespace TextToSpeech.Wpf.Workflows
{
    /// <summary>
    /// Brings the clVoices table in line with the Azure voice catalogue of the user's Speech key.
    /// PreviewSyncAsync only compares and writes nothing; ApplySyncAsync writes a changeset the
    /// user has confirmed. Voices are matched by ShortName. A voice missing from the catalogue is
    /// deactivated, never deleted, so its history and favourite mark stay.
    /// </summary>
    public class VoiceSyncService
    {
        #region --Settings--

        /// <summary>
        /// Environment variable with the address of the voice gallery (descriptions, personality,
        /// scenarios, age groups and style samples). Empty means no gallery: the existing ones
        /// are kept and the changeset says the gallery was unavailable.
        /// </summary>
        public const string GalleryUrlVariable = "TEXTTOSPEECH_VOICE_GALLERY_URL";

        /// <summary>Azure offers more voices than this; a shorter list is flagged for review.</summary>
        public const int ExpectedMinimumVoiceCount = 400;

        private static readonly HttpClient Http = new HttpClient();

        #endregion

        #region --Preview--

        /// <summary>
        /// Fetches the catalogue (and the gallery, if one is set) and compares it with the table.
        /// Added: catalogue voices with no row. Updated: rows whose catalogue or gallery values
        /// changed, or inactive rows back in the catalogue. Deactivated: active rows the catalogue
        /// no longer has. A failed catalogue fetch throws; a failed gallery fetch only sets
        /// GalleryUnavailable.
        /// </summary>
        public async Task<VoiceSyncChangeset> PreviewSyncAsync(string subscriptionKey, CancellationToken ct)
        {
            var catalogue = await FetchCatalogueAsync(subscriptionKey, ct);
            var gallery = await FetchGalleryAsync(subscriptionKey, ct);

            List<clVoices> rows;
            using (var db = new text2speechDbContext())
            {
                rows = await db.clVoices.ToListAsync(ct);
            }
            var rowsByShortName = rows
                .Where(r => !string.IsNullOrEmpty(r.ShortName))
                .GroupBy(r => r.ShortName, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);

            var changeset = new VoiceSyncChangeset
            {
                FetchedCount = catalogue.Count,
                BelowThreshold = catalogue.Count < ExpectedMinimumVoiceCount,
                GalleryUnavailable = gallery == null
            };

            foreach (var voice in catalogue)
            {
                GalleryEntry entry = null;
                gallery?.TryGetValue(voice.ShortName, out entry);

                if (!rowsByShortName.TryGetValue(voice.ShortName, out var row))
                {
                    var added = NewRow(voice);
                    ApplyGallery(added, entry);
                    changeset.Added.Add(new VoiceSyncItem(added));
                    continue;
                }

                var updated = Copy(row);
                ApplyCatalogue(updated, voice);
                ApplyGallery(updated, entry);
                updated.IsActive = true;
                if (Differs(row, updated)) changeset.Updated.Add(new VoiceSyncItem(updated));
            }

            var fetched = new HashSet<string>(catalogue.Select(v => v.ShortName), StringComparer.OrdinalIgnoreCase);
            foreach (var row in rows.Where(r => r.IsActive && !fetched.Contains(r.ShortName ?? "")))
            {
                var deactivated = Copy(row);
                deactivated.IsActive = false;
                changeset.Deactivated.Add(new VoiceSyncItem(deactivated));
            }

            return changeset;
        }

        /// <summary>The voice list of the user's Speech resource, one entry per ShortName.</summary>
        private static async Task<List<VoiceInfo>> FetchCatalogueAsync(string subscriptionKey, CancellationToken ct)
        {
            var config = SpeechConfig.FromSubscription(subscriptionKey, TtsProcessor.SpeechRegion);
            using var synthesizer = new SpeechSynthesizer(config, null as AudioConfig);
            using var result = await synthesizer.GetVoicesAsync();
            ct.ThrowIfCancellationRequested();
            if (result.Reason != ResultReason.VoicesListRetrieved)
            {
                throw new InvalidOperationException("Azure voice list could not be fetched: " + result.ErrorDetails);
            }
            return result.Voices
                .Where(v => !string.IsNullOrEmpty(v.ShortName))
                .DistinctBy(v => v.ShortName, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>
        /// The gallery is a JSON array with one object per voice:
        /// {"ShortName", "Description", "Properties": VoiceProperties, "Samples": VoiceSamples}.
        /// It answers null when no gallery is set or it cannot be read.
        /// </summary>
        private static async Task<Dictionary<string, GalleryEntry>> FetchGalleryAsync(string subscriptionKey, CancellationToken ct)
        {
            string url = Environment.GetEnvironmentVariable(GalleryUrlVariable);
            if (string.IsNullOrWhiteSpace(url)) return null;
            try
            {
                using var request = new HttpRequestMessage(HttpMethod.Get, url.Trim());
                request.Headers.Add("Ocp-Apim-Subscription-Key", subscriptionKey);
                using var response = await Http.SendAsync(request, ct);
                if (!response.IsSuccessStatusCode) return null;
                var entries = JsonSerializer.Deserialize<List<GalleryEntry>>(await response.Content.ReadAsStringAsync(ct));
                return entries?
                    .Where(e => !string.IsNullOrEmpty(e?.ShortName))
                    .GroupBy(e => e.ShortName, StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
            }
            catch (Exception) when (!ct.IsCancellationRequested)
            {
                return null;
            }
        }

        #endregion

        #region --Apply--

        /// <summary>
        /// Writes a previewed changeset: Added become new rows, Updated rows take the new values
        /// and are active again, Deactivated rows are switched off. Use counts, last use and
        /// favourite marks are kept. A row deleted since the preview is skipped.
        /// </summary>
        public async Task ApplySyncAsync(VoiceSyncChangeset changeset, CancellationToken ct)
        {
            using var db = new text2speechDbContext();

            foreach (var item in changeset.Added)
            {
                db.clVoices.Add(item.Voice);
            }

            foreach (var item in changeset.Updated)
            {
                var row = await db.clVoices.FirstOrDefaultAsync(v => v.Id == item.Voice.Id, ct);
                if (row == null) continue;
                ApplyCatalogueAndGalleryValues(row, item.Voice);
                row.IsActive = true;
                db.clVoices.Update(row);
            }

            foreach (var item in changeset.Deactivated)
            {
                var row = await db.clVoices.FirstOrDefaultAsync(v => v.Id == item.Voice.Id, ct);
                if (row == null) continue;
                row.IsActive = false;
                db.clVoices.Update(row);
            }

            await db.SaveChangesAsync(ct);
        }

        #endregion

        #region --Mapping--

        /// <summary>
        /// A new row. Its display name is the local name when that is plain ASCII (en-US-JennyNeural:
        /// Jenny), else the short name without locale and "Neural" (zh-CN-XiaoxiaoNeural: Xiaoxiao).
        /// Its language is the English name of the locale's language (en-US: English).
        /// </summary>
        private static clVoices NewRow(VoiceInfo voice)
        {
            var row = new clVoices();
            ApplyCatalogue(row, voice);
            string name = voice.ShortName.StartsWith(voice.Locale + "-", StringComparison.OrdinalIgnoreCase)
                ? voice.ShortName[(voice.Locale.Length + 1)..] : voice.ShortName;
            if (name.EndsWith("Neural", StringComparison.Ordinal) && name.Length > "Neural".Length) name = name[..^"Neural".Length];
            row.DisplayName = !string.IsNullOrWhiteSpace(voice.LocalName) && voice.LocalName.All(c => c < 128) ? voice.LocalName : name;
            row.PrimaryLang = LanguageName(voice.Locale);
            row.AllLanguages = row.PrimaryLang;
            row.SupportedLocaleList = voice.Locale;
            return row;
        }

        /// <summary>The values the catalogue gives. VoiceStyleNames is never null (the start-up reads it).</summary>
        private static void ApplyCatalogue(clVoices row, VoiceInfo voice)
        {
            row.ShortName = voice.ShortName;
            row.LocalName = voice.LocalName;
            row.Gender = voice.Gender == SynthesisVoiceGender.Unknown ? "" : voice.Gender.ToString();
            row.FrontendVoiceType = voice.VoiceType.ToString().Replace("Online", "").Replace("Offline", "");
            row.VoiceStyleNames = string.Join(",", voice.StyleList ?? Array.Empty<string>());
            row.AllLocaleShort = voice.Locale;
        }

        /// <summary>
        /// The gallery's values, each only when the gallery has one. Style samples are stored as
        /// "style;url;localPath" entries; a sample whose url is unchanged keeps its downloaded file, and
        /// a new one gets the file name its url ends in, which the samples window's cache name keeps.
        /// </summary>
        private static void ApplyGallery(clVoices row, GalleryEntry entry)
        {
            if (entry == null) return;
            if (!string.IsNullOrWhiteSpace(entry.Description)) row.Description = entry.Description;
            if (!string.IsNullOrWhiteSpace(entry.Properties?.Personality)) row.Personality = entry.Properties.Personality;
            if (!string.IsNullOrWhiteSpace(entry.Properties?.TailoredScenarios)) row.TailoredScenarios = entry.Properties.TailoredScenarios;
            if (!string.IsNullOrWhiteSpace(entry.Properties?.AgeGroups)) row.AgeGroups = entry.Properties.AgeGroups;

            var samples = entry.Samples?.StyleSamples?
                .Where(s => !string.IsNullOrWhiteSpace(s?.AudioFileEndpointWithSas))
                .ToList();
            if (samples == null || samples.Count == 0) return;
            var localPaths = (row.VoiceStylesWavfileUrlNPath ?? "")
                .Split(',')
                .Select(s => s.Split(';'))
                .Where(p => p.Length == 3)
                .GroupBy(p => p[1].Trim())
                .ToDictionary(g => g.Key, g => g.First()[2].Trim());
            row.VoiceStylesWavfileUrlNPath = string.Join(",", samples.Select(s =>
                $"{s.StyleName};{s.AudioFileEndpointWithSas};{localPaths.GetValueOrDefault(s.AudioFileEndpointWithSas.Trim(), Path.GetFileName(s.AudioFileEndpointWithSas.Split('?')[0].Trim()))}"));
        }

        private static void ApplyCatalogueAndGalleryValues(clVoices row, clVoices values)
        {
            row.ShortName = values.ShortName;
            row.LocalName = values.LocalName;
            row.Gender = values.Gender;
            row.FrontendVoiceType = values.FrontendVoiceType;
            row.VoiceStyleNames = values.VoiceStyleNames;
            row.AllLocaleShort = values.AllLocaleShort;
            row.Description = values.Description;
            row.Personality = values.Personality;
            row.TailoredScenarios = values.TailoredScenarios;
            row.AgeGroups = values.AgeGroups;
            row.VoiceStylesWavfileUrlNPath = values.VoiceStylesWavfileUrlNPath;
        }

        private static clVoices Copy(clVoices row)
        {
            var copy = new clVoices
            {
                Id = row.Id,
                DisplayName = row.DisplayName,
                PrimaryLang = row.PrimaryLang,
                IsActive = row.IsActive
            };
            ApplyCatalogueAndGalleryValues(copy, row);
            return copy;
        }

        /// <summary>Styles compare as sets, so a reordered list is no change.</summary>
        private static bool Differs(clVoices row, clVoices updated)
        {
            static string Styles(string s) => string.Join(",", (s ?? "").Split(',').Select(x => x.Trim().ToLowerInvariant())
                .Where(x => x != "").Distinct().OrderBy(x => x, StringComparer.Ordinal));
            static bool Same(string a, string b) => string.Equals(a ?? "", b ?? "", StringComparison.OrdinalIgnoreCase);

            return row.IsActive != updated.IsActive
                || !Same(row.LocalName, updated.LocalName)
                || !Same(row.Gender, updated.Gender)
                || !Same(row.FrontendVoiceType, updated.FrontendVoiceType)
                || Styles(row.VoiceStyleNames) != Styles(updated.VoiceStyleNames)
                || !Same(row.AllLocaleShort, updated.AllLocaleShort)
                || !Same(row.Description, updated.Description)
                || !Same(row.Personality, updated.Personality)
                || !Same(row.TailoredScenarios, updated.TailoredScenarios)
                || !Same(row.AgeGroups, updated.AgeGroups)
                || !Same(row.VoiceStylesWavfileUrlNPath, updated.VoiceStylesWavfileUrlNPath);
        }

        /// <summary>en-US gives English, sr-Latn-RS Serbian (Latin); a locale .NET does not know stays as it is.</summary>
        private static string LanguageName(string locale)
        {
            try
            {
                var culture = CultureInfo.GetCultureInfo(locale);
                if (!culture.IsNeutralCulture && !culture.Parent.Equals(CultureInfo.InvariantCulture)) culture = culture.Parent;
                string name = culture.EnglishName;
                return string.IsNullOrWhiteSpace(name) || name.StartsWith("Unknown", StringComparison.OrdinalIgnoreCase) ? locale : name;
            }
            catch (CultureNotFoundException)
            {
                return locale;
            }
        }

        #endregion

        #region --Gallery--

        private class GalleryEntry
        {
            [JsonPropertyName("ShortName")]
            public string ShortName { get; set; }

            [JsonPropertyName("Description")]
            public string Description { get; set; }

            [JsonPropertyName("Properties")]
            public VoiceProperties Properties { get; set; }

            [JsonPropertyName("Samples")]
            public VoiceSamples Samples { get; set; }
        }

        #endregion
    }
}

namespace TextToSpeech.Wpf
{
    /// <summary>
    /// What a voice sync would change, for the results window to show and ApplySyncAsync to
    /// write. BelowThreshold flags a catalogue shorter than expected; GalleryUnavailable says
    /// descriptions and samples were not refreshed.
    /// </summary>
    public class VoiceSyncChangeset
    {
        public List<VoiceSyncItem> Added { get; } = new List<VoiceSyncItem>();

        public List<VoiceSyncItem> Updated { get; } = new List<VoiceSyncItem>();

        public List<VoiceSyncItem> Deactivated { get; } = new List<VoiceSyncItem>();

        /// <summary>How many voices the catalogue returned.</summary>
        public int FetchedCount { get; set; }

        public bool BelowThreshold { get; set; }

        public bool GalleryUnavailable { get; set; }
    }

    /// <summary>One voice of a changeset, with the members the results window binds.</summary>
    public class VoiceSyncItem
    {
        public VoiceSyncItem(clVoices voice)
        {
            Voice = voice;
        }

        /// <summary>The row as it will be written (Id 0 for a new voice).</summary>
        public clVoices Voice { get; }

        public string DisplayName => Voice.DisplayName;

        public string ShortName => Voice.ShortName;

        /// <summary>The voice's locale, for example en-US.</summary>
        public string Language => Voice.AllLocaleShort;
    }
}
