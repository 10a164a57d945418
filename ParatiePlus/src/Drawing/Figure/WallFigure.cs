/*
 * Draws a wall as a vertical dash-dot line at the wall's X, spanning the model's ZMin to ZMax. A
 * transparent, wider line lies over it to catch mouse events, and a double-click opens the wall's
 * property dialog. When the stage is the last one, seismic loads apply and slope stability
 * analysis is active, the figure also shows a Kh label with a horizontal arrow. For a nonzero Kv
 * it adds a Kv label and a vertical arrow scaled by Kv/Kh. The constructor builds the five shapes
 * and the labels, and Recalculate maps physical coordinates to screen coordinates and places the
 * arrows and labels. Each Recalculate call first runs GetDIR, which takes the arrow's direction
 * from the slope stability results.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlus.UI.View;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// ShapeList holds the wall line at index 0 and the seismic lines and arrowheads at the indexes
    /// given by the constants below.
    /// </summary>
    public class WallFigure : BaseFigure
    {
        /// <summary>
        /// The stage's seismic settings, top line and slope stability results drive the Kh/Kv
        /// drawing.
        /// </summary>
        private readonly Stage _stage;

        /// <summary>
        /// Both labels stay null unless the seismic condition in the constructor holds; Recalculate
        /// treats a null Kh label as a signal to skip all seismic drawing.
        /// </summary>
        private readonly Label _labelForKh;
        private readonly Label _labelForKv;
        /// <summary>
        /// Holds the sign of the slip direction from GetDIR: -1, 0 or +1. It stays 0 if results
        /// were never found.
        /// </summary>
        private double _dir;
        /// <summary>
        /// Set to 0 when the stage has no Kv value, so later code can read it as a double.
        /// </summary>
        private PhysicalPure _kv;
        private PhysicalPure _kh;

        /// <summary>
        /// 二次元図形に関することは下から0~4までにすること
        /// </summary>
        private const int _indexOfLineHorizontal = 1, _indexOfLineVertical = 2,
            _indexOfArrowHorizontal = 3, _indexOfArrowVertical = 4;

        public PhysicalLength PhysicalX { get; set; }

        public PhysicalLength PhysicalZMin { get; set; }

        public PhysicalLength PhysicalZMax { get; set; }
        /// <summary>
        /// Holds the Kh and Kv labels, separate from the canvas that holds the shapes.
        /// </summary>
        private readonly Canvas ExtraInfoCanvas;


        /// <summary>
        /// When false, the seismic labels and arrows are never created.
        /// </summary>
        private bool _issuek = true;

        public WallFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, Canvas extraInfoCanvas, BaseModelObject modelObject, Stage stage, bool issuek = true)
        {
            this.ModelObject = modelObject;
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            // A private child canvas is added to the shared sensitive canvas so that
            // Destroy(Canvas) can remove it as a unit.
            SensitiveCanvas = new Canvas();
            sensitiveCanvas.Children.Add(SensitiveCanvas);
            this.ExtraInfoCanvas = extraInfoCanvas;
            this._stage = stage;
            this._issuek = issuek;

            // Index 0 of ShapeList is the wall itself: dark gray, 2 thick, with a dash-dot pattern
            // of 4 on, 2 off, 1 on, 2 off.
            Shape line = new Line();
            {
                Shape _ = line;
                this.StrokeBrush = Brushes.DarkGray;
                _.StrokeDashArray = new DoubleCollection
                {
                    4, 2,
                    1, 2,
                };
                this.StrokeThicknessOriginal = 2;
            }
            // The hit-test shape is fully transparent (alpha 0) but as thick as the mouse-over
            // setting, so the thin wall is easy to click. Recalculate keeps its ends on the wall
            // line.
            this.MouseEventShape = new Line();
            this.MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
            this.MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;

            PhysicalX = ((Wall)modelObject).X;
            // The wall spans the full Z range of the current stage's parent, not an extent of its
            // own.
            PhysicalZMin = new PhysicalLength(ServiceLocator.ApplicationService.CurrentStage.Parent.ZMin.Value);
            PhysicalZMax = new PhysicalLength(ServiceLocator.ApplicationService.CurrentStage.Parent.ZMax.Value);

            // Order matters here: indexes 1 to 4 must match the constants for the horizontal and
            // vertical lines and arrowheads.
            ShapeList = new()
            {
                line,
                new Line(),
                new Line(),
                new Polyline(),
                new Polyline()
            };

            this.AddShapeListToCanvas();

            // Seismic arrows appear only when all of these hold: the flag is on, seismic loads
            // apply to this stage, the stage is last in its parent's list, and slope stability
            // analysis is active.
            if (_issuek && _stage.Parent.SeismicOptions.ApplySeismicLoads(_stage) && _stage.Parent.StageList != null && _stage.Parent.StageList.Count > 0 && _stage.Parent.StageList[_stage.Parent.StageList.Count - 1] == _stage && _stage.SlopeStabilityAnalysisProperty != null && _stage.SlopeStabilityAnalysisProperty.Active)
            {

                _labelForKh = new Label();
                FontManager.ApplyFontForSeismicFont(_labelForKh);
                ExtraInfoCanvas.Children.Add(_labelForKh);
                _labelForKh.MinWidth = _labelForKh.FontSize;
                _labelForKh.MinHeight = _labelForKh.FontSize;
                _labelForKh.Margin = new Thickness(0);
                _labelForKh.Padding = new Thickness(0);

                // Kh comes from the external utility, and the label text stays empty if Kh has no
                // value.
                _kh = new PhysicalPure(QuaveVia.PeldeRo_Utility.PeldeRo_Utility.CalculateKh(_stage));
                {
                    if (_kh != null) 
                    {
                        if (_kh.Value.HasValue)
                        {
                            _labelForKh.Content = "Kh = " + NumericUtils.PrintFormat((double)_kh, 3);
                        }
                    }
                }
                _labelForKh.UpdateLayout();

                _kv = _stage.SlopeStabilityAnalysisProperty.Kv;
                _labelForKv = new Label();
                FontManager.ApplyFontForSeismicFont(_labelForKv);
                _labelForKv.MinWidth = _labelForKv.FontSize;
                _labelForKv.MinHeight = _labelForKv.FontSize;
                _labelForKv.Margin = new Thickness(0);
                _labelForKv.Padding = new Thickness(0);

                // A missing Kv counts as 0. In that case the Kv label is built but never added to
                // the canvas.
                if (_kv != null && _kv.Value.HasValue) 
                {
                    _labelForKv.Content = "Kv = " + NumericUtils.PrintFormat((double)_kv, 3);
                }
                else
                {
                    _kv = new PhysicalPure(0);
                }

                if (Math.Abs(_kv.Value.Value) > 0) 
                {
                    ExtraInfoCanvas.Children.Add(_labelForKv);
                }
                _labelForKv.UpdateLayout();

                // Sets _dir before the first layout so the arrow direction is already known.
                this.GetDIR();
            }
            this.RepaintWithBrushes();
            


            // If layout has not yet given a label a size, it is measured and arranged with
            // unlimited space. This makes ActualWidth and ActualHeight, which Recalculate uses for
            // placement, nonzero.
            if (_labelForKh != null && _labelForKh.ActualWidth == 0)
            {
                _labelForKh.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                _labelForKh.Arrange(new Rect(_labelForKh.DesiredSize));
            }
            if (_labelForKv != null && _labelForKv.ActualWidth == 0)
            {
                _labelForKv.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                _labelForKv.Arrange(new Rect(_labelForKv.DesiredSize));
            }

            this.EnableMouseEventHandler();
        }

        /// <summary>
        /// Removes the child canvas that the constructor added to the shared sensitive canvas, then
        /// runs the base cleanup. Pass the same canvas that was given to the constructor.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas)
        {
            sensitiveCanvas.Children.Remove(SensitiveCanvas);
            this.Destroy();
        }

        /// <summary>
        /// Recalculates the coordinates of shapes in <see cref="ShapeList"/>.
        /// </summary>
        public override void Recalculate()
        {
            var currentUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
            ((Line)ShapeList[0]).X1 = this.GeometryInfo.XPtoXS(this.PhysicalX.Value.Value);
            ((Line)MouseEventShape).X1 = this.GeometryInfo.XPtoXS(this.PhysicalX.Value.Value);
            ((Line)ShapeList[0]).X2 = this.GeometryInfo.XPtoXS(this.PhysicalX.Value.Value);
            ((Line)MouseEventShape).X2 = this.GeometryInfo.XPtoXS(this.PhysicalX.Value.Value);
            ((Line)ShapeList[0]).Y1 = this.GeometryInfo.ZPtoYS(this.PhysicalZMin.Value.Value);
            ((Line)MouseEventShape).Y1 = this.GeometryInfo.ZPtoYS(this.PhysicalZMin.Value.Value);
            ((Line)ShapeList[0]).Y2 = this.GeometryInfo.ZPtoYS(this.PhysicalZMax.Value.Value);
            ((Line)MouseEventShape).Y2 = this.GeometryInfo.ZPtoYS(this.PhysicalZMax.Value.Value);

            // temp1 and temp2 are the screen X of the current design section's left and right
            // edges. temp3 and temp4 both hold the screen Y of its ZMax.
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            double a = designSection.ZMax.Value.Value;
            double b = designSection.ZMax.Value.Value;

            double d = designSection.XMin.Value.Value;
            double e = designSection.XMax.Value.Value;

            double temp1 = this.GeometryInfo.XPtoXS(d);
            double temp2 = this.GeometryInfo.XPtoXS(e);
            double temp3 = this.GeometryInfo.ZPtoYS(a);
            double temp4 = this.GeometryInfo.ZPtoYS(b);

            if (_labelForKh != null)
            {
                // Refreshes _dir so the arrow follows the latest slope stability results.
                this.GetDIR();

                PhysicalLength topZ = null;
                PhysicalLength BottomZ = null;
                // Scans the stage's top line for its highest (topZ) and lowest (BottomZ) Z; the
                // first point seen seeds both. The inner loop stops before each part's last point.
                foreach (var topLinePart in _stage.TopLine.TopLineParts)
                {
                    for (int i = 0; i < topLinePart.Points.Count - 1; i++)
                    {
                        if (topZ == null)
                        {
                            topZ = new PhysicalLength((double?)topLinePart.Points[i].Z);
                            BottomZ = new PhysicalLength((double?)topLinePart.Points[i].Z);
                            continue;
                        }

                        if (topZ < topLinePart.Points[i].Z)
                        {
                            topZ = topLinePart.Points[i].Z;
                            continue;
                        }

                        if (BottomZ > topLinePart.Points[i].Z)
                        {
                            BottomZ = topLinePart.Points[i].Z;
                        }
                    }
                }

                // Puts the Kh arrow 38.2% of the way from topZ toward the section's ZMax; for
                // example, topZ 10 and ZMax 20 give Z 13.82.
                var dH = a - topZ;

                dH *= 0.382;


                var ZS = this.GeometryInfo.ZPtoYS(topZ.Value.Value + dH);
                var texthigh = _labelForKh.ActualHeight;
                // The Kh label is drawn 1.2 text heights above the arrow. If that would place it
                // above the screen Y of ZMax, the arrow moves down by that amount.
                if (ZS - texthigh * 1.2 < temp4)
                {
                    ZS = ZS + texthigh * 1.2;


                }

                var xp = this.GeometryInfo.XPtoXS(this.PhysicalX.Value.Value);
                // The arrow length is twice the wider label's width, signed by _dir, and points
                // right when _dir is 0.
                var textWidth = _labelForKh.ActualWidth > _labelForKv.ActualWidth ? _labelForKh.ActualWidth : _labelForKv.ActualWidth;

                var width = 2 * textWidth * (_dir == 0 ? 1 : _dir);

                // Clamps the arrow end to the section's left or right edge and shrinks textWidth
                // to half the new length, which also scales the Kv arrow. For example, xp 100,
                // textWidth 40 and _dir -1 give width -80; with temp1 50, width becomes -50 and
                // textWidth 25.
                if (xp + width <temp1)
                {
                    width = temp1 - xp;
                    textWidth = Math.Abs(width)/2;
                }
                else if(xp + width > temp2)
                {
                    width = temp2 - xp;
                    textWidth = Math.Abs(width) / 2;
                }

                (this.ShapeList[_indexOfLineHorizontal] as Line).X1 = xp;
                (this.ShapeList[_indexOfLineHorizontal] as Line).X2 = (this.ShapeList[_indexOfLineHorizontal] as Line).X1 + width;
                (this.ShapeList[_indexOfLineHorizontal] as Line).Y1 = ZS;
                (this.ShapeList[_indexOfLineHorizontal] as Line).Y2 = ZS;
                (this.ShapeList[_indexOfLineHorizontal] as Line).Fill = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
                (this.ShapeList[_indexOfLineHorizontal] as Line).StrokeThickness = 3;

                double temp5 = 0;
                // The arrowhead is a chevron 4 px back from X2 against _dir and 4 px above and
                // below, so it points along the arrow; with no direction, no arrowhead is drawn.
                // temp5 is the Kh label's X offset in label widths: +0.5 puts it right of the
                // wall, -1.5 puts it left for a leftward arrow.
                if (_dir != 0)
                {
                    (this.ShapeList[_indexOfArrowHorizontal] as Polyline).Points = new PointCollection(new[]
                    {
                        new Point((this.ShapeList[_indexOfLineHorizontal] as Line).X2-Math.Sign(_dir)*4,(this.ShapeList[_indexOfLineHorizontal] as Line).Y2-4), new Point((this.ShapeList[_indexOfLineHorizontal] as Line).X2,(this.ShapeList[_indexOfLineHorizontal] as Line).Y1), new Point((this.ShapeList[_indexOfLineHorizontal] as Line).X2-Math.Sign(_dir)*4,(this.ShapeList[_indexOfLineHorizontal] as Line).Y2+4)
                    });
                    (this.ShapeList[_indexOfArrowHorizontal] as Polyline).Fill = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
                    if (_dir > 0)
                    {
                        temp5 = 0.5;
                    }
                    else
                    {
                        temp5 = -1.5;
                    }
                    
                }
                else
                {
                    temp5 = 0.5;
                }
                // Puts the Kh label 1.2 label heights above the arrow.
                var h = ZS - _labelForKh.ActualHeight * 1.2;
                var w = xp + (temp5) * _labelForKh.ActualWidth;
                Canvas.SetTop(_labelForKh, h);
                Canvas.SetLeft(_labelForKh, w);
                // The horizontal arrow is always 2·textWidth long, and the vertical one is Kv/Kh
                // times that, so the arrows keep the Kv:Kh ratio. For example, Kh 0.2, Kv 0.1 and
                // textWidth 40 give 40 px. A positive Kv points down the screen.
                if ((double)_kv != 0) 
                {
                    (this.ShapeList[_indexOfLineVertical] as Line).X1 = (this.ShapeList[_indexOfLineVertical] as Line).X2 = (this.ShapeList[_indexOfLineHorizontal] as Line).X1;
                    (this.ShapeList[_indexOfLineVertical] as Line).Y1 = (this.ShapeList[_indexOfLineHorizontal] as Line).Y1;
                    (this.ShapeList[_indexOfLineVertical] as Line).Y2 = (this.ShapeList[_indexOfLineVertical] as Line).Y1 + (_kv * (2 * textWidth))/ _kh ;
                    (this.ShapeList[_indexOfLineVertical] as Line).Fill = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
                    (this.ShapeList[_indexOfLineVertical] as Line).StrokeThickness = 3;

                    (this.ShapeList[_indexOfArrowVertical] as Polyline).Points = new PointCollection(new[]
                    {
                        new Point((this.ShapeList[_indexOfLineVertical] as Line).X1-4,(this.ShapeList[_indexOfLineVertical] as Line).Y2-Math.Sign((double)_kv)*4), new Point((this.ShapeList[_indexOfLineVertical] as Line).X1,(this.ShapeList[_indexOfLineVertical] as Line).Y2), new Point((this.ShapeList[_indexOfLineVertical] as Line).X1+4,(this.ShapeList[_indexOfLineVertical] as Line).Y2-Math.Sign((double)_kv)*4)
                    });
                    (this.ShapeList[_indexOfArrowVertical] as Polyline).Fill = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));

                    // Centers the Kv label vertically on the vertical arrow.
                    var h2 = ((this.ShapeList[_indexOfLineVertical] as Line).Y1 + (this.ShapeList[_indexOfLineVertical] as Line).Y2) / 2 - _labelForKv.ActualHeight / 2;

                    Canvas.SetTop(_labelForKv, h2);
                }
                else
                {
                    // With Kv 0 the label, though not on the canvas, is still placed 1.5 Kh label
                    // heights below the Kh label's top.
                    var h2 = h + 1.5 * _labelForKh.ActualHeight;
                    Canvas.SetTop(_labelForKv, h2);
                }
                // Puts the Kv label on the side opposite the Kh label: 1.1 widths left of the wall
                // when temp5 is positive, 0.1 widths right otherwise.
                var w2 = xp + (temp5 > 0 ? -1.1 : 0.1) * _labelForKv.ActualWidth;
                
                Canvas.SetLeft(_labelForKv, w2);
            }
        }

        protected override void DoubleClick()
        {
            // Opens the wall's property dialog modally, casting the model object to Wall as the
            // constructor does.
            new WallPropertyView((Wall)this.ModelObject).ShowDialog();
        }

        /// <summary>
        /// Sets _dir to the sign of the first result's change from the first slice's initial
        /// top-line Z to the last slice's final top-line Z; for example, 12.0 - 8.5 gives +1. With
        /// no results or no slices, _dir keeps its previous value.
        /// </summary>
        private void GetDIR() 
        {
            var designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;

            var slicePropertyList = ServiceLocator.SlopeStabilityService.GetResults(_stage, designAssumption);

            if (slicePropertyList != null && slicePropertyList.Count > 0 && slicePropertyList[0].SlicePropertiesList.Count > 0)
            {
                _dir = slicePropertyList[0].SlicePropertiesList[0].Z_Initial_TL - slicePropertyList[0].SlicePropertiesList[slicePropertyList[0].SlicePropertiesList.Count - 1].Z_Final_TL;

                if (_dir != 0) { _dir = _dir / Math.Abs(_dir); return; }
                _dir = 0;
            }
        }
    }
}
