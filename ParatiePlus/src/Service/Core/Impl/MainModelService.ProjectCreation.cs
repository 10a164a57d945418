/*
 * Builds the in-memory project that the rest of the service works on: a blank default project, a
 * slope-stability project from optional wizard data, a retaining-wall design added to the current
 * project, and a rework of the current project from a DXF import. The creation paths share one
 * sequence: reset identifiers and counters, read catalogues, build stratigraphies and general
 * sections, add a design section, align identifiers with the rebar and strand catalogues, announce
 * the project through the messenger, then set the selection state, current stage, undo history and
 * auto-save. The DXF import instead edits the first design section and stage of an existing
 * project. It splits the imported ground profile at wall positions into top line parts and
 * replaces the water line, stratigraphies and slip-surface grids. It then sends a MODIFY event and
 * an interface reset request.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using CommunityToolkit.Mvvm.Messaging;
using GuiLabs.Undo;
using log4net;
using Microsoft.Win32;
using OxyPlot;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class MainModelService : IMainModelService
    {
        /// <summary>
        /// Replaces _project with a fresh default project. With nowallelement true, no
        /// stratigraphies and no design section are created, so the project holds only general
        /// sections and CurrentStage is left as it was.
        /// </summary>
        public void CreateDefaultProject(bool nowallelement = false)
        {
            logger.Debug("CreateDefaultProject");
            // Undo history and the identifier and name counters are cleared before the new project
            // is built, so the new objects are numbered from the reset state rather than
            // continuing from the previous project.
            CommandManager.ClearActionUndoRedu();
            GuidGenerator.Reset();
            StringCounter.ResetIndex();
            // The unit system is set globally before the project is constructed, so ProjectUom
            // takes the settings default and later steps see the same value in
            // Environment.CurrentUomSystem.
            Environment.CurrentUomSystem = ServiceLocator.ApplicationService.Setting.DefaultUom;
            _project = new Project
            {
                Id = GuidGenerator.GenerateNewGuid(),
                ProjectInfo = new ProjectInfo("New Project", "Ingegnere", ""),
                ProjectUom = Environment.CurrentUomSystem
            };

            _project.ProjectInfo.JustSlopeStabilityProject = false;
            SetModelModified(false);

            // ************ PHASE 0 ************
            // Read files for catalogue and favorites
            ReadSoilsCatalogueFile();
            ReadMaterialsFavoritesFile();
            // The EU and US rebar catalogues and the strand catalogue loaded by these two calls
            // supply the diameter lists that AlignIdentifiers receives at the end of each creation
            // path.
            ReadRebarDiameterCatalogs();
            ReadStrandDiameterCatalog();


            // ************ PHASE 1 ************

            // Create default Stratigraphies
            if (!nowallelement)
            {
                CreateDefaultStratigraphies();
            }

            // Create default General Sections
            CreateDefaultSelectedGeneralSectionsForWalls();
            CreateDefaultTieBackSection();
            CreateDefaultWalerSection();
            CreateDefaultAnnularRingSection();
            CreateDefaultStrutSection();
            CreateDefaultRakerSection();
            CreateDefaultSlabSection();
            CreateDefaultCombinedWallSection();
            // ************ PHASE 2 ************ 

            // Create default Design and Stage with standard phases
            if (!nowallelement)
            {
                // Inside this branch nowallelement is always false, so the design section is built
                // in its normal form; -1 is the position value every creation path here passes to
                // AddDesignSection.
                var designSection = CreateDefaultDesignSection("Base Design Section",nowallelement);
                AddDesignSection(designSection, -1);

                foreach (var stratigraphy in _project.StratigraphyList)
                {
                    // The first soil layer of each stratigraphy is given the design section's ZMax
                    // as its horizontal elevation; for example a section with ZMax 0 puts every
                    // first layer at elevation 0.
                    stratigraphy.SoilLayers[0].HorizontalElevation = new PhysicalLength(designSection.ZMax);
                }
            }

            // Align Identifiers
            GuidGenerator.AlignIdentifiers(
                _project,
                _rebarDiameterCatalogForEU.RebarDiameters,
                _rebarDiameterCatalogForUS.RebarDiameters,
                _strandDiameterCatalog.StrandDiameters
            );

            // SEND EVENT
            logger.Debug(@"EVENT SND - Project Event - ADD");
            // The ADD event is sent only after identifiers are aligned, so listeners receive the
            // project with its final identifiers.
            WeakReferenceMessenger.Default.Send(new Event<Project>(EventType.ADD, _project));

            ServiceLocator.ApplicationService.State = StateEnum.SELECTION;
            if (!nowallelement)
            {
                // The first stage of the first design section only exists when the design section
                // was created above, which is why this is guarded by the same flag.
                ServiceLocator.ApplicationService.CurrentStage = _project.DesignSectionList[0].StageList[0];
            }
            ServiceLocator.ApplicationService.MenuRememberResults = new RememberResults();

            // Clearing the action manager here drops any actions recorded while the project was
            // assembled, so the undo history starts empty.
            actionManager.Clear();

            ServiceLocator.AutoSaveService.StartOrStop();
        }
        /// <summary>
        /// Adds a retaining-wall design to the project already held in _project. Unlike the other
        /// creation methods it does not reset identifiers, read catalogues or create a new Project,
        /// so _project and the rebar and strand catalogues must already be loaded, for instance by
        /// CreateDefaultProject.
        /// </summary>
        public void CreateDefaultRetainingWallProject(RetainingWallWizardData wdata)
        {
            logger.Debug("CreateDefaultRetainingWallProject");

            CreateDefaultStratigraphiesForRw(wdata);

            var designSection = CreateDefaultRetainingWallDesignSection("Base Design Section", wdata);
            AddDesignSection(designSection, -1);

            // Align Identifiers
            GuidGenerator.AlignIdentifiers(
                _project, 
                _rebarDiameterCatalogForEU.RebarDiameters,
                _rebarDiameterCatalogForUS.RebarDiameters,
                _strandDiameterCatalog.StrandDiameters
                );

            // SEND EVENT
            logger.Debug(@"EVENT SND - Project Event - ADD");
            WeakReferenceMessenger.Default.Send(new Event<Project>(EventType.ADD, _project));
            ServiceLocator.ApplicationService.State = StateEnum.SELECTION;
            ServiceLocator.ApplicationService.CurrentStage = _project.DesignSectionList[0].StageList[0];
            ServiceLocator.ApplicationService.MenuRememberResults = new RememberResults();

            actionManager.Clear();

            ServiceLocator.AutoSaveService.StartOrStop();
        }
        /// <summary>
        /// Replaces _project with a project flagged as slope-stability only, built from optional
        /// wizard data. Unlike CreateDefaultProject it does not clear the undo command manager and
        /// skips the default wall general sections.
        /// </summary>
        public void CreateDefaultSlopeStabilityProject(SlopeStabWizardData wdata = null)
        {
            logger.Debug("CreateDefaultSlopeStabilityProject");

            GuidGenerator.Reset();
            StringCounter.ResetIndex();
            Environment.CurrentUomSystem = ServiceLocator.ApplicationService.Setting.DefaultUom;

            _project = new Project
            {
                Id = GuidGenerator.GenerateNewGuid(),
                ProjectInfo = new ProjectInfo("New Slope Stability Project", "Ingegnere", ""),
                ProjectUom = Environment.CurrentUomSystem
            };

            _project.ProjectInfo.JustSlopeStabilityProject = true;
            SetModelModified(false);

            // ************ PHASE 0 ************
            // Read files for catalogue and favorites
            ReadSoilsCatalogueFile();
            ReadMaterialsFavoritesFile();
            ReadRebarDiameterCatalogs();
            ReadStrandDiameterCatalog();


            // ************ PHASE 1 ************

            // Create default Stratigraphies
            CreateDefaultStratigraphies(wdata);

            // Create default General Sections
            CreateDefaultTieBackSection();
            CreateDefaultWalerSection();
            CreateDefaultAnnularRingSection();
            CreateDefaultStrutSection();
            CreateDefaultRakerSection();
            CreateDefaultSlabSection();
            CreateDefaultCombinedWallSection();
            // strWarns collects warnings by reference from
            // CreateDefaultSlopeStabilityDesignSection and is only shown to the user when that
            // call returns null.
            string strWarns = string.Empty;
            // ************ PHASE 2 ************

            // Create default Design and Stage with standard phases
            var designSection = CreateDefaultSlopeStabilityDesignSection("Base Design Section", ref strWarns, wdata);
            if (null == designSection)
            {
                // On failure the message lists the wizard warnings; the generators, unit system
                // and modified flag are then reset and _project is set to null, and the early
                // return means no event is sent, no stage is selected and auto-save is not
                // touched.
                MessageBox.Show(
                        WizardsRes.WizardUnsuccesful + " \n" + strWarns,
                        "Wizard",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                GuidGenerator.Reset();
                StringCounter.ResetIndex();
                Environment.CurrentUomSystem = ServiceLocator.ApplicationService.Setting.DefaultUom;
                ModelModified = false;
                _project = null;
                return;
            }
            AddDesignSection(designSection, -1);

            // Align Identifiers
            GuidGenerator.AlignIdentifiers(
                _project,
                _rebarDiameterCatalogForEU.RebarDiameters,
                _rebarDiameterCatalogForUS.RebarDiameters,
                _strandDiameterCatalog.StrandDiameters
            );

            // SEND EVENT
            logger.Debug(@"EVENT SND - Project Event - ADD");
            WeakReferenceMessenger.Default.Send(new Event<Project>(EventType.ADD, _project));

            ServiceLocator.ApplicationService.State = StateEnum.SELECTION;
            ServiceLocator.ApplicationService.CurrentStage = _project.DesignSectionList[0].StageList[0];

            if (wdata != null)
            {
                // Surcharges are added only when wizard data is given, and only after the ADD
                // event is sent and the first stage has been made current.
                CreateDefaultSlopeStabilitySurcharges(wdata);
            }

            ServiceLocator.ApplicationService.MenuRememberResults = new RememberResults();

            actionManager.Clear();

            ServiceLocator.AutoSaveService.StartOrStop();
        }
        /// <summary>
        /// Reshapes the first design section and first stage of the current project from a DXF
        /// import. It removes the first WallElement, rebuilds the top line and water line, enables
        /// up to two walls, imports stratigraphies and optional slip-surface grids, and resizes the
        /// section. The section must contain a WallElement and the stage must have LEFT and RIGHT
        /// top line parts, since First throws otherwise.
        /// </summary>
        public void ImportFromDXFtProject(DXFImportTO dxfImportObject)
        {
            // Start of import from DXF
            logger.Debug("ImportFromDXFProject");

            // The import's unit system becomes both the global system and the project's, and
            // SetUom is then called with it before any geometry is read.
            Environment.CurrentUomSystem = dxfImportObject.ProjectUom;
            _project.ProjectUom = Environment.CurrentUomSystem;
            Environment.CurrentUomSystem = _project.ProjectUom;
            SetUom(_project.ProjectUom);

            // remove Wall from existent model
            var designSection = _project.DesignSectionList[0]; 
            var stage = designSection.StageList[0];
            var wall = designSection.StructuralElementList.Where(o => o is WallElement).First() as WallElement;
            var delAction = new DeleteBaseStructuralElementAction(wall);
            delAction.Execute();
            DeleteBaseStructuralElement(wall);

            // ADD No Radial
            var pointsTopLineMap = GetTopLineParts(dxfImportObject);
            // The existing LEFT part keeps its object and only receives new points.
            // GetTopLineParts fills LEFT and RIGHT only when at least one wall is used, so these
            // lookups need UseLeftWall or UseRightWall to be set.
            var topLine0 = stage.TopLine.TopLineParts.Where(o => o.TopLinePartType == TopLinePartTypeEnum.LEFT).First();
                 topLine0.Points = pointsTopLineMap[TopLinePartTypeEnum.LEFT];

            // ADD Radial
            if (pointsTopLineMap.ContainsKey(TopLinePartTypeEnum.MIDDLE)) 
            {
                var topLine1 = new TopLinePart(GuidGenerator.GenerateNewGuid())
                {
                    TopLinePartType = TopLinePartTypeEnum.MIDDLE,
                    Points = pointsTopLineMap[TopLinePartTypeEnum.MIDDLE]
                };
                // The MIDDLE part exists only when both walls are used, and is inserted at index 1
                // so it sits after the first part and before the rest.
                stage.TopLine.TopLineParts.Insert(1,topLine1);
            }


            // ADD WONT RADIAL
            var topLine2 = stage.TopLine.TopLineParts.Where(o => o.TopLinePartType == TopLinePartTypeEnum.RIGHT).First();
            topLine2.Points = pointsTopLineMap[TopLinePartTypeEnum.RIGHT];

            // ADD WATER
            stage.Water.WaterType = WaterTypeEnum.CUSTOM;
            stage.Water.WaterLinePoints = GetPointsForWater(dxfImportObject);
            // Whether the DXF supplied water points is recorded now, before the wall operations
            // below touch the water line, and later decides whether a default water line is added.
            var waterPointPresent = stage.Water.WaterLinePoints.Count > 0;

            // ADD WALLS
            if (dxfImportObject.UseLeftWall)
            {
                // The left wall reuses the design section's existing WallLeft object, while the
                // right wall is a new Wall that also needs a new activation on the stage.
                designSection.WallLeft.IsEnabled = true;
                designSection.WallLeft.WallPlacement = WallPlacementEnum.LEFT;

                designSection.WallLeft.ExitCosine = new PhysicalPure(1);
                designSection.WallLeft.X = new PhysicalLength(dxfImportObject.LeftWallPosition.Value);
            }
            if (dxfImportObject.UseRightWall)
            {
                designSection.WallRight = new Wall (GuidGenerator.GenerateNewGuid())
                {
                    Name = "Right Wall",
                    IsEnabled = true,
                    WallPlacement = WallPlacementEnum.RIGHT,
                    ExitCosine = new PhysicalPure(1),
                    X = new PhysicalLength(dxfImportObject.RightWallPosition.Value)
                };
                ServiceLocator.ActivationService.CreateNewWallActivation(stage, designSection.WallRight);
            }
            if (dxfImportObject.UseLeftWall)
            {
                // The top line is recalculated for each used wall, but the water line is
                // recalculated for the left wall only when a right wall is also present; the right
                // wall always gets both.
                RecalculateTopLineAfterWallOperation(designSection.WallLeft);
                if (dxfImportObject.UseRightWall) 
                {
                    RecalculateWaterLineAfterWallOperation(designSection.WallLeft);
                }
            }
            if (dxfImportObject.UseRightWall)
            {
                RecalculateTopLineAfterWallOperation(designSection.WallRight);
                RecalculateWaterLineAfterWallOperation(designSection.WallRight);
            }

            // ADD REMAINING POINTS TO WATER
            var xMin = new PhysicalLength(dxfImportObject.XMinUser != null && dxfImportObject.XMinUser.Value != null ?
                        dxfImportObject.XMinUser : dxfImportObject.XMin);

            // Each bound prefers the user-entered value when both it and its Value are non-null
            // and otherwise falls back to the extent detected in the DXF; for example XMinUser
            // with a null Value leaves xMin equal to XMin.
            var xMax = new PhysicalLength(dxfImportObject.XMaxUser != null && dxfImportObject.XMaxUser.Value != null ?
                        dxfImportObject.XMaxUser : dxfImportObject.XMax);

            var zMin = new PhysicalLength(dxfImportObject.ZMinUser != null && dxfImportObject.ZMinUser.Value != null ?
                        dxfImportObject.ZMinUser : dxfImportObject.ZMin);

            var zMax = new PhysicalLength(dxfImportObject.ZMaxUser != null && dxfImportObject.ZMaxUser.Value != null ?
                        dxfImportObject.ZMaxUser : dxfImportObject.ZMax);

            if (!waterPointPresent)
            {
                // Without water layers the water line becomes a flat line at the section bottom,
                // from (xMin, zMin) to (xMax, zMin).
                stage.Water.WaterLinePoints.Add(new PointXZ(xMin, zMin));
                stage.Water.WaterLinePoints.Add(new PointXZ(xMax, zMin));
            }

            // ADD STRATIGRPHY
            ImportStratigraphiesFromDXF(dxfImportObject, xMin, xMax, zMin, zMax);

            // ADD SlipSurface
            var gridLayers = dxfImportObject.LayerMapping.Where(o => o.MappedTo.LayerMappingType == DXFLayerType.SLIP_SURFACE).ToList();
            // ToList never returns null, so only the count decides. Any slip-surface layer
            // replaces the stage's analysis property with an active polyline Bishop analysis whose
            // point grids come from GetPointsGridsForSlipSurface.
            if (gridLayers != null && gridLayers.Count > 0)
            {
                stage.SlopeStabilityAnalysisProperty = new SlopeStabilityAnalysisProperty(GuidGenerator.GenerateNewGuid(), ServiceLocator.MainModelService.GetProject()) 
                {
                    Active = true,
                    CriticalSurfaceMethod = CriticalSurfaceMethodTypeEnum.POLYLINE,
                    SlopeStabilityMethod = SlopeStabilityMethodTypeEnum.BISHOP,
                    PolylinePointGrids = GetPointsGridsForSlipSurface(dxfImportObject),
                    Constant = new PhysicalPure(1)
                };
            }

            // MODIFY SELECTED DESIGN SECTION

            var topLineDict = new Dictionary<int, TopLine>();
            // Only the first stage's top line is passed, keyed by its stage id, together with the
            // bounds chosen above.
            topLineDict.Add(stage.Id, stage.TopLine);

            ModifyDesignSectionProperties(designSection.Id, designSection.Name, xMin, xMax, zMin, zMax, topLineDict, false);

            // DONE
            GuidGenerator.AlignIdentifiers(
                _project,
                _rebarDiameterCatalogForEU.RebarDiameters,
                _rebarDiameterCatalogForUS.RebarDiameters,
                _strandDiameterCatalog.StrandDiameters);

            // SEND EVENT
            logger.Debug(@"EVENT SND - Project Event - MODIFY");
            // Unlike the creation paths this sends MODIFY, marks the model as modified and
            // afterwards asks the interface to reset through a RESET_INTERFACE request.
            WeakReferenceMessenger.Default.Send(new Event<Project>(EventType.MODIFY, _project));
            ServiceLocator.ApplicationService.FitToView();
            ServiceLocator.ApplicationService.State = StateEnum.SELECTION;
            ServiceLocator.ApplicationService.CurrentStage = _project.DesignSectionList[0].StageList[0];
            SetModelModified(true);

            // Clearing the action manager leaves no undo steps from the import behind.
            actionManager.Clear();

            var userRequestTo = new UserRequestTO(UserRequestTypeEnum.RESET_INTERFACE);
            logger.Debug(@"EVENT SND - UserRequestTO Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTo));
        }
        /// <summary>
        /// Concatenates the points of every layer mapped to WATER, ordering the layers by the X of
        /// their first point, while points within a layer keep their DXF order. For layers starting
        /// at X 12 and X 0, the layer starting at 0 comes first. Each water layer needs at least
        /// one point, since the sort reads MappedPoints[0].
        /// </summary>
        private List<PointXZ> GetPointsForWater(DXFImportTO dxfImport)
        {
            var listLayerZmin = dxfImport.LayerMapping.Where(o => o.MappedTo.LayerMappingType == DXFLayerType.WATER). OrderBy(o=> o.MappedPoints[0].X).ToList();
            var pointsZmin = new List<PointXZ>();
            foreach (var layer in listLayerZmin)
            {
                pointsZmin.AddRange(layer.MappedPoints);
            }
            return pointsZmin;
        }
        /// <summary>
        /// Splits the top-line points at the wall positions. A point exactly at a wall X passes
        /// both comparisons and is added to the parts on each side, so adjacent parts share their
        /// end point: with walls at 5 and 15, a point at 5 goes to LEFT and MIDDLE, 10 only to
        /// MIDDLE, 20 only to RIGHT. With one wall there is no MIDDLE and the split uses that
        /// wall's X; with no wall the returned map is empty.
        /// </summary>
        private Dictionary<TopLinePartTypeEnum, List<PointXZ>> GetTopLineParts(DXFImportTO dxfImport)
        {
            var mapTopLineParts = new Dictionary<TopLinePartTypeEnum, List<PointXZ>>();
            var pointsForTopLine = GetPointsForTopLine(dxfImport);
            if (dxfImport.UseLeftWall && dxfImport.UseRightWall)
            {
                double leftWallX = (double)dxfImport.LeftWallPosition.Value;
                double rightWallX = (double)dxfImport.RightWallPosition.Value;
                mapTopLineParts.Add(TopLinePartTypeEnum.LEFT, new List<PointXZ>());
                mapTopLineParts.Add(TopLinePartTypeEnum.MIDDLE, new List<PointXZ>());
                mapTopLineParts.Add(TopLinePartTypeEnum.RIGHT, new List<PointXZ>());
                foreach (var pointXZ in pointsForTopLine)
                {
                    if ((double)pointXZ.X.Value <= leftWallX)
                    {
                        mapTopLineParts[TopLinePartTypeEnum.LEFT].Add(pointXZ);
                    }
                    if ((double)pointXZ.X.Value >= leftWallX && (double)pointXZ.X.Value <= rightWallX)
                    {
                        mapTopLineParts[TopLinePartTypeEnum.MIDDLE].Add(pointXZ);
                    }
                    if ((double)pointXZ.X.Value >= rightWallX)
                    {
                        mapTopLineParts[TopLinePartTypeEnum.RIGHT].Add(pointXZ);
                    }
                }
            }
            else if (dxfImport.UseLeftWall && !dxfImport.UseRightWall) 
            {
                double leftWallX = (double)dxfImport.LeftWallPosition.Value;
                mapTopLineParts.Add(TopLinePartTypeEnum.LEFT, new List<PointXZ>());
                mapTopLineParts.Add(TopLinePartTypeEnum.RIGHT, new List<PointXZ>());
                foreach (var pointXZ in pointsForTopLine)
                {
                    if ((double)pointXZ.X.Value <= leftWallX)
                    {
                        mapTopLineParts[TopLinePartTypeEnum.LEFT].Add(pointXZ);
                    }
                    if ((double)pointXZ.X.Value >= leftWallX)
                    {
                        mapTopLineParts[TopLinePartTypeEnum.RIGHT].Add(pointXZ);
                    }
                }
            }
            else if (!dxfImport.UseLeftWall && dxfImport.UseRightWall)
            {
                double rightWallX = (double)dxfImport.RightWallPosition.Value;
                mapTopLineParts.Add(TopLinePartTypeEnum.LEFT, new List<PointXZ>());
                mapTopLineParts.Add(TopLinePartTypeEnum.RIGHT, new List<PointXZ>());
                foreach (var pointXZ in pointsForTopLine)
                {
                    if ((double)pointXZ.X.Value <= rightWallX)
                    {
                        mapTopLineParts[TopLinePartTypeEnum.LEFT].Add(pointXZ);
                    }
                    if ((double)pointXZ.X.Value >= rightWallX)
                    {
                        mapTopLineParts[TopLinePartTypeEnum.RIGHT].Add(pointXZ);
                    }
                }
            }
            return mapTopLineParts;
        }
    }
}
