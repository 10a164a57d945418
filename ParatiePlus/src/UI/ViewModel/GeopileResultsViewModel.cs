/*
 * Shows the results of a geopile check in a window: three OxyPlot diagrams of bending moment,
 * shear and soil reaction against elevation Z, a text header, and a tabular listing. The
 * constructor reads the unit labels, safety factor and sign factor, builds the three plot models
 * with their axes, and writes the header string. Every later step reads the same geopile results
 * object. Once the view is assigned through View, update fills the plots from the result arrays
 * and scales each horizontal axis symmetrically. The Ok and screenshot commands act on that view,
 * while the list command rebuilds its text from the results.
 */
using System;
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using OxyPlot.Wpf;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;
using OxyPlot.Legends;
using System.ComponentModel.Design;
using System.IO;
using System.Windows;
using System.Windows.Media.Media3D;

namespace ParatiePlus.UI.ViewModel
{
    // nuova finestra per i risultati della verifica del geopalo
    public class GeopileResultsViewModel : MvvmlightCompatViewModel
    {
        private const double PaddingX = 90;
        /// <summary>
        /// Used as the IntervalLength of all three horizontal value axes in updateXY.
        /// </summary>
        private const double PaddingZ = 30;
        /// <summary>
        /// Colour shared by the moment, shear and soil reaction curves.
        /// </summary>
        private OxyColor linecolor = OxyColors.Red;
        private double _fsmin;
        /// <summary>
        /// Product of direction and sign factor. It multiplies every plotted and listed moment and
        /// shear, and the soil reaction is multiplied by its opposite.
        /// </summary>
        private double _dir_alpha;
        private DesignAssumption _da;

