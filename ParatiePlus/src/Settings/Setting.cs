/*
 * Holds the user's preferences and moves them to and from an XML file in the user config folder.
 * SettingsManager.LoadSettings reads a Setting with DataContractSerializer and then attaches a
 * company image found in the same folder. SaveSettings writes the XML and then a company.png.
 * CreateDefaultSetting builds a new Setting in code without reading the file. Setting,
 * ViewSetting, SocietySetting and FontSettings form the tree that is serialized, and members
 * marked IgnoreDataMember stay out of the XML. Two Setting setters push their value into
 * ServiceLocator.ApplicationService, so that service must exist whenever those properties are
 * assigned, including while the serializer fills a loaded object.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Windows.Media.Imaging;
using System.Xml;

namespace ParatiePlus.Settings
{    
    /// <summary>
    /// Plain holder of one font's family, size and style flags; ViewSetting's constructor creates
    /// five of these with default values.
    /// </summary>
    public class FontSettings
    {
        public String FontFamily { get; set; }
        public float FontSize { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }

        public FontSettings()
        {
        }
    }    
    
    /// <summary>
    /// Root of the settings XML; SettingsManager is the only shown code that reads, writes or
    /// builds it.
    /// </summary>
    public class Setting
    {

        private bool _alwaysFitToView;
        [IgnoreDataMember]
        private bool _enableVersionChange = false;
        [IgnoreDataMember]
        private string _majorVersionNumber;
        [IgnoreDataMember]
        private string _minorVersionNumber;
        [IgnoreDataMember]
        private string _buildVersionNumber;
        private bool _pinGraphsScale;

        public Setting()
        {

        }

        public ViewSetting ViewSetting
        { get; set; }

        public UomSystemEnum DefaultUom
        { get; set; }

        public KeyValuePair<string,string> DefaultLanguage
        { get; set; }

        public SocietySetting SocietySetting
        { get; set; }

        public String ProjectsFolder { get; set; }

        public String AutoSave { get; set; }

        public String DesignAssumptionCollectionFolder { get; set; }

        public String ExternalTextEditor { get; set; }

        /// <summary>
        /// The setter forwards the value to ApplicationService before storing it, so assigning the
        /// setting also changes the application's current fit-to-view state.
        /// </summary>
        public Boolean AlwaysFitToView
        {
            get
            {
                return _alwaysFitToView;
            }
            set
            {
                ServiceLocator.ApplicationService.AlwaysFitToView = value;
                _alwaysFitToView = value;
            }
        }

        [IgnoreDataMember]
        public Boolean EnableVersionChange
        {
            get { return _enableVersionChange; }
            set { _enableVersionChange = value; }
        }

        /// <summary>
        /// The version properties are kept out of the XML; each getter fills its field from
        /// ApplicationService the first time it finds it null or empty, and then keeps returning
        /// that cached value.
        /// </summary>
        [IgnoreDataMember]
        public string MajorVersionNumber
        {
            get
            {
                if (_majorVersionNumber == null || _majorVersionNumber == String.Empty)
                    _majorVersionNumber = ServiceLocator.ApplicationService.MajorReleaseNumber();

                return _majorVersionNumber;
            }
            // Unlike the minor and build setters, an empty value is stored as is, so the next get
            // queries ApplicationService again.
            set { _majorVersionNumber = value; }
        }

        [IgnoreDataMember]
        public string MinorVersionNumber
        {
            get
            {
                if (_minorVersionNumber == null || _minorVersionNumber == String.Empty)
                    _minorVersionNumber = ServiceLocator.ApplicationService.MinorReleaseNumber();

                return _minorVersionNumber;
            }
            set 
            { 
                // An empty value is stored as "0": after setting "", the getter returns "0"
                // without asking ApplicationService.
                if (value.Length == 0)
                {
                    _minorVersionNumber = "0";
                    return;
                }
                _minorVersionNumber = value; 
            }
        }

        [IgnoreDataMember]
        public string BuildVersionNumber
        {
            get
            {
                if (_buildVersionNumber == null || _buildVersionNumber == String.Empty)
                    _buildVersionNumber = ServiceLocator.ApplicationService.BuildReleaseNumber();

                return _buildVersionNumber;
            }
            set 
            { 
                // Same rule as MinorVersionNumber: "" becomes "0", so the getter does not fall
                // back to ApplicationService.
                if(value.Length==0)
                {
                    _buildVersionNumber = "0";
                    return;
                }
                _buildVersionNumber = value; 
            }
        }

        /// <summary>
        /// Like AlwaysFitToView, assigning this also pushes the value to ApplicationService.
        /// </summary>
        public Boolean PinGraphsScale
        {
            get
            {
                return _pinGraphsScale;
            }
            set
            {
                ServiceLocator.ApplicationService.PinGraphsScale = value;
                _pinGraphsScale = value;
            }
        }
    }
    
    public class SettingsManager
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SettingsManager));

        /// <summary>
        /// Reads the settings file and returns the Setting it holds. Any error while opening or
        /// reading is logged and rethrown, so the caller must handle a missing or unreadable file.
        /// Afterwards, a company image from the config folder is attached when one exists.
        /// </summary>
        public static Setting LoadSettings()
        {
            string filePath = GetSettingsFilePath();

            Setting setting = null;
            FileStream fs = null;
            try
            {
                // Load DataContractSerializer object
                fs = new FileStream(filePath, FileMode.Open);
                // Create a XmlTextReader, using the FileStream.                
                using (XmlDictionaryReader xr = XmlDictionaryReader.CreateTextReader(fs, new XmlDictionaryReaderQuotas()))
                {
                    // Object the XmlTextReader has been created, don't
                    // forget to null the FileStream reference!
                    fs = null;
                    // Passing true to ReadObject makes the serializer check that the root element
                    // matches the Setting contract before it reads.
                    DataContractSerializer bfs = new DataContractSerializer(typeof(Setting));
                    setting = (Setting)bfs.ReadObject(xr, true);
                }
            }
            catch (Exception ex)
            {
                logger.Error("cannot load settings", ex);
                throw;
            }
            finally
            {
                // fs is still set only when the reader was never created, so the stream is closed
                // here only if the reader did not take it over.
                if (fs != null)
                {
                    fs.Close();
                }
                fs = null;
            }


            //load the bmp of the company
            BitmapImage CompanyBitmap = new BitmapImage();
            // Decode options must be set between BeginInit and EndInit.
            CompanyBitmap.BeginInit();
            // Only the width is set, so the image decodes 256 pixels wide and its height is scaled
            // to keep the aspect ratio.
            CompanyBitmap.DecodePixelWidth = 256;
            // OnLoad reads the whole image at EndInit and does not keep the file open, so
            // SaveSettings can later overwrite company.png.
            CompanyBitmap.CacheOption = BitmapCacheOption.OnLoad;

            DirectoryInfo d = new DirectoryInfo(ServiceLocator.ApplicationService.UserConfigFolder);

            // The first match depends on the order GetFiles returns. IndexOf is case-sensitive, so
            // a file named "Company.png" is not picked up.
            FileInfo[] Files = d.GetFiles();
            foreach (FileInfo file in Files)
            {
                // Takes the first file whose name contains "company"; if none is found no image
                // is attached to the settings.
                if (file.Name.IndexOf("company") != -1)
                {
                    CompanyBitmap.UriSource = new Uri(file.FullName);
                    break;
                }
            }

            // EndInit is called only when a file was found. If none was found, SocietyImage is not
            // changed.
            if (CompanyBitmap.UriSource != null)
            {
                CompanyBitmap.EndInit();

                setting.SocietySetting.SocietyImage = CompanyBitmap;
            }
            return setting;
        }

        /// <summary>
        /// Writes the Setting as tab-indented XML to the settings file, replacing any existing
        /// file. It then encodes SocietySetting.SocietyImage as company.png in the config folder.
        /// Errors while writing the XML are logged and rethrown, and then the image is not written.
        /// </summary>
        public static void SaveSettings(Setting setting)
        {
            string filePath = GetSettingsFilePath();

            XmlWriter w = null;
            try
            {
                // Create XML Writer
                XmlWriterSettings s = new XmlWriterSettings();
                s.Indent = true;
                s.IndentChars = "\t";
                DataContractSerializer serializer = new DataContractSerializer(typeof(Setting));
                w = XmlWriter.Create(filePath, s);
                serializer.WriteObject(w, setting);
            }
            catch (Exception ex)
            {
                logger.Error("cannot load settings", ex);
                throw;
            }
            finally
            {
                // Closing flushes the XML and releases the file before the image is written.
                if (w != null)
                {
                    w.Close();
                    w = null;
                }

            }

            //save the bmp of the company
            PngBitmapEncoder PngBitmapEncoder = new PngBitmapEncoder();
            PngBitmapEncoder.Frames.Add(BitmapFrame.Create(setting.SocietySetting.SocietyImage));

            // Save the new bitmap
            using (FileStream filestream = new FileStream(Path.Combine(ServiceLocator.ApplicationService.UserConfigFolder, "company.png"), FileMode.Create))
            {
                PngBitmapEncoder.Save(filestream);
                filestream.Flush();
            }
        }

        /// <summary>
        /// Builds a Setting in code with default view values, language, projects folder and text
        /// editor. SocietySetting is not created here, and DefaultUom keeps its enum default.
        /// </summary>
        public static Setting CreateDefaultSetting()
        {
            Setting setting = new Setting();

            setting.ViewSetting = new ViewSetting();
            // The grid (5) and snap (0.5) lengths are given in M_KN_S_K units; the call below
            // converts them.
            setting.ViewSetting.GridDeltaXP = new PhysicalLength(5);
            setting.ViewSetting.GridDeltaZP = new PhysicalLength(5);
            setting.ViewSetting.MouseOverThickness = 10;
            setting.ViewSetting.SnapDeltaXP = new PhysicalLength(0.5);
            setting.ViewSetting.SnapDeltaZP = new PhysicalLength(0.5);
            setting.ViewSetting.SignificantDigits = 5;
            // Converts the ViewSetting quantities from M_KN_S_K to the current unit system, so the
            // stored numbers are in the units the project uses.
            UomChangeManager.ChangeProjectUom(setting.ViewSetting, UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            setting.DefaultLanguage = LanguageHandler.GetDefaultLanguage();
            setting.ProjectsFolder = ServiceLocator.ApplicationService.UserData + "\\Projects";
            setting.ExternalTextEditor = "Notepad.exe";

            return setting;
        }

        /// <summary>
        /// The config folder and the settings file name both come from ApplicationService and are
        /// joined with Path.Combine.
        /// </summary>
        private static String GetSettingsFilePath()
        {
            string folder = ServiceLocator.ApplicationService.UserConfigFolder;
            string settingsFile = ServiceLocator.ApplicationService.SettingsFile;
            string filePath = Path.Combine(folder, settingsFile);
            return filePath;
        }
    }
    
    /// <summary>
    /// Only the two names go into the XML; the image is saved and loaded separately as a company
    /// file by SettingsManager.
    /// </summary>
    public class SocietySetting
    {
        public SocietySetting()
        {
        }

        public String SocietyName { get; set; }
        public String EngineerName { get; set; }
        [IgnoreDataMember]
        public BitmapImage SocietyImage { get; set; }
    }
    
    public class ViewSetting
    {
        /// <summary>
        /// Sets the default font for each of the five font slots. Without these, a Setting built in
        /// code would have null fonts.
        /// </summary>
        public ViewSetting()
        {
            this.SmallFont = new FontSettings();
            this.SmallFont.FontFamily = "Arial";
            this.SmallFont.FontSize = 9;
            this.SmallFont.Bold = false;
            this.SmallFont.Italic = false;
            
            this.NormalFont = new FontSettings();
            this.NormalFont.FontFamily = "Segoe UI";
            this.NormalFont.FontSize = 12;
            this.NormalFont.Bold = false;
            this.NormalFont.Italic = false;

            this.DesignSectionTitleFont = new FontSettings();
            this.DesignSectionTitleFont.FontFamily = "Segoe UI";
            this.DesignSectionTitleFont.FontSize = 10;
            this.DesignSectionTitleFont.Bold = false;
            this.DesignSectionTitleFont.Italic = false;

            this.ResultGridFont = new FontSettings();
            this.ResultGridFont.FontFamily = "Arial";
            this.ResultGridFont.FontSize = 10;
            this.ResultGridFont.Bold = false;
            this.ResultGridFont.Italic = false;
                        
            this.DesignSectionWarningFont = new FontSettings();
            this.DesignSectionWarningFont.FontFamily = "Segoe UI";
            this.DesignSectionWarningFont.FontSize = 12;
            this.DesignSectionWarningFont.Bold = false;
            this.DesignSectionWarningFont.Italic = false;
        }

        public PhysicalLength GridDeltaXP { get; set; }

        public PhysicalLength GridDeltaZP { get; set; }

        public PhysicalLength SnapDeltaXP { get; set; }

        public PhysicalLength SnapDeltaZP { get; set; }

        public double MouseOverThickness { get; set; }

        public int SignificantDigits { get; set; }

        public FontSettings SmallFont { get; set; }

        public FontSettings NormalFont { get; set; }

        public FontSettings ResultGridFont { get; set; }

        public FontSettings DesignSectionTitleFont { get; set; }

        public FontSettings DesignSectionWarningFont { get; set; }
    }
}
