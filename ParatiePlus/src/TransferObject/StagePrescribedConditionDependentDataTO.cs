/*
 * Holds an editable copy of one prescribed condition's stage-dependent data and returns it in the
 * model's condition-keyed form. CreateTO asks the prescribed-condition service for the owning
 * design section, copies that section's condition-keyed dictionary through the clone service, and
 * keeps the condition's own entry. CreateMO pairs the condition with Data in a one-entry
 * dictionary. Clone makes a second transfer object with its own stage dictionary, and
 * EqualsByContent compares two of them by condition Id and stage data.
 */
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Data.Common;

namespace ParatiePlus.TransferObject
{
    public class StagePrescribedConditionDependentDataTO
    {
        public StagePrescribedConditionDependentDataTO()
        {
            Data = new Dictionary<Stage, PrescribedConditionStageDependentData>();
        }

        /// <summary>
        /// The condition Data belongs to; it is the only key CreateMO writes and EqualsByContent
        /// reads its Id.
        /// </summary>
        public PrescribedCondition PrescribedCondition { get; set; }
        public Dictionary<Stage, PrescribedConditionStageDependentData> Data { get; set; }

        #region Overridden Methods

        public static StagePrescribedConditionDependentDataTO CreateTO(PrescribedCondition prescribedCondition)
        {
            DesignSection designSection = ServiceLocator.PrescribedConditionService.GetDesignSectionByPrescribedCondition(prescribedCondition);
            StagePrescribedConditionDependentDataTO result = new StagePrescribedConditionDependentDataTO();
            result.PrescribedCondition = prescribedCondition;

            #region Capisaldi 
            Dictionary<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>> dictionaryClone = ServiceLocator.CloneService.ClonePrescribedConditionDependentDataTO(designSection.StagePrescribedConditionDependentDataDictionary);
            // For example, a section holding conditions P and Q gives CreateTO(P) only P's copied
            // stages; a condition not in the section keeps the empty Data from the constructor.
            if (dictionaryClone.ContainsKey(prescribedCondition))
            {
                result.Data = dictionaryClone[prescribedCondition];
            }
            #endregion

            return result;
        }

        public static Dictionary<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>> CreateMO(StagePrescribedConditionDependentDataTO transferObject)
        {
            // Data is not copied here, so the model receives the transfer object's own stage
            // dictionary.
            return new Dictionary<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>>()
                {
                    { transferObject.PrescribedCondition, transferObject.Data }
                };
        }

        public static StagePrescribedConditionDependentDataTO Clone(StagePrescribedConditionDependentDataTO original)
        {
            // The stage dictionary is new, so adding or removing a stage on the copy leaves the
            // original alone, but the condition and the stage values are shared.
            return new StagePrescribedConditionDependentDataTO()
            {
                PrescribedCondition = original.PrescribedCondition,
                Data = new Dictionary<Stage, PrescribedConditionStageDependentData>(original.Data),
            };
        }

        public bool EqualsByContent(StagePrescribedConditionDependentDataTO otherObject)
        {
            if (otherObject == null)
                return false;

            // Conditions are compared by Id, so separate instances with the same Id still reach
            // the stage comparison.
            if (PrescribedCondition.Id != otherObject.PrescribedCondition.Id)
                return false;

            if (!ContentListComparer.AreEqualByContents(this.Data, otherObject.Data)) return false;

            return true;
        }
        #endregion Overridden Methods
    }

}
