/*
 * Keeps wall surcharges inside the project's design sections and offers add, look-up, modify and
 * delete operations on them and on their per-stage data. Each surcharge sits in the
 * WallSurchargeList of one design section. Look-ups by surcharge scan all sections and match on
 * Id, so modify, delete and stage-data calls only find a section while the surcharge is still
 * listed. Per-stage settings live in StageWallSurchargeDependentDataDictionary, keyed by surcharge
 * and then by stage. Add and delete send an Event through the default WeakReferenceMessenger; the
 * modify methods change the model without sending one.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using System.Collections.Generic;
using ParatiePlusModel.Model.PhysicalQuantities;
using log4net;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// This class supports the CRUD operations on a WALL SURCHARGE.
    /// </summary>

    public class WallSurchargeService : IWallSurchargeService
    {

        private static readonly ILog logger = LogManager.GetLogger(typeof(WallSurchargeService));

        /// <summary>
        /// Finds the section that owns the surcharge's wall by wall Id, appends the surcharge,
        /// selects it and sends ADD. The wall must belong to a section, since ds.Name is read
        /// without a null check.
        /// </summary>
        public void AddWallSurcharge(WallSurcharge wallSurcharge)
        {
            Wall wall = wallSurcharge.Wall;
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByWallId(wall.Id);

            logger.Debug("AddWallSurcharge(" + wallSurcharge + ") to DesignSection (" + ds.Name + ")");
            ds.WallSurchargeList.Add(wallSurcharge);

            // Selection is set before the ADD message, so receivers see the new surcharge already
            // selected.
            ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(wallSurcharge);
            logger.Debug("EVENT SND - WallSurcharge Event - ADD");
            WeakReferenceMessenger.Default.Send(new Event<WallSurcharge>(EventType.ADD, wallSurcharge));
        }

        /// <summary>
        /// Returns the first surcharge across all sections with the given Id, or null when none
        /// matches.
        /// </summary>
        public WallSurcharge GetWallSurchargeById(int id)
        {
            var dsList = ServiceLocator.MainModelService.GetProject().DesignSectionList;
            foreach (DesignSection ds in dsList)
            {
                foreach (WallSurcharge wallSurcharge in ds.WallSurchargeList)
                {
                    if (wallSurcharge.Id == id)
                    {
                        return wallSurcharge;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps surcharges whose wall is enabled and, unless BaseModelObject.ignoreVisibility is
        /// set, whose surcharge and wall are both visible.
        /// </summary>
        public List<WallSurcharge> GetAllWallSurchargesInProject()
        {
            List<WallSurcharge> wallSurchargeList = new List<WallSurcharge>();
            foreach (DesignSection ds in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (WallSurcharge wallSurcharge in ds.WallSurchargeList)
                {
                    if (wallSurcharge.Wall.IsEnabled)
                    {

                        if (BaseModelObject.ignoreVisibility ||
                            (wallSurcharge.IsVisible.Value.Value && wallSurcharge.Wall.IsVisible.Value.Value))
                        {
                            wallSurchargeList.Add(wallSurcharge);
                        }
                    }
                }
            }
            return wallSurchargeList;
        }

        /// <summary>
        /// The stage only picks its parent section, filtered by the same rules as
        /// GetAllWallSurchargesInProject. A null stage or parent yields an empty list.
        /// </summary>
        public List<WallSurcharge> GetAllWallSurchargesByStage(Stage stage)
        {
            List<WallSurcharge> wallSurchargeList = new List<WallSurcharge>();

            if (stage != null && stage.Parent != null)
            {
                foreach (WallSurcharge wallSurcharge in stage.Parent.WallSurchargeList)
                {
                    if (wallSurcharge.Wall.IsEnabled)
                    {
                        if (BaseModelObject.ignoreVisibility ||
                            (wallSurcharge.IsVisible.Value.Value && wallSurcharge.Wall.IsVisible.Value.Value))
                        {
                            wallSurchargeList.Add(wallSurcharge);
                        }
                    }
                }
            }
            return wallSurchargeList;
        }
        /// <summary>
        /// Starts from e's name or "WallSurcharge" and appends "_New" until no surcharge on an
        /// enabled wall in section ds has that name. If "WallSurcharge" alone is taken, one pass
        /// gives "WallSurcharge_New" and the next pass finds no match.
        /// </summary>
        private string ProposeName(DesignSection ds, WallSurcharge e = null)
        {
            string name;
            if (e != null)
            {
                name = e.Name;
            }
            else
            {
                name = "WallSurcharge";
            }

            List<WallSurcharge> cl = new List<WallSurcharge>();
            foreach (DesignSection d in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                if (d == ds)
                {
                    foreach (WallSurcharge e2 in d.WallSurchargeList)
                    {
                        if (e2 != null && e2.Wall.IsEnabled)
                        {
                            cl.Add(e2);
                        }
                    }
                }
            }

            bool found;
            do
            {
                found = false;
                // After each hit the scan restarts, since the new name may match an entry already
                // checked.
                foreach (WallSurcharge c in cl)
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
        /// Builds a surcharge not yet in any section; AddWallSurcharge must still be called. With
        /// extension Item1 = -10 and Item2 = 0, Elevation is 0 - (0 - (-10)) / 2 = -5, TopElevation
        /// is 0 - 0.5 = -0.5 and LowerElevation is (-10 + 0) / 2 = -5.
        /// </summary>
        public WallSurcharge CreateDefaultWallSurcharge(Wall wall)
        {
            var proj = ServiceLocator.MainModelService.GetProject();
            var pair = ServiceLocator.MainModelService.GetWallExtension(wall);

            var wallSurcharge = new WallSurcharge(GuidGenerator.GenerateNewGuid());
            wallSurcharge.Elevation = new PhysicalLength(
                                    (pair.Item2.Value) - ((pair.Item2.Value - pair.Item1.Value) / 2));
            // The name is checked against the surcharges of the current design section.
            wallSurcharge.Name = ProposeName(ServiceLocator.MainModelService.GetCurrentDesignSection());
            
            wallSurcharge.TopElevation = new PhysicalLength(pair.Item2.Value.Value - 0.5);
            wallSurcharge.LowerElevation = new PhysicalLength((pair.Item1.Value.Value + pair.Item2.Value.Value) / 2);
            wallSurcharge.IsLoadPermanent = false;
            // Both end pressures start at 1 in the M_KN_S_K system, converted to the project's
            // unit system, giving a uniform default surcharge.
            wallSurcharge.SurchargeAtLowerElevation = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(1), UomSystemEnum.M_KN_S_K, proj.ProjectUom).Value);
            wallSurcharge.SurchargeAtTopElevation = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(1), UomSystemEnum.M_KN_S_K, proj.ProjectUom).Value);
            wallSurcharge.Wall = wall;

            return wallSurcharge;
        }

        /// <summary>
        /// Puts the passed object at each position in the surcharge's section whose Id matches;
        /// nothing changes if there is no project, no section list or no section holding the Id.
        /// </summary>
        public void ModifyWallSurcharge(WallSurcharge wallSurcharge)
        {
            var proj = ServiceLocator.MainModelService.GetProject();

            if (proj != null && proj.DesignSectionList != null)
            {
                DesignSection designSection = GetDesignSectionByWallSurcharge(wallSurcharge);

                if (designSection != null)
                {
                    for (int i = 0; i < designSection.WallSurchargeList.Count; i++)
                    {
                        if (designSection.WallSurchargeList[i].Id == wallSurcharge.Id)
                        {
                            designSection.WallSurchargeList[i] = wallSurcharge;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the surcharge from its section and sends DELETE. The section is found by Id,
        /// while List.Remove matches by Equals. Stage data stays, and
        /// DeleteWallSurchargeStageDependentData must run before this because it needs the
        /// surcharge still listed.
        /// </summary>
        public void DeleteWallSurcharge(WallSurcharge wallSurcharge)
        {
            logger.Debug("DeleteWallSurcharge(" + wallSurcharge + ")");
            DesignSection designSection = GetDesignSectionByWallSurcharge(wallSurcharge);

            if (designSection != null)
            {
                designSection.WallSurchargeList.Remove(wallSurcharge);

                logger.Debug("EVENT SND - WallSurcharge Event - DELETE");
                WeakReferenceMessenger.Default.Send(new Event<WallSurcharge>(EventType.DELETE, wallSurcharge));
            }
        }

        /// <summary>
        /// Replaces the whole per-stage map only when the surcharge already has one; otherwise the
        /// data is not stored.
        /// </summary>
        public void ModifyWallSurchargeStageDependentData(WallSurcharge wallSurcharge, Dictionary<Stage, WallSurchargeStageDependentData> data)
        {
            DesignSection designSection = GetDesignSectionByWallSurcharge(wallSurcharge);

            if (designSection != null && designSection.StageWallSurchargeDependentDataDictionary.ContainsKey(wallSurcharge))
            {
                designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge] = data;
            }
        }

        /// <summary>
        /// Creates or resets the surcharge's per-stage map in the stage's parent section, one new
        /// entry per stage with Multiplier 1 and other fields left at their defaults. The stage
        /// must have a non-null Parent.
        /// </summary>
        public void CreateWallSurchargeStageDependentData(Stage stage, WallSurcharge wallSurcharge)
        {
            DesignSection designSection = stage.Parent;

            if (!designSection.StageWallSurchargeDependentDataDictionary.ContainsKey(wallSurcharge))
            {
                designSection.StageWallSurchargeDependentDataDictionary.Add(wallSurcharge,
                    new Dictionary<Stage, WallSurchargeStageDependentData>());
            }
            else
            {
                designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge] =
                    new Dictionary<Stage, WallSurchargeStageDependentData>();
            }

            foreach (Stage s in designSection.StageList)
            {
                designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge].Add(s, new WallSurchargeStageDependentData());
                designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge][s].Multiplier = new PhysicalPure(1);
            }
        }

        /// <summary>
        /// Returns the stored Active flag for this surcharge and stage. A missing surcharge or
        /// stage key makes the indexer throw KeyNotFoundException.
        /// </summary>
        public bool GetActiveValueOfWallSurchargeByStage(Stage stage, WallSurcharge wallSurcharge)
        {
            bool active = false;

            if (stage.Parent.StageWallSurchargeDependentDataDictionary[wallSurcharge][stage].Active)
                active = true;

            return active;
        }

        /// <summary>
        /// Removes the per-stage map. The section is found through WallSurchargeList, so the
        /// surcharge must still be listed when this is called.
        /// </summary>
        public void DeleteWallSurchargeStageDependentData(WallSurcharge wallSurcharge)
        {
            DesignSection designSection = GetDesignSectionByWallSurcharge(wallSurcharge);

            designSection.StageWallSurchargeDependentDataDictionary.Remove(wallSurcharge);
        }

        /// <summary>
        /// Returns the first section holding a surcharge with the same Id, or null; the match is by
        /// Id, not by reference.
        /// </summary>
        public DesignSection GetDesignSectionByWallSurcharge(WallSurcharge wallSurcharge)
        {
            var dsList = ServiceLocator.MainModelService.GetProject().DesignSectionList;
            foreach (DesignSection ds in dsList)
            {
                foreach (WallSurcharge ws in ds.WallSurchargeList)
                {
                    if (wallSurcharge.Id == ws.Id)
                    {
                        return ds;
                    }
                }
            }
            return null;
        }
    }
}
