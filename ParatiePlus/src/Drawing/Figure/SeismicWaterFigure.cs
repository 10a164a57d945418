/*
 * Draws a wall's seismic overpressure as two filled diagrams, one for the drive side and one for
 * the resist side. Each diagram has four horizontal arrows and a label showing the stage's maximum
 * overpressure. The constructor fetches both sides' surcharge intervals from SoilAnalyzer once,
 * then builds the shapes and labels and puts them on the canvases. Recalculate picks a baseline x
 * for each diagram from the section bounds, the enabled walls, the wall placement and the sign of
 * the exit cosine, then calls the two side drawers, which draw their outline and then their
 * arrows. Both sides share one shape list through fixed index constants and scale lengths through
 * GetDistanceFromFigure.
 */
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class SeismicWaterFigure : BaseFigure
    {

        /// <summary>
        /// Slots of the two outline polylines in ShapeList; the constructor adds them first, in
        /// this order.
        /// </summary>
        private const int _indexOfDriveSidePolylineShape = 0;
        private const int _indexOfResistSidePolylineShape = 1;
        /// <summary>
        /// The arrow drawing methods loop over this count and divide the wall span by it, so the
        /// arrows stay evenly spaced down the wall and in step with the shape indices.
        /// </summary>
        private const int _arrowCount = 4;
        /// <summary>
        /// Arrow slots follow the outlines in four blocks of _arrowCount: drive shafts, drive
        /// heads, resist shafts, resist heads. With a count of 4 they start at 2, 6, 10 and 14, and
        /// the constructor's four add loops must keep this same order.
        /// </summary>
        private const int _indexOfStartArrowLineDrive = 2;
        private const int _indexOfStartArrowPolylineDrive = _indexOfStartArrowLineDrive + _arrowCount;
        private const int _indexOfStartArrowLineResit = _indexOfStartArrowPolylineDrive + _arrowCount;
        private const int _indexOfStartArrowPolylineResist = _indexOfStartArrowLineResit + _arrowCount;



        /// <summary>
        /// Wall whose seismic water pressure is drawn; its placement and exit cosine choose each
        /// diagram's baseline and direction.
        /// </summary>
        private readonly Wall _wall;
        /// <summary>
        /// Stage whose parent section supplies the walls, the bounds, the structural elements and
        /// the seismic options.
        /// </summary>
        private readonly Stage _stage;
        /// <summary>
        /// Pressure intervals per side, each with a top and lower elevation and the surcharge at
        /// both. They are filled only in the constructor, and only when the section has structural
        /// elements; otherwise they stay null. Recalculate redraws from these same lists.
        /// </summary>
        List<WallSurcharge> _wallSurchargeListForDriveSide;
        List<WallSurcharge> _wallSurchargeListForResistSide;
        /// <summary>
        /// Labels showing the maximum overpressure beside each diagram's lowest tip; they are
        /// created under the same condition as the interval lists.
        /// </summary>
        readonly Label _labelPressureAtDrive;
        readonly Label _labelPressureAtResist;
        /// <summary>
        /// Separate canvas that holds the two labels, apart from the shape canvas.
        /// </summary>
        private System.Windows.Controls.Canvas ExtraInfoCanvas;

        /// <summary>
        /// Builds everything once: the interval lists, the brushes, the labels and, when seismic
        /// loads apply to the stage, the 18 shapes. Nothing is positioned here; Recalculate sets
        /// every coordinate.
        /// </summary>
        public SeismicWaterFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, Canvas extraInfoCanvas, Wall wall, Stage stage)
        {
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            // A private child canvas is nested in the given sensitive canvas, so Destroy(Canvas)
            // can drop all of this figure's sensitive content by removing one element.
            SensitiveCanvas = new Canvas();
            sensitiveCanvas.Children.Add(SensitiveCanvas);
            ExtraInfoCanvas = extraInfoCanvas;
            _wall = wall;
            _stage = stage;

            // Without structural elements no lists, labels or shapes are made, and Recalculate
            // does nothing because it checks the same count.
            if (_stage.Parent.StructuralElementList.Count > 0)
            {
                // The last argument picks the side: true fills the drive list, false the resist
                // list.
                _wallSurchargeListForDriveSide = SoilAnalyzer.CreateWestergaardOverpressuresIntervalsForWall(ServiceLocator.MainModelService.GetProject(), _stage, _wall, true);
                _wallSurchargeListForResistSide = SoilAnalyzer.CreateWestergaardOverpressuresIntervalsForWall(ServiceLocator.MainModelService.GetProject(), _stage, _wall, false);

                StrokeBrush = new SolidColorBrush(Colors.DarkBlue);
                StrokeThicknessOriginal = 1;
                // Fill is light blue at alpha 128 of 255, so it is about half transparent over the
                // drawing beneath.
                Brush = new SolidColorBrush(Color.FromArgb(128, Colors.LightBlue.R, Colors.LightBlue.G, Colors.LightBlue.B));

                _labelPressureAtDrive = new Label();
                FontManager.ApplyFontForSeismicFont(_labelPressureAtDrive);
                ExtraInfoCanvas.Children.Add(_labelPressureAtDrive);
                // Minimum width and height equal the font size. Zero margin and padding keep the
                // label's top-left corner at the point that Canvas.SetTop and SetLeft give it.
                _labelPressureAtDrive.MinWidth = _labelPressureAtDrive.FontSize;
                _labelPressureAtDrive.MinHeight = _labelPressureAtDrive.FontSize;
                _labelPressureAtDrive.Margin = new Thickness(0);
                _labelPressureAtDrive.Padding = new Thickness(0);
                _labelPressureAtDrive.UpdateLayout();


                _labelPressureAtResist = new Label();
                FontManager.ApplyFontForSeismicFont(_labelPressureAtResist);
                ExtraInfoCanvas.Children.Add(_labelPressureAtResist);
                _labelPressureAtResist.MinWidth = _labelPressureAtResist.FontSize;
                _labelPressureAtResist.MinHeight = _labelPressureAtResist.FontSize;
                _labelPressureAtResist.Margin = new Thickness(0);
                _labelPressureAtResist.Padding = new Thickness(0);
                _labelPressureAtResist.UpdateLayout();

                // Shapes are made only when the section's seismic options apply loads to this
                // stage; the labels above are made either way.
                if (_stage.Parent != null && _stage.Parent.SeismicOptions != null && _stage.Parent.SeismicOptions.ApplySeismicLoads(_stage))
                {
                    // 2 polylines and 8 lines and 8 polylines
                    ShapeList = new List<Shape>
                    {
                        new Polyline(),
                        new Polyline()
                    };

                    for (int i = 0; i < _arrowCount; i++)
                    {
                        ShapeList.Add(new Line());
                    }
                    for (int i = 0; i < _arrowCount; i++)
                    {
                        ShapeList.Add(new Polyline());
                    }
                    for (int i = 0; i < _arrowCount; i++)
                    {
                        ShapeList.Add(new Line());
                    }
                    for (int i = 0; i < _arrowCount; i++)
                    {
                        ShapeList.Add(new Polyline());
                    }
                }

                AddShapeListToCanvas();

                // If layout has not yet given the label a width, it is measured with unlimited
                // space and arranged at its desired size. This sets its actual size without
                // waiting for a layout pass.
                if (_labelPressureAtDrive.ActualWidth == 0)
                {
                    _labelPressureAtDrive.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    Rect _rect = new Rect(_labelPressureAtDrive.DesiredSize);
                    _labelPressureAtDrive.Arrange(_rect);
                }

                if (_labelPressureAtResist.ActualWidth == 0)
                {
                    _labelPressureAtResist.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    Rect _rect = new Rect(_labelPressureAtResist.DesiredSize);
                    _labelPressureAtResist.Arrange(_rect);
                }

                // Runs after the shapes and labels exist and are on their canvases.
                RepaintWithBrushes();
            }
            // Runs whether or not the figure was built, so mouse handling, including the double
            // click, is set up in every case.
            EnableMouseEventHandler();
        }

        /// <summary>
        /// Removes the nested child canvas from its parent, then runs the base Destroy. Callers
        /// should pass the same sensitive canvas that was given to the constructor.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas)
        {
            sensitiveCanvas.Children.Remove(SensitiveCanvas);
            Destroy();
        }

        /// <summary>
        /// Places both diagrams. It first finds candidate baseline x values in model units between
        /// the section bounds and the walls. It then picks one candidate for each side from the
        /// wall's placement and exit cosine, and draws the drive side before the resist side.
        /// </summary>
        public override void Recalculate()
        {
            var _designSection = _stage.Parent;

            if (_designSection.StructuralElementList.Count > 0)
            {
                double _startFigureWallSx, _startFigureWallDx;
                double _idealPointDrive, _idealPointResist, _idealPointProtectionZone, _idealPointRetainedZone;
                bool _useDoubleWall = false;
                // Zero covers the single-wall case, where the two points between the walls are not
                // computed.
                _idealPointDrive = _idealPointResist = _idealPointProtectionZone = _idealPointRetainedZone = 0;

                // With both walls enabled there are two zones between them, so points between the
                // walls replace one of the outer points.
                if (_designSection.WallLeft != null && _designSection.WallLeft.IsEnabled && _designSection.WallRight != null && _designSection.WallRight.IsEnabled)
                {
                    _useDoubleWall = true;
                }
                if (_useDoubleWall)
                {
                    // The drive point is the midpoint between XMin and the left wall, and the
                    // resist point is the midpoint between the right wall and XMax. With XMin =
                    // -10, the left wall at 0, the right wall at 8 and XMax = 18, these are -5 and
                    // 13.
                    _idealPointDrive = _designSection.XMin.Value.Value + Math.Abs((_designSection.XMin.Value.Value - _designSection.WallLeft.X.Value.Value) / 2);
                    _idealPointResist = _designSection.WallRight.X.Value.Value + Math.Abs((_designSection.XMax.Value.Value - _designSection.WallRight.X.Value.Value) / 2);
                    // This reduces to the left wall x plus a quarter of the gap between the walls;
                    // with walls at 0 and 8 it gives 2.
                    _idealPointProtectionZone = _designSection.WallLeft.X.Value.Value + Math.Abs(_designSection.WallLeft.X.Value.Value - (_designSection.WallLeft.X.Value.Value + Math.Abs((_designSection.WallLeft.X.Value.Value - _designSection.WallRight.X.Value.Value) / 2)) / 2);
                    // With the left wall before the right one, this is the left wall x plus three
                    // quarters of the gap. With walls at 0 and 8 it gives 6, mirroring the
                    // protection point about the middle.
                    _idealPointRetainedZone = _designSection.WallLeft.X.Value.Value + Math.Abs((_designSection.WallLeft.X.Value.Value - _designSection.WallRight.X.Value.Value) / 2) + Math.Abs((_designSection.WallLeft.X.Value.Value + Math.Abs((_designSection.WallLeft.X.Value.Value - _designSection.WallRight.X.Value.Value) / 2) - _designSection.WallRight.X.Value.Value) / 2);
                }
                else
                {
                    // With one wall, both points are midpoints on either side of that wall,
                    // between it and XMin or XMax.
                    if (_designSection.WallLeft != null && _designSection.WallLeft.IsEnabled)
                    {
                        _idealPointDrive = _designSection.XMin.Value.Value + Math.Abs((_designSection.XMin.Value.Value - _designSection.WallLeft.X.Value.Value) / 2);
                        _idealPointResist = _designSection.WallLeft.X.Value.Value + Math.Abs((_designSection.XMax.Value.Value - _designSection.WallLeft.X.Value.Value) / 2);
                    }
                    else
                    {
                        // Reached when the left wall is missing or disabled; the right wall is
                        // then taken as the single wall.
                        _idealPointDrive = _designSection.XMin.Value.Value + Math.Abs((_designSection.XMin.Value.Value - _designSection.WallRight.X.Value.Value) / 2);
                        _idealPointResist = _designSection.WallRight.X.Value.Value + Math.Abs((_designSection.XMax.Value.Value - _designSection.WallRight.X.Value.Value) / 2);
                    }
                }

                // Chooses which candidate each diagram starts from. For a left wall with a
                // positive exit cosine, the drive diagram sits at the drive point and the resist
                // diagram at the protection point, or at the resist point when there is one wall;
                // a zero or negative cosine swaps the two. A right wall does the same with the
                // resist point and the retained point, or the drive point when there is one wall.
                if (_wall.WallPlacement == WallPlacementEnum.LEFT)
                {
                    if (_wall.ExitCosine.Value.Value > 0)
                    {
                        _startFigureWallSx = _idealPointDrive;
                        if (_useDoubleWall)
                        {
                            _startFigureWallDx = _idealPointProtectionZone;
                        }
                        else
                        {
                            _startFigureWallDx = _idealPointResist;
                        }
                    }
                    else
                    {
                        _startFigureWallDx = _idealPointDrive;
                        if (_useDoubleWall)
                        {
                            _startFigureWallSx = _idealPointProtectionZone;
                        }
                        else
                        {
                            _startFigureWallSx = _idealPointResist;
                        }
                    }
                }
                else
                {
                    if (_wall.ExitCosine.Value.Value > 0)
                    {
                        _startFigureWallDx = _idealPointResist;
                        if (_useDoubleWall)
                        {
                            _startFigureWallSx = _idealPointRetainedZone;
                        }
                        else
                        {
                            _startFigureWallSx = _idealPointDrive;
                        }
                    }
                    else
                    {
                        _startFigureWallSx = _idealPointResist;
                        if (_useDoubleWall)
                        {
                            _startFigureWallDx = _idealPointRetainedZone;
                        }
                        else
                        {
                            _startFigureWallDx = _idealPointDrive;
                        }
                    }
                }

                // Sx feeds the drive side and Dx the resist side.
                DrawSeismicWaterAtDriveSide(_startFigureWallSx);
                DrawSeismicWaterAtResistSide(_startFigureWallDx);
            }
        }

        /// <summary>
        /// Builds the closed outline of the drive diagram. It starts with a point on the baseline
        /// at the top elevation, adds two offset points per interval at its top and lower
        /// elevations, and ends with a point back on the baseline at the last lower elevation.
        /// Offsets are multiplied by the exit cosine and subtracted, so a positive cosine draws
        /// toward smaller x and a negative one toward larger x.
        /// </summary>
        private void DrawSeismicWaterAtDriveSide(double startFigure)
        {
            var _cosAlpha = _wall.ExitCosine.Value.Value;
            var _oneMeterConvFactor = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;

            (ShapeList[_indexOfDriveSidePolylineShape] as Polyline).Points = new PointCollection();

            // Points are replaced on every call, so an empty list leaves an empty outline and
            // draws no arrows.
            if (_wallSurchargeListForDriveSide.Count > 0)
            {
                (ShapeList[_indexOfDriveSidePolylineShape] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(startFigure), GeometryInfo.ZPtoYS(_wallSurchargeListForDriveSide[0].TopElevation.Value.Value)));

                // The maximum for the whole stage scales every length, so the largest pressure is
                // drawn 2 m long in current units; both sides share it.
                var _maxPressureValue = SoilAnalyzer.GetMaximumWestergaardOverpressure(ServiceLocator.MainModelService.GetProject(), _stage);

                foreach (var _wallSurcharge in _wallSurchargeListForDriveSide)
                {
                    // Absolute values are used, so negative surcharges are drawn on the same side
                    // as positive ones.
                    double _lengthDistance = GetDistanceFromFigure(_maxPressureValue, _oneMeterConvFactor, Math.Abs(_wallSurcharge.SurchargeAtTopElevation.Value.Value));
                    (ShapeList[_indexOfDriveSidePolylineShape] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(startFigure - _cosAlpha * _lengthDistance), GeometryInfo.ZPtoYS(_wallSurcharge.TopElevation.Value.Value)));

                    _lengthDistance = GetDistanceFromFigure(_maxPressureValue, _oneMeterConvFactor, Math.Abs(_wallSurcharge.SurchargeAtLowerElevation.Value.Value));
                    (ShapeList[_indexOfDriveSidePolylineShape] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(startFigure - _cosAlpha * _lengthDistance), GeometryInfo.ZPtoYS(_wallSurcharge.LowerElevation.Value.Value)));
                }

                PhysicalPressure _maximumOverpressureUomPhys = new PhysicalPressure(_maxPressureValue);
                // The label goes 5 screen units below the last offset point, at the lower end of
                // the last interval. It must be read before the closing point is added, or the
                // label would land on the baseline.
                var top = (ShapeList[_indexOfDriveSidePolylineShape] as Polyline).Points[((ShapeList[_indexOfDriveSidePolylineShape] as Polyline).Points.Count - 1)].Y + 5;
                System.Windows.Controls.Canvas.SetTop(_labelPressureAtDrive, top);
                System.Windows.Controls.Canvas.SetLeft(_labelPressureAtDrive, (ShapeList[_indexOfDriveSidePolylineShape] as Polyline).Points[((ShapeList[_indexOfDriveSidePolylineShape] as Polyline).Points.Count - 1)].X);
                // The text is the maximum overpressure, not the pressure at this point, followed
                // by the unit label of the current unit system.
                _labelPressureAtDrive.Content = NumericUtils.PrintFormat(_maxPressureValue) + " " + _maximumOverpressureUomPhys.UomLabelOfCurrentUomSystem;
                (ShapeList[_indexOfDriveSidePolylineShape] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(startFigure), GeometryInfo.ZPtoYS(_wallSurchargeListForDriveSide[_wallSurchargeListForDriveSide.Count - 1].LowerElevation.Value.Value)));

                // Arrows are drawn only here, so they always get a non-empty list.
                DrawArrowsAtDriveSide(startFigure, _cosAlpha);
            }
        }

        /// <summary>
        /// Draws _arrowCount horizontal shafts from the outline to the baseline, with an arrowhead
        /// at the baseline end of each. The span is split into equal steps and an arrow sits at the
        /// end of each step, so the first is one step below the top and the last is at the bottom.
        /// With a top of 0 and a bottom of -8, the step is 2 and the arrows sit at -2, -4, -6 and
        /// -8.
        /// </summary>
        private void DrawArrowsAtDriveSide(double startFigure, double orientation)
        {
            var _oneMeterConvFactor = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;
            // Both head sizes are 0.03 m converted to current units; the long value sets the
            // head's depth along x and the small value its half-height.
            var _longArrow = 0.03 * _oneMeterConvFactor;
            var _smallArrow = 0.03 * _oneMeterConvFactor;
            var _lengthDistance = Math.Abs(_wallSurchargeListForDriveSide[_wallSurchargeListForDriveSide.Count - 1].LowerElevation.Value.Value - _wallSurchargeListForDriveSide[0].TopElevation.Value.Value) / _arrowCount;
            double _elevationPoint = _wallSurchargeListForDriveSide[0].TopElevation.Value.Value - _lengthDistance;

            var _maxPressureValue = SoilAnalyzer.GetMaximumWestergaardOverpressure(ServiceLocator.MainModelService.GetProject(), _stage);

            for (int _i = 0; _i < _arrowCount; _i++)
            {
                // The shaft length uses the pressure interpolated at the arrow's elevation, scaled
                // the same way as the outline. Its tail therefore lies on the outline's straight
                // segments.
                double _pressureValue = Math.Abs(GetPressureAtElevation(_elevationPoint, _wallSurchargeListForDriveSide));
                double _distanceFromFigurePress = GetDistanceFromFigure(_maxPressureValue, _oneMeterConvFactor, _pressureValue);

                (ShapeList[_indexOfStartArrowLineDrive + _i] as Line).X1 = GeometryInfo.XPtoXS(startFigure - orientation * _distanceFromFigurePress);
                (ShapeList[_indexOfStartArrowLineDrive + _i] as Line).X2 = GeometryInfo.XPtoXS(startFigure);
                (ShapeList[_indexOfStartArrowLineDrive + _i] as Line).Y1 = (ShapeList[_indexOfStartArrowLineDrive + _i] as Line).Y2 = GeometryInfo.ZPtoYS(_elevationPoint);

                _elevationPoint = _elevationPoint - _lengthDistance;
            }

            // The elevation is reset so the heads line up with the shafts drawn by the first loop.
            _elevationPoint = _wallSurchargeListForDriveSide[0].TopElevation.Value.Value - _lengthDistance;

            for (int _i = 0; _i < _arrowCount; _i++)
            {
                // Each head is a five-point open polyline: tip, upper barb, tip, lower barb, tip.
                // Returning to the tip draws both barbs in one stroke. The barbs lie on the
                // outline's side of the baseline, so the heads point at the baseline.
                Polyline _poly = ShapeList[_indexOfStartArrowPolylineDrive + _i] as Polyline;
                PointCollection coll = new PointCollection();
                coll.Add(new Point(GeometryInfo.XPtoXS(startFigure), GeometryInfo.ZPtoYS(_elevationPoint)));
                coll.Add(new Point(GeometryInfo.XPtoXS(startFigure - orientation * _longArrow), GeometryInfo.ZPtoYS(_elevationPoint + _smallArrow)));
                coll.Add(new Point(GeometryInfo.XPtoXS(startFigure), GeometryInfo.ZPtoYS(_elevationPoint)));
                coll.Add(new Point(GeometryInfo.XPtoXS(startFigure - orientation * _longArrow), GeometryInfo.ZPtoYS(_elevationPoint - _smallArrow)));
                coll.Add(new Point(GeometryInfo.XPtoXS(startFigure), GeometryInfo.ZPtoYS(_elevationPoint)));

                _poly.Points = coll;

                _elevationPoint = _elevationPoint - _lengthDistance;
            }
        }

        /// <summary>
        /// Follows the same steps as the drive side, using the resist list, the resist label and
        /// the resist slots; its baseline is Recalculate's Dx choice.
        /// </summary>
        private void DrawSeismicWaterAtResistSide(double startFigure)
        {
            var _cosAlpha = _wall.ExitCosine.Value.Value;
            var _oneMeterConvFactor = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;

            var _maxPressureValue = SoilAnalyzer.GetMaximumWestergaardOverpressure(ServiceLocator.MainModelService.GetProject(), _stage);

            (ShapeList[_indexOfResistSidePolylineShape] as Polyline).Points = new PointCollection();

            // An empty resist list leaves the outline empty, and neither the label nor the arrows
            // are updated.
            if (_wallSurchargeListForResistSide.Count > 0)
            {
                (ShapeList[_indexOfResistSidePolylineShape] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(startFigure), GeometryInfo.ZPtoYS(_wallSurchargeListForResistSide[0].TopElevation.Value.Value)));

                foreach (var _wallSurcharge in _wallSurchargeListForResistSide)
                {
                    // The length is scaled the same way as on the drive side. See
                    // GetDistanceFromFigure.
                    double _lengthDistance = GetDistanceFromFigure(_maxPressureValue, _oneMeterConvFactor, Math.Abs(_wallSurcharge.SurchargeAtTopElevation.Value.Value));
                    (ShapeList[_indexOfResistSidePolylineShape] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(startFigure - _cosAlpha * _lengthDistance), GeometryInfo.ZPtoYS(_wallSurcharge.TopElevation.Value.Value)));

                    _lengthDistance = GetDistanceFromFigure(_maxPressureValue, _oneMeterConvFactor, Math.Abs(_wallSurcharge.SurchargeAtLowerElevation.Value.Value));
                    (ShapeList[_indexOfResistSidePolylineShape] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(startFigure - _cosAlpha * _lengthDistance), GeometryInfo.ZPtoYS(_wallSurcharge.LowerElevation.Value.Value)));
                }

                PhysicalPressure _maximumOverpressureUomPhys = new PhysicalPressure(_maxPressureValue);
                // As on the drive side, the label position is read from the last offset point
                // before the closing point is appended.
                var top = (ShapeList[_indexOfResistSidePolylineShape] as Polyline).Points[((ShapeList[_indexOfResistSidePolylineShape] as Polyline).Points.Count - 1)].Y + 5;
                System.Windows.Controls.Canvas.SetTop(_labelPressureAtResist, top);
                System.Windows.Controls.Canvas.SetLeft(_labelPressureAtResist, (ShapeList[_indexOfResistSidePolylineShape] as Polyline).Points[((ShapeList[_indexOfResistSidePolylineShape] as Polyline).Points.Count - 1)].X);
                _labelPressureAtResist.Content = NumericUtils.PrintFormat(_maxPressureValue) + " " + _maximumOverpressureUomPhys.UomLabelOfCurrentUomSystem;
                (ShapeList[_indexOfResistSidePolylineShape] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(startFigure), GeometryInfo.ZPtoYS(_wallSurchargeListForResistSide[_wallSurchargeListForResistSide.Count - 1].LowerElevation.Value.Value)));

                DrawArrowsAtResistSide(startFigure, _cosAlpha);
            }
        }

        /// <summary>
        /// Uses the resist list to set the step, and the resist slots from index 10 for shafts and
        /// 14 for heads; otherwise it works like the drive arrows.
        /// </summary>
        private void DrawArrowsAtResistSide(double startFigure, double orientation)
        {
            var _oneMeterConvFactor = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;
            var _longArrow = 0.03 * _oneMeterConvFactor;
            var _smallArrow = 0.03 * _oneMeterConvFactor;
            // The step is the resist span divided by _arrowCount, so the last arrow lands at the
            // resist list's bottom elevation.
            var _lengthDistance = Math.Abs(_wallSurchargeListForResistSide[_wallSurchargeListForResistSide.Count - 1].LowerElevation.Value.Value - _wallSurchargeListForResistSide[0].TopElevation.Value.Value) / _arrowCount;
            double _elevationPoint = _wallSurchargeListForResistSide[0].TopElevation.Value.Value - _lengthDistance;

            var _maxPressureValue = SoilAnalyzer.GetMaximumWestergaardOverpressure(ServiceLocator.MainModelService.GetProject(), _stage);

            for (int _i = 0; _i < _arrowCount; _i++)
            {
                // Shaft length uses the absolute pressure and the orientation, matching the
                // drive side arrows.
                double _pressureValue = Math.Abs(GetPressureAtElevation(_elevationPoint, _wallSurchargeListForResistSide));
                double _distanceFromFigurePress = GetDistanceFromFigure(_maxPressureValue, _oneMeterConvFactor, _pressureValue);

                (ShapeList[_indexOfStartArrowLineResit + _i] as Line).X1 = GeometryInfo.XPtoXS(startFigure - orientation * _distanceFromFigurePress);
                (ShapeList[_indexOfStartArrowLineResit + _i] as Line).X2 = GeometryInfo.XPtoXS(startFigure);
                (ShapeList[_indexOfStartArrowLineResit + _i] as Line).Y1 = (ShapeList[_indexOfStartArrowLineResit + _i] as Line).Y2 = GeometryInfo.ZPtoYS(_elevationPoint);

                _elevationPoint = _elevationPoint - _lengthDistance;
            }

            // The elevation is reset so the resist heads line up with the resist shafts.
            _elevationPoint = _wallSurchargeListForResistSide[0].TopElevation.Value.Value - _lengthDistance;

            for (int _i = 0; _i < _arrowCount; _i++)
            {
                Polyline _poly = ShapeList[_indexOfStartArrowPolylineResist + _i] as Polyline;
                PointCollection coll = new PointCollection();
                coll.Add(new Point(GeometryInfo.XPtoXS(startFigure), GeometryInfo.ZPtoYS(_elevationPoint)));
                coll.Add(new Point(GeometryInfo.XPtoXS(startFigure - orientation * _longArrow), GeometryInfo.ZPtoYS(_elevationPoint + _smallArrow)));
                coll.Add(new Point(GeometryInfo.XPtoXS(startFigure), GeometryInfo.ZPtoYS(_elevationPoint)));
                coll.Add(new Point(GeometryInfo.XPtoXS(startFigure - orientation * _longArrow), GeometryInfo.ZPtoYS(_elevationPoint - _smallArrow)));
                coll.Add(new Point(GeometryInfo.XPtoXS(startFigure), GeometryInfo.ZPtoYS(_elevationPoint)));

                _poly.Points = coll;

                _elevationPoint = _elevationPoint - _lengthDistance;
            }
        }

        /// <summary>
        /// Interpolates the surcharge linearly at an elevation. It checks exact matches against
        /// interval ends first, then points inside an interval or in the gap between consecutive
        /// intervals. If the list is empty, or the elevation lies outside the covered range, it
        /// returns 0.
        /// </summary>
        private double GetPressureAtElevation(double elevation, List<WallSurcharge> wallSurchargeList)
        {
            double result = 0;
            // Walks neighbouring pairs i and i + 1, so it runs Count - 1 times and is skipped for
            // zero or one interval. The strict comparisons assume each interval's top lies above
            // its lower end and that the list runs downward.
            for (int _i = 0; _i < wallSurchargeList.Count - 1; _i++)
            {
                if (wallSurchargeList[_i].TopElevation.Value.Value == elevation)
                {
                    return wallSurchargeList[_i].SurchargeAtTopElevation.Value.Value;
                }
                else if (wallSurchargeList[_i].LowerElevation.Value.Value == elevation)
                {
                    return wallSurchargeList[_i].SurchargeAtLowerElevation.Value.Value;
                }
                else if (wallSurchargeList[_i + 1].TopElevation.Value.Value == elevation)
                {
                    return wallSurchargeList[_i + 1].SurchargeAtTopElevation.Value.Value;
                }
                else if (wallSurchargeList[_i + 1].LowerElevation.Value.Value == elevation)
                {
                    return wallSurchargeList[_i + 1].SurchargeAtLowerElevation.Value.Value;
                }
                else if (wallSurchargeList[_i].TopElevation.Value.Value > elevation && wallSurchargeList[_i].LowerElevation.Value.Value < elevation)
                {
                    // Linear interpolation inside interval i. With the top at 0 with surcharge 0
                    // and the lower end at -4 with surcharge 8, elevation -2 gives (-2 - 0) * (8 /
                    // -4) + 0 = 4.
                    return ((elevation - wallSurchargeList[_i].TopElevation.Value.Value) * ((wallSurchargeList[_i].SurchargeAtLowerElevation.Value.Value - wallSurchargeList[_i].SurchargeAtTopElevation.Value.Value) / (wallSurchargeList[_i].LowerElevation.Value.Value - wallSurchargeList[_i].TopElevation.Value.Value))) + wallSurchargeList[_i].SurchargeAtTopElevation.Value.Value;
                }
                else if (wallSurchargeList[_i].LowerElevation.Value.Value > elevation && wallSurchargeList[_i + 1].TopElevation.Value.Value < elevation)
                {
                    // Gap between interval i and the next one: the value runs linearly from i's
                    // lower surcharge to the top surcharge of i + 1.
                    return ((elevation - wallSurchargeList[_i].LowerElevation.Value.Value) * ((wallSurchargeList[_i + 1].SurchargeAtTopElevation.Value.Value - wallSurchargeList[_i].SurchargeAtLowerElevation.Value.Value) / (wallSurchargeList[_i + 1].TopElevation.Value.Value - wallSurchargeList[_i].LowerElevation.Value.Value))) + wallSurchargeList[_i].SurchargeAtLowerElevation.Value.Value;
                }
                else if (wallSurchargeList[_i + 1].TopElevation.Value.Value > elevation && wallSurchargeList[_i + 1].LowerElevation.Value.Value < elevation)
                {
                    return ((elevation - wallSurchargeList[_i + 1].TopElevation.Value.Value) * ((wallSurchargeList[_i + 1].SurchargeAtLowerElevation.Value.Value - wallSurchargeList[_i + 1].SurchargeAtTopElevation.Value.Value) / (wallSurchargeList[_i + 1].LowerElevation.Value.Value - wallSurchargeList[_i + 1].TopElevation.Value.Value))) + wallSurchargeList[_i + 1].SurchargeAtTopElevation.Value.Value;
                }
            }
            // A single interval is handled here because the loop did not run; unlike the loop,
            // this also accepts the lower end through the <= test.
            if (wallSurchargeList.Count == 1 && wallSurchargeList[0].TopElevation.Value.Value == elevation)
            {
                return wallSurchargeList[0].SurchargeAtTopElevation.Value.Value;
            }
            else if (wallSurchargeList.Count == 1 && wallSurchargeList[0].TopElevation.Value.Value > elevation && wallSurchargeList[0].LowerElevation.Value.Value <= elevation)
            {
                return ((elevation - wallSurchargeList[0].TopElevation.Value.Value) * ((wallSurchargeList[0].SurchargeAtLowerElevation.Value.Value - wallSurchargeList[0].SurchargeAtTopElevation.Value.Value) / (wallSurchargeList[0].LowerElevation.Value.Value - wallSurchargeList[0].TopElevation.Value.Value))) + wallSurchargeList[0].SurchargeAtTopElevation.Value.Value;
            }
            // Zero when no case matched.
            return result;
        }

        /// <summary>
        /// Turns a pressure into a drawing length in model units, with the maximum pressure mapping
        /// to 2 m in current units. With a maximum of 20, a pressure of 10 and a factor of 1, the
        /// length is 2 * 10 / 20 * 1 = 1.
        /// </summary>
        private double GetDistanceFromFigure(double maximumPressure, double conversionFactor, double pressure)
        {
            // A zero maximum would divide by zero, so the pressure is scaled directly instead.
            if (maximumPressure == 0) return 2 * pressure * conversionFactor;

            return 2 * pressure / maximumPressure * conversionFactor;
        }

        /// <summary>
        /// Opens the seismic options of the stage's section as a modal dialog; ShowDialog blocks
        /// until it closes. Nothing happens when the stage has no parent section.
        /// </summary>
        protected override void DoubleClick()
        {
            var tmpStage = _stage;
            var designSection = tmpStage.Parent;

            if (designSection != null)
            {
                SeismicOptionsView seismicOptionsView = new SeismicOptionsView(designSection);
                seismicOptionsView.ShowDialog();
            }
        }
    }
}
