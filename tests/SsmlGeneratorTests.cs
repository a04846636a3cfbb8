/*
 * Exercises the SSML generator: Generate turns an unordered list of segments into one speak
 * document, which the test reads back through Validate and XElement.Parse, while BuildBreakChain
 * turns a duration string into break tags and Validate must reject empty and malformed text.
 */
using System.Xml.Linq;
using Xunit;

namespace TextToSpeech.Tests;

/// <summary>
/// The SSML the editor builds from its segments and checks before it is spoken.
/// </summary>
public class SsmlGeneratorTests
{
    private static readonly XNamespace Synth = "http://www.w3.org/2001/10/synthesis";
    private static readonly XNamespace Mstts = "http://www.w3.org/2001/mstts";

    [Fact]
    public void Generate_BuildsValidSsmlFromTheSegmentsInOrder()
    {
        // Listed out of order on purpose: output must follow Order, the whitespace voice name of
        // Order 3 must drop that segment (only three voices are expected), inline emphasis markup
        // must survive as an element and the bare < must be escaped.
        var segments = new List<SsmlSegment>
        {
            new() { Order = 2, VoiceShortName = "en-US-GuyNeural", Text = "Second <emphasis level=\"strong\">loud</emphasis>", Rate = "fast" },
            new() { Order = 1, VoiceShortName = "de-DE-KatjaNeural", Text = "Erste", Style = "Cheerful", StyleDegree = 1.5, WrapInSentence = true },
            new() { Order = 3, VoiceShortName = " ", Text = "skipped" },
            new() { Order = 4, VoiceShortName = "en-US-JennyNeural", Text = "a < b" },
        };

        string ssml = SsmlGenerator.Generate(segments);

        Assert.Equal((true, ""), SsmlGenerator.Validate(ssml));
        var speak = XElement.Parse(ssml);
        // The document language comes from the first segment by Order, de-DE, not the first one in
        // the list.
        Assert.Equal("de-DE", speak.Attribute(XNamespace.Xml + "lang")?.Value);
        var voices = speak.Elements(Synth + "voice").ToList();
        Assert.Equal(new[] { "de-DE-KatjaNeural", "en-US-GuyNeural", "en-US-JennyNeural" }, voices.Select(v => v.Attribute("name")!.Value));

        var expressAs = voices[0].Element(Mstts + "express-as")!;
        Assert.Equal("cheerful", expressAs.Attribute("style")!.Value);
        // Style is expected lowercased and StyleDegree 1.5 written with two decimals.
        Assert.Equal("1.50", expressAs.Attribute("styledegree")!.Value);
        Assert.Null(expressAs.Element(Synth + "prosody"));
        Assert.Equal("Erste", expressAs.Element(Synth + "s")!.Value);

        var prosody = voices[1].Element(Synth + "prosody")!;
        Assert.Equal("fast", prosody.Attribute("rate")!.Value);
        Assert.Null(prosody.Attribute("pitch"));
        Assert.Equal("loud", prosody.Element(Synth + "emphasis")!.Value);

        Assert.Equal("a < b", voices[2].Value);
    }

    /// <summary>
    /// 12300ms traces to 5000 + 5000 + 2300; the unit is case-insensitive, a bare number counts as
    /// milliseconds, and zero or unparsable input yields null.
    /// </summary>
    [Theory]
    [InlineData("12300ms", "<break time=\"5s\"/><break time=\"5s\"/><break time=\"2300ms\"/>")]
    [InlineData("2S", "<break time=\"2s\"/>")]
    [InlineData("750", "<break time=\"750ms\"/>")]
    [InlineData("0s", null)]
    [InlineData("abc", null)]
    public void BuildBreakChain_SplitsLongBreaksIntoFiveSecondSteps(string duration, string? expected)
    {
        Assert.Equal(expected, SsmlGenerator.BuildBreakChain(duration));
    }

    [Fact]
    public void BuildBreakChain_CapsAtTenMinutes()
    {
        // 3600s is capped at 600s, which makes 120 five-second breaks; splitting on "<break" gives
        // one piece more than there are tags.
        Assert.Equal(120, SsmlGenerator.BuildBreakChain("3600s")!.Split("<break").Length - 1);
    }

    [Theory]
    [InlineData("", "SSML is empty")]
    [InlineData("<speak><voice></speak>", null)]
    public void Validate_RejectsEmptyAndMalformedSsml(string ssml, string? message)
    {
        var (ok, error) = SsmlGenerator.Validate(ssml);
        Assert.False(ok);
        Assert.NotEqual("", error);
        if (message != null) Assert.Equal(message, error);
    }
}
