/*
 * Places a soil summary table on a drawing by creating five private canvases and putting one
 * inside each of the external view, sensitive, edit, overlaid-info and extra-info canvases passed
 * in. The table figure does all the drawing, and Recalculate and Destroy both forward to it. The
 * constructor computes the figure once before attaching the private canvases. Destroy first
 * destroys the figure and then detaches the same five canvases the constructor attached.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using System.Windows.Controls;
using log4net;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.DrawingObject
{
		public class SoilTableSummaryDO : Canvas
		{
			private static readonly ILog logger = LogManager.GetLogger(typeof(SoilTableSummaryDO));

			#region fields

			private GeometryInfo GeometryInfo;
			private Canvas Canvas;
			private Stage Stage;

			private SoilSummaryTableFigure SoilTableSummaryFigure;

			private Canvas ViewCanvas;
			private Canvas SensitiveCanvas;
			private Canvas EditCanvas;
			private Canvas OverlayedInfoCanvas;
			private Canvas ExtraInfoCanvas;
			private Canvas ExternalViewCanvas;
			private Canvas ExternalSensitiveCanvas;
			private Canvas ExternalEditCanvas;
			private Canvas ExternalOverlayedInfoCanvas;
			private Canvas ExternalExtraInfoCanvas;

			#endregion
			public SoilTableSummaryDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, Stage stage)
			{
				this.GeometryInfo = geometryInfo;
				this.Canvas = externalViewCanvas;
				this.Stage = stage;

				ViewCanvas = new Canvas();
				SensitiveCanvas = new Canvas();
				EditCanvas = new Canvas();
				OverlayedInfoCanvas = new Canvas();
				ExtraInfoCanvas = new Canvas();
				ExternalViewCanvas = externalViewCanvas;
				ExternalSensitiveCanvas = externalSensitiveCanvas;
				ExternalEditCanvas = externalEditCanvas;
				ExternalOverlayedInfoCanvas = externalOverlayedInfoCanvas;
				ExternalExtraInfoCanvas = externalExtraInfoCanvas;

				// The figure gets the external edit canvas rather than the private EditCanvas,
				// together with the private sensitive canvas and this object, so its edit drawing
				// does not sit inside EditCanvas.
				SoilTableSummaryFigure = new SoilSummaryTableFigure(GeometryInfo, externalEditCanvas, SensitiveCanvas, this);
				// The first computation runs before the private canvases are attached to the
				// external ones.
				this.Recalculate();

				ExternalViewCanvas.Children.Add(ViewCanvas);
				ExternalSensitiveCanvas.Children.Add(SensitiveCanvas);
				ExternalEditCanvas.Children.Add(EditCanvas);
				ExternalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
				ExternalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);
			}
			#region public methods
			public void Recalculate()
			{
				SoilTableSummaryFigure.Recalculate();
			}

			public void Destroy()
			{
				SoilTableSummaryFigure.Destroy();

				// These removals mirror the five Add calls at the end of the constructor.
				ExternalViewCanvas.Children.Remove(ViewCanvas);
				ExternalSensitiveCanvas.Children.Remove(SensitiveCanvas);
				ExternalEditCanvas.Children.Remove(EditCanvas);
				ExternalOverlayedInfoCanvas.Children.Remove(OverlayedInfoCanvas);
				ExternalExtraInfoCanvas.Children.Remove(ExtraInfoCanvas);
			}
			#endregion
		}
}
