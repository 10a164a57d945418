/*
 * Draws one point grid of a stage's slope stability analysis and lets the user resize it by
 * dragging two corner handles. The constructor nests its own view, sensitive, edit, overlay and
 * extra-info canvases inside the external layer canvases. It then builds a view figure and an edit
 * figure over the same transfer object and creates the handles with their drag-and-drop bindings.
 * Recalculate shows the edit canvas when the view figure is selected and the view canvas
 * otherwise. A drag runs StartDragInit, then DragOver on each move, then Drop, then
 * DragAndDropFinished; the first step stores the source object and the bounds that the later steps
 * read.
 */
using log4net;
using log4net.Repository.Hierarchy;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class SlopeStabilityVertexGridDO : Canvas, ISlopeConditionsDO
    {
        /// <summary>
        /// Converts pointer positions on the edit canvas into model X and Z during a drag.
        /// </summary>
        Util.GeometryInfo GeometryInfo;
        /// <summary>
        /// The external view canvas; its parent, taken as a Canvas, is the area the handle drags
        /// run over.
        /// </summary>
        Canvas Canvas;

        Stage Stage;
        public DesignSection DesignSection { get; set; }

        public bool Visible { get; set; }

        SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO;

        Canvas ViewCanvas;
        Canvas SensitiveCanvas;
        Canvas EditCanvas;
        Canvas OverlayedInfoCanvas;
        Canvas ExtraInfoCanvas;

        Canvas ExternalViewCanvas;
        Canvas ExternalSensitiveCanvas;
        Canvas ExternalEditCanvas;
        Canvas ExternalOverlayedInfoCanvas;
        Canvas ExternalExtraInfoCanvas;

        PointGridFigure ViewFigure;
        PointGridFigure EditFigure;
        /// <summary>
        /// Position of this grid in the stage's point grid list; the same index is used in the
        /// transfer object's list.
        /// </summary>
        int PointIndex;

        /// <summary>
        /// Holds two handles, index 0 then 1, when a transfer object exists; every
        /// CreateEditHandler call replaces the list.
        /// </summary>
        List<SlopeStabilityPointGridHandle> PointHandleList;

        /// <summary>
        /// Bounds for the dragged handle, set at drag start and used by DragOver to clamp the new
        /// position.
        /// </summary>
        double EditMinX;
        double EditMaxX;
        double EditNewX;
        double EditNewZ;
        double EditMinZ;
        double EditMaxZ;
        /// <summary>
        /// Source object of the drag in progress, stored at drag start so that DragOver and
        /// DragAndDropFinished reach the same handle.
        /// </summary>
        SlopeStabilityVertexGridSourceObject SlopeStabilityVertexGridSourceObject;

        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityVertexGridDO));
        public SlopeStabilityVertexGridDO(Util.GeometryInfo geometryInfo,
            Canvas externalViewCanvas,
            Canvas externalSensitiveCanvas,
            Canvas externalEditCanvas,
            Canvas externalOverlayedInfoCanvas,
            Canvas externalExtraInfoCanvas,
            Stage stage,
            PointGrid pointGrid)
        {
            GeometryInfo = geometryInfo;
            Canvas = externalViewCanvas;
            Stage = stage;
            DesignSection = Stage.Parent;
            Visible = true;

            PointIndex = stage.SlopeStabilityAnalysisProperty.PolylinePointGrids.IndexOf(pointGrid);
            // The figures, the handles and the drag code all read and edit this transfer object,
            // and the drop registers it as a modification.
            SlopeStabilityAnalysisPropertyTO = ParatiePlus.TransferObject.SlopeStabilityAnalysisPropertyTO.CreateTO(stage.SlopeStabilityAnalysisProperty);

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

            // The view figure draws on the view canvas and takes input on the sensitive canvas;
            // the edit figure uses the edit canvas for both.
            ViewFigure = new PointGridFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, OverlayedInfoCanvas, this, PointIndex, SlopeStabilityAnalysisPropertyTO);
            EditFigure = new PointGridFigure(GeometryInfo, EditCanvas, EditCanvas, OverlayedInfoCanvas, this, PointIndex, SlopeStabilityAnalysisPropertyTO);

            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, PointIndex, SlopeStabilityAnalysisPropertyTO);

            // Nesting the private canvases in the external layers means the whole object is later
            // removed by removing these five children.
            ExternalViewCanvas.Children.Add(ViewCanvas);
            ExternalSensitiveCanvas.Children.Add(SensitiveCanvas);
            ExternalEditCanvas.Children.Add(EditCanvas);
            ExternalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            ExternalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

            ViewFigure.CheckSelected();
            EditFigure.CheckSelected();
        }

        public void SwitchOn()
        {
            // Only the view and sensitive canvases are re-added, because SwitchOff leaves the edit
            // canvas attached and only collapses it.
            if (!Visible)
            {
                ExternalViewCanvas.Children.Add(ViewCanvas);
                ExternalSensitiveCanvas.Children.Add(SensitiveCanvas);
                // SwitchOff destroyed the handles, so they are built again here.
                CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, PointIndex, SlopeStabilityAnalysisPropertyTO);
            }
            Visible = true;
            Recalculate();
        }

        public void SwitchOff()
        {
            // Guarded so that a repeated call does not try to remove canvases that were already
            // removed.
            if (Visible)
            {
                ExternalViewCanvas.Children.Remove(ViewCanvas);
                ExternalSensitiveCanvas.Children.Remove(SensitiveCanvas);
            }
            Visible = false;

            // The handles are destroyed on every call, even when the object was already off.
            foreach (SlopeStabilityPointGridHandle handle in PointHandleList)
                handle.Destroy();

            Recalculate();
            ViewCanvas.Visibility = Visibility.Collapsed;
            EditCanvas.Visibility = Visibility.Collapsed;
        }

        public void Recalculate()
        {
            // Selection picks the layer: when unselected the view canvas shows, and when selected
            // the edit canvas shows with the handles; with Visible false both layers collapse.
            if (!ViewFigure.Selected)
            {
                ViewCanvas.Visibility = Visible ? Visibility.Visible : Visibility.Collapsed;
                EditCanvas.Visibility = Visibility.Collapsed;

                if (ViewFigure != null)
                    ViewFigure.Recalculate();

                // The handles are recalculated in both branches, so their positions follow the
                // transfer object whichever figure is shown.
                if (PointHandleList != null)
                    foreach (SlopeStabilityPointGridHandle handle in PointHandleList)
                        handle.Recalculate();
            }
            else
            {
                ViewCanvas.Visibility = Visibility.Collapsed;
                EditCanvas.Visibility = Visible ? Visibility.Visible : Visibility.Collapsed;

                if (EditFigure != null)
                    EditFigure.Recalculate();

                if (PointHandleList != null)
                    foreach (SlopeStabilityPointGridHandle handle in PointHandleList)
                        handle.Recalculate();
            }
        }

        /// <summary>
        /// Removes the private canvases from the canvases passed in and from all five external
        /// layers, and destroys both figures.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas, Canvas editCanvas)
        {
            if (ViewFigure != null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                ViewFigure.Destroy();
            }
            if (EditFigure != null)
            {
                editCanvas.Children.Remove(EditCanvas);
                EditFigure.Destroy();
            }

            ExternalViewCanvas.Children.Remove(ViewCanvas);
            ExternalSensitiveCanvas.Children.Remove(SensitiveCanvas);
            ExternalEditCanvas.Children.Remove(EditCanvas);
            ExternalOverlayedInfoCanvas.Children.Remove(OverlayedInfoCanvas);
            ExternalExtraInfoCanvas.Children.Remove(ExtraInfoCanvas);
        }

        void CreateEditHandler(Util.GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, int pointIndex, SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO)
        {
            // A new list on each call; with a null transfer object it stays empty and no drag is
            // bound.
            PointHandleList = new List<SlopeStabilityPointGridHandle>();

            if (slopeStabilityAnalysisPropertyTO != null)
            {
                // Index 0 or 1 goes both to the handle and to its source object, and StartDragInit
                // reads the index back to pick its bounds.
                SlopeStabilityPointGridHandle gridPointHandleLeft = new (geometryInfo, canvas, overlayedInfoCanvas, true, pointIndex, 0, slopeStabilityAnalysisPropertyTO);
                PointHandleList.Add(gridPointHandleLeft);

                SlopeStabilityPointGridHandle gridPointHandleRight = new (geometryInfo, canvas, overlayedInfoCanvas, true, pointIndex, 1, slopeStabilityAnalysisPropertyTO);
                PointHandleList.Add(gridPointHandleRight);

                DragAndDrop slopeStabilityForLeftPointGridDragAndDrop = new DragAndDrop();
                // The drag runs over the parent of the external view canvas, and both handles
                // share the same four callbacks on this object.
                slopeStabilityForLeftPointGridDragAndDrop.Init(new SlopeStabilityVertexGridSourceObject(slopeStabilityAnalysisPropertyTO, 0, gridPointHandleLeft), gridPointHandleLeft.Shape, Canvas.Parent as Canvas,
                    PointHandleForPointGrid_StartDragInit,
                    PointHandleForPolyline_DragOver,
                    PointHandleForPolyline_Drop,
                    PointHandleForPolyline_DragAndDropFinished,
                    Cursors.SizeAll);

                DragAndDrop slopeStabilityForRightPointGridDragAndDrop = new DragAndDrop();
                slopeStabilityForRightPointGridDragAndDrop.Init(new SlopeStabilityVertexGridSourceObject(slopeStabilityAnalysisPropertyTO, 1, gridPointHandleRight), gridPointHandleRight.Shape, Canvas.Parent as Canvas,
                    PointHandleForPointGrid_StartDragInit,
                    PointHandleForPolyline_DragOver,
                    PointHandleForPolyline_Drop,
                    PointHandleForPolyline_DragAndDropFinished,
                    Cursors.SizeAll);
            }
        }

        public bool PointHandleForPointGrid_StartDragInit(Object dragSourceObject, MouseEventArgs e)
        {
            // Kept in a field because DragOver and DragAndDropFinished receive no source object.
            SlopeStabilityVertexGridSourceObject = dragSourceObject as SlopeStabilityVertexGridSourceObject;
            int handleIndex = SlopeStabilityVertexGridSourceObject.HandleIndex;

            // This is the grid's centre in model coordinates, and is compared
            // directly against section bounds.
            PointXZ gridCentre = SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[PointIndex].Point;

            // Handle 0 may move from the section minimums up to the centre, and handle 1 from the
            // centre up to the section maximums, so neither handle crosses the centre.
            if (handleIndex == 0)
            {
                EditMaxZ = gridCentre.Z.Value.Value;
                EditMinX = DesignSection.XMin.Value.Value;
                EditMaxX = gridCentre.X.Value.Value;
                EditMinZ = DesignSection.ZMin.Value.Value;
            }
            else
            {
                EditMaxZ = DesignSection.ZMax.Value.Value;
                EditMinX = gridCentre.X.Value.Value;
                EditMaxX = DesignSection.XMax.Value.Value;
                EditMinZ = gridCentre.Z.Value.Value;
            }
            SlopeStabilityVertexGridSourceObject.Handle.SetDragBrush();
            return true;
        }

        public bool PointHandleForPolyline_DragOver(object sender, DragEventArgs e)
        {
            // Pointer position in edit canvas coordinates, converted below to model X and Z.
            double xCoord = e.GetPosition(EditCanvas).X;
            double yCoord = e.GetPosition(EditCanvas).Y;

            double xValue = GeometryInfo.XStoXP(xCoord);
            double zValue = GeometryInfo.YStoZP(yCoord);
            // Snapping applies unless Control alone is held; Control together with another
            // modifier still snaps.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                xValue = Util.GeometryInfo.SnapX(xValue);
                zValue = Util.GeometryInfo.SnapZ(zValue);
            }
            EditNewX = xValue;
            EditNewZ = zValue;
            // Each axis is clamped to the bounds set at drag start.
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
            // The grid stays centred on its point, so its size is twice the distance from the
            // centre to the handle: a centre at (10, -5) and a handle at (13, -1) give width 6 and
            // height 8.
            double xDelta = Math.Abs(EditNewX - SlopeStabilityVertexGridSourceObject.SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[PointIndex].Point.X.Value.Value);
            double zDelta = Math.Abs(EditNewZ - SlopeStabilityVertexGridSourceObject.SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[PointIndex].Point.Z.Value.Value);
            SlopeStabilityVertexGridSourceObject.SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[PointIndex].Width = new PhysicalLength(2 * xDelta);
            SlopeStabilityVertexGridSourceObject.SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[PointIndex].Height = new PhysicalLength(2 * zDelta);

            // Moves the handle itself to the clamped position before redrawing.
            SlopeStabilityVertexGridSourceObject.Handle.CenterP.X.Value = EditNewX;
            SlopeStabilityVertexGridSourceObject.Handle.CenterP.Z.Value = EditNewZ;
            Recalculate();
            return true;
        }

        public bool PointHandleForPolyline_Drop(object sender, DragEventArgs e)
        {
            // Registers the transfer object, already changed by DragOver, as one modification with
            // the command manager.
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifySlopeStabilityAnalysisPropertyTOAction(SlopeStabilityAnalysisPropertyTO));
            return true;
        }

        public bool PointHandleForPolyline_DragAndDropFinished()
        {
            // Restores the normal brush in place of the drag brush set at drag start.
            SlopeStabilityVertexGridSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }

        private void ModifyPointList(SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO)
        {

        }
        private bool IsPointAccettable(PointXZ movingPoint, SlopeStabilityAnalysisPropertyTO property)
        {
            bool result = true;
            if (movingPoint == property.PointA && (movingPoint.X.Value.Value <= property.PointB.X.Value.Value || movingPoint.X.Value.Value <= property.PointC.X.Value.Value || movingPoint.Z.Value.Value <= property.PointC.Z.Value.Value || movingPoint.Z.Value.Value <= property.PointD.Z.Value.Value))
                result = false;
            if (movingPoint == property.PointC && (movingPoint.X.Value.Value >= property.PointA.X.Value.Value || movingPoint.X.Value.Value >= property.PointD.X.Value.Value || movingPoint.Z.Value.Value >= property.PointA.Z.Value.Value || movingPoint.Z.Value.Value >= property.PointB.Z.Value.Value))
                result = false;
            if ((property.PointA.X.Value.Value - property.PointB.X.Value.Value) == 0 || (property.PointA.X.Value.Value - property.PointC.X.Value.Value) == 0 || (property.PointA.Z.Value.Value - property.PointC.Z.Value.Value) == 0 || (property.PointA.Z.Value.Value - property.PointD.Z.Value.Value) == 0)
                result = false;
            return result;
        }
    }
}
