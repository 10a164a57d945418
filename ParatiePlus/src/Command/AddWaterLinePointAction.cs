/*
 * Undoable command that adds a point to a stage's piezometric line through the main model service,
 * and removes it again on undo. The constructor picks the target line: when given a WaterTO it
 * uses the stage's own Water instead. Execute and undo then work on the model's line. The flags
 * report that the analysis stays valid, stratigraphy and filtration return zero, and
 * slope-stability results are invalidated.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class AddWaterLinePointAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddWaterLinePointAction));

        private Water _water;
        private PointXZ _pointXZ;

        public AddWaterLinePointAction(Water water, Stage stage, PointXZ pointXZ)
        {
            StageId = stage.Id;
            if (water is WaterTO) // altrimenti la linea piezometrica s punta verso quella del commando di create stage
                _water = stage.Water;
            else
                _water = water;
            _pointXZ = pointXZ;
            Name = "AddWaterLinePointAction";
        }

        public override string Name
        {
            get;
            set;
        }

        public override bool IsInvalidatingAnalysis()
        {
            return false;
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
            ServiceLocator.MainModelService.AddPointToWaterLine(_water, _pointXZ);
        }

        /// <summary>
        /// Undo passes the same _water and _pointXZ objects that ExecuteCore used. Both fields must
        /// stay unchanged between execute and undo.
        /// </summary>
        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.RemovePointFromWaterLine(_water, _pointXZ);
        }

    }
}
