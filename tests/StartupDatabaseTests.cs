/*
 * Checks the SQLite schema from two directions: EnsureCreated must already hold the columns the
 * upgrade statements add, a new user must round-trip its defaults, and the migrations' operations
 * applied to a separate file must give the same column sets. Each read opens its own context, so
 * it sees the file rather than a change tracker.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using TextToSpeech.Migrations;
using Xunit;

namespace TextToSpeech.Tests;

/// <summary>
/// The database as Program.Main makes it: EnsureCreated on the context, then the one-time schema statements.
/// </summary>
public class StartupDatabaseTests
{
    private static List<string> Columns(Func<string, SqliteCommand> command, string table)
    {
        var names = new List<string>();
        using var query = command("SELECT name FROM pragma_table_info($table)");
        query.Parameters.AddWithValue("$table", table);
        using var reader = query.ExecuteReader();
        while (reader.Read()) names.Add(reader.GetString(0));
        return names;
    }

    private static List<string> ContextColumns(string table)
    {
        using var context = new text2speechDbContext();
        context.Database.EnsureCreated();
        var connection = (SqliteConnection)context.Database.GetDbConnection();
        // GetDbConnection hands back the context's connection without opening it, and raw commands
        // need it open.
        connection.Open();
        return Columns(sql => new SqliteCommand(sql, connection), table);
    }

    [Fact]
    public void EnsureCreated_HoldsEveryColumnTheUpgradeStatementsAdd()
    {
        var users = ContextColumns("loggedUsers");
        foreach (var column in new[] { "VideoDownloadCount", "ShowFeatureTour", "LicenseKeyLastVerifiedAndFoundPro",
                     "UiLanguage", "LicenseLastValidatedAt", "LastKnownLicenseType" })
            Assert.Contains(column, users);
        Assert.Contains("DurationSeconds", ContextColumns("BalanceSheets"));
        Assert.Contains("IsFavorite", ContextColumns("clVoices"));
    }

    [Fact]
    public void FreshUser_SavesWithNullKeyAndReadsBackItsDefaults()
    {
        int id;
        using (var context = new text2speechDbContext())
        {
            context.Database.EnsureCreated();
            var user = new loggedUser();
            context.loggedUsers.Add(user);
            context.SaveChanges();
            // SaveChanges fills in the generated key; it is kept so a second context can reload
            // the row from the file.
            id = user.Id;
        }

        using (var context = new text2speechDbContext())
        {
            var saved = context.loggedUsers.Single(u => u.Id == id);
            Assert.Null(saved.LicenseKey);
            Assert.Null(saved.UiLanguage);
            Assert.Equal("", saved.EmailSubmitted);
            Assert.True(saved.ShowFeatureTour);
            Assert.False(saved.UseAzureKeysSpeechService);
            Assert.Equal(0, saved.VideoDownloadCount);
            Assert.Equal(DateTime.MinValue, saved.LicenseKeyLastVerifiedAndFoundPro);
        }
    }

    [Fact]
    public void Migrations_BuildTheSameTablesAsEnsureCreated()
    {
        // A separate file under the test root, so the migrated schema never touches the context's
        // own database.
        var path = Path.Combine(TestEnvironment.Root, "migrated.db");
        using var context = new text2speechDbContext();
        var generator = context.GetService<IMigrationsSqlGenerator>();
        var operations = new _19nov2025().UpOperations.Concat(new AddVideoDownloadCount().UpOperations).ToList();

        using var connection = new SqliteConnection($"Data Source={path}");
        connection.Open();
        // The context's provider turns the operations into SQLite statements, which run directly
        // on the raw connection rather than through the context's migrator.
        foreach (var command in generator.Generate(operations, context.Model))
            new SqliteCommand(command.CommandText, connection).ExecuteNonQuery();

        // Both lists are sorted so only the set of columns matters, not their order.
        foreach (var table in new[] { "BalanceSheets", "clVoices", "loggedUsers" })
            Assert.Equal(ContextColumns(table).OrderBy(c => c),
                Columns(sql => new SqliteCommand(sql, connection), table).OrderBy(c => c));
    }
}
