/*
 * Draws one water line part of a design section on layered WPF canvases and lets the user drag its
 * elevation up and down. The constructor finds the part's horizontal span from its design section
 * and creates five private child canvases. It binds a view figure to the model part, and an edit
 * figure plus a drag handle to a transfer-object copy, then attaches the canvases to the external
 * layers. Recalculate shows either the view layers or the edit layer, depending on whether the
 * view figure is selected. Dragging writes the new elevation into the transfer object on every
 * move, and dropping registers a modify action with the command manager.
 */
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Properties;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class WaterLinePartDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(WaterLinePartDO));

        private GeometryInfo GeometryInfo;
        private Canvas ExternalParentCanvas;
        private WaterLinePart WaterLinePart;
        /// <summary>
        /// Editable copy of WaterLinePart: the edit figure, the handle and the drag callbacks read
        /// and write this object, while the view figure is given the model part itself.
        /// </summary>
        private WaterLinePartTO WaterLinePartTO;
        private WaterLinePartFigure ViewWaterLinePartFigure;
        private WaterLinePartFigure EditWaterLinePartFigure;
        private WaterLinePartExtraInfoFigure ExtraWaterLinePartFigure;
        private Canvas ViewCanvas;
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;
        private Canvas ExtraInfoCanvas;
        private WaterLinePartSegmentHandle SegmentHandle;

        /// <summary>
        /// Horizontal extent of the part, set by SetStartEndX; both stay null when no design
        /// section is found or the part type falls to the default case.
        /// </summary>
        public PhysicalLength StartX;
        public PhysicalLength EndX;

        /// <summary>
        /// Drag state: filled by SegmentHandle_StartDragInit and read by the later drag callbacks;
        /// EditMinZ and EditMaxZ bound EditNewZ.
        /// </summary>
        private WaterLinePartSegmentSourceObject WaterLinePartSegmentSourceObject;
        private double EditNewZ;
        private double EditMinZ;
        private double EditMaxZ;
        private double EditStartMouseZ;
        private double EditStartPointZ;

        public WaterLinePartDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, WaterLinePart waterLinePart)
        {
            GeometryInfo = geometryInfo;
            // Parent of the view layer, used as the drag-and-drop area; it is null if that parent
            // is not a Canvas.
            ExternalParentCanvas = externalViewCanvas.Parent as Canvas;
            WaterLinePart = waterLinePart;
            // Must run before CreateEditHandler, which needs StartX and EndX to place the handle.
            SetStartEndX();

            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();
            ExtraInfoCanvas = new Canvas();

            // The transfer object is built before the figures so the edit figure and handle share
            // it.
            WaterLinePartTO = WaterLinePartTO.CreateTO(WaterLinePart);

            ExtraWaterLinePartFigure = new WaterLinePartExtraInfoFigure(GeometryInfo, ExtraInfoCanvas, this, WaterLinePart);
            ViewWaterLinePartFigure = new WaterLinePartFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, WaterLinePart);
            // The edit figure draws and takes input on the same EditCanvas.
            EditWaterLinePartFigure = new WaterLinePartFigure(GeometryInfo, EditCanvas, EditCanvas, this, WaterLinePartTO);
            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, WaterLinePartTO);

            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            externalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

            // Lets each figure pick up its current selection state before the first Recalculate.
            ViewWaterLinePartFigure.CheckSelected();
            EditWaterLinePartFigure.CheckSelected();
        }

        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, WaterLinePartTO waterLinePartTO)
        {
            // No handle and no drag wiring are created unless the elevation has a value and both X
            // ends are known; SegmentHandle then stays null.
            if (waterLinePartTO != null && waterLinePartTO.Elevation != null)
            {
                if (waterLinePartTO.Elevation.Value.HasValue && StartX != null && EndX != null)
                {
                    // The handle sits at the middle of the span at the current elevation, e.g.
                    // StartX 2 and EndX 10 give X 6.
                    double centerPX = ((StartX.Value.Value + EndX.Value.Value) / 2);
                    double centerPZ = waterLinePartTO.Elevation.Value.Value;
                    SegmentHandle = new WaterLinePartSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, new PointXZ(centerPX, centerPZ), 10, 8, waterLinePartTO);

                    DragAndDrop dragAndDrop = new DragAndDrop();
                    // Wires the four drag callbacks below to the handle's shape; the SizeNS cursor
                    // matches the vertical-only movement.
                    dragAndDrop.Init(new WaterLinePartSegmentSourceObject(waterLinePartTO, SegmentHandle), SegmentHandle.Shape, ExternalParentCanvas, SegmentHandle_StartDragInit, SegmentHandle_DragOver, SegmentHandle_Drop, SegmentHandle_DragAndDropFinished, Cursors.SizeNS);
                }
            }
        }
        /// <summary>
        /// The extra-info figure is always redrawn; after that, only the layers that are visible
        /// are redrawn, the view pair when not selected and the edit layer plus handle when
        /// selected.
        /// </summary>
        public void Recalculate()
        {
            if (ExtraWaterLinePartFigure != null)
            {
                ExtraWaterLinePartFigure.Recalculate();
            }

            if (!ViewWaterLinePartFigure.Selected)
            {
                ViewCanvas.Visibility = Visibility.Visible;
                SensitiveCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Hidden;
                if (ViewWaterLinePartFigure != null)
                {
                    ViewWaterLinePartFigure.Recalculate();
                }
            }
            else
            {
                ViewCanvas.Visibility = Visibility.Hidden;
                SensitiveCanvas.Visibility = Visibility.Hidden;
                EditCanvas.Visibility = Visibility.Visible;
                if (EditWaterLinePartFigure != null)
                {
                    EditWaterLinePartFigure.Recalculate();
                }
                if (SegmentHandle != null)
                {
                    SegmentHandle.Recalculate();
                }
            }
        }
        /// <summary>
        /// The caller passes the same layer canvases given to the constructor; each private child
        /// canvas is removed from its layer and its figure destroyed.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas, Canvas editCanvas, Canvas extraInfoCanvas)
        {
            if (ViewWaterLinePartFigure != null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                ViewWaterLinePartFigure.Destroy();
            }
            if (EditWaterLinePartFigure != null)
            {
                editCanvas.Children.Remove(EditCanvas);
                EditWaterLinePartFigure.Destroy();
            }
            if (ExtraWaterLinePartFigure != null)
            {
                extraInfoCanvas.Children.Remove(ExtraInfoCanvas);
                ExtraWaterLinePartFigure.Destroy();
            }
        }

        /// <summary>
        /// Chooses the X range from the part type, falling back to the other wall when the
        /// preferred one is missing or disabled. Example: MIDDLE_LEFT with walls at 4 and 12 gives
        /// StartX 4 and EndX 8, and MIDDLE_RIGHT gives 8 to 12.
        /// </summary>
        void SetStartEndX()
        {
            var ds = ServiceLocator.MainModelService.GetDesignSectionByWaterLinePartId(WaterLinePart.Id);
            if (ds != null)
            {
                switch (WaterLinePart.WaterLinePartType)
                {

                    case WaterLinePartTypeEnum.LEFT:
                        StartX = ds.XMin;
                        if (ds.WallLeft != null && ds.WallLeft.IsEnabled)
                        {
                            EndX = ds.WallLeft.X;
                        }
                        else
                        {
                            EndX = ds.WallRight.X;
                        }
                        break;
                    case WaterLinePartTypeEnum.RIGHT:
                        if (ds.WallRight != null && ds.WallRight.IsEnabled)
                        {
                            StartX = ds.WallRight.X;
                        }
                        else
                        {
                            StartX = ds.WallLeft.X;
                        }
                        EndX = ds.XMax;
                        break;
                    case WaterLinePartTypeEnum.MIDDLE:
                        StartX = ds.WallLeft.X;
                        EndX = ds.WallRight.X;
                        break;
                    case WaterLinePartTypeEnum.MIDDLE_LEFT:
                        StartX = ds.WallLeft.X;
                        EndX = new PhysicalLength((ds.WallRight.X.Value.Value + ds.WallLeft.X.Value.Value) / 2);
                        break;
                    case WaterLinePartTypeEnum.MIDDLE_RIGHT:
                        StartX = new PhysicalLength((ds.WallRight.X.Value.Value + ds.WallLeft.X.Value.Value) / 2);
                        EndX = ds.WallRight.X;
                        break;
                    default:
                        break;
                }
            }
        }

        #region segment handle
        /// <summary>
        /// Records the starting pointer Z, the current elevation and the Z limits of the part's
        /// design section, then switches the handle to its drag brush; returning true lets the drag
        /// begin.
        /// </summary>
        public bool SegmentHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            WaterLinePartSegmentSourceObject = (dragSourceObject as WaterLinePartSegmentSourceObject);

            EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            EditStartPointZ = WaterLinePartSegmentSourceObject.WaterLinePartTO.Elevation.Value.Value;

            EditMinZ = ServiceLocator.MainModelService.GetDesignSectionByWaterLinePartId(WaterLinePartSegmentSourceObject.WaterLinePartTO.Id).ZMin.Value.Value;
            EditMaxZ = ServiceLocator.MainModelService.GetDesignSectionByWaterLinePartId(WaterLinePartSegmentSourceObject.WaterLinePartTO.Id).ZMax.Value.Value;

            WaterLinePartSegmentSourceObject.Handle.SetDragBrush();

            return true;
        }

        /// <summary>
        /// Turns the pointer's Y into Z and snaps it unless Control alone is held; any other
        /// modifier combination still snaps. The value is then clamped, e.g. with ZMin -20 and ZMax
        /// 0 a pointer at 3 gives 0.
        /// </summary>
        public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
        {
            double p = e.GetPosition(EditCanvas).Y;

            double newZ = GeometryInfo.YStoZP(p);

            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                newZ = GeometryInfo.SnapZ(newZ);
            }

            EditNewZ = newZ;

            if (EditNewZ > EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }
            else if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }

            // Moves the elevation and the handle centre together so the redraw below shows the
            // dragged position.
            WaterLinePartSegmentSourceObject.WaterLinePartTO.Elevation = new PhysicalLength(EditNewZ);
            WaterLinePartSegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;
            SegmentHandle.CenterP.Z.Value = EditNewZ;

            Recalculate();

            return true;
        }

        /// <summary>
        /// Commits the dragged elevation by registering a modify action for the transfer object;
        /// the second argument is passed as null.
        /// </summary>
        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyWaterLinePartTOAction(WaterLinePartSegmentSourceObject.WaterLinePartTO, null));
            return true;
        }

        /// <summary>
        /// Restores the normal handle brush and redraws once the drag is over.
        /// </summary>
        public bool SegmentHandle_DragAndDropFinished()
        {
            WaterLinePartSegmentSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }
        #endregion
    }

    /// <summary>
    /// Pairs the transfer object with its handle; passed to DragAndDrop as the source object and
    /// cast back in SegmentHandle_StartDragInit.
    /// </summary>
    public class WaterLinePartSegmentSourceObject
    {
        public WaterLinePartSegmentSourceObject(WaterLinePartTO waterLinePartTO, WaterLinePartSegmentHandle handle)
        {
            WaterLinePartTO = waterLinePartTO;
            Handle = handle;
        }

        public WaterLinePartTO WaterLinePartTO { get; set; }
        public WaterLinePartSegmentHandle Handle { get; set; }
    }
}
