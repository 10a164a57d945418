/*
 * Drives the startup screen, which offers recent projects and a news feed. The constructor fills
 * the recent-project list from registry history entries by unpacking each project archive to read
 * its thumbnail and metadata. Assigning View checks web access, points the feed providers at their
 * URLs and hooks Loaded. On Loaded, the first existing project file named on the command line is
 * opened. Opening a project from the command line or from a list resets the application service,
 * loads the file and sends a CLOSE_STARTUP_VIEW request through the weak-reference messenger.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml;
using CommunityToolkit.Mvvm.Messaging;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using Microsoft.Win32;
using ICSharpCode.SharpZipLib.Zip;
using System.Runtime.Serialization;
using System.Net;
using log4net;
using ParatiePlusLocalization;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    ///     This class contains properties that a View can data bind to.
    /// </summary>
    internal class StartUpViewModel : MvvmlightCompatViewModel
    {
        #region Private Fields

        private static readonly ILog logger = LogManager.GetLogger(typeof(StartUpViewModel));
        /// <summary>
        /// Set only through the View setter; IsConnectToWeb and _view_Loaded read it.
        /// </summary>
        private StartUpView _view;

        #endregion

        #region Public Fields

        public const string DefaultProjectListPropertyName = "DefaultProjectList";

        public const string DefaultProjectSelectedPropertyName = "DefaultProjectSelected";

        public const string LastProjectListPropertyName = "LastProjectList";

        public const string LastProjectSelectedPropertyName = "LastProjectSelected";

        private ObservableCollection<StartUpProjectRow> _defaultProjectList = new ObservableCollection<StartUpProjectRow>();

        private StartUpProjectRow _defaultProjectSelected = new StartUpProjectRow();

        private ObservableCollection<StartUpProjectRow> _lastProjectList = new ObservableCollection<StartUpProjectRow>();

        private StartUpProjectRow _lastProjectSelected = new StartUpProjectRow();

        #endregion

        #region Constructors

        public StartUpViewModel()
        {
            Init();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The view must be assigned before it is loaded, because the Loaded handler is subscribed
        /// here and does the command-line opening.
        /// </summary>
        public StartUpView View
        {
            set
            {
                _view = value;

                if (_view != null)
                {
                    // The connectivity probe runs first, so neither feed provider is touched when
                    // the probe fails or the view reports itself as disabled.
                    if (!IsConnectToWeb())
                    {
                        _view.NotConnectedLabel.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // Each language feed is loaded only when its button is enabled; a failure
                        // in one shows the not-connected label but does not stop the other.
                        if (_view.ENG.IsEnabled)
                        {
                            var provider = (System.Windows.Data.XmlDataProvider)_view.Resources["dntENG"];

                            try
                            {
                                logger.Debug("Try ENG News connection");
                                provider.Source = new Uri(FeedUrlSource.UrlENG);
                                provider.Refresh();
                                logger.Debug("Done ENG News connection");
                            }
                            catch
                            {
                                _view.NotConnectedLabel.Visibility = Visibility.Visible;
                            }
                        }

                        if (_view.ITA.IsEnabled)
                        {
                            var provider = (System.Windows.Data.XmlDataProvider)_view.Resources["dnt"];

                            try
                            {
                                logger.Debug("Try ITA News connection");
                                provider.Source = new Uri(FeedUrlSource.Url);
                                provider.Refresh();
                                logger.Debug("Done ITA News connection");
                            }
                            catch
                            {
                                _view.NotConnectedLabel.Visibility = Visibility.Visible;
                            }
                        }
                    }
                }

                _view.Loaded += _view_Loaded;
            }
        }

        public ObservableCollection<StartUpProjectRow> DefaultProjectList
        {
            get { return _defaultProjectList; }
            set { Set(DefaultProjectListPropertyName, ref _defaultProjectList, value); }
        }

        public StartUpProjectRow DefaultProjectSelected
        {
            get { return _defaultProjectSelected; }
            set { Set(DefaultProjectSelectedPropertyName, ref _defaultProjectSelected, value); }
        }

        public ObservableCollection<StartUpProjectRow> LastProjectList
        {
            get { return _lastProjectList; }
            set { Set(LastProjectListPropertyName, ref _lastProjectList, value); }
        }

        public StartUpProjectRow LastProjectSelected
        {
            get { return _lastProjectSelected; }
            set { Set(LastProjectSelectedPropertyName, ref _lastProjectSelected, value); }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// UpdateLayout forces the view to finish layout before a project load can replace it.
        /// </summary>
        private void _view_Loaded(object sender, RoutedEventArgs args)
        {
            _view.UpdateLayout();

            // The first element is normally the executable path, so its extension usually fails to
            // match and it is passed over.
            string[] args1 = Environment.GetCommandLineArgs();

            if (args1.Length > 0)
            {
                // The extension is lowercased before comparison, so "PROJ" and "proj" match alike,
                // assuming ProjectExtension is stored in lowercase with its leading dot.
                foreach (string arg  in   args1)
                    if (Path.GetExtension(arg).ToLower().Equals(ServiceLocator.ApplicationService.ProjectExtension))
                    {
                        if (File.Exists(arg))
                        {
                            // Without a license, the first matching file brings up an error box
                            // and the whole loop ends, so no later argument is tried.
                            if (ServiceLocator.UsbKeyLicenseService.IsLicensed() == false)
                            {
                                string message = LicenseRes.OperationNotAllowedWithoutLicense;
                                string title = LicenseRes.Application;
                                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
                                return;
                            }
                            OpenUserProject(arg);
                        }
                    }
            }
        }

        /// <summary>
        /// The default list always comes back empty; only the history list gets entries.
        /// </summary>
        private void Init()
        {
            DefaultProjectList = PopulateDefaultProjectList();
            LastProjectList = PopulateLastProjectList();
        }

        /// <summary>
        /// Unlike the list handlers, this sends the close request without checking that LoadProject
        /// produced a project.
        /// </summary>
        private void OpenUserProject(string path)
        {
            logger.Debug("UserProject: " + path);
            // The reset comes before the new path is stored, so the load starts from a fresh
            // application state.
            ServiceLocator.ApplicationService.ResetInitialization();
            ServiceLocator.ApplicationService.PathFileProject = path;
            ServiceLocator.MainModelService.LoadProject(path);
            var request = new UserRequestTO(UserRequestTypeEnum.CLOSE_STARTUP_VIEW);
            logger.Debug("EVENT SND - UserRequestTO (CLOSE_STARTUP_VIEW) - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, request));
        }

        /// <summary>
        /// Sends a HEAD request to the ITA feed URL with a 30-second timeout. Only a 200 status
        /// counts as connected. Any other success status returns false, and exceptions such as
        /// timeouts or error statuses are logged and also return false.
        /// </summary>
        private bool IsConnectToWeb()
        {
            if (_view.disabled)
            {
                return false;
            }

            try
            {
                logger.Debug("Try to Create WebRequest");
                var request = (HttpWebRequest)WebRequest.Create(FeedUrlSource.Url);
                request.Method = "HEAD";
                request.Timeout = 30000;
                logger.Debug("Get HttpWebResponse");

                return ((HttpWebResponse)request.GetResponse()).StatusCode == HttpStatusCode.OK;
            }
            catch
            {
                logger.Debug("IsConnectToWeb exception");
                return false;
            }
        }

        /// <summary>
        /// Loads the clicked default project. The startup view is closed only if GetProject returns
        /// a project afterwards, so a failed load leaves the user on the startup screen.
        /// </summary>
        public void DefaultProjectList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DefaultProjectSelected != null)
            {
                logger.Debug("DefaultProjectSelected.ProjectName: " + DefaultProjectSelected.ProjectName);
                ServiceLocator.ApplicationService.ResetInitialization();
                ServiceLocator.ApplicationService.PathFileProject = DefaultProjectSelected.PathProject;
                ServiceLocator.MainModelService.LoadProject(DefaultProjectSelected.PathProject);
                if (ServiceLocator.MainModelService.GetProject()  is not null)
                {
                    var request = new UserRequestTO(UserRequestTypeEnum.CLOSE_STARTUP_VIEW);
                    logger.Debug("EVENT SND - UserRequestTO (CLOSE_STARTUP_VIEW) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, request));
                }
            }
        }

        /// <summary>
        /// Same sequence as the default list, using the history entry's path.
        /// </summary>
        public void LastProjectList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (LastProjectSelected != null)
            {
                logger.Debug("LastProjectSelected.ProjectName: " + LastProjectSelected.ProjectName);
                ServiceLocator.ApplicationService.ResetInitialization();
                ServiceLocator.ApplicationService.PathFileProject = LastProjectSelected.PathProject;
                ServiceLocator.MainModelService.LoadProject(LastProjectSelected.PathProject);
                if (ServiceLocator.MainModelService.GetProject()  is not null)
                {
                    var request = new UserRequestTO(UserRequestTypeEnum.CLOSE_STARTUP_VIEW);
                    logger.Debug("EVENT SND - UserRequestTO (CLOSE_STARTUP_VIEW) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, request));
                }
            }
        }

        /// <summary>
        /// Reads a ProjectData object from the XML file at the given path with
        /// DataContractSerializer.
        /// </summary>
        public ProjectData DeserializeData(string data)
        {
            FileStream fs = null;

            try
            {
                fs = new FileStream(data, FileMode.Open);
                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fs, new XmlDictionaryReaderQuotas()))
                {
                    // Clearing fs passes ownership of the stream to the using reader, so the
                    // finally block closes the stream only when reader creation threw.
                    fs = null;
                    DataContractSerializer ser = new DataContractSerializer(typeof(ProjectData));
                    // The true argument makes the serializer verify that the root element name
                    // matches ProjectData before reading.
                    return (ProjectData)ser.ReadObject(reader, true);
                }
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        public ObservableCollection<StartUpProjectRow> PopulateDefaultProjectList()
        {
            var getDefaultProjectList = new ObservableCollection<StartUpProjectRow>();
            return getDefaultProjectList;
        }

        /// <summary>
        /// Reads up to NumHistoryFiles registry values, named by FilePath(i), and builds one row
        /// per existing project file. The first empty value ends the scan. Missing files are
        /// skipped without a row, so with entries A, B(missing), C and then an empty value, the
        /// list holds A and C.
        /// </summary>
        public ObservableCollection<StartUpProjectRow> PopulateLastProjectList()
        {
            var getLastProjectList = new ObservableCollection<StartUpProjectRow>();
            RegistryKey regKey = Registry.CurrentUser;

            // Returns null when the key is absent, in which case the history list is empty.
            regKey = regKey.OpenSubKey(ServiceLocator.ApplicationService.RegKey);
            if (regKey == null)
                return getLastProjectList;

            for (int i = 0; i < ServiceLocator.ApplicationService.NumHistoryFiles; i++)
            {
                if (regKey.GetValue(ServiceLocator.ApplicationService.FilePath(i)).ToString() == "")
                    break;

                // The shared temp folder is created afresh for each entry and deleted at the end
                // of the iteration, so no extracted files carry over between projects.
                var temp = Path.Combine(ServiceLocator.ApplicationService.TemporaryFolder, "temp");
                Directory.CreateDirectory(temp);

                FastZip fastZip = new FastZip();
                
                var pathFile = regKey.GetValue(ServiceLocator.ApplicationService.FilePath(i)).ToString();
                
                if (File.Exists(pathFile))
                {
                    try
                    {
                        var lastWriteTimeUtc = new FileInfo(pathFile).LastWriteTime;
                    // The filter extracts only files ending in .jpg plus data.xml, which keeps the
                    // temp folder small.
                    fastZip.ExtractZip(pathFile, temp, "+\\.jpg$;+data\\.xml");
                    var thumbName = Path.Combine(temp, "thumb.jpg");
                    var dataPathName = Path.Combine(temp, "data.xml");
                    var image = new BitmapImage();
                    image.BeginInit();
                    // Decoding at 256 pixels wide keeps the thumbnail's memory small; height
                    // scales to keep the aspect ratio.
                    image.DecodePixelWidth = 256;
                    // OnLoad makes EndInit read the whole image into memory, which allows the temp
                    // folder and its thumb.jpg to be deleted later in the same iteration.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.CreateOptions = BitmapCreateOptions.None;

                    if (File.Exists(thumbName))
                    {
                        image.UriSource = new Uri(thumbName);
                    }
                    else
                    {
                        // Archives without thumb.jpg fall back to a packaged placeholder image.
                        image.UriSource = new Uri("pack://application:,,,/UI/Skin/Icon/ProjectWithoutThumbnail.jpg");
                    }

                    var pName = string.Empty;
                    var pAuthor = string.Empty;
                    var pDescription = string.Empty;

                    // Without data.xml, fixed placeholder texts fill the row.
                    if (File.Exists(dataPathName))
                    {
                        ProjectData data = DeserializeData(dataPathName);
                        pName = data.Name;
                        pAuthor = data.PreparedBy;
                        pDescription = data.Description;
                    }
                    else
                    {
                        pName = "No Name";
                        pAuthor = "No Author";
                        pDescription = "No description";
                    }

                    // EndInit comes after UriSource and all options are set, because BitmapImage
                    // ignores property changes made outside the BeginInit/EndInit pair.
                    image.EndInit();
                    // The date column uses format "U", the universal full date/time pattern, so
                    // the local last-write time is shown converted to UTC.
                    getLastProjectList.Add(new StartUpProjectRow(
                        image,
                        pName,
                        pAuthor,
                        pDescription,
                        regKey.GetValue(ServiceLocator.ApplicationService.FilePath(i)).ToString(),
                        lastWriteTimeUtc.ToString("U")));
                    }
                    catch(Exception ex)
                    {
                        // A corrupt archive or unreadable metadata only logs the error; the entry
                        // is left out and the scan continues with the next index.
                        logger.Error(("cannot retrieve information for project file:" + pathFile), ex);
                    }
                }
                // Runs for every entry that reaches this point, including missing files, because
                // the folder was created above in each iteration.
                Directory.Delete(temp, true);
            }

            return getLastProjectList;
        }

        #endregion
    }
}
