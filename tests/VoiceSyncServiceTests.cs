/*
 * Tests the two-step voice sync: PreviewSyncAsync compares the fetched catalogue with the clVoices
 * table and returns a changeset without writing, and ApplySyncAsync writes it. Rows and Save each
 * use a fresh context so they see only saved data. The last test runs a local HttpListener as the
 * voice gallery, named through an environment variable, and switches its status code to check a
 * reachable and a failing gallery.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.EntityFrameworkCore;
using TextToSpeech.Wpf;
using TextToSpeech.Wpf.Workflows;
using Xunit;

namespace TextToSpeech.Tests;

/// <summary>
/// The voice sync of SelectVoiceView: preview against the catalogue of the Speech stand-in (espeak-ng's voices),
/// then apply to the temporary database.
/// </summary>
public class VoiceSyncServiceTests
{
    /// <summary>
    /// The gallery test checks that this key arrives as the Ocp-Apim-Subscription-Key header.
    /// </summary>
    private const string Key = "user-speech-key";

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with an empty clVoices
    /// table.
    /// </summary>
    public VoiceSyncServiceTests()
    {
        using var db = new text2speechDbContext();
        db.Database.EnsureCreated();
        db.clVoices.ExecuteDelete();
    }

    private static List<clVoices> Rows()
    {
        using var db = new text2speechDbContext();
        return db.clVoices.ToList();
    }

    private static async Task<VoiceSyncChangeset> SyncAllAsync()
    {
        var service = new VoiceSyncService();
        var changeset = await service.PreviewSyncAsync(Key, CancellationToken.None);
        await service.ApplySyncAsync(changeset, CancellationToken.None);
        return changeset;
    }

    /// <summary>
    /// Id 0 marks a row never saved, which is inserted; otherwise Update attaches the detached row
    /// and marks all of its properties modified.
    /// </summary>
    private static void Save(clVoices row)
    {
        using var db = new text2speechDbContext();
        if (row.Id == 0) db.clVoices.Add(row); else db.clVoices.Update(row);
        db.SaveChanges();
    }

    [Fact]
    public async Task PreviewWritesNothing_ApplyAddsTheCatalogue_ThenNothingIsLeftToSync()
    {
        var service = new VoiceSyncService();
        var changeset = await service.PreviewSyncAsync(Key, CancellationToken.None);

        // On an empty table every fetched voice counts as added, and with the gallery variable
        // unset the changeset is expected to report the gallery unavailable.
        Assert.True(changeset.FetchedCount > 0);
        Assert.Equal(changeset.FetchedCount, changeset.Added.Count);
        Assert.Empty(changeset.Updated);
        Assert.Empty(changeset.Deactivated);
        Assert.True(changeset.BelowThreshold);
        Assert.True(changeset.GalleryUnavailable);
        Assert.Empty(Rows());

        await service.ApplySyncAsync(changeset, CancellationToken.None);

        var rows = Rows();
        Assert.Equal(changeset.FetchedCount, rows.Count);
        Assert.All(rows, r => Assert.True(r.IsActive));
        var english = rows.First(r => r.AllLocaleShort == "en-US");
        Assert.Equal("English", english.PrimaryLang);
        Assert.NotNull(english.VoiceStyleNames);
        Assert.False(string.IsNullOrEmpty(english.DisplayName));

        var again = await service.PreviewSyncAsync(Key, CancellationToken.None);
        Assert.Empty(again.Added);
        Assert.Empty(again.Updated);
        Assert.Empty(again.Deactivated);
    }

    [Fact]
    public async Task GoneVoicesAreDeactivated_ChangedAndReturningVoicesUpdated_UserMarksKept()
    {
        await SyncAllAsync();
        var rows = Rows();
        // Changes one catalogue field and two user fields; the sync must list this row as updated,
        // restore Gender from the catalogue and keep IsFavorite and NoOfTimesUsed.
        var changed = rows[0];
        changed.Gender = "Changed";
        changed.IsFavorite = true;
        changed.NoOfTimesUsed = 7;
        Save(changed);
        var returning = rows[1];
        returning.IsActive = false;
        Save(returning);
        // Two rows absent from the catalogue: the active one must be deactivated, while the one
        // already inactive must not be listed again.
        Save(new clVoices { ShortName = "xx-XX-GoneNeural", DisplayName = "Gone", AllLocaleShort = "xx-XX", VoiceStyleNames = "" });
        Save(new clVoices { ShortName = "xx-XX-LongGoneNeural", AllLocaleShort = "xx-XX", VoiceStyleNames = "", IsActive = false });

        var service = new VoiceSyncService();
        var changeset = await service.PreviewSyncAsync(Key, CancellationToken.None);

        Assert.Empty(changeset.Added);
        Assert.Equal(new[] { "xx-XX-GoneNeural" }, changeset.Deactivated.Select(d => d.ShortName));
        Assert.Equal("xx-XX", changeset.Deactivated[0].Language);
        Assert.Equal(new[] { changed.ShortName, returning.ShortName }.OrderBy(s => s),
            changeset.Updated.Select(u => u.ShortName).OrderBy(s => s));

        await service.ApplySyncAsync(changeset, CancellationToken.None);

        var after = Rows().ToDictionary(r => r.ShortName!);
        Assert.False(after["xx-XX-GoneNeural"].IsActive);
        Assert.True(after[returning.ShortName!].IsActive);
        Assert.NotEqual("Changed", after[changed.ShortName!].Gender);
        Assert.True(after[changed.ShortName!].IsFavorite);
        Assert.Equal(7, after[changed.ShortName!].NoOfTimesUsed);
    }

    [Fact]
    public async Task GalleryFillsDescriptionsAndSamples_KeepsDownloadedFiles_AndAnUnreachableGalleryKeepsThem()
    {
        var first = await SyncAllAsync();
        string shortName = first.Added[0].ShortName;
        string sampleUrl = "http://samples.invalid/cheerful.wav?sv=1&sig=x";
        // Gallery answer for one synced voice with a description, properties and one style sample
        // whose URL carries a query string.
        string gallery = "[{\"ShortName\":\"" + shortName + "\",\"Description\":\"A warm voice.\"," +
                         "\"Properties\":{\"Personality\":\"Warm,Friendly\",\"AgeGroups\":\"Adult\"}," +
                         "\"Samples\":{\"styleSamples\":[{\"styleName\":\"cheerful\",\"audioFileEndpointWithSas\":\"" + sampleUrl + "\"}]}}]";

        using var listener = new HttpListener();
        int port = FreePort();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        // Read by the server loop on every request, so setting status later switches the gallery
        // from the JSON answer to an error.
        int status = 200;
        string? seenKey = null;
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                seenKey = context.Request.Headers["Ocp-Apim-Subscription-Key"];
                context.Response.StatusCode = status;
                var body = Encoding.UTF8.GetBytes(status == 200 ? gallery : "down");
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        });

        // Set before the service is built and cleared in finally, so other tests still run without
        // a gallery.
        Environment.SetEnvironmentVariable(VoiceSyncService.GalleryUrlVariable, $"http://127.0.0.1:{port}/gallery");
        try
        {
            var service = new VoiceSyncService();
            var withGallery = await service.PreviewSyncAsync(Key, CancellationToken.None);
            Assert.False(withGallery.GalleryUnavailable);
            Assert.Equal(Key, seenKey);
            var item = Assert.Single(withGallery.Updated);
            Assert.Equal("A warm voice.", item.Voice.Description);
            Assert.Equal("Warm,Friendly", item.Voice.Personality);
            // The sample is stored as style;url;file name, with the file name taken from the URL
            // path without its query.
            Assert.Equal($"cheerful;{sampleUrl};cheerful.wav", item.Voice.VoiceStylesWavfileUrlNPath);
            await service.ApplySyncAsync(withGallery, CancellationToken.None);

            // The samples window caches a download by writing its path into the entry.
            var row = Rows().Single(r => r.ShortName == shortName);
            // After a cached path replaces the file name, a new preview must not count the entry
            // as updated, so a downloaded path survives while the URL is unchanged.
            row.VoiceStylesWavfileUrlNPath = $"cheerful;{sampleUrl};/cache/cheerful.wav";
            Save(row);
            Assert.Empty((await service.PreviewSyncAsync(Key, CancellationToken.None)).Updated);

            // A 500 answer must mark the gallery unavailable without producing updates, so details
            // fetched earlier are kept.
            status = 500;
            var unreachable = await service.PreviewSyncAsync(Key, CancellationToken.None);
            Assert.True(unreachable.GalleryUnavailable);
            Assert.Empty(unreachable.Updated);
        }
        finally
        {
            Environment.SetEnvironmentVariable(VoiceSyncService.GalleryUrlVariable, null);
            listener.Stop();
        }
    }

    internal static int FreePort()
    {
        // Port 0 asks the OS for a free loopback port, which is read back and released so
        // HttpListener can bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}
