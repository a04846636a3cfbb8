using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using TextToSpeech.Wpf.Views;

namespace TextToSpeech
{
    /// <summary>
    /// WinForms UserControl that hosts the extracted SelectVoiceView WPF UserControl via ElementHost.
    /// </summary>
    public partial class ucSelectVoiceNew : UserControl
    {
        /// <summary>
        /// The hosted WPF view that renders the voice list and keeps its own copy of the filters.
        /// </summary>
        private readonly SelectVoiceView _wpfView;

        /// <summary>
        /// Callers edit this freely; the view sees the changes only after NotifyFiltersChanged
        /// copies them across.
        /// </summary>
        public Dictionary<string, HashSet<string>> ActiveFilters { get; } =
            new Dictionary<string, HashSet<string>>();

        public ucSelectVoiceNew()
        {
            InitializeComponent();

            _wpfView = new SelectVoiceView();
            Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = _wpfView });
        }

        /// <summary>
        /// Passes the updated filter state to the WPF view and tells it to reload.
        /// </summary>
        public async void NotifyFiltersChanged()
        {
            // Clear first so categories removed here also disappear from the view, and copy each
            // set so later edits stay local until the next notify.
            _wpfView.ActiveFilters.Clear();
            foreach (var kvp in ActiveFilters)
                _wpfView.ActiveFilters[kvp.Key] = new HashSet<string>(kvp.Value);
            _wpfView.OnFiltersChangedFromDialog();
            await System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
