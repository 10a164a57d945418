/*
 * Builds and maintains the per-wall analysis soil layers of a design section, and manages the
 * section's construction stages. The left and right default methods rebuild one wall's layer list
 * from the stratigraphy. SetDefaultAnalysisTopLine then rebuilds the map of slope data per layer
 * and per stage, and PopulateSlopeDependentData asks the top-line service to recompute slope
 * angles for every stage. The stage methods create a stage with a unique name and settings cloned
 * from a neighbour, insert it with activation, layer cutting and an optional filtration mesh,
 * rename it, find it across all design sections, and delete it while moving the current stage.
 * Most changes end by sending an Event through WeakReferenceMessenger.Default so listeners can
 * refresh.
 */
using log4net;
using ParatiePlus.Event;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using ParatiePlusModelAnalyzer;
using CommunityToolkit.Mvvm.Messaging;
using System.Runtime.CompilerServices;
using Stage = ParatiePlusModel.Model.ModelObject.Stage;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class MainModelService : IMainModelService
    {
        /// <summary>
        /// Sets the default analysis stratigraphy.
        /// </summary>
        /// <param name="designSection">The design section</param>
        /// <param name="notify">Whether to send the modify event</param>
        public void SetDefaultAnalysisStratigraphyLeftWall(DesignSection designSection, bool notify = true)
        {
            // Without an AnalysisStratigraphy nothing is rebuilt and no event is sent, even when
            // notify is true.
            if (designSection.AnalysisStratigraphy != null)
            {
                // The left list is replaced, not merged, so every earlier entry is discarded,
                // including layers the user marked as Modified.
                designSection.AnalysisStratigraphy.LeftWallAnalysisLayers = new List<AnalysisSoilLayer>();
                {
                    if (designSection.Stratigraphy != null && designSection.Stratigraphy.SoilLayers != null)
                    {
                        foreach (SoilLayer sl in designSection.Stratigraphy.SoilLayers)
                        {
                            // Each soil layer is checked separately for a left wall; if there is
                            // none, the list stays empty but is still sorted, followed by the
                            // top-line rebuild and the event.
                            if (designSection.WallLeft != null)
                            {
                                // Item1 of the wall extension is read as the top of the wall; both
                                // nested Value accesses assume the extension is known.
                                double wallTop = ModelAnalyzer.GetWallExtension(designSection.WallLeft, designSection).Item1.Value.Value;
                                // Layers are only generated when wall elements exist for this wall
                                // in this design section; otherwise the wall has no layers.
                                if (ServiceLocator.WallElementService.ArePresentWallElementByWallIdAndDSId(designSection, designSection.WallLeft.Id))
                                {
                                    // The layer's elevation is measured at the wall's X
                                    // coordinate; a null result makes the later comparison false,
                                    // so the layer is skipped.
                                    double? slElevation = SoilAnalyzer.GetLayerElevationOnX(sl, designSection.WallLeft.X.Value.Value);
                                    // Default elevations always come from the first stage, so
                                    // StageList must hold at least one stage here or the index
                                    // fails.
                                    List<Tuple<double, double>> elevations = SoilAnalyzer.GetDefaultElevationsForSoilOnWall(designSection.StageList[0], sl, designSection.Stratigraphy, designSection.WallLeft);
                                    // A layer is used only if its elevation at the wall is above
                                    // the wall top; for example, with a wall top of 0 a layer at 2
                                    // is kept and a layer at -3 is skipped.
                                    if (elevations != null && elevations.Count > 0 && slElevation > wallTop)
                                    {                                        
                                        // One analysis layer is created per returned tuple, so a
                                        // single soil layer can give several entries at different
                                        // elevations.
                                        foreach (Tuple<double, double> t in elevations)
                                        {
                                            // Fresh entries start as Used and not Modified, which
                                            // keeps IsModifiedAnalysisStratigraphyLeftList false
                                            // until a user edits them.
                                            AnalysisSoilLayer analysisSoilLayer = new AnalysisSoilLayer();
                                            analysisSoilLayer.Used = true;
                                            analysisSoilLayer.Modified = false;
                                            analysisSoilLayer.SoilLayer = sl;
                                            // Only Item2 of each tuple becomes the layer
                                            // elevation; Item1 is not read here.
                                            analysisSoilLayer.Elevation = new PhysicalLength(t.Item2);

                                            designSection.AnalysisStratigraphy.LeftWallAnalysisLayers.Add(analysisSoilLayer);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Entries from different soil layers are appended in stratigraphy order, so the
                // list is sorted with CompareAnalysisSoilLayer before the slope data is built from
                // it.
                designSection.AnalysisStratigraphy.LeftWallAnalysisLayers.Sort(CompareAnalysisSoilLayer);
                // The slope data map is keyed by analysis layer objects, so it has to be rebuilt
                // after the list is replaced, or it would still hold keys from the discarded
                // entries.
                SetDefaultAnalysisTopLine(designSection);
                PopulateSlopeDependentData(designSection);

                // Callers that make several changes can pass false and send a single notification
                // themselves.
                if (notify)
                {
                    // send event
                    logger.Debug("EVENT SND - AnalysisStratigraphy - MODIFY");
                    // The whole AnalysisStratigraphy is sent as modified, covering both wall
                    // lists, not only the left one.
                    WeakReferenceMessenger.Default.Send(new Event<AnalysisStratigraphy>(EventType.MODIFY, designSection.AnalysisStratigraphy));
                }
            }
        }

        /// <summary>
        /// Sets the default analysis top line.
        /// </summary>
        /// <param name="designSection">The design section</param>
        public void SetDefaultAnalysisTopLine(DesignSection designSection)
        {
            // The map is cleared even when there is no AnalysisStratigraphy, so in that case it
            // stays empty.
            designSection.StageSlopeAngleStageDependentData.Clear();

            if (designSection.AnalysisStratigraphy != null)
            {
                // For every analysis layer, an empty SlopeStageDependentData is created for each
                // stage of the section, in StageList order.
                if (designSection.AnalysisStratigraphy.LeftWallAnalysisLayers != null)
                {
                    foreach (AnalysisSoilLayer asl in designSection.AnalysisStratigraphy.LeftWallAnalysisLayers)
                    {
                        // The key check skips a layer object that appears twice or in both wall
                        // lists, which would otherwise make Dictionary.Add throw on a duplicate
                        // key.
                        if (!designSection.StageSlopeAngleStageDependentData.ContainsKey(asl))
                        {
                            designSection.StageSlopeAngleStageDependentData.Add(asl, new Dictionary<Stage, SlopeStageDependentData>());
                            foreach (Stage stage in designSection.StageList)
                            {
                                designSection.StageSlopeAngleStageDependentData[asl].Add(stage, new SlopeStageDependentData());
                            }
                        }
                    }
                }

                // Right-wall layers join the same map, so left and right entries share one
                // dictionary and are told apart only by object identity.
                if (designSection.AnalysisStratigraphy.RightWallAnalysisLayers != null)
                {
                    foreach (AnalysisSoilLayer asl in designSection.AnalysisStratigraphy.RightWallAnalysisLayers)
                    {
                        if (!designSection.StageSlopeAngleStageDependentData.ContainsKey(asl))
                        {
                            designSection.StageSlopeAngleStageDependentData.Add(asl, new Dictionary<Stage, SlopeStageDependentData>());
                            foreach (Stage stage in designSection.StageList)
                            {
                                designSection.StageSlopeAngleStageDependentData[asl].Add(stage, new SlopeStageDependentData());
                            }
                        }
                    }
                }

                // After the blank entries exist, the top-line service fills in slope angles stage
                // by stage.
                PopulateSlopeDependentData(designSection);
            }
        }

        /// <summary>
        /// Calls SetSlopeAngleForTopLine once for every stage of the section, in list order; with
        /// no stages it does nothing.
        /// </summary>
        public void PopulateSlopeDependentData(DesignSection designSection)
        {
            foreach (Stage stage in designSection.StageList)
            {
                {
                    ServiceLocator.TopLineService.SetSlopeAngleForTopLine(stage);
                }
            }
        }

        /// <summary>
        /// Sets the default analysis stratigraphy for right wall.
        /// </summary>
        /// <param name="designSection">The design section</param>
        public void SetDefaultAnalysisStratigraphyRightWall(DesignSection designSection)
        {
            // Mirrors the left-wall method, but it has no notify parameter and always sends the
            // modify event when an AnalysisStratigraphy exists.
            if (designSection.AnalysisStratigraphy != null)
            {

                // Replacing the right list leaves the left list untouched, so the two walls can be
                // rebuilt on their own.
                designSection.AnalysisStratigraphy.RightWallAnalysisLayers = new List<AnalysisSoilLayer>();
                {
                    if (designSection.Stratigraphy != null && designSection.Stratigraphy.SoilLayers != null)
                    {
                        foreach (SoilLayer sl in designSection.Stratigraphy.SoilLayers)
                        {
                            if (designSection.WallRight != null)
                            {
                                // The wall top is computed for every soil layer, because the wall
                                // and section stay fixed inside the loop.
                                double wallTop = ModelAnalyzer.GetWallExtension(designSection.WallRight, designSection).Item1.Value.Value;
                                if (ServiceLocator.WallElementService.ArePresentWallElementByWallIdAndDSId(designSection, designSection.WallRight.Id))
                                {
                                    double? slElevation = SoilAnalyzer.GetLayerElevationOnX(sl, designSection.WallRight.X.Value.Value);
                                    // As on the left, the first stage supplies the default
                                    // elevations, so the section needs at least one stage.
                                    List<Tuple<double, double>> elevations = SoilAnalyzer.GetDefaultElevationsForSoilOnWall(designSection.StageList[0], sl, designSection.Stratigraphy, designSection.WallRight);
                                    // The same elevation test as on the left: the layer must lie
                                    // above the right wall's top at the wall's X, and a null
                                    // elevation excludes it.
                                    if (elevations != null && elevations.Count > 0 && slElevation > wallTop)
                                    {
                                        foreach (Tuple<double, double> t in elevations)
                                        {
                                            AnalysisSoilLayer analysisSoilLayer = new AnalysisSoilLayer();
                                            analysisSoilLayer.Used = true;
                                            analysisSoilLayer.Modified = false;
                                            analysisSoilLayer.SoilLayer = sl;
                                            // Item2 of each tuple gives the elevation; each tuple
                                            // gives one separate analysis layer for the same soil
                                            // layer.
                                            analysisSoilLayer.Elevation = new PhysicalLength(t.Item2);

                                            designSection.AnalysisStratigraphy.RightWallAnalysisLayers.Add(analysisSoilLayer);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Sorting, the slope data rebuild and the event all run inside the block, so
                    // they happen even when no layers were added.
                    designSection.AnalysisStratigraphy.RightWallAnalysisLayers.Sort(CompareAnalysisSoilLayer);
                    SetDefaultAnalysisTopLine(designSection);
                    PopulateSlopeDependentData(designSection);

                    // send event
                    logger.Debug("EVENT SND - AnalysisStratigraphy - MODIFY");
                    // Listeners receive the whole AnalysisStratigraphy object as the payload of a
                    // MODIFY event.
                    WeakReferenceMessenger.Default.Send(new Event<AnalysisStratigraphy>(EventType.MODIFY, designSection.AnalysisStratigraphy));
                }
            }
        }

        /// <summary>
        /// Determines whether the specified design section is modified analysis stratigraphy.
        /// </summary>
        /// <param name="designSection">The design section</param>
        /// <returns>True or false</returns>
        public bool IsModifiedAnalysisStratigraphyLeftList(DesignSection designSection)
        {
            // A missing stratigraphy or a missing left list counts as not modified.
            if (designSection.AnalysisStratigraphy != null && designSection.AnalysisStratigraphy.LeftWallAnalysisLayers != null)
            {
                foreach (AnalysisSoilLayer asl in designSection.AnalysisStratigraphy.LeftWallAnalysisLayers)
                {
                    // Returns at the first Modified entry, so an empty list gives false.
                    if (asl.Modified)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified design section is modified analysis stratigraphy.
        /// </summary>
        /// <param name="designSection">The design section</param>
        /// <returns>True or false</returns>
        public bool IsModifiedAnalysisStratigraphyRightList(DesignSection designSection)
        {
            // Same test as for the left list, applied to the right-wall layers only.
            if (designSection.AnalysisStratigraphy != null && designSection.AnalysisStratigraphy.RightWallAnalysisLayers != null)
            {
                foreach (AnalysisSoilLayer asl in designSection.AnalysisStratigraphy.RightWallAnalysisLayers)
                {
                    if (asl.Modified)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when at least one layer on either wall has Modified set; false only when both lists
        /// have none or are missing.
        /// </summary>
        public bool IsModifiedAnalysisStratigraphy(DesignSection designSection)
        {
            bool leftWall = IsModifiedAnalysisStratigraphyLeftList(designSection);
            bool rightWall = IsModifiedAnalysisStratigraphyRightList(designSection);

            if (!leftWall && !rightWall)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates new stage.
        /// </summary>
        /// <param name="designSection">The design section</param>
        /// <returns>ParatiePlusModel.Model.ModelObject.Stage object</returns>
        public Stage CreateNewStage(DesignSection designSection)
        {
            // Appending is done by passing the current stage count as the position, which also
            // gives the "Stage N+1" default name.
            return CreateNewStage(designSection, designSection.StageList.Count);
        }

        /// <summary>
        /// Creates new stage.
        /// </summary>
        /// <param name="designSection">The design section</param>
        /// <param name="position">Position in StageList list</param>
        /// <returns>ParatiePlusModel.Model.ModelObject.Stage object</returns>
        public Stage CreateNewStage(DesignSection designSection, Int32 position)
        {
            // The stage is built and named here but not added to StageList;
            // AddStageToDesignSection does that.
            string name = string.Empty;
            Stage stage = new Stage();
            stage.Id = GuidGenerator.GenerateNewGuid();

            // Only an appended stage gets a name from its position; for example, with three stages
            // and position 3 the proposed name is "Stage 4".
            if (position == designSection.StageList.Count)
            {
                name = "Stage " + (position + 1);
            }

            // The loop runs until the name matches no existing stage, asking StringCounter for a
            // fresh index each time a candidate collides.
            bool names_are_present = true;

            while (names_are_present)
            {
                // An inserted stage (position below the count) starts with an empty name, so its
                // first candidate already comes from StringCounter.
                if (name == string.Empty)
                {
                    name = "Stage " + StringCounter.GetNextIndex();
                }

                names_are_present = false;
                for (int i = 0; i < designSection.StageList.Count; ++i)
                {
                    // A collision clears the name so the next pass draws a new index; for example,
                    // if "Stage 4" exists, the next candidate is "Stage " plus the counter's next
                    // index.
                    if (designSection.StageList[i].Name == name)
                    {
                        names_are_present = true;
                        name = string.Empty;
                    }
                }
            }

            stage.Name = name;

            // Settings come from the stage just before the insert position, so a new stage starts
            // with the conditions that held before it.
            if (position > 0)
            {
                // The top line, water, surcharges and slope stability settings are cloned through
                // CloneService instead of shared with the previous stage.
                Stage previousStage = designSection.StageList[position - 1];
                stage.TopLine = ServiceLocator.CloneService.CloneTopLine(previousStage.TopLine);
                stage.Water = ServiceLocator.CloneService.CloneWater(previousStage.Water);
                stage.Surcharges = ServiceLocator.CloneService.CloneSurcharges(previousStage.Surcharges);
                stage.SlopeStabilityAnalysisProperty = ServiceLocator.CloneService.CloneSlopeStabilityAnalysisProperty(previousStage.SlopeStabilityAnalysisProperty);
            }
            else if (designSection.StageList.Count > 0)
            {
                // When inserting at position 0 into a non-empty list, the current first stage,
                // which will follow the new one, is used as the source.
                Stage previousStage = designSection.StageList[0];
                stage.TopLine = ServiceLocator.CloneService.CloneTopLine(previousStage.TopLine);
                stage.Water = ServiceLocator.CloneService.CloneWater(previousStage.Water);
                stage.Surcharges = ServiceLocator.CloneService.CloneSurcharges(previousStage.Surcharges);
                stage.SlopeStabilityAnalysisProperty = ServiceLocator.CloneService.CloneSlopeStabilityAnalysisProperty(previousStage.SlopeStabilityAnalysisProperty);
            }            

            // If the section has no stages yet, none of these properties are set by this method.
            return stage;
        }

        /// <summary>
        /// Gets the stage by id.
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns>ParatiePlusModel.Model.ModelObject.Stage object</returns>
        public Stage? GetStageById(int id)
        {
            // The search covers every design section of the project, not just the current one.
            Stage? stage = null;
            foreach (DesignSection designSection in _project.DesignSectionList)
            {
                foreach (Stage stageB in designSection.StageList)
                {
                    if (stageB.Id == id)
                    {
                        stage = stageB;
                        // The break ends only the scan of the current section; the outer loop
                        // still goes on through the other sections.
                        break;
                    }
                }
            }

            return stage;
        }

        /// <summary>
        /// Gets the stage by top line part id.
        /// </summary>
        /// <param name="id">The top line part id</param>
        /// <returns>ParatiePlusModel.Model.ModelObject.Stage object</returns>
        public Stage? GetStageByTopLinePartId(int id)
        {
            // Searches every design section through GetDesignSections and returns the first stage
            // whose top line holds a part with this id.
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetDesignSections())
            {
                foreach (Stage stageB in designSection.StageList)
                {
                    if (stageB.TopLine != null)
                    {
                        // Stages without a top line are skipped; TopLineParts itself is expected
                        // to be non-null when a top line exists.
                        foreach (TopLinePart tlp in stageB.TopLine.TopLineParts)
                        {
                            if (tlp.Id == id)
                            {
                                return stageB;
                            }
                        }
                    }
                }
            }

            // Null means no top line part with this id exists in any stage.
            return null;
        }

        /// <summary>
        /// Gets the stage by water line part id.
        /// </summary>
        /// <param name="id">The water line part id</param>
        /// <returns>ParatiePlusModel.Model.ModelObject.Stage object</returns>
        public Stage? GetStageByWaterLinePartId(int id)
        {
            // Same search as for top line parts, but over the water line parts of each stage's
            // Water.
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetDesignSections())
            {
                foreach (Stage stageB in designSection.StageList)
                {
                    if (stageB.Water != null)
                    {
                        foreach (WaterLinePart wlp in stageB.Water.WaterLineParts)
                        {
                            if (wlp.Id == id)
                            {
                                return stageB;
                            }
                        }
                    }
                }
            }

            // Null means no water line part in any stage has this id.
            return null;
        }

        /// <summary>
        /// Gets the stage by water id.
        /// </summary>
        /// <param name="id">The water id</param>
        /// <returns>ParatiePlusModel.Model.ModelObject.Stage object</returns>
        public Stage? GetStageByWaterId(int id)
        {
            // Matches on the Water object's own id rather than on one of its parts; the first
            // stage found is returned.
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetDesignSections())
            {
                foreach (Stage stageB in designSection.StageList)
                {
                    if (stageB.Water != null && stageB.Water.Id == id)
                    {
                        return stageB;
                    }
                }
            }

            // Null when no stage's Water carries this id.
            return null;
        }

        /// <summary>
        /// Gets the stage by stratigraphy.
        /// </summary>
        /// <param name="stratigraphy">The stratigraphy</param>
        /// <returns>List of ParatiePlusModel.Model.ModelObject.Stage object</returns>
        public List<Stage> GetStageByStratigraphy(Stratigraphy stratigraphy)
        {
            // Collects every stage of every design section whose stratigraphy equals the given
            // one, so several sections can contribute stages.
            List<Stage> stageList = new List<Stage>();
            foreach (DesignSection designSection in _project.DesignSectionList)
            {
                // Equality comes from Stratigraphy.Equals, so the result depends on how that type
                // defines it.
                if (designSection.Stratigraphy.Equals(stratigraphy))
                {
                    foreach (Stage stage in designSection.StageList)
                    {
                        stageList.Add(stage);
                    }
                }
            }

            // An empty list, not null, is returned when no section matches.
            return stageList;
        }

        /// <summary>
        /// Adds stage to design section.
        /// </summary>
        /// <param name="stage">Stage to add</param>
        /// <param name="designSection">Design section</param>
        public void AddStageToDesignSection(Stage stage, DesignSection designSection)
        {
            // Appends by using the current count as the index.
            AddStageToDesignSection(stage, designSection, designSection.StageList.Count);
        }

        /// <summary>
        /// Adds stage to design section.
        /// </summary>
        /// <param name="stage">Stage to add</param>
        /// <param name="designSection">Design section</param>
        /// <param name="index">index of stage</param>
        public void AddStageToDesignSection(Stage stage, DesignSection designSection, int index)
        {
            // A stage already in the list is not inserted again; only a debug message is logged.
            if (!designSection.StageList.Contains(stage))
            {
                // Parent is set before insertion so that the code called later, and DeleteStage,
                // can reach the owning section.
                stage.Parent = designSection;

                // An index beyond the end is treated as an append instead of being rejected; for
                // example, index 7 with four stages adds the stage as the fifth.
                if (index <= designSection.StageList.Count)
                {
                    designSection.StageList.Insert(index, stage);
                }
                else
                {
                    designSection.StageList.Add(stage);
                }
                // The steps after insertion form one unit: if any of them throws, the stage is
                // taken out again and its activation is deleted.
                try
                {
                    // Activation data for the new stage is created first, because the rollback
                    // below assumes it may need to delete it.
                    ServiceLocator.ActivationService.CreateNewStageActivation(designSection, stage);
                    // cut layers under analysis stratigraphy
                    if (index >= 0 && stage.TopLine != null)
                    {
                        // Layers are cut against the stage's top line only when the stage has one.
                        CutLayers(stage);
                    }

                    //crete water elements
                    if (stage.Water != null && stage.Water.UseFiltrationAnalysis)
                    {
                        // A filtration mesh is built only for stages whose water uses filtration
                        // analysis, using the whole project from GetProject.
                        stage.Water.Mesh = ServiceLocator.FiltrationService.CreateMesh(ServiceLocator.MainModelService.GetProject(), stage, false, false, true, true);
                    }

                    // send event
                    logger.Debug("EVENT SND - Stage - ADD");
                    // The ADD event is sent only after all the steps above have succeeded.
                    WeakReferenceMessenger.Default.Send(new Event<Stage>(EventType.ADD, stage));
                }
                catch (Exception)
                {
                    // Rollback order is the reverse of setup: the stage leaves the list, then its
                    // activation is deleted; no ADD event is sent and the exception is not
                    // rethrown.
                    designSection.StageList.Remove(stage);
                    ServiceLocator.ActivationService.DeleteStageActivation(designSection, stage);

                    logger.Debug("Stage ADD aborted");
                }
            }
            else
            {
                logger.Debug("stageB " + stage.Id + " already present");
            }
        }

        /// <summary>
        /// Modifies properties of stage.
        /// </summary>
        /// <param name="stage">The stage</param>
        /// <param name="name">The name</param>
        /// <param name="subincrements">The subincrements</param>
        public void ModifyPropertiesOfStage(Stage stage, string name, int subincrements)
        {
            // Both values are assigned without checks, so a duplicate or empty name is accepted
            // here.
            stage.Name = name;
            stage.Subincrements = subincrements;

            // send event
            logger.Debug("EVENT SND - Stage - MODIFY");
            // One MODIFY event covers both the name and the subincrement change.
            WeakReferenceMessenger.Default.Send(new Event<Stage>(EventType.MODIFY, stage));
        }

        /// <summary>
        /// Renames stage.
        /// </summary>
        /// <param name="stage">The stage</param>
        /// <param name="name">The new name</param>
        public void RenameStage(Stage stage, string name)
        {
            // Unlike CreateNewStage, no uniqueness check is made, so the caller must ensure the
            // name is free if that matters.
            stage.Name = name;

            // send event
            logger.Debug("EVENT SND - Stage - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<Stage>(EventType.MODIFY, stage));
        }

        /// <summary>
        /// Renames the stages.
        /// </summary>
        /// <param name="namesByStages">The names by stages</param>
        public void RenameStages(Dictionary<Stage, string> namesByStages)
        {
            // Every entry is renamed and announced separately, so listeners receive one MODIFY
            // event per stage.
            foreach (KeyValuePair<Stage, string> kp in namesByStages)
            {
                Stage stage = kp.Key;
                string name = kp.Value;

                // Logged before the assignment so the message shows both the old and the new name.
                logger.Debug("renaming stage " + stage.Name + " to " + name);

                stage.Name = name;

                // send event
                logger.Debug("EVENT SND - Stage - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event<Stage>(EventType.MODIFY, stage));
            }
        }

        /// <summary>
        /// Removes the stage from design section.
        /// </summary>
        /// <param name="stage">Stage to remove</param>
        public void DeleteStage(Stage stage)
        {
            DesignSection stageParent = stage.Parent;
            // A design section must keep at least one stage; deleting the last one only logs an
            // error.
            if (stageParent.StageList.Count > 1)
            {
                // The index is read before removal because it decides which stage becomes current
                // afterwards.
                int index = stageParent.StageList.IndexOf(stage);
                // Stage-dependent soil layer data and activation are removed together with the
                // stage so that no entries keyed by the deleted stage remain.
                stageParent.StageSoilLayerStageDependentData.Remove(stage);
                stageParent.StageList.Remove(stage);
                ServiceLocator.ActivationService.DeleteStageActivation(stageParent, stage);

                // After deleting the first stage, the stage that followed it becomes current; it
                // is set to null first so the property receives two separate assignments.
                if (index == 0 && stageParent.StageList.Count > 0)
                {
                    ServiceLocator.ApplicationService.CurrentStage = null;
                    ServiceLocator.ApplicationService.CurrentStage = stageParent.StageList[0];
                }
                else if (index > 0)
                {
                    // Otherwise the stage just before the deleted one becomes current; for
                    // example, deleting index 2 makes index 1 current.
                    ServiceLocator.ApplicationService.CurrentStage = stageParent.StageList[index - 1];
                }

                // send event
                logger.Debug("EVENT SND - Stage - DELETE");
                // The DELETE event carries the removed stage object, which listeners can still use
                // to identify what was removed.
                WeakReferenceMessenger.Default.Send(new Event<Stage>(EventType.DELETE, stage));
            }
            else
            {
                logger.Error("cannot remove the only stage left in design section");
            }
        }
    }
}
