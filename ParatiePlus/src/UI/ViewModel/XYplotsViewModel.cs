/*
 * Drives a window of result plots for the current design section, handling five tab items of the
 * view: wall results per design assumption and stage, wall envelopes, one variable against another
 * across stages, quick predefined plots, and the effective stress path. Each of these tabs has its
 * own OxyPlot model, built in the constructor and wired to the view by SetView and Init. The plot
 * and list commands look at which tab is selected, ask ServiceLocator.XYplotsService for XYdata
 * curves, and then either format those curves as text for a dialog or turn them into LineSeries
 * through CreateSeries and SetSeriesToPlotModel. SetSeriesToPlotModel remembers the last graph it
 * drew, so a change of legend position can redraw that graph. SetView must run before any command,
 * because Init builds the stage selection table and reads the view's controls; Destroy removes the
 * messenger registrations that Init makes.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Legends;
using OxyPlot.Series;
using OxyPlot.Wpf;
using ParatiePlus.Event;
using ParatiePlus.Service.Engine;
using ParatiePlus.TransferObject.Result;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GlobalItemsEnum = ParatiePlus.Service.Engine.GlobalItemsEnum;
using NodaldisplacementsEnum = ParatiePlus.Service.Engine.NodaldisplacementsEnum;
using XYdata = ParatiePlus.TransferObject.Result.XYdata;
using XYpairs = ParatiePlus.TransferObject.Result.XYpairs;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.UI.ViewModel
{

    /// <summary>
    /// Holds every tab's user selections as bindable properties, plus state that all tabs share:
    /// the design section DS, the stage selection table, the five plot models and the cache of the
    /// last drawn graph.
    /// </summary>
    public class XYplotsViewModel : MvvmlightCompatViewModel
    {
        #region Class fields
        private static readonly ILog logger = LogManager.GetLogger(typeof(AnalysisPropertyViewModel));
        private XYplotsView _view;
        /// <summary>
        /// Value that ExecuteSelect_DeselectAllCommand writes next into every check cell. Init sets
        /// it to true and each run flips it, so successive clicks alternate between checking all
        /// cells and clearing them.
        /// </summary>
        private bool _selectAll;
        /// <summary>
        /// True when the model holds more than one design section. In that case, plot titles and
        /// the text output are prefixed with the section name so they can be told apart.
        /// </summary>
        private bool _notonlyoneDS;
        /// <summary>
        /// Selection grid behind SelectionGrid. Column 0 holds the design assumption name, column 1
        /// its Id, and each further column k is a bool for DS.StageList[k - 2]. Rows exist only for
        /// active assumptions, in DesignAssumptionList order.
        /// </summary>
        private DataTable table;
        /// <summary>
        /// Design section captured once in Init. All plot commands read stages, walls and
        /// assumptions from it, while several list properties instead query the current stage's
        /// parent on every read.
        /// </summary>
        private DesignSection DS;

        #region Selection grid STRUCTURE
        #region ySelected (to select/deselect all DA and stages in grid)
        public const string EnvelopeGridPropertyName = "EnvelopeGrid";
        private ObservableCollection<ObservableCollection<bool>> _envelopeGrid;
        #endregion
        #endregion Selection grid STRUCTURE

        #region 	'wall' result GROUPBOX

        #region Selection properties
        // ------- Selection properties
        public const string Result_WallPropertyName = "Result_Wall";
        public const string Wall_WallPropertyName = "Wall_Wall";
        private string _result_Wall = "";
        private string _wall_Wall;

        public const string BeamElemPropertyName = "BeamElem";
        private string _beamElem;
        #endregion

        // ---------- output text string
        public const string Command_Result_WallPropertyName = "Command_Result_Wall";
        private string _command_Result_Wall = "";

        #endregion 'wall' result GROUPBOX

        #region 	'Var vs variable' result GROUPBOX

        #region Selection properties
        // ------- Selection properties
        public const string Result_XPropertyName = "Result_X";
        public const string Result_YPropertyName = "Result_Y";
        /// <summary>
        /// Both axes start on the stage number. This keeps the position controls hidden through
        /// Xposvisibility and Yposvisibility until another result is chosen.
        /// </summary>
        private string _result_X = GlobalItemsEnum.STAGE.ToString();
        private string _result_Y = GlobalItemsEnum.STAGE.ToString();
        public const string Wall_XPropertyName = "Wall_X";
        private string _wall_X;
        public const string Wall_YPropertyName = "Wall_Y";
        private string _wall_Y;
        public const string Source_XPropertyName = "Source_X";
        public const string Source_YPropertyName = "Source_Y";
        private string _source_X = "";
        private string _source_Y = "";
        public const string Z_XPropertyName = "Z_X";
        public const string Z_YPropertyName = "Z_Y";
        private PhysicalLength _z_X = new PhysicalLength();
        private PhysicalLength _z_Y = new PhysicalLength();
        public const string DesignAssumptionTOListPropertyName = "DesignAssumptionTOList";
        private List<DesignAssumption> _designAssumptionTOList;
        public const string DesignAssumptionTOPropertyName = "DesignAssumptionTO";
        private DesignAssumption _designAssumptionTO;

        public const string XposvisibilityPropertyName = "Xposvisibility";
        private Visibility _xposvisibility;
        public const string YposvisibilityPropertyName = "Yposvisibility";
        private Visibility _yposvisibility;
        #endregion


        // ---------- output text string
        public const string Command_Result_XYPropertyName = "Command_Result_XY";
        private string _command_Result_XY = "";

        #endregion 'Var vs variable' result GROUPBOX

        #region 	'Stress path' result GROUPBOX

        #region Selection properties
        // ------- Selection properties
        public const string DesignAssumptionSpathPropertyName = "DesignAssumptionSpath";
        private DesignAssumption _designAssumptionSpath;
        public const string PossibleSources_SpathPropertyName = "PossibleSources_Spath";
        private List<string> _possibleSources_Spath = new List<string>();
        public const string Wall_SpathPropertyName = "Wall_Spath";
        private string _wall_Spath;
        public const string Source_SpathPropertyName = "Source_Spath";
        private string _source_Spath = "";
        public const string Z_SpathPropertyName = "Z_Spath";
        private PhysicalLength _z_Spath = new PhysicalLength();
        public const string SPh_hdhPropertyName = "SPh_hdh";
        private string _sPh_hdh;
        public const string SPh_hdvPropertyName = "SPh_hdv";
        private string _sPh_hdv;
        public const string PathlistPropertyName = "Pathlist";

        /// <summary>
        /// Rows of the stress path table. The whole list is replaced after each stress path plot or
        /// listing.
        /// </summary>
        private SPRows _pathlist = new SPRows();
        #endregion

        /// <summary>
        /// List of stress path rows that also carries the two column headers, with the pressure
        /// unit of the unit system that is current when the list is constructed. A later change of
        /// unit system shows only in a new instance.
        /// </summary>
        public class SPRows : List<SPRow>
        {
            public SPRows() : base()
            {
                String uomstr1 = UomSystem.GetUomLabel(PhysicalTypeEnum.PRESSURE, Environment.CurrentUomSystem);
                Hdh = "σ'h [" + uomstr1 + "]";
                Hdv = "σ'v [" + uomstr1 + "]";
            }

            public string Hdh { get; set; }
            public string Hdv { get; set; }
        }

        public class SPRow
        {
            public SPRow()
            {
            }

            /// <summary>
            /// Copies the stage's Id and Name into separate properties so grid columns can bind to
            /// them directly. In the stress path branch, stresspt holds σ'h as x and σ'v as y.
            /// </summary>
            public SPRow(Stage stage, XYpairs stresspt)
            {
                this.Stage = stage;
                this.StageNum = stage.Id;
                this.StageName = stage.Name;
                this.Stresspt = stresspt;
            }

            public Stage Stage { get; set; }
            public int StageNum { get; set; }
            public string StageName { get; set; }
            public XYpairs Stresspt { get; set; }
        }
        #endregion 'Stress path' result GROUPBOX

        #region 	'quick' tab

        // Parametri selezionati dall'utente
        public const string DesignAssumptionTOQuickPropertyName = "DesignAssumptionTOQuick";
        private DesignAssumption _designAssumptionTOQuick;
        public const string QuickPlotListPropertyName = "QuickPlotList";
        /// <summary>
        /// Filled lazily by QuickPlotList. The plot command matches the chosen entry by substring
        /// against localized resource strings, so those strings decide which branch runs.
        /// </summary>
        private List<string> _quickPlotList = new List<string>();
        public const string QuickPlotPropertyName = "QuickPlot";
        private string _quickPlot;
        /// <summary>
        /// Axes of the quick plot model. They are created here and added to PlotModelQuick in the
        /// constructor.
        /// </summary>
        private readonly LinearAxis _xAxisQuick = new LinearAxis();
        private readonly LinearAxis _yAxisQuick = new LinearAxis();
        #endregion

        #region Options
        public const string ColorOptionsPropertyName = "ColorOptions";
        private List<AvailableColorOptions> _colorOptions = new List<AvailableColorOptions>();

        /// <summary>
        /// Palette choice read by GetLinesColors whenever series are built, so a change only
        /// affects the next plot.
        /// </summary>
        public enum AvailableColorOptions { COLORS_PALETTE_1, COLORS_PALETTE_2, RAINBOW, GRAY_SCALE };
        public const string ColorOptionPropertyName = "ColorOption";
        private AvailableColorOptions _colorOption;
        #endregion

        #region --------------- COMMANDS

        //
        // Stampa la stringa di testo nella casella di testo indicando il tipo di output selezionato dall'utente 
        #region [Resource('Cmd_DisplayResWall')]
        private RelayCommand _listCommand;

        /// <summary>
        /// Lists the current tab's curves as text instead of drawing them. Unlike plotting, this
        /// path does not go through the results counter check.
        /// </summary>
        public RelayCommand ListCommand
        {
            get
            {
                return _listCommand
                    ?? (_listCommand = new RelayCommand(ExecuteListCurrentCanvas));
            }
        }

        void ExecuteListCurrentCanvas()
        {
            ExecutePlotOrListOnCurrentCanvas(true);
        }
        #endregion

        private RelayCommand _plotOnCurrentCanvasCommand;

        public RelayCommand PlotOnCurrentCanvasCommand
        {
            get
            {
                return _plotOnCurrentCanvasCommand
                    ?? (_plotOnCurrentCanvasCommand = new RelayCommand(ExecutePlotOnCurrentCanvas));
            }
        }

        /// <summary>
        /// Text of the tab item that was selected at the last plot or list call. The LegendPos
        /// setter compares it with the current selection to decide whether the cached graph still
        /// belongs to the visible tab.
        /// </summary>
        string _tb_curr;
        void ExecutePlotOnCurrentCanvas()
        {
            // Plotting goes ahead only when ApplicationService.AddResultsCounter returns true;
            // otherwise the command does nothing at all.
            if (ServiceLocator.ApplicationService.AddResultsCounter())
            {
                ExecutePlotOrListOnCurrentCanvas(false);
            }
        }

        /// <summary>
        /// Single path for both commands. With justprint true, it gathers text for every selected
        /// curve and shows it in a dialog; with false, it builds the same curves and draws them on
        /// the selected tab's plot. Each tab branch fills list_xy_pts, axis titles built from short
        /// headers, the header list for the dialog, and str_text.
        /// </summary>
        void ExecutePlotOrListOnCurrentCanvas(bool justprint = false)
        {
            logger.Debug("ExecutePlotOrListOnCurrentCanvas");

            List<XYdata> list_xy_pts = new List<XYdata>();

            string str_graph = string.Empty;
            string str_XaxisTitle = string.Empty;
            string str_YaxisTitle = string.Empty;
            string str_title = string.Empty;
            string str_text = string.Empty;

            // The section name is added as a prefix only when more than one design section exists.
            if (_notonlyoneDS)
            {
                str_title = "D.S. <" + DS.Name + "> ";
            }

            // Get TextBox [TB_Curr_UserSelection] content for textual output options
            List<String> headerforoutput = new List<string>();
            string str_information = str_title + "\n";
            // Recorded even in list mode, so a later legend change compares against the tab used
            // by the last call of either kind.
            _tb_curr = _view.TabControl_XY.SelectedItem.ToString();

            #region USER SELECTION : X vs Y Element or Material
            #region TABITEM_1
            // Only the selected tab item does any work. The loop simply finds it among the tab
            // control's items.
            foreach (TabItem tb in _view.TabControl_XY.Items)
            {
                if (tb == _view.TabControl_XY.SelectedItem)
                {
                    if (tb == _view.TbXYplotBywall)
                    {
                        str_information += "Result Representations on Wall";
                        str_text += _result_Wall + "representation on wall " + _wall_Wall;

                        int jj = 0;
                        str_XaxisTitle = string.Empty;
                        str_YaxisTitle = string.Empty;

                        #region REDEFINING STAGE vs PLOTS SELECTION
                        // Select displayed stage and plots according to design section settings
                        string _complementaryresults = string.Empty;
                        // A result whose name contains Y_DISPLACEMENT is shown together with
                        // Y_SLAVE_DISPLACEMENT as a second curve for each checked cell. For any
                        // other result, the complementary string stays empty.
                        if (_result_Wall.ToUpper().Contains(NodaldisplacementsEnum.Y_DISPLACEMENT.ToString().ToUpper()))
                        {
                            _complementaryresults = NodaldisplacementsEnum.Y_SLAVE_DISPLACEMENT.ToString();
                        }

                        int nRows = table.Rows.Count;
                        // Each table row is a design assumption. jj carries over between rows, so
                        // the search for the next row's assumption starts where the previous one
                        // was found; this works because Init added rows in DesignAssumptionList
                        // order.
                        for (int j = 0; j < nRows; j++)
                        {
                            // Set design assumption selected
                            for (int k = jj; k < DS.DesignAssumptionList.Count; k++)
                            {
                                // The inner loop does not stop on a match, so jj ends at the last
                                // index from jj onward whose Id matches the row's Id. If nothing
                                // matches, jj keeps its previous value.
                                if (table.Rows[j]["Id"].ToString() == DS.DesignAssumptionList[k].Id.ToString())
                                {
                                    jj = k;
                                }
                            }

                            // Columns 0 and 1 hold the name and the Id, so stage cells start at
                            // index 2 and map to DS.StageList[k - 2].
                            for (int k = 2; k < table.Columns.Count; k++)
                            {
                                if ((bool)table.Rows[j][k])
                                {
                                    string curr_res = _result_Wall;
                                    string curr_complementary_result = _complementaryresults;
                                    // Runs at most two passes: the main result, then the
                                    // complementary one if set. Clearing curr_complementary_result
                                    // after the first swap makes curr_res empty on the next check,
                                    // which ends the loop. A result without Y_DISPLACEMENT in its
                                    // name therefore makes a single pass.
                                    for (int ncurveforrepresentationinxy = 0; curr_res != string.Empty && ncurveforrepresentationinxy < 2; ncurveforrepresentationinxy++)
                                    {
                                        XYdata xy = ServiceLocator.XYplotsService.GetSingleXYplotOnWall(DS, DS.DesignAssumptionList[jj], DS.StageList[k - 2], curr_res, _wall_Wall, _beamElem);
                                        // Gives each grid cell its own color index, so the same
                                        // stage under different assumptions gets a different
                                        // color. Example: with 5 columns in all, row 1 and column
                                        // 3 give 1*5 + 2 = 7, which is color 7 of the 8-color
                                        // default palette and marker floor(7/8) = 0. A slave curve
                                        // shares its cell's index and differs only by the dash
                                        // pattern.
                                        xy.colorindex = (j * table.Columns.Count + (k - 1));
                                        // Empty curves are skipped entirely: they get no legend
                                        // entry, no header and no text.
                                        if (xy.xypts.Count > 0)
                                        {
                                            xy.CurveNameInLegend = "<" + DS.DesignAssumptionList[jj].Name + "> " + DS.StageList[k - 2].Name;
                                            if (ncurveforrepresentationinxy > 0)
                                            {
                                                xy.CurveNameInLegend = xy.CurveNameInLegend + "(slave)";
                                                // Draw a different line pattern for slave nodes
                                                xy.patternindex = 1;
                                            }

                                            list_xy_pts.Add(xy);

                                            // Each distinct short header is added to the axis
                                            // title once, using a substring check. A header that
                                            // is already contained in the title text is therefore
                                            // not appended again.
                                            if (!str_YaxisTitle.Contains(xy.yshortheader)) { str_YaxisTitle += xy.yshortheader; }
                                            if (!str_XaxisTitle.Contains(xy.xshortheader)) { str_XaxisTitle += xy.xshortheader; }
                                            headerforoutput.Add(xy.xheader);
                                            headerforoutput.Add(xy.yheader);
                                            // Five header entries per curve go to
                                            // GenericTextWindowBox: the full X and Y headers, the
                                            // short X and Y headers, and a title label.
                                            headerforoutput.AddRange(new List<String>() { xy.xshortheader, xy.yshortheader, "Result Title" });

                                            BuildTxtFromXYdata(xy, ref str_text);
                                        }
                                        curr_res = curr_complementary_result;
                                        curr_complementary_result = string.Empty;
                                    }
                                }
                            }
                        }
                        #endregion

                        // Draws only when plotting and when at least one non-empty curve was
                        // collected; otherwise the tab keeps its previous graph.
                        if (!justprint && list_xy_pts.Count > 0)
                        {
                            str_graph = _result_Wall.ToString();

                            // The subtitle names the beam element when one is chosen, and
                            // otherwise the wall.
                            if (_beamElem != null && _beamElem != string.Empty)
                            {
                                str_title = str_title + " (" + _beamElem + ")";
                            }

                            else if (_wall_Wall != string.Empty) { str_title = str_title + " (" + _wall_Wall + ")"; }

                            System.Collections.Generic.List<LineSeries> series = CreateSeries(list_xy_pts);
                            SetSeriesToPlotModel(XYgraphType.WALL_GRAPH, series, str_graph, str_title, str_XaxisTitle, str_YaxisTitle, PlotModelWall, _view.PlotViewWall);
                        }
                    }
                    else if (tb == _view.TbXYplotEnvelope)
                    {
                        str_information += "Envelope Representations on Wall";
                        str_text += _result_Wall + "representation on wall " + _wall_Wall;

                        str_XaxisTitle = string.Empty;
                        str_YaxisTitle = string.Empty;

                        // Envelopes depend only on result, wall and beam, not on the stage
                        // selection grid.
                        List<XYdata> envelopes = ServiceLocator.XYplotsService.GetEnvelopeXYplotOnWall(_result_Wall, _wall_Wall, _beamElem);
                        if (envelopes == null || envelopes.Count == 0)
                        {
                            // With no envelope data the whole command returns here, so in list
                            // mode no dialog appears either.
                            return;
                        }

                        for (int n = 0; n < envelopes.Count; n++)
                        {
                            XYdata xy = envelopes[n];
                            // All envelope curves get color index 0, so they share the palette's
                            // first color, and CreateSeries derives marker 0 from that same index.
                            xy.colorindex = 0;
                            if (xy.xypts.Count > 0)
                            {
                                // Headers and text come from the first envelope curve only
                                if (n == 0)
                                {
                                    if (!str_XaxisTitle.Contains(xy.xshortheader)) { str_XaxisTitle += xy.xshortheader; }
                                    if (!str_YaxisTitle.Contains(xy.yshortheader)) { str_YaxisTitle += xy.yshortheader; }
                                    headerforoutput.Add(xy.xheader);
                                    headerforoutput.Add(xy.yheader);
                                    headerforoutput.AddRange(new List<String>() { xy.xshortheader, xy.yshortheader, "Result Title" });

                                    BuildTxtFromXYdata(xy, ref str_text);
                                }
                                list_xy_pts.Add(xy);
                            }
                        }

                        if (!justprint && list_xy_pts.Count > 0)
                        {
                            str_graph = _result_Wall.ToString() + " ENVELOPE";

                            if (_beamElem != string.Empty)
                            {
                                str_title = str_title + " (" + _beamElem + ")";
                            }

                            System.Collections.Generic.List<LineSeries> series = CreateSeries(list_xy_pts);
                            SetSeriesToPlotModel(XYgraphType.WALL_GRAPH, series, str_graph, str_title, str_XaxisTitle, str_YaxisTitle, PlotModelEnvelope, _view.PlotViewEnvelope);
                        }
                    }
                    else if (tb == _view.TbVarVsVar)
                    {
                        str_information += "Var Vs Var Representation";

                        if (_designAssumptionTO != null)
                        {
                            // Builds one curve across all stages for one design assumption, with X
                            // and Y each defined by a result, a wall, a source and a depth.
                            XYdata xypts = ServiceLocator.XYplotsService.GetSingleXYplotByStages(DS, _designAssumptionTO, _result_X, _wall_X, _source_X, _z_X, _result_Y, _wall_Y, _source_Y, _z_Y);

                            if (xypts != null)
                            {
                                list_xy_pts.Add(xypts);

                                str_text = str_text + "\nDesign Assumption :" + _designAssumptionTO.Name;

                                headerforoutput.AddRange(new List<String>() { xypts.xheader, xypts.yheader });
                                headerforoutput.AddRange(new List<String>() { xypts.xshortheader, xypts.yshortheader, "Result Title" });

                                BuildTxtFromXYdata(xypts, ref str_text);
                            }
                        }

                        if (!justprint && list_xy_pts.Count > 0)
                        {
                            // Axis titles here use the full headers of the single curve, not the
                            // concatenated short headers that the other tabs use.
                            str_XaxisTitle = list_xy_pts[0].xheader;
                            str_YaxisTitle = list_xy_pts[0].yheader;

                            str_graph = ParatiePlusLocalization.XYplotsInterfaceRes.TabVarVsVar;
                            str_title = str_title + "D.A. <" + _designAssumptionTO.Name + ">";

                            System.Collections.Generic.List<LineSeries> series = CreateSeries(list_xy_pts);
                            // ARROW_TYPE draws an arrow between consecutive points, so the curve
                            // reads as a path through the stages; the arrows are left out when
                            // either axis is the stage.
                            SetSeriesToPlotModel(XYgraphType.ARROW_TYPE, series, str_graph, str_title, str_XaxisTitle, str_YaxisTitle, PlotModelXY, _view.PlotViewXY);
                        }
                    }
                    else if (tb == _view.TbQuickGraphs)
                    {
                        str_information += _quickPlot;
                        // Needs an assumption with a name and a chosen quick plot. Otherwise
                        // nothing is collected, and the later drawing step finds no curves.
                        if (_designAssumptionTOQuick != null && _designAssumptionTOQuick.Name != null && _quickPlot != null && _quickPlot != string.Empty)
                        {
                            List<string> _dociTirantiPuntoniMolle = new List<string>();
                            List<string> _puntoniTrasversali = new List<string>();
                            // These section-wide lookups, with a null wall name, only decide
                            // whether the support branch applies. The list is cleared and refilled
                            // wall by wall further down.
                            if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllTiebacks)) { _dociTirantiPuntoniMolle.AddRange(ServiceLocator.XYplotsService.GetAllPossibleTiebacks(DS, null)); }
                            if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllRakers)) { _dociTirantiPuntoniMolle.AddRange(ServiceLocator.XYplotsService.GetAllPossibleRakers(DS, null)); }
                            if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllSprings)) { _dociTirantiPuntoniMolle.AddRange(ServiceLocator.XYplotsService.GetAllPossibleSprings(DS, null)); }
                            if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllFixedSupports)) { _dociTirantiPuntoniMolle.AddRange(ServiceLocator.XYplotsService.GetAllPossibleFixedSupports(DS, null)); }
                            if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllRings)) { _dociTirantiPuntoniMolle.AddRange(ServiceLocator.XYplotsService.GetAllPossibleAnnularRings(DS, null)); }

                            // Trusses and slabs are looked up only across the whole section, and
                            // each is plotted once rather than once per wall.
                            if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllTrusses)) { _puntoniTrasversali.AddRange(ServiceLocator.XYplotsService.GetAllPossibleTrusses(DS)); }
                            if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllSlabs)) { _puntoniTrasversali.AddRange(ServiceLocator.XYplotsService.GetAllPossibleSlabs(DS)); }

                            #region ALL ANCHORLIKE
                            // The branches form one else-if chain. If any support, truss or slab
                            // name was found, none of the wall maximum plots below runs, even when
                            // the quick plot text also matches one of them.
                            if (_dociTirantiPuntoniMolle.Count + _puntoniTrasversali.Count > 0)
                            {
                                List<Wall> WallList = new List<Wall>();
                                WallList.Add(DS.WallLeft);
                                WallList.Add(DS.WallRight);

                                // Left wall first, then right. A wall that is null or disabled
                                // adds no curves.
                                foreach (Wall wall in WallList)
                                {
                                    // Cleared for each wall, so a wall's curves include only the
                                    // elements the service returns for that wall name.
                                    _dociTirantiPuntoniMolle.Clear();

                                    if (wall != null && wall.IsEnabled)
                                    {
                                        if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllTiebacks)) { _dociTirantiPuntoniMolle.AddRange(ServiceLocator.XYplotsService.GetAllPossibleTiebacks(DS, wall.Name)); }
                                        if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllRakers)) { _dociTirantiPuntoniMolle.AddRange(ServiceLocator.XYplotsService.GetAllPossibleRakers(DS, wall.Name)); }
                                        if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllSprings)) { _dociTirantiPuntoniMolle.AddRange(ServiceLocator.XYplotsService.GetAllPossibleSprings(DS, wall.Name)); }
                                        if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllFixedSupports)) { _dociTirantiPuntoniMolle.AddRange(ServiceLocator.XYplotsService.GetAllPossibleFixedSupports(DS, wall.Name)); }
                                        if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllRings)) { _dociTirantiPuntoniMolle.AddRange(ServiceLocator.XYplotsService.GetAllPossibleAnnularRings(DS, wall.Name)); }

                                        foreach (string docetirantepuntonemolla in _dociTirantiPuntoniMolle)
                                        {
                                            string str = GlobalItemsEnum.STAGE.ToString();

                                            // Each support curve is support force against stage
                                            // number. The element is identified only by its name,
                                            // passed as the Y-side source.
                                            XYdata xypts = ServiceLocator.XYplotsService.GetSingleXYplotByStages(DS, _designAssumptionTOQuick, str, string.Empty, string.Empty, new PhysicalLength(0), SupportResultsEnum.SUPPORT_FORCE.ToString(), string.Empty, docetirantepuntonemolla, new PhysicalLength(0));
                                            // The legend name puts the wall and the element on two
                                            // lines.
                                            xypts.CurveNameInLegend = "Wall " + wall.Name + "\n" + docetirantepuntonemolla;
                                            list_xy_pts.Add(xypts);

                                            if (!str_YaxisTitle.Contains(xypts.yshortheader)) { str_YaxisTitle += xypts.yshortheader; }
                                            if (!str_XaxisTitle.Contains(xypts.xshortheader)) { str_XaxisTitle += xypts.xshortheader; }
                                            headerforoutput.AddRange(new List<String>() { xypts.xheader, xypts.yheader });
                                            headerforoutput.AddRange(new List<String>() { xypts.xshortheader, xypts.yshortheader, "Result Title" });

                                            BuildTxtFromXYdata(xypts, ref str_text);
                                        }
                                    }
                                }

                                foreach (string puntonetrasversale in _puntoniTrasversali)
                                {
                                    string str = GlobalItemsEnum.STAGE.ToString();

                                    XYdata xypts = ServiceLocator.XYplotsService.GetSingleXYplotByStages(DS, _designAssumptionTOQuick, str, string.Empty, string.Empty, new PhysicalLength(0), TrussSlabResultsEnum.STRUT_FORCE.ToString(), string.Empty, puntonetrasversale, new PhysicalLength(0));
                                    xypts.CurveNameInLegend = puntonetrasversale;
                                    list_xy_pts.Add(xypts);

                                    if (!str_YaxisTitle.Contains(xypts.yshortheader)) { str_YaxisTitle += xypts.yshortheader; }
                                    if (!str_XaxisTitle.Contains(xypts.xshortheader)) { str_XaxisTitle += xypts.xshortheader; }
                                    headerforoutput.AddRange(new List<String>() { xypts.xheader, xypts.yheader });
                                    headerforoutput.AddRange(new List<String>() { xypts.xshortheader, xypts.yshortheader, "Result Title" });

                                    BuildTxtFromXYdata(xypts, ref str_text);
                                }
                            }
                            #endregion

                            #region MAX WALL RESULTS
                            else if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllMaximumLateralDispl))
                            {
                                List<Wall> walllist = new List<Wall>();
                                walllist.Add(DS.WallLeft);
                                walllist.Add(DS.WallRight);

                                foreach (Wall wall in walllist)
                                {
                                    if (wall != null && wall.IsEnabled)
                                    {
                                        // Both master and slave maximum lateral displacement are
                                        // requested for each enabled wall.
                                        List<NodaldisplacementsEnum> toextrac = new List<NodaldisplacementsEnum>();
                                        toextrac.Add(NodaldisplacementsEnum.MAX_Y_DISPLACEMENT);
                                        toextrac.Add(NodaldisplacementsEnum.MAX_Y_SLAVE_DISPLACEMENT);

                                        foreach (NodaldisplacementsEnum nodaldisplacementsEnum in toextrac)
                                        {
                                            XYdata xypts = ServiceLocator.XYplotsService.GetSingleXYplotByStages(DS, _designAssumptionTOQuick, GlobalItemsEnum.STAGE.ToString(), string.Empty, string.Empty, new PhysicalLength(0), nodaldisplacementsEnum.ToString(), wall.Name, string.Empty, new PhysicalLength(0));

                                            bool nanvalues = false;
                                            if (xypts != null)
                                            {
                                                // A curve with a NaN in any x or y is left out
                                                // entirely, from both the plot and the text.
                                                foreach (XYpairs xy in xypts.xypts)
                                                {
                                                    if (double.IsNaN(xy.x) || double.IsNaN(xy.y))
                                                    {
                                                        nanvalues = true; break;
                                                    }
                                                }
                                                if (!nanvalues)
                                                {

                                                    xypts.CurveNameInLegend = "Wall <" + wall.Name + ">";
                                                    // Slave curves are told apart only by the enum name
                                                    // containing "slave".
                                                    if (nodaldisplacementsEnum.ToString().ToLower().Contains("slave"))
                                                    {
                                                        xypts.CurveNameInLegend += " (slave nodes)";
                                                    }
                                                    list_xy_pts.Add(xypts);

                                                    if (!str_YaxisTitle.Contains(xypts.yshortheader)) { str_YaxisTitle += xypts.yshortheader; }
                                                    if (!str_XaxisTitle.Contains(xypts.xshortheader)) { str_XaxisTitle += xypts.xshortheader; }
                                                    headerforoutput.AddRange(new List<String>() { xypts.xheader, xypts.yheader });
                                                    headerforoutput.AddRange(new List<String>() { xypts.xshortheader, xypts.yshortheader, "Result Title" });

                                                    BuildTxtFromXYdata(xypts, ref str_text);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            #endregion

                            #region ALL THRUST RATIOS
                            else if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllMaxThrustRatios))
                            {
                                List<Wall> walllist = new List<Wall>();
                                walllist.Add(DS.WallLeft);
                                walllist.Add(DS.WallRight);

                                foreach (Wall wall in walllist)
                                {
                                    if (wall != null && wall.IsEnabled)
                                    {
                                        // Builds one thrust ratio curve per enabled wall, against
                                        // stage number.
                                        XYdata xypts = ServiceLocator.XYplotsService.GetSingleXYplotByStages(DS, _designAssumptionTOQuick, GlobalItemsEnum.STAGE.ToString(), string.Empty, string.Empty, new PhysicalLength(0), SoilResultsEnum.THRUST_RATIO.ToString(), wall.Name, string.Empty, new PhysicalLength(0));

                                        xypts.CurveNameInLegend = "Wall <" + wall.Name + ">";
                                        list_xy_pts.Add(xypts);

                                        if (!str_YaxisTitle.Contains(xypts.yshortheader)) { str_YaxisTitle += xypts.yshortheader; }
                                        if (!str_XaxisTitle.Contains(xypts.xshortheader)) { str_XaxisTitle += xypts.xshortheader; }
                                        headerforoutput.AddRange(new List<String>() { xypts.xheader, xypts.yheader });
                                        headerforoutput.AddRange(new List<String>() { xypts.xshortheader, xypts.yshortheader, "Result Title" });

                                        BuildTxtFromXYdata(xypts, ref str_text);
                                    }
                                }
                            }
                            #endregion

                            #region ALL MAX BEAM RESULTS
                            else if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllMaximumWallMoments) || _quickPlot.Contains(XYplotsInterfaceRes.QuickAllMaximumWallShears) || _quickPlot.Contains(XYplotsInterfaceRes.QuickAllMaximumWallAxials) || _quickPlot.Contains(XYplotsInterfaceRes.QuickAllMaximumWallHoops))
                            {
                                string toextract = string.Empty;
                                // Only one of the four maximum results is used. The checks run in
                                // the order moment, shear, hoop force, axial force, so the first
                                // match wins when the quick plot text matches several.
                                if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllMaximumWallMoments)) { toextract = BeamResultsEnum.MAX_WALL_MOMENT.ToString(); }
                                else if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllMaximumWallShears)) { toextract = BeamResultsEnum.MAX_WALL_SHEAR.ToString(); }
                                else if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllMaximumWallHoops)) { toextract = BeamResultsEnum.MAX_HOOP_FORCE.ToString(); }
                                else if (_quickPlot.Contains(XYplotsInterfaceRes.QuickAllMaximumWallAxials)) { toextract = BeamResultsEnum.MAX_WALL_AXIAL.ToString(); }

                                List<Wall> walllist = new List<Wall>();
                                walllist.Add(DS.WallLeft);
                                walllist.Add(DS.WallRight);

                                foreach (Wall wall in walllist)
                                {
                                    if (wall != null && wall.IsEnabled)
                                    {
                                        // One curve per beam on each enabled wall, each carrying
                                        // the maximum chosen above.
                                        List<String> allbeams = ServiceLocator.XYplotsService.GetAllPossibleBeams(DS, wall.Name);
                                        foreach (string beamname in allbeams)
                                        {
                                            XYdata xypts = ServiceLocator.XYplotsService.GetSingleXYplotByStages(DS, _designAssumptionTOQuick, GlobalItemsEnum.STAGE.ToString(), string.Empty, string.Empty, new PhysicalLength(0), toextract, wall.Name, beamname, new PhysicalLength(0));
                                            xypts.CurveNameInLegend = "Wall " + wall.Name + "\n" + beamname;
                                            list_xy_pts.Add(xypts);

                                            if (!str_YaxisTitle.Contains(xypts.yshortheader)) { str_YaxisTitle += xypts.yshortheader; }
                                            if (!str_XaxisTitle.Contains(xypts.xshortheader)) { str_XaxisTitle += xypts.xshortheader; }
                                            headerforoutput.AddRange(new List<String>() { xypts.xheader, xypts.yheader });
                                            headerforoutput.Add(xypts.xshortheader);
                                            headerforoutput.Add(xypts.yshortheader);
                                            headerforoutput.Add("Result Title");

                                            BuildTxtFromXYdata(xypts, ref str_text);
                                        }
                                    }
                                }
                            }
                            #endregion
                        }

                        // The quick tab uses XY_GRAPH, for which SetSeriesToPlotModel gives each
                        // series an outlined marker that cycles through four shapes.
                        if (!justprint && list_xy_pts.Count > 0)
                        {
                            str_graph = _quickPlot;
                            str_title = str_title + "D.A. <" + _designAssumptionTOQuick.Name + ">";
                            System.Collections.Generic.List<LineSeries> series = CreateSeries(list_xy_pts);
                            SetSeriesToPlotModel(XYgraphType.XY_GRAPH, series, str_graph, str_title, str_XaxisTitle, str_YaxisTitle, PlotModelQuick, _view.PlotViewQuick);
                        }
                    }
                    else if (tb == _view.TbStressPath)
                    {
                        str_information += "Effective Stress path";
                        if (_designAssumptionSpath != null)
                        {
                            // Plots σ'h on X against σ'v on Y, both read at the same wall, source
                            // and depth, so each point is one stage's stress state.
                            XYdata xypts = ServiceLocator.XYplotsService.GetSingleXYplotByStages(DS, _designAssumptionSpath,
                            SoilResultsEnum.SIGMA_H.ToString(),
                            _wall_Spath,
                            _source_Spath,
                            _z_Spath,
                            SoilResultsEnum.SIGMA_V.ToString(),
                            _wall_Spath,
                            _source_Spath,
                            _z_Spath);

                            if (xypts != null)
                            {
                                // Per costruire i valori messi nella tabella
                                var details = new SPRows();
                                // Point i is paired with DS.StageList[i], so the curve must not
                                // have more points than the section has stages.
                                int index_xypts = 0;
                                foreach (XYpairs xy in xypts.xypts)
                                {
                                    details.Add(new SPRow(DS.StageList[index_xypts++], xy));
                                }
                                // Replaces the table rows; the explicit notification raises the
                                // change for bindings a second time.
                                Pathlist = details;
                                RaisePropertyChanged(PathlistPropertyName);

                                list_xy_pts.Add(xypts);

                                str_text = str_text + "\nDesign Assumption :" + _designAssumptionSpath.Name;

                                headerforoutput.AddRange(new List<String>() { xypts.xheader, xypts.yheader });
                                headerforoutput.AddRange(new List<String>() { xypts.xshortheader, xypts.yshortheader });
                                headerforoutput.Add("Result Title");

                                BuildTxtFromXYdata(xypts, ref str_text);
                            }
                        }

                        if (!justprint && list_xy_pts.Count > 0)
                        {
                            // Set labels
                            string uomforce = UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, Environment.CurrentUomSystem);
                            string uomstress = UomSystem.GetUomLabel(PhysicalTypeEnum.PRESSURE, Environment.CurrentUomSystem);

                            // These titles use OxyPlot subscript and superscript markup.
                            // SetSeriesToPlotModel keeps their underscores for STRESS_PATH, while
                            // for the other graph types it replaces underscores with spaces.
                            str_XaxisTitle = "σ_{h}^{'} [" + uomstress + "]";
                            str_YaxisTitle = "σ_{v}^{'} [" + uomstress + "]";
                            str_graph = XYplotsInterfaceRes.TabVarVsVar;

                            // The depth goes into the title only when a source is chosen and the
                            // depth has a value; it is rounded to three decimals.
                            if (_source_Spath != null && _source_Spath != string.Empty && _z_Spath != null)
                            {
                                if (_z_Spath.Value.HasValue)
                                {
                                    str_title = str_title + _source_Spath + " Side,  Z =" + Math.Round(_z_Spath.Value.Value, 3).ToString() + uomforce;
                                }
                            }

                            System.Collections.Generic.List<LineSeries> series = CreateSeries(list_xy_pts);
                            SetSeriesToPlotModel(XYgraphType.STRESS_PATH, series, str_graph, str_title, str_XaxisTitle, str_YaxisTitle, PlotModelSpath, _view.PlotViewSpath);
                        }
                    }

                    // The dialog opens only in list mode and only when text exists. The wall and
                    // envelope branches always produce text, because they begin str_text with the
                    // selection description.
                    if (justprint && str_text.Length > 0)
                    {
                        GenericTextWindowBox.ShowDialog(str_information, str_text, true, headerforoutput, null);
                    }
                }
            }
            #endregion
        }
        #endregion

        #region Save/Export commands
        //
        // Save the current XYplotsView in a file
        //
        private RelayCommand _saveScreenShotCommand;

        public RelayCommand SaveScreenShotCommand
        {
            get
            {
                return _saveScreenShotCommand
                    ?? (_saveScreenShotCommand = new RelayCommand(ExecuteSaveScreenShotCommand));
            }
        }

        /// <summary>
        /// Picks the plot model and view of the selected tab. When the selection is none of the
        /// five known tabs, both stay null and are passed on unchanged.
        /// </summary>
        void ExecuteSaveScreenShotCommand()
        {
            PlotModel pm = null;
            PlotView pv = null;
            if (_view.TabControl_XY.SelectedItem == _view.TbXYplotBywall)
            {
                pm = PlotModelWall;
                pv = _view.PlotViewWall;
            }
            else if (_view.TabControl_XY.SelectedItem == _view.TbVarVsVar)
            {
                pm = PlotModelXY;
                pv = _view.PlotViewXY;
            }
            else if (_view.TabControl_XY.SelectedItem == _view.TbQuickGraphs)
            {
                pm = PlotModelQuick;
                pv = _view.PlotViewQuick;
            }
            else if (_view.TabControl_XY.SelectedItem == _view.TbStressPath)
            {
                pm = PlotModelSpath;
                pv = _view.PlotViewSpath;
            }
            else if (_view.TabControl_XY.SelectedItem == _view.TbXYplotEnvelope)
            {
                pm = PlotModelEnvelope;
                pv = _view.PlotViewEnvelope;
            }


            OxyUtils.OxyC_SaveScreenShot(pm, pv);

        }
        #endregion

        #region Copy to clipboard
        //
        // Save the current XYplotsView in the clipboard
        //
        private RelayCommand _copyCurrentCanvasCommand;

        public RelayCommand CopyCurrentCanvasCommand
        {
            get
            {
                return _copyCurrentCanvasCommand
                    ?? (_copyCurrentCanvasCommand = new RelayCommand(ExecuteCopyCurrentCanvasCommand));
            }
        }

        /// <summary>
        /// Uses the same tab-to-plot mapping as the screenshot command and passes the pair to
        /// OxyUtils for the clipboard copy.
        /// </summary>
        void ExecuteCopyCurrentCanvasCommand()
        {
            PlotModel pm = null;
            PlotView pv = null;
            if (_view.TabControl_XY.SelectedItem == _view.TbXYplotBywall)
            {
                pm = PlotModelWall;
                pv = _view.PlotViewWall;
            }
            else if (_view.TabControl_XY.SelectedItem == _view.TbVarVsVar)
            {
                pm = PlotModelXY;
                pv = _view.PlotViewXY;
            }
            else if (_view.TabControl_XY.SelectedItem == _view.TbQuickGraphs)
            {
                pm = PlotModelQuick;
                pv = _view.PlotViewQuick;
            }
            else if (_view.TabControl_XY.SelectedItem == _view.TbStressPath)
            {
                pm = PlotModelSpath;
                pv = _view.PlotViewSpath;
            }
            else if (_view.TabControl_XY.SelectedItem == _view.TbXYplotEnvelope)
            {
                pm = PlotModelEnvelope;
                pv = _view.PlotViewEnvelope;
            }

            OxyUtils.OxyC_CopyToClipboard(pm, pv);
        }
        #endregion

        #region Print
        private RelayCommand _printCurrentCanvasCommand;

        public RelayCommand PrintCurrentCanvasCommand
        {
            get
            {
                return _printCurrentCanvasCommand
                    ?? (_printCurrentCanvasCommand = new RelayCommand(ExecutePrintCurrentCanvasCommand));
            }
        }

        /// <summary>
        /// Uses the same tab-to-plot mapping, but prints only when both the model and the view were
        /// found.
        /// </summary>
        void ExecutePrintCurrentCanvasCommand()
        {
            PlotModel pm = null;
            PlotView pv = null;
            if (_view.TabControl_XY.SelectedItem == _view.TbXYplotBywall)
            {
                pm = PlotModelWall;
                pv = _view.PlotViewWall;
            }
            else if (_view.TabControl_XY.SelectedItem == _view.TbVarVsVar)
            {
                pm = PlotModelXY;
                pv = _view.PlotViewXY;
            }
            else if (_view.TabControl_XY.SelectedItem == _view.TbQuickGraphs)
            {
                pm = PlotModelQuick;
                pv = _view.PlotViewQuick;
            }
            else if (_view.TabControl_XY.SelectedItem == _view.TbStressPath)
            {
                pm = PlotModelSpath;
                pv = _view.PlotViewSpath;
            }
            else if (_view.TabControl_XY.SelectedItem == _view.TbXYplotEnvelope)
            {
                pm = PlotModelEnvelope;
                pv = _view.PlotViewEnvelope;
            }

            if (pm != null && pv != null)
            {
                try
                {
                    // Exports at the plot view's current on-screen size rounded to whole units, so
                    // the printout keeps the displayed layout. Example: an ActualWidth of 640.6
                    // becomes 641.
                    int width = (int)Math.Round(pv.ActualWidth);
                    int height = (int)Math.Round(pv.ActualHeight);
                    XpsExporter xpe = new XpsExporter { Width = width, Height = height };
                    xpe.Print(pm);
                }
                catch { }
            }
        }
        #endregion

        #endregion

        #region OUTPUT GROUP BOX
        //
        // Close XYplotsView
        //
        private RelayCommand _cancelCommand;

        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand
                    ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        /// <summary>
        /// Closes the window and drops the view reference. Destroy is a separate step, and it still
        /// has to run to unregister the messenger handlers.
        /// </summary>
        void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");

            _view.Close();
            _view = null;
        }


        #region LEGEND PLACEMENT

        public const string AvailableLegendPosPropertyName = "AvailableLegendPos";
        private List<AvailableLegendOptions> _availableLegendPos = new List<AvailableLegendOptions>();

        /// <summary>
        /// Mapped in SetSeriesToPlotModel. IN_ options place the legend inside the plot area and
        /// OUT_ options outside it. SIDE gives a vertical legend at the right top, TOP and BOTTOM
        /// give a horizontal, centred one, and NONE hides it.
        /// </summary>
        public enum AvailableLegendOptions
        {
            OUT_SIDE,
            OUT_TOP,
            OUT_BOTTOM,
            IN_SIDE,
            IN_TOP,
            IN_BOTTOM,
            NONE
        };

        public const string LegendPosPropertyName = "LegendPos";
        private AvailableLegendOptions _legendPos;
        #endregion

        #endregion OUTPUT GROUP BOX

        public const string AvailableWallResultsPropertyName = "AvailableWallResults";
        private List<string> _availablewallresults = new List<string>();
        public const string AvailableWallEnvelopesPropertyName = "AvailableWallEnvelopes";
        private List<string> _availablewallenvelopes = new List<string>();
        public const string ActiveWallsPropertyName = "ActiveWalls";

        // Last plotted graph, used to redraw it when the legend position changes
        private XYgraphType _graphtype_curr;
        /// <summary>
        /// The cached list holds the same LineSeries objects, so a redraw clears them from their
        /// model and adds them again instead of rebuilding them from data.
        /// </summary>
        private List<LineSeries> _series_curr;
        private string _graphtitle_curr;
        private string _graphsubtitle_curr;
        private string _xaxistitle_curr;
        private string _yaxistitle_curr;
        private PlotModel _plotmodel_curr;
        private PlotView _plotview_curr;

        /// <summary>
        /// One controller shared by all five plot views. Init binds the middle mouse button to
        /// panning on it.
        /// </summary>
        private PlotController plotController = new PlotController();
        #endregion Class fields

        #region ENUMERATORS
        /// <summary>
        /// Controls how SetSeriesToPlotModel draws. WALL_GRAPH adds a shaded band at x = 0.
        /// XY_GRAPH forces outlined markers. ARROW_TYPE adds arrows between points, and equal
        /// scaling when both results are the same. STRESS_PATH adds smaller arrows, equal scaling,
        /// larger axis titles and axes through zero, and skips legend handling.
        /// </summary>
        public enum XYgraphType { WALL_GRAPH, XY_GRAPH, ARROW_TYPE, STRESS_PATH }


        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Builds all five plot models, each with an X axis at the bottom and then a Y axis, in
        /// that order, because SetSeriesToPlotModel addresses them as Axes[0] and Axes[1]. The axis
        /// fields declared further down already exist here, since field initializers run before the
        /// constructor body.
        /// </summary>
        public XYplotsViewModel()
        {
            //Instantiate the axis to plot
            // WALL RESULTS
            PlotModelWall = new PlotModel();
            PlotModelWall.Title = "";
            AddXAxisWallToPlotModel(_xAxisWall, PlotModelWall);
            AddYAxisWallToPlotModel(_yAxisWall, PlotModelWall);

            // WALL RESULTS - ENVELOPE
            PlotModelEnvelope = new PlotModel();
            PlotModelEnvelope.Title = "";
            AddXAxisWallToPlotModel(_xAxisEnvelope, PlotModelEnvelope);
            AddYAxisWallToPlotModel(_yAxisEnvelope, PlotModelEnvelope);

            // XY RESULTS
            PlotModelXY = new PlotModel();
            PlotModelXY.Title = "";
            AddXAxisWallToPlotModel(_xAxisXY, PlotModelXY);
            AddYAxisWallToPlotModel(_yAxisXY, PlotModelXY);

            // QUICK RESULTS
            PlotModelQuick = new PlotModel();
            PlotModelQuick.Title = "";
            AddXAxisWallToPlotModel(_xAxisQuick, PlotModelQuick);
            AddYAxisWallToPlotModel(_yAxisQuick, PlotModelQuick);

            // STRESSPATH RESULTS
            PlotModelSpath = new PlotModel();
            PlotModelSpath.Title = "Stress Path";
            AddXAxisWallToPlotModel(_xAxisSpath, PlotModelSpath);
            AddYAxisWallToPlotModel(_yAxisSpath, PlotModelSpath);
        }

        /// <summary>
        /// Must be called once the view exists. Init reads the design section, builds the grid and
        /// touches view controls, none of which the constructor does.
        /// </summary>
        public void SetView(XYplotsView view)
        {
            _view = view;
            Init();
        }

        #region Destroy
        /// <summary>
        /// Counterpart of the registrations in Init. Unregistering stops events from reaching this
        /// instance while it is still reachable.
        /// </summary>
        public void Destroy()
        {
            WeakReferenceMessenger.Default.Unregister<AnalysisEvent<AnalysisMessageTO>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Project>>(this);
        }
        #endregion

        public PlotModel PlotModelWall { get; set; }
        public PlotModel PlotModelEnvelope { get; set; }
        public PlotModel PlotModelXY { get; set; }
        public PlotModel PlotModelQuick { get; set; }
        public PlotModel PlotModelSpath { get; set; }
        #endregion

        #region Interface [ITransactionViewServices] implementation
        /// <summary>
        /// Replaces the view without running Init, unlike SetView.
        /// </summary>
        public XYplotsView View
        {
            set { _view = value; }
        }

        private readonly LinearAxis _xAxisWall = new LinearAxis();
        private readonly LinearAxis _yAxisWall = new LinearAxis();
        private readonly LinearAxis _xAxisXY = new LinearAxis();
        private readonly LinearAxis _yAxisXY = new LinearAxis();
        private readonly LinearAxis _xAxisSpath = new LinearAxis();
        private readonly LinearAxis _yAxisSpath = new LinearAxis();
        private readonly LinearAxis _xAxisEnvelope = new LinearAxis();
        private readonly LinearAxis _yAxisEnvelope = new LinearAxis();
        /// <summary>
        /// Sets starting values only; SetSeriesToPlotModel overrides the range and title on every
        /// draw.
        /// </summary>
        private void AddXAxisWallToPlotModel(LinearAxis axis, PlotModel plotModel)
        {
            axis.Minimum = 0;
            axis.MaximumPadding = 1;
            axis.MinimumPadding = 1;
            axis.Position = AxisPosition.Bottom;
            axis.Title = "X axis";
            axis.MajorGridlineStyle = LineStyle.Solid;
            axis.MinorGridlineStyle = LineStyle.Dot;
            plotModel.Axes.Add(axis);
        }

        /// <summary>
        /// No Position is set, so the Y axis takes OxyPlot's default position for a LinearAxis,
        /// which is the left side.
        /// </summary>
        private void AddYAxisWallToPlotModel(LinearAxis axis, PlotModel plotModel)
        {
            axis.Minimum = 0;
            axis.Title = "Y axis";
            axis.MaximumPadding = 1;
            axis.MinimumPadding = 1;
            axis.MajorGridlineStyle = LineStyle.Solid;
            axis.MinorGridlineStyle = LineStyle.Dot;

            plotModel.Axes.Add(axis);
        }

        /// <summary>
        /// Writes a trace line to the console when the garbage collector finalizes the instance.
        /// </summary>
        ~XYplotsViewModel()
        {
            Console.WriteLine("******************* DESTR XYplotsViewModel()");
        }
        private void Init()
        {
            Console.WriteLine("******************* CONSTR XYplotsViewModel()");

            // The handlers close the window when this section's analysis is invalidated or the
            // project is deleted; Destroy removes them again.
            WeakReferenceMessenger.Default.Register<AnalysisEvent<AnalysisMessageTO>>(this, AnalysisEventHandler);
            WeakReferenceMessenger.Default.Register<Event<Project>>(this, ProjectEventHandler);

            _selectAll = true;
            DS = ServiceLocator.MainModelService.GetCurrentDesignSection();

            //  Visualization options are available only with more than one design section defined
            _notonlyoneDS = false;
            if (ServiceLocator.MainModelService.GetDesignSections().Count > 1)
            {
                _notonlyoneDS = true;
            }
            // Each Init builds a fresh table, so selections come only from the application's
            // stored envelope set and not from an earlier grid.
            table = null;
            table = new DataTable();


            // Create column "Design Assumptions"
            DataColumn col_designAssumption_Txt = new DataColumn();
            col_designAssumption_Txt.ReadOnly = true;
            col_designAssumption_Txt.ColumnName = "Design Assumption";
            table.Columns.Add(col_designAssumption_Txt);

            // Create column "Design Assumption Id - Hidden to the user ".
            DataColumn col_designAssumption_Id = new DataColumn();
            col_designAssumption_Id.ReadOnly = true;
            col_designAssumption_Id.ColumnName = "Id";
            table.Columns.Add(col_designAssumption_Id);


            // Create columns for all computation stages
            foreach (Stage stage in DS.StageList)
            {
                // Stage names go through ColumnName.GetValidName to become column names, while
                // Caption keeps the original name for display. The bool column type gives one
                // check box per stage.
                DataColumn menu = new DataColumn(ColumnName.GetValidName(stage.Name), typeof(bool));
                menu.Caption = stage.Name;
                table.Columns.Add(menu);
            }

            // Select only DA in the computation list
            for (int j = 0; j < DS.DesignAssumptionList.Count; j++)
            {
                // Inactive assumptions get no row, which is why the plot command looks rows up by
                // Id instead of by position.
                if (DS.DesignAssumptionList[j].IsActive)
                {
                    DataRow dRow = table.NewRow();
                    dRow["Design Assumption"] = DS.DesignAssumptionList[j].Name;
                    dRow["Id"] = DS.DesignAssumptionList[j].Id;

                    for (int k = 2; k < table.Columns.Count; k++)
                    {
                        // A cell starts checked when the pair (assumption Id, stage Id) is in the
                        // application's envelope selection. A null set leaves every cell
                        // unchecked.
                        Tuple<int, int> selection = new Tuple<int, int>(DS.DesignAssumptionList[j].Id, DS.StageList[k - 2].Id);
                        if (ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope != null
                            && ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope.Contains(selection))
                        {
                            dRow[k] = true;
                        }
                        else
                        {
                            dRow[k] = false;
                        }
                    }
                    table.Rows.Add(dRow);
                }
            }

            // The grid binds to the table's DefaultView, so check box edits land directly in the
            // DataRows that the plot command reads.
            _view.SelectionGrid.DataContext = table.DefaultView;
            _view.SelectionGrid.ColumnWidth = DataGridLength.Auto;
            //Panning axis in all plots

            plotController.BindMouseDown(OxyMouseButton.Middle, PlotCommands.PanAt);
            _view.PlotViewWall.Controller = plotController;
            _view.PlotViewXY.Controller = plotController;
            _view.PlotViewQuick.Controller = plotController;
            _view.PlotViewSpath.Controller = plotController;
            _view.PlotViewEnvelope.Controller = plotController;

            // These starting legends stand until the first draw. SetSeriesToPlotModel then
            // replaces the legend of every non-stress-path graph, unless the position is NONE.
            PlotModelWall.Legends.Add(new Legend() { LegendPlacement = LegendPlacement.Outside });
            PlotModelEnvelope.Legends.Add(new Legend() { LegendPlacement = LegendPlacement.Outside });
            PlotModelXY.Legends.Add(new Legend() { LegendPlacement = LegendPlacement.Outside });
            PlotModelQuick.Legends.Add(new Legend() { LegendPlacement = LegendPlacement.Outside });
            // The stress path legend is hidden, and SetSeriesToPlotModel never turns it on for
            // that graph type.
            PlotModelSpath.Legends.Add(new Legend() { LegendPlacement = LegendPlacement.Inside });
            PlotModelSpath.IsLegendVisible = false;

            PlotModelSpath.PlotAreaBackground = OxyColors.Beige;

            // The first design assumption is the default on every tab, so DesignAssumptionList
            // must not be empty. That assumption may be an inactive one with no row in the grid.
            DesignAssumptionTOQuick = DS.DesignAssumptionList[0];
            DesignAssumptionSpath = DS.DesignAssumptionList[0];
            DesignAssumptionTO = DS.DesignAssumptionList[0];
            // Uses the left wall's name when that wall is enabled, and otherwise a string taken
            // from the right wall. The same value becomes the default wall on all tabs.
            string nameWall = (ServiceLocator.MainModelService.GetCurrentDesignSection().WallLeft.IsEnabled) ? ServiceLocator.MainModelService.GetCurrentDesignSection().WallLeft.Name.ToString()
                : ServiceLocator.MainModelService.GetCurrentDesignSection().WallRight.ToString();
            Wall_Spath = nameWall;
            Wall_Wall = nameWall;
            Wall_X = nameWall;
            Wall_Y = nameWall;
            // QuickPlotList is empty when the current stage has no parent section, and then no
            // quick plot is preselected.
            if (QuickPlotList.Count > 0) { QuickPlot = QuickPlotList[0]; }
            Source_Spath = SoilResultsSourceEnum.UPHILL.ToString();
            // Goes through the LegendPos setter. No graph is cached yet, so the setter only stores
            // the value.
            LegendPos = AvailableLegendOptions.OUT_SIDE;


            String uomstr = UomSystem.GetUomLabel(PhysicalTypeEnum.PRESSURE, Environment.CurrentUomSystem);
            SPh_hdh = "σ'h [" + uomstr + "]";
            SPh_hdv = "σ'v [" + uomstr + "]";
            // Gives columns 1 and 2 of the stress path grid the unit-labelled σ'h and σ'v headers.
            if (_view.dgSpath != null && _view.dgSpath.Columns.Count > 1)
            {
                _view.dgSpath.Columns[1].Header = SPh_hdh;
                _view.dgSpath.Columns[2].Header = SPh_hdv;
                _view.dgSpath.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            }
        }
        #endregion

        #region 'wall' result GROUPBOX
        #region Selection properties

        // ---------- Definizione ed accesso alle proprietà
        public ObservableCollection<ObservableCollection<bool>> EnvelopeGrid
        {
            get { return this._envelopeGrid; }
            set
            {
                this.Set(EnvelopeGridPropertyName, ref this._envelopeGrid, value, false);
            }
        }

        // RadioButton: Variabili risultato disponibili
        public string Result_Wall
        {
            get { return this._result_Wall; }
            set
            {
                // Also notifies BeamElemsOnThisWall, whose list depends on both the result and the
                // wall.
                this.Set(Result_WallPropertyName, ref this._result_Wall, value, true);
                RaisePropertyChanged(BeamElemsOnThisWallPropertyName);
            }
        }
        // RadioButton: Scelta della parete
        public string Wall_Wall
        {
            get { return this._wall_Wall; }
            set
            {
                // Notifies the beam list and the summary text, since both depend on the wall.
                this.Set(Wall_WallPropertyName, ref this._wall_Wall, value, true);
                RaisePropertyChanged(BeamElemsOnThisWallPropertyName);
                RaisePropertyChanged(Command_Result_WallPropertyName);
            }
        }
        // Beam Elem stromesso - default is NONE
        public string BeamElem
        {
            get { return this._beamElem; }
            set
            {
                this.Set(BeamElemPropertyName, ref this._beamElem, value, true);
                RaisePropertyChanged(Command_Result_WallPropertyName);

            }
        }
        #endregion

        #region Output text
        // ---------- Definizione della stringa in output
        public string Command_Result_Wall
        {
            get
            {
                // The text is rebuilt from the current selections on every read, so a value
                // assigned through the setter is overwritten at the next read. Example: result R,
                // wall W and an empty beam element give "Result: R for Wall <W>".
                _command_Result_Wall = "Result: " + _result_Wall + " for Wall <" + _wall_Wall + ">";
                if (_beamElem != string.Empty) { _command_Result_Wall += " Beam Element " + _beamElem; }
                return this._command_Result_Wall;
            }
            set
            {
                this.Set(Command_Result_WallPropertyName, ref this._command_Result_Wall, value, true);
                RaisePropertyChanged(Command_Result_WallPropertyName);
            }
        }
        #endregion
        #endregion 'wall' result GROUPBOX

        #region 'Var vs variable' result GROUPBOX
        #region Selection properties
        // ---------- Definizione ed accesso alle proprietà
        // RadioButton: X Variabili risultato disponibili
        public string Result_X
        {
            get { return this._result_X; }
            set
            {
                // Notifies the summary text, the X position visibility and the X source list,
                // since all three are derived from the X result.
                this.Set(Result_XPropertyName, ref this._result_X, value, true);


                RaisePropertyChanged(Command_Result_XYPropertyName);
                RaisePropertyChanged(XposvisibilityPropertyName);

                RaisePropertyChanged(PossibleSources_XPropertyName);
            }
        }
        // RadioButton: Y Variabili risultato disponibili
        public string Result_Y
        {
            get { return this._result_Y; }
            set
            {
                this.Set(Result_YPropertyName, ref this._result_Y, value, true);

                RaisePropertyChanged(Command_Result_XYPropertyName);
                RaisePropertyChanged(YposvisibilityPropertyName);
                RaisePropertyChanged(PossibleSources_YPropertyName);
            }
        }
        // RadioButton: X Scelta della parete
        public string Wall_X
        {
            get { return this._wall_X; }
            set
            {
                // A wall change alters which sources apply, so the X source list is notified along
                // with the summary.
                this.Set(Wall_XPropertyName, ref this._wall_X, value, true);

                RaisePropertyChanged(Command_Result_XYPropertyName);
                RaisePropertyChanged(PossibleSources_XPropertyName);
            }
        }
        // RadioButton: Y Scelta della parete
        public string Wall_Y
        {
            get { return this._wall_Y; }
            set
            {
                this.Set(Wall_YPropertyName, ref this._wall_Y, value, true);
                RaisePropertyChanged(Command_Result_XYPropertyName);
                RaisePropertyChanged(PossibleSources_YPropertyName);
            }
        }
        // RadioButton: X Scelta della source
        public string Source_X
        {
            get { return this._source_X; }
            set
            {
                this.Set(Source_XPropertyName, ref this._source_X, value, true);
                RaisePropertyChanged(Command_Result_XYPropertyName);
            }
        }
        // RadioButton: Y Scelta della source
        public string Source_Y
        {
            get { return this._source_Y; }
            set
            {
                this.Set(Source_YPropertyName, ref this._source_Y, value, true);
                RaisePropertyChanged(Command_Result_XYPropertyName);
            }
        }
        // RadioButton: Scelta del valore di z_X
        public PhysicalLength Z_X
        {
            get { return this._z_X; }
            set
            {
                // Also notifies the X source list, whose getter re-queries the service with the
                // current selections.
                this.Set(Z_XPropertyName, ref this._z_X, value, true);
                RaisePropertyChanged(Command_Result_XYPropertyName);
                RaisePropertyChanged(PossibleSources_XPropertyName);
            }
        }
        // RadioButton: Scelta del valore di z_Y
        public PhysicalLength Z_Y
        {
            get { return this._z_Y; }
            set
            {
                this.Set(Z_YPropertyName, ref this._z_Y, value, true);
                RaisePropertyChanged(Command_Result_XYPropertyName);
                RaisePropertyChanged(PossibleSources_YPropertyName);
            }
        }


        // Box: DesAssLs
        public List<DesignAssumption> DesignAssumptionTOList
        {
            get
            {
                // Queried on every read for the active assumptions of the current stage's parent
                // section. Values assigned through the setter are ignored.
                _designAssumptionTOList = ServiceLocator.DesignAssumptionService.GetDesignAssumptionActiveListByDesignSection(ServiceLocator.ApplicationService.CurrentStage.Parent);
                return _designAssumptionTOList;
            }
            set
            {
                return;
            }
        }
        public DesignAssumption DesignAssumptionTO
        {
            get { return this._designAssumptionTO; }
            set
            {
                // The assumption name is part of Command_Result_XY, so that text is notified as
                // well.
                this.Set(DesignAssumptionTOPropertyName, ref this._designAssumptionTO, value, true);
                RaisePropertyChanged(Command_Result_XYPropertyName);
            }
        }

        // Position controls for X are hidden when the X result is the stage
        public Visibility Xposvisibility
        {
            get
            {
                // Computed on every read: Hidden when the X result name contains STAGE, because a
                // stage axis needs no wall, source or depth, and Visible otherwise, including when
                // the result is null. A value set through the setter does not survive the next
                // read.
                _xposvisibility = Visibility.Visible;
                if (_result_X != null)
                {
                    if (_result_X.ToUpper().Contains(GlobalItemsEnum.STAGE.ToString())) { _xposvisibility = Visibility.Hidden; }
                }
                return _xposvisibility;
            }
            set
            {
                this.Set(XposvisibilityPropertyName, ref this._xposvisibility, value, false);
            }
        }

        // Position controls for Y are hidden when the Y result is the stage
        public Visibility Yposvisibility
        {
            get
            {
                // Same rule as for X, applied to the Y result.
                _yposvisibility = Visibility.Visible;
                if (_result_Y != null)
                {
                    if (_result_Y.ToUpper().Contains(GlobalItemsEnum.STAGE.ToString())) { _yposvisibility = Visibility.Hidden; }
                }
                return _yposvisibility;
            }
            set
            {
                this.Set(YposvisibilityPropertyName, ref this._yposvisibility, value, false);
            }
        }
        #endregion

        #region Output text
        // ---------- Definizione della stringa in output
        public string Command_Result_XY
        {
            get
            {
                // Built on every read. For each axis the result name is always added. Wall, source
                // and depth follow only for results that are not the stage, and the depth only
                // when it has a value. Example: assumption A, X = STAGE and Y = R on wall W with
                // source S and no depth give "Result: A X: STAGE Y: R Wall W Source: <S>".
                _command_Result_XY = "Result: ";

                if (_designAssumptionTO != null) { _command_Result_XY += _designAssumptionTO.Name; }


                if (_result_X != null)
                {
                    _command_Result_XY = _command_Result_XY + " X: " + _result_X;
                    if (!_result_X.ToUpper().Contains(GlobalItemsEnum.STAGE.ToString()))
                    {
                        if (_wall_X != null) { _command_Result_XY = _command_Result_XY + " Wall " + _wall_X; }
                        if (_source_X != null) { _command_Result_XY = _command_Result_XY + " Source: <" + _source_X + ">"; }
                        if (_z_X != null) { if (_z_X.Value.HasValue) { _command_Result_XY = _command_Result_XY + " Z:" + _z_X.Value.Value.ToString(); } }
                    }
                }


                if (_result_Y != null)
                {
                    _command_Result_XY = _command_Result_XY + " Y: " + _result_Y;
                    if (!_result_Y.ToUpper().Contains(GlobalItemsEnum.STAGE.ToString()))
                    {
                        if (_wall_Y != null) { _command_Result_XY = _command_Result_XY + " Wall " + _wall_Y; }
                        if (_source_Y != null) { _command_Result_XY = _command_Result_XY + " Source: <" + _source_Y + ">"; }
                        if (_z_Y != null) { if (_z_Y.Value.HasValue) { _command_Result_XY = _command_Result_XY + " Z:" + _z_Y.Value.Value.ToString(); } }
                    }
                }
                return this._command_Result_XY;
            }
            set
            {
                this.Set(Command_Result_XYPropertyName, ref this._command_Result_XY, value, true);
            }
        }
        #endregion
        #endregion 'Var vs variable' result GROUPBOX

        #region 'Stress path' result GROUPBOX
        #region Selection properties
        // ---------- Definizione ed accesso alle proprietà
        // Box: DesAssLs
        public DesignAssumption DesignAssumptionSpath
        {
            get { return this._designAssumptionSpath; }
            set
            {
                this.Set(DesignAssumptionSpathPropertyName, ref this._designAssumptionSpath, value, true);
            }
        }

        // Box: imposta sorgente spinta, può solo avere valore UP/DOWNHILL
        public List<string> PossibleSources_Spath
        {
            get
            {
                // La source della spinta è considerata solo per risultati sul plot Sigma_h/Sigma_v 
                if (_possibleSources_Spath != null && _possibleSources_Spath.Count > 0) { _possibleSources_Spath.Clear(); }


                if (ServiceLocator.ApplicationService.CurrentStage?.Parent != null)
                {
                    _possibleSources_Spath.Add(SoilResultsSourceEnum.UPHILL.ToString());
                    _possibleSources_Spath.Add(SoilResultsSourceEnum.DOWNHILL.ToString());
                }
                return _possibleSources_Spath;
            }
            set
            {
                this.Set(PossibleSources_SpathPropertyName, ref this._possibleSources_Spath, value, false);
            }
        }
        // RadioButton: Scelta della parete
        public string Wall_Spath
        {
            get { return this._wall_Spath; }
            set
            {
                // A wall change also notifies the stress path source list.
                this.Set(Wall_SpathPropertyName, ref this._wall_Spath, value, true);
                RaisePropertyChanged(PossibleSources_SpathPropertyName);
            }
        }
        // RadioButton: Scelta della source
        public string Source_Spath
        {
            get { return this._source_Spath; }
            set
            {
                this.Set(Source_SpathPropertyName, ref this._source_Spath, value, true);
                RaisePropertyChanged(Command_Result_XYPropertyName);
            }
        }
        // RadioButton: Scelta del valore di z_Spath
        public PhysicalLength Z_Spath
        {
            get { return this._z_Spath; }
            set
            {
                this.Set(Z_SpathPropertyName, ref this._z_Spath, value, true);
                RaisePropertyChanged(PossibleSources_SpathPropertyName);
            }
        }
        #endregion
        #region Output text
        // ---------- Definizione della stringa in output
        public string SPh_hdh
        {
            get
            {
                // Rebuilt from the current unit system on every read, so a value assigned through
                // the setter lasts only until the next read.
                String uomstr = UomSystem.GetUomLabel(PhysicalTypeEnum.PRESSURE, Environment.CurrentUomSystem);
                _sPh_hdh = "σ'h [" + uomstr + "]";

                return this._sPh_hdh;
            }
            set
            {
                this.Set(SPh_hdhPropertyName, ref this._sPh_hdh, value, true);
            }
        }

        public string SPh_hdv
        {
            get
            {
                String uomstr = UomSystem.GetUomLabel(PhysicalTypeEnum.PRESSURE, Environment.CurrentUomSystem);
                _sPh_hdv = "σ'v [" + uomstr + "]";

                return this._sPh_hdv;
            }
            set
            {
                this.Set(SPh_hdvPropertyName, ref this._sPh_hdv, value, true);
            }
        }

        public SPRows Pathlist
        {
            get { return this._pathlist; }
            set
            {
                this.Set(PathlistPropertyName, ref this._pathlist, value, true);
            }
        }
        #endregion


        #endregion 'Stress path' result GROUPBOX


        #region 'quick' tab


        // Parametri selezionati dall'utente

        // Plot type detail
        public DesignAssumption DesignAssumptionTOQuick
        {
            get { return this._designAssumptionTOQuick; }
            set
            {
                this.Set(DesignAssumptionTOQuickPropertyName, ref this._designAssumptionTOQuick, value, true);
            }
        }
        // Box: Quick plot list
        public List<string> QuickPlotList
        {
            get
            {
                // Built once, on the first read that finds a current section, and cached
                // afterwards. The lateral displacement and thrust ratio entries are always
                // present, the wall maximum entries need structural elements, and the support
                // entries are listed only when the service finds such elements.
                if (_quickPlotList.Count <= 0)
                {
                    DesignSection DS = ServiceLocator.ApplicationService.CurrentStage?.Parent;
                    if (DS != null)
                    {
                        logger.Debug("initializing for properties: " + DS);

                        _quickPlotList.Add(XYplotsInterfaceRes.QuickAllMaximumLateralDispl);
                        _quickPlotList.Add(XYplotsInterfaceRes.QuickAllMaxThrustRatios);

                        if (DS.StructuralElementList.Count > 0)
                        {
                            _quickPlotList.Add(XYplotsInterfaceRes.QuickAllMaximumWallMoments);
                            _quickPlotList.Add(XYplotsInterfaceRes.QuickAllMaximumWallShears);
                            // The axial entry requires the Z degree of freedom, and the hoop entry
                            // requires an axisymmetric section.
                            if (DS.AnalysisProperty.ZDofActive) { _quickPlotList.Add(XYplotsInterfaceRes.QuickAllMaximumWallAxials); }
                            if (DS.Axisymm) { _quickPlotList.Add(XYplotsInterfaceRes.QuickAllMaximumWallHoops); }
                        }

                        if (ServiceLocator.XYplotsService.GetAllPossibleTiebacks(DS, null).Count > 0) { _quickPlotList.Add(XYplotsInterfaceRes.QuickAllTiebacks); }
                        if (ServiceLocator.XYplotsService.GetAllPossibleRakers(DS, null).Count > 0) { _quickPlotList.Add(XYplotsInterfaceRes.QuickAllRakers); }
                        if (ServiceLocator.XYplotsService.GetAllPossibleSprings(DS, null).Count > 0) { _quickPlotList.Add(XYplotsInterfaceRes.QuickAllSprings); }
                        if (ServiceLocator.XYplotsService.GetAllPossibleFixedSupports(DS, null).Count > 0) { _quickPlotList.Add(XYplotsInterfaceRes.QuickAllFixedSupports); }
                        if (ServiceLocator.XYplotsService.GetAllPossibleAnnularRings(DS, null).Count > 0) { _quickPlotList.Add(XYplotsInterfaceRes.QuickAllRings); }
                        if (ServiceLocator.XYplotsService.GetAllPossibleTrusses(DS).Count > 0) { _quickPlotList.Add(XYplotsInterfaceRes.QuickAllTrusses); }
                        if (ServiceLocator.XYplotsService.GetAllPossibleSlabs(DS).Count > 0) { _quickPlotList.Add(XYplotsInterfaceRes.QuickAllSlabs); }
                    }
                }
                return _quickPlotList;
            }
            set
            {
                this.Set(QuickPlotListPropertyName, ref this._quickPlotList, value, false);
            }
        }
        public string QuickPlot
        {
            get { return this._quickPlot; }
            set
            {
                this.Set(QuickPlotPropertyName, ref this._quickPlot, value, true);
            }
        }



        #endregion

        #region Color options

        public List<AvailableColorOptions> ColorOptions
        {
            get
            {
                // Filled on first read with the four palettes, in enum order.
                if (_colorOptions.Count <= 0)
                {
                    _colorOptions.Add(AvailableColorOptions.COLORS_PALETTE_1);
                    _colorOptions.Add(AvailableColorOptions.COLORS_PALETTE_2);
                    _colorOptions.Add(AvailableColorOptions.RAINBOW);
                    _colorOptions.Add(AvailableColorOptions.GRAY_SCALE);
                }

                return _colorOptions;
            }
            set
            {
                this.Set(ColorOptionsPropertyName, ref this._colorOptions, value, false);
            }
        }
        public AvailableColorOptions ColorOption
        {
            get { return this._colorOption; }
            set
            {
                this.Set(ColorOptionPropertyName, ref this._colorOption, value, true);
            }
        }
        #endregion

        #region ---------- Selection properties GROUPBOX
        private List<string> _activeWalls = new List<string>();
        public List<string> ActiveWalls
        {
            get
            {
                // Filled once with the names of the enabled walls, left before right. It stays
                // cached even if walls change later.
                if (_activeWalls.Count <= 0)
                {
                    DesignSection DS = ServiceLocator.ApplicationService.CurrentStage?.Parent;
                    if (DS != null)
                    {
                        logger.Debug("initializing for properties: " + DS);

                        for (int cycle = 0; cycle < 2; cycle++)
                        {
                            Wall wall = (cycle < 1) ? DS.WallLeft : DS.WallRight;
                            if (wall != null && wall.IsEnabled) { _activeWalls.Add(wall.Name); }
                        }
                    }
                }
                return _activeWalls;
            }
            set
            {
                this.Set(ActiveWallsPropertyName, ref this._activeWalls, value, false);
            }

        }

        // RadioButton: simboli punto Available legend position options
        public List<AvailableLegendOptions> AvailableLegendPos
        {
            get
            {
                // Filled on first read with every legend option, in enum order.
                if (_availableLegendPos.Count <= 0)
                {
                    _availableLegendPos.Add(AvailableLegendOptions.OUT_SIDE);
                    _availableLegendPos.Add(AvailableLegendOptions.OUT_TOP);
                    _availableLegendPos.Add(AvailableLegendOptions.OUT_BOTTOM);
                    _availableLegendPos.Add(AvailableLegendOptions.IN_SIDE);
                    _availableLegendPos.Add(AvailableLegendOptions.IN_TOP);
                    _availableLegendPos.Add(AvailableLegendOptions.IN_BOTTOM);
                    _availableLegendPos.Add(AvailableLegendOptions.NONE);
                }
                return _availableLegendPos;
            }
            set
            {
                this.Set(AvailableLegendPosPropertyName, ref this._availableLegendPos, value, false);
            }

        }

        public AvailableLegendOptions LegendPos
        {
            get { return this._legendPos; }
            set
            {
                this.Set(LegendPosPropertyName, ref this._legendPos, value, true);

                // Redraws the last graph with the new legend only if a graph exists and the tab it
                // was drawn on is still selected.
                if (_series_curr != null && _series_curr.Count > 0)
                {
                    if (_tb_curr == _view.TabControl_XY.SelectedItem.ToString())
                    {
                        SetSeriesToPlotModel(_graphtype_curr, _series_curr, _graphtitle_curr, _graphsubtitle_curr,
                            _xaxistitle_curr, _yaxistitle_curr, _plotmodel_curr, _plotview_curr);
                    }
                }
            }
        }
        #endregion

        #region Element display options
        // Set Value for dropdown datagrid

        public List<string> AvailableWallResults
        {
            get
            {
                // Cached once the service returns a non-empty list. An empty result is fetched
                // again on the next read.
                if (_availablewallresults.Count <= 0)
                {
                    DesignSection DS = ServiceLocator.ApplicationService.CurrentStage?.Parent;
                    if (DS != null)
                    {
                        logger.Debug("initializing for properties: " + DS);

                        _availablewallresults = ServiceLocator.XYplotsService.GetAvailableWallResults(DS);
                    }
                }
                return _availablewallresults;
            }
            set
            {
                this.Set(AvailableWallResultsPropertyName, ref this._availablewallresults, value, false);
            }
        }
        public List<string> AvailableWallEnvelopes
        {
            get
            {
                if (_availablewallenvelopes.Count <= 0)
                {
                    DesignSection DS = ServiceLocator.ApplicationService.CurrentStage?.Parent;
                    if (DS != null)
                    {
                        logger.Debug("initializing for properties: " + DS);

                        _availablewallenvelopes = ServiceLocator.XYplotsService.GetAvailableWallEnvelopes(DS);
                    }
                }
                return _availablewallenvelopes;
            }
            set
            {
                this.Set(AvailableWallEnvelopesPropertyName, ref this._availablewallenvelopes, value, false);
            }
        }
        // Elements placed on the dropdown box : Select which Beam can be displayed togheter with the structural design of the wall
        public const string BeamElemsOnThisWallPropertyName = "BeamElemsOnThisWall";
        private List<string> _beamElemsOnThisWall = new List<string>();
        public List<string> BeamElemsOnThisWall
        {
            get
            {

                List<string> allBeamOnThisWall = null;
                DesignSection DS = (ServiceLocator.ApplicationService.CurrentStage?.Parent);
                if (DS != null)
                {
                    // Queried on every read. The cached list is replaced only when the count
                    // differs or any entry differs, so an unchanged result keeps returning the
                    // same instance.
                    allBeamOnThisWall = ServiceLocator.XYplotsService.GetPossibleResultSources(_result_Wall, DS, _wall_Wall, true);

                    if (allBeamOnThisWall != null)
                    {
                        if (allBeamOnThisWall.Count != _beamElemsOnThisWall.Count)
                        {
                            _beamElemsOnThisWall = allBeamOnThisWall;
                        }
                        else
                        {
                            for (int j = 0; j < allBeamOnThisWall.Count; j++)
                            {
                                if (allBeamOnThisWall[j].CompareTo(_beamElemsOnThisWall[j]) != 0)
                                {
                                    _beamElemsOnThisWall = allBeamOnThisWall;
                                    break;
                                }
                            }
                        }
                    }

                }
                return _beamElemsOnThisWall;
            }
            set
            {
                this.Set(BeamElemsOnThisWallPropertyName, ref this._beamElemsOnThisWall, value, false);
            }

        }
        #endregion

        #region Available Source for display
        // Source display
        public const string PossibleSources_XPropertyName = "PossibleSources_X";
        private List<string> _possibleSources_X = new List<string>();
        public List<string> PossibleSources_X
        {
            get // Set Possibili source dalla scelta di X
            {
                // The old list is cleared before the service is queried. When no section is found,
                // the property returns that emptied instance; otherwise a new list from the
                // service replaces it.
                if (_possibleSources_X != null && _possibleSources_X.Count > 0)
                {
                    // Imposta le sorgenti disponibili per le risposte
                    _possibleSources_X.Clear();
                }
                DesignSection DS = ServiceLocator.ApplicationService.CurrentStage?.Parent;
                if (DS != null) { _possibleSources_X = ServiceLocator.XYplotsService.GetPossibleResultSources(_result_X, DS, _wall_X, false); }
                return _possibleSources_X;
            }
            set
            {
                this.Set(PossibleSources_XPropertyName, ref this._possibleSources_X, value, false);
            }
        }
        public const string PossibleSources_YPropertyName = "PossibleSources_Y";
        private List<string> _possibleSources_Y = new List<string>();
        public List<string> PossibleSources_Y
        {
            get // Set Possibili source dalla scelta di Y
            {
                if (_possibleSources_Y != null && _possibleSources_Y.Count > 0)
                {
                    // Imposta le sorgenti disponibili per le risposte
                    _possibleSources_Y.Clear();
                }
                DesignSection DS = ServiceLocator.ApplicationService.CurrentStage?.Parent;
                if (DS != null) { _possibleSources_Y = ServiceLocator.XYplotsService.GetPossibleResultSources(_result_Y, DS, _wall_Y, false); }
                return _possibleSources_Y;
            }
            set
            {
                this.Set(PossibleSources_YPropertyName, ref this._possibleSources_Y, value, false);
            }
        }
        #endregion



        // Get Popssible xy results
        public const string AvailableXYResultsPropertyName = "AvailableXYResults";
        private List<string> _availablexyresults = new List<string>();
        public List<string> AvailableXYResults
        {
            get
            {
                DesignSection DS = ServiceLocator.ApplicationService.CurrentStage?.Parent;
                if (DS != null)
                {
                    // Queried from the service on every read, with no caching.
                    _availablexyresults = ServiceLocator.XYplotsService.GetAvailableXYResults(DS);
                }
                return _availablexyresults;
            }
            set
            {
                this.Set(AvailableXYResultsPropertyName, ref this._availablexyresults, value, false);
            }
        }


        #region Command associated with datagrid footer [Click on X] [Click on Vs]
        // Command to Select or Deselect all (associated with [Click on X])
        private RelayCommand _select_DeselectAllCommand;
        public RelayCommand Select_DeselectAllCommand
        {
            get
            {
                return _select_DeselectAllCommand
                    ?? (_select_DeselectAllCommand = new RelayCommand(ExecuteSelect_DeselectAllCommand));
            }
        }

        /// <summary>
        /// Writes the current _selectAll value into every bool cell of every row, then flips it.
        /// Since Init sets it to true, the first click checks everything and the second clears
        /// everything.
        /// </summary>
        void ExecuteSelect_DeselectAllCommand()
        {
            logger.Debug("ExecuteSelect_DeselectAllCommand");

            foreach (DataRow row in table.Rows)
            {
                for (int k = 0; k < row.ItemArray.Length; k++)
                {
                    // Only cells whose runtime type is bool are changed, so the name and Id
                    // columns keep their text.
                    if (row[k].GetType() == typeof(System.Boolean))
                    {
                        if (_selectAll)
                        {
                            row[k] = true;
                        }
                        else
                        {
                            row[k] = false;
                        }
                    }
                }
            }

            //toggle value
            _selectAll = !_selectAll;
        }

        /// <summary>
        /// Checks the given column in every row. It only ever sets true, and the caller chooses the
        /// column index.
        /// </summary>
        public void SelectAllInColumn(int columnIndex)
        {
            foreach (DataRow row in table.Rows)
            {
                row[columnIndex] = true;
            }
        }

        // Toggle the stages associated to one design assumption
        public void SelectOrDeselectRowItems(String DA)
        {
            foreach (DataRow row in table.Rows)
            {
                // The match is against column 1, the Id column, so DA must be the assumption's Id
                // as text and not its name.
                string da = row[1].ToString();
                if (DA.Equals(da)) // Select only the design assumption clicked in the selection grid
                {
                    // Each bool cell is inverted on its own, so a row with some stages checked
                    // ends with exactly the other stages checked. Only the first matching row
                    // changes, because the method returns after it.
                    for (int k = 1; k < row.ItemArray.Length; k++)
                    {
                        // Don't touch string values
                        if (row[k].GetType() == typeof(System.Boolean))
                        {
                            if ((bool)row[k])
                            {
                                row[k] = false;
                            }
                            else
                            {
                                row[k] = true;
                            }
                        }
                    }
                    return;
                }
            }
        }

        #endregion

        #region Supporting Method
        private string GetValidName(String originalName)
        {
            return originalName.Replace(".", "_");
        }

        /// <summary>
        /// Appends a title line, a header line and then one line per point to buf. Point lines are
        /// written only when both short headers are non-null.
        /// </summary>
        private void BuildTxtFromXYdata(XYdata xy, ref string buf)
        {
            // Write whole curve from DESIGN SECTION
            buf = buf + "\nResult Title :" + xy.CurveNameInLegend;
            buf += "\n" + xy.xshortheader + "\t" + xy.yshortheader;

            if (xy.xshortheader != null && xy.yshortheader != null)
            {
                int x_length = xy.xshortheader.Length;
                int y_length = xy.yshortheader.Length;
                foreach (var curvept in xy.xypts)
                {
                    // Values are rounded to three decimals in the current culture and
                    // right-aligned to the width of their header. Example: header "Z [m]" (5
                    // characters) and a value of 1.5 give "  1.5"; a value of 2.34567 gives
                    // "2.346".
                    string strx = Math.Round(curvept.x, 3).ToString();
                    string stry = Math.Round(curvept.y, 3).ToString();

                    strx = strx.PadLeft(x_length);
                    stry = stry.PadLeft(y_length);
                    buf = buf + "\n" + strx + "\t" + stry;
                }
            }
        }
        #endregion

        #region Series Methods

        /// <summary>
        /// Builds one line series from a curve. The title is the curve's legend name, and all
        /// points are copied unchanged.
        /// </summary>
        OxyPlot.Series.LineSeries CreateSerie(XYdata data, OxyPlot.OxyColor color, MarkerType marker = MarkerType.None, LineStyle linestyle = LineStyle.Solid)
        {

            OxyPlot.Series.LineSeries serie = new OxyPlot.Series.LineSeries();
            serie.MarkerType = marker;
            serie.MarkerStroke = color;
            serie.MarkerStrokeThickness = 2;
            serie.MarkerSize = 3;
            serie.LineStyle = linestyle;

            // Circles, squares, triangles and diamonds get a white fill, so they show as outlined
            // shapes over the line.
            if (marker == MarkerType.Circle ||
                marker == MarkerType.Square ||
                marker == MarkerType.Triangle ||
                marker == MarkerType.Diamond)
            {
                serie.MarkerFill = OxyColors.White;
            }



            // Write whole curve from DESIGN SECTION
            serie.Title = data.CurveNameInLegend;
            serie.Color = color;
            foreach (var curvept in data.xypts)
            {
                double x = curvept.x;
                double y = curvept.y;

                serie.Points.Add(new OxyPlot.DataPoint(x, y));
            }

            return serie;
        }

        /// <summary>
        /// Gives each curve a color, a marker and a line pattern, then builds its series. When a
        /// curve sets none of these itself, all three follow from its position in the list.
        /// </summary>
        System.Collections.Generic.List<OxyPlot.Series.LineSeries> CreateSeries(System.Collections.Generic.List<XYdata> curves)
        {
            System.Collections.Generic.List<LineSeries> series = new System.Collections.Generic.List<LineSeries>();

            int index = 0;
            foreach (var curr in curves)
            {
                // The position in the list is the default color index; a curve's colorindex
                // overrides it.
                int ii_color = index;
                if (curr.colorindex != null)
                {
                    ii_color = curr.colorindex.Value;
                }

                // The marker index defaults to the color index, so GetMarkerForGraph changes the
                // marker only after a full cycle through the palette.
                int ii_marker = ii_color;
                if (curr.markerindex != null)
                {
                    ii_marker = curr.markerindex.Value;
                }

                LineStyle ll_pattern = LineStyle.Solid;

                if (curr.patternindex != null)
                {
                    // Dash Line = 1
                    if (curr.patternindex == 1) { ll_pattern = LineStyle.Dash; }
                }

                OxyColor salecolor = GetColorForGraph(ii_color);
                OxyPlot.MarkerType thetypeofpt = GetMarkerForGraph(ii_marker);

                OxyPlot.Series.LineSeries serie = CreateSerie(curr, salecolor, thetypeofpt, ll_pattern);

                series.Add(serie);
                index++;
            }

            return series;
        }

        /// <summary>
        /// Rebuilds the four palettes on every call and returns the one picked by ColorOption: 6
        /// gray entries, 8 in each of the two palettes and 7 in the rainbow. Any other value falls
        /// back to palette 1. The palette length drives both color wrap-around and marker choice.
        /// </summary>
        private System.Collections.Generic.List<OxyPlot.OxyColor> GetLinesColors()
        {
            // Gray Scaling
            System.Collections.Generic.List<OxyPlot.OxyColor> grayspectrum = new System.Collections.Generic.List<OxyPlot.OxyColor>();
            grayspectrum.Add(OxyPlot.OxyColor.FromRgb(37, 37, 37));
            grayspectrum.Add(OxyPlot.OxyColor.FromRgb(82, 82, 82));
            grayspectrum.Add(OxyPlot.OxyColor.FromRgb(115, 115, 115));
            grayspectrum.Add(OxyPlot.OxyColor.FromRgb(150, 150, 150));
            grayspectrum.Add(OxyPlot.OxyColor.FromRgb(189, 189, 189));
            grayspectrum.Add(OxyPlot.OxyColor.FromRgb(217, 217, 217));

            System.Collections.Generic.List<OxyPlot.OxyColor> spectrum1 = new System.Collections.Generic.List<OxyPlot.OxyColor>();
            spectrum1.Add(OxyPlot.OxyColor.FromRgb(27, 158, 119));
            spectrum1.Add(OxyPlot.OxyColor.FromRgb(217, 95, 2));
            spectrum1.Add(OxyPlot.OxyColor.FromRgb(117, 112, 179));
            spectrum1.Add(OxyPlot.OxyColor.FromRgb(231, 41, 138));
            spectrum1.Add(OxyPlot.OxyColor.FromRgb(102, 166, 30));
            spectrum1.Add(OxyPlot.OxyColor.FromRgb(230, 171, 2));
            spectrum1.Add(OxyPlot.OxyColor.FromRgb(166, 118, 29));
            spectrum1.Add(OxyPlot.OxyColor.FromRgb(102, 102, 102));

            System.Collections.Generic.List<OxyPlot.OxyColor> spectrum2 = new System.Collections.Generic.List<OxyPlot.OxyColor>();
            spectrum2.Add(OxyPlot.OxyColor.FromRgb(228, 26, 28));
            spectrum2.Add(OxyPlot.OxyColor.FromRgb(55, 126, 184));
            spectrum2.Add(OxyPlot.OxyColor.FromRgb(77, 175, 74));
            spectrum2.Add(OxyPlot.OxyColor.FromRgb(152, 78, 163));
            spectrum2.Add(OxyPlot.OxyColor.FromRgb(255, 127, 0));
            spectrum2.Add(OxyPlot.OxyColor.FromRgb(255, 255, 51));
            spectrum2.Add(OxyPlot.OxyColor.FromRgb(166, 86, 40));
            spectrum2.Add(OxyPlot.OxyColor.FromRgb(247, 129, 191));

            System.Collections.Generic.List<OxyPlot.OxyColor> spectrum3 = new System.Collections.Generic.List<OxyPlot.OxyColor>();
            spectrum3.Add(OxyPlot.OxyColor.FromRgb(255, 0, 0));
            spectrum3.Add(OxyPlot.OxyColor.FromRgb(255, 127, 0));
            spectrum3.Add(OxyPlot.OxyColor.FromRgb(255, 255, 0));
            spectrum3.Add(OxyPlot.OxyColor.FromRgb(0, 255, 0));
            spectrum3.Add(OxyPlot.OxyColor.FromRgb(0, 0, 255));
            spectrum3.Add(OxyPlot.OxyColor.FromRgb(75, 0, 130));
            spectrum3.Add(OxyPlot.OxyColor.FromRgb(143, 0, 255));

            switch (_colorOption)
            {
                case AvailableColorOptions.RAINBOW:
                    return spectrum3;
                case AvailableColorOptions.COLORS_PALETTE_1:
                    return spectrum1;
                case AvailableColorOptions.COLORS_PALETTE_2:
                    return spectrum2;
                case AvailableColorOptions.GRAY_SCALE:
                    return grayspectrum;
            }

            return spectrum1;
        }

        private System.Collections.Generic.List<OxyPlot.MarkerType> GetMarkers()
        {
            // Eight marker types, starting with None, so the first cycle of colors draws no
            // markers.
            var code = new System.Collections.Generic.List<OxyPlot.MarkerType>
                    {
                        OxyPlot.MarkerType.None,
                        OxyPlot.MarkerType.Circle,
                        OxyPlot.MarkerType.Cross,
                        OxyPlot.MarkerType.Diamond,
                        OxyPlot.MarkerType.Plus,
                        OxyPlot.MarkerType.Square,
                        OxyPlot.MarkerType.Star,
                        OxyPlot.MarkerType.Triangle
                    };
            return code;
        }


        OxyPlot.OxyColor GetColorForGraph(int index)
        {
            System.Collections.Generic.List<OxyPlot.OxyColor> AllColors = GetLinesColors();

            // Wraps the index over the palette length. Example: index 9 with the 8-entry palette
            // gives color 1.
            int ii = index % AllColors.Count;

            return AllColors[ii];
        }

        OxyPlot.MarkerType GetMarkerForGraph(int index)
        {
            int nmarkers = GetMarkers().Count;
            System.Collections.Generic.List<OxyPlot.OxyColor> AllColors = GetLinesColors();
            System.Collections.Generic.List<OxyPlot.MarkerType> AllMarkers = GetMarkers();

            // The marker changes once per full pass through the palette and stops at the last
            // marker. Example: with 8 colors, index 9 gives floor(9/8) = 1 (Circle), and index 70
            // gives 8, capped to 7 (Triangle).
            int n1 = (int)Math.Floor(index / (double)AllColors.Count);

            n1 = Math.Min(n1, nmarkers - 1);

            return AllMarkers[n1];
        }

        /// <summary>
        /// The method to set all the series needed in the plot
        /// </summary>
        void SetSeriesToPlotModel(XYgraphType GRAPH_TYPE, System.Collections.Generic.List<OxyPlot.Series.LineSeries> series, string GraphTitle, string GraphSubTitle, string XaxisTitle, string YaxisTitle, OxyPlot.PlotModel plotModel, OxyPlot.Wpf.PlotView plotView)
        {
            // Caches every argument so the LegendPos setter can redraw the same graph.
            _graphtype_curr = GRAPH_TYPE;
            _series_curr = series;
            _graphtitle_curr = GraphTitle;
            _graphsubtitle_curr = GraphSubTitle;
            _xaxistitle_curr = XaxisTitle;
            _yaxistitle_curr = YaxisTitle;
            _plotmodel_curr = plotModel;
            _plotview_curr = plotView;

            double minX = double.NaN;
            double maxX = double.NaN;
            double minY = double.NaN;
            double maxY = double.NaN;

            // Old series and annotations go first, so a redraw never stacks arrows or stage labels
            // from the previous graph.
            plotModel.Series.Clear();
            plotModel.Annotations.Clear();

            // Equal axis scaling (Cartesian) applies to stress paths, and to arrow graphs whose X
            // and Y results are the same.
            bool ysameasx = (GRAPH_TYPE == XYgraphType.ARROW_TYPE && _result_X == _result_Y) || GRAPH_TYPE == XYgraphType.STRESS_PATH;
            if (ysameasx)
            {
                plotModel.PlotType = PlotType.Cartesian;
            }

            // min-max
            foreach (var serie in series)
            {
                // The ranges start as NaN and are widened over every point of every series. With
                // no points they stay NaN, and the axes get NaN limits.
                GetMinAndMax(serie, ref minX, ref maxX, ref minY, ref maxY);                
            }
            // Axis settings require the two axes that the constructor added, X at index 0 and Y at
            // index 1.
            if (plotModel.Axes.Count >= 2)
            {
                plotModel.Axes[0].Minimum = minX;
                plotModel.Axes[0].Maximum = maxX;
                plotModel.Axes[1].Minimum = minY;
                plotModel.Axes[1].Maximum = maxY;

                // The absolute limits are first opened fully so old pan limits cannot clamp the
                // new range; the stage and bordino steps below may narrow them again.
                plotModel.Axes[0].AbsoluteMinimum = double.MinValue;
                plotModel.Axes[0].AbsoluteMaximum = double.MaxValue;
                plotModel.Axes[1].AbsoluteMinimum = double.MinValue;
                plotModel.Axes[1].AbsoluteMaximum = double.MaxValue;

                if (GRAPH_TYPE != XYgraphType.STRESS_PATH)
                {
                    // Underscores become spaces for all graph types except the stress path, whose
                    // titles keep their subscript markup.
                    plotModel.Axes[0].Title = XaxisTitle.Replace("_", " ");
                    plotModel.Axes[1].Title = YaxisTitle.Replace("_", " ");
                }
                else if (GRAPH_TYPE == XYgraphType.STRESS_PATH)
                {
                    plotModel.Axes[0].Title = XaxisTitle;
                    plotModel.Axes[1].Title = YaxisTitle;

                    // Stress path axis titles are drawn at three times the current font size, with
                    // both axes crossing at zero.
                    double fs = plotModel.Axes[0].TitleFontSize;
                    plotModel.Axes[0].TitleFontSize = fs * 3;
                    plotModel.Axes[1].TitleFontSize = fs * 3;

                    plotModel.Axes[0].PositionAtZeroCrossing = true;
                    plotModel.Axes[1].PositionAtZeroCrossing = true;


                    plotModel.Axes[0].AxislineStyle = LineStyle.Solid;
                    plotModel.Axes[1].AxislineStyle = LineStyle.Solid;
                }
                for (int i = 0; i < 2; i++)
                {
                    // Stage makes no difference in selection moment, since it is a dependent variable
                    if (plotModel.Axes[i].Title.ToUpper().Contains(GlobalItemsEnum.STAGE.ToString().ToUpper()))
                    {
                        int numofstage = DS.StageList.Count;
                        plotModel.Axes[i].Minimum = 1;
                        plotModel.Axes[i].Maximum = numofstage;
                        if (!ysameasx)
                        {
                            plotModel.Axes[i].AbsoluteMinimum = 0;
                            plotModel.Axes[i].AbsoluteMaximum = 2 * numofstage;
                        }
                        plotModel.Axes[i].TickStyle = OxyPlot.Axes.TickStyle.Crossing;
                        plotModel.Axes[i].MinimumMajorStep = 1;
                        plotModel.Axes[i].MinimumMinorStep = plotModel.Axes[i].MinimumMajorStep;
                        plotModel.Axes[i].MajorGridlineStyle = LineStyle.Dash;
                        plotModel.Axes[i].MinorGridlineStyle = LineStyle.None;

                        int js = 1;
                        foreach (var stage in DS.StageList)
                        {
                            OxyPlot.Annotations.TextAnnotation annotation = new TextAnnotation();
                            annotation.Text = stage.Name;
                            annotation.StrokeThickness = 0;
                            // Labels for a stage X axis sit at the lowest data Y, rotated 315
                            // degrees. Labels for a stage Y axis sit at the lowest data X.
                            if (i < 1)
                            {
                                annotation.TextPosition = new DataPoint(js, minY);
                                annotation.TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Left;
                                annotation.FontSize = 12;
                                annotation.TextRotation = 315;
                            }
                            else
                            {
                                annotation.TextPosition = new DataPoint(minX, js);
                                annotation.TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Left;
                            }
                            plotModel.Annotations.Add(annotation);
                            js++;
                        }
                    }
                    else if (!ysameasx)
                    {
                        // The pan limits extend 10% of the data range beyond each end. Example: a
                        // range of 0 to 50 gives 5, so panning stays within -5 to 55. A zero-width
                        // range leaves the limits fully open.
                        double bordino = Math.Abs(plotModel.Axes[i].Maximum - plotModel.Axes[i].Minimum) * 0.1;
                        if (bordino > 0)
                        {
                            plotModel.Axes[i].AbsoluteMinimum = plotModel.Axes[i].Minimum - bordino;
                            plotModel.Axes[i].AbsoluteMaximum = plotModel.Axes[i].Maximum + bordino;
                        }
                    }
                }
            }

            // Evidenzio l'asse verticale della sigma'h
            if (GRAPH_TYPE == XYgraphType.WALL_GRAPH)
            {
                // Draws a thin gray band around x = 0 across the full data height, 0.5% of the X
                // range on each side. Example: X from -20 to 80 gives a band from -0.5 to 0.5. The
                // band is added before the curves, so they are drawn over it.
                double m_step = Math.Abs(plotModel.Axes[0].Maximum - plotModel.Axes[0].Minimum) * 0.005;
                AreaSeries region = new AreaSeries();
                region.Points.Add(new DataPoint(-m_step, minY));
                region.Points.Add(new DataPoint(m_step, minY));
                region.Points.Add(new DataPoint(m_step, maxY));
                region.Points.Add(new DataPoint(-m_step, maxY));
                region.Points.Add(new DataPoint(-m_step, minY));

                region.Fill = OxyColors.LightGray;
                region.StrokeThickness = 2;
                region.Color = OxyColors.SlateGray;
                plotModel.Series.Add(region);
            }

            plotModel.Title = GraphTitle.Replace("_", " ");
            // The subtitle is set only when non-empty, so an empty subtitle leaves whatever
            // subtitle the model already had.
            if (GraphSubTitle != string.Empty) { plotModel.Subtitle = GraphSubTitle.Replace("_", " "); }

            plotModel.TitleHorizontalAlignment = TitleHorizontalAlignment.CenteredWithinPlotArea;

            List<MarkerType> markersList = new List<MarkerType>();
            {
                markersList.Add(MarkerType.Circle);
                markersList.Add(MarkerType.Diamond);
                markersList.Add(MarkerType.Square);
                markersList.Add(MarkerType.Triangle);

                int modulus = 4;
                int ind = 0;

                foreach (var serie in series)
                {
                    // XY_GRAPH series get outlined markers that cycle through four shapes by
                    // position, and the tracker shows only actual points. Example: the sixth
                    // series (ind 5) takes index 5 % 4 = 1, a Diamond.
                    if (GRAPH_TYPE == XYgraphType.XY_GRAPH)
                    {
                        serie.CanTrackerInterpolatePoints = false;
                        serie.MarkerStroke = serie.Color;
                        serie.MarkerStrokeThickness = 2;
                        serie.MarkerType = markersList[ind % modulus];
                        serie.MarkerSize = 4;
                        serie.MarkerFill = OxyColors.White;
                    }
                    ind += 1;
                    plotModel.Series.Add(serie);

                    // Add Arrows whenever suitable
                    bool plotarrow = GRAPH_TYPE == XYgraphType.ARROW_TYPE || GRAPH_TYPE == XYgraphType.STRESS_PATH;

                    // For ARROW_TYPE, arrows are dropped when either axis title contains STAGE.
                    if (GRAPH_TYPE == XYgraphType.ARROW_TYPE) // Eliminate Stage - stage plot eventuality
                    {
                        for (int j = 0; j < 2; j++)
                        {
                            // Detect whether Stage is label of one axis
                            if (plotModel.Axes[j].Title.ToUpper().Contains(GlobalItemsEnum.STAGE.ToString().ToUpper()))
                            {
                                plotarrow = false;
                                break;
                            }
                        }
                    }
                    if (plotarrow)
                    {
                        // Draw Arrow from a point to another
                        int arrowhlen = 10;
                        int arrowwidth = 3;
                        int veeness = 1;

                        // Stress paths use smaller arrow heads with no vee.
                        if (GRAPH_TYPE == XYgraphType.STRESS_PATH)
                        {
                            arrowhlen = 6;
                            arrowwidth = 2;
                            veeness = 0;
                        }

                        // One arrow for each consecutive pair of points, so n points give n - 1
                        // arrows, all in the series color.
                        for (int j = 0; j < serie.Points.Count - 1; j++)
                        {
                            var mArr = new ArrowAnnotation();
                            mArr.Color = serie.Color;
                            mArr.StartPoint = serie.Points[j];
                            mArr.EndPoint = serie.Points[j + 1];
                            mArr.HeadLength = arrowhlen;
                            mArr.HeadWidth = arrowwidth;
                            mArr.Veeness = veeness;
                            plotModel.Annotations.Add(mArr);
                        }
                    }
                }
            }

            if (GRAPH_TYPE != XYgraphType.STRESS_PATH)
            {
                //Show or hide Legend, Set alignment as well
                if (_legendPos == AvailableLegendOptions.NONE)
                {
                    // NONE only hides the legend. The existing legend object stays in place until
                    // another position is chosen.
                    plotModel.IsLegendVisible = false;
                }
                else
                {
                    // Any other position replaces the legend with a new one, so no settings carry
                    // over from the previous draw.
                    plotModel.Legends.Clear();
                    Legend l = new Legend();
                    plotModel.Legends.Add(l);
                    plotModel.IsLegendVisible = true;

                    if (_legendPos == AvailableLegendOptions.IN_SIDE || _legendPos == AvailableLegendOptions.IN_TOP || _legendPos == AvailableLegendOptions.IN_BOTTOM)
                    {
                        l.LegendPlacement = LegendPlacement.Inside; // Inside or Outside Plot area
                    }
                    else
                    {
                        l.LegendPlacement = LegendPlacement.Outside; // Inside or Outside Plot area
                    }


                    if (_legendPos == AvailableLegendOptions.IN_SIDE || _legendPos == AvailableLegendOptions.OUT_SIDE)
                    {
                        l.LegendPosition = LegendPosition.RightTop; // Right or Top of Plot area
                        l.LegendOrientation = LegendOrientation.Vertical; // Types of entries on legend       
                    }
                    else if (_legendPos == AvailableLegendOptions.IN_TOP || _legendPos == AvailableLegendOptions.OUT_TOP)
                    {
                        l.LegendPosition = LegendPosition.TopCenter; // Right or Top of Plot area
                        l.LegendOrientation = LegendOrientation.Horizontal; // Types of entries on legend                       
                    }
                    else if (_legendPos == AvailableLegendOptions.IN_BOTTOM || _legendPos == AvailableLegendOptions.OUT_BOTTOM)
                    {
                        l.LegendPosition = LegendPosition.BottomCenter; // Right or Top of Plot area
                        l.LegendOrientation = LegendOrientation.Horizontal; // Types of entries on legend                       
                    }
                }
            }

            // Resetting the axes makes the view show the ranges just set, instead of keeping a
            // previous zoom or pan.
            plotView.ResetAllAxes();

            // Passing true makes OxyPlot update its data from the series before rendering.
            plotModel.InvalidatePlot(true);
        }

        private void GetMinAndMax(OxyPlot.Series.LineSeries serie, ref double minX, ref double maxX, ref double minY, ref double maxY)
        {
            // NaN acts as "not set yet", so the first point initialises all four values and later
            // points only widen them.
            OxyPlot.Series.DataPointSeries data = serie;
            foreach (var pt in data.Points)
            {
                if (double.IsNaN(minX) || pt.X < minX) { minX = pt.X; }
                if (double.IsNaN(maxX) || pt.X > maxX) { maxX = pt.X; }

                if (double.IsNaN(minY) || pt.Y < minY) { minY = pt.Y; }
                if (double.IsNaN(maxY) || pt.Y > maxY) { maxY = pt.Y; }
            }
        }
        #endregion

        #region Event Methods

        private void AnalysisEventHandler(object recipient, AnalysisEvent<AnalysisMessageTO> e)
        {
            logger.Debug("---------- AnalysisEventHandler");
            // Only an INVALIDATED analysis event for this window's own section closes the view;
            // other events and other sections are ignored.
            if (e.Type == AnalysisEventType.INVALIDATED)
            {
                DesignSection analyzedDesignSection = (e.Target as AnalysisMessageTO).AnalyzedDesignSection;

                if (analyzedDesignSection != null && analyzedDesignSection.Id == DS.Id)
                    TerminateView();
            }
        }

        private void ProjectEventHandler(object recipient, Event<Project> e)
        {
            logger.Debug("---------- ProjectEventHandler");
            switch (e.Type)
            {
                // Deleting the project closes the view; other project event types are ignored.
                case EventType.DELETE:
                    TerminateView();
                    break;
            }
        }

        void TerminateView()
        {
            // Only closes the window. It does not call Destroy, so the messenger registrations
            // stay until Destroy runs.
            _view.Close();
        }

        #endregion



    }
}
