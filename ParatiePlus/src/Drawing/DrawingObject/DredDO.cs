/*
 * Draws and edits the excavation level Zred of one wall in one stage. The constructor builds five
 * private canvases and attaches them to the external ones. It binds the view figure to the model,
 * and binds the edit figure, the extra-info figure and the single vertical handle to a DredTO
 * copy. Recalculate shows either the view or the edit canvas, depending on the view figure's
 * Selected flag. A drag runs through four callbacks in order: StartDragInit fixes the range,
 * DragOver snaps, clamps and writes into the copy, Drop sends an analysis-property edit, and
 * DragAndDropFinished restores the brush and redraws.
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
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using CommandManager = ParatiePlus.Command.CommandManager;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Drawing object for the excavation level of one wall in one stage. The view figure is bound
    /// to the model, while the edit figure, the extra-info figure and the handle are bound to a
    /// transfer-object copy.
    /// </summary>
    public class DredDO : Canvas
    {
        private GeometryInfo GeometryInfo;
        /// <summary>
        /// Holds the external view canvas. Its Parent is cast to Canvas and used as the drag-over
        /// target, so the external view canvas should already sit inside a Canvas when this object
        /// is built.
        /// </summary>
        private Canvas Canvas;

            private Dred Dred;
        /// <summary>
        /// Stage.Parent supplies the walls, the analysis property and the Z limits used by the
        /// handle, the drag range and the drop.
        /// </summary>
        public Stage Stage;
            /// <summary>
            /// The edit figure, the extra-info figure, the handle and the drag payload all share
            /// this copy, and DragOver writes Zred into it.
            /// </summary>
            private DredTO DredTO;

            private DredFigure ViewDredFigure;
            private DredFigure EditDredFigure;
            private DredExtraInfoFigure ExtraInfoDredFigure;

            private AnalysisPropertyStageDependentData AnalysisDependentData;

        public Canvas ViewCanvas;
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;
        private Canvas ExtraInfoCanvas;

        private DredSegmentHandle SegmentHandle;
        private DredSegmentSourceObject DredSegmentSourceObject;

            /// <summary>
            /// Holds the clamped level of the latest drag step and is rewritten on every DragOver.
            /// </summary>
            private double EditNewZ;
            /// <summary>
            /// EditMinZ and EditMaxZ are fixed once per drag in StartDragInit and read by every
            /// DragOver.
            /// </summary>
            private double EditMinZ;
            private double EditMaxZ;
            private double EditStartMouseZ;
            private double EditStartPointZ;
        public DredDO(GeometryInfo geometryInfo,
                      Canvas externalViewCanvas, 
                      Canvas externalSensitiveCanvas, 
                      Canvas externalEditCanvas,
                      Canvas externalOverlayedInfoCanvas,
                      Canvas externalExtraInfoCanvas,
                      Dred dred, 
                      AnalysisPropertyStageDependentData analysisDependentData,
                      Stage stage,
                      bool active)
        {
            this.GeometryInfo = geometryInfo;
            this.Canvas = externalViewCanvas;

            this.AnalysisDependentData = analysisDependentData;
            this.Dred = dred; 
            this.Stage = stage;

            // The canvases are created before the figures and the handle, because those draw onto
            // them.
            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();
            ExtraInfoCanvas = new Canvas();

            // The copy is taken once here from the model's current level.
            DredTO = DredTO.CreateTO(this.Dred);

            ViewDredFigure = new DredFigure(this.GeometryInfo, 
                                            this.ViewCanvas, 
                                            this.SensitiveCanvas, 
                                            this, 
                                            this.Dred, 
                                            this.Stage,
                                            active);
            // The edit figure gets EditCanvas as both its drawing and its sensitive canvas, so its
            // hit areas are shown and hidden together with the edit drawing.
            EditDredFigure = new DredFigure(this.GeometryInfo,
                                            this.EditCanvas, 
                                            this.EditCanvas, 
                                            this, 
                                            this.DredTO,
                                            this.Stage,
                                            active);

            // Bound to the copy, so the extra info follows the level while it is dragged.
            ExtraInfoDredFigure = new DredExtraInfoFigure(this.GeometryInfo,
                                                          this.ExtraInfoCanvas,
                                                          this,
                                                          this.DredTO);


            // Must come after the canvases above exist, because the handle draws on EditCanvas and
            // OverlayedInfoCanvas.
            CreateEditHandler(this.GeometryInfo, this.EditCanvas, this.OverlayedInfoCanvas, this.DredTO);

            // Attaching the inner canvases to the external ones makes them part of the shared
            // layers.
            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            externalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);
        }
        /// <summary>
        /// A handle is created only when the level has a value. If the wall on the level's side is
        /// missing or disabled, the point keeps its default value.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, DredTO DredTO)
        {
            if (DredTO is not null)
            {
                if (DredTO.Zred is not null)
                {
                    if (DredTO.Zred.Value.HasValue)
                    {
                        Cursor cursor = Cursors.SizeNS;

                        PointXZ p = new PointXZ();

                        // X comes from the wall on the level's own side. A placement that is
                        // neither LEFT nor RIGHT leaves the default point.
                        if (DredTO.Wall.WallPlacement == WallPlacementEnum.LEFT)
                        {
                            if ((Stage.Parent.WallLeft is not null) && (Stage.Parent.WallLeft.IsEnabled == true))
                            {
                                p = new PointXZ(Stage.Parent.WallLeft.X.Value.Value, DredTO.Zred.Value.Value);
                            }
                        }

                        if (DredTO.Wall.WallPlacement == WallPlacementEnum.RIGHT)
                        {
                            if ((Stage.Parent.WallRight is not null) && (Stage.Parent.WallRight.IsEnabled == true))
                            {
                                p = new PointXZ(Stage.Parent.WallRight.X.Value.Value, DredTO.Zred.Value.Value);
                            }
                        }

                        // The handle takes the stage-dependent data so it can refer to this stage.
                        SegmentHandle = new DredSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, p, 10.0, 8.0, DredTO, Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData, Stage); 

                        // The drag is hooked on the parent of the view canvas, so drag-over
                        // positions keep arriving after the pointer leaves the handle.
                        DragAndDrop dragAndDrop1 = new DragAndDrop();
                        dragAndDrop1.Init(new DredSegmentSourceObject(DredTO, SegmentHandle), SegmentHandle.Shape,
                                            (Canvas.Parent as Canvas), SegmentHandle_StartDragInit, SegmentHandle_DragOver, SegmentHandle_Drop, SegmentHandle_DragAndDropFinished, cursor);
                    }
                }
            }
        }
        /// <summary>
        /// Extra info is redrawn in both modes. The sensitive canvas is hidden while editing, so
        /// clicks reach the handle.
        /// </summary>
        public void Recalculate()
        {
            // Redrawn before the branch, so the extra info updates in both view and edit mode.
            this.ExtraInfoDredFigure.Recalculate();

            if (ViewDredFigure.Selected is false)
            {
                // Copies the view figure's selection to the edit figure, so the two stay in step.
                this.ViewDredFigure.Selected = false;
                this.EditDredFigure.Selected = false;

                this.ViewCanvas.Visibility = Visibility.Visible;
                this.SensitiveCanvas.Visibility = Visibility.Visible;
                this.EditCanvas.Visibility = Visibility.Hidden;

                if (ViewDredFigure is not null)
                {
                    ViewDredFigure.Recalculate();
                }
            }
            else
            {
                // Forces both figures to selected, so the edit figure matches the view figure.
                this.ViewDredFigure.Selected = true;
                this.EditDredFigure.Selected = true;

                this.ViewCanvas.Visibility = Visibility.Hidden;
                this.SensitiveCanvas.Visibility = Visibility.Hidden;
                this.EditCanvas.Visibility = Visibility.Visible;

                if (EditDredFigure is not null)
                {
                    EditDredFigure.Recalculate();
                }

                // The handle exists only when the level had a value at construction.
                if (SegmentHandle is not null)
                    SegmentHandle.Recalculate();
            }
        }
        /// <summary>
        /// Both branches can run, so ExtraInfoDredFigure.Destroy may be called twice. Removing a
        /// child that is not present leaves the collection unchanged.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas, Canvas extraInfoCanvas)
        {
            // Only the sensitive and extra-info canvases are removed from the external canvases
            // passed in here. The other inner canvases stay attached.
            if (ViewDredFigure is not null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);  
                extraInfoCanvas.Children.Remove(ExtraInfoCanvas);

                ViewDredFigure.Destroy();
                ExtraInfoDredFigure.Destroy();  
            }

            if (EditDredFigure is not null)
            {
                extraInfoCanvas.Children.Remove(ExtraInfoCanvas);

                EditDredFigure.Destroy();
                ExtraInfoDredFigure.Destroy();  
            }

            // The handle is destroyed after the figures.
            if (SegmentHandle is not null)
                SegmentHandle.Destroy();
        }

        public bool SegmentHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            this.DredSegmentSourceObject = dragSourceObject as DredSegmentSourceObject;

            // The pointer Y is measured on EditCanvas and converted to a physical Z.
            this.EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(this.EditCanvas).Y);
            // Drags start only from the handle, and the handle exists only when Zred had a value,
            // so this read expects a value.
            this.EditStartPointZ = this.DredSegmentSourceObject.DredTO.Zred.Value.Value;

            (PhysicalLength, PhysicalLength) minMaxZ = new(Stage.Parent.ZMin, Stage.Parent.ZMax);
            // The range is the parent's full Z span, and no other level bounds it. For example,
            // with parent limits -20 and 2, the level moves within [-20, 2].
            this.EditMinZ = minMaxZ.Item1.Value.Value; 
            this.EditMaxZ = minMaxZ.Item2.Value.Value;

            // The drag brush stays on until DragAndDropFinished resets it.
            this.DredSegmentSourceObject.Handle.SetDragBrush();
            return true;
        }

        /// <summary>
        /// Holding Ctrl alone skips grid snapping. The value is clamped after snapping, so the
        /// level never leaves the range.
        /// </summary>
        public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
        {
            // Same conversion as at drag start, so the handle Z tracks the pointer.
            double yP = e.GetPosition(this.EditCanvas).Y;
            double newZ = GeometryInfo.YStoZP(yP);

            // For example, with snapping on, a pointer at -3.37 moves to the nearest grid Z before
            // clamping.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                newZ = GeometryInfo.SnapZ(newZ);
            }
            this.EditNewZ = newZ;

            // For example, a pointer at Z 5 with EditMaxZ 2 gives 2.
            if (this.EditNewZ > this.EditMaxZ)
                this.EditNewZ = this.EditMaxZ;
            else if (EditNewZ < this.EditMinZ)
                this.EditNewZ = this.EditMinZ;

            // Only the copy changes during the drag. The model changes when Drop registers the
            // action.
            this.DredSegmentSourceObject.DredTO.Zred = new PhysicalLength(this.EditNewZ);

            // The payload's handle is SegmentHandle itself, so both lines move the same handle.
            this.DredSegmentSourceObject.Handle.CenterP.Z.Value = this.EditNewZ;
            this.SegmentHandle.CenterP.Z.Value = this.EditNewZ;

            // Redraws on every mouse step, so the figure and the extra info follow the pointer.
            this.Recalculate();
            return true;
        }

        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {

            // The edit works on a copy of the whole analysis property. Only this stage's level on
            // the wall's side is replaced, and the result is sent as one undoable action.
            var analysisPropertyTO = AnalysisPropertyTO.CreateTO(this.Stage.Parent.AnalysisProperty);

            // The side is read from the model's Dred wall, while the new level comes from the
            // copy.
            if (this.Dred.Wall.WallPlacement == WallPlacementEnum.LEFT)
            {
                // Data is indexed by this stage. CreateMO turns the edited copy back into a model
                // object that replaces the stored level.
                analysisPropertyTO.StageAnalysisPropertyDependentDataTO.Data[this.Stage].DredLeft = DredTO.CreateMO(this.DredSegmentSourceObject.DredTO);
            }
            else if (this.Dred.Wall.WallPlacement == WallPlacementEnum.RIGHT)
            {
                analysisPropertyTO.StageAnalysisPropertyDependentDataTO.Data[this.Stage].DredRight = DredTO.CreateMO(this.DredSegmentSourceObject.DredTO);
            }

            // A wall placement other than LEFT or RIGHT sends the copy unchanged.
            CommandManager.RegisterActionRequest(new ModifyAnalysisPropertyTOAction(analysisPropertyTO));

            return true;
        }

        /// <summary>
        /// Runs when the drag ends, with or without a drop, and restores the handle brush before
        /// redrawing.
        /// </summary>
        public bool SegmentHandle_DragAndDropFinished()
        {
            this.DredSegmentSourceObject.Handle.SetNormalBrush();

            this.Recalculate();

            return true;
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(DredDO));
    }

    /// <summary>
    /// Drag payload for the level handle. It carries the copy and the handle, and needs no index
    /// because each DredDO creates at most one handle.
    /// </summary>
    public class DredSegmentSourceObject
    {
        public DredSegmentSourceObject(DredTO dredTO, DredSegmentHandle handle)
        {
            DredTO = dredTO;
            Handle = handle;
        }

        public DredTO DredTO { get; set; }
        public DredSegmentHandle Handle { get; set; }
    }

}
