/*
 * Builds a slope-stability design section from wizard input and returns it, or returns null when
 * the setup cannot be completed. Horizontal lengths are laid out from the wall X to give the
 * section extents. One stage gets a wall trace, a two-part ground profile, a water table and the
 * slip-surface search settings. A second, seismic stage receives copies of the first stage's
 * measures. Wizard values are read in project units, while fixed defaults are written in metres
 * and kN and converted with UomSystem.Convert. The method reads _project and several
 * ServiceLocator services, and it changes
 * ServiceLocator.ApplicationService.CurrentDesignAssumption as a side effect.
 */
using GuiLabs.Undo;
using Clipper2Lib;
using log4net;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Annotations;
using ParatiePlus.Command;
using ParatiePlus.Service.Core;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ParatiePlusModel.Model;
using static System.Net.Mime.MediaTypeNames;
using System.Net.Mail;
using System.Reflection.Metadata;
using System.Xml.Serialization;
using ParatieAnalysis;
using Microsoft.Win32;
using ClosedXML.Excel;
using DocumentFormat.OpenXml.Office2013.Excel;
using ParatiePlus.Service;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Presentation;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Resources;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Runtime;
using System.IO.Compression;
namespace ParatiePlus.Service.Core.Impl
{
    public partial class MainModelService : IMainModelService
    {


