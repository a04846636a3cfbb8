// Stands in for the maker's licence library (namespace ZalrevioLicenseUtility): LicUtilityCl, the licence
// check, the device identity and the calls to the maker's cloud functions. The real library is the maker's
// own and no registry serves it. This stand-in always refuses: no licence check passes, activation answers
// KEY_NOT_VALID, and telemetry, licence upsert and uninstall tracking do no network. The one-time e-mail
// codes stand for the maker's sign-in service: they send no mail and answer "ok", so first-run
// registration can go on.
// The function URLs come from the environment variable TEXTTOSPEECH_FUNCTIONS_BASEURL (empty by default);
// an empty URL means no call and a null result.
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

using Newtonsoft.Json;

using ZalrevioModel;

namespace ZalrevioLicenseUtility
{
    /// <summary>
    /// Licence state, device identity and the maker's cloud functions.
    /// </summary>
    public static class LicUtilityCl
    {
        #region --Fields--

        /// <summary>
        /// The environment variable that names the base URL of the maker's functions.
        /// </summary>
        public const string FunctionsBaseUrlVariable = "TEXTTOSPEECH_FUNCTIONS_BASEURL";

        /// <summary>
        /// The licence tier every check of this stand-in gives.
        /// </summary>
        private const string FreeTier = "FREE";

        /// <summary>
        /// The activation route has no URL; the stand-in answers it itself.
        /// </summary>
        private const string ActivationRoute = nameof(azFnProductActivation);

        private static readonly HttpClient httpClient = new HttpClient();

        private static readonly Lazy<string> uniqueId = new(() => HashId(Environment.MachineName + "|" + Environment.UserName));
        private static readonly Lazy<string> uniqueIdUninc = new(() => HashId(Environment.MachineName));

        #endregion

        #region --Licence state--

        public static string ProductName { get; set; } = string.Empty;

        public static string LicenseKey { get; set; } = string.Empty;

        public static string ProductInstalledVersion { get; set; } = string.Empty;

        /// <summary>
        /// The state the last licence check gave. It is never one of the states that block the program,
        /// end a period or open the paid paths.
        /// </summary>
        public static string LicenseCheckResponse { get; private set; } = FreeTier;

        public static string LicenseTypeFromServer { get; private set; } = FreeTier;

        public static DateTime? LicenseValidUptoFromServer { get; private set; }

        #endregion

        #region --Device identity--

        /// <summary>
        /// A stable id of this user on this device (a hash of the machine and user names).
        /// </summary>
        public static string UniqueId => uniqueId.Value;

        /// <summary>
        /// A stable id of this device alone (a hash of the machine name).
        /// </summary>
        public static string UniqueIdUninc => uniqueIdUninc.Value;

        /// <summary>
        /// The first IPv4 address of a network interface that is up, other than loopback.
        /// </summary>
        public static string IpAddress
        {
            get
            {
                try
                {
                    foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                        foreach (var addr in nic.GetIPProperties().UnicastAddresses)
                        {
                            if (addr.Address.AddressFamily == AddressFamily.InterNetwork) return addr.Address.ToString();
                        }
                    }
                }
                catch (NetworkInformationException) { }
                return string.Empty;
            }
        }

        /// <summary>
        /// The operating system, architecture and processor count.
        /// </summary>
        public static string MachineInfo =>
            $"{RuntimeInformation.OSDescription} {RuntimeInformation.OSArchitecture} {Environment.ProcessorCount} CPU";

        #endregion

        #region --Function URLs--

        public static string azFnLicCheckV2 => string.Empty;
        public static string azFnDetailedUsage => string.Empty;
        public static string azFnCreditCheck => FunctionUrl("CreditCheck");
        public static string azFnRevokeLicenseV2 => string.Empty;
        public static string azFnProductActivation => ActivationRoute;
        public static string azFnInsertOtp => string.Empty;
        public static string azFnVerifyOtp => string.Empty;
        public static string azFnUserWelcome => FunctionUrl("UserWelcome");
        public static string azFnUserFeedback => FunctionUrl("UserFeedback");
        public static string azFnGetProdVer => FunctionUrl("GetProdVer");
        public static string azFnCreateProductScript => FunctionUrl("CreateProductScript");
        public static string azFnTranslateText => FunctionUrl("TranslateText");
        public static string azFnTextToSpeech => FunctionUrl("TextToSpeech");
        public static string azFnImproveText => FunctionUrl("ImproveText");

