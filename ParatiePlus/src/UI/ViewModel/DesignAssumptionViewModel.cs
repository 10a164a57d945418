/*
 * Backs a dialog where the user edits the design assumption list of the current stage's parent
 * design section. Init copies the section's assumptions into transfer objects and loads the
 * standards and view-module filter options. Commands then add rows (user file, standard, clone,
 * clipboard paste), remove rows or save the selected rows to a file, all on that transfer-object
 * list. Most commands read the selection from View's data grid, so View must be set first. Ok and
 * Apply check active rows for repeated names, then hand the list to the command manager as a
 * modify action.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using log4net;
using Microsoft.Win32;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using ParatiePlusLocalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Documents;
using Clipper2Lib;

namespace ParatiePlus.UI.ViewModel
{
    public class DesignAssumptionViewModel : MvvmlightCompatViewModel
    {
        #region --[Fields]--

        #region from MVVMLIGHT version

        // DesignAssumption View
        private DesignAssumptionView _view;

        #endregion from MVVMLIGHT version

        private const int StartColumnProperty = 5;

        /// <summary>
        /// Each PropertyName constant is the name passed to Set, and by PasteFromClipboard to
        /// RaisePropertyChanged, for change notification of the matching property.
        /// </summary>
        public const string DesignAssumptionTOListPropertyName = "DesignAssumptionTOList";
        /// <summary>
        /// Rows the dialog edits: rebuilt by Init, grown and shrunk by the commands, and handed
        /// whole to ModifyDesignAssumptionListAction on Ok or Apply.
        /// </summary>
        private ObservableCollection<DesignAssumptionTO> _designAssumptionTOList;

        public const string DesignAssumptionTOPropertyName = "DesignAssumptionTO";
        /// <summary>
        /// Current row: Init sets it from its argument, and PasteFromClipboard uses its index in
        /// the list as the insertion point.
        /// </summary>
        private DesignAssumptionTO _designAssumptionTO;

        public const string DesignAssumptionStandardListPropertyName = "DesignAssumptionStandardList";
        private ObservableCollection<DesignAssumptionStandard> _designAssumptionStandardList;

        public const string DesignAssumptionStandardPropertyName = "DesignAssumptionStandard";
        /// <summary>
        /// Standard chosen by the user; ExecuteDacImportStandardCommand appends its assumptions.
        /// </summary>
        private DesignAssumptionStandard _designAssumptionStandard;

        public const string ViewModuleFilterListPropertyName = "ViewModuleFilterList";
        private ObservableCollection<DesignAssumptionPropertyViewModuleEnum> _viewModuleFilterList;

        public const string ViewModuleFilterPropertyName = "ViewModuleFilter";
        /// <summary>
        /// Module used by ApplyFilter to decide which property columns of the grid stay visible.
        /// </summary>
        private DesignAssumptionPropertyViewModuleEnum _viewModuleFilter;

        private static readonly ILog logger = LogManager.GetLogger(typeof(DesignAssumptionViewModel));

        #endregion

        #region --[Relay Commands]--

        private RelayCommand _dacSaveCommand;

        private RelayCommand _dacImportUserFileCommand;

        private RelayCommand _dacImportStandardCommand;

        private RelayCommand _dacCloneCommand;

        private RelayCommand _dacRemoveCommand;

        private RelayCommand _okCommand;

        private RelayCommand _applyCommand;

        private RelayCommand _cancelCommand;

        private RelayCommand _pasteDACommand;
        #endregion
        #region --[Interface Implementation]--


        #endregion

        #region --[MVVMLIGHT Constructor]--
        public DesignAssumptionViewModel()
        {
        }

        #endregion

        #region --[Events]--
        #endregion

        #region --[From MVVMLIGHT]--
        public void EventsUnregistration()
        {
        }

        public void EventsRegistration()
        {
        }

        #endregion

        #region --[Bindable Property (MVVMLight compatible)]--

        #region from MVVMLIGHT version
        /// <summary>
        /// Must be assigned before the save, clone, remove and cancel commands run, since they read
        /// _view without a null check; ApplyFilter alone tolerates null.
        /// </summary>
        public DesignAssumptionView View
        {
            get { return _view; }
            set { _view = value; }
        }

        /// <summary>
        /// Fills the row list before setting ViewModuleFilter, because that setter runs
        /// ApplyFilter, which reads DesignAssumptionTOList[0].
        /// </summary>
        public void Init(DesignAssumption designAssumption)
        {
            // A null list on the section leaves the dialog with an empty, non-null collection.
            List<DesignAssumption> DesignAssumptionList = ServiceLocator.ApplicationService.CurrentStage.Parent.DesignAssumptionList;
            this.DesignAssumptionTOList = new ObservableCollection<DesignAssumptionTO>();
            if (DesignAssumptionList != null)
            {
                foreach (DesignAssumption da in DesignAssumptionList)
                {
                    this.DesignAssumptionTOList.Add(item: DesignAssumptionTO.CreateTO(da));
                }
            }

            // With a null argument DesignAssumptionTO keeps its previous value.
            if (designAssumption != null)
            {
                this.DesignAssumptionTO = DesignAssumptionTO.CreateTO(designAssumption);
            }

            this.DesignAssumptionStandardList = new ObservableCollection<DesignAssumptionStandard>(ServiceLocator.DesignAssumptionService.GetDesignAssumptionStandardList());
            this.ViewModuleFilterList = new ObservableCollection<DesignAssumptionPropertyViewModuleEnum>();

            foreach (DesignAssumptionPropertyViewModuleEnum viewModule in DesignAssumptionPropertyViewModuleHandler.GetAllModuleAnalysis())
            {
                this.ViewModuleFilterList.Add(viewModule);
            }
            if (this.ViewModuleFilterList.Count > 0)
            {
                // Picks the first module, which through the setter also applies the column filter.
                this.ViewModuleFilter = this.ViewModuleFilterList[0];
            }
        }

        #endregion from MVVMLIGHT version

        public ObservableCollection<DesignAssumptionTO> DesignAssumptionTOList
        {
            get { return _designAssumptionTOList; }
            set { Set(DesignAssumptionTOListPropertyName, ref _designAssumptionTOList, value); }
        }

        public DesignAssumptionTO DesignAssumptionTO
        {
            get { return _designAssumptionTO; }
            set { Set(DesignAssumptionTOPropertyName, ref _designAssumptionTO, value); }
        }

        public ObservableCollection<DesignAssumptionStandard> DesignAssumptionStandardList
        {
            get { return _designAssumptionStandardList; }
            set { Set(DesignAssumptionStandardListPropertyName, ref _designAssumptionStandardList, value); }
        }

        public DesignAssumptionStandard DesignAssumptionStandard
        {
            get { return _designAssumptionStandard; }
            set { Set(DesignAssumptionStandardPropertyName, ref _designAssumptionStandard, value); }
        }

        #region General
        public ObservableCollection<DesignAssumptionPropertyViewModuleEnum> ViewModuleFilterList
        {
            get { return _viewModuleFilterList; }
            set { Set(ViewModuleFilterListPropertyName, ref _viewModuleFilterList, value); }
        }

        public DesignAssumptionPropertyViewModuleEnum ViewModuleFilter
        {
            get { return _viewModuleFilter; }
            set
            {
                // ApplyFilter runs on every assignment, even when Set finds the value unchanged.
                Set(ViewModuleFilterPropertyName, ref _viewModuleFilter, value);
                ApplyFilter();
            }
        }
        #endregion

        #endregion

        #region --[Relay Commands]--
        /// <summary>
        /// Gets the DacSaveCommand.
        /// </summary>
        public RelayCommand DacSaveCommand
        {
            get
            {
                // Created on first access and the same instance returned afterwards; the other
                // command properties follow this pattern.
                return _dacSaveCommand
                    ?? (_dacSaveCommand = new RelayCommand(ExecuteDacSaveCommand));
            }
        }

        /// <summary>
        /// Method to execute the Save as command.
        /// Save only the DAC selected in the list by the user.
        /// </summary>
        private void ExecuteDacSaveCommand()
        {
            // Only a null selection is rejected; an empty selection still opens the naming dialog
            // and later saves an empty list.
            if (_view.DataGrid.SelectedItems != null)
            {
                // ShowDialog blocks until the naming dialog closes; the chosen name comes back
                // through ContinueExecuteDacSaveCommand, which receives the dialog itself.
                DesignAssumptionSavingView daSaveView = new DesignAssumptionSavingView(ContinueExecuteDacSaveCommand);
                daSaveView.ShowDialog();
            }
        }

        /// <summary>
        /// DesignAssumptionSaving Callback
        /// Method to call back when the DesignAssumptionSaving result.
        /// Save only the DAC selected in the list by the user on the specified location.
        /// </summary>
        /// <param name="view"></param>
        /// <param name="DacName"></param>
        private void ContinueExecuteDacSaveCommand(DesignAssumptionSavingView view, string DacName)
        {
            // The naming dialog is closed before the file dialog opens, so the two never show
            // together.
            view.Close();
            view = null;

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            //if the path is not empty add the InitialDirectory
            if ((ServiceLocator.ApplicationService.Setting.DesignAssumptionCollectionFolder != null) && (ServiceLocator.ApplicationService.Setting.DesignAssumptionCollectionFolder.Trim() != ""))
            {
                saveFileDialog.InitialDirectory = ServiceLocator.ApplicationService.Setting.DesignAssumptionCollectionFolder;
            }
            else //otherwise set at user data path
            {
                saveFileDialog.InitialDirectory = ServiceLocator.ApplicationService.UserData + @"\DesignAssumptionCollection";
            }

            // The default file name is built from the chosen name, e.g. "Base" gives
            // "Base.dac.xml".
            saveFileDialog.FileName = DacName + ".dac.xml";
            saveFileDialog.DefaultExt = ".dac.xml";
            saveFileDialog.Filter = GlobalRes.Dac_Filter;
            // ShowDialog returns a nullable bool; only true continues, while false or null
            // (cancel) saves nothing.
            Nullable<bool> result = saveFileDialog.ShowDialog();
            if (result == true)
            {
                List<DesignAssumption> DesignAssumptionList = new List<DesignAssumption>();
                // The selection is read when the file is chosen; non-transfer-object entries such
                // as a placeholder new row are skipped, and each row is converted to a model with
                // CreateMO.
                foreach (object DAC in _view.DataGrid.SelectedItems)
                {
                    if (DAC is DesignAssumptionTO)
                        DesignAssumptionList.Add(DesignAssumptionTO.CreateMO((DesignAssumptionTO)DAC));
                }

                try
                {
                    // Any failure is logged and reported in a message box; no rows are changed.
                    ServiceLocator.DesignAssumptionService.SaveDesignAssumptionList(saveFileDialog.FileName, DesignAssumptionList, DacName);
                }
                catch (Exception ex)
                {
                    logger.Error("cannot save DAC ", ex);
                    string messageBoxCaption = SystemErrorsRes.DacSaveError_Caption;
                    MessageBox.Show(SystemErrorsRes.DacSaveError_Message, messageBoxCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Gets the DacImportUserFileCommand.
        /// </summary>
        public RelayCommand DacImportUserFileCommand
        {
            get
            {
                return _dacImportUserFileCommand
                    ?? (_dacImportUserFileCommand = new RelayCommand(ExecuteDacImportUserFileCommand));
            }
        }

        /// <summary>
        /// Method to execute the Open command.
        /// </summary>
        private void ExecuteDacImportUserFileCommand()
        {
            // Uses the same initial-folder rule as the save dialog.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            //se il percorso della stringa non è vuoto aggiunge l'InitialDirectory
            if ((ServiceLocator.ApplicationService.Setting.DesignAssumptionCollectionFolder != null) && (ServiceLocator.ApplicationService.Setting.DesignAssumptionCollectionFolder.Trim() != ""))
            {
                openFileDialog.InitialDirectory = ServiceLocator.ApplicationService.Setting.DesignAssumptionCollectionFolder;
            }
            else //altrimenti lo setta sulla cartella UserData
            {
                openFileDialog.InitialDirectory = ServiceLocator.ApplicationService.UserData + @"\DesignAssumptionCollection";
            }

            openFileDialog.DefaultExt = ".dac.xml";
            openFileDialog.Filter = GlobalRes.Dac_Filter;

            Nullable<bool> result = openFileDialog.ShowDialog();
            if (result == true)
            { // pulsante OK premuto
                try
                {
                    // Imported assumptions are appended at the end with the Ids they were read
                    // with, unlike standard import and clone, which assign new Ids. A null result
                    // adds nothing.
                    List<DesignAssumption> designAssumptionList = ServiceLocator.DesignAssumptionService.ImportDesignAssumptionListFromFile(openFileDialog.FileName);
                    if (designAssumptionList != null)
                    {
                        for (int i = 0; i < designAssumptionList.Count; i++)
                        {
                            DesignAssumptionTOList.Add(DesignAssumptionTO.CreateTO(designAssumptionList[i]));
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("cannot import DAC ", ex);
                    string messageBoxCaption = SystemErrorsRes.DacImportUserError_Caption;
                    MessageBox.Show(SystemErrorsRes.DacImportUserError_Message, messageBoxCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Gets the DacImportStandardCommand.
        /// </summary>
        public RelayCommand DacImportStandardCommand
        {
            get
            {
                return _dacImportStandardCommand
                    ?? (_dacImportStandardCommand = new RelayCommand(ExecuteDacImportStandardCommand));
            }
        }

        /// <summary>
        /// Method to execute the Import standard command.
        /// </summary>
        private void ExecuteDacImportStandardCommand()
        {
            // With no standard selected, or one without a list, nothing is added.
            if (DesignAssumptionStandard != null && DesignAssumptionStandard.DesignAssumptionList != null)
            {
                for (int i = 0; i < DesignAssumptionStandard.DesignAssumptionList.Count; i++)
                {
                    DesignAssumptionTO addItem = DesignAssumptionTO.CreateTO(DesignAssumptionStandard.DesignAssumptionList[i]);
                    // A new Guid per row, so importing the same standard twice gives distinct Ids;
                    // the names still repeat and CanCommit will report them.
                    addItem.Id = GuidGenerator.GenerateNewGuid();
                    DesignAssumptionTOList.Add(addItem);
                }
            }
        }

        public RelayCommand DacCloneCommand
        {
            get
            {
                return _dacCloneCommand
                    ?? (_dacCloneCommand = new RelayCommand(ExecuteDacCloneCommand));
            }
        }

        private void ExecuteDacCloneCommand()
        {
            // Each selected transfer object is cloned, given a new Id and appended at the end of
            // the list.
            if (_view.DataGrid.SelectedItems != null)
            {
                foreach (object DAC in _view.DataGrid.SelectedItems)
                {
                    if (!(DAC is DesignAssumptionTO)) continue;
                    DesignAssumptionTO newItem = DesignAssumptionTO.Clone((DesignAssumptionTO)DAC);
                    newItem.Id = GuidGenerator.GenerateNewGuid();
                    DesignAssumptionTOList.Add(newItem);
                }
            }
        }

        public RelayCommand DacRemoveCommand
        {
            get
            {
                return _dacRemoveCommand
                    ?? (_dacRemoveCommand = new RelayCommand(ExecuteDacRemoveCommand));
            }
        }

        private void ExecuteDacRemoveCommand()
        {
            if (_view.DataGrid.SelectedItems != null)
            {

                // Rows are copied out first so the grid selection, which changes as bound items
                // are removed, is not enumerated while it is modified.
                List<DesignAssumptionTO> DACToBeDeletedList = new List<DesignAssumptionTO>();
                foreach (object item in _view.DataGrid.SelectedItems)
                {
                    if (item is DesignAssumptionTO)
                    {
                        DACToBeDeletedList.Add(item as DesignAssumptionTO);
                    }
                }
                foreach (DesignAssumptionTO item in DACToBeDeletedList)
                {
                    DesignAssumptionTOList.Remove(item);
                }
            }
        }

        /// <summary>
        /// Gets the OkCommand.
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand
                    ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        /// <summary>
        /// Method to execute the Ok command.
        /// </summary>
        private void ExecuteOkCommand()
        {
            // Changes go to the model only when CanCommit agrees, and the dialog closes only after
            // the modify action is registered.
            if (CanCommit())
            {
                ApplyModification();
                if (_view != null)
                {
                    _view.Close();
                }
            }
        }

        /// <summary>
        /// Compares every pair of active rows once (j starts after i) by exact, case-sensitive
        /// name. Each matching pair adds a line, so three active rows named "A" give pairs (0,1),
        /// (0,2), (1,2), cc = 3 and three lines. Inactive rows are never compared. With no repeats
        /// it returns true without asking; otherwise the user's Yes keeps true and No returns
        /// false.
        /// </summary>
        private bool CanCommit()
        {
            bool result = true;
            int cc = 0;
            string warning = string.Empty;

            for (int i = 0; i < DesignAssumptionTOList.Count; i++)
            {
                DesignAssumptionTO da1 = DesignAssumptionTOList[i];
                if (da1.IsActive)
                {
                    for (int j = i + 1; j < DesignAssumptionTOList.Count; j++)
                    {
                        DesignAssumptionTO da2 = DesignAssumptionTOList[j];
                        if (da2.IsActive)
                        {
                            if (da2 != da1)
                            {
                                if (da2.Name == da1.Name)
                                {
                                    cc++;
                                    // The premise text is added only once, before the first
                                    // repeated pair.
                                    if (cc == 1) warning = DesignAssumptionRes.Warning_repeated_names_premise + "\n";
                                    warning = warning + "<" + da1.Name + ">" + "  ID1: " + da1.Id.ToString() + " ID2: " + da2.Id.ToString() + "\n";
                                }
                            }
                        }
                    }
                }
            }

            if (cc > 0)
            {
                // The closing question is appended after all pair lines so the message box shows
                // them together.
                warning = warning + DesignAssumptionRes.Warning_repeated_names_question;
                if (MessageBox.Show(warning, SystemErrorsRes.Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No) result = false;
            }

            return result;
        }

        private void ApplyModification()
        {
            // The model changes through an action registered with the command manager, carrying
            // the parent design section and the whole row list.
            CommandManager.RegisterActionRequest(new ModifyDesignAssumptionListAction(ServiceLocator.ApplicationService.CurrentStage.Parent, DesignAssumptionTOList));
        }

        /// <summary>
        /// Gets the ApplyCommand.
        /// </summary>
        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand
                    ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
            }
        }

        /// <summary>
        /// Method to execute the Apply command.
        /// </summary>
        private void ExecuteApplyCommand()
        {
            // Same check and commit as Ok, but the dialog stays open.
            if (CanCommit())
            {
                ApplyModification();
            }
        }

        /// <summary>
        /// Gets the CancelCommand.
        /// </summary>
        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand
                    ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        /// <summary>
        /// Method to execute the Cancel command.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            // Closes without registering a modify action.
            _view.Close();
        }

        /// <summary>
        /// Gets the PasteCommand.
        /// </summary>
        public RelayCommand PasteDACommand
        {
            get
            {
                return _pasteDACommand
                    ?? (_pasteDACommand = new RelayCommand(ExecutePasteDACommand));
            }
        }

        /// <summary>
        /// Method to execute the PasteDA command.
        /// </summary>
        private void ExecutePasteDACommand()
        {
            PasteFromClipboard();
        }
        #endregion

        #region --[Private Methods]--
        /// <summary>
        /// Called from datagrid when a NewItem is being created
        /// </summary>
        /// <param name="newItem"></param>
        public void InitializingNewItem(object newItem)
        {
            // The type test also rejects null. A row added in the grid gets a new Id, is active,
            // user-edited, not standard or nominal, with an empty flag name.
            if (newItem != null && newItem is DesignAssumptionTO)
            {
                (newItem as DesignAssumptionTO).Id = GuidGenerator.GenerateNewGuid();
                (newItem as DesignAssumptionTO).IsActive = true;
                (newItem as DesignAssumptionTO).IsEditedByUser = true;
                (newItem as DesignAssumptionTO).IsStandard = false;
                (newItem as DesignAssumptionTO).FlagName = string.Empty;
                (newItem as DesignAssumptionTO).IsNominal = false;

                DesignSection sectionStage = ServiceLocator.ApplicationService.CurrentStage.Parent;
                // Property values start from the nominal assumption of the current section and are
                // copied by name through SetPropertyTOByName; without a nominal or its property
                // list the defaults remain.
                DesignAssumptionTO DA_Nominal = DesignAssumptionTO.CreateTO(ServiceLocator.DesignAssumptionService.GetNominalDesignAssumptionByDesignSection(sectionStage));

                if ((DA_Nominal != null) && (DA_Nominal.PropertyTOList != null))
                {
                    foreach (DesignAssumptionPropertyTO newProp in DA_Nominal.PropertyTOList)
                    {
                        (newItem as DesignAssumptionTO).SetPropertyTOByName(newProp.Name, newProp.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Called from datagrid when a cell has been modified
        /// </summary>
        /// <param name="item"></param>
        public void ModifiedItem(object item)
        {
            // Only the flag is set; the edited value itself is written by the grid binding.
            if (item != null && item is DesignAssumptionTO)
            {
                (item as DesignAssumptionTO).IsEditedByUser = true;
            }
        }

        /// <summary>
        /// On an empty list this calls RemoveAt(-1), which throws ArgumentOutOfRangeException.
        /// </summary>
        public void RemoveLastItem()
        {
            DesignAssumptionTOList.RemoveAt(DesignAssumptionTOList.Count - 1);
        }

        /// <summary>
        /// Make not visible the properties columns not choiced by the user
        /// </summary>
        private void ApplyFilter()
        {
            // Property i maps to grid column 6 + i, e.g. property 2 is column 8. The first row's
            // property list serves as the column template for all rows.
            int startColumn = 6; // Properties start after the 6th column

            // Nothing is done without a view or grid columns, or when the first row has no
            // properties.
            if (View != null && (View.DataGrid.Columns.Count > 0 && DesignAssumptionTOList[0].PropertyTOList.Count > 0))
            {
                for (int i = 0; i <= DesignAssumptionTOList[0].PropertyTOList.Count - 1; i++)
                {
                    // A property whose module list lacks the chosen module is collapsed; otherwise
                    // it shows unless marked NotYetUsed.
                    if (!DesignAssumptionTOList[0].PropertyTOList[i].ListViewModuleAvailable.Contains(ViewModuleFilter))
                    {
                        View.DataGrid.Columns[startColumn + i].Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        View.DataGrid.Columns[startColumn + i].Visibility = DesignAssumptionTOList[0].PropertyTOList[i].NotYetUsed ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                    }
                }
            }
        }


        /// <summary>
        /// Read clipboard content and if formatted correctly create new DesignAssumptionTO in the list
        /// </summary>
        public void PasteFromClipboard()
        {
            // Any exception, from clipboard access to number parsing, ends the paste with a
            // generic error; rows inserted before the failure stay in the list.
            try
            {
                // get clipboard text
                string clipboard = Clipboard.GetText();

                // split lines
                string[] lines = clipboard.Split('\n');

                // start to paste after selected item
                // if none is selected, paste after the first item
                int k = DesignAssumptionTOList.IndexOf(DesignAssumptionTO);
                // IndexOf gives -1 when no row is current and 0 when the first is; both become 1.
                // Insert(k++) places each pasted row at k, at the current row's own index when it
                // is 1 or higher, and later rows follow in order.
                if (k < 1)
                {
                    k = 1;
                }
                // Widest row seen, in cells; used afterwards to warn when no row reached the 34
                // cells a paste needs.
                int cello = 0;

                foreach (string row in lines)
                {
                    // Lines are split on '\n' only, so with Windows line endings a '\r' stays on
                    // the last cell. Number parsing accepts it as trailing white space.
                    string[] columns = row.Split('\t');
                    cello = Math.Max(cello, columns.Length);
                    // Rows shorter than 34 cells are skipped silently. Cell 0 is the active flag,
                    // cell 1 is not read, cells 2 to 4 are collection, name and description, and
                    // cells 5 to 33 hold 29 property values; any further cells are ignored.
                    if (columns.Length >= 34)
                    {
                        string flagIsActive = columns[0];
                        string collection = columns[2];
                        string name = columns[3];
                        string description = columns[4];

                        DesignSection sectionStage = ServiceLocator.ApplicationService.CurrentStage.Parent;
                        // Each pasted row starts as a copy of the section's nominal assumption,
                        // with a new Id and marked not nominal.
                        DesignAssumptionTO DA = DesignAssumptionTO.CreateTO(ServiceLocator.DesignAssumptionService.GetNominalDesignAssumptionByDesignSection(sectionStage));
                        DA.Id = GuidGenerator.GenerateNewGuid();
                        // "true" in any case, or "1", ignoring surrounding spaces, makes the row
                        // active; any other text makes it inactive.
                        DA.IsActive = flagIsActive.ToUpper().Trim() == "TRUE" || flagIsActive.Trim() == "1";
                        DA.Collection = collection;
                        DA.Name = name;
                        DA.Description = description;
                        DA.IsNominal = false;

                        if ((DA != null) && (DA.PropertyTOList != null))
                        {
                            foreach (DesignAssumptionPropertyTO newProp in DA.PropertyTOList)
                            {
                                DA.SetPropertyTOByName(newProp.Name, newProp.Value);
                            }
                        }

                        // assign properties
                        for (int i = 5; i < 34; i++)
                        {
                            DA.PropertyTOList[i - 5].Value = Convert.ToDouble(columns[i]);
                        }

                        // add/insert item to list
                        DesignAssumptionTOList.Insert(k++, DA);
                    }
                }

                // Raised explicitly after the inserts so bindings on the list property refresh.
                RaisePropertyChanged(DesignAssumptionTOListPropertyName);

                // show message if number of imported columns is less than expected
                if (cello < 34)
                {
                    // Also shown for an empty clipboard: splitting "" gives one row with a single
                    // cell, so cello stays at 1.
                    string messageBoxCaption = SystemErrorsRes.ClipboardPasteError_Caption;
                    MessageBox.Show(SystemErrorsRes.ClipboardTooFewColumns_Error, messageBoxCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, at Debug level, before the generic paste error is
                // shown.
                logger.Debug(ex.Message);
                string messageBoxCaption = SystemErrorsRes.ClipboardPasteError_Caption;
                MessageBox.Show(SystemErrorsRes.ClipboardPasteError_Message, messageBoxCaption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion

    }
}
