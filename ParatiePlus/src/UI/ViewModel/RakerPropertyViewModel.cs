/*
 * Backs the raker property dialog: Init copies a raker into an editable RakerTO, takes its wall
 * and the current stage's design section, and builds one row of stage-dependent data per stage.
 * The OK and Apply commands first run CanCommit, which rejects an end point outside the design
 * section's X range or a slave-node link with no wall elements on the slave degrees of freedom.
 * ApplyModification then sends the edit through CommandManager as an action. Waler and section
 * editing open modal dialogs whose callbacks refresh the TO or the view, and Close closes the view
 * and drops the reference to it.
 */
using System;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using log4net;
using Microsoft.Extensions.DependencyInjection;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatieAnalysis.Utils;

namespace ParatiePlus.UI.ViewModel
{
    public class RakerPropertyViewModel : MvvmlightCompatViewModel
    {
        // Properties
        private View.RakerPropertyView _view;
        private static readonly ILog logger = LogManager.GetLogger(typeof(RakerPropertyViewModel));


        public const string WallPropertyName = "Wall";
        private Wall _wall = null;

        public const string DesignSectionPropertyName = "DesignSection";
        private DesignSection _designSection = null;

        /// <summary>
        /// Name raised for RakerTO changes, including the manual raise after the waler is set on
        /// the same instance.
        /// </summary>
        public const string _rakerTOPropertyName = "RakerTO";
        private RakerTO _rakerTO = null;

        public const string StageActivationPropertyName = "StageActivation";
        private TBRowsRaker _stageActivation = null;


        // ----------------------------------------------------------------------------
        // Constructor
        // ----------------------------------------------------------------------------
        public RakerPropertyViewModel()
        {
            Console.WriteLine("******************* CONSTR RakerPropertyViewModel()");
        }

        // ----------------------------------------------------------------------------
        // Destructor
        // ----------------------------------------------------------------------------
        ~RakerPropertyViewModel()
        {
            Console.WriteLine("******************* DESTR RakerPropertyViewModel()");
            RakerTO = null;
        }

        /// <summary>
        /// Rebuilds all edit state from the stored raker; ApplyModification also calls it to
        /// discard edits it rejects.
        /// </summary>
        public void Init(Raker raker)
        {
            RakerTO = RakerTO.CreateTO(raker);
            Wall = raker.Wall;
            // The design section comes from the current stage, not from the raker; with no current
            // stage it is null and no stage rows are built.
            DesignSection = ServiceLocator.ApplicationService.CurrentStage?.Parent;

            // Rows follow the order of DesignSection.StageList, and a stage is skipped when the
            // raker has no data for it, so the table may have fewer rows than the section has
            // stages.
            StageActivation = new TBRowsRaker();
            var rakerStageDependentData = StageRakerDependentDataTO.CreateTO(raker);
            if (DesignSection != null)
            foreach (Stage stage in DesignSection.StageList)
            {
                if (rakerStageDependentData.Data.ContainsKey(stage))
                {
                    var data = new TBRowRaker(stage, rakerStageDependentData.Data[stage]);
                    StageActivation.Add(data);
                }
            }
        }

        // Properties
        public View.RakerPropertyView View
        {
            get
            {
                return _view;
            }
            set
            {
                _view = value;
            }
        }

        public Wall Wall
        {
            get
            {
                return _wall;
            }

            set
            {
                Set<Wall>(WallPropertyName, ref _wall, value);
            }
        }


        public DesignSection DesignSection
        {
            get
            {
                return _designSection;
            }

            set
            {
                Set<DesignSection>(DesignSectionPropertyName, ref _designSection, value);
            }
        }

        public RakerTO RakerTO
        {
            get
            {
                return _rakerTO;
            }

            set
            {
                Set<RakerTO>(_rakerTOPropertyName, ref _rakerTO, value);
            }
        }

        public TBRowsRaker StageActivation
        {
            get
            {
                return _stageActivation;
            }

            set
            {
                Set<TBRowsRaker>(StageActivationPropertyName, ref _stageActivation, value, true);
            }
        }

        private RelayCommand _okCommand;

        /// <summary>
        /// Gets the OkCommand.
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                // Created on first access and reused afterwards, like the other commands below.
                return _okCommand
                    ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        /// <summary>
        /// Commits and closes only when CanCommit passes; on failure the dialog stays open with the
        /// edits intact.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            if (CanCommit(_rakerTO, DesignSection))
            {
                ApplyModification();
                Close();
            }
        }

        private RelayCommand _applyCommand;

