/*
 * Draws one strut on a drawing surface and lets the user drag it up or down to a new depth. The
 * constructor builds two figures: a view figure for the model strut and an edit figure for a
 * transfer object made from it. Each figure sits on its own private canvas, and these canvases are
 * attached as children of the caller's layer canvases. Recalculate shows one figure or the other
 * depending on whether the view figure is selected. A segment handle at the strut's midpoint
 * drives a drag sequence: StartDragInit fixes the allowed depth range, DragOver moves the transfer
 * object within it, Drop registers a modify command, and DragAndDropFinished restores the handle's
 * look.
 */
namespace ParatiePlus.Drawing.DrawingObject
{
    public class StrutDO : System.Windows.Controls.Canvas
    {
        private ParatiePlus.Drawing.Util.GeometryInfo GeometryInfo;
        private System.Windows.Controls.Canvas Canvas;
        private ParatiePlusModel.Model.ModelObject.Strut Strut;
        /// <summary>
        /// Public figure height, set to 3 in the constructor and never changed here.
        /// </summary>
        public double HeightFigure;
        private ParatiePlus.TransferObject.StrutTO StrutTO;

        /// <summary>
        /// The view figure draws the model strut; the edit figure draws StrutTO, the object the
        /// drag changes.
        /// </summary>
        private ParatiePlus.Drawing.Figure.StrutFigure ViewStrutFigure;
        private ParatiePlus.Drawing.Figure.StrutFigure EditStrutFigure;
        private ParatiePlus.Drawing.Figure.StrutExtraInfoFigure ExtraInfoStrutFigure;
        private System.Windows.Controls.Canvas ViewCanvas;
        private System.Windows.Controls.Canvas SensitiveCanvas;
        private System.Windows.Controls.Canvas EditCanvas;
        private System.Windows.Controls.Canvas OverlayedInfoCanvas;
        private System.Windows.Controls.Canvas ExtraInfoCanvas;

        private ParatiePlus.Drawing.Figure.StrutSegmentHandle SegmentHandle;
        private StrutSegmentSourceObject StrutSegmentSourceObject;
        /// <summary>
        /// The last clamped depth written to StrutTO during a drag.
        /// </summary>
        private double EditNewZ;
        /// <summary>
        /// EditMinZ and EditMaxZ are the clamp bounds used by DragOver; StartDragInit sets them
        /// again at the start of every drag.
        /// </summary>
        private double EditMinZ;
        private double EditMaxZ;
        private double EditStartMouseZ;
        private double EditStartPointZ;

        public StrutDO(ParatiePlus.Drawing.Util.GeometryInfo geometryInfo, System.Windows.Controls.Canvas externalViewCanvas,
            System.Windows.Controls.Canvas externalSensitiveCanvas, System.Windows.Controls.Canvas externalEditCanvas,
            System.Windows.Controls.Canvas externalOverlayedInfoCanvas, System.Windows.Controls.Canvas externalExtraInfoCanvas,
            ParatiePlusModel.Model.ModelObject.Strut strut, bool active)
        {
            this.GeometryInfo = geometryInfo;
            // Must be set before CreateEditHandler runs, because that method uses this canvas's
            // parent as the drag area.
            this.Canvas = externalViewCanvas;
            this.Strut = strut;
            HeightFigure = 3;


            ViewCanvas = new System.Windows.Controls.Canvas();
            SensitiveCanvas = new System.Windows.Controls.Canvas();
            EditCanvas = new System.Windows.Controls.Canvas();
            OverlayedInfoCanvas = new System.Windows.Controls.Canvas();
            ExtraInfoCanvas = new System.Windows.Controls.Canvas();

            StrutTO = ParatiePlus.TransferObject.StrutTO.CreateTO(Strut);

            // When the strut is not active, no extra-info figure exists, and both strut figures
            // receive null in its place.
            if (active == true)
            {
                ExtraInfoStrutFigure = new ParatiePlus.Drawing.Figure.StrutExtraInfoFigure(this.GeometryInfo, ExtraInfoCanvas,
                    this, Strut);
            }

            ViewStrutFigure = new ParatiePlus.Drawing.Figure.StrutFigure(this.GeometryInfo, ViewCanvas, SensitiveCanvas,
                this, Strut, active, ExtraInfoStrutFigure);

            // The edit figure uses EditCanvas both as its drawing canvas and as its sensitive
            // canvas.
            EditStrutFigure = new ParatiePlus.Drawing.Figure.StrutFigure(this.GeometryInfo, EditCanvas, EditCanvas,
                this, StrutTO, active, ExtraInfoStrutFigure);

            CreateEditHandler(this.GeometryInfo, this.EditCanvas, this.OverlayedInfoCanvas, StrutTO);

            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            externalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

            // Called after the private canvases are attached, so the initial selection state is
            // applied to figures already in the visual tree.
            ViewStrutFigure.CheckSelected();
            EditStrutFigure.CheckSelected();
        }

