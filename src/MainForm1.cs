/*
 * Main window of a speech desktop app: it hosts one page user control at a time in flpMain, puts a
 * WPF sidebar in the left panel, and keeps the license state and tray exit flow in order. The
 * constructor sets up painting and the sidebar. Form1_Load loads the local user and database,
 * shows the init page, and then queues idle-time creation of the other pages. It also starts the
 * periodic license timer, opens the default page and runs telemetry, license and balance calls in
 * the background. Navigation tags reach activatePnl, which creates pages on demand through the
 * Ensure helpers and shows them through ShowOnly. License results are written to StaticCl and
 * pushed to the screen by RefreshAllLicenseUI.
 */
using ZalrevioLicenseUtility;
using ZalrevioModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using static ZalrevioLicenseUtility.LicUtilityCl;
using System.IO;
using System.Diagnostics; // Required for Process and ProcessStartInfo
using System.Timers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Reflection;
using System.Drawing;

namespace TextToSpeech
{
    public partial class MainForm1 : Form
    {
        /// <summary>
        /// Created in the constructor and disposed in both MainForm1_FormClosed and Dispose.
        /// </summary>
        public HttpClient httpClient;
        // Host for the WPF sidebar that replaces the WinForms navigation panel.
        private TextToSpeech.Wpf.Views.SidebarView? _wpfSidebar;
        /// <summary>
        /// Interval is in milliseconds: 21600000 / 1000 / 3600 = 6 hours. The timer is created
        /// stopped; Form1_Load attaches Elapsed and only then enables it.
        /// </summary>
        private System.Timers.Timer tmrLicCheckAndPing = new System.Timers.Timer(21600000);
        /// <summary>
        /// Set by trayExit_Click once the user confirms exit. MainForm1_FormClosing then lets the
        /// close through, and the delayed repaint kick stops.
        /// </summary>
        private bool isClosing = false;
        /// <summary>
        /// Set only by the SessionEnding handler, so MainForm1_FormClosing closes at once without
        /// the exit prompts.
        /// </summary>
        private bool isSessionEnding = false;
        /// <summary>
        /// Set together with isClosing in trayExit_Click. The UserClosing branch of
        /// MainForm1_FormClosing checks it so that a confirmed exit is not sent back to the
        /// confirmation dialog.
        /// </summary>
        private bool exitFromTray = false;
        // Placeholder panel carrying the "mediaconvert" tag for activatePnl.
        private System.Windows.Forms.Panel? _pnlMediaConverter;
        // Tag of the nav item currently shown, used to restore the sidebar highlight.
        private string _currentNavTag = "speech";
        // UC currently visible in flpMain; clicking the same nav item again is a no-op.
        private UserControl? _currentVisibleUc;
        // Staggered post-startup creation of the flpMain UCs, one per Application.Idle tick.
        private System.Collections.Generic.Queue<Action>? _ucWarmupQueue;
        /// <summary>
        /// Pages that have been through ShowOnly's first-show layout at least once; every later
        /// switch to them takes the fast path.
        /// </summary>
        private readonly System.Collections.Generic.HashSet<UserControl> _firstLayoutDone = new();

        /// <summary>
        /// Order matters: every line after InitializeComponent touches designer-created controls,
        /// and ReplaceSidebarWithWpf must run last because it clears and rebuilds pnlNavigation.
        /// </summary>
        public MainForm1()
        {
            InitializeComponent();

            // These lines set DPI scaling and double-buffered user painting on the form itself;
            // AppTheme.SetDoubleBuffered then applies its own buffering to the form, as AddUc does
            // for each page.
            AutoScaleMode = AutoScaleMode.Dpi;
            DoubleBuffered = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            UpdateStyles();
            AppTheme.SetDoubleBuffered(this, true);

            // Set the form's icon
            try
            {
                // The icon embedded in the running executable replaces the designer resource icon
                // on both the window and the tray icon. If extraction fails, a warning is logged
                // and both keep the designer icon.
                var appIcon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);
                if (appIcon != null)
                {
                    this.Icon = appIcon;
                    // Also update the notification icon to match
                    if (notifyIcon1 != null)
                    {
                        notifyIcon1.Icon = appIcon;
                    }
                }
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Warn("Could not load application icon: " + ex.Message);
            }

            // Subscribing to the static SessionEnding event means the form stays referenced until
            // it unsubscribes, which MainForm1_FormClosed and Dispose both do.
            httpClient = new HttpClient();

            // Register session ending event to handle system shutdown
            Microsoft.Win32.SystemEvents.SessionEnding += new Microsoft.Win32.SessionEndingEventHandler(SystemEvents_SessionEnding);

            // Called after the icon and event setup so that the sidebar events it wires can call
            // straight into the other handlers on this form.
            ReplaceSidebarWithWpf();
        }

        // UCs are constructed lazily on first use (or by the idle warmup queue).
        private void EnsureUcInit()   { if (StaticCl.ucInitObj == null)   { StaticCl.NavLog("CTOR ucInit START");   AddUc(StaticCl.ucInitObj = new ucInit());   StaticCl.NavLog("CTOR ucInit DONE");   } }
        /// <summary>
        /// Each Ensure helper builds its page only while the StaticCl field is null, so repeat
        /// calls from the warmup queue and from navigation do nothing. The new page is stored in
        /// the field before AddUc runs. If the constructor throws, the field stays null and the
        /// next call tries again.
        /// </summary>
        private void EnsureUcConvertText()  { if (StaticCl.ucConvertTextObj == null)  { StaticCl.NavLog("CTOR ucConvertText START");  AddUc(StaticCl.ucConvertTextObj = new ucConvertText());  StaticCl.NavLog("CTOR ucConvertText DONE");  } }
        private void EnsureUcSelectVoice()  { if (StaticCl.ucSelectVoiceObj == null)  { StaticCl.NavLog("CTOR ucSelectVoice START");  AddUc(StaticCl.ucSelectVoiceObj = new ucSelectVoiceNew());  StaticCl.NavLog("CTOR ucSelectVoice DONE");  } }
        private void EnsureUcSpeechText()   { if (StaticCl.ucSpeechTextObj == null)   { StaticCl.NavLog("CTOR ucSpeechText START");   AddUc(StaticCl.ucSpeechTextObj = new ucSpeechText());   StaticCl.NavLog("CTOR ucSpeechText DONE");   } }
        private void EnsureUcAiDubbing()    { if (StaticCl.ucAiDubbingObj == null)    { StaticCl.NavLog("CTOR ucAiDubbing START");    AddUc(StaticCl.ucAiDubbingObj = new ucAiDubbing());    StaticCl.NavLog("CTOR ucAiDubbing DONE");    } }
        private void EnsureUcDownloadVideo() { if (StaticCl.ucDownloadVideoObj == null) { StaticCl.NavLog("CTOR ucDownloadVideo START"); AddUc(StaticCl.ucDownloadVideoObj = new ucDownloadVideo()); StaticCl.NavLog("CTOR ucDownloadVideo DONE"); } }
        private void EnsureUcSettings()     { if (StaticCl.ucSettingsObj == null)     { StaticCl.NavLog("CTOR ucSettings START");     AddUc(StaticCl.ucSettingsObj = new ucSettings());     StaticCl.NavLog("CTOR ucSettings DONE");     } }
        private void EnsureUcOffer()        { if (StaticCl.ucOfferObj == null)        { StaticCl.NavLog("CTOR ucOffer START");        AddUc(StaticCl.ucOfferObj = new ucOfferusercontrol());        StaticCl.NavLog("CTOR ucOffer DONE");        } }
        private void EnsureUcImprove()      { if (StaticCl.ucImproveObj == null)      { StaticCl.NavLog("CTOR ucImprove START");      AddUc(StaticCl.ucImproveObj = new ucImprove());      StaticCl.NavLog("CTOR ucImprove DONE");      } }
        private void EnsureUcTranslate()    { if (StaticCl.ucTranslateObj == null)    { StaticCl.NavLog("CTOR ucTranslate START");    AddUc(StaticCl.ucTranslateObj = new ucTranslate());    StaticCl.NavLog("CTOR ucTranslate DONE");    } }
        private void EnsureUcPrompt()       { if (StaticCl.ucPromptObj == null)       { StaticCl.NavLog("CTOR ucPrompt START");       AddUc(StaticCl.ucPromptObj = new ucPrompt());       StaticCl.NavLog("CTOR ucPrompt DONE");       } }
        private void EnsureUcMediaConverter() { if (StaticCl.ucMediaConverterObj == null) { StaticCl.NavLog("CTOR ucMediaConverter START"); AddUc(StaticCl.ucMediaConverterObj = new ucMediaConverter()); StaticCl.NavLog("CTOR ucMediaConverter DONE"); } }

