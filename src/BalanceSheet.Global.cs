/*
 * Describes one row of per-service letter counts: a key, a service name, a date kept as text,
 * three letter totals and a row-version string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

public class BalanceSheet
{
    [Key]
    public int Id { get; set; }

    /// <summary>
    /// Each Column attribute uses nameof, so renaming a property also renames its mapped column.
    /// </summary>
    [Column(nameof(ServiceName))]
    public string ServiceName { get; set; }

    [Column(nameof(Date))]
    public string Date { get; set; }

    [Column(nameof(AvailableLetters))]
    public int AvailableLetters { get; set; }

    [Column(nameof(UsedLetters))]
    public int UsedLetters { get; set; }

    [Column(nameof(ElapsedLetters))]
    public int ElapsedLetters { get; set; }

    [Column(nameof(RowVersion))]
    public string RowVersion { get; set; }
}
