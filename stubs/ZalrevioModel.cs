// Stands in for the maker's licence library models (namespace ZalrevioModel): MagicString, Payload and
// AzureResp. The real library is the maker's own and no registry serves it.
namespace ZalrevioModel
{
    #region --MagicString--

    /// <summary>
    /// The names the program compares replies and states with, through their string form. The numbers
    /// make the activation replies read alike by name (ucOffer) and by number (UpgradeProWindow).
    /// </summary>
    public enum MagicString
    {
        SUCCESSFUL = 0,
        ALREADY_USED = 1,
        KEY_VALID_BUT_EXPIRED = 2,
        KEY_NOT_VALID = 3,
        BLOCK = 4,
        LicenseExpired,
        BlockedDueToDowngrade,
        LicenseCheckOperatingPeriodExpired,
        LicenseValid,
        LicenseActivated,
        LicenseValidButCallAudioIndexFunctionLocallyToReduceAzureCost,
        ValidKey,
        LicenseCheckSuccess,
        TextToSpeechStudio,
        ApplicationName1,
        MultiLingoTts,
        ProductId,
        productName,
        StpSpeechStudio,
        Zalrevio_SpeechStudio,
        ProductNameBilling,
        trueString,
        HttpSuccessCode,
        ok,
        PingAzText,
        TriggerD,
        GalsaRex,
    }

    #endregion

    #region --Payload--

    /// <summary>
    /// The request body the program sends to the maker's functions, serialised with Newtonsoft.
    /// </summary>
    public class Payload
    {
        public string? UniqueId { get; set; }
        public string? UniqueIdUninc { get; set; }
        public string? LicenseKey { get; set; }
        public string? ProductName { get; set; }
        public string? ProductInstalledVersion { get; set; }
        public string? TextToMakeSpeech { get; set; }
        public string? VoiceName { get; set; }
        public string? NormalOrSsml { get; set; }
        public string? VoiceStyle { get; set; }
        public string? Rate { get; set; }
        public string? Pitch { get; set; }
        public string? Volume { get; set; }
        public string? AiPrompt { get; set; }
        public string? LocaleIdentifier { get; set; }
        public string? Subject { get; set; }
        public string? Body { get; set; }
        public string? FromEmail { get; set; }
        public string? UserDetails { get; set; }
    }

    #endregion

    #region --AzureResp--

    /// <summary>
    /// The reply of the maker's licence, credit, feedback and version functions.
    /// </summary>
    public class AzureResp
    {
        public string? ResponseResult { get; set; }
        public decimal CreditBalance { get; set; }
    }

    #endregion
}
