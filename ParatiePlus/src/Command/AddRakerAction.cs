/*
 * Adds a raker to a wall as a reversible action, optionally copying settings from an existing
 * raker. The constructor builds the raker only when the raker service offers at least one section.
 * With a template it copies spacing, angle, section and connection, lowers Z and rebuilds the
 * waler. ExecuteCore registers the raker, creates its stage-dependent data and activates it from
 * the stage; UnExecuteCore deletes the data and then the raker.
 */
using log4net;
using ParatiePlus.Service.Core;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.Command
{
    public class AddRakerAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddRakerAction));

        private Wall _wall;
        private Raker _raker;

        #region Constructor

        public AddRakerAction(Wall wall, Stage stage, Raker Pater = null)
        {
            StageId = stage.Id;

            _wall = wall;
            // With no sections available, _raker and Name are left unset.
            if (RakerSectionsAvailable())
            {
                _raker = ServiceLocator.RakerService.CreateDefaultRaker(_wall);
                Name = "AddRakerAction";
                if (Pater != null)
                {
                    // tol is a length of 2 in the M_KN_S_K unit system, converted into the
                    // project's units. In a project already using that system it stays 2, so a
                    // template at Z = 10 gives a new raker at Z = 8.
                    double tol = new PhysicalLength(UomSystem.Convert(new PhysicalLength(2), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value).Value.Value;
                    _raker.HasWaler = Pater.HasWaler;
                    // A missing template spacing becomes 0 instead of being carried over as null.
                    _raker.HorizontalSpacing = Pater.HorizontalSpacing != null ? new PhysicalLength(Pater.HorizontalSpacing.Value) : new PhysicalLength(0);
                    _raker.IsConnectedToSlaveNode = Pater.IsConnectedToSlaveNode;
                    _raker.Angle = new PhysicalAngle(Pater.Angle.Value.Value);
                    _raker.Section = Pater.Section;
                    _raker.Z = new PhysicalLength(Pater.Z.Value.Value - tol);

                    // A template waler counts only when it exists and HasWaler is set; if either
                    // is missing, the raker gets no waler and the constructor ends here.
                    if (Pater.Waler == null || !Pater.HasWaler)
                    {
                        _raker.Waler = null;
                        _raker.HasWaler = false;
                        return;
                    }
                    BaseStructuralElement brace = _raker;
                    // The waler is created from the template's waler for this wall and stage, with
                    // the new raker passed as the brace, and is then attached.
                    Waler detailedWaler = ServiceLocator.WalerService.CreateWalerFromExisting(wall, stage, ref brace, Pater.Waler);
                    _raker.Waler = detailedWaler;
                    _raker.HasWaler = true;
                }
            }
        }

        #endregion

        public bool RakerSectionsAvailable()
        {
            List<GeneralSection> sectionslist = ServiceLocator.RakerService.GetRakerSections();
            // Returns true only for a non-null, non-empty section list.
            if ((sectionslist != null) && (sectionslist.Count > 0)) { return true; }
            return false;
        }

        #region Action Members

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
        #endregion

        #region ParatiePlusAction Members

        protected override void ExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);

            ServiceLocator.RakerService.AddRaker(_raker);

            ServiceLocator.RakerService.CreateRakerStageDependentData(stage, _raker);

            ServiceLocator.ActivationService.ActivateFromStage(_raker, stage);
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.RakerService.DeleteRakerStageDependentData(_raker);

            ServiceLocator.RakerService.DeleteRaker(_raker);
        }

        #endregion
    }
}
