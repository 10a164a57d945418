/*
 * Fills two grids in an export view with the current stage's seepage results and copies the
 * visible grid to the clipboard. Assigning View stores the view and calls fillgrids. fillgrids
 * asks the filtration service for the stage's seep output and builds two DataTables: nodal points,
 * with coordinates and two pressures labelled in the current unit system, and flux arrows, with
 * their position, components and resultant. Each table is set as the DataContext of its grid. The
 * copy command picks a grid by the selected tab, and OK closes the view.
 */
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using log4net;
using PhysicalQuantities = ParatiePlusModel.Model.PhysicalQuantities;
using System.Data;
using System;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using System.Windows.Controls;

namespace ParatiePlus.UI.ViewModel
{
    public class ExportSeepageResultsViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ExportSeepageResultsViewModel));
        private ExportSeepageResultsView _view;
        /// <summary>
        /// Read from the application service when the instance is created; the Stage property
        /// returns and replaces this value.
        /// </summary>
        private Stage _stage = ServiceLocator.ApplicationService.CurrentStage;
        public ExportSeepageResultsViewModel()
        {
        }
        public void Init()
        {
            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
        }
        
        /// <summary>
        /// Write-only: assigning the view is what fills the grids, so it must happen once the
        /// view's grids exist.
        /// </summary>
        public ExportSeepageResultsView View
        {
            set
            {
                this._view = value;
                fillgrids();
            }
        }

        public const string StagePropertyName = "Stage";

        public Stage Stage
        {
            get
            {
                return _stage;
            }
            set
            {
                Set(StagePropertyName, ref _stage, value, true);
            }
        }

        private RelayCommand _copyCommand;
        public RelayCommand CopyCommand => _copyCommand ?? (_copyCommand = new RelayCommand(ExecuteCopyCommand));

        private void ExecuteCopyCommand()
        {
            logger.Debug("ExecuteCopyCommand");

            // Falls back to the nodal points grid when neither tab is selected.
            DataGrid gridtocopy = _view.gridNodalPts;
            if (_view.TabControl.SelectedItem == _view.TbNodalPoints)
            {
                gridtocopy = _view.gridNodalPts;
            }
            else if(_view.TabControl.SelectedItem == _view.TbFluxes)
            {
                gridtocopy = _view.gridFluxes;
            }
            // Selecting all cells and including headers puts the whole table with its column names
            // on the clipboard. The selection is cleared afterwards so the grid looks as it did
            // before the copy.
            gridtocopy.SelectAllCells();
            gridtocopy.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
            ApplicationCommands.Copy.Execute(null, gridtocopy);
            gridtocopy.UnselectAllCells();

        }

        private RelayCommand _OkCommand;
        public RelayCommand OkCommand => _OkCommand ?? (_OkCommand = new RelayCommand(ExecuteOkCommand));

        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            _view.Close();
        }

        void fillgrids()
        {
            // If the view, the stage or the seep output is missing, the grids are left as they
            // are.
            if (_view != null)
            {
                Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
                if (currentStage != null)
                {
                    seep.Output seepOutput = ServiceLocator.FiltrationService.GetSeepOutput(currentStage);
                    if (seepOutput != null)
                    {
                        DataTable nodalPointsTable = new DataTable();
                        nodalPointsTable.Columns.Clear();

                        // Headers join an axis or quantity letter with the unit label. Rows are
                        // then indexed by these same strings, so a header and its cell key always
                        // match.
                        string leglenth = "Y " + UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                        string legz = "Z " + UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                        string legp = "U " + UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.PRESSURE, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                        string legpe = "Ue " + UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.PRESSURE, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                        // Columns are created without a type, so they default to string and the
                        // rounded numbers are stored as text.
                        nodalPointsTable.Columns.Add(new DataColumn("Node"));
                        nodalPointsTable.Columns.Add(new DataColumn(leglenth));
                        nodalPointsTable.Columns.Add(new DataColumn(legz));
                        nodalPointsTable.Columns.Add(new DataColumn(legp));
                        nodalPointsTable.Columns.Add(new DataColumn(legpe));
                        DataRow row;

                        row = nodalPointsTable.NewRow();
                        // coo holds flat y,z pairs, so node i reads coo[2i] and coo[2i+1].
                        // Example: a length of 6 gives 3 nodes, and node 2 (i = 1) reads coo[2]
                        // and coo[3]. Both pressure arrays are indexed by node and need at least
                        // that many entries.
                        int colengt = seepOutput.coo.Length / 2;
                        int j = 0;
                        for (int i = 0; i < colengt; i++, j = j + 2)
                        {
                            row = nodalPointsTable.NewRow();
                            // Node numbers shown in the grid start at 1.
                            row["Node"] = i + 1;
                            // Each value is rounded to 4 decimals before it is stored.
                            row[leglenth] = Math.Round(seepOutput.coo[j], 4);
                            row[legz] = Math.Round(seepOutput.coo[j + 1], 4);
                            row[legp] = Math.Round(seepOutput.totalPressure[i], 4);
                            row[legpe] = Math.Round(seepOutput.excessPressure[i], 4);
                            nodalPointsTable.Rows.Add(row);
                        }

                        _view.gridNodalPts.DataContext = nodalPointsTable;

                        DataTable fluxesTable = new DataTable();
                        fluxesTable.Columns.Clear();

                        // Flux component headers carry no unit label.
                        String lenqy = "qy";
                        String lenqz = "qz";
                        String lenq = "q";
                        fluxesTable.Columns.Add(new DataColumn("pos"));
                        // The flux table reuses the Y and Z headers built for the nodal points.
                        fluxesTable.Columns.Add(new DataColumn(leglenth));
                        fluxesTable.Columns.Add(new DataColumn(legz));
                        fluxesTable.Columns.Add(new DataColumn(lenqy));
                        fluxesTable.Columns.Add(new DataColumn(lenqz));
                        fluxesTable.Columns.Add(new DataColumn(lenq));

                        row = fluxesTable.NewRow();
                        colengt = seepOutput.arrow.Count;
                        for (int i = 0; i < colengt; i++)
                        {
                            row = fluxesTable.NewRow();
                            row["pos"] = i + 1;
                            row[leglenth] = Math.Round(seepOutput.arrow[i].Y, 4);
                            row[legz] = Math.Round(seepOutput.arrow[i].Z, 4);
                            row[lenqy] = Math.Round(seepOutput.arrow[i].QY, 4);
                            row[lenqz] = Math.Round(seepOutput.arrow[i].QZ, 4);
                            // The resultant is the magnitude of the two components: QY 3 and QZ 4
                            // give q = 5.
                            double valueresultante = Math.Sqrt(Math.Pow(seepOutput.arrow[i].QZ, 2) + Math.Pow(seepOutput.arrow[i].QY, 2));
                            row[lenq] = Math.Round(valueresultante, 4);
                            fluxesTable.Rows.Add(row);
                        }

                        _view.gridFluxes.DataContext = fluxesTable;
                    }
                }
            }
        }
    }
}
