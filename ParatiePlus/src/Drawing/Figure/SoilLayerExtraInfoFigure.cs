/*
 * Shows Ka and Kp text labels for one soil layer beside the left and right walls of the current
 * design section on a WPF canvas. The constructor takes the layer from the model object and looks
 * up its stratigraphy. It reads the current stage and design assumption and takes the design
 * section from the stage. It then creates eight labels, one Ka and one Kp for each side of each
 * wall, and adds all of them to the canvas. Recalculate then works through each wall and each
 * side: it detaches labels that do not apply and re-adds those that do, placing them at the wall's
 * canvas x and the elevation where SoilAnalyzer finds the layer on that side. Labels to the left
 * of a wall are right-aligned against it using their measured width, labels to the right start
 * just past it, and Kp sits one row under Ka.
 */
using log4net;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using ParatiePlus.Util;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// A BaseFigure whose ModelObject is expected to be a SoilLayer. It owns eight labels and keeps
    /// their membership in Canvas.Children in step with the section's walls each time Recalculate
    /// runs.
    /// </summary>
    public class SoilLayerExtraInfoFigure : BaseFigure
    {
        #region Attributes

        private static readonly ILog logger = LogManager.GetLogger(typeof(SoilLayerExtraInfoFigure));

        /// <summary>
        /// Label names read as Text, then the coefficient (Ka or Kp), then the wall (WallLeft or
        /// WallRight), then the side of that wall (SideLeft or SideRight). SideLeft labels are
        /// placed to the left of the wall's canvas x and SideRight labels to its right.
        /// </summary>
        public Label TextForKaWallLeftSideLeft;
        public Label TextForKpWallLeftSideLeft;

        public Label TextForKaWallLeftSideRight;
        public Label TextForKpWallLeftSideRight;

        public Label TextForKaWallRightSideLeft;
        public Label TextForKpWallRightSideLeft;

        public Label TextForKaWallRightSideRight;
        public Label TextForKpWallRightSideRight;

        /// <summary>
        /// Context for the labels, filled in by the constructor. Recalculate uses whatever these
        /// public fields hold when it runs; Stage and DesignAssumption are read from the
        /// application service only at construction.
        /// </summary>
        public SoilLayer SoilLayer;
        public Stratigraphy Stratigraphy;
        public Stage Stage;
        public DesignSection DesignSection;
        public DesignAssumption DesignAssumption;

        #endregion

        #region Constructor

        public SoilLayerExtraInfoFigure() : base() { }

        /// <summary>
        /// Order matters here: ModelObject must be set before the cast to SoilLayer, and Stage must
        /// be read before DesignSection, because the section is taken from Stage.Parent. If
        /// modelObject is not a SoilLayer, the as-cast leaves SoilLayer null, and that null is
        /// passed on to the stratigraphy lookup.
        /// </summary>
        public SoilLayerExtraInfoFigure(GeometryInfo geometryInfo, Canvas canvas, BaseModelObject modelObject) : this()
        {
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;

            // Cast del modelObject a SoilLayer
            SoilLayer = ModelObject as SoilLayer;
            // If this lookup gives null, Recalculate skips every elevation query, and each enabled
            // wall loses both of its side label pairs.
            Stratigraphy = ServiceLocator.MainModelService.GetStratigraphyBySoilLayer(SoilLayer);

            this.Stage = ServiceLocator.ApplicationService.CurrentStage;
            this.DesignAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            this.DesignSection = Stage.Parent;

            // All eight labels are created and put on the canvas before any content or position is
            // known. Recalculate later removes the ones that do not apply and places the rest.
            TextForKaWallLeftSideRight = new();
            TextForKaWallLeftSideLeft = new();

            TextForKaWallRightSideRight = new();
            TextForKaWallRightSideLeft = new();

            TextForKpWallLeftSideRight = new();
            TextForKpWallLeftSideLeft = new();

            TextForKpWallRightSideRight = new();
            TextForKpWallRightSideLeft = new();

            // Fonts are applied once here. Recalculate only changes size limits, foreground,
            // content and position, so a label removed and re-added keeps its font.
            FontManager.ApplyFontForSoilLayer(TextForKaWallLeftSideRight);
            FontManager.ApplyFontForSoilLayer(TextForKaWallLeftSideLeft);

            FontManager.ApplyFontForSoilLayer(TextForKaWallRightSideRight);
            FontManager.ApplyFontForSoilLayer(TextForKaWallRightSideLeft);

            FontManager.ApplyFontForSoilLayer(TextForKpWallLeftSideRight);
            FontManager.ApplyFontForSoilLayer(TextForKpWallLeftSideLeft);

            FontManager.ApplyFontForSoilLayer(TextForKpWallRightSideRight);
            FontManager.ApplyFontForSoilLayer(TextForKpWallRightSideLeft);


            Canvas.Children.Add(TextForKaWallLeftSideRight);
            Canvas.Children.Add(TextForKaWallLeftSideLeft);

            Canvas.Children.Add(TextForKaWallRightSideRight);
            Canvas.Children.Add(TextForKaWallRightSideLeft);

            Canvas.Children.Add(TextForKpWallLeftSideRight);
            Canvas.Children.Add(TextForKpWallLeftSideLeft);

            Canvas.Children.Add(TextForKpWallRightSideRight);
            Canvas.Children.Add(TextForKpWallRightSideLeft);


        }

        #endregion

        #region Methods

        protected override void Unselect()
        {
            base.Unselect();
        }

        /// <summary>
        /// Rebuilds the whole label state from the current fields in a fixed order: size limits,
        /// then colour, then the left wall, then the right wall, each handling its left side before
        /// its right side. Every add and remove is guarded by a Contains check, so repeated calls
        /// never add a label twice or fail on a label that is already gone.
        /// </summary>
        public override void Recalculate()
        {
            // Offsets in canvas units. X is the gap between a label and the wall line. Y steps
            // rows downward from the layer's elevation, so Ka is placed 17 below the anchor point
            // and Kp 34 below it.
            double textPositionOffsetX = 10;
            double textPositionOffsetY = 17;

            // These limits keep the ActualWidth used for left-side placement between 40 and 300. A
            // left-side label's left edge therefore ends up between 50 and 310 units left of the
            // wall.
            TextForKaWallLeftSideRight.MinHeight = 30;
            TextForKaWallLeftSideRight.MinWidth = 40;
            TextForKaWallLeftSideRight.MaxWidth = 300;

            TextForKaWallLeftSideLeft.MinHeight = 30;
            TextForKaWallLeftSideLeft.MinWidth = 40;
            TextForKaWallLeftSideLeft.MaxWidth = 300;

            TextForKaWallRightSideRight.MinHeight = 30;
            TextForKaWallRightSideRight.MinWidth = 40;
            TextForKaWallRightSideRight.MaxWidth = 300;

            TextForKaWallRightSideLeft.MinHeight = 30;
            TextForKaWallRightSideLeft.MinWidth = 40;
            TextForKaWallRightSideLeft.MaxWidth = 300;

            TextForKpWallLeftSideRight.MinHeight = 30;
            TextForKpWallLeftSideRight.MinWidth = 40;
            TextForKpWallLeftSideRight.MaxWidth = 300;

            TextForKpWallLeftSideLeft.MinHeight = 30;
            TextForKpWallLeftSideLeft.MinWidth = 40;
            TextForKpWallLeftSideLeft.MaxWidth = 300;

            TextForKpWallRightSideRight.MinHeight = 30;
            TextForKpWallRightSideRight.MinWidth = 40;
            TextForKpWallRightSideRight.MaxWidth = 300;

            TextForKpWallRightSideLeft.MinHeight = 30;
            TextForKpWallRightSideLeft.MinWidth = 40;
            TextForKpWallRightSideLeft.MaxWidth = 300;

            // Colour is changed only when both the section and its AnalysisProperty exist.
            // Otherwise the labels keep whatever Foreground they already had.
            if(DesignSection != null)
            {
                if (DesignSection.AnalysisProperty != null)
                {
                    // When UseKaKp is set, all eight labels turn red; otherwise they turn black. A
                    // new brush is created for each label on every call.
                    if (DesignSection.AnalysisProperty.UseKaKp)
                    {
                        this.TextForKaWallLeftSideLeft.Foreground = new SolidColorBrush(Colors.Red);
                        this.TextForKaWallLeftSideRight.Foreground = new SolidColorBrush(Colors.Red);

                        this.TextForKaWallRightSideLeft.Foreground = new SolidColorBrush(Colors.Red);
                        this.TextForKaWallRightSideRight.Foreground = new SolidColorBrush(Colors.Red);

                        this.TextForKpWallLeftSideLeft.Foreground = new SolidColorBrush(Colors.Red);
                        this.TextForKpWallLeftSideRight.Foreground = new SolidColorBrush(Colors.Red);

                        this.TextForKpWallRightSideLeft.Foreground = new SolidColorBrush(Colors.Red);
                        this.TextForKpWallRightSideRight.Foreground = new SolidColorBrush(Colors.Red);
                    }
                    else
                    {
                        this.TextForKaWallLeftSideLeft.Foreground = new SolidColorBrush(Colors.Black);
                        this.TextForKaWallLeftSideRight.Foreground = new SolidColorBrush(Colors.Black);

                        this.TextForKaWallRightSideLeft.Foreground = new SolidColorBrush(Colors.Black);
                        this.TextForKaWallRightSideRight.Foreground = new SolidColorBrush(Colors.Black);

                        this.TextForKpWallLeftSideLeft.Foreground = new SolidColorBrush(Colors.Black);
                        this.TextForKpWallLeftSideRight.Foreground = new SolidColorBrush(Colors.Black);

                        this.TextForKpWallRightSideLeft.Foreground = new SolidColorBrush(Colors.Black);
                        this.TextForKpWallRightSideRight.Foreground = new SolidColorBrush(Colors.Black);
                    }
                }
            }

            // WALL LEFT

            if (DesignSection?.WallLeft == null || DesignSection.WallLeft.IsEnabled == false)
            {
                // A missing section, a missing left wall or a disabled left wall detaches all four
                // left-wall labels. The Contains checks make each removal a no-op for a label that
                // is already off the canvas.
                if (Canvas.Children.Contains(TextForKaWallLeftSideRight))
                {
                    Canvas.Children.Remove(TextForKaWallLeftSideRight);
                }

                if (Canvas.Children.Contains(TextForKaWallLeftSideLeft))
                {
                    Canvas.Children.Remove(TextForKaWallLeftSideLeft);
                }

                if (Canvas.Children.Contains(TextForKpWallLeftSideRight))
                {
                    Canvas.Children.Remove(TextForKpWallLeftSideRight);
                }

                if (Canvas.Children.Contains(TextForKpWallLeftSideLeft))
                {
                    Canvas.Children.Remove(TextForKpWallLeftSideLeft);
                }
            }
            else
            {
                // The two sides of the wall are looked up independently. One side can show labels
                // while the other shows none, when the analyzer finds no elevation for the layer
                // on that side.
                Wall wallLeft = DesignSection.WallLeft;

                double? elevationLeft =null;
                if (Stratigraphy != null)
                {
                    // true selects the wall's left side and false, two steps below, selects its
                    // right side. GetElevationLayerNearWall turns this flag into position code 1
                    // or 2 for SoilAnalyzer.
                    elevationLeft = GetElevationLayerNearWall(Stage, SoilLayer, Stratigraphy, wallLeft, true);
                }

                double? elevationRight = null;
                if (Stratigraphy != null)
                {
                    elevationRight = GetElevationLayerNearWall(Stage, SoilLayer, Stratigraphy, wallLeft, false);
                }

                if (elevationLeft != null)
                {
                    // Both labels on this side share one anchor: the wall's X converted with
                    // XPtoXS, and this side's elevation converted with ZPtoYS.
                    double pointStoX = this.GeometryInfo.XPtoXS(wallLeft.X.Value.Value);
                    double pointStoZ = this.GeometryInfo.ZPtoYS(elevationLeft.Value);

                    // This re-adds labels that an earlier Recalculate may have removed. Adding a
                    // label that is already a child of this canvas would throw, hence the guard.
                    if (!Canvas.Children.Contains(TextForKaWallLeftSideLeft))
                    {
                        Canvas.Children.Add(TextForKaWallLeftSideLeft);
                    }

                    if (!Canvas.Children.Contains(TextForKpWallLeftSideLeft))
                    {
                        Canvas.Children.Add(TextForKpWallLeftSideLeft);
                    }

                    // These two values decide whether each label gets new text and a new position.
                    // A label whose value is null stays on the canvas with whatever content and
                    // position it already had.
                    double? kaValue = GetKaValue(wallLeft, Stage, SoilLayer, DesignAssumption, true);
                    double? kpValue = GetKpValue(wallLeft, Stage, SoilLayer, DesignAssumption, true);

                    if (kaValue != null)
                    {
                        // The text is built as Ka, plus cv for a CLAY soil, then " = " and the
                        // value rounded to three decimals with culture-dependent ToString. For
                        // example, a clay layer with 0.33333 gives "Kacv = 0.333", with the
                        // decimal separator set by the current culture. SoilLayer.Soil must be
                        // non-null here.
                        string text = "Ka";
                        if (SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                        {
                            text = text + "cv";
                        }

                        text = text + " = ";
                        text = text + Math.Round(kaValue.Value, 3).ToString();
                        TextForKaWallLeftSideLeft.Content = text;

                        // UpdateLayout lets ActualWidth reflect the new text. If the width is
                        // still 0, the label is measured with unlimited space and arranged at its
                        // desired size, so a width exists before the next step uses it to
                        // right-align the label.
                        TextForKaWallLeftSideLeft.UpdateLayout();
                        if (TextForKaWallLeftSideLeft.ActualWidth == 0)
                        {
                            TextForKaWallLeftSideLeft.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                            var newLayoutInfo = new Rect(TextForKaWallLeftSideLeft.DesiredSize);
                            TextForKaWallLeftSideLeft.Arrange(newLayoutInfo);
                        }

                        // Right-aligns the label against the wall. With the wall at canvas x 200
                        // and a label 60 wide, Left = 200 - 60 - 10 = 130, leaving a 10-unit gap;
                        // Top is the elevation's canvas y plus 17.
                        Canvas.SetLeft(TextForKaWallLeftSideLeft, pointStoX - TextForKaWallLeftSideLeft.ActualWidth - textPositionOffsetX);
                        Canvas.SetTop(TextForKaWallLeftSideLeft, pointStoZ + textPositionOffsetY);
                    }

                    if (kpValue != null)
                    {
                        string text = "Kp";
                        if (SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                        {
                            text = text + "cv";
                        }

                        text = text + " = ";
                        text = text + Math.Round(kpValue.Value, 3).ToString();
                        TextForKpWallLeftSideLeft.Content = text;

                        TextForKpWallLeftSideLeft.UpdateLayout();
                        if (TextForKpWallLeftSideLeft.ActualWidth == 0)
                        {
                            TextForKpWallLeftSideLeft.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                            var newLayoutInfo = new Rect(TextForKpWallLeftSideLeft.DesiredSize);
                            TextForKpWallLeftSideLeft.Arrange(newLayoutInfo);
                        }

                        Canvas.SetLeft(TextForKpWallLeftSideLeft, pointStoX - TextForKpWallLeftSideLeft.ActualWidth - textPositionOffsetX);
                        // Kp sits one row under Ka: with the elevation at canvas y 400, Ka's Top
                        // is 417 and Kp's Top is 434.
                        Canvas.SetTop(TextForKpWallLeftSideLeft, pointStoZ + 2 * textPositionOffsetY);
                    }
                }
                else
                {
                    // With no elevation on this side, whether from no stratigraphy or an empty
                    // analyzer result, only this side's pair is removed. The other side of the
                    // same wall is left untouched.
                    if (Canvas.Children.Contains(TextForKaWallLeftSideLeft))
                    {
                        Canvas.Children.Remove(TextForKaWallLeftSideLeft);
                    }

                    if (Canvas.Children.Contains(TextForKpWallLeftSideLeft))
                    {
                        Canvas.Children.Remove(TextForKpWallLeftSideLeft);
                    }
                }

                if (elevationRight != null)
                {
                    // Right side of the left wall: it uses the same anchor x as before, but the
                    // right-side elevation for y.
                    double pointStoX = this.GeometryInfo.XPtoXS(wallLeft.X.Value.Value);
                    double pointStoZ = this.GeometryInfo.ZPtoYS(elevationRight.Value);

                    if (!Canvas.Children.Contains(TextForKaWallLeftSideRight))
                    {
                        Canvas.Children.Add(TextForKaWallLeftSideRight);
                    }

                    if (!Canvas.Children.Contains(TextForKpWallLeftSideRight))
                    {
                        Canvas.Children.Add(TextForKpWallLeftSideRight);
                    }

                    double? kaValue = GetKaValue(wallLeft, Stage, SoilLayer, DesignAssumption, false);
                    double? kpValue = GetKpValue(wallLeft, Stage, SoilLayer, DesignAssumption, false);

                    if (kaValue != null)
                    {
                        // Same text pattern as on the left side, but here the number goes through
                        // NumericUtils.PrintFormat instead of Math.Round(value, 3).ToString().
                        string text = "Ka";
                        if (SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                        {
                            text = text + "cv";
                        }

                        text = text + " = ";
                        text = text + NumericUtils.PrintFormat(kaValue.Value);
                        TextForKaWallLeftSideRight.Content = text;

                        // The same fallback measure and arrange as before. Labels on this side do
                        // not use their width for placement, so this only readies the label's own
                        // layout.
                        TextForKaWallLeftSideRight.UpdateLayout();
                        if (TextForKaWallLeftSideRight.ActualWidth == 0)
                        {
                            TextForKaWallLeftSideRight.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                            var newLayoutInfo = new Rect(TextForKaWallLeftSideRight.DesiredSize);
                            TextForKaWallLeftSideRight.Arrange(newLayoutInfo);
                        }

                        // Right-side labels start at the wall plus the 10-unit gap and grow
                        // rightwards; with the wall at canvas x 200, Left is 210 whatever the
                        // label's width.
                        Canvas.SetLeft(TextForKaWallLeftSideRight, pointStoX + textPositionOffsetX);
                        Canvas.SetTop(TextForKaWallLeftSideRight, pointStoZ + textPositionOffsetY);
                    }

                    if (kpValue != null)
                    {
                        string text = "Kp";
                        if (SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                        {
                            text = text + "cv";
                        }

                        text = text + " = ";
                        text = text + NumericUtils.PrintFormat(kpValue.Value);
                        TextForKpWallLeftSideRight.Content = text;

                        TextForKpWallLeftSideRight.UpdateLayout();
                        if (TextForKpWallLeftSideRight.ActualWidth == 0)
                        {
                            TextForKpWallLeftSideRight.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                            var newLayoutInfo = new Rect(TextForKpWallLeftSideRight.DesiredSize);
                            TextForKpWallLeftSideRight.Arrange(newLayoutInfo);
                        }

                        Canvas.SetLeft(TextForKpWallLeftSideRight, pointStoX + textPositionOffsetX);
                        // Kp again sits one row (17 units) under Ka, at the elevation's canvas y
                        // plus 34.
                        Canvas.SetTop(TextForKpWallLeftSideRight, pointStoZ + 2 * textPositionOffsetY);
                    }
                }
                else
                {
                    // If the right side has no elevation, only the right-side pair of the left
                    // wall is removed.
                    if (Canvas.Children.Contains(TextForKaWallLeftSideRight))
                    {
                        Canvas.Children.Remove(TextForKaWallLeftSideRight);
                    }

                    if (Canvas.Children.Contains(TextForKpWallLeftSideRight))
                    {
                        Canvas.Children.Remove(TextForKpWallLeftSideRight);
                    }
                }
            }

            // WALL RIGHT

            if (DesignSection?.WallRight == null || DesignSection.WallRight.IsEnabled == false)
            {
                // The right wall mirrors the left-wall logic with its own four labels. A missing
                // section, or a missing or disabled right wall, removes all four.
                if (Canvas.Children.Contains(TextForKaWallRightSideRight))
                {
                    Canvas.Children.Remove(TextForKaWallRightSideRight);
                }

                if (Canvas.Children.Contains(TextForKaWallRightSideLeft))
                {
                    Canvas.Children.Remove(TextForKaWallRightSideLeft);
                }

                if (Canvas.Children.Contains(TextForKpWallRightSideRight))
                {
                    Canvas.Children.Remove(TextForKpWallRightSideRight);
                }

                if (Canvas.Children.Contains(TextForKpWallRightSideLeft))
                {
                    Canvas.Children.Remove(TextForKpWallRightSideLeft);
                }
            }
            else
            {
                // The elevations are queried again for this wall, because SoilAnalyzer takes the
                // wall as an argument. Both sides share wallRight's X as their anchor x.
                Wall wallRight = DesignSection.WallRight;
                
                double? elevationLeft = null;
                if (Stratigraphy != null)
                {
                    elevationLeft = GetElevationLayerNearWall(Stage, SoilLayer, Stratigraphy, wallRight, true);
                }

                double? elevationRight = null;
                if (Stratigraphy != null)
                {
                    elevationRight = GetElevationLayerNearWall(Stage, SoilLayer, Stratigraphy, wallRight, false);
                }
                if (elevationLeft != null)
                {
                    double pointStoX = this.GeometryInfo.XPtoXS(wallRight.X.Value.Value);
                    double pointStoZ = this.GeometryInfo.ZPtoYS(elevationLeft.Value);

                    if (!Canvas.Children.Contains(TextForKaWallRightSideLeft))
                    {
                        Canvas.Children.Add(TextForKaWallRightSideLeft);
                    }

                    if (!Canvas.Children.Contains(TextForKpWallRightSideLeft))
                    {
                        Canvas.Children.Add(TextForKpWallRightSideLeft);
                    }

                    // Left side of the right wall: the flag true picks the left-side values,
                    // matching the left elevation used for the anchor.
                    double? kaValue = GetKaValue(wallRight, Stage, SoilLayer, DesignAssumption, true);
                    double? kpValue = GetKpValue(wallRight, Stage, SoilLayer, DesignAssumption, true);

                    if (kaValue != null)
                    {
                        string text = "Ka";
                        if (SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                        {
                            text = text + "cv";
                        }

                        text = text + " = ";
                        text = text + NumericUtils.PrintFormat(kaValue.Value);
                        TextForKaWallRightSideLeft.Content = text;

                        TextForKaWallRightSideLeft.UpdateLayout();
                        if (TextForKaWallRightSideLeft.ActualWidth == 0)
                        {
                            TextForKaWallRightSideLeft.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                            var newLayoutInfo = new Rect(TextForKaWallRightSideLeft.DesiredSize);
                            TextForKaWallRightSideLeft.Arrange(newLayoutInfo);
                        }

                        // Left-of-wall placement. A label 80 wide at wall x 500 gets Left = 500 -
                        // 80 - 10 = 410, and its right edge sits 10 units short of the wall.
                        Canvas.SetLeft(TextForKaWallRightSideLeft, pointStoX - TextForKaWallRightSideLeft.ActualWidth - textPositionOffsetX);
                        Canvas.SetTop(TextForKaWallRightSideLeft, pointStoZ + textPositionOffsetY);
                    }

                    if (kpValue != null)
                    {
                        string text = "Kp";
                        if (SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                        {
                            text = text + "cv";
                        }

                        text = text + " = ";
                        text = text + NumericUtils.PrintFormat(kpValue.Value);
                        TextForKpWallRightSideLeft.Content = text;

                        TextForKpWallRightSideLeft.UpdateLayout();
                        if (TextForKpWallRightSideLeft.ActualWidth == 0)
                        {
                            TextForKpWallRightSideLeft.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                            var newLayoutInfo = new Rect(TextForKpWallRightSideLeft.DesiredSize);
                            TextForKpWallRightSideLeft.Arrange(newLayoutInfo);
                        }

                        Canvas.SetLeft(TextForKpWallRightSideLeft, pointStoX - TextForKpWallRightSideLeft.ActualWidth - textPositionOffsetX);
                        Canvas.SetTop(TextForKpWallRightSideLeft, pointStoZ + 2 * textPositionOffsetY);
                    }
                }
                else
                {
                    // If the left side has no elevation, only the right wall's left-side pair is
                    // detached. Its right-side pair is handled separately below.
                    if (Canvas.Children.Contains(TextForKaWallRightSideLeft))
                    {
                        Canvas.Children.Remove(TextForKaWallRightSideLeft);
                    }

                    if (Canvas.Children.Contains(TextForKpWallRightSideLeft))
                    {
                        Canvas.Children.Remove(TextForKpWallRightSideLeft);
                    }
                }

                if (elevationRight != null)
                {
                    // Right side of the right wall: the anchor y comes from the right-side
                    // elevation.
                    double pointStoX = GeometryInfo.XPtoXS(wallRight.X.Value.Value);
                    double pointStoZ = GeometryInfo.ZPtoYS(elevationRight.Value);

                    if (!Canvas.Children.Contains(TextForKaWallRightSideRight))
                    {
                        Canvas.Children.Add(TextForKaWallRightSideRight);
                    }

                    if (!Canvas.Children.Contains(TextForKpWallRightSideRight))
                    {
                        Canvas.Children.Add(TextForKpWallRightSideRight);
                    }

                    double? kaValue = GetKaValue(wallRight, Stage, SoilLayer, DesignAssumption, false);
                    double? kpValue = GetKpValue(wallRight, Stage, SoilLayer, DesignAssumption, false);

                    if (kaValue != null)
                    {
                        string text = "Ka";
                        if (SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                        {
                            text = text + "cv";
                        }

                        text = text + " = ";
                        text = text + NumericUtils.PrintFormat(kaValue.Value);
                        TextForKaWallRightSideRight.Content = text;

                        TextForKaWallRightSideRight.UpdateLayout();
                        if (TextForKaWallRightSideRight.ActualWidth == 0)
                        {
                            TextForKaWallRightSideRight.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                            var newLayoutInfo = new Rect(TextForKaWallRightSideRight.DesiredSize);
                            TextForKaWallRightSideRight.Arrange(newLayoutInfo);
                        }

                        // Left is the wall x plus 10; with the wall at 500, the label starts at
                        // 510.
                        Canvas.SetLeft(TextForKaWallRightSideRight, pointStoX + textPositionOffsetX);
                        Canvas.SetTop(TextForKaWallRightSideRight, pointStoZ + textPositionOffsetY);
                    }

                    if (kpValue != null)
                    {
                        string text = "Kp";
                        if (SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                        {
                            text = text + "cv";
                        }

                        text = text + " = ";
                        text = text + NumericUtils.PrintFormat(kpValue.Value);
                        TextForKpWallRightSideRight.Content = text;
                        TextForKpWallRightSideRight.UpdateLayout();
                        if (TextForKpWallRightSideRight.ActualWidth == 0)
                        {
                            TextForKpWallRightSideRight.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                            var newLayoutInfo = new Rect(TextForKpWallRightSideRight.DesiredSize);
                            TextForKpWallRightSideRight.Arrange(newLayoutInfo);
                        }

                        Canvas.SetLeft(TextForKpWallRightSideRight, pointStoX + textPositionOffsetX);
                        // Kp row: 34 units below the right-side elevation's canvas y, under the Ka
                        // label at 17.
                        Canvas.SetTop(TextForKpWallRightSideRight, pointStoZ + 2 * textPositionOffsetY);
                    }
                }
                else
                {
                    // If the right side has no elevation, the last pair is detached. After this,
                    // every label's canvas membership matches the current section state.
                    if (Canvas.Children.Contains(TextForKaWallRightSideRight))
                    {
                        Canvas.Children.Remove(TextForKaWallRightSideRight);
                    }

                    if (Canvas.Children.Contains(TextForKpWallRightSideRight))
                    {
                        Canvas.Children.Remove(TextForKpWallRightSideRight);
                    }
                }
            }
        }



        // Getters e conversione
        public Point GetMouseXY()
        {
            // Returns the current mouse position relative to this figure's canvas, in canvas
            // coordinates.
            return Mouse.GetPosition(Canvas);
        }

        /// <summary>
        /// Converts a canvas point, such as the result of GetMouseXY, into a PointXZ via
        /// GeometryInfo.PointStoPointXZP.
        /// </summary>
        public PointXZ ConvertToXZ(Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);
        }

        /// <summary>
        /// Asks SoilAnalyzer for the layer's elevation pairs on one side of the wall, passing 1 for
        /// left and 2 for right. It returns the second value of the first pair. A null or empty
        /// list gives null, which Recalculate treats as "no labels on this side". Only the first
        /// pair is read; any further pairs are ignored.
        /// </summary>
        private double? GetElevationLayerNearWall(Stage stage, SoilLayer soilLayer, Stratigraphy stratigraphy, Wall wall, bool left)
        {
            int wallRelativePosition = left == true ? 1 : 2;
            List<Tuple<double, double>> elevations = SoilAnalyzer.GetElevationsForSoilOnWall(stage, soilLayer, stratigraphy, wall, wallRelativePosition);
            if (elevations != null && elevations.Count > 0)
            {
                return elevations[0].Item2;
            }
            return null;
        }

        private double? GetKaValue(Wall wall, Stage stage, SoilLayer soilLayer, DesignAssumption designAssumption, bool left)
        {
            return null;

        }

        private double? GetKpValue(Wall wall, Stage stage, SoilLayer soilLayer, DesignAssumption designAssumption, bool left)
        {
            return null;

        }

        #endregion
    }
}
