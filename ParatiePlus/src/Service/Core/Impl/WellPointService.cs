/*
 * Manages the well points kept in each stage's water data and broadcasts their changes. Lookups
 * walk the project's design sections, then their stages, then each stage's well point list,
 * skipping stages with no water or no list. CreateDefaultWellPoint builds a detached point with a
 * unique name and defaults in project units, and AddWellPoint attaches and selects it.
 * ModifyWellPoint and DeleteWellPoint first find the owning stage through GetStageByWellPointId,
 * and each change that reaches a list is announced as an Event<WellPoint> on the default
 * WeakReferenceMessenger.
 */
using System.Collections.Generic;
using System.Windows;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Core.Impl
{
    public class WellPointService : IWellPointService
    {
        #region Paratie Services
        /// <summary>
        /// Shared by all instances; used only for debug tracing of calls and sent events.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(WellPointService));
        #endregion

        #region Paratie Service Methods
        /// <summary>
        /// Method that adds a well point to a stage
        /// </summary>
        /// <param name="wellPoint">Well Point to add to stage</param>
        /// <param name="stage">Stage of section selected</param>
        public void AddWellPoint(WellPoint wellPoint, Stage stage)
        {
            logger.Debug("AddWellPoint(" + wellPoint + ") to Stage (" + stage.Name + ")");
            // A stage without water data cannot hold well points, so the call then does nothing:
            // no list, no selection change, no event.
            if (stage.Water != null)
            {
                // The list is created on first use; adding the same point twice stores it twice,
                // since nothing checks for duplicates.
                if (stage.Water.WellPointList == null)
                {
                    stage.Water.WellPointList = new();
                }
                stage.Water.WellPointList.Add(wellPoint);
                // The selection is changed before the ADD message is sent, so it already points at
                // the new well point when the message goes out.
                ServiceLocator.ApplicationService.CurrentSelection = new(wellPoint);

                logger.Debug("EVENT SND - WellPoint Event - ADD");
                WeakReferenceMessenger.Default.Send(new Event<WellPoint>(EventType.ADD, wellPoint));
            }
        }

        /// <summary>
        /// Method that gets a specific well point by its identifier
        /// </summary>
        /// <returns>Well point with the given identifier, or null</returns>
        public WellPoint GetWellPointById(int id)
        {
            // Returns the first match in section, then stage, order; if one point sits in several
            // stages, the earliest stage wins, and null means no stage holds the id.
            foreach (DesignSection ds in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (Stage stage in ds.StageList)
                {
                    if (stage.Water != null)
                    {
                        if (stage.Water.WellPointList != null)
                        {
                            foreach (WellPoint wp in stage.Water.WellPointList)
                            {
                                if (wp.Id == id)
                                {
                                    return wp;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Method that gets all well points of project
        /// </summary>
        /// <returns>List of all Project well points</returns>
        public List<WellPoint> GetAllWellPointsInProject()
        {
            // Flattens every stage's list into a new list without removing duplicates; it is empty
            // when no stage has well points.
            var returnedList = new List<WellPoint>();

            foreach (DesignSection ds in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (Stage stage in ds.StageList)
                {
                    if (stage.Water != null)
                    {
                        if (stage.Water.WellPointList != null)
                        {
                            foreach (WellPoint wp in stage.Water.WellPointList)
                            {
                                returnedList.Add(wp);
                            }
                        }
                    }
                }
            }
            return returnedList;
        }

        /// <summary>
        /// Method that proposes a name for a new well point
        /// </summary>
        /// <returns>name proposed</returns>
        private string ProposeName(DesignSection ds, WellPoint e = null)
        {
            // The seed is the given point's name, or "WellPoint" when none is given.
            var initialName = e != null ? e.Name : "WellPoint";
            List<WellPoint> currentWellPointList = new();
            foreach (DesignSection design in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                // Only names inside the section matching ds count, so the same name may be
                // proposed again in another section; a null ds matches nothing and the seed is
                // returned unchanged.
                if (design == ds)
                {
                    foreach (Stage stage in design.StageList)
                    {
                        if (stage.Water != null)
                        {
                            if (stage.Water.WellPointList != null)
                            {
                                foreach (WellPoint wp in stage.Water.WellPointList)
                                {
                                    currentWellPointList.Add(wp);
                                }
                            }
                        }
                    }
                } 
            }

            bool found;
            // Each clash appends "_New" and the scan starts over, because the list is unordered.
            // Example: with "WellPoint" and "WellPoint_New" present, the first pass gives
            // "WellPoint_New", the second "WellPoint_New_New", and the third finds no clash.
            do
            {
                found = false;
                foreach (WellPoint wp in currentWellPointList)
                {
                    if (initialName == wp.Name)
                    {
                        initialName += "_New";
                        found = true;
                        break;
                    }
                }
            } while (found);

            return initialName;
        }

        /// <summary>
        /// Method that creates a new well point in a centered position in the section plane and through the entire section at the well point
        /// </summary>
        /// <param name="stage">Stage of section selected</param>
        /// <returns>Well point default created</returns>
        public WellPoint CreateDefaultWellPoint(Stage stage)
        {
            // The project supplies the unit system that the metre-based defaults below are
            // converted into.
            Project projectFirstStage = ServiceLocator.MainModelService.GetProject();

            WellPoint wp = new(GuidGenerator.GenerateNewGuid());

            var xMin = stage.Parent.XMin.Value.Value;
            var xMax = stage.Parent.XMax.Value.Value;
            // By default the point sits midway across the section. If the left wall is enabled,
            // that wall becomes the left bound, and an enabled right wall also replaces the right
            // bound. Example: xMin 2 and xMax 10 give X = 6.
            if(stage.Parent.WallLeft.IsEnabled)
            {
                xMin = stage.Parent.WallLeft.X.Value.Value;
                if (stage.Parent.WallRight != null && stage.Parent.WallRight.IsEnabled)
                {
                    xMax = stage.Parent.WallRight.X.Value.Value;
                }
            }

            wp.X = new((xMin + (xMax - xMin) / 2));
            // The name is checked against the current design section, not against stage.Parent.
            wp.Name = ProposeName(ServiceLocator.MainModelService.GetCurrentDesignSection());
            // Defaults are given in M_KN_S_K (bottom -5, top 0, water -0.5, width 0.5, Z 0,
            // outflow 0) and converted to project units. The point is not yet in any stage;
            // AddWellPoint attaches it.
            wp.BottomElevation = new(UomSystem.Convert(new PhysicalLength(-5), UomSystemEnum.M_KN_S_K, projectFirstStage.ProjectUom).Value);
            wp.TopElevation = new(UomSystem.Convert(new PhysicalLength(0), UomSystemEnum.M_KN_S_K, projectFirstStage.ProjectUom).Value);
            wp.WaterElevation = new(UomSystem.Convert(new PhysicalLength(-0.5), UomSystemEnum.M_KN_S_K, projectFirstStage.ProjectUom).Value);
            wp.Width = new(UomSystem.Convert(new PhysicalLength(0.5), UomSystemEnum.M_KN_S_K, projectFirstStage.ProjectUom).Value);
            wp.IsEnabled = true;
            wp.Z = new(UomSystem.Convert(new PhysicalLength(0), UomSystemEnum.M_KN_S_K, projectFirstStage.ProjectUom).Value);
            wp.Outflow = new(UomSystem.Convert(new PhysicalFlowPerUnit(0), UomSystemEnum.M_KN_S_K, projectFirstStage.ProjectUom).Value);

            return wp;
        }

        /// <summary>
        /// Method that modifies a specific well point identified by its id
        /// </summary>
        /// <param name="wellPoint">Well point to modify</param>
        public void ModifyWellPoint(WellPoint wellPoint)
        {
            // The owning stage is found by id, so a point whose id is in no stage is ignored and
            // no event is sent.
            var stage = GetStageByWellPointId(wellPoint.Id);
            if (stage != null)
            {
                if (stage.Water != null)
                {
                    if (stage.Water.WellPointList != null)
                    {
                        // The loop does not stop at the first match, so every entry with this id
                        // in the stage is replaced by the given object.
                        for (var idx = 0; idx < stage.Water.WellPointList.Count; idx++)
                        {
                            if (stage.Water.WellPointList[idx].Id == wellPoint.Id)
                            {
                                stage.Water.WellPointList[idx] = wellPoint;
                            }
                        }

                        logger.Debug("EVENT SND - WellPoint Event - MODIFY");
                        WeakReferenceMessenger.Default.Send(new Event<WellPoint>(EventType.MODIFY, wellPoint));
                    }
                }
            }
        }

        /// <summary>
        /// Method that deletes a specific well point identified by its id
        /// </summary>
        /// <param name="wellPoint">Well point to delete</param>
        public void DeleteWellPoint(WellPoint wellPoint)
        {
            logger.Debug("DeleteWellPoint(" + wellPoint + ")");
            // The stage is found by id, but Remove takes out only the first entry that Equals the
            // given object. If none is equal, nothing is removed, yet the DELETE message is still
            // sent.
            var stage = GetStageByWellPointId(wellPoint.Id);
            if (stage != null)
            {
                if (stage.Water != null)
                {
                    if (stage.Water.WellPointList != null)
                    {
                        stage.Water.WellPointList.Remove(wellPoint);

                        logger.Debug("EVENT SND - WellPoint Event - DELETE");
                        WeakReferenceMessenger.Default.Send(new Event<WellPoint>(EventType.DELETE, wellPoint));
                    }
                }
            }
        }

        /// <summary>
        /// Method that gets all well points of stage
        /// </summary>
        /// <param name="stage">Stage</param>
        /// <returns>Well point list of stage</returns>
        public List<WellPoint> GetAllWellPointsByStage(Stage stage)
        {
            // The result is a new list, so changing it does not change the stage. A null stage, a
            // stage with no Parent, or a stage with no water or no list gives an empty list.
            var ret = new List<WellPoint>();
            if (stage != null)
            {
                if (stage.Parent != null)
                {
                    if (stage.Water != null)
                    {
                        if (stage.Water.WellPointList != null)
                        {
                            foreach (WellPoint wp in stage.Water.WellPointList)
                            {
                                ret.Add(wp);
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Method that gets the specific stage of a well point by its id
        /// </summary>
        /// <returns>Stage who as wellPoint id</returns>
        public Stage GetStageByWellPointId(int id)
        {
            // MainModelService narrows the search to one design section. Within it, the first
            // stage whose list holds the id is returned, or null if none does.
            var designSection = ServiceLocator.MainModelService.GetDesignSectionByWellPointId(id);
            foreach (Stage stage in designSection.StageList)
            {
                if (stage.Water != null)
                {
                    if (stage.Water.WellPointList != null)
                    {
                        foreach (WellPoint wp in stage.Water.WellPointList)
                        {
                            if (wp.Id == id)
                            {
                                return stage;
                            }
                        }
                    }
                }
            }
            return null;
        }
        #endregion
    }
}
