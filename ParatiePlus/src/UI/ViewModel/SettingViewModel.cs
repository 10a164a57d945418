/*
 * A WPF view model for the settings dialog, bound to a SettingView and driven by relay commands.
 * Init loads the unit-system and language lists and builds a SettingTO from
 * ServiceLocator.ApplicationService.Setting. The dialog's bindings and commands then edit that
 * object in place. Unit system and language are also applied to the running application as soon as
 * they are picked. SaveCommand turns the SettingTO back into the settings model, persists it and
 * closes the window. CloseCommand only closes it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using ParatiePlus.Util;
using log4net;
using ParatiePlus.UI.View;
using ParatiePlus.TransferObject;
using ParatiePlus.Event;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlusModel.Model;
using ParatiePlusLocalization;
using System.Windows;
using ParatiePlus.Settings;
using FontDialog = System.Windows.Forms.FontDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using Model = ParatiePlusModel.Model;


namespace ParatiePlus.UI.ViewModel
{
    class SettingViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = log4net.LogManager.GetLogger(typeof(SettingViewModel));        
        
        /// <summary>
        /// Assigned through the write-only View property and used only by CloseWindow, which clears
        /// it again.
        /// </summary>
        private SettingView _view;
        
        public const string SettingTOPropertyName = "SettingTO";
        private SettingTO _settingTO;
               
        private List<UomSystemEnum> _uomSystems;
        /// <summary>
        /// The AutoSave property holds one of these strings; Init falls back to "No" when the
        /// stored value is null or empty.
        /// </summary>
        public List<string> AutoSaveOptions { get; } = new List<string> { "No", "5 min", "10 min", "30 min" };
        private string _autoSave = string.Empty;
        /// <summary>
        /// These field initializers set the backing fields directly and skip the property setters,
        /// so building the view model pushes nothing to the model or the application.
        /// </summary>
        private UomSystemEnum _currentUomSystem = Model.Environment.CurrentUomSystem;
        private const string CurrentUomSystemPropertyName = "CurrentUomSystem";

        private List<KeyValuePair<string,string>> _languages;
        private KeyValuePair<string, string> _currentLanguage = LanguageHandler.GetDefaultLanguage();
        private const string CurrentLanguagePropertyName = "CurrentLanguage";
        
        private SettingRes _localizedResource = new SettingRes();
        private const string LocalizedResourcePropertyName = "LocalizedResource";

        public SettingViewModel()
        {

        }

        /// <summary>
        /// Must run before any binding writes CurrentUomSystem, AutoSave or CurrentLanguage,
        /// because those setters dereference SettingTO, which is null until the CreateTO assignment
        /// below.
        /// </summary>
        public void Init()
        {
            UomSystems = UomSystem.GetAllUom();
            Languages = LanguageHandler.GetAllLanguages();
            SettingTO = SettingTO.CreateTO(ServiceLocator.ApplicationService.Setting);
            // This goes through the AutoSave setter. A stored null or empty value is written back
            // into SettingTO as "No", so a later save stores "No" explicitly.
            AutoSave = string.IsNullOrEmpty(SettingTO.AutoSave) ? "No" : SettingTO.AutoSave;
            // A null, empty or whitespace-only folder counts as unset and is replaced by a
            // "Projects" subfolder of the application's UserData path.
            if( SettingTO.ProjectsFolder == null || SettingTO.ProjectsFolder.Trim() == "")
            {
                SettingTO.ProjectsFolder = ServiceLocator.ApplicationService.UserData + "\\Projects";
            }
        }

        /// <summary>
        /// Write-only: the view model never reads the view except to close it.
        /// </summary>
        public SettingView View
        {
            set { _view = value; }
        }

        public SettingTO SettingTO
        {
            get { return _settingTO; }
            set { Set(SettingTOPropertyName, ref _settingTO, value); }
        }

        public List<UomSystemEnum> UomSystems
        {
            get => _uomSystems;
            set => Set(nameof(UomSystems), ref _uomSystems, value);
        }

        public UomSystemEnum CurrentUomSystem
        {
            get => _currentUomSystem;
            set 
            {
                Set(CurrentUomSystemPropertyName, ref _currentUomSystem, value);
                // The unit system is pushed to the model on every assignment, so the change is
                // already in effect even if the dialog is then closed with CloseCommand instead of
                // saved. The copy takes it too, so Save keeps it as the default for new projects.
                SettingTO.DefaultUom = value;
                ServiceLocator.MainModelService.SetUom(value);
            } 
        }

        public string AutoSave
        {
            get => _autoSave;
            set 
            {
                Set(nameof(AutoSave), ref _autoSave, value);
                // The comparison keeps SettingTO untouched when the binding reassigns the value it
                // already holds.
                if (SettingTO.AutoSave != value) SettingTO.AutoSave = value; 
            }
        }

        public List<KeyValuePair<string, string>> Languages
        {
            get => _languages;
            set =>  Set(nameof(Languages), ref _languages, value);
        }
        
        public KeyValuePair<string,string> CurrentLanguage
        {
            get => _currentLanguage;
            set 
            { 
                Set(CurrentLanguagePropertyName, ref _currentLanguage, value);
                // The language is applied right away rather than on save; the resulting
                // language-change event rebuilds LocalizedResource so the dialog's own texts
                // switch too. The copy takes it too, since Save replaces the settings with it.
                SettingTO.DefaultLanguage = value;
                ServiceLocator.ApplicationService.SetLanguage(value);
            }
        }

        public SettingRes LocalizedResource
        {
            get => _localizedResource;
            set => Set(LocalizedResourcePropertyName, ref _localizedResource, value);
        }

        //------------ EVENTS -------------------------------------------------------
        #region EVENTS

        private void EventsRegistration()
        {
            WeakReferenceMessenger.Default.Register<Event<UserRequestTO>>(this, new MessageHandler<object, Event<UserRequestTO>>(UserRequestTOEventHandler));
        }

        public void EventsUnregistration()
        {
            WeakReferenceMessenger.Default.Unregister<Event<UserRequestTO>>(this);
        }

        /* Event RX Handler */
        private void UserRequestTOEventHandler(object recipient, Event<UserRequestTO> e)
        {
            // Only MODIFY events are handled, and of those only LANGUAGE_CHANGE has an effect;
            // every other type is just logged.
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - UserRequestTO - MODIFY");
                if (e.Target.UserRequestType == UserRequestTypeEnum.LANGUAGE_CHANGE)
                {
                    // A fresh instance is assigned rather than the old one being mutated, so the
                    // reference changes and every binding on LocalizedResource re-reads its
                    // strings in the new language.
                    LocalizedResource = new SettingRes();
                }
            }
            else
            {
                logger.Debug("EVENT RCV - UserRequestTO - Unknown case");
            }
        }
        #endregion

        //------------ BEHAVIOURS ---------------------------------------------------
        #region COMMANDS
        private RelayCommand _saveCommandCommand;
        public RelayCommand SaveCommand
        {
            get
            {
                // Each command is created on first access and cached, so every binding shares the
                // same instance.
                return _saveCommandCommand
                    ?? (_saveCommandCommand = new RelayCommand(ExecuteSaveCommand));
            }
        }

        private void ExecuteSaveCommand()
        {
            // The edited SettingTO is converted back with CreateMO and replaces the application's
            // settings. Only then are the version number set and the settings saved, so the saved
            // data includes every edit made in the dialog.
            ServiceLocator.ApplicationService.Setting = SettingTO.CreateMO(SettingTO);
            ServiceLocator.ApplicationService.SetVersionNumber();                      
            ServiceLocator.ApplicationService.SaveSettings();
            CloseWindow();
        }

        private RelayCommand _closeCommandCommand;
        public RelayCommand CloseCommand
        {
            get
            {
                return _closeCommandCommand
                    ?? (_closeCommandCommand = new RelayCommand(ExecuteCloseCommand));
            }
        }

        private void ExecuteCloseCommand()
        {
            CloseWindow();
        }

        private RelayCommand _openImageCommand;
        public RelayCommand OpenImageCommand
        {
            get
            {
                return _openImageCommand
                    ?? (_openImageCommand = new RelayCommand(ExecuteOpenImageCommand));
            }
        }

        private void ExecuteOpenImageCommand()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = ".jpg"; 
            // The filter text comes from the localized resources. DefaultExt is added when the
            // user types a file name without an extension.
            dlg.Filter = SettingRes.ImageOpen_Filter;
            if (dlg.ShowDialog() == true)
            {
                try
                {
                    BitmapImage img = new BitmapImage();
                    img.BeginInit();
                    // Only the width is set, so the image is decoded at 256 pixels wide and its
                    // height scales to keep the aspect ratio. A 1024×512 file becomes 256×128.
                    img.DecodePixelWidth = 256;
                    // OnLoad reads the whole file during EndInit, so the image does not depend on
                    // the file after this block.
                    img.CacheOption = BitmapCacheOption.OnLoad;
                    img.UriSource = new Uri(dlg.FileName);
                    img.EndInit();
                    _settingTO.SocietySetting.SocietyImage = img;
                    // SocietyImage is changed deep inside SettingTO and the SettingTO reference
                    // stays the same, so the change notice is raised by hand for bindings that
                    // read through SettingTO.
                    RaisePropertyChanged(SettingTOPropertyName);
                }
                catch (Exception e)
                {
                    // An unreadable or non-image file ends up here. It is only logged, and the
                    // previous SocietyImage is kept.
                    logger.Error(e);
                }
            }
        }

        private RelayCommand chooseFont1Command;
        public RelayCommand ChooseFont1Command
        {
            get
            {
                return chooseFont1Command
                    ?? (chooseFont1Command = new RelayCommand(ExecuteChooseFont1Command));
            }
        }

        private void ExecuteChooseFont1Command()
        {
            FontDialog fDialog = new FontDialog();
            fDialog.ShowEffects = false;
            fDialog.ScriptsOnly = true;
            ParatiePlus.Settings.FontSettings f = SettingTO.ViewSetting.DesignSectionTitleFont;
            System.Drawing.FontStyle fs = System.Drawing.FontStyle.Regular;
            if (f.Bold) fs |= System.Drawing.FontStyle.Bold;
            if (f.Italic) fs |= System.Drawing.FontStyle.Italic;
            // The dialog opens on the font currently stored for design section titles, with the
            // stored bold and italic flags turned into a System.Drawing style.
            fDialog.Font = new System.Drawing.Font(f.FontFamily, f.FontSize, fs);

            if (fDialog.ShowDialog() == DialogResult.OK)
            {
                // Nothing changes when the dialog is cancelled; on OK all four font fields are
                // overwritten from the chosen font.
                SettingTO.ViewSetting.DesignSectionTitleFont.FontFamily = fDialog.Font.FontFamily.Name;
                // Math.Round uses round-half-to-even by default, so 10.5 pt is stored as 10, 11.5
                // pt as 12 and 11.25 pt as 11.
                SettingTO.ViewSetting.DesignSectionTitleFont.FontSize = (float)Math.Round((double)fDialog.Font.Size);
                // Bold is bit 1 and Italic is bit 2 of System.Drawing.FontStyle, so these masks
                // give the same result as the HasFlag checks in the other font commands.
                SettingTO.ViewSetting.DesignSectionTitleFont.Bold = ((int)fDialog.Font.Style & 1) == 1;
                SettingTO.ViewSetting.DesignSectionTitleFont.Italic = ((int)fDialog.Font.Style & 2) == 2;                
                // The font object is changed in place, so the change notice for SettingTO is
                // raised by hand to refresh bindings.
                RaisePropertyChanged(SettingTOPropertyName);
            }
        }

        private RelayCommand chooseFont2Command;
        public RelayCommand ChooseFont2Command
        {
            get
            {
                return chooseFont2Command
                    ?? (chooseFont2Command = new RelayCommand(ExecuteChooseFont2Command));
            }
        }

        private void ExecuteChooseFont2Command()
        {
            FontDialog fDialog = new FontDialog();
            fDialog.ShowEffects = false;
            fDialog.ScriptsOnly = true;
            // Same steps as the section-title font command, applied to the normal font.
            ParatiePlus.Settings.FontSettings f = SettingTO.ViewSetting.NormalFont;
            System.Drawing.FontStyle fs = System.Drawing.FontStyle.Regular;
            if (f.Bold) fs |= System.Drawing.FontStyle.Bold;
            if (f.Italic) fs |= System.Drawing.FontStyle.Italic;
            fDialog.Font = new System.Drawing.Font(f.FontFamily, f.FontSize, fs);

            if (fDialog.ShowDialog() == DialogResult.OK)
            {
                SettingTO.ViewSetting.NormalFont.FontFamily = fDialog.Font.FontFamily.Name;
                SettingTO.ViewSetting.NormalFont.FontSize = (float)Math.Round((double)fDialog.Font.Size);
                SettingTO.ViewSetting.NormalFont.Bold = fDialog.Font.Style.HasFlag(System.Drawing.FontStyle.Bold);
                SettingTO.ViewSetting.NormalFont.Italic = fDialog.Font.Style.HasFlag(System.Drawing.FontStyle.Italic);
                RaisePropertyChanged(SettingTOPropertyName);
            }
        }

        private RelayCommand chooseFont3Command;
        public RelayCommand ChooseFont3Command
        {
            get
            {
                return chooseFont3Command
                    ?? (chooseFont3Command = new RelayCommand(ExecuteChooseFont3Command));
            }
        }

        private void ExecuteChooseFont3Command()
        {
            FontDialog fDialog = new FontDialog();
            fDialog.ShowEffects = false;
            fDialog.ScriptsOnly = true;
            // Same steps as the section-title font command, applied to the small font.
            ParatiePlus.Settings.FontSettings f = SettingTO.ViewSetting.SmallFont;
            System.Drawing.FontStyle fs = System.Drawing.FontStyle.Regular;
            if (f.Bold) fs |= System.Drawing.FontStyle.Bold;
            if (f.Italic) fs |= System.Drawing.FontStyle.Italic;
            fDialog.Font = new System.Drawing.Font(f.FontFamily, f.FontSize, fs);

            if (fDialog.ShowDialog() == DialogResult.OK)
            {
                SettingTO.ViewSetting.SmallFont.FontFamily = fDialog.Font.FontFamily.Name;
                SettingTO.ViewSetting.SmallFont.FontSize = (float)Math.Round((double)fDialog.Font.Size);
                SettingTO.ViewSetting.SmallFont.Bold = fDialog.Font.Style.HasFlag(System.Drawing.FontStyle.Bold);
                SettingTO.ViewSetting.SmallFont.Italic = fDialog.Font.Style.HasFlag(System.Drawing.FontStyle.Italic);
                RaisePropertyChanged(SettingTOPropertyName);
            }
        }

        private RelayCommand chooseFont4Command;
        public RelayCommand ChooseFont4Command
        {
            get
            {
                return chooseFont4Command
                    ?? (chooseFont4Command = new RelayCommand(ExecuteChooseFont4Command));
            }
        }

        private void ExecuteChooseFont4Command()
        {
            FontDialog fDialog = new FontDialog();
            fDialog.ShowEffects = false;
            fDialog.ScriptsOnly = true;            
            // Same steps as the section-title font command, applied to the result grid font.
            ParatiePlus.Settings.FontSettings f = SettingTO.ViewSetting.ResultGridFont;
            System.Drawing.FontStyle fs = System.Drawing.FontStyle.Regular;
            if (f.Bold) fs |= System.Drawing.FontStyle.Bold;
            if (f.Italic) fs |= System.Drawing.FontStyle.Italic;
            fDialog.Font = new System.Drawing.Font(f.FontFamily, f.FontSize, fs);

            if (fDialog.ShowDialog() == DialogResult.OK)
            {
                SettingTO.ViewSetting.ResultGridFont.FontFamily = fDialog.Font.FontFamily.Name;
                SettingTO.ViewSetting.ResultGridFont.FontSize = (float)Math.Round((double)fDialog.Font.Size);
                SettingTO.ViewSetting.ResultGridFont.Bold = fDialog.Font.Style.HasFlag(System.Drawing.FontStyle.Bold);
                SettingTO.ViewSetting.ResultGridFont.Italic = fDialog.Font.Style.HasFlag(System.Drawing.FontStyle.Italic);
                RaisePropertyChanged(SettingTOPropertyName);
            }
        }

        private RelayCommand _textEditorBrowseFileCommand;
        public RelayCommand TextEditorBrowseFileCommand
        {
            get
            {
                return _textEditorBrowseFileCommand
                    ?? (_textEditorBrowseFileCommand = new RelayCommand(ExecuteTextEditorBrowseFileCommand));
            }
        }

        private void ExecuteTextEditorBrowseFileCommand()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            // No filter is set, so any file can be picked. The full path is stored as the external
            // text editor; cancelling leaves the current value.
            dlg.DefaultExt = ".exe";
            if (dlg.ShowDialog() == true)
            {
                try
                {
                    _settingTO.ExternalTextEditor = dlg.FileName;
                    RaisePropertyChanged(SettingTOPropertyName);
                }
                catch (Exception e)
                {
                    logger.Error(e);
                }
            }
        }

        private RelayCommand _projectFolderBrowseFileCommand;
        public RelayCommand ProjectFolderBrowseFileCommand
        {
            get
            {
                return _projectFolderBrowseFileCommand
                    ?? (_projectFolderBrowseFileCommand = new RelayCommand(ExecuteProjectFolderBrowseFileCommand));
            }
        }

        private void ExecuteProjectFolderBrowseFileCommand()
        {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            // Browsing starts at the computer root, and the user may create a new folder from the
            // dialog.
            dlg.RootFolder = System.Environment.SpecialFolder.MyComputer;

            dlg.ShowNewFolderButton = true;
            dlg.Description = SettingRes.SelectProjectFolder;

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // Only an OK result reaches this point; the chosen path replaces
                    // ProjectsFolder, and cancelling keeps the folder Init filled in.
                    _settingTO.ProjectsFolder = dlg.SelectedPath;
                    RaisePropertyChanged(SettingTOPropertyName);
                }
                catch (Exception e)
                {
                    logger.Error(e);
                }
            }
        }

        private void CloseWindow()
        {
            // View must have been assigned before Save or Close runs. After the view is closed and
            // destroyed the reference is cleared, so the view model holds no window any longer.
            _view.Close();
            _view.Destroy();
            _view = null;
        }

        #endregion

    }
}
