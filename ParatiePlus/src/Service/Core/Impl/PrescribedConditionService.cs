/*
 * Manages the prescribed conditions held in each design section's PrescribeConditionList, together
 * with their per-stage data, and reaches the current project through
 * ServiceLocator.MainModelService. Add, modify and delete update the owning section's list and
 * then broadcast an Event<PrescribedCondition> on the weak-reference messenger, while the
 * stage-dependent data methods change the section's dictionary without sending events. When
 * adding, the owning section is found by the wall's Id; after that it is found by the condition's
 * Id, scanning sections in order. The per-stage data is a dictionary keyed by condition, and each
 * value maps every stage of the section to its own data record.
 */
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Text;

namespace ParatiePlus.Service.Core.Impl
{
    public class PrescribedConditionService : IPrescribedConditionService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(PrescribedConditionService));

        public void AddPrescribedCondition(PrescribedCondition prescribedCondition)
        {
            Wall wall = prescribedCondition.Wall;

            // The condition is stored in the design section that owns its wall.
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByWallId(wall.Id);

            logger.Debug("AddPrescribedCondition(" + prescribedCondition + ") to DesignSection (" + designSection.Name + ")");

            designSection.PrescribeConditionList.Add(prescribedCondition);


            logger.Debug("EVENT SND - PrescribedCondition Event - ADD");
            WeakReferenceMessenger.Default.Send(new Event<PrescribedCondition>(EventType.ADD, prescribedCondition));

        }

        public PrescribedCondition GetPrescribedConditionById(int id)
        {
            // Scans every section in turn and returns the first condition with a matching Id, or
            // null when none matches.
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {

                foreach (PrescribedCondition prescribedCondition in designSection.PrescribeConditionList)
                {
                    if (prescribedCondition.Id == id)
                    {
                        return prescribedCondition;
                    }
                }

            }

            return null;
        }

        public List<PrescribedCondition> GetAllPrescribedConditionsInProject()
        {
            List<PrescribedCondition> prescribedCondition = new List<PrescribedCondition>();


            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {

                foreach (PrescribedCondition pc in designSection.PrescribeConditionList)
                {
                    // Conditions whose wall is disabled are left out of the result.
                    if (pc.Wall.IsEnabled)
                    {
                        prescribedCondition.Add(pc);
                    }
                }

            }

            return prescribedCondition;
        }

        public List<PrescribedCondition> GetAllPrescribedConditionsByStage(Stage stage)
        {
            List<PrescribedCondition> prescribedCondition = new List<PrescribedCondition>();

            // A null stage, or a stage with no parent section, gives an empty list rather than
            // null.
            if (stage != null && stage.Parent != null) {

                foreach (PrescribedCondition pc in stage.Parent.PrescribeConditionList)
                {
                    if (pc.Wall.IsEnabled)
                    {
                        prescribedCondition.Add(pc);
                    }
                }
            }

            return prescribedCondition;
        }

        public PrescribedCondition CreateDefaultPrescribedCondition(Wall wall)
        {

            Project project = ServiceLocator.MainModelService.GetProject();
            Tuple<PhysicalLength, PhysicalLength> wallExtension = ServiceLocator.MainModelService.GetWallExtension(wall);

            // The new condition is only returned and is not added to any section. Its Elevation is
            // the midpoint of the wall extension: with Item1 = 2 and Item2 = 10 it is 10 - (10 -
            // 2) / 2 = 6. Its LinearValue is 1 in M_KN_S_K units, converted to the project's unit
            // system.
            PrescribedCondition newPC = new PrescribedCondition(GuidGenerator.GenerateNewGuid())
            {
                Elevation = new PhysicalLength(wallExtension.Item2.Value - ((wallExtension.Item2.Value - wallExtension.Item1.Value) / 2)),
                Name = "PrescribedCondition",
                Direction = LoadDirectionEnum.Lateral,
                IsConditionAbsolute = false,
                LinearValue = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value),
                Wall = wall
            };

            return newPC;
        }

        public void ModifyPrescribedCondition(PrescribedCondition prescribedCondition)
        {
            Project project = ServiceLocator.MainModelService.GetProject();

            if (project != null && project.DesignSectionList != null)
            {
                DesignSection designSection = GetDesignSectionByPrescribedCondition(prescribedCondition);

                if (designSection != null)
                {
                    // Every entry with a matching Id is replaced, not just the first, and the
                    // MODIFY event is sent once the owning section has been found.
                    for (int i = 0; i < designSection.PrescribeConditionList.Count; i++)
                    {
                        if (designSection.PrescribeConditionList[i].Id == prescribedCondition.Id)
                        {
                            designSection.PrescribeConditionList[i] = prescribedCondition;
                        }
                    }

                    logger.Debug("EVENT SND - PrescribedCondition Event - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<PrescribedCondition>(EventType.MODIFY, prescribedCondition));
                }

            }
        }

        public void DeletePrescribedCondition(PrescribedCondition prescribedCondition)
        {
            logger.Debug("DeletePrescribedCondition(" + prescribedCondition + ")");
            DesignSection designSection = GetDesignSectionByPrescribedCondition(prescribedCondition);

            if (designSection != null)
            {
                // The section is found by Id, but removal uses the list's own equality on the
                // object passed in.
                designSection.PrescribeConditionList.Remove(prescribedCondition);

                logger.Debug("EVENT SND - PrescribedCondition Event - DELETE");
                WeakReferenceMessenger.Default.Send(new Event<PrescribedCondition>(EventType.DELETE, prescribedCondition));

            }


        }

        public void ModifyPrescribedConditionStageDependentData(PrescribedCondition prescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData> data)
        {

            DesignSection designSection = GetDesignSectionByPrescribedCondition(prescribedCondition);

            // The whole stage map is replaced only when the section already holds an entry for
            // this condition; otherwise nothing changes and no event is sent.
            if (designSection != null && designSection.StagePrescribedConditionDependentDataDictionary.ContainsKey(prescribedCondition))
            {
                designSection.StagePrescribedConditionDependentDataDictionary[prescribedCondition] = data;


                logger.Debug("EVENT SND - PrescribedCondition Event - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event<PrescribedCondition>(EventType.MODIFY, prescribedCondition));
            }
        }

        public void CreatePrescribedConditionStageDependentData(Stage stage, PrescribedCondition prescribedCondition)
        {
            // The stage is used only to reach its section, and data is created for every stage of
            // that section, not just this one.
            DesignSection designSection = stage.Parent;
            // Any existing per-stage data for the condition is discarded and replaced by fresh
            // default records, so a section with four stages ends up with four new entries.
            if (!designSection.StagePrescribedConditionDependentDataDictionary.ContainsKey(prescribedCondition))
            {
                designSection.StagePrescribedConditionDependentDataDictionary.Add(prescribedCondition, new Dictionary<Stage, PrescribedConditionStageDependentData>());
            }
            else
            {
                designSection.StagePrescribedConditionDependentDataDictionary[prescribedCondition] = new Dictionary<Stage, PrescribedConditionStageDependentData>();
            }
            foreach (Stage s in designSection.StageList)
            {
                designSection.StagePrescribedConditionDependentDataDictionary[prescribedCondition].Add(s, new PrescribedConditionStageDependentData());
            }
        }

        public void DeletePrescribedConditionStageDependentData(PrescribedCondition prescribedCondition)
        {

            DesignSection designSection = GetDesignSectionByPrescribedCondition(prescribedCondition);
            // Removes the condition's whole per-stage map from its section's dictionary.
            designSection.StagePrescribedConditionDependentDataDictionary.Remove(prescribedCondition);
        }

        public DesignSection GetDesignSectionByPrescribedCondition(PrescribedCondition prescribedCondition)
        {
            // Sections are scanned in project order and conditions are compared by Id, so the
            // first section that holds a matching Id is returned; null means no section holds it.
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (PrescribedCondition condition in designSection.PrescribeConditionList)
                {
                    if (prescribedCondition.Id == condition.Id)
                    {
                        return designSection;
                    }
                }
            }
            return null;

        }
    }
}
