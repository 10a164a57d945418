/*
 * Backs a dialog that edits the project's list of combined wall sections. Init loads the sections,
 * picks the current one and fills the steel and U-shaped sheet pile profile lists. Setting
 * CombinedWallSectionTO copies its stored inputs into pass-through properties. Editing an input
 * that feeds shear stiffness or shear resistance resets that result to zero. Calculate commands
 * fill the results from FormulasLibrary, and popups on RelationListCanvas offer preset input
 * values. OK and Apply validate every section with CheckIfCanCommit, then register one
 * list-modification action and invoke the parent's callback; View must be set before Init, which
 * adds the canvas to the view.
 */
using QuaveVia;
using CommunityToolkit.Mvvm.Input;
using FormulasLibrary;
using GuiLabs.Undo;
using log4net;
using Microsoft.Win32;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using ParatiePlus.Util;


namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// The view model edits the current section's transfer object in place through its properties,
    /// and it commits the whole list at once. Two private flags change how the shear result setters
    /// behave. IsValueAssignedProgrammatically decides whether a "manually assigned" warning
    /// appears. IsInitialAssignment decides whether input setters clear the results.
    /// </summary>
    public class CombinedWallSectionCatalogViewModel : MvvmlightCompatViewModel
    {
        #region Private fields

        /// <summary>
        /// The new modifier hides the base class logger, so debug lines from this view model are
        /// logged under this class's type.
        /// </summary>
        private static new readonly ILog logger = LogManager.GetLogger(typeof(CombinedWallSectionCatalogViewModel));

        /// <summary>
        /// Set through View before Init, because Init adds the popup canvas to _view.MainContainer.
        /// The popup commands anchor to this view's buttons, and OK and Cancel close it. Cancel
        /// also sets it to null.
        /// </summary>
        private CombinedWallSectionCatalogView _view;

        /// <summary>
        /// Stored by SetCallback and invoked at the end of every ApplyModification. Because of the
        /// null-conditional call, a view model with no callback still applies changes.
        /// </summary>
        private Action editCallback;

        /// <summary>
        /// While true, the ShearStiffness and ShearResistance setters set their warning flags to
        /// false instead of true. Every block that sets it to true sets it back to false in the
        /// same method, so the flag never stays on between user actions.
        /// </summary>
        private bool IsValueAssignedProgrammatically = false;

        /// <summary>
        /// While this flag is true, SetShearStiffnessValueToZero and SetShearResistanceValueToZero
        /// do nothing. Because of that, copying stored inputs into the helper properties when a
        /// section is selected does not clear the stored shear values.
        /// </summary>
        private bool IsInitialAssignment = false;

        /// <summary>
        /// Created by Init and placed in cell (0,0) of the view's main grid. Each suggestion popup
        /// is drawn on it, and every selection handler removes all its children, which dismisses
        /// the popup.
        /// </summary>
        public Canvas RelationListCanvas;
        #endregion

        #region Ctors

        /// <summary>
        /// The constructor sets nothing up. Assigning View and then calling Init prepares the
        /// instance.
        /// </summary>
        public CombinedWallSectionCatalogViewModel()
        {
        }

        public void EventsUnregistration()
        { }

        #endregion

        #region View

        /// <summary>
        /// This is a plain accessor with no change notification, so it must be assigned before Init
        /// or any command that touches the view.
        /// </summary>
        public CombinedWallSectionCatalogView View
        {
            get => _view;
            set => _view = value;
        }

        #endregion

        #region Initialization Methods

        /// <summary>
        /// Initialize data from model & logic for the view
        /// </summary>
        public void Init(CombinedWallSectionTO combinedWallSectionTO)
        {
            // The sections come from the main model service, converted to transfer objects, and
            // the dialog edits these objects rather than the model. A null result leaves the
            // observable list empty.
            List<CombinedWallSectionTO> lst = CombinedWallSectionTO.CreateTOList(ServiceLocator.MainModelService.GetCombinedWallSections());

            CombinedWallSectionTOList = new ObservableCollection<CombinedWallSectionTO>();
            List<BeamSection> sectionList = ServiceLocator.SectionService.GetCBeamSectionsList();
            if (lst != null)
            {
                foreach (CombinedWallSectionTO _combinedWallSection in lst)
                {
                    CombinedWallSectionTOList.Add(_combinedWallSection);
                }
            }
            // Picks the current section. With no requested section and a non-empty list, the first
            // entry is chosen. With a requested section, the entry with the same Id is looked up.
            // With neither, a warning is shown.
            if (CombinedWallSectionTOList.Count > 0 && combinedWallSectionTO == null)
            {
                CombinedWallSectionTO = CombinedWallSectionTOList[0];
            }
            else if (combinedWallSectionTO != null)
            {
                // Only the Id is used, so a requested object that is not itself in the list is
                // replaced by the list's matching entry. When nothing matches, the lookup returns
                // null and the setter ignores it, so no section becomes current.
                CombinedWallSectionTO = FindGeneralSectionTOById(combinedWallSectionTO.Id);
            }
            else
            {
                string WarningMessage = WallSectionsCatalogRes.Message_NoDataWarningMessage;
                string WarningCaption = WallSectionsCatalogRes.Message_NoDataWarningCaption;
                MessageBox.Show(WarningMessage, WarningCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
                // The setter acts only on non-null values, so this assignment leaves the current
                // section as it was.
                CombinedWallSectionTO = null;
            }
            List<BeamSection> oBeamSectionList;
            //Steel Profiles
            oBeamSectionList = ServiceLocator.SectionService.GetPipeSectionsList();
            SteelProfileOList = new ObservableCollection<BeamSection>();
            if (oBeamSectionList != null)
            {
                foreach (BeamSection section in oBeamSectionList)
                {
                    SteelProfileOList.Add(section);
                }
            }
            List<BeamSection> IBeamSectionList;
            IBeamSectionList = ServiceLocator.SectionService.GetIBeamSectionsList();
            SteelProfileIList = new ObservableCollection<BeamSection>();
            if (IBeamSectionList != null)
            {
                foreach (BeamSection section in IBeamSectionList)
                {
                    SteelProfileIList.Add(section);
                }
            }
            List<BeamSection> CBeamSectionList;
            CBeamSectionList = ServiceLocator.SectionService.GetCBeamSectionsList();
            SteelProfileCList = new ObservableCollection<BeamSection>();
            if (CBeamSectionList != null)
            {
                foreach (BeamSection section in CBeamSectionList)
                {
                    SteelProfileCList.Add(section);
                }
            }
            //Sheet Pile Profiles
            List<SheetPileSection> lstSheetPile;
            lstSheetPile = ServiceLocator.SectionService.GetSheetPileSectionsList();
            SheetPileProfileList = new ObservableCollection<SheetPileSection>();
            if (lstSheetPile != null)
            {
                foreach (SheetPileSection section in lstSheetPile)
                {
                    // Only sheet piles whose shape is U, in any letter case, enter the selectable
                    // list. For example, shapes "u" and "U" are kept and "Z" is skipped.
                    if (section.Shape.ToUpper() == "U")
                        SheetPileProfileList.Add(section);
                }
            }

            // The canvas gets the grid's first row and column so the popups can overlay the
            // dialog. It is appended to MainContainer's children.
            RelationListCanvas = new System.Windows.Controls.Canvas();
            System.Windows.Controls.Grid.SetColumn(RelationListCanvas, 0);
            System.Windows.Controls.Grid.SetRow(RelationListCanvas, 0);
            _view.MainContainer.Children.Add(RelationListCanvas);
        }

        /// <summary>
        /// Pass callback action coming from parent, to be called on edit action completion
        /// </summary>
        /// <param name="callback">Callback action</param>
        public void SetCallback(Action editCallback)
        {
            // Replaces any previous callback. Only the last one passed in is invoked on apply.
            this.editCallback = editCallback;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Wall Section List
        /// </summary>
        public ObservableCollection<CombinedWallSectionTO> CombinedWallSectionTOList
        {
            get => _combinedWallSectionTOList;
            // The view model's Set stores the new list and raises change notification under the
            // constant's name, which matches the property name.
            set => Set(WallSectionTOListPropertyName, ref _combinedWallSectionTOList, value);
        }

        public const string WallSectionTOListPropertyName = "CombinedWallSectionTOList";

        private ObservableCollection<CombinedWallSectionTO> _combinedWallSectionTOList = new ObservableCollection<CombinedWallSectionTO>();


        /// <summary>
        /// Assigning a non-null section stores it, reconciles the steel section with its pipe or
        /// bar dimensions, and then runs SetCombinedWallSectionHelperProperties. A null value is
        /// ignored completely, with no store and no notification.
        /// </summary>
        public CombinedWallSectionTO CombinedWallSectionTO
        {
            get => _combinedWallSectionTO;
            set
            {
                if (value != null)
                {
                    // Captured before Set. Because value becomes CombinedWallSectionTO, this is
                    // the incoming section's own steel section. The branches below write values of
                    // the same object back through its setters.
                    BeamSection oldSteelSection = value.SteelSection;
                    Set(CombinedWallSectionTOPropertyName, ref _combinedWallSectionTO, value);
                    // per il pipe forziamo la creazione della sezione sulla base delle proprietà D e Thk della sezione personalizzata
                    if (value.SteelSectionType != SteelSectionTypeEnum.None)
                    {
                        // BAR and O sections are described by a diameter and thickness. Every
                        // other steel type keeps its catalogue section, and None skips this
                        // reconciliation entirely.
                        if (value.SteelSectionType == SteelSectionTypeEnum.BAR || value.SteelSectionType == SteelSectionTypeEnum.O)
                        {
                            if (oldSteelSection != null)
                            {
                                // If the stored diameter or thickness no longer matches the steel
                                // section's D and Thk, the dimensions are written again. Otherwise
                                // the section itself is written again. All four nested values must
                                // be present, because .Value.Value on an empty nullable throws.
                                if (value.SteelODiameter.Value.Value != oldSteelSection.D.Value.Value || value.SteelOThickness.Value.Value != oldSteelSection.Thk.Value.Value)
                                {
                                    CombinedWallSectionTO.SteelODiameter = value.SteelODiameter;
                                    CombinedWallSectionTO.SteelOThickness = value.SteelOThickness;
                                }
                                else
                                {
                                    CombinedWallSectionTO.SteelSection = oldSteelSection;
                                }
                            }
                            else
                            {
                                // With no steel section, the dimensions are written again. An O
                                // keeps its own thickness. A BAR gets half its diameter as
                                // thickness; for example, a diameter of 0.04 gives 0.02.
                                CombinedWallSectionTO.SteelODiameter = value.SteelODiameter;
                                if (value.SteelSectionType == SteelSectionTypeEnum.O)
                                    CombinedWallSectionTO.SteelOThickness = value.SteelOThickness;
                                else
                                    CombinedWallSectionTO.SteelOThickness = new PhysicalLength((double)value.SteelODiameter.Value.Value / 2);
                            }
                        }
                        else
                        {
                            // For I, C and the other profile types, the captured section is
                            // written back to the same object.
                            CombinedWallSectionTO.SteelSection = oldSteelSection;
                        }
                    }
                    // This runs after the steel handling so that the shear warnings and helper
                    // fields reflect the section as it stands after reconciliation.
                    SetCombinedWallSectionHelperProperties();
                }
            }
        }

        public const string CombinedWallSectionTOPropertyName = "CombinedWallSectionTO";

        private CombinedWallSectionTO _combinedWallSectionTO;

        /// <summary>
        /// This property passes straight through to the current section. A value written here that
        /// differs from the stored one shows the manual-value warning, except while
        /// IsValueAssignedProgrammatically is true.
        /// </summary>
        public PhysicalUnitWeight ShearStiffness
        {
            // Returns null when no section is current, so bindings show an empty value.
            get => CombinedWallSectionTO?.ShearStiffness;
            set
            {
                // An equal value only re-raises the notification, so the bound field refreshes
                // without changing the warning flag. The assignment below needs a current section,
                // because the null-conditional guards only the comparison.
                if (CombinedWallSectionTO?.ShearStiffness == value)
                {
                    RaisePropertyChanged(ShearStiffnessPropertyName);
                    return;
                }
                CombinedWallSectionTO.ShearStiffness = value;
                RaisePropertyChanged(ShearStiffnessPropertyName);
                // For example, typing a value shows the warning, while the calculate commands and
                // SetShearStiffnessValueToZero assign with the flag on and hide it.
                ShowShearStiffnessWarning = !IsValueAssignedProgrammatically;
            }
        }

        public const string ShearStiffnessPropertyName = "ShearStiffness";

        /// <summary>
        /// The view binds to this flag. The ShearStiffness setter writes it, and
        /// CheckIfShowWarnings writes it when a section is selected.
        /// </summary>
        public bool ShowShearStiffnessWarning
        {
            get => _showShearStiffnessWarning;
            set => Set(ShowShearStiffnessWarningPropertyName, ref _showShearStiffnessWarning, value);
        }

        public const string ShowShearStiffnessWarningPropertyName = "ShowShearStiffnessWarning";

        private bool _showShearStiffnessWarning = false;

        /// <summary>
        /// SetCombinedWallSectionHelperProperties fills this from the manual-value resource format
        /// with the K_shear label.
        /// </summary>
        public string ShearStiffnessWarningText
        {
            get => _shearStiffnessWarningText;
            set => Set(ShearStiffnessWarningTextPropertyName, ref _shearStiffnessWarningText, value);
        }

        public const string ShearStiffnessWarningTextPropertyName = "ShearStiffnessWarningText";

        private string _shearStiffnessWarningText;

        /// <summary>
        /// This works like ShearStiffness, but for the resistance result. A user-entered value that
        /// differs from the stored one turns on ShowShearResistanceWarning.
        /// </summary>
        public PhysicalPressure ShearResistance
        {
            get => CombinedWallSectionTO?.ShearResistance;
            set
            {
                if (CombinedWallSectionTO?.ShearResistance == value)
                {
                    RaisePropertyChanged(ShearResistancePropertyName);
                    return;
                }
                CombinedWallSectionTO.ShearResistance = value;
                RaisePropertyChanged(ShearResistancePropertyName);
                ShowShearResistanceWarning = !IsValueAssignedProgrammatically;
            }
        }

        public const string ShearResistancePropertyName = "ShearResistance";

        public bool ShowShearResistanceWarning
        {
            get => _showShearResistanceWarning;
            set => Set(ShowShearResistanceWarningPropertyName, ref _showShearResistanceWarning, value);
        }

        public const string ShowShearResistanceWarningPropertyName = "ShowShearResistanceWarning";

        private bool _showShearResistanceWarning = false;

        /// <summary>
        /// SetCombinedWallSectionHelperProperties fills this from the same format as the stiffness
        /// warning, with the P_shear label.
        /// </summary>
        public string ShearResistanceWarningText
        {
            get => _shearResistanceWarningText;
            set => Set(ShearResistanceWarningTextPropertyName, ref _shearResistanceWarningText, value);
        }

        public const string ShearResistanceWarningTextPropertyName = "ShearResistanceWarningText";

        private string _shearResistanceWarningText;

        public PhysicalPressure ShearModulusOfMortar
        {
            // With no current section this returns an empty PhysicalPressure rather than null, so
            // bindings always get an object. The same holds for the other input pass-throughs
            // below.
            get => CombinedWallSectionTO?.ShearModulusOfMortar ?? new PhysicalPressure();
            set
            {
                if (CombinedWallSectionTO?.ShearModulusOfMortar == value)
                {
                    RaisePropertyChanged(ShearModulusOfMortarPropertyName);
                    return;
                }
                CombinedWallSectionTO.ShearModulusOfMortar = value;
                RaisePropertyChanged(ShearModulusOfMortarPropertyName);
                // The mortar shear modulus feeds only the stiffness result, so only ShearStiffness
                // is reset. ShearResistance keeps its value.
                SetShearStiffnessValueToZero();
            }
        }

        public const string ShearModulusOfMortarPropertyName = "ShearModulusOfMortar";

        public PhysicalPressure LimitShearStrengthOfMortar
        {
            get => CombinedWallSectionTO?.LimitShearStrengthOfMortar ?? new PhysicalPressure();
            set
            {
                if (CombinedWallSectionTO?.LimitShearStrengthOfMortar == value)
                {
                    RaisePropertyChanged(LimitShearStrengthOfMortarPropertyName);
                    return;
                }
                CombinedWallSectionTO.LimitShearStrengthOfMortar = value;
                RaisePropertyChanged(LimitShearStrengthOfMortarPropertyName);
                // The limit shear strength feeds only the resistance result, so only
                // ShearResistance is reset.
                SetShearResistanceValueToZero();
            }
        }

        public const string LimitShearStrengthOfMortarPropertyName = "LimitShearStrengthOfMortar";

        public PhysicalLength ConcreteDiameter
        {
            get => CombinedWallSectionTO?.ConcreteDiameter ?? new PhysicalLength();
            set
            {
                if (CombinedWallSectionTO?.ConcreteDiameter == value)
                {
                    RaisePropertyChanged(ConcreteDiameterPropertyName);
                    return;
                }
                // Pile diameter, spacing, distance and offset feed both results, so each of these
                // setters resets ShearResistance and ShearStiffness after storing.
                CombinedWallSectionTO.ConcreteDiameter = value;
                RaisePropertyChanged(ConcreteDiameterPropertyName);
                SetShearResistanceValueToZero();
                SetShearStiffnessValueToZero();
            }
        }

        public const string ConcreteDiameterPropertyName = "ConcreteDiameter";

        /// <summary>
        /// This setter follows the same pattern as ConcreteDiameter, and it raises notification
        /// under ConcreteSpacingropertyName, whose value is "ConcreteSpacing".
        /// </summary>
        public PhysicalLength ConcreteSpacing
        {
            get => CombinedWallSectionTO?.ConcreteSpacing ?? new PhysicalLength();
            set
            {
                if (CombinedWallSectionTO?.ConcreteSpacing == value)
                {
                    RaisePropertyChanged(ConcreteSpacingropertyName);
                    return;
                }
                CombinedWallSectionTO.ConcreteSpacing = value;
                RaisePropertyChanged(ConcreteSpacingropertyName);
                SetShearResistanceValueToZero();
                SetShearStiffnessValueToZero();
            }
        }

        public const string ConcreteSpacingropertyName = "ConcreteSpacing";

        /// <summary>
        /// This setter follows the same pattern as ConcreteDiameter, and it raises notification
        /// under ConcreteDistanceyName. The value stored here must be positive for the pile
        /// calculation and for commit.
        /// </summary>
        public PhysicalLength ConcreteDistance
        {
            get => CombinedWallSectionTO?.ConcreteDistance ?? new PhysicalLength();
            set
            {
                if (CombinedWallSectionTO?.ConcreteDistance == value)
                {
                    RaisePropertyChanged(ConcreteDistanceyName);
                    return;
                }
                CombinedWallSectionTO.ConcreteDistance = value;
                RaisePropertyChanged(ConcreteDistanceyName);
                SetShearResistanceValueToZero();
                SetShearStiffnessValueToZero();
            }
        }

        public const string ConcreteDistanceyName = "ConcreteDistance";

        /// <summary>
        /// Returns false when no section is current. CheckIfReinforcementElement also reads this
        /// flag when it computes the cross distance between piles.
        /// </summary>
        public bool Offsetted
        {
            get => CombinedWallSectionTO?.Offsetted ?? false;
            set
            {
                if (CombinedWallSectionTO?.Offsetted == value)
                {
                    RaisePropertyChanged(OffsettedName);
                    return;
                }
                CombinedWallSectionTO.Offsetted = value;
                RaisePropertyChanged(OffsettedName);
                SetShearResistanceValueToZero();
                SetShearStiffnessValueToZero();
            }
        }

        public const string OffsettedName = "Offsetted";

        public PhysicalLength CrimpsStep
        {
            get => CombinedWallSectionTO?.CrimpsStep ?? new PhysicalLength();
            set
            {
                // Unlike the pile inputs, this comparison has no null-conditional. Assigning it
                // therefore needs a current section even when the value is unchanged, and the same
                // holds for the other crimp setters below.
                if (CombinedWallSectionTO.CrimpsStep == value)
                {
                    RaisePropertyChanged(CrimpsStepPropertyName);
                    return;
                }
                CombinedWallSectionTO.CrimpsStep = value;
                RaisePropertyChanged(CrimpsStepPropertyName);
                SetShearResistanceValueToZero();
                SetShearStiffnessValueToZero();
            }
        }

        public const string CrimpsStepPropertyName = "CrimpsStep";

        /// <summary>
        /// This quantity is dimensionless. ExecuteCalculateKshearPshearSheetPileCommand requires it
        /// to be set before it computes the sheet pile results.
        /// </summary>
        public PhysicalPure CrimpsStepOnJoints
        {
            get => CombinedWallSectionTO?.CrimpsStepOnJoints ?? new PhysicalPure();
            set
            {
                if (CombinedWallSectionTO.CrimpsStepOnJoints == value)
                {
                    RaisePropertyChanged(CrimpsStepOnJointsPropertyName);
                    return;
                }
                CombinedWallSectionTO.CrimpsStepOnJoints = value;
                RaisePropertyChanged(CrimpsStepOnJointsPropertyName);
                SetShearResistanceValueToZero();
                SetShearStiffnessValueToZero();
            }
        }
        public const string CrimpsStepOnJointsPropertyName = "CrimpsStepOnJoints";

        /// <summary>
        /// The preset popup opened by CalculateKshearSheetPileCommand writes this value through the
        /// setter, which resets both shear results.
        /// </summary>
        public PhysicalTranslationalStiffness CrimpShearStiffness
        {
            get => CombinedWallSectionTO?.CrimpShearStiffness ?? new PhysicalTranslationalStiffness();
            set
            {
                if (CombinedWallSectionTO.CrimpShearStiffness == value)
                {
                    RaisePropertyChanged(CrimpShearStiffnessPropertyName);
                    return;
                }
                CombinedWallSectionTO.CrimpShearStiffness = value;
                RaisePropertyChanged(CrimpShearStiffnessPropertyName);
                SetShearResistanceValueToZero();
                SetShearStiffnessValueToZero();
            }
        }

        public const string CrimpShearStiffnessPropertyName = "CrimpShearStiffness";

        /// <summary>
        /// The preset popup opened by CalculatePshearSheetPileCommand writes this value through the
        /// setter, which resets both shear results.
        /// </summary>
        public PhysicalForce CrimpShearResistance
        {
            get => CombinedWallSectionTO?.CrimpShearResistance ?? new PhysicalForce();
            set
            {
                if (CombinedWallSectionTO.CrimpShearResistance == value)
                {
                    RaisePropertyChanged(CrimpShearResistancePropertyName);
                    return;
                }
                CombinedWallSectionTO.CrimpShearResistance = value;
                RaisePropertyChanged(CrimpShearResistancePropertyName);
                SetShearResistanceValueToZero();
                SetShearStiffnessValueToZero();
            }
        }

        public const string CrimpShearResistancePropertyName = "CrimpShearResistance";

        /// <summary>
        /// Choosing another profile resets both shear results, because the sheet pile formulas
        /// depend on it. SetSheetPileSection writes the profile without this reset.
        /// </summary>
        public SheetPileSection SelectedSheetPileSection
        {
            get => CombinedWallSectionTO?.SheetPileProfile ?? null;
            set
            {
                if (CombinedWallSectionTO?.SheetPileProfile == value)
                {
                    RaisePropertyChanged(SelectedSheetPileSectionPropertyName);
                    return;
                }
                CombinedWallSectionTO.SheetPileProfile = value;
                RaisePropertyChanged(SelectedSheetPileSectionPropertyName);
                SetShearResistanceValueToZero();
                SetShearStiffnessValueToZero();
            }
        }

        public const string SelectedSheetPileSectionPropertyName = "SelectedSheetPileSection";

        /// <summary>
        /// Each read asks the section service again and gets a fresh list.
        /// </summary>
        public List<ConcreteSectionTypeEnum> ConcreteSectionTypes => ServiceLocator.SectionService.GetConcreteSectionTypes();

        public const string ConcreteSectionTypesPropertyName = "ConcreteSectionTypes";

        /// <summary>
        /// Each read builds a new two-item list with true first, for the offset selector.
        /// </summary>
        public List<bool> OffsettedEntries => new List<bool> { true, false };

        public const string OffsettedEntriesPropertyName = "OffsettedEntries";

        /// <summary>
        /// Like ConcreteSectionTypes, each read asks the section service for the steel types.
        /// </summary>
        public List<SteelSectionTypeEnum> SteelSectionTypes => ServiceLocator.SectionService.GetSteelSectionTypes();

        public const string SteelSectionTypesPropertyName = "SteelSectionTypes";

        public ObservableCollection<BeamSection> SteelProfileIList
        {
            get => _steelProfileIList;
            set => Set(SteelProfileIListPropertyName, ref _steelProfileIList, value);
        }

        public const string SteelProfileIListPropertyName = "SteelProfileIList";

        private ObservableCollection<BeamSection> _steelProfileIList = new ObservableCollection<BeamSection>();

        public ObservableCollection<BeamSection> SteelProfileOList
        {
            get => _steelProfileOList;
            set => Set(SteelProfileOListPropertyName, ref _steelProfileOList, value);
        }

        public const string SteelProfileOListPropertyName = "SteelProfileOList";

        private ObservableCollection<BeamSection> _steelProfileOList = new ObservableCollection<BeamSection>();

        public ObservableCollection<BeamSection> SteelProfileCList
        {
            get => _steelProfileCList;
            set => Set(SteelProfileCListPropertyName, ref _steelProfileCList, value);
        }

        public const string SteelProfileCListPropertyName = "SteelProfileCList";

        private ObservableCollection<BeamSection> _steelProfileCList = new ObservableCollection<BeamSection>();

        public ObservableCollection<SheetPileSection> SheetPileProfileList
        {
            get => _sheetPileProfileList;
            set => Set(SheetPileProfileListPropertyName, ref _sheetPileProfileList, value);
        }

        public const string SheetPileProfileListPropertyName = "SheetPileProfileList";

        private ObservableCollection<SheetPileSection> _sheetPileProfileList = new ObservableCollection<SheetPileSection>();

        public ObservableCollection<LaggingPlacementTypeEnum> LaggingsPlacementList
        {
            get => _laggingsPlacementList;
            set => Set(LaggingsPlacementListPropertyName, ref _laggingsPlacementList, value);
        }

        public const string LaggingsPlacementListPropertyName = "LaggingsPlacementList";

        private ObservableCollection<LaggingPlacementTypeEnum> _laggingsPlacementList = new ObservableCollection<LaggingPlacementTypeEnum>();

        public BaseMaterial HomogeneizationMaterial
        {
            get => _homogeneizationMaterial;
            set => Set(HomogeneizationMaterialPropertyName, ref _homogeneizationMaterial, value);
        }

        public const string HomogeneizationMaterialPropertyName = "HomogeneizationMaterial";

        private BaseMaterial _homogeneizationMaterial;

        /// <summary>
        /// Set's result is ignored, so even an unchanged value raises the profile notification and
        /// resets both shear results to zero.
        /// </summary>
        public string UserFlag
        {
            get => _userFlag;
            set
            {
                Set(UserFlagPropertyName, ref _userFlag, value);
                RaisePropertyChanged(SelectedSheetPileSectionPropertyName);
                SetShearResistanceValueToZero();
                SetShearStiffnessValueToZero();
            }
        }

        public const string UserFlagPropertyName = "UserFlag";

        private string _userFlag = "";


        /// <summary>
        /// UpdateMessageHomogLogic writes the backing field directly and then raises this
        /// property's notification itself.
        /// </summary>
        public string MessageFromHomogLogic
        {
            get => _messageFromHomogLogic;
            set => Set(MessageFromHomogLogicPropertyName, ref _messageFromHomogLogic, value);
        }

        public const string MessageFromHomogLogicPropertyName = "MessageFromHomogLogic";

        private string _messageFromHomogLogic = "";

        public bool NotUserShape
        {
            get => _notUserShape;
            set => Set(NotUserShapePropertyName, ref _notUserShape, value);
        }

        public const string NotUserShapePropertyName = "NotUserShape";

        private bool _notUserShape = true;

        /// <summary>
        /// OK and Apply recompute this from CheckIfCanCommit before they commit.
        /// </summary>
        public bool CanCommit
        {
            get => _canCommit;
            set => Set(CanCommitPropertyName, ref _canCommit, value);
        }

        public const string CanCommitPropertyName = "CanCommit";

        private bool _canCommit = true;

        #endregion

        #region Commands

        private RelayCommand _addFromTemplateCommand;

        /// <summary>
        /// Each command is created on first access and then reused, as with the other commands in
        /// this class.
        /// </summary>
        public RelayCommand AddFromTemplateCommand => _addFromTemplateCommand ?? (_addFromTemplateCommand = new RelayCommand(ExecuteAddFromTemplateCommand));

        private void ExecuteAddFromTemplateCommand()
        {
            return;
        }

        private RelayCommand _addWallSectionCommand;

        public RelayCommand AddWallSectionCommand => _addWallSectionCommand ?? (_addWallSectionCommand = new RelayCommand(ExecuteAddWallSectionCommand));

        /// <summary>
        /// The new section is named "base" and has no concrete or steel type. All its lengths are
        /// zero and its materials are the model service defaults. It gets a fresh Guid-based
        /// identity.
        /// </summary>
        private void ExecuteAddWallSectionCommand()
        {
            CombinedWallSectionTO combinedWallSectionTO = new CombinedWallSectionTO(GuidGenerator.GenerateNewGuid());
            combinedWallSectionTO.Name = "base";
            combinedWallSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.None;
            combinedWallSectionTO.ConcreteThickness = new PhysicalLength() { Value = 0 };
            combinedWallSectionTO.ConcreteDiameter = new PhysicalLength() { Value = 0 };
            combinedWallSectionTO.ConcreteSpacing = new PhysicalLength() { Value = 0 };
            combinedWallSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            combinedWallSectionTO.SteelSectionType = SteelSectionTypeEnum.None;
            combinedWallSectionTO.SteelSection = null;
            combinedWallSectionTO.SteelSpacing = new PhysicalLength() { Value = 0 };
            combinedWallSectionTO.SteelODiameter = new PhysicalLength() { Value = 0 };
            combinedWallSectionTO.SteelOThickness = new PhysicalLength() { Value = 0 };
            combinedWallSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            combinedWallSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            combinedWallSectionTO.HasLagging = false;
            combinedWallSectionTO.LaggingThickness = new PhysicalLength() { Value = 0 };
            // The section is added to the list before it is selected, so a later delete or commit
            // includes it.
            CombinedWallSectionTOList.Add(combinedWallSectionTO);
            // Selecting the section runs the setter. Its steel type is None, so steel
            // reconciliation is skipped, and only the helper fields and warnings are refreshed.
            CombinedWallSectionTO = combinedWallSectionTO;
        }

        private RelayCommand _calculateHomogOptionsCommand;

        public RelayCommand CalculateHomogOptionsCommand => _calculateHomogOptionsCommand ?? (_calculateHomogOptionsCommand = new RelayCommand(ExecuteCalculateHomogOptionsCommand));

        /// <summary>
        /// Opens a three-row popup under btnHomogOptions on RelationListCanvas. The row order is
        /// HomoSteel, HomogBoth, HomoInternal, and it must match the index mapping in
        /// HomogCalculation_SelectionChanged.
        /// </summary>
        private void ExecuteCalculateHomogOptionsCommand()
        {
            logger.Debug("ExecuteCalculateHomogOptionsCommand");
            ObservableCollection<SoilEstimateRelation2Row> relationRowsList = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row row;
            row = new SoilEstimateRelation2Row(WallSectionsCatalogRes.HomoSteel, null, string.Empty);
            relationRowsList.Add(row);
            row = new SoilEstimateRelation2Row(WallSectionsCatalogRes.HomogBoth, null, string.Empty);
            relationRowsList.Add(row);
            row = new SoilEstimateRelation2Row(WallSectionsCatalogRes.HomoInternal, null, string.Empty);
            relationRowsList.Add(row);
            // Each call creates a new popup object with its own list box, so the handler below is
            // attached only to that popup's list.
            RelationsListForSoilEstimate comboRelations = new RelationsListForSoilEstimate(_view.btnHomogOptions, RelationListCanvas, 235);
            comboRelations.RelationsListItemsSource = relationRowsList.ToList();
            System.Windows.Controls.ListBox combo_relations = comboRelations.RelationsListBox;
            combo_relations.SelectionChanged += HomogCalculation_SelectionChanged;
        }
        private void HomogCalculation_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            double homogFlag = 0;
            int selectedIndex = (sender as System.Windows.Controls.Primitives.Selector).SelectedIndex;
            // Maps the row position to the stored flag. Row 0 gives 0, row 1 gives 1, and row 2
            // gives -1. Any other index, such as -1 when the selection is cleared, keeps the
            // initial 0.
            switch (selectedIndex)
            {
                case 0:
                    homogFlag = 0;
                    break;
                case 1:
                    homogFlag = 1;
                    break;
                case 2:
                    homogFlag = -1;
                    break;
            }
            // Stored as a dimensionless quantity. UpdateMessageHomogLogic reads its sign back to
            // choose the label.
            CombinedWallSectionTO.ConcreteEffectivenessForStiffness = new PhysicalPure(homogFlag);
            UpdateMessageHomogLogic();
            RaisePropertyChanged(CombinedWallSectionTOPropertyName);
            // Removing every child of the canvas dismisses the popup after any selection.
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }

        /// <summary>
        /// Builds the "* Sel.: " label from the sign of the stored flag. A positive flag picks
        /// HomogBoth, a negative one picks HomoInternal, and zero picks HomoSteel. For example, a
        /// flag of -1 gives "* Sel.: " followed by HomoInternal. The flag's value must be present.
        /// </summary>
        private void UpdateMessageHomogLogic()
        {
            double homogFlag = CombinedWallSectionTO.ConcreteEffectivenessForStiffness.Value.Value;
            string prevMessage = "* Sel.: ";
            if (homogFlag > 0)
            {
                _messageFromHomogLogic = prevMessage + WallSectionsCatalogRes.HomogBoth;
            }
            else if (homogFlag < 0)
            {
                _messageFromHomogLogic = prevMessage + WallSectionsCatalogRes.HomoInternal;
            }
            else
            {
                _messageFromHomogLogic = prevMessage + WallSectionsCatalogRes.HomoSteel;
            }
            RaisePropertyChanged(MessageFromHomogLogicPropertyName);
        }

        private RelayCommand _deleteWallSectionCommand;

        public RelayCommand DeleteWallSectionCommand => _deleteWallSectionCommand ?? (_deleteWallSectionCommand = new RelayCommand(ExecuteDeleteWallSectionCommand));

        /// <summary>
        /// Deleting needs at least two sections. With exactly one, a warning is shown and nothing
        /// is removed. Otherwise the current section is removed from the list, which
        /// ApplyModification later commits.
        /// </summary>
        private void ExecuteDeleteWallSectionCommand()
        {
            logger.Debug("ExecuteDeleteWallSectionCommand");
            if (CombinedWallSectionTOList != null && CombinedWallSectionTOList.Count == 1)
            {
                string WarningMessage = WallSectionsCatalogRes.Message_DeleteWarningMessage;
                string WarningCaption = WallSectionsCatalogRes.Message_DeleteWarningCaption;
                MessageBox.Show(WarningMessage, WarningCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (CombinedWallSectionTO != null)
            {
                // After removal, the first remaining section becomes the current one. The setter
                // ignores null, so an empty list keeps the previous reference.
                CombinedWallSectionTOList.Remove(CombinedWallSectionTO);
                CombinedWallSectionTO = CombinedWallSectionTOList.FirstOrDefault();
            }
        }
        private RelayCommand _okCommand;

        public RelayCommand OkCommand => _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));

        /// <summary>
        /// LINQ All stops at the first section that fails, so later sections are not checked and
        /// their message boxes do not appear. On success the list is applied and the dialog closes.
        /// On failure the dialog stays open.
        /// </summary>
        private void ExecuteOkCommand()
        {
            CanCommit = CombinedWallSectionTOList.All(CheckIfCanCommit);
            logger.Debug("ExecuteOkCommand");
            if (CanCommit)
            {
                ApplyModification();
                _view.Close();
            }
        }

        private RelayCommand _applyCommand;

        public RelayCommand ApplyCommand => _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));

        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");
            // This runs the same validation as OK but leaves the dialog open, so the user can
            // apply again after further edits.
            CanCommit = CombinedWallSectionTOList.All(CheckIfCanCommit);
            if (CanCommit)
            {
                ApplyModification();
            }
        }

        private RelayCommand _cancelCommand;

        public RelayCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));

        /// <summary>
        /// Closes without calling ApplyModification, so no action is registered and the parent
        /// callback is not invoked. The view reference is cleared after closing.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            _view.Close();
            _view = null;
        }

        private RelayCommand _showSheetPilePreviewCommand;
        private PreviewSheetPileSectionZTypeView _sheetPileZPreview;
        private PreviewSheetPileSectionUTypeView _sheetPileUPreview;

        public RelayCommand ShowSheetPilePreviewCommand => _showSheetPilePreviewCommand ?? (_showSheetPilePreviewCommand = new RelayCommand(ExecuteShowSheetPilePreviewCommand));

        /// <summary>
        /// Only a section of type SHEETPILES with a profile opens a modal preview. Shape "Z" opens
        /// the Z-type preview and shape "U" opens the U-type one. Other shapes open nothing. This
        /// comparison matches the letter case exactly.
        /// </summary>
        private void ExecuteShowSheetPilePreviewCommand()
        {
            logger.Debug("ExecuteShowSheetPilePreviewCommand");
            if (_combinedWallSectionTO.SectionType == WallSectionTypeEnum.SHEETPILES &&
                _combinedWallSectionTO.SheetPileProfile != null)
            {
                if (_combinedWallSectionTO.SheetPileProfile.Shape == "Z")
                {
                    _sheetPileZPreview = new PreviewSheetPileSectionZTypeView();
                    _sheetPileZPreview.ShowDialog();
                }
                if (_combinedWallSectionTO.SheetPileProfile.Shape == "U")
                {
                    _sheetPileUPreview = new PreviewSheetPileSectionUTypeView();
                    _sheetPileUPreview.ShowDialog();
                }
            }

        }

        private RelayCommand _showSheetPileCatalogCommand;

        public RelayCommand ShowSheetPileCatalogCommand => _showSheetPileCatalogCommand ?? (_showSheetPileCatalogCommand = new RelayCommand(ExecuteShowSheetPileCatalogCommand));

        private void ExecuteShowSheetPileCatalogCommand()
        {
            logger.Debug("ExecuteShowSheetPileCatalogCommand");
            if (_combinedWallSectionTO.SectionType == WallSectionTypeEnum.SHEETPILES)
            {
                // The catalog dialog receives the U-only profile list, the current profile and
                // this view model, and it is shown modally.
                SheetPileCatalogView _sheetPileCatalogView = new SheetPileCatalogView(
                    SheetPileProfileList,
                    CombinedWallSectionTO.SheetPileProfile,
                    this);

                _sheetPileCatalogView.ShowDialog();
            }
        }
        private RelayCommand _calculateGcCommand;

        public RelayCommand CalculateGcCommand => _calculateGcCommand ?? (_calculateGcCommand = new RelayCommand(ExecuteCalculateGcCommand));

        private void ExecuteCalculateGcCommand()
        {
            Project project = ServiceLocator.MainModelService.GetProject();
            // The literal 2500000 is taken as a pressure in the M_KN_S_K system and converted to
            // the project's unit system. The popup row shows its value and unit label.
            PhysicalPressure kPa2500 = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(2500000), UomSystemEnum.M_KN_S_K, project.ProjectUom));
            var option1 = kPa2500.Value.ToString() + " " + kPa2500.UomLabelOfCurrentUomSystem;

            logger.Debug("ExecuteCalculateGcCommand");
            ObservableCollection<SoilEstimateRelation2Row> relationRowsList = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row row;
            row = new SoilEstimateRelation2Row(option1, null, string.Empty);
            relationRowsList.Add(row);
            // A single-row popup is anchored to Button_Gc. Its handler redoes the same conversion
            // instead of parsing the label text.
            RelationsListForSoilEstimate comboRelations = new RelationsListForSoilEstimate(_view.Button_Gc, RelationListCanvas, 235);
            comboRelations.RelationsListItemsSource = relationRowsList.ToList();
            System.Windows.Controls.ListBox combo_relations = comboRelations.RelationsListBox;
            combo_relations.SelectionChanged += GcCalculation_SelectionChanged;
        }

        private void GcCalculation_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            int selectedIndex = ((sender as System.Windows.Controls.ListBox)).SelectedIndex;
            if (selectedIndex == 0)
            {
                Project project = ServiceLocator.MainModelService.GetProject();
                PhysicalPressure kPa2500 = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(2500000), UomSystemEnum.M_KN_S_K, project.ProjectUom));
                // Writing through the property resets ShearStiffness to zero when the new modulus
                // differs from the stored one.
                ShearModulusOfMortar = kPa2500;
                // Raising the whole section's notification refreshes every binding that reads
                // through CombinedWallSectionTO.
                RaisePropertyChanged(CombinedWallSectionTOPropertyName);
            }
            // The canvas is cleared for any index, so the popup closes even when nothing usable
            // was selected.
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }
        private RelayCommand _calculateQcCommand;

        public RelayCommand CalculateQcCommand => _calculateQcCommand ?? (_calculateQcCommand = new RelayCommand(ExecuteCalculateQcCommand));

        /// <summary>
        /// This follows the same pattern as the Gc preset, with the literal 200 converted as a
        /// pressure and anchored to Button_qc.
        /// </summary>
        private void ExecuteCalculateQcCommand()
        {
            logger.Debug("ExecuteCalculateQcCommand");

            Project project = ServiceLocator.MainModelService.GetProject();
            PhysicalPressure kPa200 = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(200), UomSystemEnum.M_KN_S_K, project.ProjectUom));
            var option1 = kPa200.Value.ToString() + " " + kPa200.UomLabelOfCurrentUomSystem;

            ObservableCollection<SoilEstimateRelation2Row> relationRowsList = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row row;
            row = new SoilEstimateRelation2Row(option1, null, string.Empty);
            relationRowsList.Add(row);
            RelationsListForSoilEstimate comboRelations = new RelationsListForSoilEstimate(_view.Button_qc, RelationListCanvas, 235);
            comboRelations.RelationsListItemsSource = relationRowsList.ToList();
            System.Windows.Controls.ListBox combo_relations = comboRelations.RelationsListBox;
            combo_relations.SelectionChanged += QcCalculation_SelectionChanged;
        }

        private void QcCalculation_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            int selectedIndex = ((sender as System.Windows.Controls.ListBox)).SelectedIndex;
            if (selectedIndex == 0)
            {
                Project project = ServiceLocator.MainModelService.GetProject();
                PhysicalPressure kPa200 = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(200), UomSystemEnum.M_KN_S_K, project.ProjectUom));
                // Writing the limit shear strength resets only ShearResistance, unlike the Gc
                // preset, which resets stiffness.
                LimitShearStrengthOfMortar = kPa200;
                RaisePropertyChanged(CombinedWallSectionTOPropertyName);
            }
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }

        private RelayCommand _calculateKshaerPshearPiles;

        public RelayCommand CalculateKshaerPshearPiles => _calculateKshaerPshearPiles ?? (_calculateKshaerPshearPiles = new RelayCommand(ExecuteCalculateKshaerPshearPiles));

        /// <summary>
        /// Checks the inputs in a fixed order: shear modulus, limit strength, pile diameter, pile
        /// spacing, then pile distance. It stops at the first failure and shows that input's
        /// message. The distance must also be positive, so a distance of 0 shows the
        /// zero-cross-distance message.
        /// </summary>
        private void ExecuteCalculateKshaerPshearPiles()
        {
            if (CombinedWallSectionTO.ShearModulusOfMortar == null || CombinedWallSectionTO.ShearModulusOfMortar.Value == null)
            {
                MessageBox.Show(
                    CombinedWallSectionsCatalogRes.Message_MissingShearModOfMortar,
                    CombinedWallSectionsCatalogRes.Message_CalculateKsPsCaption);
                return;
            }
            if (CombinedWallSectionTO.LimitShearStrengthOfMortar == null || CombinedWallSectionTO.LimitShearStrengthOfMortar.Value == null)
            {
                MessageBox.Show(
                    CombinedWallSectionsCatalogRes.Message_MissingLimitShearStrengthOfMortar,
                    CombinedWallSectionsCatalogRes.Message_CalculateKsPsCaption);
                return;
            }
            if (CombinedWallSectionTO.ConcreteDiameter == null || CombinedWallSectionTO.ConcreteDiameter.Value == null)
            {
                MessageBox.Show(
                    CombinedWallSectionsCatalogRes.Message_MissingConcreteDiameter,
                    CombinedWallSectionsCatalogRes.Message_CalculateKsPsCaption);
                return;
            }
            if (CombinedWallSectionTO.ConcreteSpacing == null || CombinedWallSectionTO.ConcreteSpacing.Value == null)
            {
                MessageBox.Show(
                    CombinedWallSectionsCatalogRes.Message_MissingConcreteSpacing,
                    CombinedWallSectionsCatalogRes.Message_CalculateKsPsCaption);
                return;
            }
            if (CombinedWallSectionTO.ConcreteDistance == null || CombinedWallSectionTO.ConcreteDistance.Value == null || CombinedWallSectionTO.ConcreteDistance.Value <= 0)
            {
                MessageBox.Show(
                    CombinedWallSectionsCatalogRes.Message_ZeroPileCrossDistance,
                    CombinedWallSectionsCatalogRes.Message_CalculateKsPsCaption);
                return;
            }
            // With the flag on, both setters store the formula results and switch their warnings
            // off. The flag is cleared right after, so later user edits show the warning again.
            IsValueAssignedProgrammatically = true;
            ShearStiffness = FormulasLibrary.FormulasLibrary.CalculateShearStiffnessForPiles(CombinedWallSectionTO);
            ShearResistance = FormulasLibrary.FormulasLibrary.CalculateShearResistanceForPiles(CombinedWallSectionTO);
            IsValueAssignedProgrammatically = false;
            // Refreshes the bindings that read the stored results through the section object.
            RaisePropertyChanged(CombinedWallSectionTOPropertyName);
        }

        private RelayCommand _calculateKshearSheetPileCommand;

        public RelayCommand CalculateKshearSheetPileCommand => _calculateKshearSheetPileCommand ?? (_calculateKshearSheetPileCommand = new RelayCommand(ExecuteCalculateKshearSheetPileCommand));

        /// <summary>
        /// A one-row preset popup anchored to Button_KsSheetPile. The label comes from the literal
        /// 15000 converted from M_KN_S_K into project units.
        /// </summary>
        private void ExecuteCalculateKshearSheetPileCommand()
        {
            logger.Debug("ExecuteCalculateKshearSheetPileCommand");

            Project project = ServiceLocator.MainModelService.GetProject();
            PhysicalLoad kPa15000 = new PhysicalLoad(UomSystem.Convert(new PhysicalLoad(15000), UomSystemEnum.M_KN_S_K, project.ProjectUom));
            var option1 = kPa15000.Value.ToString() + " " + kPa15000.UomLabelOfCurrentUomSystem;

            ObservableCollection<SoilEstimateRelation2Row> relationRowsList = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row row;
            row = new SoilEstimateRelation2Row(option1, null, string.Empty);
            relationRowsList.Add(row);
            RelationsListForSoilEstimate comboRelations = new RelationsListForSoilEstimate(_view.Button_KsSheetPile, RelationListCanvas, 235);
            comboRelations.RelationsListItemsSource = relationRowsList.ToList();
            System.Windows.Controls.ListBox combo_relations = comboRelations.RelationsListBox;
            combo_relations.SelectionChanged += KsSheetPileCalculation_SelectionChanged;
        }

        private void KsSheetPileCalculation_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            int selectedIndex = ((sender as System.Windows.Controls.ListBox)).SelectedIndex;
            if (selectedIndex == 0)
            {
                Project project = ServiceLocator.MainModelService.GetProject();
                PhysicalTranslationalStiffness kPa15000 = new PhysicalTranslationalStiffness(UomSystem.Convert(new PhysicalTranslationalStiffness(15000), UomSystemEnum.M_KN_S_K, project.ProjectUom));
                // The handler converts the same literal as a translational stiffness and assigns
                // it through CrimpShearStiffness, which resets both shear results.
                CrimpShearStiffness = kPa15000;
                RaisePropertyChanged(CombinedWallSectionTOPropertyName);
            }
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }

        private RelayCommand _calculatePshearSheetPileCommand;

        public RelayCommand CalculatePshearSheetPileCommand => _calculatePshearSheetPileCommand ?? (_calculatePshearSheetPileCommand = new RelayCommand(ExecuteCalculatePshearSheetPileCommand));

        /// <summary>
        /// A one-row preset popup anchored to Button_PsSheetPile. The literal 75 is converted as a
        /// force, both for the label and for the value the handler assigns.
        /// </summary>
        private void ExecuteCalculatePshearSheetPileCommand()
        {
            logger.Debug("ExecuteCalculatePshearSheetPileCommand");

            Project project = ServiceLocator.MainModelService.GetProject();
            PhysicalForce kN75= new PhysicalForce(UomSystem.Convert(new PhysicalForce(75), UomSystemEnum.M_KN_S_K, project.ProjectUom));
            var option1 = kN75.Value.ToString() + " " + kN75.UomLabelOfCurrentUomSystem;

            ObservableCollection<SoilEstimateRelation2Row> relationRowsList = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row row;
            row = new SoilEstimateRelation2Row(option1, null, string.Empty);
            relationRowsList.Add(row);
            RelationsListForSoilEstimate comboRelations = new RelationsListForSoilEstimate(_view.Button_PsSheetPile, RelationListCanvas, 235);
            comboRelations.RelationsListItemsSource = relationRowsList.ToList();
            System.Windows.Controls.ListBox combo_relations = comboRelations.RelationsListBox;
            combo_relations.SelectionChanged += PsSheetPileCalculation_SelectionChanged;
        }

        private void PsSheetPileCalculation_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            int selectedIndex = ((sender as System.Windows.Controls.ListBox)).SelectedIndex;
            if (selectedIndex == 0)
            {
                Project project = ServiceLocator.MainModelService.GetProject();
                PhysicalForce kN75 = new PhysicalForce(UomSystem.Convert(new PhysicalForce(75), UomSystemEnum.M_KN_S_K, project.ProjectUom));
                // Writing through CrimpShearResistance resets both shear results, so a
                // Kshear/Pshear calculation is needed afterwards.
                CrimpShearResistance = kN75;
                RaisePropertyChanged(CombinedWallSectionTOPropertyName);
            }
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }

        private RelayCommand _calculateKshearPshearSheetPileCommand;

        public RelayCommand CalculateKshearPshearSheetPileCommand => _calculateKshearPshearSheetPileCommand ?? (_calculateKshearPshearSheetPileCommand = new RelayCommand(ExecuteCalculateKshearPshearSheetPileCommand));

        private void ExecuteCalculateKshearPshearSheetPileCommand()
        {
            // Requires, in order, crimp shear stiffness, crimp shear resistance, crimp step on
            // joints and a sheet pile profile. The first missing one shows its message and stops
            // the command. CrimpsStep is not checked here.
            if (CombinedWallSectionTO.CrimpShearStiffness == null || CombinedWallSectionTO.CrimpShearStiffness.Value == null)
            {
                MessageBox.Show(
                    CombinedWallSectionsCatalogRes.Message_MissingCrimpShearStiffness,
                    CombinedWallSectionsCatalogRes.Message_CalculateKsPsCaption);
                return;
            }
            if (CombinedWallSectionTO.CrimpShearResistance == null || CombinedWallSectionTO.CrimpShearResistance.Value == null)
            {
                MessageBox.Show(
                    CombinedWallSectionsCatalogRes.Message_MissingCrimpShearResistance,
                    CombinedWallSectionsCatalogRes.Message_CalculateKsPsCaption);
                return;
            }
            if (CombinedWallSectionTO.CrimpsStepOnJoints == null || CombinedWallSectionTO.CrimpsStepOnJoints.Value == null)
            {
                MessageBox.Show(
                    CombinedWallSectionsCatalogRes.Message_MissingCrimpStepOnJoints,
                    CombinedWallSectionsCatalogRes.Message_CalculateKsPsCaption);
                return;
            }
            if (CombinedWallSectionTO.SheetPileProfile == null)
            {
                MessageBox.Show(
                    CombinedWallSectionsCatalogRes.Message_MissingSheetPileProfile,
                    CombinedWallSectionsCatalogRes.Message_CalculateKsPsCaption);
                return;
            }
            // As in the pile calculation, the results are assigned with the flag on so no
            // manual-value warning appears.
            IsValueAssignedProgrammatically = true;
            ShearStiffness = FormulasLibrary.FormulasLibrary.CalculateShearStiffnessForSheetPiles(CombinedWallSectionTO);
            ShearResistance = FormulasLibrary.FormulasLibrary.CalculateShearResistanceForSheetPiles(CombinedWallSectionTO);
            IsValueAssignedProgrammatically = false;
            RaisePropertyChanged(CombinedWallSectionTOPropertyName);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Internal apply operations
        /// </summary>
        private void ApplyModification()
        {
            logger.Debug("Applying wall section modifications");

            // The entire edited list, including added and removed sections, is passed as a single
            // action to CommandManager from ParatiePlus.Command.
            CommandManager.RegisterActionRequest(new ModifyCombinedWallSectionsListAction(CombinedWallSectionTOList));

            // The callback runs after the action is registered, on both OK and Apply.
            editCallback?.Invoke();
        }

        /// <summary>
        /// Recomputes the current section's derived quantities through the section service:
        /// equivalent area, inertia, thickness and element distance. It does nothing when no
        /// section is current.
        /// </summary>
        public void UpdateEquivalentQuantities()
        {
            if (CombinedWallSectionTO != null)
            {
                CombinedWallSectionTO.EquivalentAreaPerUnit = ServiceLocator.SectionService.CalculateEquivalentAreaPerUnit(CombinedWallSectionTO);
                CombinedWallSectionTO.EquivalentInertiaPerUnit = ServiceLocator.SectionService.CalculateEquivalentInertiaPerUnit(CombinedWallSectionTO);
                CombinedWallSectionTO.EquivalentThickness = ServiceLocator.SectionService.CalculateEquivalentThickness(CombinedWallSectionTO);
                CombinedWallSectionTO.ElementsDistance = ServiceLocator.SectionService.CalculateCombinedElementDistance(CombinedWallSectionTO);
                // Weight per unit comes from the sheet pile profile's W when the section is
                // SHEETPILES and has a profile. Otherwise it is set to zero. W's value must be
                // present, because .Value.Value throws on an empty nullable.
                if (CombinedWallSectionTO.SectionType == WallSectionTypeEnum.SHEETPILES &&
                    CombinedWallSectionTO.SheetPileProfile != null)
                {
                    CombinedWallSectionTO.WeightPerUnit =
                        new PhysicalMassDensity(CombinedWallSectionTO.SheetPileProfile.W.Value.Value);
                }
                else
                {
                    CombinedWallSectionTO.WeightPerUnit =
                        new PhysicalMassDensity(0);
                }
                RaisePropertyChanged(CombinedWallSectionTOPropertyName);
            }
        }

        /// <summary>
        /// Keeps IsSheetPile equal to whether SectionType is SHEETPILES. It does nothing when no
        /// section is current.
        /// </summary>
        public void UpdateSheetPileFlag()
        {
            if (CombinedWallSectionTO == null) return;
            if (CombinedWallSectionTO.SectionType == WallSectionTypeEnum.SHEETPILES)
            {
                CombinedWallSectionTO.IsSheetPile = true;
            }
            else
            {
                CombinedWallSectionTO.IsSheetPile = false;
            }
            RaisePropertyChanged(CombinedWallSectionTOPropertyName);
        }

        public void ForceUpdateMaterialHomogeneization()
        {
            // Raises the notification without changing the value, so bindings read
            // HomogeneizationMaterial again.
            RaisePropertyChanged(HomogeneizationMaterialPropertyName);
        }

        public void SetSteelSpacing(double steelSpacing)
        {
            // Wraps the raw number as a PhysicalLength on the current section, which must exist.
            CombinedWallSectionTO.SteelSpacing = new PhysicalLength(steelSpacing);
            RaisePropertyChanged(CombinedWallSectionTOPropertyName);
        }

        /// <summary>
        /// Accepts either a pipe code string, looked up through GetPipeSectionByCode, or a
        /// BeamSection. Either way the profile's D and Thk are copied into new lengths on the
        /// current section. Null, unknown codes and any other object type are ignored.
        /// </summary>
        public void SetSteelOValuesFromCatalog(Object ProfileO)
        {
            if (ProfileO != null)
            {
                if (ProfileO is String)
                {
                    BeamSection bs = ServiceLocator.SectionService.GetPipeSectionByCode(ProfileO as String);
                    if (bs != null)
                    {
                        CombinedWallSectionTO.SteelODiameter = new PhysicalLength(bs.D.Value.Value);
                        CombinedWallSectionTO.SteelOThickness = new PhysicalLength(bs.Thk.Value.Value);
                        RaisePropertyChanged(CombinedWallSectionTOPropertyName);
                    }
                }
                else if (ProfileO is BeamSection)
                {
                    BeamSection bs = ProfileO as BeamSection;
                    if (bs != null)
                    {
                        CombinedWallSectionTO.SteelODiameter = new PhysicalLength(bs.D.Value.Value);
                        CombinedWallSectionTO.SteelOThickness = new PhysicalLength(bs.Thk.Value.Value);
                        RaisePropertyChanged(CombinedWallSectionTOPropertyName);
                    }
                }
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// A linear search that returns the first section with a matching Id, or null when none
        /// matches.
        /// </summary>
        private CombinedWallSectionTO FindGeneralSectionTOById(int id)
        {
            foreach (CombinedWallSectionTO w in CombinedWallSectionTOList)
            {
                if (w.Id == id)
                {
                    return w;
                }
            }
            return null;
        }

        /// <summary>
        /// The order matters. Shear values and warnings are set while the programmatic flag is on,
        /// and then the stored inputs are copied back through the setters while IsInitialAssignment
        /// stops them from clearing the stored shear results.
        /// </summary>
        private void SetCombinedWallSectionHelperProperties()
        {
            IsValueAssignedProgrammatically = true;
            // The value read from the section is assigned back with the programmatic flag on. When
            // the setter finds it equal, it only raises notification and the warning flag is left
            // untouched.
            ShearStiffness = CombinedWallSectionTO != null && CombinedWallSectionTO.ShearStiffness != null ? CombinedWallSectionTO.ShearStiffness : null;
            // The same resource format serves both warnings, filled with K_shear here and P_shear
            // below.
            ShearStiffnessWarningText = String.Format(CombinedWallSectionsCatalogRes.ManuallyAssignedValueWarning, CombinedWallSectionsCatalogRes.K_shear);
            ShearResistance = CombinedWallSectionTO != null && CombinedWallSectionTO.ShearResistance != null ? CombinedWallSectionTO.ShearResistance : null;
            ShearResistanceWarningText = String.Format(CombinedWallSectionsCatalogRes.ManuallyAssignedValueWarning, CombinedWallSectionsCatalogRes.P_shear);
            // Recomputes the formulas and sets the warnings from the comparison. This must come
            // before the flags change below.
            CheckIfShowWarnings();
            IsValueAssignedProgrammatically = false;
            IsInitialAssignment = true;
            // Both groups of inputs are copied whatever the section type, so every bound field
            // shows the new section's values.
            SetCombinedWallSectionHelperPropertiesSolidOrPiles();
            SetCombinedWallSectionHelperPropertiesSheetPiles();
            IsInitialAssignment = false;
        }

        /// <summary>
        /// GENERIC sections get no warnings. SOLID_OR_PILES uses the pile formulas and other types
        /// use the sheet pile formulas. A warning is set only when the stored result is non-zero,
        /// and it is on when the stored and formula values differ.
        /// </summary>
        private void CheckIfShowWarnings()
        {
            if (CombinedWallSectionTO == null) { return; }
            if (CombinedWallSectionTO.SectionType == WallSectionTypeEnum.GENERIC) { return; }
            var kShear = CombinedWallSectionTO.SectionType == WallSectionTypeEnum.SOLID_OR_PILES || CombinedWallSectionTO.SectionType == WallSectionTypeEnum.SOLID_OR_PILES ?
                FormulasLibrary.FormulasLibrary.CalculateShearStiffnessForPiles(CombinedWallSectionTO) :
                FormulasLibrary.FormulasLibrary.CalculateShearStiffnessForSheetPiles(CombinedWallSectionTO);
            // A stored zero leaves the warning flag with its current value. For example, stored 0
            // keeps the flag, while stored 12000 against a computed 15000 turns it on.
            if (kShear != null && CombinedWallSectionTO?.ShearStiffness?.Value != 0)
            {
                ShowShearStiffnessWarning = kShear.Value != CombinedWallSectionTO.ShearStiffness?.Value;
            }
            var pShear = CombinedWallSectionTO.SectionType == WallSectionTypeEnum.SOLID_OR_PILES || CombinedWallSectionTO.SectionType == WallSectionTypeEnum.SOLID_OR_PILES ?
                FormulasLibrary.FormulasLibrary.CalculateShearResistanceForPiles(CombinedWallSectionTO) :
                FormulasLibrary.FormulasLibrary.CalculateShearResistanceForSheetPiles(CombinedWallSectionTO);
            if (pShear != null && CombinedWallSectionTO?.ShearResistance?.Value != 0)
            {
                ShowShearResistanceWarning = pShear.Value != CombinedWallSectionTO.ShearResistance?.Value;
            }
        }

        /// <summary>
        /// Each stored value is written back through its own setter so that every bound field is
        /// notified. IsInitialAssignment stops the resets from running if a setter gets past its
        /// equality check.
        /// </summary>
        private void SetCombinedWallSectionHelperPropertiesSheetPiles()
        {
            CrimpsStep = CombinedWallSectionTO.CrimpsStep;
            CrimpShearStiffness = CombinedWallSectionTO.CrimpShearStiffness;
            CrimpShearResistance = CombinedWallSectionTO.CrimpShearResistance;
            CrimpsStepOnJoints = CombinedWallSectionTO.CrimpsStepOnJoints;
            SelectedSheetPileSection = CombinedWallSectionTO.SheetPileProfile;
        }

        /// <summary>
        /// Uses the same write-back as the sheet pile group, for the mortar and pile inputs.
        /// Offsetted is included because it also resets both results.
        /// </summary>
        private void SetCombinedWallSectionHelperPropertiesSolidOrPiles()
        {
            ShearModulusOfMortar = CombinedWallSectionTO.ShearModulusOfMortar;
            LimitShearStrengthOfMortar = CombinedWallSectionTO.LimitShearStrengthOfMortar;
            ConcreteDiameter = CombinedWallSectionTO.ConcreteDiameter;
            ConcreteSpacing = CombinedWallSectionTO.ConcreteSpacing;
            ConcreteDistance = CombinedWallSectionTO.ConcreteDistance;
            Offsetted = CombinedWallSectionTO.Offsetted;
        }

        /// <summary>
        /// Skipped while a section is being loaded. Otherwise a new zero PhysicalUnitWeight is
        /// stored with the programmatic flag on, so the stiffness warning switches off.
        /// CheckIfShowWarnings also ignores a zero value.
        /// </summary>
        private void SetShearStiffnessValueToZero()
        {
            if (IsInitialAssignment) return;
            IsValueAssignedProgrammatically = true;
            ShearStiffness = new PhysicalUnitWeight() { Value = 0 };
            IsValueAssignedProgrammatically = false;
        }

        /// <summary>
        /// This follows the same pattern for resistance and stores a zero PhysicalPressure.
        /// </summary>
        private void SetShearResistanceValueToZero()
        {
            if (IsInitialAssignment) return;
            IsValueAssignedProgrammatically = true;
            ShearResistance = new PhysicalPressure() { Value = 0 };
            IsValueAssignedProgrammatically = false;
        }

        /// <summary>
        /// if user wants to modifiy some section properties, in addition to length, if there are rebars associated how to manage the modification?
        /// this method check the contraint
        /// </summary>
        /// <param name="_w"></param>
        /// <returns></returns>
        private bool CheckIfReinforcementElement(CombinedWallSectionTO _w, ref string elements)
        {
            // Builds the list of conflicting elements in retString and counts them in nrebars. The
            // ref parameter receives the text, and the return value is true when at least one
            // element was listed.
            string retString = "";
            int nrebars = 0;
            // First pass: elements that use this section by Id and have longitudinal
            // reinforcement. These are listed when the section is sheet piles or has a steel type.
            // The header text is added once, before the first name.
            foreach (CombinedWallElement elem in ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsInProject())
            {
                if (elem.Section.Id == _w.Id && elem.ReinforcementCage != null && elem.ReinforcementCage.LongitudinalReinforcements.Count > 0)
                {
                    if (_w.SectionType == WallSectionTypeEnum.SHEETPILES || _w.SteelSectionType != SteelSectionTypeEnum.None)
                    {
                        if (nrebars == 0)
                            retString += WallSectionsCatalogRes.Message_Reinforced_Elements;
                        retString += " <" + elem.Name + ">";
                        nrebars++;
                    }
                }
            }

            // Second pass: reinforced elements of a SOLID_OR_PILES section are checked for
            // overlapping piles.
            foreach (CombinedWallElement elem in ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsInProject())
            {
                if (elem.Section.Id == _w.Id && elem.ReinforcementCage != null && elem.ReinforcementCage.LongitudinalReinforcements.Count > 0
                    && _w.SectionType == WallSectionTypeEnum.SOLID_OR_PILES)
                {
                    double Hpile = (double)_w.ConcreteSpacing;
                    double tpile = (double)_w.ConcreteDistance;
                    double Dpile = (double)_w.ConcreteDiameter;
                    // The cross distance is t for aligned piles. For offset rows it is sqrt(t^2 +
                    // (H/2)^2). For example, H=0.8 and t=0.3 give 0.5 when offset and 0.3 when
                    // aligned. Both are below D=0.6, so either layout is reported as overlapping.
                    double Ycross = _w.Offsetted ? Math.Sqrt(Math.Pow(tpile, 2) + Math.Pow(Hpile / 2, 2)) : tpile;
                    if (Ycross < Dpile)
                    {
                        retString += " <" + elem.Name + "> " + WallSectionsCatalogRes.Message_Overlapping_Piles_Cwall;
                        nrebars++;
                    }
                }
            }
            elements = retString;
            return nrebars > 0;
        }

        /// <summary>
        /// This validates one section of the list; OK and Apply run it on every entry, because they
        /// commit the whole list. Missing required values silently block the commit. Only the pile
        /// cross distance and the reinforcement conflicts show messages.
        /// </summary>
        public bool CheckIfCanCommit(CombinedWallSectionTO _combinedWallSectionTO)
        {
            bool can_commit = true;

            // A null entry cannot be committed, and no message is shown for it.
            if (_combinedWallSectionTO == null)
                return false;

            if (_combinedWallSectionTO.SectionType == WallSectionTypeEnum.SOLID_OR_PILES)
            {
                // Shows the message but keeps checking, so the other rules still run for the same
                // section.
                if (_combinedWallSectionTO.ConcreteDistance == null || _combinedWallSectionTO.ConcreteDistance.Value == null || _combinedWallSectionTO.ConcreteDistance.Value <= 0)
                {
                    MessageBox.Show(
                        CombinedWallSectionsCatalogRes.Message_ZeroPileCrossDistance,
                        CombinedWallSectionsCatalogRes.Message_CalculateKsPsCaption);
                    can_commit = false;
                }
                // A Solid concrete type needs a material and a thickness. Any other type except
                // None needs a diameter, spacing and material.
                if (_combinedWallSectionTO.ConcreteSectionType != ConcreteSectionTypeEnum.None)
                {
                    if (_combinedWallSectionTO.ConcreteSectionType == ConcreteSectionTypeEnum.Solid)
                    {
                        if (_combinedWallSectionTO.ConcreteMaterial == null)
                            can_commit = false;
                        if (_combinedWallSectionTO.ConcreteThickness == null || !_combinedWallSectionTO.ConcreteThickness.Value.HasValue)
                            can_commit = false;
                    }
                    if (_combinedWallSectionTO.ConcreteSectionType != ConcreteSectionTypeEnum.Solid)
                    {
                        if (_combinedWallSectionTO.ConcreteDiameter == null || !_combinedWallSectionTO.ConcreteDiameter.Value.HasValue)
                            can_commit = false;
                        if (_combinedWallSectionTO.ConcreteSpacing == null || !_combinedWallSectionTO.ConcreteSpacing.Value.HasValue)
                            can_commit = false;
                        if (_combinedWallSectionTO.ConcreteMaterial == null)
                            can_commit = false;
                    }
                }
                // Every steel type except None needs a steel material. I, CC and C also need a
                // spacing and a section. O and BAR also need a diameter, thickness and spacing.
                // Any other steel value is checked only for its material.
                if (_combinedWallSectionTO.SteelSectionType != SteelSectionTypeEnum.None)
                {
                    if (_combinedWallSectionTO.SteelMaterial == null)
                        can_commit = false;
                    if (_combinedWallSectionTO.SteelSectionType == SteelSectionTypeEnum.I)
                    {
                        if (_combinedWallSectionTO.SteelSpacing == null || !_combinedWallSectionTO.SteelSpacing.Value.HasValue)
                            can_commit = false;
                        if (_combinedWallSectionTO.SteelSection == null)
                            can_commit = false;
                    }
                    if (_combinedWallSectionTO.SteelSectionType == SteelSectionTypeEnum.CC)
                    {
                        if (_combinedWallSectionTO.SteelSpacing == null || !_combinedWallSectionTO.SteelSpacing.Value.HasValue)
                            can_commit = false;
                        if (_combinedWallSectionTO.SteelSection == null)
                            can_commit = false;
                    }
                    if (_combinedWallSectionTO.SteelSectionType == SteelSectionTypeEnum.C)
                    {
                        if (_combinedWallSectionTO.SteelSpacing == null || !_combinedWallSectionTO.SteelSpacing.Value.HasValue)
                            can_commit = false;
                        if (_combinedWallSectionTO.SteelSection == null)
                            can_commit = false;
                    }
                    if (_combinedWallSectionTO.SteelSectionType == SteelSectionTypeEnum.O)
                    {
                        if (_combinedWallSectionTO.SteelODiameter == null || !_combinedWallSectionTO.SteelODiameter.Value.HasValue)
                            can_commit = false;
                        if (_combinedWallSectionTO.SteelOThickness == null || !_combinedWallSectionTO.SteelOThickness.Value.HasValue)
                            can_commit = false;
                        if (_combinedWallSectionTO.SteelSpacing == null || !_combinedWallSectionTO.SteelSpacing.Value.HasValue)
                            can_commit = false;
                    }
                    if (_combinedWallSectionTO.SteelSectionType == SteelSectionTypeEnum.BAR)
                    {

                        if (_combinedWallSectionTO.SteelODiameter == null || !_combinedWallSectionTO.SteelODiameter.Value.HasValue)
                            can_commit = false;
                        if (_combinedWallSectionTO.SteelOThickness == null || !_combinedWallSectionTO.SteelOThickness.Value.HasValue)
                            can_commit = false;
                        if (_combinedWallSectionTO.SteelSpacing == null || !_combinedWallSectionTO.SteelSpacing.Value.HasValue)
                            can_commit = false;
                    }
                }
                // A concrete lagging needs a concrete material, and a wood lagging needs a wood
                // material. Any other lagging type adds no rule.
                if (_combinedWallSectionTO.HasLagging)
                {
                    if (_combinedWallSectionTO.LaggingMaterialType == LaggingMaterialTypeEnum.CONCRETE
                        && _combinedWallSectionTO.LaggingConcreteMaterial == null)
                    {
                        can_commit = false;
                    }
                    if (_combinedWallSectionTO.LaggingMaterialType == LaggingMaterialTypeEnum.WOOD
                        && _combinedWallSectionTO.LaggingWoodMaterial == null)
                    {
                        can_commit = false;
                    }

                }
            }
            else if (_combinedWallSectionTO.SectionType == WallSectionTypeEnum.SHEETPILES)
            {
                // A sheet pile section needs a profile. For U profiles, each reduction factor that
                // is present must lie between 0 and 1 inclusive. For example, 1.2 blocks the
                // commit, while 0, 1 or a missing factor passes.
                if (_combinedWallSectionTO.SheetPileProfile == null)
                {
                    can_commit = false;
                }
                else
                {
                    if (_combinedWallSectionTO.SheetPileProfile.Shape == "U")              //for now only U shape are acceptable
                    {
                        if (_combinedWallSectionTO.ReducingFactorForStiffness != null)
                        {
                            if (_combinedWallSectionTO.ReducingFactorForStiffness.Value != null)
                            {
                                if (_combinedWallSectionTO.ReducingFactorForStiffness.Value < 0 || _combinedWallSectionTO.ReducingFactorForStiffness.Value > 1)
                                {
                                    can_commit = false;
                                }
                            }
                        }
                        if (_combinedWallSectionTO.ReducingFactorForStrength != null)
                        {
                            if (_combinedWallSectionTO.ReducingFactorForStrength.Value != null)
                            {
                                if (_combinedWallSectionTO.ReducingFactorForStrength.Value < 0 || _combinedWallSectionTO.ReducingFactorForStrength.Value > 1)
                                {
                                    can_commit = false;
                                }
                            }
                        }
                    }
                }
            }
            else if (_combinedWallSectionTO.SectionType == WallSectionTypeEnum.GENERIC)

            {
                // A GENERIC section needs a custom material and values for inertia, distance and
                // area.
                if (_combinedWallSectionTO.CustomMaterial == null ||
                    _combinedWallSectionTO.CustomInertia == null ||
                        !_combinedWallSectionTO.CustomInertia.Value.HasValue ||
                    _combinedWallSectionTO.CustomDistance == null ||
                        !_combinedWallSectionTO.CustomDistance.Value.HasValue ||
                    _combinedWallSectionTO.CustomArea == null ||
                        !_combinedWallSectionTO.CustomArea.Value.HasValue)
                {
                    can_commit = false;
                }
            }

            // Abbiamo pure bisogno si controllare il rinforzo
            String NotOkRebarsList = "";
            // The reinforcement check runs for every section type. When it reports elements, their
            // list is shown and the commit is blocked.
            if (CheckIfReinforcementElement(_combinedWallSectionTO, ref NotOkRebarsList))
            {
                MessageBox.Show(WallSectionsCatalogRes.Message_Reinforced_Elements + NotOkRebarsList);
                can_commit = false;
            }

            return can_commit;
        }

        public void SetSheetPileSection(SheetPileSection sheetPileSection)
        {
            // Writes the profile directly to the section and bypasses SelectedSheetPileSection, so
            // the shear results are not reset. Only the whole section's notification is raised.
            CombinedWallSectionTO.SheetPileProfile = sheetPileSection;
            RaisePropertyChanged(CombinedWallSectionTOPropertyName);
        }
        #endregion
    }
}
