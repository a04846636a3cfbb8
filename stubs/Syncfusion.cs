// Stands in for Syncfusion.Licensing and Syncfusion.SfDataGrid.WinForms, which no registry here serves
// without a paid key. Only what AppTheme.StyleSfDataGrid sets is here.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        /// <summary>
        /// Accepts any key; nothing is checked or kept.
        /// </summary>
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}

namespace Syncfusion.WinForms.DataGrid
{
    using Syncfusion.WinForms.DataGrid.Styles;

    /// <summary>
    /// A data grid control with the style members the theme sets.
    /// </summary>
    public class SfDataGrid : Control
    {
        public DataGridStyle Style { get; } = new DataGridStyle();
    }
}

namespace Syncfusion.WinForms.DataGrid.Styles
{
    /// <summary>
    /// The grid's border colour and the styles of its parts.
    /// </summary>
    public class DataGridStyle
    {
        public Color BorderColor { get; set; }
        public CellStyleInfo HeaderStyle { get; } = new CellStyleInfo();
        public CellStyleInfo CellStyle { get; } = new CellStyleInfo();
        public CellStyleInfo SelectionStyle { get; } = new CellStyleInfo();
        public CellStyleInfo CurrentCellStyle { get; } = new CellStyleInfo();
    }

    /// <summary>
    /// The colours and font of one part of the grid.
    /// </summary>
    public class CellStyleInfo
    {
        public Color BackColor { get; set; }
        public Color TextColor { get; set; }
        public Color BorderColor { get; set; }
        public GridFontInfo? Font { get; set; }
    }

    /// <summary>
    /// A font by face name, size and style.
    /// </summary>
    public class GridFontInfo
    {
        public string Facename { get; set; } = string.Empty;
        public float Size { get; set; }
        public FontStyle FontStyle { get; set; }
    }
}
