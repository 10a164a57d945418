using log4net;
using ParatieAnalysis.Result;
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
    /// <summary>
    /// Draws the shear diagram along a slab between its two walls, in the same way as the moment
    /// diagram.
    /// </summary>
    public class ResultSlabShearDO : ResultBaseHorizontalDO // create il diagramma
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultSlabShearDO));

        /// <summary>
        /// Create new instance of the ResultSlabShearDO class: implements the slab shear diagram object.
        /// </summary>
        /// <param name="geometryInfo">Geometry information about the drawing object.</param>
        /// <param name="externalViewCanvas">The canvas for displaying the drawing object.</param>
        /// <param name="externalSensitiveCanvas">The canvas for handling sensitive events.</param>
        /// <param name="externalEditCanvas">The canvas for editing the drawing object.</param>
        /// <param name="externalOverlayedInfoCanvas">The canvas for displaying overlaid information.</param>
        /// <param name="resultTop">The shear result values at the top of the slab.</param>
        /// <param name="resultBottom">The shear result values at the bottom of the slab.</param>
        /// <param name="maxShear">Maximum shear.</param>
        /// <param name="shearUom">Label of Unit of measure for values of the object.</param>
        /// <param name="extraTitle">Additional title information for the drawing object.</param>
        /// <param name="isEnvelope">True if the object is an envelope; otherwise, false.</param>
        /// <param name="slab">The slab object associated with the drawing object.</param>
        /// <param name="graphicOptions">Options related to the graphical settings and display.</param>
        public ResultSlabShearDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, List<XValuePair> resultTop, List<XValuePair> resultBottom, double maxShear, string shearUom, string extraTitle, bool isEnvelope, Slab slab, GraphicOptions graphicOptions)
            : base(geometryInfo, externalViewCanvas, externalSensitiveCanvas, externalEditCanvas, externalOverlayedInfoCanvas, resultTop, resultBottom, slab.Wall, slab.SecondWall, slab, ResultsDiagramRes.TitleSlabShear, shearUom, extraTitle, true, isEnvelope, graphicOptions)
        {
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Colors.Green) : new SolidColorBrush(Colors.Black);
            // Colour mode fills with a half-transparent blue. Black-and-white mode uses the green
            // RGB at alpha 0, so nothing shows.
            ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Color.FromArgb(128, 128, 128, 255)) : new SolidColorBrush(Color.FromArgb(0, 128, 255, 128));

            // The edit fill is green even though the view fill is blue.
            if (!graphicOptions.IsGraphAPrintableVersion)
                EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 128, 255, 128));
            // The brushes set above are applied only when this repaint runs.
            ViewResultBaseFigure.RepaintWithBrushes();

            #region GraphPaperData
            // The saved shear scale is looked up by slab id under placement BOTH, because the slab
            // spans both walls.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                ViewInfo = (ParatieHorizontalResultViewInfo)ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.SLAB_SHEAR).GetByPlacement(WallPlacementEnum.NONE).GetById(slab.Id).GetViewInfo(maxShear);
            }
            else
            {
                ViewInfo = new ParatieHorizontalResultViewInfo();
                // For printing, maxShear maps to the extent given by the print options, with no
                // vertical offset.
                ViewInfo.DeltaZ = 0;
                ViewInfo.MaxValue = maxShear;
                ViewInfo.SetValueToZFactor(graphicOptions);
            }
            #endregion


            // This runs after the brushes and ViewInfo are set.
            InitAfterConstructor();
        }
    }
}
