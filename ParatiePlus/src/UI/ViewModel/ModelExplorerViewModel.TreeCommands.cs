/*
 * Builds, refreshes and drives the ModelExplorer tree. GetTree turns the project and the lists
 * returned by the ServiceLocator services into a ModelExplorerItem hierarchy: a project node,
 * design sections, then global elements (soils, stratigraphies, materials and section catalogs).
 * CreateTree wraps that hierarchy in a new ModelExplorerItemViewModel and publishes it through
 * Root and ModelExplorerDataSource. UpdateTree rebuilds the tree and carries each node's expanded
 * flag across, using a dictionary keyed by node id. The commands either open a section catalog
 * dialog for the TreeView's selected item, or walk Root recursively to expand, collapse, show or
 * hide nodes; show and hide then rebuild the tree and send a VISIBILITY user request through
 * WeakReferenceMessenger, and the freeze toggle turns the tree and its event registration off or
 * back on.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// This class is the ModelExplorer ViewModel
    /// </summary>
    public partial class ModelExplorerViewModel : MvvmlightCompatViewModel
    {
        #region command

        /// <summary>
        /// Opens the catalog dialog that matches the selected node. The node must be of type
        /// SECTION, or COMBINED_SECTION under COMBINED_SECTION_ROOT, and the parent's type picks
        /// the catalog. With no selection, or any other node type, nothing opens.
        /// </summary>
        private void ExecuteSectionPropertyCommand()
        {
            logger.Debug("ExecuteSectionPropertyCommand");
            // The as-cast yields null when nothing is selected or the selection is not a
            // ModelExplorerItemViewModel; the null checks below then skip every branch.
            ParatiePlus.Drawing.ViewModel.ModelExplorerItemViewModel selecetd = _view.Tree.SelectedItem as ParatiePlus.Drawing.ViewModel.ModelExplorerItemViewModel;
            // Parent is read without a null check, so a SECTION node is expected to sit under a
            // parent node.
            if (selecetd != null && selecetd.Item.Type == ModelExplorerItemTypeEnum.SECTION)
            {
                // GetTree gives both general and tieback entries the SECTION type, so only the
                // parent root's type tells them apart here.
                if (selecetd.Parent.Item.Type == ModelExplorerItemTypeEnum.GENERAL_SECTION_ROOT)
                {
                    var section = ParatiePlus.Util.ServiceLocator.MainModelService.GetGeneralSectionById(selecetd.Item.Id);
                    TransferObject.GeneralSectionTO selectedSection = null;
                    // When the id is not found, selectedSection stays null and the dialog below is
                    // still opened, receiving null.
                    if (section != null)
                    {
                        selectedSection = ParatiePlus.TransferObject.GeneralSectionTO.CreateTO(section);
                    }
                    var popup = new WallSectionCatalogView(selectedSection);
                    // ShowDialog is modal, so this method only returns after the catalog window is
                    // closed.
                    popup.ShowDialog();
                }
                else if (selecetd.Parent.Item.Type == ModelExplorerItemTypeEnum.COMBINED_SECTION_ROOT)
                {
                    var section = ParatiePlus.Util.ServiceLocator.MainModelService.GetCombinedWallSectionById(selecetd.Item.Id);
                    TransferObject.CombinedWallSectionTO selectedSection = null;
                    if (section != null)
                    {
                        selectedSection = ParatiePlus.TransferObject.CombinedWallSectionTO.CreateTO(section);
                    }
                    var popup = new View.CombinedWallSectionCatalogView(selectedSection);
                    popup.ShowDialog();
                }
                else if (selecetd.Parent.Item.Type == ModelExplorerItemTypeEnum.TIEBACK_SECTION_ROOT)
                {
                    var section = ParatiePlus.Util.ServiceLocator.TieBackService.GetTieBackSectionById(selecetd.Item.Id);
                    TieBackSectionTO selectedSection = null;
                    if (section != null)
                    {
                        selectedSection = TieBackSectionTO.CreateTO(section);
                    }
                    // Unlike the general and combined catalogs, this view gets its data through
                    // SetView on a view model resolved from the DI container, not through its
                    // constructor. SetView has to run before the modal ShowDialog call.
                    var popup = new TieBackSectionCatalogView();
                    // GetRequiredService throws InvalidOperationException if
                    // TieBackSectionCatalogViewModel is not registered with the provider.
                    ParatiePlus.Util.ServiceLocator.Provider.GetRequiredService<TieBackSectionCatalogViewModel>().SetView(popup, selectedSection);
                    popup.ShowDialog();
                }
                else if (selecetd.Parent.Item.Type == ModelExplorerItemTypeEnum.WALER_SECTION_ROOT)
                {
                    WalerSection section = ParatiePlus.Util.ServiceLocator.WalerService.GetWalerSectionById(selecetd.Item.Id);
                    TransferObject.WalerSectionTO selectedSection = null;
                    if (section != null)
                    {
                        selectedSection = ParatiePlus.TransferObject.WalerSectionTO.CreateTO(section);
                    }
                    var popup = new View.WalerSectionCatalogView();
                    // The view model is wired to the view before the dialog blocks; the two
                    // boolean arguments are passed to SetView as they stand.
                    ParatiePlus.Util.ServiceLocator.Provider.GetRequiredService<WalerSectionCatalogViewModel>().SetView(popup, selectedSection, false, true);
                    popup.ShowDialog();
                }
            }
            // A separate if rather than an else: a COMBINED_SECTION node never passes the SECTION
            // test above, so the two blocks are exclusive and at most one dialog opens per call.
            if (selecetd != null && selecetd.Item.Type == ModelExplorerItemTypeEnum.COMBINED_SECTION
                && selecetd.Parent.Item.Type == ModelExplorerItemTypeEnum.COMBINED_SECTION_ROOT)
            {
                var section = ParatiePlus.Util.ServiceLocator.MainModelService.GetCombinedWallSectionById(selecetd.Item.Id);
                TransferObject.CombinedWallSectionTO selectedSection = null;
                if (section != null)
                {
                    selectedSection = ParatiePlus.TransferObject.CombinedWallSectionTO.CreateTO(section);
                }
                var popup = new View.CombinedWallSectionCatalogView(selectedSection);
                popup.ShowDialog();
            }
        }

        /// <summary>
        /// Created on first read and cached in _combinedSectionPropertyCommand, so every binding
        /// receives the same RelayCommand instance. The other command properties below follow the
        /// same pattern.
        /// </summary>
        public RelayCommand CombinedSectionPropertyCommand
        {
            get
            {
                return _combinedSectionPropertyCommand ?? (_combinedSectionPropertyCommand = new RelayCommand(ExecuteCombinedSectionPropertyCommand));
            }
        }

        /// <summary>
        /// Handles COMBINED_SECTION nodes, choosing the catalog through a switch on the parent's
        /// type. A parent type with no case, or a node of another type, opens nothing.
        /// </summary>
        private void ExecuteCombinedSectionPropertyCommand()
        {
            logger.Debug("ExecuteCombinedSectionPropertyCommand");
            ParatiePlus.Drawing.ViewModel.ModelExplorerItemViewModel selecetd = _view.Tree.SelectedItem as ParatiePlus.Drawing.ViewModel.ModelExplorerItemViewModel;
            // The as-cast above returns null for an empty selection, which this check turns into a
            // no-op.
            if (selecetd != null && selecetd.Item.Type == ModelExplorerItemTypeEnum.COMBINED_SECTION)
            {
                switch (selecetd.Parent.Item.Type)
                {
                    // This case and the waler case repeat the lookup, TO creation and SetView
                    // wiring used for SECTION nodes.
                    case ModelExplorerItemTypeEnum.TIEBACK_SECTION_ROOT:
                        {
                            var section = ParatiePlus.Util.ServiceLocator.TieBackService.GetTieBackSectionById(selecetd.Item.Id);
                            TieBackSectionTO selectedSection = null;
                            if (section != null)
                            {
                                selectedSection = TieBackSectionTO.CreateTO(section);
                            }
                            var popup = new TieBackSectionCatalogView();
                            ParatiePlus.Util.ServiceLocator.Provider.GetRequiredService<TieBackSectionCatalogViewModel>().SetView(popup, selectedSection);
                            popup.ShowDialog();
                            break;
                        }
                    case ModelExplorerItemTypeEnum.WALER_SECTION_ROOT:
                        {
                            WalerSection section = ParatiePlus.Util.ServiceLocator.WalerService.GetWalerSectionById(selecetd.Item.Id);
                            TransferObject.WalerSectionTO selectedSection = null;
                            if (section != null)
                            {
                                selectedSection = TransferObject.WalerSectionTO.CreateTO(section);
                            }
                            var popup = new View.WalerSectionCatalogView();
                            ParatiePlus.Util.ServiceLocator.Provider.GetRequiredService<WalerSectionCatalogViewModel>().SetView(popup, selectedSection, false, true);
                            popup.ShowDialog();
                            break;
                        }
                    case ModelExplorerItemTypeEnum.COMBINED_SECTION_ROOT:
                        {
                            var section = ParatiePlus.Util.ServiceLocator.MainModelService.GetCombinedWallSectionById(selecetd.Item.Id);
                            TransferObject.CombinedWallSectionTO selectedSection = null;
                            if (section != null)
                            {
                                selectedSection = ParatiePlus.TransferObject.CombinedWallSectionTO.CreateTO(section);
                            }
                            var popup = new View.CombinedWallSectionCatalogView(selectedSection);
                            popup.ShowDialog();
                            break;
                        }
                }
            }
        }

        public RelayCommand ExpandAll
        {
            get
            {
                return _expandAll ?? (_expandAll = new RelayCommand(ExecuteExpandAll));
            }
        }

        /// <summary>
        /// Sets IsExpanded on Root and each descendant. Nothing is rebuilt, and no message is sent.
        /// </summary>
        private void ExecuteExpandAll()
        {
            logger.Debug("ExecuteExpandAll");
            ExpandAllLevels(Root);
        }

        public RelayCommand ShowAll
        {
            get
            {
                return _showAll ?? (_showAll = new RelayCommand(ExecuteShowAll));
            }
        }
        /// <summary>
        /// Makes every node whose ShowVisible allows it visible, then rebuilds the tree and tells
        /// other listeners about the change.
        /// </summary>
        private void ExecuteShowAll()
        {
            logger.Debug("ExecuteShowAll");
            // ShowAllItemsInProgress is static, so it is shared by all ModelExplorerItemViewModel
            // instances. It is true only for the duration of the recursive walk, and it is cleared
            // before UpdateTree rebuilds the nodes.
            ModelExplorerItemViewModel.ShowAllItemsInProgress = true;
            ShowAllLevels(Root);
            ModelExplorerItemViewModel.ShowAllItemsInProgress = false;
            // UpdateTree replaces Root with freshly built view models and keeps the expanded state
            // of the old ones. Per-node visibility in the new tree comes from the IsVisible values
            // GetTree copies from the model sections.
            UpdateTree();
            var uc = new UserRequestTO(UserRequestTypeEnum.VISIBILITY);
            logger.Debug("EVENT SND - UserRequestTO (VISIBILITY) - MODIFY");
            // The VISIBILITY request is sent as a MODIFY event after the rebuild, so recipients of
            // Event<UserRequestTO> react to the finished change and not to each node as it flips.
            WeakReferenceMessenger.Default.Send<ParatiePlus.Event.Event<UserRequestTO>>(new ParatiePlus.Event.Event<UserRequestTO>(EventType.MODIFY, uc));
        }

        public RelayCommand ShowNone
        {
            get
            {
                return _showNone ?? (_showNone = new RelayCommand(ExecuteShowNone));
            }
        }
        /// <summary>
        /// Mirror of ExecuteShowAll. It hides every node whose ShowVisible allows it, rebuilds the
        /// tree, and sends the same VISIBILITY request.
        /// </summary>
        private void ExecuteShowNone()
        {
            logger.Debug("ExecuteShowNone");
            ModelExplorerItemViewModel.ShowAllItemsInProgress = true;
            ShowNoneLevels(Root);
            ModelExplorerItemViewModel.ShowAllItemsInProgress = false;
            UpdateTree();
            var uc = new UserRequestTO(UserRequestTypeEnum.VISIBILITY);
            logger.Debug("EVENT SND - UserRequestTO (VISIBILITY) - MODIFY");
            WeakReferenceMessenger.Default.Send<ParatiePlus.Event.Event<UserRequestTO>>(new ParatiePlus.Event.Event<UserRequestTO>(EventType.MODIFY, uc));
        }

        public RelayCommand FreezeUnfreeze
        {
            get
            {
                return _freezeUnfreeze ?? (_freezeUnfreeze = new RelayCommand(ExecuteFeezeUnfreeze));
            }
        }
        /// <summary>
        /// Toggles a freeze of the explorer. The TreeView's IsEnabled flag is the only record of
        /// the current state, so each call flips it.
        /// </summary>
        private void ExecuteFeezeUnfreeze()
        {
            logger.Debug("ExecuteFeezeUnfreeze");
            if (_view.Tree.IsEnabled)
            {
                _view.Tree.IsEnabled = false;
                // The padlock icon is loaded from a relative pack URI inside the ParatiePlus
                // assembly, and a new BitmapImage is created on every toggle.
                PadlockImageSource = new BitmapImage(new Uri("/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/padlockClosed.png", UriKind.Relative));
                // While frozen, the view model stops listening to events, so model changes do not
                // reach the tree until it is unfrozen.
                EventsUnregistration();
            }
            else
            {
                _view.Tree.IsEnabled = true;
                PadlockImageSource = new BitmapImage(new Uri("/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/padlockOpened.png", UriKind.Relative));
                EventsRegistration();
                // Rebuilding after events are registered again brings in any changes made while
                // the tree was frozen.
                UpdateTree();
            }
        }

        public RelayCommand CompressAll
        {
            get
            {
                return _compressAll ?? (_compressAll = new RelayCommand(ExecuteCompressAll));
            }
        }
        /// <summary>
        /// Clears IsExpanded on Root and all descendants. Like ExpandAll, it neither rebuilds nor
        /// notifies.
        /// </summary>
        private void ExecuteCompressAll()
        {
            logger.Debug("ExecuteCompressAll");
            CompressAllLevels(Root);
        }
        #endregion command
        #region method

        /// <summary>
        ///  Create the tree of the TreeView
        /// </summary>
        private void CreateTree()
        {
            logger.Debug("tree creation started at : " + DateTime.Now.ToLongTimeString());

            // Each call builds a completely new item hierarchy and a new collection holding only
            // Root. Expansion state on the old view models is lost unless the caller restores it,
            // as UpdateTree does.
            ModelExplorerItem fTreeRoot = GetTree(this.Project);
            Root = new ModelExplorerItemViewModel(fTreeRoot);
            ModelExplorerDataSource = new ObservableCollection<ModelExplorerItemViewModel>();
            ModelExplorerDataSource.Add(Root);

            logger.Debug("tree creation ended at : " + DateTime.Now.ToLongTimeString());
        }

        /// <summary>
        /// update the treeview with a new state of itself
        /// </summary>
        private void UpdateTree()
        {
            // Before the TreeView has any items there is nothing to preserve, and the rebuild is
            // skipped entirely. The first tree therefore has to come from CreateTree, not from
            // this method.
            if (_view.Tree.HasItems)
            {
                Dictionary<string, bool> oldState = new Dictionary<string, bool>();
                // The old state must be captured before CreateTree replaces Root and the data
                // source. Afterwards only the new, unexpanded view models are left.
                GetExpandedState(_root, ref oldState);
                CreateTree();
                // Example: if the node with Id 5 was expanded before the rebuild, the new node
                // with Id 5 gets IsExpanded = true. Nodes whose key was not captured keep their
                // default.
                AlignOpenedState(Root, oldState);
            }
        }

        /// <summary>
        /// get what item are been expanded
        /// </summary>
        /// <param name="treeItem"></param>
        /// <param name="openStateDict"></param>
        private void GetExpandedState(ModelExplorerItemViewModel treeItem, ref Dictionary<string, bool> openStateDict)
        {
            // Nodes are matched across rebuilds by the text of their Id. A STAGE_ROOT key is
            // prefixed with its parent's Id, so stage roots with the same Id under different
            // parents get distinct keys; for example, parent 12 and stage root 3 give "123".
            var key = treeItem.Item.Id.ToString();
            if (treeItem.Item.Type == ModelExplorerItemTypeEnum.STAGE_ROOT)
            {
                key = treeItem.Parent.Item.Id.ToString() + key;
            }

            // The walk is depth-first and visits a node before its children, so when two nodes
            // produce the same key, the first one visited decides the stored state and later ones
            // are ignored.
            if (!openStateDict.ContainsKey(key))
            {
                openStateDict.Add(key, treeItem.IsExpanded);
            }

            foreach (var item in treeItem.Children)
            {
                // Null children are skipped here. AlignOpenedState has no such check, so the new
                // tree is expected not to contain null children.
                if (item != null)
                {
                    GetExpandedState(item, ref openStateDict);
                }
            }
        }

        /// <summary>
        /// set the oupen state of the TreeView items
        /// </summary>
        /// <param name="treeItem"></param>
        /// <param name="openStateDict"></param>
        private void AlignOpenedState(ModelExplorerItemViewModel treeItem, Dictionary<string, bool> openStateDict)
        {
            // The key has to be built exactly as in GetExpandedState, including the STAGE_ROOT
            // prefix, or stored states would never match.
            var key = treeItem.Item.Id.ToString();
            if (treeItem.Item.Type == ModelExplorerItemTypeEnum.STAGE_ROOT)
            {
                key = treeItem.Parent.Item.Id.ToString() + key;
            }

            // Nodes that did not exist when the state was captured are left as they were created.
            if (openStateDict.ContainsKey(key))
            {
                treeItem.IsExpanded = openStateDict[key];
            }

            foreach (var item in treeItem.Children)
            {
                AlignOpenedState(item, openStateDict);
            }
        }
        
        /// <summary>
        /// Expands the given node and recurses into every child, so the recursion depth equals the
        /// tree depth.
        /// </summary>
        private void ExpandAllLevels(ModelExplorerItemViewModel treeItem)
        {
            treeItem.IsExpanded = true;
            foreach (var item in treeItem.Children)
            {
                ExpandAllLevels(item);
            }
        }

        /// <summary>
        /// Collapses the given node and every descendant with the same recursion as
        /// ExpandAllLevels.
        /// </summary>
        private void CompressAllLevels(ModelExplorerItemViewModel treeItem)
        {
            treeItem.IsExpanded = false;
            foreach (var item in treeItem.Children)
            {
                CompressAllLevels(item);
            }
        }

        /// <summary>
        /// Only nodes with ShowVisible true have IsVisible changed; the others keep their value.
        /// The walk still descends through those nodes, so a child can be changed under a parent
        /// that is left alone.
        /// </summary>
        private void ShowAllLevels(ModelExplorerItemViewModel treeItem)
        {
            if (treeItem.ShowVisible)
            {
                treeItem.IsVisible = true;
            }

            foreach (var item in treeItem.Children)
            {
                ShowAllLevels(item);
            }
        }

        /// <summary>
        /// Same traversal as ShowAllLevels, setting IsVisible to false on nodes whose ShowVisible
        /// is true.
        /// </summary>
        private void ShowNoneLevels(ModelExplorerItemViewModel treeItem)
        {
            if (treeItem.ShowVisible)
            {
                treeItem.IsVisible = false;
            }

            foreach (var item in treeItem.Children)
            {
                ShowNoneLevels(item);
            }
        }

        /// <summary>
        /// Builds the plain item tree. The project root has two children: the design section root,
        /// with one subtree per project design section, and the global element root, holding soils,
        /// stratigraphies, materials and the section catalog roots. Soils and catalog sections
        /// appear only when some design section references them.
        /// </summary>
        public ParatiePlus.Drawing.Util.ModelExplorerItem GetTree(ParatiePlusModel.Model.ModelObject.Project project)
        {
            ParatiePlus.Drawing.Util.ModelExplorerItem treeRoot = new ParatiePlus.Drawing.Util.ModelExplorerItem();
            treeRoot.Id = ModelExplorerItem.ProjectId;
            treeRoot.Type = ModelExplorerItemTypeEnum.PROJECT;
            treeRoot.Name = project.ProjectInfo.Name;
            // The root item takes its Id from the ModelExplorerItem.ProjectId constant; each fixed
            // root below likewise takes its Id from a ModelExplorerItem constant.
            treeRoot.SourceIcon = _projectElementSourceIcon;

            // DesignSection root
            ParatiePlus.Drawing.Util.ModelExplorerItem designSectionRoot = new ParatiePlus.Drawing.Util.ModelExplorerItem();
            designSectionRoot.Id = ModelExplorerItem.DesignSectionRootId;
            designSectionRoot.Type = ModelExplorerItemTypeEnum.DESIGN_SECTION_ROOT;
            designSectionRoot.Name = ModelExplorerRes.TreeItem_DesignSectionRoot;
            designSectionRoot.SourceIcon = _dsRootElementSourceIcon;
            
            // Design section subtrees are added in the order of project.DesignSectionList.
            for (var i = 0; i < project.DesignSectionList.Count; i++)
            {
                ParatiePlus.Drawing.Util.ModelExplorerItem currDesignSection = GetDesignSectionSubTree(project.DesignSectionList[i]);
                designSectionRoot.Children.Add(currDesignSection);
            }
            treeRoot.Children.Add(designSectionRoot);

            // GlobalElement root
            ParatiePlus.Drawing.Util.ModelExplorerItem globalElementRoot = new ParatiePlus.Drawing.Util.ModelExplorerItem();
            globalElementRoot.Id = ModelExplorerItem.GlobalElementRootId;
            globalElementRoot.Type = ModelExplorerItemTypeEnum.GLOBAL_ELEMENT_ROOT;
            globalElementRoot.Name = ModelExplorerRes.TreeItem_GlobalElementRoot;
            globalElementRoot.SourceIcon = _globalElementRootElementSourceIcon;

            // Soil root
            ParatiePlus.Drawing.Util.ModelExplorerItem soilRoot = new ParatiePlus.Drawing.Util.ModelExplorerItem();
            soilRoot.Id = ModelExplorerItem.SoilRootId;
            soilRoot.Type = ModelExplorerItemTypeEnum.SOIL_ROOT;
            soilRoot.Name = ModelExplorerRes.TreeItem_SoilRoot;
            soilRoot.SourceIcon = _soilRootElementSourceIcon;
            // Soils come from MainModelService, not from the project. A null list leaves the soil
            // root with no children.
            List<Soil> soils = ParatiePlus.Util.ServiceLocator.MainModelService.GetSoils();
            if (soils != null)
            {
                for (var i = 0; i < soils.Count; i++)
                {
                    var curr = new ParatiePlus.Drawing.Util.ModelExplorerItem();
                    curr.Id = soils[i].Id;
                    curr.Type = ModelExplorerItemTypeEnum.SOIL;
                    curr.Name = soils[i].Name;
                    curr.SourceIcon = _soilElementSourceIcon;
                    // A soil is listed only if a layer in some design section's stratigraphy
                    // refers to it by Id. The search stops at the first match, and unmatched soils
                    // are omitted, so every soil node that is added has IsNotUsed = false.
                    bool found = false;
                    for (var j = 0; j < project.DesignSectionList.Count; j++)
                    {
                        for (var c = 0; c < project.DesignSectionList[j].Stratigraphy.SoilLayers.Count; c++)
                        {
                            // Each layer's Soil is dereferenced without a null check, so every
                            // soil layer is expected to carry a soil.
                            if (project.DesignSectionList[j].Stratigraphy.SoilLayers[c].Soil.Id == soils[i].Id)
                            {
                                found = true;
                                break;
                            }
                        }
                        if (found) break;
                    }
                    if (found)
                    {
                        curr.IsNotUsed = false;
                        soilRoot.Children.Add(curr);
                    }
                }
            }
            globalElementRoot.Children.Add(soilRoot);

            // Stratigraphy root
            ParatiePlus.Drawing.Util.ModelExplorerItem stratigraphyRoot = new ParatiePlus.Drawing.Util.ModelExplorerItem();
            stratigraphyRoot.Id = ModelExplorerItem.StratigraphyRootId;
            stratigraphyRoot.Type = ModelExplorerItemTypeEnum.STRATIGRAPHY_ROOT;
            stratigraphyRoot.Name = ModelExplorerRes.TreeItem_StratigraphyRoot;
            stratigraphyRoot.SourceIcon = _stratigraphyRootElementSourceIcon;
            // Unlike soils, every stratigraphy returned by the service is added, with no usage
            // filter.
            List<Stratigraphy> stratigraphies = ParatiePlus.Util.ServiceLocator.MainModelService.GetStratigraphies();
            if (stratigraphies != null)
            {
                for (var i = 0; i < stratigraphies.Count; i++)
                {
                    ParatiePlus.Drawing.Util.ModelExplorerItem curr = GetStratigraphySubTree(stratigraphies[i]);
                    stratigraphyRoot.Children.Add(curr);
                }
            }
            globalElementRoot.Children.Add(stratigraphyRoot);

            // material root
            ParatiePlus.Drawing.Util.ModelExplorerItem materialRoot = GetMaterialSubTree();
            globalElementRoot.Children.Add(materialRoot);

            // Section root
            ParatiePlus.Drawing.Util.ModelExplorerItem sectionRoot = new ParatiePlus.Drawing.Util.ModelExplorerItem();
            sectionRoot.Id = ModelExplorerItem.SectionRootId;
            sectionRoot.Type = ModelExplorerItemTypeEnum.SECTION_ROOT;
            sectionRoot.Name = ModelExplorerRes.TreeItem_SectionRoot;
            sectionRoot.SourceIcon = _sectionRootElementSourceIcon;

            // General
            ParatiePlus.Drawing.Util.ModelExplorerItem generalSectionRoot = new ParatiePlus.Drawing.Util.ModelExplorerItem();
            generalSectionRoot.Id = ModelExplorerItem.GeneralSectionRootId;
            generalSectionRoot.Type = ModelExplorerItemTypeEnum.GENERAL_SECTION_ROOT;
            generalSectionRoot.Name = ModelExplorerRes.TreeItem_GeneralSectionRoot;
            generalSectionRoot.SourceIcon = _generalSectionRootElementSourceIcon;

            // CombinedWall
            ParatiePlus.Drawing.Util.ModelExplorerItem combinedSectionRoot = new ParatiePlus.Drawing.Util.ModelExplorerItem();
            combinedSectionRoot.Id = ModelExplorerItem.CombinedSectionRootId;
            combinedSectionRoot.Type = ModelExplorerItemTypeEnum.COMBINED_SECTION_ROOT;
            combinedSectionRoot.Name = ModelExplorerRes.TreeItem_GeneralSectionRoot;
            combinedSectionRoot.SourceIcon = _combinedSectionRootElementSourceIcon;

            // Tieback
            ParatiePlus.Drawing.Util.ModelExplorerItem tiebackSectionRoot = new ParatiePlus.Drawing.Util.ModelExplorerItem();
            tiebackSectionRoot.Id = ModelExplorerItem.TiebackSectionRootId;
            tiebackSectionRoot.Type = ModelExplorerItemTypeEnum.TIEBACK_SECTION_ROOT;
            tiebackSectionRoot.Name = ModelExplorerRes.TreeItem_TiebackSectionRoot;
            tiebackSectionRoot.SourceIcon = _tiebackSectionRootElementSourceIcon;


            // General sections are kept only when a structural element of some design section
            // resolves to them.
            List<GeneralSection> generalSections = ParatiePlus.Util.ServiceLocator.MainModelService.GetGeneralSections();
            if (generalSections != null)
            {
                for (var i = 0; i < generalSections.Count; i++)
                {
                    var curr = new ParatiePlus.Drawing.Util.ModelExplorerItem();
                    curr.Id = generalSections[i].Id;
                    // Typed SECTION, like tieback entries. The property commands tell the two
                    // apart by the parent root's type.
                    curr.Type = ModelExplorerItemTypeEnum.SECTION;
                    curr.Name = generalSections[i].Name;
                    curr.SourceIcon = _generalSectionElementSourceIcon;
                    // Visibility flags are copied from the model section, so each rebuild reflects
                    // the section's current IsVisible and ShowVisible.
                    curr.IsVisible = generalSections[i].IsVisible;
                    curr.ShowVisible = generalSections[i].ShowVisible;
                    bool found = false;
                    // Here the design sections come from MainModelService.GetDesignSections(),
                    // which is called again on every loop test and every iteration, not from
                    // project.DesignSectionList as in the soil check.
                    for (var d = 0; d < ParatiePlus.Util.ServiceLocator.MainModelService.GetDesignSections().Count; d++)
                    {
                        var dSection = ParatiePlus.Util.ServiceLocator.MainModelService.GetDesignSections()[d];
                        for (var c = 0; c < dSection.StructuralElementList.Count; c++)
                        {
                            // An element counts as a use when the general section resolved for it
                            // has the same Id. For example, with 3 general sections, 2 design
                            // sections and 4 elements each, up to 3 × 2 × 4 = 24 lookups run.
                            var ge = ParatiePlus.Util.ServiceLocator.MainModelService.GetGeneralSectionByStructuralElement(dSection.StructuralElementList[c]);
                            if (ge != null && ge.Id == generalSections[i].Id)
                            {
                                found = true;
                                break;
                            }
                        }
                        if (found) break;
                    }
                    if (found)
                    {
                        curr.IsNotUsed = false;
                        generalSectionRoot.Children.Add(curr);
                    }
                }
            }

            // Combined wall sections are filtered the same way, using the combined-section lookup
            // for each structural element.
            List<CombinedWallSection> combinedSections = ParatiePlus.Util.ServiceLocator.MainModelService.GetCombinedWallSections();
            if (combinedSections != null)
            {
                for (var i = 0; i < combinedSections.Count; i++)
                {
                    var curr = new ParatiePlus.Drawing.Util.ModelExplorerItem();
                    curr.Id = combinedSections[i].Id;
                    curr.Type = ModelExplorerItemTypeEnum.COMBINED_SECTION;
                    curr.Name = combinedSections[i].Name;
                    curr.SourceIcon = _combinedSectionElementSourceIcon;
                    curr.IsVisible = combinedSections[i].IsVisible;
                    curr.ShowVisible = combinedSections[i].ShowVisible;
                    bool found = false;
                    for (var d = 0; d < ParatiePlus.Util.ServiceLocator.MainModelService.GetDesignSections().Count; d++)
                    {
                        var dSection = ParatiePlus.Util.ServiceLocator.MainModelService.GetDesignSections()[d];
                        for (var c = 0; c < dSection.StructuralElementList.Count; c++)
                        {
                            // The result is checked for null because the lookup can return null
                            // for an element.
                            var ge = ParatiePlus.Util.ServiceLocator.MainModelService.GetCombinedWallSectionByStructuralElement(dSection.StructuralElementList[c]);
                            if (ge != null && ge.Id == combinedSections[i].Id)
                            {
                                found = true;
                                break;
                            }
                        }
                        if (found) break;
                    }
                    if (found)
                    {
                        curr.IsNotUsed = false;
                        combinedSectionRoot.Children.Add(curr);
                    }
                }
            }

            // Tieback sections come from project.TieBackSectionList rather than from a service,
            // and a null list adds none.
            if(project.TieBackSectionList != null)
            {
                for (var i = 0; i < project.TieBackSectionList.Count; i++)
                {
                    var curr = new ParatiePlus.Drawing.Util.ModelExplorerItem();
                    curr.Id = project.TieBackSectionList[i].Id;
                    curr.Type = ModelExplorerItemTypeEnum.SECTION;
                    curr.Name = project.TieBackSectionList[i].Name;
                    curr.SourceIcon = _tiebackSectionElementSourceIcon;
                    curr.IsVisible = project.TieBackSectionList[i].IsVisible;
                    curr.ShowVisible = project.TieBackSectionList[i].ShowVisible;
                    bool found = false;
                    for (var d = 0; d < ParatiePlus.Util.ServiceLocator.MainModelService.GetDesignSections().Count; d++)
                    {
                        var dSection = ParatiePlus.Util.ServiceLocator.MainModelService.GetDesignSections()[d];
                        for (var c = 0; c < dSection.StructuralElementList.Count; c++)
                        {
                            // A use here is a structural element that is a TieBack whose Section
                            // has the same Id; no service lookup is involved.
                            if (dSection.StructuralElementList[c] is TieBack && (dSection.StructuralElementList[c] as TieBack).Section.Id == project.TieBackSectionList[i].Id)
                            {
                                found = true;
                                break;
                            }
                        }
                        if (found) break;
                    }
                    if (found)
                    {
                        curr.IsNotUsed = false;
                        tiebackSectionRoot.Children.Add(curr);
                    }
                }
            }

            // Each catalog root left empty by the filters is flagged IsNotUsed but still added.
            // The section root itself is never flagged.
            if (generalSectionRoot.Children.Count == 0) generalSectionRoot.IsNotUsed = true;
            if (combinedSectionRoot.Children.Count == 0) combinedSectionRoot.IsNotUsed = true;
            if (tiebackSectionRoot.Children.Count == 0) tiebackSectionRoot.IsNotUsed = true;

            // The child order is fixed: general, combined, then tieback.
            sectionRoot.Children.Add(generalSectionRoot);
            sectionRoot.Children.Add(combinedSectionRoot);
            sectionRoot.Children.Add(tiebackSectionRoot);
            globalElementRoot.Children.Add(sectionRoot);

            // The global element root is the last child of the project root, after the design
            // section root.
            treeRoot.Children.Add(globalElementRoot);

            return treeRoot;
        }
        #endregion method
    }
}
