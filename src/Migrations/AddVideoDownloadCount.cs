/*
 * Entity Framework Core migration adding a required integer VideoDownloadCount column to
 * loggedUsers, with Down dropping it again.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace TextToSpeech.Migrations {
    [DbContext(typeof(text2speechDbContext))]
    [Migration("20260308000000_AddVideoDownloadCount")]
    public partial class AddVideoDownloadCount : Migration {
        protected override void Up(MigrationBuilder migrationBuilder) {
            // The default of 0 fills existing rows, so the non-null column can be added to a table
            // that already holds data.
            migrationBuilder.AddColumn<int>(
                name: "VideoDownloadCount",
                table: "loggedUsers",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);
        }

        protected override void Down(MigrationBuilder migrationBuilder) {
            // Dropping discards any stored counts, and rerunning Up brings them back only as 0.
            migrationBuilder.DropColumn(
                name: "VideoDownloadCount",
                table: "loggedUsers");
        }
    }
}
