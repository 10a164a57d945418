/*
 * Holds one design section of the model: its extents, stratigraphy, stages, walls, structural
 * elements and loads. For each object kind it also holds a two-level dictionary of per-stage data,
 * keyed by the object and then by the stage. The constructors create every collection up front, so
 * callers can add to them without null checks, while references such as Stratigraphy,
 * AnalysisProperty and AnalysisStratigraphy are left for callers to assign. GetObjectListByType
 * and GetContainerByType map a type to the matching collection and return it as object, so the
 * caller must cast it to the shape it expects. IsElementVisible combines element, section,
 * material and wall flags with the shared ignoreVisibility switch, and
 * GetVisibleStructuralElementList filters the element list through it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class DesignSection : BaseModelObject
    {
        /// <summary>
        /// Creates every list and per-stage dictionary empty, so a new section has no stages or
        /// elements but no null collections either. Name, the bounds, Stratigraphy, both walls,
        /// AnalysisProperty, AnalysisStratigraphy, DesignProperty, SlopeAnalysisSelection and
        /// SelectedSubstructure stay null until assigned.
        /// </summary>
        public DesignSection()
        {
            StageList = new List<Stage>();
            StructuralElementList = new List<BaseStructuralElement>();
            PrescribeConditionList = new List<PrescribedCondition>();
            SurfaceSurchargeList = new List<SurfaceSurcharge>();
            SurfaceLineLoadList = new List<SurfaceLineLoad>();
            WallSurchargeList = new List<WallSurcharge>();
            WallLineLoadList = new List<WallLineLoad>();
            Building3DList = new List<Building3D>();
            Footing3DList = new List<Footing3D>();
            AreaLoad3DList = new List<AreaLoad3D>();

            StageWallDependentDataDictionary = new Dictionary<Wall, Dictionary<Stage, WallStageDependentData>>();
            StageWallElementDependentDataDictionary = new Dictionary<WallElement, Dictionary<Stage, WallElementStageDependentData>>();
            StageCombinedWallElementDependentDataDictionary = new Dictionary<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>>();
            StageTieBackDependentDataDictionary = new Dictionary<TieBack, Dictionary<Stage, TieBackStageDependentData>>();
            StageGeogridDependentDataDictionary = new Dictionary<Geogrid, Dictionary<Stage, GeogridStageDependentData>>();
            StageGeopileDependentDataDictionary = new Dictionary<Geopile, Dictionary<Stage, GeopileStageDependentData>>();
            StageWalerDependentDataDictionary = new Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>>();
            StageStrutDependentDataDictionary = new Dictionary<Strut, Dictionary<Stage, StrutStageDependentData>>();
            StageRakerDependentDataDictionary = new Dictionary<Raker, Dictionary<Stage, RakerStageDependentData>>();
            StageSlabDependentDataDictionary = new Dictionary<Slab, Dictionary<Stage, SlabStageDependentData>>();
            StageFixedSupportDependentDataDictionary = new Dictionary<FixedSupport, Dictionary<Stage, FixedSupportStageDependentData>>();
            StageSlipRestraintDependentDataDictionary = new Dictionary<SlipRestraint, Dictionary<Stage, SlipRestraintStageDependentData>>();
            StageSpringDependentDataDictionary = new Dictionary<Spring, Dictionary<Stage, SpringStageDependentData>>();
            StageAnnularRingDependentDataDictionary = new Dictionary<AnnularRing, Dictionary<Stage, AnnularRingStageDependentData>>();

            // Unlike the other per-stage containers this one is keyed by stage first and holds a
            // list of soil-layer data for each stage, so lookups go stage then list rather than
            // object then stage.
            StageSoilLayerStageDependentData = new Dictionary<Stage, List<SoilLayerStageDependentData>>();

            StagePrescribedConditionDependentDataDictionary = new Dictionary<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>>();
            StageSurfaceSurchargeDependentDataDictionary = new Dictionary<SurfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData>>();
            StageSurfaceLineLoadDependentDataDictionary = new Dictionary<SurfaceLineLoad, Dictionary<Stage, SurfaceLineLoadStageDependentData>>();
            StageWallSurchargeDependentDataDictionary = new Dictionary<WallSurcharge, Dictionary<Stage, WallSurchargeStageDependentData>>();
            StageWallLineLoadDependentDataDictionary = new Dictionary<WallLineLoad, Dictionary<Stage, WallLineLoadStageDependentData>>();
            StageBuilding3DDependentDataDictionary = new Dictionary<Building3D, Dictionary<Stage, Building3DStageDependentData>>();
            StageFooting3DDependentDataDictionary = new Dictionary<Footing3D, Dictionary<Stage, Footing3DStageDependentData>>();
            StageAreaLoad3DDependentDataDictionary = new Dictionary<AreaLoad3D, Dictionary<Stage, AreaLoad3DStageDependentData>>();
            StageMaterialDependentDataDictionary = new Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>>();

            DesignAssumptionList = new List<DesignAssumption>();
            // Keyed by analysis soil layer and then by stage; this is the container
            // GetContainerByType returns for AnalysisSoilLayer.
            StageSlopeAngleStageDependentData = new Dictionary<AnalysisSoilLayer, Dictionary<Stage, SlopeStageDependentData>>();

            // The option objects are created with their own defaults, so they are not null on a
            // new section.
            SeismicOptions = new SeismicOptions();
            Flac2DInterfaceProperties = new Flac2DInterfaceProperties();
        }
        /// <summary>
        /// Chains to the parameterless constructor first, so all collections exist before the
        /// supplied values are stored. The bounds are stored as given, without comparing XMin with
        /// XMax or ZMin with ZMax.
        /// </summary>
        public DesignSection(string name, PhysicalLength xmin, PhysicalLength xmax, PhysicalLength zmin, PhysicalLength zmax, bool axisymm, string selectedSubstructure) : this()
        {
            Name = name;
            XMin = xmin;
            XMax = xmax;
            ZMin = zmin;
            ZMax = zmax;
            Axisymm = axisymm;
            SelectedSubstructure = selectedSubstructure;
        }

        public string Name { get; set; }
        public PhysicalLength XMin { get; set; }
        public PhysicalLength XMax { get; set; }
        public PhysicalLength ZMin { get; set; }
        public PhysicalLength ZMax { get; set; }
        public bool Axisymm { get; set; }

        public Stratigraphy Stratigraphy { get; set; }
        /// <summary>
        /// ToString prints NULL for this list instead of throwing, because the setter can replace
        /// the list created by the constructor with null.
        /// </summary>
        public List<Stage> StageList { get; set; }

        /// <summary>
        /// No constructor assigns the two walls; ToString prints NULL for whichever is unset.
        /// </summary>
        public Wall WallLeft { get; set; }
        public Wall WallRight { get; set; }
        public List<BaseStructuralElement> StructuralElementList { get; set; }

        /// <summary>
        /// Initialised inline rather than in the constructor, which also makes it non-null on every
        /// construction path.
        /// </summary>
        public List<string> SubstructuresList { get; set; } = new List<string>();

        public List<PrescribedCondition> PrescribeConditionList { get; set; }
        public List<SurfaceSurcharge> SurfaceSurchargeList { get; set; }
        public List<SurfaceLineLoad> SurfaceLineLoadList { get; set; }
        public List<WallSurcharge> WallSurchargeList { get; set; }
        public List<WallLineLoad> WallLineLoadList { get; set; }

        public List<Building3D> Building3DList { get; set; }
        public List<Footing3D> Footing3DList { get; set; }
        public List<AreaLoad3D> AreaLoad3DList { get; set; }

        /// <summary>
        /// Each dictionary maps an object to a dictionary from stage to that object's data for the
        /// stage. An object with no outer entry has no stage data at all. GetContainerByType is the
        /// type-keyed route to these containers.
        /// </summary>
        public Dictionary<Wall, Dictionary<Stage, WallStageDependentData>> StageWallDependentDataDictionary { get; set; }
        public Dictionary<WallElement, Dictionary<Stage, WallElementStageDependentData>> StageWallElementDependentDataDictionary { get; set; }
        public Dictionary<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>> StageCombinedWallElementDependentDataDictionary { get; set; }
        public Dictionary<Stage, List<SoilLayerStageDependentData>> StageSoilLayerStageDependentData { get; set; }
        public Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>> StageWalerDependentDataDictionary { get; set; }
        public Dictionary<TieBack, Dictionary<Stage, TieBackStageDependentData>> StageTieBackDependentDataDictionary { get; set; }
        public Dictionary<Geogrid, Dictionary<Stage, GeogridStageDependentData>> StageGeogridDependentDataDictionary { get; set; }
        public Dictionary<Geopile, Dictionary<Stage, GeopileStageDependentData>> StageGeopileDependentDataDictionary { get; set; }
        public Dictionary<Strut, Dictionary<Stage, StrutStageDependentData>> StageStrutDependentDataDictionary { get; set; }
        public Dictionary<Raker, Dictionary<Stage, RakerStageDependentData>> StageRakerDependentDataDictionary { get; set; }
        public Dictionary<Slab, Dictionary<Stage, SlabStageDependentData>> StageSlabDependentDataDictionary { get; set; }
        public Dictionary<FixedSupport, Dictionary<Stage, FixedSupportStageDependentData>> StageFixedSupportDependentDataDictionary { get; set; }
        public Dictionary<Spring, Dictionary<Stage, SpringStageDependentData>> StageSpringDependentDataDictionary { get; set; }
        public Dictionary<SlipRestraint, Dictionary<Stage, SlipRestraintStageDependentData>> StageSlipRestraintDependentDataDictionary { get; set; }
        public Dictionary<AnnularRing, Dictionary<Stage, AnnularRingStageDependentData>> StageAnnularRingDependentDataDictionary { get; set; }
        public Dictionary<PrescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData>> StagePrescribedConditionDependentDataDictionary { get; set; }
        public Dictionary<SurfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData>> StageSurfaceSurchargeDependentDataDictionary { get; set; }
        public Dictionary<SurfaceLineLoad, Dictionary<Stage, SurfaceLineLoadStageDependentData>> StageSurfaceLineLoadDependentDataDictionary { get; set; }
        public Dictionary<WallSurcharge, Dictionary<Stage, WallSurchargeStageDependentData>> StageWallSurchargeDependentDataDictionary { get; set; }
        public Dictionary<WallLineLoad, Dictionary<Stage, WallLineLoadStageDependentData>> StageWallLineLoadDependentDataDictionary { get; set; }
        public Dictionary<Building3D, Dictionary<Stage, Building3DStageDependentData>> StageBuilding3DDependentDataDictionary { get; set; }
        public Dictionary<Footing3D, Dictionary<Stage, Footing3DStageDependentData>> StageFooting3DDependentDataDictionary { get; set; }
        public Dictionary<AreaLoad3D, Dictionary<Stage, AreaLoad3DStageDependentData>> StageAreaLoad3DDependentDataDictionary { get; set; }
        public Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> StageMaterialDependentDataDictionary { get; set; }

        /// <summary>
        /// Names every type for which GetContainerByType has a branch, 23 in all. Building3D,
        /// Footing3D and AreaLoad3D have per-stage dictionaries but are not listed, and
        /// GetContainerByType returns null for them. The readonly modifier fixes only the
        /// reference; the list contents can still change.
        /// </summary>
        public readonly List<System.Type> TypeListForStageDependentData = new List<System.Type>()
            {typeof(Wall), typeof(WallElement),typeof(CombinedWallElement), typeof(TieBack), typeof(Waler), typeof(Geogrid), typeof(Geopile), typeof(Strut), typeof(Raker), typeof(Slab), typeof(FixedSupport), typeof(Spring), typeof(SlipRestraint), typeof(AnnularRing),typeof(PrescribedCondition),typeof(SurfaceSurcharge), typeof(SurfaceLineLoad), typeof(WallSurcharge), typeof(WallLineLoad), typeof(BaseMaterial), typeof(AnalysisSoilLayer), typeof(SoilLayer), typeof(AnalysisProperty)
            };

        /// <summary>
        /// Names BaseStructuralElement once instead of each element type, matching the single
        /// StructuralElementList that GetObjectListByType returns for it.
        /// </summary>
        public readonly List<System.Type> TypeObjectList = new List<System.Type>()
            {typeof(Wall), typeof(BaseStructuralElement),typeof(PrescribedCondition),typeof(SurfaceSurcharge), typeof(SurfaceLineLoad), typeof(WallSurcharge), typeof(WallLineLoad), typeof(BaseMaterial), typeof(AnalysisSoilLayer), typeof(SoilLayer), typeof(AnalysisProperty)
            };

        /// <summary>
        /// Not created by the constructors. GetContainerByType reads its
        /// StageAnalysisPropertyDependentData, so it must be assigned before that lookup.
        /// </summary>
        public AnalysisProperty AnalysisProperty { get; set; }

        /// <summary>
        /// Supplies the left and right wall analysis layers that GetObjectListByType concatenates;
        /// the constructors do not create it either.
        /// </summary>
        public AnalysisStratigraphy AnalysisStratigraphy { get; set; }
        public List<DesignAssumption> DesignAssumptionList { get; set; }

        /// <summary>
        /// XmlSerializer skips this property. It is not written out, and on reading it keeps the
        /// empty dictionary that the parameterless constructor created.
        /// </summary>
        [XmlIgnore]
        public Dictionary<AnalysisSoilLayer, Dictionary<Stage, SlopeStageDependentData>> StageSlopeAngleStageDependentData { get; set; }

        public DesignProperty DesignProperty { get; set; }

        public SeismicOptions SeismicOptions { get; set; }
        public Flac2DInterfaceProperties Flac2DInterfaceProperties { get; set; }

        /// <summary>
        /// Neither constructor creates this dictionary, so it is null until assigned.
        /// </summary>
        public Dictionary<DesignAssumption, Dictionary<Stage, bool>> SlopeAnalysisSelection { get; set; }

        public string SelectedSubstructure { get; set; }

        /// <summary>
        /// Builds a one-line description by appending to a string. Null bounds print as empty text
        /// through the null-conditional calls. Each stage prints in order with its index, for
        /// example " StageList[0]:" followed by that stage's own ToString.
        /// </summary>
        public override string ToString()
        {
            string t = string.Empty; t += "[DesignSection -";

            t += " Name:" + Name;
            t += " XMin:" + XMin?.ToString();
            t += " XMax:" + XMax?.ToString();
            t += " ZMin:" + ZMin?.ToString();
            t += " ZMax:" + ZMax?.ToString();
            t += " Axisymm: " + Axisymm.ToString();

            if (StageList != null)
            {
                t += " StageList.Count:" + StageList.Count.ToString();
                for (int i = 0; i < StageList.Count; i++)
                {
                    t += " StageList[" + i.ToString() + "]:" + StageList[i]?.ToString();
                }
            }
            else
                t += " StageList:NULL";

            if (WallLeft != null)
                t += " LeftWall:" + WallLeft.ToString();
            else
                t += " LeftWall:NULL";

            if (WallRight != null)
                t += " RightWall:" + WallRight.ToString();
            else
                t += " RightWall:NULL";

            // The base object's description goes last, just before the closing bracket.
            t += " obj:" + base.ToString();

            t += "]";
            return t;
        }

        /// <summary>
        /// Matches the exact type with ==, so a subclass such as typeof(Strut) does not reach the
        /// BaseStructuralElement branch and gets null. Any type without a branch here also yields
        /// null. The returned object has a different shape in each branch: a list, a key
        /// collection, a freshly built list or a dictionary.
        /// </summary>
        public object GetObjectListByType(System.Type type)
        {
            if (type == typeof(BaseStructuralElement))
            {
                return StructuralElementList;
            }
            else if (type == typeof(PrescribedCondition))
            {
                return PrescribeConditionList;
            }
            else if (type == typeof(SurfaceSurcharge))
            {
                return SurfaceSurchargeList;
            }
            else if (type == typeof(SurfaceLineLoad))
            {
                return SurfaceLineLoadList;
            }
            else if (type == typeof(WallSurcharge))
            {
                return WallSurchargeList;
            }
            else if (type == typeof(WallLineLoad))
            {
                return WallLineLoadList;
            }
            else if (type == typeof(BaseMaterial))
            {
                // Returns the live key collection of the material dictionary. Only materials that
                // have a per-stage entry appear, and the collection changes as that dictionary
                // changes.
                return StageMaterialDependentDataDictionary.Keys;

            }
            else if (type == typeof(AnalysisSoilLayer))
            {
                // Builds a new list on each call, left-wall layers first and then right-wall
                // layers, so editing the result does not alter AnalysisStratigraphy.
                // AnalysisStratigraphy and both of its layer lists must be set, or this throws.
                var res = new List<AnalysisSoilLayer>();
                res.AddRange(AnalysisStratigraphy.LeftWallAnalysisLayers);
                res.AddRange(AnalysisStratigraphy.RightWallAnalysisLayers);
                return res;
            }
            else if (type == typeof(SoilLayer))
            {
                // Returns the stage-keyed soil-layer dictionary itself, not a list of layers; this
                // is the same object GetContainerByType gives for SoilLayer.
                return StageSoilLayerStageDependentData;
            }

            return null;
        }

        /// <summary>
        /// Returns the per-stage container for a type by exact match and covers each entry of
        /// TypeListForStageDependentData; unmatched types, subclasses included, yield null.
        /// AnalysisSoilLayer maps to the slope-angle dictionary. AnalysisProperty reaches into the
        /// AnalysisProperty object, which must have been assigned first.
        /// </summary>
        public object GetContainerByType(System.Type type)
        {
            if (type == typeof(Wall))
            {
                return StageWallDependentDataDictionary;
            }
            else if (type == typeof(WallElement))
            {
                return StageWallElementDependentDataDictionary;
            }
            else if (type == typeof(CombinedWallElement))
            {
                return StageCombinedWallElementDependentDataDictionary;
            }
            else if (type == typeof(TieBack))
            {
                return StageTieBackDependentDataDictionary;
            }
            else if (type == typeof(Geogrid))
            {
                return StageGeogridDependentDataDictionary;
            }
            else if (type == typeof(Geopile))
            {
                return StageGeopileDependentDataDictionary;
            }
            else if (type == typeof(Strut))
            {
                return StageStrutDependentDataDictionary;
            }
            else if (type == typeof(Raker))
            {
                return StageRakerDependentDataDictionary;
            }
            else if (type == typeof(Slab))
            {
                return StageSlabDependentDataDictionary;
            }
            else if (type == typeof(FixedSupport))
            {
                return StageFixedSupportDependentDataDictionary;
            }
            else if (type == typeof(Spring))
            {
                return StageSpringDependentDataDictionary;
            }
            else if (type == typeof(SlipRestraint))
            {
                return StageSlipRestraintDependentDataDictionary;
            }
            else if (type == typeof(AnnularRing))
            {
                return StageAnnularRingDependentDataDictionary;
            }
            else if (type == typeof(PrescribedCondition))
            {
                return StagePrescribedConditionDependentDataDictionary;
            }
            else if (type == typeof(SurfaceSurcharge))
            {
                return StageSurfaceSurchargeDependentDataDictionary;
            }
            else if (type == typeof(SurfaceLineLoad))
            {
                return StageSurfaceLineLoadDependentDataDictionary;
            }
            else if (type == typeof(WallSurcharge))
            {
                return StageWallSurchargeDependentDataDictionary;
            }
            else if (type == typeof(WallLineLoad))
            {
                return StageWallLineLoadDependentDataDictionary;
            }
            else if (type == typeof(BaseMaterial))
            {
                return StageMaterialDependentDataDictionary;
            }
            else if (type == typeof(AnalysisSoilLayer))
            {
                return StageSlopeAngleStageDependentData;
            }
            else if (type == typeof(SoilLayer))
            {
                return StageSoilLayerStageDependentData;
            }
            else if (type == typeof(Waler))
            {
                return StageWalerDependentDataDictionary;
            }
            else if (type == typeof(AnalysisProperty))
            {
                return AnalysisProperty.StageAnalysisPropertyDependentData;
            }

            return null;
        }
        /// <summary>
        /// Decides visibility by element kind and tests the branches in order, so the first
        /// matching type wins. The branches read the shared BaseModelObject.ignoreVisibility flag,
        /// which can let hidden walls and materials pass. Each branch applies the flag differently,
        /// so an element can still be hidden while the flag is set.
        /// </summary>
        public bool IsElementVisible(BaseStructuralElement elem)
        {
            if (elem is BaseWallElement)
            {
                var wall = (elem as BaseWallElement);
                // The section supplies the materials whose flags are combined below.
                var wallSection = wall.GetSection();

                // Special for reinforcement, because if no masters longitudinal reinforcements, it means it doesnt exist even if it has a material
                bool reinforcementVisibility = true;
                // When a cage with longitudinal bars exists, a missing rebar material hides the
                // element even when ignoreVisibility is set.
                if (wall.ReinforcementCage != null && wall.ReinforcementCage.LongitudinalReinforcements.Count > 0)
                {
                    reinforcementVisibility = (wallSection.SteelRebarMaterial != null) && (ignoreVisibility || wallSection.SteelRebarMaterial.IsVisible.Value.Value);
                }

                bool concreteVisibility = true;
                if (wallSection.ConcreteMaterial != null)
                    concreteVisibility = ignoreVisibility || wallSection.ConcreteMaterial.IsVisible.Value.Value;

                // Lagging concrete is checked only while concrete is still visible, so either
                // concrete material being hidden hides the element.
                if (concreteVisibility && wallSection.LaggingConcreteMaterial != null)
                    concreteVisibility = ignoreVisibility || wallSection.LaggingConcreteMaterial.IsVisible.Value.Value;

                bool steelVisibility = true;
                if (wallSection.SteelMaterial != null)
                    steelVisibility = ignoreVisibility || wallSection.SteelMaterial.IsVisible.Value.Value;

                // The wall must be enabled, and the element and its section visible, whatever
                // ignoreVisibility says; the flag only bypasses the wall's own visibility.
                // Example: ignoreVisibility true, an enabled but hidden wall, a visible element
                // and section, and hidden materials give true. The same case with the wall
                // disabled gives false.
                bool visible=  (wall.Wall.IsEnabled && (ignoreVisibility || wall.Wall.IsVisible.Value.Value) && wall.IsVisible.Value.Value && wallSection.IsVisible.Value.Value);
                return visible
                    && concreteVisibility
                    && reinforcementVisibility
                    && steelVisibility;
            }
            else if (elem is AnnularRing)
            {
                var annular = (elem as AnnularRing);

                // With ignoreVisibility set, a wall that is enabled or visible returns true at
                // once. A disabled, hidden wall falls through to the checks below. Without the
                // flag, the wall's state does not enter the result, and the ring, its section and
                // any non-null concrete and steel materials must all be visible.
                bool visible = (annular.Wall.IsEnabled && ignoreVisibility) || annular.Wall.IsVisible.Value.Value;
                if (visible && ignoreVisibility)
                    return true;

                if (annular.IsVisible.Value.Value && annular.Section.IsVisible.Value.Value)
                {
                    if ((annular.Section.ConcreteMaterial == null || annular.Section.ConcreteMaterial.IsVisible.Value.Value) &&
                                (annular.Section.SteelMaterial == null || annular.Section.SteelMaterial.IsVisible.Value.Value))
                        return true;
                }
                return false;
            }
            else if (elem is FixedSupport || elem is SlipRestraint || elem is Spring)
            {
                // dynamic defers member lookup to run time, so Wall and IsVisible are resolved on
                // the actual support type, and a missing member fails only when this line runs.
                dynamic s = null;
                if (elem is FixedSupport)
                    s = elem as FixedSupport;
                else if (elem is SlipRestraint)
                    s = elem as SlipRestraint;
                else if (elem is Spring)
                    s = elem as Spring;

                // The condition reduces to ignoreVisibility and (wall enabled or wall visible). In
                // every other case, including ignoreVisibility false, only the support's own flag
                // counts.
                if (((s.Wall.IsEnabled && ignoreVisibility) || (bool)s.Wall.IsVisible) && ignoreVisibility)
                    return true;
                return (bool)s.IsVisible;
            }
            else if (elem is Strut || elem is Slab || elem is Raker || elem is Geopile)
            {
                // Only Slab and Strut have a second wall checked; for Geopile and Raker
                // wallVisible stays true.
                bool wallVisible = true;
                dynamic strSection = null;
                if (elem is Geopile)
                    strSection = elem as Geopile;
                else if (elem is Raker)
                    strSection = elem as Raker;
                else if (elem is Slab)
                {
                    strSection = elem as Slab;
                    // The second wall counts when it is enabled under ignoreVisibility or when its
                    // own flag is set. A hidden second wall with ignoreVisibility false therefore
                    // hides the slab.
                    wallVisible = (strSection.SecondWall.IsEnabled && ignoreVisibility) || (bool)strSection.SecondWall.IsVisible;
                }
                else if (elem is Strut)
                {
                    strSection = elem as Strut;
                    wallVisible = (strSection.SecondWall.IsEnabled && ignoreVisibility) || (bool)strSection.SecondWall.IsVisible;
                }

                var strutSection = strSection.Section;
                // Without a section the element is hidden, whatever ignoreVisibility says.
                if (strutSection != null)
                {
                    bool concreteMaterialReinforcement = true;
                    if (strutSection.ConcreteMaterial != null)
                        concreteMaterialReinforcement = ignoreVisibility || (bool)strutSection.ConcreteMaterial.IsVisible;

                    // Lagging concrete is read only while the concrete result is still true, as in
                    // the wall branch.
                    if (concreteMaterialReinforcement && strutSection.LaggingConcreteMaterial != null)
                        concreteMaterialReinforcement = ignoreVisibility || (bool)strutSection.LaggingConcreteMaterial.IsVisible;

                    bool generalConcreteMaterial = true;
                    if (strutSection.SteelMaterial != null)
                        generalConcreteMaterial = ignoreVisibility || (bool)strutSection.SteelMaterial.IsVisible;

                    // With ignoreVisibility set, the element is shown when it has no first wall,
                    // or when its first wall is enabled or visible. Otherwise the first wall is
                    // not consulted and the final conjunction decides.
                    if (strSection.Wall != null)
                    {
                        bool firstWallVisible = (strSection.Wall.IsEnabled && ignoreVisibility) || (bool)strSection.Wall.IsVisible;
                        if (firstWallVisible && ignoreVisibility)
                            return true;
                    }
                    else if (ignoreVisibility)
                        return true;

                    // Example: a Strut with ignoreVisibility false, a visible element and section,
                    // no materials and a visible second wall gives true, even if its first wall is
                    // hidden.
                    return (bool)strSection.IsVisible
                        && (bool)strutSection.IsVisible
                        && concreteMaterialReinforcement
                        && generalConcreteMaterial
                        && wallVisible;
                }
                return false;
            }
            else if (elem is TieBack)
            {
                var tie = (elem as TieBack);
                
                bool visible = true;
                // With ignoreVisibility set the tieback is visible without any flag being read.
                // Otherwise each check runs only while the result is still true, so properties
                // such as Section are not read once something is hidden. The wall counts only when
                // it is present and enabled.
                if (!ignoreVisibility)
                {
                    if (tie.Wall != null && tie.Wall.IsEnabled)
                        visible = visible && tie.Wall.IsVisible.Value.Value;

                    if (visible)
                        visible = visible && tie.IsVisible.Value.Value;

                    if (visible && tie.Section.GroutConcreteMaterial != null)
                        visible = visible && tie.Section.GroutConcreteMaterial.IsVisible.Value.Value;

                    if (visible && tie.Section.StrandRebarMaterial != null)
                        visible = visible && tie.Section.StrandRebarMaterial.IsVisible.Value.Value;

                    if (visible)
                        visible = visible && tie.Section.IsVisible.Value.Value;
                }

                return visible;
            }
            else if (!BaseModelObject.ignoreVisibility)
            {
                // Any other element kind uses only its own flag.
                return (bool) elem.IsVisible;
            }

            // Reached only when ignoreVisibility is set and no earlier branch matched, so such
            // elements are shown.
            return true;
        }

        /// <summary>
        /// Filters StructuralElementList through IsElementVisible into a new list in the original
        /// order. An empty list gives an empty result, and the result reflects ignoreVisibility at
        /// the moment of the call.
        /// </summary>
        public List<BaseStructuralElement> GetVisibleStructuralElementList()
        {
            List<BaseStructuralElement> visibleElementList = new List<BaseStructuralElement>();
            foreach (var element in StructuralElementList)
            {
                if (IsElementVisible(element))
                    visibleElementList.Add(element);
            }
            return visibleElementList;
        }
    }
}