        private Stage _stage;
        private GeopileResults _gresults;
        private PlotController plotControllerBmom = new PlotController();
        private PlotController plotControllerShear = new PlotController();
        private PlotController plotControllerSoil = new PlotController();
        /// <summary>
        /// Axis instances are kept as fields so updateXY can reset their limits on the same objects
        /// the plot models already hold.
        /// </summary>
        private readonly LinearAxis _bAxis = new LinearAxis();
        private readonly LinearAxis _vAxis = new LinearAxis();
        private readonly LinearAxis _pAxis = new LinearAxis();
        private readonly LinearAxis _zBmomAxis = new LinearAxis();
        private readonly LinearAxis _zShearAxis = new LinearAxis();
        private readonly LinearAxis _zSoilAxis = new LinearAxis();
        /// <summary>
        /// Unit labels for length, force per unit and moment per unit, read once in the constructor
        /// and reused in titles, header and listing.
        /// </summary>
        string uz;
        string uv;
        string um;
        private Geopile gthis;
        private GeopileResultsView _view;
        /// <summary>
        /// Results, safety factor and sign inputs are stored here. The view is not touched, so
        /// plots stay empty until View is assigned.
        /// </summary>
        public GeopileResultsViewModel(GeopileResults geopileresults, double FSmin, int DIR, double Alfa_geo_passive_elements) : base()
        {
            uz = new PhysicalLength(0).UomLabelOfCurrentUomSystem;
            uv = new PhysicalForcePerUnit(0).UomLabelOfCurrentUomSystem;
            um = new PhysicalMomentPerUnit(0).UomLabelOfCurrentUomSystem;
            _fsmin = FSmin;
            _da = ServiceLocator.ApplicationService.CurrentDesignAssumption;

            _stage = ServiceLocator.ApplicationService.CurrentStage;
            _gresults = geopileresults;
            // Example: DIR = -1 and Alfa_geo_passive_elements = 1 give -1, so a bending value of
            // 50 is shown as -50 and a soil reaction of 20 is shown as 20.
            _dir_alpha = DIR * Alfa_geo_passive_elements;  //1.0 if sign is concording with struct axis direction (going into the ground) -1.0 otherwise

            // Prepare the OxyPlot Model
            PlotModelBmom = new PlotModel();
            PlotModelBmom.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            PlotModelBmom.PlotMargins = new OxyThickness(10, 10, 10, 10);
            // Axes are cleared first so each model ends up with exactly the two axes added below.
            PlotModelBmom.Axes.Clear();

            // Keys "M" and "Z" are what the moment series refers to through XAxisKey and YAxisKey
            // in updateXY.
            AddAxisToPlotModel(_bAxis, AxisPosition.Bottom, @"Moment [" + um + "]", "M", PlotModelBmom);
            AddAxisToPlotModel(_zBmomAxis, AxisPosition.Left, @"Z [" + uz + "]", "Z", PlotModelBmom);
            // Middle mouse button pans; updateXY binds this again and hands the controller to the
            // view.
            plotControllerBmom.BindMouseDown(OxyMouseButton.Middle, PlotCommands.PanAt);


            PlotModelShear = new PlotModel();
            PlotModelShear.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            PlotModelShear.PlotMargins = new OxyThickness(10, 10, 10, 10);
            PlotModelShear.Axes.Clear();

            AddAxisToPlotModel(_vAxis, AxisPosition.Bottom, @"Shear [" + uv + "]", "V", PlotModelShear);
            AddAxisToPlotModel(_zShearAxis, AxisPosition.Left, @"Z [" + uz + "]", "Z", PlotModelShear);
            plotControllerShear.BindMouseDown(OxyMouseButton.Middle, PlotCommands.PanAt);

            PlotModelSoil = new PlotModel();
            PlotModelSoil.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            PlotModelSoil.PlotMargins = new OxyThickness(10, 10, 10, 10);
            PlotModelSoil.Axes.Clear();

            // The soil plot's horizontal axis uses key "V", the same key as the shear axis, but in
            // a separate model.
            AddAxisToPlotModel(_pAxis, AxisPosition.Bottom, @"p [" + uv + "]", "V", PlotModelSoil);
            AddAxisToPlotModel(_zSoilAxis, AxisPosition.Left, @"Z [" + uz + "]", "Z", PlotModelSoil);
            plotControllerSoil.BindMouseDown(OxyMouseButton.Middle, PlotCommands.PanAt);

            // The geopile is taken from the results before the header below dereferences it.
            gthis = _gresults.Geopile;


            // Prepare Info
            string slcn;
            // Right-aligns in 10 characters with five decimals; 1.5 becomes "   1.50000".
            slcn = "{0,10:###0.00000}";
            string nn = "\n";
            // The header is appended to the backing field directly, bypassing the Hdstring setter,
            // so no change notification is raised while it is built.
            _hdstring = _hdstring + "Geopile " + gthis.Name + nn;
            _hdstring = _hdstring + "DA <" + ServiceLocator.ApplicationService.CurrentDesignAssumption.Name + "> - Stage <" + ServiceLocator.ApplicationService.CurrentStage.Name + ">\t"
                        + "SLOPE STABILITY RESULTS: Safety factor="
                        + String.Format(slcn, _fsmin) + " * Remark: global FS is not included in pile capacity calculation *" + nn;

            // PadRight(45) plus a tab lines the entries up in columns; " X=12 m" is padded with
            // spaces to 45 characters.
            _hdstring = _hdstring + (" X=" + gthis.X.Value.Value.ToString() + " " + uz).PadRight(45) + "\t";
            _hdstring = _hdstring + ("horizontal spacing " + gthis.HorizontalSpacing.Value.Value.ToString() + " " + uz).PadRight(45) + "\t";

            // Efficiency stays 1.0 when the geopile has no Efficiency object or its Value is null.
            double Efficiency = 1.0;
            if (gthis.Efficiency != null)
            { 
                if (gthis.Efficiency.Value != null)
                {
                    Efficiency = (double)gthis.Efficiency.Value;
                }
            }  
            _hdstring = _hdstring + ("efficiency " + Efficiency.ToString()).PadRight(45) + "(not included in diagrams below)" + nn;

            _hdstring = _hdstring + ("Pile diameter " + gthis.Section.ConcreteDiameter.Value.Value.ToString() + " " + uz).PadRight(45) + "\t";
            _hdstring = _hdstring + ("Pile bending capacity " + gthis.PileCapacity.Value.Value.ToString() + " " + gthis.PileCapacity.UomLabelOfCurrentUomSystem).PadRight(45) + "\t";
            _hdstring = _hdstring + "Relevant mechanism: " + _gresults.Case + nn;

        }

        /// <summary>
        /// Calls update, which dereferences _view, so it must run only after View has been
        /// assigned.
        /// </summary>
        public void Init()
        {
            update();
        }


        // Impostazione view, contiene le chiamate ai plotcontroller, infatti va chiamata successivamente alla definizione della view e degli overmodel
        public GeopileResultsView View
        {
            // Storing the view first matters: update assigns the private plot controllers to the
            // view's plot controls and would fail on a null view.
            set
            {
                _view = value;
                // questo serve a stabilire che il plotcontroller viene impostato come controller private della view! agisce su plotView.Controller
                update();
            }
        }

