/*
 * Builds and lays out a WPF canvas overlay that annotates one slope-stability result. It covers
 * the factor of safety, the active surface filters, the surface geometry, reinforcement forces and
 * geopile diagrams. The constructor clears the canvas and creates every label and shape once,
 * sized by the counts in the result. It also records the largest geopile magnitudes used later for
 * scaling. Recalculate must run after construction, and again whenever the screen mapping changes.
 * It fills in label text, converts model points to screen points through GeometryInfo, and
 * rebuilds the polyline points of each diagram.
 */
using QuaveVia;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class SlopeStabilityCriticalSurfacesExtraInfoFigure : BaseFigure
    {

        /// <summary>
        /// Result being rendered; every per-element list below is sized from its collections, so
        /// they share indices with it.
        /// </summary>
        private readonly SlopeStabilityResults Result;
        /// <summary>
        /// When true, the surface caption gets a " (min)" suffix.
        /// </summary>
        private readonly bool IsMin;
        /// <summary>
        /// Label placed at the first slice's top-left point; its text is only assigned when the
        /// factor of safety is the not-computed value.
        /// </summary>
        private readonly Label Text;
        /// <summary>
        /// Multi-line info block (filters, FS, volume, method, surface geometry) anchored near the
        /// top-right corner of the design section.
        /// </summary>
        private readonly Label TextInfoSlope;
        private readonly Label TextRGamma;
        /// <summary>
        /// One label per geogrid force, in the same order as Result.GeogridForces.
        /// </summary>
        private readonly List<Label> GeogridForces;
        /// <summary>
        /// One label per tieback force, in the same order as Result.TiebackForces.
        /// </summary>
        private readonly List<Label> TiebackForces;
        /// <summary>
        /// The geopile lists are parallel: index k of each list belongs to Result.GeopileForces[k].
        /// </summary>
        private readonly List<Label> Geopileresults;
        private readonly List<Shape> Geopilepts;
        private readonly List<Shape> GeopileH;
        /// <summary>
        /// Five hinge marker ellipses per geopile, hidden at zero size until a hinge position falls
        /// within the pile.
        /// </summary>
        private readonly List<List<Shape>> GeopilePH;
        private readonly List<Shape> GeopileM;
        private readonly List<Shape> GeopileBending;
        private int slopeNumber;

        /// <summary>
        /// Running maxima of the absolute geopile shear, moment and bending values, set in the
        /// constructor. They stay at MinValue when there are no geopiles, and Recalculate then
        /// yields a zero scale and draws no diagrams.
        /// </summary>
        private readonly double geopileMaxH = double.MinValue;
        private readonly double geopileMaxM = double.MinValue;
        private readonly double geopileMaxBending = double.MinValue;

        public SlopeStabilityCriticalSurfacesExtraInfoFigure() 
        { 
        }
        /// <summary>
        /// With a null result nothing is created and the canvas is left untouched. Recalculate must
        /// not be called on such an instance.
        /// </summary>
        public SlopeStabilityCriticalSurfacesExtraInfoFigure(GeometryInfo geometryInfo, Canvas canvas, SlopeStabilityResults result, bool ismin = false) : this()
        {
            if (result != null)
            {
                // Surface number shown in the caption, taken once at construction as the service
                // counter plus one, so it does not change on later redraws.
                this.slopeNumber = ServiceLocator.SlopeStabilityService.GetCurrentFSCounter() + 1;
                GeometryInfo = geometryInfo;
                Canvas = canvas;
                // The figure owns the whole canvas: any earlier content is removed before its own
                // elements are added.
                Canvas.Children.Clear();
                Result = result;
                IsMin = ismin;
                Text = new Label();
                FontManager.ApplyResultGridFont(Text);
                Text.Foreground = Brushes.Red;
                TextInfoSlope = new Label();
                TextInfoSlope.HorizontalAlignment = HorizontalAlignment.Left;
                FontManager.ApplyDesignSectionTitleFont(TextInfoSlope);
                TextInfoSlope.Foreground = Brushes.ForestGreen;

                GeogridForces = new List<Label>();
                Label tmpLabel;
                // Labels are only created here; text and positions are assigned in Recalculate
                // once layout sizes are known.
                if (Result.GeogridForces.Count > 0)
                {
                    for (int k = 0; k < Result.GeogridForces.Count; k++)
                    {
                        tmpLabel = new Label();
                        FontManager.ApplyResultGridFont(tmpLabel);
                        tmpLabel.Foreground = Brushes.Red;
                        GeogridForces.Add(tmpLabel);
                    }
                }

                TiebackForces = new List<Label>();
                if (Result.TiebackForces.Count > 0)
                {
                    for (int k = 0; k < Result.TiebackForces.Count; k++)
                    {
                        tmpLabel = new Label();
                        FontManager.ApplyResultGridFont(tmpLabel);
                        tmpLabel.Foreground = Brushes.Red;
                        TiebackForces.Add(tmpLabel);
                    }
                }

                // Marker for the centre of a circular critical surface; it gets a size and
                // position only in Recalculate.
                Shape Center = new Ellipse();

                // The stroke and fill brushes are assigned before the two base calls that follow.
                StrokeBrush = new SolidColorBrush(Colors.DarkRed);
                StrokeThicknessOriginal = 1;

                Brush = new SolidColorBrush(Colors.Red);

                // ShapeList holds only the centre marker, which Recalculate reaches as
                // ShapeList[0].
                ShapeList = new List<Shape>() { Center };
                AddShapeListToCanvas();
                RepaintWithBrushes();

                Geopileresults = new List<Label>();
                Geopilepts = new List<Shape>();
                GeopileH = new List<Shape>();
                GeopileM = new List<Shape>();
                GeopileBending = new List<Shape>();
                GeopilePH = new List<List<Shape>>();
                if (Result.GeopileForces.Count > 0)
                {
                    // The displayed geopile values are multiplied by DIR and
                    // Alfa_geo_passive_elements. The maxima below use the same product, so the
                    // largest drawn value maps exactly to the full diagram size.
                    double Alfa_geo_passive_elements = Result.Alfa_geo_passive_elements;
                    double direction = Result.DIR * Alfa_geo_passive_elements;
                    for (int k = 0; k < Result.GeopileForces.Count; k++)
                    {
                        tmpLabel = new Label();
                        FontManager.ApplyResultGridFont(tmpLabel);
                        tmpLabel.Foreground = Brushes.Blue;
                        Geopileresults.Add(tmpLabel);

                        Shape spt = new Ellipse()
                        {
                            Stroke = new SolidColorBrush(Colors.Blue),
                            StrokeThickness = 1,
                            Fill = new SolidColorBrush(Colors.CadetBlue)
                        };
                        Geopilepts.Add(spt);
                        // Three open polylines per pile: a shear arrow, a moment arc and a bending
                        // curve along the pile. A transparent fill keeps the open polylines drawn
                        // as lines only.
                        Shape sH = new Polyline()
                        {
                            Stroke = new SolidColorBrush(Colors.Blue),
                            StrokeThickness = 1,
                            Fill = new SolidColorBrush(Colors.Transparent)
                        };
                        Shape sM = new Polyline()
                        {
                            Stroke = new SolidColorBrush(Colors.Blue),
                            StrokeThickness = 1,
                            Fill = new SolidColorBrush(Colors.Transparent)
                        };
                        Shape sB = new Polyline()
                        {
                            Stroke = new SolidColorBrush(Colors.Blue),
                            StrokeThickness = 1,
                            Fill = new SolidColorBrush(Colors.Transparent)
                        };
                        // Exactly five hinge markers are made per pile, and Recalculate addresses
                        // them by hinge index.
                        List<Shape> sPH = new List<Shape>();
                        sPH.Add(new Ellipse());
                        sPH.Add(new Ellipse());
                        sPH.Add(new Ellipse());
                        sPH.Add(new Ellipse());
                        sPH.Add(new Ellipse());
                        GeopileH.Add(sH);
                        GeopileM.Add(sM);
                        GeopileBending.Add(sB);
                        GeopilePH.Add(sPH);
                        // these variables are used to scale the plots of the criticl geopile results (compute maximum values for shear, bending and torque)
                        geopileMaxH = Math.Max(geopileMaxH, Math.Abs(direction * Result.GeopileForces[k].Force.Value.Value));
                        // Moment and bending maxima are taken over absolute values, so negative
                        // results widen the scale the same way as positive ones.
                        geopileMaxM = Math.Max(geopileMaxM, Math.Abs(direction * Result.GeopileForces[k].Moment.Value.Value));
                        for (int j = 0; j < Result.GeopileForces[k].Bending.Length; j++)
                        {
                            geopileMaxBending = Math.Max(geopileMaxBending, Math.Abs(direction * Result.GeopileForces[k].Bending[j]));
                        }

                    }
                }

                // Children are added in this order: the centre marker, the two text labels, the
                // force labels and then each pile's shapes. Without a ZIndex, later elements draw
                // on top of earlier ones.
                Canvas.Children.Add(Text);
                Canvas.Children.Add(TextInfoSlope);
                for (int j = 0; j < Result.GeogridForces.Count; j++)
                {
                    Canvas.Children.Add(GeogridForces[j]);
                }
                for (int j = 0; j < Result.TiebackForces.Count; j++)
                {
                    Canvas.Children.Add(TiebackForces[j]);
                }
                for (int k = 0; k < Result.GeopileForces.Count; k++)
                {
                    Canvas.Children.Add(Geopileresults[k]);
                }
                for (int k = 0; k < Result.GeopileForces.Count; k++)
                {
                    Canvas.Children.Add(Geopilepts[k]);
                    Canvas.Children.Add(GeopileH[k]);
                    Canvas.Children.Add(GeopileM[k]);
                    Canvas.Children.Add(GeopileBending[k]);
                    foreach (var shape in GeopilePH[k])
                    {
                        Canvas.Children.Add(shape);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to the base cleanup; it declares no override, so which method runs depends on
        /// the static type of the reference.
        /// </summary>
        public void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// The interaction overrides are empty, so hovering, clicking or selecting this figure has
        /// no effect.
        /// </summary>
        protected override void MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {

        }

        protected override void MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {

        }

        protected override void SingleClick()
        {
            
        }

        protected override void Unselect()
        {
           
        }
        protected override void DoubleClick()
        {
            
        }

        /// <summary>
        /// Rebuilds all text and screen positions from the current GeometryInfo mapping; repeated
        /// calls clear and redraw the polyline points rather than adding new shapes.
        /// </summary>
        public override void Recalculate()
        {
            bool done;
            // Removes one Line per pass and restarts the scan, because removing from
            // Canvas.Children inside the foreach would invalidate the enumerator. The loop ends
            // after a pass that finds no Line.
            do
            {
                done = true;
                foreach (UIElement elem in Canvas.Children)
                {
                    if (elem is Line)
                    {
                        Canvas.Children.Remove(elem);
                        done = false;
                        break;
                    }

                }
            } while (!done);

            // A factor of safety of exactly 100000 takes this branch: only the not-computed
            // message is shown and the info block is left without new content.
            if (Result.FS.Value.Value == 100000d)
            {
                Text.Content = SlopeStabilityResultsRes.FS_not_computed;
                Text.MinWidth = 30;
                Text.MaxWidth = 400;
                Text.Height = 90;
                Text.UpdateLayout();
            }
            else
            {
                // Text is laid out here so that its ActualHeight is available when it is
                // positioned above the first slice point.
                Text.UpdateLayout();
                string tmpStr = string.Empty;

                //attach project filters
                if (ServiceLocator.MainModelService.GetProject() != null
                    && ServiceLocator.MainModelService.GetProject().CriticalSurfaceFilters != null)
                {
                    // Filter details are added only when the project has a filter object and its
                    // summary string is non-empty. The range lines below are nested inside that
                    // check.
                    string filtersStr = ServiceLocator.MainModelService.GetProject().CriticalSurfaceFilters.GetFiltersString();

                    if (!string.IsNullOrEmpty(filtersStr))
                    {
                        tmpStr += filtersStr + "\n";

                        var filters = ServiceLocator.MainModelService.GetProject().CriticalSurfaceFilters;

                        // Each missing bound prints "none", and set bounds are rounded to 3
                        // decimals. For example, a minimum of 1.23456 with no maximum gives "FS
                        // Range: Min 1.235 - Max none".
                        if (filters.rangeFsRequired == true)
                        {
                            tmpStr += $"FS Range: Min {(filters.minFsRequired.Value.HasValue ? Math.Round(filters.minFsRequired.Value.Value, 3).ToString() : "none")}" +
                            $" - Max {(filters.maxFsRequired.Value.HasValue ? Math.Round(filters.maxFsRequired.Value.Value, 3).ToString() : "none")}\n";
                        }

                        if (filters.rangeAreaRequired == true)
                        {
                            // The volume label's "^3" is replaced by a superscript ³, so the area
                            // range reads as volume per unit length.
                            string uomVol = ParatiePlusModel.Model.UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.VOLUME, ParatiePlusModel.Model.Environment.CurrentUomSystem).Replace("^3", "³");
                            string uomLength = ParatiePlusModel.Model.UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                            tmpStr += $"Area Range: [{uomVol}/{uomLength}] Min {(filters.minAreaRequired.Value.HasValue ? Math.Round(filters.minAreaRequired.Value.Value, 3).ToString() : "none")}" +
                            $" - Max {(filters.maxAreaRequired.Value.HasValue ? Math.Round(filters.maxAreaRequired.Value.Value, 3).ToString() : "none")}\n";
                        }

                        tmpStr += "\n";
                    }
                }

                // FS.Value.ToString() formats the nullable value itself, whereas the FS/γR line
                // below rounds the raw double to 3 decimals.
                tmpStr += "Surf. #"+this.slopeNumber+ ": Fs=" + Result.FS.Value.ToString();
                if (IsMin)
                    tmpStr += " (min)";
                Text.MinWidth = 30;
                Text.FontSize = 13;
                Text.MaxWidth = 400;
                Text.Height = 90;

                // only display FS/gammaR if gammaR is not equal to 1
                if (Result.GammaR != 1 && Result.GammaR != 0)
                {
                    // Zero is excluded as well as one, which avoids dividing by zero. Example: FS
                    // 1.5 with GammaR 1.1 prints "FS/γR =1.364".
                    tmpStr += "\nFS/γR =" + Math.Round(Result.FS.Value.Value / Result.GammaR, 3).ToString();
                }
                // The sliding volume is printed only when Area exists and holds a value, rounded
                // to 2 decimals, with the same ³ substitution.
                if (Result.Area != null)
                {
                    if (Result.Area.Value.HasValue)
                    {
                        string uomVol = ParatiePlusModel.Model.UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.VOLUME, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                        string uomLength = ParatiePlusModel.Model.UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                        tmpStr += $"\nSLIDING VOLUME={Math.Round(Result.Area.Value.Value, 2)} {uomVol.Replace("^3", "³")}/{uomLength}";
                    }
                }

                // Mostra se questa superficie è stata selezionata dall'utente
                if (Result.UserSelectedResult)
                {
                    tmpStr += "\n" + SlopeStabilityAnalysisRes.SelectedForReport;
                }

                // The method line uses the enum name as text, except that Morgenstern-Price is
                // shortened to "M & P".
                tmpStr += "\n\n" + ("CALCULATION METHOD: ");
                string methodStr = Result.MethodType.ToString();
                if (Result.MethodType == ParatiePlusModel.Model.SlopeStabilityMethodTypeEnum.MORGENSTERN_PRICE)
                    methodStr = "M & P";
                tmpStr += methodStr;
                TextInfoSlope.Content = tmpStr;

                // A surface counts as circular only when all three CriticalSurface values are
                // present. Otherwise the segment list, if non-empty, is printed as a point table;
                // with neither, no geometry lines are added.
                if (Result.CriticalSurface.Item1 != null && Result.CriticalSurface.Item1.Value.HasValue &&
                    Result.CriticalSurface.Item2 != null && Result.CriticalSurface.Item2.Value.HasValue &&
                    Result.CriticalSurface.Item3 != null && Result.CriticalSurface.Item3.Value.HasValue)
                {
                    // circular surface
                    TextInfoSlope.Content += "\nCIRCULAR SURFACE";
                    TextInfoSlope.Content += "\nX= " + Math.Round(Result.CriticalSurface.Item1.Value.Value, 2).ToString() + "; " +
                                                        "Y= " + Math.Round(Result.CriticalSurface.Item2.Value.Value, 2).ToString() + "; " +
                                                        "R= " + Math.Round(Result.CriticalSurface.Item3.Value.Value, 2).ToString();
                }
                else if (Result.CriticalSurfaceSegments.Count > 0)
                {
                    // general surface
                    TextInfoSlope.Content += "\nGENERAL SURFACE";
                    // Each coordinate is right-aligned in a 10-character field with 5 decimals, so
                    // 12.5 becomes "  12.50000" and the X and Z columns line up under the header.
                    string numberFormat = "{0,10:###0.00000}";
                    TextInfoSlope.Content += "\n         X          Z";
                    foreach (var point in Result.CriticalSurfaceSegments)
                    {
                        TextInfoSlope.Content += '\n' + string.Format(numberFormat, point.X.Value.Value) + " " + string.Format(numberFormat, point.Z.Value.Value);
                    }
                }
                
                // The width limits must be set before UpdateLayout so the measured ActualWidth
                // reflects them.
                TextInfoSlope.MinWidth = 50;
                TextInfoSlope.MaxWidth = 500;
                TextInfoSlope.UpdateLayout();

                // An ActualWidth of 0 means layout has not produced a size yet. Measuring with
                // unlimited space and arranging at the desired size forces a real width, and
                // MaxWidth is then pinned to it.
                if (TextInfoSlope.ActualWidth == 0)
                {
                    TextInfoSlope.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    Rect bounds = new Rect(TextInfoSlope.DesiredSize);
                    TextInfoSlope.Arrange(bounds);
                    TextInfoSlope.MaxWidth = TextInfoSlope.ActualWidth;
                }

                DesignSection ds = ServiceLocator.MainModelService.GetCurrentDesignSection();
                // The anchor is the design section's maximum X and Z corner, converted to screen
                // coordinates.
                var tmpPoint = GeometryInfo.PointXZPtoPointS(new ParatiePlusModel.Model.PointXZ(ds.XMax.Value.Value, ds.ZMax.Value.Value));
                double lblw = TextInfoSlope.ActualWidth;
                // Shifting left by 1.1 times the label width keeps the block, plus a 10% gap, to
                // the left of the anchor instead of running past it.
                Canvas.SetLeft(TextInfoSlope, tmpPoint.X - (lblw * 1.1));
                Canvas.SetTop(TextInfoSlope, tmpPoint.Y);

                // Both the Text label and the centre marker are positioned only when slices exist.
                // Without slices they keep their previous positions, or none on the first call.
                if (Result.SlicePropertiesList.Count > 0)
                {
                    // The first slice's top-left point is the anchor for the Text label.
                    Point X_Initial_TL = GeometryInfo.PointXZPtoPointS(new ParatiePlusModel.Model.PointXZ(Result.SlicePropertiesList[0].X_Initial_TL.Value.Value, Result.SlicePropertiesList[0].Z_Initial_TL.Value.Value));

                    double lblh = (Text.ActualHeight);

                    // The label sits 15 pixels left of the anchor and its bottom edge touches it,
                    // because the top is raised by the label's own height.
                    Canvas.SetLeft(Text, X_Initial_TL.X - 15);
                    Canvas.SetTop(Text, X_Initial_TL.Y - lblh);

                    if (Result.CriticalSurface.Item1 != null && Result.CriticalSurface.Item1.Value.HasValue &&
                    Result.CriticalSurface.Item2 != null && Result.CriticalSurface.Item2.Value.HasValue &&
                    Result.CriticalSurface.Item3 != null && Result.CriticalSurface.Item3.Value.HasValue)
                    {
                        // circular surface
                        Point X_center = GeometryInfo.PointXZPtoPointS(new ParatiePlusModel.Model.PointXZ(Result.CriticalSurface.Item1.Value.Value, Result.CriticalSurface.Item2.Value.Value));

                        (ShapeList[0] as Ellipse).Width = 8;
                        (ShapeList[0] as Ellipse).Height = 8;
                        // The 8x8 marker is offset by half its size (4) so that its centre lands
                        // on the circle centre.
                        Canvas.SetLeft((ShapeList[0] as Ellipse), X_center.X - 4);
                        Canvas.SetTop((ShapeList[0] as Ellipse), X_center.Y - 4);
                    }

                }

                // Unit labels for the current unit system, shared by all force and geopile
                // captions below.
                var uomForce = ParatiePlusModel.Model.UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.FORCE, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                var uomTorsion = ParatiePlusModel.Model.UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.MOMENT, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                var uomHeight = ParatiePlusModel.Model.UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);

                if (GeogridForces != null)
                {
                    for (int k = 0; k < Result.GeogridForces.Count; k++)
                    {

                        // Geogrid tuples are read as value in Item3 and location in Item2, rounded
                        // to 3 decimals and shown per unit length.
                        GeogridForces[k].Content = Math.Round(Result.GeogridForces[k].Item3.Value.Value, 3) + " " + uomForce + "/" + uomHeight;
                        GeogridForces[k].MinWidth = 30;
                        GeogridForces[k].MaxWidth = 400;
                        GeogridForces[k].MaxHeight = 30;
                        GeogridForces[k].MinHeight = 10;
                        GeogridForces[k].UpdateLayout();
                        // Half the width and the full height place each label centred horizontally
                        // and just above its point.
                        double lblwf = GeogridForces[k].ActualWidth / 2;
                        double lblhf = GeogridForces[k].ActualHeight;
                        Point elementPoint = GeometryInfo.PointXZPtoPointS(Result.GeogridForces[k].Item2);
                        Canvas.SetLeft(GeogridForces[k], elementPoint.X - lblwf);
                        Canvas.SetTop(GeogridForces[k], elementPoint.Y - lblhf);
                    }
                }
                if (TiebackForces != null)
                {
                    for (int k = 0; k < Result.TiebackForces.Count; k++)
                    {

                        // Tieback tuples differ from geogrid ones: the value is Item2 and the
                        // location is Item1.
                        TiebackForces[k].Content = Math.Round(Result.TiebackForces[k].Item2.Value.Value, 3) + " " + uomForce + "/" + uomHeight;
                        TiebackForces[k].MinWidth = 30;
                        TiebackForces[k].MaxWidth = 400;
                        TiebackForces[k].MaxHeight = 30;
                        TiebackForces[k].MinHeight = 10;
                        TiebackForces[k].UpdateLayout();
                        double lblwf = TiebackForces[k].ActualWidth / 2;
                        double lblhf = TiebackForces[k].ActualHeight;
                        Point elementPoint = GeometryInfo.PointXZPtoPointS(Result.TiebackForces[k].Item1);
                        Canvas.SetLeft(TiebackForces[k], elementPoint.X - lblwf);
                        Canvas.SetTop(TiebackForces[k], elementPoint.Y - lblhf);
                    }
                }
                if (Result.GeopileForces != null)
                {
                    // Scales map the largest magnitude to a fixed pixel size: 50 for the shear
                    // arrow, 62 for the moment arc width and 60 for bending offsets. Example: with
                    // geopileMaxH = 25, scaleH is 2, so a shear of 10 draws a 20-pixel arrow. A
                    // non-positive maximum gives a zero scale, which disables that diagram.
                    double scaleH = 0, scaleM = 0, scaleBending = 0;
                    scaleH = geopileMaxH > 0 ? 50.0 / geopileMaxH : 0.0;
                    scaleM = geopileMaxM > 0 ? 62.0 / geopileMaxM : 0.0;
                    scaleBending = geopileMaxBending > 0 ? 60.0 / geopileMaxBending : 0.0;
                    // Arrowhead size in pixels, also reused as the offset of the moment arc's tail
                    // point.
                    double width = 12;
                    int j = 0;
                    double Alfa_geo_passive_elements = Result.Alfa_geo_passive_elements;
                    // Must match the factor used in the constructor, or the drawn values would no
                    // longer fit the computed scales.
                    double direction = Result.DIR * Alfa_geo_passive_elements;
                    foreach (var pile in Result.GeopileForces)
                    {
                        // When Alfa_geo_passive_elements is below 1, the value divided by it is
                        // added in brackets. Example: DIR -1, factor 0.5 and force 20 show "H= -10
                        // … (-20 …)".
                        string tstrf = "H= " + Math.Round(direction * pile.Force.Value.Value, 3) + " " + uomForce + "/" + uomHeight;
                        if (Alfa_geo_passive_elements < 1.0)
                        {
                            tstrf += " (" + Math.Round((direction * pile.Force.Value.Value) / Alfa_geo_passive_elements, 3) + " " + uomForce + "/" + uomHeight + ")";
                        }
                        // The moment is printed only when it is non-zero, with the same bracketed
                        // value when the factor is below 1.
                        if (Math.Abs(pile.Moment.Value.Value) > 0)
                        {
                            tstrf += " M= " + Math.Round((direction * pile.Moment.Value.Value), 3) + " " + uomTorsion + "/" + uomHeight;
                            if (Alfa_geo_passive_elements < 1.0)
                            {
                                tstrf += " (" + Math.Round((direction * pile.Moment.Value.Value) / Alfa_geo_passive_elements, 3) + " " + uomTorsion + "/" + uomHeight + ")";
                            }
                        }
                        tstrf += "\nZ= " + Math.Round(pile.Position.Z.Value.Value, 3) + " " + uomHeight;
                        tstrf += "\nMODE:" + pile.Case;
                        Geopileresults[j].Content = tstrf;
                        Geopileresults[j].MinWidth = 30;
                        // Geopile labels get practically unbounded size limits because their text
                        // spans several lines and may be long.
                        Geopileresults[j].MaxWidth = 9999;
                        Geopileresults[j].MaxHeight = 9999;
                        Geopileresults[j].MinHeight = 10;
                        Geopileresults[j].UpdateLayout();
                        double lblwf = Geopileresults[j].ActualWidth / 2;
                        double lblhf = Geopileresults[j].ActualHeight;
                        Point tmp = new Point(0, 0);
                        tmp = GeometryInfo.PointXZPtoPointS(pile.Position);
                        // Labels start 8 pixels right of the pile point, clear of the 8-pixel
                        // point marker centred on it.
                        Canvas.SetLeft(Geopileresults[j], tmp.X + 8);
                        Canvas.SetTop(Geopileresults[j], tmp.Y);

                        // Geopiles points
                        (Geopilepts[j] as Ellipse).Width = 8;
                        (Geopilepts[j] as Ellipse).Height = 8;
                        Canvas.SetLeft(Geopilepts[j] as Ellipse, tmp.X - 4);
                        Canvas.SetTop(Geopilepts[j] as Ellipse, tmp.Y - 4);

                        // Geopiles shear diagram
                        (GeopileH[j] as Polyline).Points.Clear();
                        (GeopileM[j] as Polyline).Points.Clear();
                        (GeopileBending[j] as Polyline).Points.Clear();
                        // Every hinge marker is collapsed to zero size on each redraw, so only the
                        // hinges found valid below reappear.
                        foreach (Ellipse elh in GeopilePH[j])
                        {
                            elh.Width = 0;
                            elh.Height = 0;
                        }

                        // The signed pixel length sets the arrow direction: h/h_abs is +1 or -1,
                        // so the barbs always point back toward the pile. With width 12 they sit
                        // 12 pixels back and about 3.96 pixels above and below the shaft.
                        double h = direction * pile.Force.Value.Value * scaleH;
                        double h_abs = Math.Abs(h);
                        // The polyline returns to the tip between the two barbs, so one open
                        // polyline draws the shaft and both barb strokes.
                        if (scaleH > 0 && h_abs > 0)
                        {
                            (GeopileH[j] as Polyline).Points.Add(new Point(tmp.X, tmp.Y));
                            (GeopileH[j] as Polyline).Points.Add(new Point(tmp.X + h, tmp.Y));
                            (GeopileH[j] as Polyline).Points.Add(new Point(tmp.X + h - (width * h / h_abs), tmp.Y + width * 0.33));
                            (GeopileH[j] as Polyline).Points.Add(new Point(tmp.X + h, tmp.Y));
                            (GeopileH[j] as Polyline).Points.Add(new Point(tmp.X + h - (width * h / h_abs), tmp.Y - width * 0.33));
                            (GeopileH[j] as Polyline).Points.Add(new Point(tmp.X + h, tmp.Y));
                        }
                        double m = direction * pile.Moment.Value.Value * scaleM;
                        double m_abs = Math.Abs(m);
                        if (Math.Abs(m) > 0 && scaleM > 0)
                        {
                            // The arc diameter equals the scaled moment, so the largest moment
                            // gives a 62-pixel-wide arc with a 31-pixel radius.
                            double radius = m_abs / 2.0;
                            // Angles from 200 to 340 degrees have negative sines. Because screen Y
                            // grows downward, the arc bulges above the pile point.
                            double start = 200.0;
                            double end = 340.0;
                            double extent = end - start;
                            Point point = new Point(0, 0);
                            // For a positive moment an extra tail point is added before the arc,
                            // 12 pixels above its start. The arc is traced from the start angle,
                            // so this point comes first.
                            if (m > 0)
                            {
                                double angle = start * Math.PI / 180.0;
                                double sign = 1.0;
                                point = new Point(tmp.X + radius * Math.Cos(angle) + sign * 0.0002 * width,
                                                    tmp.Y + radius * Math.Sin(angle) - 1.0 * width);
                                (GeopileM[j] as Polyline).Points.Add(point);
                            }
                            // A hundred samples at f/100 for f from 0 to 99 stop at 338.6 degrees,
                            // just short of the end angle.
                            for (double f = 0; f < 100; f++)
                            {
                                double angle = start + extent * f / 100.0;
                                angle *= Math.PI / 180.0;
                                point = new Point(tmp.X + radius * Math.Cos(angle),
                                                    tmp.Y + radius * Math.Sin(angle));
                                (GeopileM[j] as Polyline).Points.Add(point);
                            }
                            // For a negative moment the tail point is added after the arc, at the
                            // end angle. The side of the tick therefore shows the moment's sign.
                            if (m < 0)
                            {
                                double angle = end * Math.PI / 180.0;
                                double sign = -1.0;
                                point = new Point(tmp.X + radius * Math.Cos(angle) + sign * 0.0002 * width,
                                                    tmp.Y + radius * Math.Sin(angle) - 1.0 * width);
                                (GeopileM[j] as Polyline).Points.Add(point);
                            }
                        }

                        if (scaleBending > 0)
                        {
                            // Each bending sample is drawn at its depth pile.Z[k] on the pile's X
                            // line and shifted horizontally by the scaled bending value. Pile.Z
                            // must therefore have at least as many entries as Bending.
                            for (int i = pile.Bending.Length, k = 0; k < i; k++)
                            {
                                var bPoint = GeometryInfo.PointXZPtoPointS(new ParatiePlusModel.Model.PointXZ(pile.Position.X.Value.Value, pile.Z[k]));
                                bPoint.X += direction * pile.Bending[k] * scaleBending;
                                (GeopileBending[j] as Polyline).Points.Add(bPoint);
                            }
                        }
                        // Hinge index i selects the i-th of the pile's five markers.
                        int n = pile.PlasticHingePos.Length;
                        if (n > 0)
                        {
                            for (int i = 0; i < n; i++)
                            {
                                // Only hinges between the pile's bottom and top elevations,
                                // inclusive, are shown; the others keep the zero size set above.
                                if (pile.PlasticHingePos[i] <= pile.Geopile.TopElevation.Value.Value && pile.PlasticHingePos[i] >= pile.Geopile.BottomElevation.Value.Value)
                                {
                                    Point point_plastic = GeometryInfo.PointXZPtoPointS(new ParatiePlusModel.Model.PointXZ(pile.Position.X.Value.Value, pile.PlasticHingePos[i]));

                                    // Each visible hinge is a 12-pixel red circle centred on the
                                    // hinge point by the 6-pixel offsets.
                                    GeopilePH[j][i].Height = 12;
                                    GeopilePH[j][i].Width = 12;
                                    Canvas.SetLeft(GeopilePH[j][i], point_plastic.X - 6);
                                    Canvas.SetTop(GeopilePH[j][i], point_plastic.Y - 6);
                                    GeopilePH[j][i].Stroke = Brushes.Blue;
                                    GeopilePH[j][i].Fill = Brushes.Red;
                                }
                            }
                        }
                        // j tracks the position in the foreach so the parallel label and shape
                        // lists stay aligned with Result.GeopileForces.
                        j++;
                    }

                }
            }
        }
    }
}
