/*
 * Makes an undoable edit to a geogrid and its stage-dependent data, tied to the stage that is
 * current at construction. The constructor reads the stored geogrid by the incoming id to form old
 * transfer objects and clones the caller's objects as the new state. ExecuteCore and UnExecuteCore
 * rebuild a model object from one set of copies and apply it through the geogrid service, first
 * the geogrid and then its stage data.
 */
using ParatiePlus.Properties;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifyGeogridTOAction : ParatiePlusAction
    {
        /// <summary>
        /// The fields are readonly, so the copies taken in the constructor stay fixed for the
        /// action's life.
        /// </summary>
        private readonly GeogridTO newGeogridTO;
        private readonly GeogridTO oldGeogridTO;

        private readonly StageGeogridDependentDataTO newStageDependentData;
        private readonly StageGeogridDependentDataTO oldStageDependentData;


        public ModifyGeogridTOAction(GeogridTO geogridTO, StageGeogridDependentDataTO stageDependentData) : base()
        {
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
            Geogrid oldGeogrid = ServiceLocator.GeogridService.GetGeogridById(geogridTO.Id);

            oldGeogridTO = GeogridTO.CreateTO(oldGeogrid);
            newGeogridTO = GeogridTO.Clone(geogridTO);

            oldStageDependentData = StageGeogridDependentDataTO.CreateTO(oldGeogrid);
            newStageDependentData = StageGeogridDependentDataTO.Clone(stageDependentData);

            Name = nameof(ModifyGeogridTOAction);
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

        /// <summary>
        /// Unlike the fixed support and footing edits, a geogrid edit also reports that slope
        /// stability results are invalidated.
        /// </summary>
        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        public override bool HasDataChanged()
        {
            // The edit is a no-op only when both the geogrid and its stage data match by content.
            if (oldGeogridTO.EqualsByContent(newGeogridTO) && oldStageDependentData.EqualsByContent(newStageDependentData))
            {
                return false;
            }

            return true;
        }

        protected override void ExecuteCore()
        {
            Geogrid geogrid = GeogridTO.CreateMO(newGeogridTO);
            ServiceLocator.GeogridService.ModifyGeogrid(geogrid);
            // The stage data's CreateMO result is indexed by the geogrid just built to get its
            // entry.
            ServiceLocator.GeogridService.ModifyGeogridStageDependentData(geogrid, StageGeogridDependentDataTO.CreateMO(newStageDependentData)[geogrid]);
        }

        protected override void UnExecuteCore()
        {
            Geogrid oldGeogrid = GeogridTO.CreateMO(oldGeogridTO);
            ServiceLocator.GeogridService.ModifyGeogrid(oldGeogrid);
            // Undo repeats the two calls with the old copies, restoring the state read in the
            // constructor.
            ServiceLocator.GeogridService.ModifyGeogridStageDependentData(oldGeogrid, StageGeogridDependentDataTO.CreateMO(oldStageDependentData)[oldGeogrid]);
        }
    }
}