        public PlotModel PlotModelBmom { get; set; }

        public PlotModel PlotModelShear { get; set; }

        public PlotModel PlotModelSoil { get; set; }

        public const string HdstringPropertyName = "Hdstring";
        private string _hdstring = "";
        public string Hdstring
        {
            get
            {
                return _hdstring;
            }
            set
            {
                // The base Set stores the value and raises the change notification for Hdstring.
                Set(HdstringPropertyName, ref _hdstring, value, true);
            }
        }
        //commad ++++++++++++
        // Ok
        private RelayCommand _OkCommand;

        public RelayCommand OkCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                return _OkCommand ?? (_OkCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            // Requires View to have been assigned.
            _view.Close();
        }

        //take Screenshot
        private RelayCommand _takeScreenshotCommand;

        public RelayCommand TakeScreenshotCommand
        {
            get
            {
                return _takeScreenshotCommand ?? (_takeScreenshotCommand = new RelayCommand(ExecuteTakeScreenshotCommand));
            }
        }

        /// <summary>
        /// Hides the command area during capture so the buttons do not appear in the image, then
        /// shows it again.
        /// </summary>
        private void ExecuteTakeScreenshotCommand()
        {
            FileStream fs = null;

            try
            {
                _view.CommandZone.Visibility = Visibility.Hidden;
                byte[] buffer = ServiceLocator.GraphicService.GetJpgImage(_view, 1, 90, true);
                // The relative path resolves against the current working directory, and
                // FileMode.Create overwrites any earlier screenshot.
                fs = new FileStream("SCREENSHOT.jpg", FileMode.Create, FileAccess.ReadWrite);

                using (BinaryWriter writer = new BinaryWriter(fs))
                {
                    // The writer now owns the stream and closes it on dispose. Nulling fs keeps
                    // the finally block from closing it a second time.
                    fs = null;
                    writer.Write(buffer);
                }
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }

            _view.CommandZone.Visibility = Visibility.Visible;
        }

        //list
        private RelayCommand _listCommand;

        public RelayCommand ListCommand
        {
            get
            {
                return _listCommand ?? (_listCommand = new RelayCommand(ExecuteListCommand));
            }
        }

        /// <summary>
        /// Rebuilds the header lines and appends one row per result depth, then shows the text in a
        /// modal text window.
        /// </summary>
        private void ExecuteListCommand()
        {
            string sbuf = string.Empty;

            Geopile g = _gresults.Geopile;

            string slcn;
            slcn = "{0,10:###0.00000}";
            string nn = "\n";
            sbuf = sbuf + "Geopile " + g.Name + nn;
            sbuf = "DA <" + ServiceLocator.ApplicationService.CurrentDesignAssumption.Name + "> - Stage <" + ServiceLocator.ApplicationService.CurrentStage.Name + ">" + nn;
            sbuf = sbuf + "SLOPE STABILITY RESULTS: Safety factor="
                    + String.Format(slcn, _fsmin) + " * Remark: global FS is not included in pile capacity calculation *" + nn;
            sbuf = sbuf + "Geopile <" + g.Name + "> X=" + g.X.Value.Value.ToString() + " " + uz + nn;
            sbuf = sbuf + "Pile horizontal spacing " + g.HorizontalSpacing.Value.Value.ToString() + " " + uz + nn;
            sbuf = sbuf + "Pile diameter " + g.Section.ConcreteDiameter.Value.Value.ToString() + " " + uz + nn;
            sbuf = sbuf + "Pile bending capacity " + g.PileCapacity.Value.Value.ToString() + " " + g.PileCapacity.UomLabelOfCurrentUomSystem + nn;
            double Efficiency = 1.0;
            if (g.Efficiency != null)
            {
                if (g.Efficiency.Value != null)
                {
                    Efficiency = (double)g.Efficiency.Value;
                }
            }
            sbuf = sbuf + "Pile group efficiency " + Efficiency.ToString() + " (not included in diagrams below) " + nn;
            sbuf = sbuf + "Relevant mechanism: " + _gresults.Case + nn;
            // Bending, Shear and Soilreaction are indexed with the same i, so each must be at
            // least as long as Z.
            int nZp = _gresults.Z.Length;
            sbuf = sbuf + "Assumed ultimate forces and moment distribution - values are per running [" + uz + "], not per single pile"+ nn + nn;
            sbuf = sbuf + "          Z          M          V          p" + nn;
            sbuf = sbuf + "--------------------------------------------" + nn;
            // Each unit label is padded to 11 characters, matching one space plus a 10-wide value
            // field in every data row.
            sbuf = sbuf + uz.PadLeft(11) +um.PadLeft(11) +uv.PadLeft(11) + uv.PadLeft(11) + nn;
            sbuf = sbuf + "--------------------------------------------" + nn;

            for (int i = 0; i < nZp; i++)
            {
                // Sign handling matches the plots: moment and shear are multiplied by _dir_alpha,
                // and soil reaction by its opposite.
                sbuf = sbuf + " " + String.Format(slcn, _gresults.Z[i])
                + " " + String.Format(slcn, _dir_alpha * _gresults.Bending[i])
                + " " + String.Format(slcn, _dir_alpha * _gresults.Shear[i])
                + " " + String.Format(slcn, -_dir_alpha * _gresults.Soilreaction[i]) + nn;
            }

            if (sbuf.Length > 0)
                GenericTextWindowBox.ShowDialog("Results for Geopile <" + g.Name + "> X=" + g.X.Value.Value.ToString() + " " + uz, sbuf, true, null, null);
        }

