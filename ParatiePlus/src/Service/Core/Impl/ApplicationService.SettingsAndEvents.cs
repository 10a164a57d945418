/*
 * Keeps result-graph scale state, graphic display toggles and user settings in step with the
 * model, and tells the rest of the application about changes through WeakReferenceMessenger. Each
 * toggle setter writes its backing field and the matching GraphicOptions flag, then sends a MODIFY
 * UserRequestTO so listeners can redraw. The event handlers react to design-section, analysis,
 * user-request, project, stage and design-assumption messages by changing the selection, resetting
 * scale data or re-checking the envelope configuration. Settings loading falls back to a default
 * on any exception and then pushes the unit system and language into the environment. The
 * screenshot methods render the current stage view to JPEG, write it to disk and can send it to a
 * printer.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using ParatiePlus.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

using SearchOption = System.IO.SearchOption;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ApplicationService : IApplicationService
    {
        #region Private Methods

        //resetto il result info scale delle graph (se non sono pinnate)
        private void ResetInfoScale()
        {
            // Pruning runs before the pin check, so scale entries for elements that have left the
            // current design section are dropped even when the user has pinned the graph scales.
            RemoveScaleInformationForMissingWallElements();
            RemoveScaleInformationForMissingCombinedWallElements();

            // When scales are pinned, the surviving per-result factors, the summary view info and
            // the slab summary are all kept as they are.
            if (!PinGraphsScale)
            {
                // ParatieViewInfo is walked as three nested keyed levels through ValueAt, and
                // every leaf has its value-to-x factor reset; no entries are removed by this loop.
                for (var j = 0; j < ParatieViewInfo.Count; j++)
                    for (var k = 0; k < ParatieViewInfo.ValueAt(j).Count; k++)
                        for (var i = 0; i < ParatieViewInfo.ValueAt(j).ValueAt(k).Count; i++)
                            ParatieViewInfo.ValueAt(j).ValueAt(k).ValueAt(i).ResetValueToXFactor();

                // Summary scale info is cleared outright rather than reset entry by entry.
                ParatieSummaryViewInfo.Clear();
            }

            // The slab summary is discarded only when scales are not pinned; the null check only
            // avoids a redundant assignment.
            if (SlabResultViewInfoSummary != null && !PinGraphsScale)
                SlabResultViewInfoSummary = null;
        }

        /// <summary>
        /// Builds the list of WallElement Ids in the current stage's design section and hands it to
        /// RemoveMissingElements for each of four wall result types. With no current stage, nothing
        /// is touched.
        /// </summary>
        public void RemoveScaleInformationForMissingWallElements()
        {
            //eseguo la cancellazione solo se sono attive una Stage e 
            //relativa DesignSection
            if (CurrentStage != null)
            {
                // The stage's Parent is used as the design section and is dereferenced without a
                // check, so a current stage must always have a parent here.
                var designSection = CurrentStage.Parent;
                var structuralElementIds = new List<int>();
                foreach (var structuralElement in designSection.StructuralElementList)
                {
                    // The as-cast yields null for any element that is not a WallElement, so those
                    // elements add no Id to the list.
                    var wall = structuralElement as ParatiePlusModel.Model.ModelObject.WallElement;

                    if (wall != null)
                    {
                        structuralElementIds.Add(wall.Id);
                    }
                }

                // The same Id list is applied to each wall result type; result types not named in
                // these four calls are left alone by this method.
                ParatieViewInfo.RemoveMissingElements(ParatieAnalysis.Result.ResultType.DISPLACEMENT, structuralElementIds);
                ParatieViewInfo.RemoveMissingElements(ParatieAnalysis.Result.ResultType.BEAM_SHEAR,    structuralElementIds);
                ParatieViewInfo.RemoveMissingElements(ParatieAnalysis.Result.ResultType.BEAM_MOMENT,           structuralElementIds);
                ParatieViewInfo.RemoveMissingElements(ParatieAnalysis.Result.ResultType.SOIL_FORCE, structuralElementIds);
            }
        }

        /// <summary>
        /// Same pattern as the wall version, but it collects CombinedWallElement Ids and applies
        /// them to seven combined-wall result types. It does nothing when there is no current
        /// stage.
        /// </summary>
        public void RemoveScaleInformationForMissingCombinedWallElements()
        {
            //eseguo la cancellazione solo se sono attive una Stage e 
            //relativa DesignSection
            if (CurrentStage != null)
            {
                var designSection = CurrentStage.Parent;
                var structuralElementIds = new List<int>();
                foreach (var structuralElement in designSection.StructuralElementList)
                {
                    // Elements that are not CombinedWallElement come back null from the cast and
                    // are skipped.
                    var wall = structuralElement as ParatiePlusModel.Model.ModelObject.CombinedWallElement;

                    if (wall != null)
                    {
                        structuralElementIds.Add(wall.Id);
                    }
                }

                ParatieViewInfo.RemoveMissingElements(ParatieAnalysis.Result.ResultType.AXIAL_LEFT_LEG,    structuralElementIds);
                ParatieViewInfo.RemoveMissingElements(ParatieAnalysis.Result.ResultType.CWALL_MOMENT,    structuralElementIds);
                ParatieViewInfo.RemoveMissingElements(ParatieAnalysis.Result.ResultType.AXIAL_RIGHT_LEG,   structuralElementIds);
                ParatieViewInfo.RemoveMissingElements(ParatieAnalysis.Result.ResultType.ONE_LEG_MOMENT,   structuralElementIds);
                ParatieViewInfo.RemoveMissingElements(ParatieAnalysis.Result.ResultType.JOINT_UNIT_SHEAR_FORCE,    structuralElementIds);
                ParatieViewInfo.RemoveMissingElements(ParatieAnalysis.Result.ResultType.ONE_LEG_SHEAR, structuralElementIds);
                // SETTLEMENT entries are checked against combined-wall Ids here, not against the
                // plain wall Ids gathered by the sibling method.
                ParatieViewInfo.RemoveMissingElements(ParatieAnalysis.Result.ResultType.SETTLEMENT, structuralElementIds);
            }
        }

        #endregion Private Methods

        #region Public Properties

        #region GraphicOptions setters

        /// <summary>
        /// Every toggle in this region follows one pattern. It compares with the backing field,
        /// stores the value, mirrors it into GraphicOptions and broadcasts a MODIFY request
        /// carrying its own request type. Assigning the current value again sends nothing.
        /// </summary>
        public bool ShowResultSettlementPPLUS
        {
            get => _showResultSettlementPPLUS;
            set
            {
                if (_showResultSettlementPPLUS != value)
                {
                    _showResultSettlementPPLUS = value;
                    // GraphicOptions is updated before the message is sent, so any receiver that
                    // reads it while handling the message already sees the new value.
                    GraphicOptions.DrawSettlementPPLUS = value;

                    var ursTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SETTLEMENT_PPLUS);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SETTLEMENT_PPLUS) - MODIFY");
                    // WeakReferenceMessenger.Send delivers synchronously, so every registered
                    // recipient has run by the time the setter returns.
                    WeakReferenceMessenger.Default.Send(new Event.Event<TransferObject.UserRequestTO>(Event.EventType.MODIFY, ursTO));
                }
            }
        }

        public bool ShowResultSettlementBooneWestland
        {
            get => _showResultSettlementBooneWestland;
            set
            {
                if (_showResultSettlementBooneWestland != value)
                {
                    _showResultSettlementBooneWestland = value;
                    // This flag is separate from the PPLUS settlement flag, so either settlement
                    // result can be switched on or off on its own.
                    GraphicOptions.DrawSettlementBooneWestland = value;

                    var ursTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SETTLEMENT_BOONEWESTLAND);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SETTLEMENT_BOONEWESTLAND) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event.Event<TransferObject.UserRequestTO>(Event.EventType.MODIFY, ursTO));
                }
            }
        }

        public bool ShowSeepageIsoExcessPressures
        {
            get => _showSeepageIsoExcessPressures;
            set
            {
                if (_showSeepageIsoExcessPressures != value)
                {
                    _showSeepageIsoExcessPressures = value;
                    // Excess and total seepage pressures have separate flags and request types, so
                    // each can be shown without the other.
                    GraphicOptions.DrawSeepageIsoExcessPressures = value;

                    var ursTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SEEPAGE_EXCESS_PRESSURES);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SEEPAGE_EXCESS_PRESSURES) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event.Event<TransferObject.UserRequestTO>(Event.EventType.MODIFY, ursTO));
                }
            }
        }

        public bool ShowSeepageIsoTotalPressures
        {
            get => _showSeepageIsoTotalPressures;
            set
            {
                if (_showSeepageIsoTotalPressures != value)
                {
                    _showSeepageIsoTotalPressures = value;
                    GraphicOptions.DrawSeepageIsoTotalPressures = value;

                    var ursTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SEEPAGE_TOTAL_PRESSURES);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SEEPAGE_TOTAL_PRESSURES) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event.Event<TransferObject.UserRequestTO>(Event.EventType.MODIFY, ursTO));
                }
            }
        }

        public bool ShowSeepageContourPressures
        {
            get => _showSeepageContourPressures;
            set
            {
                if (_showSeepageContourPressures != value)
                {
                    _showSeepageContourPressures = value;
                    // Contour display is a flag of its own, separate from the excess and total
                    // pressure flags.
                    GraphicOptions.DrawSeepageContourPressures = value;

                    var ursTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SEEPAGE_CONTOUR_PRESSURES);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SEEPAGE_CONTOUR_PRESSURES) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event.Event<TransferObject.UserRequestTO>(Event.EventType.MODIFY, ursTO));
                }
            }
        }

        public bool ShowSeepageArrows
        {
            get => _showSeepageArrows;
            set
            {
                if (_showSeepageArrows != value)
                {
                    _showSeepageArrows = value;
                    GraphicOptions.DrawSeepageArrows = value;

                    var ursTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SEEPAGE_ARROWS);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SEEPAGE_ARROWS) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event.Event<TransferObject.UserRequestTO>(Event.EventType.MODIFY, ursTO));
                }
            }
        }

        public bool ShowSeepageMesh
        {
            get => _showSeepageMesh;
            set
            {
                if (_showSeepageMesh != value)
                {
                    _showSeepageMesh = value;
                    // The mesh toggle only changes GraphicOptions and notifies listeners; it does
                    // not rebuild anything here.
                    GraphicOptions.DrawSeepageMesh = value;

                    var ursTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SEEPAGE_MESH);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SEEPAGE_MESH) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event.Event<TransferObject.UserRequestTO>(Event.EventType.MODIFY, ursTO));
                }
            }
        }

        public bool ShowSpanBucklingResultRatioSum
        {
            get => _showSpanBucklingResultRatioSum;
            set
            {
                if (_showSpanBucklingResultRatioSum != value)
                {
                    _showSpanBucklingResultRatioSum = value;
                    // The GraphicOptions flag written here is DrawSpanBucklingResult, even though
                    // the property is named after the ratio sum.
                    GraphicOptions.DrawSpanBucklingResult = value;

                    var ursTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SPAN_BUCKLING_RATIO);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SPAN_BUCKLING_RATIO) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event.Event<TransferObject.UserRequestTO>(Event.EventType.MODIFY, ursTO));
                }
            }
        }

        public bool ShowSpanLateralBucklingResultRatioSum
        {
            get => _showSpanLateralBucklingResultRatioSum;
            set
            {
                if (_showSpanLateralBucklingResultRatioSum != value)
                {
                    _showSpanLateralBucklingResultRatioSum = value;
                    // This setter writes DrawSpanLateralResult, a different flag from the
                    // span-buckling toggle above.
                    GraphicOptions.DrawSpanLateralResult = value;

                    var ursTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SPAN_LATERAL_BUCKLING_RATIO);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SPAN_LATERAL_BUCKLING_RATIO) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event.Event<TransferObject.UserRequestTO>(Event.EventType.MODIFY, ursTO));
                }
            }
        }
        #endregion GraphicOptions setters

        /// <summary>
        /// ResetInfoScale and the Remove methods read this nested scale store without a null check,
        /// so it must be assigned before any of them runs.
        /// </summary>
        public ViewInfo ParatieViewInfo { get; set; }

        /// <summary>
        /// Emptied by ResetInfoScale whenever scales are not pinned.
        /// </summary>
        public SummaryViewInfo ParatieSummaryViewInfo { get; set; }

        /// <summary>
        /// A plain auto-property with no logic; it is never read or written in this file.
        /// </summary>
        public RememberResults MenuRememberResults { get; set; }

        #region CELA PARIETAL CROSS-SECTION ELEMENTS ENVELOPE VALUES

        /// <summary>
        /// Lazy getter: the first read after construction, or after a null assignment, creates an
        /// instance with DeltaX 0 and ValueToXFactor 5.0. Callers therefore never get null. The
        /// seven similar properties below share this behaviour.
        /// </summary>
        public TransferObject.ParatieResultViewInfo ParatieResultViewInfoWireL
        {
            get
            {
                if (_paratieResultViewInfoWireL == null)
                {
                    _paratieResultViewInfoWireL = new TransferObject.ParatieResultViewInfo();
                    _paratieResultViewInfoWireL.DeltaX = 0.0;
                    _paratieResultViewInfoWireL.ValueToXFactor = 5.0;
                }

                return _paratieResultViewInfoWireL;
            }
            // Assigning null resets this scale to the default the next time the getter runs.
            set => _paratieResultViewInfoWireL = value;
        }

        /// <summary>
        /// Right-hand counterpart with its own instance, so left and right scales can change
        /// independently.
        /// </summary>
        public TransferObject.ParatieResultViewInfo ParatieResultViewInfoWireR
        {
            get
            {
                if (_paratieResultViewInfoWireR == null)
                {
                    _paratieResultViewInfoWireR = new TransferObject.ParatieResultViewInfo();
                    _paratieResultViewInfoWireR.DeltaX = 0.0;
                    _paratieResultViewInfoWireR.ValueToXFactor = 5.0;
                }

                return _paratieResultViewInfoWireR;
            }
            set => _paratieResultViewInfoWireR = value;
        }

        /// <summary>
        /// Same lazy default of DeltaX 0 and factor 5.0, applied to the Cela left element.
        /// </summary>
        public TransferObject.ParatieResultViewInfo ParatieResultViewInfoCelaL
        {
            get
            {
                if (_paratieResultViewInfoCelaL == null)
                {
                    _paratieResultViewInfoCelaL = new TransferObject.ParatieResultViewInfo();
                    _paratieResultViewInfoCelaL.DeltaX = 0.0;
                    _paratieResultViewInfoCelaL.ValueToXFactor = 5.0;
                }

                return _paratieResultViewInfoCelaL;
            }
            set => _paratieResultViewInfoCelaL = value;
        }

        /// <summary>
        /// Right-hand Cela scale, kept separate from the left one.
        /// </summary>
        public TransferObject.ParatieResultViewInfo ParatieResultViewInfoCelaR
        {
            get
            {
                if (_paratieResultViewInfoCelaR == null)
                {
                    _paratieResultViewInfoCelaR = new TransferObject.ParatieResultViewInfo();
                    _paratieResultViewInfoCelaR.DeltaX = 0.0;
                    _paratieResultViewInfoCelaR.ValueToXFactor = 5.0;
                }

                return _paratieResultViewInfoCelaR;
            }
            set => _paratieResultViewInfoCelaR = value;
        }

        /// <summary>
        /// Lazy default scale for the annular ring, left side.
        /// </summary>
        public TransferObject.ParatieResultViewInfo ParatieResultViewInfoAnnularRingL
        {
            get
            {
                if (_paratieResultViewInfoAnnularRingL == null)
                {
                    _paratieResultViewInfoAnnularRingL = new TransferObject.ParatieResultViewInfo();
                    _paratieResultViewInfoAnnularRingL.DeltaX = 0.0;
                    _paratieResultViewInfoAnnularRingL.ValueToXFactor = 5.0;
                }

                return _paratieResultViewInfoAnnularRingL;
            }
            set => _paratieResultViewInfoAnnularRingL = value;
        }

        /// <summary>
        /// Lazy default scale for the annular ring, right side.
        /// </summary>
        public TransferObject.ParatieResultViewInfo ParatieResultViewInfoAnnularRingR
        {
            get
            {
                if (_paratieResultViewInfoAnnularRingR == null)
                {
                    _paratieResultViewInfoAnnularRingR = new TransferObject.ParatieResultViewInfo();
                    _paratieResultViewInfoAnnularRingR.DeltaX = 0.0;
                    _paratieResultViewInfoAnnularRingR.ValueToXFactor = 5.0;
                }

                return _paratieResultViewInfoAnnularRingR;
            }
            set => _paratieResultViewInfoAnnularRingR = value;
        }

        /// <summary>
        /// Lazy default scale for the Trus element, left side.
        /// </summary>
        public TransferObject.ParatieResultViewInfo ParatieResultViewInfoTrusL
        {
            get
            {
                if (_paratieResultViewInfoTrusL == null)
                {
                    _paratieResultViewInfoTrusL = new TransferObject.ParatieResultViewInfo();
                    _paratieResultViewInfoTrusL.DeltaX = 0.0;
                    _paratieResultViewInfoTrusL.ValueToXFactor = 5.0;
                }

                return _paratieResultViewInfoTrusL;
            }
            set => _paratieResultViewInfoTrusL = value;
        }

        /// <summary>
        /// Lazy default scale for the Trus element, right side; it is a separate instance from the
        /// left one.
        /// </summary>
        public TransferObject.ParatieResultViewInfo ParatieResultViewInfoTrusR
        {
            get
            {
                if (_paratieResultViewInfoTrusR == null)
                {
                    _paratieResultViewInfoTrusR = new TransferObject.ParatieResultViewInfo();
                    _paratieResultViewInfoTrusR.DeltaX = 0.0;
                    _paratieResultViewInfoTrusR.ValueToXFactor = 5.0;
                }

                return _paratieResultViewInfoTrusR;
            }
            set => _paratieResultViewInfoTrusR = value;
        }

        #endregion

        public TransferObject.FoSContourLegendViewInfo FoSContourLegendViewInfo { get; set; }

        public TransferObject.SoilTableSummaryViewInfo SoilTableSummaryViewInfo { get; set; }

        public bool DesignVerificationRequested { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Sends an ADD event, not MODIFY, with the FIT_TO_VIEW request; receivers tell requests
        /// apart by both event type and request type.
        /// </summary>
        public void FitToView()
        {
            var ursTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.FIT_TO_VIEW);
            logger.Debug("EVENT SND - UserRequestTO (FIT_TO_VIEW) - ADD");
            WeakReferenceMessenger.Default.Send(new Event.Event<TransferObject.UserRequestTO>(Event.EventType.ADD, ursTO));
        }

        /// <summary>
        /// Afterwards Setting holds either the loaded settings or a default set, and in both cases
        /// the unit system and language are applied from it.
        /// </summary>
        public void LoadSettings()
        {
            logger.Debug("------->Load Settings<--------");
            try
            {
                // Any exception from loading, including a missing or unreadable settings store,
                // leads to the catch branch below.
                Setting = Settings.SettingsManager.LoadSettings();
            }
            catch (Exception ex)
            {
                //errore nel caricamento, creo un default setting
                logger.Error("Error loading settings", ex);
                var caption = ParatiePlusLocalization.SystemErrorsRes.SettingsLoadError_Caption;
                // The message box is modal, so the default setting is created only after the user
                // dismisses the error.
                System.Windows.MessageBox.Show(ParatiePlusLocalization.SystemErrorsRes.SettingsLoadError_Message, caption,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                Setting = Settings.SettingsManager.CreateDefaultSetting();
            }
            //aggiorno le Uom del modello in base al Setting
            ParatiePlusModel.Model.Environment.CurrentUomSystem = Setting.DefaultUom;
            // This runs on both the success path and the fallback path, so the UI language always
            // follows the active Setting.
            Util.LanguageHandler.SetLanguage(Setting.DefaultLanguage);
            logger.Debug(" Settings loaded");
        }

        /// <summary>
        /// Failures are logged and shown to the user but not rethrown, so callers carry on with the
        /// in-memory Setting unchanged.
        /// </summary>
        public void SaveSettings()
        {
            logger.Debug("------->Save Settings<--------");
            try
            {
                Settings.SettingsManager.SaveSettings(Setting);
            }
            catch (Exception ex)
            {
                logger.Error("cannot save settings", ex);
                var caption = ParatiePlusLocalization.SystemErrorsRes.SettingsSaveError_Caption;
                System.Windows.MessageBox.Show(ParatiePlusLocalization.SystemErrorsRes.SettingsSaveError_Message, caption,
                                MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Replaces Setting in memory only. Unlike LoadSettings, it does not persist anything or
        /// reapply the unit system or language.
        /// </summary>
        public void ResetSettings()
        {
            //aggiorno il Setting
            Setting = Settings.SettingsManager.CreateDefaultSetting();
        }

        /// <summary>
        /// Setting must already be non-null. The language is stored in Setting, which is persisted
        /// only when SaveSettings runs. It is applied at once and then broadcast as LANGUAGE_CHANGE
        /// so views can refresh their text.
        /// </summary>
        public void SetLanguage(KeyValuePair<string, string> language)
        {
            Setting.DefaultLanguage = language;
            Util.LanguageHandler.SetLanguage(language);

            var urTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.LANGUAGE_CHANGE);
            logger.Debug("EVENT SND - UserRequestTO (LANGUAGE_CHANGE) - ADD");
            WeakReferenceMessenger.Default.Send(new Event.Event<TransferObject.UserRequestTO>(Event.EventType.MODIFY, urTO));

        }

        #endregion Public Methods

        #region Handle Event

        /// <summary>
        /// Only ADD is acted on: the new design section becomes the current selection. Other event
        /// types are just logged.
        /// </summary>
        private void DesignSectionEventHandler(object recipient, Event.Event<ParatiePlusModel.Model.ModelObject.DesignSection> e)
        {
            if (e.Type == Event.EventType.ADD)
            {
                logger.Debug("EVENT RCV - DesignSectionEventHandler - ADD done");
                CurrentSelection = new TransferObject.CurrentSelection(e.Target);
            }
            else
                logger.Debug("EVENT RCV - DesignSectionEventHandler - Unknown case");
        }

        /// <summary>
        /// Every analysis lifecycle event except RESULT_READ and unknown types re-checks the
        /// envelope configuration, so it stays valid when results appear, fail or go away.
        /// </summary>
        private void AnalysisEventHandler(object recipient, Event.AnalysisEvent<TransferObject.AnalysisMessageTO> e)
        {
            var dpa = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            switch (e.Type)
            {
                case Event.AnalysisEventType.START:
                    CheckForEnvelopeConfigurationConsistency();
                    break;

                case Event.AnalysisEventType.FINISH:
                case Event.AnalysisEventType.FINISH_WITH_ERRORS:
                case Event.AnalysisEventType.ABORT:
                case Event.AnalysisEventType.RESULT_LOADED:
                    CheckForEnvelopeConfigurationConsistency();
                    break;

                // On invalidation the scales are reset first, which includes pruning entries for
                // removed elements, and only then is the envelope configuration checked.
                case Event.AnalysisEventType.INVALIDATED:
                    ResetInfoScale();
                    CheckForEnvelopeConfigurationConsistency();
                    break;

                case Event.AnalysisEventType.RESULT_READ:
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Only a MODIFY event with UOM_CHANGE is handled; every other user request reaching this
        /// handler is ignored.
        /// </summary>
        private void UserEventHndler(object recipient, Event.Event<TransferObject.UserRequestTO> e)
        {
            if (e.Type == Event.EventType.MODIFY && e.Target.UserRequestType == TransferObject.UserRequestTypeEnum.UOM_CHANGE)
            {
                logger.Debug("EVENT RCV - UserRequestTO (UOM_CHANGE) - MODIFY");
                //update Uom in Settings
                UpdateUom();
            }
        }

        /// <summary>
        /// Only project deletion is handled, by resetting the application state; other project
        /// events are ignored.
        /// </summary>
        private void ProjectEventHandler(object recipient, Event.Event<ParatiePlusModel.Model.ModelObject.Project> e)
        {
            if (e.Type == Event.EventType.DELETE)
            {
                //chiudo l'applicazione
                logger.Debug("EVENT RCV - Event (Project) - DELETE");
                ResetApplicationAfterClose();
            }
        }

        /// <summary>
        /// JustVSP changes only on a MODIFY event with a non-null target whose flag differs from
        /// the current value, and a log line is written only when it changes.
        /// </summary>
        private void ProjectInfoEventHandler(object recipient, Event.Event<ParatiePlusModel.Model.ModelObject.ProjectInfo> e)
        {
            if (e.Type == Event.EventType.MODIFY)
            {
                var pri = e.Target;

                if (pri != null && JustVSP != pri.JustSlopeStabilityProject)
                {
                    JustVSP = pri.JustSlopeStabilityProject;
                    logger.Debug("EVENT RCV - Event (ProjectInfo) - MODIFY");
                }
            }
        }

        /// <summary>
        /// Removing a stage can leave the envelope configuration referring to it, so deletion
        /// triggers a consistency check.
        /// </summary>
        private void StageEventHandler(object recipient, Event.Event<ParatiePlusModel.Model.ModelObject.Stage> e)
        {
            if (e.Type == Event.EventType.DELETE)
                CheckForEnvelopeConfigurationConsistency();
        }

        /// <summary>
        /// Deleting a design assumption triggers the same consistency check as deleting a stage.
        /// </summary>
        private void DesignAssumptionEventHandler(object recipient, Event.Event<ParatiePlusModel.Model.ModelObject.DesignAssumption> e)
        {
            if (e.Type == Event.EventType.DELETE)
                CheckForEnvelopeConfigurationConsistency();
        }
        #endregion Handle Event

        #region Screenshot

        /// <summary>
        /// Scales the current stage view to fit a 200 by 100 box while keeping its aspect ratio.
        /// For example, a view of 800 by 300 gives ratios 0.25 and 0.333; the smaller, 0.25, is
        /// used, so the image is 200 by 75.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags =System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        public void TakeThumbnail(string imgFile)
        {
            // Returns early when there is no current stage view, and nothing is written.
            var sv = ServiceLocator.Provider.GetRequiredService<UI.ViewModel.MainViewModel>()?.GetCurrentStageView();
            if (sv == null) return;

            var imgWidth = 200;
            var imgHeight = 100;
            // ActualWidth and ActualHeight are doubles, so these are floating-point divisions.
            var ratioWidth = imgWidth / sv.ActualWidth;
            var ratioHeight = imgHeight / sv.ActualHeight;
            // Taking the smaller ratio keeps both sides inside the box; the other side comes out
            // shorter than its limit.
            var imgRatio = Math.Min(ratioWidth, ratioHeight);
            var jpgStream = ServiceLocator.GraphicService.GetJpgImage(sv, imgRatio, 90, true);
            // A null path falls back to thumbnail.jpg relative to the working directory.
            // FileMode.Create overwrites any existing file.
            using (var fs = new FileStream(imgFile ?? "thumbnail.jpg", FileMode.Create, FileAccess.ReadWrite))
            {
                using (var binWriter = new BinaryWriter(fs))
                {
                    // The image data returned by the graphic service is written through the
                    // BinaryWriter in a single call.
                    binWriter.Write(jpgStream);
                }
            }
        }

        /// <summary>
        /// Full-size capture at scale 1.0, always written to SCREENSHOT.jpg in the working
        /// directory and overwriting the previous capture.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        public void TakeScreenshot()
        {
            var sv = ServiceLocator.Provider.GetRequiredService<UI.ViewModel.MainViewModel>()?.GetCurrentStageView();
            if (sv == null)
                return;

            var jpgStream = ServiceLocator.GraphicService.GetJpgImage(sv, 1.0, 90, true);
            using (var fs = new FileStream("SCREENSHOT.jpg", FileMode.Create, FileAccess.ReadWrite))
            {
                using (var binWriter = new BinaryWriter(fs))
                {
                    binWriter.Write(jpgStream);
                }
            }
        }


        /// <summary>
        /// Needs both an open project and a current stage view. It writes the same SCREENSHOT.jpg
        /// as TakeScreenshot and then offers to print.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        public void PrintScreenshot()
        {
            var sv = ServiceLocator.Provider.GetRequiredService<UI.ViewModel.MainViewModel>()?.GetCurrentStageView();
            // With no project or no view, the method returns before writing a file or showing the
            // dialog.
            if (ServiceLocator.MainModelService.GetProject() == null || sv == null)
                return;


            var jpgStream = ServiceLocator.GraphicService.GetJpgImage(sv, 1.0, 90, true);
            using (var fs = new FileStream("SCREENSHOT.jpg", FileMode.Create, FileAccess.ReadWrite))
            {
                using (var binWriter = new BinaryWriter(fs))
                {
                    binWriter.Write(jpgStream);
                }
            }

            // The using blocks above have already closed the file, so it is complete on disk
            // before printing starts.
            System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
            // PrintDocument raises PrintPage for each page during Print, so the PrintPage handler
            // does the drawing.
            pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(PrintPage);
            PrintDialog printDialog = new PrintDialog { Document = pd };
            var result = printDialog.ShowDialog();
            // Printing happens only when the user confirms the dialog; if they cancel, the
            // screenshot file stays on disk and nothing is printed.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                pd.Print();
            }
        }

        #endregion
    }
}
