/*
 * Draws one 3D building on view and edit canvases and switches between them according to
 * selection. The constructor looks up the building's design section and makes a transfer-object
 * copy. It then builds a view figure from the model building and an edit figure from the copy, and
 * attaches its four child canvases to the external ones. Recalculate shows the view canvas while
 * the view figure is unselected and the edit canvas otherwise, redrawing only the figure that is
 * shown.
 */
using log4net;
using log4net.Repository.Hierarchy;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Window = System.Windows.Window;

namespace ParatiePlus.Drawing.DrawingObject
{
	public class Building3DDO:Canvas
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(Building3DDO));

		private GeometryInfo GeometryInfo;

		private Canvas Canvas;

		private Building3D Building3D;
		private DesignSection DesignSection;
		private Building3DTO Building3DTO;

		private Building3DFigure ViewBuilding3DFigure;
		private Building3DFigure EditBuilding3DFigure;

		private Canvas ViewCanvas;
		private Canvas SensitiveCanvas;
		private Canvas EditCanvas;
		private Canvas OverlayedInfoCanvas;

		public Building3DDO(GeometryInfo geometryInfo, Canvas externalViewCanvas , Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Building3D building3D, bool active)
		{
			GeometryInfo = geometryInfo;

			Canvas = externalViewCanvas;
			Building3D = building3D;
			DesignSection = ServiceLocator.Building3DService.GetDesignSectionByBuilding3D(Building3D);

			ViewCanvas = new Canvas();
			SensitiveCanvas = new Canvas();
			EditCanvas = new Canvas();
			OverlayedInfoCanvas = new Canvas();

			Building3DTO = Building3DTO.CreateTO(Building3D);

			ViewBuilding3DFigure = new Building3DFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, Building3D, active);
			// The edit figure gets the transfer-object copy, while the view figure gets the model
			// building itself.
			EditBuilding3DFigure = new Building3DFigure(GeometryInfo, EditCanvas, EditCanvas, this, Building3DTO, active);

			CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, Building3DTO);

			externalViewCanvas.Children.Add(ViewCanvas);
			externalSensitiveCanvas.Children.Add(SensitiveCanvas);
			externalEditCanvas.Children.Add(EditCanvas);
			externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);

			ViewBuilding3DFigure.CheckSelected();
			EditBuilding3DFigure.CheckSelected();
		}

		private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, Building3DTO building3DTO)
		{
		}

		public void Recalculate()
		{
			// Only the view and edit canvases change visibility here; the sensitive and overlay
			// canvases keep theirs.
			if (!ViewBuilding3DFigure.Selected)
			{
				ViewCanvas.Visibility = Visibility.Visible;
				EditCanvas.Visibility = Visibility.Hidden;

				if (ViewBuilding3DFigure != null)
				{
					ViewBuilding3DFigure.Recalculate();
				}
			}
			else
			{
				ViewCanvas.Visibility = Visibility.Hidden;
				EditCanvas.Visibility = Visibility.Visible;
				if (EditBuilding3DFigure != null) 
				{ 
					EditBuilding3DFigure.Recalculate();
				}
			}
		}

		public void Destroy(Canvas sensitiveCanvas)
		{
			if (ViewBuilding3DFigure != null)
			{
				// Only the sensitive child canvas is removed, from the canvas passed in, and only
				// when the view figure exists.
				sensitiveCanvas.Children.Remove(SensitiveCanvas);
				ViewBuilding3DFigure.Destroy();
			}
			if (EditBuilding3DFigure != null)
			{
				EditBuilding3DFigure.Destroy();
			}
		}
	}
}
