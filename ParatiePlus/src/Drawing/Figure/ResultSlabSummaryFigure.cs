/*
 * Shows a slab's reaction results (axial force, two shears, two moments) in a draggable tooltip on
 * the drawing canvas, next to an outline polygon handed to the base figure. The constructor fills
 * the tooltip from the drawing object's result list. It also binds the figure to a per-slab
 * position record in an application-wide dictionary keyed by slab id, so the record outlives this
 * figure. The tooltip's mouse handlers drag it by writing new model coordinates into that record
 * and calling Recalculate. Recalculate places the tooltip at the stored position or, until the
 * first drag, beside the slab.
 */
#region

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.Service.Core.Impl;
using static ParatiePlusLocalization.ResultsDiagramRes;
using Environment = ParatiePlusModel.Model.Environment;

#endregion

namespace ParatiePlus.Drawing.Figure {
    public class ResultSlabSummaryFigure : BaseFigure {
        public UIElement ToolTipLeft;
        public double xLeft;
        public double yLeft;
        public double xRight;
        public double yRight;
        /// <summary>
        /// Same instance as this slab's dictionary entry, so a later figure for the same slab sees
        /// the Moved flag and position set here.
        /// </summary>
        private SlabResultSummaryViewInfo slabResultViewInfo;

        public ResultSlabSummaryDO DrawingObject;

        /// <summary>
        /// Grab point in model coordinates relative to the tooltip; null means no drag is in
        /// progress, and the move handler then ignores motion.
        /// </summary>
        private PointXZ mouseStartXZ;

        /// <summary>
        /// Z-index the tooltip had before a drag raised it, restored on mouse up.
        /// </summary>
        private int oldZIndex;

        public bool ToolTipLeft_Moved;

        // costruttore

