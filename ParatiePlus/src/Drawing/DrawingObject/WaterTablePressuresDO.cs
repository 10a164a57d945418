/*
 * Draws water pressures along one side of a wall with two WaterTablePressuresFigure instances: one
 * on the view and sensitive canvases bound to Water, and one entirely on the edit canvas bound to
 * WaterTO. Both receive the wall and the side flag, so each figure draws against that wall on the
 * chosen side. Recalculate switches layer visibility from the view figure's selection and redraws
 * only the visible figure. Destroy unhooks the canvases from their parents and destroys each
 * figure.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Drawing.DrawingObject;

public class WaterTablePressuresDO : WaterTableDO
{
    private Wall Wall;
    private bool IsLeftSide;
    private WaterTablePressuresFigure ViewWaterTableLevelFigure;
    private WaterTablePressuresFigure EditWaterTableLevelFigure;
    public PhysicalLength StartX;
    public PhysicalLength EndX;

    #region Constructors

    public WaterTablePressuresDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas,
        Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Water water, Wall wall, bool isLeftSide)
        : base(geometryInfo, externalViewCanvas, externalSensitiveCanvas, externalEditCanvas,
            externalOverlayedInfoCanvas, water)
    {
        Wall = wall;
        IsLeftSide = isLeftSide;
        ViewWaterTableLevelFigure = new WaterTablePressuresFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, Water,
            Wall, IsLeftSide);
        // The edit figure uses EditCanvas for both its drawing and sensitive layers, so in edit
        // mode only the edit canvas carries its shapes.
        EditWaterTableLevelFigure = new WaterTablePressuresFigure(GeometryInfo, EditCanvas, EditCanvas, this, WaterTO,
            Wall, IsLeftSide);
        ViewWaterTableLevelFigure.CheckSelected();
        EditWaterTableLevelFigure.CheckSelected();
    }

    #endregion

    public override void Recalculate()
    {
        // The selected state comes from the view figure alone; the edit figure's own CheckSelected
        // result does not drive the switch.
        if (!ViewWaterTableLevelFigure.Selected)
        {
            ViewCanvas.Visibility = Visibility.Visible;
            SensitiveCanvas.Visibility = Visibility.Visible;
            EditCanvas.Visibility = Visibility.Hidden;

            //Avoid recalculate to false layer
            if (ViewWaterTableLevelFigure != null)
                ViewWaterTableLevelFigure.Recalculate();
        }
        else
        {
            ViewCanvas.Visibility = Visibility.Hidden;
            SensitiveCanvas.Visibility = Visibility.Hidden;
            EditCanvas.Visibility = Visibility.Visible;

            if (EditWaterTableLevelFigure != null)
                EditWaterTableLevelFigure.Recalculate();
        }
    }

    /// <summary>
    /// Each branch first removes this object's layer from the given parent canvas, then lets the
    /// figure release its own shapes.
    /// </summary>
    public override void Destroy(Canvas sensitiveCanvas, Canvas editCanvas)
    {
        //Destroy Water Table Figure
        if (ViewWaterTableLevelFigure != null)
        {
            sensitiveCanvas.Children.Remove(SensitiveCanvas);
            ViewWaterTableLevelFigure.Destroy();
        }

        if (EditWaterTableLevelFigure != null)
        {
            editCanvas.Children.Remove(EditCanvas);
            EditWaterTableLevelFigure.Destroy();
        }
    }

    private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WaterTableLevelDO));
}
