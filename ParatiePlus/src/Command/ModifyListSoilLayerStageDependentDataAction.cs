/*
 * Replaces the whole set of soil-layer stage data with the rows of a table, and holds the table
 * from before and after an edit for undo. Execute and undo run the same steps on the new or old
 * rows: clear all stage data in the soil-layer service, add one entry per row, then fire one
 * event.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;

namespace ParatiePlus.Command
{
	public class ModifyListSoilLayerStageDependentDataAction : ParatiePlusAction
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyListSoilLayerStageDependentDataAction));

		private TBRowsSoilLayer newList;
		private TBRowsSoilLayer oldList;


		public ModifyListSoilLayerStageDependentDataAction(TBRowsSoilLayer newList, TBRowsSoilLayer oldList)
		{
			this.StageId = -1;
			this.newList = newList;
			this.oldList = oldList;
			this.Name = "ModifyListSoilLayerStageDependentDataAction";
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

		/// <summary>
		/// Filtration returns 2 here, where the other actions in this namespace return 0.
		/// </summary>
		public override int IsInvalidatingFiltration()
		{
			return 2;
		}

		public override bool IsInvalidatingSlopeStabilityResults()
		{
			return false;
		}

		public override bool HasDataChanged()
		{
			if (!this.newList.EqualByContent(this.oldList))
			{
				return true;
			}

			return false;
		}

		protected override void ExecuteCore()
		{
			// Clearing first makes the rows a full replacement; without it, entries from the
			// current state would stay next to the added ones.
			ServiceLocator.SoilLayerService.RemoveAllSoilLayerStageDependentData();

			foreach (TBRowSoilLayer row in this.newList)
			{
				// Model objects are built again from the row's transfer objects on every run
				// rather than kept between runs.
				SoilLayer soilLayer = SoilLayerTO.CreateMO(row.SoilLayerTO);
				Soil soil = SoilTO.CreateMO(row.ModifiedSoilTO);

				ServiceLocator.SoilLayerService.AddSoilLayerStageDependentData(soilLayer, soil, row.Stage, row.Left, row.Drive);
			}
			// The event fires once after all rows are added, so listeners see the complete set
			// rather than each partial step.
			ServiceLocator.SoilLayerService.LaunchEvent();
		}

		protected override void UnExecuteCore()
		{
			ServiceLocator.SoilLayerService.RemoveAllSoilLayerStageDependentData();

			foreach (TBRowSoilLayer row in this.oldList)
			{
				SoilLayer soilLayer = SoilLayerTO.CreateMO(row.SoilLayerTO);
				Soil soil = SoilTO.CreateMO(row.ModifiedSoilTO);

				ServiceLocator.SoilLayerService.AddSoilLayerStageDependentData(soilLayer, soil, row.Stage, row.Left, row.Drive);
			}
			ServiceLocator.SoilLayerService.LaunchEvent();
		}
	}
}
