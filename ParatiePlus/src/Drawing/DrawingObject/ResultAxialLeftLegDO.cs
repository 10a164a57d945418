/*
 * Builds the left leg's axial-force diagram for one wall element. It passes the data and the left
 * axial title to ResultBaseDO, then sets colours from DrawGraphColor. The scale comes from the
 * application's stored view info on screen, or from a fresh one sized to maxForce when printing.
 * InitAfterConstructor must run last because the grids and edit handles it creates read the
 * ViewInfo set here.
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
    public class ResultAxialLeftLegDO : ResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultAxialLeftLegDO));

        public ResultAxialLeftLegDO(GeometryInfo geometryInfo, Canvas drawingCanvas, Canvas sensitiveCanvas, Canvas editCanvas, Canvas overlayedCanvas, List<ZValuePair> leftResultList, List<ZValuePair> rightResultList, Wall wall, CombinedWallElement wallElement, double maxForce, string momentUom, string extraTitle, bool isEnvelope, GraphicOptions graphicOptions)
            : base(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, rightResultList, wall, ResultsDiagramRes.TitleAxialLeft, momentUom, extraTitle, isEnvelope, graphicOptions)
        {
            if (graphicOptions.DrawGraphColor)
                ViewResultBaseFigure.StrokeBrush = new SolidColorBrush(Colors.Green);
            else
                ViewResultBaseFigure.StrokeBrush = new SolidColorBrush(Colors.Black);
            // Both fills use the same RGB and differ only in alpha: 128 gives a half-transparent
            // green, while 0 leaves the polygon unfilled in the monochrome version.
            if (graphicOptions.DrawGraphColor)
                ViewResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 128, 255, 128));
            else
                ViewResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(0, 128, 255, 128));

            // The base class creates the edit figure only outside the printable version, so it is
            // null here when printing.
            if (!graphicOptions.IsGraphAPrintableVersion)
                EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 128, 255, 128));

            ViewResultBaseFigure.RepaintWithBrushes();

            if (!graphicOptions.IsGraphAPrintableVersion)
                ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.AXIAL_LEFT_LEG).GetByPlacement(wall.WallPlacement).GetById(wallElement.Id).GetViewInfo(maxForce);
            else
            {
                ViewInfo = new ParatieResultViewInfo();
                ViewInfo.DeltaX = 0;
                ViewInfo.SetMaxValue(maxForce);
            }

            InitAfterConstructor();
        }
    }
}
