/*
 * Packages one surface line load with its per-stage data. The design section is looked up from the
 * load object itself through SurfaceLineLoadService rather than by Id. The section's load-to-stage
 * dictionary is then obtained via CloneService, and this load's entry, if any, becomes Data.
 * CreateMO maps the load back to Data in a one-entry dictionary, Clone copies the outer stage map,
 * and EqualsByContent compares Id and stage data.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using ParatiePlus.Util;

namespace ParatiePlus.TransferObject
{
    public class StageSurfaceLineLoadDependentDataTO
    {
        public StageSurfaceLineLoadDependentDataTO()
        {
            Data = new Dictionary<Stage, SurfaceLineLoadStageDependentData>();
        }

        public ParatiePlusModel.Model.ModelObject.SurfaceLineLoad SurfaceLineLoad { get; set; }
        public Dictionary<Stage, SurfaceLineLoadStageDependentData> Data { get; set; }

        public static StageSurfaceLineLoadDependentDataTO CreateTO(ParatiePlusModel.Model.ModelObject.SurfaceLineLoad surfaceLineLoad)
        {
            DesignSection designSection = ServiceLocator.SurfaceLineLoadService.GetDesignSectionBySurfaceLineLoad(surfaceLineLoad);
            StageSurfaceLineLoadDependentDataTO result = new StageSurfaceLineLoadDependentDataTO();
            result.SurfaceLineLoad = surfaceLineLoad;

            Dictionary<ParatiePlusModel.Model.ModelObject.SurfaceLineLoad, Dictionary<Stage, SurfaceLineLoadStageDependentData>> stageSurfaceLineLoadDependentDataDictionary = ServiceLocator.CloneService.CloneSurfaceLineLoadDependentDataTO(designSection.StageSurfaceLineLoadDependentDataDictionary);

            // A load with no entry keeps the empty dictionary from the constructor.
            if (stageSurfaceLineLoadDependentDataDictionary.ContainsKey(surfaceLineLoad))
            {
                result.Data = stageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad];
            }

            return result;
        }

        public static Dictionary<ParatiePlusModel.Model.ModelObject.SurfaceLineLoad, Dictionary<Stage, SurfaceLineLoadStageDependentData>> CreateMO(StageSurfaceLineLoadDependentDataTO transferObject)
        {
            return new Dictionary<ParatiePlusModel.Model.ModelObject.SurfaceLineLoad, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, SurfaceLineLoadStageDependentData>>
            {
                { transferObject.SurfaceLineLoad, transferObject.Data }
            };
        }

        public static StageSurfaceLineLoadDependentDataTO Clone(StageSurfaceLineLoadDependentDataTO original)
        {
            // Builds a fresh stage map holding the same SurfaceLineLoadStageDependentData objects
            // and the same load reference.
            return new StageSurfaceLineLoadDependentDataTO()
            {
                SurfaceLineLoad = original.SurfaceLineLoad,
                Data = new Dictionary<Stage, SurfaceLineLoadStageDependentData>(original.Data)
            };
        }

        public bool EqualsByContent(StageSurfaceLineLoadDependentDataTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            // Loads match by Id, so distinct instances with the same Id pass. Both SurfaceLineLoad
            // properties must be non-null.
            if (this.SurfaceLineLoad.Id != otherObject.SurfaceLineLoad.Id)
            {
                return false;
            }

            // Stage entries are compared through ContentListComparer only after the Ids agree.
            if (!ContentListComparer.AreEqualByContents(this.Data, otherObject.Data))
            {
                return false;
            }

            return true;
        }
    }
}
