using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using TextToSpeech.Wpf.Localization;
using Xunit;

namespace TextToSpeech.Tests;

/// <summary>
/// The UI strings as the views read them: L.Get / TranslationProvider over the compiled
/// TextToSpeech.Wpf.Localization.Strings resources.
/// </summary>
public class LocalizationTests
{
    #region --Source scan--

    /// <summary>L.Get("Key") in any qualification, and TranslationProvider.Instance["Key"].</summary>
    private static readonly Regex CodeKey =
        new(@"\b(?:L\.Get\(|TranslationProvider\.Instance\[)\s*""([^""]+)""", RegexOptions.Compiled);

    /// <summary>{prefix:Loc Key=Name}, {prefix:Loc Name} and the LocExtension spelling, in XAML.</summary>
    private static readonly Regex XamlKey =
        new(@"\{\s*\w+:Loc(?:Extension)?\s+(?:Key\s*=\s*)?([A-Za-z0-9_]+)", RegexOptions.Compiled);

    /// <summary>string.Format(L.Get("Key"), ...) in any qualification.</summary>
    private static readonly Regex FormatKey =
        new(@"string\.Format\(\s*(?:[\w.]+\.)?L\.Get\(\s*""([^""]+)""", RegexOptions.Compiled);

    /// <summary>
    /// XAML comments are removed before the key scan, so a commented-out Loc markup counts as no
    /// use. Singleline lets a comment span lines, and the lazy match stops at the first closing
    /// marker.
    /// </summary>
    private static readonly Regex XamlComment = new("<!--.*?-->", RegexOptions.Singleline | RegexOptions.Compiled);

    /// <summary>The repository's src/ folder, found by walking up from the test assembly.</summary>
    private static string SourceFolder()
    {
        // Walks up from the test binaries to the first folder that holds src/TextToSpeech.csproj,
        // and throws if the run is outside the repository tree.
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            if (File.Exists(Path.Combine(dir.FullName, "src", "TextToSpeech.csproj")))
                return Path.Combine(dir.FullName, "src");
        }
        throw new DirectoryNotFoundException("src/TextToSpeech.csproj not found above " + AppContext.BaseDirectory);
    }

    private static IEnumerable<string> SourceFiles(string pattern)
    {
        var sep = Path.DirectorySeparatorChar;
        // Build output under obj and bin is skipped, so only files in the source tree are scanned.
        return Directory.EnumerateFiles(SourceFolder(), pattern, SearchOption.AllDirectories)
            .Where(f => !f.Contains(sep + "obj" + sep) && !f.Contains(sep + "bin" + sep));
    }

    /// <summary>Code lines without the comment lines (doc comments name an example key).</summary>
    private static IEnumerable<string> CodeLines() =>
        SourceFiles("*.cs").SelectMany(File.ReadLines).Where(l => !l.TrimStart().StartsWith("//"));

    private static SortedSet<string> KeysTheCodeUses()
    {
        // Ordinal sorting removes duplicate keys and keeps the failure list in a stable order.
        var keys = new SortedSet<string>(StringComparer.Ordinal);
        foreach (var line in CodeLines())
            foreach (Match m in CodeKey.Matches(line))
                keys.Add(m.Groups[1].Value);
        foreach (var file in SourceFiles("*.xaml"))
            foreach (Match m in XamlKey.Matches(XamlComment.Replace(File.ReadAllText(file), "")))
                keys.Add(m.Groups[1].Value);
        return keys;
    }

    #endregion

    [Fact]
    public void EveryKeyTheCodeUses_ResolvesToAText()
    {
        var keys = KeysTheCodeUses();
        // A scan that finds nothing, for example from a wrong folder or a broken pattern, must not
        // pass.
        Assert.NotEmpty(keys);

        // A key counts as missing when its text is blank or is the key itself, which is what L.Get
        // returns for an unknown key.
        var missing = keys.Where(k => string.IsNullOrWhiteSpace(L.Get(k)) || L.Get(k) == k).ToList();

        Assert.True(missing.Count == 0, "No text in Strings.resx for: " + string.Join(", ", missing));
    }

    /// <summary>The keys the code passes to string.Format, with arguments like the call sites'.</summary>
    private static readonly Dictionary<string, object[]> FormatArguments = new()
    {
        ["Convert_VoiceUnavailableBody"] = new object[] { "Jenny" },
        ["Convert_SsmlMultiVoicesFmt"] = new object[] { 3 },
        ["L3_SsmlReplaceAllVoices"] = new object[] { 2, "en-US-GuyNeural" },
        ["M_ConfirmDeleteTx"] = new object[] { "Speech" },
    };

    [Fact]
    public void FormatStrings_TakeTheirArguments()
    {
        var usedWithFormat = new SortedSet<string>(
            CodeLines().SelectMany(l => FormatKey.Matches(l).Select(m => m.Groups[1].Value)), StringComparer.Ordinal);
        // The sets are compared both ways: a new string.Format call site without an entry here
        // fails, and so does an entry whose call site is gone.
        Assert.Equal(new SortedSet<string>(FormatArguments.Keys, StringComparer.Ordinal), usedWithFormat);

        foreach (var (key, args) in FormatArguments)
        {
            // Every sample argument must appear in the result, and no brace may be left over.
            var text = string.Format(L.Get(key), args);
            foreach (var arg in args)
                Assert.Contains(arg.ToString()!, text);
            Assert.DoesNotContain("{", text);
        }
    }

    [Fact]
    public void UnknownKey_ShowsTheKeyName()
    {
        Assert.Equal("No_Such_Key", L.Get("No_Such_Key"));
    }

    [Fact]
    public void OtherSupportedCulture_RefreshesBindingsAndFallsBackToEnglish()
    {
        // The English text is read before the culture switch, so it can be compared with the text
        // read afterwards.
        var english = L.Get("Common_Error");
        var changed = new List<string?>();
        PropertyChangedEventHandler onChanged = (_, e) => changed.Add(e.PropertyName);
        // Both UI cultures are saved here and restored in finally, so later tests in the same
        // process start with the culture they had.
        var uiBefore = CultureInfo.CurrentUICulture;
        var defaultBefore = CultureInfo.DefaultThreadCurrentUICulture;
        TranslationProvider.Instance.PropertyChanged += onChanged;
        try
        {
            LocalizationManager.Culture = CultureInfo.GetCultureInfo("de");

            // The switch must raise exactly one notification, named "Item[]", which refreshes
            // every indexer binding at once.
            Assert.Equal(new string?[] { "Item[]" }, changed);
            Assert.Equal("Error", english);
            Assert.Equal(english, L.Get("Common_Error"));
        }
        finally
        {
            TranslationProvider.Instance.PropertyChanged -= onChanged;
            LocalizationManager.Culture = CultureInfo.GetCultureInfo("en");
            CultureInfo.CurrentUICulture = uiBefore;
            CultureInfo.DefaultThreadCurrentUICulture = defaultBefore;
        }
    }
}
