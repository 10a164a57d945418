/*
 * Undoable command that creates a default well point for a stage. When given an existing well
 * point Pater, it copies Pater's elevations, width, outflow, well-point flag and Z, and shifts X
 * by one metre. Execution looks the stage up by its stored id and adds the point. Undo deletes
 * that same instance. Analysis and slope-stability results are reported invalidated, while the
 * stratigraphy and filtration checks return zero.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
namespace ParatiePlus.Command
{
    public class AddWellPointAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddWellPointAction));

        private WellPoint _wellPoint;

        public AddWellPointAction(Stage stage, WellPoint? Pater = null)
        {
            StageId = stage.Id;
			

            // The point is built once here, so a redo adds the same object again rather than a new
            // one.
            _wellPoint = ServiceLocator.WellPointService.CreateDefaultWellPoint(stage);

            if (Pater != null)
            {
                // Each quantity is rebuilt from its raw value, so the copy holds new
                // PhysicalLength and PhysicalFlowPerUnit objects instead of Pater's.
                _wellPoint.TopElevation = new PhysicalLength(Pater.TopElevation.Value.Value);
                _wellPoint.BottomElevation = new PhysicalLength(Pater.BottomElevation.Value.Value);
                _wellPoint.WaterElevation = new PhysicalLength(Pater.WaterElevation.Value.Value);
				_wellPoint.Width = new PhysicalLength(Pater.Width.Value.Value);
                _wellPoint.Outflow = new PhysicalFlowPerUnit(Pater.Outflow.Value.Value);
                _wellPoint.IsWellPoint = Pater.IsWellPoint;

                // One metre in the M_KN_S_K system is converted into the project's unit system.
                // The offset is therefore a metre whatever length unit the project uses, for
                // example 1 when the project is in metres.
                var dx = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value);
                
                _wellPoint.X = new PhysicalLength(Pater.X.Value.Value + (double)dx);
                _wellPoint.Z = new PhysicalLength(Pater.Z.Value.Value);
            }

            Name = "AddWellPointAction";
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

        override public int IsInvalidatingAnalysisStratigraphy()
        {
            return 0;
        }

        override public int IsInvalidatingFiltration()
        {
            return 0;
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
            // The stage is resolved from StageId each time the command executes, not kept from the
            // constructor.
            var stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.WellPointService.AddWellPoint(_wellPoint, stage);
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.WellPointService.DeleteWellPoint(_wellPoint);
        }
    }
}
