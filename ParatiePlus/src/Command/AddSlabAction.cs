/*
 * Adds a slab between the left and right walls of a stage's design section as an undoable action,
 * optionally copying an existing slab passed as Pater. The constructor builds the slab only when
 * slab sections exist. When Pater is given, it copies Pater's scalar settings and uses
 * GetZCoordinate to place the copy below Pater within the walls' common range. ExecuteCore
 * registers the slab, creates its per-stage data, activates it from the stage, then copies Pater's
 * per-stage loads and strains. UnExecuteCore removes the per-stage data before the slab itself.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System;

namespace ParatiePlus.Command
{
    public class AddSlabAction : ParatiePlusAction
    {
        private readonly Wall _leftWall;
        private readonly Wall _rightWall;
        private readonly Slab _slab;
        private readonly Slab _pater;
        
        /// <summary>
        /// If SlabSectionsAvailable returns false, no slab is created and _slab and _pater stay
        /// null.
        /// </summary>
        public AddSlabAction(Stage stage, Slab Pater = null)
        {
            StageId = stage.Id;
            _leftWall = stage.Parent.WallLeft;
            _rightWall = stage.Parent.WallRight;
            if (SlabSectionsAvailable())
            {
                _slab = ServiceLocator.SlabService.CreateDefaultSlab(_leftWall, _rightWall);
                if (Pater != null)
                {
                    _pater = Pater;
                    // A missing horizontal spacing on Pater becomes zero. Angle, percent and
                    // Winkler constant are copied into new quantity objects, while Section is
                    // assigned by reference and so is shared with Pater.
                    _slab.HorizontalSpacing = Pater.HorizontalSpacing != null ? new PhysicalLength(Pater.HorizontalSpacing.Value) : new PhysicalLength(0);
                    _slab.IsConnectedToSlaveNode = Pater.IsConnectedToSlaveNode;
                    _slab.Angle = new PhysicalAngle(Pater.Angle.Value.Value);
                    _slab.Section = Pater.Section;
                    _slab.EndMomentConnectionEffectivePercent = new PhysicalPure(Pater.EndMomentConnectionEffectivePercent.Value.Value);
                    _slab.WinklerConstant = new PhysicalUnitWeight(Pater.WinklerConstant.Value.Value);
                    // The copy is shifted below Pater instead of overlapping it, within the band
                    // both walls cover.
                    _slab.Z = GetZCoordinate(stage, Pater.Z);
                    _slab.Flac_IsAttachedToWall = Pater.Flac_IsAttachedToWall;
                }
                Name = "AddSlabAction";
            }
        }

        /// <summary>
        /// Tries offsets of 2, 1, 0, -1 ... metres, each converted to project units, and returns
        /// the first paterZ minus offset that lies inside the band. Example: walls whose
        /// Item1/Item2 give maxWall = -10 and minWall = 0, with paterZ = -9.5. Offset 2 gives
        /// -11.5, which is below -10 and rejected. Offset 1 gives -10.5, also rejected. Offset 0
        /// gives -9.5, which is accepted.
        /// </summary>
        public PhysicalLength GetZCoordinate(Stage stage, PhysicalLength paterZ)
        {
            double z = paterZ.Value.Value;
            int value = 2;
            // The metre offset is converted from the metre-kilonewton system to the project's unit
            // system, so the shift is in metres whatever units the project uses.
            double possibleZ = UomSystem.Convert(new PhysicalLength(value), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value;
            possibleZ = new PhysicalLength(possibleZ).Value.Value;
            
            //good zone accordingly to walls
            Tuple<PhysicalLength, PhysicalLength> leftWallzet = ServiceLocator.MainModelService.GetWallExtension(stage.Parent.WallLeft);
            Tuple<PhysicalLength, PhysicalLength> rightWallzet = ServiceLocator.MainModelService.GetWallExtension(stage.Parent.WallRight);
            // The accepted band is where both walls overlap. A candidate may not exceed the
            // smaller Item2 of the two walls, nor fall below the larger Item1.
            double minWall = Math.Min(leftWallzet.Item2.Value.Value, rightWallzet.Item2.Value.Value);

            double maxWall = Math.Max(leftWallzet.Item1.Value.Value, rightWallzet.Item1.Value.Value);
            bool isGoodZ = false;
            while (!isGoodZ)
            {

                // Each pass measures from the original paterZ, not from the previous candidate.
                // Lowering value by one moves the candidate up by one metre, so the slab lands as
                // far below Pater as the band allows, up to 2 metres.
                z = paterZ.Value.Value - possibleZ;

                if (z <= minWall && z >= maxWall)
                {
                    isGoodZ = true;
                }
                else
                {
                    value--;
                    possibleZ = UomSystem.Convert(new PhysicalLength(value), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value;
                    possibleZ = new PhysicalLength(possibleZ).Value.Value;
                }
               
            }
            return new PhysicalLength(z);
        }

        /// <summary>
        /// Returns false when the slab service gives a null or empty section list, and the
        /// constructor then skips creating a slab.
        /// </summary>
        public bool SlabSectionsAvailable()
        {
            List<GeneralSection> sList = ServiceLocator.SlabService.GetSlabSections();
            if (sList != null && sList.Count > 0)
                return true;

            return false;
        }


        public override string Name { get; set; }

        /// <summary>
        /// A new slab invalidates the analysis but leaves stratigraphy, filtration and slope
        /// stability results valid.
        /// </summary>
        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return ParatiePlusAction.NotInvalidating;
        }

        public override int IsInvalidatingFiltration()
        {
            return ParatiePlusAction.NotInvalidating;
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
            // The slab is added and its per-stage data created before activation, and before the
            // loop below writes into the slab's entry for each stage.
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.SlabService.AddSlab(_slab);
            ServiceLocator.SlabService.CreateSlabStageDependentData(stage, _slab);
            ServiceLocator.ActivationService.ActivateFromStage(_slab, stage);
            DesignSection designSection = stage.Parent;
            // The copy only runs when Pater was given and still has per-stage data in this design
            // section, and it runs on every execute, redo included. Each of Pater's values is
            // wrapped in a new quantity, and a null or valueless one on Pater becomes null on the
            // new slab.
            if (_pater != null && designSection.StageSlabDependentDataDictionary.ContainsKey(_pater))
            {
                foreach (Stage s in designSection.StageList)
                {
                    designSection.StageSlabDependentDataDictionary[_slab][s].LiveLoad =  designSection.StageSlabDependentDataDictionary[_pater][s].LiveLoad != null && designSection.StageSlabDependentDataDictionary[_pater][s].LiveLoad.Value.HasValue ? new PhysicalPressure(designSection.StageSlabDependentDataDictionary[_pater][s].LiveLoad.Value) : null;
                    designSection.StageSlabDependentDataDictionary[_slab][s].Q1 =  designSection.StageSlabDependentDataDictionary[_pater][s].Q1 != null && designSection.StageSlabDependentDataDictionary[_pater][s].Q1.Value.HasValue ? new PhysicalPressure(designSection.StageSlabDependentDataDictionary[_pater][s].Q1.Value) : null;
                    designSection.StageSlabDependentDataDictionary[_slab][s].Q2 =   designSection.StageSlabDependentDataDictionary[_pater][s].Q2 != null && designSection.StageSlabDependentDataDictionary[_pater][s].Q2.Value.HasValue ? new PhysicalPressure(designSection.StageSlabDependentDataDictionary[_pater][s].Q2.Value) : null;
                    designSection.StageSlabDependentDataDictionary[_slab][s].X1 =   designSection.StageSlabDependentDataDictionary[_pater][s].X1 != null && designSection.StageSlabDependentDataDictionary[_pater][s].X1.Value.HasValue ? new PhysicalPure(designSection.StageSlabDependentDataDictionary[_pater][s].X1.Value) : null;
                    designSection.StageSlabDependentDataDictionary[_slab][s].X2 =   designSection.StageSlabDependentDataDictionary[_pater][s].X2 != null && designSection.StageSlabDependentDataDictionary[_pater][s].X2.Value.HasValue ? new PhysicalPure(designSection.StageSlabDependentDataDictionary[_pater][s].X2.Value) : null;
                    designSection.StageSlabDependentDataDictionary[_slab][s].InelasticStrain =   designSection.StageSlabDependentDataDictionary[_pater][s].InelasticStrain != null && designSection.StageSlabDependentDataDictionary[_pater][s].InelasticStrain.Value.HasValue ? new PhysicalPure(designSection.StageSlabDependentDataDictionary[_pater][s].InelasticStrain.Value) : null;
                }
            }
        }

        protected override void UnExecuteCore()
        {
            // Per-stage data is removed before the slab, the reverse of the order ExecuteCore adds
            // them.
            ServiceLocator.SlabService.DeleteSlabStageDependentData(_slab);
            ServiceLocator.SlabService.DeleteSlab(_slab);
        }
    }
}
