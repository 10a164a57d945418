/*
 * Holds static state shared by every instance of ApplicationService and puts it back to starting
 * values. ResetApplication and ResetApplicationAfterClose clear undo history, selection, stage and
 * view info, and set display flags. Both also clear the results held by the analysis, verification
 * and slope stability services and invalidate filtration results; ResetInitialization reloads
 * settings before a full reset. CheckForEnvelopeConfigurationConsistency prunes stored envelope
 * pairs against the project's sections. The release-number methods split the dotted VersionNumber
 * that SetVersionNumber builds, and AddResultsCounter refuses once its counter reaches 4.
 */
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using ParatiePlus.UI.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using log4net;
using System.Linq;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusLocalization;
using System;
using System.Windows;
using ParatiePlus.Event;
using System.Diagnostics;
using CommunityToolkit.Mvvm.Messaging;
using QuaveVia;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ApplicationService : IApplicationService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ApplicationService));

        private static Stage _currentStage = null;

        private static DesignAssumption _currentDesignAssumption = null;

        /// <summary>
        /// Pairs of (design assumption Id, stage Id) for the envelope.
        /// CheckForEnvelopeConfigurationConsistency drops pairs that any design section lacks, and
        /// sets the field to null when none remain.
        /// </summary>
        private static List<Tuple<int, int>> _designAssumptionIdAndStageIdForEnvelope = null;

        /// <summary>
        /// Same Id pairing as the envelope list, each with a list of slope stability results
        /// attached.
        /// </summary>
        private static List<Tuple<int, int, List<SlopeStabilityResults>>> _designAssumptionIdAndStageIdForVsp = null;

        private static ReportOptions _reportOptions = null;

        /// <summary>
        /// Unlike the fields above, these two start as fresh objects rather than null.
        /// </summary>
        private static SoilSummaryOptionsTO _soilSummaryOptions = new SoilSummaryOptionsTO();

        private static SpringData2DEntity _datiSpringData2DEntity = new SpringData2DEntity();


        /// <summary>
        /// Rescales a force-per-length ratio between unit systems. It converts one unit of length
        /// and one unit of force from oldUom to newUom, then multiplies ratio by the force factor
        /// over the length factor. Example: a force factor of 1000 and a length factor of 1 turn a
        /// ratio of 2 into 2000. A converted force of 0 returns the ratio unchanged.
        /// </summary>
        private double UpdateHoopForceRatio(double ratio, UomSystemEnum oldUom, UomSystemEnum newUom)
        {
            PhysicalLength L = new PhysicalLength(1.0);
            PhysicalForce Force = new PhysicalForce(1.0);

            UomChangeManager.ChangeUomOnProperty(L, oldUom, newUom);
            UomChangeManager.ChangeUomOnProperty(Force, oldUom, newUom);

            if (Force.Value.Value != 0)
            {
                return ratio * (Force.Value.Value / L.Value.Value);
            }
            return ratio;
        }

        /// <summary>
        /// Same computation as UpdateHoopForceRatio: ratio times the converted force factor over
        /// the converted length factor.
        /// </summary>
        private double UpdateForceRatio(double ratio, UomSystemEnum oldUom, UomSystemEnum newUom)
        {
            PhysicalLength L = new PhysicalLength(1.0);
            PhysicalForce Force = new PhysicalForce(1.0);

            UomChangeManager.ChangeUomOnProperty(L, oldUom, newUom);
            UomChangeManager.ChangeUomOnProperty(Force, oldUom, newUom);

            if (Force.Value.Value != 0)
            {
                return ratio * (Force.Value.Value / L.Value.Value);
            }
            return ratio;
        }

        /// <summary>
        /// Scales by the force factor over a unit area factor instead of a length factor. Example:
        /// a force factor of 1000 and an area factor of 10 turn a ratio of 3 into 300.
        /// </summary>
        private double UpdatePressureRatio(double ratio, UomSystemEnum oldUom, UomSystemEnum newUom)
        {
            PhysicalArea L = new PhysicalArea(1.0);
            PhysicalForce Force = new PhysicalForce(1.0);

            UomChangeManager.ChangeUomOnProperty(L, oldUom, newUom);
            UomChangeManager.ChangeUomOnProperty(Force, oldUom, newUom);

            if (Force.Value.Value != 0)
            {
                return ratio * (Force.Value.Value / L.Value.Value);
            }
            return ratio;
        }

        /// <summary>
        /// Starts as an empty string; AutoSaveService calls SaveProcedure instead of SaveProject
        /// when this is empty.
        /// </summary>
        public string PathFileProject { get => _pathFileProject; set { _pathFileProject = value; } }
        /// <summary>
        /// Created on first read with DeltaX 0 and ValueToXFactor 5; assigning null makes the next
        /// read rebuild these defaults.
        /// </summary>
        public ParatieResultViewInfo ParatieResultViewInfoSlabL
        {
            get
            {
                if (_paratieResultViewInfoSlabL == null)
                {
                    _paratieResultViewInfoSlabL = new ParatieResultViewInfo();
                    _paratieResultViewInfoSlabL.DeltaX = 0;
                    _paratieResultViewInfoSlabL.ValueToXFactor = 5;
                }
                return _paratieResultViewInfoSlabL;
            }
            set { _paratieResultViewInfoSlabL = value; }
        }
        /// <summary>
        /// Same lazy defaults as ParatieResultViewInfoSlabL, kept in a separate instance.
        /// </summary>
        public ParatieResultViewInfo ParatieResultViewInfoSlabR
        {
            get
            {
                if (_paratieResultViewInfoSlabR == null)
                {
                    _paratieResultViewInfoSlabR = new ParatieResultViewInfo();
                    _paratieResultViewInfoSlabR.DeltaX = 0;
                    _paratieResultViewInfoSlabR.ValueToXFactor = 5;
                }
                return _paratieResultViewInfoSlabR;
            }
            set { _paratieResultViewInfoSlabR = value; }
        }
        /// <summary>
        /// Static display defaults, all true, shared by every instance; _pathFileProject backs
        /// PathFileProject.
        /// </summary>
        private static bool _showAlwaysGridResult = true;
        private static bool _showMaxMinOnResult = true;
        private static bool _showZoom1_1 = true;
        private static bool _showSoilSummaryTable = true;
        private static string _pathFileProject = string.Empty;

        /// <summary>
        /// Reloads settings, then runs the full ResetApplication, including its RESET_DIAGRAMS
        /// notification.
        /// </summary>
        public void ResetInitialization()
        {
            LoadSettings();
            ResetApplication();
        }

        /// <summary>
        /// ParatieViewInfo is nested by section, then by stage. Each stage's collection is cleared
        /// first, then each section, then the outer collection. With notify true, a RESET_DIAGRAMS
        /// user request goes out as a MODIFY event through the default WeakReferenceMessenger;
        /// ResetApplicationAfterClose passes false, so it sends none.
        /// </summary>
        public void ResetViewInfo(bool notify = true)
        {
            for (int idSection = 0; idSection < ParatieViewInfo.Count; idSection++)
            {
                for (int idStage = 0; idStage < ParatieViewInfo.ValueAt(idSection).Count; idStage++)
                {
                    ParatieViewInfo.ValueAt(idSection).ValueAt(idStage).Clear();
                }
                ParatieViewInfo.ValueAt(idSection).Clear();
            }

            ParatieViewInfo.Clear();

            if (notify)
            {
                UserRequestTO userRequestToSend = new UserRequestTO(UserRequestTypeEnum.RESET_DIAGRAMS);
                logger.Debug("EVENT SND - UserRequestTO (" + "RESET_DIAGRAMS"
                                                           + ") - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestToSend));
            }
        }

        /// <summary>
        /// Puts runtime state into its starting form: design assumption and selection cleared,
        /// textures disabled, colors and extra info shown, and state FREE. Every Show flag set here
        /// is false except ShowAlwaysGridResult, ShowMaxMinOnResult, ShowZoom1_1 and
        /// ShowSoilSummaryTable, which become true. It then marks the model unmodified and clears
        /// the results held by the other services.
        /// </summary>
        public void ResetApplication()
        {
            //clear command history
            MainModelService.ActionManager.Clear();

            //reset dynamic properties
            CurrentDesignAssumption = null;
            CurrentSelection = null;
            //для того, чтобы при ресете приложения, т.е. при активации модели, выбиралась первая стадия
            CurrentStage = null;

            DisableColors = false;
            DisableTextures = true;
            HideExtraInfo = false;

            ResetViewInfo(true);

            ParatieResultViewInfoWireL = null;
            ParatieResultViewInfoWireR = null;
            ParatieResultViewInfoCelaL = null;
            ParatieResultViewInfoCelaR = null;
            ParatieResultViewInfoTrusL = null;
            ParatieResultViewInfoTrusR = null;

            ShowGrid = false;
            ShowAlwaysGridResult = true;
            ShowMaxMinOnResult = true;
            ShowPoint = false;
            ShowResultBeamMoment = false;
            ShowResultBeamShear = false;
            ShowResultBeamHoopForce = false;
            ShowResultSlabMoment = false;
            ShowResultSlabShear = false;
            ShowResultYDisplacement = false;
            ShowResultZDisplacement = false;
            ShowResultEnvelope = false;
            ShowResultTSFMoment = false;
            ShowResultTSFShear = false;
            ShowResultCrackWidth = false;
            ShowResultSoilGradient = false;
            ShowResultSoilPore = false;
            ShowResultSoilSigmah = false;
            ShowResultSoilSigmav = false;
            ShowResultSoilUstar = false;
            ShowResultThrustSummary = false;
            ShowResultWire = false;
            ShowResultRatioMoment = false;
            ShowResultRatioShear = false;
            ShowSpanBucklingResultRatioSum = false;
            ShowSpanLateralBucklingResultRatioSum = false;
            ShowSnapPoint = false;
            ShowZoom1_1 = true;
            ShowAnalysisStratigraphy = false;
            ShowAnalysisTopLineForKa = false;
            ShowAnalysisTopLineForKp = false;

            State = StateEnum.FREE;

            ReportOptions = null;

            ShowResultSoilEvc = false;
            ShowResultSoilEur = false;
            ShowResultSlopeStability = false;
            ShowResultSlopeStabilityCriticalSurface = false;
            ShowResultSlopeStabilityCriticalSurfaces = false;
            ShowResultSlopeStabilityFoSContour = false;
            ShowSlopeStabilityConditions = false;
            ShowResultSlopeStabilitySliceEiForces = false;
            ShowResultSlopeStabilitySliceXiForces = false;
            ShowResultSlopeStabilitySliceSmForces = false;
            ShowResultSlopeStabilitySliceNpForces = false;
            ShowSoilSummaryTable = true;

            ServiceLocator.MainModelService.SetModelModified(false);
            ServiceLocator.AnalysisService.ClearAllResult();
            ServiceLocator.VerificationService.ClearAllResult();
            ServiceLocator.SlopeStabilityService.ClearAllResult();
            ServiceLocator.FiltrationService.InvalidateAnalysisResults(true);
        }

        /// <summary>
        /// Only stores the XML string; GetDumpLayout returns the last value stored, and nothing
        /// here parses it.
        /// </summary>
        public void DumpLayout(string layoutXml)
        {
            layoutSerialization = layoutXml;
        }

        public string GetDumpLayout()
        {
            return layoutSerialization;
        }

        /// <summary>
        /// Lighter reset after the model is closed. It also drops the envelope Id pairs and sends
        /// no RESET_DIAGRAMS event. It turns off only the slope stability flags and sets
        /// ShowSoilSummaryTable to false, leaving the other Show flags as they were. Results are
        /// cleared as in ResetApplication.
        /// </summary>
        public void ResetApplicationAfterClose()
        {
            //clear command history
            MainModelService.ActionManager.Clear();

            //reset dynamic properties
            CurrentDesignAssumption = null;
            CurrentSelection = null;

            //если модель была закрыта, то сбрасываем currentStage тоже
            CurrentStage = null;

            DesignAssumptionIdAndStageIdForEnvelope = null;

            DisableColors = false;
            DisableTextures = true;
            HideExtraInfo = false;

            ResetViewInfo(false);

            ParatieResultViewInfoWireL = null;
            ParatieResultViewInfoWireR = null;
            ParatieResultViewInfoCelaL = null;
            ParatieResultViewInfoCelaR = null;
            ParatieResultViewInfoTrusL = null;
            ParatieResultViewInfoTrusR = null;

            ShowResultSlopeStability = false;
            ShowResultSlopeStabilityCriticalSurface = false;
            ShowResultSlopeStabilityCriticalSurfaces = false;
            ShowResultSlopeStabilityFoSContour = false;
            ShowSlopeStabilityConditions = false;
            ShowResultSlopeStabilitySliceEiForces = false;
            ShowResultSlopeStabilitySliceXiForces = false;
            ShowResultSlopeStabilitySliceSmForces = false;
            ShowResultSlopeStabilitySliceNpForces = false;
            ShowSoilSummaryTable = false;

            State = StateEnum.FREE;

            ReportOptions = null;

            ServiceLocator.MainModelService.SetModelModified(false);
            ServiceLocator.AnalysisService.ClearAllResult();
            ServiceLocator.VerificationService.ClearAllResult();
            ServiceLocator.FiltrationService.InvalidateAnalysisResults(true);
            ServiceLocator.SlopeStabilityService.ClearAllResult();
        }

        /// <summary>
        /// Keeps a pair only if every design section has both a stage with its stage Id and a
        /// design assumption with its assumption Id. Example: sections A with stages 1 and 2 and B
        /// with stage 1 only, both holding assumption 5. Pair (5, 2) is removed because B lacks
        /// stage 2, and pair (5, 1) stays. With no sections nothing is removed.
        /// </summary>
        private void CheckForEnvelopeConfigurationConsistency()
        {
            List<Tuple<int, int>> tuplesToRemove = new List<Tuple<int, int>>();
            if (_designAssumptionIdAndStageIdForEnvelope != null)
            {
                Project p = ServiceLocator.MainModelService.GetProject();
                foreach (Tuple<int, int> tuple in _designAssumptionIdAndStageIdForEnvelope)
                {
                    int designAssumptionID = tuple.Item1;
                    int stageID = tuple.Item2;

                    // A pair is added once, at the first section that lacks it, so it appears at
                    // most once in tuplesToRemove.
                    foreach (DesignSection designSection in p.DesignSectionList)
                    {
                        if (designSection.StageList.Count(s => s.Id == stageID) != 0 && designSection.DesignAssumptionList.Count(d => d.Id == designAssumptionID) != 0)
                            continue;

                        tuplesToRemove.Add(tuple);
                        break;
                    }
                }
            }

            if (tuplesToRemove.Count > 0)
            {
                // Compares counts rather than contents. Each pair is listed at most once, so the
                // counts match only when no pair is still valid.
                if (tuplesToRemove.Count == _designAssumptionIdAndStageIdForEnvelope.Count)
                {
                    // When every pair is stale the field becomes null rather than an empty list.
                    _designAssumptionIdAndStageIdForEnvelope = null;
                }
                else
                {
                    foreach (Tuple<int, int> tuple in tuplesToRemove)
                    {
                        _designAssumptionIdAndStageIdForEnvelope.Remove(tuple);
                    }
                }
            }
        }
        /// <summary>
        /// Text before the first dot: "3.1.42" gives "3". With no dot, IndexOf returns -1 and
        /// Substring throws ArgumentOutOfRangeException.
        /// </summary>
        public string MajorReleaseNumber()
        {
            return VersionNumber.Substring(0, VersionNumber.IndexOf('.'));
        }

        /// <summary>
        /// Text between the first and last dot: for "3.1.42", pos1 is 2 and the length is 3 - 2 =
        /// 1, giving "1". Needs at least two dots; with only one, the length is negative and
        /// Substring throws.
        /// </summary>
        public string MinorReleaseNumber()
        {
            int pos1 = VersionNumber.IndexOf('.') + 1;
            int pos2 = VersionNumber.LastIndexOf('.') - pos1;
            return VersionNumber.Substring(pos1, pos2);
        }

        /// <summary>
        /// Text after the last dot: for "3.1.42", pos1 is 4 and the length is 6 - 4 = 2, giving
        /// "42".
        /// </summary>
        public string BuildReleaseNumber()
        {
            int pos1 = VersionNumber.LastIndexOf('.') + 1;
            int pos2 = VersionNumber.Length - pos1;
            return VersionNumber.Substring(pos1, pos2);
        }

        /// <summary>
        /// Builds VersionNumber in the major.minor.build form the three methods above split, and
        /// saves it through MainModelService. It then shows the number on the main view's label
        /// when the view and label exist. GetRequiredService throws if MainViewModel is not
        /// registered.
        /// </summary>
        public void SetVersionNumber()
        {
#pragma warning disable CA1305 // Specify IFormatProvider
            VersionNumber = $"{Setting.MajorVersionNumber}.{Setting.MinorVersionNumber}.{Setting.BuildVersionNumber}";
#pragma warning restore CA1305 // Specify IFormatProvider
            ServiceLocator.MainModelService.SaveVersionNumber(VersionNumber);

            MainViewModel MainViewModel = ServiceLocator.Provider.GetRequiredService<MainViewModel>();

            if (MainViewModel?.View?.VersionNumberLabel != null)
                MainViewModel.View.VersionNumberLabel.Content = VersionNumber;
        }

        /// <summary>
        /// Counts only in demo mode, but the limit check runs in every mode. In demo from 0, calls
        /// one to three return true. The fourth raises the counter to 4, shows the ResultsExceeded
        /// warning and returns false, and so does each later call.
        /// </summary>
        public bool AddResultsCounter()
        {
            if (Demo)
                ResultsCounter++;

            bool stop = ResultsCounter >= 4;

            if (stop)
            {
                string caption = LicenseRes.Application;
                string message = LicenseRes.ResultsExceeded;
                MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            return !stop;
        }
    }
}
