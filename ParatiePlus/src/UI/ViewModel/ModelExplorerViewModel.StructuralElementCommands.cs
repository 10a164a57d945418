/*
 * Runs the model explorer's tree commands for structural and geo elements. They add slip
 * restraints and annular rings, open the table dialog and per-element property dialogs, select an
 * element and move to its first active stage, and delete an element after the user confirms. Each
 * command is a RelayCommand property, created on first read, that forwards to a private Execute
 * method. Most Execute methods start from the node selected in the view's tree and read its Type
 * and Id; for element items, the parent node's Type picks the ServiceLocator service that resolves
 * the Id. Results go out as modal dialogs, as writes to ApplicationService.CurrentSelection and
 * CurrentStage, or as action requests queued through CommandManager.
 */
#region Header

using System;
using System.Windows;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using CommunityToolkit.Mvvm.Input;

#endregion

namespace ParatiePlus.UI.ViewModel
{
    public partial class ModelExplorerViewModel : MvvmlightCompatViewModel
    {

        //ANNULAR RING STARTS
        private void ExecuteAddAnnularRingCommand(object[] param)
        {
            // Adds an annular ring to the given wall at the given stage. Like the slip restraint
            // command, it expects exactly two parameters, Stage then Wall, and does nothing for
            // any other length.
            logger.Debug("ExecuteAddAnnularRingCommand");
            // param must not be null, because its Length is read before anything else. A one-entry
            // or three-entry array ends the command after the debug line, with no message to the
            // user.
            if (param.Length == 2)
            {
                // With as, any slot that is not a Stage or a Wall gives null instead of throwing,
                // and that null still reaches AddAnnularRingAction.
                Stage stage = param[0] as Stage;
                // AddAnnularRingAction below takes the wall first and the stage second, the
                // reverse of their order in param.
                Wall wall = param[1] as Wall;

                // Runs only when the selected tree item is an annular ring element.
                ModelExplorerItemViewModel item = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;
                // ANNULAR_RING_ELEMENT is also the parent type in the property and select
                // switches. There, a ring item beneath that node carries STRUCTURAL_ELEMENT or
                // GEO_ELEMENT as its own Type, so this check passes for the group node and not for
                // a ring under it. item.Item is read without a null check, so every tree view
                // model here is expected to carry one.
                if (item != null && item.Item.Type == ModelExplorerItemTypeEnum.ANNULAR_RING_ELEMENT)
                {
                    // The change is queued through CommandManager rather than applied here.
                    CommandManager.RegisterActionRequest(new AddAnnularRingAction(wall, stage));
                }
            }
        }
        //ANNULAR RING ENDS


        #region Cslip

        public RelayCommand<object[]> AddCslipCommand
        {
            // The binding's CommandParameter arrives as the object[] handed to
            // ExecuteAddCslipCommand. No CanExecute delegate is supplied, so the command always
            // reports itself as executable. All filtering happens inside the Execute method.
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards, so bindings always share one command object. The other command
                // properties follow the same pattern.
                if (_addCslipCommand == null)
                {
                    // The method group is bound once. The backing field is never reset in this
                    // class, so the getter returns this same RelayCommand for the life of the view
                    // model.
                    _addCslipCommand = new RelayCommand<object[]>(ExecuteAddCslipCommand);
                }

                return _addCslipCommand;
            }
        }

        /// <summary>
        /// Adds a slip restraint to the given wall at the given stage. param must hold exactly two
        /// entries, a Stage first and then a Wall; any other length does nothing.
        /// </summary>
        private void ExecuteAddCslipCommand(object[] param)
        {
            logger.Debug("ExecuteAddCslipCommand");
            // This has the same precondition as the annular ring command: param must not be null,
            // and only a two-entry array is acted on. The entries are not type-checked beyond the
            // as casts below.
            if (param.Length == 2)
            {
                // With as, a wrong type in either slot gives null instead of throwing, and that
                // null is passed on to the action unchanged.
                Stage stage = param[0] as Stage;
                // As with the annular ring action, the action below takes the wall first and the
                // stage second, the reverse of the param order.
                Wall wall = param[1] as Wall;

                // The action is only requested while the selected tree item is a slip restraint
                // element. Nothing happens when nothing is selected or a different kind is
                // selected.
                ModelExplorerItemViewModel item = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;
                // CSLIP_ELEMENT is the value the property and select switches use for the parent
                // node. The check therefore matches the slip restraint group node, not an
                // individual restraint item beneath it, whose own Type is STRUCTURAL_ELEMENT or
                // GEO_ELEMENT.
                if (item != null && item.Item.Type == ModelExplorerItemTypeEnum.CSLIP_ELEMENT)
                {
                    // The change is queued as an action request through CommandManager and is not
                    // applied to the model here. The third argument is passed as null.
                    CommandManager.RegisterActionRequest(new AddSlipRestraintAction(wall, stage, null));
                }
            }
        }
        #endregion

