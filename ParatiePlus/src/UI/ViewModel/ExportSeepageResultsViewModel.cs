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
        /// Read when the object is created, so it reflects the stage current at that moment, not
        /// later changes.
        /// </summary>
        private Stage _stage = ServiceLocator.ApplicationService.CurrentStage;
        public ExportSeepageResultsViewModel()
        {
        }
        public void Init()
        {
            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
        }
        
        public ExportSeepageResultsView View
        {
            set
            {
                this._view = value;
                // Setting the view is what fills the grids; they stay empty until this setter
                // runs.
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

            // Defaults to the nodal grid when neither known tab is selected.
            DataGrid gridtocopy = _view.gridNodalPts;
            if (_view.TabControl.SelectedItem == _view.TbNodalPoints)
            {
                gridtocopy = _view.gridNodalPts;
            }
            else if(_view.TabControl.SelectedItem == _view.TbFluxes)
            {
                gridtocopy = _view.gridFluxes;
            }
            // Selects all cells so the copy takes the whole grid with headers; it then unselects
            // them so the dialog looks as before.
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
            if (_view != null)
            {
                Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
                if (currentStage != null)
                {
                    seep.Output seepOutput = ServiceLocator.FiltrationService.GetSeepOutput(currentStage);
                    if (seepOutput != null)
                    {
                        DataTable dt3 = new DataTable();
                        dt3.Columns.Clear();

                        // Column names carry the unit label of the current unit system, and the
                        // same names are used to index the row cells below.
                        string leglength = "Y " + UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                        string legz = "Z " + UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                        string legp = "U " + UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.PRESSURE, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                        string legpe = "Ue " + UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.PRESSURE, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                        dt3.Columns.Add(new DataColumn("Node"));
                        dt3.Columns.Add(new DataColumn(leglength));
                        dt3.Columns.Add(new DataColumn(legz));
                        dt3.Columns.Add(new DataColumn(legp));
                        dt3.Columns.Add(new DataColumn(legpe));
                        DataRow dr2;

                        dr2 = dt3.NewRow();
                        // coo holds interleaved Y,Z pairs, so node i uses coo[2i] and coo[2i+1];
                        // e.g. 10 values give 5 nodes. The pressure arrays are indexed per node.
                        int colengt = seepOutput.coo.Length / 2;
                        int j = 0;
                        for (int i = 0; i < colengt; i++, j = j + 2)
                        {
                            dr2 = dt3.NewRow();
                            dr2["Node"] = i + 1;
                            // Values are rounded to 4 decimals for display and copying, so the
                            // copied data is less precise than the solver output.
                            dr2[leglength] = Math.Round(seepOutput.coo[j], 4);
                            dr2[legz] = Math.Round(seepOutput.coo[j + 1], 4);
                            dr2[legp] = Math.Round(seepOutput.totalPressure[i], 4);
                            dr2[legpe] = Math.Round(seepOutput.excessPressure[i], 4);
                            dt3.Rows.Add(dr2);
                        }

                        _view.gridNodalPts.DataContext = dt3;

                        DataTable dt4 = new DataTable();
                        dt4.Columns.Clear();

                        String lenqy = "qy";
                        String lenqz = "qz";
                        String lenq = "q";
                        dt4.Columns.Add(new DataColumn("pos"));
                        dt4.Columns.Add(new DataColumn(leglength));
                        dt4.Columns.Add(new DataColumn(legz));
                        dt4.Columns.Add(new DataColumn(lenqy));
                        dt4.Columns.Add(new DataColumn(lenqz));
                        dt4.Columns.Add(new DataColumn(lenq));

                        dr2 = dt4.NewRow();
                        colengt = seepOutput.arrow.Count;
                        for (int i = 0; i < colengt; i++)
                        {
                            dr2 = dt4.NewRow();
                            dr2["pos"] = i + 1;
                            dr2[leglength] = Math.Round(seepOutput.arrow[i].Y, 4);
                            dr2[legz] = Math.Round(seepOutput.arrow[i].Z, 4);
                            dr2[lenqy] = Math.Round(seepOutput.arrow[i].QY, 4);
                            dr2[lenqz] = Math.Round(seepOutput.arrow[i].QZ, 4);
                            // Resultant flow magnitude, sqrt(qy² + qz²); for example qy=3 and qz=4
                            // give q=5.
                            double valueresultante = Math.Sqrt(Math.Pow(seepOutput.arrow[i].QZ, 2) + Math.Pow(seepOutput.arrow[i].QY, 2));
                            dr2[lenq] = Math.Round(valueresultante, 4);
                            dt4.Rows.Add(dr2);
                        }

                        _view.gridFluxes.DataContext = dt4;
                    }
                }
            }
        }
    }
}
