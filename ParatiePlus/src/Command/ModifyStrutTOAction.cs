/*
 * Records an edit to one strut and its per-stage data as an undoable action. The constructor reads
 * the strut's current state from the strut service as the old snapshot and clones the caller's
 * transfer objects as the new one. ExecuteCore and UnExecuteCore then run the same steps with
 * opposite snapshots. They write the strut, then its stage-dependent data, then update each
 * attached waler's stage data, structural element, Z and spacing to match the strut.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows;

namespace ParatiePlus.Command
{
    public class ModifyStrutTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyStrutTOAction));
        
        private StrutTO newStrutTO;
        private StrutTO oldStrutTO;
        private StageStrutDependentDataTO newStageDependentData;
        private StageStrutDependentDataTO oldStageDependentData;

        public ModifyStrutTOAction(StrutTO strutTO, StageStrutDependentDataTO stageDependentData)
        {
            // Set to -1 rather than to a stage id; no method in this class reads StageId.
            StageId = -1;

            // The model is read before anything is applied, so the old snapshot holds the strut as
            // it was when the action was built.
            Strut strut = ServiceLocator.StrutService.GetStrutById(strutTO.Id);

            oldStrutTO = StrutTO.CreateTO(strut);
            newStrutTO = StrutTO.Clone(strutTO);

            oldStageDependentData = StageStrutDependentDataTO.CreateTO(strut);
            newStageDependentData = StageStrutDependentDataTO.Clone(stageDependentData);

            Name = "ModifyStrutTOAction";
        }

        public override string Name { get; set; }

        /// <summary>
        /// A strut edit reports true for analysis invalidation and 0 for stratigraphy and
        /// filtration. Unlike the surcharge and surface-load actions, it returns false for slope
        /// stability results.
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
            // Reports a change when either the strut fields or its stage-dependent data differ; it
            // returns false only when both compare equal by content.
            if (newStrutTO.EqualsByContent(oldStrutTO) && oldStageDependentData.EqualsByContent(newStageDependentData))
                return false;
            else
                return true;
        }

        protected override void ExecuteCore()
        {
            Strut strut = StrutTO.CreateMO(newStrutTO);
            
            ServiceLocator.StrutService.ModifyStrut(strut);
            // The result of CreateMO is indexed by the strut just built from newStrutTO to pick
            // out that strut's per-stage data.
            ServiceLocator.StrutService.ModifyStrutStageDependentData(strut, StageStrutDependentDataTO.CreateMO(newStageDependentData)[strut]);
            
            if (strut.Waler != null)
            {
                // This runs only after the strut and its stage data have been written. The waler
                // data returned here is indexed by the same waler and stored through the waler
                // service.
                Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>> dependentDataWaler = StageWalerDependentDataTO.CopyStrutDependentDataToWalerDependentData(strut.Waler);
                ServiceLocator.WalerService.ModifyWalerStageDependentData(strut.Waler, dependentDataWaler[strut.Waler]);

                // The waler is pointed back at this strut and takes its Z and spacing, so a strut
                // set to Z = -3.0 leaves its waler at -3.0 as well.
                strut.Waler.StructuralElement = strut;
                strut.Waler.Z = strut.Z;
                strut.Waler.HorizontalSpacing = strut.HorizontalSpacing;
            }

            // A second waler, when present, goes through the same steps, so both walers end with
            // the strut's Z and HorizontalSpacing.
            if (strut.SecondWaler != null)
            {
                Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>> dependentDataWaler = StageWalerDependentDataTO.CopyStrutDependentDataToWalerDependentData(strut.SecondWaler);
                ServiceLocator.WalerService.ModifyWalerStageDependentData(strut.SecondWaler, dependentDataWaler[strut.SecondWaler]);

                strut.SecondWaler.StructuralElement = strut;
                strut.SecondWaler.Z = strut.Z;
                strut.SecondWaler.HorizontalSpacing = strut.HorizontalSpacing;
            }
        }

        protected override void UnExecuteCore()
        {
            // Rebuilds the strut from the snapshot taken at construction, so undo restores the
            // values seen then.
            Strut strut = StrutTO.CreateMO(oldStrutTO);
            
            // On undo the strut is written back before the walers are realigned, as Execute does.
            ServiceLocator.StrutService.ModifyStrut(strut);
            ServiceLocator.StrutService.ModifyStrutStageDependentData(strut, StageStrutDependentDataTO.CreateMO(oldStageDependentData)[strut]);

            if (strut.Waler != null)
            {
                Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>> dependentDataWaler = StageWalerDependentDataTO.CopyStrutDependentDataToWalerDependentData(strut.Waler);
                ServiceLocator.WalerService.ModifyWalerStageDependentData(strut.Waler, dependentDataWaler[strut.Waler]);

                strut.Waler.StructuralElement = strut;
                strut.Waler.Z = strut.Z;
                strut.Waler.HorizontalSpacing = strut.HorizontalSpacing;
            }

            if (strut.SecondWaler != null)
            {
                Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>> dependentDataWaler = StageWalerDependentDataTO.CopyStrutDependentDataToWalerDependentData(strut.SecondWaler);
                ServiceLocator.WalerService.ModifyWalerStageDependentData(strut.SecondWaler, dependentDataWaler[strut.SecondWaler]);

                strut.SecondWaler.StructuralElement = strut;
                strut.SecondWaler.Z = strut.Z;
                strut.SecondWaler.HorizontalSpacing = strut.HorizontalSpacing;
            }
        }
    }
}
