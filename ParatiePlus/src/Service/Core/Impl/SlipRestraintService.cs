/*
 * Manages slip restraints, which live in the StructuralElementList of a DesignSection. It creates
 * a default restraint, adds, finds, replaces and deletes restraints, and places their on-screen
 * leader labels. Each add, modify or delete is broadcast as an Event<SlipRestraint> through
 * WeakReferenceMessenger, sent after the model has already changed. Per-stage data is kept in the
 * design section's StageSlipRestraintDependentDataDictionary, keyed first by restraint and then by
 * stage. CreateSlipRestraintStageDependentData must run for a restraint before
 * GetActiveValueOfSlipRestraintByStage can read its values.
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
using System.Collections.Generic;

namespace ParatiePlus.Service.Core.Impl
{
    public class SlipRestraintService : ISlipRestraintService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlipRestraintService));

        public void AddSlipRestraint(SlipRestraint slipRestraint)
        {
            Wall hostWall = slipRestraint.Wall;
            // The parent section is looked up through the host wall's id, so the wall must already
            // belong to a design section.
            DesignSection parentDSect = ServiceLocator.MainModelService.GetDesignSectionByWallId(hostWall.Id);
            logger.Debug("AddSlipRestraint(" + slipRestraint + ") to DesignSection (" + parentDSect.Name + ")");
            parentDSect.StructuralElementList.Add(slipRestraint);
            // The selection is set before the ADD event is sent, so listeners see the new
            // restraint already selected.
            ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(slipRestraint);

            logger.Debug("EVENT SND - SlipRestraint Event - ADD");
            WeakReferenceMessenger.Default.Send(new Event<SlipRestraint>(EventType.ADD, slipRestraint));
        }

        /// <summary>
        /// Searches every design section and returns the first SlipRestraint with the id, or null.
        /// Unlike GetAllSlipRestraintsInProject, it does not skip restraints on disabled walls.
        /// </summary>
        public SlipRestraint GetSlipRestraintById(int id)
        {
            foreach (DesignSection ds in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (BaseStructuralElement bse in ds.StructuralElementList)
                {
                    if (bse is SlipRestraint && bse.Id == id)
                    {
                        return bse as SlipRestraint;
                    }
                }
            }
            return null;
        }

        public List<SlipRestraint> GetAllSlipRestraintsInProject()
        {
            List<SlipRestraint> slipRestraints = new List<SlipRestraint>();
            foreach (DesignSection ds in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (BaseStructuralElement bse in ds.StructuralElementList)
                {
                    // Restraints whose host wall is disabled are left out.
                    if (bse is SlipRestraint && bse.Wall.IsEnabled)
                    {
                        slipRestraints.Add(bse as SlipRestraint);
                    }
                }
            }
            return slipRestraints;
        }

        /// <summary>
        /// Starts from e's name, or the base name when e is null, and appends "_New" until no
        /// enabled restraint in ds has that name. For example, if "SlipConstraint" and
        /// "SlipConstraint_New" both exist, the result is "SlipConstraint_New_New".
        /// </summary>
        private string ProposeName(DesignSection ds, SlipRestraint? e = null)
        {
            string ProposedName;
            if (e != null)
            {
                ProposedName = e.Name;
            }
            else
            {
                ProposedName = "SlipConstraint";
            }
            List<SlipRestraint> checkValuesSR = new List<SlipRestraint>();

            // Sections are compared by reference, so only restraints in ds are collected.
            foreach (DesignSection dSect in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                if (dSect == ds)
                {
                    foreach (BaseStructuralElement bse in dSect.StructuralElementList)
                    {
                        if (bse is SlipRestraint && bse.Wall.IsEnabled)
                        {
                            checkValuesSR.Add(bse as SlipRestraint);
                        }
                    }
                }
            }
            //check if the name exists
            bool changed;
            // The scan restarts after each rename, because the lengthened name may match a
            // restraint that was checked earlier.
            do
            {
                changed = false;
                foreach (SlipRestraint CheckedSR in checkValuesSR)
                {
                    if (ProposedName == CheckedSR.Name)
                    {
                        ProposedName = ProposedName + "_New";
                        changed = true;
                        break;
                    }
                }
            } while (changed);

            return ProposedName;
        }

        public SlipRestraint CreateDefaultSlipRestraint(Wall wall)
        {
            Project project = ServiceLocator.MainModelService.GetProject();
            var extensions = ServiceLocator.MainModelService.GetWallExtension(wall);

            // Z is the midpoint of the wall's extent, since Item2 - (Item2 - Item1) / 2 = (Item1 +
            // Item2) / 2. For example, Item1 = -10 and Item2 = 0 give Z = -5.
            SlipRestraint SReTemplate = new SlipRestraint(GuidGenerator.GenerateNewGuid())
            {

                Z = new PhysicalLength(extensions.Item2.Value - (extensions.Item2.Value - extensions.Item1.Value) / 2)
            };

            // - default Name
            SReTemplate.Name = ProposeName(ServiceLocator.MainModelService.GetCurrentDesignSection());

            // - default Angle
            SReTemplate.Angle = new PhysicalAngle(0);

            // - default HorizontalSpacing
            var valueUnconverted = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, project.ProjectUom);
            // valueUnconverted holds 1 m expressed in the project's unit system. Only its number
            // is kept, wrapped again as a PhysicalLength.
            SReTemplate.HorizontalSpacing = new PhysicalLength(valueUnconverted.Value);

            // - default Stiffness
            valueUnconverted = UomSystem.Convert(new PhysicalPressure(1000), UomSystemEnum.M_KN_S_K, project.ProjectUom);
            // The stiffness is 1000 in M_KN_S_K pressure units, converted to the project's units
            // in the same way as the spacing.
            SReTemplate.Stiffness = new PhysicalPressure(valueUnconverted.Value);

            //Attach Wall
            SReTemplate.Wall = wall;

            // The template is not added to any section here. Its name is checked against the
            // current design section, not against the wall's own section.
            return SReTemplate;
        }

        /// <summary>
        /// Builds one leader for cslip on the current stage and returns it in a list; the list is
        /// empty when cslip is null. With register_action set, the leader is added through an
        /// AddLeaderAction request. Otherwise it is added to the stage directly.
        /// </summary>
        public List<Leader> AddDetails(SlipRestraint cslip, bool register_action = true)
        {
            List<Leader> RetLeaders = new List<Leader>();
            if (cslip != null)
            {
                Stage stage = ServiceLocator.ApplicationService.CurrentStage;
                // A stage without a leader list gets an empty one before the new leader is added.
                if (stage.LeaderList == null)
                {
                    stage.LeaderList = new List<Leader>();
                }
                Leader leader = new Leader(GuidGenerator.GenerateNewGuid());
                leader.Father = cslip;
                leader.Aspect = LeaderAspectEnum.VERTICAL_HORIZONTAL;
                leader.AttachmentPointNature = FatherElementOriginEnum.LEADER_ONE_DIM_ELEMENT_POSITION;

                // The leader's text and points are set before it is handed to the command manager
                // or the stage.
                ResetLeader(cslip, leader);

                if (register_action)
                {
                    CommandManager.RegisterActionRequest(new AddLeaderAction(stage, leader));
                }
                else
                {
                    ServiceLocator.LeaderService.AddLeaderToStage(stage, leader);
                }
                RetLeaders.Add(leader);
            }
            return RetLeaders;
        }

        public void ResetLeader(SlipRestraint cslip, Leader l)
        {
            Wall wall = cslip.Wall;
            double tipOffset;
            // tipOffset is 1 m expressed in the project's length units. It sets the size of the
            // leader's arm.
            var y = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom);
            y = new PhysicalLength(y.Value).Value;
            tipOffset = (double)y;

            l.Text = GlobalRes.CslipElement + " " + cslip.Name;
            l.Text = "Cslip " + cslip.Name;
            l.LeadingPoint = new PointXZ(wall.X, cslip.Z);
            // The tail is offset sideways by ExitCosine * tipOffset and upward by 0.7 * tipOffset.
            // For example, wall X = 5, ExitCosine = -1, Z = -5 and tipOffset = 1 give a tail at
            // (4, -4.3).
            l.TailPoint = new PointXZ(wall.X.Value + wall.ExitCosine.Value * tipOffset, cslip.Z.Value + 0.7 * tipOffset);
        }

        public void ModifySlipRestraint(SlipRestraint slipRestraint)
        {
            // If no section holds the id, nothing is replaced and no MODIFY event is sent.
            DesignSection parentDSect = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(slipRestraint.Id);
            if (parentDSect != null)
            {
                for (int i = 0; i < parentDSect.StructuralElementList.Count; i++)
                {
                    // Every entry with a matching id is swapped for the given object, keeping its
                    // position in the list.
                    if (parentDSect.StructuralElementList[i] is SlipRestraint && parentDSect.StructuralElementList[i].Id == slipRestraint.Id)
                    {
                        parentDSect.StructuralElementList[i] = slipRestraint;
                    }
                }

                logger.Debug("EVENT SND - SlipRestraint Event - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event<SlipRestraint>(EventType.MODIFY, slipRestraint));
            }
        }

        public void DeleteSlipRestraint(SlipRestraint slipRestraint)
        {
            logger.Debug("DeleteSlipRestraint(" + slipRestraint + ")");

            DesignSection parentDSect = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(slipRestraint.Id);
            if (parentDSect != null)
            {
                // The restraint's per-stage data is not removed here;
                // DeleteSlipRestraintStageDependentData does that.
                parentDSect.StructuralElementList.Remove(slipRestraint);
                logger.Debug("EVENT SND - SlipRestraint Event - DELETE");
                WeakReferenceMessenger.Default.Send(new Event<SlipRestraint>(EventType.DELETE, slipRestraint));
            }
        }

        public void ModifySlipRestraintStageDependentData(SlipRestraint slipRestraint, Dictionary<Stage, SlipRestraintStageDependentData> data)
        {
            DesignSection parentDSect = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(slipRestraint.Id);
            // Only replaces data for a restraint that already has an entry. It never creates one.
            if (parentDSect != null && parentDSect.StageSlipRestraintDependentDataDictionary.ContainsKey(slipRestraint))
            {
                parentDSect.StageSlipRestraintDependentDataDictionary[slipRestraint] = data;

                logger.Debug("EVENT SND - SlipRestraint Event - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event<SlipRestraint>(EventType.MODIFY, slipRestraint));
            }
        }

        public List<SlipRestraint> GetAllSlipRestraintsByStage(Stage stage)
        {
            List<SlipRestraint> slipRestraints = new List<SlipRestraint>();
            // A stage's Parent is its design section. A restraint is returned only when that
            // section reports it visible.
            if (stage != null && stage.Parent != null)
            {
                foreach (BaseStructuralElement bse in stage.Parent.StructuralElementList)
                {
                    if (bse is SlipRestraint sr && stage.Parent.IsElementVisible(sr))
                    {
                        slipRestraints.Add(sr);
                    }
                }
            }
            return slipRestraints;
        }

        public void CreateSlipRestraintStageDependentData(Stage stage, SlipRestraint slipRestraint)
        {
            DesignSection dsect = stage.Parent;
            // Any existing per-stage data for the restraint is discarded and replaced with an
            // empty dictionary.
            if (!dsect.StageSlipRestraintDependentDataDictionary.ContainsKey(slipRestraint))
            {
                dsect.StageSlipRestraintDependentDataDictionary.Add(slipRestraint, new Dictionary<Stage, SlipRestraintStageDependentData>());
            }
            else
            {
                dsect.StageSlipRestraintDependentDataDictionary[slipRestraint] = new Dictionary<Stage, SlipRestraintStageDependentData>();
            }

            // One default entry is made for each stage now in StageList. Stages added later get no
            // entry here.
            foreach (Stage st in dsect.StageList)
            {
                dsect.StageSlipRestraintDependentDataDictionary[slipRestraint].Add(st, new SlipRestraintStageDependentData());
            }
        }

        public bool GetActiveValueOfSlipRestraintByStage(Stage stage, SlipRestraint slipRestraint)
        {
            bool value = false;
            // The indexers throw KeyNotFoundException when the restraint or the stage has no
            // entry.
            var data = stage.Parent.StageSlipRestraintDependentDataDictionary[slipRestraint];
            value = data[stage].Active;
            return value;
        }

        public void DeleteSlipRestraintStageDependentData(SlipRestraint slipRestraint)
        {
            // dsect is used without a null check. Removing a restraint that has no entry leaves
            // the dictionary unchanged.
            DesignSection dsect = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(slipRestraint.Id);
            dsect.StageSlipRestraintDependentDataDictionary.Remove(slipRestraint);
        }
    }
}
