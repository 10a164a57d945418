/*
 * Creates a default surcharge on a wall as an undoable action. On execute it adds the surcharge
 * with its stage-dependent data and activates it from the given stage, and on undo it deletes
 * both. With a pater surcharge, the new band is shifted a fixed distance below the pater and
 * pushed back up if it drops under the wall's lower extent. It also inherits the pater's surcharge
 * values, flags and per-stage multipliers.
 */
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;

namespace ParatiePlus.Command
{
    /// <summary>
    /// Add wall surcharge command
    /// </summary>
    public class AddWallSurchargeAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddWallSurchargeAction));

        private Wall _wall;
        private WallSurcharge _wallSurcharge;
        private WallSurcharge _pater;

        public AddWallSurchargeAction(Wall wall, Stage stage, WallSurcharge pater = null)
        {
            StageId = stage.Id;
            _wall = wall;
            _wallSurcharge = ServiceLocator.WallSurchargeService.CreateDefaultWallSurcharge(_wall);

            if(pater != null)
            {
                _pater = pater;

                // The shift is 2 in the M_KN_S_K system, converted to the project's unit system.
                // The following line rewraps it and keeps its raw value.
                var Distance = UomSystem.Convert(new PhysicalLength(2), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value;
                Distance = new PhysicalLength(Distance).Value.Value;

                var project = ServiceLocator.MainModelService.GetProject();
                var wallExtension = ServiceLocator.MainModelService.GetWallExtension(_wall);

                // Both elevations move down by the same distance, so the band's height is kept
                // unless the clamp below changes it.
                _wallSurcharge.TopElevation = new PhysicalLength((double)(pater.TopElevation.Value.Value - Distance));
                _wallSurcharge.LowerElevation = new PhysicalLength((double)(pater.LowerElevation.Value.Value - Distance));



                // Example: pater top 3 and lower 1 with a shift of 2 give top 1 and lower -1. If
                // Item1 is 0, deltat is 1 and lower becomes 0. The top stays at 1 because it is
                // not below 0, so the band shrinks from 2 to 1.
                if (_wallSurcharge.LowerElevation.Value.Value < wallExtension.Item1.Value.Value)
                    {
                        var deltat = (wallExtension.Item1.Value.Value - _wallSurcharge.LowerElevation.Value.Value);
                        _wallSurcharge.LowerElevation = new PhysicalLength(_wallSurcharge.LowerElevation.Value.Value + deltat);
                        // The top is raised by the same deltat only when it also lies below the
                        // wall's lower extent.
                        if (_wallSurcharge.TopElevation.Value.Value < wallExtension.Item1.Value.Value)
                            _wallSurcharge.TopElevation = new PhysicalLength(_wallSurcharge.TopElevation.Value.Value + deltat);
                    }

                
                

                _wallSurcharge.IsLoadPermanent = pater.IsLoadPermanent;
                // Missing pater surcharge values at either elevation default to 1.0, converted
                // from M_KN_S_K to the project's unit system.
                _wallSurcharge.SurchargeAtLowerElevation = new PhysicalPressure(pater.SurchargeAtLowerElevation != null ? pater.SurchargeAtLowerElevation.Value: UomSystem.Convert(new PhysicalPressure(1.0d), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
                _wallSurcharge.SurchargeAtTopElevation = new PhysicalPressure(pater.SurchargeAtTopElevation != null ? pater.SurchargeAtTopElevation.Value : UomSystem.Convert(new PhysicalPressure(1.0d), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
                _wallSurcharge.IsLiveLoad = pater.IsLiveLoad;
                _wallSurcharge.IsConnectedToSlaveNode = pater.IsConnectedToSlaveNode;
            }
            

            Name = "AddWallSurchargeAction";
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

            ServiceLocator.WallSurchargeService.AddWallSurcharge(_wallSurcharge);
            ServiceLocator.WallSurchargeService.CreateWallSurchargeStageDependentData(stage, _wallSurcharge);
            ServiceLocator.ActivationService.ActivateFromStage(_wallSurcharge, stage);

            var designSection = stage.Parent;

            // Per-stage multipliers are copied only when the pater has stage-dependent data in
            // this design section. The code relies on the new surcharge having an entry for every
            // stage in StageList.
            if (_pater != null && designSection.StageWallSurchargeDependentDataDictionary.ContainsKey(_pater))
            {
                //Copying stage properties
                foreach (var st in designSection.StageList)
                {
                    // A multiplier is copied into a new PhysicalPure only when the pater's
                    // multiplier and its value both exist. Otherwise the new surcharge's
                    // multiplier for that stage becomes null.
                    designSection.StageWallSurchargeDependentDataDictionary[_wallSurcharge][st].Multiplier = designSection.StageWallSurchargeDependentDataDictionary[_pater][st].Multiplier != null && designSection.StageWallSurchargeDependentDataDictionary[_pater][st].Multiplier.Value.HasValue ? new PhysicalPure(designSection.StageWallSurchargeDependentDataDictionary[_pater][st].Multiplier.Value.Value) : null;
                }
            }
        }

        protected override void UnExecuteCore()
        {
            // Undo removes the stage-dependent data before the surcharge, the reverse of the order
            // used in ExecuteCore.
            ServiceLocator.WallSurchargeService.DeleteWallSurchargeStageDependentData(_wallSurcharge);
            ServiceLocator.WallSurchargeService.DeleteWallSurcharge(_wallSurcharge);
        }
    }
}
