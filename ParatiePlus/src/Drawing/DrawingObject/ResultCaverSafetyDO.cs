/*
 * Draws one curve of a moment ratio along a wall element on the plain ResultBaseDO. The right list
 * is null, and no unit or extra title is given. Brushes are set and repainted first. ViewInfo then
 * comes either from stored ENVELOPE_RATIO_MOMENT_CAVER settings or, for print, from maxValue.
 * InitAfterConstructor completes the setup.
 */
using log4net;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatieAnalysis.Result;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.DrawingObject;

public class ResultCaverSafetyDO : ResultBaseDO
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(ResultCaverSafetyDO));
    /// <summary>
    /// wallElement.Wall supplies the wall, so a null wallElement fails before the body runs.
    /// </summary>
    public ResultCaverSafetyDO(GeometryInfo geometryInfo,
        Canvas drawingCanvas,
        Canvas sensitiveCanvas,
        Canvas editCanvas,
        Canvas overlayedCanvas,
        List<ZValuePair> leftResultList,
        BaseWallElement wallElement,
        double maxValue,
        GraphicOptions graphicOptions)
        : base(
            geometryInfo: geometryInfo,
            externalViewCanvas: drawingCanvas,
            externalSensitiveCanvas: sensitiveCanvas,
            externalEditCanvas: editCanvas,
            externalOverlayedInfoCanvas: overlayedCanvas,
            rightResultList: null,
            leftResultList: leftResultList,
            wall: wallElement.Wall,
            name: ResultsDiagramRes.TitleCaverRatioMoment,
            uom: string.Empty,
            extraTitle: string.Empty,
            IsEnvelope: false,
            graphicOptions: graphicOptions)
    {
        // Uses a blue outline in colour mode and a black one otherwise.
        this.ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Colors.Blue) : new SolidColorBrush(Colors.Black);
        // The fill alpha is 128 with colour and 0 without, so monochrome output has no visible
        // fill.
        this.ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Color.FromArgb(128, 255, 128, 255)) : new SolidColorBrush(Color.FromArgb(0, 255, 128, 255));
        if (!graphicOptions.IsGraphAPrintableVersion)
        {
            // The edit figure is filled only in the interactive view.
            this.EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 255, 128, 255));
        }
        this.ViewResultBaseFigure.RepaintWithBrushes();

        if (!graphicOptions.IsGraphAPrintableVersion)
        {
            // Looked up by the wall's placement and id -1, not by the element's id, with maxValue
            // handed to GetViewInfo.
            this.ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.ENVELOPE_RATIO_MOMENT_CAVER)
                                                                            .GetByPlacement(wallElement.Wall.WallPlacement)
                                                                            .GetById(-1)
                                                                            .GetViewInfo(maxValue);
        }
        else
        {
            // The printable path sets zero offset and uses maxValue as the maximum.
            this.ViewInfo = new TransferObject.ParatieResultViewInfo();
            this.ViewInfo.DeltaX = 0;
            this.ViewInfo.SetMaxValue(maxValue);
        }

        // Called after ViewInfo is set on both paths.
        InitAfterConstructor();
    }
}
