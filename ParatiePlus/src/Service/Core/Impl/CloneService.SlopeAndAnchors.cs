/*
 * Builds copies of the slope stability settings, water line parts and top lines, each with a
 * freshly generated GUID, and rebuilds the per-stage data dictionaries of tiebacks, geogrids and
 * geopiles. The methods that take a stagesMapping translate both levels of keys: the element
 * through the tiebackMapping, geogridMapping or geopileMapping fields, and the stage through the
 * supplied map. Those element maps must already hold original-to-clone pairs when these methods
 * run, or every entry is dropped. The "TO" variants keep the original element and stage keys and
 * copy only the per-stage values.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using PhysicalQuantities = ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows.Media.Media3D;
using ParatiePlus.Util;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class CloneService : ICloneService
    {
        #region PART 1 - CLONE OBJECT
        /// <summary>
        /// Returns null when property is null; otherwise every field is copied into a new object,
        /// with null physical quantities replaced by fixed defaults instead of being carried over
        /// as null.
        /// </summary>
        public SlopeStabilityAnalysisProperty CloneSlopeStabilityAnalysisProperty(SlopeStabilityAnalysisProperty property)
        {
            SlopeStabilityAnalysisProperty clone = null;
            if (property != null)
            {
                // The clone gets a new GUID and is bound to the project returned by the main model
                // service at call time, not to the source property's project.
                clone = new SlopeStabilityAnalysisProperty(GuidGenerator.GenerateNewGuid(), ServiceLocator.MainModelService.GetProject());
                clone.Active = property.Active;
                clone.BaseAccelerationCoefficient = new PhysicalQuantities.PhysicalPure(property.BaseAccelerationCoefficient);
                // Null-guarded quantities fall back to a default, which is 0 unless stated
                // otherwise; for example, a null Beta becomes PhysicalPure(0), while a present
                // Beta of 2.5 becomes a new PhysicalPure(2.5), so the clone never shares the
                // quantity instance.
                clone.Beta = new PhysicalQuantities.PhysicalPure(property.Beta != null ? property.Beta.Value : 0);
                // Point lists are replaced only when the source list exists; when it is null, the
                // clone keeps whatever list its constructor set up.
                if (property.BottomRegionCriticalSurfaceSegments != null)
                {
                    clone.BottomRegionCriticalSurfaceSegments = ClonePointXZList(property.BottomRegionCriticalSurfaceSegments);
                }
                // Boolean and enum settings are assigned directly, since value types carry no
                // shared state.
                clone.CheckSliceBaseVSActivePassiveWedge = property.CheckSliceBaseVSActivePassiveWedge;
                // Constant defaults to 1 rather than 0 when missing, so a null source yields
                // PhysicalPure(1).
                clone.Constant = new PhysicalQuantities.PhysicalPure(property.Constant != null ? property.Constant.Value : 1);
                clone.CriticalSurfaceMethod = property.CriticalSurfaceMethod;
                if (property.CriticalSurfaceSegments!= null)
                {
                    clone.CriticalSurfaceSegments = ClonePointXZList(property.CriticalSurfaceSegments);
                }
                // DeltaSlice and the other PhysicalLength fields are rebuilt as lengths, keeping
                // their quantity type distinct from the PhysicalPure coefficients above.
                clone.DeltaSlice = new PhysicalQuantities.PhysicalLength(property.DeltaSlice != null ? property.DeltaSlice.Value : 0);
                clone.DminForMinRadiusGrid = new PhysicalQuantities.PhysicalLength(property.DminForMinRadiusGrid != null ? property.DminForMinRadiusGrid.Value : 0);
                clone.EndIntervalNumber = new PhysicalQuantities.PhysicalPure(property.EndIntervalNumber != null ? property.EndIntervalNumber.Value : 0);
                clone.ExcessPorePressureParameter = new PhysicalQuantities.PhysicalPure(property.ExcessPorePressureParameter != null ? property.ExcessPorePressureParameter.Value : 0);
                clone.FsTolerance = new PhysicalQuantities.PhysicalPure(property.FsTolerance != null ? property.FsTolerance.Value : 0);
                if (property.GenericShape != null)
                {
                    clone.GenericShape = ClonePointXZList(property.GenericShape);                    
                }
                // These flags, from GoldenSearch through Apply_FS_to_GeoElements, are copied one
                // to one with no defaulting.
                clone.GoldenSearch = property.GoldenSearch;
                clone.NoInterSliceTraction = property.NoInterSliceTraction;
                clone.AdjustInterSliceForces = property.AdjustInterSliceForces;
                clone.ContinueUponGeopileIssues = property.ContinueUponGeopileIssues;
                clone.AddWaterPressuresToGeopiles = property.AddWaterPressuresToGeopiles;
                clone.WriteGeopileInfo = property.WriteGeopileInfo;
                clone.UseGeneralDralelixPilesAlgorithm = property.UseGeneralDralelixPilesAlgorithm;
                clone.Apply_FS_to_GeoElements = property.Apply_FS_to_GeoElements;
                // GridDensity defaults to 10 when missing.
                clone.GridDensity = new PhysicalQuantities.PhysicalPure(property.GridDensity != null ? property.GridDensity.Value : 10);
                clone.IntervalRadiusNumber = new PhysicalQuantities.PhysicalPure(property.IntervalRadiusNumber != null ? property.IntervalRadiusNumber.Value : 0);
                clone.IsSeismic = property.IsSeismic;
                clone.Kv = new PhysicalQuantities.PhysicalPure(property.Kv != null ? property.Kv.Value : 0);
                // MaxIterationsNumber defaults to 40 and MaxNumberOfPolylineSurfaces to 1, so a
                // clone of a sparse source still has workable iteration and surface counts.
                clone.MaxIterationsNumber = new PhysicalQuantities.PhysicalPure(property.MaxIterationsNumber != null ? property.MaxIterationsNumber.Value : 40);
                clone.MaxNumberOfPolylineSurfaces = new PhysicalQuantities.PhysicalPure(property.MaxNumberOfPolylineSurfaces != null ? property.MaxNumberOfPolylineSurfaces.Value : 1);
                clone.MaxR = new PhysicalQuantities.PhysicalLength(property.MaxR != null ? property.MaxR.Value : 0);
                clone.MaxRadius = new PhysicalQuantities.PhysicalLength(property.MaxRadius != null ? property.MaxRadius.Value : 0);
                // MaxRadiusGrid defaults to 10, while the neighbouring MaxR, MaxRadius and MinR
                // default to 0.
                clone.MaxRadiusGrid = new PhysicalQuantities.PhysicalLength(property.MaxRadiusGrid != null ? property.MaxRadiusGrid.Value : 10);
                clone.MinR = new PhysicalQuantities.PhysicalLength(property.MinR != null ? property.MinR.Value : 0);
                // Mu and Nu both default to 0.1 when missing.
                clone.Mu = new PhysicalQuantities.PhysicalPure(property.Mu != null ? property.Mu.Value : 0.1);
                clone.NoReflexAngle = property.NoReflexAngle;
                clone.Nu = new PhysicalQuantities.PhysicalPure(property.Nu != null ? property.Nu.Value : 0.1);
                // Each corner point is rebuilt through the PointXZ constructor taking a point; a
                // missing point becomes the origin (0, 0).
                clone.PointA = new PointXZ(property.PointA != null ? property.PointA : new PointXZ(0, 0));
                clone.PointB = new PointXZ(property.PointB != null ? property.PointB : new PointXZ(0, 0));
                clone.PointC = new PointXZ(property.PointC != null ? property.PointC : new PointXZ(0, 0));
                clone.PointD = new PointXZ(property.PointD != null ? property.PointD : new PointXZ(0, 0));
                if (property.PolylinePointGrids != null)
                {
                    // Point grids go through ClonePointGridList rather than ClonePointXZList,
                    // because this property holds grids, not plain points.
                    clone.PolylinePointGrids = ClonePointGridList(property.PolylinePointGrids);
                }
                clone.RadiusNumber = new PhysicalQuantities.PhysicalPure(property.RadiusNumber != null ? property.RadiusNumber.Value : 0);
                clone.RadiusNumberGrid = new PhysicalQuantities.PhysicalPure(property.RadiusNumberGrid != null ? property.RadiusNumberGrid.Value : 0);
                clone.ShapeFunctionType = property.ShapeFunctionType;
                clone.SlopeStabilityMethod = property.SlopeStabilityMethod;
                clone.StartIntervalNumber = new PhysicalQuantities.PhysicalPure(property.StartIntervalNumber != null ? property.StartIntervalNumber.Value : 0);
                if (property.TopRegionCriticalSurfaceSegments != null)
                {
                    clone.TopRegionCriticalSurfaceSegments = ClonePointXZList(property.TopRegionCriticalSurfaceSegments);
                }
                clone.WallContributions = property.WallContributions;
                // The X/Z coordinates and the left/right interval bounds are length quantities,
                // each defaulting to 0 when missing.
                clone.X = new PhysicalQuantities.PhysicalLength(property.X != null ? property.X.Value : 0);
                clone.XEndIntervalLeft = new PhysicalQuantities.PhysicalLength(property.XEndIntervalLeft != null ? property.XEndIntervalLeft.Value : 0);
                clone.XEndIntervalRight = new PhysicalQuantities.PhysicalLength(property.XEndIntervalRight != null ? property.XEndIntervalRight.Value : 0);
                clone.XStartIntervalLeft = new PhysicalQuantities.PhysicalLength(property.XStartIntervalLeft != null?property.XStartIntervalLeft.Value:0);
                clone.XStartIntervalRight = new PhysicalQuantities.PhysicalLength(property.XStartIntervalRight != null ? property.XStartIntervalRight.Value : 0);
                clone.Z = new PhysicalQuantities.PhysicalLength(property.Z != null ? property.Z.Value : 0);
                clone.ZminForMaxRadiusGrid = new PhysicalQuantities.PhysicalLength(property.ZminForMaxRadiusGrid != null ? property.ZminForMaxRadiusGrid.Value : 0);
            }
            return clone;
        }

        /// <summary>
        /// waterLinePart must not be null, since its members are read without a guard; the clone
        /// gets a new GUID, the same part type, and an Elevation of 0 if the source has none.
        /// </summary>
        public WaterLinePart CloneWaterLinePart(WaterLinePart waterLinePart)
        {
            WaterLinePart clone = new WaterLinePart(GuidGenerator.GenerateNewGuid());
            clone.WaterLinePartType = waterLinePart.WaterLinePartType;
            clone.Elevation = new PhysicalQuantities.PhysicalLength(waterLinePart.Elevation != null ? waterLinePart.Elevation.Value : 0);
                
            return clone;
        }

        /// <summary>
        /// Returns null for a null top line; otherwise it rebuilds the part list in the same order,
        /// giving each part its own new GUID.
        /// </summary>
        public TopLine CloneTopLine(TopLine topLine)
        {
            TopLine clone = null;
            if (topLine != null)
            {
                clone = new TopLine(GuidGenerator.GenerateNewGuid());
                foreach (var topLinePart in topLine.TopLineParts)
                {
                    TopLinePart clonePart = new TopLinePart(GuidGenerator.GenerateNewGuid());
                    clonePart.TopLinePartType = topLinePart.TopLinePartType;
                    // Points are recreated one by one, keeping their order, so the cloned part
                    // holds its own PointXZ instances rather than the source's list.
                    foreach (var point in topLinePart.Points)
                    {
                        clonePart.Points.Add(new PointXZ(point));
                    }
                    clone.TopLineParts.Add(clonePart);
                }
            }
            return clone;
        }

        #endregion
        #region PART 2 - CLONE INNER AND OUTER DEPENDENT DATA
        /// <summary>
        /// Rebuilds a two-level map (element → stage → data) against cloned objects. For example,
        /// with T1 mapped to T1' and stages S1→S1' mapped but S2 not: {T1: {S1: d1, S2: d2}}
        /// becomes {T1': {S1': clone(d1)}}; a tieback missing from tiebackMapping is dropped with
        /// all its stages.
        /// </summary>
        public Dictionary<TieBack, Dictionary<Stage, TieBackStageDependentData>> CloneTieBackDependentData(Dictionary<TieBack, Dictionary<Stage, TieBackStageDependentData>> dependentData, IDictionary<Stage, Stage> stagesMapping)
        {
            Dictionary<TieBack, Dictionary<Stage, TieBackStageDependentData>> result = new Dictionary<TieBack, Dictionary<Stage, TieBackStageDependentData>>();
            foreach (KeyValuePair<TieBack, Dictionary<Stage, TieBackStageDependentData>> keyValuePair in dependentData)
            {
                if (tiebackMapping.ContainsKey(keyValuePair.Key))
                {
                    TieBack currentTieBack = tiebackMapping[keyValuePair.Key];
                    // An inner dictionary is added for every mapped tieback even when none of its
                    // stages map, so the result can hold empty entries; if two original tiebacks
                    // map to the same clone, Dictionary.Add throws on the second.
                    result.Add(currentTieBack, new Dictionary<Stage, TieBackStageDependentData>());
                    foreach (KeyValuePair<Stage, TieBackStageDependentData>  valuePair in keyValuePair.Value)
                    {
                        Stage currentStage = valuePair.Key;
                        // Stages absent from stagesMapping are skipped silently; two original
                        // stages mapping to the same cloned stage would make Add throw.
                        if (stagesMapping.ContainsKey(currentStage))
                        {
                            Stage clonedStage = stagesMapping[currentStage];
                            result[currentTieBack].Add(clonedStage, CloneTieBackStageDependentData(valuePair.Value));
                        }
                    }
                }
            }
            return result;
        }
            
        /// <summary>
        /// Keeps the original TieBack and Stage objects as keys and only clones each per-stage
        /// value, so the result refers to the same elements and stages as the input.
        /// </summary>
        public Dictionary<TieBack, Dictionary<Stage, TieBackStageDependentData>> CloneTieBackDependentDataTO(Dictionary<TieBack, Dictionary<Stage, TieBackStageDependentData>> dependentData)
        {
            Dictionary<TieBack, Dictionary<Stage, TieBackStageDependentData>> result = new Dictionary<TieBack, Dictionary<Stage, TieBackStageDependentData>>();
            foreach (KeyValuePair<TieBack, Dictionary<Stage, TieBackStageDependentData>> keyValuePair in dependentData)
            {
                // Keys are reused unchanged, so Add cannot collide here beyond what the source
                // dictionary already allows.
                result.Add(keyValuePair.Key, new Dictionary<Stage, TieBackStageDependentData>());
                foreach (KeyValuePair<Stage, TieBackStageDependentData> valuePair in keyValuePair.Value)
                {
                    Stage currentStage = valuePair.Key;
                    result[keyValuePair.Key].Add(currentStage, CloneTieBackStageDependentData(valuePair.Value));
                }
            }
            return result;
        }
        

        /// <summary>
        /// Same remapping as for tiebacks, using geogridMapping for the outer key and stagesMapping
        /// for the inner one; unmapped geogrids and stages are dropped.
        /// </summary>
        public Dictionary<Geogrid, Dictionary<Stage, GeogridStageDependentData>> CloneGeogridDependentData(Dictionary<Geogrid, Dictionary<Stage, GeogridStageDependentData>> dependentData, IDictionary<Stage, Stage> stagesMapping)
        {
            Dictionary<Geogrid, Dictionary<Stage, GeogridStageDependentData>> result = new Dictionary<Geogrid, Dictionary<Stage, GeogridStageDependentData>>();
            foreach (KeyValuePair<Geogrid, Dictionary<Stage, GeogridStageDependentData>> keyValuePair in dependentData)
            {
                if (geogridMapping.ContainsKey(keyValuePair.Key))
                {
                    Geogrid currentGeogrid = geogridMapping[keyValuePair.Key];
                    // Mapped geogrids always get an inner dictionary, possibly empty when none of
                    // their stages are in stagesMapping.
                    result.Add(currentGeogrid, new Dictionary<Stage, GeogridStageDependentData>());
                    foreach (KeyValuePair<Stage, GeogridStageDependentData> valuePair in keyValuePair.Value)
                    {
                        Stage currentStage = valuePair.Key;
                        if (stagesMapping.ContainsKey(currentStage))
                        {
                            Stage clonedStage = stagesMapping[currentStage];
                            result[currentGeogrid].Add(clonedStage, CloneGeogridStageDependentData(valuePair.Value));
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Copies only the values, keeping the original geogrid and stage keys, for use where the
        /// result stays attached to the same objects.
        /// </summary>
        public Dictionary<Geogrid, Dictionary<Stage, GeogridStageDependentData>> CloneGeogridDependentDataTO(Dictionary<Geogrid, Dictionary<Stage, GeogridStageDependentData>> dependentData)
        {
            Dictionary<Geogrid, Dictionary<Stage, GeogridStageDependentData>> result = new Dictionary<Geogrid, Dictionary<Stage, GeogridStageDependentData>>();
            foreach (KeyValuePair<Geogrid, Dictionary<Stage, GeogridStageDependentData>> keyValuePair in dependentData)
            {
                result.Add(keyValuePair.Key, new Dictionary<Stage, GeogridStageDependentData>());
                foreach (KeyValuePair<Stage, GeogridStageDependentData> valuePair in keyValuePair.Value)
                {
                    Stage currentStage = valuePair.Key;
                    result[keyValuePair.Key].Add(currentStage, CloneGeogridStageDependentData(valuePair.Value));
                }
            }
            return result;
        }

        /// <summary>
        /// Same two-level remap for geopiles through geopileMapping and stagesMapping; the result
        /// holds only pairs where both the geopile and the stage have clones.
        /// </summary>
        public Dictionary<Geopile, Dictionary<Stage, GeopileStageDependentData>> CloneGeopileDependentData(Dictionary<Geopile, Dictionary<Stage, GeopileStageDependentData>> dependentData, IDictionary<Stage, Stage> stagesMapping)
        {
            Dictionary<Geopile, Dictionary<Stage, GeopileStageDependentData>> result = new Dictionary<Geopile, Dictionary<Stage, GeopileStageDependentData>>();
            foreach (KeyValuePair<Geopile, Dictionary<Stage, GeopileStageDependentData>> keyValuePair in dependentData)
            {
                if (geopileMapping.ContainsKey(keyValuePair.Key))
                {
                    Geopile currentGeopile = geopileMapping[keyValuePair.Key];
                    // As with the other element types, a geopile whose stages all fail to map
                    // still leaves an empty inner dictionary in the result.
                    result.Add(currentGeopile, new Dictionary<Stage, GeopileStageDependentData>());
                    foreach (KeyValuePair<Stage, GeopileStageDependentData> valuePair in keyValuePair.Value)
                    {
                        Stage currentStage = valuePair.Key;
                        if (stagesMapping.ContainsKey(currentStage))
                        {
                            Stage clonedStage = stagesMapping[currentStage];
                            result[currentGeopile].Add(clonedStage, CloneGeopileStageDependentData(valuePair.Value));
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Key-preserving variant for geopiles: each GeopileStageDependentData value is cloned
        /// while the Geopile and Stage keys are carried over as they are.
        /// </summary>
        public Dictionary<Geopile, Dictionary<Stage, GeopileStageDependentData>> CloneGeopileDependentDataTO(Dictionary<Geopile, Dictionary<Stage, GeopileStageDependentData>> dependentData)
        {
            Dictionary<Geopile, Dictionary<Stage, GeopileStageDependentData>> result = new Dictionary<Geopile, Dictionary<Stage, GeopileStageDependentData>>();
            foreach (KeyValuePair<Geopile, Dictionary<Stage, GeopileStageDependentData>> keyValuePair in dependentData)
            {
                result.Add(keyValuePair.Key, new Dictionary<Stage, GeopileStageDependentData>());
                foreach (KeyValuePair<Stage, GeopileStageDependentData> valuePair in keyValuePair.Value)
                {
                    Stage currentStage = valuePair.Key;
                    result[keyValuePair.Key].Add(currentStage, CloneGeopileStageDependentData(valuePair.Value));
                }
            }
            return result;
        }
        #endregion
    }
}
