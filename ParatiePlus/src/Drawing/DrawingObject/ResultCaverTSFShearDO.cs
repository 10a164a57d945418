/*
 * Draws a diagram of shear-ratio results along one wall by passing a single list of depth/value
 * pairs to the ResultBaseDO constructor, then colouring the figures and choosing how values are
 * scaled. The constructor sets the stroke and fill brushes and repaints the view figure. It then
 * takes a ParatieResultViewInfo from the application's shared view-info store, or builds a new one
 * sized by maxValue for printable output, and calls InitAfterConstructor last.
 */
using log4net;
using ParatieAnalysis.Result;
using ParatieAnalysis.Utils;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultCaverTSFShearDO : ResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultCaverTSFShearDO));

        #region Constructor

        /// <summary>
        /// The supplied list goes into the base constructor's second result-list slot, with null in
        /// the first. The title is TitleCaverRatioShear, and both the unit and the extra title are
        /// empty strings.
        /// </summary>
        public ResultCaverTSFShearDO(GeometryInfo geometryInfo,
                                     Canvas drawingCanvas, Canvas sensitiveCanvas, Canvas editCanvas, Canvas overlayedCanvas,
                                     List<ZValuePair> leftResultList, BaseWallElement wallElement, double maxValue,
                                     GraphicOptions graphicOptions) : base(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas,
                                                                           overlayedCanvas, null, leftResultList,
                                                                           wallElement.Wall, ResultsDiagramRes.TitleCaverRatioShear,
                                                                           string.Empty, string.Empty, false, graphicOptions, true)
        {
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor
                ? new SolidColorBrush(Colors.Blue)
                : new SolidColorBrush(Colors.Black);
            // In colour mode the fill is half-transparent blue (alpha 128). In monochrome the
            // alpha of 0 makes the fill fully transparent, so only the black stroke shows.
            ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor
                ? new SolidColorBrush(Color.FromArgb(128, 0, 128, 255))
                : new SolidColorBrush(Color.FromArgb(0, 255, 128, 255));

            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // The edit figure's fill is set only for the interactive view, and it is
                // half-transparent whatever DrawGraphColor says.
                EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 255, 128, 255));
            }

            ViewResultBaseFigure.RepaintWithBrushes();

            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // The shared lookup is keyed by the envelope shear-ratio type, the wall's
                // placement and id -1, and maxValue is passed to the final GetViewInfo step.
                ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo
                                         .GetByType(ResultType.ENVELOPE_RATIO_SHEAR_CAVER)
                                         .GetByPlacement(wallElement.Wall.WallPlacement)
                                         .GetById(-1)
                                         .GetViewInfo(maxValue);
            }
            else
            {
                // For printing, a fresh view info gets DeltaX 0 and its maximum through
                // SetMaxValue; SetValueToXFactor is not called in this branch.
                ViewInfo         = new ParatieResultViewInfo();
                ViewInfo.DeltaX  = 0;
                ViewInfo.SetMaxValue(maxValue);
            }
            
            // Called only after the brushes and ViewInfo are assigned, so it runs with the final
            // colours and scaling in place.
            InitAfterConstructor();
        }
        #endregion Constructor
    }
}
