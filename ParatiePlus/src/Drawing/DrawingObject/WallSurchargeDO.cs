/*
 * Draws one wall surcharge on a WPF canvas and lets the user move it vertically by dragging. The
 * constructor builds five private canvases (view, sensitive, edit, overlay, extra info) and adds
 * each one to the matching external canvas. It then creates a view figure on the model object, an
 * edit figure on a transfer object built from it, and two drag handles bound to that transfer
 * object. During a drag, the handlers change only the transfer object and the handle positions,
 * then call Recalculate, which shows either the view layers or the edit layers depending on
 * selection. On drop, the edited transfer object is sent to the command manager as a
 * ModifyWallSurchargeTOAction.
 */
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Derives from Canvas, but its figures are drawn on the private canvases that the constructor
    /// attaches to the caller's canvases, not on this instance.
    /// </summary>
    public class WallSurchargeDO : Canvas
    {
        // Log4Net
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WallSurchargeDO));

        // Member Data
        private double xoff;
        private GeometryInfo GeometryInfo;
        private Canvas Canvas;
        private WallSurcharge WallSurcharge;
        private DesignSection DesignSection;
        /// <summary>
        /// Base horizontal size of the figure in meters; GetWidthFigure scales it by the unit
        /// factor and gives it a sign before the handles are placed.
        /// </summary>
        public double WidthFigure;
        private WallSurchargeTO WallSurchargeTO;
        private WallSurchargeFigure ViewWallSurchargeFigure;
        private WallSurchargeFigure EditWallSurchargeFigure;
        private WallSurfaceSurchargeExtraInfoFigure ExtraWallSurfaceSurchargeFigure;
        private Canvas ViewCanvas;
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;
        private Canvas ExtraInfoCanvas;
        private WallSurchargePointHandle PointHandle;
        private WallSurchargeSegmentHandle SegmentHandle;
        private WallSurchargePointSourceObject WallSurchargePointSourceObject;
        private WallSurchargeSegmentSourceObject WallSurchargeSegmentSourceObject;
        /// <summary>
        /// Lower and upper Z limits for the drag in progress; each StartDragInit handler sets them
        /// and the matching DragOver clamps to them.
        /// </summary>
        private double EditMinZ;
        private double EditMaxZ;
        /// <summary>
        /// Clamped and snapped Z from the latest DragOver event.
        /// </summary>
        private double EditNewZ;
        private double EditStartMouseZ;

        public WallSurchargeDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, WallSurcharge wallSurcharge, bool active, Stage stage)
        {
            // Save parameters into member data
            this.GeometryInfo = geometryInfo;
            // Kept so that CreateEditHandler can use this canvas's Parent as the drag-and-drop
            // container, so it must be assigned before CreateEditHandler runs.
            this.Canvas = externalViewCanvas;
            this.WallSurcharge = wallSurcharge;

            // Looks up the design section that owns this surcharge, using the surcharge id.
            this.DesignSection = ServiceLocator.MainModelService.GetDesignSectionByWallSurchargeId(wallSurcharge.Id);

            // The figure width defaults to one meter before the unit conversion in GetWidthFigure.
            this.WidthFigure = 1.0;

            // Create Canvas
            ViewCanvas = new Canvas(); ;
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();
            ExtraInfoCanvas = new Canvas();

            // Create WallSurcharge
            WallSurchargeTO = WallSurchargeTO.CreateTO(this.WallSurcharge);

            // For a surcharge connected to a slave node, xoff becomes a horizontal offset for the
            // extra-info figure; otherwise it stays 0. The offset is half the widest section among
            // the wall elements on the same wall, pushed out by 5 percent, and negated when the
            // wall's exit cosine is negative. Example: widths 0.6 and 0.4, where the 0.4 element
            // is also connected, give a maximum of 0.8, an offset of 0.4, and xoff = -0.42 if the
            // cosine is negative.
            if (wallSurcharge.IsConnectedToSlaveNode)
            {
                double offset = 0;
                double MaxLength = 0;
                foreach (var el in ServiceLocator.WallElementService.GetAllWallElementsInProject())
                {
                    if (el.Wall == wallSurcharge.Wall)
                    {
                        double Len = ModelAnalyzer.CalculateWallSectionWidth(el.Section).Value.Value;
                        
                        if (el.IsConnectedToSlaveNode)
                        {//Parete doppia chiodata
                            Len *= 2;
                        }
                        MaxLength = Math.Max(MaxLength, Len);
                    }
                }
                offset = MaxLength * 0.5;
                if (wallSurcharge.Wall.ExitCosine.Value.Value < 0)
                {
                    offset *= -1;
                }
                xoff = offset * 1.05;
            }

            // The extra-info figure exists only for an active surcharge; otherwise the field stays
            // null, and Recalculate and Destroy check for that.
            if (active)
            {
                ExtraWallSurfaceSurchargeFigure = new WallSurfaceSurchargeExtraInfoFigure(GeometryInfo, ExtraInfoCanvas, this, WallSurcharge, stage,xoff);
            }

            // Create View Figure
            ViewWallSurchargeFigure = new WallSurchargeFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, WallSurcharge, active, stage);

            // Create Edit Figure
            EditWallSurchargeFigure = new WallSurchargeFigure(GeometryInfo, EditCanvas, EditCanvas, this, WallSurchargeTO, active, stage);

            // Create Edit Handlers
            CreateEditHandler(this.GeometryInfo, this.EditCanvas, this.OverlayedInfoCanvas, this.WallSurchargeTO);

            // Add Canvas
            externalViewCanvas.Children.Add(this.ViewCanvas);
            // The child canvases are attached only after all figures and handles exist, so each
            // one is added to the visual tree already filled.
            externalSensitiveCanvas.Children.Add(this.SensitiveCanvas);
            externalEditCanvas.Children.Add(this.EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            externalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

            // View & Edit Check
            ViewWallSurchargeFigure.CheckSelected();
            // Both figures check their selection state here; Recalculate later uses the view
            // figure's Selected flag to choose which layers to show.
            EditWallSurchargeFigure.CheckSelected();

        }

        /// <summary>
        /// Builds the two edit handles on the edit canvas. The point handle sits at the lower
        /// elevation and the segment handle at the midpoint of the surcharge. Both use a SizeNS
        /// cursor because the drag handlers change only Z, and both register their callbacks with
        /// their own DragAndDrop instance.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, WallSurchargeTO wallSurchargeTO)
        {

            // Create point handle
            double widthFigure = GetWidthFigure(wallSurchargeTO);
            Cursor cursor = Cursors.SizeNS;
            // X is the wall X shifted by the signed width times the average reducing factor, so
            // the handle sits near the drawn load's outer edge.
            PointXZ centerPPointHandle = GetCenterPointHandlePosition(widthFigure, wallSurchargeTO);
            PointHandle = new WallSurchargePointHandle(geometryInfo, canvas, overlayedInfoCanvas, true, centerPPointHandle, wallSurchargeTO);
            DragAndDrop pointDragAndDrop = new DragAndDrop();
            pointDragAndDrop.Init(
                new WallSurchargePointSourceObject(wallSurchargeTO, this.PointHandle),
                PointHandle.Shape, Canvas.Parent as Canvas,
                PointHandle_StartDragInit,
                PointHandle_DragOver,
                PointHandle_Drop,
                PointHandle_DragAndDropFinished,
                cursor);

            // Create segment handle
            PointXZ centerSegmentPointHandle = GetCenterSegmentPointHandlePosition(widthFigure, wallSurchargeTO);
            // The segment handle also receives the transfer object so its own Recalculate can
            // follow the edited values.
            SegmentHandle = new WallSurchargeSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, centerSegmentPointHandle, 10, 8, wallSurchargeTO);
            DragAndDrop segmentDragAndDrop = new DragAndDrop();
            segmentDragAndDrop.Init(
                new WallSurchargeSegmentSourceObject(wallSurchargeTO, this.SegmentHandle),
                this.SegmentHandle.Shape, Canvas.Parent as Canvas,
                SegmentHandle_StartDragInit,
                SegmentHandle_DragOver,
                SegmentHandle_Drop,
                SegmentHandle_DragAndDropFinished,
                cursor);

        }

        /// <summary>
        /// Returns the point handle position: the horizontal shift described in CreateEditHandler,
        /// at the transfer object's lower elevation.
        /// </summary>
        private ParatiePlusModel.Model.PointXZ GetCenterPointHandlePosition(double widthFigure, WallSurchargeTO wallSurchargeTO)
        {
            var uom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
            double averageReducingFactor = GetAverageReducingFactor();
            double height = Math.Abs(wallSurchargeTO.LowerElevation.Value.Value - wallSurchargeTO.TopElevation.Value.Value) / 2;
            return new ParatiePlusModel.Model.PointXZ(wallSurchargeTO.Wall.X.Value.Value + widthFigure * averageReducingFactor, wallSurchargeTO.LowerElevation.Value.Value);
        }

        /// <summary>
        /// Places the segment handle halfway between the top and lower elevations. Example: top 0
        /// and lower -4 give a height of 2 and Z = -2. The top is read from the model object, while
        /// the height comes from the transfer object.
        /// </summary>
        private ParatiePlusModel.Model.PointXZ GetCenterSegmentPointHandlePosition(double widthFigure, WallSurchargeTO wallSurchargeTO)
        {
            var uom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
            double averageReducingFactor = GetAverageReducingFactor();
            double height = Math.Abs(wallSurchargeTO.LowerElevation.Value.Value - wallSurchargeTO.TopElevation.Value.Value) / 2;
            return new ParatiePlusModel.Model.PointXZ(wallSurchargeTO.Wall.X.Value.Value + widthFigure * averageReducingFactor, this.WallSurcharge.TopElevation.Value.Value - height);
        }


        /// <summary>
        /// Converts WidthFigure to current units and picks the side. The result is negative by
        /// default and becomes positive when the top surcharge is negative, or when the top is zero
        /// and the lower one is negative. Example: WidthFigure 1 with a factor of 1 gives -1 for a
        /// positive load and +1 for a top value of -5.
        /// </summary>
        private double GetWidthFigure(WallSurchargeTO wallSurchargeTO)
        {
            ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength uom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
            double widthFigure = -this.WidthFigure * uom.Value.Value;
            if (wallSurchargeTO.SurchargeAtTopElevation.Value.Value < 0 || (wallSurchargeTO.SurchargeAtTopElevation.Value.Value == 0 && wallSurchargeTO.SurchargeAtLowerElevation.Value.Value < 0))
            {
                widthFigure *= -1;
            }
            return widthFigure;
        }

        /// <summary>
        /// Averages the two end intensities of this surcharge, each divided by the largest absolute
        /// wall surface surcharge or wall line load in the current stage's design section. Example:
        /// a maximum of 20, a top of 10 and a lower of 20 give 0.5 and 1.0, so 0.75. With a maximum
        /// of zero, both factors are 1.
        /// </summary>
        private double GetAverageReducingFactor()
        {
            // Uses the current stage's parent, not the DesignSection field resolved in the
            // constructor.
            DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure maximumWallSurfaceSurchargeIntensity = ModelAnalyzer.GetMaximumWallSurfaceSurchargeIntensity(designSection);
            ParatiePlusModel.Model.PhysicalQuantities.PhysicalLoad maximumWallLineLoadIntensity = ModelAnalyzer.GetMaximumWallLineLoadIntensity(designSection);
            double maximumValue = Math.Max(Math.Abs(maximumWallSurfaceSurchargeIntensity.Value.Value), Math.Abs(maximumWallLineLoadIntensity.Value.Value));
            double topElevationReducingFactor = (maximumValue != 0) ? Math.Abs(WallSurcharge.SurchargeAtTopElevation.Value.Value / maximumValue) : 1;
            double lowerElevationReducingFactor = (maximumValue != 0) ? Math.Abs(WallSurcharge.SurchargeAtLowerElevation.Value.Value / maximumValue) : 1;
            return (topElevationReducingFactor + lowerElevationReducingFactor) * 0.5;
        }

        /// <summary>
        /// The extra-info figure is refreshed every time. When the view figure is not selected, the
        /// view and sensitive layers are shown and the edit layer is collapsed. When it is
        /// selected, the reverse applies, and the edit figure and both handles are refreshed so
        /// they follow the transfer object during a drag.
        /// </summary>
        public void Recalculate()
        {
            if (this.ExtraWallSurfaceSurchargeFigure != null)
            {
                this.ExtraWallSurfaceSurchargeFigure.Recalculate();
            }
            if (!this.ViewWallSurchargeFigure.Selected)
            {
                this.ViewCanvas.Visibility = Visibility.Visible;
                this.SensitiveCanvas.Visibility = Visibility.Visible;
                this.EditCanvas.Visibility = Visibility.Collapsed;
                if (this.ViewWallSurchargeFigure != null)
                {
                    this.ViewWallSurchargeFigure.Recalculate();
                }
            }
            else
            {
                this.ViewCanvas.Visibility = Visibility.Collapsed;
                this.SensitiveCanvas.Visibility = Visibility.Collapsed;
                this.EditCanvas.Visibility = Visibility.Visible;
                if (this.EditWallSurchargeFigure != null)
                {
                    this.EditWallSurchargeFigure.Recalculate();
                }
                if (this.SegmentHandle != null)
                {
                    this.SegmentHandle.Recalculate();
                }
                if (this.PointHandle != null)
                {
                    this.PointHandle.Recalculate();
                }
            }
        }

        /// <summary>
        /// Destroys the figures but leaves the child canvases attached to the external canvases.
        /// </summary>
        public void Destroy()
        {
            if (this.ViewWallSurchargeFigure != null)
            {
                this.ViewWallSurchargeFigure.Destroy();
            }
            if (this.EditWallSurchargeFigure != null)
            {
                this.EditWallSurchargeFigure.Destroy();
            }
            if (this.ExtraWallSurfaceSurchargeFigure != null)
            {
                this.ExtraWallSurfaceSurchargeFigure.Destroy();
            }
        }

        /// <summary>
        /// Same as Destroy, and also detaches this object's sensitive canvas from the given canvas
        /// when a view figure exists.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas)
        {
            if (this.ViewWallSurchargeFigure != null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                this.ViewWallSurchargeFigure.Destroy();
            }
            if (this.EditWallSurchargeFigure != null)
            {
                this.EditWallSurchargeFigure.Destroy();
            }
            if (this.ExtraWallSurfaceSurchargeFigure != null)
            {
                this.ExtraWallSurfaceSurchargeFigure.Destroy();
            }
        }

        /// <summary>
        /// Remembers the source object given back by DragAndDrop and sets the range for the lower
        /// elevation. It can go down to the bottom of the wall extension, but must stay at least
        /// 0.5 below the top. Example: an extension from -10 with a top of -2 gives the range [-10,
        /// -2.5]. Returning true lets the drag start.
        /// </summary>
        public bool PointHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            this.WallSurchargePointSourceObject = dragSourceObject as WallSurchargePointSourceObject;


            var ext = ServiceLocator.MainModelService.GetWallExtension(this.WallSurchargePointSourceObject.WallSurchargeTO.Wall);
            this.EditMinZ = ext.Item1.Value.Value;
            this.EditMaxZ = this.WallSurchargePointSourceObject.WallSurchargeTO.TopElevation.Value.Value - 0.5;

            this.WallSurchargePointSourceObject.Handle.SetDragBrush();

            return true;
        }

        /// <summary>
        /// Turns the mouse Y on the edit canvas into Z, snaps and clamps it, and writes it as the
        /// new lower elevation. The segment handle is then moved back to the new midpoint. Only the
        /// transfer object changes here.
        /// </summary>
        public bool PointHandle_DragOver(object sender, DragEventArgs e)
        {
            // Get the Mouse position
            double y = e.GetPosition(this.EditCanvas).Y;

            // Convert the value from Y to Z
            var newZ = this.GeometryInfo.YStoZP(y);

            // Snapping is skipped only when Control is the sole modifier held; Control plus Shift
            // still snaps.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                newZ = GeometryInfo.SnapX(newZ);
            }
            EditNewZ = newZ;

            // Clamping after snapping ensures a snapped value cannot leave the range set at drag
            // start.
            if (this.EditNewZ < this.EditMinZ)
            {
                this.EditNewZ = this.EditMinZ;
            }
            else
            if (this.EditNewZ > this.EditMaxZ)
            {
                this.EditNewZ = this.EditMaxZ;
            }
            // Update the Wall Surcharge TO
            this.WallSurchargePointSourceObject.WallSurchargeTO.LowerElevation.Value = this.EditNewZ;
            this.WallSurchargePointSourceObject.Handle.CenterP.Z.Value = this.EditNewZ;

            // Example: a top of 0 and a new lower of -4 put the segment handle at Z = -2.
            double height = Math.Abs(this.EditNewZ - this.WallSurchargePointSourceObject.WallSurchargeTO.TopElevation.Value.Value) / 2;
            this.SegmentHandle.CenterP.Z.Value = this.WallSurchargePointSourceObject.WallSurchargeTO.TopElevation.Value.Value - height;

            this.Recalculate();

            return true;
        }

        /// <summary>
        /// The model is changed only here, through a registered action that carries the edited
        /// transfer object and the stage data that depend on it.
        /// </summary>
        public bool PointHandle_Drop(object sender, DragEventArgs e)
        {
            // Generate TO
            StageWallSurchargeDependentDataTO allWallSurchargeDependentData = StageWallSurchargeDependentDataTO.CreateTO(this.WallSurchargePointSourceObject.WallSurchargeTO);
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyWallSurchargeTOAction(this.WallSurchargePointSourceObject.WallSurchargeTO, allWallSurchargeDependentData));
            return true;
        }

        /// <summary>
        /// Resets the brush set at drag start and redraws with the final handle positions.
        /// </summary>
        public bool PointHandle_DragAndDropFinished()
        {
            this.WallSurchargePointSourceObject.Handle.SetNormalBrush();
            this.Recalculate();
            return true;
        }

        /// <summary>
        /// Records the mouse Z at the start and the half-height h between the handle center and the
        /// top. The center is then limited to [bottom + h, top of extension - h], so the whole
        /// surcharge stays within the wall. Example: a wall from -10 to 0, a top of -2 and a center
        /// of -4 give h = 2 and the range [-8, -2].
        /// </summary>
        public bool SegmentHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            this.WallSurchargeSegmentSourceObject = dragSourceObject as WallSurchargeSegmentSourceObject;
            this.EditStartMouseZ = this.GeometryInfo.YStoZP(e.GetPosition(this.EditCanvas).Y);
            var ext = ServiceLocator.MainModelService.GetWallExtension(this.WallSurchargeSegmentSourceObject.WallSurchargeTO.Wall);
            var height = Math.Abs(this.WallSurchargeSegmentSourceObject.Handle.CenterP.Z.Value.Value - this.WallSurchargeSegmentSourceObject.WallSurchargeTO.TopElevation.Value.Value);

            this.EditMinZ = ext.Item1.Value.Value + height;
            this.EditMaxZ = ext.Item2.Value.Value - height;

            this.WallSurchargeSegmentSourceObject.Handle.SetDragBrush();

            return true;
        }

        /// <summary>
        /// Moves the whole surcharge rigidly. The clamped new center minus the old center gives a
        /// delta that is added to both elevations, so the height never changes. Example: the center
        /// moves from -4 to -3, so the top goes from -2 to -1 and the lower from -6 to -5.
        /// </summary>
        public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
        {
            // Get the Mouse position
            double y = e.GetPosition(this.EditCanvas).Y;

            // Convert the value from Y to Z
            var newZ = this.GeometryInfo.YStoZP(y);

            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                newZ = GeometryInfo.SnapX(newZ);
            }
            EditNewZ = newZ;


            if (this.EditNewZ < this.EditMinZ)
            {
                this.EditNewZ = this.EditMinZ;
            }
            else
            if (this.EditNewZ > this.EditMaxZ)
            {
                this.EditNewZ = this.EditMaxZ;
            }

            // Update the Wall Surcharge TO
            double delta = this.EditNewZ - this.WallSurchargeSegmentSourceObject.Handle.CenterP.Z.Value.Value;

            this.WallSurchargeSegmentSourceObject.WallSurchargeTO.TopElevation.Value = this.WallSurchargeSegmentSourceObject.WallSurchargeTO.TopElevation.Value + delta;
            this.WallSurchargeSegmentSourceObject.WallSurchargeTO.LowerElevation.Value = this.WallSurchargeSegmentSourceObject.WallSurchargeTO.LowerElevation.Value + delta;


            // The handle center must be updated after the delta is computed, since the delta is
            // measured from its old position.
            this.WallSurchargeSegmentSourceObject.Handle.CenterP.Z.Value = this.EditNewZ;
            // Keeps the point handle on the shifted lower elevation so both handles stay
            // consistent.
            this.PointHandle.CenterP.Z.Value = this.WallSurchargeSegmentSourceObject.WallSurchargeTO.LowerElevation.Value.Value;

            this.Recalculate();
            return true;
        }

        /// <summary>
        /// As with the point handle, the model is updated only at drop, through a
        /// ModifyWallSurchargeTOAction.
        /// </summary>
        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {
            // Generate TO
            StageWallSurchargeDependentDataTO allWallSurchargeDependentData = StageWallSurchargeDependentDataTO.CreateTO(this.WallSurchargeSegmentSourceObject.WallSurchargeTO);
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyWallSurchargeTOAction(this.WallSurchargeSegmentSourceObject.WallSurchargeTO, allWallSurchargeDependentData));
            return true;
        }

        /// <summary>
        /// Restores the segment handle brush and redraws.
        /// </summary>
        public bool SegmentHandle_DragAndDropFinished()
        {
            this.WallSurchargeSegmentSourceObject.Handle.SetNormalBrush();
            this.Recalculate();
            return true;
        }
    }

    /// <summary>
    /// Pairs the transfer object with the point handle; DragAndDrop passes it back as
    /// dragSourceObject to PointHandle_StartDragInit.
    /// </summary>
    public class WallSurchargePointSourceObject
    {
        public WallSurchargePointSourceObject(WallSurchargeTO wallSurchargeTO, WallSurchargePointHandle handle)
        {
            this.WallSurchargeTO = wallSurchargeTO;
            this.Handle = handle;
        }

        public WallSurchargeTO WallSurchargeTO { get; set; }
        public WallSurchargePointHandle Handle { get; set; }
    }

    /// <summary>
    /// Pairs the transfer object with the segment handle; it is passed back to
    /// SegmentHandle_StartDragInit when a segment drag begins.
    /// </summary>
    public class WallSurchargeSegmentSourceObject
    {
        public WallSurchargeSegmentSourceObject(WallSurchargeTO wallSurchargeTO, WallSurchargeSegmentHandle handle)
        {
            this.WallSurchargeTO = wallSurchargeTO;
            this.Handle = handle;
        }

        public WallSurchargeTO WallSurchargeTO { get; set; }
        public WallSurchargeSegmentHandle Handle { get; set; }
    }
}
