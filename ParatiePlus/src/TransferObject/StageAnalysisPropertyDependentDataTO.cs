/*
 * Builds an editable copy of an analysis property's per-stage data and hands it back to the model.
 * CreateTO fills Data with the copy the clone service makes of the property's own stage
 * dictionary, so edits made through the transfer object stay apart from the property until
 * CreateMO's result is written back. CreateMO passes the transfer object's dictionary out
 * unchanged, and EqualsByContent compares two transfer objects stage by stage.
 */
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Data.Common;

namespace ParatiePlus.TransferObject
{
    public class StageAnalysisPropertyDependentDataTO
    {
        public StageAnalysisPropertyDependentDataTO()
        {
            Data = new Dictionary<Stage, AnalysisPropertyStageDependentData>();
        }

        /// <summary>
        /// Maps each stage to its analysis-property data; it starts empty and CreateTO replaces it
        /// as a whole.
        /// </summary>
        public Dictionary<Stage, AnalysisPropertyStageDependentData> Data { get; set; }

        #region Overridden Methods
        public static StageAnalysisPropertyDependentDataTO CreateTO(AnalysisProperty analysisProperty)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByAnalysisPropertyId(analysisProperty.Id);
            StageAnalysisPropertyDependentDataTO result = new StageAnalysisPropertyDependentDataTO();


            #region Capisaldi
            // The stage dictionary is read from the analysis property itself, not from the design
            // section found above; copying it keeps edits apart from the model.
            Dictionary<Stage, AnalysisPropertyStageDependentData> dictionaryClone = ServiceLocator.CloneService.CloneAnalysisPropertyDependentDataTO(analysisProperty.StageAnalysisPropertyDependentData);
            result.Data = dictionaryClone;

            #endregion

            return result;
        }

        public static Dictionary<Stage, AnalysisPropertyStageDependentData> CreateMO(StageAnalysisPropertyDependentDataTO transferObject)
        {
            Dictionary<Stage, AnalysisPropertyStageDependentData> result = new Dictionary<Stage, AnalysisPropertyStageDependentData>();

            // The returned dictionary is the transfer object's own instance, so later changes
            // through either reference show in both.
            return transferObject.Data;
        }


        public static StageAnalysisPropertyDependentDataTO Clone(StageAnalysisPropertyDependentDataTO original)
        {
            // Each object holds its own Data dictionary, so a stage added or removed through the copy
            // does not show up in the original; the per-stage data objects themselves are shared.
            return new StageAnalysisPropertyDependentDataTO()
            {
                Data = new Dictionary<Stage, AnalysisPropertyStageDependentData>(original.Data),
            };
        }

        public bool EqualsByContent(StageAnalysisPropertyDependentDataTO otherObject)
        {
            if (otherObject == null)
                return false;


            // Only Data takes part in the comparison, and the per-stage check is left to
            // ContentListComparer.
            if (!ContentListComparer.AreEqualByContents(this.Data, otherObject.Data)) return false;

            return true;
        }
        #endregion Overridden Methods
    }

}
