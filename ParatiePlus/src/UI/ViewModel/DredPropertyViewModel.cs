using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.ViewModel
{
    public class DredTBRowsAnalysisProperty : List<DredTBRowAnalysisProperty>
    {
        public DredTBRowsAnalysisProperty()
        {

        }
    }

    public class DredTBRowAnalysisProperty
    {
        public DredTBRowAnalysisProperty()
        {
        }
        public DredTBRowAnalysisProperty(ParatiePlusModel.Model.ModelObject.Stage stage, ParatiePlusModel.Model.AnalysisPropertyStageDependentData data)
        {
            Stage = stage;
            StageNum = stage.Id;
            StageName = stage.Name;
            Data = data;
        }
        public ParatiePlusModel.Model.ModelObject.Stage Stage { get; set; }
        public int StageNum { get; set; }
        public string StageName { get; set; }
        public ParatiePlusModel.Model.AnalysisPropertyStageDependentData Data { get; set; }
        public ParatiePlusModel.Model.ModelObject.Wall Wall { get; set; }
    }
}

namespace ParatiePlus.UI.ViewModel
{
    using CommunityToolkit.Mvvm.Input;

    public class DredPropertyViewModel : MvvmlightCompatViewModel
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private DredPropertyView _view;

        #region Constructor
        public DredPropertyViewModel()
        {
            Init();
            Console.WriteLine("******************* CONSTR DredPropertyViewModel()");
        }
        ~DredPropertyViewModel() { Console.WriteLine("******************* DESTR DredPropertyViewModel()"); }

        void Init()
        {
            // The design is taken from the current stage's parent, so with no current stage
            // nothing is initialised and StageActivation stays null.
            var design = ServiceLocator.ApplicationService.CurrentStage?.Parent;
            if (design != null)
            {
                logger.Debug($"initializing for properties: {design}");
                // A design without analysis settings gets a fresh AnalysisProperty with a new
                // Guid, so the dialog always has an object to edit; it is set on the design, where
                // ApplyModification looks it up by that Guid.
                var prop = design.AnalysisProperty ??=
                    new ParatiePlusModel.Model.ModelObject.AnalysisProperty(ParatiePlusModel.Model.GuidGenerator.GenerateNewGuid());

                // Editing works on a transfer object built from the settings, so the settings are
                // untouched until ApplyModification registers a command.
                this.AnalysisPropertyTO = AnalysisPropertyTO.CreateTO(prop);

                StageActivation = new DredTBRowsAnalysisProperty();

                // Per-stage data comes from a transfer object indexed by stage; a stage without an
                // entry, as in a fresh AnalysisProperty, gets a row with default data.
                var sapddata = StageAnalysisPropertyDependentDataTO.CreateTO(prop);

                foreach (var stage in design.StageList)
                {
                    var row = new DredTBRowAnalysisProperty(stage, sapddata.Data.TryGetValue(stage, out var data) ? data : new ParatiePlusModel.Model.AnalysisPropertyStageDependentData());

                    // A side is only marked available when its wall exists and is enabled, so the
                    // grid enables just the columns for active walls. Flags are only set to true
                    // here, never cleared.
                    if (stage.Parent.WallLeft != null && 
                        stage.Parent.WallLeft.IsEnabled)
                    {
                        row.Data.DredLeft.Available = true;
                    }
                    if (stage.Parent.WallRight != null && 
                        stage.Parent.WallRight.IsEnabled)
                    {
                        row.Data.DredRight.Available = true;
                    }
                    StageActivation.Add(row);
                }

                // Exactly one of LeftWall, RightWall and TwoWalls ends up true when at least one
                // wall is enabled. For example, left enabled and right disabled gives LeftWall
                // only. With no enabled wall all three stay false.
                if (design.WallLeft != null && design.WallLeft.IsEnabled)
                {
                    if (design.WallRight == null || !design.WallRight.IsEnabled)
                    {
                        LeftWall = true;
                    }
                }
                if (design.WallRight != null && design.WallRight.IsEnabled)
                {
                    if (design.WallLeft == null || !design.WallLeft.IsEnabled)
                    {
                        RightWall = true;
                    }
                }
                if (design.WallLeft != null && design.WallLeft.IsEnabled &&
                    design.WallRight != null && design.WallRight.IsEnabled)
                {
                    TwoWalls = true;
                }
            }
        }
        #endregion

        #region DredPropertyView
        /// <summary>
        /// Write-only: the view hands itself in so the commands can close it and CheckDred can
        /// reach its grid and buttons. Commands need it set before they run.
        /// </summary>
        public DredPropertyView View
        {
            set
            {
                _view = value;
            }
        }
        #endregion

        #region AnalysisPropertyTO

        /// <summary>
        /// The <see cref="AnalysisPropertyTO" /> property's name.
        /// </summary>
        public const string AnalysisPropertyTOPropertyName = "AnalysisPropertyTO";

        private AnalysisPropertyTO _analysisPropertyTO;
        public AnalysisPropertyTO AnalysisPropertyTO
        {
            get
            {
                return _analysisPropertyTO;
            }
            set
            {
                Set<AnalysisPropertyTO>(AnalysisPropertyTOPropertyName, ref _analysisPropertyTO, value, false);
            }
        }
        #endregion

        #region TwoWalls

        /// <summary>
        /// The <see cref="TwoWalls" /> property's name.
        /// </summary>
        public const string TwoWallsPropertyName = "TwoWalls";

        private bool _twoWalls = false;
        /// <summary>
        /// Sets and gets the TwoWalls property.
        /// Changes to that property's value raise the property changed event.
        /// </summary>
        public bool TwoWalls
        {
            get
            {
                return _twoWalls;
            }
            set
            {
                Set<bool>(TwoWallsPropertyName, ref _twoWalls, value, false);
            }
        }
        #endregion

