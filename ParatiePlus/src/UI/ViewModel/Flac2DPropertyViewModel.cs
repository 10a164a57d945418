/*
 * Edits the FLAC 2D interface properties of the current design assumption. The constructor runs
 * Init, which reads the current design section and design assumption and wraps the assumption's
 * properties in a transfer object; the dialog binds to that object. Create asks the filtration
 * service for geometry text, shows it in LogFlac and registers a modify action. OK registers the
 * action and closes, Cancel only closes, and the open command passes the stored data-file path to
 * an external text reader. All of these read the transfer object built by Init.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.TransferObject;

namespace ParatiePlus.UI.ViewModel
{
    public class Flac2DPropertyViewModel : MvvmlightCompatViewModel
    {
        private const string LogFlacPropertyName = "LogFlac";
        /// <summary>
        /// Starts empty and later holds the text returned by GeometryForFlac when Create runs.
        /// </summary>
        private string _logFlac = string.Empty;

        private const string FlacGranularSoilPropertyName = "Flac_granularSoils";
        private List<FLACScriptSoilModelEnum> _flac_granularSoils = new List<FLACScriptSoilModelEnum>();

        public const string CurrentDAPropertyName = "CurrentDA";
        private DesignAssumption _currentDA = null;

        public const string CurrentDSPropertyName = "CurrentDS";
        private DesignSection _currentDS = null;

        private Flac2DPropertyView _view;
        /// <summary>
        /// Entries from this class are logged under the AnalysisPropertyViewModel logger name.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(AnalysisPropertyViewModel));

        /// <summary>
        /// Init runs inside the constructor, so the application and model services must be ready
        /// when the view model is created. The state is read once; later stage changes show up only
        /// if Init is called again.
        /// </summary>
        public Flac2DPropertyViewModel()
        {
            Init();
            Console.WriteLine($"******************* CONSTR {GetType().Name}()");
        }
        ~Flac2DPropertyViewModel()
        {
            Console.WriteLine($"******************* DESTR {GetType().Name}()");
        }

        #region Properties

        public string LogFlac
        {
            get
            {
                return _logFlac;
            }

            set
            {
                Set<string>(LogFlacPropertyName, ref _logFlac, value);
            }
        }
        /// <summary>
        /// The getter refills the list whenever it is empty, including an empty list assigned
        /// through the setter. On first read it returns PLASTIC_HARDENING, ELASTIC and MOHR_COULOMB
        /// in that order; the first of these matches the default GranuralSoilModel set in Init.
        /// </summary>
        public List<FLACScriptSoilModelEnum> Flac_granularSoils
        {
            get
            {
                if (_flac_granularSoils.Count <= 0)
                {
                    _flac_granularSoils.Add(FLACScriptSoilModelEnum.PLASTIC_HARDENING);
                    _flac_granularSoils.Add(FLACScriptSoilModelEnum.ELASTIC);
                    _flac_granularSoils.Add(FLACScriptSoilModelEnum.MOHR_COULOMB);
                }
                return _flac_granularSoils;
            }

            set
            {
                Set<List<FLACScriptSoilModelEnum>>(FlacGranularSoilPropertyName, ref _flac_granularSoils, value);
            }
        }

        public DesignAssumption CurrentDA
        {
            get
            {
                return _currentDA;
            }

            set
            {
                Set<DesignAssumption>(CurrentDAPropertyName, ref _currentDA, value, false);
            }
        }

        public DesignSection CurrentDS
        {
            get
            {
                return _currentDS;
            }

            set
            {
                Set<DesignSection>(CurrentDSPropertyName, ref _currentDS, value, false);
            }
        }

        public Flac2DPropertyView View { get => _view; set => _view = value; }

        public const string Flac2DInterfacePropertiesTOPropertyName = "Flac2DInterfacePropertiesTO";
        private Flac2DInterfacePropertiesTO _flac2DInterfacePropertiesTO = null;
        public Flac2DInterfacePropertiesTO Flac2DInterfacePropertiesTO
        {
            get
            {
                return _flac2DInterfacePropertiesTO;
            }

            set
            {
                Set<Flac2DInterfacePropertiesTO>(Flac2DInterfacePropertiesTOPropertyName, ref _flac2DInterfacePropertiesTO, value);
            }
        }

        #endregion

        #region Commands
        private RelayCommand _createCommand;

        /// <summary>
        /// Gets the CreateCommand.
        /// </summary>
        public RelayCommand CreateCommand =>
        _createCommand ?? (_createCommand = new RelayCommand(ExecuteCreateCommand));

        /// <summary>
        /// GeometryForFlac receives the transfer object with any edits made in the dialog. The same
        /// object is then registered as a modification, so Create also applies the current values.
        /// </summary>
        private void ExecuteCreateCommand()
        {
            logger.Debug("ExecuteCreateCommand");
            if (Flac2DInterfacePropertiesTO == null)
            {
                return;
            }
            LogFlac = ServiceLocator.FiltrationService.GeometryForFlac(Flac2DInterfacePropertiesTO);
            ApplyModification();

        }
        // OK
        private RelayCommand _okCommand;

        /// <summary>
        /// Gets the OkCommand.
        /// </summary>
        public RelayCommand OkCommand =>
        _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));

        /// <summary>
        /// OK registers the modification and then closes, whatever the state of the transfer
        /// object.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteCreateCommand");
            ApplyModification();
            Close();
        }

        // Anulla
        private RelayCommand _cancelCommand;

        /// <summary>
        /// Gets the CancelCommand.
        /// </summary>
        public RelayCommand CancelCommand =>
        _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));

        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            Close();
        }
        #endregion

        #region Methods
        /// <summary>
        /// With no current design assumption nothing is initialised and Flac2DInterfacePropertiesTO
        /// stays null, so Create and Open then do nothing and OK only closes the dialog.
        /// </summary>
        public void Init()
        {
            CurrentDS = ServiceLocator.ApplicationService.CurrentStage?.Parent;
            CurrentDA = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            if (CurrentDA != null)
            {
                logger.Debug("initializing for properties: " + CurrentDS);
                Flac2DInterfaceProperties properties;
                // Missing properties are built with defaults and assigned straight onto the design
                // assumption here. Nothing reverts this, so the defaults stay even if the dialog
                // is cancelled.
                if (CurrentDA.Flac2DInterfaceProperties == null)
                {
                    // Each default is written in the M_KN_S_K system and converted to the
                    // project's unit system, keeping only the numeric Value. For example, the 0.5
                    // zone length stays 0.5 when the project itself uses M_KN_S_K.
                    properties = new Flac2DInterfaceProperties(GuidGenerator.GenerateNewGuid())
                    {
                        ZoneLengthDefault = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.5),
                                                               UomSystemEnum.M_KN_S_K,
                                                               ServiceLocator.MainModelService.GetProject().ProjectUom).Value),

                        Gravity = new PhysicalAcceleration(UomSystem.Convert(new PhysicalAcceleration(10),
                                                            UomSystemEnum.M_KN_S_K,
                                                            ServiceLocator.MainModelService.GetProject().ProjectUom).Value),

                        DataFilePathName = string.Empty,
                        GranuralSoilModel = FLACScriptSoilModelEnum.PLASTIC_HARDENING,
                        TypicalGroutMovement = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.005),
                                                            UomSystemEnum.M_KN_S_K,
                                                            ServiceLocator.MainModelService.GetProject().ProjectUom).Value),

                        DefaultDeltaForConcrete = new PhysicalAngle(UomSystem.Convert(new PhysicalAngle(25),
                                                            UomSystemEnum.M_KN_S_K,
                                                            ServiceLocator.MainModelService.GetProject().ProjectUom).Value),

                        DefaultDeltaForSteel = new PhysicalAngle(UomSystem.Convert(new PhysicalAngle(20),
                                                            UomSystemEnum.M_KN_S_K,
                                                            ServiceLocator.MainModelService.GetProject().ProjectUom).Value),

                        WaterPressure = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(0.1),
                                                            UomSystemEnum.M_KN_S_K,
                                                            ServiceLocator.MainModelService.GetProject().ProjectUom).Value),

                        BulkModulus = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(2),
                                                            UomSystemEnum.M_KN_S_K,
                                                            ServiceLocator.MainModelService.GetProject().ProjectUom).Value),
                    };

                    CurrentDA.Flac2DInterfaceProperties = properties;
                }
                else
                {
                    properties = CurrentDA.Flac2DInterfaceProperties;
                }
                // From here on, edits go to the transfer object only; they reach the model when
                // ApplyModification registers the action.
                Flac2DInterfacePropertiesTO = Flac2DInterfacePropertiesTO.CreateTO(properties);

            }
        }

        public void Close()
        {
            this.View.Close();
            this.View = null;
        }

        public RelayCommand OpenDatCommand => _openDatCommand ?? (_openDatCommand = new RelayCommand(ExecuteOpenDatCommand));

        private RelayCommand _openDatCommand;
        private void ExecuteOpenDatCommand()
        {
            logger.Debug("ExecuteCreateCommand");
            // A null transfer object, a null path or an empty path all leave pathName without a
            // positive length, so nothing is opened.
            string pathName = Flac2DInterfacePropertiesTO?.DataFilePathName;
            if (pathName?.Length > 0)
            {
                ServiceLocator.ApplicationService.OpenExternalTextFileReader(pathName);
            }
        }

        private Action _callBack;
        public void SetCallBack(Action callback)
        {
            _callBack = callback;
        }

        /// <summary>
        /// Registers the transfer object as it stands, with no checks on its values; the change
        /// itself is carried out by the action.
        /// </summary>
        private void ApplyModification()
        {
            if (Flac2DInterfacePropertiesTO == null)
            {
                return;
            }
            CommandManager.RegisterActionRequest(new ModifyFlac2DInterfacePropertiesTOAction(Flac2DInterfacePropertiesTO));
        }
        #endregion
    }
}
