/*
 * Issues integer Ids from one process-wide counter and repairs a project in which several objects
 * carry the same Id. AlignIdentifiers first walks the project in a fixed order through the Check
 * and Align helpers, and all of them feed CheckIds. CheckIds reserves each Id the first time it is
 * seen, raises the counter to the highest one, and queues any later object that carries a reserved
 * Id. Rebar diameters are pointed at matching catalogue Ids along the way. The queue is then
 * drained: materials get new Ids, each design section takes its queued objects out of its
 * stage-keyed dictionaries and puts them back under renewed Ids, queued stages are moved the same
 * way through every dictionary of their parent section, and the rest just get new Ids. Catalogue
 * entries are registered last.
 */
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Linq;

namespace ParatiePlusModel.Model
{
    /// <summary>
    /// Hands out integer Ids from one static counter shared by the whole process. It can also
    /// renumber a project so that objects sharing an Id get distinct ones while their per-stage
    /// data stays attached.
    /// </summary>
    public static class GuidGenerator
    {
        #region Fields

        /// <summary>
        /// Highest Id handed out or seen so far. It is shared by every caller, so concurrent use
        /// needs outside coordination.
        /// </summary>
        private static int _lastId;

        #endregion

        #region Methods

        /// <summary>
        /// After a reset the next Id is 1. Call it only when no earlier Ids still need to stay
        /// unique.
        /// </summary>
        public static void Reset()
        {
            // Only the counter is zeroed and no object is touched, so Ids already in use keep
            // their values and the next GenerateNewGuid call returns 1 even if some object has Id
            // 1. AlignIdentifiers raises the counter again through CheckIds before it hands out
            // any Id, so a renumbering pass run after a reset still stays above the project's
            // existing Ids.
            _lastId = 0;
        }

        /// <summary>
        /// Genera un nuovo Id.
        /// </summary>
        public static int GenerateNewGuid()
        {
            // The counter is raised first and the raised value is returned: with _lastId at 12 the
            // call stores and returns 13, and the next call returns 14. Nothing locks the
            // increment, so two threads calling at once can read the same value and get the same
            // Id. At int.MaxValue the increment overflows: in an unchecked context it wraps to
            // int.MinValue, and in a checked one it throws OverflowException.
            return ++_lastId;
        }

