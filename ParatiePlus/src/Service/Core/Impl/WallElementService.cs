/*
 * Manages the wall elements stored in a project's design sections. It adds, finds, modifies and
 * deletes them in each design section's structural element list, and announces every add, modify
 * or delete as an ADD, MODIFY or DELETE event on the weak-reference messenger. Lookups walk the
 * project's design sections; the stage-based ones go through each stage's parent section and its
 * visibility flags. Creation fills in a default element from converted default elevations and
 * friction angles, and a leader holds its text and placement. Per-stage data is kept on the design
 * section in a dictionary keyed first by element, then by stage. The final part computes
 * moment-capacity tables at given elevations by building a concrete section plus the rebars active
 * at each one.
 */
using CAPver.Geometry;
using CAPver.Materials;
using CAPver.StressAndStrain;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.Event;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// An implementation of the service <see cref="IWallElementService"/>
    /// </summary>
	public class WallElementService : IWallElementService
    {
        /// <summary>
        /// Shared by every instance; used for debug traces of additions, deletions and each event
        /// sent.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(WallElementService));

        public void AddWallElement(WallElement wallElement)
        {
            // The owning design section is found through the wall, not the element, so the
            // element's Wall must already be set before calling.
            Wall wall = wallElement.Wall;

            /* get design section */
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByWallId(wall.Id);
            // ds is dereferenced here and below with no null check, so the wall must belong to
            // some design section.
            logger.Debug("AddWallElement(" + wallElement + ") to DesignSection (" + ds.Name + ")");

            /*
			 * add section to current design section, controlling if the wall  is on a design section.
			 */
            ds.StructuralElementList.Add(wallElement);

            /* Set current selection on new WallElement:  */
            ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(wallElement);

            // The selection is updated before the ADD event goes out, so listeners reacting to the
            // event already see the new element as selected.
            logger.Debug("EVENT SND - WallElement Event - ADD");
            WeakReferenceMessenger.Default.Send(new Event<WallElement>(EventType.ADD, wallElement));
        }

        /// <summary>
        /// Reads the per-stage Active flag of the element from the stage's parent design section.
        /// Entries must exist for both the element and the stage; nothing here creates them.
        /// </summary>
        public bool GetActiveValueOfWallElementByStage(Stage stage, WallElement wallElement)
        {
            bool active = false;

            // The comparison with true leaves active false whenever the flag is false.
            if (stage.Parent.StageWallElementDependentDataDictionary[wallElement][stage].Active == true) 
                active=true;

            return active;
        }

        /// <summary>
        /// Get the associated WallElement searching among all design section.
        /// </summary>
        /// <param name="id">WallElement id</param>
        /// <returns></returns>
        /* method useful when you modify wall data from wall properties, because you have the id from the wall, of our topologic model. 
         * At this point you have to find among all wallelement of each design sections to connect the two data*/
        public WallElement GetWallElementById(int id)
        {
            // Design sections are scanned in list order and the first WallElement with a matching
            // id wins. Disabled walls are not filtered out here, unlike the GetAll... methods.
            foreach (DesignSection ds in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (BaseStructuralElement e in ds.StructuralElementList)
                {
                    // Ids are matched only on WallElement instances, so a slab or strut with the
                    // same id is skipped.
                    if (e is WallElement && e.Id == id)
                        return e as WallElement;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the element whose reinforcement cage holds a longitudinal reinforcement with the
        /// given id, searching every design section in order and returning the first hit, or null.
        /// </summary>
        public WallElement GetWallElementByLongitudinalReinforcementId(int id)
        {
            foreach (DesignSection ds in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (BaseStructuralElement e in ds.StructuralElementList)
                {
                    // Elements with no cage or no reinforcement list are skipped rather than
                    // dereferenced.
                    if (e is WallElement && (e as WallElement).ReinforcementCage != null && (e as WallElement).ReinforcementCage.LongitudinalReinforcements != null)
                        foreach (var a in (e as WallElement).ReinforcementCage.LongitudinalReinforcements)
                        {
                            if (a.Id == id)
                            {
                                return e as WallElement;
                            }
                        }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects WallElements from every design section whose wall is enabled. Returns an empty
        /// list, not null, when no project is loaded.
        /// </summary>
        public List<WallElement> GetAllWallElementsInProject()
        {
            List<WallElement> wallElements = new List<WallElement>();

            /* get project */
            Project project = ServiceLocator.MainModelService.GetProject();
            if (project == null)
                return wallElements;

            foreach (DesignSection ds in project.DesignSectionList)
                foreach (BaseStructuralElement e in ds.StructuralElementList)
                    if (e is WallElement && e.Wall.IsEnabled)
                        wallElements.Add(e as WallElement);

            return wallElements;
        }

        /// <summary>
        /// Like GetAllWallElementsByDesignSection but keeps any BaseWallElement subtype. A null
        /// section yields an empty list.
        /// </summary>
        public List<BaseWallElement> GetAllBaseWallElementsByDesignSection(DesignSection ds)
        {
            List<BaseWallElement> wallElements = new List<BaseWallElement>();
            if (ds != null)
            {
                foreach (BaseStructuralElement e in ds.StructuralElementList)
                {
                    // Only elements on enabled walls are kept; visibility flags are not looked at
                    // here.
                    if (e is BaseWallElement && e.Wall.IsEnabled)
                        wallElements.Add(e as BaseWallElement);
                }
            }
            return wallElements;
        }

        /* method that returns wall and slab for design section */
        public List<BaseStructuralElement> GetAllWallAndSlabByDesignSection(DesignSection ds)
        {
            List<BaseStructuralElement> wallElements = new List<BaseStructuralElement>();
            if (ds != null)
            {
                foreach (BaseStructuralElement e in ds.StructuralElementList)
                {
                    if ((e is BaseWallElement || e is Slab) && e.Wall.IsEnabled)
                    {
                        wallElements.Add(e);
                    }
                }
            }
            return wallElements;
        }


        /// <summary>
        /// Keeps only the WallElement type from the given section, skipping other BaseWallElement
        /// kinds and elements on disabled walls; null gives an empty list.
        /// </summary>
        public List<WallElement> GetAllWallElementsByDesignSection(DesignSection ds)
        {
            List<WallElement> wallElements = new List<WallElement>();
            if (ds != null)
            {
                foreach (BaseStructuralElement e in ds.StructuralElementList)
                {
                    if (e is WallElement && e.Wall.IsEnabled)
                        wallElements.Add(e as WallElement);
                }
            }
            return wallElements;
        }

        /// <summary>
        /// Propose the name: "WallElement" (or the name of the given WallElement), appending "_New" until no WallElement of the design section has it.
        /// </summary>
        /// <param name="ds">Current design section</param>
        /// <returns>New WallElement name</returns>
        /* method used only in the CreateDefaultWallElement Method */
        private string ProposeName(DesignSection ds, WallElement e = null)
        {
            // The base name is the given element's own name, so a copy starts from it; with no
            // element it is the literal "WallElement".
            string proposedName = (e != null) ? e.Name : "WallElement";
            List<WallElement> wallElements = new List<WallElement>();
            //Get current wallelements
            foreach (DesignSection item in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                if (item == ds)
                {
                    foreach (BaseStructuralElement element in item.StructuralElementList)
                    {
                        if (element is WallElement && element.Wall.IsEnabled)
                            wallElements.Add(element as WallElement);
                    }
                }
            }
            bool changed = false;
            // After each rename the scan restarts from the start of the list, because the new name
            // may clash with an element already passed. Example: with "WallElement" and
            // "WallElement_New" present, the first pass gives "WallElement_New", the second
            // "WallElement_New_New", and the third finds no clash.
            do
            {
                changed = false;
                foreach (WallElement wallElement in wallElements)
                {
                    if (proposedName == wallElement.Name)
                    {
                        proposedName = proposedName + "_New";
                        changed = true;
                        break;
                    }
                }
            } while (changed);
            return proposedName;
        }

        /// <summary>
        /// Create a default wallElement for the given wall.
        /// </summary>
        /// <param name="wall">Wall to attach the new Section</param>
        /// <param name="stage">Stage used to get the top elevation, if any</param>
        /// <returns>New default WallElement</returns>
        /* this method is called when you right click: "Assign wall Element" or when you create a wall */
        public WallElement CreateDefaultWallElement(Wall wall, Stage stage = null)
        {
            /* get project */
            Project project = ServiceLocator.MainModelService.GetProject();

            /* Get physical profile of extrem of the wall */
            var wallExt = ServiceLocator.MainModelService.GetWallExtension(wall);

            // The id comes from the GUID generator, and the current design section supplies the
            // lower clamp below.
            WallElement wallElement = new WallElement(GuidGenerator.GenerateNewGuid());
            DesignSection ds = ServiceLocator.MainModelService.GetCurrentDesignSection();

            // Without a stage the top stays at 0 and the bottom is 0 minus the converted distance.
            PhysicalLength zmaxWall = new PhysicalLength(0);
            // The 15 is given in the M_KN_S_K system and converted into the project's units, so
            // the span is the same length whatever unit system is in use.
            PhysicalLength distance = new PhysicalLength(UomSystem.Convert(new PhysicalLength(15), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            // Example in metres: zmax 0 and distance 15 give zmin -15.
            PhysicalLength zminWall = new PhysicalLength(zmaxWall.Value.Value - distance.Value.Value);

            // With a stage, the top is the elevation of the stage's top line at the wall's X, and
            // the bottom is pushed up to the design section's ZMin if it would fall below it.
            // Example: top 2, distance 15 gives -13; with ds.ZMin -10 it becomes -10.
            if (stage != null)
            {
                zmaxWall = ModelAnalyzer.GetTopLineElevationOnX((double)wall.X.Value, stage).Z;
                zminWall.Value = zmaxWall.Value.Value - distance.Value.Value;

                if (zminWall.Value.Value < ds.ZMin.Value.Value)
                {
                    zminWall.Value = ds.ZMin.Value.Value;
                }
            }

            // Z is the element's top elevation and ZMin its bottom; the other methods use the pair
            // as the range [ZMin, Z].
            wallElement.Z = zmaxWall;
            wallElement.ZMin = zminWall;

            // set default name
            wallElement.Name = this.ProposeName(ServiceLocator.MainModelService.GetCurrentDesignSection(), null);

            // set wall element property orientation 0 because it's the same of the wall.
            wallElement.Angle = new PhysicalAngle(0);

            /* set top level and bottom level fixed e pinned */
            wallElement.IsTopLevelFixed = true;
            // Both ends begin fixed and pinned; the per-field ModifyWallElement overload can
            // change them later.
            wallElement.IsTopLevelPinned = true;
            wallElement.IsBottomLevelFixed = true;
            wallElement.IsBottomLevelPinned = true;

            /* set wall reference on new wallElement */
            wallElement.Wall = wall;

            // The default section is the first one marked available for wall elements. If there is
            // none, or no project, Section stays unset, and ResetLeader later reads Section.Name.
            List<GeneralSection> wallSections = ServiceLocator.WallElementService.GetWallSections();
            if (wallSections != null && wallSections.Count > 0)
                wallElement.Section = wallSections[0];

            // Like the length above, both angles are given in M_KN_S_K and converted into the
            // project's unit system.
            wallElement.Flac_wallSoilFrictionUphill = new PhysicalAngle(UomSystem.Convert(new PhysicalAngle(25), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            wallElement.Flac_wallSoilFrictionDownhill = new PhysicalAngle(UomSystem.Convert(new PhysicalAngle(20), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);

            return wallElement;
        }

        /// <summary>
        /// Rewrites the leader's text, anchor and tail from the element's current name, section and
        /// elevations, so calling it again after an edit refreshes the leader. It needs a section,
        /// because both its name and width are read.
        /// </summary>
        public void ResetLeader(WallElement wallElement, Leader l)
        {
            Wall wall = wallElement.Wall;
            // One length unit converted into project units, used as the offset from anchor to
            // tail.
            double distance = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value).Value.Value;
            l.Text = GlobalRes.WallElement + " " + wallElement.Name;
            l.Text += "\n" + WallElementPropertyRes.Section + " " + wallElement.Section.Name;
            // The section width offsets the anchor from the wall axis by half the width.
            double height = (double)ModelAnalyzer.CalculateWallSectionWidth(wallElement.Section).Value.Value;
            // (1+√5)/(3+√5) is about 0.618, so the anchor sits about 61.8% of the way up from ZMin
            // to Z.
            double ratio = ((1 + Math.Sqrt(5)) / (3 + Math.Sqrt(5)));
            // ExitCosine gives the side of the wall the anchor moves to.
            double x = (double)wall.X.Value.Value + (double)wall.ExitCosine.Value.Value * height / 2;
            // Example: ZMin -10, Z 0 gives z = -10 + 10 × 0.618 ≈ -3.82.
            double z = (double)wallElement.ZMin.Value.Value + ((double)wallElement.Z.Value.Value - (double)wallElement.ZMin.Value.Value) * ratio;
            l.LeadingPoint = new PointXZ(x, z);
            l.Aspect = LeaderAspectEnum.DEFAULT;
            // Continuing the example with X 5, ExitCosine 1, width 0.8 and a 1 m distance: anchor
            // (5.4, -3.82), tail (6.4, -3.32).
            l.TailPoint = new PointXZ(x + (double)wall.ExitCosine.Value.Value * distance, z + 0.5 * distance);
        }

        /// <summary>
        /// Creates one leader for the element on the current application stage and returns it in a
        /// list. A null element gives an empty list.
        /// </summary>
        public List<Leader> AddDetails(WallElement wallElement, bool register_action=true)
        {
            List<Leader> leaders = new List<Leader>();

            if (wallElement != null)
            {
                // The current stage is dereferenced, so one must be active. Its leader list is
                // created on first use.
                Stage activeStage = ServiceLocator.ApplicationService.CurrentStage;
                if (activeStage.LeaderList == null)
                    activeStage.LeaderList = new List<Leader>();

                // Father and attachment nature tie the leader to the element's midpoint before
                // ResetLeader works out its geometry.
                Leader l = new Leader(GuidGenerator.GenerateNewGuid());
                l.Father = wallElement;
                l.AttachmentPointNature = FatherElementOriginEnum.LEADER_WALL_ELEMENT_MIDPOINT;
                this.ResetLeader(wallElement, l);
                // With register_action true, the addition is sent as an AddLeaderAction through
                // CommandManager; otherwise the leader service adds it to the stage directly.
                if (register_action)
                    CommandManager.RegisterActionRequest(new AddLeaderAction(activeStage, l));
                else
                    ServiceLocator.LeaderService.AddLeaderToStage(activeStage, l);
                leaders.Add(l);
            }
            return leaders;
        }

        /// <summary>
        /// Search among all wallElements a wallElement with an associated Wall.
        /// In particular, the method uses the the id of the wall to search in all the design section informations. 
        /// It returns null if it does not find anything.
        /// </summary>
        /// <param name="id">Wall</param>
        /// <returns></returns>
        /* difference with other method is the input, this method is called from the list when you type one numerical value in the list of wallelement. */
        public WallElement GetWallElementByWallId(int id)
        {
            foreach (DesignSection ds in ServiceLocator.MainModelService.GetDesignSections())
            {
                foreach (Stage st in ds.StageList)
                {
                    // The stage list depends only on the stage's parent section, so stages sharing
                    // a parent give the same candidates again.
                    List<WallElement> wallElements = ServiceLocator.WallElementService.GetAllWallElementsByStage(st);
                    if (wallElements.Count > 0)
                    {
                        foreach (WallElement we in wallElements)
                        {
                            if (we.Wall.Id == id)
                            {
                                return we;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as GetWallElementByWallId but over any BaseWallElement, using the stricter
        /// visibility filter of GetAllBaseWallElementsByStage.
        /// </summary>
        public BaseWallElement GetBaseWallElementByWallId(int id)
        {
            foreach (DesignSection ds in ServiceLocator.MainModelService.GetDesignSections())
            {
                foreach (Stage st in ds.StageList)
                {
                    List<BaseWallElement> baseWallElements = ServiceLocator.WallElementService.GetAllBaseWallElementsByStage(st);
                    if (baseWallElements.Count > 0)
                    {
                        foreach (BaseWallElement we in baseWallElements)
                        {
                            if (we.Wall.Id == id)
                            {
                                return we;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects every match rather than the first. Matches are added once per stage scanned and
        /// never de-duplicated, so an element seen in several stages appears several times.
        /// </summary>
        public List<WallElement> GetWallElementsByWallId(int id)
        {
            List<WallElement> whList = new List<WallElement>();
            foreach (DesignSection ds in ServiceLocator.MainModelService.GetDesignSections())
            {
                foreach (Stage st in ds.StageList)
                {
                    List<WallElement> wallElements = ServiceLocator.WallElementService.GetAllWallElementsByStage(st);
                    if (wallElements.Count > 0)
                    {
                        foreach (WallElement we in wallElements)
                        {
                            if (we.Wall.Id == id)
                            {
                                whList.Add(we);
                            }
                        }
                    }
                }
            }
            return whList;
        }

        /// <summary>
        /// Find in a specific design section if there are wallelements with wall id as given input.
        /// </summary>
        /// <param name="designSection">initial design section</param>
        /// <param name="wallId">wall id</param>
        /// <returns></returns>

        /* difference with other method is to search in a specific design section */
        public bool ArePresentWallElementByWallIdAndDSId(DesignSection designSection, int wallId)
        {
            if (designSection != null && designSection.StructuralElementList != null)
            {
                foreach (BaseStructuralElement baseStructElement in designSection.StructuralElementList)
                {
                    // Id.Equals is used here, while ExistSlaveElements compares the Wall objects
                    // with ==.
                    if (baseStructElement is WallElement && (baseStructElement as WallElement).Wall.Id.Equals(wallId))
                    {
                        return true;
                    }
                    else if (baseStructElement is CombinedWallElement && (baseStructElement as CombinedWallElement).Wall.Id.Equals(wallId))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Search in a specific design section if there are wall element constrained with a designated wall
        /// </summary>
        /// <param name="designSection">specific design section</param>
        /// <param name="wall">wall to find</param>
        /// <returns></returns>

        /* check if we can assign a wall to a design section */
        public bool ExistSlaveElements(DesignSection designSection, Wall wall)
        {
            bool existConstraints = false;
            if (designSection != null && designSection.StructuralElementList != null)
            {
                foreach (BaseStructuralElement baseStructElement in designSection.StructuralElementList)
                {
                    // Walls are compared with ==, so a different Wall instance with the same id
                    // does not match unless that operator is overloaded.
                    if (baseStructElement is WallElement && ((baseStructElement as WallElement).Wall == wall))
                    {
                        if (baseStructElement.IsConnectedToSlaveNode)
                        {
                            existConstraints = true;
                            break;
                        }
                        existConstraints = false;
                    }
                }
            }
            return existConstraints;
        }

        /// <summary>
        /// Puts the given instance into the list slot of any WallElement with the same id, then
        /// sends MODIFY. If no project, list or owning section is found, nothing changes and no
        /// event goes out.
        /// </summary>
        public void ModifyWallElement(WallElement wallElement)
        {
            Project project = ServiceLocator.MainModelService.GetProject();
            if (project != null && project.DesignSectionList != null)
            {
                DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(wallElement.Id);
                if (ds != null)
                {
                    // The loop runs to the end, so every slot with that id is replaced.
                    for (int i = 0; i < ds.StructuralElementList.Count; i++)
                    {
                        if (ds.StructuralElementList[i] is WallElement && ds.StructuralElementList[i].Id == wallElement.Id)
                            ds.StructuralElementList[i] = wallElement;
                    }
                    logger.Debug("EVENT SND - WallElement Event - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<WallElement>(EventType.MODIFY, wallElement));
                }
            }
        }

        /// <summary>
        /// Applies edited values to the stored element with this id, taking each field as given.
        /// The id must match a WallElement, since the result of the lookup is used without a null
        /// check.
        /// </summary>
        public void ModifyWallElement(int wallElementId, string name, PhysicalLength zmin, PhysicalLength zmax,
            GeneralSection section, bool isTopFixed, bool isTopPinned, bool isBottomFixed, bool isBottomPinned, bool isConnectedToSlaveNode,
            bool slavecodeBottom, bool slavecodeTop, bool hasPlasticBehaviour, PhysicalMomentPerUnit mp, List<MpData<PhysicalMomentPerUnit>> MpList,
            PhysicalAngle flac_wallSoilFrictionUphill, PhysicalAngle flac_wallSoilFrictionDownhill)
        {
            WallElement wallElement = GetWallElementById(wallElementId);

            wallElement.Name = name;
            wallElement.ZMin = zmin;
            wallElement.Z = zmax;

            // The old section is kept so that missing materials can be carried over.
            GeneralSection oldSec = wallElement.Section;
            wallElement.Section = section;
            // A new section with no rebar or structural steel material inherits it from the old
            // section. The assignment changes the passed section object itself, which is now
            // shared by the element.
            if (section.SteelRebarMaterial == null)
            {
                section.SteelRebarMaterial = oldSec.SteelRebarMaterial;
            }
            if (section.SteelMaterial == null)
            {
                section.SteelMaterial = oldSec.SteelMaterial;
            }
            wallElement.IsTopLevelFixed = isTopFixed;
            wallElement.IsTopLevelPinned = isTopPinned;
            wallElement.IsBottomLevelFixed = isBottomFixed;
            wallElement.IsBottomLevelPinned = isBottomPinned;
            wallElement.IsConnectedToSlaveNode = isConnectedToSlaveNode;
            wallElement.SlavecodeBottom = slavecodeBottom;
            wallElement.SlavecodeTop = slavecodeTop;
            wallElement.HasPlasticBehaviour = hasPlasticBehaviour;
            // The plastic moment and its list are stored as given; no check here ties them to
            // hasPlasticBehaviour.
            wallElement.Mp = mp;
            wallElement.MpList = MpList;
            wallElement.Flac_wallSoilFrictionUphill = flac_wallSoilFrictionUphill;
            wallElement.Flac_wallSoilFrictionDownhill = flac_wallSoilFrictionDownhill;

            logger.Debug("EVENT SND - WallElement - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<WallElement>(EventType.MODIFY, wallElement));
        }

        /// <summary>
        /// Delete a WallElement from the current stage
        /// </summary>
        /// <param name="wallElement">WallElement to delete</param>
        public void DeleteWallElement(WallElement wallElement)
        {
            // Removes the element from its owning design section and sends DELETE, only when that
            // section is found. The section's stage-dependent dictionary is not touched here.
            logger.Debug("DeleteWallElement(" + wallElement + ")");
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(wallElement.Id);
            if (ds != null)
            {
                ds.StructuralElementList.Remove(wallElement);
                logger.Debug("EVENT SND - WallElement Event - DELETE");
                WeakReferenceMessenger.Default.Send(new Event<WallElement>(EventType.DELETE, wallElement));
            }
        }

        /// <summary>
        /// To modify the wall element stage dependent data
        /// </summary>
        /// <param name="wallElement"></param>
        public void ModifyWallElementStageDependentData(WallElement wallElement, Dictionary<Stage, WallElementStageDependentData> data)
        {
            // Replaces the whole per-stage map of the element, but only if the section already has
            // an entry for it; otherwise nothing changes and no event is sent.
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(wallElement.Id);
            if (ds != null)
            {
                if (ds.StageWallElementDependentDataDictionary.ContainsKey(wallElement))
                {
                    ds.StageWallElementDependentDataDictionary[wallElement] = data;

                    logger.Debug("EVENT SND - WallElement Event - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<WallElement>(EventType.MODIFY, wallElement));
                }
            }
        }

        /// <summary>
        /// Retrieve all WallElements of the stage
        /// </summary>
        /// <param name="stage">Stage to search</param>
        /// <returns>List of WallElements</returns>
        /* result of this method is a list of all the wallelement that are visible in the design section of the stage. */
        public List<WallElement> GetAllWallElementsByStage(Stage stage)
        {
            List<WallElement> wallElements = new List<WallElement>();
            if (stage != null && stage.Parent != null)
            {
                foreach (BaseStructuralElement element in stage.Parent.StructuralElementList)
                {
                    if (element is WallElement we && stage.Parent.IsElementVisible(we) == true)
                        wallElements.Add(element as WallElement);
                }
            }
            return wallElements;
        }

        /// <summary>
        /// Retrieve all BaseWallElements of the stage
        /// </summary>
        /// <param name="stage">Stage to search</param>
        /// <returns>List of BaseWallElements</returns>
        public List<BaseWallElement> GetAllBaseWallElementsByStage(Stage stage)
        {
            List<BaseWallElement> baseWallElements = new List<BaseWallElement>();
            if (stage != null && stage.Parent != null)
            {
                foreach (BaseStructuralElement element in stage.Parent.StructuralElementList)
                {
                    if (element is BaseWallElement bwe)
                    {
                        // ignoreVisibility skips each visibility test, but Wall.IsEnabled is
                        // checked in every case. GetSection() is dereferenced repeatedly, so it
                        // must not return null.
                        if ((BaseModelObject.ignoreVisibility || bwe.IsVisible.Value.Value) && bwe.Wall.IsEnabled && (BaseModelObject.ignoreVisibility || bwe.Wall.IsVisible.Value.Value) && (BaseModelObject.ignoreVisibility || bwe.GetSection().IsVisible.Value.Value))
                        {
                            // Each material test takes this shape: null passes, and a non-null
                            // material must be visible or visibility must be ignored.
                            if ((bwe.GetSection().ConcreteMaterial != null && (BaseModelObject.ignoreVisibility || bwe.GetSection().ConcreteMaterial.IsVisible.Value.Value)) || bwe.GetSection().ConcreteMaterial == null)
                            {
                                if ((bwe.GetSection().LaggingConcreteMaterial != null && (BaseModelObject.ignoreVisibility || bwe.GetSection().LaggingConcreteMaterial.IsVisible.Value.Value)) || bwe.GetSection().LaggingConcreteMaterial == null)
                                {
                                    if ((bwe.GetSection().SteelRebarMaterial != null && (BaseModelObject.ignoreVisibility || bwe.GetSection().SteelRebarMaterial.IsVisible.Value.Value)) || bwe.GetSection().SteelRebarMaterial == null)
                                    {
                                        if ((bwe.GetSection().SteelMaterial != null && (BaseModelObject.ignoreVisibility || bwe.GetSection().SteelMaterial.IsVisible.Value.Value)) || bwe.GetSection().SteelMaterial == null)
                                        {
                                            baseWallElements.Add(element as BaseWallElement);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return baseWallElements;
        }

        /// <summary>
        /// Create a WallElementStageDependentData for a specific stage
        /// </summary>
        /// <param name="wallElement">WallElement to create</param>
        /// <param name="stage">Stage to search</param>
        public void CreateWallElementStageDependentData(Stage stage, WallElement wallElement)
        {
            DesignSection ds = stage.Parent;
            // Both branches leave the element mapped to a new empty dictionary; the branch only
            // picks Add or the indexer, depending on whether the key is already present.
            if (!ds.StageWallElementDependentDataDictionary.ContainsKey(wallElement))
            {
                ds.StageWallElementDependentDataDictionary.Add(wallElement, new Dictionary<Stage, WallElementStageDependentData>());
            }
            else
            {
                ds.StageWallElementDependentDataDictionary[wallElement] = new Dictionary<Stage, WallElementStageDependentData>();
            }
            ServiceLocator.ActivationService.CreateNewWallElementActivation(stage, wallElement);
        }

        /// <summary>
        /// Delete the WallElementStageDependentData of a WallElement
        /// </summary>
        /// <param name="wallElement">WallElement to delete</param>
        public void DeleteWallElementStageDependentData(WallElement wallElement)
        {
            /* get current design section */
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(wallElement.Id);
            // The owning section is dereferenced, so it must still be found by the element's id
            // when this runs.
            ds.StageWallElementDependentDataDictionary.Remove(wallElement);
        }

        /// <summary>
        /// Retrieve all WallSections of Project
        /// </summary>
        /// <returns>List of WallSections</returns>
        /* this method is used during the generation of the wall in which we do the acquisition.
         * In the wall generation, we move the section on the list in the project. For this, we use the function GetWallSections() */
        public List<GeneralSection> GetWallSections()
        {
            List<GeneralSection> generalSections = new List<GeneralSection>();

            /* Get project */
            Project project = ServiceLocator.MainModelService.GetProject();
            if (project == null)
                return null;
            foreach (GeneralSection ws in project.GeneralSectionList)
            {
                // Only sections flagged available for wall elements are returned, in project
                // order.
                if (ws.IsAvailableForWallElement)
                {
                    generalSections.Add(ws);
                }
            }
            return generalSections;
        }

        /// <summary>
        /// Searches every general section, whether or not it is flagged for wall elements, and
        /// returns the first with the id or null.
        /// </summary>
        public GeneralSection GetWallSectionById(int id)
        {
            Project project = ServiceLocator.MainModelService.GetProject();
            if (project != null)
                if (project.GeneralSectionList != null)
                    foreach (GeneralSection ws in project.GeneralSectionList)
                    {
                        if (ws.Id == id)
                        {
                            return ws;
                        }
                    }
            return null;
        }

        /// <summary>
        /// Replace all WallSections of Project
        /// </summary>
        /// <param name="wallSection">New WallSections</param>
        /* this method is used during the generation of the wall in which we do the acquisition.
        * In the wall generation, we move the section on the list in the project. */
        public void SetWallSections(List<GeneralSection> wallSection)
        {
            // The project keeps the passed list itself, and the same list is sent in the MODIFY
            // event, so later changes to it show up in the project.
            ServiceLocator.MainModelService.GetProject().GeneralSectionList = wallSection;

            logger.Debug("EVENT SND - List<WallSection> Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<List<GeneralSection>>(EventType.MODIFY, wallSection));
        }

        /// <summary>
        /// Removal is allowed only when no slab, strut or same-wall element in the element's range
        /// is left uncovered by another wall element on the same wall, since the containment check
        /// is on.
        /// </summary>
        public bool CheckIfCanRemoveBaseWallElement(BaseWallElement wallElement, bool showWarning = true)
        {
            List<BaseStructuralElement> elements = GetBaseStructuralElementsPerWallElement(wallElement, true);

            if (elements.Count == 0)
                return true;
            else
            {
                if (showWarning)
                    MessageBox.Show(WallElementPropertyRes.Warning_WallWithConstraints, GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);

                return false;
            }
        }

        /// <summary>
        /// Returns the structural elements whose Z falls in [ZMin, Z] of the given wall element.
        /// Candidates are every Slab and Strut in the design section, whatever wall they are on,
        /// plus non-wall elements on the same wall. With checkIfAlreadyContained, candidates also
        /// covered by another base wall element on the same wall are dropped.
        /// </summary>
        public List<BaseStructuralElement> GetBaseStructuralElementsPerWallElement(BaseWallElement wallElement, bool checkIfAlreadyContained = false)
        {
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByWallElementId(wallElement.Id);
            var baseStructures = ds.StructuralElementList.Where(element => element is Slab || element is Strut).ToList();
            // Elements with no wall are excluded from this set, which avoids reading Id from a
            // null Wall.
            var innerBaseStructures = ds.StructuralElementList.Where(element => !(element is BaseWallElement) && !(element is Slab) && !(element is Strut) && element.Wall != null && element.Wall.Id == wallElement.Wall.Id).ToList();
            baseStructures.AddRange(innerBaseStructures);

            if (baseStructures.Count == 0)
                return new List<BaseStructuralElement>();

            // Both ends are inclusive. Example: range -10..0 keeps a strut at -5 and a slab at
            // -10.
            var suitableOnes = baseStructures.Where(element => element.Z >= wallElement.ZMin && element.Z <= wallElement.Z).ToList();
            if (suitableOnes.Count == 0)
                return new List<BaseStructuralElement>();

            if (checkIfAlreadyContained)
            {
                //se trovato base wall element con lo stesso wall, con swbwe.z magg o uguale a suitableelem.zmin e swbwe.z min o uguale a suitableelem.z, allora elimina dalla lista
                foreach (var element in ds.StructuralElementList)
                {
                    //controllo di base che entrambi abbiano lo stesso id di wall
                    //poi che element sia wall element e che non sia quello su cui faccio tasto dx
                    if (element is BaseWallElement && element.Id != wallElement.Id && element.Wall.Id == wallElement.Wall.Id)
                    {
                        // This set uses the same filters and wallElement's wall id as the first;
                        // only the range test below differs, using the other wall element's ZMin
                        // and Z.
                        var otherStructures = ds.StructuralElementList.Where(element => element is Slab || element is Strut).ToList();
                        var otherInnerStructures = ds.StructuralElementList.Where(element => !(element is BaseWallElement) && !(element is Slab) && !(element is Strut) && element.Wall != null && element.Wall.Id == wallElement.Wall.Id).ToList();
                        otherStructures.AddRange(otherInnerStructures);

                        if (otherStructures.Count != 0)
                        {
                            /* filter suitableones to obtain only the ones in the zmin z of the other wall element */
                            var otherSuitableOnes = otherStructures.Where(e => e.Z >= ((BaseWallElement)element).ZMin && e.Z <= element.Z).ToList();

                            foreach (var elem in otherSuitableOnes)
                            {
                                if (suitableOnes.Contains(elem))
                                {
                                    /* if contained the elem, remove it */
                                    suitableOnes.Remove(elem);
                                }
                            }

                            // Once nothing is left uncovered, the remaining elements need not be
                            // checked.
                            if (suitableOnes.Count == 0)
                                return new List<BaseStructuralElement>();
                        }
                    }
                }
            }

            return suitableOnes;
        }

        /// <summary>
        /// For each elevation in reinforcementExtension, builds a concrete section from the
        /// transfer object's section, adds the rebars of the stored element's cage active at that
        /// elevation, and records positive and negative capacity per unit width with a bar label.
        /// The spacing used is written back through spacing. Returns null if every entry has zero
        /// or missing capacity, including when there are no elevations.
        /// </summary>
        public List<MpData<PhysicalMomentPerUnit>> GetConcreteMpList(WallElementTO wallElementTO, List<double> reinforcementExtension, ref double spacing, bool oneExtensionPerReinforcement = false)
        {
            // The cage comes from the stored element with the transfer object's id, while geometry
            // and materials come from the transfer object's own section.
            ReinforcementCage reinforcementCage = ServiceLocator.WallElementService.GetWallElementById(wallElementTO.Id).ReinforcementCage;

            // BondLengthRatio multiplies a bar diameter to give the length trimmed from each end
            // of a bar's run.
            int BondLengthRatio = ServiceLocator.MainModelService.GetCurrentDesignSection().DesignProperty.BondLengthRatio;

            List<MpData<PhysicalMomentPerUnit>> data = new List<MpData<PhysicalMomentPerUnit>>();

            GeneralSection wallSection = wallElementTO.Section;

            double fck = (double)wallSection.ConcreteMaterial.Strength;
            double ecm = (double)wallSection.ConcreteMaterial.Elastic;

            // Concrete uses a parabolic-rectangle law and steel a bilinear one, built from the
            // section's strength and elastic values. Both concrete and rebar materials must be
            // set.
            Concrete concrete = new Concrete(StressStrainLawType.PARABOLIC_RECTANGLE);
            concrete.fck = fck;
            concrete.Ecm = ecm;

            double fyk = (double)wallSection.SteelRebarMaterial.Strength;
            double es = (double)wallSection.SteelRebarMaterial.Elastic;

            Steel steel = new Steel();
            steel.fyk = fyk;
            steel.Es = es;
            steel.LawType = StressStrainLawType.BILINEAR;


            CAPver.Geometry.Section section = null;

            StressStrainResults myInter = null;
            double w = 0;
            double h = 0;

            double centralLength = 0;
            double side = 0;
            double thickness = 0;

            double diameter = 0;

            // Reset so that the caller sees 0 if no section type matches.
            spacing = 0;


            // Each section type decides the geometry and the width that capacities are divided by:
            // Solid uses ConcreteSpacing for both width and spacing, Tshape uses ConcreteTSpacing,
            // and Tangent uses ConcreteSpacing with a circular section of ConcreteDiameter.
            if (wallSection.ConcreteSectionType == ConcreteSectionTypeEnum.Solid)
            {

                w = (double)wallSection.ConcreteSpacing;
                spacing = w;

                h = (double)wallSection.ConcreteThickness;

                section = new RSection(w, h, concrete);
            }
            else if (wallSection.ConcreteSectionType == ConcreteSectionTypeEnum.Tshape)
            {
                centralLength = (double)wallSection.ConcreteTSpacing;
                spacing = centralLength;

                thickness = (double)wallSection.ConcreteThickness;

                // side is the web length plus the flange thickness.
                side = (double)wallSection.ConcreteWebLength + thickness;

                w = (double)wallSection.ConcreteWebThickness;

                section = new TSection(centralLength, thickness, side, w, concrete);

            }
            else if (wallSection.ConcreteSectionType == ConcreteSectionTypeEnum.Tangent)
            {

                diameter = (double)wallSection.ConcreteDiameter;
                spacing = (double)wallSection.ConcreteSpacing;

                section = new OSection(diameter, concrete);
            }

            foreach (double item in reinforcementExtension)
            {

                double z = item;

                StringBuilder sb = new StringBuilder();
                string s = string.Empty;

                // Steel from the previous elevation is removed so that each elevation starts from
                // plain concrete.
                section.Remove(steel.GetType());
                foreach (LongitudinalReinforcement longitudinalReinforcement in reinforcementCage.LongitudinalReinforcements)
                {
                    // A reinforcement runs downward from its starting elevation: zEnd = start -
                    // length.
                    double zStart = longitudinalReinforcement.StartingQuote.Value.Value;
                    double fc = longitudinalReinforcement.StartingQuote.Value.Value;
                    double zEnd = fc - longitudinalReinforcement.Length.Value.Value;

                    // In this mode every bar of the reinforcement shares one trimmed range based
                    // on its largest diameter; in the other mode each bar is trimmed by its own
                    // diameter.
                    if (oneExtensionPerReinforcement)
                    {
                        double maxDiameter = 0;
                        if (longitudinalReinforcement.LeftRebars != null && longitudinalReinforcement.LeftRebars.Count > 0)
                            longitudinalReinforcement.LeftRebars.ForEach(r => { maxDiameter = Math.Max(maxDiameter, r.Diameter.Diameter.Value.Value); });
                        if (longitudinalReinforcement.RightRebars != null && longitudinalReinforcement.RightRebars.Count > 0)
                            longitudinalReinforcement.RightRebars.ForEach(r => { maxDiameter = Math.Max(maxDiameter, r.Diameter.Diameter.Value.Value); });
                        if (longitudinalReinforcement.GenericRebars != null && longitudinalReinforcement.GenericRebars.Count > 0)
                            longitudinalReinforcement.GenericRebars.ForEach(r => { maxDiameter = Math.Max(maxDiameter, r.Diameter.Diameter.Value.Value); });

                        // Example: start 0, length 12, largest diameter 0.026, ratio 40 gives add
                        // 1.04, so the bars count for z in (-10.96, -1.04].
                        double add = maxDiameter * BondLengthRatio;
                        zStart -= add;
                        zEnd += add;
                        if (z <= zStart && z > zEnd)
                        {
                            if (longitudinalReinforcement.LeftRebars != null && longitudinalReinforcement.LeftRebars.Count > 0)
                            {
                                longitudinalReinforcement.LeftRebars.ForEach(r =>
                                {

                                    // Left and right labels are bar count followed by the diameter
                                    // name, joined with spaces; s and sb are shared by the lambdas
                                    // and gather the whole label for this elevation.
                                    s = r.BarNumber.ToString() + r.Diameter.Name;

                                    if (sb.Length > 0)
                                        sb.Append(" ");

                                    sb.Append(s);

                                    // In a rectangular section left bars sit at height h minus
                                    // their border distance, spread across ±0.45 of the width.
                                    // Left bars add steel only for RSection and OSection; for
                                    // other shapes they appear in the label alone.
                                    if (section is RSection)
                                    {
                                        double extI = h - r.DistanceFromBorder;
                                        double extII = -0.45 * w;
                                        double extIII = 0.45 * w;

                                        section.AddRebars(r.BarNumber, r.Diameter.Diameter.Value.Value, extII, extI, extIII, extI, steel);
                                    }
                                    else if (section is OSection)
                                    {
                                        // In a circular section the bar row is placed at radius
                                        // minus border distance.
                                        double Y = (double)wallSection.ConcreteDiameter / 2 - r.DistanceFromBorder;
                                        double extI = 0;
                                        double extRegRectangle = (double)wallSection.ConcreteDiameter / 2;
                                        section.AddRebars(r.BarNumber, r.Diameter.Diameter.Value.Value, extI, extRegRectangle, Y, steel);
                                    }
                                });
                            }
                            if (longitudinalReinforcement.RightRebars != null && longitudinalReinforcement.RightRebars.Count > 0)
                            {
                                longitudinalReinforcement.RightRebars.ForEach(r =>
                                {

                                    s = r.BarNumber.ToString() + r.Diameter.Name;

                                    if (sb.Length > 0)
                                        sb.Append(" ");

                                    sb.Append(s);

                                    // Right bars sit at their border distance from the bottom
                                    // face, and add steel only in a rectangular section.
                                    if (section is RSection)
                                    {
                                        double Y = r.DistanceFromBorder;
                                        double extI = -0.45 * w;
                                        double extII = 0.45 * w;
                                        section.AddRebars(r.BarNumber, r.Diameter.Diameter.Value.Value, extI, Y, extII, Y, steel);
                                    }
                                });
                            }
                            if (longitudinalReinforcement.GenericRebars != null && longitudinalReinforcement.GenericRebars.Count > 0)
                            {
                                // Generic bars are added one at a time at their own coordinates,
                                // but labelled by count per diameter name; for example three bars
                                // named X give "3X".
                                Dictionary<string, int> diameters = new Dictionary<string, int>();
                                longitudinalReinforcement.GenericRebars.ForEach(r =>
                                {

                                    string rank = r.Diameter.Name;
                                    if (diameters.ContainsKey(rank))
                                    {
                                        diameters[rank]++;
                                    }
                                    else
                                    {
                                        diameters.Add(rank, 1);
                                    }

                                    section.AddRebars(1, r.Diameter.Diameter.Value.Value, r.Xcoo, r.Ycoo, r.Xcoo, r.Ycoo, steel);
                                });
                                foreach (KeyValuePair<string, int> pair in diameters)
                                {
                                    s = pair.Value.ToString() + pair.Key;

                                    if (sb.Length > 0)
                                        sb.Append(" ");

                                    sb.Append(s);
                                }
                            }



                        }

                    }
                    else
                    {
                        // Per-bar mode: the trimmed range of each bar depends on its own diameter,
                        // so thinner bars of one reinforcement can count at elevations where
                        // thicker ones do not.
                        if (longitudinalReinforcement.LeftRebars != null && longitudinalReinforcement.LeftRebars.Count > 0)
                        {
                            longitudinalReinforcement.LeftRebars.ForEach(r =>
                            {
                                double add = r.Diameter.Diameter.Value.Value * BondLengthRatio;

                                if ((z <= zStart - add) && (z > zEnd + add))
                                {
                                    s = r.BarNumber.ToString() + r.Diameter.Name;

                                    if (sb.Length > 0)
                                        sb.Append(" ");

                                    sb.Append(s);

                                    if (section is RSection)
                                    {
                                        double extI = h - r.DistanceFromBorder;
                                        double extII = -0.45 * w;
                                        double extIII = 0.45 * w;

                                        section.AddRebars(r.BarNumber, r.Diameter.Diameter.Value.Value, extII, extI, extIII, extI, steel);
                                    }

                                    else if (section is OSection)
                                    {
                                        double Y = (double)wallSection.ConcreteDiameter / 2 - r.DistanceFromBorder;
                                        double extI = 0;
                                        double extRegRectangle = (double)wallSection.ConcreteDiameter / 2;
                                        section.AddRebars(r.BarNumber, r.Diameter.Diameter.Value.Value, extI, extRegRectangle, Y, steel);
                                    }
                                }
                            });
                        }
                        if (longitudinalReinforcement.RightRebars != null && longitudinalReinforcement.RightRebars.Count > 0)
                        {
                            longitudinalReinforcement.RightRebars.ForEach(r =>
                            {
                                double add = r.Diameter.Diameter.Value.Value * BondLengthRatio;
                                if ((z <= zStart - add) && (z > zEnd + add))
                                {
                                    s = r.BarNumber.ToString() + r.Diameter.Name;

                                    if (sb.Length > 0)
                                        sb.Append(" ");

                                    sb.Append(s);

                                    if (section is RSection)
                                    {
                                        // Right bars use their border distance as height, as in
                                        // the other mode.
                                        double extI = (double)r.DistanceFromBorder;
                                        double extII = -0.45 * w;
                                        double extIII = 0.45 * w;

                                        section.AddRebars(r.BarNumber, r.Diameter.Diameter.Value.Value, extII, extI, extIII, extI, steel);
                                    }
                                }

                            });
                        }
                        if (longitudinalReinforcement.GenericRebars != null && longitudinalReinforcement.GenericRebars.Count > 0)
                        {
                            Dictionary<string, int> diameters = new Dictionary<string, int>();
                            longitudinalReinforcement.GenericRebars.ForEach(r =>
                            {
                                // Generic bars are filtered by their own trimmed range before
                                // being counted and placed.
                                double add = r.Diameter.Diameter.Value.Value * BondLengthRatio;
                                if ((z <= zStart - add) && (z > zEnd + add))
                                {
                                    string rank = r.Diameter.Name;
                                    if (diameters.ContainsKey(rank))
                                    {
                                        diameters[rank]++;
                                    }
                                    else
                                    {
                                        diameters.Add(rank, 1);
                                    }

                                    section.AddRebars(1, r.Diameter.Diameter.Value.Value, r.Xcoo, r.Ycoo, r.Xcoo, r.Ycoo, steel);
                                }

                            });
                            foreach (KeyValuePair<string, int> pair in diameters)
                            {
                                s = pair.Value.ToString() + pair.Key;

                                if (sb.Length > 0)
                                    sb.Append(" ");

                                sb.Append(s);
                            }
                        }
                    }
                }
                // A non-empty label means at least one bar is active, so capacity is computed at
                // zero axial force for each sign and divided by spacing; myInter is passed by ref
                // to both calls.
                if (sb.Length > 0)
                {
                    var myForPositive = new PhysicalMomentPerUnit(section.GetMyForAxial(0, ref myInter, true).Item1 / spacing);
                    var myForNegative = new PhysicalMomentPerUnit(section.GetMyForAxial(0, ref myInter, false).Item1 / spacing);

                    var mp = new MpData<PhysicalMomentPerUnit>(new PhysicalLength(z), myForPositive, myForNegative, sb.ToString());

                    data.Add(mp);
                }
                else
                {
                    // With no active bars the elevation still gets an entry, with zero capacities
                    // and an empty label, so the result keeps one row per elevation.
                    var mp = new MpData<PhysicalMomentPerUnit>(new PhysicalLength(z), new PhysicalMomentPerUnit(0), new PhysicalMomentPerUnit(0), string.Empty);
                    data.Add(mp);
                }

            }

            // The table is returned only if some entry has a non-zero capacity of either sign;
            // otherwise the caller gets null.
            bool noExtension = true;
            if (data.Count > 0)
            {
                foreach (MpData<PhysicalMomentPerUnit> mpData in data)
                {
                    if (mpData.MpNegative != null && mpData.MpNegative.Value.HasValue && mpData.MpNegative.Value.Value != 0)
                    {
                        noExtension = false;
                        break;
                    }
                    if (mpData.MpPositive != null && mpData.MpPositive.Value.HasValue && mpData.MpPositive.Value.Value != 0)
                    {
                        noExtension = false;
                        break;
                    }
                }
            }
            return noExtension ? null : data;

        }

        /// <summary>
        /// Chooses the spacing the same way GetConcreteMpList does, without building a section; any
        /// other section type gives 0.
        /// </summary>
        public double GetConcreteSpacing(WallElementTO wallElementTO)
        {
            GeneralSection wallSection = wallElementTO.Section;

            double spacing = 0;

            if (wallSection.ConcreteSectionType == ConcreteSectionTypeEnum.Solid)
            {
                spacing = (double)wallSection.ConcreteSpacing;
            }
            else if (wallSection.ConcreteSectionType == ConcreteSectionTypeEnum.Tshape)
            {
                spacing = (double)wallSection.ConcreteTSpacing;
            }
            else if (wallSection.ConcreteSectionType == ConcreteSectionTypeEnum.Tangent)
            {
                spacing = (double)wallSection.ConcreteSpacing;
            }

            return spacing;
        }
    }
}
