/*
 * Manages slab elements that span between two walls. CreateDefaultSlab builds a slab that is not
 * yet attached to anything, and AddSlab inserts it into the StructuralElementList of a design
 * section. AddSlab, ModifySlab and DeleteSlab change that list and broadcast an Event<Slab>
 * through WeakReferenceMessenger. Per-stage slab data is stored in the design section's
 * StageSlabDependentDataDictionary, keyed by slab and then by stage. CreateSlabStageDependentData
 * must fill that dictionary before GetActiveValueOfSlabByStage can read it. Every model lookup
 * goes through ServiceLocator, so this class holds no state of its own besides the logger.
 */
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ParatiePlus.Service.Core.Impl
{
    public class SlabService : ISlabService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlabService));

        public void AddSlab(Slab slab)
        {
            // The design section is found through the first wall, so slab.Wall must already be
            // set, as CreateDefaultSlab does.
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByWallId(slab.Wall.Id);
            logger.Debug("AddSlab(" + slab + ") to DesignSection (" + ds.Name + ")");
            ds.StructuralElementList.Add(slab);
            // The slab becomes the current selection before the ADD event is sent, so listeners
            // handling the event already see it selected.
            ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(slab);
            logger.Debug("EVENT SND - Slab Event - ADD");
            WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<Slab>(EventType.ADD, slab));
        }

        public Slab GetSlabById(int id)
        {
            // Returns the first Slab with a matching id across all design sections, or null if
            // there is none. Unlike GetAllSlabsInProject, this method does not check for a missing
            // project.
            foreach (DesignSection ds in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (BaseStructuralElement bstructEl in ds.StructuralElementList)
                {
                    if (bstructEl is Slab && bstructEl.Id == id)
                    {
                        return bstructEl as Slab;
                    }
                }
            }
            return null;
        }

        public List<Slab> GetAllSlabsInProject()
        {
            List<Slab> slabs = new List<Slab>();
            Project p = ServiceLocator.MainModelService.GetProject();
            if (p == null)
            {
                return slabs;
            }
            
            foreach (DesignSection ds in p.DesignSectionList)
            {
                foreach (BaseStructuralElement e in ds.StructuralElementList)
                {
                    Slab slab = e as Slab;
                    // A slab is kept only if both of its walls are set and enabled, so slabs
                    // hanging on a disabled wall are skipped.
                    if (slab != null && slab.Wall != null && slab.SecondWall != null && slab.Wall.IsEnabled && slab.SecondWall.IsEnabled)
                    {
                        slabs.Add(slab);
                    }
                }
            }

            return slabs;
        }

        private String ProposeName(DesignSection ds, Slab e = null)
        {
            String proposedName;
            if (e != null)
            {
                proposedName = e.Name; 
            }
            else
            {
                proposedName = "Slab";
            }
            
            List<Slab> slabList = new List<Slab>();
            // The loop over all design sections only serves to find ds itself, so only slabs in
            // that one section are checked for name clashes. Slabs whose wall is disabled are
            // ignored.
            foreach (DesignSection d in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                if (d == ds)
                {
                    foreach (BaseStructuralElement sel in d.StructuralElementList)
                    {
                        if (sel is Slab && sel.Wall.IsEnabled)
                        {
                            slabList.Add(sel as Slab);
                        }
                    }
                }  
            }

            // The scan restarts after every rename because the new name may clash with a slab
            // already passed. Example: with existing "Slab" and "Slab_New", "Slab" becomes
            // "Slab_New" and then "Slab_New_New".
            bool doAgain = false;
            do
            {
                doAgain = false;
                foreach (Slab slab in slabList)
                {
                    if (proposedName == slab.Name)
                    {
                        proposedName += "_New";
                        doAgain = true;
                        break;
                    }
                }
            } while (doAgain);
             

            return proposedName;
        }

        public Slab CreateDefaultSlab(Wall leftWall, Wall rightWall)
        {
            Project p = ServiceLocator.MainModelService.GetProject();
            Tuple<PhysicalLength, PhysicalLength> extensionLeftWall = ServiceLocator.MainModelService.GetWallExtension(leftWall);

            Slab newSlab = new Slab(GuidGenerator.GenerateNewGuid());
            // The Z level is the midpoint of the range the two walls have in common, as computed
            // by GetSlabZ.
            newSlab.Z = GetSlabZ(leftWall, rightWall);
            newSlab.Name = ProposeName(ServiceLocator.MainModelService.GetCurrentDesignSection());
            newSlab.Angle = new PhysicalAngle(0);


            newSlab.EndMomentConnectionEffectivePercent = new PhysicalPure(100);
            newSlab.WinklerConstant = new PhysicalUnitWeight(0);

            // One length unit is defined in M_KN_S_K and converted into the project's unit system,
            // so the default spacing means the same physical length whatever units the project
            // uses. The zero prestress below goes through the same conversion.
            newSlab.HorizontalSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1) { Value = 1 }, UomSystemEnum.M_KN_S_K, p.ProjectUom).Value);
            newSlab.PreStress = new PhysicalForce(UomSystem.Convert(new PhysicalForce(0) { Value = 0 }, UomSystemEnum.M_KN_S_K, p.ProjectUom).Value);

            newSlab.Wall = leftWall;
            newSlab.SecondWall = rightWall;

            // Set default section of slab -- the first section available for slabs
            List<GeneralSection> slabSections = this.GetSlabSections();
            // GetSlabSections returns null when there is no project and an empty list when no
            // section qualifies. In both cases Section stays unset, and ResetLeader then cannot
            // read slab.Section.Name.
            if (slabSections != null && slabSections.Count > 0)
            {
                newSlab.Section = slabSections[0];
            }

            return newSlab;
        }

        /// <summary>
        /// This function calculate the midpoint of wall elements
        /// </summary>
        private PhysicalLength GetSlabZ(Wall leftWall, Wall rightWall)
        {
            Tuple<PhysicalLength, PhysicalLength> extensionLeftWall = ServiceLocator.MainModelService.GetWallExtension(leftWall);
            Tuple<PhysicalLength, PhysicalLength> extensionRightWall = ServiceLocator.MainModelService.GetWallExtension(rightWall);
            // With Item1 taken as the lower end, as the overlap test in CheckCanAddSlabByStage
            // does, the result is the midpoint of the overlap. Example: Item1 values 2 and 4 and
            // Item2 values 10 and 8 give min 8 and max 4, so 8 + (4 − 8) / 2 = 6, the centre of
            // [4, 8].
            double min = Math.Min(extensionLeftWall.Item2.Value.Value, extensionRightWall.Item2.Value.Value);
            double max = Math.Max(extensionLeftWall.Item1.Value.Value, extensionRightWall.Item1.Value.Value);
            return new PhysicalLength((min + ((max - min) / 2)));
        }

        // Element: Slab
        public List<Leader> AddDetails(Slab slab, bool register_action = true)
        {
            // The list holds one leader for a non-null slab and is empty for null.
            List<Leader> leaders = new List<Leader>();
            if(slab != null)
            {
                Stage stage = ServiceLocator.ApplicationService.CurrentStage;

                // The stage's leader list is created lazily here so that adding a leader to it
                // cannot hit a null list.
                if (stage.LeaderList == null)
                {
                    stage.LeaderList = new List<Leader>();
                }

                Leader leader = new Leader(GuidGenerator.GenerateNewGuid());
                leader.Father = slab;
                leader.Aspect = LeaderAspectEnum.DEFAULT;
                leader.AttachmentPointNature = FatherElementOriginEnum.LEADER_SLAB_MIDSPAN;

                // Text and geometry are filled in before the leader is registered, so it is
                // complete when the stage receives it.
                this.ResetLeader(slab, leader);

                // With register_action the addition goes through CommandManager as an
                // AddLeaderAction. Otherwise it is applied directly through LeaderService.
                if (register_action)
                {
                    CommandManager.RegisterActionRequest(new AddLeaderAction(stage, leader));
                }
                else
                {
                    ServiceLocator.LeaderService.AddLeaderToStage(stage, leader);
                }

                leaders.Add(leader);
            }

            return leaders;
        }

        public void ResetLeader(Slab slab, Leader l)
        {
            // This factor is one M_KN_S_K length unit expressed in project units. It scales the
            // tail offsets so the leader keeps the same physical size in any unit system.
            double zStringFactor = UomSystem.Convert(new PhysicalLength(1) { Value = 1 }, UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value;
            double circleFactor = zStringFactor;

            // Modifico testo della leader
            l.Text = GlobalRes.SlabElement + " " + slab.Name;
            // The spacing is printed with the label of the current unit system from Environment,
            // while the offsets use the project's unit system.
            l.Text += "\n" + "1 " + GlobalRes.At + NumericUtils.PrintFormat(slab.HorizontalSpacing) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            l.Text += " " + SlabPropertyRes.Section + " " + slab.Section.Name;


            // The anchor sits horizontally halfway between the two walls and vertically 0.55
            // section widths above the slab. Example: walls at X 0 and 10, Z −2 and width 0.4 give
            // (5, −1.78). With factor 1 the tail is then at (6.5, −0.78).
            double leadingPointX = ((slab.Wall.X.Value.Value + slab.SecondWall.X.Value.Value) / 2);
            double leadingPointZ = slab.Z.Value.Value;
            double spacing_factor = 0.55;
            // Requires slab.Section, slab.Wall and slab.SecondWall to be set; otherwise a
            // NullReferenceException is thrown.
            double upperLeftZ = leadingPointZ + spacing_factor * ParatiePlusModelAnalyzer.ModelAnalyzer.CalculateWallSectionWidth(slab.Section).Value.Value;
            l.LeadingPoint = new PointXZ(leadingPointX, upperLeftZ);
            l.TailPoint = new PointXZ(leadingPointX + (1.5 * circleFactor), upperLeftZ + zStringFactor);
        }


        /// <summary>
        /// This function modify the resulting slab and sends a Modify event
        /// </summary>
        public void ModifySlab(Slab slab)
        {
            DesignSection d = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(slab.Id);

            // If the slab belongs to no design section, nothing is replaced and no event is sent.
            if (d != null)
            {
                for (int i = 0; i < d.StructuralElementList.Count; i++)
                {
                    // Every entry whose id matches is replaced by the given instance, so the list
                    // ends up holding the caller's object.
                    if (d.StructuralElementList[i] is Slab && d.StructuralElementList[i].Id == slab.Id)
                    {
                        d.StructuralElementList[i] = slab;
                    }
                }

                logger.Debug("EVENT SND - Slab Event - MODIFY");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<Slab>(EventType.MODIFY, slab));
            }
        }

        /// <summary>
        /// This function deletes the slab and sends a Delete event
        /// </summary>
        public void DeleteSlab(Slab slab)
        {
            logger.Debug("DeleteSlab(" + slab + ")");
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(slab.Id);
            // Once the design section is found, the DELETE event is sent whether or not Remove
            // actually found the slab in the list.
            if (ds != null)
            {
                ds.StructuralElementList.Remove(slab);
                logger.Debug("EVENT SND - Slab Event - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<Slab>(EventType.DELETE, slab));
            }
        }


        public void ModifySlabStageDependentData(Slab slab, Dictionary<Stage, SlabStageDependentData> data)
        {
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(slab.Id);
            if (ds != null)
            {
                // Data is replaced only for a slab that already has an entry. Missing slabs are
                // ignored and no event is sent.
                if (ds.StageSlabDependentDataDictionary.ContainsKey(slab))
                {
                    ds.StageSlabDependentDataDictionary[slab] = data;
                    logger.Debug("EVENT SND - Slab Event - MODIFY");
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<Slab>(EventType.MODIFY, slab));
                }
            }
        }

        public List<Slab> GetAllSlabsByStage(Stage stage)
        {
            List<Slab> slabs = new List<Slab>();

            // Only slabs of the stage's own design section are returned, and only those that
            // section reports as visible. A null stage or parent yields an empty list.
            if (stage != null && stage.Parent != null)
            {
                foreach(BaseStructuralElement b in stage.Parent.StructuralElementList)
                {
                    Slab slab = b as Slab;
                    if(slab != null  && stage.Parent.IsElementVisible(slab))
                    {
                        slabs.Add(slab);
                    }
                }
            }
            return slabs;
        }

        public void CreateSlabStageDependentData(Stage stage, Slab slab)
        {
            // The stage argument is used only to reach its design section. Data is rebuilt for
            // every stage of that section, not just this one.
            DesignSection ds = stage.Parent;

            if (!ds.StageSlabDependentDataDictionary.ContainsKey(slab))
            {
                ds.StageSlabDependentDataDictionary.Add(slab, new Dictionary<Stage, SlabStageDependentData>());
            }
            else
            {
                // An existing entry is replaced by an empty dictionary, so any earlier per-stage
                // values for this slab are discarded.
                ds.StageSlabDependentDataDictionary[slab] = new Dictionary<Stage, SlabStageDependentData>();
            }

            foreach (Stage s in ds.StageList)
            {
                ds.StageSlabDependentDataDictionary[slab].Add(s, new SlabStageDependentData());
            }
        }

        public bool GetActiveValueOfSlabByStage(Stage stage, Slab slab)
        {
            bool active = false;

            // Both indexers throw KeyNotFoundException if CreateSlabStageDependentData has not yet
            // run for this slab, or if the stage was added to the section after that call.
            if (stage.Parent.StageSlabDependentDataDictionary[slab][stage].Active)
            {
                active = true;
            }
            return active;
        }

        public void DeleteSlabStageDependentData(Slab slab)
        {
            // The slab must still belong to a design section, since ds is used without a null
            // check. The data should therefore be removed before the slab leaves its section.
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(slab.Id);
            ds.StageSlabDependentDataDictionary.Remove(slab);
        }

        /// <summary>
        /// This function extracts all sections available for slabs from the current project
        /// </summary>
        /// <returns>List of slab sections</returns>
        public List<GeneralSection> GetSlabSections()
        {
            List<GeneralSection> slabSections = new List<GeneralSection>();
            Project p = ServiceLocator.MainModelService.GetProject();
            if (p == null)
            {
                return null;
            }
            foreach (GeneralSection section in p.GeneralSectionList)
            {
                // Only sections flagged as available for slabs and of the Solid concrete type are
                // returned, in project order. CreateDefaultSlab takes the first of them.
                if (section.IsAvailableForSlab)
                {
                    if ((section.ConcreteSectionType == ConcreteSectionTypeEnum.Solid) ||
                        (section.ConcreteSectionType == ConcreteSectionTypeEnum.Solid))
                    {
                        slabSections.Add(section);
                    }
                }
            }
            return slabSections;
        }

        /// <summary>
        /// Gets the slab section by id.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A slab section with provided id</returns>
        public GeneralSection GetSlabSectionById(int id)
        {
            // The search covers every general section in the project, not only those
            // GetSlabSections would return. It gives null if there is no project, no list or no
            // match.
            Project p = ServiceLocator.MainModelService.GetProject();
            if (p != null && p.GeneralSectionList != null)
            {
                foreach (GeneralSection ts in p.GeneralSectionList)
                {
                    if (ts.Id == id) return ts;
                }
            }

            //not found
            return null;
        }

        public bool CheckCanAddSlabByStage(Stage stage)
        {
            // Check support walls selection
            if (stage.Parent.WallLeft == null || !stage.Parent.WallLeft.IsEnabled || stage.Parent.WallRight == null || !stage.Parent.WallRight.IsEnabled)
            {
                string messageBoxCaption = SystemErrorsRes.FewWallForElementOperation_Caption;
                System.Windows.MessageBox.Show(SystemErrorsRes.FewWallForElementOperation_Message, messageBoxCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // Check that design section already contains some walls
            bool isThereLeft = ServiceLocator.WallElementService.GetAllBaseWallElementsByStage(stage).Any(wall => wall.Wall.WallPlacement == WallPlacementEnum.LEFT);
            bool isThereRight = ServiceLocator.WallElementService.GetAllBaseWallElementsByStage(stage).Any(wall => wall.Wall.WallPlacement == WallPlacementEnum.RIGHT);
            if (!isThereLeft || !isThereRight)
            {
                MessageBox.Show(StrutPropertyRes.Warning_Required2Walls, GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            Tuple<PhysicalLength, PhysicalLength> leftExtensionWall = ServiceLocator.MainModelService.GetWallExtension(stage.Parent.WallLeft);
            Tuple<PhysicalLength, PhysicalLength> rightExtensionWall = ServiceLocator.MainModelService.GetWallExtension(stage.Parent.WallRight);
            // This is the standard interval overlap test; walls that touch only at an end point
            // still pass. Each failing check shows its own message box and returns false.
            if (!(leftExtensionWall.Item1 <= rightExtensionWall.Item2 && leftExtensionWall.Item2 >= rightExtensionWall.Item1))
            {
                //Wall elements don't have common points. This case is not allowed.
                MessageBox.Show(SlabPropertyRes.Warning_NoCommonPointWalls, GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }
    }
}
