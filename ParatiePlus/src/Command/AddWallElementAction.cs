/*
 * Creates a wall element for a wall as an undoable action, optionally cloned from an existing
 * Pater element. The constructor builds the element only when wall sections exist. With a Pater,
 * it copies the Pater's properties and places the new element directly below it. ExecuteCore adds
 * the element, creates its stage-dependent data, activates it from the chosen stage and then
 * copies the Pater's per-stage stiffness factors. UnExecuteCore removes the data and then the
 * element. IsInvalidatingAnalysisStratigraphy depends on the wall's placement side.
 */
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;

namespace ParatiePlus.Command
{
    /// <summary>
    /// Add wall element command
    /// </summary>
    public class AddWallElementAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddWallElementAction));

        private Wall _wall;
        private WallElement _wallElement;
        private WallElement _pater;

        public AddWallElementAction(Wall wall, Stage stage, WallElement Pater = null)
        {
            StageId = stage.Id;
            _wall = wall;
            // When no sections exist, _wallElement stays null and Name is not assigned.
            if (WallElementSectionsAvailable())
            {
                _wallElement = ServiceLocator.WallElementService.CreateDefaultWallElement(_wall, stage);
                if(Pater != null)
                {
                    _pater = Pater;
                    
                    //Copying main properties from Parent element
                    _wallElement.IsConnectedToSlaveNode = Pater.IsConnectedToSlaveNode;
                    _wallElement.Section = Pater.Section;
                    // Example: Pater Z = 10 and ZMin = 4 give a height of 6. The new element gets
                    // Z = 4 and ZMin = -2, so it has the same height and its top sits at the
                    // Pater's bottom.
                    double zMinValue = Pater.ZMin.Value.Value;
                    double originalHeight = Pater.Z.Value.Value - zMinValue;

                    // Impostiamo la nuova Z e ZMin
                    _wallElement.Z = new PhysicalLength((double)zMinValue);
                    _wallElement.ZMin = new PhysicalLength((double)(zMinValue - originalHeight));

                    // A non-null spacing is wrapped in a new PhysicalLength instead of sharing the
                    // Pater's instance, while a null spacing stays null.
                    _wallElement.HorizontalSpacing = Pater.HorizontalSpacing != null ? new PhysicalLength(Pater.HorizontalSpacing.Value) : null;
                    _wallElement.HasPlasticBehaviour = Pater.HasPlasticBehaviour;
                    _wallElement.SlavecodeBottom = Pater.SlavecodeBottom;
                    _wallElement.SlavecodeTop = Pater.SlavecodeTop;
                    _wallElement.IsBottomLevelFixed = Pater.IsBottomLevelFixed;
                    _wallElement.IsBottomLevelPinned = Pater.IsBottomLevelPinned;
                    _wallElement.IsTopLevelFixed = Pater.IsTopLevelFixed;
                    _wallElement.IsTopLevelPinned = Pater.IsTopLevelPinned;
                    // A missing Pater moment falls back to zero.
                    _wallElement.Mp = Pater.Mp != null ? new PhysicalMomentPerUnit(Pater.Mp.Value.Value) : new PhysicalMomentPerUnit(0.0d);
                    // Missing friction angles default to 25 uphill and 20 downhill in the M_KN_S_K
                    // system, converted to the project's unit system. Angles that are present are
                    // copied as they are.
                    _wallElement.Flac_wallSoilFrictionUphill = new PhysicalAngle(Pater.Flac_wallSoilFrictionUphill == null ? UomSystem.Convert(new PhysicalAngle(25), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value : Pater.Flac_wallSoilFrictionUphill.Value);
                    _wallElement.Flac_wallSoilFrictionDownhill = new PhysicalAngle(Pater.Flac_wallSoilFrictionDownhill == null ? UomSystem.Convert(new PhysicalAngle(20), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value : Pater.Flac_wallSoilFrictionDownhill.Value);
                    
                }
                Name = "AddWallElementAction";
            }
        }

        public bool WallElementSectionsAvailable()
        {
            var sections = ServiceLocator.WallElementService.GetWallSections();
            // Returns true only for a non-null, non-empty section list.
            if (sections != null && sections.Count > 0)
            {
                return true;
            }
            return false;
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
            // Returns 2 for a LEFT wall and 3 for any other placement.
            if (_wall.WallPlacement == WallPlacementEnum.LEFT)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }

        public override int IsInvalidatingFiltration()
        {
            return 2;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        public override bool HasDataChanged()
        {
            return true;
        }

        protected override void ExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);

            ServiceLocator.WallElementService.AddWallElement(_wallElement);
            ServiceLocator.WallElementService.CreateWallElementStageDependentData(stage, _wallElement);
            // Activation runs after the stage-dependent data has been created for the element.
            ServiceLocator.ActivationService.ActivateFromStage(_wallElement, stage);

            var designSection = stage.Parent;
            // Copying happens only when the Pater has an entry in the design section's dictionary.
            // It relies on CreateWallElementStageDependentData having given the new element an
            // entry for every stage in StageList.
            if (_pater != null && designSection.StageWallElementDependentDataDictionary.ContainsKey(_pater))
            {
                //Copying stage properties
                foreach (var st in designSection.StageList)
                {
                    // For each stage, a stiffness factor is copied into a new PhysicalPure only
                    // when the Pater's factor and its inner value both exist. Otherwise the new
                    // element's factor for that stage is set to null.
                    designSection.StageWallElementDependentDataDictionary[_wallElement][st].StiffnessFactor = designSection.StageWallElementDependentDataDictionary[_pater][st].StiffnessFactor != null && designSection.StageWallElementDependentDataDictionary[_pater][st].StiffnessFactor.Value.HasValue ? new PhysicalPure(designSection.StageWallElementDependentDataDictionary[_pater][st].StiffnessFactor.Value.Value) : null;
                }

            }
        }

        protected override void UnExecuteCore()
        {
            // Undo removes the stage-dependent data before the element, the reverse of the order
            // used in ExecuteCore.
            ServiceLocator.WallElementService.DeleteWallElementStageDependentData(_wallElement);
            ServiceLocator.WallElementService.DeleteWallElement(_wallElement);
        }
    }
}
