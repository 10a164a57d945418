/*
 * Shows the axial-force-versus-bending domain of a design section. The domain outline and the
 * section shape with its rebars are drawn in two OxyPlot models, and the domain points are listed
 * in a grid. SetView must run first: Init builds a table of active ultimate-limit-state design
 * assumptions against stages, then sets Wall_Wall, SelectedSection and BeamElem, whose setters
 * call each other. Choosing a section reloads the domain and the element list, and choosing an
 * element or toggling table cells calls DrawMoment. DrawMoment reads the shared table, DS and
 * _beamElemId and overlays each checked result as black markers. Messenger events close the view
 * when the analysis of the same design section is invalidated or the project is modified or
 * deleted.
 */
using SolreNix;
using VerificationModule.Result;
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Data;
using ParatiePlus.Util;
using PhysicalTypeEnum = ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum;
using PhysicalBase = ParatiePlusModel.Model.PhysicalQuantities.PhysicalBase;
using Environment = ParatiePlusModel.Model.Environment;
using ParatiePlusLocalization;
using VerificationModule.Service;
using OxyPlot.Axes;
using OxyPlot;
using System.Linq;
using OxyPlot.Series;
using OxyPlot.Annotations;
using OxyPlot.Legends;
using DataPoint = OxyPlot.DataPoint;
using log4net;

