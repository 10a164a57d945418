/*
 * Builds a default levee slope-stability design section from the wizard's SlopeStabWizardData, or
 * returns null with a message. Wizard widths, heights and levels set the section bounds, soil
 * layers, a symmetric levee ground line centred on the wall trace and the water conditions. Fixed
 * defaults are given in metres and converted to project units. A Bishop stability setup is then
 * added to a first stage, with a grid centre and polyline box taken from the slope elevations, and
 * a second seismic stage gets a new measure for each measure of the first. Service-locator state
 * is changed along the way, including the current design assumption.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

using ParatiePlus.Util;
using ParatiePlus.TransferObject;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model.ModelObject;
using System.Linq.Expressions;
using log4net;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class MainModelService : IMainModelService
    {

        /// <summary>
        /// Returns the new section, or null when the river and land-side water levels differ and
        /// the seepage module is not licensed. In that case a line is appended to wizmsg. Changes
        /// already made through ServiceLocator before that return are not undone.
        /// </summary>
        private DesignSection CreateDefaultSlopeStabilityDesignSectionLevee(string name, ref string wizmsg,SlopeStabWizardData wdata)
        {
            #region Geometry


            // The section gets a fresh id. Every child object created below also gets its own
            // generated id.
            DesignSection designsection = new DesignSection();
            designsection.Id = GuidGenerator.GenerateNewGuid();
            designsection.Name = name;

            // input

            double B1_levee = (double)wdata.B1_Levee.Value;
            // Wizard quantities are unwrapped to plain doubles and used directly as project-unit
            // values. Only the fixed constants further down go through UomSystem.Convert.
            double B2_levee = (double)wdata.B2_Levee.Value;
            double B3_levee = (double)wdata.B3_Levee.Value;
            double B4_levee = (double)wdata.B4_Levee.Value;
            double Briver_levee = (double)wdata.Briver_Levee.Value;
            double Bside_levee = (double)wdata.Bside_Levee.Value;
            double Hside_levee = (double)wdata.Hside_Levee.Value;
            double H1_levee = (double)wdata.H1_Levee.Value;
            double H2_levee = (double)wdata.H2_Levee.Value;
            double Bplane_levee = (double)wdata.Bplane_Levee.Value;
            double Xwall_levee = wdata.Xwall_Levee.Value.Value;

            // output
            double xmin, xmax;

            // The section spans the river-side berm and bank, then half the levee base to the
            // left, and half the base plus the land-side plain to the right. With Xwall 0, Briver
            // 10, Bside 6, B1 30 and Bplane 20, xmin is -31 and xmax is 35.
            xmin = Xwall_levee - Briver_levee - Bside_levee - B1_levee / 2;
            xmax = Xwall_levee + B1_levee / 2 + Bplane_levee;

            double z1 = (double)wdata.Zleft_Slope.Value;
            double z2 = (double)wdata.Zmid_Slope.Value;
            double z3 = (double)wdata.Zright_Slope.Value;

            double ztoprivdike, ztoplevee, zlevee, zbase;
            ztoprivdike = (double)wdata.Zwtriver_Levee.Value;
            ztoplevee = (double)wdata.Zwtplane_Levee.Value;
            zlevee = (double)wdata.Zplane_Levee.Value;
            zbase = (double)wdata.Zbase_Levee.Value;
            // The top bound must clear the levee crest (zlevee + H1 + H2) and both water levels.
            // For example, a crest at 18 with water at 12 and 15 gives localmax 18.
            double localmax = Math.Max(zlevee + H1_levee + H2_levee, Math.Max(ztoprivdike, ztoplevee));
            double addelevation = 0.0;
            // A fixed 10 m margin, converted from M_KN_S_K to project units, is added above the
            // highest of these. With the example above, zmax is 28 in a metre-based project.
            addelevation = (double)UomSystem.Convert(new PhysicalLength(10), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;
            double zmax = localmax + addelevation;

            designsection.XMin = new PhysicalLength(xmin);
            designsection.XMax = new PhysicalLength(xmax);
            designsection.ZMin = new PhysicalLength(zbase);
            designsection.ZMax = new PhysicalLength(zmax);
            designsection.Axisymm = false;
            // Assumes the project has at least one stratigraphy, and that it has a second soil
            // layer when a natural soil is chosen. The first layer's top is raised to ZMax so the
            // levee soil fills everything above the next layer.
            designsection.Stratigraphy = _project.StratigraphyList[0];
            designsection.Stratigraphy.SoilLayers[0].HorizontalElevation = new PhysicalLength(designsection.ZMax.Value);
            if (wdata.LeveeSoil_Levee != null)
            {
                designsection.Stratigraphy.SoilLayers[0].Soil = wdata.LeveeSoil_Levee;
            }
            // The second layer starts at the ground level zlevee, so the levee body above it takes
            // the levee soil. If no natural soil is given, that layer keeps its existing soil and
            // elevation.
            if (wdata.NaturalSoil_Levee != null)
            {
                designsection.Stratigraphy.SoilLayers[1].Soil = wdata.NaturalSoil_Levee;
                designsection.Stratigraphy.SoilLayers[1].HorizontalElevation = new PhysicalLength(zlevee);
            }

            #endregion

            #region Analysis Property

            designsection.AnalysisProperty = new AnalysisProperty(ParatiePlusModel.Model.GuidGenerator.GenerateNewGuid());

            // Mesh sizes of 0.2 m and 0.4 m are converted to project units. The remaining analysis
            // settings are fixed pure numbers or flags.
            designsection.AnalysisProperty.DeltaMesh = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.2), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            designsection.AnalysisProperty.DeltaPhiLeftDrive = new PhysicalPure(0.5);
            designsection.AnalysisProperty.DeltaPhiLeftResist = new PhysicalPure(0.5);
            designsection.AnalysisProperty.DeltaPhiRightDrive = new PhysicalPure(0.5);
            designsection.AnalysisProperty.DeltaPhiRightResist = new PhysicalPure(0.5);
            designsection.AnalysisProperty.MaxIterationNumber = 40;
            designsection.AnalysisProperty.DefaultSubSteps = 1;
            designsection.AnalysisProperty.SolveUntilStageNumber = 0;
            designsection.AnalysisProperty.DeltaMeshSurcharge = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.4), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            designsection.AnalysisProperty.SlopeContribution = SlopeContributionCalculationMode.SURCHARGE;
            designsection.AnalysisProperty.Arching = false;
            designsection.AnalysisProperty.ArchingMaxPassivePressure = new PhysicalPure(0);
            designsection.AnalysisProperty.ArchingMinActivePressure = new PhysicalPure(0);
            designsection.AnalysisProperty.Alpha_up = new PhysicalPure(0);
            designsection.AnalysisProperty.Alpha_down = new PhysicalPure(0);
            designsection.DesignProperty = CreateDefaultDesignProperty();
            #endregion

            #region Stage
            // The stage is added to the section before its ground line, water and surcharges are
            // assigned. Those are set on the same stage object afterwards.
            var slopestage = CreateNewStage(designsection); //NewStage
            slopestage.Name = "Stage 1";
            AddStageToDesignSection(slopestage, designsection);

            #endregion

            #region Walltrace

            // The wall trace is placed at the levee centreline Xwall. The ground line below splits
            // into its left and right parts at this x.
            Wall trace = new Wall(ParatiePlusModel.Model.GuidGenerator.GenerateNewGuid());
            trace.Name = "walltrace";
            trace.X = new PhysicalLength(Xwall_levee);
            trace.WallPlacement = WallPlacementEnum.LEFT;
            trace.ExitCosine = new PhysicalPure(1.0);

            designsection.WallLeft = trace;
            // Registers an activation of the trace in the first stage.
            ServiceLocator.ActivationService.CreateNewWallActivation(slopestage, trace);


            #endregion

            #region DA

            designsection.DesignAssumptionList.Add(ServiceLocator.DesignAssumptionService.CreateNominalDesignAssumption());
            // Sets the application-wide current design assumption to the one just added. This
            // happens even if the method later returns null.
            ServiceLocator.ApplicationService.CurrentDesignAssumption = designsection.DesignAssumptionList[0];

            #endregion

            #region Topline

            // The ground line is built from the river side, at xmin, towards the land side, at
            // xmax. Each point reuses the running xt and zt values.
            TopLine groundsurface = new TopLine(ParatiePlusModel.Model.GuidGenerator.GenerateNewGuid());
            groundsurface.TopLineParts = new List<TopLinePart>();

            // left

            TopLinePart slopeLeft = new TopLinePart(ParatiePlusModel.Model.GuidGenerator.GenerateNewGuid());
            slopeLeft.TopLinePartType = TopLinePartTypeEnum.LEFT;
            slopeLeft.Points = new List<PointXZ>();

            // Starts at the riverbed, Hside below the ground level. The riverbed runs Briver
            // horizontally, then the bank climbs Hside over Bside, which brings zt back to zlevee
            // at x = Xwall - B1/2, the levee toe.
            double xt = xmin;
            double zt = zlevee - Hside_levee;

            slopeLeft.Points.Add(new PointXZ(xt, zt)); // 0
            xt += Briver_levee;
            slopeLeft.Points.Add(new PointXZ(xt, zt)); // 1
            xt += Bside_levee;
            zt += Hside_levee;
            slopeLeft.Points.Add(new PointXZ(xt, zt)); // 2
            // The levee profile uses half-widths about Xwall. It rises H1 to the B2 edge, runs
            // flat to the B3 edge, then rises H2 to the B4 crest edge.
            xt = Xwall_levee - B2_levee / 2;
            zt += H1_levee;
            slopeLeft.Points.Add(new PointXZ(xt, zt)); // 3
            xt = Xwall_levee - B3_levee / 2;
            slopeLeft.Points.Add(new PointXZ(xt, zt)); // 4
            xt = Xwall_levee - B4_levee / 2;
            zt += H2_levee;
            slopeLeft.Points.Add(new PointXZ(xt, zt)); // 5
            // Point 6 sits at the centreline on the crest, zlevee + H1 + H2. The right part starts
            // from this same xt and zt, so both parts meet there.
            xt = Xwall_levee;
            slopeLeft.Points.Add(new PointXZ(xt, zt)); // 6

            groundsurface.TopLineParts.Add(slopeLeft);

            // right

            TopLinePart slopeRight = new TopLinePart(ParatiePlusModel.Model.GuidGenerator.GenerateNewGuid());
            slopeRight.TopLinePartType = TopLinePartTypeEnum.RIGHT;
            slopeRight.Points = new List<PointXZ>();

            slopeRight.Points.Add(new PointXZ(xt, zt)); //6
            xt = Xwall_levee + B4_levee / 2;
            slopeRight.Points.Add(new PointXZ(xt, zt)); //7
            xt = Xwall_levee + B3_levee / 2;
            // The right side mirrors the left. It drops H2 between the B4 and B3 edges, and runs
            // flat to the B2 edge.
            zt += -H2_levee;
            slopeRight.Points.Add(new PointXZ(xt, zt)); //8
            xt = Xwall_levee + B2_levee / 2;
            slopeRight.Points.Add(new PointXZ(xt, zt)); //9
            xt = Xwall_levee + B1_levee / 2;
            // zt is reset to zlevee rather than lowered by H1, so the land-side toe at Xwall +
            // B1/2 lands exactly on the ground level. The plain then runs flat to xmax.
            zt = zlevee;
            slopeRight.Points.Add(new PointXZ(xt, zt)); //10
            slopeRight.Points.Add(new PointXZ(xmax, zt)); //11

            groundsurface.TopLineParts.Add(slopeRight);

            slopestage.TopLine = groundsurface;

            // Called only after the ground line is set on the stage, so it works with the finished
            // profile. The slope angles are set from the stage just after.
            CutLayers(slopestage);

            ServiceLocator.TopLineService.SetSlopeAngleForTopLine(slopestage);

            #endregion

            #region Water

            Water water = new Water(ParatiePlusModel.Model.GuidGenerator.GenerateNewGuid());

            // Equal levels need only a single flat custom water line across the whole section.
            // Different levels need the seepage module.
            if (ztoprivdike == ztoplevee)
            {
                water.WaterType = WaterTypeEnum.CUSTOM;
                water.WaterLinePoints = new List<PointXZ>();

                water.WaterLinePoints.Add(new PointXZ(xmin, ztoprivdike));
                water.WaterLinePoints.Add(new PointXZ(xmax, ztoplevee));
            }
            else
            {
                // With the module, separate left and right water line elevations drive a
                // filtration analysis.
                if (ServiceLocator.UsbKeyLicenseService.CheckModule(LicenseService.SEEPAGE_MODULE))
                {
                    water.WaterType = WaterTypeEnum.CUSTOM;
                    water.LiningLeftWall = false;
                    water.LiningRightWall = false;
                    water.ZBalanceLeftBottomFlag = true;
                    water.ZBalanceRightBottomFlag = true;
                    water.SameMiddleWaterLineElevation = false;

                    water.WaterLineParts = new List<WaterLinePart>();

                    WaterLinePart wlleft = new WaterLinePart(ParatiePlusModel.Model.GuidGenerator.GenerateNewGuid());
                    wlleft.WaterLinePartType = WaterLinePartTypeEnum.LEFT;
                    // The wizard levels are already in project units, as the geometry above and
                    // the single water line are, so they are used as they are.
                    wlleft.Elevation = new PhysicalLength(ztoprivdike);
                    water.WaterLineParts.Add(wlleft);

                    WaterLinePart wlright = new WaterLinePart(ParatiePlusModel.Model.GuidGenerator.GenerateNewGuid());
                    wlright.WaterLinePartType = WaterLinePartTypeEnum.RIGHT;
                    wlright.Elevation = new PhysicalLength(ztoplevee);
                    water.WaterLineParts.Add(wlright);

                    water.UseFiltrationAnalysis = true;

                    water.FiltrationProperty.LineMeshSize = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.5), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
                    water.FiltrationProperty.MaximumElementArea = new PhysicalArea(UomSystem.Convert(new PhysicalArea(5), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
                    water.FiltrationProperty.LeftBoundaryCondition = EdgeBoundaryConditionEnum.HYDROSTATIC;
                    // The river side uses a hydrostatic edge condition and the land side a
                    // symmetric one. Zero pressure is set on all three top zones.
                    water.FiltrationProperty.RightBoundaryCondition = EdgeBoundaryConditionEnum.SYMMETRIC;
                    water.FiltrationProperty.ZeroPressureOnTopLeft = true;
                    water.FiltrationProperty.ZeroPressureOnTopMiddle = true;
                    water.FiltrationProperty.ZeroPressureOnTopRight = true;
                    water.FiltrationProperty.UseOnlyTriangles = false;
                    water.FiltrationProperty.LineSearch = false;
                }
                else
                {
                    // wizmsg is passed by reference, so messages from successive calls pile up,
                    // one per line.
                    wizmsg += WizardsRes.SeepageNotEnabledInSlope + "\n";
                    return null;
                }

                #endregion

            }

            // Both the equal-level and seepage branches reach here with a water object. The
            // non-licensed branch has already returned.
            slopestage.Water = water;
            slopestage.Surcharges = new Surcharges(GuidGenerator.GenerateNewGuid());
            #region Stability1

            #region SlopeStabilityAnalysisProperty

            // The stability settings use the Bishop method. Its fixed factors, slice width and
            // iteration limit are set just below.
            slopestage.SlopeStabilityAnalysisProperty = new SlopeStabilityAnalysisProperty(GuidGenerator.GenerateNewGuid(), _project);

            // basic
            slopestage.SlopeStabilityAnalysisProperty.Active = true;
            slopestage.SlopeStabilityAnalysisProperty.SlopeStabilityMethod = SlopeStabilityMethodTypeEnum.BISHOP;
            slopestage.SlopeStabilityAnalysisProperty.Nu = new PhysicalPure(0.1);
            slopestage.SlopeStabilityAnalysisProperty.Mu = new PhysicalPure(0.1);
            slopestage.SlopeStabilityAnalysisProperty.Constant = new PhysicalPure(1);
            slopestage.SlopeStabilityAnalysisProperty.DeltaSlice = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.5), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            slopestage.SlopeStabilityAnalysisProperty.MaxIterationsNumber = new PhysicalPure(100);
            slopestage.SlopeStabilityAnalysisProperty.CheckSliceBaseVSActivePassiveWedge = false;
            slopestage.SlopeStabilityAnalysisProperty.EndIntervalNumber = new PhysicalPure(3);

            // critical obj
            slopestage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod = CriticalSurfaceMethodTypeEnum.ITERATIVE_SEARCH_GRID;
            // The search grid centre sits B2 to the right of the wall. It is raised a quarter of
            // the z2–z3 drop above z2.
            double xslope, zslope, Rslope;
            xslope = Xwall_levee + B2_levee;
            zslope = z2 + (z2 - z3) * 0.25;
            // The minimum radius is the diagonal over B2 and the z2–z3 drop, and the maximum
            // radius is 1.5 times that. For example, z2 10, z3 7 and B2 4 give a centre z of
            // 10.75, MinR 5 and MaxR 7.5.
            Rslope = Math.Sqrt(Math.Pow(z2 - z3, 2) + Math.Pow(B2_levee, 2));

            slopestage.SlopeStabilityAnalysisProperty.X = new PhysicalLength(xslope);
            slopestage.SlopeStabilityAnalysisProperty.Z = new PhysicalLength(zslope);
            slopestage.SlopeStabilityAnalysisProperty.MinR = new PhysicalLength(Rslope);
            slopestage.SlopeStabilityAnalysisProperty.MaxR = new PhysicalLength(Rslope * 1.5);
            slopestage.SlopeStabilityAnalysisProperty.RadiusNumber = new PhysicalPure(10);
            slopestage.SlopeStabilityAnalysisProperty.GridDensity = new PhysicalPure(5);
            slopestage.SlopeStabilityAnalysisProperty.IntervalRadiusNumber = new PhysicalPure(5);
            slopestage.SlopeStabilityAnalysisProperty.MaxRadius = new PhysicalLength(UomSystem.Convert(new PhysicalLength(50), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            slopestage.SlopeStabilityAnalysisProperty.MaxRadiusGrid = new PhysicalLength(UomSystem.Convert(new PhysicalLength(50), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);

            // character obj
            slopestage.SlopeStabilityAnalysisProperty.MaxNumberOfPolylineSurfaces = new PhysicalPure(20);

            // The polyline search box spans from the wall to 0.8 × B2 right of it, between 30% and
            // 90% of the rise from z2 to z1. For example, z1 14 and z2 10 give a top at 13.6 and a
            // bottom at 11.2.
            double zp, dzp;
            zp = z2;
            dzp = z1 - z2;

            double ptaX = Xwall_levee + 0.8 * B2_levee;
            double ptaZ = zp + dzp * 0.9;
            double ptbX = Xwall_levee;
            double ptbZ = zp + dzp * 0.9;
            double ptcX = Xwall_levee;
            double ptcZ = zp + dzp * 0.3;
            double ptdX = Xwall_levee + 0.8 * B2_levee;
            double ptdZ = zp + dzp * 0.3;


            slopestage.SlopeStabilityAnalysisProperty.PointA = new PointXZ(ptaX, ptaZ);
            slopestage.SlopeStabilityAnalysisProperty.PointB = new PointXZ(ptbX, ptbZ);
            slopestage.SlopeStabilityAnalysisProperty.PointC = new PointXZ(ptcX, ptcZ);
            slopestage.SlopeStabilityAnalysisProperty.PointD = new PointXZ(ptdX, ptdZ);
            slopestage.SlopeStabilityAnalysisProperty.PolylinePointGrids = new List<PointGrid>();
            slopestage.SlopeStabilityAnalysisProperty.RadiusNumber = new PhysicalPure(5);
            slopestage.SlopeStabilityAnalysisProperty.RadiusNumberGrid = new PhysicalPure(8);
            slopestage.SlopeStabilityAnalysisProperty.StartIntervalNumber = new PhysicalPure(5);
            slopestage.SlopeStabilityAnalysisProperty.EndIntervalNumber = new PhysicalPure(5);

            // A 1 m length is converted so the interval offsets below stay physical metres in any
            // project unit system.
            var sliceM = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1.00), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            double slicer = (double)sliceM.Value;

            // The left interval runs from 5 m to 0.5 m before the wall. The right interval starts
            // B2 past the wall and extends 4.5 m further.
            slopestage.SlopeStabilityAnalysisProperty.XStartIntervalLeft = new PhysicalLength(Xwall_levee - 5 * slicer);
            slopestage.SlopeStabilityAnalysisProperty.XEndIntervalLeft = new PhysicalLength(Xwall_levee - 0.5 * slicer);
            slopestage.SlopeStabilityAnalysisProperty.XStartIntervalRight = new PhysicalLength(Xwall_levee + B2_levee);
            slopestage.SlopeStabilityAnalysisProperty.XEndIntervalRight = new PhysicalLength(Xwall_levee + B2_levee + 4.5 * slicer);


            #endregion
            #region Analysis Stratigraphy

            // Needs the first stage, with its ground line and stability setup, already in place
            // before the default analysis stratigraphy is applied.
            designsection.AnalysisStratigraphy = new AnalysisStratigraphy(GuidGenerator.GenerateNewGuid());
            SetDefaultAnalysisStratigraphy(designsection);

            #endregion
            #endregion

            #region Stability2
            #region Stage2
            // The seismic stage is named after the first stage. It gets a new measure for each
            // measure of the first stage, built from that measure's points, type and height and
            // added through MeasureService.
            var seismicStage = CreateNewStage(designsection, 1);
            seismicStage.Name = slopestage.Name + " Seismic";
            foreach (var m in slopestage.MeasureList)
            {
                var newmeasure = new Measure(ParatiePlusModel.Model.GuidGenerator.GenerateNewGuid()) { FirstPoint = new PointXZ(m.FirstPoint), SecondPoint = new PointXZ(m.SecondPoint), MeasureType = m.MeasureType, Height = new PhysicalLength(m.Height.Value) };
                ServiceLocator.MeasureService.AddMeasureToStage(seismicStage, newmeasure);
            }
            AddStageToDesignSection(seismicStage, designsection);

            #endregion
            #endregion

            // The returned section holds the static stage and the seismic stage. It has one
            // nominal design assumption and the wall trace on the left.
            return designsection;
        }
    }
}
