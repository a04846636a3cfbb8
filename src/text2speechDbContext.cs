using System;
using System.IO;
using Microsoft.EntityFrameworkCore;
using TextToSpeech;
using System.Windows.Forms;

namespace TextToSpeech
{
    public partial class text2speechDbContext : DbContext
    {
        public DbSet<clVoices> clVoices { get; set; }

        public DbSet<BalanceSheet> BalanceSheets { get; set; }

        public DbSet<loggedUser> loggedUsers { get; set; }


        /// <summary>
        /// Queries return detached entities, so changing one saves nothing unless it is first
        /// attached or passed to Update.
        /// </summary>
        public text2speechDbContext()
        {
            ChangeTracker.QueryTrackingBehavior = QueryTrackingBehavior.NoTracking;
        }

        /// <summary>
        /// This runs each time a context instance is configured. SQLite will not create missing
        /// folders, so the folder must exist before the file is opened. CreateDirectory does
        /// nothing if the folder already exists.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {

            // We pass the ApplicationData variable as parameter to get the path of the application data folder.
            string appDataFolder = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "KaizenSpeechStudio");


            // Now we will create the folder using the Directory class at the location specified above
            Directory.CreateDirectory(appDataFolder);


            // We will combine the folder path with your file name
            string dbPath = Path.Combine(appDataFolder, "app.db");

            // We will configure the application to use SQlite and pass database file path
            optionsBuilder.UseSqlite($"Data Source={dbPath}");
        }
    }
}
