/*
 * Backs a dialog that moves soil definitions between the current model's soil list and a soil
 * database stored as an XML file. Init copies the caller's soils into SoilTOList and keeps the
 * caller's collection. Reading DBfile loads DBSoilTOList from that file through ReadfromDB, with
 * values converted into the model's current unit system. The transfer commands clone soils in
 * either direction through TransferMembers, and the _dbchanged flag marks database edits that
 * still need writing. UpdateDBUponConfirmation asks before UpdateDB writes the file, and OK copies
 * the edited soil list back into the caller's collection before closing the view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml;
using Xceed.Wpf.Toolkit;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Media;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;
using log4net;
using System.Windows.Controls;
using ParatiePlusLocalization;

namespace ParatiePlus.UI.ViewModel
{
    public class SoilDBViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SoilDBViewModel));

        /// <summary>
        /// The caller's collection passed to Init. SoilTOList is a separate collection holding the
        /// same SoilTO objects, and only the OK command rewrites this one.
        /// </summary>
        private ObservableCollection<SoilTO> _lret;
        /// <summary>
        /// True when DBSoilTOList holds changes not yet written to _dBfile. Transfers into the
        /// database, erase and Save As set it; ReadfromDB clears it, and UpdateDBUponConfirmation
        /// clears it except when there is no file name.
        /// </summary>
        private bool _dbchanged;
        private SoilDBView _view;

        /// <summary>
        /// Suffix handed to SoilTO.clonename when soils are copied from the database into the
        /// model. A non-empty suffix is also what makes TransferMembers give each copy a new Id.
        /// </summary>
        private static string _cloned_addition = "_Cloned_from_DB";

        public SoilDBViewModel()
        {
            Console.WriteLine("******************* CONSTR NTCSeismicdataViewModel()");
            // Starts with an empty model list and a null _lret, so Init must be called again with
            // the model's list before the OK command, which reads _lret.Count.
            Init(null);
        }

        public void Init(ObservableCollection<SoilTO> modelsoilTOlist)
        {
            // A fresh collection is filled with the same items, so adding or removing soils in the
            // dialog leaves the caller's collection untouched until OK. Changes made to the soil
            // objects themselves are shared by both collections.
            SoilTOList = new ObservableCollection<SoilTO>();
            if (modelsoilTOlist != null)
            {
                foreach (SoilTO soilTO in modelsoilTOlist)
                {
                    SoilTOList.Add(soilTO);
                }
                if (SoilTOList.Count > 0)
                {
                    // Preselects the first model soil; with a null or empty list SoilTO keeps
                    // whatever value it already had.
                    SoilTO = SoilTOList[0];
                }
            }

            _lret = modelsoilTOlist;

            // Fixed palette offered for soil graphics colors, listed in the order added here.
            AvailableColorsList = new ObservableCollection<ColorItem>();
            AvailableColorsList.Add(new ColorItem(Colors.Black, "Black"));
            AvailableColorsList.Add(new ColorItem(Colors.DimGray, "Dim Gray"));
            AvailableColorsList.Add(new ColorItem(Colors.Gray, "Gray"));
            AvailableColorsList.Add(new ColorItem(Colors.DarkGray, "Dark Gray"));
            AvailableColorsList.Add(new ColorItem(Colors.LightGray, "Light Gray"));
            AvailableColorsList.Add(new ColorItem(Colors.Gainsboro, "Gainsboro"));
            AvailableColorsList.Add(new ColorItem(Colors.WhiteSmoke, "WhiteSmoke"));
            AvailableColorsList.Add(new ColorItem(Colors.GhostWhite, "GhostWhite"));
            AvailableColorsList.Add(new ColorItem(Colors.Ivory, "Ivory"));
            AvailableColorsList.Add(new ColorItem(Colors.White, "White"));
            AvailableColorsList.Add(new ColorItem(Colors.DarkBlue, "Dark Blue"));
            AvailableColorsList.Add(new ColorItem(Colors.CadetBlue, "Cadet Blue"));
            AvailableColorsList.Add(new ColorItem(Colors.Blue, "Blue"));
            AvailableColorsList.Add(new ColorItem(Colors.CornflowerBlue, "Cornflower Blue"));
            AvailableColorsList.Add(new ColorItem(Colors.LightBlue, "Light Blue"));
            AvailableColorsList.Add(new ColorItem(Colors.Azure, "Azure"));
            AvailableColorsList.Add(new ColorItem(Colors.DarkMagenta, "Dark Magenta"));
            AvailableColorsList.Add(new ColorItem(Colors.BlueViolet, "Blue Violet"));
            AvailableColorsList.Add(new ColorItem(Colors.DarkOrchid, "Dark Orchid"));
            AvailableColorsList.Add(new ColorItem(Colors.Brown, "Brown"));
            AvailableColorsList.Add(new ColorItem(Colors.Sienna, "Sienna"));
            AvailableColorsList.Add(new ColorItem(Colors.Chocolate, "Chocolate"));
            AvailableColorsList.Add(new ColorItem(Colors.DarkGoldenrod, "Dark Goldenrod"));
            AvailableColorsList.Add(new ColorItem(Colors.Peru, "Peru"));
            AvailableColorsList.Add(new ColorItem(Colors.BurlyWood, "Burly Wood"));
            AvailableColorsList.Add(new ColorItem(Colors.Tan, "Tan"));
            AvailableColorsList.Add(new ColorItem(Colors.DarkKhaki, "Dark Khaki"));
            AvailableColorsList.Add(new ColorItem(Colors.Wheat, "Wheat"));
            AvailableColorsList.Add(new ColorItem(Colors.Khaki, "Khaki"));
            AvailableColorsList.Add(new ColorItem(Colors.Beige, "Beige"));
            AvailableColorsList.Add(new ColorItem(Colors.DarkGreen, "Dark Green"));
            AvailableColorsList.Add(new ColorItem(Colors.ForestGreen, "Forest Green"));
            AvailableColorsList.Add(new ColorItem(Colors.Green, "Green"));
            AvailableColorsList.Add(new ColorItem(Colors.DarkSeaGreen, "Dark Sea Green"));
            AvailableColorsList.Add(new ColorItem(Colors.LimeGreen, "Lime Green"));
            AvailableColorsList.Add(new ColorItem(Colors.LightGreen, "Light Green"));
            AvailableColorsList.Add(new ColorItem(Colors.DarkRed, "DarkRed"));
            AvailableColorsList.Add(new ColorItem(Colors.Crimson, "Crimson"));
            AvailableColorsList.Add(new ColorItem(Colors.Red, "Red"));
            AvailableColorsList.Add(new ColorItem(Colors.OrangeRed, "Orange Red"));
            AvailableColorsList.Add(new ColorItem(Colors.Coral, "Coral"));
            AvailableColorsList.Add(new ColorItem(Colors.DarkOrange, "Dark Orange"));
            AvailableColorsList.Add(new ColorItem(Colors.Orange, "Orange"));
            AvailableColorsList.Add(new ColorItem(Colors.Goldenrod, "Goldenrod"));
            AvailableColorsList.Add(new ColorItem(Colors.Gold, "Gold"));
            AvailableColorsList.Add(new ColorItem(Colors.Yellow, "Yellow"));
            AvailableColorsList.Add(new ColorItem(Colors.LightYellow, "Light Yellow"));
            AvailableColorsList.Add(new ColorItem(Colors.LightGoldenrodYellow, "Light Goldenrod Yellow"));
            AvailableColorsList.Add(new ColorItem(Colors.Cornsilk, "Cornsilk"));
            AvailableColorsList.Add(new ColorItem(Colors.DarkSalmon, "Dark Salmon"));

            // Goes through the setter, which only stores the path and notifies; the file itself is
            // loaded the next time the DBfile getter runs.
            DBfile = ServiceLocator.MainModelService.GetSoilDBKey();
        }


        /// <summary>
        /// Write-only. It must be assigned before OK or Cancel run, and before SoilColor changes
        /// while a soil with an image is selected, because those paths use _view.
        /// </summary>
        public SoilDBView View
        {
            set { this._view = value; }
        }

        // header "DB"
        public const string DBfilePropertyName = "DBfile";
        private string _dBfile = string.Empty;

        /// <summary>
        /// Each read of this getter reloads DBSoilTOList from the file, replacing the in-memory
        /// list and clearing DBchanged. Raising DBfile's change notification therefore acts as a
        /// reload request for anything that reads the property in response.
        /// </summary>
        public string DBfile
        {
            get
            {
                _dBsoilTOList = ReadfromDB(_dBfile);
                RaisePropertyChanged(DBSoilTOListPropertyName);
                return _dBfile;
            }
            set
            {
                Set(DBfilePropertyName, ref _dBfile, value);
            }
        }

        public const string DBUnitsPropertyName = "DBUnits";
        private UomSystemEnum _dBUnits;

        /// <summary>
        /// Unit system the database file was stored in. ReadfromDB and UpdateDB write the backing
        /// field directly and raise the notification by hand.
        /// </summary>
        public UomSystemEnum DBUnits
        {
            get
            {
                return _dBUnits;
            }
            set
            {
                Set(DBUnitsPropertyName, ref _dBUnits, value);
            }
        }

        // header "Model"

        public const string ModelUnitsPropertyName = "ModelUnits";
        /// <summary>
        /// Captured from the global unit system when the view model is created; UpdateDB copies it
        /// into DBUnits after writing.
        /// </summary>
        private UomSystemEnum _modelUnits = ParatiePlusModel.Model.Environment.CurrentUomSystem;

        public UomSystemEnum ModelUnits
        {
            get { return _modelUnits; }
            set
            {
                Set(ModelUnitsPropertyName, ref _modelUnits, value);
            }
        }

        public const string DBchangedPropertyName = "DBchanged";

        public bool DBchanged
        {
            get
            {
                return _dbchanged;
            }
            set
            {
                Set(DBchangedPropertyName, ref _dbchanged, value);
            }
        }

        public const string SoilTOListPropertyName = "SoilTOList";
        private ObservableCollection<SoilTO> _soilTOList = new ObservableCollection<SoilTO>();

        /// <summary>
        /// Working list of the model's soils edited by the dialog; it is copied back into the
        /// caller's collection only by OK.
        /// </summary>
        public ObservableCollection<SoilTO> SoilTOList
        {
            get
            {
                return _soilTOList;
            }

            set
            {
                Set(SoilTOListPropertyName, ref _soilTOList, value);
            }
        }

        public const string SoilTOPropertyName = "SoilTO";
        private SoilTO _soilTO;
        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public SoilTO SoilTO
        {
            get
            {
                return _soilTO;
            }
            set
            {
                Set(SoilTOPropertyName, ref _soilTO, value);
            }
        }

        public const string SoilImageTOPropertyName = "SoilImageTO";
        SoilImageTO _soilImageTO;
        public SoilImageTO SoilImageTO
        {
            get { return _soilImageTO; }
            set
            {
                Set(SoilImageTOPropertyName, ref _soilImageTO, value);
                // Keeps the selected soil's current color. The color is read from the old image,
                // the image is replaced with one built from the new file name, and the color is
                // written back onto the new image through SoilColor. Reading it after the
                // replacement would pick up the new image's color instead.
                if (SoilTO != null && SoilTO.SoilImageTO != null)
                {
                    Color grcol = SoilTO.SoilImageTO.GraphicsColor;
                    SoilTO.SoilImageTO = new SoilImageTO(_soilImageTO.FileName);
                    SoilColor = grcol;
                }

            }
        }

       
        public const string SoilColorPropertyName = "SoilColor";
        private Color _soilColor;
        public Color SoilColor
        {
            get
            {
                return _soilColor;
            }
            set
            {
                Set(SoilColorPropertyName, ref _soilColor, value);
                // Copies the picked color onto the selected soil's image and refreshes the view's
                // soil list so its rows redraw. With no soil or no image, only the view model
                // value changes.
                if (SoilTO != null && SoilTO.SoilImageTO != null)
                {
                    SoilTO.SoilImageTO.GraphicsColor = _soilColor;
                    _view.SoilList.Items.Refresh();
                }
            }
        }

        public const string AvailableColorsListPropertyName = "AvailableColorsList";
        private ObservableCollection<ColorItem> _availableColorsList = new ObservableCollection<ColorItem>();
        public ObservableCollection<ColorItem> AvailableColorsList
        {
            get { return _availableColorsList; }
            set { Set(AvailableColorsListPropertyName, ref _availableColorsList, value); }
        }

        public const string DBSoilTOListPropertyName = "DBSoilTOList";
        private ObservableCollection<SoilTO> _dBsoilTOList = new ObservableCollection<SoilTO>();

        /// <summary>
        /// Soils loaded from the database file, in model units. Every read of DBfile replaces the
        /// whole list.
        /// </summary>
        public ObservableCollection<SoilTO> DBSoilTOList
        {
            get
            {
                return _dBsoilTOList;
            }

            set
            {
                Set(DBSoilTOListPropertyName, ref _dBsoilTOList, value);
            }
        }

        public const string DBSoilTOPropertyName = "DBSoilTO";
        private SoilTO _dBSoilTO;

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public SoilTO DBSoilTO
        {
            get
            {
                return _dBSoilTO;
            }
            set
            {
                Set(DBSoilTOPropertyName, ref _dBSoilTO, value);
            }
        }

        // buttons

        private RelayCommand _putAllIntoDBCommand;

        /// <summary>
        /// Each command is created on first read and the same instance is returned afterwards.
        /// </summary>
        public RelayCommand PutAllIntoDBCommand
        {
            get
            {
                return _putAllIntoDBCommand ??
                       (_putAllIntoDBCommand = new RelayCommand(ExecutePutAllIntoDBCommand));
            }
        }

        private void ExecutePutAllIntoDBCommand()
        {
            // Move all soils from model- SoilTOList- to DB- DBSoilTOList
            if (_soilTOList.Count > 0)
            {
                string caption = SoilPropertyRes.TransferToDB_Caption;
                if (MessageBox.Show(SoilPropertyRes.TransferToDB_All, caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // Passing Count as the end index is clamped by TransferMembers to the last
                    // index, so every model soil is copied. With adjustdate, each copy is stamped
                    // with the project path and the current date and time, and the empty suffix
                    // keeps the names and Ids.
                    TransferMembers(_soilTOList, _dBsoilTOList, 0, _soilTOList.Count, string.Empty, true);
                    // The field is set directly, bypassing the setter, so DBchanged is raised by
                    // hand below.
                    _dbchanged = true;
                    RaisePropertyChanged(DBSoilTOListPropertyName);
                    RaisePropertyChanged(DBchangedPropertyName);
                }
            }
        }

        private RelayCommand _putSelectedIntoDBCommand;

        public RelayCommand PutSelectedIntoDBCommand
        {
            get
            {
                return _putSelectedIntoDBCommand ??
                       (_putSelectedIntoDBCommand = new RelayCommand(ExecutePutSelectedIntoDBCommand));
            }
        }

        private void ExecutePutSelectedIntoDBCommand()
        {
            if (_soilTOList.Count > 0)
            {
                if (_soilTO != null)
                {
                    string caption = SoilPropertyRes.TransferToDB_Caption;
                    if (MessageBox.Show(SoilPropertyRes.TransferToDB_Selected + " <" + _soilTO.Name + "> ", caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        // The same index as both ends copies exactly one soil. If the selection is
                        // not in the list, IndexOf gives -1 and TransferMembers copies nothing:
                        // the start clamps to 0 and the end stays -1.
                        int i = _soilTOList.IndexOf(_soilTO);
                        TransferMembers(_soilTOList, _dBsoilTOList, i, i, string.Empty, true);
                        _dbchanged = true;
                        RaisePropertyChanged(DBSoilTOListPropertyName);
                        RaisePropertyChanged(DBchangedPropertyName);
                    }
                }
            }
        }

        private RelayCommand _getAllFromDBCommand;

        public RelayCommand GetAllFromDBCommand
        {
            get
            {
                return _getAllFromDBCommand ??
                       (_getAllFromDBCommand = new RelayCommand(ExecuteGetAllFromDBCommand));
            }
        }

        private void ExecuteGetAllFromDBCommand()
        {
            // Make a clone of all soils from DB- DBSoilTOList- and put them onto model- SoilTOList
            if (_dBsoilTOList.Count > 0)
            {
                // Copies get the clone suffix, so each receives a derived name and a new Id, and
                // none is date-stamped. DBchanged stays as it is because only the model list
                // grows.
                TransferMembers(_dBsoilTOList, _soilTOList, 0, _dBsoilTOList.Count, _cloned_addition, false);

                RaisePropertyChanged(SoilTOListPropertyName);
            }
        }

        private RelayCommand _getSelectedFromDBCommand;

        public RelayCommand GetSelectedFromDBCommand
        {
            get
            {
                return _getSelectedFromDBCommand ??
                       (_getSelectedFromDBCommand = new RelayCommand(ExecuteGetSelectedFromDBCommand));
            }
        }

        private void ExecuteGetSelectedFromDBCommand()
        {
            if (_dBsoilTOList.Count > 0)
            {
                // Make a clone of selected soil from DB- DBSoilTO- and put it onto model- SoilTOList
                if (DBSoilTO != null)
                {
                    int i = _dBsoilTOList.IndexOf(_dBSoilTO);
                    // One soil is copied, renamed and given a new Id, exactly as in the get-all
                    // case.
                    TransferMembers(_dBsoilTOList, _soilTOList, i, i, _cloned_addition, false);

                    RaisePropertyChanged(SoilTOListPropertyName);
                }
            }
        }

        private RelayCommand _saveDBCommand;

        public RelayCommand SaveDBCommand
        {
            get
            {
                return _saveDBCommand ??
                       (_saveDBCommand = new RelayCommand(ExecuteSaveDBCommand));
            }
        }

        private void ExecuteSaveDBCommand()
        {
            // With a file name, the save goes through the confirmation, which writes only when
            // DBchanged is set. Without one, the user is asked for a file through Save As.
            if (_dBfile != null && _dBfile != string.Empty)
            {
                logger.Debug("ExecuteSaveDBCommand");

                UpdateDBUponConfirmation();

                return;
            }

            ExecuteSaveDBasCommand();
        }

        private RelayCommand _saveDBasCommand;

        public RelayCommand SaveDBasCommand
        {
            get
            {
                return _saveDBasCommand ??
                       (_saveDBasCommand = new RelayCommand(ExecuteSaveDBasCommand));
            }
        }

        private void ExecuteSaveDBasCommand()
        {
            logger.Debug("ExecuteSaveDBasCommand");

            // The open-file dialog has CheckFileExists turned off so that a new file name can be
            // typed in.
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.InitialDirectory = string.Empty;
            dlg.CheckFileExists = false;
            dlg.FileName = "";
            dlg.DefaultExt = "xml";
            dlg.Filter = SoilPropertyRes.DBfilter + " | *.xml";

            var filename = string.Empty;

            if (dlg.ShowDialog() == true)
            {
                filename = dlg.FileName;
            }

            if (filename != string.Empty)
            {
                // Forces the flag so UpdateDBUponConfirmation asks and writes the current list to
                // the new file even when nothing was edited.
                _dbchanged = true;

                _dBfile = filename;

                UpdateDBUponConfirmation();

                // Raised after the write so a reader of DBfile reloads from the file just written.
                // If the user declined the save, the reload reads whatever is at that path; a
                // missing file gives the warning and an empty list.
                RaisePropertyChanged(DBfilePropertyName);
            }
        }

        private RelayCommand _selectDBCommand;

        public RelayCommand SelectDBCommand
        {
            get
            {
                return _selectDBCommand ??
                       (_selectDBCommand = new RelayCommand(ExecuteSelectDBCommand));
            }
        }

        /// <summary>
        /// Pending database changes are offered for saving first, while _dBfile still names the old
        /// file; doing it after the switch would write them into the newly chosen file.
        /// </summary>
        private void ExecuteSelectDBCommand()
        {
            // upade the existing one
            UpdateDBUponConfirmation();

            OpenFileDialog dlg = new OpenFileDialog();

            // Set filter for file extension and default file extension 
            dlg.InitialDirectory = string.Empty;
            dlg.CheckFileExists = false;

            dlg.FileName = "";
            dlg.DefaultExt = "xml";
            dlg.Filter = SoilPropertyRes.DBfilter + " | *.xml";

            var filename = string.Empty;

            if (dlg.ShowDialog() == true)
            {
                filename = dlg.FileName;
            }

            if (filename != string.Empty)
            {
                _dBfile = filename;

                // Notifying DBfile leads a reader of the getter to load the new file, which
                // replaces DBSoilTOList.
                RaisePropertyChanged(DBfilePropertyName);

                RaisePropertyChanged(DBSoilTOListPropertyName);
            }
        }

        private RelayCommand _eraseSelectedFromDBCommand;

        public RelayCommand EraseSelectedFromDBCommand
        {
            get
            {
                return _eraseSelectedFromDBCommand ??
                       (_eraseSelectedFromDBCommand = new RelayCommand(ExecuteEraseSelectedFromDBCommand));
            }
        }

        private void ExecuteEraseSelectedFromDBCommand()
        {
            if (_dBSoilTO != null)
            {
                string caption = SoilPropertyRes.DeleteSoil_caption;
                if (MessageBox.Show(SoilPropertyRes.DeleteSoil_confirmation, caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // Only the in-memory list changes; the file is rewritten later through
                    // UpdateDBUponConfirmation.
                    _dBsoilTOList.Remove(_dBSoilTO);
                    _dbchanged = true;
                    RaisePropertyChanged(DBSoilTOListPropertyName);
                }
            }
        }

        private RelayCommand _inspectSelectedFromDBCommand;

        public RelayCommand InspectSelectedFromDBCommand
        {
            get
            {
                return _inspectSelectedFromDBCommand ??
                       (_inspectSelectedFromDBCommand = new RelayCommand(ExecuteInspectSelectedFromDBCommand));
            }
        }

        private void ExecuteInspectSelectedFromDBCommand()
        {
            if (_dBSoilTO != null)
            {
                // The dialog works on a model object built from the database soil, not on the
                // SoilTO held in the list.
                SoilPropertyView spv = new SoilPropertyView(SoilTO.CreateMO(_dBSoilTO), true, false);
                spv.ShowDialog();
            }
        }

        private RelayCommand _okCommandCommand;

        public RelayCommand OkCommand
        {
            get
            {
                return _okCommandCommand ??
                       (_okCommandCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        private void ExecuteOkCommand()
        {
            // Refused when the database has unsaved changes but no file name; the dialog then
            // stays open.
            if (CheckIfCanCommitt())
            {
                logger.Debug("ExecuteOkCommand");

                // n is the caller's soil count before editing, and items past that position in the
                // edited list get fresh Ids. Example: 3 soils in and 5 out means the 4th and 5th
                // get new Ids while the first three keep theirs.
                int n = _lret.Count;
                // Clearing does not empty the loop's source, because Init built SoilTOList as a
                // separate collection.
                _lret.Clear();
                
                int cont = 0;
                foreach (SoilTO soilTO in _soilTOList)
                {
                    cont++;
                    if (cont > n)
                    {
                        soilTO.Id = GuidGenerator.GenerateNewGuid();
                    }

                    _lret.Add(soilTO);
                }

                // Pending database changes are offered for saving before the dialog closes.
                UpdateDBUponConfirmation();

                // close the Dialog with "mine" Ok inside
                _view.DialogResult = true;
                _view.Close();
            }
        }

        private RelayCommand _cancelCommandCommand;

        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommandCommand ??
                       (_cancelCommandCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");

            // Model list edits are dropped, since _lret is never touched here, but pending
            // database changes are still offered for saving.
            UpdateDBUponConfirmation();

            // close the Dialog with "mine" Cancel inside
            _view.DialogResult = false;
            _view.Close();
        }

        // ********************************* PRIVATE AUXILIARY **********************************

        private bool CheckIfCanCommitt()
        {
            // A null path is turned into an empty one so the check below covers both. Committing
            // is refused only when the database list changed and there is no file to save it to,
            // and the user then sees two warnings in a row.
            bool retval = true;

            if (_dBfile == null)
            {
                _dBfile = string.Empty;
            }

            if (_dBfile == string.Empty && _dbchanged == true)
            {
                MessageBox.Show("Missing DB", "Specify a name to DB File", MessageBoxButton.OK, MessageBoxImage.Warning);

                retval = false;
            }

            if (retval == true)
            {
                return true;
            }

            MessageBox.Show("CANNOT GET OUT", GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
            return false;
        }

        /// <summary>
        /// Reads a DataContract-serialized List&lt;object&gt; whose first element is the unit
        /// system the soils were stored in and whose remaining elements are Soil objects.
        /// </summary>
        private ObservableCollection<SoilTO> ReadfromDB(string fileName)
        {
            var DBsoilTOList = new ObservableCollection<SoilTO>();

            FileStream fs = null;
            List<object> inputdata = new List<object>();
            try
            {
                fs = new FileStream(fileName, FileMode.Open);
                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fs, new XmlDictionaryReaderQuotas()))
                {
                    // Once the reader wraps the stream the local is cleared, so the finally block
                    // closes the stream only when the reader was never created.
                    fs = null;

                    var serializer = new DataContractSerializer(typeof(List<object>), new List<Type>
                    { typeof(UomSystemEnum), typeof(Soil)});
                    inputdata = (List<object>)serializer.ReadObject(reader, true);

                }

                if (inputdata != null && inputdata.Count > 0)
                {
                    // A first element of another type makes this cast throw, and the catch below
                    // handles it.
                    UomSystemEnum uomsystemenum = (UomSystemEnum)inputdata[0];

                    if (inputdata.Count >= 1)
                    {
                        List<Soil> soils = new List<Soil>();
                        // Starts at 1 to skip the unit-system entry; a file holding only that
                        // entry yields an empty list.
                        for (int i = 1; i <= inputdata.Count - 1; i++)
                        {
                            soils.Add(inputdata[i] as Soil);

                        }

                        // Values are converted from the stored unit system into the model's
                        // current one before the transfer objects are built. DBSoilTOList
                        // therefore holds model units, while DBUnits reports the file's units.
                        UomChangeManager.ChangeSoilListUom(soils, uomsystemenum, ParatiePlusModel.Model.Environment.CurrentUomSystem);

                        foreach (Soil propel in soils)
                        {
                            DBsoilTOList.Add(SoilTO.CreateTO(propel));
                        }

                        _dBUnits = uomsystemenum;

                        RaisePropertyChanged(DBUnitsPropertyName);
                    }

                }
            }
            catch (Exception )
            {
                // Any failure, including a missing file, shows a warning naming the file. The
                // returned list is empty unless the failure came while the transfer objects were
                // being built.
                Xceed.Wpf.Toolkit.MessageBox.Show("<" + fileName + "> " + SoilPropertyRes.NewDBwarning, "DB", MessageBoxButton.OK, MessageBoxImage.Warning);
                /*if no dbfile exists, don't bother */
            }
            finally
            {
	            if (null != fs)
	            {
		            fs.Close();
	            }
            }

            // Runs after both success and failure, so every reload clears the pending-change flag.
            _dbchanged = false;

            RaisePropertyChanged("DBchanged");

            return DBsoilTOList;

        }

        private void UpdateDB(string fileName)
        {
            XmlWriter xmlWriter = null;
            try
            {
                var outputdata = new List<object>();
                // The file records the current global unit system first, matching the layout
                // ReadfromDB expects.
                outputdata.Add(ParatiePlusModel.Model.Environment.CurrentUomSystem);

                // DBUnits is taken from ModelUnits, which was captured at construction, while the
                // file header uses the global value read just above.
                _dBUnits = _modelUnits;

                RaisePropertyChanged(DBUnitsPropertyName);

                // Transfer objects are turned back into model objects for serialization.
                outputdata.AddRange(SoilTO.CreateMOList(DBSoilTOList.ToList()));

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "\t";
                xmlWriter = XmlWriter.Create(fileName, settings);

                var serializer = new DataContractSerializer(typeof(List<object>), new List<Type>
                    { typeof(UomSystemEnum), typeof(Soil)});
                serializer.WriteObject(xmlWriter, outputdata);

                // Recorded as the database key only after a successful write; Init reads this key
                // to pick the file to open.
                ServiceLocator.MainModelService.UpdateSoilDBKey(fileName);
            }
            catch (Exception ex)
            {
                logger.Error("WriteSoilsCatalogueFile Exception. ", ex);
                // Logged and rethrown. UpdateDBUponConfirmation then exits before clearing
                // _dbchanged, so the flag stays set.
                throw;
            }
            finally
            {
	            if (null != xmlWriter)
	            {
		            xmlWriter.Close();
	            }
            }
        }

        /// <summary>
        /// Clones the source items from i1 to i2 inclusive onto the end of destination, with the
        /// range clamped to the source bounds. With 3 items, (0, 3) becomes 0..2 and copies all
        /// three, and (-1, -1) becomes 0..-1 and copies none. An empty source gives an end of -1
        /// and copies nothing.
        /// </summary>
        private void TransferMembers(ObservableCollection<SoilTO> source, ObservableCollection<SoilTO> destination, int i1, int i2, string addition, bool adjustdate)
        {
            if (source.Count < 0)
            {
                return;
            }

            // stay in the array
            int i11 = Math.Max(0, i1);
            int i22 = Math.Min(i2, source.Count - 1);

            // transfer the range of soils
            for (int i = i11; i <= i22; i++)
            {
                // The destination receives a clone of each item, not the source object itself.
                var soilTO = SoilTO.Clone(source[i], true);

                if (adjustdate)
                {
                    soilTO.SourceJob = ServiceLocator.ApplicationService.PathFileProject;
                    // Birthdate is text: today's short date plus the current short time, both in
                    // the current culture's format.
                    soilTO.Birthdate = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                }

                if (addition != null && addition != string.Empty)
                {
                    // The name is derived against the destination's current contents, which
                    // include copies added earlier in this loop. The new Id tells the copy apart
                    // from its source.
                    soilTO.Name = SoilTO.clonename(destination.ToList(), soilTO, addition, false);
                    soilTO.Id = GuidGenerator.GenerateNewGuid();
                }

                destination.Add(soilTO);
            }
        }

        /// <summary>
        /// Writes only when DBchanged is set, a file name exists and the user answers Yes. With no
        /// file name it returns early and leaves the flag set, which CheckIfCanCommitt relies on.
        /// Otherwise the flag is cleared after the prompt whether the user agreed or not, unless
        /// UpdateDB throws.
        /// </summary>
        public void UpdateDBUponConfirmation()
        {
            if (_dbchanged == true)
            {
                string caption = SoilPropertyRes.TransferToDB_Caption;
                if (_dBfile == null)
                {
                    _dBfile = string.Empty;
                }

                if (_dBfile == string.Empty)
                {
                    return;
                }

                if (MessageBox.Show(SoilPropertyRes.DBsave_confirmation + " <" + _dBfile + "> ", caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    UpdateDB(_dBfile);
                }
            }

            _dbchanged = false;
        }
    }
}
