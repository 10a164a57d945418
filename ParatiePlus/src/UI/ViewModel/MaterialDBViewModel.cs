/*
 * Backs a dialog that moves materials between the project's material list and a materials database
 * kept in an XML file. Materials are cloned in either direction: copies sent to the database are
 * stamped with the project path and a timestamp, and copies taken from it get a suffixed name and
 * a fresh Id. Reading the DBfile property reloads the database list from disk, and raising its
 * change notification is how the commands trigger a reload. The DBchanged flag tracks unsaved
 * edits to the database list, and UpdateDBUponConfirmation asks the user before writing them. OK
 * writes the working list back into the caller's collection, while Cancel leaves that collection
 * untouched.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using OxyPlot.Axes;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// Callers must set View and call Init with the model's material list before OK or Cancel can
    /// run, because both use the view and OK rewrites the list passed to Init.
    /// </summary>
    public class MaterialDBViewModel : MvvmlightCompatViewModel
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(MaterialDBViewModel));
        /// <summary>
        /// Suffix passed to the name generator when materials are copied from the database into the
        /// project. A non-empty suffix also makes TransferMembers give each copy a new Id.
        /// </summary>
        private static String _cloned_addition = "_Cloned_from_DB";
        /// <summary>
        /// The caller's own collection from Init, kept by reference so that OK can replace its
        /// contents in place. It is null after the parameterless constructor.
        /// </summary>
        private ObservableCollection<BaseMaterial> _lret;

        /// <summary>
        /// True while the database list holds edits not yet written to the file. Reading a file
        /// resets it, and so does a confirmed or declined save prompt, but not when no file name is
        /// set.
        /// </summary>
        private bool _dbchanged;

        public MaterialDBViewModel()
        {
            // Starts with an empty working list and no caller list, and still picks up the last
            // used database file name from the main model service.
            Init(null);
            Console.WriteLine("******************* CONSTR MaterialDBViewModel()");
        }

        /// <summary>
        /// Copies the caller's items into a separate working collection, so additions made in the
        /// dialog do not reach the caller until OK.
        /// </summary>
        public void Init(ObservableCollection<BaseMaterial> modelMaterialList)
        {
            MaterialList = new ObservableCollection<BaseMaterial>();
            if (modelMaterialList != null)
            {
                foreach (var x in modelMaterialList)
                {
                    MaterialList.Add(x);
                }

                // Preselects the first material. A non-null list is therefore expected to have at
                // least one entry.
                Material = MaterialList[0];
            }

            _lret = modelMaterialList;
            // Setting DBfile raises its change notification, so a bound view reads the getter,
            // which loads that file into DBMaterialList.
            DBfile = ServiceLocator.MainModelService.GetMaterialDBKey(); 
        }

        /// <summary>
        /// The view instance that opened this Dialog
        /// </summary>
        private MaterialDBView _view;

        /// <summary>
        /// Write-only. Used by OK and Cancel to set DialogResult and close the dialog.
        /// </summary>
        public MaterialDBView View
        {
            set { _view = value; }
        }

        /// <summary>
        /// The <see cref="DBfile" /> property's name.
        /// </summary>
        public const string DBfilePropertyName = "DBfile";

        private string _dBfile = string.Empty;

        /// <summary>
        /// Sets and gets the DBfile property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string DBfile
        {
            // Every read of this getter reloads the database from disk and replaces the list
            // reference without going through the DBMaterialList setter, so the change is
            // announced explicitly here. The commands rely on this: they assign the backing field
            // and raise DBfile to force a reload.
            get { _dBMaterialList = ReadfromDB(_dBfile);
                RaisePropertyChanged(DBMaterialListPropertyName);
                return _dBfile;
            }

            set
            {
                Set(DBfilePropertyName, ref _dBfile, value, false);
            }
        }

        /// <summary>
        /// The <see cref="DBUnits" /> property's name.
        /// </summary>
        public const string DBUnitsPropertyName = "DBUnits";

        private UomSystemEnum _dBUnits;

        /// <summary>
        /// Sets and gets the DBUnits property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public UomSystemEnum DBUnits
        {
            get { return _dBUnits; }
            set { Set(DBUnitsPropertyName, ref _dBUnits, value, false); }
        }

        /// <summary>
        /// The <see cref="ModelUnits" /> property's name.
        /// </summary>
        public const string ModelUnitsPropertyName = "ModelUnits";

        /// <summary>
        /// Captured once, when the view model is created. UpdateDB copies it into DBUnits after
        /// writing the file.
        /// </summary>
        private UomSystemEnum _modelUnits = Environment.CurrentUomSystem;

        /// <summary>
        /// Sets and gets the ModelUnits property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public UomSystemEnum ModelUnits
        {
            get { return _modelUnits; }
            set { Set(ModelUnitsPropertyName, ref _modelUnits, value, false); }
        }

        /// <summary>
        /// The <see cref="DBchanged" /> property's name.
        /// </summary>
        public const string DBchangedPropertyName = "DBchanged";

        /// <summary>
        /// Sets and gets the DBchanged property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool DBchanged
        {
            get { return _dbchanged; }
            set { Set(DBchangedPropertyName, ref _dbchanged, value, false); }
        }

        /// <summary>
        /// The <see cref="MaterialList" /> property's name.
        /// </summary>
        public const string MaterialListPropertyName = "MaterialList";

        private ObservableCollection<BaseMaterial> _materialList = new ObservableCollection<BaseMaterial>();

        /// <summary>
        /// Sets and gets the MaterialList property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ObservableCollection<BaseMaterial> MaterialList
        {
            get { return _materialList; }
            set { Set(MaterialListPropertyName, ref _materialList, value, false); }
        }


        /// <summary>
        /// The <see cref="Material" /> property's name.
        /// </summary>
        public const string MaterialPropertyName = "Material";

        private BaseMaterial _material = null;

        /// <summary>
        /// Sets and gets the Material property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public BaseMaterial Material
        {
            get { return _material; }

            set { Set(MaterialPropertyName, ref _material, value, false); }
        }

        /// <summary>
        /// The <see cref="DBMaterialList" /> property's name.
        /// </summary>
        public const string DBMaterialListPropertyName = "DBMaterialList";

        private ObservableCollection<BaseMaterial> _dBMaterialList = new ObservableCollection<BaseMaterial>();

        /// <summary>
        /// Sets and gets the DBMaterialList property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ObservableCollection<BaseMaterial> DBMaterialList
        {
            get { return _dBMaterialList; }
            set { Set(DBMaterialListPropertyName, ref _dBMaterialList, value, false); }
        }

        /// <summary>
        /// The <see cref="DBMaterial" /> property's name.
        /// </summary>
        public const string DBMaterialPropertyName = "DBMaterial";

        private BaseMaterial _dBMaterial = null;

        /// <summary>
        /// Sets and gets the DBMaterial property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public BaseMaterial DBMaterial
        {
            get { return _dBMaterial; }

            set { Set(DBMaterialPropertyName, ref _dBMaterial, value, false); }
        }


        #region RelayCommand

        private RelayCommand _putAllIntoDBCommand;

        /// <summary>
        /// Gets the PutAllIntoDBCommand.
        /// </summary>
        public RelayCommand PutAllIntoDBCommand
        {
            get
            {
                return _putAllIntoDBCommand
                       ?? (_putAllIntoDBCommand = new RelayCommand(ExecutePutAllIntoDBCommand));
            }
        }

        /// <summary>
        /// The database list is only changed in memory and DBchanged is set. Nothing reaches the
        /// file until a save prompt is accepted.
        /// </summary>
        private void ExecutePutAllIntoDBCommand()
        {
            if (_materialList.Count > 0)
            {
                String title = MaterialCatalogRes.TransferToDB_Caption;
                String question = MaterialCatalogRes.TransferToDB_All;
                MessageBoxResult result = MessageBox.Show(question, title, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    // Passing Count as the upper index is clamped to Count - 1 inside
                    // TransferMembers, so every material is copied. The empty suffix keeps each
                    // copy's name and Id, and adjustdate stamps the project path and time.
                    TransferMembers(_materialList, _dBMaterialList, 0, _materialList.Count, string.Empty, true);
                    DBchanged = true;

                    RaisePropertyChanged(DBMaterialListPropertyName);

                }
            }
        }

        private RelayCommand _putSelectedIntoDBCommand;

        /// <summary>
        /// Gets the PutSelectedIntoDBCommand.
        /// </summary>
        public RelayCommand PutSelectedIntoDBCommand
        {
            get
            {
                return _putSelectedIntoDBCommand
                       ?? (_putSelectedIntoDBCommand = new RelayCommand(ExecutePutSelectedIntoDBCommand));
            }
        }

        /// <summary>
        /// Transfers only the selected project material, after a confirmation that names it.
        /// </summary>
        private void ExecutePutSelectedIntoDBCommand()
        {
            if (_materialList.Count > 0 && _material != null)
            {
                String title = MaterialCatalogRes.TransferToDB_Caption;
                String question = MaterialCatalogRes.TransferToDB_Selected + " <" + _material.Name + "> ";
                MessageBoxResult result = MessageBox.Show(question, title, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    int i = _materialList.IndexOf(_material);

                    // Equal start and end indices select a single item. If the material is not in
                    // the list, IndexOf gives -1 and the clamped range becomes 0..-1, so nothing
                    // is copied.
                    TransferMembers(_materialList, _dBMaterialList, i, i, string.Empty, true);
                    DBchanged = true;
                    RaisePropertyChanged(DBMaterialListPropertyName);

                }
            }
        }

        #endregion

        #region RelayCommand

        private RelayCommand _getAllFromDBCommand;

        /// <summary>
        /// Gets the GetAllFromDBCommand.
        /// </summary>
        public RelayCommand GetAllFromDBCommand
        {
            get
            {
                return _getAllFromDBCommand
                       ?? (_getAllFromDBCommand = new RelayCommand(ExecuteGetAllFromDBCommand));
            }
        }

        /// <summary>
        /// Copies every database material into the project list without a prompt. DBchanged is not
        /// touched because the database list itself does not change.
        /// </summary>
        private void ExecuteGetAllFromDBCommand()
        {
            if (_dBMaterialList.Count > 0)
            {
                // Each copy gets a name built with the clone suffix against the names already in
                // the project list, and a new Id, so it cannot collide with the material it was
                // copied from.
                TransferMembers(_dBMaterialList, _materialList, 0, _dBMaterialList.Count, _cloned_addition,false);
                RaisePropertyChanged(MaterialListPropertyName);
            }
        }

        #endregion

        #region RelayCommand

        private RelayCommand _getSelectedFromDBCommand;

        /// <summary>
        /// Gets the GetSelectedFromDBCommand.
        /// </summary>
        public RelayCommand GetSelectedFromDBCommand
        {
            get
            {
                return _getSelectedFromDBCommand
                       ?? (_getSelectedFromDBCommand = new RelayCommand(ExecuteGetSelectedFromDBCommand));
            }
        }

        /// <summary>
        /// Single-item version of GetAllFromDB. It does nothing unless a database material is
        /// selected.
        /// </summary>
        private void ExecuteGetSelectedFromDBCommand()
        {
            if (_dBMaterialList.Count > 0 && _dBMaterial != null)
            {
                int i = _dBMaterialList.IndexOf(_dBMaterial);

                TransferMembers(_dBMaterialList, _materialList, i, i, _cloned_addition,false);
                RaisePropertyChanged(MaterialListPropertyName);
            }
        }

        #endregion


        #region RelayCommand

        private RelayCommand _saveDBCommand;

        /// <summary>
        /// Gets the SaveDBCommand.
        /// </summary>
        public RelayCommand SaveDBCommand
        {
            get
            {
                return _saveDBCommand
                       ?? (_saveDBCommand = new RelayCommand(ExecuteSaveDBCommand));
            }
        }

        /// <summary>
        /// With a file name set, the user is asked before writing, and only if DBchanged is true.
        /// Otherwise it falls through to Save As so the user can pick a file.
        /// </summary>
        private void ExecuteSaveDBCommand()
        {
            if (_dBfile != null && _dBfile != string.Empty)
            {
                logger.Debug("ExecuteSaveDBCommand");
                UpdateDBUponConfirmation();
                return;
            }

            ExecuteSaveDBasCommand();

        }

        #endregion

        #region RelayCommand

        private RelayCommand _saveDBasCommand;

        /// <summary>
        /// Gets the SaveDBasCommand.
        /// </summary>
        public RelayCommand SaveDBasCommand
        {
            get
            {
                return _saveDBasCommand
                       ?? (_saveDBasCommand = new RelayCommand(ExecuteSaveDBasCommand));
            }
        }

        /// <summary>
        /// Uses an open dialog with CheckFileExists off, so the user can either name a new file or
        /// pick an existing one.
        /// </summary>
        private void ExecuteSaveDBasCommand()
        {
            logger.Debug("ExecuteSaveDBasCommand");
            OpenFileDialog op = new OpenFileDialog();
            op.InitialDirectory = string.Empty;
            op.CheckFileExists = false;
            op.FileName = "";
            op.DefaultExt = "xml";
            op.Filter = MaterialCatalogRes.DBfilter + " | *.xml";

            string fileName = string.Empty;
            if (op.ShowDialog() == true)
            {
                // Getting file name
                fileName = op.FileName;
            }

            if (fileName != string.Empty)
            {
                // DBchanged is forced on so the confirmation prompt appears even when the list was
                // not edited, which lets an unchanged list be written to the new file.
                DBchanged = true;
                _dBfile = fileName;                
                UpdateDBUponConfirmation();
                // Raised after the write, so the reload triggered by the DBfile getter reads the
                // freshly saved file. If the user declined the prompt, the reload shows whatever
                // that file already holds, or an empty list with a warning if it cannot be read.
                RaisePropertyChanged(DBfilePropertyName);
            }
        }

        #endregion

        #region RelayCommand

        private RelayCommand _selectDBCommand;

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
        /// Switches to another database file. Pending edits to the current one are offered for
        /// saving first, because the reload would discard them.
        /// </summary>
        private void ExecuteSelectDBCommand()
        {
            UpdateDBUponConfirmation();
            OpenFileDialog op = new OpenFileDialog();
            op.InitialDirectory = string.Empty;
            op.CheckFileExists = false;
            op.FileName = "";
            op.DefaultExt = "xml";
            op.Filter = MaterialCatalogRes.DBfilter + " | *.xml";

            string fileName = string.Empty;
            if (op.ShowDialog() == true)
            {
                // Getting file name
                fileName = op.FileName;
            }

            if (fileName != string.Empty)
            {
                // The backing field is set directly and both notifications are raised, so the
                // bound getter reloads the list from the chosen file.
                _dBfile = fileName;
                RaisePropertyChanged(DBfilePropertyName);
                RaisePropertyChanged(DBMaterialListPropertyName);
            }
        }

        #endregion

        #region BaseRelayCommand

        private RelayCommand _eraseSelectedFromDBCommand;

        /// <summary>
        /// Gets the EraseSelectedFromDBCommand.
        /// </summary>
        public RelayCommand EraseSelectedFromDBCommand
        {
            get
            {
                return _eraseSelectedFromDBCommand
                       ?? (_eraseSelectedFromDBCommand = new RelayCommand(ExecuteEraseSelectedFromDBCommand));
            }
        }

        /// <summary>
        /// Removes the selected material from the database list after confirmation. The file is
        /// only rewritten when a later save prompt is accepted.
        /// </summary>
        private void ExecuteEraseSelectedFromDBCommand()
        {
            if (_dBMaterial != null)
            {
                String title = MaterialCatalogRes.Delete_caption;
                String question = MaterialCatalogRes.Delete_confirmation;
                MessageBoxResult result =
                    MessageBox.Show(question, title, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    _dBMaterialList.Remove(_dBMaterial);
                    DBchanged = true;
                    RaisePropertyChanged(DBMaterialListPropertyName);

                }
            }
        }

        #endregion


        private RelayCommand _inspectSelectedFromDBCommand;

        /// <summary>
        /// Gets the InspectSelectedFromDBCommand.
        /// </summary>
        public RelayCommand InspectSelectedFromDBCommand
        {
            get
            {
                return _inspectSelectedFromDBCommand
                       ?? (_inspectSelectedFromDBCommand = new RelayCommand(ExecuteInspectSelectedFromDBCommand));
            }
        }

        /// <summary>
        /// Edits a database material through the property dialog, working on a clone so the
        /// original is left untouched if nothing changes.
        /// </summary>
        private void ExecuteInspectSelectedFromDBCommand()
        {
            if (_dBMaterial != null)
            {
                BaseMaterial weAreWorkingOnCopy = BaseMaterialTO.Clone(_dBMaterial, true);
                MaterialPropertyViewModel mm = new MaterialPropertyViewModel();
                MaterialPropertyView mpv = new MaterialPropertyView();
                mpv.DataContext = mm;
                mm.View = mpv;
                mm.Init(weAreWorkingOnCopy);
                mpv.ShowDialog();

                // Only a change in content replaces the entry. Replacing it at the same index
                // keeps the list order, and selecting the copy keeps the selection valid after the
                // replacement.
                if (!BaseMaterialTO.EqualsByContent(weAreWorkingOnCopy, _dBMaterial))
                {
                    int i = _dBMaterialList.IndexOf(_dBMaterial);
                    _dBMaterialList[i] = weAreWorkingOnCopy;
                    DBchanged = true;
                    DBMaterial = weAreWorkingOnCopy;
                }
            }
        }

        #region RelayCommand

        private RelayCommand _okCommandCommand;

        /// <summary>
        /// Gets the OkCommand.
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                return _okCommandCommand
                       ?? (_okCommandCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        /// <summary>
        /// Commits the working list into the caller's collection, offers to save the database, then
        /// closes the dialog with a positive result.
        /// </summary>
        private void ExecuteOkCommand()
        {
            if (CheckIfCanCommitt())
            {
                logger.Debug("ExecuteOkCommand");
                // The caller's original count is taken before clearing. Working items past that
                // count were appended in this dialog and receive new Ids. For example, with 3
                // original materials and 2 taken from the database, items 4 and 5 get new Guids.
                int original = _lret.Count;
                _lret.Clear();
                int count = 0;
                foreach (BaseMaterial bM in _materialList)
                {
                    count++;
                    if (count > original)
                    {
                        bM.Id = GuidGenerator.GenerateNewGuid();
                    }

                    _lret.Add(bM);
                }

                // A write failure in UpdateDB is rethrown and stops OK before the dialog closes,
                // although the caller's list has already been rewritten at that point.
                UpdateDBUponConfirmation();

                _view.DialogResult = true;
                _view.Close();
            }
        }

        #endregion

        #region RelayCommand

        private RelayCommand _cancelCommandCommand;

        /// <summary>
        /// Gets the CancelCommand.
        /// </summary>
        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommandCommand
                       ?? (_cancelCommandCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        /// <summary>
        /// The caller's list is left as it was. The only thing that can persist is the database, if
        /// the user accepts the save prompt.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            UpdateDBUponConfirmation();
            _view.DialogResult = false;
            _view.Close();
        }

        #endregion

        /// <summary>
        /// Blocks leaving the dialog while the database has unsaved changes but no file to save
        /// them to. Both warning boxes are shown before it returns false.
        /// </summary>
        private bool CheckIfCanCommitt()
        {
            bool ret = true;
            // A null file name is normalised to empty, so the following comparison covers both
            // cases.
            if (_dBfile == null) _dBfile = string.Empty;

            if (_dBfile == string.Empty && _dbchanged)
            {
                MessageBox.Show(@"Missing DB", @"Specify a name to DB File",MessageBoxButton.OK, MessageBoxImage.Warning);
                ret = false;
            }

            if (!ret)
            {
                MessageBox.Show(@"CANNOT GET OUT", GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Expects a serialized List&lt;object&gt; whose first entry is the unit system the file
        /// was written in, followed by the materials. The materials are converted to the current
        /// unit system and wrapped as transfer objects.
        /// </summary>
        private ObservableCollection<BaseMaterial> ReadfromDB(string fileName)
        {
            ObservableCollection<BaseMaterial> ret = new ObservableCollection<BaseMaterial>();

            FileStream fs = null;
            List<object> l = new List<object>();

            try
            {
                // A missing or unreadable file lands in the catch, which shows a warning and
                // returns the materials collected so far, normally none, so a new file name simply
                // starts an empty database.
                fs = new FileStream(fileName, FileMode.Open);
                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fs, new XmlDictionaryReaderQuotas()))
                {
                    // Ownership of the stream passes to the reader here. Clearing the local
                    // variable means the finally block closes the stream only when creating the
                    // reader failed.
                    fs = null;
                    DataContractSerializer ser = new DataContractSerializer(typeof(List<object>),
                        new Type[] { typeof(UomSystemEnum), typeof(ConcreteMaterial), typeof(SteelMaterial), typeof(SteelRebarMaterial), typeof(WoodMaterial), typeof(UserMaterial) });
                    l = (List<object>)ser.ReadObject(reader, true);
                }

                if (l != null && l.Count > 0)
                {
                    // Entry 0 is the file's unit system, so the materials start at index 1. A list
                    // holding only the unit entry yields no materials.
                    UomSystemEnum uom = (UomSystemEnum)l[0];
                    if (l.Count >= 1)
                    {
                        List<BaseMaterial> lm = new List<BaseMaterial>();
                        for (int i = 1; i <= l.Count - 1; i++)
                        {
                            lm.Add(l[i] as BaseMaterial);
                        }

                        // Materials are converted from the file's units to the current units
                        // before they are wrapped, so values shown in the dialog match the model's
                        // units.
                        UomChangeManager.ChangeMaterialListUom(lm, uom, Environment.CurrentUomSystem);

                        foreach (var x in lm)
                        {
                            ret.Add(BaseMaterialTO.CreateTO(x));
                        }

                        // DBUnits records the units the file was stored in, not the units of the
                        // converted list.
                        _dBUnits = uom;
                        RaisePropertyChanged(DBUnitsPropertyName);
                    }

                }
            }
            catch (Exception)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show("<" + fileName + "> " + MaterialCatalogRes.NewDBwarning, "DB",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            finally
            {
                if (fs != null) fs.Close();
            }

            // A freshly loaded list counts as unchanged, even after a read failure.
            DBchanged = false;
            return ret;

        }

        /// <summary>
        /// Writes the current unit system followed by the database materials, converted back to
        /// model objects, in the layout ReadfromDB expects. It then records the file as the last
        /// used database.
        /// </summary>
        private void UpdateDB(string fileName)
        {
            XmlWriter writer = null;

            try
            {
                List<object> l = new List<object>();
                l.Add(Environment.CurrentUomSystem);
                // The file is now stored in the model's units, so DBUnits is updated to match.
                _dBUnits = _modelUnits;
                RaisePropertyChanged(DBUnitsPropertyName);

                l.AddRange(BaseMaterialTO.CreateMOList(DBMaterialList.ToList()));
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "\t";
                writer = XmlWriter.Create(fileName, settings);
                DataContractSerializer ser =
                    new DataContractSerializer(typeof(List<object>),
                        new List<Type>()
                        {
                            typeof(UomSystemEnum),typeof(ConcreteMaterial), typeof(SteelMaterial), typeof(SteelRebarMaterial), typeof(WoodMaterial), typeof(UserMaterial)
                        });

                ser.WriteObject(writer, l);
                // Runs only after a successful WriteObject, so a failed write leaves the stored
                // database key unchanged.
                ServiceLocator.MainModelService.UpdateMaterialDBKey(fileName);

            }
            catch (Exception e)
            {
                logger.Error("WriteMaterialsCatalogueFile Exception. ", e);
                // Rethrown after logging, so the caller's flow stops and DBchanged is not reset.
                throw;
            }
            finally
            {
                if (writer != null) writer.Close();
            }

        }

        /// <summary>
        /// Copies source items from i1 to i2 inclusive into destination. Both bounds are clamped to
        /// the source, and every copy is a clone, so the two lists never share instances.
        /// </summary>
        private void TransferMembers(ObservableCollection<BaseMaterial> source, ObservableCollection<BaseMaterial> destination, int i1, int i2,string addition, bool adjustdate)
        {
            if (source.Count < 0) return;

            int i1_ = Math.Max(0, i1);
            // For example, with 4 items and i2 = 4 from a "transfer all" call, the upper bound
            // becomes 3, so items 0 to 3 are copied.
            int i2_ = Math.Min(i2, source.Count - 1);

            for (int i = i1_; i <= i2_; i++)
            {
                // Cloned with the flag off, while Inspect clones with it on.
                BaseMaterial cln = BaseMaterialTO.Clone(source[i], false);
                if (adjustdate)
                {
                    cln.SourceJob = ServiceLocator.ApplicationService.PathFileProject;
                    cln.Birthdate = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                }
                
                // A suffix is given only by the database-to-project transfers, which rename each
                // copy uniquely against the destination and give it a new Id. Copies into the
                // database keep the name and Id they had.
                if (addition != null && addition != String.Empty)
                {
                    cln.Name = BaseMaterialTO.clonename(destination.ToList(), cln, addition,false);
                    cln.Id = GuidGenerator.GenerateNewGuid();
                }
                destination.Add(cln);
            }

        }

        /// <summary>
        /// Prompts to write the database only when there are unsaved changes and a file name.
        /// Accepting writes the file, and declining keeps the in-memory list but clears the changed
        /// flag.
        /// </summary>
        public void UpdateDBUponConfirmation()
        {
            if (_dbchanged)
            {
                String title = MaterialCatalogRes.TransferToDB_Caption;
                if (_dBfile == null) _dBfile = string.Empty;
                if (_dBfile == string.Empty)
                {
                    // Returning here skips the reset below, so DBchanged stays true when no file
                    // is named, and CheckIfCanCommitt then blocks OK.
                    return;
                }
                String question = MaterialCatalogRes.DBsave_confirmation + " <" + _dBfile + "> ";
                MessageBoxResult result =
                    MessageBox.Show(question, title, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    UpdateDB(_dBfile);
                }
            }
            // Reached after the prompt whatever the answer, and also when nothing had changed.
            DBchanged = false;
        }
    }
}
