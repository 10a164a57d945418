/*
 * Draws a text label beside a Dred line that shows the Zred value with its unit of measure. The
 * label's LayoutUpdated event drives Recalculate, which sets the text and measures the label. It
 * then centres the label horizontally on a point left of the matching wall, with its bottom edge
 * on the Zred level. Unselect also makes the owning DredDO recalculate.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using log4net;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ParatiePlus.UI.View;

namespace ParatiePlus.Drawing.Figure
{
    public class DredExtraInfoFigure : BaseFigure
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DredExtraInfoFigure));
        public DredDO DrawingObject;
        public DredTO DredTO;
        public Label Text;
        public DredExtraInfoFigure() { }
        public DredExtraInfoFigure(GeometryInfo geometryInfo, Canvas canvas, DredDO drawingObject, DredTO dredTO) : this()
        {
            // No model object is bound, so the figure reads its data only from DredTO and
            // DrawingObject.
            this.ModelObject = null;
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.DrawingObject = drawingObject;
            this.DredTO = dredTO;

            Text = new Label();
            FontManager.ApplyFontForDred(Text);
            this.StrokeBrush = new SolidColorBrush(Colors.OrangeRed);
            this.Text.Foreground = this.StrokeBrush;
            this.Text.MinHeight = 30;

            // Every layout pass of the label calls Recalculate, so the label's position follows
            // changes in its measured size.
            this.Text.LayoutUpdated += LayoutUpdate;

            this.Canvas.Children.Add(this.Text);
        }

        protected override void Unselect()
        {
            base.Unselect();
            if (this.DrawingObject != null)
            {
                this.DrawingObject.Recalculate();
            }
        }
        public override void Recalculate()
        {

            // Nothing changes when DredTO, Zred or the Zred value is missing, and the label keeps
            // its last content and position.
            if (DredTO != null && DredTO.Zred != null)
            {
                if (DredTO.Zred.Value.HasValue)
                {
                    this.Text.Content = NumericUtils.PrintFormat(DredTO.Zred) + " " + DredTO.Zred.UomLabelOfCurrentUomSystem;
                    // Forces a layout so ActualWidth and ActualHeight reflect the new text before
                    // they are used to centre and lift the label.
                    this.Text.UpdateLayout();

                    DesignSection designSection = this.DrawingObject.Stage.Parent;
                    // The horizontal offset is a fifteenth of the summed absolute section bounds;
                    // for XMin -20 and XMax 10 it is (20 + 10) / 15 = 2.
                    double extra = (Math.Abs((designSection.XMin).Value.Value) + Math.Abs((designSection.XMax).Value.Value)) / 15;
                    // The default Wall is replaced only by a wall that exists, is enabled and
                    // matches the DredTO wall placement; because the placement checks differ, at
                    // most one replacement applies.
                    Wall wall = new Wall();
                    if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled && this.DredTO.Wall.WallPlacement == WallPlacementEnum.LEFT)
                        wall = designSection.WallLeft;
                    if (designSection.WallRight != null && designSection.WallRight.IsEnabled && this.DredTO.Wall.WallPlacement == WallPlacementEnum.RIGHT)
                        wall = designSection.WallRight;
                    // Centres the label on wall.X - extra; for example, a 60 pixel wide label
                    // starts 30 pixels left of that point's screen x.
                    double xS = this.GeometryInfo.XPtoXS(wall.X.Value.Value - extra) - this.Text.ActualWidth / 2;
                    double yS = this.GeometryInfo.ZPtoYS(DredTO.Zred.Value.Value);
                    Canvas.SetLeft(this.Text, xS);
                    // Subtracting ActualHeight puts the label's bottom edge on the Zred screen
                    // line, so the text sits just above it.
                    Canvas.SetTop(this.Text, yS - this.Text.ActualHeight);
                    this.Text.UpdateLayout();
                }
            }
        }
        public Point GetMouseXY()
        {
            Point xys = Mouse.GetPosition(this.Canvas);
            return xys;
        }
        public PointXZ ConvertToXZ(Point point)
        {
            return this.GeometryInfo.PointStoPointXZP(point);
        }
        private void LayoutUpdate(object sender, EventArgs e)
        {
            this.Recalculate();
        }
    }
}
