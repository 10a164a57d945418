/*
 * Records an undoable edit of a spring together with its stage-dependent data. The constructor
 * snapshots the stored spring from the spring service and clones the edited transfer objects.
 * Execute and undo run the same steps with the new or the old snapshot. They rebuild the spring
 * model object and write it and its stage data. If a waler is attached, they write waler stage
 * data and align the waler's element link, elevation, angle and horizontal spacing with the
 * spring. Only analysis is reported as invalidated.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;

namespace ParatiePlus.Command
{
    public class ModifySpringTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifySpringTOAction));

        private SpringTO newSpringTO;
        private SpringTO oldSpringTO;
        private StageSpringDependentDataTO newStageDependentData;
        private StageSpringDependentDataTO oldStageDependentData;

        public ModifySpringTOAction(SpringTO springTO, StageSpringDependentDataTO stageDependentData)
        {
            StageId = -1;
            Spring spring = ServiceLocator.SpringService.GetSpringById(springTO.Id);
            oldSpringTO = SpringTO.CreateTO(spring);
            newSpringTO = SpringTO.Clone(springTO);
            // The old stage-dependent data is read from the stored spring, not from the caller's
            // object, so undo restores what the model held before.
            oldStageDependentData = StageSpringDependentDataTO.CreateTO(spring);
            newStageDependentData = StageSpringDependentDataTO.Clone(stageDependentData);
            Name = nameof(ModifySpringTOAction);
        }

        public override string Name { get; set; }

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

        public override bool IsInvalidatingSlopeStabilityResults() => false;

        public override bool HasDataChanged()
        {
            // The action counts as a change if either the spring or its stage-dependent data
            // differs by content.
            if (oldSpringTO.EqualsByContent(newSpringTO) && oldStageDependentData.EqualsByContent(newStageDependentData)) return false;
            return true;
        }

        protected override void ExecuteCore()
        {
            var sectionTO = SpringTO.CreateMO(newSpringTO);

            ServiceLocator.SpringService.ModifySpring(sectionTO);
            // The stage data built from the snapshot is indexed by the spring model object, and
            // the entry for this spring is the one written.
            ServiceLocator.SpringService.ModifySpringStageDependentData(sectionTO, StageSpringDependentDataTO.CreateMO(newStageDependentData)[sectionTO]);
            if (sectionTO.Waler != null)
            {
                // The waler's stage data is built by the copy helper from the waler and written
                // through the waler service after both spring writes.
                var springDependentData = StageWalerDependentDataTO.CopySpringDependentDataToWalerDependentData(sectionTO.Waler);
                ServiceLocator.WalerService.ModifyWalerStageDependentData(sectionTO.Waler, springDependentData[sectionTO.Waler]);
                sectionTO.Waler.StructuralElement = sectionTO;
                sectionTO.Waler.Z = sectionTO.Z;
                
                // With an inherited orientation, the waler takes the spring's angle unchanged, or
                // 0 when the spring has no angle.
                if (sectionTO.Waler.OrientationInherited)
                {
                    sectionTO.Waler.Angle = sectionTO.Angle != null ? new PhysicalAngle(sectionTO.Angle.Value) : new PhysicalAngle(0);
                }
                else
                {
                    // Atan2 of the sine and cosine wraps the spring angle into the range from -180
                    // to 180 degrees. For example, 200 becomes -160; with no angle the value is 0.
                    var wallConstructionAngleInDegrees = sectionTO.Angle != null ? Math.Atan2(Math.Sin(sectionTO.Angle.ToRadiant()), Math.Cos(sectionTO.Angle.ToRadiant())) * 180.0 / Math.PI : 0;
                    // Angles beyond ±90 up to ±180 turn the waler to 180, and all others give 0.
                    // So -160 gives 180, 45 gives 0, and exactly 90 or -90 gives 0.
                    if ((wallConstructionAngleInDegrees > 90 && wallConstructionAngleInDegrees <= 180) || 
                       (wallConstructionAngleInDegrees >= -180 && wallConstructionAngleInDegrees < -90))
                    {
                        sectionTO.Waler.Angle =  new PhysicalAngle(180);
                    }
                    else
                    {
                        sectionTO.Waler.Angle = new PhysicalAngle(0);
                    }
                }

                // The waler always takes the spring's horizontal spacing, whichever orientation
                // branch ran.
                sectionTO.Waler.HorizontalSpacing = sectionTO.HorizontalSpacing;

            }
        }

        protected override void UnExecuteCore()
        {
            // Undo writes the spring first and updates the waler afterwards, as execute does.
            var sectionTO = SpringTO.CreateMO(oldSpringTO);
            ServiceLocator.SpringService.ModifySpring(sectionTO);
            ServiceLocator.SpringService.ModifySpringStageDependentData(sectionTO, StageSpringDependentDataTO.CreateMO(oldStageDependentData)[sectionTO]);
            // Undo repeats the waler alignment with the restored spring, so the waler's elevation,
            // angle and spacing match the old spring values again.
            if (sectionTO.Waler != null)
            {
                var springDependentData = StageWalerDependentDataTO.CopySpringDependentDataToWalerDependentData(sectionTO.Waler);
                ServiceLocator.WalerService.ModifyWalerStageDependentData(sectionTO.Waler, springDependentData[sectionTO.Waler]);
                sectionTO.Waler.StructuralElement = sectionTO;
                sectionTO.Waler.Z = sectionTO.Z;

                if (sectionTO.Waler.OrientationInherited)
                {
                    sectionTO.Waler.Angle = sectionTO.Angle != null ? new PhysicalAngle(sectionTO.Angle.Value) : new PhysicalAngle(0);
                }
                else
                {
                    var wallConstructionAngleInDegrees = sectionTO.Angle != null ? Math.Atan2(Math.Sin(sectionTO.Angle.ToRadiant()), Math.Cos(sectionTO.Angle.ToRadiant())) * 180.0 / Math.PI : 0;
                    if ((wallConstructionAngleInDegrees > 90 && wallConstructionAngleInDegrees <= 180) ||
                       (wallConstructionAngleInDegrees >= -180 && wallConstructionAngleInDegrees < -90))
                    {
                        sectionTO.Waler.Angle = new PhysicalAngle(180);
                    }
                    else
                    {
                        sectionTO.Waler.Angle = new PhysicalAngle(0);
                    }
                }

                sectionTO.Waler.HorizontalSpacing = sectionTO.HorizontalSpacing;
            }
        }
    }
}