        #endregion

        #region --Licence calls--

        /// <summary>
        /// Checks the licence. The stand-in refuses without network: the tier is FREE with no expiry.
        /// </summary>
        /// <returns>the tier; never "PRO"</returns>
        public static Task<string> CheckLicense(string azFn)
        {
            LicenseCheckResponse = FreeTier;
            LicenseTypeFromServer = FreeTier;
            LicenseValidUptoFromServer = null;
            return Task.FromResult(FreeTier);
        }

        /// <summary>
        /// Usage telemetry. The stand-in sends nothing.
        /// </summary>
        public static Task DetailedUsageDt(string azFn, string body, string category, string email)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Records the user's licence with the maker. The stand-in sends nothing.
        /// </summary>
        public static Task UpsertUserLicenseAsync(string productName, string email)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Reports an uninstall to the maker. The stand-in sends nothing.
        /// </summary>
        public static Task TrackUninstallAsync(string productName, string installRoot)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Asks the maker to mail a one-time code. The stand-in for the sign-in service sends nothing
        /// and answers "ok".
        /// </summary>
        public static Task<string?> InsertOtp(string azFn, string clientGuid, string email, string productName)
        {
            return Task.FromResult<string?>(MagicString.ok.ToString());
        }

        /// <summary>
        /// Checks a one-time code with the maker. The stand-in for the sign-in service sends nothing
        /// and answers "ok".
        /// </summary>
        public static Task<string?> VerifyOtp(string azFn, string clientGuid, string email, string otp, string productName)
        {
            return Task.FromResult<string?>(MagicString.ok.ToString());
        }

        /// <summary>
        /// Whether the latest version is newer than the installed one.
        /// </summary>
        public static bool IsUpdateAvailable(string installedVersion, string latestVersion)
        {
            return Version.TryParse(installedVersion, out var installed)
                && Version.TryParse(latestVersion, out var latest)
                && latest > installed;
        }

        #endregion

        #region --Function calls--

        /// <summary>
        /// POSTs the JSON to a function and reads an <see cref="AzureResp"/>.
        /// </summary>
        public static Task<AzureResp?> CallAzureFunctionUsingHttpPollyAzureResp(string azFn, string json, string key = "")
        {
            return CallAzureFunctionUsingHttpPollyGeneric<AzureResp>(azFn, json, key);
        }

        /// <summary>
        /// POSTs the JSON to a function, retrying twice on a network error or a server error, and reads
        /// the reply as <typeparamref name="T"/>. An empty URL makes no call and gives null; so does a
        /// failed call. The activation route answers KEY_NOT_VALID without a call.
        /// </summary>
        public static async Task<T?> CallAzureFunctionUsingHttpPollyGeneric<T>(string azFn, string json, string key = "")
        {
            if (azFn == ActivationRoute)
            {
                var refusal = new AzureResp { ResponseResult = MagicString.KEY_NOT_VALID.ToString() };
                return refusal is T answer ? answer : default;
            }
            if (string.IsNullOrWhiteSpace(azFn)) return default;

            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    using var request = new HttpRequestMessage(HttpMethod.Post, azFn);
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    if (!string.IsNullOrEmpty(key)) request.Headers.Add("x-functions-key", key);
                    request.Content = new StringContent(json, Encoding.UTF8, "application/json");

                    using var response = await httpClient.SendAsync(request);
                    string body = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode) return JsonConvert.DeserializeObject<T>(body);
                    if ((int)response.StatusCode < 500 || attempt == 3) return default;
                }
                catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
                {
                    if (attempt == 3) return default;
                }
                catch (JsonException)
                {
                    return default;
                }
                await Task.Delay(TimeSpan.FromSeconds(attempt));
            }
        }

        #endregion

        #region --Helpers--

        private static string FunctionUrl(string name)
        {
            string baseUrl = Environment.GetEnvironmentVariable(FunctionsBaseUrlVariable) ?? string.Empty;
            return string.IsNullOrWhiteSpace(baseUrl) ? string.Empty : baseUrl.TrimEnd('/') + "/api/" + name;
        }

        private static string HashId(string source)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(source));
            return Convert.ToHexString(hash, 0, 16);
        }

        #endregion
    }
}