        public ResultSlabSummaryFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas,
            ResultSlabSummaryDO drawingObject) {
            ModelObject = null;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            DrawingObject = drawingObject;
            var polygon = new Polygon();
            // Alpha 128 makes the stroke half-transparent red; the fill below has alpha 0 and is
            // fully transparent.
            StrokeBrush = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0));
            StrokeThicknessOriginal = 1;
            Brush = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
            // ResultList needs at least five entries: index 0 axial, 1 and 2 shears A and B, 3 and
            // 4 moments A and B, each a value paired with its unit label.
            ToolTipLeft = new ResultSlabSummaryToolTip();
            ((ResultSlabSummaryToolTip) ToolTipLeft).Title = TitleSlabReaction;
            ((ResultSlabSummaryToolTip) ToolTipLeft).SlabNameString = drawingObject.Slab.Name;
            ((ResultSlabSummaryToolTip) ToolTipLeft).SlabQuotaString = NumericUtils.PrintFormat(drawingObject.Slab.Z.Value.Value) + " " +
                                                UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
            ((ResultSlabSummaryToolTip) ToolTipLeft).AxialValueString = NumericUtils.PrintFormat(drawingObject.ResultList[0].Item1) + " " +
                                                 drawingObject.ResultList[0].Item2;
            ((ResultSlabSummaryToolTip) ToolTipLeft).ShearAValueString = NumericUtils.PrintFormat(drawingObject.ResultList[1].Item1) + " " +
                                                   drawingObject.ResultList[1].Item2;
            ((ResultSlabSummaryToolTip) ToolTipLeft).ShearBValueString = NumericUtils.PrintFormat(drawingObject.ResultList[2].Item1) + " " +
                                                   drawingObject.ResultList[2].Item2;
            ((ResultSlabSummaryToolTip) ToolTipLeft).MomentAValueString =
                NumericUtils.PrintFormat(drawingObject.ResultList[3].Item1) + " " + drawingObject.ResultList[3].Item2;
            ((ResultSlabSummaryToolTip) ToolTipLeft).MomentBValueString =
                NumericUtils.PrintFormat(drawingObject.ResultList[4].Item1) + " " + drawingObject.ResultList[4].Item2;
            ((ResultSlabSummaryToolTip) (object) ToolTipLeft).MouseMove += ToolTipLeft_MouseMove;
            ((ResultSlabSummaryToolTip) (object) ToolTipLeft).MouseDown += ToolTipLeft_MouseDown;
            ((ResultSlabSummaryToolTip) (object) ToolTipLeft).MouseUp += ToolTipLeft_MouseUp;
            ((ResultSlabSummaryToolTip) (object) ToolTipLeft).MouseLeave += ToolTipLeft_MouseLeave;
            // Creates the shared dictionary on first use; the next check adds an entry only when
            // none exists, so an earlier position for this slab is kept.
            if (ServiceLocator.ApplicationService.SlabResultViewInfoSummary == null) {
                ServiceLocator.ApplicationService.SlabResultViewInfoSummary =
                    new Dictionary<int, SlabResultSummaryViewInfo>();
            }

            if (!ServiceLocator.ApplicationService.SlabResultViewInfoSummary.ContainsKey(drawingObject.Slab.Id)) {
                ServiceLocator.ApplicationService.SlabResultViewInfoSummary.Add(drawingObject.Slab.Id, new SlabResultSummaryViewInfo());
            }

            slabResultViewInfo = ServiceLocator.ApplicationService.SlabResultViewInfoSummary[drawingObject.Slab.Id];
            Canvas.Children.Add(ToolTipLeft);
            ShapeList = new List<Shape>();
            ShapeList.Add(polygon);
            AddShapeListToCanvas();
            Active = true;
            RepaintWithBrushes();
            EnableMouseEventHandler();
        }

        // click singolo sul drawing object
        protected override void SingleClick() {
            base.SingleClick();

            if (DrawingObject != null) {
                // Refreshes the drawing object after the base class has changed the selection
                // state.
                DrawingObject.Recalculate();
            }
        }

        // secondo click del doppio click
        protected override void DoubleClick() {
            // Opens this slab's results table under the current design assumption; ShowDialog
            // blocks until the window closes.
            var viewResultsTable = new ResultsTableView(DrawingObject.Slab, ServiceLocator.ApplicationService.CurrentDesignAssumption);
            viewResultsTable.ShowDialog();
        }

        // deselezione
        protected override void Unselect() {
            base.Unselect();
            if (DrawingObject != null) {
                DrawingObject.Recalculate();
            }
        }

        public override void Recalculate() {
            if (ToolTipLeft != null) {
                if (slabResultViewInfo.Moved) {
                    // After a drag, the stored X and Y are read as model coordinates and converted
                    // to screen position.
                    Canvas.SetLeft(ToolTipLeft, GeometryInfo.XPtoXS(slabResultViewInfo.X));
                    Canvas.SetTop(ToolTipLeft, GeometryInfo.ZPtoYS(slabResultViewInfo.Y));
                } else {
                    if (ServiceLocator.MainModelService.GetWallExtension(DrawingObject.Wall) != null) {
                        // Before any drag, the tooltip sits 210 screen units left of the slab's X
                        // at the slab's level, and only when the wall has an extension; otherwise
                        // the tooltip stays where it is.
                        var xLeft = GeometryInfo.XPtoXS(DrawingObject.Slab.X.Value.Value) - 210;
                        var yLeft = GeometryInfo.ZPtoYS(DrawingObject.Slab.Z.Value.Value);
                        Canvas.SetTop(ToolTipLeft, yLeft);
                        Canvas.SetLeft(ToolTipLeft, xLeft);
                        slabResultViewInfo.X = xLeft;
                        slabResultViewInfo.Y = yLeft;
                    }
                }
            }
        }

        private void ToolTipLeft_MouseMove(object sender, MouseEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed && mouseStartXZ != null) {
                slabResultViewInfo.Moved = true;
                // Position is relative to the tooltip, which moves on each step, so the start
                // point needs no update: grabbed 2 units in and moved to 3 units in, delta is 1,
                // the tooltip shifts by 1 and the cursor is again 2 units in.
                var mousePointXZ = GeometryInfo.PointStoPointXZP(e.GetPosition(ToolTipLeft));                
                var deltaX = mousePointXZ.X.Value.Value - mouseStartXZ.X.Value.Value;
                var deltaZ = mousePointXZ.Z.Value.Value - mouseStartXZ.Z.Value.Value;

                var newZ = GeometryInfo.YStoZP((double) ToolTipLeft.GetValue(Canvas.TopProperty)) + deltaZ;
                var newX = GeometryInfo.XStoXP((double) ToolTipLeft.GetValue(Canvas.LeftProperty)) + deltaX;

                // Canvas Top or Left is NaN when never set on the element, so the converted value
                // is NaN; zero is used instead.
                if (double.IsNaN(newZ))
                {
                    newZ = 0;
                }

                if (double.IsNaN(newX))
                {
                    newX = 0;
                }

                slabResultViewInfo.X = newX;
                slabResultViewInfo.Y = newZ;
                // Moved is already true, so this call takes the stored-position branch.
                Recalculate();
            }
        }

        private void ToolTipLeft_MouseDown(object sender, MouseButtonEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed) {
                oldZIndex = Panel.GetZIndex(ToolTipLeft);
                // Raised so the dragged tooltip draws above the other canvas children.
                Panel.SetZIndex(ToolTipLeft, 1000);
                mouseStartXZ = GeometryInfo.PointStoPointXZP(e.GetPosition(ToolTipLeft));
            }

            // Double click opens the modal results table only in selection state.
            if (e.ClickCount == 2 && e.LeftButton == MouseButtonState.Pressed &&
                ServiceLocator.ApplicationService.State == StateEnum.SELECTION) {
                var viewResultsTable = new ResultsTableView(DrawingObject.Slab, ServiceLocator.ApplicationService.CurrentDesignAssumption);
                viewResultsTable.ShowDialog();
            }
        }

        private void ToolTipLeft_MouseUp(object sender, MouseButtonEventArgs e) {
            // Ends the drag only when the left button is up, so releasing another button during a
            // left drag does not stop it.
            if (e.LeftButton == MouseButtonState.Released) {
                Panel.SetZIndex(ToolTipLeft, oldZIndex);
                mouseStartXZ = null;
            }
        }

        private void ToolTipLeft_MouseLeave(object sender, MouseEventArgs e) {
            // Ends the drag when the cursor leaves the tooltip, since the tooltip gets no more
            // move events once the cursor is outside.
            mouseStartXZ = null;
        }
    }
}
