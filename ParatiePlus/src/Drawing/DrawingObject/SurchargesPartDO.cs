   /*
    * Draws one surcharge part of a design section, on the left or right side and on the uphill or
    * downhill side of that side's wall, and lets the user drag its elevation up and down. The
    * constructor works out the horizontal extent from the walls and builds five private canvases
    * inside the caller's layers. It then creates a view figure bound to the model Surcharges, and
    * an edit figure and drag handle bound to a SurchargesTO created from it. Recalculate shows
    * either the view layers or the edit layer, depending on the view figure's selection. During a
    * drag, the clamped elevation is written into the SurchargesTO and redrawn live; Drop registers
    * a ModifySurchargesTOAction for the owning stage.
    */
   using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows;					
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class SurchargesPartDO
    {
        private readonly static ILog logger = LogManager.GetLogger(typeof(SurchargesPartDO));

        /// <summary>
        /// Converts screen Y to elevation Z and snaps Z during a drag; it is also shared with every
        /// figure and the handle.
        /// </summary>
        private GeometryInfo GeometryInfo;
        /// <summary>
        /// Parent of the external view canvas, or null if that parent is not a Canvas; it is handed
        /// to DragAndDrop.Init together with the handle's shape.
        /// </summary>
        private Canvas ExternalParentCanvas;

        /// <summary>
        /// The model object drives the view figure and the stage lookup in SetStartEndX. The
        /// transfer object drives the edit figure and the handle; drags write into it, and the
        /// model only changes through the action registered on Drop.
        /// </summary>
        private Surcharges Surcharges;			
        private SurchargesTO SurchargesTO;		
        
        /// <summary>
        /// The view figure draws the model on ViewCanvas and SensitiveCanvas, the edit figure draws
        /// the transfer object on EditCanvas, and the extra-info figure draws on ExtraInfoCanvas.
        /// </summary>
        private SurchargesPartFigure ViewSurchargesPartFigure;
        private SurchargesPartFigure EditSurchargesPartFigure;
        private SurchargesPartExtraInfoFigure ExtraSurchargesPartFigure;

        /// <summary>
        /// Canvases owned by this object, each added as a child of the matching external canvas in
        /// the constructor.
        /// </summary>
        private Canvas ViewCanvas;
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;
        private Canvas ExtraInfoCanvas;

      
        /// <summary>
        /// Set to 4 in the constructor and not changed in this class.
        /// </summary>
        public double HeightFigure;     
        /// <summary>
        /// Stays null when the chosen elevation or the X extent is missing, so no drag is possible
        /// then.
        /// </summary>
        private SurchargesPartSegmentHandle SegmentHandle;

      
        /// <summary>
        /// Both stay null when there is no stage, no parent section, or the wall on this part's
        /// side is missing or disabled.
        /// </summary>
        public PhysicalLength StartX;       
        public PhysicalLength EndX;        
        private bool left;                  
        private bool uphill;                
        #region Drag management

        /// <summary>
        /// Drag state: the source set at drag start, the last clamped Z, the section's Z bounds,
        /// and the mouse and point elevations at drag start.
        /// </summary>
        private SurchargesPartSegmentSourceObject SurchargesPartSegmentSourceObject;
        private double EditNewZ;
        private double EditMinZ;
        private double EditMaxZ;
        private double EditStartMouseZ;
        private double EditStartPointZ;
        #endregion

        public SurchargesPartDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, 
            Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, 
            Surcharges surcharges, bool left, bool uphill)
        {
            GeometryInfo = geometryInfo;
            ExternalParentCanvas = externalViewCanvas.Parent as Canvas;
            Surcharges = surcharges;
            this.left = left;
            this.uphill = uphill;
            HeightFigure = 4;

           
            // Must run before CreateEditHandler, which places the handle at the midpoint of StartX
            // and EndX.
            SetStartEndX();

            
            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();
            ExtraInfoCanvas = new Canvas();

           
            SurchargesTO = SurchargesTO.CreateTO(Surcharges);

            
            ExtraSurchargesPartFigure = new SurchargesPartExtraInfoFigure(GeometryInfo, ExtraInfoCanvas, this, Surcharges, this.left, this.uphill);
           
            // The view figure gets a separate sensitive canvas, while the edit figure below uses
            // EditCanvas for both roles.
            ViewSurchargesPartFigure = new SurchargesPartFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, Surcharges, this.left, this.uphill);
            
            EditSurchargesPartFigure = new SurchargesPartFigure(GeometryInfo, EditCanvas, EditCanvas, this, SurchargesTO, this.left, this.uphill);                // se selezionata editabile (modificata)
                                                                                                                                                                
            // Passes the constructor's parameters, but the method reads this.left and this.uphill,
            // which were assigned above.
            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, SurchargesTO, left, uphill);

            // Layers become visible in the caller's canvases only after all figures exist.
            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            externalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

           
            // Both figures pick up their selection state before the first Recalculate decides
            // which layer to show.
            ViewSurchargesPartFigure.CheckSelected();
            EditSurchargesPartFigure.CheckSelected();
        }
        /// <summary>
        /// Picks the uphill elevation of this part's side when the part is uphill and that value is
        /// set, and otherwise the downhill elevation of the same side. For example, a left uphill
        /// part whose UphillElevationLeft is null uses DownhillElevationLeft. A handle is created
        /// only when that elevation has a value and the X extent is known.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, SurchargesTO surchargesTO, bool left, bool uphill)
        {
            if (surchargesTO != null)
            {
                 PhysicalLength elevation = null;

              
                if (this.left)
                {
                   
                    if (this.uphill && surchargesTO.UphillElevationLeft != null)
                    {
                        elevation = surchargesTO.UphillElevationLeft;
                    }
                    
                    else if (surchargesTO.DownhillElevationLeft != null)
                    {
                        elevation = surchargesTO.DownhillElevationLeft;
                    }
                }
               
                else if (this.uphill && surchargesTO.UphillElevationRight != null)
                {
                    elevation = surchargesTO.UphillElevationRight;
                }
               
                else if (surchargesTO.DownhillElevationRight != null)
                {
                    elevation = surchargesTO.DownhillElevationRight;
                }

               
                if (elevation != null)
                {
                   
                    if (elevation.Value.HasValue && StartX != null && EndX != null)
                    {
                       
                        // The handle sits halfway along the part, e.g. StartX -10 and EndX 2 give
                        // xx = -4.
                        double xx = (StartX.Value.Value + EndX.Value.Value) / 2;

                        
                        double zz = elevation.Value.Value;

                        SegmentHandle = new SurchargesPartSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, new PointXZ(xx, zz),
                                                               10, 8, surchargesTO, this.left, this.uphill);
                       
                        DragAndDrop dragAndDrop = new DragAndDrop();
                        // Wires the four drag callbacks below to the handle's shape, using a
                        // vertical-resize cursor because only Z can change.
                        dragAndDrop.Init(new SurchargesPartSegmentSourceObject(surchargesTO, SegmentHandle), SegmentHandle.Shape,
                                          ExternalParentCanvas,
                                          SegmentHandle_StartDragInit, SegmentHandle_DragOver,
                                          SegmentHandle_Drop, SegmentHandle_DragAndDropFinished,
                                          Cursors.SizeNS);
                    }
                }
            }
        }
        /// <summary>
        /// When the view figure is not selected, the view and sensitive layers are shown; when it
        /// is selected, only the edit layer and handle are shown. The visible figure's factor (1 if
        /// no figure ran) is then passed to the extra-info figure before it redraws.
        /// </summary>
        public void Recalculate()
        {
            double reductionFactor = 1;

            if (!ViewSurchargesPartFigure.Selected)
            {
                ViewCanvas.Visibility = Visibility.Visible;
                SensitiveCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Hidden;

                if (ViewSurchargesPartFigure != null)
                {
                    ViewSurchargesPartFigure.Recalculate();
                    reductionFactor = ViewSurchargesPartFigure.Ofactor();
                }
            }
            else
            {
               
                ViewCanvas.Visibility = Visibility.Hidden;
                SensitiveCanvas.Visibility = Visibility.Hidden;
                EditCanvas.Visibility = Visibility.Visible;
                if (EditSurchargesPartFigure != null)
                {
                    EditSurchargesPartFigure.Recalculate();
                    reductionFactor = EditSurchargesPartFigure.Ofactor();
                }
                if (SegmentHandle != null)
                {
                    SegmentHandle.Recalculate();
                }

            }

            
            if (ExtraSurchargesPartFigure != null)
            {
                ExtraSurchargesPartFigure.SetReducingFactor(reductionFactor);
                ExtraSurchargesPartFigure.Recalculate();
            }
        }

        /// <summary>
        /// Tears down the three figures but leaves the private canvases attached to their parents.
        /// </summary>
        public void Destroy()
        {
            if (ViewSurchargesPartFigure != null)
            {
                ViewSurchargesPartFigure.Destroy();
            }
            if (EditSurchargesPartFigure != null)
            {
                EditSurchargesPartFigure.Destroy();
            }
            if (ExtraSurchargesPartFigure != null)
            {
                ExtraSurchargesPartFigure.Destroy();
            }
        }

       
        /// <summary>
        /// Also detaches the sensitive, edit and extra-info canvases from the given parents; the
        /// view and overlay canvases are not removed here.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas, Canvas editCanvas, Canvas extraInfoCanvas)
        {
            if (ViewSurchargesPartFigure != null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                ViewSurchargesPartFigure.Destroy();
            }
            if (EditSurchargesPartFigure != null)
            {
                editCanvas.Children.Remove(EditCanvas);
                EditSurchargesPartFigure.Destroy();
            }
            if (ExtraSurchargesPartFigure != null)
            {
                extraInfoCanvas.Children.Remove(ExtraInfoCanvas);
                ExtraSurchargesPartFigure.Destroy();
            }
        }
        /// <summary>
        /// Sets the X span of the part from the wall on its side. Where both walls are enabled, the
        /// open end stops at their midpoint (walls at 0 and 20 give 10) instead of the section's
        /// far limit. On the left side, an uphill part with the wall's ExitCosine above 0 runs from
        /// XMin to the wall, and otherwise from the wall to that limit; a downhill part takes the
        /// opposite span. The right side mirrors this around WallRight, using XMax.
        /// </summary>
        private void SetStartEndX()
        {
            Stage stage = ServiceLocator.SurchargesService.GetStageBySurchargesId(Surcharges.Id);
            if (stage == null)
            {
                return;
            }
            DesignSection designsSection = stage.Parent;
            if (designsSection != null)
            {
                if (left)
                {
                    if (designsSection.WallLeft != null && designsSection.WallLeft.IsEnabled)
                    {
                        PhysicalLength xMax = designsSection.XMax;
                        if (designsSection.WallRight != null && designsSection.WallRight.IsEnabled)
                        {
                            xMax = new PhysicalLength(
                                designsSection.WallLeft.X.Value.Value + (
                                    designsSection.WallRight.X.Value.Value - designsSection.WallLeft.X.Value.Value) / 2
                            );
                        }
                        if (uphill)
                        {
                            if (designsSection.WallLeft.ExitCosine.Value.Value > 0)
                            {
                                StartX = designsSection.XMin;
                                EndX = designsSection.WallLeft.X;
                                return;
                            }
                            StartX = designsSection.WallLeft.X;
                            EndX = xMax;
                            return;
                        }
                        if (designsSection.WallLeft.ExitCosine.Value.Value > 0)
                        {
                            StartX = designsSection.WallLeft.X;
                            EndX = xMax;
                            return;
                        }
                        StartX = designsSection.XMin;
                        EndX = designsSection.WallLeft.X;
                    }
                }
                else if (designsSection.WallRight != null && designsSection.WallRight.IsEnabled)
                {
                    PhysicalLength xMin = designsSection.XMin;
                    if (designsSection.WallLeft != null && designsSection.WallLeft.IsEnabled)
                    {
                        xMin = new PhysicalLength(
                            designsSection.WallLeft.X.Value.Value + (
                                designsSection.WallRight.X.Value.Value - designsSection.WallLeft.X.Value.Value) / 2
                        );
                    }
                    if (uphill)
                    {
                        if (designsSection.WallRight.ExitCosine.Value.Value > 0)
                        {
                            StartX = xMin;
                            EndX = designsSection.WallRight.X;
                            return;
                        }
                        StartX = designsSection.WallRight.X;
                        EndX = designsSection.XMax;
                        return;
                    }
                    if (designsSection.WallRight.ExitCosine.Value.Value > 0)
                    {
                        StartX = designsSection.WallRight.X;
                        EndX = designsSection.XMax;
                        return;
                    }
                    StartX = xMin;
                    EndX = designsSection.WallRight.X;
                }
            }
        }

        #region Drag&drop  

       
        /// <summary>
        /// Called when a drag starts; returning true lets the drag proceed.
        /// </summary>
        public bool SegmentHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            SurchargesPartSegmentSourceObject = dragSourceObject as SurchargesPartSegmentSourceObject;
            // Store the mouse and starting elevations at drag start; as in CreateEditHandler, an
            // uphill part without an uphill elevation starts from the downhill one.
            EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            EditStartPointZ = 0;

            if (this.left)
            {
                if (this.uphill && SurchargesPartSegmentSourceObject.SurchargesTO.UphillElevationLeft != null)
                {
                    EditStartPointZ = SurchargesPartSegmentSourceObject.SurchargesTO.UphillElevationLeft.Value.Value;
                }
                else
                {
                    EditStartPointZ = SurchargesPartSegmentSourceObject.SurchargesTO.DownhillElevationLeft.Value.Value;
                }
            }
            else
            {
                if (this.uphill && SurchargesPartSegmentSourceObject.SurchargesTO.UphillElevationRight != null)
                {
                    EditStartPointZ = SurchargesPartSegmentSourceObject.SurchargesTO.UphillElevationRight.Value.Value;
                }
                else
                {
                    EditStartPointZ = SurchargesPartSegmentSourceObject.SurchargesTO.DownhillElevationRight.Value.Value;
                }
            }

            // Dragging is bounded by the Z range of the design section owning this surcharge's
            // stage; the stage is looked up twice, once for each bound.
            EditMinZ = ServiceLocator.SurchargesService.GetStageBySurchargesId(
                SurchargesPartSegmentSourceObject.SurchargesTO.Id).Parent.ZMin.Value.Value;
            EditMaxZ = ServiceLocator.SurchargesService.GetStageBySurchargesId(
                SurchargesPartSegmentSourceObject.SurchargesTO.Id).Parent.ZMax.Value.Value;

            SurchargesPartSegmentSourceObject.Handle.SetDragBrush();

            return true;
        }
       
        /// <summary>
        /// Converts the mouse Y to Z, snaps it, clamps it to the section's Z range, stores it in
        /// the field for this part's side and slope, moves the handle, and redraws.
        /// </summary>
        public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
        {
            double newY = e.GetPosition(EditCanvas).Y;
           
            double newZ = GeometryInfo.YStoZP(newY);
            
           
            // Snapping is skipped only when Control is the sole modifier held; Ctrl+Shift still
            // snaps.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                newZ = GeometryInfo.SnapZ(newZ);
            }

           
            EditNewZ = newZ;
            
            // Example: with ZMin -20 and ZMax 0, a pointer at Z 3 gives 0, and one at -25 gives
            // -20.
            if (EditNewZ > EditMaxZ) EditNewZ = EditMaxZ;
            else if (EditNewZ < EditMinZ) EditNewZ = EditMinZ;

           
            // When uphill, the uphill field is written even if it was null at drag start; from
            // then on CreateEditHandler and StartDragInit would read the uphill value.
            if (left)
            {
                if (uphill)
                {
                    SurchargesPartSegmentSourceObject.SurchargesTO.UphillElevationLeft = new PhysicalLength(EditNewZ);
                }
                else
                {
                   
                    SurchargesPartSegmentSourceObject.SurchargesTO.DownhillElevationLeft = new PhysicalLength(EditNewZ);
                }
            }
            else
            {
               
                if (uphill)
                {
                    SurchargesPartSegmentSourceObject.SurchargesTO.UphillElevationRight = new PhysicalLength(EditNewZ);
                }
                else
                {
                  
                    SurchargesPartSegmentSourceObject.SurchargesTO.DownhillElevationRight = new PhysicalLength(EditNewZ);
                }
            }

          
            // Both references are updated; when the handle was made by CreateEditHandler, they
            // point to the same handle.
            SurchargesPartSegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;
            SegmentHandle.CenterP.Z.Value = EditNewZ;

            // Redraws the edit figure and handle live on every drag-over event.
            Recalculate();

            return true;
        }
       
        /// <summary>
        /// Commits the edited transfer object by registering a ModifySurchargesTOAction with the
        /// command manager. The stage is looked up from this object's SurchargesTO id, while the
        /// action takes the drag source's transfer object.
        /// </summary>
        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {
           
            Stage stage = ServiceLocator.SurchargesService.GetStageBySurchargesId(SurchargesTO.Id);

           
            ParatiePlus.Command.CommandManager.RegisterActionRequest(
                new ModifySurchargesTOAction(SurchargesPartSegmentSourceObject.SurchargesTO, stage));

           
            return true;
        }
       
        /// <summary>
        /// Runs after the drag ends to restore the handle's normal brush and redraw.
        /// </summary>
        public bool SegmentHandle_DragAndDropFinished()
        {
          
            SurchargesPartSegmentSourceObject.Handle.SetNormalBrush();

           
            Recalculate();
            
            return true;
        }
        #endregion
    }

    /// <summary>
    /// Drag payload pairing the transfer object being edited with the handle that moves; it is
    /// passed to DragAndDrop.Init and read back in StartDragInit.
    /// </summary>
    public class SurchargesPartSegmentSourceObject
    {
        public SurchargesPartSegmentSourceObject(SurchargesTO surchargesTO, SurchargesPartSegmentHandle handle)
        {
            SurchargesTO = surchargesTO;
            Handle = handle;
        }

        public SurchargesTO SurchargesTO { get; set; }
        public SurchargesPartSegmentHandle Handle { get; set; }
    }
}
