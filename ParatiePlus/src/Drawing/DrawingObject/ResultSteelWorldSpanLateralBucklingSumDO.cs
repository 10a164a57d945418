/*
 * Draws the summed steel span lateral buckling ratio along a wall element's wall, set up like the
 * span buckling sum diagram but with its own title and result type. The constructor order matters:
 * brushes first, then RepaintWithBrushes, then ViewInfo, and InitAfterConstructor last.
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
    public class ResultSteelWorldSpanLateralBucklingSumDO : ResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultSteelWorldSpanLateralBucklingSumDO));

        public ResultSteelWorldSpanLateralBucklingSumDO(GeometryInfo geometryInfo, Canvas drawingCanvas, Canvas sensitiveCanvas, Canvas editCanvas, Canvas overlayedCanvas, List<ZValuePair> leftResultList, BaseWallElement wallElement, double maxValue, GraphicOptions graphicOptions) : base(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, null, leftResultList, wallElement.Wall, ResultsDiagramRes.TitleSteelSpanLateralBucklingRatio, string.Empty, string.Empty, false, graphicOptions, true)
        {
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Colors.Blue) : new SolidColorBrush(Colors.Black);
            // Without DrawGraphColor the fill keeps its RGB but has alpha 0, which is fully
            // transparent, leaving only the black outline; with it, the fill is half opaque.
            ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Color.FromArgb(128, 255, 128, 255)) : new SolidColorBrush(Color.FromArgb(0, 255, 128, 255));

            if (!graphicOptions.IsGraphAPrintableVersion)
                EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 255, 128, 255));
            // Placed after every brush assignment so the repaint picks up the new stroke and fill.
            ViewResultBaseFigure.RepaintWithBrushes();



            // Screen view: scale and offset are fetched from the shared application view info for
            // this result type and wall placement, entry -1, given maxValue. Printable view: a
            // private ParatieResultViewInfo with DeltaX 0 whose maximum is set from maxValue.
            if (!graphicOptions.IsGraphAPrintableVersion)
                ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.SUM_STEEL_SPANS_LATERAL_BUCKLING_RATIO).GetByPlacement(wallElement.Wall.WallPlacement).GetById(-1).GetViewInfo(maxValue);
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
