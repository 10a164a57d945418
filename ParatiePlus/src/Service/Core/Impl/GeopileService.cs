/*
 * Manages geopile structural elements stored in the project's design sections: adding, finding,
 * modifying and deleting them, and keeping a per-stage data dictionary for each one. Direct edits
 * to the model in add, modify, delete and stage-data modification are followed by a
 * WeakReferenceMessenger event of type ADD, MODIFY or DELETE. Edits built on transfer objects
 * (tieback attachment, pushing into soil, leaders) are passed to CommandManager as action requests
 * instead. Lookups walk the DesignSectionList of the project from ServiceLocator.MainModelService,
 * or the parent section of a stage, and filter elements by type. The current stage from
 * ServiceLocator.ApplicationService decides which tieback counts as attached and where leaders are
 * stored.
 */
using QuaveVia;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Command;
using ParatiePlus.Service.Core;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ParatiePlus.Service.Core.Impl
{
    public class GeopileService : IGeopileService
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(GeopileService));

        public GeopileService()
        {
            logger.Debug("constructor GeopileService");
        }

        /// <summary>
        /// designSection must be non-null, because its Name is read for logging first. The new
        /// geopile becomes the current selection before the ADD event is sent.
        /// </summary>
        public void AddGeopile(Geopile geopile, DesignSection designSection)
        {
            logger.Debug("AddGeopile(" + geopile + ") to DesignSection (" + designSection.Name + ")");
            designSection.StructuralElementList.Add(geopile);
            ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(geopile);

            logger.Debug("EVENT SND - Geopile Event - ADD");
            Event.Event<Geopile> geopileEvent = new(Event.EventType.ADD, geopile);
            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send(geopileEvent);
        }

        /// <summary>
        /// Scans sections and then elements in list order and returns the first Geopile with this
        /// Id, or null. Elements of other types with the same Id are skipped by the type check.
        /// </summary>
        public Geopile GetGeopileById(int id)
        {
            foreach (DesignSection ds in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (BaseStructuralElement el in ds.StructuralElementList)
                {
                    if (el is Geopile && el.Id == id)
                    {
                        return el as Geopile;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects geopiles in section order, then element order; returns an empty list, not null,
        /// when there are none.
        /// </summary>
        public List<Geopile> GetAllGeopilesInProject()
        {
            List<Geopile> toReturn = new List<Geopile>();

            foreach (DesignSection ds in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (BaseStructuralElement el in ds.StructuralElementList)
                {
                    if (el is Geopile)
                    {
                        toReturn.Add(el as Geopile);
                    }
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Candidates are only the geopiles visible in the stage's parent section. A match needs
        /// the wall's X and z inside BottomElevation..TopElevation, both ends included. With
        /// checkmultiple false the first match is returned. With checkmultiple true, exactly one
        /// match is returned, more than one shows a warning and gives null, and none gives null.
        /// Example: at the wall's X, geopiles spanning 0..-10 and -5..-15 with z = -7 give num = 2,
        /// so the warning appears and null is returned.
        /// </summary>
        public Geopile GetGeopileByStageByWallByZ(Stage stage, Wall wall, PhysicalLength z, bool checkmultiple)
        {
            if (wall == null)
            {
                return null;
            }

            List<Geopile> geopileList = GetAllGeopilesByStage(stage);
            int num = 0;
            foreach (Geopile geopile in geopileList)
            {
                if (geopile.X == wall.X
                    && z <= geopile.TopElevation
                    && z >= geopile.BottomElevation)
                {
                    num++;
                    if (!checkmultiple)
                    {
                        return geopile;
                    }
                }
            }
            // The first loop does not keep the match when checkmultiple is true, so a second pass
            // finds it again with the same test.
            if (num == 1)
            {
                foreach (Geopile geopile in geopileList)
                {
                    if (geopile.X == wall.X
                        && z <= geopile.TopElevation
                        && z >= geopile.BottomElevation)
                    {
                        return geopile;
                    }
                }
            }
            else if (num > 1 & checkmultiple)
            {
                // Show a message
                string strMessage = TieBackPropertyRes.WarningMultipleGeopilesCondition;
                string strTitle = "Warning";
                // The box's result is discarded. Callers get null both when several geopiles match
                // and when none do.
                _ = MessageBox.Show(strMessage, strTitle, MessageBoxButton.OK, MessageBoxImage.Warning);

            }
            return null;
        }

        /// <summary>
        /// Searches every geopile in the project, with no stage or visibility filter. A match needs
        /// the element's X, its Z equal to TopElevation and its ZMin equal to BottomElevation, so
        /// the pile must cover exactly the element's span. The checkmultiple handling is the same
        /// as in GetGeopileByStageByWallByZ.
        /// </summary>
        public Geopile GetGeopileByWallElement(WallElement wallElement, bool checkmultiple)
        {
            if (wallElement == null)
            {
                return null;
            }

            List<Geopile> geopileList = GetAllGeopilesInProject();
            int num = 0;
            foreach (Geopile geopile in geopileList)
            {
                if (geopile.X == wallElement.X
                    && wallElement.Z == geopile.TopElevation
                    && wallElement.ZMin == geopile.BottomElevation)
                {
                    num++;
                    if (!checkmultiple)
                    {
                        return geopile;
                    }
                }
            }
            if (num == 1)
            {
                foreach (Geopile geopile in geopileList)
                {
                    if (geopile.X == wallElement.X
                        && wallElement.Z == geopile.TopElevation
                        && wallElement.ZMin == geopile.BottomElevation)
                    {
                        return geopile;
                    }
                }
            }
            else if (num > 1 & checkmultiple)
            {
                // Show a message
                string strMessage = TieBackPropertyRes.WarningMultipleGeopilesCondition;
                string strTitle = "Warning";
                _ = MessageBox.Show(strMessage, strTitle, MessageBoxButton.OK, MessageBoxImage.Warning);

            }
            return null;
        }

        /// <summary>
        /// Starts from e's name, or "Geopile" when e is null, and appends "_New" until no geopile
        /// in ds has that name. Each hit breaks the scan and restarts it on the longer name.
        /// Example: with "Geopile" and "Geopile_New" present, this gives "Geopile_New", then
        /// "Geopile_New_New", which is returned. If e itself is in ds, its own name counts as
        /// taken.
        /// </summary>
        public string ProposeName(DesignSection ds, Geopile e = null)
        {
            string proposedName;
            if (e != null)
            { proposedName = e.Name; }
            else
            { proposedName = "Geopile"; }

            // Get a list of all the geopiles in the designsection
            List<Geopile> geopileList = new List<Geopile>();
            // Sections are matched to ds by equality over the project list. If ds is not in that
            // list, no names are collected and the base name is returned unchanged.
            foreach (DesignSection d in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                if (d == ds)
                {
                    foreach (BaseStructuralElement e1 in d.StructuralElementList)
                    {
                        if (e1 is Geopile)
                        {
                            geopileList.Add(e1 as Geopile);
                        }
                    }
                }
            }

            // Continue reparing the name until it is uniqie
            bool isProposedNameEqualsExistentName;
            do
            {
                // Initialize
                isProposedNameEqualsExistentName = false;

                // Check that any of the structural elements has the same name as the proposed name
                foreach (Geopile tieBack in geopileList)
                {
                    if (proposedName == tieBack.Name)
                    {
                        proposedName = proposedName + "_New";
                        isProposedNameEqualsExistentName = true;
                        break;
                    }
                }
            } while (isProposedNameEqualsExistentName);

            return proposedName;
        }

        /// <summary>
        /// Looks only at tiebacks of the current stage and returns the first whose GeopileOwner has
        /// the same Id, so a different instance with that Id still matches. Returns null for a null
        /// geopile or no match.
        /// </summary>
        public TieBack GetAttachedTieBack(Geopile geopile)
        {
            if(geopile != null)
            {
                Stage stage = ServiceLocator.ApplicationService.CurrentStage;

                List<TieBack> tiebacks = ServiceLocator.TieBackService.GetAllTiebacksByStage(stage);
                foreach (TieBack tieBack in tiebacks)
                {
                    if(tieBack.GeopileOwner != null && tieBack.GeopileOwner.Id == geopile.Id)
                    {
                        return tieBack;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing for a null tieBack; otherwise geopile must be non-null. A tieback with no
        /// owner is placed at the new pile's top. A tieback with an owner but no wall keeps its
        /// depth below the pile top: old top 10, Z 8 gives diff 2, and a new top of 6 gives Z 4.
        /// With an owner and a wall, Z is kept. Owner and X then follow the new geopile, and the
        /// change is registered as a ModifyTieBackTOAction.
        /// </summary>
        public void SetAttachedTieBack(Geopile geopile, TieBack tieBack)
        {
            if (tieBack != null)
            {
                TieBackTO tieBackTO = TieBackTO.CreateTO(tieBack);
                Geopile currentAttachedGeopile = tieBackTO.GeopileOwner;
                if (currentAttachedGeopile == null)
                {
                    tieBackTO.Z = new PhysicalLength(geopile.TopElevation);
                }
                else
                {
                    if (tieBack.Wall == null)
                    {
                        double diff = (currentAttachedGeopile.TopElevation - tieBack.Z);
                        tieBackTO.Z = new PhysicalLength(geopile.TopElevation - diff);
                    }
                }
                tieBackTO.GeopileOwner = geopile;
                tieBackTO.X = geopile.X;

                StageTieBackDependentDataTO tieBackData = StageTieBackDependentDataTO.CreateTO(tieBackTO);
                CommandManager.RegisterActionRequest(new ModifyTieBackTOAction(tieBackTO, tieBackData));
            }
        }

        /// <summary>
        /// Builds a geopile for the stage's section without adding it to the model. rand lies in
        /// [-0.5, 0.5), so x falls in [XMin, XMax): XMin 0, XMax 20 and rand 0.25 give 10 + 20 *
        /// 0.25 = 15. The top sits on the stage's top line at x. The name is proposed against the
        /// current design section, which may differ from the stage's parent.
        /// </summary>
        public Geopile CreateDefaultGeopile(Stage stage)
        {
            _ = ServiceLocator.MainModelService.GetProject();

            // Get a random X
            DesignSection dS = stage.Parent;
            // Random el between xmin and xmax of design section
            double rand = new Random().NextDouble() - 0.5;
            double x = (dS.XMin.Value.Value + dS.XMax.Value.Value) / 2 + (dS.XMax.Value.Value - dS.XMin.Value.Value) * rand;

            // Get the top elevation at x
            PointXZ p = ModelAnalyzer.GetTopLineElevationOnX(x, stage);

            // Create the minimal geopile
            Geopile item = new(GuidGenerator.GenerateNewGuid())
            {
                Name = ProposeName(ServiceLocator.MainModelService.GetCurrentDesignSection()),
                X = new PhysicalLength(x),
                TopElevation = p.Z
            };
            // Defaults of 8 length units, 2.5 spacing and 500 capacity are given in M_KN_S_K and
            // converted to the project's unit system. In a project already in those units, the
            // bottom ends 8 below the top. Section is set only when a wall section exists, and
            // then it is the first one.
            double diameter = new PhysicalLength(UomSystem.Convert(new PhysicalLength(8), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value).Value.Value;
            double spacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(2.5), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value).Value.Value;
            double capacity = new PhysicalMoment(UomSystem.Convert(new PhysicalMoment(500), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value).Value.Value;

            // Set default values
            item.BottomElevation = new PhysicalLength(item.TopElevation.Value.Value - diameter);
            item.HorizontalSpacing = new PhysicalLength(spacing);
            item.PileCapacity = new PhysicalMoment(capacity);
            item.MpList = null;
            item.Efficiency = new PhysicalPure(1);
            List<GeneralSection> sectionList = ServiceLocator.WallElementService.GetWallSections();
            if (sectionList != null && sectionList.Count > 0)
            {
                item.Section = sectionList[0];
            }
            item.Wall = null;

            return item;
        }

        /// <summary>
        /// Does nothing, and sends no event, if the project, its section list or the owning section
        /// is missing. Every Geopile entry with the same Id is replaced by the passed instance,
        /// because the loop does not stop at the first one. Afterwards the model holds this object.
        /// </summary>
        public void ModifyGeopile(Geopile geopile)
        {
            Project project = ServiceLocator.MainModelService.GetProject();
            if (project != null && project.DesignSectionList != null)
            {
                DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(geopile.Id);
                if (designSection != null)
                {
                    for (int i = 0; i < designSection.StructuralElementList.Count; i++)
                    {
                        if (designSection.StructuralElementList[i] is Geopile && designSection.StructuralElementList[i].Id == geopile.Id)
                        {
                            designSection.StructuralElementList[i] = geopile;
                        }
                    }

                    logger.Debug("EVENT SND - Geopile Event - MODIFY");
                    Event.Event<Geopile> geopileEvent = new(Event.EventType.MODIFY, geopile);
                    CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send(geopileEvent);
                }
            }
        }
        /// <summary>
        /// The per-stage data entry stays in place; DeleteGeopileStageDependentData removes it.
        /// </summary>
        public void DeleteGeopile(Geopile moriturum)
        {
            logger.Debug("DeleteGeopile(" + moriturum + ")");

            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(moriturum.Id);
            if (ds != null)
            {
                // The DELETE event is sent whether or not Remove found the instance.
                _ = ds.StructuralElementList.Remove(moriturum);

                logger.Debug("EVENT SND - Geopile Event - DELETE");
                Event.Event<Geopile> geopileEvent = new(Event.EventType.DELETE, moriturum);
                CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send(geopileEvent);
            }
        }

        /// <summary>
        /// Shifts the pile so that its top lies on the current stage's top line at its X, keeping
        /// its length. It acts only when that line is at or below the current top. Example: top 5,
        /// bottom -5 and ground 3 give top 3, bottom -7. A pile whose top is already below the line
        /// is left unchanged.
        /// </summary>
        public void PushIntoSoil(Geopile geopile)
        {
            if (geopile != null)
            {
                Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;

                GeopileTO geopileTO = GeopileTO.CreateTO(geopile);

                double x = geopileTO.X.Value.Value;
                double length = geopileTO.TopElevation.Value.Value - geopileTO.BottomElevation.Value.Value;

                double teoricalZTop = ModelAnalyzer.GetTopLineElevationOnX(x, currentStage).Z.Value.Value;
                if (teoricalZTop <= geopileTO.TopElevation.Value.Value)
                {
                    geopileTO.TopElevation = new PhysicalLength(teoricalZTop);
                    geopileTO.BottomElevation = new PhysicalLength(teoricalZTop - length);
                    // Stage data is taken from the geopile as it is in the model, not from the
                    // shifted transfer object.
                    StageGeopileDependentDataTO stageGeopileData = StageGeopileDependentDataTO.CreateTO(geopile);

                    CommandManager.RegisterActionRequest(new ModifyGeopileTOAction(geopileTO, stageGeopileData));
                }
            }
        }

        public Tuple<PhysicalLength, PhysicalLength, bool, string> GeopileSectionProperties(GeneralSection s, PhysicalLength espacing)
        {
            return Geopile_utils.GeopileSectionProperties(s, espacing);
        }

        /// <summary>
        /// Replaces the whole stage-to-data dictionary only when the geopile already has an entry.
        /// Otherwise nothing changes and no event is sent.
        /// </summary>
        public void ModifyGeopileStageDependentData(Geopile geopile, Dictionary<Stage, GeopileStageDependentData> data)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(geopile.Id);
            if (designSection != null && designSection.StageGeopileDependentDataDictionary.ContainsKey(geopile))
            {
                designSection.StageGeopileDependentDataDictionary[geopile] = data;

                logger.Debug("EVENT SND - Geopile Event - MODIFY");
                Event.Event<Geopile> geopileEvent = new(Event.EventType.MODIFY, geopile);
                CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send(geopileEvent);

            }
        }

        /// <summary>
        /// Uses only the stage's parent section and keeps the geopiles that section reports as
        /// visible. A null stage or parent gives an empty list.
        /// </summary>
        public List<Geopile> GetAllGeopilesByStage(Stage stage)
        {
            List<Geopile> toReturn = new();
            if (stage != null && stage.Parent != null)
            {
                foreach (BaseStructuralElement bsm in stage.Parent.StructuralElementList)
                {
                    Geopile gp = bsm as Geopile;
                    if (gp != null && stage.Parent.IsElementVisible(gp))
                    {
                        toReturn.Add(gp);
                    }
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Creates the entry, or resets an existing one, with a new GeopileStageDependentData for
        /// each stage in the section's StageList, so any earlier per-stage data is lost. No event
        /// is sent. stage must be non-null.
        /// </summary>
        public void CreateGeopileStageDependentData(Stage stage, Geopile geopile)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageGeopileDependentDataDictionary.ContainsKey(geopile))
            {
                designSection.StageGeopileDependentDataDictionary.Add(geopile, new Dictionary<Stage, GeopileStageDependentData>());
            }
            else
            {
                designSection.StageGeopileDependentDataDictionary[geopile] = new Dictionary<Stage, GeopileStageDependentData>();
            }
            foreach (Stage s in designSection.StageList)
            {
                designSection.StageGeopileDependentDataDictionary[geopile].Add(s, new GeopileStageDependentData());
            }
        }

        public void DeleteGeopileStageDependentData(Geopile geopile)
        {
            // The geopile's Id must resolve to a design section, because the lookup result is
            // dereferenced directly.
            ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(geopile.Id).StageGeopileDependentDataDictionary.Remove(geopile);
        }

        /// <summary>
        /// Creates one leader in the current stage that points at the geopile, with text and points
        /// set by ResetLeader. It is stored through an AddLeaderAction when register_action is
        /// true, and directly through LeaderService otherwise. Returns a one-item list, or an empty
        /// list for a null geopile.
        /// </summary>
        public List<Leader> AddDetails(Geopile geopile, bool register_action = true)
        {
            List < Leader > toReturn = new List<Leader>();
            if (geopile != null)
            {
                Stage stage = ServiceLocator.ApplicationService.CurrentStage;

                // Init if null
                if (stage.LeaderList == null)
                {
                    stage.LeaderList = new List<Leader>();
                }

                Leader leader = new(GuidGenerator.GenerateNewGuid());

                // Fill required properties
                leader.Father = geopile;
                leader.AttachmentPointNature = FatherElementOriginEnum.LEADER_ONE_DIM_ELEMENT_POSITION;

                // Reset leader
                ResetLeader(geopile, leader);

                // Store into the model
                if (register_action)
                {
                    CommandManager.RegisterActionRequest(new AddLeaderAction(stage, leader));
                }
                else
                {
                    ServiceLocator.LeaderService.AddLeaderToStage(stage, leader);
                }

                toReturn.Add(leader);
            }
            return toReturn;
        }

        /// <summary>
        /// Text shows the name, then spacing with the length label, capacity with the force label,
        /// section name and efficiency, and the attached tieback of the current stage if there is
        /// one. The leading point is the pile's top at its X.
        /// </summary>
        public void ResetLeader(Geopile geopile, Leader l)
        {
            // One metre converted to project units sets the leader's character size; in a
            // metre-based project it is 1.
            double actualCharSize = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value).Value.Value;
            l.Text = "Element " + geopile.Name;
            l.Text += "\n1 " + GlobalRes.At + NumericUtils.PrintFormat(geopile.HorizontalSpacing) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            l.Text += "\n Capacity=" + NumericUtils.PrintFormat(geopile.PileCapacity) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            // The section name is read here and stays blank when no section is set.
            l.Text += "\n Section=" + geopile.Section?.Name + " Efficiency=" + NumericUtils.PrintFormat(geopile.Efficiency);
            TieBack tb = ServiceLocator.GeopileService.GetAttachedTieBack(geopile);
            if(tb != null)
            {
                l.Text += "\n Attached Tieback " + tb.Name;
            }

            Stage stage = ServiceLocator.ApplicationService.CurrentStage;

            // Set points
            l.LeadingPoint = new(geopile.X, geopile.TopElevation);

            double deltaX = 1; // m
            // Tail is offset right by deltaX character sizes and up by 0.7: a pile at X 4 with top
            // 2 in metres gives a tail at (5, 2.7).
            l.TailPoint = new(geopile.X.Value.Value + deltaX * actualCharSize, geopile.TopElevation.Value.Value + (0.7* actualCharSize));
        }

        /// <summary>
        /// Returns at once and leaves the leader unchanged.
        /// </summary>
        public void ResetLeaderFoundation(Geopile geopile, Leader l)
        {
            return;
        }
    }
}
