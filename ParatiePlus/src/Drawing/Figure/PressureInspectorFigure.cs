/*
 * Draws a pore-pressure probe anchored at the view port's corner (minimum X, maximum Z). The probe
 * is a ring, a cross, a vertical bar whose length is the pressure turned into a water head, and a
 * text label. The constructor builds the shapes once. Recalculate then places them from the view
 * port held in ModelObject and from the seepage output of the given Stage. Hovering redraws the
 * probe directly, while click and unselect hand the redraw to the drawing object.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.Analysis;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using seep;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Point = System.Windows.Point;
using Environment = ParatiePlusModel.Model.Environment;
using Line = System.Windows.Shapes.Line;

namespace ParatiePlus.Drawing.Figure
{
	public class PressureInspectorFigure : BaseFigure
	{
		private static readonly ILog logger = LogManager.GetLogger (typeof (PressureInspectorFigure));

		public DrawingObject.PressureInspectorDO DrawingObject { get; set; }

		public Stage Stage { get; set; }

		public System.Windows.Controls.Label PressureText { get; set; }

		public PressureInspectorFigure ()
		{
		}

		public PressureInspectorFigure (GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, DrawingObject.PressureInspectorDO drawingObject,
				Stage stage, ViewPortTO viewPort)
		{
			// ModelObject holds the view port. Recalculate reads it back with an "as ViewPort"
			// cast and uses it without a null check, so the object passed here must be a ViewPort.
			ModelObject = viewPort;
			GeometryInfo = geometryInfo;
			Canvas = canvas;
			this.SensitiveCanvas = sensitiveCanvas;
			DrawingObject = drawingObject;
			this.Stage = stage;

			var pointShape = new Ellipse ();
			var lineShapeH = new Line ();
			var lineShapeV = new Line ();
			var pressureShape = new Rectangle ();

			// The brushes are set before AddShapeListToCanvas and RepaintWithBrushes further down,
			// which apply them to the shapes.
			StrokeBrush = new SolidColorBrush (Colors.Green);
			StrokeThicknessOriginal = 2;
			Brush = new SolidColorBrush (Color.FromArgb (128, 0, 210, 0));

			// The hit-test ellipse has a fully transparent stroke, so it catches the mouse without
			// being seen. Its thickness comes from the view settings.
			MouseEventShape = new Ellipse ();
			MouseEventShape.Stroke = new SolidColorBrush (Color.FromArgb (0, 255, 0, 0));
			MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

			// Recalculate finds each shape by its index, so this order must hold: 0 ring, 1
			// vertical line, 2 horizontal line, 3 pressure bar.
			this.ShapeList = new List<Shape> (); //4
			ShapeList.Add (pointShape);
			ShapeList.Add (lineShapeH);
			ShapeList.Add (lineShapeV);
			ShapeList.Add (pressureShape);

			AddShapeListToCanvas ();
			RepaintWithBrushes ();

			EnableMouseEventHandler ();

			// The label is added straight to Canvas and not to ShapeList, so RepaintWithBrushes
			// never restyles it.
			PressureText = new Label ();
			FontManager.ApplyFontForFluxViewPort (PressureText);
			PressureText.Background = Brushes.White;
			Canvas.Children.Add (PressureText);
		}

		protected override void SingleClick ()
		{
			base.SingleClick ();

			if (DrawingObject != null)
			{
				DrawingObject.Recalculate ();
			}
		}

		protected override void Unselect ()
		{
			base.Unselect ();

			if (DrawingObject != null)
			{
				DrawingObject.Recalculate ();
			}
		}

		/// <summary>
		/// This empty override keeps the base double-click behaviour from running for the probe.
		/// </summary>
		protected override void DoubleClick ()
		{
		}

		protected override void MouseEnter (object sender, MouseEventArgs e)
		{
			base.MouseEnter (sender, e);
			Recalculate ();
		}

		protected override void MouseLeave (object sender, MouseEventArgs e)
		{
			base.MouseLeave (sender, e);
			Recalculate ();
		}

		public override void Recalculate ()
		{
			ViewPort viewPort = ModelObject as ViewPort;
			var maxX = viewPort.MaxPoint.X.Value.Value;
			var minX = viewPort.MinPoint.X.Value.Value;
			var maxZ = viewPort.MaxPoint.Z.Value.Value;
			var minZ = viewPort.MinPoint.Z.Value.Value;

			// Every shape is anchored at this screen point: the view port's minimum X and maximum
			// Z.
			var mpInset0 = new PointXZ (viewPort.MinPoint.X.Value.Value, viewPort.MaxPoint.Z.Value.Value);

			// The ring is 20 px wide, and the -10 offsets centre it on the anchor. The hit ellipse
			// below uses the same box.
			Canvas.SetLeft (ShapeList[0], GeometryInfo.XPtoXS (mpInset0.X.Value.Value) - 10);
			Canvas.SetTop (ShapeList[0], GeometryInfo.ZPtoYS (mpInset0.Z.Value.Value) - 10);
			(ShapeList[0] as Ellipse).Width = 20;
			(ShapeList[0] as Ellipse).Height = Math.Abs (20);

			Canvas.SetLeft (MouseEventShape, GeometryInfo.XPtoXS (mpInset0.X.Value.Value) - 10);
			Canvas.SetTop (MouseEventShape, GeometryInfo.ZPtoYS (mpInset0.Z.Value.Value) - 10);
			(MouseEventShape as Ellipse).Width = 20;
			(MouseEventShape as Ellipse).Height = 20;

			(ShapeList[1] as Line).X1 = GeometryInfo.XPtoXS (mpInset0.X.Value.Value);
			(ShapeList[1] as Line).X2 = GeometryInfo.XPtoXS (mpInset0.X.Value.Value);
			(ShapeList[1] as Line).Y1 = GeometryInfo.ZPtoYS (mpInset0.Z.Value.Value) - 12;
			(ShapeList[1] as Line).Y2 = GeometryInfo.ZPtoYS (mpInset0.Z.Value.Value) + 12;

			(ShapeList[2] as Line).X1 = GeometryInfo.XPtoXS (mpInset0.X.Value.Value) - 12;
			(ShapeList[2] as Line).X2 = GeometryInfo.XPtoXS (mpInset0.X.Value.Value) + 12;
			(ShapeList[2] as Line).Y1 = GeometryInfo.ZPtoYS (mpInset0.Z.Value.Value);
			(ShapeList[2] as Line).Y2 = GeometryInfo.ZPtoYS (mpInset0.Z.Value.Value);

			// When there is no seepage output for the stage, the bar and the label keep whatever
			// they showed last.
			var seepageService = ServiceLocator.FiltrationService;
			var seepoutput = seepageService.GetSeepOutput (Stage);
			if (seepoutput != null)
			{
				var zVal = viewPort.MinPoint.Z.Value.Value;
				var pressure = seepoutput.getTotalPressure (viewPort.MinPoint.X.Value.Value, viewPort.MinPoint.Z.Value.Value, false, 0, 0).pres;
				// Pressure is divided by a unit weight of 10 in metre-kilonewton units, converted
				// to the current unit system, to give a head. For example, a pressure of 50 gives
				// a head of 5.
				PhysicalUnitWeight pw = new PhysicalUnitWeight (UomSystem.Convert (new PhysicalUnitWeight (10),
						UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem));
				var pressureHeight = pressure / pw;

				(ShapeList[3] as Rectangle).Width = 10;
				(ShapeList[3] as Rectangle).Height = -GeometryInfo.PUZS * pressureHeight;
				(ShapeList[3] as Rectangle).Fill = new SolidColorBrush (Color.FromArgb (64, 0, 0, 175));
				(ShapeList[3] as Rectangle).Stroke = new SolidColorBrush (Color.FromArgb (128, 0, 0, 255));
				(ShapeList[3] as Rectangle).StrokeThickness = 1;
				// The bar is 10 px wide and centred on the anchor by the -5 offset. Its top sits
				// at the anchor Z plus the head, so it rises above the point by the head length.
				Canvas.SetLeft (ShapeList[3], GeometryInfo.XPtoXS (mpInset0.X.Value.Value) - 5);
				Canvas.SetTop (ShapeList[3], GeometryInfo.ZPtoYS (mpInset0.Z.Value.Value + pressureHeight));

				string pressureLabel = UomSystem.GetUomLabel (PhysicalTypeEnum.PRESSURE, Environment.CurrentUomSystem);
				string xAxisLabel = UomSystem.GetUomLabel (PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);

				// The label shows the pressure and the view port's minimum Z, each followed by its
				// unit.
				PressureText.Content = NumericUtils.PrintFormat (pressure) + " " + pressureLabel + " Z=" + NumericUtils.PrintFormat (zVal) + " " + xAxisLabel;
				PressureText.MinWidth = 30;
				PressureText.MaxWidth = 400;
				PressureText.MinHeight = 30;

				// Force the label to measure its size
				PressureText.UpdateLayout ();
				double labelHeight;

				// A zero ActualWidth means the label has not been laid out yet. Measuring it with
				// no size limit and then arranging it to its desired size gives a real
				// ActualHeight for the placement below.
				if (PressureText.ActualWidth == 0)
				{
					PressureText.Measure (new Size (double.PositiveInfinity, double.PositiveInfinity));
					var rect = new Rect (PressureText.DesiredSize);
					PressureText.Arrange (rect);
				}
				labelHeight = PressureText.ActualHeight;
				var labelWidth = PressureText.ActualWidth;

				Canvas.SetLeft (PressureText, GeometryInfo.XPtoXS (mpInset0.X.Value.Value) + 12);
				// The label sits 12 px right of the anchor, with its bottom edge level with it.
				Canvas.SetTop (PressureText, GeometryInfo.ZPtoYS (mpInset0.Z.Value.Value) - labelHeight);
			}
		}

		public Point GetMouseXY ()
		{
			return Mouse.GetPosition (Canvas);
		}

		/// <summary>
		/// Converts a canvas point to physical X/Z using the current GeometryInfo mapping.
		/// </summary>
		public PointXZ ConvertToXZ (Point point)
		{
			return GeometryInfo.PointStoPointXZP (point);
		}
	}
}
