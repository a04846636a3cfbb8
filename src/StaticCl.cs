/*
 * Holds process-wide state for the text-to-speech app as static fields that every caller shares:
 * the selected voice, the logged-in user, balances, theme colors, page control instances, and the
 * callbacks pages use to switch or refresh one another. A stopwatch pair times navigation, where
 * RestartNavTimer resets it and logs a zero mark and NavLog then logs elapsed milliseconds.
 * ActivityStat keeps a tally of success, fail and pending counts per operation type. AddData
 * merges into that tally, and PrintDetails renders it as a header, aligned rows and a footer.
 * Logging is skipped while logger is null.
 */
using ZalrevioLicenseUtility;
using NAudio.Wave;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Net.Http;
using System.Text;



namespace TextToSpeech
{
    public static class StaticCl
    {
        /// <summary>
        /// Captured by the static initializer. PrintDetails reports whole minutes elapsed since
        /// this value.
        /// </summary>
        public static DateTime dtAppStartTime = DateTime.Now;
        // Restarted by RestartNavTimer; NavLog prints the time elapsed since then.
        public static readonly Stopwatch NavTimer = new Stopwatch();
        /// <summary>
        /// Logging a zero mark here makes later NavLog lines read as offsets from this click.
        /// </summary>
        public static void RestartNavTimer(string tag)
        {
            NavTimer.Restart();
            logger?.Info($"[NAVTIMING]      0ms ▶ click {tag}");
        }
        public static void NavLog(string label)
        {
            // Elapsed time is right-aligned in six characters so the log lines stay in columns. If
            // RestartNavTimer was never called, the stopwatch is stopped and this prints 0.
            logger?.Info($"[NAVTIMING] {NavTimer.ElapsedMilliseconds,6}ms {label}");
        }
        /// <summary>
        /// These delegate types let controls ask the host to switch panel or refresh a page. The
        /// matching fields below stay null until assigned, so callers must check them first.
        /// </summary>
        public delegate void SetActivePanelDelegate(String tag);
        public delegate void UpdateHistoryPage();
        public delegate void UpdateText2SpeechPage();
        public delegate void UpdateVoicePage();

        public static string SetupType = "website";
        /// <summary>
        /// Null until assigned. The ?. calls above skip logging until then.
        /// </summary>
        public static NLog.Logger logger;
        public static int currentSelectedVoiceId;
        public static string currentSelectedVoiceShortName = "";
        public static string currentSelectedGender = "";
        public static string currentSelectedSpeakername = "";
        public static string currentSelectedLangCountryNative = "";
        public static string currentSelectedStyle = "";
        public static clVoices currentSelectedVoice = null;
        public static string LastConvetedTextToSpeechFilePath = "";

        public static ucConvertText ucConvertTextObj = null;
        public static ucSpeechText ucSpeechTextObj = null;
        public static ucAiDubbing ucAiDubbingObj = null;
        public static ucSelectVoiceNew ucSelectVoiceObj = null;
        public static ucSettings ucSettingsObj = null;
        public static ucTranslate ucTranslateObj = null;
        public static ucImprove ucImproveObj = null;
        public static ucPrompt ucPromptObj = null;
        public static ucOfferusercontrol ucOfferObj = null;
        public static ucInit ucInitObj = null;
        public static ucDownloadVideo ucDownloadVideoObj = null;
        public static ucMediaConverter ucMediaConverterObj = null;
        public static ucConvertText.UpdateDataPointsDelegateInUcConvertText updateDataPointsDelegateInUcConvertTextObj = null;
        public static string TypeOfUserGetDetailsResponse = "";
        public static loggedUser loggedUserObj = new loggedUser();
        public static SetActivePanelDelegate SetActivePanelDelegateObj = null;
        public static UpdateHistoryPage updateHistoryPageObj = null;
        public static UpdateVoicePage UpdateVoicePageObj = null;
        public static UpdateText2SpeechPage UpdateText2SpeechPageObj = null;
        public static LicenseFeatures CurrentFeatures = null;

        public static bool isUserPro { get; set; } = false;
        public static decimal CurrentBalance = 0;
        public static decimal CurrentCost = 0;
        public static decimal StartBalance = 0;

        /// <summary>
        /// Colors for active and inactive navigation buttons. Color is a struct, so these hold
        /// copies of the AppTheme values taken at initialization.
        /// </summary>
        public static Color activeBackColor = AppTheme.NavActiveBack;

