/*
 * Backs the tree-shaped model explorer. It exposes the tree's item collection, its root item,
 * localized strings and a padlock image for binding, and keeps a resource path for the icon of
 * each kind of tree node. SetView stores the explorer view and hooks right-button-up on it.
 * Right-click and double-click handlers hit-test the tree and act only when a TextBlock is hit,
 * then work on the tree's selected item. Right-click opens a context menu for that item, and
 * double-click acts only on project and design section nodes. The command fields at the end back
 * the explorer's context menu actions and tree-wide actions.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using log4net;
using CommunityToolkit.Mvvm.Input;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.Util;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;

using ParatiePlusModel.Model.ModelObject;
using static ParatiePlus.App;
using static ParatiePlusModel.Show;

namespace ParatiePlus.UI.ViewModel
{
    public partial class ModelExplorerViewModel : MvvmlightCompatViewModel
    {
        #region Constante

        private const string _projectElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/ProjectIcon.png";
        private const string _dsRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/DSRootIcon.png";
        private const string _globalElementRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/GlobalElementRootIcon.png";
        /// <summary>
        /// The dims root and dims element constants point at the same DimsIcon.png file. They are
        /// separate constants, so changing one changes only that node kind's icon.
        /// </summary>
        private const string _dimsRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/DimsIcon.png";
        private const string _dimsElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/DimsIcon.png";
        private const string _leaderElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/LeaderIcon.png";
        private const string _soilRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/SoilRootIcon.png";
        private const string _stratigraphyRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StratigraphyRootIcon.png";
        private const string _sectionRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/SectionRootIcon.png";
        private const string _generalSectionRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/GeneralSectionRootIcon.png";
        private const string _combinedSectionRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/CombinedSectionRootIcon.png";
        private const string _tiebackSectionRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/TiebackSectionRootIcon.png";
        private const string _stageRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StageRootIcon.png";
        private const string _stageElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StageIcon.png";
        private const string _designSectionElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/DesignSectionIcon.png";
        private const string _wallRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/WallRootIcon.png";
        private const string _structuralElementRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StructuralElementRootIcon.png";
        private const string _loadsAndSupportsRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/LoadsAndSupportsRootIcon.png";
        private const string _wallElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/WallIcon.png";
        private const string _seismRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/SeismRootIcon.png";
        private const string _topLineRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/TopLineRootIcon.png";
        private const string _topLinePartElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/TopLinePartIcon.png";
        private const string _waterRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/WaterRootIcon.png";
        /// <summary>
        /// The seepage and slope stability roots use image files whose names do not follow the
        /// RootIcon pattern of the other roots. Search by constant name, not by file-name pattern,
        /// when tracing these icons.
        /// </summary>
        private const string _seepageRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/filtrationProperties.png";
        private const string _slopeStabilityRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/vspProperties.png";
        private const string _designAssumptionRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/DesignAssumptionRootIcon.png";
        private const string _designAssumptionElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/DesignAssumptionIcon.png";
        private const string _wallElementRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/WallElementRootIcon.png";
        private const string _combinedWallElementRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/CombinedWallElementRootIcon.png";
        /// <summary>
        /// The cslip root constant and the cslip structural element constant point at the same
        /// CslipElementRootIcon.png image.
        /// </summary>
        private const string _cslipElementRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/CslipElementRootIcon.png";
        private const string _structuralElementcslipSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/CslipElementRootIcon.png";
        private const string _tiebackRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/TiebackRootIcon.png";
        private const string _strutRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StrutRootIcon.png";
        private const string _geogridRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/GeogridRootIcon.png";
        private const string _geopileRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/GeopileIcon.png";
        private const string _slabRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/SlabRootIcon.png";
        private const string _rakerRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/RakerRootIcon.png";
        private const string _structuralElementWallElementElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StructuralElementWallElementIcon.png";
        private const string _structuralElementCombinedWallElementElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StructuralElementCombinedWallElementIcon.png";
        private const string _structuralElementRakerElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StructuralElementRakerIcon.png";
        private const string _structuralElementStrutElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StructuralElementStrutIcon.png";
        private const string _structuralElementGeogridElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StructuralElementGeogridIcon.png";
        private const string _structuralElementGeopileElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/GeoElementGeopileIcon.png";
        private const string _structuralElementSlabElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StructuralElementSlabIcon.png";
        private const string _structuralElementTiebackElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StructuralElementTiebackIcon.png";
        private const string _fixedSupportRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/FixedSupportRootIcon.png";
        private const string _springRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/SpringRootIcon.png";
        /// <summary>
        /// The annular ring root and the annular ring structural element constant both use
        /// AnnularRingRootIcon.png.
        /// </summary>
        private const string _annularRingRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/AnnularRingRootIcon.png";
        private const string _structuralElementAnnularRingSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/AnnularRingRootIcon.png";
        private const string _surfaceSurchargeRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/SurfaceSurchargeRootIcon.png";
        private const string _surchargeRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/SurchargeRootIcon.png";
        private const string _wallSurchargeRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/WallSurchargeRootIcon.png";
        private const string _wallLineLoadRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/WallLineLoadRootIcon.png";
        private const string _supportSpringElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/SupportSpringIcon.png";
        private const string _supportFixedElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/SupportFixedIcon.png";
        private const string _loadSurfaceSurchargeElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/LoadSurfaceSurchargeIcon.png";
        private const string _loadSurchargeElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/LoadSurchargesIcon.png";
        private const string _loadWallSurchargeElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/LoadWallSurchargeIcon.png";
        private const string _loadWallLineLoadElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/LoadWallLineLoadIcon.png";
        private const string _soilElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/SoilIcon.png";
        private const string _soilLayerElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/SoilLayerIcon.png";
        private const string _stageDependentDataRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StageDependentDataRootIcon.png";
        private const string _stageDependentDataElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StageDependentDataIcon.png";
        private const string _stratigraphyElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/StratigraphyIcon.png";
        private const string _materialRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/MaterialRootIcon.png";
        private const string _steelMaterialRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/SteelMaterialRootIcon.png";
        private const string _concreteMaterialRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/ConcreteMaterialRootIcon.png";
        private const string _steelRebarMaterialRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/SteelRebarMaterialRootIcon.png";
        private const string _userMaterialRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/UserMaterialRootIcon.png";
        private const string _woodMaterialRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/WoodMaterialRootIcon.png";
        private const string _materialSteelMaterialElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/MaterialSteelMaterialIcon.png";
        private const string _materialConcreteMaterialElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/MaterialConcreteMaterialIcon.png";
        private const string _materialSteelRebarMaterialElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/MaterialSteelRebarMaterialIcon.png";
        private const string _materialUserMaterialElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/MaterialUserMaterialIcon.png";
        private const string _materialWoodMaterialElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/MaterialWoodMaterialIcon.png";
        private const string _generalSectionElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/GeneralSectionIcon.png";
        private const string _combinedSectionElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/CombinedSectionIcon.png";
        private const string _tiebackSectionElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/TiebackSectionIcon.png";
        private const string _longitudinalReinforcementElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/LongitudinalReinforcementIcon.png";
        /// <summary>
        /// These well point file names begin in lower case, unlike most other icon files here. The
        /// constant must match the resource name as written.
        /// </summary>
        private const string _wellPointRootElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/wellPointRootIcon.png";
        private const string _wellPointElementSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/wellPointIcon.png";
        /// <summary>
        /// The settings root uses a wrench image rather than a dedicated root icon file.
        /// </summary>
        private const string _settingRootSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/Wrench.png";
        private const string _analysisPropertiesSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/AnalysisPropIcon.png";
        private const string _designPropertiesSourceIcon = "/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/DesignPropertyIcon.png";

        #endregion

        #region Attribute

        /// <summary>
        /// The view is null until SetView runs. Both mouse handlers read _view and its Tree without
        /// a null check, so they rely on SetView having been called first.
        /// </summary>
        private ModelExplorerView _view;
        /// <summary>
        /// Backing field for ModelExplorerDataSource. It is replaced only through that property's
        /// setter, so bindings are told about a new collection.
        /// </summary>
        private ObservableCollection<ModelExplorerItemViewModel> _modelExplorerDataSource;
        /// <summary>
        /// Holds the explorer's root item and starts as null. It is written through the Root
        /// setter, which raises no change notification.
        /// </summary>
        private ModelExplorerItemViewModel _root = null;
        /// <summary>
        /// One static logger is shared by all instances. It is named after the class through
        /// LogUtils.GetCurrentClassName.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(LogUtils.GetCurrentClassName());
        /// <summary>
        /// Private auto-property without change notification, so nothing bound to the view model
        /// sees it change.
        /// </summary>
        private Project Project { get; set; }
        #endregion

        #region Property

        /// <summary>
        /// To bind the data source
        /// </summary>
        private string ModelExplorerDataSourcePropertyName = "ModelExplorerDataSource";
        /// <summary>
        ///  To bind the tree source
        /// </summary>
        public ObservableCollection<ModelExplorerItemViewModel> ModelExplorerDataSource
        {
            // The setter passes ModelExplorerDataSourcePropertyName to Set. That string must stay
            // equal to the property's real name, or bound views will not refresh when the
            // collection is swapped.
            get { return _modelExplorerDataSource; }
            set { Set(ModelExplorerDataSourcePropertyName, ref _modelExplorerDataSource, value); }
        }

        /// <summary>
        /// The ve plus data structure accordingly the data source
        /// </summary>
        public ModelExplorerItemViewModel Root
        {
            // Root is a plain field wrapper. Assigning a new root item does not notify bindings,
            // unlike ModelExplorerDataSource, so views bound to Root keep showing the old one
            // until rebound.
            get { return _root; }
            set { _root = value; }
        }

        /// <summary>
        /// To bind the localized resource
        /// </summary>
        const string LocalizedResourcePropertyName = "LocalizedResource";
        /// <summary>
        /// Each view model creates its own ModelExplorerRes instance when it is built. Replacing it
        /// through the setter below notifies bindings under the name LocalizedResource.
        /// </summary>
        private ParatiePlusLocalization.ModelExplorerRes _localizedResource = new ParatiePlusLocalization.ModelExplorerRes();
        public ParatiePlusLocalization.ModelExplorerRes LocalizedResource
        {
            get { return _localizedResource; }
            // The property name string passed to Set must match the property for XAML bindings to
            // refresh.
            set { Set(LocalizedResourcePropertyName, ref _localizedResource, value); }
        }

        /// <summary>
        /// To bind the padlock image source
        /// </summary>
        const string PadlockImageSourcePropertyName = "PadlockImageSource";
        /// <summary>
        /// The padlock starts with the opened-padlock image. The BitmapImage is created with a
        /// relative URI when the view model is constructed, so a missing image resource surfaces at
        /// that point.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage _padlockImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("/ParatiePlus;component/UI/Skin/Icon/ModelExplorerItemsIcon/padlockOpened.png", UriKind.Relative));
        public System.Windows.Media.Imaging.BitmapImage PadlockImageSource
        {
            get { return _padlockImageSource; }
            // Changing the padlock image must go through this setter so the view is notified.
            // Writing the field directly would leave the view showing the old image.
            set { Set(PadlockImageSourcePropertyName, ref _padlockImageSource, value); }
        }

        /// <summary>
        /// Check if should be visualized things
        /// </summary>
        public bool ShowVisible
        {
            // Reads the shared ParatiePlusModel.Show.ShowVisible value on every get. This getter
            // raises no notification, so a binding only sees a change if something else signals
            // it.
            get { return ParatiePlusModel.Show.ShowVisible.Value; }
        }

        /// <summary>
        /// Check if should use features which are not full ready for paratie plus
        /// </summary>
        private static bool justVSP { get { return ServiceLocator.ApplicationService.JustVSP; } }

        #endregion

        #region Constructor

        /// <summary>
        /// The constructor only runs EventsRegistration. The view is not available yet, so
        /// view-specific hooks wait for SetView.
        /// </summary>
        public ModelExplorerViewModel()
        {
            EventsRegistration();
        }

        #endregion

        #region Public

        /// <summary>
        /// Stores the view and subscribes the right-click handler to it. Each call adds one more
        /// subscription to the given view, so calling it twice for the same view makes every
        /// right-click build and open the menu twice.
        /// </summary>
        public void SetView(ModelExplorerView view)
        {
            _view = view;
            // The handler is attached to the whole view, not the tree, so right-button-up anywhere
            // in the explorer reaches MouseRightButtonUp. The TextBlock test inside the handler
            // filters out clicks that miss a node's text.
            _view.MouseRightButtonUp += new MouseButtonEventHandler(MouseRightButtonUp);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// To open the contextual menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only single clicks are handled. Any other ClickCount leaves the current ContextMenu
            // untouched.
            if (e.ClickCount == 1)
            {
                // The click position is taken relative to _view. It is then passed to the tree's
                // hit test to find what lies under the pointer.
                Point p = e.GetPosition(_view);
                logger.Debug("mouse right clicked in " + p);

                ModelExplorerItemViewModel item = null;
                // Only a hit on a TextBlock, which is the node text, counts as a click on a node.
                // Clicks on empty tree space or other visuals leave item null and clear the menu
                // below.
                var element = _view.Tree.InputHitTest(p);
                if (element is TextBlock)
                {
                    // The item comes from the tree's SelectedItem, not from the hit TextBlock. The
                    // menu is therefore built for whichever node is currently selected.
                    item = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
                }

                if (item != null)
                {
                    // CreateContextMenuForSelection may return null for a node kind that has no
                    // menu. That case is handled by clearing the view's menu rather than opening
                    // an empty one.
                    ContextMenu contextMenu = CreateContextMenuForSelection(item);
                    if (contextMenu != null)
                    {
                        // The menu is assigned to the view and then opened in code with IsOpen =
                        // true. Assigning alone would not show it for this click.
                        _view.ContextMenu = contextMenu;
                        _view.ContextMenu.IsOpen = true;
                    }
                    else
                    {
                        // Clearing the ContextMenu stops a menu built for an earlier node from
                        // opening on a node that has none.
                        _view.ContextMenu = null;
                    }
                }
                else
                {
                    // Clicks that hit no node text also clear the menu, for the same reason as
                    // above.
                    _view.ContextMenu = null;
                }
            }
        }

        /// <summary>
        /// Actions to be performed when a node of the ModelExplorer tree is double clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The event is marked handled before any check. Every double click that reaches this
            // handler stops here, even one that misses a node.
            e.Handled = true;

            Point p = e.GetPosition(_view);
            logger.Debug("mouse double clicked in " + p);

            ModelExplorerItemViewModel item = null;
            // The same TextBlock hit test as the right-click handler decides whether a node was
            // double-clicked. The acted-on item is again the tree's SelectedItem.
            var element = _view.Tree.InputHitTest(p);
            if (element is TextBlock)
            {
                item = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
            }

            if (item != null)
            {
                // Only PROJECT and DESIGN_SECTION nodes react to a double click. Every other node
                // type falls through the switch with no action.
                switch (item.Item.Type)
                {
                    case ModelExplorerItemTypeEnum.PROJECT:
                        logger.Debug("double clic on design section node " + item.Name);
                        // A project node double click opens the project properties through the
                        // same method as the project property command.
                        ExecuteProjectPropertyCommand();
                        break;

                    case ModelExplorerItemTypeEnum.DESIGN_SECTION:
                        logger.Debug("double clic on design section node " + item.Name);
                        // The design section is looked up by the node's Id through the main model
                        // service. A null result or an empty StageList leaves the current stage
                        // unchanged.
                        DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionById(item.Item.Id);
                        if (ds != null && ds.StageList.Count > 0)
                        {
                            // The first stage of the section becomes the application's current
                            // stage. For a section whose StageList holds stages A, B and C,
                            // CurrentStage becomes A, whichever stage was current before.
                            ServiceLocator.ApplicationService.CurrentStage = ds.StageList[0];
                        }
                        break;
                }
            }
        }

        #endregion

        #region RelayCommands
        /// <summary>
        /// Backing fields for the commands bound by the explorer's menus and tree actions. For the
        /// generic RelayCommand fields, the type argument is the type of the parameter the bound
        /// command receives.
        /// </summary>
        private RelayCommand _projectPropertyCommand;
        private RelayCommand _designSectionPropertyCommand;
        private RelayCommand _addDesignSectionCommand;
        private RelayCommand _selectDesignSectionCommand;
        private RelayCommand _cloneDesignSectionCommand;
        private RelayCommand _insertDesignSectionCommand;
        private RelayCommand _deleteDesignSectionCommand;
        private RelayCommand _selectStageCommand;
        private RelayCommand _renameStageCommand;
        private RelayCommand _insertStageCommand;
        private RelayCommand _addStageCommand;
        private RelayCommand _renameAllStageCommand;
        private RelayCommand _deleteStageCommand;
        private RelayCommand _wallPropertyCommand;
        private RelayCommand _selectWallCommand;
        /// <summary>
        /// The add commands for wall elements, combined walls, tiebacks, geogrids, geopiles and
        /// rakers take an object array parameter. The strut add command takes a single Stage, so a
        /// menu binding must pass the type its command expects.
        /// </summary>
        private RelayCommand<object[]> _addWallElementCommand;
        private RelayCommand<object[]> _addCombinedWallElementCommand;
        private RelayCommand<object[]> _addTiebackCommand;
        private RelayCommand<Stage> _addStrutCommand;
        private RelayCommand<object[]> _addGeogridCommand;
        private RelayCommand<object[]> _addGeopileCommand;
        private RelayCommand<object[]> _addRakerCommand;
        /// <summary>
        /// The rebar, shear and long-reinforcement commands take no parameter. Whatever they act on
        /// is not passed in by the binding.
        /// </summary>
        private RelayCommand _addLeftRebarsCommand;
        private RelayCommand _addRightRebarsCommand;
        private RelayCommand _addShearsCommand;
        private RelayCommand _deleteLongReinfCommand;
        /// <summary>
        /// Slab addition takes a Stage parameter, like strut addition, not an object array.
        /// </summary>
        private RelayCommand<Stage> _addSlabCommand;
        /// <summary>
        /// Spring support, fixed support, annular ring and cslip additions take object array
        /// parameters.
        /// </summary>
        private RelayCommand<object[]> _addSpringSupportCommand;
        private RelayCommand<object[]> _addFixedSupportCommand;
        private RelayCommand<object[]> _addAnnularRingCommand;
        private RelayCommand<object[]> _addCslipCommand;
        private RelayCommand _tabella;
        private RelayCommand _structuralElementPropertyCommand;
        private RelayCommand _selectStructuralElementCommand;
        private RelayCommand _deleteStructuralElementCommand;
        private RelayCommand _longReinfPropertyCommand;
        private RelayCommand _selectLongReinfCommand;
        private RelayCommand _addLongReinfCommand;
        /// <summary>
        /// Surface surcharges and surcharges are added with a Stage parameter. Wall surcharges,
        /// well points and wall line loads take object arrays.
        /// </summary>
        private RelayCommand<Stage> _addSurfaceSurchargeCommand;
        private RelayCommand<Stage> _addSurchargeCommand;
        private RelayCommand<object[]> _addWallSurchargeCommand;
        private RelayCommand<object[]> _addWellPointCommand;
        private RelayCommand<object[]> _addWallLineLoadCommand;
        private RelayCommand _springSupportPropertyCommand;
        private RelayCommand _fixedSupportPropertyCommand;
        private RelayCommand _surfaceSurchargePropertyCommand;
        private RelayCommand _surchargePropertyCommand;
        private RelayCommand _wallSurchargePropertyCommand;
        private RelayCommand _wellPointPropertyCommand;
        private RelayCommand _wallLineLoadPropertyCommand;
        private RelayCommand _selectSurfaceSurchargeCommand;
        /// <summary>
        /// The delete command for loads carries no parameter and is shared by the load kinds. Well
        /// points have their own delete command below.
        /// </summary>
        private RelayCommand _deleteAnyLoadCommand;
        private RelayCommand _selectSurchargeCommand;
        private RelayCommand _selectWallSurchargeCommand;
        private RelayCommand _selectWellPointCommand;
        private RelayCommand _deleteWellPointCommand;
        private RelayCommand _selectWallLineLoadCommand;
        /// <summary>
        /// The property commands for seism, analysis, slope stability, seepage and design take no
        /// parameter. Each works on data the view model reaches itself.
        /// </summary>
        private RelayCommand _seismPropertyCommand;
        private RelayCommand _analysisPropertyCommand;
        private RelayCommand _slopeStabilityPropertyCommand;
        private RelayCommand _seepagePropertyCommand;
        private RelayCommand _designPropertyCommand;
        private RelayCommand _topLinePartPropertyCommand;
        private RelayCommand _selectTopLinePartCommand;
        private RelayCommand _waterPropertyCommand;
        private RelayCommand _designAssumptionListPropertyCommand;
        private RelayCommand _designAssumptionPropertyCommand;
        private RelayCommand _selectDesignAssumptionCommand;
        /// <summary>
        /// Soil, stratigraphy, stage-dependent data, material and section commands come in
        /// list-property, add and item-property groups. All of them are parameterless.
        /// </summary>
        private RelayCommand _soilListPropertyCommand;
        private RelayCommand _addSoilCommand;
        private RelayCommand _soilPropertyCommand;
        private RelayCommand _stratigraphyListPropertyCommand;
        private RelayCommand _addStratigraphyCommand;
        private RelayCommand _stratigraphyPropertyCommand;
        private RelayCommand _soilLayerPropertyCommand;
        private RelayCommand _addSDDCommand;
        private RelayCommand _sDDPropertyCommand;
        /// <summary>
        /// A separate command adds stage-dependent data starting from existing stage-dependent
        /// data, next to the plain add command above it.
        /// </summary>
        private RelayCommand _addSDDfromSDDCommand;
        private RelayCommand _materialsPropertyCommand;
        private RelayCommand _addMaterialsCommand;
        private RelayCommand _materialPropertyCommand;
        private RelayCommand _sectionsPropertyCommand;
        private RelayCommand _addSectionsCommand;
        private RelayCommand _sectionPropertyCommand;
        private RelayCommand _combinedSectionPropertyCommand;
        /// <summary>
        /// Tree-wide commands for expanding, showing all, showing none, freezing or unfreezing, and
        /// compressing. They sit beside the per-node commands above.
        /// </summary>
        private RelayCommand _expandAll;
        private RelayCommand _showAll;
        private RelayCommand _showNone;
        private RelayCommand _freezeUnfreeze;
        private RelayCommand _compressAll;
        #endregion
    }
}
