/*
 * Draws a steel moment capacity curve along a wall element or a combined wall element, shown as an
 * outline with no fill and no grid text. Both constructors apply the same styling and then choose
 * the view scaling. On screen they reuse the element's stored view settings when these exist.
 * Otherwise, and always when printing, they use a fresh view with zero offset scaled to maxValue.
 * Both constructors call InitAfterConstructor last.
 */
using System;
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
    public class ResultSteelWorldMomentCapacityDO : ConnectedResultBaseDO
    {
        private static readonly ILog logger =
           LogManager.GetLogger(typeof(ResultSteelWorldMomentCapacityDO));

        /// <summary>
        /// The caller supplies both result lists, the title and the unit; the diagram is never
        /// drawn as an envelope.
        /// </summary>
        public ResultSteelWorldMomentCapacityDO(GeometryInfo geometryInfo, Canvas drawingCanvas,
            Canvas sensitiveCanvas, Canvas editCanvas, Canvas overlayedCanvas,
            List<ZValuePair> leftResultList, List<ZValuePair> rightResultList,
            WallElement wallElement, string title, string uom, double maxValue, GraphicOptions graphicOptions)
            : base(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas,
            leftResultList, rightResultList, wallElement.Wall , title, uom, "",
            false, graphicOptions)
        {
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ?
				new SolidColorBrush(System.Windows.Media.Colors.Blue) : new SolidColorBrush(System.Windows.Media.Colors.Black);
            // A null fill leaves only the curve line, and HideGridText turns off the grid's value
            // text.
            ViewResultBaseFigure.Brush = null;
            HideGridText = true;
            ViewResultBaseFigure.RepaintWithBrushes();

            // Saved view settings are reused only when one exists for this element id under
            // BEAM_MOMENT, the moment diagram's key; otherwise, or when printing, a default view
            // scaled to maxValue is used.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // Contains is checked first, so GetById is called only for an id that has stored
                // settings.
                if (ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.BEAM_MOMENT).
                    GetByPlacement(wallElement.Wall.WallPlacement).Contains(wallElement.Id))
                {
                    ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.BEAM_MOMENT).
                        GetByPlacement(wallElement.Wall.WallPlacement).GetById(wallElement.Id).GetViewInfo();
                }
                else
                {
                    // Without stored settings the scaling depends only on maxValue, with no
                    // horizontal offset.
                    ViewInfo = new ParatieResultViewInfo();
                    ViewInfo.DeltaX = 0;
                    ViewInfo.SetMaxValue(maxValue);
                }
            }
            else
            {
                // The printable version ignores stored settings and uses the same default scaling.
                ViewInfo = new ParatieResultViewInfo();
                ViewInfo.DeltaX = 0;
                ViewInfo.SetMaxValue(maxValue);
            }
            // Runs only once the brushes and ViewInfo are in place.
            InitAfterConstructor();
        }

        /// <summary>
        /// Combined-element variant; its saved settings are looked up under ONE_LEG_MOMENT instead
        /// of BEAM_MOMENT, keyed by the combined element id.
        /// </summary>
        public ResultSteelWorldMomentCapacityDO(GeometryInfo geometryInfo, Canvas drawingCanvas,
             Canvas sensitiveCanvas, Canvas editCanvas, Canvas overlayedCanvas,
             List<ZValuePair> leftResultList, List<ZValuePair> rightResultList,
             CombinedWallElement combinedWallElement, string title, string uom, double maxValue, GraphicOptions graphicOptions)
             : base(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas,
             leftResultList, rightResultList, combinedWallElement.Wall, title, uom, "",
			 false, graphicOptions)
		{
			// Styling is the same as in the single-element constructor.
			ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ?
				new SolidColorBrush(System.Windows.Media.Colors.Blue) : new SolidColorBrush(System.Windows.Media.Colors.Black);
			ViewResultBaseFigure.Brush = null;
            HideGridText = true;
            ViewResultBaseFigure.RepaintWithBrushes();

			if (!graphicOptions.IsGraphAPrintableVersion)
			{
				// Same lookup-then-fallback as above, keyed by the combined element's id.
				if (ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.ONE_LEG_MOMENT).
						GetByPlacement(combinedWallElement.Wall.WallPlacement).Contains(combinedWallElement.Id))
				{
					ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.ONE_LEG_MOMENT).
						GetByPlacement(combinedWallElement.Wall.WallPlacement).GetById(combinedWallElement.Id).GetViewInfo();
				}
				else
				{
					ViewInfo = new ParatieResultViewInfo();
					ViewInfo.DeltaX = 0;
					ViewInfo.SetMaxValue(maxValue);
				}
			}
			else
			{
				ViewInfo = new ParatieResultViewInfo();
				ViewInfo.DeltaX = 0;
				ViewInfo.SetMaxValue(maxValue);
			}

			// Runs only once the brushes and ViewInfo are in place.
			InitAfterConstructor();
        }
    }
}
