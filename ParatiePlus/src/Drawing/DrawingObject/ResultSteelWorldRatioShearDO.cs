/*
 * Draws the steel shear ratio along a wall element as a single diagram with no unit, titled from
 * the localized resources. The constructor sets the brushes, picks the view scaling and then runs
 * InitAfterConstructor.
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
    public class ResultSteelWorldRatioShearDO : ResultBaseDO
    {
        private static readonly ILog logger =
           LogManager.GetLogger(typeof(ResultSteelWorldRatioShearDO));

        /// <summary>
        /// The one list passed in goes to the base as its right-hand series, with null for the
        /// left.
        /// </summary>
        public ResultSteelWorldRatioShearDO(GeometryInfo geometryInfo, Canvas drawingCanvas,
            Canvas sensitiveCanvas, Canvas editCanvas, Canvas overlayedCanvas,
            List<ZValuePair> leftResultList,
            BaseWallElement wallElement, double maxValue, GraphicOptions graphicOptions)
            : base(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas,
            null, leftResultList, wallElement.Wall, ResultsDiagramRes.TitleSteelRatioShear, "", "",
            false, graphicOptions)
        {
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ?
				new SolidColorBrush(System.Windows.Media.Colors.Blue) : new SolidColorBrush(System.Windows.Media.Colors.Black);
            // In colour mode the fill is a half-transparent tint (alpha 128); otherwise its alpha
            // is 0, leaving only the outline.
            ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor ? new SolidColorBrush(System.Windows.Media.Color.FromArgb(128, 0, 128, 255)) :
				new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 128, 255));
			// The edit figure's fill is set only for the interactive view.
			if (!graphicOptions.IsGraphAPrintableVersion)
				EditResultBaseFigure.Brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(128, 255, 128, 255));
			ViewResultBaseFigure.RepaintWithBrushes();

			// On screen the scaling comes from the stored settings for
			// ENVELOPE_RATIO_SHEAR_STEELWORLD under id -1 for the wall's placement, fitted to
			// maxValue; printing starts from zero offset and maxValue.
			if (!graphicOptions.IsGraphAPrintableVersion)
            {
                ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.ENVELOPE_RATIO_SHEAR_STEELWORLD).
                    GetByPlacement(wallElement.Wall.WallPlacement).GetById(-1).GetViewInfo(maxValue);
            }
            else
            {
                ViewInfo = new ParatieResultViewInfo();
                ViewInfo.DeltaX = 0;
                ViewInfo.SetMaxValue(maxValue);
            }
            // Runs only once the brushes and ViewInfo are in place.
            InitAfterConstructor();
        }
    }
}
