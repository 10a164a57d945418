/*
 * Pulls one annular ring's per-stage data out of its design section into an editable transfer
 * object, and wraps it back into the model's ring-keyed shape. CreateTO copies the section's whole
 * ring dictionary through the clone service and keeps only this ring's entry. CreateMO rebuilds a
 * one-entry dictionary from the ring and Data. Clone and EqualsByContent let an edited copy be
 * compared with the state it started from.
 */
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Data.Common;

namespace ParatiePlus.TransferObject
{
    public class StageAnnularRingDependentDataTO
    {
        public StageAnnularRingDependentDataTO()
        {
            Data = new Dictionary<Stage, AnnularRingStageDependentData>();
        }

        /// <summary>
        /// The ring that Data describes; CreateMO uses it as the only key of its result.
        /// </summary>
        public AnnularRing AnnularRing { get; set; }
        public Dictionary<Stage, AnnularRingStageDependentData> Data { get; set; }

        #region Overridden Methods
        public static StageAnnularRingDependentDataTO CreateTO(AnnularRing annularRing)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(annularRing.Id);
            StageAnnularRingDependentDataTO result = new StageAnnularRingDependentDataTO();
            result.AnnularRing = annularRing;

            #region Capisaldi 
            Dictionary<AnnularRing, Dictionary<Stage, AnnularRingStageDependentData>> dictionaryClone = ServiceLocator.CloneService.CloneAnnularRingDependentDataTO(designSection.StageAnnularRingDependentDataDictionary);
            // A ring with no entry in the section leaves Data as the empty dictionary set by the
            // constructor rather than null.
            if (dictionaryClone.ContainsKey(annularRing))
            {
                result.Data = dictionaryClone[annularRing];
            }
            #endregion

            return result;
        }

        public static Dictionary<AnnularRing, Dictionary<Stage, AnnularRingStageDependentData>> CreateMO(StageAnnularRingDependentDataTO transferObject)
        {
            // The inner dictionary goes into the result by reference, so the caller receives the
            // transfer object's own Data.
            return new Dictionary<AnnularRing, Dictionary<Stage, AnnularRingStageDependentData>>()
                {
                    { transferObject.AnnularRing, transferObject.Data }
                };
        }

        public static StageAnnularRingDependentDataTO Clone(StageAnnularRingDependentDataTO original)
        {
            return new StageAnnularRingDependentDataTO()
            {
                AnnularRing = original.AnnularRing,
                Data = new Dictionary<Stage, AnnularRingStageDependentData>(original.Data),
            };
        }

        public bool EqualsByContent(StageAnnularRingDependentDataTO otherObject)
        {
            if (otherObject == null)
                return false;

            // Rings are matched by Id, so two transfer objects built from different ring instances
            // that share an Id can still compare equal.
            if (AnnularRing.Id != otherObject.AnnularRing.Id)
                return false;
            if (!ContentListComparer.AreEqualByContents(this.Data, otherObject.Data)) return false;

            return true;
        }
        #endregion Overridden Methods
    }

}
