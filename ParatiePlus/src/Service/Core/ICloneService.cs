/*
 * Declares the contract for copying the model of a design section. It covers single objects such
 * as soils, stages, supports and loads, and per-stage data tables keyed first by a model element
 * and then by Stage. Most table methods come in pairs: one takes an IDictionary<Stage, Stage>
 * mapping and a TO form takes none. A mapping is an input, so it must be built before any method
 * that needs it is called. The results of CloneStage and CloneTieBack can serve as its mapped
 * values. The interface holds no state, so any state shared between calls belongs to an
 * implementation.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core
{
    /// <summary>
    /// Interfaccia per il servizio di clonazione di oggetti.
    /// </summary>
    public interface ICloneService
    {
        /// <summary>
        /// Takes and returns a DesignSection with the same signature as DeepCloneDesignSection, so
        /// the types do not tell the two apart. A caller chooses between them by how deep a copy
        /// the implementation makes.
        /// </summary>
        DesignSection CloneDesignSection(DesignSection designSection);

        DesignSection DeepCloneDesignSection(DesignSection designSection);

        /// <summary>
        /// The single-object methods from here to CloneTopLine take one instance and return the
        /// same type, with no mapping argument. The caller therefore passes nothing that could
        /// redirect Stage references inside the copy.
        /// </summary>
        Soil CloneSoil(Soil soil);

        SoilLayer CloneSoilLayer(SoilLayer layer);

        SoilLayerStageDependentData CloneSoilLayerStageDependentData(SoilLayerStageDependentData data);

        /// <summary>
        /// A result of this method can be the value paired with its original Stage in the
        /// stagesMapping dictionaries that the table methods below take.
        /// </summary>
        Stage CloneStage(Stage stage);

        Water CloneWater(Water water);

        Surcharges CloneSurcharges(Surcharges surcharges);

        SlopeStabilityAnalysisProperty CloneSlopeStabilityAnalysisProperty(SlopeStabilityAnalysisProperty property);

        TopLine CloneTopLine(TopLine topLine);

        /// <summary>
        /// Stages are the keys and tie-back lists are the values, and the method gets a mapping for
        /// each. That lets both the keys and the list items of the result be objects other than
        /// those in the input. For example, a stage whose list holds 2 tie-backs involves one Stage
        /// entry and two TieBack entries across the mappings.
        /// </summary>
        Dictionary<Stage, List<TieBack>> CloneStageTieBackActivation(
            Dictionary<Stage, List<TieBack>> stageTieBackActivation,
            IDictionary<Stage, Stage> stagesMapping,
            IDictionary<TieBack, TieBack> tieBacksMapping);

        /// <summary>
        /// The outer key is the Wall and the inner key is the Stage, so 2 walls over 3 stages give
        /// up to 6 WallStageDependentData values. Only the Stage keys have a mapping parameter; no
        /// parameter maps the Wall keys.
        /// </summary>
        Dictionary<Wall, Dictionary<Stage, WallStageDependentData>> CloneWallDependentData(
            Dictionary<Wall, Dictionary<Stage, WallStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        /// <summary>
        /// Has the same table shape but no mapping parameter, so the inner Stage keys of the result
        /// cannot be switched to stages the caller supplies.
        /// </summary>
        Dictionary<Wall, Dictionary<Stage, WallStageDependentData>> CloneWallDependentDataTO(
            Dictionary<Wall, Dictionary<Stage, WallStageDependentData>> dependentData);

        /// <summary>
        /// Follows the same pairing as the Wall tables, keyed by WallElement and then Stage.
        /// </summary>
        Dictionary<WallElement, Dictionary<Stage, WallElementStageDependentData>> CloneWallElementDependentData(
            Dictionary<WallElement, Dictionary<Stage, WallElementStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<WallElement, Dictionary<Stage, WallElementStageDependentData>> CloneWallElementDependentDataTO(
            Dictionary<WallElement, Dictionary<Stage, WallElementStageDependentData>> dependentData);

        /// <summary>
        /// Works like the WallElement pair, with CombinedWallElement as the outer key.
        /// </summary>
        Dictionary<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>> CloneCombinedWallElementDependentData(
            Dictionary<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>> CloneCombinedWallElementDependentDataTO(
            Dictionary<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>> dependentData);

        /// <summary>
        /// Keyed by BaseMaterial, so one table can hold entries for any material type derived from
        /// it.
        /// </summary>
        Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> CloneMaterialDependentData(
            Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> CloneMaterialDependentDataTO(
            Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> dependentData);

        /// <summary>
        /// Unlike the other single-object methods, this one also takes a Stage mapping. Stage
        /// references reached while copying the property can then point at stages the caller
        /// supplies.
        /// </summary>
        AnalysisProperty CloneAnalysisProperty(AnalysisProperty analysisProperty, IDictionary<Stage, Stage> stagesMapping);

        AnalysisStratigraphy CloneAnalysisStratigraphy(AnalysisStratigraphy analysisStratigraphy);

        /// <summary>
        /// Uses a single-level table keyed by Stage alone, not by element then stage.
        /// CloneAnalysisPropertyDependentData copies one value of such a table.
        /// </summary>
        Dictionary<Stage, AnalysisPropertyStageDependentData> CloneAnalysisPropertyDependentDataTO(
            Dictionary<Stage, AnalysisPropertyStageDependentData> dependentData);

        AnalysisPropertyStageDependentData CloneAnalysisPropertyDependentData(AnalysisPropertyStageDependentData data);

        /// <summary>
        /// Slope data is keyed by AnalysisSoilLayer and then by Stage, with the same mapping and TO
        /// pairing as the wall tables.
        /// </summary>
        Dictionary<AnalysisSoilLayer, Dictionary<Stage, SlopeStageDependentData>> CloneSlopeDataDependentData(
            Dictionary<AnalysisSoilLayer, Dictionary<Stage, SlopeStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<AnalysisSoilLayer, Dictionary<Stage, SlopeStageDependentData>> CloneSlopeDataDependentDataTO(
            Dictionary<AnalysisSoilLayer, Dictionary<Stage, SlopeStageDependentData>> dependentData);

        /// <summary>
        /// Takes and returns a whole List&lt;PointXZ&gt; instead of working one point at a time.
        /// </summary>
        List<PointXZ> ClonePointXZList(List<PointXZ> points);

        /// <summary>
        /// Each support type from here to CloneWalerStageDependentData has one method for the
        /// object and one for a single per-stage record. These are the same record types the
        /// support tables further down hold per stage.
        /// </summary>
        TieBack CloneTieBack(TieBack tieBack);

        TieBackStageDependentData CloneTieBackStageDependentData(TieBackStageDependentData data);

        Strut CloneStrut(Strut strut);

        StrutStageDependentData CloneStrutStageDependentData(StrutStageDependentData data);

        Raker CloneRaker(Raker raker);

        RakerStageDependentData CloneRakerStageDependentData(RakerStageDependentData data);

        Slab CloneSlab(Slab slab);

        SlabStageDependentData CloneSlabStageDependentData(SlabStageDependentData data);

        FixedSupport CloneFixedSupport(FixedSupport fixedSupport);

        FixedSupportStageDependentData CloneFixedSupportStageDependentData(FixedSupportStageDependentData data);

        Spring CloneSpring(Spring spring);

        SpringStageDependentData CloneSpringStageDependentData(SpringStageDependentData data);

        Waler CloneWaler(Waler waler);

        WalerStageDependentData CloneWalerStageDependentData(WalerStageDependentData data);

        /// <summary>
        /// The support tables from here repeat the Wall pattern: a form with stagesMapping and a TO
        /// form without it. Neither form has a parameter that maps the support keys.
        /// </summary>
        Dictionary<TieBack, Dictionary<Stage, TieBackStageDependentData>> CloneTieBackDependentData(
            Dictionary<TieBack, Dictionary<Stage, TieBackStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<TieBack, Dictionary<Stage, TieBackStageDependentData>> CloneTieBackDependentDataTO(
            Dictionary<TieBack, Dictionary<Stage, TieBackStageDependentData>> dependentData);

        /// <summary>
        /// Geogrid appears here only through its tables and its per-stage record method; the
        /// interface has no method for copying a Geogrid on its own.
        /// </summary>
        Dictionary<Geogrid, Dictionary<Stage, GeogridStageDependentData>> CloneGeogridDependentData(
            Dictionary<Geogrid, Dictionary<Stage, GeogridStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<Geogrid, Dictionary<Stage, GeogridStageDependentData>> CloneGeogridDependentDataTO(
            Dictionary<Geogrid, Dictionary<Stage, GeogridStageDependentData>> dependentData);

        GeogridStageDependentData CloneGeogridStageDependentData(GeogridStageDependentData data);

        /// <summary>
        /// Geopile has table methods and a per-stage record method near the end, but no
        /// single-object method in this interface.
        /// </summary>
        Dictionary<Geopile, Dictionary<Stage, GeopileStageDependentData>> CloneGeopileDependentData(
            Dictionary<Geopile, Dictionary<Stage, GeopileStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<Geopile, Dictionary<Stage, GeopileStageDependentData>> CloneGeopileDependentDataTO(
            Dictionary<Geopile, Dictionary<Stage, GeopileStageDependentData>> dependentData);

        Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>> CloneWalerDependentData(
            Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>> CloneWalerDependentDataTO(
            Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>> dependentData);

        Dictionary<Strut, Dictionary<Stage, StrutStageDependentData>> CloneStrutDependentData(
            Dictionary<Strut, Dictionary<Stage, StrutStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<Strut, Dictionary<Stage, StrutStageDependentData>> CloneStrutDependentDataTO(
            Dictionary<Strut, Dictionary<Stage, StrutStageDependentData>> dependentData);

        Dictionary<Raker, Dictionary<Stage, RakerStageDependentData>> CloneRakerDependentData(
            Dictionary<Raker, Dictionary<Stage, RakerStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<Raker, Dictionary<Stage, RakerStageDependentData>> CloneRakerDependentDataTO(
            Dictionary<Raker, Dictionary<Stage, RakerStageDependentData>> dependentData);

        Dictionary<Slab, Dictionary<Stage, SlabStageDependentData>> CloneSlabDependentData(
            Dictionary<Slab, Dictionary<Stage, SlabStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<Slab, Dictionary<Stage, SlabStageDependentData>> CloneSlabDependentDataTO(
            Dictionary<Slab, Dictionary<Stage, SlabStageDependentData>> dependentData);


        Dictionary<FixedSupport, Dictionary<Stage, FixedSupportStageDependentData>> CloneFixedSupportDependentData(
            Dictionary<FixedSupport, Dictionary<Stage, FixedSupportStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<FixedSupport, Dictionary<Stage, FixedSupportStageDependentData>> CloneFixedSupportDependentDataTO(
            Dictionary<FixedSupport, Dictionary<Stage, FixedSupportStageDependentData>> dependentData);

        /// <summary>
        /// SlipRestraint has table methods and a per-stage record method, with no single-object
        /// method here.
        /// </summary>
        Dictionary<SlipRestraint, Dictionary<Stage, SlipRestraintStageDependentData>> CloneSlipRestraintDependentData(
            Dictionary<SlipRestraint, Dictionary<Stage, SlipRestraintStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<SlipRestraint, Dictionary<Stage, SlipRestraintStageDependentData>> CloneSlipRestraintDependentDataTO(
            Dictionary<SlipRestraint, Dictionary<Stage, SlipRestraintStageDependentData>> dependentData);

        Dictionary<Spring, Dictionary<Stage, SpringStageDependentData>> CloneSpringDependentData(
            Dictionary<Spring, Dictionary<Stage, SpringStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<Spring, Dictionary<Stage, SpringStageDependentData>> CloneSpringDependentDataTO(
            Dictionary<Spring, Dictionary<Stage, SpringStageDependentData>> dependentData);

        /// <summary>
        /// AnnularRing has the same layout as SlipRestraint: table methods plus a per-stage record
        /// method near the end.
        /// </summary>
        Dictionary<AnnularRing, Dictionary<Stage, AnnularRingStageDependentData>> CloneAnnularRingDependentData(
            Dictionary<AnnularRing, Dictionary<Stage, AnnularRingStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<AnnularRing, Dictionary<Stage, AnnularRingStageDependentData>> CloneAnnularRingDependentDataTO(
            Dictionary<AnnularRing, Dictionary<Stage, AnnularRingStageDependentData>> dependentData);

        /// <summary>
        /// The load types that follow each get one method for the object and a mapping and TO table
        /// pair. Four of them also get a per-stage record method near the end.
        /// </summary>
        PrescribedCondition ClonePrescribedCondition(PrescribedCondition prescribedCondition);

        SurfaceSurcharge CloneSurfaceSurcharge(SurfaceSurcharge surfaceSurcharge);

        SurfaceLineLoad CloneSurfaceLineLoad(SurfaceLineLoad surfaceLineLoad);

        WallSurcharge CloneWallSurcharge(WallSurcharge wallSurcharge);

        WallLineLoad CloneWallLineLoad(WallLineLoad wallLineLoad);

        Footing3D CloneFooting3D(Footing3D footing3D);

        /// <summary>
        /// The outer keys are PrescribedCondition objects, which the single-object method above can
        /// copy. The mapping argument still only covers the inner Stage keys.
        /// </summary>
        Dictionary<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>> ClonePrescribedConditionDependentData(
            Dictionary<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>> ClonePrescribedConditionDependentDataTO(
            Dictionary<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>> dependentData);

        Dictionary<SurfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData>> CloneSurfaceSurchargeDependentData(
            Dictionary<SurfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<SurfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData>> CloneSurfaceSurchargeDependentDataTO(
            Dictionary<SurfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData>> dependentData);

        Dictionary<SurfaceLineLoad, Dictionary<Stage, SurfaceLineLoadStageDependentData>> CloneSurfaceLineLoadDependentData(
            Dictionary<SurfaceLineLoad, Dictionary<Stage, SurfaceLineLoadStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<SurfaceLineLoad, Dictionary<Stage, SurfaceLineLoadStageDependentData>> CloneSurfaceLineLoadDependentDataTO(
            Dictionary<SurfaceLineLoad, Dictionary<Stage, SurfaceLineLoadStageDependentData>> dependentData);

        Dictionary<WallSurcharge, Dictionary<Stage, WallSurchargeStageDependentData>> CloneWallSurchargeDependentData(
            Dictionary<WallSurcharge, Dictionary<Stage, WallSurchargeStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<WallSurcharge, Dictionary<Stage, WallSurchargeStageDependentData>> CloneWallSurchargeDependentDataTO(
            Dictionary<WallSurcharge, Dictionary<Stage, WallSurchargeStageDependentData>> dependentData);

        Dictionary<WallLineLoad, Dictionary<Stage, WallLineLoadStageDependentData>> CloneWallLineLoadDependentData(
            Dictionary<WallLineLoad, Dictionary<Stage, WallLineLoadStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<WallLineLoad, Dictionary<Stage, WallLineLoadStageDependentData>> CloneWallLineLoadDependentDataTO(
            Dictionary<WallLineLoad, Dictionary<Stage, WallLineLoadStageDependentData>> dependentData);

        /// <summary>
        /// Footing3D follows the load pattern: a single-object method above, this table pair, and a
        /// per-stage record method near the end.
        /// </summary>
        Dictionary<Footing3D, Dictionary<Stage, Footing3DStageDependentData>> CloneFooting3DDependentData(
            Dictionary<Footing3D, Dictionary<Stage, Footing3DStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<Footing3D, Dictionary<Stage, Footing3DStageDependentData>> CloneFooting3DDependentDataTO(
            Dictionary<Footing3D, Dictionary<Stage, Footing3DStageDependentData>> dependentData);

        /// <summary>
        /// Building3D appears only in these two table methods. The mapping form can translate the
        /// Stage keys, but it has no parameter for the Building3D keys.
        /// </summary>
        Dictionary<Building3D, Dictionary<Stage, Building3DStageDependentData>> CloneBuilding3DDependentData(
            Dictionary<Building3D, Dictionary<Stage, Building3DStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping);

        Dictionary<Building3D, Dictionary<Stage, Building3DStageDependentData>> CloneBuilding3DDependentDataTO(
            Dictionary<Building3D, Dictionary<Stage, Building3DStageDependentData>> dependentData);

        /// <summary>
        /// The per-stage record methods from here each take and return one record with no Stage
        /// argument, so the stage a record belongs to stays with the table key and not with the
        /// call.
        /// </summary>
        WallElementStageDependentData CloneWallElementStageDependentData(WallElementStageDependentData data);

        CombinedWallElementStageDependentData CloneCombinedWallElementStageDependentData(
            CombinedWallElementStageDependentData data);

        AnnularRingStageDependentData CloneAnnularRingStageDependentData(AnnularRingStageDependentData data);

        /// <summary>
        /// Copies one value of the inner Wall tables, so a single WallStageDependentData can be
        /// copied without going through a whole Wall table.
        /// </summary>
        WallStageDependentData CloneWallStageDependentData(WallStageDependentData data);

        WallLineLoadStageDependentData CloneWallLineLoadStageDependentData(WallLineLoadStageDependentData data);

        SurfaceSurchargeStageDependentData CloneSurfaceSurchargeStageDependentData(SurfaceSurchargeStageDependentData data);

        WallSurchargeStageDependentData CloneWallSurchargeStageDependentData(WallSurchargeStageDependentData data);

        Footing3DStageDependentData CloneFooting3DStageDependentData(Footing3DStageDependentData data);

        /// <summary>
        /// Copies one record of the SlipRestraint tables, which have no single-object method for
        /// SlipRestraint here.
        /// </summary>
        SlipRestraintStageDependentData CloneSlipRestraintStageDependentData(SlipRestraintStageDependentData data);

        /// <summary>
        /// Copies one record of the Geopile tables, whose element type has no single-object method
        /// in this interface.
        /// </summary>
        GeopileStageDependentData CloneGeopileStageDependentData(GeopileStageDependentData data);
    }
}