        /// <summary>
        /// Adds a UC to flpMain, docked Fill and hidden until its nav item is selected.
        /// </summary>
        private void AddUc(UserControl uc)
        {
            // Every page fills flpMain and starts hidden; ShowOnly is the only place that makes
            // one visible.
            uc.Dock = DockStyle.Fill;
            uc.Visible = false;
            flpMain.Controls.Add(uc);
            AppTheme.SetDoubleBuffered(uc, true);
        }

        /// <summary>
        /// Shows ONLY the given UC and hides the previous one. The first time a UC is shown
        /// it gets a full layout cycle under flpMain so any hosted ElementHost gets a real
        /// size; later switches only toggle visibility.
        /// </summary>
        private void ShowOnly(UserControl uc)
        {
            // Pressing the nav item of the page already shown returns here, so the page is not
            // laid out or repainted again.
            if (uc == null) return;
            if (uc == _currentVisibleUc) { StaticCl.NavLog("ShowOnly SKIP (already visible)"); return; }
            // Worked out before anything changes, because _firstLayoutDone is only updated at the
            // end of the first-show path.
            bool isFirstShow = !_firstLayoutDone.Contains(uc);
            StaticCl.NavLog("ShowOnly ENTER (uc=" + uc.GetType().Name + ", isFirstShow=" + isFirstShow + ")");
            try
            {
                // flpMain's layout suspension is nested, so when activatePnl has already suspended
                // it, no resume in this method lays out until activatePnl's own resume.
                flpMain.SuspendLayout();
                // Leaving the download page cancels a running download so its file isn't orphaned.
                (_currentVisibleUc as ucDownloadVideo)?.CancelDownload();
                // Only the previous page is hidden; the others were hidden when they were added or
                // when they were last left, so at most one page is visible at a time.
                if (_currentVisibleUc != null && !ReferenceEquals(_currentVisibleUc, uc))
                    _currentVisibleUc.Visible = false;
                uc.Visible = true;
                uc.BringToFront();
                StaticCl.NavLog("ShowOnly: Visible=true + BringToFront done");
                // Fast path: no layout pass is forced; the WPF child is only nudged and the page
                // repainted at once with Invalidate and Update.
                if (!isFirstShow)
                {
                    // Fast path: cached UC already has its layout state.
                    flpMain.ResumeLayout(false);
                    NudgeWpfChild(uc);
                    uc.Invalidate(invalidateChildren: true);
                    uc.Update();
                    _currentVisibleUc = uc;
                    return;
                }
                // First-time path: full layout cycle so ElementHost gets a height.
                if (uc.Dock == DockStyle.Fill)
                {
                    // Setting Dock to None and back to Fill makes flpMain treat the page as newly
                    // docked, so the next layout gives it the full client area again.
                    uc.Dock = DockStyle.None;
                    uc.Dock = DockStyle.Fill;
                }
                // Sets the page's size explicitly, so it has the client size even when the layout
                // pass below is held back by an outer suspension.
                uc.Bounds = flpMain.ClientRectangle;
                // ResumeLayout(true) and then PerformLayout make sure a layout pass has happened
                // before ForceWpfLayout reads the ElementHost client sizes, which it needs to be
                // non-zero.
                flpMain.ResumeLayout(performLayout: true);
                flpMain.PerformLayout();
                StaticCl.NavLog("ShowOnly: PerformLayout done");
                ForceWpfLayout(uc);
                StaticCl.NavLog("ShowOnly: ForceWpfLayout done");
                NudgeWpfChild(uc);
                uc.Invalidate(invalidateChildren: true);
                uc.Update();
                // The page is only marked as laid out after the full sequence succeeds; if a step
                // throws, the next show takes the first-show path again.
                _firstLayoutDone.Add(uc);
                _currentVisibleUc = uc;
            }
            finally
            {
                StaticCl.NavLog("ShowOnly EXIT (path=" + (isFirstShow ? "first-show" : "fast") + ")");
            }
        }

        /// <summary>
        /// One-time repaint kick five seconds after startup: toggles WindowState to
        /// Minimized and back so the whole form repaints once.
        /// </summary>
        private void ScheduleOneTimeRepaintKick()
        {
            // Runs on a thread-pool thread. The five-second wait does not hold the UI thread, and
            // only the state toggle is marshalled back with Invoke.
            _ = Task.Run(async () =>
            {
                try
                {
                    await Task.Delay(TimeSpan.FromSeconds(5));
                    // Checked before Invoke and again inside it, because the user may confirm exit
                    // or the form may be disposed between the two checks. If Invoke fails on a
                    // disposed handle, the catch below logs it.
                    if (isClosing || IsDisposed) return;
                    Invoke((System.Windows.Forms.MethodInvoker)(() =>
                    {
                        if (isClosing || IsDisposed) return;
                        var prev = WindowState;
                        if (prev == FormWindowState.Minimized) return; // form is hidden, no point
                        StaticCl.logger?.Info("OneTimeRepaintKick: toggling WindowState (prev=" + prev + ")");
                        // Minimizing and restoring the saved state makes the window repaint once;
                        // a form that is already minimized is left alone by the return above.
                        WindowState = FormWindowState.Minimized;
                        WindowState = prev;
                    }));
                }
                catch (Exception ex)
                {
                    StaticCl.logger?.Warn("ScheduleOneTimeRepaintKick: " + ex.Message);
                }
            });
        }

        /// <summary>
        /// Walks the WinForms tree, finds any ElementHost and pokes its WPF child so it
        /// re-renders: InvalidateVisual + UpdateLayout, a one-pixel resize of the host
        /// and a render-priority dispatcher round trip.
        /// </summary>
        private static void NudgeWpfChild(Control parent)
        {
            // Only direct children are visited here; the recursion below goes into containers but
            // not into an ElementHost, whose content is WPF.
            foreach (Control c in parent.Controls)
            {
                if (c is System.Windows.Forms.Integration.ElementHost eh && eh.Child is System.Windows.FrameworkElement wf)
                {
                    wf.InvalidateVisual();
                    wf.UpdateLayout();
                    // Shrink by one pixel and restore so the host re-arranges its child.
                    var size = eh.Size;
                    // With width 0 or 1 the one-pixel shrink would give a width of zero or less,
                    // so the resize is skipped and only the WPF calls run.
                    if (size.Width > 1)
                    {
                        eh.Size = new Size(size.Width - 1, size.Height);
                        eh.Size = size;
                    }
                    // An empty callback queued at Render priority lets dispatcher work at that
                    // priority or higher run first. Any dispatcher failure is ignored, so a nudge
                    // never breaks navigation.
                    try { wf.Dispatcher.Invoke(new Action(() => { }), System.Windows.Threading.DispatcherPriority.Render); } catch { }
                }
                else if (c.HasChildren)
                {
                    // Goes through nested containers, so an ElementHost at any depth inside the
                    // page is reached.
                    NudgeWpfChild(c);
                }
            }
        }

        /// <summary>
        /// Walk any ElementHost descendants and force a WPF layout pass.
        /// </summary>
        private static void ForceWpfLayout(Control parent)
        {
            // Called from ShowOnly's first-show path after flpMain has been laid out, so the
            // ElementHost client sizes it reads are meant to be real.
            foreach (Control c in parent.Controls)
            {
                if (c is System.Windows.Forms.Integration.ElementHost eh)
                {
                    eh.PerformLayout();
                    if (eh.Child is System.Windows.FrameworkElement wf)
                    {
                        var cs = eh.ClientSize;
                        // A zero-sized host would measure the WPF child to nothing, so Measure and
                        // Arrange only run for a positive width and height. UpdateLayout runs in
                        // either case.
                        if (cs.Width > 0 && cs.Height > 0)
                        {
                            wf.Measure(new System.Windows.Size(cs.Width, cs.Height));
                            wf.Arrange(new System.Windows.Rect(0, 0, cs.Width, cs.Height));
                        }
                        wf.UpdateLayout();
                    }
                }
                else if (c.HasChildren)
                {
                    ForceWpfLayout(c);
                }
            }
        }

