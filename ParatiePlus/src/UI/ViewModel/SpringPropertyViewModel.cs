/*
 * Backs the spring property dialog. Init copies a Spring into an editable SpringTO, stores its
 * wall and the design section of the current stage, and builds one row for each stage of that
 * section that holds stage data for the spring. The dialog binds to these properties and to the
 * enum lists. The estimate commands derive base stiffness and limit force from the base geometry
 * and soil values, writing the results into SpringTO. OK and Apply both run CanCommit, then commit
 * SpringTO with cloned stage rows through one action and close the view. The waler commands change
 * only the waler part of SpringTO, so the user's other unsaved edits are kept.
 */
using log4net;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatieAnalysis.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;

namespace ParatiePlus.UI.ViewModel
{
    public class SpringPropertyViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Close dereferences this before clearing it, so View has to be assigned before OK, Apply
        /// or Cancel runs.
        /// </summary>
        private SpringPropertyView _view;

        private static readonly ILog logger = LogManager.GetLogger(typeof(SpringPropertyViewModel));

        /// <summary>
        /// The <see cref="Wall" /> property's name.
        /// </summary>
        public const string WallPropertyName = "Wall";


        private Wall _wall;

        /// <summary>
        /// The <see cref="DesignSection" /> property's name.
        /// </summary>
        public const string DesignSectionPropertyName = "DesignSection";

        private DesignSection _designSection;


        /// <summary>
        /// The <see cref="SpringTO" /> property's name.
        /// </summary>
        public const string _springTOPropertyName = "SpringTO";

        private SpringTO _springTO;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpringPropertyViewModel" /> class.
        /// </summary>
        public SpringPropertyViewModel()
        {
            Console.WriteLine("******************* CONSTR SpringPropertyViewModel()");
        }

        ~SpringPropertyViewModel()
        {
            Console.WriteLine("******************* DESTR SpringPropertyViewModel()");
            // Goes through the setter, so the change-notification path also runs during
            // finalization.
            SpringTO = null;
        }

        /// <summary>
        /// Call this before showing the dialog. Each call replaces StageActivation with a fresh
        /// list whose rows follow the order of DesignSection.StageList. Stages that have no entry
        /// for this spring get no row, so ApplyModification will drop them.
        /// </summary>
        public void Init(Spring spring)
        {
            SpringTO = SpringTO.CreateTO(spring);
            Wall = spring.Wall;
            // DesignSection is null when there is no current stage, and then no rows are built.
            DesignSection = ServiceLocator.ApplicationService.CurrentStage == null ? null : ServiceLocator.ApplicationService.CurrentStage.Parent;
            StageActivation = new TBRowsSpring();
            StageSpringDependentDataTO data = StageSpringDependentDataTO.CreateTO(spring);
            if (DesignSection != null)
            foreach (Stage item in DesignSection.StageList)
            {
                if (data.Data.ContainsKey(item))
                {
                    // The row keeps the object taken from data.Data as it is, and edits in the
                    // grid change that object. ApplyModification clones it when committing.
                    TBRowSpring row = new TBRowSpring(item, data.Data[item]);
                    StageActivation.Add(row);
                }
            }
        }

        public SpringPropertyView View
        {
            get => _view;
            set => _view = value;
        }

        /// <summary>
        /// Sets and gets the Wall property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public Wall Wall
        {
            get
            {
                return _wall;
            }

            set
            {
                Set(WallPropertyName, ref _wall, value);
            }
        }


        /// <summary>
        /// Sets and gets the DesignSection property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public DesignSection DesignSection
        {
            get
            {
                return _designSection;
            }

            set
            {
                Set(DesignSectionPropertyName, ref _designSection, value);
            }
        }


        public List<SpringTypeEnum> SpringTypeList
        {
            get
            {
                // Built anew on every get, with one entry per enum member, in the order
                // Enum.GetValues returns them (by underlying value).
                return Enum.GetValues(typeof(SpringTypeEnum))
                    .Cast<SpringTypeEnum>().ToList();
            }
        }

