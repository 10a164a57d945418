/*
 * Shows the outcome of one slope stability analysis in a results window. Init stores the result
 * and its method type, and it fills the geogrid table once a view is attached. ExecuteTableCommand
 * turns each reinforcement force of the result into a DataTable row, with column headers that
 * carry the current length and load units, and binds the table to the view's geogrid grid. The
 * copy command puts the grid of the selected tab on the clipboard with its headers. The close
 * command closes and destroys the view and drops the reference to it.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using log4net;
using ParatiePlus.UI.View;
using Stage = ParatiePlusModel.Model.ModelObject.Stage;
using ParatiePlusModel.Model.PhysicalQuantities;
using QuaveVia;


namespace ParatiePlus.UI.ViewModel
{
    public class SlopeStabilityResultsViewModel : MvvmlightCompatViewModel
    {
        private const string CurrentResultPropertyName = "CurrentResult";
        private QuaveVia.SlopeStabilityResults _currentResult = null;
        /// <summary>
        /// The stage is read from the application service once, when the view model is built, so
        /// ExecuteTableCommand takes its factor-of-safety setting from this stage and not from the
        /// stage that is current at Init.
        /// </summary>
        Stage currentstage = ServiceLocator.ApplicationService.CurrentStage;

        public SlopeStabilityResultsViewModel()
        {                        
        }

        /// <summary>
        /// Requires a non-null result, since its method type is read directly. If the view is not
        /// yet assigned, the geogrid table stays empty until TableCommand runs, so assign View
        /// before Init to have it filled at once.
        /// </summary>
        public void Init(QuaveVia.SlopeStabilityResults result)
        {     
            CurrentResult = result;

            _currentResult = result;
            Method = result.MethodType;
            if (_view != null)
            {
                ExecuteTableCommand();
            }

            ParatiePlusModel.Model.ModelObject.Stage stage = ServiceLocator.ApplicationService.CurrentStage;
        }

        public QuaveVia.SlopeStabilityResults CurrentResult
        {
            get
            {
                return _currentResult;
            }
            set
            {
                // Set stores the value and raises the change notification under
                // CurrentResultPropertyName, so bindings to CurrentResult refresh.
                Set(CurrentResultPropertyName, ref _currentResult, value);
            }
        }

        private const string MethodPropertyName = "Method";
        private ParatiePlusModel.Model.SlopeStabilityMethodTypeEnum _method = new ParatiePlusModel.Model.SlopeStabilityMethodTypeEnum();

        public ParatiePlusModel.Model.SlopeStabilityMethodTypeEnum Method
        {
            get
            {
                return _method;
            }
            set
            {
                Set(MethodPropertyName, ref _method, value);
            }
        }

        private SlopeStabilityResultsView _view = null;

        /// <summary>
        /// Write-only, and hides the base View. The copy, close and table commands all dereference
        /// the view stored here, so it must be assigned before they run.
        /// </summary>
        public new SlopeStabilityResultsView View
        {
            set
            {
                _view = value;
            }
        }       

        private RelayCommand _closeCommandCommand;

        /// <summary>
        /// Gets the CloseCommand.
        /// </summary>
        public RelayCommand CloseCommand
        {
            get
            {
                return _closeCommandCommand
                    ?? (_closeCommandCommand = new RelayCommand(ExecuteCloseCommand));
            }
        }

        private void ExecuteCloseCommand()
        {
            CloseWindow();
        }

        private RelayCommand _copyCommand;

        /// <summary>
        /// Gets the CopyCommand.
        /// </summary>
        public RelayCommand CopyCommand
        {
            get
            {
                return _copyCommand
                    ?? (_copyCommand = new RelayCommand(ExecuteCopyCommand));
            }
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityResultsViewModel));
        private void ExecuteCopyCommand()
        {
            logger.Debug("ExecuteCopyCommand");

            // The results table is the default, so a selected tab that is neither the slices tab
            // nor the geogrids tab also copies the results table.
            DataGrid copydata = _view.ResultsCurrentTable;
            if (_view.TabControl_SlopeResults.SelectedItem == _view.TbSlices)
            {
                copydata = _view.ResultsCurrentTable;
            }                
            else if (_view.TabControl_SlopeResults.SelectedItem == _view.TbGeogrids)
            {
                copydata = _view.TB_geogrid;
            }
            // The standard copy command copies only selected cells, so all cells are selected
            // first and the selection is cleared once the copy is done.
            copydata.SelectAllCells();  // Select All
            copydata.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader; // Make sure headers are also copied along with cells 
            ApplicationCommands.Copy.Execute(null, copydata); // Command to copy all cells in the grid
            copydata.UnselectAllCells();
        }

        private void CloseWindow()
        {
            // The view is closed, destroyed and then forgotten, so a later command needs a new
            // view assigned.
            _view.Close();
            _view.Destroy();             
            _view = null;
        }


        private RelayCommand _tableCommand;

        /// <summary>
        /// Gets the TableCommand.
        /// </summary>
        public RelayCommand TableCommand
        {
            get
            {
                return _tableCommand
                    ?? (_tableCommand = new RelayCommand(ExecuteTableCommand));
            }
        }

        private void ExecuteTableCommand()
        { 
            DataTable dt = new DataTable();
            // Each header is the quantity name followed by the unit label of the current unit
            // system, with any slash turned into a colon. The same string names the column and
            // indexes each row, so both uses stay in step.
            string xheader = ("X " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem)).Replace("/", ":");
            string zheader = ("Z " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem)).Replace("/", ":");
            string geoforceheader = ("GEO resistance " + UomSystem.GetUomLabel(PhysicalTypeEnum.LOAD, ParatiePlusModel.Model.Environment.CurrentUomSystem)).Replace("/", ":");
            string strforceheader = ("STR resistance " + UomSystem.GetUomLabel(PhysicalTypeEnum.LOAD, ParatiePlusModel.Model.Environment.CurrentUomSystem)).Replace("/", ":");
            string geointforceheader = ("GEO Internal resistance " + UomSystem.GetUomLabel(PhysicalTypeEnum.LOAD, ParatiePlusModel.Model.Environment.CurrentUomSystem)).Replace("/", ":");
            string strfrontforceheader = ("STR Front resistance " + UomSystem.GetUomLabel(PhysicalTypeEnum.LOAD, ParatiePlusModel.Model.Environment.CurrentUomSystem)).Replace("/", ":");
            string mobilizedforceheader = ("Mobilized resistance " + UomSystem.GetUomLabel(PhysicalTypeEnum.LOAD, ParatiePlusModel.Model.Environment.CurrentUomSystem)).Replace("/", ":");
            dt.Columns.Clear();
            dt.Columns.Add(new DataColumn("count"));
            dt.Columns.Add(new DataColumn("geogrid"));
            dt.Columns.Add(new DataColumn("Id"));
            dt.Columns.Add(new DataColumn("type"));
            dt.Columns.Add(new DataColumn(xheader));
            dt.Columns.Add(new DataColumn(zheader));
            dt.Columns.Add(new DataColumn(geoforceheader));
            dt.Columns.Add(new DataColumn(strforceheader));
            dt.Columns.Add(new DataColumn(geointforceheader));
            dt.Columns.Add(new DataColumn(strfrontforceheader));
            dt.Columns.Add(new DataColumn(mobilizedforceheader));
            dt.Columns.Add(new DataColumn("remark"));
            int count = 0;
            DataRow dr = dt.NewRow();

            // With the setting off, loads are taken at a factor of 1; with it on, the result's
            // factor of safety is passed to CurrentLoad.
            bool apply_FS = currentstage.SlopeStabilityAnalysisProperty.Apply_FS_to_GeoElements;
            double fs_value = 1;
            if (apply_FS)
                fs_value = _currentResult.FS.Value.Value;
            foreach (var geogrid in _currentResult.GeogridForces) 
            {
                SliceReinforcementProperties geoforces = geogrid.Item1;
                // Rows are numbered from 1 in the order of GeogridForces.
                count++;
                dr = dt.NewRow();                
                dr["count"] = count;
                dr["geogrid"] = geoforces.AncestorName;
                dr["Id"] = geoforces.AncestorId;
                dr["type"] = geoforces.Type.ToString();
                dr[xheader] =  NumericUtils.PrintFormat(geoforces.PointOfApplication.X);
                dr[zheader] =  NumericUtils.PrintFormat(geoforces.PointOfApplication.Z);
                dr[geoforceheader] =  NumericUtils.PrintFormat(geoforces.GeotechnicalLoad);
                dr[strforceheader] =  NumericUtils.PrintFormat(geoforces.StructuralLoad);
                dr[geointforceheader] =  NumericUtils.PrintFormat(geoforces.GeotechnicalInternalLoad);
                dr[strfrontforceheader] =  NumericUtils.PrintFormat(geoforces.StructuralFrontLoad);
                double realFactor = QuaveVia.PeldeRo_Formulas.Geoelementfactor(_currentResult.DIR, geoforces.Angle); 
                // The mobilized force is the current load times the result's passive-element
                // coefficient times the directional factor. For example, a load of 40 with
                // coefficient 0.5 and factor 1 gives 20, while a factor of 0 gives 0.
                double mobilizedForce = geoforces.CurrentLoad(fs_value).Value.Value * _currentResult.Alfa_geo_passive_elements * realFactor;             
                dr[mobilizedforceheader] = NumericUtils.PrintFormat(new PhysicalLoad(mobilizedForce));
                dr["remark"] = "";
                // A zero directional factor means the element contributes nothing, which the
                // remark column reports.
                if (realFactor == 0)
                {
                    dr["remark"] = "deactivated as opposite to sliding direction";
                }
                dt.Rows.Add(dr);
            }

            // The table reaches the grid as its DataContext, and the columns are sized to fit
            // their cells.
            _view.TB_geogrid.DataContext = dt;
            _view.TB_geogrid.ColumnWidth = DataGridLength.SizeToCells;
        }
    }              
}
