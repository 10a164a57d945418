/*
 * Builds the beam shear diagram for one wall element. It follows the same steps as the moment
 * diagram with a blue colour scheme and BEAM_SHEAR view settings. The base class takes the left
 * and right value lists, the canvases and the wall. The constructor then sets the brushes,
 * repaints and chooses ViewInfo: stored per placement and element on screen, built from maxShear
 * for print. InitAfterConstructor is the final step.
 */
using log4net;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatieAnalysis.Result;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultBeamShearDO : ConnectedResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultBeamShearDO));
        public ResultBeamShearDO(GeometryInfo geometryInfo,
                                Canvas drawingCanvas,
                                Canvas sensitiveCanvas, 
                                Canvas editCanvas,
                                Canvas overlayedCanvas,
                                List<ZValuePair> leftResultList,
                                List<ZValuePair> rightResultList,
                                Wall wall,
                                WallElement wallElement,
                                double maxShear,
                                string shearUom,
                                string extraTitle,
                                bool isEnvelope,
                                GraphicOptions graphicOptions) 
            : base (
                geometryInfo: geometryInfo,
                externalViewCanvas: drawingCanvas,
                externalSensitiveCanvas: sensitiveCanvas,
                externalEditCanvas: editCanvas,
                externalOverlayedInfoCanvas: overlayedCanvas,
                leftResultList: leftResultList,
                rightResultList: rightResultList,
                wall: wall,
                name: ParatiePlusLocalization.ResultsDiagramRes.TitleBeamShear,
                uom: shearUom,
                extraTitle: extraTitle,
                IsEnvelope: isEnvelope,
                graphicOptions: graphicOptions)
        {
            // The outline is blue with colour drawing on and black otherwise.
            this.ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Colors.Blue) : new SolidColorBrush(Colors.Black);
            // With colour on, the fill is a blue tint at alpha 128. With colour off, the alpha is
            // 0, so the differing RGB values never show.
            this.ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Color.FromArgb(128, 128, 128, 255)) : new SolidColorBrush(Color.FromArgb(0, 128, 255, 128));
            // Only the interactive view gives the edit figure a fill. Its tint is the same green
            // used by the moment diagram, not the blue of the view figure.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                this.EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 128, 255, 128));
            }
            // Must follow the brush assignments above so the figure is redrawn with them.
            this.ViewResultBaseFigure.RepaintWithBrushes();

            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // Settings are looked up under BEAM_SHEAR by this wall's placement and the
                // element's id, with maxShear passed to GetViewInfo.
                this.ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.BEAM_SHEAR)
                                                                                .GetByPlacement(wall.WallPlacement)
                                                                                .GetById(wallElement.Id)
                                                                                .GetViewInfo(maxShear);
            }
            else
            {
                // In print the offset is zero. The maximum is assigned straight to MaxValue, and
                // the value-to-x factor is then derived from graphicOptions, so the graph options
                // affect the printed scale.
                this.ViewInfo = new TransferObject.ParatieResultViewInfo();
                this.ViewInfo.DeltaX = 0;
                this.ViewInfo.MaxValue = maxShear;
                this.ViewInfo.SetValueToXFactor(graphicOptions);
            }
            
            // Runs after ViewInfo exists in both branches.
            InitAfterConstructor();
        }
    }

}