        #region Tabella

        /// <summary>
        /// This is a parameterless command: the binding's CommandParameter is not passed on to
        /// ExecuteTabella. No CanExecute is supplied, so it is always enabled.
        /// </summary>
        public RelayCommand Tabella
        {
            get
            {
                if (_tabella == null)
                {
                    _tabella = new RelayCommand(ExecuteTabella);
                }

                return _tabella;
            }
        }

        /// <summary>
        /// Opens the table dialog modally. It has no link to the tree selection, so it can run with
        /// nothing selected.
        /// </summary>
        private void ExecuteTabella()
        {
            logger.Debug("ExecuteTabella");
            // A new view is built on every call, so nothing from an earlier opening is carried
            // into the next one by this method.
            TabellaPropertyView property = new TabellaPropertyView();
            // The value returned by ShowDialog is ignored, so every way of closing the dialog ends
            // the command the same way.
            property.ShowDialog();
        }

        #endregion

        #region Structural Element properties

        /// <summary>
        /// Parameterless, like Tabella: the element to show is taken from the tree selection when
        /// the command runs, not from a command parameter.
        /// </summary>
        public RelayCommand StructuralElementPropertyCommand
        {
            get
            {
                if (_structuralElementPropertyCommand == null)
                {
                    _structuralElementPropertyCommand = new RelayCommand(ExecuteStructuralElementPropertyCommand);
                }

                return _structuralElementPropertyCommand;
            }
        }

