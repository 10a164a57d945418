/*
 * Draws the steel shear capacity of a wall element or of a combined element as an unfilled outline
 * on the connected result base. Both constructors follow the same order: set the stroke colour,
 * clear the fill, hide grid text, repaint, choose ViewInfo, then call InitAfterConstructor. They
 * differ only in the saved-settings key. A single element uses BEAM_SHEAR with its own id, and a
 * combined element uses ONE_LEG_SHEAR with the combined id. Printing, or a missing saved entry,
 * falls back to a default view scaled to maxValue.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using log4net;
using ParatieAnalysis.Result;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Drawing.Util;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Shear capacity outline, unfilled, with grid text hidden like the moment capacity.
    /// </summary>
    public class ResultSteelWorldShearCapacityDO : ConnectedResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(
            typeof(ResultSteelWorldShearCapacityDO));

        /// <summary>
        /// The name argument becomes the diagram title, and isEnvelope is always passed as false.
        /// </summary>
        public ResultSteelWorldShearCapacityDO(GeometryInfo geometryInfo, Canvas drawingCanvas,
            Canvas sensitiveCanvas, Canvas editCanvas, Canvas overlayedCanvas,
            List<ZValuePair> leftResultList, List<ZValuePair> rightResultList,
            WallElement wallElement, string name, string uom, double maxValue, GraphicOptions graphicOptions)
            : base(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas,
            leftResultList, rightResultList, wallElement.Wall, name, uom, "",
            false, graphicOptions)
        {
            // Blue in colour mode and black otherwise, on screen and in print alike.
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ?
				new SolidColorBrush(System.Windows.Media.Colors.Blue) : new SolidColorBrush(System.Windows.Media.Colors.Black);
			ViewResultBaseFigure.Brush = null;
            HideGridText = true;
            // Repaint after changing both brushes so the new stroke and the null fill are applied
            // to the figure.
            ViewResultBaseFigure.RepaintWithBrushes();

            // Per-element saved settings under BEAM_SHEAR, the shear diagram's key, are used only
            // when present; otherwise, or when printing, the default view uses maxValue.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // Contains guards GetById, so an element with no saved entry never reaches the
                // lookup.
                if (ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.BEAM_SHEAR).
                    GetByPlacement(wallElement.Wall.WallPlacement).Contains(wallElement.Id))
                {
                    ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.BEAM_SHEAR).
                        GetByPlacement(wallElement.Wall.WallPlacement).GetById(wallElement.Id).GetViewInfo();
                }
                else
                {
                    // Default view: zero DeltaX keeps the curve anchored at the wall, and
                    // SetMaxValue derives the scale from maxValue.
                    ViewInfo = new ParatieResultViewInfo();
                    ViewInfo.DeltaX = 0;
                    ViewInfo.SetMaxValue(maxValue);
                }
            }
            else
            {
                // Printing ignores saved settings, so panning or rescaling on screen never changes
                // a printed diagram.
                ViewInfo = new ParatieResultViewInfo();
                ViewInfo.DeltaX = 0;
                ViewInfo.SetMaxValue(maxValue);
            }
            // Must come after ViewInfo is assigned, which happens on every branch above.
            InitAfterConstructor();
        }

        /// <summary>
        /// Combined-element variant; its settings are keyed under ONE_LEG_SHEAR by the combined
        /// element id.
        /// </summary>
        public ResultSteelWorldShearCapacityDO(GeometryInfo geometryInfo, Canvas drawingCanvas,
            Canvas sensitiveCanvas, Canvas editCanvas, Canvas overlayedCanvas,
            List<ZValuePair> leftResultList, List<ZValuePair> rightResultList,
            CombinedWallElement combinedWallElement, string name, string uom, double maxValue, GraphicOptions graphicOptions)
            : base(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas,
            leftResultList, rightResultList, combinedWallElement.Wall, name, uom, "",
            false, graphicOptions)
        {
            // Same styling as the single-element constructor; only the element type and the
            // settings key differ.
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ?
				new SolidColorBrush(System.Windows.Media.Colors.Blue) : new SolidColorBrush(System.Windows.Media.Colors.Black); 
			ViewResultBaseFigure.Brush = null;
            HideGridText = true;
            ViewResultBaseFigure.RepaintWithBrushes();

			// On screen, settings are looked up per element under ONE_LEG_SHEAR, keyed by the
			// combined element's id rather than a wall element id.
			if (!graphicOptions.IsGraphAPrintableVersion)
			{
				// Checked before GetById, so a combined element without saved settings takes the
				// default branch instead.
				if (ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.ONE_LEG_SHEAR).
				GetByPlacement(combinedWallElement.Wall.WallPlacement).Contains(combinedWallElement.Id))
				{
					ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.ONE_LEG_SHEAR).
					GetByPlacement(combinedWallElement.Wall.WallPlacement).GetById(combinedWallElement.Id).GetViewInfo();
				}
				else
				{
					// No saved entry for this combined element, so fall back to a default view
					// scaled to maxValue.
					ViewInfo = new ParatieResultViewInfo();
					ViewInfo.DeltaX = 0;
					ViewInfo.SetMaxValue(maxValue);
				}
			}
			else
			{
				// For combined elements too, printed output always starts from a default view.
				ViewInfo = new ParatieResultViewInfo();
				ViewInfo.DeltaX = 0;
				ViewInfo.SetMaxValue(maxValue);
			}
			// Runs after brushes and ViewInfo are set on every branch.
			InitAfterConstructor();
        }
    }
}
