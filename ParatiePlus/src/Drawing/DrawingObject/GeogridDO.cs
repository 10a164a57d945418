/*
 * GeogridDO is a WPF canvas that draws one geogrid in the section view and lets the user edit it
 * by dragging point handles. The constructor builds five private layer canvases and attaches them
 * to the layers passed in. It pairs a view figure drawn from the model Geogrid with an edit figure
 * drawn from an editable GeogridTO copy. Recalculate shows either the view layers or the edit
 * layers, depending on whether the view figure is selected. A drag changes the GeogridTO on each
 * DragOver, and Drop registers a ModifyGeogridTOAction built from it; the static helpers place the
 * start on the stage top line and derive the other points from length and angle.
 */
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Classe che rappresenta la geogriglia nella vista
    /// </summary>
    public class GeogridDO : Canvas
    {
        /// <summary>
        /// Converts pointer positions to model coordinates and applies snapping during a drag.
        /// </summary>
        private readonly GeometryInfo GeometryInfo;
        /// <summary>
        /// The external view canvas; its Parent is the host canvas for every handle's drag and
        /// drop, so it must be set before CreateEditHandler runs.
        /// </summary>
        private readonly Canvas Canvas;
        private readonly Geogrid Geogrid;
        /// <summary>
        /// Editable copy of the geogrid: the edit figure, extra info figure and handles all work on
        /// it, while the view figure draws the model object.
        /// </summary>
        private readonly TransferObject.GeogridTO GeogridTO;
        private readonly GeogridFigure ViewGeogridFigure;
        private readonly GeogridFigure EditGeogridFigure;
        private readonly GeogridExtraInfoFigure ExtraInfoGeogridFigure;
        private readonly Canvas ViewCanvas;
        private readonly Canvas SensitiveCanvas;
        private readonly Canvas EditCanvas;
        private readonly Canvas OverlayedInfoCanvas;
        private readonly Canvas ExtraInfoCanvas;
        /// <summary>
        /// Order matters: [0] start handle, [1] the length/angle handle, [2] the X2 handle, which
        /// exists only for non-single geogrids. DragOver moves [1] when the start handle is
        /// dragged.
        /// </summary>
        private List<GeogridPointHandle> PointHandleList;
        /// <summary>
        /// Set by PointHandle_StartDragInit and read by the other drag callbacks, so those
        /// callbacks depend on a drag having started.
        /// </summary>
        private GeogridPointSourceObject GeogridPointSourceObject;

        /// <summary>
        /// Drag bounds, reset at each drag start from the design section extents.
        /// </summary>
        private double EditMinX;
        private double EditMaxX;
        /// <summary>
        /// Last snapped and clamped pointer position in model coordinates.
        /// </summary>
        private double EditNewX;
        private double EditNewZ;
        private double EditMinZ;
        private double EditMaxZ;

        /// <summary>
        /// Costruttore
        /// </summary>
        public GeogridDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, Geogrid geogrid, bool active)
        {
            GeometryInfo = geometryInfo;
            Canvas = externalViewCanvas;

            Geogrid = geogrid;

            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();
            ExtraInfoCanvas = new Canvas();

            // Creazione del TO
            GeogridTO = TransferObject.GeogridTO.CreateTO(Geogrid);

            // When the geogrid is not active the extra info figure stays null; both figures
            // receive null, and Recalculate and Destroy skip it.
            if (active)
            {
                ExtraInfoGeogridFigure = new GeogridExtraInfoFigure(geometryInfo, ExtraInfoCanvas, this, GeogridTO, active);
            }

            // Creazione delle figure
            ViewGeogridFigure = new GeogridFigure(geometryInfo, ViewCanvas, SensitiveCanvas, this, Geogrid, active, ExtraInfoGeogridFigure);
            // EditCanvas is passed as both the drawing canvas and the sensitive canvas of the edit
            // figure.
            EditGeogridFigure = new GeogridEditFigure(geometryInfo, EditCanvas, EditCanvas, this, GeogridTO, active, ExtraInfoGeogridFigure);

            // Creazione del punto di modifica
            CreateEditHandler(geometryInfo, EditCanvas, OverlayedInfoCanvas, GeogridTO);

            // Aggiunta ai canvas passati come argomento
            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            externalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

            // Called only after the figures exist and the layers are attached, so the initial
            // selection state is applied.
            ViewGeogridFigure.CheckSelected();
            EditGeogridFigure.CheckSelected();
        }

        /// <summary>
        /// Builds two handles, or three when the geogrid is not single. The handle order and the
        /// PointIndex values must match what PointHandle_DragOver expects.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, TransferObject.GeogridTO geogridTO)
        {
            if (geogridTO != null)
            {
                Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;

                PointHandleList = new List<GeogridPointHandle>();

                PointXZ p1, p2 = null;
                // A single geogrid starts at the top line elevation at X. Otherwise the top line
                // polygon between X and X2 is taken, and its first and last vertices become the
                // start and X2 points.
                if (geogridTO.Single)
                {
                    p1 = ModelAnalyzer.GetTopLineElevationOnX(geogridTO.X.Value.Value, currentStage);
                }
                else
                {
                    List<PointXZ> p = ServiceLocator.TopLineService.GetTopLinePolygonInStage(currentStage, geogridTO.X, geogridTO.X2);
                    p1 = new PointXZ(p[0]);
                    p2 = new PointXZ(p[p.Count - 1]);
                }

                Cursor handleCursor = Cursors.SizeAll;
                // Start handle, PointIndex 0.
                GeogridPointHandle controlHandle1 = new GeogridPointHandle(geometryInfo, canvas, overlayedInfoCanvas, false, p1, geogridTO);
                PointHandleList.Add(controlHandle1);
                DragAndDrop controlHandleDragAndDrop1 = new DragAndDrop();
                controlHandleDragAndDrop1.Init(new GeogridPointSourceObject(geogridTO, 0, controlHandle1), controlHandle1.Shape, Canvas.Parent as Canvas,
                    new Func<object, MouseEventArgs, bool>(PointHandle_StartDragInit),
                    new Func<object, DragEventArgs, bool>(PointHandle_DragOver),
                    new Func<object, DragEventArgs, bool>(PointHandle_Drop),
                    new Func<bool>(PointHandle_DragAndDropFinished),
                    handleCursor);
                // Free end of the geogrid: Length along Angle, with Angle taken here as degrees
                // and Z reduced so that a positive angle points downward. Example: p1 (0,10),
                // Length 5, Angle 90 gives about (0,5).
                PointXZ p3 = new PointXZ(p1.X + geogridTO.Length * Math.Cos(geogridTO.Angle * (Math.PI / 180.0)), p1.Z - geogridTO.Length * Math.Sin(geogridTO.Angle * (Math.PI / 180.0)));

                GeogridPointHandle controlHandle2 = new GeogridPointHandle(geometryInfo, canvas, overlayedInfoCanvas, false, p3, geogridTO);
                PointHandleList.Add(controlHandle2);
                DragAndDrop controlHandleDragAndDrop2 = new DragAndDrop();
                // PointIndex 2 marks the length/angle handle. It is added second, so it sits at
                // PointHandleList[1].
                controlHandleDragAndDrop2.Init(new GeogridPointSourceObject(geogridTO, 2, controlHandle2), controlHandle2.Shape, Canvas.Parent as Canvas,
                    new Func<object, MouseEventArgs, bool>(PointHandle_StartDragInit),
                    new Func<object, DragEventArgs, bool>(PointHandle_DragOver),
                    new Func<object, DragEventArgs, bool>(PointHandle_Drop),
                    new Func<bool>(PointHandle_DragAndDropFinished),
                    handleCursor);

                // The third handle, PointIndex 1, moves X2 and exists only for non-single
                // geogrids.
                if (!geogridTO.Single)
                {
                    handleCursor = Cursors.SizeAll;
                    GeogridPointHandle controlHandle3 = new GeogridPointHandle(geometryInfo, canvas, overlayedInfoCanvas, false, p2, geogridTO);
                    PointHandleList.Add(controlHandle3);
                    DragAndDrop controlHandleDragAndDrop3 = new DragAndDrop();
                    controlHandleDragAndDrop3.Init(new GeogridPointSourceObject(geogridTO, 1, controlHandle3), controlHandle3.Shape, Canvas.Parent as Canvas,
                        new Func<object, MouseEventArgs, bool>(PointHandle_StartDragInit),
                        new Func<object, DragEventArgs, bool>(PointHandle_DragOver),
                        new Func<object, DragEventArgs, bool>(PointHandle_Drop),
                        new Func<bool>(PointHandle_DragAndDropFinished),
                        handleCursor);
                }
            }
        }

        /// <summary>
        /// Aggiorna il disegno
        /// </summary>
        public void Recalculate()
        {
            // Extra info is redrawn whatever the selection state is.
            if (ExtraInfoGeogridFigure != null)
            {
                ExtraInfoGeogridFigure.Recalculate();
            }

            // Unselected: the view and sensitive layers are shown and the edit layer is hidden.
            // Selected: the layers swap, and the edit figure and handles are redrawn.
            if (!ViewGeogridFigure.Selected)
            {
                ViewCanvas.Visibility = Visibility.Visible;
                SensitiveCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = System.Windows.Visibility.Collapsed;

                if (ViewGeogridFigure != null)
                {
                    ViewGeogridFigure.Recalculate();
                }
            }
            else
            {
                ViewCanvas.Visibility = Visibility.Collapsed;
                SensitiveCanvas.Visibility = System.Windows.Visibility.Collapsed;
                EditCanvas.Visibility = Visibility.Visible;

                if (EditGeogridFigure != null)
                {
                    EditGeogridFigure.Recalculate();
                }

                if (PointHandleList != null)
                {
                    foreach (GeogridPointHandle d in PointHandleList)
                    {
                        d.Recalculate();
                    }
                }
            }
        }

        /// <summary>
        /// Distrugge la figura e rimuove dalla vista
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas)
        {
            // Only SensitiveCanvas is detached from a parent here, and only when the view figure
            // exists.
            if (ViewGeogridFigure != null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                ViewGeogridFigure.Destroy();
            }

            if (EditGeogridFigure != null)
            {
                EditGeogridFigure.Destroy();
            }

            if (ExtraInfoGeogridFigure != null)
            {
                ExtraInfoGeogridFigure.Destroy();
            }
        }

        #region EditHandle

        /// <summary>
        /// Stores the dragged handle's payload and resets the bounds before any DragOver.
        /// </summary>
        public bool PointHandle_StartDragInit(object dragSourceObject, System.Windows.Input.MouseEventArgs e)
        {
            this.GeogridPointSourceObject = (dragSourceObject as GeogridPointSourceObject);

            DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;

            EditMinX = (double)designSection.XMin;
            EditMaxX = (double)designSection.XMax;
            EditMinZ = (double)designSection.ZMin;
            EditMaxZ = (double)designSection.ZMax;

            // Keeps the two ends from crossing. Example: X=2, X2=8. Dragging the start is clamped
            // at 8 at most, and dragging the X2 handle is clamped at 2 at least.
            if (this.GeogridPointSourceObject.PointIndex == 0 || this.GeogridPointSourceObject.PointIndex == 1)
            {
                if (this.GeogridPointSourceObject.PointIndex == 0)
                {
                    if (this.GeogridPointSourceObject.GeogridTO.X2 != null)
                    {
                        EditMaxX = this.GeogridPointSourceObject.GeogridTO.X2.Value.Value;
                    }
                }
                else
                {
                    EditMinX = this.GeogridPointSourceObject.GeogridTO.X.Value.Value;
                }
            }

            // Reverted by SetNormalBrush in PointHandle_DragAndDropFinished.
            this.GeogridPointSourceObject.Handle.SetDragBrush();

            return true;
        }

        public bool PointHandle_DragOver(object sender, DragEventArgs e)
        {
            Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;

            // Pointer position in EditCanvas screen coordinates, converted to model X and Z below.
            double x = e.GetPosition(EditCanvas).X;
            double z = e.GetPosition(EditCanvas).Y;

            double xp = GeometryInfo.XStoXP(x);
            double zp = GeometryInfo.YStoZP(z);

            // Snapping is skipped only when Control is the exact modifier; Ctrl+Shift still snaps.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                xp = GeometryInfo.SnapX(xp);
                zp = GeometryInfo.SnapZ(zp);
            }

            EditNewX = xp;
            EditNewZ = zp;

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

            // Top line elevation at the current X, before any change. It anchors the length/angle
            // handle.
            double topZ = (double)ModelAnalyzer.GetTopLineElevationOnX((double)this.GeogridPointSourceObject.GeogridTO.X, currentStage).Z;

            // The start and X2 handles stay on the top line: their Z becomes the top elevation at
            // the new X, whatever the pointer Z is.
            if (this.GeogridPointSourceObject.PointIndex == 0 || this.GeogridPointSourceObject.PointIndex == 1)
            {
                EditNewZ = ModelAnalyzer.GetTopLineElevationOnX(EditNewX, currentStage).Z.Value.Value;
            }
            else
            {
                // The length/angle handle may not rise above the top line at X.
                if (EditNewZ > topZ)
                {
                    EditNewZ = topZ;
                }
            }

            // Both points are read from the TO before X changes, so they give the old geometry.
            PointXZ p1 = GetStartPoint(this.GeogridPointSourceObject.GeogridTO, currentStage);
            PointXZ p2 = GetEndPoint(this.GeogridPointSourceObject.GeogridTO, currentStage);

            if (this.GeogridPointSourceObject.PointIndex == 0)
            {
                this.GeogridPointSourceObject.GeogridTO.X.Value = EditNewX;

                // Dragging the start moves the end handle by the same offset, so the geogrid
                // slides without changing length or angle. Example: p1 (2,10), p2 (7,10), new
                // start (3,9) puts the end handle at (8,9).
                PointHandleList[1].CenterP.X = new PhysicalLength(p2.X.Value.Value - (p1.X.Value.Value - EditNewX));
                PointHandleList[1].CenterP.Z = new PhysicalLength(p2.Z.Value.Value - (p1.Z.Value.Value - EditNewZ));
            }
            else if (this.GeogridPointSourceObject.PointIndex == 1)
            {
                this.GeogridPointSourceObject.GeogridTO.X2.Value = EditNewX;
            }
            else
            {
                // Angle and Length are recomputed from the anchor (X, topZ). Example: anchor
                // (0,10), pointer (4,7): atan2(-3,4) is about -36.87°, so Angle is 36.87 and
                // Length is 5.
                PointXZ p = new PointXZ((double?)this.GeogridPointSourceObject.GeogridTO.X, topZ);

                double d = GeometryUtil.dist2Punti(p, new PointXZ(EditNewX, EditNewZ));

                double dx = EditNewX - p.X;
                double angle = -Math.Atan2(EditNewZ - p.Z, dx);

                this.GeogridPointSourceObject.GeogridTO.Angle = new PhysicalAngle(angle * (180.0 / Math.PI));

                this.GeogridPointSourceObject.GeogridTO.Length = new PhysicalLength(d);
            }

            // Moves the dragged handle to the clamped or snapped position.
            this.GeogridPointSourceObject.Handle.CenterP.X.Value = EditNewX;
            this.GeogridPointSourceObject.Handle.CenterP.Z.Value = EditNewZ;

            // Redraws the edit figure and handles on every pointer move.
            Recalculate();

            return true;
        }

        public bool PointHandle_Drop(object sender, DragEventArgs e)
        {
            // DragOver only changed the TO. Here a stage-dependent data TO is built from it and
            // both go to a ModifyGeogridTOAction registered with CommandManager.
            TransferObject.StageGeogridDependentDataTO dataTO = TransferObject.StageGeogridDependentDataTO.CreateTO(this.GeogridPointSourceObject.GeogridTO);

            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyGeogridTOAction(this.GeogridPointSourceObject.GeogridTO, dataTO));

            return true;
        }

        /// <summary>
        /// Restores the handle brush set at drag start and redraws.
        /// </summary>
        public bool PointHandle_DragAndDropFinished()
        {
            this.GeogridPointSourceObject.Handle.SetNormalBrush();

            Recalculate();

            return true;
        }

        /// <summary>
        /// The start point on the top line, moved by Length along Angle; the angle is converted to
        /// radians for the current unit system, and Z falls for a positive angle.
        /// </summary>
        public static PointXZ GetEndPoint(ParatiePlusModel.Model.ModelObject.Geogrid geogrid, Stage stage)
        {
            double length = (double)geogrid.Length;

            double angle = UomSystem.ConvertAngleToRadian(geogrid.Angle, ParatiePlusModel.Model.Environment.CurrentUomSystem);

            PointXZ p1 = GetStartPoint(geogrid, stage);

            return new PointXZ(p1.X.Value.Value + length * Math.Cos(angle),
                               p1.Z.Value.Value - length * Math.Sin(angle));
        }

        /// <summary>
        /// The same construction as GetEndPoint at half the length.
        /// </summary>
        public static PointXZ GetMiddlePoint(Geogrid geogrid, Stage stage)
        {
            double length = (double)geogrid.Length;

            double angle = UomSystem.ConvertAngleToRadian(geogrid.Angle, ParatiePlusModel.Model.Environment.CurrentUomSystem);

            PointXZ p1 = GetStartPoint(geogrid, stage);

            return new PointXZ(p1.X.Value.Value + length * Math.Cos(angle) * 0.5,
                               p1.Z.Value.Value - length * Math.Sin(angle) * 0.5);
        }

        /// <summary>
        /// No Z is stored for the start; it is always the stage top line elevation at X.
        /// </summary>
        public static PointXZ GetStartPoint(Geogrid geogrid, Stage stage)
        {
            return ModelAnalyzer.GetTopLineElevationOnX(geogrid.X.Value.Value, stage);
        }

        #endregion
    }

    /// <summary>
    /// Drag payload that ties a handle to the TO it edits. PointIndex is 0 for the start, 1 for the
    /// X2 end and 2 for the length/angle end.
    /// </summary>
    public class GeogridPointSourceObject
    {
        public GeogridPointSourceObject(TransferObject.GeogridTO geogridTO, int pointIndex, ParatiePlus.Drawing.Figure.GeogridPointHandle handle)
        {
            this.GeogridTO = geogridTO;
            this.PointIndex = pointIndex;
            this.Handle = handle;
        }

        public TransferObject.GeogridTO GeogridTO
        {
            get;
            set;
        }

        public int PointIndex
        {
            get;
            set;
        }

        public  ParatiePlus.Drawing.Figure.GeogridPointHandle Handle
        {
            get;
            set;
        }
    }
}