        /// <summary>
        /// Opens the property dialog for the element behind the selected tree item. The selected
        /// item only says it is a structural or geo element; the element kind comes from the parent
        /// node's type, and the item's Id is looked up in that kind's service.
        /// </summary>
        private void ExecuteStructuralElementPropertyCommand()
        {
            logger.Debug("ExecuteStructuralElementPropertyCommand");

            // SelectedItem is read when the command executes, so the node selected at that moment
            // decides which dialog, if any, opens.
            ModelExplorerItemViewModel item = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;
            // With nothing selected, or a node of another view-model type, the cast gives null and
            // the method ends without a dialog.
            if (item != null)
            {
                // Group nodes and every other item type fail this check and nothing opens. That
                // includes the annular ring and slip restraint nodes that the add commands
                // require.
                if (item.Item.Type == ModelExplorerItemTypeEnum.STRUCTURAL_ELEMENT || item.Item.Type == ModelExplorerItemTypeEnum.GEO_ELEMENT)
                {
                    // Item.Id alone does not say which service holds the element, so the parent's
                    // Type is needed. An element item with no parent cannot be resolved, and the
                    // method ends quietly.
                    ModelExplorerItemViewModel itemParent = item.Parent;
                    if (itemParent != null)
                    {
                        // The switch is on the parent's type, not the item's. A new element kind
                        // needs a case here and a matching case in
                        // ExecuteSelectStructuralElementCommand, or its items silently do nothing.
                        switch (itemParent.Item.Type)
                        {
                            // Items under these group nodes have no property dialog of their own,
                            // so the command returns without opening anything.
                            case ModelExplorerItemTypeEnum.WALER:
                            case ModelExplorerItemTypeEnum.LOAD_AND_SUPPORT_ROOT:
                            case ModelExplorerItemTypeEnum.FIXED_SUPPORT_ROOT:
                            case ModelExplorerItemTypeEnum.SPRING_SUPPORT_ROOT:
                                {
                                    return;
                                }
                            // Example: an item with Type STRUCTURAL_ELEMENT and Id X under a
                            // WALL_ELEMENT node is looked up as
                            // WallElementService.GetWallElementById(X), and the result is shown in
                            // WallElementPropertyView.
                            case ModelExplorerItemTypeEnum.WALL_ELEMENT:
                                {
                                    // If the lookup returns null, no dialog is shown and the
                                    // command just returns. The same holds for every case below.
                                    WallElement wallElement = ServiceLocator.WallElementService.GetWallElementById(item.Item.Id);
                                    if (wallElement != null)
                                    {
                                        // The dialog is constructed around the instance that the
                                        // service returned for this Id.
                                        WallElementPropertyView dialog = new WallElementPropertyView(wallElement);
                                        // ShowDialog is modal, so this call blocks until the user
                                        // closes the dialog.
                                        dialog.ShowDialog();
                                    }
                                    // Every case ends in return, whether or not a dialog was
                                    // shown, so no case falls through to the next.
                                    return;
                                }
                            // Combined walls have their own service and dialog, although the
                            // delete command treats them together with plain walls in its removal
                            // check.
                            case ModelExplorerItemTypeEnum.COMBINED_WALL_ELEMENT:
                                {
                                    CombinedWallElement combinedWallElement = ServiceLocator.CombinedWallElementService.GetCombinedWallElementById(item.Item.Id);
                                    if (combinedWallElement != null)
                                    {
                                        CombinedWallElementPropertyView dialog = new CombinedWallElementPropertyView(combinedWallElement);
                                        dialog.ShowDialog();
                                    }
                                    return;
                                }
                            // Tiebacks resolve through TieBackService and open
                            // TieBackPropertyView. The null check and return follow the wall case
                            // exactly.
                            case ModelExplorerItemTypeEnum.TIEBACK:
                                {
                                    TieBack tieBackElement = ServiceLocator.TieBackService.GetTieBackById(item.Item.Id);
                                    if (tieBackElement != null)
                                    {
                                        TieBackPropertyView dialog = new TieBackPropertyView(tieBackElement);
                                        dialog.ShowDialog();
                                    }
                                    return;
                                }
                            // From here on, the element types are written fully qualified. The
                            // lookup, null check, dialog and return steps do not change.
                            case ModelExplorerItemTypeEnum.STRUT:
                                {
                                    ParatiePlusModel.Model.ModelObject.Strut StrutElement = ServiceLocator.StrutService.GetStrutById(item.Item.Id);
                                    if (StrutElement != null)
                                    {
                                        StrutPropertyView dialog = new StrutPropertyView(StrutElement);
                                        dialog.ShowDialog();
                                    }
                                    return;
                                }
                            // The earlier check accepts both STRUCTURAL_ELEMENT and GEO_ELEMENT
                            // items, and only the parent type picks the service. A geogrid item is
                            // therefore handled here whichever of the two Types it carries.
                            case ModelExplorerItemTypeEnum.GEOGRID:
                                {
                                    ParatiePlusModel.Model.ModelObject.Geogrid geogridElement = ServiceLocator.GeogridService.GetGeogridById(item.Item.Id);
                                    if (geogridElement != null)
                                    {
                                        GeogridPropertyView dialog = new GeogridPropertyView(geogridElement);
                                        dialog.ShowDialog();
                                    }
                                    return;
                                }
                            // Geopiles use GeopileService and GeopilePropertyView, with the same
                            // null handling as the other kinds.
                            case ModelExplorerItemTypeEnum.GEOPILE:
                                {
                                    ParatiePlusModel.Model.ModelObject.Geopile geopileElement = ServiceLocator.GeopileService.GetGeopileById(item.Item.Id);
                                    if (geopileElement != null)
                                    {
                                        GeopilePropertyView dialog = new GeopilePropertyView(geopileElement);
                                        dialog.ShowDialog();
                                    }
                                    return;
                                }
                            // The RACKER parent type is resolved through RakerService and shown in
                            // RakerPropertyView.
                            case ModelExplorerItemTypeEnum.RACKER:
                                {
                                    ParatiePlusModel.Model.ModelObject.Raker rakerElement = ServiceLocator.RakerService.GetRakerById(item.Item.Id);
                                    if (rakerElement != null)
                                    {
                                        RakerPropertyView dialog = new RakerPropertyView(rakerElement);
                                        dialog.ShowDialog();
                                    }
                                    return;
                                }
                            // Slabs use SlabService and SlabPropertyView. A slab Id that the
                            // service cannot find leaves the command with nothing shown.
                            case ModelExplorerItemTypeEnum.SLAB:
                                {
                                    ParatiePlusModel.Model.ModelObject.Slab slabElement = ServiceLocator.SlabService.GetSlabById(item.Item.Id);
                                    if (slabElement != null)
                                    {
                                        SlabPropertyView dialog = new SlabPropertyView(slabElement);
                                        dialog.ShowDialog();
                                    }
                                    return;
                                }
                            // SPRING_SUPPORT as a parent type opens a dialog, while
                            // SPRING_SUPPORT_ROOT as a parent type returns early above.
                            case ModelExplorerItemTypeEnum.SPRING_SUPPORT:
                                {
                                    ParatiePlusModel.Model.ModelObject.Spring springElement = ServiceLocator.SpringService.GetSpringById(item.Item.Id);
                                    if (springElement != null)
                                    {
                                        SpringPropertyView dialog = new SpringPropertyView(springElement);
                                        dialog.ShowDialog();
                                    }
                                    return;
                                }
                            // Here CSLIP_ELEMENT is the parent's Type. The same value is what
                            // ExecuteAddCslipCommand requires of the selected node itself.
                            case ModelExplorerItemTypeEnum.CSLIP_ELEMENT:
                                {
                                    ParatiePlusModel.Model.ModelObject.SlipRestraint cSlipRestraintElement = ServiceLocator.SlipRestraintService.GetSlipRestraintById(item.Item.Id);
                                    if (cSlipRestraintElement != null)
                                    {
                                        SlipRestraintPropertyView dialog = new SlipRestraintPropertyView(cSlipRestraintElement);
                                        dialog.ShowDialog();
                                    }
                                    return;
                                }

                            //ANNULAR RING START
                            case ModelExplorerItemTypeEnum.ANNULAR_RING_ELEMENT:
                                {
                                    // Annular rings resolve through AnnularRingService. The
                                    // selected item's own Type is still STRUCTURAL_ELEMENT or
                                    // GEO_ELEMENT, as checked at the top.
                                    ParatiePlusModel.Model.ModelObject.AnnularRing annularElement = ServiceLocator.AnnularRingService.GetAnnularRingById(item.Item.Id);
                                    if (annularElement != null)
                                    {
                                        AnnularRingPropertyView dialog = new AnnularRingPropertyView(annularElement);
                                        dialog.ShowDialog();
                                    }
                                    return;
                                }
                            //ANNULAR RING END

                            case ModelExplorerItemTypeEnum.FIXED_SUPPORT:
                                {
                                    // FIXED_SUPPORT as a parent type opens a dialog, while
                                    // FIXED_SUPPORT_ROOT returns early above. There is no default
                                    // case, so a parent type not listed in this switch also ends
                                    // the method with no dialog.
                                    ParatiePlusModel.Model.ModelObject.FixedSupport fixedsupportElement = ServiceLocator.FixedSupportService.GetFixedSupportById(item.Item.Id);
                                    if (fixedsupportElement != null)
                                    {
                                        FixedSupportPropertyView dialog = new FixedSupportPropertyView(fixedsupportElement);
                                        dialog.ShowDialog();
                                    }
                                    return;
                                }
                        }
                    }
                }
            }
        }

