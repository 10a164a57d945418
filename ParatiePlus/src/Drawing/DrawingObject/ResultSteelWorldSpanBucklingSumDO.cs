/*
 * Draws the summed steel span buckling ratio as a result diagram along the wall of one wall
 * element, on top of the ResultBaseDO drawing code. The constructor hands the result list, the
 * wall and the localized title to the base, then sets the figure colours and repaints, then fixes
 * the scale in ViewInfo. InitAfterConstructor is called last, once brushes and ViewInfo are both
 * in place.
 */
using log4net;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatieAnalysis.Result;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultSteelWorldSpanBucklingSumDO : ResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultSteelWorldSpanBucklingSumDO));

        public ResultSteelWorldSpanBucklingSumDO(GeometryInfo geometryInfo, Canvas drawingCanvas, Canvas sensitiveCanvas, Canvas editCanvas, Canvas overlayedCanvas, List<ZValuePair> leftResultList, BaseWallElement wallElement, double maxValue, GraphicOptions graphicOptions) : base(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, null, leftResultList, wallElement.Wall, ResultsDiagramRes.TitleSteelSpanBucklingRatio, string.Empty, string.Empty, false, graphicOptions, true)
        {
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Colors.Blue) : new SolidColorBrush(Colors.Black);
            // In colour mode the fill is half transparent (alpha 128 of 255); otherwise the same
            // colour gets alpha 0, so the fill disappears and only the black outline shows.
            ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Color.FromArgb(128, 255, 128, 255)) : new SolidColorBrush(Color.FromArgb(0, 255, 128, 255));

            if (!graphicOptions.IsGraphAPrintableVersion)
                EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 255, 128, 255));
            // Runs after both brushes are assigned, so the repaint uses the new stroke and fill.
            ViewResultBaseFigure.RepaintWithBrushes();


            // On screen the scale comes from the application-wide view info, looked up by result
            // type, the wall's placement and id -1, with maxValue passed in. A printable graph
            // instead gets its own ParatieResultViewInfo with DeltaX 0, so it shares no state with
            // the on-screen diagrams.
            if (!graphicOptions.IsGraphAPrintableVersion)
                ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.SUM_STEEL_SPANS_BUCKLING_RATIO).GetByPlacement(wallElement.Wall.WallPlacement).GetById(-1).GetViewInfo(maxValue);
            else
            {
                ViewInfo = new ParatieResultViewInfo();
                ViewInfo.DeltaX = 0.0d;
                ViewInfo.SetMaxValue(maxValue);
            }

            InitAfterConstructor();
        }
    }
}
