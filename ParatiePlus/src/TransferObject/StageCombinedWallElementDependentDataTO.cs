/*
 * Lets one combined wall element's stage-dependent data be edited away from the model. CreateTO
 * looks up the design section that owns the element by its Id, copies that section's element-keyed
 * dictionary through the clone service, and keeps the element's own entry. CreateMO returns a
 * one-entry dictionary that pairs the element with Data, ready to merge back into the section.
 * Clone makes a second transfer object with its own stage dictionary, and EqualsByContent tells
 * whether two of them hold the same element and stage data.
 */
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Data.Common;

namespace ParatiePlus.TransferObject
{
    public class StageCombinedWallElementDependentDataTO
    {
        public StageCombinedWallElementDependentDataTO()
        {
            Data = new Dictionary<Stage, CombinedWallElementStageDependentData>();
        }

        /// <summary>
        /// Key used by CreateMO; EqualsByContent reads its Id.
        /// </summary>
        public CombinedWallElement CombinedWallElement { get; set; }
        public Dictionary<Stage, CombinedWallElementStageDependentData> Data { get; set; }

        #region Overridden Methods
        public static StageCombinedWallElementDependentDataTO CreateTO(CombinedWallElement combinedWallElement)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(combinedWallElement.Id);
            StageCombinedWallElementDependentDataTO result = new StageCombinedWallElementDependentDataTO();
            result.CombinedWallElement = combinedWallElement;

            #region Capisaldi 
            Dictionary<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>> dictionaryClone = ServiceLocator.CloneService.CloneCombinedWallElementDependentDataTO(designSection.StageCombinedWallElementDependentDataDictionary);
            // For example, a section with elements A and B, three stages each, gives CreateTO(A) a
            // Data of A's three copied stages; an element absent from the section leaves the
            // constructor's empty dictionary.
            if (dictionaryClone.ContainsKey(combinedWallElement))
            {
                result.Data = dictionaryClone[combinedWallElement];
            }
            #endregion

            return result;
        }

        public static Dictionary<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>> CreateMO(StageCombinedWallElementDependentDataTO transferObject)
        {
            // Data is placed in the result by reference, not copied.
            return new Dictionary<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>>()
                {
                    { transferObject.CombinedWallElement, transferObject.Data }
                };
        }

        public static StageCombinedWallElementDependentDataTO Clone(StageCombinedWallElementDependentDataTO original)
        {
            // The stage dictionary is new but its values and the element are shared with the
            // original.
            return new StageCombinedWallElementDependentDataTO()
            {
                CombinedWallElement = original.CombinedWallElement,
                Data = new Dictionary<Stage, CombinedWallElementStageDependentData>(original.Data),
            };
        }

        public bool EqualsByContent(StageCombinedWallElementDependentDataTO otherObject)
        {
            if (otherObject == null)
                return false;

            // The element check runs first, by Id, so different instances with the same Id pass on
            // to the stage comparison.
            if (CombinedWallElement.Id != otherObject.CombinedWallElement.Id)
                return false;
            if (!ContentListComparer.AreEqualByContents(this.Data, otherObject.Data)) return false;

            return true;
        }
        #endregion Overridden Methods
    }

}
