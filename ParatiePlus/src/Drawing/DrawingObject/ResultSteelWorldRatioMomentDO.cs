/*
 * Sets up the moment utilisation ratio diagram for one wall element on top of the result base
 * drawing object. The constructor sets stroke and fill brushes from the colour option and repaints
 * with them. It then takes ViewInfo from saved settings on screen, or builds it from maxValue when
 * printing, and only then calls InitAfterConstructor. The unit string is empty and isEnvelope is
 * false, so this is never drawn as an envelope.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using log4net;
using ParatieAnalysis.Result;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusLocalization;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Moment utilisation ratio diagram; the single list is passed as the right-hand result list
    /// and the left list is null.
    /// </summary>
    public class ResultSteelWorldRatioMomentDO : ResultBaseDO
    {
        private static readonly ILog logger =
           LogManager.GetLogger(typeof(ResultSteelWorldRatioMomentDO));

        public ResultSteelWorldRatioMomentDO(GeometryInfo geometryInfo, Canvas drawingCanvas,
            Canvas sensitiveCanvas, Canvas editCanvas, Canvas overlayedCanvas,
            List<ZValuePair> leftResultList,
            BaseWallElement wallElement, double maxValue, GraphicOptions graphicOptions)
            : base(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas,
            null, leftResultList, wallElement.Wall, ResultsDiagramRes.TitleSteelRatioMoment, "", "",
            false, graphicOptions)
        {
            // Blue in colour mode, black otherwise; the same rule holds for screen and print.
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ?
				new SolidColorBrush(System.Windows.Media.Colors.Blue) : new SolidColorBrush(System.Windows.Media.Colors.Black);
			// Colour mode fills at alpha 128, so the diagram shows through; black-and-white keeps
			// the same RGB at alpha 0, so only the outline is visible.
			ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor ? new SolidColorBrush(System.Windows.Media.Color.FromArgb(128, 255, 128, 255)) :
				new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 128, 255));
			// Only on-screen output gives the edit figure a fill; printed output leaves its brush
			// as the base set it.
			if (!graphicOptions.IsGraphAPrintableVersion)
				EditResultBaseFigure.Brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(128, 255, 128, 255));
            // Repaint after both brushes are assigned so the stroke and fill are applied together.
            ViewResultBaseFigure.RepaintWithBrushes();

            // On screen the shared settings entry (id -1) for SteelRatioMoment is used with
            // maxValue; printing always starts from a default view.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.ENVELOPE_RATIO_MOMENT_STEELWORLD).
                    GetByPlacement(wallElement.Wall.WallPlacement).GetById(-1).GetViewInfo(maxValue);
            }
            else
            {
                // Print path: a new ViewInfo with zero DeltaX, so no saved horizontal offset from
                // the wall carries into printed output.
                ViewInfo = new ParatieResultViewInfo();
                ViewInfo.DeltaX = 0;
                // SetMaxValue scales the horizontal axis from the largest ratio passed in.
                ViewInfo.SetMaxValue(maxValue);
            }
            // Called last because drawing needs the brushes and ViewInfo set above.
            InitAfterConstructor();
        }
    }
}
