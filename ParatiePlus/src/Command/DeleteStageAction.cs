/*
 * Removes one construction stage from a design section as an undoable action, and can put it back.
 * The constructor takes a snapshot first: each model object's data for this stage goes into local
 * containers, and the envelope list is copied, while the stage is still in the model. ExecuteCore
 * then deletes the stage through the main model service. UnExecuteCore puts the stage back at its
 * old position, restores seismic settings and writes the saved per-stage data back, so the
 * snapshot must be complete before the first execute.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;

using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;


namespace ParatiePlus.Command
{
    /// <summary>
    /// Undo/redo action for deleting a stage; all restore data is captured in the constructor, not
    /// at execute time.
    /// </summary>
    public class DeleteStageAction : ParatiePlusAction
    {
        /// <summary>
        /// Owner of the stage, read once from Stage.Parent; both delete and restore act on it.
        /// </summary>
        private readonly DesignSection _designSection;

        /// <summary>
        /// Local snapshot containers, one per object type, each mapping a model object to its data
        /// for the deleted stage only; GetContainerByType below returns the one matching a type,
        /// and PopulateDependentData fills them.
        /// </summary>
        private Dictionary<Wall, WallStageDependentData> wallStageDependentDataLeftList;
        private Dictionary<WallElement, WallElementStageDependentData> wallElementStageDependentDataList;
        private Dictionary<CombinedWallElement, CombinedWallElementStageDependentData> combinedWallElementStageDependentDataList;
        private Dictionary<TieBack, TieBackStageDependentData> tieBackStageDependentDataList;
        private Dictionary<Geogrid, GeogridStageDependentData> geogridStageDependentDataList;
        private Dictionary<Geopile, GeopileStageDependentData> geopileStageDependentDataList;
        private Dictionary<Strut, StrutStageDependentData> strutStageDependentDataList;
        private Dictionary<Raker, RakerStageDependentData> rakerStageDependentDataList;
        private Dictionary<Slab, SlabStageDependentData> slabStageDependentDataList;
        private Dictionary<FixedSupport, FixedSupportStageDependentData> fixedSupportStageDependentDataList;
        private Dictionary<Spring, SpringStageDependentData> springStageDependentDataList;
        private Dictionary<SlipRestraint, SlipRestraintStageDependentData> slipRestraintStageDependentDataList;
        private Dictionary<AnnularRing, AnnularRingStageDependentData> anularRingStageDependentDataList;
        private Dictionary<PrescribedCondition, PrescribedConditionStageDependentData> PrescribedConditionStageDependentDataList;
        private Dictionary<SurfaceSurcharge, SurfaceSurchargeStageDependentData> surfaceSurchargeStageDependentDataList;
        private Dictionary<SurfaceLineLoad, SurfaceLineLoadStageDependentData> surfaceLineLoadStageDependentDataList;
        private Dictionary<WallSurcharge, WallSurchargeStageDependentData> wallSurchargeStageDependentDataList;
        private Dictionary<WallLineLoad, WallLineLoadStageDependentData> WallLineLoadStageDependentDataList;
        private Dictionary<BaseMaterial, MaterialStageDependentData> materialStageDependentDataList;
        private Dictionary<AnalysisSoilLayer, SlopeStageDependentData> slopeStageDependentDataList;
        /// <summary>
        /// Single per-stage record rather than a map: it is replaced by the design section's entry
        /// for this stage when AnalysisProperty appears in the type list, otherwise it stays a
        /// fresh empty instance.
        /// </summary>
        private AnalysisPropertyStageDependentData analysisPropertyStageDependentData;
        /// <summary>
        /// Soil layer data for the stage is kept as a flat list because the design section's soil
        /// layer container is indexed by stage alone, not by object.
        /// </summary>
        private List<SoilLayerStageDependentData> soilLayerStageDependentDataList;
        private Dictionary<Waler, WalerStageDependentData> walerStageDependentDataList;

        /// <summary>
        /// The stage object itself is kept and reinserted on undo, so its own Id and seismic fields
        /// survive deletion.
        /// </summary>
        private readonly Stage _stage;
        /// <summary>
        /// Position in StageList at construction; -1 if the stage was not in the list, in which
        /// case undo appends instead of inserting.
        /// </summary>
        private readonly int _index;
        /// <summary>
        /// Value returned by IsInvalidatingAnalysis, fixed at construction.
        /// </summary>
        private bool _invalidateAnalysis;
        /// <summary>
        /// Seismic flag as it was before deletion; ExecuteCore may clear it, and undo sets it back
        /// only if it was true here.
        /// </summary>
        private bool _includeSeismicLoads;

        /// <summary>
        /// Private copy of the application-wide envelope pairs, taken at construction and handed
        /// back to the application service on undo.
        /// </summary>
        private readonly List<Tuple<int, int>> designAssumptionIdAndStageIdForEnvelope = new List<Tuple<int, int>>();

        /// <summary>
        /// Snapshot order matters: the dependent data and envelope list are read now, while the
        /// stage still exists in every container.
        /// </summary>
        public DeleteStageAction(Stage stage, bool invalidateAnalysis = true)
        {
            _stage = stage;
            StageId = _stage.Id;
            _designSection = stage.Parent;
            // IndexOf is taken before any deletion, so it is the slot the stage returns to on
            // undo.
            _index = _designSection.StageList.IndexOf(_stage);
            Name = "DeleteStageAction";
            _invalidateAnalysis = invalidateAnalysis;
            SeismicOptions seismicOptions = _designSection.SeismicOptions;
            _includeSeismicLoads = seismicOptions.IncludeSeismicLoads;
            PopulateDependentData();
            PopulateEnvelopData();
            // Example: with three stages, deleting index 2 while seismic loads are on shows the
            // warning naming StageList[1]; with a single stage (last index 0) no warning is shown,
            // nor while a project is loading.
            int stageLastIndex = _designSection.StageList.Count - 1;
            if (_index == stageLastIndex && seismicOptions.IncludeSeismicLoads && !StageViewModel.IsLoadingProject && stageLastIndex > 0)
            {
                MessageBox.Show("*** " + SeismicOptionsRes.Warning_Caption + " ***" + System.Environment.NewLine +
                    SeismicOptionsRes.Warning_DeletingLastStage.Replace("StageId", _designSection.StageList[stageLastIndex - 1].Name),
                GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Settable name; the constructor fixes it to "DeleteStageAction".
        /// </summary>
        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis()
        {
            // True unless the caller passed false, e.g. when the deletion should leave analysis
            // results valid.
            return _invalidateAnalysis; //se ho cancellato uno stage
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            // Constant value, independent of which stage is deleted.
            return 0;
        }

        public override int IsInvalidatingFiltration()
        {
            // Constant value, independent of which stage is deleted.
            return 1;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            // Deleting a stage is reported as leaving slope stability results untouched.
            return false;
        }

        public override bool HasDataChanged()
        {
            // Always reports a change, since a stage is removed from the model.
            return true;
        }

        #region private method


        #region execute action
        /// <summary>
        /// If the deleted stage is the one the seismic options point to, seismic loads are switched
        /// off before deletion so they never refer to a missing stage.
        /// </summary>
        protected override void ExecuteCore()
        {
            if (_stage.Id == _designSection.SeismicOptions.StageId)
                _designSection.SeismicOptions.IncludeSeismicLoads = false;

            ServiceLocator.MainModelService.DeleteStage(_stage);
        }

        #endregion execute action

        #region unexecute action
        /// <summary>
        /// Reverses ExecuteCore: seismic options first, then reinsertion of the stage, then the
        /// per-stage data, which needs the stage back in the section before it can be keyed by it.
        /// </summary>
        protected override void UnExecuteCore()
        {
            if (_includeSeismicLoads)
                _designSection.SeismicOptions.IncludeSeismicLoads = true;

            // Seismic settings stored on the stage are copied back to the section's options only
            // when present; null or missing values leave the current options as they are.
            if (_stage.LeftEarthquakeStageId.HasValue)
                _designSection.SeismicOptions.LeftEarthquakeStageId = _stage.LeftEarthquakeStageId;

            if (_stage.RightEarthquakeStageId.HasValue)
                _designSection.SeismicOptions.RightEarthquakeStageId = _stage.RightEarthquakeStageId;

            if (_stage.MilestoneStageId.HasValue)
                _designSection.SeismicOptions.MilestoneStageId = _stage.MilestoneStageId;

            if (_stage.KhAllWalls != null)
                _designSection.SeismicOptions.KhAllWalls = _stage.KhAllWalls;

            if (_stage.KhLeftWall != null)
                _designSection.SeismicOptions.KhLeftWall = _stage.KhLeftWall;

            if (_stage.KhRightWall != null)
                _designSection.SeismicOptions.KhRightWall = _stage.KhRightWall;

            // Reinsert at the original slot so stage order, and any index-based references, match
            // the state before deletion.
            if (_index != -1)
                ServiceLocator.MainModelService.AddStageToDesignSection(_stage, _designSection, _index);
            else
                ServiceLocator.MainModelService.AddStageToDesignSection(_stage, _designSection);

            // Most snapshot containers are passed to the model service for restoring; slip
            // restraints and combined wall elements are not in this call and are restored by hand
            // below.
            ServiceLocator.MainModelService.RestoreDependentData(_stage, wallStageDependentDataLeftList, wallElementStageDependentDataList,
                tieBackStageDependentDataList, geogridStageDependentDataList, geopileStageDependentDataList, strutStageDependentDataList,
                rakerStageDependentDataList, slabStageDependentDataList, walerStageDependentDataList, fixedSupportStageDependentDataList,
                springStageDependentDataList, anularRingStageDependentDataList, PrescribedConditionStageDependentDataList,
                surfaceSurchargeStageDependentDataList, surfaceLineLoadStageDependentDataList, wallSurchargeStageDependentDataList,
                WallLineLoadStageDependentDataList, materialStageDependentDataList, slopeStageDependentDataList, analysisPropertyStageDependentData,
                soilLayerStageDependentDataList);

            // The section container is indexed as container[object][stage]; assigning to it sets
            // the saved record for this stage back on each object.
            dynamic slipRestraintContainer = _designSection.GetContainerByType(typeof(SlipRestraint));
            foreach (var entry in slipRestraintStageDependentDataList)
                slipRestraintContainer[entry.Key][_stage] = entry.Value;

            dynamic combinedWallElementContainer = _designSection.GetContainerByType(typeof(CombinedWallElement));
            foreach (var entry in combinedWallElementStageDependentDataList)
                combinedWallElementContainer[entry.Key][_stage] = entry.Value;

            // Replaces the application's envelope list with the copy taken at construction,
            // undoing any change the deletion caused to it.
            ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope = designAssumptionIdAndStageIdForEnvelope;
        }

        /// <summary>
        /// Copies each (design assumption id, stage id) pair into this action's own list, so later
        /// changes to the application service's list do not alter the snapshot; a null service list
        /// leaves the copy empty.
        /// </summary>
        private void PopulateEnvelopData()
        {
            if (ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope != null)
            {
                foreach (Tuple<int, int> currItem in ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope)
                {
                    designAssumptionIdAndStageIdForEnvelope.Add(Tuple.Create(currItem.Item1, currItem.Item2));
                }
            }

        }

        #endregion unexecute action

        #region Util

        /// <summary>
        /// Maps a model type to the matching local snapshot container, mirroring the design
        /// section's method of the same name. BaseMaterial and any subclass share one container;
        /// AnalysisSoilLayer maps to the slope data; an unlisted type returns null.
        /// </summary>
        private object GetContainerByType(Type type)
        {
            if (type == typeof(Wall))
                return wallStageDependentDataLeftList;
            else if (type == typeof(WallElement))
                return wallElementStageDependentDataList;
            else if (type == typeof(CombinedWallElement))
                return combinedWallElementStageDependentDataList;
            else if (type == typeof(TieBack))
                return tieBackStageDependentDataList;
            else if (type == typeof(Geogrid))
                return geogridStageDependentDataList;
            else if (type == typeof(Geopile))
                return geopileStageDependentDataList;
            else if (type == typeof(Strut))
                return strutStageDependentDataList;
            else if (type == typeof(Raker))
                return rakerStageDependentDataList;
            else if (type == typeof(Slab))
                return slabStageDependentDataList;
            else if (type == typeof(FixedSupport))
                return fixedSupportStageDependentDataList;
            else if (type == typeof(Spring))
                return springStageDependentDataList;
            else if (type == typeof(SlipRestraint))
                return slipRestraintStageDependentDataList;
            else if (type == typeof(AnnularRing))
                return anularRingStageDependentDataList;
            else if (type == typeof(PrescribedCondition))
                return PrescribedConditionStageDependentDataList;
            else if (type == typeof(SurfaceSurcharge))
                return surfaceSurchargeStageDependentDataList;
            else if (type == typeof(SurfaceLineLoad))
                return surfaceLineLoadStageDependentDataList;
            else if (type == typeof(WallSurcharge))
                return wallSurchargeStageDependentDataList;
            else if (type == typeof(WallLineLoad))
                return WallLineLoadStageDependentDataList;
            else if (type == typeof(BaseMaterial) || type.IsSubclassOf(typeof(BaseMaterial)))
                return materialStageDependentDataList;
            else if (type == typeof(AnalysisSoilLayer))
                return slopeStageDependentDataList;
            else if (type == typeof(SoilLayer))
                return soilLayerStageDependentDataList;
            else if (type == typeof(Waler))
                return walerStageDependentDataList;
            else if (type == typeof(AnalysisProperty))
                return analysisPropertyStageDependentData;
            else
                return null;
        }

        /// <summary>
        /// Builds the snapshot for this stage. Every container is recreated empty first, then each
        /// type in the section's TypeObjectList is copied from the section's container (dynamic,
        /// since the types differ) into the local one.
        /// </summary>
        private void PopulateDependentData()
        {
            try
            {
                wallStageDependentDataLeftList = new Dictionary<Wall, WallStageDependentData>();
                wallElementStageDependentDataList = new Dictionary<WallElement, WallElementStageDependentData>();
                combinedWallElementStageDependentDataList = new Dictionary<CombinedWallElement, CombinedWallElementStageDependentData>();
                tieBackStageDependentDataList = new Dictionary<TieBack, TieBackStageDependentData>();
                geogridStageDependentDataList = new Dictionary<Geogrid, GeogridStageDependentData>();
                geopileStageDependentDataList = new Dictionary<Geopile, GeopileStageDependentData>();
                strutStageDependentDataList = new Dictionary<Strut, StrutStageDependentData>();
                rakerStageDependentDataList = new Dictionary<Raker, RakerStageDependentData>();
                slabStageDependentDataList = new Dictionary<Slab, SlabStageDependentData>();
                walerStageDependentDataList = new Dictionary<Waler, WalerStageDependentData>();
                fixedSupportStageDependentDataList = new Dictionary<FixedSupport, FixedSupportStageDependentData>();
                springStageDependentDataList = new Dictionary<Spring, SpringStageDependentData>();
                slipRestraintStageDependentDataList = new Dictionary<SlipRestraint, SlipRestraintStageDependentData>();
                anularRingStageDependentDataList = new Dictionary<AnnularRing, AnnularRingStageDependentData>();
                PrescribedConditionStageDependentDataList = new Dictionary<PrescribedCondition, PrescribedConditionStageDependentData>();
                surfaceSurchargeStageDependentDataList = new Dictionary<SurfaceSurcharge, SurfaceSurchargeStageDependentData>();
                surfaceLineLoadStageDependentDataList = new Dictionary<SurfaceLineLoad, SurfaceLineLoadStageDependentData>();
                wallSurchargeStageDependentDataList = new Dictionary<WallSurcharge, WallSurchargeStageDependentData>();
                WallLineLoadStageDependentDataList = new Dictionary<WallLineLoad, WallLineLoadStageDependentData>();
                materialStageDependentDataList = new Dictionary<BaseMaterial, MaterialStageDependentData>();
                slopeStageDependentDataList = new Dictionary<AnalysisSoilLayer, SlopeStageDependentData>();
                soilLayerStageDependentDataList = new List<SoilLayerStageDependentData>();
                analysisPropertyStageDependentData = new AnalysisPropertyStageDependentData();

                foreach (Type type in _designSection.TypeObjectList)
                {
                    // container is the section's full data for the type (all stages);
                    // lightContainer is the local one holding only this stage.
                    dynamic container = _designSection.GetContainerByType(type);
                    dynamic lightContainer = GetContainerByType(type);
                    // Only the left wall is saved; it is keyed by the wall object, like the other
                    // types.
                    if (type == typeof(Wall))
                    {
                        if (_designSection.WallLeft != null)
                        {
                            lightContainer.Add(_designSection.WallLeft, container[_designSection.WallLeft][_stage]);
                        }
                    }
                    else if (type == typeof(AnalysisProperty))
                    {
                        // The section's AnalysisProperty container is indexed by stage directly,
                        // so the whole record is taken as is.
                        analysisPropertyStageDependentData = container[_stage];
                    }
                    else if (type == typeof(SoilLayer))
                    {
                        // Soil layer data is a collection per stage and is appended as a whole to
                        // the local list.
                        lightContainer.AddRange(container[_stage]);
                    }
                    else
                    {
                        foreach (dynamic item in (dynamic)_designSection.GetObjectListByType(type))
                        {
                            dynamic realItem;
                            // Structural elements listed under the base type are stored in
                            // containers of their concrete type, so both the section container and
                            // the local container are looked up again by the runtime type of each
                            // item.
                            if (type == typeof(BaseStructuralElement))
                            {
                                var itemType = item.GetType();
                                realItem = Convert.ChangeType(item, itemType);
                                container = _designSection.GetContainerByType(realItem.GetType());
                            }
                            else
                            {
                                realItem = item;
                            }
                            // Chosen per item by runtime type, so for example a BaseMaterial
                            // subclass still lands in the shared material container.
                            lightContainer = GetContainerByType(realItem.GetType());
                            if (type == typeof(AnalysisSoilLayer))
                            {
                                // Soil layers can appear more than once while iterating, so a key
                                // already in the local map is skipped instead of passed to
                                // Dictionary.Add, which would throw on a duplicate.
                                if (container.ContainsKey(realItem) && container[realItem].ContainsKey(_stage) && !lightContainer.ContainsKey(realItem))
                                {
                                    lightContainer.Add(realItem, container[realItem][_stage]);
                                }
                            }
                            else if (container.ContainsKey(realItem))
                            {
                                // Objects with no entry for this stage, such as ones not active in
                                // it, are left out, so undo does not create data for them.
                                if (container[realItem].ContainsKey(_stage))
                                {
                                    lightContainer.Add(realItem, container[realItem][_stage]);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure while taking the snapshot reaches the constructor's caller
                // unchanged, so no half-built action is returned.
                throw;
            }

        }


        #endregion Util
        #endregion private method
    }
}
