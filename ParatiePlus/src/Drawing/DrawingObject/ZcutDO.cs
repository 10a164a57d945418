/*
 * Draws one stage's Zcut as a horizontal cut level and lets the user drag it vertically to a new
 * Z. Five inner canvases are made and hung on external layers: view and sensitive show the stored
 * Zcut, and edit shows an editable transfer copy of it. Recalculate swaps between these by
 * selection state. A drag is handled by four callbacks run in order: start fixes the allowed Z
 * range from the nearest active Zcuts in neighbouring stages, drag-over moves only the copy, drop
 * submits it as a command, and finish restores the handle.
 */
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Windows;
using System.Windows.Controls;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Represent the 3 view of the zcut (view, sensitive and edit) -> it is the part that is inserted into the canvas
    /// </summary>
    public class ZcutDO : System.Windows.Controls.Canvas
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ZcutDO));

        /// <summary>
        /// Converts between screen Y and model Z (YStoZP) and snaps Z values; shared with every
        /// figure and the handle.
        /// </summary>
        private GeometryInfo GeometryInfo;

        /// <summary>
        /// The external view canvas; its Parent, cast to Canvas, becomes the drop target of the
        /// drag.
        /// </summary>
        private Canvas Canvas;

        /// <summary>
        /// The stored model Zcut of this stage, taken from analysisDependentData; the view figure
        /// draws it and drags never change it directly.
        /// </summary>
        private Zcut Zcut;

        public Stage Stage;

        /// <summary>
        /// Editable copy of Zcut; drag-over writes the new quota here, and only a drop turns it
        /// back into a model object.
        /// </summary>
        private ZcutTO ZcutTO;

        /// <summary>
        /// This is the figure used when not in edit mode
        /// </summary>
        private ZcutFigure ViewZcutFigure;

        /// <summary>
        /// This is the figure used when in edit mode
        /// </summary>
        private ZcutFigure EditZcutFigure;

        /// <summary>
        /// Draws extra info from ZcutTO on ExtraInfoCanvas and is recalculated on every
        /// Recalculate, whichever mode is shown.
        /// </summary>
        private ZcutExtraInfoFigure ExtraInfoZcutFigure;

        private AnalysisPropertyStageDependentData AnalysisDependentData;

        /// <summary>
        /// This canvas is overlayed with respect to the other canvases: it contains all the graphical element which are not interactive
        /// </summary>
        private Canvas ViewCanvas;

        /// <summary>
        /// This canvas is used to capture clicks
        /// </summary>
        private Canvas SensitiveCanvas;

        /// <summary>
        /// This canvas is overlayed with respect to the sensitive, but below the overlayedinfo: it contains the graphical elements used to edit the zcut
        /// </summary>
        private Canvas EditCanvas;

        /// <summary>
        /// This canvas is overlayed with respect to the edit and the sensitive: it contains the informations which are shown on top of all the other canvas
        /// </summary>
        private Canvas OverlayedInfoCanvas;

        private Canvas ExtraInfoCanvas;

        /// <summary>
        /// This is the shape which enables the user to move a line
        /// </summary>
        private ZcutSegmentHandle SegmentHandle;

        /// <summary>
        /// This field is set when i drag a handle
        /// </summary>
        private ZcutSegmentSourceObject ZcutSegmentSourceObject;

        /// <summary>
        /// During the drag and drop this is the data: it must be in relative coordinates
        /// </summary>
        private double EditNewZ;

        /// <summary>
        /// Lower bound for EditNewZ, set in SegmentHandle_StartDragInit from the last earlier
        /// stage's active Zcut, or the structure's ZMin if there is none.
        /// </summary>
        private double EditMinZ;

        /// <summary>
        /// Upper bound for EditNewZ, set from the next later stage's active Zcut, or the
        /// structure's ZMax if there is none.
        /// </summary>
        private double EditMaxZ;

        #region QuotaVariables
        /// <summary>
        /// In absolute coordinates
        /// </summary>
        private double EditStartMouseZ;

        /// <summary>
        /// In absolute
        /// </summary>
        private double EditStartPointZ;
        #endregion

        /// <summary>
        /// The order matters: ZcutTO must exist before the edit figure, extra info figure and
        /// handle are built on it, and the inner canvases are attached only after their figures are
        /// set up.
        /// </summary>
        public ZcutDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, AnalysisPropertyStageDependentData analysisDependentData, Stage stage, bool active)
        {
            this.GeometryInfo = geometryInfo;
            this.Canvas = externalViewCanvas;
            this.AnalysisDependentData = analysisDependentData;
            this.Zcut = analysisDependentData.Zcut;
            this.Stage = stage;

            ViewCanvas = new Canvas();            
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();
            ExtraInfoCanvas = new Canvas();

            ZcutTO = ZcutTO.CreateTO(this.Zcut);
                                        
            ViewZcutFigure = new ZcutFigure(this.GeometryInfo, this.ViewCanvas, this.SensitiveCanvas, this, Zcut, this.Stage, active);
            // The edit figure gets EditCanvas for both its drawing and sensitive canvas, so in
            // edit mode clicks land on the same layer as the drawing.
            EditZcutFigure = new ZcutFigure(this.GeometryInfo, this.EditCanvas, this.EditCanvas, this, ZcutTO, this.Stage, active);
            ExtraInfoZcutFigure = new ZcutExtraInfoFigure(this.GeometryInfo, this.ExtraInfoCanvas, this, ZcutTO);
            // A handle is made only when the copy has a quota with a value; otherwise
            // SegmentHandle stays null and the Zcut cannot be dragged.
            CreateEditHandler(this.GeometryInfo, this.EditCanvas, this.OverlayedInfoCanvas, ZcutTO);

            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            externalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);
        }

        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, ZcutTO zcutTO)
        {
            if (zcutTO != null && zcutTO.Quota != null)
            {
                if (zcutTO.Quota.Value.HasValue == true)
                {
                    System.Windows.Input.Cursor resize = System.Windows.Input.Cursors.SizeNS;

                    // The handle sits at the horizontal middle of the structure at the quota's Z,
                    // e.g. XMin 0 and XMax 20 give X = 10.
                    PointXZ point = new PointXZ(Stage.Parent.XMin.Value.Value + (Stage.Parent.XMax.Value.Value - Stage.Parent.XMin.Value.Value) / 2, zcutTO.Quota.Value.Value);
                    SegmentHandle = new ZcutSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, point, 10, 8, ZcutTO, Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData, this.Stage);
                    DragAndDrop newDragAndDrop = new DragAndDrop();
                    
                    // The source object pairs ZcutTO with SegmentHandle, so during a drag
                    // ZcutSegmentSourceObject.Handle and SegmentHandle are the same handle.
                    newDragAndDrop.Init(new ZcutSegmentSourceObject(zcutTO, SegmentHandle),
                        SegmentHandle.Shape,
                        this.Canvas.Parent as System.Windows.Controls.Canvas,
                        this.SegmentHandle_StartDragInit,
                        this.SegmentHandle_DragOver,
                        this.SegmentHandle_Drop,
                        this.SegmentHandle_DragAndDropFinished,
                        resize
                    );
                }
            }
        }

        /// <summary>
        /// The mode is read from ViewZcutFigure.Selected, and both figures are set to that value so
        /// they stay in step.
        /// </summary>
        public void Recalculate()
        {
            ExtraInfoZcutFigure.Recalculate();

            if (ViewZcutFigure.Selected == false)
            {
                ViewZcutFigure.Selected = false;
                EditZcutFigure.Selected = false;

                // Not selected: the view and sensitive layers show the stored Zcut and take
                // clicks, and the edit layer is hidden.
                ViewCanvas.Visibility = Visibility.Visible;
                SensitiveCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Hidden;
                if(ViewZcutFigure !=null)
                {
                    ViewZcutFigure.Recalculate();
                }
            }
            else
            {
                ViewZcutFigure.Selected = true;
                EditZcutFigure.Selected = true;

                // Selected: the sensitive layer is hidden so it no longer takes clicks, and the
                // edit figure and handle are redrawn from ZcutTO.
                ViewCanvas.Visibility = Visibility.Hidden;
                SensitiveCanvas.Visibility = Visibility.Hidden;
                EditCanvas.Visibility = Visibility.Visible;
                if (EditZcutFigure != null)
                {
                    EditZcutFigure.Recalculate();
                }
                if (SegmentHandle != null)
                {
                    SegmentHandle.Recalculate();
                }
            }
        }

        /// <summary>
        /// Detaches SensitiveCanvas and ExtraInfoCanvas from the given parents and destroys the
        /// figures and the handle.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas, Canvas extraInfoCanvas)
        {
            if (ViewZcutFigure != null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                extraInfoCanvas.Children.Remove(ExtraInfoCanvas);
                ViewZcutFigure.Destroy();
                ExtraInfoZcutFigure.Destroy();
            }

            if (EditZcutFigure != null)
            {
                extraInfoCanvas.Children.Remove(ExtraInfoCanvas);
                EditZcutFigure.Destroy();
                ExtraInfoZcutFigure.Destroy();
            }

            if (SegmentHandle != null)
            {
                SegmentHandle.Destroy();
            }
        }

        /// <summary>
        /// Called when the quota segment is dragged. The purpose of this functione is to calculate the limits between which the segment can be moved
        /// </summary>
        public bool SegmentHandle_StartDragInit(object dragSourceObject, System.Windows.Input.MouseEventArgs e)
        {
            ZcutSegmentSourceObject = dragSourceObject as ZcutSegmentSourceObject;
            // The mouse Y on EditCanvas is converted to model Z with YStoZP.
            this.EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);

            this.EditStartPointZ = (this.ZcutSegmentSourceObject.ZcutTO.Quota.Value.Value);

            Tuple<PhysicalLength, PhysicalLength> structMinMax = new Tuple<PhysicalLength, PhysicalLength>(Stage.Parent.ZMin, Stage.Parent.ZMax);
            Tuple<bool, double> lastMinZcutQuote = FindLastZcutQuote();
            Tuple<bool, double> nextMaxZcutQuote = FindNextZcutQuote();

            // The range is bounded by the nearest active Zcut quotas in other stages, e.g. an
            // earlier stage at 2 and a later one at 8 give EditMinZ 2 and EditMaxZ 8, and the
            // structure limits fill in where no such stage exists.
            if (nextMaxZcutQuote.Item1)
            {
                EditMaxZ = nextMaxZcutQuote.Item2;
            }
            else
            {
                EditMaxZ = structMinMax.Item2.Value.Value;
            }

            if (lastMinZcutQuote.Item1)
            {
                EditMinZ = lastMinZcutQuote.Item2;
            }
            else
            {
                EditMinZ = structMinMax.Item1.Value.Value;
            }

            // Returning true lets the drag go ahead; the handle shows its drag brush until
            // SegmentHandle_DragAndDropFinished.
            this.ZcutSegmentSourceObject.Handle.SetDragBrush();
            return true;
        }

        public bool SegmentHandle_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            double mousey = e.GetPosition(this.EditCanvas).Y;
            double mouseZ = GeometryInfo.YStoZP(mousey);
           
            // Snapping is skipped only when Control alone is held; with no modifier, or with any
            // other mix such as Control+Shift, the Z is snapped.
            if (System.Windows.Input.Keyboard.Modifiers != System.Windows.Input.ModifierKeys.Control)
            {
                mouseZ = GeometryInfo.SnapZ(mouseZ);
            }
          
            #region continuosVariation
            this.EditNewZ = mouseZ;
            #endregion

            // Clamps to the range fixed at drag start, e.g. with range [2, 8] a mouse Z of 9.3
            // gives 8 and one of 1 gives 2.
            if (this.EditNewZ > this.EditMaxZ)
            {
                this.EditNewZ = this.EditMaxZ;
            }
            else
            {
                if (this.EditNewZ < this.EditMinZ)
                {
                    this.EditNewZ = this.EditMinZ;
                }
            }

            // Only the transfer copy and the handle's centre move here; the stored model Zcut
            // keeps its value until the drop.
            ZcutSegmentSourceObject.ZcutTO.Quota = new PhysicalLength(EditNewZ);
            ZcutSegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;
            SegmentHandle.CenterP.Z.Value = EditNewZ;
            // Redraws the edit layer so the line follows the mouse.
            this.Recalculate();
            return true;
        }

        public bool SegmentHandle_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // The whole analysis property is copied, this stage's Zcut is replaced with a model
            // object built from the edited copy, and the change is applied by registering a
            // ModifyAnalysisPropertyTOAction with CommandManager instead of writing the model
            // here.
            AnalysisPropertyTO analysisPropertyTO = AnalysisPropertyTO.CreateTO(this.Stage.Parent.AnalysisProperty);
            analysisPropertyTO.StageAnalysisPropertyDependentDataTO.Data[Stage].Zcut = ZcutTO.CreateMO(ZcutSegmentSourceObject.ZcutTO);
           
            ModifyAnalysisPropertyTOAction modifyDesignSectionTOAction = new ModifyAnalysisPropertyTOAction(analysisPropertyTO);
            CommandManager.RegisterActionRequest(modifyDesignSectionTOAction);
            return true;
        }

        public bool SegmentHandle_DragAndDropFinished()
        {
            // Runs after the drop and restores the handle's normal brush before redrawing.
            ZcutSegmentSourceObject.Handle.SetNormalBrush();
            this.Recalculate();
            return true;
        }

        /// <summary>
        /// Returns (true, quota) for the first stage after the current one whose Zcut is non-null,
        /// active and has a quota value, else (false, 0); the current stage being last gives
        /// (false, 0) right away.
        /// </summary>
        private Tuple<bool, double> FindNextZcutQuote()
        {
            Tuple<bool, double> previousArmatureQuote = new Tuple<bool, double>(false, 0);
            var structuralAnalysisPropertyDependentData = Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData;

            int currentStageIndex = Stage.Parent.StageList.IndexOf(Stage);
            if (currentStageIndex + 1 < Stage.Parent.StageList.Count)
            {
                int i = 0;
                bool found = false;
                double foundQuote = 0;
                foreach (Stage s in Stage.Parent.StageList)
                {
                    // Skips the current stage and every stage before it.
                    if (i < currentStageIndex + 1)
                    {
                        i++;
                        continue;
                    }
                    else
                    {
                        if (i == Stage.Parent.StageList.Count)
                        {
                            break;
                        }
                        if (Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[s].Zcut != null)
                        {
                            if (Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[s].Zcut.Active && Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[s].Zcut.Quota != null)
                            {
                                if (Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[s].Zcut.Quota.Value.HasValue)
                                {
                                    found = true;
                                    foundQuote = Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[s].Zcut.Quota.Value.Value;
                                    // Stops at the first match, so the nearest later stage wins.
                                    break;
                                }
                            }
                        }
                    }

                    i++;
                }
                if (found)
                {
                    previousArmatureQuote = new Tuple<bool, double>(true, foundQuote);
                }
            }
            return previousArmatureQuote;
        }

        /// <summary>
        /// Returns (true, quota) for the nearest earlier stage whose Zcut is non-null, active and
        /// has a quota value, else (false, 0); the first stage gets (false, 0).
        /// </summary>
        private Tuple<bool, double> FindLastZcutQuote()
        {
            var structuralAnalysisPropertyDependentData = Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData;

            Tuple<bool, double> previousArmatureQuote = new Tuple<bool, double>(false, 0);

            int currentStageIndex = Stage.Parent.StageList.IndexOf(Stage);
            if (currentStageIndex - 1 >= 0)
            {
                int i = 0;
                bool found = false;
                double foundQuote = 0;
                foreach (Stage s in Stage.Parent.StageList)
                {
                    // Only stages before the current one are scanned.
                    if (i == currentStageIndex)
                    {
                        break;
                    }
                    if (Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[s].Zcut != null)
                    {
                        if (Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[s].Zcut.Active && Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[s].Zcut.Quota != null)
                        {
                            if (Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[s].Zcut.Quota.Value.HasValue)
                            {
                                // There is no break, so later matches overwrite earlier ones, e.g.
                                // stage 0 at quota 3 (active), stage 1 inactive and stage 2
                                // current give 3.
                                found = true;
                                foundQuote = Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[s].Zcut.Quota.Value.Value;
                            }
                        }
                    }

                    i++;
                }
                if (found)
                {
                    previousArmatureQuote = new Tuple<bool, double>(true, foundQuote);
                }
            }

            return previousArmatureQuote;
        }
    }
}
