/*
 * Wraps an edit of a design section's per-stage slope data as an undoable action, handing the new
 * or old dictionary to the top-line service on execute and undo. HasDataChanged reports a change
 * whenever the two dictionaries differ by content.
 */
using log4net;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using ParatiePlus.Util;
using ParatiePlusModel.Model;

namespace ParatiePlus.Command
{
    public class ModifyListSlopeAngleStageDependentDataAction : ParatiePlusAction
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyListSlopeAngleStageDependentDataAction));

		private DesignSection designSection;
		private Dictionary<Stage, SlopeStageDependentData> oldList;
		private Dictionary<Stage, SlopeStageDependentData> newList;

		/// <summary>
		/// Takes the new dictionary before the old one, the reverse of the material action's
		/// argument order, so callers must pass them in this order.
		/// </summary>
		public ModifyListSlopeAngleStageDependentDataAction(
			DesignSection designSection,
			Dictionary<Stage, SlopeStageDependentData> newList,
			Dictionary<Stage, SlopeStageDependentData> oldList)
		{
			this.StageId = -1;
			this.designSection = designSection;
			this.newList = newList;
			this.oldList = oldList;
			this.Name = "ModifyListSlopeAngleStageDependentDataAction";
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
			return false;
		}

		public override bool HasDataChanged()
		{
			// The result is negated, so dictionaries with equal contents report no change.
			if (!ContentListComparer.AreEqualByContents(this.newList, this.oldList))
			{
				return true;
			}
			return false;
		}
		protected override void ExecuteCore()
		{
			ServiceLocator.TopLineService.SetNewSlopeAngleStageDependentData(this.designSection, this.newList);
		}

		protected override void UnExecuteCore()
		{
			ServiceLocator.TopLineService.SetNewSlopeAngleStageDependentData(this.designSection, this.oldList);
		}
	}
}
