using ParatieAnalysis.Result;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// classe che gestisce il disegno della griglia del componente Result dei diagrammi dei risultati
    /// </summary>
    public class HorizontalResultGrid
    {

        /// <summary>
        /// Informazioni correnti sulla geometria
        /// </summary>
        private GeometryInfo GeometryInfo;

        /// <summary>
        /// Pannello che conterrà tutti i vari disegni
        /// </summary>
        private Canvas Canvas;

        /// <summary>
        /// Riferimento al DO su cui poggia il componente
        /// </summary>
        private ResultBaseHorizontalDO DrawingObject;

        /// <summary>
        /// Nome della griglia
        /// </summary>
        private string Name;

        /// <summary>
        /// Unità di misura della griglia
        /// </summary>
        private string Uom;

        /// <summary>
        /// Informazioni per un disegno significativo al di là della scala
        /// </summary>
        private ParatieHorizontalResultViewInfo ViewInfo;

        /// <summary>
        /// Controllo grafico per la visualizzazione dell'ellisse a destra del target
        /// </summary>
        private Ellipse CircleR;

        /// <summary>
        /// Controllo grafico per la visualizzazione dell'ellisse a sinistra del target
        /// </summary>
        private Ellipse CircleL;

        /// <summary>
        /// Controllo grafico per la visualizzazione della freccia della x che analizza con il mouse
        /// </summary>
        private System.Windows.Shapes.Line ReferenceAxisXLine;

        /// <summary>
        /// Controllo grafico per la visualizzazione della freccia della y che analizza con il mouse a destra
        /// </summary>
        private System.Windows.Shapes.Line ReferenceAxisYLineR;

        /// <summary>
        /// Controllo grafico per la visualizzazione della freccia della y che analizza con il mouse a sinistra
        /// </summary>
        private System.Windows.Shapes.Line ReferenceAxisYLineL;

        /// <summary>
        /// Controllo grafico per la visualizzazione della freccia della x che analizza con il mouse
        /// </summary>
        private System.Windows.Shapes.Polygon ArrowX;

        /// <summary>
        /// Controllo grafico per la visualizzazione della freccia della y che analizza con il mouse a destra
        /// </summary>
        private System.Windows.Shapes.Polygon ArrowYR;

        /// <summary>
        /// Controllo grafico per la visualizzazione della freccia della y che analizza con il mouse a sinistra
        /// </summary>
        private System.Windows.Shapes.Polygon ArrowYL;

        /// <summary>
        /// Controllo grafico per la visualizzazione label della x che analizza con il mouse
        /// </summary>
        private Label LabelX;

        /// <summary>
        /// Controllo grafico per la visualizzazione label della y che analizza con il mouse a destra
        /// </summary>
        private Label LabelYR;

        /// <summary>
        /// Controllo grafico per la visualizzazione label della y che analizza con il mouse a sinistra
        /// </summary>
        private Label LabelYL;

        /// <summary>
        /// Controllo grafico contenente il target derivante dall'analisi con il mouse
        /// </summary>
        private Canvas TargetCanvas;

        /// <summary>
        /// Controllo grafico per le info del risultato
        /// </summary>
        private Canvas ShowResultValues;

        /// <summary>
        /// Coppia di dati x, risultato calcolata in seguito al movimento del mouse dalla lista di top
        /// </summary>
        XValuePair nearestTopXValuePair;

        /// <summary>
        /// Coppia di dati x, risultato calcolata in seguito al movimento del mouse dalla lista di Bottom
        /// </summary>
        XValuePair nearestBottomXValuePair;

        /// <summary>
        /// Riferimento alla tooltip per il max a destra
        /// </summary>
        private ResultMinMaxToolTip MaxToolTipR;

        /// <summary>
        /// Riferimento alla tooltip per il min a destra
        /// </summary>
        private ResultMinMaxToolTip MinToolTipR;

        /// <summary>
        /// Riferimento alla tooltip per il max a sinistra
        /// </summary>
        private ResultMinMaxToolTip MaxToolTipL;

        /// <summary>
        /// Riferimento alla tooltip per il min a sinistra
        /// </summary>
        private ResultMinMaxToolTip MinToolTipL;

        /// <summary>
        /// Ellisse che identifica il max sulla figura a destra
        /// </summary>
        private System.Windows.Shapes.Ellipse MaxOnFigR;

        /// <summary>
        /// Ellisse che identifica il min sulla figura a destra
        /// </summary>
        private System.Windows.Shapes.Ellipse MinOnFigR;

        /// <summary>
        /// Ellisse che identifica il max sulla figura a sinistra
        /// </summary>
        private System.Windows.Shapes.Ellipse MaxOnFigL;

        /// <summary>
        /// Ellisse che identifica il min sulla figura a sinistra
        /// </summary>
        private System.Windows.Shapes.Ellipse MinOnFigL;

        /// <summary>
        /// Distanza dell'asse X dalla figura
        /// </summary>
        private double DistanceFromAxisS;

        /// <summary>
        /// Linea principale corrispondente all'asse X
        /// </summary>
        private System.Windows.Shapes.Line AxisX;
        /// <summary>
        /// Lista di segmenti ticks dell'asse X
        /// </summary>
        private List<System.Windows.Shapes.Line> AxisXSegmentList;

        /// <summary>
        /// Lista di linee orizzontali e verticali del grid
        /// </summary>
        private List<System.Windows.Shapes.Line> GridList;

        /// <summary>
        /// Testo corrispondente al valore più basso della X
        /// </summary>
        private TextBlock AxisXTextMin;

        /// <summary>
        /// Testo corrispondente al valore più alto della X
        /// </summary>
        private TextBlock AxisXTextMax;

        /// <summary>
        /// Testo corrispondente al valore 0 della X
        /// </summary>
        private TextBlock AxisXText0;

        /// <summary>
        /// Valore più basso della X
        /// </summary>
        private double MinX;

        /// <summary>
        /// Valore più alto della X
        /// </summary>
        private double MaxX;

        /// <summary>
        /// Valore più basso della Z
        /// </summary>
        private double MinZ;

        /// <summary>
        /// Valore più alto della Z
        /// </summary>
        private double MaxZ;

        /// <summary>
        /// Dimensione di un segmento dell'asse X
        /// </summary>
        private double SegmentStepX;

        /// <summary>
        /// Fattore di conversione 
        /// </summary>
        private double _conversionFactor;
        
        private GraphicOptions _currentGraphicOptions;
        /// <summary>
        /// indica se il grafico è in edit
        /// </summary>
        private bool _isEdit;

        /// <summary>
        /// asse delle quote 
        /// </summary>
        public ResultAxisZ ResultAxisZ { get; set; }

        private bool invertResults = true;

        /// <summary>
        /// constrttore dei controlli che andranno a rappresentare le figure dei grafici
        /// </summary>
        /// <param name="geometryInfo"></param>
        /// <param name="viewInfo"></param>
        /// <param name="canvas"></param>
        /// <param name="drawingObject"></param>
        /// <param name="name"></param>
        /// <param name="uom"></param>
        /// <param name="isEnvelope"></param>
        public HorizontalResultGrid(GeometryInfo geometryInfo, ParatieHorizontalResultViewInfo viewInfo, Canvas canvas, ResultBaseHorizontalDO drawingObject, string name, string uom, string extraTitle, bool isEnvelope,GraphicOptions graphicOptions, bool invertResults, bool isEdit)
        {
            this.GeometryInfo = geometryInfo;
            this.ViewInfo = viewInfo;
            this.Canvas = canvas;
            this.DrawingObject = drawingObject;
            this.Name = name;
            this.Uom = uom;
            this._currentGraphicOptions = graphicOptions;
            _isEdit = isEdit;  
            this.invertResults = invertResults;
            // This is the factor that converts meters into the current display unit. It only
            // scales SegmentStepX.
            this._conversionFactor = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;
            this.ResultAxisZ = new ResultAxisZ(geometryInfo, canvas, drawingObject, Name, Uom, extraTitle, isEnvelope, graphicOptions, invertResults);

            DistanceFromAxisS = 12.0;
            // The tooltips exist only when min/max drawing is on or the chart is in edit mode.
            // Every later access to them is guarded by the same condition.
            if (graphicOptions.DrawGraphMinMax || isEdit)
            {
                
                MaxToolTipR = new ResultMinMaxToolTip();
                MinToolTipR = new ResultMinMaxToolTip();

                
                MaxToolTipL = new ResultMinMaxToolTip();
                MinToolTipL = new ResultMinMaxToolTip();

            }
            //nel caso di grafici di mesh result si andrà semplicemente a prendere i valori minimi e massimi della X totali
            MinX = this.ResultAxisZ.MinX;
            // Both X bounds come from the Z axis helper, so the grid and the axis labels share one
            // horizontal range.
            MaxX = this.ResultAxisZ.MaxX;
            
            // The results range is widened outward to whole units. For example, a range
            // of -2.3..4.1 gives -3..5.
            MinZ = Math.Floor(drawingObject.MinMaxValues.Min);
            MaxZ = Math.Ceiling(drawingObject.MinMaxValues.Max);
            
            // The tick step is one meter expressed in the current unit of measure.
            this.SegmentStepX = 1.0 * this._conversionFactor;

            if(graphicOptions.DrawGraphAxisZ || isEdit)
            {

                AxisX = new System.Windows.Shapes.Line();
                AxisX.Stroke = Brushes.Black;
                AxisX.StrokeThickness = 1;
                Canvas.Children.Add(AxisX);

                AxisXSegmentList = new List<System.Windows.Shapes.Line>();
            }

            // The horizontal grid lines are allocated first, one per Z-axis segment. The vertical
            // lines are appended afterwards, but DrawGridList fills the list in the opposite
            // order: vertical lines first, then horizontal. Each draw method ignores indices past
            // Count, so any surplus line just keeps its default coordinates.
            if (graphicOptions.DrawGraphGrid || isEdit)
            {
                GridList = new List<System.Windows.Shapes.Line>();
                for (int i = 0; i < ResultAxisZ.numberOfSegment; i++)
                {
                    var horizontalLine = new System.Windows.Shapes.Line();
                    horizontalLine.Stroke = new SolidColorBrush(Color.FromArgb(200,200,200,200));
                    horizontalLine.StrokeThickness = 1;
                    horizontalLine.IsHitTestVisible = false;
                    GridList.Add(horizontalLine);
                    Canvas.Children.Add(horizontalLine);
                }
                
            }

            //ciclo per i segmenti delle X
            //opzioni dell'asse delle xx
            for (int i = 0; i <= Math.Abs(MaxX - MinX) / SegmentStepX + 1; i++)
            {

                if(graphicOptions.DrawGraphAxisZ || isEdit)
                {
                    var segment = new System.Windows.Shapes.Line();
                    segment.Stroke = Brushes.Black;
                    segment.StrokeThickness = 1;
                    AxisXSegmentList.Add(segment);
                    Canvas.Children.Add(segment);
                }
                
                if (graphicOptions.DrawGraphGrid || isEdit)
                {
                    var verticalLine = new System.Windows.Shapes.Line();
                    verticalLine.Stroke = new SolidColorBrush(Color.FromArgb(200, 200, 200, 200));
                    verticalLine.StrokeThickness = 1;
                    verticalLine.IsHitTestVisible = false;
                    GridList.Add(verticalLine);
                    Canvas.Children.Add(verticalLine);
                }
            }
            

            if(graphicOptions.DrawGraphAxisZ || isEdit)
            {
                //textblock per i valori X
                AxisXTextMin = new TextBlock();
                AxisXTextMax = new TextBlock();
                AxisXText0 = new TextBlock();

                FontManager.ApplyFontForResultsGrid(AxisXTextMin);
                FontManager.ApplyFontForResultsGrid(AxisXTextMax);
                FontManager.ApplyFontForResultsGrid(AxisXText0);

                AxisXTextMin.Text = NumericUtils.PrintFormat(MinX);
                AxisXTextMax.Text = NumericUtils.PrintFormat(MaxX);
                AxisXText0.Text = "0";

                AxisXTextMin.TextAlignment = TextAlignment.Right;
                AxisXTextMax.TextAlignment = TextAlignment.Right;
                AxisXText0.TextAlignment = TextAlignment.Right;

                AxisXTextMin.MinWidth = 30;
                AxisXTextMax.MinWidth = 30;
                AxisXText0.MinWidth = 30;
            }
        
            //ellisse somma del diagrammma destro            
            MaxOnFigR = new System.Windows.Shapes.Ellipse();
            MaxOnFigR.Width = 8;
            MaxOnFigR.Height = 8;
            MaxOnFigR.Stroke = Brushes.DarkGray;
            MaxOnFigR.StrokeThickness = 1;
            MaxOnFigR.Fill = new SolidColorBrush(Color.FromArgb(128,255,0,0));
            // In edit mode, when min/max drawing is off, the marker shows its tooltip only while
            // hovered. Otherwise the tooltip stays permanently visible.
            if (graphicOptions.DrawGraphMinMax || isEdit)
            {
                if (isEdit && !graphicOptions.DrawGraphMinMax)
                {
                    MaxOnFigR.MouseEnter += MouseEnterMaxR;
                    MaxOnFigR.MouseLeave += MouseLeaveMaxR;
                }
                else
                {
                    MaxOnFigR.Visibility = Visibility.Visible;
                }
            }
                

            //ellisse sottrazione del diagramma destro 
            MinOnFigR = new System.Windows.Shapes.Ellipse();
            MinOnFigR.Width = 8;
            MinOnFigR.Height = 8;
            MinOnFigR.Stroke = Brushes.DarkGray;
            MinOnFigR.StrokeThickness = 1;
            MinOnFigR.Fill = new SolidColorBrush(Color.FromArgb(128,255, 0, 0));

            if (graphicOptions.DrawGraphMinMax || isEdit)
            {
                if (isEdit && !graphicOptions.DrawGraphMinMax)
                {
                    MinOnFigR.MouseEnter += MouseEnterMinR;
                    MinOnFigR.MouseLeave += MouseLeaveMinR;
                }
                else
                {
                    MinOnFigR.Visibility = Visibility.Visible;
                }
            }
                


            //ellisse somma del diagrammma sinistro            
            MaxOnFigL = new System.Windows.Shapes.Ellipse();
            MaxOnFigL.Width = 8;
            MaxOnFigL.Height = 8;
            MaxOnFigL.Stroke = Brushes.DarkGray;
            MaxOnFigL.StrokeThickness = 1;
            MaxOnFigL.Fill = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0));
            if (graphicOptions.DrawGraphMinMax || isEdit)
            {
                if (isEdit && !graphicOptions.DrawGraphMinMax)
                {
                    MaxOnFigL.MouseEnter += MouseEnterMaxL;
                    MaxOnFigL.MouseLeave += MouseLeaveMaxL;
                }
                else
                {
                    MaxOnFigL.Visibility = Visibility.Visible;
                }
            }

            //ellisse sottrazione del diagramma sinistro
            MinOnFigL = new System.Windows.Shapes.Ellipse();
            MinOnFigL.Width = 8;
            MinOnFigL.Height = 8;
            MinOnFigL.Stroke = Brushes.DarkGray;
            MinOnFigL.StrokeThickness = 1;
            MinOnFigL.Fill = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0));
            if (graphicOptions.DrawGraphMinMax || isEdit)
            {
                if (isEdit && !graphicOptions.DrawGraphMinMax)
                {
                    MinOnFigL.MouseEnter += MouseEnterMinL;
                    MinOnFigL.MouseLeave += MouseLeaveMinL;
                }
                else
                {
                    MinOnFigL.Visibility = Visibility.Visible;
                }
            }

            if(graphicOptions.DrawGraphAxisZ || isEdit)
            {
                Canvas.Children.Add(AxisXTextMin);
                Canvas.Children.Add(AxisXTextMax);
                // The "0" label is added only when the rounded range spans zero.
                if (MaxZ >= 0 && MinZ <= 0)
                {
                    Canvas.Children.Add(AxisXText0);
                }
            }
                

            // The pointer-sensitive layer and the crosshair exist only in interactive edit mode.
            // Recalculate checks the same two conditions before touching them.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                if(isEdit)
                {
                    ShowResultValues = new Canvas();
                    // A fully transparent background, rather than null, makes the empty canvas
                    // receive mouse events over its whole area.
                    ShowResultValues.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                    ShowResultValues.MouseMove += MouseMove;
                    ShowResultValues.MouseDown += MouseDown;
                    Canvas.Children.Add(ShowResultValues);
                    this.CreateTarget();
                    Canvas.Children.Add(this.TargetCanvas);
                }
            }

            // The right-hand markers are tied to the bottom list and the left-hand markers to the
            // top list. DrawMaxMinOnFig uses the same pairing.
            if (this.DrawingObject.ResultListBottom != null)
            {
                //aggiungo le ellisse e le tooltip all'aria di disegno
                Canvas.Children.Add(MaxOnFigR);
                Canvas.Children.Add(MinOnFigR);

                if (graphicOptions.DrawGraphMinMax || isEdit)
                {
                    Canvas.Children.Add(MaxToolTipR);
                    Canvas.Children.Add(MinToolTipR);
                }

                
            }

            if (this.DrawingObject.ResultListTop != null)
            {                
                //aggiungo le ellisse e le tooltip all'aria di disegno
                Canvas.Children.Add(MaxOnFigL);
                Canvas.Children.Add(MinOnFigL);
                if (graphicOptions.DrawGraphMinMax || isEdit)
                {
                    Canvas.Children.Add(MaxToolTipL);
                    Canvas.Children.Add(MinToolTipL);
                }
            }
            // This performs the first layout pass. Every shape created above has no position until
            // it runs.
            this.Recalculate();
        }



        /// <summary>
        /// disegnatore
        /// </summary>
        public void Recalculate()
        {
            // The Z axis is recalculated first. GridList relies on its SegmentStepZ.
            this.ResultAxisZ.Recalculate();

            if (_currentGraphicOptions.DrawGraphAxisZ || _isEdit)
            {
                DrawAxisX();
                DrawAxisXSegmentList();
            }
            

            if (_currentGraphicOptions.DrawGraphGrid || _isEdit)
                DrawGridList();
            if (_currentGraphicOptions.DrawGraphAxisZ || _isEdit)
                DrawAxisXText();
            // Markers are always repositioned, even when they are not shown.
            DrawMaxMinOnFig();

            if(!_currentGraphicOptions.IsGraphAPrintableVersion && _isEdit)
            {
                DrawSensitiveArea();
                RecalculateTarget();
            }            
        }
        /// <summary>
        /// Distruttore
        /// </summary>
        public void Destroy()
        {
            ResultAxisZ.Destroy();
        }
        /// <summary>
        /// Asse X principale
        /// </summary>
        private void DrawAxisX()
        {
            //1. prendo il valore massimo dei risultati
            var maxValue = invertResults ? -DrawingObject.MinMaxValues.Min : DrawingObject.MinMaxValues.Max;


            //3. Disegno l'asse X
            AxisX.X1 = GeometryInfo.XPtoXS(MinX);
            AxisX.Y1 = GeometryInfo.ZPtoYS(DrawingObject.ViewInfo.DeltaZ + DrawingObject.GetZPOnView(maxValue)) - DistanceFromAxisS;
            AxisX.X2 = GeometryInfo.XPtoXS(MaxX);
            AxisX.Y2 = AxisX.Y1;

        }
        /// <summary>
        ///Segmenti dell'asse X
        /// </summary>
        private void DrawAxisXSegmentList()
        {
            //nel caso in cui i valori della x non comprendano lo 0
            //i segmenti dell'asse partono dal valore medio
            var startingPoint = 0.0;
            // When the X range does not include 0, the ticks are laid out from the floored
            // midpoint instead. The first loop walks rightward up to MaxX inclusive. The second
            // starts one step left of the start point, so the start tick is not drawn twice.
            if (MaxX < startingPoint || MinX > startingPoint)
                startingPoint = Math.Floor(MinX + (MaxX - MinX) / 2);
            int j = 0;
            for (var x = startingPoint; x <= MaxX; x += SegmentStepX)
            {
                DrawAxisXSegment(x, j);
                j++;
            }

            for (var x = startingPoint - SegmentStepX; x >= MinX; x -= SegmentStepX)
            {
                DrawAxisXSegment(x, j);
                j++;
            }
        }
        /// <summary>
        /// Singolo segmento dell'asse X unitario dell'asse Z
        /// </summary>
        private void DrawAxisXSegment(double x, int i)
        {
            var maxValue = invertResults ? -DrawingObject.MinMaxValues.Min : DrawingObject.MinMaxValues.Max;
            //1. Cambio l'altezza dei segmenti nel caso in cui segmenti rappresentanti i valori più elevati (massimo e minimo)
            var segmentY = 0.0;
            // Longer 10-pixel ticks mark 0 and the exact bounds. The comparison is an exact float
            // match, so bounds that fall off the step grid get no long tick.
            if (x == 0 || x == MinX || x == MaxX)
                segmentY = 10;
            else
                segmentY = 4;

            // Ticks beyond the pre-allocated count are silently dropped.
            if (i < AxisXSegmentList.Count)
            {
                AxisXSegmentList[i].X1 = GeometryInfo.XPtoXS(x);
                AxisXSegmentList[i].X2 = AxisXSegmentList[i].X1;
                AxisXSegmentList[i].Y1 = GeometryInfo.ZPtoYS(DrawingObject.ViewInfo.DeltaZ + DrawingObject.GetZPOnView(maxValue)) - DistanceFromAxisS;
                AxisXSegmentList[i].Y2 = AxisXSegmentList[i].Y1 + segmentY;
            }
        }
        /// <summary>
        /// Disegna l'area per reagire all'informazione sugli spostamenti
        /// </summary>
        private void DrawSensitiveArea()
        {
            // The sensitive area spans the full value range on screen, so the pointer is tracked
            // anywhere over the diagram.
            var conversion = invertResults ? -1 : 1;
            double maxValueTOP = DrawingObject.GetZPOnView(conversion * DrawingObject.MinMaxValues.Min);
            double minValueBOTTOM = DrawingObject.GetZPOnView(conversion * DrawingObject.MinMaxValues.Max);
            double CalculatedMinvalue;
            // With inverted results the top edge uses the absolute value of the mapped minimum.
            // Otherwise it uses the mapped maximum.
            CalculatedMinvalue = invertResults ? Math.Abs(maxValueTOP) : minValueBOTTOM;

            //1. il gruppo di risultati deve avere le stesse proporzioni dell'area di disegno
            ShowResultValues.Width =  GeometryInfo.XPtoXS(MaxX) - GeometryInfo.XPtoXS(MinX);
            ShowResultValues.Height = Math.Abs(GeometryInfo.ZPtoYS(minValueBOTTOM) - GeometryInfo.ZPtoYS(maxValueTOP));

            //2. le posizioni dovranno essere le stesse dell'area di disegno            
            Canvas.SetLeft(ShowResultValues, GeometryInfo.XPtoXS(MinX));
            Canvas.SetTop(ShowResultValues, GeometryInfo.ZPtoYS((CalculatedMinvalue + ViewInfo.DeltaZ)));            
        }
        /// <summary>
        /// Disegna il grid
        /// </summary>
        private void DrawGridList()
        {
            //2. disegno le linee verticali
            //nel caso in cui i valori della x non comprendano lo 0
            //le linee partono dal valore medio
            var listIndex = 0;
            var startingPoint = 0.0;
            if (MaxX < startingPoint || MinX > startingPoint)
                startingPoint = Math.Floor(MinX + (MaxX - MinX) / 2);
            // Unlike the axis ticks, this loop excludes MaxX. The second loop starts at the start
            // point itself, so the vertical line at the start point is assigned twice, using
            // consecutive slots.
            for (var x = startingPoint; x < MaxX; x += SegmentStepX)
            {
                DrawGridVerticalLine(x, listIndex);
                listIndex++;
            }
            for (var x = startingPoint; x >= MinX; x -= SegmentStepX)
            {
                DrawGridVerticalLine(x, listIndex);
                listIndex++;
            }
            //3. disegno le linee orizzontali
            var minZ = DrawingObject.MinMaxValues.Min;
            var maxZ = DrawingObject.MinMaxValues.Max;

            // Horizontal lines are placed from the unrounded minimum in SegmentStepZ steps, so
            // they may not line up with the rounded MinZ/MaxZ used for allocation.
            for (double z = minZ; z <= maxZ; z = z +  this.ResultAxisZ.SegmentStepZ)
            {
                DrawGridHorizontalLine(z, listIndex);
                listIndex++;
            }
        }
        /// <summary>
        /// Disegna le linee verticali del grigliato
        /// </summary>
        /// <param name="x"></param>
        /// <param name="i"></param>
        private void DrawGridVerticalLine(double x, int i)
        {
            var conversion = invertResults ? -1 : 1;
            if (i < GridList.Count)
            {
                GridList[i].X1 = GeometryInfo.XPtoXS(x);
                GridList[i].X2 = GridList[i].X1;
                GridList[i].Y1 = GeometryInfo.ZPtoYS(DrawingObject.ViewInfo.DeltaZ + DrawingObject.GetZPOnView(DrawingObject.MinMaxValues.Min * conversion));
                GridList[i].Y2 = GeometryInfo.ZPtoYS(DrawingObject.ViewInfo.DeltaZ + DrawingObject.GetZPOnView(DrawingObject.MinMaxValues.Max * conversion));
            }
        }
        /// <summary>
        /// Disegna le linee orizzontali del grigliato
        /// </summary>
        /// <param name="z"></param>
        /// <param name="i"></param>
        private void DrawGridHorizontalLine(double z, int i)
        {
            var conversion = invertResults ? -1 : 1;
            if (i < GridList.Count)
            {
                GridList[i].X1 = GeometryInfo.XPtoXS(MinX);
                GridList[i].X2 = GeometryInfo.XPtoXS(MaxX);
                GridList[i].Y1 = GeometryInfo.ZPtoYS(DrawingObject.ViewInfo.DeltaZ + DrawingObject.GetZPOnView(z * conversion));
                GridList[i].Y2 = GridList[i].Y1;
            }
        }

        /// <summary>
        /// Disegna il testo dei valori di X
        /// </summary>
        private void DrawAxisXText()
        {
            //1. calcolo la posizione
            if (AxisXTextMin.ActualWidth == 0)
            {
                AxisXTextMin.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                var axisxTextminsize = new Rect(AxisXTextMin.DesiredSize);
                AxisXTextMin.Arrange(axisxTextminsize);
            }
            if (AxisXTextMax.ActualWidth == 0)
            {
                AxisXTextMax.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                var axisxTextmaxsize = new Rect(AxisXTextMax.DesiredSize);
                AxisXTextMax.Arrange(axisxTextmaxsize);
            }
            if (AxisXText0.ActualWidth == 0)
            {
                AxisXText0.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                var axisxText0size = new Rect(AxisXText0.DesiredSize);
                AxisXText0.Arrange(axisxText0size);
            }
            
            Canvas.SetLeft(AxisXTextMin, GeometryInfo.XPtoXS(MinX) - AxisXTextMin.ActualWidth);
            Canvas.SetLeft(AxisXTextMax, GeometryInfo.XPtoXS(MaxX) - AxisXTextMax.ActualWidth);
            // The "0" label is offset by the max label's width, matching the original inline
            // comment.
            Canvas.SetLeft(AxisXText0, GeometryInfo.XPtoXS(0.0) - AxisXTextMax.ActualWidth); //this is not a mistake we need the same width

            //2. calcolo il corrispettivo top nel canvas
            var maxValue = invertResults ? -DrawingObject.MinMaxValues.Min : DrawingObject.MinMaxValues.Max;

            // All three labels sit 24 pixels above the top of the diagram, higher than the axis
            // line's 12-pixel offset.
            Canvas.SetTop(AxisXTextMin, GeometryInfo.ZPtoYS(DrawingObject.ViewInfo.DeltaZ + DrawingObject.GetZPOnView(maxValue)) - 24);
            Canvas.SetTop(AxisXTextMax, GeometryInfo.ZPtoYS(DrawingObject.ViewInfo.DeltaZ + DrawingObject.GetZPOnView(maxValue)) - 24);
            Canvas.SetTop(AxisXText0, GeometryInfo.ZPtoYS(DrawingObject.ViewInfo.DeltaZ + DrawingObject.GetZPOnView(maxValue)) - 24);
        }
        /// <summary>
        /// Disegna il minimo e massimo dell'area di disegno
        /// </summary>
        private void DrawMaxMinOnFig()
        {
            //1. le ellissi
            double left; //la coordinata della Left in pixel

            double top; // la coordinata della top calcolata come posizione corrispondente alla z
            double min, max;
            var conversion = invertResults ? -1 : 1;

            // In hover-only mode, any tooltip left visible is hidden on every redraw until the
            // pointer re-enters its marker.
            if (_isEdit && !_currentGraphicOptions.DrawGraphMinMax)
            {
                MaxToolTipR.Visibility = MinToolTipR.Visibility = MaxToolTipL.Visibility = MinToolTipL.Visibility = Visibility.Hidden;
            }

            if (this.DrawingObject.ResultListTop != null)
            {
                min = this.DrawingObject.MinMaxValuesOnList(this.DrawingObject.ResultListTop).Min;
                max = this.DrawingObject.MinMaxValuesOnList(this.DrawingObject.ResultListTop).Max;

                if (_currentGraphicOptions.DrawGraphMinMax || _isEdit)
                {
                    MaxToolTipL.Type = ResultsDiagramRes.LabelMax;
                    MinToolTipL.Type = ResultsDiagramRes.LabelMin;
                    MinToolTipL.Z = GetXByValue(this.DrawingObject.ResultListTop, min);
                    MinToolTipL.Value = min;
                    MaxToolTipL.Z = GetXByValue(this.DrawingObject.ResultListTop, max);
                    MaxToolTipL.Value = max;
                }

                left = GeometryInfo.XPtoXS(GetXByValue(this.DrawingObject.ResultListTop, min));
                // The marker's vertical position uses the signed, possibly inverted value. Its
                // horizontal position is the X where that value occurs in the list, and the
                // tooltip is offset 10 pixels down and to the right of the marker.
                top = GeometryInfo.ZPtoYS(this.DrawingObject.GetZPOnView((min * conversion)) + ViewInfo.DeltaZ);

                Canvas.SetLeft(MinOnFigL, left - MinOnFigL.Width / 2);
                Canvas.SetTop(MinOnFigL, top - MinOnFigL.Height / 2);
                if (_currentGraphicOptions.DrawGraphMinMax || _isEdit)
                {
                    Canvas.SetLeft(MinToolTipL, Canvas.GetLeft(MinOnFigL) + 10);
                    Canvas.SetTop(MinToolTipL, Canvas.GetTop(MinOnFigL) + 10);
                }
                    

                left = GeometryInfo.XPtoXS(GetXByValue(this.DrawingObject.ResultListTop, max));
                top = GeometryInfo.ZPtoYS(this.DrawingObject.GetZPOnView((max * conversion)) + ViewInfo.DeltaZ);

                Canvas.SetLeft(MaxOnFigL, left - MaxOnFigL.Width / 2);
                Canvas.SetTop(MaxOnFigL, top - MaxOnFigL.Height / 2);

                if (_currentGraphicOptions.DrawGraphMinMax || _isEdit)
                {
                    Canvas.SetLeft(MaxToolTipL, Canvas.GetLeft(MaxOnFigL) + 10);
                    Canvas.SetTop(MaxToolTipL, Canvas.GetTop(MaxOnFigL) + 10);
                }
                    
            }

            if (this.DrawingObject.ResultListBottom != null)
            {
                min = DrawingObject.MinMaxValuesOnList(DrawingObject.ResultListBottom).Min;
                max = DrawingObject.MinMaxValuesOnList(DrawingObject.ResultListBottom).Max;

                if (_currentGraphicOptions.DrawGraphMinMax || _isEdit)
                {
                    MaxToolTipR.Type = ResultsDiagramRes.LabelMax;
                    MinToolTipR.Type = ResultsDiagramRes.LabelMin;
                    MinToolTipR.Value = min;
                    MinToolTipR.Z = GetXByValue(this.DrawingObject.ResultListBottom, min);
                    MaxToolTipR.Value = max;
                    MaxToolTipR.Z = GetXByValue(this.DrawingObject.ResultListBottom, max);
                }
                    

                left = GeometryInfo.XPtoXS(GetXByValue(this.DrawingObject.ResultListBottom, min));
                top = GeometryInfo.ZPtoYS(this.DrawingObject.GetZPOnView(min * conversion) + ViewInfo.DeltaZ);

                Canvas.SetLeft(MinOnFigR, left - MinOnFigR.Width / 2);
                Canvas.SetTop(MinOnFigR, top - MinOnFigR.Height / 2);

                if (_currentGraphicOptions.DrawGraphMinMax || _isEdit)
                {
                    Canvas.SetLeft(MinToolTipR, Canvas.GetLeft(MinOnFigR) + 10);
                    Canvas.SetTop(MinToolTipR, Canvas.GetTop(MinOnFigR) + 10);
                }
                    

                left = GeometryInfo.XPtoXS(GetXByValue(this.DrawingObject.ResultListBottom, max));
                top = GeometryInfo.ZPtoYS(this.DrawingObject.GetZPOnView(max * conversion) + ViewInfo.DeltaZ);

                Canvas.SetLeft(MaxOnFigR, left - MaxOnFigR.Width / 2);
                Canvas.SetTop(MaxOnFigR, top - MaxOnFigR.Height / 2);

                if (_currentGraphicOptions.DrawGraphMinMax || _isEdit)
                {
                    Canvas.SetLeft(MaxToolTipR, Canvas.GetLeft(MaxOnFigR) + 10);
                    Canvas.SetTop(MaxToolTipR, Canvas.GetTop(MaxOnFigR) + 10);
                }
                    

            }




        }

        /// <summary>
        /// prendi il valore z per il valore massimo o minimo sulle liste risultanti
        /// </summary>
        /// <param name="list"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private double GetXByValue(List<XValuePair> list, double value)
        {
            if (list.Count > 0)
            {
                // The fallback is the X of the last sample, returned when no sample in the scanned
                // range equals the value.
                var Zvalue = list[list.Count - 1].X;
                //questa condizione serve a evitare che il disegno di un diagramma di forme abbia come partenza e arrivo 0 in z
                int startIndex = list.Count - 1;
                // This skips the leading run of zero values, so a shape diagram that starts at 0
                // is not located at its first point. The scan starts one sample before the first
                // nonzero value. If every checked value is zero, startIndex stays at Count-1 and
                // the search loop below runs no iterations.
                for (int i = 0; i < list.Count - 2; i++)
                {
                    if (list[i].Value != 0)
                    {
                        startIndex = i - 1;
                        break;
                    }
                }

                if (startIndex >= 0)
                {
                    for (var i = startIndex; i < list.Count - 1; i++)
                    {
                        // This uses exact floating-point equality, so the value must come from the
                        // same list, as MinMaxValuesOnList's min and max do.
                        if (list[i].Value == value)
                        {
                            Zvalue = list[i].X;
                            break;
                        }
                    }
                }
                else if (startIndex == -1)
                {
                    startIndex = startIndex + 1;
                    for (var i = startIndex; i < list.Count - 1; i++)
                    {
                        if (list[i].Value == value)
                        {
                            Zvalue = list[i].X;
                            break;
                        }
                    }
                }
                return Zvalue;
            }

            // An empty list places the marker at X = 0.
            return 0;

        }

        protected void MouseEnterMaxR(object sender, MouseEventArgs e)
        {
            MaxToolTipR.Visibility = Visibility.Visible;
        }
        protected void MouseLeaveMaxR(object sender, MouseEventArgs e)
        {
            MaxToolTipR.Visibility = Visibility.Hidden;
        }
        protected void MouseEnterMinR(object sender, MouseEventArgs e)
        {
            MinToolTipR.Visibility = Visibility.Visible;
        }
        protected void MouseLeaveMinR(object sender, MouseEventArgs e)
        {
            MinToolTipR.Visibility = Visibility.Hidden;
        }
        protected void MouseEnterMaxL(object sender, MouseEventArgs e)
        {
            MaxToolTipL.Visibility = Visibility.Visible;
        }
        protected void MouseLeaveMaxL(object sender, MouseEventArgs e)
        {
            MaxToolTipL.Visibility = Visibility.Hidden;
        }
        protected void MouseEnterMinL(object sender, MouseEventArgs e)
        {
            MinToolTipL.Visibility = Visibility.Visible;
        }
        protected void MouseLeaveMinL(object sender, MouseEventArgs e)
        {
            MinToolTipL.Visibility = Visibility.Hidden;
        }

        protected void MouseMove(object sender, MouseEventArgs e)
        {
            //recupero le coordinate del puntatore rispetto all'area di disegno
            Point MousePositionS = Mouse.GetPosition(Canvas);
            // The pointer is converted back to model coordinates. Only the abscissa is used, to
            // pick the nearest samples.
            double x = GeometryInfo.XStoXP(MousePositionS.X); // ascissa presa on MOUSE_MOVE.
            double p = GeometryInfo.YStoZP(MousePositionS.Y); // ordinata presa on MOUSE_MOVE.

            this.nearestTopXValuePair = this.GetNearestXPairFromTopResults(x);
            this.nearestBottomXValuePair = this.GetNearestXPairFromBottomResults(x);
            this.RecalculateTarget();
        }

        protected void MouseDown(object sender, MouseButtonEventArgs e)
        {

        }
        /// <summary>
        /// Ricalcola e sposta la figura relativa all'info di spostamento in base al mouse
        /// </summary>
        public void MoveReferenceAxis()
        {
            // The bottom list drives the left-hand crosshair parts. If both lists are present, the
            // top block runs second and overwrites the shared ArrowX and LabelX positions.
            if (this.nearestBottomXValuePair != null)
            {
                var conversion = invertResults ? -1 : 1;
                var maxValue = invertResults ? -DrawingObject.MinMaxValues.Min : DrawingObject.MinMaxValues.Max;
                // The reference point p1 sits at the diagram's left X and its top value. The
                // crosshair lines run from just outside it, by DistanceFromAxisS, to the
                // interpolated point p2.
                PointXZ p1 = new PointXZ(DrawingObject.MinMaxX.Min, ViewInfo.DeltaZ + DrawingObject.GetZPOnView(0) + ViewInfo.ValueToZFactor * maxValue);
                PointXZ p2 = new PointXZ(this.nearestBottomXValuePair.X, ViewInfo.DeltaZ + DrawingObject.GetZPOnView(0) + ViewInfo.ValueToZFactor * this.nearestBottomXValuePair.Value * conversion);

                Point pS = GeometryInfo.PointXZPtoPointS(p1);
                Point p1S = GeometryInfo.PointXZPtoPointS(p2);

                this.ReferenceAxisYLineL.X1 = pS.X - DistanceFromAxisS;
                this.ReferenceAxisYLineL.X2 = p1S.X;
                this.ReferenceAxisYLineL.Y1 = p1S.Y;
                this.ReferenceAxisYLineL.Y2 = p1S.Y;
                this.ReferenceAxisXLine.Y1 = pS.Y - DistanceFromAxisS;
                this.ReferenceAxisXLine.Y2 = p1S.Y;
                this.ReferenceAxisXLine.X1 = p1S.X;
                this.ReferenceAxisXLine.X2 = p1S.X;
                this.LabelYL.Content = NumericUtils.PrintFormat(this.nearestBottomXValuePair.Value);
                this.LabelX.Content = NumericUtils.PrintFormat(this.nearestBottomXValuePair.X);
                //spostamento
                Canvas.SetTop(CircleL, p1S.Y - CircleR.Height / 2);
                Canvas.SetLeft(this.CircleL, p1S.X - this.CircleR.Width / 2);

                Canvas.SetTop(this.ArrowX, p1S.Y);
                Canvas.SetLeft(this.ArrowX, pS.X - DistanceFromAxisS);

                Canvas.SetLeft(this.ArrowYL, p1S.X);
                Canvas.SetTop(this.ArrowYL, pS.Y - DistanceFromAxisS);
                Canvas.SetTop(this.LabelYL, p1S.Y + this.LabelX.ActualWidth / 2);
                Canvas.SetLeft(this.LabelYL, pS.X - 2.5 * DistanceFromAxisS);

                Canvas.SetLeft(this.LabelX, p1S.X - this.LabelYR.ActualWidth / 2);
                Canvas.SetTop(this.LabelX, pS.Y - 2.5 * DistanceFromAxisS);

            }
            if (this.nearestTopXValuePair != null)
            {
                var conversion = invertResults ? -1 : 1;
                var maxValue = invertResults ? -DrawingObject.MinMaxValues.Min : DrawingObject.MinMaxValues.Max;
                PointXZ p1 = new PointXZ(DrawingObject.MinMaxX.Min, ViewInfo.DeltaZ + DrawingObject.GetZPOnView(0) + ViewInfo.ValueToZFactor * maxValue);
                PointXZ p2 = new PointXZ(this.nearestTopXValuePair.X, ViewInfo.DeltaZ + DrawingObject.GetZPOnView(0) + ViewInfo.ValueToZFactor * this.nearestTopXValuePair.Value * conversion);

                Point pS = GeometryInfo.PointXZPtoPointS(p1);
                Point p1S = GeometryInfo.PointXZPtoPointS(p2);

                this.ReferenceAxisXLine.X1 = pS.X - DistanceFromAxisS;
                this.ReferenceAxisXLine.X2 = p1S.X;
                this.ReferenceAxisXLine.Y1 = p1S.Y;
                this.ReferenceAxisXLine.Y2 = p1S.Y;
                this.ReferenceAxisYLineR.Y1 = pS.Y - DistanceFromAxisS;
                this.ReferenceAxisYLineR.Y2 = p1S.Y;
                this.ReferenceAxisYLineR.X1 = p1S.X;
                this.ReferenceAxisYLineR.X2 = p1S.X;

                this.LabelYR.Content = NumericUtils.PrintFormat(this.nearestTopXValuePair.Value);
                this.LabelX.Content = NumericUtils.PrintFormat(this.nearestTopXValuePair.X);
                //spostamento
                Canvas.SetTop(CircleR, p1S.Y - CircleR.Height / 2);
                Canvas.SetLeft(this.CircleR, p1S.X - this.CircleR.Width / 2);

                Canvas.SetTop(this.ArrowX, p1S.Y);
                Canvas.SetLeft(this.ArrowX, pS.X - DistanceFromAxisS);

                Canvas.SetLeft(this.ArrowYR, p1S.X);
                Canvas.SetTop(this.ArrowYR, pS.Y - DistanceFromAxisS);
                // The rotated labels are placed using their own width, because after the -90
                // degree rotation that width extends vertically.
                Canvas.SetTop(this.LabelYR, p1S.Y + this.LabelYR.ActualWidth / 2);
                Canvas.SetLeft(this.LabelYR, pS.X - 2.5 * DistanceFromAxisS);

                Canvas.SetLeft(this.LabelX, p1S.X - this.LabelX.ActualWidth / 2);
                Canvas.SetTop(this.LabelX, pS.Y - 2.5 * DistanceFromAxisS);
            }



        }

        //restituisce la coppa di valori (quota,bending moment) più vicino alla posizione del mouse
        private XValuePair GetNearestXPairFromTopResults(double quota)
        {
            return this.GetValueOnResultsByMouse(this.DrawingObject.ResultListTop, quota);
        }
        private XValuePair GetNearestXPairFromBottomResults(double quota)
        {
            return this.GetValueOnResultsByMouse(this.DrawingObject.ResultListBottom, quota);
        }
        /// <summary>
        /// prendi un valore dalla lista dei risultati a seconda della x del model
        /// </summary>
        /// <param name="results"></param>
        /// <param name="xModel"></param>
        /// <returns></returns>
        public XValuePair GetValueOnResultsByMouse(List<XValuePair> results, double xModel)
        {
            double x = xModel;
            double y = 0;

            // At least two samples are needed to interpolate. With null, empty or single-sample
            // lists this returns null, and MoveReferenceAxis then skips that side of the
            // crosshair.
            if (results != null && results.Count > 1)
            {
                // Below the first sample or past the last, the pointer snaps to that end sample,
                // so the crosshair never leaves the diagram's span. Both X and value are replaced,
                // so the label shows the end X rather than the pointer X.
                if (x <= results[0].X)
                {
                    y = results[0].Value;
                    x = results[0].X;
                }
                else if (x > results[results.Count - 1].X)
                {
                    y = results[results.Count - 1].Value;
                    x = results[results.Count - 1].X;
                }

                else
                {
                    for (int i = 0; i < results.Count - 1; i++)
                    {
                        var Value1 = results[i].Value;
                        var Value2 = results[i + 1].Value;
                        var X1 = results[i].X;
                        var X2 = results[i + 1].X;

                        // Each interval is half-open, [X1, X2), so a pointer exactly on a sample
                        // takes that sample's value. The loop does not break, so with repeated X
                        // values the last matching interval wins.
                        if (x >= X1 && x < X2)
                        {
                            var xDistance = X1 - X2;
                            // Two samples closer than 0.0001 in X would make the slope division
                            // blow up, so the left value is taken instead.
                            if (Math.Abs(xDistance) < 0.0001)
                                y = Value1;
                            else
                            {
                                var yDistance = Value1 - Value2;
                                // This is linear interpolation measured from the right end. For
                                // example, with X1=2, V1=10, X2=4, V2=20 and x=3: xDistance=-2,
                                // yDistance=-10, so y = 20 + (3-4)*(-10)/(-2) = 15.
                                y = Value2 + (x - X2) * yDistance / xDistance;
                            }
                        }
                    }
                }
                return new XValuePair(x, y);
            }
            return null;
        }

        private void CreateTarget()
        {
            this.TargetCanvas = new Canvas();

            var circleR = new System.Windows.Shapes.Ellipse();
            circleR.Width = 8;
            circleR.Height = 8;
            circleR.Stroke = Brushes.DarkGray;
            circleR.StrokeThickness = 1;
            this.CircleR = circleR;

            var circleL = new System.Windows.Shapes.Ellipse();
            circleL.Width = 8;
            circleL.Height = 8;
            circleL.Stroke = Brushes.DarkGray;
            circleL.StrokeThickness = 1;
            this.CircleL = circleL;

            var arrowX = new System.Windows.Shapes.Polygon();
            arrowX.Stroke = Brushes.DarkGray;
            arrowX.Points = new PointCollection(new List<Point>() { new Point(-6, -3), new Point(0, 0), new Point(-6, 3) });
            arrowX.Fill = new SolidColorBrush(Colors.DarkGray);
            this.ArrowX = arrowX;

            var arrowY = new System.Windows.Shapes.Polygon();
            arrowY.Stroke = Brushes.DarkGray;
            arrowY.Points = new PointCollection(new List<Point>() { new Point(-3, -6), new Point(0, 0), new Point(3, -6) });
            arrowY.Fill = new SolidColorBrush(Colors.DarkGray);
            this.ArrowYR = arrowY;

            var arrowYL = new System.Windows.Shapes.Polygon();
            arrowYL.Stroke = Brushes.DarkGray;
            arrowYL.Points = new PointCollection(new List<Point>() { new Point(-3, -6), new Point(0, 0), new Point(3, -6) });
            arrowYL.Fill = new SolidColorBrush(Colors.DarkGray);
            this.ArrowYL = arrowYL;

            var labelX = new Label();
            FontManager.ApplyResultGridFont(labelX);
            labelX.Foreground = Brushes.Black;
            this.LabelX = labelX;

            var labelYR = new Label();
            FontManager.ApplyResultGridFont(labelYR);
            labelYR.Foreground = Brushes.Black;
            labelYR.RenderTransform = new RotateTransform(-90);
            this.LabelYR = labelYR;

            var labelYL = new Label();
            FontManager.ApplyResultGridFont(labelYL);
            labelYL.Foreground = Brushes.Black;
            labelYL.RenderTransform = new RotateTransform(-90);
            this.LabelYL = labelYL;

            var lineX = new System.Windows.Shapes.Line();
            lineX.Stroke = Brushes.DarkGray;
            lineX.StrokeThickness = 1;
            lineX.StrokeDashArray = new DoubleCollection(new List<double>() { 10, 2 });
            lineX.X1 = 0;
            lineX.Y1 = 5;
            lineX.X2 = 0;
            lineX.Y2 = 5;
            this.ReferenceAxisXLine = lineX;

            var lineYR = new System.Windows.Shapes.Line();
            lineYR.Stroke = Brushes.DarkGray;
            lineYR.StrokeThickness = 1;
            lineYR.StrokeDashArray = new DoubleCollection(new List<double>() { 10, 2 });
            lineYR.X1 = 5;
            lineYR.Y1 = 0;
            lineYR.X2 = 5;
            lineYR.Y2 = 0;
            this.ReferenceAxisYLineR = lineYR;

            var lineYL = new System.Windows.Shapes.Line();
            lineYL.Stroke = Brushes.DarkGray;
            lineYL.StrokeThickness = 1;
            lineYL.StrokeDashArray = new DoubleCollection(new List<double>() { 10, 2 });
            lineYL.X1 = 5;
            lineYL.Y1 = 0;
            lineYL.X2 = 5;
            lineYL.Y2 = 0;
            this.ReferenceAxisYLineL = lineYL;

            this.ArrowX.IsHitTestVisible = false;
            this.ArrowYR.IsHitTestVisible = false;
            this.ArrowYL.IsHitTestVisible = false;
            this.LabelX.IsHitTestVisible = false;
            this.LabelYR.IsHitTestVisible = false;
            this.LabelYL.IsHitTestVisible = false;
            this.ReferenceAxisXLine.IsHitTestVisible = false;
            this.ReferenceAxisYLineR.IsHitTestVisible = false;
            this.ReferenceAxisYLineL.IsHitTestVisible = false;


            TargetCanvas.Children.Add(this.ReferenceAxisXLine);
            TargetCanvas.Children.Add(this.ReferenceAxisYLineR);
            TargetCanvas.Children.Add(this.CircleR);
            TargetCanvas.Children.Add(this.ArrowX);
            TargetCanvas.Children.Add(this.ArrowYR);
            TargetCanvas.Children.Add(this.LabelX);
            TargetCanvas.Children.Add(this.LabelYR);
            // The left-hand crosshair parts are added only when a bottom list exists.
            // MoveReferenceAxis touches them only when a bottom sample was found, which requires
            // that list.
            if (this.DrawingObject.ResultListBottom != null)
            {
                TargetCanvas.Children.Add(this.ReferenceAxisYLineL);
                TargetCanvas.Children.Add(this.CircleL);
                TargetCanvas.Children.Add(this.ArrowYL);
                TargetCanvas.Children.Add(this.LabelYL);
            }
        }
        private void RecalculateTarget()
        {
            this.MoveReferenceAxis();

        }
    }
}
