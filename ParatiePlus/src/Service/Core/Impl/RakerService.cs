/*
 * Manages rakers held in each design section's StructuralElementList: adding, finding, replacing
 * and removing them, and sending an ADD, MODIFY or DELETE event through WeakReferenceMessenger
 * after each change that reaches the model. CreateDefaultRaker builds an unsaved raker for a wall,
 * with a unique name and the first eligible section, which the caller then passes to AddRaker.
 * AddDetails attaches two leaders to a raker in the current stage, either as registered action
 * requests or by adding them directly, and ResetLeader and ResetLeaderMidPoint place and label
 * them. Per-stage raker data lives in each design section's StageRakerDependentDataDictionary,
 * keyed by raker and then by stage. CreateRakerStageDependentData must run before
 * GetActiveValueOfRakerByStage can read an entry.
 */
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core.Impl
{
    public class RakerService : IRakerService
    {

        private static readonly ILog logger = LogManager.GetLogger(typeof(RakerService));

        /// <summary>
        /// The design section is found from the raker's wall id, so raker.Wall must already be set,
        /// as CreateDefaultRaker does, and a section must exist for that wall. The raker becomes
        /// the current selection before the ADD event is sent, so listeners see it already
        /// selected.
        /// </summary>
        public void AddRaker(Raker raker)
        {
            DesignSection design = ServiceLocator.MainModelService.GetDesignSectionByWallId(raker.Wall.Id);
            logger.Debug("AddRaker(" + raker + ") to DesignSection (" + design.Name + ")");
            design.StructuralElementList.Add(raker);
            ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(raker);
            logger.Debug("EVENT SND - Raker Event - ADD");
            WeakReferenceMessenger.Default.Send(new Event<Raker>(EventType.ADD, raker));
        }

        /// <summary>
        /// Scans design sections in project order and returns the first Raker with the id, or null
        /// if there is none. Unlike the other lookups here, it does not check whether the wall is
        /// enabled.
        /// </summary>
        public Raker GetRakerById(int id)
        {
            foreach (DesignSection design in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (BaseStructuralElement obj in design.StructuralElementList)
                {
                    if (obj.Id == id && obj is Raker)
                        return obj as Raker;
                }
            }
            return null;
        }

        public List<Raker> GetAllRakersInProject()
        {
            List<Raker> rakerList = new List<Raker>();
            foreach (DesignSection design in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (BaseStructuralElement structElem in design.StructuralElementList)
                {
                    // Rakers on disabled walls are left out.
                    if (structElem is Raker && structElem.Wall.IsEnabled)
                    {
                        rakerList.Add(structElem as Raker);
                    }
                }
            }
            return rakerList;
        }

        /// <summary>
        /// Starts from the name of e, or "Raker" when e is null, and appends "_New" until no raker
        /// on an enabled wall in ds has that name. The scan restarts after each change because the
        /// list is unordered. For example, with "Raker" and "Raker_New" present, the first pass
        /// gives "Raker_New", the second gives "Raker_New_New", and the third finds no match.
        /// </summary>
        private string ProposeName(DesignSection ds, Raker e = null)
        {
            string rakerName;
            if (e != null)
                rakerName = e.Name;
            else
                rakerName = "Raker";
            List<Raker> existingRakers = new List<Raker>(); 
            foreach (DesignSection design in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                // Only the section passed in contributes names, so a name may repeat across design
                // sections.
                if (design == ds)
                {
                    foreach(BaseStructuralElement obj in design.StructuralElementList)
                    {
                        if(obj is Raker && obj.Wall.IsEnabled)
                        {
                            existingRakers.Add(obj as Raker);
                        }
                    }
                }
            }
            bool found;
            do
            {
                found = false;
                foreach(Raker r in existingRakers)
                {
                    if (rakerName == r.Name)
                    {
                        rakerName += "_New";
                        found = true;
                        break;
                    }
                }
            }
            while (found);
            return rakerName;
        }

        public Raker CreateDefaultRaker(Wall wall)
        {
            Project p = ServiceLocator.MainModelService.GetProject();
            Tuple<PhysicalLength, PhysicalLength> wallExtension = ServiceLocator.MainModelService.GetWallExtension(wall);
            // The name is checked against the current design section, not against the section that
            // owns the wall.
            Raker raker = new Raker(GuidGenerator.GenerateNewGuid()) { Name=ProposeName(ServiceLocator.MainModelService.GetCurrentDesignSection()) };
            // This is the midpoint of the wall extension. For example, Item1 = 0 and Item2 = -10
            // give -10 - (-10 - 0) / 2 = -5.
            raker.Z = new PhysicalLength(wallExtension.Item2.Value - (wallExtension.Item2.Value - wallExtension.Item1.Value)/2);
            // An ExitCosine of exactly 1 gives 135 degrees, and any other value gives 45.
            raker.Angle = (wall.ExitCosine.Value == 1) ? new PhysicalAngle(135) : new PhysicalAngle(45);
            // The defaults of 6 m length and 1 m spacing are given in M_KN_S_K and converted into
            // the project's unit system.
            raker.Length = new PhysicalLength(UomSystem.Convert(new PhysicalLength(6), UomSystemEnum.M_KN_S_K, p.ProjectUom));
            raker.HorizontalSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, p.ProjectUom));
            raker.Wall = wall;

            // set default section
            List <GeneralSection> rakeSectionList = GetRakerSections();
            // If no section qualifies for rakers, Section stays unset, and ResetLeaderMidPoint
            // shows no section name.
            if (rakeSectionList != null && rakeSectionList.Count > 0)
                raker.Section = rakeSectionList[0];
            return raker;
        }


        /// <summary>
        /// Returns an empty list when raker is null; otherwise it returns the two leaders, both
        /// positioned before being added. With register_action true, they go through CommandManager
        /// as AddLeaderAction requests; otherwise they are added to the stage directly. A current
        /// stage must exist.
        /// </summary>
        public List<Leader> AddDetails(Raker raker, bool register_action = true)
        {
            List<Leader> leaders = new List<Leader>();
            if (raker != null)
            {
                // add leaders to currentStage
                Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
                // The list is created here so that both the action path and the direct path have a
                // list to add to.
                if (currentStage.LeaderList == null)
                    currentStage.LeaderList = new List<Leader>();
                Leader newl = new Leader(GuidGenerator.GenerateNewGuid());
                newl.Father = raker;
                newl.AttachmentPointNature = FatherElementOriginEnum.LEADER_ONE_DIM_ELEMENT_POSITION;
                ResetLeader(raker, newl);

                if (register_action)
                    CommandManager.RegisterActionRequest(new AddLeaderAction(currentStage, newl));
                else
                    ServiceLocator.LeaderService.AddLeaderToStage(currentStage, newl);
                leaders.Add(newl);

                // add second leader for vertical distance dimension
                Leader midpointLeader = new Leader(GuidGenerator.GenerateNewGuid());
                midpointLeader.Father = raker;
                midpointLeader.AttachmentPointNature = FatherElementOriginEnum.LEADER_RAKER_MIDPOINT;
                midpointLeader.Aspect = LeaderAspectEnum.ELEVATION;
                ResetLeaderMidPoint(raker, midpointLeader);
                if (register_action)
                    CommandManager.RegisterActionRequest(new AddLeaderAction(currentStage, midpointLeader));
                else
                    ServiceLocator.LeaderService.AddLeaderToStage(currentStage, midpointLeader);
                leaders.Add(midpointLeader);
            }
            return leaders;
        }

        /// <summary>
        /// Compute Leader position & text, accordingly to the raker
        /// </summary>
        public void ResetLeader(Raker raker, Leader l)
        {
            Wall w = raker.Wall;
            double dist;
            // uomMetre is one metre in project units. This places the tail 1 m times ExitCosine to
            // the side of the attachment point and 0.7 m above it.
            double uomMetre = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value;
            uomMetre = new PhysicalLength(uomMetre).Value.Value;
            dist = 1 * uomMetre;
            l.Text = GlobalRes.RakerElement + " " + raker.Name;
            // The label uses the current display unit system, while the positions use the project
            // unit system.
            l.Text += "\n" + 1 + " " + GlobalRes.At + NumericUtils.PrintFormat(raker.HorizontalSpacing) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            l.Text += "\n i=" + NumericUtils.PrintFormat(raker.Angle) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.ANGLE, ParatiePlusModel.Model.Environment.CurrentUomSystem);

            // The leading point sits on the wall at the raker's elevation.
            l.LeadingPoint = new PointXZ(w.X, raker.Z);
            l.TailPoint = new PointXZ(w.X.Value + w.ExitCosine.Value * dist, raker.Z.Value + 0.7 * dist);
        }

        /// <summary>
        /// Places the leader at 70% of the raker's length, stepping back from the wall point along
        /// the raker angle. For example, length 6 at 45 degrees gives d = 4.2, so X = w.X - 2.97
        /// and Z = raker.Z - 2.97. At 135 degrees, the cosine is negative, so X = w.X + 2.97. The
        /// tail is offset 3 m times ExitCosine sideways and 2.1 m up.
        /// </summary>
        public void ResetLeaderMidPoint(Raker raker, Leader l)
        {
            Wall w = raker.Wall;
            double dist, space;
            dist = raker.Length.Value.Value * 0.7;
            double uomMetre = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value;
            uomMetre = new PhysicalLength(uomMetre).Value.Value;
            space = 3 * uomMetre;

            l.LeadingPoint = new PointXZ(w.X.Value - (dist * Math.Cos(raker.Angle * Math.PI / 180)), raker.Z.Value - (dist * Math.Sin(raker.Angle * Math.PI / 180)));
            l.TailPoint = new PointXZ(w.X.Value - (dist * Math.Cos(raker.Angle * Math.PI / 180)) + w.ExitCosine.Value * space, raker.Z.Value - (dist * Math.Sin(raker.Angle * Math.PI / 180)) + 0.7 * space);
            // A raker without a section yields just "Section ".
            l.Text = "Section " + raker.Section?.Name;
        }

        /// <summary>
        /// Replaces every Raker entry with the same id by the passed instance. The MODIFY event is
        /// sent whenever the design section is found, even if no entry matched. Nothing happens if
        /// no section holds the id.
        /// </summary>
        public void ModifyRaker(Raker raker)
        {
            DesignSection design = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(raker.Id);
            if (design != null)
            {
                for (int i = 0; i < design.StructuralElementList.Count; i++)
                {
                    if (design.StructuralElementList[i] is Raker && design.StructuralElementList[i].Id == raker.Id)
                    {
                        design.StructuralElementList[i] = raker;
                    }
                }
                logger.Debug("EVENT SND - Raker Event - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event<Raker>(EventType.MODIFY, raker));
            }
        }

        /// <summary>
        /// The DELETE event is sent whenever the section is found, whatever Remove returns.
        /// Stage-dependent data is not touched here; DeleteRakerStageDependentData removes it
        /// separately.
        /// </summary>
        public void DeleteRaker(Raker raker)
        {
            logger.Debug("DeleteRaker(" + raker + ")");
            DesignSection design = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(raker.Id);
            if (design != null)
            {
                design.StructuralElementList.Remove(raker);
                logger.Debug("EVENT SND - Raker Event - DELETE");
                WeakReferenceMessenger.Default.Send(new Event<Raker>(EventType.DELETE, raker));
            }
        }


        /// <summary>
        /// The whole per-stage dictionary is replaced, but only for a raker that already has an
        /// entry. Otherwise there is no change and no event.
        /// </summary>
        public void ModifyRakerStageDependentData(Raker raker, Dictionary<Stage, RakerStageDependentData> data)
        {
            DesignSection design = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(raker.Id);
            if (design != null && design.StageRakerDependentDataDictionary.ContainsKey(raker))
            {
                design.StageRakerDependentDataDictionary[raker] = data;
                logger.Debug("EVENT SND - Raker Event - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event<Raker>(EventType.MODIFY, raker));
            }
        }

        /// <summary>
        /// A null stage or a stage without a parent gives an empty list. Otherwise the list holds
        /// only rakers that the parent section reports as visible.
        /// </summary>
        public List<Raker> GetAllRakersByStage(Stage stage)
        {
            List<Raker> rakers = new List<Raker>();
            if (stage != null && stage.Parent is not null)
            {
                foreach (BaseStructuralElement element in stage.Parent.StructuralElementList)
                {
                    if (element is Raker raker && stage.Parent.IsElementVisible(raker))
                    {
                        rakers.Add(raker);
                    }
                }
            }
            return rakers;
        }

        /// <summary>
        /// Any existing data for the raker is discarded, and one new default
        /// RakerStageDependentData is added for each stage in the section's StageList, in list
        /// order.
        /// </summary>
        public void CreateRakerStageDependentData(Stage stage, Raker raker)
        {
            DesignSection design = stage.Parent;
            if (!design.StageRakerDependentDataDictionary.ContainsKey(raker))
            {
                design.StageRakerDependentDataDictionary.Add(raker, new Dictionary<Stage, RakerStageDependentData>());
            }
            else
            {
                design.StageRakerDependentDataDictionary[raker] = new Dictionary<Stage, RakerStageDependentData>();
            }
            foreach (Stage st in design.StageList)
            {
                design.StageRakerDependentDataDictionary[raker].Add(st, new RakerStageDependentData());
            }

        }

        /// <summary>
        /// The indexers throw KeyNotFoundException if the raker or the stage has no entry, so
        /// CreateRakerStageDependentData must have been run for this raker after the stage existed.
        /// </summary>
        public bool GetActiveValueOfRakerByStage(Stage stage, Raker raker)
        {
            bool active = false;
            if (stage.Parent.StageRakerDependentDataDictionary[raker][stage].Active == true)
            {
                active = true;
            }

            return active;
        }

        /// <summary>
        /// The raker must belong to a design section, because the lookup result is dereferenced.
        /// Removing a raker with no entry leaves the dictionary unchanged.
        /// </summary>
        public void DeleteRakerStageDependentData(Raker raker)
        {
            DesignSection design = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(raker.Id);
            design.StageRakerDependentDataDictionary.Remove(raker);
        }

        /// <summary>
        /// Keeps sections flagged IsAvailableForRaker whose concrete type is Tangent or Solid, in
        /// project order, so CreateDefaultRaker takes the first one. With no project, the list is
        /// empty.
        /// </summary>
        public List<GeneralSection> GetRakerSections()
        {
            // get raker sections
            List<GeneralSection> rakerSectionList = new List<GeneralSection>();
            Project mainProject = ServiceLocator.MainModelService.GetProject();
            if (mainProject != null)
            {
                foreach (GeneralSection gs in mainProject.GeneralSectionList)
                {
                    if (gs.IsAvailableForRaker)
                    {
                        if (gs.ConcreteSectionType == ConcreteSectionTypeEnum.Tangent || gs.ConcreteSectionType == ConcreteSectionTypeEnum.Solid)
                        {
                            rakerSectionList.Add(gs);
                        }
                    }
                }
            }
            return rakerSectionList;
        }

        /// <summary>
        /// Searches all general sections, not only those eligible for rakers. It returns null when
        /// the project or its section list is null or no id matches.
        /// </summary>
        public GeneralSection GetRakerSectionById(int id)
        {
            // get raker sections
            Project mainProject = ServiceLocator.MainModelService.GetProject();
            if (mainProject != null)
            {
                if (mainProject.GeneralSectionList != null)
                {
                    foreach (GeneralSection gs in mainProject.GeneralSectionList)
                    {
                        if (gs.Id == id)
                        {
                            return gs;
                        }
                    }
                }
            }
            return null;
        }
    }
}
