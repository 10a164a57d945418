/*
 * Records a design section's material-to-stage data dictionary before and after an edit so that
 * the change can be applied and undone. The constructor stores both dictionaries, HasDataChanged
 * compares them first by material name and then by per-stage contents, and ExecuteCore and
 * UnExecuteCore assign one or the other to the design section. The action keeps the caller's
 * dictionaries themselves, so changing them after construction changes what execute and undo
 * apply.
 */
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Linq;

namespace ParatiePlus.Command
{
	public class ModifyListMaterialStageDependentDataAction : ParatiePlusAction
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyListMaterialStageDependentDataAction));

		private DesignSection designSection;
		private Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> oldList;
		private Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> newList;

		public ModifyListMaterialStageDependentDataAction(
			DesignSection designSection,
			Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> oldList,
			Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> newList)
		{
			// StageId is -1 here, while ModifyLongitudinalAndShearReinforcementAction records the
			// current stage's Id.
			this.StageId = -1;
			this.designSection = designSection;
			this.oldList = oldList;
			this.newList = newList;
			this.Name = "ModifyListMaterialStageDependentDataAction";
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
			List<BaseMaterial> oldKeys = new List<BaseMaterial>(this.oldList.Keys);
			List<BaseMaterial> newKeys = new List<BaseMaterial>(this.newList.Keys);

			List<string> oldKeyName = new List<string>();
			List<string> newKeyName = new List<string>();

			foreach (BaseMaterial oldKeyMaterial in oldKeys)
			{
				oldKeyName.Add(oldKeyMaterial.Name);
			}
			foreach (BaseMaterial newKeyMaterial in newKeys)
			{
				newKeyName.Add(newKeyMaterial.Name);
			}

			// Names are sorted before comparing, so key order does not matter: old {B, A} and new
			// {A, B} both become [A, B] and pass on, while old {A, B} against new {A, C} differs
			// and reports a change at once.
			if (!oldKeyName.OrderBy(t => t).SequenceEqual(newKeyName.OrderBy(t => t)))
			{
				return true;
			}

			// Reached only when the name lists match; when newList holds an equal name under a
			// different instance, the entry is found by name instead.
			foreach (BaseMaterial key in oldKeys)
			{
				Dictionary<Stage, MaterialStageDependentData> oldStageMaterialListValue = this.oldList[key];
				Dictionary<Stage, MaterialStageDependentData> newStageMaterialListValue = this.newList.ContainsKey(key)
					? this.newList[key]
					: this.newList.First(kv => kv.Key.Name == key.Name).Value;

				// One material whose per-stage data differs by content is enough to report a
				// change, and false is returned only when every material passes.
				if (!Util.ContentListComparer.AreEqualByContents(oldStageMaterialListValue, newStageMaterialListValue))
				{
					return true;
				}
			}
			return false;
		}

		protected override void ExecuteCore()
		{
			this.designSection.StageMaterialDependentDataDictionary = this.newList;
		}

		protected override void UnExecuteCore()
		{
			this.designSection.StageMaterialDependentDataDictionary = this.oldList;
		}
	}
}
