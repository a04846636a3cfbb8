using System.Globalization;
using TextToSpeech.Wpf.Localization;
using Xunit;

namespace TextToSpeech.Tests;

/// <summary>
/// The UI culture Program.Main picks before the main window is built.
/// </summary>
public class StartupCultureTests
{
    private static string Resolve(string? saved, string osCulture)
    {
        var before = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo(osCulture);
        try { return LocalizationManager.ResolveStartupCulture(saved).Name; }
        finally { CultureInfo.CurrentUICulture = before; }
    }

    [Theory]
    [InlineData("fr", "de-DE", "fr")]        // a supported saved choice wins
    [InlineData("xx", "ja", "ja")]           // an unsupported saved choice falls through to an exact OS match
    [InlineData(null, "de-AT", "de")]        // language-only match
    [InlineData(null, "pt-PT", "pt-BR")]     // pt maps to the one variant offered
    [InlineData(null, "zh-TW", "zh-Hans")]   // zh likewise
    [InlineData("", "sv-SE", "en")]          // nothing fits: English
    public void ResolveStartupCulture_FollowsTheOrderOfPreference(string? saved, string os, string expected)
    {
        Assert.Equal(expected, Resolve(saved, os));
    }
}
