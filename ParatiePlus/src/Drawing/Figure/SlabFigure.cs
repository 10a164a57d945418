/*
 * Draws one slab of the section model on a WPF canvas as a rectangle, with overlays taken from the
 * current stage: live load arrows, an inelastic strain bar, soil reaction arrows and a dashed line
 * when a Winkler constant is set. The constructor builds polylines at fixed positions in ShapeList
 * plus an invisible hit-test polyline, and Recalculate clears and refills their points from the
 * Slab model object and from the per-slab, per-stage data of the current stage's parent design
 * section. Mouse and selection handlers pass hover and selection state on to the companion
 * ExtraInfo figure, re-run the DrawingObject's own Recalculate, and a double click opens the
 * slab's property dialog. The static helpers give the slab's physical position and size, with the
 * height fixed at half a meter in the current unit.
 */
using log4net;
using ParatiePlus.Drawing.ContextMenu;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModelAnalyzer;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows;
using System.Windows.Shapes;
using System;
using System.Collections.Generic;

namespace ParatiePlus.Drawing.Figure;

public class SlabFigure : BaseFigure
{
    /// <summary>
    /// Companion drawing object: it is recalculated on select and unselect, and its HeightFigure
    /// sets the scale of the load, strain and reaction overlays in Recalculate.
    /// </summary>
    public SlabDO DrawingObject;
    /// <summary>
    /// Optional companion figure that receives the Over and Selected flags; every use checks it for
    /// null first.
    /// </summary>
    public SlabExtraInfoFigure ExtraInfo;

    public SlabFigure()
    {
    }