        /// <summary>
        /// A null project does nothing. The catalogues are optional. When given, they are used to
        /// match rebar diameters and their Ids are registered after the project's own objects.
        /// </summary>
        public static void AlignIdentifiers(Project project,
                                            System.Collections.Generic.List<Model.ModelObject.RebarDiameter> rebarDiameterCatalogForEU = null,
                                            System.Collections.Generic.List<Model.ModelObject.RebarDiameter> rebarDiameterCatalogForUS = null,
                                            System.Collections.Generic.List<Model.ModelObject.StrandDiameter> strandDiameterCatalog = null)
        {
            // With a null project the method returns without reading the catalogues or touching
            // _lastId, so catalogue Ids are not reserved either.
            if (project != null)
            {
                // usedId is a List, so each Contains check is linear and registration is quadratic
                // in the object count.
                var usedId = new System.Collections.Generic.List<int>();
                // Objects that were found with an Id already reserved, in the order CheckIds
                // reached them. Each one still carries its old Id until the drain below renews it.
                // Membership is later tested with List.Contains, which uses the objects' Equals,
                // and the drain removes entries as it handles them.
                var modelObjectToAlign = new System.Collections.Generic.List<Model.ModelObject.BaseModelObject>();
                // The project's own Id joins the maximum, so new Ids also stay above it. With
                // project Id 10 and objects 3, 5, 5, the duplicate 5 is renumbered to 11.
                _lastId = Math.Max(_lastId, project.Id);

                #region Project

                // The order of these calls decides which object keeps a shared Id. An object
                // checked earlier wins over a later one with the same Id. Design assumptions and
                // reinforcements are registered before everything else.
                AlignDesignAssumptionsId(project, ref usedId, ref modelObjectToAlign);

                // Besides registering rebar Ids, this step rewrites each rebar diameter's Id to
                // the matching catalogue entry's Id. Those diameter Ids are not checked for
                // duplicates here.
                AlignReinforcementsId(project, ref usedId, ref modelObjectToAlign, rebarDiameterCatalogForEU, rebarDiameterCatalogForUS);

                // Materials are registered right after the reinforcement pass. A material
                // therefore gives up a shared Id only to a design assumption, an assumption
                // property, a longitudinal reinforcement, a rebar or an earlier material. It keeps
                // the Id against every section, soil, stage, load, wall and structural element
                // checked later.
                CheckMaterialsId(project, ref usedId, ref modelObjectToAlign);
                // General sections and combined wall sections are registered here. Combined wall
                // sections are walked once more by CheckCombinedWallSectionsId further down the
                // sequence.
                CheckWallSectionsId(project, ref usedId, ref modelObjectToAlign);
                CheckSoilsId(project, ref usedId, ref modelObjectToAlign);
                // Soil layers, and then the soil-layer stage data items of every design section,
                // are registered before stratigraphies and design sections. On a shared Id the
                // layer or item keeps it, and the stratigraphy, section or stage is queued.
                CheckSoilLayersId(project, ref usedId, ref modelObjectToAlign);
                CheckStratigraphiesId(project, ref usedId, ref modelObjectToAlign);
                // Stages queued by this call are the only objects that the final pass renumbers
                // through AlignStageDependentData. Design sections and measures queued here get a
                // plain new Id in the final pass.
                CheckDesignSectionsAndStagesId(project, ref usedId, ref modelObjectToAlign);
                CheckPropertiesId(project, ref usedId, ref modelObjectToAlign);
                // Every structural element of every design section is registered here, after
                // materials, general and combined wall sections, soil data, design sections,
                // stages and properties, but before the walls themselves. A queued element is
                // later routed by its runtime type in the design-section loop.
                CheckStructuralElementsId(project, ref usedId, ref modelObjectToAlign);
                CheckWallsId(project, ref usedId, ref modelObjectToAlign);
                // This second walk over CombinedWallSectionList meets sections that
                // CheckWallSectionsId already registered. Because CheckIds compares Ids only, each
                // combined wall section is queued on this pass.
                CheckCombinedWallSectionsId(project, ref usedId, ref modelObjectToAlign);
                // Tie-back, annular-ring and waler sections are registered after structural
                // elements and walls, so they lose any Id they share with those.
                CheckTieBackSectionsId(project, ref usedId, ref modelObjectToAlign);
                CheckAnnularRingSectionsId(project, ref usedId, ref modelObjectToAlign);
                CheckWalerSectionsId(project, ref usedId, ref modelObjectToAlign);
                // All loads are registered after every section type, so a load loses a shared Id
                // to any of them. Within this call, the order of the load lists decides among
                // loads.
                CheckLoadsId(project, ref usedId, ref modelObjectToAlign);
                // Water data, slope properties, top lines and water lines come last among project
                // objects. They are the ones queued when they share an Id with anything registered
                // earlier.
                CheckWaterId(project, ref usedId, ref modelObjectToAlign);
                CheckSlopePropertiesId(project, ref usedId, ref modelObjectToAlign);
                // This call reads TopLine and its parts without checks, so every stage of every
                // design section needs a top line before AlignIdentifiers can finish.
                CheckTopLineId(project, ref usedId, ref modelObjectToAlign);
                CheckWaterLineId(project, ref usedId, ref modelObjectToAlign);
                #endregion
                #region StageDependentData

                // Each queued object that has per-stage data is renumbered through its design
                // section. That keeps its dictionary entry under the key with the new Id. Once
                // handled, it is removed from the queue so the final pass does not renumber it a
                // second time.
                // A queued material gets its new Id once here, before any design section re-files
                // its entries for it.
                foreach (var material in modelObjectToAlign.OfType<BaseMaterial>())
                {
                    // Materials are renumbered in queue order before any section is visited: with
                    // _lastId at 20 and two queued materials, they become 21 and 22.
                    // AlignMaterialAndDependentData never changes an Id itself, so without this
                    // loop their dictionary rebuilds would keep the old Ids.
                    material.Id = GenerateNewGuid();
                }

                // A null DesignSectionList skips this loop and leaves every queued object to the
                // final pass. The lists each section walks below are read without null checks, so
                // all of them must be non-null. Once a section handles an object it removes it
                // from the queue, so an object listed in two sections is renumbered by the first
                // of them only.
                foreach (var designSection in project.DesignSectionList ?? Enumerable.Empty<DesignSection>())
                {
                    // Each list is scanned against the queue with List.Contains, a linear search,
                    // so the cost of a list is its length times the queue length.
                    foreach (var areaLoad in designSection.AreaLoad3DList)
                    {
                        if (modelObjectToAlign.Contains(areaLoad))
                        {
                            // The section is passed in so the method reaches that section's own
                            // dictionary. An entry for the same object in another section's
                            // dictionary is not touched by this call.
                            AlignAreaLoad3DAndDependentData(designSection, areaLoad);
                            // Removing from modelObjectToAlign here is allowed because the loop
                            // enumerates the section's own list, not the queue. The object is
                            // removed even when the align method returned early on a null
                            // dictionary.
                            modelObjectToAlign.Remove(areaLoad);
                        }
                    }

                    // Buildings and footings below go through the same check, re-file and remove
                    // steps as area loads, each against its own typed dictionary.
                    foreach (var building in designSection.Building3DList)
                    {
                        if (modelObjectToAlign.Contains(building))
                        {
                            AlignBuilding3DAndDependentData(designSection, building);
                            modelObjectToAlign.Remove(building);
                        }
                    }

                    foreach (var footing in designSection.Footing3DList)
                    {
                        if (modelObjectToAlign.Contains(footing))
                        {
                            AlignFooting3DAndDependentData(designSection, footing);
                            modelObjectToAlign.Remove(footing);
                        }
                    }

                    // Queued elements are dispatched on their runtime type, and the first matching
                    // test wins. If a listed type derived from one tested earlier, the earlier
                    // branch would take it. An element whose type matches none of these tests
                    // stays queued and gets a plain new Id in the final pass, without any
                    // dictionary move.
                    foreach (var structuralElement in designSection.StructuralElementList)
                    {
                        if (modelObjectToAlign.Contains(structuralElement))
                        {
                            if (structuralElement is FixedSupport)
                            {
                                // Each branch casts to its own type, so the matching typed
                                // dictionary is the one searched, such as
                                // StageFixedSupportDependentDataDictionary for fixed supports.
                                AlignFixedSupportAndDependentData(designSection, (FixedSupport)structuralElement);
                                modelObjectToAlign.Remove(structuralElement);
                            }
                            else if (structuralElement is Raker)
                            {
                                AlignRakerAndDependentData(designSection, (Raker)structuralElement);
                                modelObjectToAlign.Remove(structuralElement);
                            }
                            else if (structuralElement is Slab)
                            {
                                AlignSlabAndDependentData(designSection, (Slab)structuralElement);
                                modelObjectToAlign.Remove(structuralElement);
                            }
                            else if (structuralElement is Spring)
                            {
                                AlignSpringAndDependentData(designSection, (Spring)structuralElement);
                                modelObjectToAlign.Remove(structuralElement);
                            }
                            else if (structuralElement is Strut)
                            {
                                AlignStrutAndDependentData(designSection, (Strut)structuralElement);
                                modelObjectToAlign.Remove(structuralElement);
                            }
                            else if (structuralElement is TieBack)
                            {
                                AlignTiebackAndDependentData(designSection, (TieBack)structuralElement);
                                modelObjectToAlign.Remove(structuralElement);
                            }
                            else if (structuralElement is WallElement)
                            {
                                // Wall elements go through
                                // StageWallElementDependentDataDictionary, separately from the
                                // Wall objects held in WallLeft and WallRight further down.
                                AlignWallElementAndDependentData(designSection, (WallElement)structuralElement);
                                modelObjectToAlign.Remove(structuralElement);
                            }
                            else if (structuralElement is AnnularRing)
                            {
                                AlignAnnularRingAndDependentData(designSection, (AnnularRing)structuralElement);
                                modelObjectToAlign.Remove(structuralElement);
                            }
                            else if (structuralElement is Waler)
                            {
                                AlignWalerAndDependentData(designSection, (Waler)structuralElement);
                                modelObjectToAlign.Remove(structuralElement);
                            }
                            else if (structuralElement is SlipRestraint)
                            {
                                AlignSlipRestraintAndDependentData(designSection, (SlipRestraint)structuralElement);
                                modelObjectToAlign.Remove(structuralElement);
                            }
                            else if (structuralElement is CombinedWallElement)
                            {
                                AlignCombinedWallElementAndDependentData(designSection, (CombinedWallElement)structuralElement);
                                modelObjectToAlign.Remove(structuralElement);
                            }
                            else if (structuralElement is Geogrid)
                            {
                                AlignGeogridAndDependentData(designSection, (Geogrid)structuralElement);
                                modelObjectToAlign.Remove(structuralElement);
                            }
                            else if (structuralElement is Geopile)
                            {
                                // Geopiles are the last of the thirteen types tested. A queued
                                // element that is none of them is not removed here.
                                AlignGeopileAndDependentData(designSection, (Geopile)structuralElement);
                                modelObjectToAlign.Remove(structuralElement);
                            }
                        }
                    }

                    // Materials belong to the project, not to a design section, and already carry
                    // their new Id. They are left in the queue after each call so every design
                    // section can move its own entry for them. The final pass skips materials by
                    // type.
                    foreach (var material in project.ConcreteMaterialList ?? Enumerable.Empty<BaseMaterial>())
                    {
                        if (modelObjectToAlign.Contains(material))
                        {
                            // A material that appears in two of these lists triggers two rebuilds
                            // of the same dictionary in this section. The second rebuild gives the
                            // same contents as the first.
                            AlignMaterialAndDependentData(designSection, material);
                        }
                    }

                    // Each material list is read through the null-coalescing fallback, so any of
                    // the five may be null here, as in CheckMaterialsId. The lists are visited
                    // concrete first, then steel, steel rebar, wood and user.
                    foreach (var material in project.SteelMaterialList ?? Enumerable.Empty<BaseMaterial>())
                    {
                        if (modelObjectToAlign.Contains(material))
                        {
                            AlignMaterialAndDependentData(designSection, material);
                        }
                    }

                    foreach (var material in project.SteelRebarMaterialList ?? Enumerable.Empty<BaseMaterial>())
                    {
                        if (modelObjectToAlign.Contains(material))
                        {
                            AlignMaterialAndDependentData(designSection, material);
                        }
                    }

                    foreach (var material in project.WoodMaterialList ?? Enumerable.Empty<BaseMaterial>())
                    {
                        if (modelObjectToAlign.Contains(material))
                        {
                            AlignMaterialAndDependentData(designSection, material);
                        }
                    }

                    foreach (var material in project.UserMaterialList ?? Enumerable.Empty<BaseMaterial>())
                    {
                        if (modelObjectToAlign.Contains(material))
                        {
                            AlignMaterialAndDependentData(designSection, material);
                        }
                    }

                    foreach (var prescribed in designSection.PrescribeConditionList)
                    {
                        // Prescribed conditions and the four load lists below were registered by
                        // CheckLoadsId from these same section lists. Every queued one of this
                        // section is therefore found here, unless an earlier section removed it
                        // first.
                        if (modelObjectToAlign.Contains(prescribed))
                        {
                            AlignPrescribedAndDependentData(designSection, prescribed);
                            modelObjectToAlign.Remove(prescribed);
                        }
                    }

                    foreach (var surfaceLineLoad in designSection.SurfaceLineLoadList)
                    {
                        if (modelObjectToAlign.Contains(surfaceLineLoad))
                        {
                            AlignSurfaceLineLoadAndDependentData(designSection, surfaceLineLoad);
                            modelObjectToAlign.Remove(surfaceLineLoad);
                        }
                    }

                    foreach (var surfaceSurcharge in designSection.SurfaceSurchargeList)
                    {
                        if (modelObjectToAlign.Contains(surfaceSurcharge))
                        {
                            AlignSurfaceSurchargeAndDependentData(designSection, surfaceSurcharge);
                            modelObjectToAlign.Remove(surfaceSurcharge);
                        }
                    }

                    // WallLeft and WallRight may be null, so they are checked before the queue
                    // lookup.
                    if (designSection.WallLeft != null && modelObjectToAlign.Contains(designSection.WallLeft))
                    {
                        // Both walls share StageWallDependentDataDictionary. If WallLeft and
                        // WallRight were the same instance, only the left call would run, because
                        // it removes the wall from the queue before the right check.
                        AlignWallAndDependentData(designSection, designSection.WallLeft);
                        modelObjectToAlign.Remove(designSection.WallLeft);
                    }

                    if (designSection.WallRight != null && modelObjectToAlign.Contains(designSection.WallRight))
                    {
                        AlignWallAndDependentData(designSection, designSection.WallRight);
                        modelObjectToAlign.Remove(designSection.WallRight);
                    }

                    // Wall line loads and wall surcharges follow the walls. They are handled like
                    // the surface loads above, each with its own dictionary.
                    foreach (var wallLineLoad in designSection.WallLineLoadList)
                    {
                        if (modelObjectToAlign.Contains(wallLineLoad))
                        {
                            AlignWallLineLoadAndDependentData(designSection, wallLineLoad);
                            modelObjectToAlign.Remove(wallLineLoad);
                        }
                    }

                    foreach (var wallSurcharge in designSection.WallSurchargeList)
                    {
                        if (modelObjectToAlign.Contains(wallSurcharge))
                        {
                            AlignWallSurchargeAndDependentData(designSection, wallSurcharge);
                            modelObjectToAlign.Remove(wallSurcharge);
                        }
                    }

                    // Stratigraphy must be non-null for every design section here, since its
                    // SoilLayers are read without a check.
                    foreach (var soilLayer in designSection.Stratigraphy.SoilLayers)
                    {
                        // Only layers of this section's own stratigraphy are handled. Queued
                        // soil-layer stage data items, and layers of stratigraphies that no
                        // section uses, stay in the queue and get a plain new Id in the final
                        // pass.
                        if (modelObjectToAlign.Contains(soilLayer))
                        {
                            AlignSoilLayerAndDependentData(designSection, soilLayer);
                            modelObjectToAlign.Remove(soilLayer);
                        }
                    }
                }

                // This iterates over a copy because measures and leaders are removed from the
                // queue inside the loop. Removing from the list being enumerated would throw.
                foreach (var mo in modelObjectToAlign.ToArray())
                {
                    // Stages are keys inside every per-stage dictionary of their design section.
                    // So a stage's Id changes only through AlignStageDependentData, which moves
                    // those entries along with it.
                    if (mo is Stage)
                    {
                        var stage = (Stage)mo;
                        // Queued stages are renumbered in queue order, which is the order
                        // CheckDesignSectionsAndStagesId met them. Each call renews one stage and
                        // moves only the entries of that stage's parent section.
                        AlignStageDependentData(stage);
                        // MeasureList and LeaderList may each be null, and that part is then
                        // skipped.
                        if (stage.MeasureList != null)
                        {
                            foreach (var measure in stage.MeasureList)
                            {
                                // Measures and leaders are renumbered here only if they were
                                // themselves queued as duplicates. Queued ones not reached this
                                // way fall to the general branch below, which also gives them a
                                // new Id.
                                if (modelObjectToAlign.Contains(measure))
                                {
                                    // A queued measure of this stage is renumbered right after the
                                    // stage. If the stage has just taken 30, the first such
                                    // measure becomes 31.
                                    AlignStageMeasure(measure);
                                    modelObjectToAlign.Remove(measure);
                                }
                            }
                        }

                        if (stage.LeaderList != null)
                        {
                            foreach (var leader in stage.LeaderList)
                            {
                                if (modelObjectToAlign.Contains(leader))
                                {
                                    AlignStageLeader(leader);
                                    modelObjectToAlign.Remove(leader);
                                }
                            }
                        }
                    }
                    else if (mo is not BaseMaterial)
                    {
                        // Whatever is still queued and is neither a stage nor a material gets a
                        // plain new Id here, with no dictionary entry moved. That includes
                        // sections, soils, stratigraphies, design sections, properties, rebars,
                        // water objects, line parts, stage surcharges, soil-layer stage data and
                        // structural elements of unmatched types.
                        mo.Id = GenerateNewGuid();
                    }
                }

                #endregion

                #region SubScructuralElementsWithoutSubDependentData

                // Catalogue entries are registered last, so Ids already claimed by project objects
                // take precedence. A catalogue entry sharing an Id with a project object is only
                // queued.
                CheckRebarDiameterCatalog(rebarDiameterCatalogForEU, ref usedId, ref modelObjectToAlign);
                // Registering catalogue entries raises _lastId to at least their largest Id, so
                // Ids handed out after AlignIdentifiers returns also stay above catalogue Ids. An
                // entry found in both rebar catalogues, or sharing an Id with an entry of the
                // earlier catalogue, is queued like any other repeat.
                CheckRebarDiameterCatalog(rebarDiameterCatalogForUS, ref usedId, ref modelObjectToAlign);
                // Strand diameters are registered after both rebar catalogues, so a strand entry
                // sharing an Id with a rebar entry is the one queued.
                CheckStarndDiameterCatalog(strandDiameterCatalog, ref usedId, ref modelObjectToAlign);

                #endregion
            }
        }

