/*
 * Builds the right leg's axial-force diagram for one wall element. It passes the data and the
 * right axial title to ResultBaseDO, then picks stroke and fill brushes from DrawGraphColor. On
 * screen the scale comes from the application's stored view info; when printing it is built from
 * maxForce. InitAfterConstructor is called last because the grids and handles it builds read
 * ViewInfo.
 */
using log4net;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatieAnalysis.Result;
using ParatiePlus.TransferObject;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using ParatiePlus.Util;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultAxialRightLegDO : ResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultAxialRightLegDO));

        public ResultAxialRightLegDO(GeometryInfo geometryInfo, Canvas drawingCanvas, Canvas sensitiveCanvas, Canvas editCanvas, Canvas overlayedCanvas, List<ZValuePair> leftResultList, List<ZValuePair> rightResultList, Wall wall, CombinedWallElement wallElement, double maxForce, string momentUom, string extraTitle, bool isEnvelope, GraphicOptions graphicOptions)
            : base(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, rightResultList, wall, ResultsDiagramRes.TitleAxialRight, momentUom, extraTitle, isEnvelope, graphicOptions)
        {
            if (graphicOptions.DrawGraphColor)
                ViewResultBaseFigure.StrokeBrush = new SolidColorBrush(Colors.Green);
            else
                ViewResultBaseFigure.StrokeBrush = new SolidColorBrush(Colors.Black);
            // Alpha 128 gives a half-transparent green fill, while alpha 0 with the same RGB
            // leaves the monochrome polygon unfilled.
            if (graphicOptions.DrawGraphColor)
                ViewResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 128, 255, 128));
            else
                ViewResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(0, 128, 255, 128));

            // EditResultBaseFigure is created by the base only when not printable, so it must not
            // be touched otherwise.
            if (!graphicOptions.IsGraphAPrintableVersion)
                EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 128, 255, 128));

            ViewResultBaseFigure.RepaintWithBrushes();

            // The lookup key uses ResultType.AXIAL_RIGHT_LEG, so this scale is stored apart from the
            // left leg's.
            if (!graphicOptions.IsGraphAPrintableVersion)
                ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.AXIAL_RIGHT_LEG).GetByPlacement(wall.WallPlacement).GetById(wallElement.Id).GetViewInfo(maxForce);
            else
            {
                // This printable path assigns MaxValue directly and then calls SetValueToXFactor
                // with the graphic options, instead of the SetMaxValue call used for the left leg.
                // DeltaX 0 adds no offset to the wall's x.
                ViewInfo = new ParatieResultViewInfo();
                ViewInfo.DeltaX = 0;
                ViewInfo.MaxValue = maxForce;
                ViewInfo.SetValueToXFactor(graphicOptions);
            }

            InitAfterConstructor();
        }
    }
}