    /// <summary>
    /// Builds the shapes and wires events; after this call Recalculate must run before the slab
    /// shows any points, because every polyline starts empty.
    /// </summary>
    public SlabFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, SlabDO drawingObject,
        BaseModelObject modelObject, bool active, SlabExtraInfoFigure extraInfo ) : this()
    {
        ModelObject = modelObject;
        GeometryInfo = geometryInfo;
        Canvas = canvas;
        SensitiveCanvas = sensitiveCanvas;
        DrawingObject = drawingObject;
        ExtraInfo = extraInfo;
        var slabOutline = new Polyline();
        slabOutline.StrokeThickness = 1;
        Active = active;
        var strainsOuline = new Polyline();
        StrokeBrush = new SolidColorBrush(Colors.Black);
        StrokeThicknessOriginal = 1;
        Brush = new SolidColorBrush(Colors.LightGray);
        var backgroundRectangle = new Polyline();
        // The stroke has alpha 0, so the hit-test shape is invisible but still catches the mouse
        // over a band as wide as MouseOverThickness.
        backgroundRectangle.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
        backgroundRectangle.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
        MouseEventShape = backgroundRectangle;
        ShapeList = new List<Shape>();
        // Position 0 is the slab outline.
        ShapeList.Add(slabOutline);
        // Position 1 is filled with live load arrows by Recalculate.
        ShapeList.Add(strainsOuline);
        // Position 2 holds the strain bar, position 3 the soil reaction arrows and position 4 the
        // Winkler line; Recalculate addresses them by these indexes, so the order must not change.
        ShapeList.Add(new Polyline()); //Strains
        ShapeList.Add(new Polyline()); //Soil reaction
        ShapeList.Add(new Polyline()); // Winkler constant
        AddShapeListToCanvas();
        Active = active;
        RepaintWithBrushes();
        EnableMouseEventHandler();
        // The context menu is built against the hit-test shape, so it opens from the same area
        // that reacts to hover; no reference to it is kept here.
        new SlabContextMenu(this, backgroundRectangle);
        ShapeList.Add(new Polyline());
        ShapeList[0].Stroke = Brushes.DarkGray;
        ShapeList[0].StrokeThickness = 1;
        Brush = new SolidColorBrush(Colors.LightGray);

        ShapeList[1].Stroke = Brushes.Black;
        ShapeList[1].StrokeThickness = 1;

        ShapeList[2].Stroke = Brushes.Red;
        ShapeList[2].StrokeThickness = 1;
        ShapeList[3].Stroke = Brushes.Black;
        ShapeList[3].StrokeThickness = 1;

        // The Winkler line is thicker and dashed so it stands apart from the solid outline drawn
        // just above it.
        ShapeList[4].Stroke = Brushes.Black;
        ShapeList[4].StrokeThickness = 2;
        var openLinePolyline = ShapeList[4] as Polyline;
        // WPF measures StrokeDashArray in multiples of StrokeThickness, so 6 on and 6 off at
        // thickness 2 gives dashes and gaps of 12 device-independent units.
        var dashes = new DoubleCollection();
        dashes.Add(6.0);
        dashes.Add(6.0);
        openLinePolyline.StrokeDashArray = dashes;

        // Repaints again so that the colours and thicknesses set after the first repaint take
        // effect.
        RepaintWithBrushes();
    }


    /// <summary>
    /// Runs the base hover handling, then flags the companion figure so it shows the same hover
    /// state.
    /// </summary>
    protected override void MouseEnter(object sender, MouseEventArgs e)
    {
        base.MouseEnter(sender, e); 
        if (ExtraInfo != null)
        {
            ExtraInfo.Over = true;
        }
    }

    protected override void MouseLeave(object sender, MouseEventArgs e)
    {
        base.MouseLeave(sender, e);
        if (ExtraInfo != null)
        {
            ExtraInfo.Over = false;
        }
    }

    /// <summary>
    /// Base selection runs first, then the drawing object is recalculated and the companion figure
    /// is marked selected.
    /// </summary>
    protected override void SingleClick()
    {
        base.SingleClick();
        if (DrawingObject != null)
        {
            DrawingObject.Recalculate();
        }
        if (ExtraInfo != null)
        {
            ExtraInfo.Selected = true;
        }
    }

    /// <summary>
    /// Mirrors SingleClick: the base handling clears the selection, the drawing object is redrawn
    /// and the companion figure loses its selected flag.
    /// </summary>
    protected override void Unselect()
    {
        base.Unselect();
        if (DrawingObject != null)
        {
            DrawingObject.Recalculate();
        }
        if (ExtraInfo != null)
        {
            ExtraInfo.Selected = false;
        }
    }

  

    
    protected override void DoubleClick()
    {
        // Fetches the slab from the slab service by id rather than passing ModelObject; ShowDialog
        // blocks until the modal dialog closes.
        var view = new SlabPropertyView(ServiceLocator.SlabService.GetSlabById(ModelObject.Id));
        view.ShowDialog();
    }

    /// <summary>
    /// Each section below only appends points, so all five polylines and the hit-test shape are
    /// cleared first; without this, points would pile up over repeated calls.
    /// </summary>
    public override void Recalculate()
    {
        (ShapeList[0] as Polyline)!.Points.Clear();
        (ShapeList[1] as Polyline)!.Points.Clear();
        (ShapeList[2] as Polyline)!.Points.Clear();
        (ShapeList[3] as Polyline)!.Points.Clear();
        (ShapeList[4] as Polyline)!.Points.Clear();
        (MouseEventShape as Polyline)!.Points.Clear();
        // ModelObject must be a Slab; stage-dependent values are looked up by slab and then by
        // stage in the parent design section of the current stage.
        Slab slab = ModelObject as Slab;
        Wall wall = slab.Wall;
        Wall secondwall = slab.SecondWall;
        Stage stage = ServiceLocator.ApplicationService.CurrentStage;
        DesignSection secondStage = ServiceLocator.ApplicationService.CurrentStage.Parent;
        var maxThicknessFirst = ModelAnalyzer.GetMaximumWallThickness(wall, secondStage);
        var maxThicknessSecondary = ModelAnalyzer.GetMaximumWallThickness(wall, secondStage);
        PhysicalLength x1 = new PhysicalLength(slab.X.Value);
        PhysicalLength x1i = new PhysicalLength(slab.X.Value);
        PhysicalLength x2 = new PhysicalLength(slab.X.Value + slab.Length.Value);
        PhysicalLength x2f = new PhysicalLength(slab.X.Value + slab.Length.Value);
        // The drawn thickness comes from the section width and is centred on Z; for example Z = -2
        // and a width of 0.4 give zt = -1.8 and zb = -2.2.
        PhysicalLength a = ModelAnalyzer.CalculateWallSectionWidth(slab.Section);
        PhysicalLength z1 = new PhysicalLength(slab.Z.Value);
        PhysicalLength zt = new PhysicalLength(slab.Z.Value + (a.Value * (0.5)));
        PhysicalLength zb = new PhysicalLength(slab.Z.Value - (a.Value * (0.5)));
        // Midspan, where the strain bar starts.
        PhysicalLength xm = new PhysicalLength((x1.Value + x2.Value) / 2);
        var slabPoints = new List<PointXZ>();
        //prima faccio coordinate utenti
        slabPoints.Add(new PointXZ(x1, zt));
        // The same four corners feed both the outline and the hit-test shape, so hovering matches
        // the drawn slab.
        slabPoints.Add(new PointXZ(x2, zt));
        slabPoints.Add(new PointXZ(x2, zb));
        slabPoints.Add(new PointXZ(x1, zb));
        foreach (PointXZ point in slabPoints)
        {
            (ShapeList[0] as Polyline)!.Points.Add(GeometryInfo.PointXZPtoPointS(point));
            (MouseEventShape as Polyline)!.Points.Add(GeometryInfo.PointXZPtoPointS(point));
        }
        // Stays null when the section has no data for this slab and stage, which leads to no
        // arrows.
        PhysicalPressure liveLoad = null;
        if (secondStage.StageSlabDependentDataDictionary.ContainsKey(ModelObject as Slab) &&
            secondStage.StageSlabDependentDataDictionary[ModelObject as Slab].ContainsKey(stage))
        {
            liveLoad = secondStage.StageSlabDependentDataDictionary[ModelObject as Slab][stage].LiveLoad;
        }
        if (liveLoad != null && liveLoad.Value.HasValue)
        {
            if (Math.Abs(liveLoad.Value.Value) > 0)
            {
                PhysicalPressure maxliveLoad = ModelAnalyzer.GetMaximumSlabLiveLoadIntensity(secondStage);
                // Scales the arrow length against the largest live load in the section. For
                // example, a load of 5 with a maximum of 10 gives 0.5, so the arrows are half of
                // HeightFigure. A maximum of zero or less falls back to 1.
                double coefficientVisualization = (maxliveLoad.Value.Value <= 0) ? 1 : liveLoad.Value.Value / maxliveLoad.Value.Value;
                PhysicalLength meterUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
                // Tail length in current units; with HeightFigure 1, a meter factor of 1 and a
                // ratio of 0.5, the tails rise 0.5 above the top face, and a negative load gives a
                // negative ratio, so the tail flips below it.
                double arrowSize = DrawingObject.HeightFigure * meterUom.Value.Value * coefficientVisualization;
                double arrowWith = 0.03 * meterUom.Value.Value;
                double spazio = 0.1 * meterUom.Value.Value;
                // Vertical offset of the arrowhead wings; it takes the load's sign, so with a
                // factor of 1 the wings sit 0.1 above the tip for a positive load and 0.1 below
                // for a negative one.
                double verso = spazio * Math.Sign(liveLoad.Value.Value);
                // Both arrows are one polyline: tail down to tip, out to each wing and back, up to
                // the tail, then across at tail height to the second arrow, which draws the line
                // joining the two tails.
                List<PointXZ> punti = new List<PointXZ>();
                //freccia iniziale
                punti.Add(new PointXZ(x1i, new PhysicalLength(zt.Value + arrowSize)));
                punti.Add(new PointXZ(x1i, new PhysicalLength(zt.Value)));
                // primo tratto
                punti.Add(new PointXZ(new PhysicalLength(x1i.Value + arrowWith), new PhysicalLength(zt.Value + verso)));
                punti.Add(new PointXZ(x1i, new PhysicalLength(zt.Value)));
                // secondo tratto
                punti.Add(new PointXZ(new PhysicalLength(x1i.Value - arrowWith), new PhysicalLength(zt.Value + verso)));
                //ultimo tratto
                punti.Add(new PointXZ(x1i, new PhysicalLength(zt.Value)));
                punti.Add(new PointXZ(x1i, new PhysicalLength(zt.Value + arrowSize)));
                //freccia finale
                punti.Add(new PointXZ(x2f, new PhysicalLength(zt.Value + arrowSize)));
                punti.Add(new PointXZ(x2f, new PhysicalLength(zt.Value + arrowSize)));
                punti.Add(new PointXZ(x2f, new PhysicalLength(zt.Value)));
                punti.Add(new PointXZ(new PhysicalLength(x2f.Value + arrowWith), new PhysicalLength(zt.Value + verso)));
                punti.Add(new PointXZ(x2f, new PhysicalLength(zt.Value)));
                punti.Add(new PointXZ(new PhysicalLength(x2f.Value - arrowWith), new PhysicalLength(zt.Value + verso)));
                punti.Add(new PointXZ(x2f, new PhysicalLength(zt.Value)));
                punti.Add(new PointXZ(x2f, new PhysicalLength(zt.Value + arrowSize)));

                foreach (PointXZ point in punti)
                {
                    (ShapeList[1] as Polyline)!.Points.Add(GeometryInfo.PointXZPtoPointS(point));
                }
            }
            else { (ShapeList[1] as Polyline)!.Points.Clear(); }
        }
        else { (ShapeList[1] as Polyline)!.Points.Clear(); }
        PhysicalPure strain = null;
        if (secondStage.StageSlabDependentDataDictionary.ContainsKey(ModelObject as Slab) &&
            secondStage.StageSlabDependentDataDictionary[ModelObject as Slab].ContainsKey(stage))
        {
            strain = secondStage.StageSlabDependentDataDictionary[ModelObject as Slab][stage].InelasticStrain;   
        }
        if (strain != null && strain.Value.HasValue)
        {
            if (strain.Value != 0)
            {
                // The strain is scaled against the largest inelastic strain intensity in the
                // design section, so bars of different slabs can be compared.
                PhysicalPure maxstrain = ModelAnalyzer.GetMaximumInelasticStrainIntensity(secondStage);
                double coefficientVisualization = (maxstrain.Value.Value <= 0) ? 1 : strain.Value.Value / maxstrain.Value.Value;
                PhysicalLength meterUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
                // The bar width is a third of HeightFigure, scaled by the ratio to the section
                // maximum. Because the ratio keeps the strain's sign, a positive strain extends to
                // the right of midspan and a negative one to the left.
                double length = (DrawingObject.HeightFigure/3) * meterUom.Value.Value * coefficientVisualization;
                // A closed rectangle from midspan to midspan plus length over the full thickness;
                // for example HeightFigure 1.5 and a ratio of 0.5 give a bar 0.25 wide when the
                // meter factor is 1.
                List<PointXZ> points = new List<PointXZ>();
                points.Add(new PointXZ(xm, zt));
                points.Add(new PointXZ(xm.Value + length, zt.Value));
                points.Add(new PointXZ(xm.Value + length, zb.Value));
                points.Add(new PointXZ(xm, zb));
                points.Add(new PointXZ(xm, zt));
                // Positive strain is drawn red and negative or other non-positive values blue,
                // with stroke and fill in the same colour.
                if (strain.Value > 0)
                {
                    (ShapeList[2] as Polyline)!.Stroke = Brushes.Red;
                    (ShapeList[2] as Polyline)!.Fill = Brushes.Red;
                    

                }
                else
                {
                    (ShapeList[2] as Polyline)!.Stroke = Brushes.Blue;
                    (ShapeList[2] as Polyline)!.Fill = Brushes.Blue;
                    
                }
                foreach (PointXZ point in points)
                {
                    (ShapeList[2] as Polyline)!.Points.Add(GeometryInfo.PointXZPtoPointS(point));
                }
            }
            else { (ShapeList[2] as Polyline)!.Points.Clear(); }
        }
        else { (ShapeList[2] as Polyline)!.Points.Clear(); }
        // X1 and X2 are read as fractions of the slab length, and Q1 and Q2 as the reaction
        // intensities at those two positions.
        PhysicalPressure maxx1 = null;
        PhysicalPressure maxx2 = null;
        PhysicalPure inf = null;
        PhysicalPure sup = null;
        if (secondStage.StageSlabDependentDataDictionary.ContainsKey(ModelObject as Slab) &&
            secondStage.StageSlabDependentDataDictionary[ModelObject as Slab].ContainsKey(stage))
        { 
            inf = secondStage.StageSlabDependentDataDictionary[ModelObject as Slab][stage].X1;
            sup = secondStage.StageSlabDependentDataDictionary[ModelObject as Slab][stage].X2;
            maxx1 = secondStage.StageSlabDependentDataDictionary[ModelObject as Slab][stage].Q1;
            maxx2 = secondStage.StageSlabDependentDataDictionary[ModelObject as Slab][stage].Q2;
        }
        // All four values must exist and X2 must be greater than X1; otherwise no reaction is
        // drawn.
        if (inf != null && inf.Value.HasValue && sup != null && sup.Value.HasValue && maxx1 != null && maxx1.Value.HasValue && maxx2 != null && maxx2.Value.HasValue && sup.Value > inf.Value)
        {
            PhysicalPressure maxsoilpressure = ModelAnalyzer.GetMaximumSlabLiveLoadIntensity(secondStage);
            // The larger of Q1 and Q2 sets the overall scale against the section value; a
            // non-positive section value falls back to 1.
            double coefficientVisualization = (maxsoilpressure.Value.Value <= 0) ? 1 : (Math.Max(maxx1.Value.Value, maxx2.Value.Value)) / maxsoilpressure.Value.Value;
            PhysicalLength meterUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
            double arrowSize = DrawingObject.HeightFigure * meterUom.Value.Value * coefficientVisualization;
            double arrowWith = 0.03 * meterUom.Value.Value;
            double spazio = 0.1 * meterUom.Value.Value;
            // A zero ratio means the larger intensity is zero, so nothing is drawn, and this also
            // keeps the divisions below from dividing by zero.
            if (coefficientVisualization != 0)
            {
                List<PointXZ> punti = new List<PointXZ>();
                //siamo positivi
                double lunghezza1 = arrowSize * maxx1.Value.Value / Math.Max(maxx1.Value.Value,maxx2.Value.Value);
                double lunghezza2 = arrowSize * maxx2.Value.Value / Math.Max(maxx1.Value.Value, maxx2.Value.Value);
                // Converts the fractions to positions; with X = 0, Length = 10, X1 = 0.2 and X2 =
                // 0.8, the arrows stand at 2 and 8.
                PhysicalLength x1d = new PhysicalLength(((ModelObject as Slab).X.Value) + ((ModelObject as Slab).Length.Value)*inf.Value);
                PhysicalLength xt1d = new PhysicalLength(((ModelObject as Slab).X.Value) + ((ModelObject as Slab).Length.Value) * sup.Value);
                punti.Add(new PointXZ(x1d, new PhysicalLength(zt.Value + lunghezza1)));
                punti.Add(new PointXZ(x1d, new PhysicalLength(zt.Value)));
                // primo tratto
                punti.Add(new PointXZ(new PhysicalLength(x1d.Value + arrowWith), new PhysicalLength(zt.Value + spazio * Math.Sign(maxx1.Value.Value))));
                punti.Add(new PointXZ(x1d, new PhysicalLength(zt.Value)));
                // secondo tratto
                punti.Add(new PointXZ(new PhysicalLength(x1d.Value - arrowWith), new PhysicalLength(zt.Value + spazio * Math.Sign(maxx1.Value.Value))));
                //ultimo tratto
                punti.Add(new PointXZ(x1d, new PhysicalLength(zt.Value)));
                punti.Add(new PointXZ(x1d, new PhysicalLength(zt.Value + lunghezza1)));
                //seconda parte del segmento segunte
                punti.Add(new PointXZ(xt1d, new PhysicalLength(zt.Value + lunghezza2)));
                punti.Add(new PointXZ(xt1d, new PhysicalLength(zt.Value + lunghezza2)));
                punti.Add(new PointXZ(xt1d, new PhysicalLength(zt.Value)));
                punti.Add(new PointXZ(new PhysicalLength(xt1d.Value + arrowWith), new PhysicalLength(zt.Value + spazio * Math.Sign(maxx2.Value.Value))));
                punti.Add(new PointXZ(xt1d, new PhysicalLength(zt.Value)));
                punti.Add(new PointXZ(new PhysicalLength(xt1d.Value - arrowWith), new PhysicalLength(zt.Value + spazio * Math.Sign(maxx2.Value.Value))));
                punti.Add(new PointXZ(xt1d, new PhysicalLength(zt.Value)));
                punti.Add(new PointXZ(xt1d, new PhysicalLength(zt.Value + lunghezza2)));

                foreach (PointXZ point in punti)
                {
                    (ShapeList[3] as Polyline)!.Points.Add(GeometryInfo.PointXZPtoPointS(point));
                }
                // The reaction diagram is stroked and filled green.
                ShapeList[3].Stroke = Brushes.ForestGreen;
                ShapeList[3].Fill = Brushes.ForestGreen;
            }
            else { (ShapeList[3] as Polyline)!.Points.Clear(); }

        }
        else { (ShapeList[3] as Polyline)!.Points.Clear(); }
        // A dashed line under the slab marks a positive Winkler constant; a missing or
        // non-positive value leaves position 4 empty.
        if (slab.WinklerConstant != null && slab.WinklerConstant.Value != null)
        {
            if (slab.WinklerConstant.Value > 0)
            {
                System.Windows.Point weakstiffnesspoint1 = new System.Windows.Point();
                System.Windows.Point weakstiffnesspoint2 = new System.Windows.Point();
                weakstiffnesspoint1 = GeometryInfo.PointXZPtoPointS(new PointXZ(x1, zb));
                weakstiffnesspoint2 = GeometryInfo.PointXZPtoPointS(new PointXZ(x2, zb));
                // The offset is applied in screen coordinates, where Y grows downward, so the line
                // sits 5 units below the bottom face whatever the zoom.
                weakstiffnesspoint1.Y += 5;
                // Both ends share one Y, so the line stays horizontal.
                weakstiffnesspoint2.Y = weakstiffnesspoint1.Y;
                (ShapeList[4] as Polyline)!.Points.Add(weakstiffnesspoint1);
                (ShapeList[4] as Polyline)!.Points.Add(weakstiffnesspoint2);
                ShapeList[4].StrokeThickness = 2;

            }
            else { (ShapeList[4] as Polyline)!.Points.Clear(); }
        }
        else { (ShapeList[4] as Polyline)!.Points.Clear(); }
    }

    /// <summary>
    /// The slab's own X, not a converted value.
    /// </summary>
    public static PhysicalLength CalculatePhysicalX(Slab slab)
    {
        return slab.X;
    }

    public static PhysicalLength CalculatePhysicalZ(Slab slab)
    {
        return new PhysicalLength(CalculatePhysicalZValue(slab));
    }

    /// <summary>
    /// Z shifted up by half the fixed figure height; with a meter factor of 100 the height is 50,
    /// so Z = 10 gives 35.
    /// </summary>
    public static double CalculatePhysicalZValue(Slab slab)
    {
        return slab.Z.Value.Value +
               CalculatePhysicalHeightValue(slab) / 2;
    }

    /// <summary>
    /// The slab's own length is used as the width.
    /// </summary>
    public static PhysicalLength CalculatePhysicalWidth(Slab slab)
    {
        return slab.Length;
    }

    //tengo la larghezza passata come metri poiché la passo già movendo il .
    public static PhysicalLength CalculatePhysicalHeight(Slab slab)
    {
        return new PhysicalLength(CalculatePhysicalHeightValue(slab));
    }

    /// <summary>
    /// A fixed half meter converted to the current unit, independent of the section width that
    /// Recalculate uses for the drawn thickness.
    /// </summary>
    public static double CalculatePhysicalHeightValue(Slab slab)
    {
        return 0.5 * ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;
    }

    /// <summary>
    /// Mouse position relative to the drawing canvas, in WPF device-independent units.
    /// </summary>
    public Point GetMouseXY()
    {
        return Mouse.GetPosition(Canvas);
    }
   
    /// <summary>
    /// Maps a screen point back to model X and Z, the reverse of the PointXZPtoPointS mapping used
    /// in Recalculate.
    /// </summary>
    public PointXZ ConvertToXZ(Point point)
    {
        return GeometryInfo.PointStoPointXZP(point);
    }

    /// <summary>
    /// One static log4net logger shared by all SlabFigure instances.
    /// </summary>
    private static readonly ILog logger = LogManager.GetLogger(typeof(SlabFigure));
}
