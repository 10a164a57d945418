/*
 * Backs a dialog for editing material data that varies by stage within the design section of the
 * current stage. Init builds a transfer-object list from that section, and the view edits its
 * entries. Ok and Apply turn the entries into a material-to-stage dictionary and register a
 * modification action carrying the section's existing dictionary and the new one. Ok and Cancel
 * then close the view. Init has to run before Ok or Apply, because the rebuild reads the list
 * field that Init sets.
 */
using System.Collections.Generic;

using CommunityToolkit.Mvvm.Input;

using log4net;

using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;

using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.ViewModel
{
    public class MaterialStageDependentDataViewModel : MvvmlightCompatViewModel
    {
        #region Fields

        // Constant for PropertyNames of ObservableObject-Properties
        // Must be exactly the name as the property in the ViewModel
        public const string _stagePropertyName = "Stage";

        private const string _stageMaterialDependentDataTOListPropertyName = "StageMaterialDependentDataTOList";

        private const string _stageMaterialDependentDataTOEntryPropertyName = "StageMaterialDependentDataTOEntry";

        // The Model
        private ParatiePlusModel.Model.ModelObject.Stage _stage;
        private StageMaterialDependentDataTOList _stageMaterialDependentDataTOList;
        private StageMaterialDependentDataTOEntry _stageMaterialDependentDataTOEntry;

        // Commands
        private RelayCommand _okCommand;
        private RelayCommand _applyCommand;
        private RelayCommand _cancelCommand;



        // View
        private MaterialStageDependentDataView _view;

        // Logging
        private static readonly ILog logger = LogManager.GetLogger(typeof(MaterialStageDependentDataViewModel));

        #endregion Fields



        #region Constructor

        public MaterialStageDependentDataViewModel()
        {
            System.Console.WriteLine("******************* CONSTR MaterialStageDependentDataViewModel()");
        }

        ~MaterialStageDependentDataViewModel()
        {
            System.Console.WriteLine("******************* DESTR MaterialStageDependentDataViewModel()");
        }

        #endregion Constructor




        #region Init / Final

        public void Init()
        {
            // The section is taken from the application's current stage at call time, not from
            // this view model's Stage property.
            DesignSection sec = ServiceLocator.ApplicationService.CurrentStage.Parent;
            StageMaterialDependentDataTOList = StageMaterialDependentDataTOList.CreateTO(sec);
        }

        #endregion Init / Final



        #region ViewModel-Properties

        public MaterialStageDependentDataView View
        {
            get { return _view; }
            set { _view = value; }
        }


        public Stage Stage
        {
            get
            {
                return _stage;
            }
            set
            {
                Set(_stagePropertyName, ref _stage, value);
            }
        }

        public StageMaterialDependentDataTOList StageMaterialDependentDataTOList
        {
            get
            {
                return _stageMaterialDependentDataTOList;
            }

            set
            {
                Set(_stageMaterialDependentDataTOListPropertyName, ref _stageMaterialDependentDataTOList, value);
            }
        }

        public StageMaterialDependentDataTOEntry StageMaterialDependentDataTOEntry
        {
            get
            {
                return _stageMaterialDependentDataTOEntry;
            }

            set
            {
                Set(_stageMaterialDependentDataTOEntryPropertyName, ref _stageMaterialDependentDataTOEntry, value);
            }
        }


        #endregion ViewModel-Properties




        #region Commands


        public RelayCommand OkCommand
        {
            // The command is created on first read, and the same instance is returned afterwards.
            get { return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand)); }
        }

        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");

            // Applying before closing registers the edits before the view goes away.
            ApplyModification();
            Close();
        }


        public RelayCommand ApplyCommand
        {
            get { return _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand)); }
        }

        private void ExecuteApplyCommand()
        {
            ApplyModification();
        }


        public RelayCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand)); }
        }

        private void ExecuteCancelCommand()
        {
            // Only closes the view, so changes already registered by an earlier Apply stay in
            // place.
            Close();
        }

        public void Close()
        {
            this.View.Close();
            this.View = null;
        }

        private void ApplyModification()
        {
            // The section is read again from the current stage rather than kept from Init, and its
            // dictionary at this moment is what the action receives as the old state.
            DesignSection ds = ServiceLocator.ApplicationService.CurrentStage.Parent;
            Dictionary<ParatiePlusModel.Model.ModelObject.BaseMaterial, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, ParatiePlusModel.Model.MaterialStageDependentData>> oldDependentData = ds.StageMaterialDependentDataDictionary;
            Dictionary<ParatiePlusModel.Model.ModelObject.BaseMaterial, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, ParatiePlusModel.Model.MaterialStageDependentData>> newDependentData = CreateNewDependentData();

            // Only the action receives the section and both dictionaries, and the section is not
            // modified directly here.
            CommandManager.RegisterActionRequest(new ModifyListMaterialStageDependentDataAction(ds, oldDependentData, newDependentData));
        }

        /// <summary>
        /// Builds a fresh material, then stage, then data map from the edited entries, copying each
        /// kept entry's NewElastic and Description into a new MaterialStageDependentData.
        /// </summary>
        private Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> CreateNewDependentData()
        {
            Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> newOne = new Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>>();

            foreach (StageMaterialDependentDataTOEntry tO in _stageMaterialDependentDataTOList.MaterialDependentDataTOs)
            {
                // Entries lacking a stage or a new elastic value are left out, so they contribute
                // nothing to the new map.
                if ((tO.Stage != null) && (tO.NewElastic != null))
                {
                    // The first entry for a material and stage pair wins. For example, two entries
                    // for material M at stage S1 yield one item from the first entry, and the
                    // second is skipped rather than making Add throw on the duplicate key.
                    if (!(newOne.ContainsKey(tO.Material) && newOne[tO.Material].ContainsKey(tO.Stage)))
                    {
                        // A material's inner dictionary is created only when that material first
                        // yields a kept entry, so materials with no kept entries are absent from
                        // the result.
                        if (!newOne.ContainsKey(tO.Material))
                            newOne.Add(tO.Material, new Dictionary<Stage, MaterialStageDependentData>());
                        newOne[tO.Material].Add(tO.Stage, new MaterialStageDependentData() { Elastic = tO.NewElastic, Description = tO.Description });
                    }
                }
            }

            return newOne;
        }

        #endregion Commands

    }
}