        private void CreateEditHandler(ParatiePlus.Drawing.Util.GeometryInfo geometryInfo,
            System.Windows.Controls.Canvas canvas, System.Windows.Controls.Canvas overlayedInfoCanvas, ParatiePlus.TransferObject.StrutTO strutTO)
        {
            // A handle and drag support are created only when the transfer object, X, Z and the
            // length value are all present; otherwise the strut cannot be dragged.
            if (strutTO != null && strutTO.X != null && strutTO.Z != null)
            {
                if (strutTO.Length.Value != null)
                {
                    System.Windows.Input.Cursor dragCursor = System.Windows.Input.Cursors.SizeNS;

                    // The handle sits halfway along the strut: X 2 with length 6 puts it at x 5,
                    // at the strut's own Z.
                    ParatiePlusModel.Model.PointXZ centerP = new ParatiePlusModel.Model.PointXZ(
                        strutTO.X.Value.Value + strutTO.Length.Value.Value / 2, strutTO.Z.Value.Value);
                    SegmentHandle = new ParatiePlus.Drawing.Figure.StrutSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas,
                            centerP, 10, 8, strutTO);

                    ParatiePlus.Drawing.Util.DragAndDrop dragAndDrop = new ParatiePlus.Drawing.Util.DragAndDrop();
                    // The source object pairs the transfer object with its handle and is handed
                    // back as dragSourceObject when a drag starts.
                    dragAndDrop.Init(new StrutSegmentSourceObject(strutTO, SegmentHandle), SegmentHandle.Shape,
                      (Canvas.Parent as System.Windows.Controls.Canvas),
                      SegmentHandle_StartDragInit, SegmentHandle_DragOver, SegmentHandle_Drop, SegmentHandle_DragAndDropFinished,
                      dragCursor);
                }
            }
        }

        /// <summary>
        /// Redraws the figure that matches the selection state. The extra-info figure is redrawn
        /// whenever it exists, and the handle is redrawn only in edit mode.
        /// </summary>
        public void Recalculate()
        {
            if (ExtraInfoStrutFigure != null)
            {
                ExtraInfoStrutFigure.Recalculate();
            }
            if (ViewStrutFigure.Selected == false)
            {
                ViewCanvas.Visibility = System.Windows.Visibility.Visible;
                EditCanvas.Visibility = System.Windows.Visibility.Hidden;

                if (ViewStrutFigure != null)
                {
                    ViewStrutFigure.Recalculate();
                }
            }
            else
            {
                ViewCanvas.Visibility = System.Windows.Visibility.Hidden;
                EditCanvas.Visibility = System.Windows.Visibility.Visible;

                if (EditStrutFigure != null)
                {
                    EditStrutFigure.Recalculate();
                }
                if (SegmentHandle != null)
                {
                    SegmentHandle.Recalculate();
                }
            }

        }

        /// <summary>
        /// Removes SensitiveCanvas from the given canvas and destroys each figure that was created.
        /// </summary>
        public void Destroy(System.Windows.Controls.Canvas sensitiveCanvas)
        {
            if (ViewStrutFigure != null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                ViewStrutFigure.Destroy();
            }
            if (EditStrutFigure != null)
            {
                EditStrutFigure.Destroy();
            }
            if (ExtraInfoStrutFigure != null)
            {
                ExtraInfoStrutFigure.Destroy();
            }
        }

