/*
 * Manages struts, members that join a first and a second wall, inside the design sections of the
 * project returned by ServiceLocator.MainModelService. Add, modify and delete edit the owning
 * DesignSection's StructuralElementList and then broadcast an Event<Strut> through
 * WeakReferenceMessenger, so listeners run after the model has changed. Per-stage values live in
 * DesignSection.StageStrutDependentDataDictionary, keyed first by strut and then by stage.
 * CreateStrutStageDependentData must fill that dictionary before GetActiveValueOfStrutByStage
 * reads it. The class also builds default struts and their leader annotations, turns steel
 * verification output into TrussSafetyResults, and checks, with error message boxes, whether a
 * stage can take a strut.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CommunityToolkit.Mvvm.Messaging;
using ParatieAnalysis.Output;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using VerificationModule.Output;
using VerificationModule.Result;

namespace ParatiePlus.Service.Core.Impl
{
    public class StrutService : IStrutService
    {
        /// <summary>
        /// Finds the design section through the strut's first wall, not through the current
        /// section, so the wall must already belong to a section; ds is used without a null check.
        /// The strut is appended, made the current selection, and only then announced with an ADD
        /// event, so handlers find it both in the list and in the selection.
        /// </summary>
        public void AddStrut(Strut strut)
        {
            Wall wall = strut.Wall;
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByWallId(wall.Id);
            logger.Debug("AddStrut(" + strut + ") to DesignSection (" + ds.Name + ")");
            ds.StructuralElementList.Add(strut);
            ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(strut);
            logger.Debug("EVENT SND - Strut Event - ADD");
            WeakReferenceMessenger.Default.Send(new Event.Event<Strut>(EventType.ADD, strut));
        }

        /// <summary>
        /// Linear search of every design section, returning the first Strut whose Id matches, or
        /// null. Unlike GetAllStrutsInProject, it does not skip struts whose walls are disabled or
        /// missing.
        /// </summary>
        public Strut GetStrutById(int id)
        {
            List<DesignSection> dsl = ServiceLocator.MainModelService.GetProject().DesignSectionList;
            foreach (DesignSection ds in dsl)
            {
                foreach (BaseStructuralElement babe in ds.StructuralElementList)
                {
                    if (babe is Strut && babe.Id == id)
                    {
                        return babe as Strut;
                    }
                }
            }

            return null;
        }

        public List<Strut> GetAllStrutsInProject()
        {
            List<Strut> allStruts = new List<Strut>();
            List<DesignSection> dsl = ServiceLocator.MainModelService.GetProject().DesignSectionList;
            foreach (DesignSection ds in dsl)
            {
                foreach (BaseStructuralElement babe in ds.StructuralElementList)
                {
                    Strut strut = babe as Strut;
                    // A strut is kept only when both walls are set and enabled, so struts on a
                    // disabled wall drop out of the project-wide list.
                    if (strut != null && strut.Wall != null && strut.SecondWall != null && strut.Wall.IsEnabled && strut.SecondWall.IsEnabled)
                        allStruts.Add(strut);
                }
            }
            return allStruts;
        }

        /// <summary>
        /// Only the stage's parent design section is searched, and the filter asks that section's
        /// IsElementVisible about each strut; the stage itself is used only to reach its parent. A
        /// null stage, or one with no parent, gives an empty list.
        /// </summary>
        public List<Strut> GetAllStrutsByStage(Stage stage)
        {
            List<Strut> struts = new List<Strut>();
            if (stage != null && stage.Parent != null)
            {

                foreach (BaseStructuralElement babe in stage.Parent.StructuralElementList)
                {
                    Strut strut = babe as Strut;
                    if (strut != null && stage.Parent.IsElementVisible(strut))
                    {
                        struts.Add(strut);
                    }
                }
            }

            return struts;
        }

        /// <summary>
        /// Starts from the given strut's name, or "Strut" when none is passed, and appends "_New"
        /// until no strut in ds has that name. For example, with "Strut" and "Strut_New" present,
        /// the first pass turns "Strut" into "Strut_New", the second into "Strut_New_New", and the
        /// third finds no match and returns it.
        /// </summary>
        private string ProposeName(DesignSection ds, Strut strut = null)
        {
            string strutName;
            if (strut != null)
            {
                strutName = strut.Name;
            }
            else
            {
                strutName = "Strut";
            }
            List<Strut> structs = new List<Strut>();
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                // The section is matched by reference, so names are compared only against struts
                // of the requested section, not the whole project.
                if (designSection == ds)
                {
                    foreach (BaseStructuralElement babe in designSection.StructuralElementList)
                    {
                        // Struts whose first wall is disabled are left out, so their names count
                        // as free and can be proposed again.
                        if (babe is Strut && babe.Wall.IsEnabled)
                        {
                            structs.Add(babe as Strut);
                        }
                    }
                }
            }
            bool find;
            do
            {
                find = false;
                // The break restarts the scan after each rename, so a newly built name is checked
                // against every strut regardless of list order.
                foreach (Strut strutComp in structs)
                {
                    if (strutName == strutComp.Name)
                    {
                        strutName += "_New";
                        find = true;
                        break;
                    }
                }
            } while (find);
            return strutName;
        }

        /// <summary>
        /// Builds the strut but does not add it to any section; the caller must pass it to
        /// AddStrut. Its name is checked against the current design section, which need not be the
        /// section that owns leftWall.
        /// </summary>
        public Strut CreateDefaultStrut(Wall leftWall, Wall rightWall)
        {
            Project prj = ServiceLocator.MainModelService.GetProject();
            Tuple<PhysicalLength, PhysicalLength> ext = ServiceLocator.MainModelService.GetWallExtension(leftWall);

            Strut newStrut = new Strut(GuidGenerator.GenerateNewGuid())
            {

                Z = GetStrutZ(leftWall, rightWall),
                Name = ProposeName(ServiceLocator.MainModelService.GetCurrentDesignSection()),
                Angle = new PhysicalAngle(0),
                HorizontalSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(2), UomSystemEnum.M_KN_S_K, prj.ProjectUom)!.Value),
                PreStress = new PhysicalForce(0),
                Wall = leftWall,
                SecondWall = rightWall,
                IsTensionAllowed = true
            };

            // The first eligible section is the default. When there is none, or no project,
            // Section stays unset, and ResetLeader would then fail on strut.Section.
            List<GeneralSection> strutSections = GetStrutSections();
            if (strutSections != null && strutSections.Count > 0)
            {
                newStrut.Section = strutSections[0];
            }

            // New struts start with no walers on either side.
            newStrut.HasLeftWaler = false;
            newStrut.HasRightWaler = false;
            newStrut.Waler = null;
            newStrut.SecondWaler = null;


            return newStrut;
        }

        /// <summary>
        /// Takes the smallest Item2 and the largest Item1 of the two wall extensions and returns
        /// their midpoint. For example, extensions (0, -10) and (1, -8) give inf -10 and sup 1, so
        /// Z = -10 + 11/2 = -4.5.
        /// </summary>
        private PhysicalLength GetStrutZ(Wall leftWall, Wall rightWall)
        {
            Tuple<PhysicalLength, PhysicalLength> leftExt = ServiceLocator.MainModelService.GetWallExtension(leftWall);
            Tuple<PhysicalLength, PhysicalLength> rightExt = ServiceLocator.MainModelService.GetWallExtension(rightWall);


            double inf = Math.Min(leftExt.Item2.Value!.Value, rightExt.Item2.Value!.Value);
            double sup = Math.Max(leftExt.Item1.Value!.Value, rightExt.Item1.Value!.Value);

            return new PhysicalLength(inf + ((sup - inf) / 2.0));
        }

        /// <summary>
        /// Creates at most one leader, attached at the strut's midspan, on the application's
        /// current stage, and returns it in a list. A null strut gives an empty list and no change.
        /// </summary>
        public List<Leader> AddDetails(Strut strut, bool register_action = true)
        {
            List<Leader> detailList = new List<Leader>();
            if (strut != null)
            {
                Stage stage = ServiceLocator.ApplicationService.CurrentStage;
                // The stage's leader list is created on first use so that adding the leader does
                // not meet a null list.
                if (stage.LeaderList == null)
                {
                    stage.LeaderList = new List<Leader>();
                }
                Leader newLeader = new Leader(GuidGenerator.GenerateNewGuid())
                {
                    Father = strut,
                    Aspect = LeaderAspectEnum.HORIZONTAL_VERTICAL,
                    AttachmentPointNature = FatherElementOriginEnum.LEADER_STRUT_MIDSPAN
                };
                ResetLeader(strut, newLeader);
                // With register_action set, the addition goes through CommandManager as an
                // AddLeaderAction. Otherwise LeaderService adds it to the stage directly.
                if (register_action)
                {
                    CommandManager.RegisterActionRequest(new AddLeaderAction(stage, newLeader));
                }
                else
                {
                    ServiceLocator.LeaderService.AddLeaderToStage(stage, newLeader);
                }
                detailList.Add(newLeader);
            }
            return detailList;
        }
        /// <summary>
        /// Rewrites the leader's text and both points from the strut's current data, so it can be
        /// called again after the strut changes. The strut needs a section, a Z value and X values
        /// on both walls.
        /// </summary>
        public void ResetLeader(Strut strut, Leader l)
        {

            // One metre in project units; it scales the leader's tail offset.
            double height = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom)!.Value;


            l.Text = ParatiePlusLocalization.GlobalRes.StrutElement + " " + strut.Name;
            // The second line shows the horizontal spacing with its unit label, and the section
            // name follows on the same line. The label comes from Environment.CurrentUomSystem.
            l.Text += "\n" + "1" + " " + ParatiePlusLocalization.GlobalRes.At + NumericUtils.PrintFormat(strut.HorizontalSpacing) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            l.Text += " " + ParatiePlusLocalization.StrutPropertyRes.Section + " " + strut.Section.Name;

            // (1+√5)/(3+√5) ≈ 3.236/5.236 ≈ 0.618. With walls at X = 0 and X = 10, the leading
            // point sits at x0 ≈ 6.18, away from the exact midspan.
            double POS_LEADER_FACTOR_PERCENT = (1 + Math.Sqrt(5)) / (3 + Math.Sqrt(5));
            double x0 = strut.Wall.X!.Value!.Value + ((strut.SecondWall.X!.Value!.Value - strut.Wall.X!.Value!.Value) * POS_LEADER_FACTOR_PERCENT);
            // The point is raised above the strut's Z by 0.55 times the section width from
            // ModelAnalyzer.
            double z0 = strut.Z!.Value!.Value + 0.55 * ModelAnalyzer.CalculateWallSectionWidth(strut.Section)!.Value!.Value;

            l.LeadingPoint = new PointXZ(x0, z0);
            // The tail is offset 1.5 units right and 1 unit up from the leading point, in project
            // units. In a metre project the tail is at (x0 + 1.5, z0 + 1).
            l.TailPoint = new PointXZ(x0 + height * 1.5, z0 + height);

        }

        /// <summary>
        /// Replaces every entry with the same Id by the passed instance, so an edited copy takes
        /// the place of the stored object. When no section holds that Id, nothing changes and no
        /// MODIFY event is sent.
        /// </summary>
        public void ModifyStrut(Strut strut)
        {
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(strut.Id);
            if (ds != null)
            {
                for (int i = 0; i < ds.StructuralElementList.Count; i++)
                {
                    if (ds.StructuralElementList[i].Id == strut.Id)
                    {
                        ds.StructuralElementList[i] = strut;
                    }
                }

                logger.Debug("EVENT SND - Strut Event - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event.Event<Strut>(EventType.MODIFY, strut));
            }
        }


        /// <summary>
        /// Removes the strut from its section and sends DELETE only when a section is found. Its
        /// stage-dependent data is left alone; DeleteStrutStageDependentData removes it and finds
        /// the section the same way, through the strut's Id.
        /// </summary>
        public void DeleteStrut(Strut strut)
        {
            logger.Debug("DeleteStrut(" + strut + ")");

            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(strut.Id);
            if (ds != null)
            {
                ds.StructuralElementList.Remove(strut);

                logger.Debug("EVENT SND - Strut Event - DELETE");
                WeakReferenceMessenger.Default.Send(new Event.Event<Strut>(EventType.DELETE, strut));
            }
        }

        /// <summary>
        /// Stores the passed dictionary only when an entry for the strut already exists. Otherwise
        /// it does nothing and sends no event, so CreateStrutStageDependentData has to run first.
        /// </summary>
        public void ModifyStrutStageDependentData(Strut strut, Dictionary<Stage, StrutStageDependentData> data)
        {
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(strut.Id);
            if (ds != null && ds.StageStrutDependentDataDictionary.ContainsKey(strut))
            {
                ds.StageStrutDependentDataDictionary[strut] = data;
                logger.Debug("EVENT SND - Strut Event - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event.Event<Strut>(EventType.MODIFY, strut));
            }
        }

        /// <summary>
        /// The stage argument is used only to reach its design section. Any existing entry for the
        /// strut is replaced by a new dictionary that holds a default StrutStageDependentData for
        /// each stage then in the section's StageList; stages added later get no entry from this
        /// call.
        /// </summary>
        public void CreateStrutStageDependentData(Stage stage, Strut strut)
        {
            DesignSection ds = stage.Parent;
            if (!ds.StageStrutDependentDataDictionary.ContainsKey(strut))
            {
                ds.StageStrutDependentDataDictionary.Add(strut, new Dictionary<Stage, StrutStageDependentData>());
            }
            else
            {
                ds.StageStrutDependentDataDictionary[strut] = new Dictionary<Stage, StrutStageDependentData>();
            }
            foreach (Stage _stage in ds.StageList)
            {
                // A stage appearing twice in StageList would make Add throw on the duplicate key.
                ds.StageStrutDependentDataDictionary[strut].Add(_stage, new StrutStageDependentData());
            }
        }

        /// <summary>
        /// Indexes the dictionaries directly, so a strut or stage without an entry throws instead
        /// of returning false. It returns true only when Active equals true.
        /// </summary>
        public bool GetActiveValueOfStrutByStage(Stage stage, Strut strut)
        {
            bool res = false;
            if (stage.Parent.StageStrutDependentDataDictionary[strut][stage].Active == true)
            {
                res = true;
            }
            return res;
        }

        public void DeleteStrutStageDependentData(Strut strut)
        {
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(strut.Id);
            // The strut's section must exist, since ds is used without a null check.
            ds.StageStrutDependentDataDictionary.Remove(strut);
        }

        /// <summary>
        /// Returns null when there is no project and an empty list when nothing qualifies. A
        /// section qualifies when it is available for truss use and its concrete type is Solid or
        /// Tangent.
        /// </summary>
        public List<GeneralSection> GetStrutSections()
        {
            Project prj = ServiceLocator.MainModelService.GetProject();
            var strut_sections = new List<GeneralSection>();

            if (prj == null)
            {
                return null;
            }
            foreach (GeneralSection section in prj.GeneralSectionList)
            {
                if (section.IsAvailableForTruss == true &&
                    (section.ConcreteSectionType == ConcreteSectionTypeEnum.Solid || section.ConcreteSectionType == ConcreteSectionTypeEnum.Tangent))
                {
                    strut_sections.Add(section);
                }
            }
            return strut_sections;
        }

        /// <summary>
        /// Searches every general section of the project, not only the strut-eligible ones from
        /// GetStrutSections, and returns null when the Id is not found.
        /// </summary>
        public GeneralSection GetStrutSectionById(int id)
        {
            Project prj = ServiceLocator.MainModelService.GetProject();
            if (prj != null && prj.GeneralSectionList != null)
            {
                foreach (GeneralSection gs in prj.GeneralSectionList)
                {
                    if (gs.Id == id)
                    {
                        return gs;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds one TrussSafety for each strut that is active in each stage of the section. A
        /// null result service gives an empty result, and struts whose section has no steel
        /// material, or has neither a catalogue steel section nor both a custom diameter and
        /// thickness, are skipped.
        /// </summary>
        public TrussSafetyResults ConvertTrussResultFromSteelWorldToList(DesignSection currentDesignSection, DesignAssumption currentDesignAssumption, VerificationModule.Service.SteelWorldResultService trussVerificationList)
        {
            TrussSafetyResults res = new TrussSafetyResults();
            if (trussVerificationList != null)
            {

                foreach (Stage stage in currentDesignSection.StageList)
                {
                    List<Strut> struts = ServiceLocator.ActivationService.GetActiveStrutsByStage(stage);

                    foreach (Strut strut in struts)
                    {
                        trussVerificationList.GetSpanElementResult(strut.Id, stage.Id, currentDesignAssumption.Id);
                        List<SteelWorldErrorByWallDesignAssumptionStageElement> acc = trussVerificationList.GetErrors(strut.Id, stage.Id, currentDesignAssumption.Id);
                        TrussSafety safety = new TrussSafety();

                        if (acc != null && acc.Count > 0)
                        {
                            // Each error overwrites the previous one, so only the last error in
                            // the list is kept.
                            foreach (var a in acc)
                            {
                                safety.ErrorDescription = a.ErrorDescription;
                                safety.ErrorNumber = a.ErrorNumber;
                            }
                        }

                        if (strut.Section.SteelMaterial != null &&
                            (strut.Section.SteelSection != null ||
                            (strut.Section.SteelODiameter != null && strut.Section.SteelODiameter.Value != null &&
                            strut.Section.SteelOThickness != null && strut.Section.SteelOThickness.Value != null)))
                        {
                            safety.MaterialName = strut.Section.SteelMaterial.Name;
                            safety.TrussId = strut.Id;
                            safety.TrussName = strut.Name;
                            safety.StageId = stage.Id;
                            safety.StageName = stage.Name;
                            safety.DesignAssumption = currentDesignAssumption;
                            // Without a catalogue section, the name is built from the custom outer
                            // diameter and thickness.
                            if (strut.Section.SteelSection == null)
                            {
                                safety.SectionName = "Custom Pile:" + NumericUtils.PrintFormat(strut.Section.SteelODiameter) + "x" + NumericUtils.PrintFormat(strut.Section.SteelOThickness);
                            }
                            else
                            {
                                safety.SectionName = strut.Section.SteelSection.Code;
                            }

                            safety.Spacing = strut.HorizontalSpacing;
                            safety.Length = strut.Length;


                            Entry tf = ServiceLocator.AnalysisService
                                .GetParatieTrussResultService(stage, currentDesignSection, currentDesignAssumption, strut, false)?
                                .GetTrussResult(strut.Wall.Id, currentDesignAssumption.Id, stage.Id, strut.Id);

                            // The force text is parsed with the invariant culture, so it reads the
                            // same under any UI culture. A missing entry or text that fails to
                            // parse leaves Reaction unset, and then Axial is not computed.
                            if (tf != null && double.TryParse(tf.Force, NumberStyles.Any, CultureInfo.InvariantCulture, out double force))
                            {
                                safety.Reaction = new PhysicalLoad(force);
                            }

                            if (safety.Reaction != null)
                            {
                                // The axial force is the reaction per unit spacing times the
                                // horizontal spacing; a reaction of 120 with a spacing of 2.5
                                // gives an axial force of 300.
                                safety.Axial = new PhysicalForce(safety.Reaction.Value!.Value * strut.HorizontalSpacing.Value!.Value);
                            }
                            // check for every Z value
                            List<ZValueSteelWorldPair> zValueSteelWorldPairs = trussVerificationList.GetElementResult(strut.Id, stage.Id, currentDesignAssumption.Id);
                            // and for every span
                            List<SteelWorldSpanResultByWallElementDesignAssumptionStageElement> spanList = trussVerificationList.GetSpanElementResult(strut.Id, stage.Id, currentDesignAssumption.Id);

                            // The maximums start at 0, so a result set with no positive ratio
                            // leaves the value at 0 and its report empty.
                            double tmpRatioMoment = 0;
                            double tmpRatioShear = 0;
                            double tmpBuckling = 0;
                            double tmpLambda_y = 0;
                            double tmpLambda_z = 0;
                            double tmpLambda_lateral = 0;
                            string tmpRatioMomentReport = string.Empty;
                            string tmpRatioShearReport = string.Empty;
                            string tmpBucklingReport = string.Empty;

                            if (zValueSteelWorldPairs != null)
                            {
                                foreach (ZValueSteelWorldPair you in zValueSteelWorldPairs)
                                {
                                    // Moment and shear maximums are tracked separately, and each
                                    // keeps the report of the Z point that produced it, so the two
                                    // reports can come from different points.
                                    if (you.Value.RatioMoment > tmpRatioMoment)
                                    {
                                        tmpRatioMoment = you.Value.RatioMoment;
                                        tmpRatioMomentReport = you.Value.Report;
                                    }
                                    if (you.Value.RatioShear > tmpRatioShear)
                                    {
                                        tmpRatioShear = you.Value.RatioShear;
                                        tmpRatioShearReport = you.Value.Report;
                                    }
                                }
                            }

                            if (spanList != null)
                            {
                                foreach (SteelWorldSpanResultByWallElementDesignAssumptionStageElement span in spanList)
                                {
                                    // The span with the largest buckling sum supplies the
                                    // slenderness values and the report together, so they always
                                    // describe the same span.
                                    if (span.BucklingSum > tmpBuckling)
                                    {
                                        tmpBuckling = span.BucklingSum;
                                        tmpLambda_y = span.LambdaY;
                                        tmpLambda_z = span.LambdaZ;
                                        tmpLambda_lateral = span.LambdaLateral;
                                        tmpBucklingReport = span.Report;
                                    }
                                }
                            }

                            // Ratios keep three decimals and slenderness values are rounded to
                            // whole numbers. Math.Round uses round-half-to-even by default, so
                            // 0.1235 becomes 0.124 and 0.1245 becomes 0.124.
                            safety.RatioMoment = Math.Round(tmpRatioMoment, 3);
                            safety.RatioShear = Math.Round(tmpRatioShear, 3);
                            safety.RatioBuckling = Math.Round(tmpBuckling ,3);
                            safety.Lambda_y = Math.Round(tmpLambda_y, 0);
                            safety.Lambda_z = Math.Round(tmpLambda_z, 0);
                            safety.Lambda_lateral = Math.Round(tmpLambda_lateral, 0);
                            
                            safety.RatioMomentReport = tmpRatioMomentReport;
                            safety.RatioShearReport = tmpRatioShearReport;
                            safety.RatioBucklingReport=tmpBucklingReport;

                            res.TrussSafetyList.Add(safety);
                            
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Runs three checks in order. Each failure shows an error message box and returns false,
        /// so callers only need to act on the result.
        /// </summary>
        public bool CheckCanAddStrutByStage(Stage stage)
        {
            bool haveRight, haveLeft;
            // The design section needs both a left and a right wall, and both must be enabled.
            if (stage.Parent.WallLeft == null || !stage.Parent.WallLeft.IsEnabled ||
            (stage.Parent.WallRight != null && stage.Parent.WallRight.IsEnabled) == false)
            {
                string caption = ParatiePlusLocalization.SystemErrorsRes.FewWallForElementOperation_Caption;
                System.Windows.MessageBox.Show(ParatiePlusLocalization.SystemErrorsRes.FewWallForElementOperation_Message, caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }
            // The stage must also have base wall elements placed on the RIGHT and on the LEFT.
            haveRight = ServiceLocator.WallElementService.GetAllBaseWallElementsByStage(stage).Any(wall => wall.Wall.WallPlacement == WallPlacementEnum.RIGHT);
            haveLeft = ServiceLocator.WallElementService.GetAllBaseWallElementsByStage(stage).Any(wall => wall.Wall.WallPlacement == WallPlacementEnum.LEFT);

            if (!haveRight || !haveLeft)
            {
                System.Windows.MessageBox.Show(ParatiePlusLocalization.StrutPropertyRes.Warning_Required2Walls,
                    ParatiePlusLocalization.GlobalRes.MessageBox_Warning,
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }
            Tuple<PhysicalLength, PhysicalLength> leftExt = ServiceLocator.MainModelService.GetWallExtension(stage.Parent.WallLeft);
            Tuple<PhysicalLength, PhysicalLength> rightExt = ServiceLocator.MainModelService.GetWallExtension(stage.Parent.WallRight);
            // The extensions must overlap: leftExt.Item1 ≤ rightExt.Item2 and leftExt.Item2 ≥
            // rightExt.Item1. For example, (0, 10) and (5, 15) pass, while (0, 4) and (5, 15) fail
            // because 4 < 5.
            if (!(leftExt.Item1 <= rightExt.Item2 && leftExt.Item2 >= rightExt.Item1))
            {
                System.Windows.MessageBox.Show(ParatiePlusLocalization.StrutPropertyRes.Warning_NoCommonPointWalls,
                    ParatiePlusLocalization.GlobalRes.MessageBox_Warning,
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A single log4net logger shared by all instances writes the debug traces of the add,
        /// modify and delete paths.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(StrutService));
    }
}
