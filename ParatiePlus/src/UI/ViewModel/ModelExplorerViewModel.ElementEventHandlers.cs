/*
 * Keeps the model explorer tree in step with model changes announced as typed Event<T> messages on
 * the default WeakReferenceMessenger. Each handler has the messenger's (recipient, message) shape.
 * It reads the message's EventType and Target, writes a debug log line, and then calls either a
 * per-kind Added/Modified/Deleted helper or a general UpdateTree refresh. Event types a handler
 * does not list are ignored. The handlers share the view model's logger and Project property.
 * EventsUnregistration detaches this instance from the listed message types.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using log4net;
using System.Data.Common;
using CommunityToolkit.Mvvm.Messaging;

namespace ParatiePlus.UI.ViewModel
{
    public partial class ModelExplorerViewModel : MvvmlightCompatViewModel
    {
        #region event handling

        /// <summary>
        /// Unregister&lt;TMessage&gt;(recipient) removes only the handler for that one message
        /// type, so each type needs its own call. A type left off the list keeps delivering to this
        /// instance for as long as it stays alive. Event&lt;DesignAssumption&gt; and
        /// Event&lt;List&lt;DesignAssumption&gt;&gt; are different closed generic types, so both
        /// must be unregistered even though they carry the same kind of data.
        /// </summary>
        private void EventsUnregistration()
        {
            WeakReferenceMessenger.Default.Unregister<Event<Project>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<ProjectInfo>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<DesignSection>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<SeismicOptions>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<FiltrationProperty>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<SlopeStabilityAnalysisProperty>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Stage>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Wall>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Water>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<WallElement>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<CombinedWallElement>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<LongitudinalReinforcement>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<TieBack>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Geogrid>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Geopile>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Strut>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Slab>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Raker>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<FixedSupport>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Spring>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<SlipRestraint>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<AnnularRing>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<SurfaceSurcharge>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Surcharges>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<WallSurcharge>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<WallLineLoad>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<WellPoint>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<TopLinePart>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<DesignAssumption>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<List<DesignAssumption>>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<List<Soil>>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<List<Stratigraphy>>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<SoilLayer>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<SoilLayerStageDependentData>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<List<SteelMaterial>>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<List<ConcreteMaterial>>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<List<SteelRebarMaterial>>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<List<UserMaterial>>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<List<WoodMaterial>>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<List<GeneralSection>>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<List<CombinedWallSection>>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<List<TieBackSection>>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<UserRequestTO>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<CurrentSelection>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Leader>>(this);
            WeakReferenceMessenger.Default.Unregister<Event<Measure>>(this);
        }

        /// <summary>
        /// Only ADD is acted on, and every other EventType is dropped silently. The Project
        /// property is assigned before ProjectAdded runs. Anything ProjectAdded reads through the
        /// property therefore already sees the new project, not the previous one.
        /// </summary>
        private void ProjectEventHandler(object recipient, Event<Project> e)
        {
            if (e.Type == EventType.ADD)
            {
                logger.Debug("EVENT RCV - ProjectEvent - ADD");
                Project = e.Target;
                ProjectAdded(Project);
            }
        }

        /// <summary>
        /// Both branches call UpdateTree, so every ProjectInfo event refreshes the whole tree. The
        /// MODIFY branch differs only in writing a debug line. Project info has no node-level
        /// helper here, so any change to it goes through the full refresh.
        /// </summary>
        private void ProjectInfoEventHandler(object recipient, Event<ProjectInfo> e)
        {
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - Event (ProjectInfo) - MODIFY");
                UpdateTree();
            }
            else
            {
                UpdateTree();
            }
        }

        /// <summary>
        /// Design sections have node-level helpers for ADD, MODIFY and DELETE. SET_CURRENT is the
        /// one case that also calls the full UpdateTree. Event types not listed in the switch fall
        /// through with no action.
        /// </summary>
        private void DesignSectionEventHandler(object recipient, Event<DesignSection> e)
        {
            var designSection = e.Target;
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - DesignSectionEventHandler - ADD");
                    DesignSectionAdded(designSection);
                    break;
                // The selection is changed before the tree is refreshed. UpdateTree therefore runs
                // with the newly selected design section already in place.
                case EventType.SET_CURRENT:
                    logger.Debug("EVENT RCV - DesignSectionEventHandler - SET_CURRENT");
                    SelectDesignSection(designSection);
                    UpdateTree();
                    break;
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - DesignSectionEventHandler - MODIFY");
                    DesignSectionModified(designSection);
                    break;
                case EventType.DELETE:
                    logger.Debug("EVENT RCV - DesignSectionEventHandler - DELETE");
                    DesignSectionDeleted(designSection);
                    break;
            }
        }

        /// <summary>
        /// Every handled type (ADD, SET_CURRENT, MODIFY, DELETE) ends in the same UpdateTree call,
        /// so leaders get only the full refresh and never a per-node update. SET_CURRENT differs
        /// only in logging nothing. Any other EventType does nothing.
        /// </summary>
        private void LeaderEventHandler(object recipient, Event<Leader> e)
        {
            var leader = e.Target;
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - LeaderEventHandler - ADD");
                    UpdateTree();
                    break;
                case EventType.SET_CURRENT:
                    UpdateTree();
                    break;
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - LeaderEventHandler - MODIFY");
                    UpdateTree();
                    break;
                case EventType.DELETE:
                    logger.Debug("EVENT RCV - LeaderEventHandler - DELETE");
                    UpdateTree();
                    break;
            }
        }

        /// <summary>
        /// Follows the same pattern as the leader handler. Each of the four handled event types
        /// rebuilds the whole tree through UpdateTree, and only SET_CURRENT skips the debug line.
        /// </summary>
        private void MeasureEventHandler(object recipient, Event<Measure> e)
        {
            var measure = e.Target;
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - MeasureEventHandler - ADD");
                    UpdateTree();
                    break;
                case EventType.SET_CURRENT:
                    UpdateTree();
                    break;
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - MeasureEventHandler - MODIFY");
                    UpdateTree();
                    break;
                case EventType.DELETE:
                    logger.Debug("EVENT RCV - MeasureEventHandler - DELETE");
                    UpdateTree();
                    break;
            }
        }

        /// <summary>
        /// Seismic options are refreshed the same way whatever the event type. MODIFY logs and
        /// calls UpdateTree, and every other type calls UpdateTree without logging.
        /// </summary>
        private void SeismicOptionsEventHandler(object recipient, Event<SeismicOptions> e)
        {
            var seismicOptions = e.Target;
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - seism - MODIFY");
                UpdateTree();
            }
            else
            {
                UpdateTree();
            }
        }

        /// <summary>
        /// Receives Event&lt;SlopeStabilityAnalysisProperty&gt; messages. As with seismic options,
        /// every event type ends in a full UpdateTree, and only MODIFY writes a debug line.
        /// </summary>
        private void SlopeStabilityOptionsEventHandler(object recipient, Event<SlopeStabilityAnalysisProperty> e)
        {
            var slopeStabilityOptions = e.Target;
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - slope stability - MODIFY");

                UpdateTree();
            }
            else
            {
                UpdateTree();
            }
        }

        /// <summary>
        /// Registered against Event&lt;FiltrationProperty&gt; messages, which this code names
        /// seepage. Every event type triggers UpdateTree, and MODIFY also logs.
        /// </summary>
        private void SeepageOptionsEventHandler(object recipient, Event<FiltrationProperty> e)
        {
            var seepageOptions = e.Target;
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - seepage - MODIFY");

                UpdateTree();
            }
            else
            {
                UpdateTree();
            }
        }

        /// <summary>
        /// Each of the four stage event types maps to its own helper. SET_CURRENT goes to
        /// SetCurrentStage, which is not a tree refresh. The explicit default branch makes any
        /// other EventType a no-op.
        /// </summary>
        private void StageEventHandler(object recipient, Event<Stage> e)
        {
            var stage = e.Target;
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - StageEvent - ADD");
                    StageAdded(stage);
                    break;
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - StageEvent - MODIFY");
                    StageModified(stage);
                    break;
                case EventType.DELETE:
                    logger.Debug("EVENT RCV - StageEvent - DELETE");
                    StageDeleted(stage);
                    break;
                case EventType.SET_CURRENT:
                    logger.Debug("EVENT RCV - StageEvent - SET_CURRENT");
                    SetCurrentStage(stage);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Water has no node of its own in this handler. A modified water line is shown by
        /// refreshing the stage that owns it.
        /// </summary>
        private void WaterEventHandler(object recipient, Event<Water> e)
        {
            var water = e.Target;
            // The stage lookup runs before the switch, for every event type. It therefore needs a
            // non-null Target with a valid Id even for ADD, DELETE and SET_CURRENT, which only
            // log.
            var stageOfWater = ServiceLocator.WaterLineService.GetStageByWaterId(water.Id);
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - WaterEvent - ADD");
                    break;
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - WaterEvent - MODIFY");
                    // The argument is whatever GetStageByWaterId returned for this water Id.
                    // StageModified receives that value unchanged.
                    StageModified(stageOfWater);
                    break;
                case EventType.DELETE:
                    logger.Debug("EVENT RCV - WaterEvent - DELETE");
                    break;
                case EventType.SET_CURRENT:
                    logger.Debug("EVENT RCV - WaterEvent - SET_CURRENT");
                    break;
            }
        }

        /// <summary>
        /// Walls handle ADD, MODIFY and DELETE only; SET_CURRENT and any other type are ignored.
        /// The null-forgiving '!' on wall only silences the compiler's nullable warning. It adds no
        /// runtime check, so the helpers receive Target exactly as sent.
        /// </summary>
        private void WallEventHandler(object recipient, Event<Wall> e)
        {
            
            var wall = e.Target;
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - WallEvent - ADD");
                    WallAdded(wall!);
                    break;
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - WallEvent - MODIFY");
                    WallModified(wall!);
                    break;
                case EventType.DELETE:
                    logger.Debug("EVENT RCV - WallEvent - DELETE");
                    WallDeleted(wall!);
                    break;

            }
        }

        /// <summary>
        /// Wall elements use the same three-way mapping as walls, to WallElementAdded,
        /// WallElementModified and WallElementDeleted. Event types outside ADD, MODIFY and DELETE
        /// pass through with no effect.
        /// </summary>
        private void WallElementEventHandler(object recipient, Event<WallElement> e)
        {
            var wallElement = e.Target;
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - WallElementEvent - ADD");
                    WallElementAdded(wallElement!);
                    break;
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - WallElementEvent - MODIFY");
                    WallElementModified(wallElement!);
                    break;
                case EventType.DELETE:
                    logger.Debug("EVENT RCV - WallElementEvent - DELETE");
                    WallElementDeleted(wallElement!);
                    break;
            }
        }

        /// <summary>
        /// Combined wall elements arrive as their own Event&lt;CombinedWallElement&gt; type and
        /// have their own three helpers. They are handled separately from plain wall elements.
        /// </summary>
        private void CombinedWallElementEventHandler(object recipient, Event<CombinedWallElement> e)
        {
            var combinedWallElement = e.Target;
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - CombinedWallElementEvent - ADD");
                    CombinedWallElementAdded(combinedWallElement!);
                    break;
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - CombinedWallElementEvent - MODIFY");
                    CombinedWallElementModified(combinedWallElement!);
                    break;
                case EventType.DELETE:
                    logger.Debug("EVENT RCV - CombinedWallElementEvent - DELETE");
                    CombinedWallElementDeleted(combinedWallElement!);
                    break;
            }
        }

        /// <summary>
        /// Longitudinal reinforcement events follow the add/modify/delete pattern. The Target is
        /// passed unchanged to the matching helper, and other event types do nothing.
        /// </summary>
        private void LongitudinalReinforcementEventHandler(object recipient, Event<LongitudinalReinforcement> e)
        {
            var longitudinalReinforcement = e.Target;
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - LongitudinalReinforcementEvent - ADD");
                    LongitudinalReinforcementAdded(longitudinalReinforcement!);
                    break;
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - LongitudinalReinforcementEvent - MODIFY");
                    LongitudinalReinforcementModified(longitudinalReinforcement!);
                    break;
                case EventType.DELETE:
                    logger.Debug("EVENT RCV - LongitudinalReinforcementEvent - DELETE");
                    LongitudinalReinforcementDeleted(longitudinalReinforcement!);
                    break;
            }
        }

        /// <summary>
        /// Maps Event&lt;TieBack&gt; to TiebackAdded, TiebackModified and TiebackDeleted. Unlike
        /// design sections and stages, a SET_CURRENT message for a tieback is not handled.
        /// </summary>
        private void TiebackEventHandler(object recipient, Event<TieBack> e)
        {
            var tieback = e.Target;
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - TiebackEvent - ADD");
                    TiebackAdded(tieback!);
                    break;
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - TiebackEvent - MODIFY");
                    TiebackModified(tieback!);
                    break;
                case EventType.DELETE:
                    logger.Debug("EVENT RCV - TiebackEvent - DELETE");
                    TiebackDeleted(tieback!);
                    break;
            }
        }

        /// <summary>
        /// Struts are handled only for ADD, MODIFY and DELETE. Each case logs first and then calls
        /// its helper with the '!'-suppressed Target.
        /// </summary>
        private void StrutEventHandler(object recipient, Event<Strut> e)
        {
            var strut = e.Target;
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - StrutEvent - ADD");
                    StrutAdded(strut!);
                    break;
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - StrutEvent - MODIFY");
                    StrutModified(strut!);
                    break;
                case EventType.DELETE:
                    logger.Debug("EVENT RCV - StrutEvent - DELETE");
                    StrutDeleted(strut!);
                    break;
            }
        }

        /// <summary>
        /// Geogrid events use the same three-case switch. Any EventType outside ADD, MODIFY and
        /// DELETE falls out of the switch without logging or refreshing.
        /// </summary>
        private void GeogridEventHandler(object recipient, Event<Geogrid> e)
        {
            var geogrid = e.Target;
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - GeogridEvent - ADD");
                    GeogridAdded(geogrid!);
                    break;
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - GeogridEvent - MODIFY");
                    GeogridModified(geogrid!);
                    break;
                case EventType.DELETE:
                    logger.Debug("EVENT RCV - GeogridEvent - DELETE");
                    GeogridDeleted(geogrid!);
                    break;
            }
        }

        /// <summary>
        /// Geopile events map directly to GeopileAdded, GeopileModified and GeopileDeleted. There
        /// is no full UpdateTree fallback, so other event types leave the tree as it is.
        /// </summary>
        private void GeopileEventHandler(object recipient, Event<Geopile> e)
        {
            var geopile = e.Target;
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - GeopileEvent - ADD");
                    GeopileAdded(geopile!);
                    break;
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - GeopileEvent - MODIFY");
                    GeopileModified(geopile!);
                    break;
                case EventType.DELETE:
                    logger.Debug("EVENT RCV - GeopileEvent - DELETE");
                    GeopileDeleted(geopile!);
                    break;
            }
        }

        /// <summary>
        /// Rakers use the same add/modify/delete routing as the other support elements in this
        /// file. The Target is forwarded to RakerAdded, RakerModified or RakerDeleted according to
        /// e.Type.
        /// </summary>
        private void RakerEventHandler(object recipient, Event<Raker> e)
        {
            var raker = e.Target;
            switch (e.Type)
            {
                case EventType.ADD:
                    logger.Debug("EVENT RCV - RakerEvent - ADD");
                    RakerAdded(raker!);
                    break;
                case EventType.MODIFY:
                    logger.Debug("EVENT RCV - RakerEvent - MODIFY");
                    RakerModified(raker!);
                    break;
                case EventType.DELETE:
                    logger.Debug("EVENT RCV - RakerEvent - DELETE");
                    RakerDeleted(raker!);
                    break;
            }
        }

        #endregion event handling
    }
}
