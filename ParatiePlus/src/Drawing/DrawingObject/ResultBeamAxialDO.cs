/*
 * Builds the beam axial-force diagram for one wall element. The base class receives the left and
 * right result lists, the localized axial title and the unit. This constructor then styles the
 * figures, picks the view info that scales the curve, and calls InitAfterConstructor to finish
 * setup.
 */
using log4net;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusLocalization;
using ParatiePlusModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatieAnalysis.Result;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultBeamAxialDO : ConnectedResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultBeamAxialDO));

        #region Constructor
        public ResultBeamAxialDO(GeometryInfo geometryInfo, Canvas drawingCanvas, Canvas sensitiveCanvas, Canvas editCanvas, Canvas overlayedCanvas, List<ZValuePair> leftResultList,
            List<ZValuePair> rightResultList, Wall wall, WallElement wallElement, double maxAxial, string axialUom, string extraTitle,
            bool isEnvelope, GraphicOptions graphicOptions)
            : base(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList,
                rightResultList, wall, ParatiePlusLocalization.ResultsDiagramRes.TitleBeamAxial, axialUom, extraTitle, isEnvelope, graphicOptions, true)
        {
            // With DrawGraphColor, the outline is blue over a fill at alpha 128 of 255. Without
            // it, the outline is black and the fill alpha is 0, so the area is fully transparent;
            // RepaintWithBrushes then applies the brushes.
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ?
                new SolidColorBrush(Colors.Blue) : new SolidColorBrush(Colors.Black);
            ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor ?
                new SolidColorBrush(Color.FromArgb(128, 128, 128, 255)) : new SolidColorBrush(Color.FromArgb(0, 128, 255, 128));
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // The edit figure gets a fixed half-transparent fill, whatever DrawGraphColor
                // says.
                EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 128, 255, 128));
            }
            ViewResultBaseFigure.RepaintWithBrushes();

            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // Looked up in the application's stored view info by result type, wall placement
                // and element Id, with maxAxial passed in; wallElement is used only for its Id.
                this.ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo
                    .GetByType(ResultType.BEAM_AXIAL).GetByPlacement(wall.WallPlacement).GetById(wallElement.Id).GetViewInfo(maxAxial);
            }
            else
            {
                // A printable graph builds fresh view info instead: offset 0, maxAxial as the
                // maximum, and a factor derived from the graphic options.
                this.ViewInfo = new ParatieResultViewInfo();
                ViewInfo.DeltaX = 0;
                ViewInfo.MaxValue = maxAxial;
                ViewInfo.SetValueToXFactor(graphicOptions);
            }

            // Called last, after the brushes and ViewInfo are in place.
            InitAfterConstructor();
        }
        #endregion Constructor
    }
}
