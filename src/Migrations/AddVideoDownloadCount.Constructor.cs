/*
 * Gives this Entity Framework Core migration an empty public parameterless constructor.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace TextToSpeech.Migrations
{
    public partial class AddVideoDownloadCount : Migration
    {
        public AddVideoDownloadCount()
        {
        }
    }
}
