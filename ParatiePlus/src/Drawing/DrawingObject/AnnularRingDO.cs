/*
 * Draws one annular ring on a set of layered canvases and lets the user drag its center vertically
 * to edit it. The constructor builds private child canvases, a transfer-object copy of the ring, a
 * view figure and an edit figure (plus an extra-info figure only when active), and one drag
 * handle, then attaches each child canvas to its external canvas. Recalculate switches between the
 * view and edit layers depending on whether the view figure is selected. During a drag,
 * PointHandle_StartDragInit fixes the allowed X and Z range, PointHandle_DragOver writes the
 * clamped Z into the transfer object and the handle, PointHandle_Drop registers a modify action,
 * and PointHandle_DragAndDropFinished restores the handle's brush.
 */
using log4net;
using log4net.Repository.Hierarchy;
using Microsoft.Win32;
using ParatiePlus.Command;
using ParatiePlus.Drawing;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Window = System.Windows.Window;

namespace ParatiePlus.Drawing.DrawingObject
{
	public class AnnularRingDO:Canvas
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(AnnularRingDO));

		private GeometryInfo GeometryInfo;

		private Canvas Canvas;

		private AnnularRing AnnularRing;
		private AnnularRingTO AnnularRingTO;

		private AnnularRingFigure ViewAnnularRingTOFigure;
		private AnnularRingFigure EditAnnularRingTOFigure;
		private AnnularRingExtraInfoFigure ExtraInfoAnnularRingTOFigure;

		private Canvas ViewCanvas;
		private Canvas SensitiveCanvas;
		private Canvas EditCanvas;
		private Canvas OverlayedInfoCanvas;
		private Canvas ExtraInfoCanvas;

		private List<AnnularRingPointHandle> PointHandleList;

		private PhysicalLength Length = new PhysicalLength();

		private AnnularRingPointSourceObject AnnularRingPointSourceObject;
		/// <summary>
		/// Drag state shared by the handlers: the Min/Max bounds are set in
		/// PointHandle_StartDragInit and the EditNew values are computed in PointHandle_DragOver.
		/// </summary>
		private double EditNewZ;
		private double EditNewX;
		private double EditMinZ;
		private double EditMinX;
		private double EditMaxX;
		private double EditMaxZ;
		public AnnularRingDO(GeometryInfo geometryInfo, 
							Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas,
							AnnularRing annularRing, bool active)
		{
			GeometryInfo = geometryInfo;
			Canvas = externalViewCanvas;
			AnnularRing = annularRing;

			ViewCanvas = new Canvas();
			SensitiveCanvas = new Canvas();
			EditCanvas = new Canvas();
			OverlayedInfoCanvas = new Canvas();
			ExtraInfoCanvas = new Canvas();

			// The handle and the drop action work on this transfer object, while the figures
			// receive the model ring itself.
			AnnularRingTO = AnnularRingTO.CreateTO(annularRing);

			if (active)
			{
				// Only active rings get an extra-info figure; otherwise this field stays null and
				// null is what both figures below receive.
				ExtraInfoAnnularRingTOFigure = new AnnularRingExtraInfoFigure(GeometryInfo, ExtraInfoCanvas, this, annularRing, active);
			}

			ViewAnnularRingTOFigure = new AnnularRingFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, annularRing, active, ExtraInfoAnnularRingTOFigure);
			// The edit figure uses EditCanvas both for drawing and as its sensitive canvas.
			EditAnnularRingTOFigure = new AnnularRingFigure(GeometryInfo, EditCanvas, EditCanvas, this, annularRing, active, ExtraInfoAnnularRingTOFigure);

			// CreateEditHandler reads Canvas.Parent, so the Canvas field must be assigned before
			// this call.
			CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, AnnularRingTO);

			externalViewCanvas.Children.Add(ViewCanvas);
			externalSensitiveCanvas.Children.Add(SensitiveCanvas);
			externalEditCanvas.Children.Add(EditCanvas);
			externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
			externalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

			ViewAnnularRingTOFigure.CheckSelected();
			EditAnnularRingTOFigure.CheckSelected();
		}

		private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, AnnularRingTO annularRingTO)
		{
			PointHandleList = new List<AnnularRingPointHandle>();

			// No handle is made when the transfer object or either coordinate is null, which
			// leaves PointHandleList empty and the ring not draggable.
			if (annularRingTO != null)
			{
				if (annularRingTO.X != null && annularRingTO.Z != null)
				{
					// The vertical-resize cursor matches PointHandle_DragOver, where X is pinned
					// and only Z can change.
					Cursor cursor = Cursors.SizeNS;
					PointXZ centerpointAnnularRing = new PointXZ(annularRingTO.X, annularRingTO.Z);
					AnnularRingPointHandle pointHandle = new AnnularRingPointHandle(geometryInfo, canvas, overlayedInfoCanvas, false, centerpointAnnularRing, annularRingTO);
					PointHandleList.Add(pointHandle);

					DragAndDrop dragAndDrop = new DragAndDrop();
					// The drag area is the parent of the external view canvas, and the four
					// callbacks are this class's PointHandle_ methods.
					dragAndDrop.Init(new AnnularRingPointSourceObject(annularRingTO, pointHandle), pointHandle.Shape,
						Canvas.Parent as Canvas,
						new Func<object, System.Windows.Input.MouseEventArgs, bool>(PointHandle_StartDragInit),
						new Func<object, DragEventArgs, bool>(PointHandle_DragOver),
						new Func<object, DragEventArgs, bool>(PointHandle_Drop),
						new Func<bool>(PointHandle_DragAndDropFinished),
						cursor);
				}
			}
		}

		public void Recalculate()
		{

			if (ExtraInfoAnnularRingTOFigure != null)
			{
				ExtraInfoAnnularRingTOFigure.Recalculate();
			}

			// When unselected, the view and sensitive canvases are shown. When selected, those are
			// hidden and the edit canvas is shown with its handles.
			if (!ViewAnnularRingTOFigure.Selected)
			{
				ViewCanvas.Visibility = Visibility.Visible;
				SensitiveCanvas.Visibility = Visibility.Visible;
				EditCanvas.Visibility = Visibility.Hidden;

				if (ViewAnnularRingTOFigure != null)
				{
					ViewAnnularRingTOFigure.Recalculate();
				}
			}
			else
			{
				ViewCanvas.Visibility = Visibility.Hidden;
				SensitiveCanvas.Visibility = Visibility.Hidden;
				EditCanvas.Visibility = Visibility.Visible;
				if (EditAnnularRingTOFigure != null) 
				{ 
					EditAnnularRingTOFigure.Recalculate();
				}
				if (PointHandleList!=null)
				{
					foreach (AnnularRingPointHandle pointHandle in PointHandleList)
					{
						pointHandle.Recalculate();
					}
				}
			}
		}

		public void Destroy(Canvas sensitiveCanvas)
		{
			if (ViewAnnularRingTOFigure != null)
			{
				// This removes only the sensitive child canvas, from the canvas passed in; the
				// other child canvases stay attached to their external canvases.
				sensitiveCanvas.Children.Remove(SensitiveCanvas);
				ViewAnnularRingTOFigure.Destroy();
			}
			if (EditAnnularRingTOFigure != null)
			{
				EditAnnularRingTOFigure.Destroy();
			}

			if (ExtraInfoAnnularRingTOFigure != null) {
				ExtraInfoAnnularRingTOFigure.Destroy();
			}
		}

		public bool PointHandle_StartDragInit(object dragSourceObject, System.Windows.Input.MouseEventArgs e)
		{
			AnnularRingPointSourceObject = dragSourceObject as AnnularRingPointSourceObject;

			// Min and max X are both set to the current X, so X is pinned. For example, with X =
			// 3.0 any mouse X is clamped back to 3.0.
			EditMinX = EditMaxX = AnnularRingPointSourceObject.AnnularRingTO.X.Value.Value;

			// The Z bounds are the extension of the ring's wall from the main model service, with
			// Item1 used as the minimum and Item2 as the maximum.
			Tuple<PhysicalLength, PhysicalLength> ZMinZMax = ServiceLocator.MainModelService.GetWallExtension(AnnularRingPointSourceObject.AnnularRingTO.Wall);
			EditMinZ = ZMinZMax.Item1.Value.Value;
			EditMaxZ = ZMinZMax.Item2.Value.Value;

			AnnularRingPointSourceObject.Handle.SetDragBrush();
			return true;
		}
		public bool PointHandle_DragOver(object sender, DragEventArgs e)
		{
			// The mouse position on the edit canvas is converted to physical X and Z through
			// GeometryInfo.
			double mouseX_onEdit = e.GetPosition(EditCanvas).X;
			double mouseY_onEdit = e.GetPosition(EditCanvas).Y;

			double xP = GeometryInfo.XStoXP(mouseX_onEdit);
			double zP = GeometryInfo.YStoZP(mouseY_onEdit);

			// Snapping is skipped only when Control alone is held. Because the test is an
			// equality, Control together with Shift still snaps.
			if (Keyboard.Modifiers != ModifierKeys.Control)
			{
				xP = GeometryInfo.SnapX(xP);
				zP = GeometryInfo.SnapZ(zP);
			}

			// Verifica dei vincoli
			EditNewX = xP;
			EditNewZ = zP;

			// Vincoli sulla X
			if (EditNewX < EditMinX) { EditNewX = EditMinX; }
			else if (EditNewX > EditMaxX) { EditNewX = EditMaxX; }

			// Vincoli sulla Z
			if (EditNewZ > EditMaxZ) { EditNewZ = EditMaxZ; }
			else if (EditNewZ < EditMinZ) { EditNewZ = EditMinZ; }

			// Only Z is written back, so X stays unchanged. For example, with EditMinZ = -10,
			// EditMaxZ = 0 and a snapped zP of 2.5, the stored Z becomes 0.
			AnnularRingPointSourceObject.AnnularRingTO.Z.Value = EditNewZ;
			AnnularRingPointSourceObject.Handle.CenterP.Z.Value = EditNewZ;
			// This redraws the edit figure and handle live from the edited transfer object while
			// the drag goes on.
			Recalculate();
			return true;
		}
		public bool PointHandle_Drop(object sender, DragEventArgs e)
		{
			// On drop, stage-dependent data is built from the edited transfer object, and the
			// change is passed to the command manager as a modify action.
			StageAnnularRingDependentDataTO newStageAnnularRingDependentDataTO = StageAnnularRingDependentDataTO.CreateTO(AnnularRingPointSourceObject.AnnularRingTO);
			ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyAnnularRingTOAction(AnnularRingPointSourceObject.AnnularRingTO, newStageAnnularRingDependentDataTO));
			return true;
		}
		public bool PointHandle_DragAndDropFinished()
		{
			// This undoes the drag brush set in PointHandle_StartDragInit and redraws with the
			// final values.
			AnnularRingPointSourceObject.Handle.SetNormalBrush();
			Recalculate();
			return true;
		}
	}
}
