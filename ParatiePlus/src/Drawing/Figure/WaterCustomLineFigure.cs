/*
 * Draws a water line as a light-blue polyline through the water line points, with a transparent
 * copy of the same path that catches mouse input. The constructor takes the current design
 * section, the current stage and that stage's water from the application services. It adds the
 * shapes to the canvas and attaches a context menu to the mouse-event shape. Recalculate rebuilds
 * both polylines from the model object. A double click opens the property dialog for the stage's
 * water. Clicks and unselection ask the linked drawing object to recalculate.
 */
using ParatiePlus.Drawing.ContextMenu;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using log4net;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using static ParatiePlus.Util.ServiceLocator;
using Panel = System.Windows.Controls.Panel;
using Brush = System.Windows.Media.Brush;

namespace ParatiePlus.Drawing.Figure
{
	public class WaterCustomLineFigure : BaseFigure
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(WaterCustomLineFigure));

		private List<PointXZ> _physicalPoints;

		public DesignSection DS;
		public Stage stage;
		public Water water;

		public Canvas ExtraInfo;
		private Canvas ModifiedPropertiesCanvas;

		private readonly bool _isEditFigure;
		private readonly WaterCustomLineDO _drawingObject;

		/// <param name="canvas">Canvas in which this figure is drawn</param>
		/// <param name="sensitiveCanvas">Canvas in which this figure is drawn for online help</param>
		public WaterCustomLineFigure(
			GeometryInfo geometryInfo,
			Canvas canvas,
			Canvas sensitiveCanvas,
			Canvas externalExtraInfoCanvas,
			WaterCustomLineDO drawingObject,
			BaseModelObject modelObject,
			List<PointXZ> physicalPoints,
			bool isEditFigure,
			GraphicOptions graphicOptions
		)
		{
			ModelObject = modelObject;

			GeometryInfo = geometryInfo;

			Canvas = canvas;
			SensitiveCanvas = sensitiveCanvas;
			DS = MainModelService.GetCurrentDesignSection();
			stage = ApplicationService.CurrentStage;
			water = stage.Water;
			_isEditFigure = isEditFigure;
			_drawingObject = drawingObject;
			
			_physicalPoints = physicalPoints;

			Shape waterLINE = new Polyline();


			// The visible line is stroke only; this brush is overwritten below in both branches by
			// a fully transparent fill.
			StrokeBrush = new SolidColorBrush(Colors.LightBlue);
			StrokeThicknessOriginal = 2;
			Brush = null;

			// The alpha is 0, so this polyline is invisible, but its configurable thickness gives
			// a wider area that still receives mouse events.
			MouseEventShape = new Polyline();
			MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
			MouseEventShape.StrokeThickness = ApplicationService.Setting.ViewSetting.MouseOverThickness;

			this.ShapeList = new List<Shape>();
			this.ShapeList.Add(waterLINE);

			// The shapes must be in ShapeList before this call, so the polyline is put on the
			// canvas.
			AddShapeListToCanvas();

			ModifiedPropertiesCanvas = new Canvas();
			ExtraInfo = new Canvas();

			// Both brushes have alpha 0, so either way the fill stays transparent.
			if (!_isEditFigure)
			{
				Brush = new SolidColorBrush(Color.FromArgb(0, 0, 0, 255));
			}
			else
			{
				Brush = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
			}

			Active = true;
			RepaintWithBrushes();
			EnableMouseEventHandler();
			Canvas.Children.Add(ModifiedPropertiesCanvas);
			externalExtraInfoCanvas.Children.Add(ExtraInfo);

			// In an edit figure the visible line ignores hit tests, so mouse events only reach
			// MouseEventShape.
			if (isEditFigure)
			{
				ShapeList[0].IsHitTestVisible = false;
			}

			// The menu attaches itself to MouseEventShape, so the instance is not kept.
			new WaterLineContextMenu(this, MouseEventShape);
		}

		
		#region Event Handling

		protected override void DoubleClick()
		{
			WaterPropertyView waterPropertyView = new WaterPropertyView(water);
			waterPropertyView.ShowDialog();
		}

		protected override void MouseEnter(object sender, MouseEventArgs e)
		{
			base.MouseEnter(sender, e);
		}

		#endregion

		#region Implements

		public override void Recalculate()
		{
			// Transfer objects are read as WaterTO and their point list is copied; otherwise the
			// Water's own point list is used.
			List<PointXZ> points =
				ModelObject is ITransferObject
					? new List<PointXZ>((ModelObject as WaterTO).WaterLinePointsTOs)
					: (ModelObject as Water).WaterLinePoints;

			// The thickness is read again here so a changed setting takes effect on the next
			// recalculation.
			MouseEventShape.StrokeThickness = ApplicationService.Setting.ViewSetting.MouseOverThickness;
			(ShapeList[0] as Polyline).Points = new PointCollection();
			(MouseEventShape as Polyline).Points = new PointCollection();

			// Both polylines get the same screen points, so the hit area follows the visible line
			// exactly.
			foreach (var item in points)
			{
				(ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(item));
				(MouseEventShape as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(item));
			}
		}

		protected override void SingleClick()
		{
			base.SingleClick();
			// The drawing object is optional, so it is only refreshed when one was supplied.
			if (_drawingObject != null)
			{
				_drawingObject.Recalculate();
			}
		}

		protected override void Unselect()
		{
			base.Unselect();
			if (_drawingObject != null)
			{
				_drawingObject.Recalculate();
			}
		}

		#endregion

		public void Destroy(Canvas extraInfoCanvas)
		{
			// ExtraInfo was added to an external canvas in the constructor, so the caller must
			// pass that canvas for it to be removed before the base teardown.
			extraInfoCanvas.Children.Remove(ExtraInfo);
			Destroy();
		}

		public Point GetMouseXY()
		{
			return Mouse.GetPosition(Canvas);
		}

		/// <summary>
		/// This is the inverse of the PointXZPtoPointS conversion used in Recalculate.
		/// </summary>
		public PointXZ ConvertToXZ(Point point)
		{
			return GeometryInfo.PointStoPointXZP(point);
		}
	}
}
