using System;

namespace TextToSpeech.Wpf;

/// <summary>
/// Initializes the shared WPF Application instance and loads all theme resource dictionaries.
/// Call Initialize() once before showing any WPF window or dialog.
/// </summary>
internal static class WpfHost
{
    private static bool _initialized;

    public static void Initialize()
    {
        if (_initialized) return;
        // The flag is set before the work, so if any dictionary fails to load, later calls return
        // early and do not retry.
        _initialized = true;

        if (System.Windows.Application.Current == null)
        {
            // Constructing an Application sets Application.Current, so the instance does not need
            // to be kept. OnExplicitShutdown stops the WinForms app from ending when the last WPF
            // window closes.
            var app = new System.Windows.Application { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };
        }

        // The dictionaries are merged in this order, so a key defined in a later file overrides
        // the same key from an earlier one.
        var resources = System.Windows.Application.Current.Resources;
        resources.MergedDictionaries.Add(Load("/Wpf/Themes/Theme.xaml"));
        resources.MergedDictionaries.Add(Load("/Wpf/Themes/Typography.xaml"));
        resources.MergedDictionaries.Add(Load("/Wpf/Themes/Buttons.xaml"));
        resources.MergedDictionaries.Add(Load("/Wpf/Themes/Cards.xaml"));
    }

    private static System.Windows.ResourceDictionary Load(string relativePath) =>
        (System.Windows.ResourceDictionary)System.Windows.Application.LoadComponent(
            new Uri(relativePath, UriKind.Relative));
}
