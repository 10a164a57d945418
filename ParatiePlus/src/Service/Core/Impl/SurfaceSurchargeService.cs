/*
 * Manages the surface surcharges (distributed or point loads on the ground surface) of each design
 * section: it creates them with default values, finds and filters them, and adds, replaces and
 * removes them. It also keeps a separate table of per-stage data for each surcharge. Positions are
 * x coordinates compared against the X of the one or two walls active in the application's current
 * stage, which are read through ServiceLocator. Wall choice, allowed limits and side checks all
 * come from that comparison. Add, modify and delete change the section's list first and then
 * broadcast an Event<SurfaceSurcharge> with WeakReferenceMessenger, so receivers see the updated
 * model.
 */
using System.Collections.Generic;
using System.Linq;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System.Diagnostics;
using System;
using CommunityToolkit.Mvvm.Messaging;

namespace ParatiePlus.Service.Core.Impl
{
    public class SurfaceSurchargeService : ISurfaceSurchargeService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SurfaceSurchargeService));
        public SurfaceSurchargeService()
        {
        }

        /// <summary>
        /// Adds the surface surcharge.
        /// </summary>
        /// <param name="surfaceSurcharge">The surface surcharge.</param>
        /// <param name="designSection">The design section.</param>
        public void AddSurfaceSurcharge(SurfaceSurcharge surfaceSurcharge, DesignSection designSection)
        {
            // The surcharge is appended without any duplicate-id check. It becomes the current
            // selection before the ADD event is sent, so anything handling the event already finds
            // it selected.
            logger.Debug("AddSurfaceSurcharge(" + surfaceSurcharge.Id + ") to DesignSection (" + designSection.Name + ")");
            designSection.SurfaceSurchargeList.Add(surfaceSurcharge);
            ServiceLocator.ApplicationService.CurrentSelection = new ParatiePlus.TransferObject.CurrentSelection(surfaceSurcharge);
            logger.Debug("EVENT SND - SurfaceSurcharge Event - ADD");
            WeakReferenceMessenger.Default.Send<Event<SurfaceSurcharge>>(new Event<SurfaceSurcharge>(EventType.ADD, surfaceSurcharge));
        }

        /// <summary>
        /// Scans every design section in list order and returns the first surcharge whose Id
        /// matches, or null when none does.
        /// </summary>
        public SurfaceSurcharge GetSurfaceSurchargeById(int id)
        {
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (SurfaceSurcharge surfaceSurcharge in designSection.SurfaceSurchargeList)
                {
                    if (surfaceSurcharge.Id == id)
                    {
                        return surfaceSurcharge;
                    }
                }
            }
            return null;
        }

        //Method that returns all surface surcharges of the project.
        public List<SurfaceSurcharge> GetAllSurfaceSurchargesInProject()
        {
            // Builds a new list on each call, so callers may change it without touching the
            // sections' own lists.
            List<SurfaceSurcharge> surfaceSurcharges = new List<SurfaceSurcharge>();
            foreach (var designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (var surfSurch in designSection.SurfaceSurchargeList)
                {
                    // When BaseModelObject.ignoreVisibility is set, both visibility tests are
                    // skipped. A surcharge without a wall is left out in every case, because the
                    // Wall != null test is not covered by that flag.
                    if ((BaseModelObject.ignoreVisibility || surfSurch.IsVisible.Value.Value) && surfSurch.Wall!=null)
                    {
                        // The wall's own visibility also counts: a visible surcharge on a hidden
                        // wall is left out unless visibility is ignored.
                        if(BaseModelObject.ignoreVisibility || surfSurch.Wall.IsVisible.Value.Value)
                            surfaceSurcharges.Add(surfSurch);
                    }
                }
            }
            return surfaceSurcharges;
        }

        //Method that returns all surface surcharges of the project with the given stage
        public List<SurfaceSurcharge> GetAllSurfaceSurchargesByStage(Stage stage)
        {
            List<SurfaceSurcharge> surfaceSurcharges = new List<SurfaceSurcharge>();
            // A null stage, or a stage with no parent section, gives an empty list rather than
            // null.
            if (stage != null)
            {
                if (stage.Parent != null)
                {
                    // Only the stage's own design section is searched, and the stage itself is not
                    // used to filter by activation. For that, see
                    // GetAllActiveSurfaceSurchargesByStage.
                    var designSection = stage.Parent;
                    foreach (var SurfSurch in designSection.SurfaceSurchargeList)
                    {
                        if ((BaseModelObject.ignoreVisibility || SurfSurch.IsVisible.Value.Value) && SurfSurch.Wall!=null)
                        {
                            if(BaseModelObject.ignoreVisibility || SurfSurch.Wall.IsVisible.Value.Value)
                                surfaceSurcharges.Add(SurfSurch);
                        }
                    }
                }
            }
            return surfaceSurcharges;
        }

        //Method that returns all active surface surcharges of the project based on stages
        public List<SurfaceSurcharge> GetAllActiveSurfaceSurchargesByStage(Stage stage)
        {
            List<SurfaceSurcharge> surfaceSurcharges = new List<SurfaceSurcharge>();
            if (stage != null)
            {
                if (stage.Parent != null)
                {
                    var designSection = stage.Parent;
                    // The activation service decides which surcharges are active in this stage.
                    // Each one is then matched by Id to the instance held in this section's list,
                    // so callers get the model objects and not whatever the activation service
                    // returned.
                    var surfaceSurchargeList = ServiceLocator.ActivationService.GetActiveSurfaceSurchargesByStage(stage);
                    foreach (var surfaceSurcharge in surfaceSurchargeList)
                    {
                        var surfSurch = designSection.SurfaceSurchargeList.FirstOrDefault(x => x.Id.Equals(surfaceSurcharge.Id));
                        // Active entries with no matching Id in this section are dropped. The
                        // result keeps the order in which the activation service returned them.
                        if (surfSurch != null)
                        {
                            surfaceSurcharges.Add(surfSurch);
                        }
                    }
                }
            }
            return surfaceSurcharges;
        }

        public bool GetActiveValueOfSurfaceSurchargesByStage(Stage stage, SurfaceSurcharge SurfSurch)
        {
            bool value = false;
            // Reads the Active flag from the section's per-stage table, indexed first by surcharge
            // and then by stage. Both entries must exist, so
            // CreateSurfaceSurchargeStageDependentData must have run for this surcharge, and
            // stage.Parent must be non-null.
            if (stage.Parent.StageSurfaceSurchargeDependentDataDictionary[SurfSurch][stage].Active)
            {
                value = true;
            }
            return value;
        }

        public PointXZ Service_GetLowestToplineElevation(double xmin, double xmax, Stage stage)
        {
            // Passes straight through to ModelAnalyzer, with no conversion of the x range or the
            // result.
            return ModelAnalyzer.GetLowestToplineElevation(xmin, xmax, stage);
        }

        public PhysicalLength CalculateTopElevation(SurfaceSurcharge surfaceSurarge)
        {
            var designSection = ServiceLocator.MainModelService.GetDesignSectionBySurfaceSurchargeId(surfaceSurarge.Id);
            Random random = new Random();
            var point = ModelAnalyzer.GetTopLineElevationOnX((designSection.XMin.Value.Value + designSection.XMax.Value.Value) / 2 + (designSection.XMax.Value.Value - designSection.XMin.Value.Value) * (random.NextDouble() - 0.5), ServiceLocator.ApplicationService.CurrentStage);
            return point.Z;
        }

        //Method that create a default surface surcharge. 
        //Note: If no wall is in the current stage is selected, one surface surcharge is created without wall
        public SurfaceSurcharge CreateDefaultSurfaceSurcharge(Wall wall = null,bool concentrated = false)
        {
            var project = ServiceLocator.MainModelService.GetProject();
            var surfaceSurcharge = new SurfaceSurcharge(GuidGenerator.GenerateNewGuid());
            // PlaceAnyWay is set before DefinitionLimits runs below, because that flag decides
            // whether the limits cover the whole section or only one side of the wall.
            if (ServiceLocator.ApplicationService.EnableForVersion(22, 1))
            {
                surfaceSurcharge.PlaceAnyWay = false;
            }
            if (wall != null)
            {
                surfaceSurcharge.Wall = wall;
            }
            // DefinitionLimits runs only when a wall was passed in. Without one, the limits are
            // not set here, and DefinitionLimits would otherwise try to pick a wall for a
            // surcharge whose StartX is not yet set.
            if (surfaceSurcharge.Wall != null)
            {
                ServiceLocator.SurfaceSurchargeService.DefinitionLimits(surfaceSurcharge);
            }
            // With no wall the factor defaults to 1, but it is only read inside the wall branch
            // below.
            double cos = wall == null ? 1 :  (double)wall.ExitCosine.Value;
            if (wall != null)
            {
                // A positive ExitCosine puts the default load to the left of the wall, and
                // otherwise to its right. For example, with a wall at X = 10 and a right-facing
                // cosine, the load runs from 11 to 14.
                if (cos > 0)
                {
                    surfaceSurcharge.StartX = new PhysicalLength(wall.X - UomSystem.Convert(new PhysicalLength(4), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
                    surfaceSurcharge.EndX = new PhysicalLength(wall.X - 1);
                }
                else
                {
                    surfaceSurcharge.StartX = new PhysicalLength(wall.X + 1);
                    surfaceSurcharge.EndX = new PhysicalLength(wall.X + 4);
                }                
            }
            else
            {
                // With no wall, the load starts as a zero-width strip at x = 0.
                surfaceSurcharge.StartX = new PhysicalLength(0);
                surfaceSurcharge.EndX = new PhysicalLength(0);
            }
            // The elevation (Quota) is the lowest topline point between StartX and EndX in the
            // current stage, so the load sits on the ground surface at its lowest point over its
            // span.
            var pointXZ = ModelAnalyzer.GetLowestToplineElevation(surfaceSurcharge.StartX.Value.Value, surfaceSurcharge.EndX.Value.Value, ServiceLocator.ApplicationService.CurrentStage);
            surfaceSurcharge.Quota = pointXZ.Z;
            if (concentrated)
            {
                surfaceSurcharge.Name = "SurfacePointLoad";
                surfaceSurcharge.Concentrated = true;
                // A point load has zero width: EndX is reset to StartX after Quota was already
                // worked out over the original span.
                surfaceSurcharge.EndX = new PhysicalLength(surfaceSurcharge.StartX.Value.Value);
            }
            else
            {
                surfaceSurcharge.Name = "SurfaceSurcharge";
            }
            // Makes the name unique among the surcharges returned by
            // GetAllSurfaceSurchargesInProject, so hidden or wall-less ones are not compared. On
            // each clash the counter i is appended and the scan starts again. For example, with
            // "SurfaceSurcharge" and "SurfaceSurcharge_0" both present, the name becomes
            // "SurfaceSurcharge_0" and then "SurfaceSurcharge_0_1".
            if (GetAllSurfaceSurchargesInProject().Count > 0)
            {
                int i = 0;
                int j = 99;
                // j counts the clashes found in one scan, so a scan with no clash ends the loop.
                // The limit on i caps the loop at about 10001 renames.
                while (j > 0 && i <= 10000)
                {
                    j = 0;
                    foreach (SurfaceSurcharge item in GetAllSurfaceSurchargesInProject())
                    {
                        if (item.Name == surfaceSurcharge.Name)
                        {
                            surfaceSurcharge.Name = surfaceSurcharge.Name + "_" + i;
                            i++;
                            j++;
                            break;
                        }
                    }
                }
            }
            surfaceSurcharge.DispersionAngle = new PhysicalAngle(45);
            double value = 10;
            // The default of 10 is read as a pressure in the M_KN_S_K system and converted to the
            // project's units. Start and end get the same value, so the default load is uniform.
            surfaceSurcharge.StartPressure = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(value), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            surfaceSurcharge.Resultant = new PhysicalLoad(UomSystem.Convert(new PhysicalLoad((double)surfaceSurcharge.StartPressure.Value), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            surfaceSurcharge.EndPressure = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(value), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            surfaceSurcharge.IsLiveLoad = false;
            surfaceSurcharge.ApplytoBothWalls = false;

            
            return surfaceSurcharge;
        }

        public SurfaceSurcharge CreateBackUpSurfaceSurcharge(Wall wall, SurfaceSurcharge surfaceSur)
        {
            // Gets a fresh id and copies the geometry, pressures, elevation and both-walls flag
            // from the source surcharge onto the given wall. The name is fixed and not made
            // unique, and PlaceAnyWay is always true, so DefinitionLimits would give it the wider
            // limits.
            var surfaceSurcharge = new SurfaceSurcharge(GuidGenerator.GenerateNewGuid());
            
            surfaceSurcharge.DispersionAngle = new PhysicalAngle(surfaceSur.DispersionAngle);
            surfaceSurcharge.EndPressure = new PhysicalPressure(surfaceSur.EndPressure);
            surfaceSurcharge.EndX = new PhysicalLength(surfaceSur.EndX);
            surfaceSurcharge.IsLiveLoad = false;
            surfaceSurcharge.Name = "SurfaceSurcharge";
            surfaceSurcharge.PlaceAnyWay = true;
            surfaceSurcharge.Quota = surfaceSur.Quota;
            surfaceSurcharge.StartPressure = new PhysicalPressure(surfaceSur.StartPressure);
            surfaceSurcharge.StartX = new PhysicalLength(surfaceSur.StartX);
            surfaceSurcharge.Wall = wall;            
            surfaceSurcharge.ApplytoBothWalls = surfaceSur.ApplytoBothWalls;
            return surfaceSurcharge;
        }

        //This methos verify if the surchage  has start x on one side and end x on the other side respect the wall one (Used for "monte valle" models)
        public bool VerifyLoadMonteValle(SurfaceSurcharge surfaceSurcharge)
        {
            // Everything here reads the application's current stage, not a stage belonging to the
            // surcharge, and surfaceSurcharge.Wall must be set.
            var currentStage = ServiceLocator.ApplicationService.CurrentStage;
            var designSection = currentStage.Parent;
            if (ServiceLocator.MainModelService.GetAllWallsByStage(currentStage).Count == 1)
            {
                // With one wall, the load must lie wholly on one side, and touching the wall is
                // allowed on that side. For example, with a wall at X = 5, a load from 1 to 5
                // passes, while a load from 3 to 7 crosses the wall and fails.
                if (surfaceSurcharge.StartX < surfaceSurcharge.Wall.X && surfaceSurcharge.EndX <= surfaceSurcharge.Wall.X)
                {
                    return true;
                }
                else if (surfaceSurcharge.StartX >= surfaceSurcharge.Wall.X && surfaceSurcharge.EndX > surfaceSurcharge.Wall.X)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // With two walls, a LEFT wall accepts loads to its left or between itself and the
                // right wall. Any other placement accepts loads to its right or between the left
                // wall and itself.
                if (surfaceSurcharge.Wall.WallPlacement == WallPlacementEnum.LEFT)
                {
                    if (surfaceSurcharge.StartX < surfaceSurcharge.Wall.X && surfaceSurcharge.EndX <= surfaceSurcharge.Wall.X)
                    {
                        return true;
                    }
                    else if (surfaceSurcharge.StartX >= surfaceSurcharge.Wall.X && surfaceSurcharge.EndX <= designSection.WallRight.X)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (surfaceSurcharge.StartX >= surfaceSurcharge.Wall.X && surfaceSurcharge.EndX > surfaceSurcharge.Wall.X)
                    {
                        return true;
                    }
                    else if (surfaceSurcharge.StartX >= designSection.WallLeft.X && surfaceSurcharge.EndX <= surfaceSurcharge.Wall.X)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        //This method Defines the right limit point of the surface surcharge by the start position of the surface surcharge
        public void DefinitionRightLimitPoint(SurfaceSurcharge surfaceSurcharge)
        {
            var currentStage = ServiceLocator.ApplicationService.CurrentStage;
            var designSection = currentStage.Parent;
            // walls[0] is taken as the left wall and walls[1] as the right one. The result is the
            // nearest wall X at or to the right of StartX, or the section's XMax past the last
            // wall.
            var walls = ServiceLocator.MainModelService.GetAllWallsByStage(currentStage);
            if (walls.Count == 1)
            {
                if (surfaceSurcharge.StartX < surfaceSurcharge.Wall.X)
                {
                    surfaceSurcharge.RightLimitPoint = surfaceSurcharge.Wall.X;
                }
                else if (surfaceSurcharge.StartX >= surfaceSurcharge.Wall.X)
                {
                    surfaceSurcharge.RightLimitPoint = designSection.XMax;
                }
            }
            else
            {
                // Example with walls at 0 and 10: StartX of -3 gives 0, StartX of 5 gives 10, and
                // StartX of 12 gives XMax.
                if (surfaceSurcharge.StartX < walls[0].X)
                {
                    surfaceSurcharge.RightLimitPoint = walls[0].X;
                }
                else if (surfaceSurcharge.StartX >= walls[0].X && surfaceSurcharge.StartX < walls[1].X)
                {
                    surfaceSurcharge.RightLimitPoint = walls[1].X;
                }
                else
                {
                    surfaceSurcharge.RightLimitPoint = designSection.XMax;
                }
            }
        }

        //Method that defines  left and rifht Limits of surface surcharges
        public void DefinitionLimits(SurfaceSurcharge surfaceSurcharge)
        {
            var currentStage = ServiceLocator.ApplicationService.CurrentStage;
            var designSection = currentStage.Parent;
            // A surcharge with no wall is first assigned one through
            // SelectCorrectWallforSurcharge. The next line needs a wall, so that choice must
            // return non-null.
            if (surfaceSurcharge.Wall == null)
            {
                Wall wall = SelectCorrectWallforSurcharge(currentStage, surfaceSurcharge);
                surfaceSurcharge.Wall = wall;
            }
            // The wall's X is used below to tell which of the two walls the surcharge belongs to,
            // by comparing it with walls[0].X and walls[1].X.
            PhysicalLength point = surfaceSurcharge.Wall.X;
            var walls = ServiceLocator.MainModelService.GetAllWallsByStage(currentStage);
            if (walls.Count == 1)
            {
                if (surfaceSurcharge.Wall.ExitCosine > 0)
                {
                    // PlaceAnyWay opens the whole section, XMin to XMax, whichever way the single
                    // wall faces.
                    if (surfaceSurcharge.PlaceAnyWay)
                    {
                        surfaceSurcharge.RightLimit = designSection.XMax;
                        surfaceSurcharge.LeftLimit = designSection.XMin;
                    }
                    else
                    {
                        // In this branch the load spans from the section start to the wall.
                        surfaceSurcharge.RightLimit = surfaceSurcharge.Wall.X;
                        surfaceSurcharge.LeftLimit = designSection.XMin;
                    }
                }
                else
                {
                    if (surfaceSurcharge.PlaceAnyWay)
                    {
                        surfaceSurcharge.RightLimit = designSection.XMax;
                        surfaceSurcharge.LeftLimit = designSection.XMin;
                    }
                    else
                    {
                        surfaceSurcharge.RightLimit = designSection.XMax;
                        // A wall with a non-positive ExitCosine limits the load to the stretch
                        // from the wall to the section end.
                        surfaceSurcharge.LeftLimit = surfaceSurcharge.Wall.X;
                    }
                }
            }
            // Two or more walls: only walls[0] and walls[1] are used, and they are assumed to run
            // left to right.
            if (walls.Count > 1)
            {
                if (surfaceSurcharge.Wall.ExitCosine > 0)
                {
                    // With PlaceAnyWay, the load may also reach past its own wall, up to the other
                    // wall. For example, on the left wall it runs from XMin to the right wall.
                    if (surfaceSurcharge.PlaceAnyWay)
                    {
                        if (point == walls[0].X)
                        {
                            surfaceSurcharge.RightLimit = walls[1].X;
                            surfaceSurcharge.LeftLimit = designSection.XMin;
                        }
                        else
                        {
                            surfaceSurcharge.RightLimit = designSection.XMax;
                            surfaceSurcharge.LeftLimit = walls[0].X;
                        }
                    }
                    else
                    {
                        // Without PlaceAnyWay, a right-facing surcharge on the left wall stays
                        // between XMin and that wall. On the right wall it stays between the two
                        // walls.
                        if (point == walls[0].X)
                        {
                            surfaceSurcharge.RightLimit = walls[0].X;
                            surfaceSurcharge.LeftLimit = designSection.XMin;
                        }
                        else
                        {
                            surfaceSurcharge.RightLimit = walls[1].X;
                            surfaceSurcharge.LeftLimit = walls[0].X;
                        }
                    }
                }
                else
                {
                    if (surfaceSurcharge.PlaceAnyWay)
                    {
                        if (point == walls[1].X)
                        {
                            surfaceSurcharge.RightLimit = designSection.XMax;
                            surfaceSurcharge.LeftLimit = walls[0].X;
                        }
                        else
                        {
                            surfaceSurcharge.LeftLimit = designSection.XMin;
                            surfaceSurcharge.RightLimit = walls[1].X;
                        }
                    }
                    else
                    {
                        // Without PlaceAnyWay, a surcharge on the right wall whose cosine is not
                        // positive stays between that wall and XMax. On the left wall it stays
                        // between the two walls.
                        if (point == walls[1].X)
                        {
                            surfaceSurcharge.RightLimit = designSection.XMax;
                            surfaceSurcharge.LeftLimit = walls[1].X;
                        }
                        else
                        {
                            surfaceSurcharge.RightLimit = walls[1].X;
                            surfaceSurcharge.LeftLimit = walls[0].X;
                        }
                    }
                }
                // This check runs last, so ApplytoBothWalls replaces any limits set above with the
                // stretch between the two walls. It has no effect with a single wall.
                if (surfaceSurcharge.ApplytoBothWalls)
                {
                    surfaceSurcharge.RightLimit = walls[1].X;
                    surfaceSurcharge.LeftLimit = walls[0].X;
                }

            }
        }

        //Method that returns the wall that refers to the surface surcharge
        public Wall SelectCorrectWallforSurcharge(Stage stage, SurfaceSurcharge surfaceSurcharge)
        {
            Wall wall = null;
            var walls = ServiceLocator.MainModelService.GetAllWallsByStage(stage);
            // No walls in the stage, or a null list, gives a null result.
            if (walls != null && walls.Count > 0)
            {
                if (walls.Count == 1)
                {
                    wall = walls[0];
                }
                else
                {
                    // When a wall is selected, the first wall is used only if the selection's Id
                    // matches it. Any other selected wall, even one not among these two, maps to
                    // walls[1].
                    if (ServiceLocator.ApplicationService.CurrentSelection != null && ServiceLocator.ApplicationService.CurrentSelection.ModelObject is Wall)
                    {
                        if (ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id == walls[0].Id)
                        {
                            wall = walls[0];
                        }
                        else
                        {
                            wall = walls[1];
                        }
                    }
                    else
                    {
                        // The cosine pairs are tested for exactly -1 or 1. Every pair except
                        // inward-facing walls (-1, then 1) picks the right wall when StartX lies
                        // past it, and otherwise the left wall. Cosine values other than ±1 match
                        // no branch and leave the result null.
                        if (walls[0].ExitCosine == -1 && walls[1].ExitCosine == -1)
                        {
                            if (surfaceSurcharge.StartX > walls[1].X)
                            {
                                wall = walls[1];
                            }
                            else
                            {
                                wall = walls[0];
                            }
                        }
                        if (walls[0].ExitCosine == 1 && walls[1].ExitCosine == 1)
                        {
                            if (surfaceSurcharge.StartX > walls[1].X)
                            {
                                wall = walls[1];
                            }
                            else
                            {
                                wall = walls[0];
                            }
                        }
                        if (walls[0].ExitCosine == 1 && walls[1].ExitCosine == -1)
                        {
                            if (surfaceSurcharge.StartX > walls[1].X)
                            {
                                wall = walls[1];
                            }
                            else
                            {
                                wall = walls[0];
                            }
                        }
                        // When the first wall faces -1 and the second 1, the first wall is always
                        // chosen, whatever the position.
                        if (walls[0].ExitCosine == -1 && walls[1].ExitCosine == 1)
                        {
                            wall = walls[0];
                        }
                    }
                }
            }
            else
            {
                wall = null;
            }
            return wall;
        }

        /// <summary>
        /// Returns true only when the stage has at least two walls and the first two have
        /// ExitCosine -1 and 1 in that order. The surcharge argument is not read.
        /// </summary>
        public bool VerifyDoubleLoad(Stage stage, SurfaceSurcharge surfaceSurcharge)
        {
            bool check = false;
            var walls = ServiceLocator.MainModelService.GetAllWallsByStage(stage);
            if (walls != null && walls.Count > 1)
            {
                if (walls[0].ExitCosine == -1 && walls[1].ExitCosine == 1)
                {
                    check = true;
                }
            }
            else
            {
                check = false;
            }
            return check;
        }

        public void ModifySurfaceSurcharge(SurfaceSurcharge surfaceSurcharge)
        {
            var project = ServiceLocator.MainModelService.GetProject();
            // Returns quietly when there is no project or section list, and sends no event.
            if (project == null || project.DesignSectionList == null)
            {
                return;
            }
            // The owning section is found by Id, so the passed object may be a different instance
            // from the one stored.
            var designSection = GetDesignSectionBySurfaceSurcharge(surfaceSurcharge);
            if (designSection != null)
            {
                for (var i = 0; i < designSection.SurfaceSurchargeList.Count; i++)
                {
                    // Every list slot whose Id matches is overwritten with the passed instance, so
                    // later lookups return this object. The MODIFY event goes out after the
                    // replacement.
                    if (designSection.SurfaceSurchargeList[i].Id == surfaceSurcharge.Id)
                    {
                        designSection.SurfaceSurchargeList[i] = surfaceSurcharge;
                    }
                }
                logger.Debug("EVENT SND - SurfaceSurcharge Event - MODIFY");
                WeakReferenceMessenger.Default.Send<Event<SurfaceSurcharge>>(new Event<SurfaceSurcharge>(EventType.MODIFY, surfaceSurcharge));
            }
        }

        public void DeleteSurfaceSurcharge(SurfaceSurcharge surfaceSurcharge)
        {
            logger.Debug("DeleteSurfaceSurcharge(" + surfaceSurcharge + ")");
            // The section is found by Id, but List.Remove uses the element type's equality. The
            // DELETE event is sent whether or not Remove found an element.
            var designSection = GetDesignSectionBySurfaceSurcharge(surfaceSurcharge);
            if (designSection != null)
            {
                designSection.SurfaceSurchargeList.Remove(surfaceSurcharge);
                logger.Debug("EVENT SND - SurfaceSurcharge Event - DELETE");
                WeakReferenceMessenger.Default.Send<Event<SurfaceSurcharge>>(new Event<SurfaceSurcharge>(EventType.DELETE, surfaceSurcharge));
            }
        }

        public void ModifySurfaceSurchargeStageDependentData(SurfaceSurcharge surfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData> data)
        {
            var designSection = GetDesignSectionBySurfaceSurcharge(surfaceSurcharge);
            if (designSection != null)
            {
                // Replaces the whole per-stage table only for a surcharge that already has an
                // entry. Otherwise nothing changes and no event is sent.
                if (designSection.StageSurfaceSurchargeDependentDataDictionary.ContainsKey(surfaceSurcharge))
                {
                    designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge] = data;
                    logger.Debug("EVENT SND - SurfaceSurcharge Event - MODIFY");
                    WeakReferenceMessenger.Default.Send<Event<SurfaceSurcharge>>(new Event<SurfaceSurcharge>(EventType.MODIFY, surfaceSurcharge));
                }
            }
        }

        public void CreateSurfaceSurchargeStageDependentData(Stage stage, SurfaceSurcharge surfaceSurcharge)
        {
            var designSection = stage.Parent;
            // Any existing per-stage data for this surcharge is thrown away and rebuilt. Every
            // stage of the section then gets a new default SurfaceSurchargeStageDependentData, so
            // the Active lookups above succeed for any stage in StageList.
            if (!designSection.StageSurfaceSurchargeDependentDataDictionary.ContainsKey(surfaceSurcharge))
            {
                designSection.StageSurfaceSurchargeDependentDataDictionary.Add(surfaceSurcharge, new Dictionary<Stage, SurfaceSurchargeStageDependentData>());
            }
            else
            {
                designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge] = new Dictionary<Stage, SurfaceSurchargeStageDependentData>();
            }
            foreach (Stage s in designSection.StageList)
            {
                designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge].Add(s, new SurfaceSurchargeStageDependentData());
            }
        }

        public void DeleteSurfaceSurchargeStageDependentData(SurfaceSurcharge surfaceSurcharge)
        {
            // Assumes the surcharge is still in a section's list, so this must run before
            // DeleteSurfaceSurcharge removes it. Otherwise the section is null and the next line
            // fails.
            var designSection = GetDesignSectionBySurfaceSurcharge(surfaceSurcharge);
            designSection.StageSurfaceSurchargeDependentDataDictionary.Remove(surfaceSurcharge);
        }

        public DesignSection GetDesignSectionBySurfaceSurcharge(SurfaceSurcharge surfaceSurcharge)
        {
            // Matches by Id across all sections and returns the first section that holds the
            // surcharge, or null when none does.
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (SurfaceSurcharge currentSurfaceSurcharge in designSection.SurfaceSurchargeList)
                {
                    if (surfaceSurcharge.Id == currentSurfaceSurcharge.Id)
                    {
                        return designSection;
                    }
                }
            }
            return null;
        }
    }
}
