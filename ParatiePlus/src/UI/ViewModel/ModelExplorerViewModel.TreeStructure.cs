/*
 * Builds the model explorer's tree nodes for one design section's structural elements, geo
 * elements and loads, and for a stratigraphy with its soil layers. Each builder creates a root
 * node and fixed category nodes, walks the model lists, creates one ModelExplorerItem per model
 * object and hangs it under its category. Element nodes copy the model object's Id, name and
 * visibility flags. A node is flagged selected when its Id matches the application's current
 * selection. The static methods share the icon path fields and justVSP, read ServiceLocator state
 * on each call, and return new trees without changing the model.
 */
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System;
using ParatiePlusLocalization;

namespace ParatiePlus.UI.ViewModel
{
    partial class ModelExplorerViewModel
    {
        /// <summary>
        /// Returns the "structural elements" root with ten category children (walls, tiebacks,
        /// struts, rakers, slabs, fixed supports, springs, annular rings, combined walls, slip
        /// restraints). Every element in designSection.StructuralElementList except Geogrid and
        /// Geopile gets a node placed by its runtime type. Wall-type elements also get one child
        /// per longitudinal reinforcement. isDSSelected gates the selection flag on element nodes
        /// but not on rebar nodes.
        /// </summary>
        private static ModelExplorerItem GetStructuralElementsSubTree(DesignSection designSection, bool isDSSelected)
        {
            var _isDSSelected = isDSSelected;

            // The root and category nodes take their Ids from ModelExplorerItem constants, not
            // model Ids, and carry a distinct Type, so they can be told apart from element nodes
            // that hold real model Ids.
            var StructuralElements = new ModelExplorerItem();
            StructuralElements.Id = ModelExplorerItem.StructuralElementRootId;
            StructuralElements.Type = ModelExplorerItemTypeEnum.STRUCTURAL_ELEMENT_ROOT;
            StructuralElements.Name = ModelExplorerRes.TreeItem_StructuralElementRoot;
            StructuralElements.SourceIcon = _structuralElementRootElementSourceIcon;

            // Category nodes are created before the loop so the loop can fill them. They are
            // attached to the root only after the loop, in a fixed order, and are attached even
            // when they have no children.
            var WallElementTree = new ModelExplorerItem();
            WallElementTree.Id = ModelExplorerItem.WallElementId;
            WallElementTree.Type = ModelExplorerItemTypeEnum.WALL_ELEMENT;
            WallElementTree.Name = ModelExplorerRes.TreeItem_WallElement;
            WallElementTree.SourceIcon = _wallElementRootElementSourceIcon;

            var TiebackTree = new ModelExplorerItem();
            TiebackTree.Id = ModelExplorerItem.TiebackId;
            TiebackTree.Type = ModelExplorerItemTypeEnum.TIEBACK;
            TiebackTree.Name = ModelExplorerRes.TreeItem_Tieback;
            TiebackTree.SourceIcon = _tiebackRootElementSourceIcon;

            var StrutTree = new ModelExplorerItem();
            StrutTree.Id = ModelExplorerItem.StrutId;
            StrutTree.Type = ModelExplorerItemTypeEnum.STRUT;
            StrutTree.Name = ModelExplorerRes.TreeItem_Strut;
            StrutTree.SourceIcon = _strutRootElementSourceIcon;

            var RakerTree = new ModelExplorerItem();
            RakerTree.Id = ModelExplorerItem.RackerId;
            RakerTree.Type = ModelExplorerItemTypeEnum.RACKER;
            RakerTree.Name = ModelExplorerRes.TreeItem_Racker;
            RakerTree.SourceIcon = _rakerRootElementSourceIcon;

            var SlabTree = new ModelExplorerItem();
            SlabTree.Id = ModelExplorerItem.SlabId;
            SlabTree.Type = ModelExplorerItemTypeEnum.SLAB;
            SlabTree.Name = ModelExplorerRes.TreeItem_Slab;
            SlabTree.SourceIcon = _slabRootElementSourceIcon;

            var FixedSupportTree = new ModelExplorerItem();
            FixedSupportTree.Id = ModelExplorerItem.FixedSupportId;
            FixedSupportTree.Type = ModelExplorerItemTypeEnum.FIXED_SUPPORT;
            FixedSupportTree.Name = ModelExplorerRes.TreeItem_FixedSupport;
            FixedSupportTree.SourceIcon = _fixedSupportRootElementSourceIcon;

            var SpringSupportTree = new ModelExplorerItem();
            SpringSupportTree.Id = ModelExplorerItem.SpringSupportId;
            SpringSupportTree.Type = ModelExplorerItemTypeEnum.SPRING_SUPPORT;
            SpringSupportTree.Name = ModelExplorerRes.TreeItem_SpringSupport;
            SpringSupportTree.SourceIcon = _springRootElementSourceIcon;

            var AnnularRingTree = new ModelExplorerItem();
            AnnularRingTree.Id = ModelExplorerItem.AnnularRingId;
            AnnularRingTree.Type = ModelExplorerItemTypeEnum.ANNULAR_RING_ELEMENT;
            AnnularRingTree.Name = ModelExplorerRes.TreeItem_AnnularRingElement;
            // This icon is a literal pack path rather than a shared static field. The same path is
            // used again for each annular ring node below.
            AnnularRingTree.SourceIcon = @"/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/AnnularRingRootIcon.png";

            var CombinedWallElementTree = new ModelExplorerItem();
            CombinedWallElementTree.Id = ModelExplorerItem.CombinedWallElementId;
            CombinedWallElementTree.Type = ModelExplorerItemTypeEnum.COMBINED_WALL_ELEMENT;
            CombinedWallElementTree.Name = ModelExplorerRes.TreeItem_CWallElement;
            CombinedWallElementTree.SourceIcon = _combinedWallElementRootElementSourceIcon;

            var SlipRestraintTree = new ModelExplorerItem();
            SlipRestraintTree.Id = ModelExplorerItem.CslipElementId;
            SlipRestraintTree.Type = ModelExplorerItemTypeEnum.CSLIP_ELEMENT;
            SlipRestraintTree.Name = ModelExplorerRes.TreeItem_CslipElement;
            // Like the annular ring root, the slip restraint root uses a literal icon path, and
            // its element nodes reuse that path.
            SlipRestraintTree.SourceIcon = @"/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/CslipElementRootIcon.png";

            foreach (var structuralElement in designSection.StructuralElementList)
            {
                // Geogrids and geopiles belong to the geo subtree built by GetGeoElementsSubTree,
                // which uses the inverse test. Keeping the two tests in step puts each element in
                // exactly one of the two subtrees.
                if (structuralElement is Geogrid || structuralElement is Geopile)
                {
                    continue;
                }

                // The node Id is the model element's Id, which the selection checks below compare
                // against. The icon is left unset here and is chosen later by type.
                var structuralElementTree = new ModelExplorerItem();
                structuralElementTree.Id = structuralElement.Id;
                structuralElementTree.Type = ModelExplorerItemTypeEnum.STRUCTURAL_ELEMENT;
                structuralElementTree.Name = structuralElement.Name;
                structuralElementTree.IsVisible = structuralElement.IsVisible;
                structuralElementTree.ShowVisible = structuralElement.ShowVisible;
                // A node is marked selected only when the caller says this design section is
                // selected. It also needs a non-null CurrentSelection and ModelObject whose Id
                // equals the element's. The && chain short-circuits, so a null selection leaves
                // IsSelected untouched.
                if (_isDSSelected)
                {
                    if (ServiceLocator.ApplicationService.CurrentSelection != null
                        && ServiceLocator.ApplicationService.CurrentSelection.ModelObject != null
                        && ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id == structuralElement.Id)
                    {
                        structuralElementTree.IsSelected = true;
                    }
                }

                // Any BaseWallElement gets reinforcement children, but the node is only attached
                // below if it is a WallElement or a CombinedWallElement.
                if (structuralElement is BaseWallElement)
                {
                    // Without a cage, or with a null rebar list, the wall node gets no rebar
                    // children but is still filed under its category.
                    if ((structuralElement as BaseWallElement).ReinforcementCage != null
                        && (structuralElement as BaseWallElement).ReinforcementCage.LongitudinalReinforcements != null)
                    {
                        // Rebar nodes are numbered by position, not by Id. The pre-increment makes
                        // numbering start at 1, so three rebars get the root label followed by 1,
                        // 2 and 3.
                        int index = 0;
                        foreach (var rebar in (structuralElement as BaseWallElement).ReinforcementCage.LongitudinalReinforcements)
                        {
                            var rebarTree = new ModelExplorerItem();
                            rebarTree.Id = rebar.Id;
                            rebarTree.Type = ModelExplorerItemTypeEnum.LONG_REINF;
                            rebarTree.Name = ModelExplorerRes.TreeItem_LongitudinalReinforcementRoot + (++index).ToString();
                            rebarTree.SourceIcon = _longitudinalReinforcementElementSourceIcon;
                            rebarTree.IsVisible = rebar.IsVisible;
                            rebarTree.ShowVisible = rebar.ShowVisible;

                            // Rebar selection is evaluated whether or not isDSSelected is set. A
                            // rebar node is selected if the current selection is the rebar itself
                            // or any object in its LeftRebars, RightRebars, GenericRebars or
                            // ShearReinforcementsList.
                            if (ServiceLocator.ApplicationService.CurrentSelection != null
                                && ServiceLocator.ApplicationService.CurrentSelection.ModelObject != null)
                            {
                                if ((ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id == rebar.Id))
                                {
                                    rebarTree.IsSelected = true;
                                }
                                else
                                {
                                    // Each list stops scanning at its first match. Later lists are
                                    // still scanned, which only sets the same flag to true again.
                                    // Null lists are skipped.
                                    if (rebar.LeftRebars != null)
                                    {
                                        foreach (var rebarLeft in rebar.LeftRebars)
                                        {
                                            if (ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id == rebarLeft.Id)
                                            {
                                                rebarTree.IsSelected = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (rebar.RightRebars != null)
                                    {
                                        foreach (var rebarRight in rebar.RightRebars)
                                        {
                                            if (ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id == rebarRight.Id)
                                            {
                                                rebarTree.IsSelected = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (rebar.GenericRebars != null)
                                    {
                                        foreach (var rebarGeneric in rebar.GenericRebars)
                                        {
                                            if (ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id == rebarGeneric.Id)
                                            {
                                                rebarTree.IsSelected = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (rebar.ShearReinforcementsList != null)
                                    {

                                        foreach (var shearReinf in rebar.ShearReinforcementsList)
                                        {
                                            if (ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id == shearReinf.Id)
                                            {
                                                rebarTree.IsSelected = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            // Every rebar gets a node, selected or not, in the order of
                            // LongitudinalReinforcements.
                            structuralElementTree.Children.Add(rebarTree);
                        }
                    }




                    // The wall node's icon is overwritten here by the wall-specific one. A
                    // BaseWallElement of any other subtype matches neither branch and is not added
                    // to any category.
                    if (structuralElement is WallElement)
                    {
                        structuralElementTree.SourceIcon = _structuralElementWallElementElementSourceIcon;
                        WallElementTree.Children.Add(structuralElementTree);
                    }
                    else if (structuralElement is CombinedWallElement)
                    {
                        structuralElementTree.SourceIcon = _structuralElementCombinedWallElementElementSourceIcon;
                        CombinedWallElementTree.Children.Add(structuralElementTree);
                    }

                }

                // These type tests are separate ifs, not an else-if chain. An element that matched
                // more than one type would be added under each matching category. An element
                // matching none is built but never attached.
                if (structuralElement is SlipRestraint)
                {
                    structuralElementTree.SourceIcon = @"/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/CslipElementRootIcon.png";
                    SlipRestraintTree.Children.Add(structuralElementTree);
                }
                if (structuralElement is TieBack)
                {
                    structuralElementTree.SourceIcon = _structuralElementTiebackElementSourceIcon;
                    TiebackTree.Children.Add(structuralElementTree);
                }
                if (structuralElement is Strut)
                {
                    structuralElementTree.SourceIcon = _structuralElementStrutElementSourceIcon;
                    StrutTree.Children.Add(structuralElementTree);
                }
                if (structuralElement is Raker)
                {
                    structuralElementTree.SourceIcon = _structuralElementRakerElementSourceIcon;
                    RakerTree.Children.Add(structuralElementTree);
                }
                if (structuralElement is Slab)
                {
                    structuralElementTree.SourceIcon = _structuralElementSlabElementSourceIcon;
                    SlabTree.Children.Add(structuralElementTree);
                }
                if (structuralElement is Spring)
                {
                    structuralElementTree.SourceIcon = _supportSpringElementSourceIcon;
                    SpringSupportTree.Children.Add(structuralElementTree);
                }
                if (structuralElement is FixedSupport)
                {
                    structuralElementTree.SourceIcon = _supportFixedElementSourceIcon;
                    FixedSupportTree.Children.Add(structuralElementTree);
                }
                if (structuralElement is AnnularRing)
                {
                    structuralElementTree.SourceIcon = @"/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/AnnularRingRootIcon.png";
                    AnnularRingTree.Children.Add(structuralElementTree);
                }
            }
            // This order fixes the order of categories shown under the root.
            StructuralElements.Children.Add(WallElementTree);
            StructuralElements.Children.Add(TiebackTree);
            StructuralElements.Children.Add(StrutTree);
            StructuralElements.Children.Add(RakerTree);
            StructuralElements.Children.Add(SlabTree);
            StructuralElements.Children.Add(FixedSupportTree);
            StructuralElements.Children.Add(SpringSupportTree);
            StructuralElements.Children.Add(AnnularRingTree);
            StructuralElements.Children.Add(CombinedWallElementTree);
            StructuralElements.Children.Add(SlipRestraintTree);

            return StructuralElements;
        }


        /// <summary>
        /// Returns the geo root holding a Geogrid category and, when version-enabled, a Geo Piles
        /// category. It takes only the Geogrid and Geopile entries of
        /// designSection.StructuralElementList, which are the ones GetStructuralElementsSubTree
        /// skips.
        /// </summary>
        private static ModelExplorerItem GetGeoElementsSubTree(DesignSection designSection, bool isDSSelected)
        {
            var _isDSSelected = isDSSelected;

            var GeoElements = new ModelExplorerItem();
            // Unlike the other roots, this one uses a literal Id and literal display names instead
            // of a ModelExplorerItem constant and ModelExplorerRes text. The geo piles category
            // below also uses a literal name.
            GeoElements.Id = -202;
            GeoElements.Type = ModelExplorerItemTypeEnum.GEO_ELEMENT_ROOT;
            GeoElements.Name = "GEO elements";
            GeoElements.SourceIcon = _geopileRootElementSourceIcon;

            var GeogridTree = new ModelExplorerItem();
            GeogridTree.Id = ModelExplorerItem.GeogridRootId;
            GeogridTree.Type = ModelExplorerItemTypeEnum.GEOGRID;
            GeogridTree.Name = ModelExplorerRes.TreeItem_Geogrid;
            GeogridTree.SourceIcon = _geogridRootElementSourceIcon;

            var GeopilesTree = new ModelExplorerItem();
            GeopilesTree.Id = ModelExplorerItem.GeopileRootId;
            GeopilesTree.Type = ModelExplorerItemTypeEnum.GEOPILE;
            GeopilesTree.Name = "Geo Piles";
            GeopilesTree.SourceIcon = _geopileRootElementSourceIcon;

            // This uses the same list and inverse filter as the structural subtree. Selection
            // follows the same isDSSelected and Id-match rule used there.
            foreach (var structuralElement in designSection.StructuralElementList)
            {
                if (structuralElement is Geogrid || structuralElement is Geopile)
                {
                    var structuralElementTree = new ModelExplorerItem();
                    structuralElementTree.Id = structuralElement.Id;
                    structuralElementTree.Type = ModelExplorerItemTypeEnum.GEO_ELEMENT;
                    structuralElementTree.Name = structuralElement.Name;
                    structuralElementTree.ShowVisible = structuralElement.ShowVisible;
                    structuralElementTree.IsVisible = structuralElement.IsVisible;
                    if (_isDSSelected)
                    {
                        if (ServiceLocator.ApplicationService.CurrentSelection != null
                            && ServiceLocator.ApplicationService.CurrentSelection.ModelObject != null
                            && ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id == structuralElement.Id)
                        {
                            structuralElementTree.IsSelected = true;
                        }
                    }

                    // The element node's Type is GEO_ELEMENT for both kinds. Only the icon and the
                    // parent category differ.
                    if (structuralElement is Geogrid)
                    {
                        structuralElementTree.SourceIcon = _structuralElementGeogridElementSourceIcon;
                        GeogridTree.Children.Add(structuralElementTree);
                    }
                    if (structuralElement is Geopile)
                    {
                        structuralElementTree.SourceIcon = _structuralElementGeopileElementSourceIcon;
                        GeopilesTree.Children.Add(structuralElementTree);
                    }
                }
            }
            // The Geogrid category is always attached. Geopile nodes are always built, but their
            // category is attached only when EnableForVersion(20, 0) returns true; otherwise they
            // are not shown.
            GeoElements.Children.Add(GeogridTree);
            if(ServiceLocator.ApplicationService.EnableForVersion(20, 0))
            {
                GeoElements.Children.Add(GeopilesTree);
            }

            return GeoElements;
        }

        /// <summary>
        /// Returns the loads root with surface surcharge and per-stage surcharge categories. When
        /// justVSP is false it also adds wall surcharge and wall line load categories. Item nodes
        /// copy Id, name and visibility, and follow the isDSSelected and Id-match selection rule.
        /// </summary>
        private static ModelExplorerItem GetLoadsSubTree(DesignSection designSection, bool isDSSelected)
        {
            var _isDSSelected = isDSSelected;
            var LoadsTree = new ModelExplorerItem();
            LoadsTree.Id = ModelExplorerItem.LoadAndSupportRootId;
            LoadsTree.Type = ModelExplorerItemTypeEnum.LOAD_AND_SUPPORT_ROOT;
            LoadsTree.Name = ModelExplorerRes.TreeItem_LoadAndSupportRoot;
            LoadsTree.SourceIcon = _loadsAndSupportsRootElementSourceIcon;

            var SurfaceSurchargeTree = new ModelExplorerItem();
            SurfaceSurchargeTree.Id = ModelExplorerItem.SurfaceSurchargeId;
            SurfaceSurchargeTree.Type = ModelExplorerItemTypeEnum.SURFACE_SURCHARGE_ROOT;
            SurfaceSurchargeTree.Name = ModelExplorerRes.TreeItem_SurfaceSurcharge;
            SurfaceSurchargeTree.SourceIcon = _surfaceSurchargeRootElementSourceIcon;

            var SurchargeTree = new ModelExplorerItem();
            SurchargeTree.Id = ModelExplorerItem.SurchargeID;
            SurchargeTree.Type = ModelExplorerItemTypeEnum.SURCHARGE_ROOT;
            SurchargeTree.Name = ModelExplorerRes.TreeItem_Surcharge;
            SurchargeTree.SourceIcon = _surchargeRootElementSourceIcon;

            // Both nodes are always constructed, so later code never sees null. They are
            // configured, filled and attached only when justVSP is false; otherwise they stay
            // blank and are discarded.
            var WallSurchargeTree = new ModelExplorerItem();
            var WallLineLoadTree = new ModelExplorerItem();
            if (!justVSP)
            {
                WallSurchargeTree.Id = ModelExplorerItem.WallSurchargeId;
                WallSurchargeTree.Type = ModelExplorerItemTypeEnum.WALL_SURCHARGE_ROOT;
                WallSurchargeTree.Name = ModelExplorerRes.TreeItem_WallSurcharge;
                WallSurchargeTree.SourceIcon = _wallSurchargeRootElementSourceIcon;

                WallLineLoadTree.Id = ModelExplorerItem.WallLineLoadId;
                WallLineLoadTree.Type = ModelExplorerItemTypeEnum.WALL_LINE_LOAD_ROOT;
                WallLineLoadTree.Name = ModelExplorerRes.TreeItem_WallLineLoad;
                WallLineLoadTree.SourceIcon = _wallLineLoadRootElementSourceIcon;
            }
            // A null SurfaceSurchargeList yields an empty but still attached category. The wall
            // lists below get the same null check.
            if (designSection.SurfaceSurchargeList != null)
            {
                foreach (var surfaceSurcharge in designSection.SurfaceSurchargeList)
                {
                    var surfaceSurchargeTree = new ModelExplorerItem();
                    surfaceSurchargeTree.Id = surfaceSurcharge.Id;
                    surfaceSurchargeTree.Type = ModelExplorerItemTypeEnum.SURFACE_SURCHARGE;
                    surfaceSurchargeTree.Name = surfaceSurcharge.Name;
                    surfaceSurchargeTree.SourceIcon = _loadSurfaceSurchargeElementSourceIcon;
                    surfaceSurchargeTree.IsVisible = surfaceSurcharge.IsVisible;
                    surfaceSurchargeTree.ShowVisible = surfaceSurcharge.ShowVisible;
                    if (_isDSSelected)
                    {
                        if (ServiceLocator.ApplicationService.CurrentSelection != null
                            && ServiceLocator.ApplicationService.CurrentSelection.ModelObject != null
                            && ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id == surfaceSurcharge.Id)
                        {
                            surfaceSurchargeTree.IsSelected = true;
                        }
                    }
                    SurfaceSurchargeTree.Children.Add(surfaceSurchargeTree);
                }
            }
            // The justVSP test is repeated here and at attach time. All three places must agree,
            // or configured nodes get no children, or empty unconfigured nodes get attached.
            if (!justVSP)
            {
                if (designSection.WallSurchargeList != null)
                {
                    foreach (var wallSurcharge in designSection.WallSurchargeList)
                    {
                        var wallSurchargeTree = new ModelExplorerItem();
                        wallSurchargeTree.Id = wallSurcharge.Id;
                        wallSurchargeTree.Type = ModelExplorerItemTypeEnum.WALL_SURCHARGE;
                        wallSurchargeTree.Name = wallSurcharge.Name;
                        wallSurchargeTree.SourceIcon = _loadWallSurchargeElementSourceIcon;
                        wallSurchargeTree.IsVisible = wallSurcharge.IsVisible;
                        wallSurchargeTree.ShowVisible = wallSurcharge.ShowVisible;
                        if (_isDSSelected)
                        {
                            if (ServiceLocator.ApplicationService.CurrentSelection != null
                                && ServiceLocator.ApplicationService.CurrentSelection.ModelObject != null
                                && ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id == wallSurcharge.Id)
                            {
                                wallSurchargeTree.IsSelected = true;
                            }
                        }
                        WallSurchargeTree.Children.Add(wallSurchargeTree);
                    }
                }
                if (designSection.WallLineLoadList != null)
                {
                    foreach (var wallLineLoad in designSection.WallLineLoadList)
                    {
                        var wallLineLoadTree = new ModelExplorerItem();
                        wallLineLoadTree.Id = wallLineLoad.Id;
                        wallLineLoadTree.Type = ModelExplorerItemTypeEnum.WALL_LINE_LOAD;
                        wallLineLoadTree.Name = wallLineLoad.Name;
                        wallLineLoadTree.SourceIcon = _loadWallLineLoadElementSourceIcon;
                        wallLineLoadTree.IsVisible = wallLineLoad.IsVisible;
                        wallLineLoadTree.ShowVisible = wallLineLoad.ShowVisible;
                        if (_isDSSelected)
                        {
                            if (ServiceLocator.ApplicationService.CurrentSelection != null
                                && ServiceLocator.ApplicationService.CurrentSelection.ModelObject != null
                                && ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id == wallLineLoad.Id)
                            {
                                wallLineLoadTree.IsSelected = true;
                            }
                        }
                        WallLineLoadTree.Children.Add(wallLineLoadTree);
                    }
                }
            }
            // Stages are grouped by runs of equal consecutive names, so a new group node starts
            // only when the name changes. With stage names A, A, B there are two groups, and A
            // holds two surcharge nodes. With A, B, A there are three groups, because only
            // adjacent repeats merge. StageList itself is not null-checked.
            string currentStageName = string.Empty;
            var stageGroupTree = new ModelExplorerItem();

            foreach (var stage in designSection.StageList)
            {
                if (stage.Name != currentStageName)
                {
                    stageGroupTree = new ModelExplorerItem();
                    // Each stage group node carries the same Id and Type as the SurchargeTree
                    // root, not a per-stage Id. Only the surcharge nodes inside hold model Ids.
                    stageGroupTree.Id = ModelExplorerItem.SurchargeID;
                    stageGroupTree.Type = ModelExplorerItemTypeEnum.SURCHARGE_ROOT;
                    stageGroupTree.Name = stage.Name;
                    stageGroupTree.SourceIcon = _surchargeRootElementSourceIcon;
                    // The group is attached only if the first stage of its run includes
                    // surcharges. Later stages in the same run add their nodes to that group
                    // whether or not it was attached.
                    if (stage.Surcharges.IncludeSurcharges)
                        SurchargeTree.Children.Add(stageGroupTree);
                    currentStageName = stage.Name;
                }
                var surchargeTree = new ModelExplorerItem();
                // The node Id is the stage's Surcharges object Id, so the selection check below
                // compares against that object, not the stage.
                surchargeTree.Id = stage.Surcharges.Id;
                surchargeTree.Type = ModelExplorerItemTypeEnum.SURCHARGE;
                surchargeTree.Name = ModelExplorerRes.Surcharge;
                surchargeTree.SourceIcon = _loadSurchargeElementSourceIcon;
                surchargeTree.IsVisible = stage.Surcharges.IsVisible;
                surchargeTree.ShowVisible = stage.Surcharges.ShowVisible;
                if (_isDSSelected)
                {
                    if (ServiceLocator.ApplicationService.CurrentSelection != null
                        && ServiceLocator.ApplicationService.CurrentSelection.ModelObject != null
                        && ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id == surchargeTree.Id)
                    {
                        surchargeTree.IsSelected = true;
                    }
                }
                // A surcharge node is added to its group only when that stage includes surcharges.
                // Otherwise it is built and dropped.
                if (stage.Surcharges.IncludeSurcharges)
                    stageGroupTree.Children.Add(surchargeTree);
            }

            // Surface surcharge and stage surcharge categories are always present. The two wall
            // categories follow only when justVSP is false, matching how they were filled above.
            LoadsTree.Children.Add(SurfaceSurchargeTree);
            LoadsTree.Children.Add(SurchargeTree);
            if (!justVSP)
            {
                LoadsTree.Children.Add(WallSurchargeTree);
                LoadsTree.Children.Add(WallLineLoadTree);
            }
            return LoadsTree;
        }
        /// <summary>
        /// Builds the node for one stratigraphy. It is marked selected when the current design
        /// section uses it, and marked IsNotUsed when no design section references it. Soil layer
        /// children are added only when it is used.
        /// </summary>
        private static ModelExplorerItem GetStratigraphySubTree(Stratigraphy stratigraphy)
        {
            bool isSelected = false;
            var stratigraphyItem = new ModelExplorerItem();
            stratigraphyItem.Id = stratigraphy.Id;
            stratigraphyItem.Type = ModelExplorerItemTypeEnum.STRATIGRAPHY;
            stratigraphyItem.Name = stratigraphy.Name;
            stratigraphyItem.SourceIcon = _stratigraphyElementSourceIcon;
            // The selection here comes from the current design section's stratigraphy, not from
            // CurrentSelection. The result is also passed to each soil layer node.
            var ds = ServiceLocator.MainModelService.GetCurrentDesignSection();
            if (ds != null && ds.Stratigraphy != null && ds.Stratigraphy.Id == stratigraphy.Id)
            {
                stratigraphyItem.IsSelected = true;
                isSelected = true;
            }
            bool stratigraphyIsUsed = false;
            // The stratigraphy counts as used if any design section references it by Id. The scan
            // stops at the first match. With no design sections it stays unused.
            foreach (var design in ServiceLocator.MainModelService.GetDesignSections())
            {
                if (design.Stratigraphy != null && design.Stratigraphy.Id == stratigraphy.Id)
                {
                    stratigraphyIsUsed = true;
                    break;
                }
            }
            if (!stratigraphyIsUsed)
            {
                stratigraphyItem.IsNotUsed = true;
            }
            // IsNotUsed starts false and is set only above. This block therefore runs exactly when
            // the stratigraphy is used, and the IsNotUsed value it passes on is always false.
            if (!stratigraphyItem.IsNotUsed)
            {
                int layerCount = 0;
                if (stratigraphy.SoilLayers != null)
                {
                    foreach (var soilLayer in stratigraphy.SoilLayers)
                    {
                        // layerCount is post-incremented, so the first layer is passed 0, the
                        // second 1, and so on, in SoilLayers order. A null SoilLayers list gives a
                        // used stratigraphy with no children.
                        var soilLayerItem = GetSoilLayerSubTree(soilLayer, layerCount++, stratigraphyItem.IsNotUsed, isSelected);
                        stratigraphyItem.Children.Add(soilLayerItem);
                    }
                }
            }
            return stratigraphyItem;
        }
    }
}
