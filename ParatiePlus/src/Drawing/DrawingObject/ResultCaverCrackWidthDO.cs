/*
 * Draws a single crack-width curve along a wall element. It uses the plain ResultBaseDO with only
 * the left value list; the right list is null. The title is fixed, the extra title is empty and it
 * is never an envelope. After the brushes are set and repainted, ViewInfo comes from stored
 * ENVELOPE_CRACK_WIDTH settings on screen, or from maxValue alone in print.
 */
using log4net;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatieAnalysis.Result;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.DrawingObject;

public class ResultCaverCrackWidthDO : ResultBaseDO
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(ResultCaverCrackWidthDO));
    /// <summary>
    /// The wall is taken from wallElement.Wall, so wallElement must not be null.
    /// </summary>
    public ResultCaverCrackWidthDO(GeometryInfo geometryInfo,
        Canvas drawingCanvas,
        Canvas sensitiveCanvas,
        Canvas editCanvas,
        Canvas overlayedCanvas,
        List<ZValuePair> leftResultList,
        BaseWallElement wallElement,
        double maxValue,
        string uom,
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
            name: ParatiePlusLocalization.ResultsDiagramRes.TitleCrackWidth,
            uom: uom,
            extraTitle: string.Empty,
            IsEnvelope: false,
            graphicOptions: graphicOptions)
    {
        // The outline is blue in colour mode and black otherwise.
        this.ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Colors.Blue) : new SolidColorBrush(Colors.Black);
        // A colour graph gets a half-transparent fill (alpha 128). A monochrome graph gets alpha
        // 0, which draws no fill.
        this.ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor ? new SolidColorBrush(Color.FromArgb(128, 0, 128, 255)) : new SolidColorBrush(Color.FromArgb(0, 255, 128, 255));
        if (!graphicOptions.IsGraphAPrintableVersion)
        {
            // The edit figure is filled only outside printable mode.
            this.EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 255, 128, 255));
        }
        this.ViewResultBaseFigure.RepaintWithBrushes();

        if (!graphicOptions.IsGraphAPrintableVersion)
        {
            // The lookup uses the wall's placement and the fixed id -1, not the element's own id.
            // maxValue goes to GetViewInfo.
            this.ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.GetByType(ResultType.ENVELOPE_CRACK_WIDTH)
                                                                            .GetByPlacement(wallElement.Wall.WallPlacement)
                                                                            .GetById(-1)
                                                                            .GetViewInfo(maxValue);
        }
        else
        {
            // For print, the scale starts at zero offset and uses maxValue as its maximum.
            this.ViewInfo = new TransferObject.ParatieResultViewInfo();
            this.ViewInfo.DeltaX = 0;
            this.ViewInfo.SetMaxValue(maxValue);
        }
        
        // Last step, after the brushes and ViewInfo are set.
        InitAfterConstructor();
    }
}
