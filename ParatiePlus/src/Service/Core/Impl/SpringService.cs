/*
 * Manages spring elements in the project model: it adds, finds, names, modifies and deletes them
 * in the structural element lists of design sections, and keeps each spring's per-stage data in
 * its section's dictionary, keyed by spring and then by stage. Changes to the model are announced
 * through WeakReferenceMessenger as Event<Spring> messages of type ADD, MODIFY or DELETE. The
 * class holds no state beyond a logger and reaches the project, selection and current stage
 * through ServiceLocator. CreateDefaultSpring builds a spring that AddSpring then stores;
 * per-stage data and display leaders are created by separate calls.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusLocalization;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.Util;

namespace ParatiePlus.Service.Core.Impl
{
    public class SpringService : ISpringService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SpringService));

        /// <summary>
        /// The target section is looked up from the spring's wall id, so the spring's Wall must be
        /// set first, as CreateDefaultSpring does. The spring is stored and selected before the ADD
        /// event is sent, so it is already in the list when the event goes out.
        /// </summary>
        public void AddSpring(Spring spring)
        {
            Wall wall = spring.Wall;
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByWallId(wall.Id);

            logger.Debug("AddSpring(" + spring + ") to DesignSection (" + designSection.Name + ")");
            designSection.StructuralElementList.Add(spring);
            ServiceLocator.ApplicationService.CurrentSelection = new TransferObject.CurrentSelection(spring);
            logger.Debug("EVENT SND - Spring Event - ADD");
            WeakReferenceMessenger.Default.Send(new Event<Spring>(EventType.ADD, spring));
        }

        /// <summary>
        /// Searches every design section and returns the first spring whose id matches, or null if
        /// none does. Unlike GetAllSpringsInProject, it does not filter out springs on disabled
        /// walls.
        /// </summary>
        public Spring GetSpringById(int id)
        {
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (BaseStructuralElement bse in designSection.StructuralElementList)
                {
                    if (bse is Spring && bse.Id == id)
                    {
                        return bse as Spring;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects springs from all design sections, keeping only those whose wall is enabled.
        /// </summary>
        public List<Spring> GetAllSpringsInProject()
        {
            List<Spring> allStringers = new List<Spring>();
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (BaseStructuralElement bse in designSection.StructuralElementList)
                {
                    if ((bse is Spring) && bse.Wall.IsEnabled)
                    {
                        allStringers.Add(bse as Spring);
                    }
                }
            }
            return allStringers;
        }

        /// <summary>
        /// Starts from the given spring's name, or "Spring" if none is given, and compares it only
        /// with springs on enabled walls in section ds. Each clash appends "_New" and restarts the
        /// scan. For example, if "Spring" and "Spring_New" both exist, the result is
        /// "Spring_New_New".
        /// </summary>
        private String ProposeName(DesignSection ds, Spring? e = null)
        {
            String name;
            if (e != null)
            {
                name = e.Name;
            }
            else
            {
                name = "Spring";
            }

            List<Spring> existingReferenceLines = new List<Spring>();

            // The outer loop matches only the single section equal to ds, so springs in other
            // sections never cause a rename.
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                if (designSection == ds)
                {
                    foreach (BaseStructuralElement bse in designSection.StructuralElementList)
                    {
                        if ((bse is Spring) && bse.Wall.IsEnabled)
                        {
                            existingReferenceLines.Add(bse as Spring);
                        }
                    }
                }
            }

            bool done = false;
            do
            {
                done = false;
                foreach (Spring rl in existingReferenceLines)
                {
                    if (name == rl.Name)
                    {
                        name += "_New";
                        done = true;
                        break;
                    }
                }
            } while (done);

            return name;

        }

        /// <summary>
        /// Returns a detached spring with zero stiffnesses, angle and plastic limit, no rigid
        /// support, and a name that is unique in the current design section. The current section
        /// can differ from the section of the wall that is passed in.
        /// </summary>
        public Spring CreateDefaultSpring(Wall wall)
        {
            Project project = ServiceLocator.MainModelService.GetProject();
            Tuple<PhysicalLength, PhysicalLength> wallextension = ServiceLocator.MainModelService.GetWallExtension(wall);
            Spring spring = new Spring(GuidGenerator.GenerateNewGuid());

            // Places the spring midway between the two wall extension values. For example, values
            // 2 and 10 give 10 - (10 - 2) / 2 = 6.
            spring.Z = new PhysicalLength(wallextension.Item2.Value - (wallextension.Item2.Value - wallextension.Item1.Value) / 2);
            spring.Name = ProposeName(ServiceLocator.MainModelService.GetCurrentDesignSection());
            spring.Angle = new PhysicalAngle(0);
            spring.TranslationalStiffness = new PhysicalLoad(0);
            spring.RotationalStiffness = new PhysicalRotationStiffness(0);
            spring.TranslationalPlasticLimit = new PhysicalForce(0);
            spring.RotationalStiffness = new PhysicalRotationStiffness(0);
            // The default horizontal spacing is one length unit of M_KN_S_K, converted into the
            // project's unit system.
            var conversion = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, project.ProjectUom);
            spring.HorizontalSpacing = new PhysicalLength(conversion.Value);
            spring.Wall = wall;
            spring.IsRigidSupport = false;

            return spring;
        }

        /// <summary>
        /// Rebuilds the leader's three-line label (name, horizontal spacing, angle) and its
        /// geometry. The leading point sits on the wall at the spring's Z. The tail point is offset
        /// horizontally by ExitCosine times the one-unit length scale and vertically by 0.7 times
        /// that scale. For example, with a scale of 1, wall X 0, ExitCosine 1 and Z 6, the tail
        /// point is at (1, 6.7).
        /// </summary>
        public void ResetLeader(Spring spring, Leader l)
        {
            Wall wall = spring.Wall;

            double? scale = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom);
            scale = new PhysicalLength(scale.Value).Value;
            double finalScale = (double)scale.Value;

            l.Text = GlobalRes.SpringElement + " " + spring.Name;
            l.Text += "\n1 " + GlobalRes.At + NumericUtils.PrintFormat(spring.HorizontalSpacing) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            l.Text += "\n i=" + NumericUtils.PrintFormat(spring.Angle) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.ANGLE, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            l.LeadingPoint = new PointXZ(wall.X, spring.Z);
            l.TailPoint = new PointXZ((double)(wall.X.Value + wall.ExitCosine.Value * finalScale), (double)(spring.Z.Value) + 0.7 * finalScale);
        }

        /// <summary>
        /// Returns a list with one new leader for the spring, or an empty list if spring is null.
        /// The current stage's LeaderList is created when missing, so the leader can be added to
        /// it.
        /// </summary>
        public List<Leader> AddDetails(Spring spring, bool register_action = true)
        {
            List<Leader> leaders = new List<Leader>();
            if (spring != null)
            {
                Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
                if (currentStage.LeaderList == null)
                {
                    currentStage.LeaderList = new List<Leader>();
                }

                Leader leader = new Leader(GuidGenerator.GenerateNewGuid());

                leader.Father = spring;
                leader.AttachmentPointNature = FatherElementOriginEnum.LEADER_ONE_DIM_ELEMENT_POSITION;

                ServiceLocator.SpringService.ResetLeader(spring, leader);

                // When register_action is true, the addition goes through CommandManager as an
                // AddLeaderAction. Otherwise the leader is added to the stage directly through
                // LeaderService.
                if (register_action)
                {
                    CommandManager.RegisterActionRequest(new AddLeaderAction(currentStage, leader));
                }
                else
                {
                    ServiceLocator.LeaderService.AddLeaderToStage(currentStage, leader);
                }
                leaders.Add(leader);
            }
            return leaders;
        }

        /// <summary>
        /// Replaces every entry in the owning section with a matching id by the given instance. If
        /// no section owns the spring's id, nothing changes and no event is sent.
        /// </summary>
        public void ModifySpring(Spring spring)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(spring.Id);
            if (designSection != null)
            {
                for (int j = 0; j < designSection.StructuralElementList.Count; j++)
                {
                    if (designSection.StructuralElementList[j] is Spring && designSection.StructuralElementList[j].Id == spring.Id)
                    {
                        designSection.StructuralElementList[j] = spring;
                    }
                }
                logger.Debug("EVENT SND - Spring Event - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event<Spring>(EventType.MODIFY, spring));
            }
        }

        /// <summary>
        /// Removes the spring from its section's element list and sends DELETE. Its per-stage data
        /// is left in place; DeleteSpringStageDependentData removes that separately.
        /// </summary>
        public void DeleteSpring(Spring spring)
        {
            logger.Debug("DeleteSpring("+spring+")");
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(spring.Id);
            if (ds != null)
            {
                ds.StructuralElementList.Remove(spring);
                logger.Debug("EVENT SND - Spring Event - DELETE");
                WeakReferenceMessenger.Default.Send(new Event<Spring>(EventType.DELETE, spring));
            }
        }

        /// <summary>
        /// Replaces the spring's whole per-stage dictionary, but only when the spring already has
        /// an entry. Otherwise no data is stored and no event is sent.
        /// </summary>
        public void ModifySpringStageDependentData(Spring spring, Dictionary<Stage, SpringStageDependentData> data)
        {
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(spring.Id);
            if (ds != null && ds.StageSpringDependentDataDictionary.ContainsKey(spring))
            {
                ds.StageSpringDependentDataDictionary[spring] = data;
                logger.Debug("EVENT SND - Spring Event - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event<Spring>(EventType.MODIFY, spring));
            }

        }

        /// <summary>
        /// Returns the springs of the stage's parent section that the section reports as visible.
        /// The list is empty when the stage or its parent is null.
        /// </summary>
        public List<Spring> GetAllSpringsByStage(Stage stage)
        {
            List<Spring> allSprings = new List<Spring>();
            if (stage != null && stage.Parent != null)
            {
                foreach (BaseStructuralElement bse in stage.Parent.StructuralElementList)
                {
                    Spring spring = bse as Spring;
                    if (spring != null && stage.Parent.IsElementVisible(spring))
                    {
                        allSprings.Add(spring);
                    }
                }
            }

            return allSprings;
        }

        /// <summary>
        /// Gives the spring a fresh per-stage entry for every stage currently in the section,
        /// discarding any data it had before. Stages added later are not covered by this call.
        /// </summary>
        public void CreateSpringStageDependentData(Stage stage, Spring fixedSupport)
        {
            DesignSection ds = stage.Parent;

            if (!ds.StageSpringDependentDataDictionary.ContainsKey(fixedSupport))
            {
                ds.StageSpringDependentDataDictionary.Add(fixedSupport, new Dictionary<Stage, SpringStageDependentData>());
            }
            else
            {
                ds.StageSpringDependentDataDictionary[fixedSupport] = new Dictionary<Stage, SpringStageDependentData>();
            }

            foreach (Stage st in ds.StageList)
            {
                ds.StageSpringDependentDataDictionary[fixedSupport].Add(st, new SpringStageDependentData());
            }
        }

        /// <summary>
        /// Reads the Active flag for this spring and stage. It expects both keys to exist, as
        /// created by CreateSpringStageDependentData.
        /// </summary>
        public bool GetActiveValueOfSpringByStage(Stage stage, Spring spring)
        {
            bool activeValue = false;
            if (stage.Parent.StageSpringDependentDataDictionary[spring][stage].Active)
            {
                activeValue = true;
            }

            return activeValue;
        }

        /// <summary>
        /// Drops the spring's whole per-stage dictionary from the section found through the
        /// spring's id.
        /// </summary>
        public void DeleteSpringStageDependentData(Spring spring)
        {
            ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(spring.Id).StageSpringDependentDataDictionary.Remove(spring);
        }

    }
}
