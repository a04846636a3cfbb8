using System.Net;
using System.Text;
using Xunit;

namespace TextToSpeech.Tests;

/// <summary>
/// AzureFunction's two POST helpers against a loopback function that, like a key-protected Azure
/// function, answers 401 unless its key comes in the x-functions-key header.
/// </summary>
public class AzureFunctionTests
{
    [Fact]
    public async Task TheKeyReachesAKeyProtectedFunction_AndARejectedCallIsAnError()
    {
        using var listener = new HttpListener();
        // HttpListener prefixes must end in a slash. A free port keeps this listener from clashing
        // with others.
        string url = $"http://127.0.0.1:{VoiceSyncServiceTests.FreePort()}/api/Translate/";
        listener.Prefixes.Add(url);
        listener.Start();
        // Discarded: after Stop, GetContextAsync fails and ends this loop. That fault is never
        // awaited, so it does not fail the test.
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                bool authorised = context.Request.Headers["x-functions-key"] == "function-key";
                context.Response.StatusCode = authorised ? 200 : 401;
                await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(authorised ? "{\"status\":\"SUCCESS\",\"message\":\"Hallo\"}" : "Unauthorized"));
                context.Response.Close();
            }
        });

        try
        {
            Assert.Equal("{\"status\":\"SUCCESS\",\"message\":\"Hallo\"}", await AzureFunction.CallAzureFunction(url, "{}", "function-key"));
            // Without the key the function answers 401, which CallAzureFunction reports as ERROR
            // instead of the body.
            Assert.Equal("ERROR", await AzureFunction.CallAzureFunction(url, "{}"));

            var translated = await AzureFunction.CallAzureFunctionTranslate(url, "{}", "function-key");
            Assert.Equal(("SUCCESS", "Hallo"), (translated.status, translated.message));
            var refused = await AzureFunction.CallAzureFunctionTranslate(url, "{}");
            Assert.Equal(("ERROR", "Contact Support"), (refused.status, refused.message));
        }
        finally
        {
            listener.Stop();
        }
    }
}
