/*
 * Builds the beam hoop-force diagram for one wall element. The base class receives the left and
 * right result lists, the localized hoop-force title, the unit and an empty extra title. This
 * constructor styles the figures, picks the view info scaling the curve, and finishes with
 * InitAfterConstructor.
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
using ParatieAnalysis.Utils;
using ParatieAnalysis.Result;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultBeamHoopForceDO : ResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultBeamHoopForceDO));

        #region Constructor
        public ResultBeamHoopForceDO(GeometryInfo geometryInfo, Canvas drawingCanvas, Canvas sensitiveCanvas, Canvas editCanvas, Canvas overlayedCanvas, List<ZValuePair> leftResultList,
            List<ZValuePair> rightResultList, Wall wall, WallElement wallElement, double maxHoopForce, string HoopForceUom, 
            bool isEnvelope, GraphicOptions graphicOptions)
            : base(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList,
                rightResultList, wall, ParatiePlusLocalization.ResultsDiagramRes.TitleBeamHoopForce, HoopForceUom, string.Empty, isEnvelope, graphicOptions, true)
        {
            // With DrawGraphColor, the outline is green over a fill at alpha 128 of 255. Without
            // it, the outline is black and the fill alpha is 0, so the area is fully transparent;
            // RepaintWithBrushes then applies these brushes.
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ? 
                new SolidColorBrush(Colors.Green) : new SolidColorBrush(Colors.Black);
            ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor ? 
                new SolidColorBrush(Color.FromArgb(128, 127, 255, 212)) : new SolidColorBrush(Color.FromArgb(0, 128, 255, 128));
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // The edit figure reuses the colored fill, whatever DrawGraphColor says.
                EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 127, 255, 212));
            }
            ViewResultBaseFigure.RepaintWithBrushes();

            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // Looked up in the application's stored view info by result type, wall placement
                // and element Id, with maxHoopForce passed in; wallElement is used only for its
                // Id.
                this.ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo
                    .GetByType(ResultType.BEAM_HOOP_FORCE).GetByPlacement(wall.WallPlacement).GetById(wallElement.Id).GetViewInfo(maxHoopForce);
            }
            else
            {
                // A printable graph builds fresh view info instead: offset 0, maxHoopForce as the
                // maximum, and a factor derived from the graphic options.
                this.ViewInfo = new ParatieResultViewInfo();
                ViewInfo.DeltaX = 0;
                ViewInfo.MaxValue = maxHoopForce;
                ViewInfo.SetValueToXFactor(graphicOptions);
            }

            // Called last, after the brushes and ViewInfo are set.
            InitAfterConstructor();
        }
        #endregion Constructor
    }
}
