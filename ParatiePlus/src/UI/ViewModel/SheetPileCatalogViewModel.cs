/*
 * Backs the sheet pile section catalogue window. It shows a built-in list of sections beside a
 * user list kept in an XML file, and it hands the chosen section back to either a wall section
 * parent or a combined wall section parent. One of the two Init overloads must run after View is
 * assigned; each sets the user file, builds unit-aware column headers and adjusts the last three
 * grid columns. Reading DBfile loads the user list from that file and stores a snapshot in
 * _justread, and the editing commands change the list and set _dbchanged. UpdateDBUponConfirmation
 * compares the list against the snapshot, offers to save and calls UpdateDB, which writes the file
 * and refreshes the snapshot.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using log4net;

using ParatiePlus.Properties;
using ParatiePlus.UI.View;
using ParatiePlus.Util;

using ParatiePlusLocalization;

using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.UI.ViewModel;

	public  class SheetPileCatalogViewModel : MvvmlightCompatViewModel
	{
		/// <summary>
		/// Last section passed to SetSection; within this class it is only stored, never read.
		/// </summary>
		private SheetPileSection? section;
        /// <summary>
        /// Parent that receives the chosen section when the window is opened from the wall section
        /// catalogue. The first Init sets it and the second clears it, so after either Init at most
        /// one of the two parent references is non-null.
        /// </summary>
        public WallSectionCatalogViewModel? wallSectionCatalogViewModel;
        /// <summary>
        /// Parent used by the combined wall Init. AssignSection checks it before the other parent
        /// and then accepts only U-shaped sections.
        /// </summary>
        private CombinedWallSectionCatalogViewModel? combinedWallSectionCatalogViewModel;
        /// <summary>
        /// True when the user list may differ from the file. It starts true, ReadfromDB and
        /// UpdateDBUponConfirmation reset it, and the editing commands set it.
        /// </summary>
        private bool _dbchanged = true;
        
        /// <summary>
        /// Copy of the user list as last read or written. comparedbrecords tests the current list
        /// against it to decide whether there is anything to save.
        /// </summary>
        private ObservableCollection<SheetPileSection> _justread = new();

        /// <summary>
        /// Opens the window for the wall section catalogue, with the combined wall columns hidden
        /// in both grids. _view must already be set through View, or the column access throws.
        /// resultName is not read here.
        /// </summary>
        public void Init(string resultName, ObservableCollection<SheetPileSection> sheetPileProfileList, WallSectionCatalogViewModel wallSectionCatalogViewModel)
        {
            this.wallSectionCatalogViewModel = wallSectionCatalogViewModel;
            combinedWallSectionCatalogViewModel = null;
            // Assigning DBfile goes through Set, which only notifies when the key differs from the
            // current value.
            DBfile = ServiceLocator.MainModelService.GetUsheetDBKey();
            initheaders();
            SheetPileProfileList = sheetPileProfileList;
            CWallVisibility = Visibility.Collapsed;

            // The last three columns hold the combined wall data: hide them in both grids
            DataGridColumn[] columns = _view!.SheetPileCatalog.Columns.ToArray();
            // For i = 1 to 3 the indexes are count-1, count-2 and count-3; with 16 columns that is
            // 15, 14 and 13. Each grid therefore needs at least three columns.
            int count = columns.Length;
            for (int i = 1; i <= 3; i++)
            {
                // Zero width together with Hidden keeps the column from taking any room in the
                // layout, since Hidden alone still reserves its space.
                columns[count - i].Width = new DataGridLength(0.0);
                columns[count - i].Visibility = Visibility.Hidden;
            }
            columns = _view.UserSheetPileCatalog.Columns.ToArray();
            count = columns.Length;
            for (int i = 1; i <= 3; i++)
            {
                columns[count - i].Width = new DataGridLength(0.0);
                columns[count - i].Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Opens the window for the combined wall catalogue. CWallVisibility shows the combined
        /// wall UI and the last three user columns accept edits, while the built-in grid keeps the
        /// column settings from the view.
        /// </summary>
        public void Init(string resultName, ObservableCollection<SheetPileSection> sheetPileProfileList, CombinedWallSectionCatalogViewModel combinedWallSectionCatalogViewModel)
        {
            wallSectionCatalogViewModel = null;
            this.combinedWallSectionCatalogViewModel = combinedWallSectionCatalogViewModel;
            DBfile = ServiceLocator.MainModelService.GetUsheetDBKey();
            initheaders();
            SheetPileProfileList = sheetPileProfileList;
            CWallVisibility = Visibility.Visible;

            // The combined wall columns of the user grid become editable
            DataGridColumn[] columns = _view!.UserSheetPileCatalog.Columns.ToArray();
            int count = columns.Length;
            columns[count - 3].IsReadOnly = false;
            columns[count - 2].IsReadOnly = false;
            columns[count - 1].IsReadOnly = false;
        }

        #region ManualProperties
        public const string CWallVisibilityPropertyName = "CWallVisibility";
        /// <summary>
        /// Collapsed until the combined wall Init sets it to Visible; the wall section Init sets it
        /// back to Collapsed.
        /// </summary>
        private Visibility _cWallVisibility = Visibility.Collapsed;
		public  Visibility CWallVisibility
		{
			get
			{
				return _cWallVisibility;
			}
			set
			{
				if (Set( CWallVisibilityPropertyName, ref _cWallVisibility, value))
				{
				}
			}
		}
        public const string DBchangedPropertyName = "DBchanged";

        /// <summary>
        /// Exposes _dbchanged for binding. Most code writes the field directly and raises the
        /// notification by hand, so listeners see the same event either way.
        /// </summary>
        public bool DBchanged
        {
            get
            {
                return _dbchanged;
            }
            set
            {
                if (Set(DBchangedPropertyName, ref _dbchanged, value))
                {
                }
            }
        }
        #endregion

        /// <summary>
        /// Write-only reference to the window. Both Init overloads dereference it, and CloseWindow
        /// clears it after closing.
        /// </summary>
        private SheetPileCatalogView? _view;
		public SheetPileCatalogView View
        {
			set { 
				_view = value;	
			}
		}

		#region ManualProperties
		/// <summary>
		/// The <see cref="SheetPileProfileList" /> property's name.
		/// </summary>
		public const string SheetPileProfileListPropertyName = "SheetPileProfileList";

		private ObservableCollection<SheetPileSection> _sheetPileProfileList = new ObservableCollection<SheetPileSection>();


		/// <summary>
		/// Sets and gets the SheetPileProfileList property.
		/// Changes to that property's value raise the PropertyChanged event. 
		/// </summary>
		public  ObservableCollection<SheetPileSection> SheetPileProfileList
		{
			get
			{
				return _sheetPileProfileList;
			}

			set
			{
				if (Set( SheetPileProfileListPropertyName, ref _sheetPileProfileList, value))
				{

				}
			}
		}
		/// <summary>
		/// The <see cref="SheetPileSelected" /> property's name.
		/// </summary>
		public const string SheetPileSelectedPropertyName = "SheetPileSelected";

		private SheetPileSection? _sheetPileSelected = null;

		/// <summary>
		/// Sets and gets the SheetPileSelected property.
		/// Changes to that property's value raise the PropertyChanged event. 
		/// </summary>
		public  SheetPileSection? SheetPileSelected
		{
			get
			{
				return _sheetPileSelected;
			}

			set
			{
				if (Set( SheetPileSelectedPropertyName, ref _sheetPileSelected, value))
				{
				}
			}
		}
 
		public const string UserSheetPileProfileListPropertyName = "UserSheetPileProfileList";

        private ObservableCollection<SheetPileSection> _userSheetPileProfileList = new ObservableCollection<SheetPileSection>();

        /// <summary>
        /// Sets and gets the UserSheetPileProfileList property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ObservableCollection<SheetPileSection> UserSheetPileProfileList
        {
            get
            {
                return _userSheetPileProfileList;
            }

            set
            {
                if (Set(UserSheetPileProfileListPropertyName, ref _userSheetPileProfileList, value))
                {   }
            }
        }
        /// <summary>
        /// The <see cref="UserSheetPileSelected" /> property's name.
        /// </summary>
        public const  string UserSheetPileSelectedPropertyName = "UserSheetPileSelected";

        private SheetPileSection? _userSheetPileSelected = null;

        /// <summary>
        /// Sets and gets the UserSheetPileSelected property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public  SheetPileSection? UserSheetPileSelected
        {
            get
            {
                return _userSheetPileSelected;
            }

            set
            {
                if (Set(UserSheetPileSelectedPropertyName, ref _userSheetPileSelected, value))
                {   }
            }
        }

        /// <summary>
        /// The HeaderFor properties hold column titles built by initheaders from the unit labels of
        /// the current unit system; they only change when an Init runs.
        /// </summary>
        private const  string HeaderForWgtPropertyName = "HeaderForWgt";

        private string? _headerForWgt;

        public string? HeaderForWgt
        {
            get
            {
                return _headerForWgt;
            }

            set
            {
                if (Set(HeaderForWgtPropertyName, ref _headerForWgt, value))
                {   }
            }
        }

        private const  string HeaderForAPropertyName = "HeaderForA";

        private string? _headerForA;

        public string? HeaderForA
        {
            get
            {
                return _headerForA;
            }

            set
            {
                if (Set(HeaderForAPropertyName, ref _headerForA, value))
                {   }
            }
        }

        private const  string HeaderForBPropertyName = "HeaderForB";

        private string? _headerForB;

        public string? HeaderForB
        {
            get
            {
                return _headerForB;
            }

            set
            {
                if (Set(HeaderForBPropertyName, ref _headerForB, value))
                {   }
            }
        }

        private const  string HeaderForHPropertyName = "HeaderForH";

        private string? _headerForH;

        public string? HeaderForH
        {
            get
            {
                return _headerForH;
            }

            set
            {
                if (Set(HeaderForHPropertyName, ref _headerForH, value))
                {   }
            }
        }

        private const  string HeaderForTfPropertyName = "HeaderForTf";

        private string? _headerForTf;

        public string? HeaderForTf
        {
            get
            {
                return _headerForTf;
            }

            set
            {
                if (Set(HeaderForTfPropertyName, ref _headerForTf, value))
                {   }
            }
        }

        private const  string HeaderForSPropertyName = "HeaderForS";

        private string? _headerForS;

        public string? HeaderForS
        {
            get
            {
                return _headerForS;
            }

            set
            {
                if (Set(HeaderForSPropertyName, ref _headerForS, value))
                {   }
            }
        }

        private const  string HeaderForAlphaPropertyName = "HeaderForAlpha";

        private string? _headerForAlpha;

        public string? HeaderForAlpha
        {
            get
            {
                return _headerForAlpha;
            }

            set
            {
                if (Set(HeaderForAlphaPropertyName, ref _headerForAlpha, value))
                {   }
            }
        }

        private const  string HeaderForIxPropertyName = "HeaderForIx";

        private string? _headerForIx;

        public string? HeaderForIx
        {
            get
            {
                return _headerForIx;
            }

            set
            {
                if (Set(HeaderForIxPropertyName, ref _headerForIx, value))
                {   }
            }
        }

        private const  string HeaderForWelxPropertyName = "HeaderForWelx";

        private string? _headerForWelx;

        public string? HeaderForWelx
        {
            get
            {
                return _headerForWelx;
            }

            set
            {
                if (Set(HeaderForWelxPropertyName, ref _headerForWelx, value))
                {   }
            }
        }

        private const  string HeaderForWplxPropertyName = "HeaderForWplx";

        private string? _headerForWplx;

        public string? HeaderForWplx
        {
            get
            {
                return _headerForWplx;
            }

            set
            {
                if (Set(HeaderForWplxPropertyName, ref _headerForWplx, value))
                {   }
            }
        }

        private const  string HeaderForAreaPerUnitPropertyName = "HeaderForAreaPerUnit";

        private string? _headerForAreaPerUnit;

        public string? HeaderForAreaPerUnit
        {
            get
            {
                return _headerForAreaPerUnit;
            }

            set
            {
                if (Set(HeaderForAreaPerUnitPropertyName, ref _headerForAreaPerUnit, value))
                {   }
            }
        }

        private const  string HeaderForCwallInertiaPropertyName = "HeaderForCwallInertia";

        private string? _headerForCwallInertia;

        public string? HeaderForCwallInertia
        {
            get
            {
                return _headerForCwallInertia;
            }

            set
            {
                if (Set(HeaderForCwallInertiaPropertyName, ref _headerForCwallInertia, value))
                {   }
            }
        }

        private const  string HeaderForCwallAreaPropertyName = "HeaderForCwallArea";

        private string? _headerForCwallArea;

        public string? HeaderForCwallArea
        {
            get
            {
                return _headerForCwallArea;
            }

            set
            {
                if (Set(HeaderForCwallAreaPropertyName, ref _headerForCwallArea, value))
                {   }
            }
        }

        private const  string HeaderForCwallDistancePropertyName = "HeaderForCwallDistance";

        private string? _headerForCwallDistance;

        public string? HeaderForCwallDistance
        {
            get
            {
                return _headerForCwallDistance;
            }

            set
            {
                if (Set(HeaderForCwallDistancePropertyName, ref _headerForCwallDistance, value))
                {   }
            }
        }
        /// <summary>
        /// The <see cref="DBfile" /> property's name.
        /// </summary>
        public const  string DBfilePropertyName = "DBfile";

        /// <summary>
        /// Starts with the key kept by the main model service, the same value that both Init
        /// overloads assign again.
        /// </summary>
        private string? _dBfile = ServiceLocator.MainModelService.GetUsheetDBKey();

        /// <summary>
        /// Sets and gets the DBfile property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public  string? DBfile
        {
            get
            {
                // ReadfromDB returns an empty list when the file is missing or unreadable, and it
                // resets _dbchanged.
                _userSheetPileProfileList = ReadfromDB(_dBfile);
                // The snapshot is taken right after reading, so the freshly loaded list counts as
                // unchanged.
                _justread = _userSheetPileProfileList.Copy();
                // The field was replaced without Set, so the list change is announced by hand.
                RaisePropertyChanged(UserSheetPileProfileListPropertyName); 
                // Stores the key again on every read, keeping the service in step with a file
                // chosen through the dialogs.
                ServiceLocator.MainModelService.UpdateUsheetDBKey(_dBfile);
                return _dBfile;
            }
            set
            {
                if (Set(DBfilePropertyName, ref _dBfile, value))
                {   }
            }
        }
        #endregion

        #region Commands

        #region CopyCommand
        private RelayCommand? _copyCommand;
        /// <summary>
        /// Gets the CopyCommand 
        /// </summary>
        public RelayCommand CopyCommand
		{
			get
			{
				// Each command is created on first read and then reused, so bindings always get
				// the same instance; the other command properties follow the same pattern.
				return _copyCommand
					?? (_copyCommand = new RelayCommand(ExecuteCopyCommand));
			}
		}

		/// <summary>
		/// Adds an editable copy of the built-in selection to the user list. The code gets the
		/// User_ prefix and the manufacturer is put in parentheses, so code S1 from manufacturer M
		/// becomes User_S1 from (M). With nothing selected nothing happens.
		/// </summary>
		private void ExecuteCopyCommand()
		{
			System.Diagnostics.Debug.WriteLine("ExecuteCopyCommand");
			string dummy = "User_";
            logger.Debug("ExecuteCopyCommand");
            if (_sheetPileSelected != null  )
            {
				// The copy is changed, not the built-in entry.
				SheetPileSection sp = _sheetPileSelected.Copy();
				sp.Code = dummy + sp.Code;
				sp.Manufacturer = "(" + sp.Manufacturer + ")";
				UserSheetPileProfileList.Add(sp);
                // Marks the list as changed so the save offer on close fires without a full
                // comparison.
                _dbchanged = true; 
                RaisePropertyChanged(DBchangedPropertyName);
            }
		}
        #endregion
        #region SelectCommand

        private RelayCommand? _selectCommand;

        /// <summary>
        /// Gets the SelectCommand .
        /// </summary>

        public RelayCommand SelectCommand
        {
            get
            {
                return _selectCommand
                    ?? (_selectCommand = new RelayCommand(ExecuteSelectCommand));
            }
        }

        private void ExecuteSelectCommand()
        {
            System.Diagnostics.Debug.WriteLine("ExecuteSelectCommand");
            logger.Debug("ExecuteSelectCommand");
            AssignSection();
        }
        #endregion

        #region UserSelectCommand

        private RelayCommand? _userSelectCommand;

        /// <summary>
        /// Gets the UserSelectCommand.
        /// </summary>

        public RelayCommand UserSelectCommand
        {
            get
            {
                return _userSelectCommand
                    ?? (_userSelectCommand = new RelayCommand(ExecuteUserSelectCommand));
            }
        }

        private void ExecuteUserSelectCommand()
        {
            System.Diagnostics.Debug.WriteLine("ExecuteUserSelectCommand");
            logger.Debug("ExecuteUserSelectCommand");
            AssignSection(true);
        }
        #endregion

        #region EraseUserRecordCommand
        private RelayCommand? _eraseUserRecordCommand;

        /// <summary>
        /// Gets the EraseUserRecordCommand.
        /// </summary>
        public RelayCommand EraseUserRecordCommand
        {
            get
            {
                return _eraseUserRecordCommand
                    ?? (_eraseUserRecordCommand = new RelayCommand(ExecuteEraseUserRecordCommand));
            }
        }

        /// <summary>
        /// Removes the user selection after a Yes; a No leaves both the list and the flag as they
        /// were. Without a selection an error box is shown instead.
        /// </summary>
        private void ExecuteEraseUserRecordCommand()
        {
            System.Diagnostics.Debug.WriteLine("ExecuteEraseUserRecordCommand");
            logger.Debug("ExecuteEraseUserRecordCommand");

            SheetPileSection? sp = _userSheetPileSelected;
            if (sp != null)
            {
                MessageBoxResult result = MessageBox.Show(
                    GlobalRes.ButtonErase + " <" + sp.Code.ToString() + "> ?",
                    "Erase",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question);

                if (result == MessageBoxResult.Yes)
                {
                    // The list shrinks by one, so comparedbrecords would also see a count
                    // difference against the snapshot.
                    UserSheetPileProfileList.Remove(sp);
                    _dbchanged = true;  
                    RaisePropertyChanged(DBchangedPropertyName);
                    return;
                }
            }
            else
            {
                MessageBox.Show("Please select a record",
                    "Erase",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }
        #endregion
        #region AddUserRecordCommand
        private RelayCommand? _addUserRecordCommand;


        /// <summary>
        /// Gets the AddUserRecordCommand    
        /// </summary>
        public RelayCommand AddUserRecordCommand
        {
            get
            {
                return _addUserRecordCommand
                    ?? (_addUserRecordCommand = new RelayCommand(ExecuteAddUserRecordCommand));
            }
        }

        private void ExecuteAddUserRecordCommand()
        {
            System.Diagnostics.Debug.WriteLine("ExecuteAddUserRecordCommand");
            logger.Debug("ExecuteAddUserRecordCommand");
            AddNewUserRecord();
        }
        #endregion
        #region SaveCommand


        private RelayCommand? _saveCommand;


        /// <summary>
        /// Gets the SaveCommand
        /// </summary>
        public RelayCommand SaveCommand
        {
            get
            {
                return _saveCommand
                    ?? (_saveCommand = new RelayCommand(ExecuteSaveCommand));
            }
        }

        /// <summary>
        /// Asks once here and then forces the write, so UpdateDBUponConfirmation neither repeats
        /// the question nor checks for changes. The file written is the current _dBfile; with an
        /// empty name nothing is written.
        /// </summary>
        private void ExecuteSaveCommand()
        {
            System.Diagnostics.Debug.WriteLine("ExecuteSaveCommand");
            string caption = ParatiePlusLocalization.WallSectionsCatalogRes.UserSheetpileDBcaption;
            MessageBoxResult result = MessageBox.Show(
                ParatiePlusLocalization.WallSectionsCatalogRes.QuestionSaveDBfile + " <" + _dBfile + "> ?",
                caption,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                UpdateDBUponConfirmation(true);
            }
        }
        #endregion
        #region SaveAsCommand

        private RelayCommand? _saveAsCommand;


        /// <summary>
        /// Gets the SaveAsCommand.
        /// </summary>
        public RelayCommand SaveAsCommand
        {
            get
            {
                return _saveAsCommand
                    ?? (_saveAsCommand = new RelayCommand(ExecuteSaveAsCommand));
            }
        }

        /// <summary>
        /// Writes the list to a new file and, once it is written, makes that file the current one.
        /// </summary>
        private void ExecuteSaveAsCommand()
        {
            System.Diagnostics.Debug.WriteLine("ExecuteSaveAsCommand");

            Microsoft.Win32.SaveFileDialog injFile = new Microsoft.Win32.SaveFileDialog();
            injFile.InitialDirectory = System.String.Empty;
            injFile.CheckFileExists = false;
            injFile.FileName = "";
            injFile.DefaultExt = "xml";
            injFile.Filter = ParatiePlusLocalization.WallSectionsCatalogRes.DBfileFilter + " | *.xml";
            string fileName = System.String.Empty;
            // A cancelled dialog leaves fileName empty, and the method ends with nothing changed.
            if (injFile.ShowDialog() == true)
            {
                fileName = injFile.FileName;
            }
            if (fileName != System.String.Empty)
            {
                string? currentFile = _dBfile;
                // UpdateDB writes to _dBfile, so the new name is put there before the forced save.
                _dBfile = fileName;
                if (UpdateDBUponConfirmation(true))
                {
                    // Notifying DBfile lets listeners read the getter, which reloads the list from
                    // the file just written and refreshes the snapshot.
                    RaisePropertyChanged(DBfilePropertyName);
                }
                else
                {
                    // The write failed: the previous file stays current and the edits stay shown.
                    _dBfile = currentFile;
                }
            }
        }


        #endregion
        #region OpenDBCommand

        private RelayCommand? _selectDBCommand;

        /// <summary>
        /// Gets the SelectDBCommand.
        /// </summary>
        public RelayCommand SelectDBCommand
        {
            get
            {

                return _selectDBCommand
                    ?? (_selectDBCommand = new RelayCommand(ExecuteSelectDBCommand));
            }
        }

        /// <summary>
        /// Offers to save pending edits to the current file before the dialog opens, so they are
        /// not lost when another file is loaded. The offer runs even if the dialog is then
        /// cancelled.
        /// </summary>
        private void ExecuteSelectDBCommand()
        {
            UpdateDBUponConfirmation(false);
            {
                Microsoft.Win32.OpenFileDialog injFile = new Microsoft.Win32.OpenFileDialog();
                injFile.InitialDirectory = System.String.Empty;
                // CheckFileExists is false, so a name that does not exist can be chosen; reading
                // it then yields an empty user list.
                injFile.CheckFileExists = false;
                injFile.FileName = "";
                injFile.DefaultExt = "xml";
                injFile.Filter = ParatiePlusLocalization.WallSectionsCatalogRes.DBfileFilter + " | *.xml";
                string fileName = System.String.Empty;
                if (injFile.ShowDialog() == true)
                {
                    fileName = injFile.FileName;
                }
                if (fileName != System.String.Empty)
                {
                    // Set is bypassed and the notification raised directly, so listeners are told
                    // even when the same file is picked again, and reading the getter reloads it.
                    _dBfile = fileName;
                    RaisePropertyChanged(DBfilePropertyName); 
                }
            }
        }
        #endregion
        #region ReadTextCommand
        private RelayCommand? _readCommand;


        /// <summary>
        /// Gets the ReadCommand.
        /// </summary>
        public RelayCommand ReadCommand
        {
            get
            {
                return _readCommand
                    ?? (_readCommand = new RelayCommand(ExecuteReadCommand));
            }
        }

        /// <summary>
        /// Imports the sections from a chosen catalogue file and appends them to the user list
        /// without replacing it. The file uses the same layout as ReadfromDB, and its values are
        /// converted to the current unit system.
        /// </summary>
        private void ExecuteReadCommand()
        {
            System.Diagnostics.Debug.WriteLine("ExecuteReadCommand");
            logger.Debug("ExecuteReadCommand");

            Microsoft.Win32.OpenFileDialog openFileDialog1 = new Microsoft.Win32.OpenFileDialog();
            openFileDialog1.InitialDirectory = "c:\\";
            openFileDialog1.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            // FilterIndex 2 preselects the All files entry of the filter.
            openFileDialog1.FilterIndex = 2;
            openFileDialog1.RestoreDirectory = true;
            string fileName = "";
            if (openFileDialog1.ShowDialog() == true)
            {
                fileName = openFileDialog1.FileName;
                // Receives the deserialized objects: the unit system first, the sections after it.
                List<object> soilList =  new List<object> ();
                FileStream? fs = null;
                try
                {
                    fs = new FileStream(fileName, FileMode.Open);
                    using (System.Xml.XmlDictionaryReader reader = System.Xml.XmlDictionaryReader.CreateTextReader(fs, new System.Xml.XmlDictionaryReaderQuotas()))
                    {
                        // The serializer must know both stored types, the unit system enum and
                        // SheetPileSection, to read them back out of a list of object.
                        System.Type[] knownTypes = new System.Type[2];
                        knownTypes[0] = typeof(ParatiePlusModel.Model.UomSystemEnum);
                        knownTypes[1] = typeof(ParatiePlusModel.Model.ModelObject.SheetPileSection);
                        soilList = (List<object>)new System.Runtime.Serialization.DataContractSerializer(typeof(List<object>), knownTypes).ReadObject(reader, true);
                    }

                    if (soilList != null && soilList.Count > 0)
                    {
                        // The first element is taken as the file's unit system; a first element of
                        // another type makes the cast throw, which the catch below handles.
                        UomSystemEnum uomEnum = (UomSystemEnum)soilList[0];
                        if (soilList.Count >= 1)
                        {
                            List<SheetPileSection> preList = new List<SheetPileSection>();
                            // Indexes start at 1 to skip the unit system: a list of four objects
                            // gives sections at 1, 2 and 3.
                            for (int sections = 1; sections <= soilList.Count - 1; sections++)
                            {
                                preList.Add(soilList[sections] as SheetPileSection);
                            }
                            foreach (SheetPileSection ps in preList)
                            {
                                // Sections are converted in place to the current unit system only
                                // when the file used another one, so values reach the grid in
                                // current units.
                                if (uomEnum != ParatiePlusModel.Model.Environment.CurrentUomSystem)
                                {
                                    UomChangeManager.ChangeProjectUomRecursive(ps, uomEnum, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                                }
                                // Appending to the field still raises the collection's change
                                // notification, but _dbchanged is not set here; comparedbrecords
                                // notices the larger count later.
                                _userSheetPileProfileList.Add(ps);
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                    // On any failure a warning names the file; sections appended before the
                    // failure stay in the list.
                    MessageBox.Show("<" + fileName + "> " + ParatiePlusLocalization.WallSectionsCatalogRes.WarningDBnotRead, "xlm", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                finally
                {
                    // Closes the stream also when reading fails; the using block has already
                    // disposed the reader.
                    fs?.Close();
                }
            }
        }
        #endregion
        #endregion

        #region ReadFromDB
        /// <summary>
        /// Loads the user file in the layout written by UpdateDB: the unit system first, then the
        /// sections, converted where the file used another unit system. Any error is swallowed and
        /// yields an empty or partial list. In every case the changed flag is reset and announced,
        /// because the result becomes the new baseline.
        /// </summary>
        private ObservableCollection<SheetPileSection> ReadfromDB(string? fileName)
        {
            ObservableCollection<SheetPileSection> retval = new();
            FileStream? fs = null;
            List<object> soilList = new();
            try
            {
                // A null or missing file name makes the FileStream constructor throw, which the
                // empty catch below turns into an empty result.
                fs = new FileStream(fileName, FileMode.Open);
                using (System.Xml.XmlDictionaryReader reader = System.Xml.XmlDictionaryReader.CreateTextReader(fs, new System.Xml.XmlDictionaryReaderQuotas()))
                {
                    System.Type[] knownTypes = new System.Type[2];
                    knownTypes[0] = typeof(UomSystemEnum);
                    knownTypes[1] = typeof(SheetPileSection);
                    soilList = (List<object>)new System.Runtime.Serialization.DataContractSerializer(typeof(List<object>), knownTypes).ReadObject(reader, true);
                }

                if (soilList != null && soilList.Count > 0)
                {
                    UomSystemEnum uomEnum = (UomSystemEnum)soilList[0];
                    if (soilList.Count >= 1)
                    {
                        List<SheetPileSection> preList = new List<SheetPileSection>();
                        for (int sections = 1; sections <= soilList.Count - 1; sections++)
                        {
                            preList.Add(soilList[sections] as SheetPileSection);
                        }
                        foreach (SheetPileSection ps in preList)
                        {
                            if (uomEnum != ParatiePlusModel.Model.Environment.CurrentUomSystem)
                            {
                                UomChangeManager.ChangeProjectUomRecursive(ps, uomEnum, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                            }
                            retval.Add(ps);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                fs?.Close();
            }
            // Runs after the try, whether or not reading succeeded.
            _dbchanged = false;
            RaisePropertyChanged(DBchangedPropertyName);
            return retval;
        }
        #endregion
        /// <summary>
        /// Preselects the given section in the built-in grid.
        /// </summary>
        public void SetSection(SheetPileSection section)
        {
            SheetPileSelected = section;
            this.section = section;
        }
        /// <summary>
        /// Offers to save before the window goes, then closes and destroys the view. Afterwards no
        /// view is held, so View must be set again before another Init.
        /// </summary>
        private void CloseWindow() 
        {
            UpdateDBUponConfirmation();
            _view?.Close();
            _view?.Destroy();
            _view = null;
        }
        /// <summary>
        /// Hands the built-in selection, or the user selection when userselection is true, to
        /// whichever parent Init set, then closes the window. Nothing happens without a selection.
        /// </summary>
        private void AssignSection(bool userselection =false)
        {
            string isuser = userselection ? "User" : String.Empty;
            SheetPileSection? sp = userselection ? _userSheetPileSelected : _sheetPileSelected;
            if (sp != null)
            {
                if (combinedWallSectionCatalogViewModel != null)
                {
                    // Combined walls accept only U sections; the shape is upper-cased first, so
                    // both u and U pass.
                    if (sp.Shape.ToUpper() == "U")
                    {
                        combinedWallSectionCatalogViewModel.SetSheetPileSection(sp);
                        // UserFlag is User for a user section and empty otherwise, and the
                        // parent's profile control stays enabled only for built-in sections.
                        combinedWallSectionCatalogViewModel.UserFlag = isuser;
                        combinedWallSectionCatalogViewModel.View.SheetPileProfile.IsEnabled = (isuser == String.Empty);
                    }
                    else
                    {
                        // For other shapes the warning is shown and the return keeps the window
                        // open for another choice.
                        MessageBox.Show(ParatiePlusLocalization.WallSectionsCatalogRes.WarningNotUsheetpile,"Cwall",MessageBoxButton.OK);
                        return;
                    }
                }
                else if (wallSectionCatalogViewModel != null)
                {
                    wallSectionCatalogViewModel.SetSheetPileSection(sp);
                    wallSectionCatalogViewModel.UserFlag = isuser;
                    wallSectionCatalogViewModel.View.SheetPileProfile.IsEnabled = (isuser == String.Empty);
                }
                // Also reached when neither parent is set, in which case the window just closes.
                CloseWindow();
            }

        }
        public void UpdateUserSheetpiles()
        {

        }
        /// <summary>
        /// Appends a placeholder Z section with code _ and every quantity zero, for the user to
        /// fill in through the grid, and marks the list as changed.
        /// </summary>
        public void AddNewUserRecord()
        {
            SheetPileSection sp = new()
            {
                Code = "_",
                Shape = "Z",
                Manufacturer = "User",
                W = new(0.0),
                A = new(0.0),
                B = new(0.0),
                H = new(0.0),
                Tf = new(0.0),
                S = new(0.0),
                Ix = new(0.0),
                Welx = new(0.0),
                Wplx = new(0.0),
                Alpha = new(0.0),
                CombiWallInertia = new(0.0),
                CombiWallArea = new(0.0),
                CombiWallDistance = new(0.0)
            };
            UserSheetPileProfileList.Add(sp);
            _dbchanged = true;
            RaisePropertyChanged(DBchangedPropertyName);
        }
        /// <summary>
        /// Recomputes the flag from a full comparison with the snapshot and notifies, so the flag
        /// can go back to false when edits are undone.
        /// </summary>
        public void seeifhasbeenchanged()
        {
            _dbchanged = comparedbrecords();
            RaisePropertyChanged(DBchangedPropertyName);
        }
        /// <summary>
        /// Returns true when the user list differs from _justread: a missing list, a different
        /// count or any differing property value at the same index. Entries are paired by position,
        /// so reordering counts as a change. Properties come from reflection, so a property added
        /// to SheetPileSection is compared without changes here.
        /// </summary>
        private bool comparedbrecords()
        {
            if (_justread == null || UserSheetPileProfileList == null)
            { return true; }
            if (_justread.Count != UserSheetPileProfileList.Count)
            { return true; }

            for (int i = 0; i < _justread.Count; i++)
            {
                List<System.Reflection.PropertyInfo> propsrj = _justread[i].GetType().GetProperties().ToList();
                List<System.Reflection.PropertyInfo> propsu = UserSheetPileProfileList[i].GetType().GetProperties().ToList();
                if (propsrj.Count != propsu.Count)
                { return true; }
                for (int j = 0; j < propsrj.Count; j++)
                {
                    object? j_obj = propsrj[j].GetValue(_justread[i]);
                    Type j_type = propsrj[j].GetType();
                    object? u_obj = propsu[j].GetValue(UserSheetPileProfileList[i]);
                    Type u_type = propsu[j].GetType();
                    if (j_type != u_type)
                    { return true; }
                    // Physical quantities are compared by content when both sides are present.
                    // Every other value uses object.Equals, so strings compare by text and
                    // reference types without an override compare by identity.
                    if (j_obj is PhysicalBase)
                    {
                        if (j_obj != null && u_obj != null &&
                            !(j_obj as PhysicalBase).EqualsByContent(u_obj as PhysicalBase))
                        {
                            return true;
                        }
                    }
                    else if (!Equals(j_obj, u_obj))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Compares the same pairs by named members: text and flags directly, then each quantity by
        /// content when both sides have it, then whether one side lacks a quantity the other has.
        /// </summary>
        private bool comparedbrecords_traditional()
        {
            if (_justread == null || UserSheetPileProfileList == null)
                { return true; }
            if (_justread.Count != UserSheetPileProfileList.Count)
            { return true; }

            for (int i = 0; i < _justread.Count; i++)
            {
                if (_justread[i].Code != UserSheetPileProfileList[i].Code)
                 { return true; }
                if (_justread[i].Manufacturer != UserSheetPileProfileList[i].Manufacturer)
                { return true; }
                if (_justread[i].Country != UserSheetPileProfileList[i].Country)
                { return true; }
                if (_justread[i].Shape != UserSheetPileProfileList[i].Shape)
                { return true; }
                if (_justread[i].Interlock != UserSheetPileProfileList[i].Interlock)
                { return true; }
                if (_justread[i].HotRolled != UserSheetPileProfileList[i].HotRolled)
                { return true; }
                if (_justread[i].W != null && UserSheetPileProfileList[i].W != null &&
                     !_justread[i].W.EqualsByContent(UserSheetPileProfileList[i].W))
                { return true; }
                if (_justread[i].A != null && UserSheetPileProfileList[i].A != null &&
                    !_justread[i].A.EqualsByContent(UserSheetPileProfileList[i].A) )
                { return true; }
                if (_justread[i].B != null && UserSheetPileProfileList[i].B != null &&
                    !_justread[i].B.EqualsByContent(UserSheetPileProfileList[i].B) )
                { return true; }
                if (_justread[i].H != null && UserSheetPileProfileList[i].H != null &&
                    !_justread[i].H.EqualsByContent(UserSheetPileProfileList[i].H) )
                { return true; }
                if (_justread[i].Tf != null && UserSheetPileProfileList[i].Tf != null &&
                    !_justread[i].Tf.EqualsByContent(UserSheetPileProfileList[i].Tf) )
                { return true; }
                if (_justread[i].S != null && UserSheetPileProfileList[i].S != null &&
                    !_justread[i].S.EqualsByContent(UserSheetPileProfileList[i].S) )
                { return true; }
                if (_justread[i].Ix != null && UserSheetPileProfileList[i].Ix != null &&
                    !_justread[i].Ix.EqualsByContent(UserSheetPileProfileList[i].Ix) )
                { return true; }
                if (_justread[i].Welx != null && UserSheetPileProfileList[i].Welx != null &&
                    !_justread[i].Welx.EqualsByContent(UserSheetPileProfileList[i].Welx) )
                { return true; }
                if (_justread[i].Wplx != null && UserSheetPileProfileList[i].Wplx != null &&
                    !_justread[i].Wplx.EqualsByContent(UserSheetPileProfileList[i].Wplx) )
                { return true; }
                if (_justread[i].Alpha != null && UserSheetPileProfileList[i].Alpha != null &&
                    !_justread[i].Alpha.EqualsByContent(UserSheetPileProfileList[i].Alpha) )
                { return true; }
                if (_justread[i].CombiWallInertia != null && UserSheetPileProfileList[i].CombiWallInertia != null && 
                    !_justread[i].CombiWallInertia.EqualsByContent(UserSheetPileProfileList[i].CombiWallInertia) )
                { return true; }
                if (_justread[i].CombiWallArea != null && UserSheetPileProfileList[i].CombiWallArea != null &&
                    !_justread[i].CombiWallArea.EqualsByContent(UserSheetPileProfileList[i].CombiWallArea) )
                { return true; }
                if (_justread[i].CombiWallDistance != null && UserSheetPileProfileList[i].CombiWallDistance != null &&
                    !_justread[i].CombiWallDistance.EqualsByContent(UserSheetPileProfileList[i].CombiWallDistance) )
                { return true; }

                // This second pass catches the case the first cannot: a quantity present on one
                // side only.
                if (_justread[i].W == null && UserSheetPileProfileList[i].W != null ||
                    _justread[i].W != null && UserSheetPileProfileList[i].W == null )
                { return true; }
                if (_justread[i].A == null && UserSheetPileProfileList[i].A != null ||
                    _justread[i].A != null && UserSheetPileProfileList[i].A == null )
                { return true; }
                if (_justread[i].B == null && UserSheetPileProfileList[i].B != null ||
                    _justread[i].B != null && UserSheetPileProfileList[i].B == null )
                { return true; }
                if (_justread[i].H == null && UserSheetPileProfileList[i].H != null ||
                    _justread[i].H != null && UserSheetPileProfileList[i].H == null )
                { return true; }
                if (_justread[i].Tf == null && UserSheetPileProfileList[i].Tf != null ||
                    _justread[i].Tf != null && UserSheetPileProfileList[i].Tf == null )
                { return true; }
                if (_justread[i].S == null && UserSheetPileProfileList[i].S != null ||
                    _justread[i].S != null && UserSheetPileProfileList[i].S == null )
                { return true; }
                if (_justread[i].Ix == null && UserSheetPileProfileList[i].Ix != null ||
                    _justread[i].Ix != null && UserSheetPileProfileList[i].Ix == null )
                { return true; }
                if (_justread[i].Welx == null && UserSheetPileProfileList[i].Welx != null ||
                    _justread[i].Welx != null && UserSheetPileProfileList[i].Welx == null )
                { return true; }
                if (_justread[i].Wplx == null && UserSheetPileProfileList[i].Wplx != null ||
                    _justread[i].Wplx != null && UserSheetPileProfileList[i].Wplx == null )
                { return true; }
                if (_justread[i].Alpha == null && UserSheetPileProfileList[i].Alpha != null ||
                    _justread[i].Alpha != null && UserSheetPileProfileList[i].Alpha == null )
                { return true; }
                if (_justread[i].CombiWallInertia == null && UserSheetPileProfileList[i].CombiWallInertia != null ||
                    _justread[i].CombiWallInertia != null && UserSheetPileProfileList[i].CombiWallInertia == null )
                { return true; }
                if (_justread[i].CombiWallArea == null && UserSheetPileProfileList[i].CombiWallArea != null ||
                    _justread[i].CombiWallArea != null && UserSheetPileProfileList[i].CombiWallArea == null )
                { return true; }
                if (_justread[i].CombiWallDistance == null && UserSheetPileProfileList[i].CombiWallDistance != null ||
                    _justread[i].CombiWallDistance != null && UserSheetPileProfileList[i].CombiWallDistance == null )
                { return true; }
            }
            return false;
        }
        /// <summary>
        /// Asks whether to write the user list when it differs from the last read or save.
        /// forcesave skips both the change test and the question and writes straight away.
        /// Returns false only when a write failed.
        /// </summary>
        public bool UpdateDBUponConfirmation(bool forcesave = false)
        {
            // Stays true unless a write is attempted and fails.
            bool written = true;
            if (_dbchanged == false && forcesave == false)
            {
                // Only an unflagged, unforced call pays for the full comparison; a flag that is
                // already set is trusted as it is.
                _dbchanged = comparedbrecords();
            }
            if (_dbchanged || forcesave)
            {
                string caption = ParatiePlusLocalization.WallSectionsCatalogRes.UserSheetpileDBcaption;
                if (_dBfile == null)
                { _dBfile = String.Empty; }
                // With no file name nothing can be written. The method returns before the reset
                // below, so the flag keeps its value.
                if (_dBfile == String.Empty)
                {return true; }
                else if (forcesave == true)
                {
                    written = UpdateDB(_dBfile);
                }
                else
                {
                    // Declining leaves the file untouched, but the flag is still cleared below.
                    MessageBoxResult result = MessageBox.Show(
                        ParatiePlusLocalization.WallSectionsCatalogRes.QuestionSaveDBfile + " <" + _dBfile + "> ?",
                        caption,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question);

                    if (result == MessageBoxResult.Yes)
                    {
                        written = UpdateDB(_dBfile);
                    }
                }
            }
            // Cleared after a write, a refusal or a failed write alike. After a failure UpdateDB
            // left the snapshot as it was, so seeifhasbeenchanged or a later unforced call can
            // still find the edits.
            _dbchanged = false;
            RaisePropertyChanged(DBchangedPropertyName);
            return written;
        }
        /// <summary>
        /// Writes the current unit system first and then every user section, the layout ReadfromDB
        /// expects. No conversion is applied, so values are saved in the units they are shown in.
        /// Returns false, after telling the user, when the file cannot be written.
        /// </summary>
        private bool UpdateDB(string? fileName)
        {
            System.Xml.XmlWriter? writer = null;

            try
            {
                List<object> soilList = new();
                // The unit system goes first, because ReadfromDB takes element 0 as the unit
                // system.
                soilList.Add(ParatiePlusModel.Model.Environment.CurrentUomSystem);
                soilList.AddRange(UserSheetPileProfileList.ToList());
                System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "\t";
                // XmlWriter.Create replaces any existing file at that path.
                writer = System.Xml.XmlWriter.Create(fileName, settings);
                // Known types come from the runtime types actually in the list, so the enum and
                // section types are declared without a fixed table; null entries are skipped.
                var distinctTypes = soilList.Where(o => o != null).Select(o => o.GetType()).Distinct();
                System.Runtime.Serialization.DataContractSerializer dcs = new System.Runtime.Serialization.DataContractSerializer(typeof(List<object>), distinctTypes);
                dcs.WriteObject(writer, soilList);
                // Persist new value in settings
                ServiceLocator.MainModelService.UpdateUsheetDBKey(fileName);
                // The snapshot is refreshed only after a successful write, so the saved list
                // becomes the new baseline.
                _justread = _userSheetPileProfileList.Copy();

                return true;
            }
            catch (System.Exception ex)
            {
                logger.Error("WriteSoilsCatalogueFile Exception. ", ex);
                // The failure is logged and shown to the user. _justread keeps its old content, so
                // the edits still count as unsaved.
                MessageBox.Show("<" + fileName + "> " + ParatiePlusLocalization.GlobalRes.SaveError_Message, ParatiePlusLocalization.WallSectionsCatalogRes.UserSheetpileDBcaption, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            finally
            {
                writer?.Close();
            }
        }     

        #region private
        /// <summary>
        /// Shared log4net logger for the command traces and write errors.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(SheetPileCatalogViewModel));
        /// <summary>
        /// Builds column headers from the unit labels of the current unit system. Labels lose their
        /// semicolons and caret powers become superscripts, so m^3/m turns into m³/m and m^4/m into
        /// m⁴/m. Some headers hold only the unit in parentheses after a blank.
        /// </summary>
        private void initheaders()
        {
            string aLabel = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            string b_Label = UomSystem.GetUomLabel(PhysicalTypeEnum.AREA_PER_UNIT, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            b_Label = b_Label.Replace(";", "");
            b_Label = b_Label.Replace("^2", "\u00b2");
            b_Label = b_Label.Replace("^3", "\u00b3");
            // Inertia labels can carry a fourth power, so only this label also maps ^4.
            string ix_Label = UomSystem.GetUomLabel(PhysicalTypeEnum.MOMENT_OF_INERTIA_PER_UNIT, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            ix_Label = ix_Label.Replace(";", "");
            ix_Label = ix_Label.Replace("^2", "\u00b2");
            ix_Label = ix_Label.Replace("^3", "\u00b3");
            ix_Label = ix_Label.Replace("^4", "\u2074");
            string welx_Label = UomSystem.GetUomLabel(PhysicalTypeEnum.SECTION_MODULUS_PER_UNIT, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            welx_Label = welx_Label.Replace(";", "");
            welx_Label = welx_Label.Replace("^2", "\u00b2");
            welx_Label = welx_Label.Replace("^3", "\u00b3");
            // The PURE label is used as it comes, without the cleanup applied to the others.
            string alpha_Label = UomSystem.GetUomLabel(PhysicalTypeEnum.PURE, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            
            string wgt_Label = UomSystem.GetUomLabel(PhysicalTypeEnum.MASS_DENSITY, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            wgt_Label = wgt_Label.Replace(";", "");
            wgt_Label = wgt_Label.Replace("^2", "\u00b2");
            wgt_Label = wgt_Label.Replace("^3", "\u00b3");

            HeaderForWgt = ParatiePlusLocalization.WallSectionsCatalogRes.SheetPile_W  + " (" + wgt_Label + ")";
            HeaderForA = "A (" + b_Label + ")";
            HeaderForB = "B (" + aLabel + ")";
            HeaderForH = "H (" + aLabel + ")";
            HeaderForTf = " (" + aLabel + ")";
            HeaderForS = "S ("+ aLabel + ")";
            HeaderForAlpha = " (" + alpha_Label + ")";
            HeaderForIx = " ("+ ix_Label + ")";
            HeaderForWelx = " (" + welx_Label + ")";
            // HeaderForWplx reuses the section modulus label built for HeaderForWelx.
            HeaderForWplx = " (" + welx_Label + ")";
            // The combined wall inertia header reuses the inertia label built above.
            HeaderForCwallInertia = " (" + ix_Label + ")";
            HeaderForCwallArea = "CW Area (" + b_Label + ")";
            HeaderForCwallDistance = "CW Dist. (" + aLabel + ")";
        }
        #endregion    
    }
