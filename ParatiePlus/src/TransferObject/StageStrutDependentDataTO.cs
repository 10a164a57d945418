/*
 * Wraps one strut and its per-stage data. CreateTO finds the strut's design section by Id, obtains
 * the section's strut-to-stage dictionary via CloneService and takes this strut's entry. CreateMO
 * returns it as a one-entry dictionary, while Clone and EqualsByContent copy and compare
 * instances.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using ParatiePlus.Util;

namespace ParatiePlus.TransferObject
{
    public class StageStrutDependentDataTO
    {
        public StageStrutDependentDataTO()
        {
            // Starting empty keeps Data non-null for a strut that has no stored stages.
            Data = new Dictionary<Stage, StrutStageDependentData>();
        }

        public ParatiePlusModel.Model.ModelObject.Strut Strut { get; set; }
        public Dictionary<Stage, StrutStageDependentData> Data { get; set; }

        public static StageStrutDependentDataTO CreateTO(ParatiePlusModel.Model.ModelObject.Strut strut)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(strut.Id);
            StageStrutDependentDataTO result = new StageStrutDependentDataTO();
            result.Strut = strut;

            // The strut's entry is read from what CloneService returns, not directly from the
            // section's StageStrutDependentDataDictionary.
            Dictionary<ParatiePlusModel.Model.ModelObject.Strut, Dictionary<Stage, StrutStageDependentData>> stageStrutDependentDataDictionary = ServiceLocator.CloneService.CloneStrutDependentDataTO(designSection.StageStrutDependentDataDictionary);

            if (stageStrutDependentDataDictionary.ContainsKey(strut))
            {
                result.Data = stageStrutDependentDataDictionary[strut];
            }

            return result;
        }

        public static Dictionary<ParatiePlusModel.Model.ModelObject.Strut, Dictionary<Stage, StrutStageDependentData>> CreateMO(StageStrutDependentDataTO transferObject)
        {
            // Data is inserted by reference, so the returned dictionary and this object share one
            // inner dictionary. A null Strut key would throw.
            return new Dictionary<ParatiePlusModel.Model.ModelObject.Strut, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, StrutStageDependentData>>
            {
                { transferObject.Strut, transferObject.Data }
            };
        }

        public static StageStrutDependentDataTO Clone(StageStrutDependentDataTO original)
        {
            // Copies the stage-to-data pairs into a new dictionary, while the strut and each
            // StrutStageDependentData stay shared.
            return new StageStrutDependentDataTO()
            {
                Strut = original.Strut,
                Data = new Dictionary<Stage, StrutStageDependentData>(original.Data)
            };
        }

        public bool EqualsByContent(StageStrutDependentDataTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            if (this.Strut.Id != otherObject.Strut.Id)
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
