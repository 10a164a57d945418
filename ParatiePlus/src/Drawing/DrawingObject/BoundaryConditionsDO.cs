/*
 * Draws the seepage boundary conditions of one stage as point and line figures on private child
 * canvases attached to external layer canvases. The constructor keeps the external canvases,
 * builds the figures from the stage's filtration mesh, and then attaches the child canvases;
 * Destroy destroys the figures and detaches the canvases. Figures exist only when the stage has
 * water data with filtration analysis on and a mesh. In that case every region, surface, external
 * contour and inner contour is walked. Recalculate and Destroy act on the view figure list.
 */
using log4net;
using log4net.Repository.Hierarchy;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Security.Authentication;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;

namespace ParatiePlus.Drawing.DrawingObject
{
	public class BoundaryConditionsDO : Canvas
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(BoundaryConditionsDO));
		private GeometryInfo GeometryInfo;
		private Canvas Canvas;

		private Stage Stage;

		private List<IBoundaryCondition> ViewBoundaryConditionFigures;
		private List<IBoundaryCondition> EditBoundaryConditionFigures;

		private Canvas ViewCanvas;
		private Canvas SensitiveCanvas;
		private Canvas EditCanvas;
		private Canvas OverlayedInfoCanvas;
		private Canvas ExtraInfoCanvas;

		/// <summary>
		/// The external canvases are kept so that Destroy can detach each child canvas from the
		/// same parent it was added to.
		/// </summary>
		private Canvas ExternalViewCanvas;
		private Canvas ExternalSensitiveCanvas;
		private Canvas ExternalEditCanvas;
		private Canvas ExternalOverlayedInfoCanvas;
		private Canvas ExternalExtraInfoCanvas;


		public BoundaryConditionsDO(GeometryInfo geometryInfo,
										Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas,
										Stage stage
										)
		{
			GeometryInfo = geometryInfo;
			Canvas = externalViewCanvas;

			Stage = stage;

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

			ViewBoundaryConditionFigures = new List<IBoundaryCondition>();
			EditBoundaryConditionFigures = new List<IBoundaryCondition>();

			CreateFigures();

			ExternalViewCanvas.Children.Add(ViewCanvas);
			ExternalSensitiveCanvas.Children.Add(SensitiveCanvas);
			ExternalEditCanvas.Children.Add(EditCanvas);
			ExternalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
			ExternalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

		}

		public void Recalculate(	)
		{
			foreach(IBoundaryCondition boundaryCondition in ViewBoundaryConditionFigures)
			{
				boundaryCondition.Recalculate();
			}
		}

		public void Destroy(Canvas sensitiveCanvas)
		{
			// Each figure is destroyed first, and then all five child canvases are removed from
			// their stored external canvases.
			foreach (IBoundaryCondition boundaryCondition in ViewBoundaryConditionFigures)
			{
				boundaryCondition.Destroy();
			}
			ExternalViewCanvas.Children.Remove(ViewCanvas);
			ExternalSensitiveCanvas.Children.Remove(SensitiveCanvas);
			ExternalEditCanvas.Children.Remove(EditCanvas);
			ExternalOverlayedInfoCanvas.Children.Remove(OverlayedInfoCanvas);
			ExternalExtraInfoCanvas.Children.Remove(ExtraInfoCanvas);
		}

		private void CreateFigures()
		{
			// The null check on Water comes first, so UseFiltrationAnalysis and Mesh are read only
			// when water data exists.
			if(Stage.Water !=null && Stage.Water.UseFiltrationAnalysis && Stage.Water.Mesh!=null)
			{
				foreach (SeepageRegion region in Stage.Water.Mesh.Surfaces)
				{
					foreach (SeepageSurface surface in region.Surfaces)
					{
						CreateFigureForSurface(surface.ExternalContour);
						foreach (List<SeepageLine> internalCoutour in surface.InnerContour)
						{
							CreateFigureForSurface(internalCoutour);
						}
					}
				}
			}
		}

		private void CreateFigureForSurface(List<SeepageLine> lines)
		{
			// The design section's X limits mark the left and right edges that the checks below
			// test against.
			DesignSection designSection = Stage.Parent;
			double minX = designSection.XMin.Value.Value;
			double maxX = designSection.XMax.Value.Value;
			foreach (SeepageLine seepageLine in lines)
			{
				// A line whose two ends share X is vertical.
				if (seepageLine.P1.X.Value.Value == seepageLine.P2.X.Value.Value)
				{
					// Since both ends share X, this holds when the line lies on either edge. With
					// XMin = 0 and XMax = 20, a line from (20,-5) to (20,-10) matches through
					// P2.X.
					if(seepageLine.P1.X.Value.Value == minX || seepageLine.P2.X.Value.Value == maxX)
					{
						// A point figure is made for P1 only, and only when P1 carries a total or
						// an excess pressure value.
						if((seepageLine.P1.TotalPressure!=null && seepageLine.P1.TotalPressure.Value.HasValue) || (seepageLine.P1.ExcessPressure != null && seepageLine.P1.ExcessPressure.Value.HasValue))
						{
							//create point
							BoundaryConditionPointFigure pointBCFig = new BoundaryConditionPointFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, OverlayedInfoCanvas, this, seepageLine.P1);
							ViewBoundaryConditionFigures.Add(pointBCFig);
						}
						// A line carrying both excess and total pressure gets two line figures,
						// one for each condition.
						if (seepageLine.ExcessPressure.HasValue)
						{
							// create line
							BoundaryConditionLineFigure lineBCFigE = new BoundaryConditionLineFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, OverlayedInfoCanvas, this, seepageLine);
							ViewBoundaryConditionFigures.Add(lineBCFigE);
						}
						if (seepageLine.TotalPressure.HasValue)
						{
							//create line
							BoundaryConditionLineFigure lineBCFigT = new BoundaryConditionLineFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, OverlayedInfoCanvas, this, seepageLine);
							ViewBoundaryConditionFigures.Add(lineBCFigT);
						}
						// Skips the general checks below, so an edge line does not get its line
						// figures a second time.
						continue;
					}
				}
				// se non sono contorni a x costante
				if (seepageLine.ExcessPressure.HasValue)
				{
					// Reached by every line that is not vertical on a section edge. Such lines get
					// line figures only, never a point figure.
					BoundaryConditionLineFigure lineBCFigE = new BoundaryConditionLineFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, OverlayedInfoCanvas, this, seepageLine);
					ViewBoundaryConditionFigures.Add(lineBCFigE);
				}

				if (seepageLine.TotalPressure.HasValue)
				{
					BoundaryConditionLineFigure lineBCFigT = new BoundaryConditionLineFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, OverlayedInfoCanvas, this, seepageLine);
					ViewBoundaryConditionFigures.Add(lineBCFigT);
				}
			}
		}
	}
}
