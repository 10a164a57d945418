/*
 * Keeps wall line loads inside the project's design sections and offers add, look-up, modify and
 * delete operations on them and on their per-stage data. Each load sits in the WallLineLoadList of
 * one design section. Every look-up by load scans all sections and matches on Id, so modify,
 * delete and stage-data calls only find a section while the load is still listed. Per-stage
 * settings live in the section's StageWallLineLoadDependentDataDictionary, keyed first by load and
 * then by stage. Add, modify, delete and stage-data modify send an Event through the default
 * WeakReferenceMessenger.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using log4net;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Service.Core.Impl
{
    public class WallLineLoadService : IWallLineLoadService
    {

        private static readonly ILog logger = LogManager.GetLogger(typeof(WallLineLoadService));

        /// <summary>
        /// Finds the design section that owns the load's wall by wall Id, appends the load, makes
        /// it the current selection and sends an ADD event. The wall must belong to a section,
        /// since ds.Name is read without a null check.
        /// </summary>
        public void AddWallLineLoad(WallLineLoad wallLineLoad)
        {
            Wall wall = wallLineLoad.Wall;
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByWallId(wall.Id);

            logger.Debug("AddWallLineLoad(" + wallLineLoad + ") to DesignSection (" + ds.Name + ")");
            ds.WallLineLoadList.Add(wallLineLoad);

            // Selection is set before the ADD message goes out, so receivers already see the new
            // load as selected.
            ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(wallLineLoad);
            logger.Debug("EVENT SND - WallLineLoad Event - ADD");
            WeakReferenceMessenger.Default.Send(new Event<WallLineLoad>(EventType.ADD, wallLineLoad));
        }

        /// <summary>
        /// Scans each section's list in order and returns the first load with the matching Id, or
        /// null when none matches.
        /// </summary>
        public WallLineLoad GetWallLineLoadById(int id)
        {
            var dsList = ServiceLocator.MainModelService.GetProject().DesignSectionList;
            foreach (DesignSection ds in dsList)
            { 
                foreach (WallLineLoad wallLineLoad in ds.WallLineLoadList)
                {
                    if (wallLineLoad.Id == id)
                    {
                        return wallLineLoad;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gathers loads from all sections whose wall is enabled; unless the static
        /// BaseModelObject.ignoreVisibility flag is set, both the load and its wall must also be
        /// visible.
        /// </summary>
        public List<WallLineLoad> GetAllWallLineLoadsInProject()
        {
            List<WallLineLoad> wallLineLoadList = new List<WallLineLoad>();
            var dsList = ServiceLocator.MainModelService.GetProject().DesignSectionList;
            foreach (DesignSection ds in dsList)
            {
                foreach (WallLineLoad wallLineLoad in ds.WallLineLoadList)
                {
                    if (wallLineLoad.Wall.IsEnabled)
                    {
                        if (BaseModelObject.ignoreVisibility ||
                            (wallLineLoad.IsVisible.Value.Value && wallLineLoad.Wall.IsVisible.Value.Value))
                        {
                            wallLineLoadList.Add(wallLineLoad);
                        }
                    }
                }
            }
            return wallLineLoadList;
        }

        /// <summary>
        /// The stage only serves to pick its parent design section, whose loads are filtered by the
        /// same enabled and visibility rules as GetAllWallLineLoadsInProject. A null stage or
        /// parent gives an empty list.
        /// </summary>
        public List<WallLineLoad> GetAllWallLineLoadsByStage(Stage stage)
        {
            List<WallLineLoad> wallLineLoadList = new List<WallLineLoad>();

            if (stage != null && stage.Parent != null)
            {
                foreach (WallLineLoad wallLineLoad in stage.Parent.WallLineLoadList)
                {
                    if (wallLineLoad.Wall.IsEnabled)
                    {
                        if (BaseModelObject.ignoreVisibility || (wallLineLoad.IsVisible.Value.Value && wallLineLoad.Wall.IsVisible.Value.Value))
                        {
                            wallLineLoadList.Add(wallLineLoad);
                        }


                    }
                }
            }
            return wallLineLoadList;
        }

        /// <summary>
        /// Reads the Active flag stored for this load and stage. Both keys must exist, as set up by
        /// CreateWallLineLoadStageDependentData, or the dictionary indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public bool GetActiveValueOfWallLineLoadByStage(Stage stage, WallLineLoad wallLineLoad)
        {
            bool active = false;

            if (stage.Parent.StageWallLineLoadDependentDataDictionary[wallLineLoad][stage].Active)
                active = true;

            return active;
        }

        /// <summary>
        /// Returns a name unique among the loads of section ds whose wall is enabled, starting from
        /// e's name or "WallLineLoad" and appending "_New" until nothing matches. With
        /// "WallLineLoad" and "WallLineLoad_New" taken, the first pass gives "WallLineLoad_New",
        /// the second "WallLineLoad_New_New", and the third finds no match.
        /// </summary>
        private string ProposeName(DesignSection ds, WallLineLoad e = null)
        {
            string name;
            if (e != null)
            {
                name = e.Name;
            }
            else
            {
                name = "WallLineLoad";
            }

            List<WallLineLoad> cl = new List<WallLineLoad>();
            foreach (DesignSection d in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                if (d == ds)
                {
                    foreach (WallLineLoad e2 in d.WallLineLoadList)
                    {
                        if (e2 != null && e2.Wall.IsEnabled)
                        {
                            cl.Add(e2);
                        }
                    }
                }
            }

            bool found;
            // A hit restarts the scan from the start of cl, because the lengthened name may equal
            // an entry already passed.
            do
            {
                found = false;
                foreach (WallLineLoad c in cl)
                {
                    
                    if (name == c.Name)
                    {
                        name += "_New";
                        found = true;
                        break;
                    }
                }

            } while (found);

            return name;
        }

        /// <summary>
        /// Builds a load that is not yet in any section; it still has to go through
        /// AddWallLineLoad. The default elevation is the midpoint of the wall extension: with Item1
        /// = -10 and Item2 = 0 it is 0 - (0 - (-10)) / 2 = -5.
        /// </summary>
        public WallLineLoad CreateDefaultWallLineLoad(Wall wall)
        {
            var proj = ServiceLocator.MainModelService.GetProject();
            var pair = ServiceLocator.MainModelService.GetWallExtension(wall);

            var wallLineLoad = new WallLineLoad(GuidGenerator.GenerateNewGuid());
            wallLineLoad.Elevation = new PhysicalLength(
                                    (pair.Item2.Value) - ((pair.Item2.Value - pair.Item1.Value)/2));
            // The name is checked against the loads of the current design section.
            wallLineLoad.Name = ProposeName(ServiceLocator.MainModelService.GetCurrentDesignSection());
            
            // Defaults are stated in the M_KN_S_K system (Px = 1, Pz = 0, M = 0) and converted, so
            // the stored numbers are in the project's unit system.
            wallLineLoad.Px = new PhysicalLoad(UomSystem.Convert(new PhysicalLoad(1), UomSystemEnum.M_KN_S_K, proj.ProjectUom).Value);
            wallLineLoad.Pz = new PhysicalLoad(UomSystem.Convert(new PhysicalLoad(0), UomSystemEnum.M_KN_S_K, proj.ProjectUom).Value);
            wallLineLoad.M = new PhysicalMomentPerUnit(UomSystem.Convert(new PhysicalMomentPerUnit(0), UomSystemEnum.M_KN_S_K, proj.ProjectUom).Value);

            wallLineLoad.Wall = wall;

            return wallLineLoad;
        }

        /// <summary>
        /// Puts the passed object at each position in the load's section whose Id matches, then
        /// sends MODIFY. When there is no project, no section list, or no section holding the Id,
        /// nothing changes and no event is sent.
        /// </summary>
        public void ModifyWallLineLoad(WallLineLoad wallLineLoad)
        {
            var proj = ServiceLocator.MainModelService.GetProject();

            if (proj != null && proj.DesignSectionList != null)
            {
                DesignSection designSection = GetDesignSectionByWallLineLoad(wallLineLoad);

                if (designSection != null)
                {
                    // The loop has no break, so every entry with this Id is replaced.
                    for (int i = 0; i < designSection.WallLineLoadList.Count; i++)
                    {
                        if (designSection.WallLineLoadList[i].Id == wallLineLoad.Id)
                        {
                            designSection.WallLineLoadList[i] = wallLineLoad;
                        }
                    }
                    logger.Debug("EVENT SND - WallLineLoad Event - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<WallLineLoad>(EventType.MODIFY, wallLineLoad));
                }
            }
        }

        /// <summary>
        /// Removes the load from its section and sends DELETE. The section is found by Id, but
        /// List.Remove matches by Equals, so the removal follows how WallLineLoad defines equality.
        /// Stage data is left in place; DeleteWallLineLoadStageDependentData needs the load still
        /// listed, so call it before this.
        /// </summary>
        public void DeleteWallLineLoad(WallLineLoad wallLineLoad)
        {
            logger.Debug("DeleteWallLineLoad(" + wallLineLoad + ")");
            DesignSection designSection = GetDesignSectionByWallLineLoad(wallLineLoad);

            if (designSection != null)
            {
                designSection.WallLineLoadList.Remove(wallLineLoad);

                logger.Debug("EVENT SND - WallLineLoad Event - DELETE");
                WeakReferenceMessenger.Default.Send(new Event<WallLineLoad>(EventType.DELETE, wallLineLoad));
            }
        }

        /// <summary>
        /// Replaces the load's whole per-stage map and sends MODIFY, but only when the load already
        /// has an entry; otherwise nothing is stored and no event is sent.
        /// </summary>
        public void ModifyWallLineLoadStageDependentData(WallLineLoad wallLineLoad, Dictionary<Stage, WallLineLoadStageDependentData> data)
        {
            DesignSection designSection = GetDesignSectionByWallLineLoad(wallLineLoad);

            if (designSection != null && designSection.StageWallLineLoadDependentDataDictionary.ContainsKey(wallLineLoad))
            {
                designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad] = data;
                logger.Debug("EVENT SND - WallLineLoad Event - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event<WallLineLoad>(EventType.MODIFY, wallLineLoad));
                
            }
        }

        /// <summary>
        /// Creates or resets the load's per-stage map in the stage's parent section, with one new
        /// entry per stage of that section. Each entry gets Multiplier 1, and its other fields keep
        /// their defaults. The stage only serves to reach that section and must have a non-null
        /// Parent.
        /// </summary>
        public void CreateWallLineLoadStageDependentData(Stage stage, WallLineLoad wallLineLoad) {
            DesignSection designSection = stage.Parent;

            if (!designSection.StageWallLineLoadDependentDataDictionary.ContainsKey(wallLineLoad))
            {
                designSection.StageWallLineLoadDependentDataDictionary.Add(wallLineLoad, new Dictionary<Stage, WallLineLoadStageDependentData>());
            }
            else
            {
                designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad] = new Dictionary<Stage, WallLineLoadStageDependentData>();
            }

            // Adding into the freshly made map only meets a duplicate key if StageList repeats a
            // stage, in which case Add throws.
            foreach (Stage s in designSection.StageList)
            {
                designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad].Add(s, new WallLineLoadStageDependentData());
                designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad][s].Multiplier = new PhysicalPure(1);
            }
        }

        /// <summary>
        /// Drops the load's per-stage map. The section is located through its WallLineLoadList, so
        /// the load must still be listed there when this runs.
        /// </summary>
        public void DeleteWallLineLoadStageDependentData(WallLineLoad wallLineLoad)
        {
            DesignSection designSection = GetDesignSectionByWallLineLoad(wallLineLoad);

            designSection.StageWallLineLoadDependentDataDictionary.Remove(wallLineLoad);
        }

        /// <summary>
        /// Returns the first section whose list holds a load with the same Id, or null. The match
        /// is by Id, not by reference, so a modified copy still finds its section.
        /// </summary>
        public DesignSection GetDesignSectionByWallLineLoad(WallLineLoad wallLineLoad)
        {
            var dsList = ServiceLocator.MainModelService.GetProject().DesignSectionList;
            foreach (DesignSection ds in dsList)
            {
                foreach (WallLineLoad wll in ds.WallLineLoadList)
                {
                    if (wallLineLoad.Id == wll.Id)
                    {
                        return ds;
                    }
                }
            }
            return null;
        }
    }
}
