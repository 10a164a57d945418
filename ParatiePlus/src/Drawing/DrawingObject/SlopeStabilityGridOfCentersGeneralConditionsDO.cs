using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using CommandManager = ParatiePlus.Command.CommandManager;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Class that checks the conditions for specifying the center of the critical surface.
    /// </summary>
    public class SlopeStabilityGridOfCentersGeneralConditionsDO : Canvas, ISlopeConditionsDO
    {
        private GeometryInfo GeometryInfo;
        private Canvas Canvas;
        private Stage Stage;
        private SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO;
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
        private CriticalSurfaceGridOfCentersGeneralFigure ViewFigure;
        private CriticalSurfaceGridOfCentersGeneralFigure EditFigure;
        private ZQuoteForMaxRadiusGridFigure ViewZQuoteFigure;
        private ZQuoteForMaxRadiusGridFigure EditZQuoteFigure;
        private DminForMinRadiusGridFigure ViewDminFigure;
        private DminForMinRadiusGridFigure EditDminFigure;
        private SlopeStabilityCenterOfGridsExtraInfoFigure ExtraInfoFigure = new SlopeStabilityCenterOfGridsExtraInfoFigure();
        private List<SlopeStabilityGridPointHandle> PointHandleList;
        private ZQuoteForMaxRadiusGridSegmentHandle SegmentHandleZQuoteLeft;
        private ZQuoteForMaxRadiusGridSegmentHandle SegmentHandleZQuoteRight;
        private DminForMinRadiusGridSegmentHandle SegmentHandleDmin;
        private CenterGridSegmentHandle SegmentHandleCenter;
        private SlopeStabilityPointGridGeneralSourceObject SlopeStabilityPointSourceObjectPointA;
        private SlopeStabilityPointGridGeneralSourceObject SlopeStabilityPointSourceObjectPointB;
        private SlopeStabilityPointGridGeneralSourceObject SlopeStabilityPointSourceObjectPointC;
        private SlopeStabilityPointGridGeneralSourceObject SlopeStabilityPointSourceObjectPointD;
        private SlopeStabilitySegmentGridGeneralSourceObject? ZQuoteForMaxRadiusPointSourceObject;
        private SlopeStabilitySegmentGridGeneralSourceObject? DminForMinRadiusPointSourceObject;
        private SlopeStabilityCenterGridGeneralSourceObject? SlopeStabilityCenterGridGeneralSourceObject;
        private double EditMinX = 0;
        private double EditMaxX = 0;
        private double EditNewX = 0;
        private double EditNewZ = 0;
        private double EditMinZ = 0;
        private double EditMaxZ = 0;
        private double EditStartMouseZ = 0;
        private double EditStartPointZ = 0;
        private double EditStartPointX = 0;
        private PointXZ StartPointA = null;
        private PointXZ StartPointB = null;
        private PointXZ StartPointC = null;
        private PointXZ StartPointD = null;
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityGridOfCentersGeneralConditionsDO));

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="geometryInfo"></param>
        /// <param name="externalViewCanvas"></param>
        /// <param name="externalSensitiveCanvas"></param>
        /// <param name="externalEditCanvas"></param>
        /// <param name="externalOverlayedInfoCanvas"></param>
        /// <param name="externalExtraInfoCanvas"></param>
        /// <param name="stage"></param>
        public SlopeStabilityGridOfCentersGeneralConditionsDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, Stage stage)
        {
            GeometryInfo = geometryInfo;
            Canvas = externalViewCanvas;
            Stage = stage;
            // The TO is a working copy of the stage's stored property. Drags edit this copy, and
            // the model changes only through the commands registered on drop.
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
            // The view and edit figures are twins drawn on separate inner canvases, and
            // Recalculate shows only one set at a time. The edit figure uses the edit canvas as
            // its sensitive canvas too, so its hit areas live with the handles.
            ViewFigure = new CriticalSurfaceGridOfCentersGeneralFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, OverlayedInfoCanvas, this, SlopeStabilityAnalysisPropertyTO);
            EditFigure = new CriticalSurfaceGridOfCentersGeneralFigure(GeometryInfo, EditCanvas, EditCanvas, OverlayedInfoCanvas, this, SlopeStabilityAnalysisPropertyTO);
            ViewZQuoteFigure = new ZQuoteForMaxRadiusGridFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, SlopeStabilityAnalysisPropertyTO, Stage);
            EditZQuoteFigure = new ZQuoteForMaxRadiusGridFigure(GeometryInfo, EditCanvas, SensitiveCanvas, this, SlopeStabilityAnalysisPropertyTO, Stage);
            ViewDminFigure = new DminForMinRadiusGridFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, SlopeStabilityAnalysisPropertyTO, Stage);
            EditDminFigure = new DminForMinRadiusGridFigure(GeometryInfo, EditCanvas, SensitiveCanvas, this, SlopeStabilityAnalysisPropertyTO, Stage);
            // The handles must exist before the inner canvases are attached, because Recalculate
            // refreshes them whenever any figure is selected.
            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, SlopeStabilityAnalysisPropertyTO);
            ExtraInfoFigure = new SlopeStabilityCenterOfGridsExtraInfoFigure(geometryInfo, ExtraInfoCanvas, stage);
            // Each inner canvas lives inside the matching external layer, which lets Destroy
            // remove this object's drawings without touching others on the same layers.
            ExternalViewCanvas.Children.Add(ViewCanvas);
            ExternalSensitiveCanvas.Children.Add(SensitiveCanvas);
            ExternalEditCanvas.Children.Add(EditCanvas);
            ExternalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            ExternalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);
            // Syncs each figure's selection flag with the current selection, which Recalculate
            // uses to choose the view or edit canvas.
            ViewFigure.CheckSelected();
            EditFigure.CheckSelected();
            ViewZQuoteFigure.CheckSelected();
            EditZQuoteFigure.CheckSelected();
            ViewDminFigure.CheckSelected();
            EditDminFigure.CheckSelected();

        }

        /// <summary>
        /// Put the shapes back in order
        /// </summary>
        public void Recalculate()
        {
            // The view canvas is shown only while none of the three figures is selected. Otherwise
            // the edit canvas with its handles replaces it, so the two sets of figures are never
            // visible together.
            if (!ViewFigure.Selected && !ViewZQuoteFigure.Selected && !ViewDminFigure.Selected)
            {
                ViewCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Collapsed;
                if (ViewFigure != null) ViewFigure.Recalculate();
                if (ViewZQuoteFigure != null) ViewZQuoteFigure.Recalculate();
                if (ViewDminFigure != null) ViewDminFigure.Recalculate();
                if (ExtraInfoFigure != null) ExtraInfoFigure.Recalculate();
            }
            else
            {
                ViewCanvas.Visibility = Visibility.Collapsed;
                EditCanvas.Visibility = Visibility.Visible;
                if (EditFigure != null) EditFigure.Recalculate();
                // Handles exist only on the edit side, so they are refreshed only in this branch.
                if (PointHandleList != null) foreach (SlopeStabilityGridPointHandle x in PointHandleList) x.Recalculate();
                if (EditZQuoteFigure != null) EditZQuoteFigure.Recalculate();
                if (SegmentHandleZQuoteLeft != null) SegmentHandleZQuoteLeft.Recalculate();
                if (SegmentHandleZQuoteRight != null) SegmentHandleZQuoteRight.Recalculate();
                if (EditDminFigure != null) EditDminFigure.Recalculate();
                if (SegmentHandleDmin != null) SegmentHandleDmin.Recalculate();
                if (SegmentHandleCenter != null) SegmentHandleCenter.Recalculate();
                if (ExtraInfoFigure != null) ExtraInfoFigure.Recalculate();
            }
        }

        /// <summary>
        /// Remove the DrawingObject
        /// </summary>
        /// <param name="sensitiveCanvas"></param>
        /// <param name="editCanvas"></param>
        public void Destroy(Canvas sensitiveCanvas, Canvas editCanvas)
        {
            // The sensitive and edit inner canvases are detached from the canvases passed in.
            // Remove on a child that is absent does nothing, so the repeated removals below are
            // harmless.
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
            if (ViewZQuoteFigure != null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                ViewZQuoteFigure.Destroy();
            }
            if (EditZQuoteFigure != null)
            {
                editCanvas.Children.Remove(EditCanvas);
                EditZQuoteFigure.Destroy();
            }
            if (ViewDminFigure != null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                ViewDminFigure.Destroy();
            }
            if (EditDminFigure != null)
            {
                editCanvas.Children.Remove(EditCanvas);
                EditDminFigure.Destroy();
            }
            if (ExtraInfoFigure != null) ExtraInfoFigure.Destroy();
            // Finally detach every inner canvas from the external canvas it was added to in the
            // constructor.
            ExternalViewCanvas.Children.Remove(ViewCanvas);
            ExternalSensitiveCanvas.Children.Remove(SensitiveCanvas);
            ExternalEditCanvas.Children.Remove(EditCanvas);
            ExternalOverlayedInfoCanvas.Children.Remove(OverlayedInfoCanvas);
            ExternalExtraInfoCanvas.Children.Remove(ExtraInfoCanvas);
        }

        #region Edit

        /// <summary>
        /// Create a figure for edit
        /// </summary>
        /// <param name="canvas"></param>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO)
        {
            // Builds all edit handles and their drag-and-drop wiring. Handles go on the edit
            // canvas and their overlay text goes on the overlay canvas. Every drag uses the parent
            // of the external view canvas as its drop surface, so that canvas must already be in
            // the visual tree.
            PointHandleList = new List<SlopeStabilityGridPointHandle>();

            double zMinRadius;
            PointXZ pointZMinRadius;
            // When no Z limit is stored, the model's bottom edge Stage.Parent.ZMin is used, so the
            // max-radius line always has a position to draw.
            if (slopeStabilityAnalysisPropertyTO.ZminForMaxRadiusGrid != null)
            {
                if(slopeStabilityAnalysisPropertyTO.ZminForMaxRadiusGrid.Value.HasValue)
                {
                    zMinRadius = slopeStabilityAnalysisPropertyTO.ZminForMaxRadiusGrid.Value.Value;
                }
                else
                {
                    zMinRadius = Stage.Parent.ZMin.Value.Value;
                }
            }
            else
            {
                zMinRadius = Stage.Parent.ZMin.Value.Value;
            }
            double topLineY = QuaveVia.PeldeRo_Utility.PeldeRo_Utility.GetZOnTopLineByX(Stage.TopLine, Stage.Parent.XMin.Value.Value);
            double dmin;
            // When no Dmin is stored, a depth of 1 length unit is used for drawing the handle
            // only. It is not written back to the TO here.
            if (slopeStabilityAnalysisPropertyTO.DminForMinRadiusGrid != null)
            {
                if (slopeStabilityAnalysisPropertyTO.DminForMinRadiusGrid.Value.HasValue)
                {
                    dmin = slopeStabilityAnalysisPropertyTO.DminForMinRadiusGrid.Value.Value;
                }
                else
                {
                    dmin = 1;
                }
            }
            else
            {
                dmin = 1;
            }
            // Step 1: Create a list of all the points on the TopLine
            List<PointXZ> topLinePoints = new List<PointXZ>();
            List<PointXZ> repeatedPointList = new List<PointXZ>();
            // Collects the top-line vertices in order, dropping repeats where one part ends at the
            // same point the next begins. Contains relies on PointXZ equality, so the result is
            // only as distinct as that equality makes it. At least two points must remain or the
            // indexing below throws.
            foreach (TopLinePart topLinePart1 in Stage.TopLine.TopLineParts)
            {
                foreach (PointXZ point in topLinePart1.Points)
                {
                    if (!topLinePoints.Contains(point))
                    {
                        topLinePoints.Add(point);
                    }
                    
                }
            }

            // Step 2: Find the inclination of the tangent at the first point on the TopLine
            var components1 = QuaveVia.PeldeRo_Utility.PeldeRo_Utility.CalculateVectorComponents(topLinePoints[0], topLinePoints[1]);

            // Atan2 of the first segment's (dx, dz) gives the top line's slope at its leftmost
            // point, in radians.
            double tangentInclination1 = Math.Atan2(components1.Item2, components1.Item1);


            // Dividing by cos turns the depth measured normal to the slope into a vertical drop.
            // With Dmin 1 and a 45 degree slope, the drop is 1/0.7071 ≈ 1.414 below the first
            // top-line point. A near-vertical first segment makes the drop grow without bound.
            double newPointZ = topLinePoints[0].Z.Value.Value - (dmin / Math.Cos(tangentInclination1));

            PointXZ translatedPoint = new PointXZ(topLinePoints[0].X.Value.Value, newPointZ);

            double zMinDagradocono = newPointZ;

            if (slopeStabilityAnalysisPropertyTO != null)
            {
                // The centre handle is placed at the XZ image of the grid's local origin.
                PointXZ CenterP =  ServiceLocator.SlopeStabilityService.ConvertPointFromRSToXZ(new PointRS(0, 0), Stage.SlopeStabilityAnalysisProperty);
                // The two Z-limit handles sit at the left and right model edges at the same Z, so
                // the line spans the whole model width.
                PointXZ PointZQuoteLeft = new PointXZ(Stage.Parent.XMin.Value.Value, zMinRadius);
                PointXZ PointZQuoteRight = new PointXZ(Stage.Parent.XMax.Value.Value, zMinRadius);
                // The Dmin handle starts at the left model edge at the depth just computed.
                PointXZ PointDmin = new PointXZ(Stage.Parent.XMin.Value.Value, zMinDagradocono);
                SegmentHandleCenter = new CenterGridSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, false, CenterP, slopeStabilityAnalysisPropertyTO, Stage);
                DragAndDrop dragAndDropCenter = new DragAndDrop();
                Cursor cursorCenter = Cursors.SizeAll;
                // The same TO instance is shared by every source object and figure, so changes
                // made during a drag show up at once in all of them.
                dragAndDropCenter.Init(new SlopeStabilityCenterGridGeneralSourceObject(slopeStabilityAnalysisPropertyTO, 0, SegmentHandleCenter), SegmentHandleCenter.Shape, Canvas.Parent as Canvas, PointHandleCenter_StartDragInit, PointHandleCenter_DragOver, PointHandleCenter_Drop, PointHandleCenter_DragAndDropFinished, cursorCenter);
                SegmentHandleZQuoteLeft = new ZQuoteForMaxRadiusGridSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, false, PointZQuoteLeft, slopeStabilityAnalysisPropertyTO, Stage);
                DragAndDrop dragAndDropPointLeft = new DragAndDrop();
                Cursor cursorZQuote = Cursors.SizeNS;
                dragAndDropPointLeft.Init(new SlopeStabilitySegmentGridGeneralSourceObject(slopeStabilityAnalysisPropertyTO, 0, SegmentHandleZQuoteLeft), SegmentHandleZQuoteLeft.Shape, Canvas.Parent as Canvas, PointHandleZQuote_StartDragInit, PointHandleZQuote_DragOver, PointHandleZQuote_Drop, PointHandleZQuote_DragAndDropFinished, cursorZQuote);
                SegmentHandleZQuoteRight = new ZQuoteForMaxRadiusGridSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, false, PointZQuoteRight, slopeStabilityAnalysisPropertyTO, Stage);
                DragAndDrop dragAndDropPointRight = new DragAndDrop();
                dragAndDropPointRight.Init(new SlopeStabilitySegmentGridGeneralSourceObject(slopeStabilityAnalysisPropertyTO, 0, SegmentHandleZQuoteRight), SegmentHandleZQuoteRight.Shape, Canvas.Parent as Canvas, PointHandleZQuote_StartDragInit, PointHandleZQuote_DragOver, PointHandleZQuote_Drop, PointHandleZQuote_DragAndDropFinished, cursorZQuote);
                SegmentHandleDmin = new DminForMinRadiusGridSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, false, PointDmin, slopeStabilityAnalysisPropertyTO, Stage);
                DragAndDrop dragAndDropPointDmin = new DragAndDrop();
                Cursor cursorDmin = Cursors.SizeNS;
                dragAndDropPointDmin.Init(new SlopeStabilitySegmentGridGeneralSourceObject(slopeStabilityAnalysisPropertyTO, 0, SegmentHandleDmin), SegmentHandleDmin.Shape, Canvas.Parent as Canvas, PointHandleDmin_StartDragInit, PointHandleDmin_DragOver, PointHandleDmin_Drop, PointHandleDmin_DragAndDropFinished, cursorDmin);
                // Each corner handle gets its own copy of the corner, so moving the handle's
                // CenterP does not move the TO's point instance.
                PointXZ centerA = new PointXZ(slopeStabilityAnalysisPropertyTO.PointA);
                SlopeStabilityGridPointHandle pointHandleCenterA = new SlopeStabilityGridPointHandle(geometryInfo, canvas, overlayedInfoCanvas, false, centerA, slopeStabilityAnalysisPropertyTO);
                // The list order A, B, C, D is relied on by the centre-drag handler.
                PointHandleList.Add(pointHandleCenterA);
                Cursor cursorA = Cursors.SizeNS;
                DragAndDrop dragAndDropPointHandleA = new DragAndDrop();
                dragAndDropPointHandleA.Init(new SlopeStabilityPointGridGeneralSourceObject(slopeStabilityAnalysisPropertyTO, 0, pointHandleCenterA), pointHandleCenterA.Shape, Canvas.Parent as Canvas, PointHandlePointA_StartDragInit, PointHandlePointA_DragOver, PointHandlePointA_Drop, PointHandlePointA_DragAndDropFinished, cursorA);
                PointXZ centerB = new PointXZ(slopeStabilityAnalysisPropertyTO.PointB);
                SlopeStabilityGridPointHandle pointHandleCenterB = new SlopeStabilityGridPointHandle(geometryInfo, canvas, overlayedInfoCanvas, false, centerB, slopeStabilityAnalysisPropertyTO);
                PointHandleList.Add(pointHandleCenterB);
                Cursor cursorB = Cursors.SizeNS;
                DragAndDrop dragAndDropPointHandleB = new DragAndDrop();
                dragAndDropPointHandleB.Init(new SlopeStabilityPointGridGeneralSourceObject(slopeStabilityAnalysisPropertyTO, 0, pointHandleCenterB), pointHandleCenterB.Shape, Canvas.Parent as Canvas, PointHandlePointB_StartDragInit, PointHandlePointB_DragOver, PointHandlePointB_Drop, PointHandlePointB_DragAndDropFinished, cursorB);
                PointXZ centerC = new PointXZ(slopeStabilityAnalysisPropertyTO.PointC);
                SlopeStabilityGridPointHandle pointHandleCenterC = new SlopeStabilityGridPointHandle(geometryInfo, canvas, overlayedInfoCanvas, false, centerC, slopeStabilityAnalysisPropertyTO);
                PointHandleList.Add(pointHandleCenterC);
                Cursor cursorC = Cursors.SizeNS;
                DragAndDrop dragAndDropPointHandleC = new DragAndDrop();
                dragAndDropPointHandleC.Init(new SlopeStabilityPointGridGeneralSourceObject(slopeStabilityAnalysisPropertyTO, 0, pointHandleCenterC), pointHandleCenterC.Shape, Canvas.Parent as Canvas, PointHandlePointC_StartDragInit, PointHandlePointC_DragOver, PointHandlePointC_Drop, PointHandlePointC_DragAndDropFinished, cursorC);
                PointXZ centerD = new PointXZ(slopeStabilityAnalysisPropertyTO.PointD);
                SlopeStabilityGridPointHandle pointHandleCenterD = new SlopeStabilityGridPointHandle(geometryInfo, canvas, overlayedInfoCanvas, false, centerD, slopeStabilityAnalysisPropertyTO);
                PointHandleList.Add(pointHandleCenterD);
                Cursor cursorD = Cursors.SizeNS;
                DragAndDrop dragAndDropPointHandleD = new DragAndDrop();
                dragAndDropPointHandleD.Init(new SlopeStabilityPointGridGeneralSourceObject(slopeStabilityAnalysisPropertyTO, 0, pointHandleCenterD), pointHandleCenterD.Shape, Canvas.Parent as Canvas, PointHandlePointD_StartDragInit, PointHandlePointD_DragOver, PointHandlePointD_Drop, PointHandlePointD_DragAndDropFinished, cursorD);

            }
        }

        /// <summary>
        /// A point on the A line is dragged and dropped (StartDragInit)
        /// </summary>
        /// <param name="dragSourceObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandlePointA_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            // A failed cast leaves the field null, and the later handlers for this corner then
            // skip their work. Drop and Finished check for this.
            this.SlopeStabilityPointSourceObjectPointA = dragSourceObject as SlopeStabilityPointGridGeneralSourceObject;
            if (this.SlopeStabilityPointSourceObjectPointA != null)
            {
                // Records corner A's position and corner C's position at the start of the drag.
                EditMaxX = SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointA.X.Value.Value;
                EditMaxZ = SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointA.Z.Value.Value;
                EditMinX = SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointC.X.Value.Value;
                EditMinZ = SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointC.Z.Value.Value;
                SlopeStabilityPointSourceObjectPointA.Handle.SetDragBrush();

            }
            return true;
        }

        /// <summary>
        /// A point on the B line is dragged and dropped (StartDragInit)
        /// </summary>
        /// <param name="dragSourceObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandlePointB_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            this.SlopeStabilityPointSourceObjectPointB = dragSourceObject as SlopeStabilityPointGridGeneralSourceObject;
            if (this.SlopeStabilityPointSourceObjectPointB != null)
            {
                // Records corner B's position and corner C's position at the start of the drag.
                EditMaxX = SlopeStabilityPointSourceObjectPointB.SlopeStabilityAnalysisPropertyTO.PointB.X.Value.Value;
                EditMaxZ = SlopeStabilityPointSourceObjectPointB.SlopeStabilityAnalysisPropertyTO.PointB.Z.Value.Value;
                EditMinX = SlopeStabilityPointSourceObjectPointB.SlopeStabilityAnalysisPropertyTO.PointC.X.Value.Value;
                EditMinZ = SlopeStabilityPointSourceObjectPointB.SlopeStabilityAnalysisPropertyTO.PointC.Z.Value.Value;
                SlopeStabilityPointSourceObjectPointB.Handle.SetDragBrush();
                
            }
            return true;
        }

        /// <summary>
        /// A point on the C line is dragged and dropped (StartDragInit)
        /// </summary>
        /// <param name="dragSourceObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandlePointC_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            this.SlopeStabilityPointSourceObjectPointC = dragSourceObject as SlopeStabilityPointGridGeneralSourceObject;
            if (this.SlopeStabilityPointSourceObjectPointC != null)
            {
                // Records corners A and C at the start of the drag, the same pair as for corner A.
                EditMaxX = SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointA.X.Value.Value;
                EditMaxZ = SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointA.Z.Value.Value;
                EditMinX = SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointC.X.Value.Value;
                EditMinZ = SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointC.Z.Value.Value;
                SlopeStabilityPointSourceObjectPointC.Handle.SetDragBrush();
                
            }
            return true;
        }
        /// <summary>
        /// A point on the D line is dragged and dropped (StartDragInit)
        /// </summary>
        /// <param name="dragSourceObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandlePointD_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            this.SlopeStabilityPointSourceObjectPointD = dragSourceObject as SlopeStabilityPointGridGeneralSourceObject;
            if (this.SlopeStabilityPointSourceObjectPointD != null)
            {
                // Records corner D's position and corner C's position at the start of the drag.
                EditMaxX = SlopeStabilityPointSourceObjectPointD.SlopeStabilityAnalysisPropertyTO.PointD.X.Value.Value;
                EditMaxZ = SlopeStabilityPointSourceObjectPointD.SlopeStabilityAnalysisPropertyTO.PointD.Z.Value.Value;
                EditMinX = SlopeStabilityPointSourceObjectPointD.SlopeStabilityAnalysisPropertyTO.PointC.X.Value.Value;
                EditMinZ = SlopeStabilityPointSourceObjectPointD.SlopeStabilityAnalysisPropertyTO.PointC.Z.Value.Value;
                SlopeStabilityPointSourceObjectPointD.Handle.SetDragBrush();
                
            }
            return true;
        }

        /// <summary>
        /// The point of line A is grabbed and moved (DragOver)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandlePointA_DragOver(object sender, DragEventArgs e)
        {
            double x = e.GetPosition(EditCanvas).X;
            double y = e.GetPosition(EditCanvas).Y;
            double xP = GeometryInfo.XStoXP(x);
            double zP = GeometryInfo.YStoZP(y);
            // Snapping applies unless Control is the only modifier held. Ctrl+Shift still snaps,
            // because the comparison is for equality with Control alone.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                xP = GeometryInfo.SnapX(xP);
                zP = GeometryInfo.SnapZ(zP);
            }
            EditNewX = xP;
            EditNewZ = zP;
            PointXZ possibleNewHandle = new PointXZ(EditNewX, EditNewZ);
            // The TO's own PointA instance is passed as originalPoint because IsPointAccettable
            // identifies the corner by reference. When the check fails, the TO and the handle keep
            // the last accepted position, but the centre handle is still recomputed and the figure
            // redrawn.
            if (IsPointAccettable(possibleNewHandle, SlopeStabilityAnalysisPropertyTO.PointA, SlopeStabilityAnalysisPropertyTO))
            {
                // The drag source was built on the same TO instance as this object's field, so
                // these assignments mainly re-store B, C and D. The moved corner gets a new
                // PointXZ, and the handle's own CenterP is updated in place so that it follows.
                SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointA = new PointXZ(EditNewX, EditNewZ);
                SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointB = SlopeStabilityAnalysisPropertyTO.PointB;
                SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointC = SlopeStabilityAnalysisPropertyTO.PointC;
                SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointD = SlopeStabilityAnalysisPropertyTO.PointD;
                SlopeStabilityPointSourceObjectPointA.Handle.CenterP.X.Value = SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointA.X.Value;
                SlopeStabilityPointSourceObjectPointA.Handle.CenterP.Z.Value = SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO.PointA.Z.Value;
                
            }
            // The centre handle sits at the XZ image of the local origin (0,0) of the grid's RS
            // frame, so it must be recomputed from the corners after every corner move.
            SegmentHandleCenter.CenterP = ServiceLocator.SlopeStabilityService.ConvertPointFromRSToXZ(new PointRS(0, 0), SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO);
            Recalculate();
            return true;           
        }

        /// <summary>
        /// The point of line B is grabbed and moved (DragOver)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandlePointB_DragOver(object sender, DragEventArgs e)
        {
            double x = e.GetPosition(EditCanvas).X;
            double y = e.GetPosition(EditCanvas).Y;
            double xP = GeometryInfo.XStoXP(x);
            double zP = GeometryInfo.YStoZP(y);
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                xP = GeometryInfo.SnapX(xP);
                zP = GeometryInfo.SnapZ(zP);
            }
            EditNewX = xP;
            EditNewZ = zP;
            PointXZ possibleNewHandle = new PointXZ(EditNewX, EditNewZ);
            // Same corner-by-reference rule as for A. A rejected position leaves B where it was
            // while the mouse keeps moving.
            if (IsPointAccettable(possibleNewHandle, SlopeStabilityAnalysisPropertyTO.PointB, SlopeStabilityAnalysisPropertyTO))
            {
                SlopeStabilityPointSourceObjectPointB.SlopeStabilityAnalysisPropertyTO.PointB = new PointXZ(EditNewX, EditNewZ);
                SlopeStabilityPointSourceObjectPointB.SlopeStabilityAnalysisPropertyTO.PointA = SlopeStabilityAnalysisPropertyTO.PointA;
                SlopeStabilityPointSourceObjectPointB.SlopeStabilityAnalysisPropertyTO.PointC = SlopeStabilityAnalysisPropertyTO.PointC;
                SlopeStabilityPointSourceObjectPointB.SlopeStabilityAnalysisPropertyTO.PointD = SlopeStabilityAnalysisPropertyTO.PointD;
                SlopeStabilityPointSourceObjectPointB.Handle.CenterP.X.Value = SlopeStabilityPointSourceObjectPointB.SlopeStabilityAnalysisPropertyTO.PointB.X.Value;
                SlopeStabilityPointSourceObjectPointB.Handle.CenterP.Z.Value = SlopeStabilityPointSourceObjectPointB.SlopeStabilityAnalysisPropertyTO.PointB.Z.Value;
            }
            // Recompute the centre handle from the updated corners, as for A.
            SegmentHandleCenter.CenterP = ServiceLocator.SlopeStabilityService.ConvertPointFromRSToXZ(new PointRS(0, 0), SlopeStabilityPointSourceObjectPointB.SlopeStabilityAnalysisPropertyTO);
            Recalculate();
            return true;
        }

        /// <summary>
        /// The point of line C is grabbed and moved (DragOver)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandlePointC_DragOver(object sender, DragEventArgs e)
        {
            double x = e.GetPosition(EditCanvas).X;
            double y = e.GetPosition(EditCanvas).Y;
            double xP = GeometryInfo.XStoXP(x);
            double zP = GeometryInfo.YStoZP(y);
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                xP = GeometryInfo.SnapX(xP);
                zP = GeometryInfo.SnapZ(zP);
            }
            EditNewX = xP;
            EditNewZ = zP;
            PointXZ possibleNewHandle = new PointXZ(EditNewX, EditNewZ);
            // Same corner-by-reference rule as for A, applied to C.
            if (IsPointAccettable(possibleNewHandle, SlopeStabilityAnalysisPropertyTO.PointC, SlopeStabilityAnalysisPropertyTO))
            {
                SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointC = new PointXZ(EditNewX, EditNewZ);
                SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointA = SlopeStabilityAnalysisPropertyTO.PointA;
                SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointB = SlopeStabilityAnalysisPropertyTO.PointB;
                SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointD = SlopeStabilityAnalysisPropertyTO.PointD;
                SlopeStabilityPointSourceObjectPointC.Handle.CenterP.X.Value = SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointC.X.Value;
                SlopeStabilityPointSourceObjectPointC.Handle.CenterP.Z.Value =  SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO.PointC.Z.Value;
            }
            // Recompute the centre handle from the updated corners, as for A.
            SegmentHandleCenter.CenterP = ServiceLocator.SlopeStabilityService.ConvertPointFromRSToXZ(new PointRS(0, 0), SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO);
            Recalculate();
            return true;
        }

        /// <summary>
        /// The point of line D is grabbed and moved (DragOver)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandlePointD_DragOver(object sender, DragEventArgs e)
        {
            double x = e.GetPosition(EditCanvas).X;
            double y = e.GetPosition(EditCanvas).Y;
            double xP = GeometryInfo.XStoXP(x);
            double zP = GeometryInfo.YStoZP(y);
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                xP = GeometryInfo.SnapX(xP);
                zP = GeometryInfo.SnapZ(zP);
            }
            EditNewX = xP;
            EditNewZ = zP;
            PointXZ possibleNewHandle = new PointXZ(EditNewX, EditNewZ);
            // Same corner-by-reference rule as for A, applied to D.
            if (IsPointAccettable(possibleNewHandle, SlopeStabilityAnalysisPropertyTO.PointD, SlopeStabilityAnalysisPropertyTO))
            {
                SlopeStabilityPointSourceObjectPointD.SlopeStabilityAnalysisPropertyTO.PointD = new PointXZ(EditNewX, EditNewZ);
                SlopeStabilityPointSourceObjectPointD.SlopeStabilityAnalysisPropertyTO.PointA = SlopeStabilityAnalysisPropertyTO.PointA;
                SlopeStabilityPointSourceObjectPointD.SlopeStabilityAnalysisPropertyTO.PointB = SlopeStabilityAnalysisPropertyTO.PointB;
                SlopeStabilityPointSourceObjectPointD.SlopeStabilityAnalysisPropertyTO.PointC = SlopeStabilityAnalysisPropertyTO.PointC;
                SlopeStabilityPointSourceObjectPointD.Handle.CenterP.X.Value = SlopeStabilityPointSourceObjectPointD.SlopeStabilityAnalysisPropertyTO.PointD.X.Value;
                SlopeStabilityPointSourceObjectPointD.Handle.CenterP.Z.Value = SlopeStabilityPointSourceObjectPointD.SlopeStabilityAnalysisPropertyTO.PointD.Z.Value;
            }
            
            // Recompute the centre handle from the updated corners, as for A.
            SegmentHandleCenter.CenterP = ServiceLocator.SlopeStabilityService.ConvertPointFromRSToXZ(new PointRS(0, 0), SlopeStabilityPointSourceObjectPointD.SlopeStabilityAnalysisPropertyTO);
            Recalculate();
            return true;            
        }

        /// <summary>
        /// The point of line A is Dropped
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandlePointA_Drop(object sender, DragEventArgs e)
        {
            if (this.SlopeStabilityPointSourceObjectPointA != null)
            {
                // The command is registered with the TO edited during the drag, which carries all
                // four corners. Every point drop therefore records the whole grid, not just the
                // moved corner.
                CommandManager.RegisterActionRequest(new ModifySlopeStabilityAnalysisPropertyTOAction(SlopeStabilityPointSourceObjectPointA.SlopeStabilityAnalysisPropertyTO));
            }
            return true;            
        }

        /// <summary>
        /// The point of line B is Dropped
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandlePointB_Drop(object sender, DragEventArgs e)
        {
            if (this.SlopeStabilityPointSourceObjectPointB != null)
            {
                CommandManager.RegisterActionRequest(new ModifySlopeStabilityAnalysisPropertyTOAction(SlopeStabilityPointSourceObjectPointB.SlopeStabilityAnalysisPropertyTO));
            }
            return true;
        }

        /// <summary>
        /// The point of line C is Dropped
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandlePointC_Drop(object sender, DragEventArgs e)
        {
            if (this.SlopeStabilityPointSourceObjectPointC != null)
            {
                CommandManager.RegisterActionRequest(new ModifySlopeStabilityAnalysisPropertyTOAction(SlopeStabilityPointSourceObjectPointC.SlopeStabilityAnalysisPropertyTO));
            }
            return true;
        }

        /// <summary>
        /// The point of line D is Dropped
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandlePointD_Drop(object sender, DragEventArgs e)
        {
            if (this.SlopeStabilityPointSourceObjectPointD != null)
            {
                CommandManager.RegisterActionRequest(new ModifySlopeStabilityAnalysisPropertyTOAction(SlopeStabilityPointSourceObjectPointD.SlopeStabilityAnalysisPropertyTO));
            }
            return true;
        }

        /// <summary>
        /// The AboutFigure A line data is modified (DragAndDropFinished)
        /// </summary>
        /// <returns></returns>
        public bool PointHandlePointA_DragAndDropFinished()
        {
            if (this.SlopeStabilityPointSourceObjectPointA != null)
            {
                // Restores the normal brush and redraws. This runs after Drop, whether or not a
                // drop took place.
                SlopeStabilityPointSourceObjectPointA.Handle.SetNormalBrush();
                Recalculate();
            }
            return true;
        }

        /// <summary>
        /// The AboutFigure B line data is modified (DragAndDropFinished)
        /// </summary>
        /// <returns></returns>
        public bool PointHandlePointB_DragAndDropFinished()
        {
            if (this.SlopeStabilityPointSourceObjectPointB != null)
            {
                SlopeStabilityPointSourceObjectPointB.Handle.SetNormalBrush();
                Recalculate();
            }
            return true;
        }

        /// <summary>
        /// The AboutFigure C line data is modified (DragAndDropFinished)
        /// </summary>
        /// <returns></returns>
        public bool PointHandlePointC_DragAndDropFinished()
        {
            if (this.SlopeStabilityPointSourceObjectPointC != null)
            {
                SlopeStabilityPointSourceObjectPointC.Handle.SetNormalBrush();
                Recalculate();
            }
            return true;
        }

        /// <summary>
        /// The AboutFigure D line data is modified (DragAndDropFinished)
        /// </summary>
        /// <returns></returns>
        public bool PointHandlePointD_DragAndDropFinished()
        {
            if (this.SlopeStabilityPointSourceObjectPointD != null)
            {
                SlopeStabilityPointSourceObjectPointD.Handle.SetNormalBrush();
                Recalculate();
            }
            return true;
        }

        /// <summary>
        /// A point on the R line is dragged and dropped (StartDragInit)
        /// </summary>
        /// <param name="dragSourceObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandleDmin_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            this.DminForMinRadiusPointSourceObject = dragSourceObject as SlopeStabilitySegmentGridGeneralSourceObject;
            if (this.DminForMinRadiusPointSourceObject != null)
            {
                EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
                double topLineY = QuaveVia.PeldeRo_Utility.PeldeRo_Utility.GetZOnTopLineByX(Stage.TopLine, Stage.Parent.XMin.Value.Value);
                // The line's Z is the top-line Z at the left model edge minus Dmin. With the top
                // line at 10 and Dmin 3, the line starts at Z = 7.
                EditStartPointZ = topLineY - (DminForMinRadiusPointSourceObject.SlopeStabilityAnalysisPropertyTO.DminForMinRadiusGrid?.Value ?? (topLineY - DminForMinRadiusPointSourceObject.Handle.CenterP.Z.Value.Value));
                DminForMinRadiusPointSourceObject.Handle.SetDragBrush();
                // The drag is bounded below by the max-radius Z limit and above by the top line,
                // so Dmin stays between 0 and topLineY - ZminForMaxRadiusGrid. When no Z limit is
                // stored, the model's bottom edge is used, as in CreateEditHandler.
                EditMinZ = DminForMinRadiusPointSourceObject.SlopeStabilityAnalysisPropertyTO.ZminForMaxRadiusGrid?.Value ?? Stage.Parent.ZMin.Value.Value;
                EditMaxZ = topLineY;
                
            }
            return true;
        }

        /// <summary>
        /// The point of line R is grabbed and moved (DragOver)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandleDmin_DragOver(object sender, DragEventArgs e)
        {
            // Skip if the drag started on a source of another type.
            if (this.DminForMinRadiusPointSourceObject != null)
            {
                double y = e.GetPosition(EditCanvas).Y;
                double zP = GeometryInfo.YStoZP(y);
                if (Keyboard.Modifiers != ModifierKeys.Control)
                {
                    zP = GeometryInfo.SnapZ(zP);
                }

                // Clamp to the bounds captured at StartDragInit. They do not follow changes to the
                // Z limit or the top line made during the drag.
                if (zP < EditMinZ)
                {
                    EditNewZ = EditMinZ;
                }
                else if (zP > EditMaxZ)
                {
                    EditNewZ = EditMaxZ;
                }
                else
                {
                    EditNewZ = zP;
                }

                double topLineY = QuaveVia.PeldeRo_Utility.PeldeRo_Utility.GetZOnTopLineByX(Stage.TopLine, Stage.Parent.XMin.Value.Value);
                // Dmin is stored as a depth below the top line, not as a Z. With topLineY = 10 and
                // the clamped Z = 7, Dmin becomes 3.
                DminForMinRadiusPointSourceObject.SlopeStabilityAnalysisPropertyTO.DminForMinRadiusGrid = new PhysicalLength(topLineY - EditNewZ);
                DminForMinRadiusPointSourceObject.Handle.CenterP.Z.Value = EditNewZ;
                DminForMinRadiusPointSourceObject.Handle.CenterP.Z.Value = EditNewZ;
                Recalculate();
            }            
            return true;
        }

        /// <summary>
        /// The point of line R is Dropped
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandleDmin_Drop(object sender, DragEventArgs e)
        {
            if (this.DminForMinRadiusPointSourceObject != null)
            {
                // A fresh TO is built from the stored Stage property and only Dmin is copied into
                // it, so the undoable command changes just this value and leaves every other field
                // as it is in the model.
                SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO = SlopeStabilityAnalysisPropertyTO.CreateTO(Stage.SlopeStabilityAnalysisProperty);
                slopeStabilityAnalysisPropertyTO.DminForMinRadiusGrid = new PhysicalLength(DminForMinRadiusPointSourceObject.SlopeStabilityAnalysisPropertyTO.DminForMinRadiusGrid.Value.Value);
                CommandManager.RegisterActionRequest(new ModifySlopeStabilityAnalysisPropertyTOAction(slopeStabilityAnalysisPropertyTO));
            }
                return true;
        }

        /// <summary>
        /// The AboutFigure R line data is modified (DragAndDropFinished)
        /// </summary>
        /// <returns></returns>
        public bool PointHandleDmin_DragAndDropFinished()
        {
            if (this.DminForMinRadiusPointSourceObject != null)
            {
                // Restores the normal brush and redraws once the drag ends.
                DminForMinRadiusPointSourceObject.Handle.SetNormalBrush();
                Recalculate();
            }
            return true;
        }
        /// <summary>
        /// A point on the Centro line is dragged and dropped (StartDragInit)
        /// </summary>
        /// <param name="dragSourceObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandleCenter_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            this.SlopeStabilityCenterGridGeneralSourceObject = dragSourceObject as SlopeStabilityCenterGridGeneralSourceObject;
            if (this.SlopeStabilityCenterGridGeneralSourceObject != null)
            {
                // The start centre and the four corners are taken from the stored Stage property,
                // not from the edited TO. Copying them into new PointXZ objects keeps the
                // translation baseline fixed while the TO changes during the drag.
                PointXZ CenterP = ServiceLocator.SlopeStabilityService.ConvertPointFromRSToXZ(new PointRS(0, 0), Stage.SlopeStabilityAnalysisProperty);
                EditStartPointX = CenterP.X.Value.Value;
                EditStartPointZ = CenterP.Z.Value.Value;
                StartPointA = new PointXZ(Stage.SlopeStabilityAnalysisProperty.PointA);
                StartPointB = new PointXZ(Stage.SlopeStabilityAnalysisProperty.PointB);
                StartPointC = new PointXZ(Stage.SlopeStabilityAnalysisProperty.PointC);
                StartPointD = new PointXZ(Stage.SlopeStabilityAnalysisProperty.PointD);
                SlopeStabilityCenterGridGeneralSourceObject.Handle.SetDragBrush();
            }
            return true;
        }

        /// <summary>
        /// The point of line Centro is grabbed and moved (DragOver)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandleCenter_DragOver(object sender, DragEventArgs e)
        {
            if (this.SlopeStabilityCenterGridGeneralSourceObject != null)
            {
                double y = e.GetPosition(EditCanvas).Y;
                double x = e.GetPosition(EditCanvas).X;
                double newPointZ = GeometryInfo.YStoZP(y);
                double newPointX = GeometryInfo.XStoXP(x);
                // Both coordinates snap unless Control alone is held, so the grid moves in whole
                // snap steps from its start.
                if (Keyboard.Modifiers != ModifierKeys.Control)
                {
                    newPointZ = GeometryInfo.SnapZ(newPointZ);
                    newPointX = GeometryInfo.SnapX(newPointX);
                }
                EditNewZ = newPointZ;
                EditNewX = newPointX;
                // The offset is measured from the centre captured at StartDragInit, and each
                // corner is moved from its own start copy. Repeated DragOver events therefore
                // never compound. Start centre (5,2) with the mouse at (7,1) gives a delta of
                // (2,-1), so a corner that started at (0,0) goes to (2,-1).
                double deltaX = EditNewX - EditStartPointX;
                double deltaZ = EditNewZ - EditStartPointZ;
                PointXZ deltaPoint = new PointXZ(deltaX, deltaZ);
                // A whole-grid translation keeps the polygon's shape, so it skips the convexity
                // check used for single corners.
                this.SlopeStabilityCenterGridGeneralSourceObject.SlopeStabilityAnalysisPropertyTO.PointA = ApplyTranslation(StartPointA, deltaPoint);
                this.SlopeStabilityCenterGridGeneralSourceObject.SlopeStabilityAnalysisPropertyTO.PointB = ApplyTranslation(StartPointB, deltaPoint);
                this.SlopeStabilityCenterGridGeneralSourceObject.SlopeStabilityAnalysisPropertyTO.PointC = ApplyTranslation(StartPointC, deltaPoint);
                this.SlopeStabilityCenterGridGeneralSourceObject.SlopeStabilityAnalysisPropertyTO.PointD = ApplyTranslation(StartPointD, deltaPoint);
                SegmentHandleCenter.CenterP.X.Value = EditNewX;
                SegmentHandleCenter.CenterP.Z.Value = EditNewZ;
                // The indices rely on CreateEditHandler adding the handles in the order A, B, C,
                // D.
                PointHandleList[0].CenterP = new PointXZ(this.SlopeStabilityCenterGridGeneralSourceObject.SlopeStabilityAnalysisPropertyTO.PointA);
                PointHandleList[1].CenterP = new PointXZ(this.SlopeStabilityCenterGridGeneralSourceObject.SlopeStabilityAnalysisPropertyTO.PointB);
                PointHandleList[2].CenterP = new PointXZ(this.SlopeStabilityCenterGridGeneralSourceObject.SlopeStabilityAnalysisPropertyTO.PointC);
                PointHandleList[3].CenterP = new PointXZ(this.SlopeStabilityCenterGridGeneralSourceObject.SlopeStabilityAnalysisPropertyTO.PointD);

                Recalculate();
            }
            return true;
        }

        /// <summary>
        /// Returns a copy of originalPoint with X and Z replaced, so the start points captured for
        /// the drag are never altered.
        /// </summary>
        private PointXZ ApplyTranslation(PointXZ originalPoint, PointXZ deltaPoint)
        {
            PointXZ newPoint = new PointXZ(originalPoint);
            newPoint.X = new PhysicalLength(originalPoint.X.Value.Value + deltaPoint.X.Value.Value);
            newPoint.Z = new PhysicalLength(originalPoint.Z.Value.Value + deltaPoint.Z.Value.Value);
            return newPoint;
        }

        /// <summary>
        /// The Center line is Dropped
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandleCenter_Drop(object sender, DragEventArgs e)
        {
            if (this.SlopeStabilityCenterGridGeneralSourceObject != null)
            {
                // The translated corners are committed together as one undoable change.
                CommandManager.RegisterActionRequest(new ModifySlopeStabilityAnalysisPropertyTOAction(this.SlopeStabilityCenterGridGeneralSourceObject.SlopeStabilityAnalysisPropertyTO));
            }
            return true;
        }

        /// <summary>
        /// The AboutFigure Centro line data is modified (DragAndDropFinished)
        /// </summary>
        /// <returns></returns>
        public bool PointHandleCenter_DragAndDropFinished()
        {
            if (this.SlopeStabilityCenterGridGeneralSourceObject != null)
            {
                // Restores the normal brush and redraws after the whole grid has been moved.
                SlopeStabilityCenterGridGeneralSourceObject.Handle.SetNormalBrush();
                Recalculate();
            }
            return true;
        }        

        /// <summary>
        /// A point on the Zquote line is dragged and dropped (StartDragInit)
        /// </summary>
        /// <param name="dragSourceObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandleZQuote_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            this.ZQuoteForMaxRadiusPointSourceObject = dragSourceObject as SlopeStabilitySegmentGridGeneralSourceObject;
            if (this.ZQuoteForMaxRadiusPointSourceObject != null)
            {
                EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
                // When no Z limit is stored, the model's bottom edge is used, as for drawing.
                EditStartPointZ = ZQuoteForMaxRadiusPointSourceObject.SlopeStabilityAnalysisPropertyTO.ZminForMaxRadiusGrid?.Value ?? Stage.Parent.ZMin.Value.Value;
                Tuple<PhysicalLength, PhysicalLength> oRigPointZ_Quote = new Tuple<PhysicalLength, PhysicalLength>(Stage.Parent.ZMin, Stage.Parent.ZMax);
                ZQuoteForMaxRadiusPointSourceObject.Handle.SetDragBrush();
            }
            return true;
        }

        /// <summary>
        /// The point of line Zquote is grabbed and moved (DragOver)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandleZQuote_DragOver(object sender, DragEventArgs e)
        {
            if (this.ZQuoteForMaxRadiusPointSourceObject != null)
            {
                double y = e.GetPosition(EditCanvas).Y;
                double zP = GeometryInfo.YStoZP(y);
                // Hold Control alone to place the line freely, off the snap grid.
                if (Keyboard.Modifiers != ModifierKeys.Control)
                {
                    zP = GeometryInfo.SnapZ(zP);
                }
                EditNewZ = zP;
                // Unlike Dmin, this Z is not clamped. Both end handles are moved together so the
                // line stays horizontal across the model width.
                ZQuoteForMaxRadiusPointSourceObject.SlopeStabilityAnalysisPropertyTO.ZminForMaxRadiusGrid = new PhysicalLength(EditNewZ);
                SegmentHandleZQuoteLeft.CenterP.Z.Value = EditNewZ;
                SegmentHandleZQuoteRight.CenterP.Z.Value = EditNewZ;
                Recalculate();
            }
            return true;
        }

        /// <summary>
        /// The Zquote line is Dropped
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandleZQuote_Drop(object sender, DragEventArgs e)
        {
            if (this.ZQuoteForMaxRadiusPointSourceObject != null)
            {
                // As for Dmin, only the Z limit is copied onto a fresh TO taken from the stored
                // property, so the command carries a single changed value.
                SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO = SlopeStabilityAnalysisPropertyTO.CreateTO(Stage.SlopeStabilityAnalysisProperty);
                slopeStabilityAnalysisPropertyTO.ZminForMaxRadiusGrid = new PhysicalLength(ZQuoteForMaxRadiusPointSourceObject.SlopeStabilityAnalysisPropertyTO.ZminForMaxRadiusGrid.Value.Value);
                CommandManager.RegisterActionRequest(new ModifySlopeStabilityAnalysisPropertyTOAction(slopeStabilityAnalysisPropertyTO));
            }
            return true;
        }

        /// <summary>
        /// The AboutFigure Zquote line data is modified (DragAndDropFinished)
        /// </summary>
        /// <returns></returns>
        public bool PointHandleZQuote_DragAndDropFinished()
        {
            if (this.ZQuoteForMaxRadiusPointSourceObject != null)
            {
                // Restores the normal brush and redraws once the Z-limit drag ends.
                ZQuoteForMaxRadiusPointSourceObject.Handle.SetNormalBrush();
                Recalculate();
            }
            return true;
        }
        /// <summary>
        /// Check: The polygon must be convex
        /// </summary>
        /// <param name="movingPoint">Point whose position is being modified by dragging.</param>
        /// <param name="originalPoint">Original position of the moving point.</param>
        /// <param name="property">Object containing the remaining three points of the polygon.</param>
        /// <returns>True if the polygon is convex, otherwise false.</returns>
        private bool IsPointAccettable(PointXZ movingPoint, PointXZ originalPoint, SlopeStabilityAnalysisPropertyTO property)
        {
            double x1 = 0; // Variable for the component along the x-axis of the first vector.
            double z1 = 0; // Variable for the component along the z-axis of the first vector.
            double x2 = 0; // Variable for the component along the x-axis of the second vector.
            double z2 = 0; // Variable for the component along the z-axis of the second vector.

            // If the moving point is the original posititon of the A point,
            if (ReferenceEquals(originalPoint, property.PointA))
            {
                // For corner A the two vectors both start at D: one ends at the moved point and
                // the other at B, so only the opposite corners D and B take part.
                x1 = movingPoint.X.Value.Value - property.PointD.X.Value.Value; // The component along the x-axis of the first vector is the difference between the x-coordinate of the point being moved and the x-coordinate of point D.
                z1 = movingPoint.Z.Value.Value - property.PointD.Z.Value.Value; // The component along the z-axis of the first vector is the difference between the z-coordinate of the point being moved and the z-coordinate of point D.
                x2 = property.PointB.X.Value.Value - property.PointD.X.Value.Value; // The component along the x-axis of the second vector is the difference between the x-coordinate of point B and the x-coordinate of point D.
                z2 = property.PointB.Z.Value.Value - property.PointD.Z.Value.Value; // The component along the z-axis of the second vector is the difference between the z-coordinate of point B and the z-coordinate of point D.
            }

            // If the moving point is the original posititon of the B point,
            if (ReferenceEquals(originalPoint, property.PointB))
            {
                // For corner B the vectors start at A and end at the moved point and at C.
                x1 = movingPoint.X.Value.Value - property.PointA.X.Value.Value; // The component along the x-axis of the first vector is the difference between the x-coordinate of the point being moved and the x-coordinate of point A.
                z1 = movingPoint.Z.Value.Value - property.PointA.Z.Value.Value; // The component along the z-axis of the first vector is the difference between the z-coordinate of the point being moved and the z-coordinate of point A.
                x2 = property.PointC.X.Value.Value - property.PointA.X.Value.Value; // The component along the x-axis of the second vector is the difference between the x-coordinate of point C and the x-coordinate of point A.
                z2 = property.PointC.Z.Value.Value - property.PointA.Z.Value.Value; // The component along the z-axis of the second vector is the difference between the z-coordinate of point C and the z-coordinate of point A.
            }

            // If the moving point is the original posititon of the C point,
            if (ReferenceEquals(originalPoint, property.PointC))
            {
                // For corner C the vectors start at B and end at the moved point and at D.
                x1 = movingPoint.X.Value.Value - property.PointB.X.Value.Value; // The component along the x-axis of the first vector is the difference between the x-coordinate of the point being moved and the x-coordinate of point B.
                z1 = movingPoint.Z.Value.Value - property.PointB.Z.Value.Value; // The component along the z-axis of the first vector is the difference between the z-coordinate of the point being moved and the z-coordinate of point B.
                x2 = property.PointD.X.Value.Value - property.PointB.X.Value.Value; // The component along the x-axis of the second vector is the difference between the x-coordinate of point D and the x-coordinate of point B.
                z2 = property.PointD.Z.Value.Value - property.PointB.Z.Value.Value; // The component along the z-axis of the second vector is the difference between the z-coordinate of point D and the z-coordinate of point B.
            }

            // If the moving point is the original posititon of the D point,
            if (ReferenceEquals(originalPoint, property.PointD))
            {
                // For corner D the vectors start at C and end at the moved point and at A.
                x1 = movingPoint.X.Value.Value - property.PointC.X.Value.Value; // The component along the x-axis of the first vector is the difference between the x-coordinate of the point being moved and the x-coordinate of point C.
                z1 = movingPoint.Z.Value.Value - property.PointC.Z.Value.Value; // The component along the z-axis of the first vector is the difference between the z-coordinate of the point being moved and the z-coordinate of point C.
                x2 = property.PointA.X.Value.Value - property.PointC.X.Value.Value; // The component along the x-axis of the second vector is the difference between the x-coordinate of point A and the x-coordinate of point C.
                z2 = property.PointA.Z.Value.Value - property.PointC.Z.Value.Value; // The component along the z-axis of the second vector is the difference between the z-coordinate of point A and the z-coordinate of point C.
            }

            // Check the convexity of the vertex by calculating the cross product: if it is not positive, the point is rejected.
            if (x1 * z2 - x2 * z1 <= 0) return false;
            return true;
        }

        #endregion

    }
}
