/*
 * Draws a movable pressure inspection window over a design section and lets the user drag it to a
 * new place. PressureInspectorDO owns five inner canvases, each hung on one of the five canvases
 * passed in, and draws the window twice: once through a view figure and once through an edit
 * figure. Only one of the two is shown, depending on whether the view figure is selected. A single
 * handle sits at the window's centre. Its drag callbacks clamp the pointer to the section bounds
 * and move the ViewPortTO in place while dragging, and on drop they register a modify action
 * carrying that viewport. Destroy detaches what the constructor attached.
 */
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class PressureInspectorDO : Canvas
    {
        private GeometryInfo GeometryInfo { get; set; }

        /// <summary>
        /// Holds the external view canvas; CreateEditHandler uses its Parent as the surface the
        /// drag runs on.
        /// </summary>
        private Canvas Canvas { get; set; }

        private ParatiePlusModel.Model.ModelObject.Stage Stage { get; set; }
        public ParatiePlusModel.Model.ModelObject.DesignSection DesignSection { get; set; }

        private ViewPortTO ViewPortTO { get; set; }

        /// <summary>
        /// Inner canvases owned by this object; the constructor adds each to the matching external
        /// canvas below and Destroy removes them again.
        /// </summary>
        private Canvas ViewCanvas { get; set; }
        private Canvas SensitiveCanvas { get; set; }
        private Canvas EditCanvas { get; set; }
        private Canvas OverlayedInfoCanvas { get; set; }
        private Canvas ExtraInfoCanvas { get; set; }

        private Canvas ExternalViewCanvas { get; set; }
        private Canvas ExternalSensitiveCanvas { get; set; }
        private Canvas ExternalEditCanvas { get; set; }
        private Canvas ExternalOverlayedInfoCanvas { get; set; }
        private Canvas ExternalExtraInfoCanvas { get; set; }

        /// <summary>
        /// ViewFigure draws into ViewCanvas and puts its hit targets on SensitiveCanvas, while
        /// EditFigure uses EditCanvas for both.
        /// </summary>
        private PressureInspectorFigure ViewFigure { get; set; }
        private PressureInspectorFigure EditFigure { get; set; }
        /// <summary>
        /// Created empty by CreateEditHandler and left empty when no viewport is given, so
        /// Recalculate then has no handles to redraw.
        /// </summary>
        private List<PressureInspectorSegmentHandle> SegmentHandleList { get; set; }

        /// <summary>
        /// The Min/Max fields are the design section bounds cached at drag start; EditNewX and
        /// EditNewZ hold the last clamped pointer position in model coordinates.
        /// </summary>
        private double EditMinX;
        private double EditMaxX;
        private double EditNewX;
        private double EditNewZ;
        private double EditMinZ;
        private double EditMaxZ;


        /// <summary>
        /// DesignSection is read from stage.Parent, so the stage must already belong to a section.
        /// The figures and the handle are built before the inner canvases are attached, and
        /// CheckSelected runs last to set the initial selection state.
        /// </summary>
        public PressureInspectorDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, ParatiePlusModel.Model.ModelObject.Stage stage, ViewPortTO viewPortTO)
        {
            GeometryInfo = geometryInfo;
            Canvas = externalViewCanvas;
            Stage = stage;
            DesignSection = Stage.Parent;
            ViewPortTO = viewPortTO;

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

            ViewFigure = new PressureInspectorFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, Stage, ViewPortTO);
            EditFigure = new PressureInspectorFigure(GeometryInfo, EditCanvas, EditCanvas, this, Stage, ViewPortTO);

            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, Stage, ViewPortTO);

            ExternalViewCanvas.Children.Add(ViewCanvas);
            ExternalSensitiveCanvas.Children.Add(SensitiveCanvas);
            ExternalEditCanvas.Children.Add(EditCanvas);
            ExternalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            ExternalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

            ViewFigure.CheckSelected();
            EditFigure.CheckSelected();
        }

        /// <summary>
        /// Shows the view canvas and hides the edit canvas when the view figure is not selected, or
        /// the other way round when it is, then redraws the visible figure and every handle.
        /// </summary>
        public void Recalculate()
        {
            if (!ViewFigure.Selected)
            {
                ViewCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Collapsed;
                if (ViewFigure != null)
                {
                    ViewFigure.Recalculate();
                }
                if (SegmentHandleList != null)
                {
                    foreach (var segmentHandle in SegmentHandleList)
                    {
                        segmentHandle.Recalculate();
                    }
                }
            }
            else
            {
                ViewCanvas.Visibility = Visibility.Collapsed;
                EditCanvas.Visibility = Visibility.Visible;
                if (EditFigure != null)
                {
                    EditFigure.Recalculate();
                }
                if (SegmentHandleList != null)
                {
                    foreach (var segmentHandle in SegmentHandleList)
                    {
                        segmentHandle.Recalculate();
                    }
                }
            }
        }

        /// <summary>
        /// Removes the sensitive and edit canvases from the canvases passed in as well as from the
        /// external ones kept at construction, and tears down both figures.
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

        private static readonly ILog logger = LogManager.GetLogger(typeof(PressureInspectorDO));

        /// <summary>
        /// Builds the one drag handle at the viewport's centre and wires its shape to the four drag
        /// callbacks below. With a null viewport no handle or drag is set up.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, ParatiePlusModel.Model.ModelObject.Stage stage, ViewPortTO viewPortTO)
        {
            SegmentHandleList = new List<PressureInspectorSegmentHandle>();

            if (viewPortTO != null)
            {
                PointXZ minP = new PointXZ(viewPortTO.MinPoint);
                PointXZ maxP = new PointXZ(viewPortTO.MaxPoint);

                // The handle is built at the window's middle, halfway between MinPoint and
                // MaxPoint.
                PointXZ center = new PointXZ((minP.X.Value.Value + maxP.X.Value.Value) * 0.5, (minP.Z.Value.Value + maxP.Z.Value.Value) * 0.5);
                DragAndDrop dragAndDrop = new DragAndDrop();
                PressureInspectorSegmentHandle handle = new PressureInspectorSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, center, 10, 8, viewPortTO);
                SegmentHandleList.Add(handle);

                DragAndDrop segmentDragAndDrop = new DragAndDrop();

                // HandleIndex is 0 because this is the only handle; the source object travels
                // through the drag and comes back to StartDragInit.
                segmentDragAndDrop.Init(new PressureInspectorSegmentSourceObject(viewPortTO, 0, handle), handle.Shape, Canvas.Parent as Canvas, SegmentHandleForPressureInspector_StartDragInit, SegmentHandleForPressureInspector_DragOver, SegmentHandleForPressureInspector_Drop, SegmentHandleForPressureInspector_DragAndDropFinished, Cursors.SizeAll);
            }
        }

        
        /// <summary>
        /// Set in StartDragInit and read by the other three callbacks, so those depend on a drag
        /// having started first.
        /// </summary>
        private PressureInspectorSegmentSourceObject PressureInspectorSegmentSourceObject { get; set; }

        public bool SegmentHandleForPressureInspector_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            PressureInspectorSegmentSourceObject = dragSourceObject as PressureInspectorSegmentSourceObject;

            int segmentIndex = PressureInspectorSegmentSourceObject.HandleIndex;

            var vp_minP = ViewPortTO.MinPoint;
            var vp_maxP = ViewPortTO.MaxPoint;

            // Caches the section bounds once per drag so DragOver can clamp against them on every
            // move.
            EditMinX = DesignSection.XMin.Value.Value;
            EditMinZ = DesignSection.ZMin.Value.Value;
            EditMaxZ = DesignSection.ZMax.Value.Value;
            EditMaxX = DesignSection.XMax.Value.Value;

            PressureInspectorSegmentSourceObject.Handle.SetDragBrush();
            return true;
        }

        public bool SegmentHandleForPressureInspector_DragOver(object sender, DragEventArgs e)
        {
            int segmentIndex = PressureInspectorSegmentSourceObject.HandleIndex;

            // The pointer position on EditCanvas is converted from screen to model coordinates.
            double X = e.GetPosition(EditCanvas).X;
            double Y = e.GetPosition(EditCanvas).Y;
            double newX = GeometryInfo.XStoXP(X);
            double newZ = GeometryInfo.YStoZP(Y);


            // Snapping is skipped only when Control is the sole modifier held; Control with Shift
            // still snaps.
            if (Keyboard.Modifiers!=ModifierKeys.Control)
            {
                newX = GeometryInfo.SnapX(newX);
                newZ = GeometryInfo.SnapZ(newZ);
            }
            EditNewX = newX;
            EditNewZ = newZ;

            // Clamps the new centre to the design section. Only the centre is clamped, so up to
            // half the window can still reach past the section edge.
            if (EditNewX < EditMinX)
                EditNewX = EditMinX;
            else if (EditNewX > EditMaxX)
                EditNewX = EditMaxX;
            if (EditNewZ > EditMaxZ) EditNewZ = EditMaxZ;
            else if (EditNewZ < EditMinZ) EditNewZ = EditMinZ;


            // The viewport keeps its size and is re-centred on the new point. For example, a
            // window from X 0 to 4 and Z -2 to 2 moved to (10, 5) has distX and distZ equal to 4
            // and becomes X 8 to 12 and Z 3 to 7.
            double distX = PressureInspectorSegmentSourceObject.ViewPortTO.MaxPoint.X.Value.Value - PressureInspectorSegmentSourceObject.ViewPortTO.MinPoint.X.Value.Value;
            double distZ = PressureInspectorSegmentSourceObject.ViewPortTO.MaxPoint.Z.Value.Value - PressureInspectorSegmentSourceObject.ViewPortTO.MinPoint.Z.Value.Value;
            PressureInspectorSegmentSourceObject.ViewPortTO.MinPoint = new PointXZ(EditNewX - distX * 0.5, EditNewZ - distZ * 0.5);
            PressureInspectorSegmentSourceObject.ViewPortTO.MaxPoint = new PointXZ(EditNewX + distX * 0.5, EditNewZ + distZ * 0.5);

            // Keeps the handle on the window's new centre so the following Recalculate draws both
            // in step.
            PressureInspectorSegmentSourceObject.Handle.CenterP.X.Value = EditNewX;
            PressureInspectorSegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;

            Recalculate();
            return true;

        }

        public bool SegmentHandleForPressureInspector_Drop(object sender, DragEventArgs e)
        {

            // The viewport has already been moved during the drag; here a modify action is
            // registered with a transfer object built from it.
            Command.CommandManager.RegisterActionRequest(new ModifyPressureInspectorTOAction(TransferObject.ViewPortTO.CreateTO(PressureInspectorSegmentSourceObject.ViewPortTO)));

            return true;
        }

        public bool SegmentHandleForPressureInspector_DragAndDropFinished()
        {
            // Restores the handle's normal look that StartDragInit replaced with the drag brush,
            // then redraws.
            PressureInspectorSegmentSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }
    }

    /// <summary>
    /// Carries the viewport, the handle index and the handle as the drag source object;
    /// StartDragInit casts it back with as.
    /// </summary>
    public class PressureInspectorSegmentSourceObject
    {
        public ViewPortTO ViewPortTO { get; set; }
        public int HandleIndex { get; set; }
        public PressureInspectorSegmentHandle Handle { get; set; }

        public PressureInspectorSegmentSourceObject(ViewPortTO viewPortTO, int handleIndex, PressureInspectorSegmentHandle handle)
        {
            ViewPortTO = viewPortTO;
            HandleIndex = handleIndex;
            Handle = handle;
        }
    }
}