        #endregion

        #region SelectStructuralElement

        /// <summary>
        /// Parameterless: the element to select comes from the tree selection at the moment the
        /// command runs.
        /// </summary>
        public RelayCommand SelectStructuralElementCommand
        {
            get
            {
                if (_selectStructuralElementCommand == null)
                {
                    _selectStructuralElementCommand = new RelayCommand(ExecuteSelectStructuralElementCommand);
                }

                return _selectStructuralElementCommand;
            }
        }

        /// <summary>
        /// Makes the element behind the selected tree item the current selection, then switches to
        /// the first stage in which that element is active. As in the property command, the element
        /// kind comes from the parent node's type.
        /// </summary>
        private void ExecuteSelectStructuralElementCommand()
        {
            logger.Debug("ExecuteSelectStructuralElementCommand");

            // These are the same entry checks as in the property command. A null cast, a
            // non-element item or a missing parent ends the method with CurrentSelection and
            // CurrentStage left unchanged.
            ModelExplorerItemViewModel item = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;
            if (item != null)
            {
                if (item.Item.Type == ModelExplorerItemTypeEnum.STRUCTURAL_ELEMENT || item.Item.Type == ModelExplorerItemTypeEnum.GEO_ELEMENT)
                {
                    ModelExplorerItemViewModel itemParent = item.Parent;
                    if (itemParent != null)
                    {
                        // Keep these cases in step with ExecuteStructuralElementPropertyCommand. A
                        // kind missing here leaves its items unselectable from the tree.
                        switch (itemParent.Item.Type)
                        {

                            // Group nodes have nothing to select, so neither the selection nor the
                            // stage changes.
                            case ModelExplorerItemTypeEnum.WALER:
                            case ModelExplorerItemTypeEnum.LOAD_AND_SUPPORT_ROOT:
                            case ModelExplorerItemTypeEnum.FIXED_SUPPORT_ROOT:
                            case ModelExplorerItemTypeEnum.SPRING_SUPPORT_ROOT:
                                {
                                    return;
                                }
                            // Every kind below follows the same steps: look up by Id, set
                            // CurrentSelection, find the design section that holds the element,
                            // then scan that kind's stage dictionary for the first Active stage.
                            case ModelExplorerItemTypeEnum.WALL_ELEMENT:
                                {
                                    // A null lookup skips everything below, so CurrentSelection
                                    // and CurrentStage both keep their previous values.
                                    WallElement wallElement = ServiceLocator.WallElementService.GetWallElementById(item.Item.Id);
                                    if (wallElement != null)
                                    {
                                        // The selection is set before the stage search. If the
                                        // element is active in no stage, or has no stage data, it
                                        // stays selected and the current stage is left as it was.
                                        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(wallElement);

                                        // The design section is found from the element's own Id,
                                        // not from the current design section, so the stage lists
                                        // come from the section that holds the element.
                                        DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(wallElement.Id);
                                        // The stage-dependent data is keyed by the element object
                                        // itself. An element with no entry is still selected, but
                                        // the stage does not change.
                                        if (designSection.StageWallElementDependentDataDictionary.ContainsKey(wallElement))
                                        {
                                            // Stages are checked in the dictionary's enumeration
                                            // order. The first one whose data is Active becomes
                                            // current, and the method returns at once so later
                                            // stages are never considered.
                                            foreach (Stage stage in designSection.StageWallElementDependentDataDictionary[wallElement].Keys)
                                            {
                                                // Example: stage data enumerates as S1 inactive, S2
                                                // active, S3 active. S1 is skipped, S2 becomes
                                                // CurrentStage, and S3 is never read.
                                                if (designSection.StageWallElementDependentDataDictionary[wallElement][stage].Active)
                                                {
                                                    // CurrentSelection was assigned first, so the new
                                                    // element is already selected when CurrentStage
                                                    // changes.
                                                    ServiceLocator.ApplicationService.CurrentStage = stage;
                                                    // Returning right away also means the enumeration of
                                                    // Keys is never resumed after the CurrentStage
                                                    // setter has run.
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    // This is reached when the element was not found, had no stage
                                    // entry, or was active in no stage. In each case CurrentStage
                                    // keeps its previous value.
                                    return;
                                }
                            // Combined walls follow the wall flow with
                            // StageCombinedWallElementDependentDataDictionary. The element object,
                            // not its Id, is again the key.
                            case ModelExplorerItemTypeEnum.COMBINED_WALL_ELEMENT:
                                {
                                    CombinedWallElement combinedWallElement = ServiceLocator.CombinedWallElementService.GetCombinedWallElementById(item.Item.Id);
                                    if (combinedWallElement != null)
                                    {
                                        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(combinedWallElement);

                                        // The element is expected to belong to a design section,
                                        // because the returned section is used on the next line
                                        // without a null check.
                                        DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(combinedWallElement.Id);
                                        if (designSection.StageCombinedWallElementDependentDataDictionary.ContainsKey(combinedWallElement))
                                        {
                                            foreach (Stage stage in designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElement].Keys)
                                            {
                                                if (designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElement][stage].Active)
                                                {
                                                    ServiceLocator.ApplicationService.CurrentStage = stage;
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    return;
                                }
                            // Tiebacks use StageTieBackDependentDataDictionary. Selection is set
                            // before the stage scan here too.
                            case ModelExplorerItemTypeEnum.TIEBACK:
                                {
                                    TieBack tieBackElement = ServiceLocator.TieBackService.GetTieBackById(item.Item.Id);
                                    if (tieBackElement != null)
                                    {
                                        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(tieBackElement);

                                        DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(tieBackElement.Id);
                                        if (designSection.StageTieBackDependentDataDictionary.ContainsKey(tieBackElement))
                                        {
                                            foreach (Stage stage in designSection.StageTieBackDependentDataDictionary[tieBackElement].Keys)
                                            {
                                                if (designSection.StageTieBackDependentDataDictionary[tieBackElement][stage].Active)
                                                {
                                                    ServiceLocator.ApplicationService.CurrentStage = stage;
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    return;
                                }
                            // Struts follow the same flow with StageStrutDependentDataDictionary,
                            // keyed by the Strut instance from StrutService.
                            case ModelExplorerItemTypeEnum.STRUT:
                                {
                                    ParatiePlusModel.Model.ModelObject.Strut StrutElement = ServiceLocator.StrutService.GetStrutById(item.Item.Id);
                                    if (StrutElement != null)
                                    {
                                        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(StrutElement);

                                        DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(StrutElement.Id);
                                        if (designSection.StageStrutDependentDataDictionary.ContainsKey(StrutElement))
                                        {
                                            foreach (Stage stage in designSection.StageStrutDependentDataDictionary[StrutElement].Keys)
                                            {
                                                // Each pass indexes the outer dictionary by the
                                                // element and then by stage, so the per-stage entry
                                                // is looked up afresh on every iteration rather than
                                                // held in a local.
                                                if (designSection.StageStrutDependentDataDictionary[StrutElement][stage].Active)
                                                {
                                                    ServiceLocator.ApplicationService.CurrentStage = stage;
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    return;
                                }
                            // Geogrids use StageGeogridDependentDataDictionary. Like every kind
                            // here, they are found through the section that holds the element, not
                            // through the current design section.
                            case ModelExplorerItemTypeEnum.GEOGRID:
                                {
                                    ParatiePlusModel.Model.ModelObject.Geogrid GeogridElement = ServiceLocator.GeogridService.GetGeogridById(item.Item.Id);
                                    if (GeogridElement != null)
                                    {
                                        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(GeogridElement);

                                        DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(GeogridElement.Id);
                                        if (designSection.StageGeogridDependentDataDictionary.ContainsKey(GeogridElement))
                                        {
                                            foreach (Stage stage in designSection.StageGeogridDependentDataDictionary[GeogridElement].Keys)
                                            {
                                                if (designSection.StageGeogridDependentDataDictionary[GeogridElement][stage].Active)
                                                {
                                                    ServiceLocator.ApplicationService.CurrentStage = stage;
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    return;
                                }
                            // Geopiles use StageGeopileDependentDataDictionary, with the same
                            // first-Active-stage rule.
                            case ModelExplorerItemTypeEnum.GEOPILE:
                                {
                                    ParatiePlusModel.Model.ModelObject.Geopile geopileElement = ServiceLocator.GeopileService.GetGeopileById(item.Item.Id);
                                    if (geopileElement != null)
                                    {
                                        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(geopileElement);

                                        DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(geopileElement.Id);
                                        if (designSection.StageGeopileDependentDataDictionary.ContainsKey(geopileElement))
                                        {
                                            foreach (Stage stage in designSection.StageGeopileDependentDataDictionary[geopileElement].Keys)
                                            {
                                                if (designSection.StageGeopileDependentDataDictionary[geopileElement][stage].Active)
                                                {
                                                    ServiceLocator.ApplicationService.CurrentStage = stage;
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    return;
                                }
                            // The RACKER parent maps to RakerService here and to
                            // StageRakerDependentDataDictionary for the stage scan.
                            case ModelExplorerItemTypeEnum.RACKER:
                                {
                                    ParatiePlusModel.Model.ModelObject.Raker rakerElement = ServiceLocator.RakerService.GetRakerById(item.Item.Id);
                                    if (rakerElement != null)
                                    {
                                        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(rakerElement);

                                        DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(rakerElement.Id);
                                        if (designSection.StageRakerDependentDataDictionary.ContainsKey(rakerElement))
                                        {
                                            foreach (Stage stage in designSection.StageRakerDependentDataDictionary[rakerElement].Keys)
                                            {
                                                if (designSection.StageRakerDependentDataDictionary[rakerElement][stage].Active)
                                                {
                                                    ServiceLocator.ApplicationService.CurrentStage = stage;
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    return;
                                }
                            // Slabs use StageSlabDependentDataDictionary. A slab with no stage
                            // entry is selected, but the stage does not change.
                            case ModelExplorerItemTypeEnum.SLAB:
                                {
                                    ParatiePlusModel.Model.ModelObject.Slab slabElement = ServiceLocator.SlabService.GetSlabById(item.Item.Id);
                                    if (slabElement != null)
                                    {
                                        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(slabElement);

                                        DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(slabElement.Id);
                                        if (designSection.StageSlabDependentDataDictionary.ContainsKey(slabElement))
                                        {
                                            foreach (Stage stage in designSection.StageSlabDependentDataDictionary[slabElement].Keys)
                                            {
                                                if (designSection.StageSlabDependentDataDictionary[slabElement][stage].Active)
                                                {
                                                    ServiceLocator.ApplicationService.CurrentStage = stage;
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    return;
                                }
                            // Fixed supports are selected and staged like walls, even though
                            // FIXED_SUPPORT_ROOT as a parent type returns early above.
                            case ModelExplorerItemTypeEnum.FIXED_SUPPORT:
                                {
                                    ParatiePlusModel.Model.ModelObject.FixedSupport fixedSupportElement = ServiceLocator.FixedSupportService.GetFixedSupportById(item.Item.Id);
                                    if (fixedSupportElement != null)
                                    {
                                        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(fixedSupportElement);

                                        DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(fixedSupportElement.Id);
                                        if (designSection.StageFixedSupportDependentDataDictionary.ContainsKey(fixedSupportElement))
                                        {
                                            foreach (Stage stage in designSection.StageFixedSupportDependentDataDictionary[fixedSupportElement].Keys)
                                            {
                                                if (designSection.StageFixedSupportDependentDataDictionary[fixedSupportElement][stage].Active)
                                                {
                                                    ServiceLocator.ApplicationService.CurrentStage = stage;
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    return;
                                }
                            // Springs use StageSpringDependentDataDictionary, keyed by the Spring
                            // instance from SpringService.
                            case ModelExplorerItemTypeEnum.SPRING_SUPPORT:
                                {
                                    ParatiePlusModel.Model.ModelObject.Spring springElement = ServiceLocator.SpringService.GetSpringById(item.Item.Id);
                                    if (springElement != null)
                                    {
                                        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(springElement);

                                        DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(springElement.Id);
                                        if (designSection.StageSpringDependentDataDictionary.ContainsKey(springElement))
                                        {
                                            foreach (Stage stage in designSection.StageSpringDependentDataDictionary[springElement].Keys)
                                            {
                                                if (designSection.StageSpringDependentDataDictionary[springElement][stage].Active)
                                                {
                                                    ServiceLocator.ApplicationService.CurrentStage = stage;
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    return;
                                }
                            // Slip restraints use StageSlipRestraintDependentDataDictionary. The
                            // stage chosen is the first Active one in enumeration order.
                            case ModelExplorerItemTypeEnum.CSLIP_ELEMENT:
                                {
                                    ParatiePlusModel.Model.ModelObject.SlipRestraint cSlipRestraintElement = ServiceLocator.SlipRestraintService.GetSlipRestraintById(item.Item.Id);
                                    if (cSlipRestraintElement != null)
                                    {
                                        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(cSlipRestraintElement);

                                        DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(cSlipRestraintElement.Id);
                                        if (designSection.StageSlipRestraintDependentDataDictionary.ContainsKey(cSlipRestraintElement))
                                        {
                                            foreach (Stage stage in designSection.StageSlipRestraintDependentDataDictionary[cSlipRestraintElement].Keys)
                                            {
                                                if (designSection.StageSlipRestraintDependentDataDictionary[cSlipRestraintElement][stage].Active)
                                                {
                                                    ServiceLocator.ApplicationService.CurrentStage = stage;
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    return;
                                }

                            //ANNULAR RING START
                            case ModelExplorerItemTypeEnum.ANNULAR_RING_ELEMENT:
                                {
                                    // Annular rings use StageAnnularRingDependentDataDictionary.
                                    // After this case the switch has no default, so an unlisted
                                    // parent type changes neither selection nor stage.
                                    ParatiePlusModel.Model.ModelObject.AnnularRing annularElement = ServiceLocator.AnnularRingService.GetAnnularRingById(item.Item.Id);
                                    if (annularElement != null)
                                    {
                                        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(annularElement);

                                        DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(annularElement.Id);
                                        if (designSection.StageAnnularRingDependentDataDictionary.ContainsKey(annularElement))
                                        {
                                            foreach (Stage stage in designSection.StageAnnularRingDependentDataDictionary[annularElement].Keys)
                                            {
                                                if (designSection.StageAnnularRingDependentDataDictionary[annularElement][stage].Active)
                                                {
                                                    ServiceLocator.ApplicationService.CurrentStage = stage;
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    return;
                                }
                            //ANNULAR RING END
                        }
                    }
                }
            }
        }

        #endregion

        #region deleteStructuralElement

        /// <summary>
        /// Parameterless: the element to delete is taken from the tree selection when the command
        /// runs.
        /// </summary>
        public RelayCommand DeleteStructuralElementCommand
        {
            get
            {
                if (_deleteStructuralElementCommand == null)
                {
                    _deleteStructuralElementCommand = new RelayCommand(ExecuteDeleteStructuralElementCommand);
                }

                return _deleteStructuralElementCommand;
            }
        }

        /// <summary>
        /// Deletes the element behind the selected tree item after the user confirms. Only
        /// structural or geo element items that have a parent node are handled. The element is
        /// looked up by Id in the current design section's structural element list.
        /// </summary>
        private void ExecuteDeleteStructuralElementCommand()
        {
            logger.Debug("ExecuteDeleteStructuralElementCommand");

            // If the selected tree node is not a ModelExplorerItemViewModel, the cast gives null
            // and the command does nothing.
            ModelExplorerItemViewModel item = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;
            if (item != null)
            {
                // Only element items are deletable here. Group nodes and other items, including
                // the annular ring and slip restraint nodes, fail this check and nothing happens.
                if (item.Item.Type == ModelExplorerItemTypeEnum.STRUCTURAL_ELEMENT || item.Item.Type == ModelExplorerItemTypeEnum.GEO_ELEMENT)
                {
                    // The parent is only tested for null. Unlike the property and select commands,
                    // its Type plays no part, because the element is searched for by Id in one
                    // list that holds every kind.
                    if (item.Parent != null)
                    {
                        // The element is matched by Id in the current design section, so the
                        // selected item must belong to that section to be found.
                        foreach (BaseStructuralElement structuralElement in ServiceLocator.MainModelService.GetCurrentDesignSection().StructuralElementList)
                        {
                            // Elements of all kinds are compared by Id in list order. If the user
                            // answers No to the prompt below, there is no break, so the loop keeps
                            // comparing the remaining elements; only another element with the same
                            // Id would prompt again.
                            if (structuralElement.Id.Equals(item.Item.Id))
                            {
                                // Wall and combined-wall elements must first pass the wall
                                // service's removal check, called with true. When it refuses, the
                                // loop stops and no confirmation is shown.
                                if ((structuralElement is WallElement || structuralElement is CombinedWallElement) && !ServiceLocator.WallElementService.CheckIfCanRemoveBaseWallElement(structuralElement as BaseWallElement, true))
                                {
                                    // Breaking here ends the whole search, so an element refused
                                    // by the wall service is neither queued for deletion nor asked
                                    // about.
                                    break;
                                }

                                // The warning names the element in angle brackets, for example
                                // "<W1>" for an element named W1.
                                if (MessageBox.Show(GlobalRes.MessageBox_DeleteElement
                                    + " <" + structuralElement.Name + "> ", GlobalRes.MessageBox_Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                                {
                                    // Deletion is sent as an action request through CommandManager
                                    // instead of changing the model here. The break then stops the
                                    // search once the element has been handled.
                                    CommandManager.RegisterActionRequest(new DeleteBaseStructuralElementAction(structuralElement));
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region LongReinfProperty
        /// <summary>
        /// Another parameterless command. ExecuteLongReinfPropertyCommand is bound by method group
        /// the first time the property is read.
        /// </summary>
        public RelayCommand LongReinfPropertyCommand
        {
            get
            {
                // Created lazily on first access, like the other commands in this class.
                if (_longReinfPropertyCommand == null)
                {
                    _longReinfPropertyCommand = new RelayCommand(ExecuteLongReinfPropertyCommand);
                }

                return _longReinfPropertyCommand;
            }
        }

        #endregion
    }
}