        /// <summary>
        /// Gets the ApplyCommand.
        /// </summary>
        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand
                    ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
            }
        }

        /// <summary>
        /// Same check and commit as OK, but the dialog stays open.
        /// </summary>
        private void ExecuteApplyCommand()
        {
            if (CanCommit(_rakerTO, DesignSection))
            {
                ApplyModification();
            }
        }

        private RelayCommand _cancelCommand;

        /// <summary>
        /// Gets the CancelCommand.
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
            Close();
        }


        private RelayCommand _editSectionCommand;

        /// <summary>
        /// Gets the EditSectionCommand.
        /// </summary>
        public RelayCommand EditSectionCommand
        {
            get
            {
                return _editSectionCommand
                    ?? (_editSectionCommand = new RelayCommand(ExecuteEditSectionCommand));
            }
        }

        /// <summary>
        /// Opens the section catalog modally, prefilled with the raker's section when it has one
        /// and with null otherwise; UpdateSections is called back to refresh this view.
        /// </summary>
        private void ExecuteEditSectionCommand()
        {
            logger.Debug("ExecuteEditSectionCommand");
            GeneralSectionTO sectionTO = null;

            if (RakerTO.Section != null)
                sectionTO = GeneralSectionTO.CreateTO(RakerTO.Section);


            WallSectionCatalogView dialog = new WallSectionCatalogView(sectionTO);
            (dialog.DataContext as WallSectionCatalogViewModel).SetCallback(UpdateSections);
            dialog.ShowDialog();
            // Runs after the modal dialog has returned, once the user has closed it.
            dialog.Destroy();
        }

        private RelayCommand _editWalerCommand;

        /// <summary>
        /// Gets the EditWalerCommand.
        /// </summary>
        public RelayCommand EditWalerCommand
        {
            get
            {
                return _editWalerCommand
                    ?? (_editWalerCommand = new RelayCommand(ExecuteEditWalerCommand));
            }
        }
        /// <summary>
        /// Opens the waler dialog modally on a TO built from the edited raker's waler; UpdateWaler
        /// is the callback that pulls the stored waler back into RakerTO.
        /// </summary>
        private void ExecuteEditWalerCommand()
        {
            logger.Debug("ExecuteEditWalerCommand");

            WalerPropertyView walerPropertyView = new WalerPropertyView();

            WalerPropertyViewModel walerPropertyViewModel = ServiceLocator.Provider.GetRequiredService<WalerPropertyViewModel>();

            WalerTO walerTO = WalerTO.CreateTO(RakerTO.Waler, RakerTO);

            walerPropertyViewModel.SetView(walerPropertyView, walerTO);
            walerPropertyViewModel.SetCallback(UpdateWaler);

            walerPropertyView.ShowDialog();
        }

        /// <summary>
        /// Clearing View also stops UpdateSections from reaching the closed view, since it checks
        /// for null.
        /// </summary>
        public void Close()
        {
            View.Close();
            View = null;
        }

        private RelayCommand _addWalerCommand;

        /// <summary>
        /// Gets the AddWalerCommand.
        /// </summary>
        public RelayCommand AddWalerCommand
        {
            get
            {
                return _addWalerCommand
                    ?? (_addWalerCommand = new RelayCommand(ExecuteAddWalerCommand));
            }
        }
        /// <summary>
        /// Adds a waler only when the edited raker has none; otherwise the command does nothing.
        /// </summary>
        private void ExecuteAddWalerCommand()
        {
            logger.Debug("ExecuteAddWalerCommand");

            if (RakerTO.Waler == null)
            {
                Raker raker = ServiceLocator.RakerService.GetRakerById(_rakerTO.Id);
                // The action is built from the stored raker and the current stage, not from the
                // edited TO.
                AddWalerTOAction actionWaler = new AddWalerTOAction(raker.Wall, raker, ServiceLocator.ApplicationService.CurrentStage, 0);

                if (!actionWaler.IsValid())
                {
                    // An invalid action is dropped silently, leaving the TO unchanged.
                    return;
                }
                else
                {
                    CommandManager.RegisterActionRequest(actionWaler);
                    // The raker is read again after the action is registered, so the TO gets the
                    // waler as it is now stored.
                    Raker raker1 =  ServiceLocator.RakerService.GetRakerById(_rakerTO.Id);
                    WalerTO walerTO = WalerTO.CreateTO(raker1.Waler, raker1);
                    _rakerTO.Waler = walerTO;
                    // The same RakerTO instance was changed in place, so the change is raised by
                    // hand to refresh bindings.
                    RaisePropertyChanged(_rakerTOPropertyName);
                }
            }
        }

        /// <summary>
        /// Commits the edit: when the end point is inside the section's X range, it rebuilds the
        /// stored stage data from the table rows and registers a ModifyRakerTOAction; otherwise it
        /// warns and reloads the dialog from the stored raker.
        /// </summary>
        private void ApplyModification()
        {
            Raker raker = ServiceLocator.RakerService.GetRakerById(_rakerTO.Id);

            if (!IsRakerEndPointOutOfDesignSectionExtension(_rakerTO, _designSection))
            {
                StageRakerDependentDataTO stageRakerDependentData = StageRakerDependentDataTO.CreateTO(raker);
                // Cleared before refilling, so only stages present in StageActivation are sent
                // with the action.
                stageRakerDependentData.Data.Clear();
                foreach (var item in _stageActivation)
                {
                    // Each row's data is cloned, so the action gets copies rather than the objects
                    // the grid rows still hold.
                    RakerStageDependentData rakerClone = ServiceLocator.CloneService.CloneRakerStageDependentData(item.Data);
                    stageRakerDependentData.Data.Add(item.Stage, rakerClone);
                }
                CommandManager.RegisterActionRequest(new ModifyRakerTOAction(_rakerTO, stageRakerDependentData));
            }
            else
            {
                MessageBox.Show(GlobalRes.MessageBox_StructuralElementOutOfDesignSection,
                                                   GlobalRes.MessageBox_Warning, MessageBoxButton.OK);

                // Reloading from the stored raker discards the rejected edits.
                Init(raker);
            }
        }

        /// <summary>
        /// Callback from the section catalog; does nothing once Close has cleared the view.
        /// </summary>
        private void UpdateSections()
        {
            if (_view != null)
                _view.UpdateSections();
        }

        /// <summary>
        /// Callback from the waler dialog: copies only the stored waler into the current TO and
        /// keeps the user's other unsaved edits.
        /// </summary>
        private void UpdateWaler()
        {
            int id = _rakerTO.Id;
            RakerTO backup = RakerTO;
            // Going through null and back makes both assignments a change, so bindings refresh
            // even though the same instance is restored.
            RakerTO = null;
            var raker = ServiceLocator.RakerService.GetRakerById(id);
            RakerTO printableRakerTO = RakerTO.CreateTO(raker);
            backup.Waler = printableRakerTO.Waler;
            RakerTO = backup;
        }


        // ----------------------------------------------------------------------------
        // GetEndPoint
        // ----------------------------------------------------------------------------
        public static PointXZ GetEndPoint(Raker raker)
        {
            // Projects back from (X, Z) by the length along the angle, which is first converted to
            // radians from the current unit system; for example, length 5 and angle 0 give (X - 5,
            // Z).
            double L = raker.Length.Value.Value;
            double ang = UomSystem.ConvertAngleToRadian(raker.Angle, ParatiePlusModel.Model.Environment.CurrentUomSystem);

            double x = raker.X.Value.Value - L * Math.Cos(ang);
            double z = raker.Z.Value.Value - L * Math.Sin(ang);

            return new PointXZ(x, z);
        }


        // ----------------------------------------------------------------------------
        // CanCommit
        // ----------------------------------------------------------------------------
        public static bool CanCommit(Raker raker, DesignSection designSection)
        {
            // Both checks run; the extension check shows no message here, while a slave-node
            // failure shows its own warning.
            bool ok = !IsRakerEndPointOutOfDesignSectionExtension(raker, designSection);

            // Rejected when the raker is tied to a slave node and the wall has no elements on
            // slave degrees of freedom at the raker's Z in this design section.
            if (raker.IsConnectedToSlaveNode && SlaveUtils.NoOfWallElementsOnSlaveDofs(raker.Wall, designSection, raker.Z) <= 0)
            {
                MessageBox.Show(GlobalRes.Warning_Cannot_Assign_to_slave_dof,
                    "Raker element",
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                ok = false;
            }

            if (ok)
            {
                return true;
            }   
            
            return false;
        }


        // ----------------------------------------------------------------------------
        // IsRakerEndPointOutOfDesignSectionExtension
        // ----------------------------------------------------------------------------
        public static bool IsRakerEndPointOutOfDesignSectionExtension(Raker raker, DesignSection designSection)
        {
            // Compares only the end point's X with the section bounds, and the bounds themselves
            // count as inside: with XMin 0 and XMax 20, an end X of 20 passes and 20.1 fails. Z is
            // not checked.
            Boolean value = false;
            PointXZ endPoint = GetEndPoint(raker);
            if (endPoint.X.Value.Value < designSection.XMin.Value.Value || endPoint.X.Value.Value > designSection.XMax.Value.Value)
                value = true;

            return value;
        }
    }
}
