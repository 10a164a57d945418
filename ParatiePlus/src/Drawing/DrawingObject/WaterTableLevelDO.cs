/*
 * Draws a water table level next to a wall as two figures: a view figure on the view and sensitive
 * canvases, bound to Water, and an edit figure drawn entirely on the edit canvas, bound to
 * WaterTO. The constructor builds both figures and lets each check its selection. Recalculate then
 * reads the view figure's Selected flag to decide which layer set to show and which to hide, and
 * redraws only the figure that is shown. Destroy detaches this object's canvases from the given
 * parents and tears down both figures.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using MouseButtonState = System.Windows.Input.MouseButtonState;

namespace ParatiePlus.Drawing.DrawingObject;

public class WaterTableLevelDO : WaterTableDO
{
    private WaterTableLevelFigure viewWaterTableLevelFigure;
    private WaterTableLevelFigure editWaterTableLevelFigure;

    /// <summary>
    /// Wall and side are stored before the figures are built because both figure constructors read
    /// these properties.
    /// </summary>
    public WaterTableLevelDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Water water, Wall wall, bool isLeftSide) : base(geometryInfo, externalViewCanvas, externalSensitiveCanvas, externalEditCanvas, externalOverlayedInfoCanvas, water)
    {
        Wall = wall;
        IsLeftSide = isLeftSide;
        viewWaterTableLevelFigure = new WaterTableLevelFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, Water, Wall, IsLeftSide);
        editWaterTableLevelFigure = new WaterTableLevelFigure(GeometryInfo, EditCanvas, EditCanvas, this, WaterTO, Wall, IsLeftSide);
        viewWaterTableLevelFigure.CheckSelected();
        editWaterTableLevelFigure.CheckSelected();
    }

    private Wall Wall { get; set; }
    private bool IsLeftSide { get; set; }

    public override void Recalculate()
    {
        // Only the view figure's selection decides the mode. When it is not selected, the view and
        // sensitive layers are shown and the edit layer is hidden; when it is selected, the
        // reverse applies.
        if (!viewWaterTableLevelFigure.Selected)
        {
            ViewCanvas.Visibility = Visibility.Visible;
            SensitiveCanvas.Visibility = Visibility.Visible;
            EditCanvas.Visibility = Visibility.Hidden;

            //Avoid recalculate to false layer
            if (viewWaterTableLevelFigure != null)
                viewWaterTableLevelFigure.Recalculate();
        }
        else
        {
            ViewCanvas.Visibility = Visibility.Hidden;
            SensitiveCanvas.Visibility = Visibility.Hidden;
            EditCanvas.Visibility = Visibility.Visible;

            if (editWaterTableLevelFigure != null)
                editWaterTableLevelFigure.Recalculate();
        }
    }

    /// <summary>
    /// The canvases passed in are the parents. This object's own SensitiveCanvas and EditCanvas are
    /// removed from them before each figure clears itself.
    /// </summary>
    public override void Destroy(Canvas sensitiveCanvas, Canvas editCanvas)
    {

        //Destroy Water Table Figure
        if (viewWaterTableLevelFigure != null)
        {
            sensitiveCanvas.Children.Remove(SensitiveCanvas);
            viewWaterTableLevelFigure.Destroy();
        }

        if (editWaterTableLevelFigure != null)
        {
            editCanvas.Children.Remove(EditCanvas);
            editWaterTableLevelFigure.Destroy();
        }

    }

    private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(WaterTableLevelDO));
}