        /// <summary>
        /// Converts the pointer's canvas Y to a depth, remembers the strut's starting Z, and
        /// computes the allowed range from the walls of the current stage's parent.
        /// </summary>
        public bool SegmentHandle_StartDragInit(object dragSourceObject, System.Windows.Input.MouseEventArgs e)
        {
            StrutSegmentSourceObject = (dragSourceObject as StrutSegmentSourceObject);
            EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            EditStartPointZ = StrutSegmentSourceObject.StrutTO.Z.Value.Value;

            ParatiePlusModel.Model.ModelObject.Stage stage = ParatiePlus.Util.ServiceLocator.ApplicationService.CurrentStage;
            System.Tuple<ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength, ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength> leftWallExtension =
                 ParatiePlus.Util.ServiceLocator.MainModelService.GetWallExtension(stage.Parent.WallLeft);
            System.Tuple<ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength, ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength> rightWallExtension =
                 ParatiePlus.Util.ServiceLocator.MainModelService.GetWallExtension(stage.Parent.WallRight);

            double minZ = System.Math.Min(leftWallExtension.Item2.Value.Value, rightWallExtension.Item2.Value.Value);
            double maxZ = System.Math.Max(leftWallExtension.Item1.Value.Value, rightWallExtension.Item1.Value.Value);

            // GetWallExtension gives (bottom, top), so maxZ is the higher wall bottom and minZ the
            // lower wall top. EditStartPointZ equals the strut's Z here, so EditMinZ reduces to
            // maxZ and EditMaxZ to minZ. For example, bottoms -10 and -12 with tops 0 and -1 give
            // the range -10 to -1 as bounds.
            double movableCompressionLength = StrutSegmentSourceObject.StrutTO.Z.Value.Value - maxZ;
            double movableTensionLength = StrutSegmentSourceObject.StrutTO.Z.Value.Value - minZ;

            EditMinZ = EditStartPointZ - movableCompressionLength;
            EditMaxZ = EditStartPointZ - movableTensionLength;

            // Shows the dragging look on the handle; SetNormalBrush in DragAndDropFinished undoes
            // it.
            StrutSegmentSourceObject.Handle.SetDragBrush();
            return true;
        }

        public bool SegmentHandle_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            double P0Y = e.GetPosition(EditCanvas).Y;

            double c = GeometryInfo.YStoZP(P0Y);
            // Holding Shift alone skips snapping, so the pointer depth is used as is.
            if (System.Windows.Input.Keyboard.Modifiers != System.Windows.Input.ModifierKeys.Shift)
                c = ParatiePlus.Drawing.Util.GeometryInfo.SnapZ(c);

            EditNewZ = c;

            // Keeps the depth inside the range set at drag start; with bounds -10 to -1, a pointer
            // at 0.5 gives -1 and one at -11 gives -10.
            if (EditNewZ > EditMaxZ)
                EditNewZ = EditMaxZ;
            else if (EditNewZ < EditMinZ)
                EditNewZ = EditMinZ;

            // Only the transfer object and the handle change here; the model is changed through
            // the command registered on drop.
            StrutSegmentSourceObject.StrutTO.Z = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(EditNewZ);
            // The source object's Handle is the SegmentHandle built in CreateEditHandler, so both
            // lines set the same handle point.
            StrutSegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;
            SegmentHandle.CenterP.Z.Value = EditNewZ;

            // Redraws on every drag step so the edit figure and handle follow the pointer.
            Recalculate();
            return true;
        }

        public bool SegmentHandle_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // Builds stage-dependent data from the edited transfer object and sends both in one
            // modify action to the command manager.
            ParatiePlus.TransferObject.StageStrutDependentDataTO editedPier = ParatiePlus.TransferObject.StageStrutDependentDataTO.CreateTO(StrutSegmentSourceObject.StrutTO);
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ParatiePlus.Command.ModifyStrutTOAction(StrutSegmentSourceObject.StrutTO, editedPier));
            return true;
        }

        public bool SegmentHandle_DragAndDropFinished()
        {
            // Runs at the end of the drag sequence, restores the handle's normal look and redraws.
            StrutSegmentSourceObject.Handle.SetNormalBrush();
            this.Recalculate();
            return true;
        }

        static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(StrutDO));
    }   // StrutDO

    /// <summary>
    /// Drag payload that carries the strut transfer object together with the handle that started
    /// the drag.
    /// </summary>
    public class StrutSegmentSourceObject
    {
        public StrutSegmentSourceObject(ParatiePlus.TransferObject.StrutTO strutTO, ParatiePlus.Drawing.Figure.StrutSegmentHandle handle)
        {
            StrutTO = strutTO;
            Handle = handle;
        }

        public ParatiePlus.TransferObject.StrutTO StrutTO
        {
            get;
            set;
        }


        public ParatiePlus.Drawing.Figure.StrutSegmentHandle Handle
        {
            get;
            set;
        }
    }   // StrutSegmentSourceObject

}
