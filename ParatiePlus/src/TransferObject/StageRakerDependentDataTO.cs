/*
 * Carries one raker and its per-stage data. CreateTO finds the raker's design section, gets the
 * section's raker-to-stage dictionary through CloneService and keeps only this raker's entry.
 * CreateMO wraps the object back into a one-entry dictionary of that same shape. Clone copies an
 * instance and EqualsByContent compares two.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using ParatiePlus.Util;

namespace ParatiePlus.TransferObject
{
    public class StageRakerDependentDataTO
    {
        public StageRakerDependentDataTO()
        {
            // Data starts empty, so a raker with no stored stages yields an empty dictionary
            // rather than null.
            Data = new Dictionary<Stage, RakerStageDependentData>();
        }

        public ParatiePlusModel.Model.ModelObject.Raker Raker { get; set; }
        public Dictionary<Stage, RakerStageDependentData> Data { get; set; }

        public static StageRakerDependentDataTO CreateTO(ParatiePlusModel.Model.ModelObject.Raker raker)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(raker.Id);
            StageRakerDependentDataTO result = new StageRakerDependentDataTO();
            result.Raker = raker;

            // Entries are read from the dictionary CloneService returns, not from the section's
            // own one. The raker's Id must resolve to a design section for this read to work.
            Dictionary<ParatiePlusModel.Model.ModelObject.Raker, Dictionary<Stage, RakerStageDependentData>> stageSlabDependentDataDictionary = ServiceLocator.CloneService.CloneRakerDependentDataTO(designSection.StageRakerDependentDataDictionary);

            if (stageSlabDependentDataDictionary.ContainsKey(raker))
            {
                result.Data = stageSlabDependentDataDictionary[raker];
            }

            return result;
        }

        public static Dictionary<ParatiePlusModel.Model.ModelObject.Raker, Dictionary<Stage, RakerStageDependentData>> CreateMO(StageRakerDependentDataTO transferObject)
        {
            // Data goes in by reference, so a raker with no stages maps to an empty dictionary.
            // Edits to the inner dictionary also show in this object.
            return new Dictionary<ParatiePlusModel.Model.ModelObject.Raker, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, RakerStageDependentData>>
            {
                { transferObject.Raker, transferObject.Data }
            };
        }

        public static StageRakerDependentDataTO Clone(StageRakerDependentDataTO original)
        {
            // Builds a new dictionary holding the same Stage keys and value objects, and shares
            // the raker reference with the original.
            return new StageRakerDependentDataTO()
            {
                Raker = original.Raker,
                Data = new Dictionary<Stage, RakerStageDependentData>(original.Data)
            };
        }

        public bool EqualsByContent(StageRakerDependentDataTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            if (this.Raker.Id != otherObject.Raker.Id)
            {
                return false;
            }

            if (!ContentListComparer.AreEqualByContents(this.Data, otherObject.Data))
            {
                return false;
            }

            return true;
        }
    }
}
