/*
 * Records an undoable edit of a raker and its stage-dependent data, and keeps any waler attached
 * to the raker in line with it. The constructor snapshots the raker held by RakerService as the
 * old state and keeps a Clone of the caller's transfer objects as the new state. ExecuteCore and
 * UnExecuteCore run the same steps on one snapshot: rebuild the raker and write it and its stage
 * data through RakerService. When the raker has a waler, they then derive the waler's stage data,
 * element, Z and angle from the raker. The analysis is reported as invalidated.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;

namespace ParatiePlus.Command
{
    public class ModifyRakerTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyRakerTOAction));

        private RakerTO newRakerTO;
        private RakerTO oldRakerTO;
        private StageRakerDependentDataTO newStageDependentData;
        private StageRakerDependentDataTO oldStageDependentData;

        public ModifyRakerTOAction(RakerTO rakerTO, StageRakerDependentDataTO stageDependentData)
        {
            this.StageId = ServiceLocator.ApplicationService.CurrentStage.Id;

            Raker anchor = ServiceLocator.RakerService.GetRakerById(rakerTO.Id);
            this.oldRakerTO = RakerTO.CreateTO(anchor);
            this.newRakerTO = RakerTO.Clone(rakerTO);

            this.oldStageDependentData = StageRakerDependentDataTO.CreateTO(anchor);     // Old data
            this.newStageDependentData = StageRakerDependentDataTO.Clone(stageDependentData); // New data

            Name = "ModifyRakerTOAction";
        }

        public override string Name { get; set; }

        #region ParatiePlusAction Members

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
            // The edit counts as no change only when both the raker and its stage data match by
            // content.
            if ((oldRakerTO.EqualsByContent(newRakerTO)) && (newStageDependentData.EqualsByContent(oldStageDependentData)))
                return false;

            return true;
        }

        protected override void ExecuteCore()
        {
            Raker raker = RakerTO.CreateMO(newRakerTO);
            ServiceLocator.RakerService.ModifyRaker(raker);
            ServiceLocator.RakerService.ModifyRakerStageDependentData(raker, StageRakerDependentDataTO.CreateMO(newStageDependentData)[raker]);
            if (raker.Waler != null)
            {
                // The waler's per-stage data is built from its raker by
                // CopyRakerDependentDataToWalerDependentData, indexed by that same waler and
                // written through WalerService. This happens only after the raker and its stage
                // data have been written.
                Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>> newDepData = StageWalerDependentDataTO.CopyRakerDependentDataToWalerDependentData(raker.Waler);
                ServiceLocator.WalerService.ModifyWalerStageDependentData(raker.Waler, newDepData[raker.Waler]);
                // The waler follows the raker: it points back to the raker and takes the same Z.
                raker.Waler.StructuralElement = raker;
                raker.Waler.Z = raker.Z;
                // With inherited orientation, the waler copies the raker's angle, or takes 0 when
                // the raker has no angle.
                if (raker.Waler.OrientationInherited == true)
                {
                    raker.Waler.Angle = raker.Angle != null ? new PhysicalAngle(raker.Angle.Value) : new PhysicalAngle(0.0);
                }
                else
                {
                    // Otherwise, the raker angle is first normalised to degrees between -180 and
                    // 180 via atan2 of its sine and cosine, so adding full turns gives the same
                    // result.
                    double angle = raker.Angle != null ? Math.Atan2(Math.Sin(raker.Angle.ToRadiant()), Math.Cos(raker.Angle.ToRadiant())) * 180.0 / Math.PI : 0;
                    // Angles beyond 90 degrees either way give 180; all others give 0. For
                    // example, 200 degrees normalises to -160 and gives 180, and 135 gives 180.
                    // 270 normalises to -90 and gives 0, as does exactly 90.
                    if ((angle > 90 && angle <= 180) || (angle >= -180 && angle < -90))
                        raker.Waler.Angle = new PhysicalAngle(180.0);
                    else
                        raker.Waler.Angle = new PhysicalAngle(0.0);
                }
            }
        }

        protected override void UnExecuteCore()
        {
            // On undo the strut is written back before the beam is realigned, as execute does.
            Raker raker = RakerTO.CreateMO(oldRakerTO);
            ServiceLocator.RakerService.ModifyRaker(raker);
            ServiceLocator.RakerService.ModifyRakerStageDependentData(raker, StageRakerDependentDataTO.CreateMO(oldStageDependentData)[raker]);
            if (raker.Waler != null)
            {
                // The waler reached through the rebuilt old raker gets its stage data and
                // orientation derived again from the old raker values, since no separate waler
                // snapshot is kept.
                Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>> oldDepData = StageWalerDependentDataTO.CopyRakerDependentDataToWalerDependentData(raker.Waler);
                ServiceLocator.WalerService.ModifyWalerStageDependentData(raker.Waler, oldDepData[raker.Waler]);
                raker.Waler.StructuralElement = raker;
                raker.Waler.Z = raker.Z;
                if (raker.Waler.OrientationInherited == true)
                {
                    raker.Waler.Angle = raker.Angle != null ? new PhysicalAngle(raker.Angle.Value) : new PhysicalAngle(0.0);
                }
                else
                {
                    double angle = raker.Angle != null ? Math.Atan2(Math.Sin(raker.Angle.ToRadiant()), Math.Cos(raker.Angle.ToRadiant())) * 180.0 / Math.PI : 0;
                    if ((angle > 90 && angle <= 180) || (angle >= -180 && angle < -90))
                        raker.Waler.Angle = new PhysicalAngle(180.0);
                    else
                        raker.Waler.Angle = new PhysicalAngle(0.0);
                }
            }
        }

        #endregion
    }
}
