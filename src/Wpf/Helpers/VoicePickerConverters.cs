using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace TextToSpeech.Wpf.Helpers
{
    /// <summary>
    /// DisplayName → its first letter, upper-cased, for the letter avatar in SsmlEditorWindow's
    /// voice picker. A blank name gives "?", as the editor's own speaker chip does.
    /// </summary>
    public sealed class FirstLetter : IValueConverter
    {
        public static readonly FirstLetter Instance = new FirstLetter();

        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            var name = (value as string ?? "").Trim();
            return name.Length == 0 ? "?" : name.Substring(0, 1).ToUpperInvariant();
        }

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    /// <summary>
    /// IsFavorite → the star shown on the picker's favourite button: ★ for a favourite, ☆
    /// otherwise, the same glyphs SelectVoiceView uses.
    /// </summary>
    public sealed class StarGlyph : IValueConverter
    {
        public static readonly StarGlyph Instance = new StarGlyph();

        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            value is true ? "★" : "☆";

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    /// <summary>
    /// IsFavorite → the star's colour: the app's accent amber for a favourite, the picker's muted
    /// grey otherwise. The brushes are frozen, so every row can share them.
    /// </summary>
    public sealed class StarColor : IValueConverter
    {
        public static readonly StarColor Instance = new StarColor();

        private static readonly Brush FavoriteBrush = Frozen(Color.FromRgb(245, 158, 11));
        private static readonly Brush NormalBrush   = Frozen(Color.FromRgb(139, 144, 168));

        private static Brush Frozen(Color c)
        {
            var b = new SolidColorBrush(c);
            b.Freeze();
            return b;
        }

        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            value is true ? FavoriteBrush : NormalBrush;

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
