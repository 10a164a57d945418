/*
 * Shows a raker's elevation as a text label next to the raker's anchor point on the canvas. The
 * figure has no shapes of its own. Recalculate reads the raker's X/Z from ModelObject, sets the
 * label text to Z with its length unit, and moves the label to that screen point.
 */
using log4net;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.Drawing.Figure
{
	public class RakerExtraInfoFigure : BaseFigure
	{
		private static readonly ILog logger = LogManager.GetLogger (typeof (RakerExtraInfoFigure));
		/// <summary>
		/// The drawing object that Unselect asks to redraw after deselection. Unselect skips the
		/// call when this is null.
		/// </summary>
		public DrawingObject.RakerDO DrawingObject;
		public Label Quota;

		public RakerExtraInfoFigure ()
		{
		}

		public RakerExtraInfoFigure (GeometryInfo geometryInfo, Canvas canvas, DrawingObject.RakerDO drawingObject, BaseModelObject modelObject, bool active)
		{
			ModelObject = modelObject;
			GeometryInfo = geometryInfo;
			Canvas = canvas;
			DrawingObject = drawingObject;

			// The label is added straight to the canvas in the constructor. Its content is filled
			// in only when Recalculate runs.
			Quota = new Label ();
			FontManager.ApplyFontForRaker (Quota);

			Active = active;
			RepaintWithBrushes ();
			Canvas.Children.Add (Quota);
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
		/// The label's top-left corner is placed exactly on the raker's screen point.
		/// </summary>
		public override void Recalculate ()
		{
			Point point = GetScreeApplicationPoint ();
			Canvas.SetLeft (Quota, point.X);
			Canvas.SetTop (Quota, point.Y);
		}

		public Point GetMouseXY ()
		{
			return Mouse.GetPosition (Canvas);
		}

		public PointXZ ConvertToXZ (Point point)
		{
			return GeometryInfo.PointStoPointXZP (point);
		}

		/// <summary>
		/// Besides returning the screen point, this also updates the label text, so Recalculate
		/// refreshes the text and the position in one call. ModelObject must be a Raker, or the
		/// direct cast throws.
		/// </summary>
		private Point GetScreeApplicationPoint ()
		{
			PointXZ pointXZ = new PointXZ (((Raker)ModelObject).X, ((Raker)ModelObject).Z);
			Point pointS = GeometryInfo.PointXZPtoPointS (pointXZ);
			string zAxisLabel = UomSystem.GetUomLabel (PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);

			Quota.Content = (NumericUtils.PrintFormat (((Raker)ModelObject).Z) + zAxisLabel);

			return pointS;
		}

		private void LayoutUpdate (object sender, System.EventArgs e)
		{
			Recalculate ();
		}
	}
}
