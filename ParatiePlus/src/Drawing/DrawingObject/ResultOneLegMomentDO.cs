/*
 * Builds the moment diagram for one leg of a combined-wall element on top of
 * ConnectedResultBaseDO, passing left and right depth/value lists, the TitleOneLegMoment title, a
 * unit and an extra title. The constructor colours the view figure green or black, gives the edit
 * figure a half-transparent fill unless printing, and repaints. ViewInfo is fetched from the
 * shared store by ONE_LEG_MOMENT, the wall's placement and the element's id, or, for printable
 * output, built from maxMoment and the graphic options. InitAfterConstructor completes the setup.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using log4net;
using ParatieAnalysis.Result;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultOneLegMomentDO : ConnectedResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultOneLegMomentDO));

        #region Constructor

        /// <summary>
        /// Unlike the plain wall diagrams, this one derives from ConnectedResultBaseDO; the final
        /// base argument is true.
        /// </summary>
        public ResultOneLegMomentDO(GeometryInfo geometryInfo,
                                            Canvas drawingCanvas,
                                            Canvas sensitiveCanvas,
                                            Canvas editCanvas,
                                            Canvas overlayedCanvas,
                                            List<ZValuePair> leftResultList,
                                            List<ZValuePair> rightResultList,
                                            Wall wall,
                                            CombinedWallElement wallElement,
                                            double maxMoment,
                                            string momentUom,
                                            string extraTitle,
                                            bool isEnvelope,
                                            GraphicOptions graphicOptions)
            : base( geometryInfo,
                    drawingCanvas,
                    sensitiveCanvas,
                    editCanvas,
                    overlayedCanvas,
                    leftResultList,
                    rightResultList,
                    wall,
                    ResultsDiagramRes.TitleOneLegMoment,
                    momentUom,
                    extraTitle,
                    isEnvelope,
                    graphicOptions,
                    true)
        {
            // Colour mode strokes in green; monochrome strokes in black.
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor
                ? new SolidColorBrush(Colors.Green)
                : new SolidColorBrush(Colors.Black);
            // The fill keeps its colour in both modes, but alpha 0 in monochrome makes it
            // invisible.
            ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor
                ? new SolidColorBrush(Color.FromArgb(128, 128, 255, 128))
                : new SolidColorBrush(Color.FromArgb(0, 128, 255, 128));

            // Only interactive diagrams receive an edit fill; it is half-transparent in either
            // colour mode.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 128, 255, 128));
            }

            // The repaint comes after both brushes are set.
            ViewResultBaseFigure.RepaintWithBrushes();

            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // The key includes the element id, so each one-leg element has its own view info
                // for this type and wall placement.
                ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo
                                         .GetByType(ResultType.ONE_LEG_MOMENT)
                                         .GetByPlacement(wall.WallPlacement)
                                         .GetById(wallElement.Id)
                                         .GetViewInfo(maxMoment);
            }
            else
            {
                // In print mode: DeltaX 0, MaxValue from maxMoment, then SetValueToXFactor with
                // the graphic options.
                ViewInfo          = new TransferObject.ParatieResultViewInfo();
                ViewInfo.DeltaX   = 0;
                ViewInfo.MaxValue = maxMoment;
                ViewInfo.SetValueToXFactor(graphicOptions);
            }

            // Called last, after ViewInfo is set on both paths.
            InitAfterConstructor();
        }
        #endregion Constructor
    }
}
