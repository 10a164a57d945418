/*
 * Draws one surface surcharge on the section drawing and lets the user reshape it by dragging. The
 * constructor makes five child canvases, hangs them under the caller's view, sensitive, edit,
 * overlay and extra-info canvases, and draws the model object on the view layers and an editable
 * transfer-object copy on the edit layer. Recalculate shows the view layers when the figure is not
 * selected and the edit layer plus two handles when it is. Dragging the end-point handle moves
 * EndX and the elevation, and dragging the segment handle translates the whole load. Each drag
 * edits only the copy and the handle centres, and the drop hands the copy to CommandManager as a
 * ModifySurfaceSurchargeTOAction.
 */
using log4net;
using OxyPlot.Series;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using ParatiePlus.Command;
using ParatiePlus.Util;
using static System.Windows.Forms.LinkLabel;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Disegno sollecitazione in superficie
    /// </summary>
    public class SurfaceSurchargeDO : Canvas
    {
        /// <summary>
        /// Log
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(SurfaceSurchargeDO));

        /// <summary>
        /// Geometry Info
        /// </summary>
        private GeometryInfo GeometryInfo;

        /// <summary>
        /// Canvas
        /// </summary>
        private Canvas Canvas;

        /// <summary>
        /// Sollecitazione In superficie
        /// </summary>
        private ParatiePlusModel.Model.ModelObject.SurfaceSurcharge SurfaceSurcharge;

        /// <summary>
        /// Sezione
        /// </summary>
        private ParatiePlusModel.Model.ModelObject.DesignSection DesignSection;
        /// <summary>
        /// Altezza figura
        /// </summary>
        public readonly double HeightFigure = 4.0;
        /// <summary>
        /// Drawn height of the figure: HeightFigure scaled by GetAverageReducingFactor. It is set
        /// once in the constructor, and every handle position and elevation clamp below adds it,
        /// scaled by MeterUnitToCurrentUom, on top of Quota.
        /// </summary>
        public double HeightCurrentFigure;

        /// <summary>
        /// Trasfer Object
        /// </summary>
        private SurfaceSurchargeTO SurfaceSurchargeTO;
        /// <summary>
        /// Figura di visualizzazione
        /// </summary>
        private SurfaceSurchargeFigure ViewSurfaceSurchargeFigure;

        /// <summary>
        /// Figura di editing
        /// </summary>
        private SurfaceSurchargeFigure EditSurfaceSurchargeFigure;

        /// <summary>
        /// Figura per informazioni extra
        /// </summary>
        private SurfaceSurchargeExtraInfoFigure ExtraSurfaceSurchargeFigure;

        /// <summary>
        /// Canvas di visualizzazione
        /// </summary>
        private Canvas ViewCanvas;

        /// <summary>
        /// Canvas sensibile per illustrazione
        /// </summary>
        private Canvas SensitiveCanvas;

        /// <summary>
        /// Canvas di editing
        /// </summary>
        private Canvas EditCanvas;

        /// <summary>
        /// Canvas in overlay per editing
        /// </summary>
        private Canvas OverlayedInfoCanvas;

        /// <summary>
        /// Canvas informazioni extra
        /// </summary>
        private Canvas ExtraInfoCanvas;


        /// <summary>
        /// Handle per drag & drop del punto
        /// </summary>
        private ParatiePlus.Drawing.Figure.SurfaceSurchargePointHandle PointHandle;

        /// <summary>
        /// Handle per drag & drop del segmento 
        /// </summary>
        private SurfaceSurchargeSegmentHandle SegmentHandle;

        /// <summary>
        /// Drag & drop del punto
        /// </summary>
        private SurfaceSurchargePointSourceObject SurfaceSurchargePointSourceObject;

        /// <summary>
        /// Drag & drop del segmento
        /// </summary>
        private SurfaceSurchargeSegmentSourceObject SurfaceSurchargeSegmentSourceObject;

        /// <summary>
        /// Punto minimo X per editing
        /// </summary>
        private double EditMinX;

        /// <summary>
        /// Punto massimo X per editing
        /// </summary>
        private double EditMaxX;

        /// <summary>
        /// Nuova X
        /// </summary>
        private double EditNewX;

        /// <summary>
        /// Punto minimo Z per editing
        /// </summary>
        private double EditMinZ;

        /// <summary>
        /// Punto massimo Z per editing
        /// </summary>
        private double EditMaxZ;

        /// <summary>
        /// Nuova Z
        /// </summary>
        private double EditNewZ;

        /// <summary>
        /// Punto iniziale
        /// </summary>
        private double EditStartMouseX;

        /// <summary>
        /// Punto iniziale
        /// </summary>
        private double EditStartMouseZ;

        // Metodo costruttore
        /// <summary>
        /// Costruisce la figura per un punto
        /// </summary>
        /// <param name="geometryInfo"></param>
        /// <param name="externalViewCanvas"></param>
        /// <param name="externalSensitiveCanvas"></param>
        /// <param name="externalEditCanvas"></param>
        /// <param name="externalOverlayedInfoCanvas"></param>
        public SurfaceSurchargeDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, ParatiePlusModel.Model.ModelObject.SurfaceSurcharge surfaceSurarge, bool active)
        {
            // The geometry info and the external view canvas are kept because the drag callbacks
            // need GeometryInfo for coordinate conversion and Canvas.Parent as the drag-and-drop
            // surface.
            this.GeometryInfo = geometryInfo;
            Canvas = externalViewCanvas;
            SurfaceSurcharge = surfaceSurarge;

            DesignSection = ServiceLocator.MainModelService.GetDesignSectionBySurfaceSurchargeId(surfaceSurarge.Id);

            // The factor must be ready before any figure or handle is built, since both use
            // HeightCurrentFigure. For example, a factor of 0.5 gives 4.0 * 0.5 = 2.0.
            double averageReducingFactor = GetAverageReducingFactor();
            HeightCurrentFigure = HeightFigure * averageReducingFactor;

            // Each layer gets its own private canvas, so visibility can be switched per layer in
            // Recalculate without touching the shared external canvases.
            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();
            ExtraInfoCanvas = new Canvas();

            // The edit figure and both handles work on this transfer-object copy. Dragging
            // therefore never changes SurfaceSurcharge directly; the copy is only submitted on
            // drop.
            SurfaceSurchargeTO = SurfaceSurchargeTO.CreateTO(SurfaceSurcharge);

            // The extra-info figure exists only for an active surcharge, which is why Recalculate
            // and Destroy check it for null.
            if (active)
            {
                ExtraSurfaceSurchargeFigure = new SurfaceSurchargeExtraInfoFigure(this.GeometryInfo, ExtraInfoCanvas, this, SurfaceSurcharge);
            }
            
            // The view figure draws the model object and uses SensitiveCanvas as its second
            // target, while the edit figure below passes EditCanvas for both.
            ViewSurfaceSurchargeFigure = new SurfaceSurchargeFigure(this.GeometryInfo, ViewCanvas, SensitiveCanvas, this, SurfaceSurcharge, active);
            EditSurfaceSurchargeFigure = new SurfaceSurchargeFigure(this.GeometryInfo, EditCanvas, EditCanvas, this, SurfaceSurchargeTO, active);

            
            // The handles are created before the canvases are attached, and they read
            // HeightCurrentFigure, which is already set at this point.
            CreateEditHandler(this.GeometryInfo, EditCanvas, OverlayedInfoCanvas, SurfaceSurchargeTO);
            // The five private canvases are attached to the caller's layer canvases, not to this
            // object.
            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            externalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

            // Both figures check their selection state right away, so the first Recalculate shows
            // the correct layer.
            ViewSurfaceSurchargeFigure.CheckSelected();
            EditSurfaceSurchargeFigure.CheckSelected();
        }

        /// <summary>
        /// Crea la gestione dell'editazione del punto
        /// </summary>
        /// <param name="geometryInfo"></param>
        /// <param name="canvas"></param>
        /// <param name="overlayedInfoCanvas"></param>
        /// <param name="surfaceSurchargeTO "></param>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, SurfaceSurchargeTO surfaceSurchargeTO)
        {
            // Both handles share the horizontal resize cursor, although each drag also changes the
            // elevation.
            Cursor dragCursor = Cursors.SizeWE;
            //LEGGO in POSIZIONE IL PUNTO
            ParatiePlusModel.Model.PointXZ punto = GetCenterPointHandlePosition();
            // The point handle sits at the top of the drawn figure, above the far end of the load,
            // on EditCanvas with its info text on the overlay.
            PointHandle = new ParatiePlus.Drawing.Figure.SurfaceSurchargePointHandle(geometryInfo, canvas, overlayedInfoCanvas, true, punto, surfaceSurchargeTO);
            DragAndDrop dragAndDropSource = new DragAndDrop();
            // The drag surface is the parent of the external view canvas, so mouse positions are
            // tracked across the whole drawing. The four callbacks below run in the order start,
            // over (repeatedly), drop, finished.
            dragAndDropSource.Init(new SurfaceSurchargePointSourceObject(surfaceSurchargeTO, PointHandle), PointHandle.Shape, this.Canvas.Parent as Canvas, PointHandle_StartDragInit, PointHandle_DragOver, PointHandle_Drop, PointHandle_DragAndDropFinished, dragCursor);

            //LEGGO IL SEGMENTO CENTRALE
            ParatiePlusModel.Model.PointXZ segmentPoint = GetCenterSegmentPointHandlePosition();
            // The segment handle is built on the same canvases as the point handle, at the middle
            // of the load.
            SegmentHandle = new SurfaceSurchargeSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, segmentPoint, 10, 8, surfaceSurchargeTO);
            DragAndDrop dragAndDrop = new DragAndDrop();
            // Both handles are wired to the same callback pattern, but each has its own source
            // object and its own handlers.
            dragAndDrop.Init(new SurfaceSurchargeSegmentSourceObject(surfaceSurchargeTO, SegmentHandle), SegmentHandle.Shape, this.Canvas.Parent as Canvas, SegmentHandle_StartDragInit, SegmentHandle_DragOver, SegmentHandle_Drop, SegmentHandle_DragAndDropFinished, dragCursor);

        }

        /// <summary>
        /// Determina la posizione del punto handle
        /// </summary>
        /// <returns></returns>
        private ParatiePlusModel.Model.PointXZ GetCenterPointHandlePosition()
        {
            ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength conversionFromMeterUnitToCurrentUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;

            double reducingFactor = GetAverageReducingFactor();

            double sourceX = SurfaceSurcharge.StartX.Value.Value;
            double targetX = SurfaceSurcharge.EndX.Value.Value;
            // The X position is StartX plus the absolute span. With StartX 2 and EndX 6, the span
            // is 4 and the X is 6, which is the end point. If EndX were below StartX, the result
            // would land beyond StartX, not on EndX.
            double length = Math.Abs(targetX - sourceX);
            double centerX = SurfaceSurcharge.StartX.Value.Value + length;
            double minY = SurfaceSurcharge.Quota.Value.Value;
            // The elevation is the load base Quota plus the figure height converted from meters to
            // the current unit, so the handle marks the top of the drawing.
            double centerY = SurfaceSurcharge.Quota.Value.Value + (HeightCurrentFigure * ((double)conversionFromMeterUnitToCurrentUom.Value));
            ParatiePlusModel.Model.PointXZ punto = new ParatiePlusModel.Model.PointXZ(centerX, centerY);

            return punto;
        }

        /// <summary>
        /// Determina la posizione del punto handle del segmento
        /// </summary>
        /// <returns></returns>
        private ParatiePlusModel.Model.PointXZ GetCenterSegmentPointHandlePosition()
        {
            ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength conversionFromMeterUnitToCurrentUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;

            double reducingFactor = GetAverageReducingFactor();

            double sourceX = SurfaceSurcharge.StartX.Value.Value;
            double targetX = SurfaceSurcharge.EndX.Value.Value;
            double length = Math.Abs(targetX - sourceX);
            // Half the span gives the midpoint. With StartX 2 and EndX 6, the X is 4.
            double centerX = SurfaceSurcharge.StartX.Value.Value + length / 2;
            double minY = SurfaceSurcharge.Quota.Value.Value;
            // Same top-of-figure elevation as the point handle, so both handles start on one
            // horizontal line.
            double centerY = SurfaceSurcharge.Quota.Value.Value + (HeightCurrentFigure * conversionFromMeterUnitToCurrentUom);
            ParatiePlusModel.Model.PointXZ segmentPoint = new ParatiePlusModel.Model.PointXZ(centerX, centerY);

            return segmentPoint;
        }

        /// <summary>
        /// Returns the scale applied to HeightFigure. It is computed against the current stage's
        /// section, which is not necessarily the one stored in DesignSection.
        /// </summary>
        private double GetAverageReducingFactor()
        {
            // The section comes from the current stage, so the scale depends on which stage is
            // active when the object is built.
            ParatiePlusModel.Model.ModelObject.DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;

            // The largest distributed-surcharge and line-load intensities in the section set the
            // reference value. The tallest load in the section is drawn at full HeightFigure.
            ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure maximumSurfaceSurchargeIntensity = ParatiePlusModelAnalyzer.ModelAnalyzer.GetMaximumSurfaceSurchargeIntensity(designSection);
            ParatiePlusModel.Model.PhysicalQuantities.PhysicalForce maximumSurfaceLineLoadIntensity = ParatiePlusModelAnalyzer.ModelAnalyzer.GetMaximumSurfaceLineLoadIntensity(designSection);

            // The per-stage multiplier for this surcharge is looked up by surcharge and then by
            // current stage, so both keys must be present in the dictionary.
            double multiplier = designSection.StageSurfaceSurchargeDependentDataDictionary[SurfaceSurcharge][ServiceLocator.ApplicationService.CurrentStage].Multiplier.Value.Value;

            // The two maxima are compared as plain numbers, even though one is a pressure and the
            // other a force.
            double maxSurchargeInSection = Math.Max(maximumSurfaceSurchargeIntensity.Value.Value, maximumSurfaceLineLoadIntensity.Value.Value);

            double startReducingFactor;
            // With no positive load in the section, the code skips the division and uses a factor
            // of 1, so the figure keeps its full height.
            if (maxSurchargeInSection <= 0.0)
            {
                startReducingFactor = 1.0;
            }
            else
            {
                // Example: multiplier 1, StartPressure 10, maximum 40 gives 0.25. With EndPressure
                // 30, the end factor is 0.75, so the average is 0.5.
                startReducingFactor = multiplier * SurfaceSurcharge.StartPressure.Value.Value / maxSurchargeInSection;
            }

            double endReducingFactor;
            if (maxSurchargeInSection <= 0.0)
            {
                endReducingFactor = 1.0;
            }
            else
            {
                endReducingFactor = multiplier * SurfaceSurcharge.EndPressure.Value.Value / maxSurchargeInSection;
            }

            // A trapezoidal load is drawn at a single height, taken as the mean of the start and
            // end ratios.
            double averageReducingFactor = 0.5 * (startReducingFactor + endReducingFactor);

            return averageReducingFactor;
        }

        /// <summary>
        /// Disegna la selezione figura
        /// </summary>
        public void Recalculate()
        {
            // The extra-info figure is refreshed in both states, so it stays visible whether or
            // not the surcharge is selected.
            if (ExtraSurfaceSurchargeFigure != null)
            {
                ExtraSurfaceSurchargeFigure.Recalculate();
            }

            // The selection state of the view figure decides which layer set is shown.
            if (!ViewSurfaceSurchargeFigure.Selected)
            {
                ViewCanvas.Visibility = Visibility.Visible;
                SensitiveCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Hidden;
                if (ViewSurfaceSurchargeFigure != null)
                {
                    ViewSurfaceSurchargeFigure.Recalculate();
                }
            }
            else
            {
                // When selected, the edit figure replaces the view drawing, and the sensitive
                // layer is hidden too, so clicks reach the handles on EditCanvas.
                ViewCanvas.Visibility = Visibility.Hidden;
                SensitiveCanvas.Visibility = Visibility.Hidden;
                EditCanvas.Visibility = Visibility.Visible;
                if (EditSurfaceSurchargeFigure != null)
                {
                    EditSurfaceSurchargeFigure.Recalculate();
                }
                if (SegmentHandle != null)
                {
                    SegmentHandle.Recalculate();
                }
                if (PointHandle != null)
                {
                    PointHandle.Recalculate();
                }
            }
        }

        /// <summary>
        /// Cancella disegno
        /// </summary>
        /// <param name="sensitiveCanvas"></param>
        public void Destroy(Canvas sensitiveCanvas)
        {
            // Only SensitiveCanvas is detached from the canvas passed in, and only when the view
            // figure exists; the other figures are asked to destroy themselves.
            if (ViewSurfaceSurchargeFigure != null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                ViewSurfaceSurchargeFigure.Destroy();
            }
            if (EditSurfaceSurchargeFigure != null)
            {
                EditSurfaceSurchargeFigure.Destroy();
            }

            if (ExtraSurfaceSurchargeFigure != null)
            {
                ExtraSurfaceSurchargeFigure.Destroy();
            }
        }

        /// <summary>
        /// Avvio dragdrop punto
        /// </summary>
        /// <param name="dragSourceObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            // The source object carries both the transfer object and the handle being dragged, and
            // it is kept for the DragOver, Drop and Finished callbacks.
            SurfaceSurchargePointSourceObject = dragSourceObject as SurfaceSurchargePointSourceObject;

            // The end cannot move closer than 0.5 to StartX. With StartX 3, EndX cannot go below
            // 3.5.
            EditMinX = ((double)SurfaceSurchargePointSourceObject.SurfaceSurchargeTO.StartX.Value.Value) + 0.5;
            // The upper bound is the XMax of the section that owns this surcharge.
            EditMaxX = ServiceLocator.MainModelService.GetDesignSectionBySurfaceSurchargeId(SurfaceSurchargePointSourceObject.SurfaceSurchargeTO.Id).XMax.Value.Value;
            SurfaceSurchargePointSourceObject.Handle.SetDragBrush();
            return true;
        }

        public bool PointHandle_DragOver(object sender, DragEventArgs e)
        {
            ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength conversionFromMeterUnitToCurrentUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;

            SurfaceSurchargeTO surfaceSurchargeTO = SurfaceSurchargePointSourceObject.SurfaceSurchargeTO;

            // The mouse position in EditCanvas pixels is converted to model X and Z.
            double tmpNewX = e.GetPosition(EditCanvas).X;
            double percNewX = GeometryInfo.XStoXP(tmpNewX);
            double tmpNewZ = e.GetPosition(EditCanvas).Y;
            double percNewZ = GeometryInfo.YStoZP(tmpNewZ);

            // Senza il tasto ctrl la posizione viene agganciata alla griglia
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                // Snapping applies unless Control is the only modifier held.
                percNewX = GeometryInfo.SnapX(percNewX);
                percNewZ = GeometryInfo.SnapZ(percNewZ);
            }

            ParatiePlusModel.Model.ModelObject.Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
            ParatiePlusModel.Model.PointXZ intersectionPoint = null;

            // The ground elevation under the load comes from any top line when PlaceAnyWay is set,
            // and from the other analyzer query otherwise, over the current StartX to EndX range.
            if (surfaceSurchargeTO.PlaceAnyWay)
            {
                intersectionPoint = ParatiePlusModelAnalyzer.ModelAnalyzer.GetLowestToplineElevation(surfaceSurchargeTO.StartX, surfaceSurchargeTO.EndX, currentStage);
            }
            else
            {
                intersectionPoint = ParatiePlusModelAnalyzer.ModelAnalyzer.GetLowestDriveTopLineElevation(surfaceSurchargeTO.StartX, surfaceSurchargeTO.EndX, currentStage);
            }

            // The handle marks the top of the figure, so capping it at ground plus figure height
            // keeps Quota at or below that elevation.
            if (percNewZ > intersectionPoint.Z.Value.Value + (HeightCurrentFigure * conversionFromMeterUnitToCurrentUom))
            {
                percNewZ = intersectionPoint.Z.Value.Value + (HeightCurrentFigure * conversionFromMeterUnitToCurrentUom);
            }
            // The lower cap keeps Quota at or above the section ZMin.
            if (percNewZ < ServiceLocator.ApplicationService.CurrentStage.Parent.ZMin + (HeightCurrentFigure * conversionFromMeterUnitToCurrentUom))
            {
                percNewZ = ServiceLocator.ApplicationService.CurrentStage.Parent.ZMin + (HeightCurrentFigure * conversionFromMeterUnitToCurrentUom);
            }

            double distanzaG = (double)((surfaceSurchargeTO.EndX - surfaceSurchargeTO.StartX) / 2.0);

            // The service fills RightLimitPoint on the transfer object, and EndX is held at or
            // left of it.
            ServiceLocator.SurfaceSurchargeService.DefinitionRightLimitPoint(surfaceSurchargeTO);
            ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength rightLimitPointG = surfaceSurchargeTO.RightLimitPoint;

            if (percNewX > (double)rightLimitPointG)
            {
                percNewX = (double)rightLimitPointG;
            }

            EditNewX = percNewX;
            EditNewZ = percNewZ;

            // The start-drag bounds are applied last, so they override the right limit. With
            // StartX 2 and RightLimitPoint 1.8, X becomes 1.8 and is then raised to EditMinX 2.5.
            if (EditNewX < EditMinX)
            {
                EditNewX = EditMinX;
            }
            else if (EditNewX > EditMaxX)
            {
                EditNewX = EditMaxX;
            }

            // Quota moves by the change in handle elevation, which keeps the base and the top of
            // the figure one figure-height apart.
            double variazioneY = EditNewZ - SurfaceSurchargePointSourceObject.Handle.CenterP.Z.Value.Value;
            surfaceSurchargeTO.Quota.Value += variazioneY;

            // Only EndX changes; StartX stays fixed while the end point is dragged.
            surfaceSurchargeTO.EndX.Value = EditNewX;

            SurfaceSurchargePointSourceObject.Handle.CenterP.X.Value = EditNewX;
            SurfaceSurchargePointSourceObject.Handle.CenterP.Z.Value = EditNewZ;
            // The segment handle follows the new top elevation, and its X is re-centred between
            // StartX and the new EndX.
            SegmentHandle.CenterP.Z.Value = SurfaceSurchargePointSourceObject.Handle.CenterP.Z.Value;

            // Example: StartX 2 and new EndX 8 give half-span 3, so the segment handle moves to X
            // 5.
            double variazioneX = Math.Abs(EditNewX - surfaceSurchargeTO.StartX.Value.Value) / 2.0;
            SegmentHandle.CenterP.X.Value = surfaceSurchargeTO.StartX.Value.Value + variazioneX;

            // The figures are redrawn from the updated transfer object and handle centres on every
            // mouse move.
            Recalculate();

            return true;
        }

        /// <summary>
        /// Drag drop del punto
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandle_Drop(object sender, DragEventArgs e)
        {
            // Drop builds the stage-dependent data from the edited copy, and the modify action
            // then carries both the copy and that data to CommandManager. The model changes only
            // through this request.
            StageSurfaceSurchargeDependentDataTO newStageSurfaceSurchargeDependent = StageSurfaceSurchargeDependentDataTO.CreateTO(SurfaceSurchargePointSourceObject.SurfaceSurchargeTO);

            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifySurfaceSurchargeTOAction(SurfaceSurchargePointSourceObject.SurfaceSurchargeTO, newStageSurfaceSurchargeDependent));
            return true;
        }

        /// <summary>
        /// Drag drop del punto terminato
        /// </summary>
        /// <returns></returns>
        public bool PointHandle_DragAndDropFinished()
        {
            // The brush goes back to normal whether or not a drop happened, and the figures are
            // redrawn.
            SurfaceSurchargePointSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }

        /// <summary>
        /// Avvio dragdrop segmento
        /// </summary>
        /// <param name="dragSourceObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool SegmentHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength currentMeterUnitToCurrentUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;

            SurfaceSurchargeSegmentSourceObject = dragSourceObject as SurfaceSurchargeSegmentSourceObject;

            // The start mouse position is recorded in model coordinates.
            EditStartMouseX = GeometryInfo.XStoXP(e.GetPosition(EditCanvas).X);
            EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);

            // distanzaG is the distance from the segment handle to StartX, which is half the span
            // when the handle is centred.
            double distanzaG = Math.Abs(SurfaceSurchargeSegmentSourceObject.Handle.CenterP.X.Value.Value - SurfaceSurchargeSegmentSourceObject.SurfaceSurchargeTO.StartX.Value.Value);

            // The centre range is the section X range shrunk by that half-span on both sides. With
            // XMin 0, XMax 20 and half-span 2, the centre stays in [2, 18], so the load stays
            // within [0, 20].
            EditMinX = ((double)ServiceLocator.MainModelService.GetDesignSectionBySurfaceSurchargeId(SurfaceSurchargeSegmentSourceObject.SurfaceSurchargeTO.Id).XMin.Value.Value) + distanzaG;
            EditMaxX = ((double)ServiceLocator.MainModelService.GetDesignSectionBySurfaceSurchargeId(SurfaceSurchargeSegmentSourceObject.SurfaceSurchargeTO.Id).XMax.Value.Value) - distanzaG;

            // The elevation bounds for the handle are ZMin up to ZMax plus the figure height,
            // because the handle sits on top of the figure.
            EditMinZ = (double)ServiceLocator.ApplicationService.CurrentStage.Parent.ZMin;
            EditMaxZ = (double)ServiceLocator.ApplicationService.CurrentStage.Parent.ZMax;
            EditMaxZ = EditMaxZ + HeightCurrentFigure * currentMeterUnitToCurrentUom.Value.Value;

            SurfaceSurchargeSegmentSourceObject.Handle.SetDragBrush();

            return true;
        }

        /// <summary>
        /// Drag over del segmento
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
        {
            //Dati del progetto
            ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength conversionFromMeterUnitToCurrentUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;

            SurfaceSurchargeTO surfaceSurchargeTO = SurfaceSurchargeSegmentSourceObject.SurfaceSurchargeTO;

            double tmpNewX = e.GetPosition(EditCanvas).X;
            double tmpNewZ = e.GetPosition(EditCanvas).Y;
            double percNewX = GeometryInfo.XStoXP(tmpNewX);
            double percNewZ = GeometryInfo.YStoZP(tmpNewZ);

            // Senza il tasto ctrl la posizione viene agganciata alla griglia
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                percNewX = GeometryInfo.SnapX(percNewX);
                percNewZ = GeometryInfo.SnapZ(percNewZ);
            }

            // The wall- and ground-based limits below apply only when EnableForVersion(22, 1)
            // returns true. Otherwise only the start-drag bounds apply.
            if (ServiceLocator.ApplicationService.EnableForVersion(22, 1))
            {
                ParatiePlusModel.Model.ModelObject.Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
                ParatiePlusModel.Model.PointXZ intersectionPoint = null;

                if (surfaceSurchargeTO.PlaceAnyWay)
                {
                    intersectionPoint = ParatiePlusModelAnalyzer.ModelAnalyzer.GetLowestToplineElevation(surfaceSurchargeTO.StartX, surfaceSurchargeTO.EndX, currentStage);
                }
                else
                {
                    intersectionPoint = ParatiePlusModelAnalyzer.ModelAnalyzer.GetLowestDriveTopLineElevation(surfaceSurchargeTO.StartX, surfaceSurchargeTO.EndX, currentStage);
                }

                // These are the same two elevation caps as in the point drag, measured against the
                // lowest ground under the current span.
                if (percNewZ > intersectionPoint.Z.Value.Value + (HeightCurrentFigure * conversionFromMeterUnitToCurrentUom))
                {
                    percNewZ = intersectionPoint.Z.Value.Value + (HeightCurrentFigure * conversionFromMeterUnitToCurrentUom);
                }
                if (percNewZ < ServiceLocator.ApplicationService.CurrentStage.Parent.ZMin + (HeightCurrentFigure * conversionFromMeterUnitToCurrentUom))
                {
                    percNewZ = ServiceLocator.ApplicationService.CurrentStage.Parent.ZMin + (HeightCurrentFigure * conversionFromMeterUnitToCurrentUom);
                }

                // The centre-to-edge distance used by all the X limits below is half the current
                // span.
                double distanzaG = (double)((surfaceSurchargeTO.EndX - surfaceSurchargeTO.StartX) / 2.0);

                // The service fills both LeftLimit and RightLimit on the transfer object before
                // they are read.
                ServiceLocator.SurfaceSurchargeService.DefinitionLimits(surfaceSurchargeTO);
                ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength rightLimitG = surfaceSurchargeTO.RightLimit;
                // The number of walls in the current stage selects between the two-wall rule and
                // the single-wall rules.
                int wallCount = ServiceLocator.MainModelService.GetAllWallsByStage(currentStage).Count;
                ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength leftLimitG = surfaceSurchargeTO.LeftLimit;

                ParatiePlusModel.Model.ModelObject.Wall surcWall = surfaceSurchargeTO.Wall;
                bool PlaceAnyWay = surfaceSurchargeTO.PlaceAnyWay;

                // With no wall on the transfer object, no wall-based X limit applies.
                if (surcWall != null)
                {
                    // With exactly two walls, the load must fit between the limits: the centre is
                    // kept in [LeftLimit + half, RightLimit - half]. If that range is empty, the
                    // lower clamp is applied second and wins.
                    if (wallCount == 2)
                    {
                        if (percNewX > (double)rightLimitG - distanzaG)
                        {
                            percNewX = (double)rightLimitG - distanzaG;
                        }
                        if (percNewX < distanzaG + (double)leftLimitG)
                        {
                            percNewX = (double)leftLimitG + distanzaG;
                        }

                    }
                    else
                    {
                        // The four single-wall cases are chosen by an exact match of ExitCosine to
                        // -1 or 1 and by the wall placement. Any other combination applies no X
                        // limit here.
                        if ((double)surcWall.ExitCosine == -1.0 && surcWall.WallPlacement == ParatiePlusModel.Model.WallPlacementEnum.LEFT)
                        {
                            // Fissa VINCOLI
                            if (percNewX > (double)rightLimitG - distanzaG)
                            {
                                percNewX = (double)rightLimitG - distanzaG;
                            }
                            if (percNewX < distanzaG + (double)leftLimitG)
                            {
                                percNewX = (double)leftLimitG + distanzaG;
                            }

                            // This check runs after the two-sided clamp and moves the centre to
                            // RightLimit + half only when PlaceAnyWay is set.
                            if ((double)percNewX > distanzaG * 2 + (double)rightLimitG)
                            {

                                if (PlaceAnyWay == true)
                                {
                                    percNewX = (double)rightLimitG + distanzaG;
                                }
                            }
                        }

                        // For ExitCosine -1 with a right wall, the same two-sided clamp is
                        // applied. A centre below LeftLimit is then set to LeftLimit only when
                        // PlaceAnyWay is set.
                        if ((double)surcWall.ExitCosine == -1.0 && surcWall.WallPlacement == ParatiePlusModel.Model.WallPlacementEnum.RIGHT)
                        {
                            // Fissa VINCOLI
                            if (percNewX > (double)rightLimitG - distanzaG)
                            {
                                percNewX = (double)rightLimitG - distanzaG;
                            }
                            if (percNewX < distanzaG + (double)leftLimitG)
                            {
                                percNewX = (double)leftLimitG + distanzaG;
                            }

                            // After the clamp above, this can hold only when the clamp range was
                            // empty.
                            if ((double)percNewX < (double)leftLimitG)
                            {
                                if (PlaceAnyWay == true)
                                {
                                    percNewX = (double)leftLimitG;
                                }
                            }
                        }

                        // For ExitCosine 1, only the right edge is limited. A centre whose right
                        // edge passes RightLimit is pulled back to RightLimit - half with either
                        // value of PlaceAnyWay, and no left limit applies.
                        if ((double)surcWall.ExitCosine == 1.0 && surcWall.WallPlacement == ParatiePlusModel.Model.WallPlacementEnum.RIGHT)
                        {

                            if (percNewX + distanzaG > (double)rightLimitG && PlaceAnyWay == false)
                            {
                                percNewX = (double)rightLimitG - distanzaG;
                            }

                            if ((double)percNewX + distanzaG > (double)rightLimitG)
                            {
                                if (PlaceAnyWay == true)
                                {
                                    percNewX = (double)rightLimitG - distanzaG;
                                }
                            }
                        }

                        // The left-placed wall with ExitCosine 1 gets exactly the same right-edge
                        // rule as the right-placed one.
                        if ((double)surcWall.ExitCosine == 1.0 && surcWall.WallPlacement == ParatiePlusModel.Model.WallPlacementEnum.LEFT)
                        {

                            if (percNewX + distanzaG > (double)rightLimitG && PlaceAnyWay == false)
                            {
                                percNewX = (double)rightLimitG - distanzaG;
                            }

                            if ((double)percNewX + distanzaG > (double)rightLimitG)
                            {
                                if (PlaceAnyWay == true)
                                {
                                    percNewX = (double)rightLimitG - distanzaG;
                                }
                            }
                        }

                    }
                }
            }

            // The start-drag bounds are applied after the wall limits, so the section range wins
            // over them.
            EditNewX = percNewX;
            EditNewZ = percNewZ;


            if (EditNewX < EditMinX)
            {
                EditNewX = EditMinX;
            }
            else if (EditNewX > EditMaxX)
            {
                EditNewX = EditMaxX;
            }

            // The elevation is clamped to the bounds set at drag start, on top of the ground caps
            // applied above.
            if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }
            else if (EditNewZ > EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }

            // The move is the difference between the clamped target and the current handle centre,
            // so each DragOver applies only the step since the last call.
            double deltaX = EditNewX - SurfaceSurchargeSegmentSourceObject.Handle.CenterP.X.Value.Value;
            double deltaZ = EditNewZ - SurfaceSurchargeSegmentSourceObject.Handle.CenterP.Z.Value.Value;

            // StartX and EndX shift by the same amount, so the span is kept. Example: handle 6 to
            // 7.5 moves 4–8 to 5.5–9.5.
            surfaceSurchargeTO.StartX.Value += deltaX;
            surfaceSurchargeTO.EndX.Value += deltaX;
            surfaceSurchargeTO.Quota.Value += deltaZ;

            SurfaceSurchargeSegmentSourceObject.Handle.CenterP.X.Value = EditNewX;
            SurfaceSurchargeSegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;

            // The point handle is kept at the new EndX and at the same top elevation as the
            // segment handle.
            PointHandle.CenterP.X.Value = surfaceSurchargeTO.EndX.Value;
            PointHandle.CenterP.Z.Value = SurfaceSurchargeSegmentSourceObject.Handle.CenterP.Z.Value;

            Recalculate();

            return true;
        }

        /// <summary>
        /// Drag & drop del segmento
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {
            SurfaceSurchargeTO surfaceSurchargeTO = SurfaceSurchargeSegmentSourceObject.SurfaceSurchargeTO;
            // When the service rejects the position, a warning is shown and the load is snapped to
            // the wall before committing. This branch reads Wall.ExitCosine and Wall.X, so it
            // relies on the transfer object having a wall.
            if (ServiceLocator.SurfaceSurchargeService.VerifyLoadMonteValle(surfaceSurchargeTO) == false)
            {
                System.Windows.MessageBox.Show(ParatiePlusLocalization.SurfaceSurchargePropertyRes.LoadOnUpDownStream, ParatiePlusLocalization.SurchargesPropertyRes.Warning, MessageBoxButton.OK);
                //Metto a posto
                if ((double)surfaceSurchargeTO.Wall.ExitCosine > 0)
                {
                    // With a positive exit cosine, EndX is aligned to the wall X. Example: wall at
                    // 10 with load 8–12 gives a distance of 2, so the load moves to 6–10.
                    double distanza = surfaceSurchargeTO.EndX.Value.Value;
                    distanza = distanza - surfaceSurchargeTO.Wall.X.Value.Value;

                    // New PhysicalLength objects replace StartX and EndX instead of changing their
                    // values.
                    surfaceSurchargeTO.StartX = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(surfaceSurchargeTO.StartX.Value.Value - distanza);
                    surfaceSurchargeTO.EndX = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(surfaceSurchargeTO.EndX.Value.Value - distanza);

                    // The handles are moved to the new midpoint and end, but their elevation and
                    // Quota are left as dragged.
                    SurfaceSurchargeSegmentSourceObject.Handle.CenterP.X.Value = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength((surfaceSurchargeTO.StartX + surfaceSurchargeTO.EndX) / 2.0);
                    PointHandle.CenterP.X.Value = surfaceSurchargeTO.EndX;
                }
                else
                {
                    // Otherwise StartX is aligned to the wall X. Wall at 10 with load 12–16 gives
                    // a distance of 2, so the load moves to 10–14.
                    double distanza = surfaceSurchargeTO.StartX.Value.Value;
                    distanza = distanza - surfaceSurchargeTO.Wall.X.Value.Value;

                    surfaceSurchargeTO.StartX = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(surfaceSurchargeTO.StartX.Value.Value - distanza);
                    surfaceSurchargeTO.EndX = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(surfaceSurchargeTO.EndX.Value.Value - distanza);

                    SurfaceSurchargeSegmentSourceObject.Handle.CenterP.X.Value = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength((surfaceSurchargeTO.StartX + surfaceSurchargeTO.EndX) / 2.0);
                    PointHandle.CenterP.X.Value = surfaceSurchargeTO.EndX;
                }
                // The corrected copy is committed the same way as a valid one, so both branches
                // end in one modify request.
                StageSurfaceSurchargeDependentDataTO newStageSurfaceSurchargeDependent = StageSurfaceSurchargeDependentDataTO.CreateTO(SurfaceSurchargeSegmentSourceObject.SurfaceSurchargeTO);

                ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifySurfaceSurchargeTOAction(SurfaceSurchargeSegmentSourceObject.SurfaceSurchargeTO, newStageSurfaceSurchargeDependent));
            }
            else
            {
                // A valid position is committed as dragged.
                StageSurfaceSurchargeDependentDataTO newStageSurfaceSurchargeDependent = StageSurfaceSurchargeDependentDataTO.CreateTO(SurfaceSurchargeSegmentSourceObject.SurfaceSurchargeTO);

                ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifySurfaceSurchargeTOAction(SurfaceSurchargeSegmentSourceObject.SurfaceSurchargeTO, newStageSurfaceSurchargeDependent));
            }

            return true;
        }

        /// <summary>
        /// Drag drop del segmento terminato
        /// </summary>
        /// <returns></returns>
        public bool SegmentHandle_DragAndDropFinished()
        {
            // The brush is reset and the figures redrawn after every segment drag, whether or not
            // it ended in a drop.
            SurfaceSurchargeSegmentSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }
    }
}
