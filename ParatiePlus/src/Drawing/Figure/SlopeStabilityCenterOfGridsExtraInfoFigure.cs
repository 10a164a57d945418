/*
 * Places six text labels on a WPF canvas to mark slope-stability grid reference points: "Z min",
 * "D min" and the letters A to D. The constructor creates the labels, gives them the results-grid
 * font in black and adds them to the canvas once. Recalculate then sets each label's text, size
 * limits and position every time it runs. Positions come from model XZ coordinates converted to
 * screen points by GeometryInfo.PointXZPtoPointS and shifted by small pixel offsets. Recalculate
 * needs the three-argument constructor first, because the parameterless one leaves the labels
 * null.
 */
using QuaveVia.PeldeRo_Utility;
using ParatiePlus.Drawing;
using ParatiePlus.Drawing.Util;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelChecker;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ParatiePlus.Drawing.Figure
{
    public class SlopeStabilityCenterOfGridsExtraInfoFigure : BaseFigure
    {
        /// <summary>
        /// Supplies the model's XMin, the top line and the slope-stability analysis property that
        /// Recalculate reads.
        /// </summary>
        readonly Stage Stage;
        /// <summary>
        /// Text shows "Z min", Text2 shows "D min", and TextA to TextD show the letters. They are
        /// created once and only repositioned afterwards.
        /// </summary>
        readonly System.Windows.Controls.Label Text;
        readonly System.Windows.Controls.Label Text2;
        readonly System.Windows.Controls.Label TextA;
        readonly System.Windows.Controls.Label TextB;
        readonly System.Windows.Controls.Label TextC;
        readonly System.Windows.Controls.Label TextD;

        public SlopeStabilityCenterOfGridsExtraInfoFigure()
        { }

        /// <summary>
        /// Each call to this constructor adds six new children to the given canvas.
        /// </summary>
        public SlopeStabilityCenterOfGridsExtraInfoFigure(GeometryInfo geometryInfo, System.Windows.Controls.Canvas canvas, Stage stage) : this()
        {
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            Stage = stage;

            Text = new System.Windows.Controls.Label();
            ParatiePlus.Util.FontManager.ApplyFontForResultsGrid(Text);
            Text.Foreground = System.Windows.Media.Brushes.Black;

            Text2 = new System.Windows.Controls.Label();
            ParatiePlus.Util.FontManager.ApplyFontForResultsGrid(Text2);
            Text2.Foreground = System.Windows.Media.Brushes.Black;

            TextA = new System.Windows.Controls.Label();
            ParatiePlus.Util.FontManager.ApplyFontForResultsGrid(TextA);
            TextA.Foreground = System.Windows.Media.Brushes.Black;

            TextB = new System.Windows.Controls.Label();
            ParatiePlus.Util.FontManager.ApplyFontForResultsGrid(TextB);
            TextB.Foreground = System.Windows.Media.Brushes.Black;

            TextC = new System.Windows.Controls.Label();
            ParatiePlus.Util.FontManager.ApplyFontForResultsGrid(TextC);
            TextC.Foreground = System.Windows.Media.Brushes.Black;

            TextD = new System.Windows.Controls.Label();
            ParatiePlus.Util.FontManager.ApplyFontForResultsGrid(TextD);
            TextD.Foreground = System.Windows.Media.Brushes.Black;

            Canvas.Children.Add(Text);
            Canvas.Children.Add(Text2);
            Canvas.Children.Add(TextA);
            Canvas.Children.Add(TextB);
            Canvas.Children.Add(TextC);
            Canvas.Children.Add(TextD);
        }
        /// <summary>
        /// Calls the BaseFigure cleanup and does nothing else.
        /// </summary>
        public void Destroy()
        {
            base.Destroy();
        }

        #region Mouse Event
        /// <summary>
        /// The hover and click overrides are empty, so the labels don't react to the mouse.
        /// </summary>
        protected override void MouseEnter(object sender, MouseEventArgs e)
        {
        }
        protected override void MouseLeave(object sender, MouseEventArgs e)
        {
        }

        protected override void SingleClick()
        {
        }
        protected override void Unselect()
        {
        }
        protected override void DoubleClick()
        {
        }
        #endregion

        public override void Recalculate()
        {
            Text.Content = "Z min";
            Text.MinWidth = 30;
            Text.MaxWidth = 400;
            Text.MinHeight = 30;
            // Forces a layout pass so the new content and size limits take effect before the label
            // is positioned.
            Text.UpdateLayout();
            // "Z min" sits at the model's left edge XMin, at height ZminForMaxRadiusGrid. Its top
            // is placed 20 px above the converted screen point.
            var point = GeometryInfo.PointXZPtoPointS(new PointXZ(Stage.Parent.XMin, Stage.SlopeStabilityAnalysisProperty.ZminForMaxRadiusGrid));
            Canvas.SetLeft(Text, point.X);
            Canvas.SetTop(Text, point.Y - 20);

            Text2.Content = "D min";
            Text2.MinWidth = 30;
            Text2.MaxWidth = 400;
            Text2.MinHeight = 30;
            Text2.UpdateLayout();
            // "D min" is measured down from the ground surface at XMin. For example, a top-line Z
            // of 10 and a DminForMinRadiusGrid of 3 put the label's anchor at Z = 7.
            var z = PeldeRo_Utility.GetZOnTopLineByX(Stage.TopLine, Stage.Parent.XMin.Value.Value);
            point = GeometryInfo.PointXZPtoPointS(new PointXZ(Stage.Parent.XMin.Value.Value,
                z - Stage.SlopeStabilityAnalysisProperty.DminForMinRadiusGrid.Value.Value));
            Canvas.SetLeft(Text2, point.X);
            Canvas.SetTop(Text2, point.Y - 20);

            TextA.Content = "A";
            TextA.MinWidth = 30;
            TextA.MaxWidth = 400;
            TextA.MinHeight = 30;
            TextA.UpdateLayout();
            // The letters are anchored directly at the points A to D stored on the analysis
            // property.
            point = GeometryInfo.PointXZPtoPointS(Stage.SlopeStabilityAnalysisProperty.PointA);
            // Offsets differ per letter: A and D move 1 px right, while B and C move 18 px left. A
            // and B rise 5 px, while C and D rise 15 px.
            Canvas.SetLeft(TextA, point.X + 1);
            Canvas.SetTop(TextA, point.Y - 5);

            TextB.Content = "B";
            TextB.MinWidth = 30;
            TextB.MaxWidth = 400;
            TextB.MinHeight = 30;
            TextB.UpdateLayout();
            point = GeometryInfo.PointXZPtoPointS(Stage.SlopeStabilityAnalysisProperty.PointB);
            Canvas.SetLeft(TextB, point.X - 18);
            Canvas.SetTop(TextB, point.Y - 5);

            TextC.Content = "C";
            TextC.MinWidth = 30;
            TextC.MaxWidth = 400;
            TextC.MinHeight = 30;
            TextC.UpdateLayout();
            point = GeometryInfo.PointXZPtoPointS(Stage.SlopeStabilityAnalysisProperty.PointC);
            Canvas.SetLeft(TextC, point.X - 18);
            Canvas.SetTop(TextC, point.Y - 15);

            TextD.Content = "D";
            TextD.MinWidth = 30;
            TextD.MaxWidth = 400;
            TextD.MinHeight = 30;
            TextD.UpdateLayout();
            point = GeometryInfo.PointXZPtoPointS(Stage.SlopeStabilityAnalysisProperty.PointD);
            Canvas.SetLeft(TextD, point.X + 1);
            Canvas.SetTop(TextD, point.Y - 15);
        }
    }
}
