/*
 * Draws one tieback on a stack of WPF canvas layers and lets the user reshape it by dragging
 * handles. The constructor builds the view figure on the model tieback, and the edit figure and
 * handles on a TieBackTO built from it. It then attaches five private canvases to the caller's
 * layers. Recalculate shows either the view layers or the edit layer, depending on whether the
 * view figure is selected. Each drag follows one sequence: StartDragInit stores the bounds in the
 * Edit fields, DragOver clamps the mouse position and rewrites the TO and handle centers, Drop
 * registers a ModifyTieBackTOAction, and DragAndDropFinished restores the handle brush. Static
 * helpers compute the middle, end and bond points and the bond outline from X, Z, Angle and the
 * two lengths.
 */
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParatiePlus.Drawing.DrawingObject
{
	/// <summary>
	/// All drawing goes into the private canvases created in the constructor, which are added as
	/// children of the externally supplied layers rather than of this instance.
	/// </summary>
	public class TieBackDO : Canvas
	{
		#region CLASS FIELDS

		//LIST
		private List<TieBackPointHandle> PointHandleList;

		//GRAHICS COMPONENT
		private GeometryInfo GeometryInfo;
		/// <summary>
		/// Holds the external view canvas. Its Parent, cast to Canvas, is the area every
		/// DragAndDrop in CreateEditHandler is bound to.
		/// </summary>
		private Canvas Canvas;
		/// <summary>
		/// Model tieback drawn by the view figure. Drags never write to it directly.
		/// </summary>
		private ParatiePlusModel.Model.ModelObject.TieBack TieBack = null;
		/// <summary>
		/// Working copy that the edit figure and the handles read, that drags rewrite, and that
		/// Drop passes to ModifyTieBackTOAction.
		/// </summary>
		private TieBackTO TieBackTO;
		/// <summary>
		/// Draws the model tieback on ViewCanvas and SensitiveCanvas. Its Selected flag drives
		/// Recalculate.
		/// </summary>
		private TieBackFigure ViewTieBackFigure;
		/// <summary>
		/// Draws the TO on EditCanvas, passed as both its drawing and sensitive canvas.
		/// </summary>
		private TieBackFigure EditTieBackFigure;
		/// <summary>
		/// Null unless the tieback was created active. Both figures receive it even when it is
		/// null.
		/// </summary>
		private TieBackExtraInfoFigure ExtraInfoTieBackFigure;
		/// <summary>
		/// Private layers, each added to the matching external canvas at construction. Recalculate
		/// toggles the visibility of the first three.
		/// </summary>
		private Canvas ViewCanvas = null;
		private Canvas SensitiveCanvas = null;
		private Canvas EditCanvas = null;
		private Canvas OverlayedInfoCanvas = null;
		private Canvas ExtraInfoCanvas = null;

		//HANDLE
		private TieBackSegmentHandle SegmentHandle;

		//DRAG AND DROP
		private TieBackPointSourceObject TieBackPointSourceObject = null;
		/// <summary>
		/// Drag payload of the current point or segment drag, stored by the StartDragInit methods
		/// and read by the later callbacks.
		/// </summary>
		private TieBackSegmentSourceObject TieBackSegmentSourceObject = null;

		//DRAG AND DROP PARAMETERS
		private double EditMinX;
		/// <summary>
		/// Model-coordinate bounds set at drag start and used to clamp each DragOver position.
		/// </summary>
		private double EditMaxX;
		/// <summary>
		/// Clamped, possibly snapped target of the current drag step, in model X and Z.
		/// </summary>
		private double EditNewX;
		private double EditNewZ;
		private double EditMinZ;
		private double EditMaxZ;
		/// <summary>
		/// Mouse elevation at the start of a segment drag.
		/// </summary>
		private double EditStartMouseZ;
		/// <summary>
		/// Elevation of the middle point at the start of a segment drag. The segment drag's Z
		/// bounds are built from it for walls and geopiles.
		/// </summary>
		private double EditStartPointZ;

		private static readonly ILog logger = LogManager.GetLogger(typeof(TieBackDO));

		#endregion

		#region CONSTRUCTOR

		/// <summary>
		/// When active is false the extra-info figure is never created, so it stays null for the
		/// lifetime of this object.
		/// </summary>
		public TieBackDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, ParatiePlusModel.Model.ModelObject.TieBack tieBack, bool active)
		{
			this.GeometryInfo = geometryInfo;
			this.Canvas = externalViewCanvas;
			this.TieBack = tieBack;

			this.ViewCanvas = new Canvas();
			this.SensitiveCanvas = new Canvas();
			this.EditCanvas = new Canvas();
			this.OverlayedInfoCanvas = new Canvas();
			this.ExtraInfoCanvas = new Canvas();

			// The TO must exist before the edit figure and handles are built, because both are
			// given it.
			this.TieBackTO = TieBackTO.CreateTO(this.TieBack);

			if (active == true)
			{
				// The extra information must be displayed only if tieback is active
				this.ExtraInfoTieBackFigure = new TieBackExtraInfoFigure(this.GeometryInfo, this.ExtraInfoCanvas, this, this.TieBackTO, active);
			}

			// View phase drawing
			this.ViewTieBackFigure = new TieBackFigure(geometryInfo, this.ViewCanvas, this.SensitiveCanvas, this, this.TieBack, active, this.ExtraInfoTieBackFigure);

			// Edit phase drawing
			this.EditTieBackFigure = new TieBackFigure(geometryInfo, this.EditCanvas, this.EditCanvas, this, this.TieBackTO, active, this.ExtraInfoTieBackFigure);

			// Handles are placed on the edit layer, with their info drawn on the overlay layer.
			this.CreateEditHandler(geometryInfo, this.EditCanvas, this.OverlayedInfoCanvas, this.TieBackTO);

			// Each private layer joins the external layer of the same role, so stacking order
			// among layers is decided by the caller's canvases.
			externalViewCanvas.Children.Add(this.ViewCanvas);
			externalSensitiveCanvas.Children.Add(this.SensitiveCanvas);
			externalEditCanvas.Children.Add(this.EditCanvas);
			externalOverlayedInfoCanvas.Children.Add(this.OverlayedInfoCanvas);
			externalExtraInfoCanvas.Children.Add(this.ExtraInfoCanvas);

			// Applies the initial selection state to both figures. Recalculate reads
			// ViewTieBackFigure.Selected to choose which layer to show.
			this.ViewTieBackFigure.CheckSelected();
			this.EditTieBackFigure.CheckSelected();
		}

		/// <summary>
		/// Creates point handle 0 at the link point (X, Z) and point handle 1 at the far end, in
		/// that order, plus a segment handle at the midpoint. The drag handlers index
		/// PointHandleList[0] and [1] by this order, and the source objects carry the same index as
		/// PointIndex. Handles and drags are wired only when both lengths have values; otherwise
		/// the list stays empty and SegmentHandle stays null.
		/// </summary>
		private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, TieBackTO tieBackTO)
		{
			#region CREATION OF HANDLE

			this.PointHandleList = new List<TieBackPointHandle>();

			#region Creation of point handle

			if (tieBackTO != null && tieBackTO.BondLength != null && tieBackTO.FreeLength != null)
			{
				if (tieBackTO.BondLength.Value.HasValue && tieBackTO.FreeLength.Value.HasValue)
				{
					Cursor cursorType;

					// Start point handle
					cursorType = Cursors.SizeNS;
					// The link point is the tieback head at the TO's X and Z. GetEndPoint and
					// GetMiddlePoint measure back from it.
					PointXZ centerP = new PointXZ(tieBackTO.X, tieBackTO.Z);

					TieBackPointHandle tieBackPointHandle = new TieBackPointHandle(geometryInfo, canvas, overlayedInfoCanvas, false, centerP, tieBackTO);
					this.PointHandleList.Add(tieBackPointHandle);

					DragAndDrop dragAndDropStartPoint = new DragAndDrop();
					// Index 0 marks the link-point drag. The callbacks below run against the
					// parent of the external view canvas.
					dragAndDropStartPoint.Init(
						new TieBackPointSourceObject(tieBackTO, 0, tieBackPointHandle), tieBackPointHandle.Shape,
						this.Canvas.Parent as Canvas,
						this.PointHandle_StartDragInit, this.PointHandle_DragOver, this.PointHandle_Drop, PointHandle_DragAndDropFinished, cursorType);

					// Fix point handle
					cursorType = Cursors.SizeAll;

					// The end point lies at bond plus free length from the link point along the
					// angle.
					centerP = TieBackDO.GetEndPoint(tieBackTO);

					tieBackPointHandle = new TieBackPointHandle(geometryInfo, canvas, overlayedInfoCanvas, true, centerP, tieBackTO);

					this.PointHandleList.Add(tieBackPointHandle);

					DragAndDrop dragAndDropBond = new DragAndDrop();
					// Index 1 marks the end-point drag. It uses a move-all cursor because both
					// coordinates can change.
					dragAndDropBond.Init(new TieBackPointSourceObject(tieBackTO, 1, tieBackPointHandle), tieBackPointHandle.Shape,
						this.Canvas.Parent as Canvas,
						this.PointHandle_StartDragInit, this.PointHandle_DragOver, this.PointHandle_Drop, PointHandle_DragAndDropFinished, cursorType);

					// Middle point handle
					PointXZ middlePointXZ = TieBackDO.GetMiddlePoint(this.TieBackTO);

					// Placed at half the total length, the same point GetMiddlePoint returns
					// during drags.
					this.SegmentHandle = new TieBackSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, middlePointXZ, 10, 8, tieBackTO);

					DragAndDrop dragAndDropSegment = new DragAndDrop();
					dragAndDropSegment.Init(new TieBackSegmentSourceObject(tieBackTO, this.SegmentHandle), this.SegmentHandle.Shape,
						this.Canvas.Parent as Canvas,
						this.SegmentHandle_StartDragInit, this.SegmentHandle_DragOver, this.SegmentHandle_Drop, SegmentHandle_DragAndDropFinished, Cursors.SizeNS);
				}
			}

			#endregion

			#endregion
		}


		#endregion

		#region UPDATE

		/// <summary>
		/// The extra-info figure is refreshed in both modes. Unselected: the view and sensitive
		/// layers show and the edit layer collapses. Selected: the reverse, and the edit figure and
		/// every handle are recalculated so they follow the TO during a drag.
		/// </summary>
		public void Recalculate()
		{
			if (this.ExtraInfoTieBackFigure != null)
			{
				this.ExtraInfoTieBackFigure.Recalculate();
			}

			if (this.ViewTieBackFigure.Selected == false)
			{
				this.ViewCanvas.Visibility = System.Windows.Visibility.Visible;
				this.SensitiveCanvas.Visibility = System.Windows.Visibility.Visible;
				this.EditCanvas.Visibility = System.Windows.Visibility.Collapsed;

				if (this.ViewTieBackFigure != null)
				{
					this.ViewTieBackFigure.Recalculate();
				}
			}
			else
			{
				this.ViewCanvas.Visibility = System.Windows.Visibility.Collapsed;
				this.SensitiveCanvas.Visibility = System.Windows.Visibility.Collapsed;
				this.EditCanvas.Visibility = System.Windows.Visibility.Visible;

				if (this.EditTieBackFigure != null)
				{
					this.EditTieBackFigure.Recalculate();
				}

				if (this.PointHandleList != null)
				{
					foreach (TieBackPointHandle tieBackHandle in this.PointHandleList)
					{
						tieBackHandle.Recalculate();
					}
				}

				if (this.SegmentHandle != null)
				{
					this.SegmentHandle.Recalculate();
				}

			}
		}

		/// <summary>
		/// Only the private sensitive canvas is removed from the passed canvas, and only when the
		/// view figure exists. Each figure that exists is then destroyed.
		/// </summary>
		public void Destroy(Canvas sensitiveCanvas)
		{
			if (this.ViewTieBackFigure != null)
			{
				sensitiveCanvas.Children.Remove(this.SensitiveCanvas);
				this.ViewTieBackFigure.Destroy();
			}

			if (this.EditTieBackFigure != null)
			{
				this.EditTieBackFigure.Destroy();
			}

			if (this.ExtraInfoTieBackFigure != null)
			{
				this.ExtraInfoTieBackFigure.Destroy();
			}
		}
		#endregion

		#region DRAG AND DROP

		#region STARTPOINTHANDLE DRAG AND DROP METHODS

		/// <summary>
		/// Sets the clamp box for a point drag. For the link point (index 0) on a wall with a base
		/// wall element, X is pinned to the current X and Z spans the wall extension. On a geopile,
		/// X is pinned to the pile X and Z spans bottom to top elevation. Otherwise the box is the
		/// whole design section of the current stage. For the end point, X and Z take the design
		/// section of the element, capped at the link point's elevation.
		/// </summary>
		public bool PointHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
		{
			this.TieBackPointSourceObject = dragSourceObject as TieBackPointSourceObject;

			Tuple<PhysicalLength, PhysicalLength> topLineExtension = null;

			if (this.TieBackPointSourceObject.PointIndex == 0)
			{
				if (this.TieBackPointSourceObject.TieBackTO.Wall != null && ServiceLocator.WallElementService.GetBaseWallElementByWallId(this.TieBackPointSourceObject.TieBackTO.Wall.Id) != null)
				{
					// It is a wall out from wall contruction phase
					this.EditMinX = this.EditMaxX = (double)this.TieBackPointSourceObject.TieBackTO.X.Value;
					// Item1 is used as the lower and Item2 as the upper elevation bound.
					topLineExtension = ServiceLocator.MainModelService.GetWallExtension(this.TieBackPointSourceObject.TieBackTO.Wall);
					this.EditMinZ = topLineExtension.Item1.Value.Value;
					this.EditMaxZ = topLineExtension.Item2.Value.Value;
				}
				else if (this.TieBackPointSourceObject.TieBackTO.GeopileOwner != null && ServiceLocator.GeopileService.GetGeopileById(this.TieBackPointSourceObject.TieBackTO.GeopileOwner.Id) != null)
				{
					// It is a geopile
					this.EditMinX = this.EditMaxX = (double)this.TieBackPointSourceObject.TieBackTO.GeopileOwner.X.Value;
					this.EditMinZ = (double)this.TieBackPointSourceObject.TieBackTO.GeopileOwner.BottomElevation.Value;
					this.EditMaxZ = (double)this.TieBackPointSourceObject.TieBackTO.GeopileOwner.TopElevation.Value;
				}
				else
				{
					DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;

					this.EditMinX = (double)designSection.XMin;
					this.EditMaxX = (double)designSection.XMax;

					this.EditMinZ = (double)designSection.ZMin;
					this.EditMaxZ = (double)designSection.ZMax;
				}
			}
			else
			{
				this.EditMinX = (double)ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(this.TieBackPointSourceObject.TieBackTO.Id).XMin.Value;
				this.EditMaxX = (double)ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(this.TieBackPointSourceObject.TieBackTO.Id).XMax.Value;

				this.EditMinZ = (double)ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(this.TieBackPointSourceObject.TieBackTO.Id).ZMin.Value;
				// Upper Z bound is the link elevation, so the end point cannot be dragged above
				// the head.
				this.EditMaxZ = (double)this.TieBackPointSourceObject.TieBackTO.Z.Value;
			}

			// Reverted by SetNormalBrush in PointHandle_DragAndDropFinished.
			this.TieBackPointSourceObject.Handle.SetDragBrush();

			return true;
		}

		/// <summary>
		/// Converts the mouse position to model X and Z, snaps it unless the modifiers are exactly
		/// Control, and clamps it to the box from StartDragInit. It then applies the link-point or
		/// end-point rule. Finally it moves the dragged handle, recentres the segment handle from
		/// the updated TO and redraws.
		/// </summary>
		public bool PointHandle_DragOver(object sender, DragEventArgs e)
		{
			Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;

			double newEditCanvasX = e.GetPosition(this.EditCanvas).X;
			double newEditCanvasY = e.GetPosition(this.EditCanvas).Y;

			double tempNewX = this.GeometryInfo.XStoXP(newEditCanvasX);
			double tempNewZ = this.GeometryInfo.YStoZP(newEditCanvasY);

			// Snapping is skipped only when Control is the sole modifier. Control with Shift still
			// snaps.
			if (Keyboard.Modifiers != ModifierKeys.Control)
			{
				// Snap on vertex
				tempNewX = GeometryInfo.SnapX(tempNewX);
				tempNewZ = GeometryInfo.SnapZ(tempNewZ);
			}

			this.EditNewX = tempNewX;
			this.EditNewZ = tempNewZ;

			if (this.EditNewX < this.EditMinX)
			{
				this.EditNewX = this.EditMinX;
			}
			else if (this.EditNewX > this.EditMaxX)
			{
				this.EditNewX = this.EditMaxX;
			}

			if (this.EditNewZ > this.EditMaxZ)
			{
				this.EditNewZ = this.EditMaxZ;
			}
			else if (this.EditNewZ < this.EditMinZ)
			{
				this.EditNewZ = this.EditMinZ;
			}

			// Both reference points are read from the TO before this step changes it. Each shift
			// below is measured against them.
			PointXZ tieBackLinkPoint = new PointXZ(this.TieBackPointSourceObject.TieBackTO.X, this.TieBackPointSourceObject.TieBackTO.Z);
			PointXZ tieBackFreeExtremePoint = TieBackDO.GetEndPoint(this.TieBackPointSourceObject.TieBackTO);

			// For the end point on a wall, an angle rejected by CheckIfAngleIsValid keeps the
			// handle's current X, so only Z follows the mouse.
			if (this.TieBackPointSourceObject.PointIndex == 1 && CheckIfAngleIsValid(tieBackLinkPoint) == false)
			{
				this.EditNewX = this.PointHandleList[1].CenterP.X.Value.Value;
			}

			// Link-point drag on a wall or geopile moves only Z. The end handle is shifted by the
			// same amount so the tieback translates parallel to itself. Example: link Z -2, end Z
			// -6, new Z -3 gives end Z -6 - (-2 - -3) = -7.
			if (this.TieBackPointSourceObject.PointIndex == 0)
			{
				if ((this.TieBackPointSourceObject.TieBackTO.Wall != null && ServiceLocator.WallElementService.GetBaseWallElementByWallId(this.TieBackPointSourceObject.TieBackTO.Wall.Id) != null) ||
					(this.TieBackPointSourceObject.TieBackTO.GeopileOwner != null && ServiceLocator.GeopileService.GetGeopileById(this.TieBackPointSourceObject.TieBackTO.GeopileOwner.Id) != null))
				{
					// LinkPoint can only be moved vertically
					this.TieBackPointSourceObject.TieBackTO.Z.Value = this.EditNewZ;
					// FreePoint can only be moved in parallel
					this.PointHandleList[1].CenterP.Z = new PhysicalLength(tieBackFreeExtremePoint.Z.Value.Value - (tieBackLinkPoint.Z.Value.Value - this.EditNewZ));
				}
				else
				{
					// Off walls and piles, a move that crosses a vertical top line keeps the link
					// X unchanged. Otherwise X follows the mouse and Z is replaced by the top-line
					// elevation at that X, so the head stays on the ground line.
					if (QuaveVia.PeldeRo_Utility.PeldeRo_Utility.DragPointIntersectVerticalTopLine(currentStage, tieBackLinkPoint, new PointXZ(this.EditNewX, this.EditNewZ)))
					{
						// Constraint horizontally fix point to never change when there is a vertical line
						this.EditNewX = (double)tieBackLinkPoint.X.Value;
					}
					else
					{
						this.TieBackPointSourceObject.TieBackTO.X.Value = this.EditNewX;
						// Free point ground line
						this.EditNewZ = (double)ModelAnalyzer.GetTopLineElevationOnX(this.EditNewX, currentStage).Z;
					}

					// LinkPoint is constrained to the levelLine
					this.TieBackPointSourceObject.TieBackTO.Z.Value = this.EditNewZ;
					// FreePoint can only be moved in parallel
					this.PointHandleList[1].CenterP.X = new PhysicalLength(tieBackFreeExtremePoint.X.Value.Value - (tieBackLinkPoint.X.Value.Value - this.EditNewX));
					this.PointHandleList[1].CenterP.Z = new PhysicalLength(tieBackFreeExtremePoint.Z.Value.Value - (tieBackLinkPoint.Z.Value.Value - this.EditNewZ));
				}
			}
			else
			{
				// With zero total length there is no direction to keep, so nothing is recomputed
				// and the clamped mouse point is used as is.
				double totalLength = this.TieBackPointSourceObject.TieBackTO.BondLength.Value.Value + this.TieBackPointSourceObject.TieBackTO.FreeLength.Value.Value;

				if (totalLength > 0)
				{
					// Mouse drag the end point of tieback
					PointXZ originalFixPoint = new PointXZ(this.EditNewX, this.EditNewZ);

					double distance = GeometryUtil.PointXZDistance(tieBackLinkPoint, originalFixPoint);

					if (distance > 0)
					{
						// Keeps the bond-to-total ratio while rescaling to the new distance.
						// Example: bond 6, free 4 gives 0.6, so a new distance of 15 yields bond 9
						// and free 6.
						double lengthPercentage = this.TieBackPointSourceObject.TieBackTO.BondLength.Value.Value / totalLength;

						// 1 for dragging the bottom point
						double controllEsitAngle = 1;

						// Acos only returns 0 to pi, so the sign is flipped when the new end lies
						// above the link point.
						if (tieBackLinkPoint.Z.Value.Value < this.EditNewZ)
						{
							// -1 for dragging the top point
							controllEsitAngle = -1;
						}

						this.TieBackPointSourceObject.TieBackTO.BondLength = new PhysicalLength(distance * lengthPercentage);
						this.TieBackPointSourceObject.TieBackTO.FreeLength = new PhysicalLength(distance * (1 - lengthPercentage));

						// Example: link (0, 0) and end (-4, -3) give distance 5 and acos(0.8) of
						// about 0.6435 rad, kept positive because the end is lower. GetEndPoint
						// then reproduces (0 - 5·0.8, 0 - 5·0.6).
						this.TieBackPointSourceObject.TieBackTO.Angle = new PhysicalAngle(UomSystem.ConvertAngleFromRadian((Math.Acos((tieBackLinkPoint.X.Value.Value - this.EditNewX) / distance)) * controllEsitAngle, ParatiePlusModel.Model.Environment.CurrentUomSystem));
					}
					else
					{
						// A zero distance would divide by zero in acos, so the handle returns to
						// the TO's current end point instead.
						this.EditNewX = (double)TieBackDO.GetEndPoint(this.TieBackPointSourceObject.TieBackTO).X.Value;
						this.EditNewZ = (double)TieBackDO.GetEndPoint(this.TieBackPointSourceObject.TieBackTO).Z.Value;
					}
				}
			}


			this.TieBackPointSourceObject.Handle.CenterP.X.Value = this.EditNewX;
			this.TieBackPointSourceObject.Handle.CenterP.Z.Value = this.EditNewZ;
			// Recomputed from the TO after its lengths, angle or position have changed, so the
			// segment handle stays at the middle.
			this.SegmentHandle.CenterP = TieBackDO.GetMiddlePoint(this.TieBackPointSourceObject.TieBackTO);

			this.Recalculate();
			return true;
		}

		/// <summary>
		/// Builds the stage-dependent data from the dragged TO and registers the modify action. No
		/// other method in this class hands the TO on.
		/// </summary>
		public bool PointHandle_Drop(object sender, DragEventArgs e)
		{
			StageTieBackDependentDataTO tieBackDependentDataTO = StageTieBackDependentDataTO.CreateTO(this.TieBackPointSourceObject.TieBackTO);
			ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyTieBackTOAction(this.TieBackPointSourceObject.TieBackTO, tieBackDependentDataTO));
			return true;
		}

		/// <summary>
		/// Restores the brush set at drag start and redraws from the current TO.
		/// </summary>
		public bool PointHandle_DragAndDropFinished()
		{
			this.TieBackPointSourceObject.Handle.SetNormalBrush();
			this.Recalculate();
			return true;
		}

		/// <summary>
		/// Computes the angle the tieback would have if its end moved to EditNewX/EditNewZ, using
		/// the same acos-and-sign rule as PointHandle_DragOver. Without a wall every angle passes,
		/// as does a zero distance. Angles from 89 to 91 always fail. With ExitCosine equal to 1,
		/// anything from 89 up fails; otherwise anything up to 91 fails. The comparison uses the
		/// current unit system's angle value.
		/// </summary>
		private bool CheckIfAngleIsValid(PointXZ originalFixPoint)
		{
			if (this.TieBackPointSourceObject.TieBackTO.Wall == null)
			{
				return true;
			}

			PointXZ newPointXZ = new PointXZ(this.EditNewX, this.EditNewZ);

			double distance = GeometryUtil.PointXZDistance(originalFixPoint, newPointXZ);

			if (distance > 0)
			{
				// 1 means dragging the bottom point
				// -1 means dragging the top point
				double EsitPointControl = 1;

				if (originalFixPoint.Z.Value.Value < this.EditNewZ)
				{
					EsitPointControl = -1;
				}

				PhysicalAngle newAngle = new PhysicalAngle(UomSystem.ConvertAngleFromRadian((Math.Acos((originalFixPoint.X.Value.Value - this.EditNewX) / distance)) * EsitPointControl, ParatiePlusModel.Model.Environment.CurrentUomSystem));

				if (newAngle >= 89 && newAngle <= 91)
				{
					return false;
				}

				if (this.TieBackPointSourceObject.TieBackTO.Wall.ExitCosine == 1)
				{
					// Wall out from right
					if (newAngle >= 89)
					{
						return false;
					}
				}
				else
				{
					// Wall out from left
					if (newAngle <= 91)
					{
						return false;
					}
				}
			}

			return true;
		}

		#endregion

		#region SEGMENTHANDLE DRAG AND DROP METHODS

		/// <summary>
		/// Sets the clamp range for dragging the whole tieback by its midpoint. For a wall or
		/// geopile, only Z moves. The offsets between the link Z and the extension bounds are moved
		/// onto the middle point, so the head stays within the wall extension or pile. Example:
		/// link -2, mid -5, extension (-10, 0) give offsets 8 and -2, so the middle point ranges
		/// from -13 to -3. Otherwise both X and Z ranges come from the design section and the
		/// stage's top line.
		/// </summary>
		public bool SegmentHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
		{
			this.TieBackSegmentSourceObject = dragSourceObject as TieBackSegmentSourceObject;

			Tuple<PhysicalLength, PhysicalLength> topLineExtension = null;

			double mouseZCanvasCoordinate = e.GetPosition(this.EditCanvas).Y;
			// Stored for the segment drag, in model units.
			this.EditStartMouseZ = this.GeometryInfo.YStoZP(mouseZCanvasCoordinate);

			PointXZ middlePointXZ = TieBackDO.GetMiddlePoint(this.TieBackSegmentSourceObject.TieBackTO);
			EditStartPointZ = (double)middlePointXZ.Z.Value;

			double minZOffset = 0;
			double maxZOffset = 0;

			if (this.TieBackSegmentSourceObject.TieBackTO.Wall != null && ServiceLocator.WallElementService.GetBaseWallElementByWallId(this.TieBackSegmentSourceObject.TieBackTO.Wall.Id) != null)
			{
				topLineExtension = ServiceLocator.MainModelService.GetWallExtension(this.TieBackSegmentSourceObject.TieBackTO.Wall);
				minZOffset = this.TieBackSegmentSourceObject.TieBackTO.Z.Value.Value - topLineExtension.Item1.Value.Value;
				maxZOffset = this.TieBackSegmentSourceObject.TieBackTO.Z.Value.Value - topLineExtension.Item2.Value.Value;
				EditMinZ = EditStartPointZ - minZOffset;
				EditMaxZ = EditStartPointZ - maxZOffset;

			}
			else if (this.TieBackSegmentSourceObject.TieBackTO.GeopileOwner != null && ServiceLocator.GeopileService.GetGeopileById(this.TieBackSegmentSourceObject.TieBackTO.GeopileOwner.Id) != null)
			{
				minZOffset = this.TieBackSegmentSourceObject.TieBackTO.Z.Value.Value - this.TieBackSegmentSourceObject.TieBackTO.GeopileOwner.BottomElevation.Value.Value;
				maxZOffset = this.TieBackSegmentSourceObject.TieBackTO.Z.Value.Value - this.TieBackSegmentSourceObject.TieBackTO.GeopileOwner.TopElevation.Value.Value;
				EditMinZ = EditStartPointZ - minZOffset;
				EditMaxZ = EditStartPointZ - maxZOffset;

			}
			else
			{
				DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;

				this.EditMinX = (double)designSection.XMin;
				this.EditMaxX = (double)designSection.XMax;
				// Positive when the link point lies right of the middle point. The X range is
				// narrowed on both sides by its absolute value. Example: section 0 to 100 with
				// offset 5 gives 5 to 95.
				double offsetX = this.TieBackSegmentSourceObject.TieBackTO.X.Value.Value - middlePointXZ.X.Value.Value;

				if (offsetX > 0)
				{
					this.EditMaxX = (double)designSection.XMax - offsetX;
					this.EditMinX = (double)designSection.XMin + offsetX;
				}
				else if (offsetX < 0)
				{
					this.EditMaxX = (double)designSection.XMax + offsetX;
					this.EditMinX = (double)designSection.XMin - offsetX;
				}
				else
				{
					this.EditMaxX = (double)designSection.XMax;
					this.EditMinX = (double)designSection.XMin;
				}

				topLineExtension = ModelAnalyzer.GetTopLineExtension(ServiceLocator.ApplicationService.CurrentStage);
				// Positive when the link point is above the middle point. The top-line extension
				// is shifted by it so the range applies to the midpoint.
				double offsetZ = this.TieBackSegmentSourceObject.TieBackTO.Z.Value.Value - middlePointXZ.Z.Value.Value;

				if (offsetZ > 0)
				{
					this.EditMaxZ = topLineExtension.Item2.Value.Value - offsetZ;

					// Subtracts offsetZ twice when testing against the section bottom. If the test
					// fails, the lower bound becomes ZMin plus offsetZ.
					if (topLineExtension.Item1.Value.Value - offsetZ - offsetZ > (double)designSection.ZMin)
					{
						this.EditMinZ = topLineExtension.Item1.Value.Value - offsetZ;
					}
					else
					{
						this.EditMinZ = (double)designSection.ZMin + offsetZ;
					}
				}
				else if (offsetZ < 0)
				{
					this.EditMaxZ = topLineExtension.Item2.Value.Value + offsetZ;
					this.EditMinZ = topLineExtension.Item1.Value.Value - offsetZ;
				}
				else
				{
					this.EditMaxZ = topLineExtension.Item2.Value.Value;
					this.EditMinZ = topLineExtension.Item1.Value.Value;
				}
			}

			// Reverted in SegmentHandle_DragAndDropFinished.
			this.TieBackSegmentSourceObject.Handle.SetDragBrush();

			return true;
		}

		/// <summary>
		/// Moves the whole tieback so its midpoint follows the mouse. middlePointXZ is read from
		/// the TO before any change, and every shift is the new midpoint minus that old one. For a
		/// wall or geopile only Z changes. Otherwise X follows the clamped mouse, and Z is then
		/// recomputed so the link point sits on the top line at its new X.
		/// </summary>
		public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
		{
			double newEditCanvasY = e.GetPosition(this.EditCanvas).Y;

			double newEditZ = this.GeometryInfo.YStoZP(newEditCanvasY);

			if (Keyboard.Modifiers != ModifierKeys.Control)
			{
				// Snap on vertex
				newEditZ = GeometryInfo.SnapZ(newEditZ);
			}

			this.EditNewZ = newEditZ;

			if (this.EditNewZ > this.EditMaxZ)
			{
				this.EditNewZ = this.EditMaxZ;
			}
			else if (this.EditNewZ < this.EditMinZ)
			{
				this.EditNewZ = this.EditMinZ;
			}

			PointXZ middlePointXZ = TieBackDO.GetMiddlePoint(this.TieBackSegmentSourceObject.TieBackTO);

			// Vertical offset from midpoint to link point. It stays constant because the tieback
			// is translated, not rotated.
			double deltaZ = this.TieBackSegmentSourceObject.TieBackTO.Z.Value.Value - middlePointXZ.Z.Value.Value;

			if (this.TieBackSegmentSourceObject.TieBackTO.Wall != null && ServiceLocator.WallElementService.GetBaseWallElementByWallId(this.TieBackSegmentSourceObject.TieBackTO.Wall.Id) != null ||
				this.TieBackSegmentSourceObject.TieBackTO.GeopileOwner != null && ServiceLocator.GeopileService.GetGeopileById(this.TieBackSegmentSourceObject.TieBackTO.GeopileOwner.Id) != null)
			{
				// The head goes to the new mid Z plus the fixed offset, and both point handles
				// shift by the same amount.
				this.TieBackSegmentSourceObject.TieBackTO.Z = new PhysicalLength(this.EditNewZ + deltaZ);
				this.PointHandleList[0].CenterP.Z = new PhysicalLength(this.EditNewZ + this.PointHandleList[0].CenterP.Z.Value.Value - middlePointXZ.Z.Value.Value);
				this.PointHandleList[1].CenterP.Z = new PhysicalLength(this.EditNewZ + this.PointHandleList[1].CenterP.Z.Value.Value - middlePointXZ.Z.Value.Value);
				this.TieBackSegmentSourceObject.Handle.CenterP.Z.Value = this.EditNewZ;
				this.SegmentHandle.CenterP.Z.Value = this.EditNewZ;
			}
			else
			{
				double newCanvasX = e.GetPosition(this.EditCanvas).X;
				double newX = this.GeometryInfo.XStoXP(newCanvasX);

				if (Keyboard.Modifiers != ModifierKeys.Control)
				{
					// Snap on vertex
					newX = GeometryInfo.SnapX(newX);
				}

				this.EditNewX = newX;

				if (this.EditNewX > this.EditMaxX)
				{
					this.EditNewX = this.EditMaxX;
				}
				else if (this.EditNewX < this.EditMinX)
				{
					this.EditNewX = this.EditMinX;
				}

				double deltaX = this.TieBackSegmentSourceObject.TieBackTO.X.Value.Value - middlePointXZ.X.Value.Value;

				this.TieBackSegmentSourceObject.TieBackTO.X = new PhysicalLength(this.EditNewX + deltaX);

				this.PointHandleList[0].CenterP.X = new PhysicalLength(this.EditNewX + this.PointHandleList[0].CenterP.X.Value.Value - middlePointXZ.X.Value.Value);
				this.PointHandleList[1].CenterP.X = new PhysicalLength(this.EditNewX + this.PointHandleList[1].CenterP.X.Value.Value - middlePointXZ.X.Value.Value);
				this.TieBackSegmentSourceObject.Handle.CenterP.X.Value = this.EditNewX;
				this.SegmentHandle.CenterP.X.Value = this.EditNewX;

				Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
				// Top-line elevation under the link handle's new X.
				double newTopLineUnderPointZ = (double)ModelAnalyzer.GetTopLineElevationOnX(this.PointHandleList[0].CenterP.X.Value.Value, currentStage).Z;
				// Distance between where the link handle would land and the top line. Example: old
				// mid -5, link -2, EditNewZ -4, top line -3 gives -4 - 2 + 5 - (-3) = 2, so
				// EditNewZ becomes -6 and the link lands at -3. This adjustment is applied after
				// the Z clamp, so it can leave EditMinZ to EditMaxZ.
				double deltaZNew = this.EditNewZ + this.PointHandleList[0].CenterP.Z.Value.Value - middlePointXZ.Z.Value.Value - newTopLineUnderPointZ;
				this.EditNewZ -= deltaZNew;

				this.TieBackSegmentSourceObject.TieBackTO.Z = new PhysicalLength(this.EditNewZ + deltaZ);

				this.PointHandleList[0].CenterP.Z = new PhysicalLength(this.EditNewZ + this.PointHandleList[0].CenterP.Z.Value.Value - middlePointXZ.Z.Value.Value);
				this.PointHandleList[1].CenterP.Z = new PhysicalLength(this.EditNewZ + this.PointHandleList[1].CenterP.Z.Value.Value - middlePointXZ.Z.Value.Value);
				this.TieBackSegmentSourceObject.Handle.CenterP.Z.Value = this.EditNewZ;
				this.SegmentHandle.CenterP.Z.Value = this.EditNewZ;
			}

			this.Recalculate();
			return true;
		}

		/// <summary>
		/// Same hand-off as PointHandle_Drop, using the segment drag's TO.
		/// </summary>
		public bool SegmentHandle_Drop(object sender, DragEventArgs e)
		{
			StageTieBackDependentDataTO tieBackDependentDataTO = StageTieBackDependentDataTO.CreateTO(this.TieBackSegmentSourceObject.TieBackTO);
			ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyTieBackTOAction(this.TieBackSegmentSourceObject.TieBackTO, tieBackDependentDataTO));
			return true;
		}

		/// <summary>
		/// Restores the segment handle brush and redraws.
		/// </summary>
		public bool SegmentHandle_DragAndDropFinished()
		{
			this.TieBackSegmentSourceObject.Handle.SetNormalBrush();
			this.Recalculate();
			return true;
		}

		#endregion

		#endregion

		#region CALCULATE METHODS

		/// <summary>
		/// Returns the preload division hosrizontal spacing for the tieback
		/// </summary>
		/// <param name="tieback"></param>
		/// <returns></returns>
		public static PhysicalForcePerUnit GetPreloadDivHorizontalSpacing(ParatiePlusModel.Model.ModelObject.TieBack tieback)
		{
			// Returns null when either value is missing or zero, so no division by zero occurs.
			// Example: prestress 300 and spacing 2.5 give 120.
			if (tieback.PreStress != null && tieback.HorizontalSpacing != null)
			{
				if (tieback.PreStress.Value.Value != 0)
				{
					if (tieback.HorizontalSpacing.Value.Value != 0)
					{
						// It is anchorage
						return new PhysicalForcePerUnit(tieback.PreStress.Value.Value / tieback.HorizontalSpacing.Value.Value);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Steps back from the link point by half the total length along the angle. Example:
		/// lengths 6 and 4 at 30 degrees from (0, 0) give about (-4.33, -2.5).
		/// </summary>
		public static PointXZ GetMiddlePoint(ParatiePlusModel.Model.ModelObject.TieBack tieBack)
		{
			double totalLength = tieBack.BondLength.Value.Value + tieBack.FreeLength.Value.Value;
			double angleToRadian = UomSystem.ConvertAngleToRadian(tieBack.Angle, ParatiePlusModel.Model.Environment.CurrentUomSystem);

			double middlePointX = tieBack.X.Value.Value - totalLength * Math.Cos(angleToRadian) * 0.5;
			double middlePointZ = tieBack.Z.Value.Value - totalLength * Math.Sin(angleToRadian) * 0.5;

			return new PointXZ(middlePointX, middlePointZ);
		}

		/// <summary>
		/// Same construction as GetMiddlePoint at full length. For a positive angle the end lies
		/// left of and below the link point.
		/// </summary>
		public static PointXZ GetEndPoint(ParatiePlusModel.Model.ModelObject.TieBack tieBack)
		{
			double totalLength = tieBack.BondLength.Value.Value + tieBack.FreeLength.Value.Value;
			double newAngle = UomSystem.ConvertAngleToRadian(tieBack.Angle, ParatiePlusModel.Model.Environment.CurrentUomSystem);

			double newFreeCenterX = tieBack.X.Value.Value - totalLength * Math.Cos(newAngle);
			double newFreeCenterZ = tieBack.Z.Value.Value - totalLength * Math.Sin(newAngle);

			return new PointXZ(newFreeCenterX, newFreeCenterZ);
		}

		/// <summary>
		/// Steps back by the free length only. This is where the bond portion begins, between the
		/// link point and the end point.
		/// </summary>
		public static PointXZ GetBondPoint(ParatiePlusModel.Model.ModelObject.TieBack tieBack)
		{
			double freeLength = tieBack.FreeLength.Value.Value;
			double angleToRadian = UomSystem.ConvertAngleToRadian(tieBack.Angle, ParatiePlusModel.Model.Environment.CurrentUomSystem);

			double pBondX = tieBack.X.Value.Value - freeLength * Math.Cos(angleToRadian);
			double pBondZ = tieBack.Z.Value.Value - freeLength * Math.Sin(angleToRadian);

			return new PointXZ(pBondX, pBondZ);
		}

		/// <summary>
		/// Returns five points outlining the bond zone from the bond point to the end point. Each
		/// side is offset by the full BondDiameter along the perpendicular (-sin, cos). The first
		/// corner is repeated at the end to close the outline.
		/// </summary>
		public static List<PointXZ> GetBondPerimeter(ParatiePlusModel.Model.ModelObject.TieBack tieBack)
		{
			List<PointXZ> bondPointList = new List<PointXZ>();

			double? bondDiameter = tieBack.BondDiameter.Value;
			double diameterLength = bondDiameter.Value;
			double sinAngle;
			double cosAngle;

			double angleToRadian = UomSystem.ConvertAngleToRadian(tieBack.Angle, ParatiePlusModel.Model.Environment.CurrentUomSystem);
			sinAngle = diameterLength * Math.Sin(angleToRadian);
			cosAngle = diameterLength * Math.Cos(angleToRadian);

			PointXZ bondPoint = TieBackDO.GetBondPoint(tieBack);
			PointXZ endPoint = TieBackDO.GetEndPoint(tieBack);

			// From here bondDiameter only holds the X coordinate of each corner. The perpendicular
			// offsets were already taken into sinAngle and cosAngle.
			bondDiameter = bondPoint.X.Value;
			bondPointList.Add(new PointXZ(bondDiameter.Value - sinAngle, bondPoint.Z.Value + cosAngle));
			bondDiameter = bondPoint.X.Value;
			bondPointList.Add(new PointXZ(bondDiameter.Value + sinAngle, bondPoint.Z.Value - cosAngle));
			bondDiameter = endPoint.X.Value;
			bondPointList.Add(new PointXZ(bondDiameter.Value + sinAngle, endPoint.Z.Value - cosAngle));
			bondDiameter = endPoint.X.Value;
			bondPointList.Add(new PointXZ(bondDiameter.Value - sinAngle, endPoint.Z.Value + cosAngle));
			bondDiameter = bondPoint.X.Value;
			bondPointList.Add(new PointXZ(bondDiameter.Value - sinAngle, bondPoint.Z.Value + cosAngle));

			return bondPointList;
		}

		#endregion
	}
}
