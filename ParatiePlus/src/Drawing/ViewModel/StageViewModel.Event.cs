/*
 * Keeps one stage's drawing in step with application-wide changes delivered through
 * WeakReferenceMessenger messages. Most handlers first check that this view model's _stage equals
 * ServiceLocator.ApplicationService.CurrentStage, so only the view showing the current stage
 * reacts. Reactions are of three kinds: rebuild the whole view with InitView(false), redraw just
 * the soil layers, or start, abort or commit an interactive drawing tool according to
 * ApplicationService.State. EventsUnregistration removes this recipient's handlers for each
 * message type listed in it.
 */
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.Settings;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows.Input;

namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel
    {
        /// <summary>
        /// Deregistrazione all'evento <c>Event</c>
        /// </summary>
        private void EventsUnregistration()
        {
            // Unregister<TMessage> removes only the handler for that exact closed message type, so
            // Event<Stage>, Event<List<Stratigraphy>> and Event<List<WalerSection>> each need
            // their own call. A type registered for this recipient but missing here keeps its
            // handler until the recipient is collected, since the default messenger holds
            // recipients only weakly.
            WeakReferenceMessenger.Default.Unregister<Event<Project>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<DesignSection>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<StateEnum>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<KeyEventArgs>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<SoilLayer>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<SoilLayerStageDependentData>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<UserRequestTO>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Setting>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<List<Stratigraphy>>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Stage>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<List<Soil>>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<WallElement>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<CombinedWallElement>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Wall>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<LongitudinalReinforcement>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<ShearReinforcement>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Rebar>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Water>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Surcharges>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<WaterLinePart>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<TopLinePart>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<TieBack>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Geogrid>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Geopile>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Raker>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Strut>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Slab>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Waler>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<WalerSection>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Spring>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<AnnularRing>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<FixedSupport>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<SlipRestraint>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<SurfaceSurcharge>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<WallSurcharge>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<WallLineLoad>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Footing3D>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Building3D>>(this);
            // Analysis, verification, filtration and slope stability messages use their own
            // generic event classes rather than Event<T>, so they form separate message types and
            // are unregistered one by one.
            WeakReferenceMessenger.Default.Unregister<AnalysisEvent<AnalysisMessageTO>>(this);
            WeakReferenceMessenger.Default.Unregister<VerificationEvent<VerificationMessageTO>>(this);
            WeakReferenceMessenger.Default.Unregister<AnalysisEvent<FiltrationMessageTO>>(this);
            WeakReferenceMessenger.Default.Unregister<SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<List<GeneralSection>>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<DesignAssumption>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<AnalysisProperty>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<AnalysisStratigraphy>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Dictionary<Stage, SlopeStageDependentData>>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<SeismicOptions>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<WellPoint>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<ViewPort>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<List<WalerSection>>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Measure>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Leader>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<StageActiveFlag>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<CriticalSurfaceFilters>>(this);
        }

        /// <summary>
        /// Gestisce l'evento associato al <c>Project</c>
        /// </summary>
        private void ProjectEventHandler(object recipient, Event<Project> e)
        {
            // Only a LOADED project event is handled; any other event type is ignored without
            // logging. IsLoadingProject is cleared before the view is rebuilt.
            if (e.Type == EventType.LOADED)
            {
                logger.Debug("EVENT RCV - ProjectEvent - LOADED");
                IsLoadingProject = false;
                InitView(false);
            }
        }

        /// <summary>
        /// Gestisce l'evento associato al <c>Stage</c> corrente
        /// </summary>
        private void CurrentStageEventHandler(object recipient, Event<Stage> e)
        {
            Stage thisStage = e.Target;
            // The check compares this view model's _stage with the current stage, not with
            // e.Target, so every stage view model receives the message but only the one bound to
            // the current stage redraws.
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                // MODIFY and SET_CURRENT both rebuild the view the same way; other event types
                // fall through with nothing done and nothing logged.
                switch (e.Type)
                {
                    case EventType.MODIFY:
                        logger.Debug("EVENT RCV - Stage - MODIFY");
                        InitView(false);
                        break;
                    case EventType.SET_CURRENT:
                        logger.Debug("EVENT RCV - Stage - SET_CURRENT");
                        InitView(false);
                        break;
                }
            }
        }

        /// <summary>
        /// Gestisce l'evento associato alle <c>DesignSection</c>
        /// </summary>
        private void DesignSectionHandler(object recipient, Event<DesignSection> e)
        {
            // Unlike the other handlers, SET_CURRENT and MODIFY are not gated on the current
            // stage, so every stage view model rebuilds; only ADD checks that _stage is the
            // current stage.
            switch (e.Type)
            {
                case EventType.SET_CURRENT:
                    logger.Debug("EVENT RCV - DesigSection - SET_CURRENT");
                    // The cached graphic options are reloaded from the application service before
                    // InitView, so the rebuilt view draws with the options in effect for the newly
                    // selected design section.
                    _graphicOptions = ServiceLocator.ApplicationService.GraphicOptions;
                    InitView(false);
                    break;
                case EventType.ADD:
                    if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
                    {
                        logger.Debug("EVENT RCV - DesigSection - ADD");
                        InitView(false);
                    }
                    break;
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - DesigSection - MODIFY");
                    InitView(false);
                    break;
            }
        }

        /// <summary>
        /// Gestisce l'evento associato allo <c>StateEnum</c>
        /// </summary>
        private void StateEnumEventHandler(object recipient, Event<StateEnum> e)
        {
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                // Each following check reads ApplicationService.State again rather than a local
                // copy. Any state without a matching branch, such as SELECTION, leaves the tools
                // as they are.
                if (e.Type == EventType.SET_CURRENT)
                {
                    logger.Debug("EVENT RCV - StateEnum - SET_CURRENT");
                    if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_SOIL_LAYER) StartCreationCustomLayer();
                    if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_LENS) StartCreationLens();
                    if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_WATER_LINE) StartCreationCustomWater();
                    if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_SLOPE_ANALYSIS_SURFACE) StartCreationCustomSlopeSurface();
                    if (ServiceLocator.ApplicationService.State == StateEnum.PICK_PRESSURE_INSPECTOR) StartCreationPressureInspector();

                    // Free, horizontal and vertical measure drawing all start through the same
                    // StartCreateMeasure call.
                    if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_MEASURE || ServiceLocator.ApplicationService.State == StateEnum.DRAW_HORIZONTAL_MEASURE || ServiceLocator.ApplicationService.State == StateEnum.DRAW_VERTICAL_MEASURE)
                        StartCreateMeasure();

                    if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_LEADER)
                        StartCreateLeader();

                    // Returning to FREE aborts custom layer, lens, pressure inspector and measure
                    // creation; water line, slope surface and leader creation get no abort call
                    // from this branch.
                    if (ServiceLocator.ApplicationService.State == StateEnum.FREE)
                    {
                        AbortCreationCustomLayer();
                        AbortCreationLens();
                        AbortCreationPressureInspector();
                        AbortCreationMeasure();
                    }
                }
            }
        }

        /// <summary>
        /// Gestisce l'evento associato al <c>SoilLayer</c>
        /// </summary>
        private void SoilLayerEventHandler(object recipient, Event<SoilLayer> e)
        {
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                // ADD and MODIFY rebuild the whole view, while DELETE only redraws the soil layers
                // through DrawSoilLayer; any other event type is just logged.
                switch (e.Type)
                {
                    case EventType.ADD:
                        logger.Debug("EVENT RCV - SoilLayer - ADD");
                        InitView(false);
                        break;
                    case EventType.DELETE:
                        logger.Debug("EVENT RCV - SoilLayer - DELETE");
                        DrawSoilLayer();
                        break;
                    case EventType.MODIFY:
                        logger.Debug("EVENT RCV - SoilLayer - MODIFY");
                        InitView(false);
                        break;
                    default:
                        logger.Debug("EVENT RCV - SoilLayer - Unknown case");
                        break;
                }
            }
        }

        /// <summary>
        /// Gestisce l'evento associato al <c>SoilLayerStageDependentData</c>
        /// </summary>
        private void SoilLayerStageDependentDataEventHandler(object recipient, Event<SoilLayerStageDependentData> e)
        {
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                // Only MODIFY of stage-dependent soil layer data triggers a rebuild; other event
                // types are only logged.
                switch (e.Type)
                {
                    case EventType.MODIFY:
                        logger.Debug("EVENT RCV - SoilLayerStageDependentData - MODIFY");
                        InitView(false);
                        break;
                    default:
                        logger.Debug("EVENT RCV - SoilLayerStageDependentData - Unknown case");
                        break;
                }
            }
        }

        /// <summary>
        /// Gestisce l'evento associato al <c>KeyEventArgs</c>
        /// </summary>
        private void KeyDownEventHandler(object recipient, Event<KeyEventArgs> e)
        {
            if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
            {
                // Key presses arrive as events of type ADD; anything else is logged as an unknown
                // case and ignored.
                if (e.Type == EventType.ADD)
                {
                    logger.Debug("EVENT RCV - KeyEventArgs - ADD");
                    // Escape cancels the current interaction by setting the application state to
                    // FREE, which this class's StateEnum handler answers by aborting creation if
                    // the messenger delivers that change, and replaces the selection with a new
                    // CurrentSelection for the current stage.
                    if (e.Target.Key == Key.Escape)
                    {
                        ServiceLocator.ApplicationService.State = StateEnum.FREE;
                        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(ServiceLocator.ApplicationService.CurrentStage);
                    }
                    // Enter commits the shape being drawn for the four free-form drawing states;
                    // in any other state, including the measure, leader and pressure inspector
                    // states, Enter does nothing here.
                    if (e.Target.Key == Key.Enter)
                    {
                        if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_SOIL_LAYER) CommitWithEnterKeyOrDClickCustomLayer();
                        if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_LENS) CommitWithEnterKeyOrDClickLens();
                        if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_WATER_LINE) CommitWithEnterKeyOrDClickCustomWater();
                        if (ServiceLocator.ApplicationService.State == StateEnum.DRAW_SLOPE_ANALYSIS_SURFACE) CommitWithEnterKeyOrDClickCustomSlopeSurface();
                    }
                    // Delete removes an element only while the application is in SELECTION state;
                    // in drawing states the key is ignored.
                    if (e.Target.Key == Key.Delete)
                    {
                        if (ServiceLocator.ApplicationService.State == StateEnum.SELECTION) DeleteElement();
                    }
                }

                else
                {
                    logger.Debug("EVENT RCV - KeyEventArgs - Unknown case");
                }
            }
        }
    }
}
