using log4net;

using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;

using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommandManager = ParatiePlus.Command.CommandManager;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Contains the figure associate to a wall element. 
    /// </summary>
    public class WallElementDO : Canvas
    {
        /// <summary>
        /// Canvas subclass holding two figures of one wall element: a view figure on the model
        /// object and an edit figure on a copy that drags change.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(WallElementDO));

        private GeometryInfo GeometryInfo;
        private Canvas Canvas;
        private WallElement WallElement;
        private Wall Wall;
        private DesignSection DesignSection;
        private WallElementTO WallElementTO;

        private WallElementFigure ViewWallElementFigure;
        private WallElementFigure EditWallElementFigure;

        private Canvas ViewCanvas, SensitiveCanvas, EditCanvas, OverlayedInfoCanvas;

        private List<WallElementSegmentHandle> SegmentHandleList;
        
        // Used for wall element node drag and drop
        WallElementSegmentSourceObject WallElementSegmentSourceObject { get; set; }
        /// <summary>
        /// Drag state shared by both handles; it is set at drag start and read on each drag-over,
        /// so only one handle drag can run at a time.
        /// </summary>
        double EditNewZ, EditMinZ, EditMaxZ, EditStartMouseZ, EditStartPointZ;

        /// <summary>
        /// This constructor inserts the DrawingObject of a WallElement.
        /// </summary>
        /// <param name="geometryInfo">GeometryInfo contains all information of the View.</param>
        /// <param name="externalViewCanvas">Canvas where the ViewFigure will be inserted.</param>
        /// <param name="externalSensitiveCanvas">Canvas where the SensitiveFigure will be inserted.</param>
        /// <param name="externalEditCanvas">Canvas where the EditFigure will be inserted.</param>
        /// <param name="externalOverlayedInfoCanvas">Canvas where the OverlayedInfoFigure will be inserted.</param>
        /// <param name="wallElement">WallElement to represent.</param>
        /// <param name="active">Tells if DrawingObject and its Figure must be sensitive.</param>
        public WallElementDO(
            GeometryInfo geometryInfo,
            Canvas externalViewCanvas,
            Canvas externalSensitiveCanvas,
            Canvas externalEditCanvas,
            Canvas externalOverlayedInfoCanvas,
            WallElement wallElement,
            bool active
            )
        {
            this.GeometryInfo = geometryInfo;
            this.Canvas = externalViewCanvas;
            this.WallElement = wallElement;            
            this.Wall = WallElement.Wall;
            // The design section supplies the outer elevation limits used when a handle is
            // dragged.
            this.DesignSection = ServiceLocator.MainModelService.GetDesignSectionByWallElementId(WallElement.Id);
            this.ViewCanvas = new();
            this.SensitiveCanvas = new();
            this.EditCanvas = new();
            this.OverlayedInfoCanvas = new();

            // Edited copy of WallElement
            WallElementTO = WallElementTO.CreateTO(WallElement);

            // The view figure registers its hit areas on the sensitive canvas, while the edit
            // figure uses the edit canvas for both, so it is not hit-tested as the view figure is.
            ViewWallElementFigure = new WallElementFigure(this.GeometryInfo, ViewCanvas, SensitiveCanvas, this, WallElement, active);
            // Edited copy of WallElement
            EditWallElementFigure = new WallElementFigure(this.GeometryInfo, EditCanvas, EditCanvas, this, WallElementTO, active);

            // Handles are built after the edit copy exists because they share and move it.
            CreateEditHandler(this.GeometryInfo, EditCanvas, this.OverlayedInfoCanvas, WallElementTO);
            
            // The child canvases are attached to the external layers after everything is built, so
            // each layer receives a complete set.
            externalViewCanvas.Children.Add(this.ViewCanvas);
            externalSensitiveCanvas.Children.Add(this.SensitiveCanvas);
            externalEditCanvas.Children.Add(this.EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(this.OverlayedInfoCanvas);

            // Both figures read their selection state now, so the first Recalculate shows the
            // right figure.
            ViewWallElementFigure.CheckSelected();
            EditWallElementFigure.CheckSelected();

        }

        /// <summary>
        /// This method inserts two segment handles at the extremes of a WallElement.
        /// </summary>
        /// <param name="geometryInfo">GeometryInfo contains all information of the View.</param>
        /// <param name="canvas">Canvas where the EditFigure will be inserted.</param>
        /// <param name="wallElementTO">WallElementTO with the paramter needed to create the segment handles.</param>
        private void CreateEditHandler(
            GeometryInfo geometryInfo,
            Canvas canvas,
            Canvas overlayedInfoCanvas,
            WallElementTO wallElementTO
            )
        {
            // The list is rebuilt on every call; segment index 0 is the top handle and 1 the
            // bottom one, and drag-over indexes it by that value.
            SegmentHandleList = new();

            // With no edit copy the list stays empty and no handle can be dragged.
            if (wallElementTO != null)
            {
                // Top segment handlers
                { 
                    #region Drag scope
                    // Set drag cursor
                    Cursor dragCursor = Cursors.SizeNS;
                    #endregion

                    // Define the center point of the segment handler.
                    PointXZ tmpPointXZ = new PointXZ(Wall.X, wallElementTO.Z);

                    // Create the graphical object that will be managed by the user interface.
                    WallElementSegmentHandle tmpWallElementSegmentHandle =
                        new(geometryInfo, canvas, overlayedInfoCanvas, tmpPointXZ, 10.0, 8.0, wallElementTO);

                    // Add this handle to the list
                    SegmentHandleList.Add(tmpWallElementSegmentHandle);

                    // Set drag&drop to active state
#pragma warning disable CS8603 // Possibile tipo restituito riferimento Null.

                    DragAndDrop tmpSegmentMoveDragAndDrop = new DragAndDrop();
                    // Segment index 0 marks the top handle; the drag handlers branch on it.
                    tmpSegmentMoveDragAndDrop.Init(
                        new WallElementSegmentSourceObject(wallElementTO, 0, tmpWallElementSegmentHandle),
                        tmpWallElementSegmentHandle.Shape,
                        Canvas.Parent as Canvas,
                        SegmentHandle_StartDragInit,
                        SegmentHandle_DragOver,
                        SegmentHandle_Drop,
                        SegmentHandle_DragAndDropFinished,
                        dragCursor);
#pragma warning restore CS8603 // Possibile tipo restituito riferimento Null.
                }

                // Bottom segment handlers
                {
                    #region Drag scope
                    // Set drag cursor
                    Cursor dragCursor = Cursors.SizeNS;
                    #endregion

                    // Define the center point of the segment handler.
                    PointXZ tmpPointXZ = new PointXZ(Wall.X, wallElementTO.ZMin);

                    // Create the graphical object that will be managed by the user interface.
                    WallElementSegmentHandle tmpWallElementSegmentHandle =
                        new(geometryInfo, canvas, overlayedInfoCanvas, tmpPointXZ, 10.0, 8.0, wallElementTO);

                    // Add this handle to the list
                    SegmentHandleList.Add(tmpWallElementSegmentHandle);

                    // Set drag&drop to active state
#pragma warning disable CS8604 // Possibile argomento di riferimento Null.

                    DragAndDrop tmpSegmentMoveDragAndDrop = new DragAndDrop();
                    tmpSegmentMoveDragAndDrop.Init(
                        new WallElementSegmentSourceObject(wallElementTO, 1, tmpWallElementSegmentHandle),
                        tmpWallElementSegmentHandle.Shape,
                        Canvas.Parent as Canvas,
                        SegmentHandle_StartDragInit,
                        SegmentHandle_DragOver,
                        SegmentHandle_Drop,
                        SegmentHandle_DragAndDropFinished,
                        dragCursor);
#pragma warning restore CS8604 // Possibile argomento di riferimento Null.
                }
            }
        }

        /// <summary>
        /// Recalculates the object (geometrically and logically).
        /// It updates the DrawingObject based on its viewSelected state.
        /// If it true, the edit figure is displayed; if it false, the view figure appears.
        /// </summary>
        public void Recalculate()
        {
            // Only one of the two figures is visible at a time; the view figure's selection flag
            // decides for both.
            if (!ViewWallElementFigure.Selected)
            {
                ViewCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Hidden;
                if (ViewWallElementFigure != null)
                {
                    ViewWallElementFigure.Recalculate();
                    // An unselected element returns here, so its handles are not refreshed while
                    // hidden.
                    return;
                }
            }
            else
            {
                ViewCanvas.Visibility = Visibility.Hidden;
                EditCanvas.Visibility = Visibility.Visible;

                if (EditWallElementFigure != null)
                {
                    EditWallElementFigure.Recalculate();
                }

                if (SegmentHandleList != null)
                {
                    // Handles move with the edited copy, so they are refreshed after the edit
                    // figure.
                    foreach (WallElementSegmentHandle segmentHandle in SegmentHandleList)
                    {
                        segmentHandle.Recalculate();
                    }                    
                }          
            }
        }

        /// <summary>
        /// It removes the WallElementFigure.
        /// </summary>
        public void Destroy()
        {
            if (ViewWallElementFigure != null)
            {
                // Only the figures are destroyed; the child canvases stay attached to the external
                // layers.
                ViewWallElementFigure.Destroy();
            }

            if (EditWallElementFigure != null)
            {
                EditWallElementFigure.Destroy();
            }
        }

        /// <summary>
        /// Start drag of a segment handle
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public bool SegmentHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            // Limits are computed once at drag start and stay fixed for the whole drag.
            WallElementSegmentSourceObject = dragSourceObject as WallElementSegmentSourceObject;
            EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            // The start elevations are stored but not read by the drag handlers here.
            EditStartPointZ = EditStartMouseZ;

            // There are structural elements if the wall element manages bottom of top wall. Otherwise there's only the wall it self.
            List<BaseStructuralElement> lBaseStructuralElements = ServiceLocator.WallElementService.GetBaseStructuralElementsPerWallElement(WallElementTO, true);
            // The top handle can rise to the section top but not drop below the highest structural
            // element, or below ZMin if there is none, so the element never inverts.
            if (WallElementSegmentSourceObject.SegmentIndex ==  0) 
            {
                // top segment
                EditMaxZ = DesignSection.ZMax.Value.Value;
                if (lBaseStructuralElements.Count > 0)
                {
                    EditMinZ = lBaseStructuralElements.Max(element => element.Z.Value.Value);
                }
                else
                {
                    // Example: with ZMin 2 and section top 10 the top handle moves within 2 to 10.
                    EditMinZ = WallElementSegmentSourceObject.WallElementTO.ZMin.Value.Value;
                }
            }
            else
            {
                // bottom segment
                EditMinZ = DesignSection.ZMin.Value.Value;
                if (lBaseStructuralElements.Count > 0)
                {
                    EditMaxZ = lBaseStructuralElements.Min(element => element.Z.Value.Value);                   
                }
                else
                {
                    EditMaxZ = WallElementSegmentSourceObject.WallElementTO.Z.Value.Value;
                }
            }

            WallElementSegmentSourceObject.Handle.SetDragBrush();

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
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                // Snapping applies unless Control alone is held; with Control, or with any other
                // key combination as well, the raw elevation is used.
                newZ = GeometryInfo.SnapZ(newZ);
            }
            EditNewZ = newZ;

            // Clamping runs after snapping, so a snapped value outside the range is pulled back to
            // the limit.
            if (EditNewZ > EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }
            else if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }

            // The top handle edits Z and the bottom handle edits ZMin on the shared copy.
            if (WallElementSegmentSourceObject.SegmentIndex == 0)
            {
                WallElementSegmentSourceObject.WallElementTO.Z = new PhysicalLength(EditNewZ);
            }
            else
            {
                WallElementSegmentSourceObject.WallElementTO.ZMin = new PhysicalLength(EditNewZ);
            }
            WallElementSegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;
            // The handle in the list at this index is normally the dragged handle itself.
            SegmentHandleList[WallElementSegmentSourceObject.SegmentIndex].CenterP.Z.Value = EditNewZ;

            // Redraws from the copy; the model object is unchanged until drop.
            Recalculate();
            return true;
        }

        /// <summary>
        /// Drop of a segment handle
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {
            // Dependent stage data is built from the edited copy, and both go into one command, so
            // undo reverts them together.
            StageWallElementDependentDataTO stageWallElementDependentDataTO = StageWallElementDependentDataTO.CreateTO(WallElementSegmentSourceObject.WallElementTO);
            CommandManager.RegisterActionRequest(new ModifyWallElementTOAction(WallElementSegmentSourceObject.WallElementTO, stageWallElementDependentDataTO));

            return true;
        }

        /// <summary>
        /// Drag and drop finished.
        /// </summary>
        public bool SegmentHandle_DragAndDropFinished()
        {
            // Runs after the drop handler has been called or the drag was cancelled; it restores
            // the brush and redraws.
            WallElementSegmentSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }

    } // End class
}
