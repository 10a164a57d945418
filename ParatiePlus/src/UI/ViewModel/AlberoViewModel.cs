/*
 * Backs a dialog that shows project objects in a two-level tree, grouped by kind, with one active
 * flag per construction stage, and submits the flags the user changed. GenerateItems must run
 * after View is set: it builds the tree, hands it to the view's tree list and stores a flattened
 * snapshot in originalTree. Each object's flags come from GetActiveValueByStage, which routes the
 * object to its kind's service. OK flattens the edited tree the same way, compares it with the
 * snapshot by position and registers one ModifyStageDependentDataAction holding only the changed
 * flags. Cancel closes without comparing.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Service.Core;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// Owns the tree root and the snapshot, and drives the view directly through View as well as
    /// through bindings.
    /// </summary>
    public class AlberoViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AlberoViewModel));
        /// <summary>
        /// Relative pack URIs for the icons. popolateNode uses the same URI for a group node and
        /// for each item under it.
        /// </summary>
        private const string _tiebackIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StructuralElementTiebackIcon.png";
        private const string _wallElementIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StructuralElementWallElementIcon.png";
        private const string _strutIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StructuralElementStrutIcon.png";
        private const string _rakerIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StructuralElementRakerIcon.png";
        private const string _slabIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StructuralElementSlabIcon.png";
        private const string _fixedSupportIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/FixedSupportRootIcon.png";
        private const string _springIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/SpringRootIcon.png";
        private const string _annularRingIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/AnnularRingRootIcon.png";
        private const string _combinedWallElementIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/CombinedWallElementRootIcon.png";
        private const string _wallLineLoadIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/WallLineLoadRootIcon.png";
        private const string _surchargeIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/SurchargeRootIcon.png";
        private const string _loadWallSurchargeIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/LoadWallSurchargeIcon.png";
        private const string _cslipIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/CslipElementRootIcon.png";
        private const string _surfaceSurchargeIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/SurfaceSurchargeRootIcon.png";

        /// <summary>
        /// Flattened flags taken right after the tree is built. ExecuteOkCommand compares it entry
        /// by entry with a fresh flattening, so both lists must come from CloneTree over the same
        /// layout.
        /// </summary>
        private List<StageActiveFlag> originalTree;


        public AlberoViewModel()
        {
            
        }

        private RelayCommand _cancelCommand;

        public RelayCommand CancelCommand
        {
            get
            {
                // Created on first access and cached, so every binding gets the same command
                // instance.
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        private void ExecuteCancelCommand()
        {
            // Discards edits: nothing is compared or registered.
            this.Close();
        }

        private RelayCommand _okCommand;

        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }


        private void ExecuteOkCommand()
        {
            logger.Debug($"ExecuteOkCommand");
            StageActiveFlag stageActiveFlag;
            // Rebuilds the flattened list from the tree the view holds now, which carries the
            // user's checkbox edits, pairing flags with the current design section's stages.
            List<StageActiveFlag> newTree = CloneTree((Albero)this.View.treeListView.RootItem, ServiceLocator.MainModelService.GetCurrentDesignSection().StageList);
            List<StageActiveFlag> diff = new List<StageActiveFlag>();
            // Entries are paired by position. Entry 4 in both lists is the same object and stage
            // as long as the tree layout is unchanged.
            for (int i = 0; i < originalTree.Count; i++)
            {
                StageActiveFlag x = originalTree[i];
                StageActiveFlag y = newTree[i];
                // If any pair names a different object or a different stage instance, the method
                // returns at once: nothing is registered and the dialog stays open.
                if (x.Object != y.Object || !ReferenceEquals(x.Stage, y.Stage))
                {
                    return;
                }
                // Only flags that flipped are copied into fresh StageActiveFlag objects, so the
                // action receives the changes rather than the whole tree.
                if (x.Active != y.Active)
                {
                    stageActiveFlag = new StageActiveFlag();
                    stageActiveFlag.Object = y.Object;
                    stageActiveFlag.Stage = y.Stage;
                    stageActiveFlag.Active = y.Active;
                    diff.Add(stageActiveFlag);
                }
            }
            if (diff.Count > 0)
            {
                // One action carries all changes. When nothing changed, nothing is registered and
                // the dialog just closes.
                CommandManager.RegisterActionRequest(new ModifyStageDependentDataAction(diff));
            }
            this.Close();
        }

        public void Close()
        {
            // View is cleared after closing, so the commands and GenerateItems need a new View
            // before they run again.
            View.Close();
            View = null;
        }

        /// <summary>
        /// The <see cref="RootModel" /> property's name.
        /// </summary>
        public const string RootModelPropertyName = "RootModel";

        /// <summary>
        /// Replaced wholesale by GenerateItems each time the tree is built.
        /// </summary>
        private Albero rootModel = new Albero();

        /// <summary>
        /// Sets and gets the RootModel property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public Albero RootModel
        {
            get
            {
                return rootModel;
            }

            set
            {
                Set(RootModelPropertyName, ref rootModel, value);
            }
        }

        public AlberoView View { get; set; }

        /// <summary>
        /// Tests the object's runtime type against each supported kind in turn and asks that kind's
        /// service for the stage's flag; the first match wins. Because item is dynamic, the service
        /// overload is chosen at runtime. Any other type yields null.
        /// </summary>
        public object GetActiveValueByStage(Stage stage, dynamic item)
        {
            if (item is TieBack)
            {
                return ServiceLocator.TieBackService.GetActiveValueOfTiebackByStage(stage, item);
            }

            if (item is WallElement)
            {
                return ServiceLocator.WallElementService.GetActiveValueOfWallElementByStage(stage, item);
            }

            if (item is Strut)
            {
                return ServiceLocator.StrutService.GetActiveValueOfStrutByStage(stage, item);
            }

            if (item is Raker)
            {
                return ServiceLocator.RakerService.GetActiveValueOfRakerByStage(stage, item);
            }

            if (item is Slab)
            {
                return ServiceLocator.SlabService.GetActiveValueOfSlabByStage(stage, item);
            }

            if (item is FixedSupport)
            {
                return ServiceLocator.FixedSupportService.GetActiveValueOfFixedSupportByStage(stage, item);
            }

            if (item is Spring)
            {
                return ServiceLocator.SpringService.GetActiveValueOfSpringByStage(stage, item);
            }

            if (item is AnnularRing)
            {
                return ServiceLocator.AnnularRingService.GetActiveValueOfAnnularRingByStage(stage, item);
            }

            if (item is CombinedWallElement)
            {
                return ServiceLocator.CombinedWallElementService.GetActiveValueOfCombinedWallElementsByStage(stage, item);
            }

            if (item is SlipRestraint)
            {
                return ServiceLocator.SlipRestraintService.GetActiveValueOfSlipRestraintByStage(stage, item);
            }

            if (item is SurfaceSurcharge)
            {
                return ServiceLocator.SurfaceSurchargeService.GetActiveValueOfSurfaceSurchargesByStage(stage, item);
            }

            if (item is WallSurcharge)
            {
                return ServiceLocator.WallSurchargeService.GetActiveValueOfWallSurchargeByStage(stage, item);
            }

            if (item is WallLineLoad)
            {
                return ServiceLocator.WallLineLoadService.GetActiveValueOfWallLineLoadByStage(stage, item);
            }
            
            return null;
        }

        /// <summary>
        /// Adds one group node for a category. Each element of obj becomes a child node holding one
        /// flag per stage of the current stage's parent section, in StageList order. With three
        /// stages, an object gets a three-entry list such as true, false, true.
        /// </summary>
        private void popolateNode(dynamic obj, string namelocalization, string uriImageString)
        {
            // Read once per category. A current stage with a parent is needed whenever obj has
            // items, since the loop reads its StageList.
            var o = ServiceLocator.ApplicationService.CurrentStage?.Parent;
            ElementiAlbero _albero = new ElementiAlbero() { Name = namelocalization, IsExpanded = false, ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(uriImageString, UriKind.Relative)) };
            foreach (var t in obj)
            {
                List<bool?> a = new List<bool?>();
                foreach (Stage st in o.StageList)
                {
                    // The dynamic call result is stored as a nullable flag. A null here is what
                    // CloneTree later reads.
                    a.Add(GetActiveValueByStage(st, t));
                }

                _albero.Children.Add(new NodeModel() { ModelObject = t, Stage = a, ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(uriImageString, UriKind.Relative)) });

            }
            // Empty categories are left out, so the number and order of groups depend on which
            // kinds the project contains.
            if (_albero.Children.Count > 0)
            {
                rootModel.Children.Add(_albero);
            }
        }

        public void GenerateItems()
        {
            // Assigns the field, not the RootModel property, so no PropertyChanged is raised. The
            // view gets the tree through RootItem below.
            rootModel = new Albero() { Name = ParatiePlusLocalization.Albero.ObjectTree, IsExpanded = true };
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            DesignSection parent = ServiceLocator.ApplicationService.CurrentStage?.Parent;

            this.popolateNode(ServiceLocator.WallElementService.GetAllWallElementsInProject(), ParatiePlusLocalization.Albero.WallElements, _wallElementIcon);
            this.popolateNode(ServiceLocator.TieBackService.GetAllTieBacksInProject(), ParatiePlusLocalization.Albero.Tiebacks, _tiebackIcon);
            this.popolateNode(ServiceLocator.StrutService.GetAllStrutsInProject(), ParatiePlusLocalization.Albero.Struts, _strutIcon);
            this.popolateNode(ServiceLocator.RakerService.GetAllRakersInProject(), ParatiePlusLocalization.Albero.Rakers, _rakerIcon);
            this.popolateNode(ServiceLocator.SlabService.GetAllSlabsInProject(), ParatiePlusLocalization.Albero.Slabs, _slabIcon);
            this.popolateNode(ServiceLocator.FixedSupportService.GetAllFixedSupportsInProject(), ParatiePlusLocalization.Albero.FixedSupports, _fixedSupportIcon);
            this.popolateNode(ServiceLocator.SpringService.GetAllSpringsInProject(), ParatiePlusLocalization.Albero.Springs, _springIcon);
            this.popolateNode(ServiceLocator.AnnularRingService.GetAllAnnularRingsInProject(), ParatiePlusLocalization.Albero.AnnularRings, _annularRingIcon);
            this.popolateNode(ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsInProject(), ParatiePlusLocalization.Albero.CombinedWallElements, _combinedWallElementIcon);
            this.popolateNode(ServiceLocator.SlipRestraintService.GetAllSlipRestraintsInProject(), ParatiePlusLocalization.Albero.SlipRestraint, _cslipIcon);
            // Surface surcharges come from the current design section's list. Every other category
            // is fetched project-wide from its service.
            this.popolateNode(designSection.SurfaceSurchargeList, ParatiePlusLocalization.Albero.SurfaceSurcharges, _surfaceSurchargeIcon);
            this.popolateNode(ServiceLocator.WallSurchargeService.GetAllWallSurchargesInProject(), ParatiePlusLocalization.Albero.WallSurcharges, _loadWallSurchargeIcon);
            this.popolateNode(ServiceLocator.WallLineLoadService.GetAllWallLineLoadsInProject(), ParatiePlusLocalization.Albero.WallLineLoads, _wallLineLoadIcon);

            // The snapshot is taken after the tree reaches the view and before any edit, so it
            // holds the flags as loaded.
            this.View.treeListView.RootItem = rootModel;
            this.originalTree = this.CloneTree(rootModel, parent.StageList);
            // Keeps the first column fixed while the stage columns scroll.
            this.View.treeListView.FrozenColumnCount = 1;
        }

        /// <summary>
        /// Flattens the tree into one entry per object per stage, walking group, then object, then
        /// stage index. Each flag is paired with the stage at the same index in stageList. Two
        /// objects over three stages give six entries, the first object's three stages before the
        /// second's. A null root gives an empty list, and stageList must have at least as many
        /// stages as each node has flags.
        /// </summary>
        private List<StageActiveFlag> CloneTree(Albero albero, List<Stage> stageList)
        {
            List<StageActiveFlag> result = new List<StageActiveFlag>();
            if (!ReferenceEquals(albero, null))
            {
                StageActiveFlag stageActiveFlag;
                foreach (TreeNodeModel child1 in albero.Children)
                {
                    foreach (TreeNodeModel child2 in child1.Children)
                    {
                        for (int i = 0; i < child2.Stage.Count; i++)
                        {
                            stageActiveFlag = new StageActiveFlag();
                            stageActiveFlag.Object = child2.ModelObject;
                            stageActiveFlag.Stage = stageList[i];
                            // Value throws for a null flag, so every cell must hold true or false
                            // at this point. A type that GetActiveValueByStage does not handle would have left null
                            // here.
                            stageActiveFlag.Active = child2.Stage[i].Value;
                            result.Add(stageActiveFlag);
                        }
                    }
                }
            }
            return result;
        }
    }
}