        public List<SpringBaseShapeEnum> BaseTypeList
        {
            get
            {
                return Enum.GetValues(typeof(SpringBaseShapeEnum))
                    .Cast<SpringBaseShapeEnum>().ToList();
            }
        }

        public List<SimplePlasticBehaviourEnum> BaseBehaviourList
        {
            get
            {
                return Enum.GetValues(typeof(SimplePlasticBehaviourEnum))
                    .Cast<SimplePlasticBehaviourEnum>().ToList();
            }
        }
        /// <summary>
        /// Sets and gets the SpringTO property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public SpringTO SpringTO
        {
            get
            {
                return _springTO;
            }

            set
            {
                Set(_springTOPropertyName, ref _springTO, value);
            }
        }

        /// <summary>
        /// The <see cref="StageActivation" /> property's name.
        /// </summary>
        public const string StageActivationPropertyName = "StageActivation";

        private TBRowsSpring _stageActivation;

        /// <summary>
        /// Sets and gets the StageActivation property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public TBRowsSpring StageActivation
        {
            get
            {
                return _stageActivation;
            }

            set
            {
                // Unlike the other setters, this one passes true as a fourth argument to Set.
                Set(StageActivationPropertyName, ref _stageActivation, value, true);
            }
        }

        /// <summary>
        /// Scratch results of getareaandradius. Both estimate commands call it first and read these
        /// straight after, so the two values always match the SpringTO state at that moment.
        /// </summary>
        private double _area;
        private double _radius;

        /// <summary>
        /// A rectangular base gives area W·L and the radius of a circle with the same area: 2 by 2
        /// gives area 4 and radius about 1.128. A circular base gives radius D/2 and area πr²: D 2
        /// gives radius 1 and area about 3.1416. Any other shape leaves both values at 0.
        /// </summary>
        private void getareaandradius()
        {
            double row = 0;
            double rad = 0;

            // 0 - rectangular base, 1 - circular base
            if (_springTO.BaseShape == SpringBaseShapeEnum.RECTANGULAR)
            {
                row = (_springTO.BaseWidth.Value.Value) * (_springTO.BaseLength.Value.Value);
                rad = Math.Sqrt(row / Math.PI);
            }
            else if (_springTO.BaseShape == SpringBaseShapeEnum.CIRCULAR)
            {
                rad = (_springTO.BaseDia.Value.Value) / 2;
                row = rad * rad * Math.PI;

            }
            _area = row;
            _radius = rad;
        }
        private RelayCommand _estimateVerticalDataKiCommand;

        /// <summary>
        /// Gets the EstimateVerticalDataKiCommand.
        /// </summary>
        public RelayCommand EstimateVerticalDataKiCommand => _estimateVerticalDataKiCommand
            ?? (_estimateVerticalDataKiCommand = new RelayCommand(ExecuteEstimateVerticalDataKiCommand));

        /// <summary>
        /// EstimateVerticalDataKi command implementation.
        /// </summary>
        private void ExecuteEstimateVerticalDataKiCommand()
        {
            getareaandradius();

            var areaActualBase = _area;
            var rad = _radius;

            // Stays 0 when the behaviour is neither BILINEAR nor HYPERBOLIC, and BasePlimit then
            // becomes 0.
            var qcritical = 0.0;

            // foundation spring circle vertical stiffness
            var kinit = (4.0 * _springTO.BaseGinit.Value.Value * rad) / (1.0 - _springTO.BasePoissonRatio.Value.Value);
            // Worked example of the formula above: G 10000, radius 1 and Poisson ratio 0.5 give
            // 4·10000·1/0.5 = 80000. BaseKinit is overwritten for every behaviour, and the value
            // is rounded to a whole number first.
            _springTO.BaseKinit = new PhysicalTranslationalStiffness(Math.Round(kinit));

            // calculation qbarcritical
            if (_springTO.SpringBehaviour == SimplePlasticBehaviourEnum.BILINEAR)
                qcritical = _springTO.BaseQcritical.Value.Value;
            else if (_springTO.SpringBehaviour == SimplePlasticBehaviourEnum.HYPERBOLIC)
            {
                var qdesign = _springTO.BaseQcritical.Value.Value;
                qcritical = 0.0;
                if (areaActualBase > 0)
                {
                    // With HYPERBOLIC the entered value is treated as a design
                    // pressure and raised to the critical pressure that reaches the limit at
                    // BaseYcritical. For example, qdesign 100, area 4 and Ycritical 0.01 make the
                    // subtracted term 40000, so kinit 200000 gives 100 * 200000 / 160000 = 125.
                    // When kinit equals that term the divisor is zero, and below it the result
                    // turns negative.
                    qcritical = (qdesign * kinit) / (kinit - qdesign * areaActualBase / _springTO.BaseYcritical);
                }
            }
            // BasePlimit is always rewritten. With a BILINEAR spring, BaseQcritical is used as it
            // is; with HYPERBOLIC it is the raised value above (0 when the base has no area).
            _springTO.BasePlimit = new PhysicalForce(Math.Round(qcritical * areaActualBase));
            // The TO was changed in place, so the setter would see the same reference and raise
            // nothing. Raising the SpringTO name by hand makes the bindings reread it.
            RaisePropertyChanged(_springTOPropertyName);
        }

