/*
 * Immutable pair of an optional language and an optional country.
 */
namespace TextToSpeech
{
    public record LocaleInfo(string? Language, string? Country);
}
