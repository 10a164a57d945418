/*
 * Draws slope stability slice forces, or slice stresses when the stresses flag is set, as
 * horizontal result diagrams on top of ResultBaseMultipleHorizontalDO. The constructor passes the
 * data and a title chosen by the flag to the base, then replaces the base's empty legend brush
 * list. It sets the view and edit brushes from the graphic options and builds the ViewInfo
 * scaling. InitAfterConstructor runs last, once everything is set.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlusLocalization;
using ParatiePlus.Util;
using ParatieAnalysis.Result;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Linq;
using System.Collections.Generic;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class SlopeStabilitySliceForcesDO : ResultBaseMultipleHorizontalDO
    {
        private static readonly ILog logger =
          LogManager.GetLogger(typeof(SlopeStabilitySliceForcesDO));



        /// <summary>
        /// resultTop and resultBottom go to the base unchanged. minDisplacement and maxDisplacement
        /// serve only to find the largest magnitude for scaling.
        /// </summary>
        public SlopeStabilitySliceForcesDO(
            GeometryInfo geometryInfo,
            Canvas externalViewCanvas, Canvas externalSensitiveCanvas,
            Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas,
            List<List<CoordinateValuePair>> resultTop,
            List<List<CoordinateValuePair>> resultBottom,
            double zAverage, double minDisplacement, double maxDisplacement,
            string momentUom, List<string> extraTitle, bool isEnvelope,
            Wall wall, bool stresses, GraphicOptions graphicOptions) :
            base(geometryInfo, externalViewCanvas, externalSensitiveCanvas, externalEditCanvas,
                externalOverlayedInfoCanvas, resultTop, resultBottom, wall,
                stresses ? ResultsDiagramRes.TitleSliceStresses : ResultsDiagramRes.TitleSliceForces, momentUom,
                extraTitle, new List<Brush>(), false, isEnvelope, graphicOptions)
        {
            // Fill opacity is 32 of 255, about 12.5 percent, so the slate gray fill stays
            // translucent.
            byte alpha = 32;
            Color color = Colors.SlateGray;
            Color brushColor = color;
            brushColor.A = alpha;
            // The base received an empty brush list; two legend brushes are set here, with colours
            // chosen by the stresses flag.
            LegendBrushes = new List<Brush>();

            if (!stresses)
            {
                LegendBrushes.Add(new SolidColorBrush(Colors.SlateGray));
                LegendBrushes.Add(new SolidColorBrush(Colors.SlateBlue));
            }
            else
            {
                LegendBrushes.Add(new SolidColorBrush(Colors.DarkRed));
                LegendBrushes.Add(new SolidColorBrush(Colors.DarkCyan));
            }

            ViewResultBaseFigure.StrokeThicknessOriginal = 1.0;
            // Without colour graphics, the stroke is black and the fill uses alpha 0, so nothing
            // is filled.
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ?
                    new SolidColorBrush(color) : new SolidColorBrush(Colors.Black);
            ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor ? new SolidColorBrush(brushColor) :
                    new SolidColorBrush(Color.FromArgb(0, color.R, color.G, color.B));

            //eine BrushList für die Formatierung der Diagramme von ST/Sh bzw. links und rechts
            ViewResultBaseFigure.StrokeBrushList = new List<Brush>();
            if (!stresses)
            {
                ViewResultBaseFigure.StrokeBrushList.Add(new SolidColorBrush(Colors.SlateGray));
                ViewResultBaseFigure.StrokeBrushList.Add(new SolidColorBrush(Colors.SlateBlue));
            }
            else
            {
                ViewResultBaseFigure.StrokeBrushList.Add(new SolidColorBrush(Colors.DarkRed));
                ViewResultBaseFigure.StrokeBrushList.Add(new SolidColorBrush(Colors.DarkCyan));
            }

            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // Only the on-screen version gives the edit figure the translucent fill.
                EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(alpha, color.R, color.G, color.B));
            }

            // Repaints after all brushes are assigned so the view figure picks them up.
            ViewResultBaseFigure.RepaintWithBrushes();

            double distanceNorm = (double)ServiceLocator.ApplicationService.NormalizationDistanceForHorizontalGraphs();
            // Largest magnitude: for min -30 and max 12, max is 30.
            double max = Math.Max(Math.Abs(maxDisplacement), Math.Abs(minDisplacement));
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // On screen, the scaling comes from the stored view info, looked up by result
                // type, the wall's placement and id -1, then built from max, zAverage and the
                // normalisation distance.
                ViewInfo = (ParatieHorizontalResultViewInfo)ServiceLocator.ApplicationService.ParatieViewInfo
                    .GetByType(stresses ? ResultType.SLICE_STRESS : ResultType.SLICE_FORCE)
                    .GetByPlacement(wall.WallPlacement).GetById(-1)
                    .GetViewInfo(max, zAverage, distanceNorm);
            }
            else
            {
                // The printable version builds its own view info from the same three values and
                // derives the value-to-Z factor from the graphic options.
                ViewInfo = new ParatieHorizontalResultViewInfo();
                ViewInfo.DistanceNormalization = distanceNorm;
                ViewInfo.DeltaZ = zAverage;
                ViewInfo.MaxValue = max;
                ViewInfo.SetValueToZFactor(graphicOptions);
            }
            InitAfterConstructor();
        }
    }
}
