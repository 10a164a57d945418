/*
 * Builds a new design section with default settings: domain bounds, analysis and design
 * properties, a first stage and a left wall at X = 0. By default it also adds a wall element and a
 * nominal design assumption. The first stage gets a flat ground line, water lines and empty
 * surcharges. All defaults are stated in the M_KN_S_K unit system and converted to the project's
 * unit system. The stage must exist before the wall and wall element are activated in it, and its
 * top line must be set before cutting and slope setup.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class MainModelService : IMainModelService
    {
        public DesignSection CreateDefaultDesignSection(string name, bool nowallelement = false)
        {
            var addesignsection = new DesignSection();
            addesignsection.Id = GuidGenerator.GenerateNewGuid();
            addesignsection.Name = name;
            // The domain bounds are -15/15 in X and -30/10 in Z, in M_KN_S_K units, converted to
            // the project units; in a project already using M_KN_S_K they stay unchanged.
            addesignsection.XMin = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-15), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            addesignsection.XMax = new PhysicalLength(UomSystem.Convert(new PhysicalLength(15), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            addesignsection.ZMin = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-30), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            addesignsection.ZMax = new PhysicalLength(UomSystem.Convert(new PhysicalLength(10), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            addesignsection.Axisymm = false;
            // Assumes the project holds at least one stratigraphy, because index 0 is read without
            // a check.
            addesignsection.Stratigraphy = _project.StratigraphyList[0];
            addesignsection.AnalysisProperty = CreateDefaultAnalysisProperty();
            addesignsection.DesignProperty = CreateDefaultDesignProperty();
            // The stage is created and registered first because the wall and wall element
            // activations below are attached to it.
            var addstage = CreateNewStage(addesignsection);
            AddStageToDesignSection(addstage, addesignsection);
            // WAll
            var addwall = new Wall(GuidGenerator.GenerateNewGuid());
            addwall.Name = "Left Wall";
            addwall.X = new PhysicalLength(0);
            addwall.WallPlacement = WallPlacementEnum.LEFT;
            addwall.ExitCosine = new PhysicalPure(1);
            addesignsection.WallLeft = addwall;
            // attivo il muro al primo stage
            ServiceLocator.ActivationService.CreateNewWallActivation(addstage, addwall);
            // WAllELEMENT
            if (!nowallelement)
            {
                // When nowallelement is true, this wall element is skipped, along with the nominal
                // design assumption and the CurrentDesignAssumption update.
                var wallelementadd = ServiceLocator.WallElementService.CreateDefaultWallElement(addwall, null);
                addesignsection.StructuralElementList.Add(wallelementadd);

                addesignsection.DesignAssumptionList.Add(ServiceLocator.DesignAssumptionService.CreateNominalDesignAssumption());
                // Index 0 is the nominal assumption just added when the new section's list starts
                // empty.
                ServiceLocator.ApplicationService.CurrentDesignAssumption = addesignsection.DesignAssumptionList[0];

                ServiceLocator.ActivationService.CreateNewWallElementActivation(addstage, wallelementadd);
            }

            //topline di default
            var addtopline = new TopLine(GuidGenerator.GenerateNewGuid());

            // The ground line has two flat parts at Z = 0 that meet at the wall: from XMin to the
            // wall X, and from the wall X to XMax. In M_KN_S_K units these are -15 to 0 and 0 to
            // 15. Zero needs no conversion, and XMin and XMax are already in project units.
            addtopline.TopLineParts = new List<TopLinePart>();
            var leftTopLinePart = new TopLinePart(GuidGenerator.GenerateNewGuid());
            leftTopLinePart.TopLinePartType = TopLinePartTypeEnum.LEFT;
            leftTopLinePart.Points = new List<PointXZ>();
            leftTopLinePart.Points.Add(new PointXZ(addesignsection.XMin.Value.Value, 0.0));
            leftTopLinePart.Points.Add(new PointXZ(addwall.X.Value.Value, 0.0));
            addtopline.TopLineParts.Add(leftTopLinePart);
            var rightTopLinePart = new TopLinePart(GuidGenerator.GenerateNewGuid());
            rightTopLinePart.TopLinePartType = TopLinePartTypeEnum.RIGHT;
            rightTopLinePart.Points = new List<PointXZ>();
            rightTopLinePart.Points.Add(new PointXZ(addwall.X.Value.Value, 0.0));
            rightTopLinePart.Points.Add(new PointXZ( addesignsection.XMax.Value.Value, 0.0));
            addtopline.TopLineParts.Add(rightTopLinePart);
            // The top line must be on the stage before CutLayers and SetSlopeAngleForTopLine,
            // which both take the stage.
            addstage.TopLine = addtopline;

            // Vado a fare il cut del terreno che  nel loading c'è per default
            CutLayers(addstage);
            //topline slope
            ServiceLocator.TopLineService.SetSlopeAngleForTopLine(addstage);

            var water = new Water(GuidGenerator.GenerateNewGuid());
            water.WaterType = WaterTypeEnum.LINEAR;
            water.LiningLeftWall = false;
            water.LiningRightWall = false;
            water.ZBalanceLeftBottomFlag = true;
            water.ZBalanceRightBottomFlag = true;
            water.SameMiddleWaterLineElevation = false;
            water.WaterLineParts = new List<WaterLinePart>();
            var leftWaterLinePart = new WaterLinePart(GuidGenerator.GenerateNewGuid());
            leftWaterLinePart.WaterLinePartType = WaterLinePartTypeEnum.LEFT;
            // Both water line parts get the same elevation, -5 in M_KN_S_K units, converted to
            // project units.
            leftWaterLinePart.Elevation = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-5), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            water.WaterLineParts.Add(leftWaterLinePart);
            var rightWaterLinePart = new WaterLinePart(GuidGenerator.GenerateNewGuid());
            rightWaterLinePart.WaterLinePartType = WaterLinePartTypeEnum.RIGHT;
            rightWaterLinePart.Elevation = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-5), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            water.WaterLineParts.Add(rightWaterLinePart);
            addstage.Water = water;

            //surcharge
            addstage.Surcharges = new Surcharges(GuidGenerator.GenerateNewGuid());

            // The empty analysis stratigraphy is attached first, then filled from the section by
            // SetDefaultAnalysisStratigraphy. That call comes last, after the section's
            // stratigraphy and stage are set.
            addesignsection.AnalysisStratigraphy = new AnalysisStratigraphy(GuidGenerator.GenerateNewGuid());
            SetDefaultAnalysisStratigraphy(addesignsection);

            return addesignsection;
        }
    }
}
