/*
 * Builds a design section for checking the stability of an embankment slope. Its dimensions come
 * either from built-in defaults, written in metres and converted to the project's length unit, or
 * from the values a slope stability wizard collected. These dimensions set the section limits, the
 * soil layer elevations, a two-part top line whose right part traces crest, slope and toe, the
 * dimension measures, a flat water table and the search ranges for Bishop slip circles. Two stages
 * are added: the main stage carries all of this, and a later seismic stage receives copies of the
 * main stage's measures. The application's current design assumption is changed as a side effect.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class MainModelService : IMainModelService
    {
        /// <summary>
        /// Returns the new section, named after name. With wdata null every dimension comes from
        /// defaults. Otherwise all eleven wizard dimensions are used as given. The project needs at
        /// least one stratigraphy with at least one soil layer, because element zero of each list
        /// is accessed directly.
        /// </summary>
        private DesignSection CreateDefaultSlopeStabilityDesignSectionEmbankement(string name, ref string wizmsg, SlopeStabWizardData? wdata = null)
        {
            var ds = new DesignSection
            {
                Id = GuidGenerator.GenerateNewGuid(),
                Name = name
            };

            // se non è stata passata la struttura dati per la creazione inizializza i valori di default
            double Xmin_Embk;
            // X grows to the right and Z upward, since the toe lies at Ztop minus H1. B1 and H1
            // are the run and drop of the first slope. B3 is a flat berm after it, and B2 and H2
            // are the run and drop of a second slope.
            double Xmax_Embk;
            double Xwall_Embk;
            double Ztop_Embk;
            double Zwt_Embk;
            double Zbase_Embk;
            double H1_Embk;
            double B1_Embk;
            double H2_Embk;
            double B2_Embk;
            double B3_Embk;

            if (wdata == null)
            {
                // The defaults give a section 100 m wide with the crest at -10 m and both water
                // table and base at -50 m. The single slope is 6 m high over a 9 m run, and the
                // zero berm and second slope drop out of the profile below.
                Xmin_Embk = UomSystem.Convert(new PhysicalLength(-50), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;
                Xmax_Embk = UomSystem.Convert(new PhysicalLength(50), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;
                Ztop_Embk = UomSystem.Convert(new PhysicalLength(-10), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;
                Zwt_Embk = UomSystem.Convert(new PhysicalLength(-50), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;
                Zbase_Embk = UomSystem.Convert(new PhysicalLength(-50), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;
                H1_Embk = UomSystem.Convert(new PhysicalLength(6), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;
                B1_Embk = UomSystem.Convert(new PhysicalLength(9), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;
                H2_Embk = UomSystem.Convert(new PhysicalLength(0), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;
                B2_Embk = UomSystem.Convert(new PhysicalLength(0), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;
                B3_Embk = UomSystem.Convert(new PhysicalLength(0), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;

                // The wall trace sits midway between the limits: -50 + (50 - (-50)) / 2 = 0 with
                // the defaults.
                Xwall_Embk = Xmin_Embk + ((Xmax_Embk - Xmin_Embk) / 2.0);
            }
            else
            {
                // Each wizard dimension is read without a null check, so the wizard must fill all
                // of them, including those that a simple embankment then ignores.
                Xmin_Embk = wdata.Xmin_Embk.Value!.Value;
                Xmax_Embk = wdata.Xmax_Embk.Value!.Value;
                Xwall_Embk = wdata.Xwall_Embk.Value!.Value;
                Ztop_Embk = wdata.Ztop_Embk.Value!.Value;
                Zwt_Embk = wdata.Zwt_Embk.Value!.Value;
                Zbase_Embk = wdata.Zbase_Embk.Value!.Value;
                H1_Embk = wdata.H1_Embk.Value!.Value;
                B1_Embk = wdata.B1_Embk.Value!.Value;
                H2_Embk = wdata.H2_Embk.Value!.Value;
                B2_Embk = wdata.B2_Embk.Value!.Value;
                B3_Embk = wdata.B3_Embk.Value!.Value;

                // A simple embankment has one slope only. Zeroing the berm and second slope makes
                // the B3 and H2 branches below skip, and keeps them out of the widths used for
                // limits and slip-circle ranges.
                if (wdata.Wizard == SlopeStabWizardEnum.SIMPLE_EMBANKMENT)
                {
                    H2_Embk = 0;
                    B2_Embk = 0;
                    B3_Embk = 0;
                }

            }

            // distanza_da_crest becomes the section's upper limit, 10 m (converted) above the
            // crest, which leaves headroom above the embankment; with defaults -10 + 10 = 0.
            double Zcrest_Embk = Ztop_Embk;
            double distanza_da_crest = Zcrest_Embk;
            distanza_da_crest += UomSystem.Convert(new PhysicalLength(10), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;

            // aggiorno i limiti
            Xmax_Embk = Math.Max(Xmax_Embk, Xwall_Embk + B1_Embk + B2_Embk + B3_Embk);

            // Xmax was just widened so that the right edge never falls inside the profile.
            // Defaults give max(50, 0 + 9 + 0 + 0) = 50, while a wall at 45 with B1 = 9 would push
            // it to 54.
            ds.XMin = new PhysicalLength(Xmin_Embk);
            ds.XMax = new PhysicalLength(Xmax_Embk);
            ds.ZMin = new PhysicalLength(Zbase_Embk);
            ds.ZMax = new PhysicalLength(distanza_da_crest);
            ds.Axisymm = false;

            // The top soil layer starts at the section's upper limit, and a top soil chosen in the
            // wizard replaces that layer's soil.
            ds.Stratigraphy = _project.StratigraphyList![0];
            ds.Stratigraphy.SoilLayers[0].HorizontalElevation = new PhysicalLength(ds.ZMax.Value!.Value);

            if(wdata?.TopSoil_Embk != null)
            {
                ds.Stratigraphy.SoilLayers[0].Soil = wdata.TopSoil_Embk;
            }

            // With a second layer, its top is placed at the embankment foot, Ztop - H1 - H2 (-16
            // with defaults), so the first layer forms the embankment body. A one-layer
            // stratigraphy keeps a single soil.
            if (ds.Stratigraphy.SoilLayers!.Count > 1)
            {
                ds.Stratigraphy.SoilLayers[1].HorizontalElevation = new PhysicalLength(Ztop_Embk - H1_Embk - H2_Embk);
                if (wdata?.BottomSoil_Embk != null)
                {
                    ds.Stratigraphy.SoilLayers[1].Soil = wdata.BottomSoil_Embk;
                }
            }


            double deltaMesh, deltaMeshSurcharge;

            //valori di default per Analysis Property e Design Property
            ds.AnalysisProperty = new AnalysisProperty(GuidGenerator.GenerateNewGuid());
            // Mesh spacings of 0.2 m, and 0.4 m for surcharges, are converted like every other
            // length. The remaining analysis values are dimensionless factors or counts and are
            // set directly.
            deltaMesh = UomSystem.Convert(new PhysicalLength(0.2), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;
            ds.AnalysisProperty.DeltaMesh = new PhysicalLength(deltaMesh);
            ds.AnalysisProperty.DeltaPhiLeftDrive = new PhysicalPure(0.5);
            ds.AnalysisProperty.DeltaPhiLeftResist = new PhysicalPure(0.5);
            ds.AnalysisProperty.DeltaPhiRightDrive = new PhysicalPure(0.5);
            ds.AnalysisProperty.DeltaPhiRightResist = new PhysicalPure(0.5);
            ds.AnalysisProperty.MaxIterationNumber = 40;
            ds.AnalysisProperty.DefaultSubSteps = 1;
            ds.AnalysisProperty.SolveUntilStageNumber = 0;
            deltaMeshSurcharge = UomSystem.Convert(new PhysicalLength(0.4), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;
            ds.AnalysisProperty.DeltaMeshSurcharge = new PhysicalLength(deltaMeshSurcharge);
            ds.AnalysisProperty.SlopeContribution = SlopeContributionCalculationMode.EQUIVALENT_SLOPE;
            ds.AnalysisProperty.Arching = false;
            ds.AnalysisProperty.ArchingMaxPassivePressure = new PhysicalPure(0.0);
            ds.AnalysisProperty.ArchingMinActivePressure = new PhysicalPure(0.0);
            ds.AnalysisProperty.Alpha_down = new PhysicalPure(0.0);
            ds.AnalysisProperty.Alpha_up = new PhysicalPure(0.0);
            ds.DesignProperty = CreateDefaultDesignProperty();

            // creo la stage di default
            Stage stage = CreateNewStage(ds);
            // The main stage is registered with the section before the wall activation, measures,
            // top line and slope stability settings are attached to it.
            stage.Name = "Stage 1";
            AddStageToDesignSection(stage, ds);

            // creo il muro di default
            Wall w = new Wall(GuidGenerator.GenerateNewGuid());
            // The wall stands at Xwall as the left wall and gets an activation in the main stage.
            // The right part of the top line starts at the same X.
            w.Name = "walltrace";
            w.X = new PhysicalLength(Xwall_Embk);
            w.WallPlacement = WallPlacementEnum.LEFT;
            w.ExitCosine = new PhysicalPure(1.0);

            ds.WallLeft = w;
            ServiceLocator.ActivationService.CreateNewWallActivation(stage, w);

            // creo un design assumption di default
            ds.DesignAssumptionList.Add(ServiceLocator.DesignAssumptionService.CreateNominalDesignAssumption());
            // This replaces the application-wide current design assumption with the new section's
            // nominal one.
            ServiceLocator.ApplicationService.CurrentDesignAssumption = ds.DesignAssumptionList[0];

            /*-------------------------*
             * SETTAGGIO GEOMETRIA
             *-------------------------*/

            // definisco la top line per lo scavo
            TopLine t = new TopLine(GuidGenerator.GenerateNewGuid());
            t.TopLineParts = new List<TopLinePart>();

            TopLinePart tlp = new TopLinePart(GuidGenerator.GenerateNewGuid());
            tlp.TopLinePartType = TopLinePartTypeEnum.LEFT;
            tlp.Points = new List<PointXZ>();

            // The left part is a flat crest from Xmin to the wall, with one midpoint between them.
            tlp.Points.Add(new PointXZ(Xmin_Embk, Zcrest_Embk));
            tlp.Points.Add(new PointXZ((Xmin_Embk + Xwall_Embk) / 2.0, Zcrest_Embk));
            tlp.Points.Add(new PointXZ(Xwall_Embk, Zcrest_Embk));
            t.TopLineParts.Add(tlp);

            // creo i punti del terreno
            TopLinePart tlp_te = new TopLinePart(GuidGenerator.GenerateNewGuid());
            tlp_te.TopLinePartType = TopLinePartTypeEnum.RIGHT;
            tlp_te.Points = new List<PointXZ>();
            double startX, startZ, endX, endZ;
            // Each later segment starts from the previous end point. The right part therefore runs
            // as one connected line: crest start, slope, optional berm, optional second slope,
            // then a flat run to Xmax at the last elevation.
            startX = Xwall_Embk;
            startZ = Zcrest_Embk;
            tlp_te.Points.Add(new PointXZ(startX, startZ));

            endX = startX + B1_Embk;
            endZ = startZ - H1_Embk;
            tlp_te.Points.Add(new PointXZ(endX, endZ));

            Measure m1, m2;

            // m1 and m2 dimension the first slope vertically and horizontally. Both carry H1 + H2
            // as height, with the sign negated and the point order swapped for the horizontal one.
            m1 = new Measure(GuidGenerator.GenerateNewGuid());
            m1.FirstPoint = new PointXZ(startX, startZ);
            m1.SecondPoint = new PointXZ(endX, endZ);
            m1.MeasureType = MeasuringEnum.Vertical;
            m1.Height = new PhysicalLength(H1_Embk + H2_Embk);

            m2 = new Measure(GuidGenerator.GenerateNewGuid());
            m2.SecondPoint = new PointXZ(startX, startZ);
            m2.FirstPoint = new PointXZ(endX, endZ);
            m2.MeasureType = MeasuringEnum.Horizontal;
            m2.Height = new PhysicalLength(-(H1_Embk + H2_Embk));

            ServiceLocator.MeasureService.AddMeasureToStage(stage, m1);
            ServiceLocator.MeasureService.AddMeasureToStage(stage, m2);

            // The berm stays at the toe elevation of the first slope and adds a point B3 further
            // right; when B3 is 0 it is skipped.
            if (B3_Embk > 0)
            {
                startX = endX;
                endX = endX + B3_Embk;
                tlp_te.Points.Add(new PointXZ(endX, endZ));
                // creo la misura
                Measure m = new Measure(GuidGenerator.GenerateNewGuid());
                m.FirstPoint = new PointXZ(startX, startZ);
                m.SecondPoint = new PointXZ(endX, endZ);
                m.MeasureType = MeasuringEnum.Vertical;
                m.Height = new PhysicalLength(H1_Embk + H2_Embk);

                ServiceLocator.MeasureService.AddMeasureToStage(stage, m);
            }

            // Only H2 decides whether the second slope is drawn. It runs B2 further right and H2
            // lower from the current end, so with defaults (H2 = 0) nothing is added.
            if (H2_Embk > 0)
            {
                startX = endX;
                startZ = endZ;
                endX = startX + B2_Embk;
                endZ = startZ - H2_Embk;
                tlp_te.Points.Add(new PointXZ(endX, endZ));

                // creo le misure
                Measure m = new Measure(GuidGenerator.GenerateNewGuid());
                m.FirstPoint = new PointXZ(startX, startZ);
                m.SecondPoint = new PointXZ(endX, endZ);
                m.MeasureType = MeasuringEnum.Vertical;
                m.Height = new PhysicalLength(H1_Embk + H2_Embk);
                Measure m3 = new Measure(GuidGenerator.GenerateNewGuid());
                m3.SecondPoint = new PointXZ(startX, startZ);
                m3.FirstPoint = new PointXZ(endX, endZ);
                m3.MeasureType = MeasuringEnum.Horizontal;
                m3.Height = new PhysicalLength(-(H1_Embk + H2_Embk));
                ServiceLocator.MeasureService.AddMeasureToStage(stage, m);
                ServiceLocator.MeasureService.AddMeasureToStage(stage, m3);
            }


            // The profile closes flat at Xmax. With defaults the right part is (0,-10), (9,-16),
            // (50,-16).
            tlp_te.Points.Add(new PointXZ(Xmax_Embk, endZ));

            t.TopLineParts.Add(tlp_te);

            // setto la top line per la fase
            stage.TopLine = t;

            // CutLayers and SetSlopeAngleForTopLine receive only the stage, so they are called
            // after stage.TopLine holds both finished parts.
            CutLayers(stage);

            // Aggiorno gli angoli della top-line
            ServiceLocator.TopLineService.SetSlopeAngleForTopLine(stage);

            // definisco una falda di riferimento
            Water w1 = new Water(GuidGenerator.GenerateNewGuid());
            // A horizontal custom water line at Zwt spans the full width of the section, from Xmin
            // to the widened Xmax.
            w1.WaterType = WaterTypeEnum.CUSTOM;
            w1.WaterLinePoints = new List<PointXZ>();
            w1.WaterLinePoints.Add(new PointXZ(Xmin_Embk, Zwt_Embk));
            w1.WaterLinePoints.Add(new PointXZ(Xmax_Embk, Zwt_Embk));
            stage.Water = w1;

            stage.Surcharges = new Surcharges(GuidGenerator.GenerateNewGuid());

            /*-------------------------*
             * SETTAGGIO ANALISI STABILITA'
             *-------------------------*/
            double defaultXCenter, defaultZCenter, defaultMinR, delta;

            // The main stage runs a Bishop slope stability check. Lengths such as the 0.5 m slice
            // width are converted to project units, while factors and counts are not.
            stage.SlopeStabilityAnalysisProperty = new SlopeStabilityAnalysisProperty(GuidGenerator.GenerateNewGuid(), _project);
            stage.SlopeStabilityAnalysisProperty.Active = true;
            stage.SlopeStabilityAnalysisProperty.SlopeStabilityMethod = SlopeStabilityMethodTypeEnum.BISHOP;

            stage.SlopeStabilityAnalysisProperty.Nu = new PhysicalPure(0.1);
            stage.SlopeStabilityAnalysisProperty.Mu = new PhysicalPure(0.1);

            stage.SlopeStabilityAnalysisProperty.Constant = new PhysicalPure(1);
            stage.SlopeStabilityAnalysisProperty.DeltaSlice = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.5), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            stage.SlopeStabilityAnalysisProperty.MaxIterationsNumber = new PhysicalPure(100);
            stage.SlopeStabilityAnalysisProperty.CheckSliceBaseVSActivePassiveWedge = false;
            stage.SlopeStabilityAnalysisProperty.EndIntervalNumber = new PhysicalPure(3);
            stage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod = CriticalSurfaceMethodTypeEnum.CENTER_RADIUS;

            //Calcolo Diagonale del cerchio che circoscrive lo scavo
            double hMax_Embk;

            // The slip-circle search centre sits above the middle of the embankment's total width,
            // half the first-slope height above the crest. The minimum radius is the diagonal of
            // total width and height, and the maximum is 1.5 times that. Defaults give centre
            // (4.5, -7), MinR = sqrt(6² + 9²) ≈ 10.82 and MaxR ≈ 16.22.
            hMax_Embk = H1_Embk + H2_Embk;
            defaultXCenter = Xwall_Embk + ((B1_Embk + B2_Embk + B3_Embk) / 2);
            defaultZCenter = Ztop_Embk + (H1_Embk / 2);
            defaultMinR = Math.Sqrt(Math.Pow(hMax_Embk, 2) + Math.Pow(B1_Embk + B2_Embk + B3_Embk, 2));

            stage.SlopeStabilityAnalysisProperty.X = new PhysicalLength(defaultXCenter);
            stage.SlopeStabilityAnalysisProperty.Z = new PhysicalLength(defaultZCenter);
            stage.SlopeStabilityAnalysisProperty.MinR = new PhysicalLength(defaultMinR);
            stage.SlopeStabilityAnalysisProperty.MaxR = new PhysicalLength(1.5 * defaultMinR);
            stage.SlopeStabilityAnalysisProperty.RadiusNumber = new PhysicalPure(10);
            stage.SlopeStabilityAnalysisProperty.GridDensity = new PhysicalPure(5);
            stage.SlopeStabilityAnalysisProperty.IntervalRadiusNumber = new PhysicalPure(5);
            stage.SlopeStabilityAnalysisProperty.MaxRadius = new PhysicalLength(UomSystem.Convert(new PhysicalLength(50), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            stage.SlopeStabilityAnalysisProperty.MaxRadiusGrid = new PhysicalLength(UomSystem.Convert(new PhysicalLength(50), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            stage.SlopeStabilityAnalysisProperty.MaxNumberOfPolylineSurfaces = new PhysicalPure(20); ;
            // PointA to PointD form a rectangle. It spans from the wall to 80% of the total width,
            // and from 0.3 to 0.9 of the total height above the crest. Defaults give X from 0 to
            // 7.2 and Z from -8.2 to -4.6.
            stage.SlopeStabilityAnalysisProperty.PointA = new PointXZ(Xwall_Embk + .8 * (B1_Embk + B2_Embk + B3_Embk), Ztop_Embk + .9 * hMax_Embk);
            stage.SlopeStabilityAnalysisProperty.PointB = new PointXZ(Xwall_Embk, Ztop_Embk + .9 * hMax_Embk);
            stage.SlopeStabilityAnalysisProperty.PointC = new PointXZ(Xwall_Embk, Ztop_Embk + .3 * hMax_Embk);
            stage.SlopeStabilityAnalysisProperty.PointD = new PointXZ(Xwall_Embk + .8 * (B1_Embk + B2_Embk + B3_Embk), Ztop_Embk + .3 * hMax_Embk);
            stage.SlopeStabilityAnalysisProperty.PolylinePointGrids = new List<PointGrid>();
            stage.SlopeStabilityAnalysisProperty.RadiusNumber = new PhysicalPure(5);
            stage.SlopeStabilityAnalysisProperty.RadiusNumberGrid = new PhysicalPure(8);
            stage.SlopeStabilityAnalysisProperty.StartIntervalNumber = new PhysicalPure(5);
            stage.SlopeStabilityAnalysisProperty.EndIntervalNumber = new PhysicalPure(5);
            // delta is one metre in project units. The left interval runs from 5 to 0.5 delta
            // behind the wall. The right interval runs from the end of the total width to 4.5
            // delta beyond it, so defaults give -5 to -0.5 and 9 to 13.5.
            delta = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;
            stage.SlopeStabilityAnalysisProperty.XStartIntervalLeft = new PhysicalLength(Xwall_Embk - (5 * delta));
            stage.SlopeStabilityAnalysisProperty.XEndIntervalLeft = new PhysicalLength(Xwall_Embk - (.5 * delta));
            stage.SlopeStabilityAnalysisProperty.XStartIntervalRight = new PhysicalLength(Xwall_Embk + (B1_Embk + B2_Embk + B3_Embk));
            stage.SlopeStabilityAnalysisProperty.XEndIntervalRight = new PhysicalLength(Xwall_Embk + (B1_Embk + B2_Embk + B3_Embk) + (4.5 * delta));

            /*-------------------------*
             * SETTAGGIO ANALISI SLOPE
             *-------------------------*/
            ds.AnalysisStratigraphy = new AnalysisStratigraphy(GuidGenerator.GenerateNewGuid());
            SetDefaultAnalysisStratigraphy(ds);

            /*-------------------------*
             * SEISMIC (based on phase without slope stability)
             *-------------------------*/
            Stage seismicStage = CreateNewStage(ds, 1);
            seismicStage.Name = stage.Name + " Seismic";

            foreach (Measure m in stage.MeasureList)
            {
                // Each measure is rebuilt with a new id and new point and length objects, so the
                // two stages do not share measure instances.
                Measure new_m = new Measure(GuidGenerator.GenerateNewGuid());
                new_m.FirstPoint = new PointXZ(m.FirstPoint);
                new_m.SecondPoint = new PointXZ(m.SecondPoint);
                new_m.MeasureType = m.MeasureType;
                new_m.Height = new PhysicalLength(m.Height.Value!.Value);
                ServiceLocator.MeasureService.AddMeasureToStage(seismicStage, new_m);
            }
            // The seismic stage is registered only after its measures are copied, and the section
            // is returned holding both stages.
            AddStageToDesignSection(seismicStage, ds);
            return ds;
        }
    }
}
