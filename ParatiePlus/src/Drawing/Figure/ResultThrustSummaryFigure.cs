/*
 * Builds two draggable thrust-summary panels for one wall, one for each side, fills them from the
 * drawing object's left and right result lists, and places them on the canvas beside the wall.
 * Each panel's position and its Moved flag are kept in a view-info object that the application
 * service looks up by wall placement and side. Until a panel has been dragged, Recalculate anchors
 * it to the wall's screen x and to the second item of the wall extension. Once it has been
 * dragged, the mouse handlers write a new position in model units and Recalculate reads it back.
 * Both panels share one drag start point and one saved z-index, so only one drag is tracked at a
 * time.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using Wall = ParatiePlusModel.Model.ModelObject.Wall;
using Point = System.Windows.Point;
using Polygon = System.Windows.Shapes.Polygon;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using System;
using ParatiePlus.Util;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.TransferObject;
using ParatiePlus.Drawing.Component;
using ParatiePlusLocalization;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// The figure has no model object. Recalculate in this class only positions the two panels and
    /// never touches the polygons.
    /// </summary>
    public class ResultThrustSummaryFigure : BaseFigure
    {
        /// <summary>
        /// Left and right panels. They are created as ThrustSummaryToolTip and cast back to that
        /// type wherever their properties are set.
        /// </summary>
        public UIElement ToolTipLeft;
        public UIElement ToolTipRight;
        public double xLeft;
        public double yLeft;
        public double xRight;
        public double yRight;

        /// <summary>
        /// View info for each side, held by the application service rather than by this figure. Its
        /// X, Y and Moved values decide where Recalculate puts each panel.
        /// </summary>
        private ParatieResultThrustSummaryViewInfo paratieResultViewInfoLeftSide;
        private ParatieResultThrustSummaryViewInfo paratieResultViewInfoRightSide;

        public ResultSummaryBaseDO DrawingObject;

        /// <summary>
        /// Pointer position at mouse-down, converted to model X and Z and taken relative to the
        /// panel that was pressed. Null means no drag is under way, and the move handlers ignore
        /// movement while it is null. Both panels use this one field.
        /// </summary>
        private PointXZ mouseStartXZ;
        /// <summary>
        /// Z-index the pressed panel had before it was raised to 1000, restored on mouse-up. Both
        /// panels share it, so it holds the value of whichever panel was pressed last.
        /// </summary>
        private int oldZIndex;

        public bool ToolTipLeft_Moved;
        public bool ToolTipRight_Moved;

        /// <summary>
        /// Each result list must hold at least three entries, and if it holds more than three,
        /// entries 3 to 5 are read too, so it then needs six. Every value shown is the entry's
        /// first item formatted by NumericUtils.PrintFormat, then a space, then the entry's second
        /// item.
        /// </summary>
        public ResultThrustSummaryFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas,
            ResultSummaryBaseDO drawingObject)
        {
            ModelObject = null;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            DrawingObject = drawingObject;
            Wall wall = drawingObject.Wall;

            Shape shape = new Polygon();
            Shape sensitiveShape = new Polygon();

            
            
            // A stroke alpha of 128 out of 255 makes the stroke half transparent, and a fill alpha
            // of 0 makes the fill invisible.
            StrokeBrush = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0)); //rosso semitrasparente
            StrokeThicknessOriginal = 1;
            Brush = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0)); 

            // The title is the wall label with its colons removed, then the wall name in angle
            // brackets, a line break and the left-side title.
            ToolTipLeft = new ThrustSummaryToolTip();
            ((ThrustSummaryToolTip)ToolTipLeft).Title = ResultsDiagramRes.LabelWall.Replace(":", "") + " <" + wall.Name + ">\n" +
                                                        ResultsDiagramRes.TitleThrustSummaryLeft;
            ((ThrustSummaryToolTip)ToolTipLeft).FontSettings =
                ServiceLocator.ApplicationService.Setting.ViewSetting.ResultGridFont;
            ((ThrustSummaryToolTip)ToolTipLeft).TrueEffectiveThrustValueString =
                NumericUtils.PrintFormat(drawingObject.LeftResultList[0].Item1) + " " + drawingObject.LeftResultList[0].Item2;
            ((ThrustSummaryToolTip)ToolTipLeft).PorePressureThrustValueString =
                NumericUtils.PrintFormat(drawingObject.LeftResultList[1].Item1) + " " + drawingObject.LeftResultList[1].Item2;
            ((ThrustSummaryToolTip)ToolTipLeft).TrueTotalThrustValueString =
                NumericUtils.PrintFormat(drawingObject.LeftResultList[2].Item1) + " " + drawingObject.LeftResultList[2].Item2;
            // With three entries or fewer, the title switches to the incremental variant and the
            // label and value of all three allowable-thrust rows are hidden, because those rows
            // get no values.
            if (drawingObject.LeftResultList.Count > 3)
            {
                ((ThrustSummaryToolTip)ToolTipLeft).MinimumAllowableThrustValueString =
                    NumericUtils.PrintFormat(drawingObject.LeftResultList[3].Item1) + " " + drawingObject.LeftResultList[3].Item2;
                ((ThrustSummaryToolTip)ToolTipLeft).MaximumAllowableThrustValueString =
                    NumericUtils.PrintFormat(drawingObject.LeftResultList[4].Item1) + " " + drawingObject.LeftResultList[4].Item2;
                ((ThrustSummaryToolTip)ToolTipLeft).MaximumAllowableThrustPercentageValueString =
                    NumericUtils.PrintFormat(drawingObject.LeftResultList[5].Item1) + " " + drawingObject.LeftResultList[5].Item2;
            }
            else
            {
                ((ThrustSummaryToolTip)ToolTipLeft).Title = ResultsDiagramRes.LabelWall.Replace(":", "") + " <" + wall.Name + ">\n" +
                                                            ResultsDiagramRes.TitleIncrementalThrustSummaryLeft;;
                ((ThrustSummaryToolTip)ToolTipLeft).MinimumAllowableThrustLabel.Visibility = Visibility.Hidden;
                ((ThrustSummaryToolTip)ToolTipLeft).MinimumAllowableThrustValue.Visibility = Visibility.Hidden;
                ((ThrustSummaryToolTip)ToolTipLeft).MaximumAllowableThrustLabel.Visibility = Visibility.Hidden;
                ((ThrustSummaryToolTip)ToolTipLeft).MaximumAllowableThrustValue.Visibility = Visibility.Hidden;
                ((ThrustSummaryToolTip)ToolTipLeft).MaximumAllowableThrustPercentageLabel.Visibility = Visibility.Hidden;
                ((ThrustSummaryToolTip)ToolTipLeft).MaximumAllowableThrustPercentageValue.Visibility = Visibility.Hidden;
            }

            // Pressing, dragging and releasing moves the panel. Leaving the panel clears the drag
            // start, so movement that resumes without a fresh press does nothing.
            ToolTipLeft.MouseMove += ToolTipLeft_MouseMove;
            ToolTipLeft.MouseDown += ToolTipLeft_MouseDown;
            ToolTipLeft.MouseUp += ToolTipLeft_MouseUp;
            ToolTipLeft.MouseLeave += ToolTip_MouseLeave;

            
            // Built the same way as the left panel, but from RightResultList and with the
            // right-side titles.
            ToolTipRight = new ThrustSummaryToolTip();
            ((ThrustSummaryToolTip)ToolTipRight).Title =ResultsDiagramRes.LabelWall.Replace(":", "") + " <" + wall.Name + ">\n" + ResultsDiagramRes.TitleThrustSummaryRight;;
            ((ThrustSummaryToolTip)ToolTipRight).FontSettings =
                ServiceLocator.ApplicationService.Setting.ViewSetting.ResultGridFont;
            ((ThrustSummaryToolTip)ToolTipRight).TrueEffectiveThrustValueString =
                NumericUtils.PrintFormat(drawingObject.RightResultList[0].Item1) + " " + drawingObject.RightResultList[0].Item2;
            ((ThrustSummaryToolTip)ToolTipRight).PorePressureThrustValueString =
                NumericUtils.PrintFormat(drawingObject.RightResultList[1].Item1) + " " + drawingObject.RightResultList[1].Item2;
            ((ThrustSummaryToolTip)ToolTipRight).TrueTotalThrustValueString =
                NumericUtils.PrintFormat(drawingObject.RightResultList[2].Item1) + " " + drawingObject.RightResultList[2].Item2;
            if (drawingObject.RightResultList.Count > 3)
            {
                ((ThrustSummaryToolTip)ToolTipRight).MinimumAllowableThrustValueString =
                    NumericUtils.PrintFormat(drawingObject.RightResultList[3].Item1) + " " + drawingObject.RightResultList[3].Item2;
                ((ThrustSummaryToolTip)ToolTipRight).MaximumAllowableThrustValueString =
                    NumericUtils.PrintFormat(drawingObject.RightResultList[4].Item1) + " " + drawingObject.RightResultList[4].Item2;
                ((ThrustSummaryToolTip)ToolTipRight).MaximumAllowableThrustPercentageValueString =
                    NumericUtils.PrintFormat(drawingObject.RightResultList[5].Item1) + " " + drawingObject.RightResultList[5].Item2;
            }
            else
            {
                ((ThrustSummaryToolTip)ToolTipRight).Title = ResultsDiagramRes.LabelWall.Replace(":", "") + " <" + wall.Name + ">\n" +
                                                            ResultsDiagramRes.TitleIncrementalThrustSummaryRight;;
                ((ThrustSummaryToolTip)ToolTipRight).MinimumAllowableThrustLabel.Visibility = Visibility.Hidden;
                ((ThrustSummaryToolTip)ToolTipRight).MinimumAllowableThrustValue.Visibility = Visibility.Hidden;
                ((ThrustSummaryToolTip)ToolTipRight).MaximumAllowableThrustLabel.Visibility = Visibility.Hidden;
                ((ThrustSummaryToolTip)ToolTipRight).MaximumAllowableThrustValue.Visibility = Visibility.Hidden;
                ((ThrustSummaryToolTip)ToolTipRight).MaximumAllowableThrustPercentageLabel.Visibility = Visibility.Hidden;
                ((ThrustSummaryToolTip)ToolTipRight).MaximumAllowableThrustPercentageValue.Visibility = Visibility.Hidden;    
            }


            ToolTipRight.MouseMove += ToolTipRight_MouseMove;
            ToolTipRight.MouseDown += ToolTipRight_MouseDown;
            ToolTipRight.MouseUp += ToolTipRight_MouseUp;
            ToolTipRight.MouseLeave += ToolTip_MouseLeave;


            // Both view infos come from the same placement entry, split by side. The drag handlers
            // change these same objects and Recalculate reads them.
            paratieResultViewInfoLeftSide = ServiceLocator.ApplicationService.ParatieSummaryViewInfo.
                GetByPlacement(DrawingObject.Wall.WallPlacement).
                GetBySide(WallSideEnum.LEFT);
            paratieResultViewInfoRightSide = ServiceLocator.ApplicationService.ParatieSummaryViewInfo.
                GetByPlacement(DrawingObject.Wall.WallPlacement).
                GetBySide(WallSideEnum.RIGHT);
            
                
            // The panels go straight onto the main canvas, separately from the shape list added
            // below.
            Canvas.Children.Add(ToolTipLeft);
            Canvas.Children.Add(ToolTipRight);

            // Two polygons with no points. No code in this class adds any.
            ShapeList = new List<Shape>();
            ShapeList.Add(shape);
            ShapeList.Add(sensitiveShape);
            AddShapeListToCanvas();
            Active = true;

            // Paints with the brushes set above and then turns on the base class's mouse handling.
            RepaintWithBrushes();

            EnableMouseEventHandler();
        }


        /// <summary>
        /// Runs the base click handling first, then asks the drawing object to recalculate if there
        /// is one.
        /// </summary>
        protected override void SingleClick()
        {
            base.SingleClick();
            if (DrawingObject != null)
                DrawingObject.Recalculate();
        }

        protected override void DoubleClick()
        {
            base.DoubleClick();
        }

        /// <summary>
        /// After the base unselect, the drawing object recalculates in the same way as on a single
        /// click.
        /// </summary>
        protected override void Unselect()
        {
            base.Unselect();
            if (DrawingObject != null)
                DrawingObject.Recalculate();
        }


        /// <summary>
        /// Positions both panels and does nothing until both of them exist.
        /// </summary>
        public override void Recalculate()
        {
            if (ToolTipLeft != null && ToolTipRight != null)
            {
                // A dragged panel goes back to its stored spot, converted from model X and Z to
                // screen coordinates.
                if (paratieResultViewInfoLeftSide.Moved)
                {
                    Canvas.SetLeft(ToolTipLeft, GeometryInfo.XPtoXS(paratieResultViewInfoLeftSide.X));
                    Canvas.SetTop(ToolTipLeft, GeometryInfo.ZPtoYS(paratieResultViewInfoLeftSide.Y));
                }
                else
                {
                    // Not dragged yet, so the panel is anchored to the wall. If the wall extension
                    // is null, the panel keeps whatever position it already had.
                    Tuple<PhysicalLength, PhysicalLength> zExtension = null;

                    zExtension = ServiceLocator.MainModelService.GetWallExtension(DrawingObject.Wall);

                    if (zExtension != null)
                    {
                        // The extension's second item gives the vertical anchor, which becomes the
                        // panel's top edge.
                        PhysicalLength deltaZ = zExtension.Item2;

                        
                        //Convert the position from point to coordinate
                        double xWall =
                            GeometryInfo.XPtoXS(DrawingObject.Wall.X.Value.Value);

                        // The left panel starts 210 screen units to the left of the wall. With the
                        // wall at screen x 500, its left edge lands at 290.
                        double x = xWall - 210;


                        double y = GeometryInfo.ZPtoYS(deltaZ.Value.Value);


                        
                        Canvas.SetTop(ToolTipLeft, y);
                        Canvas.SetLeft(ToolTipLeft, x);
                        // The computed position is written to the view info while Moved stays
                        // false, so it is worked out again on every call until a drag happens.
                        paratieResultViewInfoLeftSide.X = x;
                        paratieResultViewInfoLeftSide.Y = y;
                    }    
                }

                
                
                // The right panel follows the same two branches, using its own view info.
                if (paratieResultViewInfoRightSide.Moved)
                {
                    Canvas.SetLeft(ToolTipRight, GeometryInfo.XPtoXS(paratieResultViewInfoRightSide.X));
                    Canvas.SetTop(ToolTipRight, GeometryInfo.ZPtoYS(paratieResultViewInfoRightSide.Y));
                }
                else
                {
                    
                    Tuple<PhysicalLength, PhysicalLength> zExtension = null;

                    zExtension = ServiceLocator.MainModelService.GetWallExtension(DrawingObject.Wall);

                    if (zExtension != null)
                    {
                        PhysicalLength deltaZ = zExtension.Item2;

                        
                        //Convert the position from point to coordinate
                        double xWall =
                            GeometryInfo.XPtoXS(DrawingObject.Wall.X.Value.Value);

                        // The right panel starts 10 screen units to the right of the wall. With
                        // the wall at screen x 500, its left edge lands at 510.
                        double x = xWall + 10;

                        
                        double y = GeometryInfo.ZPtoYS(deltaZ.Value.Value);


                        Canvas.SetTop(ToolTipRight, y);
                        Canvas.SetLeft(ToolTipRight, x);


                        paratieResultViewInfoRightSide.X = x;
                        paratieResultViewInfoRightSide.Y = y;
                    }               
                }
            }
        }



        /// <summary>
        /// One drag step. The pointer is read relative to the panel itself, so after Recalculate
        /// shifts the panel by the delta, the pointer is back near the start point relative to it
        /// and the next delta counts only new movement. Example: with the start at (5, 3) and the
        /// pointer now at (7, 2) in model units, the delta (2, -1) is added to the panel's current
        /// canvas position converted to model X and Z.
        /// </summary>
        private void ToolTipLeft_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && mouseStartXZ != null)
            {
                // Setting Moved first makes the Recalculate below use the stored position instead
                // of the wall anchor.
                paratieResultViewInfoLeftSide.Moved = true;
                
                
                PointXZ currentPointXZ =
                    GeometryInfo.PointStoPointXZP(e.GetPosition(ToolTipLeft));

                double deltaX = currentPointXZ.X.Value.Value - mouseStartXZ.X.Value.Value;
                double deltaZ = currentPointXZ.Z.Value.Value - mouseStartXZ.Z.Value.Value;


                double y = GeometryInfo.YStoZP((double)ToolTipLeft.GetValue(Canvas.TopProperty))
                           + deltaZ;

                double x = GeometryInfo.XStoXP((double)ToolTipLeft.GetValue(Canvas.LeftProperty)) +
                           deltaX;                


                // Stored in model units, which is what the Moved branch of Recalculate converts
                // back to screen units.
                paratieResultViewInfoLeftSide.X = x;
                paratieResultViewInfoLeftSide.Y = y;


                Recalculate();
            }
        }

        /// <summary>
        /// Raises the panel above the other canvas children for the drag and records where the drag
        /// starts.
        /// </summary>
        private void ToolTipLeft_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                oldZIndex = Panel.GetZIndex(ToolTipLeft);
                Panel.SetZIndex(ToolTipLeft, 1000);
                
                mouseStartXZ = GeometryInfo.PointStoPointXZP(e.GetPosition(ToolTipLeft));
            }
        }

        /// <summary>
        /// Restores the saved z-index and ends the drag, but only if this event reports the left
        /// button as released.
        /// </summary>
        private void ToolTipLeft_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Released)
            {
                Panel.SetZIndex(ToolTipLeft, oldZIndex);
                mouseStartXZ = null;
            }
        }




        /// <summary>
        /// The same drag step as on the left, applied to the right panel and its view info.
        /// </summary>
        private void ToolTipRight_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && mouseStartXZ != null)
            {
                paratieResultViewInfoRightSide.Moved = true;
                
                
                
                PointXZ currentPointXZ =
                    GeometryInfo.PointStoPointXZP(e.GetPosition(ToolTipRight));

                double deltaX = currentPointXZ.X.Value.Value - mouseStartXZ.X.Value.Value;
                double deltaZ = currentPointXZ.Z.Value.Value - mouseStartXZ.Z.Value.Value;


                double y = GeometryInfo.YStoZP((double)ToolTipRight.GetValue(Canvas.TopProperty))
                           + deltaZ;

                double x = GeometryInfo.XStoXP((double)ToolTipRight.GetValue(Canvas.LeftProperty)) +
                           deltaX;              



                paratieResultViewInfoRightSide.X = x;
                paratieResultViewInfoRightSide.Y = y;

                Recalculate();
            }

        }

        /// <summary>
        /// Raises the right panel and records the drag start, as for the left panel.
        /// </summary>
        private void ToolTipRight_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                oldZIndex = Panel.GetZIndex(ToolTipRight);
                Panel.SetZIndex(ToolTipRight, 1000);
                
                mouseStartXZ = GeometryInfo.PointStoPointXZP(e.GetPosition(ToolTipRight));
            }
        }

        /// <summary>
        /// Restores the right panel's z-index and ends the drag.
        /// </summary>
        private void ToolTipRight_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Released)
            {
                Panel.SetZIndex(ToolTipRight, oldZIndex);
                mouseStartXZ = null;
            }
        }

        /// <summary>
        /// Leaving either panel ends the drag, even if the button is still held down.
        /// </summary>
        private void ToolTip_MouseLeave(object sender, MouseEventArgs e)
        {
            mouseStartXZ = null;
        }
    }
}
