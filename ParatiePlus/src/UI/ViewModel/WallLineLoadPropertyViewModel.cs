/*
 * Backs the wall line load property dialog. Init copies a WallLineLoad into a transfer object and
 * builds one row per stage of the current design section that has stage data for the load. The OK,
 * Apply and Cancel commands then act on those rows. Applying checks the slave-node rule, rebuilds
 * the stage data from cloned row data and registers a ModifyWallLineLoadTOAction with
 * CommandManager rather than changing the model here. View must be assigned before Close or OK is
 * used, since both close it and then clear the reference.
 */
using CommunityToolkit.Mvvm.Input;
using ParatieAnalysis.Utils;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlus.UI.View;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows;


namespace ParatiePlus.UI.ViewModel
{

    public class WallLineLoadPropertyViewModel : MvvmlightCompatViewModel
    {
        public WallLineLoadPropertyViewModel()
        {
            System.Console.WriteLine("******************* CONSTR WallLineLoadPropertyViewModel()");
        }

        ~WallLineLoadPropertyViewModel()
        {
            System.Console.WriteLine("******************* DESTR WallLineLoadPropertyViewModel()");
            WallLineLoadTO = null;
        }

        /// <summary>
        /// Must run before any command, because ApplyModification reads the transfer object and the
        /// rows built here. Rows follow the order of DesignSection.StageList, and a listed stage
        /// with no entry in the load's stage data gets no row.
        /// </summary>
        public void Init(WallLineLoad wallLineLoad)
        {
            WallLineLoadTO = WallLineLoadTO.CreateTO(wallLineLoad);
            // DesignSection is null when there is no current stage, and then no rows are built.
            DesignSection = ServiceLocator.ApplicationService.CurrentStage == null ? null : ServiceLocator.ApplicationService.CurrentStage.Parent;

            StageActivation = new TBRowsWallLineLoad();

            StageWallLineLoadDependentDataTO stageWallLineLoadDependentTO = StageWallLineLoadDependentDataTO.CreateTO(wallLineLoad);
            if (DesignSection != null)
            foreach (ParatiePlusModel.Model.ModelObject.Stage stage in DesignSection.StageList)
            {
                if (stageWallLineLoadDependentTO.Data.ContainsKey(stage))
                {
                    // The row keeps the stage data object taken from this transfer object, so grid
                    // edits change that object until Apply clones it.
                    var trow = new TBRowWallLineLoad(stage, stageWallLineLoadDependentTO.Data[stage]);
                    StageActivation.Add(trow);
                }
            }
        }

        #region PROPERTY

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WallLineLoadPropertyViewModel));

        #region OTHER PROPERTY

        private WallLineLoadPropertyView _view;
        public WallLineLoadPropertyView View
        {
            get { return _view; }
            set { _view = value; }
        }

        #endregion // OTHER PROPERTY

        public const string DesignSectionPropertyName = "DesignSection";
        private DesignSection _designSection = null;
        public DesignSection DesignSection
        {
            get { return _designSection; }
            set
            {
                Set(DesignSectionPropertyName, ref _designSection, value);
            }
        }

        public const string _wallLineLoadTOPropertyName = "WallLineLoadTO";
        private WallLineLoadTO _wallLineLoadTO = null;
        public WallLineLoadTO WallLineLoadTO
        {
            get { return _wallLineLoadTO; }
            set
            {
                Set(_wallLineLoadTOPropertyName, ref _wallLineLoadTO, value);
            }
        }
        
        public const string StageActivationPropertyName = "StageActivation";
        private TBRowsWallLineLoad _stageActivation = null;
        public TBRowsWallLineLoad StageActivation
        {
            get { return _stageActivation; }
            set
            {
                Set(StageActivationPropertyName, ref _stageActivation, value, true);
            }
        }

        #endregion // PROPERTY
        #region COMMAND

        private RelayCommand _okCommand;
        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand
                ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            // A false result leaves the dialog open so the user can correct the input.
            if (ApplyModification())
            {
                Close();
            }
        }


        private RelayCommand _applyCommand;
        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand
                ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
            }
        }

        private void ExecuteApplyCommand()
        {
            // Apply commits and keeps the dialog open whatever the result.
            ApplyModification();
        }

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
            Close();
        }

        #endregion // COMMAND

        #region METHOD

        /// <summary>
        /// Requires View to be set, and clears it afterwards so the view model no longer holds the
        /// closed window.
        /// </summary>
        public void Close()
        {
            View.Close();
            View = null;
        }

        private bool ApplyModification()
        {
            // A load on a slave node is accepted only when the wall has at least one element on
            // slave degrees of freedom at the load's elevation in this design section. Otherwise a
            // warning is shown and nothing is registered.
            if (_wallLineLoadTO.IsConnectedToSlaveNode)
            {
                if (SlaveUtils.NoOfWallElementsOnSlaveDofs(_wallLineLoadTO.Wall, _designSection, _wallLineLoadTO.Elevation) <= 0)
                {
                    MessageBox.Show(GlobalRes.Warning_Cannot_Assign_to_slave_dof,
                                    "Wall line load",
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Warning);

                    return false;
                }
            }

            // Rebuilt from the load as stored, found by Id, then emptied, so the new stage data
            // holds exactly one entry per row. For example, stored data for stages 1, 2 and 3 with
            // rows only for 1 and 2 ends with entries for 1 and 2.
            StageWallLineLoadDependentDataTO stageWallLineLoadDependentTO = StageWallLineLoadDependentDataTO.CreateTO(ServiceLocator.WallLineLoadService.GetWallLineLoadById(_wallLineLoadTO.Id));
            stageWallLineLoadDependentTO.Data.Clear();
            foreach (TBRowWallLineLoad item in _stageActivation)
            {
                // A missing multiplier defaults to 1.0. This writes into the row's own data before
                // cloning, so the grid shows 1.0 afterwards.
                if (item.Data.Multiplier == null || item.Data.Multiplier.Value == null)
                {
                    item.Data.Multiplier = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(1.0);
                }

                // Cloning keeps the registered action from sharing objects that the grid can still
                // edit.
                WallLineLoadStageDependentData newStageWallLineLoadData = ServiceLocator.CloneService.CloneWallLineLoadStageDependentData(item.Data);
                stageWallLineLoadDependentTO.Data.Add(item.Stage, newStageWallLineLoadData);
            }

            CommandManager.RegisterActionRequest(new ModifyWallLineLoadTOAction(_wallLineLoadTO, stageWallLineLoadDependentTO));

            return true;
        }
        #endregion // METHOD
    }

    public class TBRowsWallLineLoad : List<TBRowWallLineLoad>
    {
        public TBRowsWallLineLoad()
        {
        }
    }

    public class TBRowWallLineLoad
    {
        public TBRowWallLineLoad()
        {

        }
        /// <summary>
        /// StageNum and StageName are copied from the stage once here and do not follow later
        /// changes to it.
        /// </summary>
        public TBRowWallLineLoad(ParatiePlusModel.Model.ModelObject.Stage stage, ParatiePlusModel.Model.WallLineLoadStageDependentData data)
        {
            Stage = stage;
            StageNum = stage.Id;
            StageName = stage.Name;
            Data = data;
        }
        public ParatiePlusModel.Model.ModelObject.Stage Stage { get; set; }
        public int StageNum { get; set; }
        public string StageName { get; set; }
        public ParatiePlusModel.Model.WallLineLoadStageDependentData Data { get; set; }
    }
}
