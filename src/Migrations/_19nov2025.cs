/*
 * Rolls back an Entity Framework Core migration by dropping the BalanceSheets, clVoices and
 * loggedUsers tables.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace TextToSpeech.Migrations
{
    /// <inheritdoc />
    public partial class _19nov2025 : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a table deletes its rows too, so this rollback loses that data.
            migrationBuilder.DropTable(
                name: "BalanceSheets");

            migrationBuilder.DropTable(
                name: "clVoices");

            migrationBuilder.DropTable(
                name: "loggedUsers");
        }

    }
}
