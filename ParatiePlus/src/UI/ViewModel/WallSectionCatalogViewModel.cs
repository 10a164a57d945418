/*
 * Backs a WPF dialog in which the project's wall sections are listed, edited, added blank or from
 * a template, deleted, purged, and then handed back to the model. Init builds transfer objects
 * from the model's general sections, loads the pipe, I, C and sheet-pile profile lists from the
 * section service, picks the selected section and adds an overlay canvas to the view. View must
 * therefore be assigned before Init, because Init and the WallSectionTO setter both touch view
 * controls. The selected WallSectionTO is the shared state: property setters, commands and the
 * public Set and Update methods called from the view all change it and raise its change
 * notification. Ok and Apply first run CheckIfCanCommit, which stops at the first invalid field,
 * and then register one ModifyWallSectionsListAction for the whole list.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.ViewModel {
    /// <summary>
    /// Relies on the base class's Set(name, ref field, value) and RaisePropertyChanged to assign
    /// backing fields and notify bindings. ConcreteSectionType uses RaiseAllPropertiesChanged to
    /// refresh every binding at once.
    /// </summary>
    public class WallSectionCatalogViewModel : MvvmlightCompatViewModel {
        /// <summary>
        /// Only the command handlers and ApplyModification write to this logger, and only at debug
        /// level.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger( typeof( WallSectionCatalogViewModel ) );
        /// <summary>
        /// Assigned through View before Init runs. ExecuteCancelCommand sets it back to null after
        /// it closes the window.
        /// </summary>
        private WallSectionCatalogView _view;

        /// <summary>
        /// Created in Init and laid over the view's main container. The homogenization dropdown
        /// draws into it and is removed when its children are cleared.
        /// </summary>
        public Canvas RelationListCanvas;
        /// <summary>
        /// Optional action run after each successful apply. It may stay null, and ApplyModification
        /// checks for that.
        /// </summary>
        private Action editCallback;
        /// <summary>
        /// The lagging placement choices are fixed here, ordered from left outer to right outer.
        /// The section and profile lists stay empty until Init runs.
        /// </summary>
        public WallSectionCatalogViewModel() {
            LaggingsPlacementList = new ObservableCollection<LaggingPlacementTypeEnum>() {
                                                                                              LaggingPlacementTypeEnum.LEFT_OUTER,
                                                                                              LaggingPlacementTypeEnum.LEFT_INNER,
                                                                                              LaggingPlacementTypeEnum.MIDDLE,
                                                                                              LaggingPlacementTypeEnum.RIGHT_INNER,
                                                                                              LaggingPlacementTypeEnum.RIGHT_OUTER
                                                                                          };
        }

        public void EventsUnregistration() {
        }

        #region Properties
        /// <summary>
        /// Must be set before Init and before any non-null section is selected, because both reach
        /// into the view's controls.
        /// </summary>
        public WallSectionCatalogView View {
            get { return _view; }
            set { _view = value; }
        }

        /// <summary>
        /// Rebuilds every catalog list and chooses the selection. The argument selects a section by
        /// Id; null means take the first one.
        /// </summary>
        public void Init( GeneralSectionTO generalSectionTO ) {
            // Transfer objects are created from the model's general sections. A null result leaves
            // the list empty instead of failing.
            IList<GeneralSectionTO> wallSectionTOListTemp = GeneralSectionTO.CreateTOList( ServiceLocator.MainModelService.GetGeneralSections() );
            WallSectionTOList = new ObservableCollection<GeneralSectionTO>();
            ServiceLocator.SectionService.GetCBeamSectionsList();

            if( wallSectionTOListTemp != null ) {
                foreach( GeneralSectionTO generalSectionTOTemp in wallSectionTOListTemp ) {
                    WallSectionTOList.Add( generalSectionTOTemp );
                }
            }

            // Selection rule: with no requested section, take the first entry; with a requested
            // section, take the entry whose Id matches, or null if none matches; with an empty
            // list and no request, show a warning. For example, a list of three sections with a
            // null argument selects index 0. A null assignment is ignored by the setter, so the
            // field keeps its earlier value (null on first use).
            if( WallSectionTOList.Count > 0 && generalSectionTO == null ) {
                WallSectionTO = WallSectionTOList[ 0 ];
            } else if( generalSectionTO != null ) {
                WallSectionTO = FindGeneralSectionTOById( generalSectionTO.Id );
            } else {
                var messageBoxText = WallSectionsCatalogRes.Message_NoDataWarningMessage;
                var caption = WallSectionsCatalogRes.Message_NoDataWarningCaption;
                MessageBox.Show( messageBoxText , caption , MessageBoxButton.OK , MessageBoxImage.Warning );
                WallSectionTO = null;
            }

            // Keeps the view model's concrete type in step with the chosen section. The
            // ConcreteSectionType setter writes the value back into the section and may change its
            // Permeable flag.
            if( WallSectionTO != null ) {
                ConcreteSectionType = WallSectionTO.ConcreteSectionType;
            }

            // The O profile list is filled from the pipe sections. Each list below is a new
            // collection assigned through its property, so bindings are notified, and a null
            // service result gives an empty list.
            var steelProfileOListTemp = ServiceLocator.SectionService.GetPipeSectionsList();
            SteelProfileOList = new ObservableCollection<BeamSection>();
            if( steelProfileOListTemp != null ) {
                foreach( BeamSection beamSectionTemp in steelProfileOListTemp ) {
                    SteelProfileOList.Add( beamSectionTemp );
                }
            }

            var steelProfileIListTemp = ServiceLocator.SectionService.GetIBeamSectionsList();
            SteelProfileIList = new ObservableCollection<BeamSection>();
            if( steelProfileIListTemp != null ) {
                foreach( BeamSection beamSectionTemp in steelProfileIListTemp ) {
                    SteelProfileIList.Add( beamSectionTemp );
                }
            }

            // The C list comes from the C-beam sections, with the same null handling as the other
            // lists.
            var steelProfileCListTemp = ServiceLocator.SectionService.GetCBeamSectionsList();
            SteelProfileCList = new ObservableCollection<BeamSection>();
            if( steelProfileCListTemp != null ) {
                foreach( BeamSection beamSectionTemp in steelProfileCListTemp ) {
                    SteelProfileCList.Add( beamSectionTemp );
                }
            }

            // Sheet-pile profiles are kept as SheetPileSection, not BeamSection. The sheet-pile
            // catalog dialog receives this collection.
            var sheetPileProfileListTemp = ServiceLocator.SectionService.GetSheetPileSectionsList();
            SheetPileProfileList = new ObservableCollection<SheetPileSection>();
            if( sheetPileProfileListTemp != null ) {
                foreach( SheetPileSection sheetPileSectionTemp in sheetPileProfileListTemp ) {
                    SheetPileProfileList.Add( sheetPileSectionTemp );
                }
            }

            // A new canvas is added to the container each time Init runs. It spans three rows
            // starting at row 0, so the dropdown can be drawn over the form.
            RelationListCanvas = new System.Windows.Controls.Canvas();
            System.Windows.Controls.Grid.SetRow( RelationListCanvas , 0 );
            System.Windows.Controls.Grid.SetRowSpan( RelationListCanvas , 3 );
            _view.MainContainer.Children.Add( RelationListCanvas );
        }

        /// <summary>
        /// Replaces any earlier callback, because only one is kept.
        /// </summary>
        public void SetCallback( Action editCallback ) {
            this.editCallback = editCallback;
        }

        /// <summary>
        /// The <see cref="WallSectionTOList" /> property's name.
        /// </summary>
        public const string WallSectionTOListPropertyName = "WallSectionTOList";

        /// <summary>
        /// Starts empty, so bindings have a collection before Init assigns a new one.
        /// </summary>
        private ObservableCollection<GeneralSectionTO> _wallSectionTOList = new ObservableCollection<GeneralSectionTO>();

        /// <summary>
        /// Gets the WallSectionTOList property.
        /// </summary>
        public ObservableCollection<GeneralSectionTO> WallSectionTOList {
            get {
                return _wallSectionTOList;
            }

            set {
                Set<ObservableCollection<GeneralSectionTO>>( WallSectionTOListPropertyName , ref _wallSectionTOList , value );
            }
        }

        /// <summary>
        /// The <see cref="WallSectionTO" /> property's name.
        /// </summary>
        public const string WallSectionTOPropertyName = "WallSectionTO";

        private GeneralSectionTO _wallSectionTO = null;

        /// <summary>
        /// Gets or sets the WallSectionTO property.
        /// </summary>
        public GeneralSectionTO WallSectionTO {
            get {
                return _wallSectionTO;
            }
            // A null assignment is ignored completely: there is no notification and no view
            // update, and the previous selection stays.
            set {
                if( value != null ) {
                    // The steel section is read from the incoming value before the field is
                    // replaced. For pipe and bar types, it is kept only when its D and Thk still
                    // equal the section's own O diameter and thickness.
                    var lastSteelSection = value.SteelSection;
                    Set<GeneralSectionTO>( WallSectionTOPropertyName , ref _wallSectionTO , value );
                    // For O and BAR, when either O value differs from the stored profile, the O
                    // values are written back; when both match, the profile is written back. For
                    // every other steel type, the profile is written back. For example, a pipe
                    // profile with D 0.5 and Thk 0.01 against O values 0.5 and 0.012 differs in
                    // thickness, so the O values are written.
                    if( value.SteelSectionType != SteelSectionTypeEnum.None ) {
                        if( value.SteelSectionType == SteelSectionTypeEnum.O || value.SteelSectionType == SteelSectionTypeEnum.BAR ) {
                            if( lastSteelSection != null ) {
                                if( value.SteelODiameter.Value.Value != lastSteelSection.D.Value.Value
                                    || value.SteelOThickness.Value.Value != lastSteelSection.Thk.Value.Value ) {
                                    WallSectionTO.SteelODiameter = value.SteelODiameter;
                                    WallSectionTO.SteelOThickness = value.SteelOThickness;
                                } else {

                                    WallSectionTO.SteelSection = lastSteelSection;
                                }
                            } else {
                                WallSectionTO.SteelODiameter = value.SteelODiameter;
                                WallSectionTO.SteelOThickness = value.SteelOThickness;
                            }
                        } else {
                            WallSectionTO.SteelSection = lastSteelSection;
                        }
                    }
                    // The radio buttons are set directly on the view, not through binding. Any
                    // material type other than CONCRETE checks the timber radio.
                    if( WallSectionTO.LaggingMaterialType == LaggingMaterialTypeEnum.CONCRETE ) {
                        View.MaterialConcreteRadio.IsChecked = true;
                    } else {
                        View.MaterialTimberRadio.IsChecked = true;
                    }
                    // Refreshes the homogenization message for the new section, then asks the view
                    // to re-evaluate its groups.
                    UpdateMessageHomogLogic();
                    _view.CheckGroups();
                }
            }
        }

        /// <summary>
        /// The <see cref="ConcreteSectionTypes" /> property's name.
        /// </summary>
        public const string ConcreteSectionTypesPropertyName = "ConcreteSectionTypes";

        /// <summary>
        /// Gets the ConcreteSectionTypes property.
        /// </summary>
        public List<ConcreteSectionTypeEnum> ConcreteSectionTypes {
            // Asked from the section service on every read; nothing is cached here.
            get {
                return ServiceLocator.SectionService.GetConcreteSectionTypes();
            }
        }

        /// <summary>
        /// The <see cref="ConcreteSectionType" /> property's name.
        /// </summary>
        public const string ConcreteSectionTypePropertyName = "ConcreteSectionType";

        private ConcreteSectionTypeEnum _concreteSectionType;

        /// <summary>
        /// Gets the ConcreteSectionType property.
        /// </summary>
        public ConcreteSectionTypeEnum ConcreteSectionType {
            get {
                return _concreteSectionType;
            }

            // Only a real change has any effect. Offset forces the section to be permeable and
            // sets the static GeneralSection.PermeableWarningDisplayed back to false. Any other
            // type sets Permeable to null. The section is updated before the backing field, and
            // then every binding is refreshed.
            set {
                if( _concreteSectionType != value ) {
                    // With no selected section, only the view model's own value changes.
                    if( WallSectionTO != null ) {
                        if( value == ConcreteSectionTypeEnum.Offset ) {
                            WallSectionTO.Permeable = true;
                            GeneralSection.PermeableWarningDisplayed = false;
                        } else {
                            WallSectionTO.Permeable = null;
                        }
                        WallSectionTO.ConcreteSectionType = value;
                    }
                    _concreteSectionType = value;
                    RaiseAllPropertiesChanged();
                }
            }
        }

        /// <summary>
        /// The <see cref="SteelSectionTypes" /> property's name.
        /// </summary>
        public const string SteelSectionTypesPropertyName = "SteelSectionTypes";

        /// <summary>
        /// Gets the SteelSectionTypes property.
        /// </summary>
        public List<SteelSectionTypeEnum> SteelSectionTypes {
            // Read from the section service on every access. The WallSectionTO setter and
            // CheckIfCanCommit branch on these values.
            get {
                return ServiceLocator.SectionService.GetSteelSectionTypes();
            }
        }

        /// <summary>
        /// The <see cref="SteelProfileIList" /> property's name.
        /// </summary>
        public const string SteelProfileIListPropertyName = "SteelProfileIList";

        private ObservableCollection<BeamSection> _steelProfileIList = new ObservableCollection<BeamSection>();

        /// <summary>
        /// Gets the SteelProfileIList property.
        /// </summary>
        public ObservableCollection<BeamSection> SteelProfileIList {
            get {
                return _steelProfileIList;
            }

            set {
                Set<ObservableCollection<BeamSection>>( SteelProfileIListPropertyName , ref _steelProfileIList , value );
            }
        }

        /// <summary>
        /// The <see cref="SteelProfileOList" /> property's name.
        /// </summary>
        public const string SteelProfileOListPropertyName = "SteelProfileOList";

        /// <summary>
        /// Filled in Init from the pipe sections. SetSteelOValuesFromCatalog can copy D and Thk
        /// from one of its entries.
        /// </summary>
        private ObservableCollection<BeamSection> _steelProfileOList = new ObservableCollection<BeamSection>();

        /// <summary>
        /// Gets the SteelProfileOList property.
        /// </summary>
        public ObservableCollection<BeamSection> SteelProfileOList {
            get {
                return _steelProfileOList;
            }

            set {
                Set<ObservableCollection<BeamSection>>( SteelProfileOListPropertyName , ref _steelProfileOList , value );
            }
        }

        /// <summary>
        /// The <see cref="SteelProfileCList" /> property's name.
        /// </summary>
        public const string SteelProfileCListPropertyName = "SteelProfileCList";

        /// <summary>
        /// Filled in Init from the C-beam sections. The C and CC steel types need a profile, which
        /// CheckIfCanCommit checks.
        /// </summary>
        private ObservableCollection<BeamSection> _steelProfileCList = new ObservableCollection<BeamSection>();

        /// <summary>
        /// Gets the SteelProfileCList property.
        /// </summary>
        public ObservableCollection<BeamSection> SteelProfileCList {
            get {
                return _steelProfileCList;
            }

            set {
                Set<ObservableCollection<BeamSection>>( SteelProfileCListPropertyName , ref _steelProfileCList , value );
            }
        }

        /// <summary>
        /// The <see cref="SheetPileProfileList" /> property's name.
        /// </summary>
        public const string SheetPileProfileListPropertyName = "SheetPileProfileList";

        /// <summary>
        /// Passed to the sheet-pile catalog dialog together with the current profile.
        /// </summary>
        private ObservableCollection<SheetPileSection> _sheetPileProfileList = new ObservableCollection<SheetPileSection>();

        /// <summary>
        /// Gets the SheetPileProfileList property.
        /// </summary>
        public ObservableCollection<SheetPileSection> SheetPileProfileList {
            get {
                return _sheetPileProfileList;
            }

            set {
                Set<ObservableCollection<SheetPileSection>>( SheetPileProfileListPropertyName , ref _sheetPileProfileList , value );
            }
        }

        /// <summary>
        /// The <see cref="LaggingsPlacementList" /> property's name.
        /// </summary>
        public const string LaggingsPlacementListPropertyName = "LaggingsPlacementList";

        /// <summary>
        /// Replaced in the constructor by the five fixed placement values.
        /// </summary>
        private ObservableCollection<LaggingPlacementTypeEnum> _laggingsPlacementList = new ObservableCollection<LaggingPlacementTypeEnum>();

        /// <summary>
        /// Gets the LaggingsPlacementList property.
        /// </summary>
        public ObservableCollection<LaggingPlacementTypeEnum> LaggingsPlacementList {
            get {
                return _laggingsPlacementList;
            }

            set {
                Set<ObservableCollection<LaggingPlacementTypeEnum>>( LaggingsPlacementListPropertyName , ref _laggingsPlacementList , value );
            }
        }

        /// <summary>
        /// The <see cref="HomogeneizationMaterial" /> property's name.
        /// </summary>
        public const string HomogeneizationMaterialPropertyName = "HomogeneizationMaterial";

        /// <summary>
        /// ForceUpdateMaterialHomogeneization raises this property's notification again without
        /// changing the value.
        /// </summary>
        private BaseMaterial _homogeneizationMaterial;

        /// <summary>
        /// Gets the HomogeneizationMaterial property.
        /// </summary>
        public BaseMaterial HomogeneizationMaterial {
            get {
                return _homogeneizationMaterial;
            }

            set {
                Set<BaseMaterial>( HomogeneizationMaterialPropertyName , ref _homogeneizationMaterial , value );
            }
        }

        /// <summary>
        /// The <see cref="UserFlag" /> property's name.
        /// </summary>
        public const string UserFlagPropertyName = "UserFlag";

        private string _userFlag = "";

        /// <summary>
        /// Gets the UserFlag property.
        /// </summary>
        public string UserFlag {
            get {
                return _userFlag;
            }

            // A non-empty flag makes NotUserShape true and an empty flag makes it false; null also
            // gives true, because it differs from string.Empty. The backing field is written
            // directly, bypassing NotUserShape's setter, so the notification is raised by hand.
            set {
                Set<string>( UserFlagPropertyName , ref _userFlag , value );
                _notUserShape = _userFlag != string.Empty;
                RaisePropertyChanged( NotUserShapePropertyName );
            }
        }

        /// <summary>
        /// The <see cref="MessageFromHomogLogic" /> property's name.
        /// </summary>
        public const string MessageFromHomogLogicPropertyName = "MessageFromHomogLogic";

        /// <summary>
        /// UpdateMessageHomogLogic writes this field directly and then raises the notification
        /// itself.
        /// </summary>
        private string _messageFromHomogLogic = "";

        /// <summary>
        /// Gets the MessageFromHomogLogic property.
        /// </summary>
        public string MessageFromHomogLogic {
            get {
                return _messageFromHomogLogic;
            }

            set {
                Set<string>( MessageFromHomogLogicPropertyName , ref _messageFromHomogLogic , value );
            }
        }

        /// <summary>
        /// The <see cref="NotUserShape" /> property's name.
        /// </summary>
        public const string NotUserShapePropertyName = "NotUserShape";

        /// <summary>
        /// Starts true even though UserFlag starts empty. The two are tied together only once
        /// UserFlag is assigned.
        /// </summary>
        private bool _notUserShape = true;

        /// <summary>
        /// Gets the NotUserShape property.
        /// </summary>
        public bool NotUserShape {
            get {
                return _notUserShape;
            }

            set {
                Set<bool>( NotUserShapePropertyName , ref _notUserShape , value );
            }
        }

        /// <summary>
        /// Gets or sets the DisableConcreteXOption property.
        /// </summary>
        public bool DisableConcreteXOption { get; set; } = false ;

        /// <summary>
        /// The <see cref="CanCommit" /> property's name.
        /// </summary>
        public const string CanCommitPropertyName = "CanCommit";

        /// <summary>
        /// Starts true and is overwritten with the result of CheckIfCanCommit on every Ok or Apply.
        /// </summary>
        private bool _canCommit = true;

        /// <summary>
        /// Gets the CanCommit property.
        /// </summary>
        public bool CanCommit {
            get {
                return _canCommit;
            }

            set {
                Set<bool>( CanCommitPropertyName , ref _canCommit , value );
            }
        }

        #endregion Properties

        #region Commands
        /// <summary>
        /// Gets the AddFromTemplateCommand.
        /// </summary>
        private RelayCommand _addFromTemplateCommand;
        /// <summary>
        /// Each command is created on first access and cached in its field, so bindings always
        /// receive the same instance.
        /// </summary>
        public RelayCommand AddFromTemplateCommand {
            get {
                return _addFromTemplateCommand ?? ( _addFromTemplateCommand = new RelayCommand( ExecuteAddFromTemplateCommand ) );
            }
        }

        /// <summary>
        /// Kept so that SectionChoosenFromTemplate can close the dialog opened here.
        /// </summary>
        private WallSectionFromTemplateView _wallSectionFromTemplateView;

        /// <summary>
        /// ShowDialog blocks until the template window closes. The chosen section arrives through
        /// the callback registered just before it.
        /// </summary>
        private void ExecuteAddFromTemplateCommand() {
            _wallSectionFromTemplateView = new WallSectionFromTemplateView();
            (_wallSectionFromTemplateView.DataContext as WallSectionFromTemplateViewModel).SetSectionChoosenCallBack( SectionChoosenFromTemplate );
            _wallSectionFromTemplateView.ShowDialog();
        }

        /// <summary>
        /// Adds the chosen section to the end of the list and selects it through the setter.
        /// Closing the template window then ends the ShowDialog call in
        /// ExecuteAddFromTemplateCommand.
        /// </summary>
        public void SectionChoosenFromTemplate( GeneralSectionTO wallSectionTO ) {
            WallSectionTOList.Add( wallSectionTO );
            WallSectionTO = wallSectionTO;
            RaisePropertyChanged( WallSectionTOPropertyName );
            _wallSectionFromTemplateView.Close();
        }

        /// <summary>
        /// Gets the AddWallSectionCommand.
        /// </summary>
        private RelayCommand _addWallSectionCommand;
        public RelayCommand AddWallSectionCommand {
            get {
                return _addWallSectionCommand ?? ( _addWallSectionCommand = new RelayCommand( ExecuteAddWallSectionCommand ) );
            }
        }

        /// <summary>
        /// The new section gets an identifier from GuidGenerator, the project's units, the name
        /// "base", no concrete or steel part, no lagging, and the model's default concrete, rebar
        /// and steel materials.
        /// </summary>
        private void ExecuteAddWallSectionCommand() {
            Project project = ServiceLocator.MainModelService.GetProject();

            GeneralSectionTO generalSectionTO = new GeneralSectionTO( GuidGenerator.GenerateNewGuid() );
            generalSectionTO.ConvertTo( project.ProjectUom );
            generalSectionTO.Name = "base";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.None;
            generalSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            generalSectionTO.SteelSectionType = SteelSectionTypeEnum.None;
            generalSectionTO.SteelSection = null;
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            generalSectionTO.HasLagging = false;

            WallSectionTOList.Add( generalSectionTO );
            // Selecting through the setter also sets the lagging radios and the homogenization
            // message for the new section.
            WallSectionTO = generalSectionTO;
        }

        /// <summary>
        /// Gets the DeleteWallSectionCommand.
        /// </summary>
        private RelayCommand _deleteWallSectionCommand;
        public RelayCommand DeleteWallSectionCommand {
            get {
                return _deleteWallSectionCommand ?? ( _deleteWallSectionCommand = new RelayCommand( ExecuteDeleteWallSectionCommand ) );
            }
        }

        /// <summary>
        /// There are three outcomes. The only remaining section is never deleted. A section the
        /// project still uses is refused. Otherwise, after a Yes, the section is removed and the
        /// last entry is selected. For example, deleting B from [A, B, C] leaves [A, C] and selects
        /// C.
        /// </summary>
        private void ExecuteDeleteWallSectionCommand() {
            logger.Debug( "ExecuteDeleteWallSectionCommand" );
            if( WallSectionTOList != null && WallSectionTOList.Count == 1 ) {
                var messageBoxText = WallSectionsCatalogRes.Message_DeleteWarningMessage;
                var caption = WallSectionsCatalogRes.Message_DeleteWarningCaption;
                MessageBox.Show( messageBoxText , caption , MessageBoxButton.OK , MessageBoxImage.Warning );
            } else if( ModelAnalyzer.IsCurrentlyUsed( WallSectionTO , ServiceLocator.MainModelService.GetProject() ) ) {
                var caption = WallSectionsCatalogRes.Message_DeleteWarningCaption;
                MessageBox.Show( WallSectionsCatalogRes.Delete_currentlyUsed , caption , MessageBoxButton.OK , MessageBoxImage.Warning );
            } else {
                var caption = WallSectionsCatalogRes.Message_DeleteWarningCaption;
                if( MessageBox.Show( WallSectionsCatalogRes.Delete_confirmation , caption , MessageBoxButton.YesNo , MessageBoxImage.Question ) == MessageBoxResult.Yes ) {
                    if( WallSectionTO != null ) {
                        WallSectionTOList.Remove( WallSectionTO );
                        if( WallSectionTOList.Count > 0 ) {
                            // The selection moves to the last entry, not to the neighbour of the
                            // removed one.
                            WallSectionTO = WallSectionTOList[ WallSectionTOList.Count - 1 ];
                        } else {
                            WallSectionTO = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the CalculateHomogOptionsCommand.
        /// </summary>
        private RelayCommand _calculateHomogOptionsCommand;
        public RelayCommand CalculateHomogOptionsCommand {
            get {
                return _calculateHomogOptionsCommand ?? ( _calculateHomogOptionsCommand = new RelayCommand( ExecuteCalculateHomogOptionsCommand ) );
            }
        }

        /// <summary>
        /// Builds the three fixed choices in index order: HomoSteel, HomogBoth, HomoInternal.
        /// HomogCalculation_SelectionChanged maps these indexes back to numbers, so the row order
        /// and that mapping must change together.
        /// </summary>
        private void ExecuteCalculateHomogOptionsCommand() {
            logger.Debug( "ExecuteCalculateHomogOptionsCommand" );
            ObservableCollection<SoilEstimateRelation2Row> relationsList = new ObservableCollection<SoilEstimateRelation2Row>();

            SoilEstimateRelation2Row row;
            row = new SoilEstimateRelation2Row( WallSectionsCatalogRes.HomoSteel , null , string.Empty );
            relationsList.Add( row );

            row = new SoilEstimateRelation2Row( WallSectionsCatalogRes.HomogBoth , null , string.Empty );
            relationsList.Add( row );

            row = new SoilEstimateRelation2Row( WallSectionsCatalogRes.HomoInternal , null , string.Empty );
            relationsList.Add( row );

            // Each click builds a new component on the homogenization button and the overlay
            // canvas, and subscribes the handler to its list box.
            RelationsListForSoilEstimate relationComponent = new RelationsListForSoilEstimate( this._view.btnHomogOptions , RelationListCanvas , 235 );
            relationComponent.RelationsListItemsSource = relationsList.ToList();
            relationComponent.RelationsListBox.SelectionChanged += HomogCalculation_SelectionChanged;
        }

        /// <summary>
        /// Executes on relation's calculation method selection changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HomogCalculation_SelectionChanged( object sender , SelectionChangedEventArgs e ) {
            // Maps the chosen row to the stored effectiveness. Index 0 gives 0, index 1 gives 1
            // and enables the effectiveness text box, and index 2 gives -1. Any other index, such
            // as -1 when the selection is cleared, leaves 0 and does not change the text box.
            double value=0.0;
            switch ( (sender as System.Windows.Controls.Primitives.Selector).SelectedIndex ) {
                case 0:
                    value = 0;
                    View.ConcreteEffectiveness.contentTxtBox.IsEnabled=false;
                    break;
                case 1:
                    value = 1;
                    View.ConcreteEffectiveness.contentTxtBox.IsEnabled = true;
                    break;
                case 2:
                    value = -1;
                    View.ConcreteEffectiveness.contentTxtBox.IsEnabled = false;
                    break;
            }
            // Stores the number as a new PhysicalPure. UpdateMessageHomogLogic then reads it back
            // and judges it by sign.
            WallSectionTO.ConcreteEffectivenessForStiffness = new PhysicalPure( value );
            UpdateMessageHomogLogic();
            RaisePropertyChanged( WallSectionTOPropertyName );

            // Update the view -> close the dropdown list
            RelationListCanvas.Children.RemoveRange( 0 , RelationListCanvas.Children.Count );
        }

        /// <summary>
        /// Only the sign matters. A positive value, such as 1 or 0.6, gives HomogBoth; a negative
        /// value gives HomoInternal; exactly zero gives HomoSteel. Each text is placed after
        /// HomoPrefix. This reverses the index mapping in HomogCalculation_SelectionChanged.
        /// </summary>
        private void UpdateMessageHomogLogic() {
            // Reads the stored effectiveness of the current section. The WallSectionTO setter
            // calls this only with a non-null section.
            double valueHomog = WallSectionTO.ConcreteEffectivenessForStiffness.Value.Value;
            string prefix = WallSectionsCatalogRes.HomoPrefix;
            if ( valueHomog > 0.0 ) {
                _messageFromHomogLogic = prefix + WallSectionsCatalogRes.HomogBoth;
            }
            else if ( valueHomog < 0.0 ) {
                _messageFromHomogLogic = prefix + WallSectionsCatalogRes.HomoInternal;
            }
            else {
                _messageFromHomogLogic = prefix + WallSectionsCatalogRes.HomoSteel;
            }
            RaisePropertyChanged( MessageFromHomogLogicPropertyName );
        }

        /// <summary>
        /// Gets the PurgeWallSectionsCommand.
        /// </summary>
        private RelayCommand _purgeWallSectionsCommand;
        public RelayCommand PurgeWallSectionsCommand {
            get {
                return _purgeWallSectionsCommand ?? ( _purgeWallSectionsCommand = new RelayCommand( ExecutePurgeWallSectionsCommand ) );
            }
        }

        /// <summary>
        /// Scans the list and removes the first section the project does not use, then restarts the
        /// scan, because removing inside the foreach would invalidate its enumerator. It stops
        /// after a full pass with no removal. For example, [A used, B unused, C unused] takes three
        /// passes and leaves [A]. Unlike delete, this can empty the list.
        /// </summary>
        private void ExecutePurgeWallSectionsCommand() {
            bool found = false;
            var caption = WallSectionsCatalogRes.Message_DeleteWarningMessage;
            if( MessageBox.Show( ActionRes.PurgeListConfirmation , caption , MessageBoxButton.YesNo , MessageBoxImage.Question ) == MessageBoxResult.Yes ) {
                do {
                    found = false;
                    foreach( GeneralSectionTO wallSectionTO in WallSectionTOList ) {
                        if( !ModelAnalyzer.IsCurrentlyUsed( wallSectionTO , ServiceLocator.MainModelService.GetProject() ) ) {
                            WallSectionTOList.Remove( wallSectionTO );
                            found = true;
                            break;
                        }
                    }
                } while( found );

                // After purging, the last remaining section is selected.
                if( WallSectionTOList.Count > 0 ) {
                    WallSectionTO = WallSectionTOList[ WallSectionTOList.Count - 1 ];
                } else {
                    WallSectionTO = null;
                }
            }
        }

        /// <summary>
        /// Gets the OkCommand.
        /// </summary>
        private RelayCommand _okCommand;
        public RelayCommand OkCommand {
            get {
                return _okCommand ?? ( _okCommand = new RelayCommand(ExecuteOkCommand ) );
            }
        }

        /// <summary>
        /// Validation runs first. On failure, CheckIfCanCommit has already shown its message, the
        /// window stays open, and CanCommit becomes false for bindings.
        /// </summary>
        private void ExecuteOkCommand() {

            CanCommit = CheckIfCanCommit();
            logger.Debug( "ExecuteOkCommand" );
            
            if( CanCommit ) {
                ApplyModification();
                _view.Close();
            }
        }

        /// <summary>
        /// Gets the ApplyCommand.
        /// </summary>
        private RelayCommand _applyCommand;
        public RelayCommand ApplyCommand {
            get {
                return _applyCommand ?? ( _applyCommand = new RelayCommand( ExecuteApplyCommand ) );
            }
        }

        /// <summary>
        /// Same as Ok, but the window stays open, so repeated applies each register another action.
        /// </summary>
        private void ExecuteApplyCommand() {
            logger.Debug( "ExecuteApplyCommand" );

            CanCommit = CheckIfCanCommit();
            if( CanCommit ) {
                ApplyModification();
            }
        }

        /// <summary>
        /// Gets the CancelCommand.
        /// </summary>
        private RelayCommand _cancelCommand;
        public RelayCommand CancelCommand {
            get {
                return _cancelCommand ?? ( _cancelCommand = new RelayCommand( ExecuteCancelCommand ) );
            }
        }

        /// <summary>
        /// Closes without registering a ModifyWallSectionsListAction, so nothing is handed to the
        /// command manager.
        /// </summary>
        private void ExecuteCancelCommand() {
            logger.Debug( "ExecuteCancelCommand" );
            _view.Close();
            _view = null;
        }

        /// <summary>
        /// Gets the ShowSheetPilePreviewCommand.
        /// </summary>
        private RelayCommand _showSheetPilePreviewCommand;
        public RelayCommand ShowSheetPilePreviewCommand {
            get {
                return _showSheetPilePreviewCommand ?? ( _showSheetPilePreviewCommand = new RelayCommand( ExecuteShowSheetPilePreviewCommand ) );
            }
        }

        /// <summary>
        /// Kept in fields, but every run of the command opens a new instance.
        /// </summary>
        PreviewSheetPileSectionZTypeView _sheetPileZPreview = null;
        PreviewSheetPileSectionUTypeView _sheetPileUPreview = null;

        /// <summary>
        /// Opens a modal preview for the sheet pile's shape, "Z" or "U". Any other shape, a section
        /// that is not a sheet pile, or a missing profile opens nothing.
        /// </summary>
        private void ExecuteShowSheetPilePreviewCommand() {
            logger.Debug( "ExecuteShowSheetPilePreviewCommand" );
            if( _wallSectionTO.SectionType == WallSectionTypeEnum.SHEETPILES && _wallSectionTO.SheetPileProfile != null ) {
                if( _wallSectionTO.SheetPileProfile.Shape == "Z" ) {
                    _sheetPileZPreview = new PreviewSheetPileSectionZTypeView();
                    _sheetPileZPreview.ShowDialog();
                }
                if( _wallSectionTO.SheetPileProfile.Shape == "U" ) {
                    _sheetPileUPreview = new PreviewSheetPileSectionUTypeView();
                    _sheetPileUPreview.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Gets the ShowSheetPileCatalogCommand.
        /// </summary>
        private RelayCommand _showSheetPileCatalogCommand;
        public RelayCommand ShowSheetPileCatalogCommand {
            get {
                return _showSheetPileCatalogCommand ?? ( _showSheetPileCatalogCommand = new RelayCommand( ExecuteShowSheetPileCatalogCommand ) );
            }
        }

        /// <summary>
        /// Only sheet-pile sections open the catalog, which receives the profile list, the current
        /// profile and this view model.
        /// </summary>
        private void ExecuteShowSheetPileCatalogCommand() {
            logger.Debug( "ExecuteShowSheetPileCatalogCommand" );
            if( _wallSectionTO.SectionType == WallSectionTypeEnum.SHEETPILES ) {
                SheetPileCatalogView view = new SheetPileCatalogView( SheetPileProfileList , WallSectionTO.SheetPileProfile, this );
                view.ShowDialog();
            }
        }
        #endregion
        #region WallSectionCatalog methods
        /// <summary>
        /// Hands the whole list, not just the selected section, to the command manager as one
        /// action, then runs the edit callback if one is set.
        /// </summary>
        private void ApplyModification() {
            logger.Debug( "Applying wall section modifications" );
            CommandManager.RegisterActionRequest( new ModifyWallSectionsListAction( WallSectionTOList ) );
            if( editCallback != null ) {
                editCallback();
            }
        }

        /// <summary>
        /// Recomputes equivalent area, inertia and thickness through the section service for the
        /// current section. Does nothing when no section is selected.
        /// </summary>
        public void UpdateEquivalentQuantities() {
            if( WallSectionTO != null ) {
                WallSectionTO.EquivalentAreaPerUnit = ServiceLocator.SectionService.CalculateEquivalentAreaPerUnit( WallSectionTO );
                WallSectionTO.EquivalentInertiaPerUnit = ServiceLocator.SectionService.CalculateEquivalentInertiaPerUnit( WallSectionTO );
                WallSectionTO.EquivalentThickness = ServiceLocator.SectionService.CalculateEquivalentThickness( WallSectionTO );

                // Weight per unit comes from the profile's W only for sheet-pile sections that
                // have a profile. Otherwise it is set to null.
                if( WallSectionTO.SectionType == WallSectionTypeEnum.SHEETPILES && WallSectionTO.SheetPileProfile != null ) {
                    // Copies W's raw number into a new PhysicalMassDensity.
                    WallSectionTO.WeightPerUnit = new PhysicalMassDensity( WallSectionTO.SheetPileProfile.W.Value.Value );
                } else {
                    WallSectionTO.WeightPerUnit = null;
                }

                RaisePropertyChanged( WallSectionTOPropertyName );
            }
        }

        /// <summary>
        /// Sets IsSheetPile to whether SectionType is SHEETPILES at the time of the call; no other
        /// code here updates that flag.
        /// </summary>
        public void UpdateSheetPileFlag() {
            if( WallSectionTO == null ) {
                return;
            }

            if( WallSectionTO.SectionType == WallSectionTypeEnum.SHEETPILES ) {
                WallSectionTO.IsSheetPile = true;
            } else {
                WallSectionTO.IsSheetPile = false;
            }

            RaisePropertyChanged( WallSectionTOPropertyName );
        }

        /// <summary>
        /// Raises the notification for bindings without changing the material.
        /// </summary>
        public void ForceUpdateMaterialHomogeneization() {
            RaisePropertyChanged( HomogeneizationMaterialPropertyName );
        }

        /// <summary>
        /// Lets the view refresh every binding on the selected section after editing it directly.
        /// </summary>
        public void ForceUpdateWallSectionTOProperty() {
            RaisePropertyChanged( WallSectionTOPropertyName );
        }

        /// <summary>
        /// Stores the number as given, with no unit conversion, unlike SetSpacingValue. A section
        /// must be selected.
        /// </summary>
        public void SetSteelSpacing( double steelSpacing ) {
            WallSectionTO.SteelSpacing = new PhysicalLength( steelSpacing );
            RaisePropertyChanged( WallSectionTOPropertyName );
        }

        /// <summary>
        /// Accepts either a profile code string, looked up among the pipe sections, or a
        /// BeamSection. In both cases only D and Thk are copied into the O diameter and thickness.
        /// Null, another type, or an unknown code changes nothing.
        /// </summary>
        public void SetSteelOValuesFromCatalog( object ProfileO ) {
            if( ProfileO != null && ( ProfileO is string ) ) {
                var select = ServiceLocator.SectionService.GetPipeSectionByCode( ProfileO as string );
                if( select != null ) {
                    WallSectionTO.SteelODiameter = new PhysicalLength( select.D.Value.Value );
                    WallSectionTO.SteelOThickness = new PhysicalLength( select.Thk.Value.Value );
                    RaisePropertyChanged( WallSectionTOPropertyName );
                }
            } else if( ProfileO != null && ( ProfileO is BeamSection ) ) {
                var select = ProfileO as BeamSection;
                if( select != null ) {
                    WallSectionTO.SteelODiameter = new PhysicalLength( select.D.Value.Value );
                    WallSectionTO.SteelOThickness = new PhysicalLength( select.Thk.Value.Value );
                    RaisePropertyChanged( WallSectionTOPropertyName );
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first section with the given Id, or null when none
        /// matches. Init uses it for preselection.
        /// </summary>
        private GeneralSectionTO FindGeneralSectionTOById( int id ) {
            foreach( GeneralSectionTO generalSectionTO in WallSectionTOList ) {
                if( generalSectionTO.Id == id ) {
                    return generalSectionTO;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects wall elements in the project that use this section and already have
        /// longitudinal reinforcement, but only when the section is a sheet pile or has a steel
        /// part. Their names are added as " &lt;name&gt;" pieces. For example, matching walls W1
        /// and W2 give " &lt;W1&gt; &lt;W2&gt;" and true. The ref string is always overwritten,
        /// with "" when nothing matches.
        /// </summary>
        private bool CheckIfReinforcementElement( GeneralSectionTO _w, ref string elements ) {
            string msg = "";
            int count = 0; 

            IList<WallElement> wallElementList = ServiceLocator.WallElementService.GetAllWallElementsInProject();
            foreach( WallElement wang in wallElementList ) {
                if(
                    wang.Section.Id == _w.Id
                    &&
                    wang.ReinforcementCage != null && wang.ReinforcementCage.LongitudinalReinforcements.Count > 0
                    &&
                        (
                            _w.SectionType == WallSectionTypeEnum.SHEETPILES
                            ||
                            _w.SteelSectionType != SteelSectionTypeEnum.None
                        )
                ) {
                    msg = msg + " <" + wang.Name + ">";
                    count++;
                }
            }
            elements = msg;
            return count > 0;
        }

        /// <summary>
        /// Checks only the selected section's own fields and stops at the first problem with a
        /// warning box and false. It then checks every section in the list for usage mismatches.
        /// With no selection, the result is true.
        /// </summary>
        public bool CheckIfCanCommit() {
            bool result = true;

            if( _wallSectionTO == null ) {
                return true;
            }            

            // A section must be available for at least one of raker, slab, truss or wall element.
            if( !_wallSectionTO.IsAvailableForRaker && !_wallSectionTO.IsAvailableForSlab && !_wallSectionTO.IsAvailableForTruss && !_wallSectionTO.IsAvailableForWallElement ) {
                MessageBox.Show( WallSectionsCatalogRes.ToBeUsedForNotAssigned , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                return false;
            }

            // For SOLID_OR_PILES, the concrete part is checked first, then the steel part, then
            // the lagging, each only when present.
            if( _wallSectionTO.SectionType == WallSectionTypeEnum.SOLID_OR_PILES ) {
                if( _wallSectionTO.ConcreteSectionType != ConcreteSectionTypeEnum.None ) {
                    // Solid concrete needs a material and a thickness value.
                    if( _wallSectionTO.ConcreteSectionType == ConcreteSectionTypeEnum.Solid ) {
                        if( _wallSectionTO.ConcreteMaterial == null ) {
                            result = false;
                            MessageBox.Show( WallSectionsCatalogRes.WarningNoConcrete , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                            return false;
                        }
                        if( _wallSectionTO.ConcreteThickness == null || !_wallSectionTO.ConcreteThickness.Value.HasValue ) {
                            result = false;
                            MessageBox.Show( WallSectionsCatalogRes.WarningNoConcreteThickness , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                            return false;
                        }
                    }
                    // Non-solid concrete types, such as Secant, need a diameter, a spacing and a
                    // material.
                    if( _wallSectionTO.ConcreteSectionType != ConcreteSectionTypeEnum.Solid ) {
                        if( _wallSectionTO.ConcreteDiameter == null || !_wallSectionTO.ConcreteDiameter.Value.HasValue ) {
                            result = false;
                            MessageBox.Show( WallSectionsCatalogRes.WarningNoConcreteDia , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                            return false;
                        }
                        if( _wallSectionTO.ConcreteSpacing == null || !_wallSectionTO.ConcreteSpacing.Value.HasValue ) {
                            result = false;
                            MessageBox.Show( WallSectionsCatalogRes.WarningNoConcreteSpacing , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                            return false;
                        }
                        if( _wallSectionTO.ConcreteMaterial == null ) {
                            result = false;
                            MessageBox.Show( WallSectionsCatalogRes.WarningNoConcrete , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                            return false;
                        }
                        // The diameter may not exceed the spacing. For example, diameter 0.6 with
                        // spacing 0.8 passes, and diameter 0.8 with spacing 0.6 is rejected.
                        if( _wallSectionTO.ConcreteSectionType == ConcreteSectionTypeEnum.Secant ) {
                            if( _wallSectionTO.ConcreteDiameter.Value.Value > _wallSectionTO.ConcreteSpacing ) {
                                result = false;
                                MessageBox.Show( WallSectionsCatalogRes.WarningBadSecantPileGeometry , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                                return false;
                            }
                        }
                    }
                }

                // The steel part needs a material whatever its type.
                if( _wallSectionTO.SteelSectionType != SteelSectionTypeEnum.None ) {
                    if( _wallSectionTO.SteelMaterial == null ) {
                        result = false;
                        MessageBox.Show( WallSectionsCatalogRes.WarningNoSteel , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                        return false;
                    }
                    if( _wallSectionTO.SteelSectionType == SteelSectionTypeEnum.I && _wallSectionTO.SteelSection == null ) {
                        result = false;
                    }

                    // CC needs a profile. If either SteelAl or SteelIb holds a non-zero value,
                    // both must. For example, Al 0.002 with Ib 0 is rejected, while Al 0 with Ib 0
                    // passes.
                    if( _wallSectionTO.SteelSectionType == SteelSectionTypeEnum.CC ) {
                        if( _wallSectionTO.SteelSection == null ) {
                            result = false;
                            MessageBox.Show( WallSectionsCatalogRes.WarningNoSteel , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                            return false;
                        }
                        if( _wallSectionTO.SteelAl != null && ( _wallSectionTO.SteelAl.Value.HasValue && _wallSectionTO.SteelAl.Value.Value != 0 )
                            || ( _wallSectionTO.SteelIb != null && _wallSectionTO.SteelIb.Value.HasValue && _wallSectionTO.SteelIb.Value.Value != 0 )
                        ) {
                            bool allOK = true;
                            if( _wallSectionTO.SteelAl == null || ( !_wallSectionTO.SteelAl.Value.HasValue || _wallSectionTO.SteelAl.Value.Value == 0 ) ) {
                                allOK = false;
                            } else if( _wallSectionTO.SteelIb == null || ( !_wallSectionTO.SteelIb.Value.HasValue || _wallSectionTO.SteelIb.Value.Value == 0 ) ) {
                                allOK = false;
                            }
                            if( !allOK ) {
                                result = result;
                                MessageBox.Show( WallSectionsCatalogRes.WarningDataMissingToCheckBatten , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                                return false;
                            }
                        }
                    }

                    // The C type needs a profile.
                    if( _wallSectionTO.SteelSectionType == SteelSectionTypeEnum.C && _wallSectionTO.SteelSection == null ) {
                        result = false;
                        MessageBox.Show( WallSectionsCatalogRes.WarningNoSteelSection , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                        return false;
                    }
                    // Pipe and bar need both O values, and D − 2·t must not fall below zero. For
                    // example, D 0.3 with t 0.15 gives 0 and passes, while t 0.16 gives −0.02 and
                    // fails.
                    if( _wallSectionTO.SteelSectionType == SteelSectionTypeEnum.O || _wallSectionTO.SteelSectionType == SteelSectionTypeEnum.BAR ) {
                        if( _wallSectionTO.SteelODiameter == null || !_wallSectionTO.SteelODiameter.Value.HasValue ) {
                            result = false;
                            MessageBox.Show( WallSectionsCatalogRes.WarningNoSteelOD , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                            return false;
                        }
                        if( _wallSectionTO.SteelOThickness == null || !_wallSectionTO.SteelOThickness.Value.HasValue ) {
                            result = false;
                            MessageBox.Show( WallSectionsCatalogRes.WarningNoSteelThickness , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                            return false;
                        }

                        double steelOD = _wallSectionTO.SteelODiameter == null || !_wallSectionTO.SteelODiameter.Value.HasValue
                            ? 0
                            : _wallSectionTO.SteelODiameter.Value.Value;

                        double steelOT = _wallSectionTO.SteelOThickness == null || !_wallSectionTO.SteelOThickness.Value.HasValue
                            ? 0
                            : _wallSectionTO.SteelOThickness.Value.Value;

                        // The thickness is printed in a ten-character field with five decimals,
                        // such as "   0.16000", followed by the unit label.
                        if( ( steelOD - 2 * steelOT ) < 0 ) {
                            result = false;
                            MessageBox.Show( "WARNING : WRONG THICKNESS " + string.Format( "{0,10:###0.00000}" , steelOT ) + " " + _wallSectionTO.SteelOThickness.UomLabelOfCurrentUomSystem , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                            return false;
                        }
                    }
                }

                // Lagging needs the material for its type: a concrete material for CONCRETE or a
                // wood material for WOOD.
                if( _wallSectionTO.HasLagging ) {
                    if( _wallSectionTO.LaggingMaterialType == LaggingMaterialTypeEnum.CONCRETE && _wallSectionTO.LaggingConcreteMaterial == null ) {
                        result = false;
                        MessageBox.Show( WallSectionsCatalogRes.WarningNoConcreteLagging , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                        return false;
                    }
                    if( _wallSectionTO.LaggingMaterialType == LaggingMaterialTypeEnum.WOOD && _wallSectionTO.LaggingWoodMaterial == null ) {
                        result = false;
                        MessageBox.Show( WallSectionsCatalogRes.WarningNoWoodLagging , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                        return false;
                    }
                }
            } else if( _wallSectionTO.SectionType == WallSectionTypeEnum.SHEETPILES ) {
                // Sheet piles need a profile. For U-shaped profiles, each reducing factor that is
                // given must lie in 0 to 1 inclusive, so 1.0 passes and 1.2 fails. Other shapes
                // skip these checks.
                if( _wallSectionTO.SheetPileProfile == null ) {
                    result = false;
                    MessageBox.Show( WallSectionsCatalogRes.WarningNoSheetpileSection , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                    return false;
                } else {
                    if( _wallSectionTO.SheetPileProfile.Shape == "U" ) {
                        if( _wallSectionTO.ReducingFactorForStiffness != null ) {
                            if( _wallSectionTO.ReducingFactorForStiffness.Value.HasValue ) {
                                if( _wallSectionTO.ReducingFactorForStiffness.Value.Value < 0 || _wallSectionTO.ReducingFactorForStiffness.Value.Value > 1 ) {
                                    result = false;
                                    MessageBox.Show( WallSectionsCatalogRes.WarningNoSheetpileBetaD , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                                    return false;
                                }
                            }
                        }

                        if( _wallSectionTO.ReducingFactorForStrength != null ) {
                            if( _wallSectionTO.ReducingFactorForStrength.Value.HasValue ) {
                                if( _wallSectionTO.ReducingFactorForStrength.Value.Value < 0 || _wallSectionTO.ReducingFactorForStrength.Value.Value > 1 ) {
                                    result = false;
                                    MessageBox.Show( WallSectionsCatalogRes.WarningNoSheetpileBetaB , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                                    return false;
                                }
                            }
                        }
                    }
                }
            } else if( _wallSectionTO.SectionType == WallSectionTypeEnum.GENERIC ) {
                // GENERIC needs a custom area and inertia that are set and not negative (zero is
                // allowed), plus a custom material.
                if( _wallSectionTO.CustomArea == null || !_wallSectionTO.CustomArea.Value.HasValue || _wallSectionTO.CustomArea.Value.Value < 0 ) {
                    result = false;
                    MessageBox.Show( WallSectionsCatalogRes.WarningNoCustomArea , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                    return false;
                }
                if( _wallSectionTO.CustomInertia == null || !_wallSectionTO.CustomInertia.Value.HasValue || _wallSectionTO.CustomInertia.Value.Value < 0 ) {
                    result = false;
                    MessageBox.Show( WallSectionsCatalogRes.WarningNoCustomInertia , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                    return false;
                }
                if( _wallSectionTO.CustomMaterial == null ) {
                    result = false;
                    MessageBox.Show( WallSectionsCatalogRes.WarningNoCustomMaterial , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                    return false;
                }
            }

            // check if this section usage will change the element of already defined stuffs
            string elementList = "";
            // Rejects the section when wall elements using it already carry longitudinal
            // reinforcement and the section is a sheet pile or has a steel part. The element names
            // come from CheckIfReinforcementElement.
            if( CheckIfReinforcementElement( _wallSectionTO , ref elementList ) ) {
                result = false;
                MessageBox.Show( WallSectionsCatalogRes.Message_Reinforced_Elements + elementList , GlobalRes.MessageBox_Warning , MessageBoxButton.OK );
                return false; 
            }


            // check if this section usage will generate area mismatch for already assigned walls
            List<string> mismatchList = new List<string>();
            // Checks every section in the list. For each one still used by wall elements, rakers,
            // slabs or struts whose matching availability flag is off, each using element is
            // recorded as "section -> element". Struts are checked against IsAvailableForTruss.
            // All mismatches are collected before a single message lists them.
            foreach( GeneralSection gs in _wallSectionTOList ) {
                
                if (
                       ModelAnalyzer.IsCurrentlyUsedBy( gs , typeof(WallElement) , ServiceLocator.MainModelService.GetProject())
                    && !gs.IsAvailableForWallElement ) {
                    result = false;
                    foreach( BaseStructuralElement bs in ModelAnalyzer.GetCurrentlyUsedByElements( gs , typeof( WallElement ) , ServiceLocator.MainModelService.GetProject() ) ) {
                        mismatchList.Add( gs.Name + " -> " + bs.Name );
                    }
                }

                if(
                       ModelAnalyzer.IsCurrentlyUsedBy( gs , typeof( Raker ) , ServiceLocator.MainModelService.GetProject() )
                    && !gs.IsAvailableForRaker ) {
                    result = false;
                    foreach( BaseStructuralElement bs in ModelAnalyzer.GetCurrentlyUsedByElements( gs , typeof( Raker ) , ServiceLocator.MainModelService.GetProject() ) ) {
                        mismatchList.Add( gs.Name + " -> " + bs.Name );
                    }
                }

                if(
                       ModelAnalyzer.IsCurrentlyUsedBy( gs , typeof( Slab ) , ServiceLocator.MainModelService.GetProject() )
                    && !gs.IsAvailableForSlab ) {
                    result = false;
                    foreach( BaseStructuralElement bs in ModelAnalyzer.GetCurrentlyUsedByElements( gs , typeof( Slab ) , ServiceLocator.MainModelService.GetProject() ) ) {
                        mismatchList.Add( gs.Name + " -> " + bs.Name );
                    }
                }

                if(
                       ModelAnalyzer.IsCurrentlyUsedBy( gs , typeof( Strut ) , ServiceLocator.MainModelService.GetProject() )
                    && !gs.IsAvailableForTruss ) {
                    result = false;
                    foreach( BaseStructuralElement bs in ModelAnalyzer.GetCurrentlyUsedByElements( gs , typeof( Strut ) , ServiceLocator.MainModelService.GetProject() ) ) {
                        mismatchList.Add( gs.Name + " -> " + bs.Name );
                    }
                }                        
            }
            // For example, section S used by wall W while wall elements are disabled gives the
            // heading, a colon, a blank line and " - S -> W".
            if( mismatchList.Count>0 ) {
                string str = WallSectionsCatalogRes.Message_ToBeUsedForMismatch;
                str += ":\r\n";
                foreach( string l in mismatchList ) {
                    str += "\r\n - " + l;
                }
                MessageBox.Show( str );
            }
            
            return result;
        }

        /// <summary>
        /// Replaces the profile on the selected section and refreshes bindings. Nothing is
        /// validated until commit.
        /// </summary>
        public void SetSheetPileSection( SheetPileSection sheetPileSection ) {
            WallSectionTO.SheetPileProfile = sheetPileSection;
            RaisePropertyChanged( WallSectionTOPropertyName );
        }

        /// <summary>
        /// Converts the spacing from the M_KN_S_K unit system into the project's unit system. The
        /// result is stored as both the steel and the concrete spacing, so both parts share one
        /// spacing after this call.
        /// </summary>
        public void SetSpacingValue( double spacing ) {
            WallSectionTO.SteelSpacing = new PhysicalLength(
                UomSystem.Convert(
                    new PhysicalLength( spacing ) ,
                    UomSystemEnum.M_KN_S_K ,
                    ServiceLocator.MainModelService.GetProject().ProjectUom
                ).Value
            );
            WallSectionTO.ConcreteSpacing = new PhysicalLength(
                UomSystem.Convert(
                    new PhysicalLength( spacing ) ,
                    UomSystemEnum.M_KN_S_K ,
                    ServiceLocator.MainModelService.GetProject().ProjectUom
                ).Value
            );
            RaisePropertyChanged( WallSectionTOPropertyName );
        }
        #endregion
    }
}
