// Stand-in for the FontAwesome.Sharp package, which no registry here serves: just the IconImage
// and IconChar members that the screens use. It draws a plain glyph (a framed initial of the
// icon's name) in the Foreground brush; no icon font is shipped.
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace FontAwesome.Sharp
{
    public enum IconChar
    {
        None,
        AddressCard,
        IdCard,
        Save,
        TrashAlt
    }

    public class IconImage : FrameworkElement
    {
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            nameof(Icon), typeof(IconChar), typeof(IconImage),
            new FrameworkPropertyMetadata(IconChar.None, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register(
            nameof(Foreground), typeof(Brush), typeof(IconImage),
            new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));

        public IconChar Icon
        {
            get { return (IconChar)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public Brush Foreground
        {
            get { return (Brush)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        protected override void OnRender(DrawingContext dc)
        {
            var box = new Rect(0, 0, ActualWidth, ActualHeight);
            dc.DrawRoundedRectangle(null, new Pen(Foreground, 1), box, 2, 2);
            if (Icon == IconChar.None)
                return;
            var glyph = new FormattedText(Icon.ToString().Substring(0, 1), CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight, new Typeface("Segoe UI"), ActualHeight * 0.7, Foreground, 1.0);
            dc.DrawText(glyph, new Point((ActualWidth - glyph.Width) / 2, (ActualHeight - glyph.Height) / 2));
        }
    }
}
