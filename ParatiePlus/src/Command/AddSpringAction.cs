/*
 * Builds one spring for a wall when the action is constructed, and ExecuteCore adds it to the
 * model for the stored stage while UnExecuteCore removes it again. If an existing spring (Pater)
 * is passed, the new spring takes that spring's settings and a waler created from its waler. The
 * spring object is made once, so repeated execute and undo cycles work on the same instance. The
 * constructor keeps only the stage id, and the stage is looked up again at execute time.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Command
{
    public class AddSpringAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddSpringAction));
        Wall _wall;
        Spring _spring;
        public AddSpringAction(Wall wall, Stage stage, Spring Pater = null)
        {
            this.StageId = stage.Id;
            _wall = wall;
            _spring = ServiceLocator.SpringService.CreateDefaultSpring(_wall);
            // Takes the length 2 in UomSystemEnum.M_KN_S_K and converts it to the project's unit
            // system. The result is used as the spacing passed to SetNextFreeZ below.
            double step = (double)UomSystem.Convert(new PhysicalLength(2), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value;
            if (Pater != null)
            {
                _spring.HasWaler = Pater.HasWaler;
                // Only HorizontalSpacing falls back to zero when it is null on Pater; every other
                // property below is read through .Value, so Pater must already hold them.
                _spring.HorizontalSpacing = Pater.HorizontalSpacing != null ? new PhysicalLength(Pater.HorizontalSpacing.Value) : new PhysicalLength(0);
                _spring.IsConnectedToSlaveNode = Pater.IsConnectedToSlaveNode;
                _spring.Angle = new PhysicalAngle(Pater.Angle.Value);
                _spring.TranslationalStiffness = new PhysicalLoad(Pater.TranslationalStiffness.Value);
                _spring.TranslationalPlasticLimit = new PhysicalForce(Pater.TranslationalPlasticLimit.Value);
                _spring.RotationalStiffness = new PhysicalRotationStiffness(Pater.RotationalStiffness.Value);
                _spring.RotationalPlasticLimit = new PhysicalMoment(Pater.RotationalPlasticLimit.Value);
                _spring.IsRigidSupport = Pater.IsRigidSupport;
                _spring.SpringType = Pater.SpringType;
                _spring.SpringBehaviour = Pater.SpringBehaviour;
                _spring.PreStress = new PhysicalForce(Pater.PreStress.Value);
                _spring.BaseShape = Pater.BaseShape;
                _spring.BaseDia = new PhysicalLength(Pater.BaseDia.Value);
                _spring.BaseWidth = new PhysicalLength(Pater.BaseWidth.Value);
                _spring.BaseLength = new PhysicalLength(Pater.BaseLength.Value);
                _spring.BaseGinit = new PhysicalPressure(Pater.BaseGinit.Value);
                _spring.BaseKinit = new PhysicalTranslationalStiffness(Pater.BaseKinit.Value);
                _spring.BasePlimit = new PhysicalForce(Pater.BasePlimit.Value);
                _spring.BasePoissonRatio = new PhysicalPure(Pater.BasePoissonRatio.Value);
                _spring.BaseQultimate = new PhysicalPressure((double?)Pater.BaseQultimate);
                _spring.BaseQcritical = new PhysicalPressure(Pater.BaseQcritical.Value);
                _spring.BaseYcritical = new PhysicalLength(Pater.BaseYcritical.Value);
                _spring.Z = new PhysicalLength(Pater.Z.Value);
                // A waler is created only when Pater both has a Waler object and HasWaler is true;
                // otherwise both fields are cleared so the flag and the object agree.
                if (Pater.Waler == null || !Pater.HasWaler)
                {
                    _spring.Waler = null;
                    _spring.HasWaler = false;
                }
                else
                {
                    // The ref parameter needs a variable of type BaseStructuralElement, so the
                    // spring is held in BM for this call.
                    BaseStructuralElement BM = _spring;
                    Waler walerCopy = ServiceLocator.WalerService.CreateWalerFromExisting(wall, stage, ref BM, Pater.Waler, 0);
                    _spring.Waler = walerCopy;
                    _spring.HasWaler = true;
                }
            }
            // Runs in both cases, after Z has been copied from Pater, and it gets the elements of
            // the current design section together with the converted step.
            _spring.SetNextFreeZ(ServiceLocator.MainModelService.GetCurrentDesignSection().StructuralElementList, step);
            Name = "AddSpringAction";
        }
        public override string Name { get; set; }

        /// <summary>
        /// Adding a spring marks the analysis as invalid but leaves stratigraphy, filtration and
        /// slope stability results untouched.
        /// </summary>
        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }
        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return 0;
        }
        public override int IsInvalidatingFiltration()
        {
            return 0;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return false;
        }
        public override bool HasDataChanged()
        {
            return true;
        }
        protected override void ExecuteCore()
        {
            // The stage is found again by the id saved in the constructor.
            Stage step = ServiceLocator.MainModelService.GetStageById(this.StageId);
            // The spring is registered first, then its per-stage data is created, and then it is
            // activated from this stage onward.
            ServiceLocator.SpringService.AddSpring(this._spring);
            ServiceLocator.SpringService.CreateSpringStageDependentData(step, this._spring);
            ServiceLocator.ActivationService.ActivateFromStage(this._spring, step);
        }

        protected override void UnExecuteCore()
        {
            // Undo deletes the per-stage data before the spring itself, the reverse of the order
            // in ExecuteCore.
            ServiceLocator.SpringService.DeleteSpringStageDependentData(this._spring);
            ServiceLocator.SpringService.DeleteSpring(this._spring);
        }
    }
}