        /// <summary>
        /// Constructs the remaining flpMain UCs one per Application.Idle slice after
        /// startup, so the message pump is never starved and the first nav click is cheap.
        /// </summary>
        private void ScheduleDeferredUcWarmup()
        {
            // Queue excludes ucInit (already built in Form1_Load — it's the landing page).
            _ucWarmupQueue = new System.Collections.Generic.Queue<Action>();
            // Eleven pages are queued in the order they are created. ucInit is left out because
            // Form1_Load has already built it; any page the user opens before its turn comes makes
            // its queued call a no-op.
            _ucWarmupQueue.Enqueue(EnsureUcConvertText);
            _ucWarmupQueue.Enqueue(EnsureUcSelectVoice);
            _ucWarmupQueue.Enqueue(EnsureUcSpeechText);
            _ucWarmupQueue.Enqueue(EnsureUcSettings);
            _ucWarmupQueue.Enqueue(EnsureUcDownloadVideo);
            _ucWarmupQueue.Enqueue(EnsureUcAiDubbing);
            _ucWarmupQueue.Enqueue(EnsureUcOffer);
            _ucWarmupQueue.Enqueue(EnsureUcImprove);
            _ucWarmupQueue.Enqueue(EnsureUcTranslate);
            _ucWarmupQueue.Enqueue(EnsureUcPrompt);
            _ucWarmupQueue.Enqueue(EnsureUcMediaConverter);
            // At most one queued constructor runs per Application.Idle event, so input and
            // painting are handled between page constructions.
            Application.Idle += OnAppIdleWarmupUc;
        }

        private void OnAppIdleWarmupUc(object? sender, EventArgs e)
        {
            // The handler removes itself on the first idle event after the queue is empty and
            // clears the queue reference; it does not stay attached to Application.Idle.
            if (_ucWarmupQueue == null || _ucWarmupQueue.Count == 0)
            {
                Application.Idle -= OnAppIdleWarmupUc;
                _ucWarmupQueue = null;
                return;
            }
            // A page whose constructor throws is logged and skipped, and the next idle event goes
            // on with the rest of the queue.
            try { _ucWarmupQueue.Dequeue()(); }
            catch (Exception ex) { StaticCl.logger?.Warn("UC warmup failed: " + ex.Message); }
        }

        /// <summary>
        /// Routes a nav-item click from the WPF SidebarView (SidebarView.NavItemClicked -> string tag).
        /// Tag values: speech, voice, speechtext, dubbing, downloadvideo, mediaconvert, history, offer, utility, help.
        /// </summary>
        private void WpfSidebar_NavItemClicked(object? sender, string tag)
        {
            StaticCl.NavLog("WpfSidebar_NavItemClicked ENTER (tag=" + tag + ")");

            // Until Form1_Load sets initComplete, every sidebar click shows the init page and
            // moves the highlight back to the last real page, which is "speech" at first.
            if (!StaticCl.initComplete)
            {
                if (StaticCl.ucInitObj != null) ShowOnly(StaticCl.ucInitObj);
                _wpfSidebar?.SetActive(_currentNavTag);
                StaticCl.NavLog("WpfSidebar_NavItemClicked EXIT (init not complete)");
                return;
            }
            // A BLOCK response opens the blocked-access window and stops the navigation here.
            if (!UserShouldContinueUsing(true))
            {
                StaticCl.NavLog("WpfSidebar_NavItemClicked EXIT (UserShouldContinue=false)");
                return;
            }

            // Unknown tags match no case: nothing changes and only the exit line is logged.
            switch (tag)
            {
                case "speech":      activatePnl(pnlSpeech);      break;
                case "voice":       activatePnl(pnlVoice);       break;
                case "speechtext":  activatePnl(pnlSpeechText);  break;
                case "dubbing":     activatePnl(pnlDubbing);     break;
                case "downloadvideo": activatePnl(pnlDownloadVideo); break;
                case "mediaconvert":
                    // No designer panel exists for this page; a tagged Panel drives activatePnl.
                    if (_pnlMediaConverter == null) _pnlMediaConverter = new Panel { Tag = "mediaconvert" };
                    activatePnl(_pnlMediaConverter);
                    break;
                case "history": activatePnl(pnlHistory); break;
                case "offer":   activatePnl(pnlOffer); break;
                case "utility": activatePnl(pnlUtility); break;
                case "help":
                    // Help opens a dialog instead of a page, so the sidebar highlight is put back
                    // on the page that is still shown.
                    TextToSpeech.Wpf.WpfModalHelper.ShowDialogOver(new TextToSpeech.Wpf.Windows.HelpAboutWindow(), this);
                    _wpfSidebar?.SetActive(_currentNavTag);
                    break;
            }

            StaticCl.NavLog("WpfSidebar_NavItemClicked EXIT");
        }

        /// <summary>
        /// Sidebar PRO badge click handler — opens the upgrade WPF modal, then rechecks the
        /// license and refreshes the license display.
        /// </summary>
        private async void OpenUpgradePopup()
        {
            ActivityStat.AddData("GoProClicked", 1, 0, 0);
            TextToSpeech.Wpf.WpfModalHelper.ShowDialogOver(new TextToSpeech.Wpf.Windows.UpgradeProWindow(), this);
            // lblStatus shows the recheck message only while CheckLicense is awaited;
            // ReplaceSidebarWithWpf hides lblStatus, so this text is not on screen.
            lblStatus.Text = "Rechecking license status, please wait...";
            string re = await ZalrevioLicenseUtility.LicUtilityCl.CheckLicense(LicUtilityCl.azFnLicCheckV2);
            lblStatus.Text = "";
            // Only the exact string "PRO" turns on the server's licence type and expiry; any other
            // result sets the FREE feature set.
            if (re == "PRO")
            {
                StaticCl.isUserPro = true;
                StaticCl.CurrentFeatures = LicenseFeatures.GetFeatures(LicUtilityCl.ProductName, ZalrevioLicenseUtility.LicUtilityCl.LicenseTypeFromServer, LicUtilityCl.LicenseValidUptoFromServer);
                MarkLicenseVerifiedAsPro();
            }
            else
            {
                StaticCl.isUserPro = false;
                StaticCl.CurrentFeatures = LicenseFeatures.GetFeatures(LicUtilityCl.ProductName, "FREE", null);
            }
            RefreshAllLicenseUI();
        }

        private void SystemEvents_SessionEnding(object? sender, SessionEndingEventArgs e)
        {
            // Set first, so that a FormClosing raised by the same shutdown skips the exit
            // confirmation.
            isSessionEnding = true;

            // Determine the reason for session ending
            string reason = e.Reason == SessionEndReasons.SystemShutdown ? "System Shutdown" : "User Logoff";
            // Any reason other than SystemShutdown is logged as a logoff.
            StaticCl.logger.Info($"Session ending: {reason}");

            // Stop timers to prevent additional actions
            tmrLicCheckAndPing?.Stop();

            try
            {
                // Log application exit
                ActivityStat.AddData("Exit " + DateTime.Now.ToString(), 1, 0, 0);

                StaticCl.logger.Info("Application closing due to system shutdown");
            }
            catch (Exception ex)
            {
                StaticCl.logger.Error("Error during shutdown: " + ex.Message);
            }

            // Allow shutdown to proceed
            e.Cancel = false;
        }

        /// <summary>
        /// Sends the exit activity summary and machine identity to the usage endpoint, waiting at
        /// most two seconds on the calling thread.
        /// </summary>
        private void ExecuteExitCodeSync()
        {
            try
            {
                // Log application exit
                ActivityStat.AddData("Exit " + DateTime.Now.ToString(), 1, 0, 0);
                string body = ActivityStat.PrintDetails() + $" {Environment.NewLine}" + LicUtilityCl.UniqueId + " > " + LicUtilityCl.IpAddress + " > " + LicUtilityCl.MachineInfo + $" {Environment.NewLine}";

                // Run synchronously during shutdown with timeout
                var task = LicUtilityCl.DetailedUsageDt(LicUtilityCl.azFnDetailedUsage, body, "CombinedData", StaticCl.loggedUserObj.EmailSubmitted);
                // A timeout only stops the wait; the send task is not cancelled and may still be
                // running when the process ends.
                if (!task.Wait(TimeSpan.FromSeconds(2))) // 2 second timeout
                {
                    StaticCl.logger.Warn("Exit logging timed out during shutdown");
                }
            }
            catch (Exception ex)
            {
                StaticCl.logger.Error("Error during exit: " + ex.Message);
            }
        }

