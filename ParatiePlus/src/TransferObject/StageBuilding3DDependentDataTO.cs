/*
 * Copies the stage-dependent data of one 3D building out of its design section so it can be
 * edited, and turns it back into the section's building-keyed form. The design section is found
 * through the building service from the building object itself. CreateTO keeps only this
 * building's entry of the copied dictionary, CreateMO wraps Data under the building again, and
 * Clone with EqualsByContent supports change detection.
 */
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Data.Common;

namespace ParatiePlus.TransferObject
{
    public class StageBuilding3DDependentDataTO
    {
        public StageBuilding3DDependentDataTO()
        {
            Data = new Dictionary<Stage, Building3DStageDependentData>();
        }

        public Building3D Building3D { get; set; }
        public Dictionary<Stage, Building3DStageDependentData> Data { get; set; }

        #region Overridden Methods
        public static StageBuilding3DDependentDataTO CreateTO(Building3D building3D)
        {
            DesignSection designSection = ServiceLocator.Building3DService.GetDesignSectionByBuilding3D(building3D);
            StageBuilding3DDependentDataTO result = new StageBuilding3DDependentDataTO();
            result.Building3D = building3D;

            #region Capisaldi 
            // For example, if the section holds entries for buildings A and B, CreateTO(A) keeps
            // A's copied stages and drops B's; a building with no entry keeps an empty Data.
            Dictionary<Building3D, Dictionary<Stage, Building3DStageDependentData>> dictionaryClone = ServiceLocator.CloneService.CloneBuilding3DDependentDataTO(designSection.StageBuilding3DDependentDataDictionary);
            if (dictionaryClone.ContainsKey(building3D))
            {
                result.Data = dictionaryClone[building3D];
            }
            #endregion

            return result;
        }

        public static Dictionary<Building3D, Dictionary<Stage, Building3DStageDependentData>> CreateMO(StageBuilding3DDependentDataTO transferObject)
        {
            // Produces exactly one key, this building, mapped to the transfer object's own Data
            // instance.
            return new Dictionary<Building3D, Dictionary<Stage, Building3DStageDependentData>>()
                {
                    { transferObject.Building3D, transferObject.Data }
                };
        }

        public static StageBuilding3DDependentDataTO Clone(StageBuilding3DDependentDataTO original)
        {
            // The copy gets a new stage dictionary, but the building and the per-stage data
            // objects are the same instances as in the original.
            return new StageBuilding3DDependentDataTO()
            {
                Building3D = original.Building3D,
                Data = new Dictionary<Stage, Building3DStageDependentData>(original.Data),
            };
        }

        public bool EqualsByContent(StageBuilding3DDependentDataTO otherObject)
        {
            if (otherObject == null)
                return false;

            // Buildings are compared by Id, then the stage data by content.
            if (Building3D.Id != otherObject.Building3D.Id)
                return false;
            if (!ContentListComparer.AreEqualByContents(this.Data, otherObject.Data)) return false;

            return true;
        }
        #endregion Overridden Methods
    }

}
