/*
 * Builds paths to bundled data files by joining a base folder property with a fixed file or folder
 * name, and holds the view and result display switches of the application service. Most boolean
 * switches act only when the value really changes: they store the new value, copy it (sometimes
 * inverted) into the shared GraphicOptions object, and then broadcast a MODIFY event carrying a
 * UserRequestTO through the default WeakReferenceMessenger so that listeners redraw. The envelope
 * and VSP selections are copied into separate lists for the service and for GraphicOptions. Most
 * switch setters use GraphicOptions without a null check, so it must be assigned before they
 * change.
 */
using QuaveVia;
using CommunityToolkit.Mvvm.Messaging;
using ParatieAnalysis.Result;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Event;
using ParatiePlus.Service.Core;
using ParatiePlus.Settings;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ApplicationService : IApplicationService
    {
        /// <summary>
        /// Joins CatalogPath and the file name with a literal backslash and does not check that the
        /// folder or file exists. For example, a base of X\Catalog gives
        /// X\Catalog\StrandDiameterCatalog.xml.
        /// </summary>
        public string StrandDiameterCatalogFilePath 
        { 
            get 
            {
                return CatalogPath + @"\" + @"StrandDiameterCatalog.xml"; 
            } 
        }

        /// <summary>
        /// The beam, pipe and sheet pile section files all sit under SectionPath. Each getter reads
        /// the base again on every call, so a changed SectionPath shows up at once in all three
        /// paths.
        /// </summary>
        public string BeamSectionPath
        {
            get
            {
                return SectionPath + @"\" + @"BeamSections.txt";
            }
        }

        /// <summary>
        /// Same pattern as BeamSectionPath, with only the file name different.
        /// </summary>
        public string PipeSectionPath
        {
            get
            {
                return SectionPath + @"\" + @"PipeSections.txt";
            }
        }

        /// <summary>
        /// Same pattern as BeamSectionPath, under the same SectionPath base.
        /// </summary>
        public string SheetPileSectionPath
        {
            get
            {
                return SectionPath + @"\" + @"SheetPileSections.txt";
            }
        }

        /// <summary>
        /// The three seismic data files share SeismicDataPath. As elsewhere in this file, the
        /// separator is a hard-coded backslash rather than Path.Combine.
        /// </summary>
        public string ItalianIslandsSeismicDataPath
        {
            get
            {
                return SeismicDataPath + @"\" + @"isole2008.txt";
            }
        }

        /// <summary>
        /// Resolved against the same SeismicDataPath as the islands file.
        /// </summary>
        public string ItalianSeismicDataPath
        {
            get
            {
                return SeismicDataPath + @"\" + @"spettri2008.txt";
            }
        }

        /// <summary>
        /// Also under SeismicDataPath, next to the two spectra files.
        /// </summary>
        public string ItalianMunicipalityDataPath
        {
            get
            {
                return SeismicDataPath + @"\" + @"comuni_italiani.txt";
            }
        }

        /// <summary>
        /// Lives under CatalogPath like the strand diameter catalog, but as a CSV file instead of
        /// XML.
        /// </summary>
        public string GeosyntheticsDataPath 
        { 
            get 
            { 
                return CatalogPath + @"\" + @"GeosyntheticsCatalog.csv"; 
            } 
        }

        /// <summary>
        /// The report template is resolved under its own ReportTemplatePath base, separate from the
        /// catalog and data folders.
        /// </summary>
        public string ReportTemplateFilePath 
        { 
            get 
            { 
                return ReportTemplatePath + @"\" + @"report_template.odt"; 
            } 
        }

        /// <summary>
        /// This names a folder rather than a file. Flac2DFishFilePath is built on top of it, so
        /// changing DataFolderPath moves both paths together.
        /// </summary>
        public string Flac2DPath
        {
            get
            {
                return DataFolderPath + @"\" + @"Flac2D";
            }
        }

        /// <summary>
        /// Two levels of joining: DataFolderPath, then the Flac2D folder, then the file name.
        /// </summary>
        public string Flac2DFishFilePath
        {
            get
            {
                return Flac2DPath + @"\" + @"FishTank.edat";
            }
        }

        /// <summary>
        /// The getter returns the stored list itself, so a caller that changes the returned list
        /// also changes the service's copy. It does not change the GraphicOptions copy.
        /// </summary>
        public List<Tuple<int, int>> DesignAssumptionIdAndStageIdForEnvelope 
        {
            get { return _designAssumptionIdAndStageIdForEnvelope; }
            // The setter makes two independent shallow copies, one kept here and one handed to
            // GraphicOptions. Later edits to the caller's list, or to either copy, do not leak
            // into the others. Null clears both copies.
            set 
            { 
                _designAssumptionIdAndStageIdForEnvelope = value != null ? new List<Tuple<int, int>>(value) : null;
                // When GraphicOptions is still null, only the service copy is stored. Assigning
                // GraphicOptions later does not pull this selection across from here.
                if (GraphicOptions != null)
                    GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph = value!=null ? new List<Tuple<int, int>>(value) : null;
            }
        }

        /// <summary>
        /// Works like the envelope selection, but the copies are shallow. Each tuple's inner
        /// List&lt;SlopeStabilityResults&gt; is the same object in the caller's list, in the
        /// service copy and in the graph copy, so changing those results is visible through all
        /// three.
        /// </summary>
        public List<Tuple<int, int, List<SlopeStabilityResults>>> DesignAssumptionIdAndStageIdForVsp
        {
            get { return _designAssumptionIdAndStageIdForVsp; }
            set
            {
                _designAssumptionIdAndStageIdForVsp = value != null ? new List<Tuple<int, int, List<SlopeStabilityResults>>>(value) : null;
                if (GraphicOptions != null)
                    GraphicOptions.DesignAssumptionIdAndStageIdForVspGraph = value != null ? new List<Tuple<int, int, List<SlopeStabilityResults>>>(value) : null;
            }
        }

        /// <summary>
        /// Plain storage with no event. Changing report options does not by itself trigger any
        /// redraw.
        /// </summary>
        public ReportOptions ReportOptions
        {
            get { return _reportOptions; }
            set { _reportOptions = value; }
        }

        /// <summary>
        /// Unlike the boolean switches, this setter never compares old and new values. Every
        /// assignment, including null or the same object, stores the value and broadcasts
        /// SHOW_SOIL_SUMMARY_TABLE, which is the same request type ShowSoilSummaryTable sends.
        /// </summary>
        public SoilSummaryOptionsTO SoilSummaryOptions
        {
            get { return _soilSummaryOptions; }
            set { _soilSummaryOptions = value;

                var userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_SOIL_SUMMARY_TABLE);
                logger.Debug("EVENT SND - UserRequestTO (SHOW_SOIL_SUMMARY_TABLE) - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
            }
        }

        public SpringData2DEntity DatiSpringData2DEntity
        {
            get { return _datiSpringData2DEntity; }
            set { _datiSpringData2DEntity = value; }
        }

        /// <summary>
        /// The field is assigned first, before StartOrStop is called and before the event is sent.
        /// Anything they read through this property therefore already sees the new setting.
        /// Auto-save is skipped when ServiceLocator has no auto-save service. The event is sent on
        /// every assignment, whether or not the value changed.
        /// </summary>
        public Setting Setting
        {
            get { return _setting; }
            set 
            { 
                _setting = value;
                var autoSaveService = ServiceLocator.AutoSaveService;
                if (autoSaveService != null)
                    autoSaveService.StartOrStop();
                
                logger.Debug("EVENT SND - Setting - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event<Setting>(EventType.MODIFY, _setting));
            }
        }

        /// <summary>
        /// The equality guard keeps repeated assignments of the same value from flooding listeners
        /// with events. ShowGrid maps to the stage grid flag, not the graph grid.
        /// </summary>
        public bool ShowGrid
        {
            get { return _showGrid; }
            set
            {
                if (_showGrid != value)
                {
                    _showGrid = value;
                    // GraphicOptions is updated before Send. The messenger delivers to recipients
                    // synchronously, so handlers that read GraphicOptions see the new flag.
                    // Without a null check, this throws if GraphicOptions has not been assigned.
                    GraphicOptions.DrawStageGrid = value;
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_GRID);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_GRID) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Controls the grid drawn on result graphs (DrawGraphGrid), separate from the stage grid
        /// that ShowGrid controls.
        /// </summary>
        public bool ShowAlwaysGridResult
        {
            get { return _showAlwaysGridResult; }
            set
            {
                if (_showAlwaysGridResult != value)
                {
                    _showAlwaysGridResult = value;
                    GraphicOptions.DrawGraphGrid = value;
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_ALWAYS_GRID_RESULT);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_ALWAYS_GRID_RESULT) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Same change-then-broadcast pattern, mirrored into DrawGraphMinMax.
        /// </summary>
        public bool ShowMaxMinOnResult
        {
            get { return _showMaxMinOnResult; }
            set
            {
                if (_showMaxMinOnResult != value)
                {
                    _showMaxMinOnResult = value;
                    GraphicOptions.DrawGraphMinMax = value;
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_MAX_MIN_ON_RESULT);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_MAX_MIN_ON_RESULT) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Shared drawing state. The switch setters in this file write into it, and the service
        /// keeps its own backing fields alongside it, so the two can drift apart if GraphicOptions
        /// is replaced after the switches have been set.
        /// </summary>
        public GraphicOptions GraphicOptions { get; set; }

        /// <summary>
        /// Mirrors into DrawPoint and sends SHOW_POINT on a real change.
        /// </summary>
        public bool ShowPoint
        {
            get { return _showPoint; }
            set
            {
                if (_showPoint != value)
                {
                    _showPoint = value;
                    GraphicOptions.DrawPoint = value;
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_POINT);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_POINT) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }
        /// <summary>
        /// Mirrors into DrawSnapPoint and sends its own SHOW_SNAPPOINT request.
        /// </summary>
        public bool ShowSnapPoint
        {
            get { return _showSnapPoint; }
            set
            {
                if (_showSnapPoint != value)
                {
                    _showSnapPoint = value;
                    GraphicOptions.DrawSnapPoint = value;
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_SNAPPOINT);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_SNAPPOINT) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Mirrors into DrawZoom1_1 and sends SHOW_ZOOM1_1 on change.
        /// </summary>
        public bool ShowZoom1_1
        {
            get { return _showZoom1_1; }
            set
            {
                if (_showZoom1_1 != value)
                {
                    _showZoom1_1 = value;
                    GraphicOptions.DrawZoom1_1 = value;
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_ZOOM1_1);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_ZOOM1_1) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Mirrors into DrawAnalysisStratigraphy with the same ordering: field, then
        /// GraphicOptions, then event.
        /// </summary>
        public bool ShowAnalysisStratigraphy
        {
            get { return _showAnalysisStratigraphy; }
            set
            {
                if (_showAnalysisStratigraphy != value)
                {
                    _showAnalysisStratigraphy = value;
                    GraphicOptions.DrawAnalysisStratigraphy = value;
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_ANALYSIS_STRATIGRAPHY);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_ANALYSIS_STRATIGRAPHY) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// The Ka and Kp top line switches are independent. Each has its own field, GraphicOptions
        /// flag and request type.
        /// </summary>
        public bool ShowAnalysisTopLineForKa
        {
            get { return _showAnalysisTopLineForKa; }
            set
            {
                if (_showAnalysisTopLineForKa != value)
                {
                    _showAnalysisTopLineForKa = value;
                    GraphicOptions.DrawAnalysisTopLine_Ka = value;
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_ANALYSIS_TOPLINE_KA);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_ANALYSIS_TOPLINE_KA) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Same pattern as the Ka switch, using DrawAnalysisTopLine_Kp and
        /// SHOW_ANALYSIS_TOPLINE_KP.
        /// </summary>
        public bool ShowAnalysisTopLineForKp
        {
            get { return _showAnalysisTopLineForKp; }
            set
            {
                if (_showAnalysisTopLineForKp != value)
                {
                    _showAnalysisTopLineForKp = value;
                    GraphicOptions.DrawAnalysisTopLine_Kp = value;
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_ANALYSIS_TOPLINE_KP);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_ANALYSIS_TOPLINE_KP) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// This switch does check GraphicOptions for null. When GraphicOptions is null the field
        /// still changes, but nothing is mirrored and no event is sent, so a later assignment of
        /// GraphicOptions does not receive this value from here.
        /// </summary>
        public bool ShowSoilSummaryTable
        {
            get { return _showSoilSummaryTable; }
            set
            {
                if (_showSoilSummaryTable != value)
                {
                    _showSoilSummaryTable = value;

                    if (GraphicOptions != null)
                    {
                        GraphicOptions.DrawSoilSummaryTable = value;
                        var userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_SOIL_SUMMARY_TABLE);
                        logger.Debug("EVENT SND - UserRequestTO (SHOW_SOIL_SUMMARY_TABLE) - MODIFY");
                        WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                    }

                }
            }
        }

        /// <summary>
        /// ShowIncrementalResults, ShowPreviousStage and SelectedReferenceStage only store their
        /// values. There is no GraphicOptions update and no event, so consumers see a change only
        /// when they read the property during a redraw caused by something else.
        /// </summary>
        public bool ShowIncrementalResults
        {
            get { return _showIncrementalResults; }
            set { if (_showIncrementalResults != value) { _showIncrementalResults = value; } }
        }
        public bool ShowPreviousStage
        {
            get { return _showPreviousStage; }
            set { if (_showPreviousStage != value) { _showPreviousStage = value; } }
        }

        /// <summary>
        /// The inequality guard only skips a write of an equal value. Whether it compares by
        /// reference or through an overloaded operator depends on Stage.
        /// </summary>
        public Stage SelectedReferenceStage
        {
            get { return _selectedReferenceStage; }
            set { if (_selectedReferenceStage != value) { _selectedReferenceStage = value; } }
        }


        /// <summary>
        /// The mapping is inverted: hiding extra info (true) sets DrawExtraInfo to false, and false
        /// turns it back on.
        /// </summary>
        public bool HideExtraInfo
        {
            get { return _hideExtraInfo; }
            set
            {
                if (_hideExtraInfo != value)
                {
                    _hideExtraInfo = value;
                    GraphicOptions.DrawExtraInfo = !value;
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.HIDE_EXTRAINFO);
                    logger.Debug("EVENT SND - UserRequestTO (HIDE_EXTRAINFO) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Holds no state. Each call broadcasts RESET_VIEW, even if the view has not changed since
        /// the last reset.
        /// </summary>
        public void ResetView()
        {
            var userRequestTO = new UserRequestTO(UserRequestTypeEnum.RESET_VIEW);
            logger.Debug("EVENT SND - UserRequestTO (RESET_VIEW) - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
        }

        /// <summary>
        /// Inverted like HideExtraInfo: disabling textures turns DrawSoilTexture off. Unlike
        /// ShowSoilSummaryTable, the event is sent on every real change even when GraphicOptions is
        /// null, in which case only the field and the event reflect the change.
        /// </summary>
        public bool DisableTextures
        {
            get { return _disableTextures; }
            set
            {
                if (_disableTextures != value)
                {
                    _disableTextures = value;
                    if (GraphicOptions != null)
                    {
                        GraphicOptions.DrawSoilTexture = !value;
                    }

                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.DISABLE_TEXTURES);
                    logger.Debug("EVENT SND - UserRequestTO (DISABLE_TEXTURES) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Inverted mapping into DrawSoilColor. There is no null check on GraphicOptions, so it
        /// must already be assigned.
        /// </summary>
        public bool DisableColors
        {
            get { return _disableColors; }
            set
            {
                if (_disableColors != value)
                {
                    _disableColors = value;
                    GraphicOptions.DrawSoilColor = !value;
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.DISABLE_COLORS);
                    logger.Debug("EVENT SND - UserRequestTO (DISABLE_COLORS) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// AlwaysFitToView and PinGraphsScale have no GraphicOptions counterpart. Listeners must
        /// read these properties back after the event arrives.
        /// </summary>
        public bool AlwaysFitToView
        {
            get { return _alwaysFitToView; }
            set
            {
                if (_alwaysFitToView != value)
                {
                    _alwaysFitToView = value;
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.ALWAYS_FIT_TO_VIEW);
                    logger.Debug("EVENT SND - UserRequestTO (ALWAYS_FIT_TO_VIEW) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Same field-and-event-only pattern as AlwaysFitToView, with its own PIN_GRAPHS_SCALE
        /// request.
        /// </summary>
        public bool PinGraphsScale
        {
            get { return _pinGraphsScale; }
            set
            {
                if (_pinGraphsScale != value)
                {
                    _pinGraphsScale = value;
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.PIN_GRAPHS_SCALE);
                    logger.Debug("EVENT SND - UserRequestTO (PIN_GRAPHS_SCALE) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Mirrors into DrawEnvelopeResult. This is separate from
        /// DesignAssumptionIdAndStageIdForEnvelope, which chooses what the envelope covers.
        /// </summary>
        public bool ShowResultEnvelope
        {
            get { return _showResultEnvelope; }
            set
            {
                if (_showResultEnvelope != value)
                {
                    _showResultEnvelope = value;
                    GraphicOptions.DrawEnvelopeResult = value;
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_ENVELOPE);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_ENVELOPE) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// The result switches from here on go through GraphicOptions.Draw, keyed by ResultType,
        /// instead of a dedicated flag property.
        /// </summary>
        public bool ShowResultYDisplacement
        {
            get { return _showResultYDisplacement; }
            set
            {
                if (_showResultYDisplacement != value)
                {
                    _showResultYDisplacement = value;
                    GraphicOptions.Draw(ResultType.YDISPLACEMENT, value);
                    // The Y and Z displacement switches send the same SHOW_RESULT_DISPLACEMENT
                    // request, so a listener cannot tell from the request type alone which axis
                    // changed.
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_DISPLACEMENT);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_DISPLACEMENT) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Z counterpart of ShowResultYDisplacement, sharing its request type.
        /// </summary>
        public bool ShowResultZDisplacement
        {
            get { return _showResultZDisplacement; }
            set
            {
                if (_showResultZDisplacement != value)
                {
                    _showResultZDisplacement = value;
                    GraphicOptions.Draw(ResultType.ZDISPLACEMENT, value);
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_DISPLACEMENT);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_DISPLACEMENT) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Each beam result switch (moment, shear, hoop force, axial) has its own ResultType and
        /// its own request type, unlike the displacement pair.
        /// </summary>
        public bool ShowResultBeamMoment
        {
            get { return _showResultBeamMoment; }
            set
            {
                if (_showResultBeamMoment != value)
                {
                    _showResultBeamMoment = value;
                    GraphicOptions.Draw(ResultType.BEAM_MOMENT, value);
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_BEAM_MOMENT);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_BEAM_MOMENT) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Shear follows the same pattern as moment, with BEAM_SHEAR and SHOW_RESULT_BEAM_SHEAR.
        /// </summary>
        public bool ShowResultBeamShear
        {
            get { return _showResultBeamShear; }
            set
            {
                if (_showResultBeamShear != value)
                {
                    _showResultBeamShear = value;
                    GraphicOptions.Draw(ResultType.BEAM_SHEAR, value);
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_BEAM_SHEAR);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_BEAM_SHEAR) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Hoop force uses BEAM_HOOP_FORCE and SHOW_RESULT_BEAM_HOOP_FORCE in the same
        /// change-then-broadcast order.
        /// </summary>
        public bool ShowResultBeamHoopForce
        {
            get { return _showResultBeamHoopForce; }
            set
            {
                if (_showResultBeamHoopForce != value)
                {
                    _showResultBeamHoopForce = value;
                    GraphicOptions.Draw(ResultType.BEAM_HOOP_FORCE, value);
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_BEAM_HOOP_FORCE);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_BEAM_HOOP_FORCE) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Axial force completes the beam set, using BEAM_AXIAL and SHOW_RESULT_BEAM_AXIAL.
        /// </summary>
        public bool ShowResultBeamAxial
        {
            get { return _showResultBeamAxial; }
            set
            {
                if (_showResultBeamAxial != value)
                {
                    _showResultBeamAxial = value;
                    GraphicOptions.Draw(ResultType.BEAM_AXIAL, value);
                    var userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_BEAM_AXIAL);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_BEAM_AXIAL) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }
    }
}
