/*
 * Moves one geogrid's per-stage data between its design section and an editable transfer object.
 * CreateTO finds the section from the geogrid's Id, copies the section's geogrid-keyed dictionary
 * through the clone service, and keeps only this geogrid's stages. CreateMO returns the geogrid
 * and Data as a single-entry dictionary. Clone and EqualsByContent support keeping a starting copy
 * and checking it for changes.
 */
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Data.Common;

namespace ParatiePlus.TransferObject
{
    public class StageGeogridDependentDataTO
    {
        public StageGeogridDependentDataTO()
        {
            Data = new Dictionary<Stage, GeogridStageDependentData>();
        }

        /// <summary>
        /// The geogrid that Data describes and the only key CreateMO produces.
        /// </summary>
        public Geogrid Geogrid { get; set; }
        public Dictionary<Stage, GeogridStageDependentData> Data { get; set; }

        #region Overridden Methods
        public static StageGeogridDependentDataTO CreateTO(Geogrid geogrid)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(geogrid.Id);
            StageGeogridDependentDataTO result = new StageGeogridDependentDataTO();
            result.Geogrid = geogrid;

            #region Capisaldi 
            Dictionary<Geogrid, Dictionary<Stage, GeogridStageDependentData>> dictionaryClone = ServiceLocator.CloneService.CloneGeogridDependentDataTO(designSection.StageGeogridDependentDataDictionary);
            // For example, if the section has entries for geogrids G1 and G2, CreateTO(G1) keeps
            // only G1's copied stages; a geogrid with no entry leaves Data empty.
            if (dictionaryClone.ContainsKey(geogrid))
            {
                result.Data = dictionaryClone[geogrid];
            }
            #endregion

            return result;
        }

        public static Dictionary<Geogrid, Dictionary<Stage, GeogridStageDependentData>> CreateMO(StageGeogridDependentDataTO transferObject)
        {
            // Data goes into the result by reference.
            return new Dictionary<Geogrid, Dictionary<Stage, GeogridStageDependentData>>()
                {
                    { transferObject.Geogrid, transferObject.Data }
                };
        }

        public static StageGeogridDependentDataTO Clone(StageGeogridDependentDataTO original)
        {
            // The copy has its own stage dictionary but shares the geogrid and the stage values.
            return new StageGeogridDependentDataTO()
            {
                Geogrid = original.Geogrid,
                Data = new Dictionary<Stage, GeogridStageDependentData>(original.Data),
            };
        }

        public bool EqualsByContent(StageGeogridDependentDataTO otherObject)
        {
            if (otherObject == null)
                return false;

            // Geogrids are compared by Id, then the stages by content.
            if (Geogrid.Id != otherObject.Geogrid.Id)
                return false;
            if (!ContentListComparer.AreEqualByContents(this.Data, otherObject.Data)) return false;

            return true;
        }
        #endregion Overridden Methods
    }

}
