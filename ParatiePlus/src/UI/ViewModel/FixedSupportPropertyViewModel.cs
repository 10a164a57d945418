/*
 * Backs the property dialog for one fixed support. Init copies the support into a transfer object
 * and builds one grid row per stage, each row holding that stage's stage-dependent data. Apply and
 * OK check placement on slave nodes, rebuild a stage-to-data map from the rows with cloned data,
 * and register a modify action with CommandManager. OK closes only when that succeeds, while
 * Cancel closes without registering anything. Init must run before any command, and View must be
 * set by whoever opens the dialog before Close is reached.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatieAnalysis.Utils;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Controls;

namespace ParatiePlus.UI.ViewModel
{
    public class FixedSupportPropertyViewModel : MvvmlightCompatViewModel
    {
        private FixedSupportPropertyView _view;

        #region Constructors

        public FixedSupportPropertyViewModel()
        {
            System.Console.WriteLine($"******************* CONSTR {GetType().Name}()");
        }

        /// <summary>
        /// Runs on the finalizer thread when the object is collected: it writes to the console and
        /// clears the transfer object.
        /// </summary>
        ~FixedSupportPropertyViewModel()
        {
            Console.WriteLine($"******************* DESTR {GetType().Name}()");
            FixedSupportTO = null;
        }

        /// <summary>
        /// Must be called before any command runs, because ApplyModification reads _fixedSupportTO
        /// and _stageActivation, which stay null until this method sets them.
        /// </summary>
        public void Init(FixedSupport fixedSupport)
        {
            FixedSupportTO = FixedSupportTO.CreateTO(fixedSupport);
            Wall = fixedSupport.Wall;
            // DesignSection is null when there is no current stage; the loop below then uses the
            // stages stored for this support.
            DesignSection = ServiceLocator.ApplicationService.CurrentStage?.Parent;
            StageActivation = new TBRowsFixedSupport();

            StageFixedSupportDependentDataTO stageFDDTO = StageFixedSupportDependentDataTO.CreateTO(fixedSupport);

            // Rows follow the design section's stage order when there is one; stages with no stored
            // data for this support get no row, so they cannot be edited here.
            IEnumerable<Stage> stages = (IEnumerable<Stage>)DesignSection?.StageList ?? stageFDDTO.Data.Keys;
            foreach (Stage stage in stages)
            {
                // This guard keeps the indexer on the next line from being reached for a stage
                // that has no stored entry.
                if (stageFDDTO.Data.ContainsKey(stage))
                {
                    // The row refers to the data object taken from the transfer object; copies are
                    // made only when ApplyModification runs.
                    TBRowFixedSupport row = new TBRowFixedSupport(stage, stageFDDTO.Data[stage]);
                    StageActivation.Add(row);
                }
            }
        }

        #endregion

        #region Properties
        public FixedSupportPropertyView View
        {
            get => _view;
            set => _view = value;
        }

        public const string WallPropertyName = "Wall";
        private Wall _wall = null;
        public Wall Wall
        {

            get
            {
                return _wall;
            }

            set
            {
                Set<Wall>(WallPropertyName, ref _wall, value, false);
            }
        }

        public const string DesignSectionPropertyName = "DesignSection";
        private DesignSection _designSection = null;
        public DesignSection DesignSection
        {

            get
            {
                return _designSection;
            }

            set
            {
                Set<DesignSection>(DesignSectionPropertyName, ref _designSection, value, false);
            }
        }


        public const string _fixedSupportTOPropertyName = "FixedSupportTO";
        private FixedSupportTO _fixedSupportTO = null;
        public FixedSupportTO FixedSupportTO
        {
            get
            {
                return _fixedSupportTO;
            }

            set
            {
                Set<FixedSupportTO>(_fixedSupportTOPropertyName, ref _fixedSupportTO, value, false);
            }
        }

        public const string StageActivationPropertyName = "StageActivation";
        private TBRowsFixedSupport _stageActivation;
        public TBRowsFixedSupport StageActivation
        {
            get
            {
                return _stageActivation;
            }

            set
            {
                Set<TBRowsFixedSupport>(StageActivationPropertyName, ref _stageActivation, value, true);
            }
        }
        #endregion

        #region Commands
        private static readonly ILog logger = LogManager.GetLogger(typeof(FixedSupportPropertyViewModel));

        // OK
        private RelayCommand _okCommand;
        public RelayCommand OkCommand => _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));

        /// <summary>
        /// A refused assignment to a slave degree of freedom makes ApplyModification return false,
        /// so the dialog stays open with the user's edits.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            if (ApplyModification()) Close();
        }

        // applica
        private RelayCommand _applyCommand;

        /// <summary>
        /// Gets the ApplyCommand.
        /// </summary>
        public RelayCommand ApplyCommand =>
        _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));

        private void ExecuteApplyCommand()
        {
            ApplyModification();
        }

        // Anulla
        private RelayCommand _cancelCommand;

        /// <summary>
        /// Gets the CancelCommand.
        /// </summary>
        public RelayCommand CancelCommand =>
        _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));

        private void ExecuteCancelCommand()
        {
            Close();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Closes the view and drops the reference to it.
        /// </summary>
        public void Close()
        {
            this.View.Close();
            this.View = null;
        }

        /// <summary>
        /// Returns false only when the support sits on a slave node and the current design section
        /// has no wall elements on slave degrees of freedom at its Z. In that case nothing is
        /// registered. Otherwise the action is registered and the method returns true.
        /// </summary>
        private bool ApplyModification()
        {
            if (_fixedSupportTO.IsConnectedToSlaveNode)
            {
                DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage?.Parent;
                // A count of 0 shows the warning and stops here, so the stored support is left
                // unchanged.
                if (SlaveUtils.NoOfWallElementsOnSlaveDofs(_fixedSupportTO.Wall, designSection, _fixedSupportTO.Z) <= 0)
                {
                    System.Windows.MessageBox.Show(GlobalRes.Warning_Cannot_Assign_to_slave_dof, "Fixed support", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    return false;
                }
            }

            // The method starts from a fresh transfer object of the stored support, fetched by id,
            // and empties its map. The map then holds exactly the rows shown, each keyed by the
            // row's stage.
            StageFixedSupportDependentDataTO newStageFDDTO = StageFixedSupportDependentDataTO.CreateTO(ServiceLocator.FixedSupportService.GetFixedSupportById(_fixedSupportTO.Id));
            newStageFDDTO.Data.Clear();

            foreach (TBRowFixedSupport row in _stageActivation)
            {
                // Each row's data goes through the clone service, so the map sent with the action
                // holds the returned objects rather than the ones the grid rows keep editing after
                // Apply.
                FixedSupportStageDependentData newSFDD = ServiceLocator.CloneService.CloneFixedSupportStageDependentData(row.Data);
                newStageFDDTO.Data.Add(row.Stage, newSFDD);
            }
            // The model change itself is left to the registered action, which receives both the
            // edited support and the rebuilt stage map.
            CommandManager.RegisterActionRequest(new ModifyFixedSupportTOAction(_fixedSupportTO, newStageFDDTO));

            return true;
        }
        #endregion
    }

    public class TBRowsFixedSupport : List<TBRowFixedSupport>
    {
        public TBRowsFixedSupport()
        {

        }
    }

    /// <summary>
    /// One grid row. It holds the stage, its Id and Name copied when the row is built, and that
    /// stage's data; StageNum and StageName are not refreshed if the stage changes later.
    /// </summary>
    public class TBRowFixedSupport
    {
        public TBRowFixedSupport()
        {

        }

        /// <summary>
        /// The stage must not be null, since its Id and Name are read here.
        /// </summary>
        public TBRowFixedSupport(Stage stage, FixedSupportStageDependentData data)
        {
            this.Stage = stage;
            this.StageNum = stage.Id;
            this.StageName = stage.Name;
            this.Data = data;
        }

        public Stage Stage { get; set; }
        public int StageNum { get; set; }
        public string StageName { get; set; }

        public FixedSupportStageDependentData Data { get; set; }
    }
}
