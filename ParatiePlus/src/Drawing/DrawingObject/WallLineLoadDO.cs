/*
 * Draws a distributed load on a wall and lets the user drag its elevation. The constructor builds
 * private canvases and attaches each to the matching external canvas. The view figure draws the
 * model WallLineLoad, while the edit figure and the single segment handle share one editable
 * WallLineLoadTO copy. DragAndDrop calls four handlers in order: start reads the wall's Z range,
 * drag-over clamps the mouse Z and writes it into the copy, drop registers a modify action with
 * CommandManager, and finished restores the handle. Recalculate shows either the view or the edit
 * canvases, depending on whether the view figure is selected.
 */
using log4net;

using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;

using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommandManager = ParatiePlus.Command.CommandManager;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Contains the figure associate to a distributed load on a wall. 
    /// </summary>
    public class WallLineLoadDO : Canvas
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(WallLineLoadDO));

        private GeometryInfo GeometryInfo;
        private Canvas Canvas;
        private WallLineLoad WallLineLoad;
        private DesignSection DesignSection;
        /// <summary>
        /// Horizontal distance, in meters, between the wall and the segment handle;
        /// CreateEditHandler reads it only once, when the constructor builds the handle.
        /// </summary>
        public double WidthFigure;

        private WallLineLoadTO WallLineLoadTO;

        private WallLineLoadFigure ViewWallLineLoadFigure;
        private WallLineLoadFigure EditWallLineLoadFigure;
        private WallLineLoadExtraInfoFigure ExtraWallLineLoadFigure;

        /// <summary>
        /// Private layers, one per external canvas the constructor receives; visibility is switched
        /// on these rather than on the external canvases.
        /// </summary>
        private Canvas ViewCanvas, SensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas;

        private WallLineLoadSegmentHandle SegmentHandle;

        // Used for wall line load node drag and drop
        WallLineLoadSegmentSourceObject WallLineLoadSegmentSourceObject { get; set; }
        /// <summary>
        /// Bounds set by SegmentHandle_StartDragInit and used by SegmentHandle_DragOver to clamp
        /// the dragged elevation.
        /// </summary>
        double EditMinZ, EditMaxZ, EditNewZ, EditStartMouseZ;

        /// <summary>
        /// The TO copy is created before the figures and the handle, so the edit figure and the
        /// handle both see changes written during a drag. The extra info figure is built only when
        /// active is true, and it draws the model object for the given stage.
        /// </summary>
        public WallLineLoadDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, 
            Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, WallLineLoad wallLineLoad, bool active, Stage stage)
        {
            this.GeometryInfo = geometryInfo;
            this.Canvas = externalViewCanvas;
            this.WallLineLoad = wallLineLoad;
            this.DesignSection = ServiceLocator.MainModelService.GetDesignSectionByWallLineLoadId(wallLineLoad.Id);
            this.WidthFigure = 1;
            this.ViewCanvas = new Canvas();
            this.SensitiveCanvas = new Canvas();
            this.EditCanvas = new Canvas();
            this.OverlayedInfoCanvas = new Canvas();
            this.ExtraInfoCanvas = new Canvas();

            // Edited copy of WallLineLoad
            WallLineLoadTO = WallLineLoadTO.CreateTO(WallLineLoad);

            if (active)
            {
                ExtraWallLineLoadFigure = new WallLineLoadExtraInfoFigure(GeometryInfo, ExtraInfoCanvas, this, WallLineLoad, stage);
            }

            ViewWallLineLoadFigure = new WallLineLoadFigure(this.GeometryInfo, ViewCanvas, SensitiveCanvas, this, WallLineLoad, active);
            EditWallLineLoadFigure = new WallLineLoadFigure(this.GeometryInfo, EditCanvas, EditCanvas, this, WallLineLoadTO, active);

            CreateEditHandler(this.GeometryInfo, EditCanvas, this.OverlayedInfoCanvas, WallLineLoadTO);

            externalViewCanvas.Children.Add(this.ViewCanvas);
            externalSensitiveCanvas.Children.Add(this.SensitiveCanvas);
            externalEditCanvas.Children.Add(this.EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(this.OverlayedInfoCanvas);
            externalExtraInfoCanvas.Children.Add(this.ExtraInfoCanvas);

            // Runs after every canvas is attached, so each figure starts in the current selection
            // state.
            ViewWallLineLoadFigure.CheckSelected();
            EditWallLineLoadFigure.CheckSelected();
        }

        private void CreateEditHandler(
            GeometryInfo geometryInfo,
            Canvas canvas,
            Canvas overlayedInfoCanvas,
            WallLineLoadTO wallLineLoadTO
            )
        {
            // WidthFigure is in meters; this factor converts it to the current unit of measure
            // before it is added to a coordinate.
            PhysicalLength meterUnitToCurrentUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
            double dX;
            // The handle goes on the opposite side of the wall from the load direction, with zero
            // treated as positive. Example: wall X 5, WidthFigure 1, factor 1 gives handle X 4
            // when Px is 0 or more, and 6 when Px is negative.
            if (wallLineLoadTO.Px.Value.Value >= 0) 
            {
                dX = -WidthFigure * meterUnitToCurrentUom.Value.Value;
            }
            else 
            {
                dX = WidthFigure * meterUnitToCurrentUom.Value.Value;
            }

            #region Drag scope
            // Set drag cursor
            Cursor dragCursor = Cursors.SizeNS;
            #endregion

            // Define the center point of the segment handler.
            PointXZ tmpPointXZ = new PointXZ(wallLineLoadTO.Wall.X.Value.Value + dX, wallLineLoadTO.Elevation.Value.Value);

            // Create the graphical object that will be managed by the user interface.
            SegmentHandle =
                new(geometryInfo, canvas, overlayedInfoCanvas, tmpPointXZ, 10.0, 8.0, wallLineLoadTO);

            // Set drag&drop to active state
#pragma warning disable CS8603 // Possibile tipo restituito riferimento Null.

            DragAndDrop tmpSegmentMoveDragAndDrop = new DragAndDrop();
            // The drag host is the parent of the external view canvas; the `as` cast gives null if
            // that parent is not a Canvas.
            tmpSegmentMoveDragAndDrop.Init(
                new WallLineLoadSegmentSourceObject(wallLineLoadTO, SegmentHandle),
                SegmentHandle.Shape,
                Canvas.Parent as Canvas,
                SegmentHandle_StartDragInit,
                SegmentHandle_DragOver,
                SegmentHandle_Drop,
                SegmentHandle_DragAndDropFinished,
                dragCursor);
#pragma warning restore CS8603 // Possibile tipo restituito riferimento Null.

        } // End method CreateEditHandler

        /// <summary>
        /// Recalculates the object (geometrically and logically) and updates the WallLineLoadFigure
        /// </summary>
        public void Recalculate()
        {
            // Updated in both modes; this figure exists only when the object was built as active.
            if (ExtraWallLineLoadFigure != null) 
            {
                // Updates wall line load info axis
                ExtraWallLineLoadFigure.Recalculate();
            }

            // While the view figure is not selected, only the model drawing shows and the handle
            // is not recalculated.
            if (!ViewWallLineLoadFigure.Selected) 
            {
                ViewCanvas.Visibility = Visibility.Visible;
                SensitiveCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Hidden;
                if (ViewWallLineLoadFigure != null)
                {
                    ViewWallLineLoadFigure.Recalculate();
                    return;
                }
            }
            else
            {
                // Hidden WPF elements take no mouse input, so in edit mode the view figure's
                // sensitive shapes stop catching clicks meant for the edit figure and the handle.
                ViewCanvas.Visibility = Visibility.Hidden;
                SensitiveCanvas.Visibility = Visibility.Hidden;
                EditCanvas.Visibility = Visibility.Visible;

                if (EditWallLineLoadFigure != null)
                {
                    EditWallLineLoadFigure.Recalculate();
                }

                if (SegmentHandle != null)
                {
                    SegmentHandle.Recalculate();            
                }
            }

        } // End method Recalculate

        /// <summary>
        /// It removes the WallLineLoadFigure and eventually the WallLineLoadExtraInfoFigure of the WallLineLoadDO.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas)
        {
            if (ViewWallLineLoadFigure != null)
            {
                // The argument must be the external sensitive canvas the constructor attached
                // SensitiveCanvas to; this runs only when the view figure exists.
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                ViewWallLineLoadFigure.Destroy();
            }

            if (EditWallLineLoadFigure != null)
            {
                EditWallLineLoadFigure.Destroy();
            }

            if (ExtraWallLineLoadFigure != null) 
            {
                ExtraWallLineLoadFigure.Destroy();
            }

        } // End method Destroy

        /// <summary>
        /// Start drag of a segment handle
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public bool SegmentHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            // The source object is the WallLineLoadSegmentSourceObject passed to DragAndDrop.Init
            // in CreateEditHandler.
            WallLineLoadSegmentSourceObject = dragSourceObject as WallLineLoadSegmentSourceObject;
            EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);

            // Item1 of the wall's extension becomes the lowest allowed elevation and Item2 the
            // highest, so the load can be dragged only along the wall's own height.
            Tuple<PhysicalLength, PhysicalLength> tTop = ServiceLocator.MainModelService.GetWallExtension(WallLineLoadSegmentSourceObject.WallLineLoadTO.Wall);
            EditMinZ = tTop.Item1.Value.Value;
            EditMaxZ = tTop.Item2.Value.Value;

            WallLineLoadSegmentSourceObject.Handle.SetDragBrush();

            return true;
        }

        /// <summary>
        /// Updates point attributes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
        {
            double sY, newZ;

            sY = e.GetPosition(EditCanvas).Y;
            newZ = GeometryInfo.YStoZP(sY);
            // Snapping is skipped only when Ctrl alone is held; Ctrl combined with another
            // modifier still snaps.
            if (Keyboard.Modifiers != ModifierKeys.Control )
            {
                newZ = GeometryInfo.SnapX(newZ);
            }
            EditNewZ = newZ;

            // Clamp to the wall range. Example: with range -10 to 0, a mouse Z of 2.5 becomes 0
            // and -12 becomes -10.
            if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }
            else if (EditNewZ > EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }

            // Only the TO copy and the handle move here; the model object, drawn by the view
            // figure, changes only through the action registered on drop.
            WallLineLoadSegmentSourceObject.WallLineLoadTO.Elevation.Value = EditNewZ;
            WallLineLoadSegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;

            // Redraws the edit figure and the handle at the new elevation while the drag is still
            // in progress.
            Recalculate();
            return true;
        }

        /// <summary>
        /// Drop of a handle
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {
            // The stage-dependent data is taken from the edited copy, so the action carries the
            // dragged elevation into the model.
            StageWallLineLoadDependentDataTO stageWallLineLoadDependentDataTO = StageWallLineLoadDependentDataTO.CreateTO(WallLineLoadSegmentSourceObject.WallLineLoadTO);
            CommandManager.RegisterActionRequest(new ModifyWallLineLoadTOAction(WallLineLoadSegmentSourceObject.WallLineLoadTO, stageWallLineLoadDependentDataTO));

            return true;
        }

        /// <summary>
        /// Drag and drop finished.
        /// </summary>
        public bool SegmentHandle_DragAndDropFinished()
        {
            // Restores the normal look that SetDragBrush replaced at drag start, then redraws.
            WallLineLoadSegmentSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }
    } // End class
}
