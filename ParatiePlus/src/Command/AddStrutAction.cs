/*
 * Builds a strut spanning the left and right walls of a stage's design section, and ExecuteCore
 * adds it to the model while UnExecuteCore removes it. If an existing strut (Pater) is given, the
 * new one copies its section, flags, spacing and prestress. It gets new walers made from Pater's
 * walers, and GetZCoordinate places it below Pater's Z within the range both walls cover. On
 * execute, each stage's inelastic strain is also copied from Pater's stage data. When
 * StrutSectionsAvailable finds no sections, no strut is built and both execute and undo return at
 * once.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ParatiePlus.Command
{
    public class AddStrutAction : ParatiePlusAction
    {
        readonly Wall _leftWall;
        readonly Wall _rightWall;
        readonly Strut _strut;
        /// <summary>
        /// Kept only so ExecuteCore can read Pater's per-stage data; it stays null when no Pater is
        /// given.
        /// </summary>
        readonly Strut _pater;

        public AddStrutAction(Stage stage, Strut Pater = null)
        {
            this.StageId = stage.Id;
            _leftWall = stage.Parent.WallLeft;
            _rightWall = stage.Parent.WallRight;

            // With no strut sections defined, no strut is created and _strut stays null;
            // ExecuteCore and UnExecuteCore then do nothing.
            if (StrutSectionsAvailable())
            {
                _strut = ServiceLocator.StrutService.CreateDefaultStrut(_leftWall, _rightWall);
                Name = "AddStrutAction";

                if (Pater != null)
                {
                    _pater = Pater;
                    _strut.Section = Pater.Section;
                    _strut.IsConnectedToSlaveNode = Pater.IsConnectedToSlaveNode;
                    _strut.IsTensionAllowed = Pater.IsTensionAllowed;
                    _strut.HorizontalSpacing = Pater.HorizontalSpacing != null ? new PhysicalLength(Pater.HorizontalSpacing.Value) : new PhysicalLength(0);
                    // A missing Z on Pater is treated as zero before GetZCoordinate shifts it.
                    _strut.Z = (Pater.Z != null) ? new PhysicalLength(Pater.Z.Value) : new PhysicalLength(0);
                    _strut.Z = this.GetZCoordinate(stage, _strut.Z);
                    _strut.HasLeftWaler = Pater.HasLeftWaler;
                    _strut.HasRightWaler = Pater.HasRightWaler;
                    _strut.PreStress = (Pater.PreStress != null) ? new PhysicalForce(Pater.PreStress.Value) : new PhysicalForce(0);
                    // The same BM variable is passed by ref to both waler calls.
                    BaseStructuralElement BM = _strut;

                    // The left waler comes from Pater.Waler on the left wall with index 0, and the
                    // right one from Pater.SecondWaler on the right wall with index 1.
                    if (Pater.Waler != null && Pater.HasLeftWaler)
                    {
                        Waler walerCopy = ServiceLocator.WalerService.CreateWalerFromExisting(_leftWall, stage, ref BM, Pater.Waler, 0);
                        _strut.Waler = walerCopy;
                        _strut.HasLeftWaler = true;
                    }
                    else
                    {
                        _strut.Waler = null;
                        _strut.HasLeftWaler = false;
                    }

                    if (Pater.SecondWaler != null && Pater.HasRightWaler)
                    {
                        Waler walerCopy = ServiceLocator.WalerService.CreateWalerFromExisting(_rightWall, stage, ref BM, Pater.SecondWaler, 1);
                        _strut.SecondWaler = walerCopy;
                        _strut.HasRightWaler = true;
                    }
                    else
                    {
                        _strut.SecondWaler = null;
                        _strut.HasRightWaler = false;
                    }

                }

            }

        }
        /// <summary>
        /// Looks for a Z that is step below paterZ and lies inside the range of Z that both walls
        /// cover.
        /// </summary>
        public PhysicalLength GetZCoordinate(Stage stage, PhysicalLength paterZ)
        {
            double representedZ = (double)paterZ.Value;
            int divisionFactor = 2;
            double step = (double)UomSystem.Convert(new PhysicalLength(divisionFactor), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value;
            var maxLimitationsPair = ServiceLocator.MainModelService.GetWallExtension(stage.Parent.WallLeft);
            var minLimitationsPair = ServiceLocator.MainModelService.GetWallExtension(stage.Parent.WallRight);
            // max is the lower of the two walls' Item2 values and min is the higher of their Item1
            // values, so together they give the range both walls cover.
            double max = Math.Min((double)maxLimitationsPair.Item2.Value, (double)minLimitationsPair.Item2.Value);
            double min = Math.Max((double)maxLimitationsPair.Item1.Value, (double)minLimitationsPair.Item1.Value);
            bool found = false;
            while (!found)
            {
                // Each pass starts again from paterZ with the current step. If a failed candidate
                // is out of range, the next pass lowers divisionFactor by one, which makes step 1,
                // then 0, then negative, moving the candidate upward. Example, with a conversion
                // that leaves values unchanged: paterZ = -3, range [-4, 0]. Step 2 gives -5, which
                // is out of range; step 1 then gives -4, which is returned.
                representedZ = (double)paterZ.Value - step;
                if (representedZ <= max && representedZ >= min)
                    found = true;
                else
                {
                    divisionFactor--;
                    step = (double)UomSystem.Convert(new PhysicalLength(divisionFactor), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value;
                }
            }
            return new PhysicalLength(representedZ);
        }
        /// <summary>
        /// Returns true only when the section list is non-null and holds at least one section.
        /// </summary>
        public bool StrutSectionsAvailable()
        {
            List<GeneralSection> strutSections = ServiceLocator.StrutService.GetStrutSections();
            if (strutSections != null && strutSections.Count > 0)
            {
                return true;
            }
            return false;
        }

        public override string Name { get; set; }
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
            if (this._strut == null)
                return;
            Stage step = ServiceLocator.MainModelService.GetStageById(this.StageId);
            ServiceLocator.StrutService.AddStrut(this._strut);
            ServiceLocator.StrutService.CreateStrutStageDependentData(step, this._strut);
            ServiceLocator.ActivationService.ActivateFromStage(this._strut, step);
            var design = step.Parent;

            // Stops after activation when there is no Pater, or when Pater has no per-stage data
            // in this design section.
            if (_pater == null || !design.StageStrutDependentDataDictionary.ContainsKey(_pater))
                return;

            // Aggiorna l'inelastic strain nei DataStrutStage
            foreach (var stage in design.StageList)
            {
                // Reads Pater's data and the new strut's data for every stage in StageList, so
                // both need an entry for each stage there.
                var paterInelasticStrain = design.StageStrutDependentDataDictionary[_pater][stage].InelasticStrain;

                // A null value stays null; otherwise a new PhysicalPure is made, so the two struts
                // do not share the strain object.
                design.StageStrutDependentDataDictionary[_strut][stage].InelasticStrain = paterInelasticStrain?.Value == null ? null : new PhysicalPure(paterInelasticStrain.Value.Value);   
            }
        }

        protected override void UnExecuteCore()
        {
            if (this._strut == null)
                return;
            ServiceLocator.StrutService.DeleteStrutStageDependentData(this._strut);
            ServiceLocator.StrutService.DeleteStrut(this._strut);
        }
    }
}
