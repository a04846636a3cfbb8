/*
 * Hosts a WPF DownloadVideoView in this WinForms control and passes its download state,
 * cancellation and free-limit refresh through to WinForms callers.
 */
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using TextToSpeech.Wpf.Views;

namespace TextToSpeech
{
    public partial class ucDownloadVideo : UserControl
    {
        /// <summary>
        /// Held so the pass-through members below can reach the hosted view.
        /// </summary>
        private readonly DownloadVideoView _wpfView;

        public ucDownloadVideo()
        {
            InitializeComponent();
            _wpfView = new DownloadVideoView();
            Controls.Add(new ElementHost
            {
                Dock = DockStyle.Fill,
                Child = _wpfView
            });
        }

        public bool IsDownloading => _wpfView.IsDownloading;

        public void CancelDownload() => _wpfView.CancelDownload();

        public void RefreshFreeLimits() => _wpfView.RefreshFreeLimits();
    }
}
