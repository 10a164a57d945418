/*
 * Draws a soil result diagram along a wall and, for the SOIL_GRADIENT type only, adds text labels
 * showing the soil state at chosen depths. The constructors set the brushes and the view scaling,
 * then call InitAfterConstructor. For gradients they also create a private label canvas inside the
 * supplied extra-info canvas and register RecalculateState as the callback. RecalculateState
 * rebuilds every label from the state lists and places each one at the diagram's value for the
 * same depth. The two-canvas Destroy clears those labels and detaches the label canvas.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using log4net;
using ParatieAnalysis.Result;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using ParatiePlus.Drawing.Util;

namespace ParatiePlus.Drawing.DrawingObject
{
    internal class ResultSoilDO : ResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultSoilDO));

        /// <summary>
        /// Child of the caller's extra-info canvas that holds only the state labels, so they can be
        /// cleared without touching anything else there; it is created only for SOIL_GRADIENT, and
        /// RecalculateState and the two-canvas Destroy both depend on it.
        /// </summary>
        private Canvas ExtraInfoCanvas;

        /// <summary>
        /// Depth/text pairs for each side's labels, stored only for SOIL_GRADIENT; while null, that
        /// side gets no labels.
        /// </summary>
        private List<ZValueStringPair> leftStateList = null;
        private List<ZValueStringPair> rightStateList = null;
        /// <summary>
        /// Kept for turning model points into screen points and for the screen scale PUZS used to
        /// space labels.
        /// </summary>
        private GeometryInfo localGeometryInfo;

        public ResultType ResultType;

        public ResultSoilDO(ResultType type,
            GeometryInfo geometryInfo, Canvas drawingCanvas, Canvas sensitiveCanvas, Canvas editCanvas,
            Canvas overlayedCanvas, Canvas extraInfoCanvas,
            List<ZValuePair> leftResultList, List<ZValuePair> rightResultList,
			List<ZValueStringPair> leftStateList, List<ZValueStringPair> rightStateList,
			Wall wall, double max, string uom, bool isEnvelope, GraphicOptions graphicOptions)
            : base(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas,
            leftResultList, rightResultList, wall, graphicOptions.GetResultsDiagramRes(type), uom, "",
            isEnvelope, graphicOptions)
        {
            ResultType = type;
			// For any other type the label canvas, geometry copy and state lists stay null.
			if (ResultType == ResultType.SOIL_GRADIENT)
			{
				CallbackRecalculate = RecalculateState;
				ExtraInfoCanvas = new Canvas();
				extraInfoCanvas?.Children.Add(ExtraInfoCanvas);
				localGeometryInfo = geometryInfo;
				this.leftStateList = leftStateList;
				this.rightStateList = rightStateList;
			}

            // In colour mode the fill is a half-transparent tint (alpha 128); otherwise its alpha
            // is 0, so only the black outline is visible.
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ? new SolidColorBrush(System.Windows.Media.Colors.Blue) : new SolidColorBrush(System.Windows.Media.Colors.Black);
			ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor ? new SolidColorBrush(System.Windows.Media.Color.FromArgb(128, 255, 128, 255)) :
				new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 128, 255));
			
			// The edit figure's fill is set only for the interactive view, not for the printable
			// one.
			if (!graphicOptions.IsGraphAPrintableVersion)
				EditResultBaseFigure.Brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(128, 255, 128, 255) );
			ViewResultBaseFigure.RepaintWithBrushes();

            // On screen the scaling comes from the application's stored view settings for this
            // result type and wall placement under id -1, fitted to max; printing builds a fresh
            // view with zero offset whose value-to-x factor comes from the graphic options.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(type).
                    GetByPlacement(wall.WallPlacement).GetById(-1).GetViewInfo(max);
            }
            else
            {
                ViewInfo = new ParatieResultViewInfo();
                ViewInfo.DeltaX = 0;
                ViewInfo.MaxValue = max;
                ViewInfo.SetValueToXFactor(graphicOptions);
            }
            // Runs only after the brushes and ViewInfo have been set.
            InitAfterConstructor();
        }

        /// <summary>
        /// Overload with no extra-info canvas and no state lists; with SOIL_GRADIENT the label
        /// canvas is still created but attached to nothing, and RecalculateState adds no labels.
        /// </summary>
        public ResultSoilDO(ResultType type, GeometryInfo geometryInfo, Canvas drawingCanvas, Canvas sensitiveCanvas,
            Canvas editCanvas, Canvas overlayedCanvas, List<ZValuePair> leftResultList, List<ZValuePair> rightResultList,
            Wall wall, double max, string uom, bool isEnvelope,GraphicOptions graphicOptions)
            : this(type, geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas,
            overlayedCanvas, null, leftResultList, rightResultList, null, null, wall, 
            max, uom, isEnvelope, graphicOptions)
        {

        }

        /// <summary>
        /// Places a label for each kept state entry at the diagram point for its depth: left labels
        /// end at that point and right labels start at it.
        /// </summary>
        public void RecalculateState()
        {
            // Old labels are removed first, so repeated calls never stack duplicates.
            ExtraInfoCanvas.Children.RemoveRange(0, ExtraInfoCanvas.Children.Count);
            double fontSize = ServiceLocator.ApplicationService.Setting.ViewSetting.ResultGridFont.FontSize;
            double? lastZValue = null;
            if (leftStateList != null)
            {
                foreach (ZValueStringPair zvsp in leftStateList)
                {
                    // Entries whose trimmed text starts with REMOVE get no label and do not count
                    // for spacing.
                    if (!zvsp.Value.Trim().StartsWith("REMOVE"))
                    {
                        // A label is skipped when it would sit within twice the font size, in
                        // screen units, of the last accepted depth; with font size 12 and PUZS 50
                        // the depths must differ by more than 24 / 50 = 0.48.
                        if (lastZValue == null || System.Math.Abs(localGeometryInfo.PUZS * (zvsp.Z - lastZValue.Value)) > (2 * fontSize))
                        {
                            // The depth is recorded before the value lookup, so a depth with no
                            // matching result still blocks nearby labels.
                            lastZValue = zvsp.Z;
                            double? value = GetResultValueByZ(zvsp.Z, true);
                            if (value != null)
                            {
                                // Left values are negated to mirror the right side: with DeltaX 0,
                                // wall X 3, factor 0.5 and value 4 this gives 3 - 2 = 1, while the
                                // right side gives 3 + 2 = 5.
                                double y = ViewInfo.DeltaX + Wall.X.Value.Value + ViewInfo.ValueToXFactor * (-value.Value);
                                var ps = localGeometryInfo.PointXZPtoPointS(new PointXZ(y, zvsp.Z));
                                Label label = new Label();
                                ExtraInfoCanvas.Children.Add(label);
                                label.Content = zvsp.Value.Trim();
                                FontManager.ApplyFontForResultsGrid(label);
                                label.MinWidth = label.FontSize;
                                label.MinHeight = label.FontSize;
                                // If layout still leaves the width at 0, an explicit measure with
                                // unlimited space and an arrange at the desired size supply the
                                // ActualWidth and ActualHeight used below.
                                label.UpdateLayout();
                                if (label.ActualWidth == 0)
                                {
                                    label.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                                    label.Arrange(new Rect(label.DesiredSize));
                                }
                                // The label is centred vertically on the point, and its right edge
                                // sits at the point.
                                Canvas.SetTop(label, ps.Y - label.ActualHeight * 0.5);
                                Canvas.SetLeft(label, ps.X - label.ActualWidth);
                            }
                        }
                    }
                }
            }
            // Spacing restarts for the right side, so labels on one side never suppress labels on
            // the other.
            lastZValue = null;
            if (rightStateList != null)
            {
                foreach (ZValueStringPair zvsp in rightStateList)
                {
                    if (!zvsp.Value.Trim().StartsWith("REMOVE"))
                    {
                        if (lastZValue == null || System.Math.Abs(localGeometryInfo.PUZS * (zvsp.Z - lastZValue.Value)) > (2 * fontSize))
                        {
                            lastZValue = zvsp.Z;
                            double? value = GetResultValueByZ(zvsp.Z, false);
                            if (value != null)
                            {
                                double y = ViewInfo.DeltaX + Wall.X.Value.Value + ViewInfo.ValueToXFactor * value.Value;
                                var ps = localGeometryInfo.PointXZPtoPointS(new PointXZ(y, zvsp.Z));
                                Label label = new Label();
                                ExtraInfoCanvas.Children.Add(label);
                                label.Content = zvsp.Value.Trim();
                                FontManager.ApplyFontForResultsGrid(label);
                                label.MinWidth = label.FontSize;
                                label.MinHeight = label.FontSize;
                                label.UpdateLayout();
                                if (label.ActualWidth == 0)
                                {
                                    label.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                                    label.Arrange(new Rect(label.DesiredSize));
                                }
                                Canvas.SetTop(label, ps.Y - label.ActualHeight * 0.5);
                                // Right-side labels start at the point and extend to the right.
                                Canvas.SetLeft(label, ps.X);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tears down the base drawing on the sensitive canvas, then empties the label canvas and
        /// removes it from the extra-info canvas when one is given.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas, Canvas extraInfoCanvas)
        {
            Destroy(sensitiveCanvas);
            ExtraInfoCanvas.Children.RemoveRange(0, ExtraInfoCanvas.Children.Count);
            extraInfoCanvas?.Children.Remove(ExtraInfoCanvas);
		}

        /// <summary>
        /// Linear search for the first result whose Z equals the given depth exactly; any depth
        /// with no exact match yields null.
        /// </summary>
        private double? GetResultValueByZ(double z, bool left)
        {
            var list = left ? LeftResultList : RightResultList;

			foreach (ZValuePair zvp in list)
            {
                if (z == zvp.Z)
                    return zvp.Value;
            }
            return null;
        }
    }
}
