/*
 * Keeps Leader objects attached to model elements in step with those elements across the stages of
 * a design section. The public methods edit each Stage's LeaderList and then broadcast an
 * Event<Leader> with ADD, MODIFY or DELETE through the default WeakReferenceMessenger. The
 * constructor subscribes to modification events for eleven element types. Each handler gathers,
 * for every stage of the current stage's parent section, the leaders whose Father has the modified
 * element's Id. It then passes each leader to a reset method on that element's service, chosen by
 * the leader's AttachmentPointNature. The current stage and every service are reached through
 * ServiceLocator.
 */
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Linq;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// The element handlers are active only once an instance has been constructed, because
    /// subscription happens only in the constructor.
    /// </summary>
    public class LeaderService : ILeaderService
    {
        /// <summary>
        /// Impostare il LogManager
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(LeaderService));

        #region Construct

        /// <summary>
        /// The default messenger holds only a weak reference to this instance, so the handlers fire
        /// only while something else keeps the service alive. This class never subscribes to
        /// Event&lt;Leader&gt;, so the events it sends cannot re-enter its own handlers. A second
        /// instance would register as a separate recipient, and both would react to each event.
        /// </summary>
        public LeaderService()
        {
            logger.Debug($"constructor LeaderService");
            // Each registration pairs one Event<T> message type with its handler, and the
            // messenger routes by that exact type. A message sent as an Event of some other
            // element type does not reach these handlers.
            WeakReferenceMessenger.Default.Register<Event.Event<TieBack>>(this, TiebackEventHandler);
            WeakReferenceMessenger.Default.Register<Event.Event<Strut>>(this, StrutEventHandler);
            WeakReferenceMessenger.Default.Register<Event.Event<Spring>>(this, SpringEventHandler);
            WeakReferenceMessenger.Default.Register<Event.Event<Slab>>(this, SlabEventHandler);
            WeakReferenceMessenger.Default.Register<Event.Event<WallElement>>(this, WallElementEventHandler);
            WeakReferenceMessenger.Default.Register<Event.Event<LongitudinalReinforcement>>(this, LongitudinalReinforcementEventHandler);
            WeakReferenceMessenger.Default.Register<Event.Event<Raker>>(this, RakerEventHandler);
            WeakReferenceMessenger.Default.Register<Event.Event<CombinedWallElement>>(this, CWallEventHandler);
            WeakReferenceMessenger.Default.Register<Event.Event<SlipRestraint>>(this, CslipEventHandler); 
            WeakReferenceMessenger.Default.Register<Event.Event<Geogrid>>(this, GeogridEventHandler);
            WeakReferenceMessenger.Default.Register<Event.Event<Geopile>>(this, GeopileEventHandler);
        }

        #endregion Construct

        public void AddLeaderToStage(Stage stage, Leader leader)
        {
            // The list is created on demand so that a stage with no leaders yet can receive its
            // first one. Ids are not checked, so adding the same leader twice leaves two entries.
            if (stage.LeaderList == null)
            {
                stage.LeaderList = new List<Leader>();
            }
            stage.LeaderList.Add(leader);

            logger.Debug($"EVENT SND - Slab Measure - ADD");
            // The ADD event is sent after the list has changed, so receivers already find the
            // leader in the stage.
            WeakReferenceMessenger.Default.Send(new Event.Event<Leader>(EventType.ADD, leader));
        }

        public void ModifyLeaderInStage(Stage stage, Leader leader)
        {
            if (stage.LeaderList != null)
            {
                // The index is advanced before the Id test, so when the loop breaks it holds the
                // matching position. For example, with Ids [5, 8, 9] and leader.Id 8 the loop
                // breaks with index 1, and slot 1 is replaced. Without the found flag, a miss
                // would leave index at 2 and overwrite the last leader.
                var index = -1;
                var found = false;
                foreach (var leaderEl in stage.LeaderList)
                {
                    index++;
                    if (leader.Id == leaderEl.Id)
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    // Replacing the slot keeps the leader at its old position in the list. If no
                    // Id matches, or the list is null, nothing changes and no event is sent.
                    stage.LeaderList[index] = leader;

                    logger.Debug($"EVENT SND - Slab Measure - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event.Event<Leader>(EventType.MODIFY, leader));
                }
            }
        }

        public void RemoveLeaderFromStage(Stage stage, Leader leader)
        {
            if (stage.LeaderList != null)
            {
                // The first attempt removes by Equals, which matches the same instance unless
                // Leader overrides equality. The fallback handles a different instance that
                // carries the same Id, and it removes only the first entry with that Id.
                if (stage.LeaderList.Contains(leader))
                {
                    stage.LeaderList.Remove(leader);
                }
                else
                {
                    Leader? leaderToRemove = stage.LeaderList.Where(o => o.Id == leader.Id).FirstOrDefault();
                    if (leaderToRemove != null)
                    {
                        stage.LeaderList.Remove(leaderToRemove);
                    }
                }
                // The DELETE event carries the leader that was passed in, not the entry that was
                // removed. It is sent whenever the list exists, even when nothing matched.
                logger.Debug($"EVENT SND - Slab Measure - DELETE");
                WeakReferenceMessenger.Default.Send(new Event.Event<Leader>(EventType.DELETE, leader));
            }
        }

        public void DeleteLeader(DesignSection designSection, Leader leader)
        {
            // Each stage of the section is visited, using the same match as RemoveLeaderFromStage:
            // the instance first, then the first entry with an equal Id.
            foreach (var stage in designSection.StageList)
            {
                if (stage.LeaderList != null)
                {
                    if (stage.LeaderList.Contains(leader))
                    {
                        stage.LeaderList.Remove(leader);
                    }
                    else
                    {
                        Leader? leaderToRemove = stage.LeaderList.Where(o => o.Id == leader.Id).FirstOrDefault();
                        if (leaderToRemove != null)
                        {
                            stage.LeaderList.Remove(leaderToRemove);
                        }
                    }
                    // One DELETE event is sent for each stage whose list is non-null. A section
                    // with three such stages therefore sends three events for one leader, while
                    // stages with a null list are skipped without an event.
                    logger.Debug($"EVENT SND - Slab Measure - DELETE");
                    WeakReferenceMessenger.Default.Send(new Event.Event<Leader>(EventType.DELETE, leader));
                }
            }
        }

        // Genera il dictionary stage/List<Leader> per i leader associati all'elemento.
        public Dictionary<Stage, List<Leader>> GetLeadersForModelObject (DesignSection designSection, BaseModelObject modelObject)
        {
            // Every stage of the section gets a key, even when its list of matches is empty, so
            // callers can walk all stages. Dictionary.Add throws if the same Stage instance
            // appears twice in StageList.
            var leaderListModelObjectDictionary = new Dictionary<Stage, List<Leader>>();
            foreach (var stage in designSection.StageList)
            {
                // A null LeaderList counts as empty, so the stage still appears with an empty
                // list.
                var stageLeaderList = stage.LeaderList ?? new List<Leader>();
                // Matching is by the Father's Id, so any object carrying the element's Id matches,
                // not only the same instance. Leaders without a Father are never returned. For
                // example, leaders whose Fathers have Ids 4, none and 7, with modelObject.Id 4,
                // give a list holding only the first leader.
                leaderListModelObjectDictionary.Add(stage, stageLeaderList.Where(o => o.Father != null && o.Father.Id == modelObject.Id).ToList());
            }

         return leaderListModelObjectDictionary;
        }

        #region EventHandler


        private void TiebackEventHandler(object recipient, Event.Event<TieBack> e)
        {
            // Only MODIFY is acted on; every other event type is just logged. The section scanned
            // is the parent of ApplicationService.CurrentStage, so matching leaders in every stage
            // of that section are reset, not only those in the current stage.
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug($"EVENT RCV - TiebackEventHandler - MODIFY");
                // The type pattern also rejects a null Target, in which case the handler does
                // nothing further and logs nothing more.
                if (e.Target is TieBack tieback)
                {
                    // The stage-to-leaders map is rebuilt on every event by walking all stages and
                    // all their leaders, so the cost grows with stages times leaders.
                    var leaderListModelObjectDictionary = GetLeadersForModelObject(ServiceLocator.ApplicationService.CurrentStage.Parent, tieback);
                    foreach (var stage in leaderListModelObjectDictionary.Keys)
                    {
                        foreach (var leader in leaderListModelObjectDictionary[stage])
                        {
                            // A tieback's leaders can hang from two points, the position along the
                            // element or the foundation midpoint, and each kind goes to its own
                            // TieBackService method. Leaders of any other nature are left
                            // untouched.
                            switch (leader.AttachmentPointNature)
                            {
                                case FatherElementOriginEnum.LEADER_ONE_DIM_ELEMENT_POSITION:
                                    ServiceLocator.TieBackService.ResetLeader(tieback, leader);
                                    break;
                                case FatherElementOriginEnum.LEADER_TIEBACK_FOUNDATION_MIDPOINT:
                                    ServiceLocator.TieBackService.ResetLeaderFoundation(tieback, leader);
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                logger.Debug($"EVENT RCV - TiebackEventHandler - Unmanaged case");
            }
        }

        /// <summary>
        /// Follows the same flow as the tieback handler, but only leaders attached at the strut
        /// midspan are reset.
        /// </summary>
        private void StrutEventHandler(object recipient, Event.Event<Strut> e)
        {
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug($"EVENT RCV - StrutEventHandler - MODIFY");
                if (e.Target is Strut strut)
                {
                    var leaderListModelObjectDictionary = GetLeadersForModelObject(ServiceLocator.ApplicationService.CurrentStage.Parent, strut);
                    foreach (var stage in leaderListModelObjectDictionary.Keys)
                    {
                        foreach (var leader in leaderListModelObjectDictionary[stage])
                        {
                            if (leader.AttachmentPointNature == FatherElementOriginEnum.LEADER_STRUT_MIDSPAN)
                            {
                                ServiceLocator.StrutService.ResetLeader(strut, leader);
                            }
                        }
                    }
                }
            }
            else
            {
                logger.Debug($"EVENT RCV - StrutEventHandler - Unmanaged case");
            }
        }

        /// <summary>
        /// For springs, only leaders that use the one-dimensional element position are reset; all
        /// others are ignored.
        /// </summary>
        private void SpringEventHandler(object recipient, Event.Event<Spring> e)
        {
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug($"EVENT RCV - SpringEventHandler - MODIFY");
                if (e.Target is Spring spring)
                {
                    var leaderListModelObjectDictionary = GetLeadersForModelObject(ServiceLocator.ApplicationService.CurrentStage.Parent, spring);
                    foreach (var stage in leaderListModelObjectDictionary.Keys)
                    {
                        foreach (var leader in leaderListModelObjectDictionary[stage])
                        {
                            if (leader.AttachmentPointNature == FatherElementOriginEnum.LEADER_ONE_DIM_ELEMENT_POSITION)
                            {
                                ServiceLocator.SpringService.ResetLeader(spring, leader);
                            }
                        }
                    }
                }
            }
            else
            {
                logger.Debug($"EVENT RCV - SpringEventHandler - Unmanaged case");
            }
        }

        /// <summary>
        /// For slabs, leaders are reset only when attached at midspan.
        /// </summary>
        private void SlabEventHandler(object recipient, Event.Event<Slab> e)
        {
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug($"EVENT RCV - SlabEventHandler - MODIFY");
                if (e.Target is Slab slab)
                {
                    var leaderListModelObjectDictionary = GetLeadersForModelObject(ServiceLocator.ApplicationService.CurrentStage.Parent, slab);
                    foreach (var stage in leaderListModelObjectDictionary.Keys)
                    {
                        foreach (var leader in leaderListModelObjectDictionary[stage])
                        {
                            if (leader.AttachmentPointNature == FatherElementOriginEnum.LEADER_SLAB_MIDSPAN)
                            {
                                ServiceLocator.SlabService.ResetLeader(slab, leader);
                            }
                        }
                    }
                }
            }
            else
            {
                logger.Debug($"EVENT RCV - SlabEventHandler - Unmanaged case");
            }
        }

        /// <summary>
        /// For wall elements, leaders are reset only when attached at the element midpoint.
        /// </summary>
        private void WallElementEventHandler(object recipient, Event.Event<WallElement> e)
        {
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug($"EVENT RCV - <WallElementEventHandler - MODIFY");
                if (e.Target is WallElement wallElement)
                {
                    var leaderListModelObjectDictionary = GetLeadersForModelObject(ServiceLocator.ApplicationService.CurrentStage.Parent, wallElement);
                    foreach (var stage in leaderListModelObjectDictionary.Keys)
                    {
                        foreach (var leader in leaderListModelObjectDictionary[stage])
                        {
                            if (leader.AttachmentPointNature == FatherElementOriginEnum.LEADER_WALL_ELEMENT_MIDPOINT)
                            {
                                ServiceLocator.WallElementService.ResetLeader(wallElement, leader);
                            }
                        }
                    }
                }
            }
            else
            {
                logger.Debug($"EVENT RCV - WallElementEventHandler - Unmanaged case");
            }
        }

        #region Reinforcement
        /// <summary>
        /// A longitudinal reinforcement can carry three leader kinds: left or circular, right, and
        /// shear rebars. Each is reset through MainModelService rather than an element-specific
        /// service, and leaders of any other nature are ignored.
        /// </summary>
        private void LongitudinalReinforcementEventHandler(object recipient, Event.Event<LongitudinalReinforcement> e)
        {
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug($"EVENT RCV - LongitudinalReinforcementEventHandler - MODIFY");
                if (e.Target is LongitudinalReinforcement lr)
                {
                    var leaderListModelObjectDictionary = GetLeadersForModelObject(ServiceLocator.ApplicationService.CurrentStage.Parent, lr);
                    foreach (var stage in leaderListModelObjectDictionary.Keys)
                    {
                        foreach (var leader in leaderListModelObjectDictionary[stage])
                        {
                            switch (leader.AttachmentPointNature)
                            {
                                case FatherElementOriginEnum.LEADER_REINFORCEMENT_LEFT_OR_CIRC_REBARS:
                                    ServiceLocator.MainModelService.ResetLeftReinforcementLeader(lr, leader);
                                    break;
                                case FatherElementOriginEnum.LEADER_REINFORCEMENT_RIGHT_REBARS:
                                    ServiceLocator.MainModelService.ResetRightReinforcementLeader(lr, leader);
                                    break;
                                case FatherElementOriginEnum.LEADER_RINFORCEMENT_SHEAR_REBARS:
                                    ServiceLocator.MainModelService.ResetShearReinforcementLeader(lr, leader);
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                logger.Debug($"EVENT RCV - TiebackEventHandler - Unmanaged case");
            }
        }
        #endregion Reinforcement
        #region Raker
        /// <summary>
        /// A raker's leaders either follow the one-dimensional position or the raker midpoint, and
        /// RakerService has a separate method for each.
        /// </summary>
        private void RakerEventHandler(object recipient, Event.Event<Raker> e)
        {
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug($"EVENT RCV - RakerEventHandler - MODIFY");
                if (e.Target is Raker raker)
                {
                    var leaderListModelObjectDictionary = GetLeadersForModelObject(ServiceLocator.ApplicationService.CurrentStage.Parent, raker);
                    foreach (var stage in leaderListModelObjectDictionary.Keys)
                    {
                        foreach (var leader in leaderListModelObjectDictionary[stage])
                        {
                            switch (leader.AttachmentPointNature)
                            {
                                case FatherElementOriginEnum.LEADER_ONE_DIM_ELEMENT_POSITION:
                                    ServiceLocator.RakerService.ResetLeader(raker, leader);
                                    break;
                                case FatherElementOriginEnum.LEADER_RAKER_MIDPOINT:
                                    ServiceLocator.RakerService.ResetLeaderMidPoint(raker, leader);
                                    break;
                            }
                        }
                    }
                  }
            }
            else
            {
                logger.Debug($"EVENT RCV - RAkerEventHandler - Unmanaged case");
            }
        }
        #endregion Raker
        #region CwallElement
        /// <summary>
        /// Combined wall elements use the same midpoint nature as WallElement, but their leaders
        /// are reset by CombinedWallElementService.
        /// </summary>
        private void CWallEventHandler(object recipient, Event.Event<CombinedWallElement> e)
        {
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug($"EVENT RCV - CwallEventHandler - MODIFY");
                if (e.Target is CombinedWallElement cwall)
                {
                    var leaderListModelObjectDictionary = GetLeadersForModelObject(ServiceLocator.ApplicationService.CurrentStage.Parent, cwall);
                    foreach (var stage in leaderListModelObjectDictionary.Keys)
                    {
                        foreach (var leader in leaderListModelObjectDictionary[stage])
                        {
                            if (leader.AttachmentPointNature == FatherElementOriginEnum.LEADER_WALL_ELEMENT_MIDPOINT)
                            {
                                ServiceLocator.CombinedWallElementService.ResetLeader(cwall, leader);
                            }
                        }
                    }
                }
            }
            else
            {
                logger.Debug($"EVENT RCV - CwallEventHandler - Unmanaged case");
            }
        }
        #endregion CwallElement
        #region SlipRestraint
        /// <summary>
        /// For slip restraints, only position-based leaders are reset.
        /// </summary>
        private void CslipEventHandler(object recipient, Event.Event<SlipRestraint> e)
        {
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug($"EVENT RCV - CslipEventHandler - MODIFY");
                if (e.Target is SlipRestraint cslip)
                {
                    var leaderListModelObjectDictionary = GetLeadersForModelObject(ServiceLocator.ApplicationService.CurrentStage.Parent, cslip);
                    foreach (var stage in leaderListModelObjectDictionary.Keys)
                    {
                        foreach (var leader in leaderListModelObjectDictionary[stage])
                        {
                            if (leader.AttachmentPointNature == FatherElementOriginEnum.LEADER_ONE_DIM_ELEMENT_POSITION)
                            {
                                ServiceLocator.SlipRestraintService.ResetLeader(cslip, leader);
                            }
                        }
                    }
                }
            }
            else
            {
                logger.Debug($"EVENT RCV -CslipEventHandler - Unmanaged case");
            }
        }
        #endregion SlipRestraint
        #region Geogrid
        /// <summary>
        /// For geogrids, only leaders attached at the one-dimensional element position are reset,
        /// through GeogridService.
        /// </summary>
        private void GeogridEventHandler(object recipient, Event.Event<Geogrid> e)
        {
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug($"EVENT RCV - GeogridEventHandler - MODIFY");
                if (e.Target is Geogrid geog)
                {
                    var leaderListModelObjectDictionary = GetLeadersForModelObject(ServiceLocator.ApplicationService.CurrentStage.Parent, geog);
                    foreach (var stage in leaderListModelObjectDictionary.Keys)
                    {
                        foreach (var leader in leaderListModelObjectDictionary[stage])
                        {
                            if (leader.AttachmentPointNature == FatherElementOriginEnum.LEADER_ONE_DIM_ELEMENT_POSITION)
                            {
                                ServiceLocator.GeogridService.ResetLeader(geog, leader);
                            }
                        }
                    }
                }
            }
            else
            {
                logger.Debug($"EVENT RCV -GeogridEventHandler - Unmanaged case");
            }
        }
        #endregion Geogrid
        #region Geopile
        /// <summary>
        /// For geopiles, only position-based leaders are reset, through GeopileService. Events of
        /// any type other than MODIFY are only logged.
        /// </summary>
        private void GeopileEventHandler(object recipient, Event.Event<Geopile> e)
        {
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug($"EVENT RCV - GeopileEventHandler - MODIFY");
                if (e.Target is Geopile geop)
                {
                    var leaderListModelObjectDictionary = GetLeadersForModelObject(ServiceLocator.ApplicationService.CurrentStage.Parent, geop);
                    foreach (var stage in leaderListModelObjectDictionary.Keys)
                    {
                        foreach (var leader in leaderListModelObjectDictionary[stage])
                        {
                            if (leader.AttachmentPointNature == FatherElementOriginEnum.LEADER_ONE_DIM_ELEMENT_POSITION)
                            {
                                ServiceLocator.GeopileService.ResetLeader(geop, leader);
                            }
                        }
                    }
                }
            }
            else
            {
                logger.Debug($"EVENT RCV -GeopileEventHandler - Unmanaged case");
            }
        }


        #endregion Geopile
        #endregion EventHandler
    }
}