        public static Color inactiveBackColor = System.Drawing.Color.White;
        public static Color activeForeColor = AppTheme.NavActiveFore;
        public static Color inactiveForeColor = AppTheme.TextPrimary;

        public static List<string> liDistinctStyles = new List<string>();

        public static bool UpgradeFormVisible = false;

        public static bool initComplete = false;

        /// <summary>
        /// Joins the first two dash-separated parts, so "en-GB-RyanNeural" gives "en-GB". Null or
        /// blank input, a name without a dash, or an empty first or second part yields "en-US".
        /// </summary>
        public static string LocaleFromVoiceName(string voiceName)
        {
            if (string.IsNullOrWhiteSpace(voiceName)) return "en-US";
            var parts = voiceName.Split('-');
            return (parts.Length >= 2 && parts[0].Length > 0 && parts[1].Length > 0) ? $"{parts[0]}-{parts[1]}" : "en-US";
        }

        /// <summary>
        /// Returns the total number of voices in the database.
        /// Used to check if the voice catalog needs updating.
        /// </summary>
        public static int GetVoiceCount()
        {
            try
            {
                // A fresh context is opened per call and disposed after counting.
                using (text2speechDbContext db = new text2speechDbContext())
                {
                    return db.clVoices.Count();
                }
            }
            catch
            {
                // Any failure returns 500 instead of throwing, so callers cannot tell an error
                // from a real count of 500.
                return 500; // Safe default — assume enough voices exist
            }
        }
    }

    /// <summary>
    /// Holds mutable counters for one operation type. The optional constructor arguments let the
    /// first record start with any counts.
    /// </summary>
    public class OperationStat
    {
        public string OperationType { get; set; }
        public int Success { get; set; }
        public int Fail { get; set; }
        public int Pending { get; set; }

        public OperationStat(string operationType, int success = 0, int fail = 0, int pending = 0)
        {
            OperationType = operationType;
            Success = success;
            Fail = fail;
            Pending = pending;
        }
    }

    public static class ActivityStat
    {
        /// <summary>
        /// Holds one entry per operation type in insertion order, which is the order PrintDetails
        /// prints them.
        /// </summary>
        private static readonly List<OperationStat> operationStats = new();

        public static void AddData(string operationType, int success = 0, int fail = 0, int pending = 0)
        {
            // The match ignores case, so "Convert" and "convert" merge into the entry stored under
            // the first spelling seen.
            var stat = operationStats.FirstOrDefault(o => o.OperationType.Equals(operationType, StringComparison.OrdinalIgnoreCase));

            if (stat == null)
            {
                operationStats.Add(new OperationStat(operationType, success, fail, pending));
            }
            else
            {
                // Adds the given values to the counts, so negative arguments lower them.
                stat.Success += success;
                stat.Fail += fail;
                stat.Pending += pending;
            }
        }

        public static string PrintDetails()
        {
            // Returns early so the header and footer are never built for an empty tally.
            if (operationStats.Count == 0)
                return "No operation data available. ";

            var sb = new StringBuilder();

            // Header
            DateTime dtCurrentTime = DateTime.Now;
            TimeSpan diff = dtCurrentTime - StaticCl.dtAppStartTime;

            // The minutes value is truncated by the int cast, so 90 seconds of uptime shows as 1.
            sb.AppendLine($"Count:{operationStats.Count} Min:{(int)diff.TotalMinutes} S:{operationStats.Sum(c => c.Success)} F:{operationStats.Sum(c => c.Fail)} P:{operationStats.Sum(c => c.Pending)}");

            // Details
            foreach (var stat in operationStats)
            {
                // The type name is left-aligned in 20 characters and each count right-aligned in
                // 8. Longer names push the count columns to the right.
                sb.AppendLine($"{stat.OperationType,-20} {stat.Success,8} {stat.Fail,8} {stat.Pending,8}");
            }

            // Summary footer
            sb.AppendLine($"{operationStats.Count} operation(s) recorded: S ({operationStats.Sum(c => c.Success)}), F ({operationStats.Sum(c => c.Fail)}), P ({operationStats.Sum(c => c.Pending)})");

            return sb.ToString();
        }

        public static void DetailedUsageDt(string azFnDetailedUsage, string detail, string category, string clientEmail)
        {
            // Writes a timestamped line of category, email and detail, then the whole stats table,
            // to the console.
            Console.WriteLine($"[{DateTime.Now}] {category} | {clientEmail} | {detail}");
            Console.WriteLine(PrintDetails());
        }
    }
}
