/*
 * Builds a complete default design section for the retaining-wall wizards from
 * RetainingWallWizardData: model bounds, stratigraphy, one or two walls, construction stages, and
 * the tiebacks, struts, walers and wall elements attached to them. It first derives the key
 * elevations, then fills a list of stage descriptors (name, excavation level, water level,
 * optional anchor row), then turns each descriptor into a Stage with its own top line, water lines
 * and surcharges. An anchor row becomes a tieback when there is one wall and a strut between the
 * walls when there are two, and each is activated from the stage that installs it. The method
 * reads _project, works through ServiceLocator services, changes the application's CurrentStage as
 * it goes, and marks the model modified before returning the section.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.Json;
using System.Windows;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class MainModelService : IMainModelService
    {
        /// <summary>
        /// name becomes the section name; every length and load is taken from wdata as it stands,
        /// and only the fixed top margin below goes through a unit conversion.
        /// </summary>
        private DesignSection CreateDefaultRetainingWallDesignSection(String name, RetainingWallWizardData wdata)
        {

            // A fixed margin of 10 in the M_KN_S_K system is converted to the project's units; it
            // is added above the highest of panel top and water table, and it also sets how far
            // the model base must reach below the toe.
            double extra_dist_top = 10.0;
            double retainWallTopWith= UomSystem.Convert(new PhysicalLength(extra_dist_top), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;


            DesignSection modelSection = new DesignSection();

            double endOfWallPanelElevation = wdata.Ztop_Rwall.Value.Value;
            double initWallElevation = wdata.Zwt_Rwall.Value.Value;

            // The model top starts from whichever is higher, the panel top Ztop_Rwall or the level
            // read from Zwt_Rwall, so that both lie inside the model.
            double ztop = Math.Max(endOfWallPanelElevation, initWallElevation);

            ztop = ztop + retainWallTopWith;

            double zbase_wall = wdata.Zbase_Rwall.Value.Value;
            // Protected height is the retained height He plus the toe depth Dtoe; with Ztop 0, He
            // 5 and Dtoe 1 the wall ends at -6, while the final excavation stage further down uses
            // He alone and stops at -5.
            double protected_height = wdata.He_Rwall.Value.Value + wdata.Dtoe_Rwall.Value.Value;
            double wallFinalElevation= endOfWallPanelElevation - protected_height;

            double ztoe = wallFinalElevation;//after retaining wall is built, this is the final ground elevation which corresponds from the toe elevation

            // Kept as its own value because it becomes the lower end of the wall elements created
            // near the end of the method.
            double bottomOfExcavationElevation = wallFinalElevation;
            // Negative replacement-layer values are clamped to zero, which turns off the raised
            // ground profile, since that profile is drawn only when both the height and the total
            // width are positive.
            double replaceLayerheight = Math.Max(0.0,wdata.H1.Value.Value);
            double replaceLayerSlopeWidth = Math.Max(0.0, wdata.B1.Value.Value);
            double replaceLayerNormalWidth = Math.Max(0.0, wdata.B2.Value.Value);
            double replaceLayerTotalWidth = replaceLayerSlopeWidth + replaceLayerNormalWidth;
            // The model base is lowered when needed so it lies at least one margin below the toe:
            // with toe -6 and margin 10, a wizard base of -12 becomes -16, while -20 is kept.
            zbase_wall = Math.Min(zbase_wall, ztoe - retainWallTopWith);
            
            // Adding H1 keeps the raised ground behind the walls inside the model; with Ztop 0,
            // Zwt -2, margin 10 and H1 2 the top is max(0, -2) + 10 + 2 = 12.
            ztop = ztop + replaceLayerheight;

            // X positions of the left and right walls, indexed like sides below; the second entry
            // is read only when two walls are built.
            double[] xd = new double[2] { wdata.Xwall_Rwall.Value.Value, wdata.Xwall2_Rwall.Value.Value };
            // Only the multilevel strutted wizard produces two walls; any other wizard builds a
            // single left wall, and that choice also decides whether anchors become tiebacks or
            // struts.
            int stageNWalls = 1;
            if (wdata.Wizard == RetainingWallWizardEnum.MULTILEVEL_STRUTTED_EXCAVATION)
            {
                stageNWalls = 2;
            }

            // fill up the model section
            //create a guid if this is a design at the zero level
            modelSection.Id = GuidGenerator.GenerateNewGuid();
            // The X range comes straight from the wizard, and the Z range uses the adjusted base
            // and top computed above.
            modelSection.Name = name;
            modelSection.XMin = new PhysicalLength(wdata.Xmin_Rwall.Value.Value);
            modelSection.XMax = new PhysicalLength(wdata.Xmax_Rwall.Value.Value);
            modelSection.ZMin = new PhysicalLength(zbase_wall);
            modelSection.ZMax = new PhysicalLength(ztop);
            
            modelSection.Axisymm = false;
            modelSection.AnalysisStratigraphy = new AnalysisStratigraphy(GuidGenerator.GenerateNewGuid());
            // The section uses the project's first stratigraphy, and its top layer boundary is
            // raised to ZMax so that the uppermost soil starts at the model top.
            modelSection.Stratigraphy = _project.StratigraphyList[0];
            modelSection.Stratigraphy.SoilLayers[0].HorizontalElevation = new PhysicalLength(modelSection.ZMax.Value.Value);
            if (wdata.TopSoil_Rwall != null)
            {
                modelSection.Stratigraphy.SoilLayers[0].Soil = wdata.TopSoil_Rwall;
            }
            // A bottom soil sets the second layer and moves its upper boundary to
            // ZSoilChange_Rwall, which relies on that stratigraphy having at least two layers.
            if (wdata.BottomSoil_Rwall != null)
            {
                modelSection.Stratigraphy.SoilLayers[1].Soil = wdata.BottomSoil_Rwall;
                modelSection.Stratigraphy.SoilLayers[1].HorizontalElevation = new PhysicalLength(wdata.ZSoilChange_Rwall.Value.Value); ;
            }

            modelSection.AnalysisProperty = CreateDefaultAnalysisProperty();
            modelSection.DesignProperty = CreateDefaultDesignProperty();



            // sides gives the name prefix for walls, walers and wall elements by index, so index 0
            // is always the left wall and index 1 the right one.
            string[] sides = new string[2] { "Left", "Right" };
            List<Wall> walls = new List<Wall>();
            for (int i = 0; i < stageNWalls; i++)
            {
                Wall modelWall = new Wall(GuidGenerator.GenerateNewGuid());

                modelWall.Name = sides[i] + " Wall";
                modelWall.X = new PhysicalLength(xd[i]);

                // The first wall goes on the left with exit cosine +1 and the second on the right
                // with -1; each is also stored on the section as WallLeft or WallRight.
                if (i < 1)
                {
                    modelWall.WallPlacement = WallPlacementEnum.LEFT;
                    modelWall.ExitCosine = new PhysicalPure(1.0);

                    walls.Add(modelWall);
                    modelSection.WallLeft = modelWall;
                }
                else
                {
                    modelWall.WallPlacement = WallPlacementEnum.RIGHT;
                    modelWall.ExitCosine = new PhysicalPure(-1.0);

                    walls.Add(modelWall);
                    modelSection.WallRight = modelWall;

                }

            }

            // Each tuple describes one stage to build: Item1 is the name, Item2 the excavation
            // ground elevation, Item3 the water elevation on the excavated side, and Item4 the
            // anchor row installed in that stage, or null. The list always starts with the
            // initial-conditions stage and ends with the final stage.
            List<Tuple<string, double, double, RetainingWallWizardTiebackData>> design_stages = new List<Tuple<string, double, double, RetainingWallWizardTiebackData>>();


            double extraExcavation_temp = wdata.ExtraExcavation.Value.Value;
            double dw_temp = wdata.Dwt_Rwall.Value.Value;
            double zwt_temp = wdata.Zwt_Rwall.Value.Value;

            int stageNumber = 0;
            int phaseNumber = 0;

            string stageName = WizardsRes.StageNoHeader + ' ' + stageNumber.ToString() + ' ' + WizardsRes.InitialConditions;
            // Initial stage: ground at the panel top, water at Zwt_Rwall, and no anchor.
            design_stages.Add(new Tuple<string, double, double, RetainingWallWizardTiebackData>(stageName, endOfWallPanelElevation, initWallElevation, null));

            double elevation_temp = 0.0;
            double waterElevation_temp = 0.0;
            // Each anchor row yields two stages in list order: first the excavation down to
            // ExtraExcavation below the anchor level, then the installation of the anchor at that
            // same level. For example Z -3, ExtraExcavation 0.5, Dwt 0.5 and Zwt -2 give an
            // elevation of -3.5 and water at min(-4, -2) = -4, so the water stays Dwt below the
            // excavation but never rises above Zwt.
            foreach (RetainingWallWizardTiebackData retainingWallWizardTiebackData in wdata.Tiebacklist)
            {
                elevation_temp = retainingWallWizardTiebackData.Z.Value.Value - extraExcavation_temp;
                waterElevation_temp = Math.Min(elevation_temp - dw_temp, zwt_temp);

                phaseNumber++;

                for (int i = 1; i <= 2; i++)
                {
                    stageNumber = stageNumber + 1;
                    // Each name joins the localized header, the running stage number, the
                    // excavation-phase label with the anchor's phase number, and the sub-step 1 or
                    // 2; the third anchor's installation is therefore stage 6, phase 3, sub-step
                    // 2.
                    stageName = WizardsRes.StageNoHeader + ' ' + stageNumber.ToString() + ' ' + WizardsRes.ExcavPhase + ' '
                        + phaseNumber.ToString() + '-' + WizardsRes.Phase + ' ' + i.ToString();

                    // Only the second sub-step carries the anchor row, so each anchor is created
                    // in the stage after the excavation has reached its level.
                    if (i <= 1)
                    {
                        design_stages.Add(new Tuple<string, double, double, RetainingWallWizardTiebackData>(stageName,
                        elevation_temp, waterElevation_temp, null));
                    }
                    else
                    {
                        design_stages.Add(new Tuple<string, double, double, RetainingWallWizardTiebackData>(stageName,
                        elevation_temp, waterElevation_temp, retainingWallWizardTiebackData));
                    }
                }

            }

            stageNumber = stageNumber + 1;

            // The final stage excavates to Ztop_Rwall minus He; with Ztop 0, He 5, Dwt 0.5 and Zwt
            // -2 this gives ground at -5 and water at -5.5. With an empty Tiebacklist the list
            // holds only the initial and final stages.
            elevation_temp = endOfWallPanelElevation - wdata.He_Rwall.Value.Value;
            waterElevation_temp = Math.Min(elevation_temp - dw_temp, zwt_temp);
            stageName = WizardsRes.StageNoHeader + ' ' + stageNumber.ToString() + ' '
                + WizardsRes.FinalStage;
            design_stages.Add(new Tuple<string, double, double, RetainingWallWizardTiebackData>(stageName,
            elevation_temp, waterElevation_temp, null));




            // Both counters are reset because stageNumber now counts the Stage objects being
            // created, starting at 0 for the initial stage, and that value is passed to
            // CreateNewStage.
            stageNumber = 0;
            phaseNumber = 0;

            // parentInitialStage ends up holding the stage built from the first descriptor, the
            // only one with stageNumber 0, and the wall elements are later activated from it.
            Stage parentInitialStage = new Stage();
            parentInitialStage = null;
            ServiceLocator.WalerService.GetWalerSections();
            foreach (var design_stage in design_stages)
            {
                elevation_temp = design_stage.Item2;
                waterElevation_temp = design_stage.Item3;
                stageName = design_stage.Item1;
                RetainingWallWizardTiebackData td = design_stage.Item4;

                // All geometry on the left side of the top line is measured from the left wall, in
                // both wizard cases.
                Wall wall = walls[0];



                //Top Line
                TopLine designStageTopLine = new TopLine(GuidGenerator.GenerateNewGuid());
                designStageTopLine.TopLineParts = new List<TopLinePart>();

                TopLinePart excavationTopLinePart = new TopLinePart(GuidGenerator.GenerateNewGuid());

                excavationTopLinePart.Points = new List<PointXZ>();

                // add first point in xminbase
                if (replaceLayerTotalWidth > 0.0 && replaceLayerheight > 0.0)
                {
                    // With a replacement layer the left ground runs flat at Ztop+H1 from XMin,
                    // drops across width B2 to Ztop at B1 from the wall, then stays flat up to the
                    // wall. For example XMin -20, wall at 0, B1 1, B2 2, H1 2 and Ztop 0 give the
                    // points (-20,2), (-3,2), (-1,0), (0,0).
                    excavationTopLinePart.Points.Add(new PointXZ(modelSection.XMin.Value.Value, endOfWallPanelElevation + replaceLayerheight));
                    //must be first point in top layer after new wall
                    excavationTopLinePart.Points.Add(new PointXZ(wall.X.Value.Value - (replaceLayerSlopeWidth + replaceLayerNormalWidth), endOfWallPanelElevation + replaceLayerheight));
                    excavationTopLinePart.Points.Add(new PointXZ(wall.X.Value.Value - replaceLayerSlopeWidth, endOfWallPanelElevation));
                }
                else
                {
                    // Without a replacement layer the left ground is flat at the panel top from
                    // XMin to the wall.
                    excavationTopLinePart.Points.Add(new PointXZ(modelSection.XMin.Value.Value, endOfWallPanelElevation));
                }

                //the point at wall location must be outside the wall
                excavationTopLinePart.Points.Add(new PointXZ(wall.X.Value.Value, endOfWallPanelElevation));
                // The left part is the same in every stage; only the excavated part built below
                // follows each stage's elevation.
                excavationTopLinePart.TopLinePartType = TopLinePartTypeEnum.LEFT;
                designStageTopLine.TopLineParts.Add(excavationTopLinePart);
                ParatiePlusModel.Model.ModelObject.Water designStageWater;
                WaterLinePart designStageWaterLinePart;

                // With one wall, everything to the right of it, up to XMax, is the excavation at
                // this stage's elevation.
                if (stageNWalls < 2)
                {
                    TopLinePart retainingWallTopLinePart = new TopLinePart(GuidGenerator.GenerateNewGuid());
                    retainingWallTopLinePart.TopLinePartType = TopLinePartTypeEnum.RIGHT;
                    retainingWallTopLinePart.Points = new List<PointXZ>();
                    retainingWallTopLinePart.Points.Add(new PointXZ(wall.X.Value.Value, elevation_temp));
                    retainingWallTopLinePart.Points.Add(new PointXZ(modelSection.XMax.Value.Value, elevation_temp));
                    designStageTopLine.TopLineParts.Add(retainingWallTopLinePart);
                }
                else
                {

                    // With two walls, the ground between them is excavated, and the right side
                    // mirrors the left profile: a flat B1 run next to the right wall, then a B2
                    // slope rising to Ztop+H1, then flat to XMax.
                    TopLinePart retainingWallTopLinePart = new TopLinePart(GuidGenerator.GenerateNewGuid());
                    retainingWallTopLinePart.TopLinePartType = TopLinePartTypeEnum.MIDDLE;
                    retainingWallTopLinePart.Points = new List<PointXZ>();
                    retainingWallTopLinePart.Points.Add(new PointXZ(xd[0], elevation_temp));
                    retainingWallTopLinePart.Points.Add(new PointXZ(xd[1], elevation_temp));

                    designStageTopLine.TopLineParts.Add(retainingWallTopLinePart);

                    TopLinePart rightRetainingWallTopLinePart = new TopLinePart(GuidGenerator.GenerateNewGuid());
                    rightRetainingWallTopLinePart.TopLinePartType = TopLinePartTypeEnum.RIGHT;
                    rightRetainingWallTopLinePart.Points = new List<PointXZ>();
                    rightRetainingWallTopLinePart.Points.Add(new PointXZ(xd[1], endOfWallPanelElevation));

                    if (replaceLayerTotalWidth > 0.0 && replaceLayerheight > 0.0)
                    {
                        rightRetainingWallTopLinePart.Points.Add(new PointXZ(xd[1] + replaceLayerSlopeWidth, endOfWallPanelElevation));
                        rightRetainingWallTopLinePart.Points.Add(new PointXZ(xd[1] + replaceLayerTotalWidth, endOfWallPanelElevation + replaceLayerheight));
                        rightRetainingWallTopLinePart.Points.Add(new PointXZ(modelSection.XMax.Value.Value, endOfWallPanelElevation + replaceLayerheight));
                    }
                    else
                    {
                        rightRetainingWallTopLinePart.Points.Add(new PointXZ(modelSection.XMax.Value.Value, endOfWallPanelElevation));
                    }

                    designStageTopLine.TopLineParts.Add(rightRetainingWallTopLinePart);
                }

                //Water
                designStageWater = new ParatiePlusModel.Model.ModelObject.Water(GuidGenerator.GenerateNewGuid());
                // Every stage gets its own new linear water object, with no lining on either wall
                // and the same flags.
                designStageWater.WaterType = WaterTypeEnum.LINEAR;
                designStageWater.LiningLeftWall = false;
                designStageWater.LiningRightWall = false;

                designStageWater.ZBalanceLeftBottomFlag = true;
                designStageWater.ZBalanceRightBottomFlag = true;
                designStageWater.SameMiddleWaterLineElevation = true;

                designStageWater.WaterLineParts = new List<WaterLinePart>();


                designStageWaterLinePart = new WaterLinePart(GuidGenerator.GenerateNewGuid());
                designStageWaterLinePart.WaterLinePartType = WaterLinePartTypeEnum.LEFT;
                // The retained left side keeps the water at Zwt_Rwall in every stage; only the
                // excavated side takes the stage's own water level.
                designStageWaterLinePart.Elevation = new PhysicalLength(initWallElevation);

                designStageWater.WaterLineParts.Add(designStageWaterLinePart);

                if (stageNWalls < 2)
                {

                    WaterLinePart dhWaterLinePart = new WaterLinePart(GuidGenerator.GenerateNewGuid());
                    dhWaterLinePart.WaterLinePartType = WaterLinePartTypeEnum.RIGHT;
                    dhWaterLinePart.Elevation = new PhysicalLength(waterElevation_temp);

                    designStageWater.WaterLineParts.Add(dhWaterLinePart);
                }
                else
                {

                    // In the strutted case the middle zone between the walls takes the stage water
                    // level, while the retained right side keeps Zwt_Rwall.
                    WaterLinePart middleWaterLinePart = new WaterLinePart(GuidGenerator.GenerateNewGuid());
                    middleWaterLinePart.WaterLinePartType = WaterLinePartTypeEnum.MIDDLE;
                    middleWaterLinePart.Elevation = new PhysicalLength(waterElevation_temp);

                    designStageWater.WaterLineParts.Add(middleWaterLinePart);

                    WaterLinePart rightWaterLinePart = new WaterLinePart(GuidGenerator.GenerateNewGuid());
                    rightWaterLinePart.WaterLinePartType = WaterLinePartTypeEnum.RIGHT;
                    rightWaterLinePart.Elevation = new PhysicalLength(initWallElevation);

                    designStageWater.WaterLineParts.Add(rightWaterLinePart);

                }

                //Stage
                Stage designStage = CreateNewStage(modelSection, stageNumber);
                designStage.Name = stageName;


                designStage.TopLine = designStageTopLine;
                designStage.Water = designStageWater;

                // Only the initial stage, number 0, creates a Surcharges object and applies a
                // uniform load Q_Rwall at Ztop_Rwall on both the uphill and downhill left sides,
                // and on the right sides too when there are two walls.
                if (stageNumber < 1)
                {
                    parentInitialStage = designStage;
                    designStage.Surcharges = new Surcharges(GuidGenerator.GenerateNewGuid());
                    designStage.Surcharges.UphillElevationLeft = new PhysicalLength(wdata.Ztop_Rwall.Value.Value);
                    designStage.Surcharges.UphillSurchargeLeft = new PhysicalPressure(wdata.Q_Rwall.Value.Value);
                    designStage.Surcharges.DownhillElevationLeft = new PhysicalLength(wdata.Ztop_Rwall.Value.Value);
                    designStage.Surcharges.DownhillSurchargeLeft = new PhysicalPressure(wdata.Q_Rwall.Value.Value);

                    if (stageNWalls > 1)
                    {
                        designStage.Surcharges.UphillElevationRight = new PhysicalLength(wdata.Ztop_Rwall.Value.Value);
                        designStage.Surcharges.UphillSurchargeRight = new PhysicalPressure(wdata.Q_Rwall.Value.Value);
                        designStage.Surcharges.DownhillElevationRight = new PhysicalLength(wdata.Ztop_Rwall.Value.Value);
                        designStage.Surcharges.DownhillSurchargeRight = new PhysicalPressure(wdata.Q_Rwall.Value.Value);
                    }

                    designStage.Surcharges.IncludeSurcharges = true;
                }
                else
                {
                    // Later stages create no Surcharges here; they only move the downhill level to
                    // the excavation elevation with zero load and leave the uphill values as they
                    // are.
                    designStage.Surcharges.DownhillElevationLeft = new PhysicalLength(elevation_temp);
                    designStage.Surcharges.DownhillSurchargeLeft = new PhysicalPressure(0.0);

                    if (stageNWalls > 1)
                    {
                        designStage.Surcharges.DownhillElevationRight = new PhysicalLength(elevation_temp);
                        designStage.Surcharges.DownhillSurchargeRight = new PhysicalPressure(0.0);
                    }
                }

                // The stage is added to the section and made current before the top line slope
                // angles are set and the soil layers are cut, and before any anchor code below
                // reads designStage.Parent.
                AddStageToDesignSection(designStage, modelSection);
                ServiceLocator.ApplicationService.CurrentStage = designStage;
                ServiceLocator.TopLineService.SetSlopeAngleForTopLine(designStage);
                CutLayers(designStage);

                //add ttieback if defined
                if (td != null)
                {

                    // With one wall, the anchor row becomes a tieback on the left wall.
                    if (stageNWalls < 2)
                    {
                        //Create Tieback
                        List<TieBack> tieBacks = ServiceLocator.TieBackService.GetAllTieBacksInProject();
                        wall = walls[0];
                        // The names of all tiebacks already in the project are passed to the
                        // default factory, and the defaults are then overwritten with the wizard
                        // values. Flac_TypicalGroutMovement falls back to 0 when it is absent, and
                        // the section is replaced only when the wizard supplies one.
                        TieBack tieBack = ServiceLocator.TieBackService.CreateDefaultTieBack(wall, designStage, tieBacks.Select(x => x.Name).ToArray());
                        tieBack.Z = new PhysicalLength(td.Z.Value.Value);
                        tieBack.Name = td.Name;
                        tieBack.FreeLength = new PhysicalLength(td.FreeLength.Value.Value);
                        tieBack.BondLength = new PhysicalLength(td.BondLength.Value.Value);
                        tieBack.Angle = new PhysicalAngle(td.Angle.Value.Value);
                        tieBack.PreStress = new PhysicalForce(td.Preload.Value.Value);
                        tieBack.DrillingDiameter = new PhysicalLength(td.DrillingDiameter.Value.Value);
                        tieBack.CustomVerificationParameters = true;

                        tieBack.HorizontalSpacing = new PhysicalLength(td.HorizontalSpacing.Value.Value);
                        tieBack.Qskin = new PhysicalPressure(td.Qskin.Value.Value);
                        tieBack.AlfaCoefficient = new PhysicalPure(td.AlfaCoefficient.Value.Value);
                        tieBack.Flac_TypicalGroutMovement = new PhysicalLength(td.Flac_TypicalGroutMovement != null ? td.Flac_TypicalGroutMovement.Value.Value : 0.0);


                        //assign the selected section
                        if (td.Section != null)
                        {
                            tieBack.Section = td.Section;
                        }

                        // The tieback's stage-dependent data and its activation are built from
                        // this installation stage, and then the tieback is added to the section's
                        // element list.
                        ServiceLocator.ApplicationService.CurrentStage = designStage;

                        ServiceLocator.TieBackService.CreateTieBackStageDependentData(designStage, tieBack);
                        ServiceLocator.ActivationService.ActivateFromStage(tieBack, designStage);
                        modelSection.StructuralElementList.Add(tieBack);

                        // Walers are generated only when the wizard asks for them and the anchor
                        // row names a waler section.
                        if (wdata.GenerateWalers)
                        {

                            var walerSection = td.WalerSection;
                            if (walerSection != null)
                            {
                                BaseStructuralElement structuralElement = tieBack;
                                // Index 0 is passed because a tieback has only one wall. The waler
                                // then gets fixed settings at the tieback level: a non-inherited
                                // orientation, a pinned-pinned assumption, and zero angle, offsets
                                // and axial force.
                                Waler waler = ServiceLocator.WalerService.CreateDefaultWaler(wall,
                                    ref structuralElement, 0);
                                waler.Section = walerSection;
                                waler.Name = "WALER for tieback " + td.Name;
                                waler.StructuralElement = tieBack;
                                waler.OrientationInherited = false; // se non è ereditato +90 deg di default
                                waler.ParatieAnalysis = true;
                                waler.Angle = new PhysicalAngle(0.0);
                                waler.Alfa1 = 0.0;
                                waler.Alfa2 = 0.0;
                                waler.AxialForce = new PhysicalForce(0.0);
                                waler.CalculationAssumption = Waler.CalculationAssumptionTypeEnum.PINNED_PINNED;
                                waler.Verification = true;

                                waler.Wall = wall;
                                waler.Z = new PhysicalLength(tieBack.Z.Value.Value);



                                waler.IsConnectedToSlaveNode = false;
                                tieBack.Waler = waler;
                                tieBack.HasWaler = true;

                                ServiceLocator.WalerService.CreateWalerStageDependentData(designStage, waler);
                                // Once the waler's stage data exists, its Active flag is copied
                                // from the tieback for every stage of the section, so the waler is
                                // active in exactly the stages where the tieback is.
                                foreach (Stage st in designStage.Parent.StageList)
                                {
                                    designStage.Parent.StageWalerDependentDataDictionary[waler][st].Active =
                                        designStage.Parent.StageTieBackDependentDataDictionary[tieBack][st].Active;
                                }
                                modelSection.StructuralElementList.Add(waler);
                            }
                        }
                    }
                    else
                    {
                        //Create Strut
                        ParatiePlusModel.Model.ModelObject.Strut strut = 
                        ServiceLocator.StrutService.CreateDefaultStrut(walls[0], walls[1]);
                        // With two walls, the anchor row becomes a horizontal strut between the
                        // left and right walls at the anchor level.
                        strut.Z = new PhysicalLength(td.Z.Value.Value);
                        strut.Name = td.Name;


                        strut.Angle = new PhysicalAngle(0.0);
                        // The prestress is always stored as zero or negative, whatever sign was
                        // entered: 150 and -150 both become -150.
                        strut.PreStress = new PhysicalForce(-Math.Abs(td.Preload.Value.Value));
                        strut.HorizontalSpacing = new PhysicalLength(td.HorizontalSpacing.Value.Value);
                        if (td.StrutSection != null)
                        {
                            strut.Section = td.StrutSection;
                        }

                        ServiceLocator.ApplicationService.CurrentStage = designStage;

                        ServiceLocator.StrutService.CreateStrutStageDependentData(designStage, strut);
                        ServiceLocator.ActivationService.ActivateFromStage(strut, designStage);
                        modelSection.StructuralElementList.Add(strut);

                        if (wdata.GenerateWalers)
                        {

                            var walerSection = td.WalerSection;
                            if (walerSection != null)
                            {
                                // One waler is made per wall, created with that wall's index. The
                                // first is stored as Waler with HasLeftWaler and the second as
                                // SecondWaler with HasRightWaler, and each copies the strut's
                                // per-stage Active flags.
                                for (int i = 0; i < stageNWalls; i++)
                                {
                                    BaseStructuralElement structuralElement = strut;

                                    Waler waler = ServiceLocator.WalerService.CreateDefaultWaler(walls[i],
                                       ref structuralElement, i);
                                    waler.Section = walerSection;
                                    waler.Name = sides[i] + "WALER for strut " + td.Name;
                                    waler.StructuralElement = strut;
                                    waler.OrientationInherited = false; // se non è ereditato +90 deg di default
                                    waler.ParatieAnalysis = true;
                                    waler.Alfa1 = 0.0;
                                    waler.Alfa2 = 0.0;
                                    waler.AxialForce = new PhysicalForce(0.0);
                                    waler.CalculationAssumption = Waler.CalculationAssumptionTypeEnum.PINNED_PINNED;
                                    waler.Verification = true;

                                    waler.Wall = walls[i];
                                    waler.Z = new PhysicalLength(strut.Z.Value.Value);

                                    waler.IsConnectedToSlaveNode = false;
                                    if (i < 1)
                                    {
                                        strut.Waler = waler;
                                        strut.HasLeftWaler = true;
                                    }
                                    else
                                    {
                                        strut.SecondWaler = waler;
                                        strut.HasRightWaler = true;
                                    }
                                    ServiceLocator.WalerService.CreateWalerStageDependentData(designStage, waler);
                                    foreach (Stage st in designStage.Parent.StageList)
                                    {
                                        designStage.Parent.StageWalerDependentDataDictionary[waler][st].Active =
                                            designStage.Parent.StageStrutDependentDataDictionary[strut][st].Active;
                                    }
                                    modelSection.StructuralElementList.Add(waler);
                                }
                            }
                        }

                    }
                }
                // Advanced at the end of every iteration, so the next descriptor gets the next
                // stage number.
                stageNumber++;
            }

            // A single nominal design assumption is added once all the stages exist.
            modelSection.DesignAssumptionList.Add(ServiceLocator.DesignAssumptionService.CreateNominalDesignAssumption());

            // Wall elements are created only when He plus Dtoe is positive. Each wall gets one
            // running from max(Ztop_Rwall, Zwt_Rwall) down to the bottom of the excavation (0 to
            // -6 in the earlier example), using the wizard section and activated from the initial
            // stage.
            if (protected_height > 0.0 && parentInitialStage != null)
            {
                for (int i = 0; i < stageNWalls; i++)
                {
                    Wall wall = walls[i];
                    WallElement wallElement = ServiceLocator.WallElementService.CreateDefaultWallElement(wall, null);
                    wallElement.Z = new PhysicalLength(Math.Max(endOfWallPanelElevation, initWallElevation));
                    wallElement.ZMin = new PhysicalLength(bottomOfExcavationElevation);
                    wallElement.Section = wdata.Section;
                    wallElement.Name = sides[i] + " Wall Element";

                    modelSection.StructuralElementList.Add(wallElement);
                    ServiceLocator.ActivationService.CreateNewWallElementActivation(parentInitialStage, wallElement);
                }
            }


            //as the model is now complete, set the correct Analysis stratigraphy
            //users have the possibility to change this manually. This step prepares an optimal structure for this aim.
            SetDefaultAnalysisStratigraphy(modelSection);


            // automatically set model modified
            SetModelModified(true);
            return modelSection;
        }

    }
}
