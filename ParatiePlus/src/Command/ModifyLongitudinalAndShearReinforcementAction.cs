/*
 * Changes a longitudinal reinforcement and its shear reinforcements together as one undoable step.
 * The constructor reads the current model objects by Id as the old state and passes the given
 * transfer objects through Clone as the new state. Execute and undo turn one state back into model
 * objects and hand both parts to MainModelService.ModifyLongitudinalAndShearReinforcement. The
 * action must be built before the model is changed, or the old state would already hold the new
 * values.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Command
{
	public class ModifyLongitudinalAndShearReinforcementAction : ParatiePlusAction
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyLongitudinalAndShearReinforcementAction));

		private LongitudinalReinforcementTO newLongitudinalReinforcementTO;
		private LongitudinalReinforcementTO oldLongitudinalReinforcementTO;
		/// <summary>
		/// Kept as an Id rather than a reference and looked up again when the action executes.
		/// </summary>
		private int designSectionId;

		private List<ShearReinforcementTO> oldReinforcementList = new List<ShearReinforcementTO>();
		private List<ShearReinforcementTO> newReinforcementList = new List<ShearReinforcementTO>();

		public ModifyLongitudinalAndShearReinforcementAction(LongitudinalReinforcementTO longitudinalReinforcementTO,
			List<ShearReinforcementTO> shearReinforcementTOList)
		{
			// Records the stage that is current when the action is created, where the other
			// actions here use -1.
			this.StageId = ServiceLocator.ApplicationService.CurrentStage.Id;

			LongitudinalReinforcement oldLongitudinalReinforcement =
				ServiceLocator.MainModelService.GetLongitudinalReinforcementById(longitudinalReinforcementTO.Id);

			this.newLongitudinalReinforcementTO = LongitudinalReinforcementTO.Clone(longitudinalReinforcementTO);
			this.oldLongitudinalReinforcementTO = LongitudinalReinforcementTO.CreateTO(oldLongitudinalReinforcement);

			DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByLongitudinalReinforcementId(longitudinalReinforcementTO.Id);
			this.designSectionId = designSection.Id;

			//shear reinforcements----------------------------------------------------
			for (int i = 0; i < shearReinforcementTOList.Count; i++)
			{
				ShearReinforcement shearReinforcement = ServiceLocator.MainModelService
				.GetShearReinforcementById(shearReinforcementTOList[i].Id);

				oldReinforcementList.Add(ShearReinforcementTO.CreateTO(shearReinforcement));

				newReinforcementList.Add(ShearReinforcementTO.Clone(shearReinforcementTOList[i]));
			}

			this.Name = "ModifyLongitudinalAndShearReinforcementAction";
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
			// This action also marks slope stability results as invalid, unlike the other actions
			// here.
			return true;
		}

		public override bool HasDataChanged()
		{
			// No change is reported only when the longitudinal reinforcement and the whole shear
			// list both match by content; a difference in either one counts as a change.
			if (this.newLongitudinalReinforcementTO.EqualsByContent(this.oldLongitudinalReinforcementTO)
				 && ContentListComparer.AreEqualByContents(this.oldReinforcementList, this.newReinforcementList))
			{
				return false;
			}
			return true;
		}

		protected override void ExecuteCore()
		{
			DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionById(this.designSectionId);

			List<ShearReinforcement> newShearReinforcements = new List<ShearReinforcement>();

			for (int i = 0; i < this.newReinforcementList.Count; i++)
			{
				newShearReinforcements.Add(ShearReinforcementTO.CreateMO(this.newReinforcementList[i]));
			}

			ServiceLocator.MainModelService.ModifyLongitudinalAndShearReinforcement(LongitudinalReinforcementTO.CreateMO(this.newLongitudinalReinforcementTO),
				newShearReinforcements);
		}

		protected override void UnExecuteCore()
		{
			List<ShearReinforcement> oldShearReinforcements = new List<ShearReinforcement>();

			// Undo rebuilds model objects from the state read at construction, so it restores the
			// values as they were before the edit.
			for (int i = 0; i < this.oldReinforcementList.Count; i++)
			{
				oldShearReinforcements.Add(ShearReinforcementTO.CreateMO(this.oldReinforcementList[i]));
			}

			ServiceLocator.MainModelService.ModifyLongitudinalAndShearReinforcement(LongitudinalReinforcementTO.CreateMO(this.oldLongitudinalReinforcementTO),
				oldShearReinforcements);
		}
	}
}
