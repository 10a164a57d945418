/*
 * Draws a foundation footing and lets the user move it by dragging. The saved model object is
 * drawn in a view layer, and an editable transfer-object copy is drawn in an edit layer.
 * Recalculate shows one of the two layers, depending on whether the view figure is selected. A
 * drag handle is created only when the copy has X, Z and thickness; each drag step moves the copy,
 * and the drop hands the copy to the command manager as a modify action. TopLine and TopLinePart
 * messages cause a redraw and put a surface-placed footing's handle back on the ground surface.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class Footing3DDO: Canvas
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(Footing3DDO));

        private GeometryInfo GeometryInfo { get; set; }
        private Canvas Canvas { get; set; }

        private Footing3D Footing3D { get; set; }
        private DesignSection DesignSection { get; set; }
        /// <summary>
        /// Editable copy of Footing3D. Dragging changes only this copy; the model changes through
        /// the action registered on drop.
        /// </summary>
        private Footing3DTO Footing3DTO { get; set; }

        private Footing3DFigure ViewFooting3DFigure { get; set; }
        private Footing3DFigure EditFooting3DFigure { get; set; }
        private Canvas ViewCanvas { get; set; }
        private Canvas SensitiveCanvas { get; set; }
        private Canvas EditCanvas { get; set; }
        private Canvas OverlayedInfoCanvas { get; set; }

        /// <summary>
        /// Stays null when the copy lacks X, Z or thickness. In that case Recalculate skips it and
        /// no drag is wired.
        /// </summary>
        private Footing3DSegmentHandle SegmentHandle { get; set; }
        private Footing3DSegmentSourceObject Footing3DSegmentSourceObject { get; set; }

        /// <summary>
        /// Handle position in model coordinates from the latest drag step, already snapped and
        /// clamped.
        /// </summary>
        private double EditNewZ;
        private double EditNewX;
        /// <summary>
        /// Clamp bounds, read from the design section each time a drag starts.
        /// </summary>
        private double EditMinZ;
        private double EditMaxZ;
        private double EditMinX;
        private double EditMaxX;

        /// <summary>
        /// Mouse Z and footing Z recorded when a drag begins.
        /// </summary>
        private double EditStartMouseZ;
        private double EditStartPointZ;

        public Footing3DDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas,
            Footing3D footing3D, bool active)
        {
            GeometryInfo = geometryInfo;
            Canvas = externalViewCanvas;
            Footing3D = footing3D;
            // The design section supplies the X and Z limits that the handle is clamped to while
            // dragging.
            DesignSection = ServiceLocator.Footing3DService.GetDesignSectionByFooting3D(Footing3D);

            ViewCanvas = new Canvas();

            SensitiveCanvas = new Canvas();

            EditCanvas = new Canvas();

            OverlayedInfoCanvas = new Canvas();

            Footing3DTO = Footing3DTO.CreateTO(Footing3D);
            ViewFooting3DFigure = new Footing3DFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, Footing3D, active);
            // The edit figure draws the copy and uses EditCanvas as both its drawing and sensitive
            // canvas, so it sits entirely in the layer that is visible only while selected.
            EditFooting3DFigure = new Footing3DFigure(GeometryInfo, EditCanvas, EditCanvas, this, Footing3DTO, active);
            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, Footing3DTO);

            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);

            ViewFooting3DFigure.CheckSelected();
            EditFooting3DFigure.CheckSelected();
            EventsRegistration();
        }

        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, Footing3DTO footing3DTO)
        {
            // Missing X, Z or thickness leaves the footing without a handle. Accessing .Value on
            // them later would fail.
            if (footing3DTO != null && footing3DTO.X != null && footing3DTO.Z != null && footing3DTO.Thickness_T != null)
            {
                Cursor cursor = Cursors.SizeAll;
                // The handle sits at Z plus thickness; with Z = 2 and T = 0.5 it is placed at 2.5.
                // DragOver subtracts the thickness again to get Z back.
                PointXZ centerPoint = new PointXZ(
                    footing3DTO.X.Value.Value,
                    footing3DTO.Z.Value.Value + footing3DTO.Thickness_T.Value.Value);
                SegmentHandle = new Footing3DSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas,
                    centerPoint, 10, 8, footing3DTO);
                DragAndDrop dragAndDrop = new DragAndDrop();
                // The handle shape is the drag source. The parent of the external view canvas
                // receives the drag events, so Canvas must already be attached to a parent canvas.
                dragAndDrop.Init(
                    new Footing3DSegmentSourceObject(footing3DTO, SegmentHandle),
                    SegmentHandle.Shape,
                    Canvas.Parent as Canvas,
                    SegmentHandle_StartDragInit,
                    SegmentHandle_DragOver,
                    SegmentHandle_Drop,
                    SegmentHandle_DragAndDropFinished,
                    cursor);
            }
        }

        public void Recalculate()
        {
            // The view figure's selection state decides which of the two layers is shown and which
            // figure is redrawn.
            if (!ViewFooting3DFigure.Selected)
            {
                ViewCanvas.Visibility = System.Windows.Visibility.Visible;
                EditCanvas.Visibility = System.Windows.Visibility.Collapsed;
                if (ViewFooting3DFigure != null)
                {
                    ViewFooting3DFigure.Recalculate();
                }
            }
            else
            {
                ViewCanvas.Visibility = System.Windows.Visibility.Collapsed;
                EditCanvas.Visibility = System.Windows.Visibility.Visible;
                if (EditFooting3DFigure != null)
                {
                    EditFooting3DFigure.Recalculate();
                }
                if (SegmentHandle != null)
                {
                    SegmentHandle.Recalculate();
                }
            }
        }

        /// <summary>
        /// Detaches this footing's sensitive layer from the supplied canvas and tears down both
        /// figures.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas)
        {
            if (ViewFooting3DFigure != null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                ViewFooting3DFigure.Destroy();
            }
            if (EditFooting3DFigure != null)
            {
                EditFooting3DFigure.Destroy();
            }
        }

        /// <summary>
        /// Must run before DragOver and Drop, because it sets the source object and the clamp
        /// bounds they read. Returning true lets the drag proceed.
        /// </summary>
        public bool SegmentHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            Footing3DSegmentSourceObject = dragSourceObject as Footing3DSegmentSourceObject;
            EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            EditStartPointZ = Footing3DSegmentSourceObject.Footing3DTO.Z.Value.Value;

            EditMinX = DesignSection.XMin.Value.Value;
            EditMaxX = DesignSection.XMax.Value.Value;
            EditMinZ = DesignSection.ZMin.Value.Value;
            EditMaxZ = DesignSection.ZMax.Value.Value;

            Footing3DSegmentSourceObject.Handle.SetDragBrush();
            return true;
        }

        public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
        {
            // Converts the mouse position in the edit layer from screen to model coordinates.
            double i = e.GetPosition(EditCanvas).Y;
            double newZ = GeometryInfo.YStoZP(i);
            double j = e.GetPosition(EditCanvas).X;
            double newX = GeometryInfo.XStoXP(j);

            // Modifiers is compared for equality, so snapping is skipped only while Control alone
            // is held; Control with Shift still snaps.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                newZ = GeometryInfo.SnapZ(newZ);
                newX = GeometryInfo.SnapX(newX);
            }

            EditNewZ = newZ;
            EditNewX = newX;

            // Clamp into the design section. With EditMaxZ = 10 and a mouse at Z = 12, the handle
            // stops at 10.
            if (EditNewZ > EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }
            else if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }
            if (EditNewX > EditMaxX)
            {
                EditNewX = EditMaxX;
            }
            else if (EditNewX < EditMinX)
            {
                EditNewX = EditMinX;
            }

            // Converts the handle position back to the footing's Z. A handle at 2.5 with T = 0.5
            // gives Z = 2.
            Footing3DSegmentSourceObject.Footing3DTO.Z = new PhysicalLength(EditNewZ - Footing3DSegmentSourceObject.Footing3DTO.Thickness_T.Value.Value);
            Footing3DSegmentSourceObject.Footing3DTO.X = new PhysicalLength(EditNewX);

            // This runs after the copy's Z is set, so the copy keeps the dragged Z. Only the
            // handle is moved to the surface Z of the current stage plus thickness.
            if (Footing3DSegmentSourceObject.Footing3DTO.PlacedAtSurface)
            {
                EditNewZ = ServiceLocator.Footing3DService.GetZSurface(Footing3DSegmentSourceObject.Footing3DTO
                    , ServiceLocator.ApplicationService.CurrentStage).Value.Value + Footing3DSegmentSourceObject.Footing3DTO.Thickness_T.Value.Value;
            }
            // Both references point to the handle created in CreateEditHandler, so the same point
            // is written twice.
            Footing3DSegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;
            Footing3DSegmentSourceObject.Handle.CenterP.X.Value = EditNewX;
            SegmentHandle.CenterP.Z.Value = EditNewZ;
            SegmentHandle.CenterP.X.Value = EditNewX;
            // Redraws the edit figure and the handle at the new position while the drag is still
            // going on.
            Recalculate();
            return true;
        }

        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {
            // The model is changed only through this registered action, built from the copy and
            // its stage-dependent data.
            StageFooting3DDependentDataTO data = StageFooting3DDependentDataTO.CreateTO(Footing3DSegmentSourceObject.Footing3DTO);
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyFooting3DTOAction(Footing3DSegmentSourceObject.Footing3DTO, data));

            return true;
        }

        public bool SegmentHandle_DragAndDropFinished()
        {
            // Runs once the drag and drop is finished. It restores the handle's normal brush and
            // redraws.
            Footing3DSegmentSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }

        private void EventsRegistration()
        {
            // WeakReferenceMessenger holds this object weakly, so registration alone does not keep
            // it alive.
            WeakReferenceMessenger.Default.Register<Event<TopLinePart>>(this, TopLinePartEventHandler);

            WeakReferenceMessenger.Default.Register<Event<TopLine>>(this, TopLineEventHandler);
        }

        private void EventsUnregistration()
        {
            WeakReferenceMessenger.Default.Unregister<Event<TopLinePart>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<TopLine>>(this);
        }

        private void TopLinePartEventHandler(object recipient, Event<TopLinePart> e)
        {
            // Only MODIFY, ADD and DELETE events trigger a redraw.
            if (e.Type is EventType.MODIFY or EventType.ADD or EventType.DELETE)
            {
                logger.Debug("EVENT RCV - TopLinePart - MODIFY ADD or DELETE");
                Recalculate();
                // Recalculate has already run, so the new handle Z taken from the model footing's
                // surface is drawn at the next Recalculate.
                if (Footing3D.PlacedAtSurface && SegmentHandle != null && SegmentHandle.CenterP != null)
                {
                    SegmentHandle.CenterP.Z = new PhysicalLength(
                    ServiceLocator.Footing3DService.GetZSurface(Footing3D, ServiceLocator.ApplicationService.CurrentStage).Value.Value +
                    Footing3D.Thickness_T.Value.Value);
                }
            }
        }

        private void TopLineEventHandler(object recipient, Event<TopLine> e)
        {
            if (e.Type is EventType.MODIFY or EventType.ADD or EventType.DELETE)
            {
                logger.Debug("EVENT RCV - TopLine - MODIFY ADD or DELETE");
                Recalculate();
                // Same handling as for TopLinePart events: a redraw, then the handle of a
                // surface-placed footing follows the new surface.
                if (Footing3D.PlacedAtSurface && SegmentHandle != null && SegmentHandle.CenterP != null)
                {
                    SegmentHandle.CenterP.Z = new PhysicalLength(
                    ServiceLocator.Footing3DService.GetZSurface(Footing3D, ServiceLocator.ApplicationService.CurrentStage).Value.Value +
                    Footing3D.Thickness_T.Value.Value);
                }
            }
        }
    }

    /// <summary>
    /// Drag payload pairing the edited copy with its handle, so the drag callbacks can reach both
    /// from the drag source.
    /// </summary>
    public class Footing3DSegmentSourceObject
    {
        public Footing3DSegmentSourceObject(Footing3DTO footing3DTO, Footing3DSegmentHandle handle)
        {
            Footing3DTO = footing3DTO;
            Handle = handle;
        }

        public Footing3DTO Footing3DTO { get; set; }
        public Footing3DSegmentHandle Handle { get; set; }
    }
}
