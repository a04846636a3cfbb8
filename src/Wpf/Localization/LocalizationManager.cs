/*
 * Maps string keys to localized UI text for a selectable culture and keeps WPF screens in step
 * when that culture changes. LocalizationManager holds the current culture, and setting it raises
 * CultureChanged. TranslationProvider subscribes to that event and tells every binding on its
 * indexer to read its string again. LocExtension builds such bindings in XAML, and L.Get reads the
 * same indexer from code. ResolveStartupCulture picks the first culture from the SupportedCultures
 * list, using a saved choice or the OS language.
 */
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using TextToSpeech.Wpf.Localization;

namespace TextToSpeech.Wpf.Localization;

public static class LocalizationManager
{
    /// <summary>
    /// Raised only after a real change of culture, with a null sender and empty args.
    /// </summary>
    public static event EventHandler? CultureChanged;

    /// <summary>
    /// Codes match ResolveStartupCulture and GetNativeName; a code added here without a
    /// GetNativeName case shows as the raw code.
    /// </summary>
    public static readonly string[] SupportedCultures =
        { "en", "es", "pt-BR", "de", "fr", "ja", "it", "ko", "nl", "zh-Hans", "ru", "vi", "hi" };

    private static CultureInfo _culture = CultureInfo.GetCultureInfo("en");
    public static CultureInfo Culture
    {
        get => _culture;
        set
        {
            // Comparing by Name makes setting the same culture a no-op, so no event is raised and
            // bindings do not refresh.
            if (_culture.Name == value.Name) return;
            _culture = value;
            // Sets the UI culture of the calling thread now, and of threads created later through
            // DefaultThreadCurrentUICulture.
            Thread.CurrentThread.CurrentUICulture = value;
            CultureInfo.DefaultThreadCurrentUICulture = value;
            CultureChanged?.Invoke(null, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Tries an exact saved code (case-insensitive, so "PT-br" gives pt-BR), then an exact OS
    /// culture name, then the OS two-letter language. For example de-AT gives de, pt-PT gives
    /// pt-BR, zh-TW gives zh-Hans, and sv-SE, which matches nothing, gives en.
    /// </summary>
    public static CultureInfo ResolveStartupCulture(string? savedPreference)
    {
        if (!string.IsNullOrWhiteSpace(savedPreference))
        {
            foreach (var c in SupportedCultures)
                if (string.Equals(c, savedPreference, StringComparison.OrdinalIgnoreCase))
                    return CultureInfo.GetCultureInfo(c);
        }
        var os = CultureInfo.CurrentUICulture;
        foreach (var c in SupportedCultures)
            if (string.Equals(c, os.Name, StringComparison.OrdinalIgnoreCase))
                return CultureInfo.GetCultureInfo(c);
        var lang = os.TwoLetterISOLanguageName;
        // Portuguese and Chinese go to their only listed variants, because the StartsWith scan
        // below would not match "pt" or "zh" to the codes in the list.
        if (lang == "pt") return CultureInfo.GetCultureInfo("pt-BR");
        if (lang == "zh") return CultureInfo.GetCultureInfo("zh-Hans");
        foreach (var c in SupportedCultures)
            if (c.StartsWith(lang, StringComparison.OrdinalIgnoreCase))
                return CultureInfo.GetCultureInfo(c);
        return CultureInfo.GetCultureInfo("en");
    }

    /// <summary>
    /// An unknown code returns the code itself, so a picker always has some text to show.
    /// </summary>
    public static string GetNativeName(string culture) => culture switch
    {
        "en"      => "English",
        "es"      => "Español",
        "pt-BR"   => "Português (Brasil)",
        "de"      => "Deutsch",
        "fr"      => "Français",
        "ja"      => "日本語",
        "it"      => "Italiano",
        "ko"      => "한국어",
        "nl"      => "Nederlands",
        "zh-Hans" => "中文 (简体)",
        "ru"      => "Русский",
        "vi"      => "Tiếng Việt",
        "hi"      => "हिन्दी",
        _         => culture,
    };
}

/// <summary>
/// Singleton implementing INotifyPropertyChanged so all bindings refresh
/// when LocalizationManager.Culture changes. Indexer reads from the compiled
/// Strings resources and their satellite assemblies.
/// </summary>
public sealed class TranslationProvider : INotifyPropertyChanged
{
    /// <summary>
    /// The static constructor attaches the refresh handler the first time the type is used, so
    /// bindings created through Instance get updates.
    /// </summary>
    public static TranslationProvider Instance { get; } = new();
    public event PropertyChangedEventHandler? PropertyChanged;

    private readonly ResourceManager _rm = new(
        "TextToSpeech.Wpf.Localization.Strings",
        typeof(TranslationProvider).Assembly);

    public string this[string key]
    {
        // A missing key or any lookup exception returns the key itself, so an untranslated key
        // shows as its own name, not as blank text.
        get { try { return _rm.GetString(key, LocalizationManager.Culture) ?? key; } catch { return key; } }
    }

    static TranslationProvider()
    {
        // "Item[]" is the property name WPF uses for indexer bindings; raising it refreshes every
        // [key] binding on this instance at once.
        LocalizationManager.CultureChanged += (_, _) =>
            Instance.PropertyChanged?.Invoke(Instance, new PropertyChangedEventArgs("Item[]"));
    }
}

/// <summary>
/// Markup extension: {local:Loc Key=Btn_Send}
/// Binds to TranslationProvider.Instance[key] so view refreshes automatically
/// when LocalizationManager.Culture is set.
/// </summary>
[MarkupExtensionReturnType(typeof(string))]
public class LocExtension : MarkupExtension
{
    /// <summary>
    /// Default is an empty string, which binds to the path "[]".
    /// </summary>
    public string Key { get; set; } = "";
    public LocExtension() { }
    public LocExtension(string key) { Key = key; }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        // The path "[Key]" targets the TranslationProvider indexer. OneWay works because the
        // indexer has no setter.
        var binding = new Binding($"[{Key}]")
        {
            Source = TranslationProvider.Instance,
            Mode = BindingMode.OneWay,
        };
        // Returns the result of Binding.ProvideValue, so the target property gets a live binding
        // and not a fixed string.
        return binding.ProvideValue(serviceProvider);
    }
}

/// <summary>Code-side helper: L.Get("Btn_Send") returns the localized string.</summary>
public static class L
{
    /// <summary>
    /// Reads the culture at the moment of the call; a string kept in a field does not update when
    /// the culture changes later.
    /// </summary>
    public static string Get(string key) => TranslationProvider.Instance[key];
}
