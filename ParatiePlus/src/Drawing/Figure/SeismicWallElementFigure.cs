/*
 * Draws the seismic thrust marker beside one wall for one construction stage on WPF canvases. The
 * marker is a trapezoid of thrust, arrowheads at its top and bottom, horizontal and vertical
 * acceleration arrows on both sides of the wall, and four text labels. The constructor builds
 * eleven shapes, whose order must match the _indexOf constants, and four labels on the extra-info
 * canvas, then forces a layout pass so label heights are known. Recalculate reads the stage's
 * seismic options and gets top and bottom pressures from StepElementBuilder. It picks the drawing
 * side and the elevations, then calls DrawSeismicWallElementFigure to place every point and label.
 * StepElementBuilder.khCurrent is static state shared with the builders, so Recalculate must set
 * it before calling them.
 */
using FormulasLibrary;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.Util;
using ParatiePlus.Drawing.Util;
using ParatieAnalysis.Utils;
using ParatieAnalysis.Input;
using ParatiePlusModel;
using ParatiePlus.UI.View;
using ParatiePlusLocalization;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// Classe per gestire la Figure degli elementi di seismic wall
    /// </summary>
    public class SeismicWallElementFigure : BaseFigure
    {
        #region Costruttori

        /// <summary>
        /// Crea una Figure di tipo SeismicWallElementFigure
        /// </summary>
        /// <param name="geometryInfo">Informazioni sulla geometria della sezione</param>
        /// <param name="canvas">Canvas su cui disegnare</param>
        /// <param name="sensitiveCanvas">Canvas per sensibilità dei punti</param>
        public SeismicWallElementFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, Canvas extraInfoCanvas, Wall wall, Stage stage)
        {
            // The left and right earthquake flags are computed once here from the stage's parent
            // options. They are never updated later, so a change to the earthquake stage ids needs
            // a new figure.
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            // A private child canvas is nested inside the caller's sensitive canvas.
            // Destroy(Canvas) later removes exactly this child, so the same parent canvas must be
            // passed there.
            SensitiveCanvas = new Canvas();
            sensitiveCanvas.Children.Add(SensitiveCanvas);
            ExtraInfoCanvas = extraInfoCanvas;
            _wall = wall;
            _stage = stage;
            // A null earthquake stage id becomes -1, so the flag is false for every stage whose Id
            // is not -1.
            DrawLeftEarthquake = (_stage.Parent.SeismicOptions.LeftEarthquakeStageId ?? -1) == _stage.Id;
            DrawRightEarthquake = (_stage.Parent.SeismicOptions.RightEarthquakeStageId ?? -1) == _stage.Id;

            StrokeBrush = new SolidColorBrush(Colors.Red);
            StrokeThicknessOriginal = 1;
            // Alpha 0 makes the fill fully transparent, so only the red 1-pixel stroke is visible.
            Brush = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));

            // The mouse hit shape gets a transparent fill so that clicks inside the trapezoid, not
            // only on its outline, reach it. DrawSeismicWallElementFigure later copies the
            // trapezoid's points into it.
            MouseEventShape = new Polyline();
            MouseEventShape.Fill = new SolidColorBrush(Color.FromArgb(0, 0, 255, 0));
            // Hover thickness comes from the user's view settings, not from
            // StrokeThicknessOriginal.
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

            //Creazione lista shape e aggiunta del canvas dei testi
            ShapeList = new List<Shape>() { new Polyline(), new Polyline(), new Polyline(),
                new Line(), new Line(),
                new Polyline(), new Polyline(),
                new Line(), new Line(),
                new Polyline(), new Polyline()};

            // The eleven shapes listed just above must stay in the order of the _indexOf
            // constants, because drawing casts each slot with "as". Lines sit at slots 3, 4, 7 and
            // 8 and polylines at all other slots. Each label follows the same setup: seismic font,
            // added to the extra-info canvas, then sized.
            _labelForKh = new Label();
            FontManager.ApplyFontForSeismicFont(_labelForKh);
            ExtraInfoCanvas.Children.Add(_labelForKh);
            // The minimum size equals the font size, so an empty label still takes up room. Zero
            // margin and padding make Canvas.SetTop and SetLeft place the text exactly at the
            // computed pixel.
            _labelForKh.MinWidth = _labelForKh.FontSize;
            _labelForKh.MinHeight = _labelForKh.FontSize;
            _labelForKh.Margin = new Thickness(0);
            _labelForKh.Padding = new Thickness(0);
            // Forcing a layout here lets ActualWidth and ActualHeight hold real values before the
            // first draw.
            _labelForKh.UpdateLayout();

            _labelForMethod = new Label();
            FontManager.ApplyFontForSeismicFont(_labelForMethod);
            ExtraInfoCanvas.Children.Add(_labelForMethod);
            _labelForMethod.MinWidth = _labelForMethod.FontSize;
            _labelForMethod.MinHeight = _labelForMethod.FontSize;
            _labelForMethod.Margin = new Thickness(0);
            _labelForMethod.Padding = new Thickness(0);
            _labelForMethod.UpdateLayout();

            _labelForTopPressure = new Label();
            FontManager.ApplyFontForSeismicFont(_labelForTopPressure);
            ExtraInfoCanvas.Children.Add(_labelForTopPressure);
            _labelForTopPressure.MinWidth = _labelForTopPressure.FontSize;
            _labelForTopPressure.MinHeight = _labelForTopPressure.FontSize;
            _labelForTopPressure.Margin = new Thickness(0);
            _labelForTopPressure.Padding = new Thickness(0);
            _labelForTopPressure.UpdateLayout();

            _labelForBottomPressure = new Label();
            FontManager.ApplyFontForSeismicFont(_labelForBottomPressure);
            ExtraInfoCanvas.Children.Add(_labelForBottomPressure);
            _labelForBottomPressure.MinWidth = _labelForBottomPressure.FontSize;
            _labelForBottomPressure.MinHeight = _labelForBottomPressure.FontSize;
            _labelForBottomPressure.Margin = new Thickness(0);
            _labelForBottomPressure.Padding = new Thickness(0);
            _labelForBottomPressure.UpdateLayout();


            //Aggiunta mia shape alla lista delle shape pricipali
            AddShapeListToCanvas();

            //Verifico se le figure sono stare aggiunte correttamente al canvas
            if (_labelForKh.ActualWidth == 0)
            {
                // If layout gave no width, for example because the canvas is not yet in a visual
                // tree, a manual Measure with unlimited space and an Arrange at the desired size
                // fills ActualHeight. The drawing code uses that height to set the label offsets.
                _labelForKh.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                _labelForKh.Arrange(new Rect(_labelForKh.DesiredSize));
            }

            // Same forced measure and arrange for the method label, whose height feeds the method
            // label's vertical offset.
            if (_labelForMethod.ActualWidth == 0)
            {
                _labelForMethod.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                _labelForMethod.Arrange(new Rect(_labelForMethod.DesiredSize));
            }

            // Same fallback for the top pressure label, which is lifted by its own height above
            // the trapezoid top.
            if (_labelForTopPressure.ActualWidth == 0)
            {
                _labelForTopPressure.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                _labelForTopPressure.Arrange(new Rect(_labelForTopPressure.DesiredSize));
            }

            // Same fallback for the bottom pressure label, so all four labels have real sizes
            // before RepaintWithBrushes.
            if (_labelForBottomPressure.ActualWidth == 0)
            {
                _labelForBottomPressure.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                _labelForBottomPressure.Arrange(new Rect(_labelForBottomPressure.DesiredSize));
            }


            //Colorazione della shape
            RepaintWithBrushes();

            //Aggiungo la callback per la selezione del mouse sulla mia shape
            EnableMouseEventHandler();
        }

        #endregion

        #region Metodi pubblici

        /// <summary>
        /// Elimina la Figure dai canvas
        /// </summary>
        /// <param name="sensitiveCanvas"></param>
        public void Destroy(Canvas sensitiveCanvas)
        {
            // Removes the nested sensitive canvas from the given parent first, then lets the base
            // Destroy clear the remaining shapes.
            sensitiveCanvas.Children.Remove(SensitiveCanvas);
            Destroy();
        }

        /// <summary>
        /// Draws only when the stage carries seismic loads or is the left or right earthquake
        /// stage. Otherwise, and in the branches that return without drawing, no shape or label is
        /// touched.
        /// </summary>
        public override void Recalculate()
        {
            //Recupero le informazioni dal modello
            DesignSection designSection = _stage.Parent;
            if (designSection != null && designSection.SeismicOptions != null)
            {
                if (designSection.SeismicOptions.ApplySeismicLoads(_stage) || DrawLeftEarthquake || DrawRightEarthquake)
                {
                    Project project = ServiceLocator.MainModelService.GetProject();

                    //Preparo i blocchi soil necessari per l'inserimento dell'elemento step
                    List<SoilProperties> soilPropertiesList = new();
                    // Soil blocks come from the whole project and section, and null blocks are
                    // dropped before the surcharge builders see the list.
                    foreach (SoilProperties item in ElementBuilder.BuildSoilPropertiesBlocks(project, designSection))
                    {
                        if (item != null) soilPropertiesList.Add(item);
                    }

                    //Calcolo l'elemento step
                    PhysicalPressure topPressure = null;
                    PhysicalPressure bottomPressure = null;
                    string label;
                    // The chosen kh is KhAllWalls when its value is non-null and non-zero,
                    // otherwise the wall-side value. For example, KhAllWalls 0 and KhLeftWall 0.15
                    // give 0.15 on the left earthquake stage.
                    if (DrawLeftEarthquake)
                    {
                        //Forzatura sull'elemento step per disegnare la freccia della spinta inerziale anche senza carichi hrCool
                        StepElementBuilder.khCurrent = designSection.SeismicOptions.KhAllWalls.Value != null && designSection.SeismicOptions.KhAllWalls.Value != 0 ? designSection.SeismicOptions.KhAllWalls : designSection.SeismicOptions.KhLeftWall;
                    }
                    else if (DrawRightEarthquake)
                    {
                        //Forzatura sull'elemento step per disegnare la freccia della spinta inerziale anche senza carichi hrCool
                        StepElementBuilder.khCurrent = designSection.SeismicOptions.KhAllWalls.Value != null && designSection.SeismicOptions.KhAllWalls.Value != 0 ? designSection.SeismicOptions.KhAllWalls : designSection.SeismicOptions.KhRightWall;
                    }
                    else
                    {
                        // khCurrent is static and shared, so clearing it keeps a kh forced by an
                        // earlier figure out of this stage's builder calls.
                        StepElementBuilder.khCurrent = null;
                    }
                    if (designSection.SeismicOptions.SeismicMethod == SeismicMethodEnum.AUTOMATIC)
                    {
                        // With no wood pressure percentage set, a factor of 1 is passed to the
                        // builder.
                        double pressionPercentage = 1;
                        if (designSection.SeismicOptions.WoodPressurePercentage != null && designSection.SeismicOptions.WoodPressurePercentage.Value != null)
                        {
                            pressionPercentage = designSection.SeismicOptions.WoodPressurePercentage.Value.Value;

                        }
                        // If the builder returns null, both pressures stay null, and the labels
                        // then print a default-constructed PhysicalPressure.
                        StepWoodElement stepSeismicElement = StepElementBuilder.BuildStepWoodElementForWall(_stage, _wall, pressionPercentage);
                        if (stepSeismicElement != null)
                        {
                            topPressure = new PhysicalPressure(stepSeismicElement.TopThrust);
                            bottomPressure = new PhysicalPressure(stepSeismicElement.BottomThrust);
                        }
                        // The "WOOD" prefix also drives label text later, because
                        // DrawSeismicWallElementFigure appends the amax note when the lowercased
                        // label contains "wood".
                        label = "WOOD";
                    }
                    else
                    {
                        // Any manual mode other than the three tested leaves surcharges null, so
                        // both pressures stay null.
                        List<IBaseStageElement> surcharges = null;
                        if (designSection.SeismicOptions.SeismicManualMode == SeismicManualModeEnum.WOOD)
                        {
                            surcharges = StepElementBuilder.CreateWoodSeismicSurcharges(project, _wall, _stage, soilPropertiesList);
                        }
                        else if (designSection.SeismicOptions.SeismicManualMode == SeismicManualModeEnum.MONONOBE_OKABE)
                        {
                            surcharges = StepElementBuilder.CreateMononobeOkabeSeismicSurcharges(project, _wall, _stage, soilPropertiesList);
                        }
                        else if (designSection.SeismicOptions.SeismicManualMode == SeismicManualModeEnum.SEMIRIGID)
                        {
                            // SEMIRIGID mode calls the same Mononobe-Okabe surcharge builder as
                            // MONONOBE_OKABE.
                            surcharges = StepElementBuilder.CreateMononobeOkabeSeismicSurcharges(project, _wall, _stage, soilPropertiesList);
                        }

                        //Verifico se ci sono SeismicElement
                        if (surcharges != null && surcharges.Count > 0)
                        {
                            // Only the last surcharge in the list is read; its upper and lower
                            // elevation intensities become the top and bottom label values.
                            var stepSeismicElement = surcharges[surcharges.Count - 1] as DistributedLoadElement;
                            topPressure = new PhysicalPressure(stepSeismicElement.LoadIntensityOnUpperElevation);
                            bottomPressure = new PhysicalPressure(stepSeismicElement.LoadIntensityOnLowerElevation);
                        }
                        label = "P";
                    }

                    // All model-space distances below are in meters scaled by this factor. With a
                    // factor of 100, the 0.03 m arrowhead offsets become 3 units.
                    double conversionFactor = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;
                    SeismicOptions seismicOptions = designSection.SeismicOptions;
                    Tuple<PhysicalLength, PhysicalLength> extendWall = ModelAnalyzer.GetWallExtension(_wall, designSection);
                    double offsetForArrowOnX = 0.03 * conversionFactor;
                    double offsetForArrowOnZ = 0.03 * conversionFactor;
                    // orientationCoeff is the sign applied to every X offset from the wall. It
                    // starts at -1, becomes 1 when ExitCosine is negative, and flips again for a
                    // left-earthquake stage on a RIGHT wall or a right-earthquake stage on a LEFT
                    // wall. For example, ExitCosine 0.5 on a RIGHT wall at the left earthquake
                    // stage gives -1, then +1.
                    int orientationCoeff = -1;
                    if (_wall.ExitCosine.Value.Value < 0)
                    {
                        orientationCoeff = 1;
                    }
                    // This test compares the nullable stage ids directly, without the -1 fallback
                    // used for the draw flags.
                    if (designSection.SeismicOptions.LeftEarthquakeStageId == _stage.Id)
                    {
                        if (_wall.WallPlacement == WallPlacementEnum.RIGHT)
                        {
                            orientationCoeff = -orientationCoeff;
                        }

                    }
                    else if (designSection.SeismicOptions.RightEarthquakeStageId == _stage.Id)
                    {
                        if (_wall.WallPlacement == WallPlacementEnum.LEFT)
                        {
                            orientationCoeff = -orientationCoeff;
                        }
                    }

                    // Item1 is the lower ground point at the wall and Item2 the higher one. Both
                    // are null or both are non-null.
                    Tuple<PointXZ, PointXZ> minMaxTopLinePartPointAtWall = GetMinMaxTopLinePartPointAtWall();
                    PointXZ pointXZUphill = minMaxTopLinePartPointAtWall.Item1;
                    PointXZ pointXZDownhill = minMaxTopLinePartPointAtWall.Item2;
                    

                    //Calcolo Eurocode
                    if (seismicOptions.SeismicMethod == SeismicMethodEnum.AUTOMATIC)
                    {
                        // Alpha1 and Alpha2, scaled to current units, are the trapezoid widths at
                        // top and bottom. With bottom-wall thrust, the figure runs from the wall
                        // extension bottom up to the lower of the extension top and the higher
                        // ground point. If no ground point exists, the extension top is used. The
                        // vertical accelerations are passed negated, and true is passed as the
                        // last argument, which selects Canvas_Method_User.
                        double widthSurchargeUp = seismicOptions.Alpha1.Value.Value * conversionFactor;
                        double widthSurchargeDown = seismicOptions.Alpha2.Value.Value * conversionFactor;

                        //Figura se devo calcolare sincronizzata con la parte bassa del muro
                        if (seismicOptions.IsThrustCalculatedToBottomWall)
                        {
                            // When the wall has no top line part on either side, the top of the
                            // wall extension is used as the figure top.
                            DrawSeismicWallElementFigure(widthSurchargeUp, widthSurchargeDown, Math.Min(extendWall.Item2.Value.Value, pointXZDownhill?.Z.Value.Value ?? extendWall.Item2.Value.Value), extendWall.Item1.Value.Value, offsetForArrowOnX,
                                offsetForArrowOnZ, orientationCoeff, conversionFactor, -seismicOptions.VerticalAccelerationUphill.Value.Value, -seismicOptions.VerticalAccelerationDownhill.Value.Value, topPressure, bottomPressure, label, true);
                            return;
                        }

                        //Figura parte inferiore muro
                        if (pointXZUphill != null)
                        {
                            // Without bottom-wall thrust the figure spans from the lower ground
                            // point up to min(extension top, higher ground point). Ground points
                            // at Z 2 and 5 with an extension top at 4 give a figure from 2 to 4.
                            // Item2 is non-null here because GetMinMaxTopLinePartPointAtWall pairs
                            // its results.
                            DrawSeismicWallElementFigure(widthSurchargeUp, widthSurchargeDown, Math.Min(extendWall.Item2.Value.Value, pointXZDownhill.Z.Value.Value),
                                pointXZUphill.Z.Value.Value, offsetForArrowOnX, offsetForArrowOnZ, orientationCoeff, conversionFactor, -seismicOptions.VerticalAccelerationUphill.Value.Value, -seismicOptions.VerticalAccelerationDownhill.Value.Value, topPressure, bottomPressure, label, true);
                            return;
                        }
                    }
                    //Calcolo NTC
                    else
                    {
                        //Figura parte bassa del muro
                        if (seismicOptions.IsThrustCalculatedToBottomWall)
                        {
                            // In this branch both widths equal the conversion factor, one meter in
                            // current units, so the trapezoid is a rectangle. The last argument is
                            // false, which selects Canvas_Method_Automatic.
                            DrawSeismicWallElementFigure(conversionFactor, conversionFactor, Math.Min(extendWall.Item2.Value.Value, pointXZDownhill?.Z.Value.Value ?? extendWall.Item2.Value.Value),
                                extendWall.Item1.Value.Value, offsetForArrowOnX, offsetForArrowOnZ, orientationCoeff, conversionFactor, -seismicOptions.VerticalAccelerationUphill.Value.Value, -seismicOptions.VerticalAccelerationDownhill.Value.Value, topPressure, bottomPressure, label, false);
                            return;
                        }

                        //Figura parte inferiore muro
                        if (pointXZUphill != null)
                        {
                            // This branch uses the same ground-point span as the other method,
                            // with a one-meter width. With no uphill point and no bottom-wall
                            // thrust, nothing is drawn.
                            DrawSeismicWallElementFigure(conversionFactor, conversionFactor, Math.Min(extendWall.Item2.Value.Value, pointXZDownhill.Z.Value.Value),
                                pointXZUphill.Z.Value.Value, offsetForArrowOnX, offsetForArrowOnZ, orientationCoeff, conversionFactor,
                                -seismicOptions.VerticalAccelerationUphill.Value.Value,
                                -seismicOptions.VerticalAccelerationDownhill.Value.Value, topPressure, bottomPressure, label, false);
                            return;
                        }
                    }

                }
            }
        }

        #endregion

        #region Metodi privati

        /// <summary>
        /// Returns the ground points at the wall on both sides, ordered (lower, higher) by Z. Equal
        /// heights give (downhill, uphill). A single existing point fills both slots, and no points
        /// gives (null, null). For example, uphill Z 5 and downhill Z 2 return (downhill, uphill).
        /// </summary>
        private Tuple<PointXZ, PointXZ> GetMinMaxTopLinePartPointAtWall()
        {
            //Recupero il top line part a monte e a valle
            PointXZ pointXZUphill = null;
            PointXZ pointXZDownhill = null;
            TopLinePart topLinePartUphill = ModelAnalyzer.GetTopLinePartForWallOnUphillSide(_stage, _wall);
            TopLinePart topLinePartDownhill = ModelAnalyzer.GetTopLinePartForWallOnDownhillSide(_stage, _wall);
            if (topLinePartUphill != null)
            {
                pointXZUphill = SoilAnalyzer.GetTopLinePointAtWall(_wall, topLinePartUphill);
            }
            if (topLinePartDownhill != null)
            {
                pointXZDownhill = SoilAnalyzer.GetTopLinePointAtWall(_wall, topLinePartDownhill);
            }

            if (pointXZDownhill != null && pointXZUphill != null)
            {
                if (pointXZUphill.Z.Value.Value < pointXZDownhill.Z.Value.Value)
                {
                    return new Tuple<PointXZ, PointXZ>(pointXZUphill, pointXZDownhill);
                }
                else
                {
                    return new Tuple<PointXZ, PointXZ>(pointXZDownhill, pointXZUphill);
                }
            }
            else if (pointXZDownhill != null)
            {
                return new Tuple<PointXZ, PointXZ>(pointXZDownhill, pointXZDownhill);
            }
            else if (pointXZUphill != null)
            {
                return new Tuple<PointXZ, PointXZ>(pointXZUphill, pointXZUphill);
            }

            return new Tuple<PointXZ, PointXZ>(null, null);
        }

        /// <summary>
        /// Disegna una SeismicWallElement Figure
        /// </summary>
        /// <param name="widthUp">larghezza volume partete alto</param>
        /// <param name="widthDown">larghezza volume partete basso</param>
        /// <param name="topFigure">elevazione parte alta delle figura</param>
        /// <param name="bottonFigure">elevazione parte bassa figura</param>
        /// <param name="offsetForArrowOnX">scostamento della freccia sull'asse X</param>
        /// <param name="offsetForArrowOnZ">scostamento della freccia sull'asse Z</param>
        /// <param name="orientationCoeff">lato su cui disegnare la figura, bool di conversione di scala</param>
        private void DrawSeismicWallElementFigure(double widthUp, double widthDown, double topFigure, double bottomFigure, double offsetForArrowOnX,
            double offsetForArrowOnZ, int orientationCoeff, double conversionFactor, double kvU, double kvD, PhysicalPressure topPressure, PhysicalPressure bottomPressure, string label, bool manualMethod)
        {
            //Disegno della figura
            Polyline mainShape = ShapeList[_indexOfPolylineShape] as Polyline;
            // The trapezoid's corners are the wall at topFigure, the outer top at wall X plus
            // orientationCoeff·widthUp, the outer bottom at wall X plus
            // orientationCoeff·widthDown, and the wall at bottomFigure. All are converted from
            // model X/Z to screen coordinates. With wall X 10, orientation -1 and widthUp 1.5, the
            // outer top corner sits at model X 8.5. Slot 1 of this polyline is reused below as an
            // anchor.
            mainShape.Points = new PointCollection()
            {
                new System.Windows.Point(GeometryInfo.XPtoXS(_wall.X.Value.Value), GeometryInfo.ZPtoYS(topFigure)),
                new System.Windows.Point(GeometryInfo.XPtoXS(_wall.X.Value.Value + orientationCoeff * widthUp), GeometryInfo.ZPtoYS(topFigure)),
                new System.Windows.Point(GeometryInfo.XPtoXS(_wall.X.Value.Value + orientationCoeff * widthDown), GeometryInfo.ZPtoYS(bottomFigure)),
                new System.Windows.Point(GeometryInfo.XPtoXS(_wall.X.Value.Value), GeometryInfo.ZPtoYS(bottomFigure)),
            };
            //Posizionamento TopPressure
            double top = GeometryInfo.ZPtoYS(topFigure) - _labelForTopPressure.ActualHeight - 5;
            // The label's bottom sits 5 pixels above the trapezoid's top edge, which is why
            // ActualHeight must already be measured.
            Canvas.SetTop(_labelForTopPressure, top);
            // The label is left-aligned at the outer top corner.
            Canvas.SetLeft(_labelForTopPressure, GeometryInfo.XPtoXS(_wall.X.Value.Value + orientationCoeff * widthUp));
            // The amax note is appended only for labels containing "wood", in any case, and only
            // when a pressure exists.
            string percentualEc7 = string.Empty;
            if (label.ToLower().Contains("wood"))
            {
                PhysicalPure amax = GetAmax();
                percentualEc7 = " " + GlobalRes.Using + " amax=" + NumericUtils.PrintFormat(amax) + " g";
            }
            if (topPressure != null)
            {
                _labelForTopPressure.Content = label + "1 = " + NumericUtils.PrintFormat(topPressure) + " " +
                    topPressure.UomLabelOfCurrentUomSystem + percentualEc7;

            }
            else
            {
                // With no pressure, a default-constructed PhysicalPressure is printed with its
                // unit, and no amax note is added.
                PhysicalPressure p = new PhysicalPressure();
                _labelForTopPressure.Content = label + "1 = " + NumericUtils.PrintFormat(p) + " " +
                   p.UomLabelOfCurrentUomSystem;
            }


            //Posizionamento BottomPressure
            double bottom = GeometryInfo.ZPtoYS(bottomFigure) + 5;
            // The bottom label is placed 5 pixels below the trapezoid's bottom edge.
            Canvas.SetTop(_labelForBottomPressure, bottom);
            // The bottom label also uses widthUp, not widthDown, so both pressure labels share one
            // left edge.
            Canvas.SetLeft(_labelForBottomPressure, GeometryInfo.XPtoXS(_wall.X.Value.Value + orientationCoeff * widthUp));

            if (bottomPressure != null)
            {
                _labelForBottomPressure.Content = label + "2 = " + NumericUtils.PrintFormat(bottomPressure) + " " +
                    bottomPressure.UomLabelOfCurrentUomSystem + percentualEc7;
            }
            else
            {
                PhysicalPressure p = new PhysicalPressure();
                _labelForBottomPressure.Content = label + "2 = " + NumericUtils.PrintFormat(p) + " " +
                   p.UomLabelOfCurrentUomSystem;
            }

            //Disegno della freccia di spinta
            Polyline arrowShapeTop = ShapeList[_indexOfArrowShapeUp] as Polyline;
            // The chevron path goes out from the wall point to the upper wing, back to the wall
            // point, then to the lower wing and back again. This gives a tip on the wall at
            // topFigure, opening toward the figure side. Offsets are in model units, so the
            // arrowhead scales with zoom.
            arrowShapeTop.Points = new PointCollection()
            {
                new System.Windows.Point(GeometryInfo.XPtoXS(_wall.X.Value.Value), GeometryInfo.ZPtoYS(topFigure)),
                new System.Windows.Point(GeometryInfo.XPtoXS(_wall.X.Value.Value + orientationCoeff * offsetForArrowOnX), GeometryInfo.ZPtoYS(topFigure + offsetForArrowOnZ)),
                new System.Windows.Point(GeometryInfo.XPtoXS(_wall.X.Value.Value), GeometryInfo.ZPtoYS(topFigure)),
                new System.Windows.Point(GeometryInfo.XPtoXS(_wall.X.Value.Value + orientationCoeff * offsetForArrowOnX), GeometryInfo.ZPtoYS(topFigure - offsetForArrowOnZ)),
                new System.Windows.Point(GeometryInfo.XPtoXS(_wall.X.Value.Value), GeometryInfo.ZPtoYS(topFigure))
            };

            (ShapeList[_indexOfArrowShapeUp] as Polyline).Fill = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));

            // Same chevron shape with its tip on the wall at bottomFigure.
            Polyline arrowShapeBottom = ShapeList[_indexOfArrowShapeDown] as Polyline;
            arrowShapeBottom.Points = new PointCollection()

            {
                new System.Windows.Point(GeometryInfo.XPtoXS(_wall.X.Value.Value), GeometryInfo.ZPtoYS(bottomFigure)),
                new System.Windows.Point(GeometryInfo.XPtoXS(_wall.X.Value.Value  + orientationCoeff * offsetForArrowOnX), GeometryInfo.ZPtoYS(bottomFigure + offsetForArrowOnZ)),
                new System.Windows.Point(GeometryInfo.XPtoXS(_wall.X.Value.Value), GeometryInfo.ZPtoYS(bottomFigure)),
                new System.Windows.Point(GeometryInfo.XPtoXS(_wall.X.Value.Value +  orientationCoeff * offsetForArrowOnX), GeometryInfo.ZPtoYS(bottomFigure - offsetForArrowOnZ)),
                new System.Windows.Point(GeometryInfo.XPtoXS(_wall.X.Value.Value), GeometryInfo.ZPtoYS(bottomFigure)),
            };

            (ShapeList[_indexOfArrowShapeDown] as Polyline).Fill = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));

            //Riporto al valore di default MouseEventShape
            (MouseEventShape as Polyline).Points = new PointCollection();
            // New Point copies of the trapezoid corners make the hit area match the visible
            // trapezoid after every redraw.
            foreach (var point in (ShapeList[_indexOfPolylineShape] as Polyline).Points)
            {
                (MouseEventShape as Polyline).Points.Add(new System.Windows.Point(point.X, point.Y));
            }

            //Disegno delle frecce parte sinistra
            double verticalCoeff = 0;
            double horizontalCoeff = 0;
            // The acceleration arrows sit at mid-height; a top of 4 and a bottom of 2 give 3. The
            // three 20 values below are screen pixels, not model units.
            double middlePointArrowOnWall = topFigure - ((topFigure - bottomFigure) / 2);
            double horizontalArrowPart1OnXAxis = 20;
            double horizontalArrowPartOnXAxis = 20;
            double arrowMaximumLength = 20;

            //--1 essendo valori negativi
            if (kvU >= 0)
            {
                // verticalCoeff records the sign of kvU and later chooses which end of the
                // vertical line gets the arrowhead.
                verticalCoeff = 1;
            }
            else
            {
                verticalCoeff = -1;
            }

            //Disegno della freccia orizzonale Up parte sinistra
            Line lineA = ShapeList[_indexOfLineHorizontal] as Line;
            // Points[1] is the trapezoid's outer top corner in screen pixels. The horizontal line
            // starts 20 px beyond it and ends 20 px further out. With X 200 and orientation 1, it
            // runs from 220 to 240.
            var firstPoint = (ShapeList[_indexOfPolylineShape] as Polyline).Points[1];
            lineA.X1 = firstPoint.X + orientationCoeff * horizontalArrowPart1OnXAxis;
            (ShapeList[_indexOfLineHorizontal] as Line).X2 = (ShapeList[_indexOfLineHorizontal] as Line).X1 + orientationCoeff * horizontalArrowPartOnXAxis;
            (ShapeList[_indexOfLineHorizontal] as Line).Y1 = (ShapeList[_indexOfLineHorizontal] as Line).Y2 = GeometryInfo.ZPtoYS(middlePointArrowOnWall);


            //Freccia sul lato sinistro orizzontale su X
            Polyline arrowA = ShapeList[_indexOfArrowHorizontal] as Polyline;
            // The tip is at X1, the end nearer the wall, and the wings are 4 px further out, so
            // the arrow points opposite to orientationCoeff.
            arrowA.Points = new PointCollection()
            {
                new System.Windows.Point((ShapeList[_indexOfLineHorizontal] as Line).X1 + orientationCoeff * 4,
                (ShapeList[_indexOfLineHorizontal] as Line).Y1 - 4),
                new System.Windows.Point((ShapeList[_indexOfLineHorizontal] as Line).X1, (ShapeList[_indexOfLineHorizontal] as Line).Y1),
                new System.Windows.Point((ShapeList[_indexOfLineHorizontal] as Line).X1 + orientationCoeff * 4,
                (ShapeList[_indexOfLineHorizontal] as Line).Y1 + 4),
            };

            (ShapeList[_indexOfArrowHorizontal] as Polyline).Fill = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));

            (ShapeList[_indexOfLineVertical] as Line).X1 = (ShapeList[_indexOfLineVertical] as Line).X2 = (ShapeList[_indexOfLineHorizontal] as Line).X2;
            // The vertical line is placed at the outer end of the horizontal line and is 20·|kvU|
            // pixels long. For kvU ≥ 0 it runs from mid-height to 20·|kvU| px less in Y. For kvU <
            // 0 it runs from 20·|kvU| px more in Y back to mid-height. For example, kvU -0.1 gives
            // Y1 = mid+2 and Y2 = mid.
            if (Math.Abs(kvU) > 0)
            {
                //--seconda metà lato sinistro ---------------------------------------------
                if (kvU >= 0)
                {
                    horizontalCoeff = 0;
                }
                else
                {
                    horizontalCoeff = 1;
                }

                (ShapeList[_indexOfLineVertical] as Line).Y1 = GeometryInfo.ZPtoYS(middlePointArrowOnWall) + arrowMaximumLength * horizontalCoeff * Math.Abs(kvU);
                (ShapeList[_indexOfLineVertical] as Line).Y2 = (ShapeList[_indexOfLineVertical] as Line).Y1 - arrowMaximumLength * Math.Abs(kvU);


                //Freccia sul lato sinistro verticale su X
                if (verticalCoeff > 0)
                {
                    // For a positive kvU the tip is at Y2, with wings 4 px larger in Y. In both
                    // branches the tip ends up at the end away from mid-height.
                    Polyline arrowD = ShapeList[_indexOfArrowVertical] as Polyline;
                    arrowD.Points = new PointCollection()
                    {
                        new System.Windows.Point((ShapeList[_indexOfLineVertical] as Line).X1 - 4,
                        (ShapeList[_indexOfLineVertical] as Line).Y2 + 4),
                        new System.Windows.Point((ShapeList[_indexOfLineVertical] as Line).X1, (ShapeList[_indexOfLineVertical] as Line).Y2),
                        new System.Windows.Point((ShapeList[_indexOfLineVertical] as Line).X1 + 4,
                        (ShapeList[_indexOfLineVertical] as Line).Y2 + 4),
                    };
                }
                else
                {
                    // With verticalCoeff -1 the wings are 4 px smaller in Y than Y1, so the tip is
                    // at Y1, the far end.
                    Polyline arrowD = ShapeList[_indexOfArrowVertical] as Polyline;
                    arrowD.Points = new PointCollection()
                    {
                        new System.Windows.Point((ShapeList[_indexOfLineVertical] as Line).X1 - 4 * verticalCoeff, (ShapeList[_indexOfLineVertical] as Line).Y1 + 4 * verticalCoeff),
                        new System.Windows.Point((ShapeList[_indexOfLineVertical] as Line).X1, (ShapeList[_indexOfLineVertical] as Line).Y1),
                        new System.Windows.Point((ShapeList[_indexOfLineVertical] as Line).X1 + 4 * verticalCoeff, (ShapeList[_indexOfLineVertical] as Line).Y1 + 4 * verticalCoeff),
                    };
                }

                (ShapeList[_indexOfArrowVertical] as Polyline).Fill = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
            }

            //Posizionamento delle label delle frecce
            double top1 = GeometryInfo.ZPtoYS(middlePointArrowOnWall) - _labelForKh.ActualHeight;
            // The kh label's bottom edge sits on the mid-height line.
            Canvas.SetTop(_labelForKh, top1);
            double left = 0;
            // For a positive orientation the label starts where the horizontal line begins.
            // Otherwise it starts 10 px to the right of the vertical line. With Points[1].X 200
            // and orientation -1, the vertical line is at 160 and the label at 170.
            if (orientationCoeff >= 0)
            {
                var p = (ShapeList[_indexOfPolylineShape] as Polyline).Points[1];

                left = p.X + horizontalArrowPart1OnXAxis;
            }
            else
            {
                left = (ShapeList[_indexOfLineVertical] as Line).X1 + 10;
            }
            Canvas.SetLeft(_labelForKh, left);

            //Tipo di calcolo User, Wood, Automatic
            PhysicalPure kh = GetKhForSpecificSeismicMethod();
            // kh and amax come from the same kh-selection rule on earthquake stages, so both lines
            // then show the same number. The label text is written only when kh and its value are
            // non-null.
            PhysicalPure amaxValue = GetAmax();
            if (kh != null && kh.Value != null)
            {
                _labelForKh.Content = "Kh = " + NumericUtils.PrintFormat(kh) + "g\n" +
                                  "a max = " + NumericUtils.PrintFormat(amaxValue) + "g";
            }

            //Posizionamento metodo di calcolo spinte
            double methodLabelTop = GeometryInfo.ZPtoYS(middlePointArrowOnWall) + _labelForKh.ActualHeight + (_labelForMethod.ActualHeight - _labelForKh.FontSize);
            // The method label goes below the kh label at mid-height plus the kh label height,
            // adjusted by the method label height minus the kh font size. Heights 32 and 16 with a
            // font size of 14 give mid+34.
            Canvas.SetTop(_labelForMethod, methodLabelTop);
            double left1 = 0;
            if (orientationCoeff >= 0)
            {
                var p = (ShapeList[_indexOfPolylineShape] as Polyline).Points[1];

                left1 = p.X + horizontalArrowPart1OnXAxis;
            }
            else
            {
                left1 = (ShapeList[_indexOfLineVertical] as Line).X1 + 10;
            }
            Canvas.SetLeft(_labelForMethod, left1);

            // The last drawing argument maps to the text: false shows the automatic caption and
            // true shows the user caption.
            if (!manualMethod)
            {
                _labelForMethod.Content = SeismicOptionsRes.Canvas_Method_Automatic;
            }
            else
            {
                _labelForMethod.Content = SeismicOptionsRes.Canvas_Method_User;
            }

            //Disegno delle frecce parte destra
            if (kvD >= 0)
            {
                // The right side repeats the left-side logic with kvD.
                verticalCoeff = 1;
            }
            else
            {
                verticalCoeff = -1;
            }

            //Disegno della freccia orizzonale Up parte destra
            Line lineB = ShapeList[_indexOfLineHorizontalD] as Line;
            // The right horizontal line sits on the opposite side of the wall from the trapezoid.
            // X2 is 40 px from the wall and X1 is 20 px further. With the wall at screen X 300 and
            // orientation 1, X2 is 260 and X1 is 240.
            lineB.X2 = GeometryInfo.XPtoXS(_wall.X.Value.Value) + 2 * (-orientationCoeff * horizontalArrowPart1OnXAxis);
            (ShapeList[_indexOfLineHorizontalD] as Line).X1 = (ShapeList[_indexOfLineHorizontalD] as Line).X2 + (-orientationCoeff * horizontalArrowPartOnXAxis);
            (ShapeList[_indexOfLineHorizontalD] as Line).Y1 = (ShapeList[_indexOfLineHorizontalD] as Line).Y2 = GeometryInfo.ZPtoYS(middlePointArrowOnWall);


            //Freccia sul lato DESTRO orizzontale su X
            Polyline arrowB = ShapeList[_indexOfArrowHorizontalD] as Polyline;
            // The tip at X1 has wings toward X2, so this arrow points the same screen direction as
            // the left one.
            arrowB.Points = new PointCollection()
            {
                new System.Windows.Point((ShapeList[_indexOfLineHorizontalD] as Line).X1 + orientationCoeff * 4,
                (ShapeList[_indexOfLineHorizontalD] as Line).Y1 - 4),
                new System.Windows.Point((ShapeList[_indexOfLineHorizontalD] as Line).X1, (ShapeList[_indexOfLineHorizontalD] as Line).Y1),
                new System.Windows.Point((ShapeList[_indexOfLineHorizontalD] as Line).X1 + orientationCoeff * 4,
                (ShapeList[_indexOfLineHorizontalD] as Line).Y1 + 4)
            };
            (ShapeList[_indexOfArrowHorizontalD] as Polyline).Fill = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
            (ShapeList[_indexOfLineVerticalD] as Line).X1 = (ShapeList[_indexOfLineVerticalD] as Line).X2 = (ShapeList[_indexOfLineHorizontalD] as Line).X2;
            // Same vertical rule as the left side: 20·|kvD| px long at X2, the end nearer the
            // wall, drawn only when kvD is non-zero.
            if (Math.Abs(kvD) > 0)
            {
                //--seconda metà lato destra  ---------------------------------------------
                if (kvD >= 0)
                {
                    horizontalCoeff = 0;
                }
                else
                {
                    horizontalCoeff = 1;
                }
                (ShapeList[_indexOfLineVerticalD] as Line).Y1 = GeometryInfo.ZPtoYS(middlePointArrowOnWall) + arrowMaximumLength * horizontalCoeff * Math.Abs(kvD);
                (ShapeList[_indexOfLineVerticalD] as Line).Y2 = (ShapeList[_indexOfLineVerticalD] as Line).Y1 - arrowMaximumLength * Math.Abs(kvD);

                //Freccia sul lato DESTRO verticale su X
                if (verticalCoeff > 0)
                {
                    // For a positive kvD the tip is at Y2, the far end from mid-height.
                    Polyline arrowD = ShapeList[_indexOfArrowVerticalD] as Polyline;
                    arrowD.Points = new PointCollection()
                    {
                        new System.Windows.Point((ShapeList[_indexOfLineVerticalD] as Line).X1 - 4,
                        (ShapeList[_indexOfLineVerticalD] as Line).Y2 + 4),
                        new System.Windows.Point((ShapeList[_indexOfLineVerticalD] as Line).X1, (ShapeList[_indexOfLineVerticalD] as Line).Y2),
                        new System.Windows.Point((ShapeList[_indexOfLineVerticalD] as Line).X1 + 4,
                        (ShapeList[_indexOfLineVerticalD] as Line).Y2 + 4),
                    };
                }
                else
                {
                    // For a negative kvD the tip is at Y1 and the wings are 4 px smaller in Y.
                    Polyline arrowD = ShapeList[_indexOfArrowVerticalD] as Polyline;
                    arrowD.Points = new PointCollection()
                    {
                        new System.Windows.Point((ShapeList[_indexOfLineVerticalD] as Line).X1 - 4 * verticalCoeff, (ShapeList[_indexOfLineVerticalD] as Line).Y1 + 4 * verticalCoeff),
                        new System.Windows.Point((ShapeList[_indexOfLineVerticalD] as Line).X1, (ShapeList[_indexOfLineVerticalD] as Line).Y1),
                        new System.Windows.Point((ShapeList[_indexOfLineVerticalD] as Line).X1 + 4 * verticalCoeff, (ShapeList[_indexOfLineVerticalD] as Line).Y1 + 4 * verticalCoeff),
                    };
                }
                (ShapeList[_indexOfArrowVerticalD] as Polyline).Fill = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
            }

        }

        /// <summary>
        /// Restituisce Amax
        /// </summary>
        /// <returns></returns>
        private PhysicalPure GetAmax()
        {
            // On earthquake stages amax is the forced kh (KhAllWalls unless null or zero,
            // otherwise the side value). Other stages use the soil-based maximum horizontal
            // acceleration from the options.
            SeismicOptions seismicOptions = _stage.Parent.SeismicOptions;
            PhysicalPure amax = new();
            if (DrawLeftEarthquake)
            {
                amax = new PhysicalPure(seismicOptions.KhAllWalls.Value == null || seismicOptions.KhAllWalls.Value == 0 ? seismicOptions.KhLeftWall.Value : seismicOptions.KhAllWalls.Value);
            }
            else if (DrawRightEarthquake)
            {
                amax = new PhysicalPure(seismicOptions.KhAllWalls.Value == null || seismicOptions.KhAllWalls.Value == 0 ? seismicOptions.KhRightWall.Value : seismicOptions.KhAllWalls.Value);
            }
            else
            {
                amax = seismicOptions.CalculateMaxHorizontalUnitAccelerationForSoil();
            }

            return amax;
        }

        /// <summary>
        /// Restituisce Kh in base al metodo di calcolo
        /// </summary>
        /// <returns></returns>
        private PhysicalPure GetKhForSpecificSeismicMethod()
        {
            // The earthquake stages use the same forced-kh rule as Recalculate. Other stages
            // compute the design acceleration with the Eurocode or the NTC formula, chosen by
            // ResponseFactorRegulationMethod.
            SeismicOptions seismicOptions = _stage.Parent.SeismicOptions;
            PhysicalPure kh = new();
            if (DrawLeftEarthquake)
            {
                kh = new PhysicalPure(seismicOptions.KhAllWalls.Value == null || seismicOptions.KhAllWalls.Value == 0 ? seismicOptions.KhLeftWall.Value : seismicOptions.KhAllWalls.Value);
            }
            else if (DrawRightEarthquake)
            {
                kh = new PhysicalPure(seismicOptions.KhAllWalls.Value == null || seismicOptions.KhAllWalls.Value == 0 ? seismicOptions.KhRightWall.Value : seismicOptions.KhAllWalls.Value);
            }
            else if (seismicOptions.ResponseFactorRegulationMethod == ResponseFactorRegulationMethodsEnum.Eurocode)
            {
                kh = FormulasLibrary.FormulasLibrary.CalculateDesignAccelerationForEurocode(seismicOptions);
            }
            else
            {
                kh = FormulasLibrary.FormulasLibrary.CalculateDesignAccelerationForNtc(seismicOptions);
            }

            return kh;
        }

        /// <summary>
        /// A double-click opens the seismic options dialog for this wall's section as a modal
        /// window.
        /// </summary>
        protected override void DoubleClick()
        {
            DesignSection designSection = _stage.Parent;
            if (designSection != null)
            {
                SeismicOptionsView seismicOptionsView = new SeismicOptionsView(designSection);
                seismicOptionsView.ShowDialog();
            }
        }

        #endregion

        #region Parametri privati

        //Costanti
        private const int _indexOfPolylineShape = 0;
        /// <summary>
        /// These are fixed slots in ShapeList. Slot 0 is the trapezoid, 1 and 2 are the top and
        /// bottom chevrons, 3–6 are the line, line, arrow and arrow on the figure side, and 7–10
        /// are the same four on the opposite side. A slot whose type does not match its cast reads
        /// as null.
        /// </summary>
        private const int _indexOfArrowShapeUp = 1;
        private const int _indexOfArrowShapeDown = 2;
        private const int _indexOfLineHorizontal = 3;
        private const int _indexOfLineVertical = 4;
        private const int _indexOfArrowHorizontal = 5;
        private const int _indexOfArrowVertical = 6;
        private const int _indexOfLineHorizontalD = 7;
        private const int _indexOfLineVerticalD = 8;
        private const int _indexOfArrowHorizontalD = 9;
        private const int _indexOfArrowVerticalD = 10;

        //Variabili
        private readonly Wall _wall;
        /// <summary>
        /// The stage's Parent is the design section whose SeismicOptions drive all drawing.
        /// </summary>
        private readonly Stage _stage;
        private readonly Label _labelForKh;
        private readonly Label _labelForMethod;
        private readonly Label _labelForTopPressure;
        private readonly Label _labelForBottomPressure;
        /// <summary>
        /// These two flags are set once in the constructor; at most one is expected per stage, and
        /// left is tested first everywhere.
        /// </summary>
        private bool DrawLeftEarthquake;
        private bool DrawRightEarthquake;
        /// <summary>
        /// This canvas holds the four text labels, separate from the shape canvas.
        /// </summary>
        private Canvas ExtraInfoCanvas;

        #endregion
    }
}