        //Grafic Housekeeping
        private void AddAxisToPlotModel(LinearAxis axis, AxisPosition pos, string title, string key, PlotModel plotModel)
        {
            // Sets position, title, grid styles and the key that series use to bind to this axis,
            // then attaches the axis to the given model.
            axis.Position = pos;
            axis.Title = title;
            axis.MajorGridlineStyle = LineStyle.Solid;
            axis.MinorGridlineStyle = LineStyle.Dot;
            axis.Key = key;
            plotModel.Axes.Add(axis);
        }

        /// <summary>
        /// Clears and refills all three plot models from the result arrays, draws the pile as a
        /// vertical line, and sets symmetric axis limits. Calling it again replaces the series
        /// rather than stacking them.
        /// </summary>
        private void updateXY()
        {
            DesignAssumption da = ServiceLocator.ApplicationService.CurrentDesignAssumption;

            plotControllerBmom.BindMouseDown(OxyMouseButton.Middle, PlotCommands.PanAt);

            // imposta come controller della vista di OxyPlot la local variable
            _view.PlotViewBmom.Controller = plotControllerBmom;

            PlotModelBmom.Legends.Add(new Legend { LegendBackground = OxyColor.FromArgb(200, 255, 255, 255), LegendBorder = OxyColors.Black });

            // Clearing series and annotations first lets repeated calls replace the curves instead
            // of accumulating them.
            PlotModelBmom.Series.Clear();
            PlotModelBmom.Annotations.Clear();

            PlotModelBmom.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            // These margins override the ones set in the constructor and leave room for the axis
            // titles.
            PlotModelBmom.PlotMargins = new OxyThickness(60, 4, 60, 40);

            //Shear diagram
            plotControllerShear.BindMouseDown(OxyMouseButton.Middle, PlotCommands.PanAt);
            _view.PlotViewShear.Controller = plotControllerShear;
            PlotModelShear.Legends.Add(new Legend { LegendBackground = OxyColor.FromArgb(200, 255, 255, 255), LegendBorder = OxyColors.Black });

            PlotModelShear.Series.Clear();
            PlotModelShear.Annotations.Clear();

            PlotModelShear.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            PlotModelShear.PlotMargins = new OxyThickness(60, 4, 60, 40);

            //P diagram
            plotControllerSoil.BindMouseDown(OxyMouseButton.Middle, PlotCommands.PanAt);
            _view.PlotViewSoil.Controller = plotControllerSoil;
            PlotModelSoil.Legends.Add(new Legend { LegendBackground = OxyColor.FromArgb(200, 255, 255, 255), LegendBorder = OxyColors.Black });

            PlotModelSoil.Series.Clear();
            PlotModelSoil.Annotations.Clear();

            PlotModelSoil.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            PlotModelSoil.PlotMargins = new OxyThickness(60, 4, 60, 40);
            string nn=String.Empty;

            // The number of depths drives the loop below; an empty Z array yields empty curves and
            // axes limited to 0 at both ends.
            int nZp = _gresults.Z.Length;

            // nuova serie
            LineSeries vSeries = new LineSeries();
            LineSeries sforSeries = new LineSeries();
            LineSeries spresSeries = new LineSeries();

            // preparo le curve del geopalo
            LineSeries geoSeriesBmom = new LineSeries();
            // The pile is drawn as a dark grey vertical line at zero value, from bottom to top
            // elevation, beneath each result curve.
            geoSeriesBmom.Points.Add(new DataPoint(0, gthis.BottomElevation.Value.Value));
            geoSeriesBmom.Points.Add(new DataPoint(0, gthis.TopElevation.Value.Value));
            LineSeries geoSeriesShear = new LineSeries();
            geoSeriesShear.Points.Add(new DataPoint(0, gthis.BottomElevation.Value.Value));
            geoSeriesShear.Points.Add(new DataPoint(0, gthis.TopElevation.Value.Value));
            LineSeries geoSeriesSoil = new LineSeries();
            geoSeriesSoil.Points.Add(new DataPoint(0, gthis.BottomElevation.Value.Value));
            geoSeriesSoil.Points.Add(new DataPoint(0, gthis.TopElevation.Value.Value));

            geoSeriesBmom.Color = OxyColors.DarkGray;
            geoSeriesShear.Color = OxyColors.DarkGray;
            geoSeriesSoil.Color = OxyColors.DarkGray;
            geoSeriesBmom.StrokeThickness = 4;
            geoSeriesShear.StrokeThickness = 4;
            geoSeriesSoil.StrokeThickness = 4;

            PlotModelBmom.Series.Add(geoSeriesBmom);
            PlotModelShear.Series.Add(geoSeriesShear);
            PlotModelSoil.Series.Add(geoSeriesSoil);

            // Maxima start at 0 and collect absolute values, so the axis range never becomes
            // negative.
            double Datamax = 0;
            double Datamax2 = 0;
            double Datamax3 = 0;

            for (int i = 0; i < nZp; i++)
            {
                vSeries.Points.Add(new DataPoint(_dir_alpha * _gresults.Bending[i], _gresults.Z[i]));
                sforSeries.Points.Add(new DataPoint(_dir_alpha * _gresults.Shear[i], _gresults.Z[i]));
                spresSeries.Points.Add(new DataPoint(-_dir_alpha * _gresults.Soilreaction[i], _gresults.Z[i]));

                // Taking the absolute value makes the limit independent of sign. Moments of -30
                // and 45 give Datamax 45, and the moment axis runs from -45 to 45.
                Datamax = Math.Max(Datamax, Math.Abs(_dir_alpha * _gresults.Bending[i]));
                Datamax2 = Math.Max(Datamax2, Math.Abs(_dir_alpha * _gresults.Shear[i]));
                Datamax3 = Math.Max(Datamax3, Math.Abs(_dir_alpha * _gresults.Soilreaction[i]));
            }

            // definisco key e colore
            // Bending moment
            vSeries.XAxisKey = "M";
            vSeries.YAxisKey = "Z";
            vSeries.Color = linecolor;

            sforSeries.XAxisKey = "V";
            sforSeries.YAxisKey = "Z";
            sforSeries.Color = linecolor;

            spresSeries.Color = linecolor;

            PlotModelBmom.Series.Add(vSeries);
            PlotModelShear.Series.Add(sforSeries);
            PlotModelSoil.Series.Add(spresSeries);

            // impostazione automatica delle assi max e min
            double Pad = 1.0;  //pading -1.0 - +1.0

            // Symmetric limits keep zero centred on the pile line so positive and negative values
            // are comparable.
            _bAxis.Minimum = -1 * Datamax * Pad;
            _bAxis.Maximum = 1 * Datamax * Pad;

            _vAxis.Minimum = -1 * Datamax2 * Pad;
            _vAxis.Maximum = 1 * Datamax2 * Pad;

            _pAxis.Minimum = -1 * Datamax3 * Pad;
            _pAxis.Maximum = 1 * Datamax3 * Pad;

            _bAxis.IntervalLength = PaddingZ;
            _vAxis.IntervalLength = PaddingZ;
            _pAxis.IntervalLength = PaddingZ;

            // Legends stay hidden even though each update adds one.
            PlotModelBmom.IsLegendVisible = false;
            PlotModelShear.IsLegendVisible = false;
            PlotModelSoil.IsLegendVisible = false;

            // Passing true makes OxyPlot re-read the series data before redrawing.
            PlotModelBmom.InvalidatePlot(true);
            PlotModelShear.InvalidatePlot(true);
            PlotModelSoil.InvalidatePlot(true);
        }

        /// <summary>
        /// Entry point for redrawing, used by both Init and the View setter.
        /// </summary>
        public void update()
        {
            updateXY();
        }
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ThrustCoeffViewModel));
    }
}
