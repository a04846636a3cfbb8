/*
 * Holds one voice: nullable text for provider, identifier, gender, type, language, name, styles
 * and tags, plus a favorite flag and a row version.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

public class clVoices
{
    /// <summary>
    /// Without a Key attribute, Entity Framework treats this property as the key because it is
    /// named Id.
    /// </summary>
    public int Id { get; set; }

    [Column(nameof(ServiceProvider))]
    public string? ServiceProvider { get; set; }

    [Column(nameof(VoiceId))]
    public string? VoiceId { get; set; }

    [Column(nameof(Gender))]
    public string? Gender { get; set; }

    [Column(nameof(VoiceType))]
    public string? VoiceType { get; set; }

    [Column(nameof(Language))]
    public string? Language { get; set; }

    [Column(nameof(Name))]
    public string? Name { get; set; }

    [Column(nameof(Styles))]
    public string? Styles { get; set; }

    [Column(nameof(Tags))]
    public string? Tags { get; set; }

    public bool IsFavorite { get; set; }

    public string? RowVersion { get; set; }
}
