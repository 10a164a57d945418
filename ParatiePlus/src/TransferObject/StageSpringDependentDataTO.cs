/*
 * Pairs one spring with its stage-dependent data. CreateTO resolves the spring's design section by
 * Id, takes the spring-to-stage dictionary from that section through CloneService and keeps this
 * spring's entry. CreateMO maps the spring back to Data in a one-entry dictionary, Clone
 * duplicates the outer stage map, and EqualsByContent checks Id and stage data.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using ParatiePlus.Util;

namespace ParatiePlus.TransferObject
{
    public class StageSpringDependentDataTO
    {
        public StageSpringDependentDataTO()
        {
            Data = new Dictionary<Stage, SpringStageDependentData>();
        }

        public ParatiePlusModel.Model.ModelObject.Spring Spring { get; set; }
        public Dictionary<Stage, SpringStageDependentData> Data { get; set; }

        public static StageSpringDependentDataTO CreateTO(ParatiePlusModel.Model.ModelObject.Spring spring)
        {
            // The design section is found from the spring's Id, so the spring has to belong to one
            // for the dictionary read below to succeed.
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(spring.Id);
            StageSpringDependentDataTO result = new StageSpringDependentDataTO();
            result.Spring = spring;

            Dictionary<ParatiePlusModel.Model.ModelObject.Spring, Dictionary<Stage, SpringStageDependentData>> stageSpringDependentDataDictionary = ServiceLocator.CloneService.CloneSpringDependentDataTO(designSection.StageSpringDependentDataDictionary);

            // Without an entry for this spring, Data stays the empty dictionary created in the
            // constructor. CreateMO would then map the spring to that empty dictionary.
            if (stageSpringDependentDataDictionary.ContainsKey(spring))
            {
                result.Data = stageSpringDependentDataDictionary[spring];
            }

            return result;
        }

        public static Dictionary<ParatiePlusModel.Model.ModelObject.Spring, Dictionary<Stage, SpringStageDependentData>> CreateMO(StageSpringDependentDataTO transferObject)
        {
            return new Dictionary<ParatiePlusModel.Model.ModelObject.Spring, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, SpringStageDependentData>>
            {
                { transferObject.Spring, transferObject.Data }
            };
        }

        public static StageSpringDependentDataTO Clone(StageSpringDependentDataTO original)
        {
            return new StageSpringDependentDataTO()
            {
                Spring = original.Spring,
                Data = new Dictionary<Stage, SpringStageDependentData>(original.Data)
            };
        }

        public bool EqualsByContent(StageSpringDependentDataTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            // Springs compare by Id, so two distinct instances that share an Id get past this
            // check.
            if (this.Spring.Id != otherObject.Spring.Id)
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
