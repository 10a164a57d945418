/*
 * Backs a WPF dialog for editing the project's material catalog, split into five kinds: steel,
 * concrete, steel rebar, user and wood. Each kind has its own tab (indexes 0, 1, 2, 3, 4), its own
 * observable list and its own selected item. After View is set, one of the two Init overloads must
 * run. The BaseMaterial overload shows a single database record on its own enabled tab; the other
 * loads all five lists from ServiceLocator.MainModelService and keeps a snapshot of each. Add,
 * delete and purge commands change only the in-memory lists, checking
 * ModelAnalyzer.IsCurrentlyUsed against the current project before removing anything. OK and Apply
 * compare the lists with the snapshots and register one ModifyMaterialsListAction with
 * CommandManager only when they differ.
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
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// Drives its view directly: it enables tabs, selects tabs, refreshes the strength grid and
    /// closes the window. View must therefore be assigned before either Init overload, the paste or
    /// the OK command runs.
    /// </summary>
    public class MaterialPropertyViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Shared log4net logger. The add, delete, OK, Apply, Cancel and user-database commands
        /// write a Debug entry with their own name, and a failed clipboard paste logs the exception
        /// message.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(MaterialPropertyViewModel));
        /// <summary>
        /// Set through View. ExecuteCancelCommand sets it to null after closing the window, and
        /// that null is what turns a second Cancel into a no-op.
        /// </summary>
        private MaterialPropertyView _view;

        /// <summary>
        /// Plain pass-through with no change notification; this class reads Tab, dataHor and Close
        /// from the view it holds.
        /// </summary>
        public MaterialPropertyView View
        {
            get
            {
                return _view;
            }
            set
            {
                _view = value;
            }
        }

        /// <summary>
        /// The <see cref="IsDBRecord" /> property's name.
        /// </summary>
        public const string IsDBRecordPropertyName = "IsDBRecord";

        /// <summary>
        /// Defaults to false. Init(BaseMaterial) sets it to true and Init(int, ...) sets it to
        /// false. While it is true, ApplyModification does nothing, so OK only closes the window.
        /// </summary>
        private bool _isDBRecord = false;

        /// <summary>
        /// Sets and gets the IsDBRecord property.
        /// </summary>
        public bool IsDBRecord
        {
            get
            {
                return _isDBRecord;
            }

            set
            {
                Set(IsDBRecordPropertyName, ref _isDBRecord, value);
            }
        }




        /// <summary>
        /// Snapshot of the steel catalog taken by Init(int, ...) through CreateTOList. It is never
        /// bound or edited here; it serves only as the baseline ApplyModification compares
        /// SteelMaterialTOList against, index by index. It stays null until that Init overload
        /// runs.
        /// </summary>
        private List<TransferObject.SteelMaterialTO> steelMaterials;
        /// <summary>
        /// Baseline for SteelRebarMaterialTOList, filled and used the same way as steelMaterials.
        /// </summary>
        private List<TransferObject.SteelRebarMaterialTO> steelRebarMaterials;
        /// <summary>
        /// Baseline for ConcreteMaterialTOList, filled and used the same way as steelMaterials.
        /// </summary>
        private List<TransferObject.ConcreteMaterialTO> concreteMaterials;
        /// <summary>
        /// Baseline for UserMaterialTOList, filled and used the same way as steelMaterials.
        /// </summary>
        private List<TransferObject.UserMaterialTO> userMaterials;
        /// <summary>
        /// Baseline for WoodMaterialTOList, filled and used the same way as steelMaterials.
        /// </summary>
        private List<TransferObject.WoodMaterialTO> woodMaterials;


        /// <summary>
        /// Does no setup. The lists start empty from their field initializers, and View plus one
        /// Init overload must be called before the commands are used.
        /// </summary>
        public MaterialPropertyViewModel()
        {
        }

        /// <summary>
        /// Shows a single database record. Every TabItem in the view's Tab control is disabled
        /// first. Then the tab that matches the runtime type of materialTO is selected and enabled,
        /// and the object becomes that kind's selected item. Types are tested in the order steel
        /// (tab 0), concrete (1), rebar (2), user (3), wood (4), and the first cast that succeeds
        /// wins. A null or unmatched argument leaves every tab disabled and sets no selected item.
        /// The lists and snapshots are not loaded on this path.
        /// </summary>
        public void Init(BaseMaterial materialTO)
        {
            // Set first so that ApplyModification skips its comparison, which would need the
            // snapshot lists that this overload never loads.
            IsDBRecord = true;
            // Items are tested with 'as', so an entry in the tab control that is not a TabItem is
            // skipped instead of throwing.
            foreach (var item in _view.Tab.Items)
            {
                var tab = item as TabItem;
                if (tab != null)
                {
                    tab.IsEnabled = false;
                }
            }

            var steelMaterial = materialTO as SteelMaterialTO;
            if (steelMaterial != null)
            {
                // The tab is selected and then re-enabled by position. The direct cast expects
                // item 0 to be a TabItem, unlike the tolerant loop above.
                _view.Tab.SelectedIndex = 0;
                ((TabItem)_view.Tab.Items[0]).IsEnabled = true;
                SteelMaterialTO = steelMaterial;
            }
            else
            {
                var concreteMaterial = materialTO as ConcreteMaterialTO;
                if (concreteMaterial != null)
                {
                    // Concrete is reached only when the steel cast fails; it maps to tab 1.
                    _view.Tab.SelectedIndex = 1;
                    ((TabItem)_view.Tab.Items[1]).IsEnabled = true;
                    ConcreteMaterialTO = concreteMaterial;
                }
                else
                {
                    var steelRebarMaterial = materialTO as SteelRebarMaterialTO;
                    if (steelRebarMaterial != null)
                    {
                        // Rebar maps to tab 2 and is tried after steel and concrete.
                        _view.Tab.SelectedIndex = 2;
                        ((TabItem)_view.Tab.Items[2]).IsEnabled = true;
                        SteelRebarMaterialTO = steelRebarMaterial;
                    }
                    else
                    {
                        var userMaterial = materialTO as UserMaterialTO;
                        if (userMaterial != null)
                        {
                            // User maps to tab 3, even though it is tested before wood, which sits
                            // on tab 4.
                            _view.Tab.SelectedIndex = 3;
                            ((TabItem)_view.Tab.Items[3]).IsEnabled = true;
                            UserMaterialTO = userMaterial;
                        }
                        else
                        {
                            var woodMaterial = materialTO as WoodMaterialTO;
                            // Wood is the last test. If this cast also fails, the method ends with
                            // every tab disabled and nothing selected.
                            if (woodMaterial != null)
                            {
                                _view.Tab.SelectedIndex = 4;
                                ((TabItem)_view.Tab.Items[4]).IsEnabled = true;
                                WoodMaterialTO = woodMaterial;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the five editable lists for the current project and chooses their selected items.
        /// For each kind it builds a snapshot list with CreateTOList, rebuilds the observable list
        /// by calling CreateTO on every snapshot entry, and selects either the entry whose Id
        /// matches the passed material or, when that argument is null, the first entry. Kinds are
        /// processed in the order steel, concrete, rebar, wood, user. An index other than -1 forces
        /// the tab shown at the end.
        /// </summary>
        public void Init(int index, SteelMaterial steel, ConcreteMaterial concrete, SteelRebarMaterial steelRebar, UserMaterial user, WoodMaterial wood)
        {
            // False makes OK and Apply compare the lists against the snapshots built below.
            IsDBRecord = false;
            //SteelMaterialTOList
            steelMaterials = SteelMaterialTO.CreateTOList(ServiceLocator.MainModelService.GetSteelMaterials());

            // The collection is replaced rather than cleared, so a second Init call starts from a
            // fresh list and not from leftovers.
            SteelMaterialTOList = new ObservableCollection<SteelMaterialTO>();
            // Display entries come from CreateTO on each snapshot entry, in the same order as the
            // snapshot. ApplyModification relies on that shared order when it compares by index.
            foreach (var item in steelMaterials)
            {
                SteelMaterialTOList.Add(SteelMaterialTO.CreateTO(item));
            }
            if (steel != null)
            {
                // A fresh copy is made only to read its Id. The list entry with the same Id is
                // selected, so edits to it are reflected in the list item. When no id matches,
                // nothing is selected.
                SteelMaterialTO steelMaterial = SteelMaterialTO.CreateTO(steel);
                // Every non-null material moves the tab selection. Since kinds are handled steel
                // (0), concrete (1), rebar (2), wood (4), user (3), the last non-null one wins.
                // For example, with concrete and wood given and index -1, the dialog opens on tab
                // 4.
                _view.Tab.SelectedIndex = 0;
                foreach (var item in SteelMaterialTOList)
                {
                    if (steelMaterial.Id == item.Id)
                    {
                        SteelMaterialTO = item;
                        break;
                    }
                }
            }
            else if (SteelMaterialTOList.Count > 0)
            {
                // With no steel argument, the first list entry is selected. An empty list leaves
                // SteelMaterialTO unchanged, which is null on a fresh instance.
                SteelMaterialTO = SteelMaterialTOList[0];
            }

            //ConcreteMaterialTOList
            concreteMaterials = ConcreteMaterialTO.CreateTOList(ServiceLocator.MainModelService.GetConcreteMaterials());
            ConcreteMaterialTOList = new ObservableCollection<ConcreteMaterialTO>();
            foreach (var item in concreteMaterials)
            {
                ConcreteMaterialTOList.Add(ConcreteMaterialTO.CreateTO(item));
            }
            if (concrete != null)
            {
                // Same Id matching as for steel: only the Id of this fresh object is read, and the
                // matching list entry becomes ConcreteMaterialTO. When no Id matches, the previous
                // selection stays.
                ConcreteMaterialTO concreteMaterial = ConcreteMaterialTO.CreateTO(concrete);
                _view.Tab.SelectedIndex = 1;
                foreach (var item in ConcreteMaterialTOList)
                {
                    if (concreteMaterial.Id == item.Id)
                    {
                        ConcreteMaterialTO = item;
                        break;
                    }
                }
            }
            else if (ConcreteMaterialTOList.Count > 0)
            {
                // Without a concrete argument, the first concrete entry is selected if there is
                // one.
                ConcreteMaterialTO = ConcreteMaterialTOList[0];
            }

            //SteelRebarMaterialTOList
            steelRebarMaterials = SteelRebarMaterialTO.CreateTOList(ServiceLocator.MainModelService.GetSteelRebarMaterials());
            SteelRebarMaterialTOList = new ObservableCollection<SteelRebarMaterialTO>();
            foreach (var item in steelRebarMaterials)
            {
                SteelRebarMaterialTOList.Add(SteelRebarMaterialTO.CreateTO(item));
            }
            if (steelRebar != null)
            {
                // Rebar uses the same Id lookup. A non-null rebar argument moves the tab to 2,
                // which wood or user can still override later.
                SteelRebarMaterialTO steelRebarMaterial = SteelRebarMaterialTO.CreateTO(steelRebar);
                _view.Tab.SelectedIndex = 2;
                foreach (var item in SteelRebarMaterialTOList)
                {
                    if (steelRebarMaterial.Id == item.Id)
                    {
                        SteelRebarMaterialTO = item;
                        break;
                    }
                }
            }
            else if (SteelRebarMaterialTOList.Count > 0)
            {
                // Without a rebar argument, the first rebar entry is selected if there is one.
                SteelRebarMaterialTO = SteelRebarMaterialTOList[0];
            }
            //WoodMaterialTOList
            woodMaterials = WoodMaterialTO.CreateTOList(ServiceLocator.MainModelService.GetWoodMaterials());
            WoodMaterialTOList = new ObservableCollection<WoodMaterialTO>();
            foreach (var item in woodMaterials)
            {
                WoodMaterialTOList.Add(WoodMaterialTO.CreateTO(item));
            }
            if (wood != null)
            {
                // Wood is processed before user, so its tab (4) can still be replaced by the user
                // tab (3).
                WoodMaterialTO woodMaterial = WoodMaterialTO.CreateTO(wood);
                _view.Tab.SelectedIndex = 4;
                foreach (var item in WoodMaterialTOList)
                {
                    if (woodMaterial.Id == item.Id)
                    {
                        WoodMaterialTO = item;
                        break;
                    }
                }
            }
            else if (WoodMaterialTOList.Count > 0)
            {
                // Without a wood argument, the first wood entry is selected if there is one.
                WoodMaterialTO = WoodMaterialTOList[0];
            }
            
            //UserMaterialTOList
            userMaterials = UserMaterialTO.CreateTOList(ServiceLocator.MainModelService.GetUserMaterials());
            UserMaterialTOList = new ObservableCollection<UserMaterialTO>();
            foreach (var item in userMaterials)
            {
                UserMaterialTOList.Add(UserMaterialTO.CreateTO(item));
            }
            if (user != null)
            {
                UserMaterialTO userMaterial = UserMaterialTO.CreateTO(user);
                // User is handled last, so a non-null user material decides the tab (3) over every
                // other kind, unless index overrides it.
                _view.Tab.SelectedIndex = 3;
                foreach (var item in UserMaterialTOList)
                {
                    if (userMaterial.Id == item.Id)
                    {
                        UserMaterialTO = item;
                        break;
                    }
                }
            }
            else if (UserMaterialTOList.Count > 0)
            {
                // Without a user argument, the first user entry is selected if there is one.
                UserMaterialTO = UserMaterialTOList[0];
            }

            // -1 keeps the tab chosen from the material arguments; any other value replaces it.
            // For example, Init(2, null, null, null, null, null) opens the rebar tab with the
            // first entry of every non-empty list selected.
            if (index != -1)
            {
                _view.Tab.SelectedIndex = index;
            }

            // The CannotDelete flags are computed getters with no backing field. Their bindings
            // learn the new list counts only through these explicit notifications.
            RaisePropertyChanged(nameof(CannotDeleteSteelMaterial));
            RaisePropertyChanged(nameof(CannotDeleteConcreteMaterial));
            RaisePropertyChanged(nameof(CannotDeleteSteelRebarMaterial));
            RaisePropertyChanged(nameof(CannotDeleteUserMaterial));
            RaisePropertyChanged(nameof(CannotDeleteWoodMaterial));
        }

        #region SteelMaterialTO "property"

        /// <summary>
        /// The <see cref="SteelMaterialTOList" /> property's name.
        /// </summary>
        public const string SteelMaterialTOListPropertyName = "SteelMaterialTOList";

        /// <summary>
        /// Starts as an empty collection, so bindings and CannotDeleteSteelMaterial work before
        /// Init; Init replaces it.
        /// </summary>
        private ObservableCollection<SteelMaterialTO> _steelMaterialTOList = new ObservableCollection<SteelMaterialTO>();

        /// <summary>
        /// Sets and gets the SteelMaterialTOList property.
        /// </summary>
        public ObservableCollection<SteelMaterialTO> SteelMaterialTOList
        {
            get
            {
                return _steelMaterialTOList;
            }

            set
            {
                Set(SteelMaterialTOListPropertyName, ref _steelMaterialTOList, value);
            }
        }

        /// <summary>
        /// The <see cref="SteelMaterialTO" /> property's name.
        /// </summary>
        public const string SteelMaterialTOPropertyName = "SteelMaterialTO";

        /// <summary>
        /// The steel entry selected in the steel tab. The delete command removes it, the paste
        /// writes into its StrengthByThickness, and Init chooses it by Id. It can be null when the
        /// list is empty or after a delete or purge empties it.
        /// </summary>
        private SteelMaterialTO _steelMaterialTO;

        /// <summary>
        /// Sets and gets the SteelMaterialTO property.
        /// </summary>
        public SteelMaterialTO SteelMaterialTO
        {
            get
            {
                return _steelMaterialTO;
            }

            set
            {
                Set(SteelMaterialTOPropertyName, ref _steelMaterialTO, value);
            }
        }
        #endregion SteelMaterialTO "property"
        #region ConcreteMaterialTO "property"

        /// <summary>
        /// The <see cref="ConcreteMaterialTOList" /> property's name.
        /// </summary>
        public const string ConcreteMaterialTOListPropertyName = "ConcreteMaterialTOList";

        /// <summary>
        /// Empty until Init(int, ...) replaces it with entries built from the concrete snapshot.
        /// </summary>
        private ObservableCollection<ConcreteMaterialTO> _concreteMaterialTOList = new ObservableCollection<ConcreteMaterialTO>();

        /// <summary>
        /// Sets and gets the ConcreteMaterialTOList property.
        /// </summary>
        public ObservableCollection<ConcreteMaterialTO> ConcreteMaterialTOList
        {
            get
            {
                return _concreteMaterialTOList;
            }

            set
            {
                Set(ConcreteMaterialTOListPropertyName, ref _concreteMaterialTOList, value);
            }
        }

        /// <summary>
        /// The <see cref="ConcreteMaterialTO" /> property's name.
        /// </summary>
        public const string ConcreteMaterialTOPropertyName = "ConcreteMaterialTO";

        /// <summary>
        /// The selected concrete entry, which the concrete delete command acts on; null when
        /// nothing is selected.
        /// </summary>
        private ConcreteMaterialTO _concreteMaterialTO;

        /// <summary>
        /// Sets and gets the ConcreteMaterialTO property.
        /// </summary>
        public ConcreteMaterialTO ConcreteMaterialTO
        {
            get
            {
                return _concreteMaterialTO;
            }

            set
            {
                Set(ConcreteMaterialTOPropertyName, ref _concreteMaterialTO, value);
            }
        }
        #endregion ConcreteMaterialTO "property"

        #region SteelRebarMaterialTO "property"

        /// <summary>
        /// The <see cref="SteelRebarMaterialTOList" /> property's name.
        /// </summary>
        public const string SteelRebarMaterialTOListPropertyName = "SteelRebarMaterialTOList";

        /// <summary>
        /// Empty until Init(int, ...) replaces it with entries built from the rebar snapshot.
        /// </summary>
        private ObservableCollection<SteelRebarMaterialTO> _steelRebarMaterialTOList = new ObservableCollection<SteelRebarMaterialTO>();

        /// <summary>
        /// Sets and gets the SteelRebarMaterialTOList property.
        /// </summary>
        public ObservableCollection<SteelRebarMaterialTO> SteelRebarMaterialTOList
        {
            get
            {
                return _steelRebarMaterialTOList;
            }

            set
            {
                Set(SteelRebarMaterialTOListPropertyName, ref _steelRebarMaterialTOList, value);
            }
        }

        /// <summary>
        /// The <see cref="SteelRebarMaterialTO" /> property's name.
        /// </summary>
        public const string SteelRebarMaterialTOPropertyName = "SteelRebarMaterialTO";

        /// <summary>
        /// The selected rebar entry, which the rebar delete command acts on; null when nothing is
        /// selected.
        /// </summary>
        private SteelRebarMaterialTO _steelRebarMaterialTO;

        /// <summary>
        /// Sets and gets the SteelRebarMaterialTO property.
        /// </summary>
        public SteelRebarMaterialTO SteelRebarMaterialTO
        {
            get
            {
                return _steelRebarMaterialTO;
            }

            set
            {
                Set(SteelRebarMaterialTOPropertyName, ref _steelRebarMaterialTO, value);
            }
        }
        #endregion SteelRebarMaterialTO "property"
        #region UserMaterialTO "property"
        /// <summary>
        /// The <see cref="UserMaterialTOList" /> property's name.
        /// </summary>
        public const string UserMaterialTOListPropertyName = "UserMaterialTOList";

        /// <summary>
        /// Empty until Init(int, ...) replaces it with entries built from the user snapshot.
        /// </summary>
        private ObservableCollection<UserMaterialTO> _userMaterialTOList = new ObservableCollection<UserMaterialTO>();

        /// <summary>
        /// Sets and gets the UserMaterialTOList property.
        /// </summary>
        public ObservableCollection<UserMaterialTO> UserMaterialTOList
        {
            get
            {
                return _userMaterialTOList;
            }

            set
            {
                Set(UserMaterialTOListPropertyName, ref _userMaterialTOList, value);
            }
        }

        /// <summary>
        /// The <see cref="UserMaterialTO" /> property's name.
        /// </summary>
        public const string UserMaterialTOPropertyName = "UserMaterialTO";

        /// <summary>
        /// The selected user entry, which the user delete command acts on; null when nothing is
        /// selected.
        /// </summary>
        private UserMaterialTO _userMaterialTO;

        /// <summary>
        /// Sets and gets the UserMaterialTO property.
        /// </summary>
        public UserMaterialTO UserMaterialTO
        {
            get
            {
                return _userMaterialTO;
            }

            set
            {
                Set(UserMaterialTOPropertyName, ref _userMaterialTO, value);
            }
        }
        #endregion UserMaterialTO "property"
        #region WoodMaterialTO "property"
        /// <summary>
        /// The <see cref="WoodMaterialTOList" /> property's name.
        /// </summary>
        public const string WoodMaterialTOListPropertyName = "WoodMaterialTOList";

        /// <summary>
        /// Empty until Init(int, ...) replaces it with entries built from the wood snapshot.
        /// </summary>
        private ObservableCollection<WoodMaterialTO> _woodMaterialTOList = new ObservableCollection<WoodMaterialTO>();

        /// <summary>
        /// Sets and gets the WoodMaterialTOList property.
        /// </summary>
        public ObservableCollection<WoodMaterialTO> WoodMaterialTOList
        {
            get
            {
                return _woodMaterialTOList;
            }

            set
            {
                Set(WoodMaterialTOListPropertyName, ref _woodMaterialTOList, value);
            }
        }

        /// <summary>
        /// The <see cref="WoodMaterialTO" /> property's name.
        /// </summary>
        public const string WoodMaterialTOPropertyName = "WoodMaterialTO";

        /// <summary>
        /// The selected wood entry, which the wood delete command acts on; null when nothing is
        /// selected.
        /// </summary>
        private WoodMaterialTO _woodMaterialTO;

        /// <summary>
        /// Sets and gets the WoodMaterialTO property.
        /// </summary>
        public WoodMaterialTO WoodMaterialTO
        {
            get
            {
                return _woodMaterialTO;
            }

            set
            {
                Set(WoodMaterialTOPropertyName, ref _woodMaterialTO, value);
            }
        }
        #endregion WoodMaterialTO "property"

        #region CannotDelete



        /// <summary>
        /// Recomputed from the current count on every read: zero or one entry gives true, two or
        /// more give false. Init raises its change notification after rebuilding the list.
        /// </summary>
        public bool CannotDeleteSteelMaterial
        {
            get { return SteelMaterialTOList.Count <= 1; }
        }
        /// <summary>
        /// Same count rule as for steel, applied to the concrete list.
        /// </summary>
        public bool CannotDeleteConcreteMaterial
        {
            get { return ConcreteMaterialTOList.Count <= 1; }
        }
        /// <summary>
        /// Same count rule as for steel, applied to the rebar list.
        /// </summary>
        public bool CannotDeleteSteelRebarMaterial
        {
            get { return SteelRebarMaterialTOList.Count <= 1; }
        }
        /// <summary>
        /// Same count rule as for steel, applied to the user list.
        /// </summary>
        public bool CannotDeleteUserMaterial
        {
            get { return UserMaterialTOList.Count <= 1; }
        }
        /// <summary>
        /// Same count rule as for steel, applied to the wood list.
        /// </summary>
        public bool CannotDeleteWoodMaterial
        {
            get { return WoodMaterialTOList.Count <= 1; }
        }
        #endregion CannotDelete

        #region SteelStenghtByThickness "property"

        /// <summary>
        /// The <see cref="SteelStenghtByThickness" /> property's name.
        /// </summary>
        public const string SteelStenghtByThicknessPropertyName = "SteelStenghtByThickness";

        /// <summary>
        /// The selected row of the steel strength table. PasteStrengthListFromClipboard uses this
        /// row's position in SteelMaterialTO.StrengthByThickness as the insertion point for pasted
        /// rows.
        /// </summary>
        private SteelStrengthByThickness _steelStenghtByThickness;

        /// <summary>
        /// Sets and gets the SteelStenghtByThickness property.
        /// </summary>
        public SteelStrengthByThickness SteelStenghtByThickness
        {
            get
            {
                return _steelStenghtByThickness;
            }

            set
            {
                Set(SteelStenghtByThicknessPropertyName, ref _steelStenghtByThickness, value);
            }
        }

        #endregion SteelStenghtByThickness "property"




        #region AddSteelMaterialCommand

        /// <summary>
        /// Created on first access and then cached, so the view always binds to one RelayCommand
        /// instance. It is built without a CanExecute predicate, so it is always enabled; the other
        /// commands below follow the same pattern.
        /// </summary>
        private RelayCommand _addSteelMaterialCommand;

        /// <summary>
        /// Gets the AddSteelMaterialCommand.
        /// </summary>
        public RelayCommand AddSteelMaterialCommand
        {
            get
            {
                return _addSteelMaterialCommand
                    ?? (_addSteelMaterialCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteAddSteelMaterialCommand();

                    }));
            }
        }

        /// <summary>
        /// Appends a new steel entry and selects it, so the editor switches straight to the blank
        /// material.
        /// </summary>
        private void ExecuteAddSteelMaterialCommand()
        {
            logger.Debug("ExecuteAddSteelMaterialCommand");
            // The entry gets a fresh id from GuidGenerator, the placeholder name "name", zero
            // elastic modulus and density, and one strength row with zero strength and Fu and
            // thickness 999.
            SteelMaterialTO steel = new SteelMaterialTO(GuidGenerator.GenerateNewGuid());
            if (SteelMaterialTOList.Count > 0)
            {
                steel.Name = "name";
                steel.Elastic = new PhysicalPressure(0);
                steel.Density = new PhysicalUnitWeight(0);
                // Thanks to this row, the material has one strength entry from the start. Because
                // rows are sorted by thickness after a paste, this 999 row ends up after any
                // thinner pasted rows.
                steel.StrengthByThickness.Add(new SteelStrengthByThickness()
                {
                    Fu = new PhysicalPressure(0),
                    Strength = new PhysicalPressure(0),
                    Thickness = new PhysicalLength(999),
                });
            }
            else
            {
                steel.Name = "name";
                steel.Elastic = new PhysicalPressure(0);
                steel.Density = new PhysicalUnitWeight(0);
                steel.StrengthByThickness.Add(new SteelStrengthByThickness()
                {
                    Fu = new PhysicalPressure(0),
                    Strength = new PhysicalPressure(0),
                    Thickness = new PhysicalLength(999),
                });
            }
            // Only the observable list grows; the snapshot does not. ApplyModification then sees a
            // count difference, for example 5 against 4, and registers the change.
            SteelMaterialTOList.Add(steel);
            SteelMaterialTO = steel;
        }
        #endregion //AddSteelMaterialCommand
        #region DeleteSteelMaterialCommand

        private RelayCommand _deleteSteelMaterialCommand;

        /// <summary>
        /// Gets the DeleteSteelMaterialCommand.
        /// </summary>
        public RelayCommand DeleteSteelMaterialCommand
        {
            get
            {
                return _deleteSteelMaterialCommand
                    ?? (_deleteSteelMaterialCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteDeleteSteelMaterialCommand();
                    }));
            }
        }

        /// <summary>
        /// Deletes the selected steel entry. It returns if nothing is selected, shows a warning and
        /// stops if ModelAnalyzer finds the entry in use in the project from
        /// MainModelService.GetProject(), and otherwise asks Yes/No and removes the entry on Yes.
        /// Only the observable list changes; the project model changes only when OK or Apply
        /// registers the list action.
        /// </summary>
        private void ExecuteDeleteSteelMaterialCommand()
        {
            logger.Debug("ExecuteDeleteSteelMaterialCommand");
            if (SteelMaterialTO == null)
            {
                return;
            }
            // The usage check runs before the confirmation, so a material in use never reaches the
            // Yes/No question.
            bool isCurrentlyUsed = ModelAnalyzer.IsCurrentlyUsed(SteelMaterialTO, ServiceLocator.MainModelService.GetProject());
            if (isCurrentlyUsed)
            {
                string messageBoxCaption = MaterialCatalogRes.Delete_caption;
                MessageBox.Show(MaterialCatalogRes.Delete_currentlyUsed, messageBoxCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            string messageBoxCaption_2 = MaterialCatalogRes.Delete_caption;
            MessageBoxResult result = MessageBox.Show(MaterialCatalogRes.Delete_confirmation, messageBoxCaption_2, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                if (SteelMaterialTO != null)
                {
                    if (!isCurrentlyUsed)
                    {
                        SteelMaterialTOList.Remove(SteelMaterialTO);
                        if (SteelMaterialTOList.Count > 0)
                        {
                            // After removal the last entry is selected, not the neighbour of the
                            // removed one. Deleting B from [A, B, C] selects C; deleting C from
                            // [A, B, C] selects B.
                            SteelMaterialTO = SteelMaterialTOList[SteelMaterialTOList.Count - 1];
                        }
                        else
                        {
                            // With the list now empty the selection becomes null, and the null
                            // guard at the top of this method turns a further delete into a no-op.
                            SteelMaterialTO = null;
                        }
                    }
                }
            }
        }
        #endregion //DeleteSteelMaterialCommand

        #region AddConcreteMaterialCommand
        private RelayCommand _addConcreteMaterialCommand;

        /// <summary>
        /// Gets the AddConcreteMaterialCommand.
        /// </summary>
        public RelayCommand AddConcreteMaterialCommand
        {
            get
            {
                return _addConcreteMaterialCommand
                    ?? (_addConcreteMaterialCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteAddConcreteMaterialCommand();

                    }));
            }
        }

        /// <summary>
        /// Appends a new concrete entry with a fresh id and selects it.
        /// </summary>
        private void ExecuteAddConcreteMaterialCommand()
        {
            logger.Debug("ExecuteAddConcretelMaterialCommand");
            ConcreteMaterialTO concrete = new ConcreteMaterialTO(GuidGenerator.GenerateNewGuid());
            // Both branches set the name to "name" and the elastic modulus, strength and density
            // to zero. CharacteristicTensionStrength is 0 when other concrete entries already
            // exist and 1 when this is the first concrete entry.
            if (ConcreteMaterialTOList.Count > 0)
            {
                concrete.Name = "name";
                concrete.Elastic = new PhysicalPressure(0);
                concrete.Strength = new PhysicalPressure(0);
                concrete.Density = new PhysicalUnitWeight(0);
                concrete.CharacteristicTensionStrength = new PhysicalPressure(0);
            }
            else
            {
                concrete.Name = "name";
                concrete.Elastic = new PhysicalPressure(0);
                concrete.Strength = new PhysicalPressure(0);
                concrete.Density = new PhysicalUnitWeight(0);
                concrete.CharacteristicTensionStrength = new PhysicalPressure(1);
            }
            // The appended entry is not in the snapshot, so the next OK or Apply counts it as a
            // change.
            ConcreteMaterialTOList.Add(concrete);
            ConcreteMaterialTO = concrete;
        }
        #endregion //AddConcreteMaterialCommand
        #region DeleteConcreteMaterialCommand

        private RelayCommand _deleteConcreteMaterialCommand;

        /// <summary>
        /// Gets the DeleteConcreteMaterialCommand.
        /// </summary>
        public RelayCommand DeleteConcreteMaterialCommand
        {
            get
            {
                return _deleteConcreteMaterialCommand
                    ?? (_deleteConcreteMaterialCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteDeleteConcreteMaterialCommand();
                    }));
            }
        }

        /// <summary>
        /// Follows the same sequence as the steel delete: null guard, usage warning, Yes/No
        /// confirmation, then removal and selection of the last remaining entry.
        /// </summary>
        private void ExecuteDeleteConcreteMaterialCommand()
        {
            logger.Debug("ExecuteDeleteConcreteMaterialCommand");
            if (ConcreteMaterialTO == null)
            {
                return;
            }
            // The entry is checked against the project returned by MainModelService at the moment
            // of the delete, not against the snapshot.
            bool isCurrentlyUsed = ModelAnalyzer.IsCurrentlyUsed(ConcreteMaterialTO, ServiceLocator.MainModelService.GetProject());
            if (isCurrentlyUsed)
            {
                string messageBoxCaption = MaterialCatalogRes.Delete_caption;
                MessageBox.Show(MaterialCatalogRes.Delete_currentlyUsed, messageBoxCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            string messageBoxCaption_2 = MaterialCatalogRes.Delete_caption;
            MessageBoxResult result = MessageBox.Show(MaterialCatalogRes.Delete_confirmation, messageBoxCaption_2, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                if (ConcreteMaterialTO != null)
                {
                    if (!isCurrentlyUsed)
                    {
                        ConcreteMaterialTOList.Remove(ConcreteMaterialTO);
                        if (ConcreteMaterialTOList.Count > 0)
                        {
                            // The last remaining entry is selected, as in the steel delete.
                            ConcreteMaterialTO = ConcreteMaterialTOList[ConcreteMaterialTOList.Count - 1];
                        }
                        else
                        {
                            ConcreteMaterialTO = null;
                        }
                    }
                }
            }
        }
        #endregion //DeleteConcreteMaterialCommand

        #region AddSteelRebarMaterialCommand

        private RelayCommand _addSteelRebarMaterialCommand;

        /// <summary>
        /// Gets the AddSteelRebarMaterialCommand.
        /// </summary>
        public RelayCommand AddSteelRebarMaterialCommand
        {
            get
            {
                return _addSteelRebarMaterialCommand
                    ?? (_addSteelRebarMaterialCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteAddSteelRebarMaterialCommand();

                    }));
            }
        }

        /// <summary>
        /// Appends a new rebar entry with a fresh id and selects it.
        /// </summary>
        private void ExecuteAddSteelRebarMaterialCommand()
        {
            logger.Debug("ExecuteAddSteelRebarMaterialCommand");
            // The new rebar entry gets the name "name" and zero elastic modulus and strength;
            // nothing else is set here.
            SteelRebarMaterialTO steel = new SteelRebarMaterialTO(GuidGenerator.GenerateNewGuid());
            if (SteelMaterialTOList.Count > 0)
            {
                steel.Name = "name";
                steel.Elastic = new PhysicalPressure(0);
                steel.Strength = new PhysicalPressure(0);
            }
            else
            {
                steel.Name = "name";
                steel.Elastic = new PhysicalPressure(0);
                steel.Strength = new PhysicalPressure(0);
            }
            SteelRebarMaterialTOList.Add(steel);
            SteelRebarMaterialTO = steel;
        }
        #endregion //AddSteelRebarMaterialCommand
        #region DeleteSteelRebarMaterialCommand

        private RelayCommand _deleteSteelRebarMaterialCommand;

        /// <summary>
        /// Gets the DeleteSteelRebarMaterialCommand.
        /// </summary>
        public RelayCommand DeleteSteelRebarMaterialCommand
        {
            get
            {
                return _deleteSteelRebarMaterialCommand
                    ?? (_deleteSteelRebarMaterialCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteDeleteSteelRebarMaterialCommand();
                    }));
            }
        }

        /// <summary>
        /// Same sequence as the steel delete, applied to the selected rebar entry.
        /// </summary>
        private void ExecuteDeleteSteelRebarMaterialCommand()
        {
            logger.Debug("ExecuteDeleteSteelRebarMaterialCommand");
            if (SteelRebarMaterialTO == null)
            {
                return;
            }
            // A rebar entry reported as in use triggers the warning and stays in the list.
            bool isCurrentlyUsed = ModelAnalyzer.IsCurrentlyUsed(SteelRebarMaterialTO, ServiceLocator.MainModelService.GetProject());
            if (isCurrentlyUsed)
            {
                string messageBoxCaption = MaterialCatalogRes.Delete_caption;
                MessageBox.Show(MaterialCatalogRes.Delete_currentlyUsed, messageBoxCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            string messageBoxCaption_2 = MaterialCatalogRes.Delete_caption;
            MessageBoxResult result = MessageBox.Show(MaterialCatalogRes.Delete_confirmation, messageBoxCaption_2, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                if (SteelRebarMaterialTO != null)
                {
                    if (!isCurrentlyUsed)
                    {
                        SteelRebarMaterialTOList.Remove(SteelRebarMaterialTO);
                        if (SteelRebarMaterialTOList.Count > 0)
                        {
                            // The last remaining rebar entry is selected, or null when none are
                            // left.
                            SteelRebarMaterialTO = SteelRebarMaterialTOList[SteelRebarMaterialTOList.Count - 1];
                        }
                        else
                        {
                            SteelRebarMaterialTO = null;
                        }
                    }
                }
            }
        }
        #endregion //DeleteSteelRebarMaterialCommand
        #region AddUserMaterialCommand

        private RelayCommand _addUserMaterialCommand;

        /// <summary>
        /// Gets the AddUserMaterialCommand.
        /// </summary>
        public RelayCommand AddUserMaterialCommand
        {
            get
            {
                return _addUserMaterialCommand
                    ?? (_addUserMaterialCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteAddUserMaterialCommand();

                    }));
            }
        }

        /// <summary>
        /// Appends a new user material with a fresh id and selects it.
        /// </summary>
        private void ExecuteAddUserMaterialCommand()
        {
            logger.Debug("ExecuteAddUserMaterialCommand");
            // A user material is given only the name "name" and a zero elastic modulus.
            UserMaterialTO user = new UserMaterialTO(GuidGenerator.GenerateNewGuid());
            if (ConcreteMaterialTOList.Count > 0)
            {
                user.Name = "name";
                user.Elastic = new PhysicalPressure(0);
            }
            else
            {
                user.Name = "name";
                user.Elastic = new PhysicalPressure(0);
            }
            UserMaterialTOList.Add(user);
            UserMaterialTO = user;
        }
        #endregion //AddUserMaterialCommand
        #region DeleteUserMaterialCommand

        private RelayCommand _deleteUserMaterialCommand;

        /// <summary>
        /// Gets the DeleteUserMaterialCommand.
        /// </summary>
        public RelayCommand DeleteUserMaterialCommand
        {
            get
            {
                return _deleteUserMaterialCommand
                    ?? (_deleteUserMaterialCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteDeleteUserMaterialCommand();
                    }));
            }
        }

        /// <summary>
        /// Same sequence as the steel delete, applied to the selected user material.
        /// </summary>
        private void ExecuteDeleteUserMaterialCommand()
        {
            logger.Debug("ExecuteDeleteUserMaterialCommand");
            if (UserMaterialTO == null)
            {
                return;
            }
            bool isCurrentlyUsed = ModelAnalyzer.IsCurrentlyUsed(UserMaterialTO, ServiceLocator.MainModelService.GetProject());
            if (isCurrentlyUsed)
            {
                string messageBoxCaption = MaterialCatalogRes.Delete_caption;
                MessageBox.Show(MaterialCatalogRes.Delete_currentlyUsed, messageBoxCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            string messageBoxCaption_2 = MaterialCatalogRes.Delete_caption;
            MessageBoxResult result = MessageBox.Show(MaterialCatalogRes.Delete_confirmation, messageBoxCaption_2, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                if (UserMaterialTO != null)
                {
                    if (!isCurrentlyUsed)
                    {
                        UserMaterialTOList.Remove(UserMaterialTO);
                        if (UserMaterialTOList.Count > 0)
                        {
                            // The last remaining user material is selected, or null when none are
                            // left.
                            UserMaterialTO = UserMaterialTOList[UserMaterialTOList.Count - 1];
                        }
                        else
                        {
                            UserMaterialTO = null;
                        }
                    }
                }
            }
        }
        #endregion //DeleteUserMaterialCommand
        #region AddWoodMaterialCommand

        private RelayCommand _addWoodMaterialCommand;

        /// <summary>
        /// Gets the AddWoodMaterialCommand.
        /// </summary>
        public RelayCommand AddWoodMaterialCommand
        {
            get
            {
                return _addWoodMaterialCommand
                    ?? (_addWoodMaterialCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteAddWoodMaterialCommand();

                    }));
            }
        }

        /// <summary>
        /// Appends a new wood entry with a fresh id and selects it.
        /// </summary>
        private void ExecuteAddWoodMaterialCommand()
        {
            logger.Debug("ExecuteAddWoodMaterialCommand");
            // The wood entry gets the name "name" and zero elastic modulus, density, and ultimate
            // bending, shear and tensile strengths.
            WoodMaterialTO wood = new WoodMaterialTO(GuidGenerator.GenerateNewGuid());
            if (ConcreteMaterialTOList.Count > 0)
            {
                wood.Name = "name";
                wood.Elastic = new PhysicalPressure(0);
                wood.Density = new PhysicalUnitWeight(0);
                wood.UltimateBendingStrength = new PhysicalPressure(0);
                wood.UltimateShearStrength = new PhysicalPressure(0);
                wood.UltimateTensileStrength = new PhysicalPressure(0);
            }
            else
            {
                wood.Name = "name";
                wood.Elastic = new PhysicalPressure(0);
                wood.Density = new PhysicalUnitWeight(0);
                wood.UltimateBendingStrength = new PhysicalPressure(0);
                wood.UltimateShearStrength = new PhysicalPressure(0);
                wood.UltimateTensileStrength = new PhysicalPressure(0);
            }
            WoodMaterialTOList.Add(wood);
            WoodMaterialTO = wood;
        }
        #endregion //AddWoodMaterialCommand
        #region DeleteWoodMaterialCommand

        private RelayCommand _deleteWoodMaterialCommand;

        /// <summary>
        /// Gets the DeleteWoodMaterialCommand.
        /// </summary>
        public RelayCommand DeleteWoodMaterialCommand
        {
            get
            {
                return _deleteWoodMaterialCommand
                    ?? (_deleteWoodMaterialCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteDeleteWoodMaterialCommand();
                    }));
            }
        }

        /// <summary>
        /// Same null guard, usage warning and confirmation as the other deletes. The removal has no
        /// second usage test, because the early return after the warning already keeps a wood entry
        /// that is in use in the list.
        /// </summary>
        private void ExecuteDeleteWoodMaterialCommand()
        {
            logger.Debug("ExecuteDeleteWoodMaterialCommand");
            if (WoodMaterialTO == null)
            {
                return;
            }
            bool isCurrentlyUsed = ModelAnalyzer.IsCurrentlyUsed(WoodMaterialTO, ServiceLocator.MainModelService.GetProject());
            if (isCurrentlyUsed)
            {
                string messageBoxCaption = MaterialCatalogRes.Delete_caption;
                MessageBox.Show(MaterialCatalogRes.Delete_currentlyUsed, messageBoxCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            string messageBoxCaption_2 = MaterialCatalogRes.Delete_caption;
            MessageBoxResult result = MessageBox.Show(MaterialCatalogRes.Delete_confirmation, messageBoxCaption_2, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                if (WoodMaterialTO != null)
                {
                    WoodMaterialTOList.Remove(WoodMaterialTO);
                    if (WoodMaterialTOList.Count > 0)
                    {
                        // The last remaining wood entry is selected, or null when none are left.
                        WoodMaterialTO = WoodMaterialTOList[WoodMaterialTOList.Count - 1];
                    }
                    else
                    {
                        WoodMaterialTO = null;
                    }
                }
            }
        }
        #endregion //DeleteWoodMaterialCommand
        #region PurgeMaterialsCommands
        #region PurgeSteelMaterialsCommand

        private RelayCommand _purgeSteelMaterialsCommand;

        /// <summary>
        /// Gets the PurgeSteelMaterialsCommand.
        /// </summary>
        public RelayCommand PurgeSteelMaterialsCommand
        {
            get
            {
                return _purgeSteelMaterialsCommand
                    ?? (_purgeSteelMaterialsCommand = new RelayCommand(
                    () =>
                    {
                        ExecutePurgeSteelMaterialsCommand();
                    }));
            }
        }

        /// <summary>
        /// After one Yes/No question, removes every steel entry that ModelAnalyzer reports as
        /// unused in the current project, then selects the last remaining entry or null. Only the
        /// observable list changes until OK or Apply.
        /// </summary>
        private void ExecutePurgeSteelMaterialsCommand()
        {
            bool wasItemRemoved = false;
            string messageBoxCaption_2 = MaterialCatalogRes.Delete_caption;
            MessageBoxResult result = MessageBox.Show(ActionRes.PurgeListConfirmation, messageBoxCaption_2, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                // Each pass walks the list until it finds the first unused entry, removes it and
                // starts over, because changing the collection invalidates the running foreach
                // enumerator. The loop ends after a full pass with no removal. With [A used, B
                // unused, C unused], pass 1 removes B, pass 2 removes C and pass 3 removes
                // nothing, for 2 + 2 + 1 = 5 calls to IsCurrentlyUsed.
                do
                {
                    wasItemRemoved = false;
                    foreach (SteelMaterialTO material in SteelMaterialTOList)
                    {
                        // The project is fetched again for every entry checked, so each check sees
                        // the current model.
                        bool isCurrentlyUsed = ModelAnalyzer.IsCurrentlyUsed(material, ServiceLocator.MainModelService.GetProject());
                        if (!isCurrentlyUsed)
                        {
                            SteelMaterialTOList.Remove(material);
                            wasItemRemoved = true; //Quando viene rimossa un items dalla collection, non si può più ciclare, perchè si sminchia l'enumeratore.
                            break;
                        }
                    }
                } while (wasItemRemoved);
                // The selection is reset even when nothing was removed, so after a Yes the
                // selected entry can change to the last one.
                if (SteelMaterialTOList.Count > 0)
                {
                    SteelMaterialTO = SteelMaterialTOList[SteelMaterialTOList.Count - 1];
                }
                else
                {
                    SteelMaterialTO = null;
                }
            }
        }
        #endregion //PurgeSteelMaterialsCommand

        #region PurgeSteelRebarMaterialsCommand

        private RelayCommand _purgeSteelRebarMaterialsCommand;

        /// <summary>
        /// Gets the PurgeSteelRebarMaterialsCommand.
        /// </summary>
        public RelayCommand PurgeSteelRebarMaterialsCommand
        {
            get
            {
                return _purgeSteelRebarMaterialsCommand
                    ?? (_purgeSteelRebarMaterialsCommand = new RelayCommand(
                    () =>
                    {
                        ExecutePurgeSteelRebarMaterialsCommand();
                    }));
            }
        }

        /// <summary>
        /// Same restart-after-each-removal loop and reselection as the steel purge, applied to the
        /// rebar list.
        /// </summary>
        private void ExecutePurgeSteelRebarMaterialsCommand()
        {
            bool wasItemRemoved = false;
            string messageBoxCaption_2 = MaterialCatalogRes.Delete_caption;
            MessageBoxResult result = MessageBox.Show(ActionRes.PurgeListConfirmation, messageBoxCaption_2, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                // The loop ends only after a full pass over the rebar list that removes nothing.
                do
                {
                    wasItemRemoved = false;
                    foreach (SteelRebarMaterialTO material in SteelRebarMaterialTOList)
                    {
                        bool isCurrentlyUsed = ModelAnalyzer.IsCurrentlyUsed(material, ServiceLocator.MainModelService.GetProject());
                        if (!isCurrentlyUsed)
                        {
                            SteelRebarMaterialTOList.Remove(material);
                            wasItemRemoved = true; //Quando viene rimossa un items dalla collection, non si può più ciclare, perchè si sminchia l'enumeratore.
                            break;
                        }
                    }
                } while (wasItemRemoved);
                if (SteelRebarMaterialTOList.Count > 0)
                {
                    SteelRebarMaterialTO = SteelRebarMaterialTOList[SteelRebarMaterialTOList.Count - 1];
                }
                else
                {
                    SteelRebarMaterialTO = null;
                }
            }
        }
        #endregion //PurgeSteelRebarMaterialsCommand

        #region PurgeConcreteMaterialsCommand

        private RelayCommand _purgeConcreteMaterialsCommand;

        /// <summary>
        /// Gets the PurgeConcreteMaterialsCommand.
        /// </summary>
        public RelayCommand PurgeConcreteMaterialsCommand
        {
            get
            {
                return _purgeConcreteMaterialsCommand
                    ?? (_purgeConcreteMaterialsCommand = new RelayCommand(
                    () =>
                    {
                        ExecutePurgeConcreteMaterialsCommand();
                    }));
            }
        }

        /// <summary>
        /// Same restart-after-each-removal loop and reselection as the steel purge, applied to the
        /// concrete list.
        /// </summary>
        private void ExecutePurgeConcreteMaterialsCommand()
        {
            bool wasItemRemoved = false;
            string messageBoxCaption_2 = MaterialCatalogRes.Delete_caption;
            MessageBoxResult result = MessageBox.Show(ActionRes.PurgeListConfirmation, messageBoxCaption_2, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                // The loop ends only after a full pass over the concrete list that removes
                // nothing.
                do
                {
                    wasItemRemoved = false;
                    foreach (ConcreteMaterialTO material in ConcreteMaterialTOList)
                    {
                        bool isCurrentlyUsed = ModelAnalyzer.IsCurrentlyUsed(material, ServiceLocator.MainModelService.GetProject());
                        if (!isCurrentlyUsed)
                        {
                            ConcreteMaterialTOList.Remove(material);
                            wasItemRemoved = true; //Quando viene rimossa un items dalla collection, non si può più ciclare, perchè si sminchia l'enumeratore.
                            break;
                        }
                    }
                } while (wasItemRemoved);
                if (ConcreteMaterialTOList.Count > 0)
                {
                    ConcreteMaterialTO = ConcreteMaterialTOList[ConcreteMaterialTOList.Count - 1];
                }
                else
                {
                    ConcreteMaterialTO = null;
                }
            }
        }
        #endregion //PurgeConcreteMaterialsCommand

        #region PurgeUserMaterialsCommand

        private RelayCommand _purgeUserMaterialsCommand;

        /// <summary>
        /// Gets the PurgeUserMaterialsCommand.
        /// </summary>
        public RelayCommand PurgeUserMaterialsCommand
        {
            get
            {
                return _purgeUserMaterialsCommand
                    ?? (_purgeUserMaterialsCommand = new RelayCommand(
                    () =>
                    {
                        ExecutePurgeUserMaterialsCommand();
                    }));
            }
        }

        /// <summary>
        /// Same restart-after-each-removal loop and reselection as the steel purge, applied to the
        /// user list.
        /// </summary>
        private void ExecutePurgeUserMaterialsCommand()
        {
            bool wasItemRemoved = false;
            string messageBoxCaption_2 = MaterialCatalogRes.Delete_caption;
            MessageBoxResult result = MessageBox.Show(ActionRes.PurgeListConfirmation, messageBoxCaption_2, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                // The loop ends only after a full pass over the user list that removes nothing.
                do
                {
                    wasItemRemoved = false;
                    foreach (UserMaterialTO material in UserMaterialTOList)
                    {
                        bool isCurrentlyUsed = ModelAnalyzer.IsCurrentlyUsed(material, ServiceLocator.MainModelService.GetProject());
                        if (!isCurrentlyUsed)
                        {
                            UserMaterialTOList.Remove(material);
                            wasItemRemoved = true; //Quando viene rimossa un items dalla collection, non si può più ciclare, perchè si sminchia l'enumeratore.
                            break;
                        }
                    }
                } while (wasItemRemoved);
                if (UserMaterialTOList.Count > 0)
                {
                    UserMaterialTO = UserMaterialTOList[UserMaterialTOList.Count - 1];
                }
                else
                {
                    UserMaterialTO = null;
                }
            }
        }
        #endregion //PurgeUserMaterialsCommand
        #region PurgeWoodMaterialsCommand

        private RelayCommand _purgeWoodMaterialsCommand;

        /// <summary>
        /// Gets the PurgeWoodMaterialsCommand.
        /// </summary>
        public RelayCommand PurgeWoodMaterialsCommand
        {
            get
            {
                return _purgeWoodMaterialsCommand
                    ?? (_purgeWoodMaterialsCommand = new RelayCommand(
                    () =>
                    {
                        ExecutePurgeWoodMaterialsCommand();
                    }));
            }
        }

        /// <summary>
        /// Same restart-after-each-removal loop and reselection as the steel purge, applied to the
        /// wood list.
        /// </summary>
        private void ExecutePurgeWoodMaterialsCommand()
        {
            bool wasItemRemoved = false;
            string messageBoxCaption_2 = MaterialCatalogRes.Delete_caption;
            MessageBoxResult result = MessageBox.Show(ActionRes.PurgeListConfirmation, messageBoxCaption_2, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                // The loop ends only after a full pass over the wood list that removes nothing.
                do
                {
                    wasItemRemoved = false;
                    foreach (WoodMaterialTO material in WoodMaterialTOList)
                    {
                        bool isCurrentlyUsed = ModelAnalyzer.IsCurrentlyUsed(material, ServiceLocator.MainModelService.GetProject());
                        if (!isCurrentlyUsed)
                        {
                            WoodMaterialTOList.Remove(material);
                            wasItemRemoved = true; //Quando viene rimossa un items dalla collection, non si può più ciclare, perchè si sminchia l'enumeratore.
                            break;
                        }
                    }
                } while (wasItemRemoved);
                if (WoodMaterialTOList.Count > 0)
                {
                    WoodMaterialTO = WoodMaterialTOList[WoodMaterialTOList.Count - 1];
                }
                else
                {
                    WoodMaterialTO = null;
                }
            }
        }
        #endregion //PurgeWoodMaterialsCommand
        #endregion //PurgeMaterialsCommands


        #region OkCommand

        private RelayCommand _okCommand;

        /// <summary>
        /// Gets the OkCommand.
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand
                    ?? (_okCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteOkCommand();

                    }));
            }
        }

        /// <summary>
        /// Applies first and then closes. Unlike Cancel, it leaves _view set.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            // In database-record mode this call does nothing, so OK behaves like a close.
            ApplyModification();
            _view.Close();
        }
        #endregion //OkCommand

        #region ApplyCommand

        private RelayCommand _applyCommand;

        /// <summary>
        /// Gets the ApplyCommand.
        /// </summary>
        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand
                    ?? (_applyCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteApplyCommand();

                    }));
            }
        }

        /// <summary>
        /// Modifica le proprietà del modello e le rende effettive direttamente, senza chiudere il dialog.
        /// </summary>
        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");
            // Apply can run many times while the dialog stays open. Each call compares against the
            // snapshots taken by Init, which are not refreshed, so once the lists differ from
            // them, every later Apply registers another ModifyMaterialsListAction.
            ApplyModification();
        }
        #endregion //ApplyCommand

        #region CancelCommand

        private RelayCommand _cancelCommand;

        /// <summary>
        /// Gets the CancelCommand.
        /// </summary>
        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand
                    ?? (_cancelCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteCancelCommand();
                    }));
            }
        }

        /// <summary>
        /// Closes without calling ApplyModification, so no ModifyMaterialsListAction is registered.
        /// Because _view is cleared after the first close, the null check turns a second call into
        /// a no-op.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            if (_view != null)
            {
                logger.Debug("ExecuteCancelCommand");
                _view.Close();
                _view = null;
            }
        }
        #endregion //CancelCommand

        #region ThicknessPasteCommand

        private RelayCommand _thicknessPasteCommand;

        /// <summary>
        /// Gets the ThicknessPasteCommand.
        /// </summary>
        public RelayCommand ThicknessPasteCommand
        {
            get
            {
                return _thicknessPasteCommand
                    ?? (_thicknessPasteCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteThicknessPasteCommand();

                    }));
            }
        }

        /// <summary>
        /// Thin wrapper that lets the paste be bound as a command; the public method can also be
        /// called directly.
        /// </summary>
        private void ExecuteThicknessPasteCommand()
        {
            PasteStrengthListFromClipboard();
        }
        #endregion //ThicknessPasteCommand

        #region UserDBCommand

        private RelayCommand _userDBCommand;

        /// <summary>
        /// Gets the UserDBCommand.
        /// </summary>
        public RelayCommand UserDBCommand
        {
            get
            {
                return _userDBCommand
                    ?? (_userDBCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteUserDBCommand();

                    }));
            }
        }

        /// <summary>
        /// Opens MaterialDBView modally on one combined collection of all five lists, in the order
        /// steel, concrete, rebar, wood, user. When the dialog returns true, every item in that
        /// collection that is not already in its kind's list is appended there. Nothing is removed
        /// from the lists on this path, and no selected item changes.
        /// </summary>
        private void ExecuteUserDBCommand()
        {
            logger.Debug("ExecuteUserDBCommand");
            // A separate collection goes to the dialog, so what it adds reaches the bound lists
            // only through the merge loop below.
            ObservableCollection<BaseMaterial> materials = new ObservableCollection<BaseMaterial>();
            foreach (var material in this.SteelMaterialTOList)
            {
                materials.Add(material);
            }
            foreach (var material in this.ConcreteMaterialTOList)
            {
                materials.Add(material);
            }
            foreach (var material in this.SteelRebarMaterialTOList)
            {
                materials.Add(material);
            }
            foreach (var material in this.WoodMaterialTOList)
            {
                materials.Add(material);
            }
            foreach (var material in this.UserMaterialTOList)
            {
                materials.Add(material);
            }
            MaterialDBView view = new MaterialDBView(materials);
            view.ShowDialog();
            // DialogResult is nullable. Only an explicit true merges items; false, or null when
            // the window is just closed, discards whatever the dialog added.
            if (view.DialogResult == true)
            {
                foreach (var item in materials)
                {
                    // The casts are tried in a fixed order, and the first one that succeeds
                    // decides the target list; continue then moves on to the next item.
                    SteelMaterialTO steelTO = item as SteelMaterialTO;
                    if (steelTO != null)
                    {
                        // Contains uses the element type's equality, so an entry that came from
                        // this list is not added a second time.
                        if (!SteelMaterialTOList.Contains(steelTO))
                        {
                            SteelMaterialTOList.Add(steelTO);
                        }
                        continue;
                    }
                    ConcreteMaterialTO concreteTO = item as ConcreteMaterialTO;
                    if (concreteTO != null)
                    {
                        if (!ConcreteMaterialTOList.Contains(concreteTO))
                        {
                            ConcreteMaterialTOList.Add(concreteTO);
                        }
                        continue;
                    }
                    SteelRebarMaterialTO steelRebarTO = item as SteelRebarMaterialTO;
                    if (steelRebarTO != null)
                    {
                        if (!SteelRebarMaterialTOList.Contains(steelRebarTO))
                        {
                            SteelRebarMaterialTOList.Add(steelRebarTO);
                        }
                        continue;
                    }
                    WoodMaterialTO woodTO = item as WoodMaterialTO;
                    if (woodTO != null)
                    {
                        if (!WoodMaterialTOList.Contains(woodTO))
                        {
                            WoodMaterialTOList.Add(woodTO);
                        }
                        continue;
                    }
                    UserMaterialTO userTO = item as UserMaterialTO;
                    if (userTO != null)
                    {
                        if (!UserMaterialTOList.Contains(userTO))
                        {
                            UserMaterialTOList.Add(userTO);
                        }
                        continue;
                    }
                }
            }
        }
        #endregion //UserDBCommand

        /// <summary>
        /// Applica le modifiche del Dialog a quello che c'è nel progetto memorizzato nel SERVICE LOCATOR
        /// </summary>
        private void ApplyModification()
        {
            logger.Debug("Applying materials modifications");
            // Database-record mode (Init with a single BaseMaterial) never loads the snapshots and
            // never writes anything back. Outside that mode, steelMaterials and the other
            // snapshots must have been set by Init(int, ...) before this runs.
            if (!IsDBRecord)
            {
                bool listChanged = false;
                // A different count in any of the five lists is enough to mark a change without
                // comparing entries. For example, adding one steel entry to a catalog of 4 gives 5
                // against 4.
                if (SteelMaterialTOList.Count != steelMaterials.Count || SteelRebarMaterialTOList.Count != steelRebarMaterials.Count || ConcreteMaterialTOList.Count != concreteMaterials.Count || UserMaterialTOList.Count != userMaterials.Count || WoodMaterialTOList.Count != woodMaterials.Count)
                {
                    listChanged = true;
                }
                else
                {
                    // With equal counts, each entry is compared by EqualsByContent with the
                    // snapshot entry at the same index, so a reordering still counts as a change.
                    // For example, with snapshot [A, B, C], deleting B and then adding D gives [A,
                    // C, D]: the counts match, but index 1 compares C with B and fails. The checks
                    // stop at the first difference.
                    for (int i = 0; i < SteelMaterialTOList.Count; i++)
                    {
                        if (!SteelMaterialTOList[i].EqualsByContent(steelMaterials[i]))
                        {
                            listChanged = true;
                            break;
                        }
                    }
                    // Each later kind is checked only while no difference has been found yet, in
                    // the order steel, rebar, concrete, user, wood.
                    if (!listChanged)
                    {
                        for (int i = 0; i < SteelRebarMaterialTOList.Count; i++)
                        {
                            if (!SteelRebarMaterialTOList[i].EqualsByContent(steelRebarMaterials[i]))
                            {
                                listChanged = true;
                                break;
                            }
                        }
                        if (!listChanged)
                        {
                            for (int i = 0; i < ConcreteMaterialTOList.Count; i++)
                            {
                                if (!ConcreteMaterialTOList[i].EqualsByContent(concreteMaterials[i]))
                                {
                                    listChanged = true;
                                    break;
                                }
                            }
                            if (!listChanged)
                            {
                                for (int i = 0; i < UserMaterialTOList.Count; i++)
                                {
                                    if (!UserMaterialTOList[i].EqualsByContent(userMaterials[i]))
                                    {
                                        listChanged = true;
                                        break;
                                    }
                                }
                                if (!listChanged)
                                {
                                    for (int i = 0; i < WoodMaterialTOList.Count; i++)
                                    {
                                        if (!WoodMaterialTOList[i].EqualsByContent(woodMaterials[i]))
                                        {
                                            listChanged = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                if (listChanged)
                {
                    // One action carries all five live collections, so any single difference
                    // resubmits the whole catalog. When nothing differs, no action is registered
                    // and the project is left as it was.
                    CommandManager.RegisterActionRequest(new ModifyMaterialsListAction(SteelMaterialTOList, ConcreteMaterialTOList, SteelRebarMaterialTOList, WoodMaterialTOList, UserMaterialTOList));
                }
            }
        }
        /// <summary>
        /// Prova a incollare dalla clipboard nell'elenco delle resistenze al variare dello spessore
        /// </summary>
        public void PasteStrengthListFromClipboard()
        {
            try
            {
                // The clipboard text is split into rows on '\n' and each row into fields on tab,
                // the layout a spreadsheet copy produces.
                var text = Clipboard.GetText();
                string[] stringList = text.Split('\n');
                
                // Pasted rows go in starting at the selected row's position. With no selected row,
                // or one that is not in this material's list, IndexOf gives -1 and insertion
                // starts at 0.
                int currentIndex = SteelMaterialTO.StrengthByThickness.IndexOf(SteelStenghtByThickness);//find current
                if (currentIndex < 0) {
                    currentIndex = 0;
                }

                // columnNumber tracks the widest row seen, and is used only to report a clipboard
                // that has fewer than three columns in every row.
                int columnNumber = 0;
                List<SteelStrengthByThickness> values = new List<SteelStrengthByThickness>();
                foreach (var line in stringList)
                {
                    string[] fields = line.Split('\t');
                    columnNumber = Math.Max(columnNumber, fields.Length);
                    if (fields.Length >= 3)
                    {
                        string stringFieldThickness = fields[0];
                        string stringFieldStrength = fields[1];
                        string stringFieldFu = fields[2];
                        // The columns are thickness, strength and Fu, in that order, parsed with
                        // the current culture's number format. A field that does not parse throws
                        // into the catch before anything is inserted, because every row is parsed
                        // before the insert loop.
                        double valueThickness = Convert.ToDouble(stringFieldThickness);
                        double valueStrength = Convert.ToDouble(stringFieldStrength);
                        double valueFu = Convert.ToDouble(stringFieldFu);
                        SteelStrengthByThickness steelStrengthByThickness = new SteelStrengthByThickness();
                        steelStrengthByThickness.Thickness = new PhysicalLength(valueThickness);
                        steelStrengthByThickness.Strength = new PhysicalPressure(valueStrength);
                        steelStrengthByThickness.Fu = new PhysicalPressure(valueFu);
                        values.Add(steelStrengthByThickness);
                    }
                }
                // The error is shown but execution goes on. In this case no row had three fields,
                // so values is empty and the steps below only sort and refresh.
                if (columnNumber < 3)
                {
                    string messageBoxCaption = SystemErrorsRes.ClipboardPasteError_Caption;
                    MessageBox.Show(SystemErrorsRes.ClipboardTooFewColumns_Error, messageBoxCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                // Rows are inserted one after another in clipboard order. For example, pasting
                // rows [20, 30] while the row at index 1 of [10, 40] is selected gives [10, 20,
                // 30, 40].
                foreach (var item in values)
                {
                    SteelMaterialTO.StrengthByThickness.Insert(currentIndex, item);
                    currentIndex++;
                }
                // The sort by thickness then sets the final order anyway. Pasting [50] with
                // nothing selected first gives [50, 10, 40], and sorting turns it into [10, 40,
                // 50].
                SteelMaterialTO.StrengthByThickness.Sort(SteelStrengthByThicknessComparer);
                // The row list is changed in place, so this property change for SteelMaterialTO
                // and the explicit Items.Refresh on the dataHor grid are what make the view redraw
                // it.
                RaisePropertyChanged(SteelMaterialTOPropertyName);
                _view.dataHor.Items.Refresh();
            }
            catch (Exception e)
            {
                // Any failure is logged at Debug level and reported with one generic paste error.
                // Causes include a null SteelMaterialTO, a clipboard read error or a number that
                // will not parse.
                logger.Debug(e.Message);
                string messageBoxCaption = SystemErrorsRes.ClipboardPasteError_Caption;
                MessageBox.Show(SystemErrorsRes.ClipboardPasteError_Message, messageBoxCaption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Orders strength rows by ascending thickness for the paste's sort. A row with no
        /// Thickness object, or a Thickness without a value, counts as 0 and so sorts before every
        /// positive thickness. For example, rows 40, none, 999, 16 come out as none, 16, 40, 999.
        /// </summary>
        private int SteelStrengthByThicknessComparer(SteelStrengthByThickness obj1, SteelStrengthByThickness obj2)
        {
            double valoreSpessore1 = 0;
            double valoreSpessore2 = 0;
            if (obj1.Thickness != null)
            {
                if (obj1.Thickness.Value.HasValue)
                {
                    valoreSpessore1 = obj1.Thickness.Value.Value;
                }
            }
            if (obj2.Thickness != null)
            {
                if (obj2.Thickness.Value.HasValue)
                {
                    valoreSpessore2 = obj2.Thickness.Value.Value;
                }
            }

            // Returns -1, 1 or 0 from direct comparisons, so two rows with the same thickness
            // compare as equal.
            if (valoreSpessore1 < valoreSpessore2)
            {
                return -1;
            }
            else if (valoreSpessore1 > valoreSpessore2)
            {
                return 1;
            }
            return 0;
        }


    }
}
