/*
 * Draws a moment-capacity curve as an outline only, with no fill and with grid text hidden. There
 * are four constructors. Two of them take a single list and forward it to the constructor that
 * takes two lists. A WallElement reuses the stored BEAM_MOMENT settings for its id, the same entry
 * ResultBeamMomentDO reads. A CombinedWallElement reads ONE_LEG_MOMENT settings. When no stored
 * entry exists for the element, or the graph is printable, the scale is built from maxValue. Each
 * full constructor ends with InitAfterConstructor.
 */
using log4net;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatieAnalysis.Result;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultCaverMomentCapacityDO : ConnectedResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultCaverMomentCapacityDO));

        /// <summary>
        /// Forwards the single list positionally. It lands in the rightResultList slot, and
        /// leftResultList is passed as null.
        /// </summary>
        public ResultCaverMomentCapacityDO(GeometryInfo geometryInfo,
            Canvas drawingCanvas,
            Canvas sensitiveCanvas,
            Canvas editCanvas,
            Canvas overlayedCanvas,
            List<ZValuePair> leftResultList,
            WallElement wallElement,
            string title,
            string uom,
            double maxValue,
            GraphicOptions graphicOptions)
            : this(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, null, leftResultList, wallElement, title, uom, maxValue, graphicOptions)
        {
            
        }

        /// <summary>
        /// This is the full WallElement form. The wall comes from wallElement.Wall, and the caller
        /// supplies both the title and the unit.
        /// </summary>
        public ResultCaverMomentCapacityDO(GeometryInfo geometryInfo,
            Canvas drawingCanvas,
            Canvas sensitiveCanvas,
            Canvas editCanvas,
            Canvas overlayedCanvas,
            List<ZValuePair> leftResultList,
            List<ZValuePair> rightResultList,
            WallElement wallElement,
            string title,
            string uom,
            double maxValue,
            GraphicOptions graphicOptions)
            : base(
                geometryInfo: geometryInfo,
                externalViewCanvas: drawingCanvas,
                externalSensitiveCanvas: sensitiveCanvas,
                externalEditCanvas: editCanvas,
                externalOverlayedInfoCanvas: overlayedCanvas,
                leftResultList: leftResultList,
                rightResultList: rightResultList,
                wall: wallElement.Wall,
                name: title,
                uom: uom,
                extraTitle: string.Empty,
                IsEnvelope: false,
                graphicOptions: graphicOptions)
        {
            // The outline is blue in colour mode and black otherwise. The fill is cleared so only
            // the line is drawn.
            this.ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Colors.Blue) : new SolidColorBrush(Colors.Black);
            this.ViewResultBaseFigure.Brush = null;
            // Repaints after the stroke is set and the fill is removed.
            this.ViewResultBaseFigure.RepaintWithBrushes();

            // Suppresses the grid labels for this curve.
            this.HideGridText = true;

            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // Contains guards the lookup, so an element with no stored BEAM_MOMENT entry falls
                // back to the fresh settings below instead of calling GetById.
                if (ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.BEAM_MOMENT).GetByPlacement(wallElement.Wall.WallPlacement).Contains(wallElement.Id))
                {
                    // GetViewInfo is called with no maximum. The stored scale is used as is, and
                    // maxValue is ignored on this path.
                    this.ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.BEAM_MOMENT)
                                                                                    .GetByPlacement(wallElement.Wall.WallPlacement)
                                                                                    .GetById(wallElement.Id)
                                                                                    .GetViewInfo();
                }
                else
                {
                    // There is no stored entry for this element, so it gets zero offset and
                    // maxValue as the maximum.
                    this.ViewInfo = new TransferObject.ParatieResultViewInfo();
                    this.ViewInfo.DeltaX = 0;
                    this.ViewInfo.SetMaxValue(maxValue);
                }
            }
            else
            {
                // Printable graphs always build their settings from maxValue.
                this.ViewInfo = new TransferObject.ParatieResultViewInfo();
                this.ViewInfo.DeltaX = 0;
                this.ViewInfo.SetMaxValue(maxValue);
            }

            // Runs once ViewInfo is assigned on every path.
            InitAfterConstructor();
        }

        /// <summary>
        /// This overload exists for a CombinedWallElement. As with the WallElement form, the single
        /// list goes to the right-side slot and left is null.
        /// </summary>
        public ResultCaverMomentCapacityDO(GeometryInfo geometryInfo,
            Canvas drawingCanvas,
            Canvas sensitiveCanvas,
            Canvas editCanvas,
            Canvas overlayedCanvas,
            List<ZValuePair> leftResultList,
            CombinedWallElement combinedWallElement,
            string title,
            string uom,
            double maxValue,
            GraphicOptions graphicOptions)
            : this(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, null, leftResultList, combinedWallElement, title, uom, maxValue, graphicOptions)
        {
            
        }

        /// <summary>
        /// Capacity curve for a combined wall element, scaled from the saved ONE_LEG_MOMENT settings
        /// instead of the plain moment settings.
        /// </summary>
        public ResultCaverMomentCapacityDO(GeometryInfo geometryInfo,
            Canvas drawingCanvas,
            Canvas sensitiveCanvas,
            Canvas editCanvas,
            Canvas overlayedCanvas,
            List<ZValuePair> leftResultList,
            List<ZValuePair> rightResultList,
            CombinedWallElement combinedWallElement,
            string title,
            string uom,
            double maxValue,
            GraphicOptions graphicOptions)
            : base(
                geometryInfo: geometryInfo,
                externalViewCanvas: drawingCanvas,
                externalSensitiveCanvas: sensitiveCanvas,
                externalEditCanvas: editCanvas,
                externalOverlayedInfoCanvas: overlayedCanvas,
                leftResultList: leftResultList,
                rightResultList: rightResultList,
                wall: combinedWallElement.Wall,
                name: title,
                uom: uom,
                extraTitle: string.Empty,
                IsEnvelope: false,
                graphicOptions: graphicOptions)
        {
            // The outline is set as in the WallElement form, with a blue or black stroke and no
            // fill.
            this.ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Colors.Blue) : new SolidColorBrush(Colors.Black);
            this.ViewResultBaseFigure.Brush = null;
            this.ViewResultBaseFigure.RepaintWithBrushes();

            // Grid labels stay hidden here as well.
            this.HideGridText = true;

            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // The existence check runs against ONE_LEG_MOMENT settings for the combined
                // element's id before GetById is used.
                if (ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.ONE_LEG_MOMENT).GetByPlacement(combinedWallElement.Wall.WallPlacement).Contains(combinedWallElement.Id))
                {
                    // Reads the stored scale without passing maxValue.
                    this.ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.ONE_LEG_MOMENT)
                                                                                    .GetByPlacement(combinedWallElement.Wall.WallPlacement)
                                                                                    .GetById(combinedWallElement.Id)
                                                                                    .GetViewInfo();
                }
                else
                {
                    // The fallback is used when the combined element has no stored entry.
                    this.ViewInfo = new TransferObject.ParatieResultViewInfo();
                    this.ViewInfo.DeltaX = 0;
                    this.ViewInfo.SetMaxValue(maxValue);
                }
            }
            else
            {
                // Print mode scales from maxValue only.
                this.ViewInfo = new TransferObject.ParatieResultViewInfo();
                this.ViewInfo.DeltaX = 0;
                this.ViewInfo.SetMaxValue(maxValue);
            }

            // Final initialisation after ViewInfo is set.
            InitAfterConstructor();
        }
    }
}
