/*
 * Measures the width and height that a label's text takes up when drawn with the label's own font
 * family, style, weight, stretch and size.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Util
{
    public class CanvasUtil
    {
        //Finding the length of a string in a canvas with current text style
        public static Size MeasureString(Label label)
        {
            // Content must not be null because it is turned to text with ToString; the black brush
            // only affects drawing, not the measured size.
            var formattedText = new FormattedText(
               label.Content.ToString(),
               CultureInfo.CurrentUICulture,
               FlowDirection.LeftToRight,
               new Typeface(label.FontFamily, label.FontStyle, label.FontWeight, label.FontStretch),
               label.FontSize,
               Brushes.Black);

            return new Size(formattedText.Width, formattedText.Height);
        }
   }
}
