/*
 * Turns a DXF import into model data. It builds slip-surface grid points and soil top-line points
 * from the layer mappings, using the user's bound overrides where they are set. It also looks up
 * elevations on a polyline, finds which design section owns a surcharge, line load or well point
 * by id, and builds a default design section from imported polylines. The helpers only read the
 * import object and the project. The design-section builder relies on the project's first
 * stratigraphy, registers activations through ServiceLocator services, and changes the
 * application's current design assumption.
 */
namespace ParatiePlus.Service.Core.Impl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using ParatiePlusModel.Model;
    using ParatiePlusModel.Model.ModelObject;
    using ParatiePlusModel.Model.PhysicalQuantities;
    using ParatiePlusModelAnalyzer;
    using ParatiePlus.TransferObject;
    using ParatiePlus.Util;

    public partial class MainModelService : IMainModelService
    {
        /// <summary>
        /// Cerca i layer relativi alla superficie di scivolamento e crea i gridpoint relativi
        /// </summary>
        private List<PointGrid> GetPointsGridsForSlipSurface(DXFImportTO dxfImport)
        {

            // The mappings are ordered by the X of their first point, so every slip-surface
            // mapping needs at least one point. Points from different layers are mixed together
            // here and only sorted by X further down.
            List<DXFImportMapTO> listDiaphragmWallDxf = dxfImport.LayerMapping.Where(o => o.MappedTo.LayerMappingType == DXFLayerType.SLIP_SURFACE).OrderBy(o => o.MappedPoints[0].X).ToList();

            // Each bound uses the user's value when both the wrapper and its value are non-null,
            // and falls back to the DXF extent otherwise. Both limit points share the top
            // elevation, and only their X is used below.
            PointXZ limitOrigin = new PointXZ((dxfImport.XMinUser != null && dxfImport.XMinUser.Value != null) ? dxfImport.XMinUser.Value : dxfImport.XMin.Value, (dxfImport.ZMaxUser != null && dxfImport.ZMaxUser.Value != null) ? dxfImport.ZMaxUser.Value : dxfImport.ZMax.Value);
            PointXZ limitEnd = new PointXZ((dxfImport.XMaxUser != null && dxfImport.XMaxUser.Value != null) ? dxfImport.XMaxUser.Value : dxfImport.XMax.Value, (dxfImport.ZMaxUser != null && dxfImport.ZMaxUser.Value != null) ? dxfImport.ZMaxUser.Value : dxfImport.ZMax.Value);

            List<PointGrid> listPointGrid = new List<PointGrid>();

            if (listDiaphragmWallDxf != null && listDiaphragmWallDxf.Count > 0)
            {
                /* trovo i punti e creo punti grid */
                foreach (DXFImportMapTO dxfImportMap in listDiaphragmWallDxf)
                {
                    foreach (PointXZ p in dxfImportMap.MappedPoints)
                    {
                        PointGrid pointGrid = new PointGrid();
                        pointGrid.Point = p;
                        // The first-pass size is a tenth of the horizontal extent. For example,
                        // limits at X 0 and X 50 give cells 5 wide and 5 high. It is kept only
                        // when there is a single grid point.
                        pointGrid.Width = new PhysicalLength(((limitEnd.X - limitOrigin.X) / 10));
                        pointGrid.Height = new PhysicalLength(pointGrid.Width.Value);
                        // Every grid point gets the same density of 2.
                        pointGrid.Density = new PhysicalPure(2);
                        listPointGrid.Add(pointGrid);
                    }
                }
            }

            // Re-sorting by X is needed because the layers were ordered only by their first point,
            // so points from later layers can lie to the left of earlier ones.
            listPointGrid = listPointGrid.OrderBy(o => o.Point.X.Value).ToList();

            // With two or more points, the size is recomputed from the span of the grid points
            // themselves. For example, points at X 10 and X 30 give a width and height of 2. With
            // no slip-surface layers the result is an empty list.
            if (listPointGrid.Count > 1)
            {
                double widthGrid = (listPointGrid[listPointGrid.Count - 1].Point.X.Value.Value - listPointGrid[0].Point.X.Value.Value) / 10;
                foreach (PointGrid pointGrid in listPointGrid)
                {
                    pointGrid.Width = new PhysicalLength(widthGrid);
                    pointGrid.Height = new PhysicalLength(widthGrid);
                }
            }

            return listPointGrid;
        }

        /// <summary>
        /// Cerca i layer relativi alla superficie del terreno e crea i punti per la topline
        /// </summary>
        private List<PointXZ> GetPointsForTopLine(DXFImportTO dxfImport)
        {
            // The layers are ordered by the X of their first point, and their points are
            // concatenated in that order. So until the final sort, consecutive entries can come
            // from different polylines.
            List<DXFImportMapTO> listSoilSurfaceDxf = dxfImport.LayerMapping.Where(o => o.MappedTo.LayerMappingType == DXFLayerType.SOIL_SURFACE).OrderBy(o => o.MappedPoints[0].X).ToList();
           
            // A disabled wall stays null, which makes the insertion checks below skip it.
            double? xLeftWall = dxfImport.UseLeftWall ? dxfImport.LeftWallPosition.Value : null;
            double? xRightWall = dxfImport.UseRightWall ? dxfImport.RightWallPosition.Value : null;

            List<PointXZ> listPointXZ = new List<PointXZ>();

            /* trovo i punti */
            if (listSoilSurfaceDxf != null && listSoilSurfaceDxf.Count > 0)
            {
                foreach (DXFImportMapTO dxfImportMap in listSoilSurfaceDxf)
                {
                    listPointXZ.AddRange(dxfImportMap.MappedPoints);// Uso tutti i punti di tutte le polinee relative alla superficie del terreno
                }
            }
            else
            {
                /* non c'è il layer relativo alla superficie del terreno, creo i punti sui punti limiti */

                PointXZ limitOrigin = new PointXZ((dxfImport.XMinUser != null && dxfImport.XMinUser.Value != null) ? dxfImport.XMinUser.Value : dxfImport.XMin.Value, (dxfImport.ZMaxUser != null && dxfImport.ZMaxUser.Value != null) ? dxfImport.ZMaxUser.Value : dxfImport.ZMax.Value);
                PointXZ limitEnd = new PointXZ((dxfImport.XMaxUser != null && dxfImport.XMaxUser.Value != null) ? dxfImport.XMaxUser.Value : dxfImport.XMax.Value, (dxfImport.ZMaxUser != null && dxfImport.ZMaxUser.Value != null) ? dxfImport.ZMaxUser.Value : dxfImport.ZMax.Value);

                // Without a soil-surface layer, the top line is a flat segment at the top
                // elevation between the left and right limits.
                listPointXZ.Add(limitOrigin);
                listPointXZ.Add(limitEnd);
            }


            /*
                aggiungo la x delle paratie anche come punti 
             */

            List<PointXZ> listPointWallXZ = new List<PointXZ>();
            // Each consecutive pair in list order is treated as a segment, including the pair that
            // joins the last point of one polyline to the first of the next. The wall position
            // must lie strictly inside a segment. For example, a wall at X 10 between points at X
            // 0 and X 20 adds one point, but a wall at exactly X 20 adds none, because a vertex
            // already exists there. A wall outside every segment adds nothing.
            for (int i = 0; i < listPointXZ.Count - 1; i++)
            {
                PointXZ pointCurrent = listPointXZ[i];
                PointXZ pointNext = listPointXZ[i + 1];
                if (xLeftWall != null && xLeftWall.Value > ((double)pointCurrent.X) && xLeftWall.Value < ((double)pointNext.X))
                {
                    // The elevation of the inserted point comes from GeometryUtil.ZOnLine for the
                    // bracketing pair, so the point lies on that segment.
                    double z = GeometryUtil.ZOnLine(pointCurrent, pointNext, xLeftWall.Value);
                    PointXZ point = new PointXZ(xLeftWall.Value, z);
                    listPointWallXZ.Add(point);
                }
                if (xRightWall != null && xRightWall.Value > ((double)pointCurrent.X) && xRightWall.Value < ((double)pointNext.X))
                {
                    double z = GeometryUtil.ZOnLine(pointCurrent, pointNext, xRightWall.Value);
                    PointXZ point = new PointXZ(xRightWall.Value, z);
                    listPointWallXZ.Add(point);
                }

            }

            // Wall points are collected separately so that the list being walked is not changed
            // during the loop. They are merged afterwards and put in place by the sort.
            listPointXZ.AddRange(listPointWallXZ);

            listPointXZ = listPointXZ.OrderBy(o => o.X.Value).ToList();

            return listPointXZ;
        }

        /// <summary>
        /// Finds the elevation at x on a polyline whose points are ordered by X, as
        /// GetPointsForTopLine returns them. It returns null when x is outside the first-to-last
        /// range or when there are fewer than two points. The loop does not stop at the first
        /// match, so when x falls exactly on a shared vertex the later segment's result is the one
        /// kept.
        /// </summary>
        private PhysicalLength GetQuotaForX(PhysicalLength x, List<PointXZ> points)
        {
            PhysicalLength quota = null;
            for (int i = 0; i < points.Count - 1; i++)
            {
                PointXZ pointCurrent = points[i];
                PointXZ pointNext = points[i + 1];


                if (x >= pointCurrent.X && x <= pointNext.X)
                {
                    quota = new PhysicalLength(GeometryUtil.ZOnLine(pointCurrent, pointNext, (double)x));
                }
            }
            return quota;
        }

        /// <summary>
        /// Recupera il peso dell'acqua basandosi sull'unità di misura usata
        /// </summary>
        public PhysicalUnitWeight GetGammaWater()
        {
            // The value 10 is given in the M_KN_S_K unit system and converted to the project's
            // unit system, so callers get it in the project's units.
            return new PhysicalUnitWeight(UomSystem.Convert(new PhysicalUnitWeight(10), UomSystemEnum.M_KN_S_K, _project.ProjectUom));
        }

        /// <summary>
        /// Searches the design sections in project order and returns the first one whose surface
        /// surcharges contain the id, or null when none does. The two methods that follow work the
        /// same way on wall surcharges and wall line loads.
        /// </summary>
        public DesignSection GetDesignSectionBySurfaceSurchargeId(int id)
        {
            foreach (DesignSection designSection in _project.DesignSectionList)
            {
                foreach (SurfaceSurcharge surcharge in designSection.SurfaceSurchargeList)
                {
                    if (surcharge.Id == id)
                    {
                        return designSection;
                    }
                }

            }
            return null;
        }

        public DesignSection GetDesignSectionByWallSurchargeId(int id)
        {

            foreach (DesignSection designSection in _project.DesignSectionList)
            {
                foreach (WallSurcharge surcharge in designSection.WallSurchargeList)
                {
                    if (surcharge.Id == id)
                    {
                        return designSection;
                    }
                }

            }
            return null;
        }

        public DesignSection GetDesignSectionByWallLineLoadId(int id)
        {

            foreach (DesignSection designSection in _project.DesignSectionList)
            {
                foreach (WallLineLoad wallLineOad in designSection.WallLineLoadList)
                {
                    if (wallLineOad.Id == id)
                    {
                        return designSection;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Well points sit on each stage's water rather than on the design section. Stages without
        /// water or without a well-point list are skipped, and null is returned when the id is not
        /// found.
        /// </summary>
        public DesignSection GetDesignSectionByWellPointId(int id)
        {

            foreach (DesignSection designSection in _project.DesignSectionList)
            {
                foreach (Stage stage in designSection.StageList)
                {
                    if (stage.Water != null && stage.Water.WellPointList != null)
                    {
                        foreach (WellPoint wellPoint in stage.Water.WellPointList)
                        {
                            if (wellPoint.Id == id)
                            {
                                return designSection;
                            }
                        }
                    }

                }
            }
            return null;
        }

        /// <summary>
        /// Builds a one-stage design section from the first polyline only, and ignores any other
        /// polylines. That polyline needs at least five points: the X of points 0 and 1 become XMin
        /// and XMax, the Z of points 0 and 3 become ZMin and ZMax, and the Z of point 4 sets the
        /// ground and water elevation.
        /// </summary>
        public DesignSection CreateImportedDesignSectionFromDXF(string name, List<List<PointXZ>> polylineList)
        {
            List<PhysicalLength> listPoint = new List<PhysicalLength>();
            listPoint.Add(polylineList[0][0].X);
            listPoint.Add(polylineList[0][1].X);
            listPoint.Add(polylineList[0][0].Z);
            listPoint.Add(polylineList[0][3].Z);
            listPoint.Add(polylineList[0][4].Z);

            DesignSection designSection = new DesignSection();
            designSection.Id = GuidGenerator.GenerateNewGuid();
            designSection.Name = name;

            designSection.XMin = listPoint[0];
            designSection.XMax = listPoint[1];
            designSection.ZMin = listPoint[2];
            designSection.ZMax = listPoint[3];

            designSection.Axisymm = false;

            // The project must already have at least one stratigraphy, since the first one is
            // taken without a check.
            designSection.Stratigraphy = _project.StratigraphyList[0];

            designSection.AnalysisProperty = new AnalysisProperty(GuidGenerator.GenerateNewGuid());


            // Fixed analysis defaults are set here and are not read from the DXF.
            designSection.AnalysisProperty.DeltaMesh = new PhysicalLength(0.2);
            designSection.AnalysisProperty.DeltaPhiLeftDrive = new PhysicalPure(0.5);
            designSection.AnalysisProperty.DeltaPhiLeftResist = new PhysicalPure(0.5);
            designSection.AnalysisProperty.DeltaPhiRightDrive = new PhysicalPure(0.5);
            designSection.AnalysisProperty.DeltaPhiRightResist = new PhysicalPure(0.5);
            designSection.AnalysisProperty.MaxIterationNumber = 40;
            designSection.AnalysisProperty.DefaultSubSteps = 0;
            designSection.AnalysisProperty.SolveUntilStageNumber = 0;
            designSection.AnalysisProperty.DeltaMeshSurcharge = new PhysicalLength(0.4);
            designSection.AnalysisProperty.SlopeContribution = SlopeContributionCalculationMode.EQUIVALENT_SLOPE;
            designSection.AnalysisProperty.Arching = false;
            designSection.AnalysisProperty.ArchingMaxPassivePressure = new PhysicalPure(0);
            designSection.AnalysisProperty.ArchingMinActivePressure = new PhysicalPure(0);

            designSection.AnalysisProperty.Alpha_up = new PhysicalPure(0);
            designSection.AnalysisProperty.Alpha_down = new PhysicalPure(0);

            designSection.DesignProperty = this.CreateDefaultDesignProperty();

            // The stage is created first and then added, because the wall, wall element and top
            // line below are all attached to this stage.
            Stage stageOne = CreateNewStage(designSection);
            AddStageToDesignSection(stageOne, designSection);

            Wall wallLeft = new Wall(GuidGenerator.GenerateNewGuid());
            wallLeft.Name = "Left Wall";
            // Despite being the left wall, it is placed midway across the section. For example,
            // XMin 0 and XMax 40 put it at X 20.
            wallLeft.X = new PhysicalLength(((double)designSection.XMin.Value + (double)designSection.XMax.Value) / 2);
            wallLeft.WallPlacement = WallPlacementEnum.LEFT;
            wallLeft.ExitCosine = new PhysicalPure(1.0);

            designSection.WallLeft = wallLeft;
            ServiceLocator.ActivationService.CreateNewWallActivation(stageOne, wallLeft);


            WallElement wallElement = ServiceLocator.WallElementService.CreateDefaultWallElement(wallLeft, stageOne);

            double maxQuotaWall = 0;
            double minQuotaWall = 0;
            /*
             recupero la z maggiore di tutti gli strati
         */
            foreach (SoilLayer soilLayer in designSection.Stratigraphy.SoilLayers)
            {
                //Considero la x della paratia, recupero l' elevazione del layer corrente e controllo se è la maggiore quota trovata
                double? layerMaxElevation = SoilAnalyzer.GetLayerElevationOnX(soilLayer, (double)wallLeft.X);
                // A layer whose elevation is null fails this comparison and is skipped. Since the
                // search starts at 0, the top stays at 0 when every layer lies below 0.
                if (layerMaxElevation > maxQuotaWall)
                {
                    maxQuotaWall = (double)layerMaxElevation;
                }
            }
            // The wall element always extends 15 length units below its top. For example, a top at
            // 3 gives a bottom at -12.
            minQuotaWall = maxQuotaWall - 15;

            wallElement.Z = new PhysicalLength(maxQuotaWall);
            wallElement.ZMin = new PhysicalLength(minQuotaWall);
            designSection.StructuralElementList.Add(wallElement);

            designSection.DesignAssumptionList.Add(ServiceLocator.DesignAssumptionService.CreateNominalDesignAssumption());
            // Besides adding the nominal assumption, this makes it the application's current
            // design assumption, a global side effect of the import.
            ServiceLocator.ApplicationService.CurrentDesignAssumption = designSection.DesignAssumptionList[0];

            ServiceLocator.ActivationService.CreateNewWallElementActivation(stageOne, wallElement);

            TopLine topLine = new TopLine(GuidGenerator.GenerateNewGuid());
            topLine.TopLineParts = new List<TopLinePart>();

            TopLinePart topLinePartLeft = new TopLinePart(GuidGenerator.GenerateNewGuid());
            topLinePartLeft.TopLinePartType = TopLinePartTypeEnum.LEFT;
            topLinePartLeft.Points = new List<PointXZ>();
            // The top line is flat at the fifth point's Z and is split at the wall X into a left
            // part and a right part, so both parts meet at the wall.
            topLinePartLeft.Points.Add(new PointXZ(designSection.XMin.Value, listPoint[4].Value));
            topLinePartLeft.Points.Add(new PointXZ(wallLeft.X.Value, listPoint[4].Value));

            topLine.TopLineParts.Add(topLinePartLeft);

            TopLinePart topLinePartRight = new TopLinePart(GuidGenerator.GenerateNewGuid());
            topLinePartRight.TopLinePartType = TopLinePartTypeEnum.RIGHT;
            topLinePartRight.Points = new List<PointXZ>();
            topLinePartRight.Points.Add(new PointXZ(wallLeft.X.Value, listPoint[4].Value));
            topLinePartRight.Points.Add(new PointXZ(designSection.XMax.Value, listPoint[4].Value));

            topLine.TopLineParts.Add(topLinePartRight);

            stageOne.TopLine = topLine;
            // Layer cutting and slope angles are computed only after the top line is attached to
            // the stage.
            this.CutLayers(stageOne);

            ServiceLocator.TopLineService.SetSlopeAngleForTopLine(stageOne);

            Water water = new Water(GuidGenerator.GenerateNewGuid());
            // The water is linear, and both sides start at the same elevation as the top line,
            // with balance at the bottom enabled on both sides.
            water.WaterType = WaterTypeEnum.LINEAR;
            water.LiningLeftWall = false;
            water.LiningRightWall = false;
            water.WaterSurchargeLeftWall = false;
            water.WaterSurchargeRightWall = false;
            water.ZBalanceLeftBottomFlag = true;
            water.ZBalanceRightBottomFlag = true;
            water.SameMiddleWaterLineElevation = false;

            water.WaterLineParts = new List<WaterLinePart>();
            WaterLinePart waterLinePartLeftSide = new WaterLinePart(GuidGenerator.GenerateNewGuid());
            waterLinePartLeftSide.WaterLinePartType = WaterLinePartTypeEnum.LEFT;
            waterLinePartLeftSide.Elevation = new PhysicalLength(listPoint[4].Value);

            water.WaterLineParts.Add(waterLinePartLeftSide);

            WaterLinePart waterLinePartRightSide = new WaterLinePart(GuidGenerator.GenerateNewGuid());
            waterLinePartRightSide.WaterLinePartType = WaterLinePartTypeEnum.RIGHT;
            waterLinePartRightSide.Elevation = new PhysicalLength(listPoint[4].Value);

            water.WaterLineParts.Add(waterLinePartRightSide);

            stageOne.Water = water;
            stageOne.Surcharges = new Surcharges(GuidGenerator.GenerateNewGuid());

            // The analysis stratigraphy object is created here so that
            // SetDefaultAnalysisStratigraphy has one to fill.
            designSection.AnalysisStratigraphy = new AnalysisStratigraphy(GuidGenerator.GenerateNewGuid());
            this.SetDefaultAnalysisStratigraphy(designSection);
            return designSection;
        }

    }
}