        private RelayCommand _estimateVerticalDataQu_ultCommand;

        /// <summary>
        /// Gets the EstimateVerticalDataQu_ultCommand.
        /// </summary>
        public RelayCommand EstimateVerticalDataQu_ultCommand => _estimateVerticalDataQu_ultCommand
            ?? (_estimateVerticalDataQu_ultCommand = new RelayCommand(ExecuteEstimateVerticalDataQu_ultCommand));

        /// <summary>
        /// EstimateVerticalDataQu_ult command implementation.
        /// </summary>
        private void ExecuteEstimateVerticalDataQu_ultCommand()
        {
            // Only a HYPERBOLIC spring whose base area is positive is changed. Every other case
            // leaves SpringTO untouched and raises no notification.
            getareaandradius();

            var areaActualBase = _area;
            var rad = _radius;
            // calculation qbarcritical
            if (_springTO.SpringBehaviour == SimplePlasticBehaviourEnum.BILINEAR) { }
            else if (_springTO.SpringBehaviour == SimplePlasticBehaviourEnum.HYPERBOLIC)
            {
                if (areaActualBase > 0)
                {
                    var qdesign = _springTO.BaseQcritical.Value.Value;
                    var qult = _springTO.BaseQultimate.Value.Value;
                    // Secant value per unit area from design pressure, ultimate pressure and
                    // critical settlement. For example, qdesign 100, qult 200 and Ycritical 0.01
                    // give 100·200/100/0.01 = 20000. An area of 4 then sets Kinit to 80000 and
                    // Plimit to 800. When qult equals qdesign the divisor is zero.
                    var cost = qdesign * qult / (qult - qdesign) / _springTO.BaseYcritical.Value.Value;
                    _springTO.BaseKinit = new PhysicalTranslationalStiffness(Math.Round(cost * areaActualBase));
                    // Unlike BaseKinit and the other command's Plimit, this force is stored
                    // without rounding.
                    _springTO.BasePlimit = new PhysicalForce(qult * areaActualBase);
                    RaisePropertyChanged(_springTOPropertyName);
                }
            }
        }

        private RelayCommand _okCommand;

        /// <summary>
        /// Gets the OkCommand.
        /// </summary>
        public RelayCommand OkCommand => _okCommand
            ?? (_okCommand = new RelayCommand(ExecuteOkCommand));

        /// <summary>
        /// Ok command implementation.
        /// </summary>
        private void ExecuteOkCommand()
        {
            // The dialog closes only when every check passes. Otherwise the warnings have already
            // been shown, and the edits remain in SpringTO.
            logger.Debug("ExecuteOkCommand");

            // controlli
            if (CanCommit(_springTO, DesignSection))
            {
                ApplyModification();
                Close();
            }
            // else not close
        }

        private RelayCommand _caricaDatiVincolo;

