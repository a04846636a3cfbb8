namespace TextToSpeech
{
    /// <summary>
    /// Folders of the installed program.
    /// </summary>
    public static class AppPaths
    {
        /// <summary>
        /// The folder the program runs from (where its executable and DLLs are), without a
        /// trailing separator.
        /// </summary>
        public static string InstallRoot => Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory);
    }
}
