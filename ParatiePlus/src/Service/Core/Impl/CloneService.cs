/*
 * Copies a design section into a new section with a name that no existing design section uses,
 * either field by field in CloneDesignSection or through the section's own Copy in
 * DeepCloneDesignSection. CloneDesignSection first resets the per-type dictionary fields. It then
 * copies bounds, stratigraphy and stages, then walls and element lists, then the stage-dependent
 * data. The stage mapping produced by the stage copy is passed to every later step that needs it.
 * The point helpers return new lists of new point objects built through copy constructors. The
 * dictionaries are instance fields, so two clones running at once on one service would replace
 * each other's dictionaries.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class CloneService : ICloneService
    {
        /// <summary>
        /// One dictionary per model type, each keyed and valued by objects of that type.
        /// CloneDesignSection replaces every one of them with an empty dictionary at its start, so
        /// whatever they hold belongs to the clone in progress and nothing carries over from an
        /// earlier call.
        /// </summary>
        private Dictionary<WallElement, WallElement> wallElementMapping;
        private Dictionary<CombinedWallElement, CombinedWallElement> combinedWallElementMapping;
        private Dictionary<FixedSupport, FixedSupport> fixedSupportMapping;
        private Dictionary<SlipRestraint, SlipRestraint> slipRestraintMapping;
        private Dictionary<PrescribedCondition, PrescribedCondition> prescribedConditionMapping;
        private Dictionary<Raker, Raker> rakerMapping;
        private Dictionary<Slab, Slab> slabMapping;
        private Dictionary<Spring, Spring> springMapping;
        private Dictionary<AnnularRing, AnnularRing> annularRingMapping;
        private Dictionary<Strut, Strut> strutMapping;
        private Dictionary<SurfaceLineLoad, SurfaceLineLoad> surfaceLineLoadMapping;
        private Dictionary<SurfaceSurcharge, SurfaceSurcharge> surfaceSurchargeMapping;
        private Dictionary<Waler, Waler> walerMapping;
        private Dictionary<TieBack, TieBack> tiebackMapping;
        private Dictionary<Geogrid, Geogrid> geogridMapping;
        private Dictionary<Geopile, Geopile> geopileMapping;
        private Dictionary<Wall, Wall> wallMapping;
        private Dictionary<WallLineLoad, WallLineLoad> wallLineLoadMapping;
        private Dictionary<WallSurcharge, WallSurcharge> wallSurchargeMapping;
        private Dictionary<Building3D, Building3D> building3DMapping;
        private Dictionary<Footing3D, Footing3D> footing3DMapping;
        private Dictionary<AreaLoad3D, AreaLoad3D> areaLoad3DMapping;
        private Dictionary<BaseMaterial, BaseMaterial> baseMaterialMapping;

        /// <summary>
        /// Builds a new list with one new PointXZ per input point, made by the copy constructor and
        /// kept in the same order, so the returned list is never the input list. An empty input
        /// gives an empty list, and a null input throws as soon as the foreach starts.
        /// </summary>
        public List<PointXZ> ClonePointXZList(List<PointXZ> points)
        {
            var retVal = new List<PointXZ>();
            foreach (var point in points)
            {
                retVal.Add(new PointXZ(point));
            }
            return retVal;
        }

        /// <summary>
        /// Same shape as ClonePointXZList, but each element goes through ClonePointGrid, so every
        /// grid point in the result is a separate object from its source.
        /// </summary>
        public List<PointGrid> ClonePointGridList(List<PointGrid> points)
        {
            var retVal = new List<PointGrid>();
            foreach (var point in points)
            {
                retVal.Add(ClonePointGrid(point));
            }
            return retVal;
        }

        public PointGrid ClonePointGrid(PointGrid point)
        {
            // Each quantity is rebuilt through its constructor from the source value, and the
            // point through the PointXZ copy constructor, so the result holds new wrapper objects
            // instead of the source's. A null point throws on the first property read.
            return new PointGrid
            {
                Density = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(point.Density),
                Height = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(point.Height),
                Width = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(point.Width),
                Point = new PointXZ(point.Point)
            };
        }

        public DesignSection CloneDesignSection(DesignSection designSection)
        {
            logger.Debug("CloneDesignSection");

            // All mapping dictionaries are replaced before any copying starts, so nothing left
            // from a previous clone is in them while this one runs.
            wallElementMapping = new Dictionary<WallElement, WallElement>();
            combinedWallElementMapping = new Dictionary<CombinedWallElement, CombinedWallElement>();
            fixedSupportMapping = new Dictionary<FixedSupport, FixedSupport>();
            slipRestraintMapping = new Dictionary<SlipRestraint, SlipRestraint>();
            prescribedConditionMapping = new Dictionary<PrescribedCondition, PrescribedCondition>();
            rakerMapping = new Dictionary<Raker, Raker>();
            slabMapping = new Dictionary<Slab, Slab>();
            springMapping = new Dictionary<Spring, Spring>();
            annularRingMapping = new Dictionary<AnnularRing, AnnularRing>();
            strutMapping = new Dictionary<Strut, Strut>();
            surfaceLineLoadMapping = new Dictionary<SurfaceLineLoad, SurfaceLineLoad>();
            surfaceSurchargeMapping = new Dictionary<SurfaceSurcharge, SurfaceSurcharge>();
            tiebackMapping = new Dictionary<TieBack, TieBack>();
            geogridMapping = new Dictionary<Geogrid, Geogrid>();
            geopileMapping = new Dictionary<Geopile, Geopile>();
            walerMapping = new Dictionary<Waler, Waler>();
            wallMapping = new Dictionary<Wall, Wall>();
            wallLineLoadMapping = new Dictionary<WallLineLoad, WallLineLoad>();
            wallSurchargeMapping = new Dictionary<WallSurcharge, WallSurcharge>();
            building3DMapping = new Dictionary<Building3D, Building3D>();
            footing3DMapping = new Dictionary<Footing3D, Footing3D>();
            areaLoad3DMapping = new Dictionary<AreaLoad3D, AreaLoad3D>();
            baseMaterialMapping = new Dictionary<BaseMaterial, BaseMaterial>();

            var cloned = new DesignSection();
            // The id is generated, not copied, so the clone does not take the source's id.
            cloned.Id = GuidGenerator.GenerateNewGuid();
            // Example of the naming loop: with sections named Pit, Pit_Cloned and
            // Pit_Cloned_Cloned, the first pass finds Pit_Cloned and appends a suffix. The second
            // pass finds Pit_Cloned_Cloned and appends again. The third finds no match, so the
            // name is Pit_Cloned_Cloned_Cloned.
            string designSectionName = designSection.Name + "_Cloned";
            var found = false;
            do
            {
                // The flag is cleared at the start of each pass, so the loop ends on the first
                // full scan with no match.
                found = false;
                // After every append the scan breaks and restarts from the first section, because
                // the longer name may equal a section that was already passed in this pass.
                foreach (var ds in ServiceLocator.MainModelService.GetDesignSections())
                {
                    if (designSectionName == ds.Name)
                    {
                        designSectionName += "_Cloned";
                        found = true;
                        break;
                    }
                }
            } while (found);
            cloned.Name = designSectionName;

            // Bounds and the axisymmetric flag are plain value assignments from the source.
            cloned.XMax = designSection.XMax;
            cloned.XMin = designSection.XMin;
            cloned.ZMax = designSection.ZMax;
            cloned.ZMin = designSection.ZMin;
            cloned.Axisymm = designSection.Axisymm;
            cloned.Stratigraphy = CloneStratigraphy(designSection.Stratigraphy);
            // CloneStageList returns the copied stage list and fills stageMapping. That mapping is
            // passed to every stage-dependent clone below and to the analysis property clone, so
            // the stage copy must run before all of them.
            IDictionary<Stage, Stage> stageMapping;
            cloned.StageList = CloneStageList(designSection.StageList, out stageMapping);

            // The copied stages get the new section as their parent, so none of them points back
            // at the source section.
            foreach (Stage stage in cloned.StageList)
                stage.Parent = cloned;
            // A missing wall stays null instead of being passed to CloneWall.
            cloned.WallLeft = designSection.WallLeft == null ? null : CloneWall(designSection.WallLeft);
            cloned.WallRight = designSection.WallRight == null ? null : CloneWall(designSection.WallRight);

            // Items whose clone comes back null are dropped, so each list in the copy can hold
            // fewer items than the source. The same applies to every element list below.
            foreach (var structuralElement in designSection.StructuralElementList)
            {
                var cl_structuralElement = CloneStructuralElement(structuralElement);
                if (cl_structuralElement != null)
                    cloned.StructuralElementList.Add(cl_structuralElement);
            }

            foreach (var item in designSection.Building3DList)
            {
                var cl_item = CloneBuilding3D(item);
                if (cl_item != null)
                    cloned.Building3DList.Add(cl_item);
            }

            foreach (var item in designSection.Footing3DList)
            {
                var cl_item = CloneFooting3D(item);
                if (cl_item != null)
                    cloned.Footing3DList.Add(cl_item);
            }

            foreach (var item in designSection.AreaLoad3DList)
            {
                var cl_item = CloneAreaLoad3D(item);
                if (cl_item != null)
                    cloned.AreaLoad3DList.Add(cl_item);
            }

            foreach (var item in designSection.SurfaceLineLoadList)
            {
                var cl_item = CloneSurfaceLineLoad(item);
                if (cl_item != null)
                    cloned.SurfaceLineLoadList.Add(cl_item);
            }

            foreach (var item in designSection.SurfaceSurchargeList)
            {
                var cl_item = CloneSurfaceSurcharge(item);
                if (cl_item != null)
                    cloned.SurfaceSurchargeList.Add(cl_item);
            }

            foreach (var item in designSection.WallLineLoadList)
            {
                var cl_item = CloneWallLineLoad(item);
                if (cl_item != null)
                    cloned.WallLineLoadList.Add(cl_item);
            }

            foreach (var item in designSection.WallSurchargeList)
            {
                var cl_item = CloneWallSurcharge(item);
                if (cl_item != null)
                    cloned.WallSurchargeList.Add(cl_item);
            }

            // The design property goes through its own clone method, unlike the design assumptions
            // next to it.
            cloned.DesignProperty = CloneDesignProperty(designSection.DesignProperty);
            // The assumption list is assigned, not cloned. If it is a reference type, both
            // sections hold the same list, and a change made through one shows in the other.
            // SeismicOptions below is handled the same way.
            cloned.DesignAssumptionList = designSection.DesignAssumptionList;

            // Each stage-dependent dictionary is copied together with stageMapping, the mapping
            // built from the stage list above. These calls come after all of the element lists
            // have been processed.
            cloned.StageFixedSupportDependentDataDictionary = CloneFixedSupportDependentData(designSection.StageFixedSupportDependentDataDictionary, stageMapping);
            cloned.StagePrescribedConditionDependentDataDictionary = ClonePrescribedConditionDependentData(designSection.StagePrescribedConditionDependentDataDictionary, stageMapping);
            cloned.StageRakerDependentDataDictionary = CloneRakerDependentData(designSection.StageRakerDependentDataDictionary, stageMapping);
            cloned.StageSlabDependentDataDictionary = CloneSlabDependentData(designSection.StageSlabDependentDataDictionary, stageMapping);
            cloned.StageSoilLayerStageDependentData = CloneSoilLayerDependentData(designSection.StageSoilLayerStageDependentData, stageMapping);
            cloned.StageSpringDependentDataDictionary = CloneSpringDependentData(designSection.StageSpringDependentDataDictionary, stageMapping);
            cloned.StageAnnularRingDependentDataDictionary = CloneAnnularRingDependentData(designSection.StageAnnularRingDependentDataDictionary, stageMapping);
            cloned.StageStrutDependentDataDictionary = CloneStrutDependentData(designSection.StageStrutDependentDataDictionary, stageMapping);
            cloned.StageSurfaceLineLoadDependentDataDictionary = CloneSurfaceLineLoadDependentData(designSection.StageSurfaceLineLoadDependentDataDictionary, stageMapping);
            cloned.StageSurfaceSurchargeDependentDataDictionary = CloneSurfaceSurchargeDependentData(designSection.StageSurfaceSurchargeDependentDataDictionary, stageMapping);
            cloned.StageTieBackDependentDataDictionary = CloneTieBackDependentData(designSection.StageTieBackDependentDataDictionary, stageMapping);
            cloned.StageGeogridDependentDataDictionary = CloneGeogridDependentData(designSection.StageGeogridDependentDataDictionary, stageMapping);
            cloned.StageWalerDependentDataDictionary = CloneWalerDependentData(designSection.StageWalerDependentDataDictionary, stageMapping);
            cloned.StageWallDependentDataDictionary = CloneWallDependentData(designSection.StageWallDependentDataDictionary, stageMapping);
            cloned.StageWallElementDependentDataDictionary = CloneWallElementDependentData(designSection.StageWallElementDependentDataDictionary, stageMapping);
            cloned.StageCombinedWallElementDependentDataDictionary = CloneCombinedWallElementDependentData(designSection.StageCombinedWallElementDependentDataDictionary, stageMapping);
            cloned.StageSlipRestraintDependentDataDictionary = CloneSlipRestraintDependentData(designSection.StageSlipRestraintDependentDataDictionary, stageMapping);
            cloned.StageWallLineLoadDependentDataDictionary = CloneWallLineLoadDependentData(designSection.StageWallLineLoadDependentDataDictionary, stageMapping);
            cloned.StageWallSurchargeDependentDataDictionary = CloneWallSurchargeDependentData(designSection.StageWallSurchargeDependentDataDictionary, stageMapping);
            cloned.StageBuilding3DDependentDataDictionary = CloneBuilding3DDependentData(designSection.StageBuilding3DDependentDataDictionary, stageMapping);
            cloned.StageFooting3DDependentDataDictionary = CloneFooting3DDependentData(designSection.StageFooting3DDependentDataDictionary, stageMapping);
            cloned.StageAreaLoad3DDependentDataDictionary = CloneAreaLoad3DDependentData(designSection.StageAreaLoad3DDependentDataDictionary, stageMapping);
            cloned.StageMaterialDependentDataDictionary = CloneMaterialDependentData(designSection.StageMaterialDependentDataDictionary, stageMapping);

            cloned.SeismicOptions = designSection.SeismicOptions;


            //analysis

            cloned.AnalysisProperty = CloneAnalysisProperty(designSection.AnalysisProperty, stageMapping);
            // The analysis stratigraphy is cloned without stageMapping, unlike the analysis
            // property and slope data on either side of it.
            cloned.AnalysisStratigraphy = CloneAnalysisStratigraphy(designSection.AnalysisStratigraphy);
            cloned.StageSlopeAngleStageDependentData = CloneSlopeDataDependentData(designSection.StageSlopeAngleStageDependentData, stageMapping);

            return cloned;
        }

        /// <summary>
        /// Takes the copy from the section's own Copy method instead of the field-by-field path
        /// above, then applies the same unique-name loop. Unlike CloneDesignSection, it assigns no
        /// new id here and leaves the mapping dictionaries untouched.
        /// </summary>
        public DesignSection DeepCloneDesignSection(DesignSection designSection)
        {
            DesignSection cloned = designSection.Copy(true);
            // Same suffix rule as CloneDesignSection: _Cloned is appended and the scan over
            // existing design sections restarts until no name matches.
            string designSectionName = designSection.Name + "_Cloned";
            var found = false;
            do
            {
                found = false;
                foreach (var ds in ServiceLocator.MainModelService.GetDesignSections())
                {
                    if (designSectionName == ds.Name)
                    {
                        designSectionName += "_Cloned";
                        found = true;
                        break;
                    }
                }
            } while (found);
            cloned.Name = designSectionName;

            // Logs the hash codes of each stage/soil-layer pair at debug level.
            {
                // This block only writes debug output and changes nothing in the clone.
                // GetHashCode is called on each value, so a null value in this dictionary would
                // throw here.
                foreach (var kvp in cloned.StageSoilLayerStageDependentData)
                    logger.DebugFormat("[{0} {1}]", kvp.Key.GetHashCode(), kvp.Value.GetHashCode());
            }

            return cloned;
        }
    }
}
