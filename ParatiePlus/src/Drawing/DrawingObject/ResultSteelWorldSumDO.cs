/*
 * Draws the summed steel result diagram for a wall that is passed in directly, rather than taken
 * from a wall element. Colours, repaint, view info and the final InitAfterConstructor call follow
 * the same order as in the span buckling sum diagrams.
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
    public class ResultSteelWorldSumDO : ResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultCaverSafetyDO));

        public ResultSteelWorldSumDO(GeometryInfo geometryInfo, Canvas drawingCanvas, Canvas sensitiveCanvas, Canvas editCanvas, Canvas overlayedCanvas, List<ZValuePair> leftResultList, Wall wall, double maxValue, GraphicOptions graphicOptions) : base(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, null, leftResultList, wall, ResultsDiagramRes.TitleSteelSum, string.Empty, string.Empty, false, graphicOptions, true)
        {
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Colors.Blue) : new SolidColorBrush(Colors.Black);
            // Unlike the stroke, the fill does not depend on DrawGraphColor: it is half
            // transparent (alpha 128) in both colour and black-and-white output.
            ViewResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 255, 128, 255));
            if (!graphicOptions.IsGraphAPrintableVersion)
                EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 255, 128, 255));
            ViewResultBaseFigure.RepaintWithBrushes();

            // The on-screen view info is looked up in the application store by result type and the
            // wall's placement. A printable graph gets a fresh instance instead, with DeltaX 0 and
            // maxValue as its maximum.
            if (!graphicOptions.IsGraphAPrintableVersion)
                ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.SUM_STEEL_SPANS_LATERAL_BUCKLING_RATIO).GetByPlacement(wall.WallPlacement).GetById(-1).GetViewInfo(maxValue);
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
