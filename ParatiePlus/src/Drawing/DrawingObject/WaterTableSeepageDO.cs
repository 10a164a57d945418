/*
 * Draws the result of a seepage analysis for one side of a wall: the pressures on the wall for a
 * stage and the water line curves, each as a view figure and an edit figure. The constructor reads
 * pressure points and iso-curves from the filtration service, clips the curves to this side of the
 * wall, and builds the four figures; it also inherits the pressure figure pair created by the base
 * constructor. Recalculate toggles layer visibility on the view pressure figure's selection and
 * redraws the two visible figures. Destroy tears down the seepage figures and then the inherited
 * ones.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using SeepageAnalysis.Output;

namespace ParatiePlus.Drawing.DrawingObject;

public class WaterTableSeepageDO : WaterTablePressuresDO
{
    #region Constructors
    /// <summary>
    /// These private fields are separate from the base class's fields of the same names, so the
    /// constructor sets them again.
    /// </summary>
    private Wall Wall;
    private bool IsLeftSide;
    private WaterTableSeepagePressuresFigure ViewWaterTableLevelFigure;
    private WaterTableSeepagePressuresFigure EditWaterTableLevelFigure;
    private WaterLineSeepageFigure ViewWaterLineFigure;
    private WaterLineSeepageFigure EditWaterLineFigure;
    private DesignAssumption designAssumption;
    private Stage stage;
    /// <summary>
    /// Both lists start empty and are replaced in the constructor by the service results.
    /// </summary>
    private List<PointZP> points = new List<PointZP>();
    private List<IsoCurve> curves = new List<IsoCurve>();

    public WaterTableSeepageDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas,
        Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Water water, Wall wall, Stage stage,
        DesignAssumption designAssumption, bool isLeftSide)
        : base(geometryInfo, externalViewCanvas, externalSensitiveCanvas, externalEditCanvas,
            externalOverlayedInfoCanvas, water, wall, isLeftSide)
    {
        this.designAssumption = designAssumption;
        this.stage = stage;
        // Wall and IsLeftSide must be set here, before GetCurvesLines runs, because it clips
        // against these fields rather than the base ones.
        Wall = wall;
        IsLeftSide = isLeftSide;
        points = ServiceLocator.FiltrationService.GetPressuresOnWall(wall, this.stage, true);
        // curves has to be loaded before the water line figures below are built, since they
        // receive the clipped lines from GetCurvesLines.
        curves = ServiceLocator.FiltrationService.GetWaterLineCurves(this.stage);
        ViewWaterTableLevelFigure = new WaterTableSeepagePressuresFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, this.stage, Wall,
            IsLeftSide);
        EditWaterTableLevelFigure = new WaterTableSeepagePressuresFigure(GeometryInfo, EditCanvas, EditCanvas, this, this.stage, Wall,
            IsLeftSide);
        // The two water line figures differ only in their canvases and the final flag, which is
        // false here and true for the edit copy.
        ViewWaterLineFigure = new WaterLineSeepageFigure(GeometryInfo, ViewCanvas, SensitiveCanvas,
            ExternalParentCanvas, this, water, GetCurvesLines(), false);
        EditWaterLineFigure = new WaterLineSeepageFigure(GeometryInfo, EditCanvas, EditCanvas,
           ExternalParentCanvas, this, water, GetCurvesLines(), true);
        ViewWaterTableLevelFigure.CheckSelected();
        EditWaterTableLevelFigure.CheckSelected();
    }

    public override void Recalculate()
    {
        // The water line figures follow the pressure figure's selection; they have no selection
        // check of their own here.
        if (!ViewWaterTableLevelFigure.Selected)
        {
            ViewCanvas.Visibility = Visibility.Visible;
            SensitiveCanvas.Visibility = Visibility.Visible;
            EditCanvas.Visibility = Visibility.Hidden;

            //Avoid recalculate to false layer
            if (ViewWaterTableLevelFigure != null)
                ViewWaterTableLevelFigure.Recalculate();
            if (ViewWaterLineFigure != null)
                ViewWaterLineFigure.Recalculate();
        }
        else
        {
            ViewCanvas.Visibility = Visibility.Hidden;
            SensitiveCanvas.Visibility = Visibility.Hidden;
            EditCanvas.Visibility = Visibility.Visible;

            if (EditWaterTableLevelFigure != null)
                EditWaterTableLevelFigure.Recalculate();
            if (EditWaterLineFigure != null)
                EditWaterLineFigure.Recalculate();
        }
    }


    /// <summary>
    /// After clearing the four seepage figures, this delegates to the three-argument overload with
    /// no extra canvas, so the water line figures there use their parameterless Destroy.
    /// </summary>
    public override void Destroy(Canvas sensitiveCanvas, Canvas editCanvas)
    {
        //Destroy Water Table Figure
        if (ViewWaterTableLevelFigure != null)
        {
            sensitiveCanvas.Children.Remove(SensitiveCanvas);
            ViewWaterTableLevelFigure.Destroy();
        }
        if (ViewWaterLineFigure != null)
        {
            sensitiveCanvas.Children.Remove(SensitiveCanvas);
            ViewWaterLineFigure.Destroy();
        }

        if (EditWaterTableLevelFigure != null)
        {
            editCanvas.Children.Remove(EditCanvas);
            EditWaterTableLevelFigure.Destroy();
        }
        if (EditWaterLineFigure != null)
        {
            editCanvas.Children.Remove(EditCanvas);
            EditWaterLineFigure.Destroy();
        }

        Destroy(sensitiveCanvas, editCanvas, null);
    }

    /// <summary>
    /// When extraInfoCanvas is given, the water line figures receive that canvas in their Destroy
    /// call; when it is null, the parameterless Destroy is used.
    /// </summary>
    public void Destroy(Canvas sensitiveCanvas, Canvas editCanvas, Canvas extraInfoCanvas)
    {
        //Destroy Water Table Figure
        if (ViewWaterTableLevelFigure != null)
        {
            sensitiveCanvas.Children.Remove(SensitiveCanvas);
            ViewWaterTableLevelFigure.Destroy();
        }
        if (ViewWaterLineFigure != null)
        {
            sensitiveCanvas.Children.Remove(SensitiveCanvas);
            if (extraInfoCanvas != null)
            {
                ViewWaterLineFigure.Destroy(extraInfoCanvas);
            }
            else
            {
                ViewWaterLineFigure.Destroy();
            }
        }

        if (EditWaterTableLevelFigure != null)
        {
            editCanvas.Children.Remove(EditCanvas);
            EditWaterTableLevelFigure.Destroy();
        }

        if (EditWaterLineFigure != null)
        {
            editCanvas.Children.Remove(EditCanvas);
            if (extraInfoCanvas != null)
            {
                EditWaterLineFigure.Destroy(extraInfoCanvas);
            }
            else
            {
                EditWaterLineFigure.Destroy();
            }
        }

        // The pressure figure pair built by the base constructor is destroyed as well.
        base.Destroy(sensitiveCanvas, editCanvas);
    }

    /// <summary>
    /// Each iso-curve becomes one blue polyline of thickness 1 on the view canvas, with every point
    /// mapped from model coordinates by GeometryInfo.PointXZPtoPointS.
    /// </summary>
    private void DrawWaterCurves()
    {
        var results = new List<List<Point>>();

        var workspace = stage.Parent;
        foreach (var curve in curves)
        {
            var lines = new List<Point>();
            var polyline = new Polyline { StrokeThickness = 1, Visibility = Visibility.Visible, Stroke = Brushes.Blue };
            foreach (var item in curve.Points)
            {
                var p = GeometryInfo.PointXZPtoPointS(item);
                lines.Add(p);
                polyline.Points.Add(p);
            }

            ViewCanvas.Children.Add(polyline);
            results.Add(lines);
        }
        

    }

    private void DrawWaterPressures()
    {
    }
    #endregion

    /// <summary>
    /// Keeps only the points strictly on this object's side of the wall: X below the wall's X for
    /// the left side, and X above it for the right side. Points exactly at the wall's X are dropped
    /// on both sides. For a wall at X = 5 and a curve through X = 3, 5 and 8, the left side keeps
    /// [3] and the right side keeps [8]. Every curve yields one list, which may be empty, so the
    /// result holds as many lists as there are curves.
    /// </summary>
    private List<List<PointXZ>> GetCurvesLines()
    {
        var results = new List<List<PointXZ>>();
        foreach (var curve in curves)
        {
            var points = new List<PointXZ>();
            foreach (var item in curve.Points)
            {
                //If is left side
                if (IsLeftSide)
                {
                    if (item.X.Value.Value < Wall.X.Value.Value)
                    {
                        points.Add(item);
                    }
                }

                if (!IsLeftSide)
                {
                    if (item.X.Value.Value > Wall.X.Value.Value)
                    {
                        points.Add(item);
                    }
                }
            }
            results.Add(points);
        }

        return results;
    }

    private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WaterTableSeepageDO));
    }
