/*
 * Keeps the measure lists of stages up to date and announces each change through the
 * weak-reference messenger as an Event<Measure> tagged ADD, MODIFY or DELETE. Adding and modifying
 * act on one stage, while deleting can act on one stage or on every stage of a design section.
 * Measures are matched first by reference and then by Id, so a copy with the same Id can stand for
 * the stored one. The constructor also subscribes to tieback events, which are only logged.
 */
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using log4net.Repository.Hierarchy;
using ParatiePlus.Event;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace ParatiePlus.Service.Core.Impl
{
    public class MeasureService : IMeasureService
    {

        private static readonly ILog logger = LogManager.GetLogger(typeof(MeasureService));
        public MeasureService()
        {
            logger.Debug("constructor MeasureService");
            // The registration is weak, so it does not keep this service alive, and the handler
            // runs for every Event<TieBack> sent through the default messenger.
            WeakReferenceMessenger.Default.Register<Event<TieBack>>(this, TiebackEventHandler);


        }

        public void AddMeasureToStage(Stage stage, Measure measure)
        {

            // A stage may start with no list, so one is created here before the first measure is
            // added.
            if (stage.MeasureList == null)
            {
                stage.MeasureList = new List<Measure>();
            }
            stage.MeasureList.Add(measure);
            logger.Debug("EVENT SND - Slab Measure - ADD");
            // Listeners are notified after the list has changed, so they find the new measure
            // already in place.
            WeakReferenceMessenger.Default.Send(new Event<Measure>(EventType.ADD, measure));

        }



        public void ModifyMeasureInStage(Stage stage, Measure measure)
        {
            if (stage.MeasureList != null)
            {
                int index = -1;
                int position = -1;
                // Finds the position of the first measure with the same Id. If none matches, index
                // stays -1, nothing is replaced and no event is sent.
                foreach (Measure m in stage.MeasureList)
                {
                    position++;
                    if (measure.Id == m.Id)
                    {
                        index = position;
                        break;
                    }
                }
                if (index != -1)
                {
                    stage.MeasureList[index] = measure;


                    logger.Debug("EVENT SND - Slab Measure - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<Measure>(EventType.MODIFY, measure));
                }
            }

        }

        public void RemoveMeasureFromStage(Stage stage, Measure measure)
        {
            if (stage.MeasureList != null)
            {
                // The exact object is tried first, then the first measure that shares its Id.
                if (stage.MeasureList.Contains(measure))
                {
                    stage.MeasureList.Remove(measure);
                }
                else
                {
                    Measure measureToRemove = stage.MeasureList.Where(o => o.Id == measure.Id).FirstOrDefault();
                    if (measureToRemove != null)
                    {
                        stage.MeasureList.Remove(measureToRemove);
                    }
                }

                // The DELETE event is sent whenever the list exists, even if no entry was found to
                // remove.
                logger.Debug("EVENT SND - Slab Measure - DELETE");
                WeakReferenceMessenger.Default.Send(new Event<Measure>(EventType.DELETE, measure));
            }
        }

        public void DeleteMeasure(DesignSection designSection, Measure measure)
        {
            foreach (Stage s in designSection.StageList)
            {
                if (s.MeasureList != null)
                {
                    if (s.MeasureList.Contains(measure))
                    {
                        s.MeasureList.Remove(measure);
                    }
                    else
                    {
                        Measure measureToRemove = s.MeasureList.Where(o => o.Id == measure.Id).FirstOrDefault();
                        if (measureToRemove != null)
                        {
                            s.MeasureList.Remove(measureToRemove);
                        }
                    }
                    logger.Debug("EVENT SND - Slab Measure - DELETE");
                    // One DELETE event is sent for each stage that has a list, so a section with
                    // three such stages raises three events for the same measure.
                    WeakReferenceMessenger.Default.Send(new Event<Measure>(EventType.DELETE, measure));
                }
            }
        }

        public Dictionary<Stage, List<Measure>> GetMeasuresForModelObject(DesignSection designSection, BaseModelObject modelObject)
        {
            Dictionary<Stage, List<Measure>> measuresForModelObject = new Dictionary<Stage, List<Measure>>();
            foreach (Stage s in designSection.StageList)
            {

            }
            return measuresForModelObject;
        }

        private void TiebackEventHandler(object recipient, Event<TieBack> e)
        {

            if (e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - TiebackEventHandler - MODIFY");
                return;
            }
            logger.Debug("EVENT RCV - TiebackEventHandler - Unmanaged case");
        }
    }
}
