/*
 * Holds one user record: profile details, sign-in fields, machine identifiers and display
 * settings, all as nullable text around an integer key.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

public class loggedUser
{
    [Key]
    public int Id { get; set; }
    public string? Name { get; set; } = null;
    public string? Email { get; set; } = null;
    public string? Country { get; set; } = null;
    /// <summary>
    /// Age is stored as text, not a number, so any numeric comparison must parse it first.
    /// </summary>
    public string? Age { get; set; } = null;
    public string? username { get; set; }
    public string? type { get; set; }
    public string? UserName { get; set; }
    public string? UserToken { get; set; }
    public string? SystemId { get; set; }
    public string? CPU { get; set; }
    public string? DiscCode { get; set; }
    public string? MAC { get; set; }
    public string? Windows { get; set; }
    public string? flags { get; set; }
    public string? Theme { get; set; }
}
