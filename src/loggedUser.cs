/*
 * Holds mutable per-user state: license details, emails, first-run UI flags, Azure service
 * credentials with switches to use them, a video download counter and license-check times.
 */
using System;

namespace TextToSpeech
{
    public class loggedUser
    {
        public int Id { get; set; }

        /// <summary>
        /// These three have no initializer, so they stay null until assigned.
        /// </summary>
        public string LicenseKey { get; set; }

        public string ClientEmail { get; set; }

        public string UiLanguage { get; set; }

        public string LoggedUserEmail { get; set; } = "";

        public string EmailSubmitted { get; set; } = "";

        public bool ExitFirstTime { get; set; } = true;

        public bool ShowSplashScreenAgain { get; set; } = true;

        public bool ShowFeatureTour { get; set; } = true;

        public string AzureOpenAiEndpoint { get; set; } = "";
        public string AzureOpenAiSecret { get; set; } = "";
        public string AzureOpenAiModel { get; set; } = "";
        public string AzureSpeechServiceSecret { get; set; } = "";
        public string AzureTranslationSecret { get; set; } = "";
        public string AzureBlobName { get; set; } = "";
        public string AzureBlobConnectionString { get; set; } = "";

        /// <summary>
        /// These switches start false; the credential strings above start empty.
        /// </summary>
        public bool UseAzureKeysSpeechService { get; set; } = false;

        public bool UseAzureKeysBlobDetails { get; set; } = false;

        public bool UseAzureKeysTranslationService { get; set; } = false;

        public bool UseAzureKeysOpenAi { get; set; } = false;

        public int VideoDownloadCount { get; set; } = 0;

        public DateTime? LicenseLastValidatedAt { get; set; }

        public string LastKnownLicenseType { get; set; } = null;

        /// <summary>
        /// Nullable, yet starts at DateTime.MinValue rather than null, so a new instance holds a
        /// time earlier than any real check.
        /// </summary>
        public DateTime? LicenseKeyLastVerifiedAndFoundPro { get; set; } = DateTime.MinValue; // when did we last verify license and find it Pro?
    }
}
