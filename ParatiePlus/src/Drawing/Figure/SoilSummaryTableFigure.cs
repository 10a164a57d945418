/*
 * Shows a draggable table that summarises the current stage's soil layers, drawn on the figure
 * canvas. The constructor builds one summary row object per layer of the current design section's
 * stratigraphy, using that stage's data. The table's position lives in SoilTableSummaryViewInfo,
 * which is shared through ServiceLocator.ApplicationService, so a position dragged here is reused
 * by figures built later. Recalculate places the table either at that stored position or, until
 * the first drag, at the fit-to-view margins. The mouse handlers form the drag: MouseDown records
 * the grab point and raises the Z-index, MouseMove shifts the table, and MouseUp or MouseLeave
 * ends the drag.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;
using System;
using ParatiePlus.Drawing.Util;
using System.Windows.Shapes;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.ViewModel;

namespace ParatiePlus.Drawing.Figure
{
    public class SoilSummaryTableFigure : BaseFigure
    {
        /// <summary>
        /// The WPF control holding the per-layer rows; it receives the drag events, not the polygon
        /// in ShapeList.
        /// </summary>
        public SoilTableSummary ToolTipLegend;
        public SoilTableSummaryDO DrawingObject;
        /// <summary>
        /// Same instance as ServiceLocator.ApplicationService.SoilTableSummaryViewInfo, so X, Y and
        /// Moved written here are shared with the application service.
        /// </summary>
        private SoilTableSummaryViewInfo tableSummaryViewInfo;
        /// <summary>
        /// Grab point in the table's own coordinates while the left button is held; null means no
        /// drag, and MouseMove then does nothing.
        /// </summary>
        private PointXZ mouseStartXZ = null;
        /// <summary>
        /// Z-index saved on MouseDown and restored on MouseUp.
        /// </summary>
        private int oldZIndex;

        public bool ToolTipLeft_Moved = false;
        public bool ToolTipRight_Moved = false;

        public SoilSummaryTableFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, SoilTableSummaryDO drawingObject)
        {
            ModelObject = null;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            DrawingObject = drawingObject;

            Shape mainShape = new Polygon();
            // Half-transparent red outline; the fill brush below has alpha 0, so it is fully
            // transparent.
            StrokeBrush = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0));
            StrokeThicknessOriginal = 1.0;
            Brush = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));

            DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;

            // create list of soilLayerTO for ToolTipLegend
            List<SoilLayerSummaryTO> soilLayerTOList = new List<SoilLayerSummaryTO>();
            foreach (SoilLayer sl in designSection.Stratigraphy.SoilLayers)
            {
                // Each layer is combined with the current stage's stage-dependent data, so the
                // table shows values for this stage.
                var layerTO = SoilLayerSummaryTO.CreateTO(sl, designSection.StageSoilLayerStageDependentData, ServiceLocator.ApplicationService.CurrentStage);
                soilLayerTOList.Add(layerTO);
            }

            ToolTipLegend = new SoilTableSummary(soilLayerTOList);
            ToolTipLegend.MouseMove += ToolTipLegend_MouseMove;
            ToolTipLegend.MouseDown += ToolTipLegend_MouseDown;
            ToolTipLegend.MouseUp += ToolTipLegend_MouseUp;
            ToolTipLegend.MouseEnter += ToolTipLegend_MouseEnter;
            ToolTipLegend.MouseLeave += ToolTipLegend_MouseLeave;

            // Created once and then reused, which keeps the last position across new figures.
            if (ServiceLocator.ApplicationService.SoilTableSummaryViewInfo == null)
            {
                ServiceLocator.ApplicationService.SoilTableSummaryViewInfo = new SoilTableSummaryViewInfo();
            }

            var parentCanvasWidth = (Canvas.Parent as Canvas).ActualWidth;
            var parentCanvasHeight = (Canvas.Parent as Canvas).ActualHeight;
            // Keeps a stored position from landing off-screen: X 900 on an 800-wide parent becomes
            // 700, and on a 60-wide parent Math.Max gives 0. Y is handled the same way.
            if (ServiceLocator.ApplicationService.SoilTableSummaryViewInfo.X > parentCanvasWidth)
            {
                ServiceLocator.ApplicationService.SoilTableSummaryViewInfo.X = Math.Max(0, parentCanvasWidth - 100);
            }

            if (ServiceLocator.ApplicationService.SoilTableSummaryViewInfo.Y > parentCanvasHeight)
            {
                ServiceLocator.ApplicationService.SoilTableSummaryViewInfo.Y = Math.Max(0, parentCanvasHeight - 100);
            }
            tableSummaryViewInfo = ServiceLocator.ApplicationService.SoilTableSummaryViewInfo;

            // The table goes straight into Canvas as a child, separate from the shapes added by
            // AddShapeListToCanvas.
            Canvas.Children.Add(ToolTipLegend);

            ShapeList = new List<Shape>();
            ShapeList.Add(mainShape);
            AddShapeListToCanvas();

            Active = true;
            RepaintWithBrushes();
            EnableMouseEventHandler();
        }

        /// <summary>
        /// After the base selection handling, asks the drawing object, if one is set, to
        /// recalculate.
        /// </summary>
        protected override void SingleClick()
        {
            base.SingleClick();

            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }

        protected override void DoubleClick()
        {
            base.DoubleClick();
        }

        protected override void Unselect()
        {
            base.Unselect();

            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }

        /// <summary>
        /// Places the table at the shared stored position once it has been dragged; otherwise it
        /// pins the table to the fit-to-view margins and writes those margins back as the stored X
        /// and Y.
        /// </summary>
        public override void Recalculate()
        {
            DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            if (ToolTipLegend != null)
            {
                if (tableSummaryViewInfo.Moved == true)
                {
                    Canvas.SetLeft(ToolTipLegend, tableSummaryViewInfo.X);
                    Canvas.SetTop(ToolTipLegend, tableSummaryViewInfo.Y);
                }
                else
                {
                    double x = StageViewModel.FIT_TO_VIEW_MARGIN_X;
                    double y = StageViewModel.FIT_TO_VIEW_MARGIN_Y;
                    Canvas.SetTop(ToolTipLegend, y);
                    Canvas.SetLeft(ToolTipLegend, x);
                    tableSummaryViewInfo.X = x;
                    tableSummaryViewInfo.Y = y;
                }
            }
        }


        /// <summary>
        /// Positions are measured relative to the table itself, so the delta is how far the pointer
        /// slipped from the grab point. For example, a grab at (10,5) with the pointer now at
        /// (14,3) gives a delta of (4,-2), and after the shift the pointer is again at (10,5)
        /// inside the table.
        /// </summary>
        private void ToolTipLegend_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && mouseStartXZ != null)
            {
                // From the first drag move onward, Recalculate uses the stored X and Y instead of
                // the margins.
                tableSummaryViewInfo.Moved = true;
                PointXZ newP = new PointXZ(e.GetPosition(ToolTipLegend).X, e.GetPosition(ToolTipLegend).Y);
                double deltaX = newP.X.Value.Value - mouseStartXZ.X.Value.Value;
                double deltaY = newP.Z.Value.Value - mouseStartXZ.Z.Value.Value;

                double newTop = (double)ToolTipLegend.GetValue(Canvas.TopProperty) + deltaY;
                double newLeft = (double)ToolTipLegend.GetValue(Canvas.LeftProperty) + deltaX;

                // Canvas.Top and Canvas.Left read as NaN until they are set, so they count as 0.
                if (double.IsNaN(newTop))
                {
                    newTop = 0;
                }

                if (double.IsNaN(newLeft))
                {
                    newLeft = 0;
                }

                tableSummaryViewInfo.X = newLeft;
                tableSummaryViewInfo.Y = newTop;
                // Applies the new X and Y because Moved is now true.
                Recalculate();

            }
        }

        private void ToolTipLegend_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Lifts the table above the other canvas children for the length of the drag.
                oldZIndex = Panel.GetZIndex(ToolTipLegend);
                Panel.SetZIndex(ToolTipLegend, 1000);

                mouseStartXZ = new PointXZ(e.GetPosition(ToolTipLegend).X, e.GetPosition(ToolTipLegend).Y);
            }
        }

        private void ToolTipLegend_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Released)
            {
                Panel.SetZIndex(ToolTipLegend, oldZIndex);
                mouseStartXZ = null;
            }
        }

        private void ToolTipLegend_MouseEnter(object sender, MouseEventArgs e)
        {
            // Shows the move cursor while the pointer is over the table; MouseLeave clears the
            // override.
            Mouse.OverrideCursor = Cursors.SizeAll;
        }

        private void ToolTipLegend_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
            // Leaving the table also ends the drag, so the user has to press again to go on moving
            // it.
            mouseStartXZ = null;
        }
    }
}
