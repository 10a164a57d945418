/*
 * Subscribes the stage view model to the shared WeakReferenceMessenger for each model, settings,
 * input and analysis message type it reacts to. Each Register call binds one exact message type to
 * one handler of this class, so a message another component sends under that type reaches the
 * matching handler. The messenger keeps only weak references to recipients, so these subscriptions
 * do not keep the view model alive on their own. The single method must run once per instance,
 * because registering the same recipient twice for one message type makes the messenger throw.
 */
using System.Collections.Generic;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.Settings;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {

        /// <summary>
        /// Handlers registered here run synchronously on whatever thread calls Send. A second call
        /// would throw InvalidOperationException on the first Register, because
        /// Event&lt;Project&gt; is already registered, and the subscriptions after it would not be
        /// reached.
        /// </summary>
        private void EventsRegistration()
        {
            // The messenger matches the exact closed generic type, so Event<Project> reaches only
            // this handler and no handler registered for another Event<T>. With this overload,
            // each handler receives the recipient as an object plus the message.
            WeakReferenceMessenger.Default.Register<Event<Project>>(this, ProjectEventHandler);

            WeakReferenceMessenger.Default.Register<Event<DesignSection>>(this, DesignSectionHandler);

            WeakReferenceMessenger.Default.Register<Event<StateEnum>>(this, StateEnumEventHandler);

            // Key presses reach this view model only when another component wraps them in
            // Event<KeyEventArgs> and sends them through the messenger.
            WeakReferenceMessenger.Default.Register<Event<KeyEventArgs>>(this, KeyDownEventHandler);

            // Se arriva un messaggio di tipo EventO -  Riconosce i cambiamenti di tipo SoilLayer
            WeakReferenceMessenger.Default.Register<Event<SoilLayer>>(this, SoilLayerEventHandler);

            // Se arriva un messaggio di tipo EventO -  Riconosce i cambiamenti di tipo SoilLayerStageDependentData
            WeakReferenceMessenger.Default.Register<Event<SoilLayerStageDependentData>>(this, SoilLayerStageDependentDataEventHandler);

            // Se arriva un messaggio di tipo EventO -  Riconosce i cambiamenti di tipo UserRequestTO
            WeakReferenceMessenger.Default.Register<Event<UserRequestTO>>(this, UserRequestTOEventHandler);

            // The stratigraphy list registration after this one uses the two-type overload. That
            // overload hands the lambda the recipient already typed as StageViewModel, so the
            // handler is reached through r and not through a captured this.
            WeakReferenceMessenger.Default.Register<Event<Setting>>(this, SettingEventHandler);

            // Se arriva un messaggio di stratigrafia
            WeakReferenceMessenger.Default.Register<StageViewModel, Event<List<Stratigraphy>>>(this, (r, e) => r.StratigraphyEventHandler(e));

            // Se arriva un messaggio di stage
            WeakReferenceMessenger.Default.Register<Event<Stage>>(this, CurrentStageEventHandler);

            // Slope stability results use their own SlopeStabilityAnalysisEvent wrapper, so they
            // never arrive on the Event<T> channels.
            WeakReferenceMessenger.Default.Register<SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO>>(this, SlopeStabilityAnalysisEventHandler);

            // Se arriva un messaggio di material
            WeakReferenceMessenger.Default.Register<Event<List<Soil>>>(this, SoilEventHandler);

            // Se arriva un messaggio di wall element
            WeakReferenceMessenger.Default.Register<Event<WallElement>>(this, WallElementHandler);

            // Event<CombinedWallElement> and Event<WallElement> are different message types
            // whatever the payloads inherit. A combined element sent as Event<WallElement> would
            // go to WallElementHandler and not here.
            WeakReferenceMessenger.Default.Register<Event<CombinedWallElement>>(this, CombinedWallElementHandler);

            // Se arriva un messaggio di wall
            WeakReferenceMessenger.Default.Register<Event<Wall>>(this, WallHandler);

            WeakReferenceMessenger.Default.Register<Event<LongitudinalReinforcement>>(this, LongitudinalReinforcementHandler);

            WeakReferenceMessenger.Default.Register<Event<ShearReinforcement>>(this, ShearReinforcementHandler);

            WeakReferenceMessenger.Default.Register<Event<Rebar>>(this, RebarHandler);

            WeakReferenceMessenger.Default.Register<Event<Water>>(this, WaterHandler);

            WeakReferenceMessenger.Default.Register<Event<Surcharges>>(this, SurchargesHandler);

            WeakReferenceMessenger.Default.Register<Event<WaterLinePart>>(this, WaterLinePartHandler);

            WeakReferenceMessenger.Default.Register<Event<TopLinePart>>(this, TopLinePartHandler);

            WeakReferenceMessenger.Default.Register<Event<TieBack>>(this, TieBackHandler);

            WeakReferenceMessenger.Default.Register<Event<Geogrid>>(this, GeogridHandler);

            WeakReferenceMessenger.Default.Register<Event<Geopile>>(this, GeopileHandler);

            WeakReferenceMessenger.Default.Register<Event<Raker>>(this, RakerHandler);

            WeakReferenceMessenger.Default.Register<Event<Strut>>(this, StrutHandler);

            WeakReferenceMessenger.Default.Register<Event<Slab>>(this, SlabHandler);

            WeakReferenceMessenger.Default.Register<Event<Waler>>(this, WalerHandler);

            WeakReferenceMessenger.Default.Register<Event<WalerSection>>(this, WalerSectionHandler);

            WeakReferenceMessenger.Default.Register<Event<Spring>>(this, SpringHandler);

            WeakReferenceMessenger.Default.Register<Event<AnnularRing>>(this, AnnularRingHandler);

            WeakReferenceMessenger.Default.Register<Event<FixedSupport>>(this, FixedSupportHandler);

            WeakReferenceMessenger.Default.Register<Event<SlipRestraint>>(this, SlipRestraintHandler);

            WeakReferenceMessenger.Default.Register<Event<SurfaceSurcharge>>(this, SurfaceSurchargeHandler);

            WeakReferenceMessenger.Default.Register<Event<WallSurcharge>>(this, WallSurchargeHandler);

            WeakReferenceMessenger.Default.Register<Event<WallLineLoad>>(this, WallLineLoadHandler);

            WeakReferenceMessenger.Default.Register<Event<Footing3D>>(this, Footing3DEventHandler);

            WeakReferenceMessenger.Default.Register<Event<Building3D>>(this, Building3DEventHandler);

            // AnalysisEventHandler is registered both for AnalysisEvent<AnalysisMessageTO> here
            // and for AnalysisEvent<FiltrationMessageTO> further down, so it must have a matching
            // overload for each message type.
            WeakReferenceMessenger.Default.Register<AnalysisEvent<AnalysisMessageTO>>(this, AnalysisEventHandler);

            // Verification results come through a separate VerificationEvent wrapper and handler.
            WeakReferenceMessenger.Default.Register<VerificationEvent<VerificationMessageTO>>(this, VerificationEventHandler);

            // Se arriva un messaggio di analisi filtrazione
            WeakReferenceMessenger.Default.Register<AnalysisEvent<FiltrationMessageTO>>(this, AnalysisEventHandler);

            //Se arriva un messaggio di general section
            WeakReferenceMessenger.Default.Register<Event<List<GeneralSection>>>(this, GeneralSectionHandler);

            //Se arriva un messaggio di Design Assumption
            WeakReferenceMessenger.Default.Register<Event<DesignAssumption>>(this, DesignAssumptionEventHandler);

            //Se arriva un messaggio di AnalysisProperty
            WeakReferenceMessenger.Default.Register<Event<AnalysisProperty>>(this, AnalysisPropertyEventHandler);

            //Se arriva un messaggio di AnalysisStratigraphy
            WeakReferenceMessenger.Default.Register<Event<AnalysisStratigraphy>>(this, AnalysisStratigraphyEventHandler);

            // The payload maps each Stage to its slope data, so one message can carry data for
            // several stages at once.
            WeakReferenceMessenger.Default.Register<Event<Dictionary<Stage, SlopeStageDependentData>>>(this, SlopeStageDependentDataEventHandler);

            WeakReferenceMessenger.Default.Register<Event<SeismicOptions>>(this, SeismicOptionsEventHandler);
            WeakReferenceMessenger.Default.Register<Event<WellPoint>>(this, WellPointHandler);
            WeakReferenceMessenger.Default.Register<Event<ViewPort>>(this, ViewPortHandler);
            // Event<List<WalerSection>> is a different message type from the single
            // Event<WalerSection> registered earlier, so list updates and single-section updates
            // go to separate handlers.
            WeakReferenceMessenger.Default.Register<Event<List<WalerSection>>>(this, WalerSectionListHandler);
            WeakReferenceMessenger.Default.Register<Event<Measure>>(this, MeasureHandler);
            WeakReferenceMessenger.Default.Register<Event<Leader>>(this, LeaderHandler);

            // Like the other subscriptions, the stage activation flag and critical surface filter
            // channels stay active until the recipient is unregistered or garbage collected.
            WeakReferenceMessenger.Default.Register<Event<StageActiveFlag>>(this, StageActiveFlagHandler);
            WeakReferenceMessenger.Default.Register<Event<CriticalSurfaceFilters>>(this, CriticalSurfaceFiltersHandler);
        }

    }

}
