/*
 * Holds the state of a dialog that edits an analysis property's stage-dependent data, and writes
 * the edits back through the command system. The dialog's rows live in StageActivation and the
 * edited transfer object in AnalysisPropertyTO. Ok and Apply both call ApplyModification, which
 * rebuilds the transfer object's per-stage data from the rows and registers a modify action with
 * CommandManager. Ok and Cancel then close the view. The view must be assigned through View before
 * Ok, Cancel or CheckDred run, because each of them dereferences it without a null check. The two
 * row classes at the end pair a Stage with its data.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using System;
using System.Collections.Generic;
using System.Windows;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using CommunityToolkit.Mvvm.Input;
using System.Collections.Frozen;
using ParatiePlusModel.Model;

namespace ParatiePlus.UI.ViewModel

{
    public class TabellaViewModel : ObservableObject
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(TabellaViewModel));

        #region Issue / View Fields
        /// <summary>
        /// Set only through the write-only View property. Cancel resets it to null after closing,
        /// so any later Ok, Cancel or CheckDred on the same instance throws a
        /// NullReferenceException.
        /// </summary>
        private DredPropertyView? _view;
        #endregion

        #region ModelObject
        /// <summary>
        /// The <see cref="AnalysisPropertyTO" /> property's name.
        /// </summary>
        public const string AnalysisPropertyTOPropertyName = "AnalysisPropertyTO";

        /// <summary>
        /// ApplyModification reads this object's Id to find the design section and rewrites its
        /// per-stage data, so it must be non-null before Ok or Apply runs.
        /// </summary>
        private AnalysisPropertyTO _analysisPropertyTO;

        /// <summary>
        /// Gets the analysispropertyto.
        /// </summary>
        /// <returns>The analysispropertyto.</returns>
        public ParatiePlus.TransferObject.AnalysisPropertyTO AnalysisPropertyTO
        {
            get
            {
                return _analysisPropertyTO;
            }

            set
            {
                SetProperty(ref _analysisPropertyTO, value, AnalysisPropertyTOPropertyName);
            }
        }


        /// <summary>
        /// The <see cref="TwoWalls" /> property's name.
        /// </summary>
        public const string TwoWallsPropertyName = "TwoWalls";

        /// <summary>
        /// The three wall flags start false. SetProperty raises PropertyChanged only when the new
        /// value differs from the stored one.
        /// </summary>
        private bool _twoWalls = false;

        /// <summary>
        /// Gets the twowalls.
        /// </summary>
        /// <returns>The twowalls.</returns>
        public bool TwoWalls
        {
            get
            {
                return _twoWalls;
            }

            set
            {
                SetProperty(ref _twoWalls, value, TwoWallsPropertyName);
            }
        }


        /// <summary>
        /// The <see cref="LeftWall" /> property's name.
        /// </summary>
        public const string LeftWallPropertyName = "LeftWall";

        private bool _leftWall = false;

        /// <summary>
        /// Gets the leftwall.
        /// </summary>
        /// <returns>The leftwall.</returns>
        public bool LeftWall
        {
            get
            {
                return _leftWall;
            }

            set
            {
                SetProperty(ref _leftWall, value, LeftWallPropertyName);
            }
        }


        /// <summary>
        /// The <see cref="RightWall" /> property's name.
        /// </summary>
        public const string RightWallPropertyName = "RightWall";

        private bool _rightWall = false;

        /// <summary>
        /// Gets the rightwall.
        /// </summary>
        /// <returns>The rightwall.</returns>
        public bool RightWall
        {
            get
            {
                return _rightWall;
            }

            set
            {
                SetProperty(ref _rightWall, value, RightWallPropertyName);
            }
        }
        #endregion


        #region IsCommittable
        public const string IsCommittablePropertyName = "IsCommittable";

        /// <summary>
        /// Starts true. The only write in this class is in CheckDred, and it also sets true.
        /// </summary>
        private bool _isCommittable = true;

        /// <summary>
        /// Gets the iscommittable.
        /// </summary>
        /// <returns>The iscommittable.</returns>
        public bool IsCommittable
        {
            get
            {
                return _isCommittable;
            }

            set
            {
                SetProperty(ref _isCommittable, value, IsCommittablePropertyName);
            }
        }
        #endregion



        public TabellaViewModel()
        {
            // Init runs before the console trace, so the trace line is written only if Init did
            // not throw.
            Init();
            Console.WriteLine("******************* CONSTR DredPropertyViewModel()");
        }

        private void Init()
        {
            // The null-conditional operator yields null instead of throwing when no stage is
            // current.
            var desSect = ServiceLocator.ApplicationService.CurrentStage?.Parent;
        }


        /// <summary>
        /// The <see cref="StageActivation" /> property's name.
        /// </summary>
        public const string StageActivationPropertyName = "StageActivation";

        /// <summary>
        /// ApplyModification enumerates these rows in a foreach, so a null value there throws.
        /// CheckDred, by contrast, treats null as committable.
        /// </summary>
        private DredTBRowsAnalysisProperty _stageActivation;

        /// <summary>
        /// Gets the stageactivation.
        /// </summary>
        /// <returns>The stageactivation.</returns>
        public DredTBRowsAnalysisProperty StageActivation
        {
            get
            {
                return _stageActivation;
            }

            set
            {
                SetProperty(ref _stageActivation, value, StageActivationPropertyName);
            }
        }

        /// <summary>
        /// Sets the view.
        /// </summary>
        public DredPropertyView View
        {
            // The view assigned here is the one that Ok and Cancel close and whose grid and
            // buttons CheckDred touches.
            set
            {
                _view = value;
            }
        }

        #region OkCommand
        private RelayCommand? _okCommand;

        /// <summary>
        /// Gets the OkCommand.
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                // The command is created on the first read and cached, so every binding that reads
                // the property gets the same instance.
                return _okCommand
                    ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            // Ok is Apply followed by Close: the changes are registered before the window goes
            // away.
            ApplyModification();

            _view!.Close();
        }
        #endregion

        #region ApplyCommand
        private RelayCommand? _applyCommand;

        /// <summary>
        /// Gets the ApplyCommand if exists or instantiate a new
        /// one.
        /// </summary>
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
            logger.Debug("ExecuteApplyCommand");

            // The dialog stays open after Apply, so repeated Apply clicks each register their own
            // modify action.
            ApplyModification();

        }
        #endregion

        #region CancelCommand
        private RelayCommand? _cancelCommand;

        /// <summary>
        /// Gets the CancelCommand if exists or instantiate a new
        /// one.
        /// </summary>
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
            // Cancel never calls ApplyModification, so row edits are not copied into the transfer
            // object's per-stage data.
            _view!.Close();

            _view = null;
        }
        #endregion


        private void ApplyModification()
        {
            // The lookup is by the transfer object's Id. The null-forgiving operator on the next
            // line assumes a matching design section exists, otherwise reading AnalysisProperty
            // throws.
            var desSect = ServiceLocator.MainModelService.GetDesignSectionByAnalysisPropertyId(AnalysisPropertyTO.Id);
            var ap = desSect!.AnalysisProperty;

            // Clearing first makes the per-stage data mirror exactly the current rows. Without it,
            // entries for stages no longer in the rows would survive.
            AnalysisPropertyTO.StageAnalysisPropertyDependentDataTO.Data.Clear();

            foreach (var data in StageActivation)
            {
                // Each row contributes one entry, keyed by its Stage, with its Data as the value.
                AnalysisPropertyTO.StageAnalysisPropertyDependentDataTO.Data.Add(data.Stage, data.Data);
            }

            // The edited transfer object is handed to CommandManager wrapped in a
            // ModifyAnalysisPropertyTOAction.
            CommandManager.RegisterActionRequest(new ModifyAnalysisPropertyTOAction(AnalysisPropertyTO));
        }

        public void CheckDred()
        {
            var cont = _view!.DredGrid;
            for (int i = 0; i < cont.Items.Count; i++)
            {
                cont.ItemContainerGenerator.ContainerFromItem(cont.Items[i]);
            }

            // A missing row set counts as committable.
            if (StageActivation == null)
            {
                IsCommittable = true;
            }

            // OK/Apply Button
            _view.Apply_Btn.GetBindingExpression(UIElement.IsEnabledProperty).UpdateTarget();
            // UpdateTarget makes each button re-read its IsEnabled binding source at once. Both
            // buttons need a binding on IsEnabled, because GetBindingExpression returns null when
            // there is none, and the call on it would then throw.
            _view.Ok_Btn.GetBindingExpression(UIElement.IsEnabledProperty).UpdateTarget();

        }

    }

    /// <summary>
    /// A list of rows that adds no members of its own.
    /// </summary>
    public class TabellaBRowsAnalysisProperty : List<DredTBRowAnalysisProperty>
    {
        public TabellaBRowsAnalysisProperty()
        {
        }
    }


    public class TabellaBRowAnalysisProperty
    {

        public TabellaBRowAnalysisProperty()
        {

        }

        /// <summary>
        /// StageNum and StageName are copied from the stage at construction and are not refreshed
        /// if the stage changes later. Passing a null stage throws here.
        /// </summary>
        public TabellaBRowAnalysisProperty(Stage stage, AnalysisPropertyStageDependentData data)
        {
            Stage = stage;
            StageNum = stage.Id;
            StageName = stage.Name;
            Data = data;
        }

        public Stage Stage { get; set; }
        public int StageNum { get; set; }
        public string StageName { get; set; }
        public AnalysisPropertyStageDependentData Data { get; set; }
        /// <summary>
        /// Neither constructor sets Wall, so it stays null unless it is assigned afterwards.
        /// </summary>
        public Wall Wall { get; set; }


    }
}
