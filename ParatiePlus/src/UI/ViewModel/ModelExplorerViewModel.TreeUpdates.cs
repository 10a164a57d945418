/*
 * Keeps the model explorer tree in step with changes to the project model, with one handler per
 * kind of change that receives the changed model object. A few handlers patch the tree held in
 * Root in place: design section add and delete, stage delete, and renames that look a node up by
 * Id and set its Name. Most other handlers call UpdateTree directly. RefreshTreeView also just
 * calls UpdateTree, so even in-place patches end with UpdateTree running. Node lookups are
 * depth-first searches from Root that match on Id alone, and the selection-clearing walk uses the
 * same recursion over Children.
 */
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;

namespace ParatiePlus.UI.ViewModel
{
    public partial class ModelExplorerViewModel : MvvmlightCompatViewModel
    {

        #region Logger Global Instance
        #endregion Logger

        #region Main processes

        #region Project Events
        /// <summary>
        /// Call order matters here: CreateTree runs before UpdateTree, and ExpandAllLevels gets the
        /// _root field only after both have run, so expansion works on the tree those two calls
        /// left behind.
        /// </summary>
        private void ProjectAdded(Project project)
        {
            CreateTree();
            UpdateTree();
            ExpandAllLevels(_root);
        }

        private void ProjectDeleted(Project project)
        {
        }
        #endregion Project Events

        #region Design Sections Events
        /// <summary>
        /// Adds a single node under the design-section group instead of rebuilding the whole tree,
        /// and does nothing while Root is null.
        /// </summary>
        private void DesignSectionAdded(DesignSection designSection)
        {
            if (Root != null)
            {
                // count starts at -1 and becomes 0 only when the service's design section list
                // holds an entry with the same Id, so count != -1 means the section is present in
                // the model. For example, with list Ids {3, 7}, Id 7 gives count 0 and a node is
                // added, while Id 9 leaves count at -1 and nothing happens.
                int count = -1;
                foreach (DesignSection ds in ServiceLocator.MainModelService.GetDesignSections())
                {
                    if (ds.Id == designSection.Id)
                    {
                        count = count + 1;
                        break;
                    }
                }
                if (count != -1)
                {
                    // The node view model is built once from GetDesignSectionSubTree and added to
                    // each root child whose Item.Id equals DesignSectionRootId, with
                    // RefreshTreeView running after each add.
                    ModelExplorerItemViewModel model = new ModelExplorerItemViewModel(GetDesignSectionSubTree(designSection));
                    for (int i = 0; i < Root.Children.Count; i++)
                    {
                        if (Root.Children[i].Item.Id == ModelExplorerItem.DesignSectionRootId)
                        {
                            Root.Children[i].Children.Add(model);
                            RefreshTreeView();
                        }
                    }
                }
            }
        }

        private void DesignSectionModified(DesignSection designSection)
        {
            UpdateTree();
        }

        /// <summary>
        /// Only direct children of root children whose Id is DesignSectionRootId are searched, so a
        /// matching Id deeper in the tree is never removed. The break right after RemoveAt leaves
        /// only the inner loop, so index j is never used after the list has shrunk, and the outer
        /// loop still visits the remaining root children.
        /// </summary>
        private void DesignSectionDeleted(DesignSection designSection)
        {
            if (Root != null)
            {
                for (int i = 0; i < Root.Children.Count; i++)
                {
                    if (Root.Children[i].Item.Id == ModelExplorerItem.DesignSectionRootId)
                    {
                        for (int j = 0; j < Root.Children[i].Children.Count; j++)
                        {
                            if (Root.Children[i].Children[j].Item.Id == designSection.Id)
                            {
                                Root.Children[i].Children.RemoveAt(j);
                                RefreshTreeView();
                                break;
                            }
                        }
                    }
                }
            }
        }
        #endregion Design Sections Events

        #region Stage Events
        private void StageAdded(Stage stage)
        {
            UpdateTree();
        }

        /// <summary>
        /// The lookup compares Id only, not item type, so the first node in depth-first order with
        /// the stage's Id gets the new name. If no node matches, or Root is null, the tree is left
        /// untouched.
        /// </summary>
        private void StageModified(Stage stage)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(stage.Id, Root);
            if (modelExplorerItem is not null)
            {
                modelExplorerItem.Name = stage.Name;
                RefreshTreeView();
            }
        }

