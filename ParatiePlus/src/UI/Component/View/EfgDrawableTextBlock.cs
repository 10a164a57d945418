/*
 * Draws one short text label as a WPF element. A DrawingVisual holding the formatted text is built
 * once in the constructor and kept in a VisualCollection, and the two visual-child overrides hand
 * it to WPF for rendering. The convenience constructors turn a model point into screen coordinates
 * through GeometryInfo and use Tahoma 9 in black. One of them labels the point with its own X and
 * Z values.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.UI.Component.View
{
    public class EfgDrawableTextBlock : FrameworkElement
    {
        /// <summary>
        /// Holds the single DrawingVisual built in the constructor; creating the collection with
        /// this as parent makes the visual a child of the element.
        /// </summary>
        private VisualCollection m_Elements;

        /// <summary>
        /// Converts the model point to screen coordinates and puts the text's top-left corner
        /// there.
        /// </summary>
        public EfgDrawableTextBlock(GeometryInfo geometryInfo, PointXZ pointXZ, string text)
            :this(text,geometryInfo.PointXZPtoPointS(pointXZ).X, geometryInfo.PointXZPtoPointS(pointXZ).Y
                     , "Tahoma", 9, Colors.Black) { 
        }

        /// <summary>
        /// The label reads X, then " , ", then Z, each formatted by formatNumber; a missing value
        /// leaves its side empty, e.g. " , 3.5".
        /// </summary>
        public EfgDrawableTextBlock(GeometryInfo geometryInfo, PointXZ pointXZ)
            : this(geometryInfo, pointXZ
                     , formatNumber(pointXZ.X)+" , "+formatNumber(pointXZ.Z)) { 
        }

		public EfgDrawableTextBlock(string text, double x, double y, string font, double fontSize, Color color) {
            m_Elements = new VisualCollection(this);
            m_Elements.Add(createDrawingText(text, x, y, font, fontSize, color));
        }

		/// <summary>
		/// Together with GetVisualChild, this reports the collection's visuals to WPF, which is how
		/// the drawn text gets rendered.
		/// </summary>
		protected override int VisualChildrenCount
        {
            get { return m_Elements.Count; }
        }

        protected override Visual GetVisualChild(int index) {
            if (index < 0 || index >= m_Elements.Count) {
                throw new System.ArgumentOutOfRangeException();
            }
            return m_Elements[index];
        }

		private Visual createDrawingText(string text, double x, double y, string font, double fontSize, Color color) {
            var formattedText = new FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(font),
                fontSize,
                Brushes.Black);
            // Sets the requested color as the foreground of the whole text.
            formattedText.SetForegroundBrush(new SolidColorBrush(color));

            var drawingVisual = new DrawingVisual();
            // Leaving the using block closes the context, which commits the text to the visual
            // before the caller gets it.
            using (DrawingContext dc = drawingVisual.RenderOpen()) {
                dc.DrawText(formattedText, new Point(x, y));
                return drawingVisual;
            }
        }

        private static string formatNumber(PhysicalLength pl) {
            if (null == pl || null == pl.Value) { return ""; }
            // Keeps at most two decimals, so 3.456 becomes "3.46" and 2.0 becomes "2"; the comma
            // swap makes cultures with a decimal comma still print a point.
            return pl.Value.Value.ToString("0.##").Replace(',', '.');
        }
    }
}
