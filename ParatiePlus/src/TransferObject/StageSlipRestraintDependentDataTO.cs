/*
 * Bundles one slip restraint with its data per stage. CreateTO locates the restraint's design
 * section by Id, obtains that section's restraint-to-stage dictionary through CloneService and
 * lifts out this restraint's entry. CreateMO puts the pair back into a one-entry dictionary of the
 * model's shape. Clone produces a copy with its own outer stage map, and EqualsByContent compares
 * restraint Ids and then stage data.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using ParatiePlus.Util;

namespace ParatiePlus.TransferObject
{
    public class StageSlipRestraintDependentDataTO
    {
        public StageSlipRestraintDependentDataTO()
        {
            Data = new Dictionary<Stage, SlipRestraintStageDependentData>();
        }

        public ParatiePlusModel.Model.ModelObject.SlipRestraint SlipRestraint { get; set; }
        public Dictionary<Stage, SlipRestraintStageDependentData> Data { get; set; }

        public static StageSlipRestraintDependentDataTO CreateTO(ParatiePlusModel.Model.ModelObject.SlipRestraint slipRestraint)
        {
            // The restraint's Id has to resolve to a design section, since that section's
            // dictionary is read just below.
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(slipRestraint.Id);
            StageSlipRestraintDependentDataTO result = new StageSlipRestraintDependentDataTO();
            result.SlipRestraint = slipRestraint;

            Dictionary<ParatiePlusModel.Model.ModelObject.SlipRestraint, Dictionary<Stage, SlipRestraintStageDependentData>> stageStrutDependentDataDictionary = ServiceLocator.CloneService.CloneSlipRestraintDependentDataTO(designSection.StageSlipRestraintDependentDataDictionary);

            // Membership follows the key comparer of the dictionary CloneService returns. A miss
            // leaves Data as the empty dictionary from the constructor.
            if (stageStrutDependentDataDictionary.ContainsKey(slipRestraint))
            {
                result.Data = stageStrutDependentDataDictionary[slipRestraint];
            }

            return result;
        }

        public static Dictionary<ParatiePlusModel.Model.ModelObject.SlipRestraint, Dictionary<Stage, SlipRestraintStageDependentData>> CreateMO(StageSlipRestraintDependentDataTO transferObject)
        {
            // The inner dictionary is placed by reference and SlipRestraint becomes the key. It
            // must not be null, or Dictionary's add throws ArgumentNullException.
            return new Dictionary<ParatiePlusModel.Model.ModelObject.SlipRestraint, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, SlipRestraintStageDependentData>>
            {
                { transferObject.SlipRestraint, transferObject.Data }
            };
        }

        public static StageSlipRestraintDependentDataTO Clone(StageSlipRestraintDependentDataTO original)
        {
            return new StageSlipRestraintDependentDataTO()
            {
                SlipRestraint = original.SlipRestraint,
                Data = new Dictionary<Stage, SlipRestraintStageDependentData>(original.Data)
            };
        }

        public bool EqualsByContent(StageSlipRestraintDependentDataTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            if (this.SlipRestraint.Id != otherObject.SlipRestraint.Id)
            {
                return false;
            }

            // This step is reached only when the Ids agree; the stage entries are then compared
            // through ContentListComparer.
            if (!ContentListComparer.AreEqualByContents(this.Data, otherObject.Data))
            {
                return false;
            }

            return true;
        }
    }
}
