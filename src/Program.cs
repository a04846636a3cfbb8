/*
 * Entry point that starts a single-instance desktop app and hosts its main WPF window, plus two
 * WinForms panels that draw a rounded border. Main handles a "--track-uninstall" argument first
 * and exits, so none of the later setup runs in that case. Otherwise it sets up logging and
 * library licenses, then claims the named mutex. It then prepares the database through a chain of
 * failure-tolerant schema statements and applies the saved UI culture. Finally it runs the WPF
 * application until something calls Shutdown explicitly.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;
using System.Threading;
using System.Xml.Linq;
using ZalrevioLicenseUtility;
using ZalrevioModel;
using Microsoft.EntityFrameworkCore;
using Microsoft.Win32;
using NLog;
using SautinSoft;
using static System.Net.Mime.MediaTypeNames;
using static System.Windows.Forms.LinkLabel;
using Application = System.Windows.Forms.Application;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Drawing.Color;
using File = System.IO.File;
using Path = System.IO.Path;
using PictureBox = System.Windows.Forms.PictureBox;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using Timer = System.Windows.Forms.Timer;

namespace TextToSpeech
{
    internal class ObfuscateCl
    {
        #region --Constructor-- 

        public ObfuscateCl()
        {

        }

        #endregion


    }

    static class Program
    {
        #region --Single instance mutex--
        /// <summary>
        /// Created with initial ownership, so the first process to create this name already holds
        /// it on its main thread and Main's zero-timeout WaitOne succeeds there. A second process
        /// does not get ownership, and its wait fails.
        /// </summary>
        private static Mutex mutex = new Mutex(true, ((MagicString)33).ToString());
        #endregion

        #region --Win32 imports--
        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Win32 ShowWindow command that restores a minimized or maximized window to its normal
        /// size and position.
        /// </summary>
        private const int SW_RESTORE = 9;

        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        #endregion

        #region --One-time schema upgrades--

        /// <summary>
        /// True when the EF migration is already recorded in __EFMigrationsHistory.
        /// </summary>
        static bool IsMigrationApplied(text2speechDbContext context, string migrationId)
        {
            // Reads the ids recorded in the migrations history table; the match below is an exact,
            // case-sensitive string comparison.
            var applied = context.Database.GetAppliedMigrations();
            return applied.Contains(migrationId);
        }

        /// <summary>
        /// Runs one schema statement on its own context; a failure (e.g. the column already exists) is only logged.
        /// </summary>
        static void TryRunSchemaUpdate(string label, string sql)
        {
            try
            {
                // Each statement gets its own short-lived context, so one failed statement cannot
                // affect the next.
                using (var context = new text2speechDbContext())
                {
                    context.Database.ExecuteSqlRaw(sql);
                }
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Warn("Schema update (" + label + "): " + ex.Message);
            }
        }

        #endregion

        #region --Startup Functions--
        #region --Main--

        [STAThread]
        static void Main(string[] args)
        {
            // Installer uninstall-feedback probe: handle it before NLog, the license setup or any database.
            if (args.Length > 0 && args[0] == "--track-uninstall")
            {
                // The call's result is not awaited; the fixed sleep below is all that keeps the
                // process alive while it runs.
                LicUtilityCl.TrackUninstallAsync(((MagicString)33).ToString(), AppPaths.InstallRoot);
                Thread.Sleep(3000); // let the tracking request leave the box before we exit
                return;
            }

            // Set only after the single-instance check passes, so finally never releases a mutex
            // this process does not hold. ReleaseMutex from a non-owner throws.
            var ownsMutex = false;
            try
            {
                // Assigned before anything else in the try block because every later step logs
                // through it.
                StaticCl.logger = LogManager.GetCurrentClassLogger();

                PdfFocus.SetLicense("YOUR_PDFFOCUS_LICENSE_KEY");
                Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

                StaticCl.logger.Info("Application started");

                // Single-instance guard: bring the running instance to the front and exit.
                if (!mutex.WaitOne(TimeSpan.Zero, true))
                {
                    var current = Process.GetCurrentProcess();
                    // Scans processes with the same name and skips this one. It acts on the first
                    // other instance found, then breaks whether or not that instance had a window
                    // handle.
                    foreach (var process in Process.GetProcessesByName(current.ProcessName))
                    {
                        if (process.Id == current.Id)
                        {
                            continue;
                        }

                        var handle = process.MainWindowHandle;
                        // The handle is zero when the other process has no main window, for
                        // example while it is still starting.
                        if (handle != IntPtr.Zero)
                        {
                            StaticCl.logger.Info("One more instance found, bringing it to forefront");
                            ShowWindow(handle, SW_RESTORE);
                            SetForegroundWindow(handle);
                        }
                        break;
                    }

                    StaticCl.logger.Info("One More instance found running, exiting");
                    return;
                }
                ownsMutex = true;

                // Applies the WinForms startup defaults before any WinForms UI is used, such as
                // the error MessageBox below.
                ApplicationConfiguration.Initialize();

                try
                {
                    using (var context = new text2speechDbContext())
                    {
                        // Creates the database and its tables from the model only when no database
                        // exists. A failure is logged and startup continues.
                        context.Database.EnsureCreated();
                    }
                }
                catch (Exception ex)
                {
                    StaticCl.logger.Error("EnsureCreated failed: " + ex.Message);
                }

                // Runs after EnsureCreated. Once a column exists, its ALTER throws and is merely
                // logged, so these lines repeat harmlessly on every start. NOT NULL columns need a
                // DEFAULT so existing rows receive 0 or 1.
                TryRunSchemaUpdate("VideoDownloadCount", "ALTER TABLE loggedUsers ADD COLUMN VideoDownloadCount INTEGER NOT NULL DEFAULT 0");
                TryRunSchemaUpdate("ShowFeatureTour", "ALTER TABLE loggedUsers ADD COLUMN ShowFeatureTour INTEGER NOT NULL DEFAULT 1");
                TryRunSchemaUpdate("LicenseKeyLastVerifiedAndFoundPro", "ALTER TABLE loggedUsers ADD COLUMN LicenseKeyLastVerifiedAndFoundPro TEXT");
                TryRunSchemaUpdate("UiLanguage", "ALTER TABLE loggedUsers ADD COLUMN UiLanguage TEXT");
                TryRunSchemaUpdate("LicenseLastValidatedAt", "ALTER TABLE loggedUsers ADD COLUMN LicenseLastValidatedAt TEXT");
                TryRunSchemaUpdate("LastKnownLicenseType", "ALTER TABLE loggedUsers ADD COLUMN LastKnownLicenseType TEXT");
                TryRunSchemaUpdate("BalanceSheets.DurationSeconds", "ALTER TABLE BalanceSheets ADD COLUMN DurationSeconds REAL");
                // IF NOT EXISTS makes this index statement succeed on every run rather than fail
                // after the first.
                TryRunSchemaUpdate("IX_BalanceSheets_CreateTs", "CREATE INDEX IF NOT EXISTS IX_BalanceSheets_CreateTs ON BalanceSheets(CreateTs)");

                try
                {
                    string savedLanguage = null;
                    using (var context = new text2speechDbContext())
                    {
                        // Null when the table has no rows or the column is empty;
                        // ResolveStartupCulture then receives null.
                        savedLanguage = context.loggedUsers.FirstOrDefault()?.UiLanguage;
                    }

                    var culture = TextToSpeech.Wpf.Localization.LocalizationManager.ResolveStartupCulture(savedLanguage);
                    // Set before WpfHost.Initialize and window creation so the window is built
                    // under this culture. If anything here throws, the culture stays unchanged.
                    TextToSpeech.Wpf.Localization.LocalizationManager.Culture = culture;
                    StaticCl.logger?.Info($"UI language: {culture.Name} (saved='{savedLanguage}')");
                }
                catch (Exception ex)
                {
                    StaticCl.logger?.Warn("UI language resolve failed: " + ex.Message);
                }

                TextToSpeech.Wpf.WpfHost.Initialize();
                StaticCl.logger.Info("Starting MainWindow (WPF shell)");

                // Read right after WpfHost.Initialize, which must leave an Application instance in
                // place; if it is null, the next line throws into the outer catch.
                System.Windows.Application myApp = System.Windows.Application.Current;
                // Closing the main window does not end Run; Run returns only once Shutdown is
                // called.
                myApp.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
                var myWindow = new TextToSpeech.Wpf.MainWindow();
                myApp.MainWindow = myWindow;
                myWindow.Show();
                myApp.Run();
                StaticCl.logger.Info("MainWindow closed");
            }
            catch (Exception ex)
            {
                // Logs the full exception and its first inner exception, then shows the same text
                // to the user.
                StaticCl.logger.Error("Error occurred " + ex.ToString());
                if (ex.InnerException != null)
                {
                    StaticCl.logger.Error("Inner exception " + ex.InnerException.ToString());
                }
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
            finally
            {
                StaticCl.logger.Info("calling releaseMutex");
                if (ownsMutex)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Panel that paints its background and a rounded border inside its own client area.
    /// </summary>
    public class RoundedPanel : Panel
    {
        #region --Attributes--

        private Color borderColor = AppTheme.Border;
        private int borderWidth = 1;
        private int cornerRadius = 12;

        #endregion

        #region --Constructor--

        public RoundedPanel()
        {
            // Paints into an off-screen buffer first, so the Clear-then-draw sequence is not seen
            // as flicker.
            this.DoubleBuffered = true; // Prevent flickering
        }

        #endregion

        #region --Paint--

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Fills the whole client area with BackColor, covering whatever base.OnPaint drew.
            e.Graphics.Clear(this.BackColor);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            // Shrinks the rectangle so the pen stays inside the control. A 200x100 panel with
            // width 1 gives a 198x98 rectangle at (0,0), and its right edge, 198, falls within
            // pixels 0..199.
            int width = this.Width - borderWidth - 1;
            int height = this.Height - borderWidth - 1;

            using (GraphicsPath path = new GraphicsPath())
            {
                Rectangle bounds = new Rectangle(borderWidth / 2, borderWidth / 2, width, height);

                // Create smooth rounded corners
                path.AddArc(bounds.X, bounds.Y, cornerRadius, cornerRadius, 180, 90);
                // cornerRadius is the side of each arc's bounding square, so each corner is a
                // 12-pixel-diameter quarter circle. The arcs run clockwise from top-left at 180,
                // 270, 0 and 90 degrees, each sweeping 90 degrees.
                path.AddArc(bounds.Right - cornerRadius, bounds.Y, cornerRadius, cornerRadius, 270, 90);
                path.AddArc(bounds.Right - cornerRadius, bounds.Bottom - cornerRadius, cornerRadius, cornerRadius, 0, 90);
                path.AddArc(bounds.X, bounds.Bottom - cornerRadius, cornerRadius, cornerRadius, 90, 90);
                path.CloseFigure();

                using (Pen borderPen = new Pen(borderColor, borderWidth))
                {
                    e.Graphics.DrawPath(borderPen, path);
                }
            }
        }
        #endregion
    }

    public class RoundedFlowlayoutPanel : FlowLayoutPanel
    {
        #region --Attributes--
        private Color borderColor = AppTheme.Border;
        private int borderWidth = 1;
        private int cornerRadius = 12;
        #endregion

        #region --Constructor--

        public RoundedFlowlayoutPanel()
        {
            this.DoubleBuffered = true; // Prevent flickering
        }

        #endregion

        #region --OnPaint--

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            using (GraphicsPath path = new GraphicsPath())
            {
                // Unlike RoundedPanel, no extra pixel is subtracted: a 200-wide panel gives width
                // 199 and right edge 199, the last pixel column. No Clear is done, so the base
                // painting stays under the border.
                Rectangle bounds = new Rectangle(borderWidth / 2, borderWidth / 2, this.Width - borderWidth, this.Height - borderWidth);

                // Create smooth rounded corners
                path.AddArc(bounds.X, bounds.Y, cornerRadius, cornerRadius, 180, 90);
                path.AddArc(bounds.Right - cornerRadius, bounds.Y, cornerRadius, cornerRadius, 270, 90);
                path.AddArc(bounds.Right - cornerRadius, bounds.Bottom - cornerRadius, cornerRadius, cornerRadius, 0, 90);
                path.AddArc(bounds.X, bounds.Bottom - cornerRadius, cornerRadius, cornerRadius, 90, 90);
                path.CloseFigure();

                using (Pen borderPen = new Pen(borderColor, borderWidth))
                {
                    // Anti-aliasing is set just before drawing the path, which is the only thing
                    // drawn on this Graphics in this method.
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    e.Graphics.DrawPath(borderPen, path);
                }
            }
        }

        #endregion
    }
}
