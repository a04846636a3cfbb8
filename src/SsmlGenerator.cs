/*
 * Turns an ordered list of SsmlSegment objects into an indented SSML document. Generate sorts by
 * Order and takes the root xml:lang from the first segment's voice. Each segment gets a voice
 * element that nests lang, mstts:express-as, prosody, p and s, in that fixed order and each only
 * when the segment asks for it. AddTextContent places the segment text in the innermost element,
 * keeping inline markup when it parses. BuildBreakChain separately turns a duration into stacked
 * break tags, and Validate checks only that a string is well-formed XML.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace TextToSpeech
{
    /// <summary>
    /// Generates Azure Speech SSML 1.0 from a list of per-voice segments.
    /// Output namespaces:
    ///   xmlns="http://www.w3.org/2001/10/synthesis"
    ///   xmlns:mstts="http://www.w3.org/2001/mstts"   (for express-as, lang)
    ///   xmlns:xml="http://www.w3.org/XML/1998/namespace"   (for xml:lang)
    /// </summary>
    public static class SsmlGenerator
    {
        /// <summary>
        /// Elements are created in this namespace, so it becomes the default namespace on speak.
        /// </summary>
        private static readonly XNamespace SynthNs =
            "http://www.w3.org/2001/10/synthesis";

        private static readonly XNamespace MsttsNs =
            "http://www.w3.org/2001/mstts";

        /// <summary>
        /// Reserved xml namespace; XmlWriter writes xml:lang with this prefix and needs no
        /// declaration for it.
        /// </summary>
        private static readonly XNamespace XmlNs =
            "http://www.w3.org/XML/1998/namespace";

        /// <summary>
        /// Build a chain of &lt;break time="Xms"/&gt; / &lt;break time="Xs"/&gt; tags
        /// that exactly adds up to <paramref name="duration"/>. Azure caps a single
        /// &lt;break&gt; at 5000 ms (per Microsoft docs), but stacking multiple break
        /// tags back-to-back inside a single &lt;voice&gt; element adds the durations
        /// together — that's how we honour break times that exceed 5s without
        /// producing invalid SSML 1.0. Returns null when no break should be emitted.
        /// </summary>
        public static string BuildBreakChain(string duration)
        {
            if (string.IsNullOrWhiteSpace(duration)) return null;

            // Lower-cased so "2S" or "500MS" parse; "ms" must be tested before "s" because every
            // "ms" string also ends in "s".
            string d = duration.Trim().ToLowerInvariant();
            double totalMs;
            var inv = CultureInfo.InvariantCulture;

            if (d.EndsWith("ms"))
            {
                if (!double.TryParse(d.Substring(0, d.Length - 2),
                        NumberStyles.Float, inv, out totalMs)) return null;
            }
            else if (d.EndsWith("s"))
            {
                if (!double.TryParse(d.Substring(0, d.Length - 1),
                        NumberStyles.Float, inv, out double secs)) return null;
                totalMs = secs * 1000.0;
            }
            else
            {
                // Bare number = milliseconds.
                if (!double.TryParse(d, NumberStyles.Float, inv, out totalMs)) return null;
            }

            // Written as !(x > 0) so that NaN, which TryParse accepts, returns null along with
            // zero and negative values.
            if (!(totalMs > 0)) return null;
            // Cap at 10 minutes — anything bigger is almost certainly a typo and
            // would otherwise generate an unmanageable chain of 5-second breaks.
            totalMs = Math.Min(totalMs, 600_000.0);

            // Example: "12.5s" is 12500 ms, giving 2 chunks and a 2500 ms remainder, which is
            // emitted as two 5s breaks and then a 2500ms break.
            int chunks = (int)(totalMs / 5000.0);
            int remainderMs = (int)Math.Round(totalMs - chunks * 5000.0);
            // Rounding can push the remainder to 5000: 9999.6 ms gives 1 chunk, and 4999.6 rounds
            // to 5000, so it becomes 2 chunks and no remainder.
            if (remainderMs >= 5000) { chunks++; remainderMs = 0; }

            var sb = new StringBuilder();
            for (int i = 0; i < chunks; i++)
                sb.Append("<break time=\"5s\"/>");

            if (remainderMs > 0)
            {
                // Prefer whole-second notation when the remainder is a clean second.
                string remainderStr = (remainderMs % 1000 == 0)
                    ? $"{remainderMs / 1000}s"
                    : $"{remainderMs}ms";
                sb.Append($"<break time=\"{remainderStr}\"/>");
            }

            // Null when everything rounds away; "0.4ms" gives 0 chunks and a remainder of 0.
            return sb.Length == 0 ? null : sb.ToString();
        }

        public static string Generate(List<SsmlSegment> segments)
        {
            // Returns an empty string here, not null as BuildBreakChain does.
            if (segments == null || segments.Count == 0)
                return "";

            // OrderBy is stable, so segments with equal Order keep their list order.
            var ordered = segments.OrderBy(s => s.Order).ToList();
            // Taken from the first segment after sorting, even one the loop below skips for having
            // a blank voice name.
            string lang = StaticCl.LocaleFromVoiceName(ordered.FirstOrDefault()?.VoiceShortName);

            // Declaring xmlns:mstts on the root lets every nested express-as element use the mstts
            // prefix without redeclaring it.
            var speak = new XElement(SynthNs + "speak",
                new XAttribute("version", "1.0"),
                new XAttribute(XNamespace.Xmlns + "mstts", MsttsNs.NamespaceName),
                new XAttribute(XmlNs + "lang", lang));

            foreach (var seg in ordered)
            {
                // A segment with a blank voice name is dropped entirely, text included.
                if (string.IsNullOrWhiteSpace(seg.VoiceShortName))
                    continue;

                XElement voiceEl = new XElement(SynthNs + "voice",
                    new XAttribute("name", seg.VoiceShortName));

                // inner tracks the deepest element so far; each optional wrapper is added into it
                // and then becomes inner, so the text ends up in the innermost one.
                XElement inner = voiceEl;

                // Per-segment xml:lang override (e.g. for code-switched phrases)
                if (!string.IsNullOrWhiteSpace(seg.LanguageOverride))
                {
                    var langEl = new XElement(SynthNs + "lang",
                        new XAttribute(XmlNs + "lang", seg.LanguageOverride));
                    inner.Add(langEl);
                    inner = langEl;
                }

                // express-as style
                bool styleApplied = !string.IsNullOrWhiteSpace(seg.Style)
                                    && !string.Equals(seg.Style, "Default", StringComparison.OrdinalIgnoreCase);
                // "Default" in any letter case, or a blank style, adds no express-as; other styles
                // are written in lower case.
                if (styleApplied)
                {
                    var expressAs = new XElement(MsttsNs + "express-as",
                        new XAttribute("style", seg.Style.ToLowerInvariant()));

                    // styledegree is written only when it differs from 1.0 by more than 0.001,
                    // with two invariant-culture decimals; 1.5 becomes "1.50".
                    if (Math.Abs(seg.StyleDegree - 1.0) > 0.001)
                        expressAs.Add(new XAttribute("styledegree", seg.StyleDegree.ToString("F2", CultureInfo.InvariantCulture)));

                    if (!string.IsNullOrWhiteSpace(seg.Role))
                        expressAs.Add(new XAttribute("role", seg.Role));

                    inner.Add(expressAs);
                    inner = expressAs;
                }

                // A non-blank custom value wins over the preset for each of rate, pitch and
                // volume.
                string rate = !string.IsNullOrWhiteSpace(seg.CustomRate) ? seg.CustomRate : seg.Rate;
                string pitch = !string.IsNullOrWhiteSpace(seg.CustomPitch) ? seg.CustomPitch : seg.Pitch;
                string volume = !string.IsNullOrWhiteSpace(seg.CustomVolume) ? seg.CustomVolume : seg.Volume;

                // Exact, case-sensitive comparison with "medium". Only differing attributes are
                // written; rate "+10%" with default pitch and volume gives a prosody element
                // carrying only rate.
                bool prosodyNeeded = (rate != "medium") || (pitch != "medium") || (volume != "medium");
                if (prosodyNeeded)
                {
                    var prosody = new XElement(SynthNs + "prosody");
                    if (rate != "medium") prosody.Add(new XAttribute("rate", rate));
                    if (pitch != "medium") prosody.Add(new XAttribute("pitch", pitch));
                    if (volume != "medium") prosody.Add(new XAttribute("volume", volume));
                    inner.Add(prosody);
                    inner = prosody;
                }

                if (seg.WrapInParagraph)
                {
                    var paraEl = new XElement(SynthNs + "p");
                    inner.Add(paraEl);
                    inner = paraEl;
                }

                // When both flags are set, the sentence element sits inside the paragraph.
                if (seg.WrapInSentence)
                {
                    var sentEl = new XElement(SynthNs + "s");
                    inner.Add(sentEl);
                    inner = sentEl;
                }

                AddTextContent(inner, seg.Text);
                // The voice element is attached only after its whole nested chain has been built.
                speak.Add(voiceEl);
            }

            // No declaration is emitted, and Encoding has no effect when the writer targets a
            // StringBuilder.
            var settings = new XmlWriterSettings
            {
                Indent = true,
                IndentChars = "  ",
                OmitXmlDeclaration = true,
                Encoding = Encoding.UTF8
            };

            var sb = new StringBuilder();
            using (var writer = XmlWriter.Create(sb, settings))
            {
                // Disposing the writer flushes it, so sb is read only after the using block
                // closes.
                speak.WriteTo(writer);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Adds raw text inside an element. Parsing the text as an XML fragment lets
        /// users include inline SSML elements (e.g. &lt;emphasis level="strong"&gt;...&lt;/emphasis&gt;,
        /// &lt;say-as interpret-as="characters"&gt;...&lt;/say-as&gt;).
        /// </summary>
        private static void AddTextContent(XElement parent, string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            // The temporary root declares the synthesis default namespace and the mstts prefix, so
            // inline tags land in the SSML namespace and mstts: prefixes resolve; only its
            // children are kept.
            string wrapped = $"<_root xmlns=\"{SynthNs.NamespaceName}\" xmlns:mstts=\"{MsttsNs.NamespaceName}\">{text}</_root>";
            try
            {
                var fragment = XElement.Parse(wrapped);
                foreach (var node in fragment.Nodes())
                {
                    // Adding a node that still has a parent clones it, so the fragment stays
                    // intact while it is enumerated.
                    parent.Add(node);
                }
            }
            catch (XmlException)
            {
                // Text that does not parse, such as "a < b", is added as plain text and escaped on
                // output.
                parent.Add(text);
            }
        }

        public static (bool ok, string error) Validate(string ssml)
        {
            // Null, empty or whitespace-only input fails without parsing.
            if (string.IsNullOrWhiteSpace(ssml))
                return (false, "SSML is empty");
            try
            {
                var doc = new XmlDocument();
                // Only well-formedness is checked, not the SSML schema, so any well-formed XML
                // such as "<x/>" passes.
                doc.LoadXml(ssml);
                return (true, "");
            }
            catch (XmlException ex)
            {
                return (false, ex.Message);
            }
        }
    }
}
