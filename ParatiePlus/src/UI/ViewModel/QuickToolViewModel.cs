/*
 * Drives the analysis tool bar. It exposes commands that run, stop or prepare an analysis, add
 * sample loads, write catalogue files and switch the editing state, and it exposes properties that
 * the view binds to. The constructor registers with the weak-reference messenger. From then on,
 * project, stage, design assumption, analysis and user-request messages call
 * UpdateAnalysisToolView, which either builds the convergence journal into JournalResult and a
 * status DataGrid on analysisToolView, or clears both. SetCurrentDesignAssumption then bolds the
 * row of the current design assumption. Before a run, the soil parameters and wall elements of the
 * current stage's design section are validated, and CanPlayAnalysis is toggled when a run is
 * launched and again when it ends or fails.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SolreNix;
using log4net;
using ParatieAnalysis.Exception;
using ParatieAnalysis.Output;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace ParatiePlus.UI.ViewModel
{
    public class QuickToolViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Registration happens first, so messages sent from this point on reach the new instance.
        /// Stage is then seeded from the application's current stage and is later replaced by stage
        /// MODIFY and SET_CURRENT messages.
        /// </summary>
        public QuickToolViewModel() 
        {
            this.EventsRegistration();
            this.Stage = ServiceLocator.ApplicationService.CurrentStage;
        }

        #region Properties
        /// <summary>
        /// Assigned from outside. UpdateAnalysisToolView, CreateSummaryGrid, StatusGrid_MouseDown
        /// and SetCurrentDesignAssumption all use analysisToolView.StatusGrid, so it must be set
        /// before stage or analysis messages arrive while a stage is present.
        /// </summary>
        public AnalysisToolView analysisToolView { get; set; }
        public AnalysisToolCompactView analysisToolCompactView { get; set; }

        public const string AnalysisIsInProgressPropertyName = "AnalysisIsInProgress";
        /// <summary>
        /// The property setter goes through Set with notification.
        /// DisableControlWhileAnalysisIsInProgress and EnableControlWhenNoAnalysisIsInProgress
        /// write this field directly instead, so they raise no change notification.
        /// </summary>
        private bool analysisIsInProgress;
        public bool AnalysisIsInProgress
        {
            get
            { 
                return this.analysisIsInProgress;
            }

            set
            {
                this.Set<bool>(AnalysisIsInProgressPropertyName, ref this.analysisIsInProgress, value, true);
            }
        }

        public const string JournalResultPropertyName = "JournalResult";
        /// <summary>
        /// Filled by ShowAnalysisJournal. Column 0 is unnamed, and each further column is named
        /// after a step of the first journal. Each row holds a design assumption name followed by
        /// convergence strings. The value is null after ClearAnalysisJournal, and
        /// SetCurrentDesignAssumption returns early in that case.
        /// </summary>
        private DataMatrix journalResult;
        public DataMatrix JournalResult
        {
            get
            {
                return this.journalResult;
            }

            set
            {
                this.Set<DataMatrix>(JournalResultPropertyName, ref this.journalResult, value, true);
            }
        }

        public const string StagePropertyName = "Stage";
        private Stage stage;
        public Stage Stage
        {
            get
            {
                return this.stage;
            }

            set
            {
                // Unlike the other properties, this setter does not compare values, so assigning
                // the same stage again still raises the notification.
                this.stage = value;
                this.RaisePropertyChanged(StagePropertyName);
            }
        }

        public const string StageStatusPropertyName = "StageStatus";
        /// <summary>
        /// Holds one of three localized status texts. SetStageStatusLanguageChanged matches it by
        /// value when the language changes.
        /// </summary>
        private string stageStatus;
        public string StageStatus
        {
            get
            {
                return this.stageStatus;
            }

            set
            {
                this.Set<string>(StageStatusPropertyName, ref this.stageStatus, value, true);
            }
        }

        /// <summary>
        /// Re-translates the status after a language switch by comparing it with fixed literal
        /// texts. "Converge"/"Converged" map to the converged text, "Non calcolato"/"Not Converge"
        /// map to not-calculated, and "Non converge"/"Not converged" map to does-not-converge. Any
        /// other value, including text already in another language, is left unchanged.
        /// </summary>
        private void SetStageStatusLanguageChanged()
        {
            switch (this.StageStatus)
            {
                case "Converge":
                case "Converged":
                    this.StageStatus = ParatiePlusLocalization.AnalysisToolRes.StageStatus_Converge;
                    break;
                case "Non calcolato":
                case "Not Converge":
                    this.StageStatus = ParatiePlusLocalization.AnalysisToolRes.StageStatus_NotCalculated;
                    break;
                case "Non converge":
                case "Not converged":
                   this.StageStatus = ParatiePlusLocalization.AnalysisToolRes.StageStatus_DoesNotConverge;
                    break;
                default:
                    break;
            }
        }

        public const string CanPlayAnalysisPropertyName = "CanPlayAnalysis";
        /// <summary>
        /// Starts true. Once ApplicationService.JustVSP is set, the getter overwrites it with false
        /// on every read, so a later Set to true is replaced at the next read.
        /// </summary>
        private bool _canPlayAnalysis = true;
        public bool CanPlayAnalysis
        {
            get
            {
                if (ServiceLocator.ApplicationService.JustVSP)
                {
                    _canPlayAnalysis = false;
                }
                return this._canPlayAnalysis;
            }

            set
            {
                this.Set<bool>(CanPlayAnalysisPropertyName, ref this._canPlayAnalysis, value, true);
            }
        }

        /// <summary>
        /// True only when analysis can be played and the current stage's design section has a steel
        /// or a concrete design domain other than NONE. A null current stage gives false.
        /// </summary>
        public bool CanPlayAnalysisAndDesign
        {
            get
            {
                var result = false;
                if (ServiceLocator.ApplicationService.CurrentStage != null)
                {
                    result = ServiceLocator.ApplicationService.CurrentStage.Parent.DesignProperty.SteelDesignDominium != SteelDesignDominium.NONE
                        || ServiceLocator.ApplicationService.CurrentStage.Parent.DesignProperty.ConcreteDesignDominium != ConcreteDesignDominium.NONE;
                }
                return this.CanPlayAnalysis && result;
            }
        }

        /// <summary>
        /// Null means the module has not been checked yet. The first read asks the USB key license
        /// service about the FLAC module and caches the answer. A LICENSE_MANAGER user request
        /// refreshes the value through the setter.
        /// </summary>
        private bool? _flacAvailable = null;
        public bool FlacAvailable
        {
            get
            {
                if (_flacAvailable == null)
                    _flacAvailable = ServiceLocator.UsbKeyLicenseService.CheckModule(ParatiePlus.Service.Core.Impl.LicenseService.FLAC_MODULE);
                return (bool)_flacAvailable;
            }
            set
            {
                Set<bool?>(nameof(FlacAvailable), ref _flacAvailable, value, true);
            }
        }

        private const string LocalizedResourcePropertyName = "LocalizedResource";
        /// <summary>
        /// Replaced with a fresh instance after a language change, so bindings read the tooltip
        /// strings again in the new language.
        /// </summary>
        private ToolTipRes _localizedResource = new ToolTipRes();
        public ToolTipRes LocalizedResource
        {
            get
            {
                return _localizedResource;
            }
            set
            {
                Set<ToolTipRes>(LocalizedResourcePropertyName, ref this._localizedResource, value, false);
            }
        }

        private const string AnalysisToolResourcePropertyName = "AnalysisToolResource";
        /// <summary>
        /// Replaced in the same way as LocalizedResource on a language change, so analysis-tool
        /// strings are re-read.
        /// </summary>
        private AnalysisToolRes _analysisToolResource = new AnalysisToolRes();
        public AnalysisToolRes AnalysisToolResource
        {
            get
            {
                return _analysisToolResource;
            }
            set
            {
                Set<AnalysisToolRes>(AnalysisToolResourcePropertyName, ref this._analysisToolResource, value, false);
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each command in this region is created on first read and cached in its field, so the
        /// view binds to the same RelayCommand instance on every read.
        /// </summary>
        private RelayCommand _chatBotCommand;
        public RelayCommand ChatBotCommand
        {
            get
            {
                return (this._chatBotCommand = this._chatBotCommand
                    ?? new RelayCommand(this.ExecuteChatbotCommand));
            }
        }
        /// <summary>
        /// Hands a fixed web address to the shell. Because UseShellExecute is true, the system's
        /// default handler for the address opens it.
        /// </summary>
        private void ExecuteChatbotCommand()
        {
            logger.Debug("ExecuteChatbotCommand");

            // Esegui il browser predefinito con l'URL specificato
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = @"https://www.vendor.example/chat-bot",
                UseShellExecute = true
            };
            Process.Start(startInfo);
        }

        private RelayCommand _meshForFlac;
        public RelayCommand MeshForFlac
        {
            get
            {
                return (this._meshForFlac = this._meshForFlac
                    ?? new RelayCommand(this.ExecuteMeshForFlac));
            }
        }

        /// <summary>
        /// Shows the FLAC mesh property dialog modally. Nothing is read back from it here.
        /// </summary>
        private void ExecuteMeshForFlac()
        {
            logger.Debug("ExecuteMeshForFlac");

            var dlg = new Flac2DPropertyView();
            dlg.ShowDialog();
        }

        private RelayCommand _addDSCommand;
        public RelayCommand AddDSCommand
        {
            get
            {
                return (this._addDSCommand = this._addDSCommand
                    ?? new RelayCommand(this.ExecuteAddDSCommand));
            }
        }
        /// <summary>
        /// Creation goes through CommandManager.RegisterActionRequest with a default section named
        /// "new DS", not directly through the model service.
        /// </summary>
        private void ExecuteAddDSCommand()
        {
            CommandManager.RegisterActionRequest(new CreateDesignSectionAction(ServiceLocator.MainModelService.CreateDefaultDesignSection("new DS", false), -1));
        }

        private RelayCommand _addTieBackCommand;
        public RelayCommand AddTieBackCommand
        {
            get
            {
                return (this._addTieBackCommand = this._addTieBackCommand
                    ?? new RelayCommand(this.ExecuteAddTieBackCommand));
            }
        }
        private void ExecuteAddTieBackCommand()
        {
        }
        private RelayCommand _moveTieBackCommand;
        public RelayCommand MoveTieBackCommand
        {
            get
            {
                return (this._moveTieBackCommand = this._moveTieBackCommand
                    ?? new RelayCommand(this.ExecuteMoveTieBackCommand));
            }
        }

        private void ExecuteMoveTieBackCommand()
        {
            ServiceLocator.MainModelService.Test_MoveTieBackDefault();
        }

        private RelayCommand _drawLayerCommand;
        public RelayCommand DrawLayerCommand
        {
            get
            {
                return (this._drawLayerCommand = this._drawLayerCommand
                    ?? new RelayCommand(this.ExecuteDrawLayerCommand));
            }
        }
        /// <summary>
        /// Only changes the application state. The command has no other effect in this class.
        /// </summary>
        private void ExecuteDrawLayerCommand()
        {
            ServiceLocator.ApplicationService.State = StateEnum.DRAW_SOIL_LAYER;
        }

        private RelayCommand _selectionCommand;

        public RelayCommand SelectionCommand
        {
            get
            {
                return (this._selectionCommand = this._selectionCommand
                    ?? new RelayCommand(this.ExecuteSelectionCommand));
            }
        }
        /// <summary>
        /// Returns the application to the selection state. The command has no other effect in this
        /// class.
        /// </summary>
        private void ExecuteSelectionCommand()
        {
            ServiceLocator.ApplicationService.State = StateEnum.SELECTION;
        }

        private RelayCommand _takeScreenshotCommand;
        public RelayCommand TakeScreenshotCommand
        {
            get
            {
                return (this._takeScreenshotCommand = this._takeScreenshotCommand
                    ?? new RelayCommand(this.ExecuteTakeScreenshotCommand));
            }
        }
        private void ExecuteTakeScreenshotCommand()
        {
            ServiceLocator.ApplicationService.TakeScreenshot();
        }

        private RelayCommand _takeThumbnailCommand;
        public RelayCommand TakeThumbnailCommand
        {
            get
            {
                return (this._takeThumbnailCommand = this._takeThumbnailCommand
                    ?? new RelayCommand(this.ExecuteTakeThumbnailCommand));
            }
        }
        private void ExecuteTakeThumbnailCommand()
        {
            ServiceLocator.ApplicationService.TakeThumbnail(null);
        }

        private RelayCommand _writeSoilsCatalogueFileCommand;
        public RelayCommand WriteSoilsCatalogueFileCommand
        {
            get
            {
                return (this._writeSoilsCatalogueFileCommand = this._writeSoilsCatalogueFileCommand
                    ?? new RelayCommand(this.ExecuteWriteSoilsCatalogueFileCommand));
            }
        }
        private void ExecuteWriteSoilsCatalogueFileCommand()
        {
            ServiceLocator.MainModelService.WriteSoilsCatalogueFile();
        }

        private RelayCommand _writeMaterialsCatalogueFileCommand;
        public RelayCommand WriteMaterialsCatalogueFileCommand
        {
            get
            {
                return (this._writeMaterialsCatalogueFileCommand = this._writeMaterialsCatalogueFileCommand
                    ?? new RelayCommand(this.ExecuteWriteMaterialsCatalogueFileCommand));
            }
        }
        private void ExecuteWriteMaterialsCatalogueFileCommand()
        {
            ServiceLocator.MainModelService.WriteMaterialsFavoritesFile();
        }

        private RelayCommand _runAnalysisCommand;
        public RelayCommand RunAnalysisCommand
        {
            get
            {
                return (this._runAnalysisCommand = this._runAnalysisCommand
                    ?? new RelayCommand(this.ExecuteRunAnalysisCommand));
            }
        }

        /// <summary>
        /// Runs a plain analysis of the current stage's design section. A current stage is
        /// required, because its Parent is read before any check. Validation happens in this order:
        /// soil parameters, then the existence of a wall element, then per-wall checks. Each
        /// failing check shows a message and returns before CanPlayAnalysis is touched. After
        /// validation, design verification is switched off, filtration runs without interaction if
        /// its results are stale, and the analysis service is started with false.
        /// </summary>
        private void ExecuteRunAnalysisCommand()
        {
            DesignSection currentDesignSection = ServiceLocator.ApplicationService.CurrentStage.Parent;

            // Check value so that no bug occur in PAS:
            if (this.CheckValueForUseKaKp_Failed(currentDesignSection))
            {
                return;
            }
            try
            {
                //Need to exist at least 1 wall element otherwise exception in PAS (and no UI)
                if (!this.ExistAlmostOneWallElement(currentDesignSection))
                {
                    string message = ParatiePlusLocalization.AnalysisToolRes.WallElementWithActiveDesignAssumption_Message;
                    string caption = ParatiePlusLocalization.AnalysisRes.AnalysisErrors_Caption;
                    MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }


                // Wall checks run only when analysis properties exist. A wall element that is
                // deactivated in some stage and not connected to a slave node triggers a warning,
                // turns wall interaction off and marks the model modified, but the run still
                // continues.
                if (currentDesignSection.AnalysisProperty != null)
                {
                    foreach (BaseStructuralElement elem in currentDesignSection.StructuralElementList)
                    {
                        WallElement w = elem as WallElement;
                        if (w != null)
                        {
                            if (WallElementPropertyViewModel.IsWallDeactivatedInAnyStage(ParatiePlus.TransferObject.StageWallElementDependentDataTO.CreateTO(w)) 
                                && !w.IsConnectedToSlaveNode)
                            {
                                MessageBox.Show(ParatiePlusLocalization.AnalysisRes.Analysis_WallMissing
                                            , "Warning"
                                            , MessageBoxButton.OK
                                            , MessageBoxImage.Warning);
                                currentDesignSection.AnalysisProperty.EnableWallInteraction = false;

                                ServiceLocator.MainModelService.SetModelModified(true);
                            }

                            // This condition reads only section-level data, so it gives the same
                            // answer for every wall element. It stops the run when the section's
                            // right wall is placed RIGHT but no wall element references a
                            // right-placed wall.
                            if (currentDesignSection.WallRight != null && currentDesignSection.WallRight.WallPlacement == WallPlacementEnum.RIGHT)
                            {
                                if (!currentDesignSection.StructuralElementList.OfType<WallElement>().Any(we => we.Wall != null && we.Wall.WallPlacement == WallPlacementEnum.RIGHT))
                                {
                                    MessageBox.Show(ParatiePlusLocalization.AnalysisRes.Analysis_AxisDontHaveWall, "", MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }
                            }
                        }
                    }
                }
                
                // Toggled before the run starts. The ABORT, FINISH or FINISH_WITH_ERRORS message
                // toggles it back in AnalysisEventHandler, and so does the catch block below if
                // the run throws.
                this.ChangeCanPlayAnalysis();
                ServiceLocator.ApplicationService.DesignVerificationRequested = false;
                // Filtration is rerun only when its results are out of date, and it completes
                // before the analysis call is made.
                if (!ServiceLocator.FiltrationService.AreResultsUpToDate(currentDesignSection))
                {
                    ServiceLocator.FiltrationService.RunAnalysisOnDesignSectionWithNoInteraction(ServiceLocator.MainModelService.GetProject(), currentDesignSection);
                }
                ServiceLocator.AnalysisService.RunParatieAnalysisOnSelectedDesignSection(false);
            }
            catch (ParatieAnalysisException e)
            {
                this.ChangeCanPlayAnalysis();
                logger.Debug(e);
            }
        }


        private RelayCommand _runAnalysisDesignCommand;

        public RelayCommand RunAnalysisDesignCommand
        {
            get
            {
                return (this._runAnalysisDesignCommand = this._runAnalysisDesignCommand
                    ?? new RelayCommand(this.ExecuteRunAnalysisDesignCommand));
            }
        }

        /// <summary>
        /// Uses the same soil and wall-element checks as a plain run, but they sit outside the try
        /// block and there are no per-wall checks. The run proceeds only when steel, concrete or
        /// tieback design is not NONE. Otherwise a no-design message is shown and CanPlayAnalysis
        /// stays unchanged. Design verification is requested, interactive filtration runs if
        /// results are stale, and the analysis service is started with true.
        /// </summary>
        private void ExecuteRunAnalysisDesignCommand()
        {
            // Requires a current stage, because its Parent is read before any validation.
            DesignSection currentDesignSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            // Check value so that no bug occur in PAS:
            if (this.CheckValueForUseKaKp_Failed(currentDesignSection))
            {
                return;
            }

            //Need to exist at least 1 wall element otherwise exception in PAS (and no UI)
            if (!this.ExistAlmostOneWallElement(currentDesignSection))
            {
                string message = ParatiePlusLocalization.AnalysisToolRes.WallElementWithActiveDesignAssumption_Message;
                string caption = ParatiePlusLocalization.AnalysisRes.AnalysisErrors_Caption;
                MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            try
            {
                var steelDominum = ServiceLocator.ApplicationService.CurrentStage.Parent.DesignProperty.SteelDesignDominium;
                var concreteDominum = ServiceLocator.ApplicationService.CurrentStage.Parent.DesignProperty.ConcreteDesignDominium;
                var tieBackDominum = ServiceLocator.ApplicationService.CurrentStage.Parent.DesignProperty.TiebackSafetyCode;
                if (steelDominum != SteelDesignDominium.NONE ||
                    concreteDominum != ConcreteDesignDominium.NONE ||
                    tieBackDominum != TiebackSafetyCode.NONE)
                {
                    this.ChangeCanPlayAnalysis();
                    ServiceLocator.ApplicationService.DesignVerificationRequested = true;
                    if (!ServiceLocator.FiltrationService.AreResultsUpToDate(currentDesignSection))
                    {
                        ServiceLocator.FiltrationService.RunAnalysisOnDesignSection(ServiceLocator.MainModelService.GetProject(), currentDesignSection);
                    }
                    ServiceLocator.AnalysisService.RunParatieAnalysisOnSelectedDesignSection(true);
                }
                else
                {
                    string message = ParatiePlusLocalization.AnalysisToolRes.NoDesign_Message;
                    string caption = ParatiePlusLocalization.AnalysisToolRes.NoDesign_Caption;
                    MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);

                }

            }
            catch (ParatieAnalysisException e)
            {
                this.ChangeCanPlayAnalysis();
                logger.Debug(e);
            }
        }

        private RelayCommand _stopAnalysisCommand;
        public RelayCommand StopAnalysisCommand
        {
            get
            {
                return (this._stopAnalysisCommand = this._stopAnalysisCommand
                    ?? new RelayCommand(this.ExecuteStopAnalysisCommand));
            }
        }

        private void ExecuteStopAnalysisCommand()
        {
            // Only asks the analysis service to stop. CanPlayAnalysis and the in-progress flag are
            // reset only by the analysis messages handled in AnalysisEventHandler.
            ServiceLocator.AnalysisService.StopParatieAnalysisInProgress();
        }

        private RelayCommand? _modelCheckerCommand;
        public RelayCommand ModelCheckerCommand
        {
            get
            {
                return (this._modelCheckerCommand = this._modelCheckerCommand
                    ?? new RelayCommand(this.ExecuteModelCheckerCommand));
            }
        }

        private void ExecuteModelCheckerCommand()
        {
            // Shows the model checker dialog modally and uses no result from it.
            var dlg = new ModelCheckerView();
            dlg.ShowDialog();
        }

        private RelayCommand _writeRebarDiametersCatalogueFileCommand;
        public RelayCommand WriteRebarDiametersCatalogueFileCommand
        {
            get
            {
                return (this._writeRebarDiametersCatalogueFileCommand = this._writeRebarDiametersCatalogueFileCommand
                    ?? new RelayCommand(this.ExecuteWriteRebarDiametersCatalogueFileCommand));
            }
        }
        private void ExecuteWriteRebarDiametersCatalogueFileCommand()
        {
            ServiceLocator.MainModelService.WriteRebarDiameterCatalogs();
        }

        private RelayCommand? _addSurfaceSurchargeCommand;
        public RelayCommand AddSurfaceSurchargeCommand
        {
            get
            {
                return (this._addSurfaceSurchargeCommand = this._addSurfaceSurchargeCommand
                    ?? new RelayCommand(this.ExecuteAddSurfaceSurchargeCommand));
            }
        }

        private void ExecuteAddSurfaceSurchargeCommand()
        {
            // Builds a surcharge from fixed values: x from -10 to -5, pressure 2 at both ends,
            // zero dispersion angle, not a live load. It is added to the current stage's design
            // section, so a current stage is required.
            var surfacesurcharge = new SurfaceSurcharge(GuidGenerator.GenerateNewGuid());
            surfacesurcharge.StartX = new PhysicalLength(-10);
            surfacesurcharge.EndX = new PhysicalLength(-5);
            surfacesurcharge.StartPressure = new PhysicalPressure(2);
            surfacesurcharge.EndPressure = new PhysicalPressure(2);
            surfacesurcharge.DispersionAngle = new PhysicalAngle(0);
            surfacesurcharge.IsLiveLoad = false;
            surfacesurcharge.Name = "srf srch";
            ServiceLocator.SurfaceSurchargeService.AddSurfaceSurcharge(surfacesurcharge, ServiceLocator.ApplicationService.CurrentStage.Parent);
        }

        private RelayCommand? _addWallSurchargeCommand;
        public RelayCommand AddWallSurchargeCommand
        {
            get
            {
                return (this._addWallSurchargeCommand = this._addWallSurchargeCommand
                    ?? new RelayCommand(this.ExecuteAddWallSurchargeCommand));
            }
        }

        private void ExecuteAddWallSurchargeCommand()
        {
            // Uses fixed values: top elevation -2, lower elevation -5 and pressure 1 at both ends.
            // The surcharge is attached to the first wall returned for the project, so the project
            // must contain at least one wall or the index lookup throws.
            var wallsurcharge = new WallSurcharge(GuidGenerator.GenerateNewGuid());
            wallsurcharge.Elevation = new PhysicalLength(-1);
            wallsurcharge.LowerElevation = new PhysicalLength(-5);
            wallsurcharge.Name = "wll srchrg";
            wallsurcharge.SurchargeAtLowerElevation = new PhysicalPressure(1);
            wallsurcharge.SurchargeAtTopElevation = new PhysicalPressure(1);
            wallsurcharge.TopElevation = new PhysicalLength(-2);
            wallsurcharge.Wall = ServiceLocator.MainModelService.GetAllWallsInProject()[0];
            ServiceLocator.WallSurchargeService.AddWallSurcharge(wallsurcharge);
        }

        private RelayCommand? _addWallLineLoadCommand;
        public RelayCommand AddWallLineLoadCommand
        {
            get
            {
                return (this._addWallLineLoadCommand = this._addWallLineLoadCommand
                    ?? new RelayCommand(this.ExecuteAddWallLineLoadCommand));
            }
        }

        private void ExecuteAddWallLineLoadCommand()
        {
            // A line load at elevation -1, with Px and Pz of 1 and zero moment. It is attached to
            // the first wall in the project, which must therefore exist.
            var wallLineLoad = new WallLineLoad(GuidGenerator.GenerateNewGuid());
            wallLineLoad.Elevation = new PhysicalLength(-1);
            wallLineLoad.Name = "wll lnld";
            wallLineLoad.Px = new PhysicalLoad(1);
            wallLineLoad.Pz = new PhysicalLoad(1);
            wallLineLoad.M = new PhysicalMomentPerUnit(0);
            wallLineLoad.Wall = ServiceLocator.MainModelService.GetAllWallsInProject()[0];
            ServiceLocator.WallLineLoadService.AddWallLineLoad(wallLineLoad);
        }

        private RelayCommand? _logSystemCommand;
        public RelayCommand LogSystemCommand
        {
            get
            {
                return (this._logSystemCommand = this._logSystemCommand
                    ?? new RelayCommand(this.ExecuteLogSystemCommand));
            }
        }

        private void ExecuteLogSystemCommand()
        {
            // Writes a fixed entry to the system log.
            LogService.Instance.Log(LogType.SYSTEM, "Test System log");
        }

        private RelayCommand? _logDebugCommand;
        public RelayCommand LogDebugCommand
        {
            get
            {
                return (this._logDebugCommand = this._logDebugCommand
                    ?? new RelayCommand(this.ExecuteLogDebugCommand));
            }
        }

        private void ExecuteLogDebugCommand()
        {
            // Writes a fixed entry to the analysis log at debug level.
            LogService.Instance.Log(LogType.ANALYSIS, "Test Analysis Error log", LogLevel.DEBUG);
        }

        private RelayCommand? _steelWorldCommand;
        public RelayCommand SteelWorldCommand
        {
            get
            {
                return (this._steelWorldCommand = this._steelWorldCommand
                    ?? new RelayCommand(this.ExecuteSteelWorldCommand));
            }
        }

        private void ExecuteSteelWorldCommand()
        {
        }

        private RelayCommand? _caverCommand;
        public RelayCommand CaverCommand
        {
            get
            {
                return (this._caverCommand = this._caverCommand
                    ?? new RelayCommand(this.ExecuteCaverCommand));
            }
        }

        private void ExecuteCaverCommand()
        {
        }

        #endregion

        #region EventsRegistration
#pragma warning disable MVVMTK0034 // Direct field reference to [ObservableProperty] backing field
        /// <summary>
        /// Registers six message types weakly, so the messenger does not keep this view model alive
        /// by itself. Project ADD and stage MODIFY/SET_CURRENT refresh the journal. Analysis
        /// messages update the run flags and the journal. Design assumption SET_CURRENT re-bolds
        /// the grid. User requests refresh the language resources or the FLAC license flag.
        /// </summary>
        private void EventsRegistration()
        {
            WeakReferenceMessenger.Default.Register<Event<Project>>(this, (recipient, received_message) => this.ProjectEventHandler(recipient, received_message));
            WeakReferenceMessenger.Default.Register<Event<TieBack>>(this, (recipient, received_message) => this.TieBackEventHandler(recipient, received_message));

            WeakReferenceMessenger.Default.Register<Event<Stage>>(this, (recipient, received_message) => this.StageEventHandler(recipient, received_message));

            WeakReferenceMessenger.Default.Register<Event<DesignAssumption>>(this, (recipient, received_message) => this.DesignAssumptionEventHandler(recipient, received_message));
            WeakReferenceMessenger.Default.Register<AnalysisEvent<AnalysisMessageTO>>(this, (recipient, received_message) => this.AnalysisEventHandler(recipient, received_message));
            WeakReferenceMessenger.Default.Register<Event<UserRequestTO>>(this, (recipient, received_message) => UserRequestTOEventHandler(recipient, received_message));

        }

        /// <summary>
        /// Only ADD is handled: a newly added project refreshes the journal view. Other event types
        /// are ignored without logging.
        /// </summary>
        private void ProjectEventHandler(object recipient, Event<Project> e)
        {
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - ProjectEventHandler - ADD done");
                    this.UpdateAnalysisToolView();
                    break;
            }
        }

        /// <summary>
        /// Only logs. Tieback events change no state in this view model.
        /// </summary>
        private void TieBackEventHandler(object recipient, Event<TieBack> e)
        {
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - TieBackEventHandler - ADD done");
                    break;
                default:
                    logger.Debug("EVENT RCV - TieBackEventHandler - Unknown case");
                    break;
            }
        }

        /// <summary>
        /// Only MODIFY requests are handled. A language change replaces both resource objects, so
        /// bindings pick up new strings, and then re-translates the status text. A license-manager
        /// request rechecks the FLAC module and assigns the result through the setter, so the view
        /// is notified.
        /// </summary>
        private void UserRequestTOEventHandler(object recipient, Event<UserRequestTO> e)
        {
            if (e.Type == EventType.MODIFY)
            {
                switch (e.Target.UserRequestType)
                {
                    case UserRequestTypeEnum.LANGUAGE_CHANGE:
                        this.LocalizedResource = new ToolTipRes();
                        this.AnalysisToolResource = new AnalysisToolRes();
                        this.SetStageStatusLanguageChanged();
                        break;

                    case UserRequestTypeEnum.LICENSE_MANAGER:
                        logger.Debug("EVENT RCV - UserRequestTO (LICENSE_MANAGER) - MODIFY");
                        FlacAvailable = ServiceLocator.UsbKeyLicenseService.CheckModule(ParatiePlus.Service.Core.Impl.LicenseService.FLAC_MODULE);
                        break;
                }
            }
        }

        /// <summary>
        /// On MODIFY, the Stage setter already raises the change notification, and it is raised
        /// once more here. Both MODIFY and SET_CURRENT then rebuild or clear the journal for the
        /// new stage.
        /// </summary>
        private void StageEventHandler(object recipient, Event<Stage> e)
        {
            switch (e.Type)
            {
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - StageEventHandler - MODIFY");
                    this.Stage = e.Target;
                    this.RaisePropertyChanged(StagePropertyName);
                    this.UpdateAnalysisToolView();
                    break;

                case EventType.SET_CURRENT:
                    logger.Debug("EVENT RCV - StageEventHandler - SET_CURRENT");
                    this.Stage = e.Target;
                    this.UpdateAnalysisToolView();
                    break;

                default:
                    logger.Debug("EVENT RCV - TieBackEventHandler - Unknown case");
                    break;
            }
        }

        /// <summary>
        /// START marks an analysis as in progress. ABORT and both finish types toggle
        /// CanPlayAnalysis back, clear the in-progress flag and refresh the journal. RESULT_LOADED
        /// clears the flag, refreshes the journal and re-bolds the current design assumption
        /// without touching CanPlayAnalysis. RESULT_READ and INVALIDATED only refresh. Other types
        /// are ignored.
        /// </summary>
        private void AnalysisEventHandler(object recipient, AnalysisEvent<AnalysisMessageTO> e)
        {
            var errorMessage = string.Empty;
            var messageBoxCaption = string.Empty;
            switch (e.Type)
            {
                case AnalysisEventType.START:
                    {
                        this.DisableControlWhileAnalysisIsInProgress();
                    }
                    break;

                case AnalysisEventType.ABORT:
                case AnalysisEventType.FINISH:
                case AnalysisEventType.FINISH_WITH_ERRORS:
                    {
                        this.ChangeCanPlayAnalysis();
                        this.EnableControlWhenNoAnalysisIsInProgress();
                        this.UpdateAnalysisToolView();
                    }
                    break;

                case AnalysisEventType.RESULT_LOADED:
                    {
                        this.EnableControlWhenNoAnalysisIsInProgress();
                        this.UpdateAnalysisToolView();
                        this.SetCurrentDesignAssumption();
                    }
                    break;

                case AnalysisEventType.RESULT_READ:
                case AnalysisEventType.INVALIDATED:
                    {
                        this.UpdateAnalysisToolView();
                    }
                    break;
            }
        }

        /// <summary>
        /// Only SET_CURRENT is handled: the grid row of the newly current design assumption is
        /// bolded.
        /// </summary>
        private void DesignAssumptionEventHandler(object recipient, Event<DesignAssumption> e)
        {
            switch (e.Type)
            {
                case EventType.SET_CURRENT:
                    {
                        this.SetCurrentDesignAssumption();
                    }
                    break;
            }   
        }

#pragma warning restore MVVMTK0034 // Direct field reference to [ObservableProperty] backing field

        #endregion

        #region Methods

        /// <summary>
        /// Returns true, after showing a warning, at the first soil layer that lacks a parameter
        /// the analysis settings require. False means every layer passed, which includes an empty
        /// layer list. With TotalStressPathOnly, a clay layer with a defined elastic property needs
        /// a nonzero ElasticConstantEu. With UseKaKp, non-clay layers need nonzero Mohr-Coulomb Ka
        /// and Kp, and clay layers need all four clay thrust values nonzero. A null
        /// AnalysisProperty skips both checks.
        /// </summary>
        private bool CheckValueForUseKaKp_Failed(DesignSection currentDesignSection)
        {
            foreach (var soilLayer in currentDesignSection.Stratigraphy.SoilLayers)
            {
                if ((soilLayer.Soil.ElasticProperty != SoilElasticPropertyEnum.UNDEFINED)
                    && (soilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                    && (currentDesignSection.AnalysisProperty is not null)
                    && (currentDesignSection.AnalysisProperty.TotalStressPathOnly))
                {
                    // Null and zero are rejected alike, so an Eu of 0 stops the run just as an
                    // unset value does.
                    if (soilLayer.Soil.ElasticConstantEu.Value is null || soilLayer.Soil.ElasticConstantEu.Value == 0)
                    {
                        string message = ParatiePlusLocalization.AnalysisToolRes.ClayWithEuNull;
                        string caption = ParatiePlusLocalization.GlobalRes.MessageBox_Warning;
                        MessageBox.Show(message, caption, MessageBoxButton.OK);
                        return true;
                    }
                }

                if ((currentDesignSection.AnalysisProperty is not null) && (currentDesignSection.AnalysisProperty.UseKaKp))
                {
                    if (soilLayer.Soil.Behaviour != SoilBehaviourEnum.CLAY)
                    {
                        // Either coefficient being null or zero fails the check. For example, Ka =
                        // 0.3 with Kp unset still shows the warning.
                        if (soilLayer.Soil.ResistanceMohrCoulombKa.Value is null || soilLayer.Soil.ResistanceMohrCoulombKa.Value == 0 ||
                            soilLayer.Soil.ResistanceMohrCoulombKp.Value is null || soilLayer.Soil.ResistanceMohrCoulombKp.Value == 0)
                        {
                            string message = ParatiePlusLocalization.AnalysisToolRes.KakpNull;
                            string caption = ParatiePlusLocalization.GlobalRes.MessageBox_Warning;
                            MessageBox.Show(message, caption, MessageBoxButton.OK);
                            return true;
                        }
                    }
                    if (soilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                    {
                        if (soilLayer.Soil.ResistanceClayThrustKacv.Value is null || soilLayer.Soil.ResistanceClayThrustKacv.Value == 0 ||
                            soilLayer.Soil.ResistanceClayThrustKap.Value is null || soilLayer.Soil.ResistanceClayThrustKap.Value == 0 ||
                            soilLayer.Soil.ResistanceClayThrustKpcv.Value is null || soilLayer.Soil.ResistanceClayThrustKpcv.Value == 0 ||
                            soilLayer.Soil.ResistanceClayThrustKpp.Value is null || soilLayer.Soil.ResistanceClayThrustKpp.Value == 0)
                        {
                            string message = ParatiePlusLocalization.AnalysisToolRes.KakpNull;
                            string caption = ParatiePlusLocalization.GlobalRes.MessageBox_Warning;
                            MessageBox.Show(message, caption, MessageBoxButton.OK);
                            return true;
                        }
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Shows the journal when valid results exist for the stage's design section and the
        /// current design assumption. Otherwise it clears JournalResult, sets the status to not
        /// calculated and empties the grid. With a null stage nothing changes, so the previous
        /// display remains.
        /// </summary>
        private void UpdateAnalysisToolView()
        {
            var currentDesignAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            if (this.stage is not null)
            {
                if (ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(this.stage.Parent, currentDesignAssumption, false))
                {
                    this.ShowAnalysisJournal();
                }
                else
                {
                    this.ClearAnalysisJournal();
                    this.StageStatus = ParatiePlusLocalization.AnalysisToolRes.StageStatus_NotCalculated;
                    this.analysisToolView.StatusGrid.Columns.Clear();
                    this.analysisToolView.StatusGrid.ItemsSource = null;
                }
            }
        }

        /// <summary>
        /// Inverts CanPlayAnalysis through its getter and setter. Calls are paired, one when a run
        /// is launched and one when it ends or throws, so the value returns to where it started.
        /// </summary>
        private void ChangeCanPlayAnalysis()
        {
            if (this.CanPlayAnalysis)
            {
                this.CanPlayAnalysis = false;
            }
            else
            {
                this.CanPlayAnalysis = true;
            }
        }

        private bool ExistAlmostOneWallElement(DesignSection ds)
        {
            // True when the wall element service returns at least one base wall element for the
            // section.
            return ServiceLocator.WallElementService.GetAllBaseWallElementsByDesignSection(ds).Count > 0 ? true : false;
        }

        private void DisableControlWhileAnalysisIsInProgress()
        {
            // Writes the backing field directly, so no change notification for
            // AnalysisIsInProgress is raised here or in the method below.
            this.analysisIsInProgress = true;
        }

        private void EnableControlWhenNoAnalysisIsInProgress()
        {
            this.analysisIsInProgress = false;
        }

        /// <summary>
        /// Builds JournalResult from the journal of each active design assumption that has one,
        /// then rebuilds the grid. Column names come only from the first journal's step names,
        /// after an unnamed column 0. The status starts as converged and switches to
        /// does-not-converge when any journal's entry for the current stage is not "yes", ignoring
        /// case and surrounding spaces. With no journals found, JournalResult and the grid keep
        /// their previous contents, while the status is still set to converged.
        /// </summary>
        private void ShowAnalysisJournal()
        {
            if (this.stage != null)
            {
                // Zero-based position of the stage. If the stage is missing from its parent's list
                // this is -1, the test against i, which starts at 1, never matches, and the status
                // stays converged.
                var active_stage = this.stage.Parent.StageList.IndexOf(this.stage);

                this.StageStatus = ParatiePlusLocalization.AnalysisToolRes.StageStatus_Converge;
                DesignSection designSection = this.stage.Parent;
                var journals = new List<Journal>();
                var des_assum_for_found_Journal = new List<string>();
                foreach (DesignAssumption dA in designSection.DesignAssumptionList)
                {
                    if (dA.IsActive)
                    {
                        var journal = ServiceLocator.AnalysisService.GetJournal(designSection, dA);
                        if (journal != null)
                        {
                            journals.Add(journal);
                            des_assum_for_found_Journal.Add(dA.Name);
                        }
                    }
                }
                if (journals.Count > 0)
                {
                    var dataMatrix = new DataMatrix();
                    dataMatrix.Columns = new List<MatrixColumn>();
                    dataMatrix.Rows = new List<object[]>();
                    dataMatrix.Columns.Add(new MatrixColumn());
                    foreach (JournalEntry je in journals[0].EntryList)
                    {
                        dataMatrix.Columns.Add(new MatrixColumn() { Name = je.Step.Trim() });
                    }
                    foreach (Journal journal in journals)
                    {
                        object[] rowdata = new object[journal.EntryList.Count + 1];
                        // journals and des_assum_for_found_Journal are filled together, so the
                        // same index yields the matching design assumption name.
                        rowdata[0] = des_assum_for_found_Journal[journals.IndexOf(journal)];
                        int i = 1;
                        foreach (JournalEntry je in journal.EntryList)
                        {
                            // Entry i corresponds to stage index i - 1. For example, with
                            // active_stage = 2 the entry at i = 3 is checked, and a value of " No
                            // " sets the not-converged status.
                            if (i == active_stage + 1 && je.Convergence.Trim().ToLower() != "yes")
                            {
                                this.StageStatus = ParatiePlusLocalization.AnalysisToolRes.StageStatus_DoesNotConverge;
                            }
                            rowdata[i++] = je.Convergence.Trim();
                        }
                        dataMatrix.Rows.Add(rowdata);
                    }
                    this.JournalResult = dataMatrix;
                    CreateSummaryGrid();
                }
            }
        }

        /// <summary>
        /// Rebuilds StatusGrid's columns by hand. dtDesignAssumptions holds the name plus one
        /// "Stage n" string column for each journal column after the first, and it is passed to the
        /// cell template selector. dtDesignAssumptionsFake holds only the names and becomes the
        /// grid's items source, so the stage cells are rendered by the selector rather than bound.
        /// </summary>
        private void CreateSummaryGrid()
        {
            analysisToolView.StatusGrid.CanUserAddRows = false;
            analysisToolView.StatusGrid.AutoGenerateColumns = false;
            analysisToolView.StatusGrid.Columns.Clear();

            DataTable dtDesignAssumptions = new DataTable();
            DataTable dtDesignAssumptionsFake = new DataTable();

            
            DataColumn column0 = new DataColumn("Design Assumption", typeof(string));
            DataColumn column0Fake = new DataColumn("Design Assumption", typeof(string));
            dtDesignAssumptions.Columns.Add(column0);
            dtDesignAssumptionsFake.Columns.Add(column0Fake);


            // One string column per journal step. For example, a JournalResult with 4 columns
            // yields "Stage 1" to "Stage 3".
            for (int i = 1; i < this.JournalResult.Columns.Count; i++)
            {
                DataColumn column = new DataColumn("Stage " + i.ToString(), typeof(string));
                dtDesignAssumptions.Columns.Add(column);
            }
            foreach (var row in this.JournalResult.Rows)
            {
                var dr = dtDesignAssumptions.NewRow();
                var drFake = dtDesignAssumptionsFake.NewRow();

                // Both tables get the name, so their rows line up one to one with
                // JournalResult.Rows.
                dr["Design Assumption"] = row[0];
                drFake["Design Assumption"] = row[0];

                // Starts at 1 because row[0] is the name. Entries beyond the journal's first
                // entry list have no column in the table and are skipped.
                for (int i = 1; i < row.Count() && i < this.JournalResult.Columns.Count; i++)
                {
                    string colname = "Stage " + i.ToString();
                    dr[colname] = row[i];
                }
                dtDesignAssumptions.Rows.Add(dr);
                dtDesignAssumptionsFake.Rows.Add(drFake);

            }
            analysisToolView.StatusGrid.DataContext = dtDesignAssumptionsFake;
            analysisToolView.StatusGrid.ItemsSource = dtDesignAssumptionsFake.DefaultView;

            analysisToolView.StatusGrid.MouseDown += StatusGrid_MouseDown;







            // The only bound column. It reads the "Design Assumption" field of each row of the
            // names-only table.
            var DesignAssumptionColumn = new DataGridTextColumn();
            DesignAssumptionColumn.Header = "Design Assumption";
            DesignAssumptionColumn.Binding = new Binding("Design Assumption");
            DesignAssumptionColumn.IsReadOnly = true;
            analysisToolView.StatusGrid.Columns.Add(DesignAssumptionColumn);

            // Index 0 is the unnamed name column and is skipped. Each later index n gets a header
            // made of the name of stage n - 1 in StageList, a newline, padding and "(n)". Columns
            // beyond the stage count are headed "Zombie" with six spaces. For example, a stage
            // named "Excavation" at n = 3 gives add = (10 + 3) / 2 = 6, so six spaces then "(3)".
            int index = 0;
            foreach (MatrixColumn col in this.JournalResult.Columns)
            {
                if (index == 0)
                {
                    index++;
                    continue;
                }
                var DataGridTemplateColumn_Temp = new DataGridTemplateColumn();

                int add = 0;
                
                if (index <= stage.Parent.StageList.Count)
                {
                    DataGridTemplateColumn_Temp.Header = stage.Parent.StageList[index - 1].Name + "\n";
                    add = (stage.Parent.StageList[index - 1].Name.Length + ("(" + index.ToString() + ")").Length) / 2;
                }
                else
                {
                    DataGridTemplateColumn_Temp.Header = "Zombie" + "\n";
                    add = 6;
                }

                if (add > 0)
                    DataGridTemplateColumn_Temp.Header += " ".PadLeft(add);

                DataGridTemplateColumn_Temp.Header += "(" + index.ToString() + ")";
                DataGridTemplateColumn_Temp.IsReadOnly = true;
                // The selector receives the full table and this index, which equals the number in
                // the matching "Stage n" column.
                DataGridTemplateColumn_Temp.CellTemplateSelector = new StatusImageDataTemplateSelector(this.analysisToolView, dtDesignAssumptions, index);
                index++;
                analysisToolView.StatusGrid.Columns.Add(DataGridTemplateColumn_Temp);
            }
            // Bolding needs the rows of the rebuilt grid, so it runs after all columns have been
            // added.
            SetCurrentDesignAssumption();
        }

        /// <summary>
        /// On a left double-click, the selected index is looked up in JournalResult.Rows. This
        /// lines up with the grid because both come from the same rows in the same order. The last
        /// design assumption with that name becomes current, and no match leaves the current one
        /// unchanged.
        /// </summary>
        private void StatusGrid_MouseDown(object o, System.Windows.Input.MouseButtonEventArgs args)
        {
            if (args.LeftButton == System.Windows.Input.MouseButtonState.Pressed && args.ClickCount == 2)
            {
                // Double click click
                var selectedItem = analysisToolView.StatusGrid.SelectedIndex;
                if (selectedItem >= 0)
                {
                    var da = this.JournalResult.Rows[selectedItem][0].ToString();
                    DesignAssumption daEnt = null;
                    foreach (var designAssumption in stage.Parent.DesignAssumptionList)
                    {
                        if (designAssumption.Name == da)
                        {
                            daEnt = designAssumption;
                        }
                    }
                    if (daEnt != null)
                    {
                        ServiceLocator.ApplicationService.CurrentDesignAssumption = daEnt;
                    }

                }
            }
        }

        /// <summary>
        /// Bolds the first cell of the row whose name equals the current design assumption's name
        /// and sets the other rows to normal weight. UpdateLayout makes the grid generate row
        /// containers first. Rows that still have no container are skipped, as are rows whose first
        /// cell text is empty. It returns early when there is no journal. A current design
        /// assumption is required once rows exist, because its Name is read.
        /// </summary>
        public void SetCurrentDesignAssumption()
        {
            if (this.JournalResult == null || this.JournalResult.Rows == null)
            {
                return;
            }

            this.analysisToolView.StatusGrid.UpdateLayout();
            int row_count = analysisToolView.StatusGrid.Items.Count;
            for (int r = 0; r < row_count; r++)
            {
                DataGridRow row = this.analysisToolView.StatusGrid.ItemContainerGenerator.ContainerFromIndex(r) as DataGridRow;
                if (row == null)
                    continue;
                var presenter = QuickToolViewModel.GetVisualChild<DataGridCellsPresenter>(row);

                var cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(0);

                if ((cell.Content as TextBlock).Text == string.Empty)
                    continue;
            
                if (ServiceLocator.ApplicationService.CurrentDesignAssumption.Name == this.JournalResult.Rows[r][0].ToString())
                {
                    cell.FontWeight = FontWeights.Bold;
                }
                else
                {
                    cell.FontWeight = FontWeights.Normal;
                }
                    
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree. Each child is tested, then its descendants, and
        /// the first match in that order is returned, or null when there is none. For example,
        /// called on a DataGridRow it returns the first DataGridCellsPresenter found beneath it.
        /// </summary>
        public static T? GetVisualChild<T>(Visual parent) where T : Visual
        {
            T? child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }


        private void ClearAnalysisJournal()
        {
            // Setting null through the property notifies bindings. SetCurrentDesignAssumption then
            // returns early instead of touching the grid.
            this.JournalResult = null;
        }

        #endregion

        /// <summary>
        /// Shared log4net logger used by the commands and message handlers.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(QuickToolViewModel));
    }
}
