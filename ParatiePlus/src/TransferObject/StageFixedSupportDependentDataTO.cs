/*
 * Carries one fixed support's per-stage data between its design section and an editor. CreateTO
 * finds the owning design section from the support's Id, copies the section's support-keyed
 * dictionary through the clone service, and keeps just this support's stages. CreateMO puts the
 * support and Data back into a single-entry dictionary in the model's shape. Clone and
 * EqualsByContent let a caller keep a starting copy and check later whether anything changed.
 */
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Data.Common;

namespace ParatiePlus.TransferObject
{
    public class StageFixedSupportDependentDataTO
    {
        public StageFixedSupportDependentDataTO()
        {
            Data = new Dictionary<Stage, FixedSupportStageDependentData>();
        }

        /// <summary>
        /// The support whose stages Data holds and the only key CreateMO writes.
        /// </summary>
        public FixedSupport FixedSupport { get; set; }
        public Dictionary<Stage, FixedSupportStageDependentData> Data { get; set; }

        #region Overridden Methods
        public static StageFixedSupportDependentDataTO CreateTO(FixedSupport fixedSupport)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(fixedSupport.Id);
            StageFixedSupportDependentDataTO result = new StageFixedSupportDependentDataTO();
            result.FixedSupport = fixedSupport;

            #region Capisaldi 
            Dictionary<FixedSupport, Dictionary<Stage, FixedSupportStageDependentData>> dictionaryClone = ServiceLocator.CloneService.CloneFixedSupportDependentDataTO(designSection.StageFixedSupportDependentDataDictionary);
            // Without an entry for this support, Data stays the empty dictionary made by the
            // constructor.
            if (dictionaryClone.ContainsKey(fixedSupport))
            {
                result.Data = dictionaryClone[fixedSupport];
            }
            #endregion

            return result;
        }

        public static Dictionary<FixedSupport, Dictionary<Stage, FixedSupportStageDependentData>> CreateMO(StageFixedSupportDependentDataTO transferObject)
        {
            // The caller gets the transfer object's own Data inside the new outer dictionary.
            return new Dictionary<FixedSupport, Dictionary<Stage,FixedSupportStageDependentData>>()
                {
                    { transferObject.FixedSupport, transferObject.Data }
                };
        }

        public static StageFixedSupportDependentDataTO Clone(StageFixedSupportDependentDataTO original)
        {
            // The new object owns a separate stage dictionary; the support and the per-stage data
            // objects stay shared with the original.
            return new StageFixedSupportDependentDataTO()
            {
                FixedSupport = original.FixedSupport,
                Data = new Dictionary<Stage, FixedSupportStageDependentData>(original.Data),
            };
        }

        public bool EqualsByContent(StageFixedSupportDependentDataTO otherObject)
        {
            if (otherObject == null)
                return false;

            // Supports are matched by Id rather than by reference.
            if (FixedSupport.Id != otherObject.FixedSupport.Id)
                return false;
            if (!ContentListComparer.AreEqualByContents(this.Data, otherObject.Data)) return false;

            return true;
        }
        #endregion Overridden Methods
    }

}
