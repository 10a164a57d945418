/*
 * Draws a dimension line, called a quote, between two points. It is made of a main line set off
 * from the points, an extension line from each point to the main line, and a centred text label.
 * The constructor puts all four elements on a child canvas added to the given canvas. RedrawH or
 * RedrawV then places them for a horizontal or vertical dimension, and each call moves the same
 * elements instead of adding new ones.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

// Ignore Spelling: me

namespace ParatiePlus.UI.Drawing
{
	public class QuoteDrawing
	{
		private double OuterMargin = 5; //Il margine è la distanza che la quota sull'asse x può avere rispetto ai punti della quota.
		private double DistanceFromPoint = 2;//La distanza tra la fine della linea della quota e il suo punto è praticamente nulla.
		private Canvas ExternalCanvas;
		private Canvas Canvas;
		public Line QuoteLine;
		private Line PointLine1;
		private Line PointLine2;
		public Label Label;

		public QuoteDrawing(Canvas externalCanvas)
		{
			ExternalCanvas = externalCanvas;

			// A separate child canvas holds this dimension's elements, so the caller's canvas
			// gains only one child for each QuoteDrawing.
			Canvas = new Canvas();
			ExternalCanvas.Children.Add(Canvas);

			QuoteLine = new Line();
			PointLine1 = new Line();
			PointLine2 = new Line();
			Label = new Label();
			ParatiePlus.Util.FontManager.ApplyFontForQuote(Label);

			//Color and thickness
			QuoteLine.Stroke = PointLine1.Stroke = PointLine2.Stroke = System.Windows.Media.Brushes.Navy;
			QuoteLine.StrokeThickness = PointLine1.StrokeThickness = PointLine2.StrokeThickness = 1;

			Canvas.Children.Add(QuoteLine);
			Canvas.Children.Add(PointLine1);
			Canvas.Children.Add(PointLine2);
			Canvas.Children.Add(Label);
		}

		public void RedrawH(double x1, double y1, double x2, double y2, string text, double quoteLineDistance)
		{
			// The main line sits quoteLineDistance above the points, because WPF y grows downward,
			// and runs OuterMargin past each end. With x1=100, x2=200 and a distance of 20, it
			// runs from x=95 to 205 at y1-20.
			QuoteLine.X1 = x1 - OuterMargin;
			QuoteLine.Y1 = y1 - quoteLineDistance;
			QuoteLine.X2 = x2 + OuterMargin;
			QuoteLine.Y2 = y2 - quoteLineDistance;

			// Each extension line starts DistanceFromPoint away from its point and ends
			// OuterMargin beyond the main line.
			PointLine1.X1 = x1;
			PointLine1.Y1 = y1 - DistanceFromPoint;
			PointLine1.X2 = x1;
			PointLine1.Y2 = y1 - quoteLineDistance - OuterMargin;

			PointLine2.X1 = x2;
			PointLine2.Y1 = y2 - DistanceFromPoint;
			PointLine2.X2 = x2;
			PointLine2.Y2 = y2 - quoteLineDistance - OuterMargin;

			Label.Content = text;

			Label.MinWidth = 30;
			Label.MinHeight = 28;

			Label.HorizontalContentAlignment = HorizontalAlignment.Center;
			Label.VerticalContentAlignment = VerticalAlignment.Center;
			// Forcing layout updates ActualWidth for the new text before it is used to centre the
			// label between x1 and x2.
			Label.UpdateLayout();
			Canvas.SetLeft(Label, x1 + ((x2 - x1) / 2) - (Label.ActualWidth / 2));
			Canvas.SetTop(Label, y1 - quoteLineDistance - 21);
		}

		public void RedrawV(double x1, double y1, double x2, double y2, string text, double quoteLineDistance)
		{
			// The vertical form puts the main line quoteLineDistance to the right of the points
			// and runs it OuterMargin beyond each y.
			QuoteLine.X1 = x1 + quoteLineDistance;
			QuoteLine.Y1 = y1 - OuterMargin;
			QuoteLine.X2 = QuoteLine.X1;
			QuoteLine.Y2 = y2 + OuterMargin;

			PointLine1.X1 = x1 + DistanceFromPoint;
			PointLine1.Y1 = y1;
			PointLine1.X2 = x1 + quoteLineDistance + OuterMargin;
			PointLine1.Y2 = y1;

			PointLine2.X1 = x2 + DistanceFromPoint;
			PointLine2.Y1 = y2;
			PointLine2.X2 = x2 + quoteLineDistance + OuterMargin;
			PointLine2.Y2 = y2;

			Label.Content = text;

			Label.MinWidth = 30;
			Label.MinHeight = 28;

			Label.HorizontalContentAlignment = HorizontalAlignment.Center;
			Label.VerticalContentAlignment = VerticalAlignment.Center;
			Label.UpdateLayout();
			// The label's left edge is set a fixed offset left of the main line, and the label is
			// centred vertically between y1 and y2 using its measured height.
			Canvas.SetLeft(Label, x1 + quoteLineDistance - 7);
			Canvas.SetTop(Label, y1 + ((y2 - y1) / 2) - (Label.ActualHeight / 2));
		}
	}
}
