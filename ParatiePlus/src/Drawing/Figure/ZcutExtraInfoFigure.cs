/*
 * Shows a text label with a Zcut elevation and its unit of measure, placed just above the Zcut
 * line near the left edge of the visible part of the design section. The label recomputes its
 * content and position whenever WPF reports a layout update. Unselecting hands the refresh to the
 * owning drawing object.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelChecker;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using static ParatiePlus.Util.NumericUtils;

namespace ParatiePlus.Drawing.Figure
{
    public class ZcutExtraInfoFigure : BaseFigure
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ZcutExtraInfoFigure));

        public ZcutDO DrawingObject;
        public ZcutTO ZcutTO;

        public Label Text;

        public ZcutExtraInfoFigure()
        {
        }
        public ZcutExtraInfoFigure(GeometryInfo geometryInfo, Canvas canvas, ZcutDO drawingObject, ZcutTO zcutTO) : this()
        {
            ModelObject = null;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            DrawingObject = drawingObject;
            ZcutTO = zcutTO;

            Text = new Label();
            FontManager.ApplyFontForZcut(Text);
            // MinHeight is tied to the font size so that the label has a height even before it has
            // any content.
            Text.MinHeight = Text.FontSize;
            // The label's position depends on ActualHeight, which is only known after layout, so
            // Recalculate runs again on each layout pass.
            Text.LayoutUpdated += LayoutUpdate;

            Canvas.Children.Add(Text);
        }

        protected override void Unselect()
        {
            base.Unselect();

            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }

        public override void Recalculate()
        {
            // Nothing changes when the quota or its value is missing; the label keeps its previous
            // content and position.
            if (ZcutTO.Quota != null)
            {
                if (ZcutTO.Quota.Value.HasValue)
                {
                    Text.Content = PrintFormat(ZcutTO.Quota) + " " + ZcutTO.Quota.UomLabelOfCurrentUomSystem;

                    // Clamps x to the visible area. If the section's XMin maps to screen -50 and
                    // XMax to 300, the label sits at 0. If XMax is also off-screen, say at -20,
                    // the label goes to -20, the section's right end.
                    double x = Math.Max(GeometryInfo.XPtoXS(DrawingObject.Stage.Parent.XMin.Value.Value), 0);
                    if (GeometryInfo.XPtoXS(DrawingObject.Stage.Parent.XMax.Value.Value) < 0)
                    {
                        x = GeometryInfo.XPtoXS(DrawingObject.Stage.Parent.XMax.Value.Value);
                    }

                    double y = GeometryInfo.ZPtoYS(ZcutTO.Quota.Value.Value);

                    // Forces a layout so that ActualHeight reflects the new text. Subtracting that
                    // height lifts the label so its bottom edge sits on the line's screen y.
                    Text.UpdateLayout();
                    double delta = -Text.ActualHeight;

                    Canvas.SetLeft(Text, x);
                    Canvas.SetTop(Text, y + delta);
                }
            }
        }

        // Qualche metodo di supporto...
        public Point GetMouseXY()
        {
            return Mouse.GetPosition(Canvas);
        }
        public PointXZ ConvertToXZ(Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);
        }
        #region Events
        private void LayoutUpdate(object sender, System.EventArgs e)
        {
            Recalculate();
        }
        #endregion
    }
}
