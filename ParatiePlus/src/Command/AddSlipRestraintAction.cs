/*
 * Adds a slip restraint to a wall as an undoable action, optionally seeded from an existing
 * restraint passed as pater. The restraint is created in the constructor. With a pater, it is
 * placed 2 metres below the pater but not below the wall's Item1 extent, and takes the pater's
 * angle, spacing and stiffness or fallback values. ExecuteCore adds the restraint, creates its
 * per-stage data and activates it from the given stage. UnExecuteCore deletes the per-stage data
 * and then the restraint.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;

namespace ParatiePlus.Command
{
    public class AddSlipRestraintAction : ParatiePlusAction
    {
        private ParatiePlusModel.Model.ModelObject.Wall _wall;
        private ParatiePlusModel.Model.ModelObject.SlipRestraint _slipRestraint;

        public AddSlipRestraintAction(ParatiePlusModel.Model.ModelObject.Wall wall, Stage stage, SlipRestraint pater = null)
        {
            StageId = stage.Id;
            _wall = wall;
            _slipRestraint = ServiceLocator.SlipRestraintService.CreateDefaultSlipRestraint(_wall);
            if (pater != null)
            {
                // The 2 m shift is converted from metre-kilonewton units into the project's units,
                // so it stays 2 metres in any project unit system.
                double possibleZ = UomSystem.Convert(new PhysicalLength(2), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value;
                possibleZ = new PhysicalLength(possibleZ).Value.Value;
                Project project = ServiceLocator.MainModelService.GetProject();

                // get Walls extension + update new slipRestraint z coord minus 2 m from the view accordingly to project Uom for better visibility   
                Tuple<PhysicalLength, PhysicalLength> zet = ServiceLocator.MainModelService.GetWallExtension(wall);
                _slipRestraint.Z = new PhysicalLength(pater.Z.Value.Value - possibleZ);

                // The new Z is clamped up to the wall's Item1 extent. Example: a pater at -9 m on
                // a wall whose Item1 is -10 m gives -11, which is below -10, so Z becomes -10.
                if(_slipRestraint.Z.Value < zet.Item1.Value)
                    _slipRestraint.Z = new PhysicalLength(zet.Item1);

                // A missing value on the pater falls back to an angle of 0, a spacing of 1 m, or a
                // stiffness of 1000 in metre-kilonewton units. The spacing and stiffness fallbacks
                // are converted to project units.
                _slipRestraint.Angle = new PhysicalAngle(pater.Angle != null ? pater.Angle.Value : 0);
                _slipRestraint.HorizontalSpacing = new PhysicalLength(pater.HorizontalSpacing != null ? pater.HorizontalSpacing.Value : UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
                _slipRestraint.Stiffness = new PhysicalPressure(pater.Stiffness != null ? pater.Stiffness.Value : UomSystem.Convert(new PhysicalPressure(1000), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            }
            Name = "AddSlipRestraintAction";
        }

        public override string Name { get; set; }

        /// <summary>
        /// A new slip restraint invalidates the analysis only, not stratigraphy, filtration or
        /// slope stability results.
        /// </summary>
        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return ParatiePlusAction.NotInvalidating;
        }

        public override int IsInvalidatingFiltration()
        {
            return ParatiePlusAction.NotInvalidating;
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
            ParatiePlusModel.Model.ModelObject.Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            // The restraint is registered before its per-stage data is created and before it is
            // activated from the stage.
            ServiceLocator.SlipRestraintService.AddSlipRestraint(_slipRestraint);
            ServiceLocator.SlipRestraintService.CreateSlipRestraintStageDependentData(stage, _slipRestraint);
            ServiceLocator.ActivationService.ActivateFromStage(_slipRestraint, stage);
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.SlipRestraintService.DeleteSlipRestraintStageDependentData(_slipRestraint);
            ServiceLocator.SlipRestraintService.DeleteSlipRestraint(_slipRestraint);
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(AddSlipRestraintAction));
    }
}
