/*
 * Shows one spring on the drawing in two forms and lets the user reshape it with two drag handles.
 * A view figure draws the model spring, while an edit figure and the handles work on a
 * transfer-object copy. Dragging therefore changes only the copy, until the drop registers that
 * copy with the command manager as a modify action. Recalculate switches between the two forms
 * according to the view figure's selection state. A drag runs StartDragInit, repeated DragOver
 * calls, Drop and then DragAndDropFinished; the first step stores the dragged source object and
 * the clamp bounds that the later steps read.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ParatiePlus.Command;
using log4net;
using ParatiePlusModel.Model;
using Environment = ParatiePlusModel.Model.Environment;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Drawing.DrawingObject
{
	public class SpringDO : Canvas
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(SpringDO));

		#region fields

		private GeometryInfo GeometryInfo;
		private Canvas Canvas;

		private Spring Spring;
		private SpringTO SpringTO;
		private SpringFigure ViewSpringFigure;
		private SpringFigure EditSpringFigure;
		private SpringExtraInfoFigure ExtraInfoSpringFigure;

		private Canvas ViewCanvas;
		private Canvas SensitiveCanvas;
		private Canvas EditCanvas;
		private Canvas OverlayedInfoCanvas;
		private Canvas ExtraInfoCanvas;

		/// <summary>
		/// Index 0 is the start handle and index 1 the end handle; DragOver moves
		/// PointHandleList[1] directly when the start moves. The list stays empty when the copy has
		/// no X or Z.
		/// </summary>
		List<SpringPointHandle> PointHandleList;
		private SpringPointSourceObject SpringPointSourceObject;

		/// <summary>
		/// Bounds and the last pointer position of a drag, filled by PointHandle_StartDragInit and
		/// PointHandle_DragOver; only start-point drags use the min and max values.
		/// </summary>
		private double EditNewZ;
		private double EditNewX;
		private double EditMinZ;
		private double EditMinX;
		private double EditMaxX;
		private double EditMaxZ;
		private PhysicalLength Length = new PhysicalLength();
		#endregion

		#region constructor
		public SpringDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, Spring spring, bool active)
		{
			this.GeometryInfo = geometryInfo;
			this.Canvas = externalViewCanvas;
			this.Spring = spring;

			ViewCanvas = new Canvas();
			SensitiveCanvas = new Canvas();
			EditCanvas = new Canvas();
			OverlayedInfoCanvas = new Canvas();
			ExtraInfoCanvas = new Canvas();

			// The edit figure and the handles work on this copy, so dragging does not write to
			// Spring directly.
			this.SpringTO = SpringTO.CreateTO(Spring);

			// When the spring is not active there is no extra-info figure, and both spring figures
			// receive null for it.
			if (active)
			{
				this.ExtraInfoSpringFigure = new SpringExtraInfoFigure(GeometryInfo, ExtraInfoCanvas, this, SpringTO, active);
			}
			this.ViewSpringFigure = new SpringFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, Spring, active, this.ExtraInfoSpringFigure);
			this.EditSpringFigure = new SpringFigure(GeometryInfo, EditCanvas, EditCanvas, this, SpringTO, active, this.ExtraInfoSpringFigure);
			CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, SpringTO);

			externalViewCanvas.Children.Add(ViewCanvas);
			externalSensitiveCanvas.Children.Add(SensitiveCanvas);
			externalEditCanvas.Children.Add(EditCanvas);
			externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
			externalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

			//calcolo se selezionato anche qui, perché se una soletta è dell'ultima fase in cui esiste non c'è modo di selezionarla
			//nel canvas rosso che è vuoto perché traslato
			this.ViewSpringFigure.CheckSelected();
			this.EditSpringFigure.CheckSelected();
		}

		private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, SpringTO springTO)
		{
			PointHandleList = new List<SpringPointHandle>();

			if (springTO != null && springTO.X != null && springTO.Z != null)
			{
				// The start handle gets a vertical-resize cursor because its drag keeps X fixed
				// and changes only Z; the end handle below gets a move-all cursor because it sets
				// the angle.
				Cursor cursor = Cursors.SizeNS;

				//punto iniziale
				PointXZ pStart = new PointXZ(springTO.X, springTO.Z);
				SpringPointHandle hStart = new SpringPointHandle(geometryInfo, canvas, overlayedInfoCanvas, false, pStart,springTO);
				PointHandleList.Add(hStart);
				DragAndDrop dragAndDropCenter = new DragAndDrop();
				// The drag host is the parent of the external view canvas, and the source object
				// carries index 0 so the handlers know the start point is moving.
				dragAndDropCenter.Init(new SpringPointSourceObject(springTO, 0, hStart), hStart.Shape, Canvas.Parent as Canvas, PointHandle_StartDragInit, PointHandle_DragOver, PointHandle_Drop, PointHandle_DragAndDropFinished, cursor);

				cursor = Cursors.SizeAll;
				//punto finale
				PointXZ pEnd = GetEndPoint(springTO);
				SpringPointHandle hEnd = new SpringPointHandle(geometryInfo, canvas, overlayedInfoCanvas, true, pEnd, springTO);
				PointHandleList.Add(hEnd);
				DragAndDrop dragAndDropEnd = new DragAndDrop();
				dragAndDropEnd.Init(new SpringPointSourceObject(springTO, 1, hEnd), hEnd.Shape, Canvas.Parent as Canvas, PointHandle_StartDragInit, PointHandle_DragOver, PointHandle_Drop, PointHandle_DragAndDropFinished, cursor);
			}
		}

		public void Recalculate()
		{
			if (ExtraInfoSpringFigure != null)
			{
				ExtraInfoSpringFigure.Recalculate();
			}

			// A selected spring shows only the edit canvas, with the edit figure and handles
			// refreshed; otherwise the view and sensitive canvases show and the edit canvas is
			// collapsed.
			if (!ViewSpringFigure.Selected)
			{
				ViewCanvas.Visibility = Visibility.Visible;
				SensitiveCanvas.Visibility = Visibility.Visible;
				EditCanvas.Visibility = Visibility.Collapsed;

				if (ViewSpringFigure != null)
				{
					ViewSpringFigure.Recalculate();
				}
			}
			else
			{
				ViewCanvas.Visibility = Visibility.Collapsed;
				SensitiveCanvas.Visibility = Visibility.Collapsed;
				EditCanvas.Visibility = Visibility.Visible;

				if (EditSpringFigure != null)
				{
					EditSpringFigure.Recalculate();
				}

				if (PointHandleList != null)
				{
					foreach (SpringPointHandle pointHandle in PointHandleList)
					{
						pointHandle.Recalculate();
					}
				}
			}
		}

		public void Destroy(Canvas sensitiveCanvas)
		{
			// Only the private sensitive canvas is detached here, from the canvas the caller
			// passes in; the other inner canvases stay inside their external canvases.
			if (ViewSpringFigure != null)
			{
				sensitiveCanvas.Children.Remove(SensitiveCanvas);
				ViewSpringFigure.Destroy();
			}

			if (EditSpringFigure != null)
			{
				EditSpringFigure.Destroy();
			}

			if (ExtraInfoSpringFigure != null)
			{
				ExtraInfoSpringFigure.Destroy();
			}
		}

		public bool PointHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
		{
			SpringPointSourceObject = dragSourceObject as SpringPointSourceObject;

			// For the start point, the X bounds collapse to the current X so the drag cannot
			// change X, and Z is bounded by the wall extension read from the model service;
			// end-point drags set no bounds.
			if (SpringPointSourceObject.PointIndex == 0)
			{
				EditMinX = EditMaxX =  SpringPointSourceObject.SpringTO.X.Value.Value;

				Tuple<PhysicalLength, PhysicalLength> extension = ServiceLocator.MainModelService.GetWallExtension(SpringPointSourceObject.SpringTO.Wall); 
				EditMinZ = extension.Item1.Value.Value;
				EditMaxZ = extension.Item2.Value.Value;
			}

			SpringPointSourceObject.Handle.SetDragBrush();
			return true;
		}

		public bool PointHandle_DragOver(Object sender, DragEventArgs e)
		{
			double x = e.GetPosition(EditCanvas).X;
			double y = e.GetPosition(EditCanvas).Y;
			double newX = GeometryInfo.XStoXP(x);
			double newZ = GeometryInfo.YStoZP(y);

			// Snapping is skipped only when the modifiers are exactly Control; Control held with
			// Shift still snaps.
			if (Keyboard.Modifiers != ModifierKeys.Control)
			{
				newX = GeometryInfo.SnapX(newX);
				newZ = GeometryInfo.SnapZ(newZ);
			}

			EditNewX = newX;
			EditNewZ = newZ;

			if (SpringPointSourceObject.PointIndex == 0)
			{
				// Muovo punto iniziale 
				// Muovo la Z se è dentro l'intervallo consentito
				// Muovo la X se è dentro l'intervallo consentito
				if (EditNewX < EditMinX)
				{
					EditNewX = EditMinX;
				}
				else if (EditNewX > EditMaxX)
				{
					EditNewX = EditMaxX;
				}
				
				if (EditNewZ > EditMaxZ)
				{
					EditNewZ = EditMaxZ;
				}
				else if (EditNewZ < EditMinZ)
				{
					EditNewZ = EditMinZ;
				}

				//punto iniziale
				PointXZ oldStart = new PointXZ(SpringPointSourceObject.SpringTO.X, SpringPointSourceObject.SpringTO.Z);

				//punto finale
				PointXZ oldEnd = GetEndPoint(SpringPointSourceObject.SpringTO);

				// Only Z is written to the copy; X stays where the clamp above left it.
				SpringPointSourceObject.SpringTO.Z.Value = EditNewZ;

				// The end handle moves by the same Z change so the spring keeps its direction. For
				// example, start Z -2, end Z -3 and new Z -5 give end Z -3 - (-2 - -5) = -6.
				PointHandleList[1].CenterP.Z = new PhysicalLength(oldEnd.Z.Value.Value - (((oldStart.Z.Value.Value) - EditNewZ)));
				SpringPointSourceObject.Handle.CenterP.X.Value = EditNewX;
				SpringPointSourceObject.Handle.CenterP.Z.Value = EditNewZ;
			}
			else
			{
				// Muovo l'angolo 
				PointXZ p0 = new PointXZ(SpringPointSourceObject.SpringTO.X, SpringPointSourceObject.SpringTO.Z);
				// The angle comes from the horizontal offset divided by the distance, with its
				// sign set by whether the pointer lies above or below the start in Z. For example,
				// with the pointer at the start's Z and one unit to its left, acos(1) = 0 and sign
				// -1 give an angle of 0.
				double distance = GeometryUtil.PointXZDistance(p0, new PointXZ(EditNewX, EditNewZ));

				double sign = -1;
				if (p0.Z.Value.Value > EditNewZ)
				{
					sign = 1;
				}

				//angolo interpretato in radianti
				double angleInRadiansFromX = sign * Math.Acos((p0.X.Value.Value - EditNewX) / distance);
				double angle = UomSystem.ConvertAngleFromRadian(angleInRadiansFromX, Environment.CurrentUomSystem);// angolo espresso nel sistema corrente
				// With the pointer exactly on the start, the distance is 0, the division gives NaN
				// and the previous angle is kept.
				if (!double.IsNaN(angleInRadiansFromX))
					SpringPointSourceObject.SpringTO.Angle = new PhysicalAngle(angle);

				// The end handle is not placed at the pointer but recomputed from the new angle,
				// so it keeps GetEndPoint's fixed length.
				SpringPointSourceObject.Handle.CenterP = GetEndPoint(SpringPointSourceObject.SpringTO);
			}

			Recalculate();
			return true;
		}

		public bool PointHandle_Drop(Object sender, DragEventArgs e)
		{
			// Drop packs the edited copy into stage-dependent data and registers a modify action;
			// nothing is written to the model spring here.
			StageSpringDependentDataTO stageSpringDependentDataTO = StageSpringDependentDataTO.CreateTO(SpringPointSourceObject.SpringTO);

			ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifySpringTOAction(SpringPointSourceObject.SpringTO, stageSpringDependentDataTO));

			return true;
		}

		public bool PointHandle_DragAndDropFinished()
		{
			// Restores the handle brush set at drag start and redraws.
			SpringPointSourceObject.Handle.SetNormalBrush();
			Recalculate();
			return true;
		}

		/// <summary>
		/// Computes the end handle position. A point one meter along +X from the start, in the
		/// current length unit, is rotated about the start by Angle - 180. The direction is then
		/// measured in screen coordinates, and a screen point one meter to the right of the start
		/// is rotated about the start by -aSb. This keeps the handle's screen length equal to one
		/// meter of X, whatever the X and Z scales are.
		/// </summary>
		public PointXZ GetEndPoint(SpringTO springTO)
		{
			PhysicalLength meterUnitToCurrentUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
			PointXZ pi = new PointXZ(springTO.X.Value.Value + meterUnitToCurrentUom.Value.Value, springTO.Z.Value.Value);

			// With angles in degrees, the angle 0 from the DragOver example gives a rotation of
			// -180, which puts pb one meter to the left of the start, where the pointer was.
			double angle2Rad = UomSystem.ConvertAngleToRadian(new PhysicalAngle(springTO.Angle.Value.Value - 180), Environment.CurrentUomSystem);

			PointXZ pb =GeometryUtil.RotatePointXZ(pi, angle2Rad, new PointXZ(springTO.X, springTO.Z));

			Point pSa =GeometryInfo.PointXZPtoPointS(new PointXZ(springTO.X, springTO.Z));
			Point pSb = GeometryInfo.PointXZPtoPointS(pb);

			//la x e la y finale rispetto il centro
			double sx = pSa.Y - pSb.Y;
			double sy = -(pSa.X - pSb.X);

			//il coseno ci da l'angolo in corrispondenza dell'origine
			//la tg assume valori positivi in 1 e 3 o negativi in 2 e 4 quindi va ritoccato l'angolo in base alle condizioni
			double aSb;
			// Atan only returns values between -π/2 and π/2, so π is added when sy is negative to
			// cover the whole circle; the sy == 0 cases are handled first to avoid dividing by
			// zero.
			if (sy == 0 && sx > 0)
			{
				aSb = Math.PI / 2;
			}
			else if (sy == 0 && sx < 0)
			{
				aSb = -Math.PI / 2;
			}
			else if (sy < 0)
			{
				aSb = Math.Atan(sx / sy) + Math.PI;
			}
			else
			{
				// For example, when pb lies straight to the right of the start on screen, sx is 0
				// and sy is positive, so aSb is 0 and the one-meter point is used without
				// rotation.
				aSb = Math.Atan(sx / sy);
			}

			Point pSbb = GeometryUtil.RotatePoint(GeometryInfo.PointXZPtoPointS(new PointXZ(springTO.X.Value.Value + meterUnitToCurrentUom.Value.Value, springTO.Z.Value.Value)), -aSb, pSa);
			return GeometryInfo.PointStoPointXZP(pSbb);
		}


		#endregion
	}
}