        /// <summary>
        /// A null catalogue is skipped. Entries are registered into the same Id space as the
        /// project objects.
        /// </summary>
        private static void CheckRebarDiameterCatalog(System.Collections.Generic.List<Model.ModelObject.RebarDiameter> list, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            // Returning early lets the caller pass any subset of the three catalogues.
            if (list == null) { return; }
            foreach (var rebarDiameterChassisCurveTable in list)
            {
                // Each entry goes through CheckIds, so a null entry inside the list is ignored
                // rather than failing.
                CheckIds(rebarDiameterChassisCurveTable, ref usedId, ref modelObjectToAlign);
            }
        }

        /// <summary>
        /// A null catalogue is skipped, as for rebar catalogues.
        /// </summary>
        private static void CheckStarndDiameterCatalog(System.Collections.Generic.List<Model.ModelObject.StrandDiameter> list, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            if (list == null) { return; }
            foreach (var rebarDiameterChassisCurveTable in list)
            {
                // Strand entries go into the same usedId list as the rebar entries and the project
                // objects.
                CheckIds(rebarDiameterChassisCurveTable, ref usedId, ref modelObjectToAlign);
            }
        }

        /// <summary>
        /// The slope dictionary is keyed by AnalysisSoilLayer, not by SoilLayer. So the entries
        /// moved are all analysis layers that reference this soil layer. They are taken out before
        /// the soil layer's Id changes and re-added with the same values afterwards.
        /// </summary>
        private static void AlignSoilLayerAndDependentData(DesignSection designSection, SoilLayer soilLayer)
        {
            var analysisSoilLayerListToRemove = new System.Collections.Generic.List<AnalysisSoilLayer>();
            var dictionaryListToAdd = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<Stage, SlopeStageDependentData>>();
            var dictionaryToAdd = new System.Collections.Generic.Dictionary<AnalysisSoilLayer, SlopeStageDependentData>();
            // Matches are collected first and removed afterwards, because the dictionary cannot be
            // changed while it is being walked. ElementAt also makes each step walk from the
            // start: quadratic in the entry count.
            for (int i = 0; i < designSection.StageSlopeAngleStageDependentData.Count; i++)
            {
                // ElementAt follows the dictionary's enumeration order, so index i picks the same
                // pair for Key and Value, because the dictionary is not changed inside this loop.
                var analysisSoilLayer = designSection.StageSlopeAngleStageDependentData.ElementAt(i).Key;
                var myStageSlopeAngleStageDependentData = designSection.StageSlopeAngleStageDependentData.ElementAt(i).Value;
                // Only entries whose analysis layer refers to this soil layer are moved. With
                // three analysis layers of which two refer to it, two entries are taken out and
                // re-added and the third is left in place.
                if (analysisSoilLayer.SoilLayer == soilLayer)
                {
                    analysisSoilLayerListToRemove.Add(analysisSoilLayer);
                    dictionaryListToAdd.Add(myStageSlopeAngleStageDependentData);
                }
            }

            foreach (var item in analysisSoilLayerListToRemove)
            {
                // The entries leave the dictionary before soilLayer.Id changes. So if the analysis
                // layer's hash or equality reads its soil layer's Id, they are still found under
                // the state they were inserted with.
                designSection.StageSlopeAngleStageDependentData.Remove(item);
            }

            // The Id is renewed even when no analysis layer refers to the soil layer. Both lists
            // are then empty and nothing is re-added.
            soilLayer.Id = GenerateNewGuid();

            // Both lists are filled together, so index i pairs each analysis layer with its own
            // per-stage data.
            for (int i = 0; i < analysisSoilLayerListToRemove.Count; i++)
            {
                // Add cannot hit an existing key here. Each analysis layer was removed above, and
                // the list holds each one once because it came from distinct dictionary keys.
                designSection.StageSlopeAngleStageDependentData.Add(analysisSoilLayerListToRemove[i], dictionaryListToAdd[i]);
            }
        }

        /// <summary>
        /// Same pattern for every AlignXxxAndDependentData method below. If the design section has
        /// no dictionary, the method returns before touching the Id, so the object keeps its
        /// duplicate Id here. Otherwise the entry is taken out under the old Id, the Id is renewed,
        /// and the entry is re-added under the renewed key.
        /// </summary>
        private static void AlignAreaLoad3DAndDependentData(DesignSection designSection, AreaLoad3D areaLoad)
        {
            if (designSection.StageAreaLoad3DDependentDataDictionary == null) { return; }
            var id = areaLoad.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, AreaLoad3DStageDependentData>();
            // The lookup and removal run while the object still carries its old Id. So if its hash
            // or equality reads the Id, the entry is found where it was inserted.
            if (designSection.StageAreaLoad3DDependentDataDictionary.ContainsKey(areaLoad))
            {
                // The stage-keyed inner dictionary is carried over by reference and re-added as
                // is. Its Stage keys and values are not changed.
                stageDependentInfo = designSection.StageAreaLoad3DDependentDataDictionary[areaLoad];
                designSection.StageAreaLoad3DDependentDataDictionary.Remove(areaLoad);
            }

            // With _lastId at 40 the area load becomes 41, and the object it shared an Id with
            // keeps the old value.
            areaLoad.Id = GenerateNewGuid();

            // An object with no entry, or an empty one, is not re-added, so renumbering never
            // creates an empty entry.
            if (stageDependentInfo.Count > 0)
            {
                designSection.StageAreaLoad3DDependentDataDictionary.Add(areaLoad, stageDependentInfo);
            }
        }

        /// <summary>
        /// Buildings go through the area-load sequence on StageBuilding3DDependentDataDictionary.
        /// It is reached only for a building that is both in the section's Building3DList and still
        /// queued.
        /// </summary>
        private static void AlignBuilding3DAndDependentData(DesignSection designSection, Building3D building)
        {
            if (designSection.StageBuilding3DDependentDataDictionary == null) { return; }
            var id = building.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, Building3DStageDependentData>();
            if (designSection.StageBuilding3DDependentDataDictionary.ContainsKey(building))
            {
                stageDependentInfo = designSection.StageBuilding3DDependentDataDictionary[building];
                designSection.StageBuilding3DDependentDataDictionary.Remove(building);
            }

            building.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageBuilding3DDependentDataDictionary.Add(building, stageDependentInfo);
            }
        }

