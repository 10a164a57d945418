/*
 * Changes one longitudinal reinforcement as an undoable action and, when the reinforcement belongs
 * to a wall element, also swaps that element's MpList. The constructor reads the current model
 * values by Id as the old state and passes the given transfer object through Clone as the new
 * state. Execute applies the new reinforcement and sets the Mp list to null, and undo applies the
 * old reinforcement and puts the captured list back.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.Command
{
	public class ModifyLongitudinalReinforcementAction : ParatiePlusAction
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyLongitudinalReinforcementAction));

		private LongitudinalReinforcementTO newLongitudinalReinforcementTO;
		private LongitudinalReinforcementTO oldLongitudinalReinforcementTO;
		private WallElement wallElement;
		private List<MpData<PhysicalMomentPerUnit>> newMpList;
		private List<MpData<PhysicalMomentPerUnit>> oldMpList;
		private int designSectionId;

		public ModifyLongitudinalReinforcementAction(LongitudinalReinforcementTO longitudinalReinforcementTO)
		{
			this.StageId = -1;

			LongitudinalReinforcement oldLongitudinalReinforcement =
				ServiceLocator.MainModelService.GetLongitudinalReinforcementById(longitudinalReinforcementTO.Id);

			this.newLongitudinalReinforcementTO = LongitudinalReinforcementTO.Clone(longitudinalReinforcementTO);
			this.oldLongitudinalReinforcementTO = LongitudinalReinforcementTO.CreateTO(oldLongitudinalReinforcement);

			this.wallElement = ServiceLocator.WallElementService
				.GetWallElementByLongitudinalReinforcementId(longitudinalReinforcementTO.Id);

			// A reinforcement with no wall element skips all Mp handling here and in execute and
			// undo.
			if (this.wallElement != null)
			{
				this.oldMpList = this.wallElement.MpList;
				// newMpList stays null, so executing sets the wall element's MpList to null; the
				// old list is held by reference for undo.
				this.newMpList = null;
			}

			DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByLongitudinalReinforcementId(longitudinalReinforcementTO.Id);
			this.designSectionId = designSection.Id;
			this.Name = "ModifyLongitudinalReinforcementAction";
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
			// Only the longitudinal reinforcement is compared, so the Mp lists play no part in
			// whether a change is reported.
			if (this.newLongitudinalReinforcementTO.EqualsByContent(this.oldLongitudinalReinforcementTO))
			{
				return false;
			}
			return true;
		}

		protected override void ExecuteCore()
		{
			DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionById(this.designSectionId);

			ServiceLocator.MainModelService.ModifyLongitudinalReinforcement(LongitudinalReinforcementTO.CreateMO(this.newLongitudinalReinforcementTO));

			if (this.wallElement != null)
			{
				this.wallElement.MpList = this.newMpList;
			}
		}

		protected override void UnExecuteCore()
		{
			// The old reinforcement is restored before the Mp list is put back, the same order
			// that execute uses.
			ServiceLocator.MainModelService.ModifyLongitudinalReinforcement(LongitudinalReinforcementTO.CreateMO(this.oldLongitudinalReinforcementTO));

			if (this.wallElement != null)
			{
				this.wallElement.MpList = this.oldMpList;
			}
		}
	}
}
