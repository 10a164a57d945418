/*
 * Subscribes the model explorer view model to the application-wide messenger so it reacts to
 * changes in project data, model objects, material and section lists, user requests, selection and
 * annotations. Each message type is an Event wrapper around a model type or a list of one, and
 * each gets its own handler method on this class. Messages sent through
 * WeakReferenceMessenger.Default for any of these types reach the matching handler. The messenger
 * holds this instance weakly, so the subscriptions do not keep it alive.
 */
using System.Collections.Generic;
using ParatiePlus.Event;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Win32;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.ViewModel
{
    public partial class ModelExplorerViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Should run only once per instance: the messenger throws InvalidOperationException if the
        /// same recipient registers twice for the same message type.
        /// </summary>
        private void EventsRegistration()
        {
            // Handlers are matched by exact message type, so a handler for one Event type does not
            // see Event messages for related or derived payload types.
            WeakReferenceMessenger.Default.Register<Event<Project>>(this, ProjectEventHandler);
            WeakReferenceMessenger.Default.Register<Event<ProjectInfo>>(this, ProjectInfoEventHandler);
            WeakReferenceMessenger.Default.Register<Event<DesignSection>>(this, DesignSectionEventHandler);
            // The fully qualified type argument fixes which SeismicOptions type these messages
            // must carry. Naming a type from another namespace would silently route different
            // messages here.
            WeakReferenceMessenger.Default.Register<Event<ParatiePlusModel.Model.SeismicOptions>>(this, SeismicOptionsEventHandler);
            WeakReferenceMessenger.Default.Register<Event<SlopeStabilityAnalysisProperty>>(this, SlopeStabilityOptionsEventHandler);
            WeakReferenceMessenger.Default.Register<Event<FiltrationProperty>>(this, SeepageOptionsEventHandler);
            WeakReferenceMessenger.Default.Register<Event<Stage>>(this, StageEventHandler);
            WeakReferenceMessenger.Default.Register<Event<Water>>(this, WaterEventHandler);
            WeakReferenceMessenger.Default.Register<Event<Wall>>(this, WallEventHandler);
            // Messages are not forwarded between related registrations. A message for a
            // WallElement reaches only this handler, not the Wall handler above, and a
            // CombinedWallElement message reaches only its own handler below.
            WeakReferenceMessenger.Default.Register<Event<ParatiePlusModel.Model.ModelObject.WallElement>>(this, WallElementEventHandler);
            WeakReferenceMessenger.Default.Register<Event<CombinedWallElement>>(this, CombinedWallElementEventHandler);
            WeakReferenceMessenger.Default.Register<Event<LongitudinalReinforcement>>(this, LongitudinalReinforcementEventHandler);
            WeakReferenceMessenger.Default.Register<Event<TieBack>>(this, TiebackEventHandler);
            WeakReferenceMessenger.Default.Register<Event<Geogrid>>(this, GeogridEventHandler);
            WeakReferenceMessenger.Default.Register<Event<Geopile>>(this, GeopileEventHandler);
            WeakReferenceMessenger.Default.Register<Event<Strut>>(this, StrutEventHandler);
            WeakReferenceMessenger.Default.Register<Event<Slab>>(this, SlabEventHandler);
            WeakReferenceMessenger.Default.Register<Event<Raker>>(this, RakerEventHandler);
            WeakReferenceMessenger.Default.Register<Event<FixedSupport>>(this, FixedSupportEventHandler);
            WeakReferenceMessenger.Default.Register<Event<ParatiePlusModel.Model.ModelObject.Spring>>(this, SpringEventHandler);
            WeakReferenceMessenger.Default.Register<Event<SlipRestraint>>(this, CslipEventHandler);
            WeakReferenceMessenger.Default.Register<Event<AnnularRing>>(this, AnnularRingEventHandler);
            WeakReferenceMessenger.Default.Register<Event<SurfaceSurcharge>>(this, SurfaceSurchargeEventHandler);
            WeakReferenceMessenger.Default.Register<Event<Surcharges>>(this, SurchargeEventHandler);
            WeakReferenceMessenger.Default.Register<Event<WallSurcharge>>(this, WallSurchargeEventHandler);
            WeakReferenceMessenger.Default.Register<Event<WellPoint>>(this, WellPointEventHandler);
            WeakReferenceMessenger.Default.Register<Event<WallLineLoad>>(this, WallLineLoadEventHandler);
            WeakReferenceMessenger.Default.Register<Event<TopLinePart>>(this, TopLinePartEventHandler);
            WeakReferenceMessenger.Default.Register<Event<DesignAssumption>>(this, DesignAssumptionEventHandler);
            // A list wrapper is a distinct message type. Event<List<DesignAssumption>> goes to the
            // list handler, never to the single-item handler above, so senders must choose the
            // wrapper that matches the handler they intend to reach.
            WeakReferenceMessenger.Default.Register<Event<List<DesignAssumption>>>(this, DesignAssumptionListEventHandler);
            // Soil, stratigraphy, material and section updates arrive only as whole lists. A
            // sender holding a single Soil gets no delivery here unless it wraps that Soil in a
            // List.
            WeakReferenceMessenger.Default.Register<Event<List<Soil>>>(this, SoilListEventHandler);
            WeakReferenceMessenger.Default.Register<Event<List<Stratigraphy>>>(this, StratigraphyListEventHandler);
            // Soil layers and their stage-dependent data are registered as single items, unlike
            // the soil list above.
            WeakReferenceMessenger.Default.Register<Event<SoilLayer>>(this, SoilLayerEventHandler);
            WeakReferenceMessenger.Default.Register<Event<SoilLayerStageDependentData>>(this, SoilLayerStageDependentDataEventHandler);
            WeakReferenceMessenger.Default.Register<Event<List<SteelMaterial>>>(this, SteelMaterialListEventHandler);
            WeakReferenceMessenger.Default.Register<Event<List<ConcreteMaterial>>>(this, ConcreteMaterialListEventHandler);
            WeakReferenceMessenger.Default.Register<Event<List<SteelRebarMaterial>>>(this, SteelRebarMaterialListEventHandler);
            WeakReferenceMessenger.Default.Register<Event<List<UserMaterial>>>(this, UserMaterialListEventHandler);
            WeakReferenceMessenger.Default.Register<Event<List<WoodMaterial>>>(this, WoodMaterialListEventHandler);
            WeakReferenceMessenger.Default.Register<Event<List<GeneralSection>>>(this, GeneralSectionListEventHandler);
            WeakReferenceMessenger.Default.Register<Event<List<CombinedWallSection>>>(this, CombinedWallSectionListEventHandler);
            WeakReferenceMessenger.Default.Register<Event<List<TieBackSection>>>(this, TieBackSectionListEventHandler);
            // Registration for UserRequestTO
            WeakReferenceMessenger.Default.Register<Event<UserRequestTO>>(this, UserRequestTOEventHandler);
            // Leader and Measure below are named with full namespaces, so only messages carrying
            // those exact ModelObject types arrive at their handlers.
            WeakReferenceMessenger.Default.Register<Event<CurrentSelection>>(this, CurrentSelectionEventHandler);
            WeakReferenceMessenger.Default.Register<Event<ParatiePlusModel.Model.ModelObject.Leader>>(this, LeaderEventHandler);
            WeakReferenceMessenger.Default.Register<Event<ParatiePlusModel.Model.ModelObject.Measure>>(this, MeasureEventHandler);
        }

    }
}
