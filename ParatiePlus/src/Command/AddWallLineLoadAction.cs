/*
 * Creates a default line load on a wall as an undoable action. On execute it adds the load with
 * its stage-dependent data and activates it from the given stage, and on undo it removes both.
 * With a pater load, the new load is placed a fixed distance below the pater, clamped to the
 * wall's lower extent. It also inherits the pater's forces, moment, flags and per-stage
 * multipliers.
 */
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;

namespace ParatiePlus.Command
{
    /// <summary>
    /// Add wall line load command
    /// </summary>
    public class AddWallLineLoadAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddWallLineLoadAction));

        private Wall _wall;
        private WallLineLoad _wallLineLoad;
        private WallLineLoad _pater;

        public AddWallLineLoadAction(Wall wall, Stage stage, WallLineLoad pater = null)
        {
            StageId = stage.Id;
            _wall = wall;
            _wallLineLoad = ServiceLocator.WallLineLoadService.CreateDefaultWallLineLoad(_wall);
            if(pater != null)
            {
                _pater = pater;

                // The offset is 2 in the M_KN_S_K system, converted to the project's unit system.
                // The next line rewraps it and reads its raw value.
                var Distance = UomSystem.Convert(new PhysicalLength(2), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value;
                Distance = new PhysicalLength(Distance).Value.Value;

                var wallExtension = ServiceLocator.MainModelService.GetWallExtension(wall);

                // Example: a pater elevation of 5 with an offset of 2 gives 3. If the wall
                // extension's Item1 is 4, the check below raises the elevation to 4, so Item1 acts
                // as a lower bound.
                _wallLineLoad.Elevation = new PhysicalLength((double)(pater.Elevation.Value.Value - Distance));

                if (_wallLineLoad.Elevation.Value.Value < wallExtension.Item1.Value.Value)
                    _wallLineLoad.Elevation = new PhysicalLength((double?)wallExtension.Item1);

                var project = ServiceLocator.MainModelService.GetProject();
                // A missing pater Px defaults to 1.0, and a missing Pz or M defaults to 0. Each
                // default is converted from M_KN_S_K to the project's unit system.
                _wallLineLoad.Px = new PhysicalLoad(pater.Px != null ? pater.Px.Value : UomSystem.Convert(new PhysicalLoad(1.0d), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
                _wallLineLoad.Pz = new PhysicalLoad(pater.Pz != null ? pater.Pz.Value : UomSystem.Convert(new PhysicalLoad(0.0d), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
                _wallLineLoad.M = new PhysicalMomentPerUnit(pater.M != null ? pater.M.Value : UomSystem.Convert(new PhysicalMomentPerUnit(0.0d), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
                _wallLineLoad.IsLiveLoad = pater.IsLiveLoad;
                _wallLineLoad.IsConnectedToSlaveNode = pater.IsConnectedToSlaveNode;
            }
            

            Name = "AddWallLineLoadAction";
        }

        public override string Name
        {
            get;
            set;
        }

        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return 0;
        }

        public override int IsInvalidatingFiltration()
        {
            return 0;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return false;
        }

        public override bool HasDataChanged()
        {
            return true;
        }

        protected override void ExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);

            ServiceLocator.WallLineLoadService.AddWallLineLoad(_wallLineLoad);
            ServiceLocator.WallLineLoadService.CreateWallLineLoadStageDependentData(stage, _wallLineLoad);
            ServiceLocator.ActivationService.ActivateFromStage(_wallLineLoad, stage);

            var designSection = stage.Parent;

            // Multipliers are copied only when the pater has stage-dependent data in this design
            // section. The code relies on the new load having an entry for every stage in
            // StageList.
            if (_pater != null && designSection.StageWallLineLoadDependentDataDictionary.ContainsKey(_pater))
            {
                //Copying stage properties
                foreach (var st in designSection.StageList)
                {
                    // A multiplier is copied into a new PhysicalPure only when the pater's
                    // multiplier and its value both exist. Otherwise the new load's multiplier for
                    // that stage becomes null.
                    designSection.StageWallLineLoadDependentDataDictionary[_wallLineLoad][st].Multiplier = designSection.StageWallLineLoadDependentDataDictionary[_pater][st].Multiplier != null && designSection.StageWallLineLoadDependentDataDictionary[_pater][st].Multiplier.Value.HasValue ? new PhysicalPure(designSection.StageWallLineLoadDependentDataDictionary[_pater][st].Multiplier.Value.Value) : null;
                }
            }
        }

        protected override void UnExecuteCore()
        {
            // Undo deletes the stage-dependent data before the load, the reverse of the order used
            // in ExecuteCore.
            ServiceLocator.WallLineLoadService.DeleteWallLineLoadStageDependentData(_wallLineLoad);
            ServiceLocator.WallLineLoadService.DeleteWallLineLoad(_wallLineLoad);
        }
    }
}
