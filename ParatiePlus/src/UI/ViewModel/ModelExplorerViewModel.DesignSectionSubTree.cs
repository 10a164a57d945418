/*
 * Builds the model explorer tree node for one design section and everything shown under it. The
 * root item is created first. Child groups are then appended in a fixed order, which is the order
 * they appear in the tree: settings, adorners, stages, walls, structural elements, geo elements,
 * loads, seismic, top lines, water, well points and design assumptions. The selection state comes
 * from ServiceLocator services. Most children can be marked selected only when the section itself
 * is the current design section. Several groups gather their items under one sub-item per stage,
 * tracked through the shared measureOnStageName variable, which is reset before each grouping
 * pass.
 */
using ActiproSoftware.Windows.Controls;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.ViewModel
{
    public partial class ModelExplorerViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Static builder that returns a fully populated root item; it reads the static icon
        /// fields, justVSP and Show, and delegates the structural, geo and load groups to
        /// GetStructuralElementsSubTree, GetGeoElementsSubTree and GetLoadsSubTree, passing each
        /// the section and whether its root ended up selected.
        /// </summary>
        private static ModelExplorerItem GetDesignSectionSubTree(DesignSection designSection)
        {
            // Holds the name of the stage whose per-stage group item was created most recently; a
            // new group is started whenever the current stage name differs from it, so it must be
            // reset to empty before each of the three grouping passes below.
            string measureOnStageName = string.Empty;

            var designSectionRoot = new ModelExplorerItem()
            {
                Id = designSection.Id,
                Type = ModelExplorerItemTypeEnum.DESIGN_SECTION,
                Name = designSection.Name,
                SourceIcon = _designSectionElementSourceIcon,
                ShowVisible = designSection.ShowVisible,
                IsVisible = designSection.IsVisible,
            };

            // The root is selected only when a current design section exists and has the same Id;
            // this flag is computed before any child is built because the stage, wall, top line,
            // water and design assumption selection checks all depend on it.
            if (ServiceLocator.MainModelService.GetCurrentDesignSection() != null &&
                ServiceLocator.MainModelService.GetCurrentDesignSection().Id == designSection.Id)
            {
                designSectionRoot.IsSelected = true;
            }

            // Container grouping the analysis and (optionally) design property nodes; it uses the
            // fixed SettingsRootId and a literal, non-localized name.
            var settingsSubTree = new ModelExplorerItem()
            {
                Type = ModelExplorerItemTypeEnum.SETTINGS,
                Id = ModelExplorerItem.SettingsRootId,
                SourceIcon = _settingRootSourceIcon,
                Name = "Settings",
            };

            var analysisPropertiesElementSubTree = new ModelExplorerItem()
            {
                Id = ModelExplorerItem.AnalysisPropsId,
                Type = ModelExplorerItemTypeEnum.ANALYSIS_PROPERTIES,
                Name = ModelExplorerRes.TreeItem_AnalysisProps,
                SourceIcon = _analysisPropertiesSourceIcon,
                ShowVisible = designSection.AnalysisProperty.ShowVisible,
                IsVisible = designSection.AnalysisProperty.IsVisible,
            };
            settingsSubTree.Children.Add(analysisPropertiesElementSubTree);

            // Design properties are listed only when justVSP is false; the structural elements
            // group further down is skipped under the same condition.
            if (!justVSP)
            {
                var designPropertiesElementSubTree = new ModelExplorerItem()
                {
                    Id = -351,
                    Type = ModelExplorerItemTypeEnum.DESIGN_PROPERTIES,
                    Name = ModelExplorerRes.TreeItem_DesignProps,
                    SourceIcon = _designPropertiesSourceIcon,
                    ShowVisible = designSection.DesignProperty.ShowVisible,
                    IsVisible = designSection.DesignProperty.IsVisible,
                };
                settingsSubTree.Children.Add(designPropertiesElementSubTree);
            }

            designSectionRoot.Children.Add(settingsSubTree);
            
            // The adorners group and all of its children exist only while Show.ShowVisible.Value
            // is true; otherwise the section has no adorners node at all.
            if (Show.ShowVisible.Value)
            {
                var adornersSubTree = new ModelExplorerItem()
                {
                    Type = ModelExplorerItemTypeEnum.ADORNERS,
                    Id = ModelExplorerItem.AdornersRootId,
                    SourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/DimsIcon.png",
                    Name = "Adorners",
                };
                measureOnStageName = string.Empty;

                // Placeholder replaced as soon as a stage's first measure or leader is met; it
                // carries the stage group that measures and leaders of the current stage are
                // attached to.
                var tempStageItem = new ModelExplorerItem();
                // Groups measures and leaders per stage by comparing names with the last group
                // created. For stages A (two measures, one leader), B (nothing) and C (one
                // leader), the result is group A with three children and group C with one; B gets
                // no group. The leader of A reuses A's group because the name already matches.
                foreach (Stage st in designSection.StageList)
                {
                    foreach (Measure measure in st.MeasureList)
                    {
                        if (st.Name != measureOnStageName)
                        {
                            // Per-stage group items reuse AdornersRootId and the ADORNERS type, so
                            // they share the Id of the adorners root rather than the stage's own
                            // Id.
                            tempStageItem = new ModelExplorerItem()
                            {
                                Id = ModelExplorerItem.AdornersRootId,
                                Type = ModelExplorerItemTypeEnum.ADORNERS,
                                Name = st.Name ?? "",
                                SourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/DimsIcon.png",
                            };
                            adornersSubTree.Children.Add(tempStageItem);
                            measureOnStageName = st.Name;
                        }
                        // The measure is labelled by its MeasureType value rather than by a name
                        // of its own.
                        var measureElementSubTree = new ModelExplorerItem()
                        {
                            Id = measure.Id,
                            Type = ModelExplorerItemTypeEnum.DIMS,
                            Name = measure.MeasureType.ToString() ?? "",
                            SourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/DimsIcon.png",
                            ShowVisible = measure.ShowVisible,
                            IsVisible = measure.IsVisible,
                        };
                        tempStageItem.Children.Add(measureElementSubTree);
                    }
                    foreach (Leader leader in st.LeaderList)
                    {
                        // Same name check as for measures, so a stage that has leaders but no
                        // measures still gets its group created here.
                        if (st.Name != measureOnStageName)
                        {
                            tempStageItem = new ModelExplorerItem()
                            {
                                Id = ModelExplorerItem.AdornersRootId,
                                Type = ModelExplorerItemTypeEnum.ADORNERS,
                                Name = st.Name ?? "",
                                SourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/DimsIcon.png"
                            };
                            adornersSubTree.Children.Add(tempStageItem);
                            measureOnStageName = st.Name;
                        }
                        // Leader labels are capped at eight characters plus an ellipsis, e.g.
                        // "Anchor row 1" (12 chars) becomes "Anchor r...", while text of exactly
                        // eight characters stays whole. Null text makes the length comparison
                        // false and falls through to the empty string.
                        var leaderElementSubTree = new ModelExplorerItem()
                        {
                            Id = leader.Id,
                            Type = ModelExplorerItemTypeEnum.DIMS,
                            Name = leader.Text?.Length > 8 ? leader.Text.Substring(0, 8) + "..." : leader.Text ?? "",
                            SourceIcon = _leaderElementSourceIcon,
                            ShowVisible = leader.ShowVisible,
                            IsVisible = leader.IsVisible
                        };
                        tempStageItem.Children.Add(leaderElementSubTree);
                    }
                }

                designSectionRoot.Children.Add(adornersSubTree);
            }


            // Parent of one item per stage, listed in StageList order.
            var stageElementSubTreeRoot = new ModelExplorerItem()
            {
                Id = ModelExplorerItem.StageRootId,
                Type = ModelExplorerItemTypeEnum.STAGE_ROOT,
                Name = ModelExplorerRes.TreeItem_StageRoot,
                SourceIcon = _stageRootElementSourceIcon,
            };


            foreach (var stage in designSection.StageList)
            {
                var stageElementSubTree = new ModelExplorerItem()
                {
                    Id = stage.Id,
                    Type = ModelExplorerItemTypeEnum.STAGE,
                    Name = stage.Name,
                    SourceIcon = _stageElementSourceIcon,
                    ShowVisible = stage.ShowVisible,
                    IsVisible = stage.IsVisible,
                };
                // A stage can be marked selected only when this section is the current one and the
                // application's current stage has the same Id.
                if (designSectionRoot.IsSelected)
                {
                    if (ServiceLocator.ApplicationService.CurrentStage != null &&
                        ServiceLocator.ApplicationService.CurrentStage.Id == stage.Id)
                    {
                        stageElementSubTree.IsSelected = true;
                    }
                }

                stageElementSubTreeRoot.Children.Add(stageElementSubTree);

                // Every stage's seepage item carries the same SeepageId, so the Id alone does not
                // tell which stage the node belongs to; the slope stability item below works the
                // same way with SlopeStabilityId.
                if (stage.Water != null && stage.Water.UseFiltrationAnalysis)
                {
                    //add seepage properties
                    var tempSeepageItem = new ModelExplorerItem()
                    {
                        Id = ModelExplorerItem.SeepageId,
                        Type = ModelExplorerItemTypeEnum.SEEPAGE,
                        Name = "Seepage",
                        SourceIcon = _seepageRootElementSourceIcon,
                    };
                    stageElementSubTree.Children.Add(tempSeepageItem);
                }
                // Added only when the stage has slope stability properties and they are marked
                // Active.
                if (stage.SlopeStabilityAnalysisProperty != null && stage.SlopeStabilityAnalysisProperty.Active)
                {
                    //add slope stability properties
                    var tempSSItem = new ModelExplorerItem()
                    {
                        Id = ModelExplorerItem.SlopeStabilityId,
                        Type = ModelExplorerItemTypeEnum.SLOPE_STABILITY,
                        Name = "Slope stability",
                        SourceIcon = _slopeStabilityRootElementSourceIcon,
                    };
                    stageElementSubTree.Children.Add(tempSSItem);
                }

            }
            designSectionRoot.Children.Add(stageElementSubTreeRoot);

            var wallElementSubTreeRoot = new ModelExplorerItem()
            {
                Id = ModelExplorerItem.WallRootId,
                Type = ModelExplorerItemTypeEnum.WALL_ROOT,
                Name = ModelExplorerRes.TreeItem_WallRoot,
                SourceIcon = _wallRootElementSourceIcon,
            };
            // A wall appears only when it exists and IsEnabled is true; a disabled wall is left
            // out of the tree entirely rather than shown as hidden.
            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
            {
                //ad wall left element
                var wallLeftElementSubTree = new ModelExplorerItem()
                {
                    Id = designSection.WallLeft.Id,
                    Type = ModelExplorerItemTypeEnum.WALL,
                    Name = ModelExplorerRes.TreeItem_WallLeft,
                    SourceIcon = _wallElementSourceIcon,
                    IsVisible = designSection.WallLeft.IsVisible,
                    ShowVisible = designSection.WallLeft.ShowVisible,
                };
                // The wall is marked selected when the current selection's model object has the
                // wall's Id, and only while this section is the selected one.
                if (designSectionRoot.IsSelected)
                {
                    if (ServiceLocator.ApplicationService.CurrentSelection != null &&
                        ServiceLocator.ApplicationService.CurrentSelection.ModelObject != null &&
                        ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id ==
                        designSection.WallLeft.Id)
                    {
                        wallLeftElementSubTree.IsSelected = true;
                    }
                }

                wallElementSubTreeRoot.Children.Add(wallLeftElementSubTree);

            }
            // Same rules as the left wall; when both walls are enabled, the left one is always
            // listed first.
            if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
            {
                //add wall right element
                var wallRightElementSubTree = new ModelExplorerItem()
                {
                    Id = designSection.WallRight.Id,
                    Type = ModelExplorerItemTypeEnum.WALL,
                    Name = ModelExplorerRes.TreeItem_WallRight,
                    SourceIcon = _wallElementSourceIcon,
                    IsVisible = designSection.WallRight.IsVisible,
                    ShowVisible = designSection.WallRight.ShowVisible,
                };
                if (designSectionRoot.IsSelected)
                {
                    if (ServiceLocator.ApplicationService.CurrentSelection != null &&
                        ServiceLocator.ApplicationService.CurrentSelection.ModelObject != null &&
                        ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id ==
                        designSection.WallRight.Id)
                    {
                        wallRightElementSubTree.IsSelected = true;
                    }
                }
                wallElementSubTreeRoot.Children.Add(wallRightElementSubTree);

            }
            designSectionRoot.Children.Add(wallElementSubTreeRoot);

            // Delegated groups are appended in this order after the walls; the structural group is
            // omitted when justVSP is true.
            if (!justVSP)
            {
                ModelExplorerItem structuralElementsSubTree = GetStructuralElementsSubTree(designSection, designSectionRoot.IsSelected);
                designSectionRoot.Children.Add(structuralElementsSubTree);
            }
            ModelExplorerItem geospecElementsSubTree = GetGeoElementsSubTree(designSection, designSectionRoot.IsSelected);
            designSectionRoot.Children.Add(geospecElementsSubTree);

            ModelExplorerItem loadElementsSubTree = GetLoadsSubTree(designSection, designSectionRoot.IsSelected);
            designSectionRoot.Children.Add(loadElementsSubTree);

            // The seismic root has no children; its label alone reports whether seismic loads are
            // included.
            var seismElementsSubTree = new ModelExplorerItem()
            {
                Id = ModelExplorerItem.SeismRootId,
                Type = ModelExplorerItemTypeEnum.SEISM_ROOT,
                Name = ModelExplorerRes.TreeItem_SeismRoot,
            };
            // SeismicOptions is read directly, so this step expects every design section to carry
            // seismic options.
            if (designSection.SeismicOptions.IncludeSeismicLoads)
            {
                seismElementsSubTree.Name += " (" + ModelExplorerRes.TreeItem_Included + ")";
            }
            else
            {
                seismElementsSubTree.Name += " (" + ModelExplorerRes.TreeItem_NotIncluded + ")";
            }

            seismElementsSubTree.SourceIcon = _seismRootElementSourceIcon;

            designSectionRoot.Children.Add(seismElementsSubTree);

            var linesElementSubTree = new ModelExplorerItem()
            {
                Id = ModelExplorerItem.TopLineRootId,
                Type = ModelExplorerItemTypeEnum.TOP_LINE_ROOT,
                Name = ModelExplorerRes.TreeItem_TopLine,
                SourceIcon = _topLineRootElementSourceIcon,
            };

            // Numbers top line parts from 1 within each stage group; the prefix increment below
            // makes the first part "Top Line Part 1". A stage with three parts followed by one
            // with two gives 1, 2, 3 and then 1, 2.
            int topLinepartsCounter = 0;
            measureOnStageName = string.Empty;

            var topLineRoot = new ModelExplorerItem();
            // When StageList is null, the top line root is added with no children.
            if (designSection.StageList != null)
            {
                foreach (var stage in designSection.StageList)
                {
                    // Stages without a TopLine get no group, but a TopLine with no parts still
                    // produces an empty group, because the group is created before the parts loop.
                    if (stage.TopLine != null)
                    {
                        // The counter is reset only when a new group starts, so consecutive stages
                        // with the same name share one group and continue the numbering.
                        if (stage.Name != measureOnStageName)
                        {
                            topLineRoot = new ModelExplorerItem()
                            {
                                Id = ModelExplorerItem.TopLineRootId,
                                Type = ModelExplorerItemTypeEnum.TOP_LINE_ROOT,
                                Name = stage.Name,
                                SourceIcon = _topLineRootElementSourceIcon
                            };
                            linesElementSubTree.Children.Add(topLineRoot);
                            measureOnStageName = stage.Name;
                            topLinepartsCounter = 0;
                        }

                        foreach (var topLinePart in stage.TopLine.TopLineParts)
                        {
                            var topLinePartSubTree = new ModelExplorerItem()
                            {
                                Id = topLinePart.Id,
                                Type = ModelExplorerItemTypeEnum.TOP_LINE_PART,
                                Name = "Top Line Part " + (++topLinepartsCounter),
                                SourceIcon = _topLinePartElementSourceIcon,
                            };
                            // A part is marked selected when its Id matches the current
                            // selection's model object, and only while this section is selected.
                            if (designSectionRoot.IsSelected)
                            {
                                if (ServiceLocator.ApplicationService.CurrentSelection != null &&
                                    ServiceLocator.ApplicationService.CurrentSelection.ModelObject != null &&
                                    ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id ==
                                    topLinePart.Id)
                                {
                                    topLinePartSubTree.IsSelected = true;
                                }
                            }

                            topLineRoot.Children.Add(topLinePartSubTree);
                        }
                    }
                }
            }

            designSectionRoot.Children.Add(linesElementSubTree);

            // The water root has no children here; it only signals selection when the selected
            // object is a Water or WaterLinePart found in this section's stages.
            var waterElementSubTree = new ModelExplorerItem()
            {
                Id = ModelExplorerItem.WaterRootId,
                Type = ModelExplorerItemTypeEnum.WATER_ROOT,
                Name = ModelExplorerRes.TreeItem_WaterRoot,
                SourceIcon = _waterRootElementSourceIcon
            };
            if (designSectionRoot.IsSelected)
            {
                if (ServiceLocator.ApplicationService.CurrentSelection != null &&
                    ServiceLocator.ApplicationService.CurrentSelection.ModelObject != null &&
                    ServiceLocator.ApplicationService.CurrentSelection.ModelObject is Water)
                {
                    // The section is looked up again among all design sections by Id, and the
                    // stages of that instance are searched rather than those of the designSection
                    // argument.
                    foreach (DesignSection designSectionParent in ServiceLocator.MainModelService.GetDesignSections())
                    {
                        if (designSectionParent.Id == designSection.Id)
                        {
                            foreach (Stage stage in designSectionParent.StageList)
                            {
                                // Stops at the first stage whose Water matches the selected Water;
                                // stages without Water are passed over.
                                if (ServiceLocator.ApplicationService.CurrentSelection != null &&
                                ServiceLocator.ApplicationService.CurrentSelection.ModelObject != null &&
                                ServiceLocator.ApplicationService.CurrentSelection.ModelObject is Water &&
                                stage.Water != null &&
                                stage.Water.Id == ((Water)ServiceLocator.ApplicationService.CurrentSelection.ModelObject).Id)
                                {
                                    waterElementSubTree.IsSelected = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                // Second check for a selected water line part; unlike the Water search, this loop
                // has no break, but the only effect of a match is to set the same flag.
                if (ServiceLocator.ApplicationService.CurrentSelection != null &&
                    ServiceLocator.ApplicationService.CurrentSelection.ModelObject != null &&
                    ServiceLocator.ApplicationService.CurrentSelection.ModelObject is WaterLinePart)
                {
                    foreach (DesignSection designSectionParent in ServiceLocator.MainModelService.GetDesignSections())
                    {
                        if (designSectionParent.Id == designSection.Id)
                        {
                            foreach (Stage stage in designSectionParent.StageList)
                            {
                                // Stages without Water are skipped before their WaterLineParts are
                                // read.
                                if (stage.Water == null) continue;
                                foreach (WaterLinePart waterLinePart in stage.Water.WaterLineParts)
                                {
                                    if (ServiceLocator.ApplicationService.CurrentSelection != null &&
                                        ServiceLocator.ApplicationService.CurrentSelection.ModelObject != null &&
                                        ServiceLocator.ApplicationService.CurrentSelection.ModelObject is WaterLinePart &&
                                        waterLinePart.Id == ((WaterLinePart)ServiceLocator.ApplicationService.CurrentSelection.ModelObject).Id)
                                    {
                                        waterElementSubTree.IsSelected = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            designSectionRoot.Children.Add(waterElementSubTree);

            // The well point root is added to the section before it is filled; items added to its
            // Children afterwards still show under it, since the same object is referenced.
            var wellPointSubTree = new ModelExplorerItem()
            {
                Id = ModelExplorerItem.WellPointRootId,
                Type = ModelExplorerItemTypeEnum.WELLPOINT_ROOT,
                Name = ModelExplorerRes.TreeItem_WellPointRoot,
                SourceIcon = _wellPointRootElementSourceIcon
            };

            designSectionRoot.Children.Add(wellPointSubTree);
            // Reset so the first stage that has well points opens a new group, in the same way as
            // the adorners pass.
            measureOnStageName = string.Empty;
            var tempWPRootItem = new ModelExplorerItem();
            foreach (var stage in designSection.StageList)
            {
                // Stages without Water are skipped, like the null check made for seepage above.
                if (stage.Water == null) continue;
                foreach (WellPoint wellpoint in stage.Water.WellPointList)
                {
                    // One group per run of stages with the same name. Stages with Water but an
                    // empty WellPointList get no group.
                    if (stage.Name != measureOnStageName)
                    {
                        tempWPRootItem = new ModelExplorerItem()
                        {
                            Id = ModelExplorerItem.WellPointRootId,
                            Type = ModelExplorerItemTypeEnum.WELLPOINT_ROOT,
                            Name = stage.Name,
                            SourceIcon = _wellPointRootElementSourceIcon
                        };
                        wellPointSubTree.Children.Add(tempWPRootItem);
                        measureOnStageName = stage.Name;
                    }
                    var wellPointElementSubTree = new ModelExplorerItem()
                    {
                        Id = wellpoint.Id,
                        Type = ModelExplorerItemTypeEnum.WELLPOINT,
                        Name = wellpoint.Name,
                        SourceIcon = _wellPointElementSourceIcon,
                        ShowVisible = wellpoint.ShowVisible,
                        IsVisible = wellpoint.IsVisible,
                    };
                    // Unlike the other children, this selection check is not gated by the section
                    // being selected, so it depends only on the selected object being a WellPoint
                    // with the same Id.
                    if (ServiceLocator.ApplicationService.CurrentSelection != null &&
                        ServiceLocator.ApplicationService.CurrentSelection.ModelObject != null &&
                        ServiceLocator.ApplicationService.CurrentSelection.ModelObject is WellPoint &&
                        wellpoint.Id == ((WellPoint)ServiceLocator.ApplicationService.CurrentSelection.ModelObject).Id)
                    {
                        wellPointElementSubTree.IsSelected = true;
                    }

                    tempWPRootItem.Children.Add(wellPointElementSubTree);

                }
            }
            var designAssumptionSubTree = new ModelExplorerItem()
            {
                Id = ModelExplorerItem.DesignAssumptionRootId,
                Type = ModelExplorerItemTypeEnum.DESIGN_ASSUMPTION_ROOT,
                Name = ModelExplorerRes.TreeItem_DesignAssumptionRoot,
                SourceIcon = _designAssumptionRootElementSourceIcon
            };
            // A null assumption list leaves the design assumption root with no children.
            if (designSection.DesignAssumptionList != null)
            {
                foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
                {
                    var designAssumptionElementSubTree = new ModelExplorerItem()
                    {
                        Id = designAssumption.Id,
                        Type = ModelExplorerItemTypeEnum.DESIGN_ASSUMPTION,
                        Name = designAssumption.Name,
                        SourceIcon = _designAssumptionElementSourceIcon,
                    };
                    // Inactive assumptions are flagged IsNotUsed, and that flag decides below
                    // whether the item is kept.
                    if (!designAssumption.IsActive)
                    {
                        designAssumptionElementSubTree.IsNotUsed = true;
                    }

                    // The current design assumption is marked selected only within the selected
                    // section.
                    if (designSectionRoot.IsSelected)
                    {
                        if (ServiceLocator.ApplicationService.CurrentDesignAssumption != null &&
                            ServiceLocator.ApplicationService.CurrentDesignAssumption.Id == designAssumption.Id)
                        {
                            designAssumptionElementSubTree.IsSelected = true;
                        }
                    }

                    // Items flagged IsNotUsed are dropped, so inactive assumptions never appear,
                    // even if they were marked selected just above.
                    if (!designAssumptionElementSubTree.IsNotUsed)
                        designAssumptionSubTree.Children.Add(designAssumptionElementSubTree);
                }
            }

            designSectionRoot.Children.Add(designAssumptionSubTree);

            // The returned root holds all groups, and the selection flags are already set on the
            // root and on whichever children matched.
            return designSectionRoot;
        }
    }
}
