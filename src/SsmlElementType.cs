namespace TextToSpeech
{
    /// <summary>
    /// The SSML elements the insert dialogs (InsertSsmlElementWindow, frmInsertSsmlElement) can
    /// build. SsmlEditorWindow parses its Insert menu Tags into this enum by name, so a Tag that
    /// names no member does nothing there.
    /// </summary>
    public enum SsmlElementType
    {
        Break,
        Silence,
        Emphasis,
        SayAs,
        Phoneme,
        Sub,
        Bookmark,
        Audio,
        /// <summary>
        /// Wraps the selection in the editor. The insert dialogs have no case for it, so their
        /// generated tag stays empty.
        /// </summary>
        Prosody
    }
}
