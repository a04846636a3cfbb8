using System.Windows.Interop;
using WinForms = System.Windows.Forms;

namespace TextToSpeech.Wpf;

/// <summary>
/// Shows a WPF modal dialog owned by a WinForms window and gives focus back
/// to that window after the dialog closes.
/// </summary>
public static class WpfModalHelper
{
    public static bool? ShowDialogOver(
        System.Windows.Window wpfWindow,
        WinForms.IWin32Window? winFormsParent)
    {
        if (wpfWindow == null) return null;

        // 1. Make the WinForms window the owner of the WPF window.
        if (winFormsParent != null)
        {
            // Setting the native owner handle keeps the WPF dialog above the WinForms window and
            // minimizes it together with that window.
            var interop = new WindowInteropHelper(wpfWindow);
            interop.Owner = winFormsParent.Handle;
        }

        // 2. Show WPF modal (blocks until dialog closes).
        bool? result = wpfWindow.ShowDialog();

        // 3. Reclaim focus for the main WinForms window.
        try
        {
            // Focus is only restored for a live Form. Other IWin32Window parents, or none, just
            // get the dialog result back.
            if (winFormsParent is WinForms.Form wf &&
                !wf.IsDisposed && wf.IsHandleCreated)
            {
                wf.BringToFront();
                wf.Activate();
                wf.Focus();
                wf.Invalidate(true);
                wf.Update();
            }
        }
        catch { /* main window may have been closed/disposed — ignore */ }

        return result;
    }
}
