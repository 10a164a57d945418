/*
 * Keeps combined wall elements inside the design sections of the current project: it creates
 * defaults, adds, replaces, rescales and deletes them, finds them by id, wall, reinforcement or
 * stage, proposes unique names and places annotation leaders next to them. The service holds no
 * model state of its own; every method reads or writes the project reached through
 * ServiceLocator.MainModelService. Most mutations finish by sending an Event through
 * WeakReferenceMessenger.Default, after the model has already changed, so handlers see the new
 * state. Stage-dependent data lives in a per-section dictionary keyed first by element and then by
 * stage, and it must be created before it is read.
 */
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.Service.Core;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// Several methods call back through ServiceLocator.CombinedWallElementService instead of this
    /// instance, so the registered service is the one that answers those inner calls.
    /// </summary>
    public class CombinedWallElementService : ICombinedWallElementService
    {
        #region Class Attributes
        /// <summary>
        /// One logger shared by all instances; it records each add, delete and event send.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(CombinedWallElementService));
        #endregion

        #region Constructor and initialization
        /// <summary>
        /// Nothing to initialise, because all data is fetched from ServiceLocator on each call.
        /// </summary>
        public CombinedWallElementService()
        {

        }

        /// <summary>
        /// Puts the element into the design section that owns its wall, selects it and announces it
        /// with an ADD event. GetDesignSectionByWallId must find a section, since its Name is read
        /// for the log before anything else happens.
        /// </summary>
        public void AddCombinedWallElement(CombinedWallElement combinedWallElement)
        {
            Wall w = combinedWallElement.Wall;
            DesignSection selectedDesignSection = ServiceLocator.MainModelService.GetDesignSectionByWallId(w.Id);

           logger.Debug("AddCobminedWallElement(" + combinedWallElement + ") to DesignSection (" + selectedDesignSection.Name + ")");

            // The element is in the list before the selection and the event, so listeners reacting
            // to either can already find it in the model.
            selectedDesignSection.StructuralElementList.Add(combinedWallElement);
            ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(combinedWallElement);

            logger.Debug("EVENT SND - CombinedWallElement Event - ADD");
            WeakReferenceMessenger.Default.Send<Event<CombinedWallElement>>(new Event<CombinedWallElement>(EventType.ADD, combinedWallElement));
        }

        #endregion

        #region Getter

        /// <summary>
        /// Linear scan over every design section, returning the first combined wall element with
        /// that id or null. Unlike the list getters below, it ignores whether the wall is enabled.
        /// </summary>
        public CombinedWallElement GetCombinedWallElementById(int id)
        {
            foreach (DesignSection ds in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (BaseStructuralElement se in ds.StructuralElementList)
                {
                    if (se is CombinedWallElement && ((CombinedWallElement)se).Id == id)
                    {
                        return se as CombinedWallElement;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the element whose reinforcement cage holds a longitudinal reinforcement with this
        /// id; elements without a cage or without a reinforcement list are skipped. Returns null
        /// when nothing matches.
        /// </summary>
        public CombinedWallElement GetCombinedWallElementByLongitudinalReinforcementId(int id)
        {
            foreach (DesignSection ds in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (BaseStructuralElement se in ds.StructuralElementList)
                {
                    if (se is CombinedWallElement && (se as CombinedWallElement).ReinforcementCage != null && (se as CombinedWallElement).ReinforcementCage.LongitudinalReinforcements != null) 
                    { 
                        foreach (LongitudinalReinforcement l in (se as CombinedWallElement).ReinforcementCage.LongitudinalReinforcements)
                        {
                            if (l.Id == id)
                            {
                                return se as CombinedWallElement;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gathers combined wall elements of all sections, keeping only those whose wall IsEnabled.
        /// With no project the result is an empty list, never null.
        /// </summary>
        public List<CombinedWallElement> GetAllCombinedWallElementsInProject()
        {
            List<CombinedWallElement> combinedWallElementList = new List<CombinedWallElement>();
            Project project = ServiceLocator.MainModelService.GetProject();
            if (project != null)
            {
                foreach (DesignSection d in project.DesignSectionList)
                {
                    foreach (BaseStructuralElement se in d.StructuralElementList)
                    {
                        if (se is CombinedWallElement && se.Wall.IsEnabled)
                        {
                            combinedWallElementList.Add(se as CombinedWallElement);
                        }
                    }
                }
            }

            return combinedWallElementList;
        }

        /// <summary>
        /// Same filter as the project-wide getter, limited to one section; a null section yields an
        /// empty list.
        /// </summary>
        public List<CombinedWallElement> GetAllCombinedWallElementsByDesignSection(DesignSection ds)
        {
            List<CombinedWallElement> combinedWallElementList = new List<CombinedWallElement>();
            if (ds != null)
            {
                foreach (BaseStructuralElement se in ds.StructuralElementList)
                {
                    if (se is CombinedWallElement && se.Wall.IsEnabled)
                    {
                        combinedWallElementList.Add(se as CombinedWallElement);
                    }
                }
            }

            return combinedWallElementList;
        }

        /// <summary>
        /// Starts from the given element's name, or from the default label when none is given, and
        /// appends "_New" until no enabled element in the section carries that name. Example: with
        /// "CombinedWallElement" and "CombinedWallElement_New" present, the first pass yields
        /// "CombinedWallElement_New", the rescan finds that too and yields
        /// "CombinedWallElement_New_New", and the third pass finds no clash.
        /// </summary>
        private string ProposeName(DesignSection ds, CombinedWallElement e = null)
        {
            string name;
            if (e != null)
                name = e.Name;
            else
                name = "CombinedWallElement";

            List<CombinedWallElement> combinedWallElementList = new List<CombinedWallElement>();
            // Sections are matched by reference; if ds is not in the project the list stays empty
            // and the starting name comes back unchanged.
            foreach (DesignSection d in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                if (d == ds)
                {
                    foreach (BaseStructuralElement se in d.StructuralElementList)
                    {
                        if (se is CombinedWallElement && se.Wall.IsEnabled)
                        {
                            combinedWallElementList.Add(se as CombinedWallElement);
                        }
                    }
                }
            }

            bool isnewname;
            // The scan restarts after each rename because the lengthened name may equal an entry
            // already passed.
            do
            {
                isnewname = false;
                foreach (CombinedWallElement fe in combinedWallElementList)
                {
                    if (name == fe.Name)
                    {
                        name = name + "_New";
                        isnewname = true;
                        break;
                    }
                }
            }
            while (isnewname);

            return name;
        }

        /// <summary>
        /// Builds an element for the wall without adding it to any section; the caller must pass it
        /// to AddCombinedWallElement. The name is checked against the current design section, not
        /// the one that owns the wall.
        /// </summary>
        public CombinedWallElement CreateDefaultCombinedWallElement(Wall wall)
        {
            ParatiePlusModel.Model.ModelObject.Project p = ServiceLocator.MainModelService.GetProject();

            ParatiePlus.Util.ServiceLocator.MainModelService.GetWallExtension(wall);
            
            CombinedWallElement combinedcombinedWallElement = new CombinedWallElement(GuidGenerator.GenerateNewGuid());
            combinedcombinedWallElement.Z = new PhysicalLength(0);
            // A fixed -15 given in the M_KN_S_K system is converted into the project's unit system
            // so the default bottom reads correctly in any project units.
            combinedcombinedWallElement.ZMin = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-15), UomSystemEnum.M_KN_S_K, p.ProjectUom).Value);
            combinedcombinedWallElement.Name = ProposeName(ServiceLocator.MainModelService.GetCurrentDesignSection(), null);

            
            combinedcombinedWallElement.Angle = new PhysicalAngle(0.0);
            combinedcombinedWallElement.Wall = wall;
            // GetCombinedWallSections returns null when there is no project, hence the null check;
            // with no sections defined the Section property is left unset.
            List<CombinedWallSection> generalSections = ServiceLocator.CombinedWallElementService.GetCombinedWallSections();
            if (generalSections != null && generalSections.Count > 0)
            {
                combinedcombinedWallElement.Section = generalSections[0];
            }

            return combinedcombinedWallElement;
        }


        /// <summary>
        /// Rewrites the leader's two-line label and places its head and tail. Section must be set,
        /// because its name and width are read. The head sits at wall X plus ExitCosine times half
        /// the section width, at ZMin plus about 0.618 of the element height; the tail is one
        /// length unit further along ExitCosine and half a unit higher. Example: X 0, ExitCosine 1,
        /// width 0.8, ZMin -15, Z 0 gives head (0.4, -5.73) and tail (1.4, -5.23).
        /// </summary>
        public void ResetLeader(CombinedWallElement cwallElement, Leader l)
        {
            Wall w = cwallElement.Wall;
            
            // One unit in M_KN_S_K converted to project units, so the tail offset keeps the same
            // physical size whatever units the project uses.
            double? tempLength = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom);
            tempLength = new PhysicalLength(tempLength.Value).Value;
            double length = tempLength.Value;

            l.Text = ParatiePlusLocalization.GlobalRes.CWallElement + " " + cwallElement.Name;
            l.Text += "\n" + ParatiePlusLocalization.WallElementPropertyRes.Section + " " + cwallElement.Section.Name;

            tempLength = ModelAnalyzer.CalculateWallSectionWidth(cwallElement.Section).Value;
            double width = tempLength.Value;

            // (1 + √5) / (3 + √5) ≈ 3.236 / 5.236 ≈ 0.618, the fraction of the element height at
            // which the leader attaches.
            double newMisure = (1 + Math.Sqrt(5)) / (3 + Math.Sqrt(5));
            tempLength = w.X.Value;
            double positionX = tempLength.Value;
            tempLength = w.ExitCosine.Value;
            // Despite its name, positionZ is the horizontal coordinate: the wall's X moved half
            // the section width along the exit direction.
            double positionZ = positionX + tempLength.Value * width / 2.0;

            tempLength = cwallElement.ZMin.Value;
            double minHeight = tempLength.Value;
            tempLength = cwallElement.Z.Value;
            double height = tempLength.Value;
            tempLength = cwallElement.ZMin.Value;
            // Height interpolated between bottom and top of the element; ZMin is read twice but
            // both reads give the same value.
            double interHeight = minHeight + (height - tempLength.Value) * newMisure;

            l.LeadingPoint = new ParatiePlusModel.Model.PointXZ(positionZ, interHeight);
            l.Aspect = LeaderAspectEnum.DEFAULT;
            tempLength = w.ExitCosine.Value;
            l.TailPoint = new ParatiePlusModel.Model.PointXZ(positionZ + tempLength.Value * length, interHeight + 0.5 * length);
        }

        /// <summary>
        /// Creates one leader for the element on the current stage and returns it in a list; a null
        /// element gives an empty list. With register_action true the addition goes through
        /// CommandManager as an AddLeaderAction, otherwise LeaderService adds it to the stage
        /// directly.
        /// </summary>
        public List<Leader> AddDetails(CombinedWallElement cwallElement, bool register_action= true)
        {
            
            List<Leader> r = new List<Leader>();
            if (cwallElement != null)
            {
                Stage s = ServiceLocator.ApplicationService.CurrentStage;
                // A stage may have no leader list yet; it is created here so the later addition
                // has a list to go into.
                if (s.LeaderList == null)
                {
                    s.LeaderList = new List<Leader>();
                }
                Leader l = new Leader(GuidGenerator.GenerateNewGuid());
                l.Father = cwallElement;
                l.AttachmentPointNature = FatherElementOriginEnum.LEADER_WALL_ELEMENT_MIDPOINT;
                // Text and points are set before the leader is registered or added, so it enters
                // the stage already positioned.
                ServiceLocator.CombinedWallElementService.ResetLeader(cwallElement, l);
                if (register_action)
                {
                    CommandManager.RegisterActionRequest(new AddLeaderAction(s, l));
                }
                else
                {
                    ServiceLocator.LeaderService.AddLeaderToStage(s, l);
                }
                r.Add(l);
            }
            return r;
        }
        #endregion

        /// <summary>
        /// Walks every stage of every section and returns the first element, as reported for that
        /// stage, whose wall has this id, or null. Only elements that the stage's parent section
        /// reports as visible are considered.
        /// </summary>
        public CombinedWallElement GetCombinedWallElementByWallId(int id)
        {
            foreach (DesignSection ds in ServiceLocator.MainModelService.GetDesignSections())
            {
                foreach (Stage s in ds.StageList)
                {
                    List<CombinedWallElement> combinedwallElements = ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsByStage(s);
                    if (combinedwallElements.Count > 0)
                    {
                        foreach (CombinedWallElement fe in combinedwallElements)
                        {
                            if (fe.Wall.Id == id)
                            {
                                return fe;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects matches across all stages. Each stage contributes the visible elements of its
        /// Parent section, so one element is added once for every stage that lists it and the
        /// result can hold repeats.
        /// </summary>
        public List<CombinedWallElement> GetCombinedWallElementsByWallId(int id)
        {
            List<CombinedWallElement> combinedWallElements = new List<CombinedWallElement>();
            foreach (DesignSection ds in ServiceLocator.MainModelService.GetDesignSections())
            {
                foreach (Stage s in ds.StageList)
                {
                    List<CombinedWallElement> sCombinedwallElements = ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsByStage(s);
                    if (sCombinedwallElements.Count > 0)
                    {
                        foreach (CombinedWallElement fe in sCombinedwallElements)
                        {
                            if (fe.Wall.Id == id)
                            {
                                combinedWallElements.Add(fe);
                            }
                        }
                    }
                }
            }

            return combinedWallElements;
        }

        /// <summary>
        /// True as soon as any combined wall element in the section belongs to the wall id; enabled
        /// state is not checked, and a null section or list gives false.
        /// </summary>
        public bool ArePresentCombinedWallElementByWallIdAndDSId(DesignSection designSection, int wallId )
        {
            if (designSection != null && designSection.StructuralElementList != null)
            {
                foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
                {
                    if (structuralElement is CombinedWallElement && (structuralElement as CombinedWallElement).Wall.Id == wallId )
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Walls are compared by reference, not by id. Because the loop breaks on the first element
        /// connected to a slave node, the result is true exactly when any element of that wall in
        /// the section is connected.
        /// </summary>
        public bool ExistSlaveElements(DesignSection designSection, Wall wall)
        {
            bool temp = false;
            if (designSection != null && designSection.StructuralElementList != null)
            {
                foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
                {
                    if (structuralElement is CombinedWallElement && (structuralElement as CombinedWallElement).Wall == wall)
                    {
                        if (structuralElement.IsConnectedToSlaveNode)
                        {
                            temp = true;
                            break;
                        }
                        else
                        {
                            temp = false;
                        }
                    }
                }
            }

            return temp;
        }

        /// <summary>
        /// Swaps the passed instance into every slot of the owning section whose element has the
        /// same id, then sends MODIFY. If there is no project, section list or owning section,
        /// nothing changes and no event is sent.
        /// </summary>
        public void ModifyCombinedWallElement(CombinedWallElement combinedWallElement)
        {
            ParatiePlusModel.Model.ModelObject.Project p = ServiceLocator.MainModelService.GetProject();
            if (p != null && p.DesignSectionList != null)
            {
                ParatiePlusModel.Model.ModelObject.DesignSection d = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(combinedWallElement.Id);
                if (d != null)
                {
                    for (int i = 0; i < d.StructuralElementList.Count; i++)
                    {
                        if (d.StructuralElementList[i] is CombinedWallElement && d.StructuralElementList[i].Id == combinedWallElement.Id)
                        {
                            d.StructuralElementList[i] = combinedWallElement;
                        }
                    }
                    logger.Debug("EVENT SND - CombinedWallElement Event - MODIFY");
                    WeakReferenceMessenger.Default.Send<Event<CombinedWallElement>>(new Event<CombinedWallElement>(EventType.MODIFY, combinedWallElement));
                }

            }
        }

        /// <summary>
        /// Updates the element found by id and rescales its reinforcement to the new extent. The
        /// element must exist, and the old Z and ZMin must differ because their distance is the
        /// divisor. The reinforcement is rescaled first because those formulas read the old Z and
        /// ZMin, which are overwritten afterwards.
        /// </summary>
        public void ModifyCombinedWallElement(int combinedWallElementId, string name, PhysicalLength zmin, PhysicalLength zmax, CombinedWallSection section, bool isConnectedToSlaveNode)
        {
            CombinedWallElement combinedWallElement = GetCombinedWallElementById(combinedWallElementId);

            if (combinedWallElement.ReinforcementCage != null && combinedWallElement.ReinforcementCage.LongitudinalReinforcements != null)
            {
                foreach (LongitudinalReinforcement r in combinedWallElement.ReinforcementCage.LongitudinalReinforcements)
                {
                    // For each bar, the gap from the top (|StartingQuote|) and the gap from the
                    // bar end to the bottom are both multiplied by new span / old span, and the
                    // length becomes whatever remains. Example: Z 0, ZMin -10, start -2, length 5
                    // gives gaps 2 and 3; new span 20 gives gaps 4 and 6, start -4 and length 10.
                    double minValue = combinedWallElement.Z.Value.Value;
                    double position = combinedWallElement.Z.Value.Value + r.StartingQuote.Value.Value;
                    double distanza_po_z = Math.Abs(position - minValue);
                    double tempoo1 = combinedWallElement.ZMin.Value.Value;
                    double replaceOriginPosition = Math.Abs(position - r.Length.Value.Value - tempoo1);
                    double distanz_test = Math.Abs(minValue - tempoo1);
                    double maxValue = Math.Abs(zmax.Value.Value - zmin.Value.Value); 
                    double newValue = distanza_po_z * maxValue / distanz_test;
                    double newValue_oln = replaceOriginPosition * maxValue / distanz_test;
                    double newStartingQuote_test = -newValue;
                    double newLength_test = maxValue - newValue - newValue_oln;
                    r.StartingQuote = new PhysicalLength(newStartingQuote_test);
                    r.Length = new PhysicalLength(newLength_test);

                    // Stirrups use the same top and bottom gap scaling, and their Step is scaled
                    // by the same ratio: with the span doubled a step of 0.2 becomes 0.4.
                    foreach (ShearReinforcement s in r.ShearReinforcementsList) {
                        double positionOfTheShear = combinedWallElement.Z.Value.Value + s.StartingQuote.Value.Value;
                        double distanza_po_z_of_shear = Math.Abs(positionOfTheShear - minValue);
                        double replaceOriginPositionOfShear = Math.Abs(positionOfTheShear - s.Length.Value.Value - tempoo1);
                        double newValue_of_shear = distanza_po_z_of_shear * maxValue / distanz_test;
                        double newValue_oln_of_shear = replaceOriginPositionOfShear * maxValue / distanz_test;
                        double newValueOfStep_of_shear = s.Step.Value.Value * maxValue / distanz_test;
                        double newStartingQuote_test_of_shear = -newValue_of_shear;
                        double newLength_test_of_shear = maxValue - newValue_of_shear - newValue_oln_of_shear;
                        s.StartingQuote = new PhysicalLength(newStartingQuote_test_of_shear);
                        s.Length = new PhysicalLength(newLength_test_of_shear);
                        s.Step = new PhysicalLength(newValueOfStep_of_shear);
                    }
                }
            }


            // Written only after scaling, since the loops above depend on the old values of Z and
            // ZMin.
            combinedWallElement.Name = name;
            combinedWallElement.ZMin = zmin;
            combinedWallElement.Z = zmax;
            combinedWallElement.Section = section;
            combinedWallElement.IsConnectedToSlaveNode = isConnectedToSlaveNode;

            logger.Debug("EVENT SND - CombinedWallElement - MODIFY");
            WeakReferenceMessenger.Default.Send<Event<CombinedWallElement>>(new Event<CombinedWallElement>(EventType.MODIFY, combinedWallElement));
        }

        /// <summary>
        /// Removes the element from the section that holds it and sends DELETE; if no section is
        /// found neither happens. The stage-dependent dictionary is left untouched here.
        /// </summary>
        public void DeleteCombinedWallElement(CombinedWallElement combinedWallElement)
        {
            logger.Debug("DeleteCombinedWallElement(" + combinedWallElement + ")");

            DesignSection selectedDesignSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(combinedWallElement.Id);
            if (selectedDesignSection != null)
            {
                selectedDesignSection.StructuralElementList.Remove(combinedWallElement);

                logger.Debug("EVENT SND - CombinedWallElement Event - DELETE");
                WeakReferenceMessenger.Default.Send<Event<CombinedWallElement>>(new Event<CombinedWallElement>(EventType.DELETE, combinedWallElement));
            }
        }

        /// <summary>
        /// Replaces the whole per-stage data of the element, but only when the section already has
        /// an entry for it; otherwise the call changes nothing and sends no event.
        /// </summary>
        public void ModifyCombinedWallElementStageDependentData(CombinedWallElement combinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData> data)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(combinedWallElement.Id);
            if (designSection != null)
            {
                if (designSection.StageCombinedWallElementDependentDataDictionary.ContainsKey(combinedWallElement))
                {
                    designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElement] = data;
                    logger.Debug("EVENT SND - CombinedWallElement Event - MODIFY");
                    WeakReferenceMessenger.Default.Send<Event<CombinedWallElement>>(new Event<CombinedWallElement>(EventType.MODIFY, combinedWallElement));
                }
            }
        }


        /// <summary>
        /// Returns the elements of the stage's parent section that the section reports as visible;
        /// a null stage or parent gives an empty list.
        /// </summary>
        public List<CombinedWallElement> GetAllCombinedWallElementsByStage(Stage stage)
        {
            List<CombinedWallElement> combinedWallElementList = new List<CombinedWallElement>();
            if (stage != null && stage.Parent != null)
            {
                foreach (BaseStructuralElement structuralElement in stage.Parent.StructuralElementList)
                {
                    CombinedWallElement combinedWallElement = structuralElement as CombinedWallElement;
                    if (combinedWallElement != null && stage.Parent.IsElementVisible(combinedWallElement))
                    {
                        combinedWallElementList.Add(combinedWallElement);
                    }
                }
            }
            return combinedWallElementList;
        }
        /// <summary>
        /// Creates an empty per-stage dictionary for the element, or resets an existing one, so any
        /// earlier per-stage data is dropped, and then asks ActivationService to create the
        /// activation for the given stage. stage.Parent must not be null.
        /// </summary>
        public void CreateCombinedWallElementStageDependentData(Stage stage, CombinedWallElement combinedWallElement)
        {
            DesignSection designSection = stage.Parent;
            if (designSection.StageCombinedWallElementDependentDataDictionary.ContainsKey(combinedWallElement) == false)
            {
                designSection.StageCombinedWallElementDependentDataDictionary.Add(combinedWallElement, new Dictionary<Stage, CombinedWallElementStageDependentData>());
            }
            else
            {
                designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElement] = new Dictionary<Stage, CombinedWallElementStageDependentData>();
            }
            ServiceLocator.ActivationService.CreateNewCombinedWallElementActivation(stage, combinedWallElement);
        }

        /// <summary>
        /// Reads the nested dictionary directly, so entries for both the element and the stage must
        /// already exist; a missing key throws KeyNotFoundException.
        /// </summary>
        public bool GetActiveValueOfCombinedWallElementsByStage(Stage stage, CombinedWallElement combinedWallElement)
        {
            bool activeValue = false;

            if (stage.Parent.StageCombinedWallElementDependentDataDictionary[combinedWallElement][stage].Active == true)
            {
                activeValue = true;
            }
            return activeValue;
        }

        /// <summary>
        /// The owning section must be found, since its dictionary is used without a check; removing
        /// an element with no entry does nothing.
        /// </summary>
        public void DeleteCombinedWallElementStageDependentData(CombinedWallElement combinedWallElement)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(combinedWallElement.Id);
            designSection.StageCombinedWallElementDependentDataDictionary.Remove(combinedWallElement);
        }

        /// <summary>
        /// Returns a new list holding the project's sections: null when there is no project, empty
        /// when the project has no section list. Adding to or removing from the returned list
        /// leaves the project list alone, but the section objects are shared.
        /// </summary>
        public List<CombinedWallSection> GetCombinedWallSections()
        {
            List<CombinedWallSection> combinedWallSectionList = new List<CombinedWallSection>();

            Project project = ServiceLocator.MainModelService.GetProject();
            if (project == null)
            {
                return null;
            }

            if (project.CombinedWallSectionList != null)
            {
                foreach (CombinedWallSection generalSection in project.CombinedWallSectionList)
                {
                    combinedWallSectionList.Add(generalSection);
                }
            }

            return combinedWallSectionList;
        }

        /// <summary>
        /// Linear search by id over the project's sections; null when there is no project, no list
        /// or no match.
        /// </summary>
        public CombinedWallSection GetCombinedWallSectionById(int id)
        {
            Project project = ServiceLocator.MainModelService.GetProject();
            if (project != null && project.CombinedWallSectionList != null)
            {
                foreach (CombinedWallSection cwallSection in project.CombinedWallSectionList)
                {
                    if (cwallSection.Id == id)
                    {
                        return cwallSection;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Stores the given list itself as the project's section list and sends MODIFY carrying
        /// that same instance, so later changes to it through the caller's reference show up in the
        /// project.
        /// </summary>
        public void SetCombinedWallSections(List<CombinedWallSection> combinedWallSection)
        {
            ServiceLocator.MainModelService.GetProject().CombinedWallSectionList = combinedWallSection;

            logger.Debug("EVENT SND - List<CombinedWallSection> Event - MODIFY");
            WeakReferenceMessenger.Default.Send<Event<List<CombinedWallSection>>>(new Event<List<CombinedWallSection>>(EventType.MODIFY, combinedWallSection));
        }


    }
}