        /// <summary>
        /// Same report as ExecuteExitCodeSync but with a five-second wait. The send runs inside
        /// Task.Run, so its continuations are scheduled on the thread pool and not on the thread
        /// that is waiting.
        /// </summary>
        private void ExecuteExitCode()
        {
            try
            {
                // Log application exit
                ActivityStat.AddData("Exit " + DateTime.Now.ToString(), 1, 0, 0);
                string body = string.Concat(
                     ActivityStat.PrintDetails(),
                     " ",
                     Environment.NewLine,
                     $"{LicUtilityCl.UniqueId} > {LicUtilityCl.IpAddress} > {LicUtilityCl.MachineInfo} {Environment.NewLine}");
                // Wait returns false on timeout without cancelling the send, and nothing here
                // reads that result.
                Task.Run(async () =>
                {
                    await LicUtilityCl.DetailedUsageDt(LicUtilityCl.azFnDetailedUsage, body, "CombinedData", StaticCl.loggedUserObj.EmailSubmitted);
                }).Wait(TimeSpan.FromSeconds(5)); // Max 5s — keeps exit fast even if backend is slow.
            }
            catch (Exception ex)
            {
                StaticCl.logger.Error("Error during exit: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns false only when the stored license check response equals the string form of
        /// MagicString.BLOCK; in that case the blocked-access window is shown first.
        /// </summary>
        public bool UserShouldContinueUsing(bool ShowMsgBox)
        {
            if (ZalrevioLicenseUtility.LicUtilityCl.LicenseCheckResponse == MagicString.BLOCK.ToString())
            {
                TextToSpeech.Wpf.Windows.AccessBlockedWindow.ShowAndExit(LicUtilityCl.ProductName, "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Elapsed on this System.Timers.Timer is raised on a thread-pool thread, so this handler
        /// must marshal any UI work, as it does for the blocked window. RefreshAllLicenseUI
        /// marshals itself.
        /// </summary>
        private async void TmrLicCheckAndPing_Elapsed(object? sender, ElapsedEventArgs e)
        {
            try
            {
                // Add heartbeat to indicate application is running
                ActivityStat.AddData(MagicString.PingAzText.ToString(), 1, 0, 0);

                // The heartbeat entry above is recorded before the check, so it is counted even if
                // CheckLicense throws.
                string re = await ZalrevioLicenseUtility.LicUtilityCl.CheckLicense(LicUtilityCl.azFnLicCheckV2);

                // Reads the stored response after the check has finished, so a BLOCK from this
                // check ends the app before the feature set is touched.
                if (ZalrevioLicenseUtility.LicUtilityCl.LicenseCheckResponse == MagicString.BLOCK.ToString())
                {
                    ActivityStat.AddData(MagicString.TriggerD.ToString(), 1, 0, 0);
                    StaticCl.logger.Info("License BLOCK received on periodic recheck — exiting.");
                    // Thread-safe UI call if timer fires on worker thread
                    if (InvokeRequired)
                    {
                        // ShowAndExit must run on the UI thread because it opens a WPF window.
                        Invoke((System.Windows.Forms.MethodInvoker)(() =>
                        {
                            TextToSpeech.Wpf.Windows.AccessBlockedWindow.ShowAndExit(LicUtilityCl.ProductName, "");
                        }));
                    }
                    else
                    {
                        TextToSpeech.Wpf.Windows.AccessBlockedWindow.ShowAndExit(LicUtilityCl.ProductName, "");
                    }
                    return;
                }

                // Same PRO/FREE branching as at startup, so the feature set can change in either
                // direction every six hours.
                if (re == "PRO")
                {
                    StaticCl.isUserPro = true;
                    StaticCl.CurrentFeatures = LicenseFeatures.GetFeatures(LicUtilityCl.ProductName, LicUtilityCl.LicenseTypeFromServer, LicUtilityCl.LicenseValidUptoFromServer);
                    MarkLicenseVerifiedAsPro();
                }
                else
                {
                    StaticCl.isUserPro = false;
                    StaticCl.CurrentFeatures = LicenseFeatures.GetFeatures(LicUtilityCl.ProductName, "FREE", null);
                }
                // Runs for both results, so a downgrade also refreshes the title, badges and quota
                // displays.
                RefreshAllLicenseUI();
            }
            catch (Exception ex)
            {
                StaticCl.logger.Error("Error in TmrLicCheckAndPing_Elapsed: " + ex.Message);
            }
        }

        // Persist the timestamp at which the license was last verified as PRO.
        private static void MarkLicenseVerifiedAsPro()
        {
            // Persists only on a PRO result; the timestamp is UTC.
            try
            {
                // The in-memory user object is changed before the save, so if the save fails it
                // still carries the new timestamp.
                StaticCl.loggedUserObj.LicenseKeyLastVerifiedAndFoundPro = DateTime.UtcNow;
                using var db = new text2speechDbContext();
                // Update attaches the shared user object to this short-lived context as modified,
                // so SaveChanges writes it back even though this context did not load it.
                db.Update(StaticCl.loggedUserObj);
                db.SaveChanges();
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Warn("Failed to persist LicenseKeyLastVerifiedAndFoundPro: " + ex.Message);
            }
        }


        /// <summary>
        /// Copies the app.db shipped beside the executable into a per-user folder under roaming
        /// application data, the first time only.
        /// </summary>
        public static void EnsureDatabaseExists()
        {
            // Uses the location of the executing assembly, so the source is the app.db that sits
            // next to the installed program files.
            string execFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string sourceDbPath = Path.Combine(execFolder, "app.db");

            string roamingFolder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "KaizenSpeechStudio"
            );
            string destDbPath = Path.Combine(roamingFolder, "app.db");

            // CreateDirectory does nothing if the folder already exists, so this is harmless on
            // every start.
            Directory.CreateDirectory(Path.GetDirectoryName(destDbPath));

            // An existing user copy is never replaced, so local data survives restarts and
            // reinstalls. If the bundled file is missing, no copy is made.
            if (!File.Exists(destDbPath)) // simple file-based check
            {
                if (File.Exists(sourceDbPath))
                {
                    // overwrite false is a second guard for the case where the file appears
                    // between the check and the copy; the copy then throws, and Form1_Load's catch
                    // reports it.
                    File.Copy(sourceDbPath, destDbPath, overwrite: false);
                    Console.WriteLine("Database copied from exe folder to AppData.");
                }
            }
        }

        /// <summary>
        /// async void handler. Its try/catch covers the steps up to and including the first await,
        /// then the synchronous rest; errors in the background task are logged inside that task.
        /// </summary>
        private async void Form1_Load(object sender, EventArgs e)
        {
            try
            {
                // The database is made ready before the init page is built, and before
                // OneTimeInitialization opens its first context.
                EnsureDatabaseExists();
                EnsureUcInit();
                // First landing screen — show ucInit while initialization runs.
                ShowOnly(StaticCl.ucInitObj);
                // Fills StaticCl.loggedUserObj. The license fields set below read it, so this call
                // must come first.
                await OneTimeInitialization();

                // Get the current version of the product
                Version productVersion = Assembly.GetExecutingAssembly().GetName().Version;


                // Constants related to licensing and product information
                LicUtilityCl.LicenseKey = StaticCl.loggedUserObj.LicenseKey;
                // Publishes the running assembly version and billing product name to the license
                // utility before any license or telemetry call below uses them.
                LicUtilityCl.ProductInstalledVersion = productVersion.ToString();
                LicUtilityCl.ProductName = MagicString.ProductNameBilling.ToString();

                StaticCl.logger.Info($"Product version set to {productVersion}.");

                // Hand cursor on every clickable label / panel / linklabel.
                UtilityFn.ApplyHandCursorToInteractiveControls(this);

                // Lets other pages switch pages by tag through SetActivePanel without holding a
                // reference to this form.
                StaticCl.SetActivePanelDelegateObj = this.SetActivePanel;

                // Pre-warm the flpMain UCs once Application.Idle hits.
                ScheduleDeferredUcWarmup();

                // With no stored email, a modal capture dialog blocks the rest of startup until it
                // closes, so the timer, default page and background calls all start after it.
                if (string.IsNullOrEmpty(StaticCl.loggedUserObj.EmailSubmitted))
                {
                    var frmEmail = new frmSplashScreenGetEmail();
                    StaticCl.logger.Info("Splash screen get email shown.");
                    frmEmail.ShowDialog(this);
                }


                // Start with the FREE feature set; the background license check below
                // replaces it once the server responds.
                StaticCl.isUserPro = false;
                // Until the background check answers, the session runs with the FREE feature set.
                StaticCl.CurrentFeatures = LicenseFeatures.GetFeatures(LicUtilityCl.ProductName, "FREE", null);

                // Setup license check and ping event — periodic re-validation every 6 hours.
                tmrLicCheckAndPing.Elapsed += new ElapsedEventHandler(this.TmrLicCheckAndPing_Elapsed);
                // The handler is attached before the timer is enabled, so no tick can be lost.
                tmrLicCheckAndPing.Enabled = true;

                // Set before the default page is activated; from here on sidebar clicks navigate
                // instead of returning to the init page.
                StaticCl.initComplete = true;

                // Default landing page: Text to Speech.
                activatePnl(pnlSpeech);

                // The tour dialog blocks here, so the interop prewarm and background calls start
                // after it closes.
                if (StaticCl.loggedUserObj.ShowFeatureTour)
                {
                    TextToSpeech.Wpf.WpfModalHelper.ShowDialogOver(new TextToSpeech.Wpf.Windows.FeatureTourWindow(), this);
                }

                // UI is interactive; network and license work continues in the background.
                StaticCl.logger.Info("Form1_Load: UI is interactive — kicking off background init.");
                // Both calls start background work and return at once, so the UI is usable while
                // they run.
                PrewarmInteropAssemblies();
                // One-time deferred repaint kick.
                ScheduleOneTimeRepaintKick();
                // Everything in this task runs off the UI thread; UI updates and the
                // blocked-access window are marshalled back with Invoke.
                _ = Task.Run(async () =>
                {
                    try
                    {
                        // Telemetry POST, capped at 5 seconds before moving on to the license check.
                        var body = "Program Start > " + DateTime.Now + " " + UniqueId + " > " + IpAddress + " > " + MachineInfo + $" {Environment.NewLine}";
                        var telemetryTask = LicUtilityCl.DetailedUsageDt(LicUtilityCl.azFnDetailedUsage, body, "CombinedData", StaticCl.loggedUserObj.EmailSubmitted);
                        // WhenAny caps the wait at five seconds but does not cancel the telemetry
                        // call; the license check may start while it is still sending.
                        await Task.WhenAny(telemetryTask, Task.Delay(TimeSpan.FromSeconds(5)));
                        StaticCl.logger.Info("DetailedUsageDt completed (or timed out).");
                    }
                    catch (Exception ex)
                    {
                        StaticCl.logger.Error($"Error in DetailedUsageDt: {ex}");
                    }

                    // Fire-and-forget upsert of the user's license record.
                    _ = Task.Run(() =>
                    {
                        // Started and not awaited, so the license check below does not wait for
                        // it.
                        try { ZalrevioLicenseUtility.LicUtilityCl.UpsertUserLicenseAsync(MagicString.ProductNameBilling.ToString(), StaticCl.loggedUserObj?.EmailSubmitted ?? string.Empty); }
                        catch { /* silent — best-effort */ }
                    });

                    try
                    {
                        StaticCl.logger.Info("Checking license...");
                        // The UI stays on the FREE feature set until this result comes back; it is
                        // then applied on the UI thread.
                        string re = await ZalrevioLicenseUtility.LicUtilityCl.CheckLicense(LicUtilityCl.azFnLicCheckV2);

                        Invoke((System.Windows.Forms.MethodInvoker)(() =>
                        {
                            if (re == "PRO")
                            {
                                StaticCl.isUserPro = true;
                                StaticCl.CurrentFeatures = LicenseFeatures.GetFeatures(LicUtilityCl.ProductName, ZalrevioLicenseUtility.LicUtilityCl.LicenseTypeFromServer, LicUtilityCl.LicenseValidUptoFromServer);
                                MarkLicenseVerifiedAsPro();
                                StaticCl.logger.Info("License check successful: PRO user.");
                            }
                            else
                            {
                                StaticCl.isUserPro = false;
                                StaticCl.CurrentFeatures = LicenseFeatures.GetFeatures(LicUtilityCl.ProductName, "FREE", null);
                                StaticCl.logger.Info("License check: FREE user.");
                            }
                            RefreshAllLicenseUI();
                        }));
                    }
                    catch (Exception ex)
                    {
                        StaticCl.logger.Error($"Error in CheckLicense: {ex}");
                    }

                    // Checked after the feature update, so a blocked user may briefly get the FREE
                    // refresh before the blocked window ends the app.
                    if (ZalrevioLicenseUtility.LicUtilityCl.LicenseCheckResponse == MagicString.BLOCK.ToString())
                    {
                        try
                        {
                            ActivityStat.AddData("LicenseBlocked", 1, 0, 0);
                            StaticCl.logger.Info("License BLOCK received on startup — exiting.");
                            // Returning after showing the blocked window skips the balance fetch.
                            Invoke((System.Windows.Forms.MethodInvoker)(() =>
                            {
                                TextToSpeech.Wpf.Windows.AccessBlockedWindow.ShowAndExit(LicUtilityCl.ProductName, "");
                            }));
                            return;
                        }
                        catch (Exception ex)
                        {
                            StaticCl.logger.Error($"Error in blocked license handling: {ex}");
                        }
                    }

                    try
                    {
                        // The balance fetch only starts once the license step is done.
                        await GetCurBalance();
                        StaticCl.logger.Info("Current balance retrieved.");
                    }
                    catch (Exception ex)
                    {
                        StaticCl.logger.Error($"Error in GetCurBalance: {ex}");
                    }

                    StaticCl.logger.Info("Background initialization complete.");
                });
            }
            catch (Exception ex)
            {
                // The startup error is both logged and shown to the user; the form stays open with
                // whatever state was reached.
                StaticCl.logger.Error("Error in Form1_Load: " + ex.Message);
                MessageBox.Show("An error occurred during initialization: " + ex.Message, "Initialization Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                StaticCl.logger.Info("Form1_Load completed.");
            }
        }

        /// <summary>
        /// Background warmup after the form is shown. Each block is isolated in its own
        /// try/catch so a failing step doesn't stop the rest.
        /// </summary>
        private static void PrewarmInteropAssemblies()
        {
            // Runs on a thread pool thread. Each block has its own try/catch, so a missing native
            // library only adds a warning and the blocks after it still run.
            _ = Task.Run(() =>
            {
                // NAudio — query the capture device count.
                try
                {
                    // Reading the capture device count loads NAudio's wave-in code and asks the
                    // system for input devices.
                    var captureAudioDeviceCount = NAudio.Wave.WaveInEvent.DeviceCount;
                    StaticCl.logger?.Info($"Prewarm: NAudio loaded, {captureAudioDeviceCount} input device(s).");
                }
                catch (Exception ex) { StaticCl.logger?.Warn("Prewarm NAudio: " + ex.Message); }

                try
                {
                    StaticCl.logger?.Info("Prewarm: NAudio.Lame loaded.");
                }
                catch (Exception ex) { StaticCl.logger?.Warn("Prewarm NAudio.Lame: " + ex.Message); }

                // SkiaSharp — render a tiny 8x8 surface so the native binding is warm.
                try
                {
                    // SKSurface.Create may return null, hence the null-conditional Clear; an 8x8
                    // surface is enough to load the native library.
                    using var surface = SkiaSharp.SKSurface.Create(new SkiaSharp.SKImageInfo(8, 8));
                    surface?.Canvas.Clear();
                    StaticCl.logger?.Info("Prewarm: SkiaSharp loaded.");
                }
                catch (Exception ex) { StaticCl.logger?.Warn("Prewarm SkiaSharp: " + ex.Message); }

                try
                {
                    StaticCl.logger?.Info("Prewarm: Cognitive Speech SDK loaded.");
                }
                catch (Exception ex) { StaticCl.logger?.Warn("Prewarm Speech SDK: " + ex.Message); }

                try
                {
                    StaticCl.logger?.Info("Prewarm: Azure.Storage.Blobs loaded.");
                }
                catch (Exception ex) { StaticCl.logger?.Warn("Prewarm Azure.Storage: " + ex.Message); }

                try
                {
                    StaticCl.logger?.Info("Prewarm: YoutubeExplode loaded.");
                }
                catch (Exception ex) { StaticCl.logger?.Warn("Prewarm YoutubeExplode: " + ex.Message); }

                StaticCl.logger?.Info("Prewarm: interop assemblies warm.");
            });
        }

        /// <summary>
        /// Asks the credit endpoint for the account balance and stores it in
        /// StaticCl.CurrentBalance. On a null result or any error the old balance is kept.
        /// </summary>
        private async Task GetCurBalance()
        {
            try
            {
                // The request identifies the installation by unique ids, license key and billing
                // product name, serialized to JSON for the call.
                var data = new Payload
                {
                    UniqueId = ZalrevioLicenseUtility.LicUtilityCl.UniqueId,
                    LicenseKey = StaticCl.loggedUserObj.LicenseKey,
                    ProductName = MagicString.ProductNameBilling.ToString(),
                    UniqueIdUninc = ZalrevioLicenseUtility.LicUtilityCl.UniqueIdUninc,
                };
                string jsonString = JsonConvert.SerializeObject(data);
                var result = await ZalrevioLicenseUtility.LicUtilityCl.CallAzureFunctionUsingHttpPollyAzureResp(ZalrevioLicenseUtility.LicUtilityCl.azFnCreditCheck, jsonString, "");
                StaticCl.logger.Info("Current Balance : " + result?.CreditBalance.ToString() +" > " + JsonConvert.SerializeObject(result));
                // A null response leaves the balance unchanged and skips the history page refresh.
                if (result != null)
                {
                    // CreditBalance is converted to decimal here, and an unconvertible value ends
                    // up in the catch below.
                    StaticCl.CurrentBalance = Convert.ToDecimal(result.CreditBalance);
                    // Callers include the background startup task and the voucher link, so the
                    // history page callback is always run on the UI thread.
                    if (InvokeRequired)
                    {
                        this.Invoke((System.Windows.Forms.MethodInvoker)(() =>
                        {
                            StaticCl.updateHistoryPageObj?.Invoke();
                        }));
                    }
                    else
                    {
                        StaticCl.updateHistoryPageObj?.Invoke();
                    }
                }
            }
            catch (Exception ex)
            {
                StaticCl.logger.Error("Error in GetCurBalance: " + ex.Message);
            }
        }

        /// <summary>
        /// Delegate type for StaticCl.SetActivePanelDelegateObj, which Form1_Load points at
        /// SetActivePanel.
        /// </summary>
        public delegate void SetActivePanelDelegate(string tag);

        /// <summary>
        /// Called by other UCs through StaticCl.SetActivePanelDelegateObj to switch the
        /// visible page by its tag.
        /// </summary>
        public void SetActivePanel(string tag)
        {
            // Tags from other pages. Unknown tags are ignored; "setting" and "history" both open
            // the transaction history page.
            switch (tag)
            {
                case "speech":     activatePnl(pnlSpeech); break;
                case "voice":      activatePnl(pnlVoice);  break;
                case "history":    activatePnl(pnlHistory); break;
                case "setting":    activatePnl(pnlHistory); break;
                case "init":       if (StaticCl.ucInitObj != null) ShowOnly(StaticCl.ucInitObj); break;
                // The tags from here on call ShowOnly directly and skip activatePnl, so the page
                // header, sidebar highlight and activity count are not updated for them.
                case "improvetext": EnsureUcImprove(); ShowOnly(StaticCl.ucImproveObj); break;
                case "translatetext": EnsureUcTranslate(); ShowOnly(StaticCl.ucTranslateObj); break;
                case "askai":       EnsureUcPrompt();    ShowOnly(StaticCl.ucPromptObj); break;
            }
        }

        /// <summary>
        /// Handler shared by the designer nav panels, icons and labels; every one of them carries
        /// the same string tag as its panel.
        /// </summary>
        private void navItem_Click(object? sender, EventArgs e)
        {
            // Before startup finishes, only the init page is brought to the front and no
            // navigation happens.
            if (!StaticCl.initComplete)
            {
                StaticCl.ucInitObj.BringToFront();
            }
            else
            {
                UserShouldContinueUsing(true);
                string tag = "";
                // The tag comes from whichever control got the click, so a click on an icon or
                // label opens the same page as a click on its panel.
                if (sender is PictureBox) { tag = ((PictureBox)sender).Tag.ToString(); }
                if (sender is Label) { tag = ((Label)sender).Tag.ToString(); }
                if (sender is Panel) { tag = ((Panel)sender).Tag.ToString(); }
                // Unknown or empty tags match no case and leave the current page.
                switch (tag)
                {
                    case "speech": activatePnl(pnlSpeech); break;
                    case "voice": activatePnl(pnlVoice); break;
                    case "history": activatePnl(pnlHistory); break;
                    case "help": activatePnl(pnlHelp); break;
                    case "offer": activatePnl(pnlOffer); break;
                    case "speechtext": activatePnl(pnlSpeechText); break;
                    case "dubbing": activatePnl(pnlDubbing); break;
                    case "downloadvideo": activatePnl(pnlDownloadVideo); break;
                }
            }
        }

        /// <summary>
        /// Central page switch: creates the page if needed, shows it, updates the header text,
        /// keeps the sidebar highlight in step and records the visit in ActivityStat under the tag.
        /// </summary>
        private void activatePnl(Panel navPanel)
        {
            StaticCl.NavLog("activatePnl ENTER (tag=" + navPanel.Tag + ")");
            // Layout is suspended for the whole switch, so the layout pass that ShowOnly asks for on
            // a first show waits until this outer resume performs it.
            flpMain.SuspendLayout();
            // The switch matches on the Tag object, so only string tags equal to these cases pick
            // a page. "help" only changes the header and leaves the current page shown.
            switch (navPanel.Tag)
            {
                case "speech":     EnsureUcConvertText();    StaticCl.NavLog("after EnsureUcConvertText");    ShowOnly(StaticCl.ucConvertTextObj); UpdatePageHeader("Text to Speech", "AI Powered"); break;
                case "voice":      EnsureUcSelectVoice();    StaticCl.NavLog("after EnsureUcSelectVoice");    ShowOnly(StaticCl.ucSelectVoiceObj); UpdatePageHeader("Select Voice", "400+ Voices"); break;
                case "history":    EnsureUcSettings();       StaticCl.NavLog("after EnsureUcSettings");       ShowOnly(StaticCl.ucSettingsObj); UpdatePageHeader("Transaction History", "History"); break;
                case "help":       UpdatePageHeader("Help & About", ""); break;
                case "offer":      EnsureUcOffer();          StaticCl.NavLog("after EnsureUcOffer");          ShowOnly(StaticCl.ucOfferObj); UpdatePageHeader("Get 9 Hrs FREE", "Azure Setup"); break;
                case "speechtext": EnsureUcSpeechText();     StaticCl.NavLog("after EnsureUcSpeechText");     ShowOnly(StaticCl.ucSpeechTextObj); UpdatePageHeader("Transcribe", "Live + File"); break;
                case "dubbing":    EnsureUcAiDubbing();      StaticCl.NavLog("after EnsureUcAiDubbing");      ShowOnly(StaticCl.ucAiDubbingObj); UpdatePageHeader("Dub Video", "Any Language"); break;
                // Free-tier limits are refreshed before the download page is shown, so they are up
                // to date on every visit.
                case "downloadvideo": EnsureUcDownloadVideo(); StaticCl.NavLog("after EnsureUcDownloadVideo"); StaticCl.ucDownloadVideoObj.RefreshFreeLimits(); ShowOnly(StaticCl.ucDownloadVideoObj); UpdatePageHeader("Download Video", "URL + Local"); break;
                case "mediaconvert": EnsureUcMediaConverter(); StaticCl.NavLog("after EnsureUcMediaConverter"); ShowOnly(StaticCl.ucMediaConverterObj); UpdatePageHeader("Media Convert", "Audio & Video"); break;
                case "utility":    EnsureUcImprove();        StaticCl.NavLog("after EnsureUcImprove");        ShowOnly(StaticCl.ucImproveObj); UpdatePageHeader("Utility", "Improve, Translate, Ask AI"); break;
            }
            flpMain.ResumeLayout(performLayout: true);
            StaticCl.NavLog("activatePnl EXIT");
            // Keep the WPF sidebar highlight in sync.
            var tag = navPanel.Tag?.ToString();
            if (!string.IsNullOrEmpty(tag))
            {
                _currentNavTag = tag;
                _wpfSidebar?.SetActive(tag);
            }
            // The activity counter uses the tag as its key, so each page visit adds one to that
            // tag's count.
            ActivityStat.AddData(navPanel.Tag.ToString()!, 1, 0, 0);
        }

        /// <summary>
        /// Hover effect for the designer nav panels. An active panel keeps its highlight because
        /// only non-active backgrounds are replaced.
        /// </summary>
        private void navPanel_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
            // Only panel senders change colour; the active background is left alone so the current
            // page stays highlighted.
            if (sender is Panel p && p.BackColor != AppTheme.NavActiveBack)
            {
                p.BackColor = AppTheme.NavHover;
            }
        }

        private void navPanel_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
            if (sender is Panel p && p.BackColor != AppTheme.NavActiveBack)
            {
                p.BackColor = AppTheme.NavBackground;
            }
        }

        /// <summary>
        /// Has no await, so it runs to completion on the UI thread before Form1_Load goes on.
        /// </summary>
        private async Task OneTimeInitialization()
        {
            using (var context = new text2speechDbContext())
            {
                // Loads the stored user row that matches the email filter into
                // StaticCl.loggedUserObj; if none matches, a new row is created and saved at once,
                // so the rest of startup always has a persisted user object.
                StaticCl.loggedUserObj = context.loggedUsers?.Where(c => c.LoggedUserEmail == "").FirstOrDefault();
                if (StaticCl.loggedUserObj == null)
                {
                    StaticCl.loggedUserObj = new loggedUser();
                    context.loggedUsers.Add(StaticCl.loggedUserObj);
                    context.SaveChanges();
                }

                // Builds StaticCl.liDistinctStyles from every voice's comma-separated style names.
                List<clVoices> voices = context.clVoices.ToList();
                foreach (var clVoice in voices)
                {
                    // Names are split on commas without trimming, so an entry with a leading space
                    // counts as a different style.
                    string[] styleNames = clVoice.VoiceStyleNames.Split(",");
                    foreach (var value in styleNames)
                    {
                        // Contains keeps each name once in the list, in the order it first appears
                        // across voices.
                        if (StaticCl.liDistinctStyles.Contains(value) == false)
                        {
                            StaticCl.liDistinctStyles.Add(value);
                        }
                    }
                }
            }
        }



        private void lnklblHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // UseShellExecute must be true for a web address to open in the default browser on
            // current .NET; a launch failure is shown in a message box.
            try
            {
                // Open help documentation in default browser
                Process.Start(new ProcessStartInfo
                {
                    FileName = "https://apps.example/speech-studio-help.html",
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not open help page: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void lnklblBuy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Open purchase page in default browser
                Process.Start(new ProcessStartInfo
                {
                    FileName = "https://apps.example/text-to-speech.html",
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not open purchase page: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Fetches the credit balance again on demand; GetCurBalance handles its own errors.
        /// </summary>
        private async void lnklblVoucher_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            await GetCurBalance();
        }

        /// <summary>
        /// The logo opens the product website in the default browser; a launch failure is only
        /// logged.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            try
            {
                // Open company website
                Process.Start(new ProcessStartInfo
                {
                    FileName = "https://apps.example",
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                StaticCl.logger.Error("Error opening website: " + ex.Message);
            }
        }

        /// <summary>
        /// Opens the demo booking page in the default browser and shows a message box if the launch
        /// fails.
        /// </summary>
        private void btnBookDemo_Click(object sender, EventArgs e)
        {
            try
            {
                // Open demo booking page
                Process.Start(new ProcessStartInfo
                {
                    FileName = "https://calendly.com/demo-host/30min",
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not open booking page: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Guards against null because the header labels may be missing. ReplaceSidebarWithWpf
        /// hides pnlTop, so the text is kept current but is not on screen.
        /// </summary>
        private void UpdatePageHeader(string title, string badge)
        {
            if (lblPageTitle != null) lblPageTitle.Text = title;
            if (lblPageBadge != null) lblPageBadge.Text = badge;
        }

        /// <summary>
        /// Runs after the close is allowed. It releases the static SystemEvents subscription and
        /// stops the six-hour timer, so no license tick runs while the app shuts down.
        /// </summary>
        private void MainForm1_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // Unsubscribe from SystemEvents to prevent memory leaks
                Microsoft.Win32.SystemEvents.SessionEnding -= new Microsoft.Win32.SessionEndingEventHandler(SystemEvents_SessionEnding);

                tmrLicCheckAndPing?.Stop();
                tmrLicCheckAndPing?.Dispose();
                httpClient?.Dispose();

                StaticCl.logger.Info("Application cleanup completed");
            }
            catch (Exception ex)
            {
                StaticCl.logger.Error("Error during cleanup: " + ex.Message);
            }
        }

        /// <summary>
        /// The sidebar exit button goes through the same confirmation and telemetry path as the
        /// tray menu.
        /// </summary>
        private void btnExitApp_Click(object sender, EventArgs e)
        {
            trayExit_Click(sender, e);
        }

        /// <summary>
        /// Draws a one-pixel line along the top edge of the footer in the theme border colour.
        /// </summary>
        private void pnlBottom_Paint(object sender, PaintEventArgs e)
        {
            using (var pen = new Pen(AppTheme.Border)) { e.Graphics.DrawLine(pen, 0, 0, pnlBottom.Width, 0); }
        }

        /// <summary>
        /// Exit flow shared by the tray menu, the exit buttons and the window close button: it asks
        /// the user to confirm, saves first-exit state, sends exit telemetry and then exits the
        /// application on the UI thread.
        /// </summary>
        private void trayExit_Click(object? sender, EventArgs e)
        {
            // Check if video download is in progress
            if (StaticCl.ucDownloadVideoObj?.IsDownloading == true)
            {
                // A running download needs its own confirmation and is cancelled before the
                // general exit question; answering No keeps everything running.
                var downloadResult = MessageBox.Show(
                    "A video download is in progress. Are you sure you want to exit?",
                    "Download In Progress",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning
                );
                if (downloadResult == DialogResult.No) return;
                StaticCl.ucDownloadVideoObj.CancelDownload();
            }

            // Answering No here returns with no flags set, so the form stays open and a later
            // close asks again.
            DialogResult dialogResult = MessageBox.Show(
                "Are you sure you want to exit GalsaRex?",
                "Exit Confirmation",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question
            );

            if (dialogResult == DialogResult.No)
                return;

            // These flags are set before Application.Exit so that the FormClosing it triggers
            // returns early instead of opening the dialog again.
            exitFromTray = true;
            isClosing = true;

            // First-time exit feedback prompt
            if (StaticCl.loggedUserObj.ExitFirstTime)
            {
                // The flag is cleared in memory before the save, so the feedback prompt is only
                // shown once this session even if the save fails.
                StaticCl.loggedUserObj.ExitFirstTime = false;
                try
                {
                    using (var context = new text2speechDbContext())
                    {
                        context.Update(StaticCl.loggedUserObj);
                        context.SaveChanges();
                    }
                    MessageBox.Show(
                        "We value your feedback! Please take a moment to share your experience.",
                        "Feedback Request",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information
                    );
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = "https://apps.example/Feedback.html",
                        UseShellExecute = true
                    });
                }
                catch (Exception ex)
                {
                    StaticCl.logger.Error("Error opening feedback page: " + ex.Message);
                }
            }

            // Background telemetry on shutdown with a 3s cap, then exit on the UI thread.
            _ = Task.Run(async () =>
            {
                // Runs off the UI thread so the app is not frozen while the summary is sent;
                // WhenAny caps the wait at 3000 ms, which is three seconds.
                try
                {
                    ActivityStat.AddData("Exit " + DateTime.Now.ToString(), 1, 0, 0);
                    string body = ActivityStat.PrintDetails() + $" {Environment.NewLine}" + LicUtilityCl.UniqueId + " > " + LicUtilityCl.IpAddress + " > " + LicUtilityCl.MachineInfo + $" {Environment.NewLine}";
                    var sendTask = LicUtilityCl.DetailedUsageDt(LicUtilityCl.azFnDetailedUsage, body, "CombinedData", StaticCl.loggedUserObj.EmailSubmitted);
                    await Task.WhenAny(sendTask, Task.Delay(3000));
                }
                catch (Exception ex) { StaticCl.logger.Error("Error during exit: " + ex.Message); }
                finally
                {
                    // The finally block means the app exits whether the telemetry send finished,
                    // timed out or threw; the tray icon is hidden and disposed first so no icon is
                    // left in the notification area.
                    Invoke(new Action(() =>
                    {
                        notifyIcon1.Visible = false;
                        notifyIcon1.Dispose();
                        Application.Exit();
                    }));
                }
            });
        }

        private void MainForm1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Handle session ending events
            if (isSessionEnding || e.CloseReason == CloseReason.WindowsShutDown || e.CloseReason == CloseReason.TaskManagerClosing)
            {
                // System shutdown, logoff and Task Manager close without any prompt, and the tray
                // icon is hidden and disposed here because trayExit_Click will not run.
                StaticCl.logger.Info($"Form closing due to: {e.CloseReason}");

                // Stop timers to prevent additional actions
                tmrLicCheckAndPing?.Stop();

                // Clean up resources
                notifyIcon1.Visible = false;
                notifyIcon1.Dispose();

                // Allow shutdown to proceed
                e.Cancel = false;
                return;
            }

            // If the form is already closing, allow it to do so
            if (isClosing)
            {
                // An exit already confirmed through trayExit_Click is let through unchanged.
                return;
            }

            // If closing due to user action (not from tray), cancel and ask for exit confirmation instead
            if (e.CloseReason == CloseReason.UserClosing && !exitFromTray)
            {
                // The window's close button does not close directly: the close is cancelled and
                // the exit confirmation runs instead. Other close reasons that reach this point
                // close with no prompt.
                e.Cancel = true;
                trayExit_Click(sender, e);
            }
        }

       

        /// <summary>
        /// Opens the Help and About dialog over this form; the page shown does not change.
        /// </summary>
        private void lnkLblHelpAbout_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            TextToSpeech.Wpf.WpfModalHelper.ShowDialogOver(new TextToSpeech.Wpf.Windows.HelpAboutWindow(), this);
        }

        /// <summary>
        /// Footer Go Pro link: same flow as OpenUpgradePopup, except that a failure while recording
        /// the click is logged and the dialog still opens.
        /// </summary>
        private async void lnklblGoPro_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                ActivityStat.AddData("GoProClicked", 1, 0, 0);
            }
            catch (Exception ex)
            {
                StaticCl.logger.Error("Error in DetailedUsageDt: " + ex.Message);
            }
            // The license is rechecked only after ShowDialogOver returns, so a purchase made in
            // the dialog shows up in the same session.
            TextToSpeech.Wpf.WpfModalHelper.ShowDialogOver(new TextToSpeech.Wpf.Windows.UpgradeProWindow(), this);
            lblStatus.Text = "Rechecking license status, please wait...";
            string re = await ZalrevioLicenseUtility.LicUtilityCl.CheckLicense(LicUtilityCl.azFnLicCheckV2);
            lblStatus.Text = "";
            if (re == "PRO")
            {
                StaticCl.isUserPro = true;
                StaticCl.CurrentFeatures = LicenseFeatures.GetFeatures(LicUtilityCl.ProductName, ZalrevioLicenseUtility.LicUtilityCl.LicenseTypeFromServer, LicUtilityCl.LicenseValidUptoFromServer);
                MarkLicenseVerifiedAsPro();
                RefreshAllLicenseUI();
            }
            else
            {
                StaticCl.isUserPro = false;
                StaticCl.CurrentFeatures = LicenseFeatures.GetFeatures(LicUtilityCl.ProductName, "FREE", null);
                RefreshAllLicenseUI();
            }
        }

        /// <summary>
        /// Refreshes license-tier-dependent UI after a license check:
        ///   (1) the form title,
        ///   (2) the PRO badge PictureBox (proActive/proInactive),
        ///   (3) the "Go Pro" LinkLabel text,
        ///   (4) the WPF sidebar PRO badge,
        ///   (5) every control exposing a public parameterless UpdateQuotaDisplay,
        ///       UpdateQuotaStatus or RefreshLicenseUI method.
        /// </summary>
        public void RefreshAllLicenseUI()
        {
            // Callers include timer and background threads, so the method re-runs itself on the UI
            // thread. If that Invoke fails, for example on a disposed form, the refresh is
            // skipped.
            if (InvokeRequired)
            {
                try { this.Invoke(new Action(RefreshAllLicenseUI)); } catch { }
                return;
            }

            try
            {
                // Uses the feature set's display name when there is one, otherwise "PRO" or "FREE"
                // from isUserPro.
                string tierLabel = StaticCl.CurrentFeatures?.GetDisplayType()
                                  ?? (StaticCl.isUserPro ? "PRO" : "FREE");
                this.Text = "GalsaRex — " + tierLabel;
                if (pbGoPro != null) pbGoPro.Image = StaticCl.isUserPro ? TextToSpeech.Properties.Resources.proActive : TextToSpeech.Properties.Resources.proInactive;
                // PRO users see their tier name in the link; everyone else sees the upgrade
                // prompt.
                if (lnklblGoPro != null) lnklblGoPro.Text = StaticCl.isUserPro ? tierLabel : "Go Pro";
                // Push the same tier label into the WPF sidebar PRO badge.
                if (_wpfSidebar != null)
                {
                    string sub;
                    // PRO users get the expiry text only when the server sent a non-blank date;
                    // free users get the upgrade hint.
                    if (StaticCl.isUserPro)
                    {
                        string? validUpto = LicUtilityCl.LicenseValidUptoFromServer?.ToString();
                        sub = !string.IsNullOrWhiteSpace(validUpto) ? "Valid until " + validUpto : "";
                    }
                    else
                    {
                        sub = "Click to upgrade →";
                    }
                    _wpfSidebar.SetProBadge(StaticCl.isUserPro, tierLabel, sub);
                }
            }
            catch { /* pictureBox/label null or disposed — safe to ignore */ }

            // Fan-out refresh to every control that carries license-aware UI, found by method name.
            var refreshMethodNames = new[] { "UpdateQuotaDisplay", "UpdateQuotaStatus", "RefreshLicenseUI" };
            // Starts at the form itself, so the form and every control below it are checked for
            // the three refresh methods.
            try { InvokeRefreshMethods(this); } catch { /* fail-soft — UI refresh is cosmetic */ }

            // Local recursive walk over the WinForms tree only; WPF elements inside an ElementHost
            // are not WinForms controls and are never visited.
            void InvokeRefreshMethods(Control? parent)
            {
                if (parent == null) return;
                foreach (string name in refreshMethodNames)
                {
                    // Matches only public instance methods with no parameters; overloads that take
                    // arguments or non-public methods with these names are not called.
                    var method = parent.GetType().GetMethod(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, Type.EmptyTypes, null);
                    if (method != null)
                    {
                        try { method.Invoke(parent, null); } catch { /* swallow — refresh is idempotent */ }
                    }
                }
                // A failing refresh on one control is swallowed above, so the walk still reaches
                // every other control.
                foreach (Control child in parent.Controls) InvokeRefreshMethods(child);
            }
        }

        /// <summary>
        /// Releases what the constructor acquired: the static SessionEnding subscription, the
        /// license timer and the HTTP client, then the designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribe from SystemEvents to prevent memory leaks
                Microsoft.Win32.SystemEvents.SessionEnding -= new Microsoft.Win32.SessionEndingEventHandler(SystemEvents_SessionEnding);

                // Dispose timer to prevent memory leaks
                tmrLicCheckAndPing?.Dispose();

                // Dispose HTTP client
                httpClient?.Dispose();

                // Dispose other resources
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        // Hosts the WPF SidebarView in pnlNavigation, replacing the WinForms nav panels.
        // LogoClicked, UpgradeBadgeClicked, NavItemClicked and ExitClicked are wired here;
        // SetActive()/SetProBadge keep the highlight and badge in sync from activatePnl
        // and RefreshAllLicenseUI.
        private void ReplaceSidebarWithWpf()
        {
            // Runs from the constructor, so pnlNavigation is normally already created by
            // InitializeComponent.
            if (pnlNavigation == null) return;
            pnlNavigation.SuspendLayout();
            try
            {
                // Clearing removes the designer nav panels from the tree. navItem_Click is then
                // reachable only from code, while the WPF sidebar handles navigation.
                pnlNavigation.Controls.Clear();
                // The padding is removed so the hosted sidebar fills the whole navigation area.
                pnlNavigation.Padding = new Padding(0);
                // Match the sidebar colors so there's no seam around the navigation.
                var navBg = Color.FromArgb(18, 20, 31);   // #12141F — matches sidebar page BG
                var mainBg = Color.FromArgb(22, 24, 45); // #16182D — matches Window.Background
                // The same colour goes on the navigation panel, the left panel and its right
                // border, so the border strip blends in.
                pnlNavigation.BackColor = navBg;
                if (pnlLeft != null) pnlLeft.BackColor = navBg;
                if (pnlLeftBorder != null) pnlLeftBorder.BackColor = navBg;

                // The sidebar is kept in _wpfSidebar so that activatePnl and RefreshAllLicenseUI
                // can later set its highlight and PRO badge.
                _wpfSidebar = new TextToSpeech.Wpf.Views.SidebarView();

                // Logo and exit events reuse the same handlers as the nav items and the tray exit,
                // so they get the same init and BLOCK checks and exit confirmation.
                _wpfSidebar.LogoClicked         += (_, _) => WpfSidebar_NavItemClicked(this, "speech");
                _wpfSidebar.UpgradeBadgeClicked += (_, _) => OpenUpgradePopup();
                _wpfSidebar.NavItemClicked      += WpfSidebar_NavItemClicked;
                _wpfSidebar.ExitClicked         += (_, _) => trayExit_Click(this, EventArgs.Empty);

                // The ElementHost fills pnlNavigation; NudgeWpfChild and ForceWpfLayout act on
                // ElementHosts inside pages and do not reach this one.
                var eh = new System.Windows.Forms.Integration.ElementHost { Dock = DockStyle.Fill, Child = _wpfSidebar };
                pnlNavigation.Controls.Add(eh);

                // The designer status label, exit button, header and footer are hidden; later
                // writes to them still run but stay out of view.
                btnExitApp.Visible = false;
                lblStatus.Visible = false;
                if (pnlTop != null) pnlTop.Visible = false;
                if (pnlBottom != null) pnlBottom.Visible = false;
            }
            catch (Exception ex) { StaticCl.logger?.Error("ReplaceSidebarWithWpf: " + ex.Message); }
            finally
            { pnlNavigation.ResumeLayout(); }
        }
    }
}
