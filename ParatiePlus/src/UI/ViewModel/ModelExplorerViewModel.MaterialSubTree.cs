/*
 * Builds the parts of the model explorer tree that show materials and soil layers, plus the "add"
 * submenus offered per design section, stage and wall. The two tree builders are static and read
 * the current model through ServiceLocator.MainModelService, the current selection through
 * ServiceLocator.ApplicationService, and icons from the class's static icon fields. The result of
 * each builder is a fresh ModelExplorerItem hierarchy marked with IsNotUsed flags, which it works
 * out by scanning the structural elements of every design section for material references.
 * SelectDesignSection and SetCurrentStage do nothing but rebuild the whole tree through
 * UpdateTree.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ParatiePlus.Drawing.Util;
using System.Windows.Controls;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using System.Runtime.CompilerServices;
using ParatiePlusModel.Model.ModelObject;
using System.Xml.Serialization;
using System.Windows.Controls.Primitives;
using System.CodeDom;
using ParatiePlusModelChecker;
using ParatiePlusLocalization;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Security.RightsManagement;
using System.Windows.Media.Media3D;
using ParatiePlusModelAnalyzer;

namespace ParatiePlus.UI.ViewModel
{
    public partial class ModelExplorerViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Calls UpdateTree and nothing else, so the tree is rebuilt from whatever model state the
        /// services report rather than from the section passed in.
        /// </summary>
        private void SelectDesignSection(DesignSection designSection)
        {
            UpdateTree();
        }

        /// <summary>
        /// Like SelectDesignSection, this only rebuilds the tree; the stage argument is not read
        /// here.
        /// </summary>
        private void SetCurrentStage(Stage stage)
        {
            UpdateTree();
        }

        /// <summary>
        /// Builds one soil layer node and, beneath it, a stage-dependent-data root that collects
        /// every modified soil setting for this layer across all design sections and stages.
        /// layerIndex is zero-based and serves both for the display name and as the position looked
        /// up in each stage's per-layer data list. isNotUsed is copied onto the layer, the SDD root
        /// and every SDD child, so an unused layer greys out its whole subtree. The selection
        /// highlight is applied only when isStratigraphySelected is true.
        /// </summary>
        private static ModelExplorerItem GetSoilLayerSubTree(SoilLayer soilLayer, int layerIndex, bool isNotUsed, bool isStratigraphySelected)
        {
            ModelExplorerItem rootSoilLayer = new ModelExplorerItem();
            rootSoilLayer.Id = soilLayer.Id;
            rootSoilLayer.Type = ModelExplorerItemTypeEnum.SOIL_LAYER;
            // The display number is one-based. For example, layerIndex 0 gives "Layer 1" and
            // layerIndex 4 gives "Layer 5".
            rootSoilLayer.Name = "Layer " + (layerIndex + 1).ToString();
            rootSoilLayer.IsNotUsed = isNotUsed;
            rootSoilLayer.SourceIcon = _soilLayerElementSourceIcon;
            // The layer is marked selected only when the stratigraphy is the selected context,
            // something is selected and its model object's Id equals this layer's Id. The nested
            // null checks keep a missing selection or model object from throwing.
            if (isStratigraphySelected && ServiceLocator.ApplicationService.CurrentSelection != null)
            {
                if (ServiceLocator.ApplicationService.CurrentSelection.ModelObject != null)
                {
                    if (ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id == soilLayer.Id)
                    {
                        rootSoilLayer.IsSelected = true;
                    }
                }
            }

            // Every soil layer gets an SDD root with the same shared StageDependentDataRootId, so
            // this Id does not tell one layer's SDD root apart from another's.
            ModelExplorerItem rootSDD = new ModelExplorerItem();
            rootSDD.Id = ModelExplorerItem.StageDependentDataRootId;
            rootSDD.Type = ModelExplorerItemTypeEnum.SDD_ROOT;
            rootSDD.Name = ModelExplorerRes.TreeItem_StageDependentDataRoot;
            rootSDD.IsNotUsed = isNotUsed;
            rootSDD.SourceIcon = _stageDependentDataRootElementSourceIcon;

            // index numbers the SDD children one after another across all design sections and
            // stages for this layer. check records whether any child was created at all.
            int index = 0;
            bool check = false;
            string change = ModelExplorerRes.TreeItem_Change;
            List<DesignSection> designSectionList = ServiceLocator.MainModelService.GetDesignSections();
            if (designSectionList != null)
            {
                foreach (DesignSection designSection in designSectionList)
                {
                    if (designSection.StageSoilLayerStageDependentData != null)
                    {
                        // StageSoilLayerStageDependentData is a dictionary keyed by Stage, so the
                        // children are numbered in the order its keys enumerate, section after
                        // section.
                        foreach (Stage stageAux in designSection.StageSoilLayerStageDependentData.Keys)
                        {
                            if (designSection.StageSoilLayerStageDependentData[stageAux] != null)
                            {
                                // i follows the position within the stage's list, because the
                                // entry is read back by indexer with [i] rather than through the
                                // loop variable.
                                int i = 0;
                                foreach (SoilLayerStageDependentData soilLayerStageDependentData in designSection.StageSoilLayerStageDependentData[stageAux])
                                {
                                    // Only the entry at this layer's position is looked at. A
                                    // stage whose list is shorter than layerIndex + 1 adds nothing
                                    // for this layer.
                                    if (i == layerIndex)
                                    {
                                        // Each of the four modified soil fields (left drive, left
                                        // resistant, right drive, right resistant) that is
                                        // non-null adds its own child, so one stage can add up to
                                        // four children for the same layer.
                                        if (designSection.StageSoilLayerStageDependentData[stageAux][i].ModifiedSoilLeftDrive != null)
                                        {
                                            check = true;
                                            index++;
                                            ModelExplorerItem sddTreeItem = new ModelExplorerItem();
                                            // All children made from one stage entry share that
                                            // entry's Id, so up to four sibling items can carry
                                            // the same Id and differ only in their numbered name.
                                            sddTreeItem.Id = designSection.StageSoilLayerStageDependentData[stageAux][i].Id;
                                            sddTreeItem.Type = ModelExplorerItemTypeEnum.SDD;
                                            // The name is the localized change label followed by
                                            // the running index. For example, if two stages each
                                            // have a left drive and a right resistant set, four
                                            // children are made, numbered 1 to 4 in enumeration
                                            // order.
                                            sddTreeItem.Name = change + index.ToString();
                                            sddTreeItem.IsNotUsed = isNotUsed;
                                            sddTreeItem.SourceIcon = _stageDependentDataElementSourceIcon;

                                            rootSDD.Children.Add(sddTreeItem);
                                        }

                                        if (designSection.StageSoilLayerStageDependentData[stageAux][i].ModifiedSoilLeftResistant != null)
                                        {
                                            check = true;
                                            index++;
                                            ModelExplorerItem sddTreeItem = new ModelExplorerItem();
                                            sddTreeItem.Id = designSection.StageSoilLayerStageDependentData[stageAux][i].Id;
                                            sddTreeItem.Type = ModelExplorerItemTypeEnum.SDD;
                                            sddTreeItem.Name = change + index.ToString();
                                            sddTreeItem.IsNotUsed = isNotUsed;
                                            sddTreeItem.SourceIcon = _stageDependentDataElementSourceIcon;

                                            rootSDD.Children.Add(sddTreeItem);
                                        }

                                        if (designSection.StageSoilLayerStageDependentData[stageAux][i].ModifiedSoilRightDrive != null)
                                        {
                                            check = true;
                                            index++;
                                            ModelExplorerItem sddTreeItem = new ModelExplorerItem();
                                            sddTreeItem.Id = designSection.StageSoilLayerStageDependentData[stageAux][i].Id;
                                            sddTreeItem.Type = ModelExplorerItemTypeEnum.SDD;
                                            sddTreeItem.Name = change + index.ToString();
                                            sddTreeItem.IsNotUsed = isNotUsed;
                                            sddTreeItem.SourceIcon = _stageDependentDataElementSourceIcon;

                                            rootSDD.Children.Add(sddTreeItem);
                                        }

                                        if (designSection.StageSoilLayerStageDependentData[stageAux][i].ModifiedSoilRightResistant != null)
                                        {
                                            check = true;
                                            index++;
                                            ModelExplorerItem sddTreeItem = new ModelExplorerItem();
                                            sddTreeItem.Id = designSection.StageSoilLayerStageDependentData[stageAux][i].Id;
                                            sddTreeItem.Type = ModelExplorerItemTypeEnum.SDD;
                                            sddTreeItem.Name = change + index.ToString();
                                            sddTreeItem.IsNotUsed = isNotUsed;
                                            sddTreeItem.SourceIcon = _stageDependentDataElementSourceIcon;

                                            rootSDD.Children.Add(sddTreeItem);
                                        }
                                    }
                                    i++;
                                }
                            }
                        }
                    }
                }
            }
            // The SDD root is attached only when at least one modified soil field was found, so a
            // layer with no changes shows no empty SDD node.
            if (check)
            {
                rootSoilLayer.Children.Add(rootSDD);
            }
            return rootSoilLayer;
        }

        /// <summary>
        /// Builds the material root with five category nodes: steel, concrete, steel rebar, user
        /// and wood. First each category is marked IsNotUsed when no design section references that
        /// kind of material. Then each material of the model is marked unused either because its
        /// category is unused or because no element references it by Id. Only materials still in
        /// use become children, so an unused material is left out of the tree, while an unused
        /// category still shows but flagged.
        /// </summary>
        private static ModelExplorerItem GetMaterialSubTree()
        {
            // One flag serves every scan in turn. Each scan resets it to false first, and it is
            // set to true as soon as a reference is found.
            bool check;

            ModelExplorerItem rootMaterial = new ModelExplorerItem();
            rootMaterial.Id = ModelExplorerItem.MaterialRootId;
            rootMaterial.Type = ModelExplorerItemTypeEnum.MATERIAL_ROOT;
            rootMaterial.Name = ModelExplorerRes.TreeItem_MaterialRoot;
            rootMaterial.SourceIcon = _materialRootElementSourceIcon;

            ModelExplorerItem rootSteelMaterial = new ModelExplorerItem();
            rootSteelMaterial.Id = ModelExplorerItem.SteelMaterialId;
            rootSteelMaterial.Type = ModelExplorerItemTypeEnum.STEEL_ROOT;
            rootSteelMaterial.Name = ModelExplorerRes.TreeItem_SteelMaterial;
            rootSteelMaterial.SourceIcon = _steelMaterialRootElementSourceIcon;

            // For the steel category, the design-section test is handed to
            // ModelAnalyzer.HasSteelSectionWalls, and the loop stops at the first design section
            // that reports true.
            check = false;
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetDesignSections())
            {
                check = ModelAnalyzer.HasSteelSectionWalls(designSection);
                if (check)
                {
                    break;
                }
            }

            // With no design section having steel section walls, the category is flagged, and
            // every steel material beneath it is then flagged without its own scan.
            if (!check)
            {
                rootSteelMaterial.IsNotUsed = true;
            }


            ModelExplorerItem rootConcreteMaterial = new ModelExplorerItem();
            rootConcreteMaterial.Id = ModelExplorerItem.ConcreteMaterialId;
            rootConcreteMaterial.Type = ModelExplorerItemTypeEnum.CONCRETE_ROOT;
            rootConcreteMaterial.Name = ModelExplorerRes.TreeItem_ConcreteMaterial;
            rootConcreteMaterial.SourceIcon = _concreteMaterialRootElementSourceIcon;

            // For concrete, tiebacks count through their grout concrete material, and walls,
            // struts, rakers and slabs count through the general section's concrete or lagging
            // concrete material. Any other element type is skipped.
            check = false;
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetDesignSections())
            {
                foreach (BaseStructuralElement baseStructuralElement in designSection.StructuralElementList)
                {
                    if (baseStructuralElement is TieBack)
                    {
                        if ((baseStructuralElement as TieBack).Section.GroutConcreteMaterial != null)
                        {
                            check = true;
                            break;
                        }
                    }
                    else if (baseStructuralElement is WallElement || baseStructuralElement is Strut || baseStructuralElement is Raker || baseStructuralElement is Slab)
                    {
                        // The general section is looked up for each element and may be null; a
                        // null section just means this element brings no material.
                        GeneralSection generalSection = ServiceLocator.MainModelService.GetGeneralSectionByStructuralElement(baseStructuralElement);
                        if (generalSection != null)
                        {
                            if (generalSection.ConcreteMaterial != null || generalSection.LaggingConcreteMaterial != null)
                            {
                                check = true;
                                break;
                            }
                        }
                    }
                }

                // The inner break leaves only the element loop, so this second test is needed to
                // stop scanning further design sections once a reference is found.
                if (check)
                {
                    break;
                }
            }

            if (!check)
            {
                rootConcreteMaterial.IsNotUsed = true;
            }


            ModelExplorerItem rootSteelRebarMaterial = new ModelExplorerItem();
            rootSteelRebarMaterial.Id = ModelExplorerItem.SteelRebarMaterialId;
            rootSteelRebarMaterial.Type = ModelExplorerItemTypeEnum.STEEL_REBAR_ROOT;
            rootSteelRebarMaterial.Name = ModelExplorerRes.TreeItem_SteelRebar;
            rootSteelRebarMaterial.SourceIcon = _steelRebarMaterialRootElementSourceIcon;

            // For steel rebar, tiebacks count through their strand rebar material, and the other
            // four element types through the general section's steel rebar material.
            check = false;
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetDesignSections())
            {
                foreach (BaseStructuralElement baseStructuralElement in designSection.StructuralElementList)
                {
                    if (baseStructuralElement is TieBack)
                    {
                        if ((baseStructuralElement as TieBack).Section.StrandRebarMaterial != null)
                        {
                            check = true;
                            break;
                        }
                    }
                    else if (baseStructuralElement is WallElement || baseStructuralElement is Strut || baseStructuralElement is Raker || baseStructuralElement is Slab)
                    {
                        GeneralSection generalSection = ServiceLocator.MainModelService.GetGeneralSectionByStructuralElement(baseStructuralElement);
                        if (generalSection != null)
                        {
                            if (generalSection.SteelRebarMaterial != null)
                            {
                                check = true;
                                break;
                            }
                        }
                    }
                }

                if (check)
                {
                    break;
                }
            }

            if (!check)
            {
                rootSteelRebarMaterial.IsNotUsed = true;
            }


            // The user category is flagged as unused when it is built, and nothing later clears
            // that flag.
            ModelExplorerItem rootUserMaterial = new ModelExplorerItem();
            rootUserMaterial.Id = ModelExplorerItem.UserMaterialId;
            rootUserMaterial.Type = ModelExplorerItemTypeEnum.USER_MATERIAL_ROOT;
            rootUserMaterial.Name = ModelExplorerRes.TreeItem_UserMaterial;
            rootUserMaterial.SourceIcon = _userMaterialRootElementSourceIcon;
            // Because this flag is set here, every user material gets flagged in the loop below
            // and none of them is added, so the user category node always shows with no children.
            rootUserMaterial.IsNotUsed = true;

            ModelExplorerItem rootWoodMaterial = new ModelExplorerItem();
            rootWoodMaterial.Id = ModelExplorerItem.WoodMaterialId;
            rootWoodMaterial.Type = ModelExplorerItemTypeEnum.WOOD_ROOT;
            rootWoodMaterial.Name = ModelExplorerRes.TreeItem_WoodMaterial;
            rootWoodMaterial.SourceIcon = _woodMaterialRootElementSourceIcon;

            // Wood is found only as lagging wood material on the general sections of walls,
            // struts, rakers and slabs. Tiebacks are not looked at for wood.
            check = false;
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetDesignSections())
            {
                foreach (BaseStructuralElement baseStructuralElement in designSection.StructuralElementList)
                {
                    if (baseStructuralElement is WallElement || baseStructuralElement is Strut || baseStructuralElement is Raker || baseStructuralElement is Slab)
                    {
                        GeneralSection generalSection = ServiceLocator.MainModelService.GetGeneralSectionByStructuralElement(baseStructuralElement);
                        if (generalSection != null)
                        {
                            if (generalSection.LaggingWoodMaterial != null)
                            {
                                check = true;
                                break;
                            }
                        }
                    }
                }

                if (check)
                {
                    break;
                }
            }

            if (!check)
            {
                rootWoodMaterial.IsNotUsed = true;
            }


            // A null material list from the service adds no items and leaves the category's own
            // flag as it was.
            List<SteelMaterial> steelMaterialList = ServiceLocator.MainModelService.GetSteelMaterials();
            if (steelMaterialList != null)
            {
                foreach (SteelMaterial steelMaterial in steelMaterialList)
                {
                    ModelExplorerItem steelMaterialTreeItem = new ModelExplorerItem();
                    steelMaterialTreeItem.Id = steelMaterial.Id;
                    steelMaterialTreeItem.Type = ModelExplorerItemTypeEnum.MATERIAL;
                    steelMaterialTreeItem.Name = steelMaterial.Name;
                    steelMaterialTreeItem.SourceIcon = _materialSteelMaterialElementSourceIcon;
                    // The visibility state is taken over from the material itself, so the tree
                    // item shows the same IsVisible and ShowVisible values the model holds.
                    steelMaterialTreeItem.IsVisible = steelMaterial.IsVisible;
                    steelMaterialTreeItem.ShowVisible = steelMaterial.ShowVisible;

                    if (rootSteelMaterial.IsNotUsed)
                    {
                        steelMaterialTreeItem.IsNotUsed = true;
                    }
                    else
                    {
                        // Whole-model scan for this one material, repeated for every steel
                        // material. The cost grows with materials times structural elements, with
                        // a general section lookup for each element.
                        check = false;
                        foreach (DesignSection designSection in ServiceLocator.MainModelService.GetDesignSections())
                        {
                            foreach (BaseStructuralElement baseStructuralElement in designSection.StructuralElementList)
                            {
                                if (baseStructuralElement is WallElement || baseStructuralElement is Strut || baseStructuralElement is Raker || baseStructuralElement is Slab)
                                {
                                    GeneralSection generalSection = ServiceLocator.MainModelService.GetGeneralSectionByStructuralElement(baseStructuralElement);
                                    if (generalSection != null)
                                    {
                                        if (generalSection.SteelMaterial != null && steelMaterial.Id == generalSection.SteelMaterial.Id)
                                        {
                                            // A match counts when the section is sheet piles, or
                                            // when it is some other section type with a steel
                                            // section type other than None. For example, a
                                            // non-sheet-pile section that names this material but
                                            // has SteelSectionType.None does not count it as used.
                                            if ((generalSection.SectionType != WallSectionTypeEnum.SHEETPILES && generalSection.SteelSectionType != SteelSectionTypeEnum.None) || generalSection.SectionType == WallSectionTypeEnum.SHEETPILES)
                                            {
                                                check = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            if (check)
                            {
                                break;
                            }
                        }

                        if (!check)
                        {
                            steelMaterialTreeItem.IsNotUsed = true;
                        }
                    }

                    // Items found unused are dropped here rather than shown greyed out. This
                    // differs from the category nodes, which are always added.
                    if (!steelMaterialTreeItem.IsNotUsed)
                    {
                        rootSteelMaterial.Children.Add(steelMaterialTreeItem);
                    }
                }
            }

            List<ConcreteMaterial> concreteMaterialList = ServiceLocator.MainModelService.GetConcreteMaterials();
            if (concreteMaterialList != null)
            {
                foreach (ConcreteMaterial concreteMaterial in concreteMaterialList)
                {
                    ModelExplorerItem concreteMaterialTreeItem = new ModelExplorerItem();
                    concreteMaterialTreeItem.Id = concreteMaterial.Id;
                    concreteMaterialTreeItem.Type = ModelExplorerItemTypeEnum.MATERIAL;
                    concreteMaterialTreeItem.Name = concreteMaterial.Name;
                    concreteMaterialTreeItem.SourceIcon = _materialConcreteMaterialElementSourceIcon;
                    concreteMaterialTreeItem.IsVisible = concreteMaterial.IsVisible;
                    concreteMaterialTreeItem.ShowVisible = concreteMaterial.ShowVisible;

                    // When the concrete category is unused, no element references concrete, so the
                    // per-material scan is skipped and the item is flagged at once.
                    if (rootConcreteMaterial.IsNotUsed)
                    {
                        concreteMaterialTreeItem.IsNotUsed = true;
                    }
                    else
                    {
                        check = false;
                        foreach (DesignSection designSection in ServiceLocator.MainModelService.GetDesignSections())
                        {
                            foreach (BaseStructuralElement baseStructuralElement in designSection.StructuralElementList)
                            {
                                // A tieback matches when its grout material's Id equals this
                                // material's Id; the null test comes first so a tieback without
                                // grout material is just passed over.
                                if (baseStructuralElement is TieBack)
                                {
                                    if ((baseStructuralElement as TieBack).Section.GroutConcreteMaterial != null)
                                    {
                                        if (concreteMaterial.Id == (baseStructuralElement as TieBack).Section.GroutConcreteMaterial.Id)
                                        {
                                            check = true;
                                            break;
                                        }
                                    }
                                }
                                else if (baseStructuralElement is WallElement || baseStructuralElement is Strut || baseStructuralElement is Raker || baseStructuralElement is Slab)
                                {
                                    GeneralSection generalSection = ServiceLocator.MainModelService.GetGeneralSectionByStructuralElement(baseStructuralElement);
                                    if (generalSection != null)
                                    {
                                        // Either the main concrete material or the lagging
                                        // concrete material of the general section may match this
                                        // material by Id.
                                        if ((generalSection.ConcreteMaterial != null && concreteMaterial.Id == generalSection.ConcreteMaterial.Id) ||
                                            (generalSection.LaggingConcreteMaterial != null && concreteMaterial.Id == generalSection.LaggingConcreteMaterial.Id))
                                        {
                                            check = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (check)
                            {
                                break;
                            }
                        }

                        if (!check)
                        {
                            concreteMaterialTreeItem.IsNotUsed = true;
                        }
                    }

                    if (!concreteMaterialTreeItem.IsNotUsed)
                    {
                        rootConcreteMaterial.Children.Add(concreteMaterialTreeItem);
                    }
                }
            }

            List<SteelRebarMaterial> steelRebarMaterialList = ServiceLocator.MainModelService.GetSteelRebarMaterials();
            if (steelRebarMaterialList != null)
            {
                foreach (SteelRebarMaterial steelRebarMaterial in steelRebarMaterialList)
                {
                    ModelExplorerItem steelRebarMaterialTreeItem = new ModelExplorerItem();
                    steelRebarMaterialTreeItem.Id = steelRebarMaterial.Id;
                    steelRebarMaterialTreeItem.Type = ModelExplorerItemTypeEnum.MATERIAL;
                    steelRebarMaterialTreeItem.Name = steelRebarMaterial.Name;
                    steelRebarMaterialTreeItem.SourceIcon = _materialSteelRebarMaterialElementSourceIcon;
                    steelRebarMaterialTreeItem.IsVisible = steelRebarMaterial.IsVisible;
                    steelRebarMaterialTreeItem.ShowVisible = steelRebarMaterial.ShowVisible;

                    // As with concrete, an unused rebar category flags each rebar material without
                    // scanning.
                    if (rootSteelRebarMaterial.IsNotUsed)
                    {
                        steelRebarMaterialTreeItem.IsNotUsed = true;
                    }
                    else
                    {
                        check = false;
                        foreach (DesignSection designSection in ServiceLocator.MainModelService.GetDesignSections())
                        {
                            foreach (BaseStructuralElement baseStructuralElement in designSection.StructuralElementList)
                            {
                                if (baseStructuralElement is TieBack)
                                {
                                    // A tieback matches through its strand rebar material,
                                    // compared by Id after a null test.
                                    if ((baseStructuralElement as TieBack).Section.StrandRebarMaterial != null && steelRebarMaterial.Id == (baseStructuralElement as TieBack).Section.StrandRebarMaterial.Id)
                                    {
                                        check = true;
                                        break;
                                    }
                                }
                                else if (baseStructuralElement is WallElement || baseStructuralElement is Strut || baseStructuralElement is Raker || baseStructuralElement is Slab)
                                {
                                    GeneralSection generalSection = ServiceLocator.MainModelService.GetGeneralSectionByStructuralElement(baseStructuralElement);
                                    if (generalSection != null)
                                    {
                                        // For the other element types, only the general section's
                                        // steel rebar material is compared.
                                        if (generalSection.SteelRebarMaterial != null && steelRebarMaterial.Id == generalSection.SteelRebarMaterial.Id)
                                        {
                                            check = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (check)
                            {
                                break;
                            }
                        }

                        if (!check)
                        {
                            steelRebarMaterialTreeItem.IsNotUsed = true;
                        }
                    }

                    if (!steelRebarMaterialTreeItem.IsNotUsed)
                    {
                        rootSteelRebarMaterial.Children.Add(steelRebarMaterialTreeItem);
                    }
                }
            }

            List<UserMaterial> userMaterialList = ServiceLocator.MainModelService.GetUserMaterials();
            if (userMaterialList != null)
            {
                foreach (UserMaterial userMaterial in userMaterialList)
                {
                    ModelExplorerItem userMaterialTreeItem = new ModelExplorerItem();
                    userMaterialTreeItem.Id = userMaterial.Id;
                    userMaterialTreeItem.Type = ModelExplorerItemTypeEnum.MATERIAL;
                    userMaterialTreeItem.Name = userMaterial.Name;
                    userMaterialTreeItem.SourceIcon = _materialUserMaterialElementSourceIcon;
                    userMaterialTreeItem.IsVisible = userMaterial.IsVisible;
                    userMaterialTreeItem.ShowVisible = userMaterial.ShowVisible;

                    // The user category is always flagged, so this branch is taken for every user
                    // material.
                    if (rootUserMaterial.IsNotUsed)
                    {
                        userMaterialTreeItem.IsNotUsed = true;
                    }

                    // Because of the flag set just above, this addition is never reached for user
                    // materials.
                    if (!userMaterialTreeItem.IsNotUsed)
                    {
                        rootUserMaterial.Children.Add(userMaterialTreeItem);
                    }
                }
            }

            List<WoodMaterial> woodMaterialList = ServiceLocator.MainModelService.GetWoodMaterials();
            if (woodMaterialList != null)
            {
                foreach (WoodMaterial woodMaterial in woodMaterialList)
                {
                    ModelExplorerItem woodMaterialTreeItem = new ModelExplorerItem();
                    woodMaterialTreeItem.Id = woodMaterial.Id;
                    woodMaterialTreeItem.Type = ModelExplorerItemTypeEnum.MATERIAL;
                    woodMaterialTreeItem.Name = woodMaterial.Name;
                    woodMaterialTreeItem.SourceIcon = _materialWoodMaterialElementSourceIcon;
                    woodMaterialTreeItem.IsVisible = woodMaterial.IsVisible;
                    woodMaterialTreeItem.ShowVisible = woodMaterial.ShowVisible;

                    // When no lagging wood exists anywhere, every wood material is flagged without
                    // a scan.
                    if (rootWoodMaterial.IsNotUsed)
                    {
                        woodMaterialTreeItem.IsNotUsed = true;
                    }
                    else
                    {
                        check = false;
                        foreach (DesignSection designSection in ServiceLocator.MainModelService.GetDesignSections())
                        {
                            foreach (BaseStructuralElement baseStructuralElement in designSection.StructuralElementList)
                            {
                                if (baseStructuralElement is WallElement || baseStructuralElement is Strut || baseStructuralElement is Raker || baseStructuralElement is Slab)
                                {
                                    GeneralSection generalSection = ServiceLocator.MainModelService.GetGeneralSectionByStructuralElement(baseStructuralElement);
                                    if (generalSection != null)
                                    {
                                        // A wood material counts as used only when it is the
                                        // lagging wood material of some wall, strut, raker or slab
                                        // section.
                                        if (generalSection.LaggingWoodMaterial != null && woodMaterial.Id == generalSection.LaggingWoodMaterial.Id)
                                        {
                                            check = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (check)
                            {
                                break;
                            }
                        }

                        if (!check)
                        {
                            woodMaterialTreeItem.IsNotUsed = true;
                        }
                    }

                    if (!woodMaterialTreeItem.IsNotUsed)
                    {
                        rootWoodMaterial.Children.Add(woodMaterialTreeItem);
                    }
                }
            }

            // The categories are attached in this fixed order whether or not they are used, so the
            // material root always has these five children in the same sequence.
            rootMaterial.Children.Add(rootSteelMaterial);
            rootMaterial.Children.Add(rootConcreteMaterial);
            rootMaterial.Children.Add(rootSteelRebarMaterial);
            rootMaterial.Children.Add(rootUserMaterial);
            rootMaterial.Children.Add(rootWoodMaterial);

            return rootMaterial;
        }


        /// <summary>
        /// Builds "add" submenu items for one design section, all bound to the same command. With
        /// onlyForStage, each stage gets one item whose parameter is the Stage itself. Otherwise
        /// each enabled wall gets one item per stage, and the parameter is an object array of stage
        /// and wall. A null design section yields an empty list.
        /// </summary>
        private List<MenuItem> CreateSubContextMenuForAdd(DesignSection designSection, ICommand command, bool onlyForStage = false)
        {
            List<MenuItem> tmp = new List<MenuItem>();
            if (designSection != null)
            {
                // The command receives a bare Stage in this mode but an object array in the other,
                // so its handler must expect the parameter shape that matches how the menu was
                // built.
                if (onlyForStage)
                {
                    foreach (var stage in designSection.StageList)
                    {
                        // The header joins section name and stage name with " - ". For example,
                        // section "S1" with stages "A" and "B" gives "S1 - A" and "S1 - B".
                        var tmpItem = new MenuItem
                        {
                            Header = designSection.Name + " - " + stage.Name,
                            Command = command,
                            CommandParameter = stage,
                        };

                        tmp.Add(tmpItem);
                    }
                }
                else
                {
                    // The left wall is included only when it exists and is enabled. Its items all
                    // come before any right wall items.
                    if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                    {
                        foreach (var stage in designSection.StageList)
                        {
                            var tmpItem = new MenuItem
                            {
                                Header = designSection.Name + " - " + stage.Name + " - " + designSection.WallLeft.Name,
                                Command = command,
                                CommandParameter = new object[] { stage, designSection.WallLeft },
                            };

                            tmp.Add(tmpItem);
                        }
                    }

                    // With both walls enabled and three stages, this yields six items: three for
                    // the left wall, then three for the right, each header ending with the wall's
                    // name.
                    if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
                    {
                        foreach (var stage in designSection.StageList)
                        {
                            var tmpItem = new MenuItem
                            {
                                Header = designSection.Name + " - " + stage.Name + " - " + designSection.WallRight.Name,
                                Command = command,
                                CommandParameter = new object[] { stage, designSection.WallRight },
                            };

                            tmp.Add(tmpItem);
                        }
                    }
                }
            }

            // The list may be empty when the section is null, has no stages, or, outside
            // onlyForStage mode, has no enabled wall.
            return tmp;
        }
    }
}
