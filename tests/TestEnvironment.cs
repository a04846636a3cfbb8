using System.Runtime.CompilerServices;

namespace TextToSpeech.Tests;

/// <summary>
/// Points the user's folders at a temporary folder before any test runs, so the program's
/// database (under ApplicationData) is never a real one.
/// </summary>
internal static class TestEnvironment
{
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "tts-tests-" + Guid.NewGuid().ToString("N"));

    [ModuleInitializer]
    internal static void Init()
    {
        Directory.CreateDirectory(Root);
        Environment.SetEnvironmentVariable("HOME", Root);
        Environment.SetEnvironmentVariable("APPDATA", Root);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Root);
    }
}
