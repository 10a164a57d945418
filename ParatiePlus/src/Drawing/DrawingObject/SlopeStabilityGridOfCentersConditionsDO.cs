/*
 * Draws the rectangular grid of centers for a slope-stability analysis and lets the user edit it,
 * as a Canvas that attaches five private layers to five canvases supplied by the caller. A view
 * figure and an edit figure render the same transfer object. Recalculate shows only the view layer
 * while the figure is unselected, and only the edit layer with its two corner handles once it is
 * selected. Corners A and C can be dragged. Each drag-over converts the mouse position to model
 * coordinates, may snap it, and checks it against the other corners. If the check passes, the
 * corner moves together with the neighbouring corners B and D that share one of its coordinates. A
 * drop registers a modify action carrying the edited transfer object with the command manager.
 */
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommandManager = ParatiePlus.Command.CommandManager;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Built for one Stage; Destroy must be called to detach the private layers that the
    /// constructor added to the external canvases.
    /// </summary>
    public class SlopeStabilityGridOfCentersConditionsDO : Canvas, ISlopeConditionsDO
    {
        #region Attributi d'Instanza

        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityGridOfCentersConditionsDO));

        /// <summary>
        /// Converts between screen and model coordinates and snaps model values; the drag-over
        /// handlers use it for both.
        /// </summary>
        private GeometryInfo GeometryInfo;
        /// <summary>
        /// Same reference as ExternalViewCanvas; its parent canvas is the drop area passed to both
        /// DragAndDrop registrations.
        /// </summary>
        private Canvas Canvas;

        private Stage Stage;
        /// <summary>
        /// The one instance shared by both figures, both handles and both drag source objects, so a
        /// drag edit written here shows up in all of them.
        /// </summary>
        private SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO;

        /// <summary>
        /// Private layers owned by this object; each is added to the matching external canvas in
        /// the constructor and removed again in Destroy.
        /// </summary>
        private Canvas ViewCanvas;
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;
        private Canvas ExtraInfoCanvas;

        /// <summary>
        /// Host canvases supplied by the caller; this class only adds its own layers to them and
        /// removes them.
        /// </summary>
        private Canvas ExternalViewCanvas;
        private Canvas ExternalSensitiveCanvas;
        private Canvas ExternalEditCanvas;
        private Canvas ExternalOverlayedInfoCanvas;
        private Canvas ExternalExtraInfoCanvas;

        /// <summary>
        /// ViewFigure draws into ViewCanvas with SensitiveCanvas as its second layer, while
        /// EditFigure uses EditCanvas for both; both share OverlayedInfoCanvas and the transfer
        /// object.
        /// </summary>
        private CriticalSurfaceGridOfCentersFigure ViewFigure;
        private CriticalSurfaceGridOfCentersFigure EditFigure;
        /// <summary>
        /// Handle for corner A first, then corner C, both drawn on EditCanvas.
        /// </summary>
        private List<SlopeStabilityGridPointHandle> PointHandleList;

        /// <summary>
        /// Drag source of the current drag of each corner; set by that corner's StartDragInit and
        /// read by its later callbacks.
        /// </summary>
        private SlopeStabilityPointGridSourceObject SlopeStabilityPointSourceObjectPointA;
        private SlopeStabilityPointGridSourceObject SlopeStabilityPointSourceObjectPointC;

        /// <summary>
        /// Bounds recorded at drag start: the Max values come from corner A and the Min values from
        /// corner C, whichever corner is dragged.
        /// </summary>
        private double EditMinX;
        private double EditMaxX;
        /// <summary>
        /// Last candidate position from a drag-over, in model units after any snapping.
        /// </summary>
        private double EditNewX;
        private double EditNewZ;
        private double EditMinZ;
        private double EditMaxZ;

        #endregion Attributi d'Instanza

        /// <summary>
        /// The private canvases are created before the figures and handles that receive them, and
        /// CheckSelected runs on both figures only after every layer is attached.
        /// </summary>
        public SlopeStabilityGridOfCentersConditionsDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, Stage stage)
        {
            GeometryInfo = geometryInfo;
            Canvas = externalViewCanvas;
            Stage = stage;
            // All drag edits in this class are written to this transfer object, not directly to
            // the stage property.
            SlopeStabilityAnalysisPropertyTO = SlopeStabilityAnalysisPropertyTO.CreateTO(stage.SlopeStabilityAnalysisProperty);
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

            ViewFigure = new CriticalSurfaceGridOfCentersFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, OverlayedInfoCanvas, this, SlopeStabilityAnalysisPropertyTO);
            EditFigure = new CriticalSurfaceGridOfCentersFigure(GeometryInfo, EditCanvas, EditCanvas, OverlayedInfoCanvas, this, SlopeStabilityAnalysisPropertyTO);
            // Creates the two corner handles on EditCanvas and wires their drag callbacks.
            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, SlopeStabilityAnalysisPropertyTO);

            ExternalViewCanvas.Children.Add(ViewCanvas);
            ExternalSensitiveCanvas.Children.Add(SensitiveCanvas);
            ExternalEditCanvas.Children.Add(EditCanvas);
            ExternalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            ExternalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

            ViewFigure.CheckSelected();
            EditFigure.CheckSelected();
        }

        /// <summary>
        /// Chooses the layer from the view figure's selection state and recalculates only the
        /// figure that is visible. The drag handlers call this after every move, so the grid and
        /// handles follow the transfer object.
        /// </summary>
        public void Recalculate()
        {
            if (!ViewFigure.Selected)
            {
                ViewCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Collapsed;

                if (ViewFigure != null) ViewFigure.Recalculate();
            }
            else
            {
                ViewCanvas.Visibility = Visibility.Collapsed;
                EditCanvas.Visibility = Visibility.Visible;

                if (EditFigure != null) EditFigure.Recalculate();
                if (PointHandleList != null) //aggiornamento posizione pallino 
                    foreach (SlopeStabilityGridPointHandle spgph in PointHandleList) spgph.Recalculate();
            }
        }

        /// <summary>
        /// Removes SensitiveCanvas and EditCanvas from the canvases the caller passes and destroys
        /// each figure. It then removes all five private layers from the external canvases captured
        /// in the constructor.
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

        /// <summary>
        /// Builds handle A and then handle C at the transfer object's PointA and PointC. Each
        /// handle shape gets its own DragAndDrop, with the view canvas's parent as drop area and a
        /// vertical-resize cursor. With a null transfer object the list stays empty, and
        /// Recalculate then updates no handle.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO)
        {
            PointHandleList = new List<SlopeStabilityGridPointHandle>();

            if (slopeStabilityAnalysisPropertyTO != null)
            {
                //PUNTO A 
                PointXZ centerPointA = new(slopeStabilityAnalysisPropertyTO.PointA);
                SlopeStabilityGridPointHandle pointHandleA = new(geometryInfo, canvas, overlayedInfoCanvas, false, centerPointA, slopeStabilityAnalysisPropertyTO);
                PointHandleList.Add(pointHandleA);

                Cursor cursorStaggering = Cursors.SizeNS;
                DragAndDrop dragAndDropPointA = new();
                // Point index 0 is passed for both corners; which corner moves is decided by the
                // callback set bound here, not by the index.
                dragAndDropPointA.Init(new SlopeStabilityPointGridSourceObject(slopeStabilityAnalysisPropertyTO, 0, pointHandleA), pointHandleA.Shape, Canvas?.Parent as Canvas, PointHandlePointA_StartDragInit, PointHandlePointA_DragOver, PointHandlePointA_Drop, PointHandlePointA_DragAndDropFinished, cursorStaggering);

                //PUNTO C 
                PointXZ centerPointC = new(slopeStabilityAnalysisPropertyTO.PointC);
                SlopeStabilityGridPointHandle pointHandlePointC = new(geometryInfo, canvas, overlayedInfoCanvas, false, centerPointC, slopeStabilityAnalysisPropertyTO);
                PointHandleList.Add(pointHandlePointC);
                
                Cursor cursorStaggeringC = Cursors.SizeNS;
                DragAndDrop dragAndDropPointC = new DragAndDrop();
                dragAndDropPointC.Init(new SlopeStabilityPointGridSourceObject(slopeStabilityAnalysisPropertyTO, 0, pointHandlePointC), pointHandlePointC.Shape, Canvas?.Parent as Canvas, PointHandlePointC_StartDragInit, PointHandlePointC_DragOver, PointHandlePointC_Drop, PointHandlePointC_DragAndDropFinished, cursorStaggeringC);
            }
        }
        #region metodi per punto A

        /// <summary>
        /// Keeps the drag source for the rest of the drag, records the bounds and switches the
        /// handle to the drag brush. A source of any other type leaves the field null and changes
        /// nothing else.
        /// </summary>
        public bool PointHandlePointA_StartDragInit(Object dragSourceObject, MouseEventArgs e)
        {
            SlopeStabilityPointSourceObjectPointA = dragSourceObject as SlopeStabilityPointGridSourceObject;
            if (SlopeStabilityPointSourceObjectPointA != null)
            {
                EditMaxX = SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointA.X.Value.Value;
                EditMaxZ = SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointA.Z.Value.Value;
                EditMinX = SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointC.X.Value.Value;
                EditMinZ = SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointC.Z.Value.Value;

                SlopeStabilityPointSourceObjectPointA.Handle.SetDragBrush();
            }

            return true;
        }

        /// <summary>
        /// Runs for every mouse move during the drag. A rejected candidate leaves the corners where
        /// they were, but the grid is still redrawn.
        /// </summary>
        public bool PointHandlePointA_DragOver(Object sender, DragEventArgs e)
        {
            //e.GetPosition restituisce coordinate relative a tale thumb ma orientate verso il basso: devo invertire la componente Y 
            double EditPositionX = e.GetPosition(EditCanvas).X;
            double EditPositionY = e.GetPosition(EditCanvas).Y;

            double NewX = GeometryInfo.XStoXP(EditPositionX);
            double NewZ = GeometryInfo.YStoZP(EditPositionY);

            //HO PREMUTO CTRL: NON EFFETTUARE SNAP 
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                NewX = GeometryInfo.SnapX(NewX);
                NewZ = GeometryInfo.SnapZ(NewZ);
            }
            EditNewX = NewX;
            EditNewZ = NewZ;

            // The candidate is written into the transfer object before the check, because
            // IsPointAccettable compares it with PointA to know which corner moves and then
            // validates the transfer object's corners. The old point is restored straight after,
            // so a rejected move leaves the transfer object unchanged.
            PointXZ oldPointA = SlopeStabilityAnalysisPropertyTO.PointA;
            SlopeStabilityAnalysisPropertyTO.PointA = new PointXZ(EditNewX, EditNewZ);
            bool accettableA = IsPointAccettable(SlopeStabilityAnalysisPropertyTO.PointA, SlopeStabilityAnalysisPropertyTO);
            SlopeStabilityAnalysisPropertyTO.PointA = oldPointA;
            // On acceptance, B keeps its X and takes A's new Z, and D keeps its Z and takes A's
            // new X. Example: A (10,5), B (2,5), C (2,-3), D (10,-3) dragged to (8,6) passes and
            // gives B (2,6) and D (8,-3). Dragging to (2,6) fails because 2 is not greater than
            // B's X.
            if (accettableA)
            {
                SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointA = new PointXZ(EditNewX, EditNewZ);
                SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointB = new PointXZ(SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointB.X.Value.Value, EditNewZ); 
                SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointD = new PointXZ(EditNewX, SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointD.Z.Value.Value); 

                // Moves the handle by writing into its center point, so the Recalculate below
                // draws it at the new corner.
                SlopeStabilityPointSourceObjectPointA.Handle.CenterP.X.Value = SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointA.X.Value;
                SlopeStabilityPointSourceObjectPointA.Handle.CenterP.Z.Value = SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointA.Z.Value;
            }
            Recalculate();

            return true;
        }

        /// <summary>
        /// Registers a single modify action for the whole edited transfer object; the drag-over
        /// steps before it register none.
        /// </summary>
        public bool PointHandlePointA_Drop(Object sender, DragEventArgs e)
        {
            if (SlopeStabilityPointSourceObjectPointA != null)
            {
                CommandManager.RegisterActionRequest(new ModifySlopeStabilityAnalysisPropertyTOAction(SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO));
            }
            return true;
        }

        /// <summary>
        /// Puts the normal brush back on the handle and redraws.
        /// </summary>
        public bool PointHandlePointA_DragAndDropFinished()
        {
            if (SlopeStabilityPointSourceObjectPointA != null)
            {
                SlopeStabilityPointSourceObjectPointA.Handle.SetNormalBrush();

                Recalculate();
            }

            return true;
        }

        #endregion metodi per punto A

        #region metodi per punto C

        /// <summary>
        /// Same as the corner A version: the bounds again come from A for Max and from C for Min.
        /// </summary>
        public bool PointHandlePointC_StartDragInit(Object dragSourceObject, MouseEventArgs e)
        {
            SlopeStabilityPointSourceObjectPointC = dragSourceObject as SlopeStabilityPointGridSourceObject;
            if (SlopeStabilityPointSourceObjectPointC != null)
            {
                EditMaxX = SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointA.X.Value.Value;
                EditMaxZ = SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointA.Z.Value.Value;
                EditMinX = SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointC.X.Value.Value;
                EditMinZ = SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointC.Z.Value.Value;
                SlopeStabilityPointSourceObjectPointC.Handle.SetDragBrush();
            }

            return true;
        }

        /// <summary>
        /// Mirror of the corner A handler: an accepted position moves C, gives D C's new Z and
        /// gives B C's new X.
        /// </summary>
        public bool PointHandlePointC_DragOver(Object sender, DragEventArgs e)
        {
            //e.GetPosition restituisce coordinate relative a tale thumb ma orientate verso il basso: devo invertire la componente Y 
            double EditPositionX = e.GetPosition(EditCanvas).X;
            double EditPositionY = e.GetPosition(EditCanvas).Y;

            double NewX = GeometryInfo.XStoXP(EditPositionX);
            double NewZ = GeometryInfo.YStoZP(EditPositionY);

            //HO PREMUTO CTRL: NON EFFETTUARE SNAP 
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                NewX = GeometryInfo.SnapX(NewX);
                NewZ = GeometryInfo.SnapZ(NewZ);
            }
            EditNewX = NewX;
            EditNewZ = NewZ;

            // Same trial write and restore as for corner A, so the check sees the candidate in
            // place as PointC.
            PointXZ oldPointC = SlopeStabilityAnalysisPropertyTO.PointC;
            SlopeStabilityAnalysisPropertyTO.PointC = new PointXZ(EditNewX, EditNewZ);
            bool accettableC = IsPointAccettable(SlopeStabilityAnalysisPropertyTO.PointC, SlopeStabilityAnalysisPropertyTO);
            SlopeStabilityAnalysisPropertyTO.PointC = oldPointC;
            // Example: with A (10,5), B (2,5), C (2,-3), D (10,-3), moving C to (4,-1) gives B
            // (4,5) and D (10,-1). Moving C to (10,-1) is rejected because 10 is not less than A's
            // X.
            if (accettableC)
            {
                SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointC = new PointXZ(EditNewX, EditNewZ);
                SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointD = new PointXZ(SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointD.X.Value.Value, EditNewZ);
                SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointB = new PointXZ(EditNewX, SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointB.Z.Value.Value);

                SlopeStabilityPointSourceObjectPointC.Handle.CenterP.X.Value = SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointC.X.Value;
                SlopeStabilityPointSourceObjectPointC.Handle.CenterP.Z.Value = SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointC.Z.Value;
            }
            Recalculate();

            return true;
        }

        public bool PointHandlePointC_Drop(Object sender, DragEventArgs e)
        {
            if (SlopeStabilityPointSourceObjectPointC != null)
            {
                CommandManager.RegisterActionRequest(new ModifySlopeStabilityAnalysisPropertyTOAction(SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO));
            }
            return true;
        }

        /// <summary>
        /// Puts the normal brush back on handle C and redraws.
        /// </summary>
        public bool PointHandlePointC_DragAndDropFinished()
        {
            if (SlopeStabilityPointSourceObjectPointC != null)
            {
                SlopeStabilityPointSourceObjectPointC.Handle.SetNormalBrush();

                Recalculate();
            }

            return true;
        }
        /// <summary>
        /// Compares movingPoint with PointA and PointC to tell which corner moves. Corner A must
        /// lie strictly right of B and C and strictly above C and D. Corner C must lie strictly
        /// left of A and D and strictly below A and B.
        /// </summary>
        private bool IsPointAccettable(PointXZ movingPoint, SlopeStabilityAnalysisPropertyTO property)
        {
            bool result = true;

            if (movingPoint == property.PointA)
            {
                if (movingPoint.X.Value.Value <= property.PointB.X.Value.Value) result = false;
                if (movingPoint.X.Value.Value <= property.PointC.X.Value.Value) result = false;
                if (movingPoint.Z.Value.Value <= property.PointC.Z.Value.Value) result = false;
                if (movingPoint.Z.Value.Value <= property.PointD.Z.Value.Value) result = false;
            }
            if (movingPoint == property.PointC)
            {
                if (movingPoint.X.Value.Value >= property.PointA.X.Value.Value) result = false;
                if (movingPoint.X.Value.Value >= property.PointD.X.Value.Value) result = false;
                if (movingPoint.Z.Value.Value >= property.PointA.Z.Value.Value) result = false;
                if (movingPoint.Z.Value.Value >= property.PointB.Z.Value.Value) result = false;
            }

            // These checks run whichever corner moves: any candidate is rejected when A's X equals
            // B's or C's X, or A's Z equals C's or D's Z.
            if (property.PointA.X.Value.Value - property.PointB.X.Value.Value == 0d) result = false;
            if (property.PointA.X.Value.Value - property.PointC.X.Value.Value == 0d) result = false;
            if (property.PointA.Z.Value.Value - property.PointC.Z.Value.Value == 0d) result = false;
            if (property.PointA.Z.Value.Value - property.PointD.Z.Value.Value == 0d) result = false;

            return result;
        }

        #endregion metodi per punto C
    }

    /// <summary>
    /// Drag payload given to DragAndDrop.Init and handed back to the StartDragInit callbacks; it
    /// ties the shared transfer object to the handle being dragged.
    /// </summary>
    public class SlopeStabilityPointGridSourceObject
    {
        public SlopeStabilityPointGridSourceObject(SlopeStabilityAnalysisPropertyTO slopeStabilityTO, int pointIndex, BasePointHandle handle)
        {
            SlopeStabilityAnalysisPropertyTO = slopeStabilityTO;
            PointIndex = pointIndex;
            Handle = handle;
        }

        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO { get; set; }
        /// <summary>
        /// Both registrations in this class set it to 0.
        /// </summary>
        public int PointIndex { get; set; }
        public BasePointHandle Handle { get; set; }
    }
}
