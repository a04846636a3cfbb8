using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations.Builders;
using TextToSpeech;

#nullable disable

namespace TextToSpeech.Migrations
{
    public partial class _19nov2025 : Migration
    {
        /// <summary>
        /// Creates the three tables that Down drops, with the columns the entities define.
        /// VideoDownloadCount is left to the later AddVideoDownloadCount migration, which adds it.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQLite has no decimal type, so the provider stores the three money columns as TEXT,
            // which keeps their exact digits; comparing or ordering them in SQL compares text.
            // DateTime columns are TEXT as well.
            migrationBuilder.CreateTable(
                name: "BalanceSheets",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    StartBalance = table.Column<decimal>(type: "TEXT", nullable: false),
                    ActCost = table.Column<decimal>(type: "TEXT", nullable: false),
                    EndBalance = table.Column<decimal>(type: "TEXT", nullable: false),
                    ActivityType = table.Column<string>(type: "TEXT", nullable: true),
                    CreateTs = table.Column<DateTime>(type: "TEXT", nullable: true),
                    DurationSeconds = table.Column<double>(type: "REAL", nullable: true),
                    OrigText = table.Column<string>(type: "TEXT", nullable: true),
                    TranslatedImprovedText = table.Column<string>(type: "TEXT", nullable: true),
                    OrigText50Chars = table.Column<string>(type: "TEXT", nullable: true),
                    TranslatedImprovedText50Chars = table.Column<string>(type: "TEXT", nullable: true),
                    TextToSpeech_WavFileFullPath = table.Column<string>(type: "TEXT", nullable: true),
                    TextToSpeech_VoiceId = table.Column<string>(type: "TEXT", nullable: true),
                    TextToSpeech_Filename = table.Column<string>(type: "TEXT", nullable: true),
                    TranslatedLanguage = table.Column<string>(type: "TEXT", nullable: true),
                    CustomPrompt = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Id is an AUTOINCREMENT key, so SQLite never reuses the id of a deleted
                    // history row.
                    table.PrimaryKey("PK_BalanceSheets", x => x.Id);
                });

            // The bools are NOT NULL INTEGER 0/1 columns, as is NoOfTimesUsed, so every insert
            // must carry a value for them. List-like fields such as AllLanguages and
            // VoiceStylesWavfileUrlNPath are single TEXT columns holding separated values.
            migrationBuilder.CreateTable(
                name: "clVoices",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Gender = table.Column<string>(type: "TEXT", nullable: true),
                    SupportedLocaleList = table.Column<string>(type: "TEXT", nullable: true),
                    DisplayName = table.Column<string>(type: "TEXT", nullable: true),
                    LocalName = table.Column<string>(type: "TEXT", nullable: true),
                    ShortName = table.Column<string>(type: "TEXT", nullable: true),
                    FrontendVoiceType = table.Column<string>(type: "TEXT", nullable: true),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    AgeGroups = table.Column<string>(type: "TEXT", nullable: true),
                    Personality = table.Column<string>(type: "TEXT", nullable: true),
                    TailoredScenarios = table.Column<string>(type: "TEXT", nullable: true),
                    VoiceStyleNames = table.Column<string>(type: "TEXT", nullable: true),
                    VoiceStylesWavfileUrlNPath = table.Column<string>(type: "TEXT", nullable: true),
                    Capability = table.Column<string>(type: "TEXT", nullable: true),
                    AllLocaleShort = table.Column<string>(type: "TEXT", nullable: true),
                    PrimaryLang = table.Column<string>(type: "TEXT", nullable: true),
                    AllLanguages = table.Column<string>(type: "TEXT", nullable: true),
                    VoiceGuid = table.Column<string>(type: "TEXT", nullable: true),
                    LastUsed = table.Column<DateTime>(type: "TEXT", nullable: true),
                    IsActive = table.Column<bool>(type: "INTEGER", nullable: false),
                    NoOfTimesUsed = table.Column<long>(type: "INTEGER", nullable: false),
                    IsFavorite = table.Column<bool>(type: "INTEGER", nullable: false),
                    TranslateText = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // This Id is the voice Id that VoiceSamplesWindow puts into cache file names
                    // and uses to find the row it rewrites.
                    table.PrimaryKey("PK_clVoices", x => x.Id);
                });

            // The four UseAzureKeys flags and the other three bools are NOT NULL INTEGER columns.
            // Every string and timestamp here may be null, so readers must allow for missing
            // values.
            migrationBuilder.CreateTable(
                name: "loggedUsers",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    LicenseKey = table.Column<string>(type: "TEXT", nullable: true),
                    ClientEmail = table.Column<string>(type: "TEXT", nullable: true),
                    UiLanguage = table.Column<string>(type: "TEXT", nullable: true),
                    LoggedUserEmail = table.Column<string>(type: "TEXT", nullable: true),
                    EmailSubmitted = table.Column<string>(type: "TEXT", nullable: true),
                    ExitFirstTime = table.Column<bool>(type: "INTEGER", nullable: false),
                    ShowSplashScreenAgain = table.Column<bool>(type: "INTEGER", nullable: false),
                    ShowFeatureTour = table.Column<bool>(type: "INTEGER", nullable: false),
                    AzureOpenAiEndpoint = table.Column<string>(type: "TEXT", nullable: true),
                    AzureOpenAiSecret = table.Column<string>(type: "TEXT", nullable: true),
                    AzureOpenAiModel = table.Column<string>(type: "TEXT", nullable: true),
                    AzureSpeechServiceSecret = table.Column<string>(type: "TEXT", nullable: true),
                    AzureTranslationSecret = table.Column<string>(type: "TEXT", nullable: true),
                    AzureBlobName = table.Column<string>(type: "TEXT", nullable: true),
                    AzureBlobConnectionString = table.Column<string>(type: "TEXT", nullable: true),
                    UseAzureKeysSpeechService = table.Column<bool>(type: "INTEGER", nullable: false),
                    UseAzureKeysBlobDetails = table.Column<bool>(type: "INTEGER", nullable: false),
                    UseAzureKeysTranslationService = table.Column<bool>(type: "INTEGER", nullable: false),
                    UseAzureKeysOpenAi = table.Column<bool>(type: "INTEGER", nullable: false),
                    LicenseLastValidatedAt = table.Column<DateTime>(type: "TEXT", nullable: true),
                    LastKnownLicenseType = table.Column<string>(type: "TEXT", nullable: true),
                    LicenseKeyLastVerifiedAndFoundPro = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Down drops all three tables, so rolling back past this migration deletes
                    // every row in them.
                    table.PrimaryKey("PK_loggedUsers", x => x.Id);
                });
        }
    }
}
