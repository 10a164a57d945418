using CommunityToolkit.Mvvm.Input;
using log4net;
using Microsoft.Win32;
using netDxf;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Service.Core;
using StateEnumSpring = ParatiePlus.Service.Core.Impl.StateEnumSpring;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using static ParatiePlus.Util.ServiceLocator;
namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// DisegnaDatiVincoloViewModel.
    /// </summary>
    public class DisegnaDatiVincoloViewModel : MvvmlightCompatViewModel
    {


        // MVMM
        List<SpringData2DEntity> Entity2DCanva = new List<SpringData2DEntity>();

        /// <summary>
        /// Assigned from ApplicationService.DatiSpringData2DEntity during load and read only there;
        /// saving writes to ApplicationService.DatiSpringData2DEntity directly, not through this
        /// property.
        /// </summary>
        public SpringData2DEntity Entity { get; set; }
        /// <summary>
        /// Taken from the View when View is assigned; every drawing, hit test and removal in this
        /// class works on this canvas's Children.
        /// </summary>
        public Canvas myCanvas { get; set; }
        
        System.Windows.Media.PointCollection points = new PointCollection();



        /// <summary>
        /// Canvas position of the last press, recorded on every MouseDown whatever the mode; the
        /// strut, vertex-drag and wall-drag branches start from it, and right-button panning moves
        /// it along on each move.
        /// </summary>
        Point mouseDownPoint;
        /// <summary>
        /// Holds the struts, polygon edges, polygon vertices, grid lines, grid text and visibility
        /// settings as they stand on the canvas; visibility toggles redraw from it and
        /// SpringData2dEntyitySave copies it into the shared entity.
        /// </summary>
        SpringData2DEntityTO myCanvasTO;
        /// <summary>
        /// Wall line picked in WALL_RED mode; MouseMove translates both of its endpoints while the
        /// button is held.
        /// </summary>
        Line myline;

        //NUOVO
        private ParatiePlus.Drawing.Util.GeometryInfo _geometryInfo;
        /// <summary>
        /// Preview circle that follows the cursor in DRAW_POLYGON mode; created on the first move,
        /// and its centre is what a click adds as a vertex.
        /// </summary>
        protected CircleFigureSimple2D ssFlyingPointForLens;
        protected CircleFigureSimple2D Hand;
        /// <summary>
        /// Vertices clicked so far in DRAW_POLYGON mode, in click order; PolyGonCreate turns them
        /// into the Polygon.
        /// </summary>
        protected List<PointXZ> ssClickedPointsForLens;
        /// <summary>
        /// Preview segment from the last clicked vertex to the cursor.
        /// </summary>
        protected LineFigureSimple2D ssActualSegmentForLens;
        /// <summary>
        /// Preview segment from the first clicked vertex to the cursor, drawn once two vertices
        /// exist, showing the edge that closing would add.
        /// </summary>
        protected LineFigureSimple2D ssClosingSegmentForLens;
        /// <summary>
        /// Fixed edges between consecutive clicked vertices; ssClickForLens appends one per click
        /// from the second click on.
        /// </summary>
        protected List<LineFigureSimple2D> ssTopLineForLens;
    
        /// <summary>
        /// Vertices read back from the Polygon children by myPolygonListPointPopola; handle
        /// placement and edge rebuilding both work from this list.
        /// </summary>
        List<Point> myPolygonListPoint;
        /// <summary>
        /// Edge lines built from myPolygonListPoint, closing edge last; CalcoloIntersezione checks
        /// these pairs for crossings.
        /// </summary>
        List<Line> myPolygonListLine;


        /// <summary>
        /// Polygon vertex matched to the handle grabbed in EDIT_POLYGON mode; stays (0,0) when no
        /// vertex is near the handle.
        /// </summary>
        Point myPointPolygonOrigin;
        /// <summary>
        /// Position the dragged handle ended at; ModifyPoligono writes it over the vertex equal to
        /// myPointPolygonOrigin.
        /// </summary>
        Point myPointPolygonModify;
        /// <summary>
        /// Scratch point reused while rewriting polygon vertices; Point is a struct, so assigning
        /// it into Points stores a copy.
        /// </summary>
        Point myPointPolygonRecalculate;


        /// <summary>
        /// Cleared when the segment to the cursor crosses an earlier fixed edge; while it is false,
        /// clicks add no vertex.
        /// </summary>
        protected bool ssIsPointAccettable;
        /// <summary>
        /// Cleared when either preview segment crosses a fixed edge; while it is false,
        /// double-click does not close or abort the polygon.
        /// </summary>
        protected bool ssIsLensCommittable;

        /// <summary>
        /// Set by ExecuteWallRed and PoligonoEdit and cleared on mouse-up; the drag branches in
        /// MouseMove and the wall pick in MouseDown require it.
        /// </summary>
        private bool isClickline;




        /// <summary>
        /// Handle ellipse grabbed by the press in EDIT_POLYGON mode; MouseMove moves it by each
        /// incremental delta.
        /// </summary>
        Ellipse myellipse;

        public double RadiusS;
        /// <summary>
        /// True from a press in INSERT_STRUT mode until the next mouse-up; only then does MouseMove
        /// stretch linePuntone to the cursor.
        /// </summary>
        private bool isDrawingPuntone;
        /// <summary>
        /// Strut line currently being drawn; MouseUp stores it in myCanvasTO when it is non-null.
        /// </summary>
        private Line linePuntone;
        /// <summary>
        /// Set when a press hits a line or handle; the drag branches in MouseMove require it and
        /// MouseUp clears it for the wall and vertex modes.
        /// </summary>
        private bool isSelectedline;

        /// <summary>
        /// Last handled position of a vertex drag; each move adds only the distance from here to
        /// the handle, then stores the new cursor position.
        /// </summary>
        Point myStartPointEditPolygon;
        Point myStartPointRemoveElement;
        Point myStartPointWallRed;

        #region griglia
        /// <summary>
        /// Horizontal grid step in grid units; defaults to 10 on load, changes by 1 per wheel notch
        /// and is never lowered below 1, so the grid loops always advance.
        /// </summary>
        private double MyScaleDeltaX;
        /// <summary>
        /// Vertical grid step, kept in step with MyScaleDeltaX by the wheel handler.
        /// </summary>
        private double MyScaleDeltaY;

        /// <summary>
        /// First horizontal label value; right-button panning moves it opposite to the drag.
        /// </summary>
        private double MyXStart;
        /// <summary>
        /// First vertical label value, moved the same way as MyXStart.
        /// </summary>
        private double MyYStart;

        /// <summary>
        /// Horizontal pixel delta of the last pan step; recalculatePoligonoPan adds it to every
        /// polygon vertex.
        /// </summary>
        private double MyDeltaX;
        /// <summary>
        /// Vertical pixel delta of the last pan step, used like MyDeltaX.
        /// </summary>
        private double MyDeltaY;

        #endregion


        // MyPoligonExist
        public bool PoligonExist = false;

        #region mypoligono
        /// <summary>
        /// Edge list built by getLineToPolygon2 from the clicked vertices.
        /// </summary>
        List<Line> mypoligonLine;
        #endregion




        #region Proprietà
        /// <summary>
        /// The <see cref="WallElementTO" /> property's name.
        /// </summary>
        public const string WallElementTOPropertyName = "WallElementTO";

        private WallElementTO _wallElementTO = null;

        /// <summary>
        /// Sets and gets the WallElementTO property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public WallElementTO WallElementTO
        {
            get
            {
                return _wallElementTO;
            }

            set
            {
                Set(WallElementTOPropertyName, ref _wallElementTO, value);
            }
        }
        /// <summary>
        /// The <see cref="StrutTO" /> property's name.
        /// </summary>
        public const string _strutTOPropertyName = "StrutTO";

        private StrutTO _strutTO = null;

        /// <summary>
        /// Sets and gets the StrutTO property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public StrutTO StrutTO
        {
            get
            {
                return _strutTO;
            }

            set
            {
                Set(_strutTOPropertyName, ref _strutTO, value);
            }
        }
        private bool _myPoligono;
        /// <summary>
        /// The setter raises no PropertyChanged itself; it adds or removes the polygon lines
        /// through RefreshPoligono. The load path sets the backing field and raises the change
        /// directly, so a bound checkbox updates without drawing lines twice.
        /// </summary>
        public bool MyPoligono
        {
            get
            {
                return _myPoligono;
            }
            set
            {
                _myPoligono = value;
                RefreshPoligono(_myPoligono);
            }
        }
        private double _deltaX;
        public double DeltaX
        {
            get
            {
                return _deltaX;
            }
            set
            {
                _deltaX = value;
            }
        }

        private Vector _delta;
        public Vector Delta
        {
            get
            {
                return _delta;
            }
            set
            {
                _delta = value;
            }
        }

        private bool _myPuntoni;
        /// <summary>
        /// Same pattern as MyPoligono: setting it redraws or hides the strut lines through
        /// RefreshPuntoni, while load assigns the field and raises the change without redrawing.
        /// </summary>
        public bool MyPuntoni
        {
            get
            {
                return _myPuntoni;
            }
            set
            {
                _myPuntoni = value;
                RefreshPuntoni(_myPuntoni);
            }
        }

        /// <summary>
        /// After this, View is null, so any member that touches View or _view throws until a new
        /// View is assigned.
        /// </summary>
        public void Close()
        {
            View.Close();
            View = null;
        }
        #endregion




        #region OkCommand
        private RelayCommand _okCommand;

        /// <summary>
        /// The command is created on first access and reused afterwards.
        /// </summary>
        public RelayCommand OkCommand => _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));

        /// <summary>
        /// Copies the canvas data into the shared entity first, because Close tears down the window
        /// right after.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("Salvataggio SpringData2dEntyitySave()");
            SpringData2dEntyitySave();
            Close();
        }
        #endregion
        #region removeElement
        private RelayCommand _removeElement;

        public RelayCommand RemoveElement => _removeElement ?? (_removeElement = new RelayCommand(ExecuteRemoveElement));

        /// <summary>
        /// Enters REMOVE_ELEMENT with every button disabled; the next single left click on the
        /// canvas chooses the element and ends the mode.
        /// </summary>
        private void ExecuteRemoveElement()
        {

            if (PoligonExist)
            {
                logger.Debug("ExecuteRemoveElement");
                semaforoRemoveElement();

            }
            else 
            {
               MessageBox.Show("Crea Prima il Poligono");
            }
        }
        #endregion
        #region wallRed
        private RelayCommand _wallRed;

        public RelayCommand WallRed => _wallRed ?? (_wallRed = new RelayCommand(ExecuteWallRed));

        /// <summary>
        /// Disables its own button and arms the wall pick; the next left press selects the hovered
        /// line, and the following mouse-up restores INITIALIZE and the button.
        /// </summary>
        private void ExecuteWallRed()
        {
            if (PoligonExist)
            {
                logger.Debug("ExecuteWallRed");

                View.WallRed.IsEnabled = false;
                isClickline = true;
                ApplicationService.StateSpring = StateEnumSpring.WALL_RED;
                _view.LabelAzioni.Content = "Seleziona Paratia";
            }
            else 
            {
                MessageBox.Show("Crea Prima il Poligono");
            }
        }

        #endregion
        #region disegnaPoligono
        private RelayCommand _disegnaPoligono;

        public RelayCommand DisegnaPoligono => _disegnaPoligono ?? (_disegnaPoligono = new RelayCommand(ExecuteDisegnaPoligono));

        /// <summary>
        /// Edits the existing polygon when one exists on the canvas or was loaded as lines, and
        /// starts a new one otherwise.
        /// </summary>
        private void ExecuteDisegnaPoligono()
        {
            if (PoligonExist || myCanvasTO.listLineePoligono != null)
            {
                logger.Debug("ExecuteModificaPoligono");
                View.DisegnaPoligono.IsEnabled = false;
                ApplicationService.StateSpring = StateEnumSpring.EDIT_POLYGON;
                _view.LabelAzioni.Content = "Modifica Poligono In Corso";
                PoligonoEdit();
            }
            else 
            {
                logger.Debug("ExecuteDisegnaPoligono");
                View.DisegnaPoligono.IsEnabled = false;
                ApplicationService.StateSpring = StateEnumSpring.DRAW_POLYGON;
                _view.LabelAzioni.Content = "Creazione Poligono In Corso";
                ssPoligonoCreate();
            }
        }
        #endregion
        #region inseriscipuntone
        private RelayCommand _inserisciPuntone;

        public RelayCommand InserisciPuntone => _inserisciPuntone ?? (_inserisciPuntone = new RelayCommand(ExecuteInserisciPuntone));

        /// <summary>
        /// semaforoPuntoneAdd enters INSERT_STRUT first, then the flags are reset so the next press
        /// begins a fresh strut rather than extending an old one.
        /// </summary>
        private void ExecuteInserisciPuntone()
        {
            if (PoligonExist)
            {
                logger.Debug("ExecuteInserisciPuntone");
                semaforoPuntoneAdd();
                PuntoneDisegnaStart();
            }
            else
            {
                MessageBox.Show("Crea Prima il Poligono");
            }
        }
        #endregion
        #region inseriscipuntone
        private RelayCommand _inserisciPosizioneRitegni;

        public RelayCommand InserisciPosizioneRitegni => _inserisciPosizioneRitegni ?? (_inserisciPosizioneRitegni = new RelayCommand(ExecuteInserisciPosizioneRitegni));

        /// <summary>
        /// Buttons are re-enabled according to PoligonExist first, and then only the strut button
        /// is turned off for this mode.
        /// </summary>
        private void ExecuteInserisciPosizioneRitegni()
        {
            logger.Debug("ExecuteInserisciPosizioneRitegni");

            TastiniEnabledTrue();
            View.InserisciPuntone.IsEnabled = false;

            ApplicationService.StateSpring = StateEnumSpring.POINTS_WALL;
            _view.LabelAzioni.Content = "Inserimento Posizione Ritegni In Corso";

            StartPosizioneRitegni();

        }
        #endregion
        #region puntoni
        /// <summary>
        /// With linePuntone cleared, a mouse-up in strut mode stores nothing unless a press in that
        /// mode has created a new line.
        /// </summary>
        public void PuntoneDisegnaStart() {

            isDrawingPuntone =false;
            linePuntone = null;
        }
        #endregion
        #region positionritegni
        public void StartPosizioneRitegni()
        {
        }
        #endregion
        #region importDXF
        private RelayCommand _importDXF;

        public RelayCommand ImportDXF => _importDXF ?? (_importDXF = new RelayCommand(ExecuteImportDXF));

        /// <summary>
        /// Only Line entities become WPF lines, drawn black with thickness 2 at their raw DXF
        /// coordinates. They keep Opacity 1, so the grid, strut and polygon filters ignore them and
        /// nothing is added to myCanvasTO. Whether the dialog is confirmed or cancelled, the final
        /// semaforoInizialize restores INITIALIZE.
        /// </summary>
        private void ExecuteImportDXF()
        {
            logger.Debug("ExecuteImportDXF");
            View.ImportDXF.IsEnabled = false;
            ApplicationService.StateSpring = StateEnumSpring.IMPORT_DXF;

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "File di DXF (*.dxf)|*.dxf|Tutti i file (*.*)|*.*";
            if (openFileDialog.ShowDialog() == true)
            {
                string file = openFileDialog.FileName;
                string dxfContent = File.ReadAllText(file);

                // Determina se il file esiste
                if (!File.Exists(file))
                {
                    MessageBox.Show("Il file specificato non esiste.");
                    semaforoInizialize();
                    return; // Esci dal metodo per evitare tentativi di lettura
                }
             
                    // Every block of the loaded document is scanned, and each entity is converted
                    // on its own.
                    DxfDocument myDocDXF = DxfDocument.Load(file);
                    foreach (netDxf.Blocks.Block blk in myDocDXF.Blocks)
                    {
                        foreach (netDxf.Entities.EntityObject entity in blk.Entities)
                        {
                            Shape shape = null;
                            if (entity is netDxf.Entities.Line)
                            {
                                netDxf.Entities.Line line = (netDxf.Entities.Line)entity;
                                shape = new System.Windows.Shapes.Line
                                {
                                    X1 = line.StartPoint.X,
                                    Y1 = line.StartPoint.Y,
                                    X2 = line.EndPoint.X,
                                    Y2 = line.EndPoint.Y,
                                    Stroke = Brushes.Black,
                                    StrokeThickness = 2
                                };
                            }

                            if (shape != null)
                            {
                                myCanvas.Children.Add(shape);
                            }
                        }
                    }
                
            }
            // Runs on both the confirmed and the cancelled path, so the import button is enabled
            // again either way.
            semaforoInizialize();
        }





        #endregion


        #region init
        /// <summary>
        /// Requires ApplicationService.CurrentStage to be set, because its parent section supplies
        /// the bounds for the view fit; with no stage, designSectionCornice is null and the fit
        /// call throws.
        /// </summary>
        public void Init()
        {
            ApplicationService.StateSpring = StateEnumSpring.INITIALIZE;
              DesignSection designSectionCornice = (ApplicationService.CurrentStage != null) ? ApplicationService.CurrentStage.Parent : null;
            _geometryInfo = GraphicService.FitToView(designSectionCornice.XMin.Value.Value, designSectionCornice.XMax.Value.Value, designSectionCornice.ZMin.Value.Value, designSectionCornice.ZMax.Value.Value, 30, 40, 0.5, 0.5, true);
            // Loading clears the canvas, so anything drawn before Init is lost.
            SpringData2dEntyityLoad();
           

        }
        #endregion

        #region View
        private DisegnaDatiVincoloView _view;

        /// <summary>
        /// Each non-null assignment subscribes the five mouse handlers to the window again, while
        /// positions are always taken relative to myCanvas.
        /// </summary>
        public DisegnaDatiVincoloView View
        {
            get
            {
                return _view;
            }

            set
            {
                _view = value;

                if (_view != null)
                {
                    myCanvas = _view.myCanvas;
                    _view.MouseDown += MouseDown;
                    _view.MouseMove += MouseMove;
                    _view.MouseUp += MouseUp;
                    _view.MouseWheel += MouseWheel;
                    _view.MouseDoubleClick += MouseDoubleClick;
                }
            }
        }
        #endregion
        #region mouse
        /// <summary>
        /// The mode branches are separate ifs checked in order against the current mode. Removal
        /// ends with semaforoInizialize, which sets INITIALIZE, so later branches never act on the
        /// same click. Presses with ClickCount above 1, such as the second press of a double-click,
        /// skip every branch.
        /// </summary>
        public void MouseDown(object sender, MouseButtonEventArgs e)
        {

            mouseDownPoint = e.GetPosition(this.myCanvas);
            if (e.ClickCount == 1 && e.MiddleButton == MouseButtonState.Pressed)
            {
            }
            else if (e.ClickCount == 1 && e.LeftButton == MouseButtonState.Pressed)
            {
              
                //new
                if (ApplicationService.StateSpring == StateEnumSpring.REMOVE_ELEMENT) 
                {
                    // Lines with Opacity 0.3 are skipped so grid lines cannot be erased. Every
                    // hovered line gets its own confirmation, and the child count is read again on
                    // each pass because removal changes the canvas.
                    for (int i = 0; i < VisualTreeHelper.GetChildrenCount(myCanvas); i++)
                    {
                        
                        var child = VisualTreeHelper.GetChild(myCanvas, i);
                        
                        
                        if (child is System.Windows.Shapes.Line && ((System.Windows.Shapes.Line)child).IsMouseOver && ((System.Windows.Shapes.Line)child).Opacity != 0.3)
                        {
                            isSelectedline = true;
                            var linea = (System.Windows.Shapes.Line)(child);
                            linea.Stroke = System.Windows.Media.Brushes.Green;

                            //Evidenziata linea in verde, verifico se è una linea del poligono o un puntone

                            GommaVerificaSePuntoneoPoligono(linea);

                            // By now the hovered line is green, and if it is a polygon edge all
                            // polygon edges are too; Yes removes every green line, No turns them
                            // back to black.
                            MessageBoxResult result = MessageBox.Show("Vuoi rimuovere l'elemento?", "Rimuovi elemento", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                            if (result == MessageBoxResult.Yes)
                            {
                           
                               GommaEliminaPuntoneoPoligono();
                            }
                            else 
                            {
                                GommaNonEliminaVerdeANero();
                            }
                        }


                    }
                    // The mode is reset whether or not a line was hit, so a click on empty canvas
                    // also ends removal.
                    semaforoInizialize();
                }

                // new
                if (ApplicationService.StateSpring == StateEnumSpring.DRAW_POLYGON) 
                {

                    // Punto
                    Point punto = new Point((int)(mouseDownPoint.X), (int)(mouseDownPoint.Y));
                    // ssClickForLens ignores its argument and adds the preview circle's centre, so
                    // the vertex lands where the last MouseMove put the circle.
                    ssClickForLens(this._geometryInfo.PointStoPointXZP(punto));
                }
                //new
                if (ApplicationService.StateSpring == StateEnumSpring.WALL_RED && isClickline == true) 
                {

                    // Every Line, grid lines included, is first painted black; the hovered one is
                    // then painted red and kept, and if several are hovered the last one wins.
                    for (int i = 0; i < VisualTreeHelper.GetChildrenCount(myCanvas); i++)
                    {

                        var child = VisualTreeHelper.GetChild(myCanvas, i);

                        if (child is System.Windows.Shapes.Line)
                        {


                            (child as System.Windows.Shapes.Line).Stroke = System.Windows.Media.Brushes.Black;

                            if (((System.Windows.Shapes.Line)child).IsMouseOver)
                            {
                                isSelectedline = true;
                                (child as System.Windows.Shapes.Line).Stroke = System.Windows.Media.Brushes.Red;
                                myline = (System.Windows.Shapes.Line)child;
                                // Start of the wall drag; MouseMove measures each step from here.
                                myStartPointWallRed = mouseDownPoint;
                            }

                        }


                    }
                }

                //new
                if (ApplicationService.StateSpring == StateEnumSpring.INSERT_STRUT) 
                {
                    // The strut starts with zero length at the press point, and MouseMove
                    // stretches its end to the cursor.
                    linePuntone = new Line();
                    linePuntone.X1 = (double)mouseDownPoint.X;
                    linePuntone.Y1 = (double)mouseDownPoint.Y;
                    linePuntone.X2 = (double)mouseDownPoint.X;
                    linePuntone.Y2 = (double)mouseDownPoint.Y;
                    linePuntone.Stroke = System.Windows.Media.Brushes.Black;
                    linePuntone.StrokeThickness = 2;
                    // The line keeps Opacity 1 until the first move sets 0.8, the tag that removal
                    // and strut hiding look for.
                    myCanvas.Children.Add(linePuntone);
                    isDrawingPuntone = true;

                }

                // NEW
                if (ApplicationService.StateSpring == StateEnumSpring.EDIT_POLYGON)
                {
                    // Modifica poligono
                    for (int i = 0; i < VisualTreeHelper.GetChildrenCount(myCanvas); i++)
                    {

                        var child = VisualTreeHelper.GetChild(myCanvas, i);

                        // Only a hovered handle starts a vertex drag; if several handles are
                        // hovered, the last one becomes myellipse.
                        if (child is System.Windows.Shapes.Ellipse && ((System.Windows.Shapes.Ellipse)child).IsMouseOver == true)
                        {

                            // Finds which polygon vertex this handle belongs to before the drag
                            // moves the handle away from it.
                            TrovaAngoloPoligonoTramiteEllipse((System.Windows.Shapes.Ellipse)child);
                            isSelectedline = true;
                            myellipse = (System.Windows.Shapes.Ellipse)(child);
                            myStartPointEditPolygon = mouseDownPoint;
                        }


                    }
                }
            }
           
        }
        /// <summary>
        /// Resets myPointPolygonOrigin to (0,0), then keeps the last vertex within 13 of the point
        /// six left and six above the handle's corner. Example: a vertex at (100,50) has its handle
        /// at (94,44), which gives (88,38); 100-88=12 and 50-38=12 are both under 13, so that
        /// vertex matches.
        /// </summary>
        public void TrovaAngoloPoligonoTramiteEllipse(Ellipse ellipse) 
        {

          myPointPolygonOrigin.X=0;
          myPointPolygonOrigin.Y=0;

            var X = Canvas.GetLeft(ellipse)-6;
            var Y = Canvas.GetTop(ellipse)-6;

            foreach (Point p in myPolygonListPoint) 
            {
                if (p.X > X - 13 && p.X < X + 13 && p.Y > Y - 13 && p.Y < Y + 13) 
                {
                    myPointPolygonOrigin.X = p.X;
                    myPointPolygonOrigin.Y = p.Y;
                }
            }
        }



        /// <summary>
        /// Shows the cursor position in canvas pixels and converted units, then runs right-drag
        /// panning and the preview or drag branch for the current mode.
        /// </summary>
        public void MouseMove(object sender, MouseEventArgs e)
        {
            Point punto = e.GetPosition(myCanvas);

            View.MouseX.Content = "X =" + punto.X.ToString();
            View.MouseY.Content = "Y =" + punto.Y.ToString();
            // Example for ConvertLarghezza: with ActualWidth equal to Width, x=140 gives
            // 140*1/7=20.
            View.MouseLarghezza.Content = "Larghezza =" + ConvertLarghezza(punto.X, myCanvas);
            View.MouseAltezza.Content = "Altezza =" + ConvertAltezza(punto.Y, myCanvas);



            // Panning clears the grid, rebuilds it from the shifted start values, then moves the
            // polygon vertices by the same delta.
            if (e.RightButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                // The delta is measured from the last handled position, which starts at the press
                // point and follows each move event.
                Vector delta = Point.Subtract(punto, mouseDownPoint);

                // Example: dragging 20 pixels right makes delta.X 20, so MyXStart drops by 20 and
                // the label row starts at -20.
                MyXStart = MyXStart -  delta.X;
                MyYStart = MyYStart - delta.Y;
                MyDeltaX = delta.X;
                MyDeltaY = delta.Y;
                GrigliaCancella();
                GrigliaCreaConVariante();
                recalculatePan();
                mouseDownPoint = punto;




            }
            //CENTRALE
            if (e.MiddleButton != System.Windows.Input.MouseButtonState.Pressed)
            {

                if (ApplicationService.StateSpring == StateEnumSpring.DRAW_POLYGON)
                {

                    // Punto
                    Point punto1 = new Point((int)(punto.X), (int)(punto.Y));
                    // The cursor is truncated to whole pixels before conversion, the same as in
                    // the click handler, so the preview and the stored vertex agree.
                    PointXZ pXZ = this._geometryInfo.PointStoPointXZP(punto1);
                    ssMoveFlyingPointForLens(pXZ);
                }
                if (ApplicationService.StateSpring == StateEnumSpring.INSERT_STRUT && isDrawingPuntone == true)
                {

                    linePuntone.X2 = punto.X;
                    linePuntone.Y2 = punto.Y;
                    // Setting Opacity 0.8 here is what tags the new line as a strut for
                    // PuntoniNoVisible and the removal checks.
                    linePuntone.Opacity = 0.8;
                    linePuntone.StrokeThickness = 2;

                }
                // NEW
                if (ApplicationService.StateSpring == StateEnumSpring.EDIT_POLYGON && isClickline == true && isSelectedline == true) 
                {
                    // Sposto la prima linea
                    double deltaX = punto.X - myStartPointEditPolygon.X;
                    // Only the change since the last move is applied, because
                    // myStartPointEditPolygon is moved to the cursor at the end of this branch.
                    double deltaY = punto.Y - myStartPointEditPolygon.Y;

                    //Linee che appaiono dove è il poligono
                    //rescle
                    double propXleft = Canvas.GetLeft(myellipse) + deltaX;
                    double propYtop = Canvas.GetTop(myellipse) + deltaY;
                    Canvas.SetLeft(myellipse, propXleft);
                    Canvas.SetTop(myellipse, propYtop);

                    // The saved position is the handle's top-left corner, which ModifyPoligono
                    // writes over the vertex on mouse-up.
                    myPointPolygonModify.X = propXleft;
                    myPointPolygonModify.Y = propYtop;

                    myStartPointEditPolygon = punto;
                }

                // NEW
                if (ApplicationService.StateSpring == StateEnumSpring.WALL_RED && isClickline == true && isSelectedline == true && myline != null)
                {
                    // Sposto la prima linea
                    double deltaX = punto.X - myStartPointWallRed.X;
                    // Incremental delta from the last handled position; both endpoints move by it,
                    // so the wall keeps its length and direction.
                    double deltaY = punto.Y - myStartPointWallRed.Y;

                    //Linee che appaiono dove è il poligono
                    myline.X1 = myline.X1 + deltaX;
                    myline.Y1 = myline.Y1 + deltaY;
                    myline.X2 = myline.X2 + deltaX;
                    myline.Y2 = myline.Y2 + deltaY;

                    myStartPointWallRed = punto;
                }




            }

        }



        /// <summary>
        /// Any mouse-up ends the wall drag or the vertex edit and returns to INITIALIZE; in strut
        /// mode it stores the drawn line.
        /// </summary>
        public void MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ApplicationService.StateSpring == StateEnumSpring.WALL_RED)
            {

                isClickline = false;
                isSelectedline = false;
                ApplicationService.StateSpring = StateEnumSpring.INITIALIZE;
                View.WallRed.IsEnabled = true;
                _view.LabelAzioni.Content = "Disegna Dati Vincolo";

            }
            if (ApplicationService.StateSpring == StateEnumSpring.EDIT_POLYGON)
            {

                isClickline = false;
                isSelectedline = false;

                //Viene gestita la posizione dell'ellissi per poi modificherà il poligono e infine disegna poligono
                ModifyPoligono();

                // After the vertex is rewritten, the handles are removed and the vertex and edge
                // lists are rebuilt from the Polygon now on the canvas.
                HandlePoligonoNoVisible();
                myPolygonListPointPopola();
                myPolygonListLinePopola();
                // Crossing edges are coloured, but the result does not stop the edited polygon
                // from being stored.
                CalcoloIntersezione();
                // The stored lists are nulled first because the add helpers append; without this
                // the old vertices and edges would stay ahead of the new ones.
                myCanvasTO.listPointPoligono = null;
                foreach (Point pt in myPolygonListPoint)
                {
                    canvasTOaddPointPoligono(new System.Drawing.Point((int)pt.X, (int)pt.Y));
                }
                myCanvasTO.listLineePoligono = null;
                foreach (Line edge in myPolygonListLine)
                {
                    canvasTOaddLineaPoligono(edge);
                }
                semaforoInizialize();

            }
            if (ApplicationService.StateSpring == StateEnumSpring.INSERT_STRUT)
            {
                // A mouse-up in strut mode stores linePuntone only when a strut has been started
                // by a press in this mode.
                if (linePuntone != null)
                {
                    canvasTOaddPuntone(linePuntone);
                }
                // Cleared on every strut-mode mouse-up, so the next move does not keep stretching
                // a finished strut.
                isDrawingPuntone = false;
                semaforoInizialize();
            }





        }
        //POINTS_WALL L'antipenultima utima riga del file (quella mia) 11 riga prima dell'ultima
        //REMOVE_LINE Penultima riga perchè indica l'elemento da rimuovere nella linea puntoneline
        //REMOVE_POINT ultima riga perchè indica l'elemento da rimuovere nel punto
        //MOVE_POINT Penultima riga indica il punto da spostare





        //NEW
        public bool CalcoloIntersezione() 
        {
            // Tests each pair of edges with i before j and returns true at the first crossing
            // after colouring that pair. Four edges give six pairs. With fewer than two edges the
            // loops do not run and the result is false.
            bool isIntersezione = false; //false non ci sono intersezioni - true ci sono linee intersecanti
            for (int i = 0; i < myPolygonListLine.Count - 1; i++)
            {
                for (int j = i + 1; j < myPolygonListLine.Count; j++)
                {
                    isIntersezione = CalcoloDueRetteIntersecanti(myPolygonListLine[i], myPolygonListLine[j]);
                    
                        //Cambio il colore delle linee intersecanti
                    
                    if (isIntersezione == true)
                    {
                        LineeeIntersecantiRosse(myPolygonListLine[i], myPolygonListLine[j]);
                        return true;
                    }
                    
                    
                }
            }

            return isIntersezione;
    }

        //NEW
        //Cambio il colore delle linee a verde
        public void LineeeIntersecantiRosse(System.Windows.Shapes.Line lineA, System.Windows.Shapes.Line lineB) 
        {
            // Lines are matched by reference with Equals, and only lines whose Opacity is 0.9 are
            // recoloured.
            foreach (UIElement child in myCanvas.Children)
            {
                if (child is System.Windows.Shapes.Line && child.Equals(lineA))
                {


                    System.Windows.Shapes.Line line = child as System.Windows.Shapes.Line;

                    if (line != null && line.Opacity == 0.9)
                        line.Stroke = System.Windows.Media.Brushes.Green;
                }
                if (child is System.Windows.Shapes.Line && child.Equals(lineB))
                {


                    System.Windows.Shapes.Line line = child as System.Windows.Shapes.Line;

                    if (line != null && line.Opacity == 0.9)
                        line.Stroke = System.Windows.Media.Brushes.Green;
                }
            }

        }

        //NEW
        public bool CalcoloDueRetteIntersecanti(System.Windows.Shapes.Line lineA, System.Windows.Shapes.Line lineB) 
        {
            // Intersects the two infinite lines through the segments, then requires the point to
            // lie strictly inside both segments' X and Y ranges. Example: A from (0,0) to (10,10)
            // has m=1 and q=0; B from (0,10) to (10,0) has m=-1; xi=(10-0-0)/(1-(-1))=5 and yi=5,
            // inside both, so the result is true.
            bool isIntersezione = false; //false non ci sono intersezioni - true ci sono linee intersecanti

            //Linea A
            double mA = (lineA.Y2 - lineA.Y1) / (lineA.X2 - lineA.X1);
            double qA = lineA.Y1 - mA * lineA.X1;

            //Linea B
            double mB = (lineB.Y2 - lineB.Y1) / (lineB.X2 - lineB.X1);
            // Parallel lines make the denominator zero, and a vertical segment makes a slope
            // infinite. The resulting infinity or NaN fails the strict range tests, so such pairs
            // count as not crossing.
            double xi = (lineB.Y1 - mB * lineB.X1 - qA) / (mA - mB);
            // Adjacent polygon edges meet at a shared vertex, which equals a range bound rather
            // than lying strictly inside, so they never count as crossing.
            double yi = mA * xi + qA;

            //trovo il punto di intersezione tra le due rette
            //verifico che xi si maggiore del punto piu piccolo ed 
            //minore del punto più grande della retta A
            //e verifico che xi sia maggiore del punto più piccolo e
            //minore del punto piu grande della retta B
            if (xi > Math.Min(lineA.X1, lineA.X2) && xi < Math.Max(lineA.X1, lineA.X2) && yi > Math.Min(lineA.Y1, lineA.Y2) && yi < Math.Max(lineA.Y1, lineA.Y2) && xi > Math.Min(lineB.X1, lineB.X2) && xi < Math.Max(lineB.X1, lineB.X2) && yi > Math.Min(lineB.Y1, lineB.Y2) && yi < Math.Max(lineB.Y1, lineB.Y2))
            {
                isIntersezione = true;

            }
            else 
            {
                isIntersezione = false;
            }

             return isIntersezione;

        }

        //NEW
        //Sposto il vertice selezionato del poligono
        public void ModifyPoligono() 
        {



            // Scans every Polygon on the canvas and replaces each vertex exactly equal to
            // myPointPolygonOrigin; a vertex is matched only when both X and Y are equal as
            // doubles.
            for (int i = 0; i < myCanvas.Children.Count; i = i + 1)
            {
                Polygon polygon = myCanvas.Children[i] as Polygon;
                if (polygon != null)
                {
                        for (int jj = 0; jj < polygon.Points.Count; jj++)
                        {
                            //Verifico che x di origine sia uguale all'x del punto del poligono
                            if (polygon.Points[jj].X == myPointPolygonOrigin.X)
                            {
                                //Verifico che y di origine sia uguale all'y del punto del poligono
                                if (polygon.Points[jj].Y == myPointPolygonOrigin.Y)
                                {
                                // è il punto da modificare
                                polygon.Points[jj] = myPointPolygonModify;
                                }

                            }
                        }
                        // Asks the Polygon to re-arrange after its Points were changed in place.
                        polygon.InvalidateArrange();
                   
                }





            }





            
        }


        #region mousewheel
        /// <summary>
        /// The wheel event is forwarded to the zoom step, which also marks the event as handled.
        /// </summary>
        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {

            RidimensionaMouse(e);


        }
        #endregion
        #region DoubleClick
            /// <summary>
            /// In DRAW_POLYGON mode, the first press of a double-click has already added a vertex
            /// through MouseDown, so the double-click adds that point and then closes. In
            /// INITIALIZE mode, each hovered line opens the section catalog and gets a text label
            /// with the chosen name.
            /// </summary>
            public void MouseDoubleClick(object sender, MouseButtonEventArgs e) 
            {

                if (ApplicationService.StateSpring == StateEnumSpring.DRAW_POLYGON) 
                {
                    ssCommitWithEnterKeyOrDClickLens();
                    return;
                }

                if (ApplicationService.StateSpring == StateEnumSpring.INITIALIZE)
                {
                    for (int i = 0; i < VisualTreeHelper.GetChildrenCount(myCanvas); i++)
                    {

                        var child = VisualTreeHelper.GetChild(myCanvas, i);
                   
                        if (child is System.Windows.Shapes.Line && ((System.Windows.Shapes.Line)child).IsMouseOver) 
                        {
                            var linea = (System.Windows.Shapes.Line)(child);
                            // The catalog starts on the first strut section, so the strut section
                            // list must contain at least one entry.
                            WallSectionCatalogView wallSectionCatalog = new WallSectionCatalogView(new GeneralSectionTO(StrutService.GetStrutSections()[0].Id));
                            wallSectionCatalog.listBoxWallSections.ItemsSource = StrutService.GetStrutSections();
                            wallSectionCatalog.ShowDialog();
                            // The label gets Opacity 0.9 from MyCanvasAddTestoconCoordinate, so
                            // erasing the polygon also removes it, and GrigliaCancella removes it
                            // on the next pan or zoom.
                            MyCanvasAddTestoconCoordinate((linea.X2 - linea.X1) / 2, (linea.Y2 - linea.Y1) / 2, wallSectionCatalog.SectionName.Text);

                        }
                    }




                }





            }




        #endregion
        #endregion

        #region ridimensionaValore
        #region mouse
        /// <summary>
        /// Wheel forward lowers both steps by 1 only while both exceed 1; wheel back raises them by
        /// 1. The grid is erased first and rebuilt afterwards, and the polygon vertices are
        /// rescaled in between.
        /// </summary>
        private void RidimensionaMouse(MouseWheelEventArgs e)
        {
            GrigliaCancella();
            if (e.Delta > 0)
            {
                // Both steps are above 1 here, so after the decrement they are at least 1 and the
                // grid loops still advance.
                if (MyScaleDeltaX > 1 && MyScaleDeltaY > 1)
                {
                    MyScaleDeltaY = MyScaleDeltaY - 1;
                    MyScaleDeltaX = MyScaleDeltaX - 1;
                    recalculateDown();
                }


            }
            else
            {
               
                    MyScaleDeltaY = MyScaleDeltaY + 1;
                    MyScaleDeltaX = MyScaleDeltaX + 1;
                recalculateUp();
               
            }


            GrigliaCreaConVariante();
            // Marking the event handled keeps the wheel from also reaching the window's other
            // handlers.
            e.Handled = true;
        }
        #endregion
        #endregion

        #region puntosullalinea
        /// <summary>
        /// Projects punto0 onto the line through the two points: t is the dot product divided by
        /// the squared length, and the foot is the first point plus t times the direction. Example:
        /// for (0,0) to (10,0), the point (0,0) gives t=0 and returns true, while (5,0) gives t=0.5
        /// and returns false. Equal endpoints give 0/0=NaN, which returns false.
        /// </summary>
        public  bool PuntoSullaLinea(Point lineaPunto11, Point lineaPunto22, Point punto0)
        {
            double abscissa = lineaPunto22.X - lineaPunto11.X;
            double ordinata = lineaPunto22.Y - lineaPunto11.Y;

            double projezioneSulSu = ((punto0.X - lineaPunto11.X) * abscissa + (punto0.Y - lineaPunto11.Y) * ordinata) / (abscissa * abscissa + ordinata * ordinata);
            double punto1X = lineaPunto11.X + abscissa * projezioneSulSu;
            double punto1Y = lineaPunto11.Y + ordinata * projezioneSulSu;

            return Math.Abs(projezioneSulSu) < 1e-10 && Math.Abs(punto1X - punto0.X) < 1e-10 && Math.Abs(punto1Y - punto0.Y) < 1e-10;


        }
        #endregion
        #region NEW
        #region poligono
        //new
        //Creazione Poligono
        public void ssPoligonoCreate()
        {

            // New preview segments and lists are created for every polygon drawing. Both flags
            // start true, so the first click is accepted once a move has created the preview
            // circle.
            ssActualSegmentForLens = new LineFigureSimple2D(_geometryInfo, myCanvas);
            ssClosingSegmentForLens = new LineFigureSimple2D(_geometryInfo, myCanvas);
            ssClickedPointsForLens = new List<PointXZ>();
            ssTopLineForLens = new List<LineFigureSimple2D>();
            ssIsLensCommittable = true;
            ssIsPointAccettable = true;



        }
        private void ssCommitWithEnterKeyOrDClickLens()
        {
            if (this.ssIsLensCommittable)
            {
                // Fewer than three clicked vertices cannot form a polygon, so the drawing is
                // dropped and the mode resets.
                if (this.ssClickedPointsForLens == null || this.ssClickedPointsForLens.Count < 3)
                {
                    this.ssAbortCreationLens();
                }
                else
                    //Crea il disegno del poligono
                    this.ssPoligonoDesignClose();
            }
        }

        //New
        public void ssAbortCreationLens()
        {
            // The figure fields are cleared and the mode returns to INITIALIZE; the clicked-vertex
            // list is left for ssPoligonoCreate to replace next time.
            this.ssResetCreationLens();
            semaforoInizialize();
        }

        /// <summary>
        /// Only the preview references are dropped here.
        /// </summary>
        public void ssResetCreationLens()
        {
            this.ssFlyingPointForLens = null;
            this.ssActualSegmentForLens = null;
            this.ssClosingSegmentForLens = null;
            this.ssTopLineForLens = null;
        }
        //new
        private void ssMoveFlyingPointForLens(PointXZ pointXZ)
        {
            // The preview circle is created lazily here, so a click before any mouse move adds no
            // vertex.
            if (this.ssFlyingPointForLens == null)
                this.ssFlyingPointForLens = new CircleFigureSimple2D(_geometryInfo, myCanvas,pointXZ, 6, true);
            this.ssFlyingPointForLens.CenterP = pointXZ;
            this.ssFlyingPointForLens.Recalculate();
            // The segment from the last vertex to the cursor exists once one vertex is clicked.
            if (this.ssClickedPointsForLens.Count > 0)
            {
                this.ssActualSegmentForLens.StartPointXZ = this.ssClickedPointsForLens[this.ssClickedPointsForLens.Count - 1];
                this.ssActualSegmentForLens.EndPointXZ = pointXZ;
                this.ssActualSegmentForLens.Recalculate();
                this.ssActualSegmentForLens.EndPointXZ = pointXZ;
                this.ssActualSegmentForLens.Recalculate();
            }
            // The closing segment shows from the second vertex on, because with one vertex it
            // would match the segment to the cursor.
            if (this.ssClickedPointsForLens.Count >= 2)
            {
                this.ssClosingSegmentForLens.StartPointXZ = this.ssClickedPointsForLens[0];
                this.ssClosingSegmentForLens.EndPointXZ = pointXZ;
                this.ssClosingSegmentForLens.Recalculate();
            }
            // From three vertices on, crossings are checked and every fixed edge and both previews
            // turn red on a crossing or back to black otherwise.
            if (this.ssClickedPointsForLens.Count >= 3 && this.ssTopLineForLens != null)
            {
                this.ssIsPointAccettableForLens(pointXZ, this.ssTopLineForLens);
                if (this.ssIsLensCommittable && this.ssIsPointAccettable)
                {
                    foreach (LineFigureSimple2D lineFigureSimple2D in this.ssTopLineForLens)
                        lineFigureSimple2D.SetColor(System.Windows.Media.Colors.Black);
                    this.ssActualSegmentForLens.SetColor(System.Windows.Media.Colors.Black);
                    this.ssClosingSegmentForLens.SetColor(System.Windows.Media.Colors.Black);
                }
                else
                {
                    foreach (LineFigureSimple2D lineFigureSimple2D in this.ssTopLineForLens)
                        lineFigureSimple2D.SetColor(System.Windows.Media.Colors.Red);
                    this.ssActualSegmentForLens.SetColor(System.Windows.Media.Colors.Red);
                    this.ssClosingSegmentForLens.SetColor(System.Windows.Media.Colors.Red);
                }
            }
            this.ssRecalculateLens();
        }


        ////new
        private void ssIsPointAccettableForLens(PointXZ p, List<LineFigureSimple2D> segmentList)
        {
            // The segment to the cursor is tested against every fixed edge except the last, which
            // shares its start vertex. The closing segment is tested against every edge except the
            // first, which starts at the first vertex. Example: with vertices A, B, C and D, the
            // edges are AB, BC and CD; D to the cursor is tested against AB and BC, and A to the
            // cursor against BC and CD.
            if (segmentList != null)
            {
                bool isPointAccettable = true;
                bool isGood = true;
                // Only this first test decides ssIsPointAccettable; a crossing here also makes the
                // polygon not committable and skips the closing test.
                for (int index = 0; index < segmentList.Count - 1; ++index)
                {
                    if (GeometryUtil.IntersectTwoSegments(this.ssActualSegmentForLens.StartPointXZ, this.ssActualSegmentForLens.EndPointXZ, segmentList[index].StartPointXZ, segmentList[index].EndPointXZ) != null)
                    {
                        isPointAccettable = false;
                        isGood = false;
                        break;
                    }
                }
                if (isGood)
                {
                    for (int index = 1; index < segmentList.Count; ++index)
                    {
                        if (GeometryUtil.IntersectTwoSegments(this.ssClosingSegmentForLens.StartPointXZ, this.ssClosingSegmentForLens.EndPointXZ, segmentList[index].StartPointXZ, segmentList[index].EndPointXZ) != null)
                        {
                            isGood = false;
                            break;
                        }
                    }
                }
                // Committable only when neither preview segment crosses a fixed edge.
                if (isGood)
                    this.ssIsLensCommittable = true;
                else
                    this.ssIsLensCommittable = false;
                if (isPointAccettable)
                    this.ssIsPointAccettable = true;
                else
                    this.ssIsPointAccettable = false;
            }
        }

        //new
        public void ssClickForLens(PointXZ pXZ)
        {
          
            // A vertex is added only when the preview circle exists and the last check allowed the
            // point.
            if (this.ssIsPointAccettable && this.ssFlyingPointForLens != null)
            {
                this.ssClickedPointsForLens.Add(this.ssFlyingPointForLens.CenterP);
                // From the second vertex on, a fixed edge joins the previous vertex to the new
                // one.
                if (this.ssClickedPointsForLens.Count > 1)
                {
                    LineFigureSimple2D reactiveLineSegment = new LineFigureSimple2D(_geometryInfo, myCanvas,this.ssClickedPointsForLens[this.ssClickedPointsForLens.Count - 2], this.ssClickedPointsForLens[this.ssClickedPointsForLens.Count - 1]);
                    this.ssTopLineForLens.Add(reactiveLineSegment);
                }
            }
        }
        //new
        private void ssRecalculateLens()
        {
            // Redraws the fixed edges and previews after the cursor moves; each figure is skipped
            // when its reference is null.
            if (this.ssTopLineForLens != null)
            {
                foreach (LineFigureSimple2D topLineSegment in this.ssTopLineForLens)
                    topLineSegment.Recalculate();
            }
            if (this.ssFlyingPointForLens != null)
                this.ssFlyingPointForLens.Recalculate();
            if (this.ssActualSegmentForLens != null)
                this.ssActualSegmentForLens.Recalculate();
            if (this.ssClosingSegmentForLens != null)
                this.ssClosingSegmentForLens.Recalculate();
        }


        //NEW
        public void ssPoligonoDesignClose()
        {
            // Closes the polygon, then swaps the preview drawing for a Polygon element, reads back
            // its vertices and edges, stores them in myCanvasTO and returns to INITIALIZE.
            if (myCanvas.Children.Count > 0)
            {

                _view.LabelAzioni.Content = "Poligono Terminato";
                this.ssResetCreationLens();

                // Removes every Ellipse on the canvas, not only the drawing handles.
                Elimina("HandleDiDisegnaPoligono");
                PoligonExist = true;

                // The setter already calls RefreshPoligono; the explicit call below runs it a
                // second time with the same value.
                MyPoligono = true;
                RefreshPoligono(_myPoligono);

                // Removes every Line with Opacity 0.9 before the Polygon is added, so edges from
                // an earlier polygon are not stored with the new one.
                Elimina("PoligonoIniziale");
                PolyGonCreate();


                // The lists are filled from the Polygon just added, and myPolygonListLinePopola
                // also puts the edge lines on the canvas.
                myPolygonListPointPopola();
                myPolygonListLinePopola();


                // Copies the Opacity 0.9 lines and the Polygon vertices into myCanvasTO, which is
                // what Save later writes.
                canvasTOaddPoligono();
                semaforoInizialize();

                // Checks the polygon visibility box to match the polygon now shown.
                View.ChKPoligono.IsChecked = true;


            }

        }

        //New
        public void myPolygonListLinePopola() 
        {
            // Lista li linee del poligono
            myPolygonListLine = new List<System.Windows.Shapes.Line>();

            // Popolamento temporaneo linee del poligono
            for (int i = 0; i < myPolygonListPoint.Count; i++)
            {

                // n vertices give n edges, and the last one closes back to vertex 0; for example,
                // P0, P1 and P2 give P0P1, P1P2 and P2P0. Each edge is added to both the list and
                // the canvas, using absolute coordinates.
                if (i == myPolygonListPoint.Count-1)
                {
                     System.Windows.Shapes.Line line1 = new System.Windows.Shapes.Line();
                    line1.X1 = System.Math.Abs(myPolygonListPoint[i].X);
                    line1.Y1 = System.Math.Abs(myPolygonListPoint[i].Y);
                    line1.X2 = System.Math.Abs(myPolygonListPoint[0].X);
                    line1.Y2 = System.Math.Abs(myPolygonListPoint[0].Y);
                    myPolygonListLine.Add( line1);
                    myCanvas.Children.Add(line1);
                }
                else
                {
                     System.Windows.Shapes.Line line2 = new System.Windows.Shapes.Line();
                    line2.X1 = System.Math.Abs(myPolygonListPoint[i].X);
                    line2.Y1 = System.Math.Abs(myPolygonListPoint[i].Y);
                    line2.X2 = System.Math.Abs(myPolygonListPoint[i + 1].X);
                    line2.Y2 = System.Math.Abs(myPolygonListPoint[i + 1].Y);
                    myCanvas.Children.Add(line2);
                    myPolygonListLine.Add( line2);
                }


            }


           
        }

        /// <summary>
        /// Rebuilds myPolygonListLine from myPolygonListPoint with the same index pattern as
        /// myPolygonListLinePopola.
        /// </summary>
        public void myPolygonListLineCalculate() 
        {
            // Lista li linee del poligono
            myPolygonListLine = new List<System.Windows.Shapes.Line>();

            // Popolamento temporaneo linee del poligono
            for (int i = 0; i < myPolygonListPoint.Count; i++)
            {

                if (i == myPolygonListPoint.Count - 1)
                {
                     System.Windows.Shapes.Line line1 = new System.Windows.Shapes.Line();
                    line1.X1 = System.Math.Abs(myPolygonListPoint[i].X);
                    line1.Y1 = System.Math.Abs(myPolygonListPoint[i].Y);
                    line1.X2 = System.Math.Abs(myPolygonListPoint[0].X);
                    line1.Y2 = System.Math.Abs(myPolygonListPoint[0].Y);
                    myPolygonListLine.Add(line1);
                }
                else
                {
                     System.Windows.Shapes.Line line2 = new System.Windows.Shapes.Line();
                    line2.X1 = System.Math.Abs(myPolygonListPoint[i].X);
                    line2.Y1 = System.Math.Abs(myPolygonListPoint[i].Y);
                    line2.X2 = System.Math.Abs(myPolygonListPoint[i + 1].X);
                    line2.Y2 = System.Math.Abs(myPolygonListPoint[i + 1].Y);
                    myCanvas.Children.Add(line2);
                }


            }



        }

        //NEW
        //METODO PER DISEGNARE LE LIEE DEL POLIGONO
        public List<System.Windows.Shapes.Line> getLineToPolygon2()
        {
           // Edges are built from the clicked vertices, with X as canvas X and Z as canvas Y, both
           // made absolute; the last edge closes back to the first vertex.
           this.mypoligonLine = new List<System.Windows.Shapes.Line>(); // Crea questa surcessiva ha quella su a cui gli assegna tutte le linee
            // Dal coordinate ssMouseMovePointsLens
            for (int i = 0; i < this.ssClickedPointsForLens.Count; i++)
            {
                
                if (i == this.ssClickedPointsForLens.Count-1)
                {
                    System.Windows.Shapes.Line line1 = new System.Windows.Shapes.Line();
                    line1.X1 = System.Math.Abs((double)this.ssClickedPointsForLens[i].X);
                    line1.Y1 = System.Math.Abs((double)this.ssClickedPointsForLens[i].Z);
                    line1.X2 = System.Math.Abs((double)this.ssClickedPointsForLens[0].X);
                    line1.Y2 = System.Math.Abs((double)this.ssClickedPointsForLens[0].Z);
                    this.mypoligonLine.Add(line1);
                    myCanvas.Children.Add(line1);
                }
                else 
                {
                    System.Windows.Shapes.Line line2 = new System.Windows.Shapes.Line();
                    line2.X1 = System.Math.Abs((double)this.ssClickedPointsForLens[i].X);
                    line2.Y1 = System.Math.Abs((double)this.ssClickedPointsForLens[i].Z);
                    line2.X2 = System.Math.Abs((double)this.ssClickedPointsForLens[i + 1].X);
                    line2.Y2 = System.Math.Abs((double)this.ssClickedPointsForLens[i + 1].Z);
                    myCanvas.Children.Add(line2);
                    this.mypoligonLine.Add(line2);
                }


            }
            return this.mypoligonLine;
        }
        #region DISEGNA IL POLIGONO
        //New
        public void PolyGonCreate() 
        {
            //Poligono Mio
            Polygon polygon = new Polygon();
            // The Polygon is told apart from the Line-based edges by type; Opacity 0.9 matches the
            // polygon tag used elsewhere.
            polygon.Stroke = new SolidColorBrush(Colors.Black);
            polygon.StrokeThickness = 1;
            polygon.Opacity = 0.9;

            
            // Each vertex uses absolute X and absolute Z as the canvas position, in click order.
            foreach (PointXZ p in ssClickedPointsForLens)
            {
                polygon.Points.Add(new System.Windows.Point( System.Math.Abs((double)p.X), System.Math.Abs((double)p.Z)));
            }
            myCanvas.Children.Add(polygon);
        }

        /// <summary>
        /// Collects the vertices of every Polygon on the canvas into one list; if two polygons are
        /// present, their vertices are merged in child order.
        /// </summary>
        public void myPolygonListPointPopola()
        {
            // A new list is created each time, so earlier readings are not carried over.
            myPolygonListPoint = new List<System.Windows.Point> ();
            foreach (var child in myCanvas.Children)
            {
                Polygon polygon = child as Polygon;
                //Poligono vecchia gestione disegno
                if (polygon != null)
                {
                    for (int i = 0; i < polygon.Points.Count; i = i + 1)
                    {
                        myPolygonListPoint.Add(polygon.Points[i]);
                    }
                }

            }
        
        }



        //New Edit modifica poligono
        public void PoligonoEdit() 
        {


            // Arms the drag in MouseMove; the handles then show the vertices that can be grabbed.
            isClickline = true; 
           
            //NEW    Gestione Ellipse
            HandlePoligonoVisible();
           
        }
        #endregion
        #endregion
        #region gomma
        #region gomma 3 metodi
        //NEW
        private void GommaVerificaSePuntoneoPoligono(System.Windows.Shapes.Line line) 
        {


            // If the picked line is a polygon edge (Opacity 0.9), every polygon edge turns green
            // so the whole outline is erased together; for any other line, only the line coloured
            // by the caller is green.
            if (line.Opacity == 0.9)
            {
                foreach (UIElement elem in myCanvas.Children) 
                {
                    System.Windows.Shapes.Line myLine = elem as System.Windows.Shapes.Line;
                    if (myLine != null) 
                    {
                        if (myLine.Opacity == 0.9) 
                        {
                            myLine.Stroke = System.Windows.Media.Brushes.Green;
                        }
                        
                    }

                }
            }


        }
        //New2
        private void GommaNonEliminaVerdeANero() 
        {


            // Reverts every line whose Stroke is the shared Brushes.Green instance; the compare is
            // by reference, which matches lines painted from Brushes.Green.
            foreach (UIElement elem in myCanvas.Children) 
            {
                System.Windows.Shapes.Line myLine = elem as System.Windows.Shapes.Line;
                if (myLine != null && myLine.Stroke == System.Windows.Media.Brushes.Green) 
                {

                    myLine.Stroke = System.Windows.Media.Brushes.Black;
                
                    
            }

            
            }

        }

        //NEW3
        //Elimina puntone o poligono verde
        private void GommaEliminaPuntoneoPoligono() 
        {
            // Elements are collected first and removed after the loop, because changing Children
            // while enumerating it throws InvalidOperationException.
            bool isPoligono = false;
            List<UIElement> toRemove = new List<UIElement>();
            foreach (UIElement child in myCanvas.Children) 
            {
                System.Windows.Shapes.Line line = child as System.Windows.Shapes.Line;
                if (line != null && line.Stroke == System.Windows.Media.Brushes.Green)
                {
                    toRemove.Add(child);
                    // Erasing any polygon edge drops the stored polygon lines and vertices; this
                    // can run once per edge and clears the same lists each time.
                    if (line.Opacity == 0.9) 
                    {
                        isPoligono = true;
                        canvasTOdeletePoligono();
                    }
                    // A green strut line also loses its entry in the stored strut list.
                    if (line.Opacity == 0.8)
                    {
                        canvasTOdeletePuntoneLine(line);
                    }
                }
                //Toh se nel poligono c'è il testo delle misure lo cancello
                TextBlock testoPoligono = child as TextBlock;
                // Text with Opacity 0.9, the section labels, is removed along with the erased
                // elements.
                if (testoPoligono != null && testoPoligono.Opacity == 0.9) 
                {

                    toRemove.Add(child);
                
                }
            }
            foreach (UIElement elem in toRemove)
            {
                myCanvas.Children.Remove(elem);
            }



            // Once a polygon edge is erased, the Polygon elements are removed as well and the
            // polygon flag and checkbox are cleared.
            if (isPoligono)
            {

                View.ChKPoligono.IsChecked = false;
                PoligonExist = false;
                // ToList takes a copy first so the canvas can be changed while the polygons are
                // removed.
                foreach (Polygon poly in myCanvas.Children.OfType<Polygon>().ToList())
                {
                    myCanvas.Children.Remove(poly);
                }

            }

        }
        #endregion
        #region elimina
        /// <summary>
        /// Only the two names below act; any other name leaves the canvas unchanged.
        /// </summary>
        private void Elimina(string name) 
        {
            if (name == "PoligonoIniziale") 
            {
            // Per eliminare dal canvas le linee del poligono precedente
            List<UIElement> toRemove = new List<UIElement>();
            foreach (UIElement child in myCanvas.Children)
            {
                System.Windows.Shapes.Line line = child as System.Windows.Shapes.Line;
                if (line != null && line.Opacity == 0.9)
                {
                    toRemove.Add(child);
                }
            }
            foreach (UIElement elem in toRemove)
            {
                myCanvas.Children.Remove(elem);
                }
            
            }

            // Removes every Ellipse, whatever its opacity.
            if (name == "HandleDiDisegnaPoligono")
            {

                // Per eliminare dal canvas le ellissi di disegno del poligono
                List<UIElement> toRemove = new List<UIElement>();
                foreach (UIElement child in myCanvas.Children)
                {
                    if (child is Ellipse) 
                    {
                        toRemove.Add(child);
                    }
                   
                }
                foreach (UIElement elem in toRemove)
                {
                    myCanvas.Children.Remove(elem);
                }

            }

        }

        #endregion
        #endregion
        #endregion





        #region ELLIPSE
        /// <summary>
        /// The handle is 12 by 12, so callers pass the vertex minus 6 to centre it on the vertex;
        /// Opacity 0.9 is what HandlePoligonoNoVisible filters on.
        /// </summary>
        private Ellipse EllipseCrea(double xLeft, double yTop) 
        {
            Ellipse ellissibianca = new Ellipse();
            Canvas.SetLeft(ellissibianca, xLeft);
            Canvas.SetTop(ellissibianca, yTop);
            ellissibianca.Width = 12;
            ellissibianca.Height = 12;
            ellissibianca.Fill = new SolidColorBrush(Colors.White);
            ellissibianca.Stroke = new SolidColorBrush(Colors.Green);
            ellissibianca.Opacity = 0.9;
            return ellissibianca;
        }

        #endregion

        #region SEMAFORO





        /// <summary>
        /// Only the strut button is disabled while drawing; the label shows the current operation.
        /// </summary>
        private void semaforoPuntoneAdd() 
        {






            View.InserisciPuntone.IsEnabled = false;
            ApplicationService.StateSpring = StateEnumSpring.INSERT_STRUT;
            _view.LabelAzioni.Content = "Inserimento Puntone In Corso";



        }

        /// <summary>
        /// Ends almost every operation: restores INITIALIZE, resets the label and re-enables the
        /// buttons according to PoligonExist.
        /// </summary>
        private void semaforoInizialize()
        {
            ApplicationService.StateSpring = StateEnumSpring.INITIALIZE;
            _view.LabelAzioni.Content = "Disegna Dati Vincolo";
            TastiniEnabledTrue();
        }
        private void semaforoImportDXF()
        {


        }

        private void semaforoPosizioneRitegni()
        {

        }

        private void semaforoDesignPoliline()
        {
        }
        /// <summary>
        /// All buttons are disabled so no other mode can start before the next click ends removal.
        /// </summary>
        private void semaforoRemoveElement()
        {
            TastiniEnabledFalse();
            ApplicationService.StateSpring = StateEnumSpring.REMOVE_ELEMENT;
            _view.LabelAzioni.Content = "Seleziona un elemento";

        }
        private void semaforoWallRed()
        {
        }




        /// <summary>
        /// The draw and import buttons are always enabled; removal, strut insertion and the
        /// retaining-position button are enabled only when a polygon exists.
        /// </summary>
        private void TastiniEnabledTrue()
        {
            if (PoligonExist)
            {
                View.RemoveElement.IsEnabled = true;
                View.InserisciPuntone.IsEnabled = true;
                View.PosizioneRitegni.IsEnabled = true;
                

            }
            else 
            {
                View.RemoveElement.IsEnabled = false;
                View.InserisciPuntone.IsEnabled = false;
                View.PosizioneRitegni.IsEnabled = false;
            }
            
            
            View.DisegnaPoligono.IsEnabled = true;
            View.ImportDXF.IsEnabled = true;
   

        }

        /// <summary>
        /// Disables every tool button.
        /// </summary>
        private void TastiniEnabledFalse()
        {
            View.RemoveElement.IsEnabled = false;
            View.InserisciPuntone.IsEnabled = false;
            View.DisegnaPoligono.IsEnabled = false;
            View.PosizioneRitegni.IsEnabled = false;
            View.ImportDXF.IsEnabled = false;
            
       

        }

        #endregion

        #region LoadSave
        /// <summary>
        /// Clears the canvas, maps the entity's strut lines, polygon vertices, polygon lines and
        /// settings into myCanvasTO, then draws the grid, the struts and the polygon.
        /// </summary>
        private void SpringData2dEntyityLoad() 
        {

            myCanvas.Children.Clear();
            semaforoInizialize();

            Simple2DLineTO myline = new Simple2DLineTO();
            List<Simple2DLineTO> listlines = new List<Simple2DLineTO>();

            Simple2DPolygonTO myPolygon = new Simple2DPolygonTO();
            List<Simple2DPolygonTO> listPolygon = new List<Simple2DPolygonTO>();

            Simple2DPolilineTO myPoliline = new Simple2DPolilineTO();
            List<Simple2DPolilineTO> listPolilines = new List<Simple2DPolilineTO>();

            Simple2DSettingTO mySetting = new Simple2DSettingTO();
            // A null entity leaves the lists as they were and stores default settings in
            // myCanvasTO.
            Entity = ApplicationService.DatiSpringData2DEntity;


            if (Entity != null)
            {
                
                  if (Entity.listLineePuntoni != null)
                {
                    foreach (Simple2DLine p2 in Entity.listLineePuntoni)
                    {
                        
                        myline.Start = p2.Start;
                        myline.End = p2.End;
                        listlines.Add(myline);
                    }

                    myCanvasTO.listLineePuntoni = listlines;
                }
                if (Entity.listPointPoligono != null)
                {
                    foreach (Simple2DPolygon p1 in Entity.listPointPoligono) 
                    {
                        myPolygon.pointPoly = p1.pointPoly;
                        listPolygon.Add(myPolygon);
                    }
               
                    myCanvasTO.listPointPoligono = listPolygon;
                }
                // Only stored polygon lines set PoligonExist; stored vertices alone do not.
                if (Entity.listLineePoligono != null)
                {
                    //Abilito il tasto per cancellare il poligono
                    PoligonExist = true;
                    foreach (Simple2DPoliline p in Entity.listLineePoligono)
                    {

                        myPoliline.Start = p.Start;
                        myPoliline.End = p.End;
                        listPolilines.Add(myPoliline);

                    }

                    myCanvasTO.listLineePoligono = listPolilines;
                }
                if (Entity.Setting != null)
                {


                    // Grid and handle visibility are always stored as true, whatever the entity
                    // held.
                    mySetting.VisibleGriglia = true;
                    if (Entity.Setting.VisiblePuntoni == true)
                    {
                        mySetting.VisiblePuntoni = true;
                        // The backing field is set and the change is raised without calling the
                        // setter, which would call RefreshPuntoni and draw the struts a second
                        // time.
                        _myPuntoni = true;
                        RaisePropertyChanged("MyPuntoni");
                    }
                    else
                    {
                        mySetting.VisiblePuntoni = false;
                        _myPuntoni = false;
                        RaisePropertyChanged("MyPuntoni");
                    }
                    mySetting.VisibleHandle = true;
                    if (Entity.Setting.VisiblePoligono == true)
                    {
                        mySetting.VisiblePoligono = true;
                        _myPoligono = true;
                        RaisePropertyChanged("MyPoligono");
                    }
                    else
                    {
                        mySetting.VisiblePoligono = false;
                        _myPoligono = false;
                        RaisePropertyChanged("MyPoligono");
                    }
                }
            }




            myCanvasTO.Setting = mySetting;
            // The zoom step defaults to 10 only when it is still zero, so the grid loops cannot
            // stall on a zero step.
            if (MyScaleDeltaY == 0)
            {
                MyScaleDeltaY = 10;
            }
            if (MyScaleDeltaX == 0)
            {
                MyScaleDeltaX = 10;
            }
            // Loading always restarts the label values at 0, removing any earlier pan offset.
            MyYStart = 0;
            MyXStart = 0;

            GrigliaCreaConVariante();

            // Struts are drawn with Opacity 0.8 and the polygon is rebuilt from its stored
            // vertices, which also puts its edge lines on the canvas.
            myCanvasAddPuntoni(myCanvasTO.listLineePuntoni);
            myCanvasAddPolygono(myCanvasTO.listPointPoligono);

              
            semaforoInizialize();


        }

        /// <summary>
        /// Writes myCanvasTO into ApplicationService.DatiSpringData2DEntity. It requires
        /// myCanvasTO.Setting to be non-null, which load and the visibility toggles ensure.
        /// </summary>
        private void SpringData2dEntyitySave()
        {

            //setting
            Simple2DSetting mySetting = new Simple2DSetting();
            mySetting.VisibleGriglia = myCanvasTO.Setting.VisibleGriglia;
            mySetting.VisiblePuntoni = myCanvasTO.Setting.VisiblePuntoni;
            mySetting.VisibleHandle = myCanvasTO.Setting.VisibleHandle;
            mySetting.VisiblePoligono = myCanvasTO.Setting.VisiblePoligono;

            //Puntoni
            Simple2DLine line;
            List<Simple2DLine> listlines = new List<Simple2DLine>();
            Simple2DPoliline poliline;
            List<Simple2DPoliline> listPoliline = new List<Simple2DPoliline>();
            Simple2DPolygon polygon;
            List<Simple2DPolygon> listPolygon = new List<Simple2DPolygon>();


            // The strut list is always replaced, with an empty list when none are stored.
            if (myCanvasTO.listLineePuntoni != null)
            {
                foreach (Simple2DLineTO p1l in myCanvasTO.listLineePuntoni)
                {
                    line = new Simple2DLine();

                    line.Start = p1l.Start;
                    line.End = p1l.End;

                    listlines.Add(line);
                }
    
            }
            ApplicationService.DatiSpringData2DEntity.listLineePuntoni = listlines;
            ApplicationService.DatiSpringData2DEntity.Setting = mySetting;

            //liniee poligono 
                //nuova gestione

                listPoliline = new List<Simple2DPoliline>();
                // Polygon lines are saved as null when the stored list is null or empty; for
                // example, zero stored edges leave the entity's list null, not empty.
                if (myCanvasTO.listLineePoligono != null)
                {

                    if (myCanvasTO.listLineePoligono.Count>0)
                    {
                        foreach (Simple2DPolilineTO p1pl in myCanvasTO.listLineePoligono)
                        {
                            poliline = new Simple2DPoliline();

                            poliline.Start = p1pl.Start;
                            poliline.End = p1pl.End;
                            listPoliline.Add(poliline);
                        }

                        ApplicationService.DatiSpringData2DEntity.listLineePoligono = listPoliline;
                    }
                    else {

                        ApplicationService.DatiSpringData2DEntity.listLineePoligono = null;
                    }
             


                }
                else 
                {
                    ApplicationService.DatiSpringData2DEntity.listLineePoligono = null;
                }
   

                //Point nuova gestione

                listPolygon = new List<Simple2DPolygon>();
                // Polygon vertices follow the same rule: null or empty in myCanvasTO becomes null
                // in the entity.
                if (myCanvasTO.listPointPoligono != null)
                {

                    if (myCanvasTO.listPointPoligono.Count>0)
                    {
                        foreach (Simple2DPolygonTO p2pl in myCanvasTO.listPointPoligono)
                        {
                            polygon = new Simple2DPolygon();

                            polygon.pointPoly = p2pl.pointPoly;
                           

                            listPolygon.Add(polygon);
                        }
                        ApplicationService.DatiSpringData2DEntity.listPointPoligono = listPolygon;
                    }
                    else {
                        ApplicationService.DatiSpringData2DEntity.listPointPoligono = null;
                    }
             


                }
                else 
                {
                    ApplicationService.DatiSpringData2DEntity.listPointPoligono = null;
                }
    

        }
        #endregion

 

        

        #region MYDATACanvas

        #region Operazioni
        #region POLIGONO



        //Salvo la geometria del poligono nel canaso TO
        private void canvasTOaddPoligono() 
        {

            // CREO LA MIA LISTA Perchè lui non mi prende le linee leggermente distaccate

            //Ascissa

            foreach (var child in myCanvas.Children)
            {
                // Only Lines with Opacity 0.9, the polygon edges, are stored here.
                Line line = child as Line;
              
                //new
                if (line != null && line.Opacity == 0.9)
                {


                    canvasTOaddLineaPoligono(line);

                }

            }

            //Point nuove

            foreach (var child in myCanvas.Children)
            {
                Polygon polygon = child as Polygon;
                //Poligono
                if (polygon != null)
                {
                    for (int j = 0; j < polygon.Points.Count; j = j + 1)
                    {
                        // Vertices are truncated to whole pixels; for example, (12.9, 7.4) is
                        // stored as (12, 7).
                        System.Drawing.Point punto = new System.Drawing.Point((int)polygon.Points[j].X, (int)polygon.Points[j].Y);


                        canvasTOaddPointPoligono(punto);

                    }



                }

            }
          







        }
        /// <summary>
        /// Removes the stored strut whose start X equals the canvas line's X1 truncated to int, the
        /// same truncation canvasTOaddPuntone used when storing it.
        /// </summary>
        private void canvasTOdeletePuntoneLine(Line line) 
        {
            
            
             if (myCanvasTO.listLineePuntoni != null)
            {
                int i = 0;
                int number = -1;
                foreach (Simple2DLineTO line1 in myCanvasTO.listLineePuntoni)
                {

                    if (line1.Start.X == (int)line.X1) 
                    {
                        number = i;
                    }
                    i = i + 1;
                }

                // The strut is matched only on the truncated start X. The last entry with that X
                // wins. With no match, number stays -1 and nothing is removed.
                if (number >= 0)
                {
                    myCanvasTO.listLineePuntoni.Remove(myCanvasTO.listLineePuntoni[number]);
                }

            }
        }

        //new
        private void canvasTOdeletePoligono() 
        {

             // Clears and nulls the polygon line list and nulls the vertex list; calling it again
             // with nothing stored changes nothing.
             if (myCanvasTO.listLineePoligono != null)
            {
                myCanvasTO.listLineePoligono.RemoveRange(0, myCanvasTO.listLineePoligono.Count);
                myCanvasTO.listLineePoligono = null;
            }
            myCanvasTO.listPointPoligono = null;

        }


        /// <summary>
        /// Appends one vertex to the stored list; a null list is treated as empty and replaced by a
        /// one-entry list.
        /// </summary>
        private void canvasTOaddPointPoligono(System.Drawing.Point pointPoly) 
        {

            Simple2DPolygonTO myPointPoly = new Simple2DPolygonTO();
            List<Simple2DPolygonTO> mylist = new List<Simple2DPolygonTO>();
              if (myCanvasTO.listPointPoligono != null)
            {

                foreach (Simple2DPolygonTO p1 in myCanvasTO.listPointPoligono) 
                {
                    myPointPoly.pointPoly = p1.pointPoly;
                    mylist.Add(myPointPoly);
                }
                myPointPoly.pointPoly = pointPoly;
                mylist.Add(myPointPoly);
            }
            else
            {
                myPointPoly.pointPoly = pointPoly;
                mylist.Add(myPointPoly);
            }
            myCanvasTO.listPointPoligono = mylist;
        }


        private void canvasTOaddLineaPoligono(Line line)
        { 
        
            // Endpoints are truncated to int before storing, so the stored edge can be up to one
            // pixel short of the drawn one.
            System.Drawing.Point pointStart= new System.Drawing.Point((int)line.X1, (int)line.Y1);
            System.Drawing.Point pointEnd= new System.Drawing.Point((int)line.X2, (int)line.Y2);

            Simple2DPolilineTO lineaPoligono = new Simple2DPolilineTO();
            List<Simple2DPolilineTO> mylist = new List<Simple2DPolilineTO>();
            if (myCanvasTO.listLineePoligono != null)
            {
               
                foreach (Simple2DPolilineTO line2 in myCanvasTO.listLineePoligono)
                {
                    lineaPoligono.Start = line2.Start;
                    lineaPoligono.End = line2.End;
              
                    mylist.Add(lineaPoligono);
                }
                lineaPoligono.Start = pointStart;
                lineaPoligono.End = pointEnd;
                mylist.Add(lineaPoligono);
            }
            else
            {
                lineaPoligono.Start = pointStart;
                lineaPoligono.End = pointEnd;
                mylist.Add(lineaPoligono);
            }
            myCanvasTO.listLineePoligono = mylist;
        }


        #endregion
        #region PUNTONI
        /// <summary>
        /// Appends one strut with integer endpoints; a null list is treated as empty.
        /// </summary>
        private void canvasTOaddPuntone(Line line)
        { 
        
            System.Drawing.Point pointStart= new System.Drawing.Point((int)line.X1, (int)line.Y1);
            System.Drawing.Point pointEnd= new System.Drawing.Point((int)line.X2, (int)line.Y2);

            Simple2DLineTO lineaPunto = new Simple2DLineTO();
            List<Simple2DLineTO> mylist = new List<Simple2DLineTO>();
            if (myCanvasTO.listLineePuntoni != null)
            {
               
                foreach (Simple2DLineTO line2 in myCanvasTO.listLineePuntoni)
                {
                    lineaPunto.Start = line2.Start;
                    lineaPunto.End = line2.End;
                  

                    mylist.Add(lineaPunto);
                }
                lineaPunto.Start = pointStart;
                lineaPunto.End = pointEnd;
               
                mylist.Add(lineaPunto);
            }
            else
            {
                lineaPunto.Start = pointStart;
                lineaPunto.End = pointEnd;
                

                mylist.Add(lineaPunto);
            }
            myCanvasTO.listLineePuntoni = mylist;
        }
        #endregion
        #region GRIGLIA
        /// <summary>
        /// Appends one grid line with integer endpoints; every grid redraw adds its lines here
        /// again.
        /// </summary>
        private void canvasTOaddGrigliaLine(Line line)
        { 
        
            System.Drawing.Point pointStart= new System.Drawing.Point((int)line.X1, (int)line.Y1);
            System.Drawing.Point pointEnd= new System.Drawing.Point((int)line.X2, (int)line.Y2);

            Simple2DLineTO lineaPunto = new Simple2DLineTO();
            List<Simple2DLineTO> mylist = new List<Simple2DLineTO>();
            if (myCanvasTO.listLineeGriglia != null)
            {
               
                foreach (Simple2DLineTO line2 in myCanvasTO.listLineeGriglia)
                {
                    lineaPunto.Start = line2.Start;
                    lineaPunto.End = line2.End;
                  

                    mylist.Add(lineaPunto);
                }
                lineaPunto.Start = pointStart;
                lineaPunto.End = pointEnd;
               
                mylist.Add(lineaPunto);
            }
            else
            {
                lineaPunto.Start = pointStart;
                lineaPunto.End = pointEnd;
                

                mylist.Add(lineaPunto);
            }
            myCanvasTO.listLineeGriglia = mylist;
        }

        /// <summary>
        /// Appends one grid label with its text, font size and the two position values passed in.
        /// </summary>
        private void canvasTOaddGrigliaText(string texst,double sizee,double set, double top)
        {

            Simple2DTextTO text = new Simple2DTextTO();
        List<Simple2DTextTO> mylist = new List<Simple2DTextTO>();
            if (myCanvasTO.listTextGriglia != null)
            {

                foreach (Simple2DTextTO gridText in myCanvasTO.listTextGriglia)
                {
                    text.Set = gridText.Set;
                    text.Top = gridText.Top;
                    text.Text = gridText.Text;
                    text.Size = gridText.Size;


                    mylist.Add(text);
                }
                text.Set = set;
                text.Top = top;
                text.Text = texst;
                text.Size = sizee;


                mylist.Add(text);
            }
            else
            {
                text.Set = set;
                text.Top = top;
                text.Text = texst;
                text.Size = sizee;


                mylist.Add(text);
            }
            myCanvasTO.listTextGriglia = mylist;
        }


        #endregion



        #endregion

        #region Visualizzazione
        #region POLIGONO
        /// <summary>
        /// A null list draws nothing. Otherwise one Polygon is built from the absolute stored
        /// vertices, and the vertex and edge lists are then rebuilt from the canvas, which adds the
        /// edge lines too.
        /// </summary>
        private void myCanvasAddPolygono(List<Simple2DPolygonTO> Poligono)
        {
            if (Poligono != null)
            {
                Polygon polygon = new Polygon();
                polygon.Stroke = new SolidColorBrush(Colors.Black);
                polygon.StrokeThickness = 1;
                polygon.Opacity = 0.9;


                foreach (Simple2DPolygonTO l in Poligono)
                {
                    polygon.Points.Add(new System.Windows.Point( System.Math.Abs(l.pointPoly.X), System.Math.Abs(l.pointPoly.Y)));
                }
                myCanvas.Children.Add(polygon);
                // Reads back every Polygon on the canvas, not only the one just added.
                myPolygonListPointPopola();
                myPolygonListLinePopola();
            }



        }

    


        /// <summary>
        /// Draws each stored polygon edge as a black line of thickness 2; a null list draws
        /// nothing.
        /// </summary>
        private void myCanvasAddPoligono(List<Simple2DPolilineTO> Poligono)
        {

           


            if (Poligono != null)
            {





                foreach (Simple2DPolilineTO l in Poligono)
                {
                    Line line1 = new Line();
                    line1.X1 = l.Start.X;
                    line1.Y1 = l.Start.Y;
                    line1.X2 = l.End.X;
                    line1.Y2 = l.End.Y;
                    // Opacity 0.9 tags these lines as polygon edges for hiding and erasing.
                    line1.Opacity = 0.9;
                    line1.Stroke = System.Windows.Media.Brushes.Black;
                    line1.StrokeThickness = 2;
                    myCanvas.Children.Add(line1);



                }





            }



        }


        #endregion

        #region PUNTONI
        /// <summary>
        /// Draws each stored strut; Opacity 0.8 lets PuntoniNoVisible and the eraser find them
        /// later.
        /// </summary>
        private void myCanvasAddPuntoni(List<Simple2DLineTO> Puntoni)
        {
            if (Puntoni != null)
            {

                foreach (Simple2DLineTO l in Puntoni)
                {
                    Line line1 = new Line();
                    line1.X1 = l.Start.X;
                    line1.Y1 = l.Start.Y;
                    line1.X2 = l.End.X;
                    line1.Y2 = l.End.Y;
                    line1.Opacity = 0.8;
                    line1.Stroke = System.Windows.Media.Brushes.Black;
                    line1.StrokeThickness = 2;
                    myCanvas.Children.Add(line1);
                }
            }
        }


        /// <summary>
        /// Opacity 0.9 ties the label to polygon erasing; GrigliaCancella also removes it, as it
        /// removes every TextBlock.
        /// </summary>
        private void MyCanvasAddTestoconCoordinate(double xCord, double yCord, string testo)
        {

            TextBlock myTextBlock = new TextBlock();
            myTextBlock.Text = testo;
            myTextBlock.Opacity = 0.9;
            myTextBlock.FontSize = 12;
            Canvas.SetLeft(myTextBlock, xCord);
            Canvas.SetTop(myTextBlock, yCord);
            myCanvas.Children.Add(myTextBlock);

        }
        #endregion
        #endregion

        #region GRIGLIA

        #region TestoenValore
        /// <summary>
        /// Draws the labels first and then the grid lines, using the current steps and start
        /// values.
        /// </summary>
        public void GrigliaCreaConVariante() {

            GrigliaCreazioneTesto();
            GrigliaCreazioneLinee();
        }

        /// <summary>
        /// Removes Lines with Opacity 0.3 and every TextBlock, including section labels; the stored
        /// grid lists in myCanvasTO are not cleared.
        /// </summary>
        public void GrigliaCancella() {



            List<UIElement> toRemove = new List<UIElement>();
            List<UIElement> textBlocksToRemove = new List<UIElement>();
            foreach (UIElement child in myCanvas.Children)
            {
                System.Windows.Shapes.Line line = child as System.Windows.Shapes.Line;
                if (line != null && line.Opacity == 0.3)
                {
                    toRemove.Add(child);
                }
                if (child is TextBlock)
                {
                    textBlocksToRemove.Add(child);


                }
            }
            foreach (UIElement elem in toRemove)
            {
                myCanvas.Children.Remove(elem);
            }

            foreach (UIElement elem in textBlocksToRemove)
            {
                myCanvas.Children.Remove(elem);
            }
        }

        #region testo
        /// <summary>
        /// The left label column steps by MyScaleDeltaX and the right column by MyScaleDeltaY, each
        /// label 10 more than the previous one starting from (int)MyYStart. Example: Height 700 and
        /// step 10 give Hh from 0 to 90, so ten labels at tops -6, 64, and so on up to 624.
        /// </summary>
        private void GrigliaCreazioneTesto()
        {

            TextBlock myTextBlock = new TextBlock();
            myTextBlock.Text = "Y";
            myTextBlock.FontSize = 12;
            Canvas.SetLeft(myTextBlock, 5);
            Canvas.SetTop(myTextBlock, 0);
            myCanvas.Children.Add(myTextBlock);
            // GRIGLIA
            canvasTOaddGrigliaText(myTextBlock.Text, myTextBlock.FontSize, 0, 0);
            // GRIGLIA
            //Verticale
            TextBlock myTextBlock1;
            // Any fractional part of the pan offset is dropped from the label values.
            int j2 = (int)MyYStart;
            //Parte di Vetica Che aumenta verso il basso
            for (int Hh = 0; Hh < myCanvas.Height / 7 - 6; Hh = Hh + (int)this.MyScaleDeltaX)
            {
                myTextBlock1 = new TextBlock();
                myTextBlock1.Text = j2.ToString();
                myTextBlock1.FontSize = 8;
                Canvas.SetLeft(myTextBlock1, 5);
                Canvas.SetTop(myTextBlock1, Hh * 7 - 6);

                myCanvas.Children.Add(myTextBlock1);
                canvasTOaddGrigliaText(myTextBlock1.Text, myTextBlock1.FontSize, 0, Hh - 6);

                j2 = j2 + 10;
            }
            //Verticale
            TextBlock myTextBlock2;
            int j1 = (int)MyYStart;
            for (int Hh = 0; Hh < myCanvas.Height / 7 - 6; Hh = Hh + (int)this.MyScaleDeltaY)
            {
                myTextBlock2 = new TextBlock();
                myTextBlock2.Text = j1.ToString();
                myTextBlock2.FontSize = 8;
                Canvas.SetLeft(myTextBlock2, myCanvas.Width - 35);
                Canvas.SetTop(myTextBlock2, Hh * 7 - 6);
                myCanvas.Children.Add(myTextBlock2);
                canvasTOaddGrigliaText(myTextBlock2.Text, myTextBlock2.FontSize, myCanvas.Width, Hh - 6);

                j1 = j1 + 10;
            }

            // ORIZZONTALE
            TextBlock myTextBlock3 = new TextBlock();
            myTextBlock3.Text = "X";
            myTextBlock3.FontSize = 12;
            Canvas.SetLeft(myTextBlock3, myCanvas.Width - 30);
            Canvas.SetTop(myTextBlock3, myCanvas.Height - 131);
            myCanvas.Children.Add(myTextBlock3);
            // GRIGLIA
            canvasTOaddGrigliaText(myTextBlock3.Text, myTextBlock3.FontSize, myCanvas.Width, myCanvas.Height);
            //Orizzontale
            int j = (int)MyXStart;
            // The bottom row and the top row both start at (int)MyXStart and add 10 per step,
            // placed at i*7-4.
            for (int i = 0; i < myCanvas.Width * 7 - (int)this.MyScaleDeltaX; i = i + (int)this.MyScaleDeltaX)
            {
                TextBlock myTextBlock4 = new TextBlock();
                myTextBlock4.Text = j.ToString();
                myTextBlock4.FontSize = 8;
                Canvas.SetLeft(myTextBlock4, i * 7 - 4);
                Canvas.SetTop(myTextBlock4, myCanvas.Height - 130);
                myCanvas.Children.Add(myTextBlock4);
                canvasTOaddGrigliaText(myTextBlock4.Text, myTextBlock4.FontSize, i - 6, myCanvas.Height-4);
                // GRIGLIA
                j = j + 10;

            }
            //Orizzontale
            int j22 = (int)MyXStart;
            for (int i = 0; i < myCanvas.Width * 7 - (int)this.MyScaleDeltaX; i = i + (int)this.MyScaleDeltaX)
            {
                TextBlock myTextBlock4 = new TextBlock();
                myTextBlock4.Text = j22.ToString();
                myTextBlock4.FontSize = 8;
                Canvas.SetLeft(myTextBlock4, i * 7 - 4);
                Canvas.SetTop(myTextBlock4, 0);
                myCanvas.Children.Add(myTextBlock4);
                canvasTOaddGrigliaText(myTextBlock4.Text, myTextBlock4.FontSize, i - 6, 0);
                // GRIGLIA
                j22 = j22 + 10;

            }



        }

        /// <summary>
        /// Same label layout with fixed loop limits of 100 and 220 and labels starting at 0; it
        /// also sets a zero step to 10 so the loops advance.
        /// </summary>
        private void GrigliaCreazioneTestoBackUp()
        {
            if (MyScaleDeltaY == 0)
            {
                MyScaleDeltaY = 10;
            }
            if (MyScaleDeltaX == 0)
            {
                MyScaleDeltaX = 10;
            }
            TextBlock myTextBlock = new TextBlock();
            myTextBlock.Text = "Y";
            myTextBlock.FontSize = 12;
            Canvas.SetLeft(myTextBlock, 0);
            Canvas.SetTop(myTextBlock, 0);
            myCanvas.Children.Add(myTextBlock);
            // GRIGLIA
            canvasTOaddGrigliaText(myTextBlock.Text, myTextBlock.FontSize, 0, 0);
            // GRIGLIA
            //Verticale
            TextBlock myTextBlock1;
            int j2 = 0;
            //Parte di Vetica Che aumenta verso il basso
            for (int Hh = 0; Hh < 100; Hh = Hh + (int)this.MyScaleDeltaY)
            {
                myTextBlock1 = new TextBlock();
                myTextBlock1.Text = j2.ToString();
                myTextBlock1.FontSize = 8;
                Canvas.SetLeft(myTextBlock1, 0);
                Canvas.SetTop(myTextBlock1, Hh * 7 - 6);

                myCanvas.Children.Add(myTextBlock1);
                canvasTOaddGrigliaText(myTextBlock1.Text, myTextBlock1.FontSize, 0, Hh - 6);

                j2 = j2 + 10;
            }
            //Verticale
            TextBlock myTextBlock2;
            int j1 = 0;
            for (int Hh = 0; Hh < 100; Hh = Hh + (int)this.MyScaleDeltaY)
            {
                myTextBlock2 = new TextBlock();
                myTextBlock2.Text = j1.ToString();
                myTextBlock2.FontSize = 8;
                Canvas.SetLeft(myTextBlock2, myCanvas.Width - 40);
                Canvas.SetTop(myTextBlock2, Hh * 7 - 6);
                myCanvas.Children.Add(myTextBlock2);
                canvasTOaddGrigliaText(myTextBlock2.Text, myTextBlock2.FontSize, myCanvas.Width, Hh - 6);

                j1 = j1 + 10;
            }

            // ORIZZONTALE
            TextBlock myTextBlock3 = new TextBlock();
            myTextBlock3.Text = "X";
            myTextBlock3.FontSize = 12;
            Canvas.SetLeft(myTextBlock3, myCanvas.Width);
            Canvas.SetTop(myTextBlock3, myCanvas.Height);
            myCanvas.Children.Add(myTextBlock3);
            // GRIGLIA
            canvasTOaddGrigliaText(myTextBlock3.Text, myTextBlock3.FontSize, myCanvas.Width, myCanvas.Height);
            //Orizzontale
            int j = 0;
            for (int i = 0; i < 220; i = i + (int)this.MyScaleDeltaX)
            {
                TextBlock myTextBlock4 = new TextBlock();
                myTextBlock4.Text = j.ToString();
                myTextBlock4.FontSize = 8;
                Canvas.SetLeft(myTextBlock4, i * 7 - 6);
                Canvas.SetTop(myTextBlock4, myCanvas.Height - 40);
                myCanvas.Children.Add(myTextBlock4);
                canvasTOaddGrigliaText(myTextBlock4.Text, myTextBlock4.FontSize, i - 6, myCanvas.Height-4);
                // GRIGLIA
                j = j + 10;

            }
            //Orizzontale
            int j22 = 0;
            for (int i = 0; i < 220; i = i + (int)this.MyScaleDeltaX)
            {
                TextBlock myTextBlock4 = new TextBlock();
                myTextBlock4.Text = j22.ToString();
                myTextBlock4.FontSize = 8;
                Canvas.SetLeft(myTextBlock4, i * 7 - 6);
                Canvas.SetTop(myTextBlock4, 0);
                myCanvas.Children.Add(myTextBlock4);
                canvasTOaddGrigliaText(myTextBlock4.Text, myTextBlock4.FontSize, i - 6, 0);
                // GRIGLIA
                j22 = j22 + 10;

            }

        }
        #endregion

        /// <summary>
        /// Scales x by ActualWidth/Width and divides by 7; for a canvas drawn at its set width,
        /// x=70 gives 10.
        /// </summary>
        double ConvertLarghezza(double x, Canvas mycanvas)
        {
            return((x) *((mycanvas.ActualWidth / (mycanvas.Width)))/7);
        }
        /// <summary>
        /// Vertical counterpart of ConvertLarghezza; y=140 with ActualHeight equal to Height gives
        /// 20.
        /// </summary>
        double ConvertAltezza(double y, Canvas mycanvas)
        {
            return((y) *((mycanvas.ActualHeight / (mycanvas.Height)))/7);
        }
        #endregion
        #region Line
        /// <summary>
        /// Draws vertical lines at x=j3*7 from y=15 to Height-130, and horizontal lines at y=j*7
        /// from x=15 to Width-40. Each line uses Opacity 0.3, which GrigliaCancella removes, and is
        /// also appended to myCanvasTO.
        /// </summary>
        private void GrigliaCreazioneLinee()
        {

            int j3 = (int)MyScaleDeltaX;


            //Asse orizzontali
            while (j3 < myCanvas.Width - 42)
            {
                Line line = new Line();
                line.Stroke = System.Windows.Media.Brushes.Black;
                line.Opacity = 0.3;
                line.StrokeThickness = 0.5;
                line.X1 = j3 * 7;
                line.Y1 = 15;
                line.X2 = j3 * 7;
                line.Y2 = myCanvas.Height - 130;
                myCanvas.Children.Add(line);
                canvasTOaddGrigliaLine(line);

                j3 = j3 + (int)this.MyScaleDeltaX;

            }
            //Asse verticale
            int j = (int)MyScaleDeltaY;
            // Example: Height 700 and step 10 give j from 10 to 90, so lines at y=70 and every 70
            // down to 630.
            while (j < myCanvas.Height / 7 - 6)
            {
                Line line = new Line();
                line.Stroke = System.Windows.Media.Brushes.Black;
                line.StrokeThickness = 0.5;
                line.Opacity = 0.3;
                line.X1 = 15;
                line.Y1 = j * 7;
                line.X2 = myCanvas.Width - 40;
                line.Y2 = j * 7;
                myCanvas.Children.Add(line);
                canvasTOaddGrigliaLine(line);
                j = j + (int)this.MyScaleDeltaY;

            }
        }
       
        #endregion



            #region VISUALIZZAZIONE
        /// <summary>
        /// A new settings object replaces myCanvasTO.Setting on each call, taking strut visibility
        /// from MyPuntoni. Showing draws the stored polygon lines only when some are stored.
        /// </summary>
        private void RefreshPoligono(bool poligono)
        {

            Simple2DSettingTO mySetting = new Simple2DSettingTO();


            if (poligono)
            {

                if (myCanvasTO.listLineePoligono != null)
                {
                    PoligonoVisible(myCanvasTO.listLineePoligono);
                    mySetting.VisiblePoligono = true;
                }
                
            }
            else
            {
                PoligonoNoVisible();
                mySetting.VisiblePoligono = false;
            }



            mySetting.VisibleHandle = true;
            mySetting.VisiblePuntoni = MyPuntoni;
            mySetting.VisibleGriglia = true;


            myCanvasTO.Setting = mySetting;
        }

        /// <summary>
        /// Redraws the stored grid lines and labels. Both lists must be non-null, meaning the grid
        /// was drawn at least once; otherwise the loops throw.
        /// </summary>
        private void RefreshGriglia(bool griglia)
        {
            Simple2DSettingTO mySetting = new Simple2DSettingTO();





            GrigliaVisible(myCanvasTO);



            mySetting.VisibleGriglia = true;
            mySetting.VisibleHandle = true;
            mySetting.VisiblePoligono = MyPoligono;
            mySetting.VisiblePuntoni = MyPuntoni;


            myCanvasTO.Setting = mySetting;

        }


        /// <summary>
        /// Same pattern as RefreshPoligono for struts; polygon visibility is copied from
        /// _myPoligono so the stored settings stay consistent.
        /// </summary>
        private void RefreshPuntoni(bool puntoni)
        {
            Simple2DSettingTO mySetting = new Simple2DSettingTO();
            if (puntoni)
            {
                if (myCanvasTO.listLineePuntoni != null)
                {
                    PuntoniVisible(myCanvasTO.listLineePuntoni);
                    mySetting.VisiblePuntoni = true;
                }



                
            }
            else
            {
                PuntoniNoVisible();
                mySetting.VisiblePuntoni = false;
           
            }
            mySetting.VisibleGriglia = true;
            mySetting.VisibleHandle = true;
            mySetting.VisiblePoligono = _myPoligono;

            myCanvasTO.Setting = mySetting;
        }
        /// <summary>
        /// Grid text is redrawn with Opacity 0.8 rather than the default used when labels are first
        /// created.
        /// </summary>
        private void GrigliaVisible(SpringData2DEntityTO CanvasTo)
        {

            foreach (Simple2DLineTO l in CanvasTo.listLineeGriglia)
            {
                Line line1 = new Line();
                line1.Opacity = 0.3;
                line1.X1 = l.Start.X;
                line1.Y1 = l.Start.Y;
                line1.X2 = l.End.X;
                line1.Y2 = l.End.Y;
                line1.Stroke = System.Windows.Media.Brushes.Black;
                line1.StrokeThickness = .5 ;
                myCanvas.Children.Add(line1);

            }

            foreach (Simple2DTextTO l in CanvasTo.listTextGriglia)
            {
                TextBlock myTextBlock = new TextBlock();
                myTextBlock.Text = l.Text;
                myTextBlock.Opacity = 0.8;
                myTextBlock.FontSize = l.Size;
                Canvas.SetLeft(myTextBlock, l.Set);
                Canvas.SetTop(myTextBlock, l.Top);
                myCanvas.Children.Add(myTextBlock);

            }


        }
        /// <summary>
        /// Places one handle per vertex; for a vertex at (100,50) the handle's corner is at
        /// (94,44), which centres the 12-wide ellipse on the vertex.
        /// </summary>
        private void HandlePoligonoVisible()
        {


            Ellipse child = new Ellipse();

            myPolygonListPointPopola();

            //Visualizzare all'inizio le ellissi

            for (int i = 0; i < myPolygonListPoint.Count; i = i + 1) 
            {

                child = EllipseCrea(System.Math.Abs(myPolygonListPoint[i].X)-6, System.Math.Abs(myPolygonListPoint[i].Y)-6);
                myCanvas.Children.Add(child);
                
            }


        }

        /// <summary>
        /// Removes only ellipses with Opacity 0.9, the handle tag set by EllipseCrea.
        /// </summary>
        private void HandlePoligonoNoVisible()
        {


            // Per eliminare dal canvas le ellissi del poligono
            List<UIElement> toRemove = new List<UIElement>();
            foreach (UIElement child in myCanvas.Children)
            {
                Ellipse ellisse = child as Ellipse;
                if (ellisse != null && ellisse.Opacity == 0.9)
                {
                    toRemove.Add(child);
                }
            }
            foreach (UIElement elem in toRemove)
            {
                myCanvas.Children.Remove(elem);
            }


        }

        


        /// <summary>
        /// Adds one Opacity 0.8 line per stored strut; hiding and showing again repeats this, so
        /// showing twice without hiding draws duplicates.
        /// </summary>
        private void PuntoniVisible(List<Simple2DLineTO> LineePuntoni)
        {

            foreach (Simple2DLineTO l in LineePuntoni)
            {
                Line line1 = new Line();
                line1.Opacity = 0.8;
                line1.X1 = l.Start.X;
                line1.Y1 = l.Start.Y;
                line1.X2 = l.End.X;
                line1.Y2 = l.End.Y;
                line1.Stroke = System.Windows.Media.Brushes.Black;
                line1.StrokeThickness = 2;
                myCanvas.Children.Add(line1);

            }

           


        }

        /// <summary>
        /// Removes every Line with Opacity 0.8, including a strut still being drawn if it has
        /// already moved.
        /// </summary>
        private void PuntoniNoVisible()
        {


            // Per eliminare dal canvas le linee dei puntoni
            List<UIElement> toRemove = new List<UIElement>();
            foreach (UIElement child in myCanvas.Children)
            {
                System.Windows.Shapes.Line line = child as System.Windows.Shapes.Line;
                if (line != null && line.Opacity == 0.8)
                {
                    toRemove.Add(child);
                }
            }
            foreach (UIElement elem in toRemove)
            {
                myCanvas.Children.Remove(elem);
            }




        }



        /// <summary>
        /// Adds one Opacity 0.9 line per stored polygon edge.
        /// </summary>
        private void PoligonoVisible(List<Simple2DPolilineTO> LineePoligono)
        {

            foreach (Simple2DPolilineTO l in LineePoligono)
            {
                Line line1 = new Line();
                line1.Opacity = 0.9;
                line1.X1 = l.Start.X;
                line1.Y1 = l.Start.Y;
                line1.X2 = l.End.X;
                line1.Y2 = l.End.Y;
                line1.Stroke = System.Windows.Media.Brushes.Black;
                line1.StrokeThickness = 2;
                myCanvas.Children.Add(line1);

            }




        }

        /// <summary>
        /// Removes every Line with Opacity 0.9; the Polygon element itself stays, since it is not a
        /// Line.
        /// </summary>
        private void PoligonoNoVisible()
        {


            // Per eliminare dal canvas le linee del poligono precedente
            List<UIElement> toRemove = new List<UIElement>();
            foreach (UIElement child in myCanvas.Children)
            {
                System.Windows.Shapes.Line line = child as System.Windows.Shapes.Line;
                if (line != null && line.Opacity == 0.9)
                {
                    toRemove.Add(child);
                }
            }
            foreach (UIElement elem in toRemove)
            {
                myCanvas.Children.Remove(elem);
            }




        }


        #endregion



        #region recalculate
        /// <summary>
        /// Applies the last pan step to what is drawn; polygon vertices are shifted by MyDeltaX and
        /// MyDeltaY.
        /// </summary>
        private void recalculatePan()
        {
            //Rilinee
            recalculatePuntoniPan();
            recalculatePoligonoPan();

        }
        private void recalculatePuntoniPan()
        {
        }

        /// <summary>
        /// Runs after the zoom-out step has raised the scale.
        /// </summary>
        private void recalculateUp()
        {

            recalculatePuntoniUp();
            recalculatePoligonoUp();

        }
        /// <summary>
        /// Runs after the zoom-in step has lowered the scale.
        /// </summary>
        private void recalculateDown()
        {

            recalculatePuntoniDown();
            recalculatePoligonoDown();

        }

        private void recalculatePuntoniUp()
        {
        }

        private void recalculatePuntoniDown()
        {
        }

        /// <summary>
        /// The scale was just lowered, so the old scale is s+1. Example: scale 11 becomes 10 and a
        /// vertex at 110 becomes 110 / 11 * 10 = 100.
        /// </summary>
        private void recalculatePoligonoDown()
        {

            for (int i = 0; i < myCanvas.Children.Count; i = i + 1)
            {
                Polygon polygon = myCanvas.Children[i] as Polygon;
                if (polygon != null)
                {
                      for (int jj = 0; jj < polygon.Points.Count; jj++)
                        {
                            myPointPolygonRecalculate.X = polygon.Points[jj].X / (MyScaleDeltaX+1) * MyScaleDeltaX;
                            myPointPolygonRecalculate.Y = polygon.Points[jj].Y / (MyScaleDeltaY+1) * MyScaleDeltaY;
                            polygon.Points[jj] = myPointPolygonRecalculate; 



                        }

                        // Points were replaced in place, so the Polygon is asked to re-arrange.
                        polygon.InvalidateArrange();

                }

            }


        }
        private void recalculatePoligonoUp()
        {

            for (int i = 0; i < myCanvas.Children.Count; i = i + 1)
            {
                Polygon polygon = myCanvas.Children[i] as Polygon;
                if (polygon != null)
                {
                        for (int jj = 0; jj < polygon.Points.Count; jj++)
                        {
                            // Runs after the zoom-out step has already raised the scale, so the
                            // old scale is s-1. Example: scale 10 -> 11, a vertex at 100 becomes
                            // 100 / 10 * 11 = 110.
                            myPointPolygonRecalculate.X = polygon.Points[jj].X / (MyScaleDeltaX - 1) * MyScaleDeltaX;
                            myPointPolygonRecalculate.Y = polygon.Points[jj].Y / (MyScaleDeltaY - 1) * MyScaleDeltaY; 
                            polygon.Points[jj] = myPointPolygonRecalculate; 



                        }

                        polygon.InvalidateArrange();

                }

            }
            
        }

        /// <summary>
        /// Example: dragging 20 pixels right sets MyDeltaX to 20, so a vertex at (100,50) moves to
        /// (120,50).
        /// </summary>
        private void recalculatePoligonoPan()
        {

            for (int i = 0; i < myCanvas.Children.Count; i = i + 1)
            {
                Polygon polygon = myCanvas.Children[i] as Polygon;
                if (polygon != null)
                {
                        for (int jj = 0; jj < polygon.Points.Count; jj++)
                        {
                            myPointPolygonRecalculate.X = polygon.Points[jj].X + MyDeltaX;
                            myPointPolygonRecalculate.Y = polygon.Points[jj].Y + MyDeltaY;
                            polygon.Points[jj] = myPointPolygonRecalculate;
                        }

                        polygon.InvalidateArrange();

                }

            }

        }

        #endregion
        #region Logger
        /// <summary>
        /// One logger is shared by every instance of this view model and is used for the command
        /// debug messages.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(DisegnaDatiVincoloViewModel));
        #endregion


        #endregion

        #endregion

    }
}
