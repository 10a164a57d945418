/*
 * Builds the shear diagram for one leg of a combined-wall element through ConnectedResultBaseDO
 * from left and right depth/value lists, titled TitleOneLegShear, with the given shear unit and
 * extra title. The view figure gets green or black brushes, the edit figure a half-transparent
 * fill outside printable mode, and the view figure is then repainted. ViewInfo is taken from the
 * shared store by ONE_LEG_SHEAR, the wall's placement and the element's id, or, for print, built
 * from maxShear. InitAfterConstructor finishes construction.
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
    public class ResultOneLegShearDO : ConnectedResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultOneLegShearDO));

        #region Constructor

        /// <summary>
        /// maxShear sets the diagram's scale and shearUom becomes its unit label; the final base
        /// argument is true.
        /// </summary>
        public ResultOneLegShearDO(GeometryInfo geometryInfo,
                                   Canvas drawingCanvas,
                                   Canvas sensitiveCanvas,
                                   Canvas editCanvas,
                                   Canvas overlayedCanvas,
                                   List<ZValuePair> leftResultList,
                                   List<ZValuePair> rightResultList,
                                   Wall wall,
                                   CombinedWallElement wallElement,
                                   double maxShear,
                                   string shearUom,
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
                    ResultsDiagramRes.TitleOneLegShear,
                    shearUom,
                    extraTitle,
                    isEnvelope,
                    graphicOptions,
                    true)
        {
            // The stroke is green with DrawGraphColor and black without it.
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor
                ? new SolidColorBrush(Colors.Green)
                : new SolidColorBrush(Colors.Black);
            // The fill is half-transparent green in colour mode and fully transparent in
            // monochrome.
            ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor
                ? new SolidColorBrush(Color.FromArgb(128, 128, 255, 128))
                : new SolidColorBrush(Color.FromArgb(0, 128, 255, 128));

            // No edit fill is set when the graph is a printable version.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 128, 255, 128));
            }

            ViewResultBaseFigure.RepaintWithBrushes();

            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // The lookup is keyed by this element's id, with maxShear given as the value for
                // GetViewInfo.
                ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo
                                         .GetByType(ResultType.ONE_LEG_SHEAR)
                                         .GetByPlacement(wall.WallPlacement)
                                         .GetById(wallElement.Id)
                                         .GetViewInfo(maxShear);
            }
            else
            {
                // Printable scaling uses DeltaX 0 and maxShear as the maximum, then applies
                // SetValueToXFactor with the graphic options.
                ViewInfo          = new TransferObject.ParatieResultViewInfo();
                ViewInfo.DeltaX   = 0;
                ViewInfo.MaxValue = maxShear;
                ViewInfo.SetValueToXFactor(graphicOptions);
            }

            // Called once ViewInfo is assigned in either branch.
            InitAfterConstructor();
        }
        #endregion Constructor
    }
}
