/*
 * Undoable edit of one measure in the current stage. The constructor stores the stage Id, takes a
 * snapshot of the stage's existing measure with the same Id as the old state, and copies the
 * incoming measure as the new state. ExecuteCore and UnExecuteCore each build a model measure from
 * one snapshot and hand it to MeasureService for the stored stage.
 */
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Linq;
using log4net;
using ParatiePlus.Util;

namespace ParatiePlus.Command
{
	public class ModifyMeasureAction : ParatiePlusAction
	{
		private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ModifyMeasureAction));

		MeasureTO newMeasureTO;
		MeasureTO oldMeasureTO;

		public ModifyMeasureAction(MeasureTO measureTO)
		{
			// StageId is fixed at construction, so undo and redo target the same stage even after
			// the current stage changes.
			StageId = ServiceLocator.ApplicationService.CurrentStage.Id;

			var measure = ServiceLocator.MainModelService.GetStageById(StageId).MeasureList
				.Where(o => o.Id == measureTO.Id).FirstOrDefault();
            // oldMeasureTO is null when the stage holds no measure with the incoming Id.
            oldMeasureTO = measure != null ? MeasureTO.CreateTO(measure) : null;

            newMeasureTO = MeasureTO.Clone(measureTO);

            Name = "ModifyMeasureAction";
        }

        #region ICommand Members

        /// <summary>
        /// Gets the name of the current action.
        /// </summary>
        public override string Name { get; set; }

		/// <summary>
		/// </summary>
		/// <returns>true if the current action provokes an invalidation of teh analysis</returns>
		public override bool IsInvalidatingAnalysis()
		{
			// Editing a measure leaves the analysis and every other result reported as still
			// valid.
			return false;
		}

		public override int IsInvalidatingAnalysisStratigraphy()
		{
			return (int)InvalidationLevel.levelNone;
		}

		public override int IsInvalidatingFiltration()
		{
			return (int)InvalidationLevel.levelNone;
		}

		public override bool IsInvalidatingSlopeStabilityResults()
		{
			return false;
		}

		/// <summary>
		/// check if data are equal 
		/// </summary>
		/// <returns></returns>
		public override bool HasDataChanged()
		{
			if (oldMeasureTO.EqualsByContent(newMeasureTO))
			{
				return false;
			}
			return true;
		}

		protected override void ExecuteCore()
		{
			Stage targetStage = ServiceLocator.MainModelService.GetStageById(StageId);
			Measure measureMO = MeasureTO.CreateMO(newMeasureTO);
            ServiceLocator.MeasureService.ModifyMeasureInStage(targetStage, measureMO);
		}

		protected override void UnExecuteCore()
		{
			Stage targetStage = ServiceLocator.MainModelService.GetStageById(StageId);
			Measure measureMO = MeasureTO.CreateMO(oldMeasureTO);
			ServiceLocator.MeasureService.ModifyMeasureInStage(targetStage, measureMO);
		}

		#endregion ICommand Members
	}
}
