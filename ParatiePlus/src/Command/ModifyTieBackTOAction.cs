/*
 * Applies and reverts an edit to one tieback and its per-stage data by holding snapshots of both
 * states. The constructor reads the current tieback from the model by id for the old snapshot and
 * clones the caller's objects for the new one. Execute applies the new snapshot and Undo the old
 * one, through the same steps. Each step writes the tieback, then its stage data keyed by the
 * rebuilt model object, and then, if a waler is linked, copies the tieback's stage data to the
 * waler and aligns the waler's Z, link, angle and horizontal spacing with the tieback.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ParatiePlus.Command
{
    /// <summary>
    /// Undoable edit of one tieback and its per-stage data, keeping any linked waler aligned with
    /// it.
    /// </summary>
    public class ModifyTieBackTOAction : ParatiePlusAction
    {
        /// <summary>
        /// The old snapshots come from the model and the new ones from the caller; all four are
        /// readonly, so they stay fixed once the constructor has set them.
        /// </summary>
        private readonly TieBackTO newTieBackTO;
        private readonly TieBackTO oldTieBackTO;
        private readonly StageTieBackDependentDataTO newStageDependentData;
        private readonly StageTieBackDependentDataTO oldStageDependentData;

        public ModifyTieBackTOAction(TieBackTO tieBackTO, StageTieBackDependentDataTO stageDependentData)
        {
            // Unlike the strut action, this records the current stage's id.
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;

            // A tieback must exist for this id, because both old snapshots are built from it.
            TieBack tieBack = ServiceLocator.TieBackService.GetTieBackById(tieBackTO.Id);
            
            // The old state has to be read before anything changes the tieback. Cloning the input
            // keeps later edits by the caller out of what Execute applies.
            oldTieBackTO = TieBackTO.CreateTO(tieBack);
            newTieBackTO = TieBackTO.Clone(tieBackTO);

            oldStageDependentData = StageTieBackDependentDataTO.CreateTO(tieBack);
            newStageDependentData = StageTieBackDependentDataTO.Clone(stageDependentData);

            Name = "ModifyTieBackTOAction";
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

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        /// <summary>
        /// A change is reported when either the tieback or its per-stage data differs by content;
        /// only both matching means nothing changed.
        /// </summary>
        public override bool HasDataChanged()
        {
            if (oldTieBackTO.EqualsByContent(newTieBackTO) && oldStageDependentData.EqualsByContent(newStageDependentData))
                return false;
            else
                return true;
        }

        protected override void ExecuteCore()
        {
            // A fresh model object is built from the snapshot on every call, so a redo after an
            // undo applies the same state again.
            TieBack tieback = TieBackTO.CreateMO(newTieBackTO);
            
            ServiceLocator.TieBackService.ModifyTieBack(tieback);
            // The stage data dictionary is indexed by the tieback instance created above, so the
            // lookup must use that same instance.
            ServiceLocator.TieBackService.ModifyTieBackStageDependentData(tieback, StageTieBackDependentDataTO.CreateMO(newStageDependentData)[tieback]);
            
            if (tieback.Waler != null)
            {
                // The waler's stage data is copied from the tieback's, so this copy comes after
                // the tieback and its stage data are written.
                Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>> dependentDataWaler = StageWalerDependentDataTO.CopyTiebackDependentDataToWalerDependentData(tieback.Waler);
                ServiceLocator.WalerService.ModifyWalerStageDependentData(tieback.Waler, dependentDataWaler[tieback.Waler]);

                // The waler takes the tieback's Z and is linked back to this tieback.
                tieback.Waler.Z = tieback.Z;
                tieback.Waler.StructuralElement = tieback;

                // An inherited waler copies the tieback angle, or 0 when the angle is null.
                if (tieback.Waler.OrientationInherited)
                    tieback.Waler.Angle = tieback.Angle != null ? new PhysicalAngle(tieback.Angle.Value) : new PhysicalAngle(0);
                else
                {
                    // Atan2 of sin and cos folds any angle into (-180, 180]; for example 270
                    // becomes -90 and 200 becomes -160.
                    double relativeAngle = tieback.Angle != null ? Math.Atan2(Math.Sin(tieback.Angle.ToRadiant()), Math.Cos(tieback.Angle.ToRadiant())) * 180 / Math.PI : 0;

                    // A tieback pointing backward (beyond ±90) turns the waler to 180; otherwise
                    // it is 0. Exactly ±90 counts as 0.
                    if ((relativeAngle > 90 && relativeAngle <= 180) || (relativeAngle >= -180 && relativeAngle < -90))
                        tieback.Waler.Angle = new PhysicalAngle(180);
                    else
                        tieback.Waler.Angle = new PhysicalAngle(0);
                }

                // The waler ends up with the same horizontal spacing as the tieback.
                tieback.Waler.HorizontalSpacing = tieback.HorizontalSpacing;
            }
        }

        protected override void UnExecuteCore()
        {
            // Undo rebuilds the tieback from the snapshot and writes it back before realigning
            // the waler.
            TieBack tieback = TieBackTO.CreateMO(oldTieBackTO);

            ServiceLocator.TieBackService.ModifyTieBack(tieback);
            ServiceLocator.TieBackService.ModifyTieBackStageDependentData(tieback, StageTieBackDependentDataTO.CreateMO(oldStageDependentData)[tieback]);

            if (tieback.Waler != null)
            {
                Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>> dependentDataWaler = StageWalerDependentDataTO.CopyTiebackDependentDataToWalerDependentData(tieback.Waler);
                ServiceLocator.WalerService.ModifyWalerStageDependentData(tieback.Waler, dependentDataWaler[tieback.Waler]);

                // Undo realigns the waler exactly as Execute does, but from the old snapshot.
                tieback.Waler.StructuralElement = tieback;
                tieback.Waler.Z = tieback.Z;

                if (tieback.Waler.OrientationInherited)
                    tieback.Waler.Angle = tieback.Angle != null ? new PhysicalAngle(tieback.Angle.Value) : new PhysicalAngle(0);
                else
                {
                    // For example, 315 folds to -45 and gives a waler angle of 0, while -100 stays
                    // -100 and gives 180.
                    double relativeAngle = tieback.Angle != null ? Math.Atan2(Math.Sin(tieback.Angle.ToRadiant()), Math.Cos(tieback.Angle.ToRadiant())) * 180 / Math.PI : 0;

                    if ((relativeAngle > 90 && relativeAngle <= 180) || (relativeAngle >= -180 && relativeAngle < -90))
                        tieback.Waler.Angle = new PhysicalAngle(180);
                    else
                        tieback.Waler.Angle = new PhysicalAngle(0);
                }

                // The spacing is copied back from the restored tieback.
                tieback.Waler.HorizontalSpacing = tieback.HorizontalSpacing;
            }
        }
    }
}