        #region LeftWall

        /// <summary>
        /// The <see cref="LeftWall" /> property's name.
        /// </summary>
        public const string LeftWallPropertyName = "LeftWall";

        private bool _leftWall = false;
        /// <summary>
        /// Sets and gets the LeftWall property.
        /// Changes to that property's value raise the property changed event.
        /// </summary>
        public bool LeftWall
        {
            get
            {
                return _leftWall;
            }
            set
            {
                Set<bool>(LeftWallPropertyName, ref _leftWall, value, false);
            }
        }
        #endregion
        #region RightWall

        /// <summary>
        /// The <see cref="RightWall" /> property's name.
        /// </summary>
        public const string RightWallPropertyName = "RightWall";

        private bool _rightWall = false;
        /// <summary>
        /// Sets and gets the RightWall property.
        /// Changes to that property's value raise the property changed event.
        /// </summary>
        public bool RightWall
        {
            get
            {
                return _rightWall;
            }
            set
            {
                Set<bool>(RightWallPropertyName, ref _rightWall, value, false);
            }
        }
        #endregion

        #region IsCommittable

        /// <summary>
        /// The <see cref="IsCommittable" /> property's name.
        /// </summary>
        public const string IsCommittablePropertyName = "IsCommittable";

        private bool _isCommittable = true;
        /// <summary>
        /// Sets and gets the IsCommittable property.
        /// Changes to that property's value raise the property changed event.
        /// </summary>
        public bool IsCommittable
        {
            get
            {
                return _isCommittable;
            }
            set
            {
                Set<bool>(IsCommittablePropertyName, ref _isCommittable, value, false);
            }
        }
        #endregion

        #region StageActivation

        /// <summary>
        /// The <see cref="StageActivation" /> property's name.
        /// </summary>
        public const string StageActivationPropertyName = "StageActivation";

        private DredTBRowsAnalysisProperty _stageActivation;
        /// <summary>
        /// Sets and gets the StageActivation property.
        /// Changes to that property's value raise the property changed event.
        /// </summary>
        public DredTBRowsAnalysisProperty StageActivation
        {
            get
            {
                return _stageActivation;
            }
            set
            {
                // Unlike the other properties, this setter passes true as the last Set argument.
                Set<DredTBRowsAnalysisProperty>(StageActivationPropertyName, ref _stageActivation, value, true);
            }
        }
        #endregion

        #region OkCommand
        private RelayCommand _okCommand;
        /// <summary>
        /// Gets ok command.
        /// </summary>
        public RelayCommand OkCommand => _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
        /// <summary>
        /// Applies the changes and then closes the dialog. The apply comes first because closing
        /// could release the view.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            ApplyModification();
            _view.Close();
        }
        #endregion
        #region ApplyCommand
        private RelayCommand _applyCommand;
        /// <summary>
        /// Gets apply command.
        /// </summary>
        public RelayCommand ApplyCommand => _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
        /// <summary>
        /// Applies the changes but keeps the dialog open, so the user can keep editing and apply
        /// again.
        /// </summary>
        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");
            ApplyModification();
        }
        #endregion
        #region CancelCommand
        private RelayCommand _cancelCommand;
        /// <summary>
        /// Gets cancel command.
        /// </summary>
        public RelayCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
        /// <summary>
        /// Closes without applying and drops the view reference, so no later command or CheckDred
        /// call can use this view.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            _view.Close();
            _view = null;
        }
        #endregion

        /// <summary>
        /// Rebuilds the transfer object's per-stage data from the grid rows and submits it as an
        /// undoable command. It throws if no design section matches the transfer object's Id.
        /// </summary>
        private void ApplyModification()
        {
            var prop = ServiceLocator.MainModelService.GetDesignSectionByAnalysisPropertyId(this.AnalysisPropertyTO.Id).AnalysisProperty;

            // The per-stage data is cleared first so that adding one entry per stage cannot hit a
            // duplicate key. Stages no longer in the grid are dropped.
            AnalysisPropertyTO.StageAnalysisPropertyDependentDataTO.Data.Clear();

            foreach (var item in _stageActivation)
            {
                // Each row's data is cloned before it is stored, so later edits in the grid do not
                // change what the registered command holds.
                var data = ServiceLocator.CloneService.CloneAnalysisPropertyDependentData(item.Data);
                this.AnalysisPropertyTO.StageAnalysisPropertyDependentDataTO.Data.Add(item.Stage, data);
            }
            // The change goes through the command manager rather than into the model directly,
            // which keeps it undoable.
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ParatiePlus.Command.ModifyAnalysisPropertyTOAction(AnalysisPropertyTO));
        }

        /// <summary>
        /// Re-evaluates whether the dialog can commit and refreshes the Apply and OK buttons'
        /// IsEnabled bindings. Both buttons must have a binding on IsEnabled or this throws.
        /// </summary>
        public void CheckDred()
        {
            for (int i = 0; i < _view.DredGrid.Items.Count; i++)
            {
                // ContainerFromItem returns null for rows the grid has not yet generated, for
                // example rows scrolled out of view.
                var row = (DataGridRow)_view.DredGrid.ItemContainerGenerator.ContainerFromItem(_view.DredGrid.Items[i]);
            }
                if (StageActivation == null)
            {
                IsCommittable = true;
            }
            // UpdateTarget forces the buttons to re-read IsCommittable even when no change
            // notification reached them.
            var bindingExpr = _view.Apply_Btn.GetBindingExpression(Button.IsEnabledProperty);
            bindingExpr.UpdateTarget();
            var bindingExprOk = _view.Ok_Btn.GetBindingExpression(Button.IsEnabledProperty);
            bindingExprOk.UpdateTarget();
        }
    }
}
