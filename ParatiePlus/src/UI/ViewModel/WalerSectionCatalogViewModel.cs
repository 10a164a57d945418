/*
 * Backs a dialog that edits the catalogue of waler sections: it loads the stored sections and the
 * H and C steel profile lists from the service locator, tracks one selected section, and lets the
 * user add or delete sections. OK and Apply both run one apply step. That step checks the selected
 * section's required data and, when reinforcement verification is on for a rectangular section,
 * checks how the covers and diameters fit together. It then registers a list-modification action
 * with the command manager and calls the caller's callback. SetView must run before any command
 * that touches the view, because Init and OK/Cancel read or close it.
 */
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.ViewModel
{
    public class WalerSectionCatalogViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Window this model drives; Init writes its list box selection, OK and Cancel close it,
        /// and Cancel then clears it.
        /// </summary>
        private WalerSectionCatalogView _view;
        /// <summary>
        /// Invoked at the end of every successful apply (OK or Apply), after the modification
        /// action has been registered.
        /// </summary>
        private Action callback;

        public const string WalerSectionTOListPropertyName = "WalerSectionTOList";
        /// <summary>
        /// The editable list of sections; the whole list is sent to the modification action on
        /// apply.
        /// </summary>
        private ObservableCollection<WalerSectionTO> _WalerSectionTOList = new ObservableCollection<WalerSectionTO>();

        public const string WalerSectionTOPropertyName = "WalerSectionTO";
        /// <summary>
        /// Selected section; validation, the reinforcement checks and the area updates all work on
        /// it alone.
        /// </summary>
        private WalerSectionTO _WalerSectionTO = null;

        public const string WalerSectionTypesPropertyName = "WalerSectionTypes";

        public const string SteelProfileHListPropertyName = "SteelProfileHList";
        /// <summary>
        /// Profiles offered for H-shaped steel sections; Init rebuilds it from the section service.
        /// </summary>
        private ObservableCollection<BeamSection> _steelProfileHList = new ObservableCollection<BeamSection>();

        public const string SteelProfileCListPropertyName = "SteelProfileCList";
        /// <summary>
        /// Profiles offered for C-shaped steel sections; Init checks this list before the H list
        /// when it re-points a section's profile.
        /// </summary>
        private ObservableCollection<BeamSection> _steelProfileCList = new ObservableCollection<BeamSection>();
        
        public const string IncludeArmaturePropertyName = "IncludeArmature";
        /// <summary>
        /// When true and the selected section is rectangular, apply also runs the cover and
        /// diameter checks.
        /// </summary>
        private bool _includeArmature = false;

        public const string IsIncludeArmatureVisiblePropertyName = "IsIncludeArmatureVisible";
        private bool _isIncludeArmatureVisible = false;

        /// <summary>
        /// Command fields start null and are created on first access by their getters, so each
        /// command object is built once per view model.
        /// </summary>
        private RelayCommand _addWalerSectionCommand = null;
        private RelayCommand _deleteWalerSectionCommand = null;

        private RelayCommand _okCommand = null;
        private RelayCommand _applyCommand = null;
        private RelayCommand _cancelCommand = null;
        /// <summary>
        /// Only debug traces of command execution are written through this logger.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof( WalerSectionCatalogViewModel));
        public WalerSectionCatalogViewModel()
        {

        }

        /// <summary>
        /// Needs the view before Init, since Init may set the list box's selected index. The flags
        /// are set after Init, so they override whatever Init leaves behind.
        /// </summary>
        public void SetView(WalerSectionCatalogView view, WalerSectionTO walerSectionTO, bool verificationIncluded = false, bool isTagArmatureVisible = true)
        {
            _view = view;
            // The view binds to this instance, so every property below is read by the window's
            // bindings.
            _view.DataContext = this;

            this.Init(walerSectionTO);
            this.IncludeArmature = verificationIncluded;
            this.IsIncludeArmatureVisible = isTagArmatureVisible;
        }

        /// <summary>
        /// The view's Loaded handler hands itself over with this form; the caller's section, flags
        /// and callback stay as SetView above set them.
        /// </summary>
        public void SetView(WalerSectionCatalogView view)
        {
            _view = view;
        }

        /// <summary>
        /// Replaces any earlier callback; only one is kept.
        /// </summary>
        public void SetCallback(Action callback)
        {
            this.callback = callback;
        }

        /// <summary>
        /// Rebuilds every list from the services and then picks a selection. With no section given
        /// and a non-empty list, the first section is chosen. With a given section found in the
        /// list, that one is chosen. Otherwise nothing is selected; an empty list with a null
        /// section ends the same way, since IndexOf returns -1.
        /// </summary>
        public void Init(WalerSectionTO walerSectionTO)
        {
            var walerTOs = WalerSectionTO.CreateTOList(ServiceLocator.WalerService.GetWalerSections());
            this.WalerSectionTOList = new ObservableCollection<WalerSectionTO>();
            // The setter ignores null, so this line leaves the previous selection in place; a new
            // one is chosen further down.
            this.WalerSectionTO = null;

            var hSteelProfiles = ServiceLocator.SectionService.GetIBeamSectionsList();
            this.SteelProfileHList = new ObservableCollection<BeamSection>();
            // A null result from the service leaves an empty list rather than throwing.
            if (hSteelProfiles != null)
            {
                foreach(var iBeamSection in hSteelProfiles)
                {
                    this.SteelProfileHList.Add(iBeamSection);
                }
            }
            
            var cSteelProfiles = ServiceLocator.SectionService.GetCBeamSectionsList();
            this.SteelProfileCList = new ObservableCollection<BeamSection>();
            if (cSteelProfiles != null)
            {
                foreach (var cBeamSection in cSteelProfiles)
                {
                    this.SteelProfileCList.Add(cBeamSection);
                }
            }


            if (walerTOs != null)
            {
                foreach (var wall in walerTOs)
                    this.WalerSectionTOList.Add(wall);
            }

            // The backing field is written directly and the change raised by hand, and the method
            // returns before the list box index is touched.
            if (this.WalerSectionTOList.Count > 0 && walerSectionTO == null)
            {
                _WalerSectionTO = this.WalerSectionTOList[0];
                this.RaisePropertyChanged(WalerSectionTOPropertyName);
                return;
            }

            // Matching uses IndexOf, which relies on the section type's equality, so the given
            // section need not be the very same instance as the one in the reloaded list.
            var index = this.WalerSectionTOList.IndexOf(walerSectionTO);
            if (index != -1)
            {
                // Set before the selection property changes, so the list box already points at the
                // right row when bindings refresh.
                _view.listBoxWallSections.SelectedIndex = index;
                var walerSectionPreSelected = this.WalerSectionTOList[index];
                if (walerSectionPreSelected.SteelProfile != null)
                {
                    // The profile is swapped for the matching instance held in the freshly built C
                    // or H list, so the profile selector can find it among its items. When it
                    // matches neither list, the existing profile object is kept.
                    int cIndex = this.SteelProfileCList.IndexOf(walerSectionPreSelected.SteelProfile);
                    int hIndex = this.SteelProfileHList.IndexOf(walerSectionPreSelected.SteelProfile);
                    if (cIndex > -1)
                    {
                        walerSectionPreSelected.SteelProfile = this.SteelProfileCList[cIndex];
                    }
                    else if (hIndex > -1)
                    {
                        walerSectionPreSelected.SteelProfile = this.SteelProfileHList[hIndex];
                    }
                }
                _WalerSectionTO = walerSectionPreSelected;
                this.RaisePropertyChanged(WalerSectionTOPropertyName);
            }
        }

        public ObservableCollection<WalerSectionTO> WalerSectionTOList
        {
            get
            {
                return this._WalerSectionTOList;
            }

            set
            {
                // Each list setter replaces the whole collection and raises a change under its
                // constant name, so bindings must re-read the collection rather than rely only on
                // item notifications.
                this.Set<ObservableCollection<WalerSectionTO>>(WalerSectionTOListPropertyName, ref this._WalerSectionTOList, value, false);
            }
        }

        public WalerSectionTO WalerSectionTO
        {
            get
            {
                return this._WalerSectionTO;
            }

            // Setting null is ignored, so the selection stays on the last section.
            set
            {
                // Because null never reaches the field, clearing the list box selection keeps the
                // last section as the edit target.
                if (value != null)
                {
                    var destination = value.SteelProfile;

                    this.Set<WalerSectionTO>(WalerSectionTOPropertyName, ref this._WalerSectionTO, value, false);
                }
            }
        }
        /// <summary>
        /// Read from the section service on every get; no copy is cached here.
        /// </summary>
        public List<WalerSectionTypeEnum> WalerSectionTypes => ServiceLocator.SectionService.GetWalerSectionTypes();

        public ObservableCollection<BeamSection> SteelProfileHList
        {
            get
            {
                return this._steelProfileHList;
            }

            set
            {
                this.Set<ObservableCollection<BeamSection>>(SteelProfileHListPropertyName, ref this._steelProfileHList, value, false);
            }
        }

        public ObservableCollection<BeamSection> SteelProfileCList
        {
            get
            {
                return this._steelProfileCList;
            }

            set
            {
                this.Set<ObservableCollection<BeamSection>>(SteelProfileCListPropertyName, ref this._steelProfileCList, value, false);
            }
        }

        public bool IncludeArmature
        {
            get
            {
                return this._includeArmature;
            }
            set
            {
                // Set by SetView from its verificationIncluded argument and bindable afterwards;
                // apply reads it each time it runs.
                this.Set<bool>(IncludeArmaturePropertyName, ref this._includeArmature, value, false);
            }
        }

        public bool IsIncludeArmatureVisible
        {
            get
            {
                return this._isIncludeArmatureVisible;
            }
            set
            {
                // Only decides whether the armature option is shown; it plays no part in
                // validation.
                this.Set<bool>(IsIncludeArmatureVisiblePropertyName, ref this._isIncludeArmatureVisible, value, false);
            }
        }


        /**********************************/
        #region RelayCommand
        public RelayCommand AddWalerSectionCommand
        {
            get
            {
                if (_addWalerSectionCommand == null)
                {
                    _addWalerSectionCommand = new RelayCommand(ExecuteAddWalerSectionCommand);
                }
                return _addWalerSectionCommand;
            }
        }

        /// <summary>
        /// Adds a 0.25 by 0.25 rectangular section with a fresh identifier and no concrete
        /// material, then makes it the selection. It therefore fails validation until a material is
        /// chosen.
        /// </summary>
        private void ExecuteAddWalerSectionCommand()
        {
            logger.Debug("ExecuteAddWalerSectionCommand");

            var newWalerDefault = new WalerSectionTO(GuidGenerator.GenerateNewGuid());
            if (this.WalerSectionTOList.Count > 0)
            {
                newWalerDefault.Name = "new waler section";
                newWalerDefault.WalerSectionType = WalerSectionTypeEnum.RECTANGULAR;
                newWalerDefault.ConcreteMaterial = null;
                newWalerDefault.Width = new PhysicalLength(0.25);
                newWalerDefault.Height = new PhysicalLength(0.25);
            }
            else
            {
                newWalerDefault.Name = "new waler section";
                newWalerDefault.WalerSectionType = WalerSectionTypeEnum.RECTANGULAR;
                newWalerDefault.ConcreteMaterial = null;
                newWalerDefault.Width = new PhysicalLength(0.25);
                newWalerDefault.Height = new PhysicalLength(0.25);          
            }

            // Added before being selected, so the list already holds the section when the
            // selection change reaches the list box.
            this.WalerSectionTOList.Add(newWalerDefault);
            this.WalerSectionTO = newWalerDefault;
        }

        public RelayCommand DeleteWalerSectionCommand
        {
            get
            {
                if (_deleteWalerSectionCommand == null)
                {
                    _deleteWalerSectionCommand = new RelayCommand(ExecuteDeleteWalerSectionCommand);
                }
                return _deleteWalerSectionCommand;
            }
        }

        /// <summary>
        /// The last remaining section cannot be deleted; the user gets a warning and the list is
        /// unchanged.
        /// </summary>
        private void ExecuteDeleteWalerSectionCommand()
        {
            logger.Debug("ExecuteDeleteWalerSectionCommand");

            if (this.WalerSectionTOList != null && this.WalerSectionTOList.Count == 1)
            {
                string message = WallSectionsCatalogRes.Message_DeleteWarningMessage;
                string caption = WallSectionsCatalogRes.Message_DeleteWarningCaption;
                System.Windows.MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Removal is skipped when nothing is selected; after removal the first remaining
            // section is selected, since the setter ignores null.
            if (this.WalerSectionTO != null)
            {
                // Removal goes through the collection, so the list box updates at once; nothing is
                // persisted until apply.
                this.WalerSectionTOList.Remove(this.WalerSectionTO);
                this.WalerSectionTO = this.WalerSectionTOList.FirstOrDefault();
            }
        }

        public RelayCommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    _okCommand = new RelayCommand(ExecuteOkCommand);
                }
                return _okCommand;
            }
        }

        /// <summary>
        /// The window closes only when apply succeeds; on any failed check it stays open with the
        /// user's edits.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");

            if (ApplyModification())
            {
                _view.Close();
            };
        }

        public RelayCommand ApplyCommand
        {
            get
            {
                if (_applyCommand == null)
                {
                    _applyCommand = new RelayCommand(ExecuteApplyCommand);
                }
                return _applyCommand;
            }
        }

        /// <summary>
        /// Same apply as OK but keeps the window open, so the user can keep editing after a
        /// successful apply.
        /// </summary>
        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");

            this.ApplyModification();
        }

        /// <summary>
        /// Checks only the currently selected section, not every section in the list. No selection
        /// counts as valid. Every type other than RECTANGULAR is treated as steel and needs a steel
        /// material and a profile. A rectangular section needs a concrete material, a width and a
        /// height. All missing fields are gathered into one bulleted warning.
        /// </summary>
        private bool ValidateEnabledSections()
        {
            if (this.WalerSectionTO == null)
            {
                return true;
            }

            var missingProperties = new List<string>();

            var isConcrete = this.WalerSectionTO.WalerSectionType == WalerSectionTypeEnum.RECTANGULAR;
            var isSteel = !isConcrete;

            if (isConcrete)
            {
                if (this.WalerSectionTO.ConcreteMaterial == null)
                {
                    missingProperties.Add(ParatiePlusLocalization.WalerSectionsCatalogRes.Material);
                }
                
                if (this.WalerSectionTO.Width?.Value == null)
                {
                    missingProperties.Add(ParatiePlusLocalization.WalerSectionsCatalogRes.Width);
                }

                if (this.WalerSectionTO.Height?.Value == null)
                {
                    missingProperties.Add(ParatiePlusLocalization.WalerSectionsCatalogRes.Height);
                }
            }
            if (isSteel)
            {
                if (this.WalerSectionTO.SteelMaterial == null)
                {
                    missingProperties.Add(ParatiePlusLocalization.WalerSectionsCatalogRes.Material);
                }
                
                if (this.WalerSectionTO.SteelProfile == null)
                {
                    missingProperties.Add(ParatiePlusLocalization.WalerSectionsCatalogRes.Section);
                }
            }


            if (missingProperties.Count > 0)
            {
                MessageBox.Show($"{ParatiePlusLocalization.GlobalRes.MessageBox_VerificationDataForWalerAreMissing}\n\n{string.Join("\n", missingProperties.Select(x => $"• {x}"))}", ParatiePlusLocalization.GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            return true;
        }
        public RelayCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new RelayCommand(ExecuteCancelCommand);
                }
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Closes without applying and without invoking the callback; edits made since the last
        /// apply are dropped from the registered action.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");

            _view.Close();
            // After this, any view-dependent call such as OK or UpdateProfileListSelected's list
            // box sync has no window to act on until SetView runs again.
            _view = null;
        }
        #endregion      
        /**********************/
        private bool ApplyModification()
        {
            // Runs the basic required-field check first, then the reinforcement checks, then
            // registration. The first failure shows a warning and returns false, so nothing is
            // registered and the callback is not invoked.
            logger.Debug("Applying Waler section modifications");
            if (!this.ValidateEnabledSections())
            {
                return false;
            }

            //verification
            if (this.IncludeArmature && this.WalerSectionTO?.WalerSectionType == WalerSectionTypeEnum.RECTANGULAR)
            {
                // All four groups must be filled in before any arithmetic, because the reads that
                // follow take .Value.Value without null checks.
                bool isRebarGuideInformationPopulated =
                this.WalerSectionTO.RebarCover?.Value != null && 
                this.WalerSectionTO.RebarDiameter?.Diameter?.Value != null;

                bool isStirrupsInformationPopulated =
                   this.WalerSectionTO.StirrupsDiameter?.Diameter?.Value != null &&
                   this.WalerSectionTO.StirrupsCover?.Value != null;

                bool isWidthPopulated = this.WalerSectionTO.Width?.Value != null;

                bool isStirrupsGuideInformationPopulated =
                this.WalerSectionTO.StirrupsStep?.Value != null &&
                this.WalerSectionTO.StirrupsNumber?.Value != null;

                if (!isRebarGuideInformationPopulated || !isStirrupsInformationPopulated || !isStirrupsGuideInformationPopulated || !isWidthPopulated)
                {
                    System.Windows.MessageBox.Show(
                        ParatiePlusLocalization.GlobalRes.MessageBox_VerificationDataForWalerAreMissing,
                        ParatiePlusLocalization.GlobalRes.MessageBox_Warning,
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                    return false;
                }

                
                double rebarCoverValue = this.WalerSectionTO.RebarCover.Value.Value;
                double stirrupCoverValue = this.WalerSectionTO.StirrupsCover.Value.Value;
                double rebarDiameter = this.WalerSectionTO.RebarDiameter.Diameter.Value.Value;
                double stirrupDiameter = this.WalerSectionTO.StirrupsDiameter.Diameter.Value.Value;
                // Worked values used below: stirrup cover 0.03, stirrup diameter 0.008, rebar
                // diameter 0.016, width 0.25. That gives a half width of 0.125 and an innermost
                // rebar axis depth of 0.03 + 0.008 + 0.008 = 0.046.
                double halfWallWidth = this.WalerSectionTO.Width.Value.Value / 2;

                //Stirrups
                if (stirrupCoverValue + stirrupDiameter + rebarDiameter / 2 > halfWallWidth)
                {
                    System.Windows.MessageBox.Show(
                    ParatiePlusLocalization.ReinfLongitRectPropertyRes.WarningStirrupsCoverTooBig,
                    ParatiePlusLocalization.GlobalRes.MessageBox_Warning,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                    return false;
                }

                // The stirrup cover must be at least half the stirrup diameter; with the example
                // values, 0.03 against 0.004 passes.
                if (stirrupCoverValue < stirrupDiameter / 2)
                {
                    System.Windows.MessageBox.Show(
                    ParatiePlusLocalization.ReinfLongitRectPropertyRes.WarningStirrupsCoverTooSmall,
                    ParatiePlusLocalization.GlobalRes.MessageBox_Warning,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                    return false;
                }

                //Rebar cover related to half the waler width
                    if (rebarCoverValue > halfWallWidth)
                {
                    System.Windows.MessageBox.Show(
                                        ParatiePlusLocalization.WalerSectionsCatalogRes.RebarMaximumAllowable,
                        ParatiePlusLocalization.GlobalRes.MessageBox_Warning,
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                    return false;
                }

                //Rebar cover must include the stirrup depth
                if (rebarCoverValue < stirrupCoverValue + stirrupDiameter + rebarDiameter / 2)
                {
                    System.Windows.MessageBox.Show(
                                        ParatiePlusLocalization.WalerSectionsCatalogRes.RebarMinimumAllowable,
                        ParatiePlusLocalization.GlobalRes.MessageBox_Warning,
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                    this.WalerSectionTO.RebarCover = new PhysicalLength(stirrupCoverValue + stirrupDiameter + rebarDiameter / 2);
                    RaisePropertyChanged(WalerSectionTOPropertyName);
                    return false;
                }
            }

            // Hands the entire list, including additions and deletions, to the command manager as
            // one action; the callback runs only after that.
            CommandManager.RegisterActionRequest(new ModifyWalerSectionsListAction(this.WalerSectionTOList));
            callback?.Invoke();

            return true;
        }

        /// <summary>
        /// Sets the rebar area to the count times the area of one bar, pi times the squared half
        /// diameter. For example, a diameter of 0.02 and a count of 4 give pi × 0.0001 × 4 ≈
        /// 0.001257. Any missing diameter or count leaves the previous area untouched.
        /// </summary>
        public void UpdateRebarsArea()
        {
            if (this.WalerSectionTO != null)
            {
                if (this.WalerSectionTO.RebarDiameter != null && this.WalerSectionTO.RebarDiameter.Diameter != null)
                {
                    if (this.WalerSectionTO.RebarDiameter.Diameter.Value.HasValue && this.WalerSectionTO.RebarNumber != null)
                    {
                        if (this.WalerSectionTO.RebarNumber.Value.HasValue)
                        {
                            double squaredRadiusOfRebar = Math.Pow(this.WalerSectionTO.RebarDiameter.Diameter.Value.Value / 2, 2);
                            double areaOfRebar = Math.PI * squaredRadiusOfRebar;
                            this.WalerSectionTO.RebarsArea = new PhysicalArea(areaOfRebar * this.WalerSectionTO.RebarNumber);
                            RaisePropertyChanged(WalerSectionTOPropertyName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same formula as the rebar area, applied to the stirrup diameter and stirrup count; the
        /// result is written to the stirrup area.
        /// </summary>
        public void UpdateStirrupsArea()
        {
            if (this.WalerSectionTO != null)
            {
                if (this.WalerSectionTO.StirrupsDiameter != null && this.WalerSectionTO.StirrupsDiameter.Diameter != null)
                {
                    if (this.WalerSectionTO.StirrupsDiameter.Diameter.Value.HasValue && this.WalerSectionTO.StirrupsNumber != null)
                    {
                        if (this.WalerSectionTO.StirrupsNumber.Value.HasValue)
                        {
                            double squaredRadiusOfRebar = Math.Pow(this.WalerSectionTO.StirrupsDiameter.Diameter.Value.Value / 2, 2);
                            double areaOfRebar = Math.PI * squaredRadiusOfRebar;
                            this.WalerSectionTO.StirrupsArea = new PhysicalArea(areaOfRebar * this.WalerSectionTO.StirrupsNumber);
                            RaisePropertyChanged(WalerSectionTOPropertyName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes bindings on the selected section, then moves the list box to that section's
        /// row. If the selection is not in the list, IndexOf returns -1 and the list box is
        /// cleared. This has no effect on the selection property itself, since its setter ignores
        /// null.
        /// </summary>
        public void UpdateProfileListSelected()
        {
            this.RaisePropertyChanged(WalerSectionTOPropertyName);
            // Without a view or a list, only the property change is raised and the list box is
            // left alone.
            if (this._view?.listBoxWallSections == null || this.WalerSectionTOList == null)
            {
                return;
            }
            var index = this.WalerSectionTOList.IndexOf(this.WalerSectionTO);
            this._view.listBoxWallSections.SelectedIndex = index; 
        }
    }
}
