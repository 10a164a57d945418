/*
 * Gives an editable copy of one geopile's stage-dependent data, taken from the design section
 * found by the geopile's Id. CreateTO copies the section's geopile-keyed dictionary through the
 * clone service and keeps only this geopile's entry. CreateMO wraps the geopile and Data into a
 * one-entry dictionary for the model. Clone and EqualsByContent let a caller compare the edited
 * copy with the one it started from.
 */
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Data.Common;

namespace ParatiePlus.TransferObject
{
    public class StageGeopileDependentDataTO
    {
        public StageGeopileDependentDataTO()
        {
            Data = new Dictionary<Stage, GeopileStageDependentData>();
        }

        /// <summary>
        /// The geopile whose stages Data holds; CreateMO uses it as the key.
        /// </summary>
        public Geopile Geopile { get; set; }
        public Dictionary<Stage, GeopileStageDependentData> Data { get; set; }

        #region Overridden Methods
        public static StageGeopileDependentDataTO CreateTO(Geopile geopile)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(geopile.Id);
            StageGeopileDependentDataTO result = new StageGeopileDependentDataTO();
            result.Geopile = geopile;

            #region Capisaldi 
            Dictionary<Geopile, Dictionary<Stage, GeopileStageDependentData>> dictionaryClone = ServiceLocator.CloneService.CloneGeopileDependentDataTO(designSection.StageGeopileDependentDataDictionary);
            // Entries for other geopiles in the copy are dropped; a geopile without an entry keeps
            // the constructor's empty Data.
            if (dictionaryClone.ContainsKey(geopile))
            {
                result.Data = dictionaryClone[geopile];
            }
            #endregion

            return result;
        }

        public static Dictionary<Geopile, Dictionary<Stage, GeopileStageDependentData>> CreateMO(StageGeopileDependentDataTO transferObject)
        {
            // The transfer object's own Data instance is returned inside the new dictionary.
            return new Dictionary<Geopile, Dictionary<Stage, GeopileStageDependentData>>()
                {
                    { transferObject.Geopile, transferObject.Data }
                };
        }

        public static StageGeopileDependentDataTO Clone(StageGeopileDependentDataTO original)
        {
            // A new stage dictionary is created, while the geopile and the stage values are
            // shared.
            return new StageGeopileDependentDataTO()
            {
                Geopile = original.Geopile,
                Data = new Dictionary<Stage, GeopileStageDependentData>(original.Data),
            };
        }

        public bool EqualsByContent(StageGeopileDependentDataTO otherObject)
        {
            if (otherObject == null)
                return false;

            // Geopiles are matched by Id.
            if (Geopile.Id != otherObject.Geopile.Id)
                return false;
            if (!ContentListComparer.AreEqualByContents(this.Data, otherObject.Data)) return false;

            return true;
        }
        #endregion Overridden Methods
    }

}
