/*
 * Keeps the project's walers in step with the supports that carry them. It creates walers with
 * default values, registers them in a design section's structural element list, finds them again
 * through the TieBack, Spring, Raker and Strut elements that own them, replaces and deletes them,
 * and keeps a per-waler, per-stage data dictionary on the design section. A waler is reachable
 * both as an entry of StructuralElementList and as the Waler or SecondWaler property of its
 * support. Creation sets both links, and ModifyWaler restores them after an edit. Adding,
 * modifying and deleting walers, editing their stage data and replacing the section catalogue each
 * send an event through WeakReferenceMessenger.Default. The last two methods turn steel or
 * rectangular-section verification results into WalerSafety rows per stage, holding the support
 * reaction and the largest ratios found.
 */
using log4net;
using VerificationModule.Service;
using System;
using System.Collections.Generic;
using System.Windows;
using VerificationModule.Output;
using System.Linq;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Event;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.TransferObject;
using System.Globalization;
using ParatieAnalysis.Service;
using VerificationModule.Result;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// Holds no model state of its own apart from the static logger; every call reads and writes
    /// the current project through ServiceLocator, so results depend on which project and design
    /// section are loaded at that moment.
    /// </summary>
    public class WalerService : IWalerService
    {
        /// <summary>
        /// The design section is looked up from waler.Wall.Id, so the wall must already be set, as
        /// CreateDefaultWaler does. The waler becomes the current selection before the ADD event is
        /// sent, so the selection is already updated when listeners receive it. No check prevents
        /// adding the same waler twice.
        /// </summary>
        public void AddWaler(Waler waler)
        {
            var wall = waler.Wall;
            var designSection = ServiceLocator.MainModelService.GetDesignSectionByWallId(wall.Id);
            logger.Debug("AddWaler(" + waler + ") to DesignSection (" + designSection.Name + ")");
            designSection.StructuralElementList.Add(waler);
            ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(waler);
            
            logger.Debug("EVENT SND - Waler Event - ADD");
            WeakReferenceMessenger.Default.Send(new Event<Waler>(EventType.ADD, waler));
        }

        /// <summary>
        /// Walers are not found by scanning the list for Waler entries but through the supports
        /// that own them. Every TieBack, Spring, Raker and Strut in every design section is
        /// checked, and for a Strut both Waler and SecondWaler are checked. The first match is
        /// returned, and null if none matches. Example: for a Strut holding Waler id 7 and
        /// SecondWaler id 8, asking for 8 passes the first test and returns the second waler.
        /// </summary>
        public Waler GetWalerById(int id)
        {
            foreach (var designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (var structuralElement in designSection.StructuralElementList)
                {
                    if (structuralElement is TieBack)
                    {
                        TieBack t = structuralElement as TieBack;
                        if (t.Waler != null && t.Waler.Id == id)
                        {
                            return t.Waler;
                        }
                    }
                    else if (structuralElement is Spring)
                    {
                        Spring t = structuralElement as Spring;
                        if (t.Waler != null && t.Waler.Id == id)
                        {
                            return t.Waler;
                        }
                    }
                    else if (structuralElement is Raker)
                    {
                        Raker t = structuralElement as Raker;
                        if (t.Waler != null && t.Waler.Id == id)
                        {
                            return t.Waler;
                        }
                    }
                    else if (structuralElement is Strut)
                    {
                        Strut t = structuralElement as Strut;
                        if (t.Waler != null && t.Waler.Id == id)
                        {
                            return t.Waler;
                        }
                        if (t.SecondWaler != null && t.SecondWaler.Id == id)
                        {
                            return t.SecondWaler;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the waler of each TieBack, Spring, Raker and Strut across all design sections,
        /// in section order and then element order. For a Strut only its Waler property is read
        /// here, not SecondWaler. The list is empty when no support carries a waler.
        /// </summary>
        public List<Waler> GetAllWalersInProject()
        {
            List<Waler> _t = new List<Waler>();
            // Scorro tutte le DesignSection
            foreach (var designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (var structuralElement in designSection.StructuralElementList)
                {
                    if (structuralElement is TieBack)
                    {
                        TieBack t = structuralElement as TieBack;
                        if (t.Waler != null) _t.Add(t.Waler);
                    }
                    else if (structuralElement is Spring)
                    {
                        Spring t = structuralElement as Spring;
                        if (t.Waler != null) _t.Add(t.Waler);
                    }
                    else if (structuralElement is Raker)
                    {
                        Raker t = structuralElement as Raker;
                        if (t.Waler != null) _t.Add(t.Waler);
                    }
                    else if (structuralElement is Strut)
                    {
                        Strut t = structuralElement as Strut;
                        if (t.Waler != null) _t.Add(t.Waler);
                    }
                }
            }
            return _t;
        }

        /// <summary>
        /// Builds a waler for the given support and links it both ways, through d.StructuralElement
        /// and through the support's Waler or SecondWaler, but it does not add the waler to any
        /// design section; AddWaler does that. The ref parameter is only read and its object
        /// changed; the reference itself is never reassigned. For a Strut, position 0 gives the
        /// left waler and any other value gives the right one.
        /// </summary>
        public Waler CreateDefaultWaler(Wall wall, ref BaseStructuralElement structuralElement, int position)
        {
            var wc = ServiceLocator.MainModelService.GetProject();
            // Each waler gets a fresh id from GuidGenerator, so two defaults created for the same
            // support never share an id.
            Waler d = new Waler(GuidGenerator.GenerateNewGuid());
            if (structuralElement is Strut)
            {
                d.Name = (position == 0) ? "Default Left Waler" : "Default Right Waler";
            } else
            {
                d.Name = "Default Waler";
            }
            // Z and HorizontalSpacing are copied from the support, so the new waler starts at the
            // support's level and with its spacing.
            d.OrientationInherited = false;
            d.Angle = new PhysicalAngle(0);
            d.Z = structuralElement.Z;
            d.HorizontalSpacing = structuralElement.HorizontalSpacing;
            // The zero prestress is expressed in the M_KN_S_K system and converted into the
            // project's unit system before it is wrapped, so the stored value is in project units.
            // AxialForce below is built the same way.
            d.PreStress = new PhysicalForce(UomSystem.Convert(new PhysicalForce(0), UomSystemEnum.M_KN_S_K, wc.ProjectUom).Value);
            d.Wall = wall;
            d.ParatieAnalysis = true;
            d.Verification = true;
            d.AxialForce = new PhysicalForce(UomSystem.Convert(new PhysicalForce(0), UomSystemEnum.M_KN_S_K, wc.ProjectUom).Value);

            // Impostazione di default a Driven
            d.CalculationAssumption = Waler.CalculationAssumptionTypeEnum.FIXED_FIXED;
            // SetAlphas is given the assumption that was just assigned, so the alpha values match
            // it. CreateWalerFromExisting later overwrites Alfa1 and Alfa2 directly.
            d.SetAlphas(d.CalculationAssumption);

            // Scelta del primo waler di default
            if (wc.WalerSectionList != null && wc.WalerSectionList.Count > 0)
            {
                // The first entry of the project's section catalogue becomes the default section.
                d.Section = wc.WalerSectionList[0];
            }
            else
            {
                // The message box blocks until it is dismissed. The null return then tells callers
                // such as CreateWalerFromExisting to stop. At this point the support has not been
                // linked to the discarded waler.
                MessageBox.Show(ParatiePlusLocalization.WalerSectionsCatalogRes.Message_NoSectionAvailable, ParatiePlusLocalization.GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                return null;
            }

            d.StructuralElement = structuralElement;
            // For a TieBack the back-link is set only when the tie back has a wall. Without one,
            // d.StructuralElement still points at the tie back, but the tie back's Waler property
            // is left unchanged.
            if (structuralElement is TieBack && structuralElement.Wall != null)
            {
                ((TieBack)structuralElement).Waler = d;
            }
            else if (structuralElement is Spring)
            {
                ((Spring)structuralElement).Waler = d;
            }
            else if (structuralElement is Raker)
            {
                ((Raker)structuralElement).Waler = d;
            }
            else if (structuralElement is Strut)
            {
                var strut = (Strut)structuralElement;
                // Position 0 fills the strut's Waler slot with angle 0. Any other position fills
                // SecondWaler and turns the waler to 180, overriding the angle set above.
                if (position == 0)
                {
                    strut.Waler = d;
                    d.Angle = new PhysicalAngle(0);
                }
                else
                {
                    strut.SecondWaler = d;
                    d.Angle = new PhysicalAngle(180);
                }
            }

            return d;
        }

        /// <summary>
        /// Creates a default waler on the given support, registers it with AddWaler, which sends
        /// ADD, and gives it fresh data for every stage of stage.Parent. It then copies section,
        /// alphas, calculation assumption, orientation flag, angle, analysis and verification flags
        /// and axial force from pater. Name, Z, spacing and prestress keep the defaults. Because
        /// the copy runs after AddWaler, listeners of the ADD event receive the waler while it
        /// still holds default values.
        /// </summary>
        public Waler CreateWalerFromExisting(Wall wall, Stage stage, ref BaseStructuralElement structuralElement, Waler pater, int position = 0)
        {
            // A null return (no sections in the catalogue) is passed back to the caller without
            // registering anything.
            Waler r = ServiceLocator.WalerService.CreateDefaultWaler(wall, ref structuralElement, position);
            if (r == null) return null;
            AddWaler(r);
            // Stage data is created on stage.Parent, whereas AddWaler chose the design section
            // from the wall id.
            CreateWalerStageDependentData(stage, r);

            r.Section = pater.Section;

            r.Alfa1 = pater.Alfa1;
            r.Alfa2 = pater.Alfa2;
            r.CalculationAssumption = pater.CalculationAssumption;
            r.OrientationInherited = pater.OrientationInherited;
            // Angle and axial force are rebuilt as new objects from pater's numeric values, so the
            // two walers do not share those instances.
            r.Angle = new PhysicalAngle(pater.Angle.Value.Value);
            r.ParatieAnalysis = pater.ParatieAnalysis;
            r.Verification = pater.Verification;
            r.AxialForce = new PhysicalForce(pater.AxialForce.Value.Value);

            return r;
        }

        /// <summary>
        /// Replaces the stored instance with the passed one. The match is by id among the Waler
        /// entries of the design section that contains that id. The owning support is then fetched
        /// again by id through its own service, and its matching slot is pointed at the new
        /// instance, so GetWalerById returns the edited object. The MODIFY event is sent whenever
        /// the design section is found, even if no list entry matched.
        /// </summary>
        public void ModifyWaler(Waler waler)
        {
            var project = ServiceLocator.MainModelService.GetProject();
            if (project != null && project.DesignSectionList != null)
            {
                var designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(waler.Id);
                if (designSection != null)
                {
                    for (int i = 0; i < designSection.StructuralElementList.Count; i++)
                    {
                        if (designSection.StructuralElementList[i] is Waler && designSection.StructuralElementList[i].Id == waler.Id)
                        {
                            designSection.StructuralElementList[i] = waler;
                            // The type test reads the entry just stored, which is the passed
                            // waler, so the support type comes from waler.StructuralElement.
                            if ((designSection.StructuralElementList[i] as Waler).StructuralElement is TieBack)
                            {
                                // Re-reading the support by id swaps the waler's reference for the
                                // instance held in the model before the back-link is written.
                                waler.StructuralElement = ServiceLocator.TieBackService.GetTieBackById(waler.StructuralElement.Id);
                                ((TieBack)waler.StructuralElement).Waler = waler;
                            }
                            else if ((designSection.StructuralElementList[i] as Waler).StructuralElement is Spring)
                            {
                                waler.StructuralElement = ServiceLocator.SpringService.GetSpringById(waler.StructuralElement.Id);
                                ((Spring)waler.StructuralElement).Waler = waler;
                            }
                            else if ((designSection.StructuralElementList[i] as Waler).StructuralElement is Raker)
                            {
                                waler.StructuralElement = ServiceLocator.RakerService.GetRakerById(waler.StructuralElement.Id);
                                ((Raker)waler.StructuralElement).Waler = waler;
                            }
                            else if ((designSection.StructuralElementList[i] as Waler).StructuralElement is Strut)
                            {
                                waler.StructuralElement = ServiceLocator.StrutService.GetStrutById(waler.StructuralElement.Id);
                                var strut = (Strut)waler.StructuralElement;
                                // The slot is chosen by comparing ids, because the strut can still
                                // hold the previous waler instance. If SecondWaler's id matches it
                                // is replaced; in every other case the Waler slot is overwritten.
                                if (strut.SecondWaler != null && strut.SecondWaler.Id == waler.Id)
                                {
                                    strut.SecondWaler = waler;
                                } else
                                {
                                    strut.Waler = waler;
                                }
                            }
                            designSection.StructuralElementList[i] = waler;
                        }
                    }

                    logger.Debug("EVENT SND - Waler Event - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<Waler>(EventType.MODIFY, waler));
                }
            }
        }

        /// <summary>
        /// Removes the waler from its design section's list and sends DELETE. It does not clear the
        /// support's Waler or SecondWaler link or the per-stage data; DeleteWalerStageDependentData
        /// handles the latter. When no design section contains the id, nothing happens and no event
        /// is sent.
        /// </summary>
        public void DeleteWaler(Waler Waler)
        {
            logger.Debug("DeleteWaler(" + Waler + ")");
            var designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(Waler.Id);
            if (designSection != null)
            {
                designSection.StructuralElementList.Remove(Waler);

                logger.Debug("EVENT SND - Waler Event - DELETE");
                WeakReferenceMessenger.Default.Send(new Event<Waler>(EventType.DELETE, Waler));
            }
        }

        /// <summary>
        /// Replaces the waler's whole stage-to-data dictionary only when the design section already
        /// has an entry for that waler. Otherwise the call does nothing and sends no event. The
        /// dictionary is stored as given, so later changes the caller makes to it show up in the
        /// model.
        /// </summary>
        public void ModifyWalerStageDependentData(Waler Waler, Dictionary<Stage, WalerStageDependentData> data)
        {
            // recupero il designsection a cui appartiene il waler
            var designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(Waler.Id);
            if (designSection != null && designSection.StageWalerDependentDataDictionary.ContainsKey(Waler))
            {
                designSection.StageWalerDependentDataDictionary[Waler] = data;

                logger.Debug("EVENT SND - Waler Event - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event<Waler>(EventType.MODIFY, Waler));
            }
        }

        /// <summary>
        /// Returns the Waler entries of the stage's parent design section whose wall is enabled.
        /// The stage itself does not filter the result, so every stage of one section gets the same
        /// list. The list is empty when the stage or its parent is null.
        /// </summary>
        public List<Waler> GetAllWalersByStage(Stage stage)
        {
            List<Waler> _t = new List<Waler>();

            if (stage != null && stage.Parent != null)
            {
                foreach (BaseStructuralElement BaseStructuralElement in stage.Parent.StructuralElementList)
                {
                    if (BaseStructuralElement is Waler && BaseStructuralElement.Wall.IsEnabled)
                    {
                        _t.Add(BaseStructuralElement as Waler);
                    }
                }


            }

            return _t;
        }

        /// <summary>
        /// Aggiunge la lista di oggetti *StageDependentData per ogni stage da legare ad un waler
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="Waler"></param>
        public void CreateWalerStageDependentData(Stage stage, Waler Waler)
        {

            // Existing data for the waler is discarded. The waler gets one fresh
            // WalerStageDependentData per stage in the parent section's StageList, keyed by stage.
            // Example: a section with three stages yields a dictionary of three default entries.
            // The stage and its Parent must be non-null.
            DesignSection designSection = stage.Parent;
            if (!designSection.StageWalerDependentDataDictionary.ContainsKey(Waler))
            {
                designSection.StageWalerDependentDataDictionary.Add(Waler, new Dictionary<Stage, WalerStageDependentData>());
            }
            else
            {
                designSection.StageWalerDependentDataDictionary[Waler] = new Dictionary<Stage, WalerStageDependentData>();
            }

            foreach (Stage st in designSection.StageList)
            {
                designSection.StageWalerDependentDataDictionary[Waler].Add(st, new WalerStageDependentData());
            }
        }

        /// <summary>
        /// Elimina il dizionario con tutte le cose per singolo waler
        /// </summary>
        /// <param name="Waler"></param>
        public void DeleteWalerStageDependentData(Waler Waler)
        {
            // First tries the design section that contains the waler's id. If none is found, it
            // falls back to the current design section. Any exception there, such as one from a
            // null current section, is swallowed, so the call never throws from that branch.
            var designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(Waler.Id);
            if (designSection != null) designSection.StageWalerDependentDataDictionary.Remove(Waler);
            else
            {
                designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
                try
                {
                    designSection.StageWalerDependentDataDictionary.Remove(Waler);
                }
                catch
                {
                    // Nulla
                }
            }
        }

        /// <summary>
        /// Returns null when no project is loaded. Otherwise it creates an empty list on the
        /// project if none exists and returns the project's own list, so changes made to the result
        /// change the catalogue directly.
        /// </summary>
        public List<WalerSection> GetWalerSections()
        {
            var project = ServiceLocator.MainModelService.GetProject();
            if (project == null) return null;

            if (project.WalerSectionList == null) project.WalerSectionList = new List<WalerSection>();
            return project.WalerSectionList;
        }
        
        /// <summary>
        /// Linear search that returns the first section with a matching id. It returns null when
        /// there is no project, no catalogue or no match.
        /// </summary>
        public WalerSection GetWalerSectionById(int id)
        {
            var project = ServiceLocator.MainModelService.GetProject();

            if (project != null && project.WalerSectionList != null)
            {
                foreach (WalerSection d in project.WalerSectionList)
                {
                    if (d.Id == id) return d;
                }
            }

            return null;
        }

        /// <summary>
        /// Stores the caller's list itself as the catalogue and sends MODIFY carrying that same
        /// list. Walers that already reference sections are not touched here.
        /// </summary>
        public void SetWalerSections(List<WalerSection> WalerSections)
        {
            var project = ServiceLocator.MainModelService.GetProject();
            project.WalerSectionList = WalerSections;

            logger.Debug("EVENT SND - List<WalerSection> Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<List<WalerSection>>(EventType.MODIFY, WalerSections));
        }


        /// <summary>
        /// Builds one WalerSafety for each stage of the section and each waler that
        /// ActivationService returns for that stage. Only walers marked for verification with a
        /// non-rectangular section, a steel material and a steel profile are included. A null
        /// results service yields an empty WalerSafetyResults instead of null. Each row holds the
        /// support reaction, the largest moment and shear ratios over the point results, and the
        /// largest buckling sum over the span results, each with the report of the entry that
        /// produced it.
        /// </summary>
        public WalerSafetyResults ConvertWalerResultFromSteelWorldToList(DesignSection currentDesignSection, DesignAssumption currentDesignAssumption, SteelWorldResultService walerVerificationList)
        {
            WalerSafetyResults walerSafetyResults = new WalerSafetyResults();
            if (walerVerificationList == null) return walerSafetyResults;
            foreach (Stage stage in currentDesignSection.StageList)
            {
                List<Waler> wList = ServiceLocator.ActivationService.GetActiveWalersByStage(stage);
                foreach (Waler waler in wList)
                {
                    // waler.Section is dereferenced here, so every waler reaching this point must
                    // have a section.
                    if (!waler.Verification || waler.Section.WalerSectionType == WalerSectionTypeEnum.RECTANGULAR || waler.Section.SteelMaterial == null || waler.Section.SteelProfile == null) continue;

                    WalerSafety walerSafety = new WalerSafety();
                    walerSafety.WalerId = waler.Id;
                    walerSafety.WalerName = waler.Name;
                    walerSafety.StageId = stage.Id;
                    walerSafety.StageName = stage.Name;
                    walerSafety.Axial = waler.AxialForce;
                    walerSafety.DesignAssumption = currentDesignAssumption;
                    walerSafety.MaterialName = waler.Section.SteelMaterial.Name;
                    walerSafety.SectionName = waler.Section.SteelProfile.Code;
                    // Spacing and element name come from the owning support, not from the waler's
                    // own copy of the spacing.
                    walerSafety.Spacing = (double)waler.StructuralElement.HorizontalSpacing;
                    walerSafety.StructuralElementName = waler.StructuralElement.Name;

                    // READ REACTION
                    ParatieCelaResultService ParatieCelaResultService = ServiceLocator.AnalysisService.GetParatieCelaResultService(stage, currentDesignSection, currentDesignAssumption, waler.StructuralElement, false);
                    ParatieWireResultService ParatieWireResultService = ServiceLocator.AnalysisService.GetParatieWireResultService(stage, currentDesignSection, currentDesignAssumption, waler.StructuralElement, false);
                    ParatieElplResultService ParatieElplResultService = ServiceLocator.AnalysisService.GetParatieElplResultService(stage, currentDesignSection, currentDesignAssumption, waler.StructuralElement, false);
                    ParatieTrussResultService ParatieTrussResultService = ServiceLocator.AnalysisService.GetParatieTrussResultService(stage, currentDesignSection, currentDesignAssumption, waler.StructuralElement, false);
                    // The four result kinds are tried in a fixed order: Cela, Wire, Elpl, Truss.
                    // The first one that has a record for this wall, assumption, stage and support
                    // supplies the reaction. Its Force string is parsed with the invariant
                    // culture, and if parsing fails Reaction is left unset rather than falling
                    // through to the next kind.
                    if (ParatieCelaResultService != null && ParatieCelaResultService.GetCelaResult(waler.Wall.Id, currentDesignAssumption.Id, stage.Id, waler.StructuralElement.Id) != null)
                    {
                        double reaction = 0;
                        if (double.TryParse(ParatieCelaResultService.GetCelaResult(waler.Wall.Id, currentDesignAssumption.Id, stage.Id, waler.StructuralElement.Id).Force, NumberStyles.Any, CultureInfo.InvariantCulture, out reaction))
                        {
                            walerSafety.Reaction = new PhysicalLoad(reaction);
                        }
                    }
                    else if (ParatieWireResultService != null && ParatieWireResultService.GetWireResult(waler.Wall.Id, currentDesignAssumption.Id, stage.Id, waler.StructuralElement.Id) != null)
                    {
                        double reaction = 0;
                        if (double.TryParse(ParatieWireResultService.GetWireResult(waler.Wall.Id, currentDesignAssumption.Id, stage.Id, waler.StructuralElement.Id).Force, NumberStyles.Any, CultureInfo.InvariantCulture, out reaction) &&
                            double.TryParse(ParatieWireResultService.GetWireResult(waler.Wall.Id, currentDesignAssumption.Id, stage.Id, waler.StructuralElement.Id).Force, NumberStyles.Any, CultureInfo.InvariantCulture, out reaction))
                        {
                            walerSafety.Reaction = new PhysicalLoad(reaction);
                        }
                    }
                    else if (ParatieElplResultService != null && ParatieElplResultService.GetElplResult(waler.Wall.Id, currentDesignAssumption.Id, stage.Id, waler.StructuralElement.Id) != null)
                    {
                        double reaction = 0;
                        if (double.TryParse(ParatieElplResultService.GetElplResult(waler.Wall.Id, currentDesignAssumption.Id, stage.Id, waler.StructuralElement.Id).Force, NumberStyles.Any, CultureInfo.InvariantCulture, out reaction))
                        {
                            walerSafety.Reaction = new PhysicalLoad(reaction);
                        }
                    } else if (ParatieTrussResultService != null && ParatieTrussResultService.GetTrussResult(waler.Wall.Id, currentDesignAssumption.Id, stage.Id, waler.StructuralElement.Id) != null)
                    {
                        double reaction = 0;
                        if (double.TryParse(ParatieTrussResultService.GetTrussResult(waler.Wall.Id, currentDesignAssumption.Id, stage.Id, waler.StructuralElement.Id).Force, NumberStyles.Any, CultureInfo.InvariantCulture, out reaction))
                        {
                            walerSafety.Reaction = new PhysicalLoad(reaction);
                        }
                    }

                    // Point results carry the moment and shear ratios, and span results carry the
                    // buckling sums; both are keyed by waler, stage and design assumption.
                    List<ZValueSteelWorldPair> waPair = walerVerificationList.GetElementResult(waler.Id, stage.Id, currentDesignAssumption.Id);
                    List<SteelWorldSpanResultByWallElementDesignAssumptionStageElement> spanRatio = walerVerificationList.GetSpanElementResult(waler.Id, stage.Id, currentDesignAssumption.Id);
                    // Starting at 0 means only ratios above zero are recorded. With no results,
                    // all three ratios stay 0 and the reports stay empty.
                    double ratioMoment = 0;
                    double ratioShear = 0;
                    double ratioBuckling = 0;
                    string sMoment = string.Empty;
                    string sShear = string.Empty;
                    string sBuckling = string.Empty;
                    if (waPair != null)
                    {
                        foreach (ZValueSteelWorldPair pair in waPair)
                        {
                            // Moment and shear maxima are tracked separately, so their reports can
                            // come from different points. Example: points with moment ratios 0.41,
                            // 0.87 and 0.63 leave 0.87 and the second point's report. A later tie
                            // does not replace it, because the test is strictly greater.
                            if (pair.Value.RatioMoment > ratioMoment)
                            {
                                ratioMoment = pair.Value.RatioMoment;
                                sMoment = pair.Value.Report;
                            }
                            if (pair.Value.RatioShear > ratioShear)
                            {
                                ratioShear = pair.Value.RatioShear;
                                sShear = pair.Value.Report;
                            }
                        }
                    }
                    if (spanRatio != null)
                    {
                        foreach (SteelWorldSpanResultByWallElementDesignAssumptionStageElement sPair in spanRatio)
                        {
                            if (sPair.BucklingSum > ratioBuckling)
                            {
                                ratioBuckling = sPair.BucklingSum;
                                sBuckling = sPair.Report;
                            }
                        }
                    }
                    // Math.Round with a digit count uses round-half-to-even, and the unrounded
                    // maxima are discarded.
                    walerSafety.RatioMoment = Math.Round(ratioMoment, 3);
                    walerSafety.RatioShear = Math.Round(ratioShear, 3);
                    walerSafety.RatioBuckling = Math.Round(ratioBuckling, 3);
                    walerSafety.RatioMomentReport = sMoment;
                    walerSafety.RatioShearReport = sShear;
                    walerSafety.RatioBucklingReport = sBuckling;

                    walerSafetyResults.WalerSafetyList.Add(walerSafety);
                }
            }

            return walerSafetyResults;
        }

        /// <summary>
        /// The counterpart of the steel conversion for rectangular sections. Only verified walers
        /// whose section is RECTANGULAR and has a rebar material are included. The section name
        /// comes from Section.Name, since these sections have no steel profile. The reaction is
        /// read exactly as in the steel version. Moment, shear, crack width and stirrup area are
        /// then taken as maxima over the safety results at each Z.
        /// </summary>
        public WalerSafetyResults ConvertWalerResultFromCaverToList(DesignSection currentDesignSection, DesignAssumption currentDesignAssumption, CaverResultService walerVerificationList)
        {
            WalerSafetyResults walerSafetyResults = new WalerSafetyResults();
            if (walerVerificationList == null) return walerSafetyResults;
            foreach (Stage stage in currentDesignSection.StageList)
            {
                List<Waler> wList = ServiceLocator.ActivationService.GetActiveWalersByStage(stage);
                foreach (Waler waler in wList)
                {
                    if (!waler.Verification || waler.Section.WalerSectionType != WalerSectionTypeEnum.RECTANGULAR || waler.Section.SteelRebarMaterial == null) continue;

                    WalerSafety walerSafety = new WalerSafety();
                    walerSafety.WalerId = waler.Id;
                    walerSafety.WalerName = waler.Name;
                    walerSafety.StageId = stage.Id;
                    walerSafety.StageName = stage.Name;
                    walerSafety.Axial = waler.AxialForce;
                    walerSafety.DesignAssumption = currentDesignAssumption;
                    walerSafety.MaterialName = waler.Section.SteelRebarMaterial.Name;
                    walerSafety.SectionName = waler.Section.Name;
                    walerSafety.Spacing = (double)waler.StructuralElement.HorizontalSpacing;
                    walerSafety.StructuralElementName = waler.StructuralElement.Name;

                    // READ REACTION
                    ParatieCelaResultService ParatieCelaResultService = ServiceLocator.AnalysisService.GetParatieCelaResultService(stage, currentDesignSection, currentDesignAssumption, waler.StructuralElement, false);
                    ParatieWireResultService ParatieWireResultService = ServiceLocator.AnalysisService.GetParatieWireResultService(stage, currentDesignSection, currentDesignAssumption, waler.StructuralElement, false);
                    ParatieElplResultService ParatieElplResultService = ServiceLocator.AnalysisService.GetParatieElplResultService(stage, currentDesignSection, currentDesignAssumption, waler.StructuralElement, false);
                    ParatieTrussResultService ParatieTrussResultService = ServiceLocator.AnalysisService.GetParatieTrussResultService(stage, currentDesignSection, currentDesignAssumption, waler.StructuralElement, false);
                    if (ParatieCelaResultService != null && ParatieCelaResultService.GetCelaResult(waler.Wall.Id, currentDesignAssumption.Id, stage.Id, waler.StructuralElement.Id) != null)
                    {
                        double reaction = 0;
                        if (double.TryParse(ParatieCelaResultService.GetCelaResult(waler.Wall.Id, currentDesignAssumption.Id, stage.Id, waler.StructuralElement.Id).Force, NumberStyles.Any, CultureInfo.InvariantCulture, out reaction))
                        {
                            walerSafety.Reaction = new PhysicalLoad(reaction);
                        }
                    }
                    else if (ParatieWireResultService != null && ParatieWireResultService.GetWireResult(waler.Wall.Id, currentDesignAssumption.Id, stage.Id, waler.StructuralElement.Id) != null)
                    {
                        double reaction = 0;
                        if (double.TryParse(ParatieWireResultService.GetWireResult(waler.Wall.Id, currentDesignAssumption.Id, stage.Id, waler.StructuralElement.Id).Force, NumberStyles.Any, CultureInfo.InvariantCulture, out reaction))
                        {
                            walerSafety.Reaction = new PhysicalLoad(reaction);
                        }
                    }
                    else if (ParatieElplResultService != null && ParatieElplResultService.GetElplResult(waler.Wall.Id, currentDesignAssumption.Id, stage.Id, waler.StructuralElement.Id) != null)
                    {
                        double reaction = 0;
                        if (double.TryParse(ParatieElplResultService.GetElplResult(waler.Wall.Id, currentDesignAssumption.Id, stage.Id, waler.StructuralElement.Id).Force, NumberStyles.Any, CultureInfo.InvariantCulture, out reaction))
                        {
                            walerSafety.Reaction = new PhysicalLoad(reaction);
                        }
                    }
                    else if (ParatieTrussResultService != null && ParatieTrussResultService.GetTrussResult(waler.Wall.Id, currentDesignAssumption.Id, stage.Id, waler.StructuralElement.Id) != null)
                    {
                        double reaction = 0;
                        if (double.TryParse(ParatieTrussResultService.GetTrussResult(waler.Wall.Id, currentDesignAssumption.Id, stage.Id, waler.StructuralElement.Id).Force, NumberStyles.Any, CultureInfo.InvariantCulture, out reaction))
                        {
                            walerSafety.Reaction = new PhysicalLoad(reaction);
                        }
                    }

                    // READ SECTION
                    List<ZValueCaverPair> waPair = walerVerificationList.GetSafetyFactorResult(waler.Id, stage.Id, currentDesignAssumption.Id);
                    // All maxima start at 0, so with no results the row reports zero ratios and
                    // empty reports.
                    double faM = 0;
                    double faV = 0;
                    double ratioCrackWidth = 0;
                    double ratioStirrup = 0;
                    string sM = string.Empty;
                    string sV = string.Empty;
                    string sCrackW = string.Empty;
                    if (waPair != null)
                    {
                        foreach (ZValueCaverPair pair in waPair)
                        {
                            // Safety and SafetyConcrete compete for the same moment maximum, and
                            // both record SafetyReport. Example: Safety 0.5 and SafetyConcrete 0.7
                            // at one point give faM 0.7.
                            if (pair.Value.RatioMoment.Safety > faM)
                            {
                                faM = pair.Value.RatioMoment.Safety;
                                sM = pair.Value.RatioMoment.SafetyReport;
                            }
                            if (pair.Value.RatioMoment.SafetyConcrete > faM)
                            {
                                faM = pair.Value.RatioMoment.SafetyConcrete;
                                sM = pair.Value.RatioMoment.SafetyReport;
                            }
                            if (pair.Value.RatioMoment.CrackWidth > ratioCrackWidth)
                            {
                                ratioCrackWidth = pair.Value.RatioMoment.CrackWidth;
                                sCrackW = pair.Value.RatioMoment.CrackWidthReport;
                            }
                            // The largest stirrup area is kept without a report.
                            if (pair.Value.RatioMoment.StirrAreaDir3 > ratioStirrup)
                            {
                                ratioStirrup = pair.Value.RatioMoment.StirrAreaDir3;
                            }
                            // The shear source depends on how many shear results a point has. With
                            // none, SafetyRebar from the moment result is used. With one, entry
                            // 0's ShearDir3 is used. With two or more, only entry 1 is read.
                            // Example: a list of three entries compares index 1 and ignores the
                            // others.
                            if (pair.Value.RatioShearList.Count == 0)
                            {
                                if (pair.Value.RatioMoment.SafetyRebar > faV)
                                {
                                    faV = pair.Value.RatioMoment.SafetyRebar;
                                    sV = pair.Value.RatioMoment.SafetyReport;
                                }
                            }
                            else if (pair.Value.RatioShearList.Count == 1)
                            {
                                if (pair.Value.RatioShearList[0].ShearDir3 > faV)
                                {
                                    faV = pair.Value.RatioShearList[0].ShearDir3;
                                    sV = pair.Value.RatioShearList[0].Report;
                                }
                            }
                            else
                            {
                                if (pair.Value.RatioShearList[1].ShearDir3 > faV)
                                {
                                    faV = pair.Value.RatioShearList[1].ShearDir3;
                                    sV = pair.Value.RatioShearList[1].Report;
                                }
                            }
                        }
                    }
                    // Only the moment and shear ratios are rounded to three decimals; stirrup area
                    // and crack width are stored as found. No buckling ratio is set in this
                    // conversion.
                    walerSafety.RatioMoment = Math.Round(faM, 3);
                    walerSafety.RatioShear = Math.Round(faV, 3);
                    walerSafety.StirrupsArea = ratioStirrup;
                    walerSafety.CrackWidth = ratioCrackWidth;
                    walerSafety.RatioMomentReport = sM;
                    walerSafety.RatioShearReport = sV;
                    walerSafety.CrackWidthReport = sCrackW;

                    walerSafetyResults.WalerSafetyList.Add(walerSafety);
                }
            }

            return walerSafetyResults;
        }

        #region fields
        /// <summary>
        /// One static logger is shared by all instances and records additions, deletions and each
        /// event sent.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(WalerService));
        #endregion
    }
}
