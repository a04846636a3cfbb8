using System.Windows;
using System.Windows.Interop;
using WinForms = System.Windows.Forms;

namespace TextToSpeech.Wpf;

/// <summary>
/// The WPF main window that Program.Main shows. It hosts the WinForms shell MainForm1, which holds
/// the start-up, navigation, licence and exit logic, so all of that runs as MainForm1 has it.
/// The WPF Application runs with OnExplicitShutdown; this window ends it once MainForm1 has closed.
/// </summary>
public partial class MainWindow : Window
{
    #region --Attributes--

    private const int WM_SYSCOMMAND = 0x0112;
    private const int SC_CLOSE = 0xF060;

    private readonly MainForm1 _shell;
    // Set once MainForm1 has closed; from then on closing the window is left to WPF.
    private bool _shellClosed;

    #endregion

    #region --Constructor--

    /// <summary>
    /// Builds MainForm1 as a borderless child form that fills the window. It is shown in
    /// Window_Loaded, which raises its Load event (Form1_Load).
    /// </summary>
    public MainWindow()
    {
        InitializeComponent();

        _shell = new MainForm1
        {
            // A form can only be placed in a host once it is no longer top level.
            TopLevel = false,
            FormBorderStyle = WinForms.FormBorderStyle.None,
            Dock = WinForms.DockStyle.Fill
        };
        // MainForm1 keeps its title up to date (RefreshAllLicenseUI shows the licence tier).
        Title = _shell.Text;
        _shell.TextChanged += (_, _) => Title = _shell.Text;
        _shell.FormClosed += Shell_FormClosed;
        ShellHost.Child = _shell;
    }

    #endregion

    #region --Licence UI--

    /// <summary>
    /// Refreshes everything that shows the licence tier; hands on to MainForm1, which marshals
    /// itself to the UI thread.
    /// </summary>
    public void RefreshAllLicenseUI()
    {
        if (!_shellClosed) _shell.RefreshAllLicenseUI();
    }

    #endregion

    #region --Window events--

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        _shell.Show();
        _shell.VisibleChanged += Shell_VisibleChanged;
    }

    /// <summary>
    /// The window follows the shell's visibility: the tray's "Minimize to Tray" hides MainForm1, and
    /// its items that show it again (ShowAndMaximize) show and activate the window with it.
    /// </summary>
    private void Shell_VisibleChanged(object? sender, EventArgs e)
    {
        if (_shell.Visible)
        {
            Show();
            Activate();
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// A close that reaches the window without SC_CLOSE (a plain WM_CLOSE) closes the window but not
    /// MainForm1; the application is then ended here, since nothing else would call Shutdown.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
        base.OnClosed(e);
        _shell.VisibleChanged -= Shell_VisibleChanged;
        if (!_shellClosed) System.Windows.Application.Current?.Shutdown();
    }

    protected override void OnSourceInitialized(EventArgs e)
    {
        base.OnSourceInitialized(e);
        HwndSource.FromHwnd(new WindowInteropHelper(this).Handle)?.AddHook(WndProc);
    }

    /// <summary>
    /// A user close of the window (title-bar button, Alt+F4, taskbar) arrives as SC_CLOSE. It is
    /// turned into a user close of MainForm1, whose FormClosing cancels it and asks for
    /// confirmation; its exit path then closes the form, and Shell_FormClosed ends the app.
    /// Application.Shutdown (for example from AccessBlockedWindow) closes the window without
    /// SC_CLOSE, so it is not asked again.
    /// </summary>
    private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        // The low four bits of the command are used by Windows itself and are masked off.
        if (msg == WM_SYSCOMMAND && ((long)wParam & 0xFFF0) == SC_CLOSE && !_shellClosed)
        {
            handled = true;
            _shell.Close();
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// MainForm1 has closed (its exit path ends in Application.Exit, or Windows is shutting down):
    /// end the WPF Application so Program.Main returns from Run.
    /// </summary>
    private void Shell_FormClosed(object? sender, WinForms.FormClosedEventArgs e)
    {
        _shellClosed = true;
        System.Windows.Application.Current?.Shutdown();
    }

    #endregion
}
