/*
 * Holds an editable copy of one 3D footing's stage-dependent data, taken from the design section
 * that the footing service reports for that footing. CreateTO copies the section's footing-keyed
 * dictionary and keeps this footing's entry, so edits do not touch the section directly. CreateMO
 * wraps the footing and Data into a one-entry dictionary in the section's format. Clone and
 * EqualsByContent serve to keep a starting copy and compare it with the edited one.
 */
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Data.Common;

namespace ParatiePlus.TransferObject
{
    public class StageFooting3DDependentDataTO
    {
        public StageFooting3DDependentDataTO()
        {
            Data = new Dictionary<Stage, Footing3DStageDependentData>();
        }

        /// <summary>
        /// The footing Data belongs to; CreateMO uses it as the key and EqualsByContent reads its
        /// Id.
        /// </summary>
        public Footing3D Footing3D { get; set; }
        public Dictionary<Stage, Footing3DStageDependentData> Data { get; set; }

        #region Overridden Methods
        public static StageFooting3DDependentDataTO CreateTO(Footing3D footing3D)
        {
            DesignSection designSection = ServiceLocator.Footing3DService.GetDesignSectionByFooting3D(footing3D);
            StageFooting3DDependentDataTO result = new StageFooting3DDependentDataTO();
            result.Footing3D = footing3D;

            #region Capisaldi 
            Dictionary<Footing3D, Dictionary<Stage, Footing3DStageDependentData>> dictionaryClone = ServiceLocator.CloneService.CloneFooting3DDependentDataTO(designSection.StageFooting3DDependentDataDictionary);
            // A footing missing from the section keeps the empty Data from the constructor.
            if (dictionaryClone.ContainsKey(footing3D))
            {
                result.Data = dictionaryClone[footing3D];
            }
            #endregion

            return result;
        }

        public static Dictionary<Footing3D, Dictionary<Stage, Footing3DStageDependentData>> CreateMO(StageFooting3DDependentDataTO transferObject)
        {
            // Data is handed over by reference inside the new single-entry dictionary.
            return new Dictionary<Footing3D, Dictionary<Stage, Footing3DStageDependentData>>()
                {
                    { transferObject.Footing3D, transferObject.Data }
                };
        }

        public static StageFooting3DDependentDataTO Clone(StageFooting3DDependentDataTO original)
        {
            // Only the stage dictionary is new; its values and the footing are shared with the
            // original.
            return new StageFooting3DDependentDataTO()
            {
                Footing3D = original.Footing3D,
                Data = new Dictionary<Stage, Footing3DStageDependentData>(original.Data),
            };
        }

        public bool EqualsByContent(StageFooting3DDependentDataTO otherObject)
        {
            if (otherObject == null)
                return false;

            // Footings are matched by Id before their stage data is compared.
            if (Footing3D.Id != otherObject.Footing3D.Id)
                return false;
            if (!ContentListComparer.AreEqualByContents(this.Data, otherObject.Data)) return false;

            return true;
        }
        #endregion Overridden Methods
    }

}