namespace ParatiePlus.UI.ViewModel
{
    public class ConcreteDomainViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AnalysisPropertyViewModel));

        private ConcreteDomainView _view;
        /// <summary>
        /// Domain loaded for the current SelectedSection. It is replaced on each section change and
        /// read by the point table and both plots.
        /// </summary>
        private CaverDomain _Domain;

        private RelayCommand _tableCommand;
        private RelayCommand _copyCommand;

        public const string ActiveWallsPropertyName = "ActiveWalls";
        public const string Result_WallPropertyName = "Result_Wall";
        public const string Wall_WallPropertyName = "Wall_Wall";
        private string _wall_Wall;
        /// <summary>
        /// Element ids kept in step with the display strings in _beamElems:
        /// GetPossibleResultSources adds to both lists together, so the same index gives the label
        /// and its id.
        /// </summary>
        private List<int> _beamElemsId;
        /// <summary>
        /// Id of the element whose results DrawMoment plots. A negative value makes DrawMoment draw
        /// nothing.
        /// </summary>
        private int _beamElemId = 0;
        public const string BeamElemsPropertyName = "BeamElems";
        public const string BeamElemPropertyName = "BeamElem";
        public const string DesignSectionTOPropertyName = "DesignSectionTO";
        private string _designSectionTO; //label
        public const string DesignCodeTOPropertyName = "DesignCodeTO";
        private string _designCodeTO; //label
        public const string fyPropertyName = "fy";
        private PhysicalBase _fy; //label
        public const string fcPropertyName = "fc";
        private PhysicalBase _fc; //label
        public const string gamma_sPropertyName = "gamma_s";
        private PhysicalBase _gamma_s; //label
        public const string gamma_cPropertyName = "gamma_c";
        private PhysicalBase _gamma_c; //label

        public const string AvailableSectionPropertyName = "AvailableSection";
        private List<string> _availableSection;
        public const string SelectedSectionPropertyName = "SelectedSection";
        private string _selectedSection;

        private List<string> _activeWalls = new List<string>();
        private string _result_Wall = "";
        private List<string> _beamElems = new List<string>();
        private string _beamElem = "";
        /// <summary>
        /// Set by ExecuteSelect_DeselectAllCommand's next action. It starts true, so the first call
        /// checks every cell, and it flips after each call.
        /// </summary>
        private bool _selectAll;
        /// <summary>
        /// Selection grid data: a label column, an "Id" column, then one bool column per stage, in
        /// DS.StageList order. Init builds it, and the select methods and DrawMoment read it.
        /// </summary>
        private DataTable table;
        /// <summary>
        /// Design section that was current when Init ran. All assumption, stage and wall lookups
        /// use it.
        /// </summary>
        private DesignSection DS;
        private RelayCommand _select_DeselectAllCommand;
        private RelayCommand _cancelCommand;

        private LinearAxis _xAxisSection = new LinearAxis();
        private LinearAxis _yAxisSection = new LinearAxis();
        private LinearAxis _xAxisDomain = new LinearAxis();
        private LinearAxis _yAxisDomain = new LinearAxis();
        /// <summary>
        /// Shared by both plot views so that each gets the same middle-button pan binding set in
        /// Init.
        /// </summary>
        private PlotController plotController = new PlotController();

        /// <summary>
        /// Builds both plot models with axes labelled in the current unit system. Axis ranges are
        /// set later, when a section is selected, because SelectedSection replaces these axes.
        /// </summary>
        public ConcreteDomainViewModel()
        {
            //Section
            PlotModelSection = new PlotModel();
            PlotModelSection.Title = ConcreteDomainRes.Section;
            PlotModelSection.PlotAreaBorderThickness = new OxyPlot.OxyThickness(0, 0, 0, 0);
            PlotModelSection.PlotMargins = new OxyPlot.OxyThickness(10, 10, 10, 10);
            AddAxisToPlotModel(AxisPosition.Bottom, _xAxisSection, PlotModelSection, "X (" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem) + ")");
            AddAxisToPlotModel(AxisPosition.Left, _yAxisSection, PlotModelSection, "Y (" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem) + ")");
            //Domain
            PlotModelDomain = new PlotModel();
            PlotModelDomain.Title = ConcreteDomainRes.Domain;
            PlotModelDomain.PlotAreaBorderThickness = new OxyPlot.OxyThickness(0, 0, 0, 0);
            PlotModelDomain.PlotMargins = new OxyPlot.OxyThickness(10, 10, 10, 10);
            AddAxisToPlotModel(AxisPosition.Bottom, _xAxisDomain, PlotModelDomain, "Force (" + UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE_PER_UNIT, Environment.CurrentUomSystem) + ")");
            // The domain's vertical axis sits on the right, while the section's sits on the left.
            AddAxisToPlotModel(AxisPosition.Right, _yAxisDomain, PlotModelDomain, "Bending (" + UomSystem.GetUomLabel(PhysicalTypeEnum.MOMENT_PER_UNIT, Environment.CurrentUomSystem) + ")");
        }

        /// <summary>
        /// Entry point after construction. The view must be stored before Init, because Init writes
        /// to the view's grid and plot controls.
        /// </summary>
        public void SetView(ConcreteDomainView view, string dom = null)
        {
            _view = view;
            Init(dom);
        }

        /// <summary>
        /// Undoes the two registrations made in Init. Without it the messenger keeps delivering
        /// project and analysis events to this instance while it is still reachable.
        /// </summary>
        public void Destroy()
        {
            //destroy from viewmodellocator i.e. when closing program or new project
            WeakReferenceMessenger.Default.Unregister<AnalysisEvent<AnalysisMessageTO>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Project>>(this);
        }

        ~ConcreteDomainViewModel()
        {
            Console.WriteLine("******************* DESTR ConcreteDomainViewModel()");
        }

        /// <summary>
        /// Must run only once per instance between Destroy calls, since WeakReferenceMessenger
        /// refuses a second registration of the same message type for the same recipient.
        /// </summary>
        private void Init(string dom = null)
        {
            Console.WriteLine("******************* CONSTR ConcreteDomainViewModel()");

            WeakReferenceMessenger.Default.Register<AnalysisEvent<AnalysisMessageTO>>(this, AnalysisEventHandler);
            WeakReferenceMessenger.Default.Register<Event<Project>>(this, ProjectEventHandler);

            _selectAll = true;

            // DS is assigned before SelectedSection is set below, so that the SelectedSection
            // setter takes the branch that rebuilds the element list.
            DS = ServiceLocator.MainModelService.GetCurrentDesignSection();
            DesignSectionTO = DS.Name;
            table = null;
            table = new DataTable();

            // Both leading columns are read-only so the user can toggle only the stage cells.
            // Column index 2 onward therefore maps to DS.StageList[index - 2].
            DataColumn column = new DataColumn();
            column.ReadOnly = true;
            column.ColumnName = "Design Assumption";
            table.Columns.Add(column);

            DataColumn column1 = new DataColumn();
            column1.ReadOnly = true;
            column1.ColumnName = "Id";
            table.Columns.Add(column1);

            foreach (Stage stage in DS.StageList)
            {
                // The column name has dots replaced by underscores, while the caption keeps the
                // stage name as written for display.
                DataColumn column2 = new DataColumn(GetValidName(stage.Name), typeof(bool));
                column2.Caption = stage.Name;
                table.Columns.Add(column2);
            }


            // Only assumptions that are both active and at the ULTIMATE limit state get a row, so
            // row order follows DesignAssumptionList but can skip entries.
            for (int i = 0; i < DS.DesignAssumptionList.Count; i++)
            {
                if (DS.DesignAssumptionList[i].IsActive)
                {
                    if (DS.DesignAssumptionList[i].LimitState == LimitStateEnum.ULTIMATE)
                    {
                        DataRow dr = table.NewRow();
                        dr["Design Assumption"] = GetValidName(DS.DesignAssumptionList[i].Name);
                        dr["Id"] = DS.DesignAssumptionList[i].Id;
                        for (int j = 2; j < table.Columns.Count; j++)
                        {
                            // A cell starts checked only when the (assumption Id, stage Id) pair
                            // is in the application's envelope set. Example: assumption 4 and
                            // stage 7 are checked if the pair (4, 7) is present, and with no set
                            // at all every cell starts unchecked.
                            Tuple<int, int> pair = new Tuple<int, int>(DS.DesignAssumptionList[i].Id, DS.StageList[j - 2].Id);
                            if (ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope != null && ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope.Contains(pair))
                            {
                                dr[j] = true;
                            }
                            else
                            {
                                dr[j] = false;
                            }
                        }
                        table.Rows.Add(dr);
                    }
                }
            }

            _view.SelectionGrid.DataContext = table.DefaultView;
            _view.SelectionGrid.ColumnWidth = System.Windows.Controls.DataGridLength.Auto;
            // Picks the left wall when it is enabled and otherwise takes the right wall, as the
            // starting wall filter.
            string wsel = ServiceLocator.MainModelService.GetCurrentDesignSection().WallLeft.IsEnabled ? ServiceLocator.MainModelService.GetCurrentDesignSection().WallLeft.Name.ToString() : ServiceLocator.MainModelService.GetCurrentDesignSection().WallRight.ToString();

            // Set while SelectedSection is still null, so the Wall_Wall setter does not rebuild
            // the element list yet. That happens once a section is chosen.
            Wall_Wall = wsel;

            //Caver esegue sempre il calcolo del dominio di rotture e sezione di sintesi
            CaverDomainResultService results = ServiceLocator.VerificationService.GetCaverDomainResultService();
            // The list of sections drives the section chooser. A non-empty dom passed by the
            // caller overrides the default first entry.
            AvailableSection = results.GetAllDomainSection();
            if (AvailableSection != null && AvailableSection.Count > 0)
            {
                if (dom == null || dom == string.Empty) //default is the first non null non empty
                    SelectedSection = AvailableSection[0];
            }
            if (dom != null && dom != string.Empty)
                SelectedSection = dom;

            // Builds the element list for the selected section and wall. Assigning it selects the
            // first element, which sets _beamElemId and calls DrawMoment.
            BeamElems = GetPossibleResultSources();
            if (BeamElems != null && BeamElems.Count > 0)
            {
                BeamElem = BeamElems[0]; //necessario per disegnare il dominio
            }

            // pan support
            plotController.BindMouseDown(OxyMouseButton.Middle, OxyPlot.PlotCommands.PanAt);
            // Both plot views share one controller, so the middle-mouse pan behaves the same in
            // each.
            _view.PlotViewSection.Controller = plotController;
            _view.PlotViewDomain.Controller = plotController;

            // Legend position
            PlotModelSection.Legends.Add(new Legend() { LegendPlacement = LegendPlacement.Outside });
            PlotModelDomain.Legends.Add(new Legend() { LegendPlacement = LegendPlacement.Outside });
            PlotModelSection.PlotType = PlotType.Cartesian;

        }


        public PlotModel PlotModelSection { get; set; }
        public PlotModel PlotModelDomain { get; set; }

        public ConcreteDomainView View
        {
            set { this._view = value; }
        }

        public RelayCommand TableCommand
        {
            get
            {
                return _tableCommand ?? (_tableCommand = new RelayCommand(ExecuteTableCommand));
            }
        }

        /// <summary>
        /// Rebuilds the domain point grid from _Domain: one row per domain point, with column
        /// headers that carry the current force and moment units. Bending is written negated, the
        /// same sign the domain plot uses, so the grid and the curve agree.
        /// </summary>
        private void ExecuteTableCommand()
        {
            DataTable table = new DataTable();
            //unità di misura
            String unitN = "N " + UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE_PER_UNIT, Environment.CurrentUomSystem);
            String unitM = "M " + UomSystem.GetUomLabel(PhysicalTypeEnum.MOMENT_PER_UNIT, Environment.CurrentUomSystem);

            table.Columns.Clear();
            table.Columns.Add(new DataColumn(unitN));
            table.Columns.Add(new DataColumn(unitM));

            DataRow dr = table.NewRow();
            // Rows keep the order of _Domain.domainPoints. An empty list gives a table with
            // headers only.
            foreach (CaverDomain.DomainPoint p in _Domain.domainPoints)
            {
                dr = table.NewRow();
                dr[unitN] = p.axial.Value.Value.ToString();
                dr[unitM] = (-p.bending.Value.Value).ToString();
                table.Rows.Add(dr);
            }

            _view.grid1.DataContext = table;
            _view.grid1.ColumnWidth = System.Windows.Controls.DataGridLength.SizeToCells;
        }

        public RelayCommand CopyCommand
        {
            get
            {
                return _copyCommand ?? (_copyCommand = new RelayCommand(ExecuteCopyCommand));
            }
        }

        /// <summary>
        /// Copies the whole grid with headers, whatever the user had selected. Every cell is
        /// selected first for the copy and then unselected again.
        /// </summary>
        private void ExecuteCopyCommand()
        {
            logger.Debug("ExecuteCopyCommand");
            DataGrid grid = _view.grid1;
            grid.SelectAllCells();
            grid.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
            ApplicationCommands.Copy.Execute(null, grid);
            grid.UnselectAllCells();
        }

        /// <summary>
        /// Filled lazily, only while the list is empty. If no current stage exists, it stays empty
        /// and is retried on the next read.
        /// </summary>
        public List<string> ActiveWalls
        {
            get
            {
                if (_activeWalls.Count <= 0)
                {
                    DesignSection thisObject = ServiceLocator.ApplicationService.CurrentStage != null ? ServiceLocator.ApplicationService.CurrentStage.Parent : null;
                    if (thisObject != null)
                    {
                        logger.Debug("initializing for properties: " + thisObject);
                        // Index 0 takes the left wall and index 1 the right wall, so enabled walls
                        // are listed left first.
                        for (int i = 0; i < 2; i++)
                        {
                            Wall tempW = i < 1 ? thisObject.WallLeft : thisObject.WallRight;
                            if (tempW != null && tempW.IsEnabled)
                            {
                                _activeWalls.Add(tempW.Name);
                            }
                        }
                        // When both walls are enabled, a null entry is appended as a third choice.
                        if (_activeWalls.Count == 2)
                        {
                            _activeWalls.Add(null);
                        }
                    }
                }
                return _activeWalls;
            }
            set
            {
                Set(ActiveWallsPropertyName, ref _activeWalls, value, false);
            }
        }

        /// <summary>
        /// Also raises a change for BeamElems so that bound views re-read the element list.
        /// </summary>
        public string Result_Wall
        {
            get { return _result_Wall; }
            set
            {
                Set(Result_WallPropertyName, ref _result_Wall, value, true);
                RaisePropertyChanged(BeamElemsPropertyName);
            }
        }

        public string Wall_Wall
        {
            get { return _wall_Wall; }
            // Rebuilding the list needs both DS and a selected section, since
            // GetPossibleResultSources filters by this wall and looks up elements by
            // SelectedSection.
            set
            {
                Set(Wall_WallPropertyName, ref _wall_Wall, value, true);
                if (DS != null && SelectedSection != null)
                    BeamElems = GetPossibleResultSources();
                RaisePropertyChanged(BeamElemsPropertyName);
            }
        }

        public List<string> BeamElems
        {
            get { return _beamElems; }
            // Assigning a non-empty list selects its first entry, which runs the BeamElem setter
            // and redraws. A null list, as returned when the wall lookup fails, leaves the
            // selection unchanged.
            set
            {
                Set(BeamElemsPropertyName, ref _beamElems, value, false);
                RaisePropertyChanged(BeamElemPropertyName);
                if (BeamElems != null && BeamElems.Count > 0)
                {
                    BeamElem = BeamElems[0];
                }
            }
        }

        public string BeamElem
        {
            get { return _beamElem; }
            // Maps the chosen label to its element id through the parallel _beamElemsId list. An
            // unknown label gives -1, which makes DrawMoment return early.
            set
            {
                Set(BeamElemPropertyName, ref _beamElem, value, true);
                int i = _beamElems.IndexOf(value);
                if (i < 0)
                    _beamElemId = i;
                else
                    _beamElemId = _beamElemsId[i];

                DrawMoment();
            }
        }

        public string DesignSectionTO
        {
            get { return _designSectionTO; }
            set
            {
                Set(DesignSectionTOPropertyName, ref _designSectionTO, value, true);
            }
        }

        public string DesignCodeTO
        {
            get { return _designCodeTO; }
            set
            {
                Set(DesignCodeTOPropertyName, ref _designCodeTO, value, true);
            }
        }

        public PhysicalBase fy
        {
            get { return _fy; }
            set
            {
                Set(fyPropertyName, ref _fy, value, true);
            }
        }

        public PhysicalBase fc
        {
            get { return _fc; }
            set
            {
                Set(fcPropertyName, ref _fc, value, true);
            }
        }

        public PhysicalBase gamma_s
        {
            get { return _gamma_s; }
            set
            {
                Set(gamma_sPropertyName, ref _gamma_s, value, true);
            }
        }

        public PhysicalBase gamma_c
        {
            get { return _gamma_c; }
            set
            {
                Set(gamma_cPropertyName, ref _gamma_c, value, true);
            }
        }

        public List<string> AvailableSection
        {
            get
            {
                return _availableSection;
            }
            set
            {
                Set(AvailableSectionPropertyName, ref _availableSection, value, true);
            }
        }
        public string SelectedSection
        {
            get
            {
                return _selectedSection;
            }
            // Drives the whole display. It loads the domain for the new section, refreshes the
            // material labels, rebuilds the element list and the point grid, redraws both plots
            // and then overlays the results. If no domain exists for the name, only the name is
            // stored and nothing is redrawn.
            set
            {
                Set(SelectedSectionPropertyName, ref _selectedSection, value, true);

                CaverDomainResultService results = ServiceLocator.VerificationService.GetCaverDomainResultService();
                _Domain = results.GetDomainBySection(SelectedSection);
                if (_Domain != null)
                {
                    // The loaded domain is given the selected name so it carries the same label
                    // shown in the chooser.
                    _Domain.name = SelectedSection;
                    DesignCodeTO = _Domain.code;
                    fy = _Domain.material.fy;
                    fc = _Domain.material.fc;
                    gamma_s = _Domain.material.gammas;
                    gamma_c = _Domain.material.gammac;

                    //aggiorna elementi per disegna resultati
                    if (DS != null)
                    {
                        BeamElems = GetPossibleResultSources();
                    }
                    else if (_beamElems != null && _beamElems.Count > 0) //se proviene da setcurrentdesignsection incapsulata in dispatcher non è stata ancora caricata
                    {
                        _beamElems.Clear();
                    }

                    ExecuteTableCommand();

                    //Domain
                    PlotModelDomain.Axes.Clear();
                    PlotModelDomain.Title = ConcreteDomainRes.Domain + " - " + SelectedSection;
                    _xAxisDomain = new LinearAxis();
                    _yAxisDomain = new LinearAxis();
                    AddAxisToPlotModel(AxisPosition.Bottom, _xAxisDomain, PlotModelDomain, "Force (" + UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE_PER_UNIT, Environment.CurrentUomSystem) + ")");
                    AddAxisToPlotModel(AxisPosition.Right, _yAxisDomain, PlotModelDomain, "Bending (" + UomSystem.GetUomLabel(PhysicalTypeEnum.MOMENT_PER_UNIT, Environment.CurrentUomSystem) + ")");
                    double[] minmax = GetMinMax(_Domain.domainPoints);
                    // Each axis range is widened by 20% of the data span on both sides. Example:
                    // axial from -500 to 1500 gives an offset of 400, so the axis runs from -900
                    // to 1900. GetMinMax reads raw bending, while the plot shows it negated, so
                    // the y range is mirrored to match the drawn values.
                    double offset = (minmax[1] - minmax[0]) * 0.2;
                    _xAxisDomain.Minimum = minmax[0] - offset;
                    _xAxisDomain.Maximum = minmax[1] + offset;
                    offset = (minmax[3] - minmax[2]) * 0.2;
                    _yAxisDomain.Minimum = -minmax[3] - offset;
                    _yAxisDomain.Maximum = -minmax[2] + offset;

                    PlotModelDomain.Series.Clear();
                    LineSeries series = new LineSeries();
                    int k;
                    // The loop runs once past the last index and reuses point 0, which closes the
                    // outline. Example: three domain points produce four plotted points, p0, p1,
                    // p2 and p0 again.
                    for (int i = 0; i <= _Domain.domainPoints.Count; i++)
                    {
                        if (i == _Domain.domainPoints.Count)
                            k = 0;
                        else
                            k = i;
                        // Bending is plotted negated, matching the grid from ExecuteTableCommand
                        // and the mirrored y range set above.
                        series.Points.Add(new DataPoint(_Domain.domainPoints[k].axial.Value.Value, -_Domain.domainPoints[k].bending.Value.Value));
                    }
                    series.Color = OxyColors.Orange;
                    PlotModelDomain.Series.Add(series);

                    //Section
                    PlotModelSection.Axes.Clear();
                    _xAxisSection = new LinearAxis();
                    _yAxisSection = new LinearAxis();
                    AddAxisToPlotModel(AxisPosition.Bottom, _xAxisSection, PlotModelSection, "X (" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem) + ")");
                    AddAxisToPlotModel(AxisPosition.Left, _yAxisSection, PlotModelSection, "Y (" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem) + ")");
                    minmax = GetMinMax(_Domain.sectionPoints);
                    // The section range is widened by 20% of the span on each side, like the
                    // domain range, but without mirroring, because the section coordinates are
                    // plotted as they are.
                    offset = (minmax[1] - minmax[0]) * 0.2;
                    _xAxisSection.Minimum = minmax[0] - offset;
                    _xAxisSection.Maximum = minmax[1] + offset;
                    offset = (minmax[3] - minmax[2]) * 0.2;
                    _yAxisSection.Minimum = minmax[2] - offset;
                    _yAxisSection.Maximum = minmax[3] + offset;

                    PlotModelSection.Series.Clear();
                    series = new LineSeries();
                    // The same closing trick as the domain outline: the first section point is
                    // appended again at the end.
                    for (int i = 0; i <= _Domain.sectionPoints.Count; i++)
                    {
                        if (i == _Domain.sectionPoints.Count)
                            k = 0;
                        else
                            k = i;
                        series.Points.Add(new DataPoint(_Domain.sectionPoints[k].x.Value.Value, _Domain.sectionPoints[k].y.Value.Value));
                    }
                    series.Color = OxyColors.DarkOrange;
                    PlotModelSection.Series.Add(series);

                    PlotModelSection.Annotations.Clear();
                    // Each rebar is a filled black circle centred on its coordinates. Its width
                    // and height are twice the radius, so it is drawn at its true diameter in plot
                    // units.
                    for (int i = 0; i < _Domain.rebars.Count; i++)
                    {
                        var ellipse = new EllipseAnnotation();
                        ellipse.X = _Domain.rebars[i].x.Value.Value;
                        ellipse.Y = _Domain.rebars[i].y.Value.Value;
                        ellipse.Width = _Domain.rebars[i].r.Value.Value * 2;
                        ellipse.Height = ellipse.Width;
                        ellipse.Fill = OxyColor.FromRgb(0, 0, 0);
                        ellipse.StrokeThickness = 2;
                        ellipse.Text = null;
                        PlotModelSection.Annotations.Add(ellipse);
                    }

                    PlotModelSection.InvalidatePlot(true);

                    //Momento 2
                    DrawMoment();
                }
            }
        }

        public RelayCommand Select_DeselectAllCommand
        {
            get
            {
                return _select_DeselectAllCommand ?? (_select_DeselectAllCommand = new RelayCommand(ExecuteSelect_DeselectAllCommand));
            }
        }

        /// <summary>
        /// Sets every bool cell to the current _selectAll value and then flips it, so the calls
        /// alternate between checking all and unchecking all. Only bool cells change, so the label
        /// and Id columns are skipped by the type check.
        /// </summary>
        private void ExecuteSelect_DeselectAllCommand()
        {
            logger.Debug("ExecuteSelect_DeselectAllCommand");
            foreach (DataRow row in table.Rows)
            {
                for (int i = 0; i < row.ItemArray.Length; i++)
                {
                    if (row[i].GetType() == typeof(bool))
                    {
                        if (_selectAll)
                        {
                            row[i] = true;
                        }
                        else
                        {
                            row[i] = false;
                        }
                    }
                }
            }
            _selectAll = !_selectAll;
            DrawMoment();
        }

        /// <summary>
        /// Checks the given column in every row, without a type check. The index is expected to be
        /// a stage column, 2 or higher.
        /// </summary>
        public void SelectAllInColumn(int columnIndex)
        {
            foreach (DataRow R in table.Rows)
            {
                R[columnIndex] = true;
            }
            DrawMoment();
        }

        /// <summary>
        /// Finds the row whose Id column text equals DA and flips every bool cell in it. Only the
        /// first matching row is changed, and no match leaves the table untouched but still
        /// redraws.
        /// </summary>
        public void SelectOrDeselectRowItems(string DA)
        {
            foreach (DataRow R in table.Rows)
            {
                string daName = R[1].ToString();
                if (DA.Equals(daName))
                {
                    for (int i = 1; i < R.ItemArray.Length; i++)
                    {
                        if (R[i].GetType() == typeof(bool))
                        {
                            if ((bool)R[i])
                            {
                                R[i] = false;
                            }
                            else
                            {
                                R[i] = true;
                            }
                        }
                    }
                    break;
                }
            }
            DrawMoment();
        }

        /// <summary>
        /// Flips the single cell at index in the first row whose Id column text equals DA. If that
        /// cell is not a bool, nothing changes.
        /// </summary>
        public void SelectOrDeselectItem(string DA, int index)
        {
            foreach (DataRow R in table.Rows)
            {
                string daName = R[1].ToString();
                if (DA.Equals(daName))
                {
                    if (R[index].GetType() == typeof(bool))
                    {
                        if ((bool)R[index])
                        {
                            R[index] = false;
                            break;
                        }
                        else
                        {
                            R[index] = true;
                            break;
                        }
                    }
                    break;
                }
            }
            DrawMoment();
        }

        /// <summary>
        /// Used for both the stage column names and the assumption labels, so every dot becomes an
        /// underscore.
        /// </summary>
        private string GetValidName(string originalName)
        {
            return originalName.Replace(".", "_");
        }

        /// <summary>
        /// Returns [min axial, max axial, min bending, max bending]. With an empty list the minima
        /// stay at double.MaxValue and the maxima at double.MinValue.
        /// </summary>
        private double[] GetMinMax(List<CaverDomain.DomainPoint> dp)
        {
            double[] ris = new double[4];
            ris[0] = ris[2] = double.MaxValue;
            ris[1] = ris[3] = double.MinValue;
            for (int i = 0; i < dp.Count; i++)
            {
                // Each point is compared with both the minimum and the maximum, so the first
                // point sets both.
                if (dp[i].axial.Value.Value < ris[0])
                    ris[0] = dp[i].axial.Value.Value;
                if (dp[i].axial.Value.Value > ris[1])
                    ris[1] = dp[i].axial.Value.Value;
                if (dp[i].bending.Value.Value < ris[2])
                    ris[2] = dp[i].bending.Value.Value;
                if (dp[i].bending.Value.Value > ris[3])
                    ris[3] = dp[i].bending.Value.Value;
            }
            return ris;
        }

        /// <summary>
        /// Same layout as the domain overload, for section coordinates: [min x, max x, min y, max
        /// y].
        /// </summary>
        private double[] GetMinMax(List<CaverDomain.SectionPoint> dp)
        {
            double[] ris = new double[4];
            ris[0] = ris[2] = double.MaxValue;
            ris[1] = ris[3] = double.MinValue;
            for (int i = 0; i < dp.Count; i++)
            {
                if (dp[i].x.Value.Value < ris[0])
                    ris[0] = dp[i].x.Value.Value;
                if (dp[i].x.Value.Value > ris[1])
                    ris[1] = dp[i].x.Value.Value;
                if (dp[i].y.Value.Value < ris[2])
                    ris[2] = dp[i].y.Value.Value;
                if (dp[i].y.Value.Value > ris[3])
                    ris[3] = dp[i].y.Value.Value;
            }
            return ris;
        }

        /// <summary>
        /// min becomes the axis Minimum, and max is applied to both the maximum and minimum
        /// padding. Callers that need a fixed range set Minimum and Maximum afterwards, as
        /// SelectedSection does.
        /// </summary>
        private void AddAxisToPlotModel(AxisPosition pos, LinearAxis axis, PlotModel plotModel, string label,double min = 0, double max = 1)
        {
            axis.AxislineStyle = LineStyle.Solid;
            // Each axis line is drawn through the zero of the other axis, so the origin stays
            // visible where the range includes it.
            axis.PositionAtZeroCrossing = true;
            axis.TickStyle = TickStyle.Crossing;
            axis.Minimum = min;
            axis.MaximumPadding = max;
            axis.MinimumPadding = max;
            axis.Position = pos;
            axis.Title = label;
            axis.MajorGridlineStyle = LineStyle.Solid;
            axis.MinorGridlineStyle = LineStyle.Dot;
            plotModel.Axes.Add(axis);
        }

        /// <summary>
        /// Builds display labels for the elements of SelectedSection that results can be drawn for.
        /// It refills _beamElemsId in the same order, so a label's index gives its element id.
        /// </summary>
        public List<string> GetPossibleResultSources()
        {
            List<string> ris = new List<string>();

            if (_beamElemsId == null)
                _beamElemsId = new List<int>();
            else
                _beamElemsId.Clear();

            String unit = " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
            int wid = 0;
            try
            {
                // A wall id of 0 means no wall filter. A name that resolves to id 0 throws, which
                // is shown in a message box and ends the method with null.
                wid = GetWid(DS, this.Wall_Wall);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return null;
            }

            List<BaseStructuralElement> ses = ServiceLocator.VerificationService.GetCaverElementsBySection()[SelectedSection];

            //solo elem in muratura
            foreach (BaseStructuralElement BSE in ses)
            {
                BaseWallElement BWE = BSE as BaseWallElement;
                if (BWE != null)
                {
                    // With no filter, every wall element is listed. With a filter, an element must
                    // belong to that wall and have a reinforcement cage. Example: Z 1.23456 is
                    // shown as Z1=1.235 followed by the length unit.
                    if (wid == 0 || (wid == BSE.Wall.Id && BWE.ReinforcementCage != null))
                    {
                        ris.Add(BWE.Name.ToString() + " (" + BWE.Id.ToString() + ") Z1=" + Math.Round(BSE.Z.Value.Value, 3).ToString() + unit + " Z2=" + Math.Round(BWE.ZMin.Value.Value, 3).ToString() + unit);
                        _beamElemsId.Add(BWE.Id);
                    }
                }
                else
                {
                    Waler waler = BSE as Waler;
                    if (waler != null)
                    {
                        // Walers are filtered the same way, but must have Verification set instead
                        // of a reinforcement cage. They are labelled with the owning element's
                        // name first.
                        if (wid == 0 || (wid == waler.StructuralElement.Wall.Id && waler.Verification))
                        {
                            ris.Add(waler.StructuralElement.Name.ToString() + ": " + BSE.Name.ToString() + " (" + BSE.Id.ToString() + ")");
                            _beamElemsId.Add(BSE.Id);
                        }
                    }
                }
            }
            // With no element matched, -1 is stored so DrawMoment draws nothing. The first element is
            // also what BeamElems' setter then selects.
            _beamElemId = _beamElemsId.Count > 0 ? _beamElemsId[0] : -1;
            return ris;
        }

        /// <summary>
        /// dato il wall selezionato, restituisce l'id
        /// </summary>
        /// <param name="wsel"></param>
        /// <returns></returns>
        private int GetWid(DesignSection ds, string wsel = null)
        {
            int ris = 0;

            if (wsel != null && wsel != string.Empty)
            {
                if (ds.WallLeft.Name == wsel)
                    ris = ds.WallLeft != null ? ds.WallLeft.Id : 0;
                else
                    ris = ds.WallRight != null ? ds.WallRight.Id : 0;

                if (ris == 0)
                    throw new NotImplementedException("Illegal Wall");
            }
            return ris;
        }

        /// <summary>
        /// Overlays axial-force and moment result pairs for _beamElemId on the domain plot, one
        /// marker series per checked assumption and stage cell. The first series, the domain
        /// outline, is kept and every older overlay is removed first.
        /// </summary>
        public void DrawMoment()
        {
            if (_beamElemId < 0 || SelectedSection == null) return;

            if (PlotModelDomain.Series.Count > 1)
            {
                LineSeries domain = (LineSeries)PlotModelDomain.Series[0];
                PlotModelDomain.Series.Clear();
                PlotModelDomain.Series.Add(domain);
            }

            //trovo il primo stato di verifica a SLU per il quale avevo calcolato la sezione risolvente
            int j = 0;

            // j only moves forward: for each row it scans from the last match for the assumption
            // with that row's Id. This works because rows were added in DesignAssumptionList
            // order. If no assumption matches, the previous j is reused.
            for (int i = 0; i < table.Rows.Count; i++)
            {
                for (int k = j; k < DS.DesignAssumptionList.Count; k++)
                {
                    if (table.Rows[i]["Id"].ToString() == DS.DesignAssumptionList[k].Id.ToString())
                        j = k;
                }
                CaverResultService res;
                // Section names starting with 'P' take results from the domain result service. Any
                // other name takes waler results.
                if (SelectedSection[0] == 'P') //domini di rottura
                    res = ServiceLocator.VerificationService.GetCaverResultService(DS, DS.DesignAssumptionList[j]);
                else //walers
                    res = ServiceLocator.VerificationService.GetWalerCaverResults(DS, DS.DesignAssumptionList[j]);

                for (int k = 2; k < table.Columns.Count; k++)
                {
                    // Column k maps to stage DS.StageList[k - 2]. Each checked cell asks for
                    // results for that stage, the row's assumption, the element and the section.
                    if ((bool)(table.Rows[i][k]))
                    {
                        List<Tuple<double, double>> result = res.GetAxialAndMomentResult(_beamElemId, DS.StageList[k - 2].Id, DS.DesignAssumptionList[j].Id, SelectedSection);
                        if (result.Count > 0)
                        {
                            LineSeries series = new LineSeries();
                            for (int q = 0; q < result.Count; q++)
                            {
                                series.Points.Add(new DataPoint(result[q].Item1, result[q].Item2));
                            }
                            series.MarkerType = MarkerType.Circle;
                            series.MarkerFill = OxyColors.Black;
                            series.MarkerSize = 3;
                            // The line is transparent, so only the circle markers show, as
                            // separate points rather than a path.
                            series.Color = OxyColors.Transparent;
                            PlotModelDomain.Series.Add(series);
                        }
                    }
                }
            }
            PlotModelDomain.InvalidatePlot(true);
        }

        /// <summary>
        /// Closes the view only when an INVALIDATED analysis concerns the same design section (by
        /// Id) as DS. Events for other sections are ignored.
        /// </summary>
        private void AnalysisEventHandler(object recipient, AnalysisEvent<AnalysisMessageTO> e)
        {
            logger.Debug("---------- AnalysisEventHandler");
            if (e.Type == AnalysisEventType.INVALIDATED)
            {
                DesignSection tDS = (e.Target as AnalysisMessageTO).AnalyzedDesignSection; // only DS of edited object
                if (tDS != null && tDS.Id == DS.Id)
                {
                    TerminateView();
                }
            }
        }

        /// <summary>
        /// A modified or deleted project closes the view. Other project event types leave it open.
        /// </summary>
        private void ProjectEventHandler(object recipient, Event<Project> e)
        {
            logger.Debug("---------- ProjectEventHandler");

            switch (e.Type)
            {
                case EventType.MODIFY:
                case EventType.DELETE:
                    TerminateView();
                    break;
            }
        }

        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        /// <summary>
        /// Closes the window and drops the reference, so a later TerminateView does nothing.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            _view.Close();
            _view = null;
        }

        /// <summary>
        /// Closes the window but keeps the reference, unlike ExecuteCancelCommand.
        /// </summary>
        private void TerminateView()
        {
            if (_view != null)
                _view.Close();
        }
    }
}
