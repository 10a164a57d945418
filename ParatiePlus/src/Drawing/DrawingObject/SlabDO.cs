/*
 * Draws one slab in the section view and lets the user drag it up and down. The constructor builds
 * five private sub-canvases and hangs them on the caller's layers. It draws the slab twice: a view
 * figure from the model Slab, and an edit figure from a SlabTO built from it, which drags change.
 * Recalculate shows one of the two, chosen by the view figure's selection state. A drag runs
 * SegmentHandle_StartDragInit, then SegmentHandle_DragOver on each move, then SegmentHandle_Drop
 * and SegmentHandle_DragAndDropFinished; these share the bounds and source object set at the
 * start, and the drop submits the edited SlabTO as a ModifySlabTOAction.
 */
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using static ParatiePlus.Util.ServiceLocator;
using ParatiePlusModel.Model.PhysicalQuantities;
using CommandManager = ParatiePlus.Command.CommandManager;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// The instance is passed as the owner to each figure, but the drawing itself lives in the five
    /// sub-canvases rather than in this Canvas.
    /// </summary>
    public class SlabDO : Canvas
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlabDO));

        private GeometryInfo GeometryInfo;

        /// <summary>
        /// The external view canvas, kept so that its parent can serve as the drag-and-drop area in
        /// CreateEditHandler.
        /// </summary>
        private Canvas Canvas;

        private Slab Slab;

        public double HeightFigure;

        /// <summary>
        /// Transfer object built from Slab by SlabTO.CreateTO; the edit figure and the segment
        /// handle draw from it, and drags write its Z.
        /// </summary>
        private SlabTO SlabTO;
        private SlabFigure ViewSlabFigure;
        private SlabFigure EditSlabFigure;
        private SlabExtraInfoFigure ExtraSlabFigure;
        private Canvas ViewCanvas;
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;
        private Canvas ExtraInfoCanvas;

        /// <summary>
        /// Drag state written by SegmentHandle_StartDragInit and read by the later drag callbacks,
        /// so that method must run first in each drag.
        /// </summary>
        private SlabSegmentHandle SegmentHandle;
        private SlabSegmentSourceObject SlabSegmentSourceObject;
        private double EditNewZ;
        private double EditMinZ;
        private double EditMaxZ;
        private double EditStartMouseZ;
        private double EditStartPointZ;

        public SlabDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas,
            Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas,
            Slab slab, bool active)
        {
            GeometryInfo = geometryInfo;
            Canvas = externalViewCanvas;
            Slab = slab;
            HeightFigure = 3.00;

            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();
            ExtraInfoCanvas = new Canvas();

            // Because the edit side draws this transfer object, a drag moves the edit copy while
            // the view figure keeps drawing the model Slab.
            SlabTO = SlabTO.CreateTO(Slab);

            // When not active, ExtraSlabFigure stays null and both slab figures receive null for
            // it.
            if (active)
            {
                ExtraSlabFigure = new SlabExtraInfoFigure(GeometryInfo, ExtraInfoCanvas, this, Slab);
            }

            ViewSlabFigure = new SlabFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, Slab, active, ExtraSlabFigure);
            // The edit canvas serves as both the drawing and the sensitive canvas of the edit
            // figure.
            EditSlabFigure = new SlabFigure(GeometryInfo, EditCanvas, EditCanvas, this, SlabTO, active, ExtraSlabFigure);
            // The handle goes on the edit canvas, so it shows only while that canvas is visible,
            // that is, while the slab is selected.
            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, SlabTO);

            // Each sub-canvas becomes a child of the matching caller layer, so this slab's drawing
            // stacks with other objects layer by layer.
            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            externalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

            ViewSlabFigure.CheckSelected();
            EditSlabFigure.CheckSelected();
        }

        /// <summary>
        /// No handle is made when the TO, its X or Z, or the value of its Length is null, and then
        /// the slab cannot be dragged. The handle sits at mid-span and at the slab's Z; for
        /// example, X 2 and Length 6 put the center at X 5.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, SlabTO slabTO)
        {
            if (slabTO != null && slabTO.X != null && slabTO.Z != null)
            {
                if (slabTO.Length.Value != null)
                {
                    Cursor cursor = Cursors.SizeNS;
                    PointXZ centerP = new(slabTO.X.Value.Value + slabTO.Length.Value.Value / 2, slabTO.Z.Value.Value);
                    SegmentHandle = new SlabSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, centerP, 10, 8, slabTO);
                    DragAndDrop segmentDragDrop = new();
                    // The source object travels with the drag and is recovered in
                    // SegmentHandle_StartDragInit, and the SizeNS cursor marks vertical movement.
                    segmentDragDrop.Init(new SlabSegmentSourceObject(slabTO, SegmentHandle), SegmentHandle.Shape,
                        (Canvas.Parent as Canvas), SegmentHandle_StartDragInit, SegmentHandle_DragOver, SegmentHandle_Drop,
                        SegmentHandle_DragAndDropFinished, cursor);
                }
            }
        }

        /// <summary>
        /// The extra-info figure is redrawn in both states. After that, exactly one of the view and
        /// edit canvases is made visible, chosen by the view figure's Selected flag, and only the
        /// visible figure is recalculated, plus the handle when editing.
        /// </summary>
        public void Recalculate()
        {
            if (ExtraSlabFigure != null)
            {
                ExtraSlabFigure.Recalculate();
            }

            if (!ViewSlabFigure.Selected)
            {
                ViewCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Hidden;
                if (ViewSlabFigure != null)
                {
                    ViewSlabFigure.Recalculate();
                }
            }
            else
            {
                ViewCanvas.Visibility = Visibility.Hidden;
                EditCanvas.Visibility = Visibility.Visible;
                if (EditSlabFigure != null)
                {
                    EditSlabFigure.Recalculate();
                }
                if (SegmentHandle != null)
                {
                    SegmentHandle.Recalculate();
                }
            }
        }

        /// <summary>
        /// Only the sensitive sub-canvas is removed, from the canvas passed in, and only when a
        /// view figure exists; each figure that exists is then destroyed.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas)
        {
            if (ViewSlabFigure != null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                ViewSlabFigure.Destroy();
            }
            if (EditSlabFigure != null)
            {
                EditSlabFigure.Destroy();
            }
            if (ExtraSlabFigure != null)
            {
                ExtraSlabFigure.Destroy();
            }
        }

        #region segment

        /// <summary>
        /// Fixes the allowed Z range for the drag, using the walls of the current stage's parent.
        /// Because EditStartPointZ equals the slab's Z, the delta arithmetic reduces to EditMinZ =
        /// the larger of the two walls' minimum Z and EditMaxZ = the smaller of their maximum Z.
        /// For example, a left wall from -10 to 0 and a right wall from -8 to 0 give the range -8
        /// to 0.
        /// </summary>
        public bool SegmentHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            SlabSegmentSourceObject = dragSourceObject as SlabSegmentSourceObject;
            EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            EditStartPointZ = SlabSegmentSourceObject.SlabTO.Z.Value.Value;
            Stage stage = ApplicationService.CurrentStage;
            (PhysicalLength wallLeftMinZ, PhysicalLength wallLeftMaxZ) = MainModelService.GetWallExtension(stage.Parent.WallLeft);
            (PhysicalLength wallRightMinZ, PhysicalLength wallRightMaxZ) = MainModelService.GetWallExtension(stage.Parent.WallRight);
            double extremeMinZ = Math.Min(wallLeftMaxZ.Value.Value, wallRightMaxZ.Value.Value);
            double extremeMaxZ = Math.Max(wallLeftMinZ.Value.Value, wallRightMinZ.Value.Value);
            double minDeltaZ = SlabSegmentSourceObject.SlabTO.Z.Value.Value - extremeMaxZ;
            double maxDeltaZ = SlabSegmentSourceObject.SlabTO.Z.Value.Value - extremeMinZ;
            EditMinZ = EditStartPointZ - minDeltaZ;
            EditMaxZ = EditStartPointZ - maxDeltaZ;
            SlabSegmentSourceObject.Handle.SetDragBrush();
            return true;
        }

        /// <summary>
        /// Turns the pointer's screen Y into a model Z and snaps it unless Control is the only
        /// modifier held. It then clamps the result to the range set at drag start; with a range of
        /// -8 to 0, a pointer at 1.5 gives 0.
        /// </summary>
        public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
        {
            double mousePY = e.GetPosition(EditCanvas).Y;
            double newZ = GeometryInfo.YStoZP(mousePY);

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

            // A new PhysicalLength replaces the TO's Z. The source's handle is the same
            // SegmentHandle made in CreateEditHandler, so its center follows, and Recalculate
            // redraws the edit figure and handle at the new depth.
            SlabSegmentSourceObject.SlabTO.Z = new PhysicalLength(EditNewZ);
            SlabSegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;

            SegmentHandle.CenterP.Z.Value = EditNewZ;
            Recalculate();
            return true;
        }

        /// <summary>
        /// Commits the drag: stage-dependent data is built from the edited TO, and the data and the
        /// TO go to the command manager together as one ModifySlabTOAction.
        /// </summary>
        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {
            StageSlabDependentDataTO stageData = StageSlabDependentDataTO.CreateTO(SlabSegmentSourceObject.SlabTO);
            CommandManager.RegisterActionRequest(new ModifySlabTOAction(SlabSegmentSourceObject.SlabTO, stageData));
            return true;
        }

        /// <summary>
        /// Puts the handle back to its normal brush and redraws once more after the drag ends.
        /// </summary>
        public bool SegmentHandle_DragAndDropFinished()
        {
            SlabSegmentSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }
        #endregion
    }

    /// <summary>
    /// Drag payload that pairs the edited transfer object with the handle being dragged; it is made
    /// in CreateEditHandler and cast back from the drag source in SegmentHandle_StartDragInit.
    /// </summary>
    public class SlabSegmentSourceObject
    {
        public SlabSegmentSourceObject(SlabTO slabTO, SlabSegmentHandle handle)
        {
            SlabTO = slabTO;
            Handle = handle;
        }

        public SlabTO SlabTO { get; set; }
        public SlabSegmentHandle Handle { get; set; }
    }
}
