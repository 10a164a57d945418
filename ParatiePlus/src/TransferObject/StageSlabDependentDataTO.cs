/*
 * Moves a single slab and its stage-keyed data between the design section and editing code.
 * CreateTO resolves the section from the slab's Id, takes the slab-to-stage dictionary via
 * CloneService and copies out the slab's entry if there is one. CreateMO rebuilds a one-entry
 * dictionary of the same shape, and Clone and EqualsByContent copy and compare instances.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using ParatiePlus.Util;

namespace ParatiePlus.TransferObject
{
    public class StageSlabDependentDataTO
    {
        public StageSlabDependentDataTO()
        {
            Data = new Dictionary<Stage, SlabStageDependentData>();
        }

        public ParatiePlusModel.Model.ModelObject.Slab Slab { get; set; }
        public Dictionary<Stage, SlabStageDependentData> Data { get; set; }

        public static StageSlabDependentDataTO CreateTO(ParatiePlusModel.Model.ModelObject.Slab slab)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(slab.Id);
            StageSlabDependentDataTO result = new StageSlabDependentDataTO();
            result.Slab = slab;

            Dictionary<ParatiePlusModel.Model.ModelObject.Slab, Dictionary<Stage, SlabStageDependentData>> stageSlabDependentDataDictionary = ServiceLocator.CloneService.CloneSlabDependentDataTO(designSection.StageSlabDependentDataDictionary);

            // When the slab has no entry, Data keeps the empty dictionary set by the constructor.
            if (stageSlabDependentDataDictionary.ContainsKey(slab))
            {
                result.Data = stageSlabDependentDataDictionary[slab];
            }

            return result;
        }

        public static Dictionary<ParatiePlusModel.Model.ModelObject.Slab, Dictionary<Stage, SlabStageDependentData>> CreateMO(StageSlabDependentDataTO transferObject)
        {
            return new Dictionary<ParatiePlusModel.Model.ModelObject.Slab, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, SlabStageDependentData>>
            {
                { transferObject.Slab, transferObject.Data }
            };
        }

        public static StageSlabDependentDataTO Clone(StageSlabDependentDataTO original)
        {
            // The new dictionary copies only the stage-to-value pairs. The SlabStageDependentData
            // objects and the slab are shared with the original, and a null Data would make this
            // constructor throw.
            return new StageSlabDependentDataTO()
            {
                Slab = original.Slab,
                Data = new Dictionary<Stage, SlabStageDependentData>(original.Data)
            };
        }

        public bool EqualsByContent(StageSlabDependentDataTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            // Slabs are matched by Id only, so separate instances with equal Ids pass. If either
            // Slab is null, this line throws.
            if (this.Slab.Id != otherObject.Slab.Id)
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
