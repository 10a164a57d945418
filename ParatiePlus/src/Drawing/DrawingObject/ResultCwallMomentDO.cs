/*
 * Builds the bending-moment diagram for a combined-wall element from left and right depth/value
 * lists, passing the unit and extra title through to ResultBaseDO. The constructor first sets the
 * brushes and repaints the view figure. ViewInfo then comes either from the shared store, keyed by
 * the CWALL_MOMENT type, the wall's placement and this element's id, or, for printable output,
 * from a new object scaled by maxMoment and the graphic options. InitAfterConstructor runs last,
 * once ViewInfo is set.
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
    public class ResultCwallMomentDO : ResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultCwallMomentDO));

        #region Constructor

        /// <summary>
        /// The title is TitleCwallMoment and the final base-constructor argument is true, as in the
        /// joint and one-leg diagrams; the displacement diagram passes false there.
        /// </summary>
        public ResultCwallMomentDO(GeometryInfo geometryInfo,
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
                    ResultsDiagramRes.TitleCwallMoment,
                    momentUom,
                    extraTitle,
                    isEnvelope,
                    graphicOptions,
                    true)
        {
            // Colour mode uses a green stroke and a half-transparent green fill. Monochrome keeps
            // the same fill colour with alpha 0, so only the black outline is visible.
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor
                ? new SolidColorBrush(Colors.Green)
                : new SolidColorBrush(Colors.Black);
            ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor
                ? new SolidColorBrush(Color.FromArgb(128, 128, 255, 128))
                : new SolidColorBrush(Color.FromArgb(0, 128, 255, 128));

            // The edit fill is set only for the interactive view, and it stays half-transparent
            // green regardless of DrawGraphColor.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 128, 255, 128));
            }

            // Called after both brushes are assigned, so the repaint picks up the new stroke and
            // fill.
            ViewResultBaseFigure.RepaintWithBrushes();

            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // Using wallElement.Id in the key gives each combined-wall element its own entry
                // under the same type and placement.
                ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo
                                         .GetByType(ResultType.CWALL_MOMENT)
                                         .GetByPlacement(wall.WallPlacement)
                                         .GetById(wallElement.Id)
                                         .GetViewInfo(maxMoment);
            }
            else
            {
                // Printable diagrams skip the shared store: DeltaX is 0, MaxValue is assigned, and
                // only then is SetValueToXFactor called with the graphic options.
                ViewInfo = new TransferObject.ParatieResultViewInfo();
                ViewInfo.DeltaX = 0;
                ViewInfo.MaxValue = maxMoment;
                ViewInfo.SetValueToXFactor(graphicOptions);
            }

            InitAfterConstructor();
        }
        #endregion Constructor
    }
}
