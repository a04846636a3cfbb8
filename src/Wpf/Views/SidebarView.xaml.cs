using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TextToSpeech.Wpf.Views
{
    /// <summary>
    /// The dark navigation sidebar MainForm1 hosts in an ElementHost (ReplaceSidebarWithWpf).
    /// It only reports clicks; MainForm1 decides where to go and sets the highlight and the PRO
    /// badge back through SetActive and SetProBadge.
    /// </summary>
    public partial class SidebarView : UserControl
    {
        #region --Events--

        /// <summary>The logo was clicked.</summary>
        public event EventHandler? LogoClicked;

        /// <summary>The PRO badge was clicked.</summary>
        public event EventHandler? UpgradeBadgeClicked;

        /// <summary>A navigation item was clicked; the argument is its page tag.</summary>
        public event EventHandler<string>? NavItemClicked;

        /// <summary>Exit was clicked.</summary>
        public event EventHandler? ExitClicked;

        #endregion

        #region --Constructor--

        public SidebarView()
        {
            InitializeComponent();
        }

        #endregion

        #region --Highlight and badge--

        /// <summary>
        /// Highlights the item whose tag is <paramref name="tag"/> and clears every other one; an
        /// unknown tag leaves no item highlighted.
        /// </summary>
        public void SetActive(string tag)
        {
            var active = (Style)FindResource("NavItemActive");
            var normal = (Style)FindResource("NavItem");
            foreach (var btn in PnlNavItems.Children.OfType<Button>())
            {
                btn.Style = string.Equals(btn.Tag as string, tag, StringComparison.Ordinal) ? active : normal;
            }
        }

        /// <summary>
        /// Shows the licence tier on the badge: the tier label for a PRO user, "Go Pro" otherwise,
        /// with <paramref name="subText"/> underneath (hidden when empty).
        /// </summary>
        public void SetProBadge(bool isPro, string tierLabel, string subText)
        {
            LblProTier.Text = isPro ? tierLabel : "Go Pro";
            LblProSub.Text = subText ?? "";
            LblProSub.Visibility = string.IsNullOrWhiteSpace(subText) ? Visibility.Collapsed : Visibility.Visible;
            BdProBadge.Background = new SolidColorBrush(isPro
                ? Color.FromRgb(0x22, 0xC5, 0x5E)
                : Color.FromRgb(0xF5, 0x9E, 0x0B));
        }

        #endregion

        #region --Click handlers--

        private void BtnLogo_Click(object sender, RoutedEventArgs e) => LogoClicked?.Invoke(this, EventArgs.Empty);

        private void BtnProBadge_Click(object sender, RoutedEventArgs e) => UpgradeBadgeClicked?.Invoke(this, EventArgs.Empty);

        private void BtnExit_Click(object sender, RoutedEventArgs e) => ExitClicked?.Invoke(this, EventArgs.Empty);

        private void NavItem_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button { Tag: string tag }) NavItemClicked?.Invoke(this, tag);
        }

        #endregion
    }
}
