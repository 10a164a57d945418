/*
 * Carries one surface surcharge and its stage-keyed data. The surcharge's design section comes
 * from SurfaceSurchargeService, given the surcharge object. Its surcharge-to-stage dictionary is
 * fetched through CloneService and the matching entry becomes Data. CreateMO produces the
 * one-entry dictionary shape used by the model, Clone copies the outer map, and EqualsByContent
 * compares Id and stage contents.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using ParatiePlus.Util;

namespace ParatiePlus.TransferObject
{
    public class StageSurfaceSurchargeDependentDataTO
    {
        public StageSurfaceSurchargeDependentDataTO()
        {
            Data = new Dictionary<Stage, SurfaceSurchargeStageDependentData>();
        }

        public ParatiePlusModel.Model.ModelObject.SurfaceSurcharge SurfaceSurcharge { get; set; }
        public Dictionary<Stage, SurfaceSurchargeStageDependentData> Data { get; set; }

        public static StageSurfaceSurchargeDependentDataTO CreateTO(ParatiePlusModel.Model.ModelObject.SurfaceSurcharge surfaceSurcharge)
        {
            // The surcharge must resolve to a section, because that section's dictionary is read
            // right after.
            DesignSection designSection = ServiceLocator.SurfaceSurchargeService.GetDesignSectionBySurfaceSurcharge(surfaceSurcharge);
            StageSurfaceSurchargeDependentDataTO result = new StageSurfaceSurchargeDependentDataTO();
            result.SurfaceSurcharge = surfaceSurcharge;

            Dictionary<ParatiePlusModel.Model.ModelObject.SurfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData>> stageSurfaceSurchargeDependentDataDictionary = ServiceLocator.CloneService.CloneSurfaceSurchargeDependentDataTO(designSection.StageSurfaceSurchargeDependentDataDictionary);

            // If the surcharge is missing from the returned dictionary, Data stays the empty
            // dictionary from the constructor.
            if (stageSurfaceSurchargeDependentDataDictionary.ContainsKey(surfaceSurcharge))
            {
                result.Data = stageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge];
            }

            return result;
        }

        public static Dictionary<ParatiePlusModel.Model.ModelObject.SurfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData>> CreateMO(StageSurfaceSurchargeDependentDataTO transferObject)
        {
            // Data enters by reference, so changes to the returned inner dictionary are seen
            // through this object. The surcharge becomes the key and must not be null.
            return new Dictionary<ParatiePlusModel.Model.ModelObject.SurfaceSurcharge, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, SurfaceSurchargeStageDependentData>>
            {
                { transferObject.SurfaceSurcharge, transferObject.Data }
            };
        }

        public static StageSurfaceSurchargeDependentDataTO Clone(StageSurfaceSurchargeDependentDataTO original)
        {
            return new StageSurfaceSurchargeDependentDataTO()
            {
                SurfaceSurcharge = original.SurfaceSurcharge,
                Data = new Dictionary<Stage, SurfaceSurchargeStageDependentData>(original.Data)
            };
        }

        public bool EqualsByContent(StageSurfaceSurchargeDependentDataTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            // Surcharges are matched by Id, so separate instances with one Id pass this step.
            if (this.SurfaceSurcharge.Id != otherObject.SurfaceSurcharge.Id)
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
