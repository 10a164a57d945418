/*
 * Shows a grid of design assumptions against stages, where each ticked cell marks a combination
 * for a slope stability run, and then runs those combinations one after another. InitAnalisiVspAll
 * fills VspAllTable from the current design section and its stored SlopeAnalysisSelection.
 * RunModification walks the same assumptions in the same order and reads the ticks back by row and
 * column position, so both methods must apply the same row filter. Cancel writes the ticks back
 * into SlopeAnalysisSelection, while Run starts the analyses and then closes the dialog. The grid
 * can be shown only after View has been assigned.
 */
using QuaveVia;
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.ViewModel
{
    public class RunAllVspAnalysisViewModel: MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(RunAllVspAnalysisViewModel));

        #region Private fields
        /// <summary>
        /// Dialog that hosts the grid; the commands close it, and Init and InitAnalisiVspAll reach
        /// the grid only through it.
        /// </summary>
        private View.RunAllVspAnalysisView _view;
        public View.RunAllVspAnalysisView View
        {
            get { return _view; }
            set { _view = value; }
        }
        #endregion


        #region Public fields
        /// <summary>
        /// The <see cref="VspAllTable" /> property's name.
        /// </summary>
        public const string VspAllTablePropertyName = "VspAllTable";

        /// <summary>
        /// Column 0 holds the design assumption name, and column i (i ≥ 1) is a bool for the stage
        /// at StageList[i - 1]. Rows follow DesignAssumptionList order, limited to the assumptions
        /// that InitAnalisiVspAll keeps. The table stays null until it is first built.
        /// </summary>
        private System.Data.DataTable _vspAllTable = null;
        /// <summary>
        /// Sets and gets the VspAllTable property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public System.Data.DataTable VspAllTable
        {
            get
            {
                return _vspAllTable;
            }

            set
            {
                if (Set<System.Data.DataTable>(VspAllTablePropertyName, ref _vspAllTable, value))
                {
                    
                }
            }
        }
        #endregion


        #region Commands
        /// <summary>
        /// Run Command
        /// </summary>
        private RelayCommand _runCommand;
        public RelayCommand RunCommand
        {
            get
            {
                return _runCommand
                    ?? (_runCommand = new RelayCommand(ExecuteRunCommand));
            }
        }

        private void ExecuteRunCommand()
        {
            logger.Debug("ExecuteRunCommand");

            // Any exception from RunModification is discarded here, including the one thrown for
            // the filtration license check. The dialog then still closes with DialogResult true,
            // but the run's closing message is not shown.
            try
            {
                RunModification();
            }
            catch (Exception)
            { }

            // Running does not store the grid's ticks into SlopeAnalysisSelection; only
            // ExecuteCancelCommand does that.
            if (_view != null)
            {
                _view.DialogResult = true;
                _view.Close();
            }
        }

        /// <summary>
        /// Cancel Command
        /// </summary>
        private RelayCommand _cancelCommand;
        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand
                    ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");

            // Cancel still saves the current ticks. A new dictionary is built from the grid and
            // replaces section.SlopeAnalysisSelection, so assumptions that are not in the grid
            // lose any earlier entries.
            DesignSection section = ServiceLocator.MainModelService.GetCurrentDesignSection();
            if (section != null)
            {
                Dictionary<DesignAssumption, Dictionary<Stage, bool>> result = new Dictionary<DesignAssumption, Dictionary<Stage, bool>>();

                for (int index = 0; index < VspAllTable.Rows.Count; index++)
                {
                    var nameDA = VspAllTable.Rows[index][0];

                    // Rows are matched back to assumptions by the name in column 0, so this lookup
                    // relies on assumption names being unique in the list.
                    var finding = section.DesignAssumptionList.Find(x => x.Name == (string)nameDA);
                    result.Add(finding, new Dictionary<Stage, bool>());
                    
                    for (int i = 1; i < VspAllTable.Columns.Count; i++)
                    {
                        // Column i maps to StageList[i - 1]. For example, with stages S1, S2 and
                        // S3 the table has 4 columns, and the value in column 2 is stored under
                        // S2. This requires the stage list to be unchanged since the table was
                        // built.
                        result[finding].Add(section.StageList[i - 1], (bool)VspAllTable.Rows[index][i]);
                    }
                }

                section.SlopeAnalysisSelection = result;
            }

            _view.Close();
            // The reference is dropped after closing; ExecuteRunCommand checks for null before it
            // touches the view.
            _view = null;
        }
        #endregion


        #region Public methods
        public RunAllVspAnalysisViewModel()
        {
            // Init runs here while View is still null, so it reaches InitAnalisiVspAll, which
            // returns without building anything. The grid is filled only once View is set and Init
            // or InitAnalisiVspAll is called again.
            Init();
        }

        public void Init()
        {
            // The table is rebuilt when none exists or when the section's assumptions or stages no
            // longer match it. Otherwise the existing table, with the user's current ticks, is
            // bound to the grid again, which needs View to be set.
            if (VspAllTable == null || SomethingVspHasChanged(VspAllTable))
            {
                InitAnalisiVspAll();
            }
            else
            {
                View.AnalisiVspAllGrid.DataContext = VspAllTable.DefaultView;
                View.AnalisiVspAllGrid.ColumnWidth = DataGridLength.Auto;
            }
        }

        /// <summary>
        /// Compares the table's shape and row names with the section. For example, 2 active
        /// assumptions and 3 stages expect 2 rows and 4 columns; any other count, or a row name
        /// that is not an active assumption, reports a change. Only IsActive is checked here, not
        /// the PropertyList conditions used when rows are built.
        /// </summary>
        private bool SomethingVspHasChanged(DataTable dataTable)
        {
            var rowCount = VspAllTable.Rows.Count;
            var colCount = VspAllTable.Columns.Count;
            // Here the section comes from the current stage's Parent, not from
            // GetCurrentDesignSection as in the other methods of this class.
            var section = ServiceLocator.ApplicationService.CurrentStage.Parent;
            var stageCount = section.StageList.Count;
            var DAs = section.DesignAssumptionList.Where(w => w.IsActive).Select(s => s.Name).ToList();

            if (rowCount != DAs.Count || colCount != stageCount + 1)
            {
                return true;
            }

            for (int index = 0; index < rowCount; index++)
            {
                if (!DAs.Contains(VspAllTable.Rows[index][0].ToString()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Init Analisi Vsp All
        /// </summary>
        public void InitAnalisiVspAll()
        {
            // Nothing is built while View is null, and VspAllTable keeps its previous value.
            if (View != null)
            {
                DesignSection section = ServiceLocator.MainModelService.GetCurrentDesignSection();
                if (section != null)
                {
                    // The existing selection is used only to pre-tick cells. A null selection, or
                    // a missing assumption or stage entry, leaves the cell false.
                    var saSelection = section.SlopeAnalysisSelection;

                    VspAllTable = new System.Data.DataTable();
                    VspAllTable.TableName = VspAllTablePropertyName;

                    DataColumn newColName = new DataColumn();
                    // The column is read-only so the name can't be edited in the grid; only the
                    // bool stage columns take edits.
                    newColName.ReadOnly = true;
                    newColName.ColumnName = "Design Assumption";
                    VspAllTable.Columns.Add(newColName);


                    foreach (Stage st in section.StageList)
                    {
                        // Stage names pass through GetValidName before they become column names.
                        // Cells are addressed by index elsewhere in this class, not by these
                        // names.
                        VspAllTable.Columns.Add(ParatiePlus.Util.ColumnName.GetValidName(st.Name), typeof(bool));
                    }
                    foreach (DesignAssumption item in section.DesignAssumptionList)
                    {
                        // Only active assumptions whose PropertyList entries 30 and 31 are both
                        // positive get a row. RunModification repeats this exact test so that its
                        // row counter stays aligned with the table.
                        if (item.PropertyList[30].Value > 0 &&
                            item.PropertyList[31].Value > 0 &&
                            item.IsActive)
                        {
                            int countKey = 0;
                            System.Data.DataRow newRow = VspAllTable.NewRow();
                            newRow["Design Assumption"] = item.Name;

                            for (int i = 1; i < VspAllTable.Columns.Count; i++)
                            {
                                countKey++;
                                // For example, if saSelection[item][StageList[1]] is true, column
                                // 2 is ticked. Every other case, including a missing key, gives
                                // false.
                                if (saSelection != null && saSelection.ContainsKey(item) && saSelection[item].ContainsKey(section.StageList[i-1]) && saSelection[item][section.StageList[i - 1]])
                                {
                                    newRow[i] = true;
                                }
                                else
                                {
                                    newRow[i] = false;
                                }
                            }

                            VspAllTable.Rows.Add(newRow);
                        }
                    }
                    View.AnalisiVspAllGrid.DataContext = VspAllTable.DefaultView;
                    View.AnalisiVspAllGrid.ColumnWidth = DataGridLength.Auto;
                }
            }
        }

        /// <summary>
        /// Esegue l'analisi VSP per le combinazioni selezionate
        /// </summary>
        public void RunModification()
        {
            // If the user does not press OK, nothing runs and only the final message appears.
            var questionRes = MessageBox.Show(AnalisysVspAllRes.StartAnalisys, InputDataTableTiebackPropertyRes.Warning, MessageBoxButton.OKCancel);

            if (questionRes == MessageBoxResult.OK)
            {
                DesignSection section = ServiceLocator.MainModelService.GetCurrentDesignSection();
                if (section != null)
                {
                    bool oscStop = false;
                    // daRowNumber counts only assumptions that pass the same filter as
                    // InitAnalisiVspAll, so it indexes the matching table row. For example, if the
                    // second assumption in the list is skipped, the third one reads row 1.
                    int daRowNumber = -1;
                   
                    foreach (DesignAssumption da in section.DesignAssumptionList)
                    {
                        if (da.PropertyList[30].Value > 0 &&
                            da.PropertyList[31].Value > 0 &&
                            da.IsActive)
                        {
                            daRowNumber++;

                            if (section.StageList != null)
                            {
                                int stageColNumber = -1;

                                foreach (Stage stage in section.StageList )
                                {
                                    stageColNumber++;

                                    // The + 1 skips the name column, so stage k in StageList is
                                    // read from column k + 1.
                                    if ((bool)VspAllTable.Rows[daRowNumber][stageColNumber+1] == true)
                                    {
                                        // Combinations that already have results from GetResults
                                        // are skipped, so a rerun only computes the missing ones.
                                        if (!verifyResultVsp(da, stage))
                                        {
                                            //check Seepage license
                                            logger.Debug("Start Multi Analisi Vsp");
                                            if (stage.SlopeStabilityAnalysisProperty != null)
                                            {
                                                // A stage that uses filtration analysis while
                                                // CheckModule(10) fails stops the whole run. The
                                                // exception leaves RunModification and is discarded
                                                // by ExecuteRunCommand.
                                                if (stage.Water.UseFiltrationAnalysis && (!ServiceLocator.UsbKeyLicenseService.CheckModule(10)))
                                                {
                                                    string message = SystemErrorsRes.SlopeStabilityAnalysisError_Caption;
                                                    MessageBox.Show(SystemErrorsRes.FiltrationAnalysisNotAllowed, message, MessageBoxButton.OK, MessageBoxImage.Error);

                                                    throw new System.Exception("Seepage module license error");
                                                }

                                                ServiceLocator.UsbKeyLicenseService.enableVSPcheck();
                                                // The stage's slope stability property is switched
                                                // on when CheckModule(13) passes or JustVSP is set.
                                                // Otherwise it is switched off, an error is shown
                                                // and the loop goes on to the next stage.
                                                if (ServiceLocator.UsbKeyLicenseService.CheckModule(13) || ServiceLocator.ApplicationService.JustVSP)
                                                {
                                                    stage.SlopeStabilityAnalysisProperty.Active = true;
                                                }
                                                else
                                                {
                                                    stage.SlopeStabilityAnalysisProperty.Active = false;
                                                    string message = SystemErrorsRes.SlopeStabilityAnalysisError_Caption;
                                                    MessageBox.Show(SystemErrorsRes.SlopeStabilityAnalysisLicenseError_Message, message, MessageBoxButton.OK, MessageBoxImage.Error);
                                                }
                                                
                                                if (stage.SlopeStabilityAnalysisProperty != null && stage.SlopeStabilityAnalysisProperty.Active)
                                                {
                                                    // Filtration results are computed first when the
                                                    // stage has no valid ones, before the admissibility
                                                    // check and the slope run.
                                                    if (!ServiceLocator.FiltrationService.AreValidAnalysisResultsPresent(stage))
                                                    {
                                                        ServiceLocator.FiltrationService.RunAnalysisOnSelectedStage(ServiceLocator.MainModelService.GetProject(), stage, false);
                                                    }

                                                    string check = ServiceLocator.SlopeStabilityService.CheckIfSlopeStabilityIsAdmittable(ServiceLocator.MainModelService.GetProject(), stage, da);

                                                    // An empty string from
                                                    // CheckIfSlopeStabilityIsAdmittable means the run
                                                    // may go ahead. Any other text is shown to the user,
                                                    // and this combination is skipped.
                                                    if (check == "")
                                                    {
                                                        // The count of elements that are not considered is
                                                        // only a warning; the analysis still runs
                                                        // afterwards.
                                                        if (ServiceLocator.SlopeStabilityService.NotConsideredElementsNumber(stage) > 0)
                                                        {
                                                            string s = SystemErrorsRes.SlopeStabilityAnalysisError_Caption;
                                                            MessageBox.Show(SystemErrorsRes.SlopeStabilityAnalysisWarning_SEL + " (" + ServiceLocator.SlopeStabilityService.NotConsideredElementsNumber(stage) + ")", s, MessageBoxButton.OK, MessageBoxImage.Error);
                                                        }

                                                        ServiceLocator.SlopeStabilityService.RunAnalysis(ServiceLocator.MainModelService.GetProject(), stage, da, false);

                                                        var runningString = "Running\n" + "Design Assumption\t= " + da.Name + "\n" + "Stage\t\t\t= " + stage.Name;

                                                        var runWindow = new SlopeStabilityRunningView(runningString);
                                                        runWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                                                        runWindow.Topmost = true;
                                                        // The running window is modal, so the loop waits
                                                        // here until it closes; IsCancelled then decides
                                                        // whether to go on.
                                                        runWindow.ShowDialog();

                                                        if (ServiceLocator.SlopeStabilityService.IsCancelled())
                                                        {
                                                            oscStop = true;
                                                            // This break leaves only the stage loop; oscStop
                                                            // carries the stop to the assumption loop through
                                                            // the check below.
                                                            break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        logger.Error("Slope Stability not admittable");
                                                        string s = SystemErrorsRes.SlopeStabilityAnalysisError_Caption;
                                                        MessageBox.Show(check + " \n" + SystemErrorsRes.SlopeStabilityAnalysisError_Message, s, MessageBoxButton.OK, MessageBoxImage.Error);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                string message = SystemErrorsRes.SlopeStabilityAnalysisError_Caption;
                                                MessageBox.Show(SystemErrorsRes.SlopeStabilityAnalysisError_Message_Not_initialized, message, MessageBoxButton.OK, MessageBoxImage.Error);
                                            }
                                        }
                                    }
                                }

                                if (oscStop)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Shown whenever RunModification returns normally, including after the OK prompt was
            // declined or a run was stopped.
            MessageBox.Show(AnalisysVspAllRes.AnalisysTerminated, InputDataTableTiebackPropertyRes.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// Returns true when GetResults gives a non-empty list for the pair, and false for null or
        /// an empty list. The description text serves only as that flag and is not used afterwards.
        /// </summary>
        public bool verifyResultVsp(DesignAssumption da, Stage stage)
        {
            bool resAlreadyExists = true;
            string descriptionString = string.Empty;
            List<SlopeStabilityResults> resultsList = ServiceLocator.SlopeStabilityService.GetResults(stage, da);

            if (resultsList != null && resultsList.Count > 0)
            {
                descriptionString += "DA: <" + da.Name + "> Stage: <" + stage.Name + "> result count " + resultsList.Count + "\n";
            }

            if (descriptionString.Length > 0)
            {
                resAlreadyExists = true;
            }
            else
            {
                resAlreadyExists = false;
            }

            return resAlreadyExists;
        }

        /// <summary>
        /// Toggles every bool cell in the first row whose column 0 text equals DA, then stops. For
        /// example, ticks true, false, true become false, true, false. Cells that are not bool,
        /// such as DBNull, are left as they are.
        /// </summary>
        public void SelectOrDeselectRowItems(string DA)
        {
            foreach (System.Data.DataRow row in VspAllTable.Rows)
            {
                string name = row[0].ToString();

                if (DA.Equals(name))
                {
                    for (int j = 1; j < row.ItemArray.Length; j++)
                    {
                        if (row[j].GetType() == typeof(bool))
                        {
                            if ((bool)row[j])
                            {
                                row[j] = false;
                            }
                            else
                            {
                                row[j] = true;
                            }
                        }
                    }
                    // AcceptChanges commits the toggled values as the row's current state and
                    // clears its modified flag.
                    row.AcceptChanges();

                    return;
                }
            }
        }
        #endregion
    }
}
