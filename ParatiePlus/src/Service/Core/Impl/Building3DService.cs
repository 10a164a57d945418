/*
 * Manages 3D buildings stored in the design sections of the current project. It creates a default
 * building and adds, replaces and removes buildings. Per-stage data lives in each section's
 * StageBuilding3DDependentDataDictionary, keyed by building, then by stage. Lookups scan every
 * section in order, match buildings by Id and return the first hit or null. Add, modify and delete
 * calls broadcast an Event<Building3D> through the default WeakReferenceMessenger; creating and
 * deleting per-stage data are separate calls.
 */
using System.Collections.Generic;
using ParatiePlusModel.Model.ModelObject;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using CommunityToolkit.Mvvm.Messaging;

namespace ParatiePlus.Service.Core.Impl
{
    public class Building3DService : IBuilding3DService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(Building3DService));

        /// <summary>
        /// Also makes the new building the current selection before the ADD event is sent; no
        /// per-stage data is created here.
        /// </summary>
        public void AddBuilding3D(Building3D building3D, DesignSection designSection)
        {
            logger.Debug("AddBuilding3D("+ building3D + ") to DesignSection (" + designSection.Name + ")");

            designSection.Building3DList.Add(building3D);
            ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(building3D);

            logger.Debug("EVENT SND - Building3D Event - ADD");
            WeakReferenceMessenger.Default.Send(new Event<Building3D>(EventType.ADD, building3D));
        }

        /// <summary>
        /// Assumes a project is loaded, since GetProject() is dereferenced directly.
        /// </summary>
        public Building3D GetBuilding3DById(int id)
        {
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (Building3D building3D in designSection.Building3DList)
                {
                    if (building3D.Id == id)
                    {
                        return building3D;
                    }
                }
            }
            return null;
        }

        public List<Building3D> GetAllBuildings3DInProject()
        {
            List<Building3D> allBuildings3DInProject = new List<Building3D>();

            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (Building3D building3D in designSection.Building3DList)
                {
                    allBuildings3DInProject.Add(building3D);
                }
            }

            return allBuildings3DInProject;
        }

        /// <summary>
        /// Builds a building but adds it to no section. Default sizes are given in M_KN_S_K and
        /// converted to the project's units: basement height 4, superstructure height 8, plan
        /// widths 5 by 5, footing thickness 0.5. X and Y are used as they are, without conversion.
        /// </summary>
        public Building3D CreateDefaultBuilding3D()
        {
            Project project = ServiceLocator.MainModelService.GetProject();
            Building3D newBuilding3D = new Building3D(GuidGenerator.GenerateNewGuid());
            Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
            double x = 0.0;
            // With an enabled left wall, X is halfway between the wall and the section's XMin.
            // Example: XMin -10 and wall X 0 give X = -5. Otherwise X stays 0.
            if (currentStage != null && currentStage.Parent.WallLeft != null && currentStage.Parent.WallLeft.IsEnabled)
            {
                x = (currentStage.Parent.XMin.Value.Value + currentStage.Parent.WallLeft.X.Value.Value) / 2;
            }
            newBuilding3D.Angle = new PhysicalAngle(0.0);
            newBuilding3D.GradeElevation = new PhysicalLength(0.0);
            newBuilding3D.BasementHeight_Hb = new PhysicalLength(UomSystem.Convert(new PhysicalLength(4), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            newBuilding3D.Name = "Building";
            newBuilding3D.SuperstructureHeight_Hs = new PhysicalLength(UomSystem.Convert(new PhysicalLength(8), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            newBuilding3D.WidthOnX = new PhysicalLength(UomSystem.Convert(new PhysicalLength(5), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            newBuilding3D.WidthOnY = new PhysicalLength(UomSystem.Convert(new PhysicalLength(5), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            newBuilding3D.FootingThickness = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.5), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            newBuilding3D.X = new PhysicalLength(x);
            newBuilding3D.Y = new PhysicalLength(0.0);

            return newBuilding3D;
        }

        /// <summary>
        /// The section is found by Id, so the argument may be a different instance from the stored
        /// one, and every entry with that Id is replaced by it. If no section holds the Id, nothing
        /// changes and no event is sent.
        /// </summary>
        public void ModifyBuilding3D(Building3D building3D)
        {
            Project project = ServiceLocator.MainModelService.GetProject();
            if (project != null && project.DesignSectionList != null)
            {
                DesignSection designSection = GetDesignSectionByBuilding3D(building3D);
                if (designSection != null)
                {
                    for (int i = 0; i < designSection.Building3DList.Count; i++)
                    {
                        if (designSection.Building3DList[i].Id == building3D.Id)
                        {
                            designSection.Building3DList[i] = building3D;
                        }
                    }

                    logger.Debug("EVENT SND - Building3D Event - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<Building3D>(EventType.MODIFY, building3D));
                }
            }
        }

        /// <summary>
        /// Only the building leaves the list; its per-stage data stays until
        /// DeleteBuilding3DStageDependentData is called. The DELETE event is sent whenever a
        /// section is found, whatever Remove returns.
        /// </summary>
        public void DeleteBuilding3D(Building3D building3D)
        {
            logger.Debug("DeleteBuilding3D("+ building3D + ")");

            DesignSection designSection = GetDesignSectionByBuilding3D(building3D);
            if (designSection != null)
            {
                designSection.Building3DList.Remove(building3D);

                logger.Debug("EVENT SND - Building3D Event - DELETE");
                WeakReferenceMessenger.Default.Send(new Event<Building3D>(EventType.DELETE, building3D));
            }
        }

        /// <summary>
        /// ContainsKey uses the dictionary's key comparison, not the Id lookup used to find the
        /// section. Without an existing entry nothing is stored and no event is sent.
        /// </summary>
        public void ModifyBuilding3DStageDependentData(Building3D building3D, Dictionary<Stage, Building3DStageDependentData> data)
        {
            DesignSection designSection = GetDesignSectionByBuilding3D(building3D);
            if (designSection != null && designSection.StageBuilding3DDependentDataDictionary.ContainsKey(building3D))
            {
                designSection.StageBuilding3DDependentDataDictionary[building3D] = data;

                logger.Debug("EVENT SND - Building3D Event - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event<Building3D>(EventType.MODIFY, building3D));
            }
        }

        /// <summary>
        /// Returns a new list with every building of the stage's section, whatever the stage; empty
        /// when the stage or its section is null.
        /// </summary>
        public List<Building3D> GetAllBuildings3DByStage(Stage stage)
        {
            List<Building3D> building3Ds = new List<Building3D>();

            if (stage != null)
            {
                if (stage.Parent != null)
                {
                    foreach (Building3D building3D in stage.Parent.Building3DList)
                    {
                        building3Ds.Add(building3D);
                    }
                }
            }
            return building3Ds;
        }

        /// <summary>
        /// Any existing data for the building is replaced with one fresh
        /// Building3DStageDependentData per stage in the section, so a section with 3 stages gives
        /// 3 entries. Stages added later get no entry from this call.
        /// </summary>
        public void CreateBuilding3DStageDependentData(Stage stage, Building3D building3D)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageBuilding3DDependentDataDictionary.ContainsKey(building3D))
            {
                designSection.StageBuilding3DDependentDataDictionary.Add(building3D, new Dictionary<Stage, Building3DStageDependentData>());
            }
            else
            {
                designSection.StageBuilding3DDependentDataDictionary[building3D] = new Dictionary<Stage, Building3DStageDependentData>();
            }

            foreach (Stage s in designSection.StageList)
            {
                designSection.StageBuilding3DDependentDataDictionary[building3D].Add(s, new Building3DStageDependentData());
            }
        }

        /// <summary>
        /// Finds the section through the building's Id in Building3DList, so it works only while
        /// the building is still listed. If the building was already removed, the lookup returns
        /// null and this throws NullReferenceException.
        /// </summary>
        public void DeleteBuilding3DStageDependentData(Building3D building3D)
        {
            GetDesignSectionByBuilding3D(building3D).StageBuilding3DDependentDataDictionary.Remove(building3D);
        }

        public DesignSection GetDesignSectionByBuilding3D(Building3D building3D)
        {
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (Building3D bld in designSection.Building3DList)
                {
                    if (building3D.Id == bld.Id)
                    {
                        return designSection;
                    }
                }
            }
            return null;
        }
    }
}
