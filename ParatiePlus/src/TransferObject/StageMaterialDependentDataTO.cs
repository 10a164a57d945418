/*
 * Copies one material's per-stage data out of the design section of the current stage so it can be
 * edited and compared. CreateTO copies the section's material-keyed dictionary through the clone
 * service and keeps this material's entry. EqualsByContent compares two such objects by material
 * Id and stage data.
 */
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Data.Common;

namespace ParatiePlus.TransferObject
{
    public class StageMaterialDependentDataTO
    {
        public StageMaterialDependentDataTO()
        {
            Data = new Dictionary<Stage, MaterialStageDependentData>();
        }

        public BaseMaterial Material { get; set; }
        public Dictionary<Stage, MaterialStageDependentData> Data { get; set; }

        #region Overridden Methods

        public static StageMaterialDependentDataTO CreateTO(BaseMaterial material)
        {
            // The section comes from the application's current stage, not from the material, so
            // the same material can yield different data depending on which stage is current.
            DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            StageMaterialDependentDataTO result = new StageMaterialDependentDataTO();
            result.Material = material;

            #region Capisaldi 
            Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> dictionaryClone = ServiceLocator.CloneService.CloneMaterialDependentDataTO(designSection.StageMaterialDependentDataDictionary);
            // A material without an entry in that section leaves Data as the constructor's empty
            // dictionary.
            if (dictionaryClone.ContainsKey(material))
            {
                result.Data = dictionaryClone[material];
            }
            #endregion

            return result;
        }

        public bool EqualsByContent(StageMaterialDependentDataTO otherObject)
        {
            if (otherObject == null)
                return false;

            // Materials are matched by Id before the stage data is compared.
            if (Material.Id != otherObject.Material.Id)
                return false;
            if (!ContentListComparer.AreEqualByContents(this.Data, otherObject.Data)) return false;

            return true;
        }
        #endregion Overridden Methods
    }

}
