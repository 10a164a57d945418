/*
 * Builds the shear capacity curve for a wall element or a combined wall element as an outline-only
 * connected figure. Each constructor passes both result lists, the caller's title and the unit to
 * ConnectedResultBaseDO. It then sets the stroke, clears the fill, hides grid text and repaints.
 * Next it picks ViewInfo: on screen from the element's saved shear scale when one exists,
 * otherwise, and always when printing, from maxValue with no offset. InitAfterConstructor runs
 * last, once brushes and ViewInfo are both in place.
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
    /// <summary>
    /// Shear capacity curve drawn unfilled over the shear diagram; left and right lists are both
    /// passed through.
    /// </summary>
    public class ResultCaverShearCapacityDO : ConnectedResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultCaverShearCapacityDO));

        /// <summary>
        /// Plain wall element variant; extraTitle is empty and the curve is never an envelope,
        /// whatever the lists hold.
        /// </summary>
        public ResultCaverShearCapacityDO(GeometryInfo geometryInfo,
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
            // Only the stroke follows DrawGraphColor, so with no fill it is the one visible
            // difference between colour and black-and-white output.
            this.ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Colors.Blue) : new SolidColorBrush(Colors.Black); ;
            // Unlike the filled diagrams, no edit figure brush is set here in either mode, so the
            // edit figure keeps whatever the base class gave it.
            this.ViewResultBaseFigure.Brush = null;

            // Grid labels are hidden here, before the repaint, unlike the moment capacity curve
            // where the repaint comes first.
            this.HideGridText = true;

            // The repaint has to follow the brush changes for them to show on the view figure.
            this.ViewResultBaseFigure.RepaintWithBrushes();

            // Printing skips the saved lookup entirely, so a printed curve never depends on the
            // saved screen scaling.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // Reuses the saved shear-force scale of the same element so the curve matches its
                // shear diagram; GetViewInfo takes no maximum, hence the Contains check first.
                if (ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.BEAM_SHEAR).GetByPlacement(wallElement.Wall.WallPlacement).Contains(wallElement.Id))
                {
                    this.ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.BEAM_SHEAR)
                    .GetByPlacement(wallElement.Wall.WallPlacement)
                    .GetById(wallElement.Id)
                    .GetViewInfo();
                }
                else
                {
                    // Without saved settings for this element the scale falls back to maxValue.
                    this.ViewInfo = new TransferObject.ParatieResultViewInfo();
                    // DeltaX 0 starts the scale with no offset, and SetMaxValue then fits it to
                    // maxValue.
                    this.ViewInfo.DeltaX = 0;
                    this.ViewInfo.SetMaxValue(maxValue);
                }
            }
            else
            {
                this.ViewInfo = new TransferObject.ParatieResultViewInfo();
                this.ViewInfo.DeltaX = 0;
                this.ViewInfo.SetMaxValue(maxValue);
            }

            // Every branch above assigns ViewInfo, so InitAfterConstructor always sees a scale.
            InitAfterConstructor();
        }

        /// <summary>
        /// Combined-element variant: scale comes from the saved ONE_LEG_SHEAR settings keyed by
        /// the combined element id.
        /// </summary>
        public ResultCaverShearCapacityDO(GeometryInfo geometryInfo,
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
            // Same styling as the plain element variant: coloured or black stroke, no fill and
            // hidden grid labels.
            this.ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Colors.Blue) : new SolidColorBrush(Colors.Black); ;
            this.ViewResultBaseFigure.Brush = null;

            this.HideGridText = true;

            this.ViewResultBaseFigure.RepaintWithBrushes();

            // Contains guards the lookup, as in the plain variant, because GetViewInfo here is
            // given no maximum.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                if (ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.ONE_LEG_SHEAR).GetByPlacement(combinedWallElement.Wall.WallPlacement).Contains(combinedWallElement.Id))
                {
                    // Reads the saved view settings for this combined element id under the same
                    // placement that Contains checked.
                    this.ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.ONE_LEG_SHEAR)
                    .GetByPlacement(combinedWallElement.Wall.WallPlacement)
                    .GetById(combinedWallElement.Id)
                    .GetViewInfo();
                }
                else
                {
                    // Without a saved entry the scale falls back to maxValue, the same as for
                    // printing.
                    this.ViewInfo = new TransferObject.ParatieResultViewInfo();
                    this.ViewInfo.DeltaX = 0;
                    this.ViewInfo.SetMaxValue(maxValue);
                }
            }
            else
            {
                // Printing builds a fresh scale from maxValue, the same as the fallback above.
                this.ViewInfo = new TransferObject.ParatieResultViewInfo();
                this.ViewInfo.DeltaX = 0;
                this.ViewInfo.SetMaxValue(maxValue);
            }

            // Runs last so it sees the repainted figure and the chosen ViewInfo.
            InitAfterConstructor();
        }
    }
}