        /// <summary>
        /// Gets the CaricaDatiVincolo command.
        /// </summary>
        public RelayCommand CaricaDatiVincolo => _caricaDatiVincolo
            ?? (_caricaDatiVincolo = new RelayCommand(ExecuteCaricaDatiVincolo));

        /// <summary>
        /// CaricaDatiVincolo command implementation.
        /// </summary>
        private void ExecuteCaricaDatiVincolo()
        {
            // Opens this window modelessly, without assigning any view model or data here, so the
            // spring dialog stays usable while it is open.
            DisegnaDatiVincoloView view = new DisegnaDatiVincoloView();
            view.Show();

        }

        private RelayCommand _applyCommand;

        /// <summary>
        /// Gets the ApplyCommand.
        /// </summary>
        public RelayCommand ApplyCommand => _applyCommand
            ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));

        /// <summary>
        /// Apply command implementation.
        /// </summary>
        private void ExecuteApplyCommand()
        {
            // controlli
            if (CanCommit(_springTO, DesignSection))
            {
                // Runs the same steps as OkCommand, including closing the dialog, but writes no
                // debug log.
                ApplyModification();
                Close();
            }
            // else not close
        }

        /// <summary>
        /// The callers pass the edited SpringTO, so the checks read the values not yet committed.
        /// Every check runs, so both warnings can appear in one call. An axisymmetric section needs
        /// X greater than 0. A spring on a slave node needs at least one wall element on the slave
        /// dofs at its Z.
        /// </summary>
        public static bool CanCommit(Spring spring, DesignSection designSection)
        {
            bool result = true;

            if (designSection.Axisymm)
            {
                if (spring.X.Value.Value <= 0)
                {
                    MessageBox.Show(ModelCheckerRes.AxisymmCoordNotPos, "Spring element", MessageBoxButton.OK,
                                    MessageBoxImage.Warning);
                    result = false;
                }
            }

            if (spring.IsConnectedToSlaveNode)
            {
                if (SlaveUtils.NoOfWallElementsOnSlaveDofs(spring.Wall, designSection, spring.Z) <= 0)
                {
                    MessageBox.Show(GlobalRes.Warning_Cannot_Assign_to_slave_dof, "Spring element", MessageBoxButton.OK,
                                    MessageBoxImage.Warning);
                    result = false;
                }
            }




            // Equivalent to returning result.
            if (result)
                return true;
            return false;
        }

        private RelayCommand _cancelCommand;

        /// <summary>
        /// Gets the CancelCommand.
        /// </summary>
        public RelayCommand CancelCommand => _cancelCommand
            ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));

        /// <summary>
        /// Cancel command implementation.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            // Closes without registering any action, so nothing typed in the dialog reaches the
            // model.
            Close();
        }

        private RelayCommand _editWalerCommand;

        /// <summary>
        /// Gets the EditWalerCommand.
        /// </summary>
        public RelayCommand EditWalerCommand => _editWalerCommand
            ?? (_editWalerCommand = new RelayCommand(ExecuteEditWalerCommand));

        /// <summary>
        /// EditWaler command implementation.
        /// </summary>
        private void ExecuteEditWalerCommand()
        {
            logger.Debug("ExecuteEditWalerCommand");

            WalerPropertyView dialog = new WalerPropertyView();
            // The waler view model comes from the dependency injection container. UpdateWaler is
            // registered as its callback, so the waler shown here is refreshed from the model
            // after the waler dialog acts.
            WalerPropertyViewModel vm = ServiceLocator.Provider.GetRequiredService<WalerPropertyViewModel>();
            WalerTO to = WalerTO.CreateTO(SpringTO.Waler, SpringTO);
            vm.SetView(dialog, to);
            vm.SetCallback(UpdateWaler);
            // Modal, so this method returns only after the waler dialog has closed.
            dialog.ShowDialog();
        }

        private RelayCommand _addWalerCommand;

        /// <summary>
        /// Gets the AddWalerCommand.
        /// </summary>
        public RelayCommand AddWalerCommand => _addWalerCommand
            ?? (_addWalerCommand = new RelayCommand(ExecuteAddWalerCommand));

        /// <summary>
        /// AddWaler command implementation.
        /// </summary>
        private void ExecuteAddWalerCommand()
        {
            logger.Debug("ExecuteAddWalerCommand");
            // Does nothing when a waler already exists; editing it goes through EditWalerCommand
            // instead.
            if (SpringTO.Waler == null)
            {
                Spring modelObj = ServiceLocator.SpringService.GetSpringById(_springTO.Id);
                // The waler is added to the spring stored in the service, not to the TO, and the
                // action uses the current stage. When the action is not valid, the method returns
                // silently.
                AddWalerTOAction action = new AddWalerTOAction(modelObj.Wall, modelObj, ServiceLocator.ApplicationService.CurrentStage, 0);
                if (!action.IsValid())
                {
                    return;
                }
                CommandManager.RegisterActionRequest(action);
                // Read again after the action has been registered, so that the new waler is
                // present. Only the Waler field of the TO is replaced, and the other pending edits
                // stay.
                Spring modelSpring = ServiceLocator.SpringService.GetSpringById(_springTO.Id);
                WalerTO to = WalerTO.CreateTO(modelSpring.Waler, modelSpring);
                _springTO.Waler = to;
                RaisePropertyChanged(_springTOPropertyName);
            }
        }


        public void Close()
        {
            // Clearing View afterwards means that a second Close finds no view to close.
            this.View.Close();
            this.View = null;

        }

        private void ApplyModification()
        {
            // Begins from the spring as stored, then replaces all of its stage entries with clones
            // taken from the rows, in row order. A stage without a row ends up with no data. The
            // edits in the rows are not shared with the committed data.
            StageSpringDependentDataTO data = StageSpringDependentDataTO.CreateTO(ServiceLocator.SpringService.GetSpringById(_springTO.Id));
            data.Data.Clear();

            foreach (var item in _stageActivation)
            {
                SpringStageDependentData d = ServiceLocator.CloneService.CloneSpringStageDependentData(item.Data);
                data.Data.Add(item.Stage, d);
            }
            // Committing happens only through this action. Until it is registered, the model
            // spring keeps its old values.
            CommandManager.RegisterActionRequest(new ModifySpringTOAction(_springTO, data));
        }

        private void UpdateWaler()
        {
            int id = _springTO.Id;
            // clone is the same object, not a copy. Setting SpringTO to null and then back makes
            // Set see two changes, which forces the bindings to refresh while the user's other
            // edits are kept.
            SpringTO clone = SpringTO;
            SpringTO = null;
            SpringTO updatedSpring = SpringTO.CreateTO(ServiceLocator.SpringService.GetSpringById(id));
            // Only the waler is taken from the freshly read model spring.
            clone.Waler = updatedSpring.Waler;
            SpringTO = clone;
        }

        public void setverticalspring()
        {
            // Does nothing when SpringTO is null or the spring type is not VERTICAL. A vertical
            // spring is forced to an angle of 90.
            if (_springTO != null && _springTO.SpringType == SpringTypeEnum.VERTICAL)
            {
                _springTO.Angle = new PhysicalAngle(90);
                RaisePropertyChanged(_springTOPropertyName);
            }
        }

    }

    /// <summary>
    /// Collection bound as the stage activation grid, filled by Init and read by ApplyModification.
    /// </summary>
    public class TBRowsSpring : List<TBRowSpring>
    {
        public TBRowsSpring()
        {
        }
    }

    public class TBRowSpring
    {
        public TBRowSpring()
        {

        }

        /// <summary>
        /// StageNum and StageName are copied from the stage once, so later changes to the stage do
        /// not show up in the row.
        /// </summary>
        public TBRowSpring(Stage stage, SpringStageDependentData data)
        {
            Stage = stage;
            StageNum = stage.Id;
            StageName = stage.Name;
            Data = data;
        }

        public Stage Stage
        {
            set; get;
        }
        public int StageNum
        {
            set; get;
        }

        public string StageName
        {
            set; get;
        }

        public SpringStageDependentData Data
        {
            set; get;
        }

    }
}
