/*
 * Holds the per-stage slope data of one analysis soil layer. CreateTO is given the design section
 * directly, reads that section's layer-to-stage dictionary through CloneService and keeps the
 * layer's entry. CreateMO turns the object back into a one-entry dictionary keyed by the layer,
 * Clone copies it and EqualsByContent compares stage data.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using ParatiePlus.Util;

namespace ParatiePlus.TransferObject
{
    public class StageSlopeAngleDependentDataTO
    {
        public StageSlopeAngleDependentDataTO()
        {
            Data = new Dictionary<Stage, SlopeStageDependentData>();
        }

        public AnalysisSoilLayer AnalysisSoilLayer { get; set; }
        public Dictionary<Stage, SlopeStageDependentData> Data { get; set; }

        public static StageSlopeAngleDependentDataTO CreateTO(DesignSection designSection, AnalysisSoilLayer analysisSoilLayer)
        {
            StageSlopeAngleDependentDataTO result = new StageSlopeAngleDependentDataTO();
            result.AnalysisSoilLayer = analysisSoilLayer;

            Dictionary<AnalysisSoilLayer, Dictionary<Stage, SlopeStageDependentData>> stageSlopeAngleStageDependentData = ServiceLocator.CloneService.CloneSlopeDataDependentDataTO(designSection.StageSlopeAngleStageDependentData);

            // A layer absent from the dictionary leaves Data as the empty dictionary from the
            // constructor.
            if (stageSlopeAngleStageDependentData.ContainsKey(analysisSoilLayer))
            {
                result.Data = stageSlopeAngleStageDependentData[analysisSoilLayer];
            }

            return result;
        }

        public static Dictionary<AnalysisSoilLayer, Dictionary<Stage, SlopeStageDependentData>> CreateMO(StageSlopeAngleDependentDataTO transferObject)
        {
            return new Dictionary<AnalysisSoilLayer, Dictionary<Stage, SlopeStageDependentData>>
            {
                { transferObject.AnalysisSoilLayer, transferObject.Data }
            };
        }

        public static StageSlopeAngleDependentDataTO Clone(StageSlopeAngleDependentDataTO original)
        {
            // Creates a new dictionary holding the same layer and the same SlopeStageDependentData
            // values; only the outer mapping is fresh.
            return new StageSlopeAngleDependentDataTO()
            {
                AnalysisSoilLayer = original.AnalysisSoilLayer,
                Data = new Dictionary<Stage, SlopeStageDependentData>(original.Data)
            };
        }

        /// <summary>
        /// Only Data is compared and the soil layers are not checked. Two objects for different
        /// layers with equal stage data therefore count as equal.
        /// </summary>
        public bool EqualsByContent(StageSlopeAngleDependentDataTO otherObject)
        {
            if (otherObject == null)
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
