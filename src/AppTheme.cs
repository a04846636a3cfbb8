/*
 * Holds the app's WinForms look in one place: shared colors, fonts and layout constants, and
 * static Style* helpers that copy them onto whatever control a caller passes in. Each helper only
 * assigns properties on the given control, so calling it again reapplies the same look, and any
 * property the caller sets later wins. ApplyTheme walks a control tree and swaps font families.
 * SetDoubleBuffered and the SuspendDrawing/ResumeDrawing pair reduce repaint flicker during bulk
 * updates. Context menus get their look from AppToolStripRenderer, which draws borders, separators
 * and item backgrounds itself and takes its remaining colors from AppColorTable.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;

namespace TextToSpeech
{
    public static class AppTheme
    {
        // ── Colors ──────────────────────────────────────────────
        public static readonly Color Primary = Color.FromArgb(79, 110, 247);
        public static readonly Color PrimaryDark = Color.FromArgb(59, 82, 217);
        /// <summary>
        /// PrimaryLight, NavActiveBack and GridSelection hold the same value, and so do Primary and
        /// NavActiveFore, yet they are separate fields, so changing one does not change the others.
        /// </summary>
        public static readonly Color PrimaryLight = Color.FromArgb(238, 241, 253);
        public static readonly Color Purple = Color.FromArgb(123, 79, 216);
        public static readonly Color Accent = Color.FromArgb(245, 158, 11);
        public static readonly Color AccentDark = Color.FromArgb(217, 119, 6);
        public static readonly Color Success = Color.FromArgb(34, 197, 94);
        public static readonly Color SuccessLight = Color.FromArgb(240, 253, 244);
        public static readonly Color Error = Color.FromArgb(239, 68, 68);
        public static readonly Color ErrorLight = Color.FromArgb(254, 242, 242);
        public static readonly Color Warning = Color.FromArgb(217, 119, 6);
        public static readonly Color Background = Color.FromArgb(247, 248, 252);
        public static readonly Color Surface = Color.White;
        public static readonly Color SurfaceAlt = Color.FromArgb(250, 251, 253);
        public static readonly Color NavBackground = Color.White;
        public static readonly Color NavHover = Color.FromArgb(244, 245, 250);
        public static readonly Color NavActiveBack = Color.FromArgb(238, 241, 253);
        public static readonly Color NavActiveFore = Color.FromArgb(79, 110, 247);
        public static readonly Color NavInactiveFore = Color.FromArgb(107, 114, 128);
        public static readonly Color NavSectionFore = Color.FromArgb(176, 182, 200);
        public static readonly Color Border = Color.FromArgb(226, 229, 239);
        public static readonly Color BorderLight = Color.FromArgb(240, 241, 246);
        public static readonly Color BorderFocus = Color.FromArgb(165, 180, 252);
        public static readonly Color TextPrimary = Color.FromArgb(26, 29, 46);
        public static readonly Color TextSecondary = Color.FromArgb(139, 144, 168);
        public static readonly Color TextMuted = Color.FromArgb(176, 182, 200);
        public static readonly Color TextOnPrimary = Color.White;
        public static readonly Color TextOnDark = Color.White;
        public static readonly Color HeaderDark = Color.FromArgb(18, 20, 31);
        public static readonly Color HeaderGradEnd = Color.FromArgb(40, 45, 70);
        public static readonly Color GridHeaderBack = Color.FromArgb(250, 251, 253);
        public static readonly Color GridHeaderText = Color.FromArgb(139, 144, 168);
        public static readonly Color GridAltRow = Color.FromArgb(247, 248, 252);
        public static readonly Color GridSelection = Color.FromArgb(238, 241, 253);
        public static readonly Color GridCellBorder = Color.FromArgb(240, 241, 246);

        // ── Fonts ───────────────────────────────────────────────
        public static readonly Font FontBody = new Font("Segoe UI", 9F);
        /// <summary>
        /// Each font is created once, and that same instance goes to every control styled with it,
        /// so disposing it would affect all of those controls.
        /// </summary>
        public static readonly Font FontBodyBold = new Font("Segoe UI", 9F, FontStyle.Bold);
        public static readonly Font FontSubheading = new Font("Segoe UI", 10F);
        public static readonly Font FontSubheadBold = new Font("Segoe UI", 10F, FontStyle.Bold);
        public static readonly Font FontHeading = new Font("Segoe UI", 12F, FontStyle.Bold);
        public static readonly Font FontPageTitle = new Font("Segoe UI", 14F, FontStyle.Bold);
        public static readonly Font FontHero = new Font("Segoe UI", 18F, FontStyle.Bold);
        public static readonly Font FontNav = new Font("Segoe UI", 10F);
        public static readonly Font FontNavActive = new Font("Segoe UI", 10F, FontStyle.Bold);

        // ── Pixel-based fonts (size in pixels, not points) ──────
        public static readonly Font FontSmallPx = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
        /// <summary>
        /// These sizes are in GraphicsUnit.Pixel, not points: at 96 DPI, 9 points equal 12 pixels
        /// (9 × 96 / 72), so the 13 px FontBodyPx is slightly larger than the 9 pt FontBody.
        /// </summary>
        public static readonly Font FontBodyPx = new Font("Segoe UI", 13F, FontStyle.Regular, GraphicsUnit.Pixel);
        public static readonly Font FontBodyBoldPx = new Font("Segoe UI", 13F, FontStyle.Bold, GraphicsUnit.Pixel);
        public static readonly Font FontLargePx = new Font("Segoe UI", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
        public static readonly Font FontLargeBoldPx = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Pixel);
        public static readonly Font FontHeroPx = new Font("Segoe UI", 22F, FontStyle.Bold, GraphicsUnit.Pixel);

        // ── Layout constants ────────────────────────────────────
        public const int PaddingSmall = 8;
        /// <summary>
        /// All layout values are pixels; within this class only PageHeaderHeight,
        /// StandardButtonHeight, ComboBoxItemHeight and ComboBoxOwnerDrawHeight are read by the
        /// helpers.
        /// </summary>
        public const int PaddingMedium = 12;
        public const int PaddingLarge = 16;
        public const int PaddingXLarge = 24;
        public const int BorderRadius = 8;
        public const int NavItemHeight = 44;
        public const int TopBarHeight = 60;
        public const int BottomBarHeight = 40;
        public const int NavWidth = 220;
        public const int PageHeaderHeight = 50;
        public const int StandardButtonHeight = 36;   // Uniform 36px for all big action buttons
        public const int ComboBoxOwnerDrawHeight = 36; // Owner-draw combo inside flyout (must match button height)
        public const int ComboBoxItemHeight = 28;      // Dropdown list item height

        // ── New layout constants (modern SaaS shell) ────────────
        public static readonly Padding PageHeaderPadding = new Padding(15, 0, 15, 0);
        /// <summary>
        /// Padding(10) gives 10 px on all four sides, while PageHeaderPadding and SectionPadding
        /// give 15 px left and right, with 0 and 10 px top and bottom respectively.
        /// </summary>
        public static readonly Padding ContentPadding = new Padding(10);
        public static readonly Padding SectionPadding = new Padding(15, 10, 15, 10);
        
        // ── Styling helpers ─────────────────────────────────────
        /// <summary>Styles a modern page header: bold left-aligned title.</summary>
        public static void StylePageHeaderPanel(Panel pnl, Label lbl, string title)
        {
            // The panel docks to the top of its parent at the fixed PageHeaderHeight of 50 px. If
            // the label is a child of the panel, filling it centers the title vertically in that
            // band and indents it by the 15 px side padding.
            pnl.BackColor = Background;
            pnl.Dock = DockStyle.Top;
            pnl.Height = PageHeaderHeight;
            pnl.Padding = PageHeaderPadding;

            lbl.Dock = DockStyle.Fill;
            lbl.Font = FontHero;
            lbl.ForeColor = Primary;
            lbl.Text = title;
            lbl.TextAlign = ContentAlignment.MiddleLeft;
        }

        /// <summary>Styles a status label with the given color.</summary>
        public static void StyleStatusLabel(Label lbl, string text, Color color)
        {
            // Text, color and font are set in one call, while position and size stay as the caller
            // left them.
            lbl.Text = text;
            lbl.ForeColor = color;
            lbl.Font = FontSubheading;
        }

        // ── Button styles ───────────────────────────────────────

        public static void StylePrimaryButton(Button btn)
        {
            // The hover and pressed colors on FlatAppearance only take effect because FlatStyle is
            // Flat, which every button helper here sets.
            btn.BackColor = Primary;
            btn.ForeColor = TextOnPrimary;
            btn.FlatStyle = FlatStyle.Flat;
            btn.FlatAppearance.BorderSize = 0;
            btn.FlatAppearance.MouseOverBackColor = PrimaryDark;
            btn.FlatAppearance.MouseDownBackColor = Color.FromArgb(45, 60, 180);
            btn.Font = FontSubheadBold;
            btn.Cursor = Cursors.Hand;
            // A button shorter than 34 px is raised to StandardButtonHeight (36), while taller
            // buttons are never shrunk: 23 becomes 36, 35 stays 35 and 40 stays 40.
            if (btn.Height < 34) btn.Height = StandardButtonHeight;
        }

        /// <summary>
        /// Follows the same steps as StylePrimaryButton, using Accent, AccentDark for hover, and a
        /// darker fixed shade for pressed.
        /// </summary>
        public static void StyleAccentButton(Button btn)
        {
            btn.BackColor = Accent;
            btn.ForeColor = TextOnPrimary;
            btn.FlatStyle = FlatStyle.Flat;
            btn.FlatAppearance.BorderSize = 0;
            btn.FlatAppearance.MouseOverBackColor = AccentDark;
            btn.FlatAppearance.MouseDownBackColor = Color.FromArgb(180, 90, 5);
            btn.Font = FontSubheadBold;
            btn.Cursor = Cursors.Hand;
            if (btn.Height < 34) btn.Height = StandardButtonHeight;
        }

        /// <summary>
        /// The secondary and danger buttons keep a 1 px border on a Surface background, unlike the
        /// borderless filled primary, accent and success buttons.
        /// </summary>
        public static void StyleSecondaryButton(Button btn)
        {
            btn.BackColor = Surface;
            btn.ForeColor = TextPrimary;
            btn.FlatStyle = FlatStyle.Flat;
            btn.FlatAppearance.BorderColor = Border;
            btn.FlatAppearance.BorderSize = 1;
            btn.FlatAppearance.MouseOverBackColor = NavHover;
            btn.FlatAppearance.MouseDownBackColor = Border;
            btn.Font = FontSubheading;
            btn.Cursor = Cursors.Hand;
            if (btn.Height < 34) btn.Height = StandardButtonHeight;
        }

        public static void StyleDangerButton(Button btn)
        {
            btn.BackColor = Surface;
            // Error is used for both the text and the border, and hovering fills the button with
            // ErrorLight.
            btn.ForeColor = Error;
            btn.FlatStyle = FlatStyle.Flat;
            btn.FlatAppearance.BorderColor = Error;
            btn.FlatAppearance.BorderSize = 1;
            btn.FlatAppearance.MouseOverBackColor = ErrorLight;
            btn.FlatAppearance.MouseDownBackColor = Color.FromArgb(254, 202, 202);
            btn.Font = FontSubheadBold;
            btn.Cursor = Cursors.Hand;
            if (btn.Height < 34) btn.Height = StandardButtonHeight;
        }

        public static void StyleSuccessButton(Button btn)
        {
            btn.BackColor = Success;
            btn.ForeColor = TextOnPrimary;
            btn.FlatStyle = FlatStyle.Flat;
            btn.FlatAppearance.BorderSize = 0;
            btn.FlatAppearance.MouseOverBackColor = Color.FromArgb(22, 163, 74);
            btn.FlatAppearance.MouseDownBackColor = Color.FromArgb(16, 140, 60);
            btn.Font = FontSubheadBold;
            btn.Cursor = Cursors.Hand;
            if (btn.Height < 34) btn.Height = StandardButtonHeight;
        }

        // ── Control styles ──────────────────────────────────────

        public static void StyleTextBox(TextBox txt)
        {
            // FixedSingle replaces the TextBox's default three-dimensional border with a single
            // line.
            txt.Font = FontBody;
            txt.ForeColor = TextPrimary;
            txt.BackColor = Surface;
            txt.BorderStyle = BorderStyle.FixedSingle;
        }

        public static void StyleComboBox(ComboBox cmb)
        {
            cmb.Font = FontBody;
            cmb.ForeColor = TextPrimary;
            cmb.BackColor = Surface;
            cmb.FlatStyle = FlatStyle.Flat;
        }

        public static void StyleOwnerDrawComboBox(ComboBox cmb)
        {
            cmb.Font = FontSubheading;  
            cmb.ForeColor = TextPrimary;
            cmb.BackColor = Surface;
            // With OwnerDrawFixed the combo box does not paint its own items, so the caller must
            // attach a DrawItem handler that draws each item in a ComboBoxItemHeight (28 px) row.
            cmb.DrawMode = DrawMode.OwnerDrawFixed;
            // DropDownList lets the user pick only from listed items and blocks free typing.
            cmb.DropDownStyle = ComboBoxStyle.DropDownList;
            cmb.ItemHeight = ComboBoxItemHeight;
            // A combo shorter than 36 px is raised to 36, and a taller one is left as it is.
            if (cmb.Height < ComboBoxOwnerDrawHeight) cmb.Height = ComboBoxOwnerDrawHeight;
        }

        public static void StyleLinkLabel(LinkLabel lnk)
        {
            lnk.Font = FontBody;
            lnk.LinkColor = Primary;
            lnk.ActiveLinkColor = PrimaryDark;
            // VisitedLinkColor equals LinkColor, so visited links look unchanged, and the
            // underline shows only on hover.
            lnk.VisitedLinkColor = Primary;
            lnk.LinkBehavior = LinkBehavior.HoverUnderline;
        }

        public static void StylePanel(Panel pnl, bool isCard = false)
        {
            // Card panels get Surface, and every other panel takes the page Background.
            pnl.BackColor = isCard ? Surface : Background;
        }

        public static void StyleLabel(Label lbl, Font font = null)
        {
            // A null font falls back to FontBody, and the text color is always TextPrimary
            // whatever font is passed.
            lbl.Font = font ?? FontBody;
            lbl.ForeColor = TextPrimary;
        }

        public static void StyleGroupBox(GroupBox grp)
        {
            // Font and ForeColor are ambient in WinForms, so child controls inside the group box
            // that do not set their own inherit this bold 10 pt font and color.
            grp.Font = FontSubheadBold;
            grp.ForeColor = TextPrimary;
            grp.BackColor = Surface;
        }

        // ── Syncfusion DataGrid styling ─────────────────────────

        public static void StyleSfDataGrid(Syncfusion.WinForms.DataGrid.SfDataGrid grid)
        {
            // Header
            grid.Style.HeaderStyle.BackColor = GridHeaderBack;
            grid.Style.HeaderStyle.TextColor = GridHeaderText;
            // The grid takes fonts as GridFontInfo values, not System.Drawing.Font, so the header
            // repeats FontBodyBold's face and size (Segoe UI 9 pt bold) instead of reusing that
            // object.
            grid.Style.HeaderStyle.Font = new Syncfusion.WinForms.DataGrid.Styles.GridFontInfo
            {
                Facename = "Segoe UI", Size = 9f, FontStyle = FontStyle.Bold
            };

            // Cells
            grid.Style.CellStyle.BackColor = Surface;
            grid.Style.CellStyle.TextColor = TextPrimary;
            grid.Style.CellStyle.Font = new Syncfusion.WinForms.DataGrid.Styles.GridFontInfo
            {
                Facename = "Segoe UI", Size = 9f, FontStyle = FontStyle.Regular
            };

            // Selection
            grid.Style.SelectionStyle.BackColor = GridSelection;
            grid.Style.SelectionStyle.TextColor = TextPrimary;

            // Current cell
            grid.Style.CurrentCellStyle.BackColor = Color.FromArgb(191, 219, 254);
            // The current cell gets its own back color and a Primary border, so it stands apart
            // from the rest of the selected row painted with GridSelection.
            grid.Style.CurrentCellStyle.BorderColor = Primary;

            // Border
            grid.Style.BorderColor = Border;
        }

        // ── Gradient header painting ────────────────────────────

        public static void PaintGradientHeader(PaintEventArgs e, Rectangle rect)
        {
            // ForwardDiagonal runs the gradient from HeaderDark at the rectangle's top-left to
            // HeaderGradEnd at its bottom-right; the brush is disposed after a single fill, so
            // nothing is kept between paints.
            using (var brush = new LinearGradientBrush(rect, HeaderDark, HeaderGradEnd, LinearGradientMode.ForwardDiagonal))
            {
                e.Graphics.FillRectangle(brush, rect);
            }
        }

        // ── ContextMenu styling ─────────────────────────────────

        public static void StyleContextMenu(ContextMenuStrip menu)
        {
            // The renderer draws the border, separators, item text and item backgrounds itself,
            // and its AppColorTable supplies the other colors, such as the image margin.
            menu.Renderer = new AppToolStripRenderer();
            // A new Font is created on each call rather than sharing FontSubheading, even though
            // both are Segoe UI 10 pt.
            menu.Font = new Font("Segoe UI", 10F);
            menu.ShowImageMargin = true;
            menu.Padding = new Padding(0, 4, 0, 4);
        }

        // ── Global theme application on a form load ─────────────
        public static void ApplyTheme(Control root)
        {
            // Only direct children are visited at this level and deeper controls are reached
            // through the recursive call, so the root control's own font is never changed.
            foreach (Control c in root.Controls)
            {
                if (c.Font.FontFamily.Name.Equals("Open Sans", StringComparison.OrdinalIgnoreCase))
                {
                    // Size, style and unit are copied so that only the family changes; for
                    // example, Open Sans 10 pt Italic becomes Segoe UI 10 pt Italic.
                    c.Font = new Font("Segoe UI", c.Font.Size, c.Font.Style, c.Font.Unit);
                }

                // This check runs on the font as possibly replaced above. A family whose name
                // contains "Semibold" in any case becomes Segoe UI Bold at the same size and unit,
                // and other style flags such as italic are dropped.
                if (c.Font.FontFamily.Name.Contains("Semibold", StringComparison.OrdinalIgnoreCase))
                {
                    c.Font = new Font("Segoe UI", c.Font.Size, FontStyle.Bold, c.Font.Unit);
                }

                // HasChildren guards the recursion, so the walk covers the whole tree depth-first.
                if (c.HasChildren)
                    ApplyTheme(c);
            }
        }

        // ── Performance helpers: double buffering + batch paint ──

        /// <summary>Enables double buffering on a control (eliminates paint flicker).</summary>
        public static void SetDoubleBuffered(Control control, bool recursive = true)
        {
            // DoubleBuffered is a protected property of Control, so it is set through reflection
            // with NonPublic, Instance and SetProperty, which works on any control type without
            // subclassing it.
            typeof(Control).InvokeMember("DoubleBuffered",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.SetProperty,
                null, control, new object[] { true });

            if (recursive)
            {
                // Only children that exist at the time of the call are covered, and controls added
                // later keep their own setting.
                foreach (Control child in control.Controls)
                    SetDoubleBuffered(child, true);
            }
        }

        /// <summary>
        /// WM_SETREDRAW tells a window to stop or resume redrawing: a wParam of 0 stops it and 1
        /// resumes it.
        /// </summary>
        private const int WM_SETREDRAW = 0x000B;
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>Suspends painting on a control (call before bulk modifications).</summary>
        public static void SuspendDrawing(Control c)
        {
            // Reading Handle would create the window handle, so a null control or one without a
            // handle is skipped, and a suspend before the control is shown has no effect.
            if (c == null || !c.IsHandleCreated) return;
            // Each SuspendDrawing should be paired with a ResumeDrawing on the same control; until
            // then the window and its children are not repainted.
            SendMessage(c.Handle, WM_SETREDRAW, (IntPtr)0, IntPtr.Zero);
        }

        /// <summary>Resumes painting on a control (call after bulk modifications).</summary>
        public static void ResumeDrawing(Control c, bool invalidate = true)
        {
            if (c == null || !c.IsHandleCreated) return;
            SendMessage(c.Handle, WM_SETREDRAW, (IntPtr)1, IntPtr.Zero);
            // Invalidate(true) marks the control and its children for repainting and Refresh
            // paints them at once, showing changes made while drawing was off; passing false
            // leaves the repaint to a later call.
            if (invalidate) { c.Invalidate(true); c.Refresh(); }
        }

        /// <summary>Keeps form within the current monitor's working area (ignores maximized size/location).</summary>
        public static void ClampFormToWorkingArea(Form form, int margin = 24)
        {
            // A null form is ignored.
            if (form == null) return;
            var screen = Screen.FromControl(form) ?? Screen.PrimaryScreen;
            var wa = screen.WorkingArea;
            // A 1920×1040 working area with margin 24 gives a 1896×1016 ceiling, and a working
            // area under 344×264 still allows at least 320×240.
            int maxW = Math.Max(320, wa.Width - margin);
            int maxH = Math.Max(240, wa.Height - margin);

            // A maximized form is restored to Normal first, so the size and location set below
            // apply to its normal window.
            if (form.WindowState == FormWindowState.Maximized)
                form.WindowState = FormWindowState.Normal;

            // MaximumSize also stops the user from resizing the form past the ceiling afterward.
            form.MaximumSize = new Size(maxW, maxH);

            // The form only ever shrinks: in the example above a 2000×900 form becomes 1896×900,
            // while an 800×600 form keeps its size.
            int newW = Math.Min(form.Width, maxW);
            int newH = Math.Min(form.Height, maxH);
            if (newW != form.Width || newH != form.Height)
            {
                form.Size = new Size(newW, newH);
            }

            // Centers the form in the working area: for the 1896×900 form, left is wa.Left + (1920
            // − 1896) / 2 = wa.Left + 12 and top is wa.Top + 70. Math.Max(0, …) pins the form to
            // the top-left edge if it is still larger, for example because of MinimumSize.
            int left = wa.Left + Math.Max(0, (wa.Width - form.Width) / 2);
            int top = wa.Top + Math.Max(0, (wa.Height - form.Height) / 2);
            // The form is moved even when its size did not change.
            form.Location = new Point(left, top);
        }
    }

    /// <summary>Custom renderer for context menu strips to match app theme.</summary>
    public class AppToolStripRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// The base renderer draws any part the overrides below leave alone, using the colors from
        /// AppColorTable.
        /// </summary>
        public AppToolStripRenderer() : base(new AppColorTable()) { }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // Disabled items get TextMuted; the color is set on the event args before the base
            // call, which then draws the text in it.
            if (e.Item.Enabled)
                e.TextColor = AppTheme.TextPrimary;
            else
                e.TextColor = AppTheme.TextMuted;
            base.OnRenderItemText(e);
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            using (var pen = new Pen(AppTheme.Border))
            {
                // The rectangle is drawn from 0,0 in the strip's own coordinates, and one is taken
                // off the width and height because DrawRectangle reaches one pixel past them.
                var rect = new Rectangle(0, 0, e.AffectedBounds.Width - 1, e.AffectedBounds.Height - 1);
                e.Graphics.DrawRectangle(pen, rect);
            }
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            // The separator is a one-pixel line at half the item's height, inset 8 px from each
            // end.
            int y = e.Item.Height / 2;
            using (var pen = new Pen(AppTheme.Border))
            {
                e.Graphics.DrawLine(pen, 8, y, e.Item.Width - 8, y);
            }
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            // The background is inset 4 px on each side, so on a 150 px wide item it covers x = 4
            // through 145.
            var rect = new Rectangle(4, 0, e.Item.Width - 8, e.Item.Height);
            // Only an enabled, selected item is highlighted, so a disabled item keeps the Surface
            // fill even while the pointer is over it.
            if (e.Item.Selected && e.Item.Enabled)
            {
                using (var brush = new SolidBrush(AppTheme.PrimaryLight))
                    e.Graphics.FillRectangle(brush, rect);
                // DrawRectangle draws one pixel past its width and height, so the outline is one
                // smaller to keep its right and bottom edges inside the item.
                using (var pen = new Pen(AppTheme.Primary))
                    e.Graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            }
            else
            {
                // Unselected items are filled with Surface only inside the inset rectangle, so the
                // 4 px strips at each edge show whatever the menu drew beneath.
                using (var brush = new SolidBrush(AppTheme.Surface))
                    e.Graphics.FillRectangle(brush, rect);
            }
        }
    }

    /// <summary>Custom color table for app context menus.</summary>
    public class AppColorTable : ProfessionalColorTable
    {
        /// <summary>
        /// The base professional renderer reads these colors for the parts that
        /// AppToolStripRenderer does not draw itself.
        /// </summary>
        public override Color MenuItemSelected => AppTheme.PrimaryLight;
        public override Color MenuItemBorder => AppTheme.Primary;
        public override Color MenuBorder => AppTheme.Border;
        public override Color ToolStripDropDownBackground => AppTheme.Surface;
        /// <summary>
        /// All three image-margin gradient stops are Background, so the margin beside item images
        /// is a single flat color.
        /// </summary>
        public override Color ImageMarginGradientBegin => AppTheme.Background;
        public override Color ImageMarginGradientMiddle => AppTheme.Background;
        public override Color ImageMarginGradientEnd => AppTheme.Background;
        public override Color SeparatorDark => AppTheme.Border;
        public override Color SeparatorLight => AppTheme.Surface;
    }
}
