/*
 * Records a change to one stage's surcharges as an undoable action. The constructor keeps the
 * stage id, snapshots the stage's current surcharges and clones the new ones. Execute and undo
 * look the stage up again by that id and write the matching snapshot through the surcharges
 * service.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;

namespace ParatiePlus.Command
{
    public class ModifySurchargesTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifySurchargesTOAction));
        
        private SurchargesTO newSurchargesTO;
        private SurchargesTO oldSurchargesTO;

        public ModifySurchargesTOAction(SurchargesTO surchargesTO, Stage stage)
        {
            // Unlike the element actions, this one stores a real stage id, which both core methods
            // use to find the stage again.
            StageId = stage.Id;

            Surcharges surcharge = stage.Surcharges;

            oldSurchargesTO = SurchargesTO.CreateTO(surcharge);
            newSurchargesTO = SurchargesTO.Clone(surchargesTO);

            Name = "ModifySurchargesTOAction";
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
            return true;
        }

        public override bool HasDataChanged()
        {
            // Only the surcharges are compared, since this action carries no separate per-stage
            // data.
            if (oldSurchargesTO.EqualsByContent(newSurchargesTO))
                return false;
            else
                return true;
        }

        protected override void ExecuteCore()
        {
            // The stage is fetched by id at run time instead of reusing the Stage passed to the
            // constructor.
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.SurchargesService.ModifySurcharges(stage, SurchargesTO.CreateMO(newSurchargesTO));
        }

        protected override void UnExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.SurchargesService.ModifySurcharges(stage, SurchargesTO.CreateMO(oldSurchargesTO));
        }
    }
}