        /// <summary>
        /// permette di creare una sezione di design per la creazione del modello di analisi di stabilità del pendio attraverso la procedura guidata
        /// </summary>
        /// <param name="name"> è il nome della sezione di design</param>
        /// <param name="wizmsg">raccoglie eventuali messaggi di errore durante la creazione della sezione di design</param>
        /// <param name="wdata">è un oggetto di tipo SlopeStabWizardData, che contiene tutti i dati necessari alla costruzione dell'analisi </param>
        /// <returns>ritorna la sezione di design (un oggetto di tipo DesignSection)</returns>
        private DesignSection CreateDefaultSlopeStabilityDesignSectionSlope(string name, ref string wizmsg, SlopeStabWizardData wdata)
        {
            // Create new design section

            DesignSection designSection = new DesignSection();
            // Each created model object gets its own id from GuidGenerator, here and for every
            // stage, wall, line part and measure below.
            designSection.Id = GuidGenerator.GenerateNewGuid();
            designSection.Name = name;


            // Section dimension parameters

            // Estraggo i parametri necessari all'analisi
            // in unità del progetto

            // PENDIO: slopeLh, slopeLm, slopeLv, slopeNumB1, slopeNumB2, slopeNumB3
            // punto a quota zero
            double slopeLh = wdata.B1_Slope.Value.Value;
            double slopeLm = wdata.B2_Slope.Value.Value;
            double slopeLv = wdata.B3_Slope.Value.Value;
            // The (int) casts drop the fractional part, so a wizard value of 3.7 gives 3 segments.
            // A count of 0 or 1 adds no intermediate points to the top line.
            int slopeNumB1 = (int)wdata.N1_Slope.Value.Value;
            int slopeNumB2 = (int)wdata.N2_Slope.Value.Value;
            int slopeNumB3 = (int)wdata.N3_Slope.Value.Value;


            // Estraggo i parametri necessari all'analisi
            // in unità del progetto

            // PENDIO: slopeXwall
            // punto a quota zero
            double slopeXwall = wdata.Xwall_Slope.Value.Value;


            // PENDIO: convertiti tutti gli input in coordinate assolute del modello, 
            // considerando come nótò il piede intero del pendio. 
            // Su x non si usano le coordinate per il modello ma i parametri in input,
            // cosi applico i parametri in maniera sequenziale
            double slopeXmin = slopeXwall - slopeLh;
            // The section spans from the left stretch start to the end of the flat right stretch.
            // Example: slopeXwall 10, slopeLh 20, slopeLm 15 and slopeLv 5 give XMin -10 and XMax
            // 30.
            double slopeXmax = slopeXwall + slopeLm + slopeLv;





            double slopeZleft = wdata.Zleft_Slope.Value.Value;
            double slopeZmid = wdata.Zmid_Slope.Value.Value;
            double slopeZright = wdata.Zright_Slope.Value.Value;
            double slopeZwt_left = wdata.Zwtleft_Slope.Value.Value;
            double slopeZwt_right = wdata.Zwtright_Slope.Value.Value;
            double slopeZbase = wdata.Zbase_Slope.Value.Value;

            // zsup is the highest of the three ground elevations. zmax adds 10 m in project units
            // above it, so zleft 5, zmid 1 and zright 9 (metres) give ZMax 19.
            double zsup = Math.Max(slopeZleft, Math.Max(slopeZmid, slopeZright));
            double zmax = zsup + ParatiePlusModel.Model.UomSystem.Convert(new PhysicalLength(10.0), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;

            // The vertical extent runs from the wizard base elevation up to zmax. Nothing here
            // checks that slopeZbase lies below the ground profile.
            designSection.XMin = new PhysicalLength(slopeXmin);
            designSection.XMax = new PhysicalLength(slopeXmax);
            designSection.ZMin = new PhysicalLength(slopeZbase);
            designSection.ZMax = new PhysicalLength(zmax);

            designSection.Axisymm = false;


            // Stratigraphy
            designSection.Stratigraphy = _project.StratigraphyList[0];
            // This indexes the first project stratigraphy and its first soil layer, so either list
            // being empty throws. The layer top is raised to ZMax so it covers the whole section
            // height.
            designSection.Stratigraphy.SoilLayers[0].HorizontalElevation = new PhysicalLength(designSection.ZMax.Value.Value);

            // PENDIO: modifico il terreno
            if (wdata.NaturalSoil_Slope != null)
            {
                // The stratigraphy's own soil is kept when the wizard supplies none.
                designSection.Stratigraphy.SoilLayers[0].Soil = wdata.NaturalSoil_Slope;
            }


            // Proprietà dell'analisi
            designSection.AnalysisProperty = new AnalysisProperty(GuidGenerator.GenerateNewGuid());

            // Mesh spacing is 0.2 m, converted to project units. DeltaMeshSurcharge below uses 0.4
            // m in the same way.
            designSection.AnalysisProperty.DeltaMesh = new PhysicalLength(ParatiePlusModel.Model.UomSystem.Convert(new PhysicalLength(0.2), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);

            designSection.AnalysisProperty.DeltaPhiLeftDrive = new PhysicalPure(0.5);
            designSection.AnalysisProperty.DeltaPhiLeftResist = new PhysicalPure(0.5);
            designSection.AnalysisProperty.DeltaPhiRightDrive = new PhysicalPure(0.5);
            designSection.AnalysisProperty.DeltaPhiRightResist = new PhysicalPure(0.5);
            designSection.AnalysisProperty.MaxIterationNumber = 40;
            designSection.AnalysisProperty.DefaultSubSteps = 1;

            designSection.AnalysisProperty.SolveUntilStageNumber = 0;
            designSection.AnalysisProperty.DeltaMeshSurcharge = new PhysicalLength(ParatiePlusModel.Model.UomSystem.Convert(new PhysicalLength(0.4), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);

            designSection.AnalysisProperty.SlopeContribution = SlopeContributionCalculationMode.SURCHARGE;
            designSection.AnalysisProperty.Arching = false;
            designSection.AnalysisProperty.ArchingMaxPassivePressure = new PhysicalPure(0);
            designSection.AnalysisProperty.ArchingMinActivePressure = new PhysicalPure(0);
            designSection.AnalysisProperty.Alpha_up = new PhysicalPure(0);
            designSection.AnalysisProperty.Alpha_down = new PhysicalPure(0);

            // DESIGN PROPERTY
            // Invoke private method CreateDefaultDesignProperty in the same class
            designSection.DesignProperty = CreateDefaultDesignProperty();
            // ........... fine proprietà dell'analisi

            // Create new stage 
            Stage migratedStage = CreateNewStage(designSection);
            // The first stage is added to the section before it gets its wall, top line and water,
            // which are then set on the same Stage object.
            migratedStage.Name = "Stage 1";
            AddStageToDesignSection(migratedStage, designSection);

            //Create a wall
            Wall wall = new Wall(GuidGenerator.GenerateNewGuid());
            wall.Name = "walltrace";
            wall.X = new PhysicalLength(slopeXwall);
            wall.WallPlacement = WallPlacementEnum.LEFT;
            wall.ExitCosine = new PhysicalPure(1);
            designSection.WallLeft = wall;
            // The wall activation is created for this first stage only. The wall sits at
            // slopeXwall, where the left and right top-line parts meet.
            ServiceLocator.ActivationService.CreateNewWallActivation(migratedStage, wall);

            // Create design assumption
            designSection.DesignAssumptionList.Add(ServiceLocator.DesignAssumptionService.CreateNominalDesignAssumption());
            // The nominal assumption just added becomes the application's current one. This
            // happens before any early return, so it persists even when null is returned.
            ServiceLocator.ApplicationService.CurrentDesignAssumption = designSection.DesignAssumptionList[0];






            // PENDIO: costruisco topline di partenza secondo i dati in input.
            // L'asse delle X è fisso quindi non uso i parametri ma li calcolo coerentemente
            // con il resto del progetto. L'asse delle Z è istanziato con tutta l'analisi

            TopLine topLine = new TopLine(GuidGenerator.GenerateNewGuid());
            topLine.TopLineParts = new System.Collections.Generic.List<TopLinePart>();

            // The left part runs from (slopeXmin, slopeZleft) to (slopeXwall, slopeZmid) in
            // slopeNumB1 equal segments. Example: Lh 20, N1 4, zleft 5 and zmid 1 give steps of 5
            // and -1 and the points (-10,5), (-5,4), (0,3), (5,2), (10,1).
            TopLinePart topLinePartA = new TopLinePart(GuidGenerator.GenerateNewGuid());
            topLinePartA.TopLinePartType = TopLinePartTypeEnum.LEFT;
            topLinePartA.Points = new System.Collections.Generic.List<PointXZ>();
            topLinePartA.Points.Add(new PointXZ(slopeXmin, slopeZleft));

            double xA_cur = slopeXmin;
            double zA_cur = slopeZleft;

            if (slopeNumB1 > 1)
            {
                double xA_step = slopeLh / slopeNumB1;
                double zA_step = (slopeZmid - slopeZleft) / slopeNumB1;

                // This loop adds N1-1 interior points. The final point is appended separately with
                // exact coordinates, so the summed steps cannot drift it off the wall.
                for (int i = 1; i <= slopeNumB1 - 1; i++)
                {
                    xA_cur += xA_step;
                    zA_cur += zA_step;

                    topLinePartA.Points.Add(new PointXZ(xA_cur, zA_cur));
                }
            }

            topLinePartA.Points.Add(new PointXZ(slopeXwall, slopeZmid));

            topLine.TopLineParts.Add(topLinePartA);

            TopLinePart topLinePartB = new TopLinePart(GuidGenerator.GenerateNewGuid());
            topLinePartB.TopLinePartType = TopLinePartTypeEnum.RIGHT;
            topLinePartB.Points = new System.Collections.Generic.List<PointXZ>();
            // The right part starts on the same point that closes the left part, so the profile is
            // continuous at the wall.
            topLinePartB.Points.Add(new PointXZ(slopeXwall, slopeZmid));


            double xB_cur = slopeXwall;
            double zB_cur = slopeZmid;

            if (slopeNumB2 > 1)
            {
                // The middle stretch climbs or drops from slopeZmid to slopeZright over slopeLm in
                // slopeNumB2 segments, built the same way as the left part.
                double xB_step = slopeLm / slopeNumB2;
                double zB_step = (slopeZright - slopeZmid) / slopeNumB2;

                for (int i = 1; i <= slopeNumB2 - 1; i++)
                {
                    xB_cur += xB_step;
                    zB_cur += zB_step;

                    topLinePartB.Points.Add(new PointXZ(xB_cur, zB_cur));
                }
            }

            // The cursor is reset to the exact end of the middle stretch before the last stretch
            // starts from it.
            xB_cur = slopeXwall + slopeLm;
            zB_cur = slopeZright;

            topLinePartB.Points.Add(new PointXZ(xB_cur, zB_cur));


            if (slopeNumB3 > 1)
            {
                double xC_step = slopeLv / slopeNumB3;
                // zC_step is always zero, so every point of the last stretch, including the
                // closing one at slopeXmax, stays at slopeZright.
                double zC_step = (slopeZright - slopeZright) / slopeNumB3;

                for (int i = 1; i <= slopeNumB3 - 1; i++)
                {

                    xB_cur += xC_step;
                    zB_cur += zC_step;

                    topLinePartB.Points.Add(new PointXZ(xB_cur, zB_cur));
                }
            }

            topLinePartB.Points.Add(new PointXZ(slopeXmax, zB_cur));
            topLine.TopLineParts.Add(topLinePartB);

            migratedStage.TopLine = topLine;

            // CutLayers gets only the stage, and it is called after TopLine has been assigned to
            // that stage.
            CutLayers(migratedStage);







            // PENDIO: setto l'inclinazione
            ServiceLocator.TopLineService.SetSlopeAngleForTopLine(migratedStage);







            // PENDIO: costruisco la falda di partenza secondo i dati in input.
            // L'asse delle X è fisso quindi non uso i parametri ma li calcolo coerentemente
            // con il resto del progetto. L'asse delle Z è istanziato con tutta l'analisi

            Water water = new Water(GuidGenerator.GenerateNewGuid());


            // Exact floating-point equality is tested here. Equal levels give a plain two-point
            // horizontal water line across the section, while any difference, however small, takes
            // the seepage branch.
            if (slopeZwt_left == slopeZwt_right)
            {
                water.WaterType = WaterTypeEnum.CUSTOM;

                water.WaterLinePoints = new System.Collections.Generic.List<PointXZ>();
                water.WaterLinePoints.Add(new PointXZ(slopeXmin, slopeZwt_left));
                water.WaterLinePoints.Add(new PointXZ(slopeXmax, slopeZwt_right));
            }
            else
            {
                // se è abilitato il modulo SEEPAGE
                // Filtration
                if (ServiceLocator.UsbKeyLicenseService.CheckModule(LicenseService.SEEPAGE_MODULE))
                {
                    // Unequal levels need a filtration analysis, with separate left and right
                    // water-line elevations and hydrostatic conditions on both side boundaries.
                    water.WaterType = WaterTypeEnum.CUSTOM;

                    water.LiningLeftWall = false;
                    water.LiningRightWall = false;
                    water.ZBalanceLeftBottomFlag = true;
                    water.ZBalanceRightBottomFlag = true;
                    water.SameMiddleWaterLineElevation = false;

                    water.WaterLineParts = new System.Collections.Generic.List<WaterLinePart>();

                    var leftWaterLinePart = new WaterLinePart(GuidGenerator.GenerateNewGuid());

                    leftWaterLinePart.WaterLinePartType = WaterLinePartTypeEnum.LEFT;

                    leftWaterLinePart.Elevation = new PhysicalLength(ParatiePlusModel.Model.UomSystem.Convert(new PhysicalLength(slopeZwt_left), UomSystemEnum.M_KN_S_K, _project.ProjectUom));

                    water.WaterLineParts.Add(leftWaterLinePart);

                    var rightWaterLinePart = new WaterLinePart(GuidGenerator.GenerateNewGuid());

                    rightWaterLinePart.WaterLinePartType = WaterLinePartTypeEnum.RIGHT;

                    rightWaterLinePart.Elevation = new PhysicalLength(ParatiePlusModel.Model.UomSystem.Convert(new PhysicalLength(slopeZwt_right), UomSystemEnum.M_KN_S_K, _project.ProjectUom));

                    water.WaterLineParts.Add(rightWaterLinePart);
                    water.UseFiltrationAnalysis = true;

                    // The filtration mesh uses a 0.5 m line size and a 5 m² maximum element area,
                    // both converted from metres to project units.
                    water.FiltrationProperty.LineMeshSize = new PhysicalLength(ParatiePlusModel.Model.UomSystem.Convert(new PhysicalLength(0.5), UomSystemEnum.M_KN_S_K, _project.ProjectUom));
                    water.FiltrationProperty.MaximumElementArea = new PhysicalArea(ParatiePlusModel.Model.UomSystem.Convert(new PhysicalArea(5), UomSystemEnum.M_KN_S_K, _project.ProjectUom));
                    water.FiltrationProperty.LeftBoundaryCondition = EdgeBoundaryConditionEnum.HYDROSTATIC;
                    water.FiltrationProperty.RightBoundaryCondition = EdgeBoundaryConditionEnum.HYDROSTATIC;

                    water.FiltrationProperty.ZeroPressureOnTopLeft = true;
                    water.FiltrationProperty.ZeroPressureOnTopMiddle = true;
                    water.FiltrationProperty.ZeroPressureOnTopRight = true;

                    water.FiltrationProperty.UseOnlyTriangles = false;
                    water.FiltrationProperty.LineSearch = false;
                }
                else
                {

                    // The message is appended with a newline, so messages already in wizmsg are
                    // kept. The caller must handle the null result, since the partly built section
                    // is dropped.
                    wizmsg = wizmsg + ParatiePlusLocalization.WizardsRes.SeepageNotEnabledInSlope + "\n";

                    return null;

                }
            }

            migratedStage.Water = water;

            // The stage starts with an empty Surcharges object.
            migratedStage.Surcharges = new Surcharges(GuidGenerator.GenerateNewGuid());
            // PENDIO: INSERISCO L'ANALISI DI STABILITà DEL PENDIO
            migratedStage.SlopeStabilityAnalysisProperty = new SlopeStabilityAnalysisProperty(GuidGenerator.GenerateNewGuid(), _project);
            //Per le analisi di stability di scavi e pendii viene inserito un solo stage dove viene valutata soltanto la stabilità generale e non quella della palificata
            migratedStage.SlopeStabilityAnalysisProperty.Active = true;

            // The stability check uses the Bishop method and an iterative grid search for the
            // critical surface. EndIntervalNumber 3 set below is overwritten to 5 further down.
            migratedStage.SlopeStabilityAnalysisProperty.SlopeStabilityMethod = SlopeStabilityMethodTypeEnum.BISHOP;
            migratedStage.SlopeStabilityAnalysisProperty.Nu = new PhysicalPure(0.1);
            migratedStage.SlopeStabilityAnalysisProperty.Mu = new PhysicalPure(0.1);
            migratedStage.SlopeStabilityAnalysisProperty.Constant = new PhysicalPure(1);
            migratedStage.SlopeStabilityAnalysisProperty.DeltaSlice = new PhysicalLength(ParatiePlusModel.Model.UomSystem.Convert(new PhysicalLength(0.5), UomSystemEnum.M_KN_S_K, _project.ProjectUom));
            migratedStage.SlopeStabilityAnalysisProperty.MaxIterationsNumber = new PhysicalPure(100);
            migratedStage.SlopeStabilityAnalysisProperty.CheckSliceBaseVSActivePassiveWedge = false;

            migratedStage.SlopeStabilityAnalysisProperty.EndIntervalNumber = new PhysicalPure(3);
            migratedStage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod = CriticalSurfaceMethodTypeEnum.ITERATIVE_SEARCH_GRID;

            // The trial circle centre is placed above the end of the middle stretch. Example: Lm
            // 15, zmid 1 and zright 9 give centre z 1 + (-8)(0.25) = -1 and radius sqrt(64+225) =
            // 17, so MinR is 17 and MaxR is 25.5.
            double sliprRxCenter = slopeXwall + slopeLm;
            double sliprRzCenter = slopeZmid + (slopeZmid - slopeZright) * 0.25;
            double sliprR = Math.Sqrt(Math.Pow(slopeZmid - slopeZright, 2) + Math.Pow(slopeLm, 2));

            migratedStage.SlopeStabilityAnalysisProperty.X = new PhysicalLength(sliprRxCenter);
            migratedStage.SlopeStabilityAnalysisProperty.Z = new PhysicalLength(sliprRzCenter);
            migratedStage.SlopeStabilityAnalysisProperty.MinR = new PhysicalLength(sliprR);
            migratedStage.SlopeStabilityAnalysisProperty.MaxR = new PhysicalLength(sliprR * 1.5);
            // The value 10 set here is replaced by 5 a few lines below.
            migratedStage.SlopeStabilityAnalysisProperty.RadiusNumber = new PhysicalPure(10);
            migratedStage.SlopeStabilityAnalysisProperty.GridDensity = new PhysicalPure(5);
            migratedStage.SlopeStabilityAnalysisProperty.IntervalRadiusNumber = new PhysicalPure(5);
            // Both radius caps are 50 m, converted to project units.
            migratedStage.SlopeStabilityAnalysisProperty.MaxRadius = new PhysicalLength(ParatiePlusModel.Model.UomSystem.Convert(new PhysicalLength(50), UomSystemEnum.M_KN_S_K, _project.ProjectUom));
            migratedStage.SlopeStabilityAnalysisProperty.MaxRadiusGrid = new PhysicalLength(ParatiePlusModel.Model.UomSystem.Convert(new PhysicalLength(50), UomSystemEnum.M_KN_S_K, _project.ProjectUom));
            migratedStage.SlopeStabilityAnalysisProperty.MaxNumberOfPolylineSurfaces = new PhysicalPure(20);

            //Impostazione linee di scorrimento poligonali
            double ptAX = slopeXwall;
            double ptAZ = slopeZmid;
            // ptAX equals slopeXwall, so the "scope" and "toe" centres share the same x at 0.8 of
            // the middle stretch.
            double ptCenterXScopeWall = slopeXwall + 0.8 * slopeLm;
            double ptCenterZScopeWall = ptAZ + 0.9 * (slopeZleft - ptAZ);
            double ptCenterXToeWall = ptAX + 0.8 * slopeLm;
            double ptCenterZToeWall = ptAZ + 0.3 * (slopeZleft - ptAZ);

            // Points A to D form an axis-aligned rectangle between the wall and 0.8·Lm. Example:
            // xwall 10, Lm 15, zleft 5 and zmid 1 give A(22,4.6), B(10,4.6), C(10,2.2) and
            // D(22,2.2).
            migratedStage.SlopeStabilityAnalysisProperty.PointA = new PointXZ(ptCenterXScopeWall, ptCenterZScopeWall);
            migratedStage.SlopeStabilityAnalysisProperty.PointB = new PointXZ(ptAX, ptCenterZScopeWall);
            migratedStage.SlopeStabilityAnalysisProperty.PointC = new PointXZ(ptAX, ptCenterZToeWall);
            migratedStage.SlopeStabilityAnalysisProperty.PointD = new PointXZ(ptCenterXToeWall, ptCenterZToeWall);

            // The polyline grid list starts empty.
            migratedStage.SlopeStabilityAnalysisProperty.PolylinePointGrids = new System.Collections.Generic.List<PointGrid>();

            //Impostazione griglia di punti per analisi di scivolamento circolare
            migratedStage.SlopeStabilityAnalysisProperty.RadiusNumber = new PhysicalPure(5);
            // These values replace the earlier RadiusNumber of 10 and EndIntervalNumber of 3.
            migratedStage.SlopeStabilityAnalysisProperty.RadiusNumberGrid = new PhysicalPure(8);
            migratedStage.SlopeStabilityAnalysisProperty.StartIntervalNumber = new PhysicalPure(5);
            migratedStage.SlopeStabilityAnalysisProperty.EndIntervalNumber = new PhysicalPure(5);

            // deltaX is one metre expressed in project units, and the interval offsets below are
            // multiples of it.
            double deltaX = ParatiePlusModel.Model.UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;

            // The left entry interval spans 5 m to 0.5 m before the wall, and the right exit
            // interval spans from the end of the middle stretch to 4.5 m beyond it. With xwall 10
            // and Lm 15 in metres, the intervals are [5, 9.5] and [25, 29.5].
            migratedStage.SlopeStabilityAnalysisProperty.XStartIntervalLeft = new PhysicalLength(slopeXwall - 5 * deltaX);
            migratedStage.SlopeStabilityAnalysisProperty.XEndIntervalLeft = new PhysicalLength(slopeXwall - 0.5 * deltaX);
            migratedStage.SlopeStabilityAnalysisProperty.XStartIntervalRight = new PhysicalLength(slopeXwall + slopeLm);
            migratedStage.SlopeStabilityAnalysisProperty.XEndIntervalRight = new PhysicalLength(slopeXwall + slopeLm + 4.5 * deltaX);





            // Create analysis straigraphy
            // Invoke method SetDefaultAnalysisStratigraphy in the same class
            designSection.AnalysisStratigraphy = new AnalysisStratigraphy(GuidGenerator.GenerateNewGuid());
            // The analysis stratigraphy is filled only after the first stage has been added to the
            // section.
            SetDefaultAnalysisStratigraphy(designSection);



            // mi costruisco lo stage sismico
            // Create new stage 
            Stage seismicStage = CreateNewStage(designSection, 1);
            // The seismic stage is named after the first one, giving "Stage 1 Seismic".
            seismicStage.Name = migratedStage.Name + " Seismic";

            // Each measure of the first stage is rebuilt with a new id, new point objects and the
            // same type and height, then added through MeasureService. If the list is empty,
            // nothing is copied.
            foreach (var measure in migratedStage.MeasureList)
            {
                var m = new ParatiePlusModel.Model.ModelObject.Measure(GuidGenerator.GenerateNewGuid());

                m.FirstPoint = new PointXZ(measure.FirstPoint);
                m.SecondPoint = new PointXZ(measure.SecondPoint);
                m.MeasureType = measure.MeasureType;
                m.Height = new PhysicalLength(measure.Height.Value.Value);



                ServiceLocator.MeasureService.AddMeasureToStage(seismicStage, m);

            }

            // The seismic stage is added after its measures, so the section holds two stages when
            // it is returned.
            AddStageToDesignSection(seismicStage, designSection);


            return designSection;

        }
    }
}