        /// <summary>
        /// Fixed supports arrive from the structural-element type chain. Their entry in
        /// StageFixedSupportDependentDataDictionary leaves under the old Id and returns under the
        /// new one if it held at least one stage.
        /// </summary>
        private static void AlignFixedSupportAndDependentData(DesignSection designSection, FixedSupport fixedSupport)
        {
            if (designSection.StageFixedSupportDependentDataDictionary == null) { return; }
            var id = fixedSupport.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, FixedSupportStageDependentData>();
            if (designSection.StageFixedSupportDependentDataDictionary.ContainsKey(fixedSupport))
            {
                stageDependentInfo = designSection.StageFixedSupportDependentDataDictionary[fixedSupport];
                designSection.StageFixedSupportDependentDataDictionary.Remove(fixedSupport);
            }

            fixedSupport.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageFixedSupportDependentDataDictionary.Add(fixedSupport, stageDependentInfo);
            }
        }

        /// <summary>
        /// Footings from Footing3DList are re-filed in StageFooting3DDependentDataDictionary. A
        /// footing that had no entry there still gets a new Id, but no entry is created for it.
        /// </summary>
        private static void AlignFooting3DAndDependentData(DesignSection designSection, Footing3D footing3D)
        {
            if (designSection.StageFooting3DDependentDataDictionary == null) { return; }
            var id = footing3D.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, Footing3DStageDependentData>();
            if (designSection.StageFooting3DDependentDataDictionary.ContainsKey(footing3D))
            {
                stageDependentInfo = designSection.StageFooting3DDependentDataDictionary[footing3D];
                designSection.StageFooting3DDependentDataDictionary.Remove(footing3D);
            }

            footing3D.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageFooting3DDependentDataDictionary.Add(footing3D, stageDependentInfo);
            }
        }

        /// <summary>
        /// Called once per design section for each queued material, after the material's Id has
        /// been renewed. Each call re-files only that section's entries.
        /// </summary>
        private static void AlignMaterialAndDependentData(DesignSection designSection, BaseMaterial material)
        {
            // A section without a material dictionary is skipped, and the materials keep the new
            // Ids given before the section loop.
            if (designSection.StageMaterialDependentDataDictionary == null) { return; }
            var id = material.Id;
            // Every entry is re-added so that each key is filed under its current Id.
            var stageDependentInfo = designSection.StageMaterialDependentDataDictionary.ToList();
            designSection.StageMaterialDependentDataDictionary.Clear();
            foreach (var item in stageDependentInfo)
            {
                // All keys are re-added, not only this material. The result is the same whichever
                // queued material triggered the call, and repeated calls for several materials
                // yield the same contents.
                designSection.StageMaterialDependentDataDictionary.Add(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Prescribed conditions from PrescribeConditionList are re-filed in
        /// StagePrescribedConditionDependentDataDictionary. A null dictionary makes the call return
        /// before the Id changes, and the caller still removes the condition from the queue.
        /// </summary>
        private static void AlignPrescribedAndDependentData(DesignSection designSection, PrescribedCondition prescribed)
        {
            if (designSection.StagePrescribedConditionDependentDataDictionary == null) { return; }
            var id = prescribed.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, PrescribedConditionStageDependentData>();
            if (designSection.StagePrescribedConditionDependentDataDictionary.ContainsKey(prescribed))
            {
                stageDependentInfo = designSection.StagePrescribedConditionDependentDataDictionary[prescribed];
                designSection.StagePrescribedConditionDependentDataDictionary.Remove(prescribed);
            }

            prescribed.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StagePrescribedConditionDependentDataDictionary.Add(prescribed, stageDependentInfo);
            }
        }

        /// <summary>
        /// Rakers come from the structural-element chain and are re-filed in
        /// StageRakerDependentDataDictionary. The inner stage dictionary is carried over as the
        /// same object.
        /// </summary>
        private static void AlignRakerAndDependentData(DesignSection designSection, Raker raker)
        {
            if (designSection.StageRakerDependentDataDictionary == null) { return; }
            var id = raker.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, RakerStageDependentData>();
            if (designSection.StageRakerDependentDataDictionary.ContainsKey(raker))
            {
                stageDependentInfo = designSection.StageRakerDependentDataDictionary[raker];
                designSection.StageRakerDependentDataDictionary.Remove(raker);
            }

            raker.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageRakerDependentDataDictionary.Add(raker, stageDependentInfo);
            }
        }

        /// <summary>
        /// Slabs use StageSlabDependentDataDictionary. An entry whose inner dictionary is empty is
        /// dropped, because it is removed and then not re-added.
        /// </summary>
        private static void AlignSlabAndDependentData(DesignSection designSection, Slab slab)
        {
            if (designSection.StageSlabDependentDataDictionary == null) { return; }
            var id = slab.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, SlabStageDependentData>();
            if (designSection.StageSlabDependentDataDictionary.ContainsKey(slab))
            {
                stageDependentInfo = designSection.StageSlabDependentDataDictionary[slab];
                designSection.StageSlabDependentDataDictionary.Remove(slab);
            }

            slab.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageSlabDependentDataDictionary.Add(slab, stageDependentInfo);
            }
        }

        /// <summary>
        /// Springs use StageSpringDependentDataDictionary. The Id is renewed only when that
        /// dictionary exists in the section.
        /// </summary>
        private static void AlignSpringAndDependentData(DesignSection designSection, Spring spring)
        {
            if (designSection.StageSpringDependentDataDictionary == null) { return; }
            var id = spring.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, SpringStageDependentData>();
            if (designSection.StageSpringDependentDataDictionary.ContainsKey(spring))
            {
                stageDependentInfo = designSection.StageSpringDependentDataDictionary[spring];
                designSection.StageSpringDependentDataDictionary.Remove(spring);
            }

            spring.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageSpringDependentDataDictionary.Add(spring, stageDependentInfo);
            }
        }

        /// <summary>
        /// Struts use StageStrutDependentDataDictionary. With _lastId at 55, a queued strut becomes
        /// 56 and its stage data follows it under the new key.
        /// </summary>
        private static void AlignStrutAndDependentData(DesignSection designSection, Strut strut)
        {
            if (designSection.StageStrutDependentDataDictionary == null) { return; }
            var id = strut.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, StrutStageDependentData>();
            if (designSection.StageStrutDependentDataDictionary.ContainsKey(strut))
            {
                stageDependentInfo = designSection.StageStrutDependentDataDictionary[strut];
                designSection.StageStrutDependentDataDictionary.Remove(strut);
            }

            strut.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageStrutDependentDataDictionary.Add(strut, stageDependentInfo);
            }
        }

        /// <summary>
        /// Surface line loads from SurfaceLineLoadList use
        /// StageSurfaceLineLoadDependentDataDictionary and are handled after prescribed conditions
        /// in the section loop.
        /// </summary>
        private static void AlignSurfaceLineLoadAndDependentData(DesignSection designSection, SurfaceLineLoad surfaceLineLoad)
        {
            if (designSection.StageSurfaceLineLoadDependentDataDictionary == null) { return; }
            var id = surfaceLineLoad.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, SurfaceLineLoadStageDependentData>();
            if (designSection.StageSurfaceLineLoadDependentDataDictionary.ContainsKey(surfaceLineLoad))
            {
                stageDependentInfo = designSection.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad];
                designSection.StageSurfaceLineLoadDependentDataDictionary.Remove(surfaceLineLoad);
            }

            surfaceLineLoad.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageSurfaceLineLoadDependentDataDictionary.Add(surfaceLineLoad, stageDependentInfo);
            }
        }

        /// <summary>
        /// Surface surcharges use StageSurfaceSurchargeDependentDataDictionary and are handled
        /// right after surface line loads.
        /// </summary>
        private static void AlignSurfaceSurchargeAndDependentData(DesignSection designSection, SurfaceSurcharge surfaceSurcharge)
        {
            if (designSection.StageSurfaceSurchargeDependentDataDictionary == null) { return; }
            var id = surfaceSurcharge.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, SurfaceSurchargeStageDependentData>();
            if (designSection.StageSurfaceSurchargeDependentDataDictionary.ContainsKey(surfaceSurcharge))
            {
                stageDependentInfo = designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge];
                designSection.StageSurfaceSurchargeDependentDataDictionary.Remove(surfaceSurcharge);
            }

            surfaceSurcharge.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageSurfaceSurchargeDependentDataDictionary.Add(surfaceSurcharge, stageDependentInfo);
            }
        }

        /// <summary>
        /// Tie-backs use StageTieBackDependentDataDictionary. Tie-back sections are separate
        /// objects registered by CheckTieBackSectionsId, and this method does not move them.
        /// </summary>
        private static void AlignTiebackAndDependentData(DesignSection designSection, TieBack tieback)
        {
            if (designSection.StageTieBackDependentDataDictionary == null) { return; }
            var id = tieback.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, TieBackStageDependentData>();
            if (designSection.StageTieBackDependentDataDictionary.ContainsKey(tieback))
            {
                stageDependentInfo = designSection.StageTieBackDependentDataDictionary[tieback];
                designSection.StageTieBackDependentDataDictionary.Remove(tieback);
            }

            tieback.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageTieBackDependentDataDictionary.Add(tieback, stageDependentInfo);
            }
        }

        /// <summary>
        /// Geogrids use StageGeogridDependentDataDictionary, with the same sequence as every other
        /// structural element type.
        /// </summary>
        private static void AlignGeogridAndDependentData(DesignSection designSection, Geogrid geogrid)
        {
            if (designSection.StageGeogridDependentDataDictionary == null) { return; }
            var id = geogrid.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, GeogridStageDependentData>();
            if (designSection.StageGeogridDependentDataDictionary.ContainsKey(geogrid))
            {
                stageDependentInfo = designSection.StageGeogridDependentDataDictionary[geogrid];
                designSection.StageGeogridDependentDataDictionary.Remove(geogrid);
            }

            geogrid.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageGeogridDependentDataDictionary.Add(geogrid, stageDependentInfo);
            }
        }

        /// <summary>
        /// Geopiles, the last type in the structural-element chain, use
        /// StageGeopileDependentDataDictionary.
        /// </summary>
        private static void AlignGeopileAndDependentData(DesignSection designSection, Geopile geopile)
        {
            if (designSection.StageGeopileDependentDataDictionary == null) { return; }
            var id = geopile.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, GeopileStageDependentData>();
            if (designSection.StageGeopileDependentDataDictionary.ContainsKey(geopile))
            {
                stageDependentInfo = designSection.StageGeopileDependentDataDictionary[geopile];
                designSection.StageGeopileDependentDataDictionary.Remove(geopile);
            }

            geopile.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageGeopileDependentDataDictionary.Add(geopile, stageDependentInfo);
            }
        }

        /// <summary>
        /// Walls use StageWallDependentDataDictionary and are reached through WallLeft and
        /// WallRight, so at most two calls happen per section.
        /// </summary>
        private static void AlignWallAndDependentData(DesignSection designSection, Wall wall)
        {
            if (designSection.StageWallDependentDataDictionary == null) { return; }
            var id = wall.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, WallStageDependentData>();
            if (designSection.StageWallDependentDataDictionary.ContainsKey(wall))
            {
                stageDependentInfo = designSection.StageWallDependentDataDictionary[wall];
                designSection.StageWallDependentDataDictionary.Remove(wall);
            }

            wall.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageWallDependentDataDictionary.Add(wall, stageDependentInfo);
            }
        }

        /// <summary>
        /// Wall elements are structural elements and use StageWallElementDependentDataDictionary,
        /// which is separate from the dictionary of the walls themselves.
        /// </summary>
        private static void AlignWallElementAndDependentData(DesignSection designSection, WallElement wallElement)
        {
            if (designSection.StageWallElementDependentDataDictionary == null) { return; }
            var id = wallElement.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, WallElementStageDependentData>();
            if (designSection.StageWallElementDependentDataDictionary.ContainsKey(wallElement))
            {
                stageDependentInfo = designSection.StageWallElementDependentDataDictionary[wallElement];
                designSection.StageWallElementDependentDataDictionary.Remove(wallElement);
            }

            wallElement.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageWallElementDependentDataDictionary.Add(wallElement, stageDependentInfo);
            }
        }

        /// <summary>
        /// Combined wall elements use StageCombinedWallElementDependentDataDictionary. Combined
        /// wall sections are different objects and are not moved here.
        /// </summary>
        private static void AlignCombinedWallElementAndDependentData(DesignSection designSection, CombinedWallElement combinedWallElement)
        {
            if (designSection.StageCombinedWallElementDependentDataDictionary == null) { return; }
            var id = combinedWallElement.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, CombinedWallElementStageDependentData>();
            if (designSection.StageCombinedWallElementDependentDataDictionary.ContainsKey(combinedWallElement))
            {
                stageDependentInfo = designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElement];
                designSection.StageCombinedWallElementDependentDataDictionary.Remove(combinedWallElement);
            }

            combinedWallElement.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageCombinedWallElementDependentDataDictionary.Add(combinedWallElement, stageDependentInfo);
            }
        }

        /// <summary>
        /// Slip restraints use StageSlipRestraintDependentDataDictionary and are reached from the
        /// structural-element chain.
        /// </summary>
        private static void AlignSlipRestraintAndDependentData(DesignSection designSection, SlipRestraint spliRestraint)
        {
            if (designSection.StageSlipRestraintDependentDataDictionary == null) { return; }
            var id = spliRestraint.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, SlipRestraintStageDependentData>();
            if (designSection.StageSlipRestraintDependentDataDictionary.ContainsKey(spliRestraint))
            {
                stageDependentInfo = designSection.StageSlipRestraintDependentDataDictionary[spliRestraint];
                designSection.StageSlipRestraintDependentDataDictionary.Remove(spliRestraint);
            }

            spliRestraint.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageSlipRestraintDependentDataDictionary.Add(spliRestraint, stageDependentInfo);
            }
        }

        /// <summary>
        /// Annular rings use StageAnnularRingDependentDataDictionary. Their sections, registered by
        /// CheckAnnularRingSectionsId, are not moved by this method.
        /// </summary>
        private static void AlignAnnularRingAndDependentData(DesignSection designSection, AnnularRing annularRing)
        {
            if (designSection.StageAnnularRingDependentDataDictionary == null) { return; }
            var id = annularRing.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, AnnularRingStageDependentData>();
            if (designSection.StageAnnularRingDependentDataDictionary.ContainsKey(annularRing))
            {
                stageDependentInfo = designSection.StageAnnularRingDependentDataDictionary[annularRing];
                designSection.StageAnnularRingDependentDataDictionary.Remove(annularRing);
            }

            annularRing.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageAnnularRingDependentDataDictionary.Add(annularRing, stageDependentInfo);
            }
        }

        /// <summary>
        /// Walers use StageWalerDependentDataDictionary. Their rebar diameters were given catalogue
        /// Ids earlier and are not renumbered here.
        /// </summary>
        private static void AlignWalerAndDependentData(DesignSection designSection, Waler waler)
        {
            if (designSection.StageWalerDependentDataDictionary == null) { return; }
            var id = waler.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, WalerStageDependentData>();
            if (designSection.StageWalerDependentDataDictionary.ContainsKey(waler))
            {
                stageDependentInfo = designSection.StageWalerDependentDataDictionary[waler];
                designSection.StageWalerDependentDataDictionary.Remove(waler);
            }

            waler.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageWalerDependentDataDictionary.Add(waler, stageDependentInfo);
            }
        }

        /// <summary>
        /// Wall line loads from WallLineLoadList use StageWallLineLoadDependentDataDictionary and
        /// are handled after both walls.
        /// </summary>
        private static void AlignWallLineLoadAndDependentData(DesignSection designSection, WallLineLoad wallLineLoad)
        {
            if (designSection.StageWallLineLoadDependentDataDictionary == null) { return; }
            var id = wallLineLoad.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, WallLineLoadStageDependentData>();
            if (designSection.StageWallLineLoadDependentDataDictionary.ContainsKey(wallLineLoad))
            {
                stageDependentInfo = designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad];
                designSection.StageWallLineLoadDependentDataDictionary.Remove(wallLineLoad);
            }

            wallLineLoad.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageWallLineLoadDependentDataDictionary.Add(wallLineLoad, stageDependentInfo);
            }
        }

        /// <summary>
        /// Wall surcharges use StageWallSurchargeDependentDataDictionary and are the last loads
        /// re-filed in each section, just before soil layers.
        /// </summary>
        private static void AlignWallSurchargeAndDependentData(DesignSection designSection, WallSurcharge wallSurcharge)
        {
            if (designSection.StageWallSurchargeDependentDataDictionary == null) { return; }
            var id = wallSurcharge.Id;
            var stageDependentInfo = new System.Collections.Generic.Dictionary<Stage, WallSurchargeStageDependentData>();
            if (designSection.StageWallSurchargeDependentDataDictionary.ContainsKey(wallSurcharge))
            {
                stageDependentInfo = designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge];
                designSection.StageWallSurchargeDependentDataDictionary.Remove(wallSurcharge);
            }

            wallSurcharge.Id = GenerateNewGuid();

            if (stageDependentInfo.Count > 0)
            {
                designSection.StageWallSurchargeDependentDataDictionary.Add(wallSurcharge, stageDependentInfo);
            }
        }

        /// <summary>
        /// Moves every per-stage entry for this stage out of the design section's dictionaries,
        /// changes the stage's Id, then puts the entries back. Each entry is taken out while the
        /// stage key still carries its old Id. It is added again only after the Id changes, so no
        /// dictionary holds a key whose Id changed after insertion.
        /// </summary>
        private static void AlignStageDependentData(Stage stage)
        {
            // The old Id serves only as the key under which the soil-layer list is parked until
            // the stage is renumbered.
            var oldIdOfStage = stage.Id;
            // Parent must be the owning design section. All of its per-stage dictionaries must be
            // non-null, because each one is enumerated without a check.
            var designSection = stage.Parent;

            // Each local dictionary is keyed by the object and holds only this stage's value for
            // it, so one stage moves at a time.
            var areaLoas3DDictionary = new System.Collections.Generic.Dictionary<AreaLoad3D, AreaLoad3DStageDependentData>();
            // The section loop has already re-filed queued objects and rebuilt material
            // dictionaries, so the outer keys enumerated here sit under the Ids they were inserted
            // with. The objects used as local keys keep their Ids during this method.
            foreach (var item in designSection.StageAreaLoad3DDependentDataDictionary)
            {
                // The indexer requires every object in this dictionary to have an entry for the
                // stage. A missing entry raises KeyNotFoundException and leaves the dictionaries
                // partly moved. The same rule holds for each block below except the slope data.
                areaLoas3DDictionary.Add(item.Key, designSection.StageAreaLoad3DDependentDataDictionary[item.Key][stage]);
                // Removing from the inner dictionary while enumerating the outer one is allowed,
                // since the outer dictionary is not changed.
                designSection.StageAreaLoad3DDependentDataDictionary[item.Key].Remove(stage);
            }
            // Every block follows the area-load pattern on its own dictionary, so the blocks are
            // independent and their order does not affect the result.
            var building3DDictionary = new System.Collections.Generic.Dictionary<Building3D, Building3DStageDependentData>();
            foreach (var item in designSection.StageBuilding3DDependentDataDictionary)
            {
                building3DDictionary.Add(item.Key, designSection.StageBuilding3DDependentDataDictionary[item.Key][stage]);
                designSection.StageBuilding3DDependentDataDictionary[item.Key].Remove(stage);
            }
            var fixedSupportDictionary = new System.Collections.Generic.Dictionary<FixedSupport, FixedSupportStageDependentData>();
            foreach (var item in designSection.StageFixedSupportDependentDataDictionary)
            {
                fixedSupportDictionary.Add(item.Key, designSection.StageFixedSupportDependentDataDictionary[item.Key][stage]);
                designSection.StageFixedSupportDependentDataDictionary[item.Key].Remove(stage);
            }
            var slipRestraintDictionary = new System.Collections.Generic.Dictionary<SlipRestraint, SlipRestraintStageDependentData>();
            foreach (var item in designSection.StageSlipRestraintDependentDataDictionary)
            {
                slipRestraintDictionary.Add(item.Key, designSection.StageSlipRestraintDependentDataDictionary[item.Key][stage]);
                designSection.StageSlipRestraintDependentDataDictionary[item.Key].Remove(stage);
            }
            var footing3DDictionary = new System.Collections.Generic.Dictionary<Footing3D, Footing3DStageDependentData>();
            foreach (var item in designSection.StageFooting3DDependentDataDictionary)
            {
                footing3DDictionary.Add(item.Key, designSection.StageFooting3DDependentDataDictionary[item.Key][stage]);
                designSection.StageFooting3DDependentDataDictionary[item.Key].Remove(stage);
            }
            // This runs after every queued material got its new Id and each section rebuilt its
            // material dictionary, so lookups by item.Key find the rebuilt entries.
            var materialDependentDictionary = new System.Collections.Generic.Dictionary<BaseMaterial, MaterialStageDependentData>();
            foreach (var item in designSection.StageMaterialDependentDataDictionary)
            {
                materialDependentDictionary.Add(item.Key, designSection.StageMaterialDependentDataDictionary[item.Key][stage]);
                designSection.StageMaterialDependentDataDictionary[item.Key].Remove(stage);
            }
            var prescribedConditionDictionary = new System.Collections.Generic.Dictionary<PrescribedCondition, PrescribedConditionStageDependentData>();
            foreach (var item in designSection.StagePrescribedConditionDependentDataDictionary)
            {
                prescribedConditionDictionary.Add(item.Key, designSection.StagePrescribedConditionDependentDataDictionary[item.Key][stage]);
                designSection.StagePrescribedConditionDependentDataDictionary[item.Key].Remove(stage);
            }
            var rakerDictionary = new System.Collections.Generic.Dictionary<Raker, RakerStageDependentData>();
            foreach (var item in designSection.StageRakerDependentDataDictionary)
            {
                rakerDictionary.Add(item.Key, designSection.StageRakerDependentDataDictionary[item.Key][stage]);
                designSection.StageRakerDependentDataDictionary[item.Key].Remove(stage);
            }
            var slabDictionary = new System.Collections.Generic.Dictionary<Slab, SlabStageDependentData>();
            foreach (var item in designSection.StageSlabDependentDataDictionary)
            {
                slabDictionary.Add(item.Key, designSection.StageSlabDependentDataDictionary[item.Key][stage]);
                designSection.StageSlabDependentDataDictionary[item.Key].Remove(stage);
            }
            var walerDictionary = new System.Collections.Generic.Dictionary<Waler, WalerStageDependentData>();
            foreach (var item in designSection.StageWalerDependentDataDictionary)
            {
                walerDictionary.Add(item.Key, designSection.StageWalerDependentDataDictionary[item.Key][stage]);
                designSection.StageWalerDependentDataDictionary[item.Key].Remove(stage);
            }
            var annularRingDictionary = new System.Collections.Generic.Dictionary<AnnularRing, AnnularRingStageDependentData>();
            foreach (var item in designSection.StageAnnularRingDependentDataDictionary)
            {
                annularRingDictionary.Add(item.Key, designSection.StageAnnularRingDependentDataDictionary[item.Key][stage]);
                designSection.StageAnnularRingDependentDataDictionary[item.Key].Remove(stage);
            }
            // Soil-layer data is a list per stage rather than per object, so it is parked under
            // the old stage Id. StageSoilLayerStageDependentData must contain the stage, or the
            // indexer throws.
            var soilLayrDictionary = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<SoilLayerStageDependentData>>();
            soilLayrDictionary.Add(oldIdOfStage, designSection.StageSoilLayerStageDependentData[stage]);
            designSection.StageSoilLayerStageDependentData.Remove(stage);
            // Slope data is gathered per analysis soil layer, and the same analysis layers serve
            // as keys when the data is re-added below.
            var slopeStageDependentDataDictionary = new System.Collections.Generic.Dictionary<AnalysisSoilLayer, SlopeStageDependentData>();
            foreach (var item in designSection.StageSlopeAngleStageDependentData)
            {
                var analysisSoilLayer = item.Key;
                var stagesDependentData = item.Value;
                // Unlike the other blocks, slope data is optional per stage. Analysis soil layers
                // without an entry for this stage are skipped rather than failing.
                if (stagesDependentData.ContainsKey(stage))
                {
                    slopeStageDependentDataDictionary.Add(analysisSoilLayer, stagesDependentData[stage]);
                    // Removing from the inner dictionary is allowed here for the same reason as in
                    // the other blocks: only the outer slope dictionary is being enumerated.
                    stagesDependentData.Remove(stage);
                }
            }
            var springDictionary = new System.Collections.Generic.Dictionary<Spring, SpringStageDependentData>();
            foreach (var item in designSection.StageSpringDependentDataDictionary)
            {
                springDictionary.Add(item.Key, designSection.StageSpringDependentDataDictionary[item.Key][stage]);
                designSection.StageSpringDependentDataDictionary[item.Key].Remove(stage);
            }
            var strutDictionary = new System.Collections.Generic.Dictionary<Strut, StrutStageDependentData>();
            foreach (var item in designSection.StageStrutDependentDataDictionary)
            {
                strutDictionary.Add(item.Key, designSection.StageStrutDependentDataDictionary[item.Key][stage]);
                designSection.StageStrutDependentDataDictionary[item.Key].Remove(stage);
            }
            var surfaceLineLoadDictionary = new System.Collections.Generic.Dictionary<SurfaceLineLoad, SurfaceLineLoadStageDependentData>();
            foreach (var item in designSection.StageSurfaceLineLoadDependentDataDictionary)
            {
                surfaceLineLoadDictionary.Add(item.Key, designSection.StageSurfaceLineLoadDependentDataDictionary[item.Key][stage]);
                designSection.StageSurfaceLineLoadDependentDataDictionary[item.Key].Remove(stage);
            }
            var surfaceSurchaigeDictionary = new System.Collections.Generic.Dictionary<SurfaceSurcharge, SurfaceSurchargeStageDependentData>();
            foreach (var item in designSection.StageSurfaceSurchargeDependentDataDictionary)
            {
                surfaceSurchaigeDictionary.Add(item.Key, designSection.StageSurfaceSurchargeDependentDataDictionary[item.Key][stage]);
                designSection.StageSurfaceSurchargeDependentDataDictionary[item.Key].Remove(stage);
            }
            var tiebackDictionary = new System.Collections.Generic.Dictionary<TieBack, TieBackStageDependentData>();
            foreach (var item in designSection.StageTieBackDependentDataDictionary)
            {
                tiebackDictionary.Add(item.Key, designSection.StageTieBackDependentDataDictionary[item.Key][stage]);
                designSection.StageTieBackDependentDataDictionary[item.Key].Remove(stage);
            }
            var geogridDictionary = new System.Collections.Generic.Dictionary<Geogrid, GeogridStageDependentData>();
            foreach (var item in designSection.StageGeogridDependentDataDictionary)
            {
                geogridDictionary.Add(item.Key, designSection.StageGeogridDependentDataDictionary[item.Key][stage]);
                designSection.StageGeogridDependentDataDictionary[item.Key].Remove(stage);
            }
            var geopileDictionary = new System.Collections.Generic.Dictionary<Geopile, GeopileStageDependentData>();
            foreach (var item in designSection.StageGeopileDependentDataDictionary)
            {
                geopileDictionary.Add(item.Key, designSection.StageGeopileDependentDataDictionary[item.Key][stage]);
                designSection.StageGeopileDependentDataDictionary[item.Key].Remove(stage);
            }
            var wallDictionary = new System.Collections.Generic.Dictionary<Wall, WallStageDependentData>();
            foreach (var item in designSection.StageWallDependentDataDictionary)
            {
                wallDictionary.Add(item.Key, designSection.StageWallDependentDataDictionary[item.Key][stage]);
                designSection.StageWallDependentDataDictionary[item.Key].Remove(stage);
            }
            var wallElementDictionary = new System.Collections.Generic.Dictionary<WallElement, WallElementStageDependentData>();
            foreach (var item in designSection.StageWallElementDependentDataDictionary)
            {
                wallElementDictionary.Add(item.Key, designSection.StageWallElementDependentDataDictionary[item.Key][stage]);
                designSection.StageWallElementDependentDataDictionary[item.Key].Remove(stage);
            }
            var combinedWallElementDictionary = new System.Collections.Generic.Dictionary<CombinedWallElement, CombinedWallElementStageDependentData>();
            foreach (var item in designSection.StageCombinedWallElementDependentDataDictionary)
            {
                combinedWallElementDictionary.Add(item.Key, designSection.StageCombinedWallElementDependentDataDictionary[item.Key][stage]);
                designSection.StageCombinedWallElementDependentDataDictionary[item.Key].Remove(stage);
            }
            var wallLinLoadDictionary = new System.Collections.Generic.Dictionary<WallLineLoad, WallLineLoadStageDependentData>();
            foreach (var item in designSection.StageWallLineLoadDependentDataDictionary)
            {
                wallLinLoadDictionary.Add(item.Key, designSection.StageWallLineLoadDependentDataDictionary[item.Key][stage]);
                designSection.StageWallLineLoadDependentDataDictionary[item.Key].Remove(stage);
            }
            var wallSurchargeDictionary = new System.Collections.Generic.Dictionary<WallSurcharge, WallSurchargeStageDependentData>();
            foreach (var item in designSection.StageWallSurchargeDependentDataDictionary)
            {
                wallSurchargeDictionary.Add(item.Key, designSection.StageWallSurchargeDependentDataDictionary[item.Key][stage]);
                designSection.StageWallSurchargeDependentDataDictionary[item.Key].Remove(stage);
            }

            // The Id changes only after every entry keyed by this stage has been removed. All
            // re-adds below happen after it.
            stage.Id = GenerateNewGuid();
            foreach (var item in areaLoas3DDictionary)
            {
                // The outer key still exists, because only the inner stage entry was removed. So
                // the indexer finds it, and Add cannot hit a duplicate, since the old entry is
                // gone.
                designSection.StageAreaLoad3DDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            // The re-adds run in a different order from the removals. That does not matter,
            // because each block writes only to its own dictionary.
            foreach (var item in building3DDictionary)
            {
                designSection.StageBuilding3DDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            foreach (var item in fixedSupportDictionary)
            {
                designSection.StageFixedSupportDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            foreach (var item in slipRestraintDictionary)
            {
                designSection.StageSlipRestraintDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            foreach (var item in footing3DDictionary)
            {
                designSection.StageFooting3DDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            // Material entries go back under the same outer keys that were read above, so each
            // material again holds one inner entry for this stage.
            foreach (var item in materialDependentDictionary)
            {
                designSection.StageMaterialDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            foreach (var item in prescribedConditionDictionary)
            {
                designSection.StagePrescribedConditionDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            foreach (var item in rakerDictionary)
            {
                designSection.StageRakerDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            foreach (var item in slabDictionary)
            {
                designSection.StageSlabDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            foreach (var item in walerDictionary)
            {
                designSection.StageWalerDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            foreach (var item in annularRingDictionary)
            {
                designSection.StageAnnularRingDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            // The stage goes back only into the analysis layers it was taken from. Layers that had
            // no entry for this stage still have none.
            foreach (var item in slopeStageDependentDataDictionary)
            {
                var analysisSoilLayer = item.Key;
                var slopeStageDependentData = item.Value;
                designSection.StageSlopeAngleStageDependentData[analysisSoilLayer].Add(stage, slopeStageDependentData);
            }
            // The list parked under the old stage Id is reattached to the renumbered stage.
            designSection.StageSoilLayerStageDependentData.Add(stage, soilLayrDictionary[oldIdOfStage]);
            foreach (var item in springDictionary)
            {
                designSection.StageSpringDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            foreach (var item in strutDictionary)
            {
                designSection.StageStrutDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            foreach (var item in surfaceLineLoadDictionary)
            {
                designSection.StageSurfaceLineLoadDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            foreach (var item in surfaceSurchaigeDictionary)
            {
                designSection.StageSurfaceSurchargeDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            foreach (var item in tiebackDictionary)
            {
                designSection.StageTieBackDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            foreach (var item in geogridDictionary)
            {
                designSection.StageGeogridDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            foreach (var item in geopileDictionary)
            {
                designSection.StageGeopileDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            foreach (var item in wallDictionary)
            {
                designSection.StageWallDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            foreach (var item in wallElementDictionary)
            {
                designSection.StageWallElementDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            foreach (var item in combinedWallElementDictionary)
            {
                designSection.StageCombinedWallElementDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            foreach (var item in wallLinLoadDictionary)
            {
                designSection.StageWallLineLoadDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
            // After the last block, every dictionary that held this stage holds it again under the
            // new Id, with the same values as before.
            foreach (var item in wallSurchargeDictionary)
            {
                designSection.StageWallSurchargeDependentDataDictionary[item.Key].Add(stage, item.Value);
            }
        }

        /// <summary>
        /// Measures carry no per-stage dictionary entries, so a new Id is enough.
        /// </summary>
        private static void AlignStageMeasure(Measure measure)
        {
            // Only the measure's Id changes: with _lastId at 64 the measure becomes 65.
            measure.Id = GenerateNewGuid();
        }

        /// <summary>
        /// Leaders carry no per-stage dictionary entries, so a new Id is enough.
        /// </summary>
        private static void AlignStageLeader(Leader leader)
        {
            // Only the leader's Id changes: with _lastId at 30 it becomes 31.
            leader.Id = GenerateNewGuid();
        }

        /// <summary>
        /// Any of the five material lists may be null. Materials checked here keep their Ids over
        /// later objects sharing them.
        /// </summary>
        private static void CheckMaterialsId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            // Steel is registered before concrete here, while the section loop visits concrete
            // first. This registration order decides which material keeps a shared Id: a steel and
            // a concrete material both at 4 leave the concrete one queued.
            if (project.SteelMaterialList != null)
            {
                foreach (var steelMaterial in project.SteelMaterialList)
                {
                    // Each material goes through CheckIds, so null entries in a list are ignored
                    // rather than failing.
                    CheckIds(steelMaterial, ref usedId, ref modelObjectToAlign);
                }
            }

            if (project.ConcreteMaterialList != null)
            {
                foreach (var concreteMaterial in project.ConcreteMaterialList)
                {
                    CheckIds(concreteMaterial, ref usedId, ref modelObjectToAlign);
                }
            }

            if (project.SteelRebarMaterialList != null)
            {
                foreach (var steelMaterial in project.SteelRebarMaterialList)
                {
                    CheckIds(steelMaterial, ref usedId, ref modelObjectToAlign);
                }
            }

            if (project.WoodMaterialList != null)
            {
                foreach (var woodMaterial in project.WoodMaterialList)
                {
                    CheckIds(woodMaterial, ref usedId, ref modelObjectToAlign);
                }
            }

            if (project.UserMaterialList != null)
            {
                foreach (var userMaterial in project.UserMaterialList)
                {
                    // User materials are registered last of the five lists, so a user material
                    // loses a shared Id to any other material.
                    CheckIds(userMaterial, ref usedId, ref modelObjectToAlign);
                }
            }
        }

        /// <summary>
        /// Registers general and combined wall sections.
        /// </summary>
        private static void CheckWallSectionsId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            // A null list is skipped, so a project without general sections still registers its
            // combined wall sections.
            if (project.GeneralSectionList != null)
            {
                foreach (var generalSection in project.GeneralSectionList)
                {
                    CheckIds(generalSection, ref usedId, ref modelObjectToAlign);
                }
            }

            if (project.CombinedWallSectionList != null)
            {
                foreach (var combinedSection in project.CombinedWallSectionList)
                {
                    CheckIds(combinedSection, ref usedId, ref modelObjectToAlign);
                }
            }
        }

        private static void CheckTieBackSectionsId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            // Tie-back sections are registered after walls and structural elements, and a null
            // list is skipped.
            if (project.TieBackSectionList != null)
            {
                foreach (var section in project.TieBackSectionList)
                {
                    CheckIds(section, ref usedId, ref modelObjectToAlign);
                }
            }
        }

        /// <summary>
        /// Walks CombinedWallSectionList, which CheckWallSectionsId also walks. Whichever pass sees
        /// a given object second finds its Id already in usedId.
        /// </summary>
        private static void CheckCombinedWallSectionsId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            if (project.CombinedWallSectionList != null)
            {
                foreach (var section in project.CombinedWallSectionList)
                {
                    CheckIds(section, ref usedId, ref modelObjectToAlign);
                }
            }
        }

        private static void CheckAnnularRingSectionsId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            // Annular-ring sections come after tie-back sections and before waler sections in the
            // sequence.
            if (project.AnnularRingSectionList != null)
            {
                foreach (var section in project.AnnularRingSectionList)
                {
                    CheckIds(section, ref usedId, ref modelObjectToAlign);
                }
            }
        }

        private static void CheckWalerSectionsId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            // Waler sections are the last sections registered, so they are queued on any Id clash
            // with an object registered earlier.
            if (project.WalerSectionList != null)
            {
                foreach (var section in project.WalerSectionList)
                {
                    CheckIds(section, ref usedId, ref modelObjectToAlign);
                }
            }
        }

        private static void CheckSoilsId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            // Soils follow the materials and wall sections, so a soil sharing an Id with either is
            // queued.
            if (project.SoilList != null)
            {
                foreach (var soil in project.SoilList)
                {
                    CheckIds(soil, ref usedId, ref modelObjectToAlign);
                }
            }
        }

        /// <summary>
        /// Soil layers of every stratigraphy are registered, then each soil-layer stage data item
        /// in every design section. That way duplicates among the per-stage lists are caught as
        /// well.
        /// </summary>
        private static void CheckSoilLayersId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            // Each stratigraphy's SoilLayers is read without a null check, so it must be non-null.
            if (project.StratigraphyList != null)
            {
                foreach (var stratigraphy in project.StratigraphyList)
                {
                    foreach (var soilLayer in stratigraphy.SoilLayers)
                    {
                        CheckIds(soilLayer, ref usedId, ref modelObjectToAlign);
                    }
                }
            }

            if (project.DesignSectionList != null)
            {
                // These stage data items are registered after every stratigraphy layer. An item
                // sharing an Id with a layer is the one queued, and it later gets a plain new Id
                // in the final pass.
                foreach (var job in project.DesignSectionList)
                {
                    // StageSoilLayerStageDependentData must be non-null for each design section,
                    // and every list value must be non-null.
                    foreach (var item in job.StageSoilLayerStageDependentData)
                    {
                        foreach (var subItem in item.Value)
                        {
                            CheckIds(subItem, ref usedId, ref modelObjectToAlign);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stratigraphies are registered after their soil layers, so on a clash the soil layer
        /// keeps the Id.
        /// </summary>
        private static void CheckStratigraphiesId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            if (project.StratigraphyList != null)
            {
                foreach (var stratigraphy in project.StratigraphyList)
                {
                    // A stratigraphy that shares an Id with an earlier stratigraphy or layer is
                    // queued and later gets a plain new Id.
                    CheckIds(stratigraphy, ref usedId, ref modelObjectToAlign);
                }
            }
        }

        /// <summary>
        /// Design sections, their stages and the stages' measures share the one Id space with every
        /// other object. StageList must be non-null. MeasureList may be null.
        /// </summary>
        private static void CheckDesignSectionsAndStagesId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            if (project.DesignSectionList != null)
            {
                foreach (var designSection in project.DesignSectionList)
                {
                    // A design section is registered before its own stages, so it keeps an Id it
                    // shares with one of them. With a section at 7 and one of its stages at 7, the
                    // stage is queued and later renumbered through AlignStageDependentData.
                    CheckIds(designSection, ref usedId, ref modelObjectToAlign);

                    // Stages registered here are what AlignStageDependentData later renumbers.
                    // Their per-stage dictionaries must be complete, as required there.
                    foreach (var stage in designSection.StageList)
                    {
                        CheckIds(stage, ref usedId, ref modelObjectToAlign);
                        if (stage.MeasureList != null)
                        {
                            foreach (var measure in stage.MeasureList)
                            {
                                // Each measure comes right after its stage, so a measure sharing
                                // its stage's Id is the one queued.
                                CheckIds(measure, ref usedId, ref modelObjectToAlign);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each of the three properties is optional per design section.
        /// </summary>
        private static void CheckPropertiesId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            if (project.DesignSectionList != null)
            {
                foreach (var designSection in project.DesignSectionList)
                {
                    if (designSection.AnalysisProperty != null)
                    {
                        // The analysis property, analysis stratigraphy and design property of a
                        // section are registered in that order, after all design sections and
                        // stages.
                        CheckIds(designSection.AnalysisProperty, ref usedId, ref modelObjectToAlign);
                    }
                    if (designSection.AnalysisStratigraphy != null)
                    {
                        // The analysis stratigraphy is registered as a single object. Its layers
                        // are not walked here, unlike those of the stratigraphies in
                        // StratigraphyList.
                        CheckIds(designSection.AnalysisStratigraphy, ref usedId, ref modelObjectToAlign);
                    }
                    if (designSection.DesignProperty != null)
                    {
                        CheckIds(designSection.DesignProperty, ref usedId, ref modelObjectToAlign);
                    }
                }
            }
        }

        /// <summary>
        /// Runs first, so design assumptions and their properties keep their Ids over any later
        /// object sharing them. DesignAssumptionList and each PropertyList must be non-null.
        /// </summary>
        private static void AlignDesignAssumptionsId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            if (project.DesignSectionList != null)
            {
                foreach (var designSection in project.DesignSectionList)
                {
                    foreach (var designAssumption in designSection.DesignAssumptionList)
                    {
                        // Each assumption is registered before its own properties, so a property
                        // sharing its assumption's Id is the one queued.
                        CheckIds(designAssumption, ref usedId, ref modelObjectToAlign);
                        foreach (var designAssumptionProperty in designAssumption.PropertyList)
                        {
                            CheckIds(designAssumptionProperty, ref usedId, ref modelObjectToAlign);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The load lists of each design section must be non-null, since they are walked without
        /// checks. A stage's Surcharges may be null.
        /// </summary>
        private static void CheckLoadsId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            if (project.DesignSectionList != null)
            {
                foreach (var designSection in project.DesignSectionList)
                {
                    // Loads are registered in this order: prescribed conditions, surface
                    // surcharges, surface line loads, wall surcharges, wall line loads, then stage
                    // surcharges. Within a section the earlier list keeps a shared Id, and an
                    // earlier section beats a later one outright.
                    foreach (var prescribeCondition in designSection.PrescribeConditionList)
                    {
                        CheckIds(prescribeCondition, ref usedId, ref modelObjectToAlign);
                    }

                    foreach (var surcharge in designSection.SurfaceSurchargeList)
                    {
                        CheckIds(surcharge, ref usedId, ref modelObjectToAlign);
                    }

                    foreach (var lineLoad in designSection.SurfaceLineLoadList)
                    {
                        CheckIds(lineLoad, ref usedId, ref modelObjectToAlign);
                    }

                    foreach (var surcharge in designSection.WallSurchargeList)
                    {
                        CheckIds(surcharge, ref usedId, ref modelObjectToAlign);
                    }

                    foreach (var lineLoad in designSection.WallLineLoadList)
                    {
                        CheckIds(lineLoad, ref usedId, ref modelObjectToAlign);
                    }

                    // Stage surcharges are registered but never handled per stage. If duplicated,
                    // they only get a new Id in the final pass.
                    foreach (var stage in designSection.StageList)
                    {
                        if (stage.Surcharges != null)
                        {
                            // Surcharges is one object per stage, not a list, and is passed
                            // straight to CheckIds.
                            CheckIds(stage.Surcharges, ref usedId, ref modelObjectToAlign);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every structural element is registered here, whatever its concrete type. The per-type
        /// handling happens later in AlignIdentifiers.
        /// </summary>
        private static void CheckStructuralElementsId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            if (project.DesignSectionList != null)
            {
                foreach (var designSection in project.DesignSectionList)
                {
                    foreach (var structuralelement in designSection.StructuralElementList)
                    {
                        // A null element in the list is ignored by CheckIds. AlignReinforcementsId
                        // registered the reinforcements and rebars inside elements, not the
                        // elements themselves.
                        CheckIds(structuralelement, ref usedId, ref modelObjectToAlign);
                    }
                }
            }
        }

        /// <summary>
        /// The walls are gathered into a list so that a missing left or right wall is skipped.
        /// </summary>
        private static void CheckWallsId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            if (project.DesignSectionList != null)
            {
                foreach (var designSection in project.DesignSectionList)
                {
                    // Left is registered before right, so when both walls share an Id the right
                    // wall is queued.
                    var walls = new System.Collections.Generic.List<Wall>();
                    if (designSection.WallLeft != null)
                    {
                        walls.Add(designSection.WallLeft);
                    }

                    if (designSection.WallRight != null)
                    {
                        walls.Add(designSection.WallRight);
                    }

                    // A missing wall just leaves the list shorter, so a section with no walls
                    // registers nothing here.
                    foreach (var wall in walls)
                    {
                        CheckIds(wall, ref usedId, ref modelObjectToAlign);
                    }
                }
            }
        }

        /// <summary>
        /// Only BaseWallElement reinforcement cages and Waler sections carry rebar diameters here.
        /// Other structural elements are passed over.
        /// </summary>
        private static void AlignReinforcementsId(Project project,
                                                  ref System.Collections.Generic.List<int> usedId,
                                                  ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign,
                                                  System.Collections.Generic.List<Model.ModelObject.RebarDiameter> rebarDiameterCatalogForEU,
                                                  System.Collections.Generic.List<Model.ModelObject.RebarDiameter> rebarDiameterCatalogForUS)
        {
            if (project.DesignSectionList != null)
            {
                foreach (var designSection in project.DesignSectionList)
                {
                    // StructuralElementList is read without a null check for each section. This
                    // pass runs second in AlignIdentifiers, so rebars keep Ids they share with
                    // materials or anything registered later.
                    foreach (var structuralelement in designSection.StructuralElementList)
                    {
                        // Pattern matching binds baseWallElement only when the element is a
                        // BaseWallElement. The cage and its longitudinal list must both be present
                        // for anything to be registered.
                        if (structuralelement is Model.ModelObject.BaseWallElement baseWallElement)
                        {
                            if (baseWallElement.ReinforcementCage != null &&
                                baseWallElement.ReinforcementCage.LongitudinalReinforcements != null)
                            {
                                // LeftRebars, RightRebars and GenericRebars are walked without
                                // null checks, so they must be non-null whenever
                                // LongitudinalReinforcements is set. ShearReinforcementsList may
                                // be null.
                                foreach (var longitudinalReinforcements in baseWallElement.ReinforcementCage.LongitudinalReinforcements)
                                {
                                    // Each reinforcement group is registered before its rebars, so
                                    // a rebar sharing the group's Id is the one queued.
                                    CheckIds(longitudinalReinforcements, ref usedId, ref modelObjectToAlign);
                                    foreach (var item in longitudinalReinforcements.LeftRebars)
                                    {
                                        CheckIds(item, ref usedId, ref modelObjectToAlign);
                                        // The rebar itself is registered, but its Diameter only
                                        // has its Id copied from a catalogue match and is never
                                        // registered. Several rebars may therefore hold diameters
                                        // with one catalogue Id.
                                        AlignRebarDiameterId(item.Diameter, rebarDiameterCatalogForEU, rebarDiameterCatalogForUS);
                                    }
                                    foreach (var item in longitudinalReinforcements.RightRebars)
                                    {
                                        CheckIds(item, ref usedId, ref modelObjectToAlign);
                                        AlignRebarDiameterId(item.Diameter, rebarDiameterCatalogForEU, rebarDiameterCatalogForUS);
                                    }
                                    // Generic rebars follow left and right rebars, so within one
                                    // group a left rebar keeps a shared Id first.
                                    foreach (var item in longitudinalReinforcements.GenericRebars)
                                    {
                                        CheckIds(item, ref usedId, ref modelObjectToAlign);
                                        AlignRebarDiameterId(item.Diameter, rebarDiameterCatalogForEU, rebarDiameterCatalogForUS);
                                    }
                                    // Shear reinforcements are matched against the catalogues the
                                    // same way as the longitudinal rebars.
                                    if (longitudinalReinforcements.ShearReinforcementsList != null)
                                    {
                                        foreach (var item in longitudinalReinforcements.ShearReinforcementsList)
                                        {
                                            CheckIds(item, ref usedId, ref modelObjectToAlign);
                                            AlignRebarDiameterId(item.Diameter, rebarDiameterCatalogForEU, rebarDiameterCatalogForUS);
                                        }
                                    }
                                }

                            }
                        }
                        // This is a separate if, not an else, so an element that were both a
                        // BaseWallElement and a Waler would go through both parts.
                        if (structuralelement is Model.ModelObject.Waler waler)
                        {
                            // A waler with no section has no diameters to match and is skipped.
                            if (waler.Section != null)
                            {
                                // The main rebar diameter and the stirrup diameter are matched
                                // independently, and a null one returns at once inside
                                // AlignRebarDiameterId.
                                AlignRebarDiameterId(waler.Section.RebarDiameter, rebarDiameterCatalogForEU, rebarDiameterCatalogForUS);
                                AlignRebarDiameterId(waler.Section.StirrupsDiameter, rebarDiameterCatalogForEU, rebarDiameterCatalogForUS);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Gives a rebar diameter the Id of the catalogue entry with the same Name and equal
        /// Diameter content, so the project refers to catalogue Ids. The EU catalogue is searched
        /// before the US one, and the first match wins. With no match, or both catalogues null, the
        /// Id is left as it was.
        /// </summary>
        private static void AlignRebarDiameterId(RebarDiameter rebar, System.Collections.Generic.List<Model.ModelObject.RebarDiameter> rebarDiameterCatalogForEU, System.Collections.Generic.List<Model.ModelObject.RebarDiameter> rebarDiameterCatalogForUS)
        {
            // A missing diameter leaves nothing to match or change.
            if (rebar == null)
            {
                return;
            }

            if (rebarDiameterCatalogForEU != null)
            {
                // Entries are tried in list order, so if two EU entries both match, the earlier
                // one supplies the Id.
                foreach (var item in rebarDiameterCatalogForEU)
                {
                    // The match needs both the name and the diameter value. An entry with the same
                    // name but a different diameter is not used.
                    if (rebar is not null &&
                        item.Name == rebar.Name &&
                        item.Diameter.EqualsByContent(rebar.Diameter))
                    {
                        // Only the Id is copied from the catalogue entry. The rebar keeps its own
                        // Name and Diameter values.
                        rebar.Id = item.Id;
                        return;
                    }
                }
            }
            // The US catalogue is reached only when no EU entry matched, since a match returns at
            // once.
            if (rebarDiameterCatalogForUS != null)
            {
                foreach (var item in rebarDiameterCatalogForUS)
                {
                    if (rebar is not null &&
                        item.Name == rebar.Name &&
                        item.Diameter.EqualsByContent(rebar.Diameter))
                    {
                        rebar.Id = item.Id;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Water is optional per stage. Its filtration property and well-point list are registered
        /// only when present.
        /// </summary>
        private static void CheckWaterId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            if (project.DesignSectionList != null)
            {
                foreach (var desinSection in project.DesignSectionList)
                {
                    foreach (var stage in desinSection.StageList)
                    {
                        // Water is taken from each stage of every design section, so StageList
                        // must be non-null.
                        var water = stage.Water;
                        if (water != null)
                        {

                            CheckIds(water, ref usedId, ref modelObjectToAlign);

                            if (water.FiltrationProperty != null)
                            {
                                // The filtration property is registered after the water object, so
                                // it is queued if it shares the water's Id.
                                CheckIds(water.FiltrationProperty, ref usedId, ref modelObjectToAlign);
                            }

                            if (water.WellPointList != null)
                            {
                                // Well points follow the filtration property. A null WellPointList
                                // is skipped, and null items in it are ignored by CheckIds.
                                foreach (var wellPoint in water.WellPointList)
                                {
                                    CheckIds(wellPoint, ref usedId, ref modelObjectToAlign);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The slope stability property is optional per stage.
        /// </summary>
        private static void CheckSlopePropertiesId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            if (project.DesignSectionList != null)
            {
                foreach (var desinSection in project.DesignSectionList)
                {
                    foreach (var stage in desinSection.StageList)
                    {
                        // Only stages that have a slope stability property register one, and each
                        // is checked after all water data.
                        var slopeStabilityAnalysisProperty = stage.SlopeStabilityAnalysisProperty;
                        if (slopeStabilityAnalysisProperty != null)
                        {
                            CheckIds(slopeStabilityAnalysisProperty, ref usedId, ref modelObjectToAlign);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// TopLine is used without a null check, and so are its TopLineParts. Every stage must have
        /// a top line with a parts list. CheckIds alone would ignore a null line, but the parts
        /// access would throw.
        /// </summary>
        private static void CheckTopLineId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            if (project.DesignSectionList != null)
            {
                foreach (var desinSection in project.DesignSectionList)
                {
                    foreach (var stage in desinSection.StageList)
                    {
                        CheckIds(stage.TopLine, ref usedId, ref modelObjectToAlign);

                        // Parts come after their line, so a part sharing its line's Id is queued,
                        // and null parts are ignored by CheckIds.
                        foreach (var topLinePart in stage.TopLine.TopLineParts)
                        {
                            CheckIds(topLinePart, ref usedId, ref modelObjectToAlign);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When water is present, WaterLineParts must be non-null, because it is walked without a
        /// check.
        /// </summary>
        private static void CheckWaterLineId(Project project, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            if (project.DesignSectionList != null)
            {
                foreach (var desinSection in project.DesignSectionList)
                {
                    foreach (var stage in desinSection.StageList)
                    {
                        var water = stage.Water;
                        if (water != null)
                        {
                            // Water objects themselves were registered by CheckWaterId. Only their
                            // line parts are added here, after every other project object.
                            foreach (var waterLinePart in water.WaterLineParts)
                            {
                                CheckIds(waterLinePart, ref usedId, ref modelObjectToAlign);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers one object's Id. The first object seen with a given Id keeps it and raises
        /// _lastId to at least that value. Any later object with the same Id is queued in
        /// modelObjectToAlign for renumbering. Which object keeps an Id therefore depends on the
        /// order of the Check calls in AlignIdentifiers. For example, if Ids are seen as 3, 5, 5,
        /// the second 5 is queued and _lastId becomes 5. A null object is ignored.
        /// </summary>
        private static void CheckIds(Model.ModelObject.BaseModelObject modelObject, ref System.Collections.Generic.List<int> usedId, ref System.Collections.Generic.List<Model.ModelObject.BaseModelObject> modelObjectToAlign)
        {
            // Callers pass optional references straight in, a stage's TopLine for example, so null
            // is filtered here.
            if (modelObject != null)
            {
                // The test is on the Id only, so the same instance reached by two walks is queued
                // as a repeat of itself.
                if (!usedId.Contains(modelObject.Id))
                {
                    // Keeping _lastId at the highest Id seen means every Id later handed out by
                    // GenerateNewGuid is above all existing ones. It cannot collide with an object
                    // checked earlier.
                    _lastId = Math.Max(_lastId, modelObject.Id);
                    // Zero and negative Ids are reserved the same way, but through Math.Max they
                    // never lower _lastId.
                    usedId.Add(modelObject.Id);
                }
                else
                {
                    // The queued object keeps its old Id for now. How it gets a new one depends on
                    // its type and on which lists hold it, as the drain in AlignIdentifiers
                    // decides.
                    modelObjectToAlign.Add(modelObject);
                }
            }
        }

        #endregion
    }
}
