/*
 * Shows a water line part's elevation as a text label next to its span on the canvas. The
 * constructor adds three black lines with a light-gray fill, plus a Label, to the same canvas.
 * Recalculate places the label at the midpoint between the drawing object's StartX and EndX, at
 * the part's elevation. Unselecting the figure asks the drawing object to recalculate.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

using log4net;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Panel = System.Windows.Controls.Panel;

namespace ParatiePlus.Drawing.Figure
{
	public class WaterLinePartExtraInfoFigure : BaseFigure
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(WaterLinePartExtraInfoFigure));

		public WaterLinePartDO DrawingObject;
		public Label Text;

		public WaterLinePartExtraInfoFigure()
		{
		}

		public WaterLinePartExtraInfoFigure(
			GeometryInfo geometryInfo,
			Canvas canvas,
			WaterLinePartDO drawingObject,
			BaseModelObject modelObject
		) : this()
		{
			ModelObject = modelObject;

			GeometryInfo = geometryInfo;

			Canvas = canvas;

			DrawingObject = drawingObject;

			Shape line0 = new Line();
			Shape line1 = new Line();
			Shape line2 = new Line();


			StrokeBrush = new SolidColorBrush(Colors.Black);
			StrokeThicknessOriginal = 1;
			Brush = new SolidColorBrush(Colors.LightGray);
			Text = new Label();
			// The label's font comes from FontManager before it is sized and placed in
			// Recalculate.
			FontManager.ApplyFontForWaterLinePart(Text);

			this.ShapeList = new List<Shape>();
			this.ShapeList.Add(line0);
			this.ShapeList.Add(line1);
			this.ShapeList.Add(line2);

			AddShapeListToCanvas();

			Active = true;
			RepaintWithBrushes();

			Canvas.Children.Add(Text);
		}

		protected override void Unselect()
		{
			base.Unselect();
			// Unselect can run without a drawing object, so the refresh is guarded.
			if(DrawingObject != null)
			{
				DrawingObject.Recalculate();
			}
		}

		#region Implements

		public override void Recalculate()
		{
			PhysicalLength x = new PhysicalLength();
			// If either end is missing, the label keeps its previous text and position.
			if (DrawingObject.StartX != null && DrawingObject.EndX != null)
			{
				// For example, StartX 2 and EndX 6 give a label x of 4.
				x = new PhysicalLength((DrawingObject.StartX.Value.Value + DrawingObject.EndX.Value.Value) / 2);
				// Calcolo x di visualizzazione come media tra x di inizio e x di fine

				PhysicalLength elevation = ((WaterLinePart)ModelObject).Elevation;
				PointXZ pointXZ = new PointXZ(x, elevation);

				Point point = GeometryInfo.PointXZPtoPointS(pointXZ);

                string uomElevation = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                // The label shows the elevation followed by the length unit of the current unit
                // system.
                Text.Content = NumericUtils.PrintFormat(elevation) + " " + uomElevation;
                Text.MinWidth = 30;
				Text.MaxWidth = 400;
				Text.MinHeight = 30;
				// The layout is forced so that ActualHeight is up to date before it is used for
				// placement.
				Text.UpdateLayout();

				double height = Text.ActualHeight;
				// The label sits 15 pixels right of the point. Subtracting its height puts its
				// bottom edge level with the water elevation.
				Canvas.SetLeft(Text, point.X + 15);
				Canvas.SetTop(Text, point.Y - height);
			}
		}
		#endregion

		public Point GetMouseXY()
		{
			return Mouse.GetPosition(Canvas);
		}

		public PointXZ ConvertToXZ(Point point)
		{
			return GeometryInfo.PointStoPointXZP(point);
		}

		private void LayoutUpdate(object sender, EventArgs e)
		{
			Recalculate();
		}
	}
}
