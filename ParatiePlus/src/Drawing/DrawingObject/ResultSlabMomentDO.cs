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
    /// Draws the bending moment diagram along a slab that spans from slab.Wall to slab.SecondWall.
    /// </summary>
    public class ResultSlabMomentDO : ResultBaseHorizontalDO // create il diagramma
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultSlabMomentDO));

        /// <summary>
        /// Create new instance of the ResultSlabMomentDO class: implements the slab moment diagram object.
        /// </summary>
        /// <param name="geometryInfo">Geometry information about the drawing object.</param>
        /// <param name="externalViewCanvas">The canvas for displaying the drawing object.</param>
        /// <param name="externalSensitiveCanvas">The canvas for handling sensitive events.</param>
        /// <param name="externalEditCanvas">The canvas for editing the drawing object.</param>
        /// <param name="externalOverlayedInfoCanvas">The canvas for displaying overlaid information.</param>
        /// <param name="resultTop">The moment result values at the top of the slab.</param>
        /// <param name="resultBottom">The moment result values at the bottom of the slab.</param>
        /// <param name="maxMoment">Maximum moment.</param>
        /// <param name="momentUom">Label of Unit of measure for values of the object.</param>
        /// <param name="extraTitle">Additional title information for the drawing object.</param>
        /// <param name="isEnvelope">True if the object is an envelope; otherwise, false.</param>
        /// <param name="slab">The slab object associated with the drawing object.</param>
        /// <param name="graphicOptions">Options related to the graphical settings and display.</param>
        public ResultSlabMomentDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, List<XValuePair> resultTop, List<XValuePair> resultBottom, double maxMoment, string momentUom, string extraTitle, bool isEnvelope, Slab slab, GraphicOptions graphicOptions)
            : base(geometryInfo, externalViewCanvas, externalSensitiveCanvas, externalEditCanvas, externalOverlayedInfoCanvas, resultTop, resultBottom, slab.Wall, slab.SecondWall, slab, ResultsDiagramRes.TitleSlabMoment, momentUom, extraTitle, true, isEnvelope, graphicOptions)
        {
            #region Best view brushes
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Colors.Green) : new SolidColorBrush(Colors.Black);
            // Colour mode uses a half-transparent light green fill. Black-and-white mode keeps the
            // same RGB with alpha 0, so there is no visible fill.
            ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Color.FromArgb(128, 128, 255, 128)) : new SolidColorBrush(Color.FromArgb(0, 128, 255, 128));

            // Only the edit figure for the screen view gets a fill; the printable version skips
            // it.
            if (!graphicOptions.IsGraphAPrintableVersion)
                EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 128, 255, 128));
            // The brushes set above are applied only when this repaint runs.
            ViewResultBaseFigure.RepaintWithBrushes();
            #endregion

            #region GraphPaperData
            // The saved scale is looked up by slab id under placement BOTH, because a slab belongs
            // to both walls rather than to one side.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                ViewInfo = (ParatieHorizontalResultViewInfo)ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.SLAB_MOMENT).GetByPlacement(WallPlacementEnum.NONE).GetById(slab.Id).GetViewInfo(maxMoment);
            }
            else
            {
                ViewInfo = new ParatieHorizontalResultViewInfo();
                // For printing, the scale is built so that maxMoment maps to the extent given by
                // the print options, with no vertical offset.
                ViewInfo.DeltaZ = 0;
                ViewInfo.MaxValue = maxMoment;
                ViewInfo.SetValueToZFactor(graphicOptions);
            }
            #endregion


            // This must run after ViewInfo is set.
            InitAfterConstructor();
        }
    }
}
