/*
 * Makes an undoable edit to a geopile and its stage-dependent data. The constructor reads the
 * stored geopile by the incoming id into old transfer objects and clones the caller's objects as
 * the new state. ExecuteCore and UnExecuteCore build a geopile model object from one set of copies
 * and call the geopile service to modify the geopile and then its stage data. HasDataChanged
 * reports no change only when both parts match by content.
 */
using log4net;
using ParatiePlus.Properties;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifyGeopileTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyGeopileTOAction));

        private GeopileTO newGeopileTO;
        private GeopileTO oldGeopileTO;

        private StageGeopileDependentDataTO newStageDependentData;
        private StageGeopileDependentDataTO oldStageDependentData;

        public ModifyGeopileTOAction(GeopileTO geopileTO, StageGeopileDependentDataTO stageDependentData) : base()
        {
            // StageId is set to -1 here, not to the current stage's id as in the fixed support,
            // footing and geogrid edits.
            StageId = -1;
            Geopile oldGeopile = ServiceLocator.GeopileService.GetGeopileById(geopileTO.Id);

            oldGeopileTO = GeopileTO.CreateTO(oldGeopile);
            newGeopileTO = GeopileTO.Clone(geopileTO);

            oldStageDependentData = StageGeopileDependentDataTO.CreateTO(oldGeopile);
            newStageDependentData = StageGeopileDependentDataTO.Clone(stageDependentData);

            Name = nameof(ModifyGeopileTOAction);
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
        /// A geopile edit invalidates the analysis and also reports slope stability results as
        /// invalidated.
        /// </summary>
        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        public override bool HasDataChanged()
        {
            if (oldGeopileTO.EqualsByContent(newGeopileTO) && oldStageDependentData.EqualsByContent(newStageDependentData))
            {
                return false;
            }

            return true;
        }

        protected override void ExecuteCore()
        {
            Geopile geopile = GeopileTO.CreateMO(newGeopileTO);
            ServiceLocator.GeopileService.ModifyGeopile(geopile);
            // The stage data's CreateMO result is indexed by the geopile just built to pick its
            // entry.
            ServiceLocator.GeopileService.ModifyGeopileStageDependentData(geopile, StageGeopileDependentDataTO.CreateMO(newStageDependentData)[geopile]);
        }

        protected override void UnExecuteCore()
        {
            Geopile oldGeopile = GeopileTO.CreateMO(oldGeopileTO);
            ServiceLocator.GeopileService.ModifyGeopile(oldGeopile);
            // Undo uses the old copies in the same two steps, restoring the geopile first and then
            // its stage data.
            ServiceLocator.GeopileService.ModifyGeopileStageDependentData(oldGeopile, StageGeopileDependentDataTO.CreateMO(oldStageDependentData)[oldGeopile]);
        }
    }
}
