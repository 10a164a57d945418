/*
 * Undoable edit of one piping inspector, a ViewPort in the current stage's water data. The
 * constructor finds the existing inspector by Id and takes a snapshot of it as the old state, then
 * copies the incoming ViewPortTO as the new state. ExecuteCore and UnExecuteCore each rebuild a
 * ViewPort from one snapshot and pass it to WaterLineService for the stage with the stored Id.
 */
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Linq;
using log4net;
using ParatiePlus.Util;

namespace ParatiePlus.Command
{
	public class ModifyPipingInspectorTOAction : ParatiePlusAction
	{
		private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ModifyPipingInspectorTOAction));

		ViewPortTO newFluxViewPortTO;
		ViewPortTO oldFluxViewPortTO;

		public ModifyPipingInspectorTOAction(ViewPortTO viewPortTO)
		{
			StageId = ServiceLocator.ApplicationService.CurrentStage.Id;

			// The lookup reads CurrentStage directly, while Execute and UnExecute resolve the
			// stage from StageId; both name the same stage at construction time.
			var fluxViewPortMO = ServiceLocator.ApplicationService.CurrentStage.Water.PipingInspectors
				.Where(o => o.Id == viewPortTO.Id).FirstOrDefault();

			oldFluxViewPortTO = ViewPortTO.CreateTO(fluxViewPortMO);
			
			newFluxViewPortTO = ViewPortTO.Clone(viewPortTO);

			Name = "ModifyPipingInspectorTOAction";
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
			// Editing an inspector invalidates neither the analysis nor stratigraphy, filtration
			// or slope-stability results.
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
			// Returns false only when the old and new snapshots match by content, so an unchanged
			// inspector counts as no change.
			if (oldFluxViewPortTO.EqualsByContent(newFluxViewPortTO))
			{
				return false;
			}
			return true;
		}

		protected override void ExecuteCore()
		{
			Stage targetStage = ServiceLocator.MainModelService.GetStageById(StageId);
			ViewPort fluxViewPortMO = ViewPortTO.CreateMO(newFluxViewPortTO);
			ServiceLocator.WaterLineService.ModifyPipingInspector(targetStage, fluxViewPortMO);
		}

		protected override void UnExecuteCore()
		{
			Stage targetStage = ServiceLocator.MainModelService.GetStageById(StageId);
			ViewPort fluxViewPortMO = ViewPortTO.CreateMO(oldFluxViewPortTO);
			ServiceLocator.WaterLineService.ModifyPipingInspector(targetStage, fluxViewPortMO);
		}

		#endregion ICommand Members
	}
}
