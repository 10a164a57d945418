/*
 * Manages the 3D footings held in each design section's Footing3DList, within the project supplied
 * by ServiceLocator.MainModelService. Add, modify and delete change that list and then send an
 * Event<Footing3D> through WeakReferenceMessenger so that listeners can react. Lookups walk every
 * design section and match footings by Id. GetDesignSectionByFooting3D is the shared step that
 * modify, delete and the stage-dependent data methods use to find the owning section. Per-stage
 * data sits in each section's dictionary, keyed first by footing and then by stage, and
 * GetZSurface reads a stage's top line at the footing's X.
 */
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core.Impl
{
    public class Footing3DService : IFooting3DService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(Footing3DService));
        public void AddFooting3D(Footing3D footing3D, DesignSection designSection)
        {
            logger.Debug("AddFooting3D(" + footing3D + ") to DesignSection (" + designSection.Name + ")");

            designSection.Footing3DList.Add(footing3D);

            // The selection is set before the ADD event is sent, so listeners handling the event
            // already see the new footing selected.
            ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(footing3D);
            logger.Debug("EVENT SND - Footing3D Event - ADD");
            WeakReferenceMessenger.Default.Send(new Event<Footing3D>(EventType.ADD, footing3D));
        }
        /// <summary>
        /// Sections and footings are scanned in list order and the first Id match is returned; with
        /// no match the result is null.
        /// </summary>
        public Footing3D GetFooting3DById(int id)
        {
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (Footing3D footing3D in designSection.Footing3DList)
                    if (footing3D.Id == id)
                        return footing3D;
            }
            return null;
        }
        /// <summary>
        /// The returned list is new, but it holds the same footing objects, so editing the list
        /// leaves the model alone while editing a footing changes it.
        /// </summary>
        public List<Footing3D> GetAllFootings3DInProject()
        {
            var listFooting3D = new List<Footing3D>();
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (Footing3D footing3D in designSection.Footing3DList)
                {
                    listFooting3D.Add(footing3D);
                }
            }
            return listFooting3D;
        }
        /// <summary>
        /// The footing is only built here and is not placed in any section; the caller has to pass
        /// it to AddFooting3D for it to become part of the project.
        /// </summary>
        public Footing3D CreateDefaultFooting3D()
        {
            Project project = ServiceLocator.MainModelService.GetProject();
            Footing3D footing3D = new(GuidGenerator.GenerateNewGuid());
            Stage activeStage = ServiceLocator.ApplicationService.CurrentStage;

            double xPos = 0;
            if (activeStage != null && activeStage.Parent.WallLeft != null && activeStage.Parent.WallLeft.IsEnabled)
            {
                // Places the footing halfway between XMin and the left wall's X, e.g. XMin 4 and
                // wall X 10 give 7. With no active stage or no enabled left wall it stays at 0.
                xPos = (activeStage.Parent.XMin.Value.Value + activeStage.Parent.WallLeft.X.Value.Value) / 2.0;
            }
            footing3D.Angle = new PhysicalAngle(0.0);
            footing3D.Force_P = new PhysicalForce(0.0);
            // The default sizes are written in the M_KN_S_K system and converted to the project's
            // unit system, so each project gets the same physical defaults of 1.5 height, 0.6
            // thickness and 1 by 1 plan.
            footing3D.Height_L = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1.5), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            footing3D.Name = "Footing";
            footing3D.Thickness_T = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.6), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            footing3D.WidthOnX_Bx = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            footing3D.WidthOnY_By = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            // X is not converted because it comes from the section's own coordinates, which are
            // already in project units; Y and Z start at zero.
            footing3D.X = new PhysicalLength(xPos);
            footing3D.Y = new PhysicalLength(0);
            footing3D.Z = new PhysicalLength(0);
            return footing3D;
        }
        /// <summary>
        /// Every entry with the same Id is replaced by the passed object, so an edited copy becomes
        /// the stored instance; if no owning section is found, nothing changes and no event is
        /// sent.
        /// </summary>
        public void ModifyFooting3D(Footing3D footing3D)
        {
            var projectService = ServiceLocator.MainModelService;
            var project = projectService.GetProject();
            if (project != null && project.DesignSectionList != null)
            {
                var designSectionToModify = GetDesignSectionByFooting3D(footing3D);
                if (designSectionToModify != null)
                {
                    for (int i = 0; i < designSectionToModify.Footing3DList.Count; i++)
                    {
                        if (designSectionToModify.Footing3DList[i].Id == footing3D.Id)
                        {
                            designSectionToModify.Footing3DList[i] = footing3D;
                        }
                    }
                    logger.Debug("EVENT SND - Footing3D Event - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<Footing3D>(EventType.MODIFY, footing3D));
                }

            }
        }
        /// <summary>
        /// Only the footing is removed here; its stage-dependent data has to be dropped separately
        /// through DeleteFooting3DStageDependentData.
        /// </summary>
        public void DeleteFooting3D(Footing3D footing3D)
        {
            logger.Debug("DeleteFooting3D(" + footing3D + ")");
            var designSection = GetDesignSectionByFooting3D(footing3D);
            if (designSection != null)
            {
                designSection.Footing3DList.Remove(footing3D);
                logger.Debug("EVENT SND - Footing3D Event - DELETE");
                WeakReferenceMessenger.Default.Send(new Event<Footing3D>(EventType.DELETE, footing3D));
            }
        }
        /// <summary>
        /// Only an existing entry is replaced, so CreateFooting3DStageDependentData must have run
        /// for this footing first; otherwise nothing is stored and no MODIFY event is sent.
        /// </summary>
        public void ModifyFooting3DStageDependentData(Footing3D footing3D, Dictionary<Stage, Footing3DStageDependentData> data)
        {
            var designSection = GetDesignSectionByFooting3D(footing3D);
            if (designSection != null)
            {
                if (designSection.StageFooting3DDependentDataDictionary.ContainsKey(footing3D))
                {
                    designSection.StageFooting3DDependentDataDictionary[footing3D] = data;
                    logger.Debug("EVENT SND - Footing3D Event - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<Footing3D>(EventType.MODIFY, footing3D));
                }
            }
        }
        /// <summary>
        /// The footings come from the stage's parent section; a null stage or a null parent gives
        /// an empty list.
        /// </summary>
        public List<Footing3D> GetAllFootings3DByStage(Stage stage)
        {
            var listFooting3D = new List<Footing3D>();
            if (stage != null && stage.Parent != null)
            {
                foreach (Footing3D footing3D in stage.Parent.Footing3DList)
                {
                    listFooting3D.Add(footing3D);
                }
            }
            return listFooting3D;
        }

        /// <summary>
        /// Any earlier per-stage map for the footing is discarded and a fresh default entry is made
        /// for each stage in the section, so a section with 3 stages ends up with 3 entries; stages
        /// added later get no entry from this call.
        /// </summary>
        public void CreateFooting3DStageDependentData(Stage stage, Footing3D footing3D)
        {
            var designSection = stage.Parent;
            if (!designSection.StageFooting3DDependentDataDictionary.ContainsKey(footing3D))
            {
                designSection.StageFooting3DDependentDataDictionary.Add(footing3D, new Dictionary<Stage, Footing3DStageDependentData>());
            }
            else
            {
                designSection.StageFooting3DDependentDataDictionary[footing3D] = new Dictionary<Stage, Footing3DStageDependentData>();
            }
            foreach (Stage s in designSection.StageList)
            {
                var newFooting3DStageDependantDataDictionary = new Footing3DStageDependentData();
                designSection.StageFooting3DDependentDataDictionary[footing3D].Add(s, newFooting3DStageDependantDataDictionary);
            }

        }
        /// <summary>
        /// This call must come before DeleteFooting3D, because the owning section is found through
        /// the footing list; once the footing is removed the lookup returns null and the Remove
        /// call below fails.
        /// </summary>
        public void DeleteFooting3DStageDependentData(Footing3D footing3D)
        {
            var designSection = GetDesignSectionByFooting3D(footing3D);
            designSection.StageFooting3DDependentDataDictionary.Remove(footing3D);
        }
        /// <summary>
        /// The match is by Id, so the passed object need not be the stored instance; the first
        /// section containing that Id is returned, or null if none does.
        /// </summary>
        public DesignSection GetDesignSectionByFooting3D(Footing3D footing3D)
        {
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
                foreach (Footing3D footing3Dtemp in designSection.Footing3DList)
                {
                    if (footing3D.Id == footing3Dtemp.Id)
                    {
                        return designSection;
                    }
                }
            return null;
        }
        /// <summary>
        /// The first top-line segment, taking parts in order, whose ends bracket the footing's
        /// center X is evaluated as the line Z = m * X + b; with no top line or no bracketing
        /// segment the result is 0.
        /// </summary>
        public PhysicalLength GetZSurface(Footing3D footing3D, Stage stage)
        {
            var xCenter = footing3D.X.Value.Value;
            var Z = 0.0;

            var isFound = false;

            if (stage.TopLine != null && stage.TopLine.TopLineParts != null)
            {
                foreach (var part in stage.TopLine.TopLineParts)
                {
                    for (int i = 0; i < part.Points.Count - 1; i++)
                    {
                        if (part.Points[i].X.Value.Value <= xCenter)
                        {
                            if (part.Points[i + 1].X.Value.Value >= xCenter)
                            {
                                // Taking m and b as slope and intercept, points at X 0 and 10 with
                                // Z 2 and 4 and a center X of 5 give 3.
                                var m = GeometryUtil.coeffAng(part.Points[i], part.Points[i + 1]);
                                var b = GeometryUtil.termNoto(part.Points[i], m);
                                Z = m * xCenter + b;
                                isFound = true;
                                // This break only leaves the segment loop, and the isFound check
                                // stops the part loop; an X lying exactly on a shared vertex takes
                                // the earlier segment, because both comparisons are inclusive.
                                break;
                            }
                        }
                    }
                    if (isFound) break;
                }
            }
            return new PhysicalLength(Z);
        }
    }
}
