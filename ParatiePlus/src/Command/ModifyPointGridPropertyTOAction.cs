/*
 * Undoable edit of one point grid in the current stage's slope-stability properties, addressed by
 * its position in PolylinePointGrids. The constructor stores the stage Id and index, takes a
 * snapshot of the grid now at that index as the old state, and keeps the given TO as the new
 * state. ExecuteCore and UnExecuteCore build a model grid from one of them and pass it, with the
 * same index, to ModifySlopePointGridProperties.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
	public class ModifyPointGridPropertyTOAction : ParatiePlusAction
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof(ModifyPointGridPropertyTOAction));

		private DesignSection designSection;
		private PointGridTO newPointGridTO;
		private PointGridTO oldPointGridTO;
		/// <summary>
		/// Must be a valid position in PolylinePointGrids when the action is built, since the old
		/// grid is read there, and both undo and redo write back to that same position.
		/// </summary>
		private int pointIndex;

		public ModifyPointGridPropertyTOAction(PointGridTO pointGridTO, int pointIndex)
		{
			StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
			designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
			this.pointIndex = pointIndex;
			// The incoming TO is stored as passed, whereas the old state is created fresh from the
			// model.
			newPointGridTO = pointGridTO;
			oldPointGridTO = PointGridTO.CreateTO(ServiceLocator.ApplicationService.CurrentStage.SlopeStabilityAnalysisProperty.PolylinePointGrids[pointIndex]);
			Name = "ModifyPointGridPropertyTOAction";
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
			// Returns true for the analysis, while slope-stability results are reported as not
			// invalidated.
			return true;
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
			if (newPointGridTO.EqualsByContent(oldPointGridTO))
			{
				return false;
			}
			return true;
		}

		protected override void ExecuteCore()
		{
			Stage targetStage = ServiceLocator.MainModelService.GetStageById(StageId);
			ServiceLocator.MainModelService.ModifySlopePointGridProperties(targetStage, PointGridTO.CreateMO(newPointGridTO), pointIndex);
		}

		protected override void UnExecuteCore()
		{
			Stage targetStage = ServiceLocator.MainModelService.GetStageById(StageId);
			ServiceLocator.MainModelService.ModifySlopePointGridProperties(targetStage, PointGridTO.CreateMO(oldPointGridTO), pointIndex);
		}

		#endregion ICommand Members
	}
}
