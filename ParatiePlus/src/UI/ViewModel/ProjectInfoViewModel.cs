/*
 * Backs a project-information dialog. Construction loads the current project info from the main
 * model service into an editable transfer object and registers for project-info events. If an API
 * key file exists, it also enables a structure dropdown and fills it asynchronously. The
 * coordinate text is rebuilt from the location whenever ProjectInfo is set or a map point is
 * picked. OK queues a ModifyProjectInfoAction built from the edited object and closes the view,
 * while Cancel only closes it, so View must be set before either command runs.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using ParatiePlus.UI.TokboAPIkeyVMhelpers;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.ObjectModel;
using System.IO;
using log4net;

namespace ParatiePlus.UI.ViewModel
{
    public class ProjectInfoViewModel : MvvmlightCompatViewModel
    {

        public ObservableCollection<Structure> TokboStructures { get; } = new ObservableCollection<Structure>();
        private readonly TokboAPIkeyViewModel? _tokboApi;
        /// <summary>
        /// Only the existence of this file is checked, in init; its contents are not read in this
        /// class.
        /// </summary>
        private const string ApiKeyFilePath = @"C:\ProgramData\ParatiePlus\Tokbo\apikey.txt";
        /// <summary>
        /// Structure id captured in init and written back after the structure list reloads, so the
        /// project's choice is restored once the items exist.
        /// </summary>
        private string? _savedStructureId;

        private ProjectInfoView? _view;
        public const string NEstringPropertyName = "NEstring";
        private string _nEstring = "";

        public const string JustSlopeStabilityProjectPropertyName = "JustSlopeStabilityProject";
        private string _justSlopeStabilityProject = "";
        public const string ProjectInfoPropertyName = "ProjectInfo";
        private ProjectInfoTO? _projectInfo = null;
        private Structure? _selectedTokboStructure;
        private  RelayCommand? _OkCommand;
        private  RelayCommand? _CancelCommand;
        private RelayCommand? _SearchOnMapCommand;
        private bool _isTokboDropdownEnabled;

        private static readonly ILog logger = LogManager.GetLogger(typeof(ProjectInfoViewModel));



        public ProjectInfoViewModel() : this(new TokboAPIkeyViewModel())
        {
        }

        public ProjectInfoViewModel(TokboAPIkeyViewModel tokboApiVM)
        {
            init();
            EventsRegistration();
            _tokboApi = tokboApiVM;
        }

        /// <summary>
        /// Write-only; OK and Cancel call Close on this view, so it must be assigned before they
        /// run.
        /// </summary>
        public ProjectInfoView View
        {
            set => _view = value;
        }



        public string NEstring
        {
            get => _nEstring;
            set => Set(NEstringPropertyName, ref _nEstring, value, true);
        }
        public string JustSlopeStabilityProject
        {
            get => _justSlopeStabilityProject;
            set => Set(JustSlopeStabilityProjectPropertyName, ref _justSlopeStabilityProject, value, true);
        }


        public ProjectInfoTO? ProjectInfo
        {
            get { return _projectInfo; }
            // The value must be non-null with a Location, since the coordinate text is built from
            // it right after storing.
            set
            {
                Set(ProjectInfoPropertyName, ref _projectInfo, value, true);
                // Writes the backing field directly and raises the change by hand, bypassing the
                // NEstring setter.
                _nEstring = new GeographicPoint(_projectInfo.Location.Latitude, _projectInfo.Location.Longitude, " ").ToString();
                RaisePropertyChanged(NEstringPropertyName);
            }
        }

        public Structure? SelectedTokboStructure
        {
            get => _selectedTokboStructure;
            set
            {
                _selectedTokboStructure = value;
                RaisePropertyChanged(nameof(SelectedTokboStructure));
            }
        }
        /// <summary>
        /// Fire-and-forget from init, so init returns before the list is filled; any exception from
        /// the fetch or refill is logged rather than thrown.
        /// </summary>
        private async void LoadTokboStructures()
        {
            try
            {
                var structures = await TokboAgentStructures.GetStructuresAsync();
                // Clearing before refilling keeps repeated loads from duplicating entries.
                TokboStructures.Clear();
                foreach (var s in structures)
                    TokboStructures.Add(s);
                RaisePropertyChanged(nameof(TokboStructures));

                // Reapplies the saved id only when one existed and project info is loaded; a blank
                // id leaves Structure untouched.
                if (!string.IsNullOrWhiteSpace(_savedStructureId) && ProjectInfo != null)
                {
                    ProjectInfo.Structure = _savedStructureId;
                    RaisePropertyChanged(ProjectInfoPropertyName);
                }
            }
            catch (Exception ex)
            {
                logger.Error("Failed to load Tokbo structures", ex);
            }
        }
        public RelayCommand OkCommand => _OkCommand ??= new RelayCommand(ExecuteOkCommand);
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            
            // Converts the edited transfer object back to a model object and hands the change to
            // the command manager before the dialog closes.
            CommandManager.RegisterActionRequest(new ModifyProjectInfoAction(ProjectInfoTO.CreateMO(ProjectInfo)));
            _view.Close();

        }

        public RelayCommand CancelCommand => _CancelCommand ??= new RelayCommand(ExecuteCancelCommand);
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            _view.Close();

        }

        public RelayCommand SearchOnMapCommand => _SearchOnMapCommand ??= new RelayCommand(ExecuteSearchOnMapCommand);
        private void ExecuteSearchOnMapCommand()
        {
            GeographicPointTO projectPoint = new GeographicPointTO();
            projectPoint.Latitude = ProjectInfo.Location.Latitude;
            projectPoint.Longitude = ProjectInfo.Location.Longitude;
            projectPoint.Placename = ProjectInfo.Location.Placename;
            // A location of exactly 0,0 counts as unset, so the map opens at the map service's
            // location instead; Placename is still taken from the project.
            if (projectPoint.Latitude == 0.0f && projectPoint.Longitude == 0.0f)
            {
                ParatiePlusModel.Model.ModelObject.GeographicPoint location = ServiceLocator.MapService.GetLocation();

                projectPoint.Latitude = location.Latitude;
                projectPoint.Longitude = location.Longitude;

            }

            // The dialog's view model gets the starting point and the callback before ShowDialog
            // blocks; choosing a point calls GeoPointChoosenCallBack.
            MapView2 view = new MapView2(projectPoint);
            MapView2Model viewModel = (MapView2Model) view.DataContext;
            viewModel.SetGeographicPoint(projectPoint);
            viewModel.SetChooseMapPointCallback(GeoPointChoosenCallBack);
            view.ShowDialog();
        }

        /// <summary>
        /// Copies coordinates and address parts onto the existing Location object (Placename is
        /// left as is), then refreshes both ProjectInfo and the coordinate text, formatted the same
        /// way as in the ProjectInfo setter.
        /// </summary>
        public void GeoPointChoosenCallBack(GeographicPointTO point)
        {
            ProjectInfo.Location.Latitude = point.Latitude;
            ProjectInfo.Location.Longitude = point.Longitude;

            ProjectInfo.Location.AdministrativeAreaLevel1 = point.AdministrativeAreaLevel1;
            ProjectInfo.Location.AdministrativeAreaLevel2 = point.AdministrativeAreaLevel2;
            ProjectInfo.Location.AdministrativeAreaLevel3 = point.AdministrativeAreaLevel3;
            ProjectInfo.Location.Country = point.Country;
            ProjectInfo.Location.PostalCode = point.PostalCode;
            ProjectInfo.Location.Route = point.Route;
            ProjectInfo.Location.StreetNumber = point.StreetNumber;

            RaisePropertyChanged(ProjectInfoPropertyName);
            _nEstring = new GeographicPoint(point.Latitude, point.Longitude," ").ToString();
            RaisePropertyChanged(NEstringPropertyName);
        }

        private void EventsRegistration()
        {

            // The weak-reference messenger does not keep this view model alive through the
            // registration.
            WeakReferenceMessenger.Default.Register<Event<ProjectInfo>>(this, ProjectInfoEventHandler);

        }

        /// <summary>
        /// Only logs; MODIFY and every other type differ just in the message.
        /// </summary>
        private void ProjectInfoEventHandler(object recipient, Event<ProjectInfo> e)
        {
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - ProjectInfoEventHandler - MODIFY");

            }
            else
            {
                logger.Debug("EVENT RCV - ProjectInfoEventHandler - Unknown case");

            }
        }
        public void UpdateCoordinates()
        {
            // Clearing to null first makes the next assignment differ from the current value, so
            // it is not skipped as unchanged even when the text is the same.
            NEstring = null;
            // Unlike the setter and callback, this uses the location's own ToString format.
            NEstring = ProjectInfo.Location.ToString();
        }
        #region Tokbo-dropdown 
        public bool IsTokboDropdownEnabled
        {
            get => _isTokboDropdownEnabled;
            set => Set(nameof(IsTokboDropdownEnabled), ref _isTokboDropdownEnabled, value, true);
        }
        #endregion
        public void init()
        {
           ProjectInfo projectInfo = ServiceLocator.MainModelService.GetProjectInfo();
            // Assigning through the property runs its setter, so the coordinate text is built here
            // too.
            ProjectInfo = ProjectInfoTO.CreateTO(projectInfo);
            
            // Null if no project info was created, which leaves the structure restore in
            // LoadTokboStructures inactive.
            _savedStructureId = ProjectInfo?.Structure;

            RaisePropertyChanged(ProjectInfoPropertyName);


            if (File.Exists(ApiKeyFilePath))
            {
               
                IsTokboDropdownEnabled = true;
                LoadTokboStructures();
            }
            else
            {
               
                // Without the key file the dropdown is disabled and emptied, and no fetch is
                // attempted.
                IsTokboDropdownEnabled = false;
                TokboStructures.Clear();
            }
        }
    }
}