        /// <summary>
        /// Both the node and its parent must be found before anything is removed, because removal
        /// goes through the parent's Children. The parent is searched for only once the node is
        /// found, so with no tree built (Root null) nothing happens.
        /// </summary>
        private void StageDeleted(Stage stage)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(stage.Id, Root);
            ModelExplorerItem previousModelExplorerItem = modelExplorerItem is not null ? GetParentTreeItemByChildId(stage.Id, Root) : null;
            if (modelExplorerItem is not null && previousModelExplorerItem is not null)
            {
                // The node is removed from the parent ModelExplorerItem's own Children collection,
                // which is the collection the existing summary refers to; RefreshTreeView then
                // runs UpdateTree.
                previousModelExplorerItem.Children.Remove(modelExplorerItem);
                modelExplorerItem = null;
                RefreshTreeView();
            }
        }
        #endregion Stage Events

        #region Wall Events
        /// <summary>
        /// Adding or deleting a wall rebuilds through UpdateTree, while a rename patches only the
        /// Name of the matching node; the same split is used by most element types below.
        /// </summary>
        private void WallAdded(Wall wall)
        {
            UpdateTree();
        }
        /// <summary>
        /// Renames the first node found with the wall's Id; no node is created when the lookup
        /// finds nothing, and no refresh is done in that case.
        /// </summary>
        private void WallModified(Wall wall)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(wall.Id, Root);
            if (modelExplorerItem is not null)
            {
                modelExplorerItem.Name = wall.Name;
                RefreshTreeView();
            }
        }
        private void WallDeleted(Wall wall)
        {
            UpdateTree();
        }
        #endregion Wall Events

        #region Wall Element Events
        /// <summary>
        /// Wall elements follow the same scheme: add and delete rebuild, modify renames in place.
        /// </summary>
        private void WallElementAdded(WallElement wallElement)
        {
            UpdateTree();
        }
        /// <summary>
        /// As with walls, the search is by Id over the whole tree starting at Root, so ids shared
        /// with other kinds of object would match whichever node comes first.
        /// </summary>
        private void WallElementModified(WallElement wallElement)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(wallElement.Id, Root);
            if (modelExplorerItem is not null)
            {
                modelExplorerItem.Name = wallElement.Name;
                RefreshTreeView();
            }
        }
        private void WallElementDeleted(WallElement wallElement)
        {
            UpdateTree();
        }
        #endregion Wall Element Events

        #region Combined Wall Element Events
        /// <summary>
        /// Combined wall elements have their own add, modify and delete messages, handled the same
        /// way as plain wall elements.
        /// </summary>
        private void CombinedWallElementAdded(CombinedWallElement wallElement)
        {
            UpdateTree();
        }
        private void CombinedWallElementModified(CombinedWallElement combinedWallElement)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(combinedWallElement.Id, Root);
            if (modelExplorerItem is not null)
            {
                modelExplorerItem.Name = combinedWallElement.Name;
                RefreshTreeView();
            }
        }
        private void CombinedWallElementDeleted(CombinedWallElement combinedWallElement)
        {
            UpdateTree();
        }
        #endregion Combined Wall Element Events

        #region Longitudinal Reinforcement Events
        private void LongitudinalReinforcementAdded(LongitudinalReinforcement longitudinalReinforcement)
        {
            UpdateTree();
        }
        /// <summary>
        /// No node is looked up or renamed for a reinforcement change; the handler goes straight to
        /// RefreshTreeView, which itself runs UpdateTree.
        /// </summary>
        private void LongitudinalReinforcementModified(LongitudinalReinforcement longitudinalReinforcement)
        {
            RefreshTreeView();
        }
        private void LongitudinalReinforcementDeleted(LongitudinalReinforcement longitudinalReinforcement)
        {
            UpdateTree();
        }
        #endregion Longitudinal Reinforcement Events

        #region Tieback Events
        private void TiebackAdded(TieBack tieback)
        {
            UpdateTree();
        }
        /// <summary>
        /// Tieback rename uses the same Id lookup and in-place Name update as walls.
        /// </summary>
        private void TiebackModified(TieBack tieback)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(tieback.Id, Root);
            if (modelExplorerItem is not null)
            {
                modelExplorerItem.Name = tieback.Name;
                RefreshTreeView();
            }
        }
        private void TiebackDeleted(TieBack tieback)
        {
            UpdateTree();
        }
        #endregion Tieback Events

        #region Geogrid Events
        private void GeogridAdded(Geogrid geogrid)
        {
            UpdateTree();
        }
        /// <summary>
        /// Geogrid rename: the first node whose Id matches is renamed, then the view is refreshed.
        /// </summary>
        private void GeogridModified(Geogrid geogrid)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(geogrid.Id, Root);
            if (modelExplorerItem is not null)
            {
                modelExplorerItem.Name = geogrid.Name;
                RefreshTreeView();
            }
        }
        private void GeogridDeleted(Geogrid geogrid)
        {
            UpdateTree();
        }
        #endregion Geogrid Events

        #region GeoPile Events
        private void GeopileAdded(Geopile geopile)
        {
            UpdateTree();
        }
        /// <summary>
        /// Geopile rename follows the same lookup, rename and refresh pattern.
        /// </summary>
        private void GeopileModified(Geopile geopile)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(geopile.Id, Root);
            if (modelExplorerItem is not null)
            {
                modelExplorerItem.Name = geopile.Name;
                RefreshTreeView();
            }
        }
        private void GeopileDeleted(Geopile geopile)
        {
            UpdateTree();
        }
        #endregion Geopile Events

        #region Strut Events
        private void StrutAdded(Strut strut)
        {
            UpdateTree();
        }
        /// <summary>
        /// Strut rename; nothing changes when the strut has no node in the tree.
        /// </summary>
        private void StrutModified(Strut strut)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(strut.Id, Root);
            if (modelExplorerItem is not null)
            {
                modelExplorerItem.Name = strut.Name;
                RefreshTreeView();
            }
        }
        private void StrutDeleted(Strut strut)
        {
            UpdateTree();
        }
        #endregion Strut Events

        #region Raker Events
        private void RakerAdded(Raker raker)
        {
            UpdateTree();
        }
        /// <summary>
        /// Raker rename; the lookup returns null while Root is null, so this is a no-op before a
        /// tree exists.
        /// </summary>
        private void RakerModified(Raker raker)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(raker.Id, Root);
            if (modelExplorerItem is not null)
            {
                modelExplorerItem.Name = raker.Name;
                RefreshTreeView();
            }
        }
        private void RakerDeleted(Raker raker)
        {
            UpdateTree();
        }
        #endregion Raker Events

        #region Slab Events
        private void SlabAdded(Slab slab)
        {
            UpdateTree();
        }
        /// <summary>
        /// Slab rename by Id, followed by a refresh.
        /// </summary>
        private void SlabModified(Slab slab)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(slab.Id, Root);
            if (modelExplorerItem is not null)
            {
                modelExplorerItem.Name = slab.Name;
                RefreshTreeView();
            }
        }

        private void SlabDeleted(Slab slab)
        {
            UpdateTree();
        }
        #endregion Slab Events

        #region Fixed Support Events
        private void FixedSupportAdded(FixedSupport fixedSupport)
        {
            UpdateTree();
        }
        /// <summary>
        /// Fixed support rename, same pattern as the other supports.
        /// </summary>
        private void FixedSupportModified(FixedSupport fixedSupport)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(fixedSupport.Id, Root);
            if (modelExplorerItem is not null)
            {
                modelExplorerItem.Name = fixedSupport.Name;
                RefreshTreeView();
            }
        }
        private void FixedSupportDeleteded(FixedSupport fixedSupport)
        {
            UpdateTree();
        }
        #endregion Fixed Support Events

        #region Spring Events
        private void SpringAdded(Spring spring)
        {
            UpdateTree();
        }
        /// <summary>
        /// Spring rename by Id lookup.
        /// </summary>
        private void SpringModified(Spring spring)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(spring.Id, Root);
            if (modelExplorerItem is not null)
            {
                modelExplorerItem.Name = spring.Name;
                RefreshTreeView();
            }
        }
        private void SpringDeleted(Spring spring)
        {
            UpdateTree();
        }
        #endregion Spring Events

        #region Clip Slip Events
        private void CslipAdded(SlipRestraint cslip)
        {
            UpdateTree();
        }
        /// <summary>
        /// Slip restraint rename; the node is found by Id, not by type.
        /// </summary>
        private void CslipModified(SlipRestraint cslip)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(cslip.Id, Root);
            if (modelExplorerItem is not null)
            {
                modelExplorerItem.Name = cslip.Name;
                RefreshTreeView();
            }
        }
        private void CslipDeleted(SlipRestraint cslip)
        {
            UpdateTree();
        }
        #endregion Clip Slip Events

        #region Annular Ring Events
        private void AnnularRingAdded(AnnularRing ann)
        {
            UpdateTree();
        }
        /// <summary>
        /// Annular ring rename through the shared lookup.
        /// </summary>
        private void AnnularRingModified(AnnularRing ann)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(ann.Id, Root);
            if (modelExplorerItem is not null)
            {
                modelExplorerItem.Name = ann.Name;
                RefreshTreeView();
            }
        }

        private void AnnularRingDeleted(AnnularRing ann)
        {
            UpdateTree();
        }
        #endregion Annular Ring Events

        #region Surface Surcharge Events
        /// <summary>
        /// Two load types are handled in this region: SurfaceSurcharge and Surcharges, each with
        /// its own add, modify and delete handlers.
        /// </summary>
        private void SurfaceSurchargeAdded(SurfaceSurcharge surfaceSurcharge)
        {
            UpdateTree();
        }
        private void SurchargeAdded(Surcharges surcharge)
        {
            UpdateTree();
        }

        /// <summary>
        /// A SurfaceSurcharge rename is patched in place, while a change to Surcharges (below)
        /// rebuilds through UpdateTree instead.
        /// </summary>
        private void SurfaceSurchargeModified(SurfaceSurcharge surfaceSurcharge)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(surfaceSurcharge.Id, Root);
            if (modelExplorerItem is not null)
            {
                modelExplorerItem.Name = surfaceSurcharge.Name;
                RefreshTreeView();
            }
        }
        private void SurchargeModified(Surcharges surcharge)
        {
            UpdateTree();
        }

        private void SurfaceSurchargeDeleted(SurfaceSurcharge surfaceSurcharge)
        {
            UpdateTree();
        }
        private void SurchargeDeleted(Surcharges surcharge)
        {
            UpdateTree();
        }
        #endregion Surface Surcharge Events

        #region Wall Surcharge Events
        private void WallSurchargeAdded(WallSurcharge wallSurcharge)
        {
            UpdateTree();
        }
        /// <summary>
        /// Wall surcharge rename: the first node with the matching Id takes the new name.
        /// </summary>
        private void WallSurchargeModified(WallSurcharge wallSurcharge)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(wallSurcharge.Id, Root);
            if (modelExplorerItem is not null)
            {
                modelExplorerItem.Name = wallSurcharge.Name;
                RefreshTreeView();
            }
        }

        private void WallSurchargeDeleted(WallSurcharge wallSurcharge)
        {
            UpdateTree();
        }
        #endregion Wall Surcharge Events

        #region Well point loads Events
        private void WellPointAdded(WellPoint wellPoint)
        {
            UpdateTree();
        }
        /// <summary>
        /// Well point rename by Id, then refresh.
        /// </summary>
        private void WellPointModified(WellPoint wellPoint)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(wellPoint.Id, Root);
            if (modelExplorerItem is not null)
            {
                modelExplorerItem.Name = wellPoint.Name;
                RefreshTreeView();
            }
        }
        private void WellPointDeleted(WellPoint wellPoint)
        {
            UpdateTree();
        }
        #endregion Well point loads Events

        #region Line Load Events
        private void WallLineLoadAdded(WallLineLoad wallLineLoad)
        {
            UpdateTree();
        }
        /// <summary>
        /// Wall line load rename by Id, then refresh.
        /// </summary>
        private void WallLineLoadModified(WallLineLoad wallLineLoad)
        {
            ModelExplorerItem modelExplorerItem = GetTreeItemById(wallLineLoad.Id, Root);
            if (modelExplorerItem is not null)
            {
                modelExplorerItem.Name = wallLineLoad.Name;
                RefreshTreeView();
            }
        }
        private void WallLineLoadDeleted(WallLineLoad wallLineLoad)
        {
            UpdateTree();
        }
        #endregion Line Load Events
        #region Top Line Events
        /// <summary>
        /// Top line parts have only add and delete handlers here, and both rebuild.
        /// </summary>
        private void TopLinePartAdded(TopLinePart topLinePart)
        {
            UpdateTree();
        }
        private void TopLinePartDeleted(TopLinePart topLinePart)
        {
            UpdateTree();
        }
        #endregion Top Line Events
        #region Design Assumption List Modified
        /// <summary>
        /// Design assumption changes, for a single assumption or for the whole list, always
        /// rebuild; the argument itself is not inspected.
        /// </summary>
        private void DesignAssumptionModified(DesignAssumption designAssumption)
        {
            UpdateTree();
        }
        private void DesignAssumptionListModified(List<DesignAssumption> designAssumptionList)
        {
            UpdateTree();
        }


        #endregion Design Assumption List Modified

        #region Soil List Modified
        /// <summary>
        /// Soil list changes trigger a rebuild without reading the list passed in.
        /// </summary>
        private void SoilListModified(List<Soil> soilList)
        {
            UpdateTree();
        }
        #endregion Soil List Modified

        #region Stratigraphy List Modified
        /// <summary>
        /// Stratigraphy, soil layer and stage-dependent soil layer data changes all rebuild,
        /// including plain modifications, because no in-place rename is done for them.
        /// </summary>
        private void StratigraphyListModified(List<Stratigraphy> stratigraphyList)
        {
            UpdateTree();
        }
        private void SoilLayerAdded(SoilLayer soilLayer)
        {
            UpdateTree();
        }

        private void SoilLayerModified(SoilLayer soilLayer)
        {
            UpdateTree();
        }

        private void SoilLayerDeleted(SoilLayer soilLayer)
        {
            UpdateTree();
        }

        private void SoilLayerStageDependentDataAdded(SoilLayerStageDependentData soilLayerStageDependentData)
        {
            UpdateTree();
        }
        private void SoilLayerStageDependentDataModified(SoilLayerStageDependentData soilLayerStageDependentData)
        {
            UpdateTree();
        }

        private void SoilLayerStageDependentDataDeleted(SoilLayerStageDependentData soilLayerStageDependentData)
        {
            UpdateTree();
        }
        #endregion Stratigraphy List Modified

        #region Material List Modified
        /// <summary>
        /// Each material list change rebuilds the tree; which material kind changed does not affect
        /// what the handler does.
        /// </summary>
        private void SteelMaterialListModified(List<SteelMaterial> steelMaterialList)
        {
            UpdateTree();
        }

        private void ConcreteMaterialListModified(List<ConcreteMaterial> concreteMaterialList)
        {
            UpdateTree();
        }

        private void SteelRebarMaterialListModified(List<SteelRebarMaterial> steelRebarMaterialList)
        {
            UpdateTree();
        }

        private void UserMaterialRebarMaterialListModified(List<UserMaterial> userMaterialList)
        {
            UpdateTree();
        }

        private void WoodMaterialRebarMaterialListModified(List<WoodMaterial> woodMaterialList)
        {
            UpdateTree();
        }
        #endregion Material List Modified

        #region Section List Modified
        /// <summary>
        /// Section list changes likewise rebuild through UpdateTree.
        /// </summary>
        private void GeneralSectionListModified(List<GeneralSection> generalSectionList)
        {
            UpdateTree();
        }

        private void CombinedWallSectionListModified(List<CombinedWallSection> combinedSectionList)
        {
            UpdateTree();
        }

        private void TieBacklSectionListModified(List<TieBackSection> tieBackSectionList)
        {
            UpdateTree();
        }
        #endregion Section List Modified

        #region Language Request

        /// <summary>
        /// LocalizedResource is replaced with a new ModelExplorerRes before UpdateTree runs, so the
        /// rebuild sees the new resource instance rather than the old one.
        /// </summary>
        private void UserRequestTOLanguageModified(UserRequestTO userRequest)
        {
            LocalizedResource = new ModelExplorerRes();
            UpdateTree();
        }

        #endregion Language Request

        /// <summary>
        /// Selection changes do not touch any node here; they only refresh the view.
        /// </summary>
        private void CurrentSelectionModified(CurrentSelection currentSelection)
        {
            RefreshTreeView();
        }
        private void CurrentSelectionSetCurrent(CurrentSelection currentSelection)
        {
            RefreshTreeView();
        }


        #region Unselect All Objects
        /// <summary>
        /// RefreshTreeView is simply UpdateTree, so each handler that patches a node and then
        /// refreshes still ends with UpdateTree running.
        /// </summary>
        private void RefreshTreeView()
        {
            UpdateTree();
        }
        /// <summary>
        /// Brackets the recursive walk with debug log lines giving start and end times; the walk
        /// starts at Root, and a null Root returns at once.
        /// </summary>
        private void UnselectAllObjects()
        {
            logger.Debug("unselecting all started at : " + System.DateTime.Now.ToLongTimeString());

            ModelExplorerItemViewModel modelExplorerItemViewModel = Root;
            UnselectAllObjects(modelExplorerItemViewModel);

            logger.Debug("unselecting all ended at : " + System.DateTime.Now.ToLongTimeString());
        }
        /// <summary>
        /// Visits every node depth-first, including the children of unselected nodes, so a selected
        /// child under an unselected parent is still cleared. A selected node of type
        /// DESIGN_ASSUMPTION, DESIGN_SECTION or STAGE keeps its selection; any other selected type
        /// has IsSelected cleared on its Item. For example, a selected STAGE node stays selected,
        /// while a selected wall under it is cleared.
        /// </summary>
        private void UnselectAllObjects(ModelExplorerItemViewModel node)
        {
            if (node == null)
            {
                return;
            }

            if (node.IsSelected)
            {
                ModelExplorerItem modelExplorerItem = node.Item;
                if (modelExplorerItem.Type != ModelExplorerItemTypeEnum.DESIGN_ASSUMPTION && modelExplorerItem.Type != ModelExplorerItemTypeEnum.DESIGN_SECTION && modelExplorerItem.Type != ModelExplorerItemTypeEnum.STAGE)
                {
                    modelExplorerItem.IsSelected = false;
                }
            }

            if (node.Children != null)
            {
                foreach (ModelExplorerItemViewModel vm in node.Children)
                {
                    UnselectAllObjects(vm);
                }
            }
        }
        #endregion Unselect All Objects

        /// <summary>
        /// The model object is not used to pick a node; selection only leads to a refresh.
        /// </summary>
        private void SelectModelObject(BaseModelObject modelObject)
        {
            RefreshTreeView();
        }

        /// <summary>
        /// Pre-order depth-first search: a node is checked before its children, and children are
        /// checked in list order, so the first match wins. For example, with Root(0) holding A(5,
        /// with child C(8)) and then B(8), a search for 8 returns C, because A's subtree is
        /// searched before B. A null node returns null, which lets callers pass Root before any
        /// tree exists.
        /// </summary>
        private static ModelExplorerItem GetTreeItemById(int id, ModelExplorerItemViewModel node)
        {
            if (node == null)
            {
                return null;
            }

            ModelExplorerItem modelExplorerItem = node.Item;
            if (modelExplorerItem.Id == id)
            {
                return modelExplorerItem;
            }

            if (node.Children != null)
            {
                foreach (ModelExplorerItemViewModel vm in node.Children)
                {
                    ModelExplorerItem childModelExplorerItem = GetTreeItemById(id, vm);
                    if (childModelExplorerItem != null)
                    {
                        return childModelExplorerItem;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the Item of the parent view model of the first node in pre-order whose Item.Id
        /// matches, or null when none does. Unlike GetTreeItemById, it reads node.Item without a
        /// null check, so node must not be null; StageDeleted guarantees this by calling it only
        /// after GetTreeItemById has found the node.
        /// </summary>
        private static ModelExplorerItem GetParentTreeItemByChildId(int id, ModelExplorerItemViewModel node)
        {
            if (node.Item.Id == id)
            {
                // The match is resolved through node.Parent, so the result is the parent in the
                // view-model tree. For example, with Root holding S(Id 4) and S holding T(Id 9),
                // searching for 9 returns S.Item.
                return node.Parent.Item;
            }

            if (node.Children != null)
            {
                foreach (ModelExplorerItemViewModel vm in node.Children)
                {
                    ModelExplorerItem modelExplorerItem = GetParentTreeItemByChildId(id, vm);
                    if (modelExplorerItem != null)
                    {
                        return modelExplorerItem;
                    }
                }
            }
            return null;
        }

        #endregion Main processes
    }
}
