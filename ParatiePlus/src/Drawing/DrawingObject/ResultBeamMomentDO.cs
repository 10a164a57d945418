/*
 * Builds the beam bending-moment diagram for one wall element. The base class receives the
 * canvases, the left and right value lists and the wall. This constructor then colours the figure
 * and picks its scale settings. On screen the scale comes from view settings stored by result
 * type, wall placement and element id. A printable graph builds fresh settings from maxMoment
 * alone. InitAfterConstructor runs last, after the brushes and ViewInfo are set.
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
    public class ResultBeamMomentDO : ConnectedResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultBeamMomentDO));
        public ResultBeamMomentDO(
            GeometryInfo geometryInfo,
            Canvas drawingCanvas,
            Canvas sensitiveCanvas, 
            Canvas editCanvas,
            Canvas overlayedCanvas,
            List<ZValuePair> leftResultList,
            List<ZValuePair> rightResultList,
            Wall wall,
            WallElement wallElement,
            double maxMoment,
            string momentUom,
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
                name: ParatiePlusLocalization.ResultsDiagramRes.TitleBeamMoment,
                uom: momentUom,
                extraTitle: extraTitle,
                IsEnvelope: isEnvelope,
                graphicOptions: graphicOptions)
        {
            // The outline is green when colour drawing is on and black otherwise.
            this.ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Colors.Green) : new SolidColorBrush(Colors.Black);
            // The fill alpha is 128 (half transparent) with colour on and 0 with colour off, so a
            // monochrome graph shows no visible fill.
            this.ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Color.FromArgb(128, 128, 255, 128)) : new SolidColorBrush(Color.FromArgb(0, 128, 255, 128));
            // The edit figure gets a fill only in the interactive view; a printable graph leaves
            // its brush as the base class set it.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                this.EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 128, 255, 128));
            }
            // The brushes assigned above take effect only through this repaint, so it must come
            // after them.
            this.ViewResultBaseFigure.RepaintWithBrushes();

            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // Reads the stored BEAM_MOMENT settings for this wall's placement and element id,
                // passing maxMoment to GetViewInfo along with the lookup.
                this.ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.BEAM_MOMENT)
                                                                                .GetByPlacement(wall.WallPlacement)
                                                                                .GetById(wallElement.Id)
                                                                                .GetViewInfo(maxMoment);
            }
            else
            {
                // Printable graphs ignore stored settings: there is no horizontal offset, and the
                // scale rests only on maxMoment.
                this.ViewInfo = new TransferObject.ParatieResultViewInfo();
                this.ViewInfo.DeltaX = 0;
                this.ViewInfo.SetMaxValue(maxMoment);
            }

            // Called only once ViewInfo and the brushes are assigned.
            InitAfterConstructor();
        }
    }

}
