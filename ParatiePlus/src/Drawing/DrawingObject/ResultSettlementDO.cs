using log4net;
using ParatieAnalysis.Result;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Implements the settlement diagram object.
    /// </summary>
    public class ResultSettlementDO : ResultBaseMultipleHorizontalDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultSettlementDO));

        /// <summary>
        /// Creates a new instance of the ResultSettlementDO class.
        /// </summary>
        /// <param name="geometryInfo">The geometry information for the drawing object.</param>
        /// <param name="externalViewCanvas">The canvas for displaying the drawing object.</param>
        /// <param name="externalSensitiveCanvas">The canvas for handling sensitive events.</param>
        /// <param name="externalEditCanvas">The canvas for editing the drawing object.</param>
        /// <param name="externalOverlayedInfoCanvas">The canvas for displaying overlaid information.</param>
        /// <param name="resultTop">The list of settlement values for the top moment result.</param>
        /// <param name="resultBottom">The list of settlement values for the bottom moment result.</param>
        /// <param name="maxDisplacement">The maximum displacement value.</param>
        /// <param name="momentUom">The unit of measure for the values.</param>
        /// <param name="extraTitle">The additional title information for the drawing object.</param>
        /// <param name="isEnvelope">True if the object is an envelope; otherwise, false.</param>
        /// <param name="wall">The wall object associated with the drawing object.</param>
        /// <param name="graphicOptions">Options related to the graphical settings and display.</param>
        public ResultSettlementDO(GeometryInfo geometryInfo,
                                  Canvas externalViewCanvas,
                                  Canvas externalSensitiveCanvas,
                                  Canvas externalEditCanvas,
                                  Canvas externalOverlayedInfoCanvas,
                                  List<List<CoordinateValuePair>> resultTop,
                                  List<List<CoordinateValuePair>> resultBottom,
                                  double maxDisplacement,
                                  string momentUom,
                                  List<string> extraTitle,
                                  bool isEnvelope,
                                  Wall wall,
                                  GraphicOptions graphicOptions)
            : base(geometryInfo,
                  externalViewCanvas,
                  externalSensitiveCanvas,
                  externalEditCanvas,
                  externalOverlayedInfoCanvas,
                  resultTop,
                  resultBottom,
                  wall,
                  ResultsDiagramRes.TitleSettlement,
                  momentUom,
                  extraTitle,
                  new List<Brush>(),
                  false,
                  isEnvelope,
                  graphicOptions)
        {
            #region Best view brushes
            // The fill reuses the stroke colour with alpha 32 of 255, so the area under the
            // settlement curve shows as a faint tint of the line.
            byte transparency = 32;
            Color strokeColor = Colors.SlateGray;
            Color brushColor = strokeColor;
            // Color is a struct, so setting A here changes only brushColor; strokeColor keeps its
            // full opacity.
            brushColor.A = transparency;

            // The base was given an empty brush list, so the legend colours are filled in here,
            // one per settlement curve.
            LegendBrushes = new List<Brush>();
            LegendBrushes.Add(new SolidColorBrush(Colors.SlateGray));
            LegendBrushes.Add(new SolidColorBrush(Colors.SlateBlue));
            LegendBrushes.Add(new SolidColorBrush(Colors.DarkRed));

            ViewResultBaseFigure.StrokeThicknessOriginal = 3;
            // With graph colour off, the curve is drawn in black and the fill below gets alpha 0,
            // which makes the area invisible rather than grey.
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ? new SolidColorBrush(strokeColor) : new SolidColorBrush(Colors.Black);
            ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor ? new SolidColorBrush(brushColor) : new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, strokeColor.R, strokeColor.G, strokeColor.B));

            // The three stroke brushes are in the same order as the three legend brushes, so each
            // curve matches its legend entry by index.
            ViewResultBaseFigure.StrokeBrushList = new List<Brush>();
            ViewResultBaseFigure.StrokeBrushList.Add(new SolidColorBrush(Colors.SlateGray));
            ViewResultBaseFigure.StrokeBrushList.Add(new SolidColorBrush(Colors.SlateBlue));
            ViewResultBaseFigure.StrokeBrushList.Add(new SolidColorBrush(Colors.DarkRed));

            // The edit figure is only repainted when the view is not printable.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(transparency, strokeColor.R, strokeColor.G, strokeColor.B));
            }

            // The brushes set above are applied only when this repaint runs.
            ViewResultBaseFigure.RepaintWithBrushes();
            #endregion
            #region GraphPaperData
            // On screen the scale comes from the saved view settings for early and working
            // settlement of this wall, using entry id -1. The printed version builds its own scale
            // from maxDisplacement and the print options.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                ViewInfo = (ParatieHorizontalResultViewInfo)ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.SETTLEMENT).GetByPlacement(wall).GetById(-1).GetViewInfo(maxDisplacement);
            }
            else
            {
                ViewInfo = new ParatieHorizontalResultViewInfo();
                // The printed diagram has no vertical offset and is scaled so that maxDisplacement
                // fills the extent that graphicOptions allows.
                ViewInfo.DeltaZ = 0;
                ViewInfo.MaxValue = maxDisplacement;
                ViewInfo.SetValueToZFactor(graphicOptions);
            }
            #endregion


            // This runs last because it depends on the brushes and ViewInfo set above.
            InitAfterConstructor();
        }
    }
}
